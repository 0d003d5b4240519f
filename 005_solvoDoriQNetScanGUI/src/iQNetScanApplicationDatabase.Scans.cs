/*
 * Reads scan records and their related data from the scan tables and turns them into objects or
 * data sets for the GUI. Most methods follow the same pattern. They take m_objLock, build SQL with
 * FormatSQL, fill a DataSet through FillDataset, copy each row into a Scan, ScanMember, ScanResult
 * or ScanFailure, and call CloseConnection in finally. Errors are caught and written to the trace
 * rather than thrown, so callers get whatever was built before the failure: an empty or partial
 * list, or null. Queries that rewrite Outcome branch on isMySQL and isSQLServer because the two
 * servers need different date and null functions.
 */
using System;
using System.Data;
using System.Diagnostics;

using solvoDor.Collections;
using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	internal partial class iQNetScanApplicationDatabase : global::iQNetScan.DAL.iQDatabase
	{

		/// <summary>
		/// Get Scans
		/// </summary>
		/// <returns></returns>
		internal Hashlist GetScans()
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScans()");
			// Filled keyed by scan ID, so callers can look a scan up by its ID.
			Hashlist Scans = new Hashlist();

			DataSet dsScans;
			string sSQL;
			Scan tmpScan;

			// Holding m_objLock for the whole open, fill and close sequence keeps other methods
			// that lock the same object from using the connection at the same time.
			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					dsScans = new DataSet();

					// The site comes from MainApp.SiteID rather than from a parameter; FormatSQL
					// places it into {0}.
					sSQL = FormatSQL(@"select * from 
                                      NS_Scans WHERE 
                                      SiteID={0} order by ID", MainApp.SiteID);
					FillDataset(sSQL, dsScans, "Scans");

					foreach(DataRow dr in dsScans.Tables["Scans"].Rows)
					{
						tmpScan = new Scan();
						
						tmpScan.ID = Utils.GetLong(dr["ID"]);
						tmpScan.SiteID = Utils.GetLong(dr["SiteID"]);
						tmpScan.ScannerID = Utils.GetString(dr["ScannerID"]);
						tmpScan.TemplateID = Utils.GetLong(dr["TemplateID"]);
						tmpScan.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
						tmpScan.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
						tmpScan.StartTime = Utils.GetDateTime(dr["StartTime"]);
						tmpScan.EndTime = Utils.GetDateTime(dr["EndTime"]);
						tmpScan.Outcome = Utils.GetString(dr["Outcome"]);

						// Assigning by key means a repeated ID would replace the earlier entry
						// instead of adding a second one.
						Scans[tmpScan.ID] = tmpScan;
					}
					// Clearing the DataSet drops its rows now that every row has been copied into
					// a Scan.
					dsScans.Clear();
					dsScans = null;
				}
				catch (Exception e)
				{
					// The exception is only traced, so the caller receives the Hashlist holding
					// whatever rows were copied before the failure.
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					// Runs on success and on failure, so the connection is closed even when the
					// query throws.
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScans()");
				}
			}
			return Scans;
		}


		/// <summary>
		/// Get Scans for Site
		/// </summary>
		/// <returns></returns>
		internal Hashlist GetScans(long SiteID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScans()");
			Hashlist Scans = new Hashlist();

			DataSet dsScans; 
			string sSQL;
			Scan tmpScan;

			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					dsScans = new DataSet();

					// Starts empty; only the two database branches below set a query.
					sSQL = "";
					if (isMySQL)
					{
                        // For rows whose ScanTypeEnumID is non-zero, the CASE replaces the stored
                        // Outcome with one derived from the database clock. For example, if
                        // EndTime is 10:00 and NOW() is 10:05 it gives 'Completed', and at 09:55
                        // it gives 'In Progress'. If EndTime is NULL, both comparisons are unknown
                        // and the stored Outcome is returned, as it also is when ScanTypeEnumID is
                        // 0.
                        sSQL = FormatSQL(@"select ID, ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, 
( Case when ( NOW() > EndTime AND ScanTypeEnumID <> 0 )  then 'Completed'
       when ( NOW() <= EndTime AND ScanTypeEnumID <> 0 ) then 'In Progress'
else Outcome
end ) AS Outcome
 from NS_Scans WHERE SiteID = {0} ORDER BY ID", SiteID);
                        
					}
					else if (isSQLServer)
					{
						// Same derivation as the MySQL branch, with GETDATE() as the current time
						// on SQL Server.
						sSQL = FormatSQL(@"select ID, ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, 
( Case when ( GETDATE() > EndTime AND ScanTypeEnumID <> 0 )  then 'Completed'
       when ( GETDATE() <= EndTime AND ScanTypeEnumID <> 0 ) then 'In Progress'
else Outcome
end ) AS Outcome
 from NS_Scans WHERE SiteID = {0} ORDER BY ID", SiteID);
					}
					FillDataset(sSQL, dsScans, "Scans");

					foreach(DataRow dr in dsScans.Tables["Scans"].Rows)
					{
						tmpScan = new Scan();
						
						tmpScan.ID = Utils.GetLong(dr["ID"]);
						tmpScan.SiteID = Utils.GetLong(dr["SiteID"]);
						tmpScan.ScannerID = Utils.GetString(dr["ScannerID"]);
						tmpScan.TemplateID = Utils.GetLong(dr["TemplateID"]);
						tmpScan.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
						tmpScan.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
						tmpScan.StartTime = Utils.GetDateTime(dr["StartTime"]);
						tmpScan.EndTime = Utils.GetDateTime(dr["EndTime"]);
						tmpScan.Outcome = Utils.GetString(dr["Outcome"]);

						Scans[tmpScan.ID] = tmpScan;
					}
					dsScans.Clear();
					dsScans = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScans()");
				}
			}
			return Scans;
		}


		/// <summary>
		/// Get a scan using a scan ID.
		/// </summary>
		/// <param name="ScanID"></param>
		/// <returns></returns>
		internal Scan GetScan(long ScanID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScan()");
			// Stays null when no row matches or when the query fails.
			Scan tmpScan = null;

			DataSet dsScans; 
			string sSQL;

			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					dsScans = new DataSet();

					sSQL = "";
					if (isMySQL)
					{
						// Uses the same Outcome derivation as GetScans(long), filtered to a single
						// ID instead of a site.
						sSQL = FormatSQL(@"select ID, ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, 
( Case when ( NOW() > EndTime AND ScanTypeEnumID <> 0 )  then 'Completed'
       when ( NOW() <= EndTime AND ScanTypeEnumID <> 0 ) then 'In Progress'
else Outcome
end ) AS Outcome
 from NS_Scans where ID = {0}", 
							ScanID);
					}
					else if (isSQLServer)
					{
						sSQL = FormatSQL(@"select ID, ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, 
( Case when ( GETDATE() > EndTime AND ScanTypeEnumID <> 0 )  then 'Completed'
       when ( GETDATE() <= EndTime AND ScanTypeEnumID <> 0 ) then 'In Progress'
else Outcome
end ) AS Outcome
 from NS_Scans WHERE ID = {0} ORDER BY ID", ScanID);
					}

					FillDataset(sSQL, dsScans, "Scan");

					// Every row overwrites tmpScan. With several rows the last one read is
					// returned, and with none the result stays null.
					foreach(DataRow dr in dsScans.Tables["Scan"].Rows)
					{
						tmpScan = new Scan();
						
						tmpScan.ID = Utils.GetLong(dr["ID"]);
						tmpScan.SiteID = Utils.GetLong(dr["SiteID"]);
						tmpScan.ScannerID = Utils.GetString(dr["ScannerID"]);
						tmpScan.TemplateID = Utils.GetLong(dr["TemplateID"]);
						tmpScan.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
						tmpScan.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
						tmpScan.StartTime = Utils.GetDateTime(dr["StartTime"]);
						tmpScan.EndTime = Utils.GetDateTime(dr["EndTime"]);
						tmpScan.Outcome = Utils.GetString(dr["Outcome"]);
					}
					dsScans.Clear();
					dsScans = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScan()");
				}
			}
			return tmpScan;
		}


		/// <summary>
		/// Get all members of a scan using a scan ID.
		/// </summary>
		/// <param name="ScanID">Scan ID</param>
		/// <returns>Array of ScanMembers</returns>
		internal System.Collections.ArrayList GetScanMembers(long ScanID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanMembers()");
			System.Collections.ArrayList ScanMembers = new System.Collections.ArrayList();

			DataSet dsScans; 
			string sSQL;
			ScanMember tmpScanMember;

			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					dsScans = new DataSet();

					sSQL = FormatSQL(@"select * from 
                                      NS_ScanMembers where ScanID = {0}", 
									  ScanID);
					FillDataset(sSQL, dsScans, "ScanMembers");

					foreach(DataRow dr in dsScans.Tables["ScanMembers"].Rows)
					{
						tmpScanMember = new ScanMember();
						// Taken from the parameter rather than the row, so it always equals the
						// ScanID used in the WHERE filter.
						tmpScanMember.ScanID = ScanID;						
						tmpScanMember.Target = Utils.GetString(dr["Target"]);
						tmpScanMember.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
						// Members are kept in the order the rows arrive, and duplicates are not
						// removed.
						ScanMembers.Add(tmpScanMember);
					}
					dsScans.Clear();
					dsScans = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanMembers()");
				}
			}
			return ScanMembers;
		}


		/// <summary>
		/// Get an history of all scans.
		/// </summary>
		/// <returns>Dataset of History results.</returns>
		internal DataSet GetScanHistory()
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanHistory()");
			DataSet dsHistory = null;

			// This method does not take m_objLock and does not call OpenConnection or
			// CloseConnection itself; it goes straight to FillDataset.
			try
			{
				string sSQL = "";
				if (isMySQL)
				{
					// When Outcome is NULL, Status is 'Pending' if the scan has no StartTime and
					// 'Running' if it has started but has no EndTime. If both times are set, the
					// inner CASE has no ELSE and so yields NULL. When Outcome is set, Status
					// follows the same Completed or In Progress rule as GetScans. Target comes
					// from a per-scan subquery: if the smallest TargetTypeID is 9 it is the group
					// name (or the raw target if no group matches), otherwise it is 'Manual'. The
					// INNER JOIN on that subquery drops scans with no members. A missing template
					// shows as 'Deleted' and a missing server as 'Unknown'. Action is an empty
					// column.
					sSQL = @"SELECT s.ID, s.ScanTypeEnumID, IFNULL(srv.ServerAlias, 'Unknown') AS `Server`, 
                  s.SiteID, IFNULL(t.Name, 'Deleted') AS Template, rt.Name AS Recurrence, DATE(s.ScheduledTime) AS `Date`, s.ScheduledTime AS `Time`, s.StartTime AS `Start Time`, s.EndTime AS `End Time`,
                  (CASE WHEN s.Outcome IS NULL THEN
                               (CASE WHEN s.StartTime IS NULL THEN 'Pending'
                                ELSE (CASE WHEN s.EndTime IS NULL THEN 'Running' END) END)
                  ELSE
                          ( Case when ( NOW() > s.EndTime AND s.ScanTypeEnumID <> 0 )  then 'Completed'
                                 when ( NOW() <= s.EndTime AND s.ScanTypeEnumID <> 0 ) then 'In Progress'
                          else s.Outcome end )
                  END) AS `Status`,
                  sm.Target,
                  ste.ScanTypeEnum `Scan Type`,
                  '' AS `Action`
                  FROM NS_Scans AS s
                  INNER JOIN NS_ScanTypeEnum AS ste ON s.ScanTypeEnumID=ste.ScanTypeEnumID
                  LEFT JOIN NS_Templates AS t ON s.TemplateID=t.ID
                  INNER JOIN NS_RecurrenceTypes AS rt ON s.RecurrenceTypeID=rt.ID
                  LEFT JOIN IQ_Servers AS srv ON srv.ScannerID=s.ScannerID
                  INNER JOIN
                  (
                    SELECT ScanID, (CASE MIN(TargetTypeID) WHEN 9 THEN IFNULL(gr.Name, sm.Target) ELSE 'Manual' END) as Target
                    FROM NS_ScanMembers sm
                    LEFT JOIN NS_Groups gr ON sm.Target=gr.ID AND sm.TargetTypeID = 9
                    GROUP BY ScanID
                  ) sm ON sm.ScanID=s.ID
                  WHERE s.SiteID = " + MainApp.SiteID +
                  @" GROUP BY s.ID, s.ScanTypeEnumID, s.SiteID, t.Name, rt.Name, s.ScheduledTime, s.StartTime, s.EndTime, s.Outcome, ste.ScanTypeEnum, Target, srv.ServerAlias
                  ORDER BY s.ScheduledTime DESC;";
				}
				else if (isSQLServer)
				{
                // Same result shape as the MySQL query. DATEADD(dd, DATEDIFF(dd,0,x), 0) strips
                // the time of day to give the Date column. ISNUMERIC guards the cast so a
                // non-numeric Target never reaches cast to bigint, and the group name and target
                // are wrapped in MIN because the subquery is grouped by ScanID.
                sSQL = @"SELECT s.ID, s.ScanTypeEnumID, ISNULL(srv.ServerAlias, 'Unknown') AS [Server], 
                  s.SiteID, ISNULL(t.Name, 'Deleted') AS Template, rt.Name AS Recurrence, DATEADD(dd, DATEDIFF(dd,0,s.ScheduledTime), 0) AS [Date], s.ScheduledTime AS [Time], s.StartTime AS [Start Time], s.EndTime AS [End Time],
                  (CASE WHEN s.Outcome IS NULL THEN
                               (CASE WHEN s.StartTime IS NULL THEN 'Pending'
                                ELSE (CASE WHEN s.EndTime IS NULL THEN 'Running' END) END)
                  ELSE
                          ( Case when ( GETDATE() > s.EndTime AND s.ScanTypeEnumID <> 0 )  then 'Completed'
                                 when ( GETDATE() <= s.EndTime AND s.ScanTypeEnumID <> 0 ) then 'In Progress'
                          else s.Outcome end )
                  END) AS [Status],
                  sm.Target,
                  ste.ScanTypeEnum [Scan Type],
                  '' AS [Action]
                  FROM NS_Scans AS s
                  INNER JOIN NS_ScanTypeEnum AS ste ON s.ScanTypeEnumID=ste.ScanTypeEnumID
                  LEFT JOIN NS_Templates AS t ON s.TemplateID=t.ID
                  INNER JOIN NS_RecurrenceTypes AS rt ON s.RecurrenceTypeID=rt.ID
                  LEFT JOIN IQ_Servers AS srv ON srv.ScannerID=s.ScannerID
                  INNER JOIN
                  (
                    SELECT ScanID, (CASE MIN(TargetTypeID) WHEN 9 THEN ISNULL(MIN(gr.Name), MIN(sm.Target)) ELSE 'Manual' END) as Target
                    FROM NS_ScanMembers sm
                    LEFT JOIN NS_Groups gr ON (CASE WHEN ISNUMERIC(TARGET)>0 THEN cast(sm.Target as bigint) ELSE NULL END)=gr.ID AND sm.TargetTypeID = 9
                    GROUP BY ScanID
                  ) sm ON sm.ScanID=s.ID
                  WHERE s.SiteID = " + MainApp.SiteID +
                  @"GROUP BY s.ID, s.ScanTypeEnumID, s.SiteID, t.Name, rt.Name, s.ScheduledTime, s.StartTime, s.EndTime, s.Outcome, ste.ScanTypeEnum, Target, srv.ServerAlias
                  ORDER BY s.ScheduledTime DESC;";
				}

					// The History table holds the raw joined rows; no objects are built from it.
					dsHistory = new DataSet();
                  FillDataset(sSQL, dsHistory, "History", 15);
			}
			catch (Exception e)
			{
				// On failure the caller gets null rather than an empty DataSet, so it must check
				// for null.
				dsHistory = null;
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanHistory()");
			}
			return dsHistory;
		}


		/// <summary>
		/// Retrieve a list of scan results for a given scan.
		/// </summary>
		/// <param name="ScanID"></param>
		/// <returns>ArrayList of Scan Results.</returns>
		internal System.Collections.ArrayList GetScanResults(long ScanID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanResults()");
			System.Collections.ArrayList ScanResults = new System.Collections.ArrayList();

			lock(m_objLock)
			{
				try
				{
					DataSet dsResults = new DataSet();

					// The implicit joins attach the machine target, WMI property, class name,
					// instance and value to each NS_Results row of the scan. A row missing any of
					// these links is left out.
					string sSQL = FormatSQL(
						@"select m.Target, p.Property, c.Name as ClassName, i.Instance, v.ResultValue from 
						NS_Results r, NS_ResultInstances i, NS_ResultValues v, NS_Machines m, NS_WMIProperties p, NS_WMIClasses c 
						where r.ScanID = {0} and r.WMIPropertyID = p.ID and p.WMIClassID = c.ID and m.ID = r.MachineID 
						and i.ID = r.ResultInstanceID and v.ID = r.ResultValueID", ScanID);

					FillDataset(sSQL, dsResults, "Results");
					
					foreach(System.Data.DataRow dr in dsResults.Tables["Results"].Rows)
					{
                        ScanResult sr = new ScanResult();
						sr.Computer = Utils.GetString(dr["Target"]);
						sr.WMIProperty = Utils.SpaceName(Utils.GetString(dr["Property"]));
						// Substring(6) drops the first six characters of the class name before
						// spacing it. A name shorter than six characters throws, which the catch
						// below only traces, leaving the list cut short at that row.
						sr.WMIClass = Utils.SpaceName(Utils.GetString(dr["ClassName"]).Substring(6));
						sr.Instance =Utils.GetString(dr["Instance"]);
						sr.Result = Utils.GetString(dr["ResultValue"]);

						// Contains compares through ScanResult's Equals and walks the whole list
						// each time, so removing duplicates costs time proportional to the square
						// of the row count.
						if (!ScanResults.Contains(sr))
						{
							ScanResults.Add(sr);
						}
					}

					dsResults.Clear();
					dsResults = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanResults()");
				}
			}
			return ScanResults;
		}// GetScanResults



		/// <summary>
		/// Retrieve a list of scan results for a given machine and scan.
		/// </summary>
		/// <param name="ScanID"></param>
		/// <returns>ArrayList of Scan Results</returns>
		internal System.Collections.ArrayList GetScanResultsForMachine(long ScanID, long MachineID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanResults()");
			System.Collections.ArrayList ScanResults = new System.Collections.ArrayList();

			lock(m_objLock)
			{
				try
				{
					DataSet dsResults = new DataSet();

					// MachineID fills {1} twice: it picks the single machine row and also filters
					// the results. Each row's Target is therefore that machine's target.
					string sSQL = FormatSQL(
						@"select m.Target, p.Property, c.Name as ClassName, i.Instance, v.ResultValue from 
						NS_Results r, NS_ResultInstances i, NS_ResultValues v, NS_Machines m, NS_WMIProperties p, NS_WMIClasses c 
						where r.ScanID = {0} and r.WMIPropertyID = p.ID and p.WMIClassID = c.ID and m.ID={1} and r.MachineID={1}
						and i.ID = r.ResultInstanceID and v.ID = r.ResultValueID", ScanID, MachineID);
	
					FillDataset(sSQL, dsResults, "Results");
					
					foreach(System.Data.DataRow dr in dsResults.Tables["Results"].Rows)
					{
						ScanResult sr = new ScanResult();
						sr.Computer = Utils.GetString(dr["Target"]);
						sr.WMIProperty = Utils.SpaceName(Utils.GetString(dr["Property"]));
						// The class name is trimmed by six characters and spaced exactly as in
						// GetScanResults, so results from both methods display alike.
						sr.WMIClass = Utils.SpaceName(Utils.GetString(dr["ClassName"]).Substring(6));
						sr.Instance =Utils.GetString(dr["Instance"]);
						sr.Result = Utils.GetString(dr["ResultValue"]);
						
                        if (!ScanResults.Contains(sr))
						{
							ScanResults.Add(sr);
						}
					}

					dsResults.Clear();
					dsResults = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanResults()");
				}
			}
			return ScanResults;
		}




		/// <summary>
		/// Retrieve a list of scan results for a given scan.
		/// </summary>
		/// <param name="ScanID"></param>
		/// <returns>ArrayList of Scan Results</returns>
		internal System.Collections.ArrayList GetScanResultsOLD(long ScanID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanResults()");
			System.Collections.ArrayList ScanResults = new System.Collections.ArrayList();

			Hashlist Machines;
			Hashlist WMIClasses;
			Hashlist WMIProperties;

			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					// Lookup tables are loaded up front so that each result row can resolve its
					// machine, property and class IDs in memory instead of through SQL joins.
					GetGroups();
					Machines = GetMachines();
					WMIClasses = GetWMIClasses(true);
					WMIProperties = GetWMIProperties(true);

					DataSet dsResults = new DataSet();

					string sSQL = FormatSQL(
						@"select r.ScanID, r.MachineID, r.WMIPropertyID, i.Instance, v.ResultValue from 
						NS_Results r, NS_ResultInstances i, NS_ResultValues v where r.ScanID = {0} 
						and i.ID = r.ResultInstanceID and v.ID = r.ResultValueID", ScanID);

					FillDataset(sSQL, dsResults, "Results");

					System.Collections.ArrayList alTest = new System.Collections.ArrayList(); 
					foreach(System.Data.DataRow dr in dsResults.Tables["Results"].Rows)
					{
						ScanResult sr = new ScanResult();
						long lngTemp = Utils.GetLong(dr["MachineID"]);
						// The machine target is found by the row's MachineID in the preloaded
						// Machines list; an ID that is not there fails inside the try and is only
						// traced.
						sr.Computer = ((Machine)Machines[lngTemp]).Target;
						
						lngTemp = Utils.GetLong(dr["WMIPropertyID"]);
						WMIProperty wmiprop = (WMIProperty)WMIProperties[lngTemp];
						sr.WMIProperty = Utils.SpaceName(wmiprop.Property);
						// The class is reached through the property's WMIClassID, so a result's
						// class always matches its property.
						sr.WMIClass = Utils.SpaceName(((WMIClass)WMIClasses[wmiprop.WMIClassID]).Name.Substring(6));
						sr.Instance =Utils.GetString(dr["Instance"]);
						sr.Result = Utils.GetString(dr["ResultValue"]);
						// Duplicates are detected by comparing the ToString text kept in alTest,
						// not by comparing ScanResult objects.
						if (!alTest.Contains(sr.ToString()))
						{
							ScanResults.Add(sr);
							alTest.Add(sr.ToString());
						}
					}

					dsResults.Clear();
					dsResults = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanResults()");
				}
			}
			return ScanResults;
		}




		/// <summary>
		/// Get a list of failed machines and their error messages.
		/// </summary>
		/// <param name="ScanID"></param>
		/// <returns>ArrayList of ScanFailures</returns>
		internal System.Collections.ArrayList GetScanFailures(long ScanID)
		{
			Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanFailures()");
			System.Collections.ArrayList ScanFailures = new System.Collections.ArrayList();

			lock(m_objLock)
			{
				try
				{
					OpenConnection();

					DataSet dsResults = new DataSet();

					// Only machine scans with a non-zero SubStatusEnumID are returned; rows where
					// it is zero are left out.
					string sSQL = FormatSQL(
						"SELECT MachineID, Error FROM NS_MachineScans WHERE ScanID = {0} AND SubStatusEnumID <> 0", ScanID);

					FillDataset(sSQL, dsResults, "Results");
					
					foreach(System.Data.DataRow dr in dsResults.Tables["Results"].Rows)
					{
						ScanFailure sf = new ScanFailure();
						// Only the machine ID is stored, so callers must resolve it to a machine
						// name themselves.
						sf.MachineID = Utils.GetLong(dr["MachineID"]);
						sf.Message = Utils.GetString(dr["Error"]);

						ScanFailures.Add(sf);
					}

					dsResults.Clear();
					dsResults = null;
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
				finally
				{
					CloseConnection();
					Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanFailures()");
				}
			}
			return ScanFailures;
		}
	}
}
