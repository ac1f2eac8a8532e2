/*
 * Tests the gateway calls against the gateway fixture through the workers and helpers that make
 * them. These cover module registration, the ISO country data set, the application profile cache
 * with its file round trip, and the manifest and file download of a data extension. The last test
 * stops the gateway to check that workers return null instead of throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using CommonCL;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each call of CommonCL.Van, through its callers, against the gateway stand-in.
	/// </summary>
	[Collection( "UI" )]
	public class VanTests
	{
		readonly GatewayFixture _gateway;

		public VanTests( GatewayFixture gateway ) {
			_gateway = gateway;
		}

		/// <summary>
		/// Data slot naming a folder the fixture serves extension files from; tests write into it
		/// directly.
		/// </summary>
		static string Extensions {
			get { return (string)AppDomain.CurrentDomain.GetData( "Extensions" ); }
		}

		/// <summary>
		/// Registers MOD1 with the given application key. Work runs synchronously, so Result is
		/// ready on return.
		/// </summary>
		static VanResponse_v1 Register( string applicationKey ) {
			var module = new CytaNixModuleType { ModuleID = "MOD1", ApplicationName = GlobalVariables.APPLICATION_NAME, ApplicationKey = applicationKey };
			var worker = new RegisterWorker( new VanRequest_v1 { CytaNixModule = module } ) { EventLog = new CommonCL.EventLog( Path.GetTempPath(), false ) };
			worker.Work();
			return worker.Result;
		}

		/// <summary>
		/// Waits up to 20 seconds for the background worker to finish, then returns its Result.
		/// </summary>
		static DataSet LoadIsoCountries() {
			var worker = new IsoCountryWorker();
			var done = new ManualResetEvent( false );
			worker.RunWorkerCompleted += ( s, e ) => done.Set();
			worker.RunWorkerAsync();
			Assert.True( done.WaitOne( 20000 ) );
			return worker.Result;
		}

		[Fact]
		public void IsoCountryWorkerLoadsCountriesAndSubdivisions() {
			_gateway.Run( () => {
				DataSet countries = LoadIsoCountries();
				Assert.Contains( countries.Tables["Country"].Rows.Cast<DataRow>(), r => (string)r["code"] == "CA" && (string)r["fr-CA"] == "Canada" );
				Assert.Contains( countries.Tables["Subdivision"].Rows.Cast<DataRow>(), r => (string)r["code"] == "US-NY" );
			} );
		}

		[Fact]
		public void ApplicationProfilesComeFromTheGatewayThenTheCache() {
			_gateway.Run( () => {
				string id = Guid.NewGuid().ToString();
				GlobalVariables._settings = new Settings { FenrerixLogoCached = true };
				// An unknown id gives null. After Register with that id as the application key,
				// the gateway has a profile for it, and a second GetItem returns the same cached
				// object.
				Assert.Null( ApplicationProfileCacheItem.GetItem( id ) );
				Register( id );
				var profile = ApplicationProfileCacheItem.GetItem( id );
				Assert.Equal( id, profile.Application.ApplicationID );
				Assert.Same( profile, ApplicationProfileCacheItem.GetItem( id ) );

				// The cache file brings back a profile that the gateway does not know.
				string file = Path.Combine( Extensions, "profiles.xml" ), unknown = Guid.NewGuid().ToString();
				ApplicationProfileCacheItem.WriteToFile( file );
				// Replacing the id in the file and reading it back adds an entry under an id the
				// gateway never saw.
				File.WriteAllText( file, File.ReadAllText( file ).Replace( id, unknown ) );
				ApplicationProfileCacheItem.ReadFromFile( file );
				Assert.Equal( unknown, ApplicationProfileCacheItem.GetItem( unknown ).Application.ApplicationID );
			} );
		}

		[Fact]
		public void DataExtensionManifestListsFilesThatDownload() {
			_gateway.Run( () => {
				string folder = Path.Combine( Extensions, "ext1", "bin" );
				Directory.CreateDirectory( folder );
				File.WriteAllBytes( Path.Combine( folder, "plugin.dll" ), new byte[] { 1, 2, 3 } );
				DataSet manifest = Van.GetDataExtensionManifest( "ext1" );
				// Manifest paths are relative to the extension folder and use backslashes on every
				// platform.
				Assert.Equal( "bin\\plugin.dll", manifest.Tables[0].Rows[0]["Path"] );
				string target = Path.Combine( Extensions, "plugin" );
				Van.GetDataExtensionFile( "ext1", "bin\\plugin.dll", target );
				Assert.Equal( new byte[] { 1, 2, 3 }, File.ReadAllBytes( target ) );
				Assert.ThrowsAny<Exception>( () => Van.GetDataExtensionManifest( "missing" ) );
			} );
		}

		[Fact]
		public void WorkersGiveNullWhileTheGatewayIsDown() {
			// The gateway is restarted in finally so the other tests in the collection find it
			// running.
			_gateway.Stop();
			try {
				_gateway.Run( () => {
					Assert.Null( Register( GlobalVariables.APPLICATION_KEY ) );
					Assert.Null( LoadIsoCountries() );
				} );
			}
			finally {
				_gateway.Start();
			}
		}
	}
}
