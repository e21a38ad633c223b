using System;
using CoreNET;

namespace NativeBindings
{
	public struct IpcGroups
	{
		// same values as CoreNET.EIpcGroups
		public enum GROUPS { GRP_INVALID, GRP_STATUS, GRP_RAW, GRP_NMEA, GRP_RTCM, GRP_COMMAND, GRP_ALL, GRP_BIN }
	}

	// The connection part: its managed state (IpcClient) behind a GCHandle.
	public unsafe struct CIpcClient
	{
		public IntPtr m_hState;
	}

	public unsafe struct CIpcNMEAClient
	{
		public CIpcClient client;
		public CNMEAListener nmea;
		public CRawListener raw;
		public CNMEAStatusListener status;
		public CDevCommandListener command;
	}

	public static unsafe partial class NativeModule
	{
		public static CIpcNMEAClient* IpcClientCreate(IntPtr hClient) { throw new NotImplementedException(); }
		public static void IpcClientDelete(CIpcNMEAClient* p) { throw new NotImplementedException(); }
		public static bool IpcClientStart(CIpcNMEAClient* p, char* host, ushort portNr) { throw new NotImplementedException(); }
		public static void IpcClientStop(CIpcNMEAClient* p) { throw new NotImplementedException(); }
		public static bool IpcClientSetNotifications(CIpcClient* p, IpcGroups.GROUPS group, uint mask) { throw new NotImplementedException(); }
		public static bool IpcClientClearNotifications(CIpcClient* p, IpcGroups.GROUPS group, uint mask) { throw new NotImplementedException(); }
	}
}
