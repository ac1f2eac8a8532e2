/*
 * Implements the billing verb and the helpers the card verb shares. From the arguments it builds a
 * customer, a billing control with every field shown, and a payment control holding the parsed
 * total. Beside places the two in one row and ShowStep puts that row in a dialog. The dialog
 * closes with OK only once both controls report valid, after which the customer and the total are
 * printed. With --ok, a timer presses OK one second after the dialog appears.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using CommonCtrl;
using SpsXmlCL.Client.Request_v1;

namespace Example
{
	static partial class Program
	{
		/// <summary>
		/// Returns a new object on each call, so no two fields share a flag object, and changing
		/// one field's flags leaves the others alone.
		/// </summary>
		static UIField Shown() {
			return new UIField { Enabled = true, Visible = true };
		}

		static BillingInformationCtrl BillingStep( PersonType customer ) {
			var billing = new BillingInformationCtrl {
				UseFullName = true, Iso3166 = Iso3166.CreateInstance(), Log = new CommonCL.EventLog( AppDomain.CurrentDomain.BaseDirectory, false ),
				UI = new UIPersonType {
					Name = new UINameType { FirstName = Shown(), MI = Shown(), LastName = Shown() },
					Address = new UIAddressType { AddressLine1 = Shown(), City = Shown(), State = Shown(), ZipCode = Shown(),
						Country = Shown(), Telephone = Shown(), Fax = Shown(), EmailAddress = Shown() } } };
			// Customer is assigned after the initializer, so UI, Iso3166 and Log are already in
			// place when it is set.
			billing.Customer = customer;
			return billing;
		}

		static SinglePaymentCtrl PaymentStep( string total ) {
			// The total is parsed with the invariant culture, so "12.50" gives 12.5 on any
			// machine. Text that is not a number throws FormatException before any form appears.
			// CustomerNumber gets no flag here and stays null.
			return new SinglePaymentCtrl {
				TransactionBase = new TransactionBaseType { Amount = double.Parse( total, CultureInfo.InvariantCulture ), Reference1 = "Example", TransactionType = "1" },
				UI = new UITransactionBaseType { Reference1 = Shown(), Amount = Shown(), TaxAmount = Shown(), ShippingAmount = Shown() } };
		}

		/// <summary>
		/// The steps side by side, each at its designed size.
		/// </summary>
		static Control Beside( params Control[] steps ) {
			// With WrapContents false, the steps stay in one row however wide they get, and
			// AutoSize sizes the panel to hold them.
			var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			panel.Controls.AddRange( steps );
			return panel;
		}

		/// <summary>
		/// Shows the step in a form, which grows to fit it, until OK finds it valid; with --ok the
		/// form presses its own OK button a second after it is shown.
		/// </summary>
		static bool ShowStep( Control step, Func<bool> isValid, string[] args ) {
			var form = new Form { Text = step.Text, Width = 900, Height = 500 };
			// Only the width is adjusted, and the height stays 500. The width becomes the step's
			// preferred width plus the frame, which is Width minus ClientSize.Width. For example,
			// a 1000-pixel step with a 16-pixel frame gives 1016, and anything narrower keeps 900.
			form.Width = Math.Max( form.Width, step.PreferredSize.Width + form.Width - form.ClientSize.Width );
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
			ok.Click += ( s, e ) => {
				// When the check fails, DialogResult stays unset and the dialog stays open;
				// setting it to OK closes a modal form.
				if ( isValid() ) {
					form.DialogResult = DialogResult.OK;
				}
			};
			form.Controls.Add( step );
			form.Controls.Add( ok );
			// The match must be past index 0, which is the verb, so --ok counts only as a later
			// argument.
			if ( Array.IndexOf( args, "--ok" ) > 0 ) {
				var timer = new Timer { Interval = 1000 };
				// This is a Windows Forms timer, so the tick and the click run on the UI thread.
				// The timer is stopped at the first tick, so there is only one automatic click,
				// and if that click finds the steps invalid, the dialog stays open.
				timer.Tick += ( s, e ) => { timer.Stop(); ok.PerformClick(); };
				// Started on Shown, so the second is counted from the moment the dialog appears.
				form.Shown += ( s, e ) => timer.Start();
			}
			// Closing the window any other way returns a result other than OK, which gives false.
			return form.ShowDialog() == DialogResult.OK;
		}

		// CommonCtrl: the payment information step beside the billing information step.
		static int BillingVerb( string[] args ) {
			// The verb plus seven values are needed, filling args[0] to args[7].
			if ( args.Length < 8 ) {
				Console.WriteLine( "usage: Example billing <first> <last> <address> <city> <state> <zip> <total> [--ok]" );
				return 2;
			}
			var customer = new PersonType {
				Name = new NameType { FirstName = args[1], LastName = args[2] },
				Address = new AddressType { AddressLine1 = args[3], City = args[4], State = args[5], ZipCode = args[6], Country = "US" } };
			BillingInformationCtrl billing = BillingStep( customer );
			SinglePaymentCtrl payment = PaymentStep( args[7] );
			// The single & evaluates both checks, so billing.IsValid is called even when the
			// payment check fails.
			if ( !ShowStep( Beside( payment, billing ), () => payment.IsValid() & billing.IsValid(), args ) ) {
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
