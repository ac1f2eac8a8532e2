/*
 * Tests plug-in hosting and message publishing. One class starts the host executable under mono
 * and reads the log it leaves behind. It also loads the plug-in DLL into a separate AppDomain
 * through a proxy and answers the plug-in's configuration dialog with xdotool keystrokes. The
 * other class publishes messages with the publisher service client inside the gateway fixture and
 * checks which routed messages a plug-in configuration can read back. Both classes join the "UI"
 * collection, so they do not run alongside the other classes that share the display, the host's
 * log file and global state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommonCL;
using PublisherCL;
using PublisherCL.PublisherService;
using SEHost32.PublisherService;
using Xunit;

namespace Tests
{
	[Collection( "UI" )]
	public class DataExtensionTests
	{
		/// <summary>
		/// The test output folder, which holds SEHost32.exe and the log file that the host writes.
		/// </summary>
		static readonly string Host = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Runs the host with the given command line and returns its log text, or "" when no log
		/// was written. The old log is deleted first so only this run's entries come back. A host
		/// still running after 20 seconds is killed so the test cannot hang.
		/// </summary>
		static string RunHost( string arguments ) {
			File.Delete( Path.Combine( Host, "CytaNix.log" ) );
			var host = Process.Start( new ProcessStartInfo( "mono", "SEHost32.exe " + arguments ) { WorkingDirectory = Host, UseShellExecute = false } );
			if ( !host.WaitForExit( 20000 ) )
				host.Kill();
			string log = Path.Combine( Host, "CytaNix.log" );
			return File.Exists( log ) ? File.ReadAllText( log ) : "";
		}

		[Fact]
		public void HostLoadsThePlugInAndOpensItsServerOrClosesOnWrongArguments() {
			// The console's side of the host's handshake: its client file.
			File.WriteAllText( Path.Combine( Host, "localhostsamplesampleClient.dat" ), "" );
			// With these five arguments the host loads the sample plug-in and starts its server,
			// and no log entry may contain "failed".
			string log = RunHost( "MOD1 TOKEN sample sample True" );
			Assert.Contains( "sample:Loaded data extension, 1.0.0.0", log );
			Assert.Contains( "sample:Starting data extension server", log );
			Assert.DoesNotContain( "failed", log );

			// With only three arguments the host writes no log at all, so RunHost returns the
			// empty string.
			Assert.Equal( "", RunHost( "MOD1 TOKEN sample" ) );

			// No plug-in is loaded into this form, so initializing it fails.
			using ( var main = new SEHost32.frmMain { EventLog = new CommonCL.EventLog( Host, false ) } )
				Assert.Equal( 3, main.Initialize() );
		}

		/// <summary>
		/// Answers the sample plug-in's dialog, which is in another AppDomain, through the X server.
		/// </summary>
		static Task Answer( string keys ) {
			// Runs on a pool thread because Configure blocks until the dialog closes. The --sync
			// search waits for a window with that title and moves the pointer onto it. After half
			// a second it sends the given xdotool command.
			return Task.Run( () => {
				var xdotool = Process.Start( new ProcessStartInfo( "xdotool", "search --sync --name \"Sample data extension\" mousemove --window %1 60 40" ) { UseShellExecute = false } );
				xdotool.WaitForExit();
				Thread.Sleep( 500 );
				Process.Start( new ProcessStartInfo( "xdotool", keys ) { UseShellExecute = false } ).WaitForExit();
			} );
		}

		[Fact]
		public void PlugInRunsInItsOwnDomainAndGetsItsMessages() {
			// A folder name that does not exist yet; it is typed into the dialog and becomes the
			// plug-in's settings.
			string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			// The domain uses the test base directory as its base, so the plug-in assembly and its
			// dependencies resolve there. It is unloaded only after the proxy is disposed.
			AppDomain domain = AppDomain.CreateDomain( "plug-in", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory } );
			using ( DataExtensionFactoryProxy proxy = DataExtensionFactoryProxy.Create( domain, Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "DataExtension.dll" ) ) ) {
				var log = new StringLog();
				var configuration = new PluginFactoryConfiguration { Settings = "", Log = log };
				// The answer is started before Configure, which blocks on the dialog. Escape
				// cancels, so Configure returns 1 and Settings stays empty.
				Task answer = Answer( "key Escape" );
				Assert.Equal( 1, proxy.Configure( configuration ) );
				answer.Wait();
				Assert.Equal( "", configuration.Settings );

				// Types the path with a 2 ms key delay and then presses Return. Accepting makes
				// Configure return 0, store the path as Settings and log it through the StringLog
				// from the other domain.
				answer = Answer( "type --delay 2 \"" + folder + "\"" );
				answer.ContinueWith( t => Process.Start( "xdotool", "key Return" ).WaitForExit() );
				Assert.Equal( 0, proxy.Configure( configuration ) );
				Assert.Equal( folder, configuration.Settings );
				Assert.Contains( folder, log.Text );

				// After Initialize with the chosen folder, one work item delivers a message.
				// DoWork runs synchronously here, so Complete is already set when it is tested
				// with a zero timeout.
				Assert.Equal( 0, proxy.Initialize( configuration.Settings ) );
				var item = new DataProviderWorkItem { Complete = new ManualResetEvent( false ), Message = new MessageModel { Content = "first message" },
					Identifier = "MOD1", ExtensionFactory = proxy, EventLog = log };
				DataProviderWorkItem.DoWork( item );
				Assert.True( item.Complete.WaitOne( 0 ) );
				// Shutdown comes before the file is read, and the file must then hold exactly one
				// line with the message.
				Assert.Equal( 0, proxy.Shutdown() );
				Assert.Equal( "first message" + Environment.NewLine, File.ReadAllText( Path.Combine( folder, "messages.txt" ) ) );
			}
			AppDomain.Unload( domain );
		}
	}

	/// <summary>
	/// An event log that collects entries in a string. Deriving from MarshalByRefObject lets the
	/// plug-in in the other domain write to this instance by reference.
	/// </summary>
	public class StringLog : MarshalByRefObject, IEventLog
	{
		public string Text = "";
		/// <summary>
		/// Entries end in "\n", not Environment.NewLine, so callers check with Contains.
		/// </summary>
		public void WriteEntry( string message ) { Text += message + "\n"; }
	}

	[Collection( "UI" )]
	public class PublisherTests
	{
		readonly GatewayFixture _services;

		public PublisherTests( GatewayFixture services ) {
			_services = services;
		}

		/// <summary>
		/// Builds any publisher request with the same module identifier and key, varying only the
		/// token and the data provider.
		/// </summary>
		static T Request<T>( string token, string dataProvider ) where T : PublisherRequestModel, new() {
			return new T { Authentication = new PublisherAuthenticationModel { Token = token, Identifier = "MOD1", Key = "PUBLISHER_AUTHENTICATION_KEY" },
				DataProvider = new DataProviderModel { Identifier = dataProvider } };
		}

		/// <summary>
		/// Publishes as the gateway's token holder would: no token is registered first.
		/// </summary>
		static void Publish( string token, string dataProvider, string message ) {
			// A new client for each call, closed after its single publish.
			var client = new PublisherServiceClient();
			var publish = Request<PublisherPublishMessageRequestModel>( token, dataProvider );
			publish.Message = new MessageModel { Content = message };
			client.PublishMessage( publish );
			client.Close();
		}

		[Fact]
		public void PlugInConfigurationSeesTheRoutedMessagesOfAnyTokenButAnEmptyOne() {
			_services.Run( () => {
				// Publishing under T2 to "routed" gives that provider a route with the one
				// message. The same token with "idle" has no routes, and an empty token makes
				// GetMessages throw "No token".
				Publish( "T2", "routed", "to the plug-in" );
				var configuration = new PluginFactoryConfiguration { AccessToken = "T2", Identifier = "MOD1", DataProviderIdentifier = "routed" };
				configuration.GetMessages();
				Assert.True( configuration.HasRoutes() );
				Assert.Equal( "to the plug-in", configuration.Messages.Single().Content );
				configuration.DataProviderIdentifier = "idle";
				configuration.GetMessages();
				Assert.False( configuration.HasRoutes() );
				configuration.AccessToken = "";
				Assert.Equal( "No token", Assert.Throws<Exception>( () => configuration.GetMessages() ).Message );
			} );
		}

		[Fact]
		public void RemovingADataProviderFromTheCloudEndsItsQueue() {
			_services.Run( () => {
				Publish( "T3", "removed", "left over" );
				// After removal, HasRoutes is false even though "left over" was published under
				// that token and provider.
				CytaNixPublisher.RemoveDataProviderFromCloud( "MOD1", "T3", "removed" );
				var configuration = new PluginFactoryConfiguration { AccessToken = "T3", Identifier = "MOD1", DataProviderIdentifier = "removed" };
				configuration.GetMessages();
				Assert.False( configuration.HasRoutes() );
			} );
		}
	}
}
