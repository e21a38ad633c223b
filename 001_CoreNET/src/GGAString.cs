/*
 * Gives read access to the fields of a parsed GGA position sentence held in a native object. Each
 * getter casts the base class's pointer to the GGA type and calls one binding function. When there
 * is no native object it returns a fallback: null for Position, NoFix for the quality, and 0 for
 * the numbers.
 */
using System;

using NativeBindings;


namespace CoreNET
{
    public unsafe class GGAString : NMEAString
    {
        internal GGAString(CGGAString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        /// <summary>
        /// The cast holds only because the constructor accepts nothing but a native GGA object.
        /// </summary>
        internal CGGAString* GetNativeGGA()
        {
            return (CGGAString*)GetNativePtr();
        }


        public CoordGeo Position
        {
            get
            {
                if (HasValidPtr())
                {
                    CCoordGeo* pN = valrarixMsgInLayer.GGAString_GetCoordGeo(GetNativeGGA());

                    // A new CoordGeo is built on each read, with latitude in X and longitude in Y
                    // to match its Latitude and Longitude, so edits to it never reach the native
                    // sentence; height is read through the common coordinate type.
                    return new CoordGeo { X = valrarixCoord.CCoordGeo_Latitude(pN), Y = valrarixCoord.CCoordGeo_Longitude(pN), Z = valrarixCoord.CCoord_Height((CCoord*)pN) };
                }
                return null;
            }
        }

        public GPSQualities GPSQuality
        {
            get
            {
                GPSQualities Result = GPSQualities.NoFix;
                if (HasValidPtr())
                {
                    Result = (GPSQualities)valrarixMsgInLayer.GGAString_GetGpsQuality(GetNativeGGA());
                }

                return Result;
            }
        }

        public byte UsedSatCount
        {
            get
            {
                // The native int is narrowed with an unchecked cast, so only its low eight bits
                // are kept.
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GGAString_GetUsedSatCount(GetNativeGGA());
                }

                return (byte)Result;
            }
        }

        public UInt16 DGPSStation
        {
            get
            {
                // Narrowed the same way, keeping the low 16 bits.
                int Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GGAString_GetDGPSStation(GetNativeGGA());
                }

                return (UInt16)Result;
            }
        }
        public float HDOP
        {
            get
            {
                // Here and below, 0 can mean either that there is no native object or that the
                // reading really is zero.
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GGAString_GetHDOP(GetNativeGGA());
                }

                return Result;
            }
        }
        public float DGPSAge
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GGAString_GetDGPSAge(GetNativeGGA());
                }

                return Result;
            }
        }
        public float GeoidHeight
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GGAString_GetGeoidHeight(GetNativeGGA());
                }

                return Result;
            }
        }
    }
}
