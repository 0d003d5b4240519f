/*
 * Upgrades an existing scan database on a background thread, or hands the work to CreateNewDb when
 * NS_Results is missing. One connection and one reused command carry every statement, and
 * version-gated blocks run in order: the schema conversion for versions before 6.02 build 16, a
 * duplicate cleanup for 6.02 builds 10 to 22, then change tracking and expiry for versions above
 * 5. Each block has a MySQL branch and a SQL Server branch that build the same tables in their own
 * SQL dialect. Progress goes out through UpdateStatus, the outcome is left in _error, and Finished
 * is called when the work ends.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace solvoDor.DatabaseUpgrade
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// This runs the whole upgrade on a worker thread. It connects, builds a new database if
		/// NS_Results is missing, and otherwise applies the version-dependent steps in order. Any
		/// exception is stored in _error, and Finished is always called at the end.
		/// </summary>
		private void TheadProc()
		{
            DateTime start = DateTime.Now;

            // Declared before the try so the finally block can reach it. It stays null when the
            // switch rejects the database type, and the finally block then has nothing to close.
            IDbConnection connection = null;

			// Every step from the connection setup to the last version block sits inside this try.
			// The first statement that throws, whether SQL or C#, skips all later steps and lands
			// in the catch, because this method has no per-step recovery.
			try
			{
                // Exactly one of these flags is true after the switch, and every later branch
                // tests them. A new database type would have to set one of them or add its own
                // branches throughout.
                bool isMySql = false;
                bool isSqlServer = false;

				// The type string is matched exactly and case-sensitively, so values such as
				// "SqlServer" or "mysql" fall to the default case and throw.
				switch ( _dbType )
				{
					case "SQLSERVER":
						// When both the user name and password are empty, SQL Server uses Windows
						// authentication. Connect Timeout here is in seconds.
						if ( _dbUsername == string.Empty && _dbPassword == string.Empty )
						{
							// 6000 seconds is 100 minutes, the longest this branch waits for the
							// server to accept the connection.
							connection = new System.Data.SqlClient.SqlConnection( String.Format( "Data Source={0};Database={1};Integrated Security=SSPI;Connect Timeout=6000;", _dbServer, _dbSchema ) );
						}
						else
						{
							// This SQL login branch is taken whenever at least one of the user
							// name and password is non-empty, so a user name with an empty
							// password still uses SQL login. No Connect Timeout is set here, so
							// the provider default applies.
							connection = new System.Data.SqlClient.SqlConnection( String.Format( "Data Source={0};Database={1};User Id={2};Password={3};", _dbServer, _dbSchema, _dbUsername, _dbPassword ) );
						}
                        isSqlServer = true;
						break;
					
					// MySQL has no integrated-login form here. The user name and password always
					// go into the connection string, even when they are empty.
					case "MYSQL":
						// Pooling is turned off so that closing the connection really ends the
						// MySQL session, which keeps session state from carrying over.
						connection = new CoreLab.MySql.MySqlConnection( String.Format( "Data Source={0};Database={1};User Id={2};Password={3};Pooling=false", _dbServer, _dbSchema, _dbUsername, _dbPassword ) );
                        isMySql = true;
						break;

					default:
						// This is thrown before any connection object exists. The catch wraps the
						// message into _error, the finally block skips the close, and Finished
						// still runs after the try.
						throw new InvalidOperationException( _dbType + " is an invalid database type" );
				}

                // A failure to open, such as an unknown server, a refused login or a timeout, goes
                // straight to the catch. Nothing in the database has been touched when that error
                // is reported.
                connection.Open();

                // The single command is reused for the whole upgrade: each step overwrites
                // CommandText and runs it, so the timeout set just below covers every statement.
                // The using block disposes the command before the finally block closes the
                // connection.
                using ( IDbCommand command = connection.CreateCommand() )
                {
                    // A CommandTimeout of 0 removes the limit. The rebuild and copy steps can run
                    // far past the default.
                    command.CommandTimeout = 0;

                    if ( isMySql )
                    {
                        // When NS_Results is missing, the database counts as new. It is then built
                        // from scratch and none of the upgrade steps run.
                        command.CommandText = "select count(1) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = SCHEMA() and TABLE_NAME ='NS_Results'";
                    }
                    else if ( isSqlServer )
                    {
                        // OBJECT_ID with the dbo prefix finds only dbo.NS_Results. A table of that
                        // name under another schema does not count, and the database is then
                        // treated as new.
                        command.CommandText = "SELECT count(1)  FROM sys.tables c WHERE c.object_id = OBJECT_ID(N'dbo.NS_Results') ";
                    }
                    
                    // Finished is called here before returning. The finally block still closes the
                    // connection on this path, but the Finished call after the try is skipped.
                    if ( (Convert.ToInt32( command.ExecuteScalar())) < 1 )
                    {
                        // CreateNewDb gets the same server, schema, type and credentials, not the
                        // open connection. The connection opened here stays open until the finally
                        // block closes it.
                        CreateNewDb newDb;

                        if ( isMySql )
                        {
                            newDb = new CreateNewDb( _dbServer, _dbSchema, CreateNewDb.ConnectionType.MySql, _dbUsername, _dbPassword);
                        }
                        else if ( isSqlServer )
                        {
                            newDb = new CreateNewDb(_dbServer, _dbSchema, CreateNewDb.ConnectionType.SqlServer, _dbUsername, _dbPassword);
                        }
                        else
                        {
                            // This case cannot be reached, because the switch above threw for any
                            // type other than the two handled. It gives newDb a value on every
                            // path so that the call below compiles.
                            newDb = new CreateNewDb(_dbServer, _dbSchema, CreateNewDb.ConnectionType.Unknown, _dbUsername, _dbPassword);
                        }

                        newDb.BuildNewDb();
                        this.Finished();
                        return;
                    }

                    // Since we don't care about data prior to 6.02 we only need to see if we can alter the new columns successfully
                    #region < 6.02 conversions

                    //Everything prior to 6.03 works this way
                    if ( CurVersionMM < 6.02 || ( CurVersionMM == 6.02 && CurBuild < 16 ) )
                    {
                        #region Create stored procedures
                        //This cleans up old data. This just goes through and eliminates any _outstanding_ scans from the results, and translates them to failures
                        UpdateStatus("Adding Stored Proc", 0);

                        // The enclosing block runs when the version is below 6.02, or is exactly
                        // 6.02 with a build below 16. For example, 6.02 build 15 enters and 6.02
                        // build 16 skips to the later blocks. In the MySQL branch, each procedure
                        // is dropped with IF EXISTS and then created, so a rerun after a failed
                        // attempt replaces the old definition instead of failing on CREATE. Only
                        // the definitions are stored here; they are called much later, after the
                        // schema changes.
                        if( isMySql )
                        {
                            #region < 5.06 - MySql 

                            command.CommandText = "DROP PROCEDURE IF EXISTS  `UpgradeV_cr`";
                            command.ExecuteNonQuery();

                            // UpgradeV_cr first resets every NS_MachineScans row to status 0,
                            // sub-status 0 and "None". It then marks each machine/scan pair that
                            // has a result for property 0 as status 1, sub-status 3, with that
                            // result's value text as the error. This all runs in one transaction.
                            string sqlStoredProcedure =
                                "CREATE PROCEDURE `UpgradeV_cr`(IN NumberOFMonths INT) " +
                                "BEGIN " +
                                "DECLARE Machine_ID		INT; " +
                                    "DECLARE Scan_ID		INT; " +
                                    "DECLARE Scanner_ID		CHAR(32); " +
                                    "DECLARE Site_ID			BIGINT; " +
                                    "DECLARE StartDate		DATETIME; " +
                                    "DECLARE EndDate		DATETIME; " +
                                    "DECLARE StartOfWeek	INT; " +
                                    "DECLARE scanDate		DATETIME; " +
                                    "DECLARE ScanGuid		char(32); " +
                                    "DECLARE OffsetWeek		int; " +
                                    "DECLARE NewScanID		int; " +
                                    "DECLARE weeklyScanIDExisting int; " +
                                    "DECLARE ResID			int; " +
                                    "DECLARE Start_Time		datetime; " +
                                    "DECLARE End_Time		datetime; " +
                                    "DECLARE MechCount		int; " +
                                    "DECLARE MatchID		int; " +
                                    "DECLARE WeekScanID	INT; " +
                                    "DECLARE MonthOffset	INT; " +
                                    "DECLARE MonthlyScanID	INT; " +
                                    "DECLARE TheDate DATETIME; " +
                                    "DECLARE DATEFIRST INT; " +
                                    "DECLARE weeklyScanID INT; " +
                                    "DECLARE ResVal INT; " +
                                    "DECLARE LicenceCount INT; " +
                                    "DECLARE ErrorScript VarCHAR(512); " +
                                    "DECLARE done INT DEFAULT 0; " +
                                    "DECLARE MachScanCur CURSOR FOR " +
                                        "SELECT r.ScanID, r.MachineID, r.ResultValueID from NS_Results r where r.WMIPropertyID=0; " +
                                    "DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1; " +

                                "START TRANSACTION; " +
                                "update NS_MachineScans ms set ms.StatusEnumID =0, ms.SubStatusEnumID=0, ms.Error = 'None';" +
                                "OPEN MachScanCur; " +
                                    "Fetch MachScanCur into Scan_ID, Machine_ID, ResVal;" +
                                    "while(done =0) do " +
                                        "set ErrorScript=null; " +
                                        "select rv.ResultValue into ErrorScript from NS_ResultValues rv where rv.ID = ResVal;" +
                                        "update `NS_MachineScans` as ms set ms.`StatusEnumID` =1, ms.`SubStatusEnumID`=3, ms.`Error` = ErrorScript " +
                                        "    where ms.`MachineID` =Machine_ID and ms.`ScanID`=Scan_ID;" +
                                        "Fetch MachScanCur into Scan_ID, Machine_ID, ResVal;" +
                                    "END WHILE; " +
                                "COMMIT; " +
                                "END";

                            // CREATE PROCEDURE only stores UpgradeV_cr. It runs later, after the
                            // MySQL schema changes, and only when _MonthsToKeep is above -1. Its
                            // cursor walks every NS_Results row with property 0 with no date
                            // limit, and each fetched row updates the machine-scan row that has
                            // the same MachineID and ScanID.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            // UpgradeV2_cr is replaced the same way, with a DROP IF EXISTS before
                            // its CREATE.
                            command.CommandText = "DROP PROCEDURE  IF EXISTS `UpgradeV2_cr`";
                            command.ExecuteNonQuery();
                            // UpgradeV2_cr builds one combined weekly scan (type 1) per site for
                            // each of the 13 most recent weeks. It always covers 13 weeks,
                            // whatever NumberOFMonths is.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE `UpgradeV2_cr`(NumberOFMonths int, StartOfWeek int) " +
                                "BEGIN " +
                                "DECLARE MachineID		INT; " +
                                    "DECLARE ScanID      INT; " +
                                    "DECLARE Machine_ID		INT; " +
                                    "DECLARE Scan_ID      INT; " +
                                    "DECLARE WMIPropertyID    INT; " +
                                    "DECLARE ResultInstanceID	INT; " +
                                    "DECLARE ResultValueID		INT; " +
                                    "DECLARE Scanner_ID		CHAR(32); " +
                                    "DECLARE Site_ID			BIGINT; " +
                                    "DECLARE StartDate		DATETIME; " +
                                    "DECLARE EndDate		DATETIME; " +
                                    "DECLARE scanDate		DATETIME; " +
                                    "DECLARE OffsetWeek		int; " +
                                    "DECLARE NewScanID		int; " +
                                    "DECLARE ResID			int; " +
                                    "DECLARE Start_Time		datetime; " +
                                    "DECLARE End_Time		datetime; " +
                                    "DECLARE WeekScanID	INT; " +
                                    "DECLARE TheDate DATETIME; " +
                                    "DECLARE DATEFIRST INT; " +
                                    "DECLARE weeklyScanID INT; " +
                                    "DECLARE ResVal INT; " +
                                    "DECLARE done INT DEFAULT 0; " +
                                    "DECLARE Site_Cur CURSOR FOR " +
                                    "SELECT distinct ns.SiteID FROM NS_Scans ns where ns.`StartTime` >= Start_Time and ns.`EndTime` <= End_Time; " +
                                    "DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1; " +
                                    "SET DATEFIRST = 7; " +
                                    "set TheDate = now();" +
                                    "SELECT subtime(subdate(TheDate, interval dayofweek(now()) - 2 day), time(TheDate)) into StartDate ; " +
                                    "set OffsetWeek=0; " +
                                    "START TRANSACTION; " +
                                    "set done=0; " +
                                    "while (OffsetWeek < 13) do " +
                                    "SELECT adddate( StartDate,  interval -OffsetWeek week) into Start_Time; " +
                                        "SELECT adddate( Start_Time,interval 604799 second ) into End_Time; " +
                                        "OPEN Site_Cur; " +
                                            "FETCH Site_Cur INTO Site_ID;" +
                                            "while (done =0) do " +
                                            "IF Site_ID is not null then " +
                                            "SELECT `ns`.`ScannerID` into Scanner_ID FROM `NS_Scans` `ns` where `ns`.`SiteID` = Site_ID limit 1; " +
                                            "set weeklyScanID = null;" +
                                            "SELECT (SELECT ns.ID FROM NS_Scans ns WHERE  ns.StartTime = Start_Time AND ns.EndTime = End_Time AND ns.ScanTypeEnumID = 1 AND ns.SiteID = Site_ID limit 1) into weeklyScanID; " +
                                            "if (weeklyScanID is null) then " +
                                            "INSERT INTO NS_Scans (ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime,StartTime, EndTime, Outcome, ScanTypeEnumID) " +
                                            "VALUES (Scanner_ID,Site_ID, 0, 1, Start_Time,Start_Time, End_Time, 'Completed', 1); " +
                                            "SET weeklyScanID = LAST_INSERT_ID(); " +
                                            "insert into NS_ScanMembers (ScanID,Target,TargetTypeID) " +
                                                    "values (weeklyScanID,'Combined',9); " +
                                            "INSERT INTO NS_Results(" +
                                                "ScanID," +
                                                "MachineID," +
                                                "WMIPropertyID," +
                                                "ResultInstanceID," +
                                                "ResultValueID) select distinct weeklyScanID,  r.MachineID, r.WMIPropertyID, r.ResultInstanceID, r.ResultValueID from NS_Results r where r.ScanID in " +
                                                //Merge the results mechanisms tables
                                                "(SELECT ID FROM NS_Scans where StartTime >= Start_Time and EndTime <= End_Time and SiteID = Site_ID); " +
                                            "INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error) " +
                                            "   select r.MachineID, weeklyScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error " +
                                            " from NS_MachineScans r where r.ScanID in (Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= Start_Time and StartTime < End_Time) group by r.MachineID; " +
                                            "END IF; " +
                                            "END IF; " +
                                    "FETCH Site_Cur INTO Site_ID;" +
                                    "END while;" +
                                    "CLOSE Site_Cur;" +
                                    "SET done=0; " +
                                    "set OffsetWeek = OffsetWeek +1; " +
                                    "END WHILE; " +
                                "COMMIT; " +
                                "END";

                            // StartDate is today moved back by DAYOFWEEK(now()) − 2 days, with the
                            // time of day subtracted to reach 00:00. DAYOFWEEK counts Sunday as 1,
                            // so on a Wednesday (4) it moves back 2 days to Monday at 00:00. Each
                            // pass then steps back OffsetWeek weeks, and End_Time is 604799
                            // seconds later, one second short of seven days, so neighbouring
                            // windows never overlap.
                            command.CommandText = sqlStoredProcedure;
                            // The site cursor reads Start_Time and End_Time when it is opened, so
                            // it is opened inside the week loop after both are set, and closed at
                            // the end of the pass. done is reset to 0 after each pass because the
                            // NOT FOUND handler set it to end the site loop, and the next week's
                            // loop would otherwise not run. When a type 1 scan with exactly these
                            // bounds already exists for the site, nothing is added, so a second
                            // run adds no duplicate weeks.
                            command.ExecuteNonQuery();

                            // UpgradeV3_cr follows the same drop-then-create pattern.
                            command.CommandText = "DROP PROCEDURE IF EXISTS `UpgradeV3_cr`";
                            command.ExecuteNonQuery();

                            // UpgradeV3_cr builds one combined monthly scan (type 2) per site,
                            // covering the current month and the NumberOFMonths months before it.
                            // For example, 3 gives 4 months.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE `UpgradeV3_cr`(NumberOFMonths int)" +
                                "BEGIN " +
                                "DECLARE MachineID		INT; " +
                                    "DECLARE ScanID      INT; " +
                                    "DECLARE Machine_ID		INT; " +
                                    "DECLARE Scan_ID      INT; " +
                                    "DECLARE WMIPropertyID    INT; " +
                                    "DECLARE ResultInstanceID	INT; " +
                                    "DECLARE ResultValueID		INT; " +
                                    "DECLARE resultCount	INT; " +
                                    "DECLARE Result_cr_id	INT; " +
                                    "DECLARE ErrMsg			NVARCHAR(4000); " +
                                    "DECLARE ErrSeverity	INT; " +
                                    "DECLARE Scanner_ID		CHAR(32); " +
                                    "DECLARE Site_ID			BIGINT; " +
                                    "DECLARE StartDate		DATETIME; " +
                                    "DECLARE EndDate		DATETIME; " +
                                    "DECLARE StartOfWeek	INT; " +
                                    "DECLARE scanDate		DATETIME; " +
                                    "DECLARE ScanGuid		char(32); " +
                                    "DECLARE OffsetWeek		int; " +
                                    "DECLARE NewScanID		int; " +
                                    "DECLARE weeklyScanIDExisting int; " +
                                    "DECLARE ResID			int; " +
                                    "DECLARE Start_Time		datetime; " +
                                    "DECLARE End_Time		datetime; " +
                                    "DECLARE MechCount		int; " +
                                    "DECLARE MatchID		int; " +
                                    "DECLARE WeekScanID	INT; " +
                                    "DECLARE MonthOffset	INT; " +
                                    "DECLARE MonthlyScanID	INT; " +
                                    "DECLARE TheDate DATETIME; " +
                                    "DECLARE DATEFIRST INT; " +
                                    "DECLARE weeklyScanID INT; " +
                                    "DECLARE ResVal INT; " +
                                    "DECLARE LicenceCount INT; " +
                                    "DECLARE ErrorScript VarCHAR(512); " +
                                    "DECLARE done INT DEFAULT 0; " +
                                    "DECLARE Site_Cur CURSOR FOR " +
                                        "SELECT distinct ns.SiteID FROM NS_Scans ns where ns.`StartTime` >= Start_Time and ns.`EndTime` <= End_Time;" +
                                    "DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1; " +
                                "START TRANSACTION; " +
                                    "set done=0; " +
                                    "set TheDate = now();" +
                                    "SELECT subtime(subdate(TheDate, interval day(TheDate)-1 day), time(TheDate)) into StartDate ; " +
                                    "set OffsetWeek =0; " +
                                    "while (OffsetWeek  < NumberOFMonths +1) do " +
                                        "SELECT subdate( StartDate,  interval OffsetWeek month) into Start_Time;" +
                                        "SELECT subdate( subtime( adddate( subdate(Start_Time,interval day(Start_Time)-1 day) ,interval 1 month) , time(Start_Time) ) ,interval 1 second) into End_Time; " +
                                        "select Start_Time, End_Time, OffsetWeek; " +
                                        "OPEN Site_Cur;" +
                                            "FETCH Site_Cur INTO Site_ID;" +
                                            "while (done =0) do " +
                                                "select Site_ID,Start_Time,End_Time;" +
                                                "IF Site_ID is not null then " +
                                                    "SELECT `ns`.`ScannerID` into Scanner_ID FROM `NS_Scans` `ns` where `ns`.`SiteID` = Site_ID limit 1;" +
                                                    "set weeklyScanID = null;" +
                                                    "SELECT (SELECT ns.ID FROM NS_Scans ns WHERE ns.StartTime = Start_Time AND ns.EndTime = End_Time AND ns.ScanTypeEnumID = 2 AND ns.SiteID = Site_ID limit 1) into weeklyScanID; " +
                                                    "if (weeklyScanID is null) then " +
                                                        "INSERT INTO NS_Scans (ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime,StartTime, EndTime, Outcome, ScanTypeEnumID) " +
                                                        "VALUES (Scanner_ID,Site_ID, 0, 1, Start_Time,Start_Time, End_Time, 'Completed', 2); " +
                                                        "SET weeklyScanID = LAST_INSERT_ID(); " +
                                                        "select weeklyScanID as week,Start_Time, End_Time ,OffsetWeek, Scanner_ID, Site_ID; " +
                                                            "insert into NS_ScanMembers (ScanID,Target,TargetTypeID) " +
                                                                    "values (weeklyScanID,'Combined',9); " +
                                                            "Insert INTO NS_Results (ScanID, MachineID, WMIPropertyID,ResultInstanceID, ResultValueID) " +
                                                             "select distinct weeklyScanID,  r.MachineID, r.WMIPropertyID, r.ResultInstanceID, r.ResultValueID from NS_Results r where r.ScanID in " +
                                                                    //Merge the results mechanisms tables
                                                                    "(SELECT ID FROM NS_Scans " +
                                                                        "where StartTime >= Start_Time and EndTime <= End_Time and SiteID = Site_ID); " +
                                                            "INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error) " +
                                                            "   select r.MachineID, weeklyScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error " +
                                                            " from NS_MachineScans r where r.ScanID in (Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= Start_Time and StartTime < End_Time) group by r.MachineID; " +
                                                            "END IF; " +
                                                "END IF; " +
                                                "FETCH Site_Cur INTO Site_ID;" +
                                            "END while;" +
                                        "CLOSE Site_Cur;" +
                                        "SET done =0; " +
                                        "set OffsetWeek = OffsetWeek +1; " +
                                    "END WHILE; " +
                                "COMMIT; " +
                                "END";

                            // StartDate is the 1st of the current month at 00:00. Each pass moves
                            // back OffsetWeek months. End_Time is the start of the month after
                            // Start_Time less one second, so a pass that starts at 00:00 on the
                            // 1st ends at 23:59:59 on that month's last day. As in UpgradeV2_cr,
                            // the site cursor is reopened for each month after the bounds are set.
                            // An existing type 2 scan with the same bounds and site makes that
                            // site's month skip.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            // UpgradeV4_cr is created last of the four, but it is the first of
                            // them to be called.
                            command.CommandText = "DROP PROCEDURE IF EXISTS `UpgradeV4_cr`";
                            command.ExecuteNonQuery();

                            // UpgradeV4_cr removes all scans that started before the cut-off.
                            // Child rows are deleted first and NS_Scans last, so no row is ever
                            // left pointing at a deleted scan. Everything runs in one transaction.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE `UpgradeV4_cr`(			" + //Number of months to keep
                                    "NumberOFMonths  int" +
                                    ") BEGIN " +
                                    "DECLARE TheDate DATETIME; " +
                                    "DECLARE Start_Time DATETIME; " +
                                    "START TRANSACTION; " +
                                        " " +
                                        " IF NumberOFMonths = -1 then set Start_Time = now(); " +
                                        "ELSE SELECT subdate(subtime(subdate(now(), interval day(now())-1 day), time(now())), interval NumberOFMonths month) into Start_Time; END IF; " +
                                        " DELETE FROM NS_ScanMembers WHERE NS_ScanMembers.ScanID in (SELECT ID FROM NS_Scans where `StartTime` < Start_Time); " +
                                        "   DELETE FROM NS_MachineScans WHERE NS_MachineScans.ScanID in (SELECT ID FROM NS_Scans where `StartTime` < Start_Time); " +
                                        "   DELETE FROM NS_Results WHERE NS_Results.ScanID in (SELECT ID FROM NS_Scans where `StartTime` < Start_Time); " +
                                        "   DELETE FROM NS_Scans WHERE `StartTime` < Start_Time; " +
                                        " COMMIT; " +
                                    "END ";

                            // Start_Time is the 1st of the current month at 00:00, moved back
                            // NumberOFMonths months, and scans that started earlier are removed.
                            // With 0, only scans from the current month stay; with 3, the current
                            // month and the three before it stay. With -1, every scan that started
                            // before the call is removed.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            #endregion
                        }
                        else
                        {
                            #region < 5.06 - SQL Server

                            // On SQL Server only UpgradeV4_cr is created at this point.
                            // UpgradeV_cr, UpgradeV2_cr and UpgradeV3_cr are created after the
                            // table rebuilds, in the region for new stored procedures. OBJECT_ID
                            // with type 'P' makes the DROP run only when a procedure of that name
                            // exists.
                            command.CommandText = "IF OBJECT_ID('UpgradeV4_cr','P') IS NOT NULL DROP PROCEDURE UpgradeV4_cr";
                            command.ExecuteNonQuery();

                            // This is the SQL Server form of the same cut-off. The IDs to remove
                            // are collected once in #Scans, so each child delete and the final
                            // NS_Scans delete act on the same set. Any error rolls the transaction
                            // back and raises the error again to the caller.
                            string sqlStoredProcedure =
                                "CREATE PROCEDURE [dbo].[UpgradeV4_cr](	" + //Number of months to keep
                                    "	@NumberOFMonths int " +
                                    ") AS DECLARE @Start_Time DATETIME, @ErrSeverity	INT, " +
                                    "		@ErrMsg			NVARCHAR(4000); SET NOCOUNT ON;  BEGIN TRY 	BEGIN TRANSACTION;" + " IF @NumberOFMonths = -1 begin set @Start_Time = getdate();  end" +
                                    " ELSE BEGIN SELECT @Start_Time = DATEADD(month,-@NumberOFMonths,CAST(CAST(YEAR(getdate()) AS VARCHAR(4)) + '/' + CAST(MONTH(getdate()) AS VARCHAR(2)) + '/01' AS DATETIME)) END" +
                                        "   CREATE TABLE #Scans (  	ID INT );INSERT INTO #Scans SELECT ID FROM NS_Scans WHERE StartTime < @Start_Time; " +
                                        " DELETE FROM NS_ScanMembers WHERE NS_ScanMembers.ScanID IN (SELECT ID FROM #Scans);  " +
                                        "DELETE FROM NS_MachineScans WHERE NS_MachineScans.ScanID IN (SELECT ID FROM #Scans);  " +
                                        "DELETE FROM NS_Results WHERE NS_Results.ScanID IN (SELECT ID FROM #Scans);  " +
                                        "DELETE FROM NS_Scans WHERE ID IN (SELECT ID FROM #Scans);  " +
                                    "DROP TABLE #Scans; COMMIT; 	END TRY " +
                                    "BEGIN CATCH " +
                                        "IF @@TRANCOUNT > 0 ROLLBACK " +
                                        "SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();         RAISERROR(@ErrMsg, @ErrSeverity, 1);" +
                                    "END CATCH ";

                            // The cut-off is built from YEAR and MONTH of getdate() as text of the
                            // form year/month/01, cast to DATETIME and moved back @NumberOFMonths
                            // months with DATEADD. With 2, scans that started before the 1st of
                            // the month two months back are removed, so the current month and the
                            // two before it remain. #Scans is a local temporary table, so it
                            // belongs to this session only.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            #endregion
                        }

                        #endregion

                        UpdateStatus("Removing Keys", 5);

                        // Both queries return the owning table name first and the constraint name
                        // second. The loop below reads them by position, so that column order has
                        // to stay as it is.
                        if ( isMySql )
                        {
                            // For MySQL, this lists every foreign key that references one of the
                            // core tables. It excludes the referencing NS_Machines key, because
                            // NS_Machines appears only as a referenced table here.
                            command.CommandText =
                                "select distinct TABLE_NAME, CONSTRAINT_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_SCHEMA = SCHEMA() and REFERENCED_TABLE_NAME IN ('NS_Scans','NS_Results','NS_ResultInstances','NS_ResultValues','NS_WMIProperties', 'NS_Machines') ORDER BY TABLE_NAME";
                        }
                        else if ( isSqlServer )
                        {
                            // For SQL Server, this lists keys that either reference the core
                            // tables or sit on them. The schema column lets the DROP name the
                            // owning table exactly.
                            command.CommandText =
                                "SELECT distinct s.TABLE_NAME, j.CONSTRAINT_NAME, j.CONSTRAINT_SCHEMA FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS j JOIN INFORMATION_SCHEMA.CONSTRAINT_TABLE_USAGE s ON s.CONSTRAINT_NAME=j.CONSTRAINT_NAME JOIN INFORMATION_SCHEMA.CONSTRAINT_TABLE_USAGE l ON l.CONSTRAINT_NAME=j.UNIQUE_CONSTRAINT_NAME WHERE l.TABLE_NAME IN ('NS_Scans','NS_Results','NS_ResultInstances','NS_ResultValues','NS_WMIProperties', 'NS_Machines') OR s.TABLE_NAME IN ('NS_Scans','NS_Results','NS_ResultInstances','NS_ResultValues','NS_WMIProperties') ORDER BY s.TABLE_NAME";
                        }
                        // This collects one ALTER TABLE per table. The rows arrive sorted by table
                        // name, so all constraints of one table come in a row and each table is
                        // added to the Hashtable once. Unsorted input would make Add throw on a
                        // repeated table.
                        Hashtable deletes = new Hashtable();

                        // The reader has to be finished before any ALTER runs, because the
                        // connection cannot execute another command while a reader on it is open.
                        // The using block and the explicit Close make sure of that before the
                        // foreach below.
                        using ( System.Data.IDataReader reader = command.ExecuteReader() )
                        {
                            // table holds the name whose statement is being built, and delete
                            // holds that statement's text so far. Both start null, which is how
                            // the first row is told apart from a change of table.
                            string table = null;
                            string delete = null;

                            while ( reader.Read() )
                            {
                                string newTable = reader.GetString(0);
                                string constraintName = reader.GetString(1);
                                // The schema prefix is used only for SQL Server, because only that
                                // query returns a third column.
                                string constraintSchema = "";
                                if ( isSqlServer )
                                    constraintSchema = reader.GetString(2) + ".";

                                // A change of table name closes the statement built for the
                                // previous table and starts a new one for the current table.
                                if ( table != newTable )
                                {
                                    //avoid the 1st table, there needs to be an initial table
                                    if ( delete != null )
                                    {
                                        //remove the last comma
                                        delete = delete.Remove(delete.Length - 2, 2);
                                        // Remove(Length − 2, 2) drops the trailing ", ". For
                                        // example, after two MySQL keys the text 'ALTER TABLE
                                        // NS_Results DROP FOREIGN KEY `a`, DROP FOREIGN KEY `b`, '
                                        // is stored as '… DROP FOREIGN KEY `b`'.
                                        deletes.Add(table, delete);
                                    }

                                    table = newTable;
                                    if ( isMySql )
                                    {
                                        // For MySQL the statement starts as 'ALTER TABLE <table>
                                        // ', and each key appends its own DROP FOREIGN KEY clause.
                                        delete = "ALTER TABLE " + table + " ";
                                    }
                                    else if ( isSqlServer )
                                    {
                                        // For SQL Server the schema prefix comes from the row that
                                        // starts the table. Each key then appends ' CONSTRAINT
                                        // <name>, ', which gives, for example, 'ALTER TABLE
                                        // dbo.NS_Results DROP CONSTRAINT a,  CONSTRAINT b' after
                                        // the trim.
                                        delete = "ALTER TABLE " + constraintSchema + table + " DROP";
                                    }
                                }

                                if ( isMySql )
                                {
                                    // MySQL needs a separate DROP FOREIGN KEY clause for each key.
                                    // SQL Server lists the constraint names after a single DROP.
                                    delete += "DROP FOREIGN KEY `" + constraintName + "`, ";
                                }
                                else if ( isSqlServer )
                                {
                                    delete += " CONSTRAINT " + constraintName + ", ";
                                }
                            }

                            // The last table never reaches a name change inside the loop, so its
                            // statement is stored here. If the query returned no rows, delete
                            // stays null and nothing is stored.
                            if ( delete != null )
                            {
                                //remove the last comma
                                delete = delete.Remove(delete.Length - 2, 2);
                                deletes.Add(table, delete);
                            }
                            reader.Close();
                        }

                        // Every foreign key on or towards the core tables is gone before the
                        // column type changes and table rebuilds that follow. Those changes would
                        // be refused while the keys exist.
                        foreach ( string table in deletes.Keys )
                        {
                            UpdateStatus("Removing keys from " + table, 5);
                            // Hashtable enumeration does not follow the sorted order of the query,
                            // so the tables are altered in no fixed order. Each statement removes
                            // only its own table's keys, so the order does not change the result.
                            command.CommandText = deletes[table].ToString();
                            command.ExecuteNonQuery();
                        }

                    #region Table Changes
                        // The MySQL branch changes the tables in place with ALTER TABLE and adds
                        // the keys in the same statements. The SQL Server branch below rebuilds
                        // most tables by copying them instead.
                        if ( isMySql )
                        {
                            #region < 5.06 - MySql
                            UpdateStatus( "Deleting Old Data - This could take a while ", 0 );
                            // Retention runs before the schema changes so that fewer rows are
                            // rewritten. With -1 the cut-off is the current moment.
                            command.CommandText = "call UpgradeV4_cr(" + this._MonthsToKeep + ")";
                            // If the call throws, the upgrade stops here, after the keys were
                            // dropped and before any column or table change.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Performing data clean up ", 5 );

                            // This orphan cleanup runs before the keys below are added. A row that
                            // points at a missing scan or machine would make the ADD CONSTRAINT
                            // fail.
                            command.CommandText = "DELETE FROM NS_Machines where ID not in (Select MachineID from NS_Results)";
                            command.ExecuteNonQuery();

                            // A scan without results is deleted even when it still has member rows
                            // or machine-scan rows. The ScanID-based deletes just below then clear
                            // those child rows.
                            command.CommandText = "DELETE FROM NS_Scans where ID not in (Select ScanID from NS_Results)";
                            command.ExecuteNonQuery();

                            // This removes results that point at a scan ID missing from NS_Scans,
                            // including any that were orphaned before the upgrade began.
                            command.CommandText = "DELETE FROM NS_Results where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_ScanMembers where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_MachineScans where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            // These MachineID deletes come after the NS_Machines prune above, so
                            // they also remove rows that belonged to machines dropped there for
                            // having no results.
                            command.CommandText = "DELETE FROM NS_MachineScans where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_Results where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            // FS_FileAudit, FS_Results, NS_FreeText, NS_AssignedLicenses,
                            // NS_SoftwareUsage and NS_InstalledSoftware are cleaned here because
                            // each gets a MachineID key to NS_Machines further down. An orphaned
                            // row would make that ADD CONSTRAINT fail.
                            command.CommandText = "DELETE FROM FS_FileAudit where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM FS_Results where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_FreeText where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_AssignedLicenses where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_SoftwareUsage where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_InstalledSoftware where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding NS_Machines - NS_Scans ", 5 );
                            // The type changes to INTEGER UNSIGNED on both sides of each relation.
                            // A MySQL foreign key needs the referencing column and the referenced
                            // column to have the same type and signedness.
                            command.CommandText =
                                "ALTER TABLE NS_Machines MODIFY COLUMN `ID` INTEGER UNSIGNED";
                            // Only the type changes here. NS_Machines.ID is not made
                            // AUTO_INCREMENT, unlike the IDs of NS_Scans, NS_ResultInstances,
                            // NS_ResultValues and NS_Results below.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_Scans ", 10 );
                            // An ID of 0 is moved to MAX(ID)+1, and every row that refers to it is
                            // updated to match. Under MySQL's default mode, changing a column to
                            // AUTO_INCREMENT replaces a 0 with a newly generated value, which
                            // would cut those links. For example, with a maximum ID of 41, the row
                            // with ID 0 becomes 42.
                            command.CommandText = "SELECT COUNT(*) FROM NS_Scans WHERE `ID`= 0";
                            // The renumbering batch runs only when a row with ID 0 exists.
                            // Otherwise the table goes straight to the AUTO_INCREMENT change.
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                // This runs as one batch, so the MySQL user variable @NewID stays
                                // set for the UPDATE statements that follow it in the same batch.
                                command.CommandText = "SELECT MAX(ID)+1 INTO @NewID " +
                                                      "FROM `NS_Scans`;" +
                                                      "UPDATE `NS_Scans` SET `ID` = @NewID WHERE ID=0;" +
                                                      "UPDATE `NS_MachineScans` SET ScanID = @NewID WHERE ScanID=0;" +
                                                      "UPDATE `NS_ScanMembers` SET ScanID = @NewID WHERE ScanID=0;" +
                                                      "UPDATE `NS_Results` SET ScanID = @NewID WHERE ScanID=0;";

                                // When the table holds only the ID 0 row, MAX(ID) is 0 and @NewID
                                // becomes 1.
                                command.ExecuteNonQuery();
                            }

                            // sql collects optional ADD clauses, each ending in ', ', so that they
                            // can sit in front of the MODIFY clause in a single ALTER TABLE.
                            string sql = "";
                            command.CommandText =
                                "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_Scans' AND COLUMN_NAME='ScanTypeEnumID'";
                            // The ScanTypeEnumID column clause is added only when the column is
                            // missing, so running this step again does not fail. Existing rows get
                            // 0, which the procedures in this file treat as a single scan. Weekly
                            // scans use 1 and monthly scans use 2.
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                // ADD SO WEEKLY AND MONTHLY SCANS CAN BE CATEGORIZED
                                sql += "ADD COLUMN `ScanTypeEnumID` smallint(6) default '0', ";
                            }

                            // With the column missing, the statement reads 'ALTER TABLE `NS_Scans`
                            // ADD COLUMN `ScanTypeEnumID` smallint(6) default '0', MODIFY COLUMN
                            // `ID` …'. With the column present, sql is empty and only the MODIFY
                            // runs.
                            command.CommandText =
                                "ALTER TABLE `NS_Scans` " + sql + "MODIFY COLUMN `ID` INTEGER UNSIGNED NOT NULL DEFAULT NULL AUTO_INCREMENT";

                            command.ExecuteNonQuery();

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_WMIProperties' AND COLUMN_NAME='IsRequired'";
                            // IsRequired is added only when INFORMATION_SCHEMA shows it missing,
                            // so a rerun skips it. NOT NULL with DEFAULT 'N' fills every existing
                            // property row with 'N' as the column is added.
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                command.CommandText = "ALTER TABLE NS_WMIProperties ADD COLUMN IsRequired CHAR(1) NOT NULL DEFAULT 'N'";
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_WMIProperties' AND COLUMN_NAME='IsVolatile'";

                            // IsVolatile follows the same check-then-add pattern with the same 'N'
                            // default. Both flags therefore start as 'N' before the updates below
                            // set the listed IDs to 'Y'.
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                command.CommandText = "ALTER TABLE NS_WMIProperties ADD COLUMN IsVolatile CHAR(1) NOT NULL DEFAULT 'N'";
                                command.ExecuteNonQuery();
                            }

                            // These ID lists are fixed values. They are the same in the MySQL
                            // branch and the SQL Server branch.
                            command.CommandText = "UPDATE NS_WMIProperties SET IsVolatile = 'Y' WHERE ID IN (113, 160, 277, 278, 279, 282, 283, 313, 314, 315, 592, 526, 599);";
                            command.ExecuteNonQuery();

                            // IDs 113 and 526 appear in both lists, so those two properties end up
                            // both volatile and required. The updates only ever set 'Y';
                            // properties outside the lists keep whatever value they already had.
                            command.CommandText = "UPDATE NS_WMIProperties SET IsRequired = 'Y' WHERE ID IN (14, 18, 86, 112, 113, 193, 208, 209, 260, 265, 514, 526);";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_MachineScans ", 20 );
                            // sql is cleared so that the NS_Scans clause is not carried into the
                            // NS_MachineScans ALTER.
                            sql = "";

                            command.CommandText =
                                "SELECT count(*) FROM information_schema.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_MachineScans' AND COLUMN_NAME='StatusEnumID'";
                            // Each of the three checks can add one ADD COLUMN clause. Any mix of
                            // the columns may be missing, and the ALTER below works with none,
                            // some or all of them present.
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                sql += "ADD COLUMN   `StatusEnumID` smallint(6) default NULL, ";
                            }
                            command.CommandText =
                                "SELECT count(*) FROM information_schema.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_MachineScans' AND COLUMN_NAME='SubStatusEnumID'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                sql += "ADD COLUMN   `SubStatusEnumID` smallint(6) default NULL, ";
                            }

                            command.CommandText =
                                "SELECT count(*) FROM information_schema.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_MachineScans' AND COLUMN_NAME='Error'";
                            if ( Convert.ToInt32( command.ExecuteScalar()  ) < 1 )
                            {
                                sql += "ADD COLUMN   `Error` varchar(255) default NULL, ";
                            }
                            // The missing columns are added in the same ALTER as the type changes
                            // and keys, so the table is rebuilt once instead of once per change.
                            command.CommandText =
                                "ALTER TABLE `NS_MachineScans` " + sql + "MODIFY COLUMN `ScanID` INTEGER UNSIGNED, MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_MachineScanScan` FOREIGN KEY `fk_MachineScanScan`(ScanID) REFERENCES NS_Scans(ID) ON DELETE SET NULL ON UPDATE SET NULL, " +
                                "ADD CONSTRAINT `fk_MachineScanMachine` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";

                            // fk_MachineScanScan uses ON DELETE SET NULL, so deleting a scan keeps
                            // its NS_MachineScans rows with ScanID set to NULL. The MODIFY leaves
                            // ScanID nullable, which that rule needs. fk_MachineScanMachine can be
                            // created only because NS_Machines.ID was made INTEGER UNSIGNED above.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ScanMembers ", 30 );
                            command.CommandText =
                                "ALTER TABLE `NS_ScanMembers` MODIFY COLUMN `ScanID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_ScanMemberScan` FOREIGN KEY `fk_ScanMemberScan`(ScanID) REFERENCES NS_Scans(ID) ON DELETE SET NULL ON UPDATE SET NULL";
                            // NS_ScanMembers gets the same SET NULL rule on ScanID. The MODIFY
                            // again leaves ScanID nullable, so deleting a scan keeps its member
                            // rows with a NULL ScanID.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ResultInstances ", 40 );
                            command.CommandText = "SELECT COUNT(*) FROM NS_ResultInstances WHERE `ID`= 0";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                // The referencing ResultInstanceID is moved along with the row, so
                                // each result still points at the same instance after the
                                // renumbering.
                                command.CommandText = "SELECT MAX(ID)+1 INTO @NewID FROM `NS_ResultInstances`;UPDATE `NS_ResultInstances` SET `ID` = @NewID WHERE ID=0;" +      //Update the results table with the new Instance
                                                        "UPDATE `NS_Results` SET ResultInstanceID = @NewID WHERE ResultInstanceID=0";

                                command.ExecuteNonQuery();
                            }

                            command.CommandText =
                                "ALTER TABLE `NS_ResultInstances` MODIFY COLUMN `ID` INTEGER UNSIGNED NOT NULL DEFAULT NULL AUTO_INCREMENT";
                            // The AUTO_INCREMENT change comes only after the ID 0 row and the
                            // NS_Results references to it have moved. This is the same order used
                            // for NS_Scans.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ResultValues ", 50 );
                            command.CommandText = "SELECT COUNT(*) FROM NS_ResultValues WHERE `ID`= 0";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "SELECT MAX(ID)+1 INTO @NewID FROM `NS_ResultValues`;UPDATE `NS_ResultValues` SET `ID` = @NewID WHERE ID=0;" +
                                                      "UPDATE `NS_Results` SET ResultValueID = @NewID WHERE ResultValueID=0";

                                // ResultValueID in NS_Results follows its value row to @NewID, so
                                // every result still shows the same text after the renumbering.
                                // The AUTO_INCREMENT change after it can then no longer replace a
                                // 0.
                                command.ExecuteNonQuery();
                            }

                            command.CommandText =
                                "ALTER TABLE `NS_ResultValues` MODIFY COLUMN `ID` INTEGER UNSIGNED NOT NULL DEFAULT NULL AUTO_INCREMENT";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_WMIProperties ", 60 );
                            command.CommandText =
                                "ALTER TABLE `NS_WMIProperties` MODIFY COLUMN `ID` INTEGER UNSIGNED NOT NULL";

                            // NS_WMIProperties.ID becomes INTEGER UNSIGNED NOT NULL but not
                            // AUTO_INCREMENT, so the table never generates property IDs and the
                            // fixed ID lists used above keep their meaning. The unsigned type is
                            // what the NS_TemplateMembers and NS_Results keys added below need.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_TemplateMembers ", 70 );
                            command.CommandText =
                                "ALTER TABLE `NS_TemplateMembers` MODIFY COLUMN `WMIPropertyID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_TmplMemberProperty` FOREIGN KEY `fk_TmplMemberProperty`(WMIPropertyID) REFERENCES NS_WMIProperties(ID) ON DELETE SET NULL ON UPDATE SET NULL";
                            // WMIPropertyID is left nullable here, which the ON DELETE SET NULL
                            // rule of fk_TmplMemberProperty needs.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_Results - This could take a while ", 80 );
                            command.CommandText = "SELECT COUNT(*) FROM NS_Results WHERE `ID`= 0";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                // A row with ID 0 is moved to MAX(ID)+1 before ID becomes
                                // AUTO_INCREMENT, as for the other tables. Only NS_Results itself
                                // is updated, because none of the tables changed in this block
                                // stores an NS_Results ID.
                                command.CommandText = "SELECT MAX(ID)+1 INTO @NewID FROM `NS_Results`;UPDATE `NS_Results` SET `ID` = @NewID WHERE ID=0";
                                command.ExecuteNonQuery();
                            }

                            // The key on ScanID is added only after NS_Scans has become
                            // AUTO_INCREMENT INTEGER UNSIGNED, so both sides have the same type.
                            command.CommandText =
                                "ALTER TABLE `NS_Results` MODIFY COLUMN `ID` INTEGER UNSIGNED NOT NULL DEFAULT NULL AUTO_INCREMENT, " +
                                "MODIFY COLUMN `ScanID` INTEGER UNSIGNED NOT NULL, " +
                                "MODIFY COLUMN `WMIPropertyID` INTEGER UNSIGNED NOT NULL, " +
                                "MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "MODIFY COLUMN `ResultInstanceID` INTEGER UNSIGNED NOT NULL, " +
                                "MODIFY COLUMN `ResultValueID` INTEGER UNSIGNED NOT NULL, " +
                                "ADD CONSTRAINT `fk_ResultsValueID` FOREIGN KEY `fk_ResultsValueID`(ResultValueID) REFERENCES NS_ResultValues(ID) ON DELETE NO ACTION ON UPDATE NO ACTION, " +
                                "ADD CONSTRAINT `fk_ResultsInstanceID` FOREIGN KEY `fk_ResultsInstanceID`(ResultInstanceID) REFERENCES NS_ResultInstances(ID) ON DELETE NO ACTION ON UPDATE NO ACTION, " +
                                "ADD CONSTRAINT `fk_ResultsScan` FOREIGN KEY `fk_ResultsScan`(ScanID) REFERENCES NS_Scans(ID) ON DELETE NO ACTION ON UPDATE NO ACTION, " +
                                "ADD CONSTRAINT `fk_ResultsProperty` FOREIGN KEY `fk_ResultsProperty`(WMIPropertyID) REFERENCES NS_WMIProperties(ID) ON DELETE NO ACTION ON UPDATE NO ACTION, " +
                                "ADD CONSTRAINT `fk_ResultsMachine` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";

                            // The type changes and all five keys go into one ALTER, so the large
                            // NS_Results table is copied once rather than once per change. This is
                            // the step the status text warns may take a while. By this point every
                            // referenced ID has been made INTEGER UNSIGNED, so each key matches
                            // its parent's type.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables  - This could take a while ", 85 );
                            // Each remaining MachineID column is retyped to INTEGER UNSIGNED and
                            // given its key in one ALTER per table. The orphan deletes earlier
                            // leave no row pointing at a missing machine, so the keys can be
                            // created.
                            command.CommandText =
                                "ALTER TABLE FS_FileAudit MODIFY COLUMN `MachineID` INTEGER UNSIGNED, ADD CONSTRAINT `fk_fs_fileaudit_MachineID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION ON UPDATE NO ACTION";
                            command.ExecuteNonQuery();

                            command.CommandText =
                                "ALTER TABLE FS_Results MODIFY COLUMN `MachineID` INTEGER UNSIGNED, ADD CONSTRAINT `fk_fs_results_MachineID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION ON UPDATE NO ACTION";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_AssignedLicenses - This could take a while ", 90 );
                            command.CommandText =
                                "ALTER TABLE NS_AssignedLicenses MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_LicenseMachine` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";
                            command.ExecuteNonQuery();

                            command.CommandText =
                                "ALTER TABLE NS_FreeText MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_freetxt_mID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_InstalledSoftware - This could take a while ", 95 );
                            command.CommandText =
                                "ALTER TABLE NS_InstalledSoftware MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_InstalledMachine` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";
                            command.ExecuteNonQuery();

                            command.CommandText =
                                "ALTER TABLE NS_SoftwareUsage MODIFY COLUMN `MachineID` INTEGER UNSIGNED, " +
                                "ADD CONSTRAINT `fk_ns_softusage_machineid` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`) ON DELETE NO ACTION";
                            command.ExecuteNonQuery();

                            // Weekly and monthly rollups are built only when a retention limit is
                            // set. With -1 they are skipped.
                            if (this._MonthsToKeep > -1)
                            {
                                UpdateStatus("Upgrading Data - NS_MachineScans - This could take a while ", 10);
                                // The order matters. Statuses are reset and failures marked first.
                                // The weekly and monthly combined scans created next then copy
                                // those statuses into their NS_MachineScans rows.
                                command.CommandText = "call UpgradeV_cr(" + this._MonthsToKeep + ")";
                                command.ExecuteNonQuery();

                                UpdateStatus("Upgrading Data - Adding Weekly Scans - This could take a while ", 20);
                                // For example, with _MonthsToKeep 6 and _DayWeek 2 the text is
                                // 'call UpgradeV2_cr(6, 2)'. Both values are concatenated into the
                                // text as they are.
                                command.CommandText = "call UpgradeV2_cr(" + this._MonthsToKeep + ", " + this._DayWeek + ")";
                                command.ExecuteNonQuery();

                                UpdateStatus("Upgrading Data - Adding Monthly Scans - This could take a while ", 50);
                                // UpgradeV3_cr contains bare SELECT statements inside its loop,
                                // and these return result sets to the client. ExecuteNonQuery
                                // reads past and discards them, so only the inserts take effect.
                                command.CommandText = "call UpgradeV3_cr(" + this._MonthsToKeep + ")";
                                command.ExecuteNonQuery();
                            }

                            #endregion
                        }
                        else if ( isSqlServer )
                        {
                            #region < 5.06 - SQL Server

                            command.CommandTimeout = 0;
                            // CHECKPOINT lets SQL Server reuse log space before the long run of
                            // deletes and copies that follows.
                            command.CommandText = "CHECKPOINT;";
                            command.ExecuteNonQuery();

                            //Create Procedure to loop through and change the schema name for the App if the Setup left it as solvoDorScan
                            command.CommandText = "IF OBJECT_ID('CorrectSchemas','P') IS NOT NULL DROP PROCEDURE CorrectSchemas";
                            // CorrectSchemas is dropped if present and then created again, so the
                            // definition below is always the one that runs.
                            command.ExecuteNonQuery();

                            // CorrectSchemas moves every base table outside dbo to dbo. It always
                            // prefixes the name with the solvoDorScan schema, whatever schema the
                            // catalogue reported for the table.
                            command.CommandText = " CREATE PROCEDURE [dbo].[CorrectSchemas] AS " +
                                                  "DECLARE @TableName varchar(255) " +
                                                  "DECLARE TableCursor CURSOR FOR " +
                                                  "SELECT table_name FROM information_schema.tables where TABLE_SCHEMA !='dbo' and  table_type = 'base table' ; " +
                                                  "OPEN TableCursor FETCH NEXT FROM TableCursor INTO @TableName " +
                                                  "WHILE @@FETCH_STATUS = 0 " +
                                                  "	BEGIN " +
                                                  "	set @TableName = 	'[solvoDorScan].' + @TableName;	" +
                                                  "	exec sp_changeobjectowner @TableName, 'dbo'	" +
                                                  "FETCH NEXT FROM TableCursor INTO @TableName " +
                                                  "END " +
                                                  "CLOSE TableCursor " +
                                                  "DEALLOCATE TableCursor ";

                            command.ExecuteNonQuery();

                            command.CommandText = "exec CorrectSchemas";
                            // The schema move runs before the schema map below is read, so the map
                            // records where each table is after any move to dbo.
                            command.ExecuteNonQuery();

                            //Get references to the fileschema table contraints
                            command.CommandText = "select distinct TABLE_NAME,  CONSTRAINT_SCHEMA from  INFORMATION_SCHEMA.CONSTRAINT_TABLE_USAGE";

                            // This maps each table name to the schema that owns it. Hashtable.Add
                            // throws if the same table name appears under two schemas. A lookup
                            // for a table that is not listed returns null, which concatenates as
                            // an empty string and leaves the table name unqualified, for example
                            // ".FS_Results".
                            Hashtable tableSchemaRef = new Hashtable();

                            // CONSTRAINT_TABLE_USAGE lists only tables that take part in a
                            // constraint, so a table with no constraint never gets an entry in the
                            // map.
                            using (System.Data.IDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string newTable = reader.GetString(0);
                                    tableSchemaRef.Add(newTable, reader.GetString(1));
                                }
                                reader.Close();
                            }

                            // These are the non-unique indexes on NS_Results. They are dropped
                            // before the data deletes and the table rebuild, so the large DELETEs
                            // do not have to maintain them. The rebuild then creates the final
                            // index set.
                            command.CommandText =
                                "SELECT distinct a.[name] as index_name FROM sys.indexes a INNER JOIN sys.index_columns b " +
                                "ON a.object_id = b.object_id AND a.index_id = b.index_id INNER JOIN sys.columns c ON b.object_id = c.object_id and b.column_id = c.column_id " +
                                "WHERE a.object_id = OBJECT_ID(N'NS_Results') and is_unique=0";

                            // Keyed by index name. The join to index_columns yields one row per
                            // indexed column, and DISTINCT folds those rows back to one per index,
                            // so Add never sees a name twice.
                            Hashtable dropIndex = new Hashtable();

                            using ( System.Data.IDataReader reader = command.ExecuteReader() )
                            {
                                while ( reader.Read() )
                                {
                                    string newIndex = reader.GetString( 0 );
                                    dropIndex.Add( newIndex, "DROP INDEX " + newIndex + " ON dbo.NS_Results" );
                                }

                                reader.Close();
                            }

                            // Each value is the full DROP INDEX text built above, for example
                            // 'DROP INDEX IX_NS_Results ON dbo.NS_Results'.
                            foreach ( string index in dropIndex.Keys )
                            {
                                command.CommandText = dropIndex[index].ToString();
                                command.ExecuteNonQuery();
                            }

                            // From here the SQL Server branch follows the MySQL order: delete old
                            // data, clean orphans, then change the tables. The difference is that
                            // most tables are rebuilt by copying rather than altered in place.
                            UpdateStatus( "Deleteing Old Data - This could take a while ", 0 );
                            // For example 'exec UpgradeV4_cr 3'. The procedure rolls back and
                            // raises any error it catches, so a failure throws out of
                            // ExecuteNonQuery and ends the upgrade with none of its deletes kept.
                            command.CommandText = "exec UpgradeV4_cr " + this._MonthsToKeep;
                            command.ExecuteNonQuery();

                            UpdateStatus( "Deleteing invalid Data - This could take a while ", 5 );
                            // These triggers are dropped before the orphan cleanup, so the trigger
                            // logic does not fire during the large deletes below.
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE  name='trig_HistoryMachineID';";

                            // Each trigger is looked up by name in sys.triggers before its DROP,
                            // so a trigger that is not there is skipped instead of raising an
                            // error.
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_HistoryMachineID;";
                                command.ExecuteNonQuery();
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE  name='trig_AlertMachineID';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_AlertMachineID;";
                                command.ExecuteNonQuery();
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE  name='trig_ResultsMachine';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_ResultsMachine;";
                                command.ExecuteNonQuery();
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE  name='trig_MachineScanScan';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_MachineScanScan;";
                                command.ExecuteNonQuery();
                            }

                            // The orphan deletes must run before the tables are rebuilt and their
                            // foreign keys are added. Any row that points at a missing machine or
                            // scan would make that constraint fail. Children are cleared first,
                            // then the parents that nothing refers to.
                            command.CommandText = "DELETE FROM NS_MachineScans where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_Results where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            // NS_Machines is pruned after its two child deletes. Only machines
                            // that no longer have any result row are removed.
                            command.CommandText = "DELETE FROM NS_Machines where ID not in (Select MachineID from NS_Results)";
                            command.ExecuteNonQuery();

                            // Scans with no results go first, and the next delete also removes
                            // scans with no NS_MachineScans row. A scan therefore needs both to
                            // survive.
                            command.CommandText = "DELETE FROM NS_Scans where ID not in (Select ScanID from NS_Results)";
                            command.ExecuteNonQuery();

                            // Besides removing scans with no results, this also removes scans that
                            // have no NS_MachineScans row.
                            command.CommandText = "DELETE FROM NS_Scans where ID not in (Select ScanID from NS_MachineScans)";
                            command.ExecuteNonQuery();

                            // Once scans are pruned, the rows in NS_Results, NS_ScanMembers and
                            // NS_MachineScans that point at a removed scan are deleted in turn.
                            command.CommandText = "DELETE FROM NS_Results where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_ScanMembers where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_MachineScans where ScanID not in (Select ID from NS_Scans)";
                            command.ExecuteNonQuery();

                            // These file scan and usage tables may live outside dbo, so their
                            // schema comes from the map read above.
                            command.CommandText = "DELETE FROM " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            // With FS_Results mapped to dbo, the statement reads 'DELETE FROM
                            // dbo.FS_Results where MachineID not in (Select ID from NS_Machines)'.
                            command.CommandText = "DELETE FROM " + tableSchemaRef["FS_Results"] + ".FS_Results where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            // NS_AssignedLicenses and NS_InstalledSoftware are named without a
                            // schema, so SQL Server resolves them through the login's default
                            // schema and then dbo.
                            command.CommandText = "DELETE FROM NS_AssignedLicenses where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DELETE FROM NS_InstalledSoftware where MachineID not in (Select ID from NS_Machines)";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_Scans", 10 );
                            // BEGIN TRANSACTION is sent as a command of its own. Every later
                            // command runs on the same connection, so the transaction stays open
                            // across them until the COMMIT below, without an ADO.NET transaction
                            // object.
                            command.CommandText = "BEGIN TRANSACTION";
                            command.ExecuteNonQuery();
                            // The table is rebuilt rather than altered so that ID becomes an int
                            // IDENTITY. The sequence is: create a temporary table, copy the rows,
                            // drop the old table, then rename the temporary one. The whole
                            // sequence runs inside one explicit transaction, so a failure part way
                            // through leaves the old table in place.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_Scans	( 	ID int NOT NULL IDENTITY (1, 1),	ScannerID char(32) NOT NULL,	TemplateID bigint NOT NULL,	RecurrenceTypeID bigint NOT NULL,	ScheduledTime datetime NOT NULL,	StartTime datetime NULL,	EndTime datetime NULL,	Outcome varchar(255) NULL,	SiteID bigint NOT NULL,	ScanTypeEnumID smallint NULL default 0	) ";
                            command.ExecuteNonQuery();

                            // IDENTITY_INSERT keeps the existing IDs instead of letting the new
                            // identity column renumber them. Every table that stores a ScanID
                            // depends on those numbers staying the same.
                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_Scans ON";
                            command.ExecuteNonQuery();

                            // The IF EXISTS guard skips the copy when the table is empty. TABLOCKX
                            // with HOLDLOCK keeps an exclusive lock on the source until the
                            // transaction ends, so no rows can be added between this copy and the
                            // DROP.
                            command.CommandText =
                                "IF EXISTS(SELECT * FROM dbo.NS_Scans) INSERT INTO dbo.Tmp_NS_Scans (ID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, SiteID) SELECT CONVERT(int, ID), ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, SiteID FROM NS_Scans WITH (HOLDLOCK TABLOCKX)";
                            // ScanTypeEnumID is not in the column list, so every copied scan gets
                            // the column default of 0.
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_Scans OFF";
                            // Once IDENTITY_INSERT is off, new rows take their IDs from the
                            // identity again, and the identity continues above the highest copied
                            // ID.
                            command.ExecuteNonQuery();

                            // The DROP succeeds only because the foreign keys that pointed at
                            // NS_Scans were removed earlier in the "Removing Keys" step.
                            command.CommandText = "DROP TABLE dbo.NS_Scans";
                            command.ExecuteNonQuery();

                            // sp_rename gives the new table the old name but does not rename its
                            // constraints. That is why the primary key is added after the rename,
                            // under its final name.
                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_Scans', N'NS_Scans', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_Scans ADD CONSTRAINT	PK_NS_Scans PRIMARY KEY CLUSTERED (ID) ";
                            // PK_NS_Scans is clustered on ID, so the rebuilt table is stored in
                            // scan ID order. The foreign keys from NS_Results and NS_MachineScans
                            // added later reference this key.
                            command.ExecuteNonQuery();

                            command.CommandText = "COMMIT";
                            // This COMMIT makes the NS_Scans swap permanent. NS_Results is rebuilt
                            // in a transaction of its own, so a failure there leaves the new
                            // NS_Scans in place.
                            command.ExecuteNonQuery();
                            UpdateStatus( "Rebuilding tables - NS_Results - This could take a while", 20 );

                            command.CommandText = "BEGIN TRANSACTION";
                            command.ExecuteNonQuery();

                            // ID here is an identity that keeps its old values through
                            // IDENTITY_INSERT. ScanID is converted to int so that it matches the
                            // new int NS_Scans.ID and can take the foreign key added later.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_Results ( 	ID int NOT NULL IDENTITY (1, 1),	ScanID int NOT NULL,	MachineID int NOT NULL,	WMIPropertyID int NOT NULL,	ResultInstanceID int NOT NULL,	ResultValueID int NOT NULL) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_Results ON";
                            command.ExecuteNonQuery();

                            // If an ID or ScanID value is too large for int, CONVERT raises an
                            // error and ExecuteNonQuery throws. The run then stops before the
                            // DROP, with the transaction begun above never committed.
                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_Results) INSERT INTO dbo.Tmp_NS_Results (ID, ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID)	SELECT CONVERT(int, ID), CONVERT(int, ScanID), MachineID, WMIPropertyID, ResultInstanceID, ResultValueID FROM NS_Results WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_Results OFF";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_Results";
                            // The old NS_Results can be dropped because the key step removed every
                            // foreign key that pointed at it.
                            command.ExecuteNonQuery();
                            
                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_Results', N'NS_Results', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            // The primary key is NONCLUSTERED so that the clustered index created
                            // next can order the rows by MachineID and then ScanID.
                            command.CommandText = @"ALTER TABLE dbo.NS_Results ADD CONSTRAINT pk_NS_Results PRIMARY KEY NONCLUSTERED (  ID) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY];";
                            command.ExecuteNonQuery();

                            // The clustered index is created inside the same transaction as the
                            // rebuild. The later existence check for this index name therefore
                            // finds it and does not add a second one.
                            command.CommandText = @"CREATE CLUSTERED INDEX [ix_NS_Results_MachineID_ScanID] ON [dbo].[NS_Results] (
	[MachineID] ASC,
	[ScanID] ASC)WITH (PAD_INDEX  = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF) ON [PRIMARY]";
                            command.ExecuteNonQuery();

                            command.CommandText = "COMMIT";
                            // The NS_Results rebuild commits here. The later rebuilds of
                            // NS_ResultInstances, NS_ResultValues and the other tables send no
                            // BEGIN TRANSACTION, so each of their statements commits as it runs.
                            command.ExecuteNonQuery();

                            command.CommandText = "SELECT count(1)  FROM sys.columns c WHERE c.object_id = OBJECT_ID(N'dbo.NS_WMIProperties') and [name] = 'IsRequired'";

                            // The column checks look in sys.columns for dbo.NS_WMIProperties, so
                            // each ADD runs only when its column is missing and a rerun skips it.
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) < 1 )
                            {
                                command.CommandText = "ALTER TABLE NS_WMIProperties ADD IsRequired CHAR(1) NOT NULL DEFAULT 'N'";
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT count(1)  FROM sys.columns c WHERE c.object_id = OBJECT_ID(N'dbo.NS_WMIProperties') and [name] = 'IsVolatile' ";

                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) < 1 )
                            {
                                command.CommandText = "ALTER TABLE NS_WMIProperties ADD IsVolatile CHAR(1) NOT NULL DEFAULT 'N'";
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "UPDATE NS_WMIProperties SET IsVolatile = 'Y' WHERE ID IN (113, 160, 277, 278, 279, 282, 283, 313, 314, 315, 592, 526, 599);";
                            command.ExecuteNonQuery();

                            command.CommandText = "UPDATE NS_WMIProperties SET IsRequired = 'Y' WHERE ID IN (14, 18, 86, 112, 113, 193, 208, 209, 260, 265, 514, 526);";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ResultInstances", 30 );

                            // NS_ResultInstances is rebuilt with an int IDENTITY ID. Its old
                            // values are kept through IDENTITY_INSERT, so
                            // NS_Results.ResultInstanceID still points at the same instance text.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_ResultInstances	(	ID int NOT NULL IDENTITY (1, 1),	Instance varchar(512) NULL	) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_ResultInstances ON";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_ResultInstances) INSERT INTO dbo.Tmp_NS_ResultInstances (ID, Instance)	SELECT CONVERT(int, ID), Instance FROM NS_ResultInstances WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_ResultInstances OFF";
                            command.ExecuteNonQuery();

                            // Dropping NS_ResultInstances works because the keys from NS_Results
                            // to it were removed in the key step. The new keys are added only
                            // after all the rebuilds.
                            command.CommandText = "DROP TABLE dbo.NS_ResultInstances";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_ResultInstances', N'NS_ResultInstances', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_ResultInstances ADD CONSTRAINT	PK__NS_ResultInstanc__46E78A0C PRIMARY KEY CLUSTERED (	ID	) ";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ResultValues", 40 );

                            // NS_ResultValues goes through the same create, copy, drop, rename and
                            // key sequence. It keeps its IDs, so NS_Results.ResultValueID still
                            // matches.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_ResultValues	(	ID int NOT NULL IDENTITY (1, 1),	ResultValue varchar(512) NULL	) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_ResultValues ON";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_ResultValues) INSERT INTO dbo.Tmp_NS_ResultValues (ID, ResultValue)	SELECT CONVERT(int, ID), ResultValue FROM NS_ResultValues WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT dbo.Tmp_NS_ResultValues OFF";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_ResultValues";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_ResultValues', N'NS_ResultValues', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_ResultValues ADD CONSTRAINT	PK__NS_ResultValues__44FF419A PRIMARY KEY CLUSTERED 	(	ID	) ";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_WMIProperties", 50 );

                            // The primary key name on NS_WMIProperties is read from the catalogue
                            // rather than assumed, because the ID column cannot be altered while
                            // that key exists. If no primary key exists, ExecuteScalar returns
                            // null and ToString throws, which stops the upgrade.
                            command.CommandText = "SELECT constraint_name FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE constraint_catalog = DB_NAME() AND table_name = 'NS_WMIProperties' and constraint_type='PRIMARY KEY';";
                            string constraint = command.ExecuteScalar().ToString();

                            // The name read above is concatenated into the DROP. For a key called
                            // PK_X the text is 'ALTER TABLE NS_WMIProperties DROP CONSTRAINT
                            // PK_X'.
                            command.CommandText = "ALTER TABLE NS_WMIProperties DROP CONSTRAINT	" + constraint;

                            command.ExecuteNonQuery();

                            // The column is altered in place rather than rebuilt, so the property
                            // IDs keep their values. This matters because the IsVolatile and
                            // IsRequired updates and all result rows refer to them by number.
                            command.CommandText = "ALTER TABLE NS_WMIProperties ALTER COLUMN ID INTEGER NOT NULL";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE NS_WMIProperties ADD CONSTRAINT	PK_NS_WMIProperties PRIMARY KEY CLUSTERED (ID) ";
                            // The key is added again after the type change so that ID is unique
                            // once more. The foreign keys from NS_Results and NS_TemplateMembers
                            // added later need this primary key to point at.
                            command.ExecuteNonQuery();


                            UpdateStatus( "Rebuilding tables with MachineID", 55 );
                            // Tmp_NS_Machines narrows ID to int. Every MachineID column gets that
                            // type in the rebuilds that follow, so their keys can point at this
                            // ID.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_Machines( ID int NOT NULL,Target varchar(100) NOT NULL,	TargetTypeID bigint NOT NULL,LastSeen datetime NULL,Username varchar(50) NULL,CPU varchar(20) NULL,RAM varchar(20) NULL,OS varchar(100) NULL,ServicePack varchar(100) NULL,SerialNumber varchar(100) NULL,IPAddress varchar(60) NULL,Monitor char(1) NULL,	SiteID bigint NOT NULL) ";
                            command.ExecuteNonQuery();

                            // NS_Machines keeps its ID values but gets no IDENTITY column here.
                            // New machine IDs must therefore come from whatever code inserts them,
                            // not from the table.
                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_Machines) INSERT INTO dbo.Tmp_NS_Machines (ID, Target, TargetTypeID, LastSeen, Username, CPU, RAM, OS, ServicePack, SerialNumber, IPAddress, Monitor, SiteID)	SELECT CONVERT(int, ID), Target, TargetTypeID, LastSeen, Username, CPU, RAM, OS, ServicePack, SerialNumber, IPAddress, Monitor, SiteID FROM dbo.NS_Machines WITH (HOLDLOCK TABLOCKX)";
                            // CONVERT(int, ID) keeps every machine's ID value. A value outside the
                            // int range makes the copy fail before the old table is dropped.
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_Machines";
                            // Dropping NS_Machines works only because the key step also removed
                            // the foreign keys in other tables that pointed at NS_Machines.
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_Machines', N'NS_Machines', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_Machines ADD CONSTRAINT PK__NS_Machines__398D8EEE PRIMARY KEY CLUSTERED  (ID)";
                            command.ExecuteNonQuery();

                            // There is a unique index on Target, so the index on Target created
                            // next repeats the same key. It adds a second, non-unique index on
                            // that column.
                            command.CommandText = "CREATE UNIQUE NONCLUSTERED INDEX idx_NS_MachineTargets ON dbo.NS_Machines (Target) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Machines ON dbo.NS_Machines (Target) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Machines_1 ON dbo.NS_Machines (Username) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Machines_2 ON dbo.NS_Machines (TargetTypeID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Machines_3 ON dbo.NS_Machines (LastSeen) ";
                            command.ExecuteNonQuery();

                            // fk_MachineType is checked against the copied rows, so every
                            // TargetTypeID must already exist in IQ_TargetTypes or this ALTER
                            // fails.
                            command.CommandText = "ALTER TABLE dbo.NS_Machines ADD CONSTRAINT fk_MachineType FOREIGN KEY (TargetTypeID) REFERENCES dbo.IQ_TargetTypes (ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();


                            // Only MachineID and ScanID are copied across. StatusEnumID,
                            // SubStatusEnumID and Error start as NULL and are filled in again by
                            // UpgradeV_cr further down.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_MachineScans (MachineID int NOT NULL,ScanID int NOT NULL,[StatusEnumID] [smallint] NULL, [SubStatusEnumID] [smallint] NULL,	[Error] [varchar](255))  ";
                            command.ExecuteNonQuery();

                            // The copy does not use IDENTITY_INSERT because NS_MachineScans has no
                            // identity column.
                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_MachineScans) INSERT INTO dbo.Tmp_NS_MachineScans (MachineID, ScanID) SELECT CONVERT(int, MachineID), ScanID FROM dbo.NS_MachineScans WITH (HOLDLOCK TABLOCKX)";
                            // MachineID is converted to int explicitly. ScanID is inserted as it
                            // is and converted implicitly by the int column.
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_MachineScans";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_MachineScans', N'NS_MachineScans', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_MachineScans ON dbo.NS_MachineScans(MachineID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_MachineScans_1 ON dbo.NS_MachineScans(ScanID)";
                            command.ExecuteNonQuery();

                            // The key to NS_Scans is not added here. It is added later, after the
                            // NS_Results keys, as fk_MachineScanScan.
                            command.CommandText = "ALTER TABLE dbo.NS_MachineScans ADD CONSTRAINT fk_MachineScanMachine FOREIGN KEY (MachineID) REFERENCES dbo.NS_Machines(ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // NS_AssignedLicenses is rebuilt so that MachineID becomes int, the
                            // same type as the new NS_Machines.ID, which its foreign key requires.
                            // SoftwareID stays bigint.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_AssignedLicenses(SoftwareID bigint NOT NULL,MachineID int NOT NULL)  ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_AssignedLicenses) INSERT INTO dbo.Tmp_NS_AssignedLicenses (SoftwareID, MachineID)	SELECT SoftwareID, CONVERT(int, MachineID) FROM dbo.NS_AssignedLicenses WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_AssignedLicenses";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_AssignedLicenses', N'NS_AssignedLicenses', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_AssignedLicenses ADD CONSTRAINT fk_LicenseSoftware FOREIGN KEY(SoftwareID) REFERENCES dbo.NS_Software(ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION 	";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_AssignedLicenses ADD CONSTRAINT	fk_LicenseMachine FOREIGN KEY	(MachineID) REFERENCES dbo.NS_Machines	(ID) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // NS_InstalledSoftware gets the same treatment: MachineID is narrowed
                            // to int, then the indexes and both keys are added back.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_InstalledSoftware (SoftwareID bigint NOT NULL,MachineID int NOT NULL)  ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_InstalledSoftware) INSERT INTO dbo.Tmp_NS_InstalledSoftware (SoftwareID, MachineID) SELECT SoftwareID, CONVERT(int, MachineID) FROM dbo.NS_InstalledSoftware WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_InstalledSoftware";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_InstalledSoftware', N'NS_InstalledSoftware', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_InstalledSoftware ON dbo.NS_InstalledSoftware (SoftwareID)";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_InstalledSoftware_1 ON dbo.NS_InstalledSoftware(MachineID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_InstalledSoftware ADD CONSTRAINT fk_InstalledSoftware FOREIGN KEY(SoftwareID) REFERENCES dbo.NS_Software(ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_InstalledSoftware ADD CONSTRAINT fk_InstalledMachine FOREIGN KEY (MachineID) REFERENCES dbo.NS_Machines(ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // The temporary table is created in the same schema as FS_FileAudit,
                            // so the rename below changes only the name and the table stays in
                            // that schema.
                            command.CommandText = "CREATE TABLE " + tableSchemaRef["FS_FileAudit"] + ".Tmp_FS_FileAudit(MachineID int NOT NULL,PathID bigint NOT NULL,FileNameID bigint NOT NULL,Operation varchar(255) NULL,OperationDate datetime NULL,OperationUser varchar(255) NULL) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit) INSERT INTO " + tableSchemaRef["FS_FileAudit"] + ".Tmp_FS_FileAudit (MachineID, PathID, FileNameID, Operation, OperationDate, OperationUser)	SELECT CONVERT(int, MachineID), PathID, FileNameID, Operation, OperationDate, OperationUser FROM " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            // The DROP and the rename both use the mapped schema, so the temporary
                            // table replaces the original in the same schema.
                            command.CommandText = "DROP TABLE " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit";
                            command.ExecuteNonQuery();

                            // sp_rename takes the old name with its schema but the new name
                            // without one, because the new name cannot carry a schema. For dbo the
                            // call is sp_rename N'dbo.Tmp_FS_FileAudit', N'FS_FileAudit',
                            // 'OBJECT'.
                            command.CommandText = "EXECUTE sp_rename N'" + tableSchemaRef["FS_FileAudit"] + ".Tmp_FS_FileAudit', N'FS_FileAudit', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_fs_fileaudit_file ON " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit(MachineID,PathID,FileNameID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit ADD CONSTRAINT	fk_fs_fileaudit_MachineID FOREIGN KEY	(MachineID) REFERENCES dbo.NS_Machines(ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // FS_ResultPaths and FS_ResultFileNames are also looked up in the
                            // schema map, so these keys point at those tables wherever they live.
                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit ADD CONSTRAINT fk_fs_fileaudit_PathID FOREIGN KEY(PathID) REFERENCES " + tableSchemaRef["FS_ResultPaths"] + ".FS_ResultPaths(ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_FileAudit"] + ".FS_FileAudit ADD CONSTRAINT fk_fs_fileaudit_FileNameID FOREIGN KEY(FileNameID) REFERENCES " + tableSchemaRef["FS_ResultFileNames"] + ".FS_ResultFileNames(ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // This table keeps its bigint identity, and its ID values are copied
                            // across under IDENTITY_INSERT. Only MachineID narrows to int, so that
                            // it matches NS_Machines.ID.
                            command.CommandText = "CREATE TABLE " + tableSchemaRef["FS_Results"] + ".Tmp_FS_Results(ID bigint NOT NULL IDENTITY (1, 1),ScanID bigint NOT NULL,MachineID int NOT NULL,PathID bigint NOT NULL,FileNameID bigint NULL,CreationDate datetime NULL,ModifiedDate datetime NULL,FileSize bigint NULL,TextInsideID bigint NULL,Error varchar(1) NOT NULL)  ";
                            command.ExecuteNonQuery();

                            // SQL Server lets only one table per session have IDENTITY_INSERT ON.
                            // Each rebuild therefore switches it OFF before the next table is
                            // created.
                            command.CommandText = "SET IDENTITY_INSERT " + tableSchemaRef["FS_Results"] + ".Tmp_FS_Results ON";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM " + tableSchemaRef["FS_Results"] + ".FS_Results) INSERT INTO " + tableSchemaRef["FS_Results"] + ".Tmp_FS_Results (ID, ScanID, MachineID, PathID, FileNameID, CreationDate, ModifiedDate, FileSize, TextInsideID, Error)	SELECT ID, ScanID, CONVERT(int, MachineID), PathID, FileNameID, CreationDate, ModifiedDate, FileSize, TextInsideID, Error FROM " + tableSchemaRef["FS_Results"] + ".FS_Results WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "SET IDENTITY_INSERT " + tableSchemaRef["FS_Results"] + ".Tmp_FS_Results OFF";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'" + tableSchemaRef["FS_Results"] + ".Tmp_FS_Results', N'FS_Results', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT pk_FS_Results PRIMARY KEY CLUSTERED (ID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_fs_results_ScanID ON " + tableSchemaRef["FS_Results"] + ".FS_Results (ScanID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_fs_results_MachineID ON " + tableSchemaRef["FS_Results"] + ".FS_Results (MachineID) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                            command.ExecuteNonQuery();

                            // A new CHECK constraint is tested against the existing rows, so any
                            // Error value other than 'N' or 'Y' already in the table makes this
                            // ALTER fail.
                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT	ck_FS_Results_Error CHECK (([Error] = 'N' or [Error] = 'Y'))";
                            command.ExecuteNonQuery();

                            // fk_fs_results_ScanID points at FS_Scans, not NS_Scans. That is why
                            // FS_Results.ScanID keeps its bigint type and was copied without
                            // conversion.
                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT	fk_fs_results_ScanID FOREIGN KEY	(	ScanID	) REFERENCES " + tableSchemaRef["FS_Scans"] + ".FS_Scans	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT fk_fs_results_MachineID FOREIGN KEY	(MachineID) REFERENCES dbo.NS_Machines (ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT	fk_fs_results_PathID FOREIGN KEY	(	PathID	) REFERENCES " + tableSchemaRef["FS_ResultPaths"] + ".FS_ResultPaths	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // FileNameID is nullable, and SQL Server does not check a foreign key
                            // for rows where the column is NULL. Rows with no file name therefore
                            // still copy and pass this constraint.
                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT	fk_fs_results_FileNameID FOREIGN KEY	(	FileNameID	) REFERENCES " + tableSchemaRef["FS_ResultFileNames"] + ".FS_ResultFileNames	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["FS_Results"] + ".FS_Results ADD CONSTRAINT	fk_fs_results_TextInsideID FOREIGN KEY	(	TextInsideID	) REFERENCES " + tableSchemaRef["FS_ResultTextInside"] + ".FS_ResultTextInside	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            // NS_SoftwareUsage is rebuilt in its mapped schema with MachineID
                            // narrowed to int. SoftwareID and SoftwareUsage keep bigint.
                            command.CommandText = "CREATE TABLE " + tableSchemaRef["NS_SoftwareUsage"] + ".Tmp_NS_SoftwareUsage ( SoftwareID bigint NOT NULL, MachineID int NOT NULL, SoftwareUsage bigint NOT NULL)  ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage) INSERT INTO " + tableSchemaRef["NS_SoftwareUsage"] + ".Tmp_NS_SoftwareUsage (SoftwareID, MachineID, SoftwareUsage)	SELECT SoftwareID, CONVERT(int, MachineID), SoftwareUsage FROM " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'" + tableSchemaRef["NS_SoftwareUsage"] + ".Tmp_NS_SoftwareUsage', N'NS_SoftwareUsage', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            // The unique index allows one row per pair of MachineID and
                            // SoftwareID. Duplicate pairs among the copied rows make this CREATE
                            // fail.
                            command.CommandText = "CREATE UNIQUE NONCLUSTERED INDEX idx_NS_SoftwareUsage ON " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage (MachineID,SoftwareID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_SoftwareUsage ON " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage	(SoftwareID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_SoftwareUsage_1 ON " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage (MachineID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage ADD CONSTRAINT fk_ns_softusage_softwareid FOREIGN KEY (SoftwareID) REFERENCES dbo.NS_Software(ID) ON UPDATE  NO ACTION  ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["NS_SoftwareUsage"] + ".NS_SoftwareUsage ADD CONSTRAINT	fk_ns_softusage_machineid FOREIGN KEY (MachineID) REFERENCES dbo.NS_Machines (ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION 	";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE TABLE " + tableSchemaRef["NS_FreeText"] + ".Tmp_NS_FreeText	(MachineID int NOT NULL, PCFreeText varchar(250) NOT NULL) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText)	INSERT INTO " + tableSchemaRef["NS_FreeText"] + ".Tmp_NS_FreeText (MachineID, PCFreeText)	SELECT CONVERT(int, MachineID), PCFreeText FROM " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'" + tableSchemaRef["NS_FreeText"] + ".Tmp_NS_FreeText', N'NS_FreeText', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            // The primary key on MachineID allows one free-text row per machine. A
                            // machine with two rows in the copied data makes this ALTER fail.
                            command.CommandText = "ALTER TABLE " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText ADD CONSTRAINT pk_NS_FreeText PRIMARY KEY CLUSTERED (	MachineID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE " + tableSchemaRef["NS_FreeText"] + ".NS_FreeText ADD CONSTRAINT fk_freetxt_mID FOREIGN KEY	(MachineID) REFERENCES dbo.NS_Machines	(ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION 	";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - Add Constraints", 60 );

                            // These NS_Scans indexes are created only now, so the large copy above
                            // ran without having to maintain them.
                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_NS_ScansScanner ON dbo.NS_Scans	(ScannerID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_NS_ScansScheduled ON dbo.NS_Scans	(ScheduledTime) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX idx_NS_ScansEndTime ON dbo.NS_Scans	(EndTime)";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Scans ON dbo.NS_Scans	(	Outcome	) ";
                            command.ExecuteNonQuery();

                            // Three keys are added in one ALTER. IQ_Sites is looked up in the
                            // schema map, while NS_Templates and NS_RecurrenceTypes are resolved
                            // through the default schema. A scan whose TemplateID,
                            // RecurrenceTypeID or SiteID has no parent row makes the whole ALTER
                            // fail. The rollup procedures later insert scans with TemplateID 0 and
                            // RecurrenceTypeID 1, so those parent rows must exist for those
                            // inserts to succeed.
                            command.CommandText = "ALTER TABLE dbo.NS_Scans ADD CONSTRAINT	fk_ScanTemplate FOREIGN KEY ( TemplateID) REFERENCES NS_Templates (ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION,	CONSTRAINT fk_ScanRecurrence FOREIGN KEY (RecurrenceTypeID) REFERENCES NS_RecurrenceTypes (ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION, 	CONSTRAINT fk_ScanSiteID FOREIGN KEY (SiteID) REFERENCES " + tableSchemaRef["IQ_Sites"] + ".IQ_Sites (ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION 	";
                            command.ExecuteNonQuery();

                            // The non-unique indexes dropped before the data deletes are replaced
                            // here by IX_NS_Results on ScanID and IX_NS_Results_1 on MachineID.
                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Results ON dbo.NS_Results	(ScanID	) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_Results_1 ON NS_Results	(MachineID	) ";
                            command.ExecuteNonQuery();

                            // The property, instance and value keys are added only now, after all
                            // three parent tables have been rebuilt with int IDs that match the
                            // NS_Results columns.
                            command.CommandText = "ALTER TABLE dbo.NS_Results ADD CONSTRAINT	fk_ResultsProperty FOREIGN KEY	(	WMIPropertyID	) REFERENCES NS_WMIProperties	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_Results ADD CONSTRAINT	fk_ResultsInstanceID FOREIGN KEY	(	ResultInstanceID	) REFERENCES NS_ResultInstances	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            command.CommandText = "ALTER TABLE dbo.NS_Results ADD CONSTRAINT	fk_ResultsValueID FOREIGN KEY	(	ResultValueID	) REFERENCES NS_ResultValues	(	ID	) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION 	";
                            command.ExecuteNonQuery();

                            // The unique indexes on the value and instance texts go on after the
                            // copies. Two rows with the same text in either table make the CREATE
                            // fail.
                            command.CommandText = "CREATE UNIQUE NONCLUSTERED INDEX idx_NS_ResultValue ON dbo.NS_ResultValues	(	ResultValue	) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE UNIQUE NONCLUSTERED INDEX idx_NS_ResultInstance ON dbo.NS_ResultInstances	(	Instance	)  ";
                            command.ExecuteNonQuery();
                            
                            // WITH CHECK makes SQL Server test every existing row, so any
                            // NS_Results row still pointing at a missing machine stops the upgrade
                            // here.
                            command.CommandText = "ALTER TABLE [dbo].[NS_Results]  WITH CHECK ADD  CONSTRAINT [fk_ResultsMachine] FOREIGN KEY([MachineID]) REFERENCES [dbo].[NS_Machines] ([ID])";
							command.ExecuteNonQuery(); 

                            // fk_ResultsScan is checked the same way. After the orphan deletes,
                            // every remaining ScanID should have a matching NS_Scans row.
                            command.CommandText = "ALTER TABLE [dbo].[NS_Results]  WITH CHECK ADD  CONSTRAINT [fk_ResultsScan] FOREIGN KEY([ScanID]) REFERENCES [dbo].[NS_Scans] ([ID])";
							command.ExecuteNonQuery(); 

                            // This guard adds the MachineID/ScanID index only when no non-unique
                            // index with this name exists. When the clustered index above was
                            // created, the guard finds it and skips.
                            command.CommandText =
                                "SELECT count(1) FROM sys.indexes a INNER JOIN sys.index_columns b ON a.object_id = b.object_id AND a.index_id = b.index_id INNER JOIN sys.columns c ON b.object_id = c.object_id and b.column_id = c.column_id " +
                                "WHERE a.object_id = OBJECT_ID(N'dbo.NS_Results') and is_unique=0 and a.[name] ='ix_NS_Results_MachineID_ScanID'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) < 1 )
                            {
                                command.CommandText = "CREATE NONCLUSTERED INDEX [ix_NS_Results_MachineID_ScanID] ON [dbo].[NS_Results] (	[MachineID] ASC, [ScanID] ASC)";
                                command.ExecuteNonQuery();
                            }

                            UpdateStatus( "Rebuilding tables - NS_MachineScans", 60 );
                            // This key can be added only because the orphan cleanup removed every
                            // NS_MachineScans row whose ScanID has no matching NS_Scans row.
                            command.CommandText = "ALTER TABLE NS_MachineScans ADD CONSTRAINT fk_MachineScanScan FOREIGN KEY(ScanID) REFERENCES NS_Scans(ID)";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_ScanMembers", 70 );
                            // NS_ScanMembers is rebuilt with ScanID narrowed to int, which matches
                            // the new NS_Scans.ID.
                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_ScanMembers( ScanID int NOT NULL, Target varchar(100) NOT NULL, TargetTypeID bigint NOT NULL)  ";
                            command.ExecuteNonQuery();

                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_ScanMembers) INSERT INTO dbo.Tmp_NS_ScanMembers (ScanID, Target, TargetTypeID) SELECT CONVERT(int, ScanID), Target, TargetTypeID FROM dbo.NS_ScanMembers WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_ScanMembers";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_ScanMembers', N'NS_ScanMembers', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_ScanMembers ON dbo.NS_ScanMembers(ScanID) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_ScanMembers_1 ON dbo.NS_ScanMembers (Target) ";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE NONCLUSTERED INDEX IX_NS_ScanMembers_2 ON dbo.NS_ScanMembers (TargetTypeID) ";
                            command.ExecuteNonQuery();

                            // Every TargetTypeID among the copied members must exist in
                            // IQ_TargetTypes for this key to be added. The rollup procedures later
                            // insert members with TargetTypeID 9, so that ID must also exist there
                            // for their inserts to succeed.
                            command.CommandText = "ALTER TABLE dbo.NS_ScanMembers ADD CONSTRAINT fk_ScanMemberType FOREIGN KEY (TargetTypeID) REFERENCES dbo.IQ_TargetTypes	(ID) ON UPDATE  NO ACTION 	 ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            UpdateStatus( "Rebuilding tables - NS_TemplateMembers", 90 );
                            // The template foreign key has to be dropped before NS_TemplateMembers
                            // can be dropped and rebuilt. It is added again after the rename.
                            command.CommandText = "ALTER TABLE dbo.NS_TemplateMembers DROP CONSTRAINT fk_TmplMemberTemplate";
                            command.ExecuteNonQuery();

                            command.CommandText = "CREATE TABLE dbo.Tmp_NS_TemplateMembers(	TemplateID bigint NOT NULL,	WMIPropertyID int NOT NULL	)  ON [PRIMARY]";
                            command.ExecuteNonQuery();

                            // WMIPropertyID is converted to int, the type NS_WMIProperties.ID now
                            // has.
                            command.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_TemplateMembers) INSERT INTO dbo.Tmp_NS_TemplateMembers (TemplateID, WMIPropertyID)	SELECT TemplateID, CONVERT(int, WMIPropertyID) FROM dbo.NS_TemplateMembers WITH (HOLDLOCK TABLOCKX)";
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP TABLE dbo.NS_TemplateMembers";
                            command.ExecuteNonQuery();

                            command.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_TemplateMembers', N'NS_TemplateMembers', 'OBJECT' ";
                            command.ExecuteNonQuery();

                            // The template key is added back under its earlier name once the
                            // renamed table is in place.
                            command.CommandText = "ALTER TABLE dbo.NS_TemplateMembers ADD CONSTRAINT	fk_TmplMemberTemplate FOREIGN KEY (TemplateID) REFERENCES dbo.NS_Templates(ID) ON UPDATE  NO ACTION ON DELETE  NO ACTION ";
                            command.ExecuteNonQuery();

                            #region Create new Stored Procedures

                            //Stored Procedure deletion
                            command.CommandText = "IF OBJECT_ID('UpgradeV_cr','P') IS NOT NULL DROP PROCEDURE UpgradeV_cr";
                            // Each of the three procedures is dropped if present and then created
                            // again, using the same OBJECT_ID check with type 'P' as for
                            // UpgradeV4_cr.
                            command.ExecuteNonQuery();

                            // In the SQL Server status reset, a single joined UPDATE replaces the
                            // MySQL cursor. Rows with a property 0 result get status 1, sub-status
                            // 3 and the value text. All other rows stay at 0/0/"None".
                            string sqlStoredProcedure =
                                "CREATE PROCEDURE [dbo].[UpgradeV_cr]( @NumberOFMonths int ) AS " +
                                "DECLARE	@Machine_ID		INT, @Scan_ID			INT, 		@ResVal			INT, @WMIPropertyID		INT, 		@ResultInstanceID	INT,  @ResultValueID		INT;  DECLARE" +
                                " @resultCount	INT, @Result_cr_id	INT, 		@ErrMsg			NVARCHAR(4000), @ErrSeverity	INT, 		@ScannerID	CHAR(32), @SiteID	BIGINT, " +
                                "		@StartDate	DATETIME, @EndDate	DATETIME, 		@StartOfWeek	INT, @scanDate	DATETIME, 		@ScanGuid	char(32), @ErrorScript	VARCHAR(50), 		" +
                                "@OffsetWeek	int, @NewScanID	int, 		@weeklyScanIDExisting int, @ResID	int, 		@StartTime	datetime, 		" +
                                "@EndTime	datetime, 		@MechCount	int, @MatchID	int, 		@WeekScanID	INT, @MonthOffset	INT, 		@MonthlyScanID	INT;  SET NOCOUNT ON; " +
                                " BEGIN TRY BEGIN TRANSACTION; " +
                                "update NS_MachineScans set StatusEnumID =0, SubStatusEnumID=0, Error = 'None'; update NS_MS set [StatusEnumID] =1, [SubStatusEnumID]=3, [Error] = rv.ResultValue " +
                                "from [NS_MachineScans] NS_MS inner join NS_Results r  on " +
                                " r.ScanID = NS_MS.[ScanID] and NS_MS.[MachineID] =  r.MachineID " +
                                "inner join NS_ResultValues rv  on rv.ID =  r.ResultValueID where r.WMIPropertyID=0 " +
                                "COMMIT; END TRY " +
                                "BEGIN CATCH " +
                                "IF @@TRANCOUNT > 0 ROLLBACK " +
                                "SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 		RAISERROR(@ErrMsg, @ErrSeverity, 1); END CATCH ";


                            // The joined UPDATE changes each NS_MachineScans row that matches at
                            // least one property 0 result. Where several results match, SQL Server
                            // uses the value text of one of them. The TRY block rolls back and
                            // raises the error again, so a failure ends the upgrade with the
                            // statuses unchanged.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            //Stored Procedure deletion
                            command.CommandText = "IF OBJECT_ID('UpgradeV2_cr','P') IS NOT NULL DROP PROCEDURE UpgradeV2_cr";
                            command.ExecuteNonQuery();

                            // The SQL Server weekly rollup uses SET DATEFIRST 7, so DATEPART(dw)
                            // counts Sunday as 1. The start date moves back by (weekday −
                            // @StartOfWeek) days, and the CONVERT style 120 truncated to 10
                            // characters sets the time to 00:00. For example, on weekday 4 with
                            // @StartOfWeek 2, the start date is 2 days earlier. If @StartOfWeek is
                            // greater than the current weekday, the start date falls later in the
                            // current week.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE [dbo].[UpgradeV2_cr]( @NumberOFMonths int, @StartOfWeek	INT ) AS " + " DECLARE @MachineID		INT, @ScanID		BIGINT, " +
                                " 		@WMIPropertyID		INT, @ResultInstanceID	INT,  " +
                                " 		@ResultValueID		INT;  DECLARE @resultCount	INT, @Result_cr_id	INT, " +
                                " 		@ErrMsg			NVARCHAR(4000), @ErrSeverity	INT, " +
                                " 		@ScannerID		CHAR(32), @SiteID		BIGINT, " +
                                " 		@StartDate		DATETIME, @EndDate		DATETIME, @scanDate		DATETIME, " +
                                " 		@ScanGuid		char(32), @OffsetWeek		int, " +
                                " 		@NewScanID		int, @weeklyScanIDExisting int, " +
                                " 		@ResID			int, @StartTime		datetime, " +
                                " 		@EndTime		datetime, @MechCount		int, " +
                                " 		@MatchID		int, @WeekScanID	INT, " +
                                " 		@MonthOffset		INT, @MonthlyScanID	INT;  SET NOCOUNT ON;  DECLARE " +
                                "@weeklyScanID INT;   SET DATEFIRST 7;   SELECT @StartDate = CAST( LEFT( CONVERT( VARCHAR(18)," +
                                " DATEADD( dd, -( DATEPART( dw, GetDate() ) - @StartOfWeek), GetDate() ), 120 ), 10) + ' 00:00:00' AS DATETIME ); " +
                                "SELECT @NewScanID = s.CurrentValue FROM [NS_Sequences] s WHERE s.[Name] = 'ScanID'; 		" +
                                "SELECT @ResID = s.CurrentValue FROM [NS_Sequences] s WHERE s.[Name] = 'ResultID';" +
                                "set @OffsetWeek=0" +
                                "  BEGIN TRY BEGIN TRANSACTION; " +
                                "while (@OffsetWeek < 13) begin " +
                                "SELECT @StartTime = DATEADD( wk, -@OffsetWeek, @StartDate ); 			" +
                                "SELECT @EndTime = DATEADD( ss, 604799, @StartTime );" +
                                " DECLARE Site_Cur CURSOR FOR " +
                                "				SELECT distinct SiteID FROM [NS_Scans] where [StartTime] >= @StartTime and [EndTime] <= @EndTime OPEN Site_Cur " +
                                "				FETCH NEXT FROM Site_Cur into @SiteID WHILE @@FETCH_STATUS = 0 " +
                                "				BEGIN  " +
                                "SELECT @ScannerID = ScannerID FROM [NS_Scans] where  [StartTime] >= @StartTime and [EndTime] <= @EndTime  and [SiteID] = @SiteID " +
                                "SELECT @weeklyScanID = ( SELECT TOP 1 ID FROM [NS_Scans] WHERE  StartTime = @StartTime AND EndTime = @EndTime AND ScanTypeEnumID = 1 AND SiteID = @SiteID ); " +
                                " select @weeklyScanID as week,@NewScanID,@StartTime, @EndTime ,@OffsetWeek  if @weeklyScanID is null begin set @NewScanID = @NewScanID +1; " +
                                "						INSERT INTO [NS_Scans] ([ScannerID], [SiteID], [TemplateID], [RecurrenceTypeID], [ScheduledTime], [StartTime], [EndTime], [Outcome], [ScanTypeEnumID])  " +
                                "						VALUES (  @ScannerID,@SiteID, 0, 1, @StartTime, @StartTime, @EndTime, 'Completed', 1)  SET @weeklyScanID = SCOPE_IDENTITY()   " +
                                "insert into [NS_ScanMembers] (ScanID,Target,TargetTypeID) " +
                                "						values (@weeklyScanID,'Combined',9) " +
                                "					  Insert INTO [NS_Results] (ScanID, MachineID, WMIPropertyID,ResultInstanceID, ResultValueID) " +
                                "						select @weeklyScanID, [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID] from NS_Results where ScanID in (SELECT ID FROM [NS_Scans]  " +
                                "							where [StartTime] >= @StartTime and [EndTime] <= @EndTime and SiteID = @SiteID) group by [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID]  " +
                                "					INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error)  select MachineID, @weeklyScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error  from NS_MachineScans " +
                                "r where r.ScanID in (  Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= @StartTime and StartTime < @EndTime) order by r.StatusEnumID, r.SubStatusEnumID;  					END FETCH NEXT FROM Site_Cur into @SiteID END  CLOSE Site_Cur " +
                                "				DEALLOCATE Site_Cur  set @OffsetWeek = @OffsetWeek +1; 			 END 			update [NS_Sequences] set CurrentValue = @NewScanID WHERE [Name] = 'ScanID'; update [NS_Sequences] set CurrentValue = @ResID WHERE [Name] = 'ResultID';  COMMIT; END TRY 		BEGIN CATCH " +
                                "IF @@TRANCOUNT > 0 ROLLBACK  SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 			RAISERROR(@ErrMsg, @ErrSeverity, 1); END CATCH ";

                            // @NewScanID and @ResID are read from NS_Sequences at the start and
                            // written back at the end, inside the same transaction. @NewScanID
                            // rises by one for each weekly scan inserted, while the scan row
                            // itself takes its ID from the identity. For example, three new weekly
                            // scans add 3 to the ScanID sequence. The site cursor is declared
                            // inside the week loop and deallocated at the end of each pass, so the
                            // DECLARE can run again for the next week.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            //Stored Procedure deletion
                            command.CommandText = "IF OBJECT_ID('UpgradeV3_cr','P') IS NOT NULL DROP PROCEDURE UpgradeV3_cr";
                            command.ExecuteNonQuery();

                            // In the SQL Server monthly rollup, @EndDate is the last second of the
                            // current month: the start of the next month minus one second. Each
                            // earlier month shifts both bounds by @MonthOffset months.
                            sqlStoredProcedure = 
                                "CREATE PROCEDURE [dbo].[UpgradeV3_cr](	@NumberOFMonths int ) AS " +
                                "DECLARE	@MachineID		INT, @ScanID		BIGINT, 		@WMIPropertyID		INT, @ResultInstanceID	INT,  " +
                                " 		@ResultValueID		INT; " +
                                "DECLARE @resultCount	INT, @Result_cr_id	INT, 		@ErrMsg			NVARCHAR(4000), @ErrSeverity	INT, " +
                                " 		@ScannerID		CHAR(32), @SiteID		BIGINT, " +
                                " 		@StartDate		DATETIME, @EndDate		DATETIME, 		@StartOfWeek	INT, @scanDate		DATETIME, 		@ScanGuid		char(32), " +
                                " 		@OffsetWeek		int, @NewScanID		int, @weeklyScanIDExisting int, " +
                                " 		@ResID			int, @StartTime		datetime, " +
                                " 		@EndTime		datetime, @MechCount		int, " +
                                " 		@MatchID		int, @WeekScanID	INT, " +
                                " 		@MonthOffset		INT, @MonthlyScanID	INT;  SET NOCOUNT ON;  set @MonthOffset =0 " +
                                "	SELECT @StartDate = CAST(CAST(YEAR(getdate()) AS VARCHAR(4)) + '/' + CAST(MONTH(getdate()) AS VARCHAR(2)) + '/01' AS DATETIME); " +
                                " SELECT @EndDate = DATEADD(s,-1,DATEADD(mm, DATEDIFF(m,0,@StartDate)+1,0))  BEGIN TRY 	BEGIN TRANSACTION; while(@MonthOffset <= @NumberOFMonths) " +
                                " begin select @StartTime = dateadd(mm, -@MonthOffset,@StartDate); 			" +
                                "select @EndTime = dateadd(mm, -@MonthOffset,@EndDate);  DECLARE Site_Cur CURSOR FOR " +
                                "				SELECT distinct SiteID FROM [NS_Scans] where [StartTime] >= @StartTime and [EndTime] <= @EndTime OPEN Site_Cur " +
                                "				FETCH NEXT FROM Site_Cur into @SiteID WHILE @@FETCH_STATUS = 0 " +
                                "				BEGIN SELECT @ScannerID = ScannerID FROM [NS_Scans] where  [StartTime] >= @StartTime and [EndTime] <= @EndTime  and [SiteID] = @SiteID					  " +
                                "SELECT @MonthlyScanID = ( SELECT TOP 1 ID FROM [NS_Scans] WHERE  StartTime = @StartTime AND EndTime = @EndTime AND ScanTypeEnumID = 2 AND SiteID = @SiteID );  " +
                                "if @MonthlyScanID is null begin " +
                                "						INSERT INTO [NS_Scans] ([ScannerID], [SiteID], [TemplateID], [RecurrenceTypeID], [ScheduledTime], 						[StartTime], [EndTime], [Outcome], [ScanTypeEnumID])  " +
                                "VALUES ( @ScannerID,@SiteID, 0, 1, @StartTime, @StartTime, @EndTime, 'Completed', 2)  SET @MonthlyScanID = SCOPE_IDENTITY()   " +
                                "insert into [NS_ScanMembers] (ScanID,Target,TargetTypeID) " +
                                "						values (@MonthlyScanID,'Combined',9)  " +
                                "Insert INTO [NS_Results] (ScanID, MachineID, WMIPropertyID,ResultInstanceID, ResultValueID) 						select @MonthlyScanID, [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID] from NS_Results where ScanID in (SELECT ID FROM [NS_Scans]  " +
                                "						where [StartTime] >= @StartTime and [EndTime] <= @EndTime and SiteID = @SiteID) group by [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID]  " +
                                "						INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error) select MachineID, @MonthlyScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error  from NS_MachineScans " +
                                "r where r.ScanID in ( Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= @StartTime and StartTime < @EndTime) order by r.StatusEnumID, r.SubStatusEnumID; 					END FETCH NEXT FROM Site_Cur into @SiteID END 				CLOSE Site_Cur DEALLOCATE Site_Cur		 set @MonthOffset = @MonthOffset +1; end  " +
                                "COMMIT; 	END TRY BEGIN CATCH IF @@TRANCOUNT > 0 ROLLBACK SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 		RAISERROR(@ErrMsg, @ErrSeverity, 1); END CATCH ";

                            // The loop runs while @MonthOffset is at most @NumberOFMonths, so 2
                            // gives passes 0, 1 and 2, three months in all. Like UpgradeV2_cr, it
                            // declares and deallocates its site cursor once per pass, and leaves
                            // alone an existing type 2 scan with the same bounds and site.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            #endregion

                            // This calls the same three procedures in the same order as the MySQL
                            // branch: reset statuses, then weekly rollups, then monthly rollups.
                            if ( this._MonthsToKeep > -1 )
                            {
                                UpdateStatus( "Upgrading Data - NS_MachineScans - This could take a while ", 10 );

                                command.CommandText = "exec UpgradeV_cr " + this._MonthsToKeep;
                                // This runs after all the rebuilds. NS_MachineScans was rebuilt
                                // above with empty status columns, so it gets its statuses from
                                // this call before the rollups copy them.
                                command.ExecuteNonQuery();

                                UpdateStatus( "Upgrading Data - Adding Weekly Scans - This could take a while ", 20 );
                                // The second argument is the first day of the week. UpgradeV2_cr
                                // uses it to choose which day each 7-day window starts on.
                                command.CommandText = "exec UpgradeV2_cr " + this._MonthsToKeep + ", " + this._DayWeek;
                                command.ExecuteNonQuery();

                                UpdateStatus( "Upgrading Data - Adding Monthly Scans - This could take a while ", 50 );
                                command.CommandText = "exec UpgradeV3_cr " + this._MonthsToKeep;
                                command.ExecuteNonQuery();
                            }

                            #endregion
                        }
                    #endregion

                        // From here both databases run the CPU and RAM clean-up and the settings
                        // writes, after the branch-specific conversion.
                        if ( isMySql )
                        {
                            // The unit suffixes are removed so that CPU and RAM hold plain
                            // numbers. MySQL also rounds RAM within the same statement, because
                            // its multi-column SET applies assignments from left to right.
                            command.CommandText = "UPDATE NS_Machines SET CPU = REPLACE(CPU, 'Mhz', ''), RAM = REPLACE(RAM, 'Mb', ''), RAM = ROUND(RAM)";
							command.ExecuteNonQuery(); 
                        }
                        else if ( isSqlServer )
                        {
                            // For example, '2400Mhz' becomes '2400' and '1024Mb' becomes '1024'.
                            // Values without the suffix are left as they are.
                            command.CommandText = "UPDATE NS_Machines SET CPU = REPLACE(CPU, 'Mhz', ''), RAM = REPLACE(RAM, 'Mb', '')";
							command.ExecuteNonQuery(); 

                            // SQL Server evaluates a multi-column SET against the original row, so
                            // RAM is cast in a separate statement after the suffix has been
                            // removed.
                            command.CommandText = "UPDATE NS_Machines SET RAM = CAST(RAM AS DECIMAL)";
							// DECIMAL with no precision given has scale 0, so the stored text
							// loses any fractional part. Any RAM text that is still not numeric
							// makes the CAST fail and stops the upgrade; NULL stays NULL.
							command.ExecuteNonQuery(); 
                        }

                        // SiteID is widened to BIGINT to match the site IDs used in NS_Scans. The
                        // statement is shared between both databases and runs once below.
                        if ( isSqlServer )
                        {
                            command.CommandText = "ALTER TABLE NS_Settings ALTER COLUMN SiteID BIGINT";
                        }
                        else if ( isMySql )
                        {
                            command.CommandText = "ALTER TABLE NS_Settings MODIFY COLUMN SiteID BIGINT(20) UNSIGNED;";
                        }

						// One ExecuteNonQuery serves both branches, because whichever branch ran
						// has already set CommandText.
						command.ExecuteNonQuery(); 

                        // When exactly one WEEKSTART row exists, it is updated in place. When
                        // there are none or several, all are deleted and a single global row with
                        // a null SiteID is inserted.
                        command.CommandText = "select count(1) from NS_Settings where ParamKey='WEEKSTART'";
                        int val = Convert.ToInt32( command.ExecuteScalar() );
                        if ( val == 1 )
                        {
                            // Single quotes are doubled so that the day name cannot end the SQL
                            // literal early.
                            command.CommandText = "UPDATE NS_Settings SET ParamValue = '" + this._DayOfWeekString.Replace( "'", "''" ) + "' where ParamKey='WEEKSTART';";
							command.ExecuteNonQuery(); 
                        }
                        else
                        {
                            command.CommandText = "DELETE FROM NS_Settings where ParamKey='WEEKSTART';";
							command.ExecuteNonQuery(); 
                            command.CommandText = "INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'WEEKSTART', '" + this._DayOfWeekString.Replace( "'", "''" ) + "');";
							command.ExecuteNonQuery(); 
                        }

                        // Only an existing UPGRADESUCCESSFUL row is changed. If there is none, the
                        // UPDATE touches nothing and no row is added.
                        command.CommandText = "update NS_Settings set ParamValue='Y' where ParamKey='UPGRADESUCCESSFUL'";
						command.ExecuteNonQuery(); 
                        #region Cleanup procedures

                        // The temporary upgrade procedures are dropped only after every call to
                        // them has finished. On SQL Server these DROPs have no IF EXISTS, so each
                        // procedure must have been created earlier on this path.
                        command.CommandText = "DROP PROCEDURE UpgradeV_cr";
						// On MySQL, DROP PROCEDURE without IF EXISTS also fails when the procedure
						// is missing. Both branches created all four procedures earlier in this
						// block, with UpgradeV4_cr near the start and, on SQL Server, the other
						// three later, so all four exist when these drops run.
						command.ExecuteNonQuery(); 

                        command.CommandText = "DROP PROCEDURE UpgradeV2_cr";
						command.ExecuteNonQuery(); 

                        command.CommandText = "DROP PROCEDURE UpgradeV3_cr";
						command.ExecuteNonQuery(); 

                        command.CommandText = "DROP PROCEDURE UpgradeV4_cr";
						command.ExecuteNonQuery(); 

						#endregion
                    }
                    #endregion

                    #region < v6.02 cleanup
                    //Cleans up the upgrade gone wrong in the beginning, leaving results that were causing problems
                    if ( CurVersionMM == 6.02 && CurBuild <= 22 && CurBuild >= 10 )  // 6.02.10 was released, we need to Cleanup the mess it made.
                    {
                        // This only runs for version 6.02, builds 10 through 22.
                        if ( isMySql )
                        {
                            // This cleanup block runs for 6.02 builds 10 to 22 on either database.
                            // Builds 10 to 15 have just passed through the conversion block above
                            // as well, while builds 16 to 22 reach this block directly.
                            UpdateStatus( "Cleaning Upgrade", 55 );

                            command.CommandText = "DROP PROCEDURE IF EXISTS `RemoveDuplicateResults`";
                            command.ExecuteNonQuery();
                            // RemoveDuplicateResults finds every
                            // machine/property/instance/value/scan combination that occurs more
                            // than once. For each one it keeps the first row fetched and deletes
                            // the rest.
                            string sqlStoredProcedure =
                                "CREATE PROCEDURE `RemoveDuplicateResults`() " +
                                "BEGIN " +
                                "DECLARE  Machine INT; " +
                                    "DECLARE	WMIProperty INT; " +
                                    "DECLARE	ResultInstance INT; " +
                                    "DECLARE	ResultValue INT; " +
                                    "DECLARE	Scan INT; " +
                                    "declare TheID int; " +
                                    "Declare TheCount int; " +
                                    "DECLARE done INT DEFAULT 0; " +
                                    "DECLARE Cleaning_Cur CURSOR FOR select  MachineID, WMIPropertyID, ResultInstanceID, ResultValueID,ScanID " +
                                    "    FROM NS_Results 	group by MachineID, WMIPropertyID, ResultInstanceID, ResultValueID,ScanID having count(1) > 1; " +

                                "DECLARE Del_Cur CURSOR FOR select ID From NS_Results " +
                                    "	where MachineID=Machine and  WMIPropertyID = WMIProperty and ResultInstanceID = ResultInstance " +
                                    "	and  ResultValueID = ResultValue and ScanID =Scan and ID; " +
                                    "DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1; " +

                                "OPEN Cleaning_Cur; " +

                                    "FETCH Cleaning_Cur into Machine, WMIProperty, ResultInstance, ResultValue, Scan; " +

                                    "while(done =0) do " +

                                        "OPEN Del_Cur; " +

                                        "SET TheCount =1; " +

                                        "FETCH Del_Cur into TheID; " +

                                        "while(done =0) do " +
                                            "if TheCount >1 then " +
                                                "Delete FROM NS_Results where ID =TheID; " +
                                            "end if; " +
                                            "set TheCount = TheCount +1; " +
                                        "FETCH Del_Cur into TheID; " +
                                        "end while; " +
                                        "close del_Cur; " +
                                        "set done =0; " +

                                    "FETCH Cleaning_Cur into Machine, WMIProperty, ResultInstance, ResultValue, Scan; " +

                                "END WHILE; " +
                                "CLOSE Cleaning_Cur; " +


                                "END";

                            // Del_Cur reads the Machine, WMIProperty, ResultInstance, ResultValue
                            // and Scan variables when it is opened, so it is reopened for each
                            // duplicate group fetched from Cleaning_Cur. TheCount starts at 1 for
                            // each group, so the first ID fetched is kept and every later one is
                            // deleted. done is reset after each group, because the inner loop
                            // ended by setting it.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            command.CommandText = "DROP PROCEDURE IF EXISTS `CleanUpgrade`";
                            command.ExecuteNonQuery();
                            //RECOMBINE ANY COMBINED RESULTS INTO Combined SCAN RESULT SETS
                            sqlStoredProcedure =
                                "CREATE PROCEDURE `CleanUpgrade`()" +
                               "BEGIN " +
                               "DECLARE SiteID BIGINT; " +
                                    "DECLARE	EndTime DATETIME; " +
                                    "DECLARE	StartTime DATETIME; " +
                                    "DECLARE	ScanID BIGINT; " +
                                    "DECLARE done INT DEFAULT 0; " +
                                    "DECLARE Site_Cur CURSOR FOR " +
                                    "	SELECT StartTime,EndTime,ScanID,SiteID from NS_ScanMembers,NS_Scans " +
                                    "		where NS_Scans.ID = NS_ScanMembers.ScanID and (NS_ScanMembers.Target = 'UpgradeWeek' or NS_ScanMembers.Target = 'UpgradeMonth'); " +
                                    "DECLARE CONTINUE HANDLER FOR NOT FOUND SET done = 1; " +
                                    "OPEN Site_Cur; " +
                                    "FETCH Site_Cur into StartTime, EndTime, ScanID, SiteID; " +
                                    "while(done =0) do " +
                                    "	Insert INTO NS_Results (ScanID, MachineID, WMIPropertyID,ResultInstanceID, ResultValueID) " +
                                    "		select ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID " +
                                    "		from NS_Results where ScanID in (SELECT ID FROM NS_Scans " +
                                    "		where StartTime >= StartTime and EndTime <= EndTime and SiteID = SiteID) and ScanID != ScanID " +
                                    "		group by MachineID, WMIPropertyID, ResultInstanceID, ResultValueID; " +

                                    "	INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error) " +
                                    "		select MachineID, ScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error " +
                                    "	 from NS_MachineScans r where r.ScanID in ( " +
                                    "		Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= StartTime and StartTime < EndTime) " +
                                    "		order by r.StatusEnumID, r.SubStatusEnumID; " +

                                    "	FETCH Site_Cur into  StartTime, EndTime, ScanID, SiteID; END WHILE;" +
                                    "CLOSE Site_Cur;" +
                                    "call RemoveDuplicateResults(); " +
                                "END";

                            // CleanUpgrade ends by calling RemoveDuplicateResults, so that
                            // procedure has to be created first, as it is above. Its cursor
                            // selects every scan whose member target is 'UpgradeWeek' or
                            // 'UpgradeMonth'.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();


                            command.CommandText = "call CleanUpgrade()";
                            // Running CleanUpgrade also runs the duplicate removal, so no separate
                            // call to RemoveDuplicateResults is made.
                            command.ExecuteNonQuery();

                            // After recombining, the marker targets are renamed to 'Combined', the
                            // name the rollup procedures give their own combined scans. The
                            // cleanup then does not pick these scans up again.
                            command.CommandText = "Update NS_ScanMembers set Target = 'Combined' where Target = 'UpgradeMonth' or Target='UpgradeWeek'";
                            command.ExecuteNonQuery();
                        }
                        else
                        {
                            UpdateStatus( "Cleaning Upgrade", 55 );

                            // This is the SQL Server version of duplicate removal. Each group
                            // keeps the row returned by TOP 1 and deletes every other ID in the
                            // group.
                            string sqlStoredProcedure =
                                "Create Procedure RemoveDuplicateResults AS DECLARE @Machine INT,  " +
                                "	@WMIProperty INT,  	@ResultInstance INT,  	@ResultValue INT, 	@Scan INT; DECLARE Cleaning_Cur CURSOR FOR " +
                                "	select  [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID],[ScanID]  FROM [NS_Results]  " +
                                "		group by [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID],ScanID having count(1) > 1 OPEN Cleaning_Cur  FETCH NEXT FROM Cleaning_Cur into @Machine, @WMIProperty, @ResultInstance, @ResultValue, @Scan;  WHILE @@FETCH_STATUS = 0 BEGIN  " +
                                "	Delete FROM [NS_Results] where ID in (select ID From [NS_Results]  " +
                                "	where [MachineID]=@Machine and  [WMIPropertyID] = @WMIProperty and [ResultInstanceID] = @ResultInstance " +
                                "and  [ResultValueID] = @ResultValue and ScanID =@Scan and ID != " +
                                "	(select TOP 1 ID From [NS_Results]  " +
                                "	where [MachineID]=@Machine and  [WMIPropertyID] = @WMIProperty and [ResultInstanceID] = @ResultInstance " +
                                "and  [ResultValueID] = @ResultValue and ScanID =@Scan ) ) 	FETCH NEXT FROM Cleaning_Cur into @Machine, " +
                                "@WMIProperty, @ResultInstance, @ResultValue, @Scan;  END  CLOSE Cleaning_Cur  DEALLOCATE Cleaning_Cur";
                            // The group cursor lists only combinations that occur more than once,
                            // so results without duplicates are never touched.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            //RECOMBINE ANY COMBINED RESULTS INTO Combined SCAN RESULT SETS
                            sqlStoredProcedure =
                                "Create Procedure CleanUpgrade  AS DECLARE @SiteID BIGINT, 	@EndTime DATETIME, 	@StartTime DATETIME, 	@ScanID BIGINT; DECLARE Site_Cur CURSOR FOR  " +
                                "	SELECT StartTime,EndTime,ScanID,SiteID from NS_ScanMembers,NS_Scans  " +
                                "		where NS_Scans.ID = NS_ScanMembers.ScanID and (NS_ScanMembers.Target = 'UpgradeWeek' or NS_ScanMembers.Target = 'UpgradeMonth') OPEN Site_Cur  FETCH NEXT FROM Site_Cur into @StartTime, @EndTime, @ScanID, @SiteID;  WHILE @@FETCH_STATUS = 0 BEGIN " +
                                "	Insert INTO [NS_Results] (ScanID, MachineID, WMIPropertyID,ResultInstanceID, ResultValueID)  		select @ScanID, [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID] 		from NS_Results where ScanID in (SELECT ID FROM [NS_Scans] " +
                                " 		where [StartTime] >= @StartTime and [EndTime] <= @EndTime and SiteID = @SiteID) and ScanID != @ScanID   		group by [MachineID], [WMIPropertyID], [ResultInstanceID], [ResultValueID] " +
                               "	INSERT INTO NS_MachineScans(MachineID,ScanID,StatusEnumID, SubStatusEnumID,Error)  		select MachineID, @ScanID, r.StatusEnumID, r.SubStatusEnumID, r.Error  " +
                                "	from NS_MachineScans r where r.ScanID in (  		Select s.ID FROM NS_Scans s where s.ScanTypeEnumID = 0 and StartTime >= @StartTime and StartTime < @EndTime)  " +
                                "		order by r.StatusEnumID, r.SubStatusEnumID; 	FETCH NEXT FROM Site_Cur into  @StartTime, " +
                                "@EndTime, @ScanID, @SiteID; END  CLOSE Site_Cur  DEALLOCATE Site_Cur	 exec RemoveDuplicateResults";

                            // Here the variables carry the @ prefix, so the window and site
                            // filters compare NS_Scans columns with the values fetched for each
                            // marker scan. ScanID != @ScanID keeps the marker scan's own results
                            // out of the copy. The procedure ends with exec
                            // RemoveDuplicateResults, which is why that procedure is created
                            // first.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            command.CommandText = "exec CleanUpgrade";
                            command.ExecuteNonQuery();

                            command.CommandText = "Update NS_ScanMembers set Target = 'Combined' where Target = 'UpgradeMonth' or Target='UpgradeWeek'";
                            command.ExecuteNonQuery();
                        }

                    }
                    #endregion


                    #region > 5.05 changes
                    // A version value of 0 also enters this block, along with any version above 5.
                    if ( CurVersionMM > 5 || CurVersionMM == 0 )
                    {
                        command.CommandTimeout = 0;

                        // Both branches below create the same seven tables, write the TTL
                        // settings, define ExpireData_de, run it once and record the new version.
                        // The SQL Server branch also rebuilds indexes and shrinks the log.
                        if ( isSqlServer )
                        {
                            // Each table is created only when the catalogue does not list it, so
                            // running the upgrade again does not fail. The existence check is
                            // limited to the current database.
                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_ChangeEnum' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // FILLFACTOR = 90 leaves a tenth of each index page free when the
                                // index is built. The same options are used for every table this
                                // block creates.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_ChangeEnum]( " +
                                                        "	[NS_ChangeEnumID] [smallint] NOT NULL, " +
                                                        "	[Action] [varchar](50) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_ChangeEnum] PRIMARY KEY CLUSTERED ( " +
                                                        "	[NS_ChangeEnumID] ASC" +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        " ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY]) ON [PRIMARY]";


                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_Change' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // MachineID is int to match NS_Machines.ID, which the foreign key
                                // below requires. NS_ChangeEnum was created before this table
                                // because its first key references it.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_Change]( " +
                                                        "	[NS_ChangeID] [int] IDENTITY(1,1) NOT NULL, " +
                                                        "	[DateChanged] [datetime] NOT NULL, " +
                                                        "	[MachineID] [int] NOT NULL, " +
                                                        "	[ChangeEnumID] [smallint] NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_Change] PRIMARY KEY CLUSTERED ( " +
                                                        "	[NS_ChangeID] ASC " +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY] " +
                                                        ") ON [PRIMARY]";
                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();

                                // The keys are added WITH CHECK and then enabled with CHECK
                                // CONSTRAINT. This keeps them trusted, so SQL Server can rely on
                                // them.
                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_Change]  WITH CHECK ADD  CONSTRAINT [fk_NS_Change_ChangeEnumID] FOREIGN KEY([ChangeEnumID]) REFERENCES [dbo].[NS_ChangeEnum] ([NS_ChangeEnumID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_Change] CHECK CONSTRAINT [fk_NS_Change_ChangeEnumID]";
								command.ExecuteNonQuery(); 

                                // The key to NS_Machines is added the same way. The table was
                                // created just above, so WITH CHECK finds no rows to test.
                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_Change]  WITH CHECK ADD  CONSTRAINT [fk_NS_Change_MachineID] FOREIGN KEY([MachineID]) REFERENCES [dbo].[NS_Machines] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_Change] CHECK CONSTRAINT [fk_NS_Change_MachineID]";
								command.ExecuteNonQuery(); 
                            }

                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_ChangeDetail' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // NS_ChangeDetail is created after NS_Change, which its
                                // NS_ChangeID key references. ResultValueID and
                                // PreviousResultValueID are nullable, and a NULL in a foreign key
                                // column is not checked, so a detail row may lack either value.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_ChangeDetail]( " +
                                                        "	[NS_ChangeDetailID] [int] IDENTITY(1,1) NOT NULL, " +
                                                        "	[NS_ChangeID] [int] NOT NULL, " +
                                                        "	[MachineID] [int] NOT NULL, " +
                                                        "	[ChangeEnumID] [smallint] NOT NULL, " +
                                                        "[WMIPropertyID] [int] NOT NULL, " +
                                                        "[ResultInstanceID] [int] NOT NULL, " +
                                                        "[ResultValueID] [int] NULL, " +
                                                        "[PreviousResultValueID] [int] NULL, " +
                                                        "[DateChanged] [datetime] NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_ChangeDetail] PRIMARY KEY CLUSTERED ( " +
                                                        "	[NS_ChangeDetailID] ASC " +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY] " +
                                                        ") ON [PRIMARY] ";
                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_ChangeEnumID] FOREIGN KEY([ChangeEnumID]) REFERENCES [dbo].[NS_ChangeEnum] ([NS_ChangeEnumID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_ChangeEnumID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_MachineID] FOREIGN KEY([MachineID]) REFERENCES [dbo].[NS_Machines] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_MachineID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_NS_ChangeID] FOREIGN KEY([NS_ChangeID]) REFERENCES [dbo].[NS_Change] ([NS_ChangeID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_NS_ChangeID]";
								command.ExecuteNonQuery(); 

                                // PreviousResultValueID and ResultValueID both reference
                                // NS_ResultValues, each through its own key.
                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_PreviousResultValueID] FOREIGN KEY([PreviousResultValueID]) REFERENCES [dbo].[NS_ResultValues] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_PreviousResultValueID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_ResultInstanceID] FOREIGN KEY([ResultInstanceID]) REFERENCES [dbo].[NS_ResultInstances] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_ResultInstanceID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_ResultValueID] FOREIGN KEY([ResultValueID]) REFERENCES [dbo].[NS_ResultValues] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_ResultValueID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ChangeDetail]  WITH CHECK ADD  CONSTRAINT [fk_NS_ChangeDetail_WMIPropertyID] FOREIGN KEY([WMIPropertyID]) REFERENCES [dbo].[NS_WMIProperties] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ChangeDetail] CHECK CONSTRAINT [fk_NS_ChangeDetail_WMIPropertyID]";
								command.ExecuteNonQuery(); 
                            }

                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_ResultStaging' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // LastModified defaults to the insert time. ExpiryDate has no
                                // default, so every insert must supply it, and expiry removes rows
                                // once it has passed.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_ResultStaging]( " +
                                                        "	[NS_ResultStagingID] [int] IDENTITY(1,1) NOT NULL, " +
                                                        "	[ScanGuid] [varchar](37) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL, " +
                                                        "	[ScanID] [int] NOT NULL, " +
                                                        "	[MachineID] [int] NOT NULL, " +
                                                        "	[WMIPropertyID] [int] NOT NULL, " +
                                                        "	[ResultInstanceID] [int] NULL, " +
                                                        "	[ResultInstance] [varchar](512) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL, " +
                                                        "	[ResultValueID] [int] NULL, " +
                                                        "	[ResultValue] [varchar](512) COLLATE SQL_Latin1_General_CP1_CI_AS NULL, " +
                                                        "	[IsUpdate] [tinyint] NULL DEFAULT ((0)), " +
                                                        "	[ExpiryDate] [datetime] NOT NULL, " +
                                                        "	[LastModified] [datetime] NOT NULL DEFAULT (getdate()), " +
                                                        " CONSTRAINT [pk_NS_ResultStaging] PRIMARY KEY CLUSTERED ( " +
                                                        "	[NS_ResultStagingID] ASC" +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY]" +
                                                        ") ON [PRIMARY]";
                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();

                                // ResultInstanceID and ResultValueID are nullable here, so a
                                // staged row may carry only the instance or value text, and the
                                // keys do not check NULL IDs.
                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging]  WITH CHECK ADD  CONSTRAINT [fk_ResultStagingMachineID] FOREIGN KEY([MachineID]) REFERENCES [dbo].[NS_Machines] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ResultStaging] CHECK CONSTRAINT [fk_ResultStagingMachineID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging]  WITH CHECK ADD  CONSTRAINT [fk_ResultStagingResultInst] FOREIGN KEY([ResultInstanceID]) REFERENCES [dbo].[NS_ResultInstances] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging] CHECK CONSTRAINT [fk_ResultStagingResultInst]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging]  WITH CHECK ADD  CONSTRAINT [fk_ResultStagingResultValueID] FOREIGN KEY([ResultValueID]) REFERENCES [dbo].[NS_ResultValues] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging] CHECK CONSTRAINT [fk_ResultStagingResultValueID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging]  WITH CHECK ADD  CONSTRAINT [fk_ResultStagingScanID] FOREIGN KEY([ScanID]) REFERENCES [dbo].[NS_Scans] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ResultStaging] CHECK CONSTRAINT [fk_ResultStagingScanID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ResultStaging]  WITH CHECK ADD  CONSTRAINT [fk_ResultStagingWMIProp] FOREIGN KEY([WMIPropertyID]) REFERENCES [dbo].[NS_WMIProperties] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ResultStaging] CHECK CONSTRAINT [fk_ResultStagingWMIProp]";
								command.ExecuteNonQuery(); 
                            }

                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_WMIClassStatusEnum' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // NS_WMIClassStatusEnum has no foreign keys. It must exist before
                                // NS_MachineScanClasses, whose status key references it.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_WMIClassStatusEnum]( " +
                                                        "	[WMIClassStatusEnumID] [smallint] NOT NULL, " +
                                                        "	[WMIClassStatusEnum] [varchar](50) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_WMIClassStatusEnum] PRIMARY KEY CLUSTERED ( " +
                                                        "	[WMIClassStatusEnumID] ASC" +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY]" +
                                                        ") ON [PRIMARY]";
                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_MachineScanClasses' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // The bigint WMIClassID has to match the type of NS_WMIClasses.ID
                                // for the key below to be created.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_MachineScanClasses]( " +
                                                        "	[MachineScanClassID] [int] IDENTITY(1,1) NOT NULL, " +
                                                        "	[MachineID] [int] NOT NULL, " +
                                                        "	[ScanID] [int] NOT NULL, " +
                                                        "	[WMIClassID] [bigint] NOT NULL, " +
                                                        "	[WMIClassStatusEnumID] [smallint] NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_MachineScanClasses] PRIMARY KEY CLUSTERED ( " +
                                                        "	[MachineScanClassID] ASC" +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY]" +
                                                        ") ON [PRIMARY]";
                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses]  WITH CHECK ADD  CONSTRAINT [fk_NS_MachineScanClasses_MachineID] FOREIGN KEY([MachineID]) REFERENCES [dbo].[NS_Machines] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_MachineScanClasses] CHECK CONSTRAINT [fk_NS_MachineScanClasses_MachineID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses]  WITH CHECK ADD  CONSTRAINT [fk_NS_MachineScanClasses_ScanID] FOREIGN KEY([ScanID]) REFERENCES [dbo].[NS_Scans] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_MachineScanClasses] CHECK CONSTRAINT [fk_NS_MachineScanClasses_ScanID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses]  WITH CHECK ADD  CONSTRAINT [fk_NS_MachineScanClasses_WMIClassID] FOREIGN KEY([WMIClassID]) REFERENCES [dbo].[NS_WMIClasses] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses] CHECK CONSTRAINT [fk_NS_MachineScanClasses_WMIClassID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses]  WITH CHECK ADD  CONSTRAINT [fk_NS_MachineScanClasses_WMIClassStatusEnumID] FOREIGN KEY([WMIClassStatusEnumID]) REFERENCES [dbo].[NS_WMIClassStatusEnum] ([WMIClassStatusEnumID])";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_MachineScanClasses] CHECK CONSTRAINT [fk_NS_MachineScanClasses_WMIClassStatusEnumID]";
								command.ExecuteNonQuery(); 
                            }


                            command.CommandText = "SELECT count(1) FROM INFORMATION_SCHEMA.TABLES C where  TABLE_NAME='NS_ScanProperties' and TABLE_CATALOG=DB_NAME();";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // Both keys of NS_ScanProperties point at NS_Scans and
                                // NS_WMIProperties, whose IDs are int after the changes above,
                                // matching these int columns.
                                string sqlTableScript = "CREATE TABLE [dbo].[NS_ScanProperties]( " +
                                                        "	[ID] [int] IDENTITY(1,1) NOT NULL, " +
                                                        "	[ScanID] [int] NOT NULL, " +
                                                        "	[WMIPropertyID] [int] NOT NULL, " +
                                                        " CONSTRAINT [pk_NS_ScanProperties] PRIMARY KEY CLUSTERED ( " +
                                                        "	[ID] ASC" +
                                                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, " +
                                                        "ALLOW_PAGE_LOCKS  = ON, FILLFACTOR = 90) ON [PRIMARY]" +
                                                        ") ON [PRIMARY]";


                                command.CommandText = sqlTableScript;
                                command.ExecuteNonQuery();

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ScanProperties]  WITH CHECK ADD  CONSTRAINT [fk_NS_ScanProperties_ScanID] FOREIGN KEY([ScanID]) REFERENCES [dbo].[NS_Scans] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ScanProperties] CHECK CONSTRAINT [fk_NS_ScanProperties_ScanID]";
								command.ExecuteNonQuery(); 

                                command.CommandText =
                                    "ALTER TABLE [dbo].[NS_ScanProperties]  WITH CHECK ADD  CONSTRAINT [fk_NS_ScanProperties_WMIPropertyID] FOREIGN KEY([WMIPropertyID]) REFERENCES [dbo].[NS_WMIProperties] ([ID])";
								command.ExecuteNonQuery(); 

                                command.CommandText = "ALTER TABLE [dbo].[NS_ScanProperties] CHECK CONSTRAINT [fk_NS_ScanProperties_WMIPropertyID]";
								command.ExecuteNonQuery(); 
                            }

                            UpdateStatus( "Setting checkpoint", 60 );

                            // A second CHECKPOINT, before the trigger drops, the index rebuild and
                            // expiry, lets the log space used by the table creations be reused.
                            command.CommandText = "CHECKPOINT;";
							command.ExecuteNonQuery(); 

                            // The same four triggers are checked again, along with
                            // trig_fs_results_MachineID. This block also runs for databases that
                            // skipped the conversion block and its trigger drops.
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE name='trig_HistoryMachineID';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_HistoryMachineID;";
								command.ExecuteNonQuery(); 
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE name='trig_AlertMachineID';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_AlertMachineID;";
								command.ExecuteNonQuery(); 
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE name='trig_ResultsMachine';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_ResultsMachine;";
								command.ExecuteNonQuery(); 
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE name='trig_MachineScanScan';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_MachineScanScan;";
								command.ExecuteNonQuery(); 
                            }
                            command.CommandText = "SELECT count(1)  FROM sys.triggers WHERE name='trig_fs_results_MachineID';";
                            if ( ( Convert.ToInt32( command.ExecuteScalar() ) ) > 0 )
                            {
                                command.CommandText = "DROP TRIGGER trig_fs_results_MachineID;";
								command.ExecuteNonQuery(); 
                            }

                            #region Need to Setup Maintenance Procedures in Release

                            UpdateStatus( "Rebuilding Indexes", 60 );
                            string sqlStoredProcedure = "IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Indexes_up]') AND type in (N'P', N'PC')) " +
                                                        "DROP PROCEDURE [dbo].[Indexes_up]";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 

                            // Indexes_up rebuilds every index on every dbo base table with a fill
                            // factor of 90. It runs after all table rebuilds, so it covers the new
                            // indexes.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE [dbo].[Indexes_up] " +
                                "AS " +
                                "DECLARE @TableName varchar(255) " +
                                "DECLARE TableCursor CURSOR FOR " +
                                "SELECT table_name FROM information_schema.tables " +
                                "WHERE TABLE_SCHEMA ='dbo' and table_type = 'base table' " +

                                "OPEN TableCursor " +

                                "FETCH NEXT FROM TableCursor INTO @TableName " +
                                "	WHILE @@FETCH_STATUS = 0 " +
                                "	BEGIN " +
                                "		DBCC DBREINDEX(@TableName,' ',90)" +
                                "		FETCH NEXT FROM TableCursor INTO @TableName " +
                                "	END " +
                                "CLOSE TableCursor  " +
                                "DEALLOCATE TableCursor";

                            // DBCC DBREINDEX with ' ' as the index name rebuilds every index on
                            // the table. Table names are passed without a schema, and the
                            // TABLE_SCHEMA = 'dbo' filter keeps the list to dbo tables.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            command.CommandText = "EXEC [dbo].[Indexes_up]";
                            // The rebuild runs once, straight after creation, and the procedure
                            // itself is left in the database.
                            command.ExecuteNonQuery();

                            UpdateStatus( "Expiring data", 60 );

                            sqlStoredProcedure = "IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[ExpireData_de]') AND type in (N'P', N'PC')) " +
                                                 "DROP PROCEDURE [dbo].[ExpireData_de]";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 

                            // The insert sets no SiteID. ExpireData_de reads its TTL rows with
                            // SiteID IS NULL.
                            sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'MONTHLYDATATTL';";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 

                            // _MonthsToKeep is concatenated into the SQL as a number. ParamValue
                            // therefore stores its decimal text, for example '6' or '-1'.
                            sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('MONTHLYDATATTL','" + this._MonthsToKeep + "')";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 


                            // Writing -1 into every TTL key makes the one expiry run below remove
                            // scans of every type. The keys are reset to their normal defaults
                            // straight after that run.
                            if ( this._MonthsToKeep == -1 )
                            {
                                // USERDATATTL, WEEKLYDATATTL and IDLEDATATTL are each deleted and
                                // reinserted as '-1'. The expiry run then reads a single -1 for
                                // every key, matching the MONTHLYDATATTL written just above.
                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'USERDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('USERDATATTL','" + -1 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'WEEKLYDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('WEEKLYDATATTL','" + -1 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'IDLEDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('IDLEDATATTL','" + -1 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 
                            }

                            // ExpireData_de walks forward from the earliest scan EndTime in 7-day
                            // steps until it reaches the current time. Each step runs a CHECKPOINT
                            // and then its own transaction, so a failure rolls back only that
                            // step. The RAISERROR in the CATCH block then ends the whole run. For
                            // example, if the oldest EndTime is 30 days back, the loop runs 5
                            // times, with @StartDate at 7, 14, 21, 28 and 35 days after that
                            // EndTime.
                            sqlStoredProcedure =
                                "CREATE PROCEDURE [dbo].[ExpireData_de]\n" +
                               "AS\n" +

                                "DECLARE @userDataTTL	INT,\n" +
                                "@dailyDataTTL	INT,\n" +
                                "@weeklyDataTTL	INT,\n" +
                                "@monthlyDataTTL	INT,\n" +
                                "@idleDataTTL	INT,\n" +
                                "@ErrMsg		NVARCHAR(4000),\n" +
                                "@ErrSeverity	INT,\n" +
                                "@StartDate		DATETIME,\n" +
                                "@CurrentDate	DATETIME,\n" +
                                "@DB_Name		VARCHAR(1000),\n" +
                                "@IntervalDays	INT,\n" +
                                "@PrintLine		VARCHAR(1000);\n" +
                                "DECLARE @Scans			TABLE ( ScanID int );\n" +
                                "DECLARE @Machines		TABLE ( MachineID int );\n" +

                                "SET NOCOUNT ON;\n" +

                                "SET @IntervalDays = 7;\n" + //the delta period of days between StartDate and EndDate, the smallest amount of data to process at one time

                                "SET @CurrentDate = GETDATE();\n" +
                                "SELECT @StartDate = MIN(EndTime) FROM [NS_Scans] WHERE EndTime IS NOT NULL;\n" +
                                "WHILE ( @StartDate < @CurrentDate )\n" +
                                "BEGIN\n" +
                                "	BEGIN TRY\n" +
                                "		SET @StartDate = DATEADD( dd, @IntervalDays, @StartDate );\n" +

                                "		PRINT '-------------------------------------------------------------------------------------------------';\n" +
                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': checkpoint started';\n" +
                                "		CHECKPOINT; -- Re-use as much of the transaction log as possible\n" +

                                "		BEGIN TRANSACTION;\n" +
                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': starting transaction between ' + CONVERT(VARCHAR(25), DATEADD( dd, -@IntervalDays, @StartDate), 121) + ' and ' + CONVERT(VARCHAR(25), @StartDate, 121);\n" +
                                "		DELETE FROM [NS_ResultStaging] WHERE ExpiryDate < @CurrentDate;\n" +

                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': gathering @Scans collection';\n" +
                                "		SELECT @userDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'USERDATATTL';\n" +
                                "		IF @userDataTTL IS NULL\n" +
                                "			SET @userDataTTL = 14; -- 14 days by default\n" +
                                "		INSERT INTO @Scans ( ScanID )\n" +
                                "		SELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 0 AND EndTime < @StartDate AND DATEDIFF( dd, EndTime, @CurrentDate ) > @userDataTTL;\n" +

                                "		SELECT @weeklyDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'WEEKLYDATATTL';\n" +
                                "		IF @weeklyDataTTL IS NULL\n" +
                                "			SET @weeklyDataTTL = 12; -- 12 weeks by default\n" +
                                "		INSERT INTO @Scans ( ScanID )\n" +
                                "		SELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 1 AND EndTime < @StartDate AND DATEDIFF( wk, EndTime, @CurrentDate ) > @weeklyDataTTL;\n" +

                                "		SELECT @monthlyDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'MONTHLYDATATTL';\n" +
                                "		IF @monthlyDataTTL IS NULL\n" +
                                "			SET @monthlyDataTTL = 13; -- 13 months by default\n" +
                                "		INSERT INTO @Scans ( ScanID )\n" +
                                "		SELECT ID FROM [NS_Scans] WHERE ScanTypeEnumID = 2 AND EndTime < @StartDate AND DATEDIFF( mm, EndTime, @CurrentDate ) > @monthlyDataTTL;\n" +

                                "		SELECT @idleDataTTL = ParamValue FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'IDLEDATATTL';\n" +
                                "		IF @idleDataTTL IS NULL\n" +
                                "			SET @idleDataTTL = 13; -- 13 months by default\n" +
                                "		SELECT @PrintLine = CONVERT(VARCHAR(25), GETDATE(), 121) + ': @Scans collection contains ' + CAST( ( SELECT COUNT(*) FROM @Scans ) AS VARCHAR(10) ) + ' items.';\n" +
                                "		PRINT @PrintLine;\n" +


                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': gathering @Machines collection';\n" +
                                "		INSERT INTO @Machines ( MachineID )\n" +
                                "		SELECT MachineID FROM [NS_Results]\n" +
                                "		WHERE MachineID IN\n" +
                                "		(\n" +
                                "			SELECT MachineID FROM [NS_MachineScans] WHERE ScanID IN\n" +
                                "			(\n" +
                                "				SELECT ID FROM [NS_Scans] WHERE EndTime < @StartDate AND DATEDIFF( mm, EndTime, @CurrentDate ) > @idleDataTTL\n" +
                                "			) AND ScanID NOT IN ( SELECT ScanID FROM @Scans )\n" +
                                "		)\n" +
                                "		GROUP BY MachineID\n" +
                                "		HAVING SUM(WMIPropertyID) = 0;\n" +
                                "		SELECT @PrintLine = CONVERT(VARCHAR(25), GETDATE(), 121) + ': @Machines collection contains ' + CAST( ( SELECT COUNT(*) FROM @Machines ) AS VARCHAR(10) ) + ' items.';\n" +
                                "		PRINT @PrintLine;\n" +


                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_scanmembers, ns_changedetail, ns_change}';\n" +
                                "		DELETE FROM [NS_ScanMembers] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
                                "		DELETE FROM [NS_ChangeDetail] WHERE MachineID IN ( SELECT MachineID FROM @Machines ) OR ( DateChanged < @StartDate AND DATEDIFF( mm, DateChanged, @CurrentDate ) > @monthlyDataTTL );\n" +
                                "		DELETE FROM [NS_Change] WHERE MachineID IN ( SELECT MachineID FROM @Machines ) OR ( DateChanged < @StartDate AND DATEDIFF( mm, DateChanged, @CurrentDate ) > @monthlyDataTTL );\n" +


                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired results';\n" +
                                "		DELETE FROM [NS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [NS_Results] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +



                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_machinescans 1 of 2, ns_machinescanclasses 1 of 2, ns_scanproperties}';\n" +
                                "		DELETE FROM [NS_MachineScans] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
                                "		DELETE FROM [NS_MachineScanClasses] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +
                                "		DELETE FROM [NS_ScanProperties] WHERE ScanID IN ( SELECT ScanID FROM @Scans );\n" +

                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing expired scans {ns_scans}';\n" +
                                "		DELETE FROM [NS_Scans] WHERE ID IN ( SELECT ScanID FROM @Scans );\n" +


                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines that don''t have an associated scan';\n" +
                                "		INSERT INTO @Machines ( MachineID )\n" +
                                "		SELECT m.ID FROM [NS_Machines] m WHERE m.ID NOT IN ( SELECT MachineID FROM [NS_MachineScans] );\n" +

                                "		DELETE FROM [NS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" + // Re-run this bit to remove orphaned machine results



                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from licensing, installedsoftware';\n" +
                                "		DELETE FROM [NS_AssignedLicenses] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [NS_InstalledSoftware] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +



                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing scans from {ns_machinescans 2 of 2, ns_machinescanclasses 2 of 2, ns_freetext, ns_softwareusage}';\n" +
                                "		DELETE FROM [NS_MachineScans] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [NS_MachineScanClasses] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [NS_FreeText] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [NS_SoftwareUsage] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +

                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from filescan';\n" +
                                "		DELETE FROM [FS_FileAudit] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +
                                "		DELETE FROM [FS_Results] WHERE MachineID IN ( SELECT MachineID FROM @Machines );\n" +

                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': removing machines from the ns_machines table';\n" +
                                "		DELETE FROM [NS_Machines] WHERE ID IN ( SELECT MachineID FROM @Machines );\n" +

                                "		PRINT CONVERT(VARCHAR(25), GETDATE(), 121) + ': commiting the transaction';\n" +
                                "		COMMIT;\n" +
                                "		PRINT '-------------------------------------------------------------------------------------------------';\n" +
                                "		PRINT '';\n" +

                                "	END TRY\n" +
                                "	BEGIN CATCH\n" +
                                "		WHILE ( @@TRANCOUNT > 0 )\n" +
                                "			ROLLBACK\n" +

                                "		SELECT @ErrMsg = ERROR_MESSAGE() + ' Line: ' + CAST( ERROR_LINE() AS VARCHAR(MAX)), @ErrSeverity = ERROR_SEVERITY();\n" +
                                "		RAISERROR(@ErrMsg, @ErrSeverity, 1);\n" +
                                "	END CATCH;\n" +
                                "END;\n" +

                                "PRINT '';\n" +
                                "PRINT '';\n" +
                                "PRINT 'done.';";

                            // @Scans gathers type 0 scans older than USERDATATTL days, type 1
                            // scans older than WEEKLYDATATTL weeks and type 2 scans older than
                            // MONTHLYDATATTL months, each limited to scans ending before the
                            // current window end. A machine joins @Machines when it has a
                            // machine-scan row in a scan older than IDLEDATATTL months that is not
                            // in @Scans, and its NS_Results WMIPropertyID values sum to 0. Child
                            // rows are deleted before their parents, with NS_Scans and NS_Machines
                            // last in each step.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            // Expiry reads the *DATATTL rows just written above. When
                            // _MonthsToKeep is -1, every TTL read here is -1. Every DATEDIFF
                            // against -1 is then at least 0, which is greater than -1, so every
                            // scan that ended before the current window end qualifies. After this
                            // call the defaults are written back.
                            command.CommandText = "Exec ExpireData_de";
                            command.ExecuteNonQuery(); 

                            // This puts back the defaults that ExpireData_de falls back on when a
                            // key is missing: 14 days for user scans, 12 weeks for weekly scans,
                            // 13 months for monthly scans and 13 months for idle machines.
                            // Scheduled expiry runs after the upgrade then use these values
                            // instead of -1.
                            if ( this._MonthsToKeep == -1 )
                            {
                                UpdateStatus( "Update Settings", 60 );

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'USERDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('USERDATATTL','" + 14 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'MONTHLYDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('MONTHLYDATATTL','" + 13 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'WEEKLYDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('WEEKLYDATATTL','" + 12 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'IDLEDATATTL';";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('IDLEDATATTL','" + 13 + "')";
								command.CommandText = sqlStoredProcedure;
								command.ExecuteNonQuery(); 
                            }

                            sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'VERSIONNUMBER';";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 

                            // VERSIONNUMBER is deleted and inserted again so that exactly one row
                            // holds the new version.
                            sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('VERSIONNUMBER','" + _VersionNumber + "')";
							command.CommandText = sqlStoredProcedure;
							command.ExecuteNonQuery(); 


                            // The log is shrunk only with TRUNCATEONLY, which releases free space
                            // at the end of the file without moving pages. A failure here is
                            // reported and the upgrade carries on.
                            try
                            {
                                // ExecuteScalar returns the first column of the first row, so only
                                // one log file's name is used when the database has several.
                                sqlStoredProcedure = "SELECT [name] FROM sys.database_files WHERE type_desc = 'LOG'";

                                command.CommandText = sqlStoredProcedure;
                                // If no LOG row exists, name is null and the ToString call below
                                // throws into the catch.
                                object name = command.ExecuteScalar();

                                // The name is placed between quotes, for example DBCC
                                // SHRINKFILE('mydb_log', TRUNCATEONLY).
                                sqlStoredProcedure = "DBCC SHRINKFILE('" + name.ToString() + "', TRUNCATEONLY);";

                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            } 
                            catch(Exception e)
                            {
                                UpdateStatus("Unable to shrink database log file, " + e.Message, 60);
                            }

                            #endregion



                        }
                        else if ( isMySql )
                        {
                            #region MySQL Ver 5.6.02.5 changes
                            //Setup the new tables and settings.

                            string sqlStoredProcedure;

                            // MySQL creates the same seven tables as the SQL Server branch, with
                            // unsigned ID columns and the keys declared inside each CREATE TABLE.
                            UpdateStatus( "Expiring data", 60 );

                            // For MySQL, a table counts as present when INFORMATION_SCHEMA.COLUMNS
                            // lists at least one of its columns in the current schema.
                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_ChangeEnum'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // ENGINE=InnoDB is needed for the foreign keys the later tables
                                // declare; MyISAM would accept them but not enforce them.
                                sqlStoredProcedure = " CREATE TABLE  `NS_ChangeEnum` " +
                                                     "( `NS_ChangeEnumID` smallint(6) NOT NULL, `Action` varchar(50) NOT NULL, PRIMARY KEY  (`NS_ChangeEnumID`) " +
                                                     ") ENGINE=InnoDB DEFAULT CHARSET=latin1; ";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }
                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_Change'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // The foreign key columns are unsigned to match the INTEGER
                                // UNSIGNED IDs set earlier in the MySQL branch.
                                sqlStoredProcedure = "CREATE TABLE  `NS_Change` " +
                                                     "( `NS_ChangeID` int(11) NOT NULL auto_increment, `DateChanged` datetime NOT NULL, `MachineID` int(10) unsigned NOT NULL, `ChangeEnumID` smallint(6) NOT NULL, " +
                                                     "PRIMARY KEY  (`NS_ChangeID`), KEY `fk_NS_Change_ChangeEnumID` (`ChangeEnumID`), " +
                                                     "CONSTRAINT `fk_NS_Change_ChangeEnumID` FOREIGN KEY (`ChangeEnumID`) REFERENCES `NS_ChangeEnum` (`NS_ChangeEnumID`) " +
                                                     ") ENGINE=InnoDB DEFAULT CHARSET=latin1; ";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_ChangeDetail'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // Each foreign key column also gets a KEY line. InnoDB needs an
                                // index on every foreign key column and would otherwise create one
                                // itself. The unsigned ID columns match their INTEGER UNSIGNED
                                // parents, and a NULL ResultValueID or PreviousResultValueID is
                                // not checked.
                                sqlStoredProcedure = "CREATE TABLE  `NS_ChangeDetail` ( " +
                                                    " `NS_ChangeDetailID` int(11) NOT NULL auto_increment, `NS_ChangeID` int(11) NOT NULL, `MachineID` int(10) unsigned NOT NULL, `ChangeEnumID` smallint(6) NOT NULL, `WMIPropertyID` int(10) unsigned NOT NULL, `ResultInstanceID` int(10) unsigned NOT NULL, " +
                                                    "`ResultValueID` int(10) unsigned default NULL, `PreviousResultValueID` int(10) unsigned default NULL, `DateChanged` datetime NOT NULL, PRIMARY KEY  (`NS_ChangeDetailID`), " +
                                                    "KEY `fk_NS_ChangeDetail_NS_ChangeID` (`NS_ChangeID`), KEY `fk_NS_ChangeDetail_WMIPropertyID` (`WMIPropertyID`), KEY `fk_NS_ChangeDetail_MachineID` (`MachineID`), " +
                                                    "KEY `fk_NS_ChangeDetail_ChangeEnumID` (`ChangeEnumID`), KEY `fk_NS_ChangeDetail_ResultInstanceID` (`ResultInstanceID`), KEY `fk_NS_ChangeDetail_ResultValueID` (`ResultValueID`), " +
                                                    "KEY `fk_NS_ChangeDetail_PreviousResultValueID` (`PreviousResultValueID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_NS_ChangeID` FOREIGN KEY (`NS_ChangeID`) REFERENCES `NS_Change` (`NS_ChangeID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_WMIPropertyID` FOREIGN KEY (`WMIPropertyID`) REFERENCES `NS_WMIProperties` (`ID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_MachineID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_ChangeEnumID` FOREIGN KEY (`ChangeEnumID`) REFERENCES `NS_ChangeEnum` (`NS_ChangeEnumID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_ResultInstanceID` FOREIGN KEY (`ResultInstanceID`) REFERENCES `NS_ResultInstances` (`ID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_ResultValueID` FOREIGN KEY (`ResultValueID`) REFERENCES `NS_ResultValues` (`ID`), " +
                                                    "CONSTRAINT `fk_NS_ChangeDetail_PreviousResultValueID` FOREIGN KEY (`PreviousResultValueID`) REFERENCES `NS_ResultValues` (`ID`) " +
                                                    ") ENGINE=InnoDB DEFAULT CHARSET=latin1; ";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_ResultStaging'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // LastModified is a TIMESTAMP defaulting to CURRENT_TIMESTAMP, so
                                // inserts need not supply it. ExpiryDate is NOT NULL with no
                                // default, and ExpireData_de removes staging rows once it has
                                // passed.
                                sqlStoredProcedure = "CREATE TABLE  `NS_ResultStaging` " +
                                                    " ( `NS_ResultStagingID` int(10) unsigned NOT NULL auto_increment, `ScanGuid` varchar(37) NOT NULL, `ScanID` int(10) unsigned NOT NULL, `MachineID` int(10) unsigned NOT NULL, `WMIPropertyID` int(10) unsigned NOT NULL, " +
                                                    "`ResultInstanceID` int(10) unsigned default NULL, `ResultInstance` varchar(512) NOT NULL, `ResultValueID` int(10) unsigned default NULL, `ResultValue` varchar(512) default NULL, `IsUpdate` tinyint(4) default '0', " +
                                                    "`ExpiryDate` datetime NOT NULL, `LastModified` timestamp NOT NULL default CURRENT_TIMESTAMP, PRIMARY KEY  (`NS_ResultStagingID`), KEY `fk_ResultStagingWMIProp` (`WMIPropertyID`), KEY `fk_ResultStagingResultInst` (`ResultInstanceID`), " +
                                                    "KEY `fk_ResultStagingResultValueID` (`ResultValueID`), KEY `IX_NS_ResultStaging_ScanID` (`ScanID`), KEY `IX_NS_ResultStaging_ScanGuid` (`ScanGuid`), KEY `IX_NS_ResultStaging_MachineID_ScanID` (`MachineID`,`ScanID`), " +
                                                    "CONSTRAINT `fk_ResultStagingMachineID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`), CONSTRAINT `fk_ResultStagingResultInst` FOREIGN KEY (`ResultInstanceID`) REFERENCES `NS_ResultInstances` (`ID`), " +
                                                    "CONSTRAINT `fk_ResultStagingResultValueID` FOREIGN KEY (`ResultValueID`) REFERENCES `NS_ResultValues` (`ID`), CONSTRAINT `fk_ResultStagingScanID` FOREIGN KEY (`ScanID`) REFERENCES `NS_Scans` (`ID`), " +
                                                    "CONSTRAINT `fk_ResultStagingWMIProp` FOREIGN KEY (`WMIPropertyID`) REFERENCES `NS_WMIProperties` (`ID`) " +
                                                    ") ENGINE=InnoDB DEFAULT CHARSET=latin1; ";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_WMIClassStatusEnum'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                sqlStoredProcedure = "CREATE TABLE  `NS_WMIClassStatusEnum` " +
                                                     "(   `WMIClassStatusEnumID` smallint(6) NOT NULL,   `WMIClassStatusEnum` varchar(50) NOT NULL,   PRIMARY KEY  (`WMIClassStatusEnumID`) " +
                                                     ") ENGINE=InnoDB DEFAULT CHARSET=latin1;";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_MachineScanClasses'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // The unique key on machine, scan and class allows at most one
                                // class status per machine scan.
                                sqlStoredProcedure = "CREATE TABLE  `NS_MachineScanClasses` " +
                                                     "(`MachineScanClassID` int(11) NOT NULL auto_increment,`MachineID` int(10) unsigned NOT NULL,`ScanID` int(10) unsigned NOT NULL,`WMIClassID` bigint(20) unsigned NOT NULL,`WMIClassStatusEnumID` smallint(6) NOT NULL,PRIMARY KEY  (`MachineScanClassID`)," +
                                                     "UNIQUE KEY `IX_NS_MachineScanClasses` (`MachineID`,`ScanID`,`WMIClassID`),KEY `fk_NS_MachineScanClasses_ScanID` (`ScanID`),KEY `fk_NS_MachineScanClasses_WMIClassID` (`WMIClassID`),KEY `fk_NS_MachineScanClasses_WMIClassStatusEnumID` (`WMIClassStatusEnumID`)," +
                                                     "CONSTRAINT `fk_NS_MachineScanClasses_MachineID` FOREIGN KEY (`MachineID`) REFERENCES `NS_Machines` (`ID`),CONSTRAINT `fk_NS_MachineScanClasses_ScanID` FOREIGN KEY (`ScanID`) REFERENCES `NS_Scans` (`ID`),CONSTRAINT `fk_NS_MachineScanClasses_WMIClassID` FOREIGN KEY (`WMIClassID`) REFERENCES `NS_WMIClasses` (`ID`)," +
                                                     "CONSTRAINT `fk_NS_MachineScanClasses_WMIClassStatusEnumID` FOREIGN KEY (`WMIClassStatusEnumID`) REFERENCES `NS_WMIClassStatusEnum` (`WMIClassStatusEnumID`)) ENGINE=InnoDB DEFAULT CHARSET=latin1;";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            command.CommandText = "SELECT COUNT(*) FROM `INFORMATION_SCHEMA`.`COLUMNS` C where TABLE_SCHEMA=SCHEMA() and TABLE_NAME='NS_ScanProperties'";
                            if ( Convert.ToInt32( command.ExecuteScalar() ) == 0 )
                            {
                                // NS_ScanProperties uses unsigned ScanID and WMIPropertyID to
                                // match the INTEGER UNSIGNED IDs of NS_Scans and NS_WMIProperties.
                                sqlStoredProcedure = "CREATE TABLE  `NS_ScanProperties` " +
                                                     "( `ID` int(11) NOT NULL auto_increment,  `ScanID` int(10) unsigned NOT NULL,  `WMIPropertyID` int(10) unsigned NOT NULL,  PRIMARY KEY  (`ID`), " +
                                                     " KEY `fk_NS_ScanProperties_ScanID` (`ScanID`),  KEY `fk_NS_ScanProperties_WMIPropertyID` (`WMIPropertyID`), " +
                                                     " CONSTRAINT `fk_NS_ScanProperties_ScanID` FOREIGN KEY (`ScanID`) REFERENCES `NS_Scans` (`ID`), " +
                                                     " CONSTRAINT `fk_NS_ScanProperties_WMIPropertyID` FOREIGN KEY (`WMIPropertyID`) REFERENCES `NS_WMIProperties` (`ID`)) ENGINE=InnoDB DEFAULT CHARSET=latin1;";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }

                            // The settings follow the SQL Server branch: MONTHLYDATATTL takes
                            // _MonthsToKeep, and the other three TTL keys become -1 only when it
                            // is -1.
                            sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'MONTHLYDATATTL';";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('MONTHLYDATATTL','" + this._MonthsToKeep + "')";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                if ( this._MonthsToKeep == -1 )
                                {
                                    sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'USERDATATTL';";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();

                                    sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('USERDATATTL','" + -1 + "')";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();

                                    sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'WEEKLYDATATTL';";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();

                                    sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('WEEKLYDATATTL','" + -1 + "')";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();

                                    sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'IDLEDATATTL';";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();

                                    sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('IDLEDATATTL','" + -1 + "')";
                                    command.CommandText = sqlStoredProcedure;
                                    command.ExecuteNonQuery();
                                }

                            // ExpireData_de is created after the settings are written, and called
                            // straight away.
                            command.CommandText = "DROP PROCEDURE IF EXISTS ExpireData_de";
                            command.ExecuteNonQuery();
                            
                            
                            // The MySQL expiry runs as a single transaction, not in weekly steps.
                            // The temporary tables exist only for this session and are dropped
                            // after COMMIT.
                            sqlStoredProcedure = "CREATE PROCEDURE `ExpireData_de`() \n" +
                                "BEGIN \n" +
                                "DECLARE _userDataTTL     INT; \n" +
                                "DECLARE _dailyDataTTL    INT; \n" +
                                "DECLARE _weeklyDataTTL   INT; \n" +
                                "DECLARE _monthlyDataTTL  INT; \n" +
                                "DECLARE _idleDataTTL     INT; \n" +
                
                                "  CREATE TEMPORARY TABLE `Scans` ( \n" +
                                "    ScansID INT NOT NULL auto_increment, \n" +
                                "    ScanID INT NOT NULL, \n" +
                                "    PRIMARY KEY (ScansID) \n" +
                                "  ); \n" +
                
                                "  CREATE TEMPORARY TABLE `Machines` \n" +
                                "  ( \n" +
                                "    MachinesID INT NOT NULL auto_increment, \n" +
                                "    MachineID INT NOT NULL, \n" +
                                "    PRIMARY KEY (MachinesID) \n" +
                                "  ); \n" +
                                "  START TRANSACTION; \n" +
                
                                "    -- Remove expired results from the staging table \n" +
                                "	  DELETE FROM `NS_ResultStaging` WHERE ExpiryDate < NOW(); \n" +
                
                                "  	-- Determine expired on-demand scans RecurrenceType = 1 \n" +
                                "	  SELECT ParamValue into _userDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'USERDATATTL'; \n" +
                                "  	IF ( _userDataTTL IS NULL ) THEN \n" +
                                "	  	SET _userDataTTL = 14; \n" +
                                "    END IF; \n" +
                                "  	INSERT INTO `Scans` ( ScanID ) \n" +
                                "	  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 0 AND DATEDIFF( NOW(), EndTime ) > _userDataTTL; \n" +
                
                                "  	-- Determine expired weekly scans \n" +
                                "	  SELECT ParamValue into _weeklyDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'WEEKLYDATATTL'; \n" +
                                "  	IF ( _weeklyDataTTL IS NULL ) THEN \n" +
                                "	  	SET _weeklyDataTTL = 12; -- 12 weeks by default \n" +
                                "    END IF; \n" +
                                "  	INSERT INTO `Scans` ( ScanID ) \n" +
                                "	  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 1 AND DATE_SUB( NOW(), INTERVAL _weeklyDataTTL WEEK ) > EndTime; \n" +


                                "  	-- Determine expired monthly scans \n" +
                                "	  SELECT ParamValue into _monthlyDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'MONTHLYDATATTL'; \n" +
                                "  	IF ( _monthlyDataTTL IS NULL ) THEN \n" +
                                "	  	SET _monthlyDataTTL = 13; -- 13 months by default \n" +
                                "    END IF; \n" +
                                "  	INSERT INTO `Scans` ( ScanID ) \n" +
                                "	  SELECT ID FROM `NS_Scans` WHERE ScanTypeEnumID = 2 AND DATE_SUB( NOW(), INTERVAL _monthlyDataTTL MONTH ) > EndTime; \n" +


                                "  	-- Determine idle machines \n" +
                                "	  SELECT ParamValue into _idleDataTTL FROM `NS_Settings` WHERE SiteID IS NULL AND ParamKey = 'IDLEDATATTL'; \n" +
                                "  	IF ( _idleDataTTL IS NULL ) THEN \n" +
                                "	  	SET _idleDataTTL = 13; -- 13 months by default \n" +
                                "    END IF; \n" +

                                "  	-- Also remove machines that don't have any valid results within the idle period ( ghosts, re-built machines, etc ) \n" +
                                "	  INSERT INTO `Machines` ( MachineID ) \n" +
                                "  	SELECT MachineID FROM `NS_Results` \n" +
                                "	  WHERE MachineID IN \n" +
                                "  	( \n" +
                                "	  	SELECT MachineID FROM `NS_MachineScans` WHERE ScanID IN \n" +
                                "		  ( \n" +
                                "  			SELECT ID FROM `NS_Scans` WHERE DATE_SUB( NOW(), INTERVAL _idleDataTTL MONTH ) > EndTime \n" +
                                "	  	) AND ScanID NOT IN ( SELECT ScanID FROM `Scans` ) \n" +
                                "  	) \n" +
                                "  	GROUP BY MachineID \n" +
                                "	  HAVING SUM(WMIPropertyID) = 0; \n" +


                                "  	-- Remove any expired scans \n" +
                                "	  DELETE FROM `NS_ScanMembers` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
                                "  	DELETE FROM `NS_MachineScans` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
                                "  	DELETE FROM `NS_MachineScanClasses` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
                                "  	DELETE FROM `NS_ScanProperties` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
                                "    DELETE FROM `NS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "	  DELETE FROM `NS_Results` WHERE ScanID IN ( SELECT ScanID FROM `Scans` ); \n" +
                                "  	DELETE FROM `NS_Scans` WHERE ID IN ( SELECT ScanID FROM `Scans` ); \n" +

                                "  	-- Remove any machines that don't have at least one associated scan \n" +
                                "	  INSERT INTO `Machines` ( MachineID ) \n" +
                                "  	SELECT m.ID FROM `NS_Machines` m WHERE m.ID NOT IN ( SELECT MachineID FROM `NS_MachineScans` ); \n" +
                                "	  -- Re-run this bit to remove orphaned machine results \n" +
                                "  	DELETE FROM `NS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +

                                "	  DELETE FROM `NS_AssignedLicenses` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "  	DELETE FROM `NS_InstalledSoftware` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "	  DELETE FROM `NS_MachineScans` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "	  DELETE FROM `NS_MachineScanClasses` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "  	DELETE FROM `NS_FreeText` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "	  DELETE FROM `NS_SoftwareUsage` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +

                                "  	DELETE FROM `FS_FileAudit` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +
                                "  	DELETE FROM `FS_Results` WHERE MachineID IN ( SELECT MachineID FROM `Machines` ); \n" +

                                "  	DELETE FROM `NS_Machines` WHERE ID IN ( SELECT MachineID FROM `Machines` ); \n" +

                                "    COMMIT; \n" +

                                "    DROP TEMPORARY TABLE `Scans`; \n" +
                                "    DROP TEMPORARY TABLE `Machines`; \n" +

                                "END;";
                            // A weekly scan qualifies when its EndTime is earlier than NOW() less
                            // WEEKLYDATATTL weeks. With -1 the subtraction moves a week into the
                            // future, so every weekly scan ending before a week from now
                            // qualifies. Type 0 scans use DATEDIFF in days, so with -1 any scan
                            // ending today or earlier qualifies. A NULL EndTime never qualifies,
                            // because each comparison with NULL is not true.
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            command.CommandText = "CALL ExpireData_de();";
                            // The procedure commits its own transaction. If it fails, its
                            // temporary tables stay in this session until the connection closes,
                            // and with pooling off the close ends the session.
                            command.ExecuteNonQuery();

                            //End Setting up MySQL

                            sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'VERSIONNUMBER';";
                            command.CommandText = sqlStoredProcedure;
                            command.ExecuteNonQuery();

                            //Update to the current version
                            command.CommandText = "insert into NS_Settings (ParamKey,ParamValue) values ('VERSIONNUMBER','" + this._VersionNumber + "')";
                            command.ExecuteNonQuery();


                            // The four TTL keys go back to 13, 14, 12 and 13 only after the expiry
                            // call and the version row are done. These are the same defaults the
                            // SQL Server branch writes.
                            if ( this._MonthsToKeep == -1 )
                            {
                                UpdateStatus("Updating Settings.", 60);

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'MONTHLYDATATTL';";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('MONTHLYDATATTL','" + 13 + "')";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'USERDATATTL';";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('USERDATATTL','" + 14 + "')";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'WEEKLYDATATTL';";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('WEEKLYDATATTL','" + 12 + "')";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "DELETE FROM NS_Settings WHERE PARAMKEY = 'IDLEDATATTL';";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();

                                sqlStoredProcedure = "insert into NS_Settings (ParamKey,ParamValue) values ('IDLEDATATTL','" + 13 + "')";
                                command.CommandText = sqlStoredProcedure;
                                command.ExecuteNonQuery();
                            }


                            #endregion

                        }
                    }
                    #endregion
                }

				
			}
			catch ( Exception e )
			{
				// The error is wrapped so that the caller reads a single _error, with the original
				// exception kept as the inner exception. Statements that already committed stay
				// committed.
				_error = new Exception( e.Message, e );
			}
			finally
			{
                // The connection is closed in every case, including the early return for a new
                // database.
                if ( connection != null )
                {
                    // For MySQL, with pooling off, closing ends the server session, and any
                    // temporary tables left in it go with the session.
                    connection.Close();
                    connection.Dispose();
                }
			}
			// Finished runs after both success and failure. The caller tells them apart by
			// checking _error.
			Finished();
		}
	}
}
