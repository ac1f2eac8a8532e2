using System;
using CommonCL;

namespace Example
{
	static partial class Program
	{
		// CommonCL: encrypt and decrypt a text, check a card number's Luhn digit.
		static int CommonVerb( string[] args ) {
			if ( args.Length < 3 ) {
				Console.WriteLine( "usage: Example common <text> <card number>" );
				return 2;
			}
			const string key = "example-key-16ch";
			string encrypted = Crypto.Encrypt( args[1], key );
			Console.WriteLine( "encrypted: " + encrypted );
			Console.WriteLine( "decrypted: " + Crypto.Decrypt( encrypted, key ) );
			Console.WriteLine( "Mod10.IsValid(" + args[2] + "): " + Mod10.IsValid( args[2] ) );
			return 0;
		}
	}
}
