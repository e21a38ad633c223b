/*
 * Wraps a native device command so managed code can say what to send and how a reply is
 * recognised, and then read or change its identifier, title, debug text and receive timeout. The
 * constructors and Create overloads form a chain. The four-string form falls back to the
 * two-string form when both optional patterns are null, and that form falls back to the send-only
 * form when no expected beginning is given. Every member first checks the native pointer held by
 * the base class; without it, Create returns false, getters return a fallback and setters do
 * nothing. String arguments are copied to unmanaged ANSI buffers for the length of a single native
 * call.
 */
using System;
using System.Runtime.InteropServices;

using NativeBindings;


namespace CoreNET
{

    public unsafe class DeviceCommand : NativeDeviceHandle
    {

        public const uint APP_CMDID_FIRST = 100;

        /// <summary>
        /// Adopts an existing native command instead of building one through Create.
        /// </summary>
        internal DeviceCommand(CDeviceCommand* pNative)
            : base(pNative, true, false)
        {

        }

        /// <summary>
        /// A command sent without waiting for a reply.
        /// </summary>
        public DeviceCommand(string sendCmd)
        {
            // The bool from Create is thrown away here, so the caller cannot tell from
            // construction alone whether the native call succeeded.
            Create(sendCmd);
        }

        /// <summary>
        /// A command acknowledged by a received line that begins with recvExpectedBegin.
        /// </summary>
        public DeviceCommand(string sendCmd, string recvExpectedBegin)
        {
            Create(sendCmd, recvExpectedBegin);
        }


        public bool Create(string sendCmd, string recvExpBegin, string recvExpEnd, string recvNotAck)
        {
            // This form needs both sendCmd and recvExpBegin; if either is null it returns false
            // and never reaches native code.
            if (HasValidPtr() && null != sendCmd && null != recvExpBegin)
            {
                // With both optional patterns null, the two-string overload makes the same native
                // call with null pointers.
                if (null == recvExpEnd && null == recvNotAck)
                {
                    return Create(sendCmd, recvExpBegin);
                }
                else
                {
                    IntPtr wrkSend = Marshal.StringToHGlobalAnsi(sendCmd);
                    IntPtr wrkExpBegin = Marshal.StringToHGlobalAnsi(recvExpBegin);
                    // IntPtr.Zero marks a pattern that was not given, so it reaches native code as
                    // a null pointer and is skipped when the buffers are freed.
                    IntPtr wrkExpEnd = IntPtr.Zero;
                    IntPtr wrkNotAck = IntPtr.Zero;

                    if (null != recvExpEnd)
                    {
                        wrkExpEnd = Marshal.StringToHGlobalAnsi(recvExpEnd);
                    }
                    if (null != recvNotAck)
                    {
                        wrkNotAck = Marshal.StringToHGlobalAnsi(recvNotAck);
                    }

                    sbyte* pExpEnd;
                    if (wrkExpEnd == IntPtr.Zero)
                    {
                        pExpEnd = null;
                    }
                    else
                    {
                        pExpEnd = (sbyte*)wrkExpEnd.ToPointer();
                    }

                    sbyte* pNotAck;
                    if (wrkNotAck == IntPtr.Zero)
                    {
                        pNotAck = null;
                    }
                    else
                    {
                        pNotAck = (sbyte*)wrkNotAck.ToPointer();
                    }

                    // The unmanaged copies exist only for this call and are freed as soon as it
                    // returns.
                    uint Result = valrarixDeviceCommand.DeviceCommand_Create(GetNativePtr(),
                        (sbyte*)wrkSend.ToPointer(),
                        (sbyte*)wrkExpBegin.ToPointer(),
                        pExpEnd,
                        pNotAck);

                    Marshal.FreeHGlobal(wrkSend);
                    Marshal.FreeHGlobal(wrkExpBegin);
                    if (wrkExpEnd != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(wrkExpEnd);
                    }
                    if (wrkNotAck != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(wrkNotAck);
                    }

                    // The native side reports success as 0; any other code becomes false and the
                    // code itself is dropped.
                    return 0 == Result ? true : false;
                }
            }

            return false;
        }
        public bool Create(string sendCmd, string recvExpectedBegin)
        {
            if (HasValidPtr() && null != sendCmd)
            {
                // A null expected beginning turns this into the send-only form.
                if (null == recvExpectedBegin)
                {
                    return Create(sendCmd);
                }
                else
                {
                    IntPtr wrkSend = Marshal.StringToHGlobalAnsi(sendCmd);
                    IntPtr wrkExpect = Marshal.StringToHGlobalAnsi(recvExpectedBegin);
                    uint Result = valrarixDeviceCommand.DeviceCommand_Create(GetNativePtr(),
                        (sbyte*)wrkSend.ToPointer(),
                        (sbyte*)wrkExpect.ToPointer(), null, null);
                    Marshal.FreeHGlobal(wrkSend);
                    Marshal.FreeHGlobal(wrkExpect);

                    return 0 == Result ? true : false;
                }
            }

            return false;
        }
        public bool Create(string sendCmd)
        {
            if (HasValidPtr() && null != sendCmd)
            {
                IntPtr wrkSend = Marshal.StringToHGlobalAnsi(sendCmd);
                // All three reply patterns are null, so no reply is expected.
                uint Result = valrarixDeviceCommand.DeviceCommand_Create(GetNativePtr(),
                    (sbyte*)wrkSend.ToPointer(), null, null, null);
                Marshal.FreeHGlobal(wrkSend);

                return 0 == Result ? true : false;
            }

            return false;
        }



        /// <summary>
        /// False whenever there is no native pointer; otherwise the native object decides.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool Result = false;
                if (HasValidPtr())
                {
                    Result = valrarixDeviceCommand.DeviceCommand_IsValid(GetNativePtr());
                }

                return Result;
            }
        }

        /// <summary>
        /// Reads 0 without a native pointer, and a value set without one is silently dropped.
        /// </summary>
        public uint CmdIdent
        {
            get
            {
                uint Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixDeviceCommand.DeviceCommand_GetCmdIdent(GetNativePtr());
                }
                return Result;
            }

            set
            {
                if (HasValidPtr())
                {
                    valrarixDeviceCommand.DeviceCommand_SetCmdIdent(GetNativePtr(), value);
                }
            }
        }

        public string CmdTitle
        {
            get
            {
                string Result = null;
                if (HasValidPtr())
                {
                    unsafe
                    {
                        // A null native string becomes an empty string here, not null; null comes
                        // back only when there is no native object.
                        Result = new string(valrarixDeviceCommand.DeviceCommand_GetCmdTitle(GetNativePtr()));
                    }
                }
                return Result;
            }

            set
            {
                if (HasValidPtr())
                {
                    // A null title is passed on as a null pointer rather than as an empty string.
                    if (null != value)
                    {
                        IntPtr wrk = Marshal.StringToHGlobalAnsi(value);
                        valrarixDeviceCommand.DeviceCommand_SetCmdTitle(GetNativePtr(), (sbyte*)wrk.ToPointer());
                        Marshal.FreeHGlobal(wrk);
                    }
                    else
                    {
                        valrarixDeviceCommand.DeviceCommand_SetCmdTitle(GetNativePtr(), null);
                    }
                }
            }
        }

        public string CmdDebugText
        {
            get
            {
                string Result = null;
                if (HasValidPtr())
                {
                    unsafe
                    {
                        Result = new string(valrarixDeviceCommand.DeviceCommand_GetCmdDebugText(GetNativePtr()));
                    }
                }
                return Result;
            }
        }

        public uint ReceiveTimeout
        {
            get
            {
                // Without a native pointer the getter reports the shared default instead of 0.
                uint Result = DefaultReceiveTimeout;
                if (HasValidPtr())
                {
                    Result = valrarixDeviceCommand.DeviceCommand_GetReceiveTimeout(GetNativePtr());
                }
                return Result;
            }

            set
            {
                if (HasValidPtr())
                {
                    valrarixDeviceCommand.DeviceCommand_SetReceiveTimeout(GetNativePtr(), value);
                }
            }
        }
        /// <summary>
        /// Reads and writes a static field of the binding class, so one assignment applies to every
        /// caller in the process; ReceiveTimeout falls back to this value only when no native
        /// object exists.
        /// </summary>
        public static uint DefaultReceiveTimeout
        {
            get => valrarixDeviceCommand.commandReceiveTimeout;
            set
            {
                valrarixDeviceCommand.commandReceiveTimeout = value;
            }
        }

    }
}
