/*
 * Shows a modal dialog that offers a demo licence or a switch to licence-key entry, and records
 * the choice in m_ResultButton for the caller to read after the dialog closes. On construction it
 * fills a policy text block, turning "#HL#…#HL#" segments of a localized string into links to the
 * terms and policy addresses, and fills an info text block from another localized string. The OK
 * button requests a demo licence synchronously, shows any HTTP error text, and closes either way.
 * The relay commands have to be created before the policy text is built, because the generated
 * hyperlinks are bound to them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;

namespace GalleNia
{
    /// <summary>RegisterDemoDlg - Dialog für Registrierung</summary>
    public partial class RegisterDemoDlg : Window
    {
        // [ Data ]

        RelayCmd m_CmdLinkTerms;
        RelayCmd m_CmdLinkPolicy;

        // [ public ]

        internal short m_ResultButton = 0;

        /// <summary>Values of m_ResultButton: 1 = OK (demo), 2 = Licence.</summary>
        internal static class RegDemoButtons
        {
            internal const short BT_PURCHACE = 1;
            internal const short BT_LICKEY = 2;
        }

        // [ Init ]

        /// <summary>RegisterDemoDlg - Konstruktor</summary>
        public RegisterDemoDlg()
        {
            InitializeComponent();

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Must run before UpdatePolicyText, which assigns these commands to the hyperlinks it
            // creates.
            this.m_CmdLinkTerms = new RelayCmd(this.OnLinkTerms);
            this.m_CmdLinkPolicy = new RelayCmd(this.OnLinkPolicy);

            this.UpdatePolicyText();
            this.UpdateInfoText();
        }



        void UpdatePolicyText()
        {
            // set

            InlineCollection col = this.TxbPolicy.Inlines;

            col.Clear();

            // The first link found gets the terms address and command; every later link gets the
            // policy address and command.
            int nHyperLink = 0;

            string[] lines = MainApp.AppModel.LOC_DLG_GTERMS_POLICY.Split('\n');
            foreach (string s0 in lines)
            {
                if (col.Count > 0)
                    col.Add(new LineBreak());

                string s = s0.Trim();

                int idx = s.IndexOf("#HL#");

                // No marker, or a marker at index 0, leaves the whole trimmed line as plain text.
                if (idx <= 0)
                    col.Add(new Run(s));
                else
                {
                    col.Add(new Run(s.Substring(0, idx)));

                    s = s.Substring(idx + 4);

                    idx = s.IndexOf("#HL#");

                    // Only the first marker pair on a line becomes a link. E.g. "See
                    // #HL#Policy#HL#." gives "See ", a link "Policy", then ".". Without a closing
                    // marker, the rest is shown as it is.
                    if (idx > 0)
                    {
                        string hyperText = s.Substring(0, idx);

                        s = s.Substring(idx + 4);

                        nHyperLink++;

                        Hyperlink hyper = new Hyperlink();

                        if (1 == nHyperLink)
                        {
                            hyper.NavigateUri = new Uri(Properties.Resources.URL_EVVOZO_TERMS);
                            hyper.Command = this.m_CmdLinkTerms;
                        }
                        else
                        {
                            hyper.NavigateUri = new Uri(Properties.Resources.URL_EVVOZO_POLICY);
                            hyper.Command = this.m_CmdLinkPolicy;
                        }

                        hyper.Inlines.Add(new Run(hyperText));

                        col.Add(hyper);
                    }

                    col.Add(new Run(s));
                }
            }
        }

        void UpdateInfoText()
        {
            // set

            InlineCollection col = this.TxbInfo.Inlines;

            col.Clear();

            string[] lines = MainApp.AppModel.LOC_DLG_DEMO_INFO.Split('\n');
            foreach (string s0 in lines)
            {
                // Whitespace-only lines are skipped, and breaks go only between kept lines.
                if (s0.Trim().Length > 0)
                {
                    if (col.Count > 0)
                        col.Add(new LineBreak());

                    col.Add(new Run(s0.Trim()));
                }
            }
        }


        void OnLinkTerms(object arg)
        {
            Process.Start(new ProcessStartInfo(Properties.Resources.URL_EVVOZO_TERMS) { UseShellExecute = true });
        }

        void OnLinkPolicy(object arg)
        {
            Process.Start(new ProcessStartInfo(Properties.Resources.URL_EVVOZO_POLICY) { UseShellExecute = true });
        }


        // [ Events ]

        void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The licence request runs on the UI thread, so the wait cursor is the only sign of
            // progress until it returns.
            Mouse.OverrideCursor = Cursors.Wait;

            CoreNET.LicInfo info = MainApp.AppModel.RequestDemoLicence();

            Mouse.OverrideCursor = null;

            // A non-empty HttpError means the request failed; its text is shown to the user as it
            // is.
            if (info.HttpError.Length > 0)
            {
                MessageBox.Show(info.HttpError,
                                Properties.Resources.APP_TITLE,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }

            // The result is set to the demo value even after an error, so the caller cannot tell
            // from this field alone whether the request succeeded.
            this.m_ResultButton = 1;
            this.Close();

        }

        void BtnRegLic_Click(object sender, RoutedEventArgs e)
        {
            // Closes with the licence-key value, without contacting the server.
            this.m_ResultButton = 2;
            this.Close();
        }
    }
}
