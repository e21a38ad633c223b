/*
 * Reads the heading from a parsed HDT sentence's native object and returns 0 when there is none;
 * in NMEA, HDT carries the true heading in degrees.
 */
using NativeBindings;


namespace CoreNET
{
    public unsafe class HDTString : NMEAString
    {
        internal HDTString(CHDTString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        internal CHDTString* GetNativeHDT()
        {
            return (CHDTString*)GetNativePtr();
        }


        public float Heading
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.HDTString_GetHeading(GetNativeHDT());
                }

                return Result;
            }
        }
    }
}
