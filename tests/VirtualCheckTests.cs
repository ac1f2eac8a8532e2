/*
 * Tests the check entry controls with a scanner DLL from the base directory. Its feeder is a file
 * named by the CHECK_SCANNER_FEEDER variable, which holds one MICR line. The tests cover typed
 * entry and validation, scanning into the control, the stored account editor, the check devices
 * settings page, running the scanner in its own AppDomain, finding it by id, and cancelling the
 * scan dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using CommonCtrl;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using VirtualCheckCtrlCL;
using Xunit;

namespace Tests
{
	[Collection( "UI" )]
	public class VirtualCheckTests
	{
		static readonly string Scanner = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "CheckScanner.dll" );

		/// <summary>
		/// Puts a check with this MICR line in the stand-in scanner's feeder; null empties it.
		/// </summary>
		static void Feed( string micr ) {
			// A fresh path on every call. For null no file is written, so the variable points at a
			// missing file, which the scanner reports as an empty feeder.
			string feeder = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".micr" );
			if ( micr != null )
				File.WriteAllText( feeder, micr );
			Environment.SetEnvironmentVariable( "CHECK_SCANNER_FEEDER", feeder );
		}

		static VirtualCheckCtrl CheckEntry( IVirtualCheckDevice scanner ) {
			// A new customer with an editable account, so the routing and account fields accept
			// input.
			return new VirtualCheckCtrl { Check21 = true, VirtualCheckDevice = scanner, UI = new SinglePaymentUIType { CanEditAccount = true },
				VirtualCheckPayment = new VirtualCheckPaymentType { TransactionBase = new TransactionBaseType { CustomerType = CustomerType.New } } };
		}

		[Fact]
		public void TypedCheckEntryFillsThePaymentAndRejectsBadInput() {
			var check = CheckEntry( null );
			using ( UI.Show( check ) ) {
				UI.Find<FormFieldCtrl>( check, "ffRoutingNumber" ).Value = "011000015";
				UI.Find<FormFieldCtrl>( check, "ffAccountNumber" ).Value = "123456789";
				// "Savings" is stored as "SAV", and the payment's class code comes out as "CCD".
				UI.Find<DropDownFieldCtrl>( check, "ddlAccountType" ).Value = "Savings";
				Assert.True( check.IsValid() );
				VirtualCheckPaymentType payment = check.VirtualCheckPayment;
				Assert.Equal( new[] { "011000015", "123456789", "SAV", "CCD" }, new[] { payment.RoutingNumber, payment.AccountNumber, payment.AccountType, payment.ClassCode } );

				// A different last digit makes the routing number invalid, and an empty account
				// number is also rejected.
				UI.Find<FormFieldCtrl>( check, "ffRoutingNumber" ).Value = "011000016";
				Assert.False( check.IsValid() );
				UI.Find<FormFieldCtrl>( check, "ffRoutingNumber" ).Value = "011000015";
				UI.Find<FormFieldCtrl>( check, "ffAccountNumber" ).Value = "";
				Assert.False( check.IsValid() );
			}
		}

		[Fact]
		public void ScanFillsTheCheckControlOrShowsTheScannersMessage() {
			IVirtualCheckDevice scanner = new VirtualCheckCtrlCL.DeviceLoader().CreateObject( Scanner );
			var check = CheckEntry( scanner );
			using ( UI.Show( check ) ) {
				// The scanned account "12345-6789" is stored without the dash as "123456789" and
				// shown as "XXXXX6789". The raw MICR line and the device id "CS" stay on the
				// payment.
				Feed( "T011000015T 12345-6789U 1001" );
				UI.Find<Button>( check, "btnScan" ).PerformClick();
				Assert.Equal( "011000015", UI.Find<FormFieldCtrl>( check, "ffRoutingNumber" ).Value );
				Assert.Equal( "XXXXX6789", UI.Find<FormFieldCtrl>( check, "ffAccountNumber" ).Value );
				VirtualCheckPaymentType payment = check.VirtualCheckPayment;
				Assert.Equal( "123456789", payment.AccountNumber );
				Assert.Equal( new[] { "CS", "T011000015T 12345-6789U 1001" }, new[] { payment.ExternalDevice.DeviceID, payment.ExternalDevice.Data } );

				Feed( null );
				string shown = null;
				UI.WhenMessageBox( text => shown = text );
				UI.Find<Button>( check, "btnScan" ).PerformClick();
				// A failed scan clears ExternalDevice and shows the scanner's message.
				Assert.Null( check.VirtualCheckPayment.ExternalDevice );
				Assert.Equal( "There is no check in the scanner.", shown );
			}
		}

		[Fact]
		public void StoredAccountEditorKeepsAHiddenAccountUntilEdited() {
			// Data is routing|account|type. "DDA" displays as Checking, and the hidden account is
			// shown masked while Data stays unchanged until edited.
			var vault = new VirtualCheckCtrlCL.VaultCtrl {
				VaultProcess = new VaultProcessType { Data = "011000015|123456789|DDA" },
				UI = new VaultOperationUIType { AccountNumber = new UIField { Enabled = true, Visible = false } } };
			using ( UI.Show( vault ) ) {
				var account = UI.Find<FormFieldCtrl>( vault, "ffAccountNumber" );
				Assert.Equal( "XXXXX6789", account.Value );
				Assert.Equal( "Checking", UI.Find<DropDownFieldCtrl>( vault, "ddlAccountType" ).Value );
				Assert.True( vault.IsValid() );
				Assert.Equal( "011000015|123456789|DDA", vault.VaultProcess.Data );

				// After Edit, the new account and type rebuild Data as "011000015|555|SAV".
				UI.Click( UI.Find<LinkLabel>( vault, "llblEdit" ) );
				account.Value = "555";
				UI.Find<DropDownFieldCtrl>( vault, "ddlAccountType" ).Value = "Savings";
				Assert.True( vault.IsValid() );
				Assert.Equal( "011000015|555|SAV", vault.VaultProcess.Data );
			}
		}

		[Fact]
		public void CheckDevicesPageListsTheScannerAndSavesIt() {
			string devices = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Devices", "Check" );
			// Clearing the folder first leaves only the copy in subfolder A in the list.
			if ( Directory.Exists( devices ) )
				Directory.Delete( devices, true );
			Directory.CreateDirectory( Path.Combine( devices, "A" ) );
			File.Copy( Scanner, Path.Combine( devices, "A", "CheckScanner.dll" ), true );
			var settings = new Settings();
			var page = new VirtualCheckDevicesCtrl { DevicePath = devices, Settings = settings };
			using ( UI.Show( page ) ) {
				var list = UI.Find<CheckedListBox>( page, "clbDevices" );
				Assert.Equal( new object[] { "Check scanner" }, list.Items.Cast<object>() );
				list.SetItemChecked( 0, true );
				UI.Find<CheckBox>( page, "ckbAutoStart" ).Checked = true;
				page.Save();
			}
			// The saved path is lower case with forward slashes.
			Assert.EndsWith( "devices/check/a/checkscanner.dll", settings.CheckDeviceAssemblyPath );
			Assert.True( settings.AutomaticallyStartCheckDevice );
		}

		[Fact]
		public void DeviceProxyRunsTheScannerInItsOwnDomain() {
			// In this line the account "1234567890" follows the routing field.
			Feed( "U001001U T011000015T 1234567890U" );
			var domain = new DeviceDomain<VirtualCheckDeviceProxy>();
			domain.Create( Scanner );
			var scanner = (IVirtualCheckDevice)domain.Object;
			scanner.EnableLogging = true;
			Assert.Equal( 0, scanner.CaptureData( "" ) );
			Assert.Equal( "1234567890", scanner.AccountNumber );
			Assert.NotEmpty( scanner.LogData );
			// The scanner object is a transparent proxy into the other domain.
			Assert.True( System.Runtime.Remoting.RemotingServices.IsTransparentProxy( scanner ) );
			domain.Unload();
		}

		[Fact]
		public void DeviceLoaderSearchFindsTheScannerByItsId() {
			var loader = new VirtualCheckCtrlCL.DeviceLoader();
			// Search returns the DLL whose device id is "CS", and null for an unknown id.
			string found = loader.Search( AppDomain.CurrentDomain.BaseDirectory, "CS" );
			Assert.Equal( "CheckScanner.dll", Path.GetFileName( found ) );
			Assert.Null( loader.Search( AppDomain.CurrentDomain.BaseDirectory, "none" ) );
		}

		[Fact]
		public void CheckScanDialogCancels() {
			bool cancelled = false;
			using ( var scan = new frmCheckScan { Instructions = "Insert the check" } ) {
				scan.CancelClicked += ( s, e ) => cancelled = true;
				// Once the dialog shows, the handler clicks the Cancel link, so ShowDialog returns
				// Cancel and CancelClicked fires.
				UI.WhenShown<frmCheckScan>( f => UI.Click( UI.Find<LinkLabel>( f, "lblCancel" ) ) );
				Assert.Equal( DialogResult.Cancel, scan.ShowDialog() );
			}
			Assert.True( cancelled );
		}
	}
}
