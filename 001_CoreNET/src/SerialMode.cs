/*
 * Exposes a native serial-port configuration as .NET properties, translating between
 * System.IO.Ports StopBits and Parity, the FlowCtrl enum and the native enum values. Most settings
 * cast the CSerialMode pointer from NativeSerialModeBase to CDeviceMode and use the shared
 * DeviceMode calls; the port name and validity use serial-specific calls. Every read and write
 * goes straight to the native object, so nothing is cached here.
 */
using System;
using System.IO.Ports;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using NativeBindings;

namespace CoreNET
{
	public partial class SerialMode : NativeSerialModeBase
	{
		public unsafe string PortName
		{
			get
			{
				return this.GetPortName();
			}
			set
			{
				if (null != value)
				{
					// The copy lives in unmanaged memory only until FreeHGlobal, so the pointer
					// handed to the native setter is valid just for the call.
					IntPtr hglobal = Marshal.StringToHGlobalUni(value);
					NativeModule.SerialModeSetPortName(base.GetNativePtr(), (char*)hglobal.ToPointer());
					Marshal.FreeHGlobal(hglobal);
				}
				else
				{
					// A null name is passed as a null pointer instead of being converted.
					NativeModule.SerialModeSetPortName(base.GetNativePtr(), null);
				}
			}
		}

		public unsafe uint BaudRate
		{
			get
			{
				return NativeModule.DeviceModeGetBaudRate((NativeBindings.CDeviceMode*)base.GetNativePtr());
			}
			set
			{
				NativeModule.DeviceModeSetBaudRate((NativeBindings.CDeviceMode*)base.GetNativePtr(), value);
			}
		}

		public unsafe byte DataBits
		{
			get
			{
				// The native int is truncated to its low byte; the setter widens the byte back to
				// int.
				return (byte)NativeModule.DeviceModeGetDataBits((NativeBindings.CDeviceMode*)base.GetNativePtr());
			}
			set
			{
				NativeModule.DeviceModeSetDataBits((NativeBindings.CDeviceMode*)base.GetNativePtr(), (int)value);
			}
		}

		public unsafe StopBits StopBits
		{
			get
			{
				NativeBindings.CDeviceMode.STOPBITS sTOPBITS = NativeModule.DeviceModeGetStopBits((NativeBindings.CDeviceMode*)base.GetNativePtr());
				// SB_NONE reads as One and SB_ONE as OnePointFive, the same pairs the setter
				// writes, so One, Two and OnePointFive round-trip.
				if (sTOPBITS == NativeBindings.CDeviceMode.STOPBITS.SB_NONE)
				{
					return System.IO.Ports.StopBits.One;
				}
				if (sTOPBITS != NativeBindings.CDeviceMode.STOPBITS.SB_ONE)
				{
					StopBits result;
					if (sTOPBITS != NativeBindings.CDeviceMode.STOPBITS.SB_TWO)
					{
						// Any other native value returns StopBits.None, the enum's zero value.
						result = 0;
					}
					else
					{
						result = System.IO.Ports.StopBits.Two;
					}
					return result;
				}
				return System.IO.Ports.StopBits.OnePointFive;
			}
			set
			{
				// StopBits.None and undefined values match no case, so no native call is made and
				// the previous setting stays.
				switch (value)
				{
				case System.IO.Ports.StopBits.One:
					NativeModule.DeviceModeSetStopBits((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.STOPBITS.SB_NONE);
					break;
				case System.IO.Ports.StopBits.Two:
					NativeModule.DeviceModeSetStopBits((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.STOPBITS.SB_TWO);
					break;
				case System.IO.Ports.StopBits.OnePointFive:
					NativeModule.DeviceModeSetStopBits((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.STOPBITS.SB_ONE);
					break;
				}
			}
		}

		public unsafe Parity Parity
		{
			get
			{
				switch (NativeModule.DeviceModeGetParity((NativeBindings.CDeviceMode*)base.GetNativePtr()))
				{
				case NativeBindings.CDeviceMode.PARITY.P_NONE:
					break;
				case NativeBindings.CDeviceMode.PARITY.P_ODD:
					return Parity.Odd;
				case NativeBindings.CDeviceMode.PARITY.P_EVEN:
					return Parity.Even;
				case NativeBindings.CDeviceMode.PARITY.P_MARK:
					return Parity.Mark;
				case NativeBindings.CDeviceMode.PARITY.P_SPACE:
					return Parity.Space;
				default:
					break;
				}
				// P_NONE and any unrecognised native value both end here as Parity.None.
				return Parity.None;
			}
			set
			{
				switch (value)
				{
				case Parity.Odd:
					NativeModule.DeviceModeSetParity((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.PARITY.P_ODD);
					break;
				case Parity.Even:
					NativeModule.DeviceModeSetParity((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.PARITY.P_EVEN);
					break;
				case Parity.Mark:
					NativeModule.DeviceModeSetParity((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.PARITY.P_MARK);
					break;
				case Parity.Space:
					NativeModule.DeviceModeSetParity((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.PARITY.P_SPACE);
					break;
				// Parity.None and any undefined value write P_NONE.
				default:
					NativeModule.DeviceModeSetParity((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.PARITY.P_NONE);
					break;
				}
			}
		}

		public unsafe FlowCtrl FlowControl
		{
			get
			{
				switch (NativeModule.DeviceModeGetFlowControl((NativeBindings.CDeviceMode*)base.GetNativePtr()))
				{
				case NativeBindings.CDeviceMode.FLOWCTRL.FC_HARDWARE:
					return FlowCtrl.Hardware;
				case NativeBindings.CDeviceMode.FLOWCTRL.FC_SOFTWARE:
					return FlowCtrl.Software;
				case NativeBindings.CDeviceMode.FLOWCTRL.FC_BOTH:
					return FlowCtrl.Both;
				// Any native value other than the three listed reads as FlowCtrl.None.
				default:
					return FlowCtrl.None;
				}
			}
			set
			{
				switch (value)
				{
				// Although default is listed first, it still only catches values not named below,
				// so None and undefined values write FC_NONE.
				default:
					NativeModule.DeviceModeSetFlowControl((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.FLOWCTRL.FC_NONE);
					break;
				case FlowCtrl.Hardware:
					NativeModule.DeviceModeSetFlowControl((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.FLOWCTRL.FC_HARDWARE);
					break;
				case FlowCtrl.Software:
					NativeModule.DeviceModeSetFlowControl((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.FLOWCTRL.FC_SOFTWARE);
					break;
				case FlowCtrl.Both:
					NativeModule.DeviceModeSetFlowControl((NativeBindings.CDeviceMode*)base.GetNativePtr(), NativeBindings.CDeviceMode.FLOWCTRL.FC_BOTH);
					break;
				}
			}
		}

		public unsafe bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NativeModule.SerialModeIsValid((NativeBindings.CSerialMode*)base.GetNativePtr());
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsSamePort(SerialMode mode)
		{
			// The comparison ignores case under the current culture, so "com3" and "COM3" match. A
			// null argument gives false, while two null port names compare as equal and give true.
			return null != mode && 0 == String.Compare(this.PortName, mode.PortName, true);
		}

		public unsafe void SetBaudRate(BaudRates br)
		{
			// The BaudRates member's numeric value is written as the rate, through the same native
			// setter as the BaudRate property.
			NativeModule.DeviceModeSetBaudRate((NativeBindings.CDeviceMode*)base.GetNativePtr(), (uint)br);
		}
	}
}
