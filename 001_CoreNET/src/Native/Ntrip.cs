using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CoreNET;

namespace NativeBindings {
	/// <summary>
	/// The casters of the last load, kept as a GCHandle of a List&lt;NtripCaster&gt;.
	/// </summary>
	public unsafe struct CNtripTable {
		public struct EntryList {
			public IntPtr m_hCasters;
		}

		public EntryList m_Casters;
	}

	// Older-generation types that only Module1's externs name.
	public struct CNtripSource { }
	public struct bq { }

	public static unsafe partial class NativeModule {
		public static CNtripTable* CNtripTable_New() {
			CNtripTable* Result = (CNtripTable*)NativeMemory.AllocZeroed((nuint)sizeof(CNtripTable));
			Result->m_Casters.m_hCasters = GCHandle.ToIntPtr(GCHandle.Alloc(new List<NtripCaster>()));
			return Result;
		}

		public static void CNtripTable_Delete(CNtripTable* _this) {
			GCHandle.FromIntPtr(_this->m_Casters.m_hCasters).Free();
			NativeMemory.Free(_this);
		}

		/// <summary>
		/// Reads &lt;NtripCasters&gt;&lt;NtripCaster Name=".." IpAddress=".." IpPort="2101" Country=".."
		/// Info=".." SendNmea="true"/&gt;..&lt;/NtripCasters&gt; (Info and SendNmea may be left out) and sorts
		/// the casters. A missing or unreadable file, or a caster without name, address, port or country,
		/// gives an empty list.
		/// </summary>
		public static CNtripTable.EntryList* CNtripTable_LoadCasters(CNtripTable* _this, char* xmlFile) {
			List<NtripCaster> Result = new List<NtripCaster>();
			try {
				foreach (XElement e in XDocument.Load(new string(xmlFile)).Root.Elements("NtripCaster")) {
					Result.Add(new NtripCaster {
						Name = e.Attribute("Name").Value,
						IpAddress = e.Attribute("IpAddress").Value,
						IpPort = (short)ushort.Parse(e.Attribute("IpPort").Value),
						Country = e.Attribute("Country").Value,
						Info = (string)e.Attribute("Info"),
						SendNmea = (bool?)e.Attribute("SendNmea") ?? false
					});
				}
				Result.Sort();
			} catch (Exception) {
				Result.Clear();
			}
			GCHandle hCasters = GCHandle.FromIntPtr(_this->m_Casters.m_hCasters);
			hCasters.Target = Result;
			return &_this->m_Casters;
		}

		/// <summary>
		/// Without a file name the casters come from NtripCasters.xml beside the program.
		/// </summary>
		public static CNtripTable.EntryList* CNtripTable_LoadCasters(CNtripTable* _this) {
			fixed (char* pPath = Path.Combine(AppContext.BaseDirectory, "NtripCasters.xml")) {
				return CNtripTable_LoadCasters(_this, pPath);
			}
		}
	}
}
