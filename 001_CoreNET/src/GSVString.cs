/*
 * Reads the bookkeeping of a parsed GSV sentence from its native object: how many sentences make
 * up the satellite report, which one this is, the satellite counts, and whether the report is
 * complete. Each count arrives as a native int and is cast down to a byte. Without a native object
 * the counts read 0 and IsComplete reads false.
 */
using NativeBindings;


namespace CoreNET
{
    public unsafe class GSVString : NMEAString
    {
        internal GSVString(CGSVString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        internal CGSVString* GetNativeGSV()
        {
            return (CGSVString*)GetNativePtr();
        }


        /// <summary>
        /// Messages is the total number of sentences in the group and MessageNr is this sentence's
        /// place in it, for example 2 of 3.
        /// </summary>
        public byte Messages
        {
            get
            {
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSVString_GetMessages(GetNativeGSV());
                }

                return (byte)Result;
            }
        }
        public byte MessageNr
        {
            get
            {
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSVString_GetMessageNumber(GetNativeGSV());
                }

                return (byte)Result;
            }
        }
        public byte SatellitesInView
        {
            get
            {
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSVString_GetSatellitesInView(GetNativeGSV());
                }

                return (byte)Result;
            }
        }
        public byte SatellitesInUse
        {
            get
            {
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSVString_GetSatellitesInUse(GetNativeGSV());
                }

                return (byte)Result;
            }
        }
        /// <summary>
        /// The native side decides completeness; this property only passes the answer on.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                bool Result = false;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSVString_IsComplete(GetNativeGSV());
                }

                return Result;
            }
        }


        /// <summary>
        /// A plain pair of doubles with no link to the native object.
        /// </summary>
        public struct LatLonPair
        {
            public double Latitude;
            public double Longitude;
        };
    }
}
