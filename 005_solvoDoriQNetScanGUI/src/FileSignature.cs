using System;
using System.IO;
using System.Security.Cryptography;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Checks a plug-in DLL against its signature file (the DLL's name plus ".sig"), which holds the
	/// SHA-256 digest of the DLL in hexadecimal.
	/// </summary>
	internal class FileSignature
	{
		private FileSignature()
		{
		}

		internal static bool Verify(string FileName)
		{
			try
			{
				string strSignature = File.ReadAllText(FileName + ".sig").Trim();
				byte[] digest;
				using (SHA256 sha = SHA256.Create())
				using (FileStream fs = File.OpenRead(FileName))
					digest = sha.ComputeHash(fs);
				return BitConverter.ToString(digest).Replace("-", "").Equals(strSignature, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
