/*
 * Wraps a native TCP/IP connection setting (host name, IP address, port and connect timeout) as
 * properties, and converts it to and from one line of text. Strings are copied into unmanaged
 * UTF-16 buffers for each native call and freed right after. String getters return an empty string
 * when the native mode is not valid.
 */
using NativeBindings;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace CoreNET
{
	public class TcpIpMode : NativeTcpIpModeBase
	{
		public unsafe string HostName
		{
			get
			{
				// new string(char*) copies up to the first null character, so the result does not
				// depend on the native buffer afterwards.
				return NativeModule.TcpIpModeIsValid(base.GetNativePtr()) ? new string(NativeModule.TcpIpModeGetHostName(base.GetNativePtr())) : "";
			}
			set
			{
				if (null != value)
				{
					IntPtr hglobal = Marshal.StringToHGlobalUni(value);
					NativeModule.TcpIpModeSetHostName(base.GetNativePtr(), (char*)hglobal.ToPointer());
					Marshal.FreeHGlobal(hglobal);
				}
				else
				{
					// A null value is passed to the native setter as a null pointer.
					NativeModule.TcpIpModeSetHostName(base.GetNativePtr(), (char*)0);
				}
			}
		}

		public unsafe string IpAddress
		{
			get
			{
				// Reads the same way as HostName: an empty string when the mode is not valid,
				// otherwise a managed copy.
				return NativeModule.TcpIpModeIsValid(base.GetNativePtr()) ? new string(NativeModule.TcpIpModeGetIpAddress(base.GetNativePtr())) : "";
			}
			set
			{
				if (null != value)
				{
					IntPtr hglobal = Marshal.StringToHGlobalUni(value);
					NativeModule.TcpIpModeSetIpAddress(base.GetNativePtr(), (char*)hglobal.ToPointer());
					Marshal.FreeHGlobal(hglobal);
				}
				else
				{
					NativeModule.TcpIpModeSetIpAddress(base.GetNativePtr(), (char*)0);
				}
			}
		}

		public unsafe ushort PortNr
		{
			get
			{
				return NativeModule.TcpIpModeGetPortNr(base.GetNativePtr());
			}
			set
			{
				NativeModule.TcpIpModeSetPortNr(base.GetNativePtr(), value);
			}
		}

		public unsafe uint ConnectTimeout
		{
			get
			{
				return NativeModule.TcpIpModeGetConnectTimeout(base.GetNativePtr());
			}
			set
			{
				NativeModule.TcpIpModeSetConnectTimeout(base.GetNativePtr(), value);
			}
		}

		/// <summary>
		/// Every setting in one line of text, for Deserialize.
		/// </summary>
		public unsafe string Serialize()
		{
			return NativeModule.TcpIpModeSerialize(base.GetNativePtr());
		}

		public unsafe void Deserialize(String mode)
		{
			if (null != mode)
			{
				IntPtr hglobal = Marshal.StringToHGlobalUni(mode);
				NativeModule.TcpIpModeDeserialize(base.GetNativePtr(), (char*)hglobal.ToPointer());
				Marshal.FreeHGlobal(hglobal);
			}
			else
			{
				// A null argument clears the mode instead of parsing anything.
				NativeModule.TcpIpModeClear(base.GetNativePtr());
			}
		}
	}
}
