/*
 * Stand-in for the Windows WLAN API (wlanapi.dll), for tests and runs on machines without it.
 * It is no Wi-Fi access: it exports the five functions CoreNET's WLanManager.ScanNetworks calls,
 * with the Windows structure layouts, and reports one interface whose available networks are the
 * lines of the file named by the environment variable WLANAPI_STUB_NETWORKS, one per line:
 *     SSID;auth;cipher;quality
 * auth and cipher are DOT11_AUTH_ALGORITHM and DOT11_CIPHER_ALGORITHM numbers, quality is 0-100.
 * WlanOpenHandle fails (ERROR_SERVICE_NOT_ACTIVE, as with the WLAN service stopped) while the variable
 * is unset; WlanGetAvailableNetworkList fails when the file cannot be opened or a line does not parse.
 * Build: make (gives libwlanapi.so, which DllImport("wlanapi") finds on Linux).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_DATA 13
#define ERROR_SERVICE_NOT_ACTIVE 1062

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { GUID InterfaceGuid; uint16_t strInterfaceDescription[256]; int32_t isState; } WLAN_INTERFACE_INFO;
typedef struct { uint32_t dwNumberOfItems, dwIndex; WLAN_INTERFACE_INFO InterfaceInfo[]; } WLAN_INTERFACE_INFO_LIST;
typedef struct { uint32_t uSSIDLength; uint8_t ucSSID[32]; } DOT11_SSID;
typedef struct {
	uint16_t strProfileName[256];
	DOT11_SSID dot11Ssid;
	int32_t dot11BssType;
	uint32_t uNumberOfBssids;
	int32_t bNetworkConnectable;
	uint32_t wlanNotConnectableReason, uNumberOfPhyTypes;
	int32_t dot11PhyTypes[8], bMorePhyTypes;
	uint32_t wlanSignalQuality;
	int32_t bSecurityEnabled;
	uint32_t dot11DefaultAuthAlgorithm, dot11DefaultCipherAlgorithm, dwFlags, dwReserved;
} WLAN_AVAILABLE_NETWORK;
typedef struct { uint32_t dwNumberOfItems, dwIndex; WLAN_AVAILABLE_NETWORK Network[]; } WLAN_AVAILABLE_NETWORK_LIST;

uint32_t WlanOpenHandle(uint32_t version, void *reserved, uint32_t *negotiated, void **handle) {
	if (!getenv("WLANAPI_STUB_NETWORKS"))
		return ERROR_SERVICE_NOT_ACTIVE;
	*negotiated = 2;
	*handle = (void *)1;
	return 0;
}

uint32_t WlanCloseHandle(void *handle, void *reserved) {
	return 0;
}

void WlanFreeMemory(void *memory) {
	free(memory);
}

uint32_t WlanEnumInterfaces(void *handle, void *reserved, WLAN_INTERFACE_INFO_LIST **list) {
	*list = calloc(1, sizeof **list + sizeof(WLAN_INTERFACE_INFO));
	(*list)->dwNumberOfItems = 1;
	return 0;
}

uint32_t WlanGetAvailableNetworkList(void *handle, const GUID *iface, uint32_t flags, void *reserved,
		WLAN_AVAILABLE_NETWORK_LIST **list) {
	FILE *f = fopen(getenv("WLANAPI_STUB_NETWORKS"), "r");
	char ssid[33];
	unsigned auth, cipher, quality;
	int fields;
	if (!f)
		return ERROR_FILE_NOT_FOUND;
	*list = calloc(1, sizeof **list);
	while (4 == (fields = fscanf(f, " %32[^;\n];%u;%u;%u", ssid, &auth, &cipher, &quality))) {
		WLAN_AVAILABLE_NETWORK *net;
		*list = realloc(*list, sizeof **list + ((*list)->dwNumberOfItems + 1) * sizeof *net);
		net = &(*list)->Network[(*list)->dwNumberOfItems++];
		memset(net, 0, sizeof *net);
		net->dot11Ssid.uSSIDLength = strlen(ssid);
		memcpy(net->dot11Ssid.ucSSID, ssid, net->dot11Ssid.uSSIDLength);
		net->wlanSignalQuality = quality;
		net->dot11DefaultAuthAlgorithm = auth;
		net->dot11DefaultCipherAlgorithm = cipher;
	}
	fclose(f);
	if (EOF != fields) {
		free(*list);
		return ERROR_INVALID_DATA;
	}
	return 0;
}
