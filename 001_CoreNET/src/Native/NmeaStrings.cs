using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeBindings
{
    /// <summary>
    /// Header of every parsed sentence. The enum values equal CoreNET's NMEASources and NMEATypes,
    /// which the wrappers cast to.
    /// </summary>
    public unsafe struct CNMEAString
    {
        public enum NMEASOURCE { NS_USER, NS_ASCII, NS_ATOM, NS_UNKNOWN }

        public enum NMEATYPE { NT_UNKNOWN, NT_NMEA, NT_GGA, NT_GLL, NT_GSA, NT_GSV, NT_GST, NT_ZDA, NT_RMC, NT_HDT, NT_PTL, NT_EVVOZO, NT_NOV, NT_UNDEFINED }

        public NMEATYPE type;
        public int size;            // bytes of the whole struct, for Clone
        public NMEASOURCE source;
        public bool valid;
        public byte crc;
        public fixed sbyte talkerId[4];
        public fixed sbyte typeName[12];
    }

    public struct CNMEATime
    {
        public int hour;
        public int minute;
        public double second;
        public int day;
        public int month;
        public int year;
    }

    /// <summary>
    /// For a CCoordGeo, x is the latitude and y the longitude in degrees (south and west negative),
    /// z the height in metres.
    /// </summary>
    public struct CCoord
    {
        public double x;
        public double y;
        public double z;
    }

    public struct CCoordGeo
    {
        public CCoord coord;
    }

    public struct CAngle
    {
        public enum SYSTEM { SYS_DEGREES, SYS_RADIANS }

        public double value;
        public SYSTEM system;
    }

    /// <summary>
    /// GPSQUALITY is the GGA quality digit and equals CoreNET.GPSQualities.
    /// </summary>
    public struct CGGAString
    {
        public enum GPSQUALITY { GQ_NOFIX, GQ_GPS, GQ_DGPS, GQ_PPS, GQ_RTK_FIXED, GQ_RTK_FLOAT, GQ_ESTIMATED, GQ_MANUAL, GQ_SIMULATION, GQ_WAAS, GQ_UNDEFINED }

        public CNMEAString nmea;
        public CNMEATime time;
        public CCoordGeo position;
        public GPSQUALITY quality;
        public int usedSats;
        public float hdop;
        public float geoidHeight;
        public float dgpsAge;
        public int dgpsStation;
    }

    public struct CGLLString
    {
        public CNMEAString nmea;
        public CCoordGeo position;
        public CNMEATime time;
        public bool active;
    }

    /// <summary>
    /// FIXMODE and SELECTION equal CoreNET.GPSFixModes and GPSSelections.
    /// </summary>
    public struct CGSAString
    {
        public enum FIXMODE { FM_UNKNOWN, FM_NOFIX, FM_2D, FM_3D, FM_INVALID }

        public enum SELECTION { SEL_AUTOMATIC, SEL_MANUAL, SEL_INVALID }

        public CNMEAString nmea;
        public SELECTION selection;
        public FIXMODE fixMode;
        public float pdop;
        public float hdop;
        public float vdop;
    }

    public struct CGSTString
    {
        public CNMEAString nmea;
        public CNMEATime time;
        public float rms;
        public float major;
        public float minor;
        public float orientation;
        public float devLat;
        public float devLon;
        public float devAlt;
    }

    /// <summary>
    /// One GSV part, or a whole cycle (GSVString_CreateCycle / GSVString_AddToCycle).
    /// _tSatData has the layout of CoreNET.GSVSatData.
    /// </summary>
    public struct CGSVString
    {
        public struct _tSatData
        {
            public byte prn;
            public sbyte elevation;
            public ushort azimuth;
            public byte strength;
            public bool inUse;
            public int system;
            public sbyte talker1;
            public sbyte talker2;
        }

        public const int MAX_SATS = 64;

        [InlineArray(MAX_SATS)]
        public struct SatList
        {
            private _tSatData m_First;
        }

        public CNMEAString nmea;
        public int messages;
        public int messageNumber;
        public int satsInView;
        public int satsInUse;
        public bool complete;
        public int satCount;
        public SatList sats;
    }

    public struct CHDTString
    {
        public CNMEAString nmea;
        public float heading;
    }

    public struct CRMCString
    {
        public CNMEAString nmea;
        public CNMEATime time;
        public CCoordGeo position;
        public bool active;
        public float speed;         // knots
        public float course;
        public float variation;     // east positive
    }

    public struct CZDAString
    {
        public CNMEAString nmea;
        public CNMEATime time;
        public int zoneHours;
        public int zoneMinutes;
    }

    /// <summary>
    /// Trimble's proprietary $PTNL sentences; subType is their first field (GGK, PJK, ...).
    /// </summary>
    public unsafe struct CPTLString
    {
        public CNMEAString nmea;
        public fixed sbyte subType[8];
    }

    /// <summary>
    /// Sentence, type and checksum functions; the per-type getters follow the wrappers' calls.
    /// </summary>
    public static unsafe partial class valrarixMsgInLayer
    {
        public static CNMEAString* NMEAString_Parse(string line)
        {
            throw new NotImplementedException();
        }

        public static CNMEAString* NMEAString_Clone(CNMEAString* p)
        {
            CNMEAString* Result = (CNMEAString*)NativeMemory.Alloc((nuint)p->size);
            NativeMemory.Copy(p, Result, (nuint)p->size);
            return Result;
        }

        public static void NMEAString_Delete(CNMEAString* p)
        {
            NativeMemory.Free(p);
        }

        public static CNMEAString.NMEATYPE NMEAString_GetType(CNMEAString* p) => p->type;
        public static bool NMEAString_IsValid(CNMEAString* p) => p->valid;
        public static sbyte* NMEAString_GetTypeName(CNMEAString* p) => p->typeName;
        public static sbyte* NMEAString_GetTalkerId(CNMEAString* p) => p->talkerId;
        public static CNMEAString.NMEASOURCE NMEAString_GetNMEASource(CNMEAString* p) => p->source;
        public static byte NMEAString_GetCRC(CNMEAString* p) => p->crc;

        public static byte NMEAString_GetCRCFromString(sbyte* text)
        {
            throw new NotImplementedException();
        }

        public static CCoordGeo* GGAString_GetCoordGeo(CGGAString* p) => &p->position;
        public static CGGAString.GPSQUALITY GGAString_GetGpsQuality(CGGAString* p) => p->quality;
        public static int GGAString_GetUsedSatCount(CGGAString* p) => p->usedSats;
        public static int GGAString_GetDGPSStation(CGGAString* p) => p->dgpsStation;
        public static float GGAString_GetHDOP(CGGAString* p) => p->hdop;
        public static float GGAString_GetDGPSAge(CGGAString* p) => p->dgpsAge;
        public static float GGAString_GetGeoidHeight(CGGAString* p) => p->geoidHeight;

        public static CGSAString.SELECTION GSAString_GetGpsSelection(CGSAString* p) => p->selection;
        public static CGSAString.FIXMODE GSAString_GetGpsFixMode(CGSAString* p) => p->fixMode;
        public static float GSAString_GetPDOP(CGSAString* p) => p->pdop;
        public static float GSAString_GetHDOP(CGSAString* p) => p->hdop;
        public static float GSAString_GetVDOP(CGSAString* p) => p->vdop;

        public static float GSTString_GetDeviationRMS(CGSTString* p) => p->rms;
        public static float GSTString_GetDeviationMajor(CGSTString* p) => p->major;
        public static float GSTString_GetDeviationMinor(CGSTString* p) => p->minor;
        public static float GSTString_GetOrientationMajor(CGSTString* p) => p->orientation;
        public static float GSTString_GetDeviationLatitude(CGSTString* p) => p->devLat;
        public static float GSTString_GetDeviationLongitude(CGSTString* p) => p->devLon;
        public static float GSTString_GetDeviationAltitude(CGSTString* p) => p->devAlt;
        public static float GSTString_GetDeviationPosition(CGSTString* p) => MathF.Sqrt(p->devLat * p->devLat + p->devLon * p->devLon);

        public static int GSVString_GetMessages(CGSVString* p) => p->messages;
        public static int GSVString_GetMessageNumber(CGSVString* p) => p->messageNumber;
        public static int GSVString_GetSatellitesInView(CGSVString* p) => p->satsInView;
        public static int GSVString_GetSatellitesInUse(CGSVString* p) => p->satsInUse;
        public static bool GSVString_IsComplete(CGSVString* p) => p->complete;

        public static CGSVString* GSVString_CreateCycle()
        {
            throw new NotImplementedException();
        }

        public static bool GSVString_AddToCycle(CGSVString* cycle, CGSVString* part)
        {
            throw new NotImplementedException();
        }

        public static float HDTString_GetHeading(CHDTString* p) => p->heading;

        public static float RMCString_GetSpeed(CRMCString* p) => p->speed;
        public static float RMCString_GetSpeedKmh(CRMCString* p) => p->speed * 1.852f;
        public static float RMCString_GetCourse(CRMCString* p) => p->course;
        public static float RMCString_GetVariation(CRMCString* p) => p->variation;
    }

    public static unsafe partial class valrarixCoord
    {
        public static double CCoordGeo_Latitude(CCoordGeo* p) => p->coord.x;
        public static double CCoordGeo_Longitude(CCoordGeo* p) => p->coord.y;
        public static double CCoord_Height(CCoord* p) => p->z;
    }
}
