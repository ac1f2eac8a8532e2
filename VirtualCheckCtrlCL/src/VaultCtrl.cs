/*
 * Lets the user enter or review a bank routing number, account number and account type, kept in a
 * VaultProcessType whose Data string holds "routing|account|typecode". The VaultProcess setter
 * fills the two text fields from Data, and OnLoad fills the account type list, picks the stored
 * type and, based on the UI settings, masks the account number and offers an Edit link. IsValid
 * checks the fields and, when they pass, reads VaultProcess so that Data is rebuilt from what is
 * on screen. UI must be set before the control loads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using CommonCL;
using CommonCtrl;

using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.Client.Request_v1;

namespace VirtualCheckCtrlCL
{
    public partial class VaultCtrl : UserControl,  IFocusControl, ISupportsValidation
    {
        #region Variables Declaration
        /// <summary>
        /// Pairs a display label with the code written into Data, so the account type list shows
        /// labels while Data stores codes.
        /// </summary>
        public class NameValueType
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }
        /// <summary>
        /// Built in the constructor with two entries: Checking maps to DDA and Savings maps to SAV.
        /// </summary>
        private NameValueType[] _accountTypes;
        /// <summary>
        /// True while the user is typing a new account number after clicking Edit; the link handler
        /// flips it on each click.
        /// </summary>
        private bool _edit = false;
        private VaultProcessType _vaultProcess;
        private VaultOperationUIType _ui;
        #endregion

        #region Constructor
        public VaultCtrl()
        {
            InitializeComponent();

            List<NameValueType> myTypes = new List<NameValueType>();

            NameValueType type = new NameValueType();
            type.Text = AccountTypes.Checking;
            type.Value = "DDA";
            myTypes.Add(type);


            type = new NameValueType();
            type.Text = AccountTypes.Savings;
            type.Value = "SAV";
            myTypes.Add(type);

            _accountTypes = myTypes.ToArray();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The getter always returns WizardSteps.CheckInformation, whatever was assigned through
        /// the setter.
        /// </summary>
        public override string Text
        {
            set
            {
                base.Text = value;
            }

            get
            {
                return WizardSteps.CheckInformation;
            }
        }

        public VaultProcessType VaultProcess
        {
            get
            {

                // Rebuilds Data each time it is read, for example routing 123456789, account
                // 0001234 and Checking give "123456789|0001234|DDA".
                String Data = "";

                Data = ffRoutingNumber.Value;

                if (ffAccountNumber.Enabled)
                {
                    Data += "|"+ ffAccountNumber.Value;
                }
                else
                {
                    // A disabled account field holds the masked text, so the real account number
                    // is taken from the second segment of the stored Data.
                    Data += "|" + _vaultProcess.Data.Split('|')[1];
                }

                Data += "|" + GetAccountTypeValue(ddlAccountType.Value);

                _vaultProcess.Data = Data;

                return _vaultProcess;
            }
            set
            {
                _vaultProcess = value;

                // A null value is replaced with an empty instance, so later reads of _vaultProcess
                // find an object.
                if (_vaultProcess == null)
                {
                    _vaultProcess = new VaultProcessType();
                    return;
                }

                // Only routing and account are set here; the account type is set in OnLoad, once
                // the list has items.
                if (_vaultProcess.Data != null)
                {
                    ffRoutingNumber.Value = _vaultProcess.Data.Split('|')[0];
                    ffAccountNumber.Value = _vaultProcess.Data.Split('|')[1];
                }
            }
        }

        public VaultOperationUIType UI
        {
            set
            {
                _ui = value;
            }
        }
        #endregion

        #region Public Methods
        protected override void OnLoad(EventArgs e)
        {
            // Fills the list first so that setting ddlAccountType.Value below can match one of its
            // items.
            PopulateAccountTypes();

            ffAccountNumber.Label = FieldNames.AccountNumber;
            ffRoutingNumber.Label = FieldNames.RoutingNumber;

            this.ddlAccountType.Label = FieldNames.AccountType;


            ffAccountNumber.ValidationErrorMessage = ValidationMessages.InvalidAccountNumber;
            ffRoutingNumber.ValidationErrorMessage = ValidationMessages.InvalidRoutingNumber;

            if (_vaultProcess != null)
            {
                if (_vaultProcess.Data != null)
                {
                    // Turns the stored code in the third segment back into its label, for example
                    // SAV becomes Savings.
                    ddlAccountType.Value = GetAccountTypeDescription(_vaultProcess.Data.Split('|')[2]);
                }
            }

            this.ffAccountNumber.Enabled = _ui.AccountNumber.Enabled;

            if (!_ui.AccountNumber.Visible)
            {
                // A hidden account number is shown masked, keeping only the last four digits.
                ffAccountNumber.Value = ToMaskedString(_vaultProcess.Data.Split('|')[1]);
            }
     
            
            // Hidden but editable means the field stays locked on the masked value until the user
            // clicks Edit.
            if (!_ui.AccountNumber.Visible && _ui.AccountNumber.Enabled)
            {
                ffAccountNumber.Enabled = false;
                this.llblEdit.Visible = true;
            }
            

            base.OnLoad(e);
        }

        /// <summary>
        /// Replaces all but the last four characters with X, for example "0001234" (7 characters)
        /// becomes "XXX1234"; null gives "" and strings shorter than 4 come back unchanged.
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

        private string GetAccountTypeDescription(string value)
        {
            // Takes the label of the first entry whose code equals value.
            return _accountTypes.Where(p => p.Value == value).Select(p => p.Text).ToArray()[0];
        }

        private string GetAccountTypeValue(string description)
        {
            // Takes the code of the first entry whose label equals description.
            return _accountTypes.Where(p => p.Text == description).Select(p => p.Value).ToArray()[0];
        }
        
        private void PopulateAccountTypes()
        {
            this.ddlAccountType.Items = _accountTypes.Select(p => p.Text).ToArray();
        }

        public void SetFormFieldFocus()
        {
            this.ffRoutingNumber.SetFormFieldFocus();
        }

        public bool IsValid()
        {
            // Each check runs even after one fails, so every invalid field gets its error message
            // shown.
            bool Valid = true;

            if (!this.ffRoutingNumber.IsValid())
            {
                Valid = false;
            }

            // Besides the pattern check, the routing number must pass a mod-10 checksum.
            if (!CheckMod10.IsValid(ffRoutingNumber.Value))
            {
                ffRoutingNumber.SetError(ValidationMessages.InvalidRoutingNumber);
                Valid =  false;
            }

            // A disabled account field holds masked text, so it is checked only when the user can
            // edit it.
            if (ffAccountNumber.Enabled)
            {
                if (!this.ffAccountNumber.IsValid())
                {
                    Valid = false;
                }
            }

            if (Valid)
            {
                // Reading VaultProcess writes the on-screen values into _vaultProcess.Data.
                this._vaultProcess = this.VaultProcess;
            }

            return Valid;
        }
        #endregion

 
        private void llblEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _edit = !_edit;

            if (_edit)
            {
                llblEdit.Text = FieldNames.Cancel;
                // Starting an edit clears the masked text so the user types the full number.
                ffAccountNumber.Value = "";
                ffAccountNumber.Enabled = true;
            }
            else
            {

                llblEdit.Text = FieldNames.Edit;
                // Cancelling puts back the masked form of the stored account number and locks the
                // field again.
                ffAccountNumber.Value = ToMaskedString(_vaultProcess.Data.Split('|')[1]);
                ffAccountNumber.Enabled = false;

            }
        }


    }
}
