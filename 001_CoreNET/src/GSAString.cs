/*
 * Reads the satellite selection mode, fix mode and dilution-of-precision values of a parsed GSA
 * sentence from its native object. For each call it casts the shared pointer to the GSA type.
 * Without a native object both enums report Invalid and the DOP values read 0.
 */
using NativeBindings;


namespace CoreNET
{
    public unsafe class GSAString : NMEAString
    {
        internal GSAString(CGSAString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        internal CGSAString* GetNativeGSA()
        {
            return (CGSAString*)GetNativePtr();
        }


        public GPSSelections Selection
        {
            get
            {
                // Invalid is returned both when there is no native object and when the native side
                // reports it; the native integer is cast to the enum with no range check, so
                // values outside the listed ones pass through.
                GPSSelections Result = GPSSelections.Invalid;
                if (HasValidPtr())
                {
                    Result = (GPSSelections)valrarixMsgInLayer.GSAString_GetGpsSelection(GetNativeGSA());
                }

                return Result;
            }
        }
        public GPSFixModes FixMode
        {
            get
            {
                GPSFixModes Result = GPSFixModes.Invalid;
                if (HasValidPtr())
                {
                    Result = (GPSFixModes)valrarixMsgInLayer.GSAString_GetGpsFixMode(GetNativeGSA());
                }

                return Result;
            }
        }

        public float PDOP
        {
            get
            {
                // PDOP, HDOP and VDOP fall back to 0, which cannot be told apart from a real zero.
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSAString_GetPDOP(GetNativeGSA());
                }

                return Result;
            }
        }
        public float HDOP
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSAString_GetHDOP(GetNativeGSA());
                }

                return Result;
            }
        }
        public float VDOP
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSAString_GetVDOP(GetNativeGSA());
                }

                return Result;
            }
        }
    }
}
