/*
 * Static front end over the native trace log. ActivateLog opens the log file, sets the level and
 * writes the entry assembly's name at that level; the other methods forward to native calls.
 */
using System;
using System.Security;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class TraceLog {
		public static unsafe void ActivateLog(string filePath, bool clearExisting, LogLevel logLevel) {
			// A null path skips the whole activation, including setting the log level.
			if (null != filePath) {
				IntPtr pwStr = Marshal.StringToHGlobalUni(filePath);
				NativeModule.CTraceLog_ActivateLog((char*)pwStr.ToPointer(), clearExisting);
				Marshal.FreeHGlobal(pwStr);
				// The level is set after the file is opened and before the first message, so the
				// assembly-name line is filtered at the requested level.
				NativeModule.CTraceLog_SetLogLevel((byte)logLevel);
				CoreNET.TraceLog.LogMessage(Assembly.GetEntryAssembly().GetName().Name, logLevel);
			}
		}

		public static void StopLogging() {
			NativeModule.CTraceLog_StopLogging();
		}

		public static void SetLogLevel(LogLevel lv) {
			NativeModule.CTraceLog_SetLogLevel((byte)lv);
		}

		public static void LogDebug(string msg) {
			CoreNET.TraceLog.LogMessage(msg, LogLevel.Debug);
		}
	}
}
