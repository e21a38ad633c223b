using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NativeNtripHandle : IDisposable {
		private bool m_Destroy = false, m_LogTrace = false;
		private unsafe NativeBindings.CNtripTable* m_pNative = (NativeBindings.CNtripTable*)0;
		internal unsafe NativeBindings.CNtripTable* GetNativePtr() {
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
		/// Failures in native NTRIP table teardown are logged when tracing is on and rethrown
		/// otherwise. The finalizer path skips the managed logging entirely.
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
			// Finalization is suppressed so the native NTRIP table is destroyed exactly once.
			GC.SuppressFinalize(this);
		}
	}
}
