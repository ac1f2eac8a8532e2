using System;
using System.IO;
using System.Linq;
using System.Text;
using CommonCL;
using Ingenico3070CL;
using iPP320CL;
using SpsXmlCL.Client.Response_v1;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The i-3070 driver on the stand-in PIN pad (stubs/IngenicoCPX) and gateway, called as
	/// CreditCardCtrl calls a card device.
	/// </summary>
	[Collection( "UI" )]
	public class PinPadTests
	{
		readonly GatewayFixture _services;

		public PinPadTests( GatewayFixture services ) {
			_services = services;
		}

		const string Debit = "track1=B4506445006931933^DOE/JANE^3012120\ntrack2=4506445006931933=3012120\nkey=F\naccount=A\npin=1234";

		/// <summary>
		/// What the customer does on the pad.
		/// </summary>
		static void Customer( string actions ) {
			string file = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".pad" );
			File.WriteAllText( file, actions );
			Environment.SetEnvironmentVariable( "INGENICO_PAD", file );
		}

		static i3070 Pad() {
			return new i3070 { EventLog = new CommonCL.EventLog( Path.GetTempPath(), false ) };
		}

		/// <summary>
		/// The stand-in pad's MAC: 64-bit FNV-1a over key ":" data.
		/// </summary>
		static string Mac( string key, string data ) {
			ulong hash = 14695981039346656037UL;
			foreach ( byte b in Encoding.ASCII.GetBytes( key + ":" + data ) ) {
				hash ^= b;
				hash *= 1099511628211UL;
			}
			return hash.ToString( "X16" );
		}

		[Fact]
		public void CreditCardSwipeFillsTheCard() {
			_services.Run( () => {
				Customer( "track1=B4111111111111111^DOE/JOHN^3012101\ntrack2=4111111111111111=3012101\nkey=F" );
				i3070 pad = Pad();
				Assert.Equal( 0, pad.BeforeCaptureData( "12.50|1|M1|K1" ) );
				Assert.Equal( 0, pad.CaptureData( "" ) );
				Assert.Equal( new[] { "4111111111111111", "1230", "DOE/JOHN", "%B4111111111111111^DOE/JOHN^3012101?;4111111111111111=3012101?" },
					new[] { pad.CardNumber, pad.ExpirationDate, pad.CardholderName, pad.Data } );
			} );
		}

		[Fact]
		public void DebitCardAddsAccountPinBlockAndMacToTheData() {
			_services.Run( () => {
				Customer( Debit );
				i3070 pad = Pad();
				Assert.Equal( 0, pad.BeforeCaptureData( "12.50|1|M1|K1" ) );
				Assert.Equal( 0, pad.CaptureData( "" ) );
				string[] fields = pad.Data.Split( new[] { "%B4506445006931933^DOE/JANE^3012120?;4506445006931933=3012120?" }, StringSplitOptions.None );
				Assert.Equal( "", fields[0] );
				// ISO 9564 format 0: PIN field 041234FFFFFFFFFF xor 0000 and the 12 digits before the check digit
				string[] debit = fields[1].Split( new[] { fields[1].Substring( 0, 6 ) }, StringSplitOptions.RemoveEmptyEntries );
				Assert.Equal( "041250BAFF96CE6C", debit[0] );
				Assert.Matches( "^[0-9A-F]{16}$", debit[1] );
				Assert.Equal( new[] { "PAD3070001", "C" }, new[] { debit[2], debit[4] } );
			} );
		}

		[Fact]
		public void ResponseWithAWrongMacIsReversedAndAGoodOneShown() {
			_services.Run( () => {
				i3070 pad = null;
				// A new debit capture on the pad, and the host's approval of it.
				Func<string, string, string> approval = ( reference, auxiliaryData ) => {
					Customer( Debit );
					pad = Pad();
					Assert.Equal( 0, pad.BeforeCaptureData( "12.50|27|M1|K1" ) );
					pad.CaptureData( "" );
					return new PaymentResponseType {
						Response = new ResponseType { ResponseCode = "000", ResponseIndicator = "A", ResponseMessage = "APPROVED" },
						TransactionResponse = new TransactionResponseType { VANReference = reference, AuxiliaryData = auxiliaryData } }.ToXml();
				};
				// The host sends new session keys (key index 7) and the MAC of its answer under them.
				string tpk = "0123456789ABCDEF", tak = "FEDCBA9876543210";
				string mac = Mac( tak, "12345678" + "000001" + "000   " + "00000001" + tpk + tak );
				string good = approval( "V1", "MAC " + mac + "#RRN 12345678#TN  00000001#EK  7#TPK " + tpk + "#TAK " + tak );
				string args = good;
				Assert.Equal( 0, pad.AfterCaptureData( ref args ) );
				Assert.Same( good, args );

				args = approval( "V2", "MAC 0000000000000000#RRN 12345678" );
				Assert.Equal( 0, pad.AfterCaptureData( ref args ) );
				ResponseType reversed = PaymentResponseType.FromXml( args ).Response;
				Assert.Equal( new[] { "INVALID HOST MAC", "499   ", "E" }, new[] { reversed.ResponseMessage, reversed.ResponseCode, reversed.ResponseIndicator } );

				// Key index 0 was never issued, so the gateway refuses the reversal: still an error.
				args = approval( "V3", "MAC 0000000000000000#EK  0#TPK " + tpk + "#TAK " + tak );
				Assert.Equal( 0, pad.AfterCaptureData( ref args ) );
				Assert.Equal( "E", PaymentResponseType.FromXml( args ).Response.ResponseIndicator );
			} );
		}

		[Fact]
		public void PadRefusesAZeroAmountAFailedReadACancelAndATimeout() {
			_services.Run( () => {
				i3070 pad = Pad();
				Assert.Equal( 1, pad.BeforeCaptureData( "0.00|1|M1|K1" ) );
				Assert.Equal( "Invalid transaction amount.", pad.Message );

				Customer( "key=F" );
				Assert.Equal( 5, Pad().BeforeCaptureData( "12.50|1|M1|K1" ) );

				Customer( Debit.Replace( "key=F", "key=D" ) );
				pad = Pad();
				Assert.Equal( 1, pad.BeforeCaptureData( "12.50|1|M1|K1" ) );
				Assert.Equal( "User canceled the transaction.", pad.Message );

				Customer( Debit.Replace( "account=A", "" ) );
				pad = Pad();
				Assert.Equal( 2, pad.BeforeCaptureData( "12.50|1|M1|K1" ) );
				Assert.Equal( "PIN pad error 1", pad.Message );
			} );
		}

		[Fact]
		public void Ipp320RefusesAZeroAmountAndAnAnswerItCannotShow() {
			var pad = new iPP320 { EventLog = new CommonCL.EventLog( Path.GetTempPath(), false ) };
			Assert.Equal( 1, pad.BeforeCaptureData( "0.00|1|M1|K1" ) );
			Assert.Equal( "Amount must be greater than 0", pad.Message );
			// No pad is connected, so the answer cannot be shown on it.
			string args = "";
			Assert.Equal( 1, pad.AfterCaptureData( ref args ) );
		}
	}
}
