using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace NativeBindings
{
	/// <summary>
	/// A command for the device and the replies it expects. Every text is a NativeMemory copy of a
	/// C string owned by the struct, null when not given.
	/// </summary>
	public unsafe struct CDeviceCommand
	{
		public sbyte* sendText;
		public sbyte* expectBegin;
		public sbyte* expectEnd;
		public sbyte* notAck;
		public sbyte* title;
		public sbyte* debugText;
		public uint cmdIdent;
		public uint receiveTimeout;
	}

	public static unsafe partial class valrarixDeviceCommand
	{
		/// <summary>DeviceCommand_Create result: there is no command text.</summary>
		public const uint CMD_ERR_NO_TEXT = 1;

		/// <summary>Receive timeout in ms that a new command starts with.</summary>
		public static uint commandReceiveTimeout = 3000;

		private static uint s_LastCmdIdent = CoreNET.DeviceCommand.APP_CMDID_FIRST - 1;

		private static sbyte* CmdDupText(ReadOnlySpan<byte> text)
		{
			byte* copy = (byte*)NativeMemory.Alloc((nuint)text.Length + 1);
			text.CopyTo(new Span<byte>(copy, text.Length));
			copy[text.Length] = 0;
			return (sbyte*)copy;
		}

		private static void CmdSetText(sbyte** field, sbyte* text)
		{
			NativeMemory.Free(*field);
			*field = null == text || 0 == *text ? null : CmdDupText(MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)text));
		}

		internal static CDeviceCommand* DeviceCommand_New()
		{
			CDeviceCommand* p = (CDeviceCommand*)NativeMemory.AllocZeroed((nuint)sizeof(CDeviceCommand));
			p->receiveTimeout = commandReceiveTimeout;
			return p;
		}

		internal static CDeviceCommand* DeviceCommand_Clone(CDeviceCommand* p)
		{
			CDeviceCommand* copy = (CDeviceCommand*)NativeMemory.AllocZeroed((nuint)sizeof(CDeviceCommand));
			copy->cmdIdent = p->cmdIdent;
			copy->receiveTimeout = p->receiveTimeout;
			CmdSetText(&copy->sendText, p->sendText);
			CmdSetText(&copy->expectBegin, p->expectBegin);
			CmdSetText(&copy->expectEnd, p->expectEnd);
			CmdSetText(&copy->notAck, p->notAck);
			CmdSetText(&copy->title, p->title);
			CmdSetText(&copy->debugText, p->debugText);
			return copy;
		}

		internal static void DeviceCommand_Delete(CDeviceCommand* p)
		{
			NativeMemory.Free(p->sendText);
			NativeMemory.Free(p->expectBegin);
			NativeMemory.Free(p->expectEnd);
			NativeMemory.Free(p->notAck);
			NativeMemory.Free(p->title);
			NativeMemory.Free(p->debugText);
			NativeMemory.Free(p);
		}

		/// <summary>
		/// Stores copies of the texts and gives the command the next application id (from
		/// APP_CMDID_FIRST on). Returns 0 when created, CMD_ERR_NO_TEXT without a command text.
		/// </summary>
		internal static uint DeviceCommand_Create(CDeviceCommand* p, sbyte* send, sbyte* expBegin, sbyte* expEnd, sbyte* notAck)
		{
			if (null == send || 0 == *send)
			{
				return CMD_ERR_NO_TEXT;
			}
			CmdSetText(&p->sendText, send);
			CmdSetText(&p->expectBegin, expBegin);
			CmdSetText(&p->expectEnd, expEnd);
			CmdSetText(&p->notAck, notAck);
			p->cmdIdent = Interlocked.Increment(ref s_LastCmdIdent);

			// "#<id> <text>" with CR and LF shown as \r and \n; other bytes are kept as they are.
			var debug = new System.Collections.Generic.List<byte>(Encoding.ASCII.GetBytes("#" + p->cmdIdent + " "));
			foreach (byte b in MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)send))
			{
				if ('\r' == b || '\n' == b)
				{
					debug.Add((byte)'\\');
					debug.Add((byte)('\r' == b ? 'r' : 'n'));
				}
				else
				{
					debug.Add(b);
				}
			}
			NativeMemory.Free(p->debugText);
			p->debugText = CmdDupText(debug.ToArray());
			return 0;
		}

		internal static bool DeviceCommand_IsValid(CDeviceCommand* p) => null != p->sendText;
		internal static uint DeviceCommand_GetCmdIdent(CDeviceCommand* p) => p->cmdIdent;
		internal static void DeviceCommand_SetCmdIdent(CDeviceCommand* p, uint ident) => p->cmdIdent = ident;
		internal static sbyte* DeviceCommand_GetCmdTitle(CDeviceCommand* p) => p->title;
		internal static void DeviceCommand_SetCmdTitle(CDeviceCommand* p, sbyte* title) => CmdSetText(&p->title, title);
		internal static sbyte* DeviceCommand_GetCmdDebugText(CDeviceCommand* p) => p->debugText;
		internal static uint DeviceCommand_GetReceiveTimeout(CDeviceCommand* p) => p->receiveTimeout;
		internal static void DeviceCommand_SetReceiveTimeout(CDeviceCommand* p, uint ms) => p->receiveTimeout = ms;
	}
}
