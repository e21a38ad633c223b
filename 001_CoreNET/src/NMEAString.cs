/*
 * Base wrapper for a parsed NMEA sentence in native memory, giving the fields every sentence type
 * shares: validity, type name, talker id, source and checksum. Derived sentence classes pass their
 * own native pointer down as the common type and cast it back to read their own fields. It also
 * offers a static checksum calculation over a managed string.
 */
using System;
using System.Runtime.InteropServices;

using NativeBindings;


namespace CoreNET
{
    public unsafe class NMEAString : NativeNmeaHandle
    {

        internal NMEAString(CNMEAString* pNative)
            : base(pNative, true, false)
        {

        }


        public bool IsValid
        {
            get
            {
                bool Result = false;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.NMEAString_IsValid(GetNativePtr());
                }

                return Result;
            }
        }

        public string TypeName
        {
            get
            {
                string Result = null;
                if (HasValidPtr())
                {
                    unsafe
                    {
                        // A null native string gives an empty result; null comes back only when
                        // there is no native object.
                        Result = new string(valrarixMsgInLayer.NMEAString_GetTypeName(GetNativePtr()));
                    }
                }

                return Result;
            }
        }

        public string TalkerId
        {
            get
            {
                string Result = null;
                if (HasValidPtr())
                {
                    unsafe
                    {
                        Result = new string(valrarixMsgInLayer.NMEAString_GetTalkerId(GetNativePtr()));
                    }
                }

                return Result;
            }
        }

        public NMEASources NMEASource
        {
            get
            {
                NMEASources Result = NMEASources.Unknown;
                if (HasValidPtr())
                {
                    Result = (NMEASources)valrarixMsgInLayer.NMEAString_GetNMEASource(GetNativePtr());
                }

                return Result;
            }
        }

        public byte CheckSum
        {
            get
            {
                int Result = 0;
                if (HasValidPtr())
                {
                    // The native int is narrowed to a byte with an unchecked cast.
                    Result = valrarixMsgInLayer.NMEAString_GetCRC(GetNativePtr());
                }

                return (byte)Result;
            }
        }

        public static byte CalculateCRC(string nmea)
        {
            if (null != nmea && nmea.Length > 1)
            {
                IntPtr wrk = Marshal.StringToHGlobalAnsi(nmea);
                // The pointer is moved one character forward so the leading character is left out,
                // such as the '$' in "$GPGGA,..."; input that is null or only one character long
                // returns 0 without a native call.
                byte Result = valrarixMsgInLayer.NMEAString_GetCRCFromString((sbyte*)wrk.ToPointer() + 1);
                Marshal.FreeHGlobal(wrk);

                return Result;
            }
            else
            {
                return 0;
            }
        }
    }
}
