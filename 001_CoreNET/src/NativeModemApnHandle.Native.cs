/*
 * Gives the wrapper a zero-filled CModemAPNTable from NativeMemory and frees it on dispose or
 * finalization when owned; the pointer is cleared either way.
 */
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public unsafe partial class NativeModemApnHandle {
		public NativeModemApnHandle() {
			m_Destroy = true;
			m_pNative = (CModemAPNTable*)NativeMemory.AllocZeroed((nuint)sizeof(CModemAPNTable));
		}

		~NativeModemApnHandle() {
			Dispose(false);
		}

		private void DestroyNativePtr() {
			OnPreDestroyNative();
			DestroyNativePtr_Finalize();
		}

		private void DestroyNativePtr_Finalize() {
			if (m_Destroy)
				NativeMemory.Free(m_pNative);
			m_pNative = null;
		}
	}
}
