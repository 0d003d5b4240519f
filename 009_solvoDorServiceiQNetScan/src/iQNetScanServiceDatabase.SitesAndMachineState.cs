/*
 * Reads and writes the scanner's site and server registration, per-machine scan state, scan
 * lookups and change reports, all built on the base class's FillDataset, FormatSQL, GetValue,
 * ExecuteNonQuery and ExecuteStoredProcedure helpers. Most readers catch every exception, trace it
 * and return whatever they had gathered, so callers get an empty collection, zero or null rather
 * than an error. CreateSiteAndServer chains the site lookup, scanner lookup and licence update
 * into one startup registration that ends in a server cleanup procedure. A machine's scan row must
 * be inserted by InsertMachineState before UpdateMachineState can change it. The report queries
 * join changes to a scan by matching their DateChanged to the scan's StartTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Diagnostics;

using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Summary description for iQNetScanServiceDatabase.
	/// </summary>
	partial class iQNetScanServiceDatabase : iQDatabase
	{
		/// <summary>
		/// Builds a table keyed by upper-cased category name whose values are ArrayLists of
		/// software names, filled in software-name order because the query sorts by Software. Any
		/// exception is swallowed with no trace, so a failed query returns an empty or partly
		/// filled table.
		/// </summary>
		internal Hashtable GetCategorizedSoftwareKeyedByNameToUpper()
		{
			Hashtable htSoftware = new Hashtable();

			try
			{
				DataSet dataset = new DataSet();
				string sql = @"select s.Name as Software, c.Name as Category from NS_SoftwareCategories c, NS_Software s WHERE c.ID=s.SoftwareCategoryID order by Software";
				FillDataset(sql, dataset, "Categories");

				foreach (DataRow dr in dataset.Tables["Categories"].Rows)
				{
					// Upper-casing the key makes categories that differ only in case share one
					// list, e.g. "Games" and "GAMES" both land under "GAMES".
					string category = Utils.GetString(Utils.GetString(dr["Category"])).ToUpper();
					ArrayList names = (ArrayList)htSoftware[category];
					if (names == null)
						names = new ArrayList();  // create new name list for given category
					names.Add(Utils.GetString(dr["Software"]));
					// Storing the list back only matters for a newly created list; an existing
					// list was already changed in place by Add.
					htSoftware[category] = names;				
				}
			}
			catch (Exception ex)
			{
			}

			return htSoftware;
		}

		/// <summary>
		/// Returns each ScannerID in IQ_Servers once; duplicates are dropped with
		/// ArrayList.Contains, a linear scan per row. CreateSiteAndServer uses this list to decide
		/// whether this installation still needs to be registered.
		/// </summary>
		internal ArrayList GetScannerIDs()
		{
			ArrayList alScannerIDs = new ArrayList();

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSiteServers()");

				DataSet dataset = new DataSet();
				string sql = FormatSQL("SELECT ScannerID FROM IQ_Servers");
				FillDataset(sql, dataset, "ScannerID");

				foreach(DataRow dr in dataset.Tables["ScannerID"].Rows)
				{
					string ScannerID = Utils.GetString(dr["ScannerID"]);
					if (!alScannerIDs.Contains(ScannerID))
						alScannerIDs.Add(ScannerID);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSiteServers()");
			}

			return alScannerIDs;
		}


		/// <summary>
		/// Maps each upper-cased SiteAlias to its ID as a boxed long. When two aliases differ only
		/// in case, the later row overwrites the earlier one. CreateSiteAndServer unboxes the
		/// values with a (long) cast, so they must stay long.
		/// </summary>
		internal Hashtable GetSiteIDsKeyedByNameToUpper()
		{
			Hashtable httbl = new Hashtable();

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSiteNamesKeyedByID()");

				DataSet dataset = new DataSet();
				string sql = "SELECT ID, SiteAlias FROM IQ_Sites";
				FillDataset(sql, dataset, "Sites");

				foreach(DataRow dr in dataset.Tables["Sites"].Rows)
				{
					long ID = Utils.GetLong(dr["ID"]);
					string Site = Utils.GetString(dr["SiteAlias"]);
					httbl[Site.ToUpper()] = ID;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSiteNamesKeyedByID()");
			}


			return httbl;
		}

		/// <summary>
		/// Lists the site IDs linked to this installation's scanner ID in IQ_ServerSites, in row
		/// order with no de-duplication; an error leaves the list empty or partial.
		/// </summary>
		internal ArrayList GetSiteIDs()
		{
			ArrayList alSiteIDs = new ArrayList();

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSiteID()");

				DataSet dataset = new DataSet();
				string sql = FormatSQL("SELECT SiteID FROM IQ_ServerSites WHERE ScannerID = {0}", solvoDor.Activation.GetInstallationID());
				FillDataset(sql, dataset, "Site");

				foreach(DataRow dr in dataset.Tables["Site"].Rows)
				{
					alSiteIDs.Add(Utils.GetLong(dr["SiteID"]));
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSiteID()");
			}

			return alSiteIDs;
		}

		/// <summary>
		/// Looks up a site ID by exact SiteAlias. It returns 0 when no row matches or the query
		/// fails, and the last row wins when several match.
		/// </summary>
		internal long GetSiteID(string SiteName)
		{
			long SiteID = 0;

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSiteID()");

				DataSet dataset = new DataSet();
				string sql = FormatSQL("SELECT ID FROM IQ_Sites WHERE SiteAlias = {0}", SiteName);
				FillDataset(sql, dataset, "Site");

				foreach(DataRow dr in dataset.Tables["Site"].Rows)
				{
					SiteID = Utils.GetLong(dr["ID"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSiteID()");
			}

			return SiteID;
		}

		/// <summary>
		/// Reverse of GetSiteID: returns the alias for an ID, or an empty string when nothing
		/// matches or the query fails.
		/// </summary>
		internal string GetSiteName(long SiteID)
		{
			string SiteName = "";

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSiteName()");

				DataSet dataset = new DataSet();
				string sql = FormatSQL("SELECT SiteAlias FROM IQ_Sites WHERE ID = {0}", SiteID);
				FillDataset(sql, dataset, "Site");

				foreach(DataRow dr in dataset.Tables["Site"].Rows)
				{
					SiteName = Utils.GetString(dr["SiteAlias"]);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSiteName()");
			}

			return SiteName;
		}

		/// <summary>
		/// Groups IQ_ServerSites into a table keyed by boxed long SiteID, each value a list of
		/// distinct scanner IDs. Lookups must use a long key: a boxed int 5 does not equal a boxed
		/// long 5, so httbl[5] would return null.
		/// </summary>
		internal Hashtable GetServerScannerIDsKeyedBySiteID()
		{
			Hashtable httbl = new Hashtable();

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetServersKeyedBySiteID()");

				DataSet dataset = new DataSet();
				string sql = "SELECT SiteID, ScannerID FROM IQ_ServerSites";
				FillDataset(sql, dataset, "Sites");

				foreach(DataRow dr in dataset.Tables["Sites"].Rows)
				{
					long ID = Utils.GetLong(dr["SiteID"]);
					string alias = Utils.GetString(dr["ScannerID"]);
					// A missing key yields null, which starts a new list for that site.
					ArrayList AliasList = (ArrayList)httbl[ID];
					if (AliasList == null)
					{
						AliasList = new ArrayList();
					}
					if (!AliasList.Contains(alias))
					{
						AliasList.Add(alias);
					}
					httbl[ID] = AliasList;				
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetServersKeyedBySiteID()");
			}


			return httbl;
		}

		/// <summary>
		/// Registers this installation at startup: resolves or creates the site, inserts the server
		/// row if missing, refreshes its licence limit and runs Server_Cleanup. Returns true only
		/// when every step completes; any exception is traced and gives false, and rows inserted
		/// before the failure stay in place.
		/// </summary>
		internal bool CreateSiteAndServer()
		{
			bool Result = false;

			try
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.CreateSiteAndServer()");

				// alias's to use for this server
				// - Computer Name
				// - Site Name (if exists)
				// - Scanner ID

				// computer name most alias
				string ComputerName = System.Environment.GetEnvironmentVariable("COMPUTERNAME");

				// the site name should match a SiteName in the Sites table
				// reconcile site name apply site ID on server
				string SiteName = solvoDor.Config.GetValue("Site", System.Environment.GetEnvironmentVariable("USERDOMAIN"));

				// The installation ID is the scanner ID used as the key in IQ_Servers and
				// IQ_ServerSites.
				string ScannerID = solvoDor.Activation.GetInstallationID();

				// A null site name ends registration before any database write.
				if (SiteName == null)
					return false;

				Hashtable SitesKeyedByName = GetSiteIDsKeyedByNameToUpper();

				long SiteID = 0;
				// An empty site name leaves SiteID at 0, so the server is registered without a
				// site link.
				if (SiteName.Length > 0)
				{
					if (SitesKeyedByName[SiteName.ToUpper()] == null)
					{
						// site doesn't exist, so create a new site id
						// and insert to index, get the sequence id
						SiteID = GetNextSequenceValue("SiteID");

						// The new site takes the next "SiteID" sequence value and keeps the alias
						// as configured, not upper-cased.
						string InsertSite = "INSERT INTO IQ_Sites (ID, SiteAlias) VALUES ({0}, {1})";
						ExecuteNonQuery(FormatSQL(InsertSite, SiteID, SiteName));
					}
					else
					{
						// The cast requires a boxed long, which GetSiteIDsKeyedByNameToUpper
						// supplies.
						SiteID = (long)SitesKeyedByName[SiteName.ToUpper()];
					}
				}


				ArrayList alScannerIDs = GetScannerIDs();
				// The server row and its site link are written only on first registration; an
				// existing server keeps its alias and link even if the configured site later
				// changes.
				if (! alScannerIDs.Contains(ScannerID))
				{
					// scanner id does not exist so insert it
					string InsertServer = "INSERT INTO IQ_Servers (ScannerID, ServerAlias, LicensedFor) VALUES ({0}, {1}, {2})";
					ExecuteNonQuery(FormatSQL(InsertServer, ScannerID, ComputerName, solvoDor.Activation.ProductLimit));


					// insert REF with scanner id with Site ID
					if (SiteName.Length > 0 && SiteID > 0)
					{
						// Reached only when a site was resolved, since SiteID stays 0 for an empty
						// name.
						string InsertServerSite = "INSERT INTO IQ_ServerSites (ScannerID, SiteID) VALUES ({0}, {1})";
						ExecuteNonQuery(FormatSQL(InsertServerSite, ScannerID, SiteID));
					}
				}

				// Runs on every start, so an already registered server's LicensedFor follows the
				// current product limit.
				UpdateLicensedFor();

				// Clean up machines and ranges
				Parameter[] pa = new iQDatabase.Parameter[2];
				// Server_Cleanup receives the computer name (size 50) and scanner ID (size 32) as
				// string inputs.
				pa[0] = new iQDatabase.Parameter("ServerAlias", DbType.String, 50, ParameterDirection.Input, ComputerName);
				pa[1] = new iQDatabase.Parameter("ScannerID", DbType.String, 32, ParameterDirection.Input, ScannerID);
				ExecuteStoredProcedure("Server_Cleanup", pa);

				Result = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.CreateSiteAndServer()");
			}

			return Result;

		}

		/// <summary>
		/// Overwrites LicensedFor for this installation's row. It has no try/catch, so failures
		/// reach the caller; CreateSiteAndServer catches them.
		/// </summary>
		internal void UpdateLicensedFor()
		{
			// Update license 
			string Update = "UPDATE IQ_Servers SET LicensedFor = {0} WHERE ScannerID = {1}";
			ExecuteNonQuery(FormatSQL(Update, solvoDor.Activation.ProductLimit, solvoDor.Activation.GetInstallationID()));
		}


		/// <summary>
		/// Seeds NS_Software once. It returns early when the AutoSoftware setting is false (default
		/// "Y") or the table already has rows, then loads the provider-specific bulk data. It has
		/// no try/catch.
		/// </summary>
		internal void CommitBulkData()
		{
			if (! Utils.GetBool(solvoDor.Config.GetValue("AutoSoftware", "Y")))
				return;

			if (Utils.GetInt(GetValue("SELECT COUNT(ID) FROM NS_Software")) > 0)
				return;

			if (this.isMySQL)
				new BulkData().MySqlSoftware();
			else if (this.isSQLServer)
				new BulkData().SqlSoftware();

			// Aligns both SoftwareID sequence rows with the highest loaded ID. For example, if the
			// bulk load ends at ID 1200, NS_Sequences and the temp row whose GUID is "FIRST" both
			// get CurrentValue 1200.
			int MaxID = Utils.GetInt(GetValue("SELECT MAX(ID) FROM NS_Software"));
			string SequenceUpdate = "UPDATE NS_Sequences SET CurrentValue = {0} WHERE Name = {1}";
			ExecuteNonQuery(FormatSQL(SequenceUpdate, MaxID, "SoftwareID"));
			// update temp sequences
			string TempSequenceUpdate = "UPDATE NS_SequencesTemp SET CurrentValue = {0} WHERE Name = {1} AND GUID = {2}";
			ExecuteNonQuery(FormatSQL(TempSequenceUpdate, MaxID, "SoftwareID", "FIRST"));
		}

		/// <summary>
		/// Writes one IQ_ScanFailures row per target whose message is non-empty. The inner catch
		/// lets other targets continue after one insert fails. The outer catch covers the loop
		/// itself: a non-string key throws InvalidCastException in the foreach cast and stops the
		/// remaining entries.
		/// </summary>
		public void CreateScanFailureEntries1(Hashtable failures, int PluginID, long ScanID, long SiteID, DateTime ScanDate)
		{
			try
			{
				foreach (string target in failures.Keys)
				{
					try
					{

						string ErrorMessage = Utils.GetString(failures[target]);
						if (ErrorMessage == null || ErrorMessage.Length < 1)
							continue;
						string sql = @"INSERT INTO IQ_ScanFailures (PluginID, ScanID, SiteID, Target, ScanError, ScanDate) VALUES ({0}, {1}, {2}, {3}, {4}, {5})";
						ExecuteNonQuery(FormatSQL(sql, PluginID, ScanID, SiteID, target, ErrorMessage, ScanDate));
					}
					catch(Exception ex)
					{
						Trace.WriteLine("Unable to write scan failure, " + ex);
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Unable to write scan failures, " + ex);
			}
		}

		/// <summary>
		/// Start machine scan
		/// </summary>
		/// <param name="MachineID"></param>
		/// <param name="ScanID"></param>
		/// <param name="State"></param>
		/// <param name="SubState"></param>
		internal void InsertMachineState(long MachineID, long ScanID, iQNetScan.States State, iQNetScan.SubStates SubState, string Error)
		{
			// insert machine scan state
			string sql = @"INSERT INTO NS_MachineScans (MachineID, ScanID, StatusEnumID, SubStatusEnumID, Error) VALUES ({0}, {1}, {2}, {3}, {4});";
			// Adds the machine's row for this scan, storing both enums as their integer values;
			// UpdateMachineState later changes this row.
			ExecuteNonQuery(FormatSQL(sql, MachineID, ScanID, (int)State, (int)SubState, Error));
		}

		/// <summary>
		/// Update machine scan status
		/// </summary>
		/// <param name="MachineID"></param>
		/// <param name="ScanID"></param>
		/// <param name="State"></param>
		/// <param name="SubState"></param>
		internal void UpdateMachineState(long MachineID, long ScanID, iQNetScan.States State, iQNetScan.SubStates SubState, string Error)
		{
			// Argument order matches the placeholders: state, substate and error first, then the
			// MachineID and ScanID filter. If no row was inserted first, the UPDATE matches
			// nothing and raises no error.
			string sql = @"UPDATE NS_MachineScans SET StatusEnumID = {0}, SubStatusEnumID = {1}, Error = {2} WHERE MachineID = {3} AND ScanID = {4};";
			ExecuteNonQuery(FormatSQL(sql, (int)State, (int)SubState, Error, MachineID, ScanID));
		}

		/// <summary>
		/// Update machine IP address
		/// </summary>
		/// <param name="MachineID"></param>
		/// <param name="IPAddress"></param>
		internal void UpdateMachineIPAddress(long MachineID, string IPAddress)
		{
			// Machine_up takes a fixed list of 14 parameters that must match the procedure in
			// order and type. Only MachineID, LastSeen and IPAddress carry values; the rest are
			// DBNull, and AllowNulls is false. Int64 parameters use int.MaxValue as their size.
			Parameter[] pa = new iQDatabase.Parameter[14];
			pa[0] = new iQDatabase.Parameter("MachineID", DbType.Int64, int.MaxValue, ParameterDirection.Input, MachineID);
			pa[1] = new iQDatabase.Parameter("SiteID", DbType.Int64, int.MaxValue, ParameterDirection.Input, DBNull.Value);
			pa[2] = new iQDatabase.Parameter("Target", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[3] = new iQDatabase.Parameter("TargetTypeID", DbType.Int64, int.MaxValue, ParameterDirection.Input, DBNull.Value);
			// LastSeen is stamped with local time at the call, unlike UpdateMachineSeen, which
			// takes the time from its caller.
			pa[4] = new iQDatabase.Parameter("LastSeen", DbType.DateTime, 4, ParameterDirection.Input, DateTime.Now);
			pa[5] = new iQDatabase.Parameter("Username", DbType.String, 50, ParameterDirection.Input, DBNull.Value);
			pa[6] = new iQDatabase.Parameter("CPU", DbType.String, 20, ParameterDirection.Input, DBNull.Value);
			pa[7] = new iQDatabase.Parameter("RAM", DbType.String, 20, ParameterDirection.Input, DBNull.Value);
			pa[8] = new iQDatabase.Parameter("OS", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[9] = new iQDatabase.Parameter("ServicePack", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[10] = new iQDatabase.Parameter("SerialNumber", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[11] = new iQDatabase.Parameter("IPAddress", DbType.String, 60, ParameterDirection.Input, IPAddress);
			pa[12] = new iQDatabase.Parameter("Monitor", DbType.String, 1, ParameterDirection.Input, DBNull.Value);
			pa[13] = new iQDatabase.Parameter("AllowNulls", DbType.Boolean, 1, ParameterDirection.Input, false);
			ExecuteStoredProcedure("Machine_up", pa);			
		}

		internal void UpdateMachineSeen(long MachineID, DateTime Time)
		{
			// update last seen time
			Parameter[] pa = new iQDatabase.Parameter[14];
			// Same Machine_up parameter layout as UpdateMachineIPAddress, with the caller's time
			// as LastSeen and IPAddress left DBNull.
			pa[0] = new iQDatabase.Parameter("MachineID", DbType.Int64, int.MaxValue, ParameterDirection.Input, MachineID);
			pa[1] = new iQDatabase.Parameter("SiteID", DbType.Int64, int.MaxValue, ParameterDirection.Input, DBNull.Value);
			pa[2] = new iQDatabase.Parameter("Target", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[3] = new iQDatabase.Parameter("TargetTypeID", DbType.Int64, int.MaxValue, ParameterDirection.Input, DBNull.Value);
			pa[4] = new iQDatabase.Parameter("LastSeen", DbType.DateTime, 4, ParameterDirection.Input, Time);
			pa[5] = new iQDatabase.Parameter("Username", DbType.String, 50, ParameterDirection.Input, DBNull.Value);
			pa[6] = new iQDatabase.Parameter("CPU", DbType.String, 20, ParameterDirection.Input, DBNull.Value);
			pa[7] = new iQDatabase.Parameter("RAM", DbType.String, 20, ParameterDirection.Input, DBNull.Value);
			pa[8] = new iQDatabase.Parameter("OS", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[9] = new iQDatabase.Parameter("ServicePack", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[10] = new iQDatabase.Parameter("SerialNumber", DbType.String, 100, ParameterDirection.Input, DBNull.Value);
			pa[11] = new iQDatabase.Parameter("IPAddress", DbType.String, 60, ParameterDirection.Input, DBNull.Value);
			pa[12] = new iQDatabase.Parameter("Monitor", DbType.String, 1, ParameterDirection.Input, DBNull.Value);
			pa[13] = new iQDatabase.Parameter("AllowNulls", DbType.Boolean, 1, ParameterDirection.Input, false);
			ExecuteStoredProcedure("Machine_up", pa);			
		}

		internal void AddMachineScan(long MachineID, long ScanID)
		{
		}

		/// <summary>
		/// Clear expired data
		/// </summary>
		internal void ExpireData_de()
		{
			// ExpireData_de is called with no parameters; a failure is traced with only its
			// message and not rethrown.
			try
			{
				// call the stored procedure
				ExecuteStoredProcedure("ExpireData_de", null);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to clear expired data, " + ex.Message);
			}
		}

		/// <summary>
		/// Determine last two monthly scan id's
		/// </summary>
		/// <param name="ScanID1"></param>
		/// <param name="ScanID2"></param>
		internal void Last2MonthlyScans(out long ScanID1, out long ScanID2)
		{
			// Both outputs stay 0 when no scans exist or the query fails, and with only one scan
			// ScanID1 stays 0.
			ScanID1 = 0;
			ScanID2 = 0;

			try
			{
				// Takes this installation's two scans of type 2 with the latest EndTime, newest
				// first.
				string sql = FormatSQL("SELECT TOP 2 ID FROM NS_Scans WHERE ScanTypeEnumID = 2 AND ScannerID = {0} ORDER BY EndTime DESC", solvoDor.Activation.GetInstallationID());
				// MySQL has no TOP clause, so the same query is rewritten with LIMIT 2.
				if (this.isMySQL)
				{
					sql = FormatSQL("SELECT ID FROM NS_Scans WHERE ScanTypeEnumID = 2 AND ScannerID = {0} ORDER BY EndTime DESC LIMIT 2", solvoDor.Activation.GetInstallationID());
				}
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Scans");
				int row = 0;
				foreach (DataRow dr in ds.Tables["Scans"].Rows)
				{
					// Row 0 is the newest, so ScanID2 is the latest scan and ScanID1 the one
					// before. For example, IDs 57 then 42 give ScanID2 = 57 and ScanID1 = 42.
					if (row == 1)
					{ 
						ScanID1 = System.Convert.ToInt64(dr["ID"]);
					}
					else if (row == 0)
					{
						ScanID2 = System.Convert.ToInt64(dr["ID"]);
					}
					row++;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		internal Scan CurrentMonthlyScan(long SiteID)
		{
			Scan current = null;
			try
			{

				DateTime Now = DateTime.Now;
				// Finds the type 2 scan for the site whose window strictly contains the current
				// local time, so a scan starting or ending exactly now is not matched.
				string sql = FormatSQL("SELECT ID FROM NS_Scans WHERE ScanTypeEnumID = 2 AND StartTime < {0} AND EndTime > {0} AND SiteID = {1};", Now, SiteID);
				object o = GetValue(sql);
				// A null value means no matching scan, so null is returned. A DBNull value would
				// make Convert.ToInt64 throw, and the catch also returns null.
				if (o == null)
					return current;
				current = GetScan(System.Convert.ToInt64(o));
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}

			return current;
		}

		internal Scan CurrentWeeklyScan(long SiteID)
		{
			Scan current = null;
			try
			{

				DateTime Now = DateTime.Now;
				// Same lookup as CurrentMonthlyScan, but for ScanTypeEnumID 1.
				string sql = FormatSQL("SELECT ID FROM NS_Scans WHERE ScanTypeEnumID = 1 AND StartTime < {0} AND EndTime > {0} AND SiteID = {1};", Now, SiteID);
				object o = GetValue(sql);
				if (o == null)
					return current;
				current = GetScan(System.Convert.ToInt64(o));
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}

			return current;
		}

		/// <summary>
		/// Lists property-level changes for machines in the given scan, with current and previous
		/// values. Only changes whose DateChanged equals the scan's StartTime are included. The two
		/// dialects differ only in identifier quoting: backticks for MySQL, square brackets for SQL
		/// Server.
		/// </summary>
		internal DataSet ScanComparisonReport(Scan objScan)
		{
			DataSet dataset = new DataSet();
			try
			{
				string sql = "";

				if (this.isMySQL)
				{
					sql = "SELECT c.DateChanged, m.Target, m.ID, c.ChangeEnumID, w.Name, p.ID AS `WMIPropertyID`, p.`Property`, i.Instance, v1.ID, v1.ResultValue AS `Current`, v2.ResultValue AS `Previous` FROM NS_ChangeDetail AS c \n" +
"INNER JOIN NS_ResultInstances AS i \n" +
"ON i.ID=c.ResultInstanceID\n" +
"INNER JOIN NS_WMIProperties AS p \n" +
"ON p.ID=c.WMIPropertyID\n" +
"INNER JOIN NS_WMIClasses AS w\n" +
"ON p.WMIClassID=w.ID\n" +
"INNER JOIN NS_Machines AS m \n" +
"ON m.ID=c.MachineID\n" +
"INNER JOIN NS_MachineScans AS sm \n" +
"ON c.MachineID = sm.MachineID AND sm.ScanID = " + objScan.ID + "\n" +
"LEFT JOIN NS_ResultValues AS v1 \n" +
"ON v1.ID = c.ResultValueID\n" +
"LEFT JOIN NS_ResultValues AS v2 \n" +
"ON v2.ID = c.PreviousResultValueID \n" +
FormatSQL(@"WHERE c.DateChanged = {0} GROUP BY c.DateChanged, m.Target, m.ID, c.ChangeEnumID, w.Name, p.ID, p.`Property`, i.Instance, v1.ID, v1.ResultValue, v2.ResultValue ORDER BY m.Target, i.Instance, p.Property;", objScan.StartTime);
				}
				else if (this.isSQLServer)
				{
					sql = "SELECT c.DateChanged, m.Target, m.ID, c.ChangeEnumID, w.Name, p.ID AS [WMIPropertyID], p.[Property], i.Instance, v1.ID, v1.ResultValue AS [Current], v2.ResultValue AS [Previous] FROM NS_ChangeDetail AS c \n" +
"INNER JOIN NS_ResultInstances AS i \n" +
"ON i.ID=c.ResultInstanceID\n" +
"INNER JOIN NS_WMIProperties AS p \n" +
"ON p.ID=c.WMIPropertyID\n" +
"INNER JOIN NS_WMIClasses AS w\n" +
"ON p.WMIClassID=w.ID\n" +
"INNER JOIN NS_Machines AS m \n" +
"ON m.ID=c.MachineID\n" +
"INNER JOIN NS_MachineScans AS sm \n" +
"ON c.MachineID = sm.MachineID AND sm.ScanID = " + objScan.ID + "\n" +
"LEFT JOIN NS_ResultValues AS v1 \n" +
"ON v1.ID = c.ResultValueID\n" +
"LEFT JOIN NS_ResultValues AS v2 \n" +
"ON v2.ID = c.PreviousResultValueID \n" +
FormatSQL(@"WHERE c.DateChanged = {0} GROUP BY c.DateChanged, m.Target, m.ID, c.ChangeEnumID, w.Name, p.ID, p.[Property], i.Instance, v1.ID, v1.ResultValue, v2.ResultValue ORDER BY m.Target, i.Instance, p.Property;", objScan.StartTime);
				}
				FillDataset(sql, dataset, "Changes");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to perform scan comparison, " + ex.Message);
			}
			// After a failure the returned DataSet may have no "Changes" table, so callers should
			// check for it before reading.
			return dataset;
		}

		/// <summary>
		/// Returns the distinct targets that have a change with ChangeEnumID 1 dated exactly at the
		/// scan's StartTime; the list is empty or partial if the query fails.
		/// </summary>
		internal ArrayList NewScannedMachines(Scan objScan)
		{
			ArrayList targets = new ArrayList();
			try
			{
				string sql = FormatSQL("SELECT DISTINCT m.Target FROM NS_Change AS c INNER JOIN NS_Machines AS m ON m.ID=c.MachineID AND c.DateChanged = {0} AND c.ChangeEnumID = 1", objScan.StartTime);
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "New");
				foreach (DataRow dr in ds.Tables["New"].Rows)
				{
					targets.Add(dr["Target"].ToString());
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to list newly scanned machines, " + ex.Message);
			}
			return targets;
		}

		/// <summary>
		/// Counts the scan's machines per status and substatus and maps four substates onto the
		/// output counters; other substates are ignored and every counter starts at 0.
		/// </summary>
		internal void ScanStatusSummary(long ScanID, out int Successful, out int Partial, out int Verified, out int NotVerified)
		{
			Successful = 0;
			Partial = 0;
			Verified = 0;
			NotVerified = 0;

			try
			{
				// ScanID is concatenated as a long, so only numeric text enters the query.
				string sql = @"SELECT se.StatusEnumID, sse.SubStatusEnumID, COUNT(ms.StatusEnumID)AS Total FROM NS_MachineScans AS ms INNER JOIN NS_StatusEnum AS se ON se.StatusEnumID = ms.StatusEnumID INNER JOIN NS_SubStatusEnum AS sse ON sse.SubStatusEnumID = ms.SubStatusEnumID WHERE ms.ScanID = " + ScanID + " GROUP BY se.StatusEnumID, sse.SubStatusEnumID";
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Totals");
				foreach (DataRow dr in ds.Tables["Totals"].Rows)
				{
					int Count = System.Convert.ToInt32(dr["Total"]);
					int Status = System.Convert.ToInt32(dr["SubStatusEnumID"]);
					// The switch uses only the substatus. If one substatus appears under two
					// statuses, the later row's count replaces the earlier one rather than adding
					// to it.
					switch(Status)
					{
						case (int)iQNetScan.SubStates.Successful:
							Successful = Count;
							break;
						case (int)iQNetScan.SubStates.With_Errors:
							Partial = Count;
							break;
						case (int)iQNetScan.SubStates.Does_Exist:
							Verified = Count;
							break;
						case (int)iQNetScan.SubStates.Does_Not_Exist:
							NotVerified = Count;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to calculate scan status totals, " + ex.Message);
			}
		}
	}
}
