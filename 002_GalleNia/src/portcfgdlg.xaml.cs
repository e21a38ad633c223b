/*
 * Dialog code-behind that passes Save and Connect clicks to the PortCfgModel in its DataContext,
 * closes with a true result on success, and blocks non-digit typing.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;


namespace GalleNia
{
    public partial class PortCfgDlg : Window
    {
        public PortCfgDlg()
        {
            InitializeComponent();
        }

        public PortCfgModel Model
        {
            // The DataContext must be set to a PortCfgModel before any button is clicked, or this
            // returns null.
            get { return DataContext as PortCfgModel; }
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            Model.Save();
            DialogResult = true;
        }

        private void OnConnect(object sender, RoutedEventArgs e)
        {
            // On a false result the dialog stays open.
            if (Model.Connect())
            {
                DialogResult = true;
            }
        }

        private void OnNumberValidation(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Setting Handled cancels the typed text, so "7" gets through while "a" or "-" is
            // dropped.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
