/*
 * A user control that collects a check payment's routing number, account number, account type and
 * class code, either typed in or captured from an IVirtualCheckDevice. The VirtualCheckPayment
 * setter loads a payment and locks the number fields once it holds an account number. Its getter
 * writes the field values back into that same object, turning dropdown text into codes through two
 * lookup tables built in the constructor. OnLoad reads the host-set properties to fill labels and
 * dropdowns, pick a default class and disable inputs. IsValid checks every field and raises
 * OnValid, and a scan fills the payment from the device.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using CommonCL;
using CommonCtrl;
using Sps = SpsXmlCL;
using SpsXmlCL.Client.Request_v1;
using VanReq = SpsXmlCL.VAN.VanRequest_v1;

namespace VirtualCheckCtrlCL {
  public partial class VirtualCheckCtrl : UserControl, IFocusControl, ISupportsValidation {
    /// <summary>
    /// Flipped by the Edit link: true while the locked numbers are cleared for re-entry, false when
    /// the stored numbers are shown again.
    /// </summary>
    private bool _edit;

    /// <summary>
    /// Pairs of display text and code; the Get*Value and Get*Description helpers translate in both
    /// directions through these.
    /// </summary>
    private NameValueType[] _accountTypes;
    private NameValueType[] _tranClasses;

    private VanReq.VirtualCheckPaymentType _virtualCheckPayment;

    public bool ReadOnly { get; set; }

    public bool Check21 { get; set; }

    public bool AutoStartScan { get; set; }

    public SinglePaymentUIType UI { get; set; }

    public IVirtualCheckDevice VirtualCheckDevice { get; set; }

    public VanReq.VirtualCheckPaymentType VirtualCheckPayment {
      set {
        _virtualCheckPayment = value;

        // A null payment is replaced by an empty one, so the getter, OnLoad and the scan handler
        // can always dereference it; the fields are left as they are.
        if (_virtualCheckPayment == null) {
          _virtualCheckPayment = new VanReq.VirtualCheckPaymentType();
        } else {
          // only show edit modification link if we have already
          // captured the master routing number and account number
          if (_virtualCheckPayment.AccountNumber != null) {
            llblEdit.Visible = true;
            ffAccountNumber.Enabled = false;
            ffRoutingNumber.Enabled = false;
          } else {
            // A payment without one opens them again for entry.
            llblEdit.Visible = false;
            ffAccountNumber.Enabled = true;
            ffRoutingNumber.Enabled = true;
          }

          // The field shows only a masked number, for example "XXXXX6789", so the real number
          // lives only in the payment object.
          ffAccountNumber.Value = _virtualCheckPayment.AccountNumber == null ? "" : ToMaskedString(_virtualCheckPayment.AccountNumber);
          ffRoutingNumber.Value = _virtualCheckPayment.RoutingNumber == null ? "" : _virtualCheckPayment.RoutingNumber;
        }
      }

      get {
        // A disabled account field holds the masked text rather than the real number, so it is
        // copied back only while it is open for entry.
        if (ffAccountNumber.Enabled) {
          _virtualCheckPayment.AccountNumber = ffAccountNumber.Value;
        }

        _virtualCheckPayment.RoutingNumber = ffRoutingNumber.Value;
        _virtualCheckPayment.AccountType = GetAccountTypeValue(ddlAccountType.Value);
        _virtualCheckPayment.ClassCode = GetClassCodeValue(ddlTranType.Value);
 
        return _virtualCheckPayment;
      }
    }

    #region -- Control Events --
    public VirtualCheckCtrl() {
      InitializeComponent();

      List<NameValueType> types = new List<NameValueType>();

      // Account type codes are DDA for checking and SAV for savings.
      types.Add(new NameValueType { Text = AccountTypes.Checking, Value = "DDA" });
      types.Add(new NameValueType { Text = AccountTypes.Savings, Value = "SAV" });

      _accountTypes = types.ToArray();

      List<NameValueType> classes = new List<NameValueType>();

      classes.Add(new NameValueType { Text = TranClasses.PPD, Value = "PPD" });
      classes.Add(new NameValueType { Text = TranClasses.CCD, Value = "CCD" });
      classes.Add(new NameValueType { Text = TranClasses.ARC, Value = "ARC" });
      classes.Add(new NameValueType { Text = TranClasses.TEL, Value = "TEL" });
      classes.Add(new NameValueType { Text = TranClasses.WEB, Value = "WEB" });
      
      _tranClasses = classes.ToArray();
    }

    protected override void OnLoad(EventArgs e) {
      // The scan button appears only when Check21 is set; later steps may still disable it.
      btnScan.Enabled = Check21;
      btnScan.Visible = Check21;

      btnScan.Text = Buttons.ScanCheck;

      PopulateAccountTypes();

      PopulateTranClasses();

      ffAccountNumber.Label = FieldNames.AccountNumber;
      ffRoutingNumber.Label = FieldNames.RoutingNumber;
      ddlAccountType.Label = FieldNames.AccountType;
      ddlTranType.Label = FieldNames.Class;

      ffRoutingNumber.ValidationErrorMessage = ValidationMessages.InvalidRoutingNumber;
      ffAccountNumber.ValidationErrorMessage = ValidationMessages.InvalidAccountNumber;
      ddlAccountType.ValidationErrorMessage = ValidationMessages.InvalidAccountType;
      ddlTranType.ValidationErrorMessage = ValidationMessages.InvalidClass;

      if (_virtualCheckPayment != null) {
        if (_virtualCheckPayment.AccountType != null) {
          ddlAccountType.Value = GetAccountTypeDescription(_virtualCheckPayment.AccountType);
        }

        if (_virtualCheckPayment.ClassCode != null) {
          ddlTranType.Value = GetClassCodeDescription(_virtualCheckPayment.ClassCode);
        } else {
          // With no stored class, Fixed and New customers default to CCD and One_Time or
          // Unspecified to PPD; any other customer type leaves the dropdown unset.
          switch (_virtualCheckPayment.TransactionBase.CustomerType) {
            case Sps.Client.Request_v1.CustomerType.Fixed:
            case Sps.Client.Request_v1.CustomerType.New:
              ddlTranType.Value = TranClasses.CCD;
              break;

            case Sps.Client.Request_v1.CustomerType.One_Time:
            case Sps.Client.Request_v1.CustomerType.Unspecified:
              ddlTranType.Value = TranClasses.PPD;
              break;
          }
        }
      }
  
      // ReadOnly runs after the payment has been applied, so it overrides any fields the setter
      // re-enabled.
      if (ReadOnly) {
        btnScan.Enabled = false;
        llblEdit.Visible = false;

        ffRoutingNumber.Enabled = false;
        ffAccountNumber.Enabled = false;
        ddlAccountType.Enabled = false;
        ddlTranType.Enabled = false;
      }

      if (UI != null) {
        if (!UI.CanEditAccount) {
          llblEdit.Visible = false;
        }
      }

      if (VirtualCheckDevice == null) {
        btnScan.Enabled = false;
      }

      // An automatic scan starts only when the account number is still open for entry, so a
      // payment that already has an account number is not rescanned.
      if (ffAccountNumber.Enabled && AutoStartScan && btnScan.Enabled) {
        timer1.Start();
      }

      base.OnLoad(e);
    }

    public class NameValueType {
      public string Text { get; set; }
      public string Value { get; set; }
    }

    private string GetAccountTypeDescription(string value) {
      var items =
        from p in _accountTypes
        where p.Value == value
        select p.Text;

      // The value must be one of the table's codes; otherwise the query is empty and indexing
      // element 0 throws IndexOutOfRangeException.
      return items.ToArray()[0];
    }

    private string GetAccountTypeValue(string text) {
      // An unselected dropdown gives null, which is passed through as a null code rather than
      // looked up.
      if (text == null) {
        return null;
      }

      var items =
        from p in _accountTypes
        where p.Text == text
        select p.Value;

      return items.ToArray()[0];
    }

    private string GetClassCodeDescription(string value) {
      var items =
        from p in _tranClasses
        where p.Value == value
        select p.Text;

      return items.ToArray()[0];
    }

    private string GetClassCodeValue(string text) {
      if (text == null) {
        return null;
      }

      var items =
        from p in _tranClasses
        where p.Text == text
        select p.Value;

      return items.ToArray()[0];
    }

    private void PopulateAccountTypes() {
      var items =
        from p in _accountTypes
        select p.Text;

      ddlAccountType.Items = items.ToArray();
    }

    private void PopulateTranClasses() {
      var items =
        from p in _tranClasses
        select p.Text;

      ddlTranType.Items = items.ToArray();
    }

    private void llblEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      _edit = !_edit;

      if (_edit) {
        llblEdit.Text = FieldNames.Cancel;
        // Entering edit mode blanks both numbers so the user types or scans them fresh.
        ffAccountNumber.Value = "";
        ffAccountNumber.Enabled = true;
        ffRoutingNumber.Value = "";
        ffRoutingNumber.Enabled = true;
      } else {
        llblEdit.Text = FieldNames.Edit;
        // Cancelling restores the stored numbers, with the account number masked again, and locks
        // both fields.
        ffAccountNumber.Value = ToMaskedString(_virtualCheckPayment.AccountNumber);
        ffAccountNumber.Enabled = false;
        ffRoutingNumber.Value = _virtualCheckPayment.RoutingNumber;
        ffRoutingNumber.Enabled = false;
      }
    }

    private string ToMaskedString(string s) {
      if (s == null) {
        return "";
      }

      // Strings shorter than four characters are returned unmasked.
      if (s.Length < 4) {
        return s;
      }

      // Every character except the last four becomes X: "123456789" has length 9, giving five X's
      // plus "6789".
      return "".PadRight(s.Length - 4, 'X') + s.Substring(s.Length - 4);
    }
    #endregion

    #region -- Interface Methods --
    public void SetFormFieldFocus() {
      ffRoutingNumber.SetFormFieldFocus();
    }

    /// <summary>Returns a record indicating the VCP is complete per rules</summary>
    public bool IsValid() {
      bool valid = true;
      bool fieldValid;

      // Each check runs even after an earlier one fails, so every invalid field shows its own
      // error.
      fieldValid = ffRoutingNumber.IsValid();
      if (!fieldValid) {
        valid = false;
      } else {
        // Verify Routing number passes Mod 10 Check Test
        if (!CheckMod10.IsValid(ffRoutingNumber.Value)) {
          ffRoutingNumber.SetError(ValidationMessages.InvalidRoutingNumber);
          valid = false;
        }
      }

      // A locked account field shows the masked number and is skipped.
      if (ffAccountNumber.Enabled) {
        fieldValid = ffAccountNumber.IsValid();
        if (!fieldValid) {
          valid = false;
        }
      }

      fieldValid = ddlAccountType.IsValid();
      if (!fieldValid) {
        valid = false;
      }

      fieldValid = ddlTranType.IsValid();
      if (!fieldValid) {
        valid = false;
      }

      if (valid) {
        // Reading the property copies the field values and dropdown codes into the stored payment.
        _virtualCheckPayment = VirtualCheckPayment;
      }

      // OnValid is raised whether or not validation passed.
      if (OnValid != null) {
        OnValid(this, new EventArgs());
      }

      return valid;
    }
    #endregion

    private void btnScan_Click(object sender, EventArgs e) {
      Cursor = Cursors.WaitCursor;

      btnScan.Enabled = false;

      // Cleared first so a scan that fails or is cancelled leaves no device data from an earlier
      // scan.
      _virtualCheckPayment.ExternalDevice = null;

      // A non-zero result from the preparation step aborts the scan and shows the device's
      // message.
      if (VirtualCheckDevice.BeforeCaptureData("") != 0) {
        Cursor = Cursors.Default;

        btnScan.Enabled = true;

        MessageBox.Show(VirtualCheckDevice.Message, "Contoso Payments");

        return;
      }

      // Result 0 copies the device's data and numbers into the payment and locks the account
      // field; 2 shows the device's message; any other result changes nothing.
      switch (VirtualCheckDevice.CaptureData("")) {
        case 0:
          _virtualCheckPayment.ExternalDevice = new VanReq.ExternalDeviceType();
          _virtualCheckPayment.ExternalDevice.DeviceID = VirtualCheckDevice.DeviceID;

          _virtualCheckPayment.ExternalDevice.Data = VirtualCheckDevice.Data;

          _virtualCheckPayment.AccountNumber = VirtualCheckDevice.AccountNumber;
          _virtualCheckPayment.RoutingNumber = VirtualCheckDevice.RoutingNumber;

          ffAccountNumber.Value = ToMaskedString(_virtualCheckPayment.AccountNumber);
          ffRoutingNumber.Value = _virtualCheckPayment.RoutingNumber;

          ffAccountNumber.Enabled = false;
          llblEdit.Visible = true;

          break;

        case 2:
          MessageBox.Show(VirtualCheckDevice.Message, "Contoso Payments");
          break;
      }

      Cursor = Cursors.Default;

      btnScan.Enabled = true;
    }

    private void timer1_Tick(object sender, EventArgs e) {
      // Stopped before clicking so the 250 ms timer fires the scan only once, after OnLoad has
      // returned.
      timer1.Stop();

      btnScan.PerformClick();
    }

    public event EventHandler OnValid;
  }
}
