/*
 * Creates an empty caster table with CNtripTable_New, which this wrapper owns, and releases it
 * through CNtripTable_Delete on dispose or finalization.
 */
using NativeBindings;

namespace CoreNET {
	public unsafe partial class NativeNtripHandle {
		internal NativeNtripHandle() {
			m_Destroy = true;
			m_pNative = NativeModule.CNtripTable_New();
		}

		~NativeNtripHandle() {
			Dispose(false);
		}

		private void DestroyNativePtr() {
			OnPreDestroyNative();
			DestroyNativePtr_Finalize();
		}

		private void DestroyNativePtr_Finalize() {
			if (m_Destroy && null != m_pNative)
				NativeModule.CNtripTable_Delete(m_pNative);
			m_pNative = null;
		}
	}
}
