using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace NativeBindings
{
	/// <summary>
	/// Common line settings of a device input. Data bits are kept as a plain count (5..8).
	/// </summary>
	public unsafe struct CDeviceMode
	{
		public enum STOPBITS { SB_NONE, SB_ONE, SB_TWO }

		public enum PARITY { P_NONE, P_ODD, P_EVEN, P_MARK, P_SPACE }

		public enum FLOWCTRL { FC_NONE, FC_HARDWARE, FC_SOFTWARE, FC_BOTH }

		public enum DATABITS { DB_FIVE = 5, DB_SIX, DB_SEVEN, DB_EIGHT }

		public uint baudRate;
		public int dataBits;
		public STOPBITS stopBits;
		public PARITY parity;
		public FLOWCTRL flowCtrl;
	}

	/// <summary>
	/// Serial port settings; portName is a NativeMemory UTF-16 copy owned by the struct (null when unset).
	/// </summary>
	public unsafe struct CSerialMode
	{
		public CDeviceMode mode;
		public char* portName;
	}

	/// <summary>
	/// TCP/IP input settings; both texts are NativeMemory UTF-16 copies owned by the struct.
	/// ConnectTimeout is in milliseconds.
	/// </summary>
	public unsafe struct CTcpIpMode
	{
		public char* hostName;
		public char* ipAddress;
		public ushort portNr;
		public uint connectTimeout;
	}

	public static unsafe partial class NativeModule
	{
		// ---- texts owned by mode structs ------------------------------------------------------

		/// <summary>Replaces the text a field owns; null or empty text leaves the field null.</summary>
		private static void DeviceModeSetText(char** field, string text)
		{
			NativeMemory.Free(*field);
			*field = null;
			if (!string.IsNullOrEmpty(text))
			{
				*field = (char*)NativeMemory.Alloc((nuint)(text.Length + 1) * sizeof(char));
				text.CopyTo(new Span<char>(*field, text.Length));
				(*field)[text.Length] = '\0';
			}
		}

		// ---- CDeviceMode ------------------------------------------------------------------------

		internal static uint DeviceModeGetBaudRate(CDeviceMode* p) => p->baudRate;
		internal static void DeviceModeSetBaudRate(CDeviceMode* p, uint baud) => p->baudRate = baud;
		internal static int DeviceModeGetDataBits(CDeviceMode* p) => p->dataBits;
		internal static void DeviceModeSetDataBits(CDeviceMode* p, int bits) => p->dataBits = bits;
		internal static CDeviceMode.STOPBITS DeviceModeGetStopBits(CDeviceMode* p) => p->stopBits;
		internal static void DeviceModeSetStopBits(CDeviceMode* p, CDeviceMode.STOPBITS sb) => p->stopBits = sb;
		internal static CDeviceMode.PARITY DeviceModeGetParity(CDeviceMode* p) => p->parity;
		internal static void DeviceModeSetParity(CDeviceMode* p, CDeviceMode.PARITY par) => p->parity = par;
		internal static CDeviceMode.FLOWCTRL DeviceModeGetFlowControl(CDeviceMode* p) => p->flowCtrl;
		internal static void DeviceModeSetFlowControl(CDeviceMode* p, CDeviceMode.FLOWCTRL fc) => p->flowCtrl = fc;

		// ---- CSerialMode ------------------------------------------------------------------------

		/// <summary>A new mode holds 9600 baud, 8 data bits, no parity, one stop bit, no flow control and no port.</summary>
		internal static CSerialMode* SerialModeNew()
		{
			CSerialMode* p = (CSerialMode*)NativeMemory.AllocZeroed((nuint)sizeof(CSerialMode));
			SerialModeClear(p);
			return p;
		}

		internal static void SerialModeDelete(CSerialMode* p)
		{
			NativeMemory.Free(p->portName);
			NativeMemory.Free(p);
		}

		internal static void SerialModeClear(CSerialMode* p)
		{
			DeviceModeSetText(&p->portName, null);
			p->mode.baudRate = 9600;
			p->mode.dataBits = 8;
			p->mode.stopBits = CDeviceMode.STOPBITS.SB_NONE;
			p->mode.parity = CDeviceMode.PARITY.P_NONE;
			p->mode.flowCtrl = CDeviceMode.FLOWCTRL.FC_NONE;
		}

		/// <summary>An empty or null name unsets the port.</summary>
		internal static void SerialModeSetPortName(CSerialMode* p, char* name) => DeviceModeSetText(&p->portName, new string(name));

		internal static char* SerialModeGetPortName(CSerialMode* p) => p->portName;

		/// <summary>A mode is usable when it names a port and has a baud rate.</summary>
		internal static bool SerialModeIsValid(CSerialMode* p) => null != p->portName && 0 != p->mode.baudRate;

		/// <summary>
		/// "baud,dataBits,stopBits,parity,flowCtrl,portName" with the native enum numbers; the port
		/// name comes last so that it may hold any character.
		/// </summary>
		internal static string SerialModeSerialize(CSerialMode* p)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", p->mode.baudRate, p->mode.dataBits,
				(int)p->mode.stopBits, (int)p->mode.parity, (int)p->mode.flowCtrl, new string(p->portName));
		}

		/// <summary>
		/// Reads what SerialModeSerialize wrote. The mode is cleared first, so a text of the wrong
		/// shape leaves the defaults without a port.
		/// </summary>
		internal static void SerialModeDeserialize(CSerialMode* p, char* text)
		{
			SerialModeClear(p);
			string[] parts = new string(text).Split(',', 6);
			uint baud;
			int bits, sb, par, fc;
			if (parts.Length != 6
				|| !uint.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out baud)
				|| !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out bits)
				|| !int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out sb)
				|| !int.TryParse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture, out par)
				|| !int.TryParse(parts[4], NumberStyles.None, CultureInfo.InvariantCulture, out fc))
			{
				return;
			}
			p->mode.baudRate = baud;
			p->mode.dataBits = bits;
			p->mode.stopBits = (CDeviceMode.STOPBITS)sb;
			p->mode.parity = (CDeviceMode.PARITY)par;
			p->mode.flowCtrl = (CDeviceMode.FLOWCTRL)fc;
			DeviceModeSetText(&p->portName, parts[5]);
		}

		/// <summary>Short line settings text such as "115200,8,N,1".</summary>
		internal static string SerialModeInfo(CSerialMode* p)
		{
			string stop = p->mode.stopBits == CDeviceMode.STOPBITS.SB_ONE ? "1.5" : p->mode.stopBits == CDeviceMode.STOPBITS.SB_TWO ? "2" : "1";
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", p->mode.baudRate, p->mode.dataBits,
				"NOEMS"[(int)p->mode.parity % 5], stop);
		}

		// ---- CTcpIpMode -------------------------------------------------------------------------

		internal static CTcpIpMode* TcpIpModeNew()
		{
			return (CTcpIpMode*)NativeMemory.AllocZeroed((nuint)sizeof(CTcpIpMode));
		}

		internal static void TcpIpModeDelete(CTcpIpMode* p)
		{
			TcpIpModeClear(p);
			NativeMemory.Free(p);
		}

		internal static void TcpIpModeClear(CTcpIpMode* p)
		{
			DeviceModeSetText(&p->hostName, null);
			DeviceModeSetText(&p->ipAddress, null);
			p->portNr = 0;
			p->connectTimeout = 0;
		}

		/// <summary>A mode is usable when it has a host name or an address, and a port.</summary>
		internal static bool TcpIpModeIsValid(CTcpIpMode* p) => (null != p->hostName || null != p->ipAddress) && 0 != p->portNr;

		internal static char* TcpIpModeGetHostName(CTcpIpMode* p) => p->hostName;
		internal static void TcpIpModeSetHostName(CTcpIpMode* p, char* name) => DeviceModeSetText(&p->hostName, new string(name));
		internal static char* TcpIpModeGetIpAddress(CTcpIpMode* p) => p->ipAddress;
		internal static void TcpIpModeSetIpAddress(CTcpIpMode* p, char* address) => DeviceModeSetText(&p->ipAddress, new string(address));
		internal static ushort TcpIpModeGetPortNr(CTcpIpMode* p) => p->portNr;
		internal static void TcpIpModeSetPortNr(CTcpIpMode* p, ushort port) => p->portNr = port;
		internal static uint TcpIpModeGetConnectTimeout(CTcpIpMode* p) => p->connectTimeout;
		internal static void TcpIpModeSetConnectTimeout(CTcpIpMode* p, uint ms) => p->connectTimeout = ms;

		/// <summary>"portNr,connectTimeout,ipAddress,hostName"; the host name comes last.</summary>
		internal static string TcpIpModeSerialize(CTcpIpMode* p)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", p->portNr, p->connectTimeout,
				new string(p->ipAddress), new string(p->hostName));
		}

		/// <summary>Reads what TcpIpModeSerialize wrote; a text of the wrong shape leaves the mode cleared.</summary>
		internal static void TcpIpModeDeserialize(CTcpIpMode* p, char* text)
		{
			TcpIpModeClear(p);
			string[] parts = new string(text).Split(',', 4);
			ushort port;
			uint timeout;
			if (parts.Length != 4
				|| !ushort.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out port)
				|| !uint.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out timeout))
			{
				return;
			}
			p->portNr = port;
			p->connectTimeout = timeout;
			DeviceModeSetText(&p->ipAddress, parts[2]);
			DeviceModeSetText(&p->hostName, parts[3]);
		}
	}
}
