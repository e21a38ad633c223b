using NativeBindings;

namespace CoreNET {
	public unsafe partial class NativeIpcHandle {
		internal NativeIpcHandle() {
			m_Destroy = true;
			m_pNative = NativeModule.CIpcNMEAServer_New();
		}

		~NativeIpcHandle() {
			Dispose(false);
		}

		private void DestroyNativePtr() {
			OnPreDestroyNative();
			DestroyNativePtr_Finalize();
		}

		// Deleting the native server stops its reader, its listener and its client connections.
		private void DestroyNativePtr_Finalize() {
			if (m_Destroy && null != m_pNative)
				NativeModule.CIpcNMEAServer_Delete(m_pNative);
			m_pNative = null;
		}
	}
}
