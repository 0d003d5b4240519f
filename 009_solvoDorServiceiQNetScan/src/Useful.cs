using System;

namespace solvoDor.Service.iQNetScan
{
	internal class Useful
	{
		private Useful() {}

		/// <summary>
		/// True for a dotted IPv4 address of four numbers from 0 to 255.
		/// </summary>
		internal static bool IsValidIPAddress(string Address)
		{
			if (Address == null)
			{
				return false;
			}

			string[] arrOctets = Address.Trim().Split('.');
			if (arrOctets.Length != 4)
			{
				return false;
			}

			foreach (string strOctet in arrOctets)
			{
				int iOctet;
				if (strOctet.Length == 0 || strOctet.Length > 3 || !int.TryParse(strOctet, out iOctet) || iOctet < 0 || iOctet > 255)
				{
					return false;
				}
			}

			return true;
		}
	}
}
