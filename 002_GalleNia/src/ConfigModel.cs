using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using CoreNET;

namespace GalleNia
{
  /// <summary>
  /// Model for the settings dialog.
  /// </summary>
  class ConfigModel : BaseModel
  {
    /// <summary>
    /// The definition of 'Black' color.
    /// </summary>
    private const string BLACK = "Black";

    /// <summary>
    /// List of predefined colors.
    /// </summary>
    private List<NMEAColor> m_NMEAColors;

    /// <summary>
    /// The color defined for NMEA-GGA.
    /// </summary>
    private NMEAColor m_ColorGGA;

    /// <summary>
    /// The color defined for NMEA-GSA.
    /// </summary>
    private NMEAColor m_ColorGSA;

    /// <summary>
    /// The color defined for NMEA-GST.
    /// </summary>
    private NMEAColor m_ColorGST;

    private NMEAColor m_ColorRMC;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="ConfigModel" />-Klasse.
    /// </summary>
    public ConfigModel()
    {
      // The capacity of 11 matches the number of colours added below.
      m_NMEAColors = new List<NMEAColor>(11);
      m_NMEAColors.Add(new NMEAColor(Brushes.Black, BLACK));
      m_NMEAColors.Add(new NMEAColor(Brushes.SkyBlue, "SkyBlue"));
      m_NMEAColors.Add(new NMEAColor(Brushes.RoyalBlue, "RoyalBlue"));
      m_NMEAColors.Add(new NMEAColor(Brushes.MediumBlue, "MediumBlue"));
      m_NMEAColors.Add(new NMEAColor(Brushes.DarkGoldenrod, "DarkGoldenrod"));
      m_NMEAColors.Add(new NMEAColor(Brushes.Brown, "Brown"));
      m_NMEAColors.Add(new NMEAColor(Brushes.Magenta, "Magenta"));
      m_NMEAColors.Add(new NMEAColor(Brushes.OrangeRed, "OrangeRed"));
      m_NMEAColors.Add(new NMEAColor(Brushes.Crimson, "Crimson"));
      m_NMEAColors.Add(new NMEAColor(Brushes.OliveDrab, "OliveDrab"));
      m_NMEAColors.Add(new NMEAColor(Brushes.ForestGreen, "ForestGreen"));

      // Placeholder texts are set before LoadFunctions, so only stored slots replace them. Close
      // uses these to recognise unbound slots.
      AddValueProperty("FunctionKey1", Properties.Resources.FN_KEY + "-1");
      AddValueProperty("FunctionKey2", Properties.Resources.FN_KEY + "-2");
      AddValueProperty("FunctionKey3", Properties.Resources.FN_KEY + "-3");
      AddValueProperty("FunctionKey4", Properties.Resources.FN_KEY + "-4");
      AddValueProperty("FunctionKey5", Properties.Resources.FN_KEY + "-5");
      AddValueProperty("FunctionKey6", Properties.Resources.FN_KEY + "-6");

      AddValueProperty("FunctionCmd1", string.Empty);
      AddValueProperty("FunctionCmd2", string.Empty);
      AddValueProperty("FunctionCmd3", string.Empty);
      AddValueProperty("FunctionCmd4", string.Empty);
      AddValueProperty("FunctionCmd5", string.Empty);
      AddValueProperty("FunctionCmd6", string.Empty);


      MainAppModel appModel = MainApp.AppModel;
      Localizer = appModel.Localizer;

      AppSettings appSetts = appModel.Settings;
      // A null brush means the type has no colour. The shared black entry is shown, and the
      // matching Enabled flag below is false.
      NMEAColor blacky = new NMEAColor(Brushes.Black, BLACK);
      SolidColorBrush br = appModel.ColorGGA;
      GGAColor = (br == null) ? blacky : new NMEAColor(br, appSetts.GGAColor);
      br = appModel.ColorGSA;
      GSAColor = (br == null) ? blacky : new NMEAColor(br, appSetts.GSAColor);
      br = appModel.ColorGST;
      GSTColor = (br == null) ? blacky : new NMEAColor(br, appSetts.GSTColor);
      br = appModel.ColorRMC;
      RMCColor = (br == null) ? blacky : new NMEAColor(br, appSetts.RMCColor);

      AddStatusProperty("GGAEnabled", (appModel.ColorGGA != null));
      AddStatusProperty("GSAEnabled", (appModel.ColorGSA != null));
      AddStatusProperty("GSTEnabled", (appModel.ColorGST != null));
      AddStatusProperty("RMCEnabled", (appModel.ColorRMC != null));
      // The value is registered directly rather than through the LogTraceFile setter, so opening
      // the dialog neither starts nor stops logging.
      AddStatusProperty("CmdSearchOn", appSetts.CmdSearchOn);
      AddStatusProperty("LogTraceFile", appSetts.TraceLog);
      // If the stored value matches none of the three modes, all three flags start false. Close
      // then saves CrAndLf.
      AddStatusProperty("SendCmdCrAndLf", (appSetts.SendCmdCrLf == AppSettings.CmdCrLf.CrAndLf));
      AddStatusProperty("SendCmdCrOnly", (appSetts.SendCmdCrLf == AppSettings.CmdCrLf.CrOnly));
      AddStatusProperty("SendCmdLfOnly", (appSetts.SendCmdCrLf == AppSettings.CmdCrLf.LfOnly));

      LoadFunctions(appSetts);

      // Localizer must be assigned before any LOC_ property is read, since they all go through
      // GetLocalText.
      OnOK = new RelayCmd(DoOnOK);
      OnShowLogFile = new RelayCmd(DoOnShowLogFile);
    }

    /// <summary>
    /// Closes the model.
    /// </summary>
    public override void Close()
    {
      MainAppModel appModel = MainApp.AppModel;
      AppSettings appSetts = appModel.Settings;
      // A disabled message type is always stored as BLACK, whatever colour is still selected for
      // it.
      appSetts.GGAColor = GGAEnabled ? m_ColorGGA.Name : BLACK;
      appSetts.GSAColor = GSAEnabled ? m_ColorGSA.Name : BLACK;
      appSetts.GSTColor = GSTEnabled ? m_ColorGST.Name : BLACK;
      appSetts.RMCColor = RMCEnabled ? m_ColorRMC.Name : BLACK;

      appSetts.CmdSearchOn = CmdSearchOn;
      appSetts.TraceLog = LogTraceFile;
      // CrOnly wins over LfOnly. CrAndLf is the fallback when neither is set.
      if (SendCmdCrOnly)
      {
        appSetts.SendCmdCrLf = AppSettings.CmdCrLf.CrOnly;
      }
      else if (SendCmdLfOnly)
      {
        appSetts.SendCmdCrLf = AppSettings.CmdCrLf.LfOnly;
      }
      else
      {
        appSetts.SendCmdCrLf = AppSettings.CmdCrLf.CrAndLf;
      }

      appSetts.Save(MainApp.AppSettingsXmlPath);
      // Colours are reloaded only after Save has written the new names, so these two calls keep
      // this order.
      appModel.LoadNMEAColors();

      // jetzt noch die Funktionstasten Kurzwahl-Daten speichern ...
      string prefix = Properties.Resources.FN_KEY + "-";
      // A slot still holding its placeholder text (FN_KEY plus "-1" to "-6") was never bound and
      // is not written. For example, "F-3" is skipped.
      string fnKey = FunctionKey1;
      if (!fnKey.StartsWith(prefix))
      {
        // Slot indices here are 0-based, so FunctionKey1 maps to 0 and FunctionKey6 to 5.
        appSetts.SetFunctionKey(0, fnKey, FunctionCmd1);
      }
      fnKey = FunctionKey2;
      if (!fnKey.StartsWith(prefix))
      {
        appSetts.SetFunctionKey(1, fnKey, FunctionCmd2);
      }
      fnKey = FunctionKey3;
      if (!fnKey.StartsWith(prefix))
      {
        appSetts.SetFunctionKey(2, fnKey, FunctionCmd3);
      }
      fnKey = FunctionKey4;
      if (!fnKey.StartsWith(prefix))
      {
        appSetts.SetFunctionKey(3, fnKey, FunctionCmd4);
      }
      fnKey = FunctionKey5;
      if (!fnKey.StartsWith(prefix))
      {
        appSetts.SetFunctionKey(4, fnKey, FunctionCmd5);
      }
      fnKey = FunctionKey6;
      if (!fnKey.StartsWith(prefix))
      {
        appSetts.SetFunctionKey(5, fnKey, FunctionCmd6);
      }

      appModel.RegisterUserCmds();
    }

    /// <summary>
    /// Builds the shortcut text for slot nr, which is 1-based (1 to 6). Any other nr is ignored. A
    /// key without Ctrl or Shift leaves the slot unchanged. For example, nr 2 with Ctrl, no Shift
    /// and Key.F5 sets FunctionKey2 to FN_CTRL + "+F5".
    /// </summary>
    internal void SetFunctionKey(int nr, bool isCtrl, bool isShift, Key key)
    {
      if ((isCtrl == true) || (isShift == true))
      {
        string fnKey = string.Empty;
        if (isCtrl == true)
        {
          fnKey += Properties.Resources.FN_CTRL + "+";
        }
        if (isShift == true)
        {
          fnKey += Properties.Resources.FN_SHIFT + "+";
        }
        fnKey += key.ToString();

        if (nr == 1)
        {
          FunctionKey1 = fnKey;
        }
        else if (nr == 2)
        {
          FunctionKey2 = fnKey;
        }
        else if (nr == 3)
        {
          FunctionKey3 = fnKey;
        }
        else if (nr == 4)
        {
          FunctionKey4 = fnKey;
        }
        else if (nr == 5)
        {
          FunctionKey5 = fnKey;
        }
        else if (nr == 6)
        {
          FunctionKey6 = fnKey;
        }
      }
    }

    /// <summary>
    /// Lädt die Funktions-Tasten und ihren jeweiligen Befehl.
    /// </summary>
    /// <param name="appSetts">Die Anwendungseinstellungen.</param>
    private void LoadFunctions(AppSettings appSetts)
    {
      string funcKey;
      string inx;
      for (byte i = 0; i < 6; i++)
      {
        // A null command marks an empty slot. That slot keeps the placeholder set in the
        // constructor, and Close skips it.
        inx = appSetts.GetFunctionKey(i, out funcKey);
        if (inx != null)
        {
          SetFunctionData(i, funcKey, inx);
        }
      }
    }

    /// <summary>
    /// Sets the function key to <paramref name="inx"/> with key <paramref name="funcKey"/> and
    /// command <paramref name="funcCmd"/>.
    /// </summary>
    /// <param name="inx">The index (0 = F-1).</param>
    /// <param name="funcKey">The function key.</param>
    /// <param name="funcCmd">The function command.</param>
    private void SetFunctionData(byte inx, string funcKey, string funcCmd)
    {
      // inx is 0-based (0 to 5). Any other value changes nothing.
      if(inx == 0)
      {
        FunctionKey1 = funcKey;
        FunctionCmd1 = funcCmd;
        return;
      }

      if (inx == 1)
      {
        FunctionKey2 = funcKey;
        FunctionCmd2 = funcCmd;
        return;
      }

      if (inx == 2)
      {
        FunctionKey3 = funcKey;
        FunctionCmd3 = funcCmd;
        return;
      }

      if (inx == 3)
      {
        FunctionKey4 = funcKey;
        FunctionCmd4 = funcCmd;
        return;
      }

      if (inx == 4)
      {
        FunctionKey5 = funcKey;
        FunctionCmd5 = funcCmd;
        return;
      }

      if (inx == 5)
      {
        FunctionKey6 = funcKey;
        FunctionCmd6 = funcCmd;
        return;
      }
    }

    /// <summary>
    /// Dialog close by OK.
    /// </summary>
    public RelayCmd OnOK { get; private set; }
    /// <summary>
    /// On OK.
    /// </summary>
    /// <param name="arg">The <see cref="ConfigDlg"/>.</param>
    private void DoOnOK(object arg)
    {
      Close();
      // Settings are saved even when arg is not a ConfigDlg. In that case only the dialog result
      // is left unset.
      ConfigDlg dlg = arg as ConfigDlg;
      if (dlg != null)
      {
        dlg.DialogResult = true;
      }
    }

    /// <summary>
    /// Shows the log file location.
    /// </summary>
    public RelayCmd OnShowLogFile { get; private set; }
    /// <summary>
    /// Opens the bug trace path in the explorer.
    /// </summary>
    /// <param name="arg">Not used.</param>
    private void DoOnShowLogFile(object arg)
    {
      // Opens Explorer on the trace folder, whether or not logging is on.
      Process.Start(new ProcessStartInfo("explorer", MainApp.BugTracePath) { UseShellExecute = true });
    }

    /// <summary>
    /// Gets the predefined color list.
    /// </summary>
    /// <value>
    /// The predefined color list.
    /// </value>
    public List<NMEAColor> NMEAColors { get { return m_NMEAColors; } }

    /// <summary>
    /// Gets or sets the GGA color.
    /// </summary>
    /// <value>
    /// The GGA color.
    /// </value>
    public NMEAColor GGAColor { get { return m_ColorGGA; } set { m_ColorGGA = value; } }

    /// <summary>
    /// Gets or sets the GSA color.
    /// </summary>
    /// <value>
    /// The GSA color.
    /// </value>
    public NMEAColor GSAColor { get { return m_ColorGSA; } set { m_ColorGSA = value; } }

    /// <summary>
    /// Gets or sets the GST color.
    /// </summary>
    /// <value>
    /// The GST color.
    /// </value>
    public NMEAColor GSTColor { get { return m_ColorGST; } set { m_ColorGST = value; } }

    /// <summary>
    /// Like the other three colours, this is read in Close only while RMCEnabled is true.
    /// </summary>
    public NMEAColor RMCColor { get { return m_ColorRMC; } set { m_ColorRMC = value; } }

    /// <summary>
    /// Gets a value indicating whether the GGA terminal color is different to default black.
    /// </summary>
    /// <value>
    ///   <c>true</c> if GGA color is different to balck; otherwise, <c>false</c>.
    /// </value>
    public bool GGAEnabled
    {
      get { return GetStatusProperty("GGAEnabled", false); }
      set { SetStatusProperty("GGAEnabled", value); }
    }

    /// <summary>
    /// Gets a value indicating whether the GSA terminal color is different to default black.
    /// </summary>
    /// <value>
    ///   <c>true</c> if GSA color is different to balck; otherwise, <c>false</c>.
    /// </value>
    public bool GSAEnabled
    {
      get { return GetStatusProperty("GSAEnabled", false); }
      set { SetStatusProperty("GSAEnabled", value); }
    }

    /// <summary>
    /// Gets a value indicating whether the GST terminal color is different to default black.
    /// </summary>
    /// <value>
    ///   <c>true</c> if GST color is different to balck; otherwise, <c>false</c>.
    /// </value>
    public bool GSTEnabled
    {
      get { return GetStatusProperty("GSTEnabled", false); }
      set { SetStatusProperty("GSTEnabled", value); }
    }

    /// <summary>
    /// True when the RMC brush was non-null at open. When false, Close stores BLACK for RMC.
    /// </summary>
    public bool RMCEnabled
    {
      get { return GetStatusProperty("RMCEnabled", false); }
      set { SetStatusProperty("RMCEnabled", value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the command history search should be used (incremental search through the typed commands).
    /// </summary>
    /// <value>
    /// <c>true</c> if cmd search on; otherwise, <c>false</c>.
    /// </value>
    public bool CmdSearchOn
    {
      // Defaults to true when the flag has no value.
      get { return GetStatusProperty("CmdSearchOn", true); }
      set { SetStatusProperty("CmdSearchOn", value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether should be logged to the bug trace file.
    /// </summary>
    /// <value>
    /// <c>true</c> if logging active; otherwise, <c>false</c>.
    /// </value>
    public bool LogTraceFile
    {
      get { return GetStatusProperty("LogTraceFile", false); }
      set 
      { 
        // Logging starts or stops at once, before OK. The TraceLog setting itself is written only
        // in Close.
        SetStatusProperty("LogTraceFile", value);
        if (value)
        {
          TraceLog.ActivateLog(MainApp.BugTracePath, true, LogLevel.Debug);
        }
        else
        {
          TraceLog.StopLogging();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating to send command with CR+LF.
    /// </summary>
    /// <value>
    /// <c>true</c> if command sends CrLf; otherwise, <c>false</c>.
    /// </value>
    public bool SendCmdCrAndLf
    {
      // Defaults to true, so CR+LF is the mode when nothing has been set.
      get { return GetStatusProperty("SendCmdCrAndLf", true); }
      set 
      { 
        // The three line-end flags act as one radio group. Setting one to true clears the other
        // two. Clearing does not cascade further, so the mutual setter calls stop after one level.
        SetStatusProperty("SendCmdCrAndLf", value);
        if (value)
        {
          SendCmdLfOnly = false;
          SendCmdCrOnly = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating to send command with LF only.
    /// </summary>
    /// <value>
    /// <c>true</c> if command sends LF only; otherwise, <c>false</c>.
    /// </value>
    public bool SendCmdLfOnly
    {
      get { return GetStatusProperty("SendCmdLfOnly", false); }
      set
      {
        SetStatusProperty("SendCmdLfOnly", value);
        if (value)
        {
          SendCmdCrOnly = false;
          SendCmdCrAndLf = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating to send command with CR only.
    /// </summary>
    /// <value>
    /// <c>true</c> if command sends CR only; otherwise, <c>false</c>.
    /// </value>
    public bool SendCmdCrOnly
    {
      get { return GetStatusProperty("SendCmdCrOnly", false); }
      set 
      { 
        SetStatusProperty("SendCmdCrOnly", value);
        if (value)
        {
          SendCmdLfOnly = false;
          SendCmdCrAndLf = false;
        }
      }
    }

    /// <summary>
    /// Holds either the placeholder text or a shortcut built by SetFunctionKey or loaded from
    /// settings.
    /// </summary>
    public string FunctionKey1
    {
      get { return GetValueProperty("FunctionKey1", string.Empty); }
      set { SetValueProperty("FunctionKey1", value); }
    }
    public string FunctionKey2
    {
      get { return GetValueProperty("FunctionKey2", string.Empty); }
      set { SetValueProperty("FunctionKey2", value); }
    }
    public string FunctionKey3
    {
      get { return GetValueProperty("FunctionKey3", string.Empty); }
      set { SetValueProperty("FunctionKey3", value); }
    }
    public string FunctionKey4
    {
      get { return GetValueProperty("FunctionKey4", string.Empty); }
      set { SetValueProperty("FunctionKey4", value); }
    }
    public string FunctionKey5
    {
      get { return GetValueProperty("FunctionKey5", string.Empty); }
      set { SetValueProperty("FunctionKey5", value); }
    }
    public string FunctionKey6
    {
      get { return GetValueProperty("FunctionKey6", string.Empty); }
      set { SetValueProperty("FunctionKey6", value); }
    }

    /// <summary>
    /// The command sent for the matching FunctionKey slot. It is empty until loaded or edited.
    /// </summary>
    public string FunctionCmd1
    {
      get { return GetValueProperty("FunctionCmd1", string.Empty); }
      set { SetValueProperty("FunctionCmd1", value); }
    }
    public string FunctionCmd2
    {
      get { return GetValueProperty("FunctionCmd2", string.Empty); }
      set { SetValueProperty("FunctionCmd2", value); }
    }
    public string FunctionCmd3
    {
      get { return GetValueProperty("FunctionCmd3", string.Empty); }
      set { SetValueProperty("FunctionCmd3", value); }
    }
    public string FunctionCmd4
    {
      get { return GetValueProperty("FunctionCmd4", string.Empty); }
      set { SetValueProperty("FunctionCmd4", value); }
    }
    public string FunctionCmd5
    {
      get { return GetValueProperty("FunctionCmd5", string.Empty); }
      set { SetValueProperty("FunctionCmd5", value); }
    }
    public string FunctionCmd6
    {
      get { return GetValueProperty("FunctionCmd6", string.Empty); }
      set { SetValueProperty("FunctionCmd6", value); }
    }


    /// <summary>
    /// All dialog texts come from the Dialogs view group of the Localizer.
    /// </summary>
    private string GetLocalText(Localizer.SubGroup subGroup, string node)
    {
      return Localizer.GetText(Localizer.ViewGroup.Dialogs, subGroup, node);
    }

    /// <summary>
    /// The dialog title.
    /// </summary>
    public string LOC_DLG_CONFIG_TITLE { get { return MainApp.MainViewModel.LOC_MENU_FILE_SETTINGS; } }

    /// <summary>
    /// The dialog button OK.
    /// </summary>
    public string LOC_BUTTON_OK { get { return MainApp.AppModel.LOC_BUTTON_OK; } }

    /// <summary>
    /// The terminal tab header.
    /// </summary>
    public string LOC_TAB_HDR_TERMINAL
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalTitle"); }
    }

    /// <summary>
    /// The terminal color GGA prefix.
    /// </summary>
    public string LOC_COLOR_GGA
    {
      // Only the prefix is localised. The message type name is appended unchanged, e.g. the
      // TerminalColor text + " GGA".
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalColor") + " GGA"; }
    }

    /// <summary>
    /// The terminal color GSA prefix.
    /// </summary>
    public string LOC_COLOR_GSA
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalColor") + " GSA"; }
    }

    /// <summary>
    /// The terminal color GST prefix.
    /// </summary>
    public string LOC_COLOR_GST
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalColor") + " GST"; }
    }

    /// <summary>
    /// Same pattern as the other colour labels, with " RMC" appended.
    /// </summary>
    public string LOC_COLOR_RMC
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalColor") + " RMC"; }
    }
    
    /// <summary>
    /// Command history search enable/disable.
    /// </summary>
    /// <value>
    /// The command search text.
    /// </value>
    public string LOC_CMD_SEARCH
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "TerminalCmdSearch"); }
    }

    /// <summary>
    /// The function keys tab header.
    /// </summary>
    public string LOC_TAB_HDR_FUNCKEYS
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "FuncKeysTitle"); }
    }

    /// <summary>
    /// The function keys hint.
    /// </summary>
    public string LOC_FKEY_HINT
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "FuncKeysHint"); }
    }

    /// <summary>
    /// The funk key command header.
    /// </summary>
    public string LOC_FKEY_COMMAND
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "FuncKeysCommand"); }
    }

    public string LOC_TAB_HDR_GENERAL
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralTitle"); }
    }

    public string LOC_BUGFIXING
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralBugfixingTitle"); }
    }

    public string LOC_BUGFIXING_CREATELOG
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralBugfixingCreateLog"); }
    }

    public string LOC_BUGFIXING_SHOWLOG
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralBugfixingShowLog"); }
    }

    public string LOC_COMMANDS
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralCommandsTitle"); }
    }

    public string LOC_COMMANDS_CR
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralCommandsCrOnly"); }
    }

    public string LOC_COMMANDS_LF
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralCommandsLfOnly"); }
    }

    public string LOC_COMMANDS_CRLF
    {
      get { return GetLocalText(Localizer.SubGroup.Settings, "GeneralCommandsCrAndLf"); }
    }
  }
}
