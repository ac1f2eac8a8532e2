/*
 * Provides a user control for entering a card number and expiry month and year for a vault
 * request. The request's Data string holds "number|MMYY": the setter and OnLoad split it to
 * prefill the inputs, and the getter rebuilds it from them. The UI settings decide whether the
 * number can be edited. When it is hidden but editable, a masked copy is shown with an Edit link
 * that toggles between entering a new number and restoring the mask. IsValid checks the number's
 * format and mod-10 and that the expiry has not passed, and on success writes the inputs back into
 * the request.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonCtrl;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.Client.Request_v1;

namespace CreditCardCtrlCL
{
	/// <summary>
	/// UI must be set before the control loads, because OnLoad reads _ui.AccountNumber.
	/// </summary>
	public class VaultCtrl : System.Windows.Forms.UserControl, IFocusControl, ISupportsValidation
	{
		private System.ComponentModel.IContainer components;
		private CommonCtrl.FormFieldCtrl ffCardNumber;
		private System.Windows.Forms.ComboBox ddlYear;
		private System.Windows.Forms.ComboBox ddlMonth;
		private System.Windows.Forms.Label lblExpirationDate;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.LinkLabel llblEdit;
		/// <summary>
		/// Tracks whether the Edit link has switched the number field into new-entry mode.
		/// </summary>
		private bool _edit = false;
		private VaultProcessType _vaultProcess;
		private VaultOperationUIType _ui;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ffCardNumber = new CommonCtrl.FormFieldCtrl();
			this.ddlYear = new System.Windows.Forms.ComboBox();
			this.ddlMonth = new System.Windows.Forms.ComboBox();
			this.lblExpirationDate = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.llblEdit = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// ffCardNumber
			// 
			this.ffCardNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ffCardNumber.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ffCardNumber.Label = "Card number";
			this.ffCardNumber.Location = new System.Drawing.Point(5, 4);
			this.ffCardNumber.MaxLength = 19;
			this.ffCardNumber.Name = "ffCardNumber";
			this.ffCardNumber.RegularExpression = @"[0-9\-\s]{13,25}";
			this.ffCardNumber.Required = false;
			this.ffCardNumber.Size = new System.Drawing.Size(472, 27);
			this.ffCardNumber.SplitDistance = 50F;
			this.ffCardNumber.SplitSizeType = System.Windows.Forms.SizeType.Percent;
			this.ffCardNumber.TabIndex = 0;
			this.ffCardNumber.ValidationErrorMessage = null;
			this.ffCardNumber.Value = null;
			// 
			// ddlYear
			// 
			this.ddlYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlYear.FormattingEnabled = true;
			this.ddlYear.Location = new System.Drawing.Point(281, 31);
			this.ddlYear.Name = "ddlYear";
			this.ddlYear.Size = new System.Drawing.Size(45, 21);
			this.ddlYear.TabIndex = 6;
			// 
			// ddlMonth
			// 
			this.ddlMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlMonth.FormattingEnabled = true;
			this.ddlMonth.Location = new System.Drawing.Point(230, 31);
			this.ddlMonth.Name = "ddlMonth";
			this.ddlMonth.Size = new System.Drawing.Size(45, 21);
			this.ddlMonth.TabIndex = 4;
			// 
			// lblExpirationDate
			// 
			this.lblExpirationDate.AutoSize = true;
			this.lblExpirationDate.Location = new System.Drawing.Point(7, 34);
			this.lblExpirationDate.Name = "lblExpirationDate";
			this.lblExpirationDate.Size = new System.Drawing.Size(93, 13);
			this.lblExpirationDate.TabIndex = 5;
			this.lblExpirationDate.Text = "Expiration date";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// llblEdit
			// 
			this.llblEdit.AutoSize = true;
			this.llblEdit.LinkColor = System.Drawing.Color.Black;
			this.llblEdit.Location = new System.Drawing.Point(360, 39);
			this.llblEdit.Name = "llblEdit";
			this.llblEdit.Size = new System.Drawing.Size(28, 13);
			this.llblEdit.TabIndex = 7;
			this.llblEdit.TabStop = true;
			this.llblEdit.Text = "Edit";
			this.llblEdit.Visible = false;
			this.llblEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblEdit_LinkClicked);
			// 
			// VaultCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.llblEdit);
			this.Controls.Add(this.ddlYear);
			this.Controls.Add(this.ddlMonth);
			this.Controls.Add(this.lblExpirationDate);
			this.Controls.Add(this.ffCardNumber);
			this.Name = "VaultCtrl";
			this.Size = new System.Drawing.Size(480, 231);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Constructor
		public VaultCtrl()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The getter ignores any value that was set and always returns the localized
		/// CardInformation caption.
		/// </summary>
		public override string Text
		{
			get
			{
				return GlobalMessages.CardInformation;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion
		#region System.Windows.Forms.UserControl Events
		protected override void OnLoad(EventArgs e)
		{
			llblEdit.Text = FieldNames.Edit;
			ffCardNumber.Label = FieldNames.CardNumber;
			ffCardNumber.ValidationErrorMessage = GlobalMessages.InvalidCardNumber;
			lblExpirationDate.Text = FieldNames.ExpirationDate;

			PopulateMonths();
			PopulateYears();

			if (_vaultProcess != null && _vaultProcess.Data != null)
			{
				// Preselection happens only when the part after '|' is exactly four characters,
				// MMYY. Data without a '|' makes the [1] index throw.
				if (_vaultProcess.Data.Split('|')[1].Length == 4)
				{
					this.ddlMonth.SelectedIndex = this.ddlMonth.Items.IndexOf(_vaultProcess.Data.Split('|')[1].Substring(0, 2));
					this.ddlYear.SelectedIndex = this.ddlYear.Items.IndexOf(_vaultProcess.Data.Split('|')[1].Substring(2, 2));
					if (this.ddlYear.SelectedIndex == -1)
					{
						// A stored year outside the ten listed years, such as a past year, is
						// inserted at the top so it can still be selected.
						this.ddlYear.Items.Insert(0, _vaultProcess.Data.Split('|')[1].Substring(2, 2));
						this.ddlYear.SelectedIndex = this.ddlYear.Items.IndexOf(_vaultProcess.Data.Split('|')[1].Substring(2, 2));
					}
					}
			}

			// Falls back to the current month and two-digit year when Data supplied none or the
			// value was not in the lists.
			if (this.ddlMonth.SelectedIndex == -1)
			{
				this.ddlMonth.SelectedIndex = this.ddlMonth.Items.IndexOf(DateTime.Now.ToString("MM"));
			}
			if (this.ddlYear.SelectedIndex == -1)
			{
				this.ddlYear.SelectedIndex = this.ddlYear.Items.IndexOf(DateTime.Now.Year.ToString().Substring(2,2));
			}

			this.ffCardNumber.SetFormFieldFocus();

			// When the UI hides the account number but allows editing, the stored number is shown
			// masked and the field is disabled, and the Edit link lets the user enter a new one.
			ffCardNumber.Enabled = this._ui.AccountNumber.Enabled;
			if (!this._ui.AccountNumber.Visible && _vaultProcess != null && _vaultProcess.Data != null)
				ffCardNumber.Value = this.ToMaskedString(_vaultProcess.Data.Split('|')[0]);
			if (!this._ui.AccountNumber.Visible && this._ui.AccountNumber.Enabled)
			{
				ffCardNumber.Enabled = false;
				llblEdit.Visible = true;
			}
			base.OnLoad (e);
		}
		#endregion
		#region Member Methods
		private void PopulateMonths()
		{
			for (int i = 1; i<13; i++)
			{
				ddlMonth.Items.Add(i.ToString().PadLeft(2,'0'));
			}
		}
		private void PopulateYears()
		{
			for (int i = DateTime.Now.Year; i < DateTime.Now.Year + 10; i++)
			{
				ddlYear.Items.Add(i.ToString().Substring(2,2));
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Reading this property rebuilds Data from the inputs and stores it in the held request,
		/// so it has a side effect. When the number field is disabled, the stored number is kept
		/// instead of the masked text.
		/// </summary>
		public SpsXmlCL.VAN.VanRequest_v1.VaultProcessType VaultProcess
		{
			get
			{
				string returnValue = "";
				if (ffCardNumber.Enabled)
				{
					returnValue = ffCardNumber.Value;
				}
				else
				{
					returnValue = _vaultProcess.Data.Split('|')[0];
				}

				// Month and year items are already two digits, so the result has the form
				// "number|MMYY". Both lists need a selection.
				returnValue += "|" + ddlMonth.SelectedItem.ToString() + ddlYear.SelectedItem.ToString();
				_vaultProcess.Data = returnValue;
				return _vaultProcess;
			}
			set
			{
				// A null value is replaced by an empty request so the getter always has an object
				// to fill.
				_vaultProcess = value;
				if (_vaultProcess == null)
					_vaultProcess = new VaultProcessType();

				if (_vaultProcess.Data != null)
					ffCardNumber.Value = _vaultProcess.Data.Split('|')[0];
			}
		}

		public VaultOperationUIType UI
		{
			set 
			{
				this._ui = value;
			}
		}
		#endregion
		#region Member Methods
		public void SetFormFieldFocus()
		{
			ffCardNumber.SetFormFieldFocus();
		}
		/// <summary>
		/// Clears the previous year error first. Each failed check still lets the later ones run,
		/// so every error is shown at once.
		/// </summary>
		public bool IsValid()
		{
			bool returnValue = true;
			
			errorProvider1.SetError(ddlYear, null);						

			if (this.ffCardNumber.Enabled)
			{
				if (!ffCardNumber.IsValid())
					returnValue = false;

				// Dashes and spaces allowed by the field's pattern are removed before the mod-10
				// check, and they stay removed in the field.
				ffCardNumber.Value = RemoveDataInputCharacters(ffCardNumber.Value);

				// if mod10 fails, set error on card number and set return value to false
				if(!CommonCL.Mod10.IsValid(this.ffCardNumber.Value))
				{
					ffCardNumber.SetError(GlobalMessages.InvalidCardNumber);
					returnValue = false;
				}
			}

			// make expiration date be end of month so that people can process until midnight of the last day of the 
			// month that the card expires
			DateTime monthAndYear = Convert.ToDateTime(ddlMonth.SelectedItem.ToString() + "/01/20" + ddlYear.SelectedItem.ToString() + " 23:59:59", System.Globalization.CultureInfo.InvariantCulture);
			// The year is built as "20" plus the two digits. Adding a month and subtracting a day
			// gives the last day of the chosen month at 23:59:59, e.g. month 02 of a leap year
			// ends on the 29th.
			monthAndYear = monthAndYear.AddMonths(1).AddDays(-1);
			
			if (System.DateTime.Now.CompareTo(monthAndYear) > 0)
			{
				ddlYear.Focus();
				errorProvider1.SetError(ddlYear, GlobalMessages.InvalidExpirationDate);
				returnValue = false;
			}
			
			
			
			if (returnValue)
			{
				// On success, the getter's side effect stores the entered number and expiry back
				// into the held request.
				_vaultProcess = this.VaultProcess;
			}

			return returnValue;
		}
		/// <summary>
		/// Keeps the last four characters and replaces the rest with X, e.g. "12345678" becomes
		/// "XXXX5678". Null gives an empty string, and fewer than four characters are returned
		/// unmasked.
		/// </summary>
		private string ToMaskedString(string s)
		{
			if (s == null) 
				return "";
			if (s.Length < 4)
				return s;

			return "".PadRight(s.Length - 4, 'X') + s.Substring(s.Length - 4);
		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Toggling off restores the masked stored number and discards whatever was typed.
		/// </summary>
		private void llblEdit_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			_edit = !_edit; // toggle state
			if (_edit)
			{
				llblEdit.Text = FieldNames.Cancel;
				ffCardNumber.Value = "";
				ffCardNumber.Enabled = true;
			}
			else
			{
				llblEdit.Text = FieldNames.Edit;
				ffCardNumber.Value = ToMaskedString(_vaultProcess.Data.Split('|')[0]);
				ffCardNumber.Enabled = false;
			}
		}
		#endregion

		private string RemoveDataInputCharacters(string s)
		{
			if (s == null) 
				return "";
			else
				return s.Replace("-", "").Replace(" ", "");
		}
	}
}
