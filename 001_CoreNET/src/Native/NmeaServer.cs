using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CoreNET;

namespace NativeBindings
{
	public struct DeviceSources
	{
		// same values as CoreNET.EDeviceSources; source k is the IpcGrpRAW bit 1 << (k - 1)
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

	/// <summary>
	/// State of a CIpcNMEAServer: one input reader (serial port, TCP/IP or file) whose raw lines, sentences,
	/// binary logs, status and command results go, as tagged text lines (see IpcClient), to the connected
	/// clients whose notification masks ask for them.
	/// </summary>
	internal sealed unsafe class NmeaServer
	{
		private const byte PARSE_ASHTECH = 1, PARSE_NOVATEL = 2, PARSE_MAVLINK = 4;
		// SendCommand errors: no input that can be written to, writing failed
		private const uint CMD_ERR_NO_INPUT = 1, CMD_ERR_WRITE = 2;
		// seconds without data (or without one sentence type) before it is reported as missing
		private const int MISSING_SECONDS = 2;
		// Ashtech binary messages "$PASHR,<id>," and the bytes of their fixed structures
		private static readonly Dictionary<string, int> AshtechLengths = new Dictionary<string, int> { { "PBN", 56 }, { "SNG", 82 }, { "SNV", 132 } };

		private sealed class Session
		{
			public TcpClient Tcp;
			public StreamWriter Out;
			public readonly uint[] Masks = new uint[(int)IpcGroups.GROUPS.GRP_BIN + 1];
		}

		private sealed class Pending
		{
			public CDeviceCommand* Cmd;
			public DateTime Deadline;
			public bool Detect;
		}

		private readonly object m_Lock = new object();
		private byte m_ParseMode;
		private bool m_FormatRaw;

		// input
		private DeviceSources.SOURCE m_Source;
		private Stream m_Input;
		private IDisposable m_Device;
		private Thread m_Reader;
		private volatile bool m_Stopping;
		private readonly ManualResetEventSlim m_Running = new ManualResetEventSlim(true);
		private readonly List<byte> m_Pending = new List<byte>();
		private Timer m_Ticker;
		private DateTime m_LastData;
		private readonly Dictionary<CNMEAString.NMEATYPE, DateTime> m_LastSeen = new Dictionary<CNMEAString.NMEATYPE, DateTime>();
		private long m_BytesRead, m_BytesSent;
		private FileStream m_RawLog;
		private Pending m_Cmd;
		private List<string[]> m_Boards;
		private int m_NextBoard;

		// IPC
		private TcpListener m_Listener;
		private readonly List<Session> m_Sessions = new List<Session>();

		internal static NmeaServer Of(CNMEAServer* p) => (NmeaServer)GCHandle.FromIntPtr(p->m_hState).Target;

		internal DeviceSources.SOURCE Source => m_Source;
		internal byte ParseMode { get => m_ParseMode; set => m_ParseMode = value; }
		internal bool FormatRaw { set => m_FormatRaw = value; }

		// ---- IPC server ----------------------------------------------------------------------

		internal bool StartServer(ushort portNr)
		{
			lock (m_Lock)
			{
				if (null != m_Listener)
					return false;
				var listener = new TcpListener(IPAddress.Loopback, portNr);
				try
				{
					listener.Start();
				}
				catch (SocketException)
				{
					return false;
				}
				m_Listener = listener;
				new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "NmeaServer accept" }.Start();
				return true;
			}
		}

		// Stops the input and the raw log too: GalleNia's terminal calls only StopServer when it closes.
		internal void StopServer()
		{
			Session[] sessions;
			StopReader();
			SaveNmeaRawData("", false);
			lock (m_Lock)
			{
				m_Listener?.Stop();
				m_Listener = null;
			}
			lock (m_Sessions)
			{
				sessions = m_Sessions.ToArray();
				m_Sessions.Clear();
			}
			foreach (var s in sessions)
				s.Tcp.Close();
		}

		private void AcceptLoop(TcpListener listener)
		{
			try
			{
				while (true)
				{
					TcpClient tcp = listener.AcceptTcpClient();
					var s = new Session { Tcp = tcp, Out = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n" } };
					lock (m_Sessions)
						m_Sessions.Add(s);
					new Thread(() => SessionLoop(s)) { IsBackground = true, Name = "NmeaServer session" }.Start();
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}

		// A client sends "+ <group> <mask>" to set and "- <group> <mask>" to clear notification bits;
		// each is answered with "A".
		private void SessionLoop(Session s)
		{
			try
			{
				var reader = new StreamReader(s.Tcp.GetStream(), Encoding.UTF8);
				string line;
				while (null != (line = reader.ReadLine()))
				{
					string[] f = line.Split(' ');
					int group = int.Parse(f[1]);
					uint mask = uint.Parse(f[2]);
					lock (s)
					{
						for (int g = 1; g < s.Masks.Length; g++)
						{
							if (g == group || (int)IpcGroups.GROUPS.GRP_ALL == group)
								s.Masks[g] = "+" == f[0] ? s.Masks[g] | mask : s.Masks[g] & ~mask;
						}
					}
					Send(s, "A");
				}
			}
			catch (Exception)
			{
			}
			lock (m_Sessions)
				m_Sessions.Remove(s);
			s.Tcp.Close();
		}

		private static void Send(Session s, string line)
		{
			lock (s)
			{
				try
				{
					s.Out.WriteLine(line);
					s.Out.Flush();
				}
				catch (Exception)
				{
					// the session loop removes a closed client
				}
			}
		}

		private void Publish(IpcGroups.GROUPS group, uint bit, string line)
		{
			lock (m_Sessions)
			{
				foreach (var s in m_Sessions)
				{
					if (0 != (s.Masks[(int)group] & bit))
						Send(s, line);
				}
			}
		}

		// ---- readers -------------------------------------------------------------------------

		internal bool StartPortReader(CSerialMode* mode)
		{
			StopReader();
			CDeviceMode* dm = (CDeviceMode*)mode;
			char* name = NativeModule.SerialModeGetPortName(mode);
			var port = new SerialPort(null == name ? "" : new string(name), (int)NativeModule.DeviceModeGetBaudRate(dm));
			try
			{
				port.DataBits = NativeModule.DeviceModeGetDataBits(dm);
				// the native names are offset by one (see SerialMode.StopBits)
				switch (NativeModule.DeviceModeGetStopBits(dm))
				{
				case CDeviceMode.STOPBITS.SB_ONE: port.StopBits = StopBits.OnePointFive; break;
				case CDeviceMode.STOPBITS.SB_TWO: port.StopBits = StopBits.Two; break;
				default: port.StopBits = StopBits.One; break;
				}
				port.Parity = (Parity)NativeModule.DeviceModeGetParity(dm);
				switch (NativeModule.DeviceModeGetFlowControl(dm))
				{
				case CDeviceMode.FLOWCTRL.FC_HARDWARE: port.Handshake = Handshake.RequestToSend; break;
				case CDeviceMode.FLOWCTRL.FC_SOFTWARE: port.Handshake = Handshake.XOnXOff; break;
				case CDeviceMode.FLOWCTRL.FC_BOTH: port.Handshake = Handshake.RequestToSendXOnXOff; break;
				}
				port.WriteTimeout = 2000;   // a device holding the line fails the command instead of hanging
				port.Open();
			}
			catch (Exception)
			{
				port.Dispose();
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_INPUT_FAILED, "F " + (int)DeviceSources.SOURCE.SRC_PORT);
				return false;
			}
			StartReader(DeviceSources.SOURCE.SRC_PORT, port.BaseStream, port, 0, false);
			return true;
		}

		/// <summary>
		/// Connects within the mode's ConnectTimeout (ms; 0, never set, stands for 1000) to its IP address
		/// or host name: with preferIpAddress the address when one is set, otherwise the host name when one is set.
		/// </summary>
		internal bool StartTcpIpReader(CTcpIpMode* mode, bool preferIpAddress)
		{
			StopReader();
			char* pHost = NativeModule.TcpIpModeGetHostName(mode), pIp = NativeModule.TcpIpModeGetIpAddress(mode);
			string host = null == pHost ? "" : new string(pHost), ip = null == pIp ? "" : new string(pIp);
			string first = preferIpAddress ? ip : host, second = preferIpAddress ? host : ip;
			uint timeout = NativeModule.TcpIpModeGetConnectTimeout(mode);
			Socket socket = Connect(first.Length > 0 ? first : second, NativeModule.TcpIpModeGetPortNr(mode), 0 == timeout ? 1000 : (int)timeout);
			if (null == socket)
			{
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_INPUT_FAILED, "F " + (int)DeviceSources.SOURCE.SRC_TCPIP);
				return false;
			}
			var stream = new NetworkStream(socket, true);
			StartReader(DeviceSources.SOURCE.SRC_TCPIP, stream, stream, 0, false);
			return true;
		}

		// Connects to the first address of the host that answers within timeoutMs in all, or returns null.
		private static Socket Connect(string host, ushort portNr, int timeoutMs)
		{
			DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			try
			{
				foreach (IPAddress address in Dns.GetHostAddresses(host))
				{
					var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { Blocking = false };
					try
					{
						socket.Connect(address, portNr);
					}
					catch (SocketException e) when (SocketError.WouldBlock == e.SocketErrorCode || SocketError.InProgress == e.SocketErrorCode)
					{
					}
					int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
					if (left > 0 && socket.Poll(left * 1000, SelectMode.SelectWrite) && 0 == (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error))
					{
						socket.Blocking = true;
						return socket;
					}
					socket.Dispose();
				}
			}
			catch (Exception)
			{
				// no such host
			}
			return null;
		}

		/// <summary>
		/// Replays a file at readCount bytes per second, from the top again at its end when replay is set.
		/// </summary>
		internal bool StartFileReader(string path, bool replay, uint readCount)
		{
			StopReader();
			FileStream file;
			try
			{
				file = File.OpenRead(path);
			}
			catch (Exception)
			{
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_INPUT_FAILED, "F " + (int)DeviceSources.SOURCE.SRC_FILE);
				return false;
			}
			StartReader(DeviceSources.SOURCE.SRC_FILE, file, file, Math.Max(1u, readCount), replay);
			return true;
		}

		private void StartReader(DeviceSources.SOURCE src, Stream input, IDisposable device, uint bytesPerSec, bool replay)
		{
			lock (m_Lock)
			{
				m_Source = src;
				m_Input = input;
				m_Device = device;
				m_Stopping = false;
				m_Running.Set();
				m_Pending.Clear();
				m_LastSeen.Clear();
				m_LastData = DateTime.UtcNow;
				m_BytesRead = m_BytesSent = 0;
				m_NextBoard = 0;
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_INPUT_OPENED, "O " + (int)src);
				m_Reader = new Thread(() => ReadLoop(src, input, bytesPerSec, replay)) { IsBackground = true, Name = "NmeaServer reader" };
				m_Reader.Start();
				m_Ticker = new Timer(_ => Tick(), null, 1000, 1000);
				if (null != m_Boards && DeviceSources.SOURCE.SRC_FILE != src)
					DetectNextBoard();
			}
		}

		private void ReadLoop(DeviceSources.SOURCE src, Stream input, uint bytesPerSec, bool replay)
		{
			// a file is read in 20 steps a second
			byte[] buf = new byte[0 == bytesPerSec ? 4096 : Math.Max(1, (int)bytesPerSec / 20)];
			try
			{
				while (!m_Stopping)
				{
					m_Running.Wait();
					int n = input.Read(buf, 0, buf.Length);
					if (0 == n && replay && input.Length > 0)
					{
						input.Position = 0;
						continue;
					}
					if (n <= 0 || m_Stopping)
					{
						// the input's last line may have no line end
						if (0 == n && m_Pending.Count > 0 && 0 == FrameLength())
							OnLine(src, 1u << ((int)src - 1), Encoding.Latin1.GetString(m_Pending.ToArray()));
						break;
					}
					m_Running.Wait();
					OnData(src, buf, n);
					if (0 != bytesPerSec)
						Thread.Sleep(50);
				}
			}
			catch (Exception)
			{
				// the input failed or was closed by StopReader
			}
			lock (m_Lock)
			{
				if (m_Input == input)
					CloseInput();
			}
			Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_INPUT_CLOSED, "C " + (int)src);
		}

		private void CloseInput()
		{
			m_Ticker?.Dispose();
			m_Ticker = null;
			try
			{
				m_Device?.Dispose();
			}
			catch (Exception e)
			{
				// a pulled USB serial adapter throws here
				TraceLog.LogException(e);
			}
			m_Device = null;
			m_Input = null;
			m_Source = DeviceSources.SOURCE.SRC_OFFLINE;
			DropCommand();
		}

		internal void StopReader()
		{
			Thread reader;
			lock (m_Lock)
			{
				reader = m_Reader;
				m_Reader = null;
				m_Stopping = true;
				m_Running.Set();
				if (null != m_Input)
					CloseInput();
			}
			if (null != reader && Thread.CurrentThread != reader)
				reader.Join();
		}

		internal void PauseReader(bool pause)
		{
			if (pause)
				m_Running.Reset();
			else
				m_Running.Set();
		}

		// ---- input processing ----------------------------------------------------------------

		private void OnData(DeviceSources.SOURCE src, byte[] buf, int n)
		{
			uint srcBit = 1u << ((int)src - 1);
			lock (m_Lock)
			{
				m_LastData = DateTime.UtcNow;
				m_BytesRead += n;
				m_RawLog?.Write(buf, 0, n);
			}
			Publish(IpcGroups.GROUPS.GRP_RAW, srcBit, "D " + (int)src + " " + Convert.ToBase64String(buf, 0, n));
			for (int i = 0; i < n; i++)
				m_Pending.Add(buf[i]);
			while (m_Pending.Count > 0)
			{
				int frame = FrameLength();
				if (frame < 0)
					return;
				if (frame > 0)
				{
					byte[] bin = m_Pending.GetRange(0, frame).ToArray();
					m_Pending.RemoveRange(0, frame);
					OnFrame(src, srcBit, bin);
					continue;
				}
				int end = m_Pending.FindIndex(b => '\r' == b || '\n' == b);
				if (end < 0)
				{
					if (m_Pending.Count < 4096)
						return;
					end = m_Pending.Count;
				}
				string line = Encoding.Latin1.GetString(m_Pending.GetRange(0, end).ToArray());
				m_Pending.RemoveRange(0, Math.Min(end + 1, m_Pending.Count));
				if (line.Length > 0)
					OnLine(src, srcBit, line);
			}
		}

		/// <summary>
		/// Length of the binary frame (of a format whose parse bit is set) at the start of the pending
		/// input, -1 while it is incomplete, 0 when the input is text.
		/// </summary>
		private int FrameLength()
		{
			var b = m_Pending;
			int n = b.Count, len = 0;
			if (0 != (m_ParseMode & PARSE_NOVATEL) && 0xAA == b[0])
			{
				// sync AA 44 12, header length, message length at 8..9, CRC-32
				if (n < 3)
					return (n < 2 || 0x44 == b[1]) ? -1 : 0;
				if (0x44 == b[1] && 0x12 == b[2])
					len = n < 10 ? int.MaxValue : b[3] + (b[8] | b[9] << 8) + 4;
			}
			else if (0 != (m_ParseMode & PARSE_MAVLINK) && (0xFE == b[0] || 0xFD == b[0]))
			{
				// v1: FE len ... CRC; v2: FD len flags ... CRC (+ 13 bytes signature)
				len = n < 3 ? int.MaxValue : 0xFE == b[0] ? b[1] + 8 : b[1] + 12 + (0 != (b[2] & 1) ? 13 : 0);
			}
			else if (0 != (m_ParseMode & PARSE_ASHTECH) && n >= 11 && ',' == b[10]
				&& "$PASHR," == Encoding.ASCII.GetString(b.GetRange(0, 7).ToArray())
				&& AshtechLengths.TryGetValue(Encoding.ASCII.GetString(b.GetRange(7, 3).ToArray()), out len))
			{
				len += 11;
			}
			return n < len ? -1 : len;
		}

		private void OnFrame(DeviceSources.SOURCE src, uint srcBit, byte[] frame)
		{
			if (m_FormatRaw)
				Publish(IpcGroups.GROUPS.GRP_RAW, srcBit, "L " + (int)src + " 1 " + BitConverter.ToString(frame).Replace('-', ' '));
			if (0 != (m_ParseMode & PARSE_NOVATEL) && 0xAA == frame[0])
			{
				CNOVString* nov;
				fixed (byte* p = frame)
					nov = valrarixMsgInLayer.NOVString_Parse(p, frame.Length);
				if (null != nov)
				{
					valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)nov);
					lock (m_Lock)
						m_LastSeen[CNMEAString.NMEATYPE.NT_NOV] = DateTime.UtcNow;
					Publish(IpcGroups.GROUPS.GRP_BIN, IpcGrpBIN.SUB_BIN_NOVATEL, "V " + Convert.ToBase64String(frame));
				}
			}
		}

		private void OnLine(DeviceSources.SOURCE src, uint srcBit, string line)
		{
			Publish(IpcGroups.GROUPS.GRP_RAW, srcBit, "L " + (int)src + " 0 " + line);
			MatchCommand(line);
			if ('$' != line[0] && '!' != line[0])
				return;
			CNMEAString* nmea = valrarixMsgInLayer.NMEAString_Parse(line);
			if (null == nmea)
				return;
			CNMEAString.NMEATYPE type = valrarixMsgInLayer.NMEAString_GetType(nmea);
			bool valid = valrarixMsgInLayer.NMEAString_IsValid(nmea);
			valrarixMsgInLayer.NMEAString_Delete(nmea);
			lock (m_Lock)
				m_LastSeen[type] = DateTime.UtcNow;
			Publish(IpcGroups.GROUPS.GRP_NMEA, IpcGrpNMEA.SUB_NMEA_NMEA, "n " + line);
			if (!valid)
				return;     // a corrupted sentence goes out raw only
			uint bit = 0;
			switch (type)
			{
			case CNMEAString.NMEATYPE.NT_GGA: bit = IpcGrpNMEA.SUB_NMEA_GGA; break;
			case CNMEAString.NMEATYPE.NT_GLL: bit = IpcGrpNMEA.SUB_NMEA_GLL; break;
			case CNMEAString.NMEATYPE.NT_GSA: bit = IpcGrpNMEA.SUB_NMEA_GSA; break;
			case CNMEAString.NMEATYPE.NT_GSV: bit = IpcGrpNMEA.SUB_NMEA_GSV; break;
			case CNMEAString.NMEATYPE.NT_GST: bit = IpcGrpNMEA.SUB_NMEA_GST; break;
			case CNMEAString.NMEATYPE.NT_ZDA: bit = IpcGrpNMEA.SUB_NMEA_ZDA; break;
			case CNMEAString.NMEATYPE.NT_RMC: bit = IpcGrpNMEA.SUB_NMEA_RMC; break;
			case CNMEAString.NMEATYPE.NT_HDT: bit = IpcGrpNMEA.SUB_NMEA_HDT; break;
			case CNMEAString.NMEATYPE.NT_PTL: bit = IpcGrpNMEA.SUB_NMEA_PTL; break;
			}
			if (0 != bit)
				Publish(IpcGroups.GROUPS.GRP_NMEA, bit, "N " + line);
			// every GSV part also goes to the cycle subscribers, who collect the cycle
			if (CNMEAString.NMEATYPE.NT_GSV == type)
				Publish(IpcGroups.GROUPS.GRP_NMEA, IpcGrpNMEA.SUB_NMEA_GSV_CYCLE, "G " + line);
		}

		// Once a second while an input is open: baud rates (bit/s read and sent) and missing data.
		private void Tick()
		{
			var lines = new List<string>();
			lock (m_Lock)
			{
				if (null == m_Input)
					return;     // a tick queued before the input closed
				DateTime now = DateTime.UtcNow;
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_BAUDRATES, "B " + m_BytesRead * 8 + " " + m_BytesSent * 8);
				m_BytesRead = m_BytesSent = 0;
				if (!m_Running.IsSet)
				{
					m_LastData = now;
					return;
				}
				int secs = (int)(now - m_LastData).TotalSeconds;
				if (secs >= MISSING_SECONDS)
					lines.Add("M " + secs);
				foreach (var seen in m_LastSeen)
				{
					secs = (int)(now - seen.Value).TotalSeconds;
					if (secs >= MISSING_SECONDS)
						lines.Add("S " + (int)seen.Key + " " + secs);
				}
				if (null != m_Cmd && now > m_Cmd.Deadline)
				{
					bool detect = m_Cmd.Detect;
					DropCommand();
					if (detect)
						DetectNextBoard();
				}
			}
			foreach (string line in lines)
				Publish(IpcGroups.GROUPS.GRP_STATUS, IpcGrpSTATUS.SUB_STATUS_DATA_MISSING, line);
		}

		// ---- raw log -------------------------------------------------------------------------

		/// <summary>
		/// Writes the raw input to path from now on (with addTimestamp to name-YYYY-MM-DD-hh-mm-ss.ext,
		/// local time); an empty path closes the log.
		/// </summary>
		internal void SaveNmeaRawData(string path, bool addTimestamp)
		{
			lock (m_Lock)
			{
				m_RawLog?.Dispose();
				m_RawLog = null;
				if (0 == path.Length)
					return;
				if (addTimestamp)
				{
					DateTime t = DateTime.Now;
					path = Path.Combine(Path.GetDirectoryName(path), string.Format("{0}-{1}-{2:d2}-{3:d2}-{4:d2}-{5:d2}-{6:d2}{7}",
						Path.GetFileNameWithoutExtension(path), t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, Path.GetExtension(path)));
				}
				try
				{
					m_RawLog = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
				}
				catch (Exception e)
				{
					TraceLog.LogException(e);
				}
			}
		}

		// ---- commands ------------------------------------------------------------------------

		internal void SendCommand(CDeviceCommand* cmd)
		{
			CDeviceCommand* c = valrarixDeviceCommand.DeviceCommand_Clone(cmd);
			lock (m_Lock)
			{
				// pending before it is written, so that an immediate reply finds it; one at a time
				DropCommand();
				m_Cmd = new Pending { Cmd = c, Deadline = DateTime.UtcNow.AddMilliseconds(c->receiveTimeout) };
				uint error = Write(c);
				Publish(IpcGroups.GROUPS.GRP_COMMAND, IpcGrpCommand.SUB_CMD_SENT, CommandLine('S', error, c));
				if (0 != error || (null == c->expectBegin && null == c->notAck))
					DropCommand();
			}
		}

		private uint Write(CDeviceCommand* c)
		{
			Stream output;
			lock (m_Lock)
				output = DeviceSources.SOURCE.SRC_FILE == m_Source ? null : m_Input;
			if (null == output || null == c->sendText)
				return CMD_ERR_NO_INPUT;
			var text = MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)c->sendText);
			try
			{
				output.Write(text);
				output.Flush();
			}
			catch (Exception)
			{
				return CMD_ERR_WRITE;
			}
			lock (m_Lock)
				m_BytesSent += text.Length;
			return 0;
		}

		internal void KillCommand()
		{
			lock (m_Lock)
				DropCommand();
		}

		private void DropCommand()
		{
			if (null != m_Cmd)
				valrarixDeviceCommand.DeviceCommand_Delete(m_Cmd.Cmd);
			m_Cmd = null;
		}

		// A received line that begins with the expected text (and ends with the expected end, when
		// given) acknowledges the pending command, one that begins with the not-ack text refuses it.
		private void MatchCommand(string line)
		{
			string result = null;
			lock (m_Lock)
			{
				if (null == m_Cmd)
					return;
				CDeviceCommand* c = m_Cmd.Cmd;
				bool detect = m_Cmd.Detect;
				if (DateTime.UtcNow > m_Cmd.Deadline)
				{
					DropCommand();
					if (detect)
						DetectNextBoard();
				}
				else if (null != c->expectBegin && line.StartsWith(new string(c->expectBegin), StringComparison.Ordinal)
					&& (null == c->expectEnd || line.EndsWith(new string(c->expectEnd), StringComparison.Ordinal)))
				{
					result = detect ? CommandLine('B', 0, c) : CommandLine('A', 0, c);
					if (detect)
						m_NextBoard = int.MaxValue;
					DropCommand();
				}
				else if (null != c->notAck && line.StartsWith(new string(c->notAck), StringComparison.Ordinal))
				{
					result = detect ? null : CommandLine('K', 0, c);
					DropCommand();
					if (detect)
						DetectNextBoard();
				}
			}
			if (null != result)
			{
				uint bit = 'B' == result[2] ? IpcGrpCommand.SUB_CMD_BOARD_DETECTED : 'A' == result[2] ? IpcGrpCommand.SUB_CMD_ACK : IpcGrpCommand.SUB_CMD_NAK;
				Publish(IpcGroups.GROUPS.GRP_COMMAND, bit, result);
			}
		}

		// "c <kind> <error> <ident> <timeout> <send> <expectBegin> <expectEnd> <notAck> <title> <debugText>",
		// the texts base64, "-" for none; kind S(ent), A(ck), K (nak), B(oard detected).
		private static string CommandLine(char kind, uint error, CDeviceCommand* c)
		{
			var sb = new StringBuilder("c ").Append(kind).Append(' ').Append(error).Append(' ').Append(c->cmdIdent).Append(' ').Append(c->receiveTimeout);
			IntPtr[] texts = { (IntPtr)c->sendText, (IntPtr)c->expectBegin, (IntPtr)c->expectEnd, (IntPtr)c->notAck, (IntPtr)c->title, (IntPtr)c->debugText };
			foreach (IntPtr text in texts)
				sb.Append(' ').Append(IntPtr.Zero == text ? "-" : Convert.ToBase64String(MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)text)));
			return sb.ToString();
		}

		// ---- board detection -----------------------------------------------------------------

		/// <summary>
		/// Reads the board definitions, one board a line "title|query command|expected reply begin";
		/// each time a port or TCP/IP input opens, the boards' queries are sent in turn until one is
		/// answered, which is reported as the detected board. A null path turns detection off.
		/// </summary>
		internal bool DetectBoardOnConnect(string path)
		{
			List<string[]> boards = null;
			if (null != path)
			{
				try
				{
					boards = new List<string[]>();
					foreach (string line in File.ReadAllLines(path))
					{
						string[] f = line.Split('|');
						if (3 == f.Length)
							boards.Add(f);
					}
				}
				catch (Exception)
				{
					return false;
				}
			}
			lock (m_Lock)
				m_Boards = boards;
			return null == path || boards.Count > 0;
		}

		// called under m_Lock
		private void DetectNextBoard()
		{
			if (null == m_Boards || m_NextBoard >= m_Boards.Count)
				return;
			string[] board = m_Boards[m_NextBoard++];
			CDeviceCommand* c = valrarixDeviceCommand.DeviceCommand_New();
			fixed (byte* send = Encoding.UTF8.GetBytes(board[1] + "\r\n\0"), expect = Encoding.UTF8.GetBytes(board[2] + "\0"), title = Encoding.UTF8.GetBytes(board[0] + "\0"))
			{
				valrarixDeviceCommand.DeviceCommand_Create(c, (sbyte*)send, (sbyte*)expect, null, null);
				valrarixDeviceCommand.DeviceCommand_SetCmdTitle(c, (sbyte*)title);
			}
			DropCommand();
			m_Cmd = new Pending { Cmd = c, Deadline = DateTime.UtcNow.AddMilliseconds(c->receiveTimeout), Detect = true };
			Write(c);
		}

		internal void Destroy()
		{
			StopServer();
		}
	}

	public static unsafe partial class NativeModule
	{
		public static CIpcNMEAServer* CIpcNMEAServer_New()
		{
			CIpcNMEAServer* p = (CIpcNMEAServer*)NativeMemory.AllocZeroed((nuint)sizeof(CIpcNMEAServer));
			p->server.m_hState = GCHandle.ToIntPtr(GCHandle.Alloc(new NmeaServer()));
			return p;
		}

		public static void CIpcNMEAServer_Delete(CIpcNMEAServer* p)
		{
			NmeaServer.Of(&p->server).Destroy();
			GCHandle.FromIntPtr(p->server.m_hState).Free();
			NativeMemory.Free(p);
		}

		public static bool CIpcNMEAServer_StartServer(CIpcNMEAServer* p, ushort portNr) => NmeaServer.Of(&p->server).StartServer(portNr);
		public static void CIpcNMEAServer_StopServer(CIpcNMEAServer* p) => NmeaServer.Of(&p->server).StopServer();
		public static DeviceSources.SOURCE CNMEAServer_GetInputSource(CNMEAServer* p) => NmeaServer.Of(p).Source;
		public static bool CNMEAServer_StartPortReader(CNMEAServer* p, CSerialMode* mode) => NmeaServer.Of(p).StartPortReader(mode);
		public static bool CNMEAServer_StartTcpIpReader(CNMEAServer* p, CTcpIpMode* mode, bool preferIpAddress) => NmeaServer.Of(p).StartTcpIpReader(mode, preferIpAddress);
		public static bool CNMEAServer_StartFileReader(CNMEAServer* p, char* path, bool replay, uint readCount) => NmeaServer.Of(p).StartFileReader(new string(path), replay, readCount);
		public static void CNMEAServer_StopReader(CNMEAServer* p) => NmeaServer.Of(p).StopReader();
		public static void CNMEAServer_PauseReader(CNMEAServer* p, bool pause) => NmeaServer.Of(p).PauseReader(pause);
		public static void CNMEAServer_SaveNmeaRawData(CNMEAServer* p, char* path, bool addTimestamp) => NmeaServer.Of(p).SaveNmeaRawData(new string(path), addTimestamp);
		public static bool CNMEAServer_DetectBoardOnConnect(CNMEAServer* p, char* boardsDefPath) => NmeaServer.Of(p).DetectBoardOnConnect(null == boardsDefPath ? null : new string(boardsDefPath));
		public static void CNMEAServer_SendCommand(CNMEAServer* p, CDeviceCommand* cmd) => NmeaServer.Of(p).SendCommand(cmd);
		public static void CNMEAServer_KillCommand(CNMEAServer* p) => NmeaServer.Of(p).KillCommand();
		public static byte CNMEAServer_GetParseMode(CNMEAServer* p) => NmeaServer.Of(p).ParseMode;
		public static void CNMEAServer_SetParseMode(CNMEAServer* p, byte mode) => NmeaServer.Of(p).ParseMode = mode;
		public static void CNMEAServer_FormatRawData(CNMEAServer* p, bool format) => NmeaServer.Of(p).FormatRaw = format;
	}
}
