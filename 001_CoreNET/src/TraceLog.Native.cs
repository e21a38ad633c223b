using System;
using NativeBindings;

namespace CoreNET {
	public partial class TraceLog {
		public static void LogMessage(string text, LogLevel level) {
			NativeModule.CTraceLog_LogMessage(text, (byte)level);
		}

		/// <summary>
		/// Logged at Error level with type, message and stack trace.
		/// </summary>
		public static void LogException(Exception e) {
			NativeModule.CTraceLog_LogMessage(e.ToString(), (byte)LogLevel.Error);
		}
	}
}
