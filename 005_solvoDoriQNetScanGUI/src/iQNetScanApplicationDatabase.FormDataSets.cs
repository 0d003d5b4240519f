/*
 * Extends iQNetScanApplicationDatabase with site-scoped reads and default-setting inserts for
 * forms and user controls. Each method builds SQL text and runs it through the base class's
 * FormatSQL, FillDataset or ExecuteNonQuery. Several queries keep separate MySQL and SQL Server
 * text, chosen by base.isMySQL and base.isSQLServer. Some methods take the site as a parameter and
 * others read MainApp.SiteID. SetDefaultSettings calls GetSoftwareStandards and
 * GetExistingSettings to learn which rows already exist, then inserts only the missing ones. Most
 * methods catch exceptions instead of throwing, while GetSoftwareWithRisks and
 * GetSoftwareWithCategories let them reach the caller.
 */
namespace solvoDor.iQNetScan.GUI
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Collections;
    
    /// <summary>
    ///The application database containing special methods
    /// </summary>
    internal partial class iQNetScanApplicationDatabase : global::iQNetScan.DAL.iQDatabase
    {
        #region General Methods
        /// <summary>
        /// Returns the distinct standard names stored in NS_Standards for the given site. The names
        /// keep the case they have in the database. If the query fails, the error is traced and an
        /// empty or partly filled list comes back, so callers cannot tell a failure from a site
        /// with no standards.
        /// </summary>
        internal ArrayList GetSoftwareStandards(long SiteID)
        {
            // The list is created before the try block so the method never returns null, even when
            // FillDataset throws.
            ArrayList Standards = new ArrayList();
            try
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftwareStandards()");

                DataSet ds = new DataSet();
                string sql = "SELECT Name FROM NS_Standards WHERE SiteID={0}";

                sql = base.FormatSQL(sql, SiteID);
                base.FillDataset(sql, ds, "Standards");
                // Rows are read from the table name "Standards" that was passed to FillDataset, so
                // the two strings must stay in step.
                foreach (DataRow dr in ds.Tables["Standards"].Rows)
                {
                    string strTmp = global::iQNetScan.DAL.Utils.GetString(dr["Name"]);

                    // ArrayList.Contains compares with Equals, so duplicates are dropped only when
                    // they match exactly, case included. For example, "Default" and "default"
                    // would both be kept.
                    if (!(Standards.Contains(strTmp)))
                    {
                        Standards.Add(strTmp);
                    }
                }
            }
            catch (Exception exc)
            {
                // The finally block below still writes the closing verbose trace after an error is
                // logged here.
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareStandards()");
            }
            // An empty list can mean either that no rows exist or that the query failed.
            return Standards;
        }

        /// <summary>
        /// Collects the HTML_REPORT_DIR values stored by every site except the current
        /// MainApp.SiteID. Unlike GetSoftwareStandards, duplicates are kept and no verbose trace is
        /// written.
        /// </summary>
        internal ArrayList GetExistingHTMLPaths()
        {
            ArrayList paths = new ArrayList();
            try
            {
                DataSet ds = new DataSet();
                // The != filter leaves out the current site's own report directory, so only paths
                // held by other sites are returned.
                string sql = "select ParamValue from NS_Settings WHERE SiteID != {0} and ParamKey = {1}";

                sql = base.FormatSQL(sql, MainApp.SiteID, "HTML_REPORT_DIR");

                base.FillDataset(sql, ds, "Settings");
                foreach (DataRow dr in ds.Tables["Settings"].Rows)
                {
                    string strTmp = global::iQNetScan.DAL.Utils.GetString(dr["ParamValue"]);

                    // Each value is uppercased before it is stored. Any caller that checks a path
                    // against this list must uppercase that path too, or the check will miss.
                    paths.Add(strTmp.ToUpper());
                }
            }
            catch (Exception exc)
            {
                // On failure the paths gathered so far are returned, and the error is only traced.
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            return paths;
        }

        /// <summary>
        /// Returns the ParamKey of every NS_Settings row for the given site, uppercased.
        /// SetDefaultSettings uses this list to decide which keys are missing.
        /// </summary>
        internal ArrayList GetExistingSettings(long SiteID)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSettings()");

            ArrayList Settings = new ArrayList();
            try
            {
                DataSet ds = new DataSet();
                // Only the ParamKey column is used, although every column is selected.
                string sql = "select * from NS_Settings WHERE SiteID = {0}";
                
                sql = base.FormatSQL(sql, SiteID);

                base.FillDataset(sql, ds, "Settings");
                foreach (DataRow dr in ds.Tables["Settings"].Rows)
                {
                    // Keys are uppercased here, so the uppercase names tested in
                    // SetDefaultSettings match stored keys in any case. For example, a stored
                    // "auto_mins" becomes "AUTO_MINS" and is treated as present.
                    Settings.Add(global::iQNetScan.DAL.Utils.GetString(dr["ParamKey"]).ToUpper());
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSettings()");
            }
            return Settings;
        }

        /// <summary>
        /// Seeds a site with a 'Default' standard and a fixed set of NS_Settings rows. Each key is
        /// inserted only if it is not already present, so existing values are never overwritten and
        /// running the method again adds only what is missing. A single try covers every insert. If
        /// one insert fails, the inserts before it stay in the database, the ones after it are
        /// skipped, and the error is only traced.
        /// </summary>
        internal void SetDefaultSettings(long SiteID)
        {
            try
            {
                // Standard names are not uppercased by GetSoftwareStandards, so this check is
                // case-sensitive. A stored 'default' would not count as 'Default'.
                ArrayList Standards = GetSoftwareStandards(SiteID);
                if (!(Standards.Contains("Default")))
                {
                    // The standard row is written with a literal ID of 0, and SiteID is placed
                    // inside quotes in the SQL text.
                    base.ExecuteNonQuery("insert into NS_Standards(ID, Name, SiteID) values (0, 'Default', '" + SiteID + "')");
                }
    
                // The settings list is read once, before any insert, so every check below uses the
                // keys that existed when the method began.
                ArrayList CurrentSettings = GetExistingSettings(SiteID);
                // Key names must be uppercase to match, because GetExistingSettings uppercases
                // every key it returns.
                if (!(CurrentSettings.Contains("NS_FIRSTDISCOVERY")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    // Each insert stores its value as text, for example "N" here, and "60", "8"
                    // and "240" further down.
                    base.ExecuteNonQuery(base.FormatSQL(sql, "NS_FIRSTDISCOVERY", "N", SiteID));
                }
                if (!(CurrentSettings.Contains("NS_FIRSTRUN")))
                {
                    // Unlike its neighbours, this insert builds the SQL by concatenation instead
                    // of using FormatSQL.
                    base.ExecuteNonQuery("insert into NS_Settings (ParamKey, ParamValue, SiteID) values ('NS_FIRSTRUN', 'Y', '" + SiteID + "')");
                }
                if (!(CurrentSettings.Contains("AUTO_ENABLED")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "AUTO_ENABLED", "Y", SiteID));
                }
                if (!(CurrentSettings.Contains("AUTO_SCAN")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "AUTO_SCAN", "N", SiteID));
                }
                if (!(CurrentSettings.Contains("AUTO_MINS")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "AUTO_MINS", "60", SiteID));
                }
                if (!(CurrentSettings.Contains("AUTO_TYPE")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "AUTO_TYPE", "DOMAIN", SiteID));
                }
                if (!(CurrentSettings.Contains("RISK_OVERWRITE")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "RISK_OVERWRITE", "Y", SiteID));
                }
                if (!(CurrentSettings.Contains("NS_FIRSTSCAN")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "NS_FIRSTSCAN", "Y", SiteID));
                }
                // MAXTHREADS and INITIALTHREADCOUNT are both seeded with "8".
                if (!(CurrentSettings.Contains("MAXTHREADS")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "MAXTHREADS", "8", SiteID));
                }
                if (!(CurrentSettings.Contains("INITIALTHREADCOUNT")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "INITIALTHREADCOUNT", "8", SiteID));
                }
                if (!(CurrentSettings.Contains("THREADMANAGER")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "THREADMANAGER", "Y", SiteID));
                }
                if (!(CurrentSettings.Contains("MAXTIMEOUT")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "MAXTIMEOUT", "240", SiteID));
                }
                // EMAIL_ALERTS is the last key checked. Any new default key needs its own Contains
                // check here, or the insert would run again on every call.
                if (!(CurrentSettings.Contains("EMAIL_ALERTS")))
                {
                    string sql = "insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})";

                    base.ExecuteNonQuery(base.FormatSQL(sql, "EMAIL_ALERTS", "N", SiteID));
                }

            }
            catch (Exception exc)
            {
                // Exceptions from any insert or lookup end up here. Because they are traced and
                // not rethrown, the caller cannot see a partial seed.
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
        }



        #endregion

        #region Form: frmComputerTree
        /// <summary>
        /// Returns one row per machine that took part in the given scan, with the machine's ID and
        /// Target, sorted by Target.
        /// </summary>
        internal DataSet frmComputerTree_Machines(long ScanID)
        {
            DataSet ds = null;
            try
            {
                // The GROUP BY collapses repeated NS_MachineScans rows for the same machine and
                // scan into a single row.
                string sql = "SELECT m.ID, m.Target FROM NS_MachineScans AS ms INNER JOIN NS_Machines AS m ON m.ID=ms.MachineID WHERE ms.ScanID = " + ScanID + " GROUP BY m.ID, m.Target ORDER BY m.Target";
                ds = new DataSet();
                base.FillDataset(sql, ds, "Computers");
            }
            catch (Exception)
            {
                //Dont log exception...Will fill up the Trace log
            }
            // If FillDataset fails, the caller gets a DataSet that may lack the "Computers" table,
            // and nothing is traced.
            return ds;
        }
        #endregion
        #region UserControl: ucComputers
        /// <summary>
        /// Builds the computer grid data for MainApp.SiteID, with one row per machine that has an
        /// NS_MachineScans row and one row per machine with none. If neither database flag is set,
        /// no query text is built.
        /// </summary>
        internal DataSet ucComputers_GetComputers()
        {
            DataSet ds = null;
            try
            {
                string sql = "";
                // The MySQL text finds each machine's latest scan by joining back to its
                // MAX(StartTime). The SQL Server text reaches the same result with ROW_NUMBER.
                if (base.isMySQL)
                {
                    // Domain and Name split Target at its first backslash. For example,
                    // 'CORP\PC01' gives Domain 'CORP' and Name 'PC01'. Attempts counts the scans
                    // with StatusEnumID 1 whose ScanID is above the machine's LastSuccessID. For
                    // example, scans 5 (status 0), 7 (1) and 9 (1) give LastSuccessID 5 and
                    // Attempts 2. A machine whose minimum status is 1 gets LastSuccessID 0 from
                    // the UNION ALL branch. The second half lists machines that have no scan rows,
                    // using fixed 'Failed' and 'Not Verified' values.
                    sql =
                        @"(
                          SELECT sm.StartTime AS `Scan Date`, DATEDIFF(NOW(), sm.StartTime) AS `Elapsed`, m.ID AS ID, (CASE m.Monitor WHEN 'Y' THEN True ELSE False END) AS Monitor, SUBSTRING_INDEX(m.Target, '\\', 1) as Domain, 
                          SUBSTRING_INDEX(m.Target, '\\', -1) as Name, m.Username AS Username, m.CPU AS CPU, m.IPAddress AS `IP Address`, REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(m.OS, '4.9', 'Samba'), '™', ''), '(R)', ''), '®', ''), 'Microsoft', '') AS OS, REPLACE(m.ServicePack, 'Service Pack ', 'SP') AS SP, 
                          m.SerialNumber AS `Serial`, m.RAM AS RAM, se.StatusEnum AS `Status`, sse.SubStatusEnum AS `Sub Status`, sm.Error, IFNULL(a.Attempts, 0) AS `Attempts`
                          FROM NS_Machines AS m
                          INNER JOIN
                          (
                            SELECT s.StartTime, s.ID AS ScanID, ms.MachineID, StatusEnumID, SubStatusEnumID, Error FROM NS_MachineScans AS ms
                            INNER JOIN NS_Scans AS s
                            ON s.ID=ms.ScanID
                            INNER JOIN
                            (
                              SELECT MAX(s.StartTime) AS StartTime, MachineID FROM NS_MachineScans AS ms
                              INNER JOIN NS_Scans AS s
                              ON s.ID=ms.ScanID
                              WHERE s.ScanTypeEnumID = 0
                              GROUP BY MachineID
                            ) sst ON sst.MachineID = ms.MachineID AND sst.StartTime = s.StartTime
                            WHERE s.ScanTypeEnumID = 0 AND s.SiteID = " + MainApp.SiteID + @"
                            GROUP BY ms.MachineID
                          ) AS sm
                          ON m.ID = sm.MachineID
                          LEFT JOIN
                          (
                            SELECT ms.MachineID, COUNT(ms.ScanID) AS Attempts FROM NS_MachineScans AS ms
                            INNER JOIN NS_Scans AS s
                            ON s.ID = ms.ScanID
                            INNER JOIN 
                            (
                              (
                                SELECT ims.MachineID, MAX(ims.ScanID) AS LastSuccessID FROM NS_MachineScans AS ims
                                INNER JOIN NS_Scans AS iss
                                ON iss.ID = ims.ScanID
                                WHERE ims.StatusEnumID = 0 AND iss.ScanTypeEnumID = 0
                                GROUP BY ims.MachineID
                              )
                              UNION ALL
                              (
                                SELECT MachineID, 0 FROM NS_MachineScans GROUP BY MachineID HAVING MIN(StatusEnumID) = 1
                              )
                            ) AS ai
                            ON ai.MachineID = ms.MachineID
                            WHERE ms.StatusEnumID = 1 AND s.ScanTypeEnumID = 0
                            AND ms.ScanID > ai.LastSuccessID AND s.SiteID = " + MainApp.SiteID + @"
                            GROUP BY ms.MachineID
                          ) AS a
                          ON a.MachineID = sm.MachineID
                          INNER JOIN NS_StatusEnum AS se
                          ON se.StatusEnumID=sm.StatusEnumID 
                          INNER JOIN NS_SubStatusEnum AS sse
                          ON sse.SubStatusEnumID=sm.SubStatusEnumID
                          WHERE m.SiteID = " + MainApp.SiteID + @")
                          UNION ALL(
                          SELECT NULL AS `Scan Date`, NULL AS `Elapsed`, m.ID AS ID, (CASE m.Monitor WHEN 'Y' THEN True ELSE False END) AS Monitor, SUBSTRING_INDEX(m.Target, '\\', 1) as Domain, 
                          SUBSTRING_INDEX(m.Target, '\\', -1) as Name, m.Username AS Username, m.CPU AS CPU, m.IPAddress AS `IP Address`, REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(m.OS, '4.9', 'Samba'), '™', ''), '(R)', ''), '®', ''), 'Microsoft', '') AS OS, REPLACE(m.ServicePack, 'Service Pack ', 'SP') AS SP, 
                          m.SerialNumber AS `Serial`, m.RAM AS RAM, 'Failed' AS `Status`, 'Not Verified' AS `Sub Status`, NULL AS Error, 0 AS `Attempts`
                          FROM NS_Machines AS m
                          WHERE m.SiteID = " + MainApp.SiteID + @" AND m.ID NOT IN (SELECT MachineID FROM NS_MachineScans)
                          )";
                }
                else if (base.isSQLServer)
                {
                    // ROW_NUMBER, partitioned by machine and ordered by StartTime descending,
                    // marks each machine's newest scan as Row 1, and the outer filter sm.Row=1
                    // keeps only that scan. SUBSTRING starting at 0 returns one character fewer
                    // than the length given. For example, 'CORP\PC01' has CHARINDEX 5 and gives
                    // Domain 'CORP'. A Target without a backslash gives an empty Domain and the
                    // whole Target as Name.
                    sql = @"(
	SELECT sm.StartTime AS [Scan Date], DATEDIFF(dd, sm.StartTime, GETDATE()) AS [Elapsed], m.ID AS ID, (CASE m.Monitor WHEN 'Y' THEN 'True' ELSE 'False' END) AS Monitor, SUBSTRING(Target, 0, CHARINDEX('\', Target)) as Domain, 
		SUBSTRING(Target, CHARINDEX('\', Target) + 1, LEN(Target)) as [Name], m.Username AS [Username], m.CPU AS CPU, m.IPAddress AS [IP Address], REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(m.OS, '4.9', 'Samba'), '™', ''), '(R)', ''), '®', ''), 'Microsoft', '') AS OS, REPLACE(m.ServicePack, 'Service Pack ', 'SP') AS SP, 
		m.SerialNumber AS [Serial], m.RAM AS RAM, se.StatusEnum AS [Status], sse.SubStatusEnum AS [Sub Status], sm.Error, ISNULL(a.Attempts, 0) AS [Attempts] 
	FROM NS_Machines AS m
	INNER JOIN
	(
		SELECT ROW_NUMBER() OVER (PARTITION BY ms.MachineID ORDER BY iss.StartTime DESC ) as Row, iss.StartTime, iss.ID AS ScanID, ms.MachineID, StatusEnumID, SubStatusEnumID, Error 
		FROM NS_MachineScans AS ms
		INNER JOIN NS_Scans AS iss 
		ON iss.ID=ms.ScanID 
		WHERE iss.ScanTypeEnumID = 0
	) AS sm 
	ON m.ID = sm.MachineID
	LEFT JOIN
	(
		SELECT ROW_NUMBER() OVER (PARTITION BY ms.MachineID ORDER BY ms.MachineID ) as Row, ms.MachineID, COUNT(ms.ScanID) AS Attempts FROM NS_MachineScans AS ms
		INNER JOIN NS_Scans AS s
		ON s.ID = ms.ScanID
		INNER JOIN 
		(
      (
        SELECT ims.MachineID, MAX(ims.ScanID) AS LastSuccessID FROM NS_MachineScans AS ims
        INNER JOIN NS_Scans AS iss
        ON iss.ID = ims.ScanID
        WHERE ims.StatusEnumID = 0 AND iss.ScanTypeEnumID = 0
        GROUP BY ims.MachineID
      )
      UNION ALL
      (
        SELECT MachineID, 0 FROM NS_MachineScans GROUP BY MachineID HAVING MIN(StatusEnumID) = 1
      )
		) AS ai
		ON ai.MachineID = ms.MachineID
		WHERE ms.StatusEnumID = 1 AND s.ScanTypeEnumID = 0
		AND ms.ScanID > ai.LastSuccessID
		GROUP BY ms.MachineID
	) AS a
	ON a.MachineID = sm.MachineID
	INNER JOIN NS_StatusEnum AS se
	ON se.StatusEnumID=sm.StatusEnumID
	INNER JOIN NS_SubStatusEnum AS sse
	ON sse.SubStatusEnumID=sm.SubStatusEnumID
	WHERE m.SiteID = " + MainApp.SiteID + @" AND sm.Row=1)UNION ALL(
	SELECT NULL AS [Scan Date], NULL AS [Elapsed], m.ID AS ID, (CASE m.Monitor WHEN 'Y' THEN 'True' ELSE 'False' END) AS Monitor, SUBSTRING(Target, 0, CHARINDEX('\', Target)) as Domain,
		SUBSTRING(Target, CHARINDEX('\', Target) + 1, LEN(Target)) as [Name], m.Username AS [Username], m.CPU AS CPU, m.IPAddress AS [IP Address], REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(m.OS, '4.9', 'Samba'), '™', ''), '(R)', ''), '®', ''), 'Microsoft', '') AS OS, REPLACE(m.ServicePack, 'Service Pack ', 'SP') AS SP, 
		m.SerialNumber AS [Serial], m.RAM AS RAM, 'Failed' AS [Status], 'Not Verified' AS [Sub Status], NULL AS Error, 0 AS [Attempts] 
		FROM NS_Machines AS m 
		WHERE m.SiteID = " + MainApp.SiteID + " AND m.ID NOT IN (SELECT MachineID FROM NS_MachineScans));";

                }

                // The table is declared with typed columns before the fill, so values such as
                // Monitor and Elapsed have fixed types. The query also returns Scan Date and
                // Username, which are not declared here.
                ds = new DataSet();
                DataTable tblComputers = new DataTable("Computers");
                tblComputers.Columns.Add("ID", typeof(long));
                tblComputers.Columns.Add("Monitor", typeof(bool));
                tblComputers.Columns.Add("Domain", typeof(string));
                tblComputers.Columns.Add("Name", typeof(string));
                tblComputers.Columns.Add("CPU", typeof(long));
                tblComputers.Columns.Add("RAM", typeof(long));
                tblComputers.Columns.Add("OS", typeof(string));
                tblComputers.Columns.Add("SP", typeof(string));
                tblComputers.Columns.Add("IP Address", typeof(string));
                tblComputers.Columns.Add("Serial", typeof(string));
                tblComputers.Columns.Add("Status", typeof(string));
                tblComputers.Columns.Add("Sub Status", typeof(string));
                tblComputers.Columns.Add("Error", typeof(string));
                // Elapsed is the day difference between the scan's StartTime and the current time,
                // or NULL for machines that were never scanned.
                tblComputers.Columns.Add("Elapsed", typeof(int));
                tblComputers.Columns.Add("Attempts", typeof(int));
                ds.Tables.Add(tblComputers);
                // The table name "Computers" must match the one declared above, so the query fills
                // the prepared table.
                base.FillDataset(sql, ds, "Computers");
            }
            catch (Exception exc)
            {
                // This uses an unconditional Trace.WriteLine, unlike the switch-gated tracing used
                // elsewhere in this class.
                Trace.WriteLine(exc.ToString());
            }
            return ds;
        }
        #endregion
        #region Form: frmStandardFawSettings
        /// <summary>
        /// Lists every NS_Software row, left-joined to its membership in StandardID for
        /// MainApp.SiteID. The site comes from MainApp, not from a parameter.
        /// </summary>
        internal DataSet ucStandards_GetSoftware(int StandardID)
        {
            DataSet ds = null;
            try
            {
                ds = new DataSet();
                string sql = "";
                if (base.isMySQL)
                {
                    // Software that is not in the standard still appears, with a NULL Status. Risk
                    // falls back to 4 when there is no NS_RiskMembers row. A software with several
                    // risk member rows appears once for each of them.
                    sql = string.Format("SELECT s.ID AS SoftwareID, s.Name, sm.Required AS Status, sc.Name AS Category, IFNULL( rm.RiskType, 4) AS Risk FROM NS_Software AS s LEFT JOIN NS_StandardsMembers AS sm ON sm.SoftwareID=s.ID AND sm.SiteID = {0} AND sm.StandardID = {1} LEFT JOIN NS_SoftwareCategories AS sc ON sc.ID=s.SoftwareCategoryID LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID=s.ID LEFT JOIN NS_RiskTypes AS rt ON rm.RiskType=rt.RiskTypeID", MainApp.SiteID, StandardID);
                }
                else
                {
                    // This branch carries the same query in bracketed SQL Server syntax, with CASE
                    // in place of IFNULL. It is used whenever isMySQL is false.
                    sql = string.Format("SELECT s.ID AS SoftwareID, s.[Name], sm.Required AS [Status], sc.[Name] AS Category, (CASE WHEN rm.RiskType IS NULL THEN 4 ELSE rm.RiskType END) AS Risk FROM NS_Software AS s LEFT JOIN NS_StandardsMembers AS sm ON sm.SoftwareID=s.ID AND sm.SiteID = {0} AND sm.StandardID = {1} LEFT JOIN NS_SoftwareCategories AS sc ON sc.ID=s.SoftwareCategoryID LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID=s.ID LEFT JOIN NS_RiskTypes AS rt ON rm.RiskType=rt.RiskTypeID", MainApp.SiteID, StandardID);
                }
                base.FillDataset(sql, ds, "Software");
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            return ds;
        }
        #endregion

        #region Form: frmSoftwareLicensing
        /// <summary>
        /// Returns per-software licensing figures for MainApp.SiteID. Installed and Assigned count
        /// the site's machines in NS_InstalledSoftware and NS_AssignedLicenses. Software without a
        /// category is left out by the INNER JOIN on NS_SoftwareCategories.
        /// </summary>
        internal DataSet ucSoftwareLicensing_GetSoftware(bool InstalledOnly)
        {
            DataSet ds = null;
            try
            {
                string sql = "";
                if (base.isMySQL)
                {
                    // The only difference between the two query texts in each branch is the join
                    // to the installed-count subquery. INNER keeps only software installed on at
                    // least one site machine, while LEFT keeps all software, with Installed shown
                    // as 0.
                    if (InstalledOnly)
                    {
                        // Cost To License is (Installed minus Licensed) times Cost, with NULLs
                        // treated as 0. For example, 12 installed, 10 licensed and a cost of 50
                        // give 100. With 3 installed and 10 licensed the result is -350.
                        sql = String.Format(@"SELECT s.ID AS 'ID', s.Name AS 'Name', s.SoftwareCategoryID AS Category, c.Name AS 'Category Name',IFNULL( rm.RiskType, 4) AS Risk, IFNULL( r.RiskType, 'Unknown') AS 'Risk Level', IFNULL( isc.Installed, 0) AS Installed, sl.LicenseCount AS Licensed, IFNULL( al.Assigned, 0 ) AS Assigned, sl.CostPerLicense AS Cost, (( IFNULL( isc.Installed, 0 ) - IFNULL( sl.LicenseCount, 0 ) ) * IFNULL( sl.CostPerLicense, 0 )) AS 'Cost To License' FROM NS_Software AS s INNER JOIN ( SELECT COUNT(MachineID) AS Installed, SoftwareID FROM NS_InstalledSoftware nis JOIN NS_Machines m ON m.ID = nis.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS isc ON isc.SoftwareID = s.ID LEFT JOIN ( SELECT COUNT(MachineID) AS Assigned, SoftwareID FROM NS_AssignedLicenses nal JOIN NS_Machines m ON m.ID = nal.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS al ON al.SoftwareID = s.ID INNER JOIN NS_SoftwareCategories AS c ON s.SoftwareCategoryID = c.ID LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0} LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID = s.ID LEFT JOIN NS_RiskTypes AS r ON rm.RiskType = r.RiskTypeID; ", MainApp.SiteID);
                    }
                    else
                    {
                        sql = String.Format(@"SELECT s.ID AS 'ID', s.Name AS 'Name', s.SoftwareCategoryID AS Category, c.Name AS 'Category Name',IFNULL( rm.RiskType, 4) AS Risk, IFNULL( r.RiskType, 'Unknown') AS 'Risk Level', IFNULL( isc.Installed, 0) AS Installed, sl.LicenseCount AS Licensed, IFNULL( al.Assigned, 0 ) AS Assigned, sl.CostPerLicense AS Cost, (( IFNULL( isc.Installed, 0 ) - IFNULL( sl.LicenseCount, 0 ) ) * IFNULL( sl.CostPerLicense, 0 )) AS 'Cost To License' FROM NS_Software AS s LEFT JOIN ( SELECT COUNT(MachineID) AS Installed, SoftwareID FROM NS_InstalledSoftware nis JOIN NS_Machines m ON m.ID = nis.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS isc ON isc.SoftwareID = s.ID LEFT JOIN ( SELECT COUNT(MachineID) AS Assigned, SoftwareID FROM NS_AssignedLicenses nal JOIN NS_Machines m ON m.ID = nal.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS al ON al.SoftwareID = s.ID INNER JOIN NS_SoftwareCategories AS c ON s.SoftwareCategoryID = c.ID LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0} LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID = s.ID LEFT JOIN NS_RiskTypes AS r ON rm.RiskType = r.RiskTypeID; ", MainApp.SiteID);
                    }
                }
                else
                {
                    // The SQL Server texts spell the last column 'Cost to License', in a different
                    // case from the MySQL alias.
                    if (InstalledOnly)
                    {
                        sql = String.Format(@"SELECT s.ID AS 'ID', s.[Name] AS 'Name', s.SoftwareCategoryID AS Category, c.[Name] AS 'Category Name',(CASE WHEN rm.RiskType IS NULL THEN 4 ELSE rm.RiskType END) AS Risk, (CASE WHEN r.RiskType IS NULL THEN 'Unknown' ELSE r.RiskType END) AS 'Risk Level', (CASE WHEN isc.Installed IS NULL THEN 0 ELSE isc.Installed END) AS Installed, sl.LicenseCount AS Licensed, (CASE WHEN al.Assigned IS NULL THEN 0 ELSE al.Assigned END) AS Assigned, sl.CostPerLicense AS Cost, ((CASE WHEN isc.Installed IS NULL THEN 0 ELSE isc.Installed END) - (CASE WHEN sl.LicenseCount IS NULL THEN 0 ELSE sl.LicenseCount END) ) * (CASE WHEN sl.CostPerLicense IS NULL THEN 0 ELSE sl.CostPerLicense END) AS 'Cost to License' FROM NS_Software AS s INNER JOIN ( SELECT COUNT(MachineID) AS Installed, SoftwareID FROM NS_InstalledSoftware nis JOIN NS_Machines m ON m.ID = nis.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS isc ON isc.SoftwareID = s.ID LEFT JOIN ( SELECT COUNT(MachineID) AS Assigned, SoftwareID FROM NS_AssignedLicenses nal JOIN NS_Machines m ON m.ID = nal.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS al ON al.SoftwareID = s.ID INNER JOIN NS_SoftwareCategories AS c ON s.SoftwareCategoryID = c.ID LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0} LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID = s.ID LEFT JOIN NS_RiskTypes AS r ON rm.RiskType = r.RiskTypeID; ", MainApp.SiteID);
                    }
                    else
                    {
                        sql = String.Format(@"SELECT s.ID AS 'ID', s.[Name] AS 'Name', s.SoftwareCategoryID AS Category, c.[Name] AS 'Category Name',(CASE WHEN rm.RiskType IS NULL THEN 4 ELSE rm.RiskType END) AS Risk, (CASE WHEN r.RiskType IS NULL THEN 'Unknown' ELSE r.RiskType END) AS 'Risk Level', (CASE WHEN isc.Installed IS NULL THEN 0 ELSE isc.Installed END) AS Installed, sl.LicenseCount AS Licensed, (CASE WHEN al.Assigned IS NULL THEN 0 ELSE al.Assigned END) AS Assigned, sl.CostPerLicense AS Cost, ((CASE WHEN isc.Installed IS NULL THEN 0 ELSE isc.Installed END) - (CASE WHEN sl.LicenseCount IS NULL THEN 0 ELSE sl.LicenseCount END) ) * (CASE WHEN sl.CostPerLicense IS NULL THEN 0 ELSE sl.CostPerLicense END) AS 'Cost to License' FROM NS_Software AS s LEFT JOIN ( SELECT COUNT(MachineID) AS Installed, SoftwareID FROM NS_InstalledSoftware nis JOIN NS_Machines m ON m.ID = nis.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS isc ON isc.SoftwareID = s.ID LEFT JOIN ( SELECT COUNT(MachineID) AS Assigned, SoftwareID FROM NS_AssignedLicenses nal JOIN NS_Machines m ON m.ID = nal.MachineID AND m.SiteID = {0} GROUP BY SoftwareID ) AS al ON al.SoftwareID = s.ID INNER JOIN NS_SoftwareCategories AS c ON s.SoftwareCategoryID = c.ID LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0} LEFT JOIN NS_RiskMembers AS rm ON rm.SoftwareID = s.ID LEFT JOIN NS_RiskTypes AS r ON rm.RiskType = r.RiskTypeID; ", MainApp.SiteID);
                    }

                }
                // Creating the DataSet here replaces the one made before the branch. If the fill
                // throws, the caller still gets a DataSet, though it may lack the "Software"
                // table.
                ds = new DataSet();
                base.FillDataset(sql, ds, "Software");
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            return ds;
        }
        #endregion

        #region Form: frmSoftwareRisk
        /// <summary>
        /// Lists every software name with its risk type, sorted by risk type and then by name.
        /// Software with no NS_RiskMembers row is dropped by the INNER JOIN.
        /// </summary>
        internal DataSet GetSoftwareWithRisks()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftwareWithRisks()");

            DataSet ds = new DataSet();
            string sql = @"SELECT s.Name, r.RiskType FROM NS_Software AS s INNER JOIN NS_RiskMembers AS r ON r.SoftwareID = s.ID ORDER BY r.RiskType, s.Name";
           
            base.FillDataset(sql, ds, "Software");

            // There is no try block, so a failing fill throws to the caller and this closing trace
            // is skipped.
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareWithRisks()");

            return ds;
        }
        #endregion
        #region Form: frmSoftwareCategory
        /// <summary>
        /// Gets all software with its assigned category attached
        /// </summary>
        internal DataSet GetSoftwareWithCategories()
        {
            // Software whose SoftwareCategoryID has no matching category is left out by the INNER
            // JOIN. As with GetSoftwareWithRisks, exceptions reach the caller.
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftwareWithCategories()");

            DataSet ds = new DataSet();
            string sql = @"SELECT s.Name, c.Name AS Category FROM NS_Software AS s INNER JOIN NS_SoftwareCategories AS c ON c.ID = s.SoftwareCategoryID ORDER BY c.Name, s.Name";

            base.FillDataset(sql, ds, "Software");

            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareWithCategories()");
            return ds;
        }
        #endregion

        #region Form: frmAssignLicense


        /// <summary>
        /// Returns the result of the two-argument overload.
        /// </summary>
        internal DataSet ucAssignedLicenses_GetSoftware(bool InstalledOnly)
        {
            // Delegates to the overload of the same name, passing 0 as its first argument and
            // forwarding InstalledOnly unchanged.
            return this.ucAssignedLicenses_GetSoftware(0, InstalledOnly);
        }
        #endregion
    }
}
