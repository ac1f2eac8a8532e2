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
	/// Starts the payment-gateway stand-in (stubs/VanServer) on a free loopback port and points
	/// the VanUrl setting at it.
	/// </summary>
	public class GatewayFixture : IDisposable
	{
		public readonly string Extensions = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		Process _server;
		int _port;
		AppDomain _domain;
		Runner _runner;

		public GatewayFixture() {
			Directory.CreateDirectory( Extensions );
			var probe = new TcpListener( IPAddress.Loopback, 0 );
			probe.Start();
			_port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
			probe.Stop();
			Start();

			// Mono reads a domain's settings once, at their first use: the gateway's callers run in
			// a domain of their own, whose settings point at the stand-in.
			string config = Path.Combine( Extensions, "Tests.config" );
			new XDocument( new XElement( "configuration", new XElement( "appSettings", new XElement( "add",
				new XAttribute( "key", "VanUrl" ), new XAttribute( "value", "http://127.0.0.1:" + _port + "/" ) ) ) ) ).Save( config );
			_domain = AppDomain.CreateDomain( "Gateway", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config } );
			_domain.SetData( "Extensions", Extensions );
			_runner = (Runner)_domain.CreateInstanceAndUnwrap( typeof( Runner ).Assembly.FullName, typeof( Runner ).FullName );
		}

		class Runner : MarshalByRefObject
		{
			public string Run( CrossAppDomainDelegate body ) {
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
		/// Runs a static test body where the VanUrl setting points at the stand-in.
		/// </summary>
		public void Run( CrossAppDomainDelegate body ) {
			string failure = _runner.Run( body );
			if ( failure != null )
				throw new Xunit.Sdk.XunitException( failure );
		}

		public void Start() {
			string exe = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "VanServer.exe" );
			_server = Process.Start( new ProcessStartInfo( "mono", "\"" + exe + "\" " + _port + " \"" + Extensions + "\"" ) {
				UseShellExecute = false, RedirectStandardOutput = true } );
			_server.StandardOutput.ReadLine();
		}

		public void Stop() {
			_server.Kill();
			_server.WaitForExit();
		}

		// The gateway's domain goes with the process: unloading it under Mono can stall the exit.
		public void Dispose() {
			Stop();
		}
	}

	[CollectionDefinition( "Gateway" )]
	public class GatewayCollection : ICollectionFixture<GatewayFixture>
	{
	}
}
