namespace GalleNia
{
    using CoreNET;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Management;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// EVVOZO-Terminal application model
    /// </summary>
    public class MainAppModel : BaseModel
    {
        /// <summary>
        /// Last previously used licence internal version
        /// </summary>
        internal const uint APP_INT_VERSION = 100;

        /// <summary>
        /// Licence management
        /// </summary>
        private Licence m_Licence;

        /// <summary>
        /// List of available (physicaly) system ports
        /// </summary>
        private List<PortInfo> m_PortList;

        /// <summary>
        /// Foreground colour of GGA lines
        /// </summary>
        private SolidColorBrush m_ColorGGA;

        /// <summary>
        /// Foreground colour of GSA lines
        /// </summary>
        private SolidColorBrush m_ColorGSA;

        /// <summary>
        /// Foreground colour of GST lines
        /// </summary>
        private SolidColorBrush m_ColorGST;

        /// <summary>
        /// Foreground colour of RMC lines
        /// </summary>
        private SolidColorBrush m_ColorRMC;

        /// <summary>
        /// Function keys for user defined GNSS commands
        /// </summary>
        private List<string> m_UserKeys;

        /// <summary>
        /// Initializes a new instance of the MainAppModel class
        /// </summary>
        public MainAppModel()
        {
            IsLicenceChecked = false;

            m_Licence = new Licence();
            m_PortList = new List<PortInfo>();

            Localizer = new Localizer();
            Settings = new AppSettings();
            MainViewModel = new MainViewModel();

            // Ports are read on a thread-pool thread so that construction is not held up by the
            // serial port and management queries.
            ThreadPool.QueueUserWorkItem(new WaitCallback((e) => { ReadPortList();}));

            AddStatusProperty("AdminMode", false);

            // Starts empty and is filled from the assembly version in Initialize.
            AddValueProperty("AppVersion", string.Empty);
            AddValueProperty("AppCopyright", Properties.Resources.COPYRIGHT_LONG);
            AddValueProperty("AppCopyShort", Properties.Resources.COPYRIGHT_SHORT);
            AddValueProperty("AppDesignBy", Properties.Resources.DEVELOPMENT_BY);
        }

        /// <summary>
        /// Application model read only view (window) model 
        /// </summary>
        public MainViewModel MainViewModel
        {
            get; private set;
        }

        /// <summary>
        /// Gets application print name
        /// </summary>
        public string AppName
        {
            get { return Properties.Resources.APP_TITLE; }
        }

        /// <summary>
        /// Gets licence and registration information, readonly access
        /// </summary>
        public LicInfo LicenceInfo
        {
            get { return m_Licence.CurrentLicence; }
        }

        /// <summary>
        /// Gets the app settings model
        /// </summary>
        public AppSettings Settings
        {
            get; private set;
        }

        /// <summary>
        /// Gets the list of serial ports
        /// </summary>
        public List<PortInfo> PortList
        {
            get { return m_PortList; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether admin rights has been granted
        /// </summary>
        public bool AdminMode
        {
            get { return GetStatusProperty("AdminMode", false); }
            private set { SetStatusProperty("AdminMode", value); }
        }

        /// <summary>
        /// Initializes the application, called only once at program start
        /// </summary>
        /// <param name="appSettingsPath">The setting file path</param>
        public void Initialize(string appSettingsPath)
        {
            TraceLog.LogDebug("settings=" + appSettingsPath);

            AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Settings must be loaded first, because trace logging, the active language, the
            // message colours and the user keys below all read from them.
            Settings.Load(appSettingsPath, false);
            if (Settings.TraceLog)
            {
                TraceLog.ActivateLog(MainApp.BugTracePath, true, LogLevel.Verbose);
            }

            // The stored language is applied only when the language file loaded. Otherwise the
            // localizer keeps its own default.
            if (Localizer.LoadXML())
            {
                Localizer.ActiveLangID = Settings.ActiveLanguage;
            }

            // The view model needs the localizer prepared before it builds its texts.
            MainViewModel.Initialize(Localizer);

            LoadNMEAColors();
            RegisterUserCmds();
        }

        /// <summary>
        /// Application exit
        /// </summary>
        public override void Close()
        {
            Settings.Save(MainApp.AppSettingsXmlPath);
        }

        /// <summary>
        /// Relaxed (slow) second initialization triggered after main view has been loaded
        /// </summary>
        public void OnMainViewLoaded()
        {
            // The licence check runs on a thread-pool thread after the window is shown, so slow
            // licence work does not delay the first display.
            ThreadPool.QueueUserWorkItem(new WaitCallback((e) => { CheckLicenceAsync();}));
        }

        /// <summary>
        /// Gets the current app versiononly
        /// </summary>
        public string AppVersion
        {
            get { return GetValueProperty("AppVersion", "0.1"); }
            private set { SetValueProperty("AppVersion", value); }
        }

        /// <summary>
        /// Gets the version loc + text only
        /// </summary>
        public string AppVersionLong
        {
            // The "Version " prefix is fixed English text and does not come from the localizer.
            get { return "Version " + GetValueProperty("AppVersion", "1.0");}
        }

        /// <summary>
        /// Gets the long copyright info
        /// </summary>
        public string AppCopyright
        {
            get { return GetValueProperty("AppCopyright", string.Empty); }
            private set { SetValueProperty("AppCopyright", value); }
        }

        /// <summary>
        /// Gets the short copyright info
        /// </summary>
        public string AppCopyShort
        {
            get { return GetValueProperty("AppCopyShort", string.Empty); }
            private set { SetValueProperty("AppCopyShort", value); }
        }

        /// <summary>
        /// Gets the author info
        /// </summary>
        public string AppDesignBy
        {
            get { return GetValueProperty("AppDesignBy", string.Empty); }
            private set { SetValueProperty("AppDesignBy", value); }
        }

        /// <summary>
        /// Switches to new language
        /// </summary>
        /// <param name="langID">The language to switch to</param>
        public void SwitchLanguage(string langID)
        {
            // The view is notified only when the language actually changes, so reselecting the
            // current language rebuilds nothing.
            if (!Localizer.ActiveLangID.Equals(langID))
            {
                Localizer.ActiveLangID = langID;
                MainViewModel.OnLanguageChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether licence checked
        /// </summary>
        public bool IsLicenceChecked
        {
            get; private set;
        }

        /// <summary>
        /// Called in relaxed second initialization phase triggered after main view has been loaded
        /// </summary>
        private void CheckLicenceAsync()
        {
            // Runs on a thread-pool thread. Every dialog and view refresh below is posted to the
            // application so it runs through MainApp rather than on this thread.
            m_Licence.CheckLicence(LicInfo.Applications.GalleNia, APP_INT_VERSION, MainApp.LicencePath);
            MainApp mainApp = MainApp.Current;

            // Set once CheckLicence has returned, whatever the outcome.
            IsLicenceChecked = true;
            // With no licence file the user is offered the demo or registration dialog. With a
            // file, an invalid, locked, revoked or expired licence opens the licence dialog, and
            // any other state refreshes the shown licence information.
            if (File.Exists(MainApp.LicencePath))
            {
                if (IsLicenceInvalid())
                {
                    mainApp.Post(new Action(() =>
                    {
                        mainApp.ShowLicenceDlg();
                    }));
                }
                else
                {
                    mainApp.Post(new Action(() =>
                    {
                        MainViewModel.RefreshLicenceInfo();
                    }));
                }
            }
            else
            {
                mainApp.Post(new Action(() =>
                {
                    mainApp.ShowRegisterDemoDlg();
                }));
            }
        }

        /// <summary>
        /// Determind if the licence file is invalid or locked
        /// </summary>
        /// <returns>True if applicaiton is not allowed to run</returns>
        internal bool IsLicenceInvalid()
        {
            // The licence-wide invalid and locked flags are checked first. The action of the
            // current licence is read only when neither flag is set.
            bool isInvalid = Licence.IsInvalid || Licence.IsLocked;
            if (!isInvalid)
            {
                LicInfo licInfo = m_Licence.CurrentLicence;
                isInvalid = licInfo.Action == LicInfo.LicAction.Revoked || licInfo.Action == LicInfo.LicAction.TrialExpired;
            }

            return isInvalid;
        }

        /// <summary>
        /// Determines if the demo period has expired
        /// </summary>
        /// <returns>True if the demo licence has expired</returns>
        internal bool IsDemoExpired()
        {
            // True only in demo mode with zero remaining. A full licence never reports as an
            // expired demo here.
            bool isExpired = Licence.IsDemoMode && m_Licence.CurrentLicence.ExpiresIn == 0;
            return isExpired;
        }

        /// <summary>
        /// Register new user, register exact product variant to be used
        /// </summary>
        /// <param name="licData">The licence data with user and product info to be send</param>
        /// <returns>The licence information, use Action (LicAction) for info</returns>
        public LicInfo RequestSignUpLicence(LicInfo licData)
        {
            // Stamps the caller's object with this application's internal version, display version
            // and id before it is sent, so the caller's LicInfo is changed by this call.
            licData.InternVer = APP_INT_VERSION;
            licData.Version = this.AppVersion;
            licData.AppId = LicInfo.Applications.GalleNia;

            LicInfo licInfo = m_Licence.RequestSignUpLicence(licData, MainApp.LicencePath);
            // The view is refreshed whatever the returned Action, so it shows the licence state
            // after the request.
            MainViewModel.RefreshLicenceInfo();
            return licInfo;
        }

        /// <summary>
        /// Client request licence data from server, self sufficient for online app
        /// </summary>
        /// <param name="licData">The licence data with serial number to be send</param>
        /// <returns>The licence information, use Action (LicAction) for info</returns>
        public LicInfo RequestFullLicence(LicInfo licData)
        {
            licData.InternVer = APP_INT_VERSION;
            licData.Version = this.AppVersion;
            licData.AppId = LicInfo.Applications.GalleNia;

            LicInfo licInfo = m_Licence.RequestFullLicence(licData, MainApp.LicencePath);
            MainViewModel.RefreshLicenceInfo();
            return licInfo;
        }

        /// <summary>
        /// Register new user, register exact product variant to be used
        /// </summary>
        /// <param name="licData">The offline licence data with serial and user and product info</param>
        /// <returns>The licence information, use Action (LicAction) for info, if null something parsing the offline licence</returns>
        public LicInfo RequestOfflineLicence(LicInfo licData)
        {
            licData.InternVer = APP_INT_VERSION;
            licData.Version = AppVersion;
            licData.AppId = LicInfo.Applications.GalleNia;

            LicInfo licInfo = m_Licence.RequestOfflineLicence(licData, MainApp.LicencePath);
            MainViewModel.RefreshLicenceInfo();
            return licInfo;
        }

        /// <summary>
        /// Requests a demo licence for this product
        /// </summary>
        /// <returns>The licence information, use Action (LicAction) for info</returns>
        public LicInfo RequestDemoLicence()
        {
            LicInfo licInfo = m_Licence.RequestDemoLicence(LicInfo.Applications.GalleNia, APP_INT_VERSION, MainApp.LicencePath);
            MainViewModel.RefreshLicenceInfo();
            return licInfo;
        }

        /// <summary>
        /// Read all active physcal ports Windows knows about directly from system
        /// </summary>
        /// <returns>The available serial ports in the system</returns>
        public List<PortInfo> ReadPortList()
        {
            int i, j;
            string[] ports = SerialPort.GetPortNames();

            for (i = 0; i < ports.Length; i++)
            {
                for (j = 1; j < 10; j++)
                {
                    // Pads COM1..COM9 to COM01..COM09 so the ordinal sort below places them before
                    // two-digit ports. Example: COM10, COM2, COM1 become COM10, COM02, COM01, sort
                    // to COM01, COM02, COM10, and are restored to COM1, COM2, COM10. Only the
                    // exact names COM1 to COM9 are padded.
                    if (ports[i] == "COM" + j.ToString())
                    {
                        ports[i] = "COM0" + j.ToString();
                        break;
                    }
                }
            }

            // A new list is filled and then replaces the old one instead of clearing it, so
            // PortList never shows a list still being filled. Callers that kept the previous
            // PortList reference keep the old contents. Until the background read queued in the
            // constructor has finished, PortList returns the empty list created there.
            List<PortInfo> portList = new List<PortInfo>();
            Array.Sort(ports, StringComparer.InvariantCulture);
            for (i = 0; i < ports.Length; i++)
            {
                for (j = 1; j < 10; j++)
                {
                    // Undoes the padding so each entry carries the real port name again before it
                    // is stored.
                    if (ports[i] == "COM0" + j.ToString())
                    {
                        ports[i] = "COM" + j.ToString();
                        break;
                    }
                }

                PortInfo pi = new PortInfo();
                pi.Name = ports[i];
                pi.Description = string.Empty;
                portList.Add(pi);
            }

            try
            {
                // Plug and Play devices whose caption contains "(COM" are the ones that can supply
                // a friendly device name for a port.
                using (ManagementObjectSearcher ports2 = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
                {
                    foreach (ManagementBaseObject mbObj in ports2.Get())
                    {
                        string info = ((ManagementObject)mbObj)["Caption"].ToString().Trim();
                        foreach (PortInfo pi in portList)
                        {
                            // Matching on the name plus ")" keeps COM1 from taking the caption of
                            // "(COM10)". Each port takes only the first caption that matches, and
                            // each caption fills at most one port.
                            if ((pi.Description.Length == 0) && info.Contains(pi.Name + ")"))
                            {
                                // Example: "USB Serial Device (COM3)" gives the description "USB
                                // Serial Device" for COM3.
                                pi.Description = info.Replace("(" + pi.Name + ")", string.Empty).Trim();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            m_PortList = portList;
            return m_PortList;
        }

        /// <summary>
        /// Loads the foreground colours for GNSS messages
        /// </summary>
        public void LoadNMEAColors()
        {
            AppSettings st = Settings;

            // Reset before reading so that a colour removed from the settings takes effect on
            // reload. Empty, "Black", or a value whose conversion throws NotSupportedException or
            // FormatException (an unknown colour name) all leave the colour null.
            m_ColorGGA = null;
            string color = st.GGAColor;
            if (string.Empty != color && "Black" != color)
            {
                try
                {
                    m_ColorGGA = (SolidColorBrush)new BrushConverter().ConvertFromString(color);
                }
                catch (Exception ex) when (ex is NotSupportedException || ex is FormatException)
                {
                }
            }

            m_ColorGSA = null;
            color = st.GSAColor;
            if (string.Empty != color && "Black" != color)
            {
                try
                {
                    m_ColorGSA = (SolidColorBrush)new BrushConverter().ConvertFromString(color);
                }
                catch (Exception ex) when (ex is NotSupportedException || ex is FormatException)
                {
                }
            }

            m_ColorGST = null;
            color = st.GSTColor;
            if (string.Empty != color && "Black" != color)
            {
                try
                {
                    m_ColorGST = (SolidColorBrush)new BrushConverter().ConvertFromString(color);
                }
                catch (Exception ex) when (ex is NotSupportedException || ex is FormatException)
                {
                }
            }

            m_ColorRMC = null;
            color = st.RMCColor;
            if (string.Empty != color && "Black" != color)
            {
                try
                {
                    m_ColorRMC = (SolidColorBrush)new BrushConverter().ConvertFromString(color);
                }
                catch (Exception ex) when (ex is NotSupportedException || ex is FormatException)
                {
                }
            }
        }

        /// <summary>
        /// Gets the foreground colour of GGA (position) messages
        /// </summary>
        public SolidColorBrush ColorGGA
        {
            get { return m_ColorGGA; }
        }

        /// <summary>
        /// Gets the foreground colour of GSA (almanac) messages
        /// </summary>
        public SolidColorBrush ColorGSA
        {
            get { return m_ColorGSA; }
        }

        /// <summary>
        /// Gets the foreground colour of GST (position statistics) messages
        /// </summary>
        public SolidColorBrush ColorGST
        {
            get { return m_ColorGST; }
        }

        /// <summary>
        /// Gets the foreground colour of RMC (recommended minimum data) messages
        /// </summary>
        public SolidColorBrush ColorRMC
        {
            get { return m_ColorRMC; }
        }

        /// <summary>
        /// Checks user custom commands and registers for key/control
        /// </summary>
        public void RegisterUserCmds()
        {
            if (m_UserKeys == null)
            {
                // Capacity 12 holds six function-key slots at two entries each.
                m_UserKeys = new List<string>(12);
            }
            else
            {
                m_UserKeys.Clear();
            }

            AppSettings st = Settings;
            string cmdText, keyKeys;
            // Slots 0 to 5 are queried. A slot whose GetFunctionKey result is null is skipped, so
            // the list can hold fewer than six pairs.
            for (byte i = 0; i < 6; i++)
            {
                keyKeys = st.GetFunctionKey(i, out cmdText);
                if (keyKeys != null)
                {
                    // Entries are stored in pairs. The even entry is the out value of
                    // GetFunctionKey, which GetUserCmd compares with the pressed-key text. The odd
                    // entry is the returned value, which GetUserCmd hands back.
                    m_UserKeys.Add(cmdText);
                    m_UserKeys.Add(keyKeys);
                }
            }
        }

        /// <summary>
        /// Gets a custom function key as GNSS command to be sent
        /// </summary>
        /// <param name="isCtrl">CTRL pressed</param>
        /// <param name="isShift">SHIFT pressed</param>
        /// <param name="key">The function key</param>
        /// <returns>The GNSS cmd text, otherwise null</returns>
        public string GetUserCmd(bool isCtrl,
                                 bool isShift,
                                 Key key)
        {
            // The text is built as CTRL text, then SHIFT text, each followed by "+", then the key
            // name. Example: Ctrl+Shift+F5 gives FN_CTRL + "+" + FN_SHIFT + "+F5". Stored key
            // texts must use the same order and resource words to match. RegisterUserCmds must
            // have run first, because the pair list is created there.
            string userKey = string.Empty;
            if (isCtrl)
            {
                userKey += Properties.Resources.FN_CTRL + "+";
            }

            if (isShift)
            {
                userKey += Properties.Resources.FN_SHIFT + "+";
            }

            userKey += key.ToString();
            // Stopping at Count - 1 keeps i + 1 inside the list. Only the first matching pair is
            // used.
            for (int i = 0, klen = m_UserKeys.Count; i < klen - 1; i += 2)
            {
                if (userKey == m_UserKeys[i])
                {
                    return m_UserKeys[i + 1];
                }
            }

            return null;
        }

        /// <summary>
        /// Gets selected localized text for app related views
        /// </summary>
        /// <param name="subGroup">App sub-group</param>
        /// <param name="node">The language node</param>
        /// <returns>The localized text</returns>
        private string GetLocalText(Localizer.SubGroup subGroup, string node)
        {
            return Localizer.GetText(Localizer.ViewGroup.Application, subGroup, node);
        }

        /// <summary>
        /// Gets selected localized text for dialog  related views
        /// </summary>
        /// <param name="subGroup">Dialog sub-group</param>
        /// <param name="node">The language node</param>
        /// <returns>The localized text</returns>
        private string GetLocalDlgText(Localizer.SubGroup subGroup, string node)
        {
            return Localizer.GetText(Localizer.ViewGroup.Dialogs, subGroup, node);
        }

        /// <summary>
        /// Gets localized string for BUTTON "Ok"
        /// </summary>
        public string LOC_BUTTON_OK
        {
            get { return GetLocalText(Localizer.SubGroup.Global, "ButtonsOK"); }
        }

        /// <summary>
        /// Gets localized string for BUTTON "Cancel"
        /// </summary>
        public string LOC_BUTTON_CANCEL
        {
            get { return GetLocalText(Localizer.SubGroup.Global, "ButtonsCancel"); }
        }

        /// <summary>
        /// Gets localized string for BUTTON "Yes"
        /// </summary>
        public string LOC_BUTTON_YES
        {
            get { return GetLocalText(Localizer.SubGroup.Global, "ButtonsYes"); }
        }

        /// <summary>
        /// Gets localized string for BUTTON "NO"
        /// </summary>
        public string LOC_BUTTON_NO
        {
            get { return GetLocalText(Localizer.SubGroup.Global, "ButtonsNo"); }
        }

        /// <summary>
        /// Gets localized string DLG About
        /// </summary>
        public string LOC_DLG_ABOUT_TITLE
        {
            // Reuses the text of the Help/About menu entry, so the dialog title always matches the
            // menu.
            get { return MainViewModel.LOC_MENU_VIEW_HELP_ABOUT; }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: Title
        /// </summary>
        public string LOC_DLG_GTERMS_TITLE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "Title"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: Online sign up
        /// </summary>
        public string LOC_DLG_GTERMS_SIGNUP_ONLINE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "SignUpOnline"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: Online pro info
        /// </summary>
        public string LOC_DLG_GTERMS_PRO_ONLINE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "ProOnline"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: Offline mail transfer support
        /// </summary>
        public string LOC_DLG_GTERMS_SEND_BY_MAIL
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "SendByMail"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: Data Protection national policy
        /// </summary>
        public string LOC_DLG_GTERMS_POLICY
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "Policy"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: General terms revoke
        /// </summary>
        public string LOC_DLG_GTERMS_REVOKE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "Revoke"); }
        }

        /// <summary>
        /// Gets localized string DLG TERMS: User accepts general terms
        /// </summary>
        public string LOC_DLG_GTERMS_AGREE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.GeneralTerms, "Agree"); }
        }

        /// <summary>
        /// Gets localized string DLG DEMO: Title
        /// </summary>
        public string LOC_DLG_DEMO_TITLE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.RegisterDemo, "Title"); }
        }

        /// <summary>
        /// Gets localized string DLG DEMO: Demo usage
        /// </summary>
        public string LOC_DLG_DEMO_TRIAL
        {
            get { return GetLocalDlgText(Localizer.SubGroup.RegisterDemo, "Trial"); }
        }

        /// <summary>
        /// Gets localized string DLG DEMO: Other info
        /// </summary>
        public string LOC_DLG_DEMO_INFO
        {
            get { return GetLocalDlgText(Localizer.SubGroup.RegisterDemo, "Info"); }
        }

        /// <summary>
        /// Gets localized string DLG DEMO: Accpet
        /// </summary>
        public string LOC_DLG_DEMO_AGREE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.RegisterDemo, "Agree"); }
        }

        /// <summary>
        /// Gets localized string DLG DEMO: No
        /// </summary>
        public string LOC_DLG_DEMO_IGNORE
        {
            get { return GetLocalDlgText(Localizer.SubGroup.RegisterDemo, "Ignore"); }
        }

        /// <summary>
        /// Gets localized string GNSS QUALITY: No fix
        /// </summary>
        public string LOC_GNSS_NO_FIX
        {
            // Read from the terminal view group, not the application group used by the other texts
            // here.
            get { return Localizer.GetText(Localizer.ViewGroup.TerminalView, Localizer.SubGroup.GnssStatus, "QualityNoFix"); }
        }
    }
}
