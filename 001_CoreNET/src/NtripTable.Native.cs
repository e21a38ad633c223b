/*
 * Reads back the caster list that the table's GCHandle points to after a load.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public partial class NtripTable {
		unsafe List<NtripCaster> extractCasters(CNtripTable.EntryList* pList) {
			return (List<NtripCaster>)GCHandle.FromIntPtr(pList->m_hCasters).Target;
		}
	}
}
