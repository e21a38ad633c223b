using System;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET
{
	/// <summary>
	/// Common baud rates; each value is the rate in bit/s (SetBaudRate passes it on as it is).
	/// </summary>
	public enum BaudRates : uint
	{
		Baud1200 = 1200,
		Baud2400 = 2400,
		Baud4800 = 4800,
		Baud9600 = 9600,
		Baud19200 = 19200,
		Baud38400 = 38400,
		Baud57600 = 57600,
		Baud115200 = 115200,
		Baud230400 = 230400,
		Baud460800 = 460800,
		Baud921600 = 921600
	}

	public partial class SerialMode
	{
		/// <summary>
		/// The port name, or an empty string when none is set.
		/// </summary>
		public unsafe string GetPortName()
		{
			return new string(NativeModule.SerialModeGetPortName(base.GetNativePtr()));
		}

		/// <summary>
		/// Short line settings such as "115200,8,N,1".
		/// </summary>
		public unsafe string ModeInfo
		{
			get
			{
				return NativeModule.SerialModeInfo(base.GetNativePtr());
			}
		}

		/// <summary>
		/// Every setting in one line of text, for Deserialize.
		/// </summary>
		public unsafe string Serialize()
		{
			return NativeModule.SerialModeSerialize(base.GetNativePtr());
		}

		/// <summary>
		/// A null string resets every setting to the defaults (9600,8,N,1, no port); a text that
		/// Serialize did not write leaves the defaults too.
		/// </summary>
		public unsafe void Deserialize(String mode)
		{
			if (null != mode)
			{
				IntPtr hglobal = Marshal.StringToHGlobalUni(mode);
				NativeModule.SerialModeDeserialize(base.GetNativePtr(), (char*)hglobal.ToPointer());
				Marshal.FreeHGlobal(hglobal);
			}
			else
			{
				NativeModule.SerialModeClear(base.GetNativePtr());
			}
		}
	}
}
