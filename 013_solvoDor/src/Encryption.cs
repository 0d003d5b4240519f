using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace solvoDor
{
	/// <summary>
	/// Symmetric encryption of the passwords the products keep (dbParam4, credentials, proxy and
	/// mail passwords). The same text always gives the same Base64 text, so the GUI can send a
	/// hash of it as the service password.
	/// </summary>
	public class Encryption
	{
		public enum EncryptionTypes
		{
			TRIPLE_DES
		}

		private static byte[] m_key = Encoding.ASCII.GetBytes("solvoDor:iQNetScan:Key!#");
		private static byte[] m_iv = Encoding.ASCII.GetBytes("iQ:sD:IV");

		public static string Encrypt(string Text)
		{
			using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
			{
				byte[] data = Encoding.UTF8.GetBytes(Text);
				return Convert.ToBase64String(des.CreateEncryptor(m_key, m_iv).TransformFinalBlock(data, 0, data.Length));
			}
		}

		/// <summary>
		/// An empty or missing value decrypts to "".
		/// </summary>
		public static string Decrypt(string Text)
		{
			if (Text == null || Text.Length == 0)
				return "";

			using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
			{
				byte[] data = Convert.FromBase64String(Text);
				return Encoding.UTF8.GetString(des.CreateDecryptor(m_key, m_iv).TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}
