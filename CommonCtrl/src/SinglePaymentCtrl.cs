/*
 * Shows one payment's reference and amounts: the left panel holds the reference field plus any
 * payment control added later, and the right panel holds subtotal, tax, shipping and a disabled
 * total. The TransactionBase, Level2 and Level3 setters fill the total, tax and shipping fields,
 * UI removes or disables fields, and OnLoad then derives the subtotal from the total and wires the
 * amount fields so the total is recomputed as they change. IsValid checks every field and, when
 * all pass, reads the field text back into the cached transaction objects through the getters.
 * Fields are found by Name in their panel, so a removed field is skipped everywhere except where
 * ffSubtotal is used directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpsXmlCL.Client.Request_v1;
using System.Globalization;


namespace CommonCtrl
{
    public partial class SinglePaymentCtrl : UserControl, ISupportsValidation, ITotalAmount, IFocusControl
    {
        /// <summary>
        /// These hold what the setters received; the getters write the current field values into
        /// them and return them.
        /// </summary>
        private PaymentType _payment;
        private UITransactionBaseType _ui;
        private TransactionBaseType _transactionBase;
        private Level2Type _level2;
        private Level3Type _level3;

        public PaymentType Payment { set { _payment = value; } }
        /// <summary>
        /// The last control passed to AddPaymentControl, used only to forward focus.
        /// </summary>
        private Control _paymentControl;

        public UITransactionBaseType UI
        {
            set
            {
                // Assigning null leaves every field as it is.
                _ui = value;
                if (_ui != null)
                {
                    // If the TransactionBase setter already locked the reference field, that
                    // disabled state is copied into the UI settings so they agree with the field.
                    if (ffReference1.Enabled == false)
                        _ui.Reference1.Enabled = ffReference1.Enabled;
                    SetupLeftControl("ffReference1", _ui.Reference1.Enabled, _ui.Reference1.Visible);

                    // The total always stays visible and disabled, so it changes only through
                    // amount_Leave or the TransactionBase setter.
                    SetupRightControl("ffGrandTotal", false, true);
                    SetupRightControl("ffSubtotal", _ui.Amount.Enabled, _ui.Amount.Visible);
                    SetupRightControl("ffTax", _ui.TaxAmount.Enabled, _ui.TaxAmount.Visible);
                    SetupRightControl("ffShipping", _ui.ShippingAmount.Enabled, _ui.ShippingAmount.Visible);
                }
            }
        }
        public TransactionBaseType TransactionBase
        {
            get
            {
                // TryParse leaves tmp at 0 when the text does not parse, so an empty or malformed
                // field yields 0; NumberStyles.Any with invariant info reads the en-US "f2" text
                // that the setters write.
                double tmp = 0;
                Double.TryParse(this.ffGrandTotal.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                _transactionBase.Amount = tmp;
                Double.TryParse(this.ffTax.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                _transactionBase.Amount = tmp;
                Double.TryParse(this.ffGrandTotal.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                _transactionBase.Amount = tmp;
                _transactionBase.Reference1 = this.ffReference1.Value;
                // An auth code is read only when a control named ffAuthCode sits in the left
                // panel; the designer adds none, so it has to come from a control added later, and
                // it must be a FormFieldCtrl for the cast to succeed.
                FormFieldCtrl f = (FormFieldCtrl)GetLeftControl("ffAuthCode");
                if (f != null)
                {
                    _transactionBase.AuthCode = f.Value;
                }
                return _transactionBase;
            }
            set
            {
                _transactionBase = value;
                this.ffReference1.Value = _transactionBase.Reference1;
                // A TransactionType of "13" locks the reference field so it cannot be edited.
                if (_transactionBase.TransactionType == "13")
                {
                    this.ffReference1.Enabled = false;
                }

                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                // Written with two decimals and a period, for example 12.5 becomes "12.50", so the
                // invariant parsing elsewhere reads it back.
                this.ffGrandTotal.Value = _transactionBase.Amount.ToString("f2", ci);
            }
        }
        public Level2Type Level2
        {
            get
            {
                // Returns null when no Level2 was set; the tax is copied only into an existing
                // object.
                if (_level2 != null)
                {
                    double tmp = 0;
                    Double.TryParse(this.ffTax.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                    _level2.TaxAmount = tmp;
                }
                return _level2;
            }
            set
            {
                _level2 = value;
                if (_level2 != null)
                {
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                    this.ffTax.Value = _level2.TaxAmount.ToString("f2", ci);
                }
            }
        }
        public Level3Type Level3
        {
            get
            {
                double tmp;

                if (_level3 != null)
                {
                    if (_level3.Level2 != null)
                    {
                        Double.TryParse(this.ffTax.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                        _level3.Level2.TaxAmount = tmp;
                    }
                    Double.TryParse(this.ffShipping.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmp);
                    _level3.ShippingAmount = tmp;
                }

                return _level3;
            }
            set
            {
                _level3 = value;
                // The tax comes only from a nested Level2, while shipping is filled whenever
                // Level3 is present; setting Level3 after Level2 replaces the tax shown.
                if (_level3 != null && _level3.Level2 != null)
                {
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                    this.ffTax.Value = _level3.Level2.TaxAmount.ToString("f2", ci);
                }
                if (_level3 != null)
                {
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                    this.ffShipping.Value = _level3.ShippingAmount.ToString("f2", ci);
                }
            }
        }

        public String TotalAmount
        {
            get
            {
                // Returns the field's raw text, such as "110.00", without parsing it.
                return this.ffGrandTotal.Value;
            }
        }


        public override string Text
        {
            get
            {
                // The getter ignores any assigned text and always returns the fixed step title.
                return WizardStepTitles.PaymentInformation;
            }
            set
            {
                base.Text = value;
            }
        }

        public SinglePaymentCtrl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Lookups go through the panel, so a field that UI removed gets no handlers, label or
            // message.
            Control c = GetRightControl("ffSubtotal");
            if (c != null)
            {
                // Wiring TextChanged as well as Leave makes the total update on every keystroke,
                // not only when the field loses focus.
                c.Leave += new EventHandler(amount_Leave);
                c.TextChanged += new EventHandler(amount_Leave);
                (c as FormFieldCtrl).ValidationErrorMessage = ValidationMessages.InvalidSubtotal;
                (c as FormFieldCtrl).Label = FieldNames.Subtotal;
            }
            c = GetRightControl("ffTax");
            if (c != null)
            {
                c.Leave += new EventHandler(amount_Leave);
                c.TextChanged += new EventHandler(amount_Leave);
                (c as FormFieldCtrl).ValidationErrorMessage = ValidationMessages.InvalidTax;
                (c as FormFieldCtrl).Label = FieldNames.Tax;
            }
            c = GetRightControl("ffShipping");
            if (c != null)
            {
                c.Leave += new EventHandler(amount_Leave);
                c.TextChanged += new EventHandler(amount_Leave);
                (c as FormFieldCtrl).ValidationErrorMessage = ValidationMessages.InvalidShipping;
                (c as FormFieldCtrl).Label = FieldNames.Shipping;
            }
            c = GetRightControl("ffGrandTotal");
            if (c != null)
            {
                (c as FormFieldCtrl).ValidationErrorMessage = ValidationMessages.InvalidTotal;
                (c as FormFieldCtrl).Label = FieldNames.Total;
            }
            c = GetLeftControl("ffReference1");
            if (c != null)
            {
                (c as FormFieldCtrl).ValidationErrorMessage = ValidationMessages.InvalidReference1;
                (c as FormFieldCtrl).Label = FieldNames.Reference1;
            }

            // The order matters: CalcSubtotal derives the subtotal from the total that the setters
            // loaded, then amount_Leave rebuilds the total from the three parts, which gives back
            // the same total, reformatted. The setters therefore need to run before the control
            // loads.
            CalcSubtotal();
            this.amount_Leave(this, new EventArgs());

            base.OnLoad(e);
        }

        /// <summary>
        /// Subtotal = total - (tax + shipping), for example total "110.00", tax "8.00" and shipping
        /// "2.00" give "100.00"; a removed tax or shipping field counts as 0.
        /// </summary>
        private void CalcSubtotal()
        {
            double tax = 0;
            double shipping = 0;
            double totalAmount = 0;
            FormFieldCtrl c = null;
            c = (FormFieldCtrl)GetRightControl("ffGrandTotal");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out totalAmount);
            }
            c = (FormFieldCtrl)GetRightControl("ffTax");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tax);
            }
            c = (FormFieldCtrl)GetRightControl("ffShipping");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out shipping);
            }
            // Kept in the subtotal field even when it was removed, for amount_Leave.
            c = ffSubtotal;
            if (c != null)
            {
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                c.Value = String.Format(ci, "{0:f2}", (totalAmount - (tax + shipping)));
            }
        }

        /// <summary>
        /// Total = subtotal + tax + shipping. When the subtotal field has been removed, the subtotal
        /// that CalcSubtotal kept in it is used.
        /// </summary>
        void amount_Leave(object sender, EventArgs e)
        {
            double subtotal = 0;
            double shipping = 0;
            double tax = 0;
            FormFieldCtrl c = null;
            c = (FormFieldCtrl)GetRightControl("ffSubtotal");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out subtotal);
            }
            else
            {
                c = ffSubtotal;
                if (c != null)
                {
                    Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out subtotal);
                }
            }
            c = (FormFieldCtrl)GetRightControl("ffTax");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tax);
            }
            c = (FormFieldCtrl)GetRightControl("ffShipping");
            if (c != null)
            {
                Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out shipping);
            }
            c = (FormFieldCtrl)GetRightControl("ffGrandTotal");
            if (c != null)
            {
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                // For example subtotal 100, tax 8 and shipping 2.5 give "110.50".
                c.Value = String.Format(ci, "{0:f2}", (subtotal + tax + shipping));
            }
        }

        public bool IsValid()
        {
            bool valid = true;
            // Both loops visit every control without stopping at the first failure, so each
            // invalid field shows its own error.
            for (int i = 0; i < flowLayoutPanelLeft.Controls.Count; i++)
            {
                if (typeof(ISupportsValidation).IsAssignableFrom(flowLayoutPanelLeft.Controls[i].GetType()))
                {
                    if (!((ISupportsValidation)flowLayoutPanelLeft.Controls[i]).IsValid())
                    {
                        valid = false;
                    }
                }
            }
            for (int i = 0; i < flowLayoutPanelRight.Controls.Count; i++)
            {
                if (typeof(ISupportsValidation).IsAssignableFrom(flowLayoutPanelRight.Controls[i].GetType()))
                {
                    if (!((ISupportsValidation)flowLayoutPanelRight.Controls[i]).IsValid())
                    {
                        valid = false;
                    }
                }
            }
            // The total's error is cleared first and then set again when the text is empty or
            // parses to zero or less; unparsable text parses as 0, so it fails as well, as does
            // "0.00".
            FormFieldCtrl c = (FormFieldCtrl)GetRightControl("ffGrandTotal");
            if (c != null)
            {
                c.SetError(null);
                if (c.Value.Length == 0)
                {
                    valid = false;
                    c.SetError(c.ValidationErrorMessage);
                }
                else
                {
                    double amt = 0;
                    Double.TryParse(c.Value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out amt);
                    if (amt <= 0) 
                    {
                        c.SetError(c.ValidationErrorMessage);
                        valid = false;
                    }
                }
            }
            if (valid)
            {
                // Only on success are the field values copied back into the cached objects; Level2
                // and Level3 stay null if they were never set.
                _transactionBase = TransactionBase;
                _level2 = Level2;
                _level3 = Level3;
            }
            return valid;
        }

        public void AddPaymentControl(Control ctrl)
        {
            // The control lands after the reference field and takes part in IsValid when it
            // implements ISupportsValidation.
            flowLayoutPanelLeft.Controls.Add(ctrl);
            _paymentControl = ctrl;
        }

        Control GetLeftControl(string name)
        {
            // A linear search by Name that returns the first match, or null when no control has
            // that name or it was removed.
            for (int i = 0; i < flowLayoutPanelLeft.Controls.Count; i++)
            {
                if (flowLayoutPanelLeft.Controls[i].Name == name)
                {
                    return flowLayoutPanelLeft.Controls[i];
                }
            }
            return null;
        }

        Control GetRightControl(string name)
        {
            for (int i = 0; i < flowLayoutPanelRight.Controls.Count; i++)
            {
                if (flowLayoutPanelRight.Controls[i].Name == name)
                {
                    return flowLayoutPanelRight.Controls[i];
                }
            }
            return null;
        }

        void SetupLeftControl(string name, bool enabled, bool visible)
        {
            Control c = GetLeftControl(name);

            if (c != null)
            {
                // Hiding removes the control from the panel rather than setting Visible, so later
                // lookups by name no longer find it; passing enabled as true never re-enables a
                // field.
                if (!visible)
                {
                    flowLayoutPanelLeft.Controls.Remove(c);
                }
                if (!enabled)
                {
                    c.Enabled = false;
                }
            }
        }

        void SetupRightControl(string name, bool enabled, bool visible)
        {
            Control c = GetRightControl(name);

            if (c != null)
            {
                if (!visible)
                {
                    flowLayoutPanelRight.Controls.Remove(c);
                }
                if (!enabled)
                {
                    c.Enabled = false;
                }
            }
        }

        public void SetFormFieldFocus()
        {
            // AddPaymentControl must have been called first, because _paymentControl is
            // dereferenced here; a control that does not implement IFocusControl is left alone.
            if (typeof(IFocusControl).IsAssignableFrom(this._paymentControl.GetType()))
            {
                ((IFocusControl)this._paymentControl).SetFormFieldFocus();
            }
        }
    }
}
