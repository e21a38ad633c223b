using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NativeModemApnHandle : IDisposable {
		private bool m_Destroy = false, m_LogTrace = false;
		private unsafe CModemAPNTable* m_pNative = (CModemAPNTable*)0;
		internal unsafe CModemAPNTable* GetNativePtr() {
			return m_pNative;
		}
		[return: MarshalAs(UnmanagedType.I1)]
		internal unsafe bool HasValidPtr() {
			return IntPtr.Zero != (IntPtr)m_pNative ? true : false;
		}

		internal virtual void OnPreDestroyNative() {
			// basically empty implementation here - have it virtual to be overriden by derived classes
			// do not have it abstract to avoid forcing everyone to implement it even if not needed.
		}

		/// <summary>
		/// Failures in native APN table teardown are logged when tracing is on and rethrown
		/// otherwise. The finalizer path uses the finalize-only variant instead.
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
			// After an explicit Dispose, the finalizer must not run a second native destroy.
			GC.SuppressFinalize(this);
		}
	}
}
