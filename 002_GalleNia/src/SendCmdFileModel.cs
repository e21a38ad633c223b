/*
 * Sends the lines of a text file to the terminal as commands, one at a time. LoadCommands keeps
 * each non-blank line with its leading whitespace removed. Send starts a run, and SendNextCmd
 * advances the shared cursor m_ActCmdIndex and sends the command it points to. In single mode each
 * command waits on a Yes/No/Cancel message box, and after Yes the next step is posted to the
 * application queue. Otherwise each send starts a System.Timers.Timer whose tick sends the next
 * command. When an Acknowledge text is set, an ack from the NMEA client stops the timer and sends
 * the next command early. Close unsubscribes, stops any run and stores the file path in the
 * settings.
 */
using CoreNET;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace GalleNia {

    // -------------------------------------------------------------

    public class SendCmdFileModel : BaseModel {

        private TerminalViewModel       m_TermModel;
        private List<string>            m_CmdList;
        /// <summary>
        /// Created for each timed run in SendCommands; its Elapsed event is raised on a thread-pool
        /// thread, not on the UI thread.
        /// </summary>
        private System.Timers.Timer     m_CmdTimer;
        /// <summary>
        /// Taken by the timer and the ack handler, which run on different threads, so they handle
        /// one command at a time.
        /// </summary>
        private readonly object         m_CmdLock = new object();
        /// <summary>
        /// Index of the last command sent, and -1 before a run because SendNextCmd increments
        /// first. A value equal to the list count marks the run as ended or stopped.
        /// </summary>
        private int                     m_ActCmdIndex = -1;
        /// <summary>
        /// Set by SendCommands; true only for a timed run with a non-blank Acknowledge.
        /// </summary>
        private bool                    m_CheckAck;
        /// <summary>
        /// Set from the dialog's Loaded handler and used as the owner of the single-mode message
        /// boxes.
        /// </summary>
        private SendCmdFileDlg          m_CmdDlg;
        private IpcNMEAClient           m_NmeaClient;
        

        public SendCmdFileModel(TerminalViewModel termModel, IpcNMEAClient nmeaClient) {
            m_TermModel = termModel;
            AddValueProperty("SelectedFile", string.Empty);
            AddValueProperty("WaitAfterSend", "1");
            // The counters are held as strings in the form "N.0", the format that LoadCommands and
            // SendNextCmd write.
            AddValueProperty("CmdListCount", "1.0");
            AddValueProperty("ActCmdIndex", "0.0");
            AddValueProperty("ActCmdText", string.Empty);
            AddValueProperty("Acknowledge", string.Empty);
            AddStatusProperty("SingleCmdMode", false);

            MainAppModel appModel = MainApp.AppModel;
            Localizer = appModel.Localizer;
            SelectFile = new RelayCmd(DoSelectFile);
            Send = new RelayCmd(DoSend);
            Stop = new RelayCmd(DoStop);
            ClearTerminal = new RelayCmd(DoClearTerminal);

            m_NmeaClient = nmeaClient;
            // Matched by the unsubscribe in Close.
            m_NmeaClient.OnDevCommandGotAck += OnDevCommandGotAck;

            // The last file from the settings is loaded at once; if that file no longer exists,
            // LoadCommands leaves m_CmdList null.
            SelectedFile = appModel.Settings.CommandFile;
            if (!string.IsNullOrWhiteSpace(SelectedFile)) {
                LoadCommands();
            }            
        }

        public override void Close() {
            // Unsubscribe first so the client no longer calls into this model once the dialog has
            // closed, and stop a run still going on, as the Stop button does.
            m_NmeaClient.OnDevCommandGotAck -= OnDevCommandGotAck;
            DoStop(null);

            // The null-conditional lets Close finish when no application model is available;
            // otherwise the selected file is kept as CommandFile.
            AppSettings settings = MainApp.AppModel?.Settings;
            if (settings != null) {
                settings.CommandFile = SelectedFile;
            }            
        }

        public void SetCmdDialog(SendCmdFileDlg dlg) {
            m_CmdDlg = dlg;
        }

        /// <summary>
        /// Resets the list and counters first, so a missing file leaves m_CmdList null and Send
        /// does nothing. Example: the lines "  AT", an empty line and a tab-indented "GO" give the
        /// commands "AT" and "GO", with CmdListCount "2.0". Only leading whitespace is trimmed.
        /// </summary>
        private void LoadCommands() {
            m_CmdList = null;
            ActCmdText = string.Empty;
            CmdListCount = "1.0";
            ActCmdIndex = "0.0";
            if (File.Exists(SelectedFile)) {
                m_CmdList = new List<string>();
                StreamReader sr = new StreamReader(SelectedFile);
                string line;
                while ((line = sr.ReadLine()) != null) {
                    line = line.TrimStart();
                    if (line.Length > 0) {
                        m_CmdList.Add(line);
                    }
                }
                sr.Close();
                CmdListCount = string.Format("{0}.0", m_CmdList.Count);
                ActCmdText = string.Format("{0} {1}", m_CmdList.Count, LOC_INFO_CMDS_LOADED);
            }
        }

        /// <summary>
        /// Needs a loaded m_CmdList, which DoSend checks. Stops the timer of any earlier run, sets
        /// up the mode and sends the first command directly; the timer starts only after that first
        /// send.
        /// </summary>
        private void SendCommands() {
            if (m_CmdList.Count > 0) {
                // The timer of a run still going on is stopped, so it sends no more commands.
                if (m_CmdTimer != null) {
                    m_CmdTimer.Stop();
                }
                if (SingleCmdMode) {
                    m_CheckAck = false;
                }
                else {
                    // Worked values: "2" gives 2000 ms, and "0.1" or any other text with a dot
                    // gives 100 ms. "0", or text that doesn't parse, leaves 0, which Math.Max
                    // raises to 10 ms.
                    int waitTime = 0;
                    //WaitAfterSend
                    if (WaitAfterSend.IndexOf('.') >= 0) {
                        waitTime = 100; // wait for decimal numbers is in 1/10 seconds
                    }
                    else if (int.TryParse(WaitAfterSend, out waitTime)) {
                        waitTime = 1000 * waitTime;
                    }
                    m_CheckAck = !string.IsNullOrWhiteSpace(Acknowledge);
                    m_CmdTimer = new System.Timers.Timer(Math.Max(10, waitTime));
                    m_CmdTimer.Elapsed += OnCommandTimer;
                }
                m_ActCmdIndex = -1;
                SendNextCmd();
            }
        }

        /// <summary>
        /// Ticks arrive on a pool thread, and the lock keeps a tick from running SendNextCmd
        /// alongside OnDevCommandGotAck.
        /// </summary>
        private void OnCommandTimer(object sender, ElapsedEventArgs e) {
            lock (m_CmdLock) {
                SendNextCmd();
            }
        }

        /// <summary>
        /// Advances the cursor before using it. With three commands, successive calls send indexes
        /// 0, 1 and 2 and show "1.0" to "3.0"; the fourth call finds index 3, then stops and drops
        /// the timer. Any call after Stop or Cancel likewise ends the run instead of sending.
        /// </summary>
        private void SendNextCmd() {
            if (++m_ActCmdIndex >= m_CmdList.Count) {
                if (m_CmdTimer != null) {
                    m_CmdTimer.Stop();
                    m_CmdTimer = null;
                }
            }
            else {
                ActCmdIndex = string.Format("{0}.0", (m_ActCmdIndex + 1));
                ActCmdText = m_CmdList[m_ActCmdIndex];
                if (SingleCmdMode) {
                    // autosend single commands. Wait for user confirmation
                    MsgBox msgBox = new MsgBox();
                    // Modal over m_CmdDlg, so the run pauses here until the user answers; after
                    // Yes, the command goes out without an Acknowledge text.
                    MessageBoxResult result = msgBox.ShowModal(LOC_MSGBOX_SEND_TITLE, ActCmdText, m_CmdDlg);
                    if (MessageBoxResult.Yes == result) {
                        m_TermModel.SendCommand(ActCmdText);

                        // Post message into the main application queue, so it can
                        // wait for other pending events
                        MainApp.Current?.Post(() => {
                            SendNextCmd();
                        });
                    }
                    else if (MessageBoxResult.No == result) {
                        // skip this command and send the next command
                        SendNextCmd();
                    }
                    else if (MessageBoxResult.Cancel == result) {
                        // stop sending commands by simulating a stop button
                        m_ActCmdIndex = m_CmdList.Count;
                        ActCmdIndex = string.Format("{0}.0", m_ActCmdIndex);
                    }
                }
                else {
                    // send the next command and start the wait timer
                    m_TermModel.SendCommand(ActCmdText, Acknowledge);
                    // m_CmdTimer is set here because SendCommands created it for a run with single
                    // mode off.
                    m_CmdTimer.Start();
                }
            }
        }

        // -- public commands ----------------------

        public RelayCmd SelectFile { get; private set; }
        /// <summary>
        /// If the current path yields no directory, or GetDirectoryName throws, the picker opens at
        /// its default folder. A picked file is loaded at once, while a cancelled dialog keeps the
        /// current list.
        /// </summary>
        private void DoSelectFile(object arg) {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = Properties.Resources.FILTER_ALL;
            try {
                string path = Path.GetDirectoryName(SelectedFile);
                if (path != null) {
                    fileDlg.InitialDirectory = path;
                }
            }
            catch (Exception) {
            }
            bool? success = fileDlg.ShowDialog();
            if (success.HasValue && success.Value) {
                SelectedFile = fileDlg.FileName;
                LoadCommands();
            }
        }

        public RelayCmd Send { get; private set; }
        /// <summary>
        /// Does nothing until a non-empty file is loaded, and clears the shown command before the
        /// run starts.
        /// </summary>
        private void DoSend(object arg) {
            if (m_CmdList != null && m_CmdList.Count > 0) {
                ActCmdText = string.Empty;
                ActCmdIndex = "0";
                SendCommands();
            }
        }

        public RelayCmd Stop { get; private set; }
        /// <summary>
        /// Stops the timer but keeps the object, so a late ack finds it disabled and is ignored.
        /// Setting the cursor to the count makes any pending SendNextCmd, such as one posted in
        /// single mode, end the run instead of sending.
        /// </summary>
        private void DoStop(object arg) {
            if (m_CmdTimer != null) {
                m_CmdTimer.Stop();
            }
            if (m_CmdList != null) {
                m_ActCmdIndex = m_CmdList.Count;
                ActCmdIndex = string.Format("{0}.0", m_ActCmdIndex);
            }
        }

        public RelayCmd ClearTerminal { get; private set; }

        private void DoClearTerminal(object arg) {
            // Forwards to the terminal's own clear command with the same argument.
            m_TermModel.ClearTerminal.Execute(arg);
        }

        // -- eventhandler -------------------------

        private void OnDevCommandGotAck(DeviceCommand cmd) {
            // Acks drive the sequence only while a timed run started with an Acknowledge text
            // waits on its running timer. Stopping the timer first keeps the pending wait from
            // sending a second command.
            if (m_CheckAck) {
                lock (m_CmdLock) {
                    if (m_CmdTimer != null && m_CmdTimer.Enabled) {
                        m_CmdTimer.Stop();

                        TraceLog.LogDebug("ACK: SendNextCMD");
                        SendNextCmd();
                    }
                }
            }
        }
        
        // -- propertie -----------------------------------

        public string SelectedFile {
            get { return GetValueProperty("SelectedFile", string.Empty); }
            set { SetValueProperty("SelectedFile", value);}
        }

        public string WaitAfterSend {
            get { return GetValueProperty("WaitAfterSend", string.Empty); }
            set { SetValueProperty("WaitAfterSend", value); }
        }

        public string CmdListCount {
            get { return GetValueProperty("CmdListCount", string.Empty); }
            set { SetValueProperty("CmdListCount", value); }
        }

        public string ActCmdIndex {
            get { return GetValueProperty("ActCmdIndex", string.Empty); }
            set { SetValueProperty("ActCmdIndex", value); }
        }

        public string ActCmdText {
            get { return GetValueProperty("ActCmdText", string.Empty); }
            set { SetValueProperty("ActCmdText", value); }
        }

        public string Acknowledge {
            get { return GetValueProperty("Acknowledge", string.Empty); }
            set { SetValueProperty("Acknowledge", value); }
        }

        /// <summary>
        /// IsNotSingleMode is derived from this flag, so its change event is raised here as well.
        /// </summary>
        public bool SingleCmdMode {
            get { return GetStatusProperty("SingleCmdMode"); }
            set {
                SetStatusProperty("SingleCmdMode", value);
                FireChangedEvent("IsNotSingleMode");
            }
        }

        public bool IsNotSingleMode {
            get { return !SingleCmdMode; }
        }

        public string[] WaitTimeList {
            // Choices for WaitAfterSend: "0.1" is the only one that takes the 100 ms branch in
            // SendCommands, and "0" ends up at the 10 ms floor.
            get { return new string[] { "0", "0.1", "1", "2", "5", "10" }; }
        }

        // ---------------- LOCALIZED-TAG's ---------------

        // $$ LOCALIZE
        private string GetLocalText(string node) {
            // Looks up a label in the Dialogs/SendCommandFile part of the localizer; the LOC_
            // properties read it on every get.
            return Localizer.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.SendCommandFile, node);
        }

        public string LOC_DLG_TITLE {
            get { return GetLocalText("Title"); }
        }

        public string LOC_GRP_FILE {
            get { return GetLocalText("FileTitle"); }
        }

        public string LOC_GRP_SETTINGS {
            get { return GetLocalText("SettingsTitle"); }
        }

        public string LOC_SINGLE_MODE {
            get { return GetLocalText("SettingsSingleMode"); }
        }

        public string LOC_WAIT_SEND {
            get { return GetLocalText("SettingsWaitAfterSend"); }
        }

        public string LOC_ACKNOWLEDGE {
            get { return GetLocalText("SettingsAcknowledge"); }
        }

        public string LOC_WAIT_ACK_HINT {
            get { return GetLocalText("SettingsAckHint"); }
        }

        /// <summary>
        /// LoadCommands appends this after the count in ActCmdText.
        /// </summary>
        public string LOC_INFO_CMDS_LOADED {
            get { return GetLocalText("InfoCmdsLoaded"); }
        }

        /// <summary>
        /// Title of the per-command confirmation box in single mode.
        /// </summary>
        public string LOC_MSGBOX_SEND_TITLE {
            get { return GetLocalText("MsgBoxSendTitle"); }
        }

        public string LOC_BTN_CLEAR {
            get { return GetLocalText("ButtonsClear"); }
        }

        public string LOC_BTN_STOP {
            get { return GetLocalText("ButtonsStop"); }
        }

        public string LOC_BTN_SEND {
            get { return GetLocalText("ButtonsSend"); }
        }

    }
}
