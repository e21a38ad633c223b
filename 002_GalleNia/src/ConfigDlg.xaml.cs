/*
 * Code-behind for a settings window whose text boxes capture shortcut keys: function, digit or
 * letter keys, with the current Ctrl and Shift state, are passed to the ConfigModel held in
 * DataContext, and typed characters are swallowed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalleNia
{
    /// <summary>
    /// ConfigDlg.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigDlg : Window
    {
        #region Constructor

        public ConfigDlg()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Event

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only F1 to F24, digits and letters are captured; other keys, such as Tab or arrows,
            // pass through unhandled.
            if ((e.Key >= Key.F1 && e.Key <= Key.F24)
                || (e.Key >= Key.D0 && e.Key <= Key.Z))
            {
                bool ctrl = ((int)Keyboard.Modifiers & (int)ModifierKeys.Control) == (int)ModifierKeys.Control;
                bool shift = ((int)Keyboard.Modifiers & (int)ModifierKeys.Shift) == (int)ModifierKeys.Shift;
                // A sender that is not TxbF2 to TxbF6 keeps slot 1.
                int idx = 1;

                TextBox tb = sender as TextBox;
                if (tb.Equals(TxbF2))
                {
                    idx = 2;
                }
                else if (tb.Equals(TxbF3))
                {
                    idx = 3;
                }
                else if (tb.Equals(TxbF4))
                {
                    idx = 4;
                }
                else if (tb.Equals(TxbF5))
                {
                    idx = 5;
                }
                else if (tb.Equals(TxbF6))
                {
                    idx = 6;
                }

                Model.SetFunctionKey(idx, ctrl, shift, e.Key);

                // Marking the key handled stops the text box from acting on it.
                e.Handled = true;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed characters never reach the box.
            e.Handled = true;
        }

        #endregion Event

        #region Property

        private ConfigModel Model
        {
            // Null when DataContext is not a ConfigModel.
            get { return DataContext as ConfigModel; }
        }

        #endregion Property
    }
}
