/*
 * Creates, only where they are missing, the database objects for machine scan data. These are two
 * stored procedures that update and delete a machine, each written for MySQL or SQL Server
 * depending on the connection flags, and the lookup, sequence and machine-scan-class tables. It
 * also holds a run-once migration on settings, keys and an index. Each creator checks for its
 * object first, so repeated calls neither fail on an existing object nor seed rows twice. Table
 * creators fill lists of column, index and foreign key details and pass them to CreateTable.
 * NS_Sequences must exist before NS_SequencesTemp, and NS_Machines, NS_Scans, NS_WMIClasses and
 * NS_WMIClassStatusEnum must exist before NS_MachineScanClasses, because of the foreign keys
 * defined here.
 */
using System;
using iQNetScan.DAL;
using System.Data;
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
    internal partial class CreateNetScanTables : iQDatabase
    {
        #region Procedures

        /// <summary>
        /// Installs the Machine_up procedure, which updates one NS_Machines row by ID under an
        /// exclusive named lock. An AllowNulls flag chooses between overwriting every column and
        /// updating only the columns whose arguments carry a value.
        /// </summary>
        internal void Create_Machine_up()
        {
            // Returns early when the procedure already exists, so the CREATE statement below is
            // only issued against a database that lacks it; the second argument is passed through
            // as is.
            if (this.DoesProcedureExist("Machine_up", Config.dbParam2))
                return;


            // If neither isMySQL nor isSQLServer is set, sql stays empty and that empty text is
            // what reaches ExecuteNonQuery below.
            string sql = "";
            if (this.isMySQL)
            {
                // MySQL body: the update runs only when GET_LOCK on 'NS_Machines' returns 1 within
                // 30 seconds, and a timeout leaves the row unchanged. With AllowNulls = 1 every
                // column takes its argument, NULLs included. Otherwise any argument that is NULL,
                // or that IFNULL(x, 0) = 0 treats as zero, keeps the stored value. A SQL error
                // sets _errorCode through the exit handler and leads to ROLLBACK, followed by a
                // dynamically built CALL whose name carries the _result text so the caller
                // receives an error.
                sql = @"CREATE PROCEDURE `Machine_up`(
  IN MachineID         INT,
  IN SiteID            BIGINT,
  IN Target            VARCHAR(100),
  IN TargetTypeID      BIGINT(20) UNSIGNED,
  IN LastSeen          DATETIME,
  IN Username          VARCHAR(50),
  IN CPU               VARCHAR(20),
  IN RAM               VARCHAR(20),
  IN OS                VARCHAR(100),
  IN ServicePack       VARCHAR(100),
  IN SerialNumber      VARCHAR(100),
  IN IPAddress         VARCHAR(60),
  IN Monitor           CHAR(1),
  IN AllowNulls        TINYINT
)
BEGIN

  DECLARE _result INT DEFAULT 0;
  DECLARE _errorCode INT DEFAULT 0;

  START TRANSACTION;
  BEGIN
    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorCode = 1;
    SELECT GET_LOCK( 'NS_Machines', 30 ) INTO _result FROM DUAL;

    IF ( _result IS NOT NULL AND _result = 1 ) THEN
    IF ( AllowNulls = 1 ) THEN
        -- Nulls are allowed in this context
        UPDATE `NS_Machines` AS m
        SET m.`SiteID` = SiteID,
            m.`Target` = Target,
            m.`TargetTypeID` = TargetTypeID,
            m.`LastSeen` = LastSeen,
            m.`Username` = Username,
            m.`CPU` = CPU,
            m.`RAM` = RAM,
            m.`OS` = OS,
            m.`ServicePack` = ServicePack,
            m.`SerialNumber` = SerialNumber,
            m.`IPAddress` = IPAddress,
            m.`Monitor` = Monitor
        WHERE m.`ID` = MachineID;
      ELSE
        UPDATE `NS_Machines` AS m
        SET m.`SiteID` = CASE WHEN IFNULL( SiteID, 0 ) = 0 THEN m.`SiteID` ELSE SiteID END,
            m.`Target` = CASE WHEN IFNULL( Target, 0 ) = 0 THEN m.`Target` ELSE Target END,
            m.`TargetTypeID` = CASE WHEN IFNULL( TargetTypeID, 0 ) = 0 THEN m.`TargetTypeID` ELSE TargetTypeID END,
            m.`LastSeen` = CASE WHEN IFNULL( LastSeen, 0 ) = 0 THEN m.`LastSeen` ELSE LastSeen END,
            m.`Username` = CASE WHEN IFNULL( Username, 0 ) = 0 THEN m.`Username` ELSE Username END,
            m.`CPU` = CASE WHEN IFNULL( CPU, 0 ) = 0 THEN m.`CPU` ELSE CPU END,
            m.`RAM` = CASE WHEN IFNULL( RAM, 0 ) = 0 THEN m.`RAM` ELSE RAM END,
            m.`OS` = CASE WHEN IFNULL( OS, 0 ) = 0 THEN m.`OS` ELSE OS END,
            m.`ServicePack` = CASE WHEN IFNULL( ServicePack, 0 ) = 0 THEN m.`ServicePack` ELSE ServicePack END,
            m.`SerialNumber` = CASE WHEN IFNULL( SerialNumber, 0 ) = 0 THEN m.`SerialNumber` ELSE SerialNumber END,
            m.`IPAddress` = CASE WHEN IFNULL( IPAddress, 0 ) = 0 THEN m.`IPAddress` ELSE IPAddress END,
            m.`Monitor` = CASE WHEN IFNULL( Monitor, 0 ) = 0 THEN m.`Monitor` ELSE Monitor END
        WHERE `ID` = MachineID;
      END IF;
    END IF;


    SELECT RELEASE_LOCK( 'NS_Machines' ) INTO _result FROM DUAL;
  END;

  IF _errorCode = 0 THEN
    COMMIT;
  ELSE
    ROLLBACK;
    -- SET @ErrMsg = CONCAT( 'CALL `Error encountered updating machine id ', IFNULL( MachineID, 'rerun the transaction`()' ) );
    -- PREPARE Statement FROM @ErrMsg;
    -- EXECUTE Statement;

    SET @ErrMsg = CONCAT( 'CALL `Error encountered updating machine id: ''', _result, '''`()' );
    PREPARE Statement FROM @ErrMsg;
    EXECUTE Statement;
  END IF;

END
";
            }
            else if (this.isSQLServer)
            {
                // SQL Server body: sp_getapplock returns 0 or 1 when the exclusive lock is
                // granted, and only then does the update run. Without AllowNulls, which defaults
                // to 0 so callers may omit it, text arguments equal to '' and numeric arguments
                // equal to 0 keep the stored value. For LastSeen, ISNULL(@LastSeen, 0) compares
                // against the datetime that 0 converts to, 1900-01-01, so a NULL or that date
                // leaves LastSeen unchanged. The CATCH block rolls back, releases the lock and
                // re-raises the original message at its original severity.
                sql = @"CREATE PROCEDURE [dbo].[Machine_up]  
(  
  @MachineID         INT,
  @SiteID            BIGINT,
  @Target            VARCHAR(100),
  @TargetTypeID      BIGINT,
  @LastSeen          DATETIME,
  @Username          VARCHAR(50),
  @CPU               VARCHAR(20),
  @RAM               VARCHAR(20),
  @OS                VARCHAR(100),
  @ServicePack       VARCHAR(100),
  @SerialNumber      VARCHAR(100),
  @IPAddress         VARCHAR(60),
  @Monitor           CHAR(1),
  @AllowNulls        TINYINT = 0
)
AS
 


DECLARE @ErrMsg			NVARCHAR(4000),
		@ErrSeverity	INT,
		@result			INT;
 
BEGIN TRY
	BEGIN TRANSACTION;

	EXEC @result = sp_getapplock @Resource = 'NS_Machines', @LockMode = 'Exclusive';

	IF @result IN ( 0, 1 )
	BEGIN
		IF ( @AllowNulls = 1 )
			-- Nulls are allowed in this context
			UPDATE [NS_Machines]
			SET [SiteID] = @SiteID,
			[Target] = @Target,
			[TargetTypeID] = @TargetTypeID,
			[LastSeen] = @LastSeen,
			[Username] = @Username,
			[CPU] = @CPU,
			[RAM] = @RAM,
			[OS] = @OS,
			[ServicePack] = @ServicePack,
			[SerialNumber] = @SerialNumber,
			[IPAddress] = @IPAddress,
			[Monitor] = @Monitor
			WHERE [ID] = @MachineID;
		ELSE
			UPDATE [NS_Machines]
			SET [SiteID] = CASE WHEN ISNULL( @SiteID, 0 ) = 0 THEN [SiteID] ELSE @SiteID END,
			[Target] = CASE WHEN ISNULL( @Target, '' ) = '' THEN [Target] ELSE @Target END,
			[TargetTypeID] = CASE WHEN ISNULL( @TargetTypeID, 0 ) = 0 THEN [TargetTypeID] ELSE @TargetTypeID END,
			[LastSeen] = CASE WHEN ISNULL( @LastSeen, 0 ) = 0 THEN [LastSeen] ELSE @LastSeen END,
			[Username] = CASE WHEN ISNULL( @Username, '' ) = '' THEN [Username] ELSE @Username END,
			[CPU] = CASE WHEN ISNULL( @CPU, '' ) = '' THEN [CPU] ELSE @CPU END,
			[RAM] = CASE WHEN ISNULL( @RAM, '' ) = '' THEN [RAM] ELSE @RAM END,
			[OS] = CASE WHEN ISNULL( @OS, '' ) = '' THEN [OS] ELSE @OS END,
			[ServicePack] = CASE WHEN ISNULL( @ServicePack, '' ) = '' THEN [ServicePack] ELSE @ServicePack END,
			[SerialNumber] = CASE WHEN ISNULL( @SerialNumber, '' ) = '' THEN [SerialNumber] ELSE @SerialNumber END,
			[IPAddress] = CASE WHEN ISNULL( @IPAddress, '' ) = '' THEN [IPAddress] ELSE @IPAddress END,
			[Monitor] = CASE WHEN ISNULL( @Monitor, '' ) = '' THEN [Monitor] ELSE @Monitor END
			WHERE [ID] = @MachineID;
	END;

	EXEC @result = sp_releaseapplock @Resource = 'NS_Machines';

	COMMIT;
END TRY
BEGIN CATCH
	IF @@TRANCOUNT > 0
		ROLLBACK;

	EXEC @result = sp_releaseapplock @Resource = 'NS_Machines';
 
	SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY(); 
	RAISERROR( @ErrMsg, @ErrSeverity, 1 ); 
END CATCH;
";
            }
            // Sends the dialect-specific CREATE PROCEDURE script chosen above.
            this.ExecuteNonQuery(sql);

        }

        /// <summary>
        /// Installs Machine_de, which removes one machine and every row that points at it in the
        /// scan, result, licence, software, file audit and change tables within a single
        /// transaction.
        /// </summary>
        internal void Create_Machine_de()
        {
            // Existence check as in Create_Machine_up, so an installed procedure is left as it is.
            if (this.DoesProcedureExist("Machine_de", Config.dbParam2))
                return;

            string sql = "";
            if (this.isMySQL)
            {
                // MySQL body: each column is qualified with its table name because an unqualified
                // MachineID inside the procedure would resolve to the parameter and compare it
                // with itself. Child tables are cleared before NS_Machines, with NS_ChangeDetail
                // ahead of NS_Change, so no referencing row remains when the machine row goes.
                sql = @"CREATE PROCEDURE `Machine_de`(
  IN MachineID BIGINT
)
BEGIN
  START TRANSACTION;
  DELETE FROM NS_ResultStaging WHERE NS_ResultStaging.MachineID = MachineID;
  DELETE FROM NS_Results WHERE NS_Results.MachineID = MachineID; 
  DELETE FROM NS_AssignedLicenses WHERE NS_AssignedLicenses.MachineID = MachineID;
  DELETE FROM NS_InstalledSoftware WHERE NS_InstalledSoftware.MachineID = MachineID; 
  DELETE FROM NS_MachineScans WHERE NS_MachineScans.MachineID = MachineID; 
  DELETE FROM NS_MachineScanClasses WHERE NS_MachineScanClasses.MachineID = MachineID; 
  DELETE FROM NS_FreeText WHERE NS_FreeText.MachineID = MachineID;
  DELETE FROM NS_SoftwareUsage WHERE NS_SoftwareUsage.MachineID = MachineID;
  DELETE FROM FS_FileAudit WHERE FS_FileAudit.MachineID = MachineID;
  DELETE FROM FS_Results WHERE FS_Results.MachineID = MachineID;
  DELETE FROM NS_ChangeDetail WHERE NS_ChangeDetail.MachineID = MachineID;
  DELETE FROM NS_Change WHERE NS_Change.MachineID = MachineID;
  DELETE FROM NS_Machines WHERE NS_Machines.ID = MachineID;
  COMMIT;
END
";
            }
            else if (this.isSQLServer)
            {
                // SQL Server body: deletes the same child tables in a slightly different order,
                // again with NS_ChangeDetail before NS_Change and NS_Machines last. Any failure
                // rolls back the whole transaction and is re-raised to the caller with its
                // original message and severity.
                sql = @"CREATE PROCEDURE [dbo].[Machine_de]  
(  
	@MachineID BIGINT 
)  
AS  
 
DECLARE @ErrMsg	NVARCHAR(4000), 
		@ErrSeverity	INT; 
 
BEGIN TRY 
	BEGIN TRANSACTION; 
 
	/*Delete a machine*/ 
	DELETE FROM [NS_ResultStaging] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_ChangeDetail] WHERE MachineID = @MachineID;
	DELETE FROM [NS_Change] WHERE MachineID = @MachineID;
	DELETE FROM [NS_Results] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_AssignedLicenses] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_InstalledSoftware] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_MachineScans] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_MachineScanClasses] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_FreeText] WHERE MachineID = @MachineID; 
	DELETE FROM [NS_SoftwareUsage] WHERE MachineID = @MachineID; 
 
	DELETE FROM [FS_FileAudit] WHERE MachineID = @MachineID; 
	DELETE FROM [FS_Results] WHERE MachineID = @MachineID; 
 
	DELETE FROM [NS_Machines] WHERE ID = @MachineID; 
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
            // Same dialect selection as in Create_Machine_up; an empty script is executed if
            // neither flag is set.
            this.ExecuteNonQuery(sql);
        }

        #endregion
        #region Tables

        /// <summary>
        /// Creates the NS_ScanTypeEnum lookup table and seeds its three rows. Errors are traced and
        /// swallowed, so a failure here does not stop the caller.
        /// </summary>
        internal void Create_ScanTypeEnum()
        {
            try
            {
                // Because this check runs first, the seed rows are only inserted in the call that
                // creates the table; later calls never add or repair rows.
                if (this.DoesTableExist("NS_ScanTypeEnum"))
                    return;
                System.Diagnostics.Trace.WriteLine("Creating (NS_ScanTypeEnum)");
                ArrayList columns = new ArrayList();
                ArrayList indexes = new ArrayList();

                //ID
                iQDatabase.columnDetails col = new iQDatabase.columnDetails("ScanTypeEnumID", "SMALLINT");
                col.NotNull = true;
                col.PrimaryKey = true;
                columns.Add(col);

                //ScanType
                col = new iQDatabase.columnDetails("ScanTypeEnum", "VARCHAR", 50);
                col.NotNull = true;
                columns.Add(col);

                // No indexes or foreign keys are defined: the index slot gets null and the last
                // slot gets the still-empty list.
                this.CreateTable("NS_ScanTypeEnum", columns, null, indexes);

                // Seeds IDs 0, 1 and 2; ScanTypeEnumID is the primary key, so inserting them again
                // would fail on duplicates.
                base.ExecuteNonQuery("INSERT INTO NS_ScanTypeEnum (ScanTypeEnumID, ScanTypeEnum) VALUES (0, 'User');");
                base.ExecuteNonQuery("INSERT INTO NS_ScanTypeEnum (ScanTypeEnumID, ScanTypeEnum) VALUES (1, 'Weekly (Archived)');");
                base.ExecuteNonQuery("INSERT INTO NS_ScanTypeEnum (ScanTypeEnumID, ScanTypeEnum) VALUES (2, 'Monthly (Archived)');");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_ScanTypeEnum)");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// One-time migration guarded by the global CHECK_KEYS setting, the row with a NULL SiteID.
        /// The first run finds no row or a value other than 'N', writes 'N' and does the work.
        /// Every later run sees 'N' and returns at once.
        /// </summary>
        internal void RemoveForeignKeyCascades()
        {

            // A null result is treated as no setting row yet, and one is inserted with the value
            // 'N'.
            var checkKeys = this.ExecuteScalar("SELECT ParamValue FROM NS_Settings WHERE SiteID IS NULL AND ParamKey = 'CHECK_KEYS'");
            if (checkKeys == null)
                this.ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'CHECK_KEYS', 'N')");
            else if (checkKeys.ToString() == "N")
                return;
            else
                this.ExecuteNonQuery("UPDATE NS_Settings SET ParamValue = 'N' WHERE ParamKey='CHECK_KEYS' AND SiteID IS NULL");

            // Sets the thread settings to 8 for every row with these keys, whatever its SiteID,
            // and does so before the transaction below begins.
            this.ExecuteNonQuery("UPDATE NS_Settings SET ParamValue = 8 WHERE ParamKey = 'MAXTHREADS'");
            this.ExecuteNonQuery("UPDATE NS_Settings SET ParamValue = 8 WHERE ParamKey = 'INITIALTHREADCOUNT'");

            // Trigger replacement and index creation run inside this transaction, which is
            // committed at the end of the method.
            this.BeginTransaction();


            // Only SQL Server gets the trigger-to-constraint swap; the index step after this block
            // runs on both platforms.
            if (!this.isMySQL && this.isSQLServer)
            {


                // Each trigger is handled in its own try block, so failing to convert one table is
                // traced and the remaining tables are still attempted. Within a block the trigger
                // is dropped first and the foreign key added after, and only when the trigger
                // exists.
                try
                {
                    if (this.DoesTriggerExist("trig_StandardsSiteID"))
                    {
                        this.ExecuteNonQuery("DROP TRIGGER trig_StandardsSiteID;", true);
                        this.ExecuteNonQuery("ALTER TABLE NS_Standards ADD CONSTRAINT fk_StandardsSiteID FOREIGN KEY (SiteID) REFERENCES IQ_Sites(ID);", true);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to update keys for NS_Standards, " + ex.Message);
                }

                try
                {
                    if (this.DoesTriggerExist("trig_GroupStdGroup"))
                    {
                        this.ExecuteNonQuery("DROP TRIGGER trig_GroupStdGroup;", true);
                        this.ExecuteNonQuery("ALTER TABLE NS_GroupStandards ADD CONSTRAINT fk_GroupStdGroup FOREIGN KEY (GroupID) REFERENCES NS_Groups(ID);", true);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to update keys for NS_GroupStandards, " + ex.Message);
                }

                try
                {
                    if (this.DoesTriggerExist("trig_MachineSiteID"))
                    {
                        this.ExecuteNonQuery("DROP TRIGGER trig_MachineSiteID;", true);
                        this.ExecuteNonQuery("ALTER TABLE NS_Machines ADD CONSTRAINT fk_MachineSiteID FOREIGN KEY (SiteID) REFERENCES IQ_Sites(ID);", true);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to update keys for NS_Machines, " + ex.Message);
                }

                try
                {
                    if (this.DoesTriggerExist("trig_ResultsMachine"))
                    {
                        this.ExecuteNonQuery("DROP TRIGGER trig_ResultsMachine;", true);
                        this.ExecuteNonQuery("ALTER TABLE NS_Results ADD CONSTRAINT fk_ResultsMachine FOREIGN KEY (MachineID) REFERENCES NS_Machines(ID);", true);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to update keys for NS_Results, " + ex.Message);
                }
                try
                {
                    if (this.DoesTriggerExist("trig_MachineScanScan"))
                    {
                        this.ExecuteNonQuery("DROP TRIGGER trig_MachineScanScan;", true);
                        this.ExecuteNonQuery("ALTER TABLE NS_MachineScans ADD CONSTRAINT fk_MachineScanScan FOREIGN KEY (ScanID) REFERENCES NS_Scans(ID);", true);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Unable to update keys for NS_MachineScans, " + ex.Message);
                }
            }

            // Adds a composite index on NS_Results over MachineID then ScanID unless one with this
            // name already exists.
            if (!this.DoesIndexExist("NS_Results", "ix_NS_Results_MachineID_ScanID"))
                this.CreateIndex("NS_Results", new iQDatabase.indexDetails("ix_NS_Results_MachineID_ScanID", false, new string[] { "MachineID", "ScanID" }));

            this.CommitTransaction();
        }

        /// <summary>
        /// Creates NS_Sequences, a table of named counters keyed by Name, and seeds eleven counters
        /// at 0. If the table already exists, only a missing 'SiteID' row is added and nothing else
        /// is checked. Errors are traced and swallowed.
        /// </summary>
        internal void Create_Sequences()
        {

            try
            {
                if (this.DoesTableExist("NS_Sequences"))
                {
                    // The lookup is an exact, case-sensitive string match against the names
                    // GetSequences returned.
                    if (!this.GetSequences("NS_Sequences").Contains("SiteID"))
                    {
                        this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SiteID', 0)");
                    }
                    return;
                }

                System.Diagnostics.Trace.WriteLine("Creating NS_Sequences)");
                ArrayList columns = new ArrayList();
                ArrayList indexes = new ArrayList();

                iQDatabase.columnDetails col = new iQDatabase.columnDetails("Name", "VARCHAR", 50);
                col.NotNull = true;
                col.PrimaryKey = true;
                columns.Add(col);

                col = new iQDatabase.columnDetails("CurrentValue", "BIGINT");
                col.NotNull = true;
                col.PrimaryKey = false;
                // CurrentValue is unsigned, so every counter starts at 0 and cannot go negative.
                col.Unsigned = true;
                columns.Add(col);

                this.CreateTable("NS_Sequences", columns, null, indexes);

                // These names must be present before Create_SequencesTemp runs, because its Name
                // column has a foreign key to NS_Sequences.Name.
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SiteID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('GroupID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('StandardID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SoftwareID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('MachineID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SoftwareCategoryID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ScanID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('TemplateID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultValueID', 0)");
                this.ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultInstanceID', 0)");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_Sequences)");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Creates NS_SequencesTemp with Name, GUID and CurrentValue and seeds the same eleven
        /// names with GUID 'FIRST' and value 0. It must run after Create_Sequences because of the
        /// foreign key on Name. Existing tables only get a missing 'SiteID' row back.
        /// </summary>
        internal void Create_SequencesTemp()
        {
            try
            {
                if (this.DoesTableExist("NS_SequencesTemp"))
                {
                    if (!this.GetSequences("NS_SequencesTemp").Contains("SiteID"))
                    {
                        this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SiteID', 'FIRST', 0)");
                    }
                    return;
                }

                System.Diagnostics.Trace.WriteLine("Creating NS_SequencesTemp)");
                ArrayList columns = new ArrayList();
                // This table defines no primary key and no index, only the foreign key below.
                ArrayList foreignKeys = new ArrayList();

                iQDatabase.columnDetails col = new iQDatabase.columnDetails("Name", "VARCHAR", 50);
                col.NotNull = true;
                columns.Add(col);

                col = new iQDatabase.columnDetails("GUID", "CHAR", 32);
                col.NotNull = true;
                columns.Add(col);

                col = new iQDatabase.columnDetails("CurrentValue", "BIGINT");
                col.NotNull = true;
                col.Unsigned = true;
                columns.Add(col);

                // NoAction on both actions means an NS_Sequences name cannot be removed while a
                // row here still refers to it.
                foreignKeys.Add(new iQDatabase.foreignKeyDetails("fk_SeqTempSeq", "Name", "NS_Sequences", "Name", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));

                // The index slot is null, and the foreign key list goes in the last slot.
                this.CreateTable("NS_SequencesTemp", columns, null, foreignKeys);

                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SiteID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('GroupID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('StandardID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SoftwareID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('MachineID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SoftwareCategoryID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ScanID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('TemplateID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultValueID', 'FIRST', 0)");
                this.ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultInstanceID', 'FIRST', 0)");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_SequencesTemp)");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }


        /// <summary>
        /// Returns the Name values of the given table as strings. On any error the failure is
        /// traced and the names read so far are returned, possibly none. Callers would then treat
        /// 'SiteID' as missing and try to insert it.
        /// </summary>
        private ArrayList GetSequences(string Table)
        {
            ArrayList sequences = new ArrayList();
            try
            {
                DataSet ds = new DataSet();
                // The table name is joined into the SQL text, so only the fixed table names used
                // in this class are passed here.
                string sql = this.FormatSQL("select Name from " + Table);

                base.FillDataset(sql, ds, "Sequences");
                foreach (DataRow row in ds.Tables["Sequences"].Rows)
                {
                    sequences.Add(Utils.GetString(row["Name"]));
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            return sequences;
        }

        /// <summary>
        /// Creates NS_MachineScanClasses, which links a machine, a scan and a WMI class to a
        /// status. It has an auto-increment key, an index over the three link columns, and four
        /// foreign keys. All referenced tables must already exist when this runs.
        /// </summary>
        internal void Create_MachineScanClasses()
        {
            try
            {
                if (this.DoesTableExist("NS_MachineScanClasses"))
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_MachineScanClasses)");
                ArrayList columns = new ArrayList();
                ArrayList indexes = new ArrayList();
                ArrayList foreignKeys = new ArrayList();

                iQDatabase.columnDetails col;

                //MachineScanClassID
                col = new iQDatabase.columnDetails("MachineScanClassID", "INT");
                col.NotNull = true;
                col.PrimaryKey = true;
                col.AutoIncrement = true;
                columns.Add(col);

                //MachineID
                col = new iQDatabase.columnDetails("MachineID", "INT");
                col.Unsigned = true;
                col.NotNull = true;
                columns.Add(col);

                //ScanID
                col = new iQDatabase.columnDetails("ScanID", "INT");
                col.Unsigned = true;
                col.NotNull = true;
                columns.Add(col);

                //WMIClassID
                col = new iQDatabase.columnDetails("WMIClassID", "BIGINT");
                col.Unsigned = true;
                col.NotNull = true;
                columns.Add(col);

                //WMIClassStatusEnumID
                col = new iQDatabase.columnDetails("WMIClassStatusEnumID", "SMALLINT");
                col.NotNull = true;
                columns.Add(col);

                //Indexes
                indexes.Add(new iQDatabase.indexDetails("IX_NS_MachineScanClasses", true, new string[] { "MachineID", "ScanID", "WMIClassID" }));

                //ForeignKeys
                foreignKeys.Add(new iQDatabase.foreignKeyDetails("fk_NS_MachineScanClasses_MachineID", "MachineID", "NS_Machines", "ID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));
                foreignKeys.Add(new iQDatabase.foreignKeyDetails("fk_NS_MachineScanClasses_ScanID", "ScanID", "NS_Scans", "ID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));
                foreignKeys.Add(new iQDatabase.foreignKeyDetails("fk_NS_MachineScanClasses_WMIClassID", "WMIClassID", "NS_WMIClasses", "ID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));
                foreignKeys.Add(new iQDatabase.foreignKeyDetails("fk_NS_MachineScanClasses_WMIClassStatusEnumID", "WMIClassStatusEnumID", "NS_WMIClassStatusEnum", "WMIClassStatusEnumID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));


                // Unlike the other creators, this call fills both the index slot and the foreign
                // key slot.
                base.CreateTable("NS_MachineScanClasses", columns, indexes, foreignKeys);

                System.Diagnostics.Trace.WriteLine("Table Created (NS_MachineScanClasses)");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        #endregion
    }
}
