/*
 * Reads site settings, scan software standards, the software catalog, licensing and installation
 * data from the NS_ tables, and turns each result into an ArrayList or a Hashtable keyed by ID or
 * by upper-cased name. Each method builds a query string, fills its placeholders with FormatSQL,
 * loads the rows through FillDataset into a named table of a new DataSet, and copies the columns
 * it needs into the collection it returns. Some methods catch and trace exceptions and return
 * whatever was collected so far; others have no handler and let failures reach the caller.
 * GetSetting and GetSoftwareWithLicensing run their queries while holding m_objLock, and
 * GetSoftwareWithLicensing also opens and closes the connection itself. GetSoftware calls
 * GetSoftwareWithLicensing when it is given a positive site ID, so it can merge license counts and
 * costs into the catalog.
 */
using System;
using System.Data;
using System.Collections;
using iQNetScan.DAL;
using System.Diagnostics;
using solvoDor;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// run time database object for the agent plugin
	/// </summary>
	internal partial class iQNetScanServiceDatabase : iQDatabase
	{
		/// <summary>
		/// Returns the settings object for this site
		/// </summary>
        internal ArrayList GetSettings(long SiteID)
        {
            // Loads every NS_Settings row of the site as a Setting, with key and value copied as
            // stored and no change of case, unlike GetExistingSettings. On any exception it traces
            // the error and returns the rows read so far, possibly none, so a caller cannot tell
            // an empty site from a failed query.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSettings()");

            ArrayList m_arrSetting = new ArrayList();
            try
            {
                DataSet ds = new DataSet();

                string strSQL = "select * from NS_Settings WHERE SiteID = {0}";
                strSQL = FormatSQL(strSQL, SiteID);
                FillDataset(strSQL, ds, "Settings");

                // The table name given to FillDataset must match the name used here;
                // DataSet.Tables returns null for an unknown name, and reading Rows would then
                // throw into the catch.
                foreach (DataRow row in ds.Tables["Settings"].Rows)
                {
                    Setting setting = new Setting();
                    setting.ParamKey = Utils.GetString(row["ParamKey"]);
                    setting.ParamValue = Utils.GetString(row["ParamValue"]);
                    m_arrSetting.Add(setting);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSettings()");
            }

            return m_arrSetting;
        }

        /// <summary>
        /// Returns all the settings param key that's present in DB for this site.
        /// </summary>
        internal ArrayList GetExistingSettings(long SiteID)
        {
            // Runs the same query as GetSettings but keeps only each ParamKey, upper-cased, so
            // callers can test whether a key exists without regard to case. For example, a stored
            // key "Monitor_All" is returned as "MONITOR_ALL". Values are discarded and duplicate
            // keys are kept.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSettings()");

            ArrayList m_arrSetting = new ArrayList();
            try
            {
                DataSet ds = new DataSet();

                string strSQL = "select * from NS_Settings WHERE SiteID = {0}";
                strSQL = FormatSQL(strSQL, SiteID);
                FillDataset(strSQL, ds, "Settings");

                foreach (DataRow row in ds.Tables["Settings"].Rows)
                {
                    // String.ToUpper uses the current culture.
                    m_arrSetting.Add(Utils.GetString(row["ParamKey"]).ToUpper());
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSettings()");
            }

            return m_arrSetting;
        }

		/// <summary>
        /// Returns Change Management flag
		/// </summary>
        internal bool GetChangeManagementMonitor(long SiteID)
        {
            // Looks up the MONITOR_ALL setting for the site and returns true only when its value
            // is exactly "Y". A value of "y" or "Yes", or a missing row, gives false. An exception
            // is traced and also yields false, because change_monitor starts as false.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetChangeManagementMonitor()");

            Boolean change_monitor = false;
            try
            {
                DataSet ds = new DataSet();
                string strSQL = "SELECT * FROM NS_Settings where ParamKey={0} AND SiteID = {1}";

                strSQL = FormatSQL(strSQL, "MONITOR_ALL", SiteID);
                FillDataset(strSQL, ds, "Settings");
                if (ds.Tables["Settings"].Rows.Count > 0)
                {
                    // If several rows match, each one overwrites change_monitor, so the last row
                    // returned decides the result.
                    foreach (DataRow row in ds.Tables["Settings"].Rows)
                    { change_monitor = Utils.GetString(row["ParamValue"]).Equals("Y"); }
                }
                else
                {
                    change_monitor = false;
                }
            }
			catch (Exception ex)
			{
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
			finally
			{
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetChangeManagementMonitor()");
			}

            return change_monitor;
        }

		/// <summary>
        /// Gets a particular setting
		/// </summary>
        internal Setting GetSetting(string Setting, long SiteID)
        {
            // Returns the single named setting for the site, or null when no row matches or the
            // query throws. The whole lookup runs under m_objLock, so it is serialized with any
            // other section that locks on that object, such as GetSoftwareWithLicensing.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSettings()");

            Setting setting = null;
            DataSet ds;
            string strSQL;
			lock (m_objLock)
			{
				try
				{
					ds = new DataSet();

                    strSQL = "select * from NS_Settings where ParamKey={0} AND SiteID={1}";
                    strSQL = FormatSQL(strSQL, Setting, SiteID);
					FillDataset (strSQL, ds, "Settings");

					// A new Setting is built for each row, so when a key is duplicated the last
					// row returned wins and the earlier ones are dropped.
					foreach (DataRow rowSetting in ds.Tables["Settings"].Rows)
					{
						setting = new Setting();
						setting.ParamKey = Utils.GetString(rowSetting["ParamKey"]);
						setting.ParamValue = Utils.GetString(rowSetting["ParamValue"]);
					}
					// The DataSet is cleared inside the lock; the returned Setting holds only
					// strings copied out of the rows.
					ds.Clear();
					ds=null;
				}
				catch (Exception ex)
				{
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
				}
				finally
				{
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSettings()");
				}
			}

            return setting;
		}

        /// <summary>
        /// Returns this scan's standard.  Note: Only one standard allowed per scan
        /// TargetTypeID = 9 (Group)
        /// </summary>
		internal Hashtable GetScanSoftwareStandards(long ScanID, long SiteID)
		{
            // Overload that discards the Applicable flag. Both a non-applicable scan and an
            // applicable scan with no standards return an empty Hashtable, so a caller that must
            // tell them apart needs the out overload.
            bool bApplicable;
            return GetScanSoftwareStandards(ScanID, out bApplicable, SiteID);
        }

        /// <summary>
        /// Returns this scan's standard. Note: Only one standard allowed per scan
        /// Applicable = false - > the scan does not have exactly one member
        /// TargetTypeID = 9 (Group)
        /// </summary>
        internal Hashtable GetScanSoftwareStandards(long ScanID, out bool Applicable, long SiteID)
        {
            // Applicable is set to false first so it is defined on every path, including
            // exceptions. It becomes true only once the scan is found to have exactly one member
            // row.
            Applicable = false;
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScanStandards()");

            // The result maps SoftwareID (long) to Required (bool). It is built in layers:
            // defaults first, then each group standard, with later writes replacing earlier ones
            // for the same software.
            Hashtable m_htbStandards = new Hashtable();

            try
            {
                DataSet ds = new DataSet();
                string strSQL = "select * from NS_ScanMembers where ScanID = {0}";
                strSQL = FormatSQL(strSQL, ScanID);
                FillDataset(strSQL, ds, "ScanMembers");
                // Zero member rows, or more than one, leave Applicable false and return an empty
                // table without reading any standards.
                if (ds.Tables["ScanMembers"].Rows.Count == 1)
                {  // Valid scan 
                    Applicable = true;
                    // The target is read here, but it is only used in the group branch below.
                    long lScanTarget = Utils.GetLong(ds.Tables["ScanMembers"].Rows[0]["Target"]);

                    //Get the defaults for unconfigured software. Site Scan will have no targetID. Group scan will have a targetID of groupID
                    strSQL = "select m.SoftwareID as SoftwareID, m.Required as Required from NS_StandardsMembers m, NS_Standards s where s.SiteID={0} AND m.StandardID = {1}";
                    // Passing 0 as the StandardID loads the base layer that every applicable scan
                    // starts from, whether or not it is a group scan.
                    strSQL = FormatSQL(strSQL, SiteID, 0);
                    FillDataset(strSQL, ds, "DefaultMembers");
                    foreach (DataRow row in ds.Tables["DefaultMembers"].Rows)
                    { m_htbStandards[Utils.GetLong(row["SoftwareID"])] = Utils.GetBool(row["Required"]); }

                    // Any target type other than 9 returns with only the StandardID 0 layer.
                    if (Utils.GetLong(ds.Tables["ScanMembers"].Rows[0]["TargetTypeID"]).Equals(9))
                    { // Group scan - get the standards for all of the groups parents in order of rank
                        // Rows arrive in descending Rank, and each standard's members overwrite
                        // earlier entries, so the lowest-ranked standard is applied last and wins.
                        // For example, if software 42 is Required=true in the defaults, false in a
                        // Rank 3 standard and true in a Rank 1 standard, the final entry is true,
                        // because Rank 1 is written last.
                        strSQL = "Select * from NS_GroupStandards where GroupID = {0} order by Rank desc";
                        strSQL = FormatSQL(strSQL, lScanTarget);
                        FillDataset(strSQL, ds, "GroupStandards");
                        foreach (DataRow row in ds.Tables["GroupStandards"].Rows)
                        {
                            strSQL = "select m.SoftwareID as SoftwareID, m.Required as Required from NS_StandardsMembers m, NS_Standards s where s.SiteID={0} AND m.StandardID = {1}";
                            strSQL = FormatSQL(strSQL, SiteID, Utils.GetLong(row["StandardID"]));
                            FillDataset(strSQL, ds, "StandardsMembers");
                            foreach (DataRow rowGS in ds.Tables["StandardsMembers"].Rows)
                            { m_htbStandards[Utils.GetLong(rowGS["SoftwareID"])] = Utils.GetBool(rowGS["Required"]); }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only traced, so the partly built table is returned and Applicable
                // may already be true.
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScanSoftwareStandards()");
            }

            return m_htbStandards;
        }

        /// <summary>
        /// Returns the per license cost of all license purchaased software KeyedByID
        /// </summary>
        internal Hashtable GetSoftwareCostsOrderedByID(long SiteID)
        {
            // Maps SoftwareID to CostPerLicense (a double) for the site's licensing rows with a
            // positive cost, so software with a cost of zero or less is absent rather than mapped
            // to 0. There is no try/catch, so a query failure reaches the caller and the end trace
            // is skipped.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftwareCostsOrderedByID()");

            string strSQL = "SELECT SoftwareID, CostPerLicense FROM NS_SoftwareLicensing WHERE CostPerLicense > 0 AND SiteID={0}";
            strSQL = FormatSQL(strSQL, SiteID);
            DataSet ds = new DataSet();
            Hashtable htb = new Hashtable();

            FillDataset(strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            { htb[Utils.GetLong(row["SoftwareID"])] = Utils.GetDouble(row["CostPerLicense"]); }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftwareCostsOrderedByID()");

            return htb;
        }

 
		/// <summary>
        /// Returns the installed software IDs for the site keyed by machine ID
        /// </summary>
        internal Hashtable GetInstalledSoftwareKeyedbyMachineID(long SiteID)
        {
            // ReturnArray is false, so the out list comes back empty and only the per-machine
            // table is of use to this overload's callers.
            ArrayList InstalledSoftware = new ArrayList();
            return GetInstalledSoftwareKeyedbyMachineID(out InstalledSoftware, false, SiteID);
        }

        /// <summary>
        /// Returns the installed software IDs for the site keyed by machine ID,
        /// optionally also returning the distinct installed software IDs
        /// </summary>
        internal Hashtable GetInstalledSoftwareKeyedbyMachineID(out ArrayList InstalledSoftware, bool ReturnArray, long SiteID)
        {
            // The out list is assigned before anything else, so it is empty rather than null when
            // ReturnArray is false, when the site has no installations, or when the query throws
            // (there is no try/catch here).
            InstalledSoftware = new ArrayList();
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetInstalledSoftware()");

            // Joining to NS_Machines restricts installations to the machines of the given site.
            // The result maps MachineID to an ArrayList of SoftwareIDs, and machines with nothing
            // installed have no key.
            string strSQL = "SELECT i.SoftwareID, i.MachineID FROM NS_InstalledSoftware i, NS_Machines m WHERE m.ID=i.MachineID and m.SiteID = {0}";
            strSQL = FormatSQL(strSQL, SiteID);
            Hashtable InstalledSw = new Hashtable();
            DataSet ds = new DataSet();

            FillDataset (strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            {
                long lSoftwareID = Utils.GetLong(row["SoftwareID"]);
                long lMachineID = Utils.GetLong(row["MachineID"]);

                // Hashtable returns null for a missing key, which is how the first row for a
                // machine is detected and its list created.
                if (InstalledSw[lMachineID] == null)
                { InstalledSw[lMachineID] = new ArrayList(); }

                ArrayList mysoftware = (ArrayList)InstalledSw[lMachineID];
                // Per-machine lists keep a duplicate if the join returns the same pair twice; only
                // the site-wide list below is deduplicated.
                mysoftware.Add(lSoftwareID);
                // The ArrayList is a reference already stored under this key, so Add has already
                // updated it; this write stores the same reference again.
                InstalledSw[lMachineID] = mysoftware;

                // Distinct SoftwareIDs across the site are gathered only when requested, and
                // Contains scans the whole list each time. For example, rows (machine 1, sw 7),
                // (machine 2, sw 7) and (machine 2, sw 9) give {1:[7], 2:[7,9]} and the list [7,
                // 9].
                if (ReturnArray && !InstalledSoftware.Contains(lSoftwareID))
                { InstalledSoftware.Add(lSoftwareID); }
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetInstalledSoftware()");

            return InstalledSw;
        }

        /// <summary>
        /// Returns the licensed software / machine pairs for the site keyed by machine ID
        /// </summary>
        internal Hashtable GetLicensedSoftwareKeyedByMachineID(long SiteID)
        {
            // Has the same shape as the installed-software table but is built from
            // NS_AssignedLicenses: each MachineID of the site maps to the SoftwareIDs licensed to
            // it, and machines without an assignment have no key. There is no exception handling,
            // so failures reach the caller.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetLicensedSoftware()");

            string strSQL = "SELECT a.SoftwareID, a.MachineID FROM NS_AssignedLicenses a, NS_Machines m WHERE m.ID=a.MachineID and m.SiteID = {0}";
            strSQL = FormatSQL(strSQL, SiteID);
            Hashtable LicensedSw = new Hashtable();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            {
                long lSoftwareID = Utils.GetLong(row["SoftwareID"]);
                long lMachineID = Utils.GetLong(row["MachineID"]);

                // The first row for a machine creates its list, and later rows for that machine
                // append to it.
                if (LicensedSw[lMachineID] == null)
                { LicensedSw[lMachineID] = new ArrayList(); }

                ArrayList mysoftware = (ArrayList)LicensedSw[lMachineID];
                mysoftware.Add(lSoftwareID);
                LicensedSw[lMachineID] = mysoftware;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetLicensedSoftware()");

            return LicensedSw;
        }


		/// <summary>
		/// Returns the softwareIDs all software installed on the given machine
		/// </summary>
        internal ArrayList GetInstalledSoftware(long MachineID)
        {
            // Filters only by MachineID, not by site, and returns each SoftwareID once even if it
            // appears in several rows. The order follows the rows as the query returns them.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetInstalledSoftware()");

            string strSQL = "SELECT SoftwareID FROM NS_InstalledSoftware WHERE MachineID={0}";
            strSQL = FormatSQL(strSQL, MachineID);
            ArrayList InstalledSoftware = new ArrayList();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            {
                long SoftwareID = Utils.GetLong(row["SoftwareID"]);
                if (!InstalledSoftware.Contains(SoftwareID))
                { InstalledSoftware.Add(SoftwareID); }
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetInstalledSoftware()");
            return InstalledSoftware;
        }

        /// <summary>
        /// Returns the installed software ID / installed count pairs for the site
        /// </summary>
        internal Hashtable GetInstalledSoftwareCounts(long SiteID)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetInstalledSoftwareCounts()");

            // Counts installation rows per software for the site. Grouping by ID and Name gives
            // one row per software, and count(i.MachineID) counts rows, so a machine listed twice
            // for the same software counts twice. Only ID and InstallCount are read, and the
            // Hashtable does not keep the ORDER BY order.
            string strSQL = "SELECT s.ID, s.Name, count(i.MachineID) as InstallCount FROM NS_InstalledSoftware i, NS_Software s, NS_Machines m WHERE m.ID=i.MachineID AND s.ID = i.SoftwareID AND m.SiteID = {0} GROUP BY s.ID, Name ORDER By Name";
            strSQL = FormatSQL(strSQL, SiteID);
            Hashtable htbInstalledCounts = new Hashtable();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            {
                long lID = Utils.GetLong(row["ID"]);
                long lInstallCount = Utils.GetLong(row["InstallCount"]);
                htbInstalledCounts[lID] = lInstallCount;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetInstalledSoftwareCounts()");
            return htbInstalledCounts;
        }
		
        /// <summary>
        /// Returns all software with licensing keyed by ID
        /// </summary>
        internal Hashtable GetSoftwareWithLicensing(long SiteID)
        {
            // Returns Software objects keyed by ID for software that has a licensing row for the
            // site; software without such a row is absent, not present with zeros. Unlike most
            // methods here, it opens the connection itself and closes it in finally, all while
            // holding m_objLock.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftware()");

            Hashtable htbSW = new Hashtable();

            lock (m_objLock)
            {
                try
                {
                    // Opening inside the try means a failed open is traced, and the finally block
                    // still runs CloseConnection and the end trace.
                    base.OpenConnection();
                    DataSet ds = new DataSet();

                    string strSQL = "SELECT s.ID as ID, s.Name as Name, s.SoftwareCategoryID as SoftwareCategoryID, l.LicenseCount as LicenseCount, l.CostPerLicense as CostPerLicense FROM NS_Software s, NS_SoftwareLicensing l WHERE l.SiteID={0} AND s.ID=l.SoftwareID Order By Name";
                    strSQL = FormatSQL(strSQL, SiteID);
                    FillDataset(strSQL, ds, "Software");

                    foreach (DataRow row in ds.Tables["Software"].Rows)
                    {
                        Software software = new Software();
                        software.ID = Utils.GetLong(row["ID"]);
                        software.Name = Utils.GetString(row["Name"]);
                        software.LicenseCount = Utils.GetLong(row["LicenseCount"]);
                        software.CostPerLicense = Utils.GetDouble(row["CostPerLicense"]);
                        software.SoftwareCategoryID = Utils.GetLong(row["SoftwareCategoryID"]);
                        // Entries are stored by ID, so several licensing rows for the same
                        // software and site leave only the last one.
                        htbSW[software.ID] = software;
                    }
                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
                }
                finally
                {
                    CloseConnection();
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftwareInfo()");
                }
            }

            // After an exception this is an empty or partial table, since the error is only
            // traced.
            return htbSW;
        }

        /// <summary>
        /// Returns all software keyed by Name
        /// </summary>
        internal void GetSoftware(out Hashtable SoftwareKeyedbyName, out Hashtable SoftwareKeyedByID, out Hashtable SoftwareObj)
        {
            // A SiteID of 0 skips the licensing lookup, so every Software gets a LicenseCount of 0
            // and a CostPerLicense of 0.
            GetSoftware(out SoftwareKeyedbyName, out SoftwareKeyedByID, out SoftwareObj, 0);
        }

        /// <summary>
        /// Returns all software keyed by Name
        /// </summary>
        internal void GetSoftware(out Hashtable SoftwareKeyedbyName, out Hashtable SoftwareKeyedByID, out Hashtable SoftwareObj, long SiteID)
        {
            // Fills three tables from the whole NS_Software catalog, which is not filtered by
            // site: ID to Software object, ID to name, and upper-cased name to ID. A positive
            // SiteID adds license count and cost from GetSoftwareWithLicensing. There is no
            // try/catch, so a failure in this method's own query reaches the caller.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftware()");
            SoftwareKeyedbyName = new Hashtable();
            SoftwareKeyedByID = new Hashtable();
            SoftwareObj = new Hashtable();
            
            DataSet ds = new DataSet();

            string strSQL = "SELECT ID, Name, SoftwareCategoryID FROM NS_Software Order By Name";

            Hashtable htbSWLicensing = new Hashtable();
            if (SiteID > 0)
            {
                // This runs before FillDataset below; GetSoftwareWithLicensing takes m_objLock and
                // opens and closes the connection itself, and it returns before this method's own
                // query starts.
                htbSWLicensing = GetSoftwareWithLicensing(SiteID);
            }
            FillDataset(strSQL, ds, "Software");
            foreach (DataRow row in ds.Tables["Software"].Rows)
            {
                Software software = new Software();
                long lID = Utils.GetLong(row["ID"]);
                string strName = Utils.GetString(row["Name"]);
                long lLicenseCount = 0;
                double fCost = 0;
                long SoftwareCategoryID = Utils.GetLong(row["SoftwareCategoryID"]);

                // Software without a licensing row for the site keeps a count of 0 and a cost of
                // 0, so callers see a missing row and an explicit zero in the same way.
                if (SiteID > 0)
                {
                    Software swinfo = (Software)htbSWLicensing[lID];
                    if (swinfo != null)
                    {
                        lLicenseCount = swinfo.LicenseCount;
                        fCost = swinfo.CostPerLicense;
                    }
                }
                software.ID = lID;
                software.Name = strName;
                software.LicenseCount = lLicenseCount;
                software.CostPerLicense = fCost;
                software.SoftwareCategoryID = SoftwareCategoryID;

                SoftwareObj[lID] = software;
                SoftwareKeyedByID[lID] = strName;
                // Name keys are upper-cased, so two names that differ only in case share one key,
                // and the row returned last wins; the two ID tables still hold both. For example,
                // "Foo" with ID 3 and "FOO" with ID 8 leave SoftwareKeyedbyName["FOO"] at
                // whichever ID was read last.
                SoftwareKeyedbyName[strName.ToUpper()] = lID;
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftware()");
		}

        /// <summary>
        /// Returns all software IDs keyed by Name
        /// </summary>
        internal Hashtable GetSoftwareIDKeyedByName()
        {
            // Maps every software name in NS_Software, upper-cased, to its ID, with no site
            // filter. On an exception it traces the error and returns what was read so far.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftwareKeyedByName()");

            Hashtable htb = new Hashtable();
            try
            {
                string strSQL = "SELECT * FROM NS_Software";

                DataSet ds = new DataSet();
                FillDataset(strSQL, ds, "Software");

                foreach (DataRow row in ds.Tables["Software"].Rows)
                {
                    long ID = Utils.GetLong(row["ID"]);
                    string strName = Utils.GetString(row["Name"]);
                    // Names that differ only in case collapse to the last row read, as in
                    // GetSoftware.
                    htb[strName.ToUpper()] = ID;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftwareKeyedByName()");
            }

            return htb;
        }      

        /// <summary>
        /// Returns all software names keyed by ID
        /// </summary>
        internal Hashtable GetSoftwareNameKeyedByID()
        {
            // Inverse of GetSoftwareIDKeyedByName: maps ID to the name as stored, with no change
            // of case and no site filter. On an exception the names read so far are returned.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftwareKeyedByName()");

            Hashtable htb = new Hashtable();
            try
            {
                string strSQL = "SELECT * FROM NS_Software";

                DataSet ds = new DataSet();
                FillDataset(strSQL, ds, "Software");

                foreach (DataRow row in ds.Tables["Software"].Rows)
                {
                    long ID = Utils.GetLong(row["ID"]);
                    string strName = Utils.GetString(row["Name"]);                    
                    htb[ID] = strName;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftwareKeyedByName()");
            }

            return htb;
        }        
        
		/// <summary>
		/// Returns the assigned license counts for the site keyed by software ID
		/// </summary>
        internal Hashtable GetAssignedLicenses(long SiteID)
        {
            // Counts assigned licenses per SoftwareID over the site's machines. Software with no
            // assignment is absent rather than 0, and the Hashtable does not keep the ORDER BY
            // order. There is no exception handling.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetAssignedLicenses()");

            string strSQL = "SELECT l.SoftwareID as SoftwareID, count(l.MachineID) as AssignedCount FROM NS_AssignedLicenses l, NS_Machines m WHERE m.ID=l.MachineID AND m.SiteID={0} GROUP BY l.SoftwareID ORDER By AssignedCount DESC";
            strSQL = FormatSQL(strSQL, SiteID);
            Hashtable htbAssignedLicense = new Hashtable();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "Assigned");
            foreach (DataRow row in ds.Tables["Assigned"].Rows)
            {
                long lID = Utils.GetLong(row["SoftwareID"]);
                long lLicenseCount = Utils.GetLong(row["AssignedCount"]);
                htbAssignedLicense[lID] = lLicenseCount;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetAssignedLicenses()");
            return htbAssignedLicense;
        }

		/// <summary>
		/// Returns a set of machineIDs representing machines that have the software installed
		/// </summary>
        internal ArrayList GetMachinesSoftwareInstalledOn(long SoftwareID, long SiteID)
        {
            // Lists the MachineIDs of the site that have the software installed, with one entry
            // per installation row. Unlike GetInstalledSoftware, it makes no duplicate check.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesSoftwareInstalledOn()");

            string strSQL = "SELECT i.MachineID as MachineID FROM NS_InstalledSoftware i, NS_Machines m WHERE i.SoftwareID = {0} AND m.ID=i.MachineID AND m.SiteID={1}";
            strSQL = FormatSQL(strSQL, SoftwareID, SiteID);
            ArrayList MachinesInstalled = new ArrayList();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "InstalledOn");
            foreach (DataRow row in ds.Tables["InstalledOn"].Rows)
            {
                long ID = Utils.GetLong(row["MachineID"]);
                MachinesInstalled.Add(ID);
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesSoftwareInstalledOn()");
            return MachinesInstalled;
        }

        /// <summary>
        /// Returns a set of machineIDs representing machines that have the software installed keyed by SoftwareID
        /// </summary>
        internal Hashtable GetMachinesSoftwareInstalledOnKeyedBySoftwareID(long SiteID)
        {
            // Builds the reverse of GetInstalledSoftwareKeyedbyMachineID for the site: each
            // SoftwareID maps to the list of MachineIDs it is installed on. For example, rows
            // (machine 1, sw 7) and (machine 2, sw 7) give {7:[1, 2]}. There is no exception
            // handling.
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesSoftwareInstalledOn()");

            string strSQL = "SELECT i.MachineID as MachineID, i.SoftwareID as SoftwareID FROM NS_InstalledSoftware i, NS_Machines m WHERE m.ID=i.MachineID AND m.SiteID={0}";
            strSQL = FormatSQL(strSQL, SiteID);
            Hashtable htbMachinesInstalled = new Hashtable();
            DataSet ds = new DataSet();

            FillDataset(strSQL, ds, "InstalledOn");
            foreach (DataRow row in ds.Tables["InstalledOn"].Rows)
            {
                long lSoftwareID = Utils.GetLong(row["SoftwareID"]);
                long lMachineID = Utils.GetLong(row["MachineID"]);

                // The first row for a software creates its list, and later rows for that software
                // append to it.
                if (htbMachinesInstalled[lSoftwareID] == null)
                { htbMachinesInstalled[lSoftwareID] = new ArrayList(); }

                ArrayList SoftwareScanned = (ArrayList)htbMachinesInstalled[lSoftwareID];
                SoftwareScanned.Add(lMachineID);
                htbMachinesInstalled[lSoftwareID] = SoftwareScanned;
            }
           
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesSoftwareInstalledOn()");
            return htbMachinesInstalled;
        }       

        /// <summary>
        /// Returns the software standards for a given site
        /// </summary>
        internal ArrayList GetSoftwareStandards (long SiteID)
        {
            // Returns the distinct standard names for the site. ArrayList.Contains compares
            // strings with case, so "Base" and "BASE" are both kept. On an exception the names
            // read so far are returned.
            ArrayList Standards = new ArrayList();
            try
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSoftwareStandards()");
                DataSet ds = new DataSet();
                string strSQL = "SELECT Name FROM NS_Standards WHERE SiteID={0}";
                strSQL = FormatSQL(strSQL, SiteID);
                FillDataset(strSQL, ds, "Standards");
                foreach (DataRow row in ds.Tables["Standards"].Rows)
                {
                    string name = Utils.GetString(row["Name"]);
                    if (!Standards.Contains(name))
                    { Standards.Add(name); }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            finally
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSoftwareStandards()");
            }
            return Standards;
        }
    }
}
