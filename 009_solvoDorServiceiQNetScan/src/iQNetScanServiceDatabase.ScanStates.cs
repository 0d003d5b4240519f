using System;
using System.Collections;
using System.Data;
using System.Diagnostics;

using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	partial class iQNetScanServiceDatabase : iQDatabase
	{
		/// <summary>
		/// The latest scan (of those scheduled, not the weekly or monthly totals) of each machine
		/// of the site, keyed by machine ID, with the machine's target and address.
		/// </summary>
		internal Hashtable GetStrippedScans(long SiteID)
		{
			Hashtable htScans = new Hashtable();
			Hashtable htMachines = GetMachinesOrderedByID(SiteID);
			DataSet ds = new DataSet();
			FillDataset("SELECT ms.MachineID, MAX(ms.ScanID) AS ScanID FROM NS_MachineScans ms INNER JOIN NS_Scans s ON s.ID = ms.ScanID WHERE s.SiteID = @SiteID AND s.ScanTypeEnumID = 0 GROUP BY ms.MachineID", ds, "Scans", new Parameter[] { Param("SiteID", SiteID) });

			foreach (DataRow dr in ds.Tables["Scans"].Rows)
			{
				Machine objMachine = (Machine)htMachines[Utils.GetLong(dr["MachineID"])];
				if (objMachine == null)
				{
					continue;
				}
				Scan objScan = GetScan(Utils.GetLong(dr["ScanID"]));
				objScan.HostName = objMachine.Target;
				objScan.IpAddress = objMachine.IPAddress;
				htScans[objMachine.ID] = objScan;
			}

			return htScans;
		}

		internal string GetMachineScanError(long MachineID, long ScanID)
		{
			DataSet ds = new DataSet();
			FillDataset("SELECT Error FROM NS_MachineScans WHERE MachineID=@MachineID AND ScanID=@ScanID", ds, "Error", new Parameter[] { Param("MachineID", MachineID), Param("ScanID", ScanID) });
			return ds.Tables["Error"].Rows.Count == 0 ? "" : Utils.GetString(ds.Tables["Error"].Rows[0]["Error"]);
		}

		/// <summary>
		/// Where the RSoP state of a request is kept cannot be read from the code (see the
		/// README), so it is only logged.
		/// </summary>
		internal void UpdateRsopInformation(long FileID, int State)
		{
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "RSoP information for " + FileID + ": " + State);
		}

		/// <summary>
		/// Records the WMI properties the scan asks for (stored procedure ScanProperties_cr), at
		/// each point of the scan given by solvoDorDataAccess.ScanProperties; the procedure adds
		/// only the ones not yet recorded.
		/// </summary>
		internal void ScanProperties_cr(Scan objScan, long Point)
		{
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.ScanProperties_cr() " + Point);
			Parameter[] pa = new iQDatabase.Parameter[2];
			pa[0] = new iQDatabase.Parameter("ScanID", DbType.Int64, 8, ParameterDirection.Input, objScan.ID);
			pa[1] = new iQDatabase.Parameter("UpdateScanID", DbType.Int64, 8, ParameterDirection.Input, objScan.ID);
			ExecuteStoredProcedure("ScanProperties_cr", pa);
		}

		/// <summary>
		/// Stores how fully each WMI class of the template was read from the machine.
		/// </summary>
		internal void SetWMIClassStates(long MachineID, long ScanID, ArrayList ScanClasses)
		{
			foreach (iQNetScan.MachineScanClass objClass in ScanClasses)
			{
				ExecuteNonQuery("INSERT INTO NS_MachineScanClasses (MachineID, ScanID, WMIClassID, WMIClassStatusEnumID) VALUES (@MachineID, @ScanID, @WMIClassID, @WMIClassStatusEnumID)",
					new Parameter[] { Param("MachineID", MachineID), Param("ScanID", ScanID), Param("WMIClassID", objClass.WMIClassID), Param("WMIClassStatusEnumID", (int)objClass.StatusEnumID) });
			}
		}

		/// <summary>
		/// Counts the installations of risk-rated software on the machines the scan read
		/// successfully, per risk type (0 Low, 1 Medium, 2 High, 3 Acceptable; 4 is not counted).
		/// </summary>
		internal void ScanRiskSummary(long ScanID, out int High, out int Low, out int Medium, out int Acceptable)
		{
			High = 0; Low = 0; Medium = 0; Acceptable = 0;
			DataSet ds = new DataSet();
			FillDataset("SELECT r.RiskType AS RiskTypeID, COUNT(r.RiskType) AS InstallCount FROM NS_MachineScans AS ms INNER JOIN NS_InstalledSoftware AS s ON s.MachineID = ms.MachineID INNER JOIN NS_RiskMembers AS r ON r.SoftwareID = s.SoftwareID WHERE ms.ScanID = @ScanID AND ms.SubStatusEnumID = 0 AND r.RiskType <> 4 GROUP BY r.RiskType", ds, "Totals", new Parameter[] { Param("ScanID", ScanID) });

			foreach (DataRow dr in ds.Tables["Totals"].Rows)
			{
				int Total = Convert.ToInt32(dr["InstallCount"]);
				switch (Convert.ToInt32(dr["RiskTypeID"]))
				{
					case 0: Low = Total; break;
					case 1: Medium = Total; break;
					case 2: High = Total; break;
					case 3: Acceptable = Total; break;
				}
			}
		}
	}
}
