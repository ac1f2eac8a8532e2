/*
 * Lists a set of payments in a details ListView, one row per payment showing reference, customer
 * name, amount and a masked card or account number, and raises OnEditPayment with the chosen
 * Payment when a row is activated. Payments must be assigned before the control loads, because
 * OnLoad adds the columns and fills the rows from that array, and Refresh later rebuilds the rows
 * from the same array. Each row's Tag holds the payment Id, which EditPayment uses to find the
 * Payment again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CommonCL.Models;

namespace CommonCtrl
{
    public partial class MultiPaymentCtrl : UserControl
    {
        private Payment[] _payments;

        public Payment[] Payments { set { _payments = value; } }

        public MultiPaymentCtrl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The column order here must match the order in which PopulatePayments adds each row's
            // text and sub-items.
            this.listView1.Columns.Add(FieldNames.Reference1, 100);
            this.listView1.Columns.Add(FieldNames.Name, 100);
            this.listView1.Columns.Add(FieldNames.Total, 100);
            this.listView1.Columns.Add(FieldNames.Account, 175);
            PopulatePayments();

            base.OnLoad(e);
        }

        public override string Text
        {
            get
            {
                return WizardStepTitles.MultiPayment;
            }
            set
            {
                base.Text = value;
            }
        }

        private void PopulatePayments()
        {
            // Clearing first lets Refresh rebuild the rows without duplicating them; the columns
            // are left as they are.
            this.listView1.Items.Clear();
            foreach (Payment payment in _payments)
            {
                // The Tag holds the Id rather than the Payment itself, so EditPayment looks the
                // Payment up in _payments by that Id.
                ListViewItem item = new ListViewItem() { Text = payment.ClientPaymentRequest.TransactionBase.Reference1, Tag = payment.Id };
                item.SubItems.Add(payment.ClientPaymentRequest.Customer.Name.FirstName + ' ' + payment.ClientPaymentRequest.Customer.Name.LastName);
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                // The en-US culture with "f2" gives two decimals and a period whatever the
                // machine's culture, for example 1234.5 becomes "1234.50".
                string total = String.Format(ci, "{0:f2}", payment.ClientPaymentRequest.TransactionBase.Amount);
                item.SubItems.Add(total);
                // A card number is shown in preference to a check account; with neither, an empty
                // cell keeps every row at four cells.
                if (payment.ServerCreditCardPaymentRequest != null)
                {
                    item.SubItems.Add(ToMaskedString(payment.ServerCreditCardPaymentRequest.CardNumber));
                }
                else if (payment.ServerVirtualCheckPaymentRequest != null)
                {
                    item.SubItems.Add(payment.ServerVirtualCheckPaymentRequest.RoutingNumber + " - " + ToMaskedString(payment.ServerVirtualCheckPaymentRequest.AccountNumber));
                }
                else
                {
                    item.SubItems.Add("");
                }
                this.listView1.Items.Add(item);
            }
        }

        /// <summary>
        /// Keeps the last four characters and replaces the rest with X, for example "1234567890"
        /// becomes "XXXXXX7890"; a null gives an empty string and fewer than four characters come
        /// back unmasked.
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

        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            EditPayment();
        }


        public override void Refresh()
        {
            PopulatePayments();
            base.Refresh();
        }

        public class EditPaymentEventArgs : EventArgs
        {
            private Payment m_payment;

            public EditPaymentEventArgs(Payment payment)
            {
                this.m_payment = payment;
            }

            public Payment Payment
            {
                get
                {
                    return m_payment;
                }
            }
        }

        public delegate void EditPaymentHandler(object sender, EditPaymentEventArgs a);
        /// <summary>
        /// Handlers are stored on the private event, so only this class can raise it.
        /// </summary>
        public event EditPaymentHandler OnEditPayment
        {
            add
            {
                this.EditPaymentEvent += value;
            }
            remove
            {
                this.EditPaymentEvent -= value;
            }
        }

        private event EditPaymentHandler EditPaymentEvent;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it reads the Id from the first
        /// selected row (MultiSelect is off, so there is at most one) and First returns the first
        /// Payment with that Id, throwing if none matches.
        /// </summary>
        protected virtual void EditPayment()
        {
            EditPaymentHandler handler = this.EditPaymentEvent;

            if (handler != null)
            {
                string id = (string)this.listView1.SelectedItems[0].Tag;
                Payment payment = (from p in _payments where p.Id == id select p).First();

                handler(this, new EditPaymentEventArgs(payment));
            }
        }
    }
}
