/*
 * Reads and writes the site, server, license, installed software, scan result, credential and scan
 * records that the GUI shows, through the iQDatabase base class. Each query is built with
 * FormatSQL, loaded into a named DataSet table by FillDataset, and copied row by row into an
 * ArrayList or Hashtable using the DAL Utils converters. Methods that take m_objLock hold it from
 * opening the connection to closing it in finally, so those calls run one at a time. Errors are
 * traced, not thrown: readers return whatever they had collected, and writers return false.
 * SaveCredentials and SaveScan run their row statements inside one transaction on m_dbConnection.
 */
using System;
using System.Collections;
namespace solvoDor.iQNetScan.GUI
{
	internal partial class iQNetScanApplicationDatabase : global::iQNetScan.DAL.iQDatabase
	{
		/// <summary>
		/// Returns AssignedLicense objects (software, machine pairs) limited to machines of the
		/// current MainApp.SiteID, joined through NS_Machines.
		/// </summary>
		internal ArrayList GetAssignedLicenses(long SoftwareID) 
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetAssignedLicenses()");

			ArrayList lic = new ArrayList();

			lock(m_objLock)
			{
				try
				{
					this.OpenConnection();
			
					System.Data.DataSet ds = new System.Data.DataSet();
					string sql;
					// A positive SoftwareID narrows the result to that one product; zero or a
					// negative value returns every assignment in the site.
					if (SoftwareID > 0)
						sql = this.FormatSQL("SELECT a.SoftwareID, a.MachineID FROM NS_AssignedLicenses a, NS_Machines m WHERE m.SiteID = {0} and m.ID=a.MachineID and a.SoftwareID={1}", MainApp.SiteID, SoftwareID);
					else
						sql = this.FormatSQL("SELECT a.SoftwareID, a.MachineID FROM NS_AssignedLicenses a, NS_Machines m WHERE m.ID=a.MachineID and m.SiteID = {0}", MainApp.SiteID);
					this.FillDataset(sql, ds, "AssignedLicenses");

					// Each row becomes a new AssignedLicense object. A machine with several
					// licenses gives several entries, one per row.
					foreach(System.Data.DataRow rw in ds.Tables["AssignedLicenses"].Rows)
					{
						AssignedLicense newLic = new AssignedLicense();
						newLic.SoftwareID = global::iQNetScan.DAL.Utils.GetLong(rw["SoftwareID"]);
						newLic.MachineID = global::iQNetScan.DAL.Utils.GetLong(rw["MachineID"]);

						lic.Add(newLic);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					// If conversion fails partway, the rows already added stay in lic and are
					// still returned, so callers cannot tell a partial list from a complete one.
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetAssignedLicenses()");
				}
			}

			return lic;
		}



        /// <summary>
        /// Builds a map from SoftwareID to the number of machines in the current site holding that
        /// license. Software with no assignments has no key at all, not a zero count.
        /// </summary>
        internal Hashtable GetAssignedLicenseCounts() 
        {
            System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetAssignedLicenseCounts()");
            System.Collections.Hashtable list = new System.Collections.Hashtable();
            
            System.Data.DataSet ds;
			string sql;
			
            lock (m_objLock)
			{
				try
				{
					this.OpenConnection();
					ds = new System.Data.DataSet();
					// Group By SoftwareID yields one row per product, so each key is written once.
					// For example, three NS_AssignedLicenses rows for software 7 on site machines
					// give the entry 7 → 3.
					sql = this.FormatSQL("SELECT a.SoftwareID, Count(a.MachineID) as AssignedCount FROM NS_AssignedLicenses a, NS_Machines m WHERE m.ID=a.MachineID and m.SiteID = {0} Group By a.SoftwareID", MainApp.SiteID);
					this.FillDataset(sql, ds, "AssignedLicenses");

					foreach (System.Data.DataRow rw in ds.Tables["AssignedLicenses"].Rows)
					{
						// Keys and values are boxed longs. Lookups must use a long key, because a
						// boxed int 7 is not equal to a boxed long 7 in a Hashtable.
						list[global::iQNetScan.DAL.Utils.GetLong(rw["SoftwareID"])] = global::iQNetScan.DAL.Utils.GetLong(rw["AssignedCount"]);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetAssignedLicenseCounts()");
				}
			}

			return list;
        }

		/// <summary>
		/// Passing 0 selects the branch that returns standards for all groups.
		/// </summary>
		internal ArrayList GetGroupStandards()
		{
			return GetGroupStandards(0);
		}
		/// <summary>
		/// Returns GroupStandards entries that pair a GroupID with a StandardID and its Rank. The
		/// rows are not filtered by site.
		/// </summary>
		internal ArrayList GetGroupStandards(long GroupID)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetGroupStandards()");
			
			ArrayList list = new ArrayList();

			lock (m_objLock)
			{
				try
				{
					this.OpenConnection();
					System.Data.DataSet ds = new System.Data.DataSet();
					string sql;
					
					// A positive GroupID returns that group's standards in Rank order. Otherwise
					// every group is returned, sorted by GroupID and then Rank, so one group's
					// entries are contiguous.
					if (GroupID > 0)
					{
						sql = this.FormatSQL("select * from NS_GroupStandards where GroupID = {0} order by Rank", GroupID);
					}
					else
					{
						sql = "select * from NS_GroupStandards order by GroupID, Rank";
					}
					
					this.FillDataset(sql, ds, "GroupStandards");

					foreach (System.Data.DataRow rw in ds.Tables["GroupStandards"].Rows)
					{
						GroupStandards standard = new GroupStandards();

						standard.GroupID = global::iQNetScan.DAL.Utils.GetLong(rw["GroupID"]);
						standard.StandardID = global::iQNetScan.DAL.Utils.GetLong(rw["StandardID"]);
						standard.Rank = global::iQNetScan.DAL.Utils.GetInt(rw["Rank"]);
						
						list.Add(standard);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetGroupStandards()");
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the MachineIDs, as boxed longs, of machines in the current site that have the
		/// given software installed.
		/// </summary>
		internal ArrayList GetMachinesSoftwareInstalledOn(long SoftwareID)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetMachinesSoftwareInstalledOn()");
			
			ArrayList list = new ArrayList();

			lock (m_objLock)
			{
				try
				{
					this.OpenConnection();
					System.Data.DataSet ds = new System.Data.DataSet();

					// The join to NS_Machines limits the result to MainApp.SiteID. Installations
					// on machines of other sites are left out.
					string sql = this.FormatSQL("SELECT i.MachineID as MachineID FROM NS_InstalledSoftware i, NS_Machines m WHERE i.SoftwareID = {0} AND m.ID=i.MachineID AND m.SiteID={1}", SoftwareID, MainApp.SiteID);
				
					this.FillDataset(sql, ds, "Installed");

					foreach (System.Data.DataRow rw in ds.Tables["Installed"].Rows)
					{
						list.Add(global::iQNetScan.DAL.Utils.GetLong(rw["MachineID"]));
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetMachinesSoftwareInstalledOn()");
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the SoftwareIDs, as boxed longs, recorded in NS_InstalledSoftware for one
		/// machine.
		/// </summary>
		internal ArrayList GetSoftwareInstalledOnComputer(long MachineID)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftwareInstalledOnComputer()");
			
			ArrayList list = new ArrayList();

			lock (m_objLock)
			{
				try
				{
					this.OpenConnection();
					System.Data.DataSet ds = new System.Data.DataSet();

					// There is no site filter here. The MachineID alone decides the rows.
					string sql = this.FormatSQL("select * from NS_InstalledSoftware where MachineID = {0}", MachineID);
				
					this.FillDataset(sql, ds, "Installed");

					foreach (System.Data.DataRow rw in ds.Tables["Installed"].Rows)
					{
						list.Add(global::iQNetScan.DAL.Utils.GetLong(rw["SoftwareID"]));
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareInstalledOnComputer()");
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the MachineScanResult entries (WMI property, instance, value) for one machine in
		/// one given scan.
		/// </summary>
		internal ArrayList GetMachineResults(long MachineID, long ScanID)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetMachineResults()");

			ArrayList list = new ArrayList();

			lock (m_objLock)
			{
				try
				{
					System.Data.DataSet ds = new System.Data.DataSet();
					// Each NS_Results row is resolved through NS_ResultInstances and
					// NS_ResultValues, which hold the instance text and the value text that the
					// result row points to.
					string sql = this.FormatSQL("select r.WMIPropertyID, i.Instance, v.ResultValue from NS_Results r, NS_ResultInstances i, NS_ResultValues v where r.ScanID = {0} and r.MachineID = {1} and r.ResultInstanceID = i.ID and r.ResultValueID = v.ID", ScanID, MachineID);
				
					this.FillDataset(sql, ds, "Results");

					foreach (System.Data.DataRow rw in ds.Tables["Results"].Rows)
					{
						MachineScanResult res = new MachineScanResult();
						res.WMIPropertyID = global::iQNetScan.DAL.Utils.GetLong(rw["WMIPropertyID"]);
						res.Instance = global::iQNetScan.DAL.Utils.GetString(rw["Instance"]);
						res.Value = global::iQNetScan.DAL.Utils.GetString(rw["ResultValue"]);
						list.Add(res);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetLastMachineResults()");
				}
			}
			return list;
		}


		/// <summary>
		/// Finds the scan whose start time matches the machine's most recent scan date, returns
		/// that scan through LastScan, and loads its results the same way as the overload above.
		/// LastScan stays null when no scan matches.
		/// </summary>
		internal ArrayList GetMachineResults(long MachineID, out solvoDor.iQNetScan.Scan LastScan)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetLastMachineResults()");

			ArrayList list = new ArrayList();
			LastScan = null;

			lock (m_objLock)
			{
				try
				{
					long LastScanID = 0;

					// GetMostRecentScanDates and GetScans are called while m_objLock is held.
					// Monitor locks are re-entrant, so nested calls on this thread that take the
					// same lock do not block.
					Hashtable mrsd = GetMostRecentScanDates();
					if (!mrsd.ContainsKey(MachineID)) 
						return list;

					this.OpenConnection();

						DateTime dtLastScan = (DateTime) mrsd[MachineID];
						// minTS starts at 2 ticks (200 nanoseconds), so only a scan whose
						// StartTime lies within 2 ticks of the recorded date can be chosen. The
						// closest one wins.
						TimeSpan minTS = new TimeSpan(2);
		
						solvoDor.Collections.Hashlist scans = GetScans();
						foreach (solvoDor.iQNetScan.Scan scan in scans.Values)
						{
							// Duration() makes the difference absolute, so a scan 1 tick before or
							// 1 tick after dtLastScan both give ts = 1 tick, which beats the
							// 2-tick start value.
							System.TimeSpan ts = scan.StartTime.Subtract(dtLastScan).Duration();
							if (ts<minTS)
							{
								minTS = ts;
								LastScanID = scan.ID;
								LastScan = scan;
							}
						}
		
						System.Data.DataSet ds = new System.Data.DataSet();
						// If no scan fell within the window, LastScanID is still 0 and the query
						// runs with ScanID 0.
						string sql = this.FormatSQL("select r.WMIPropertyID, i.Instance, v.ResultValue from NS_Results r, NS_ResultInstances i, NS_ResultValues v where r.ScanID = {0} and r.MachineID = {1} and r.ResultInstanceID = i.ID and r.ResultValueID = v.ID", LastScanID, MachineID);
				
						this.FillDataset(sql, ds, "Results");

						foreach (System.Data.DataRow rw in ds.Tables["Results"].Rows)
						{
							MachineScanResult res = new MachineScanResult();
							res.WMIPropertyID = global::iQNetScan.DAL.Utils.GetLong(rw["WMIPropertyID"]);
							res.Instance = global::iQNetScan.DAL.Utils.GetString(rw["Instance"]);
							res.Value = global::iQNetScan.DAL.Utils.GetString(rw["ResultValue"]);
							list.Add(res);
						}
						ds.Clear();
						ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
					this.CloseConnection();
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetLastMachineResults()");
				}
			}
			return list;
		}




		/// <summary>
		/// Maps every site ID (a boxed long) to its alias, across all sites and not only
		/// MainApp.SiteID.
		/// </summary>
		internal Hashtable GetSites()
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSites()");
			
			Hashtable sites = new Hashtable();

			lock (m_objLock)
			{
				try
				{
					System.Data.DataSet ds = new System.Data.DataSet();
					
					string sql = "SELECT ID, SiteAlias FROM IQ_Sites";

					this.FillDataset(sql, ds, "Sites");

					foreach (System.Data.DataRow rw in ds.Tables["Sites"].Rows)
					{
						sites[global::iQNetScan.DAL.Utils.GetLong(rw["ID"])] = global::iQNetScan.DAL.Utils.GetString(rw["SiteAlias"]);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSites()");
				}
			}
			return sites;
		}

		/// <summary>
		/// Reverse map of GetSites: the upper-cased alias becomes the key and the ID the value,
		/// which allows case-insensitive lookups by alias.
		/// </summary>
		internal Hashtable GetSitesKeyedByAliasToUpper()
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSitesToUpper()");
			
			Hashtable sites = new Hashtable();

			lock (m_objLock)
			{
				try
				{
					System.Data.DataSet ds = new System.Data.DataSet();
					
					string sql = "SELECT ID, SiteAlias FROM IQ_Sites";

					this.FillDataset(sql, ds, "Sites");

					foreach (System.Data.DataRow rw in ds.Tables["Sites"].Rows)
					{
						// ToUpper uses the current culture. Two aliases that differ only in case
						// share one key, and the row read later overwrites the earlier one.
						sites[global::iQNetScan.DAL.Utils.GetString(rw["SiteAlias"]).ToUpper()] = global::iQNetScan.DAL.Utils.GetLong(rw["ID"]);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSitesToUpper()");
				}
			}
			return sites;
		}

		/// <summary>
		/// Inserts a site under the given alias. It returns true only when both the sequence fetch
		/// and the insert complete without an exception.
		/// </summary>
		internal bool CreateSite(string SiteAlias)
		{
			bool retVal = false;
			try
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.CreateSite()");
	
				// The new ID comes from the "SiteID" sequence through GetNextSequenceValue, which
				// is called before the insert statement is formatted.
				string sql = this.FormatSQL("INSERT INTO IQ_Sites (ID, SiteAlias) VALUES ({0}, {1})", this.GetNextSequenceValue("SiteID"), SiteAlias);

				this.ExecuteNonQuery(sql);

				retVal = true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				retVal = false;
			}
			finally 
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.CreateSite()");
			}
			return retVal;
		}


		/// <summary>
		/// Deletes a site through the "Site_de" stored procedure. It returns false if the call
		/// throws.
		/// </summary>
		internal bool DeleteSite(long SiteID)
		{
			bool retVal = false;
			try
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.DeleteSite()");
	
				// SiteID is passed as an Int64 input parameter. The Int32.MaxValue size is only a
				// size hint on the parameter.
				this.ExecuteStoredProcedure("Site_de",
					new Parameter[] { new Parameter("SiteID", System.Data.DbType.Int64, Int32.MaxValue,
					System.Data.ParameterDirection.Input, SiteID) });

				retVal = true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				retVal = false;
			}
			finally 
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.DeleteSite()");
			}
			return retVal;
		}

		/// <summary>
		/// Maps ScannerID strings to server aliases for servers linked to the current site through
		/// IQ_ServerSites.
		/// </summary>
		internal Hashtable GetServers()
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetServers()");
			
			Hashtable servers = new Hashtable();

			lock (m_objLock)
			{
				try
				{
					System.Data.DataSet ds = new System.Data.DataSet();
					
					string sql = this.FormatSQL("SELECT s.ScannerID, s.ServerAlias FROM IQ_Servers s, IQ_ServerSites c WHERE c.SiteID={0} AND c.ScannerID=s.ScannerID ORDER BY s.ServerAlias", MainApp.SiteID);

					this.FillDataset(sql, ds, "Servers");

					foreach (System.Data.DataRow rw in ds.Tables["Servers"].Rows)
					{
						// The query sorts by ServerAlias, but a Hashtable's enumeration order does
						// not follow insertion order, so that sort is not kept in the returned
						// map.
						servers[global::iQNetScan.DAL.Utils.GetString(rw["ScannerID"])] = global::iQNetScan.DAL.Utils.GetString(rw["ServerAlias"]);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetServers()");
				}
			}
			return servers;
		}

		/// <summary>
		/// Maps every ScannerID to its alias, whichever sites the servers belong to.
		/// </summary>
		internal Hashtable GetAllServers()
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetAllServers()");
			
			Hashtable servers = new Hashtable();

			lock (m_objLock)
			{
				try
				{
					System.Data.DataSet ds = new System.Data.DataSet();
					
					string sql = this.FormatSQL("SELECT ScannerID, ServerAlias FROM IQ_Servers");

					this.FillDataset(sql, ds, "Servers");

					foreach (System.Data.DataRow rw in ds.Tables["Servers"].Rows)
					{
						servers[global::iQNetScan.DAL.Utils.GetString(rw["ScannerID"])] = global::iQNetScan.DAL.Utils.GetString(rw["ServerAlias"]);
					}
					ds.Clear();
					ds = null;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally 
				{
			        System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetAllServers()");
				}
			}
			return servers;
		}


		/// <summary>
		/// Returns the ScannerID strings linked to the given SiteID. The site is passed in, not
		/// taken from MainApp.SiteID.
		/// </summary>
		internal ArrayList GetSiteServers(long SiteID)
		{
			ArrayList servers = new ArrayList();
			
			try
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSiteServers()");
			
				System.Data.DataSet ds = new System.Data.DataSet();
				
				string sql = this.FormatSQL("SELECT ScannerID FROM IQ_ServerSites WHERE SiteID = {0}", SiteID);
				
				this.FillDataset(sql, ds, "Site");

				foreach (System.Data.DataRow rw in ds.Tables["Site"].Rows)
				{
					servers.Add(global::iQNetScan.DAL.Utils.GetString(rw["ScannerID"]));
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally 
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSiteServers()");
			}
			return servers;
		}

		/// <summary>
		/// Replaces a site's server links: it deletes them all, then inserts one row per ScannerID.
		/// An empty list leaves the site with no servers and still returns true.
		/// </summary>
		internal bool UpdateSiteServers(ArrayList ScannerIDs, long SiteID)
		{
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.UpdateSiteServers()");
			bool retVal = false;

			try
			{
				// The delete and the inserts are separate statements outside any transaction. If
				// an insert fails, the delete and the inserts before it remain, and the method
				// returns false.
				string sql = this.FormatSQL("delete from IQ_ServerSites where SiteID = {0}", SiteID);
				
				this.ExecuteNonQuery(sql);
	
				// Each element is cast to string. A non-string element throws
				// InvalidCastException, which is caught, so the method returns false after a
				// partial update.
				foreach (string id in ScannerIDs)
				{
					sql = this.FormatSQL("insert into IQ_ServerSites(SiteID, ScannerID) values ({0}, {1})", SiteID, id);
					System.Diagnostics.Trace.WriteLineIf(global::iQNetScan.DAL.iQDatabase.m_switchSQLTrace.Enabled, sql);
					this.ExecuteNonQuery(sql);
				}

				retVal = true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally 
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.UpdateSiteServers()");
			}
			return retVal;
		}

		/// <summary>
		/// Returns the site IDs, as boxed longs, to which this installation's scanner is linked in
		/// IQ_ServerSites.
		/// </summary>
		internal ArrayList GetSiteIDs()
		{
			ArrayList sites = new ArrayList();
			
			try
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSiteID()");
			
				System.Data.DataSet ds = new System.Data.DataSet();
				
				// The scanner is identified by Activation.GetInstallationID(), the same ScannerID
				// value stored by UpdateSiteServers.
				string sql = this.FormatSQL("SELECT SiteID FROM IQ_ServerSites WHERE ScannerID = {0}", solvoDor.Activation.GetInstallationID());
				
				this.FillDataset(sql, ds, "Site");

				foreach (System.Data.DataRow rw in ds.Tables["Site"].Rows)
				{
					sites.Add(global::iQNetScan.DAL.Utils.GetLong(rw["SiteID"]));
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally 
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSiteID()");
			}
			return sites;
		}

		/// <summary>
		/// Replaces the stored credentials of each listed target in the current site as one
		/// transaction, so either all changes commit or none do.
		/// </summary>
		internal bool SaveCredentials(ArrayList CredentialList)
		{
			bool retVal = false;
			
			lock (m_objLock)
			{
				System.Data.IDbTransaction transaction = null;
				try
				{
					this.OpenConnection();

					// All SQL is formatted before the transaction begins: up to two statements per
					// credential, a delete plus an optional insert. A formatting failure, such as
					// a null Target at ToUpper, therefore exits before any row changes.
					ArrayList sqlArray = new ArrayList(CredentialList.Count * 2);
					foreach (solvoDor.iQNetScan.Credentials cred in CredentialList)
					{
						// Targets are stored upper-cased, so "host1" and "HOST1" replace each
						// other. Duplicate targets run in list order: for [A with user x, A with
						// empty user], the rows are delete A, insert A, delete A, so A ends with
						// no credentials.
						sqlArray.Add(this.FormatSQL("delete from IQ_Credentials where Target={0} and SiteID={1}", cred.Target.ToUpper(), MainApp.SiteID));
					
						// A null or empty Username produces only the delete, which is how a
						// credential is removed.
						if (cred.Username != null && cred.Username.Length > 0)
						{
							sqlArray.Add(this.FormatSQL("insert into IQ_Credentials(Target, TargetTypeID, Domain, Username, Passwd, SiteID) values ({0}, {1}, {2}, {3}, {4}, {5})", cred.Target.ToUpper(), cred.TargetTypeID, cred.Domain, cred.Username, solvoDor.Encryption.Encrypt(cred.Password), MainApp.SiteID));
						}
					}

					// The transaction covers only the statements executed through this command.
					// Any failure leads to the rollback in the catch block.
					transaction = this.m_dbConnection.BeginTransaction(); 
					
					System.Data.IDbCommand command = this.m_dbConnection.CreateCommand();
					command.Transaction = transaction;
					foreach (string sql in sqlArray)
					{
						command.CommandText = sql;
						command.ExecuteNonQuery();
					}
        
					transaction.Commit();
        
					retVal = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			
					// The transaction is null when the failure came before BeginTransaction, so
					// nothing needs undoing. Errors from Rollback are swallowed so the method can
					// still return false.
					if (transaction != null)
					{
						try
						{
							transaction.Rollback();
						}
						catch
						{
						}
					}
				}
				finally 
				{
					this.CloseConnection();
				}
			}

			return retVal;
		}

		/// <summary>
		/// Creates a scan through the "Scan_cr" stored procedure, stores the new ID in
		/// ScanRecord.ID, and then inserts one NS_ScanMembers row per member inside a transaction.
		/// </summary>
		internal bool SaveScan(solvoDor.iQNetScan.Scan ScanRecord, ArrayList ScanMembers)
		{
			bool retVal = false;
			
			lock (m_objLock)
			{
				System.Data.IDbTransaction transaction = null;
				try
				{
					this.OpenConnection();

					ArrayList sqlArray = new ArrayList(ScanMembers.Count+1);

					Parameter[] paramArray = new Parameter[5];
					paramArray[0] = new Parameter("SiteID", System.Data.DbType.Int32, Int32.MaxValue, System.Data.ParameterDirection.Input, MainApp.SiteID);
					paramArray[1] = new Parameter("ScannerID", System.Data.DbType.String, Int32.MaxValue, System.Data.ParameterDirection.Input, ScanRecord.ScannerID);
					paramArray[2] = new Parameter("TemplateID", System.Data.DbType.Int32, Int32.MaxValue, System.Data.ParameterDirection.Input, ScanRecord.TemplateID);
					paramArray[3] = new Parameter("ScheduledTime", System.Data.DbType.DateTime, 1, System.Data.ParameterDirection.Input, ScanRecord.ScheduledTime);
					paramArray[4] = new Parameter("RecurrenceTypeID", System.Data.DbType.Int32, 1, System.Data.ParameterDirection.Input, ScanRecord.RecurrenceTypeID);
					object outScanID;
					
					// Scan_cr runs before the transaction begins. If the member inserts later roll
					// back, the scan row it created is not part of that rollback.
					this.ExecuteStoredProcedure("Scan_cr", paramArray, out outScanID);

					// A null output ID returns false without inserting members. The finally block
					// still closes the connection.
					if (outScanID==null) return retVal;

					// The ID is set on the caller's ScanRecord before the members are written, so
					// it stays set even if the method later returns false.
					ScanRecord.ID = System.Convert.ToInt32(outScanID.ToString());

					foreach (solvoDor.iQNetScan.ScanMember member in ScanMembers)
					{
						sqlArray.Add(this.FormatSQL("insert into NS_ScanMembers(ScanID, Target, TargetTypeID) values ({0}, {1}, {2})", ScanRecord.ID, member.Target, member.TargetTypeID));
					}

					// The member statements from the loop above run under one transaction, so
					// either all members of this scan are saved or none are.
					transaction = this.m_dbConnection.BeginTransaction(); 
					
					System.Data.IDbCommand command = this.m_dbConnection.CreateCommand();
					command.Transaction = transaction;
					foreach (string sql in sqlArray)
					{
						command.CommandText = sql;
						System.Diagnostics.Trace.WriteLineIf(global::iQNetScan.DAL.iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
						command.ExecuteNonQuery();
					}
        
					transaction.Commit();
        
					retVal = true;
				}
				catch (Exception ex)
				{
					// Failures are traced and then rolled back where a transaction exists. The
					// return value stays false, so the caller must check it instead of waiting for
					// an exception.
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			
					if (transaction != null)
					{
						try
						{
							transaction.Rollback();
						}
						catch
						{
						}
					}
				}
				finally 
				{
					this.CloseConnection();
				}
			}

			return retVal;
		}
	}
}
