/*
 * Turns a Base64 verifier string into plain text by AES decryption with a key and IV rebuilt from
 * static integer arrays. DecryptVerifier decodes the Base64, rebuilds the 32-byte key and 16-byte
 * IV through DecodeBytes, and passes all three to DecrypteAESFromBytes; any failure along the way
 * is rethrown as one exception wrapping the cause.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using Ixdalor.Core.Base.Common;

namespace Ixdalor.Core.SDK
{
	/// <summary>
	/// Decrypt.
	/// </summary>
    class Decrypt
    {
        // KEY_PLACEHOLDER: 32 obfuscated key values
        static int[] obfuscatedKeyBytes = new int[32];

        // IV_PLACEHOLDER: 16 obfuscated IV values
        static int[] obfuscatedIvBytes = new int[16];

		/// <summary>
		/// Decrypts the verifier.
		/// </summary>
		/// <returns>The verifier.</returns>
		/// <param name="verifier">Verifier.</param>
        public static string DecryptVerifier(string verifier) {
            try
            {
                // Malformed Base64 throws FormatException here, which is wrapped below.
                var cipherTxt = Convert.FromBase64String(verifier);
                return DecrypteAESFromBytes(cipherTxt, DecodeBytes(obfuscatedKeyBytes), DecodeBytes(obfuscatedIvBytes));
            }
            catch (Exception e)
            {
                // Base64, argument and cryptographic errors all become one exception type; the
                // cause stays in InnerException.
                throw new Exception("verifier is Invalid.", e);
            }
        }

        /// <summary>
        /// Each entry is XORed with 80 plus its index and truncated to a byte, so index 0 uses 80
        /// and index 31 uses 111; the output has the same length as the input.
        /// </summary>
        static byte[] DecodeBytes(int[] src)
        {
            byte[] ret = new byte[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                ret[i] = (byte)(src[i] ^ (80 + i));
            }
            return ret;
        }

        /// <summary>
		/// Decrypte AES from bytes.
		/// </summary>
		/// <returns>The AES from bytes.</returns>
		/// <param name="cipherText">Cipher text.</param>
		/// <param name="Key">Key.</param>
		/// <param name="IV">IV.</param>
		public static string DecrypteAESFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
		{
			#region Sanity check
			// Check arguments. 
			if (cipherText == null || cipherText.Length <= 0)
				throw new ArgumentNullException("cipherText");
			// Only emptiness is checked here; a key of an unsupported length is rejected when it
			// is assigned to the algorithm.
			if (Key == null || Key.Length <= 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length <= 0)
				throw new ArgumentNullException("IV");
			#endregion

            string plaintext = null;
			// RijndaelManaged defaults to a 128-bit block, CBC mode and PKCS7 padding; a 32-byte
			// key gives AES-256 and the 16-byte IV matches the block size.
			using (var rijndaelAlg = new RijndaelManaged())
			{
                rijndaelAlg.Key = Key;
                rijndaelAlg.IV = IV;

                var decryptor = rijndaelAlg.CreateDecryptor(rijndaelAlg.Key, rijndaelAlg.IV);
                using (var msDecrypt = new MemoryStream(cipherText))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            // StreamReader decodes UTF-8 by default; a wrong key, IV or padding
                            // surfaces as a CryptographicException during this read.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
			return plaintext;
		}
    }
}
