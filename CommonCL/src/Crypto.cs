/*
 * Offers two separate string encryption schemes, both producing Base64 text. The obsolete pair
 * derives a 24-byte TripleDES key by repeatedly hashing a password with SHA-1 and encrypts in ECB
 * mode with PKCS7 padding, so the same input always gives the same output. The newer pair uses the
 * UTF-8 bytes of the key directly with Rijndael and a fresh random IV per call. It prepends that
 * IV to the ciphertext so Decrypt(string, string) can recover it. Output of one pair cannot be
 * read by the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Security.Cryptography;

namespace CommonCL 
{
    public class Crypto
    {
        /// <summary>
        /// Encrypts an arbitrary amount of 8 bit characters (a string is fine) given a password
        /// </summary>
        /// <param name="algorithm">Pass a 0 for now</param>
        /// <param name="sPassword">Password, the string can be any length but internally it will be hashed nHashIteration number of times
        /// to generate the key.</param>
        /// <param name="nHashIteration">Number of times the password is hashed to generate the key. Minimum is 2</param>
        /// <param name="sData">The data the encrypt. Any length, any 8 bit characters (eg, 0xF2) is ok</param>
        /// <returns>An encrypted version of sData that can be decrypted by passing the encrypted data to Decrypt()</returns>
        [Obsolete("Encrypt (int, string, int, string) is deprecated, please use Encrypt (string, string).\r\nNOTE: Encrypt (string, string) is not compatible with Encrypt (int, string, int, string), it uses a different encryption method.")]
        public static string Encrypt(int algorithm, string sPassword, int nHashIteration, string sData)
        {
            byte [] data     = System.Text.Encoding.UTF8.GetBytes(sData);
            byte [] password = System.Text.Encoding.UTF8.GetBytes(sPassword);

            System.Security.Cryptography.SHA1 sha1;
            sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            // Fewer than two iterations is raised to two, so 0, 1 and 2 all yield the same key;
            // Decrypt must clamp the same way to match.
            if (nHashIteration < 2) { nHashIteration = 2; }
            for (int i = 0; i < nHashIteration; i++ ) { password = sha1.ComputeHash(password); }

            byte [] key;
            key = new byte[24];
            // A SHA-1 digest is 20 bytes and TripleDES takes 24, so the first 4 digest bytes are
            // appended again: key = d0..d19 followed by d0..d3.
            password.Take(20).ToArray().CopyTo(key, 0);
            password.Take(4).ToArray().CopyTo(key, 20);

            TripleDESCryptoServiceProvider triple;
            triple = new TripleDESCryptoServiceProvider();
            triple.Key  = key.Take(24).ToArray();
            // ECB uses no IV, which is why only the password and iteration count need to match in
            // Decrypt.
            triple.Mode = CipherMode.ECB;
            triple.Padding = PaddingMode.PKCS7;
            byte [] transformedData = triple.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            // Clear releases the key material held by the provider once the single-block transform
            // is done.
            triple.Clear();

            return Convert.ToBase64String(transformedData);
        }

        /// <summary>
        /// Decrypts data previously returned from Encrypt
        /// </summary>
        /// <param name="algorithm">Pass the same algorithm number passed to Encrypt, got it from the calling application (eg, MobilePayment will have this constant saved somewhere)</param>
        /// <param name="sPassword">Pass the same password used to encrypt the data</param>
        /// <param name="nHashIteration">Pass the same password hash iteration used to encrypt the data</param>
        /// <param name="sData">The data to decrypt, a data as returned from Encrypt()</param>
        /// <returns>The original data that was encrypted</returns>
        [Obsolete("Decrypt (int, string, int, string) is deprecated, for new development please use Decrypt (string, string).\r\nNOTE: Decrypt (string, string) is not compatible with Decrypt (int, string, int, string), it uses a different decryption method.")]
        public static string Decrypt(int algorithm, string sPassword, int nHashIteration, string sData)
        {
            // Throws FormatException if sData is not valid Base64; a wrong password or iteration
            // count usually fails the padding check with a CryptographicException in
            // TransformFinalBlock.
            byte[] cipherData = Convert.FromBase64String(sData);
            byte[] password   = System.Text.Encoding.UTF8.GetBytes(sPassword);

            System.Security.Cryptography.SHA1 sha1;
            sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            if (nHashIteration < 2) { nHashIteration = 2; }
            // Must mirror Encrypt exactly: the same clamp, the same number of rounds and the same
            // 20+4 byte key layout, or a different key results.
            for (int i = 0; i < nHashIteration; i++ ) { password = sha1.ComputeHash(password); }

            byte[] key;
            key = new byte[24];
            password.Take(20).ToArray().CopyTo(key, 0);
            password.Take( 4).ToArray().CopyTo(key, 20);

            TripleDESCryptoServiceProvider triple;
            triple = new TripleDESCryptoServiceProvider();
            triple.Key      = key.Take(24).ToArray();
            triple.Mode     = CipherMode.ECB;
            triple.Padding  = PaddingMode.PKCS7;
            byte [] transformedData = triple.CreateDecryptor().TransformFinalBlock(cipherData, 0, cipherData.Length);
            triple.Clear();

            return Encoding.UTF8.GetString(transformedData);
        }


        public static string Encrypt(string sPlainText, string sKey)
        {
            if (string.IsNullOrEmpty(sPlainText))
            {
                throw new ArgumentNullException("Plain text is not provided");
            }

            if (string.IsNullOrEmpty(sKey))
            {
                throw new ArgumentNullException("Key is not provided");
            }

            //Convert key to bytes.
            byte[] key = Encoding.UTF8.GetBytes(sKey);
            byte[] encryptedBytes;
            byte[] iv;

            // The UTF-8 byte count of sKey must be a valid Rijndael key size of 16, 24 or 32
            // bytes, or assigning Key throws. Multibyte characters count more than once, so
            // character count alone does not decide it.
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                //Set the rijndaelManager data; if no Key and IV are provided a new pair are generated (changes at runtime) therefore its imporatant
                //the same Key and IV pair are provided to the sister method
                rijndaelManaged.Key = key;
                // A new random IV on each call means encrypting the same text twice gives
                // different output; the IV is kept so it can be stored ahead of the ciphertext.
                rijndaelManaged.GenerateIV();
                iv = rijndaelManaged.IV;

                //Create a rijndaelManaged encryptoe
                ICryptoTransform transform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                //Using a in-memory stream transform the bytes to encrypted data.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    //Create a stream to transform byte data to array data via a memoryStream
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                    {
                        //Write all the data to the stream (still as bytes)
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            // The StreamWriter must be disposed before the MemoryStream is read:
                            // disposing it flushes and closes the CryptoStream, which writes the
                            // final padded block. It writes UTF-8, matching the StreamReader in
                            // Decrypt.
                            streamWriter.Write(sPlainText);
                        }

                        //Convert the memorystream to bytes.
                        encryptedBytes = memoryStream.ToArray();
                    }
                }
            }

            //Write the iv to the start of the array see @MethodFooter for explanation.
            byte[] combinedIvCt = new byte[iv.Length + encryptedBytes.Length];
            // Layout is [16-byte IV][ciphertext]. A 5-character ASCII text pads to one 16-byte
            // block, giving 32 bytes and 44 Base64 characters.
            Buffer.BlockCopy(iv, 0, combinedIvCt, 0, iv.Length);
            Buffer.BlockCopy(encryptedBytes, 0, combinedIvCt, iv.Length, combinedIvCt.Length - iv.Length);
            return Convert.ToBase64String(combinedIvCt);
        }

        public static string Decrypt(string sCipherText, string sKey)
        {
            if (string.IsNullOrEmpty(sCipherText))
            {
                throw new ArgumentNullException("Cipher text is not provided");
            }

            if (string.IsNullOrEmpty(sKey))
            {
                throw new ArgumentNullException("Key is not provided");
            }

            //Convert cipherText to bytes, in a well-formed object
            byte[] cipherTextBytesORIG = Convert.FromBase64String(sCipherText);
            //Convert key to bytes.
            byte[] key = Encoding.UTF8.GetBytes(sKey);
            string plainTextStr = null;

            //Retrieve the iv from the start of the array; the iv is always 16 bytes. - MethodFooter
            byte[] iv = new byte[16];
            // Input shorter than 16 bytes gives a negative length here, and the allocation throws.
            // The 16 must equal the IV size Encrypt writes, which is the provider's default
            // 128-bit block.
            byte[] cipherTextBytes = new byte[cipherTextBytesORIG.Length - iv.Length];
            Buffer.BlockCopy(cipherTextBytesORIG, 0, iv, 0, iv.Length);
            Buffer.BlockCopy(cipherTextBytesORIG, iv.Length, cipherTextBytes, 0, cipherTextBytes.Length);

            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                //Set the rijndaelManager data; as the array is well formed it holds the same iv that was used to encrypt the data.
                rijndaelManaged.Key = key;
                // Only the same key string passed to Encrypt(string, string) works here; a wrong
                // key usually fails the padding check with a CryptographicException while reading.
                rijndaelManaged.IV = iv;

                //Make a decryptor and transform the byte array to a memory array.
                ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);
                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    //Stream the byte array, using the encrytpor, through the memory array.
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        //Converts the array of bytes back to a string.
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            // ReadToEnd pulls every block through the decryptor and decodes the
                            // bytes as UTF-8 text.
                            plainTextStr = streamReader.ReadToEnd();
                        }
                    }
                }
            }

            //Return the decrypted string.
            return plainTextStr;
        }
    }
}
