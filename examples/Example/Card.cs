/*
 * Implements the card verb. It builds the billing and payment steps as the billing verb does. It
 * also builds a CreditCardPaymentType that shares the payment step's TransactionBase and uses
 * fixed merchant values, and it can be given a stored card number and expiry in advance. A card
 * entry control, with its device loaded from the named DLL, is added into the payment step. After
 * OK, the card number and any external device data are masked, and then the request is printed as
 * XML.
 */
using System;
using CommonCL;
using CommonCtrl;
using CreditCardCtrlCL;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.VAN.VanRequest_v1;

namespace Example
{
	static partial class Program
	{
		// CreditCardCtrlCL: the payment information step holding the card entry control, beside
		// the billing step; the card reader comes from the DLL named on the command line.
		static int CardVerb( string[] args ) {
			// Nine values are needed: the verb, the DLL, six billing values and the total.
			if ( args.Length < 9 ) {
				Console.WriteLine( "usage: Example card <reader dll> <first> <last> <address> <city> <state> <zip> <total> [<stored card number> <MMYY>] [--ok]" );
				return 2;
			}
			BillingInformationCtrl billing = BillingStep( new PersonType {
				Name = new NameType { FirstName = args[2], LastName = args[3] },
				Address = new AddressType { AddressLine1 = args[4], City = args[5], State = args[6], ZipCode = args[7], Country = "US" } } );
			SinglePaymentCtrl payment = PaymentStep( args[8] );
			// TransactionBase is the same object the payment step holds, so a change made through
			// either one shows in both.
			var request = new CreditCardPaymentType { TransactionBase = payment.TransactionBase, Merchant = new MerchantType { MerchantID = "Example", MerchantKey = "Example" } };
			// The stored card is taken only when both args[9] and args[10] exist and args[9] is
			// not --ok. For example, "... 12.50 --ok" has 10 arguments and is skipped, while "...
			// 12.50 <number> <MMYY>" has 11 and is used.
			if ( args.Length > 10 && args[9] != "--ok" ) {
				request.CardNumber = args[9];
				request.CardExpirationDate = args[10];
			}
			var card = new CreditCardCtrl {
				CreditCardDevice = new DeviceLoader().CreateObject( System.IO.Path.GetFullPath( args[1] ) ), AutoStartSwipe = true,
				EventLog = new CommonCL.EventLog( AppDomain.CurrentDomain.BaseDirectory, false ),
				TotalAmountControl = payment, BillingInformation = billing, CreditCardPayment = request,
				UI = new SinglePaymentUIType { TransactionBase = new UITransactionBaseType { CustomerNumber = Shown() }, CanEditAccount = true } };
			payment.AddPaymentControl( card );

			if ( !ShowStep( Beside( payment, billing ), () => payment.IsValid() & billing.IsValid(), args ) ) {
				return 1;
			}
			// The request is read back from the card control rather than reused, and masking is
			// applied to whatever object the control returns.
			request = card.CreditCardPayment;
			request.CardNumber = EMVReceipt.Mask( request.CardNumber );
			if ( request.ExternalDevice != null ) {
				request.ExternalDevice.Data = EMVReceipt.Mask( request.ExternalDevice.Data );
			}
			Console.WriteLine( Serializer<CreditCardPaymentType>.ToString( request, true ) );
			return 0;
		}
	}
}
