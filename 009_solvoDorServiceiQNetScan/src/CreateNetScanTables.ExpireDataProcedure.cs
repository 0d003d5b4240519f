/*
 * Installs a stored procedure named ExpireData_de that purges expired scan data and the machines
 * left without scans. The one method checks whether the procedure already exists, picks a MySQL or
 * SQL Server dialect from the inherited isMySQL and isSQLServer flags, and executes the CREATE
 * PROCEDURE text through the base class. The procedure is only created here, not run. Both
 * dialects follow the same plan: collect expired scan IDs and machine IDs into scratch tables,
 * then delete the rows that reference them before deleting the scans and machines themselves.
 */
using System.Data.Common;
using iQNetScan.DAL;

/* These tables are to be put in place to enable
 * newer features. As such, a separate table creation
 * method is needed.
 */
namespace solvoDor.Service.iQNetScan {
    partial class CreateNetScanTables : global::iQNetScan.DAL.iQDatabase {
        #region create tables

        #region create ExpireData_de stored procedure

        /// <summary>
        /// Does nothing when ExpireData_de is already present, so an existing procedure is never
        /// replaced or altered. Edits to the SQL text below only reach databases where the
        /// procedure has not yet been created. When neither database flag is set, nothing is sent
        /// to the server.
        /// </summary>
        internal void Create_ExpireData_de() {
            // Stays empty unless one of the two dialect branches fills it, and the length check at
            // the end relies on that.
            string SP = "";

            // The existence check is scoped by solvoDor.Config.dbParam2, so the answer depends on
            // that value matching the database that ExecuteNonQuery later runs against.
            if ( !DoesProcedureExist( "ExpireData_de", solvoDor.Config.dbParam2 ) ) {
                // isMySQL is tested first, so if both flags were set only the MySQL text would be
                // built.
                if ( isMySQL ) {
                    // The whole procedure body is one string, sent as a single command, with the
                    // statements inside it separated by semicolons. Two temporary tables are
                    // created before the transaction starts and dropped after the commit: Scans
                    // holds expired scan IDs and Machines holds machine IDs to purge. Each TTL is
                    // read from the NS_Settings row with a null SiteID and falls back to a default
                    // when no row is found: 14 days for ScanTypeEnumID 0, 12 weeks for 1, and 13
                    // months for 2 and for idle machines. For example, a type 1 scan that ended
                    // 100 days ago is older than NOW minus 12 weeks (84 days ago), so it is
                    // collected.
                    SP = "CREATE PROCEDURE `ExpireData_de`() \n" +
"BEGIN \n" +
"DECLARE _userDataTTL     INT; \n" +
"DECLARE _dailyDataTTL    INT; \n" +
"DECLARE _weeklyDataTTL   INT; \n" +
"DECLARE _monthlyDataTTL  INT; \n" +
"DECLARE _idleDataTTL     INT; \n" +
" \n" +
"  CREATE TEMPORARY TABLE `Scans` \n" +
"  ( \n" +
"    ScansID INT NOT NULL auto_increment, \n" +
"    ScanID INT NOT NULL, \n" +
"    PRIMARY KEY (ScansID) \n" +
"  ); \n" +
" \n" +
"  CREATE TEMPORARY TABLE `Machines` \n" +
"  ( \n" +
"    MachinesID INT NOT NULL auto_increment, \n" +
"    MachineID INT NOT NULL, \n" +
"    PRIMARY KEY (MachinesID) \n" +
"  ); \n" +
"  START TRANSACTION; \n" +
" \n" +
"    -- Remove expired results from the staging table \n" +
"\t  DELETE FROM `NS_ResultStaging` WHERE ExpiryDate < NOW(); \n" +
" \n" +
"  \t-- Determine expired on-demand scans RecurrenceType = 1 \n" +
"\t  SELECT ParamValue into _userDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'USERDATATTL'; \n" +
"  \tIF ( _userDataTTL IS NULL ) THEN \n" +
"\t  \tSET _userDataTTL = 14; \n" +
"    END IF; \n" +
"  \tINSERT INTO `Scans` ( ScanID ) \n" +
"\t  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 0 AND DATEDIFF( NOW(), EndTime ) > _userDataTTL; \n" +
" \n" +
"  \t-- Determine expired weekly scans \n" +
"\t  SELECT ParamValue into _weeklyDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'WEEKLYDATATTL'; \n" +
"  \tIF ( _weeklyDataTTL IS NULL ) THEN \n" +
"\t  \tSET _weeklyDataTTL = 12; -- 12 weeks by default \n" +
"    END IF; \n" +
"  \tINSERT INTO `Scans` ( ScanID ) \n" +
"\t  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 1 AND DATE_SUB( NOW(), INTERVAL _weeklyDataTTL WEEK ) > EndTime; \n" +
" \n" +
" \n" +
"  \t-- Determine expired monthly scans \n" +
"\t  SELECT ParamValue into _monthlyDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'MONTHLYDATATTL'; \n" +
"  \tIF ( _monthlyDataTTL IS NULL ) THEN \n" +
"\t  \tSET _monthlyDataTTL = 13; -- 13 months by default \n" +
"    END IF; \n" +
"  \tINSERT INTO `Scans` ( ScanID ) \n" +
"\t  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 2 AND DATE_SUB( NOW(), INTERVAL _monthlyDataTTL MONTH ) > EndTime; \n" +
" \n" +
" \n" +
"  \t-- Determine idle machines \n" +
"\t  SELECT ParamValue into _idleDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'IDLEDATATTL'; \n" +
"  \tIF ( _idleDataTTL IS NULL ) THEN \n" +
"\t  \tSET _idleDataTTL = 13; -- 13 months by default \n" +
"    END IF; \n" +
" \n" +
"  \t-- Also remove machines that don't have any valid results within the idle period ( ghosts, re-built machines, etc ) \n" +
"\t  INSERT INTO `Machines` ( MachineID ) \n" +
"  \tSELECT MachineID FROM `NS_Results` \n" +
"\t  WHERE MachineID IN \n" +
"  \t( \n" +
"\t  \tSELECT MachineID FROM `NS_MachineScans` WHERE ScanID IN \n" +
"\t\t  ( \n" +
"  \t\t\tSELECT ID FROM `NS_Scans` WHERE DATE_SUB( NOW(), INTERVAL _idleDataTTL MONTH ) > EndTime \n" +
"\t  \t) AND ScanID NOT IN ( SELECT ScanID FROM `Scans` ) \n" +
"  \t) \n" +
"  \tGROUP BY MachineID \n" +
"\t  HAVING SUM(WMIPropertyID) = 0; \n" +
" \n" +
" \n" +
"  \t-- Remove any expired scans \n" +
"\t  DELETE FROM `NS_ScanMembers` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
"  \tDELETE FROM `NS_MachineScans` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
"  \tDELETE FROM `NS_MachineScanClasses` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
"  \tDELETE FROM `NS_ScanProperties` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
"    DELETE FROM `NS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"\t  DELETE FROM `NS_Results` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
"  \tDELETE FROM `NS_Scans` WHERE ID IN ( SELECT ScanID FROM `Scans` ); \n" +
" \n" +
"  \t-- Remove any machines that don't have at least one associated scan \n" +
"\t  INSERT INTO `Machines` ( MachineID ) \n" +
"  \tSELECT m.ID FROM `NS_Machines` m WHERE m.ID NOT IN ( SELECT MachineID FROM `NS_MachineScans` ); \n" +
"\t  -- Re-run this bit to remove orphaned machine results \n" +
"  \tDELETE FROM `NS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
" \n" +
"\t  DELETE FROM `NS_AssignedLicenses` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"  \tDELETE FROM `NS_InstalledSoftware` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"\t  DELETE FROM `NS_MachineScans` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"\t  DELETE FROM `NS_MachineScanClasses` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"  \tDELETE FROM `NS_FreeText` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"\t  DELETE FROM `NS_SoftwareUsage` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
" \n" +
"  \tDELETE FROM `FS_FileAudit` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
"  \tDELETE FROM `FS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
" \n" +
"  \tDELETE FROM `NS_Machines` WHERE ID IN ( SELECT MachineID FROM `Machines` ); \n" +
" \n" +
"    COMMIT; \n" +
" \n" +
"    DROP TEMPORARY TABLE `Scans`; \n" +
"    DROP TEMPORARY TABLE `Machines`; \n" +
" \n" +
"END;";
                } else if ( isSQLServer ) {
                    // Works through the data in windows of @IntervalDays (7) days, starting from
                    // the earliest non-null EndTime in NS_Scans. Each window gets a CHECKPOINT and
                    // its own transaction. Each pass first moves @StartDate forward, then only
                    // considers scans with EndTime before the new @StartDate. For example, if the
                    // oldest scan ended 20 days ago, the passes use cut-offs of 13 days ago, 6
                    // days ago and 1 day ahead, and the loop ends. If no scan has an EndTime,
                    // @StartDate is NULL, the loop body never runs, and not even the staging table
                    // is purged.
                    SP = "CREATE PROCEDURE [dbo].[ExpireData_de]\n" +
"AS\n" +
"\n" +
"\n" +
"DECLARE @userDataTTL\tINT,\n" +
"\t\t@dailyDataTTL\tINT,\n" +
"\t\t@weeklyDataTTL\tINT,\n" +
"\t\t@monthlyDataTTL\tINT,\n" +
"\t\t@idleDataTTL\tINT,\n" +
"\t\t@ErrMsg\t\t\tNVARCHAR(4000),\n" +
"\t\t@ErrSeverity\tINT,\n" +
"\t\t@StartDate\t\tDATETIME,\n" +
"\t\t@CurrentDate\tDATETIME,\n" +
"\t\t@DB_Name\t\tVARCHAR(1000),\n" +
"\t\t@IntervalDays\tINT,\n" +
"\t\t@PrintLine\t\tVARCHAR(1000);\n" +
"DECLARE @Scans\t\t\tTABLE ( ScanID INT );\n" +
"DECLARE @Machines\t\tTABLE ( MachineID INT );\n" +
" \n" +
"SET NOCOUNT ON;\n" +
"\n" +
"------------------------------------------------------------------------------------------------------------------------------------\n" +
"-- If execution of this procedure is taking several hours the indexes will need to be rebuilt to improve performance.\n" +
"--\n" +
"-- The database should be switched to simple logging to reduce the log size during this operation (at least on the first run)\n" +
"-- It can be switched using the database properties (options tab) from SQL Server Management Studio or with the following script:\n" +
"--\n" +
"-- SELECT @DB_Name = DB_NAME();\n" +
"-- EXEC sp_dboption @DB_Name, 'trunc. log on chkpt.', 'true';\n" +
"------------------------------------------------------------------------------------------------------------------------------------\n" +
"\n" +
"\n" +
"SET @IntervalDays = 7; -- The number of days worth of scans to process in a single transaction\n" +
"\n" +
"SET @CurrentDate = GETDATE();\n" +
"SELECT @StartDate = MIN(EndTime) FROM [NS_Scans] WHERE EndTime IS NOT NULL;\n" +
"WHILE ( @StartDate < @CurrentDate )\n" +
"BEGIN\n" +
"\tBEGIN TRY\n" +
"\t\tSET @StartDate = DATEADD( dd, @IntervalDays, @StartDate );\n" +
"\n" +
"\t\tPRINT '-------------------------------------------------------------------------------------------------';\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': checkpoint started';\n" +
"\t\tCHECKPOINT; -- Re-use as much of the transaction log as possible\n" +
"\n" +
"\t\tBEGIN TRANSACTION;\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': starting transaction between ' + CONVERT(VARCHAR(25), DATEADD( dd, -@IntervalDays, @StartDate), 121) + ' and ' + CONVERT(VARCHAR(25), @StartDate, 121);\n" +
"\t\t-- Remove expired results from the staging table\n" +
"\t\tDELETE FROM [NS_ResultStaging] WHERE ExpiryDate < @CurrentDate;\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': gathering @Scans collection';\n" +
"\t\t-- Determine expired on-demand scans RecurrenceType = 1\n" +
"\t\tSELECT @userDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'USERDATATTL';\n" +
"\t\tIF @userDataTTL IS NULL\n" +
"\t\t\tSET @userDataTTL = 14; -- 14 days by default\n" +
"\t\tINSERT INTO @Scans ( ScanID )\n" +
"\t\tSELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 0 AND EndTime < @StartDate AND DATEDIFF( dd, EndTime, @CurrentDate ) > @userDataTTL;\n" +
"\t \n" +
"\t\t-- Determine expired weekly scans\n" +
"\t\tSELECT @weeklyDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'WEEKLYDATATTL';\n" +
"\t\tIF @weeklyDataTTL IS NULL\n" +
"\t\t\tSET @weeklyDataTTL = 12; -- 12 weeks by default\n" +
"\t\tINSERT INTO @Scans ( ScanID )\n" +
"\t\tSELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 1 AND EndTime < @StartDate AND DATEDIFF( wk, EndTime, @CurrentDate ) > @weeklyDataTTL;\n" +
"\t \n" +
"\t\t-- Determine expired monthly scans\n" +
"\t\tSELECT @monthlyDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'MONTHLYDATATTL';\n" +
"\t\tIF @monthlyDataTTL IS NULL\n" +
"\t\t\tSET @monthlyDataTTL = 13; -- 13 months by default\n" +
"\t\tINSERT INTO @Scans ( ScanID )\n" +
"\t\tSELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 2 AND EndTime < @StartDate AND DATEDIFF( mm, EndTime, @CurrentDate ) > @monthlyDataTTL;\n" +
"\t \n" +
"\t\t-- Determine idle machines\n" +
"\t\tSELECT @idleDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'IDLEDATATTL';\n" +
"\t\tIF @idleDataTTL IS NULL\n" +
"\t\t\tSET @idleDataTTL = 13; -- 13 months by default\n" +
"\t\tSELECT @PrintLine = CONVERT(VARCHAR(25), GETDATE(), 121) + ': @Scans collection contains ' + CAST( ( SELECT COUNT(*) FROM @Scans ) AS VARCHAR(10) ) + ' items.';\n" +
"\t\tPRINT @PrintLine;\n" +
"\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': gathering @Machines collection';\n" +
"\t\t-- Remove machines that don't have any valid results within the idle period ( ghosts, re-built machines, etc )\n" +
"\t\tINSERT INTO @Machines ( MachineID )\n" +
"\t\tSELECT MachineID FROM [NS_Results]\n" +
"\t\tWHERE MachineID IN\n" +
"\t\t(\n" +
"\t\t\tSELECT MachineID FROM [NS_MachineScans] WHERE ScanID IN\n" +
"\t\t\t(\n" +
"\t\t\t\tSELECT ID FROM [NS_Scans] WHERE EndTime < @StartDate AND DATEDIFF( mm, EndTime, @CurrentDate ) > @idleDataTTL\n" +
"\t\t\t) AND ScanID NOT IN ( SELECT ScanID FROM @Scans )\n" +
"\t\t)\n" +
"\t\tGROUP BY MachineID\n" +
"\t\tHAVING SUM(WMIPropertyID) = 0;\n" +
"\t\tSELECT @PrintLine = CONVERT(VARCHAR(25), GETDATE(), 121) + ': @Machines collection contains ' + CAST( ( SELECT COUNT(*) FROM @Machines ) AS VARCHAR(10) ) + ' items.';\n" +
"\t\tPRINT @PrintLine;\n" +
"\n" +
"\t \n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_scanmembers, ns_changedetail, ns_change}';\n" +
"\t\t-- Remove any expired scans\n" +
"\t\tDELETE FROM [NS_ScanMembers] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
"\t\tDELETE FROM [NS_ChangeDetail] WHERE MachineID IN ( SELECT MachineID FROM @Machines ) OR ( DateChanged < @StartDate AND DATEDIFF( mm, DateChanged, @CurrentDate ) > @monthlyDataTTL );\n" +
"\t\tDELETE FROM [NS_Change] WHERE MachineID IN ( SELECT MachineID FROM @Machines ) OR ( DateChanged < @StartDate AND DATEDIFF( mm, DateChanged, @CurrentDate ) > @monthlyDataTTL );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired results';\n" +
"\t\tDELETE FROM [NS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [NS_Results] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_machinescans 1 of 2, ns_machinescanclasses 1 of 2, ns_scanproperties}';\n" +
"\t\tDELETE FROM [NS_MachineScans] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
"\t\tDELETE FROM [NS_MachineScanClasses] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
"\t\tDELETE FROM [NS_ScanProperties] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_scans}';\n" +
"\t\tDELETE FROM [NS_Scans] WHERE ID IN ( SELECT ScanID FROM @Scans );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines that don''t have an associated scan';\n" +
"\t\t-- Remove any machines that don't have at least one associated scan\n" +
"\t\tINSERT INTO @Machines ( MachineID )\n" +
"\t\tSELECT m.ID FROM [NS_Machines] m WHERE m.ID NOT IN ( SELECT MachineID FROM [NS_MachineScans] );\n" +
"\t\t-- Re-run this bit to remove orphaned machine results\n" +
"\t\tDELETE FROM [NS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from licensing, installedsoftware';\n" +
"\t\tDELETE FROM [NS_AssignedLicenses] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [NS_InstalledSoftware] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing scans from {ns_machinescans 2 of 2, ns_machinescanclasses 2 of 2, ns_freetext, ns_softwareusage}';\n" +
"\t\tDELETE FROM [NS_MachineScans] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [NS_MachineScanClasses] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [NS_FreeText] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [NS_SoftwareUsage] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from filescan';\n" +
"\t\tDELETE FROM [FS_FileAudit] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\t\tDELETE FROM [FS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from the ns_machines table';\n" +
"\t\tDELETE FROM [NS_Machines] WHERE ID IN ( SELECT MachineID FROM @Machines );\n" +
"\n" +
"\t\tPRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': commiting the transaction';\n" +
"\t\tCOMMIT;\n" +
"\t\tPRINT '-------------------------------------------------------------------------------------------------';\n" +
"\t\tPRINT '';\n" +
"\n" +
"\tEND TRY\n" +
"\tBEGIN CATCH\n" +
"\t\tWHILE ( @@TRANCOUNT > 0 )\n" +
"\t\t\tROLLBACK\n" +
"\t \n" +
"\t\tSELECT @ErrMsg = ERROR_MESSAGE() + ' Line: ' + CAST( ERROR_LINE() AS VARCHAR(MAX)), @ErrSeverity = ERROR_SEVERITY();\n" +
"\t\tRAISERROR(@ErrMsg, @ErrSeverity, 1);\n" +
"\tEND CATCH;\n" +
"END;\n" +
"\n" +
"PRINT '';\n" +
"PRINT '';\n" +
"PRINT 'done.';";
                }

                // Skips execution when no supported dialect produced any text. Any failure raised
                // by ExecuteNonQuery while creating the procedure is not caught here, so it
                // propagates to the caller.
                if ( SP.Length > 0 )
                    base.ExecuteNonQuery( SP );
            }
        }

        #endregion


        #endregion
    }
}
