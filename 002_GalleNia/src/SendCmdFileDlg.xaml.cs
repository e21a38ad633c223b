/*
 * Code-behind of the command-file dialog; once loaded, it hands itself to the SendCmdFileModel in
 * its DataContext.
 */
using System.Windows;

namespace GalleNia {
    /// <summary>
    /// Interaktionslogik für SendCmdFileDlg.xaml
    /// </summary>
    public partial class SendCmdFileDlg : Window {
        
        public SendCmdFileDlg() {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public SendCmdFileModel Model {
            get { return DataContext as SendCmdFileModel; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            // DataContext must already be a SendCmdFileModel here, and the handler detaches after
            // its first run.
            Model.SetCmdDialog(this);
            Loaded -= OnLoaded;
        }

    }
}
