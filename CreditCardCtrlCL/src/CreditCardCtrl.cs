/*
 * Collects a credit card payment in a WinForms user control: card number, CVV, expiration month
 * and year, plus an auth code and customer number on a flow panel. A payment assigned through
 * CreditCardPayment seeds the fields. OnLoad fills the drop-downs and removes or disables panel
 * fields based on the transaction type, level data and UI settings. The CreditCardPayment getter
 * writes the edited values back into that same held object. The swipe button, or a one-shot timer
 * after load, captures a card from an ICreditCardDevice, fills the payment, masks the number and
 * raises SwipeComplete; IsValid runs all checks and stores the getter's result on success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using SpsXmlCL.Client.Request_v1;

namespace CreditCardCtrlCL
{
    public partial class CreditCardCtrl : UserControl, CommonCtrl.IFocusControl, CommonCtrl.ISupportsValidation
    {
        /// <summary>
        /// Payment being edited, shared by the property, OnLoad, IsValid, the Edit link and the
        /// swipe handler. OnLoad reads its TransactionBase, so a payment is expected to be assigned
        /// before the control loads.
        /// </summary>
        SpsXmlCL.VAN.VanRequest_v1.CreditCardPaymentType _creditCardPayment;

        #region Properties

        /// <summary>
        /// When null, OnLoad disables the swipe button and the Edit link does not re-enable it.
        /// </summary>
        public ICreditCardDevice CreditCardDevice { get; set; }

        /// <summary>
        /// Handed to the device before each capture.
        /// </summary>
        public CommonCL.IEventLog EventLog { get; set; }
            
        /// <summary>
        /// Its TotalAmount is the first field of the string passed to BeforeCaptureData.
        /// </summary>
        public CommonCtrl.ITotalAmount TotalAmountControl { get; set; }

        /// <summary>
        /// Only takes effect in OnLoad, and only if the card number field and swipe button are both
        /// enabled there.
        /// </summary>
        public bool AutoStartSwipe { get; set; }

        /// <summary>
        /// Made required when editing starts and optional after a successful swipe, which also
        /// writes the cardholder name into its Customer.
        /// </summary>
        public CommonCtrl.IBillingInformation BillingInformation { get; set; }

        /// <summary>
        /// When set, CanEditAccount false hides the Edit link, and its customer number settings
        /// decide whether that field is enabled and kept on the panel.
        /// </summary>
        public SinglePaymentUIType UI { get; set; }
        public SpsXmlCL.VAN.VanRequest_v1.CreditCardPaymentType CreditCardPayment
        {
            // Returns the held object itself after updating it, not a copy. A typed number is
            // taken only while the field is enabled, and any device data is then cleared.
            get
            {
                if (ffCardNumber.Enabled == true)
                {
                    _creditCardPayment.CardNumber = ffCardNumber.Value;
                    _creditCardPayment.ExternalDevice = null;
                }

                // Read-only mode blanks the card number even if it was just copied above.
                if (ReadOnly == true)
                {
                    _creditCardPayment.CardNumber = null;
                }

                // Stored as MMYY, e.g. month "07" and year "27" give "0727"; both drop-downs need
                // a selection here.
                _creditCardPayment.CardExpirationDate = ddlMonth.SelectedItem.ToString() + ddlYear.SelectedItem.ToString();
                _creditCardPayment.CVV = ffCvv.Value;

                // Written into Level2 when present, else into Level3's Level2; with neither, the
                // typed value is not stored.
                if (ffCustomerNumber.Enabled == true)
                {
                    if(_creditCardPayment.Level2 != null)
                    {
                        _creditCardPayment.Level2.CustomerNumber = ffCustomerNumber.Value;
                    }
                    else if(_creditCardPayment.Level3 != null && _creditCardPayment.Level3.Level2 != null)
                    {
                        _creditCardPayment.Level3.Level2.CustomerNumber = ffCustomerNumber.Value;
                    }
                }

                // A disabled auth code field, as after read-only mode or removal in OnLoad, leaves
                // the existing auth code untouched.
                if (ffAuthCode.Enabled == true)
                {
                    _creditCardPayment.TransactionBase.AuthCode = ffAuthCode.Value;
                }

                return _creditCardPayment;
            }
            set
            {
                // A null payment is replaced by an empty one and the fields are left as they are.
                // A payment carrying a card number shows it masked and locks the field, so the
                // getter keeps the stored number unless the user chooses Edit.
                _creditCardPayment = value;

                if (_creditCardPayment == null)
                {
                    _creditCardPayment = new SpsXmlCL.VAN.VanRequest_v1.CreditCardPaymentType();
                    return;
                }

                if (_creditCardPayment.CardNumber != null)
                {
                    llblEdit.Visible = true;
                    ffCardNumber.Value = ToMaskedString(_creditCardPayment.CardNumber);
                    ffCardNumber.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Checked in OnLoad to disable inputs and in the getter to clear the card number, so it
        /// must be set before load to affect the controls.
        /// </summary>
        public bool ReadOnly { get; set; }
        #endregion


        #region EventHandlers

        public delegate void SwipeCompleteEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised only after the device reports a successful capture.
        /// </summary>
        public event SwipeCompleteEventHandler SwipeComplete;

        #endregion


        #region Constructors

        public CreditCardCtrl()
        {
            InitializeComponent();
        }
        #endregion

        
        #region Load
        
        /// <summary>
        /// Order matters here: the drop-downs must be filled before a saved expiration can be
        /// selected, and the read-only and UI checks run after the setter may have shown the Edit
        /// link, so they can hide it again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            llblEdit.Text = CreditCardCtrlCL.FieldNames.Edit;
            btnSwipe.Text = CreditCardCtrlCL.Buttons.SwipeCard;

            ffCardNumber.Label = CreditCardCtrlCL.FieldNames.CardNumber;
            ffCardNumber.ValidationErrorMessage = CreditCardCtrlCL.GlobalMessages.InvalidCardNumber;

            ffCvv.Label = CreditCardCtrlCL.FieldNames.CVV;
            ffCvv.ValidationErrorMessage = CreditCardCtrlCL.GlobalMessages.InvalidCVV;

            lblExpirationDate.Text = CreditCardCtrlCL.FieldNames.ExpirationDate;

            ffAuthCode.Label = CreditCardCtrlCL.FieldNames.AuthCode;
            ffAuthCode.ValidationErrorMessage = CreditCardCtrlCL.GlobalMessages.InvalidAuthCode;
            ffCustomerNumber.Label = CreditCardCtrlCL.FieldNames.CustomerNumber;
            ffCustomerNumber.ValidationErrorMessage = CreditCardCtrlCL.GlobalMessages.InvalidCustomerNumber;

            PopulateMonths();
            PopulateYears();

            // Items are matched by text, so a month part not in the list leaves no selection and
            // the current month is used below.
            if (_creditCardPayment != null && _creditCardPayment.CardExpirationDate != null && _creditCardPayment.CardExpirationDate.Length == 4)
            {
                ddlMonth.SelectedIndex = ddlMonth.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(0, 2));

                ddlYear.SelectedIndex = ddlYear.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(2, 2));

                // A year outside the ten listed, such as a past year, is inserted at the top so
                // the saved date still shows.
                if (ddlYear.SelectedIndex == -1)
                {
                    ddlYear.Items.Insert(0, _creditCardPayment.CardExpirationDate.Substring(2, 2));
                    ddlYear.SelectedIndex = ddlYear.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(2, 2));
                }
            }

            // A fixed culture keeps "MM" producing the same two-digit text as the month items.
            DateTimeFormatInfo DTFI = new CultureInfo("en-US", false).DateTimeFormat;

            if (ddlMonth.SelectedIndex == -1)
            {
                ddlMonth.SelectedIndex = ddlMonth.Items.IndexOf(System.DateTime.Now.ToString("MM", DTFI));
            }

            if (ddlYear.SelectedIndex == -1)
            {
                // E.g. in 2031 this selects "31", the first item PopulateYears added.
                ddlYear.SelectedIndex = ddlYear.Items.IndexOf(System.DateTime.Now.Year.ToString().Substring(2, 2));
            }

            // For types "13" and "15" the auth code field stays and is prefilled; otherwise it is
            // removed from the panel and disabled, so neither IsValid nor the getter uses it.
            if (_creditCardPayment.TransactionBase.TransactionType == "13" || _creditCardPayment.TransactionBase.TransactionType == "15")
            {
                if (_creditCardPayment.TransactionBase.AuthCode != null)
                {
                    ffAuthCode.Value = _creditCardPayment.TransactionBase.AuthCode;
                }
            }
            else
            {              
                SetupControl("ffAuthCode", false, false);
            }
            
            // The customer number stays on the panel only when Level 2 data is present, or Level 3
            // data that is not just for reporting, and the UI settings, where set, also allow it.
            // Otherwise it is removed, so IsValid never checks it.
            SetupControl("ffCustomerNumber", UI == null || UI.TransactionBase.CustomerNumber.Enabled, (_creditCardPayment.Level2 != null || (_creditCardPayment.Level3 != null && _creditCardPayment.Level3ForReporting == false)) && (UI == null || UI.TransactionBase.CustomerNumber.Visible));

            // Reads from the same two places, in the same order, as the getter writes to.
            if (_creditCardPayment.Level2 != null && _creditCardPayment.Level2.CustomerNumber != null)
            {
                ffCustomerNumber.Value = _creditCardPayment.Level2.CustomerNumber;
            }
            else if (_creditCardPayment.Level3 != null && _creditCardPayment.Level3.Level2 != null && _creditCardPayment.Level3.Level2.CustomerNumber != null)
            {
                ffCustomerNumber.Value = _creditCardPayment.Level3.Level2.CustomerNumber;
            }

            ffCardNumber.SetFormFieldFocus();

            // Hides the Edit link even if the setter showed it, and locks card entry, CVV,
            // expiration and auth code.
            if (ReadOnly == true)
            {
                btnSwipe.Enabled = false;
                llblEdit.Visible = false;
                ffCardNumber.Enabled = false;                
                ffCvv.Enabled = false;
                ddlMonth.Enabled = false;
                ddlYear.Enabled = false;
                ffAuthCode.Enabled = false;
            }

            if (UI != null)
            {
                if(UI.CanEditAccount == false)
                {
                    llblEdit.Visible = false;
                }
            }
            
            ffCardNumber.Leave += new EventHandler(ffCardNumber_Leave);

            // Swiping needs both a device and an editable card number; a stored masked number
            // blocks it until Edit is clicked.
            if (CreditCardDevice == null || ffCardNumber.Enabled == false)
                btnSwipe.Enabled = false;

            // The 250 ms timer defers the swipe until loading has finished.
            if (ffCardNumber.Enabled && AutoStartSwipe && btnSwipe.Enabled)
                timer1.Start();

            base.OnLoad(e);
        }

        /// <summary>
        /// A non-empty typed number is checked first against the field's pattern, then stripped of
        /// dashes and spaces and run through Mod10; e.g. "4111 1111-1111 1111" is written back as
        /// "4111111111111111". A disabled or empty field only has its error cleared.
        /// </summary>
        void ffCardNumber_Leave(object sender, EventArgs e)
        {
            ffCardNumber.SetError(null);

            if(ffCardNumber.Enabled == false || ffCardNumber.Value == null || ffCardNumber.Value.Length == 0)
                return;
            
            if (ffCardNumber.IsValid() == false)
            {
                ffCardNumber.SetError(CreditCardCtrlCL.GlobalMessages.InvalidCardNumber);
            }
            else
            {
                ffCardNumber.Value = RemoveDataInputCharacters(ffCardNumber.Value);

                if (CommonCL.Mod10.IsValid(ffCardNumber.Value) == false)
                {
                    ffCardNumber.SetError(CreditCardCtrlCL.GlobalMessages.InvalidCardNumber);
                }
            }
        }

        /// <summary>
        /// Items are "01" to "12", the same form as the MM part of an expiration string.
        /// </summary>
        private void PopulateMonths()
        {
            for (int i = 1; i < 13; i++)
            {
                ddlMonth.Items.Add(i.ToString().PadLeft(2, '0'));
            }
        }

        /// <summary>
        /// Ten two-digit years from the current one, e.g. in 2025 "25" to "34".
        /// </summary>
        private void PopulateYears()
        {
            DateTimeFormatInfo DTFI = new CultureInfo("en-US", false).DateTimeFormat;

            int year = Convert.ToInt32(DateTime.Now.ToString("yyyy", DTFI));
            for (int i = year; i < year + 10; i++)
            {
                ddlYear.Items.Add(i.ToString().Substring(2, 2));
            }
        }
        #endregion


        #region FormFieldControl Interface

        public void SetFormFieldFocus()
        {
            ffCardNumber.SetFormFieldFocus();
        }
        #endregion


        #region Validation

        /// <summary>
        /// Every check runs instead of stopping at the first failure, so each bad field shows its
        /// own error. The card number is checked only while enabled, so a masked stored or swiped
        /// number is not checked.
        /// </summary>
        public bool IsValid()
        {
            bool valid = true;
            int i;       

            errorProvider1.SetError(ddlYear, null);

            if (ffCardNumber.Enabled == true)
            {
                if (ffCardNumber.IsValid() == false)
                {
                    valid = false;
                }

                // Separators are stripped before Mod10 even when the pattern check failed.
                ffCardNumber.Value = RemoveDataInputCharacters(ffCardNumber.Value);
                if (CommonCL.Mod10.IsValid(ffCardNumber.Value) == false)
                {
                    ffCardNumber.SetError(CreditCardCtrlCL.GlobalMessages.InvalidCardNumber);
                    valid = false;
                }
            }

            if (ffCvv.IsValid() == false)
            {
                valid = false;
            }

            DateTimeFormatInfo DTFI = new CultureInfo("en-US", false).DateTimeFormat;
            // Builds the last moment of the month, read as 20YY: "07/01/2027 23:59:59" plus one
            // month minus one day is 31 July 2027 23:59:59, so the card stays valid through that
            // time.
            DateTime expDate = Convert.ToDateTime(ddlMonth.SelectedItem.ToString() + "/01/20" + ddlYear.SelectedItem.ToString() + " 23:59:59", DTFI);
            expDate = expDate.AddMonths(1).AddDays(-1);
            if (DateTime.Now.CompareTo(expDate) > 0)
            {
                errorProvider1.SetError(ddlYear, CreditCardCtrlCL.GlobalMessages.InvalidExpirationDate);
                valid = false;
            }

            // Only controls still on the panel are checked, so fields removed by SetupControl are
            // skipped.
            for (i = 0; i < flowLayoutPanel1.Controls.Count; i++)
            {
                if (typeof(CommonCtrl.ISupportsValidation).IsAssignableFrom(flowLayoutPanel1.Controls[i].GetType()) == true)
                {
                    if ((flowLayoutPanel1.Controls[i] as CommonCtrl.ISupportsValidation).IsValid() == false)
                    {
                        valid = false;
                    }
                }
            }

            if (valid == true)
            {
                // Because the getter returns the held object, this writes the field values into
                // it.
                _creditCardPayment = CreditCardPayment;
            }

            return valid;
        }

        /// <summary>
        /// Null becomes an empty string so the Mod10 check always gets a string.
        /// </summary>
        private string RemoveDataInputCharacters(string s)
        {
            if (s == null)
            {
                return "";
            }

            return s.Replace("-", "").Replace(" ", "");
        }
        #endregion


        #region Card Number Editing

        /// <summary>
        /// Toggles between entering a new number and showing the held one masked.
        /// </summary>
        bool _edit;
        private void llblEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _edit = !_edit;
            if (_edit)
            {
                llblEdit.Text = FieldNames.Cancel;
                ffCardNumber.Value = "";
                ffCardNumber.Enabled = true;
                BillingInformation.Optional = false;

                if (CreditCardDevice != null)
                {
                    btnSwipe.Enabled = true;
                }
            }
            else
            {
                llblEdit.Text = FieldNames.Edit;
                ffCardNumber.Value = ToMaskedString(_creditCardPayment.CardNumber);
                ffCardNumber.Enabled = false;
                btnSwipe.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps the last four characters: "4111111111111111" becomes "XXXXXXXXXXXX1111". Shorter
        /// strings are returned unchanged and null gives an empty string.
        /// </summary>
        private string ToMaskedString(string s)
        {
            if (s == null)
            {
                return "";
            }

            if (s.Length < 4)
            {
                return s;
            }

            return "".PadRight(s.Length - 4, 'X') + s.Substring(s.Length - 4);
        }
        #endregion

      
        #region Credit Card Device

        /// <summary>
        /// Clears earlier device data, then sends "total|transaction type|merchant ID|merchant key"
        /// to BeforeCaptureData; a nonzero result stops with the device message. CaptureData 0
        /// fills the payment, 1 ends quietly, and any other value shows the device message. Each
        /// exit path restores the cursor and re-enables the button.
        /// </summary>
        private void btnSwipe_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            btnSwipe.Enabled = false;
            _creditCardPayment.ExternalDevice = null;

            try
            {
                ICreditCardDevice device = this.CreditCardDevice;
                device.EventLog = EventLog;
                int ret = device.BeforeCaptureData(TotalAmountControl.TotalAmount + "|" + _creditCardPayment.TransactionBase.TransactionType.ToString() + "|" + _creditCardPayment.Merchant.MerchantID + "|" + _creditCardPayment.Merchant.MerchantKey);

                if (ret != 0)
                {
                    this.Cursor = Cursors.Default;
                    btnSwipe.Enabled = true;
                    MessageBox.Show(CreditCardDevice.Message, "Payment Console");
                    return;
                }

                SpsXmlCL.Client.Request_v1.PersonType person;

                switch (CreditCardDevice.CaptureData(""))
                {
                    case 0:
                        _creditCardPayment.ExternalDevice = new SpsXmlCL.VAN.VanRequest_v1.ExternalDeviceType();
                        _creditCardPayment.ExternalDevice.DeviceID = CreditCardDevice.DeviceID;
                        _creditCardPayment.ExternalDevice.Data = CreditCardDevice.Data;
                        _creditCardPayment.CardNumber = CreditCardDevice.CardNumber;
                        _creditCardPayment.CardExpirationDate = CreditCardDevice.ExpirationDate;

                        ffCardNumber.Value = ToMaskedString(_creditCardPayment.CardNumber);

                        // The device expiration is read as MMYY; a missing year is inserted only
                        // when its two characters are digits.
                        ddlMonth.SelectedIndex = ddlMonth.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(0, 2));
                        ddlYear.SelectedIndex = ddlYear.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(2, 2));

                        if (ddlYear.SelectedIndex == -1 && IsNumber(_creditCardPayment.CardExpirationDate.Substring(2, 2)))
                        {
                            ddlYear.Items.Insert(0, _creditCardPayment.CardExpirationDate.Substring(2, 2));
                            ddlYear.SelectedIndex = ddlYear.Items.IndexOf(_creditCardPayment.CardExpirationDate.Substring(2, 2));
                        }

                        // The whole cardholder name goes into FirstName, with MI and LastName
                        // cleared.
                        person = BillingInformation.Customer;
                        person.Name.FirstName = CreditCardDevice.CardholderName;
                        person.Name.MI = "";
                        person.Name.LastName = "";
                        BillingInformation.Customer = person;
                        BillingInformation.Optional = true;

                        // Locking the field stops the getter from overwriting the device card
                        // number with the masked text.
                        ffCardNumber.Enabled = false;
                        llblEdit.Visible = true;
                        this.Cursor = Cursors.Default;
                        btnSwipe.Enabled = true;

                        OnSwipeComplete(new EventArgs());

                        break;

                    case 1:
                        this.Cursor = Cursors.Default;
                        btnSwipe.Enabled = true;
                        break;

                    default:
                        this.Cursor = Cursors.Default;
                        btnSwipe.Enabled = true;
                        MessageBox.Show(CreditCardDevice.Message, "Payment Console");
                        break;
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Payment Console");
                this.Cursor = Cursors.Default;
                btnSwipe.Enabled = true;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer triggers the swipe just once.
            timer1.Stop();
            btnSwipe.PerformClick();
        }
        
        /// <summary>
        /// Returns true for an empty string; char.IsNumber also accepts non-ASCII numeric
        /// characters.
        /// </summary>
        private bool IsNumber(string s)
        {
            foreach (char c in s)
            {
                if (char.IsNumber(c) == false)
                {
                    return false;
                }
            }

            return true;
        }

        protected virtual void OnSwipeComplete(EventArgs e)
        {
            if (SwipeComplete != null)
            {
                SwipeComplete(this, e);
            }
        }
        #endregion


        #region Helpers

        /// <summary>
        /// Searches only the flow panel, so a control already removed there returns null.
        /// </summary>
        private Control GetControl(string name)
        {
            for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
            {
                if (flowLayoutPanel1.Controls[i].Name == name)
                {
                    return flowLayoutPanel1.Controls[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Hiding removes the control from the panel rather than making it invisible, which takes
        /// it out of IsValid and later lookups. Passing true for enabled leaves the current state
        /// unchanged.
        /// </summary>
        private void SetupControl(string name, bool enabled, bool visible) 
        {
           Control control = GetControl(name);

           if (control == null)
           {
               return;
           }

           if (visible == false) 
           {
               flowLayoutPanel1.Controls.Remove(control);
           }

           if (enabled == false) 
           {
               control.Enabled = false;
           }
        }
        #endregion
    }
}
