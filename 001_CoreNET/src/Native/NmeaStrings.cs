/*
 * Parses NMEA text sentences into structs in native memory whose first field is a CNMEAString
 * header, so one pointer serves as both header and typed sentence. NMEAString_Parse splits the
 * sentence, picks type and struct size from the address, allocates zeroed memory, computes the XOR
 * checksum and, only when it matches or is absent, fills the fields through ParseFields and the
 * Num, Time, Position and Degrees helpers. The caller owns the result and frees it with
 * NMEAString_Delete, as NmeaServer.OnLine does after reading type and validity. GSV parts merge
 * into one cycle through GSVString_CreateCycle and GSVString_AddToCycle, and the getters read
 * fields directly.
 */
using System;
using System.Globalization;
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

        /// <summary>
        /// Set by NMEAString_Parse; it tells which typed struct the pointer may be cast to.
        /// </summary>
        public NMEATYPE type;
        public int size;            // bytes of the whole struct, for Clone
        public NMEASOURCE source;
        /// <summary>
        /// True only when the checksum matched or was absent and ParseFields found enough fields;
        /// otherwise the typed fields keep their zero or invalid defaults.
        /// </summary>
        public bool valid;
        /// <summary>
        /// The XOR Parse computed, stored even when it did not match the sentence's "*hh".
        /// </summary>
        public byte crc;
        /// <summary>
        /// Two characters for a standard talker ("GP"), just "P" for a proprietary address;
        /// CopyAnsi keeps at most three characters and a terminator.
        /// </summary>
        public fixed sbyte talkerId[4];
        /// <summary>
        /// What follows the talker: "GGA" for "GPGGA", "TNL" for "PTNL"; at most eleven characters
        /// are kept.
        /// </summary>
        public fixed sbyte typeName[12];
    }

    public struct CNMEATime
    {
        public int hour;
        public int minute;
        /// <summary>
        /// Keeps the fraction: "123519.50" gives 19.5.
        /// </summary>
        public double second;
        /// <summary>
        /// Time fills only hour, minute and second, so the date fields stay zero unless ZDA or RMC
        /// sets them.
        /// </summary>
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
        /// <summary>
        /// Parse clamps a quality digit above 10 to GQ_UNDEFINED; an empty field gives GQ_NOFIX.
        /// </summary>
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
        /// <summary>
        /// True only when the status field is exactly "A".
        /// </summary>
        public bool active;
    }

    /// <summary>
    /// FIXMODE and SELECTION equal CoreNET.GPSFixModes and GPSSelections.
    /// </summary>
    public struct CGSAString
    {
        /// <summary>
        /// Parse maps digits 1 to 3 to FM_NOFIX, FM_2D and FM_3D by value; every other digit, and a
        /// GSA left unparsed, is FM_INVALID rather than the zero FM_UNKNOWN.
        /// </summary>
        public enum FIXMODE { FM_UNKNOWN, FM_NOFIX, FM_2D, FM_3D, FM_INVALID }

        public enum SELECTION { SEL_AUTOMATIC, SEL_MANUAL, SEL_INVALID }

        public CNMEAString nmea;
        /// <summary>
        /// Parse presets SEL_INVALID, because the zero value would read as SEL_AUTOMATIC.
        /// </summary>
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
            /// <summary>
            /// Number from SatSystem, taken from the sentence's talker; 0 for an unknown talker.
            /// </summary>
            public int system;
            /// <summary>
            /// The talker's two characters, so satellites of different talkers stay apart once
            /// merged into one cycle.
            /// </summary>
            public sbyte talker1;
            public sbyte talker2;
        }

        /// <summary>
        /// Bounds satCount both in ParseFields and in GSVString_AddToCycle; satellites beyond it
        /// are not stored.
        /// </summary>
        public const int MAX_SATS = 64;

        /// <summary>
        /// Makes SatList a fixed block of 64 entries inside the struct, so sizeof(CGSVString)
        /// covers every slot, Clone copies them and sats[i] indexes like an array.
        /// </summary>
        [InlineArray(MAX_SATS)]
        public struct SatList
        {
            private _tSatData m_First;
        }

        public CNMEAString nmea;
        /// <summary>
        /// Total parts of the cycle, as given by each part.
        /// </summary>
        public int messages;
        public int messageNumber;
        public int satsInView;
        /// <summary>
        /// Satellites with a nonzero strength; GSVString_AddToCycle sums it over the parts.
        /// </summary>
        public int satsInUse;
        /// <summary>
        /// Only GSVString_AddToCycle sets it; a part from Parse keeps false.
        /// </summary>
        public bool complete;
        /// <summary>
        /// Filled entries of sats, in the order the satellites appeared.
        /// </summary>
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
        /// <summary>
        /// Parse negates the value when the field after it is "W".
        /// </summary>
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
        /// <summary>
        /// The first field after the address, at most seven characters.
        /// </summary>
        public fixed sbyte subType[8];
    }

    /// <summary>
    /// Sentence, type and checksum functions; the per-type getters follow the wrappers' calls.
    /// </summary>
    public static unsafe partial class valrarixMsgInLayer
    {
        /// <summary>
        /// Parses one sentence ('$' or '!', no CR/LF) into the struct of its type; null when the
        /// text is no sentence. A checksum mismatch or missing fields leave it invalid with the
        /// type's default values. A sentence without "*hh" is not checked.
        /// </summary>
        public static CNMEAString* NMEAString_Parse(string line)
        {
            // A line must start with '$' or '!' and have at least four characters, or there is
            // nothing to allocate.
            if (null == line || line.Length < 4 || ('$' != line[0] && '!' != line[0]))
            {
                return null;
            }
            int star = line.IndexOf('*');
            // Fields exclude the leading '$' and the checksum, so f[0] is the address:
            // "$GPHDT,123.4,T*hh" gives "GPHDT", "123.4", "T".
            string[] f = line.Substring(1, (star < 0 ? line.Length : star) - 1).Split(',');
            string address = f[0];
            // An address such as "GP" has no room for a type.
            if (address.Length < 3)
            {
                return null;
            }
            // proprietary addresses are 'P' and a maker code, the others talker and type
            int talkerLen = 'P' == address[0] ? 1 : 2;
            string name = address.Substring(talkerLen);
            CNMEAString.NMEATYPE type;
            int size;
            switch (name)
            {
                case "GGA": type = CNMEAString.NMEATYPE.NT_GGA; size = sizeof(CGGAString); break;
                case "GLL": type = CNMEAString.NMEATYPE.NT_GLL; size = sizeof(CGLLString); break;
                case "GSA": type = CNMEAString.NMEATYPE.NT_GSA; size = sizeof(CGSAString); break;
                case "GSV": type = CNMEAString.NMEATYPE.NT_GSV; size = sizeof(CGSVString); break;
                case "GST": type = CNMEAString.NMEATYPE.NT_GST; size = sizeof(CGSTString); break;
                case "ZDA": type = CNMEAString.NMEATYPE.NT_ZDA; size = sizeof(CZDAString); break;
                case "RMC": type = CNMEAString.NMEATYPE.NT_RMC; size = sizeof(CRMCString); break;
                case "HDT": type = CNMEAString.NMEATYPE.NT_HDT; size = sizeof(CHDTString); break;
                case "TNL": type = CNMEAString.NMEATYPE.NT_PTL; size = sizeof(CPTLString); break;
                // An unrecognised type gets the bare header; ParseFields accepts it, so only the
                // checksum decides its validity.
                default: type = CNMEAString.NMEATYPE.NT_NMEA; size = sizeof(CNMEAString); break;
            }

            // Zeroed so unparsed fields read 0 and valid starts false; the caller owns this block.
            CNMEAString* Result = (CNMEAString*)NativeMemory.AllocZeroed((nuint)size);
            Result->type = type;
            Result->size = size;
            Result->source = CNMEAString.NMEASOURCE.NS_ASCII;
            CopyAnsi(address.Substring(0, talkerLen), Result->talkerId, 4);
            CopyAnsi(name, Result->typeName, 12);
            // Set before the checksum test so that an invalid GSA also reports invalid selection
            // and fix mode.
            if (CNMEAString.NMEATYPE.NT_GSA == type)
            {
                ((CGSAString*)Result)->selection = CGSAString.SELECTION.SEL_INVALID;
                ((CGSAString*)Result)->fixMode = CGSAString.FIXMODE.FM_INVALID;
            }

            byte crc = 0;
            // XOR of everything between '$' and '*': for "$AB*03", 0x41 ^ 0x42 = 0x03, which
            // matches the hex "03".
            for (int i = 1; i < line.Length && '*' != line[i]; i++)
            {
                crc ^= (byte)line[i];
            }
            Result->crc = crc;
            // A "*" with no or unparsable hex after it fails TryParse, so the sentence stays
            // invalid; hex case does not matter.
            if (star < 0 || (byte.TryParse(line.AsSpan(star + 1), NumberStyles.AllowHexSpecifier, null, out byte given) && given == crc))
            {
                Result->valid = ParseFields(Result, f);
            }
            // Returned even when invalid, so callers can still read type, talker and crc.
            return Result;
        }

        /// <summary>
        /// Returns false only when the sentence has too few fields, checked before anything is
        /// written; since f[0] is the address, f[k] is the k-th data field.
        /// </summary>
        private static bool ParseFields(CNMEAString* p, string[] f)
        {
            switch (p->type)
            {
                case CNMEAString.NMEATYPE.NT_GGA:
                    {
                        // GGA,time,lat,N/S,lon,E/W,quality,sats,hdop,alt,M,geoid,M,age,station
                        if (f.Length < 15) return false;
                        CGGAString* gga = (CGGAString*)p;
                        gga->time = Time(f[1]);
                        // GGA's altitude field becomes the position's height; GLL and RMC pass 0.
                        gga->position = Position(f, 2, Num(f[9]));
                        // "12" gives Math.Min(12, 10), GQ_UNDEFINED.
                        gga->quality = (CGGAString.GPSQUALITY)Math.Min((int)Num(f[6]), (int)CGGAString.GPSQUALITY.GQ_UNDEFINED);
                        gga->usedSats = (int)Num(f[7]);
                        gga->hdop = (float)Num(f[8]);
                        gga->geoidHeight = (float)Num(f[11]);
                        gga->dgpsAge = (float)Num(f[13]);
                        gga->dgpsStation = (int)Num(f[14]);
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_GLL:
                    {
                        // GLL,lat,N/S,lon,E/W,time,status
                        if (f.Length < 7) return false;
                        CGLLString* gll = (CGLLString*)p;
                        gll->position = Position(f, 1, 0);
                        gll->time = Time(f[5]);
                        gll->active = "A" == f[6];
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_GSA:
                    {
                        // GSA,selection,fix mode,12 x PRN,pdop,hdop,vdop
                        if (f.Length < 18) return false;
                        CGSAString* gsa = (CGSAString*)p;
                        gsa->selection = "A" == f[1] ? CGSAString.SELECTION.SEL_AUTOMATIC : "M" == f[1] ? CGSAString.SELECTION.SEL_MANUAL : CGSAString.SELECTION.SEL_INVALID;
                        int mode = (int)Num(f[2]);
                        gsa->fixMode = mode >= 1 && mode <= 3 ? (CGSAString.FIXMODE)mode : CGSAString.FIXMODE.FM_INVALID;
                        // The DOPs follow the twelve PRN slots at fields 3 to 14.
                        gsa->pdop = (float)Num(f[15]);
                        gsa->hdop = (float)Num(f[16]);
                        gsa->vdop = (float)Num(f[17]);
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_GSV:
                    {
                        // GSV,messages,number,in view,{prn,elevation,azimuth,snr} x 1..4
                        if (f.Length < 4) return false;
                        CGSVString* gsv = (CGSVString*)p;
                        gsv->messages = (int)Num(f[1]);
                        gsv->messageNumber = (int)Num(f[2]);
                        gsv->satsInView = (int)Num(f[3]);
                        int system = SatSystem(p->talkerId);
                        // Only whole groups of four are read: with 20 entries, groups start at 4,
                        // 8, 12 and 16, and 16 + 3 < 20 holds for the last.
                        for (int i = 4; i + 3 < f.Length && gsv->satCount < CGSVString.MAX_SATS; i += 4)
                        {
                            // Empty PRN slots, as in a cycle's last part, take no entry.
                            if (0 == f[i].Length) continue;
                            // GSV has no "used" flag; a satellite with a signal strength counts as in use
                            ref CGSVString._tSatData sd = ref gsv->sats[gsv->satCount++];
                            sd.prn = (byte)Num(f[i]);
                            sd.elevation = (sbyte)Num(f[i + 1]);
                            sd.azimuth = (ushort)Num(f[i + 2]);
                            sd.strength = (byte)Num(f[i + 3]);
                            sd.inUse = 0 != sd.strength;
                            sd.system = system;
                            sd.talker1 = p->talkerId[0];
                            sd.talker2 = p->talkerId[1];
                            if (sd.inUse) gsv->satsInUse++;
                        }
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_GST:
                    {
                        // GST,time,rms,major,minor,orientation,lat,lon,alt deviation
                        if (f.Length < 9) return false;
                        CGSTString* gst = (CGSTString*)p;
                        gst->time = Time(f[1]);
                        gst->rms = (float)Num(f[2]);
                        gst->major = (float)Num(f[3]);
                        gst->minor = (float)Num(f[4]);
                        gst->orientation = (float)Num(f[5]);
                        gst->devLat = (float)Num(f[6]);
                        gst->devLon = (float)Num(f[7]);
                        gst->devAlt = (float)Num(f[8]);
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_ZDA:
                    {
                        // ZDA,time,day,month,year,zone hours,zone minutes
                        if (f.Length < 7) return false;
                        CZDAString* zda = (CZDAString*)p;
                        zda->time = Time(f[1]);
                        // ZDA carries its own date fields, which fill what Time left zero.
                        zda->time.day = (int)Num(f[2]);
                        zda->time.month = (int)Num(f[3]);
                        zda->time.year = (int)Num(f[4]);
                        zda->zoneHours = (int)Num(f[5]);
                        zda->zoneMinutes = (int)Num(f[6]);
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_RMC:
                    {
                        // RMC,time,status,lat,N/S,lon,E/W,knots,course,ddmmyy,variation,E/W
                        if (f.Length < 12) return false;
                        CRMCString* rmc = (CRMCString*)p;
                        rmc->time = Time(f[1]);
                        rmc->active = "A" == f[2];
                        rmc->position = Position(f, 3, 0);
                        rmc->speed = (float)Num(f[7]);
                        rmc->course = (float)Num(f[8]);
                        // The date is read only when it has exactly six digits, ddmmyy; otherwise
                        // the date stays zero.
                        if (6 == f[9].Length)
                        {
                            rmc->time.day = (int)Num(f[9].Substring(0, 2));
                            rmc->time.month = (int)Num(f[9].Substring(2, 2));
                            rmc->time.year = (int)Num(f[9].Substring(4, 2));
                            // Year digits below 80 mean 20xx, the rest 19xx: 79 becomes 2079, 80
                            // becomes 1980.
                            rmc->time.year += rmc->time.year < 80 ? 2000 : 1900;
                        }
                        rmc->variation = (float)("W" == f[11] ? -Num(f[10]) : Num(f[10]));
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_HDT:
                    {
                        // HDT,heading,T
                        if (f.Length < 3) return false;
                        ((CHDTString*)p)->heading = (float)Num(f[1]);
                        return true;
                    }
                case CNMEAString.NMEATYPE.NT_PTL:
                    {
                        // PTNL,sub type,...
                        if (f.Length < 2) return false;
                        CopyAnsi(f[1], ((CPTLString*)p)->subType, 8);
                        return true;
                    }
                // Other types need no fields beyond the header.
                default:
                    return true;
            }
        }

        private static double Num(string s)
        {
            // An empty or unparsable field leaves Result at 0, so missing values read as zero
            // instead of failing; the invariant culture keeps '.' as decimal point on any locale.
            double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double Result);
            return Result;
        }

        // hhmmss.ss
        private static CNMEATime Time(string s)
        {
            CNMEATime Result = default;
            // A time shorter than hhmmss stays all zero.
            if (s.Length >= 6)
            {
                Result.hour = (int)Num(s.Substring(0, 2));
                Result.minute = (int)Num(s.Substring(2, 2));
                Result.second = Num(s.Substring(4));
            }
            return Result;
        }

        // f[i] ddmm.mm, f[i+1] N/S, f[i+2] dddmm.mm, f[i+3] E/W
        private static CCoordGeo Position(string[] f, int i, double height)
        {
            CCoordGeo Result;
            Result.coord.x = Degrees(f[i], "S" == f[i + 1]);
            Result.coord.y = Degrees(f[i + 2], "W" == f[i + 3]);
            Result.coord.z = height;
            return Result;
        }

        /// <summary>
        /// Converts ddmm.mm or dddmm.mm: "4807.038" gives v 4807.038, deg 48, minutes 7.038, result
        /// 48 + 7.038 / 60 = 48.1173.
        /// </summary>
        private static double Degrees(string s, bool negative)
        {
            double v = Num(s);
            double deg = Math.Floor(v / 100.0);
            double Result = deg + (v - deg * 100.0) / 60.0;
            return negative ? -Result : Result;
        }

        /// <summary>
        /// Maps the talker to the system numbers that _tSatData.system carries; "GB" and "BD" both
        /// give 5.
        /// </summary>
        private static int SatSystem(sbyte* talker)
        {
            switch (new string(talker))
            {
                case "GP": return 1;    // SATSystems.Gps
                case "GL": return 2;    // Glonass
                case "GA": return 4;    // Galileo
                case "GB":
                case "BD": return 5;    // Beidou
                case "GQ": return 6;    // Qzss
                case "GI": return 7;    // Irnss
                default: return 0;
            }
        }

        /// <summary>
        /// Copies at most capacity - 1 characters and always writes the terminator; each char keeps
        /// only its low byte.
        /// </summary>
        private static void CopyAnsi(string s, sbyte* dest, int capacity)
        {
            int n = Math.Min(s.Length, capacity - 1);
            for (int i = 0; i < n; i++)
            {
                dest[i] = (sbyte)s[i];
            }
            dest[n] = 0;
        }

        /// <summary>
        /// Copies size bytes, so a clone of a typed sentence, a GSV cycle included, keeps all its
        /// fields; free it with NMEAString_Delete.
        /// </summary>
        public static CNMEAString* NMEAString_Clone(CNMEAString* p)
        {
            CNMEAString* Result = (CNMEAString*)NativeMemory.Alloc((nuint)p->size);
            NativeMemory.Copy(p, Result, (nuint)p->size);
            return Result;
        }

        /// <summary>
        /// Frees a block from Parse, Clone or GSVString_CreateCycle.
        /// </summary>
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

        /// <summary>
        /// XOR of the characters from text (the one after '$') up to '*' or the end.
        /// </summary>
        public static byte NMEAString_GetCRCFromString(sbyte* text)
        {
            byte Result = 0;
            for (; 0 != *text && '*' != *text; text++)
            {
                Result ^= (byte)*text;
            }
            return Result;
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
        /// <summary>
        /// Horizontal deviation from latitude and longitude deviations: 3 and 4 give 5.
        /// </summary>
        public static float GSTString_GetDeviationPosition(CGSTString* p) => MathF.Sqrt(p->devLat * p->devLat + p->devLon * p->devLon);

        public static int GSVString_GetMessages(CGSVString* p) => p->messages;
        public static int GSVString_GetMessageNumber(CGSVString* p) => p->messageNumber;
        public static int GSVString_GetSatellitesInView(CGSVString* p) => p->satsInView;
        public static int GSVString_GetSatellitesInUse(CGSVString* p) => p->satsInUse;
        public static bool GSVString_IsComplete(CGSVString* p) => p->complete;

        /// <summary>
        /// Starts empty: messageNumber 0, valid false and not complete, until a part 1 arrives.
        /// </summary>
        public static CGSVString* GSVString_CreateCycle()
        {
            CGSVString* Result = (CGSVString*)NativeMemory.AllocZeroed((nuint)sizeof(CGSVString));
            Result->nmea.type = CNMEAString.NMEATYPE.NT_GSV;
            Result->nmea.size = sizeof(CGSVString);
            return Result;
        }

        /// <summary>
        /// Part 1 restarts the cycle; a later part is added only when it is the next one of the
        /// same cycle, otherwise the cycle is dropped until the next part 1. True when the part
        /// completes the cycle.
        /// </summary>
        public static bool GSVString_AddToCycle(CGSVString* cycle, CGSVString* part)
        {
            // An invalid part leaves the cycle as it was and never completes it.
            if (!part->nmea.valid)
            {
                return false;
            }
            // The whole part, header included, is copied, so the cycle takes over its talker, crc,
            // validity and first satellites.
            if (1 == part->messageNumber)
            {
                *cycle = *part;
            }
            else if (part->messageNumber == cycle->messageNumber + 1 && part->messages == cycle->messages)
            {
                for (int i = 0; i < part->satCount && cycle->satCount < CGSVString.MAX_SATS; i++)
                {
                    cycle->sats[cycle->satCount++] = part->sats[i];
                }
                cycle->messageNumber = part->messageNumber;
                cycle->satsInView = part->satsInView;
                cycle->satsInUse += part->satsInUse;
                // The cycle's crc is that of its latest part.
                cycle->nmea.crc = part->nmea.crc;
            }
            else
            {
                // With messageNumber 0 no later part matches cycle + 1 until a part 1 restarts the
                // cycle; the satellites already collected stay until then.
                cycle->messageNumber = 0;
            }
            // With messages 3, part 3 makes messageNumber 3 and completes the cycle; a one-part
            // cycle completes on its part 1.
            cycle->complete = 0 != cycle->messageNumber && cycle->messageNumber == cycle->messages;
            return cycle->complete;
        }

        public static float HDTString_GetHeading(CHDTString* p) => p->heading;

        public static float RMCString_GetSpeed(CRMCString* p) => p->speed;
        /// <summary>
        /// One knot is 1.852 km/h: 10 knots give 18.52.
        /// </summary>
        public static float RMCString_GetSpeedKmh(CRMCString* p) => p->speed * 1.852f;
        public static float RMCString_GetCourse(CRMCString* p) => p->course;
        public static float RMCString_GetVariation(CRMCString* p) => p->variation;
    }

    public static unsafe partial class valrarixCoord
    {
        /// <summary>
        /// Latitude is x and longitude y, as Position stores them.
        /// </summary>
        public static double CCoordGeo_Latitude(CCoordGeo* p) => p->coord.x;
        public static double CCoordGeo_Longitude(CCoordGeo* p) => p->coord.y;
        public static double CCoord_Height(CCoord* p) => p->z;
    }
}
