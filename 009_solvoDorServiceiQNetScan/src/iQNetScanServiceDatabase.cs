/*
 * Keeps the scan service's records in the database through the inherited iQDatabase helpers
 * FormatSQL, FillDataset, ExecuteNonQuery and ExecuteStoredProcedure, covering scans, their member
 * targets, machines, the NS_9xMachines address table and the WMI property and class lookups.
 * GetFirstDueScan picks the scan to run next. UpdateScanStartTime and UpdateScanEndTime stamp its
 * progress, and CreateNextScanOccurrence schedules the following run of a recurring scan by
 * copying its member list. New scans go through the Scan_cr stored procedure, and the value it
 * returns becomes the scan ID that member rows point to. The methods that query or write catch and
 * trace their own exceptions, so callers see a failure only as a null, empty, default, zero or
 * false result.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using System.Management;
using solvoDor;
using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
	internal partial class iQNetScanServiceDatabase : iQDatabase
	{
		private const int WMI_USERNAME = 113;
		private const int WMI_CPU = 526;
		private const int WMI_CPU_CURRENT = 510;
		private const int WMI_RAM = 112;		
		private const int WMI_VISIBLEMEMORY = 315;
		private const int WMI_OPERATING_SYSTEM = 260;
		private const int WMI_SERVICE_PACK = 265;
		private const int WMI_SERIAL_NUMBER = 18;
		private const int WMI_IP_ADDRESS = 209;
		private const int m_iCacheSize = 3000;

		private TimeSpan m_tsReQueueTime;
		private bool m_bReQueue;

		internal TimeSpan DatabaseTimeoutReQueue
		{
			get{return m_tsReQueueTime;}
			set{m_tsReQueueTime = value;}
		}

		internal bool DatabaseRecovery
		{
			get{return m_bReQueue;}
			set{m_bReQueue = value;}
		}

		/// <summary>
		/// Hands out the inherited connection field as it is, without opening, copying or checking
		/// it.
		/// </summary>
		internal IDbConnection Connection
		{
			get{return m_dbConnection;}
		}

		/// <summary>
		/// Returns the earliest due scan for this installation, or null when none is due or the
		/// query fails. A scan is due when its ScannerID matches Activation.GetInstallationID(),
		/// its ScheduledTime is not after the local time, EndTime is still null and ScanTypeEnumID
		/// is 0. Rows are sorted by ScheduledTime and then ID, and only the first is mapped. If two
		/// scans are both set for 08:00, the one with the lower ID comes back first.
		/// </summary>
		internal Scan GetFirstDueScan()
		{
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetFirstDueScan()");
			
			Scan ScanRecord = null;

			try
			{
				DataSet ds = new DataSet();
				string strSQL = "SELECT * FROM NS_Scans WHERE ScannerID={0} AND ScheduledTime <= {1} AND EndTime is null AND ScanTypeEnumID = 0 order by ScheduledTime, ID";
				strSQL = FormatSQL(strSQL, Activation.GetInstallationID(), DateTime.Now);
				FillDataset(strSQL, ds, "Scans");
				// An exception thrown here is caught below, so a missing table or an empty result
				// ends with ScanRecord still null.
				if (ds.Tables.Count > 0)
				{
					if (ds.Tables["Scans"].Rows.Count > 0)
					{
						DataRow dr = ds.Tables["Scans"].Rows[0];
						ScanRecord = new Scan();
						ScanRecord.ScannerID = Utils.GetString(dr["ScannerID"]);
						ScanRecord.ID = Utils.GetLong(dr["ID"]);
						ScanRecord.SiteID = Utils.GetLong(dr["SiteID"]);
						ScanRecord.TemplateID = Utils.GetLong(dr["TemplateID"]);
						ScanRecord.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
						ScanRecord.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
						ScanRecord.StartTime = Utils.GetDateTime(dr["StartTime"]);
						ScanRecord.EndTime = Utils.GetDateTime(dr["EndTime"]);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetFirstDueScan()");

			return ScanRecord;
		}

		/// <summary>
		/// Unlike GetFirstDueScan, this never returns null. When no row matches or the query
		/// throws, the caller gets a freshly constructed Scan with default fields, so a missing
		/// scan can only be spotted by those defaults.
		/// </summary>
		internal Scan GetScan(long ScanID)
		{
			Scan ScanRecord = new Scan();
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScan()");

				DataSet ds = new DataSet();
				string strSQL = "SELECT * FROM NS_Scans WHERE ID={0}";
				strSQL = FormatSQL(strSQL, ScanID);
				FillDataset(strSQL, ds, "Scan");
				// ID is used as the only filter, so at most one row is expected; if several came
				// back, the last one mapped would win.
				foreach (DataRow dr in ds.Tables["Scan"].Rows)
				{
					ScanRecord = new Scan();
					ScanRecord.ScannerID = Utils.GetString(dr["ScannerID"]);
					ScanRecord.ID = Utils.GetLong(dr["ID"]);
					ScanRecord.SiteID = Utils.GetLong(dr["SiteID"]);
					ScanRecord.TemplateID = Utils.GetLong(dr["TemplateID"]);
					ScanRecord.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
					ScanRecord.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
					ScanRecord.StartTime = Utils.GetDateTime(dr["StartTime"]);
					ScanRecord.EndTime = Utils.GetDateTime(dr["EndTime"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScan()");

			return ScanRecord;
		}

		/// <summary>
		/// Returns the highest ID among finished scans (EndTime set) of one site, or 0 when the
		/// query throws. MAX without GROUP BY yields one row even when nothing matches, with MaxID
		/// NULL in that case, so the result then is whatever Utils.GetLong returns for a null
		/// column.
		/// </summary>
		internal long GetMaxScanID(long SiteID)
		{
			long lngMaxID = 0;

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMaxScanID()");

				DataSet ds = new DataSet();
				string strSQL = "SELECT max(ID) as MaxID FROM NS_Scans WHERE EndTime is not null AND SiteID={0}";
				strSQL = FormatSQL(strSQL, SiteID);
				FillDataset(strSQL, ds, "Scans");
				foreach (DataRow dr in ds.Tables["Scans"].Rows)
				{
					lngMaxID = Utils.GetLong(dr["MaxID"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMaxScanID()");
			}

			return lngMaxID;
		}

		/// <summary>
		/// Maps every scan of a site by its ID. The keys are boxed long values, and a Hashtable
		/// treats a boxed int 5 and a boxed long 5 as different keys. Lookups must therefore pass a
		/// long. On error the table holds whatever rows were added before the failure.
		/// </summary>
		internal Hashtable GetScans(long SiteID)
		{
			Hashtable ScanTable = new Hashtable();
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScan()");

				DataSet ds = new DataSet();
				string strSQL = "SELECT * FROM NS_Scans WHERE SiteID={0}";
				strSQL = FormatSQL(strSQL, SiteID);
				FillDataset(strSQL, ds, "Scan");
				foreach (DataRow dr in ds.Tables["Scan"].Rows)
				{
					Scan ScanRecord = new Scan();
					ScanRecord.ScannerID = Utils.GetString(dr["ScannerID"]);
					ScanRecord.ID = Utils.GetLong(dr["ID"]);
					ScanRecord.TemplateID = Utils.GetLong(dr["TemplateID"]);
					ScanRecord.ScheduledTime = Utils.GetDateTime(dr["ScheduledTime"]);
					ScanRecord.RecurrenceTypeID = Utils.GetLong(dr["RecurrenceTypeID"]);
					ScanRecord.StartTime = Utils.GetDateTime(dr["StartTime"]);
					ScanRecord.EndTime = Utils.GetDateTime(dr["EndTime"]);
					ScanTable[ScanRecord.ID] = ScanRecord;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScan()");

			return ScanTable;
		}

		/// <summary>
		/// Setting EndTime takes the scan out of GetFirstDueScan's result, which requires EndTime
		/// to be null. It also makes the scan count in GetMaxScanID, which considers finished scans
		/// only.
		/// </summary>
		internal void UpdateScanEndTime(long ScanID, DateTime EndTime)
		{
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateScanEndTime()");
			
				string strSQL = "UPDATE NS_Scans SET EndTime={0} WHERE ID={1}";
				ExecuteNonQuery(FormatSQL(strSQL, EndTime, ScanID));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateScanEndTime()");
			}
		}

		/// <summary>
		/// GetFirstDueScan does not look at StartTime, so a scan that has a start time but no end
		/// time is still returned as due.
		/// </summary>
		internal void UpdateScanStartTime(long ScanID, DateTime StartTime)
		{
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateScanStartTime()");
			
				string strSQL = "UPDATE NS_Scans SET StartTime={0} WHERE ID={1}";
				ExecuteNonQuery(FormatSQL(strSQL, StartTime, ScanID));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateScanStartTime()");
			}
		}

		/// <summary>
		/// Creates the scan row through Scan_cr and then inserts one NS_ScanMembers row per member.
		/// The ScannerID sent is always this installation's ID, not ScanRecord.ScannerID. The new
		/// ID is written back into the ScanRecord passed in. A null result from the procedure
		/// returns false before any member is written. The ID passes through Convert.ToInt32, so a
		/// value beyond the int range throws, and the exception is caught and turns into false.
		/// </summary>
		internal bool SaveScan(Scan ScanRecord, ArrayList ScanMembers)
		{
			bool bResult = false;

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.SaveScan()");
			
				// All member statements are formatted first and then run one by one on their own.
				// If the third of five inserts throws, the scan row and the first two members stay
				// in the database and the method returns false.
				ArrayList SQLCollector = new ArrayList(ScanMembers.Count + 1);

				Parameter[] parameters = new Parameter[5];
				parameters[0] = new Parameter("SiteID", DbType.Int32, int.MaxValue, ParameterDirection.Input, ScanRecord.SiteID);
				parameters[1] = new Parameter("ScannerID", DbType.String, int.MaxValue, ParameterDirection.Input, Activation.GetInstallationID());
				parameters[2] = new Parameter("TemplateID", DbType.Int32, int.MaxValue, ParameterDirection.Input, ScanRecord.TemplateID);
				parameters[3] = new Parameter("ScheduledTime", DbType.DateTime, 1, ParameterDirection.Input, ScanRecord.ScheduledTime);
				parameters[4] = new Parameter("RecurrenceTypeID", DbType.Int32, 1, ParameterDirection.Input, ScanRecord.RecurrenceTypeID);

				object objResult=null;
				ExecuteStoredProcedure("Scan_cr", parameters, out objResult);

				if (objResult==null)
				{
					return false;
				}

				ScanRecord.ID = Convert.ToInt32(objResult.ToString());

				foreach (ScanMember NSM in ScanMembers)
				{
					SQLCollector.Add(FormatSQL("insert into NS_ScanMembers(ScanID, Target, TargetTypeID) values ({0}, {1}, {2})", ScanRecord.ID, NSM.Target, NSM.TargetTypeID));
				}

				foreach (string strSQL in SQLCollector)
				{
					ExecuteNonQuery(strSQL);
				}

				bResult = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.SaveScan()");
		
			return bResult;
		}

		/// <summary>
		/// ScanID on each member is taken from the argument rather than from the row. With no
		/// matching rows, or on error, the list is empty or partly filled.
		/// </summary>
		internal ArrayList GetScanMembers(long ScanID)
		{
			ArrayList ScanMembers = new ArrayList();
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScanMembers()");
				DataSet ds = new DataSet();
				string strSQL = "SELECT * FROM NS_ScanMembers WHERE ScanID = {0}";
				strSQL = FormatSQL(strSQL, ScanID);
				FillDataset(strSQL, ds, "Results");
				foreach (DataRow dr in ds.Tables["Results"].Rows)
				{
					ScanMember NSM = new ScanMember();
					NSM.ScanID = ScanID;
					NSM.Target = Utils.GetString(dr["Target"]);
					NSM.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					ScanMembers.Add(NSM);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScanMembers()");

			return ScanMembers;
		}

		/// <summary>
		/// Reads every row of NS_Machines, with no site or scan filter, and keeps those whose
		/// upper-cased Target is found in WantedNames. ArrayList.Contains compares with string
		/// equality, which is case-sensitive, so WantedNames must already hold upper-case names. A
		/// stored "pc01" becomes "PC01" and matches only an entry "PC01". The member keeps the
		/// Target as stored, not upper-cased.
		/// </summary>
		internal ArrayList GetMachineScanMembers(ArrayList WantedNames, long ScanID)
		{
			ArrayList ScanMembers = new ArrayList();
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachineScanMembers()");
				DataSet ds = new DataSet();
				string strSQL = FormatSQL("SELECT * FROM NS_Machines", new object[]{});
				FillDataset(strSQL, ds, "Targets");

				foreach (DataRow dr in ds.Tables["Targets"].Rows)
				{
					string strTemp = Utils.GetString(dr["Target"]).ToUpper();
					if (WantedNames.Contains(strTemp))
					{
						ScanMember NSM = new ScanMember();
						NSM.ScanID = ScanID;
						NSM.Target = Utils.GetString(dr["Target"]);
						NSM.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
						ScanMembers.Add(NSM);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachineScanMembers()");

			return ScanMembers;
		}

		/// <summary>
		/// Removes NS_Results rows before NS_MachineScans rows for the scan. If the first delete
		/// throws, the second never runs, and the scan row itself is not touched.
		/// </summary>
		internal void DeleteResultsForScan(long ScanID)
		{
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.DeleteResultsForScan()");
			
				string strSQL = "DELETE FROM NS_Results WHERE ScanID={0}";
				ExecuteNonQuery(FormatSQL(strSQL, ScanID));
			
				strSQL = "DELETE FROM NS_MachineScans WHERE ScanID={0}";
				ExecuteNonQuery(FormatSQL(strSQL, ScanID));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.DeleteResultsForScan()");
			}
		}

		/// <summary>
		/// Schedules the next run of a recurring scan and copies the previous scan's members onto
		/// it. Returns false for RecurrenceTypeID 1, or when Scan_cr returns null or anything
		/// throws. Only a successful member copy returns true.
		/// </summary>
		internal bool CreateNextScanOccurrence(Scan LastScan)
		{
			bool bResult = false;
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.CreateNextScanOccurrence()");
			
				DateTime NewScanTime;

				// The time is stepped forward until it is no longer before now, so missed runs are
				// skipped rather than replayed. Weekly (3) from Monday 09:00, checked on
				// Wednesday, gives next Monday 09:00. A time already at or after now is kept as
				// is. Monthly steps use AddMonths, which clamps to the month's last day: January
				// 31 becomes February 28 or 29, and later steps continue from that day.
				NewScanTime = LastScan.ScheduledTime;
				while (NewScanTime < DateTime.Now)
				{
					switch (LastScan.RecurrenceTypeID)
					{
						case 1:
							return false;
						case 2:
							NewScanTime = NewScanTime.AddDays(1);
							break;
						case 3:
							NewScanTime = NewScanTime.AddDays(7);
							break;
						case 4:
							NewScanTime = NewScanTime.AddMonths(1);
							break;
						default:
							break;
					}
				}
				// The ScannerID is again this installation's ID, while site, template and
				// recurrence are carried over from LastScan.
				Parameter[] parameters = new Parameter[5];
				parameters[0] = new Parameter("SiteID", DbType.Int32, int.MaxValue, ParameterDirection.Input, LastScan.SiteID);
				parameters[1] = new Parameter("ScannerID", DbType.String, int.MaxValue, ParameterDirection.Input, Activation.GetInstallationID());
				parameters[2] = new Parameter("TemplateID", DbType.Int32, int.MaxValue, ParameterDirection.Input, LastScan.TemplateID);
				parameters[3] = new Parameter("ScheduledTime", DbType.DateTime, 1, ParameterDirection.Input, NewScanTime);
				parameters[4] = new Parameter("RecurrenceTypeID", DbType.Int32, 1, ParameterDirection.Input, LastScan.RecurrenceTypeID);

				object objResult=null;
				ExecuteStoredProcedure("Scan_cr", parameters, out objResult);

				if (objResult==null)
				{
					return false;
				}

				int NewScanID = Convert.ToInt32(objResult.ToString());
				// Copies the member rows in a single INSERT ... SELECT from the previous scan's ID
				// to the new one, so the new scan targets exactly what the last one did.
				string strSQL = "insert into NS_ScanMembers(ScanID, Target, TargetTypeID) select {0}, Target, TargetTypeID from NS_ScanMembers where ScanID = {1}";
				strSQL = FormatSQL(strSQL, NewScanID, LastScan.ID);	
				// A failure here is logged, but the new scan row created above stays in the
				// database. The end trace is written only from this finally, so an early return or
				// a failure before this point skips it.
				try
				{
					ExecuteNonQuery(strSQL);
					bResult = true;
				}
				catch (Exception ex)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
				}
				finally
				{	
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.CreateNextScanOccurrence()");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			return bResult;
		}

		/// <summary>
		/// Records IP addresses for machines of a site, taking a Hashtable of target name to
		/// address. Names are resolved to NS_Machines IDs through a case-sensitive Hashtable index.
		/// A machine that already has an NS_9xMachines row is updated, and any other is inserted.
		/// </summary>
		internal void UpdateWin9x(Hashtable Windows9x, long SiteID)
		{
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateWin9x()");

				//get index of target names and IDs
				string strSQL = "SELECT * FROM NS_Machines WHERE SiteID = {0}";
				strSQL = FormatSQL(strSQL, SiteID);
				DataSet ds = new DataSet();
				Hashtable NameIndex = new Hashtable();

				FillDataset(strSQL, ds, "Machines");
				foreach (DataRow dr in ds.Tables["Machines"].Rows)
				{
					string Target = Utils.GetString(dr["Target"]);
					long MachineID = Utils.GetLong(dr["ID"]);
					NameIndex[Target] = MachineID;
				}

				//get IDs where we have win9x records already
				ds = new DataSet();
				// All NS_9xMachines rows are read, not only those of this site, so a machine ID
				// known from any site counts as existing.
				strSQL = "SELECT * FROM NS_9xMachines";
				FillDataset(strSQL, ds, "Machines");
				ArrayList Win9xIDList = new ArrayList();
				foreach (DataRow dr in ds.Tables["Machines"].Rows)
				{
					Win9xIDList.Add(Utils.GetLong(dr["MachineID"]));
				}

				//cache IDs to the win9x update table
				foreach (string strKey in Windows9x.Keys)
				{
					// A name missing from the site index gives null here, which Convert.ToInt64
					// turns into 0, so its address is stored or updated under MachineID 0.
					long lngID = Convert.ToInt64(NameIndex[strKey]);
					string IPAddress = Convert.ToString(Windows9x[strKey]);
					// Both the list entries and lngID are boxed long values, so Contains matches
					// on the numeric value.
					if (Win9xIDList.Contains(lngID))
					{
						strSQL = FormatSQL("UPDATE NS_9xMachines SET IPAddress={0} WHERE MachineID={1}", IPAddress, lngID);
						ExecuteNonQuery(strSQL);
					}
					else
					{
						strSQL = FormatSQL("INSERT INTO NS_9xMachines (MachineID, IPAddress) VALUES ({0}, {1})", lngID, IPAddress);
						ExecuteNonQuery(strSQL);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.Auto()");
			}
		}

		/// <summary>
		/// Returns target name to IP address for every NS_9xMachines row joined to its machine,
		/// across all sites. If two machines share a Target name, the row read last sets the
		/// address.
		/// </summary>
		internal Hashtable GetWin9x()
		{
			Hashtable Win9xs = new Hashtable();
			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesOrderedByID()");

				DataSet ds = new DataSet();

				string strSQL = "SELECT m.Target as Target, x.IPAddress as IPAddress FROM NS_9xMachines x, NS_Machines m WHERE x.MachineID=m.ID";
				FillDataset(strSQL, ds, "Machines");
				foreach (DataRow dr in ds.Tables["Machines"].Rows)
				{
					Win9xs[Utils.GetString(dr["Target"])] = Utils.GetString(dr["IPAddress"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesOrderedByID()");

			return Win9xs;
		}

		internal void ValidateWMIProperties()
		{
		}

		/// <summary>
		/// Fills three lookup tables from NS_WMIProperties and NS_WMIClasses. PropertyNames maps a
		/// property ID to its name, PropertyIDs maps a property ID to its WMIClassID, and ClassIDs
		/// maps a class ID to the class Name. To get a property's class name, read
		/// ClassIDs[PropertyIDs[id]]. Keys are boxed longs.
		/// </summary>
		internal void GetWMIInformation(out Hashtable PropertyNames, out Hashtable PropertyIDs, out Hashtable ClassIDs)
		{
			PropertyIDs = new Hashtable();
			ClassIDs = new Hashtable();
			PropertyNames = new Hashtable();

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetProperties()");
			
				DataSet ds = new DataSet();
				string strSQL = "SELECT * from NS_WMIProperties";
				FillDataset(strSQL, ds, "Properties");
				foreach (DataRow dr in ds.Tables["Properties"].Rows)
				{
					long lngID = Utils.GetLong(dr["ID"]);
					string strProperty = Utils.GetString(dr["Property"]);
					long lngClass = Utils.GetLong(dr["WMIClassID"]);
					PropertyIDs[lngID] = lngClass;
					PropertyNames[lngID] = strProperty;
				}

				ds = new DataSet();
				strSQL = "SELECT * from NS_WMIClasses";
				FillDataset(strSQL, ds, "Classes");

				foreach (DataRow dr in ds.Tables["Classes"].Rows)
				{
					long lngID = Utils.GetLong(dr["ID"]);
					string strProperty = Utils.GetString(dr["Name"]);
					ClassIDs[lngID] = strProperty;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);

				// All three tables are replaced by empty ones, so a caller never receives
				// properties without their classes after a failure partway.
				PropertyIDs = new Hashtable();
				ClassIDs = new Hashtable();
				PropertyNames = new Hashtable();
			}

			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetProperties()");
		}

		/// <summary>
		/// Returns the highest ID in NS_WMIProperties, or 0 when the query throws. With an empty
		/// table, the single NULL MaxID is handled as in GetMaxScanID.
		/// </summary>
		internal long GetMaxWMIID()
		{
			long lngMaxID = 0;

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMaxWMIID()");

				DataSet ds = new DataSet();
				string strSQL = "SELECT max(ID) as MaxID FROM NS_WMIProperties";
				FillDataset(strSQL, ds, "ID");
				foreach (DataRow dr in ds.Tables["ID"].Rows)
				{
					lngMaxID = Utils.GetLong(dr["MaxID"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMaxWMIID()");
			}

			return lngMaxID;
		}
	}
}
