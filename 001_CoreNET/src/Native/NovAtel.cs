using System;

namespace NativeBindings
{
    /// <summary>
    /// One NovAtel OEM binary log (BESTPOS, INSPVA or INSSTDEV); each field is filled by the logs
    /// that carry it and stays 0 otherwise.
    /// </summary>
    public struct CNOVString
    {
        public enum NOVTYPE { NOV_BESTPOS, NOV_INSPVA, NOV_INSSTDEV }

        public CNMEAString nmea;
        public NOVTYPE novType;
        public uint receiverStatus;
        public CCoordGeo position;
        public double veloNorth;
        public double veloEast;
        public double veloUp;
        public double roll;
        public double pitch;
        public double azimuth;
        public float devLat;
        public float devLon;
        public float devAlt;
        public float devVeloNorth;
        public float devVeloEast;
        public float devVeloUp;
        public float devRoll;
        public float devPitch;
        public float devAzimuth;
        public uint extState;
        public ushort posUpdateTime;
    }

    public static unsafe partial class valrarixMsgInLayer
    {
        public static CNOVString* NOVString_Parse(byte* frame, int length)
        {
            throw new NotImplementedException();
        }

        public static CCoordGeo* CNOV_GetPosition(CNOVString* p) => &p->position;
        public static double CNOV_GetVeloNorth(CNOVString* p) => p->veloNorth;
        public static double CNOV_GetVeloEast(CNOVString* p) => p->veloEast;
        public static double CNOV_GetVeloUp(CNOVString* p) => p->veloUp;
        public static double CNOV_GetRoll(CNOVString* p) => p->roll;
        public static double CNOV_GetPitch(CNOVString* p) => p->pitch;
        public static double CNOV_GetAzimuth(CNOVString* p) => p->azimuth;

        public static double CNOV_GetSpeed(CNOVString* p, bool xy)
        {
            throw new NotImplementedException();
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
        public static bool CNOV_HasErrorOscillator(CNOVString* p) => Bit(p, 23);
    }
}
