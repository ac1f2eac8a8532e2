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
		static readonly string Host = Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "008_SEHost32", "bin", "Debug", "net48" ) );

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
			string log = RunHost( "MOD1 TOKEN sample sample True" );
			Assert.Contains( "sample:Loaded data extension, 1.0.0.0", log );
			Assert.Contains( "sample:Starting data extension server", log );
			Assert.DoesNotContain( "failed", log );

			Assert.Equal( "", RunHost( "MOD1 TOKEN sample" ) );
		}

		/// <summary>
		/// Answers the sample plug-in's dialog, which is in another AppDomain, through the X server.
		/// </summary>
		static Task Answer( string keys ) {
			return Task.Run( () => {
				var xdotool = Process.Start( new ProcessStartInfo( "xdotool", "search --sync --name \"Sample data extension\" mousemove --window %1 60 40" ) { UseShellExecute = false } );
				xdotool.WaitForExit();
				Thread.Sleep( 500 );
				Process.Start( new ProcessStartInfo( "xdotool", keys ) { UseShellExecute = false } ).WaitForExit();
			} );
		}

		[Fact]
		public void PlugInRunsInItsOwnDomainAndGetsItsMessages() {
			string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			AppDomain domain = AppDomain.CreateDomain( "plug-in", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory } );
			using ( DataExtensionFactoryProxy proxy = DataExtensionFactoryProxy.Create( domain, Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "DataExtension.dll" ) ) ) {
				var log = new StringLog();
				var configuration = new PluginFactoryConfiguration { Settings = "", Log = log };
				Task answer = Answer( "key Escape" );
				Assert.Equal( 1, proxy.Configure( configuration ) );
				answer.Wait();
				Assert.Equal( "", configuration.Settings );

				answer = Answer( "type --delay 2 \"" + folder + "\"" );
				answer.ContinueWith( t => Process.Start( "xdotool", "key Return" ).WaitForExit() );
				Assert.Equal( 0, proxy.Configure( configuration ) );
				Assert.Equal( folder, configuration.Settings );
				Assert.Contains( folder, log.Text );

				Assert.Equal( 0, proxy.Initialize( configuration.Settings ) );
				var item = new DataProviderWorkItem { Complete = new ManualResetEvent( false ), Message = new MessageModel { Content = "first message" },
					Identifier = "MOD1", ExtensionFactory = proxy, EventLog = log };
				DataProviderWorkItem.DoWork( item );
				Assert.True( item.Complete.WaitOne( 0 ) );
				Assert.Equal( 0, proxy.Shutdown() );
				Assert.Equal( "first message" + Environment.NewLine, File.ReadAllText( Path.Combine( folder, "messages.txt" ) ) );
			}
			AppDomain.Unload( domain );
		}
	}

	public class StringLog : MarshalByRefObject, IEventLog
	{
		public string Text = "";
		public void WriteEntry( string message ) { Text += message + "\n"; }
	}

	[Collection( "UI" )]
	public class PublisherTests
	{
		readonly GatewayFixture _services;

		public PublisherTests( GatewayFixture services ) {
			_services = services;
		}

		static T Request<T>( string token, string dataProvider ) where T : PublisherRequestModel, new() {
			return new T { Authentication = new PublisherAuthenticationModel { Token = token, Identifier = "MOD1", Key = "PUBLISHER_AUTHENTICATION_KEY" },
				DataProvider = new DataProviderModel { Identifier = dataProvider } };
		}

		static void RegisterAndPublish( string token, string dataProvider, params string[] messages ) {
			var client = new PublisherServiceClient();
			client.Register( Request<PublisherRegisterRequestModel>( token, dataProvider ) );
			foreach ( string message in messages ) {
				var publish = Request<PublisherPublishMessageRequestModel>( token, dataProvider );
				publish.Message = new MessageModel { Content = message };
				client.PublishMessage( publish );
			}
			client.Close();
		}

		[Fact]
		public void SubscriptionsReturnPublishedMessagesOnceAndRefuseABadToken() {
			_services.Run( () => {
				RegisterAndPublish( "T1", "subscriptions", "hello" );
				var client = new PublisherServiceClient();
				PublisherGetSubscriptionsResponseModel response = client.GetSubscriptions( Request<PublisherGetSubscriptionsRequestModel>( "T1", "subscriptions" ) );
				Assert.Equal( 200, response.Response.StatusCode );
				Assert.Equal( new[] { "hello" }, response.Messages.Select( m => m.Content ) );
				Assert.Empty( client.GetSubscriptions( Request<PublisherGetSubscriptionsRequestModel>( "T1", "subscriptions" ) ).Messages );
				Assert.Equal( 401, client.GetSubscriptions( Request<PublisherGetSubscriptionsRequestModel>( "bad", "subscriptions" ) ).Response.StatusCode );
				client.Close();
			} );
		}

		[Fact]
		public void PlugInConfigurationSeesTheRoutedMessages() {
			_services.Run( () => {
				RegisterAndPublish( "T2", "routed", "to the plug-in" );
				RegisterAndPublish( "T2", "idle" );
				var configuration = new PluginFactoryConfiguration { AccessToken = "T2", Identifier = "MOD1", DataProviderIdentifier = "routed" };
				configuration.GetMessages();
				Assert.True( configuration.HasRoutes() );
				Assert.Equal( "to the plug-in", configuration.Messages.Single().Content );
				configuration.DataProviderIdentifier = "idle";
				configuration.GetMessages();
				Assert.False( configuration.HasRoutes() );
				configuration.AccessToken = "bad";
				Assert.Throws<Exception>( () => configuration.GetMessages() );
			} );
		}

		[Fact]
		public void RemovingADataProviderFromTheCloudEndsItsQueue() {
			_services.Run( () => {
				RegisterAndPublish( "T3", "removed", "left over" );
				CytaNixPublisher.RemoveDataProviderFromCloud( "MOD1", "T3", "removed" );
				var client = new PublisherServiceClient();
				Assert.Equal( 404, client.GetSubscriptions( Request<PublisherGetSubscriptionsRequestModel>( "T3", "removed" ) ).Response.StatusCode );
				client.Close();
				Assert.Throws<Exception>( () => CytaNixPublisher.RemoveDataProviderFromCloud( "MOD1", "T3", "removed" ) );
			} );
		}

		[Fact]
		public void PublisherKeepsItsDataProvidersById() {
			var publisher = new CytaNixPublisher();
			var provider = new CytaNixDataProvider { DataExtensionSetting = new DataExtensionSetting { Id = "ext1" } };
			publisher.Add( provider );
			Assert.Same( provider, publisher.GetDataProvider( "ext1" ) );
			Assert.Null( publisher.GetDataProvider( "ext2" ) );
			publisher.Remove( "ext1" );
			Assert.Null( publisher.GetDataProvider( "ext1" ) );
		}
	}
}
