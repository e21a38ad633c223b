/*
 * Defines plain records for NTRIP sources and casters, and a table that loads caster lists through
 * a native handle. NtripCaster sorts by country and then by name. Both LoadCasters overloads
 * return null when no native object exists; otherwise they pass the native entry list to
 * extractCasters. getStringUTF8 turns a zero-terminated UTF-8 byte string into a managed string.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public class NtripSource {
		private string mountPoint;
		private string identifier;
		private string format;
		private string formatDetails;
		private string navSystem;
		private string network;
		private string country;
		private string generator;
		private string compression;
		private string authentication;
		private bool sendNmea;

		public NtripSource() {
		}

		public string MountPoint
		{ get { return this.mountPoint; } set { this.mountPoint = value; } }
		public string Identifier
		{ get { return this.identifier; } set { this.identifier = value; } }
		public string Format
		{ get { return this.format; } set { this.format = value; } }
		public string FmtDetails
		{ get { return this.formatDetails; } set { this.formatDetails = value; } }
		public string NavSystem
		{ get { return this.navSystem; } set { this.navSystem = value; } }
		public string Network
		{ get { return this.network; } set { this.network = value; } }
		public string Country
		{ get { return this.country; } set { this.country = value; } }
		public string Generator
		{ get { return this.generator; } set { this.generator = value; } }
		public string Compression
		{ get { return this.compression; } set { this.compression = value; } }
		public string Authentication
		{ get { return this.authentication; } set { this.authentication = value; } }
		public bool SendNmea
		{ [return: MarshalAs(UnmanagedType.I1)] get { return this.sendNmea; } [param: MarshalAs(UnmanagedType.I1)] set { this.sendNmea = value; } }
	}

	public class NtripCaster : IComparable<NtripCaster> {
		private string name;
		private string ipAddress;
		/// <summary>
		/// Signed 16-bit, so it holds only values from -32768 to 32767.
		/// </summary>
		private short ipPort;
		private string country;
		private string info;
		private bool sendNmea;

		public NtripCaster() {
		}

		/// <summary>
		/// This instance's country and name, and other itself, must be non-null, because the calls
		/// are made on them. string.CompareTo compares according to the current culture.
		/// </summary>
		public virtual int CompareTo(NtripCaster other) {
			// Sort by country
			int countryCompareTo = this.country.CompareTo(other.country);
			// Equal countries fall back to the name: ("DE","b") against ("DE","a") is decided by
			// the name and gives a positive result.
			if (0 == countryCompareTo) {
				// then sort by HostName
				return this.name.CompareTo(other.name);
			}
			return countryCompareTo;
		}

		public string Name
		{ get { return this.name; } set { this.name = value; } }
		public string IpAddress
		{ get { return this.ipAddress; } set { this.ipAddress = value; } }
		public short IpPort
		{ get { return this.ipPort; } set { this.ipPort = value; } }
		public string Country
		{ get { return this.country; } set { this.country = value; } }
		public string Info
		{ get { return this.info; } set { this.info = value; } }
		public bool SendNmea
		{ [return: MarshalAs(UnmanagedType.I1)] get { return this.sendNmea; } [param: MarshalAs(UnmanagedType.I1)] set { this.sendNmea = value; } }
	}

	public partial class NtripTable : NativeNtripHandle {
		/// <summary>
		/// Walks to the terminating zero byte and measures the length in bytes, not characters. For
		/// example, bytes 0x41 0x42 0x00 give cbUtf8 2 and decode to "AB".
		/// </summary>
		unsafe string getStringUTF8(sbyte* pValue, System.Text.UTF8Encoding utf8) {
			sbyte* pCurr = pValue;
			while (0 != *pCurr) pCurr++;
			int cbUtf8 = (int)(pCurr - pValue);
			return new string(pValue, 0, cbUtf8, utf8);
		}

		public unsafe List<NtripCaster> LoadCasters(string xmlFile) {
			if (HasValidPtr()) {
				// The path buffer is freed once the native load returns and before extraction, so
				// the native side must not keep the pointer.
				IntPtr pwStr = Marshal.StringToHGlobalUni(xmlFile);
				char* cFilePath = (char*)pwStr.ToPointer();
				CNtripTable.EntryList* pList = NativeModule.CNtripTable_LoadCasters(GetNativePtr(), cFilePath);
				Marshal.FreeHGlobal(pwStr);
				return extractCasters(pList);
			}
			// Returns null rather than an empty list when there is no handle, so callers must
			// check for it.
			return null;
		}

		public unsafe List<NtripCaster> LoadCasters() {
			if (HasValidPtr()) {
				return extractCasters(NativeModule.CNtripTable_LoadCasters(GetNativePtr()));
			}
			return null;
		}
	}
}
