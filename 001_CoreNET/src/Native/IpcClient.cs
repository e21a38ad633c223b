using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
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

	/// <summary>
	/// State of a CIpcNMEAClient: the connection to an NmeaServer and the thread that turns the
	/// server's lines into events through Module1's Fire* bridges. The server sends one event a line:
	///   O|C|F src                      input opened, closed, failed (failed is reported as closed)
	///   M sec / S type sec / B read send   data missing, sentence type missing, baud rates
	///   L src bin text / D src base64  raw line (bin 1: a binary frame as hex), raw data block
	///   n|N|G sentence                 any sentence, typed sentence, GSV part for the cycle
	///   V base64                       NovAtel binary log
	///   c kind error ident ...         command result (see NmeaServer.CommandLine)
	///   A                              answer to a "+|- group mask" notification request
	/// </summary>
	internal sealed unsafe class IpcClient
	{
		private readonly CIpcNMEAClient* m_pNative;
		private readonly uint[] m_Masks = new uint[(int)IpcGroups.GROUPS.GRP_BIN + 1];
		private readonly SemaphoreSlim m_Answer = new SemaphoreSlim(0);
		private TcpClient m_Tcp;
		private StreamWriter m_Out;
		private Thread m_Thread;
		private CGSVString* m_Cycle;

		internal IpcClient(CIpcNMEAClient* p)
		{
			m_pNative = p;
		}

		internal static IpcClient Of(CIpcClient* p) => (IpcClient)GCHandle.FromIntPtr(p->m_hState).Target;

		internal bool Start(string host, ushort portNr)
		{
			Stop();
			var tcp = new TcpClient();
			try
			{
				// IPv4 first: the server listens on 127.0.0.1, and a refused ::1 costs time on Windows
				tcp.Connect(Dns.GetHostAddresses(host).OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork).ToArray(), portNr);
			}
			catch (SocketException)
			{
				tcp.Dispose();
				return false;
			}
			lock (this)
			{
				m_Tcp = tcp;
				m_Out = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n" };
				m_Thread = new Thread(() => Receive(tcp)) { IsBackground = true, Name = "IpcClient" };
				m_Thread.Start();
			}
			// the notifications set before connecting
			for (int g = 1; g < m_Masks.Length; g++)
			{
				if (0 != m_Masks[g])
					Request('+', g, m_Masks[g]);
			}
			return true;
		}

		internal void Stop()
		{
			Thread thread;
			lock (this)
			{
				m_Tcp?.Close();
				m_Tcp = null;
				m_Out = null;
				thread = m_Thread;
				m_Thread = null;
			}
			if (null != thread && Thread.CurrentThread != thread)
				thread.Join();
		}

		internal bool Notify(bool set, IpcGroups.GROUPS group, uint mask)
		{
			if (group <= IpcGroups.GROUPS.GRP_INVALID || group > IpcGroups.GROUPS.GRP_BIN)
				return false;
			for (int g = 1; g < m_Masks.Length; g++)
			{
				if (g == (int)group || IpcGroups.GROUPS.GRP_ALL == group)
					m_Masks[g] = set ? m_Masks[g] | mask : m_Masks[g] & ~mask;
			}
			Request(set ? '+' : '-', (int)group, mask);
			return true;
		}

		// Sends a notification request and waits for the server's answer, so that the events asked for
		// flow once this returns (not on the receive thread itself, which delivers the answer).
		private void Request(char op, int group, uint mask)
		{
			lock (this)
			{
				if (null == m_Out)
					return;
				try
				{
					m_Out.WriteLine(op + " " + group + " " + mask);
					m_Out.Flush();
				}
				catch (IOException)
				{
					return;
				}
			}
			if (Thread.CurrentThread != m_Thread)
				m_Answer.Wait(1000);
		}

		private void Receive(TcpClient tcp)
		{
			try
			{
				var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
				string line;
				while (null != (line = reader.ReadLine()))
				{
					try
					{
						Dispatch(line);
					}
					catch (Exception e)
					{
						// an event handler failed; the connection goes on
						TraceLog.LogException(e);
					}
				}
			}
			catch (Exception)
			{
				// StopClient closed the connection
			}
		}

		private void Dispatch(string line)
		{
			string[] f = line.Split(' ', 4);
			switch (line[0])
			{
			case 'A':
				m_Answer.Release();
				break;
			case 'O':
				Module1.FireNmeaStatusOpened(&m_pNative->status, (DeviceSources.SOURCE)int.Parse(f[1]));
				break;
			case 'C':
			case 'F':
				Module1.FireNmeaStatusClosed(&m_pNative->status, (DeviceSources.SOURCE)int.Parse(f[1]));
				break;
			case 'M':
				Module1.FireNmeaDataMissing(&m_pNative->status, uint.Parse(f[1]));
				break;
			case 'S':
				Module1.FireNmeaStringMissing(&m_pNative->nmea, (CNMEAString.NMEATYPE)int.Parse(f[1]), uint.Parse(f[2]));
				break;
			case 'B':
				Module1.FireNmeaStatusBaudrates(&m_pNative->status, uint.Parse(f[1]), uint.Parse(f[2]));
				break;
			case 'L':
				fixed (byte* text = Encoding.UTF8.GetBytes(f[3] + "\0"))
					Module1.FireRawLine(&m_pNative->raw, (DeviceSources.SOURCE)int.Parse(f[1]), (sbyte*)text, "1" == f[2]);
				break;
			case 'D':
				// the bytes as Latin-1 characters, as in the raw lines
				byte[] data = Encoding.UTF8.GetBytes(Encoding.Latin1.GetString(Convert.FromBase64String(f[2])));
				fixed (byte* p = data)
				{
					q block = new q { length = data.Length, data = (sbyte*)p };
					Module1.FireRawDataBlock(&m_pNative->raw, (DeviceSources.SOURCE)int.Parse(f[1]), &block);
				}
				break;
			case 'n':
			case 'N':
			case 'G':
				Sentence(line[0], line.Substring(2));
				break;
			case 'V':
				byte[] frame = Convert.FromBase64String(f[1]);
				CNOVString* nov;
				fixed (byte* p = frame)
					nov = valrarixMsgInLayer.NOVString_Parse(p, frame.Length);
				Module1.FireNmeaReceived(&m_pNative->nmea, nov);
				valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)nov);
				break;
			case 'c':
				Command(line.Split(' '));
				break;
			}
		}

		private void Sentence(char kind, string text)
		{
			CNMEAString* p = valrarixMsgInLayer.NMEAString_Parse(text);
			if ('n' == kind)
			{
				Module1.FireNmeaReceived(&m_pNative->nmea, p);
			}
			else if ('G' == kind)
			{
				if (null == m_Cycle)
					m_Cycle = valrarixMsgInLayer.GSVString_CreateCycle();
				if (valrarixMsgInLayer.GSVString_AddToCycle(m_Cycle, (CGSVString*)p))
					Module1.FireGsvComplete(&m_pNative->nmea, m_Cycle);
			}
			else
			{
				switch (valrarixMsgInLayer.NMEAString_GetType(p))
				{
				case CNMEAString.NMEATYPE.NT_GGA: Module1.FireNmeaReceived(&m_pNative->nmea, (CGGAString*)p); break;
				case CNMEAString.NMEATYPE.NT_GLL: Module1.FireNmeaReceived(&m_pNative->nmea, (CGLLString*)p); break;
				case CNMEAString.NMEATYPE.NT_GSA: Module1.FireNmeaReceived(&m_pNative->nmea, (CGSAString*)p); break;
				case CNMEAString.NMEATYPE.NT_GSV: Module1.FireNmeaReceived(&m_pNative->nmea, (CGSVString*)p); break;
				case CNMEAString.NMEATYPE.NT_GST: Module1.FireNmeaReceived(&m_pNative->nmea, (CGSTString*)p); break;
				case CNMEAString.NMEATYPE.NT_ZDA: Module1.FireNmeaReceived(&m_pNative->nmea, (CZDAString*)p); break;
				case CNMEAString.NMEATYPE.NT_RMC: Module1.FireNmeaReceived(&m_pNative->nmea, (CRMCString*)p); break;
				case CNMEAString.NMEATYPE.NT_HDT: Module1.FireNmeaReceived(&m_pNative->nmea, (CHDTString*)p); break;
				case CNMEAString.NMEATYPE.NT_PTL: Module1.FireNmeaReceived(&m_pNative->nmea, (CPTLString*)p); break;
				}
			}
			valrarixMsgInLayer.NMEAString_Delete(p);
		}

		// The command's fields as the server sent them, in a command of this side.
		private void Command(string[] f)
		{
			CDeviceCommand* c = valrarixDeviceCommand.DeviceCommand_New();
			c->cmdIdent = uint.Parse(f[3]);
			c->receiveTimeout = uint.Parse(f[4]);
			sbyte** texts = stackalloc sbyte*[6];
			for (int i = 0; i < 6; i++)
			{
				texts[i] = null;
				if ("-" != f[5 + i])
				{
					byte[] b = Convert.FromBase64String(f[5 + i]);
					byte* t = (byte*)NativeMemory.AllocZeroed((nuint)b.Length + 1);
					b.CopyTo(new Span<byte>(t, b.Length));
					texts[i] = (sbyte*)t;
				}
			}
			c->sendText = texts[0];
			c->expectBegin = texts[1];
			c->expectEnd = texts[2];
			c->notAck = texts[3];
			c->title = texts[4];
			c->debugText = texts[5];
			switch (f[1])
			{
			case "S": Module1.FireDevCommandSent(&m_pNative->command, c, uint.Parse(f[2])); break;
			case "A": Module1.FireDevCommandGotAck(&m_pNative->command, c); break;
			case "K": Module1.FireDevCommandGotNak(&m_pNative->command, c); break;
			case "B": Module1.FireDevBoardDetected(&m_pNative->command, c); break;
			}
			valrarixDeviceCommand.DeviceCommand_Delete(c);
		}

		internal void Destroy()
		{
			Stop();
			if (null != m_Cycle)
				valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)m_Cycle);
			m_Cycle = null;
		}
	}

	public static unsafe partial class NativeModule
	{
		/// <summary>
		/// A client whose listeners hold hClient, the GCHandle of its IpcNMEAClient, at +8.
		/// </summary>
		public static CIpcNMEAClient* IpcClientCreate(IntPtr hClient)
		{
			CIpcNMEAClient* p = (CIpcNMEAClient*)NativeMemory.AllocZeroed((nuint)sizeof(CIpcNMEAClient));
			p->nmea = new CNMEAListener { owner = p, hClient = hClient };
			p->raw = new CRawListener { owner = p, hClient = hClient };
			p->status = new CNMEAStatusListener { owner = p, hClient = hClient };
			p->command = new CDevCommandListener { owner = p, hClient = hClient };
			p->client.m_hState = GCHandle.ToIntPtr(GCHandle.Alloc(new IpcClient(p)));
			return p;
		}

		public static void IpcClientDelete(CIpcNMEAClient* p)
		{
			IpcClient.Of(&p->client).Destroy();
			GCHandle.FromIntPtr(p->client.m_hState).Free();
			// one handle, held by all four listeners
			Module1.FreeIpcClientHandle((ak*)((byte*)&p->nmea + 8));
			NativeMemory.Free(p);
		}

		public static bool IpcClientStart(CIpcNMEAClient* p, char* host, ushort portNr) => IpcClient.Of(&p->client).Start(new string(host), portNr);
		public static void IpcClientStop(CIpcNMEAClient* p) => IpcClient.Of(&p->client).Stop();
		public static bool IpcClientSetNotifications(CIpcClient* p, IpcGroups.GROUPS group, uint mask) => IpcClient.Of(p).Notify(true, group, mask);
		public static bool IpcClientClearNotifications(CIpcClient* p, IpcGroups.GROUPS group, uint mask) => IpcClient.Of(p).Notify(false, group, mask);
	}
}
