/*
 * Drives the settings dialog and its pages as live WinForms controls. Each test builds the dialog
 * or a page from a Settings object and a list of active module feature IDs, reads the page tree,
 * clicks buttons and answers message boxes through the UI helpers. Registration, the plug-in
 * library, downloads and removal run inside the gateway fixture. The tests share Settings.xml in
 * the user data directory, the registration event and feature list in GlobalVariables, and device
 * folders under the base directory, so the class sits in the "UI" collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using GenericKeyboardSwipeReaderCL;
using PublisherCL;
using SettingsCtrlCL;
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

		/// <summary>
		/// Returns a new empty folder ending in a separator, because callers append names directly,
		/// as in TempFolder() + "DataExtensions".
		/// </summary>
		static string TempFolder() {
			string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( folder );
			return folder + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Each feature ID becomes an active feature. The dialog is shown and its messages pumped
		/// once so its tree exists before tests read it.
		/// </summary>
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
			// Flattens two levels of the tree into "Parent" and "Parent/Child" strings in display
			// order; deeper nodes are left out.
			return Tree( dialog ).Nodes.Cast<TreeNode>().SelectMany( n => new[] { n.Text }.Concat( n.Nodes.Cast<TreeNode>().Select( c => n.Text + "/" + c.Text ) ) ).ToArray();
		}

		static void Select( frmSettings dialog, string text ) {
			// Nodes.Find matches node keys and searches children too; the first match is selected,
			// and indexing throws if there is none.
			Tree( dialog ).SelectedNode = Tree( dialog ).Nodes.Find( text, true )[0];
		}

		[Fact]
		public void DialogBuildsItsTreeFromTheSettingsAndFeatures() {
			using ( frmSettings dialog = Dialog( new Settings { ApplicationPath = TempFolder() }, 1 ) ) {
				// Feature 1 with no token shows Check Devices and only Register. Feature 5 with a
				// token drops Check Devices and adds the plug-in pages and Quick Transaction.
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
			// The keyboard swipe reader assembly is copied there so the devices list has an entry
			// to check.
			Directory.CreateDirectory( readers );
			File.Copy( typeof( GenericKeyboardSwipeReader ).Assembly.Location, Path.Combine( readers, "GenericKeyboardSwipeReaderCL.dll" ), true );
			var settings = new Settings { ApplicationPath = TempFolder(), ModuleID = "MOD1" };
			string message = null;
			using ( frmSettings dialog = Dialog( settings, 5 ) ) {
				UI.Find<CheckedListBox>( dialog, "clbDevices" ).SetItemChecked( 0, true );
				// Opening the Gateway Accounts page makes Ok save it too, so the saved
				// GatewayAccounts is an empty serialized array.
				Select( dialog, "Gateway Accounts" );
				// The handler is registered before the click that shows the message box.
				UI.WhenMessageBox( text => message = text );
				UI.Find<Button>( dialog, "btnOk" ).PerformClick();
				Assert.True( dialog.Restart );
			}
			Assert.Equal( "The device settings have changed. Please restart the application for them to take effect.", message );
			var saved = Serializer<Settings>.FromString( File.ReadAllText( Path.Combine( Utils.UserDataDirectory, "Settings.xml" ) ) );
			// The saved path is lower case with forward slashes.
			Assert.EndsWith( "creditcard/keyboard/generickeyboardswipereadercl.dll", saved.CreditCardDeviceAssemblyPath );
			Assert.Empty( Serializer<GatewayAccountSetting[]>.FromString( saved.GatewayAccounts ) );
		}

		[Fact]
		public void GatewayAccountsPageAddsRemovesAndKeepsOneDefault() {
			var settings = new Settings();
			var page = new ctrlGatewayAccounts { Settings = settings };
			using ( UI.Show( page ) ) {
				// Each Add opens frmGatewayAccount, and the handler registered just before the
				// click fills it and presses OK.
				foreach ( string id in new[] { "G1", "G2", "G3" } ) {
					UI.WhenShown<frmGatewayAccount>( f => {
						UI.Find<TextBox>( f, "txtGatewayID" ).Text = id;
						UI.Find<TextBox>( f, "txtGatewayKey" ).Text = "key of " + id;
						UI.Find<Button>( f, "btnOk" ).PerformClick();
					} );
					UI.Find<Button>( page, "btnAdd" ).PerformClick();
				}
				var list = UI.Find<CheckedListBox>( page, "clbAccounts" );
				// G1 and then G3 are checked, and G2 at index 1 is removed. Only the last checked
				// account stays default, so the result is G1 false and G3 true.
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
					// Registration finishes asynchronously, so UI.Until polls the tree until My
					// Plug-ins appears.
					Select( dialog, "Register" );
					UI.Find<TextBox>( dialog, "txtModuleId" ).Text = "MOD9";
					UI.Find<Button>( dialog, "btnRegister" ).PerformClick();
					Assert.True( UI.Until( () => Nodes( dialog ).Contains( "Data Extensions/My Plug-ins" ) ) );
					Assert.Contains( "Data Extensions/Get Plug-ins", Nodes( dialog ) );
				}
				// The gateway issues a 32-character token and features 1, 4 and 5, and sets the
				// global registration event that later tests can see.
				Assert.Equal( 32, settings.AccessToken.Length );
				Assert.Equal( "MOD9", settings.ModuleID );
				Assert.True( GlobalVariables._evtRegistered.WaitOne( 0 ) );
				Assert.Equal( new[] { 1, 4, 5 }, GlobalVariables._moduleFeatures.Select( f => f.FeatureID ) );
			} );
		}

		/// <summary>
		/// Finds a plug-in tile by display name inside flowLayoutPanel1; Single throws when none or
		/// several match.
		/// </summary>
		static ctrlPlugin Tile( Control page, string name ) {
			return page.Controls.Find( "flowLayoutPanel1", true ).Single().Controls.OfType<ctrlPlugin>().Single( t => t.DataExtensionInformation.Name == name );
		}

		static string Text( Control tile, string button ) {
			return UI.Find<Button>( tile, button ).Text;
		}

		[Fact]
		public void GetPlugInsListsNothingForAnEmptyServerAndInstallsAndRemovesThere() {
			_services.Run( () => {
				string extensions = TempFolder() + "DataExtensions";
				// The "Library" data slot names the folder of offered plug-ins. Moving "messages"
				// out leaves the server offering nothing.
				string offered = Path.Combine( (string)AppDomain.CurrentDomain.GetData( "Library" ), "messages" );
				var settings = new Settings { AccessToken = "T9", ModuleID = "MOD9", AllowPublishing = true };
				var log = new StringLog();
				Func<PluginLibraryCtrl> library = () => new PluginLibraryCtrl { ExtensionPath = extensions, Log = log, Settings = settings, Publishing = new CytaNixPublisher() };
				string away = Path.Combine( TempFolder(), "messages" );
				Directory.Move( offered, away );
				try {
					PluginLibraryCtrl empty = library();
					Exception error = null;
					// Exceptions on the UI thread go to ThreadException instead of failing the
					// test, so they are captured and must stay null.
					System.Threading.ThreadExceptionEventHandler failed = ( s, e ) => error = e.Exception;
					Application.ThreadException += failed;
					using ( UI.Show( empty ) ) {
						Assert.Empty( UI.Find<FlowLayoutPanel>( empty, "flowLayoutPanel1" ).Controls );
					}
					Application.ThreadException -= failed;
					Assert.Null( error );
				}
				finally {
					// Restored in finally so the install steps below find the offering even if the
					// empty-list check fails.
					Directory.Move( away, offered );
				}

				PluginLibraryCtrl page = library();
				string installed = null;
				// The sender of PluginInstalled is the installed plug-in's folder name.
				page.PluginInstalled += ( s, e ) => installed = (string)s;
				using ( UI.Show( page ) ) {
					// A folder of the plug-in, left by another install since the page was shown, is replaced.
					Directory.CreateDirectory( Path.Combine( extensions, "messages" ) );
					UI.Find<Button>( Tile( page, "Message folder" ), "btnInstall" ).PerformClick();
				}
				Assert.Equal( "messages", installed );
				Assert.True( File.Exists( Path.Combine( extensions, "messages", "DataExtension.dll" ) ) );

				// A new page sees the installed folder, so the tile's button reads Remove.
				// Clicking it raises both removal events in order and turns the button back to
				// Install.
				page = library();
				string events = "";
				page.OnRemovingPlugin += ( s, e ) => events += "removing ";
				page.OnRemovingPluginComplete += ( s, e ) => events += "removed";
				using ( UI.Show( page ) ) {
					Assert.Equal( "Remove", Text( Tile( page, "Message folder" ), "btnInstall" ) );
					UI.Find<Button>( Tile( page, "Message folder" ), "btnInstall" ).PerformClick();
					Assert.Equal( "Install", Text( Tile( page, "Message folder" ), "btnInstall" ) );
				}
				Assert.Equal( "removing removed", events );
				Assert.False( Directory.Exists( Path.Combine( extensions, "messages" ) ) );
				// The publisher service took the gateway's token, and the plug-in had no content.
				Assert.Contains( "Plugin connections: False", log.Text );
			} );
		}

		[Fact]
		public void PlugInInstalledFromGetPlugInsIsEnabledUnderMyPlugInsByIdAndRemovedThere() {
			_services.Run( () => {
				// Sets the registration event as a registered module would; it is a global, so it
				// is reset at the end.
				GlobalVariables._evtRegistered.Set();
				var settings = new Settings { ApplicationPath = TempFolder(), AccessToken = "T9", ModuleID = "MOD9", AllowPublishing = true };
				string message = null;
				using ( frmSettings dialog = Dialog( settings ) ) {
					Select( dialog, "Get Plug-ins" );
					UI.WhenMessageBox( text => message = text, 60 );
					UI.Find<Button>( Tile( dialog, "Message folder" ), "btnInstall" ).PerformClick();
					// Enabling starts the plug-in's host, which Mono cannot reach (named pipes).
					Assert.Equal( "Unable to start plugin.", message );
					// After install the dialog switches to My Plug-ins, where the tile is named by
					// the plug-in's id "messages" rather than its display name.
					Assert.Equal( "My Plug-ins", Tree( dialog ).SelectedNode.Text );

					string events = "";
					dialog.OnRemovingPlugin += ( s, e ) => events += "removing ";
					dialog.OnRemovingPluginComplete += ( s, e ) => events += "removed";
					UI.Find<Button>( Tile( dialog, "messages" ), "btnInstall" ).PerformClick();
					Assert.Equal( "removing removed", events );
				}
				// Built by concatenation because ApplicationPath already ends in a separator.
				Assert.False( Directory.Exists( settings.ApplicationPath + "DataExtensions" + Path.DirectorySeparatorChar + "messages" ) );
				GlobalVariables._evtRegistered.Reset();
			} );
		}

		[Fact]
		public void FailedDownloadShowsItsErrorAndClosesTheProgressWindow() {
			_services.Run( () => {
				string extensions = TempFolder() + "DataExtensions";
				// A tile for an id the server does not offer, so its download fails with an error
				// containing 404.
				var tile = new ctrlPlugin { DataExtensionInformation = new PluginLibraryCtrl.DataExtensionInformation { Id = "missing", Name = "missing" },
					ExtensionPath = extensions, Publishing = new CytaNixPublisher(), CytaNixSettings = new Settings(), Log = new CommonCL.EventLog( Path.GetTempPath(), false ) };
				string error = null;
				using ( UI.Show( tile ) ) {
					UI.WhenMessageBox( text => error = text );
					UI.Find<Button>( tile, "btnInstall" ).PerformClick();
					// Install runs in the background, so the test polls until the error box has
					// been shown.
					Assert.True( UI.Until( () => error != null ) );
				}
				Assert.Contains( "404", error );
				// The failure must close the progress window and leave no partial plug-in folder.
				Assert.False( Application.OpenForms.OfType<CommonCtrl.frmProgress>().Any() );
				Assert.False( Directory.Exists( Path.Combine( extensions, "missing" ) ) );
			} );
		}
	}
}
