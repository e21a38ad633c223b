/*
 * A WPF user control that edits a dotted four-part address in four text boxes and keeps them in
 * step with the IpValue dependency property. Setting IpValue runs OnIpChanged, which splits the
 * value on dots into txbBlock1 to txbBlock4. Typing runs the reverse path: OnTextChange joins the
 * four texts with dots and writes them back through SetValue, which re-enters OnIpChanged. Preview
 * key handlers move focus between neighbouring boxes, and preview text handlers let only single
 * digits through, up to three per box. A full box whose number exceeds 255 is cleared, with a beep
 * and an optional warning.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalleNia
{
    public partial class IpAddressCtrl : UserControl
    {
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty DepIpValue =
            DependencyProperty.Register("IpValue", typeof(string), typeof(IpAddressCtrl),
                new PropertyMetadata(string.Empty, OnIpChanged));

        /// <summary>
        /// Value of IP
        /// </summary>
        public String IpValue
        {
            get => (string) GetValue(DepIpValue);
            set => SetValue(DepIpValue, value);
        }

        /// <summary>
        /// The Messege shown If entered IP is invalid
        /// </summary>
        public string InvalidIpMsg { get; set; }

        public IpAddressCtrl()
        {
            InitializeComponent();
        }

        private static void OnIpChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrle = (IpAddressCtrl) obj;
            var txtipin = (string) args.NewValue;

            // Four empty boxes join to "...", so this maps that back to an empty IpValue. The
            // assignment re-enters this method with "", which splits into one empty section and
            // clears every box.
            if (txtipin == "...")
            {
                ctrle.IpValue = string.Empty;
                return;
            }

            // A null value gives no sections, so all boxes are cleared. Sections past the fourth
            // are dropped, and missing ones clear their box: "10.0.1" fills three boxes and
            // empties the fourth.
            var sections = txtipin?.Split('.') ?? new string[0];
            ctrle.txbBlock1.Text = sections.Length > 0 ? sections[0] : string.Empty;
            ctrle.txbBlock2.Text = sections.Length > 1 ? sections[1] : string.Empty;
            ctrle.txbBlock3.Text = sections.Length > 2 ? sections[2] : string.Empty;
            ctrle.txbBlock4.Text = sections.Length > 3 ? sections[3] : string.Empty;
        }

        private void JumpTo(TextBox txbField, KeyEventArgs e)
        {
            // Marking the key handled stops it from also acting in the box focus is leaving.
            e.Handled = true;
            txbField.Focus();
            txbField.CaretIndex = txbField.Text.Length;
        }

        private bool CheckJumpRight(TextBox txbActive, TextBox txbRight, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Right:
                    // Right jumps only from the end of the text or from an empty box, and
                    // otherwise moves the caret normally. It returns true either way, so callers
                    // skip the left-jump check.
                    if (txbActive.CaretIndex == txbActive.Text.Length || txbActive.Text.Length == 0)
                    {
                        JumpTo(txbRight, e);
                    }

                    return true;
                case Key.Space:
                case Key.Decimal:
                case Key.OemPeriod:
                    // Separator keys always jump and select the next box, so the following digits
                    // replace its text.
                    JumpTo(txbRight, e);
                    txbRight.SelectAll();
                    return true;
            }

            return false;
        }

        private bool CheckJumpLeft(TextBox txbActive, TextBox txbLeft, KeyEventArgs e)
        {
            var jump = txbActive.CaretIndex == 0 || txbActive.Text.Length == 0;
            switch (e.Key)
            {
                case Key.Back:
                    // With a selection, Backspace stays in the box so it can delete the selected
                    // text.
                    if (jump && txbActive.SelectionLength == 0)
                    {
                        JumpTo(txbLeft, e);
                    }

                    return true;
                case Key.Left:
                    if (jump)
                    {
                        JumpTo(txbLeft, e);
                    }

                    return true;
            }

            return false;
        }

        private void CheckInput(TextBox txbActive, TextBox txtRight, TextCompositionEventArgs e)
        {
            if (e.Text.Length != 1 || !char.IsDigit(e.Text[0]))
            {
                e.Handled = true;
                SystemSounds.Beep.Play();
                return;
            }

            // A fourth digit into a full box is rejected. The digit is lost, and focus moves to
            // the next box with its text selected.
            if (txbActive.Text.Length == 3 &&
                txbActive.SelectionLength == 0)
            {
                e.Handled = true;
                SystemSounds.Beep.Play();

                if (txbActive != txbBlock4)
                {
                    txtRight.Focus();
                    txtRight.SelectAll();
                }
            }
        }

        private void OnTextChange(TextBox txbActive, TextBox txbRight)
        {
            if (txbActive.Text.Length == 3)
            {
                try
                {
                    // Convert.ToByte throws OverflowException above 255, so "256" is cleared.
                    // Clearing raises TextChanged again with empty text, and that nested call
                    // writes the updated IpValue.
                    Convert.ToByte(txbActive.Text);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    txbActive.Clear();
                    txbActive.Focus();
                    SystemSounds.Beep.Play();
                    if (!string.IsNullOrWhiteSpace(InvalidIpMsg))
                    {
                        MessageBox.Show(InvalidIpMsg, Properties.Resources.APP_TITLE, MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    }

                    return;
                }

                // Typing a third digit normally leaves the caret at 3, so "192" moves focus to the
                // next box with its text selected. The last box has nowhere to go.
                if (txbActive.CaretIndex != 2 &&
                    txbActive != txbBlock4)
                {
                    txbRight.CaretIndex = txbRight.Text.Length;
                    txbRight.SelectAll();
                    txbRight.Focus();
                }
            }

            // Partial input is joined as it stands, so "10" with three empty boxes gives "10...".
            var ipaddress = string.Format("{0}.{1}.{2}.{3}", txbBlock1.Text, txbBlock2.Text, txbBlock3.Text,
                txbBlock4.Text);
            SetValue(DepIpValue, ipaddress);
        }

        private void OnB01PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CheckJumpRight(txbBlock1, txbBlock2, e);
        }

        private void OnB02PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Right and separator keys are handled first, so only the other keys reach the
            // left-jump check.
            if (!CheckJumpRight(txbBlock2, txbBlock3, e))
            {
                CheckJumpLeft(txbBlock2, txbBlock1, e);
            }
        }

        private void OnB03PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!CheckJumpRight(txbBlock3, txbBlock4, e))
            {
                CheckJumpLeft(txbBlock3, txbBlock2, e);
            }
        }

        private void OnB04PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CheckJumpLeft(txbBlock4, txbBlock3, e);

            // The last box has no right neighbour, so Space is swallowed here with a beep.
            if (e.Key == Key.Space)
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        private void OnB01PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(txbBlock1, txbBlock2, e);
        }

        private void OnB02PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(txbBlock2, txbBlock3, e);
        }

        private void OnB03PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(txbBlock3, txbBlock4, e);
        }

        private void OnB04PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The box passes itself as its right neighbour. CheckInput's txbBlock4 test keeps
            // focus from moving.
            CheckInput(txbBlock4, txbBlock4, e);
        }

        private void OnB01TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChange(txbBlock1, txbBlock2);
        }

        private void OnB02TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChange(txbBlock2, txbBlock3);
        }

        private void OnB03TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChange(txbBlock3, txbBlock4);
        }

        private void OnB04TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChange(txbBlock4, txbBlock4);
        }
    }
}
