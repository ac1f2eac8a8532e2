using System;
using System.Globalization;
using System.Windows.Forms;
using CommonCtrl;
using SpsXmlCL.Client.Request_v1;

namespace Example
{
	static partial class Program
	{
		static UIField Shown() {
			return new UIField { Enabled = true, Visible = true };
		}

		// CommonCtrl: the payment information step holding the billing information step. With
		// --ok the form presses its own OK button once shown.
		static int BillingVerb( string[] args ) {
			if ( args.Length < 8 ) {
				Console.WriteLine( "usage: Example billing <first> <last> <address> <city> <state> <zip> <total> [--ok]" );
				return 2;
			}
			var customer = new PersonType {
				Name = new NameType { FirstName = args[1], LastName = args[2] },
				Address = new AddressType { AddressLine1 = args[3], City = args[4], State = args[5], ZipCode = args[6], Country = "US" } };
			var billing = new BillingInformationCtrl {
				UseFullName = true, Iso3166 = Iso3166.CreateInstance(), Log = new CommonCL.EventLog( AppDomain.CurrentDomain.BaseDirectory, false ),
				UI = new UIPersonType {
					Name = new UINameType { FirstName = Shown(), MI = Shown(), LastName = Shown() },
					Address = new UIAddressType { AddressLine1 = Shown(), City = Shown(), State = Shown(), ZipCode = Shown(),
						Country = Shown(), Telephone = Shown(), Fax = Shown(), EmailAddress = Shown() } } };
			billing.Customer = customer;
			var payment = new SinglePaymentCtrl {
				TransactionBase = new TransactionBaseType { Amount = double.Parse( args[7], CultureInfo.InvariantCulture ), Reference1 = "Example" },
				UI = new UITransactionBaseType { Reference1 = Shown(), Amount = Shown(), TaxAmount = Shown(), ShippingAmount = Shown() },
				Dock = DockStyle.Fill };
			payment.AddPaymentControl( billing );

			var form = new Form { Text = payment.Text, Width = 900, Height = 500 };
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
			ok.Click += ( s, e ) => {
				if ( payment.IsValid() ) {
					form.DialogResult = DialogResult.OK;
				}
			};
			form.Controls.Add( payment );
			form.Controls.Add( ok );
			form.AcceptButton = ok;
			if ( Array.IndexOf( args, "--ok" ) > 0 ) {
				form.Shown += ( s, e ) => ok.PerformClick();
			}
			if ( form.ShowDialog() != DialogResult.OK ) {
				return 1;
			}
			PersonType c = billing.Customer;
			Console.WriteLine( "customer: {0} {1}, {2}, {3}, {4} {5}, {6}", c.Name.FirstName, c.Name.LastName, c.Address.AddressLine1,
				c.Address.City, c.Address.State, c.Address.ZipCode, c.Address.Country );
			Console.WriteLine( "total: " + payment.TotalAmount );
			return 0;
		}
	}
}
