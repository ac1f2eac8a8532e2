/*
 * Main picks a verb from the first argument and returns its exit code: 0 when done, 1 when the
 * dialog is not confirmed, 2 for usage errors. A missing or unknown verb prints the usage line.
 * The wcfhost verb opens a one-method WCF service through WcfHost and closes it at once.
 */
using System;
using System.ServiceModel;
using RemoteObjectCL;

namespace Example
{
	// One short example a library: the first argument picks the verb.
	static partial class Program
	{
		/// <summary>
		/// The Windows Forms dialogs that the verbs open need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static int Main( string[] args ) {
			// Running with no arguments gives an empty verb, which falls to the usage line.
			string verb = args.Length > 0 ? args[0] : "";
			switch ( verb ) {
				case "wcfhost":
					return WcfHostVerb();
				case "common":
					return CommonVerb( args );
				case "billing":
					return BillingVerb( args );
				case "card":
					return CardVerb( args );
				case "check":
					return CheckVerb( args );
				case "settings":
					return SettingsVerb( args );
				default:
					Console.WriteLine( "usage: Example wcfhost | common | billing | card | check | settings" );
					return 2;
			}
		}

		[ServiceContract]
		public interface IHello
		{
			[OperationContract]
			string Hello( string name );
		}

		/// <summary>
		/// One service object serves every call, and WCF requires this mode for a host built around
		/// an existing instance.
		/// </summary>
		[ServiceBehavior( InstanceContextMode = InstanceContextMode.Single )]
		public class Hello : IHello
		{
			/// <summary>
			/// Implemented explicitly, so Hello can be called only through IHello.
			/// </summary>
			string IHello.Hello( string name ) { return "Hello " + name; }
		}

		// RemoteObjectCL: host a service on a named pipe, then stop it.
		static int WcfHostVerb() {
			var host = new WcfHost<Hello, IHello>( new Hello(), "localhost", "Example", "Hello" );
			host.Start();
			Console.WriteLine( "WcfHost opened net.pipe://localhost/Example/Hello" );
			// The host is stopped right after starting, with no call made in between.
			host.Stop();
			Console.WriteLine( "WcfHost stopped" );
			return 0;
		}
	}
}
