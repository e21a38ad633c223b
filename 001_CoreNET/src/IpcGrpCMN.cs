namespace CoreNET
{
    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpCMN ***
    // *** automatically generated v2.0.40.15 ***
    public class IpcGrpCMN
    {
        // SUB_* definitions
        public const uint SUB_GRP_NONE          = 0u;
        /// <summary>
        /// All 32 bits set. This subscribes to every flag of any group, including bits not yet
        /// defined.
        /// </summary>
        public const uint SUB_GRP_ALL           = 0xFFFFFFFFu;

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpStatus ***
    // *** automatically generated v2.0.40.15 ***
    public class IpcGrpSTATUS
    {
        // SUB_* definitions
        public const uint SUB_STATUS_INPUT_OPENED   = 1u;
        /// <summary>
        /// Each flag is a distinct power of two so that several can be combined with bitwise OR.
        /// For example, OPENED | FAILED = 5. New flags must use the next unused bit, 512.
        /// </summary>
        public const uint SUB_STATUS_INPUT_CLOSED   = 2u;
        public const uint SUB_STATUS_INPUT_FAILED   = 4u;
        /// <summary>
        /// The bit values repeat from group to group. A mask only has meaning together with the
        /// group it is sent for.
        /// </summary>
        public const uint SUB_STATUS_NTRIP_OPENED   = 8u;
        public const uint SUB_STATUS_NTRIP_CLOSED   = 16u;
        public const uint SUB_STATUS_NTRIP_FAILED   = 32u;
        public const uint SUB_STATUS_RTCM_REFSYS    = 64u;
        public const uint SUB_STATUS_DATA_MISSING   = 128u;
        public const uint SUB_STATUS_BAUDRATES      = 256u;

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpRAW ***
    // *** automatically generated v2.0.40.15 ***
    public class IpcGrpRAW
    {
        // SUB_* definitions
        public const uint SUB_RAW_PORT          = 1u;
        /// <summary>
        /// Source flags combine by OR. For example, PORT | TCPIP = 17 subscribes to both.
        /// </summary>
        public const uint SUB_RAW_FILE          = 2u;
        public const uint SUB_RAW_USB           = 4u;
        public const uint SUB_RAW_BLUETOOTH     = 8u;
        public const uint SUB_RAW_TCPIP         = 16u;
        public const uint SUB_RAW_EXTERNAL      = 32u;
        /// <summary>
        /// Bits 64 and 128 select options rather than an input source, but they share the same
        /// mask.
        /// </summary>
        public const uint SUB_RAW_SEND_ECHO     = 64u;
        public const uint SUB_RAW_FORMATTED     = 128u;

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpNMEA ***
    // *** automatically generated v2.0.40.18 ***
    public class IpcGrpNMEA
    {
        // SUB_* definitions
        public const uint SUB_NMEA_NMEA         = 1u;
        /// <summary>
        /// The next free bit in this group is 2048. A value that is not a power of two would
        /// overlap existing flags.
        /// </summary>
        public const uint SUB_NMEA_GGA          = 2u;
        public const uint SUB_NMEA_GLL          = 4u;
        public const uint SUB_NMEA_GSA          = 8u;
        public const uint SUB_NMEA_GSV          = 16u;
        /// <summary>
        /// This is a separate bit from SUB_NMEA_GSV, so subscribing to one does not imply the
        /// other.
        /// </summary>
        public const uint SUB_NMEA_GSV_CYCLE    = 32u;
        public const uint SUB_NMEA_GST          = 64u;
        public const uint SUB_NMEA_ZDA          = 128u;
        public const uint SUB_NMEA_RMC          = 256u;
        public const uint SUB_NMEA_HDT          = 512u;
        public const uint SUB_NMEA_PTL          = 1024u;
    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpRTCM ***
    // *** automatically generated v2.0.40.15 ***
    public class IpcGrpRTCM
    {
        // SUB_* definitions
        public const uint SUB_RTCM_RAW_DATA     = 1u;

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpBIN ***
    public class IpcGrpBIN
    {
        // SUB_* definitions: the parse-mode bit of the binary format
        public const uint SUB_BIN_NOVATEL       = 2u;
    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<

    // **************************************************
    // *** NATIVE SUB Group:  CIpcGrpCommand ***
    // *** automatically generated v2.0.40.15 ***
    public class IpcGrpCommand
    {
        // SUB_* definitions
        public const uint SUB_CMD_SENT          = 1u;
        /// <summary>
        /// ACK and NAK are separate bits, so a mask can request either one or both, e.g. ACK | NAK
        /// = 6.
        /// </summary>
        public const uint SUB_CMD_ACK           = 2u;
        public const uint SUB_CMD_NAK           = 4u;
        public const uint SUB_CMD_BOARD_DETECTED= 8u;

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<
}
