/*
 * Builds the scanning service's database by running a long, fixed list of creation steps against
 * the connection that the constructor sets up through the base class's CreateDatabase. CreateAll
 * drives the sequence and ends with RemoveForeignKeyCascades. The first step that throws ends the
 * run, and its exception is only written to Trace. Two of the steps, defined here, each install
 * one stored procedure in either a MySQL or a SQL Server dialect, chosen from the base class's
 * isMySQL and isSQLServer flags. Server_Cleanup merges every server that shares an alias into one
 * scanner ID. ScanProperties_cr adds the WMI properties a scan must collect, and an application
 * lock keeps concurrent callers from adding the same rows twice.
 */
using System;
using System.Diagnostics;

using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
	internal partial class CreateNetScanTables : iQDatabase
	{
		private Int64 m_SiteID = 1;

		/// <summary>
		/// Type and Args are passed unchanged to the base class's CreateDatabase; this class does
		/// not inspect them itself.
		/// </summary>
		internal CreateNetScanTables( string Type, params string[] Args  )
		{			
			CreateDatabase( Type, Args );			
		}


		/// <summary>
		/// Runs every creation step in the listed order inside one try block. An exception from any
		/// step skips all later steps, including RemoveForeignKeyCascades. The exception is written
		/// to Trace rather than rethrown, so a caller cannot tell a partial schema from a complete
		/// one by how this method returns.
		/// </summary>
		internal void CreateAll()
		{      			
			try
			{
        Create_Sequences();
        Create_SequencesTemp();
				Create_Sites();
				Create_Servers();
				Create_ServerSites();
				Create_Settings();
				Create_StatusEnum();
				Create_SubStatusEnum();
        Create_TargetTypes();
				Create_Credentials();			
				Create_Groups();
				Create_GroupMembers();
				Create_Standards();
				Create_GroupStandards();
				Create_SoftwareCategories();				
				Create_Software();
				Create_SoftwareLicensing();	
				Create_StandardsMembers();
				Create_Risk();
				Create_RiskMembers();				    
        Create_RecurrenceTypes();
        Create_Templates();
        Create_ScanTypeEnum();                
				Create_Scans();
        Create_ScanMembers();
        Create_WMIClasses();
        Create_WMIProperties();
        Create_Machines();
        Create_InstalledSoftware();
        Create_AssignedLicenses();
        Create_TemplateMembers();
        Create_ResultValues();
        Create_ResultInstances();
        Create_Results();
        Create_FreeText();                
        Create_MachineScans();
        Create_SoftwareUsage();       
        Create_Plugins();    		
        Create_ScanFailures();
        Create_ScanProperties();
        Create_ChangeEnum();
        Create_Change();
        Create_ChangeDetail();            
        Create_WMIClassStatusEnum();
        Create_MachineScanClasses();
        CreateFileScanTables();
        
        // From here the steps include the two procedure creators defined below,
        // Create_ScanProperties_cr and Create_Server_Cleanup, which run only after every earlier
        // step has succeeded.
        Create_Windows9x();        
        Create_Machine_de();
        Create_Machine_up();        
        Create_Site_de();		
        Create_Scan_de();
        Create_Scan_cr();
        Create_ChangeReport_se();
        Create_ResultsStaging();
        Create_ResultsEx_cr();
        Create_ScanProperties_cr();
        Create_ExpireData_de();
        Create_Server_Cleanup();
        
        // Reached only if no earlier step threw, so on a failed run the foreign key cascades are
        // left as the earlier steps created them.
        RemoveForeignKeyCascades();
			}
			catch(Exception e )
			{
				// No transaction wraps the sequence here, so objects made by the steps before the
				// failing one are not undone by this handler.
				Trace.WriteLine( e );
			}			
		}

    /// <summary>
    /// Installs Server_Cleanup only when DoesProcedureExist reports it absent. Editing the SQL text
    /// below therefore affects new databases only, and an existing procedure keeps its old body.
    /// </summary>
    internal void Create_Server_Cleanup()
    {
      // Example: alias X has scanner A (sites 1 and 2) and scanner B (site 2), and B is passed as
      // ScannerID. The installations table gets A, A, B and the sites table gets 1, 2. Scans of A
      // and B are pointed at B and all three site links are deleted. A is deleted, while B
      // survives the <> test. Links (1, B) and (2, B) are then inserted. A server with the alias
      // but no site link is missed by the inner join and is left alone.
      string query = "";
      if( !DoesProcedureExist("Server_Cleanup", solvoDor.Config.dbParam2) )
			{
				// Each dialect's text is a single CREATE PROCEDURE statement sent in one
				// ExecuteNonQuery call, so the MySQL body is written without any DELIMITER change.
				if( isMySQL )
				{
          // Unqualified ServerAlias and ScannerID inside the body name the procedure parameters,
          // because MySQL resolves routine parameters ahead of column names. That is why
          // IQ_Servers.ScannerID <> ScannerID compares each row with the kept ID rather than with
          // itself. Qualifying or renaming these would change which value is used.
          query = "CREATE PROCEDURE `Server_Cleanup`( " +
            "\r\n\tIN ServerAlias VARCHAR(50), " +
            "\r\n  IN ScannerID CHAR(32) " +
            "\r\n) " +
            "\r\nBEGIN " +
            "\r\n " +
            "\r\nCREATE TEMPORARY TABLE `installations` SELECT s.ScannerID FROM IQ_Servers AS s INNER JOIN IQ_ServerSites AS ss ON s.ScannerID = ss.ScannerID WHERE s.ServerAlias = ServerAlias; " +
            "\r\nCREATE TEMPORARY TABLE `sites` SELECT ss.SiteID FROM IQ_Servers AS s INNER JOIN IQ_ServerSites AS ss ON s.ScannerID = ss.ScannerID WHERE s.ServerAlias = ServerAlias GROUP BY ss.SiteID; " +
            "\r\n " +
            "\r\n  START TRANSACTION;  " +
            "\r\n " +
            "\r\n  UPDATE NS_Scans SET NS_Scans.ScannerID = ScannerID WHERE NS_Scans.ScannerID IN (SELECT i.ScannerID FROM installations AS i); " +
            "\r\n\tUPDATE FS_Scans SET FS_Scans.ScannerID = ScannerID WHERE FS_Scans.ScannerID IN (SELECT i.ScannerID FROM installations AS i); " +
            "\r\n " +
            "\r\n\tDELETE FROM IQ_ServerSites WHERE IQ_ServerSites.ScannerID IN (SELECT i.ScannerID FROM installations AS i ); " +
            "\r\n\tDELETE FROM IQ_Servers WHERE IQ_Servers.ScannerID IN (SELECT i.ScannerID FROM installations AS i ) AND IQ_Servers.ScannerID <> ScannerID; " +
            "\r\n " +
            "\r\n  INSERT INTO IQ_ServerSites (SiteID, ScannerID) (SELECT s.SiteID, ScannerID FROM `sites` AS s); " +
            "\r\n " +
            "\r\n  COMMIT; " +
            "\r\n " +
            "\r\nDROP TEMPORARY TABLE `installations`; " +
            "\r\nDROP TEMPORARY TABLE `sites`; " +
            "\r\nEND";
				}
        else if ( this.isSQLServer )
        {
          // Same steps as the MySQL text, except that the temporary tables are created inside the
          // transaction. Any error rolls back and is raised again from CATCH with the original
          // message and severity, so whoever calls the procedure receives it.
          query = "CREATE PROCEDURE [dbo].[Server_Cleanup]   " +
          "\r\n(   " +
          "\r\n\t@ServerAlias VARCHAR(50), " +
          "\r\n\t@ScannerID CHAR(32)  " +
          "\r\n)   " +
          "\r\nAS   " +
          "\r\n DECLARE @ErrMsg\tNVARCHAR(4000),  " +
          "\r\n\t\t@ErrSeverity\tINT;  " +
          "\r\n  " +
          "\r\nBEGIN TRY  " +
          "\r\n\tBEGIN TRANSACTION;  " +
          "\r\n " +
          "\r\n\tCREATE TABLE #installations (  " +
          "\r\n\t\tScannerID VARCHAR(50)); " +
          "\r\n " +
          "\r\n\tCREATE TABLE #sites (  " +
          "\r\n\t\tSiteID BIGINT); " +
          "\r\n " +
          "\r\n\tINSERT INTO #installations SELECT s.ScannerID FROM IQ_Servers AS s " +
          "\r\n\tINNER JOIN IQ_ServerSites AS ss " +
          "\r\n\tON s.ScannerID = ss.ScannerID " +
          "\r\n\tWHERE s.ServerAlias = @ServerAlias; " +
          "\r\n " +
          "\r\n\tINSERT INTO #sites SELECT ss.SiteID FROM IQ_Servers AS s " +
          "\r\n\tINNER JOIN IQ_ServerSites AS ss " +
          "\r\n\tON s.ScannerID = ss.ScannerID " +
          "\r\n\tWHERE s.ServerAlias = @ServerAlias GROUP BY ss.SiteID; " +
          "\r\n " +
          "\r\n\tUPDATE NS_Scans SET ScannerID = @ScannerID WHERE ScannerID IN (SELECT ScannerID FROM #installations);  " +
          "\r\n\tUPDATE FS_Scans SET ScannerID = @ScannerID WHERE ScannerID IN (SELECT ScannerID FROM #installations); " +
          "\r\n " +
          "\r\n\tDELETE FROM IQ_ServerSites WHERE ScannerID IN (SELECT ScannerID FROM #installations); " +
          "\r\n\tDELETE FROM IQ_Servers WHERE ScannerID IN (SELECT ScannerID FROM #installations) AND ScannerID <> @ScannerID; " +
          "\r\n " +
          "\r\n\tINSERT INTO IQ_ServerSites (SiteID, ScannerID) (SELECT s.SiteID, @ScannerID FROM #sites AS s); " +
          "\r\n " +
          "\r\n\tCOMMIT;  " +
          "\r\nEND TRY  " +
          "\r\nBEGIN CATCH  " +
          "\r\n\tIF @@TRANCOUNT > 0  " +
          "\r\n\t\tROLLBACK  " +
          "\r\n  " +
          "\r\n\tSELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();  " +
          "\r\n\tRAISERROR(@ErrMsg, @ErrSeverity, 1);  " +
          "\r\nEND CATCH  " +
          "\r\n " +
          "\r\nDROP TABLE #installations;  " +
          "\r\nDROP TABLE #sites;";
        }

        // If neither dialect flag is set, query stays empty and nothing is executed, so the
        // procedure stays absent without any error being raised.
        if( query.Length > 0 )
        {
          ExecuteNonQuery( query );
        }
			}
    }
    
    /// <summary>
    /// Installs a procedure that records, for UpdateScanID, each WMI property that the scan's
    /// template calls for. Example for the template branch: required property 7 belonging to
    /// templates 2 and 5 joins to two NS_TemplateMembers rows, and both rows pass p.IsRequired =
    /// 'Y'. Only DISTINCT keeps the insert to one (UpdateScanID, 7) row.
    /// </summary>
    internal void Create_ScanProperties_cr()
    {
      string query = "";
      // Same only-if-absent rule as Server_Cleanup: an existing procedure keeps its old body when
      // the text below changes.
      if( !DoesProcedureExist("ScanProperties_cr", solvoDor.Config.dbParam2) )
			{
				if( isMySQL )
				{
					// Reads the template from the scan ScanID but writes rows for UpdateScanID. A
					// TemplateID of 0 selects the default WMI classes and properties. Any other
					// value selects the template's members plus every required property. The first
					// count avoids taking the lock when nothing is missing. After the lock is
					// taken, the same count is run again, because another caller may have inserted
					// the rows while this one waited. Together with NOT IN, this keeps each (scan,
					// property) pair from being inserted twice. GET_LOCK waits up to 30 seconds.
					// It returns 1 when the lock is granted, 0 on timeout and NULL on error, so
					// anything but 1 counts as failure. The error is raised by preparing a CALL
					// built from the message text. That statement cannot run, so the server
					// reports an error that carries the message. The lock is released on the
					// path where it was taken, and again on the error path. Any SQL exception
					// sets _errorSetup, which rolls
					// back and reports through the same prepared-CALL route.
					query = "CREATE PROCEDURE `ScanProperties_cr`(\r\n" +
            "  IN ScanID INT,\r\n" +
            "  IN UpdateScanID INT )\r\n" +
            "BEGIN\r\n" +
            "\r\n" +
            "DECLARE _result\tINT;\r\n" +
            "DECLARE _errorSetup\tINT DEFAULT 0;\r\n" +
            "DECLARE _TemplateID BIGINT;\r\n" +
            "\r\n" +
            "START TRANSACTION;\r\n" +
            "BEGIN\r\n"+
            "    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorSetup = 1;\r\n" + 
            "\t\tSELECT s.TemplateID INTO _TemplateID FROM NS_Scans AS s WHERE s.ID = ScanID;\r\n" +
            "\r\n" +
            "\t\tIF(_TemplateID = 0) THEN\r\n" +
            "\t\t\tIF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
            "\t\t\t\tINNER JOIN NS_WMIClasses AS c\r\n" +
            "\t\t\t\tON c.ID = p.WMIClassID\r\n" +
            "\t\t\t\tWHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
            "\t\t\t\tAND p.ID NOT IN (SELECT s.WMIPropertyID FROM NS_ScanProperties AS s WHERE s.ScanID = UpdateScanID) ) > 0 THEN\r\n" +
            "\r\n" + 
            "        SELECT GET_LOCK( 'NS_ScanProperties', 30 ) INTO _result FROM DUAL;\r\n" +
            "\r\n" + 
            "  \t\t  IF ( _result IS NULL OR _result <> 1 ) THEN\r\n" +
            "    \t    SET @ErrMsg = CONCAT( 'CALL Could not lock NS_ScanProperties with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' );\r\n" +
            "          PREPARE Statement FROM @ErrMsg;\r\n" +
            "          EXECUTE Statement;\r\n" +
            "\t  \t  ELSE\r\n" +
            "    \t\t\tIF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
            "\t    \t\t\tINNER JOIN NS_WMIClasses AS c\r\n" +
            "\t\t    \t\tON c.ID = p.WMIClassID\r\n" +
            "\t\t\t    \tWHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
            "\t\t\t\t    AND p.ID NOT IN (SELECT s.WMIPropertyID FROM NS_ScanProperties AS s WHERE s.ScanID = UpdateScanID) ) > 0 THEN\r\n" +
            "\r\n" +
            "            INSERT INTO `NS_ScanProperties` (ScanID, WMIPropertyID)\r\n" +
            "              (SELECT UpdateScanID, p.ID FROM `NS_WMIProperties` AS p\r\n" +
            "              INNER JOIN `NS_WMIClasses` AS c\r\n" +
						"\t\t\t\t      ON c.ID = p.WMIClassID\r\n" +
            "              WHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
						"\t\t\t\t\t\t  AND p.ID NOT IN (SELECT s.WMIPropertyID FROM `NS_ScanProperties` AS s WHERE s.ScanID = UpdateScanID));\r\n" +
            "\r\n" +
            "         END IF;\r\n" +
            "\r\n" +
            "         SELECT RELEASE_LOCK( 'NS_ScanProperties' ) INTO _result FROM DUAL;\r\n" + 
            "\t\t\t\tEND IF;\r\n" +
            "\t\t\tEND IF;\r\n" +
            "\t\tELSE\r\n" +
            "\r\n" +
            "\t\t\tIF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
            "\t\t\t\tLEFT JOIN NS_TemplateMembers AS sp\r\n" +
            "\t\t\t\tON sp.WMIPropertyID = p.ID\r\n" +
            "\t\t\t\tWHERE (p.IsRequired = 'Y' OR sp.TemplateID = _TemplateID) AND ID NOT IN (SELECT s.WMIPropertyID FROM NS_ScanProperties AS s WHERE s.ScanID = UpdateScanID) ) > 0 THEN\r\n" +
            "\r\n" +
            "        SELECT GET_LOCK( 'NS_ScanProperties', 30 ) INTO _result FROM DUAL;\r\n" +
            "\r\n" +
            "  \t\t  IF ( _result IS NULL OR _result <> 1 ) THEN\r\n" +
            "    \t    SET @ErrMsg = CONCAT( 'CALL Could not lock NS_ScanProperties with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' );\r\n" +
            "          PREPARE Statement FROM @ErrMsg;\r\n" +
            "          EXECUTE Statement;\r\n" +
            "\t  \t  ELSE\r\n" +
            "          IF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
            "\t\t\t\t    LEFT JOIN NS_TemplateMembers AS sp\r\n" +
            "\t\t\t\t    ON sp.WMIPropertyID = p.ID\r\n" +
            "\t\t\t\t    WHERE (p.IsRequired = 'Y' OR sp.TemplateID = _TemplateID) AND ID NOT IN (SELECT s.WMIPropertyID FROM NS_ScanProperties AS s WHERE s.ScanID = UpdateScanID) ) > 0 THEN\r\n" +
            "\r\n" +
            "            INSERT INTO `NS_ScanProperties` (ScanID, WMIPropertyID)\r\n" +
            "              SELECT DISTINCT UpdateScanID, p.ID FROM NS_WMIProperties AS p\r\n" +
            "\t\t\t\t      LEFT JOIN NS_TemplateMembers AS sp\r\n" +
            "\t\t\t\t      ON sp.WMIPropertyID = p.ID\r\n" +
            "\t\t\t\t      WHERE (p.IsRequired = 'Y' OR sp.TemplateID = _TemplateID) AND ID NOT IN (SELECT s.WMIPropertyID FROM NS_ScanProperties AS s WHERE s.ScanID = UpdateScanID);\r\n" +
            "\r\n" +
						"\t\t\t\t\tEND IF;\r\n" +
            "\r\n" +          
            "          SELECT RELEASE_LOCK( 'NS_ScanProperties' ) INTO _result FROM DUAL;\r\n" + 
            "\t\t\t\tEND IF;\r\n" +
            "\t\t\tEND IF;\r\n" +
            "\t\tEND IF;\r\n" +
            "END;\r\n" +
            "  IF _errorSetup = 0 THEN\r\n" +
            "    COMMIT;\r\n" +
            "  ELSE\r\n" +
            "    ROLLBACK;\r\n" +
            "    SELECT RELEASE_LOCK( 'NS_ScanProperties' ) INTO _result FROM DUAL;\r\n" +
            "    SET _errorSetup = 1;\r\n" +
            "    SET @ErrMsg = CONCAT( 'CALL `Error encountered during setup ', IFNULL( @ErrMsg, 'rerun the transaction`()' ) );\r\n" +
            "    PREPARE Statement FROM @ErrMsg;\r\n" +
            "    EXECUTE Statement;\r\n" +
            "  END IF;\r\n" +
            "\r\n" +
            "END\r\n";
				}
				else if ( this.isSQLServer )
				{
          // Follows the MySQL flow but locks with sp_getapplock. That lock is owned by the
          // transaction by default, so COMMIT or ROLLBACK also frees it, and it waits under the
          // session's lock timeout. Codes 0 and 1 mean granted. Any other code makes RAISERROR at
          // severity 15 move control from TRY to CATCH, which rolls back and raises the error
          // again. A ScanID with no NS_Scans row leaves @TemplateID NULL. NULL = 0 is not true and
          // sp.TemplateID = NULL never matches, so only IsRequired properties are added.
          query = "CREATE PROCEDURE [dbo].[ScanProperties_cr]  " +
          "\r\n(  " +
          "\r\n\t@ScanID INT,\r\n" +
          "\r\n\t@UpdateScanID INT\r\n" +
          "\r\n)  " +
          "\r\nAS  " +
          "\r\n " +
          "\r\nDECLARE @ErrMsg\tNVARCHAR(4000), " +
          "\r\n\t\t@ErrSeverity\tINT,\r\n" +
          "\r\n\t\t@result\tINT,\r\n" +
          "\r\n\t\t@TemplateID BIGINT;\r\n" +
          "\r\n " +
          "\r\nBEGIN TRY " +
          "\r\n\tBEGIN TRANSACTION; " +
          "\r\n\t\r\n" +
          "\r\n\t\tSELECT @TemplateID = TemplateID FROM NS_Scans WHERE ID = @ScanID;\r\n" +
          "\r\n" +
          "\r\n\t\tIF(@TemplateID = 0)\r\n" +
          "\r\n\t\tBEGIN\r\n" +
          "\r\n\t\t\tIF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\tINNER JOIN NS_WMIClasses AS c\r\n" +
          "\r\n\t\t\t\tON c.ID = p.WMIClassID\r\n" +
          "\r\n\t\t\t\tWHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
          "\r\n\t\t\t\tAND p.ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID) ) > 0\r\n" +
          "\r\n\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\tEXEC @result = sp_getapplock @Resource = 'NS_ScanProperties', @LockMode = 'Exclusive';\r\n" +
          "\r\n\t\t\t\tIF @result NOT IN ( 0, 1 )\r\n" +
          "\r\n\t\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\t\tSET @ErrMsg = 'Could not lock NS_ScanProperties with result code (' + CAST( @result AS VARCHAR(10) ) + ')';\r\n" +
          "\r\n\t\t\t\t\tRAISERROR( @ErrMsg, 15, 1); \r\n" +
          "\r\n\t\t\t\t\tRETURN;\r\n" +
          "\r\n\t\t\t\tEND;\r\n" +
          "\r\n\t\t\t\tELSE\r\n" +
          "\r\n\t\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\t\tIF ( SELECT COUNT( p.ID ) FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\t\t\tINNER JOIN NS_WMIClasses AS c\r\n" +
          "\r\n\t\t\t\t\t\tON c.ID = p.WMIClassID\r\n" +
          "\r\n\t\t\t\t\t\tWHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
          "\r\n\t\t\t\t\t\tAND p.ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID) ) > 0\r\n" +
          "\r\n\t\t\t\t\tBEGIN\t\t\t\t\r\n" +
          "\r\n" +
          "\r\n\t\t\t\t\tINSERT INTO NS_ScanProperties (ScanID, WMIPropertyID) \r\n" +
          "\r\n\t\t\t\t\t\t(SELECT @UpdateScanID, p.ID FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\t\t\tINNER JOIN NS_WMIClasses AS c\r\n" +
          "\r\n\t\t\t\t\t\tON c.ID = p.WMIClassID\r\n" +
          "\r\n\t\t\t\t\t\tWHERE c.IsDefault = 'Y' AND (p.IsDefault = 'Y' OR p.AlwaysGet = 'Y' OR p.IsRequired = 'Y' )\r\n" +
          "\r\n\t\t\t\t\t\tAND p.ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID));\r\n" +
          "\r\n\t\t\t\t\tEND;\t\t\t\r\n" +
          "\r\n " +
          "\r\n\t\t\t\t\tEXEC @result = sp_releaseapplock @Resource = 'NS_ScanProperties';\r\n" +
          "\r\n\t\t\t\tEND;\r\n" +
          "\r\n\t\t\tEND;\r\n" +
          "\r\n\t\tEND;\r\n" +
          "\r\n\t\tELSE\r\n" +
          "\r\n\t\tBEGIN\r\n" +
          "\r\n" +
          "\r\n\t\t\tIF ( SELECT COUNT( ID ) FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\tLEFT JOIN NS_TemplateMembers AS sp\r\n" +
          "\r\n\t\t\t\tON sp.WMIPropertyID = p.ID\r\n" +
          "\r\n\t\t\t\tWHERE (p.IsRequired = 'Y' OR sp.TemplateID = @TemplateID) AND ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID) ) > 0\r\n" +
          "\r\n\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\tEXEC @result = sp_getapplock @Resource = 'NS_ScanProperties', @LockMode = 'Exclusive';\r\n" +
          "\r\n\t\t\t\tIF @result NOT IN ( 0, 1 )\r\n" +
          "\r\n\t\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\t\tSET @ErrMsg = 'Could not lock NS_ScanProperties with result code (' + CAST( @result AS VARCHAR(10) ) + ')';\r\n" +
          "\r\n\t\t\t\t\tRAISERROR( @ErrMsg, 15, 1); \r\n" +
          "\r\n\t\t\t\t\tRETURN;\r\n" +
          "\r\n\t\t\t\tEND;\r\n" +
          "\r\n\t\t\t\tELSE\r\n" +
          "\r\n\t\t\t\tBEGIN\r\n" +
          "\r\n\t\t\t\t\tIF ( SELECT COUNT( ID ) FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\t\t\tLEFT JOIN NS_TemplateMembers AS sp\r\n" +
          "\r\n\t\t\t\t\t\tON sp.WMIPropertyID = p.ID\r\n" +
          "\r\n\t\t\t\t\t\tWHERE (p.IsRequired = 'Y' OR sp.TemplateID = @TemplateID) AND ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID) ) > 0\r\n" +
          "\r\n\t\t\t\t\tBEGIN\t\t\t\t\r\n" +
          "\r\n" +
          "\r\n\t\t\t\t\tINSERT INTO NS_ScanProperties (ScanID, WMIPropertyID) \r\n" +
          "\r\n\t\t\t\t\t\t(SELECT DISTINCT @UpdateScanID, ID FROM NS_WMIProperties AS p\r\n" +
          "\r\n\t\t\t\t\t\tLEFT JOIN NS_TemplateMembers AS sp\r\n" +
          "\r\n\t\t\t\t\t\tON sp.WMIPropertyID = p.ID\r\n" +
          "\r\n\t\t\t\t\t\tWHERE (p.IsRequired = 'Y' OR sp.TemplateID = @TemplateID) AND ID NOT IN (SELECT WMIPropertyID FROM NS_ScanProperties WHERE ScanID = @UpdateScanID));\r\n" +
          "\r\n\t\t\t\t\tEND;\t\t\t\r\n" +
          "\r\n " +
          "\r\n\t\t\t\t\tEXEC @result = sp_releaseapplock @Resource = 'NS_ScanProperties';\r\n" +
          "\r\n\t\t\t\tEND;\r\n" +
          "\r\n\t\t\tEND;\r\n" +
          "\r\n\t\tEND;\r\n" +
          "\r\n\tCOMMIT; " +
          "\r\nEND TRY " +
          "\r\nBEGIN CATCH " +
          "\r\n\tIF @@TRANCOUNT > 0 " +
          "\r\n\t\tROLLBACK " +
          "\r\n " +
          "\r\n\tSELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); " +
          "\r\n\tRAISERROR(@ErrMsg, @ErrSeverity, 1); " +
          "\r\nEND CATCH";
				}

        // As in Create_Server_Cleanup, an unrecognised database type leaves query empty and
        // execution is skipped.
        if( query.Length > 0 )
        {
          ExecuteNonQuery( query );
        }
			}
    }

	}
}
