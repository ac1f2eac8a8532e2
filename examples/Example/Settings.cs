/*
 * Implements the settings verb. It loads Settings.xml from the user data directory, or creates
 * defaults, and publishes the settings through GlobalVariables. It then runs a RegisterWorker for
 * the module and blocks until the worker answers, or for at most 30 s. An answer stores the token,
 * the features and the registration event as RegisterCtrl does. Afterwards frmSettings opens with
 * those features, and with --ok its btnOk is pressed three seconds after it appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using PublisherCL;
using SettingsCtrlCL;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;

namespace Example
{
	static partial class Program
	{
		// SettingsCtrlCL: what the console does before its settings dialog (load or create the
		// settings, register with the gateway in the background and wait for its answer, 30 s at
		// the most), then the dialog.
		static int SettingsVerb( string[] args ) {
			string file = Path.Combine( Utils.UserDataDirectory, "Settings.xml" );
			// An existing file is deserialised. Otherwise the defaults are built in memory, and
			// this method never writes them to disk.
			Settings settings = File.Exists( file ) ? Serializer<Settings>.FromString( File.ReadAllText( file ) )
				: new Settings { ApplicationPath = AppDomain.CurrentDomain.BaseDirectory, ModuleID = "EXAMPLE" };
			var log = new CommonCL.EventLog( AppDomain.CurrentDomain.BaseDirectory, settings.Trace );
			GlobalVariables._settings = settings;

			var module = new CytaNixModuleType { ModuleID = settings.ModuleID, ApplicationName = GlobalVariables.APPLICATION_NAME, ApplicationKey = GlobalVariables.APPLICATION_KEY };
			var registration = new RegisterWorker( new VanRequest_v1 { CytaNixModule = module } ) { EventLog = log };
			var answered = new System.Threading.ManualResetEvent( false );
			registration.RunWorkerCompleted += ( s, e ) => {
				VanResponse_v1 response = registration.Result;
				// Any non-null answer is accepted here, even one with an empty token, which
				// RegisterCtrl treats as failure.
				if ( response != null ) {
					settings.AccessToken = response.AccessToken;
					GlobalVariables._moduleFeatures = response.ModuleFeatures;
					GlobalVariables._evtRegistered.Set();
				}
				Console.WriteLine( "registration: " + ( response != null ? "done" : "failed" ) );
				answered.Set();
			};
			registration.RunWorkerAsync();
			// The result of the wait is ignored. After 30000 ms the dialog opens anyway, with
			// whatever features GlobalVariables holds by then.
			answered.WaitOne( 30000 );

			var dialog = new frmSettings { Settings = settings, Log = log, Publishing = new CytaNixPublisher(), CytaNixModule = module,
				ModuleFeatures = GlobalVariables._moduleFeatures ?? new CytaNixModuleFeeatureType[0] };
			// As in ShowStep, --ok counts only past index 0.
			if ( Array.IndexOf( args, "--ok" ) > 0 ) {
				var timer = new Timer { Interval = 3000 };
				// Find searches nested controls too, and Single throws unless exactly one control
				// is named btnOk.
				timer.Tick += ( s, e ) => { timer.Stop(); ( (Button)dialog.Controls.Find( "btnOk", true ).Single() ).PerformClick(); };
				dialog.Shown += ( s, e ) => timer.Start();
			}
			if ( dialog.ShowDialog() != DialogResult.OK ) {
				return 1;
			}
			// The path printed is the one the settings were loaded from; this method itself writes
			// nothing to it.
			Console.WriteLine( "settings saved to " + file );
			Console.WriteLine( "restart asked for: " + dialog.Restart );
			return 0;
		}
	}
}
