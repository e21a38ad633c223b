/*
 * Drives one terminal pane that shows a receiver's raw output and decoded GNSS values. The
 * constructor starts a local IPC server and client on a port derived from the terminal number.
 * Connect tells the server to read from a serial port, TCP/IP or a simulation file, and the
 * client's events deliver raw lines and parsed sentences. Raw lines from any thread are buffered
 * under m_SyncLockRaw, and a 100 ms DispatcherTimer renders them into the view's FlowDocument on
 * the UI thread. Parsed-sentence events are posted to the UI thread and turned into bound string
 * and bool properties. Expected order: constructor, OnViewLoaded (supplies the document and
 * restores settings), user commands, then Close.
 */
using CoreNET;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;

namespace GalleNia
{
    /// <summary>
    /// Bound values are kept by name through AddValueProperty and AddStatusProperty and read back
    /// with Get/Set calls. Most GNSS and NOV fields are written with the Silent setters.
    /// NotifyDirtyProperties is called on every unpaused timer tick and in ResetGnssStatus.
    /// </summary>
    public class TerminalViewModel : BaseModel
    {
        /// <summary>
        /// internal classes
        /// </summary>
        public class RawLine
        {
            /// <summary>
            /// Text of one line, either as delivered by the client's raw-line event or as echoed
            /// locally by SendCommand or OnIpcDevCommandSent.
            /// </summary>
            public string Value { get; set; }
            /// <summary>
            /// Set when the client flags the line as coming from binary data. AddRawLine then
            /// renders it gray and italic and skips keyword coloring.
            /// </summary>
            public bool Binary { get; set; }
            public RawLine(string value, bool binary)
            {
                Value = value;
                Binary = binary;
            }
        }

        /// <summary>
        /// types
        /// </summary>
        public enum ConnectType
        {
            /// <summary>
            /// Invalid is the starting type and the stored type of an unconfigured terminal. In
            /// that case LoadTerminalMode opens the port dialog, and Connect has no case for it.
            /// </summary>
            Invalid, // not connected
            Serial,  // port
            TcpIp,   // net
            File     // simu
        }

        /// <summary>
        /// constants
        /// </summary>
        private readonly string[] NMEA_CRLF = new string[] { "\r\n" };
        /// <summary>
        /// Brushes shared by every line rendered in this terminal: COL_BIN for binary lines,
        /// COL_CMD for echoed commands.
        /// </summary>
        private readonly SolidColorBrush COL_BIN = Brushes.Gray;
        private readonly SolidColorBrush COL_CMD = Brushes.DarkViolet;
        /// <summary>
        /// Returned by every RcvError getter while m_NovIsValid is false, so bound three-state
        /// checkboxes show null instead of a stale true or false.
        /// </summary>
        private readonly bool? CHK_NULL = null; // make it visible to Bindings


        /// <summary>
        /// members
        /// </summary>
        private FlowDocument m_TermDoc;
        /// <summary>
        /// While true, incoming lines go to m_RawCopy instead of the render queue and the timer is
        /// stopped. The constructor sets it to true and then toggles it, so a new terminal starts
        /// unpaused.
        /// </summary>
        private bool m_PauseData;
        /// <summary>
        /// Bounded in UpdateRawLine: beyond 6000 entries the oldest 2000 are dropped.
        /// </summary>
        private List<RawLine> m_RawCopy; // copy while paused
        /// <summary>
        /// Lines waiting for the next timer tick. Receive threads fill it and the UI thread drains
        /// it, and every access takes m_SyncLockRaw.
        /// </summary>
        private Queue<RawLine> m_RawData;
        /// <summary>
        /// Running total of characters rendered into the document. AddRawLine raises it and
        /// AddToDocument lowers it when it removes paragraphs, using each paragraph's Tag as that
        /// paragraph's share.
        /// </summary>
        private int m_RawCount;
        /// <summary>
        /// Guards m_RawCopy, m_RawData and the clear in DoClearTerminal against the receive threads
        /// that call UpdateRawLine.
        /// </summary>
        private readonly object m_SyncLockRaw = new object();
        /// <summary>
        /// Selects whether the LogFile command stops the current log or opens the dialog to start
        /// one. LoggingText reads it for its fallback text.
        /// </summary>
        private bool m_IsRawLogging;
        private IpcNMEAServer m_NmeaServer;
        private IpcNMEAClient m_NmeaClient;
        /// <summary>
        /// Last receiver status word seen. OnNOVReceived compares against it so the status bits are
        /// rewritten only when the word changes.
        /// </summary>
        private uint m_NovAtelStatus;
        /// <summary>
        /// Gates ReceiverStatus and every RcvError getter. Set on the first NOV message and cleared
        /// on NOV timeout, connection close or a full GNSS reset.
        /// </summary>
        private bool m_NovIsValid;
        /// <summary>
        /// Raises Tick on the dispatcher thread, which is the only path into RefreshDocUI and so
        /// the only writer of the FlowDocument.
        /// </summary>
        DispatcherTimer m_UpdateTimer;
        /// <summary>
        /// Backing field for SimuReadTicks. It starts at 0, so the constructor's assignment of 10
        /// goes through the setter.
        /// </summary>
        private int m_SimuReadTicks;


        /// <summary>
        /// initialize instance
        /// </summary>
        /// <param name="termNr">#1 .. #2</param>
        public TerminalViewModel(byte termNr)
        {
            // Property registration must come first: the setters called later in this constructor,
            // such as IsAddTerminalVisible and the title images, write into these named entries.
            TraceLog.LogDebug("Create terminal: " + termNr);
            TerminalView = null;
            TerminalNr = termNr;
            LastCommands = new ObservableCollection<string>();

            m_TermDoc = null;
            var appModel = MainApp.AppModel;
            Localizer = appModel.Localizer;

            // init values

            AddValueProperty("PlayPauseText", string.Empty);
            AddValueProperty("PlayPauseImage", string.Empty);
            AddValueProperty("ConnectedImage", string.Empty);
            AddValueProperty("AddTerminalImage", string.Empty);
            AddValueProperty("CloseTerminalImage", string.Empty);
            AddValueProperty("ToggleTitleSizeText", string.Empty);

            // Text of the command combo box. SendCommand takes its value from here, and
            // LoadLastCommands preselects the newest history entry into it.
            AddValueProperty("SelectedDevCmd", string.Empty);

            // The GNSS fields start empty. InitGnssStatus below replaces them with whatever
            // NMEAHelper returns for missing data.
            AddValueProperty("UsedSatCount", string.Empty);
            AddValueProperty("GPSQuality", string.Empty);
            AddValueProperty("DGPSAge", string.Empty);
            AddValueProperty("PositionLatitude", string.Empty);
            AddValueProperty("PositionLongitude", string.Empty);
            AddValueProperty("PositionAltitude", string.Empty);
            AddValueProperty("AccuracyPos", string.Empty);
            AddValueProperty("AccuracyAlt", string.Empty);
            AddValueProperty("PDOP", string.Empty);
            AddValueProperty("Heading", string.Empty);
            AddValueProperty("Speed", string.Empty);

            AddValueProperty("PortBaudrateRead", string.Empty);
            AddValueProperty("PortBaudrateSend", string.Empty);
            // Initial header texts. RefreshTitleImages and RefreshPortData overwrite them once the
            // title size and port type are known.
            AddValueProperty("PortNameFontSize", "12");
            AddValueProperty("PortName", "COM");
            AddValueProperty("PortMode", "9600");
            AddValueProperty("TermFontSize", "11");
            AddValueProperty("ReadSpeedTick", "0");

            AddValueProperty("VeloNorth", string.Empty);
            AddValueProperty("DevVeloNorth", string.Empty);
            AddValueProperty("VeloEast", string.Empty);
            AddValueProperty("DevVeloEast", string.Empty);
            AddValueProperty("VeloUp", string.Empty);
            AddValueProperty("DevVeloUp", string.Empty);
            AddValueProperty("Roll", string.Empty);
            AddValueProperty("DevRoll", string.Empty);
            AddValueProperty("Pitch", string.Empty);
            AddValueProperty("DevPitch", string.Empty);
            AddValueProperty("Azimuth", string.Empty);
            AddValueProperty("DevAzimuth", string.Empty);

            // Registered flags, some of which are toggled at once through their property setters
            // so that the matching Visibility events fire.
            AddStatusProperty("IsFwdPortVisible", false);
            AddStatusProperty("IsAddTermVisible", false);
            AddStatusProperty("IsNovDataHidden", true);
            AddStatusProperty("IsGNSSInfoHidden", true);
            AddStatusProperty("IsNovAtelInfoHidden", true);
            AddStatusProperty("IsSendCmdEnabled", false);
            AddStatusProperty("IsCmdSearchOn", true);
            AddStatusProperty("AddSendCmdCRC", false);
            AddStatusProperty("IsAdvertsShown", false);

            // Starts as NMEAHelper's invalid marker. The getter also returns that marker whenever
            // m_NovIsValid is false.
            AddValueProperty("ReceiverStatus", NMEAHelper.INV_STRING);
            AddStatusProperty("ParseNovAtelBin", false);
            // value is validated before presenting in bound field

            AddStatusProperty("RcvErrorStatus", false);
            // Stored as plain bools. The public RcvError getters expose them as bool? and report
            // null until a NOV message has been processed.
            AddStatusProperty("RcvErrorTemperature", false);
            AddStatusProperty("RcvErrorVoltage", false);
            AddStatusProperty("RcvErrorAntennaPower", false);
            AddStatusProperty("RcvErrorLNA", false);
            AddStatusProperty("RcvErrorDisconnected", false);
            AddStatusProperty("RcvErrorShortCircuit", false);
            AddStatusProperty("RcvErrorOverloadCPU", false);
            AddStatusProperty("RcvErrorCOMOverrun", false);
            AddStatusProperty("RcvErrorLinkOverrun", false);
            AddStatusProperty("RcvErrorInputOverrun", false);
            AddStatusProperty("RcvErrorAuxOverrun", false);
            AddStatusProperty("RcvErrorOutOfRangeAGC", false);
            AddStatusProperty("RcvErrorJammerDetected", false);
            AddStatusProperty("RcvErrorResetINS", false);
            AddStatusProperty("RcvErrorIMUCommunication", false);
            AddStatusProperty("RcvErrorAlmanac", false);
            AddStatusProperty("RcvErrorPosition", false);
            AddStatusProperty("RcvErrorPositionFIX", false);
            AddStatusProperty("RcvErrorClockSteering", false);
            AddStatusProperty("RcvErrorClockModel", false);
            AddStatusProperty("RcvErrorOscillator", false);

            // At creation only terminals 1 and 2 show the add-terminal button. Reset can change
            // this later when terminals are renumbered.
            if (1 == termNr || 2 == termNr)
                IsAddTerminalVisible = true;

            // init timer

            m_UpdateTimer = new DispatcherTimer();
            // 100 ms ticks with at most 500 lines rendered per tick let the display absorb up to
            // 5000 lines per second before m_RawData starts to grow.
            m_UpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            m_UpdateTimer.Tick += OnRefreshTimer;
            m_UpdateTimer.Start();

            // init data

            m_NovAtelStatus = 0;
            m_NovIsValid = false;
            // Both capacities are only initial sizes. UpdateRawLine bounds m_RawCopy, while
            // m_RawData shrinks only as RefreshDocUI dequeues.
            m_RawCopy = new List<RawLine>(1024);
            m_RawData = new Queue<RawLine>(4096);
            m_RawCount = 0;
            m_IsRawLogging = false;

            // IsConnected stays false until the client reports an open connection through
            // OnNMEAStatusOpened.
            TerminalType = ConnectType.Invalid;
            IsConnected = false;
            SerialMode = new SerialMode();
            TcpIpMode = new TcpIpMode();
            SimuFilePath = string.Empty;
            // Goes through the setter, whose ReconnectSimu call does nothing while IsConnected is
            // false. CalcSimuReadCount maps 10 to 200.
            SimuReadTicks = 10;
            SimuFileReplay = false;

            // Set to true so the following toggle ends in the running state. That sets the Pause
            // text and image, enables sending only if connected, and leaves the already started
            // timer running. The toggle reads m_UpdateTimer and m_RawCopy, so it must stay after
            // both are created.
            m_PauseData = true;
            DoTogglePause(null);    // never scroll first

            // Starts with the large header. RefreshTitleImages picks the _24 images and font size
            // 16 from this flag.
            HasBigTitle = true;
            RefreshTitleImages();

            // Must follow the property registration, because it writes every GNSS display field.
            InitGnssStatus();

            // init command objects
            AddTerminal = new RelayCmd(DoAddTerminal);
            CloseTerminal = new RelayCmd(DoCloseTerminal);
            TogglePause = new RelayCmd(DoTogglePause);
            ToggleConnect = new RelayCmd(DoToggleConnect);
            ConfigurePort = new RelayCmd(DoConfigurePort);
            ShowGNSSInfo = new RelayCmd(DoShowGNSSInfo);
            ShowNovAtel = new RelayCmd(DoShowNovAtel);
            ToggleTitleSize = new RelayCmd(DoToggleTitleSize);
            SetTermFontSize = new RelayCmd(DoSetTermFontSize);
            ClearTerminal = new RelayCmd(DoClearTerminal);
            SendDevCmd = new RelayCmd(DoSendDevCmd);
            SendCmdFile = new RelayCmd(DoSendCmdFile);
            LogFile = new RelayCmd(DoLogFile);

            // start server & client
            ushort portNr = (ushort)(3125 + termNr);

            // The server port is 3125 plus the terminal number, for example 3126 for terminal 1.
            // The loop below moves to the next port while StartServer returns false, and the
            // client then connects to localhost on the last port tried.
            m_NmeaServer = new IpcNMEAServer();
            // a renumbered terminal keeps its port: a new one takes the next free port
            while (!m_NmeaServer.StartServer(portNr) && portNr < ushort.MaxValue)
                portNr++;
            m_NmeaClient = new IpcNMEAClient();
            m_NmeaClient.StartClient("localhost", portNr);
            // None of these handlers touches UI objects directly. They either post to
            // MainApp.Current or, for raw lines and send errors, go through UpdateRawLine under
            // m_SyncLockRaw.
            m_NmeaClient.OnNMEAStatusOpened += OnIpcNMEAStatusOpened;
            m_NmeaClient.OnNMEAStatusClosed += OnIpcNMEAStatusClosed;
            m_NmeaClient.OnNMEADataMissing += OnIpcNMEADataMissing;
            m_NmeaClient.OnNMEAStringMissing += OnIpcNMEAStringMissing;
            m_NmeaClient.OnNMEAStatusBaudrates += OnIpcNMEAStatusBaudrates;
            m_NmeaClient.OnRawLineReceived += OnIpcRawLineReceived;
            m_NmeaClient.OnGGAReceivedEvent += OnIpcGGAReceived;
            m_NmeaClient.OnGSTReceivedEvent += OnIpcGSTReceived;
            m_NmeaClient.OnGSAReceivedEvent += OnIpcGSAReceived;
            m_NmeaClient.OnHDTReceivedEvent += OnIpcHDTReceived;
            m_NmeaClient.OnRMCReceivedEvent += OnIpcRMCReceived;
            m_NmeaClient.OnNOVReceivedEvent += OnIpcNOVReceived;
            m_NmeaClient.OnDevCommandSent += OnIpcDevCommandSent;
        }

        /// <summary>
        /// dispose extern resources
        /// </summary>
        public override void Close()
        {
            // The timer is stopped before the IPC pair is shut down so no tick renders during
            // teardown. The client is stopped before the server, and the command history is saved
            // last.
            TraceLog.LogDebug("Close terminal: " + TerminalNr);

            // stop timer
            m_UpdateTimer.Stop();

            // close bridge
            m_NmeaClient.StopClient();
            m_NmeaServer.StopServer();

            // save history
            SaveLastCommands();
        }


        /// <summary>
        /// called on first loaded to configure UI elements
        /// </summary>
        public void OnViewLoaded(TerminalView termView)
        {
            // Until this runs, m_TermDoc is null, so UpdateRawLine keeps every line in m_RawCopy
            // and RefreshDocUI renders nothing.
            TraceLog.LogDebug("View loaded: " + TerminalNr);

            TerminalView = termView;
            // TerminalView and m_TermDoc are set together here, which is why AddToDocument can use
            // TerminalView without a null check.
            m_TermDoc = termView.FdvData.Document;
            // Runs after TerminalView is assigned, so the IsAdvertsShown setter can already resize
            // the advert in the view.
            OnRefreshLicenceInfo();

            // LoadLastCommands fills LastCommands and returns the settings object, reused here for
            // the search flag. A null return leaves IsCmdSearchOn at its default of true.
            var appSetts = LoadLastCommands();
            if (appSetts != null)
                IsCmdSearchOn = appSetts.CmdSearchOn;

            // notify all status changes
            m_NmeaClient.SetNotificiations(EIpcGroups.All, uint.MaxValue);

            // restore last port mode
            LoadTerminalMode();

            // provide all kind of input
            m_NmeaServer.FormatRawData(true);

            // awilächst nur für einzelne NMEA-Sätze notifizieren
            m_NmeaClient.SetNotificiations(EIpcGroups.NMEA, 128u);
            // Only the NMEA group is narrowed, to the mask 128. NMEA2 and BIN keep every bit set,
            // as the earlier All call set them.
            m_NmeaClient.SetNotificiations(EIpcGroups.NMEA2, uint.MaxValue);
            m_NmeaClient.SetNotificiations(EIpcGroups.BIN, uint.MaxValue);
        }

        /// <summary>
        /// Called from OnViewLoaded and whenever licence state may have changed. It re-raises
        /// AdvertsHidden, whose getter reads Licence.IsProMode on each call.
        /// </summary>
        public void OnRefreshLicenceInfo()
        {
            // refresh hidden texts
            FireChangedEvent("AdvertsHidden");
            // Ads are shown only when the licence check has run and the licence is not pro. The
            // setter also asks the view, if present, to resize the advert area.
            IsAdvertsShown = (MainApp.AppModel.IsLicenceChecked && !Licence.IsProMode);
        }

        /// <summary>
        /// There MUST be no other callers, because DocUI operations from arbitrary threads would crash
        /// </summary>
        private void OnRefreshTimer(object sender, EventArgs e)
        {
            // DispatcherTimer raises Tick on the dispatcher thread, which keeps every FlowDocument
            // change on the thread that owns the document.
            RefreshDocUI();
        }

        /// <summary>
        /// persist current settings
        /// </summary>
        public void SaveTerminalMode(AppSettings appSetts)
        {
            // Every entry is keyed by TerminalNr, so after Reset renumbers a terminal, its next
            // save goes under the new number.
            appSetts.SetTerminalType(TerminalNr, TerminalType);
            appSetts.SetTerminalModeSerial(TerminalNr, SerialMode);
            appSetts.SetTerminalModeTcpIp(TerminalNr, TcpIpMode);
            appSetts.SetTerminalModeFile(TerminalNr, SimuFilePath, SimuReadTicks, SimuFileReplay);

            // Stored as show flags, the inverse of the Hidden properties. LoadTerminalMode inverts
            // them back.
            appSetts.SetTerminalShowGNSS(TerminalNr, !IsGNSSInfoHidden);
            appSetts.SetTerminalShowNovAtel(TerminalNr, !IsNovAtelInfoHidden);
        }

        /// <summary>
        /// restore last used mode
        /// </summary>
        private void LoadTerminalMode()
        {
            // Without settings nothing is restored: the terminal keeps the Invalid type and the
            // constructor's defaults.
            var appSetts = MainApp.AppModel?.Settings;
            if (appSetts != null)
            {
                byte termNr = TerminalNr;
                TerminalType = appSetts.GetTerminalType(termNr);

                // An unconfigured terminal opens the port dialog instead. The panel flags and mode
                // objects below are then not loaded from settings.
                if (ConnectType.Invalid == TerminalType)
                {
                    // show connect dialog
                    DoConfigurePort(null);
                    return;
                }

                IsGNSSInfoHidden = !appSetts.GetTerminalShowGNSS(termNr);

                SerialMode = appSetts.GetTerminalModeSerial(termNr);
                TcpIpMode = appSetts.GetTerminalModeTcpIp(termNr);

                // Path, read ticks and replay flag are stored as one entry and come back through
                // the two out parameters.
                SimuFilePath = appSetts.GetTerminalModeFile(termNr,
                                    out int readCount, out bool replay);
                // Assigned through the setter. ReconnectSimu inside it acts only if a file source
                // is already connected.
                SimuReadTicks = readCount;
                SimuFileReplay = replay;

                // Showing the NOV panel also switches binary parsing on in the server.
                ShowNovAtelStatus(appSetts.GetTerminalShowNovAtel(termNr));

                // Restores configuration and header labels only. No reader is started here.
                RefreshPortData();
            }
        }

        public void Disconnect()
        {
            // Stops rendering along with the server's reader. IsConnected is not changed here;
            // OnNMEAStatusClosed clears it when the client reports the closure.
            TraceLog.LogDebug("Disconnect");
            m_UpdateTimer.Stop();
            m_NmeaServer.StopReader();
        }

        /// <summary>
        /// there should be no other callers
        /// </summary>
        /// <param name="type"></param>
        private void Connect(ConnectType type)
        {
            // A full Disconnect happens only when switching to a different source type. Restarting
            // the same type calls the server's Start method directly.
            if (TerminalType != type)
                Disconnect();

            TraceLog.LogDebug("Start reader: " + type);

            // The wait cursor covers the possibly slow reader start and is cleared afterwards.
            Mouse.OverrideCursor = Cursors.Wait;
            TerminalType = type;
            // Invalid has no case, so Connect(Invalid) starts no reader but still records the type
            // and restarts the timer.
            switch (type)
            {
            case ConnectType.Serial:
                m_NmeaServer.StartPortReader(SerialMode);
                break;
            case ConnectType.TcpIp:
                m_NmeaServer.StartTcpIpReader(TcpIpMode, true);
                break;
            case ConnectType.File:
                // The file reader takes the path, the replay flag and the read count derived from
                // SimuReadTicks.
                m_NmeaServer.StartFileReader(SimuFilePath, SimuFileReplay, CalcSimuReadCount());
                break;
            }

            Mouse.OverrideCursor = null;
            // Restarted here because Disconnect stops it. It keeps running even if the terminal is
            // paused when Connect is called.
            m_UpdateTimer.Start();
        }

        private void ReconnectSimu()
        {
            // Only a connected file source is restarted, so a new SimuReadTicks value takes effect
            // at once.
            if (IsConnected && ConnectType.File == TerminalType)
            {
                // Persists the new read ticks and replay flag before the restart. The path
                // argument is passed as null here.
                if (MainApp.AppModel?.Settings is AppSettings appSetts)
                    appSetts.SetTerminalModeFile(TerminalNr, null, SimuReadTicks, SimuFileReplay);

                Disconnect();
                Connect(ConnectType.File);
            }
        }

        private uint CalcSimuReadCount()
        {
            // Maps the speed setting to the file reader's count in increasingly coarse steps. Up
            // to 50 it is 20 per tick (10 gives 200, 50 gives 1000). From 51 to 59 it is 1000 plus
            // 100 per tick above 50 (55 gives 1500). From 60 to 69 it is 2000 plus 200 per step
            // (65 gives 3000), and from 70 to 79 it is 4000 plus 400 per step (75 gives 6000).
            // From 80 up it is 8000 plus 500 per step (90 gives 13000). Zero is raised to 1,
            // giving 20.
            uint rTick = Math.Max(1, (uint)SimuReadTicks);
            if (rTick <= 50)
                return rTick * 20;
            if (rTick < 60)
                return 1000 + (rTick - 50) * 100;
            if (rTick < 70)
                return 2000 + (rTick - 60) * 200;
            if (rTick < 80)
                return 4000 + (rTick - 70) * 400;
            return 8000 + (rTick - 80) * 500;
        }

        /// <summary>
        /// relevant target device port
        /// </summary>
        private void DoPortConnect(PortCfgModel cfgModel)
        {
            // A Disconnect action from the dialog skips everything below and only refreshes the
            // port labels.
            if (PortCfgModel.ConnectAction.Disconnect != cfgModel.Action)
            {
                // determine selected port
                ConnectType prgType = ConnectType.Invalid;
                // When several type flags are set, Serial wins over TcpIp, and TcpIp over File.
                // With none set the type stays Invalid.
                if (cfgModel.TypeSerial)
                    prgType = ConnectType.Serial;
                else if (cfgModel.TypeTcpIp)
                    prgType = ConnectType.TcpIp;
                else if (cfgModel.TypeFile)
                    prgType = ConnectType.File;

                // determine disconnect required
                bool reconnect = false;
                // Update with a live connection restarts a serial reader only when the baud rate
                // changes and always restarts a file reader. A live TCP/IP reader keeps running.
                if (PortCfgModel.ConnectAction.Update == cfgModel.Action)
                {
                    if (IsConnected)
                    {
                        if (ConnectType.Serial == TerminalType)
                        {
                            if (SerialMode.BaudRate != cfgModel.SerialMode.BaudRate)
                            {
                                Disconnect(); // otherwise exception is thrown
                                reconnect = true;
                            }
                        }
                        else if (ConnectType.File == TerminalType)
                        {
                            Disconnect(); // otherwise files are blocked
                            reconnect = true;
                        }
                    }
                    else
                    {
                        // Without a connection, Update only records the chosen type, so the next
                        // ToggleConnect uses it.
                        TerminalType = prgType;
                    }
                }

                // serial mode is allways needed if port is changed
                SerialMode = cfgModel.SerialMode;

                // Tcp/IP
                TcpIpMode = cfgModel.TcpIpMode;

                // Simulation
                SimuFilePath = cfgModel.SimuFilePath;
                SimuReadTicks = cfgModel.SimuReadTicks;
                SimuFileReplay = cfgModel.SimuFileReplay;

                // Connect runs for a Change action or when a restart was forced above.
                // Connect(prgType) can switch the source type, and the terminal settings are saved
                // afterwards.
                if (reconnect || PortCfgModel.ConnectAction.Change == cfgModel.Action)
                    Connect(prgType);

                // update config file
                MainApp.MainView.SaveTerminalSettings(true);
            }

            // Runs for every dialog result that reaches this method, including Disconnect.
            RefreshPortData();
        }

        /// <summary>
        /// refresh texts of currently connected port
        /// </summary>
        private void RefreshPortData()
        {
            // For the Invalid type none of the branches match, and PortName and PortMode keep
            // their previous text.
            if (ConnectType.Serial == TerminalType)
            {
                SerialMode serialMode = SerialMode;
                // An empty port name falls back to the PORT_COM resource text. PortMode takes the
                // serial settings' ModeInfo text.
                PortName = serialMode.PortName.Length == 0 ? Properties.Resources.PORT_COM : serialMode.PortName;
                PortMode = serialMode.ModeInfo;
            }
            else if (ConnectType.TcpIp == TerminalType)
            {
                TcpIpMode tcpMode = TcpIpMode;
                PortName = Properties.Resources.PORT_TCP;
                // The IP address is preferred. When it is empty the host name is used, giving for
                // example HostName:PortNr.
                PortMode = string.Format("{0}:{1}",
                    tcpMode.IpAddress.Length > 0
                    ? tcpMode.IpAddress
                    : tcpMode.HostName, tcpMode.PortNr);
            }
            else if (ConnectType.File == TerminalType)
            {
                PortName = Properties.Resources.PORT_SIMU;
                // Only the file name is shown, without its directory.
                PortMode = Path.GetFileName(SimuFilePath);
            }
        }

        /// <summary>
        /// reload resized title images
        /// </summary>
        private void RefreshTitleImages()
        {
            // The large header gives paths such as /Images/img_add_view_24.png, and the small one
            // /Images/img_add_view_12.png.
            string postfix = HasBigTitle ? "_24.png" : "_12.png";
            AddTerminalImage = "/Images/img_add_view" + postfix;
            CloseTerminalImage = "/Images/img_close_view" + postfix;

            PortNameFontSize = HasBigTitle ? "16" : "12";

            ToggleTitleSizeText = HasBigTitle
                    ? LOC_HDR_MENU_REDUCE
                    : LOC_HDR_MENU_ENLARGE;

            // The connection icon uses the same size suffix, so it is rebuilt whenever the title
            // size changes.
            RefreshConnectedImage();
            // PortModeVisibility is computed from HasBigTitle and has no stored value, so its
            // event is raised by hand.
            FireChangedEvent("PortModeVisibility");
        }

        private void RefreshConnectedImage()
        {
            // For example, connected with a small header gives /Images/img_port_on_12.png.
            string postfix = HasBigTitle ? "_24.png" : "_12.png";
            ConnectedImage = "/Images/img_port_"
                + (IsConnected ? "on" : "off")
                + postfix;

            // Re-raised here because SimuReadTicksVisibility depends on IsConnected and
            // TerminalType, and this method runs on every connection change.
            FireChangedEvent("SimuReadTicks");
            FireChangedEvent("SimuReadTicksVisibility");
        }


        /// <summary>
        /// initial according timeout
        /// </summary>
        private void InitGnssStatus()
        {
            // Each helper is called with null and returns its text for missing data. The
            // OnXxxReceived methods call the same helpers with real sentences.
            UsedSatCount = NMEAHelper.GetUsedSatCount(null);
            GPSQuality = NMEAHelper.GetGPSQuality(null);
            DGPSAge = NMEAHelper.GetDGPSAge(null);
            PositionLatitude = NMEAHelper.GetLatitude(null);
            PositionLongitude = NMEAHelper.GetLongitude(null);
            PositionAltitude = NMEAHelper.GetAltitude(null);
            AccuracyPos = NMEAHelper.GetAccuracyPos(null);
            AccuracyAlt = NMEAHelper.GetAccuracyAlt(null);
            PDOP = NMEAHelper.GetPDOP(null);
            Heading = NMEAHelper.GetHeading(null);
            Speed = NMEAHelper.GetSpeed(null, true);
        }

        /// <summary>
        /// if communication can not provide data
        /// </summary>
        private void ResetGnssStatus()
        {
            // Validity is cleared first, so the RcvError getters already report null when
            // RefreshNOVProperties raises their events.
            m_NovIsValid = false;
            IsNovDataHidden = true;
            RefreshNOVProperties();

            InitGnssStatus();
            // Publishes the values just written by InitGnssStatus through the Silent setters.
            NotifyDirtyProperties();
        }


        /// <summary>
        /// called when the remote endpoint is connected to the port/ipc
        /// </summary>
        private void OnIpcNMEAStatusOpened(EDeviceSources dev)
        {
            // Moves the work to the UI thread through MainApp.Current.Post. With no current
            // application object the notification is dropped.
            MainApp.Current?.Post(new Action(() => OnNMEAStatusOpened(dev)));
        }

        private void OnNMEAStatusOpened(EDeviceSources dev)
        {
            TraceLog.LogDebug(dev.ToString());

            // Enables sending as soon as the client reports the connection open.
            // RefreshConnectedImage also re-raises SimuReadTicksVisibility, which depends on
            // IsConnected.
            IsConnected = true;
            IsSendCmdEnabled = true;
            RefreshConnectedImage();
        }

        /// <summary>
        /// called when the remote endpoint disconnects
        /// </summary>
        /// <param name="dev"></param>
        private void OnIpcNMEAStatusClosed(EDeviceSources dev)
        {
            MainApp.Current?.Post(new Action(() => OnNMEAStatusClosed(dev)));
        }

        private void OnNMEAStatusClosed(EDeviceSources dev)
        {
            TraceLog.LogDebug(dev.ToString());

            // Besides disabling sending and switching the icon, a closed connection wipes the GNSS
            // and NOV displays through ResetGnssStatus.
            IsConnected = false;
            IsSendCmdEnabled = false;
            RefreshConnectedImage();
            ResetGnssStatus();
        }

        private void OnIpcNMEADataMissing(uint secSince)
        {
            // Gaps of less than 60 seconds keep the last values shown. From 60 seconds on, every
            // GNSS and NOV field is reset on the UI thread.
            if (secSince >= 60)
            {
                // clear all previously displayed data
                MainApp.Current?.Post(new Action(() => ResetGnssStatus()));
            }
        }

        /// <summary>
        /// The threshold here is strictly greater than 60, so a report of exactly 60 seconds resets
        /// nothing. Other sentence types fall through the switch unhandled.
        /// </summary>
        private void OnIpcNMEAStringMissing(NMEATypes nmeaType, uint secSince)
        {
            // e.g. secSince = x*60
            if (secSince > 60)
            {
                // reset certain NMEA data
                switch (nmeaType)
                {
                    // Each case replays the matching receive handler with null. That posts to the
                    // UI thread and clears only that sentence's fields through the same helpers.
                    case NMEATypes.Gga: OnIpcGGAReceived(null); break;
                    case NMEATypes.Gst: OnIpcGSTReceived(null); break;
                    case NMEATypes.Gsa: OnIpcGSAReceived(null); break;
                    case NMEATypes.Hdt: OnIpcHDTReceived(null); break;
                    case NMEATypes.Rmc: OnIpcRMCReceived(null); break;
                    case NMEATypes.Nov: OnIpcNOVReceived(null); break;
                }
            }
        }


        /// <summary>
        /// called when the remote endpoint sends raw data
        /// </summary>
        /// <param name="baudRead"></param>
        /// <param name="baudSend"></param>
        private void OnIpcNMEAStatusBaudrates(uint read, uint send)
        {
            // Both rates are passed as raw counts and formatted on the UI thread.
            MainApp.Current?.Post(new Action(() => OnNMEAStatusBaudrates(read, send)));
        }

        private void OnNMEAStatusBaudrates(uint read, uint send)
        {
            // Divides by 1000 and formats two decimals in the current culture; a read value of
            // 9600 gives 9.60 kbps followed by the arrow.
            PortBaudrateRead = string.Format("{0:N2} kbps <", read / 1000.0);
            PortBaudrateSend = string.Format("{0:N2} kbps >", send / 1000.0);
        }

        /// <summary>
        /// GPS-16/GPS-406 adds a whole Line containing at least one &lt;LF&gt;
        /// GPS-18/GPS-406b terminate Line with &lt;CR&gt;&lt;LF&gt;
        /// SmartAntenna(2.54 Cm-15) sends claims lines with &lt;LF&gt;
        /// </summary>
        private void OnIpcRawLineReceived(EDeviceSources dev, string data, bool wasBinary)
        {
            // no debugging console output
            if (EDeviceSources.SimuFile != dev)
            {
                // Lines reported with the SimuFile source are dropped. Every other source reaches
                // UpdateRawLine together with its binary flag.
                UpdateRawLine(data, wasBinary);
            }
        }

        /// <summary>
        /// accumulate incoming data
        /// </summary>
        private void UpdateRawLine(string data, bool wasBinary)
        {
            // Called from receive threads, SendCommand and send-error callbacks alike, so both
            // targets are touched only inside this lock.
            lock (m_SyncLockRaw)
            {
                // While paused, or before OnViewLoaded, lines are kept in m_RawCopy. DoTogglePause
                // moves them into the render queue when it resumes.
                if (m_PauseData || null == m_TermDoc)
                {
                    m_RawCopy.Add(new RawLine(data, wasBinary));
                    // Trims in blocks: when the 6001st line arrives the oldest 2000 go, leaving
                    // 4001. The next trim is then 2000 lines away instead of happening on every
                    // line.
                    if (m_RawCopy.Count > 6000)
                    {
                        m_RawCopy.RemoveRange(0, 2000);
                    }
                }
                else
                {
                    // Unbounded here; RefreshDocUI drains at most 500 entries per tick.
                    m_RawData.Enqueue(new RawLine(data, wasBinary));
                }
            }
        }

        /// <summary>
        /// 1. issue: DocUI isn’t "really" thread-bound, but rather STA thread bound, because this class is inheriting from DispatcherObject, which is thread-bound. 
        /// found on https://stackoverflow.com/questions/52568666/how-to-update-the-ui-thread-with-savefiledialog-from-microsoft-win32-namespace
        /// 2. issue: It's important to note that the WPF text model does not support objects that are taller than the height of a single line. For example, 
        /// if an Image is taller than a single line, it will be cropped by the FlowDocument content area. found on
        /// https://learn.microsoft.com/en-us/dotnet/desktop/wpf/graphics-multimedia/images-content-area-overview-wpf
        /// => therefore LayoutDocumentReader mode (=MultiPageView/3Columns) is used, because FlowDocumentView wastes virtual memory
        /// </summary>
        private void RefreshDocUI()
        {
            // Skipped while paused or before OnViewLoaded. Then nothing is dequeued and
            // NotifyDirtyProperties is not called on that tick.
            if (!m_PauseData && null != m_TermDoc)
            {
                Paragraph para = null;

                int count;
                lock (m_SyncLockRaw)
                {
                    // The count is read once under the lock and capped at 500. Lines that arrive
                    // later wait for the next tick.
                    count = m_RawData.Count;

                    // don't show complete buffer to keep UI response. Best seen in paused terminal
                    if (count > 500)
                        count = 500;
                }

                // Each dequeue takes the lock on its own, so receive threads are held up only for
                // one line at a time rather than the whole batch.
                for (int i = 0; i < count; i++)
                {
                    RawLine line = null;
                    lock (m_SyncLockRaw)
                    {
                        try
                        {
                            // Dequeue throws InvalidOperationException on an empty queue. The
                            // catch ends this batch instead of failing the timer tick.
                            line = m_RawData.Dequeue();
                        }
                        catch (InvalidOperationException)
                        {
                            i = count; // than exit for-loop
                        }
                    }

                    if (null != line)
                    {
                        // One paragraph holds the whole batch and is created lazily, so a tick
                        // with no lines adds no block.
                        if (null == para)
                            para = new Paragraph();
                        AddRawLine(para, line.Value, line.Binary);
                        // Separators go between lines but not after the last, so three lines get
                        // two newlines.
                        if (i < count - 1)
                            para.Inlines.Add(Environment.NewLine);
                    }
                }

                // The paragraph reaches the document only after all its inlines are added.
                if (null != para)
                    AddToDocument(para);

                NotifyDirtyProperties();
            }
        }

        private void AddToDocument(Paragraph para)
        {
            // Trimming starts only once the count exceeds 100000 characters. It then removes whole
            // paragraphs from the front until the count is at or below 75000, with at most 2000
            // removals per call.
            var docBlocks = m_TermDoc.Blocks;
            docBlocks.Add(para);
            if (m_RawCount > 100000)
            {
                int loop = 0;
                while (m_RawCount > 75000)
                {
                    if (++loop > 2000)
                        break;
                    // Trimming stops early at the first block that is not a Paragraph, that cannot
                    // be removed, or that carries no Tag.
                    if (!(docBlocks.FirstBlock is Paragraph para1))
                        break;
                    if (!docBlocks.Remove(docBlocks.FirstBlock))
                        break;
                    if (null == para1.Tag)
                        break;
                    // Tag holds the paragraph's character total from AddRawLine. For example,
                    // removing a 12000-character paragraph from 101000 leaves 89000, still above
                    // 75000, so the loop removes another.
                    m_RawCount -= Math.Max(0, (int)para1.Tag);
                }
            }

            // Keeps the newest batch visible after each addition.
            TerminalView.ScrollToEnd();
        }

        /// <summary>
        /// adds string content to iteratable paragraph
        /// </summary>
        /// <param name="para"></param>
        /// <param name="line"></param>
        /// <param name="binary"></param>
        private void AddRawLine(Paragraph para, string line, bool binary)
        {
            var appModel = MainApp.AppModel;
            SolidColorBrush brushKeyword = null;
            int keywordLength = 0;

            // Echoed commands start with the timestamp prefix from SendCommand, which puts '[' at
            // index 0 and ']' at index 13. The length check guarantees index 13 exists, and the
            // whole line is then highlighted.
            if (!binary && 13 < line.Length
                        && '[' == line[0] && ']' == line[13])
            {   // [10:12:47.068] $PM4P8
                brushKeyword = COL_CMD;
                keywordLength = line.Length; // highlight everything
            }
            else if (!binary && 6 < line.Length
                        && '$' == line[0])
            {   // $PM4BD,ML1
                // For '$' lines the first six characters are the keyword, for example $GPGGA.
                // Characters 3 to 5 select the color, and other sentence types get no brush and
                // render as plain text.
                keywordLength = 6;
                if ('G' == line[3] && 'G' == line[4] && 'A' == line[5]) // $xxGGA
                    brushKeyword = appModel.ColorGGA;
                else if ('G' == line[3] && 'S' == line[4] && 'A' == line[5]) // $xxGSA
                    brushKeyword = appModel.ColorGSA;
                else if ('G' == line[3] && 'S' == line[4] && 'T' == line[5]) // $xxGST
                    brushKeyword = appModel.ColorGST;
                else if ('R' == line[3] && 'M' == line[4] && 'C' == line[5]) // $xxRMC
                    brushKeyword = appModel.ColorRMC;
            }

            // The keyword part goes in bold and color and the rest follows as plain text. For
            // command lines the keyword length is the full line, so the remainder is empty.
            if (null != brushKeyword)
            {   // bold line for keyword
                Span span = new Span { Foreground = brushKeyword };
                span.Inlines.Add(line.Substring(0, keywordLength));
                para.Inlines.Add(new Bold(span));
                para.Inlines.Add(line.Substring(keywordLength));
            }
            else if (binary)
            {   // gray italic line for binary
                // Binary lines get the fixed gray brush in italics; no keyword coloring is tried
                // for them.
                Span span = new Span { Foreground = COL_BIN };
                span.Inlines.Add(line);
                para.Inlines.Add(new Italic(span));
            }
            else
            {   // black line
                para.Inlines.Add(line);
            }

            // Counts only the line text, not the newlines RefreshDocUI adds. Lines of 40 and 60
            // characters in one batch leave the paragraph's Tag at 100 and raise m_RawCount by
            // 100.
            m_RawCount += line.Length;
            para.Tag = null == para.Tag ? line.Length : ((int)para.Tag) + line.Length;
        }


        /// <summary>
        /// called when any send command is accomplished with error - shown as first line
        /// </summary>
        private void OnIpcDevCommandSent(DeviceCommand cmd, uint sendError)
        {
            // A zero error code adds nothing. Any other code becomes a line with the code in hex,
            // for example 255 gives SEND Error: FF. Through UpdateRawLine it waits in m_RawCopy
            // while the terminal is paused.
            if (0 != sendError)
            {
                string line = string.Format("SEND Error: {0:X}", sendError);

                // immediately update, user must catch eyes
                UpdateRawLine(line, false);
            }
        }

        /// <summary>
        /// NMEA-0183: Global positioning fix data
        /// </summary>
        private void OnIpcGGAReceived(GGAString gga)
        {
            // Also called with null by OnIpcNMEAStringMissing, which clears these fields through
            // the same path.
            MainApp.Current?.Post(new Action(() => OnGGAReceived(gga)));
        }

        private void OnGGAReceived(GGAString gga)
        {
            // With a null gga each helper receives null. The position calls use ?., so the
            // latitude, longitude and altitude fields also get the helpers' missing-data text.
            UsedSatCount = NMEAHelper.GetUsedSatCount(gga);
            GPSQuality = NMEAHelper.GetGPSQuality(gga);
            DGPSAge = NMEAHelper.GetDGPSAge(gga);

            PositionLatitude = NMEAHelper.GetLatitude(gga?.Position);
            PositionLongitude = NMEAHelper.GetLongitude(gga?.Position);
            PositionAltitude = NMEAHelper.GetAltitude(gga?.Position);
        }

        /// <summary>
        /// NMEA-0183: GPS Pseudorange Noise Statistic
        /// </summary>
        private void OnIpcGSTReceived(GSTString gst)
        {
            MainApp.Current?.Post(new Action(() => OnGSTReceived(gst)));
        }

        private void OnGSTReceived(GSTString gst)
        {
            // Both accuracy texts come from the same GST sentence and are cleared together when it
            // times out.
            AccuracyPos = NMEAHelper.GetAccuracyPos(gst);
            AccuracyAlt = NMEAHelper.GetAccuracyAlt(gst);
        }

        /// <summary>
        /// NMEA-0183: GPS DOP and active satellites
        /// </summary>
        private void OnIpcGSAReceived(GSAString gsa)
        {
            MainApp.Current?.Post(new Action(() => OnGSAReceived(gsa)));
        }

        private void OnGSAReceived(GSAString gsa)
        {
            PDOP = NMEAHelper.GetPDOP(gsa);
        }

        /// <summary>
        /// NMEA-0183: True Heading
        /// </summary>
        private void OnIpcHDTReceived(HDTString hdt)
        {
            MainApp.Current?.Post(new Action(() => OnHDTReceived(hdt)));
        }

        private void OnHDTReceived(HDTString hdt)
        {
            // Heading and Speed are also written by OnNOVReceived for InsPosVelo messages, so
            // whichever source arrives last is what the display shows.
            Heading = NMEAHelper.GetHeading(hdt);
        }

        /// <summary>
        /// NMEA-0183: Recommended minimum specific GPS/Transit data
        /// </summary>
        private void OnIpcRMCReceived(RMCString rmc)
        {
            MainApp.Current?.Post(new Action(() => OnRMCReceived(rmc)));
        }

        private void OnRMCReceived(RMCString rmc)
        {
            Speed = NMEAHelper.GetSpeed(rmc, true);
        }

        /// <summary>
        /// NovAtel-100 status bits
        /// </summary>
        private void OnIpcNOVReceived(NOVString nov)
        {
            MainApp.Current?.Post(new Action(() => OnNOVReceived(nov)));
        }

        private void RefreshNOVProperties()
        {
            // Raises every property whose getter depends on m_NovIsValid. Their displayed values
            // change when validity flips, even if the stored bools do not.
            FireChangedEvent("ReceiverStatus");
            FireChangedEvent("RcvErrorStatus");
            FireChangedEvent("RcvErrorTemperature");
            FireChangedEvent("RcvErrorVoltage");
            FireChangedEvent("RcvErrorAntennaPower");
            FireChangedEvent("RcvErrorLNA");
            FireChangedEvent("RcvErrorDisconnected");
            FireChangedEvent("RcvErrorShortCircuit");
            FireChangedEvent("RcvErrorOverloadCPU");
            FireChangedEvent("RcvErrorInputOverrun");
            FireChangedEvent("RcvErrorAuxOverrun");
            FireChangedEvent("RcvErrorOutOfRangeAGC");
            FireChangedEvent("RcvErrorJammerDetected");
            FireChangedEvent("RcvErrorResetINS");
            FireChangedEvent("RcvErrorIMUCommunication");
            FireChangedEvent("RcvErrorAlmanac");
            FireChangedEvent("RcvErrorPosition");
            FireChangedEvent("RcvErrorPositionFIX");
            FireChangedEvent("RcvErrorClockSteering");
            FireChangedEvent("RcvErrorClockModel");
            FireChangedEvent("RcvErrorOscillator");
            FireChangedEvent("RcvErrorCOMOverrun");
            FireChangedEvent("RcvErrorLinkOverrun");
        }

        private void OnNOVReceived(NOVString nov)
        {
            // Null means the NOV message timed out. The panel is hidden and refreshed only on the
            // change from valid to invalid, so repeated timeouts do nothing.
            if (null == nov)
            {
                if (m_NovIsValid)
                {
                    m_NovIsValid = false;
                    IsNovDataHidden = true;
                    RefreshNOVProperties();
                }
            }
            else
            {
                // The status bits are rewritten only for the first valid message or a changed
                // status word. The same word twice in a row skips this block.
                if (!m_NovIsValid || m_NovAtelStatus != nov.ReceiverStatus)
                {
                    // True only for the first valid message after an invalid period. Only then are
                    // all change events raised, because the getters switch from null to real
                    // values.
                    bool refreshed = !m_NovIsValid;
                    // Set before the property writes so the getters already report values when
                    // RefreshNOVProperties runs. The status word is shown as eight hex digits, for
                    // example 18 gives 0x00000012.
                    m_NovIsValid = true;
                    // save status
                    m_NovAtelStatus = nov.ReceiverStatus;

                    // UI data: status bit mask
                    ReceiverStatus = string.Format("0x{0:X8}", m_NovAtelStatus);

                    // UI data: status bits
                    RcvErrorStatus = nov.ErrorStatus;
                    // These writes use the Silent setters, so outside the first valid message this
                    // method raises no events for them.
                    RcvErrorTemperature = nov.ErrorTemperature;
                    RcvErrorVoltage = nov.ErrorVoltage;
                    RcvErrorAntennaPower = nov.ErrorAntennaPower;
                    RcvErrorLNA = nov.ErrorLNA;
                    RcvErrorDisconnected = nov.ErrorDisconnected;
                    RcvErrorShortCircuit = nov.ErrorShortCircuit;
                    RcvErrorOverloadCPU = nov.ErrorOverloadCPU;
                    RcvErrorInputOverrun = nov.ErrorInputOverrun;
                    RcvErrorAuxOverrun = nov.ErrorAuxOverrun;
                    RcvErrorOutOfRangeAGC = nov.ErrorOutOfRangeAGC;
                    RcvErrorJammerDetected = nov.ErrorJammerDetected;
                    RcvErrorResetINS = nov.ErrorResetINS;
                    RcvErrorIMUCommunication = nov.ErrorIMUCommunication;
                    RcvErrorAlmanac = nov.ErrorAlmanac;
                    RcvErrorPosition = nov.ErrorPosition;
                    RcvErrorPositionFIX = !nov.ErrorPositionFIX; // "No Error", shall be invisible
                    RcvErrorClockSteering = nov.ErrorClockSteering;
                    RcvErrorClockModel = nov.ErrorClockModel;
                    RcvErrorOscillator = nov.ErrorOscillator;
                    RcvErrorCOMOverrun = nov.ErrorCOMOverrun;
                    RcvErrorLinkOverrun = nov.ErrorLinkOverrun;

                    // early update property-bindings (receiver state is important)
                    // some receivers send binary-data only 05Hz
                    if (refreshed)
                        RefreshNOVProperties();
                }

                // InsPosVelo fills velocities, attitude and position and reveals the NOV data
                // block. Heading becomes the azimuth text plus a degree sign.
                if (NOVType.InsPosVelo == nov.NovAtelType)
                {
                    IsNovDataHidden = false;
                    VeloNorth = string.Format(nov.VeloNorth.FormatDouble(2));
                    VeloEast = string.Format(nov.VeloEast.FormatDouble(2));
                    VeloUp = string.Format(nov.VeloUp.FormatDouble(2));
                    Roll = string.Format(nov.Roll.FormatDouble(2));
                    Pitch = string.Format(nov.Pitch.FormatDouble(2));
                    Azimuth = string.Format(nov.Azimuth.FormatDouble(2));
                    Heading = Azimuth + "°";
                    PositionLatitude = NMEAHelper.GetLatitude(nov.Position);
                    PositionLongitude = NMEAHelper.GetLongitude(nov.Position);
                    PositionAltitude = NMEAHelper.GetAltitude(nov.Position);
                    // Multiplies by 3.6 and keeps one decimal with NumFormat.NumFmtProvider, so a
                    // value of 10 gives 36.0.
                    Speed = string.Format(NumFormat.NumFmtProvider, "{0:0.0}", nov.Speed * 3.6);
                }
                else if (NOVType.InsStdDev == nov.NovAtelType)
                {
                    // InsStdDev updates only the deviation fields and leaves IsNovDataHidden as it
                    // is.
                    DevVeloNorth = string.Format(nov.DevVeloNorth.FormatDouble(2));
                    DevVeloEast = string.Format(nov.DevVeloEast.FormatDouble(2));
                    DevVeloUp = string.Format(nov.DevVeloUp.FormatDouble(2));
                    DevRoll = string.Format(nov.DevRoll.FormatDouble(2));
                    DevPitch = string.Format(nov.DevPitch.FormatDouble(2));
                    DevAzimuth = string.Format(nov.DevAzimuth.FormatDouble(2));
                }
            }
        }


        /// <summary>
        /// public interface
        /// </summary>
        public RelayCmd AddTerminal { get; private set; }
        private void DoAddTerminal(object arg)
        {
            // The request carries this terminal's current number, which Reset may have changed
            // since construction.
            MainApp.MainViewModel.AddNewTerminal(TerminalNr);
        }

        public RelayCmd CloseTerminal { get; private set; }
        private void DoCloseTerminal(object arg)
        {
            // The terminal is identified to the main view model by its view rather than by its
            // number.
            MainApp.MainViewModel.CloseTerminal(TerminalView);
        }

        public RelayCmd TogglePause { get; private set; }
        private void DoTogglePause(object arg)
        {
            // Logs the state before it is flipped.
            TraceLog.LogDebug(string.Format("term={0} pause={1}", TerminalNr, m_PauseData));
            m_PauseData = !m_PauseData;

            // Pausing stops the render timer and disables sending. For a file source the server's
            // reader is paused as well.
            if (m_PauseData)
            {
                SetValueProperty("PlayPauseText", LOC_FTR_PLAY);
                SetValueProperty("PlayPauseImage", "/Images/img_play_view_12.png");
                IsSendCmdEnabled = false;

                m_UpdateTimer.Stop();

                if (ConnectType.File == TerminalType)
                    m_NmeaServer.PauseReader();
            }
            else
            {
                SetValueProperty("PlayPauseText", LOC_FTR_PAUSE);
                SetValueProperty("PlayPauseImage", "/Images/img_pause_view_12.png");

                // push data to refreshable queue
                if (m_RawCopy.Count > 0)
                {
                    // Lines kept during the pause are appended in arrival order and the copy is
                    // emptied, both under the lock so no receive thread can add a line between the
                    // two steps. Up to 6000 lines can move at once, and the timer then shows them
                    // 500 per tick.
                    lock (m_SyncLockRaw)
                    {
                        foreach (var rawLine in m_RawCopy)
                            m_RawData.Enqueue(rawLine);
                        m_RawCopy.Clear();
                    }
                }

                // Sending is re-enabled only when a connection is open.
                IsSendCmdEnabled = IsConnected;

                // Starts the timer only when connected. A timer that is already running stays
                // running.
                if (IsConnected)
                    m_UpdateTimer.Start();

                // A file source resumes reading only after the queue and timer are ready again.
                if (ConnectType.File == TerminalType)
                    m_NmeaServer.ResumeReader();
            }
        }

        public RelayCmd ToggleConnect { get; private set; }
        private void DoToggleConnect(object arg)
        {
            // Reconnects with the stored TerminalType. For Invalid, Connect starts no reader but
            // restarts the timer.
            if (IsConnected)
                Disconnect();
            else
                Connect(TerminalType);
        }

        public RelayCmd ShowGNSSInfo { get; private set; }
        private void DoShowGNSSInfo(object arg)
        {
            // Only the exact string true shows the panel. Any other text, a non-string argument or
            // null compares unequal and hides it.
            string state = arg as string;
            IsGNSSInfoHidden = "true".CompareTo(state) != 0;
        }

        public RelayCmd ShowNovAtel { get; private set; }
        private void DoShowNovAtel(object arg)
        {
            // Uses the same string test as DoShowGNSSInfo: only the exact string true shows the
            // NOV panel.
            string state = arg as string;
            ShowNovAtelStatus("true".CompareTo(state) == 0);
        }
        /// <summary>
        /// Hiding the panel leaves binary parsing on. Showing it turns parsing on and raises the
        /// change event here, because the property's setter is silent.
        /// </summary>
        private void ShowNovAtelStatus(bool value)
        {
            IsNovAtelInfoHidden = !value;
            if (value)
            {
                // automatically parse binary data
                ParseNovAtelBin = true;
                FireChangedEvent("ParseNovAtelBin");
            }
        }

        public RelayCmd ConfigurePort { get; private set; }
        private void DoConfigurePort(object arg)
        {
            // create ViewModel
            PortCfgModel portModel = new PortCfgModel(this);

            // execute dialog       
            PortCfgDlg portCfgDlg = new PortCfgDlg
            {
                Owner = MainApp.MainView,
                DataContext = portModel
            };

            // ShowDialog returns bool?, and only an explicit true applies the dialog. Cancel or
            // closing leaves the configuration, and after LoadTerminalMode the Invalid type,
            // unchanged.
            if (true == portCfgDlg.ShowDialog())
            {
                DoPortConnect(portModel);
            }
        }

        public RelayCmd ToggleTitleSize { get; private set; }
        private void DoToggleTitleSize(object arg)
        {
            // The new size reaches the images, header font, menu text and connection icon through
            // RefreshTitleImages.
            HasBigTitle = !HasBigTitle;
            RefreshTitleImages();
        }

        public RelayCmd SetTermFontSize { get; private set; }
        private void DoSetTermFontSize(object arg)
        {
            // A null or non-string argument falls back to the size 10.
            string cmd = arg as string;
            TermFontSize = null == cmd ? "10"
                                       : cmd;
        }

        public RelayCmd ClearTerminal { get; private set; }
        private void DoClearTerminal(object arg)
        {
            // Clears the document and the paused copy and resets the character count, so trimming
            // starts again from zero. Lines already in m_RawData still appear on the next tick.
            // Requires OnViewLoaded to have set m_TermDoc.
            lock (m_SyncLockRaw)
            {
                m_TermDoc.Blocks.Clear();
                m_RawCopy.Clear();
                m_RawCount = 0;
            }
        }

        public RelayCmd SendDevCmd { get; private set; }
        private void DoSendDevCmd(object arg)
        {
            // The command text comes from SelectedDevCmd. History records only commands that
            // SendCommand accepted, which means non-empty text.
            bool bSent = SendCommand(SelectedDevCmd, null, AddSendCmdCRC);
            if (bSent)
            {
                AddCommand(SelectedDevCmd);
                // With search off, the combo box passed as the command parameter also loses its
                // selection. A non-ComboBox argument is ignored.
                if (!IsCmdSearchOn)
                {
                    ComboBox box = arg as ComboBox;
                    if (null != box)
                    {
                        box.SelectedIndex = -1;
                    }
                }

                SelectedDevCmd = string.Empty;
            }
        }

        public bool SendCommand(string cmdText, string cmdAck = null, bool addCRC = false)
        {
            // Empty text returns false with nothing echoed or sent. cmdText must not be null.
            if (cmdText.Length > 0)
            {
                string fullCommand = cmdText;
                // The prefix is 15 characters including its trailing space, which puts ']' at
                // index 13, where AddRawLine looks for it to color the echoed line.
                string fmtNow = DateTime.Now.ToString("[HH:mm:ss.fff] ");

                // The checksum is appended as "*" plus two uppercase hex digits, so a value of 10
                // gives "*0A".
                if (addCRC)
                    fullCommand = string.Format("{0}*{1:X2}", fullCommand, NMEAString.CalculateCRC(cmdText));

                // immediately update dispay line
                UpdateRawLine(fmtNow + fullCommand, false);

                // The echo above is shown even without a connection, and the method still returns
                // true. Only the actual send is skipped.
                if (IsConnected)
                {
                    // default LF only
                    var crlf = MainApp.AppModel.Settings.SendCmdCrLf;
                    // The line ending comes from settings: LfOnly appends a line feed, CrOnly a
                    // carriage return, and any other value both. The displayed echo has no ending.
                    if (AppSettings.CmdCrLf.LfOnly == crlf)
                        fullCommand += "\n";
                    else if (AppSettings.CmdCrLf.CrOnly == crlf)
                        fullCommand += "\r";
                    else
                        fullCommand += "\r\n";

                    // A null, empty or whitespace ack string selects the single-argument
                    // DeviceCommand constructor.
                    DeviceCommand cmd = string.IsNullOrWhiteSpace(cmdAck)
                                        ? new DeviceCommand(fullCommand)
                                        : new DeviceCommand(fullCommand, cmdAck);
                    m_NmeaServer.SendCommand(cmd);
                }

                return true;
            }

            return false;
        }

        public RelayCmd SendCmdFile { get; private set; }
        private void DoSendCmdFile(object arg)
        {
            // Does nothing while the terminal is paused.
            if (!m_PauseData)
            {
                // The dialog model gets this view model and the IPC client. Its Close is called
                // after the modal dialog returns, however the dialog ended.
                SendCmdFileModel fileModel = new SendCmdFileModel(this, m_NmeaClient);

                // execute dialog       
                SendCmdFileDlg portCfgDlg = new SendCmdFileDlg
                {
                    Owner = MainApp.MainView,
                    DataContext = fileModel
                };

                // long running
                portCfgDlg.ShowDialog();

                fileModel.Close();
            }
        }

        public RelayCmd LogFile { get; private set; }
        private void DoLogFile(object arg)
        {
            if (m_IsRawLogging)
            {
                // An empty path and false stop the running log. LoggingText is then raised so the
                // button switches back to its start text.
                m_NmeaServer.SaveNmeaRawData(string.Empty, false);
                m_IsRawLogging = false;
                FireChangedEvent("LoggingText");
            }
            else
            {
                SaveLogFileModel swmodel = new SaveLogFileModel();

                SaveLogFileDlg swDlg = new SaveLogFileDlg
                {
                    Owner = MainApp.MainView,
                    DataContext = swmodel
                };

                // Logging starts only on an explicit true. The chosen file is passed to the server
                // and also remembered in settings.
                var taskResult = swDlg.ShowDialog();
                if (taskResult == true)
                {
                    m_NmeaServer.SaveNmeaRawData(swmodel.SelectedFile, swmodel.AddTimeToFile);
                    MainApp.AppModel.Settings.LogFile = swmodel.SelectedFile;
                    m_IsRawLogging = true;
                    FireChangedEvent("LoggingText");
                }

                // The dialog model is closed in both outcomes.
                swmodel.Close();
            }
        }



        /// <summary>
        /// public properties
        /// </summary>
        public TerminalView TerminalView { get; private set; }
        /// <summary>
        /// Changed only by Reset when terminals are renumbered. Settings, command history and the
        /// add-terminal request are all keyed by it.
        /// </summary>
        public byte TerminalNr { get; private set; }
        public ConnectType TerminalType { get; private set; }
        /// <summary>
        /// Assigning the current value does nothing. A different value goes through DoTogglePause,
        /// so the timer, texts and buffered lines change exactly as with the button.
        /// </summary>
        public bool PauseRawData
        {
            get => m_PauseData;
            set { if (m_PauseData != value) DoTogglePause(null); }
        }

        /// <summary>
        /// Apart from the constructor, only the client's open and close events, posted to the UI
        /// thread, change this value.
        /// </summary>
        public bool IsConnected { get; private set; } // connected to server
        public SerialMode SerialMode { get; private set; }
        public TcpIpMode TcpIpMode { get; private set; }
        public string SimuFilePath { get; private set; }
        public bool SimuFileReplay { get; private set; }

        /// <summary>
        /// A changed value is stored and, if a file source is connected, restarts it with the new
        /// read count. Assigning the same value is ignored.
        /// </summary>
        public int SimuReadTicks
        {
            get => m_SimuReadTicks;
            set
            {
                if (m_SimuReadTicks != value)
                {
                    m_SimuReadTicks = value;
                    ReconnectSimu();
                }
            }
        }

        public string SimuReadTicksVisibility
        {
            get
            {
                // The file-speed control is shown only while a simulation file is connected.
                // RefreshConnectedImage raises this property whenever the connection changes.
                if (IsConnected && ConnectType.File == TerminalType)
                    return VS_VISIBLE;
                return VS_COLLAPSED;
            }
        }

        // prevent closing last 2 terminals
        public void Reset(byte termNr, bool showAddTerm)
        {
            // Only the number and the add button change. Stored settings and history are not
            // moved, so later saves and loads use the new number.
            TerminalNr = termNr;
            IsAddTerminalVisible = showAddTerm;
            FireChangedEvent("AddTerminalVisibility");
        }

        // ontop of BooleanToVisibility
        public bool HasBigTitle { get; private set; }

        /// <summary>
        /// handling incoming/outgoing command combo box
        /// </summary>
        public ObservableCollection<string> LastCommands { get; private set; }

        /// <summary>
        /// Keeps a most-recent-first list of at most 20 distinct commands. Blank input is ignored
        /// and returns true. A duplicate is moved to the front and returns false: [A,B,C] with B
        /// gives [B,A,C]. A new command at 20 entries drops the last entry before inserting at
        /// position 0.
        /// </summary>
        private bool AddCommand(string cmd)
        {
            if (!string.IsNullOrWhiteSpace(cmd))
            {
                if (0 == LastCommands.Count)
                {
                    LastCommands.Insert(0, cmd);
                }
                else
                {
                    int pos = LastCommands.IndexOf(cmd);
                    if (pos >= 0)
                    {
                        // move to first if exists, but not on first
                        if (pos > 0)
                        {
                            LastCommands.Move(pos, 0);
                        }
                        return false;
                    }
                    else
                    {
                        // limit amount of history items
                        if (20 == LastCommands.Count)
                        {
                            LastCommands.RemoveAt(LastCommands.Count - 1);
                        }
                        LastCommands.Insert(0, cmd);
                    }
                }
            }

            return true;
        }

        private AppSettings LoadLastCommands()
        {
            // Replaces the list with the stored history and preselects its first entry. The
            // settings object is returned for OnViewLoaded to reuse, or null when there are none.
            AppSettings appSetts = MainApp.AppModel?.Settings;
            if (appSetts != null)
            {
                LastCommands.Clear();
                foreach (string iter in appSetts.GetCommandHistory(TerminalNr))
                {
                    LastCommands.Add(iter);
                }

                // re-select previous item
                if (LastCommands.Count > 0)
                {
                    SelectedDevCmd = LastCommands[0];
                }
            }

            return appSetts;
        }

        private void SaveLastCommands()
        {
            var appSetts = MainApp.AppModel?.Settings;
            if (appSetts != null)
            {
                // Writes the current list under this terminal's number. Close calls this last.
                appSetts.SetCommandHistory(TerminalNr, LastCommands );
            }
        }

        /// <summary>
        /// Only the command-search flag is re-read from settings here.
        /// </summary>
        public void OnSettingsChanged()
        {
            var appSetts = MainApp.AppModel?.Settings;
            if (appSetts != null)
            {
                IsCmdSearchOn = appSetts.CmdSearchOn;
            }
        }

        public bool IsAddTerminalVisible
        {
            // The setter also raises AddTerminalVisibility, which is computed from this flag and
            // has no stored value.
            get => GetStatusProperty("IsAddTermVisible", defValue: false);
            set
            {
                SetStatusProperty("IsAddTermVisible", value);
                FireChangedEvent("AddTerminalVisibility");
            }
        }

        public bool IsSendCmdEnabled
        {
            get => GetStatusProperty("IsSendCmdEnabled");
            private set => SetStatusProperty("IsSendCmdEnabled", value);
        }

        public bool IsCmdSearchOn
        {
            get => GetStatusProperty("IsCmdSearchOn", defValue: true);
            private set => SetStatusProperty("IsCmdSearchOn", value);
        }

        public bool AddSendCmdCRC
        {
            get => GetStatusProperty("AddSendCmdCRC");
            set => SetStatusProperty("AddSendCmdCRC", value);
        }

        public string AdvertsHidden
        {
            get
            {
                // Returns VS_VISIBLE only in pro mode and VS_HIDDEN otherwise.
                // OnRefreshLicenceInfo raises its change event.
                if (!Licence.IsProMode)
                    return VS_HIDDEN;
                return VS_VISIBLE;
            }
        }

        public bool IsAdvertsShown
        {
            get => GetStatusProperty("IsAdvertsShown", defValue: false);
            set
            {
                SetStatusProperty("IsAdvertsShown", value);
                // The view may not exist yet, as during construction, so the resize call is
                // skipped when TerminalView is null.
                TerminalView?.ResizeAdvert();
            }
        }

        public string AddTerminalVisibility => IsAddTerminalVisible ? VS_VISIBLE : VS_COLLAPSED;

        public string PortName
        {
            get => GetValueProperty("PortName", "Port");
            private set => SetValueProperty("PortName", value);
        }

        public string PortNameFontSize
        {
            get => GetValueProperty("PortNameFontSize", "12");
            private set => SetValueProperty("PortNameFontSize", value);
        }

        public string PortMode
        {
            get => GetValueProperty("PortMode", "9600,8,N,1");
            private set => SetValueProperty("PortMode", value);
        }

        /// <summary>
        /// Computed from HasBigTitle. RefreshTitleImages raises its event after each size change.
        /// </summary>
        public string PortModeVisibility => HasBigTitle ? VS_VISIBLE : VS_COLLAPSED;

        public string ConnectedPortVisibility => IsAddTerminalVisible ? VS_VISIBLE : VS_COLLAPSED;

        public string PlayPauseText
        {
            get => GetValueProperty("PlayPauseText", string.Empty);
            private set => SetValueProperty("PlayPauseText", value);
        }

        public string PlayPauseImage
        {
            get => GetValueProperty("PlayPauseImage", string.Empty);
            private set => SetValueProperty("PlayPauseImage", value);
        }

        public string ConnectedImage
        {
            get => GetValueProperty("ConnectedImage", string.Empty);
            private set => SetValueProperty("ConnectedImage", value);
        }

        public string CloseTerminalImage
        {
            get => GetValueProperty("CloseTerminalImage", string.Empty);
            private set => SetValueProperty("CloseTerminalImage", value);
        }

        public string AddTerminalImage
        {
            get => GetValueProperty("AddTerminalImage", string.Empty);
            private set => SetValueProperty("AddTerminalImage", value);
        }

        public bool IsGNSSInfoHidden
        {
            get => GetStatusProperty("IsGNSSInfoHidden");
            private set
            {
                SetStatusProperty("IsGNSSInfoHidden", value);
                FireChangedEvent("GNSSInfoVisibility");
            }
        }

        public string GNSSInfoVisibility => IsGNSSInfoHidden ? VS_COLLAPSED : VS_VISIBLE;

        public bool IsNovAtelInfoHidden
        {
            get => GetStatusProperty("IsNovAtelInfoHidden");
            private set
            {
                SetStatusProperty("IsNovAtelInfoHidden", value);
                FireChangedEvent("NovAtelInfoVisibility");
            }
        }

        public string NovAtelInfoVisibility => IsNovAtelInfoHidden ? VS_COLLAPSED : VS_VISIBLE;

        public string ToggleTitleSizeText
        {
            get => GetValueProperty("ToggleTitleSizeText", string.Empty);
            private set => SetValueProperty("ToggleTitleSizeText", value);
        }

        public string TermFontSize
        {
            get => GetValueProperty("TermFontSize", "10");
            private set => SetValueProperty("TermFontSize", value);
        }

        public string SelectedDevCmd
        {
            get => GetValueProperty("SelectedDevCmd", string.Empty);
            set => SetValueProperty("SelectedDevCmd", value);
        }

        /// <summary>
        /// No LoggingText value is registered in the constructor. The fallback argument carries the
        /// start or stop text chosen from m_IsRawLogging, and DoLogFile and OnLanguageChanged raise
        /// its event.
        /// </summary>
        public string LoggingText => GetValueProperty("LoggingText", m_IsRawLogging ? LOC_FTR_STOP_LOG : LOC_FTR_START_LOG);

        /// <summary>
        /// Like the GNSS and NOV fields below, the baud rate texts are written with
        /// SetValuePropertySilent.
        /// </summary>
        public string PortBaudrateRead
        {
            get => GetValueProperty("PortBaudrateRead", string.Empty);
            private set => SetValuePropertySilent("PortBaudrateRead", value);
        }

        public string PortBaudrateSend
        {
            get => GetValueProperty("PortBaudrateSend", string.Empty);
            private set => SetValuePropertySilent("PortBaudrateSend", value);
        }

        public string UsedSatCount
        {
            get => GetValueProperty("UsedSatCount", string.Empty);
            private set => SetValuePropertySilent("UsedSatCount", value);
        }

        public string GPSQuality
        {
            get => GetValueProperty("GPSQuality", string.Empty);
            private set => SetValuePropertySilent("GPSQuality", value);
        }

        public string DGPSAge
        {
            get => GetValueProperty("DGPSAge", string.Empty);
            private set => SetValuePropertySilent("DGPSAge", value);
        }

        public string PositionLatitude
        {
            get => GetValueProperty("PositionLatitude", string.Empty);
            private set => SetValuePropertySilent("PositionLatitude", value);
        }

        public string PositionLongitude
        {
            get => GetValueProperty("PositionLongitude", string.Empty);
            private set => SetValuePropertySilent("PositionLongitude", value);
        }

        public string PositionAltitude
        {
            get => GetValueProperty("PositionAltitude", string.Empty);
            private set => SetValuePropertySilent("PositionAltitude", value);
        }

        public string AccuracyPos
        {
            get => GetValueProperty("AccuracyPos", string.Empty);
            private set => SetValuePropertySilent("AccuracyPos", value);
        }

        public string AccuracyAlt
        {
            get => GetValueProperty("AccuracyAlt", string.Empty);
            private set => SetValuePropertySilent("AccuracyAlt", value);
        }

        public string PDOP
        {
            get => GetValueProperty("PDOP", string.Empty);
            private set => SetValuePropertySilent("PDOP", value);
        }

        public string Heading
        {
            get => GetValueProperty("Heading", string.Empty);
            private set => SetValuePropertySilent("Heading", value);
        }

        public string Speed
        {
            get => GetValueProperty("Speed", string.Empty);
            private set => SetValuePropertySilent("Speed", value);
        }

        /// <summary>
        /// => binding with bool? doesn't work
        /// </summary>
        public string ReceiverStatus
        {
            // Returns the invalid marker whenever m_NovIsValid is false, whatever text is stored,
            // so the last status is not shown after NOV data stops.
            get => m_NovIsValid
                        ? GetValueProperty("ReceiverStatus", NMEAHelper.INV_STRING)
                        : NMEAHelper.INV_STRING;
            private set => SetValuePropertySilent("ReceiverStatus", value);
        }

        /// <summary>
        /// The setter stores silently and passes the flag to the server at once. ShowNovAtelStatus
        /// raises the change event itself after setting it.
        /// </summary>
        public bool ParseNovAtelBin
        {
            get => GetStatusProperty("ParseNovAtelBin", defValue: false);
            set
            {
                SetStatusPropertySilent("ParseNovAtelBin", value);
                m_NmeaServer.ParseNovAtelBinary(value);
            }
        }

        /// <summary>
        /// => binding with bool? doesn't work
        /// </summary>
        public bool? RcvErrorStatus
        {
            // Shared pattern of every RcvError property: the stored bool while NOV data is valid,
            // CHK_NULL otherwise. The private setter reads value.Value, and OnNOVReceived always
            // passes a plain bool.
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorStatus", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorStatus", value.Value);
        }


        public bool? RcvErrorTemperature
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorTemperature", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorTemperature", value.Value);
        }

        public bool? RcvErrorVoltage
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorVoltage", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorVoltage", value.Value);
        }

        public bool? RcvErrorAntennaPower
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorAntennaPower", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorAntennaPower", value.Value);
        }

        public bool? RcvErrorLNA
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorLNA", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorLNA", value.Value);
        }

        public bool? RcvErrorDisconnected
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorDisconnected", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorDisconnected", value.Value);
        }

        public bool? RcvErrorShortCircuit
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorShortCircuit", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorShortCircuit", value.Value);
        }

        public bool? RcvErrorOverloadCPU
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorOverloadCPU", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorOverloadCPU", value.Value);
        }

        public bool? RcvErrorCOMOverrun
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorCOMOverrun", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorCOMOverrun", value.Value);
        }

        public bool? RcvErrorLinkOverrun
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorLinkOverrun", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorLinkOverrun", value.Value);
        }

        public bool? RcvErrorInputOverrun
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorInputOverrun", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorInputOverrun", value.Value);
        }

        public bool? RcvErrorAuxOverrun
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorAuxOverrun", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorAuxOverrun", value.Value);
        }

        public bool? RcvErrorOutOfRangeAGC
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorOutOfRangeAGC", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorOutOfRangeAGC", value.Value);
        }

        public bool? RcvErrorJammerDetected
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorJammerDetected", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorJammerDetected", value.Value);
        }

        public bool? RcvErrorResetINS
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorResetINS", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorResetINS", value.Value);
        }

        public bool? RcvErrorIMUCommunication
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorIMUCommunication", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorIMUCommunication", value.Value);
        }

        public bool? RcvErrorAlmanac
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorAlmanac", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorAlmanac", value.Value);
        }

        public bool? RcvErrorPosition
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorPosition", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorPosition", value.Value);
        }

        /// <summary>
        /// Holds the inverted flag from OnNOVReceived, so true here means the message's
        /// ErrorPositionFIX was false.
        /// </summary>
        public bool? RcvErrorPositionFIX
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorPositionFIX", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorPositionFIX", value.Value);
        }

        public bool? RcvErrorClockSteering
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorClockSteering", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorClockSteering", value.Value);
        }

        public bool? RcvErrorClockModel
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorClockModel", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorClockModel", value.Value);
        }

        public bool? RcvErrorOscillator
        {
            get => m_NovIsValid
                        ? GetStatusProperty("RcvErrorOscillator", defValue: false)
                        : CHK_NULL;
            private set => SetStatusPropertySilent("RcvErrorOscillator", value.Value);
        }

        public string VeloNorth
        {
            get => GetValueProperty("VeloNorth", string.Empty);
            private set => SetValuePropertySilent("VeloNorth", value);
        }

        public string DevVeloNorth
        {
            get => GetValueProperty("DevVeloNorth", string.Empty);
            private set => SetValuePropertySilent("DevVeloNorth", value);
        }

        public string VeloEast
        {
            get => GetValueProperty("VeloEast", string.Empty);
            private set => SetValuePropertySilent("VeloEast", value);
        }

        public string DevVeloEast
        {
            get => GetValueProperty("DevVeloEast", string.Empty);
            private set => SetValuePropertySilent("DevVeloEast", value);
        }

        public string VeloUp
        {
            get => GetValueProperty("VeloUp", string.Empty);
            private set => SetValuePropertySilent("VeloUp", value);
        }

        public string DevVeloUp
        {
            get => GetValueProperty("DevVeloUp", string.Empty);
            private set => SetValuePropertySilent("DevVeloUp", value);
        }

        public string Roll
        {
            get => GetValueProperty("Roll", string.Empty);
            private set => SetValuePropertySilent("Roll", value);
        }

        public string DevRoll
        {
            get => GetValueProperty("DevRoll", string.Empty);
            private set => SetValuePropertySilent("DevRoll", value);
        }

        public string Pitch
        {
            get => GetValueProperty("Pitch", string.Empty);
            private set => SetValuePropertySilent("Pitch", value);
        }

        public string DevPitch
        {
            get => GetValueProperty("DevPitch", string.Empty);
            private set => SetValuePropertySilent("DevPitch", value);
        }

        public string Azimuth
        {
            get => GetValueProperty("Azimuth", string.Empty);
            private set => SetValuePropertySilent("Azimuth", value);
        }

        public string DevAzimuth
        {
            get => GetValueProperty("DevAzimuth", string.Empty);
            private set => SetValuePropertySilent("DevAzimuth", value);
        }

        /// <summary>
        /// Cleared only by InsPosVelo messages. NOV timeout and ResetGnssStatus set it again, and
        /// its setter raises NovDataVisibility.
        /// </summary>
        public bool IsNovDataHidden
        {
            get => GetStatusProperty("IsNovDataHidden");
            set
            {
                SetStatusProperty("IsNovDataHidden", value);
                FireChangedEvent("NovDataVisibility");
            }
        }

        public string NovDataVisibility => IsNovDataHidden ? VS_COLLAPSED : VS_VISIBLE;

        /// <summary>
        /// refresh text in current language
        /// </summary>
        public override void OnLanguageChanged()
        {
            // The texts stored as values are set again because they hold the LOC_ strings as they
            // were when assigned. LoggingText only needs its event, since its getter reads the
            // LOC_ texts on each call.
            base.OnLanguageChanged();
            FireChangedEvent("LoggingText");
            PlayPauseText = m_PauseData ? LOC_FTR_PLAY : LOC_FTR_PAUSE;
            ToggleTitleSizeText = HasBigTitle
                                    ? LOC_HDR_MENU_REDUCE
                                    : LOC_HDR_MENU_ENLARGE;
        }


        /// <summary>
        /// avoids duplicate/deprecated resource items
        /// </summary>
        private string GetLocalText(Localizer.SubGroup subGroup, string node)
        {
            // Every lookup uses the TerminalView group; only the sub group and node differ, for
            // example Footer and Play for LOC_FTR_PLAY.
            return Localizer.GetText(Localizer.ViewGroup.TerminalView, subGroup, node);
        }

        // dynamic title text
        public string LOC_GNSS_POS => GetLocalText(Localizer.SubGroup.GnssStatus, "Position");
        public string LOC_GNSS_SAT => GetLocalText(Localizer.SubGroup.GnssStatus, "Satellites");
        public string LOC_GNSS_RMSH => GetLocalText(Localizer.SubGroup.GnssStatus, "RMSH");
        public string LOC_GNSS_RMSV => GetLocalText(Localizer.SubGroup.GnssStatus, "RMSV");
        public string LOC_GNSS_STATUS => GetLocalText(Localizer.SubGroup.GnssStatus, "GpsStatus");
        public string LOC_GNSS_AGE => GetLocalText(Localizer.SubGroup.GnssStatus, "DGpsAge");
        public string LOC_GNSS_PDOP => GetLocalText(Localizer.SubGroup.GnssStatus, "PDOP");
        public string LOC_GNSS_HEADING => GetLocalText(Localizer.SubGroup.GnssStatus, "Heading");
        public string LOC_GNSS_SPEED => GetLocalText(Localizer.SubGroup.GnssStatus, "Speed");
        public string LOC_GNSS_VELOCITY => GetLocalText(Localizer.SubGroup.GnssStatus, "Velocity");
        public string LOC_GNSS_ATTITUDE => GetLocalText(Localizer.SubGroup.GnssStatus, "Attitude");
        public string LOC_GNSS_ATT_ROLL => GetLocalText(Localizer.SubGroup.GnssStatus, "Roll");
        public string LOC_GNSS_ATT_PITCH => GetLocalText(Localizer.SubGroup.GnssStatus, "Pitch");
        public string LOC_GNSS_ATT_YAW => GetLocalText(Localizer.SubGroup.GnssStatus, "Yaw");

        // dynamic header text
        public string LOC_NOV_ERROR => GetLocalText(Localizer.SubGroup.NovatelStatus, "ReceiverError");
        public string LOC_NOV_PARSE => GetLocalText(Localizer.SubGroup.NovatelStatus, "ParseBinary");
        public string LOC_NOV_DEVICE => GetLocalText(Localizer.SubGroup.NovatelStatus, "DeviceStatus");
        public string LOC_NOV_BUFFER => GetLocalText(Localizer.SubGroup.NovatelStatus, "BufferOverrun");
        public string LOC_NOV_IMU => GetLocalText(Localizer.SubGroup.NovatelStatus, "ImuClock");

        public string LOC_HDR_MENU_SHOW_ADS => GetLocalText(Localizer.SubGroup.Menu, "ShowAds");
        public string LOC_HDR_MENU_ENLARGE => GetLocalText(Localizer.SubGroup.Menu, "EnlargeHeader");
        public string LOC_HDR_MENU_REDUCE => GetLocalText(Localizer.SubGroup.Menu, "ReduceHeader");
        public string LOC_HDR_MENU_SHOW_GNSS => GetLocalText(Localizer.SubGroup.Menu, "ShowGnssStatus");
        public string LOC_HDR_MENU_SHOW_NOV => GetLocalText(Localizer.SubGroup.Menu, "ShowNovatelStatus");
        public string LOC_HDR_MENU_FONT_SIZE => GetLocalText(Localizer.SubGroup.Menu, "TerminalFontSize");
        public string LOC_HDR_FILESPEED => GetLocalText(Localizer.SubGroup.Global, "FileSpeed");
        // Tooltips
        public string LOC_TOOLTIP_ADD => GetLocalText(Localizer.SubGroup.Global, "TooltipsAddTerminal");
        public string LOC_TOOLTIP_CLOSE => GetLocalText(Localizer.SubGroup.Global, "TooltipsCloseTerminal");
        // footer
        public string LOC_FTR_SEND_FILE => GetLocalText(Localizer.SubGroup.Footer, "SendFile");
        /// <summary>
        /// These two supply LoggingText's fallback, chosen by m_IsRawLogging.
        /// </summary>
        public string LOC_FTR_START_LOG => GetLocalText(Localizer.SubGroup.Footer, "StartLog");
        public string LOC_FTR_STOP_LOG => GetLocalText(Localizer.SubGroup.Footer, "StopLog");
        public string LOC_FTR_SEND_CMD => GetLocalText(Localizer.SubGroup.Footer, "SendCmd");
        public string LOC_FTR_CLEAR => GetLocalText(Localizer.SubGroup.Footer, "Clear");
        /// <summary>
        /// DoTogglePause and OnLanguageChanged label the button with Play while paused and with
        /// Pause while running.
        /// </summary>
        public string LOC_FTR_PLAY => GetLocalText(Localizer.SubGroup.Footer, "Play");
        public string LOC_FTR_PAUSE => GetLocalText(Localizer.SubGroup.Footer, "Pause");
        public string LOC_FTR_ADD_CRC => GetLocalText(Localizer.SubGroup.Footer, "AddCrc");
    }
}
