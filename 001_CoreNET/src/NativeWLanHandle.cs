using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NativeWLanHandle : IDisposable {
		private bool m_Destroy = false, m_LogTrace = false;
		private unsafe NativeBindings.CWLanManager* m_pNative = (NativeBindings.CWLanManager*)0;
		internal unsafe NativeBindings.CWLanManager* GetNativePtr() {
			return m_pNative;
		}
		internal virtual void OnPreDestroyNative() {
			// basically empty implementation here - have it virtual to be overriden by derived classes
			// do not have it abstract to avoid forcing everyone to implement it even if not needed.
		}

		/// <summary>
		/// Failures in native WLAN teardown are swallowed only when trace logging is enabled.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)]bool fDisposing) {
			if (fDisposing) {
				try {
					DestroyNativePtr();
				} catch (Exception e) {
					if (m_LogTrace)
						TraceLog.LogException(e);
					else
						throw;
				}
			} else {
				DestroyNativePtr_Finalize();
			}
		}
		public void Dispose() {
			Dispose(true);
			// Finalization is suppressed to prevent a second native teardown after Dispose.
			GC.SuppressFinalize(this);
		}
	}
}
