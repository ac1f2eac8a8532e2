/*
 * Tests of the CommonCL helpers with no windows: check-digit rules, logs, driver loading into a
 * separate application domain, receipt rendering, masking, HTTP, encryption and text utilities.
 * Each test that writes files works in a new temporary folder. TagDictionary and TestDeviceProxy
 * are the types that the loader and device-domain tests find and create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using CommonCL;
using SPS.CardPresent.API;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.Client.Response_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The only IApiDictionary in the test assembly, so the loader pointed at this assembly must
	/// create it.
	/// </summary>
	public class TagDictionary : IApiDictionary
	{
		public string Get( string tagId ) { return "value of " + tagId; }
	}

	/// <summary>
	/// Records the assembly path it is given and the name of the domain it runs in; deriving from
	/// MarshalByRefObject lets the test call it from its own domain.
	/// </summary>
	public class TestDeviceProxy : MarshalByRefObject, IDeviceProxy
	{
		public string Assembly;
		public string Domain;

		public void CreateInstance( string assembly ) {
			Assembly = assembly;
			Domain = AppDomain.CurrentDomain.FriendlyName;
		}
	}

	public class CommonTests
	{
		/// <summary>
		/// Returns a new, empty folder under the temp path, named by a new GUID.
		/// </summary>
		static string TempFolder() {
			string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( folder );
			return folder;
		}

		[Fact]
		public void Mod10ChecksCardNumbers() {
			Assert.True( Mod10.IsValid( "4111111111111111" ) );
			Assert.False( Mod10.IsValid( "4111111111111112" ) );
			// A number with a non-digit or an empty string fails the check as well.
			Assert.False( Mod10.IsValid( "41111111111x1111" ) );
			Assert.False( Mod10.IsValid( "" ) );
		}

		[Fact]
		public void CheckMod10ChecksRoutingNumbers() {
			// A nine-digit routing number; changing its last digit breaks the check, and null or a
			// letter fails it too.
			Assert.True( CheckMod10.IsValid( "011000015" ) );
			Assert.False( CheckMod10.IsValid( "011000016" ) );
			Assert.False( CheckMod10.IsValid( null ) );
			Assert.False( CheckMod10.IsValid( "01100A015" ) );
		}

		[Fact]
		public void EventLogAppendsOnlyWhileWriteIsOn() {
			string folder = TempFolder();
			var log = new CommonCL.EventLog( folder, false );
			log.WriteEntry( "hidden" );
			// Entries are written only while Write is on, so "hidden" must not appear in the log
			// file.
			log.Write = true;
			log.WriteEntry( "shown" );
			string[] lines = File.ReadAllLines( Path.Combine( folder, "CytaNix.log" ) );
			Assert.Single( lines );
			// A line ends with "] - " and the message.
			Assert.EndsWith( "] - shown", lines[0] );
		}

		[Fact]
		public void InstallLogWriterLogsAFolderTreeAsCsvLines() {
			string folder = TempFolder();
			Directory.CreateDirectory( Path.Combine( folder, "sub" ) );
			File.WriteAllText( Path.Combine( folder, "sub", "a.dll" ), "abc" );
			string log = Path.Combine( TempFolder(), "log", "install.log" );
			var writer = new InstallLogWriter( log );
			// The log's folder does not yet exist; writing creates it.
			Assert.False( writer.Exists() );
			writer.LogDirectoryContents( folder );
			writer.RemoveFile( "old.dll" );
			string[] lines = File.ReadAllLines( log );
			Assert.Equal( 4, lines.Length );
			// The third line ends with the three-byte length of a.dll, and a removal is logged as
			// a "Removed" line naming the file.
			Assert.EndsWith( ",3", lines[2] );
			Assert.EndsWith( ",Removed,old.dll", lines[3] );
		}

		[Fact]
		public void DeviceLoaderCreatesTheFirstMatchingClassOrDefault() {
			string tests = typeof( CommonTests ).Assembly.Location;
			Assert.IsType<TagDictionary>( new DeviceLoader<IApiDictionary>( tests ).CreateObject() );
			// An assembly with no class implementing the interface gives null.
			Assert.Null( new DeviceLoader<IApiDictionary>( typeof( PersonType ).Assembly.Location ).CreateObject() );
		}

		[Fact]
		public void DeviceDomainLoadsTheDriverProxyInItsOwnDomain() {
			var domain = new DeviceDomain<TestDeviceProxy>();
			domain.Create( "/drivers/reader.dll" );
			var proxy = (TestDeviceProxy)domain.Object;
			Assert.Equal( "/drivers/reader.dll", proxy.Assembly );
			// The domain is named after the proxy type's full name, and CreateInstance runs inside
			// it.
			Assert.Equal( typeof( TestDeviceProxy ).FullName, proxy.Domain );
			domain.Unload();
			// Unloading the domain clears Object.
			Assert.Null( domain.Object );
		}

		[Fact]
		public void ReceiptGeneratorRendersTheReceiptThroughXslt() {
			string folder = TempFolder();
			string xslt = Path.Combine( folder, "receipt.xslt" );
			// The stylesheet prints "Receipt: " and the name of the root element, so the output
			// shows how the receipt is serialized.
			File.WriteAllText( xslt, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
				+ "<xsl:output method='text'/><xsl:template match='/'>Receipt: <xsl:value-of select='name(/*)'/></xsl:template></xsl:stylesheet>" );
			string output = Path.Combine( folder, "out", "receipt.txt" );
			new ReceiptGenerator { Receipt = new ReceiptType() }.WriteFile( xslt, output );
			Assert.Equal( "Receipt: ReceiptType", File.ReadAllText( output ) );
			// The output folder is created, and no receipt XML is left beside the output.
			Assert.False( File.Exists( Path.Combine( folder, "out", "receipt.xml" ) ) );
		}

		[Fact]
		public void EmvReceiptHelpersBuildTheQueryAndMaskNumbers() {
			Assert.Equal( "XXXXXXXXXXXX1111", EMVReceipt.Mask( "4111111111111111" ) );
			// A description keeps the first six and last four digits of a 16-digit number; a
			// six-digit number keeps only its last four, "XX3456".
			Assert.Equal( "411111XXXXXX1111", EMVReceipt.CardPaymentDescription( "4111111111111111" ) );
			Assert.Equal( "XX3456", EMVReceipt.CardPaymentDescription( "123456" ) );
		}

		[Fact]
		public void HttpPostsToAServerAndReadsItsAnswer() {
			var listener = new HttpListener();
			// A random port from 20000 to 39999 makes a clash with another listener unlikely.
			int port = new Random().Next( 20000, 40000 );
			listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
			listener.Start();
			// Answers exactly three requests, one for each call below, echoing the content type
			// and body as "type|body".
			var server = new Thread( () => {
				for ( int i = 0; i < 3; i++ ) {
					var context = listener.GetContext();
					string body = new StreamReader( context.Request.InputStream ).ReadToEnd();
					byte[] answer = System.Text.Encoding.ASCII.GetBytes( context.Request.ContentType + "|" + body );
					context.Response.OutputStream.Write( answer, 0, answer.Length );
					context.Response.Close();
				}
			} );
			server.Start();
			try {
				string url = "http://127.0.0.1:" + port + "/echo";
				Assert.Equal( "text/xml|<a/>", Http.Post( url, "<a/>", "text/xml", 5000 ) );
				// PostEx sends a form-urlencoded body by default, and UrlEncode turns the space in
				// "b c" into '+'.
				var response = Http.PostEx( url, "a=" + Http.UrlEncode( "b c" ), 5000 );
				Assert.Equal( 200, response.StatusCode );
				Assert.Equal( "application/x-www-form-urlencoded|a=b+c", response.Response );
				// The listener answers chunked, with no length.
				var http = new Http { URL = url, Method = "POST", RequestMessageBody = "<b/>", RequestContentType = "text/xml" };
				Assert.Equal( 200, http.Send() );
				Assert.Equal( "text/xml|<b/>", http.ResponseMessageBody );
			}
			finally {
				// Waits at most 5 s for the server thread before stopping the listener, so a
				// failed call cannot hang the test.
				server.Join( 5000 );
				listener.Stop();
			}
		}

		[Fact]
		public void CryptoRoundTripsAndRefusesEmptyInput() {
			Assert.Equal( "secret", Crypto.Decrypt( Crypto.Encrypt( "secret", "0123456789abcdef" ), "0123456789abcdef" ) );
#pragma warning disable 618
			// Warning 618 marks a call to an obsolete member; the older overload must still
			// round-trip its own output.
			Assert.Equal( "old", Crypto.Decrypt( 0, "pw", 2, Crypto.Encrypt( 0, "pw", 2, "old" ) ) );
#pragma warning restore 618
			// An empty plain text is refused with ArgumentNullException.
			Assert.Throws<ArgumentNullException>( () => Crypto.Encrypt( "", "0123456789abcdef" ) );
			// Pins the base64 digest of "test", so a change in the hash or its encoding fails the
			// test.
			Assert.Equal( "qUqP5cyxm6YcTAhz05Hph5gvu9M=", Hash.Compute( "test" ) );
		}

		[Fact]
		public void HelpersFilterCopyAndSplit() {
			// AlphaNumeric drops '-' and ' ' to give "ab1c", and the length limit 3 cuts it to
			// "ab1".
			Assert.Equal( "ab1", Utils.FilterString( "a-b 1c", Utils.enStringFilteringMode.AlphaNumeric, 3 ) );
			Assert.True( Directory.Exists( Utils.UserDataDirectory ) );

			string source = TempFolder(), target = Path.Combine( TempFolder(), "copy" );
			Directory.CreateDirectory( Path.Combine( source, "sub" ) );
			File.WriteAllText( Path.Combine( source, "sub", "f.txt" ), "x" );
			DirectoryUtilities.Copy( source, target, true );
			Assert.Equal( "x", File.ReadAllText( Path.Combine( target, "sub", "f.txt" ) ) );

			// Entries start at '#': "MAC 12AB" gives token "MAC " and data "12AB", "RRN 7" gives
			// "RRN " and "7", and "TN", with nothing after it, gives no entry.
			var data = GatewayAuxiliaryData.FromString( "#MAC 12AB#RRN 7#TN" );
			Assert.Equal( new[] { "MAC ", "RRN " }, data.Select( d => d.Token ) );
			Assert.Equal( new[] { "12AB", "7" }, data.Select( d => d.Data ) );

			Assert.Equal( "USER CANCELED", ModuleResult.ToString( ModuleResult.MODULE_RESULTS.UserCancel ) );
			// A result with no text maps to an empty string.
			Assert.Equal( "", ModuleResult.ToString( ModuleResult.MODULE_RESULTS.ModuleConfigurationNotFound ) );
		}

		[Fact]
		public void GlobalPolicyConfigIsReadFromItsFileEachTime() {
			string file = DirectoryUtilities.SEDGPConfigFilePath;
			Directory.CreateDirectory( DirectoryUtilities.SEDGPConfigFileDir );
			// Starts with no file, so the setting must read as null.
			File.Delete( file );
			try {
				Assert.Null( GlobalVariables.SEDGlobalPolicyConfig );
				// The file is written after the first read, and the new values must still appear,
				// so the setting is not kept from that earlier read.
				File.WriteAllText( file, Serializer<SEDGPSettings>.ToString( new SEDGPSettings { UpdateToken = "t1", DisableAutoUpdate = true } ) );
				Assert.Equal( "t1", GlobalVariables.SEDGlobalPolicyConfig.UpdateToken );
				Assert.True( GlobalVariables.SEDGlobalPolicyConfig.DisableAutoUpdate );
			}
			finally {
				// Deleted again so other tests see no policy file.
				File.Delete( file );
			}
		}

		[Fact]
		public void OriginatorSubscribersGetEveryAssignment() {
			var seen = new List<List<VirtualCheckPaymentType.OriginatorType>>();
			VirtualCheckPaymentType.OriginatorsUpdatedEventHandler handler = list => seen.Add( list );
			GlobalVariables.OriginatorsUpdatedEvent += handler;
			var originators = new List<VirtualCheckPaymentType.OriginatorType>();
			GlobalVariables.Originators = originators;
			// Assigning null raises the event too, so the handler sees both the list and null, in
			// order.
			GlobalVariables.Originators = null;
			GlobalVariables.OriginatorsUpdatedEvent -= handler;
			Assert.Equal( new[] { originators, null }, seen );
		}
	}
}
