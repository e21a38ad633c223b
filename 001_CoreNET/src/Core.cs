/*
 * Declares the enumerations, event delegate signatures and one per-satellite data struct of the
 * CoreNET namespace, with no logic of its own. Every enum except LogLevel takes implicit
 * numbering, so inserting or reordering a member shifts the integer value of each later one.
 */
namespace CoreNET
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Unknown is 0, so a zero-initialized field of this type reads as Unknown rather than NoFix.
    /// </summary>
    public enum GPSFixModes
    {
        Unknown,
        NoFix,
        Mode2D,
        Mode3D,
        Invalid
    }

    /// <summary>
    /// Values count from 0 in declaration order, running from NoFix at 0 to GPSUndefined at 10.
    /// </summary>
    public enum GPSQualities
    {
        NoFix,
        GPSFix,
        DGPSFix,
        PPSFix,
        RTKFixed,
        RTKFloat,
        Estimated,
        ManualMode,
        Simulation,
        WAAS,
        GPSUndefined
    }

    public enum GPSSelections
    {
        Automatic,
        Manual,
        Invalid
    }

    public enum GeoTypes
    {
        Geodetic,
        Mathematic
    }

    public enum FlowCtrl
    {
        None,
        Hardware,
        Software,
        Both
    }

    public enum NMEASources
    {
        User,
        Ascii,
        Atom,
        Unknown
    }

    public enum NMEATypes
    {
        Unknown,
        Nmea,
        Gga,
        Gll,
        Gsa,
        Gsv,
        Gst,
        Zda,
        Rmc,
        Hdt,
        Ptl,
        Evvozo,
        Nov,
        Undefined
    }

    public enum NOVType
    {
        Unknown,
        BestPos,
        InsPosVelo,
        InsStdDev,
    }

    public enum EDeviceSources
    {
        Offline,
        Port,
        File,
        Usb,
        Bluetooth,
        TcpIp,
        External,
        SendEcho,
        SimuFile
    }

    /// <summary>
    /// Implicit values run from Invalid at 0 to All at 6, so NMEA equals NmeaData (3) and NMEA2
    /// equals RawData (2); each alias compares equal to its counterpart, and the language does not
    /// fix which name ToString returns for 2 or 3.
    /// </summary>
    public enum EIpcGroups
    {
        Invalid,
        Status,
        RawData,
        NmeaData,
        RTCMData,
        Command,
        // The names GalleNia uses: All applies a mask to every group, NMEA and NMEA2 are the
        // sentence and raw-line groups under other names, BIN carries the binary logs
        // (IpcGrpBIN: NovAtel).
        All,
        NMEA = NmeaData,
        NMEA2 = RawData,
        /// <summary>
        /// All is 6, so BIN is 7; a member inserted directly after All would also get 7.
        /// </summary>
        BIN = All + 1
    }

    /// <summary>
    /// Starting at 1 gives Verbose 1, Debug 2 and Error 3, leaving default(LogLevel) as 0 with no
    /// named member.
    /// </summary>
    public enum LogLevel
    {
        Verbose = 1,
        Debug,
        Error
    }

    public enum SATSystems
    {
        Unknown,
        Gps,
        Glonass,
        Sbas,
        Galileo,
        Beidou,
        Qzss,
        Irnss,
    }

    public enum SATSubSystems
    {
        Unknown,
        Waas,
        Egnos,
        Msas,
        Qzss,
        Sdcm,
        Gagan
    }

    public delegate void DevBoardDetected(DeviceCommand cmd);

    public delegate void DevCommandGotAck(DeviceCommand cmd);

    public delegate void DevCommandGotNak(DeviceCommand cmd);

    public delegate void DevCommandSent(DeviceCommand cmd, uint sendError);

    public delegate void GGAReceivedEvent(GGAString gga);

    public delegate void GSAReceivedEvent(GSAString gsa);

    public delegate void GSTReceivedEvent(GSTString gst);

    public delegate void GSVCompleteEvent(GSVString gsv);

    public delegate void GSVReceivedEvent(GSVString gsv);

    /// <summary>
    /// A default instance is all zeros: prn 0, inUse false, system SATSystems.Unknown. Elevation is
    /// signed and so can go down to -128, while azimuth is an unsigned 16-bit value from 0 to
    /// 65535.
    /// </summary>
    public struct GSVSatData
    {
        public byte prn;
        public sbyte elevation;
        public ushort azimuth;
        public byte strength;
        public bool inUse;
        public SATSystems system;
        public sbyte talker1;
        public sbyte talker2;
    }

    public delegate void HDTReceivedEvent(HDTString hdt);

    public delegate void NMEADataMissing(uint secSince);

    public delegate void NMEAReceivedEvent(NMEAString nmea);

    public delegate void NMEAStatusBaudrates(uint read, uint send);

    public delegate void NMEAStatusClosed(EDeviceSources dev);

    public delegate void NMEAStatusOpened(EDeviceSources dev);

    public delegate void NMEAStringMissing(NMEATypes nmeaType, uint secSince);

    public delegate void NOVReceivedEvent(NOVString nov);

    public delegate void RMCReceivedEvent(RMCString rmc);

    public delegate void RawDataReceived(EDeviceSources dev, string data);

    /// <summary>
    /// MarshalAs U1 passes wasBinary as a one-byte bool when the delegate crosses to native code,
    /// not the four-byte default.
    /// </summary>
    public delegate void RawLineReceived(EDeviceSources dev, string data, [MarshalAs(UnmanagedType.U1)] bool wasBinary);

    public enum AccessMode
    {
        Read, 
        Write, 
        ReadAndWrite
    }
}
