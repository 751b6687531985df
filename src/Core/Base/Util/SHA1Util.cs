using System;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalor.Core.Base.Util
{
	/// <summary>
	/// Sha1 util.
	/// </summary>
    public class SHA1Util
    {
		/// <summary>
		/// Gets the SHA-1 digest in Base64.
		/// </summary>
		/// <returns>
		/// The SHA-1 digest in Base64.
		/// </returns>
		/// <param name='str'>
		/// String.
		/// </param>
		public static string GetSHA1Base64(string str)
		{
			// Null input gives an empty string. A 20-byte SHA-1 digest always encodes to 28 Base64
			// characters.
			string ret = string.Empty;
			if (str != null) {
				SHA1CryptoServiceProvider crypto = new SHA1CryptoServiceProvider();
				byte[] bytes_out = crypto.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
				ret = Convert.ToBase64String(bytes_out);
			}
			return ret.Trim();
		}

		/// <summary>
		/// Gets the SHA-1 digest in hex.
		/// </summary>
		/// <returns>The SHA-1 digest in hex.</returns>
		/// <param name="str">String.</param>
		public static string GetSHA1Hex(string str)
		{
			// Unlike GetSHA1Base64, null input reaches GetBytes, which throws
			// ArgumentNullException.
			var bytes = System.Text.Encoding.UTF8.GetBytes(str);
			SHA1CryptoServiceProvider crypto = new SHA1CryptoServiceProvider();
			var crypto_result = crypto.ComputeHash(bytes);

			return HexStringFromBytes(crypto_result);
		}

		/// <summary>
		/// Lowercase, two digits per byte. For example, {0x0A, 0xFF} gives "0aff", and a SHA-1
		/// digest gives 40 characters.
		/// </summary>
		public static string HexStringFromBytes(byte[] bytes)
		{
			var sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				string hex = b.ToString("x2");
				sb.Append(hex);
			}
			
			return sb.ToString();
		}
    }
}
