/*
 * Supplies the choice lists and string-to-value conversions for serial and TCP/IP port settings;
 * each parser returns a fixed default when the text cannot be used. PortInfo pairs a port name
 * with a description and compares by name.
 */
using System.IO.Ports;
using System.Management;

namespace GalleNia
{
    public class PortInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Two objects are equal only when both names are non-null and identical. An object with a
        /// null Name equals nothing, not even itself.
        /// </summary>
        public override bool Equals(object rhs) // comparison by serial port name
        {
            PortInfo other = rhs as PortInfo;
            return ((other != null) && (Name != null) && (other.Name == Name));
        }

        public override int GetHashCode()
        {
            // Hashing the name keeps equal objects' hashes equal. Without a name, the object's
            // default hash is used.
            if (Name != null)
                return Name.GetHashCode();
            return base.GetHashCode();
        }
    }

    //*****************************************************************
    internal class PortHelper
    {
        public static string[] GetBaudList()
        {
            return new string[] { "9600", "115200", "", "4800",
                                  "9600", "19200", "38400", "57600", 
                                  "115200", "230400", "460800", "921600" };
        }

        public static string[] GetDataBitsList()
        {
            return new string[] { "7", "8" };
        }

        public static string[] GetStopBitsList()
        {
            int i = 0;
            string[] stopBitsList = new string[4];
            // Copies at most the first four StopBits names, in the order Enum.GetNames returns
            // them, which is sorted by underlying value.
            string[] stopBits = System.Enum.GetNames(typeof(StopBits));
            foreach (string stopb in stopBits)
            {
                if (i < 4) stopBitsList[i++] = stopb;
            }
            return stopBitsList;
        }

        public static string[] GetParityList()
        {
            int i = 0;
            string[] parityList = new string[5];
            // Same as the stop-bits list, but with room for the first five Parity names.
            string[] parityArr = System.Enum.GetNames(typeof(Parity));
            foreach (string parity in parityArr)
            {
                if (i < 5) parityList[i++] = parity;
            }
            return parityList;
        }

        public static uint GetBaudRate(string value)
        {
            uint iVal;
            // Any text that does not parse as an unsigned integer, including empty or null, gives
            // 9600.
            if (!uint.TryParse(value, out iVal))
            {
                return 9600;
            }
            return iVal;
        }

        public static byte GetDataBits(string value)
        {
            byte iVal;
            if (byte.TryParse(value, out iVal))
            {
                // A parsed value other than 7 or 8, such as 9, also falls back to 8.
                if (7 == iVal || 8 == iVal) // only 7 or 8 bits
                    return iVal;
            }
            return 8;
        }

        public static StopBits GetStopBits(string value)
        {
            StopBits enVal;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings; anything else
            // yields StopBits.One, just as GetParity yields Parity.None.
            if (!System.Enum.TryParse(value, out enVal)) enVal = StopBits.One;
            return enVal;
        }

        public static Parity GetParity(string value)
        {
            Parity enVal;
            if (!System.Enum.TryParse(value, out enVal)) enVal = Parity.None;
            return enVal;
        }

        public static ushort GetTcpPort(string value)
        {
            ushort port;
            // Non-numeric text, or a value that does not fit in 0..65535 such as 70000, returns 0.
            if (!ushort.TryParse(value, out port))
            {
                return 0;
            }
            return port;
        }

    }
}
