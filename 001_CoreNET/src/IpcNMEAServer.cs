/*
 * Wraps a native NMEA server object held by NativeIpcHandle and forwards each call to a
 * NativeModule function. Every method first checks that the native pointer is non-zero; without
 * it, calls do nothing, boolean calls return false and InputSource reports Offline. The same
 * pointer is passed as CIpcNMEAServer* for server start and stop, and cast to CNMEAServer* for
 * reader, command and parse-mode calls. Path strings are copied into unmanaged UTF-16 buffers that
 * are freed as soon as the native call returns. The three Parse*Binary methods each read the
 * shared parse-mode byte and write it back with one bit changed.
 */
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public class IpcNMEAServer : NativeIpcHandle {
		public unsafe void StopServer() {
			if (HasValidPtr())
				NativeModule.CIpcNMEAServer_StopServer(GetNativePtr());
		}
		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool StartPortReader(SerialMode mode) {
			// Both conditions guard the call because && binds tighter than ?:, so a missing handle
			// or a null mode returns false without reaching native code.
			return HasValidPtr() && null != mode ? NativeModule.CNMEAServer_StartPortReader((CNMEAServer*)GetNativePtr(), mode.GetNativePtr()) : false;
		}
		/// <summary>
		/// preferIpAddress: connect to the IP address when one is set and to the host name otherwise
		/// (the precedence the terminal shows); false takes the host name when one is set, else the address.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool StartTcpIpReader(TcpIpMode mode, [MarshalAs(UnmanagedType.I1)]bool preferIpAddress) {
			return HasValidPtr() && null != mode ? NativeModule.CNMEAServer_StartTcpIpReader((CNMEAServer*)GetNativePtr(), mode.GetNativePtr(), preferIpAddress) : false;
		}
		/// <summary>
		/// Writes the command's text to the open input; the clients get Sent, then ACK or NAK.
		/// </summary>
		public unsafe void SendCommand(DeviceCommand cmd) {
			if (HasValidPtr() && null != cmd)
				NativeModule.CNMEAServer_SendCommand((CNMEAServer*)GetNativePtr(), cmd.GetNativePtr());
		}
		/// <summary>
		/// Without a native object this reports Offline rather than querying the reader.
		/// </summary>
		public unsafe EDeviceSources InputSource { get { return HasValidPtr() ? (EDeviceSources)NativeModule.CNMEAServer_GetInputSource((CNMEAServer*)GetNativePtr()) : EDeviceSources.Offline; } }
		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool StartServer(ushort portNr) {
			// Returns false without a handle; otherwise the native result for portNr is returned
			// unchanged.
			return HasValidPtr() ? NativeModule.CIpcNMEAServer_StartServer(GetNativePtr(), portNr) : false;
		}
		public unsafe void StopReader() {
			if (HasValidPtr())
				NativeModule.CNMEAServer_StopReader((CNMEAServer*)GetNativePtr());
		}
		public unsafe void PauseReader() {
			if (HasValidPtr())
				NativeModule.CNMEAServer_PauseReader((CNMEAServer*)GetNativePtr(), true);
		}
		public unsafe void ResumeReader() {
			if (HasValidPtr())
				NativeModule.CNMEAServer_PauseReader((CNMEAServer*)GetNativePtr(), false);
		}
		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool StartFileReader(string filePath, [MarshalAs(UnmanagedType.I1)]bool replay, uint readCount) {
			if (HasValidPtr() && null != filePath) {
				// The path is copied to unmanaged memory as UTF-16 and freed right after the
				// native call, so the pointer is valid only for the duration of that call.
				IntPtr pwStr = Marshal.StringToHGlobalUni(filePath);
				char* cFilePath = (char*)pwStr.ToPointer();

				bool bSuc = NativeModule.CNMEAServer_StartFileReader((CNMEAServer*)GetNativePtr(), cFilePath, replay, readCount);
				Marshal.FreeHGlobal(pwStr);
				return bSuc;
			}
			return false;
		}
		public unsafe void SaveNmeaRawData(string path, bool addTimestamp) {
			if (HasValidPtr() && null != path) {
				IntPtr pwStr = Marshal.StringToHGlobalUni(path);
				NativeModule.CNMEAServer_SaveNmeaRawData((CNMEAServer*)GetNativePtr(), (char*)pwStr.ToPointer(), addTimestamp);
				Marshal.FreeHGlobal(pwStr);
			}
		}
		[return: MarshalAs(UnmanagedType.I1)]
		public unsafe bool DetectBoardOnConnect(string boardsDefPath) {
			bool bPipeConnected = false;
			if (HasValidPtr()) {
				// A null boardsDefPath is passed through as a null pointer instead of a string;
				// with no handle the result stays false.
				if (null == boardsDefPath) {
					bPipeConnected = NativeModule.CNMEAServer_DetectBoardOnConnect((CNMEAServer*)GetNativePtr(), null);
				} else {
					IntPtr pwStr = Marshal.StringToHGlobalUni(boardsDefPath);
					bPipeConnected = NativeModule.CNMEAServer_DetectBoardOnConnect((CNMEAServer*)GetNativePtr(), (char*)pwStr.ToPointer());
					Marshal.FreeHGlobal(pwStr);
				}
			}

			return bPipeConnected;
		}

		public unsafe void KillCommand() {
			if (HasValidPtr())
				NativeModule.CNMEAServer_KillCommand((CNMEAServer*)GetNativePtr());
		}

		public unsafe void ParseAshtechBinary(bool parse) {
			CIpcNMEAServer* pNet = GetNativePtr();
			if (IntPtr.Zero != (IntPtr)pNet) {
				// Read-modify-write of the parse-mode mask that changes only bit 1 and keeps the
				// other parsers' bits: mode 6 becomes 7 when enabled, and 7 becomes 6 when
				// disabled.
				byte oldParseMode = NativeModule.CNMEAServer_GetParseMode((CNMEAServer*)pNet);
				if (parse)
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode | (byte)1/*ASHTECH*/));
				else
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode & (~((byte)1/*ASHTECH*/))));
			}
		}
		public unsafe void ParseNovAtelBinary(bool parse) {
			CIpcNMEAServer* pNet = GetNativePtr();
			if (IntPtr.Zero != (IntPtr)pNet) {
				// Same pattern for bit 2: mode 1 becomes 3 when enabled, and 3 becomes 1 when
				// disabled.
				byte oldParseMode = NativeModule.CNMEAServer_GetParseMode((CNMEAServer*)pNet);
				if (parse)
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode | (byte)2/*NOVATEL*/));
				else
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode & (~((byte)2/*NOVATEL*/))));
			}
		}
		public unsafe void ParseMAVLinkBinary(bool parse) {
			CIpcNMEAServer* pNet = GetNativePtr();
			if (IntPtr.Zero != (IntPtr)pNet) {
				// Same pattern for bit 4: mode 3 becomes 7 when enabled, and 7 becomes 3 when
				// disabled.
				byte oldParseMode = NativeModule.CNMEAServer_GetParseMode((CNMEAServer*)pNet);
				if (parse)
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode | (byte)4/*MAVLINK*/));
				else
					NativeModule.CNMEAServer_SetParseMode((CNMEAServer*)pNet, (byte)(oldParseMode & (~((byte)4/*MAVLINK*/))));
			}
		}
		public unsafe void FormatRawData(bool flag) {
			CIpcNMEAServer* pNet = GetNativePtr();
			// Forwards the flag unchanged whenever the handle is present.
			if (IntPtr.Zero != (IntPtr)pNet)
				NativeModule.CNMEAServer_FormatRawData((CNMEAServer*)pNet, flag);
		}
	}
}
