using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NativeIpcHandle : IDisposable {
		private bool m_Destroy = false, m_LogTrace = false;
		private unsafe NativeBindings.CIpcNMEAServer* m_pNative = (NativeBindings.CIpcNMEAServer*)0;
		internal unsafe NativeBindings.CIpcNMEAServer* GetNativePtr() {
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
		/// This attribute lets corrupted-state exceptions from native teardown reach the catch
		/// block below. When trace logging is enabled they are logged and swallowed, and otherwise
		/// they are rethrown.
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
				// On the finalizer path, other managed objects may already be gone, so only native
				// teardown runs here.
				DestroyNativePtr_Finalize();
			}
		}
		public void Dispose() {
			Dispose(true);
			// Once the native object is freed, the finalizer is suppressed so teardown does not
			// run twice.
			GC.SuppressFinalize(this);
		}
	}
}
