/*
 * Represents scanned wireless networks and a manager that fills one shared list through a native
 * scan call.
 */
using System.Security;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET
{
	public class WLanNetwork {
		private string ssid;
		private string authAlg;
		private string cipherAlg;
		private uint signalQuality;

		public WLanNetwork() { }

		public string SSID {
			get{ return this.ssid; } set { this.ssid = value; }
		}
		public string AuthAlgorithm {
			get { return this.authAlg; } set { this.authAlg = value; } }
		public string CipherAlgorithm {
			get { return this.cipherAlg; } set { this.cipherAlg = value; } }
		public uint SignalQuality {
			get { return this.signalQuality; } set { this.signalQuality = value; }}
	}

	public class WLanManager : NativeWLanHandle {
		List<WLanNetwork> m_pNetworks;

		public WLanManager() {
			m_pNetworks = new List<WLanNetwork>();
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool ScanNetworks() {
			// The same list instance is cleared and then filled by native code, so any reference
			// obtained from Networks sees the new results, or an empty list after a failed scan.
			m_pNetworks.Clear();
			return NativeModule.CWLanManager_ScanNetworks(GetNativePtr(), m_pNetworks);
		}

		public List<WLanNetwork> Networks {
			get {
				return m_pNetworks;
			}
		}
	}
}
