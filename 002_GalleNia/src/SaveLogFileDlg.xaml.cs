using System.Windows;

namespace GalleNia
{
    /// <summary> Dialog SaveLogFileDlg: selects the file the raw data is logged to </summary>
    public partial class SaveLogFileDlg : Window
    {
        public SaveLogFileDlg()
        {
            InitializeComponent();
        }

        public SaveLogFileModel Model
        {
            get { return DataContext as SaveLogFileModel; }
        }

        void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // An empty path would stop logging, so the dialog stays open until a file is given.
            if (!string.IsNullOrWhiteSpace(Model.SelectedFile))
                DialogResult = true;
        }
    }
}
