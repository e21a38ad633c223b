/*
 * Stores the application's persistent settings as values at XPath-like node paths in an XML
 * document managed by SettingsBase, and exposes them as typed properties and per-terminal get/set
 * pairs. Each accessor builds a path from the constants below and delegates to the base class's
 * Get/Set helpers, passing a default value. Many getters then clamp or normalize what was stored.
 * Per-terminal values live under /settings/terminals/t{n}, and the type, mode and file setters
 * only write for indices 1 to 4. Load chooses the file path, falling back to
 * MainApp.AppSettingsXmlPath, before the base class reads it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;

using CoreNET;

namespace GalleNia
{
    //**********************************************************************
    public class AppSettings : SettingsBase
    {
        /// <summary>
        /// Paths starting with /settings are absolute. Constants that begin with a bare slash, such
        /// as /color, /input or /serial, are fragments that get appended to another path.
        /// </summary>
        private const string NODE_ROOT             = "/settings";

        // Bugfixing node and child definition.
        private const string NODE_BUGFIXING        = "/settings/bugfixing";
        private const string NODE_BUGFIX_LOG       = "/settings/bugfixing/logfile";

        // Command file path, log file (rawdata) path.
        private const string NODE_CMD_FILE         = "/settings/command-file";
        private const string NODE_LOG_FILE         = "/settings/rawdata-file";

        // Configuration node and child definition.
        private const string NODE_CONFIG           = "/settings/configuration";
        
        private const string NODE_LANGUAGE         = "/settings/configuration/language";

        private const string NODE_WINPOS           = "/settings/configuration/position";
        private const string NODE_POS_TOP          = "/settings/configuration/position/top";
        private const string NODE_POS_LEFT         = "/settings/configuration/position/left";
        private const string NODE_POS_FULL         = "/settings/configuration/position/full";

        private const string NODE_CFG_SEND_CMDS    = "/settings/configuration/send-commands";
        private const string NODE_CFG_SEND_CMDS_CRLF = "/settings/configuration/send-commands/crlf";

        // Configuration "terminal" node definition.
        private const string NODE_CFG_TERM         = "/settings/configuration/terminal";
        private const string NODE_CFG_TERM_GGA     = "/settings/configuration/terminal/gga";
        private const string NODE_CFG_TERM_GSA     = "/settings/configuration/terminal/gsa";
        private const string NODE_CFG_TERM_GST     = "/settings/configuration/terminal/gst";
        private const string NODE_CFG_TERM_RMC     = "/settings/configuration/terminal/rmc";
        private const string NODE_CFG_CMD_SEARCH   = "/settings/configuration/terminal/cmd-search";
        /// <summary>
        /// Appended to one of the four terminal message paths; for example NODE_CFG_TERM_GGA +
        /// NODE_CFG_COLOR gives /settings/configuration/terminal/gga/color.
        /// </summary>
        private const string NODE_CFG_COLOR        = "/color";

        private const string NODE_CFG_FUNC_KEYS    = "/settings/configuration/terminal/function-keys";
        /// <summary>
        /// Appended under a per-key node /F1 to /F6, which GetFunctionKey and SetFunctionKey build.
        /// </summary>
        private const string NODE_CFG_FUNC_KEY_DEF = "/key";
        private const string NODE_CFG_FUNC_KEY_CMD = "/command";

        // Terminal nodes and child definition.
        private const string NODE_TERMINALS        = "/settings/terminals";
        private const string NODE_SPLITTER         = "/settings/terminals/splitter";

        /// <summary>
        /// Fragments appended to a terminal node from GetTerminalNode; for example terminal 1's
        /// serial settings are at /settings/terminals/t1/input/serial.
        /// </summary>
        private const string NODE_PORT_IN          = "/input";
        private const string NODE_CON_TYPE         = "/connect-type";

        private const string NODE_SERIAL           = "/serial";
        private const string NODE_TCPIP            = "/tcpip";
        private const string NODE_SIMU             = "/simulation";
        private const string NODE_SIMU_PATH        = "/path";
        private const string NODE_SIMU_SPEED       = "/speed";
        private const string NODE_SIMU_REPLAY      = "/replay";

        private const string NODE_SHOW_GNSS        = "/show-gnss";
        private const string NODE_SHOW_NOVA        = "/show-novatel";
        private const string NODE_CMD_HIST         = "/command-history";

        /// <summary>
        /// Builds the per-terminal base path, so inx 3 yields /settings/terminals/t3. No range
        /// check is made here, so the getters accept any index.
        /// </summary>
        private string GetTerminalNode(byte inx)
        {
            return NODE_TERMINALS + "/t" + inx;
        }

        /// <summary>
        /// Line ending appended to sent commands; SendCmdCrLf stores it as the character 'c', 'l'
        /// or 'b'.
        /// </summary>
        public enum CmdCrLf { CrOnly, LfOnly, CrAndLf };

        /// <summary>
        /// Gets and sets the Language ID string.
        /// </summary>
        public string ActiveLanguage
        {
            get { return GetStringValue(NODE_LANGUAGE, string.Empty); }
            set { SetStringValue(NODE_LANGUAGE, value); }
        }

        /// <summary>
        /// Top-left corner of the main window. The setter truncates the double coordinates to int,
        /// and the getter clamps negative values to 0. A stored left of -8 is read back as 0, and
        /// missing nodes give (0, 0).
        /// </summary>
        public Point MainWindowPos
        {
            get { int x = GetIntValue(NODE_POS_LEFT, 0); 
                  int y = GetIntValue(NODE_POS_TOP, 0);
                  if (x < 0) x = 0;
                  if (y < 0) y = 0;
                  return new Point(x, y);
                }
            set { SetIntValue(NODE_POS_LEFT, (int)value.X);
                  SetIntValue(NODE_POS_TOP,  (int)value.Y);
                }
        }

        public System.Boolean MainWindowFull
        {
            // Defaults to true when the node is missing.
            get { return GetBooleanValue(NODE_POS_FULL, true); }
            set { SetBooleanValue(NODE_POS_FULL, value);}
        }

        public void ClearTerminals()
        {
            // Removes the whole terminals subtree at once, including every terminal's port modes,
            // display flags and command history.
            RemoveXmlNode(NODE_TERMINALS);
        }

        /// <summary>
        /// Splitter orientation as one character: 'V' vertical, 'H' horizontal, 'N' none. Both
        /// accessors accept either case and map anything else to 'N', so the value returned or
        /// written is one of these three upper-case letters.
        /// </summary>
        public char MainSplitter
        {
            get { char splitter = GetCharValue(NODE_SPLITTER, 'N');
                  if (splitter == 'v' || splitter == 'V') return 'V'; // vertical splitter
                  if (splitter == 'h' || splitter == 'H') return 'H'; // horizontal splitter
                  return 'N'; // no splitter
                }
            set { char splitter;
                  if (value == 'v' || value == 'V') splitter = 'V';
                  else if (value == 'h' || value == 'H') splitter = 'H';
                  else splitter = 'N';
                  SetCharValue(NODE_SPLITTER, splitter);
                }
        }

        /// <summary>
        /// Decodes the stored connection-type character: 'c' serial, 't' TCP/IP, 'f' file. A
        /// missing node yields the default 'o', which maps to Invalid like any other unknown
        /// character.
        /// </summary>
        public TerminalViewModel.ConnectType GetTerminalType(byte inx)
        {
            switch (GetCharValue(GetTerminalNode(inx) + NODE_CON_TYPE, 'o'))
            {
                case 'c' : return TerminalViewModel.ConnectType.Serial;
                case 't' : return TerminalViewModel.ConnectType.TcpIp;
                case 'f' : return TerminalViewModel.ConnectType.File;
                default  : break;
            }
            return TerminalViewModel.ConnectType.Invalid;
        }

        public void SetTerminalType(byte inx, TerminalViewModel.ConnectType tt)
        {
            // Indices outside 1 to 4 are ignored without error, the same rule the mode and file
            // setters use.
            if (inx > 0 && inx < 5)
            {
                char value;
                switch (tt)
                {
                    case TerminalViewModel.ConnectType.Serial : value = 'c'; break;
                    case TerminalViewModel.ConnectType.TcpIp  : value = 't'; break;
                    case TerminalViewModel.ConnectType.File   : value = 'f'; break;
                    default : value = 'o'; break; // = Invalid
                }
                SetCharValue(GetTerminalNode(inx) + NODE_CON_TYPE, value);
            }
        }

        /// <summary>
        /// Returns a default SerialMode when nothing is stored. Otherwise the string written by
        /// SetTerminalModeSerial via SerialMode.Serialize is passed to Deserialize.
        /// </summary>
        public SerialMode GetTerminalModeSerial(byte inx)
        {
            string serialString = GetStringValue(GetTerminalNode(inx) + NODE_PORT_IN + NODE_SERIAL, string.Empty);
            SerialMode smode = new SerialMode();
            if (serialString.Length > 0) smode.Deserialize(serialString);
            return smode;
        }

        public void SetTerminalModeSerial(byte inx, SerialMode mode)
        {
            if (inx > 0 && inx < 5)
                SetStringValue(GetTerminalNode(inx) + NODE_PORT_IN + NODE_SERIAL, mode.Serialize());
        }

        public TcpIpMode GetTerminalModeTcpIp(byte inx)
        {
            string tcpipString = GetStringValue(GetTerminalNode(inx) + NODE_PORT_IN + NODE_TCPIP, string.Empty);
            TcpIpMode tmode = new TcpIpMode();
            if (tcpipString.Length > 0)
                tmode.Deserialize(tcpipString);
            // A zero timeout is replaced by 1000, whether it was stored that way or left by an
            // empty string, so callers never receive a zero timeout.
            if (tmode.ConnectTimeout == 0)
                tmode.ConnectTimeout = 1000;
            return tmode;
        }

        public void SetTerminalModeTcpIp(byte inx, TcpIpMode mode)
        {
            if (inx > 0 && inx < 5)
                SetStringValue(GetTerminalNode(inx) + NODE_PORT_IN + NODE_TCPIP, mode.Serialize());
        }

        /// <summary>
        /// Reads a terminal's simulation settings. Speed and replay come back through out
        /// parameters, and the file path is the return value, empty when none is stored.
        /// </summary>
        public string GetTerminalModeFile(byte inx, out int speed, out bool replay)
        {
            string basePath = GetTerminalNode(inx) + NODE_PORT_IN + NODE_SIMU;
            speed = GetIntValue(basePath + NODE_SIMU_SPEED, 10);
            // Speed is kept within 1..100; a missing node or an out-of-range value such as 0 or
            // 250 gives 10.
            if (speed < 1 || speed > 100)
                speed = 10;
            replay = GetBooleanValue(basePath + NODE_SIMU_REPLAY, false);
            return GetStringValue(basePath + NODE_SIMU_PATH, string.Empty);
        }

        public void SetTerminalModeFile(byte inx, string path, int speed, bool replay)
        {
            if (inx > 0 && inx < 5)
            {
                string basePath = GetTerminalNode(inx) + NODE_PORT_IN + NODE_SIMU;
                // Same range rule as the getter, so a speed of 0 is written as 10.
                int baseSpeed = (speed >= 1 && speed <= 100) ? speed : 10;
                SetIntValue(basePath + NODE_SIMU_SPEED, baseSpeed);
                SetBooleanValue(basePath + NODE_SIMU_REPLAY, replay);
                // A null path leaves any previously stored path unchanged, while speed and replay
                // are still written.
                if (path != null)
                    SetStringValue(basePath + NODE_SIMU_PATH, path);
            }
        }

        public bool GetTerminalShowGNSS(byte inx)
        {
             // Both display flags default to false. Unlike the mode setters, they are read and
             // written for any index.
             return GetBooleanValue(GetTerminalNode(inx) + NODE_SHOW_GNSS, false);
        }

        public void SetTerminalShowGNSS(byte inx, bool value)
        {
            SetBooleanValue(GetTerminalNode(inx) + NODE_SHOW_GNSS, value);
        }

        public bool GetTerminalShowNovAtel(byte inx)
        {
             return GetBooleanValue(GetTerminalNode(inx) + NODE_SHOW_NOVA, false);
        }

        public void SetTerminalShowNovAtel(byte inx, bool value)
        {
            SetBooleanValue(GetTerminalNode(inx) + NODE_SHOW_NOVA, value);
        }

        /// <summary>
        /// Gets and sets if trace log logging is on or off. 
        /// </summary>
        public bool TraceLog
        {
            get { return GetBooleanValue(NODE_BUGFIX_LOG, false); }
            set { SetBooleanValue(NODE_BUGFIX_LOG, value); }
        }

        public CmdCrLf SendCmdCrLf
        {
            // A missing node defaults to 'b', and any character other than 'l' or 'c' is also
            // treated as CR plus LF.
            get { char ch = GetCharValue(NODE_CFG_SEND_CMDS_CRLF, 'b'); // b = both
                  if (ch == 'l') return CmdCrLf.LfOnly;
                  if (ch == 'c') return CmdCrLf.CrOnly;
                  return CmdCrLf.CrAndLf;
                }
            set { if (value == CmdCrLf.CrOnly) // CR only
                    SetCharValue(NODE_CFG_SEND_CMDS_CRLF, 'c');
                  else if (value == CmdCrLf.LfOnly) // LF only
                    SetCharValue(NODE_CFG_SEND_CMDS_CRLF, 'l');
                  else // CR and LF
                    SetCharValue(NODE_CFG_SEND_CMDS_CRLF, 'b');
                }
        }

        public bool CmdSearchOn
        {
            // Defaults to true when the node is missing.
            get { return GetBooleanValue(NODE_CFG_CMD_SEARCH, true); }
            set { SetBooleanValue(NODE_CFG_CMD_SEARCH, value); }
        }

        /// <summary>
        /// The four colour properties store free-form strings per message type (gga, gsa, gst, rmc)
        /// and return an empty string when none is stored.
        /// </summary>
        public string GGAColor
        {
            get { return GetStringValue(NODE_CFG_TERM_GGA + NODE_CFG_COLOR, string.Empty); }
            set { SetStringValue(NODE_CFG_TERM_GGA + NODE_CFG_COLOR, value); }
        }

        public string GSAColor
        {
            get { return GetStringValue(NODE_CFG_TERM_GSA + NODE_CFG_COLOR, string.Empty); }
            set { SetStringValue(NODE_CFG_TERM_GSA + NODE_CFG_COLOR, value); }
        }

        public string GSTColor
        {
            get { return GetStringValue(NODE_CFG_TERM_GST + NODE_CFG_COLOR, string.Empty); }
            set { SetStringValue(NODE_CFG_TERM_GST + NODE_CFG_COLOR, value); }
        }

        public string RMCColor
        {
            get { return GetStringValue(NODE_CFG_TERM_RMC + NODE_CFG_COLOR, string.Empty); }
            set { SetStringValue(NODE_CFG_TERM_RMC + NODE_CFG_COLOR, value); }
        }

        /// <summary>
        /// Reads a F1 to F6 function key pair from the configuration settings.
        /// </summary>
        /// <param name="inx">Index 0 = F1 to 5 = F6</param>
        /// <param name="funcKey">Receives the string of the function key</param>
        /// <returns>The command string to send or null in case of an invalid key.</returns>
        public string GetFunctionKey(byte inx, out string funcKey)
        {
            funcKey = null;
            // inx 0 maps to /settings/configuration/terminal/function-keys/F1, and inx 5 to
            // .../F6.
            string basepath = NODE_CFG_FUNC_KEYS + string.Format("/F{0}", inx+1);
            string funcCmd = GetStringValue(basepath + NODE_CFG_FUNC_KEY_CMD, null);
            // The key is only read when a command is stored. So a null result always comes with a
            // null funcKey, and a non-null result always comes with a key.
            if (funcCmd != null) 
                funcKey = GetStringValue(basepath + NODE_CFG_FUNC_KEY_DEF, null);

            return ((funcKey != null) ? funcCmd : null);
        }

        /// <summary>
        /// Writes a F1 to F6 function key pair into the configuration settings.
        /// </summary>
        /// <param name="inx">Index 0 = F1 to 5 = F6</param>
        /// <param name="funcKey">String of function key (may contain separator '+')</param>
        /// <param name="funcCmd">String of command to send</param>
        public void SetFunctionKey(byte inx, string funcKey, string funcCmd)
        {
            // Indices 6 and above are ignored. Key and command are written together, so
            // GetFunctionKey finds a complete pair.
            if (inx >= 0 && inx < 6)
            {
                string basepath = NODE_CFG_FUNC_KEYS + string.Format("/F{0}", inx+1);
                SetStringValue(basepath + NODE_CFG_FUNC_KEY_DEF, funcKey);
                SetStringValue(basepath + NODE_CFG_FUNC_KEY_CMD, funcCmd);
            }
        }

        /// <summary>
        /// Returns the trimmed inner text of each child of the terminal's command-history node, in
        /// document order. A missing or childless node gives a new empty list rather than null.
        /// </summary>
        public IList<string> GetCommandHistory(byte inx)
        {
            XmlNode xmlHistNode = GetXmlNode(GetTerminalNode(inx) + NODE_CMD_HIST);
            if (xmlHistNode != null && xmlHistNode.HasChildNodes)
            {
                List<string> cmdList = new List<string>(xmlHistNode.ChildNodes.Count);
                foreach (XmlNode cmdNode in xmlHistNode.ChildNodes)
                {
                    cmdList.Add(cmdNode.InnerText.Trim());
                }
                return cmdList;
            }
            return new List<string>(); // empty list
        }

        public void SetCommandHistory(byte inx, IList<string> list)
        {
            string node = GetTerminalNode(inx) + NODE_CMD_HIST;
            // The old history is removed first, so entries beyond the new list's length do not
            // survive. A fresh node is then created for the new entries.
            RemoveXmlNode(node);
            XmlNode xmlHistNode = GetNewXmlNode(node);
            // If the node cannot be created, nothing is written and the history stays removed.
            if (xmlHistNode != null)
            {
                int i = 0;
                foreach (string cmd in list)
                {
                    // Entries are named Cmd1, Cmd2, ... in list order; the pre-increment makes the
                    // first name Cmd1 rather than Cmd0.
                    SetStringValue(string.Format("{0}/Cmd{1}", node, ++i), cmd);
                }
            }
        }

        public string CommandFile
        {
            get { return GetStringValue(NODE_CMD_FILE, string.Empty); }
            set { SetStringValue(NODE_CMD_FILE, value); }
        }

        public string LogFile
        {
            get { return GetStringValue(NODE_LOG_FILE, string.Empty); }
            set { SetStringValue(NODE_LOG_FILE, value); }
        }

        /// <summary>
        /// A null or empty path selects the default settings file at MainApp.AppSettingsXmlPath.
        /// The base load's result is returned unchanged.
        /// </summary>
        public override bool Load(string configPath, bool showErrMsg)
        {
            string path = configPath;
            if (string.IsNullOrEmpty(path))
                path = MainApp.AppSettingsXmlPath;
            
            return base.Load(path, showErrMsg);
        }
    }
}
