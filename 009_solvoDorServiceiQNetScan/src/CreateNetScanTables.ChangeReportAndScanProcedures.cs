/*
 * Installs four stored procedures in either a MySQL or a SQL Server dialect, picked by the isMySQL
 * and isSQLServer flags: a two-scan change report, a site delete, a scan delete and a scan insert.
 * Each method first asks DoesProcedureExist whether the procedure is already there. Three of them
 * then keep the existing body and do nothing. Create_Scan_de instead drops the procedure and
 * builds it again. The methods only send the CREATE PROCEDURE text through ExecuteNonQuery, and
 * the procedures do their work later, when a caller invokes them with scan, site or machine IDs.
 */
using iQNetScan.DAL;
using solvoDor.obsaVik;

namespace solvoDor.Service.iQNetScan
{
    partial class CreateNetScanTables : iQDatabase
    {
        /// <summary>
        /// Creates the procedure ChangeReportEx_se only when it is missing, so an existing one
        /// keeps its old body. The procedure returns rows for result values that differ between two
        /// scans. It also returns rows for instances found in only one scan, and one 'Not Compared'
        /// row for each computer seen in a single scan.
        /// </summary>
        internal void Create_ChangeReport_se()
        {
            // Stays empty when neither engine flag is set, and the length check before
            // ExecuteNonQuery then skips execution.
            string query = "";
            if (!DoesProcedureExist("ChangeReportEx_se", solvoDor.Config.dbParam2))
            {
                // In both dialects a NULL OnlyMonitored makes the '= 1' test not true, so NULL
                // acts like 0 and every machine present in both scans is kept. A non-NULL machine
                // filter puts that one ID into Machines directly. This skips both the
                // present-in-both-scans test and the Monitor flag.
                if (isMySQL)
                {
                    // MySQL change report between two scans. Each row of scan 1 and scan 2 is
                    // copied into its own pair of temporary tables. Results11 and Results22 are
                    // needed because MySQL cannot refer to one temporary table twice in a single
                    // query, and the statements below use a table both in FROM and in a subquery.
                    // Property 0 is always added to the compared set, so its results are reported
                    // even when it is absent from NS_ScanProperties. The first branch keeps a row
                    // only when its ResultValueID is absent from every matching scan-2 row for the
                    // same instance. If an instance has values {5,7} in scan 1 and {7} in scan 2,
                    // only 5 is listed. The last two UNION parts add one 'Not Compared' row per
                    // computer found in only one scan. SUBSTR(c.Name, 7) drops the first six
                    // characters of the class name. The DROP IF EXISTS lines at the top clear
                    // leftovers from an earlier failed call on the same connection.
                    query = @"CREATE PROCEDURE `ChangeReportEx_se`( 
	FirstScanID          BIGINT,  
	SecondScanID         BIGINT,  
	FilterMachineID		  BIGINT,  
	OnlyMonitored	      BIT  
) 
BEGIN  
  -- NOTE: Do Not Use the NS_Results Table at all, use the temporary tables defined below  
  DROP TEMPORARY TABLE IF EXISTS Results1;  
  DROP TEMPORARY TABLE IF EXISTS Results11;  
  DROP TEMPORARY TABLE IF EXISTS Results2;  
  DROP TEMPORARY TABLE IF EXISTS Results22;  
  DROP TEMPORARY TABLE IF EXISTS ChangeReportResults;  
  DROP TEMPORARY TABLE IF EXISTS Machines;  
  DROP TEMPORARY TABLE IF EXISTS WMIProperties;  
  
  
	CREATE TEMPORARY TABLE ChangeReportResults  
	(  
		MachineID			BIGINT,  
		WMIPropertyID		BIGINT,  
		ResultInstanceID	BIGINT,  
		FirstResultID		BIGINT,  
		SecondResultID		BIGINT  
	);  
  
	CREATE TEMPORARY TABLE Machines (MachineID BIGINT PRIMARY KEY);  
  
  -- These are to help mysql with its index selection, otherwise this query can take up to 30 minutes  
  CREATE TEMPORARY TABLE Results1 LIKE NS_Results;
  CREATE TEMPORARY TABLE Results11 LIKE NS_Results;
  CREATE TEMPORARY TABLE Results2 LIKE NS_Results;
  CREATE TEMPORARY TABLE Results22 LIKE NS_Results;
  
  IF(FilterMachineID IS NULL) THEN
  	INSERT INTO Results1 SELECT * FROM NS_Results WHERE ScanID=FirstScanID;
  	INSERT INTO Results2 SELECT * FROM NS_Results WHERE ScanID=SecondScanID;
  ELSE
  	INSERT INTO Results1 SELECT * FROM NS_Results WHERE ScanID=FirstScanID AND MachineID=FilterMachineID;
  	INSERT INTO Results2 SELECT * FROM NS_Results WHERE ScanID=SecondScanID AND MachineID=FilterMachineID;
  END IF;
  
  INSERT INTO Results11 SELECT * FROM Results1;
  INSERT INTO Results22 SELECT * FROM Results2;
  
  	-- Limit Results to Set Machines  
	IF(FilterMachineID IS NULL) THEN  
		IF(OnlyMonitored = 1) THEN  
			INSERT INTO Machines  
			SELECT ID FROM NS_Machines  
			WHERE ID IN (SELECT MachineID FROM Results1 )  
			AND ID IN (SELECT MachineID FROM Results2 )  
			AND Monitor = 'Y';  
		ELSE  
			INSERT INTO Machines  
			SELECT ID FROM NS_Machines  
			WHERE ID IN (SELECT MachineID FROM Results1 )  
			AND ID IN (SELECT MachineID FROM Results2 );  
    END IF;  
	ELSE  
		INSERT INTO Machines VALUES(FilterMachineID);  
  END IF;  
  
	-- Limit Results to the WMIPropertyIDs that are in both scans 
	CREATE TEMPORARY TABLE WMIProperties (WMIPropertyID INT PRIMARY KEY); 
  
	INSERT INTO WMIProperties(WMIPropertyID)  
	SELECT t1.WMIPropertyID FROM NS_ScanProperties t1 
	JOIN NS_ScanProperties t2 on t1.WMIPropertyID=t2.WMIPropertyID 
	WHERE t1.ScanID=FirstScanID AND t2.ScanID=SecondScanID; 
  
	INSERT INTO WMIProperties(WMIPropertyID) VALUES(0); 
  
  -- Results in both scans where the value has changed  
	INSERT INTO ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, r1.ResultValueID, r2.ResultValueID  
	FROM Results1 r1  
	JOIN WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	JOIN Results2 r2  
		ON r1.MachineID=r2.MachineID AND r1.WMIPropertyID=r2.WMIPropertyID AND  
		r1.ResultInstanceID=r2.ResultInstanceID -- AND r1.ResultValueID <> r2.ResultValueID  
	WHERE r1.MachineID IN (SELECT * FROM Machines) AND  
	r1.ResultValueID NOT IN (SELECT ResultValueID FROM Results22 sr2 WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID AND  
		r1.ResultInstanceID=sr2.ResultInstanceID );  
  
    -- Instances from scan 1 that arn't in scan 2  
	INSERT INTO ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, r1.ResultValueID, NULL  
	FROM Results1 r1  
	JOIN WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	WHERE r1.MachineID IN (SELECT * FROM Machines) AND r1.ResultInstanceID NOT IN (SELECT ResultInstanceID FROM Results2 sr2  
		WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID );  
  
  -- Instances from scan 2 that arn't in scan 1  
	INSERT INTO ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, NULL, r1.ResultValueID  
	FROM Results2 r1  
	JOIN WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	WHERE r1.MachineID IN (SELECT * FROM Machines) AND r1.ResultInstanceID NOT IN (SELECT ResultInstanceID FROM Results1 sr2  
		WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID );  
  
	-- Generate final resultlist  
	(SELECT m.Target AS Computer, c.ID AS WMIClassID, SUBSTR(c.Name, 7) AS WMIClass, p.ID AS WMIPropertyID, p.Property AS WMIProperty, i.Instance, v1.ResultValue AS Result1, v2.ResultValue AS Result2  
	FROM ChangeReportResults r  
	JOIN NS_Machines m on m.ID = r.MachineID  
	JOIN NS_WMIProperties p on p.ID=r.WMIPropertyID  
	JOIN NS_WMIClasses c on c.ID=p.WMIClassID  
	JOIN NS_ResultInstances i on i.ID=r.ResultInstanceID  
	LEFT JOIN NS_ResultValues v1 on v1.ID=r.FirstResultID  
	LEFT JOIN NS_ResultValues v2 on v2.ID=r.SecondResultID)  
	UNION ALL  
	(SELECT DISTINCT Target, 0, 'Not Compared', 0, 'Not Present in Scan', NULL, 'Present','Not Present'  
	FROM Results1 r  
	JOIN NS_Machines m on m.ID=r.MachineID  
	WHERE MachineID NOT IN (SELECT MachineID FROM Results2) AND (FilterMachineID IS NULL OR FilterMachineID = MachineID))  
  UNION ALL  
	(SELECT DISTINCT Target, 0, 'Not Compared', 0, 'Not Present in Scan', NULL,'Not Present', 'Present'  
	FROM Results22 r  
	JOIN NS_Machines m on m.ID=r.MachineID  
	WHERE MachineID NOT IN (SELECT MachineID FROM Results11) AND (FilterMachineID IS NULL OR FilterMachineID = MachineID))  
  ORDER BY Computer, WMIClass, Instance;  
  
  DROP TEMPORARY TABLE Results1;  
  DROP TEMPORARY TABLE Results11;  
  DROP TEMPORARY TABLE Results2;  
  DROP TEMPORARY TABLE Results22;  
  DROP TEMPORARY TABLE ChangeReportResults;  
  DROP TEMPORARY TABLE Machines;  
  DROP TEMPORARY TABLE WMIProperties;  
  
END;";
                }
                else if(isSQLServer)
                {
                    // Same steps as the MySQL text, but NS_Results is read directly with a ScanID
                    // condition in every subquery, and table variables hold the working sets. The
                    // machine and flag parameters default to NULL, so callers may pass only the
                    // two scan IDs. In the changed-value branch the join pairs a scan-1 row with
                    // every scan-2 row of the same instance. With {5} in scan 1 and {8,9} in scan
                    // 2 this yields (5,8) and (5,9). With {5} in scan 1 and {5,8} in scan 2 it
                    // yields nothing, because 5 is found in scan 2.
                    query = @"CREATE PROCEDURE [dbo].[ChangeReportEx_se]   
	@FirstScanID	BIGINT,  
	@SecondScanID	BIGINT,  
	@MachineID		BIGINT = NULL,  
	@OnlyMonitored	BIT = NULL  
AS  
BEGIN  
	SET NOCOUNT ON;  
  
	DECLARE @ChangeReportResults TABLE  
	(  
		MachineID			BIGINT,  
		WMIPropertyID		BIGINT,  
		ResultInstanceID	BIGINT,  
		FirstResultID		BIGINT,  
		SecondResultID		BIGINT  
	);  
  
	DECLARE @Machines TABLE	(MachineID BIGINT PRIMARY KEY);  
	  
	-- Limit Results to Set Machines  
	IF(@MachineID IS NULL)  
		IF(@OnlyMonitored = 1)  
			INSERT INTO @Machines   
			SELECT ID FROM NS_Machines   
			WHERE ID IN (SELECT MachineID FROM NS_Results WHERE ScanID = @FirstScanID )  
			AND ID IN (SELECT MachineID FROM NS_Results WHERE ScanID = @SecondScanID )  
			AND Monitor = 'Y'  
		ELSE  
			INSERT INTO @Machines   
			SELECT ID FROM NS_Machines   
			WHERE ID IN (SELECT MachineID FROM NS_Results WHERE ScanID = @FirstScanID )  
			AND ID IN (SELECT MachineID FROM NS_Results WHERE ScanID = @SecondScanID )  
	ELSE  
		INSERT INTO @Machines VALUES(@MachineID);  
  
	-- Limit Results to the WMIPropertyIDs that are in both scans 
	DECLARE @WMIProperties TABLE(WMIPropertyID INT PRIMARY KEY); 
  
	INSERT INTO @WMIProperties(WMIPropertyID)  
	SELECT t1.WMIPropertyID FROM NS_ScanProperties t1 
	JOIN NS_ScanProperties t2 on t1.WMIPropertyID=t2.WMIPropertyID 
	WHERE t1.ScanID=@FirstScanID AND t2.ScanID=@SecondScanID; 
  
	INSERT INTO @WMIProperties(WMIPropertyID) VALUES(0); 
  
	-- Results in both scans where the value has changed  
	INSERT INTO @ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, r1.ResultValueID, r2.ResultValueID  
	FROM NS_Results r1  
	JOIN @WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	JOIN NS_Results r2   
		ON r1.MachineID=r2.MachineID AND r1.WMIPropertyID=r2.WMIPropertyID AND   
		r1.ResultInstanceID=r2.ResultInstanceID --AND r1.ResultValueID <> r2.ResultValueID  
	WHERE r1.MachineID IN (SELECT * FROM @Machines) AND r1.ScanID=@FirstScanID AND r2.ScanID=@SecondScanID AND  
	r1.ResultValueID NOT IN (SELECT ResultValueID FROM NS_Results sr2 WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID AND   
		r1.ResultInstanceID=sr2.ResultInstanceID AND sr2.ScanID = @SecondScanID);  
  
	-- Instances from scan 1 that arn't in scan 2  
	INSERT INTO @ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, r1.ResultValueID, NULL  
	FROM NS_Results r1  
	JOIN @WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	WHERE r1.ScanID = @FirstScanID AND r1.MachineID IN (SELECT * FROM @Machines) AND r1.ResultInstanceID NOT IN (SELECT ResultInstanceID FROM NS_Results sr2   
		WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID AND ScanID=@SecondScanID);  
  
	-- Instances from scan 2 that arn't in scan 1  
	INSERT INTO @ChangeReportResults  
	SELECT r1.MachineID, r1.WMIPropertyID, r1.ResultInstanceID, NULL, r1.ResultValueID  
	FROM NS_Results r1  
	JOIN @WMIProperties p ON p.WMIPropertyID=r1.WMIPropertyID   
	WHERE r1.ScanID = @SecondScanID AND r1.MachineID IN (SELECT * FROM @Machines) AND r1.ResultInstanceID NOT IN (SELECT ResultInstanceID FROM NS_Results sr2   
		WHERE r1.MachineID=sr2.MachineID AND r1.WMIPropertyID=sr2.WMIPropertyID AND ScanID=@FirstScanID);  
  
	--Generate final resultlist  
	SELECT m.Target AS Computer, c.ID AS WMIClassID, RIGHT(c.Name, LEN(c.Name) - 6) AS WMIClass, p.ID AS WMIPropertyID, p.Property AS WMIProperty, i.Instance, v1.ResultValue AS Result1, v2.ResultValue AS Result2  
	FROM @ChangeReportResults r  
	JOIN NS_Machines m on m.ID = r.MachineID  
	JOIN NS_WMIProperties p on p.ID=r.WMIPropertyID  
	JOIN NS_WMIClasses c on c.ID=p.WMIClassID  
	JOIN NS_ResultInstances i on i.ID=r.ResultInstanceID  
	LEFT JOIN NS_ResultValues v1 on v1.ID=r.FirstResultID  
	LEFT JOIN NS_ResultValues v2 on v2.ID=r.SecondResultID  
	UNION ALL  
	SELECT DISTINCT Target, 0, 'Not Compared', 0, 'Not Present in Scan', NULL, 'Present','Not Present'  
	FROM NS_Results r  
	JOIN NS_Machines m on m.ID=r.MachineID  
	WHERE ScanID=@FirstScanID AND MachineID NOT IN (SELECT MachineID FROM NS_Results WHERE ScanID=@SecondScanID) AND (@MachineID IS NULL OR MachineID = @MachineID)  
	UNION ALL  
	SELECT DISTINCT Target, 0, 'Not Compared', 0, 'Not Present in Scan', NULL,'Not Present', 'Present'  
	FROM NS_Results r  
	JOIN NS_Machines m on m.ID=r.MachineID  
	WHERE ScanID=@SecondScanID AND MachineID NOT IN (SELECT MachineID FROM NS_Results WHERE ScanID=@FirstScanID) AND (@MachineID IS NULL OR MachineID = @MachineID)  
	ORDER BY Computer, WMIClass, Instance   
  
END; 
";
                }

                // Guards the case where neither dialect matched, so no empty command is sent.
                if (query.Length > 0)
                {
                    // Only compiles the procedure into the database. The report itself is produced
                    // each time ChangeReportEx_se is called.
                    ExecuteNonQuery(query);
                }
            }
        }

        /// <summary>
        /// Creates Site_de when missing. That procedure removes a site together with its
        /// credentials, groups, settings, standards, scans, machines and their dependent rows,
        /// inside one transaction.
        /// </summary>
        internal void Create_Site_de()
        {
            // An existing Site_de is left as is, so a changed body below takes effect only where
            // the procedure does not yet exist.
            if (DoesProcedureExist("Site_de", solvoDor.Config.dbParam2))
            {   return; }

            string query = "";

            if (isMySQL)
            {
                // The machine, scan and group IDs are copied into temporary tables before any
                // delete. This matters because the parent rows in NS_Machines, NS_Scans and
                // NS_Groups are removed before the lookups would be finished. Child tables are
                // emptied before their parents, and IQ_Sites goes last. Columns are qualified with
                // their table because MySQL resolves a bare SiteID to the parameter. An
                // unqualified 'SiteID = SiteID' would compare the argument with itself and match
                // every row.
                query = @"CREATE PROCEDURE `Site_de`(
	IN SiteID      BIGINT 
)
BEGIN 
 
CREATE TEMPORARY TABLE `machines` SELECT ID FROM NS_Machines WHERE NS_Machines.SiteID = SiteID; 
 
CREATE TEMPORARY TABLE `scans` SELECT ID FROM NS_Scans WHERE NS_Scans.SiteID = SiteID;

CREATE TEMPORARY TABLE `groups` SELECT ID FROM NS_Groups WHERE NS_Groups.SiteID = SiteID;

  START TRANSACTION; 
 
	DELETE FROM IQ_Credentials WHERE IQ_Credentials.SiteID = SiteID;
  DELETE FROM NS_GroupMembers WHERE GroupID IN (SELECT ID FROM groups);
  DELETE FROM NS_GroupStandards WHERE GroupID IN (SELECT ID FROM groups);
	DELETE FROM NS_Groups WHERE ID IN (SELECT ID FROM groups);
	DELETE FROM NS_Settings WHERE NS_Settings.SiteID = SiteID;
	DELETE FROM NS_SoftwareLicensing WHERE NS_SoftwareLicensing.SiteID = SiteID; 
	DELETE FROM NS_StandardsMembers WHERE NS_StandardsMembers.SiteID = SiteID;
	DELETE FROM NS_Standards WHERE NS_Standards.SiteID = SiteID;
	DELETE FROM IQ_ServerSites WHERE IQ_ServerSites.SiteID = SiteID; 
 
	/*Delete scans in site*/ 
	DELETE FROM NS_ResultStaging WHERE ScanID in (SELECT ID FROM scans);
	DELETE FROM NS_ScanMembers WHERE ScanID in (SELECT ID FROM scans);
	DELETE FROM NS_MachineScans WHERE ScanID in (SELECT ID FROM scans); 
	DELETE FROM NS_MachineScanClasses WHERE ScanID in (SELECT ID FROM scans); 
	DELETE FROM NS_Results WHERE ScanID in (SELECT ID FROM scans); 
	DELETE FROM NS_ScanProperties WHERE ScanID in (SELECT ID FROM scans);
	DELETE FROM NS_Scans WHERE ID in (SELECT ID FROM scans); 
 
	DELETE FROM FS_ScanMembers WHERE ScanID IN (SELECT ID FROM scans); 
	DELETE FROM FS_Results WHERE ScanID IN (SELECT ID FROM scans);
 
	/*Delete machines in a site*/ 

  DELETE FROM NS_ChangeDetail WHERE MachineID IN (SELECT ID FROM machines);
  DELETE FROM NS_Change WHERE MachineID IN (SELECT ID FROM machines);
	DELETE FROM NS_Results WHERE MachineID IN (SELECT ID FROM machines);
	DELETE FROM NS_AssignedLicenses WHERE MachineID IN (SELECT ID FROM machines); 
	DELETE FROM NS_InstalledSoftware WHERE MachineID IN (SELECT ID FROM machines); 
	DELETE FROM NS_MachineScans WHERE MachineID IN (SELECT ID FROM machines); 
	DELETE FROM NS_FreeText WHERE MachineID IN (SELECT ID FROM machines); 
	DELETE FROM NS_SoftwareUsage WHERE MachineID IN (SELECT ID FROM machines); 
 
 
	DELETE FROM FS_FileAudit WHERE MachineID IN (SELECT ID FROM machines); 
	DELETE FROM FS_Results WHERE MachineID IN (SELECT ID FROM machines); 
 
 
	DELETE FROM NS_Machines WHERE ID IN (SELECT ID FROM machines); 
 
	/*Delete site*/ 
 
	DELETE FROM IQ_Sites WHERE ID = SiteID; 
  COMMIT; 
 
DROP TEMPORARY TABLE machines; 
DROP TEMPORARY TABLE scans;
DROP TEMPORARY TABLE groups;
END
";
            }
            else if(isSQLServer)
            {
                // On any error, CATCH rolls back an open transaction and re-raises the original
                // message and severity with RAISERROR, so the caller sees the failure and no
                // partial delete remains. The @ prefix keeps the parameter apart from the SiteID
                // column, so no table qualification is needed. NS_Results, NS_MachineScans and
                // FS_Results are cleared twice, once by this site's scan IDs and once by its
                // machine IDs. The second pass also removes rows for this site's machines that
                // were recorded under scans of other sites.
                query = @"CREATE PROCEDURE [dbo].[Site_de]  
(  
	@SiteID BIGINT 
)  
AS  
 
DECLARE @ErrMsg	NVARCHAR(4000), 
		@ErrSeverity	INT; 
 
BEGIN TRY 
	BEGIN TRANSACTION; 
	DELETE FROM IQ_Credentials WHERE SiteID = @SiteID; 
	
	CREATE TABLE #groups ( 
	ID INT);

	INSERT INTO #groups SELECT ID FROM NS_Groups WHERE SiteID = @SiteID;

	DELETE FROM NS_GroupMembers WHERE GroupID IN (SELECT ID FROM #groups);
	DELETE FROM NS_GroupStandards WHERE GroupID IN (SELECT ID FROM #groups);
	DELETE FROM NS_Groups WHERE ID IN (SELECT ID FROM #groups);

	DELETE FROM NS_Settings WHERE SiteID = @SiteID; 
	DELETE FROM NS_SoftwareLicensing WHERE SiteID = @SiteID; 
	DELETE FROM NS_StandardsMembers WHERE SiteID = @SiteID; 
	DELETE FROM NS_Standards WHERE SiteID = @SiteID; 
	DELETE FROM IQ_ServerSites WHERE SiteID = @SiteID; 
 
	CREATE TABLE #machines ( 
	ID INT); 
 
	CREATE TABLE #scans ( 
	ID INT); 
 
	INSERT INTO #machines SELECT ID FROM NS_Machines WHERE SiteID = @SiteID; 
	INSERT INTO #scans SELECT ID FROM NS_Scans WHERE SiteID = @SiteID; 
 
	DELETE FROM NS_ResultStaging WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_ScanMembers WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_MachineScans WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_MachineScanClasses WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_Results WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_ScanProperties WHERE ScanID in (SELECT ID FROM #scans); 
	DELETE FROM NS_Scans WHERE ID in (SELECT ID FROM #scans); 
 
	DELETE FROM FS_ScanMembers WHERE ScanID IN (SELECT ID FROM #scans); 
	DELETE FROM FS_Results WHERE ScanID IN (SELECT ID FROM #scans); 
 
	DELETE FROM NS_ChangeDetail WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_Change WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_Results WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_AssignedLicenses WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_InstalledSoftware WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_MachineScans WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_FreeText WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM NS_SoftwareUsage WHERE MachineID IN (SELECT ID FROM #machines); 
 
	DELETE FROM FS_FileAudit WHERE MachineID IN (SELECT ID FROM #machines); 
	DELETE FROM FS_Results WHERE MachineID IN (SELECT ID FROM #machines); 
 
 
	DELETE FROM NS_Machines WHERE ID IN (SELECT ID FROM #machines); 
 
	DELETE FROM IQ_Sites WHERE ID = @SiteID; 
 
	COMMIT; 
END TRY 
BEGIN CATCH 
	IF @@TRANCOUNT > 0 
		ROLLBACK 
 
	SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 
	RAISERROR(@ErrMsg, @ErrSeverity, 1); 
END CATCH 
 
DROP TABLE #machines; 
DROP TABLE #scans; 
DROP TABLE #groups; 
";
            }
            // Creates the procedure only. Nothing is deleted until Site_de is called with a site
            // ID.
            ExecuteNonQuery(query);
        }

        /// <summary>
        /// Recreates Scan_de on every call, so the body below always replaces whatever is stored.
        /// The procedure deletes one scan and all rows keyed by its ID in a single transaction.
        /// </summary>
        internal void Create_Scan_de()
        {
            if (DoesProcedureExist("Scan_de", solvoDor.Config.dbParam2))
            {
                // CREATE PROCEDURE fails in both engines when the name already exists, so the old
                // procedure is dropped before the new text is sent.
                ExecuteNonQuery("DROP PROCEDURE Scan_de");
            }

            string query = "";

            if (isMySQL)
            {
                // Columns carry their table name for the same MySQL parameter-versus-column reason
                // as in Site_de. Both NS_Results deletes run before NS_MachineScans is emptied,
                // because the first delete's subquery reads NS_MachineScans. The second NS_Results
                // delete removes every remaining row of the scan, including rows whose machine has
                // no NS_MachineScans entry. NS_Scans goes last. This dialect has no error handler,
                // so the COMMIT is reached only when every statement succeeds.
                query = @"CREATE PROCEDURE `Scan_de`( 
	IN ScanID      BIGINT 
) 
BEGIN 
 
  START TRANSACTION; 
 
	DELETE FROM NS_ResultStaging WHERE NS_ResultStaging.ScanID = ScanID; 
	DELETE FROM NS_ScanMembers WHERE NS_ScanMembers.ScanID = ScanID; 
	DELETE FROM NS_Results WHERE MachineID IN ( SELECT MachineID FROM NS_MachineScans WHERE NS_MachineScans.ScanID = ScanID ) AND NS_Results.ScanID = ScanID; 
	DELETE FROM NS_Results WHERE NS_Results.ScanID = ScanID; 
	DELETE FROM NS_MachineScans WHERE NS_MachineScans.ScanID = ScanID; 
	DELETE FROM NS_MachineScanClasses WHERE NS_MachineScanClasses.ScanID = ScanID; 
	DELETE FROM NS_ScanProperties WHERE NS_ScanProperties.ScanID = ScanID; 
	DELETE FROM NS_Scans WHERE NS_Scans.ID = ScanID; 
 
  COMMIT; 
 
END";
            }
            else if (isSQLServer)
            {
                // Here the scan ID parameter is INT, while the MySQL dialect takes BIGINT, so this
                // procedure accepts only IDs in the INT range. The TRY/CATCH rolls back and
                // re-raises the original error as in Site_de, and the deletes keep the same
                // child-before-parent order.
                query = @"CREATE PROCEDURE [dbo].[Scan_de]  
(  
	@ScanID INT 
)  
AS  
 
DECLARE @ErrMsg	NVARCHAR(4000), 
		@ErrSeverity	INT; 
 
BEGIN TRY 
	BEGIN TRANSACTION; 
 
	DELETE FROM [NS_ResultStaging] WHERE ScanID = @ScanID; 
	DELETE FROM [NS_ScanMembers] WHERE ScanID = @ScanID; 
	DELETE FROM [NS_Results] WHERE MachineID IN ( SELECT MachineID FROM [NS_MachineScans] WHERE ScanID = @ScanID ) AND ScanID = @ScanID; 
	DELETE FROM [NS_Results] WHERE ScanID = @ScanID; 
	DELETE FROM [NS_MachineScans] WHERE ScanID = @ScanID; 
	DELETE FROM [NS_MachineScanClasses] WHERE ScanID = @ScanID; 
	DELETE FROM [NS_ScanProperties] WHERE ScanID = @ScanID;
	DELETE FROM [NS_Scans] WHERE ID = @ScanID; 
 
	COMMIT; 
END TRY 
BEGIN CATCH 
	IF @@TRANCOUNT > 0 
		ROLLBACK 
 
	SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 
	RAISERROR(@ErrMsg, @ErrSeverity, 1); 
END CATCH
";
            }
            // Sends the new CREATE text right after the optional DROP, so there is a short window
            // in which Scan_de does not exist.
            ExecuteNonQuery(query);
        }

        /// <summary>
        /// Creates Scan_cr when missing. The procedure inserts one NS_Scans row from its five
        /// arguments and returns the new row's ID as a one-row result set, for the caller to read.
        /// </summary>
        internal void Create_Scan_cr()
        {
            // An existing Scan_cr is kept unchanged.
            if (DoesProcedureExist("Scan_cr", solvoDor.Config.dbParam2))
            { return; }

            string query = "";
            if (isMySQL)
            {
                // LAST_INSERT_ID() gives the auto-increment value of the latest insert on the same
                // connection, which here is the NS_Scans row just added.
                query = @"CREATE PROCEDURE `Scan_cr`( 
  IN SiteID INT, 
	IN ScannerID CHAR(32), 
	IN TemplateID INT, 
	IN ScheduledTime DATETIME, 
	IN RecurrenceTypeID INT ) 
BEGIN 
 
 
INSERT INTO NS_Scans 
	(SiteID, ScannerID, TemplateID, ScheduledTime, RecurrenceTypeID) 
	VALUES 
	(SiteID, ScannerID, TemplateID, ScheduledTime, RecurrenceTypeID); 
 
SELECT LAST_INSERT_ID(); 
 
END ";
            }
            else if (isSQLServer)
            {
                // SCOPE_IDENTITY() returns the identity created in this procedure's scope, so
                // identities produced by triggers on NS_Scans do not replace the returned ID.
                query = @"CREATE PROCEDURE [dbo].[Scan_cr] 
( 
	@SiteID INT, 
	@ScannerID CHAR(32), 
	@TemplateID INT, 
	@ScheduledTime DATETIME, 
	@RecurrenceTypeID INT 
) 
AS 
 
INSERT INTO NS_Scans  
	(SiteID, ScannerID, TemplateID, ScheduledTime, RecurrenceTypeID)  
	VALUES 
	(@SiteID, @ScannerID, @TemplateID, @ScheduledTime, @RecurrenceTypeID); 
 
SELECT SCOPE_IDENTITY(); "; 

                
                
            }


            // Runs the CREATE statement. The insert happens only when Scan_cr is executed later.
            ExecuteNonQuery(query);
        }



    }
}
