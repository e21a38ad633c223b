using System;

namespace NativeBindings
{
	public struct DeviceSources
	{
		// same values as CoreNET.EDeviceSources
		public enum SOURCE { SRC_OFFLINE, SRC_PORT, SRC_FILE, SRC_USB, SRC_BLUETOOTH, SRC_TCPIP, SRC_EXTERNAL, SRC_SEND_ECHO }
	}

	// The reader part: its managed state (NmeaServer) behind a GCHandle.
	public unsafe struct CNMEAServer
	{
		public IntPtr m_hState;
	}

	public unsafe struct CIpcNMEAServer
	{
		public CNMEAServer server;
	}

	public static unsafe partial class NativeModule
	{
		public static CIpcNMEAServer* CIpcNMEAServer_New() { throw new NotImplementedException(); }
		public static void CIpcNMEAServer_Delete(CIpcNMEAServer* p) { throw new NotImplementedException(); }
		public static bool CIpcNMEAServer_StartServer(CIpcNMEAServer* p, ushort portNr) { throw new NotImplementedException(); }
		public static void CIpcNMEAServer_StopServer(CIpcNMEAServer* p) { throw new NotImplementedException(); }
		public static DeviceSources.SOURCE CNMEAServer_GetInputSource(CNMEAServer* p) { throw new NotImplementedException(); }
		public static bool CNMEAServer_StartPortReader(CNMEAServer* p, CSerialMode* mode) { throw new NotImplementedException(); }
		public static bool CNMEAServer_StartTcpIpReader(CNMEAServer* p, CTcpIpMode* mode, bool preferIpAddress) { throw new NotImplementedException(); }
		public static bool CNMEAServer_StartFileReader(CNMEAServer* p, char* path, bool replay, uint readCount) { throw new NotImplementedException(); }
		public static void CNMEAServer_StopReader(CNMEAServer* p) { throw new NotImplementedException(); }
		public static void CNMEAServer_PauseReader(CNMEAServer* p, bool pause) { throw new NotImplementedException(); }
		public static void CNMEAServer_SaveNmeaRawData(CNMEAServer* p, char* path, bool addTimestamp) { throw new NotImplementedException(); }
		public static bool CNMEAServer_DetectBoardOnConnect(CNMEAServer* p, char* boardsDefPath) { throw new NotImplementedException(); }
		public static void CNMEAServer_SendCommand(CNMEAServer* p, CDeviceCommand* cmd) { throw new NotImplementedException(); }
		public static void CNMEAServer_KillCommand(CNMEAServer* p) { throw new NotImplementedException(); }
		public static byte CNMEAServer_GetParseMode(CNMEAServer* p) { throw new NotImplementedException(); }
		public static void CNMEAServer_SetParseMode(CNMEAServer* p, byte mode) { throw new NotImplementedException(); }
		public static void CNMEAServer_FormatRawData(CNMEAServer* p, bool format) { throw new NotImplementedException(); }
	}
}
