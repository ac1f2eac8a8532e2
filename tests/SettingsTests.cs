using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using GenericKeyboardSwipeReaderCL;
using PublisherCL;
using PublisherCL.PublisherService;
using SettingsCtrlCL;
using SEHost32.PublisherService;
using SpsXmlCL.VAN.VanResponse_v1;
using Xunit;

namespace Tests
{
	[Collection( "UI" )]
	public class SettingsTests
	{
		readonly GatewayFixture _services;

		public SettingsTests( GatewayFixture services ) {
			_services = services;
		}

		static string TempFolder() {
			string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( folder );
			return folder + Path.DirectorySeparatorChar;
		}

		static frmSettings Dialog( Settings settings, params int[] features ) {
			var dialog = new frmSettings { Settings = settings, Log = new CommonCL.EventLog( Path.GetTempPath(), false ), Publishing = new CytaNixPublisher(),
				ModuleFeatures = features.Select( f => new CytaNixModuleFeeatureType { FeatureID = f, Active = true } ).ToArray() };
			dialog.Show();
			Application.DoEvents();
			return dialog;
		}

		static TreeView Tree( frmSettings dialog ) {
			return UI.Find<TreeView>( dialog, "treeView1" );
		}

		static string[] Nodes( frmSettings dialog ) {
			return Tree( dialog ).Nodes.Cast<TreeNode>().SelectMany( n => new[] { n.Text }.Concat( n.Nodes.Cast<TreeNode>().Select( c => n.Text + "/" + c.Text ) ) ).ToArray();
		}

		static void Select( frmSettings dialog, string text ) {
			Tree( dialog ).SelectedNode = Tree( dialog ).Nodes.Find( text, true )[0];
		}

		[Fact]
		public void DialogBuildsItsTreeFromTheSettingsAndFeatures() {
			using ( frmSettings dialog = Dialog( new Settings { ApplicationPath = TempFolder() }, 1 ) ) {
				Assert.Equal( new[] { "Hardware", "Hardware/Credit Card Devices", "Hardware/Check Devices", "Data Extensions", "Data Extensions/Register" }, Nodes( dialog ) );
			}
			using ( frmSettings dialog = Dialog( new Settings { ApplicationPath = TempFolder(), AccessToken = "T" }, 5 ) ) {
				Assert.Equal( new[] { "Hardware", "Hardware/Credit Card Devices", "Data Extensions", "Data Extensions/Register", "Data Extensions/Get Plug-ins",
					"Data Extensions/My Plug-ins", "Quick Transaction", "Quick Transaction/Gateway Accounts" }, Nodes( dialog ) );
			}
		}

		[Fact]
		public void OkSavesTheOpenedPagesAndAsksForARestartWhenADeviceChanged() {
			// Where the dialog looks, as it builds the path.
			string readers = AppDomain.CurrentDomain.BaseDirectory + @"Devices\CreditCard\Keyboard";
			Directory.CreateDirectory( readers );
			File.Copy( typeof( GenericKeyboardSwipeReader ).Assembly.Location, Path.Combine( readers, "GenericKeyboardSwipeReaderCL.dll" ), true );
			var settings = new Settings { ApplicationPath = TempFolder(), ModuleID = "MOD1" };
			string message = null;
			using ( frmSettings dialog = Dialog( settings, 5 ) ) {
				UI.Find<CheckedListBox>( dialog, "clbDevices" ).SetItemChecked( 0, true );
				Select( dialog, "Gateway Accounts" );
				UI.WhenMessageBox( text => message = text );
				UI.Find<Button>( dialog, "btnOk" ).PerformClick();
				Assert.True( dialog.Restart );
			}
			Assert.Equal( "The device settings have changed. Please restart the application for them to take effect.", message );
			var saved = Serializer<Settings>.FromString( File.ReadAllText( Path.Combine( Utils.UserDataDirectory, "Settings.xml" ) ) );
			Assert.EndsWith( "creditcard/keyboard/generickeyboardswipereadercl.dll", saved.CreditCardDeviceAssemblyPath );
			Assert.Empty( Serializer<GatewayAccountSetting[]>.FromString( saved.GatewayAccounts ) );
		}

		[Fact]
		public void GatewayAccountsPageAddsRemovesAndKeepsOneDefault() {
			var settings = new Settings();
			var page = new ctrlGatewayAccounts { Settings = settings };
			using ( UI.Show( page ) ) {
				foreach ( string id in new[] { "G1", "G2", "G3" } ) {
					UI.WhenShown<frmGatewayAccount>( f => {
						UI.Find<TextBox>( f, "txtGatewayID" ).Text = id;
						UI.Find<TextBox>( f, "txtGatewayKey" ).Text = "key of " + id;
						UI.Find<Button>( f, "btnOk" ).PerformClick();
					} );
					UI.Find<Button>( page, "btnAdd" ).PerformClick();
				}
				var list = UI.Find<CheckedListBox>( page, "clbAccounts" );
				list.SetItemChecked( 0, true );
				list.SetItemChecked( 2, true );
				list.SelectedIndex = 1;
				UI.Find<Button>( page, "btnRemove" ).PerformClick();
				page.Save();
			}
			GatewayAccountSetting[] accounts = Serializer<GatewayAccountSetting[]>.FromString( settings.GatewayAccounts );
			Assert.Equal( new[] { "G1", "G3" }, accounts.Select( a => a.GatewayID ) );
			Assert.Equal( new[] { false, true }, accounts.Select( a => a.IsDefault ) );
			Assert.Equal( "key of G3", accounts[1].GatewayKey );
		}

		[Fact]
		public void RegistrationWithTheGatewayAddsThePlugInNodes() {
			_services.Run( () => {
				var settings = new Settings { ApplicationPath = TempFolder() };
				using ( frmSettings dialog = Dialog( settings ) ) {
					Select( dialog, "Register" );
					UI.Find<TextBox>( dialog, "txtModuleId" ).Text = "MOD9";
					UI.Find<Button>( dialog, "btnRegister" ).PerformClick();
					Assert.True( UI.Until( () => Nodes( dialog ).Contains( "Data Extensions/My Plug-ins" ) ) );
					Assert.Contains( "Data Extensions/Get Plug-ins", Nodes( dialog ) );
				}
				Assert.Equal( 32, settings.AccessToken.Length );
				Assert.Equal( "MOD9", settings.ModuleID );
				Assert.True( GlobalVariables._evtRegistered.WaitOne( 0 ) );
				Assert.Equal( new[] { 1, 4, 5 }, GlobalVariables._moduleFeatures.Select( f => f.FeatureID ) );
			} );
		}

		static ctrlPlugin Tile( Control page, string name ) {
			return page.Controls.Find( "flowLayoutPanel1", true ).Single().Controls.OfType<ctrlPlugin>().Single( t => t.DataExtensionInformation.Name == name );
		}

		[Fact]
		public void PlugInInstalledFromTheServerShowsUnderMyPlugInsAndIsRemoved() {
			_services.Run( () => {
				string extensions = TempFolder() + "DataExtensions";
				var settings = new Settings { AccessToken = "T9", ModuleID = "MOD9", AllowPublishing = true };
				var publishing = new CytaNixPublisher();
				var log = new CommonCL.EventLog( Path.GetTempPath(), false );
				string installed = null;
				var library = new PluginLibraryCtrl { ExtensionPath = extensions, Log = log, Settings = settings, Publishing = publishing };
				library.PluginInstalled += ( s, e ) => installed = (string)s;
				using ( UI.Show( library ) ) {
					UI.Find<Button>( Tile( library, "sample" ), "btnInstall" ).PerformClick();
				}
				Assert.Equal( "sample", installed );
				Assert.True( File.Exists( Path.Combine( extensions, "sample", "DataExtension.dll" ) ) );

				// The test's own calls to the publisher service wait outside the UI context that the
				// pages left on this thread, as the programs' calls do.
				System.Threading.SynchronizationContext.SetSynchronizationContext( null );
				var client = new PublisherServiceClient();
				client.Register( new PublisherRegisterRequestModel { Authentication = new PublisherAuthenticationModel { Token = "T9" }, DataProvider = new DataProviderModel { Identifier = "sample" } } );
				string events = "";
				var plugins = new PluginsCtrl { ExtensionPath = extensions, Log = log, Settings = settings, Publishing = publishing };
				plugins.OnRemovingPlugin += ( s, e ) => events += "removing ";
				plugins.OnRemovingPluginComplete += ( s, e ) => events += "removed";
				using ( UI.Show( plugins ) ) {
					Assert.Equal( "sample", plugins.PluginManifest.Tables["DataExtension"].Rows.Cast<System.Data.DataRow>().Single()["Id"] );
					UI.Find<Button>( Tile( plugins, "sample" ), "btnInstall" ).PerformClick();
				}
				Assert.Equal( "removing removed", events );
				System.Threading.SynchronizationContext.SetSynchronizationContext( null );
				Assert.False( Directory.Exists( Path.Combine( extensions, "sample" ) ) );
				Assert.Equal( 404, client.GetSubscriptions( new PublisherGetSubscriptionsRequestModel { Authentication = new PublisherAuthenticationModel { Token = "T9" },
					DataProvider = new DataProviderModel { Identifier = "sample" } } ).Response.StatusCode );
				client.Close();
			} );
		}

		[Fact]
		public void FailedDownloadShowsItsErrorAndClosesTheProgressWindow() {
			_services.Run( () => {
				string extensions = TempFolder() + "DataExtensions";
				var tile = new ctrlPlugin { DataExtensionInformation = new PluginLibraryCtrl.DataExtensionInformation { Id = "missing", Name = "missing" },
					ExtensionPath = extensions, Publishing = new CytaNixPublisher(), CytaNixSettings = new Settings(), Log = new CommonCL.EventLog( Path.GetTempPath(), false ) };
				string error = null;
				using ( UI.Show( tile ) ) {
					UI.WhenMessageBox( text => error = text );
					UI.Find<Button>( tile, "btnInstall" ).PerformClick();
					Assert.True( UI.Until( () => error != null ) );
				}
				Assert.Contains( "404", error );
				Assert.False( Application.OpenForms.OfType<CommonCtrl.frmProgress>().Any() );
				Assert.False( Directory.Exists( Path.Combine( extensions, "missing" ) ) );
			} );
		}
	}
}
