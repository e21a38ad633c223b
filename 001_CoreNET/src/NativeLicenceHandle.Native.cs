/*
 * Creates the licence object that this wrapper owns. On dispose or finalization it deletes that
 * object, after OnPreDestroyNative, only when it is owned.
 */
using NativeBindings;

namespace CoreNET {
	public unsafe partial class NativeLicenceHandle {
		protected NativeLicenceHandle() {
			m_Destroy = true;
			m_pNative = NativeModule.CLicence_New();
		}

		~NativeLicenceHandle() {
			Dispose(false);
		}

		private void DestroyNativePtr() {
			OnPreDestroyNative();
			DestroyNativePtr_Finalize();
		}

		private void DestroyNativePtr_Finalize() {
			if (m_Destroy && null != m_pNative)
				NativeModule.CLicence_Delete(m_pNative);
			m_pNative = null;
		}
	}
}
