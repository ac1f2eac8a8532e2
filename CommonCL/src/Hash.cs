/*
 * Returns the Base64 SHA-1 digest of the UTF-8 text, always 28 characters for its 20 bytes.
 */
using System;
using System.Text;

using System.Security.Cryptography;

namespace CommonCL
{
    public class Hash
    {
        public static string Compute(string s)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(sha1.ComputeHash(data));
        }
    }
}
