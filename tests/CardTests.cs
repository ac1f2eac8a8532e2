/*
 * Tests for card entry, swipe and card-device handling, run one at a time with the other UI tests.
 * Each test builds a card, vault or AVS/CVV control and shows it in a form so that it loads. It
 * then sets fields, clicks buttons or types a swipe through the display, and checks the payment
 * data, masking and validation that result. Controller and QuickWizard give the AVS/CVV dialog
 * something to report to and a wizard with a fast timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using CommonCtrl;
using CreditCardCtrlCL;
using GenericKeyboardSwipeReaderCL;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.Client.Response_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Records each array passed to SubmitAvsCvvVoids, so a test can read what the dialog answered;
	/// the other controller calls do nothing.
	/// </summary>
	public class Controller : ICytaNixController
	{
		public List<PaymentResponseType[]> Voids = new List<PaymentResponseType[]>();
		public void ProcessRequest() { }
		public void SubmitRequest() { }
		public void SubmitAvsCvvVoids( PaymentResponseType[] voids ) { Voids.Add( voids ); }
		public void SubmitMacReversal( PaymentResponseType creditCardResponse ) { }
	}

	public class QuickWizard : frmWizardBase
	{
		/// <summary>
		/// Shortens timerPaDss to 200 ms, so a shown wizard fires its timer quickly enough for the
		/// dialog's timeout case.
		/// </summary>
		public QuickWizard() { timerPaDss.Interval = 200; }
	}

	[Collection( "UI" )]
	public class CardTests
	{
		/// <summary>
		/// A swipe as a keyboard reader types it: a track-one part from '%', then a track-two part
		/// from ';', for the same card. The test of TrackData below shows it reads as expiry
		/// "1230".
		/// </summary>
		public const string Swipe = "%B4111111111111111^DOE/JOHN^3012101?;4111111111111111=3012101?";

		/// <summary>
		/// Builds a card step with an editable account, a customer-number field, transaction type
		/// "1" and a merchant; device, billing and total are left to the caller and may be null.
		/// </summary>
		static CreditCardCtrl CardEntry( ICreditCardDevice device, IBillingInformation billing, ITotalAmount total ) {
			return new CreditCardCtrl {
				CreditCardDevice = device, EventLog = new CommonCL.EventLog( Path.GetTempPath(), false ), BillingInformation = billing, TotalAmountControl = total,
				UI = new SinglePaymentUIType { TransactionBase = new UITransactionBaseType { CustomerNumber = UI.Field() }, CanEditAccount = true },
				CreditCardPayment = new CreditCardPaymentType { TransactionBase = new TransactionBaseType { TransactionType = "1" }, Merchant = new MerchantType { MerchantID = "M1", MerchantKey = "K1" } } };
		}

		/// <summary>
		/// The typed number has spaces; the stored number must have none and must pass the check
		/// digit. The stored expiry is the month followed by the selected year item.
		/// </summary>
		[Fact]
		public void TypedCardEntryFillsThePaymentAndRejectsBadNumbersAndPastExpiry() {
			var card = CardEntry( null, null, null );
			using ( UI.Show( card ) ) {
				var number = UI.Find<FormFieldCtrl>( card, "ffCardNumber" );
				var month = UI.Find<ComboBox>( card, "ddlMonth" );
				var year = UI.Find<ComboBox>( card, "ddlYear" );
				number.Value = "4111 1111 1111 1111";
				month.SelectedItem = "12";
				// Index 1 is a later year than index 0, so December of it is not yet past.
				year.SelectedIndex = 1;
				Assert.True( card.IsValid() );
				Assert.Equal( "4111111111111111", card.CreditCardPayment.CardNumber );
				Assert.Equal( "12" + year.SelectedItem, card.CreditCardPayment.CardExpirationDate );

				number.Value = "4111111111111112";
				Assert.False( card.IsValid() );

				number.Value = "4111111111111111";
				year.SelectedIndex = 0;
				month.SelectedItem = DateTime.Now.AddMonths( -1 ).ToString( "MM" );
				// With year index 0 and month December, the expiry is still ahead when it is
				// January now; in any other month the previous month has passed, and the control
				// must refuse it.
				Assert.Equal( DateTime.Now.Month == 1, card.IsValid() );
			}

			card = CardEntry( null, null, null );
			// With no UI settings, the swipe button must stay disabled.
			card.UI = null;
			using ( UI.Show( card ) )
				Assert.False( UI.Find<Button>( card, "btnSwipe" ).Enabled );
		}

		[Fact]
		public void SwipeTypedIntoTheKeyboardReaderFillsTheCardControl() {
			// Each run gets a new folder, so the loader finds only the driver copied here.
			string devices = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( devices );
			File.Copy( typeof( GenericKeyboardSwipeReader ).Assembly.Location, Path.Combine( devices, "reader.dll" ) );
			File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "libuser32.so" ), Path.Combine( devices, "libuser32.so" ) );
			var loader = new CreditCardCtrlCL.DeviceLoader();
			// Searching the folder with device ID "1" returns the reader's entry, which the loader
			// turns into an instance; the payment later reports that ID.
			ICreditCardDevice reader = loader.CreateObject( loader.Search( devices, "1" ) );

			var billing = new BillingInformationCtrl { Customer = new PersonType { Name = new NameType { FirstName = "Ann", LastName = "Lee" }, Address = new AddressType() } };
			var total = new SinglePaymentCtrl { TransactionBase = new TransactionBaseType { Amount = 12.5 } };
			var card = CardEntry( reader, billing, total );
			using ( UI.Show( card ) ) {
				// Registered before the click that opens the swipe dialog, so the typing happens
				// from within that dialog's modal loop.
				UI.WhenShown<frmKeyboardCardSwipe>( f => UI.Type( f, Swipe ) );
				UI.Find<Button>( card, "btnSwipe" ).PerformClick();
				// After a swipe the field shows only the last four digits; the expiry is stored
				// month first, "1230" from the track's "3012".
				Assert.Equal( "XXXXXXXXXXXX1111", UI.Find<FormFieldCtrl>( card, "ffCardNumber" ).Value );
				Assert.Equal( "1230", card.CreditCardPayment.CardExpirationDate );
				Assert.Equal( "1", card.CreditCardPayment.ExternalDevice.DeviceID );
				// The raw swipe is kept as the device data, starting with the typed text.
				Assert.StartsWith( Swipe, card.CreditCardPayment.ExternalDevice.Data );
				// The track-one name is stored whole as the first name, and billing becomes
				// optional once a swipe has filled it.
				Assert.Equal( "DOE/JOHN", billing.Customer.Name.FirstName );
				Assert.True( billing.Optional );
			}
		}

		/// <summary>
		/// CaptureData returns 2 for a swipe whose number fails the check digit and sets Message,
		/// and returns 1 when the dialog is cancelled.
		/// </summary>
		[Fact]
		public void KeyboardReaderReportsABadSwipeAndACancel() {
			var reader = new GenericKeyboardSwipeReader { EventLog = new CommonCL.EventLog( Path.GetTempPath(), false ) };
			UI.WhenShown<frmKeyboardCardSwipe>( f => UI.Type( f, "%B4111111111111112^DOE/JOHN^3012101?" ) );
			Assert.Equal( 2, reader.CaptureData( "" ) );
			Assert.Equal( "Invalid swipe.  Please try again.", reader.Message );

			UI.WhenShown<frmKeyboardCardSwipe>( f => UI.Click( UI.Find<LinkLabel>( f, "lblCancel" ) ) );
			Assert.Equal( 1, reader.CaptureData( "" ) );
		}

		[Fact]
		public void VaultCardEditorKeepsAHiddenNumberUntilEdited() {
			// Vault data is the card number and the month-first expiry joined by '|'.
			var vault = new CreditCardCtrlCL.VaultCtrl {
				VaultProcess = new VaultProcessType { Data = "4111111111111111|1230" },
				UI = new VaultOperationUIType { AccountNumber = new UIField { Enabled = true, Visible = false } } };
			using ( UI.Show( vault ) ) {
				var number = UI.Find<FormFieldCtrl>( vault, "ffCardNumber" );
				// The stored number is shown masked, and validating without an edit leaves the
				// stored data as it was.
				Assert.Equal( "XXXXXXXXXXXX1111", number.Value );
				Assert.True( vault.IsValid() );
				Assert.Equal( "4111111111111111|1230", vault.VaultProcess.Data );

				// After the edit link is clicked, the typed number replaces the stored one and the
				// stored expiry "1230" is kept.
				UI.Click( UI.Find<LinkLabel>( vault, "llblEdit" ) );
				number.Value = "5500000000000004";
				Assert.True( vault.IsValid() );
				Assert.Equal( "5500000000000004|1230", vault.VaultProcess.Data );
			}

			// With no stored data, the edit link is shown.
			vault = new CreditCardCtrlCL.VaultCtrl { VaultProcess = new VaultProcessType(),
				UI = new VaultOperationUIType { AccountNumber = new UIField { Enabled = true, Visible = false } } };
			using ( UI.Show( vault ) )
				Assert.True( UI.Find<LinkLabel>( vault, "llblEdit" ).Visible );
		}

		/// <summary>
		/// Each of the three answers is run with a new controller and wizard, so Voids[0] holds
		/// only that run's first submission.
		/// </summary>
		[Fact]
		public void AvsCvvDialogReportsVoidIgnoreAndTimeout() {
			// The AVS code "N " keeps its trailing space; the dialog still shows the text for
			// "neither matches".
			var failure = new PaymentResponseType { TransactionResponse = new TransactionResponseType { PaymentDescription = "VISA 1111", Amount = 12.5, AVSResult = "N ", CVVResult = "M" } };
			foreach ( string choice in new[] { "btnVoid", "btnCancel", "timeout" } ) {
				var controller = new Controller();
				using ( var wizard = new QuickWizard() )
				using ( var dialog = new frmAvsCvvVoid { AvsCvvFailure = failure, Controller = controller, Wizard = wizard } ) {
					UI.WhenShown<frmAvsCvvVoid>( f => {
						Assert.Equal( "Neither street address nor ZIP code matches", UI.Find<Label>( f, "lblAvsResult" ).Text );
						Assert.Equal( "M", UI.Find<Label>( f, "lblCvvResult" ).Text );
						// Showing the wizard starts its 200 ms timer, which ends the dialog
						// without a button.
						if ( choice == "timeout" ) wizard.Show();
						else UI.Find<Button>( f, choice ).PerformClick();
					} );
					dialog.ShowDialog();
				}
				// Mono closes a modal dialog a second time when its button has a DialogResult: only the
				// first submission is the dialog's answer.
				Assert.Equal( choice == "btnVoid" ? new[] { failure } : null, controller.Voids[0] );
			}
		}

		/// <summary>
		/// Either track yields the card number and a month-first expiry, and track one also gives
		/// the name. A number failing the check digit makes TryParse return false and set the
		/// output to null.
		/// </summary>
		[Fact]
		public void TrackDataReadsEitherTrackAndRefusesABadOne() {
			TrackData track;
			Assert.True( TrackData.TryParse( "%B4111111111111111^DOE/JOHN^3012101?", out track ) );
			Assert.Equal( new[] { "4111111111111111", "DOE/JOHN", "1230" }, new[] { track.CardNumber, track.Name, track.ExpirationDate } );
			Assert.True( TrackData.TryParse( ";4111111111111111=3012101?", out track ) );
			Assert.Equal( new[] { "4111111111111111", "1230" }, new[] { track.CardNumber, track.ExpirationDate } );
			Assert.False( TrackData.TryParse( ";4111111111111112=3012101?", out track ) );
			Assert.Null( track );
		}

		[Fact]
		public void CardDevicesPageChecksTheSavedReader() {
			// The page reads drivers from a Devices/CreditCard folder under the test's base
			// directory, one subfolder per driver.
			string devices = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Devices", "CreditCard" );
			Directory.CreateDirectory( Path.Combine( devices, "Keyboard" ) );
			// Overwriting lets the test run again over a copy left by an earlier run.
			File.Copy( typeof( GenericKeyboardSwipeReader ).Assembly.Location, Path.Combine( devices, "Keyboard", "GenericKeyboardSwipeReaderCL.dll" ), true );
			var settings = new Settings();
			var page = new CreditCardDevicesCtrl { DevicePath = devices, Settings = settings };
			using ( UI.Show( page ) ) {
				UI.Find<CheckedListBox>( page, "clbDevices" ).SetItemChecked( 0, true );
				// Save writes the checked reader into the shared Settings; a new page given the
				// same Settings must show it checked.
				page.Save();
			}
			page = new CreditCardDevicesCtrl { DevicePath = devices, Settings = settings };
			using ( UI.Show( page ) ) {
				Assert.True( UI.Find<CheckedListBox>( page, "clbDevices" ).GetItemChecked( 0 ) );
			}
		}
	}
}
