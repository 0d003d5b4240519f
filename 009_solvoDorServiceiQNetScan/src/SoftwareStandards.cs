/*
 * Checks every scanned machine against the scan's software standards, where each standard ID maps
 * to a flag: true means the product must be installed and false means it must not be.
 * CheckForStandardsCompliance counts the machines missing mandatory products and the machines
 * carrying prohibited ones. It also counts the distinct product IDs breached across all machines
 * and returns per-machine breach records through the ref list. Errors are logged to the trace
 * rather than thrown.
 */
using System;
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Summary description for SoftwareStandards.
	/// </summary>
	public class SoftwareStandards
	{
		public SoftwareStandards()
		{
		}

		internal void CheckForStandardsCompliance(solvoDor.iQNetScan.Scan objScan, Hashtable Machines,
			Hashtable InstalledSoftware, ref long MandatoryMachineCount, ref long MandatorySoftwareCount,
			ref long ProhibitedMachineCount, ref long ProhibitedSoftwareCount, bool bCreateReport, 
			ref ArrayList SoftwareBreaches)
		{
			try
			{
				// The counts start at zero so that an early failure leaves them at zero; in that
				// case SoftwareBreaches is left as it was passed in.
				MandatoryMachineCount = 0;
				MandatorySoftwareCount = 0;
				ProhibitedMachineCount = 0;
				ProhibitedSoftwareCount = 0;

				ArrayList alProhibitedSoftwareIDs = new ArrayList();
				ArrayList alMandatorySoftwareIDs = new ArrayList();
				ArrayList alSoftwareBreaches = new ArrayList();

				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Checking for Prohibited and Mandatory software");
				Hashtable htSoftwareStandards = iQNetScanServicePlugin.iDB.GetScanSoftwareStandards(objScan.ID, objScan.SiteID);
			
				// loop and compare individual installed software to see if any software in expression exist on a machine
				foreach (solvoDor.iQNetScan.Machine machine in Machines.Values)
				{
					try
					{
						System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, 
							"Applying software standards to " + machine.Target);

						StandardsBreach stdsBreach = new StandardsBreach();
						// A machine with no installed list misses every mandatory product and
						// carries no prohibited one.
						ArrayList alInstalledSoftwareIDs = (ArrayList) InstalledSoftware[machine.ID];
						bool MandatoryFail = false;
						bool ProhibitedFail = false;
					
						foreach (long stdID in htSoftwareStandards.Keys)
						{
							if (alInstalledSoftwareIDs != null && alInstalledSoftwareIDs.Contains(stdID))
							{
								bool b = (bool) htSoftwareStandards[stdID];
								if (! b)
								{
									if (!alProhibitedSoftwareIDs.Contains(stdID))
									{
										alProhibitedSoftwareIDs.Add(stdID);
									}
									// bCreateReport only controls whether the IDs are listed; the
									// breach record and the counts are kept either way.
									if (bCreateReport)
									{
										stdsBreach.ProhibitedSoftwareFails.Add(stdID);
									}
									// These running totals are overwritten after the loop with
									// counts of distinct IDs.
									ProhibitedSoftwareCount++;
									ProhibitedFail = true;
								}
							}
							else
							{
								bool b = (bool) htSoftwareStandards[stdID];
								if (b)
								{
									if (!alMandatorySoftwareIDs.Contains(stdID))
									{
										alMandatorySoftwareIDs.Add(stdID);
									}
									if (bCreateReport)
									{
										stdsBreach.MandatorySoftwareFails.Add(stdID);
									}
									MandatorySoftwareCount ++;
									MandatoryFail = true;
								}
							}
						}

						if (MandatoryFail)
						{
							MandatoryMachineCount++;
						}
						if (ProhibitedFail)
						{
							ProhibitedMachineCount++;
						}
						// Example: standards {10:true, 20:false}, machine A installs {20} and
						// machine B installs {10}. A fails both checks and is counted in both
						// machine totals, while B passes; both software counts end at 1.
						if (MandatoryFail || ProhibitedFail)
						{
							stdsBreach.Target = machine.Target;
							alSoftwareBreaches.Add(stdsBreach);
						}
					}
					catch (Exception ex)
					{
						// A failure on one machine is logged and the loop moves on, so the other
						// machines are still checked.
						System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
				}
				// These are distinct IDs, not per-machine occurrences, so one prohibited product
				// found on three machines counts once.
				MandatorySoftwareCount = alMandatorySoftwareIDs.Count;
				ProhibitedSoftwareCount = alProhibitedSoftwareIDs.Count;
				SoftwareBreaches = alSoftwareBreaches;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}


		internal class StandardsBreach
		{
			internal string Target;
			internal ArrayList ProhibitedSoftwareFails = new ArrayList();
			internal ArrayList MandatorySoftwareFails = new ArrayList();
		}
	}
}
