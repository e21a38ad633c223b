using System.Windows;

namespace GalleNia
{
    /// <summary>
    /// Interaktionslogik für MsgBox.xaml. Similar like the MessageBox of .Net but is using localization.
    /// </summary>
    public partial class MsgBox : Window
    {
        /// <summary>
        /// Fixed screen position applied once after the first render.
        /// </summary>
        private double m_PosLeft = 10;
        private double m_PosTop = 10;
        /// <summary>
        /// Cancel is the default, so the close box and Esc return Cancel.
        /// </summary>
        private MessageBoxResult m_Result = MessageBoxResult.Cancel;

        /**
         * Constructor.
         */
        public MsgBox()
        {
            InitializeComponent();

            // The designer has no app model, so the buttons keep no localized text there.
            if ( System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) )
            {
                return; // otherwise designview fails
            }

            MainAppModel model = MainApp.AppModel;

            BtnYes.Content = model.LOC_BUTTON_YES;
            BtnNo.Content = model.LOC_BUTTON_NO;
            BtnCancel.Content = model.LOC_BUTTON_CANCEL;
        }


        /**
         * Shows a message box with the passed message, title and owner window.
         */
        public MessageBoxResult ShowModal(string title, string msgText, Window owner)
        {
            Owner = owner;
            Title = title;
            LblMsgText.Content = msgText;
            // Reset so the result reflects only this showing.
            m_Result = MessageBoxResult.Cancel;     // default result -> receive this on closebox as well

            ShowDialog();
            return m_Result;
        }

        /**
         * Content was rendered, set position. To have a similar look like a Windows Message Box,
         * the box is placed at a fixed position.
         */
        private void OnContentRendered(object sender, System.EventArgs e)
        {
            Left = m_PosLeft;
            Top = m_PosTop;

            // Unsubscribed so later re-renders do not snap the box back to the fixed position.
            ContentRendered -= OnContentRendered;   // is needed once to position the box...
        }

        /**
         * Pressed cancel button.
         */
        private void OnBtnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            m_Result = MessageBoxResult.Cancel;
            Close();
        }

        /**
         * Pressed yes button.
         */
        private void OnBtnYes(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            m_Result = MessageBoxResult.Yes;
            Close();
        }

        /**
         * Pressed no button.
         */
        private void OnBtnNo(object sender, RoutedEventArgs e)
        {
            // No also sets DialogResult to true; only Cancel gives false. Callers must read the
            // returned result to tell Yes from No.
            DialogResult = true;
            m_Result = MessageBoxResult.No;
            Close();
        }
    }
}
