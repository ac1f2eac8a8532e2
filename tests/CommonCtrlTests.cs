/*
 * Shared helpers that drive WinForms controls and dialogs for the UI tests, plus tests of the
 * common billing, payment, list, progress, country and image controls. UI shows a control in a
 * form so it loads, finds child controls by name, and acts on modal dialogs from a timer that
 * ticks inside their own message loop. It also types through the X server with xdotool and raises
 * protected click events by reflection. Tests in the "UI" collection share one GatewayFixture, and
 * CommonCtrlTests uses it to run the country lookup against the gateway.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonCL;
using CommonCL.Models;
using CommonCtrl;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The windows of every part share one display, and the stand-in servers one set of settings:
	/// these tests run one at a time.
	/// </summary>
	[CollectionDefinition( "UI" )]
	public class UICollection : ICollectionFixture<GatewayFixture>
	{
	}

	/// <summary>
	/// Helpers that let a test drive the same forms a user would, on the one thread that runs the
	/// UI.
	/// </summary>
	public static class UI
	{
		/// <summary>
		/// Shows the control in a form, which loads it, as the wizard does.
		/// </summary>
		public static Form Show( Control control ) {
			var form = new Form();
			form.Controls.Add( control );
			form.Show();
			// Lets the queued Load and layout messages run before the caller reads the control.
			Application.DoEvents();
			return form;
		}

		public static T Find<T>( Control parent, string name ) where T : Control {
			// Searches nested controls too; Single throws when the name matches no control or more
			// than one, which fails the test at once.
			return (T)parent.Controls.Find( name, true ).Single();
		}

		/// <summary>
		/// Once a form of type T opens (a modal dialog too), acts on it from the dialog's own loop.
		/// A driver loaded from its own file has types of its own: they are matched by name.
		/// </summary>
		internal static void WhenShown<T>( Action<Form> act ) where T : Form {
			// Comparing full names rather than types lets a form from a separately loaded copy of
			// the assembly match.
			WhenShown( f => f.GetType().FullName == typeof( T ).FullName, act );
		}

		/// <summary>
		/// Once a message box opens, closes it and hands on its text.
		/// </summary>
		internal static void WhenMessageBox( Action<string> read, int seconds = 15 ) {
			WhenShown( f => f.GetType().Name == "MessageBoxForm", f => {
				// The message box keeps its text in the private field msgbox_text, read here by
				// reflection.
				read( (string)f.GetType().GetField( "msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( f ) );
				f.Close();
			}, seconds );
		}

		/// <summary>
		/// A dialog still open the given seconds after it was looked for is closed, so that the
		/// test fails instead of hanging.
		/// </summary>
		static void WhenShown( Func<Form, bool> match, Action<Form> act, int seconds = 15 ) {
			// A WinForms timer ticks on the UI thread, also inside a modal loop, so it must be
			// started before the call that opens the dialog.
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			int ticks = 0;
			bool acted = false;
			timer.Tick += ( s, e ) => {
				Form[] dialogs = Application.OpenForms.Cast<Form>().Where( f => f.Visible && f.Modal ).ToArray();
				// Ticks come every 100 ms, so the limit is seconds × 10 ticks: 150 ticks for the
				// default 15 s. On reaching it, every visible modal dialog is closed.
				if ( ++ticks > seconds * 10 ) {
					timer.Stop();
					foreach ( Form dialog in dialogs )
						dialog.Close();
					return;
				}
				Form form = dialogs.FirstOrDefault( match );
				// The action runs at most once, on the first visible modal form that matches.
				if ( form != null && !acted ) {
					acted = true;
					act( form );
				}
				else if ( acted && dialogs.Length == 0 ) {
					// The timer stops once the action has run and no modal dialog is left open.
					timer.Stop();
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Runs the UI until the condition holds, 20 s at the most.
		/// </summary>
		internal static bool Until( Func<bool> condition ) {
			// 400 rounds of 50 ms give the 20 s limit; the condition is checked once more for the
			// result.
			for ( int i = 0; i < 400 && !condition(); i++ ) {
				Application.DoEvents();
				Thread.Sleep( 50 );
			}
			return condition();
		}

		static void Run( string arguments ) {
			// Waits for xdotool to finish, so the keys are sent before the caller goes on.
			Process.Start( new ProcessStartInfo( "xdotool", arguments ) { UseShellExecute = false } ).WaitForExit();
		}

		/// <summary>
		/// Types a line into the window, through the X server, as a keyboard-wedge reader does. The
		/// X server without a window manager sends keys to the window under the pointer.
		/// </summary>
		internal static void Type( Form window, string text ) {
			// Puts the pointer 20 pixels inside the window's top-left corner, so the keys reach
			// that window.
			Run( "mousemove " + ( window.Left + 20 ) + " " + ( window.Top + 20 ) );
			// Types with a 2 ms delay between keys; Return then ends the line, as a reader would.
			Run( "type --delay 2 \"" + text + "\"" );
			Run( "key Return" );
		}

		internal static void Click( LinkLabel link ) {
			// OnLinkClicked is protected, so it is called by reflection with the label's first
			// link.
			typeof( LinkLabel ).GetMethod( "OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance )
				.Invoke( link, new object[] { new LinkLabelLinkClickedEventArgs( link.Links[0] ) } );
		}

		public static UIField Field() {
			// An enabled, visible field setting; a new UIField() differs in that these flags keep
			// their defaults.
			return new UIField { Enabled = true, Visible = true };
		}

		public static Iso3166 FreshIso3166() {
			// The cached country list in the user's local application data folder is deleted, so
			// CreateInstance cannot reuse a list saved by an earlier test.
			string cache = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), @"Fabrikam Billing\Fabrikam Terminal" ) + @"\iso_3166.xml";
			File.Delete( cache );
			return Iso3166.CreateInstance();
		}
	}

	[Collection( "UI" )]
	public class CommonCtrlTests
	{
		/// <summary>
		/// The gateway fixture shared by the "UI" collection, used to run code against the gateway.
		/// </summary>
		readonly GatewayFixture _services;

		public CommonCtrlTests( GatewayFixture services ) {
			_services = services;
		}

		static BillingInformationCtrl BillingStep( PersonType customer ) {
			var ui = new UIPersonType {
				Name = new UINameType { FirstName = UI.Field(), MI = UI.Field(), LastName = UI.Field() },
				Address = new UIAddressType { AddressLine1 = UI.Field(), City = UI.Field(), State = UI.Field(), ZipCode = UI.Field(),
					Country = UI.Field(), Telephone = UI.Field(), Fax = UI.Field(), EmailAddress = UI.Field() } };
			// UseFullName is set before the customer is assigned, and every name and address field
			// is enabled and visible.
			var billing = new BillingInformationCtrl { UseFullName = true, Log = new CommonCL.EventLog( Path.GetTempPath(), false ), UI = ui };
			billing.Customer = customer;
			return billing;
		}

		[Fact]
		public void BillingStepFillsTheCustomerAndRejectsAMissingRequiredField() {
			var customer = new PersonType { Name = new NameType { FirstName = "Ann", LastName = "Lee" },
				Address = new AddressType { AddressLine1 = "1 Main St", City = "Albany", State = "NY", Country = "US" } };
			var billing = BillingStep( customer );
			billing.Iso3166 = UI.FreshIso3166();
			billing.RequireLastName = true;
			using ( UI.Show( billing ) ) {
				// The stored state "NY" is shown by its full name.
				Assert.Equal( "New York", UI.Find<DropDownFieldCtrl>( billing, "ddfState" ).Value );
				UI.Find<FormFieldCtrl>( billing, "ffZip" ).Value = "12207";
				// The country is changed before the state, so that "Quebec" is a state of the
				// selected country.
				UI.Find<DropDownFieldCtrl>( billing, "ddfCountry" ).Value = "Canada";
				UI.Find<DropDownFieldCtrl>( billing, "ddfState" ).Value = "Quebec";
				Assert.True( billing.IsValid() );
				// IsValid copies the fields into the customer, with state and country stored by
				// name.
				Assert.Equal( new[] { "Ann", "Lee", "1 Main St", "12207", "Quebec", "Canada" },
					new[] { customer.Name.FirstName, customer.Name.LastName, customer.Address.AddressLine1, customer.Address.ZipCode, customer.Address.State, customer.Address.Country } );

				// With RequireLastName on, a blank last name makes the step invalid.
				UI.Find<FormFieldCtrl>( billing, "ffLastName" ).Value = "";
				Assert.False( billing.IsValid() );

				// A customer whose state is stored by name shows that name unchanged.
				billing.Customer = new PersonType { Name = new NameType(), Address = new AddressType { State = "New York", Country = "United States" } };
				Assert.Equal( "New York", UI.Find<DropDownFieldCtrl>( billing, "ddfState" ).Value );
			}
		}

		static SinglePaymentCtrl PaymentStep( string total, string tax ) {
			// Amount is the total, so with tax 8 and shipping 2 a total of 110 shows a subtotal of
			// 100.
			var payment = new SinglePaymentCtrl {
				TransactionBase = new TransactionBaseType { Amount = double.Parse( total ), Reference1 = "INV-1" },
				Level2 = new Level2Type { TaxAmount = double.Parse( tax ) },
				Level3 = new Level3Type { ShippingAmount = 2 },
				UI = new UITransactionBaseType { Reference1 = UI.Field(), Amount = UI.Field(), TaxAmount = UI.Field(), ShippingAmount = UI.Field() } };
			payment.AddPaymentControl( new PaymentTypeCtrl() );
			return payment;
		}

		[Fact]
		public void PaymentStepRecomputesTheTotalAndRejectsAZeroTotal() {
			var payment = PaymentStep( "110", "8" );
			using ( UI.Show( payment ) ) {
				// 110 − 8 − 2 = 100. The grand total is computed and so is not editable.
				Assert.Equal( "100.00", UI.Find<FormFieldCtrl>( payment, "ffSubtotal" ).Value );
				Assert.False( UI.Find<FormFieldCtrl>( payment, "ffGrandTotal" ).Enabled );
				UI.Find<FormFieldCtrl>( payment, "ffSubtotal" ).Value = "50";
				// A subtotal of 50 gives 50 + 8 + 2 = 60, which IsValid writes back as the amount.
				Assert.Equal( "60.00", payment.TotalAmount );
				Assert.True( payment.IsValid() );
				Assert.Equal( 60, payment.TransactionBase.Amount );

				// −10 + 8 + 2 = 0, and a zero total is refused.
				UI.Find<FormFieldCtrl>( payment, "ffSubtotal" ).Value = "-10";
				Assert.False( payment.IsValid() );
			}

			var noSubtotal = PaymentStep( "110", "8" );
			// A new UIField for Amount takes away the subtotal field.
			noSubtotal.UI = new UITransactionBaseType { Reference1 = UI.Field(), Amount = new UIField(), TaxAmount = UI.Field(), ShippingAmount = UI.Field() };
			using ( UI.Show( noSubtotal ) ) {
				Assert.Equal( "110.00", noSubtotal.TotalAmount );
				UI.Find<FormFieldCtrl>( noSubtotal, "ffTax" ).Value = "10";
				// The subtotal stays 100 though hidden, so tax 10 gives 100 + 10 + 2 = 112.
				Assert.Equal( "112.00", noSubtotal.TotalAmount );
			}
		}

		[Fact]
		public void MultiPaymentListShowsMaskedAccountsAndOpensAPayment() {
			// Builds a payment whose reference is "R" followed by its ID, for 12.50, to Ann Lee.
			Func<string, Payment> make = id => new Payment { Id = id, ClientPaymentRequest = new PaymentType {
				TransactionBase = new TransactionBaseType { Reference1 = "R" + id, Amount = 12.5 },
				Customer = new PersonType { Name = new NameType { FirstName = "Ann", LastName = "Lee" } } } };
			Payment card = make( "1" ), check = make( "2" );
			card.ServerCreditCardPaymentRequest = new CreditCardPaymentType { CardNumber = "4111111111111111" };
			check.ServerVirtualCheckPaymentRequest = new VirtualCheckPaymentType { RoutingNumber = "011000015", AccountNumber = "123456789" };
			var list = new MultiPaymentCtrl { Payments = new[] { card, check } };
			Payment opened = null;
			list.OnEditPayment += ( s, a ) => opened = a.Payment;
			using ( UI.Show( list ) ) {
				var view = UI.Find<ListView>( list, "listView1" );
				// Columns are reference, name, amount with two decimals and the account, with a
				// card showing only its last four digits.
				Assert.Equal( new[] { "R1", "Ann Lee", "12.50", "XXXXXXXXXXXX1111" }, view.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select( i => i.Text ) );
				// A check shows its routing number in full and its account masked but for the last
				// four digits.
				Assert.Equal( "011000015 - XXXXX6789", view.Items[1].SubItems[3].Text );
				view.Items[1].Selected = true;
				// OnItemActivate is protected; raising it with the second row selected must hand
				// that payment to OnEditPayment.
				typeof( ListView ).GetMethod( "OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( view, new object[] { EventArgs.Empty } );
				Assert.Same( check, opened );
			}
		}

		[Fact]
		public void PaymentTypeStepReportsTheCheckedType() {
			var step = new PaymentTypeCtrl { CreditCardEnabled = true, AchEnabled = true };
			using ( UI.Show( step ) ) {
				// Check21 was not enabled, so its button stays disabled.
				Assert.False( UI.Find<RadioButton>( step, "btnCheck21" ).Enabled );
				UI.Find<RadioButton>( step, "btnVirtualCheck" ).Checked = true;
				Assert.Equal( PAYMENT_TYPE.VIRTUAL_CHECK, step.PaymentType );
				UI.Find<RadioButton>( step, "btnCreditCard" ).Checked = true;
				Assert.Equal( PAYMENT_TYPE.PAYMENT_CARD, step.PaymentType );
			}
		}

		[Fact]
		public void ProgressDialogRunsItsWorkAndCloses() {
			int worker = -1;
			// The work sets a maximum of 10, a value of 5 and a status text, and records the
			// thread it ran on.
			var progress = new frmProgress( frm => { frm.SetProgressMaximum( 10 ); frm.SetProgessValue( 5 ); frm.SetStatusText( "half" ); worker = Thread.CurrentThread.ManagedThreadId; } );
			progress.ShowDialog();
			Assert.NotEqual( -1, worker );
			// The work must have run on a thread other than the dialog's, and the status it set
			// must remain after the dialog closes.
			Assert.NotEqual( Thread.CurrentThread.ManagedThreadId, worker );
			Assert.Equal( "half", UI.Find<Label>( progress, "lblStatus" ).Text );
			// An exception thrown by the work closes the dialog with Abort.
			Assert.Equal( DialogResult.Abort, new frmProgress( frm => { throw new IOException(); } ).ShowDialog() );
		}

		[Fact]
		public void CountriesAndSubdivisionsAreFoundByNameAndCode() {
			Iso3166 iso = UI.FreshIso3166();
			// Lookup by name ignores case and surrounding spaces.
			Assert.Equal( "CA", iso.GetCountry( " canada " ).Single().Code );
			Assert.Equal( "Canada", iso.GetCountryByCode( "CA" ).Single().Name );
			// Lookup by code is case-sensitive: "ca" finds nothing.
			Assert.Empty( iso.GetCountryByCode( "ca" ) );
			// A subdivision is found by country code or name and by its own name or short code,
			// ignoring case; the prefixed form "US-NY" is not accepted.
			Assert.Equal( "QC", iso.GetSubdivision( "CA", "Quebec" ).Single().Code );
			Assert.Equal( "Quebec", iso.GetSubdivision( "Canada", "qc" ).Single().Name );
			Assert.Empty( iso.GetSubdivision( "US", "US-NY" ) );
			Assert.Equal( 13, iso.GetCountrySubdivisionNames( "CA" ).Count );

			// From the gateway, with no cache folder to write to.
			_services.Run( () => {
				// With the whole cache folder deleted, the list can neither be read from nor
				// written to a cache.
				Directory.Delete( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Fabrikam Billing" ), true );
				var fetched = new Iso3166();
				// The list is read on another task and must arrive within 20 s.
				Assert.True( System.Threading.Tasks.Task.Run( () => fetched.Countries ).Wait( 20000 ) );
			} );
		}

		[Fact]
		public void ImageConverterReadsAPngAndRefusesBadText() {
			var stream = new MemoryStream();
			// A 3 × 2 PNG is encoded as base64, and decoding must give back its size.
			new Bitmap( 3, 2 ).Save( stream, ImageFormat.Png );
			Image image = CommonCtrl.ImageConverter.FromBase64String( Convert.ToBase64String( stream.ToArray() ) );
			Assert.Equal( new Size( 3, 2 ), image.Size );
			// Text that is not base64 gives null instead of an exception.
			Assert.Null( CommonCtrl.ImageConverter.FromBase64String( "not base64!" ) );
		}
	}
}
