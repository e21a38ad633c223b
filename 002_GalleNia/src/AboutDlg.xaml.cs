using System.Windows;

namespace GalleNia
{
    /// <summary> Dialog AboutDlg: name, version and copyright of the application </summary>
    public partial class AboutDlg : Window
    {
        public AboutDlg()
        {
            InitializeComponent();
        }

        void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
