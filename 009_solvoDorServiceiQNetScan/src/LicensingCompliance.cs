/*
 * Totals, for one scan, the installed software that has no applied license on each machine.
 * CheckForCompliance loads the per-site product costs and walks every machine, comparing its
 * installed product IDs with its licensed IDs. It returns the counts and cost in a Compliance
 * object and hands the per-machine breaches back through the ref list.
 */
using System;
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Summary description for LicensingCompliance.
	/// </summary>
	public class Compliance
	{
		/// <summary>
		/// MachineCount counts machines with a priced breach, while SoftwareCount counts every
		/// unlicensed costed install once per machine, not once per distinct product.
		/// </summary>
		public Compliance(long MachineCount, long SoftwareCount, double Cost)
		{
			this.Cost = Cost;
			this.MachineCount = MachineCount;
			this.SoftwareCount = SoftwareCount;
		}


		private Compliance()
		{}

		public long MachineCount;
		public long SoftwareCount;
		public double Cost;
	}

	public class LicensingCompliance
	{
		private Hashtable hTSoftware;
        
		#region Constructor(s)
        
		public LicensingCompliance()
		{}

		#endregion

		#region internal methods

		/// <summary>
		/// Example: a machine with installed {1,2,3}, licensed {2} and costs {1:100, 3:0} adds 2 to
		/// SoftwareCount and 100 to Cost. Only product 1 is listed as a breach, and MachineCount
		/// goes up by 1.
		/// </summary>
		internal Compliance CheckForCompliance(ref ArrayList LicensingBreaches, solvoDor.iQNetScan.Scan objScan, 
			Hashtable Machines, Hashtable InstalledSoftware, Hashtable LicensedSoftware)
		{
			hTSoftware = iQNetScanServicePlugin.iDB.GetSoftwareCostsOrderedByID(objScan.SiteID);
			ArrayList alLicensingBreaches = new ArrayList();
			Compliance compliance = new Compliance(0, 0, 0);

			System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Checking for license compliancy");
			foreach (solvoDor.iQNetScan.Machine machine in Machines.Values)
			{
				LicensingBreach licBreach = new LicensingBreach();
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, 
					"Checking machine: " + machine.Target);
				ArrayList alInstalledSoftwareIDs = (ArrayList) InstalledSoftware[machine.ID];
				ArrayList alAppliedLicenseIDs = (ArrayList) LicensedSoftware[machine.ID];
				// A machine with no license list is treated as having no licenses, so every costed
				// install counts against it.
				if (alAppliedLicenseIDs == null)
				{
					alAppliedLicenseIDs = new ArrayList();
				}
				bool LicenseFail = false;
				if (alInstalledSoftwareIDs != null)
				{
					foreach (long productID in alInstalledSoftwareIDs)
					{
						if (alAppliedLicenseIDs != null && !alAppliedLicenseIDs.Contains(productID) )
						{
							// Products with no cost entry are ignored entirely; products with a
							// cost of zero add to the counts but never make a breach.
							if ( hTSoftware[productID] != null )
							{
								double productCost = System.Convert.ToDouble(hTSoftware[productID]);
								compliance.SoftwareCount ++;
								compliance.Cost += productCost;
								if ( productCost>0 )
								{
									licBreach.UnlicensedSoftware.Add(productID);
									LicenseFail = true;
								}
							}
						}
					}
				}
				if (LicenseFail)
				{
					compliance.MachineCount ++;
					licBreach.Target = machine.Target;
					alLicensingBreaches.Add(licBreach);
				}
			}
			System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, 
				"Finished checking for license compliancy");
			// The ref list is replaced, not appended to, and it is only set after the loop
			// finishes.
			LicensingBreaches = alLicensingBreaches;
			return compliance;
		}

		#endregion


		#region Private classes

		internal class LicensingBreach
		{
			internal string Target;
			internal ArrayList UnlicensedSoftware = new ArrayList();
		}

		#endregion


	}
}
