using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using iQNetScan.DAL;
using solvoDor.Common.Tools;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Expands domain, workgroup, IP, IP range and IP mask targets into the scan members of one
	/// machine each, with targets in the form "DOMAIN\NAME" or "ip\ip". Setting Cancel stops an
	/// expansion that is running.
	/// </summary>
	internal class Formatting
	{
		private bool m_bCancel = false;

		internal bool Cancel
		{
			set { m_bCancel = value; }
		}

		internal ArrayList GetMembersFromDomain(long ScanID, string Domain, bool IsDomain)
		{
			ArrayList alMembers = new ArrayList();
			Discovery.DomainInfo di = Discovery.GetDomainMembers(Domain);

			foreach (string strMember in di.Members)
			{
				if (m_bCancel)
				{
					break;
				}
				alMembers.Add(new ScanMember(ScanID, Domain.ToUpper() + "\\" + strMember.ToUpper(), (long)(IsDomain ? TargetTypes.PC : TargetTypes.Server)));
			}

			return alMembers;
		}

		/// <summary>
		/// Null for a string that is not an IP address, or, with Ping, for an address that does
		/// not answer.
		/// </summary>
		internal ScanMember GetMemberFromIP(long ScanID, string IP, bool Ping)
		{
			if (!Useful.IsValidIPAddress(IP) || (Ping && !Discovery.DoPing(IPAddress.Parse(IP.Trim())).OK))
			{
				return null;
			}

			return new ScanMember(ScanID, IP.Trim() + "\\" + IP.Trim(), (long)TargetTypes.IP);
		}

		/// <summary>
		/// Range in the form "first-last".
		/// </summary>
		internal ArrayList GetMembersFromIPRange(long ScanID, string Range, out ArrayList NotSent)
		{
			string[] arrIPs = Range.Split('-');
			return GetMembersFromIPRange(ScanID, arrIPs[0], arrIPs[arrIPs.Length - 1], out NotSent);
		}

		internal ArrayList GetMembersFromIPRange(long ScanID, string FirstIP, string LastIP, out ArrayList NotSent)
		{
			ArrayList alMembers = new ArrayList();
			NotSent = new ArrayList();

			if (!Useful.IsValidIPAddress(FirstIP) || !Useful.IsValidIPAddress(LastIP))
			{
				NotSent.Add(FirstIP);
				return alMembers;
			}

			foreach (IPAddress ip in Discovery.BuildIPRange(IPAddress.Parse(FirstIP.Trim()), IPAddress.Parse(LastIP.Trim()), false, false, false, out NotSent))
			{
				if (m_bCancel)
				{
					break;
				}
				alMembers.Add(new ScanMember(ScanID, ip + "\\" + ip, (long)TargetTypes.IP));
			}

			return alMembers;
		}

		/// <summary>
		/// Mask in the form "address/dotted mask". Skipped holds what could not be expanded.
		/// </summary>
		internal ArrayList GetMembersFromIPMask(long ScanID, string Mask, out ArrayList Skipped)
		{
			string strMinIP;
			string strMaxIP;
			string[] arrParts = Mask.Split('/');

			if (arrParts.Length != 2 || !Discovery.IPSubnetToRange(arrParts[0].Trim(), arrParts[1].Trim(), out strMinIP, out strMaxIP))
			{
				Skipped = new ArrayList();
				Skipped.Add(Mask);
				return new ArrayList();
			}

			return GetMembersFromIPRange(ScanID, strMinIP, strMaxIP, out Skipped);
		}

		/// <summary>
		/// The text on one line, for the log.
		/// </summary>
		internal static string TrimString(string Text)
		{
			return Text == null ? "" : Text.Replace("\r", " ").Replace("\n", " ").Trim();
		}

		/// <summary>
		/// " (size)" for a number of bytes, "" for anything else.
		/// </summary>
		internal static string ConvertFromBytes(string Bytes)
		{
			long lBytes;
			if (Bytes == null || !long.TryParse(Bytes.Trim(), out lBytes))
			{
				return "";
			}
			return " (" + Utils.ConvertFromBytes(lBytes, 2) + ")";
		}
	}
}
