/*
 * Declares Windows WLAN API structures with their native layouts and uses them to list the
 * wireless networks that each interface sees. CWLanManager_ScanNetworks opens a client handle,
 * enumerates the interfaces and asks each one for its available-network list. It turns every entry
 * into a WLanNetwork, then frees each list and closes the handle before returning. Two name
 * functions turn the default authentication and cipher codes into display text.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using CoreNET;

// Windows WLAN API structures (wlanapi.h, windot11.h) with their native layouts; Module1 names them
// here, in the global namespace. A list's first entry stands for an array of dwNumberOfItems.
public unsafe struct _GUID {
	/// <summary>
	/// Data1 through Data4 add up to the 16 bytes of a GUID (4 + 2 + 2 + 8).
	/// </summary>
	public uint Data1;
	public ushort Data2, Data3;
	public fixed byte Data4[8];
}

public unsafe struct _WLAN_INTERFACE_INFO {
	public _GUID InterfaceGuid;
	/// <summary>
	/// 256 UTF-16 characters make a fixed 512-byte field, so field order and sizes must match the
	/// native struct for isState to land at the right offset.
	/// </summary>
	public fixed char strInterfaceDescription[256];
	public int isState;
}

public struct _WLAN_INTERFACE_INFO_LIST {
	public uint dwNumberOfItems;
	public uint dwIndex;
	/// <summary>
	/// Only the first entry is declared; the others follow it in the same native block and are
	/// reached by indexing from its address.
	/// </summary>
	public _WLAN_INTERFACE_INFO InterfaceInfo;
}

public unsafe struct _DOT11_SSID {
	/// <summary>
	/// The SSID is not null-terminated; only the first uSSIDLength of the 32 bytes are meaningful.
	/// </summary>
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
		/// Adds the networks every WLAN interface sees; false when a WLAN API call fails.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		public static bool CWLanManager_ScanNetworks(CWLanManager* _this, List<WLanNetwork> networks) {
			uint version;
			void* hClient;
			// 2 is passed as the client version; a failed open returns false before anything needs
			// freeing.
			if (0 != WlanOpenHandle(2, null, &version, &hClient))
				return false;
			_WLAN_INTERFACE_INFO_LIST* pInterfaces = null;
			uint Result = WlanEnumInterfaces(hClient, null, &pInterfaces);
			// The loop runs only while every call so far has returned 0, so a failed enumeration
			// skips it and pInterfaces is read only after success.
			for (uint i = 0; 0 == Result && i < pInterfaces->dwNumberOfItems; i++) {
				_WLAN_AVAILABLE_NETWORK_LIST* pList;
				// Indexing from the first entry's address steps by the size of
				// _WLAN_INTERFACE_INFO, so i = 1 is the second interface.
				Result = WlanGetAvailableNetworkList(hClient, &(&pInterfaces->InterfaceInfo)[i].InterfaceGuid, 0, null, &pList);
				// On failure the loop stops and networks already added stay in the list, but the
				// non-zero Result makes the method return false.
				if (0 != Result)
					break;
				for (uint n = 0; n < pList->dwNumberOfItems; n++) {
					_WLAN_AVAILABLE_NETWORK* pNet = &(&pList->Network)[n];
					// Exactly uSSIDLength bytes are decoded as UTF-8, so a length of 0 gives an
					// empty SSID.
					networks.Add(new WLanNetwork {
						SSID = Encoding.UTF8.GetString(pNet->dot11Ssid.ucSSID, (int)pNet->dot11Ssid.uSSIDLength),
						AuthAlgorithm = AuthAlgorithmName(pNet->dot11DefaultAuthAlgorithm),
						CipherAlgorithm = CipherAlgorithmName(pNet->dot11DefaultCipherAlgorithm),
						SignalQuality = pNet->wlanSignalQuality
					});
				}
				// Each interface's list is freed as soon as its entries have been copied into
				// managed objects.
				WlanFreeMemory(pList);
			}
			if (null != pInterfaces)
				WlanFreeMemory(pInterfaces);
			// Once the open has succeeded, the handle is closed whether the scan succeeded or
			// failed.
			WlanCloseHandle(hClient, null);
			return 0 == Result;
		}

		// DOT11_AUTH_ALGORITHM and DOT11_CIPHER_ALGORITHM, named as Windows shows them.
		static string AuthAlgorithmName(uint alg) => alg switch {
			1 => "Open",
			2 => "Shared",
			3 => "WPA-Enterprise",
			4 => "WPA-Personal",
			5 => "WPA-None",
			6 => "WPA2-Enterprise",
			7 => "WPA2-Personal",
			8 => "WPA3-Enterprise 192-bit",
			9 => "WPA3-Personal",
			10 => "OWE",
			11 => "WPA3-Enterprise",
			_ => "Other"
		};

		static string CipherAlgorithmName(uint alg) => alg switch {
			0 => "None",
			1 => "WEP-40",
			2 => "TKIP",
			4 => "CCMP",
			5 => "WEP-104",
			8 => "GCMP",
			9 => "GCMP-256",
			10 => "CCMP-256",
			0x101 => "WEP",
			_ => "Other"
		};
	}
}
