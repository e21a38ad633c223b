using System;
using System.IO;
using Microsoft.Win32;

namespace GalleNia
{
    /**
     * Represents the model of the dialog to save a log file.
     */
    public class SaveLogFileModel : BaseModel
    {
        /**
         * Constructor.
         */
        public SaveLogFileModel()
            : base()
        {
            AddValueProperty("SelectedFile", string.Empty);         // selected file by user
            AddValueProperty("NameWithTimestamp", string.Empty);    // name with timestamp
            AddStatusProperty("AddTimeToFile", false);              // add timestamp to selected file?

            SelectFile = new RelayCmd(DoSelectFile);

            MainAppModel appModel = MainApp.AppModel;
            Localizer = appModel.Localizer;

            // A blank or whitespace setting leaves the selection empty.
            string logFile = appModel.Settings.LogFile;  // initial...
            if (!string.IsNullOrWhiteSpace(logFile))
            {
                SelectedFile = logFile;
            }
        }

        /**
         * View is closing.
         */
        public override void Close() { }    // no work needed

        /**
         * Functor to select the log file.
         */
        public RelayCmd SelectFile { get; private set; }
        private void DoSelectFile(object arg)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = Properties.Resources.FILTER_LOG;

            // set initial directory as log directory...
            try
            {
                // GetDirectoryName can throw on an invalid path and returns null for a root. In
                // both cases the dialog opens at its default directory.
                if (!string.IsNullOrWhiteSpace(SelectedFile))               // was file selected before?
                {                                                           // yes - 
                    string dir = Path.GetDirectoryName(SelectedFile);       // extract directory of file
                    if (dir != null)
                        dlg.InitialDirectory = dir;                         // open dlg in this directory then
                }
            }
            catch (Exception) { }

            // show the file select dialog
            bool ? dlgResult = dlg.ShowDialog();
            // Cancelling leaves SelectedFile and NameWithTimestamp unchanged.
            if (dlgResult.HasValue && dlgResult.Value)
            {
                SelectedFile = dlg.FileName;
                // The timestamp name derives from SelectedFile, so it is recomputed here.
                UpdateFileName();
            }
        }

        /**
         * Selected file.
         */
        public string SelectedFile
        {
            get { return GetValueProperty("SelectedFile", string.Empty); }
            set { SetValueProperty("SelectedFile", value); }
        }

        /**
         * The name of the file with add timstamp added.
         */
        public string NameWithTimestamp
        {
            get { return GetValueProperty("NameWithTimestamp", string.Empty); }
            set { SetValueProperty("NameWithTimestamp", value); }
        }

        /**
         * Add timestamp to selected file.
         */
        public bool AddTimeToFile
        {
            get { return GetStatusProperty("AddTimeToFile", false); }
            set
            {
                SetStatusProperty("AddTimeToFile", value);
                // Toggling recomputes the name, so the timestamp is taken when the option is
                // toggled or a file is selected, not when the log is written.
                UpdateFileName();
            }
        }

        /**
         * Updates the timestamp
         */
        private void UpdateFileName()
        {
            // Stays empty when the option is off or the path has no file name.
            string result = string.Empty;
            if ( AddTimeToFile )
            {
                string path = SelectedFile;
                string fileName = Path.GetFileNameWithoutExtension(path);
                if ( fileName.Length > 0 )
                {
                    string ext = Path.GetExtension(path);
                    DateTime time = DateTime.Now;
                    // Local time, hour 0–23, year unpadded. The name holds no directory and
                    // includes the brackets; for example, "trace.log" gives
                    // "[trace-YYYY-MM-DD-hh-mm-ss.log]".
                    result = string.Format("[{0}-{1}-{2:d2}-{3:d2}-{4:d2}-{5:d2}-{6:d2}{7}]",
                                            fileName, time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, ext );
                }
            }
            NameWithTimestamp = result;
        }

        // returns a localized text, includes validation in case of missing localization data
        private string GetLocalText(string node)
        {
            return Localizer.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.SaveLogFile, node);
        }

        // [LOCALIZATION]
        public string LOC_DLG_TITLE     => GetLocalText("Title");
        public string LOC_GRP_PATH      => GetLocalText("PathTitle");
        public string LOC_ADD_TIME      => GetLocalText("PathAddTime");

        // [LOCALIZATION COMMON]
        public string LOC_BTN_OK => Localizer.GetText(Localizer.ViewGroup.Application, Localizer.SubGroup.Global, "ButtonsOK");
    }
}
