/*
 * Builds a check entry control whose scanner is loaded from the DLL named in args[1], then shows
 * it through ShowStep. On success it passes the account number and any external device data
 * through EMVReceipt.Mask and prints the payment as XML. It returns 2 for bad usage, 1 when
 * ShowStep returns false, and 0 on success.
 */
using System;
using CommonCL;
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using VirtualCheckCtrlCL;

namespace Example
{
	static partial class Program
	{
		// VirtualCheckCtrlCL: the check entry control with the scanner from the DLL named on the
		// command line, which scans once the control is shown.
		static int CheckVerb( string[] args ) {
			if ( args.Length < 2 ) {
				Console.WriteLine( "usage: Example check <scanner dll> [--ok]" );
				return 2;
			}
			// GetFullPath resolves a relative DLL path against the current directory before
			// DeviceLoader loads it.
			var check = new VirtualCheckCtrl {
				Check21 = true, AutoStartScan = true,
				VirtualCheckDevice = new DeviceLoader().CreateObject( System.IO.Path.GetFullPath( args[1] ) ),
				UI = new SinglePaymentUIType { CanEditAccount = true },
				VirtualCheckPayment = new VirtualCheckPaymentType { AccountType = "DDA", TransactionBase = new TransactionBaseType() } };
			if ( !ShowStep( check, check.IsValid, args ) ) {
				return 1;
			}
			VirtualCheckPaymentType payment = check.VirtualCheckPayment;
			payment.AccountNumber = EMVReceipt.Mask( payment.AccountNumber );
			// ExternalDevice may be null, so its Data is masked only when it is present.
			if ( payment.ExternalDevice != null ) {
				payment.ExternalDevice.Data = EMVReceipt.Mask( payment.ExternalDevice.Data );
			}
			Console.WriteLine( Serializer<VirtualCheckPaymentType>.ToString( payment, true ) );
			return 0;
		}
	}
}
