/*
 * Runs a single-instance WPF application. OnStartup first checks a named global mutex and exits if
 * another instance holds it. It then hooks the unhandled-exception handlers, creates a per-machine
 * data folder under common application data, builds the application model from the startup
 * arguments and shows the main window. Static accessors give other code the running instance, its
 * model and view, and the file paths derived from the data root. The licence and demo dialogs
 * decide whether the application keeps running, and OnExit releases the mutex and closes the
 * model.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace GalleNia
{
    /// <summary>
    /// Interaktionslogik für "mainapp.xaml"
    /// </summary>
    public partial class MainApp : Application
    {
        /// <summary>
        /// Created in OnStartup. It stays null if startup returns early or throws before it, and
        /// OnExit checks for that.
        /// </summary>
        private MainAppModel m_AppModel = null;
        private MainView m_MainView = null;
        /// <summary>
        /// Holds a mutex only in the instance that created the global mutex; it is null in any
        /// instance that found the mutex already existing.
        /// </summary>
        private Mutex m_SingletonMutex = null;
        /// <summary>
        /// Initial root until createDataRoot replaces it, so paths built before that, such as the
        /// crash info files, land under this root.
        /// </summary>
        private string m_DataRoot = "C:/";
        // Settings file named by -settings; every save writes the file that was loaded.
        private string m_SettingsPath = null;

        #region singletons

        /// <summary>
        /// Null when Application.Current is not a MainApp, for instance before the application
        /// object exists.
        /// </summary>
        internal static MainApp Current
        {
            get { return Application.Current as MainApp; }
        }

        internal static MainView MainView
        {
            get { return Current?.m_MainView; }
        }

        internal static MainAppModel AppModel
        {
            get { return Current?.m_AppModel; }
        }

        internal static MainViewModel MainViewModel
        {
            get { return Current?.m_AppModel.MainViewModel; }
        }

        internal static string RootDataPath
        {
            get { return Current?.m_DataRoot;  }
        }

        internal static string LicencePath
        {
            get { return Path.Combine(Current.m_DataRoot, "evvozo-terminal.lic"); }
        }

        internal static string LanguagesXmlPath
        {
            get { return Path.Combine(Current.m_DataRoot, "evvozo-terminal.languages.xml"); }
        }

        /// <summary>
        /// Falls back to settings.xml in the data root when no settings path was taken from the
        /// startup arguments.
        /// </summary>
        internal static string AppSettingsXmlPath
        {
            get { return Current.m_SettingsPath ?? Path.Combine(Current.m_DataRoot, "settings.xml"); }
        }

        internal static string BugTracePath
        {
            get { return Path.Combine(Current.m_DataRoot, "evvozo-terminal.log"); }
        }

        /// <summary>
        /// Queues the delegate on the UI dispatcher without waiting and returns the pending
        /// operation. It returns null when there is no dispatcher or BeginInvoke throws, so callers
        /// must check for null.
        /// </summary>
        public System.Windows.Threading.DispatcherOperation Post(Delegate method, params object[] args)
        {
            try
            {
                return this.Dispatcher?.BeginInvoke(method, args);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Shows the licence dialog modally over the main window. After it closes, the application
        /// shuts down if the model still reports an invalid licence; otherwise the licence info in
        /// the main view is refreshed.
        /// </summary>
        public void ShowLicenceDlg()
        {
            // license invalid
            var dlg = new LicenceDlg();
            var licenceModel = new LicenceModel();

            dlg.Owner = MainWindow;
            dlg.DataContext = licenceModel;

            // if close button is clicked
            //
            dlg.ShowDialog();
            if (m_AppModel.IsLicenceInvalid())
            {
                Shutdown();
                return;
            }

            // refresh license info panel
            //
            m_AppModel.MainViewModel.RefreshLicenceInfo();
        }

        /// <summary>
        /// The dialog result decides the path. Purchase opens the licence dialog when the demo has
        /// expired, shuts down when the licence is invalid, and otherwise refreshes the header. The
        /// licence-key button opens the licence dialog, and any other result, including just
        /// closing the dialog, shuts the application down.
        /// </summary>
        internal void ShowRegisterDemoDlg()
        {
            var dlg = new RegisterDemoDlg();

            dlg.Owner = MainWindow;
            dlg.DataContext = m_AppModel;

            dlg.ShowDialog();
            if (dlg.m_ResultButton == RegisterDemoDlg.RegDemoButtons.BT_PURCHACE)
            {
                if (m_AppModel.IsDemoExpired())
                    ShowLicenceDlg();
                else if (m_AppModel.IsLicenceInvalid())
                {
                    Shutdown();
                    return;
                }
                else // update main view header
                    m_AppModel.MainViewModel.RefreshLicenceInfo();
                return;
            }
            else if (dlg.m_ResultButton == RegisterDemoDlg.RegDemoButtons.BT_LICKEY)
            {
                ShowLicenceDlg();
                return;
            }

            Shutdown();
        }

        /// <summary>
        /// Returns true when another instance holds the named global mutex. Otherwise this instance
        /// creates and owns it, keeping it in m_SingletonMutex until OnExit.
        /// </summary>
        private bool isRunning()
        {
            bool running = false;

            try
            {
                Mutex mtx;
                // Only an existing mutex counts here. If opening throws, the message is shown,
                // running stays false and creation is tried next.
                if (Mutex.TryOpenExisting(@"Global\de.fenranor.evvozo.terminal.V1", out mtx))
                {
                    running = true;
                    mtx.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, GalleNia.Properties.Resources.APP_TITLE);
            }

            if (m_SingletonMutex == null && !running)
            {
                // create global mutex; an instance started at the same moment may have created
                // it first, and then this one does not own it and counts as the second.
                m_SingletonMutex = new Mutex(true, @"Global\de.fenranor.evvozo.terminal.V1", out bool createdNew);
                if (!createdNew)
                {
                    running = true;
                    m_SingletonMutex.Close();
                    m_SingletonMutex = null;
                }
            }

            return running;
        }

        /// <summary>
        /// If CreateDirectory or the copy fails, the error is only shown and startup continues with
        /// whatever exists.
        /// </summary>
        private void createDataRoot()
        {
            var tmpPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            try
            {
                // The path is assigned before CreateDirectory, so if creation fails m_DataRoot
                // still points at the uncreated folder. Example:
                // C:\ProgramData\PrecisePositioningManagement\EVVOZO-Terminal\V1.
                m_DataRoot = Path.Combine(tmpPath, "PrecisePositioningManagement", "EVVOZO-Terminal", "V1");

                Directory.CreateDirectory(m_DataRoot);
                // The languages file ships beside the program and is copied once into the data root.
                if (!File.Exists(LanguagesXmlPath))
                    File.Copy(Path.Combine(AppContext.BaseDirectory, "evvozo-terminal.languages.xml"), LanguagesXmlPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, GalleNia.Properties.Resources.APP_TITLE);
            }
        }

        /// <summary>
        /// The instance check runs first, so a second instance shuts down before hooking handlers
        /// or touching files. The settings path is stored before Initialize, so AppSettingsXmlPath
        /// already returns it while the model loads.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            try
            {
                if (isRunning())
                {
                    Shutdown();
                    return;
                }

                // Hooked before createDataRoot, so a crash inside it writes its info file relative
                // to the initial C:/ root.
                AttachErrorHandler();

                // we need to create the data root to be able to trace with TraceLog library
                //
                createDataRoot();

                var startupArgs = new StartupArgs(e);
                m_SettingsPath = startupArgs.PathAppSettings;

                m_AppModel = new MainAppModel();
                m_AppModel.Initialize(startupArgs.PathAppSettings);
                m_MainView = new MainView();
                m_MainView.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, GalleNia.Properties.Resources.APP_TITLE);
                // Without a window the application would not end by itself and would keep the
                // single-instance mutex.
                Shutdown();
            }
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            CoreNET.TraceLog.LogDebug("exit");

            // ReleaseMutex must run on the thread that acquired the mutex in isRunning, or it
            // throws.
            if (m_SingletonMutex != null)
            {
                m_SingletonMutex.ReleaseMutex();
                m_SingletonMutex.Close();
                m_SingletonMutex = null;
            }

            // Null when startup ended early, for example in a second instance.
            if (m_AppModel != null)
            {
                m_AppModel.Close();
            }
        }

        private void AttachErrorHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += OnCurrDomainUnhandledException;
            Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        /// <summary>
        /// Writes a timestamped info file and the same lines to the trace log, then shows the file
        /// path. Handled is not set, so WPF still treats the exception as unhandled afterwards.
        /// </summary>
        private void OnDispatcherUnhandledException(object s, DispatcherUnhandledExceptionEventArgs uex)
        {
            var execAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            // DateTime.Now.ToString uses the current culture, so the timestamp format differs
            // between machines.
            string asmName = DateTime.Now.ToString() + " => " + execAssemblyName.FullName;
            string infoFileName = BugTracePath + ".exception.ui.info";

            // WriteAllText overwrites the file, so only the latest error of each kind is kept,
            // e.g. evvozo-terminal.log.exception.ui.info.
            System.IO.File.WriteAllText(infoFileName, asmName + "\n");
            System.IO.File.AppendAllText(infoFileName, uex.Exception.Message);
            System.IO.File.AppendAllText(infoFileName, uex.Exception.StackTrace);

            CoreNET.TraceLog.LogDebug(asmName);
            CoreNET.TraceLog.LogDebug(uex.Exception.Message);
            CoreNET.TraceLog.LogDebug(uex.Exception.StackTrace);

            System.Windows.MessageBox.Show("Unhandled ui exception occurred!\n\nSee file: " + infoFileName, GalleNia.Properties.Resources.APP_TITLE);
        }

        /// <summary>
        /// Does the same reporting as the dispatcher handler but into a separate
        /// .exception.domain.info file. This event only reports; it cannot stop the process from
        /// ending when the runtime is terminating.
        /// </summary>
        private void OnCurrDomainUnhandledException(object s, UnhandledExceptionEventArgs uex)
        {
            var execAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            Exception ex = uex.ExceptionObject as Exception;
            string asmName = DateTime.Now.ToString() + " => " + execAssemblyName.FullName;
            string infoFileName = BugTracePath + ".exception.domain.info";

            System.IO.File.WriteAllText(infoFileName, asmName + "\n");
            System.IO.File.AppendAllText(infoFileName, ex.Message);
            System.IO.File.AppendAllText(infoFileName, ex.StackTrace);

            CoreNET.TraceLog.LogDebug(asmName);
            CoreNET.TraceLog.LogDebug(ex.Message);
            CoreNET.TraceLog.LogDebug(ex.StackTrace);

            System.Windows.MessageBox.Show("Unhandled domain exception occurred!\n\nSee file: " + infoFileName, GalleNia.Properties.Resources.APP_TITLE);
        }
        #endregion
    }
}
