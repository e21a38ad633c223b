/*
 * Runs the NMEA server end to end. Each test starts a server and a connected client on a free
 * localhost port, feeds input from a file, a loopback TCP device or a pseudo-terminal, and asserts
 * on the client's events recorded as short text lines. Terminal owns the server, the client and
 * the event list, and WaitFor blocks on that list until a match arrives or time runs out.
 * LoopbackDevice plays the device on a background thread.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CoreNET;
using Xunit;

namespace CoreNET.Tests
{
	/// <summary>
	/// A terminal's data path as TerminalViewModel sets it up: an IpcNMEAServer, a client connected to it
	/// on localhost, the client's events recorded as text.
	/// </summary>
	public sealed class Terminal : IDisposable
	{
		public readonly IpcNMEAServer Server = new IpcNMEAServer();
		public readonly IpcNMEAClient Client = new IpcNMEAClient();
		/// <summary>
		/// Each Terminal picks its own free port, so several can run at once.
		/// </summary>
		public readonly ushort Port = FreePort();
		private readonly List<string> m_Events = new List<string>();

		public Terminal(bool galleNiaNotifications = true)
		{
			// The server must be listening before the client connects. Handlers are attached
			// afterwards, so only events raised from then on are recorded.
			Assert.True(Server.StartServer(Port));
			Assert.True(Client.StartClient("localhost", Port));
			Client.OnNMEAStatusOpened += dev => Add("open " + dev);
			Client.OnNMEAStatusClosed += dev => Add("close " + dev);
			Client.OnNMEADataMissing += sec => Add("missing " + sec);
			Client.OnNMEAStringMissing += (type, sec) => Add("missing " + type + " " + sec);
			Client.OnNMEAStatusBaudrates += (read, send) => Add("baud " + read + " " + send);
			Client.OnRawLineReceived += (dev, data, bin) => Add("raw " + dev + " " + (bin ? "bin " : "") + data);
			Client.OnRawDataReceived += (dev, data) => Add("data " + dev + " " + data);
			Client.OnGGAReceivedEvent += gga => Add("GGA " + gga.UsedSatCount);
			Client.OnGSVCompleteEvent += gsv => Add("GSV cycle " + gsv.SatellitesInView);
			Client.OnRMCReceivedEvent += rmc => Add("RMC");
			Client.OnNOVReceivedEvent += nov => Add("NOV " + nov.NovAtelType);
			Client.OnDevCommandSent += (cmd, err) => Add("sent " + err + " " + cmd.CmdIdent);
			Client.OnDevCommandGotAck += cmd => Add("ack " + cmd.CmdIdent);
			Client.OnDevCommandGotNak += cmd => Add("nak " + cmd.CmdIdent);
			Client.OnDevBoardDetected += cmd => Add("board " + cmd.CmdTitle);
			// With notifications on, the masks are set as the terminal view sets them, raw-data
			// formatting included. Passing false leaves the groups off so a test can set its own
			// bits.
			if (galleNiaNotifications)
			{
				// TerminalViewModel.OnViewLoaded
				Client.SetNotificiations(EIpcGroups.All, uint.MaxValue);
				Server.FormatRawData(true);
				Client.SetNotificiations(EIpcGroups.NMEA, 128u);
				Client.SetNotificiations(EIpcGroups.NMEA2, uint.MaxValue);
				Client.SetNotificiations(EIpcGroups.BIN, uint.MaxValue);
			}
		}

		public static ushort FreePort()
		{
			// Binding to port 0 lets the system pick a free port, which is read back and released
			// for the server to take.
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			ushort port = (ushort)((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		private void Add(string e)
		{
			lock (m_Events)
			{
				m_Events.Add(e);
				// PulseAll wakes any WaitFor blocked on the list so it checks again at once.
				Monitor.PulseAll(m_Events);
			}
		}

		public List<string> Events
		{
			// Returns a copy taken under the lock, so callers can enumerate it while events keep
			// arriving.
			get { lock (m_Events) return new List<string>(m_Events); }
		}

		public List<string> Raw => Events.Where(e => e.StartsWith("raw ")).ToList();

		public void Clear()
		{
			lock (m_Events) m_Events.Clear();
		}

		/// <summary>Waits up to 3 s for an event starting with the text.</summary>
		public string WaitFor(string start, int ms = 3000) => WaitFor(x => x.StartsWith(start), ms);

		/// <summary>
		/// Checks the list under the lock, then Monitor.Wait releases the lock for up to 50 ms.
		/// Returns the first match, or null once ms has passed; ms = 0 gives a single check.
		/// </summary>
		public string WaitFor(Func<string, bool> match, int ms = 3000)
		{
			var sw = Stopwatch.StartNew();
			lock (m_Events)
			{
				while (true)
				{
					string e = m_Events.FirstOrDefault(match);
					if (null != e || sw.ElapsedMilliseconds >= ms)
						return e;
					Monitor.Wait(m_Events, 50);
				}
			}
		}

		public void Dispose()
		{
			// The client stops before the server.
			Client.StopClient();
			Server.StopServer();
			Client.Dispose();
			Server.Dispose();
		}
	}

	/// <summary>A device on a loopback TCP port: it sends lines and answers received lines.</summary>
	public sealed class LoopbackDevice : IDisposable
	{
		private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		public readonly ushort Port;

		public LoopbackDevice(Action<StreamReader, Stream> run)
		{
			m_Listener.Start();
			Port = (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port;
			// Accepts one connection and runs the script on it. The catch swallows the exception
			// raised when the listener or the connection closes.
			new Thread(() =>
			{
				try
				{
					using TcpClient tcp = m_Listener.AcceptTcpClient();
					run(new StreamReader(tcp.GetStream(), Encoding.ASCII), tcp.GetStream());
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public TcpIpMode Mode()
		{
			// The host name ends in .invalid, which never resolves, so a successful connect shows
			// that the reader used IpAddress.
			return new TcpIpMode { IpAddress = "127.0.0.1", HostName = "no.such.host.invalid", PortNr = Port, ConnectTimeout = 1000 };
		}

		public static void Write(Stream s, params string[] lines)
		{
			// Each line gets CR LF appended, and all lines go out in one write.
			byte[] b = Encoding.ASCII.GetBytes(string.Concat(lines.Select(l => l + "\r\n")));
			s.Write(b, 0, b.Length);
			s.Flush();
		}

		public void Dispose() => m_Listener.Stop();
	}

	[Collection("TraceLog")]
	public class ServerTests
	{
		/// <summary>
		/// XORs every character of the body and appends the result as two uppercase hex digits
		/// after *.
		/// </summary>
		public static string Nmea(string body) => string.Format("${0}*{1:X2}", body, body.Aggregate(0, (crc, c) => crc ^ c));

		/// <summary>
		/// The two GSV parts form one cycle of five satellites, and the plain line can only be
		/// delivered raw.
		/// </summary>
		public static readonly string[] Sentences =
		{
			Nmea("GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"),
			Nmea("GPGSV,2,1,05,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45"),
			Nmea("GPGSV,2,2,05,15,10,100,30"),
			Nmea("GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W"),
			"plain text line",
		};

		private static string TempFile(string text)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, text);
			return path;
		}

		private static void AssertSentences(Terminal t, EDeviceSources dev)
		{
			// The plain line is last, so once it has arrived every earlier line has been handled.
			// The raw lines must then match the input in order.
			Assert.NotNull(t.WaitFor("raw " + dev + " " + Sentences[^1]));
			Assert.Equal(Sentences.Select(s => "raw " + dev + " " + s), t.Raw.Take(Sentences.Length));
			Assert.Contains("GGA 8", t.Events);
			Assert.Contains("RMC", t.Events);
			// Exactly one GSV event is expected: the two parts yield a single completed cycle.
			Assert.Equal(new[] { "GSV cycle 5" }, t.Events.Where(e => e.StartsWith("GSV")));
		}

		[Fact]
		public void FileReaderDeliversRawLinesAndSentences()
		{
			string input = string.Join("\r\n", Sentences) + "\r\n", path = TempFile(input);
			using var t = new Terminal();
			Assert.True(t.Server.StartFileReader(path, false, 18000));
			Assert.NotNull(t.WaitFor("close File"));
			Assert.Equal("open File", t.Events[0]);
			AssertSentences(t, EDeviceSources.File);
			// The data events, concatenated, give back the input byte for byte, line ends
			// included.
			Assert.Equal(input, string.Concat(t.Events.Where(e => e.StartsWith("data File ")).Select(e => e.Substring(10))));
			Assert.Equal(EDeviceSources.Offline, t.Server.InputSource);
		}

		[Fact]
		public void TcpReaderDeliversRawLinesAndSentences()
		{
			using var dev = new LoopbackDevice((r, s) => LoopbackDevice.Write(s, Sentences));
			using var t = new Terminal();
			Assert.True(t.Server.StartTcpIpReader(dev.Mode(), true));
			AssertSentences(t, EDeviceSources.TcpIp);
			Assert.NotNull(t.WaitFor("close TcpIp"));
		}

		[Fact]
		public void SerialReaderDeliversRawLinesAndSentences()
		{
			// a pseudo-terminal pair: the reader opens one end, the test writes to the other
			string a = Path.Combine(Path.GetTempPath(), "ptyA" + Guid.NewGuid().ToString("N")), b = a + "b";
			// socat links two raw pseudo-terminals at paths a and b. The loop waits up to 10 s
			// (500 × 20 ms) for both links to appear.
			using var socat = Process.Start("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}");
			try
			{
				for (int i = 0; i < 500 && !(File.Exists(a) && File.Exists(b)); i++)
					Thread.Sleep(20);
				using var t = new Terminal();
				var mode = new SerialMode { PortName = a, BaudRate = 115200, DataBits = 8, Parity = System.IO.Ports.Parity.None, StopBits = System.IO.Ports.StopBits.One };
				Assert.True(t.Server.StartPortReader(mode));
				Assert.NotNull(t.WaitFor("open Port"));
				using (var other = new FileStream(b, FileMode.Open, FileAccess.ReadWrite))
				{
					LoopbackDevice.Write(other, Sentences);
					AssertSentences(t, EDeviceSources.Port);
					t.Server.SendCommand(new DeviceCommand("$PASHQ,PRT\r\n"));
					// Only the first six characters are compared; sent 0 means no send error.
					Assert.Equal("sent 0", t.WaitFor("sent").Substring(0, 6));
					var reply = new byte[12];
					// The command is 12 bytes including CR LF, and the other end must receive
					// exactly those bytes.
					other.ReadExactly(reply);
					Assert.Equal("$PASHQ,PRT\r\n", Encoding.ASCII.GetString(reply));
				}
				t.Server.StopReader();
				Assert.NotNull(t.WaitFor("close Port"));
			}
			finally
			{
				socat.Kill();
			}
		}

		[Fact]
		public void TcpModeWithoutTimeoutConnects()
		{
			// as GalleNia's port dialog makes it (PortCfgModel.Save)
			using var dev = new LoopbackDevice((r, s) => LoopbackDevice.Write(s, Sentences));
			using var t = new Terminal();
			// With no IpAddress and no ConnectTimeout set, the host name and the default timeout
			// must still give a connection.
			Assert.True(t.Server.StartTcpIpReader(new TcpIpMode { HostName = "localhost", PortNr = dev.Port }, false));
		}

		[Fact]
		public void CorruptedSentenceGoesOutRawOnly()
		{
			// The last two hex digits become 00, so the checksum no longer matches.
			string bad = Sentences[0].Substring(0, Sentences[0].Length - 2) + "00";
			string path = TempFile(string.Join("\r\n", Sentences[0], bad, Sentences[0]) + "\r\n");
			using var t = new Terminal();
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			Assert.Contains("raw File " + bad, t.Events);
			// The bad line is still delivered raw, but only the two good copies are parsed.
			Assert.Equal(2, t.Events.Count(e => e.StartsWith("GGA")));
		}

		[Fact]
		public void LastLineWithoutLineEndArrivesBeforeClose()
		{
			// The second line ends the file without CR LF.
			string path = TempFile(Nmea("GPHDT,12.50,T") + "\r\n" + Nmea("GPHDT,14.50,T"));
			using var t = new Terminal();
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			Assert.Equal(new[] { "raw File " + Nmea("GPHDT,12.50,T"), "raw File " + Nmea("GPHDT,14.50,T") }, t.Raw);
		}

		[Fact]
		public void CommandIsAcknowledged()
		{
			using var dev = new LoopbackDevice((r, s) => LoopbackDevice.Write(s, "OK " + r.ReadLine()));
			using var t = new Terminal();
			Assert.True(t.Server.StartTcpIpReader(dev.Mode(), true));
			// The device answers with OK plus a space and the command line, which begins with the
			// ack text OK LOG.
			var cmd = new DeviceCommand("LOG VERSION\r\n", "OK LOG");
			t.Server.SendCommand(cmd);
			Assert.NotNull(t.WaitFor("ack " + cmd.CmdIdent));
			Assert.Equal("sent 0 " + cmd.CmdIdent, t.Events.First(e => e.StartsWith("sent")));
		}

		[Fact]
		public void RawInputIsWrittenToLog()
		{
			string input = string.Join("\r\n", Sentences) + "\r\n";
			string path = TempFile(input), log = Path.GetTempFileName();
			using var t = new Terminal();
			// Logging starts before reading so the log holds the whole input. The empty name
			// afterwards ends logging before the file is read back.
			t.Server.SaveNmeaRawData(log, false);
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			t.Server.SaveNmeaRawData(string.Empty, false);
			Assert.Equal(input, File.ReadAllText(log));
		}

		[Fact]
		public void RawLogNameGetsTheTime()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			using var t = new Terminal();
			t.Server.SaveNmeaRawData(Path.Combine(dir, "trace.log"), true);
			t.Server.SaveNmeaRawData(string.Empty, false);
			string name = Path.GetFileName(Directory.GetFiles(dir).Single());
			// The time is inserted before the extension as year-month-day-hour-minute-second.
			Assert.Matches(@"^trace-\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d\.log$", name);
		}

		[Fact]
		public void ReplayStartsAgainUntilStopped()
		{
			string path = TempFile(Sentences[0] + "\r\n");
			using var t = new Terminal();
			t.Server.StartFileReader(path, true, 18000);
			// Three raw lines from a one-line file mean the reader started over at least twice.
			// WaitFor with 0 checks once that no close has come.
			Assert.True(SpinWait.SpinUntil(() => t.Raw.Count >= 3, 3000));
			Assert.Null(t.WaitFor("close", 0));
			t.Server.StopReader();
			Assert.NotNull(t.WaitFor("close File"));
			Assert.Equal(EDeviceSources.Offline, t.Server.InputSource);
		}

		[Fact]
		public void PauseHoldsTheInputUntilResumed()
		{
			string path = TempFile(Sentences[0] + "\r\n");
			using var t = new Terminal();
			t.Server.StartFileReader(path, true, 2000);
			Assert.True(SpinWait.SpinUntil(() => t.Raw.Count >= 1, 3000));
			// The 200 ms sleep lets a line already in flight arrive before counting. After that,
			// the count must stay the same for 300 ms.
			t.Server.PauseReader();
			Thread.Sleep(200);
			int count = t.Raw.Count;
			Thread.Sleep(300);
			Assert.Equal(count, t.Raw.Count);
			t.Server.ResumeReader();
			Assert.True(SpinWait.SpinUntil(() => t.Raw.Count > count, 3000));
		}

		[Fact]
		public void RefusedTcpConnectionIsReportedClosed()
		{
			using var t = new Terminal();
			// Nothing listens on a fresh free port, so the connect is refused.
			var mode = new TcpIpMode { IpAddress = "127.0.0.1", PortNr = Terminal.FreePort(), ConnectTimeout = 1000 };
			Assert.False(t.Server.StartTcpIpReader(mode, true));
			// A failed start still raises the close event and leaves the server offline.
			Assert.NotNull(t.WaitFor("close TcpIp"));
			Assert.Equal(EDeviceSources.Offline, t.Server.InputSource);
		}

		[Fact]
		public void NotAckTextTimeoutAndKillGiveNoAck()
		{
			var lines = new List<string>();
			using var dev = new LoopbackDevice((r, s) =>
			{
				// The device answers the three commands in turn: ERR at once for the first, OK
				// after 400 ms for the second, and OK after 300 ms for the third.
				LoopbackDevice.Write(s, "ERR " + r.ReadLine());         // refused
				string late = r.ReadLine();
				Thread.Sleep(400);
				LoopbackDevice.Write(s, "OK " + late);                   // after the timeout
				string killed = r.ReadLine();
				Thread.Sleep(300);
				LoopbackDevice.Write(s, "OK " + killed);                 // after KillCommand
			});
			using var t = new Terminal();
			t.Server.StartTcpIpReader(dev.Mode(), true);
			var nak = new DeviceCommand("A\r\n");
			// With ERR passed to Create, the device's ERR reply produces a nak event.
			nak.Create("A\r\n", "OK", null, "ERR");
			t.Server.SendCommand(nak);
			Assert.NotNull(t.WaitFor("nak " + nak.CmdIdent));
			// The 200 ms receive timeout runs out before the reply comes at 400 ms, so the reply
			// arrives only as a raw line.
			var late = new DeviceCommand("B\r\n", "OK B") { ReceiveTimeout = 200 };
			t.Server.SendCommand(late);
			Assert.NotNull(t.WaitFor("raw TcpIp OK B"));
			var killed = new DeviceCommand("C\r\n", "OK C");
			t.Server.SendCommand(killed);
			// KillCommand drops the pending command, so its later OK is also seen only raw.
			t.Server.KillCommand();
			Assert.NotNull(t.WaitFor("raw TcpIp OK C"));
			Assert.DoesNotContain(t.Events, e => e.StartsWith("ack"));
		}

		[Fact]
		public void CommandWithoutInputReportsSendError()
		{
			using var t = new Terminal();
			t.Server.SendCommand(new DeviceCommand("X\r\n"));
			// No reader is running, so the send reports a nonzero error.
			Assert.NotEqual("sent 0", t.WaitFor("sent").Substring(0, 6));
		}

		[Fact]
		public void NotificationMasksChooseTheEvents()
		{
			string path = TempFile(string.Join("\r\n", Sentences) + "\r\n");
			using var t = new Terminal(false);
			t.Client.SetNotificiations(EIpcGroups.Status, IpcGrpSTATUS.SUB_STATUS_INPUT_CLOSED);
			t.Client.SetNotificiations(EIpcGroups.NmeaData, IpcGrpNMEA.SUB_NMEA_GGA);
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			// Only the GGA bit and the input-closed bit are set, so exactly these two events
			// arrive, in this order.
			Assert.Equal(new[] { "GGA 8", "close File" }, t.Events);

			t.Clear();
			// The closed-status bit stays set from the first run. The raw-file bit adds every
			// line, and clearing GGA removes the parsed event.
			t.Client.SetNotificiations(EIpcGroups.RawData, IpcGrpRAW.SUB_RAW_FILE);
			t.Client.ClearNotificiations(EIpcGroups.NmeaData, IpcGrpNMEA.SUB_NMEA_GGA);
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			Assert.Equal(Sentences.Length, t.Raw.Count);
			Assert.DoesNotContain(t.Events, e => e.StartsWith("GGA"));
		}

		[Fact]
		public void SilentInputIsReportedMissing()
		{
			// The device sends one sentence and then blocks reading, so the connection stays open
			// but silent.
			using var dev = new LoopbackDevice((r, s) => { LoopbackDevice.Write(s, Sentences[0]); r.ReadLine(); });
			using var t = new Terminal();
			t.Server.StartTcpIpReader(dev.Mode(), true);
			// The missing-data event reports seconds of silence. The pattern accepts 2 to 9, and
			// the 10 s wait leaves time for detection.
			Assert.Matches(@"^missing [2-9]$", t.WaitFor(e => System.Text.RegularExpressions.Regex.IsMatch(e, @"^missing \d$"), 10000));
			Assert.Matches(@"^missing Gga [2-9]$", t.WaitFor("missing Gga"));
			// The read rate is eight bits for each byte of the one line plus CR LF, and the send
			// rate is 0.
			Assert.NotNull(t.WaitFor("baud " + 8 * (Sentences[0].Length + 2) + " 0"));
		}

		[Fact]
		public void ServersRunSideBySideAndStartAgain()
		{
			using var a = new Terminal();
			using var b = new Terminal();
			string path = TempFile(Sentences[0] + "\r\n");
			a.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(a.WaitFor("close File"));
			// Each server has its own port, so b sees none of a's input.
			Assert.Empty(b.Events);

			// The server must start again on the same port, and the client must reconnect to it.
			a.Client.StopClient();
			a.Server.StopServer();
			Assert.True(a.Server.StartServer(a.Port));
			Assert.True(a.Client.StartClient("localhost", a.Port));
			a.Clear();
			a.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(a.WaitFor("close File"));
		}

		[Fact]
		public void BoardIsDetectedOnConnect()
		{
			// Each definition line is a title, a query and the start of the expected answer,
			// separated by bars. The device answers only the NovAtel query.
			string defs = TempFile("NovAtel OEM7|LOG VERSIONA ONCE|#VERSIONA\nAshtech|$PASHQ,RID|$PASHR,RID\n");
			using var dev = new LoopbackDevice((r, s) =>
			{
				string line;
				while (null != (line = r.ReadLine()))
				{
					if ("LOG VERSIONA ONCE" == line)
						LoopbackDevice.Write(s, "#VERSIONA,COM1,0;1,GPSCARD");
				}
			});
			using var t = new Terminal();
			Assert.True(t.Server.DetectBoardOnConnect(defs));
			Assert.True(t.Server.StartTcpIpReader(dev.Mode(), true));
			Assert.True(null != t.WaitFor("board NovAtel OEM7", 6000), string.Join("\n", t.Events));
		}

		[Fact]
		public void BoardDetectionGoesOnWhileTheDeviceStreams()
		{
			// The first query gets no answer while GGA lines stream every 20 ms from a second
			// thread. Detection must move on to the second definition despite that traffic.
			string defs = TempFile("Gallex X1|QUERY X1|X1 \nOEM7 board|QUERY BOARD|BOARD OEM7\n");
			using var dev = new LoopbackDevice((r, s) =>
			{
				new Thread(() =>
				{
					try
					{
						while (true)
						{
							LoopbackDevice.Write(s, Sentences[0]);
							Thread.Sleep(20);
						}
					}
					catch (Exception)
					{
					}
				}) { IsBackground = true }.Start();
				string line;
				while (null != (line = r.ReadLine()))
				{
					if ("QUERY BOARD" == line)
						LoopbackDevice.Write(s, "BOARD OEM7 ready");
				}
			});
			using var t = new Terminal(false);
			// Only the board-detected bit is set, which keeps the stream's events out of the list.
			t.Client.SetNotificiations(EIpcGroups.Command, IpcGrpCommand.SUB_CMD_BOARD_DETECTED);
			t.Server.DetectBoardOnConnect(defs);
			Assert.True(t.Server.StartTcpIpReader(dev.Mode(), true));
			Assert.NotNull(t.WaitFor("board OEM7 board", 8000));
		}

		// a NovAtel INSSTDEV log (id 2051, zero body) with NovAtel's CRC-32
		private static byte[] NovAtelFrame()
		{
			// 0x03, 0x08 is id 2051 in little-endian order, and 52, 0 is the body length. Eighteen
			// more header bytes make a 28-byte header, followed by 52 zero body bytes.
			var frame = new List<byte> { 0xAA, 0x44, 0x12, 28, 0x03, 0x08, 0, 0x20, 52, 0 };
			frame.AddRange(new byte[18 + 52]);
			// Uses the same CRC as the NovAtel parser test: polynomial 0xEDB88320, start value 0,
			// no final inversion.
			uint crc = 0;
			foreach (byte b in frame)
			{
				uint v = (crc ^ b) & 0xFF;
				for (int j = 0; j < 8; j++)
					v = 0 != (v & 1) ? (v >> 1) ^ 0xEDB88320u : v >> 1;
				crc = (crc >> 8) ^ v;
			}
			frame.AddRange(BitConverter.GetBytes(crc));
			return frame.ToArray();
		}

		[Fact]
		public void BinaryLogsAreParsedWhileTheirBitIsOn()
		{
			byte[] nov = NovAtelFrame(), mav = { 0xFE, 3, 0, 1, 1, 0, 0x0A, 0x0D, 0x24, 0x11, 0x22 };
			string path = Path.GetTempFileName();
			// The ASCII END line after the two binary frames shows when both frames have been
			// processed.
			File.WriteAllBytes(path, nov.Concat(mav).Concat(Encoding.ASCII.GetBytes("END\r\n")).ToArray());
			using var t = new Terminal();
			t.Server.ParseNovAtelBinary(true);
			t.Server.ParseMAVLinkBinary(true);
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("raw File END"));
			// Binary frames come out raw with the bin flag, as space-separated uppercase hex
			// bytes.
			Assert.Equal(new[] { "raw File bin " + BitConverter.ToString(nov).Replace('-', ' '), "raw File bin FE 03 00 01 01 00 0A 0D 24 11 22" }, t.Raw.Take(2));
			Assert.Contains("NOV InsStdDev", t.Events);

			t.Clear();
			t.Server.ParseNovAtelBinary(false);
			t.Server.StartFileReader(path, false, 18000);
			Assert.NotNull(t.WaitFor("close File"));
			// With NovAtel parsing off, the frame is neither parsed nor reported as a binary line
			// starting with AA.
			Assert.DoesNotContain(t.Events, e => e.StartsWith("NOV") || e.Contains(" bin AA"));
		}
	}
}
