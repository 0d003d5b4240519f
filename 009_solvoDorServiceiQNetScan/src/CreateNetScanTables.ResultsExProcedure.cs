/*
 * Installs, on MySQL or SQL Server, a stored procedure named ResultEx_cr. The procedure takes one
 * scan GUID and moves that scan's rows out of NS_ResultStaging into the permanent result tables.
 * The single method drops any existing copy, picks the dialect text from the isMySQL and
 * isSQLServer flags of iQDatabase, and sends it through ExecuteNonQuery. Inside the procedure the
 * data passes through four stages in a fixed order: resolving instance and value ids, saving the
 * on-demand scan, folding the rows into a weekly aggregate scan, and folding them into a monthly
 * aggregate scan with change tracking. The staging rows for the GUID are deleted only when every
 * stage has succeeded.
 */
using solvoDor;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
    partial class CreateNetScanTables : iQDatabase
    {
        #region Privates

        /// <summary>
        /// Relies on DoesProcedureExist and ExecuteNonQuery from the base class, so the connection
        /// must already point at the target database. The drop runs first because CREATE PROCEDURE
        /// fails when a procedure with that name already exists. Because of that, calling this
        /// method again replaces the procedure instead of raising an error. When neither dialect
        /// flag is set, an existing procedure is still dropped but nothing is created in its place.
        /// Config.dbParam2 is passed to the existence check unchanged.
        /// </summary>
        internal void Create_ResultsEx_cr()
        {
            // Stays empty unless one of the two dialect branches fills it. The Length check before
            // ExecuteNonQuery relies on that to skip execution for any other database type.
            string _sql = "";

            // Remove any previous versions of these stored procedures
            if (DoesProcedureExist("ResultEx_cr", Config.dbParam2)) ExecuteNonQuery("DROP PROCEDURE ResultEx_Cr");

            // isMySQL is tested first, so if both flags were true the MySQL text would win and the
            // SQL Server branch would never be reached. In both bodies, the IsUpdate flag marks
            // staging rows that already exist for the target scan. The on-demand save skips those
            // rows. The weekly and monthly saves instead delete the matching stored rows and
            // reinsert every staging row, so the aggregate scans hold the latest values. RAM is
            // the property 112 value divided by 1048576 and floored, so 8589934592 becomes 8192.
            if (isMySQL)
            {
                // The temporary tables are created before the empty-GUID check and dropped at the
                // end. MachineStaging2 and ChangeStaging2 hold copies because MySQL cannot open
                // one temporary table twice in a single statement. Each stage runs in its own
                // transaction, with an EXIT handler that sets that stage's error flag. A set flag
                // rolls the stage back and executes a statement built from @ErrMsg. New instances
                // and values are inserted under GET_LOCK, which returns 1 when granted. The code
                // checks again after taking the lock, because another session may have inserted
                // the same rows in the meantime. WEEKDAY maps Monday 0 to 2 and Sunday 6 to 1.
                // With WEEKSTART set to MONDAY (2), a Wednesday scan (4) gets a week starting two
                // days earlier at 00:00:00.
                _sql = @"CREATE PROCEDURE `ResultEx_cr`( 
  IN ScanGuid    CHAR(37) 
) 
proc_resultex_cr : BEGIN 
 
  DECLARE _ScanGuid          CHAR(37); 
  DECLARE _MachineID         INT; 
  DECLARE _ScanID            INT; 
  DECLARE _scannerID         CHAR(32); 
  DECLARE _siteID            INT; 
  DECLARE _startDate         DATETIME; 
  DECLARE _endDate           DATETIME; 
  DECLARE _startOfWeek       INT; 
  DECLARE _scanDate          DATETIME; 
  DECLARE _templateID        INT; 
  DECLARE _result            INT; 
  DECLARE _weeklyScanID      INT; 
  DECLARE _monthlyScanID     INT; 
  DECLARE _weekday           INT; 
  DECLARE _statusEnumID      SMALLINT; 
  DECLARE _subStatusEnumID   SMALLINT; 
  DECLARE _monitored         TINYINT; 
  DECLARE _ChangeID          INT; 
  DECLARE _scanError         VARCHAR(255); 
  DECLARE _errorSetup        BIT DEFAULT 0; 
  DECLARE _errorDaily        BIT DEFAULT 0; 
  DECLARE _errorWeekly       BIT DEFAULT 0; 
  DECLARE _errorMonthly      BIT DEFAULT 0; 
  DECLARE _Error             VARCHAR(4000); 
  DECLARE _MinSequence       INT; 
  DECLARE _MaxSequence       INT; 
  DECLARE _MaxScanID	       INT; 
 
 
 
  CREATE TEMPORARY TABLE `MachineStaging` 
  ( 
    MachineStagingID INT NOT NULL auto_increment, 
    WMIPropertyID INT NOT NULL, 
    ResultInstanceID INT DEFAULT NULL, 
    ResultInstance VARCHAR(512) NOT NULL, 
    ResultValueID INT DEFAULT NULL, 
    ResultValue VARCHAR(512), 
    IsUpdate BIT DEFAULT 0, 
    KEY idx_a (WMIPropertyID), 
    KEY idx_b (ResultInstance), 
    KEY idx_c (ResultValue), 
    PRIMARY KEY (MachineStagingID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  CREATE TEMPORARY TABLE `ChangeStaging` 
  ( 
    ChangeStagingID INT NOT NULL auto_increment, 
    WMIPropertyID INT NOT NULL, 
    ResultInstanceID INT DEFAULT NULL, 
    ResultValueID INT DEFAULT NULL, 
    KEY idx_a (WMIPropertyID), 
    PRIMARY KEY (ChangeStagingID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  CREATE TEMPORARY TABLE `ChangeDetail` 
  ( 
    ChangeDetailID INT NOT NULL auto_increment, 
    ChangeEnumID SMALLINT NOT NULL, 
    WMIPropertyID INT NOT NULL, 
    ResultInstanceID INT NOT NULL, 
    ResultValueID INT DEFAULT NULL, 
    PreviousResultValueID INT DEFAULT NULL, 
    KEY idx_a (WMIPropertyID), 
    PRIMARY KEY (ChangeDetailID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  CREATE TEMPORARY TABLE `WMIProperties` 
  ( 
    WMIPropertiesID INT NOT NULL auto_increment, 
    WMIPropertyID INT NOT NULL, 
    ScanID INT, 
    MachineWMIClassStatusEnumID INT, 
    ChangeWMIClassStatusEnumID INT, 
    KEY idx_a (WMIPropertyID), 
    PRIMARY KEY (WMIPropertiesID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  CREATE TEMPORARY TABLE `MachineUpdate` 
  ( 
    MachineUpdateID INT NOT NULL auto_increment, 
    WMIPropertyID INT NOT NULL, 
    ResultInstanceID INT NOT NULL, 
    KEY idx_a (WMIPropertyID), 
    PRIMARY KEY (MachineUpdateID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  CREATE TEMPORARY TABLE `WMICheck` 
  ( 
    WMICheckID INT NOT NULL auto_increment, 
    `Name` VARCHAR(255), 
    PRIMARY KEY (WMICheckID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
  CREATE TEMPORARY TABLE `MachineStaging2` 
  ( 
    MachinesID INT NOT NULL auto_increment, 
    MachineStagingID INT NOT NULL, 
    PRIMARY KEY (MachinesID) 
  ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
 
  IF ScanGuid IS NULL OR ScanGuid = '' THEN 
    LEAVE proc_resultex_cr; 
  END IF; 
 
  SET _ScanGuid = ScanGuid; -- Remove abiguity for MySQL engine 
 
  IF ( SELECT COUNT(*) FROM `NS_ResultStaging` s WHERE s.ScanGuid = _ScanGuid ) = 0 THEN 
	  SET @ErrMsg = CONCAT( 'CALL `No results found in NS_ResultStaging maching ScanGuid: ''', _ScanGuid, '''`()' ); 
    PREPARE Statement FROM @ErrMsg; 
    EXECUTE Statement; 
  END IF; 
 
  SELECT MIN( s.MachineID ) INTO _MachineID FROM `NS_ResultStaging` s WHERE s.ScanGuid = _ScanGuid; 
  IF _MachineID IS NULL THEN 
    CALL `MachineID could not be retrieved from NS_ResultStaging`(); 
  END IF; 
 
  SELECT MIN( s.ScanID ) INTO _ScanID FROM `NS_ResultStaging` s WHERE s.ScanGuid = _ScanGuid; 
  IF _ScanID IS NULL THEN 
	  CALL `ScanID could not be retrieved from NS_ResultStaging`(); 
  END IF; 
 
  SELECT s.StartTime INTO _scanDate FROM `NS_Scans` s WHERE s.ID = _ScanID; 
  IF _scanDate IS NULL THEN 
	  CALL `Scan Date could not be retrieved from NS_Scans`(); 
  END IF; 
 
  SELECT s.TemplateID INTO _templateID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
  IF _templateID IS NULL THEN 
	  CALL `TemplateID could not be retrieved from NS_Scans`(); 
  END IF; 
 
  SELECT CASE WHEN m.Monitor = 'Y' THEN 1 ELSE 0 END AS Monitored INTO _monitored FROM `NS_Machines` m WHERE m.ID = _MachineID; 
  IF _monitored IS NULL THEN 
	  CALL `Monitor value could not be retrieved from NS_Machines`(); 
  END IF; 
 
  INSERT INTO `MachineStaging` ( WMIPropertyID, ResultInstance, ResultValue ) 
  SELECT s.WMIPropertyID, s.ResultInstance, s.ResultValue FROM `NS_ResultStaging` s WHERE s.ScanGuid = _ScanGuid; 
 
 
  START TRANSACTION; 
  BEGIN 
    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorSetup = 1; 
    SELECT ( CASE WEEKDAY( _scanDate ) WHEN 6 THEN 1 WHEN 0 THEN 2 WHEN 1 THEN 3 WHEN 2 THEN 4 WHEN 3 THEN 5 WHEN 4 THEN 6 WHEN 5 THEN 7 END ) INTO _weekday; 
 
 
  	-- Check if we have any ResultInstances to be inserted 
	  IF ( SELECT COUNT(t.ResultInstance) FROM `MachineStaging` t WHERE t.ResultInstance NOT IN ( SELECT i.Instance FROM `NS_ResultInstances` i ) ) > 0 THEN 
      SELECT GET_LOCK( 'NS_ResultInstances', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_ResultInstances with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
	  	ELSE 
		  	IF ( SELECT COUNT(t.ResultInstance) FROM `MachineStaging` t WHERE t.ResultInstance NOT IN ( SELECT i.Instance FROM `NS_ResultInstances` i ) ) > 0 THEN 
			  	-- Create New result instance rows 
  				INSERT INTO `NS_ResultInstances` ( Instance ) 
	  			SELECT DISTINCT t.ResultInstance FROM `MachineStaging` t WHERE t.ResultInstance NOT IN ( SELECT i.Instance FROM `NS_ResultInstances` i ) FOR UPDATE; 
		  	END IF; 
 
        SELECT RELEASE_LOCK( 'NS_ResultInstances' ) INTO _result FROM DUAL; 
	  	END IF; 
  	END IF; 
 
  	-- Retrieve the newly created result instance id's 
	  UPDATE `MachineStaging` t SET t.ResultInstanceID = ( SELECT i.ID FROM `NS_ResultInstances` i WHERE i.Instance = t.ResultInstance LIMIT 1 ); 
 
 
    -- Check if we have any ResultValues to be inserted 
	  IF ( SELECT COUNT(t.ResultValue) FROM `MachineStaging` t WHERE t.ResultValue NOT IN ( SELECT v.ResultValue FROM `NS_ResultValues` v WHERE v.ResultValue IS NOT NULL ) ) > 0 THEN 
      SELECT GET_LOCK( 'NS_ResultValues', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_ResultValues with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
	  	ELSE 
    	  IF ( SELECT COUNT(t.ResultValue) FROM `MachineStaging` t WHERE t.ResultValue NOT IN ( SELECT v.ResultValue FROM `NS_ResultValues` v WHERE v.ResultValue IS NOT NULL ) ) > 0 THEN 
  				-- Create New result value rows 
	  			INSERT INTO `NS_ResultValues` ( ResultValue ) 
		  		SELECT DISTINCT t.ResultValue FROM `MachineStaging` t WHERE t.ResultValue NOT IN ( SELECT v.ResultValue FROM `NS_ResultValues` v WHERE v.ResultValue IS NOT NULL ) FOR UPDATE; 
 
  				-- Create a Null result value if required 
	  			IF ( SELECT COUNT(*) FROM `NS_ResultValues` v WHERE v.ResultValue IS NULL ) = 0 THEN 
		  			INSERT INTO `NS_ResultValues` ( ResultValue ) VALUES ( NULL ); 
          END IF; 
		  	END IF; 
 
        SELECT RELEASE_LOCK( 'NS_ResultValues' ) INTO _result FROM DUAL; 
	  	END IF; 
  	END IF; 
 
  	-- Retrieve the newly created result value id's 
	  UPDATE `MachineStaging` t SET t.ResultValueID = ( SELECT v.ID FROM `NS_ResultValues` v WHERE v.ResultValue = t.ResultValue ); 
	  -- result values can be null so we need to explicitly join on nulls as well 
	  UPDATE `MachineStaging` t SET t.ResultValueID = ( SELECT v.ID FROM `NS_ResultValues` v WHERE v.ResultValue IS NULL ) WHERE t.ResultValue IS NULL; 
 
  END; 
 
  SELECT RELEASE_LOCK( 'NS_ResultInstances' ) INTO _result FROM DUAL; 
  SELECT RELEASE_LOCK( 'NS_ResultValues' ) INTO _result FROM DUAL; 
 
  IF _errorSetup = 0 THEN 
    COMMIT; 
  ELSE 
    ROLLBACK; 
    SET _errorSetup = 1; 
    SET @ErrMsg = CONCAT( 'CALL `Error encountered during setup ', IFNULL( @ErrMsg, 'rerun the transaction`()' ) ); 
    PREPARE Statement FROM @ErrMsg; 
    EXECUTE Statement; 
  END IF; 
 
 
 
  START TRANSACTION; 
  BEGIN 
    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorDaily = 1; 
    -- ****************************************************************************************************************************************************** 
    -- begin on-demand save 
    -- ****************************************************************************************************************************************************** 
 
	  -- Determine which rows should be inserted into the results for this scan, i.e. don't duplicate data! Updates are currently discarded. 
	  DELETE FROM `MachineUpdate`; 
 
    INSERT INTO `MachineUpdate` ( WMIPropertyID, ResultInstanceID ) 
  	SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM `MachineStaging` s 
	  JOIN `NS_Results` r ON r.MachineID = _MachineID AND r.ScanID = _ScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID; 
 
	  UPDATE `MachineStaging` s SET s.IsUpdate = 1 
  	WHERE s.WMIPropertyID IN ( SELECT WMIPropertyID FROM `MachineUpdate` ); 
 
 
    IF EXISTS( SELECT ResultInstanceID FROM `MachineStaging` WHERE ResultInstanceID IS NULL ) THEN 
  	  SET @ErrMsg = CONCAT( 'ResultInstanceID IS NULL, ResultInstance was ''', ( SELECT IFNULL( ResultInstance, 'NULL' ) FROM `MachineStaging` WHERE ResultInstanceID IS NULL LIMIT 1 ), '''`();' ); 
      CALL `bail_resultex_cr`(); 
    END IF; 
 
 
    IF EXISTS( SELECT ResultValueID FROM `MachineStaging` WHERE ResultValueID IS NULL ) THEN 
  	  SET @ErrMsg = CONCAT( 'ResultValueID IS NULL, ResultValue was ''', ( SELECT IFNULL( ResultValue, 'NULL' ) FROM `MachineStaging` WHERE ResultValueID IS NULL LIMIT 1 ), '''`();' ); 
      CALL `bail_resultex_cr`(); 
    END IF; 
 
 
    SELECT GET_LOCK( 'NS_Results', 30 ) INTO _result FROM DUAL; 
 
		IF ( _result IS NULL OR _result <> 1 ) THEN 
  	  SET @ErrMsg = CONCAT( 'Could not lock NS_Results with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
      CALL `bail_resultex_cr`(); 
  	ELSE 
      -- Insert the results into the scan 
      INSERT INTO `NS_Results` ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID ) 
    	SELECT _ScanID, _MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM `MachineStaging` s WHERE s.IsUpdate = 0 FOR UPDATE; 
 
      SELECT RELEASE_LOCK( 'NS_Results' ) INTO _result FROM DUAL; 
    END IF; 
 
 
    -- Validate the scan status and substatus values 
    SET _statusEnumID = NULL; 
    SET _subStatusEnumID = NULL; 
    SET _scanError = NULL; 
    SELECT m.StatusEnumID, m.SubStatusEnumID, m.Error INTO _statusEnumID, _subStatusEnumID, _scanError FROM `NS_MachineScans` m WHERE m.ScanID = _ScanID AND m.MachineID = _MachineID; 
 
 
  	IF ( _templateID = 0 ) THEN -- If default template 
	  	INSERT INTO `WMICheck` ( `Name` ) 
  		SELECT DISTINCT c.`Name` FROM `NS_WMIProperties` p 
					  INNER JOIN `NS_WMIClasses` c ON c.ID = p.WMIClassID 
				  	INNER JOIN `NS_Machines` m ON m.ID = _MachineID 
			  		WHERE c.IsDefault = 'Y' AND p.IsDefault = 'Y' 
		  			AND p.ID NOT IN ( SELECT WMIPropertyID FROM `MachineStaging` ) AND _statusEnumID = 0; 
  	ELSE -- If custom template 
	  	INSERT INTO `WMICheck` ( `Name` ) 
  		SELECT DISTINCT c.`Name` FROM `NS_WMIProperties` p 
					  INNER JOIN `NS_WMIClasses` c ON c.ID = p.WMIClassID 
				  	INNER JOIN `NS_Machines` m ON m.ID = _MachineID 
			  		INNER JOIN `NS_TemplateMembers` tm ON tm.WMIPropertyID = p.ID 
		  			WHERE p.ID NOT IN ( SELECT WMIPropertyID FROM `MachineStaging` ) 
	  				AND _statusEnumID = 0 AND tm.TemplateID = _templateID; 
    END IF; 
 
  	IF EXISTS ( SELECT * FROM `WMICheck` ) THEN 
		  SET _scanError = 'Some information was not retrieved: '; 
	  	SELECT MIN( WMICheckID ), MAX( WMICheckID ) INTO _MinSequence, _MaxSequence FROM `WMICheck`; 
  		WHILE ( _MinSequence <= _MaxSequence ) DO 
		  	SET _scanError = CONCAT( _scanError, ( SELECT RIGHT( `Name`, LENGTH( `Name` ) - 6 ) FROM `WMICheck` WHERE WMICheckID = _MinSequence ), ', ' ); 
	  		SET _MinSequence = _MinSequence + 1; 
  		END WHILE; 
		  SET _scanError = LEFT( _scanError, LENGTH( _scanError ) - 2 ); 
      SET _subStatusEnumID = 1; 
	  	UPDATE `NS_MachineScans` SET SubstatusEnumID = _subStatusEnumID, Error = CONCAT( Error, '. ', _scanError ) WHERE MachineID = _MachineID AND ScanID = _ScanID; 
  	END IF; 
 
 
  	-- Update the hardware details if they were retrieved 
    SELECT GET_LOCK( 'NS_Machines', 30 ) INTO _result FROM DUAL; 
 
		IF ( _result IS NULL OR _result <> 1 ) THEN 
  	  SET @ErrMsg = CONCAT( 'Could not lock NS_Machines with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
      CALL `bail_resultex_cr`(); 
  	ELSE 
 
 
  	  UPDATE `NS_Machines` m 
        SET m.Username = ( SELECT IFNULL( r.ResultValue, m.Username ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 113 LIMIT 1 FOR UPDATE ) 
	    	WHERE m.ID = _MachineID; 
 
      UPDATE `NS_Machines` m SET m.LastSeen = _scanDate WHERE m.ID = _MachineID; 
 
  	  UPDATE `NS_Machines` m 
	  	  SET m.CPU = ( SELECT IFNULL( r.ResultValue, m.CPU ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 526 LIMIT 1 FOR UPDATE ) 
	    	WHERE m.ID = _MachineID; 
 
  	  UPDATE `NS_Machines` m 
	  	  SET m.RAM = ( SELECT IFNULL( FLOOR( CAST(r.ResultValue AS UNSIGNED ) / 1048576 ), m.RAM ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 112 LIMIT 1 FOR UPDATE ) 
        WHERE m.ID = _MachineID; 
 
  	  UPDATE `NS_Machines` m 
	  	  SET m.OS = ( SELECT IFNULL( r.ResultValue, m.OS ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 260 LIMIT 1 FOR UPDATE ) 
	    	WHERE m.ID = _MachineID; 
 
  	  UPDATE `NS_Machines` m 
	  	  SET m.ServicePack = ( SELECT IFNULL( r.ResultValue, m.ServicePack ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 265 LIMIT 1 FOR UPDATE ) 
	    	WHERE m.ID = _MachineID; 
 
  	  UPDATE `NS_Machines` m 
	  	  SET m.SerialNumber = ( SELECT IFNULL( r.ResultValue, m.SerialNumber ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 18 LIMIT 1 FOR UPDATE ) 
	    	WHERE m.ID = _MachineID; 
 
	    UPDATE `NS_Machines` m 
		    SET m.IPAddress = ( SELECT IFNULL( r.ResultValue, m.IPAddress ) FROM `MachineStaging` r WHERE r.WMIPropertyID = 209 AND r.ResultValue NOT IN ( '0.0.0.0', '0.0.0.0,' ) LIMIT 1 FOR UPDATE ) 
  	  	WHERE m.ID = _MachineID; 
 
    END IF; 
 
    SELECT RELEASE_LOCK( 'NS_Machines' ) INTO _result FROM DUAL; 
  	-- ****************************************************************************************************************************************************** 
	  -- end on-demand save 
  	-- ****************************************************************************************************************************************************** 
  END; 
 
 
  IF _errorDaily = 0 THEN 
    COMMIT; 
  ELSE 
    ROLLBACK; 
    SET _errorDaily = 1; 
    SET @ErrMsg = CONCAT( 'CALL `Error encountered during on-demand save ', IFNULL( @ErrMsg, 'rerun the transaction`()' ) ); 
    PREPARE Statement FROM @ErrMsg; 
    EXECUTE Statement; 
  END IF; 
 
 
 
  START TRANSACTION; 
  BEGIN 
    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorWeekly = 1; 
    -- ****************************************************************************************************************************************************** 
    -- begin weekly aggregated scan save 
    -- ****************************************************************************************************************************************************** 
    -- Look for the weekly ScanID associated for this week 
    SELECT s.SiteID INTO _siteID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
 
    -- Retrieve our start of week configuration value 
    SELECT ( CASE n.ParamValue WHEN 'SUNDAY' THEN 1 WHEN 'MONDAY' THEN 2 WHEN 'TUESDAY' THEN 3 
	    WHEN 'WEDNESDAY' THEN 4 WHEN 'THURSDAY' THEN 5 WHEN 'FRIDAY' THEN 6 WHEN 'SATURDAY' THEN 7 ELSE -9 END ) INTO _startOfWeek 
	    FROM `NS_Settings` n WHERE n.SiteID IS NULL AND n.ParamKey = 'WEEKSTART'; 
 
 
    IF NOT EXISTS ( SELECT s.ID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 1 AND _siteID = s.SiteID LIMIT 1 ) THEN 
      SELECT GET_LOCK( 'NS_Scans', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_Scans with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
	  	ELSE 
    	  IF NOT EXISTS ( SELECT s.ID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 1 AND _siteID = s.SiteID LIMIT 1 ) THEN 
          -- Retrieve the scanner and site id's from the current scan 
          SELECT s.ScannerID INTO _scannerID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
          -- Get the previous start of week date before the scan date 
          SELECT CAST( CONCAT( DATE( DATE_ADD( _scanDate, INTERVAL -( _weekday - _startOfWeek ) DAY ) ), ' 00:00:00' ) AS DATETIME ) INTO _startDate; 
          -- 7 Days from the start date (less 1 second) is the end date 
          SELECT CAST( DATE_ADD( _startDate, INTERVAL 604799 SECOND ) AS DATETIME ) INTO _endDate; 
 
          -- Create a new weekly scan record 
          INSERT INTO `NS_Scans` ( ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, ScanTypeEnumID ) 
          VALUES ( _scannerID, _siteID, 0, 1, _startDate, _startDate, _endDate, 'Completed', 1 ); 
          SELECT ID INTO _weeklyScanID FROM `NS_Scans` WHERE ScannerID = _scannerID AND SiteID = _siteID AND StartTime = _startDate AND EndTime = _endDate AND Outcome = 'Completed' AND ScanTypeEnumID = 1; 
 
          INSERT INTO `NS_ScanMembers` ( ScanID, Target, TargetTypeID ) VALUES ( _weeklyScanID, 'Combined', 9 ); 
		  	END IF; 
 
        SELECT RELEASE_LOCK( 'NS_Scans' ) INTO _result FROM DUAL; 
	  	END IF; 
  	END IF; 
 
    SELECT s.ID INTO _weeklyScanID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 1 AND _siteID = s.SiteID; 
 
    -- Update the weekly scan with these results 
    IF ( _weeklyScanID IS NOT NULL ) THEN 
	  	-- Determine which rows should be inserted into the weekly results 
  		UPDATE `MachineStaging` t SET t.IsUpdate = 0; 
 
  	  DELETE FROM `MachineUpdate`; 
      INSERT INTO `MachineUpdate` ( WMIPropertyID, ResultInstanceID ) 
		  SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM `MachineStaging` s 
	  	JOIN `NS_Results` r ON r.MachineID = _MachineID AND r.ScanID = _weeklyScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID; 
 
      DELETE FROM `MachineStaging2`; 
      INSERT INTO `MachineStaging2` ( MachineStagingID ) 
      SELECT s.MachineStagingID FROM `MachineStaging` s 
      JOIN `MachineUpdate` u ON u.WMIPropertyID = s.WMIPropertyID AND u.ResultInstanceID = s.ResultInstanceID; 
 
	  	UPDATE `MachineStaging` m SET m.IsUpdate = 1 
  		WHERE m.MachineStagingID IN ( SELECT s.MachineStagingID FROM `MachineStaging2` s ); 
 
      SELECT GET_LOCK( 'NS_Results', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_Results with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
    	ELSE 
        -- Insert the results into the scan 
        DELETE FROM r USING `NS_Results` r 
        JOIN `MachineStaging` s ON s.WMIPropertyID = r.WMIPropertyID AND s.ResultInstanceID = r.ResultInstanceID AND s.IsUpdate = 1 
				WHERE r.ScanID = _weeklyScanID AND r.MachineID = _MachineID; 
 
        INSERT INTO `NS_Results` ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID ) 
      	SELECT _weeklyScanID, _MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM `MachineStaging` s FOR UPDATE; 
 
    		INSERT INTO `NS_MachineScans` ( MachineID, ScanID, StatusEnumID, SubStatusEnumID, Error ) 
        SELECT _MachineID, _weeklyScanID, _statusEnumID, _subStatusEnumID, _scanError FROM DUAL WHERE _weeklyScanID NOT IN ( SELECT s.ScanID FROM `NS_MachineScans` s WHERE s.ScanID = _weeklyScanID AND s.MachineID = _MachineID ); 
 
 
				UPDATE `NS_MachineScanClasses` c 
				JOIN `NS_MachineScanClasses` cc ON cc.MachineID = c.MachineID AND cc.WMIClassID = c.WMIClassID 
				SET c.WMIClassStatusEnumID = cc.WMIClassStatusEnumID 
				WHERE c.ScanID = _ScanID AND cc.ScanID = _weeklyScanID AND c.WMIClassStatusEnumID < cc.WMIClassStatusEnumID; 
 
				INSERT INTO `NS_MachineScanClasses` ( MachineID, ScanID, WMIClassID, WMIClassStatusEnumID ) 
				SELECT _MachineID, _weeklyScanID, c.WMIClassID, c.WMIClassStatusEnumID FROM `NS_MachineScanClasses` c 
				WHERE c.MachineID = _MachineID AND c.ScanID = _ScanID 
					AND c.WMIClassID NOT IN ( SELECT WMIClassID FROM `NS_MachineScanClasses` WHERE MachineID = _MachineID AND ScanID = _weeklyScanID ); 
 
        SELECT RELEASE_LOCK( 'NS_Results' ) INTO _result FROM DUAL; 
      END IF; 
    END IF; 
    -- ****************************************************************************************************************************************************** 
    -- end weekly aggregated scan save 
    -- ****************************************************************************************************************************************************** 
  END; 
  IF _errorWeekly = 0 THEN 
    COMMIT; 
  ELSE 
    ROLLBACK; 
    SET _errorWeekly = 1; 
    SET @ErrMsg = CONCAT( 'CALL `Error encountered during weekly save ', IFNULL( @ErrMsg, 'rerun the transaction`()' ) ); 
    PREPARE Statement FROM @ErrMsg; 
    EXECUTE Statement; 
  END IF; 
 
 
  START TRANSACTION; 
  BEGIN 
    DECLARE EXIT HANDLER FOR SQLEXCEPTION SET _errorMonthly = 1; 
    -- ****************************************************************************************************************************************************** 
    -- begin monthly aggregated scan save 
    -- ****************************************************************************************************************************************************** 
    -- Look for the monthly ScanID associated for this week   
    SELECT s.SiteID INTO _siteID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
 
    IF NOT EXISTS ( SELECT s.ID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 2 AND s.SiteID = _siteID LIMIT 1 ) THEN 
      SELECT GET_LOCK( 'NS_Scans', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_Scans with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
	  	ELSE 
        IF NOT EXISTS ( SELECT s.ID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 2 AND s.SiteID = _siteID LIMIT 1 ) THEN 
          -- Retrieve the scanner and site id's from the current scan 
          SELECT s.ScannerID INTO _scannerID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
          SELECT s.SiteID INTO _siteID FROM `NS_Scans` s WHERE s.ID = _ScanID; 
          -- Get the previous start of week date before the scan date 
          SELECT CAST( CONCAT( LEFT( _scanDate, 8 ), '01 00:00:00' ) AS DATETIME ) INTO _startDate; 
          -- 7 Days from the start date (less 1 second) is the end date 
          SELECT DATE_ADD( DATE_ADD( _startDate, INTERVAL 1 MONTH ), INTERVAL -1 SECOND ) INTO _endDate; 
 
    	  	-- Create a new monthly scan record 
  	    	INSERT INTO `NS_Scans` ( ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, ScanTypeEnumID ) 
    		  VALUES ( _scannerID, _siteID, 0, 1, _startDate, _startDate, _endDate, 'Completed', 2 ); 
          SELECT ID INTO _monthlyScanID FROM `NS_Scans` WHERE ScannerID = _scannerID AND SiteID = _siteID AND StartTime = _startDate AND EndTime = _endDate AND Outcome = 'Completed' AND ScanTypeEnumID = 2; 
 
      		INSERT INTO `NS_ScanMembers` ( ScanID, Target, TargetTypeID ) VALUES ( _monthlyScanID, 'Combined', 9 ); 
		  	END IF; 
 
        SELECT RELEASE_LOCK( 'NS_Scans' ) INTO _result FROM DUAL; 
	  	END IF; 
    END IF; 
 
    SELECT s.ID INTO _monthlyScanID FROM `NS_Scans` s WHERE _scanDate >= s.StartTime AND _scanDate <= s.EndTime AND s.ScanTypeEnumID = 2 AND s.SiteID = _siteID; 
 
    -- Update the monthly scan with these results 
    IF ( _monthlyScanID IS NOT NULL ) THEN 
      -- Add the scan results to the monthly scan 
  		UPDATE `MachineStaging` t SET t.IsUpdate = 0; 
  		DELETE FROM `MachineUpdate`; 
 
      INSERT INTO `MachineUpdate` ( WMIPropertyID, ResultInstanceID ) 
		  SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM `MachineStaging` s 
	  	JOIN `NS_Results` r ON r.MachineID = _MachineID AND r.ScanID = _monthlyScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID; 
 
      DELETE FROM `MachineStaging2`; 
      INSERT INTO `MachineStaging2` ( MachineStagingID ) 
      SELECT s.MachineStagingID FROM `MachineStaging` s 
      JOIN `MachineUpdate` u ON u.WMIPropertyID = s.WMIPropertyID AND u.ResultInstanceID = s.ResultInstanceID; 
 
	  	UPDATE `MachineStaging` m SET m.IsUpdate = 1 
  		WHERE m.MachineStagingID IN ( SELECT s.MachineStagingID FROM `MachineStaging2` s ); 
 
      SELECT GET_LOCK( 'NS_Results', 30 ) INTO _result FROM DUAL; 
 
  		IF ( _result IS NULL OR _result <> 1 ) THEN 
    	  SET @ErrMsg = CONCAT( 'Could not lock NS_Results with result code ', IFNULL( CAST( _result AS CHAR(10) ), 'NULL' ), '`();' ); 
        CALL `bail_resultex_cr`(); 
    	ELSE 
 
  			-- Record Change Management info for this machine if required 
	  		IF NOT EXISTS ( SELECT * FROM `NS_MachineScans` WHERE MachineID = _MachineID AND ScanID <> _ScanID AND ScanID <> _weeklyScanID ) THEN 
		  		INSERT INTO `NS_Change` ( MachineID, ChangeEnumID, DateChanged ) 
			  	SELECT _MachineID, 1, StartTime FROM `NS_Scans` WHERE ID = _ScanID; 
  			ELSE 
	  			IF ( _monitored = 1 AND _statusEnumID = 0 ) THEN 
		  			-- For each WMIPropertyID retrieve the last scan the property was present in 
			  		INSERT INTO `WMIProperties` ( WMIPropertyID, ScanID ) 
				  	SELECT p1.WMIPropertyID, 
  						( SELECT s.ID FROM `NS_Scans` s 
		  					JOIN `NS_ScanProperties` p2 ON p2.ScanID = s.ID 
                JOIN `NS_WMIProperties` w ON w.ID = p2.WMIPropertyID 
                JOIN `NS_MachineScanClasses` c ON c.WMIClassID = w.WMIClassID 
			  				WHERE p2.WMIPropertyID = p1.WMIPropertyID 
                  AND c.ScanID <> _ScanID 
				  				AND s.ScanTypeEnumID = 2 -- Results are accumulated to the monthly scan, no need to check weekly or on-demand 
					  			AND c.MachineID = _MachineID 
						  	ORDER BY c.WMIClassStatusEnumID ASC, s.EndTime DESC LIMIT 1 
  						) AS ScanID 
	  				FROM `NS_ScanProperties` p1 
		  			WHERE p1.ScanID = _ScanID; 
 
 
						-- Grab the status per wmiproperty for the current scan ( MachineScan ) 
						UPDATE `WMIProperties` w 
            JOIN `NS_WMIProperties` p ON p.ID = w.WMIPropertyID 
            JOIN `NS_MachineScanClasses` c ON c.WMIClassID = p.WMIClassID 
						SET w.MachineWMIClassStatusEnumID = c.WMIClassStatusEnumID 
						WHERE c.ScanID = _ScanID AND c.MachineID = _MachineID; 
 
 
						-- Grab the status per wmiproperty for the aggregated scan ( ChangeStaging ) 
						UPDATE `WMIProperties` w 
            JOIN `NS_WMIProperties` p ON p.ID = w.WMIPropertyID 
            JOIN `NS_MachineScanClasses` c ON c.WMIClassID = p.WMIClassID 
						SET w.ChangeWMIClassStatusEnumID = c.WMIClassStatusEnumID 
						WHERE c.ScanID = w.ScanID AND c.MachineID = _MachineID; 
 
 
 
  					INSERT INTO `ChangeStaging` ( WMIPropertyID, ResultInstanceID, ResultValueID ) 
	  				SELECT r.WMIPropertyID, r.ResultInstanceID, r.ResultValueID FROM NS_Results r 
		  			JOIN `WMIProperties` w ON r.MachineID = _MachineID AND r.WMIPropertyID = w.WMIPropertyID and r.ScanID = w.ScanID 
			  		JOIN `NS_Scans` s ON s.ID = r.ScanID 
				  	WHERE IFNULL( ( SELECT c.ChangeEnumID FROM `NS_ChangeDetail` c 
					  	WHERE c.MachineID = _MachineID AND c.WMIPropertyID = r.WMIPropertyID AND c.ResultInstanceID = r.ResultInstanceID 
						  AND c.DateChanged > s.StartTime 
  						ORDER BY c.DateChanged DESC LIMIT 1 ), 999 ) <> 2; 
 
 
 
            -- Look for additions ( but don't consider WMIProperties that are partials from ChangeStaging ) 
            INSERT INTO `ChangeDetail` ( ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
  					SELECT 1 as ChangeEnumID, m.WMIPropertyID, m.ResultInstanceID, m.ResultValueID, c.ResultValueID 
	  				FROM `MachineStaging` m 
			  		LEFT JOIN `ChangeStaging` c ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
            JOIN `WMIProperties` w ON w.WMIPropertyID = m.WMIPropertyID 
				  	WHERE m.WMIPropertyID IN ( SELECT ID FROM `NS_WMIProperties` WHERE IsVolatile = 'N' ) AND c.ResultValueID IS NULL 
              AND w.ChangeWMIClassStatusEnumID = 0	AND m.WMIPropertyID <> 0; 
 
            -- Look for deletes ( but don't consider WMIProperties that are partials from MachineStaging ) 
 			 		INSERT INTO `ChangeDetail` ( ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
 			 		SELECT 2 as ChangeEnumID, c.WMIPropertyID, c.ResultInstanceID, m.ResultValueID, c.ResultValueID 
  					FROM `ChangeStaging` c 
		  			LEFT JOIN `MachineStaging` m ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
            JOIN `WMIProperties` w ON w.WMIPropertyID = c.WMIPropertyID 
			  		WHERE c.WMIPropertyID IN ( SELECT ID FROM `NS_WMIProperties` WHERE IsVolatile = 'N' ) AND m.ResultValueID IS NULL 
              AND w.MachineWMIClassStatusEnumID = 0; 
 
 
            -- Look for updates ( we will consider all partials in this context ) 
            CREATE TEMPORARY TABLE `ChangeStaging2` 
            ( 
              ChangeStaging2ID INT NOT NULL auto_increment, 
              WMIPropertyID INT NOT NULL, 
              ResultInstanceID INT DEFAULT NULL, 
              ResultValueID INT DEFAULT NULL, 
              KEY idx_a2 (WMIPropertyID), 
              PRIMARY KEY (ChangeStaging2ID) 
            ) ENGINE=INNODB DEFAULT CHARSET=latin1; 
 
            INSERT INTO `ChangeStaging2`( WMIPropertyID, ResultInstanceID, ResultValueID ) 
            SELECT c.WMIPropertyID, c.ResultInstanceID, c.ResultValueID FROM `ChangeStaging` c; 
 
            INSERT INTO `ChangeDetail` ( ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
            SELECT 3 as ChangeEnumID, m.WMIPropertyID, m.ResultInstanceID, m.ResultValueID, c.ResultValueID 
            FROM `MachineStaging` m 
            JOIN `ChangeStaging` c ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
            LEFT JOIN `ChangeStaging2` cc ON cc.WMIPropertyID = m.WMIPropertyID AND cc.ResultInstanceID = m.ResultInstanceID AND cc.ResultValueID = m.ResultValueID 
            WHERE m.WMIPropertyID IN ( SELECT ID FROM `NS_WMIProperties` WHERE IsVolatile = 'N' ) AND m.ResultValueID <> c.ResultValueID AND cc.WMIPropertyID IS NULL; 
 
            DROP TEMPORARY TABLE `ChangeStaging2`; 
 
 
            -- Insert the changes to the change and changedetail tables if necessary 
            IF EXISTS (SELECT * FROM `ChangeDetail`) THEN 
	  					INSERT INTO `NS_Change` ( MachineID, ChangeEnumID, DateChanged ) 
		  				SELECT _MachineID, 3, StartTime FROM `NS_Scans` WHERE ID = _ScanID; 
 
              SELECT c.NS_ChangeID INTO _ChangeID FROM `NS_Change` c WHERE c.MachineID = _MachineID AND c.ChangeEnumID = 3 AND c.DateChanged = ( SELECT StartTime FROM `NS_Scans` WHERE ID = _ScanID ); 
 
							-- Look for additions 
							INSERT INTO `NS_ChangeDetail` ( DateChanged, NS_ChangeID, MachineID, ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
							SELECT s.StartTime, _ChangeID, _MachineID, c.ChangeEnumID, c.WMIPropertyID, c.ResultInstanceID, c.ResultValueID, c.PreviousResultValueID 
							FROM `ChangeDetail` c 
							JOIN `NS_Scans` s ON s.ID = _ScanID; 
 
            END IF; 
	  			END IF; 
        END IF; 
 
 
				DELETE FROM r USING `NS_Results` r 
        JOIN `MachineStaging` s ON s.WMIPropertyID = r.WMIPropertyID AND s.ResultInstanceID = r.ResultInstanceID AND s.IsUpdate = 1 
				WHERE r.ScanID = _monthlyScanID AND r.MachineID = _MachineID; 
 
        INSERT INTO `NS_Results` ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID ) 
      	SELECT _monthlyScanID, _MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM `MachineStaging` s FOR UPDATE; 
 
    		INSERT INTO `NS_MachineScans` ( MachineID, ScanID, StatusEnumID, SubStatusEnumID, Error ) 
	    	SELECT _MachineID, _monthlyScanID, _statusEnumID, _subStatusEnumID, _scanError FROM DUAL 
        WHERE _monthlyScanID NOT IN ( SELECT s.ScanID FROM `NS_MachineScans` s WHERE s.ScanID = _monthlyScanID AND s.MachineID = _MachineID ); 
 
				UPDATE `NS_MachineScanClasses` c 
				JOIN `NS_MachineScanClasses` cc ON cc.MachineID = c.MachineID AND cc.WMIClassID = c.WMIClassID 
				SET c.WMIClassStatusEnumID = cc.WMIClassStatusEnumID 
				WHERE c.ScanID = _ScanID AND cc.ScanID = _monthlyScanID AND c.WMIClassStatusEnumID < cc.WMIClassStatusEnumID; 
 
				INSERT INTO `NS_MachineScanClasses` ( MachineID, ScanID, WMIClassID, WMIClassStatusEnumID ) 
				SELECT _MachineID, _monthlyScanID, c.WMIClassID, c.WMIClassStatusEnumID FROM `NS_MachineScanClasses` c 
				WHERE c.MachineID = _MachineID AND c.ScanID = _ScanID 
					AND c.WMIClassID NOT IN ( SELECT WMIClassID FROM `NS_MachineScanClasses` WHERE MachineID = _MachineID AND ScanID = _monthlyScanID ); 
 
        SELECT RELEASE_LOCK( 'NS_Results' ) INTO _result FROM DUAL; 
      END IF; 
    END IF; 
    -- ****************************************************************************************************************************************************** 
    -- end monthly aggregated scan save 
    -- ****************************************************************************************************************************************************** 
  END; 
 
  SELECT RELEASE_LOCK( 'NS_Results' ) INTO _result FROM DUAL; 
 
  IF _errorMonthly = 0 THEN 
    COMMIT; 
  ELSE 
    ROLLBACK; 
    SET _errorMonthly = 1; 
    SET @ErrMsg = CONCAT( 'CALL `Error encountered during monthly save ', IFNULL( @ErrMsg, 'rerun the transaction`()' ) ); 
    PREPARE Statement FROM @ErrMsg; 
    EXECUTE Statement; 
  END IF; 
 
 
 
  IF _errorSetup = 0 AND _errorDaily = 0 AND _errorWeekly = 0 AND _errorMonthly = 0 THEN 
    -- Clean up our working row set 
    DELETE FROM `NS_ResultStaging` WHERE `NS_ResultStaging`.`ScanGuid` = _ScanGuid; 
  END IF; 
 
 
  DROP TEMPORARY TABLE IF EXISTS `MachineStaging2`; 
  DROP TEMPORARY TABLE IF EXISTS `MachineStaging`; 
  DROP TEMPORARY TABLE IF EXISTS `MachineUpdate`; 
  DROP TEMPORARY TABLE IF EXISTS `ChangeStaging`; 
  DROP TEMPORARY TABLE IF EXISTS `ChangeDetail`; 
  DROP TEMPORARY TABLE IF EXISTS `WMIProperties`; 
  DROP TEMPORARY TABLE IF EXISTS `WMICheck`; 
END";
            }
            else if (isSQLServer)
            {
                // Expired staging rows are purged first. The later stages run only while
                // @deleteStaging is still 1 after setup. New scan and change ids come from
                // SCOPE_IDENTITY rather than a lookup query. sp_getapplock returns 0 or 1 when the
                // lock is granted, hence the NOT IN (0, 1) test. SET DATEFIRST 7 makes
                // DATEPART(dw) count Sunday as 1, which matches the WEEKSTART numbering. The
                // monthly start keeps the first eight characters of the style-120 date,
                // 'yyyy-mm-', and appends '01 00:00:00'. The end is one month later less one
                // second. Additions, deletes and updates are combined with UNION ALL over the
                // table variables.
                _sql = @"CREATE PROCEDURE [dbo].[ResultEx_cr] 
(  
	@ScanGuid		VARCHAR(37)  
) 
AS  
  
DECLARE @MachineID			INT,  
		@ScanID				INT,  
		@ErrMsg				NVARCHAR(4000),  
		@ErrSeverity		INT,  
		@ScannerID			CHAR(32),  
		@SiteID				INT,  
		@StartDate			DATETIME,  
		@EndDate			DATETIME,  
		@StartOfWeek		INT,  
		@scanDate			DATETIME,  
		@templateID			BIGINT, 
		@deleteStaging		BIT, 
		@StatusEnumID		SMALLINT, 
  		@SubStatusEnumID	SMALLINT, 
		@monitored			BIT, 
		@ChangeID			INT, 
		@Error				VARCHAR(4000), 
		@result				INT; 
 
DECLARE @MachineStaging TABLE  
( 
	MachineStagingID INT IDENTITY, 
	WMIPropertyID INT NOT NULL,  
	ResultInstanceID INT,  
	ResultInstance VARCHAR(512) NOT NULL,  
	ResultValueID INT,  
	ResultValue VARCHAR(512),  
	IsUpdate BIT DEFAULT 0  
);  
 
DECLARE @ChangeStaging TABLE  
( 
	ChangeStagingID INT IDENTITY, 
	WMIPropertyID INT NOT NULL,  
	ResultInstanceID INT,  
	ResultValueID INT 
);  
 
DECLARE @ChangeDetail TABLE  
( 
	ChangeEnumID SMALLINT NOT NULL, 
	WMIPropertyID INT NOT NULL, 
	ResultInstanceID INT NOT NULL, 
	ResultValueID INT, 
	PreviousResultValueID INT 
); 
 
DECLARE @WMIProperties TABLE 
( 
	WMIPropertyID INT NOT NULL, 
	ScanID INT, 
	MachineWMIClassStatusEnumID INT, 
	ChangeWMIClassStatusEnumID INT 
); 
 
DECLARE @MachineUpdate TABLE ( WMIPropertyID INT NOT NULL, ResultInstanceID INT NOT NULL );  
DECLARE @WMICheck TABLE ( WMICheckID INT IDENTITY(1,1), [Name] VARCHAR(255) ); 
  
SET NOCOUNT ON; 
 
IF @ScanGuid IS NULL OR @ScanGuid = '' 
  RETURN; 
 
SET @deleteStaging = 1;  
-- Remove expired results from the staging table  
DELETE FROM [NS_ResultStaging] WHERE ExpiryDate < GETDATE();  
 
 
IF ( SELECT COUNT(*) FROM [NS_ResultStaging] WHERE ScanGuid = @ScanGuid ) = 0 
BEGIN 
	SET @ErrMsg = 'No results found in NS_ResultStaging maching ScanGuid: ''' + @ScanGuid + ''''; 
	RAISERROR( @ErrMsg, 15, 1 );  
	RETURN; 
END; 
 
SELECT @MachineID = MIN( MachineID ) FROM [NS_ResultStaging] WHERE ScanGuid = @ScanGuid;  
IF @MachineID IS NULL 
BEGIN 
	RAISERROR('MachineID could not be retrieved from NS_ResultStaging', 15, 1);  
	RETURN; 
END; 
 
SELECT @ScanID = MIN( ScanID ) FROM [NS_ResultStaging] WHERE ScanGuid = @ScanGuid;  
IF @ScanID IS NULL 
BEGIN 
	RAISERROR('ScanID could not be retrieved from NS_ResultStaging', 15, 1);  
	RETURN; 
END; 
 
SELECT @scanDate = StartTime FROM [NS_Scans] WHERE ID = @ScanID;  
IF @scanDate IS NULL 
BEGIN 
	RAISERROR('Scan Date could not be retrieved from NS_Scans', 15, 1);  
	RETURN; 
END; 
 
SELECT @templateID = TemplateID FROM [NS_Scans] WHERE ID = @ScanID;  
IF @templateID IS NULL 
BEGIN 
	RAISERROR('TemplateID could not be retrieved from NS_Scans', 15, 1);  
	RETURN; 
END; 
 
SELECT @monitored = CASE WHEN Monitor = 'Y' THEN 1 ELSE 0 END FROM [NS_Machines] WHERE ID = @MachineID;  
IF @monitored IS NULL 
BEGIN 
	RAISERROR('Monitor value could not be retrieved from NS_Machines', 15, 1);  
	RETURN; 
END; 
 
-- Grab this machine's results  
INSERT INTO @MachineStaging ( WMIPropertyID, ResultInstance, ResultValue )  
SELECT WMIPropertyID, ResultInstance, ResultValue FROM [NS_ResultStaging] WHERE ScanGuid = @ScanGuid;  
 
 
BEGIN TRY 
	BEGIN TRANSACTION; 
 
	-- Check if we have any ResultInstances to be inserted 
	IF ( SELECT COUNT(ResultInstance) FROM @MachineStaging WHERE ResultInstance NOT IN ( SELECT Instance FROM [NS_ResultInstances] ) ) > 0 
	BEGIN 
		EXEC @result = sp_getapplock @Resource = 'NS_ResultInstances', @LockMode = 'Exclusive'; 
 
		IF @result NOT IN ( 0, 1 ) 
		BEGIN 
			SET @ErrMsg = 'Could not lock NS_ResultInstances with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
			RAISERROR( @ErrMsg, 15, 1);  
			RETURN; 
		END; 
		ELSE 
		BEGIN 
			IF ( SELECT COUNT(ResultInstance) FROM @MachineStaging WHERE ResultInstance NOT IN ( SELECT Instance FROM [NS_ResultInstances] ) ) > 0 
			BEGIN 
				-- Create New result instance rows 
				INSERT INTO [NS_ResultInstances] ( Instance ) 
				SELECT DISTINCT ResultInstance FROM @MachineStaging WHERE ResultInstance NOT IN ( SELECT Instance FROM NS_ResultInstances ); 
			END; 
 
			EXEC @result = sp_releaseapplock @Resource = 'NS_ResultInstances'; 
		END; 
	END; 
 
	-- Retrieve the newly created result instance id's 
	UPDATE @MachineStaging SET ResultInstanceID = ( SELECT i.ID FROM [NS_ResultInstances] i WHERE i.Instance = [@MachineStaging].[ResultInstance] );  
 
 
	-- Check if we have any ResultValues to be inserted 
	IF ( SELECT COUNT(ResultValue) FROM @MachineStaging WHERE ResultValue NOT IN ( SELECT ResultValue FROM [NS_ResultValues] WHERE ResultValue IS NOT NULL ) ) > 0 
	BEGIN 
		EXEC @result = sp_getapplock @Resource = 'NS_ResultValues', @LockMode = 'Exclusive'; 
 
		IF @result NOT IN ( 0, 1 ) 
		BEGIN 
			SET @ErrMsg = 'Could not lock NS_ResultValues with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
			RAISERROR( @ErrMsg, 15, 1); 
			RETURN; 
		END; 
		ELSE 
		BEGIN 
		IF ( SELECT COUNT(ResultValue) FROM @MachineStaging WHERE ResultValue NOT IN ( SELECT ResultValue FROM [NS_ResultValues] WHERE ResultValue IS NOT NULL ) ) > 0 
			BEGIN 
				-- Create New result value rows 
				INSERT INTO [NS_ResultValues] ( ResultValue ) 
				SELECT DISTINCT ResultValue FROM @MachineStaging WHERE ResultValue NOT IN ( SELECT ResultValue FROM NS_ResultValues WHERE ResultValue IS NOT NULL ); 
 
				-- Create a Null result value if required 
				IF ( SELECT COUNT(*) FROM NS_ResultValues WHERE ResultValue IS NULL ) = 0 
					INSERT INTO [NS_ResultValues] ( ResultValue ) VALUES ( NULL ); 
			END; 
 
			EXEC @result = sp_releaseapplock @Resource = 'NS_ResultValues'; 
		END; 
	END; 
 
	-- Retrieve the newly created result value id's 
	UPDATE @MachineStaging SET ResultValueID =  
		( SELECT v.ID FROM [NS_ResultValues] v WHERE v.ResultValue = [@MachineStaging].[ResultValue] ); 
 
	-- Result values can be null so we need to explicitly join on nulls as well 
	UPDATE @MachineStaging SET ResultValueID = ( SELECT v.ID FROM [NS_ResultValues] v WHERE v.ResultValue IS NULL ) WHERE ResultValue IS NULL; 
 
	COMMIT;  
END TRY  
BEGIN CATCH  
	IF @@TRANCOUNT > 0  
		ROLLBACK  
  
	SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();  
	RAISERROR(@ErrMsg, @ErrSeverity, 1);  
 
	SET @deleteStaging = 0;  
END CATCH 
 
 
IF @deleteStaging = 1 
BEGIN 
	BEGIN TRY  
		BEGIN TRANSACTION;   
		-- ******************************************************************************************************************************************************  
		-- begin on-demand save  
		-- ******************************************************************************************************************************************************	  
	  
		-- Determine which rows should be inserted into the results for this scan, i.e. don't duplicate data! Updates are currently discarded.  
		DELETE FROM @MachineUpdate;  
		INSERT INTO @MachineUpdate ( WMIPropertyID, ResultInstanceID )  
		SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM @MachineStaging s  
		JOIN [NS_Results] r ON r.MachineID = @MachineID AND r.ScanID = @ScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID;  
		  
		UPDATE @MachineStaging SET IsUpdate = 1  
		WHERE WMIPropertyID IN ( SELECT WMIPropertyID FROM @MachineUpdate );  
	  
		IF EXISTS ( SELECT ResultInstanceID FROM @MachineStaging WHERE ResultInstanceID IS NULL ) 
		BEGIN 
			SET @ErrMsg = 'ResultInstanceID IS NULL, ResultInstance was ''' + ( SELECT TOP 1 ResultInstance FROM @MachineStaging WHERE ResultInstanceID IS NULL ) + ''''; 
			RAISERROR( @ErrMsg, 15, 1); 
		END 
 
		IF EXISTS ( SELECT ResultValueID FROM @MachineStaging WHERE ResultValueID IS NULL ) 
		BEGIN 
			SET @ErrMsg = 'ResultValueID IS NULL, ResultValue was ''' + ISNULL( ( SELECT TOP 1 ResultValue FROM @MachineStaging WHERE ResultValueID IS NULL ), 'NULL' ) + ''''; 
			RAISERROR( @ErrMsg, 15, 1); 
		END 
 
		EXEC @result = sp_getapplock @Resource = 'NS_Results', @LockMode = 'Exclusive'; 
 
		IF @result NOT IN ( 0, 1 ) 
		BEGIN 
			SET @ErrMsg = 'Could not lock NS_Results with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
			RAISERROR( @ErrMsg, 15, 1); 
			RETURN; 
		END; 
		ELSE 
		BEGIN 
			-- Insert the results into the scan  
			INSERT INTO [NS_Results] ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID )  
			SELECT @ScanID, @MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM @MachineStaging s WHERE s.IsUpdate = 0;  
 
			EXEC @result = sp_releaseapplock @Resource = 'NS_Results'; 
		END; 
			  
		SET @StatusEnumID = NULL; 
		SET @SubStatusEnumID = NULL; 
		SET @Error = NULL; 
		SELECT @StatusEnumID = StatusEnumID, @SubStatusEnumID = SubStatusEnumID, @Error = Error FROM [NS_MachineScans] WHERE ScanID = @ScanID AND MachineID = @MachineID; 
 
		IF ( @templateID = 0 ) -- If default template 
			INSERT INTO @WMICheck 
			SELECT DISTINCT c.[Name] FROM [NS_WMIProperties] p 
						INNER JOIN [NS_WMIClasses] c ON c.ID = p.WMIClassID  
						INNER JOIN [NS_Machines] m ON m.ID = @MachineID 
						WHERE c.IsDefault = 'Y' AND p.IsDefault = 'Y' 
						AND p.ID NOT IN ( SELECT WMIPropertyID FROM @MachineStaging )  
						AND @StatusEnumID = 0; 
		ELSE -- If custom template 
			INSERT INTO @WMICheck 
			SELECT DISTINCT c.[Name] FROM [NS_WMIProperties] p 
						INNER JOIN [NS_WMIClasses] c ON c.ID = p.WMIClassID  
						INNER JOIN [NS_Machines] m ON m.ID = @MachineID 
						INNER JOIN [NS_TemplateMembers] tm ON tm.WMIPropertyID = p.ID 
						WHERE p.ID NOT IN ( SELECT WMIPropertyID FROM @MachineStaging )  
						AND @StatusEnumID = 0 AND tm.TemplateID = @templateID; 
		 
		IF EXISTS ( SELECT * FROM @WMICheck ) 
		BEGIN 
			DECLARE @MinSequence	INT, 
					@MaxSequence	INT; 
			SET @Error = 'Some information was not retrieved: ' 
			SELECT @MinSequence = MIN( WMICheckID ), @MaxSequence = MAX( WMICheckID ) FROM @WMICheck; 
			WHILE ( @MinSequence <= @MaxSequence ) 
			BEGIN 
				SET @Error = @Error + ( SELECT RIGHT( [Name], LEN( [Name] ) - 6 ) FROM @WMICheck WHERE WMICheckID = @MinSequence ) + ', '; 
				SET @MinSequence = @MinSequence + 1; 
			END; 
			SET @Error = LEFT( @Error, LEN( @Error ) - 2 ); 
			SET @SubStatusEnumID = 1; 
 
			UPDATE [NS_MachineScans] SET SubStatusEnumID = @SubStatusEnumID, Error = Error + '. ' + @Error WHERE MachineID = @MachineID AND ScanID = @ScanID; 
		END; 
		 
		-- Update the hardware details if they were retrieved  
		UPDATE [NS_Machines]  
			SET Username = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 113 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 113 ) ELSE Username END ),  
			CPU = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 526 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 526 ) ELSE CPU END ),  
			RAM = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 112 ) > 0 THEN ( SELECT TOP 1 CAST( r.ResultValue AS BIGINT ) FROM @MachineStaging r WHERE r.WMIPropertyID = 112 ) / 1048576 ELSE RAM END ),  
			OS = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 260 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 260 ) ELSE OS END ),  
			ServicePack = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 265 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 265 ) ELSE ServicePack END ),  
			SerialNumber = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 18 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 18 ) ELSE SerialNumber END ),  
			IPAddress = ( SELECT CASE WHEN ( SELECT COUNT(*) FROM @MachineStaging t WHERE t.WMIPropertyID = 209 ) > 0 THEN ( SELECT TOP 1 r.ResultValue FROM @MachineStaging r WHERE r.WMIPropertyID = 209 AND r.ResultValue NOT IN ('0.0.0.0', '0.0.0.0,') ) ELSE IPAddress END ),  
			LastSeen = @scanDate  
			WHERE ID = @MachineID;  
		-- ******************************************************************************************************************************************************  
		-- end on-demand save  
		-- ******************************************************************************************************************************************************  
		COMMIT;  
	END TRY  
	BEGIN CATCH  
		IF @@TRANCOUNT > 0  
			ROLLBACK  
	  
		SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();  
		RAISERROR(@ErrMsg, @ErrSeverity, 1);  
	  
		SET @deleteStaging = 0;  
	END CATCH  
	  
	  
	  
	BEGIN TRY  
		BEGIN TRANSACTION;  
		-- ******************************************************************************************************************************************************  
		-- begin weekly aggregated scan save  
		-- ******************************************************************************************************************************************************  
		-- Look for the weekly ScanID associated for this week  
		DECLARE @weeklyScanID	INT;  
	  
		SELECT @SiteID = SiteID FROM [NS_Scans] WHERE ID = @ScanID;  
	  
		-- Retrieve our start of week configuration value  
		SET DATEFIRST 7; -- Make Sunday the start of the week for all date calculations (ODBC Standard compliant)  
		SELECT @StartOfWeek = CASE ParamValue WHEN 'SUNDAY' THEN 1 WHEN 'MONDAY' THEN 2 WHEN 'TUESDAY' THEN 3  
			WHEN 'WEDNESDAY' THEN 4 WHEN 'THURSDAY' THEN 5 WHEN 'FRIDAY' THEN 6 WHEN 'SATURDAY' THEN 7 END  
			FROM [NS_Settings] WHERE SiteID IS NULL AND ParamKey = 'WEEKSTART';  
	  
		IF NOT EXISTS ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 1 AND SiteID = @SiteID ) 
		BEGIN 
			EXEC @result = sp_getapplock @Resource = 'NS_Scans', @LockMode = 'Exclusive'; 
 
			IF @result NOT IN ( 0, 1 ) 
			BEGIN 
				SET @ErrMsg = 'Could not lock NS_Scans with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
				RAISERROR( @ErrMsg, 15, 1); 
				RETURN; 
			END; 
			ELSE 
			BEGIN 
				IF NOT EXISTS ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 1 AND SiteID = @SiteID ) 
				BEGIN  
					-- Retrieve the scanner and site id's from the current scan 
					SELECT @ScannerID = ScannerID FROM [NS_Scans] WHERE ID = @ScanID; -- scanner id from the current scan  
					-- Get the previous start of week date before the scan date  
					SELECT @StartDate = CAST( LEFT( CONVERT( VARCHAR(18), DATEADD( dd, -( DATEPART( dw, @scanDate ) - @StartOfWeek), @scanDate ), 120 ), 10) + ' 00:00:00' AS DATETIME );  
					-- 7 Days from the start date (less 1 second) is the end date  
					SELECT @EndDate = DATEADD( ss, 604799, @StartDate );  
			  
					-- Create a new weekly scan record  
					INSERT INTO [NS_Scans] ( ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, ScanTypeEnumID )  
					VALUES ( @ScannerID, @SiteID, 0, 1, @StartDate, @StartDate, @EndDate, 'Completed', 1 );  
					SELECT @weeklyScanID = SCOPE_IDENTITY(); 
			  
					INSERT INTO [NS_ScanMembers] ( ScanID, Target, TargetTypeID ) VALUES ( @weeklyScanID, 'Combined', 9 );  
				END; 
 
				EXEC @result = sp_releaseapplock @Resource = 'NS_Scans'; 
			END;  
		END; 
 
		SELECT @weeklyScanID = ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 1 AND SiteID = @SiteID );  
	  
		-- Update the weekly scan with these results  
		IF ( @weeklyScanID IS NOT NULL )  
		BEGIN  
			-- Determine which rows should be inserted into the weekly results  
			UPDATE @MachineStaging SET IsUpdate = 0;  
	  
			DELETE FROM @MachineUpdate;  
			INSERT INTO @MachineUpdate ( WMIPropertyID, ResultInstanceID )  
			SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM @MachineStaging s  
			JOIN [NS_Results] r ON r.MachineID = @MachineID AND r.ScanID = @weeklyScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID; 
		  
			 
			UPDATE @MachineStaging 
			SET IsUpdate = 1  
			WHERE MachineStagingID IN  
			( SELECT MachineStagingID FROM @MachineStaging s 
				JOIN @MachineUpdate m ON m.WMIPropertyID = s.WMIPropertyID AND m.ResultInstanceID = s.ResultInstanceID ); 
 
			EXEC @result = sp_getapplock @Resource = 'NS_Results', @LockMode = 'Exclusive'; 
 
			IF @result NOT IN ( 0, 1 ) 
			BEGIN 
				SET @ErrMsg = 'Could not lock NS_Results with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
				RAISERROR( @ErrMsg, 15, 1); 
				RETURN; 
			END; 
			ELSE 
			BEGIN 
				DELETE FROM [NS_Results] WHERE ID IN ( 
				SELECT r.ID FROM @MachineStaging s 
				JOIN [NS_Results] r ON r.ScanID = @weeklyScanID  
				AND r.MachineID = @MachineID  
				AND s.WMIPropertyID = r.WMIPropertyID  
				AND s.ResultInstanceID = r.ResultInstanceID ); 
 
				INSERT INTO [NS_Results] ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID )  
				SELECT @weeklyScanID, @MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM @MachineStaging s; 
 
	  			INSERT INTO [NS_MachineScans] ( MachineID, ScanID, StatusEnumID, SubStatusEnumID, Error ) 
				SELECT @MachineID, @weeklyScanID, @StatusEnumID, @SubStatusEnumID, @Error WHERE @weeklyScanID NOT IN ( SELECT s.ScanID FROM [NS_MachineScans] s WHERE s.ScanID = @weeklyScanID AND s.MachineID = @MachineID ); 
 
 
				UPDATE c 
				SET c.WMIClassStatusEnumID = cc.WMIClassStatusEnumID 
				FROM [NS_MachineScanClasses] c 
				JOIN [NS_MachineScanClasses] cc ON cc.MachineID = c.MachineID AND cc.WMIClassID = c.WMIClassID 
				WHERE c.ScanID = @ScanID AND cc.ScanID = @weeklyScanID AND c.WMIClassStatusEnumID < cc.WMIClassStatusEnumID; 
 
				INSERT INTO [NS_MachineScanClasses] ( MachineID, ScanID, WMIClassID, WMIClassStatusEnumID ) 
				SELECT @MachineID, @weeklyScanID, c.WMIClassID, c.WMIClassStatusEnumID FROM [NS_MachineScanClasses] c 
				WHERE c.MachineID = @MachineID AND c.ScanID = @ScanID 
					AND c.WMIClassID NOT IN ( SELECT WMIClassID FROM [NS_MachineScanClasses] WHERE MachineID = @MachineID AND ScanID = @weeklyScanID ); 
 
				EXEC @result = sp_releaseapplock @Resource = 'NS_Results'; 
			END;	  
		END;  
		-- ******************************************************************************************************************************************************  
		-- end weekly aggregated scan save  
		-- ******************************************************************************************************************************************************  
		COMMIT;  
	END TRY  
	BEGIN CATCH  
		IF @@TRANCOUNT > 0  
			ROLLBACK  
	  
		SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();  
		RAISERROR(@ErrMsg, @ErrSeverity, 1);  
	  
		SET @deleteStaging = 0;  
	END CATCH  
	  
	  
	BEGIN TRY  
		BEGIN TRANSACTION;  
		-- ******************************************************************************************************************************************************  
		-- begin monthly aggregated scan save  
		-- ******************************************************************************************************************************************************  
		-- Look for the monthly ScanID associated for this week  
		DECLARE @monthlyScanID	INT;  
	  
		SELECT @SiteID = SiteID FROM [NS_Scans] WHERE ID = @ScanID;  
	  
		IF NOT EXISTS ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 2 AND SiteID = @SiteID	) 
		BEGIN 
			EXEC @result = sp_getapplock @Resource = 'NS_Scans', @LockMode = 'Exclusive'; 
 
			IF @result NOT IN ( 0, 1 ) 
			BEGIN 
				SET @ErrMsg = 'Could not lock NS_Scans with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
				RAISERROR( @ErrMsg, 15, 1); 
				RETURN; 
			END; 
			ELSE 
			BEGIN 
				IF NOT EXISTS ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 2 AND SiteID = @SiteID	) 
				BEGIN  
					-- Retrieve the scanner id from the current scan  
					SELECT @ScannerID = ScannerID FROM [NS_Scans] WHERE ID = @ScanID;  
					-- Get the previous start of week date before the scan date  
					SELECT @StartDate = CAST( LEFT( CONVERT( VARCHAR(18), @scanDate, 120 ), 8) + '01 00:00:00' AS DATETIME );  
					SELECT @EndDate = DATEADD( ss, -1, DATEADD( mm, 1, @StartDate ) );  
			  
					-- Create a new monthly scan record  
					INSERT INTO [NS_Scans] ( ScannerID, SiteID, TemplateID, RecurrenceTypeID, ScheduledTime, StartTime, EndTime, Outcome, ScanTypeEnumID )  
					VALUES ( @ScannerID, @SiteID, 0, 1, @StartDate, @StartDate, @EndDate, 'Completed', 2 );  
					SELECT @monthlyScanID = SCOPE_IDENTITY();  
			  
					INSERT INTO [NS_ScanMembers] ( ScanID, Target, TargetTypeID ) VALUES ( @monthlyScanID, 'Combined', 9 );  
				END;  
	  
				EXEC @result = sp_releaseapplock @Resource = 'NS_Scans'; 
			END;  
		END; 
 
		SELECT @monthlyScanID = ( SELECT TOP 1 ID FROM [NS_Scans] WHERE @scanDate >= StartTime AND @scanDate <= EndTime AND ScanTypeEnumID = 2 AND SiteID = @SiteID	);  
 
		-- Update the monthly scan with these results  
		IF ( @monthlyScanID IS NOT NULL )  
		BEGIN  
			-- Determine which rows should be inserted into the monthly results  
			UPDATE @MachineStaging SET IsUpdate = 0;  
	  
			DELETE FROM @MachineUpdate;  
			INSERT INTO @MachineUpdate ( WMIPropertyID, ResultInstanceID )  
			SELECT DISTINCT s.WMIPropertyID, s.ResultInstanceID FROM @MachineStaging s  
			JOIN [NS_Results] r ON r.MachineID = @MachineID AND r.ScanID = @monthlyScanID AND r.WMIPropertyID = s.WMIPropertyID AND r.ResultInstanceID = s.ResultInstanceID;  
		  
			UPDATE @MachineStaging 
			SET IsUpdate = 1  
			WHERE MachineStagingID IN  
			( SELECT MachineStagingID FROM @MachineStaging s 
				JOIN @MachineUpdate m ON m.WMIPropertyID = s.WMIPropertyID AND m.ResultInstanceID = s.ResultInstanceID ); 
 
 
			EXEC @result = sp_getapplock @Resource = 'NS_Results', @LockMode = 'Exclusive'; 
 
			IF @result NOT IN ( 0, 1 ) 
			BEGIN 
				SET @ErrMsg = 'Could not lock NS_Results with result code (' + CAST( @result AS VARCHAR(10) ) + ')'; 
				RAISERROR( @ErrMsg, 15, 1); 
				RETURN; 
			END; 
			ELSE 
			BEGIN 
 
				-- Record Change Management info for this machine if required 
				IF NOT EXISTS ( SELECT * FROM [NS_MachineScans] WHERE MachineID = @MachineID AND ScanID <> @ScanID AND ScanID <> @weeklyScanID ) 
					INSERT INTO [NS_Change] ( MachineID, ChangeEnumID, DateChanged )  
					SELECT @MachineID, 1, StartTime FROM [NS_Scans] WHERE ID = @ScanID; 
				ELSE 
				BEGIN 
					IF ( @monitored = 1 AND @StatusEnumID = 0 ) -- if change Mgmt is enabled for this machine and the scan was successful 
					BEGIN 
						-- For each WMIPropertyID retrieve the last scanid that the property was present for 
						INSERT INTO @WMIProperties ( WMIPropertyID, ScanID ) 
						SELECT p1.WMIPropertyID, 
							( SELECT TOP 1 s.ID FROM [NS_Scans] s 
								JOIN [NS_ScanProperties] p2 ON p2.ScanID = s.ID 
								JOIN [NS_WMIProperties] w ON w.ID = p2.WMIPropertyID 
								JOIN [NS_MachineScanClasses] c ON c.WMIClassID = w.WMIClassID 
								WHERE p2.WMIPropertyID = p1.WMIPropertyID 
									AND c.ScanID <> @ScanID 
									AND s.ScanTypeEnumID = 2 -- Results are accumulated to the monthly scan, no need to check weekly or on-demand 
									AND c.MachineID = @MachineID 
								ORDER BY c.WMIClassStatusEnumID ASC, s.EndTime DESC  
							) AS ScanID 
						FROM [NS_ScanProperties] p1 
						WHERE p1.ScanID = @ScanID; 
 
 
						-- Grab the status per wmiproperty for the current scan ( MachineScan ) 
						UPDATE w 
						SET w.MachineWMIClassStatusEnumID = c.WMIClassStatusEnumID 
						FROM @WMIProperties w 
						JOIN [NS_WMIProperties] p ON p.ID = w.WMIPropertyID 
						JOIN [NS_MachineScanClasses] c ON c.WMIClassID = p.WMIClassID AND c.ScanID = @ScanID AND c.MachineID = @MachineID; 
 
						-- Grab the status per wmiproperty for the aggregated scan ( ChangeStaging ) 
						UPDATE w 
						SET w.ChangeWMIClassStatusEnumID = c.WMIClassStatusEnumID 
						FROM @WMIProperties w 
						JOIN [NS_WMIProperties] p ON p.ID = w.WMIPropertyID 
						JOIN [NS_MachineScanClasses] c ON c.WMIClassID = p.WMIClassID AND c.ScanID = w.ScanID AND c.MachineID = @MachineID; 
 
 
						INSERT INTO @ChangeStaging ( WMIPropertyID, ResultInstanceID, ResultValueID ) 
						SELECT r.WMIPropertyID, r.ResultInstanceID, r.ResultValueID FROM @WMIProperties w 
						JOIN [NS_Results] r ON r.MachineID = @MachineID AND r.WMIPropertyID = w.WMIPropertyID and r.ScanID = w.ScanID 
						JOIN [NS_Scans] s ON s.ID = w.ScanID 
						WHERE ISNULL( ( SELECT TOP 1 c.ChangeEnumID FROM [NS_ChangeDetail] c 
							WHERE c.MachineID = @MachineID AND c.WMIPropertyID = r.WMIPropertyID AND c.ResultInstanceID = r.ResultInstanceID 
							AND c.DateChanged > s.StartTime 
							ORDER BY c.DateChanged DESC ), 999 ) <> 2; 
 
						-- Build up the list of changes between the current scan (MachineStaging) against the previous known state of the machine (ChangeStaging) 
						INSERT INTO @ChangeDetail ( ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
						-- Look for additions ( but don't consider WMIProperties that are partials from ChangeStaging ) 
						SELECT 1 as ChangeEnumID, m.WMIPropertyID, m.ResultInstanceID, m.ResultValueID, c.ResultValueID 
						FROM @MachineStaging m 
						LEFT JOIN @ChangeStaging c ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
						JOIN @WMIProperties w ON w.WMIPropertyID = m.WMIPropertyID 
						WHERE m.WMIPropertyID IN ( SELECT ID FROM [NS_WMIProperties] WHERE IsVolatile = 'N' ) AND c.ResultValueID IS NULL 
							AND w.ChangeWMIClassStatusEnumID = 0 AND m.WMIPropertyID <> 0 
						-- Look for deletes ( but don't consider WMIProperties that are partials from MachineStaging ) 
						UNION ALL 
						SELECT 2 as ChangeEnumID, c.WMIPropertyID, c.ResultInstanceID, m.ResultValueID, c.ResultValueID 
						FROM @ChangeStaging c 
						LEFT JOIN @MachineStaging m ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
						JOIN @WMIProperties w ON w.WMIPropertyID = c.WMIPropertyID 
						WHERE c.WMIPropertyID IN ( SELECT ID FROM [NS_WMIProperties] WHERE IsVolatile = 'N' ) 
							AND m.ResultValueID IS NULL AND w.MachineWMIClassStatusEnumID = 0 
						-- Look for updates ( we will consider all partials in this context ) 
						UNION ALL 
						SELECT 3 as ChangeEnumID, m.WMIPropertyID, m.ResultInstanceID, m.ResultValueID, c.ResultValueID 
						FROM @MachineStaging m 
						JOIN @ChangeStaging c ON c.WMIPropertyID = m.WMIPropertyID AND c.ResultInstanceID = m.ResultInstanceID 
						LEFT JOIN @ChangeStaging cc ON cc.WMIPropertyID = m.WMIPropertyID AND cc.ResultInstanceID = m.ResultInstanceID AND cc.ResultValueID = m.ResultValueID 
						WHERE m.WMIPropertyID IN ( SELECT ID FROM [NS_WMIProperties] WHERE IsVolatile = 'N' ) 
							AND m.ResultValueID <> c.ResultValueID AND cc.WMIPropertyID IS NULL; 
 
 
 
 
						-- Insert the changes to the change and changedetail tables if necessary 
						IF EXISTS ( SELECT * FROM @ChangeDetail ) 
						BEGIN 
							INSERT INTO [NS_Change] ( MachineID, ChangeEnumID, DateChanged ) 
 							SELECT @MachineID, 3, StartTime FROM [NS_Scans] WHERE ID = @ScanID; 
							SET @ChangeID = SCOPE_IDENTITY(); 
 
							-- Look for additions 
							INSERT INTO [NS_ChangeDetail] ( DateChanged, NS_ChangeID, MachineID, ChangeEnumID, WMIPropertyID, ResultInstanceID, ResultValueID, PreviousResultValueID ) 
							SELECT s.StartTime, @ChangeID, @MachineID, c.ChangeEnumID, c.WMIPropertyID, c.ResultInstanceID, c.ResultValueID, c.PreviousResultValueID 
							FROM @ChangeDetail c 
							JOIN [NS_Scans] s ON s.ID = @ScanID 
						END; 
					END; 
 				END; 
  
				DELETE FROM [NS_Results] WHERE ID IN ( 
				SELECT r.ID FROM @MachineStaging s 
				JOIN [NS_Results] r ON r.ScanID = @monthlyScanID  
				AND r.MachineID = @MachineID  
				AND s.WMIPropertyID = r.WMIPropertyID  
				AND s.ResultInstanceID = r.ResultInstanceID ); 
 
				INSERT INTO [NS_Results] ( ScanID, MachineID, WMIPropertyID, ResultInstanceID, ResultValueID )  
				SELECT @monthlyScanID, @MachineID, s.WMIPropertyID, s.ResultInstanceID, s.ResultValueID FROM @MachineStaging s;  
 
				INSERT INTO [NS_MachineScans] ( MachineID, ScanID, StatusEnumID, SubStatusEnumID, Error ) 
				SELECT @MachineID, @monthlyScanID, @StatusEnumID, @SubStatusEnumID, @Error WHERE @monthlyScanID NOT IN ( SELECT s.ScanID FROM [NS_MachineScans] s WHERE s.ScanID = @monthlyScanID AND s.MachineID = @MachineID ); 
 
 
				UPDATE c 
				SET c.WMIClassStatusEnumID = cc.WMIClassStatusEnumID 
				FROM [NS_MachineScanClasses] c 
				JOIN [NS_MachineScanClasses] cc ON cc.MachineID = c.MachineID AND cc.WMIClassID = c.WMIClassID 
				WHERE c.ScanID = @ScanID AND cc.ScanID = @monthlyScanID AND c.WMIClassStatusEnumID < cc.WMIClassStatusEnumID;  
 
				INSERT INTO [NS_MachineScanClasses] ( MachineID, ScanID, WMIClassID, WMIClassStatusEnumID ) 
				SELECT @MachineID, @monthlyScanID, c.WMIClassID, c.WMIClassStatusEnumID FROM [NS_MachineScanClasses] c 
				WHERE c.MachineID = @MachineID AND c.ScanID = @ScanID 
					AND c.WMIClassID NOT IN ( SELECT WMIClassID FROM [NS_MachineScanClasses] WHERE MachineID = @MachineID AND ScanID = @monthlyScanID ); 
 
				EXEC @result = sp_releaseapplock @Resource = 'NS_Results'; 
			END;	  
		END;  
	  
		-- ******************************************************************************************************************************************************  
		-- end monthly aggregated scan save  
		-- ******************************************************************************************************************************************************  
		COMMIT;  
	END TRY  
	BEGIN CATCH  
		IF @@TRANCOUNT > 0  
			ROLLBACK  
	  
		SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY();  
		RAISERROR(@ErrMsg, @ErrSeverity, 1);  
	  
		SET @deleteStaging = 0;  
	END CATCH; 
 
	IF ( @deleteStaging = 1 ) 
	BEGIN 
		-- Clean up our working row set  
		DELETE FROM [NS_ResultStaging] WHERE ScanGuid = @ScanGuid; 
	END; 
END; 
";
            }
            // The whole CREATE PROCEDURE text goes through a single ExecuteNonQuery call, so each
            // dialect string holds one statement with no DELIMITER or GO lines. This only installs
            // the procedure. Staged data is untouched until a caller invokes ResultEx_cr with a
            // scan GUID.
            if (_sql.Length > 0) ExecuteNonQuery(_sql);
        }

        #endregion

        #region publics

        #endregion

    }
}
