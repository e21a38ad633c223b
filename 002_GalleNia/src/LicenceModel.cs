/*
 * Backs the licence dialog. The constructor registers the bindable properties, sets the localizer
 * and fills the dialog once from the app's current LicInfo through UpdateStatus. GetUserInput must
 * run before the OrderOnline or OrderMail command, because both do nothing while m_OrderInfo is
 * null. Each command asks the user to accept the general terms, sends the order through
 * MainApp.AppModel and passes the returned LicInfo to UpdateStatus. UpdateStatus resets the status
 * text, colour, buttons and form fields and raises change events for the computed properties. The
 * mail path also builds a request text, puts it on the clipboard and opens a mailto link.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CoreNET;

namespace GalleNia
{
    /**
     * Represents the view model of the licence dialog.
     */
    public class LicenceModel : BaseModel
    {
        // colors to show for different text-types of the licence box
        private readonly SolidColorBrush COL_SHOW_LICENCE       = Brushes.Blue;
        /// <summary>
        /// UpdateStatus picks one colour per call: purple for a pending mail validation, maroon
        /// while a pro order waits for confirmation, and red for an expired trial or a locked or
        /// invalid licence.
        /// </summary>
        private readonly SolidColorBrush COL_VALIDATE_MAIL      = Brushes.Purple;
        private readonly SolidColorBrush COL_WAIT_CONFIRM       = Brushes.Maroon;
        private readonly SolidColorBrush COL_LIC_LOCKED         = Brushes.Red;

        /// <summary>
        /// Only exposed through LicStatusColor, which has no change notification of its own, so
        /// UpdateStatus fires "LicStatusColor" after changing it.
        /// </summary>
        private SolidColorBrush m_StatusColor;  // colr to use with licence status text
        /// <summary>
        /// Set by GetUserInput when the required fields are present and cleared otherwise; both
        /// order commands ignore clicks while it is null and clear it again after sending a
        /// request.
        /// </summary>
        private LicInfo m_OrderInfo;            // the order entered by the user

        /**
         * Initialize an instance of this model.
         */
        public LicenceModel()
            : base()
        {
            // create properties with their initial values
            AddValueProperty("LicStatus", string.Empty);
            // The keys and defaults here must match the ones the property getters and setters
            // below use.
            AddValueProperty("Firstname", string.Empty);
            AddValueProperty("Lastname", string.Empty);
            AddValueProperty("EMail", string.Empty);
            AddValueProperty("PhoneNr", string.Empty);
            AddValueProperty("Company", string.Empty);
            AddValueProperty("CustomerId", string.Empty);

            // Kept as a string; LOC_VERIFICATION compares it to exactly "25", so UpdateStatus must
            // use the same literal.
            AddValueProperty("VerifyHeight", "25");

            // Both have private setters and are changed only by UpdateStatus.
            AddStatusProperty("CanOrder", false);
            AddStatusProperty("CanSignUp", false);

            // set localizer before accessing the LOC_ texts
            MainAppModel model = MainApp.AppModel;
            // Must come before UpdateStatus, which reads LOC_ texts through GetLocalText and so
            // through Localizer.
            Localizer = model.Localizer;

            // prepare functors
            OrderOnline = new RelayCmd( DoOrderOnline );
            // The command argument is expected to be the dialog window, since the handlers cast it
            // to Window and LicenceDlg.
            OrderMail = new RelayCmd( DoOrderMail );

            m_OrderInfo = null;
            m_StatusColor = COL_SHOW_LICENCE;
            
            LicInfo licInfo = MainApp.AppModel.LicenceInfo;
            // The return value is dropped, so on opening no popup is shown and the dialog stays
            // open even for a ValidateMail or TrialExpired action.
            UpdateStatus( licInfo );
        }

        /**
         * Called when dialog is closed.
         */
        public override void Close()
        {
            // if some work needed while closing, place that here
        }

        /**
         * Takes the user input as new order or signup. Returns false if required fields are missing.
         */
        internal bool GetUserInput(bool orderPro)
        {
            // Works on trimmed copies; the bound form properties keep what the user typed.
            LicInfo newOrder = new LicInfo();
            newOrder.FirstName = Firstname.Trim();
            newOrder.LastName = Lastname.Trim();
            newOrder.EMail = EMail.Trim();
            newOrder.PhoneNr = PhoneNr.Trim();
            newOrder.Company = Company.Trim();
            newOrder.UserDevId = CustomerId.Trim();

            // Only first name, last name and mail are required; for example a first name of "  "
            // trims to empty, shows the warning, clears any earlier order and returns false.
            if ( newOrder.FirstName.Length == 0 || newOrder.LastName.Length == 0 || newOrder.EMail.Length == 0 )
            {
                MessageBox.Show(LOC_MSG_REQUIRED, Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                m_OrderInfo = null;
                return false;
            }

            // The status carries the kind of request: DoOrderOnline chooses the full or sign-up
            // request by it, ShowGeneralTerms the terms text and StartLicenceMail the mail title.
            newOrder.Status = orderPro ? LicInfo.LicStatus.Pro : LicInfo.LicStatus.SignUp;
            m_OrderInfo = newOrder;

            return true;
        }

        /**
         * Updates status text, buttons and fields from the passed licence info.
         * Returns a message if the dialog should close, otherwise null.
         */
        private string UpdateStatus(LicInfo licInfo)
        {
            // Baseline from CoreNET's Licence: ordering needs a licence that is neither locked nor
            // pro, and signing up also needs one that is not yet signed up. The action branches
            // below override both.
            bool canOrder = !Licence.IsLocked && !Licence.IsProMode;
            bool canSignup = canOrder && !Licence.IsSignedUp;   
            bool showOnClose = false;

            m_StatusColor = COL_SHOW_LICENCE;
            string licStatus = string.Empty;
            // The action on the passed LicInfo wins over the global Licence flags. Only
            // ValidateMail and TrialExpired set showOnClose, which makes the caller show the text
            // and close the dialog.
            if ( licInfo.Action == LicInfo.LicAction.ValidateMail )
            {
                licStatus = LOC_STATUS_VERIFY;
                m_StatusColor = COL_VALIDATE_MAIL;
                canOrder = canSignup = true;
                showOnClose = true;
            }
            else if ( licInfo.Action == LicInfo.LicAction.WaitConfirm )
            {
                licStatus = LOC_STATUS_CONFIRM;
                m_StatusColor = COL_WAIT_CONFIRM;
                canSignup = canOrder = false;
            }
            else if ( licInfo.Action == LicInfo.LicAction.TrialExpired  )
            {
                licStatus = LOC_STATUS_EXPIRED;
                m_StatusColor = COL_LIC_LOCKED;
                canOrder = canSignup = true;
                showOnClose = true;
            }
            else if ( Licence.IsLocked )
            {
                licStatus = LOC_STATUS_LOCKED_INFO;
                m_StatusColor = COL_LIC_LOCKED;
                canSignup = canOrder = false;
            }
            else
            {
                // valid status given by CoreNET.Licence, use that
                string trialExpire = MainApp.MainViewModel.LOC_TRIAL_EXPIRE_DAYS(licInfo);
                // licStatus is still empty on this path, so the chain always runs; the first
                // matching flag wins, and if none matches the text stays empty.
                if ( licStatus.Length == 0 )
                {
                    if ( Licence.IsInvalid )
                        licStatus = LOC_STATUS_INVALID;
                    else if ( Licence.IsLocked )
                        licStatus = LOC_STATUS_LOCKED;
                    else if ( Licence.IsSignedUp )
                        licStatus = Properties.Resources.LIC_BASIC;
                    else if ( Licence.IsProMode )
                        licStatus = Properties.Resources.LIC_PRO;
                    else if ( Licence.IsTrialMode )
                        licStatus = trialExpire;
                    else if ( Licence.IsDemoMode )
                        licStatus = trialExpire;
                }

                // Colour is checked apart from the text so an invalid licence also shows red.
                if ( Licence.IsLocked || Licence.IsInvalid )
                {
                    m_StatusColor = COL_LIC_LOCKED;
                }
            }

            // update status now - this enables buttons if allowed
            CanOrder = canOrder;
            // Both flags are set before the change events below, so DataReadOnly is re-read with
            // the new values.
            CanSignUp = canSignup;
            LicStatus = licStatus;

            // The form is refilled from the passed LicInfo, so after a request the response's data
            // replace the user's input.
            Firstname = licInfo.FirstName;
            Lastname = licInfo.LastName;
            EMail = licInfo.EMail;
            PhoneNr = licInfo.PhoneNr;
            Company = licInfo.Company;
            CustomerId = licInfo.UserDevId;

            // For example, in trial mode the verification row gets height "25" and its label,
            // while a pro licence gets "5" and an empty label.
            VerifyHeight = Licence.IsLocked || Licence.IsInvalid || Licence.IsDemoMode || Licence.IsTrialMode ? "25" : "5";

            // update visualization
            FireChangedEvent("LicStatusColor");
            FireChangedEvent("DataReadOnly");
            FireChangedEvent("LOC_VERIFICATION");

            // message with result: return non-null if dialog should close otherwise show popup and leave dialog open
            return showOnClose ? licStatus : null;
            }

        /**
         * Functor, handler to place order online.
         */
        public RelayCmd OrderOnline { get; private set; }
        private void DoOrderOnline(object arg)
        {
            if ( m_OrderInfo != null )
            {
                // The order kind is read before the request because m_OrderInfo is cleared
                // afterwards.
                bool isPro = LicInfo.LicStatus.Pro == m_OrderInfo.Status;
                if (ShowGeneralTerms( true, arg as Window ))
                {
                    // The request runs synchronously on the UI thread, so a wait cursor is shown
                    // until it returns.
                    Mouse.OverrideCursor = Cursors.Wait;
                    LicInfo licResponse = isPro ? MainApp.AppModel.RequestFullLicence(m_OrderInfo) : MainApp.AppModel.RequestSignUpLicence(m_OrderInfo);
                    Mouse.OverrideCursor = null;
                    // Runs before the error check, so the dialog reflects the response even when
                    // the request failed.
                    string status = UpdateStatus(licResponse);
                    m_OrderInfo = null;

                    // On an HTTP error the message is shown and the dialog stays open for another
                    // try.
                    if ( licResponse.HttpError.Length > 0 )
                    {
                        MessageBox.Show(licResponse.HttpError, Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    
                    // close dialog if any message received during call - show those message and close dialog
                    if ( status != null )
                    {
                        // Closing via DialogResult relies on arg being the LicenceDlg that issued
                        // the command.
                        MessageBox.Show(status, Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Information);
                        ((LicenceDlg)arg).DialogResult = false;
                    }
                }
            }
        }

        /**
         * Functor, handler to request licence string via mail.
         */
        public RelayCmd OrderMail { get; private set; }
        /// <summary>
        /// Unlike the online path, this closes the dialog after any response, with or without
        /// error.
        /// </summary>
        private void DoOrderMail(object arg)
        {
            if ( m_OrderInfo != null )
            {
                if (ShowGeneralTerms(false, arg as Window))
                {
                    LicInfo licResponse = MainApp.AppModel.RequestOfflineLicence(m_OrderInfo);
                    // The returned close message is ignored here; the mail itself is the next
                    // step.
                    UpdateStatus(licResponse);
                    if ( licResponse.HttpError.Length > 0 )
                    {
                        MessageBox.Show(licResponse.HttpError, Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        // open the mail program with the licence request
                        StartLicenceMail(licResponse);
                    }

                    ((LicenceDlg)arg).DialogResult = false;
                    // Cleared only after StartLicenceMail, which still reads m_OrderInfo.Status.
                    m_OrderInfo = null;
                }
            }
        }

        /**
         * Asks user to confirm the general terms depending on the selected online state.
         */
        private bool ShowGeneralTerms(bool online, Window owner)
        {
            // Without an order no dialog is shown and the result is false.
            if ( m_OrderInfo != null )
            {
                MainAppModel appModel = MainApp.AppModel;
                GeneralTermsDlg dlg = new GeneralTermsDlg();
                dlg.Owner = owner;
                dlg.DataContext = appModel;

                // Online orders get separate texts for pro and sign-up, while both mail requests
                // share one text; any other status returns false without showing the dialog.
                if ( LicInfo.LicStatus.Pro == m_OrderInfo.Status )
                    dlg.SetInfoText( online ? appModel.LOC_DLG_GTERMS_PRO_ONLINE : appModel.LOC_DLG_GTERMS_SEND_BY_MAIL );
                else if ( LicInfo.LicStatus.SignUp == m_OrderInfo.Status )
                    dlg.SetInfoText( online ? appModel.LOC_DLG_GTERMS_SIGNUP_ONLINE : appModel.LOC_DLG_GTERMS_SEND_BY_MAIL );
                else
                    return false;

                bool? res = dlg.ShowDialog();
                // ShowDialog returns null or false when the terms are closed without accepting,
                // and both count as refusal.
                return res.HasValue && res.Value;
            }

            // Clears the order again so the calling command leaves no stale order behind.
            m_OrderInfo = null;
            return false;
        }

        /**
         * Starts the mail program with the licence request and places the request into the clipboard.
         */
        private void StartLicenceMail(LicInfo licResponse)
        {
            // Needs m_OrderInfo to be set; the title reuses the pro or sign-up button label.
            string btnName = m_OrderInfo.Status == LicInfo.LicStatus.Pro ? LOC_BTN_ORDER_PRO : LOC_BTN_SIGNUP;
            string title = Properties.Resources.APP_TITLE + " - " + btnName;
            // LicKey3 and LicKey2 are sent as Base64 of their ASCII bytes, so the mail body
            // carries them as plain characters.
            string macIdBase = Convert.ToBase64String( System.Text.Encoding.ASCII.GetBytes( licResponse.LicKey3 ) );
            string osId = Convert.ToBase64String( System.Text.Encoding.ASCII.GetBytes( licResponse.LicKey2 ) );

            // The personal fields come from the response, not from the typed form, and the lines
            // are separated by "\n".
            string body = "------------------------------------------------\n" +
                            LOC_FIRSTNAME + ": " + licResponse.FirstName + "\n" + LOC_LASTNAME  + ": " + licResponse.LastName + "\n" +
                            LOC_EMAIL     + ": " + licResponse.EMail     + "\n" + LOC_COMPANY   + ": " + licResponse.Company  + "\n" +
                            LOC_PHONE     + ": " + licResponse.PhoneNr   + "\n" + LOC_DEVICE    + ": " + licResponse.UserDevId + "\n" +
                            "Machine-ID: " + macIdBase + "\n" +
                            "OP-System: " + osId + "\n" +
                            "Version: " + MainApp.AppModel.AppVersion + "\n" +
                            "Int-Version: " + 100u + "\n" +
                            "Licence: " + m_OrderInfo.Status.ToString() + "\n" +
                            "------------------------------------------------\n";

            // Title and body go to the clipboard first, so the user can paste the request by hand
            // if the mail program does not open.
            Clipboard.SetText( title + "\n" + body );    // because all does not always work, also place content into clipboard
            // let the user send the request with the preferred email programm
            try
            {
                // LicKey1 is used as the mailto recipient; Uri.EscapeDataString percent-encodes
                // spaces and newlines in subject and body, and UseShellExecute hands the link to
                // the registered mail handler. Any failure is shown as a message instead of being
                // thrown.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo( "mailto: " + licResponse.LicKey1 + "?subject=" + Uri.EscapeDataString(title) + "&body=" + Uri.EscapeDataString(body)) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show( ex.Message, Properties.Resources.APP_TITLE);
            }
        }

        // property LicStatus:   text, link or error message to show for registered devices
        public string LicStatus
        {
            get { return GetValueProperty("LicStatus", string.Empty); }
            set { SetValueProperty("LicStatus", value ); }
        }

        // property LicStatusColor
        public SolidColorBrush LicStatusColor
        {
            // Returns the brush last chosen by UpdateStatus; notified only through the explicit
            // "LicStatusColor" event.
            get { return m_StatusColor; }
        }

        // required info fields for licence
        public string Firstname
        {
            // All form fields are set from LicInfo by UpdateStatus and read back trimmed by
            // GetUserInput.
            get { return GetValueProperty("Firstname", string.Empty); }
            set { SetValueProperty("Firstname", value); }
        }

        public string Lastname
        {
            get { return GetValueProperty("Lastname", string.Empty); }
            set { SetValueProperty("Lastname", value); }
        }

        public string EMail
        {
            get { return GetValueProperty("EMail", string.Empty); }
            set { SetValueProperty("EMail", value); }
        }

        public string PhoneNr
        {
            get { return GetValueProperty("PhoneNr", string.Empty); }
            set { SetValueProperty("PhoneNr", value); }
        }

        public string Company
        {
            get { return GetValueProperty("Company", string.Empty); }
            set { SetValueProperty("Company", value); }
        }

        public string CustomerId
        {
            get { return GetValueProperty("CustomerId", string.Empty); }
            set { SetValueProperty("CustomerId", value); }
        }

        // property CanSignUp:  in certain scenarios it is allowed to signup/request the basic licence
        public bool CanSignUp
        {
            get { return GetStatusProperty("CanSignUp", false);  } 
            private set
            {
                SetStatusProperty("CanSignUp", value);
                // SignUpVisibility is computed from this flag, so its change event is raised here.
                FireChangedEvent("SignUpVisibility");
            }
        }

        // visibility of request trial button - based on CanSignUp
        public string SignUpVisibility => CanSignUp ? VS_VISIBLE : VS_COLLAPSED;

        // property CanOrder:   in certain scenarios it is allowed to purchase a licence
        public bool CanOrder
        {
            get { return GetStatusProperty("CanOrder", false); }
            private set
            {
                // No extra event is fired; DataReadOnly is refreshed by UpdateStatus after both
                // flags are set.
                SetStatusProperty("CanOrder", value);
            }
        }

        // property DataReadOnly:   output fields are read-only if ordering/request not possible
        public bool DataReadOnly => !CanSignUp && !CanOrder;

        // verification fields should be hided if not needed
        public string VerifyHeight
        {
            get { return GetValueProperty("VerifyHeight", "25" ); }
            set { SetValueProperty("VerifyHeight", value ); }
        }

        // returns a localized text, includes validation in case of missing localization data
        private string GetLocalText(string node)
        {
            // All texts of this dialog come from the Dialogs view group, Licence subgroup, keyed
            // by node name.
            return Localizer.GetText(Localizer.ViewGroup.Dialogs, Localizer.SubGroup.Licence, node); 
        }

        // [LOCALIZATION]
        public string LOC_DLG_TITLE         => GetLocalText("Title");
        public string LOC_GRP_STATUS        => GetLocalText("StatusTitle");
        /// <summary>
        /// The four status texts here are chosen by UpdateStatus according to the LicInfo action
        /// and the Licence flags.
        /// </summary>
        public string LOC_STATUS_VERIFY     => GetLocalText("StatusVerifyMail");
        public string LOC_STATUS_CONFIRM    => GetLocalText("StatusConfirmPro");
        public string LOC_STATUS_EXPIRED    => GetLocalText("StatusTrialExpired");
        public string LOC_STATUS_LOCKED_INFO => GetLocalText("StatusLockedInfo");
        public string LOC_STATUS_INVALID    => GetLocalText("StatusInvalid");
        public string LOC_STATUS_LOCKED     => GetLocalText("StatusLocked");
        public string LOC_GRP_FORM          => GetLocalText("FormTitle");
        public string LOC_FIRSTNAME         => GetLocalText("FormFirstname");
        public string LOC_LASTNAME          => GetLocalText("FormLastname");
        public string LOC_EMAIL             => GetLocalText("FormMail");
        /// <summary>
        /// Returns an empty label unless the verification row is shown; UpdateStatus fires
        /// "LOC_VERIFICATION" after changing VerifyHeight.
        /// </summary>
        public string LOC_VERIFICATION      => VerifyHeight == "25" ? GetLocalText("FormVerification") : "";
        public string LOC_COMPANY           => GetLocalText("FormCompany");
        public string LOC_PHONE             => GetLocalText("FormPhone");
        public string LOC_DEVICE            => GetLocalText("FormDevice");
        /// <summary>
        /// Besides labelling the buttons, these two also form the subject of the mailed licence
        /// request.
        /// </summary>
        public string LOC_BTN_SIGNUP        => GetLocalText("ButtonSignUp");
        public string LOC_BTN_ORDER_PRO     => GetLocalText("ButtonOrderPro");
        public string LOC_BTN_BY_ONLINE     => GetLocalText("ButtonByOnline");
        public string LOC_BTN_BY_MAIL       => GetLocalText("ButtonByMail");
        /// <summary>
        /// Shown by GetUserInput when first name, last name or mail is empty after trimming.
        /// </summary>
        public string LOC_MSG_REQUIRED      => GetLocalText("MessagesRequired");
    }
}
