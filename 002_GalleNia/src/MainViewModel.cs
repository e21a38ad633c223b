/*
 * Acts as the main window's view model: it registers bindable title and enable flags, exposes
 * relay commands for the menus, and serves localized menu texts. Most command handlers forward to
 * MainApp.MainView, MainApp.AppModel or MainApp.Current rather than doing the work here. Adding or
 * closing a terminal recomputes two shared flags from the view's terminal count, and
 * RefreshLicenceInfo rebuilds the window title from the licence state. Initialize must supply the
 * Localizer before any LOC_ text is read, and Close asks the main view to close its terminal
 * models.
 */
using System;
using System.Windows;
using CoreNET;

namespace GalleNia
{
    public class MainViewModel : BaseModel
    {
        /*
         * CTOR
         */
        public MainViewModel()
            : base()
        {
            ///
            /// Create bound properties for binding
            /// 

            // Values
            AddValueProperty("AppTitle", Properties.Resources.APP_TITLE);

            // Status
            AddStatusProperty("AddTerminalEnabled", true);              
            // These three flags start disabled while adding a terminal starts enabled; the names
            // match the keys used by the typed properties further down, so a misspelt key would
            // give those getters their fallback value instead.
            AddStatusProperty("HidePdfViewEnabled", false);
            AddStatusProperty("LicenceDlgEnabled", false);
            AddStatusProperty("TileViewEnabled", false);
           
            /// 
            /// Create commamd objects
            /// 
            ExitApp = new RelayCmd(DoExitApp);
            ShowAboutDlg = new RelayCmd(DoShowAboutDlg);
            ShowLicenceDlg = new RelayCmd(DoShowLicenceDlg);
            ShowConfigDlg = new RelayCmd(DoShowConfigDlg);

            // Each command wraps a private Do handler that receives the command parameter;
            // handlers ignore it except SwitchLanguage, which reads it as the language name.
            AddTerminal = new RelayCmd(DoAddTerminal);
            ShowPdfViewLeft = new RelayCmd(DoShowPdfViewLeft);
            ShowPdfViewRight = new RelayCmd(DoShowPdfViewRight);
            HidePdfView = new RelayCmd(DoHidePdfView);
            SwitchLanguage = new RelayCmd(DoSwitchLanguage);
            TileVertical = new RelayCmd(DoTileVertical);
            TileHorizontal = new RelayCmd(DoTileHorizontal);
        }

        /*
         * Initialization 
         */
        internal void Initialize(Localizer appLocalizer)
        {
            // Every LOC_ getter and LOC_TRIAL_EXPIRE_DAYS reads texts through this localizer, so
            // this call has to happen before the bindings first read those texts.
            Localizer = appLocalizer;
        }

        /*
         * Cleanup
         */
        public override void Close()
        {
            TraceLog.LogDebug("dtor");
            // Terminal models are owned by the main view, so closing this model hands their
            // cleanup to it.
            MainApp.MainView.CloseAllTerminalModels();
        }

        /*
         * Command ExitApp
         */
        public RelayCmd ExitApp { get; private set; }
        private void DoExitApp(object arg)
        {
            MainApp.Current.Shutdown();
        }

        /*
         * Command ShowAboutDlg
         */
        public RelayCmd ShowAboutDlg { get; private set; }
        private void DoShowAboutDlg(object arg)
        {
            // The owner keeps the dialog centred on and modal to the main window, and the about
            // texts come from the application model rather than from this one.
            AboutDlg aboutDlg = new AboutDlg
            {
                Owner = MainApp.Current.MainWindow,
                DataContext = MainApp.AppModel
            };
            aboutDlg.ShowDialog();
        }

        /*
         * Command ShowLicenceDlg
         */
        public RelayCmd ShowLicenceDlg { get; private set; }
        private void DoShowLicenceDlg(object arg)
        {
            MainApp.Current.ShowLicenceDlg();
        }

        /*
         * Command ShowConfigDlg
         */
        public RelayCmd ShowConfigDlg { get; private set; }
        private void DoShowConfigDlg(object arg)
        {
            ConfigDlg configDlg = new ConfigDlg();
            ConfigModel configModel = new ConfigModel();
            configDlg.Owner = MainApp.Current.MainWindow;
            configDlg.DataContext = configModel;
            // ShowDialog blocks until the dialog closes, and OnSettingsChanged runs afterwards
            // however the dialog was closed.
            configDlg.ShowDialog();
            // after config has changed propagate changes to all model objects
            MainApp.MainView.OnSettingsChanged();
        }

        /*
         * Command AddTerminal
         */
        public RelayCmd AddTerminal { get; private set; }
        private void DoAddTerminal(object arg)
        {
            // Zero is passed as the parent terminal number when a terminal is added from the menu.
            AddNewTerminal(0);
        }

        /*
         * Command ShowPdfViewLeft
         */
        public RelayCmd ShowPdfViewLeft { get; private set; }
        private void DoShowPdfViewLeft(object arg)
        {
            // The flag picks the side: true places the PDF view on the left, the right-hand
            // command passes false.
            MainApp.MainView.ShowPdfView(true);
        }

        /*
         * Command ShowPdfViewRight
         */
        public RelayCmd ShowPdfViewRight { get; private set; }
        private void DoShowPdfViewRight(object arg)
        {
            MainApp.MainView.ShowPdfView(false);
        }

        /*
         * Command HidePdfView
         */
        public RelayCmd HidePdfView { get; private set; }
        private void DoHidePdfView(object arg)
        {
            MainApp.MainView.HidePdfView();
        }

        /*
         * Command SwitchLanguage
         */
        public RelayCmd SwitchLanguage { get; private set; }
        private void DoSwitchLanguage(object arg)
        {
            // A parameter that is not a string reaches SwitchLanguage as null.
            MainApp.AppModel.SwitchLanguage(arg as string);
        }

        /*
         * Command TileVertical
         */
        public RelayCmd TileVertical { get; private set; }
        private void DoTileVertical(object arg)
        {
            // True tiles vertically, the horizontal command passes false.
            MainApp.MainView.TileViews(true);
        }

        /*
         * Command TileHorizontal
         */
        public RelayCmd TileHorizontal { get; private set; }
        private void DoTileHorizontal(object arg)
        {
            MainApp.MainView.TileViews(false);
        }

        /*
         * Helper method to add new terminal
         */
        public void AddNewTerminal(int parentTerminalNr)
        {
            var mainView = MainApp.MainView;
            var termView = mainView.AddNewTerminal(parentTerminalNr);
            // A null view means no terminal was added, so both flags keep their old values.
            if (termView != null)
            {
                // Adding stays possible below four terminals; with three open one more may be
                // added, with four the command is disabled.
                AddTerminalEnabled = mainView.TerminalCount < 4;
                // Tiling is enabled only with exactly two terminals, e.g. it turns on at two and
                // off again at three.
                TileViewEnabled = 2 == mainView.TerminalCount;
            }
        }

        /*
         * Handle event from TerminalView to remove it from content
         */
        public void CloseTerminal(TerminalView termView)
        {
            var mainView = MainApp.MainView;
            mainView.CloseTerminal(termView);
            // The same two rules are reapplied after removal, so closing the fourth terminal
            // re-enables adding.
            AddTerminalEnabled = mainView.TerminalCount < 4;
            TileViewEnabled = 2 == mainView.TerminalCount;
        }

        /*
         * Update Licence Info
         */
        internal void RefreshLicenceInfo()
        {
            var appTitle = Properties.Resources.APP_TITLE;
            // The checks run in order, so a demo or trial state wins over signed-up or pro and its
            // title shows the remaining days instead of the edition.
            if (Licence.IsDemoMode || Licence.IsTrialMode)
            {
                var licInfo = MainApp.AppModel.LicenceInfo;
                // The title becomes the base title, " - ", then the trial text built by
                // LOC_TRIAL_EXPIRE_DAYS.
                AppTitle = appTitle + " - " + LOC_TRIAL_EXPIRE_DAYS(licInfo);
            }
            else if (Licence.IsSignedUp)
            {
                AppTitle = appTitle + " - " + Properties.Resources.LIC_BASIC;
            }
            else if (Licence.IsProMode)
            {
                AppTitle = appTitle + " - " + Properties.Resources.LIC_PRO;
            }
            else
            {
                // no valid licence
                AppTitle = appTitle;
            }
            // The licence dialog command becomes available once licence info has been refreshed,
            // whichever branch was taken.
            LicenceDlgEnabled = true;
            MainApp.MainView.RefreshLicenceInfo();
        }

        /*
         * Properties
         */
        //
        // Values
        //
        public String AppTitle 
        { 
            get 
            { 
                // Falls back to the plain resource title when no value is stored under the key.
                return GetValueProperty("AppTitle", Properties.Resources.APP_TITLE); 
            } 
            private set 
            { 
                SetValueProperty("AppTitle", value); 
            } 
        }
        public String TogglePdfViewText 
        { 
            get 
            { 
                // Unlike AppTitle this key is not registered in the constructor, so the
                // empty-string fallback applies until a value is set.
                return GetValueProperty("TogglePdfViewText", String.Empty); 
            } 
            private set 
            { 
                SetValueProperty("TogglePdfViewText", value); 
            } 
        }
        //
        // States
        //
        public bool AddTerminalEnabled     
        {               
            get 
            { 
                // The false fallback is only used when the key is missing; the constructor
                // registers it as true.
                return GetStatusProperty("AddTerminalEnabled", false); 
            } 
            private set 
            { 
                SetStatusProperty("AddTerminalEnabled", value); 
            } 
        }
        public bool HidePdfViewEnabled      
        { 
            get 
            { 
                return GetStatusProperty("HidePdfViewEnabled", false); 
            } 
            set 
            { 
                SetStatusProperty("HidePdfViewEnabled", value); 
            } 
        }
        public bool LicenceDlgEnabled      
        { 
            get 
            { 
                return GetStatusProperty("LicenceDlgEnabled", false); 
            } 
            set 
            { 
                SetStatusProperty("LicenceDlgEnabled", value); 
            } 
        }
        public bool TileViewEnabled      
        { 
            get 
            { 
                return GetStatusProperty("TileViewEnabled", false); 
            } 
            set 
            { 
                SetStatusProperty("TileViewEnabled", value); 
            } 
        }

        /*
         * Switch language
         */
        public override void OnLanguageChanged()
        {
            // The base class is updated first, then the main view is told to switch its own texts.
            base.OnLanguageChanged();
            // switch language for view object
            var mainView = MainApp.MainView;
            mainView.OnLanguageChanged();
        }

        /*
         * Helper method to get localized text for controls, menus and tooltips
         */
        private string GetLocalText(Localizer.SubGroup subGroup, string node)
        {
            // All menu texts come from the MainView group; only the sub-group and node name vary
            // per property.
            return Localizer.GetText(Localizer.ViewGroup.MainView, subGroup, node);
        }

        /*
         * Provide localized texts for file menu
         */
        public string LOC_MENU_FILE
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "FileTitle"); }
        }
        public string LOC_MENU_FILE_SETTINGS
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "FileItemsSettings"); }
        }
        public string LOC_MENU_FILE_EXIT
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "FileItemsExit"); }
        }

        /*
         * Provide localized texts for view menu
         */
        public string LOC_MENU_VIEW
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewTitle"); }
        }
        public string LOC_MENU_VIEW_TILEV
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsTileVertical"); }
        }
        public string LOC_MENU_VIEW_TILEH
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsTileHorizontal"); }
        }
        public string LOC_MENU_VIEW_PDF
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsPDFTitle"); }
        }
        public string LOC_MENU_VIEW_PDF_LEFT
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsPDFItemsLeft"); }
        }
        public string LOC_MENU_VIEW_PDF_RIGHT
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsPDFItemsRight"); }
        }
        public string LOC_MENU_VIEW_PDF_HIDE
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "ViewItemsPDFItemsHide"); }
        }

        /*
         * Provide localized texts for help menu
         */
        public string LOC_MENU_VIEW_HELP
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpTitle"); }
        }
        public string LOC_MENU_VIEW_HELP_LICENCE
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpItemsLicence"); }
        }
        public string LOC_MENU_VIEW_HELP_ABOUT
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpItemsAbout"); }
        }
        public string LOC_MENU_VIEW_HELP_LANG
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpItemsLanguageTitle"); }
        }
        public string LOC_MENU_VIEW_HELP_LANG_DE
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpItemsLanguageItemsGerman"); }
        }
        public string LOC_MENU_VIEW_HELP_LANG_EN
        {
            get { return GetLocalText(Localizer.SubGroup.Menu, "HelpItemsLanguageItemsEnglish"); }
        }

        // special method for licence
        public string LOC_TRIAL_EXPIRE_DAYS(LicInfo licInfo)
        {
            string txtUpperCased = Localizer.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.Licence, "StatusExpireDays");
            // The result joins the trial resource text, ": ", the remaining days and the localized
            // suffix; with ExpiresIn 12 it reads "<trial text>: 12 <suffix>".
            return Properties.Resources.LIC_TRIAL + ": " + licInfo.ExpiresIn.ToString() + " " + txtUpperCased;
        }
    }
}
