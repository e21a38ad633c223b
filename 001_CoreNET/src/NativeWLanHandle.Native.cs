/*
 * Allocates the stateless CWLanManager as zero-filled NativeMemory that this wrapper owns, frees
 * it on dispose or finalization and clears the pointer afterward.
 */
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public unsafe partial class NativeWLanHandle {
		internal NativeWLanHandle() {
			m_Destroy = true;
			m_pNative = (CWLanManager*)NativeMemory.AllocZeroed((nuint)sizeof(CWLanManager));
		}

		~NativeWLanHandle() {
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
