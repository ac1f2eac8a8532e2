/*
 * Wizard step that lets the user pick a payment type with three radio buttons. The last button
 * checked sets PaymentType, and the Enabled flags set before the control loads decide which
 * buttons can be chosen.
 */
using System;
using System.Windows.Forms;

using CommonCL;

namespace CommonCtrl
{
    public partial class PaymentTypeCtrl : UserControl, IFocusControl, ISupportsValidation
    {
        public PaymentTypeCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text always reports the localized step title. A value that is set is stored on the base
        /// but never returned by this getter.
        /// </summary>
        public override string Text
        {
            get
            {
                return WizardStepTitles.PaymentType;
            }

            set
            {
                base.Text = value;
            }
        }

        public bool Check21Enabled { get; set; }
        public bool CreditCardEnabled { get; set; }
        public bool AchEnabled { get; set; }

        /// <summary>
        /// Keeps the enum's default value until a button is checked.
        /// </summary>
        PAYMENT_TYPE _paymentType;

        /// <summary>
        /// Every state passes, including one with no button checked.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        public PAYMENT_TYPE PaymentType
        {
            get
            {
                return _paymentType;
            }
        }

        public void SetFormFieldFocus()
        {
            btnCreditCard.Focus();
        }

        /// <summary>
        /// Each handler acts only when its own button becomes checked, so the uncheck event from
        /// the previous choice does not overwrite the value.
        /// </summary>
        private void btnCreditCard_CheckedChanged(object sender, EventArgs e)
        {
            if (btnCreditCard.Checked)
            {
                _paymentType = PAYMENT_TYPE.PAYMENT_CARD;
            }
        }

        private void btnVirtualCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (btnVirtualCheck.Checked)
            {
                _paymentType = PAYMENT_TYPE.VIRTUAL_CHECK;
            }
        }

        private void btnCheck21_CheckedChanged(object sender, EventArgs e)
        {
            if (btnCheck21.Checked)
            {
                _paymentType = PAYMENT_TYPE.CHECK21;
            }
        }

        private void PaymentTypeCtrl_Load(object sender, EventArgs e)
        {
            lblInstructions.Text = FieldNames.SelectPaymentType;
            btnCheck21.Text = FieldNames.Check;
            btnVirtualCheck.Text = FieldNames.ACH;
            btnCreditCard.Text = FieldNames.CreditCard;

            // The flags are read only here, so changing them after Load does not enable or disable
            // the buttons.
            btnCheck21.Enabled = Check21Enabled;
            btnCreditCard.Enabled = CreditCardEnabled;
            btnVirtualCheck.Enabled = AchEnabled;
        }
    }
}
