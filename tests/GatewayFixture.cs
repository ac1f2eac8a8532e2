using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Starts the stand-ins of the payment gateway (stubs/VanServer), the publisher service
	/// (stubs/PublisherService) and the plug-in server (stubs/PluginServer) on free loopback ports,
	/// and points the settings VanUrl and PluginServerUrl and the publisher client endpoint at them.
	/// </summary>
	public class GatewayFixture : IDisposable
	{
		public readonly string Extensions = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		/// <summary>
		/// What the plug-in server offers: the sample data extension, id "messages", listed by a name
		/// of its own.
		/// </summary>
		public readonly string Library = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		Process _server;
		int _port;
		Process _publisher;
		Process _plugins;
		AppDomain _domain;
		Runner _runner;

		static int FreePort() {
			var probe = new TcpListener( IPAddress.Loopback, 0 );
			probe.Start();
			int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
			probe.Stop();
			return port;
		}

		static Process StartStandIn( string exe, string arguments ) {
			var process = Process.Start( new ProcessStartInfo( "mono", "\"" + Path.Combine( AppDomain.CurrentDomain.BaseDirectory, exe ) + "\" " + arguments ) {
				UseShellExecute = false, RedirectStandardOutput = true } );
			process.StandardOutput.ReadLine();
			// Whatever else it prints is drained, so that it never waits on a full pipe.
			System.Threading.Tasks.Task.Run( () => process.StandardOutput.ReadToEnd() );
			return process;
		}

		public GatewayFixture() {
			Directory.CreateDirectory( Extensions );
			_port = FreePort();
			Start();
			int publisherPort = FreePort();
			_publisher = StartStandIn( "PublisherService.exe", publisherPort.ToString() );
			Directory.CreateDirectory( Path.Combine( Library, "messages" ) );
			File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "DataExtension.dll" ), Path.Combine( Library, "messages", "DataExtension.dll" ) );
			File.WriteAllText( Path.Combine( Library, "messages", "name.txt" ), "Message folder" );
			int pluginPort = FreePort();
			_plugins = StartStandIn( "PluginServer.exe", pluginPort + " \"" + Library + "\"" );

			// Mono reads a domain's settings once, at their first use: the gateway's callers run in
			// a domain of their own, whose settings point at the stand-in.
			string config = Path.Combine( Extensions, "Tests.config" );
			new XDocument( new XElement( "configuration",
				new XElement( "appSettings",
					new XElement( "add", new XAttribute( "key", "VanUrl" ), new XAttribute( "value", "http://127.0.0.1:" + _port + "/" ) ),
					new XElement( "add", new XAttribute( "key", "PluginServerUrl" ), new XAttribute( "value", "http://127.0.0.1:" + pluginPort ) ) ),
				new XElement( "system.serviceModel", new XElement( "client", new XElement( "endpoint",
					new XAttribute( "address", "http://127.0.0.1:" + publisherPort + "/PublisherService" ), new XAttribute( "binding", "basicHttpBinding" ),
					new XAttribute( "contract", "PublisherService.IPublisherService" ) ) ) ) ) ).Save( config );
			_domain = AppDomain.CreateDomain( "Gateway", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config } );
			_domain.SetData( "Extensions", Extensions );
			_domain.SetData( "Library", Library );
			_runner = (Runner)_domain.CreateInstanceAndUnwrap( typeof( Runner ).Assembly.FullName, typeof( Runner ).FullName );
		}

		class Runner : MarshalByRefObject
		{
			// A body starts without the thread's UI context, as the programs' worker threads do.
			public string Run( CrossAppDomainDelegate body ) {
				System.Threading.SynchronizationContext.SetSynchronizationContext( null );
				try {
					body();
					return null;
				}
				catch ( Exception e ) {
					return e.ToString();
				}
			}
		}

		/// <summary>
		/// Runs a static test body where the settings point at the stand-ins.
		/// </summary>
		public void Run( CrossAppDomainDelegate body ) {
			string failure = _runner.Run( body );
			if ( failure != null )
				throw new Xunit.Sdk.XunitException( failure );
		}

		public void Start() {
			_server = StartStandIn( "VanServer.exe", _port + " \"" + Extensions + "\" 1 4 5" );
		}

		public void Stop() {
			_server.Kill();
			_server.WaitForExit();
		}

		// The gateway's domain goes with the process: unloading it under Mono can stall the exit.
		public void Dispose() {
			Stop();
			_publisher.Kill();
			_plugins.Kill();
		}
	}
}
