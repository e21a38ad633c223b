using System;
using System.IO;

namespace NativeBindings
{
	/// <summary>
	/// The process-wide trace log: one file, one level. A message passes when its level is at
	/// least the set one (Verbose 1 &lt; Debug 2 &lt; Error 3), and only while the log is active.
	/// </summary>
	public static unsafe partial class NativeModule
	{
		private static readonly object s_LogLock = new object();
		private static StreamWriter s_LogWriter;
		private static byte s_LogLevel;

		/// <summary>Opens the file (emptied with clearExisting, appended to otherwise); an open log is closed first.</summary>
		internal static void CTraceLog_ActivateLog(char* path, bool clearExisting)
		{
			lock (s_LogLock)
			{
				s_LogWriter?.Dispose();
				s_LogWriter = null;
				var file = new FileStream(new string(path), clearExisting ? FileMode.Create : FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				s_LogWriter = new StreamWriter(file) { AutoFlush = true };
			}
		}

		internal static void CTraceLog_SetLogLevel(byte level)
		{
			s_LogLevel = level;
		}

		internal static void CTraceLog_StopLogging()
		{
			lock (s_LogLock)
			{
				s_LogWriter?.Dispose();
				s_LogWriter = null;
			}
		}

		/// <summary>Writes "yyyy-MM-dd HH:mm:ss.fff [level] text" when the level lets it through.</summary>
		internal static void CTraceLog_LogMessage(string text, byte level)
		{
			lock (s_LogLock)
			{
				if (null != s_LogWriter && level >= s_LogLevel)
				{
					s_LogWriter.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, (CoreNET.LogLevel)level, text));
				}
			}
		}
	}
}
