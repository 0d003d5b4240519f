/*
 * Builds automatic machine groups for a site. For each scanned machine it first clears its old
 * groups that carry the "Auto:" prefix. It then files the machine under a domain group, an
 * all-machines group, a shortened OS-name group and a group for its network, taken from its IP
 * address. Each group is looked up by name in the plugin database and created if missing.
 */
using System;
using solvoDor.iQNetScan;
using System.Diagnostics;
using System.Collections;

namespace solvoDor.Service.iQNetScan {
	class AutoGroups {
		internal static readonly string AutoGroupPrefix = "Auto:";
		internal static void Populate(long ScanID, long SiteID) {
			Populate(iQNetScanServicePlugin.iDB.GetScannedMachineNames(ScanID), SiteID);
		}

		/// <summary>
		/// Clearing runs before Generate, so memberships for these machines are rebuilt from
		/// scratch.
		/// </summary>
		internal static void Populate(ArrayList machineNames, long SiteID) {
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Updating Automatic Groups");
			iQNetScanServicePlugin.iDB.ClearAutoGroups(AutoGroupPrefix, machineNames, SiteID);
			Generate(machineNames, SiteID);
		}

		private static void Generate(ArrayList machines, long SiteID) {
			foreach (string machineName in machines) {
				Machine m = iQNetScanServicePlugin.iDB.GetMachine(machineName, SiteID);
				// A name such as "CORP\PC1" splits into two parts and yields the group "CORP
				// domain"; a name with no backslash, or more than one, gets no domain group.
				string[] DomainElements = machineName.Split('\\');
				if (DomainElements.Length==2) {	//Machine has a domain
					CreateGroupEntry(machineName, m.TargetTypeID, DomainElements[0] + " domain", SiteID);
				}
				CreateGroupEntry(machineName, m.TargetTypeID, "All Machines", SiteID);
				string OSName = m.OS;
			    // Example: "Microsoft Windows XP Professional" becomes " Windows XP Pro", keeping
			    // the leading space.
			    OSName = OSName.Replace("Microsoft", "").Replace("(R)", "").Replace("Enterprise ", "E").Replace("Professional", "Pro").Replace("Edition", "E").Replace("Standard ", "S");
				CreateGroupEntry(machineName, m.TargetTypeID, OSName, SiteID);
				int NetworkIndex = m.IPAddress.LastIndexOf(".");
				if (NetworkIndex!=-1) {
					string Network = m.IPAddress.Substring(0, NetworkIndex + 1);
					CreateGroupEntry(machineName, m.TargetTypeID, Network + "* group", SiteID);
				}
			}
		}

		private static void CreateGroupEntry(string machine, long machineTypeID, string group, long SiteID) {
			// Blank names are skipped, the prefixed name is cut to 50 characters, and a lookup
			// result of -1 means the group must be created.
			if (group.Trim().Length<1) return;
			string groupname=AutoGroupPrefix + group;
			if (groupname.Length>50) groupname = groupname.Substring(0, 50);
			long groupID = iQNetScanServicePlugin.iDB.GetGroupID(groupname, SiteID);
			if (groupID==-1) groupID = iQNetScanServicePlugin.iDB.CreateGroup(groupname, SiteID);
			iQNetScanServicePlugin.iDB.InsertMachineIntoGroup(groupID, machine, machineTypeID);
		}
	}
}
