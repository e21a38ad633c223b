using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NativeLicenceHandle : IDisposable {
		private bool m_Destroy = false, m_LogTrace = false;
		private unsafe NativeBindings.CLicence* m_pNative = (NativeBindings.CLicence*)0;
		internal unsafe NativeBindings.CLicence* GetNativePtr() {
			return m_pNative;
		}
		internal virtual void OnPreDestroyNative() {
			// basically empty implementation here - have it virtual to be overriden by derived classes
			// do not have it abstract to avoid forcing everyone to implement it even if not needed.
		}

		/// <summary>
		/// The same rule applies to licence handles: a teardown failure during Dispose is swallowed
		/// only when trace logging is on.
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
			// Suppressing finalization here keeps the finalizer from destroying the native licence
			// object a second time.
			GC.SuppressFinalize(this);
		}
	}
}
