/*
 * Shows a modal terms dialog whose policy text block is built from a localized string in which
 * pairs of "#HL#" markers become clickable links, and whose info text block is filled by the
 * caller through SetInfoText. Both links open a fixed terms or policy address with the shell's
 * default handler, either through relay commands or through a routed hyperlink handler. The
 * commands must exist before the policy text is built, because the generated hyperlinks take them.
 * OK closes the dialog with a true result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace GalleNia
{
    /// <summary> Dialog  GeneralTermsDlg </summary>
    public partial class GeneralTermsDlg : Window
    {
        // [ Data ]

        RelayCmd m_CmdLinkTerms;
        RelayCmd m_CmdLinkPolicy;

        // [ Init ]

        /// <summary> GeneralTermsDlg - Konstruktor </summary>
        public GeneralTermsDlg()
        {
            InitializeComponent();

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Created before UpdatePolicyText runs, since the hyperlinks it builds are bound to
            // these commands.
            this.m_CmdLinkTerms = new RelayCmd(this.OnLinkTerms);
            this.m_CmdLinkPolicy = new RelayCmd(this.OnLinkPolicy);

            this.UpdatePolicyText();
        }


        /// <summary>
        /// Expects the routed event's source to be a Hyperlink and opens whatever address that
        /// hyperlink carries.
        /// </summary>
        void OnLinkEVVOZO(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(((Hyperlink)e.Source).NavigateUri.ToString()) { UseShellExecute = true });
        }

        void OnLinkTerms(object arg)
        {
            Process.Start(new ProcessStartInfo(Properties.Resources.URL_EVVOZO_TERMS) { UseShellExecute = true });
        }

        void OnLinkPolicy(object arg)
        {
            Process.Start(new ProcessStartInfo(Properties.Resources.URL_EVVOZO_POLICY) { UseShellExecute = true });
        }



        void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only allowed on a window opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }


        void UpdatePolicyText()
        {
            // set

            InlineCollection col = this.TxbPolicy.Inlines;

            col.Clear();

            // Counts hyperlinks built so far: the first one links to the terms address, every
            // later one to the policy address.
            int nHyperLink = 0;

            string[] lines = MainApp.AppModel.LOC_DLG_GTERMS_POLICY.Split('\n');
            foreach (string s0 in lines)
            {
                // Puts a break before every line except the first, so empty lines still add
                // vertical space.
                if (col.Count > 0)
                    col.Add(new LineBreak());

                string s = s0.Trim();

                int idx = s.IndexOf("#HL#");

                // A marker at index 0 is treated like no marker, so the line, markers included, is
                // shown as plain text.
                if (idx <= 0)
                    col.Add(new Run(s));
                else
                {
                    col.Add(new Run(s.Substring(0, idx)));

                    s = s.Substring(idx + 4);

                    // Only one marker pair per line becomes a link; any later markers stay as
                    // literal text in the trailing run. E.g. "Read the #HL#Terms#HL# now." gives
                    // "Read the ", a link "Terms", then " now.".
                    idx = s.IndexOf("#HL#");

                    // With no closing marker, or empty link text, the remainder is shown
                    // unchanged, including any marker.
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

        public void SetInfoText(string info)
        {
            // set

            InlineCollection col = this.TxbInfo.Inlines;

            col.Clear();

            // Blank lines are dropped, so no empty lines appear, unlike in the policy text.
            string[] lines = info.Split('\n');
            foreach (string s0 in lines)
            {
                if (s0.Trim().Length > 0)
                {
                    if (col.Count > 0)
                        col.Add(new LineBreak());

                    col.Add(new Run(s0.Trim()));
                }
            }
        }



    }
}
