using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using CoreNET;

// Windows WLAN API structures (wlanapi.h, windot11.h) with their native layouts; Module1 names them
// here, in the global namespace. A list's first entry stands for an array of dwNumberOfItems.
public unsafe struct _GUID {
	public uint Data1;
	public ushort Data2, Data3;
	public fixed byte Data4[8];
}

public unsafe struct _WLAN_INTERFACE_INFO {
	public _GUID InterfaceGuid;
	public fixed char strInterfaceDescription[256];
	public int isState;
}

public struct _WLAN_INTERFACE_INFO_LIST {
	public uint dwNumberOfItems;
	public uint dwIndex;
	public _WLAN_INTERFACE_INFO InterfaceInfo;
}

public unsafe struct _DOT11_SSID {
	public uint uSSIDLength;
	public fixed byte ucSSID[32];
}

public unsafe struct _WLAN_AVAILABLE_NETWORK {
	public fixed char strProfileName[256];
	public _DOT11_SSID dot11Ssid;
	public int dot11BssType;
	public uint uNumberOfBssids;
	public int bNetworkConnectable;
	public uint wlanNotConnectableReason;
	public uint uNumberOfPhyTypes;
	public fixed int dot11PhyTypes[8];
	public int bMorePhyTypes;
	public uint wlanSignalQuality;
	public int bSecurityEnabled;
	public uint dot11DefaultAuthAlgorithm;
	public uint dot11DefaultCipherAlgorithm;
	public uint dwFlags;
	public uint dwReserved;
}

public struct _WLAN_AVAILABLE_NETWORK_LIST {
	public uint dwNumberOfItems;
	public uint dwIndex;
	public _WLAN_AVAILABLE_NETWORK Network;
}

namespace NativeBindings {
	/// <summary>
	/// The WLAN manager opens a WLAN client handle for each scan, so it keeps no state.
	/// </summary>
	public struct CWLanManager { }

	public static unsafe partial class NativeModule {
		// Module1's wlanapi declarations, loadable here; "wlanapi" is wlanapi.dll on Windows and
		// libwlanapi.so elsewhere (stubs/wlanapi).
		[SuppressUnmanagedCodeSecurity, DllImport("wlanapi")]
		internal unsafe extern static void WlanFreeMemory(void* pMemory);

		[SuppressUnmanagedCodeSecurity, DllImport("wlanapi")]
		internal unsafe extern static uint WlanGetAvailableNetworkList(void* phClientHandle, _GUID* pInterfaceGuid, uint dwFlags, void* pReserved, _WLAN_AVAILABLE_NETWORK_LIST** ppAvailableNetworkList);

		[SuppressUnmanagedCodeSecurity, DllImport("wlanapi")]
		internal unsafe extern static uint WlanEnumInterfaces(void* phClientHandle, void* pReserved, _WLAN_INTERFACE_INFO_LIST** ppInterfaceList);

		[SuppressUnmanagedCodeSecurity, DllImport("wlanapi")]
		internal unsafe extern static uint WlanCloseHandle(void* phClientHandle, void* pReserved);

		[SuppressUnmanagedCodeSecurity, DllImport("wlanapi")]
		internal unsafe extern static uint WlanOpenHandle(uint dwClientVersion, void* pReserved, uint* pdwNegotiatedVersion, void** phClientHandle);

		/// <summary>
		/// Adds the networks every WLAN interface sees. On a failure the list is left empty.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		public static bool CWLanManager_ScanNetworks(CWLanManager* _this, List<WLanNetwork> networks) {
			uint version;
			void* hClient;
			if (0 != WlanOpenHandle(2, null, &version, &hClient))
				return false;
			_WLAN_INTERFACE_INFO_LIST* pInterfaces = null;
			uint Result = WlanEnumInterfaces(hClient, null, &pInterfaces);
			for (uint i = 0; 0 == Result && i < pInterfaces->dwNumberOfItems; i++) {
				_WLAN_AVAILABLE_NETWORK_LIST* pList;
				Result = WlanGetAvailableNetworkList(hClient, &(&pInterfaces->InterfaceInfo)[i].InterfaceGuid, 0, null, &pList);
				if (0 != Result)
					break;
				for (uint n = 0; n < pList->dwNumberOfItems; n++) {
					_WLAN_AVAILABLE_NETWORK* pNet = &(&pList->Network)[n];
					networks.Add(new WLanNetwork {
						SSID = Encoding.UTF8.GetString(pNet->dot11Ssid.ucSSID, (int)pNet->dot11Ssid.uSSIDLength),
						AuthAlgorithm = AuthAlgorithmName(pNet->dot11DefaultAuthAlgorithm),
						CipherAlgorithm = CipherAlgorithmName(pNet->dot11DefaultCipherAlgorithm),
						SignalQuality = pNet->wlanSignalQuality
					});
				}
				WlanFreeMemory(pList);
			}
			if (null != pInterfaces)
				WlanFreeMemory(pInterfaces);
			WlanCloseHandle(hClient, null);
			if (0 != Result)
				networks.Clear();
			return 0 == Result;
		}

		// DOT11_AUTH_ALGORITHM and DOT11_CIPHER_ALGORITHM, named as Windows shows them.
		static string AuthAlgorithmName(uint alg) {
			switch (alg) {
				case 1: return "Open";
				case 2: return "Shared";
				case 3: return "WPA-Enterprise";
				case 4: return "WPA-Personal";
				case 5: return "WPA-None";
				case 6: return "WPA2-Enterprise";
				case 7: return "WPA2-Personal";
				case 8: return "WPA3-Enterprise 192-bit";
				case 9: return "WPA3-Personal";
				case 10: return "OWE";
				case 11: return "WPA3-Enterprise";
				default: return "Other";
			}
		}

		static string CipherAlgorithmName(uint alg) {
			switch (alg) {
				case 0: return "None";
				case 1: return "WEP-40";
				case 2: return "TKIP";
				case 4: return "CCMP";
				case 5: return "WEP-104";
				case 8: return "GCMP";
				case 9: return "GCMP-256";
				case 10: return "CCMP-256";
				case 0x101: return "WEP";
				default: return "Other";
			}
		}
	}
}
