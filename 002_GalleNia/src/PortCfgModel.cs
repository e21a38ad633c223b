/*
 * Backs the port configuration dialog. The constructor copies the terminal's current serial,
 * TCP/IP and file-simulation settings into string and flag properties that the view binds to, and
 * the user edits those. Save turns the strings back into new SerialMode and TcpIpMode objects
 * through PortHelper. Connect calls Save and then either disconnects at once or records that a
 * connection is wanted. The outcome is left in Action and the two mode properties for the caller
 * to read, and this model never opens a connection itself. The terminal's connected state decides
 * the button text and whether the type and serial controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows;
using CoreNET;
using Microsoft.Win32;

namespace GalleNia {
    // -------------------------------------------------------------
    // Model for port configuration dialog

    public class PortCfgModel : BaseModel {

        /// <summary>
        /// Outcome of the dialog, read through Action: Update after construction or Save,
        /// Disconnect after Connect closed an open connection, and Connect when a connection should
        /// be opened.
        /// </summary>
        public enum ConnectAction {
            Connect,
            Disconnect,
            Update,
            Change = Connect    // read by TerminalViewModel: the same value as Connect
        }

        /// <summary>
        /// Terminal whose settings are shown; its IsConnected state drives the button text and
        /// which controls are enabled.
        /// </summary>
        private TerminalViewModel   m_TermModel;
        /// <summary>
        /// Selected serial port; only its Name is used, when Save builds the SerialMode.
        /// </summary>
        private PortInfo            m_PortInfo;


        /// <summary>
        /// The named properties are added with their defaults first, because the property accessors
        /// below get and set them by the same names.
        /// </summary>
        public PortCfgModel(TerminalViewModel termModel) {
            AddValueProperty("ConnectText", string.Empty);
            AddValueProperty("ConnectType", string.Empty);
            AddValueProperty("Baud", string.Empty);
            AddValueProperty("Parity", string.Empty);
            AddValueProperty("DataBits", string.Empty);
            AddValueProperty("StopBits", string.Empty);
            AddValueProperty("TcpPort", string.Empty);
            AddValueProperty("TcpHost", string.Empty);
            AddValueProperty("IpAddress", string.Empty);
            AddValueProperty("SimuFilePath", string.Empty);
            AddValueProperty("WaitOnReadFmt", string.Empty);
            AddStatusProperty("SimuFileReplay", false);
            AddStatusProperty("SerialEnabled", false);
            AddStatusProperty("ConTypeEnabled", true);

            MainAppModel model = MainApp.AppModel;
            Localizer = model.Localizer;
            ReloadPortList = new RelayCmd(DoReloadPortList);
            SelectFile = new RelayCmd(DoSelectFile);

            m_TermModel = termModel;
            // m_TermModel must be assigned before these two calls, since both read IsConnected.
            // While connected, the button reads Disconnect and the type and serial controls are
            // disabled.
            SetConnectText(!m_TermModel.IsConnected);
            SetConnectionType(termModel.TerminalType);
            SerialMode = termModel.SerialMode;
            Baud = SerialMode.BaudRate.ToString();
            Parity = SerialMode.Parity.ToString();
            DataBits = SerialMode.DataBits.ToString();
            StopBits = SerialMode.StopBits.ToString();
            // A new PortInfo that holds only the current port name, so the old selection is kept
            // until the view sets SerialPortInfo from PortList.
            m_PortInfo = new PortInfo();
            m_PortInfo.Name = SerialMode.PortName;
            TcpIpMode = termModel.TcpIpMode;
            ushort port = TcpIpMode.PortNr;
            IpAddress = TcpIpMode.IpAddress;
            TcpHost = TcpIpMode.HostName;
            // A port number of 0 shows as an empty field; Save passes the field text back through
            // PortHelper.GetTcpPort.
            TcpPort = port == 0 ? "" : port.ToString();
            SimuFilePath = termModel.SimuFilePath;
            SimuReadTicks = termModel.SimuReadTicks;
            SimuFileReplay = termModel.SimuFileReplay;

            // Merely opening the dialog counts as Update.
            Action = ConnectAction.Update;
        }

        public override void Close() {}

        /// <summary>
        /// Maps the type to the name of its radio property and stores it in ConnectType, which the
        /// Type getters compare against. Any value other than TcpIp or File falls back to
        /// TypeSerial.
        /// </summary>
        private void SetConnectionType(TerminalViewModel.ConnectType conType) {
            string propName = "TypeSerial";
            if (TerminalViewModel.ConnectType.TcpIp == conType) {
                propName = "TypeTcpIp";
            }
            else if (TerminalViewModel.ConnectType.File == conType) {
                propName = "TypeFile";
            }
            SetRadioButtonProperty("ConnectType", propName);
            SerialEnabled = !m_TermModel.IsConnected;
        }

        /// <summary>
        /// true shows the Connect label and unlocks the serial and type controls; false shows
        /// Disconnect and locks them while a connection is open.
        /// </summary>
        private void SetConnectText(bool showConnect) {
            ConnectText = showConnect ? LOC_BTN_CONNECT : LOC_BTN_DISCONNECT;
            SerialEnabled = showConnect;
            ConTypeEnabled = showConnect;
        }

        /// <summary>
        /// Builds new mode objects from the edited text instead of changing the ones taken from the
        /// terminal, so this method changes nothing on the terminal itself. Only the serial and
        /// TCP/IP settings are packed here; the simulation values stay in their own properties.
        /// Resets Action to Update, which Connect may then overwrite.
        /// </summary>
        public void Save() {
            SerialMode mode = new SerialMode();
            mode.PortName = m_PortInfo.Name;
            mode.BaudRate = PortHelper.GetBaudRate(Baud);
            mode.Parity = PortHelper.GetParity(Parity);
            mode.StopBits = PortHelper.GetStopBits(StopBits);
            mode.DataBits = PortHelper.GetDataBits(DataBits);
            SerialMode = mode;

            TcpIpMode tcpIpMode = new TcpIpMode();
            tcpIpMode.HostName = TcpHost;
            tcpIpMode.IpAddress = IpAddress;
            tcpIpMode.PortNr = PortHelper.GetTcpPort(TcpPort);
            TcpIpMode = tcpIpMode;

            Action = ConnectAction.Update;
        }

        /// <summary>
        /// Returns true when the caller should open a connection with the saved settings. If the
        /// terminal is already connected, it disconnects here, restores the Connect label and
        /// returns false with Action set to Disconnect, so the same button toggles.
        /// </summary>
        public bool Connect() {
            Save();
            if (m_TermModel.IsConnected) {
                m_TermModel.Disconnect();
                SetConnectText(true);
                Action = ConnectAction.Disconnect;
                return false;
            }
            Action = ConnectAction.Connect;
            return true;
        }

        public RelayCmd ReloadPortList { get; private set; }
        /// <summary>
        /// PortList reads the application-wide list on every get, so after rereading the list only
        /// a change event is needed for the view to show the new ports.
        /// </summary>
        private void DoReloadPortList(object arg) {
            MainApp.AppModel.ReadPortList();
            FireChangedEvent("PortList");
        }

        public RelayCmd SelectFile { get; private set; }
        /// <summary>
        /// If SimuFilePath yields no directory, or Path.GetDirectoryName throws on it, the dialog
        /// opens at its default folder. A false or null result leaves the path unchanged.
        /// </summary>
        private void DoSelectFile(object arg) {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = Properties.Resources.FILTER_LOG;
            try {
                string path = Path.GetDirectoryName(SimuFilePath);
                if (path != null) {
                    fileDlg.InitialDirectory = path;
                }
            }
            catch (Exception) {
            }
            bool? success = fileDlg.ShowDialog();
            if (success.HasValue && success.Value) {
                SimuFilePath = fileDlg.FileName;
            }
        }

        public SerialMode SerialMode { get; private set; }

        public TcpIpMode TcpIpMode { get; private set; }

        public ConnectAction Action { get; private set; }

        /// <summary>
        /// A plain auto-property, unlike the value properties, so setting it raises no change
        /// event.
        /// </summary>
        public int SimuReadTicks { get; set; }

        // -- propertie ----------------------

        public bool TypeSerial {
            // Each Type getter is true when ConnectType holds its own name. The setters ignore the
            // bound value and always select their own type, which also reapplies SerialEnabled.
            get { return IsValuePropertySet("ConnectType", "TypeSerial"); }
            set { SetConnectionType(TerminalViewModel.ConnectType.Serial); }
        }

        public bool TypeTcpIp {
            get { return IsValuePropertySet("ConnectType", "TypeTcpIp"); }
            set { SetConnectionType(TerminalViewModel.ConnectType.TcpIp); }
        }

        public bool TypeFile {
            get { return IsValuePropertySet("ConnectType", "TypeFile"); }
            set { SetConnectionType(TerminalViewModel.ConnectType.File); }
        }

        public string ConnectText {
            get { return GetValueProperty("ConnectText", string.Empty); }
            private set { SetValueProperty("ConnectText", value); }
        }

        public List<PortInfo> PortList {
            // Shared with the application model; DoReloadPortList refreshes it.
            get { return MainApp.AppModel.PortList; }
        }

        public string[] BaudList {
            // The choice lists come from PortHelper, the same helper Save uses to parse the chosen
            // strings.
            get { return PortHelper.GetBaudList(); }
        }

        public string[] DataBitsList {
            get { return PortHelper.GetDataBitsList(); }
        }

        public string[] ParityList {
            get { return PortHelper.GetParityList(); }
        }

        public string[] StopBitsList {
            get { return PortHelper.GetStopBitsList(); }
        }

        public PortInfo SerialPortInfo {
            // Holds the selected port, and Save reads only its Name. A reloaded list without the
            // selected port clears the selection, which keeps the last port.
            get { return m_PortInfo; }
            set { if (null != value) m_PortInfo = value; }
        }

        public string Baud {
            get { return GetValueProperty("Baud", string.Empty); }
            set { SetValueProperty("Baud", value); }
        }

        public string DataBits {
            get { return GetValueProperty("DataBits", string.Empty); }
            set { SetValueProperty("DataBits", value); }
        }

        public string Parity {
            get { return GetValueProperty("Parity", string.Empty); }
            set { SetValueProperty("Parity", value); }
        }

        public string StopBits {
            get { return GetValueProperty("StopBits", string.Empty); }
            set { SetValueProperty("StopBits", value); }
        }

        public string TcpHost {
            get { return GetValueProperty("TcpHost", string.Empty); }
            set { SetValueProperty("TcpHost", value); }
        }

        public string IpAddress {
            get { return GetValueProperty("IpAddress", string.Empty); }
            set { SetValueProperty("IpAddress", value); }
        }

        public string TcpPort {
            get { return GetValueProperty("TcpPort", string.Empty); }
            set { SetValueProperty("TcpPort", value); }
        }

        public string SimuFilePath {
            get { return GetValueProperty("SimuFilePath", string.Empty); }
            set { SetValueProperty("SimuFilePath", value); }
        }

        public bool SimuFileReplay {
            get { return GetStatusProperty("SimuFileReplay"); }
            set { SetStatusProperty("SimuFileReplay", value); }
        }

        public bool SerialEnabled {
            // SerialEnabled is set by SetConnectText and SetConnectionType, while ConTypeEnabled
            // is set only by SetConnectText; each getter passes its registered default.
            get { return GetStatusProperty("SerialEnabled", false); }
            private set { SetStatusProperty("SerialEnabled", value); }
        }

        public bool ConTypeEnabled {
            get { return GetStatusProperty("ConTypeEnabled", true); }
            private set { SetStatusProperty("ConTypeEnabled", value); }
        }

        // ---------------- LOCALIZED-TAG's ---------------

        // $$ LOCALIZE
        private string GetLocalText(string node) {
            // Looks up a label by node name in the Dialogs/PortConfig part of the localizer; each
            // LOC_ property below asks again on every read.
            return Localizer.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.PortConfig, node);
        }

        public string LOC_DLG_PORTCFG_TITLE {
            get { return GetLocalText("Title"); }
        }

        public string LOC_GRP_TYPE {
            get { return GetLocalText("ConnectionTypeTitle"); }
        }

        public string LOC_TYPE_SERIAL {
            get { return GetLocalText("ConnectionTypeSerial"); }
        }

        public string LOC_TYPE_TCPIP {
            get { return GetLocalText("ConnectionTypeTcpIp"); }
        }

        public string LOC_TYPE_FILE {
            get { return GetLocalText("ConnectionTypeFile"); }
        }

        public string LOC_GRP_PORT {
            get { return GetLocalText("PortSettingsTitle"); }
        }

        public string LOC_PORT_PORT {
            get { return GetLocalText("PortSettingsPort"); }
        }

        public string LOC_PORT_BAUD {
            get { return GetLocalText("PortSettingsBaud"); }
        }

        public string LOC_PORT_DATA {
            get { return GetLocalText("PortSettingsData"); }
        }

        public string LOC_PORT_PARITY {
            get { return GetLocalText("PortSettingsParity"); }
        }

        public string LOC_PORT_STOP {
            get { return GetLocalText("PortSettingsStop"); }
        }

        public string LOC_GRP_TCPIP {
            get { return GetLocalText("TcpIpSettingsTitle"); }
        }

        public string LOC_TCPIP_HOST {
            get { return GetLocalText("TcpIpSettingsHost"); }
        }

        public string LOC_TCPIP_ADDRESS {
            get { return GetLocalText("TcpIpSettingsAddress"); }
        }

        public string LOC_TCPIP_PORT {
            get { return GetLocalText("TcpIpSettingsPort"); }
        }

        public string LOC_GRP_FILE {
            get { return GetLocalText("FileSettingsTitle"); }
        }

        public string LOC_SIMU_PATH {
            get { return GetLocalText("FileSettingsSimulation"); }
        }

        public string LOC_SIMU_REPLAY {
            get { return GetLocalText("FileSettingsReplay"); }
        }

        public string LOC_SIMU_SPEED {
            get { return GetLocalText("FileSettingsReadSpeed"); }
        }

        public string LOC_SIMU_SPEED_SLOW {
            get { return GetLocalText("FileSettingsReadSlow"); }
        }

        public string LOC_SIMU_SPEED_FAST {
            get { return GetLocalText("FileSettingsReadFast"); }
        }

        public string LOC_BTN_SAVE {
            get { return GetLocalText("ButtonsSave"); }
        }

        /// <summary>
        /// Also used by SetConnectText for the toggling button, together with LOC_BTN_DISCONNECT.
        /// </summary>
        public string LOC_BTN_CONNECT {
            get { return GetLocalText("ButtonsConnect"); }
        }

        public string LOC_BTN_DISCONNECT {
            get { return GetLocalText("ButtonsDisconnect"); }
        }
    }

}
