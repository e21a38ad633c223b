/*
 * Decodes NovAtel OEM binary logs from a raw byte frame into a zeroed, natively allocated
 * CNOVString, and exposes that struct's fields through flat accessor functions. NOVString_Parse
 * checks the sync bytes, the frame length and the CRC-32 from NovAtelCRC32. It then picks the log
 * kind from the message id and reads body fields at fixed offsets through Rd. The accessors and
 * status-bit tests only read that struct, so a field the parsed log does not carry comes back as
 * 0. Each successful parse allocates a new struct that this code never frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeBindings
{
    /// <summary>
    /// One NovAtel OEM binary log (BESTPOS, INSPVA or INSSTDEV); each field is filled by the logs
    /// that carry it and stays 0 otherwise.
    /// </summary>
    public struct CNOVString
    {
        public enum NOVTYPE { NOV_BESTPOS, NOV_INSPVA, NOV_INSSTDEV }

        /// <summary>
        /// The parser fills this common header with type NT_NOV, the struct's own size, an unknown
        /// source, the valid flag and the log name.
        /// </summary>
        public CNMEAString nmea;
        public NOVTYPE novType;
        public uint receiverStatus;
        /// <summary>
        /// Per the body layouts in the parser, x holds latitude, y holds longitude and z holds
        /// height.
        /// </summary>
        public CCoordGeo position;
        public double veloNorth;
        public double veloEast;
        public double veloUp;
        public double roll;
        public double pitch;
        public double azimuth;
        /// <summary>
        /// Only BESTPOS and INSSTDEV set the latitude, longitude and height sigmas; the other
        /// sigmas come from INSSTDEV alone.
        /// </summary>
        public float devLat;
        public float devLon;
        public float devAlt;
        public float devVeloNorth;
        public float devVeloEast;
        public float devVeloUp;
        public float devRoll;
        public float devPitch;
        public float devAzimuth;
        /// <summary>
        /// BESTPOS stores a single byte here, widened to uint, while INSSTDEV stores a full 32-bit
        /// word.
        /// </summary>
        public uint extState;
        public ushort posUpdateTime;
    }

    public static unsafe partial class valrarixMsgInLayer
    {
        /// <summary>
        /// One binary log: sync AA 44 12, header (its length in byte 3, message id at 4, message
        /// length at 8, receiver status at 20), body, CRC-32 of header and body. Null for other
        /// logs, short frames or a wrong CRC.
        /// </summary>
        public static CNOVString* NOVString_Parse(byte* frame, int length)
        {
            // A 32-byte minimum keeps the header reads at offsets 4, 8 and 20 inside the frame
            // before any length from the frame is trusted.
            if (length < 32 || 0xAA != frame[0] || 0x44 != frame[1] || 0x12 != frame[2])
            {
                return null;
            }
            int bodyLen = Rd<ushort>(frame, 8);
            // The CRC sits right after the header and body, so its offset is the header length
            // plus the body length. For example, a 28-byte header and a 72-byte BESTPOS body put
            // it at 100, so the frame needs at least 104 bytes.
            int crcPos = frame[3] + bodyLen;
            // The checksum covers every byte before crcPos, sync bytes included, and is compared
            // against the little-endian word stored there.
            if (length < crcPos + 4 || NovAtelCRC32(frame, crcPos) != Rd<uint>(frame, crcPos))
            {
                return null;
            }
            CNOVString.NOVTYPE type;
            string name;
            int need;
            // Any message id other than these three makes the parse return null, even with a valid
            // CRC.
            switch (Rd<ushort>(frame, 4))
            {
                case 42: type = CNOVString.NOVTYPE.NOV_BESTPOS; name = "BESTPOS"; need = 72; break;
                case 507: type = CNOVString.NOVTYPE.NOV_INSPVA; name = "INSPVA"; need = 88; break;
                case 2051: type = CNOVString.NOVTYPE.NOV_INSSTDEV; name = "INSSTDEV"; need = 52; break;
                default: return null;
            }
            // Here need is the body size that the fixed offsets below rely on. For example, INSPVA
            // reads azimuth from bytes 76 to 83 of an 88-byte body, so a shorter body would read
            // past the log.
            if (bodyLen < need)
            {
                return null;
            }

            // The zeroed allocation is why fields this log type does not set read as 0 through the
            // accessors.
            CNOVString* Result = (CNOVString*)NativeMemory.AllocZeroed((nuint)sizeof(CNOVString));
            Result->nmea.type = CNMEAString.NMEATYPE.NT_NOV;
            Result->nmea.size = sizeof(CNOVString);
            Result->nmea.source = CNMEAString.NMEASOURCE.NS_UNKNOWN;
            Result->nmea.valid = true;
            Result->nmea.crc = (byte)Rd<uint>(frame, crcPos);
            CopyAnsi(name, Result->nmea.typeName, 12);
            Result->novType = type;
            Result->receiverStatus = Rd<uint>(frame, 20);
            // Byte 3 holds the header length, so b points at the first body byte, and every offset
            // in the cases below is relative to b.
            byte* b = frame + frame[3];
            switch (type)
            {
                case CNOVString.NOVTYPE.NOV_BESTPOS:
                    // sol stat, pos type, lat, lon, hgt (MSL), undulation, datum, lat/lon/hgt sigma,
                    // station, ages, 4 sat counts, reserved, ext sol stat, 2 signal masks
                    Result->position.coord.x = Rd<double>(b, 8);
                    Result->position.coord.y = Rd<double>(b, 16);
                    Result->position.coord.z = Rd<double>(b, 24);
                    Result->devLat = Rd<float>(b, 40);
                    Result->devLon = Rd<float>(b, 44);
                    Result->devAlt = Rd<float>(b, 48);
                    // Byte 69 is the extended solution status in the BESTPOS layout listed above,
                    // and only that one byte is kept.
                    Result->extState = b[69];
                    break;
                case CNOVString.NOVTYPE.NOV_INSPVA:
                    // week, seconds, lat, lon, height, north/east/up velocity, roll, pitch, azimuth, status
                    Result->position.coord.x = Rd<double>(b, 12);
                    Result->position.coord.y = Rd<double>(b, 20);
                    Result->position.coord.z = Rd<double>(b, 28);
                    Result->veloNorth = Rd<double>(b, 36);
                    Result->veloEast = Rd<double>(b, 44);
                    Result->veloUp = Rd<double>(b, 52);
                    Result->roll = Rd<double>(b, 60);
                    Result->pitch = Rd<double>(b, 68);
                    Result->azimuth = Rd<double>(b, 76);
                    break;
                case CNOVString.NOVTYPE.NOV_INSSTDEV:
                    // 9 sigmas (lat, lon, height, north/east/up velocity, roll, pitch, azimuth),
                    // ext sol stat, time since update, reserved
                    Result->devLat = Rd<float>(b, 0);
                    Result->devLon = Rd<float>(b, 4);
                    Result->devAlt = Rd<float>(b, 8);
                    Result->devVeloNorth = Rd<float>(b, 12);
                    Result->devVeloEast = Rd<float>(b, 16);
                    Result->devVeloUp = Rd<float>(b, 20);
                    Result->devRoll = Rd<float>(b, 24);
                    Result->devPitch = Rd<float>(b, 28);
                    Result->devAzimuth = Rd<float>(b, 32);
                    Result->extState = Rd<uint>(b, 36);
                    // Time since update is a 16-bit value at body offset 40, matching the ushort
                    // field.
                    Result->posUpdateTime = Rd<ushort>(b, 40);
                    break;
            }
            return Result;
        }

        // NovAtel's CRC-32: reflected polynomial 0xEDB88320, start value 0, no final XOR
        internal static uint NovAtelCRC32(byte* data, int length)
        {
            uint Result = 0;
            // Each input byte is XORed into the low bits and then shifted through eight steps.
            // Callers pass the header-plus-body length so the trailing CRC word itself is
            // excluded.
            for (int i = 0; i < length; i++)
            {
                Result ^= data[i];
                for (int k = 0; k < 8; k++)
                {
                    Result = 0 != (Result & 1) ? (Result >> 1) ^ 0xEDB88320u : Result >> 1;
                }
            }
            return Result;
        }

        // the logs are little-endian, as are the machines .NET runs on here
        private static T Rd<T>(byte* p, int offset) where T : unmanaged => Unsafe.ReadUnaligned<T>(p + offset);

        /// <summary>
        /// None of these getters checks for null, so p must come from a successful parse. This one
        /// returns an address inside the struct, which stays valid only while the struct does.
        /// </summary>
        public static CCoordGeo* CNOV_GetPosition(CNOVString* p) => &p->position;
        public static double CNOV_GetVeloNorth(CNOVString* p) => p->veloNorth;
        public static double CNOV_GetVeloEast(CNOVString* p) => p->veloEast;
        public static double CNOV_GetVeloUp(CNOVString* p) => p->veloUp;
        public static double CNOV_GetRoll(CNOVString* p) => p->roll;
        public static double CNOV_GetPitch(CNOVString* p) => p->pitch;
        public static double CNOV_GetAzimuth(CNOVString* p) => p->azimuth;

        /// <summary>
        /// Speed over ground in m/s: horizontal only with xy, else with the up velocity.
        /// </summary>
        public static double CNOV_GetSpeed(CNOVString* p, bool xy)
        {
            // This sums only the squared horizontal components, and the up component is added only
            // when xy is false. For example, north 3, east 4 and up 12 give 5 with xy and 13
            // without. For BESTPOS or INSSTDEV, all velocities are 0, so the result is 0.
            double Result = p->veloNorth * p->veloNorth + p->veloEast * p->veloEast;
            return Math.Sqrt(xy ? Result : Result + p->veloUp * p->veloUp);
        }

        public static float CNOV_GetDevLat(CNOVString* p) => p->devLat;
        public static float CNOV_GetDevLon(CNOVString* p) => p->devLon;
        public static float CNOV_GetDevAlt(CNOVString* p) => p->devAlt;
        public static float CNOV_GetDevVeloNorth(CNOVString* p) => p->devVeloNorth;
        public static float CNOV_GetDevVeloEast(CNOVString* p) => p->devVeloEast;
        public static float CNOV_GetDevVeloUp(CNOVString* p) => p->devVeloUp;
        public static float CNOV_GetDevRoll(CNOVString* p) => p->devRoll;
        public static float CNOV_GetDevPitch(CNOVString* p) => p->devPitch;
        public static float CNOV_GetDevAzimuth(CNOVString* p) => p->devAzimuth;
        public static uint CNOV_GetExtState(CNOVString* p) => p->extState;
        public static ushort CNOV_GetPositionUpdateTime(CNOVString* p) => p->posUpdateTime;
        public static CNOVString.NOVTYPE CNOV_GetNovAtelType(CNOVString* p) => p->novType;
        public static uint CNOV_GetReceiverStatus(CNOVString* p) => p->receiverStatus;

        // Receiver status word bits (OEM7 "Receiver Status" table); bits 9 and 10 are reserved.
        private static bool Bit(CNOVString* p, int bit) => 0 != (p->receiverStatus & (1u << bit));
        /// <summary>
        /// Each test masks one bit of the word, so a receiverStatus of 0x21 (bits 0 and 5) makes
        /// both HasError and HasErrorDisconnected true.
        /// </summary>
        public static bool CNOV_HasError(CNOVString* p) => Bit(p, 0);
        public static bool CNOV_HasErrorTemperature(CNOVString* p) => Bit(p, 1);
        public static bool CNOV_HasErrorVoltage(CNOVString* p) => Bit(p, 2);
        public static bool CNOV_HasErrorAntennaPower(CNOVString* p) => Bit(p, 3);
        public static bool CNOV_HasErrorLNA(CNOVString* p) => Bit(p, 4);
        public static bool CNOV_HasErrorDisconnected(CNOVString* p) => Bit(p, 5);
        public static bool CNOV_HasErrorShortCircuit(CNOVString* p) => Bit(p, 6);
        public static bool CNOV_HasErrorOverloadCPU(CNOVString* p) => Bit(p, 7);
        public static bool CNOV_HasErrorCOMOverrun(CNOVString* p) => Bit(p, 8);
        public static bool CNOV_HasErrorLinkOverrun(CNOVString* p) => Bit(p, 11);
        public static bool CNOV_HasErrorInputOverrun(CNOVString* p) => Bit(p, 12);
        public static bool CNOV_HasErrorAuxOverrun(CNOVString* p) => Bit(p, 13);
        public static bool CNOV_HasErrorOutOfRangeAGC(CNOVString* p) => Bit(p, 14);
        public static bool CNOV_HasErrorJammerDetected(CNOVString* p) => Bit(p, 15);
        public static bool CNOV_HasErrorResetINS(CNOVString* p) => Bit(p, 16);
        public static bool CNOV_HasErrorIMUCommunication(CNOVString* p) => Bit(p, 17);
        public static bool CNOV_HasErrorAlmanac(CNOVString* p) => Bit(p, 18);
        public static bool CNOV_HasErrorPosition(CNOVString* p) => Bit(p, 19);
        public static bool CNOV_HasErrorPositionFIX(CNOVString* p) => Bit(p, 20);
        public static bool CNOV_HasErrorClockSteering(CNOVString* p) => Bit(p, 21);
        public static bool CNOV_HasErrorClockModel(CNOVString* p) => Bit(p, 22);
        /// <summary>
        /// Bit 23 is the highest bit tested; bits 24 to 31 of the status word have no accessor
        /// here.
        /// </summary>
        public static bool CNOV_HasErrorOscillator(CNOVString* p) => Bit(p, 23);
    }
}
