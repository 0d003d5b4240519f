/*
 * Creates a group of database tables for scan results, change tracking, status lookups, plugins
 * and sites, and fills the lookup tables with their fixed rows. Each method follows the same
 * steps: return if the table already exists, build a list of columnDetails and foreignKeyDetails
 * (plus indexDetails for some tables), call CreateTable, then insert any seed rows. Because the
 * foreign keys name other tables, such as NS_ChangeEnum, NS_Change, NS_Machines, IQ_Plugins and
 * IQ_Sites, the methods that create referenced tables are expected to run before the ones that
 * point at them, whatever order they appear in here. Every method traps and traces its own
 * exceptions, so a caller never learns that a step failed. Create_Sites also stores the new site's
 * ID in the shared m_SiteID field.
 */
using System;
using System.Collections;

using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
    internal partial class CreateNetScanTables: iQDatabase
    {
        /// <summary>
        /// Builds NS_ChangeDetail, where each row ties one change to a machine, a WMI property, a
        /// result instance and its new and previous result values. Its seven foreign keys point at
        /// NS_Change, NS_WMIProperties, NS_Machines, NS_ChangeEnum, NS_ResultInstances and
        /// NS_ResultValues (used twice), so all of those tables are expected to exist before this
        /// runs.
        /// </summary>
        internal void Create_ChangeDetail()
        {
            try
            {
                // The existence check makes repeated calls harmless. It also means a table that
                // already exists is never altered here, so a column added to this list later
                // reaches only new databases.
                if (DoesTableExist("NS_ChangeDetail") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_ChangeDetail)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                // Filled below with one foreignKeyDetails per link. Each entry is passed to
                // CreateTable together with the column list.
                ArrayList fkeys = new ArrayList();

                //-----------------------------
                // NS_ChangeDetailID - Identity 
                //-----------------------------
                columnDetails coldetsChangeDetailID = new columnDetails("NS_ChangeDetailID", "INT");
                // NotNull, PrimaryKey and AutoIncrement together make this the row identity. The
                // database assigns it, so inserts leave it out.
                coldetsChangeDetailID.NotNull = true;
                coldetsChangeDetailID.PrimaryKey = true;
                coldetsChangeDetailID.AutoIncrement = true;
                fields.Add(coldetsChangeDetailID);

                //---------------
                // NS_ChangeID - 
                //---------------
                columnDetails coldetsChangeID = new columnDetails("NS_ChangeID", "INT");
                // Holds the parent NS_Change row's identity. It is left signed, matching the
                // signed INT that Create_Change declares for NS_ChangeID, because a foreign key
                // needs both columns to have the same type.
                coldetsChangeID.NotNull = true;
                fields.Add(coldetsChangeID);

                //----------
                // MachineID
                //----------
                columnDetails coldetsMachineID = new columnDetails("MachineID", "INT");
                coldetsMachineID.NotNull = true;
                // Unsigned is set here but not on the identity columns of this table. The
                // referenced NS_Machines.ID is declared outside this file.
                coldetsMachineID.Unsigned = true;
                fields.Add(coldetsMachineID);

                //--------------
                // ChangeEnumID - 
                //--------------
                columnDetails coldetsChangeEnumID = new columnDetails("ChangeEnumID", "SMALLINT");
                // SMALLINT matches NS_ChangeEnum.NS_ChangeEnumID, so it can only hold the seeded
                // action IDs 1 to 3.
                coldetsChangeEnumID.NotNull = true;
                fields.Add(coldetsChangeEnumID);

                //---------------
                // WMIPropertyID - 
                //---------------
                columnDetails coldetsWMIPropertyID = new columnDetails("WMIPropertyID", "INT");
                coldetsWMIPropertyID.NotNull = true;
                coldetsWMIPropertyID.Unsigned = true;
                fields.Add(coldetsWMIPropertyID);

                //------------------
                // ResultInstanceID
                //------------------
                columnDetails coldetsResultInstanceID = new columnDetails("ResultInstanceID", "INT");
                coldetsResultInstanceID.NotNull = true;
                coldetsResultInstanceID.Unsigned = true;
                fields.Add(coldetsResultInstanceID);

                //---------------
                // ResultValueID
                //---------------
                columnDetails coldetsResultValueID = new columnDetails("ResultValueID", "INT");
                // Nullable, like PreviousResultValueID below. A detail row can therefore record a
                // new value with no previous one, or the reverse.
                coldetsResultValueID.NotNull = false;
                coldetsResultValueID.Unsigned = true;
                fields.Add(coldetsResultValueID);

                //--------------------------
                // PreviousResultValueID
                //--------------------------
                columnDetails coldetsPrevResultValueID = new columnDetails("PreviousResultValueID", "INT");
                // Points at the same NS_ResultValues table as ResultValueID, under a separately
                // named key, so the old and new values can be compared by joining that table
                // twice.
                coldetsPrevResultValueID.NotNull = false;
                coldetsPrevResultValueID.Unsigned = true;
                fields.Add(coldetsPrevResultValueID);

                //----------
                // DateChanged
                //----------
                columnDetails coldetsDateChanged = new columnDetails("DateChanged", "DATETIME");
                // No default is set, so every insert must supply the date explicitly.
                coldetsDateChanged.NotNull = true;
                fields.Add(coldetsDateChanged);

                //---------------
                // FOREIGN KEYS
                //---------------
                // fk_NS_ChangeDetail_NS_ChangeID
                //---------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_NS_ChangeID", "NS_ChangeID", "NS_Change", "NS_ChangeID", fkOptions.noaction, fkOptions.noaction));

                //-----------------------
                // fk_NS_ChangeDetail_WMIPropertyID
                //-----------------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_WMIPropertyID", "WMIPropertyID", "NS_WMIProperties", "ID", fkOptions.noaction, fkOptions.noaction));

                //----------------
                // fk_NS_ChangeDetail_MachineID
                //----------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_MachineID", "MachineID", "NS_Machines", "ID", fkOptions.noaction, fkOptions.noaction));

                //--------------------------
                // fk_NS_ChangeDetail_ChangeEnumID
                //--------------------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_ChangeEnumID", "ChangeEnumID", "NS_ChangeEnum", "NS_ChangeEnumID", fkOptions.noaction, fkOptions.noaction));

                //----------------------
                // fk_NS_ChangeDetail_ResultInstanceID
                //----------------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_ResultInstanceID", "ResultInstanceID", "NS_ResultInstances", "ID", fkOptions.noaction, fkOptions.noaction));

                //------------------
                // fk_NS_ChangeDetail_ResultValueID
                //-----------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_ResultValueID", "ResultValueID", "NS_ResultValues", "ID", fkOptions.noaction, fkOptions.noaction));

                //-----------------
                // fk_NS_ChangeDetail_PreviousResultValueID
                //----------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ChangeDetail_PreviousResultValueID", "PreviousResultValueID", "NS_ResultValues", "ID", fkOptions.noaction, fkOptions.noaction));

                // Passing null for the index list creates the table with only the primary key, and
                // no extra indexes.
                CreateTable("NS_ChangeDetail", fields, null, fkeys);

                System.Diagnostics.Trace.WriteLine("Table Created (NS_ChangeDetail)");
            }
            catch (Exception e)
            {
                // Any failure, including one inside CreateTable, is only traced. The method
                // returns normally, and the table may be missing or only partly set up.
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// scan properties
        /// </summary>
        internal void Create_ScanProperties()
        {
            // Builds NS_ScanProperties, a link table in which each row pairs a scan in NS_Scans
            // with a property in NS_WMIProperties. Both referenced tables have to exist first for
            // the foreign keys to be created.
            try
            {
                // Returns without doing anything when the table exists, so this can run on every
                // start-up.
                if (DoesTableExist("NS_ScanProperties") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_ScanProperties)");

                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //----
                // ID
                //----
                columnDetails coldetsID = new columnDetails("ID", "INT");
                coldetsID.NotNull = true;
                coldetsID.PrimaryKey = true;
                coldetsID.AutoIncrement = true;
                fields.Add(coldetsID);

                //--------
                // ScanID
                //--------
                columnDetails coldetsScanID = new columnDetails("ScanID", "INT");
                coldetsScanID.NotNull = true;
                // NOT NULL plus the foreign key below means a row can only name a scan that
                // already exists.
                coldetsScanID.Unsigned = true;
                fields.Add(coldetsScanID);

                //----------------
                // WMIPropertyID
                //----------------
                columnDetails coldetsWMIPropertyID = new columnDetails("WMIPropertyID", "INT");
                coldetsWMIPropertyID.NotNull = true;
                coldetsWMIPropertyID.Unsigned = true;
                // Same pattern for the property side of the link. Nothing here stops the same scan
                // and property pair from being stored twice.
                fields.Add(coldetsWMIPropertyID);

                //--- ForeignKeys ---/

                //-----------------
                // fk_NS_ScanProperties_ScanID
                //-----------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ScanProperties_ScanID", "ScanID", "NS_Scans", "ID", fkOptions.noaction, fkOptions.noaction));

                //----------------
                // fk_NS_ScanProperties_WMIPropertyID
                //----------------
                fkeys.Add(new foreignKeyDetails("fk_NS_ScanProperties_WMIPropertyID", "WMIPropertyID", "NS_WMIProperties", "ID", fkOptions.noaction, fkOptions.noaction));


                //---------------
                // Create Table 
                //---------------
                CreateTable("NS_ScanProperties", fields, null, fkeys);

                // Reached only after CreateTable has returned without throwing.
                System.Diagnostics.Trace.WriteLine("Table Created (NS_ScanProperties)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// change
        /// </summary>
        internal void Create_Change()
        {
            // Builds NS_Change, the header for a change on one machine. NS_ChangeDetail points
            // back at its NS_ChangeID, so this table must exist before Create_ChangeDetail runs.
            // This table in turn needs NS_Machines and NS_ChangeEnum to exist first.
            try
            {
                if (DoesTableExist("NS_Change") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_Change)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //---------------------------------------
                // NS_ChangeID - Identity 
                //---------------------------------------
                columnDetails coldetsNS_ChangeID = new columnDetails("NS_ChangeID", "INT");
                // An auto-increment identity. Child detail rows store this value in their
                // NS_ChangeID column.
                coldetsNS_ChangeID.NotNull = true;
                coldetsNS_ChangeID.PrimaryKey = true;
                coldetsNS_ChangeID.AutoIncrement = true;
                fields.Add(coldetsNS_ChangeID);

                //----------------
                // DateChanged
                //---------------
                columnDetails coldetsDateChanged = new columnDetails("DateChanged", "DATETIME");
                // Must be supplied on insert, because no default is declared.
                coldetsDateChanged.NotNull = true;
                fields.Add(coldetsDateChanged);


                //---------------
                // MachineID
                //---------------
                columnDetails coldetsMachineID = new columnDetails("MachineID", "INT");
                coldetsMachineID.NotNull = true;
                coldetsMachineID.Unsigned = true;
                fields.Add(coldetsMachineID);

                //--------------
                // ChangeEnumID
                //--------------
                columnDetails coldetsChangeEnumID = new columnDetails("ChangeEnumID", "SMALLINT");
                // SMALLINT so that it matches NS_ChangeEnum's key type for the foreign key below.
                coldetsChangeEnumID.NotNull = true;
                fields.Add(coldetsChangeEnumID);


                //---------------
                // FOREIGN KEYS
                //---------------

                //------------------
                // fk_NS_Change_MachineID
                //------------------
                fkeys.Add(new foreignKeyDetails("fk_NS_Change_MachineID", "MachineID", "NS_Machines", "ID", fkOptions.noaction, fkOptions.noaction));

                //------------------------
                // fk_NS_Change_ChangeEnumID
                //-----------------------
                fkeys.Add(new foreignKeyDetails("fk_NS_Change_ChangeEnumID", "ChangeEnumID", "NS_ChangeEnum", "NS_ChangeEnumID", fkOptions.noaction, fkOptions.noaction));

                // Indexes are null, so only the primary key is indexed.
                CreateTable("NS_Change", fields, null, fkeys);

                System.Diagnostics.Trace.WriteLine("Table Created (NS_Change)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// wmi class status 
        /// </summary>
        internal void Create_WMIClassStatusEnum()
        {
            // Builds the NS_WMIClassStatusEnum lookup table and seeds it with three fixed status
            // rows.
            try
            {
                if (DoesTableExist("NS_WMIClassStatusEnum") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_WMIClassStatusEnum)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //------------------------
                // WMIClassStatusEnumID - Identity 
                //------------------------
                columnDetails coldetsWMIClassStatusEnumID = new columnDetails("WMIClassStatusEnumID", "SMALLINT");
                // No AutoIncrement is set, so the IDs come only from the explicit inserts below.
                // Any new status needs its own hand-picked ID.
                coldetsWMIClassStatusEnumID.NotNull = true;
                coldetsWMIClassStatusEnumID.PrimaryKey = true;
                fields.Add(coldetsWMIClassStatusEnumID);

                //-----------------------------
                // WMIClassStatus
                //-----------------------------
                columnDetails coldetsWMIClassStatusEnum = new columnDetails("WMIClassStatusEnum", "VARCHAR", 50);
                coldetsWMIClassStatusEnum.NotNull = true;
                fields.Add(coldetsWMIClassStatusEnum);

                // The fkeys list is empty, so the lookup table has no outgoing links. The seed
                // inserts run only in the same call that created the table.
                CreateTable("NS_WMIClassStatusEnum", fields, null, fkeys);

                //-------------------------------
                // Insert Actions.
                //-------------------------------
                ExecuteNonQuery("INSERT INTO NS_WMIClassStatusEnum (WMIClassStatusEnumID, WMIClassStatusEnum) VALUES (0, 'Successful');");
                // These IDs start at 0 (0 Successful, 1 Partial, 2 Failed). If an insert throws,
                // the remaining rows are skipped, and a later call returns at the existence check
                // without ever adding them.
                ExecuteNonQuery("INSERT INTO NS_WMIClassStatusEnum (WMIClassStatusEnumID, WMIClassStatusEnum) VALUES (1, 'Partial');");
                ExecuteNonQuery("INSERT INTO NS_WMIClassStatusEnum (WMIClassStatusEnumID, WMIClassStatusEnum) VALUES (2, 'Failed');");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_WMIClassStatusEnum)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// change enumeration 
        /// </summary>
        internal void Create_ChangeEnum()
        {
            // Builds NS_ChangeEnum, the action lookup table that both NS_Change and
            // NS_ChangeDetail reference by foreign key. It therefore has to be created before
            // either of them.
            try
            {
                // Does the table exist, if so, then we don't need to create it. 
                if (DoesTableExist("NS_ChangeEnum") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_ChangeEnum)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //---------------------
                // NS_ChangeEnumID - Identity 
                //---------------------
                columnDetails coldetsNS_ChangeEnumID = new columnDetails("NS_ChangeEnumID", "SMALLINT");
                // The primary key is set by hand rather than auto-incremented, so the seeded IDs
                // stay fixed and the values stored in ChangeEnumID columns keep their meaning.
                coldetsNS_ChangeEnumID.NotNull = true;
                coldetsNS_ChangeEnumID.PrimaryKey = true;
                fields.Add(coldetsNS_ChangeEnumID);

                //-----------------------------
                // Action - This in not NULL 
                //-----------------------------
                columnDetails coldetsAction = new columnDetails("Action", "VARCHAR", 50);
                coldetsAction.NotNull = true;
                fields.Add(coldetsAction);

                // Created with an empty foreign-key list, because this table references nothing.
                CreateTable("NS_ChangeEnum", fields, null, fkeys);

                //-------------------------------
                // Insert Actions.
                //-------------------------------
                ExecuteNonQuery("INSERT INTO NS_ChangeEnum (NS_ChangeEnumID, Action) VALUES (1, 'Added');");
                // Unlike the status tables, these actions start at 1 (1 Added, 2 Removed, 3
                // Updated). A ChangeEnumID of 0 therefore matches no row.
                ExecuteNonQuery("INSERT INTO NS_ChangeEnum (NS_ChangeEnumID, Action) VALUES (2, 'Removed');");
                ExecuteNonQuery("INSERT INTO NS_ChangeEnum (NS_ChangeEnumID, Action) VALUES (3, 'Updated');");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_ChangeEnum)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// staging table
        /// </summary>
        internal void Create_ResultsStaging()
        {
            // Builds NS_ResultStaging, a holding table for raw scan results. Each row carries the
            // result text alongside optional IDs for the resolved instance and value. It adds
            // three secondary indexes and uses a platform-specific timestamp column.
            try
            {
                if (DoesTableExist("NS_ResultStaging") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating table NS_ResultStaging");

                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                // This one variable is reused for every column. Each assignment creates a new
                // columnDetails, so the objects already added to fields are not changed by the
                // later settings.
                columnDetails column;

                //-------------
                // Identity
                //-------------
                column = new columnDetails("NS_ResultStagingID", "INT");
                // Unlike the identity columns in the other tables here, this one is also marked
                // Unsigned.
                column.NotNull = true;
                column.PrimaryKey = true;
                column.Unsigned = true;
                column.AutoIncrement = true;
                fields.Add(column);

                //------------
                // ScanGuid
                //------------
                column = new columnDetails("ScanGuid", "VARCHAR", 37);
                // 37 characters holds the 36-character hyphenated text form of a Guid with one to
                // spare. The column is indexed below, so rows can be found by this text.
                column.NotNull = true;
                fields.Add(column);

                //----------
                // ScanID  
                //----------
                column = new columnDetails("ScanID", "INT");
                // Set to both Unsigned and NOT NULL. The foreign key below ties it to NS_Scans.ID.
                column.Unsigned = true;
                column.NotNull = true;
                fields.Add(column);

                //----------
                // MachineID
                //----------
                column = new columnDetails("MachineID", "INT");
                column.Unsigned = true;
                column.NotNull = true;
                fields.Add(column);

                //----------------
                // WMIPropertyID
                //----------------
                column = new columnDetails("WMIPropertyID", "INT");
                column.Unsigned = true;
                column.NotNull = true;
                fields.Add(column);

                //------------------
                // ResultInstanceID
                //------------------
                column = new columnDetails("ResultInstanceID", "INT");
                // Nullable, unlike ResultInstance. A row can be staged with only the instance text
                // and get its ID later, and the foreign key is not checked while the value is
                // null.
                column.Unsigned = true;
                fields.Add(column);

                //------------------
                // ResultInstance
                //------------------
                column = new columnDetails("ResultInstance", "VARCHAR", 512);
                // The text is always required, so each staged row names its instance even when
                // ResultInstanceID is null.
                column.NotNull = true;
                fields.Add(column);

                //---------------
                // ResultValueID
                //---------------
                column = new columnDetails("ResultValueID", "INT");
                // Nullable, like ResultInstanceID. The foreign key to NS_ResultValues applies only
                // once a value is set.
                column.Unsigned = true;
                fields.Add(column);

                //---------------
                // ResultValue
                //---------------
                column = new columnDetails("ResultValue", "VARCHAR", 512);
                // Has neither NotNull nor a default, so a staged result may carry no value text at
                // all.
                fields.Add(column);

                //--------------
                // IsUpdate
                //--------------
                column = new columnDetails("IsUpdate", "TINYINT");
                // The default is given as the text "0", which CreateTable receives as is. The
                // column stays nullable, so an explicit NULL is still accepted.
                column.Default = "0";
                fields.Add(column);

                //------------------
                // ExpiryDate
                //------------------
                column = new columnDetails("ExpiryDate", "DATETIME");
                // Required, and has no default. Every insert must supply the expiry time.
                column.NotNull = true;
                fields.Add(column);

                //----------------
                // LastModified
                //----------------
                column = new columnDetails("LastModified", null);
                // The type is passed as null and filled in by the platform branch below, because
                // the auto-stamped time needs a different type and default on each database.
                column.NotNull = true;

                // SQL Server gets DATETIME with getdate(), and MySQL gets TIMESTAMP with
                // CURRENT_TIMESTAMP. On any other platform the throw ends the method before
                // CreateTable, the catch traces it, and no table is created.
                if (isSQLServer != false)
                {
                    column.Type = "DATETIME";
                    column.Default = "(getdate())";
                }
                else if (isMySQL != false)
                {
                    column.Type = "TIMESTAMP";
                    column.Default = "CURRENT_TIMESTAMP";
                }
                else
                    throw new InvalidOperationException("Unsupported Platform");

                // Added only after the branch has set both Type and Default.
                fields.Add(column);

                //-----------------
                // ScanID FK
                //-----------------
                fkeys.Add(new foreignKeyDetails("fk_ResultStagingScanID", "ScanID", "NS_Scans", "ID", fkOptions.noaction, fkOptions.noaction));

                //-----------------
                // MachineID FK
                //-----------------
                fkeys.Add(new foreignKeyDetails("fk_ResultStagingMachineID", "MachineID", "NS_Machines", "ID", fkOptions.noaction, fkOptions.noaction));

                //---------------------
                // WMIPropertyID FK
                //---------------------
                fkeys.Add(new foreignKeyDetails("fk_ResultStagingWMIProp", "WMIPropertyID", "NS_WMIProperties", "ID", fkOptions.noaction, fkOptions.noaction));

                //--------------------
                // ResultInstanceID FK
                //--------------------
                fkeys.Add(new foreignKeyDetails("fk_ResultStagingResultInst", "ResultInstanceID", "NS_ResultInstances", "ID", fkOptions.noaction, fkOptions.noaction));

                //-------------------
                // ResultValueID FK
                //-------------------
                fkeys.Add(new foreignKeyDetails("fk_ResultStagingResultValueID", "ResultValueID", "NS_ResultValues", "ID", fkOptions.noaction, fkOptions.noaction));

                //------------
                // Indexes
                //------------
                ArrayList indexes = new ArrayList();
                // Non-unique index for finding a scan's staged rows by ScanID.
                indexes.Add(new indexDetails("IX_NS_ResultStaging_ScanID", false, "ScanID"));
                indexes.Add(new indexDetails("IX_NS_ResultStaging_ScanGuid", false, "ScanGuid"));
                // A composite index with MachineID first. It serves lookups by machine, or by
                // machine and scan, and the separate ScanID index covers lookups by scan alone.
                indexes.Add(new indexDetails("IX_NS_ResultStaging_MachineID_ScanID", false, "MachineID", "ScanID"));

                // The only call in this file where both indexes and foreign keys are passed.
                CreateTable("NS_ResultStaging", fields, indexes, fkeys);

                System.Diagnostics.Trace.WriteLine("Table Created (NS_ResultStaging)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Create the enumerator table
        /// </summary>
        internal void Create_StatusEnum()
        {
            // Builds the NS_StatusEnum lookup table with two fixed top-level statuses.
            // NS_SubStatusEnum rows refer to these IDs.
            try
            {
                // Does the table exist, if so, then we don't need to create it. 
                if (DoesTableExist("NS_StatusEnum") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_StatusEnum)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //-----------------------------
                // StatusEnumID - Identity 
                //-----------------------------
                columnDetails coldetsStatusEnumID = new columnDetails("StatusEnumID", "SMALLINT");
                // The key is assigned by hand, so the IDs 0 and 1 inserted below are fixed.
                coldetsStatusEnumID.NotNull = true;
                coldetsStatusEnumID.PrimaryKey = true;
                fields.Add(coldetsStatusEnumID);

                //-----------------------------
                // StatusEnum
                //-----------------------------
                columnDetails coldetsStatusEnum = new columnDetails("StatusEnum", "VARCHAR", 50);
                coldetsStatusEnum.NotNull = true;
                fields.Add(coldetsStatusEnum);

                CreateTable("NS_StatusEnum", fields, null, fkeys);

                //-------------------------------
                // Insert Actions.
                //-------------------------------
                ExecuteNonQuery("INSERT INTO NS_StatusEnum (StatusEnumID, StatusEnum) VALUES (0, 'Scanned');");
                // ID 1 is the parent status that sub-statuses 2 and 3 in NS_SubStatusEnum point
                // at.
                ExecuteNonQuery("INSERT INTO NS_StatusEnum (StatusEnumID, StatusEnum) VALUES (1, 'Failed');");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_StatusEnum)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// Create the SubStatus enumerator
        /// </summary>
        internal void Create_SubStatusEnum()
        {
            // Builds NS_SubStatusEnum, in which each sub-status row names its parent status in
            // NS_StatusEnum through StatusEnumID. The fkeys list stays empty, so that link rests
            // only on the seeded values.
            try
            {
                // Does the table exist, if so, then we don't need to create it. 
                if (DoesTableExist("NS_SubStatusEnum") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (NS_SubStatusEnum)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //-----------------------------
                // SubStatusEnumID - Identity 
                //-----------------------------
                columnDetails coldetsSubStatusEnumID = new columnDetails("SubStatusEnumID", "SMALLINT");
                coldetsSubStatusEnumID.NotNull = true;
                coldetsSubStatusEnumID.PrimaryKey = true;
                fields.Add(coldetsSubStatusEnumID);

                //--------------
                // StatusEnumID 
                //--------------
                columnDetails coldetsPID = new columnDetails("StatusEnumID", "SMALLINT");
                // No foreign key is declared for this column, so the database will accept a
                // StatusEnumID with no matching NS_StatusEnum row.
                coldetsPID.NotNull = true;
                coldetsPID.PrimaryKey = false; // Not a key.
                fields.Add(coldetsPID);

                //-----------------------------
                // SubStatusEnum
                //-----------------------------
                columnDetails coldetsSubStatusEnum = new columnDetails("SubStatusEnum", "VARCHAR", 50);
                coldetsSubStatusEnum.NotNull = true;
                fields.Add(coldetsSubStatusEnum);

                CreateTable("NS_SubStatusEnum", fields, null, fkeys);

                //-------------------------------
                // Insert Actions - manually. 
                //-------------------------------
                ExecuteNonQuery("INSERT INTO NS_SubStatusEnum (SubStatusEnumID, StatusEnumID, SubStatusEnum) VALUES (0, 0, 'Successful');");
                // Sub-statuses 0 and 1 belong to status 0 (Scanned).
                ExecuteNonQuery("INSERT INTO NS_SubStatusEnum (SubStatusEnumID, StatusEnumID, SubStatusEnum) VALUES (1, 0, 'Partial');");
                // Sub-statuses 2 and 3 belong to status 1 (Failed).
                ExecuteNonQuery("INSERT INTO NS_SubStatusEnum (SubStatusEnumID, StatusEnumID, SubStatusEnum) VALUES (2, 1, 'Not Verified');");
                ExecuteNonQuery("INSERT INTO NS_SubStatusEnum (SubStatusEnumID, StatusEnumID, SubStatusEnum) VALUES (3, 1, 'Verified');");

                System.Diagnostics.Trace.WriteLine("Table Created (NS_SubStatusEnum)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// plugins
        /// </summary>
        internal void Create_Plugins()
        {
            // Builds IQ_Plugins and registers four core modules under fixed IDs 1 to 4.
            // IQ_ScanFailures references this table, so it must be created before
            // Create_ScanFailures runs.
            try
            {
                if (DoesTableExist("IQ_Plugins") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating (IQ_Plugins)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();

                //-----------------------------
                // PluginID - Identity 
                //-----------------------------
                columnDetails coldetsPluginID = new columnDetails("PluginID", "BIGINT");
                // BIGINT and Unsigned, matching IQ_ScanFailures.PluginID, which is declared the
                // same way for its foreign key.
                coldetsPluginID.NotNull = true;
                coldetsPluginID.Unsigned = true;
                // AutoIncrement is explicitly off, because plugin IDs are fixed numbers given in
                // the inserts below rather than generated.
                coldetsPluginID.AutoIncrement = false;
                coldetsPluginID.PrimaryKey = true;
                fields.Add(coldetsPluginID);

                //-----------------------------
                // PluginName - This is NOT NULL 
                //-----------------------------
                columnDetails coldetsPluginName = new columnDetails("PluginName", "VARCHAR", 254);
                coldetsPluginName.NotNull = true;
                fields.Add(coldetsPluginName);

                // The fkeys list is empty, since this table references nothing.
                CreateTable("IQ_Plugins", fields, null, fkeys);

                //
                // Insert the Core Module ID's
                //
                ExecuteNonQuery(FormatSQL("INSERT INTO IQ_Plugins (PluginID, PluginName) VALUES ({0}, {1})", 1, "iQNetScan"));
                // Unlike the lookup tables above, these inserts build their SQL through FormatSQL,
                // which takes the ID and name as separate arguments. The rows are added only in
                // the call that created the table.
                ExecuteNonQuery(FormatSQL("INSERT INTO IQ_Plugins (PluginID, PluginName) VALUES ({0}, {1})", 2, "iQFileScan"));
                ExecuteNonQuery(FormatSQL("INSERT INTO IQ_Plugins (PluginID, PluginName) VALUES ({0}, {1})", 3, "iQAntiVirus"));
                ExecuteNonQuery(FormatSQL("INSERT INTO IQ_Plugins (PluginID, PluginName) VALUES ({0}, {1})", 4, "galteNex"));

                System.Diagnostics.Trace.WriteLine("Table Created (IQ_Plugins)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Builds IQ_ScanFailures, a log with one row per failed scan target, tied to a plugin and
        /// a site. IQ_Plugins and IQ_Sites have to exist first for its two foreign keys.
        /// </summary>
        internal void Create_ScanFailures()
        {
            try
            {
                if (DoesTableExist("IQ_ScanFailures") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating IQ_ScanFailures)");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                //---------------------
                // ScanFailureID - Identity 
                //---------------------
                columnDetails coldetsScanFailureID = new columnDetails("ScanFailureID", "BIGINT");
                // A BIGINT identity that is auto-incremented, unlike PluginID and the site ID,
                // which are assigned by the code.
                coldetsScanFailureID.NotNull = true;
                coldetsScanFailureID.Unsigned = true;
                coldetsScanFailureID.AutoIncrement = true;
                coldetsScanFailureID.PrimaryKey = true;
                fields.Add(coldetsScanFailureID);

                //-----------------------------
                // PluginID 
                //-----------------------------
                columnDetails coldetsPluginID = new columnDetails("PluginID", "BIGINT");
                coldetsPluginID.NotNull = true;
                coldetsPluginID.Unsigned = true;
                fields.Add(coldetsPluginID);

                //-----------------------------
                // ScanID 
                //-----------------------------
                columnDetails coldetsScanID = new columnDetails("ScanID", "BIGINT");
                // BIGINT with no foreign key. Nothing in the database checks that the ScanID
                // points at an existing scan.
                coldetsScanID.NotNull = true;
                coldetsScanID.Unsigned = true;
                fields.Add(coldetsScanID);

                //-----------------------------
                // SiteID 
                //-----------------------------
                columnDetails coldetsSiteID = new columnDetails("SiteID", "BIGINT");
                // Must match IQ_Sites.ID (BIGINT, unsigned) for the fk_ScanFailSiteID key.
                coldetsSiteID.NotNull = true;
                coldetsSiteID.Unsigned = true;
                fields.Add(coldetsSiteID);

                //-----------------------------
                // Target 
                //-----------------------------
                columnDetails coldetsTarget = new columnDetails("Target", "VARCHAR", 254);
                // Together with ScanError, limited to 254 characters and required. Longer text has
                // to be cut down before it is inserted.
                coldetsTarget.NotNull = true;
                fields.Add(coldetsTarget);

                //-----------------------------
                // ScanError 
                //-----------------------------
                columnDetails coldetsScanError = new columnDetails("ScanError", "VARCHAR", 254);
                coldetsScanError.NotNull = true;
                fields.Add(coldetsScanError);

                //-----------------------------
                // ScanDate 
                //-----------------------------
                columnDetails coldetsScanDate = new columnDetails("ScanDate", "DATETIME");
                // The last column of the composite index below, so failures for one site and
                // target can be read in date order.
                coldetsScanDate.NotNull = true;
                fields.Add(coldetsScanDate);

                //---------------------------
                // FOREIGN KEYS
                //---------------------------

                //-----------------------------
                // PluginID 
                //-----------------------------
                fkeys.Add(new foreignKeyDetails("fk_ScanFailPluginID", "PluginID", "IQ_Plugins", "PluginID", fkOptions.cascade, fkOptions.noaction));

                //-----------------------------
                // SiteID 
                //-----------------------------
                fkeys.Add(new foreignKeyDetails("fk_ScanFailSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.noaction, fkOptions.noaction));

                //-----------------------------
                // Indexes
                //-----------------------------
                indexes.Add(new indexDetails("idx_Failures_SiteTargetDate", false, "SiteID", "Target", "ScanDate"));

                // The index on SiteID, Target and ScanDate lets lookups filtered by site, or by
                // site and target, use its leading columns. The plugin key is the only one in this
                // file whose first option is cascade rather than noaction.
                CreateTable("IQ_ScanFailures", fields, indexes, fkeys);

                System.Diagnostics.Trace.WriteLine("Table Created (IQ_ScanFailures)");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }


        /// <summary>
        /// Creates IQ_Sites and inserts one default site. That site's ID is drawn from the "SiteID"
        /// sequence and kept in m_SiteID for the rest of the class. If the table already exists,
        /// the method returns early and m_SiteID is not set here.
        /// </summary>
        internal void Create_Sites()
        {
            try
            {
                if (DoesTableExist("IQ_Sites") == true)
                    return;

                System.Diagnostics.Trace.WriteLine("Creating IQ_Sites");

                //-----------------------------------------
                // Set up the fields to store in the table. 
                //-----------------------------------------
                ArrayList fields = new ArrayList();
                ArrayList fkeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                //---------------------
                // SiteID 
                //---------------------
                columnDetails coldets_ID = new columnDetails("ID", "BIGINT");
                // The key is not auto-incremented. IDs come from GetNextSequenceValue, so any
                // other code that adds sites has to draw from the same sequence.
                coldets_ID.PrimaryKey = true;
                coldets_ID.NotNull = true;
                coldets_ID.Unsigned = true;
                fields.Add(coldets_ID);

                //-----------------------------
                // SiteAlias 
                //-----------------------------
                columnDetails coldetsSiteAlias = new columnDetails("SiteAlias", "VARCHAR", 50);
                coldetsSiteAlias.NotNull = true;
                fields.Add(coldetsSiteAlias);

                //-----------------------------
                // Indexes
                //-----------------------------
                indexes.Add(new indexDetails("idx_Site_SiteAlias", true, "SiteAlias"));

                // The table must exist before the insert below. If CreateTable throws, the catch
                // skips the default site entirely.
                CreateTable("IQ_Sites", fields, indexes, fkeys);

                // COMPUTERNAME and USERDOMAIN are read from the process environment, and each is
                // null if the variable is not set.
                string myname = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
                string myDomain = System.Environment.GetEnvironmentVariable("USERDOMAIN");
                // Reads the "Site" setting and passes the user's domain as the second argument.
                // The result becomes the alias of the default site.
                string defaultSiteAlias = solvoDor.Config.GetValue("Site", myDomain);
                string installationGuid = solvoDor.Activation.GetInstallationID();

                // Create the default site. 
                m_SiteID = GetNextSequenceValue("SiteID");

                System.Diagnostics.Trace.WriteLine("Creating site (" + defaultSiteAlias + ")");

                // m_SiteID was set from the sequence before this insert. If the insert throws, the
                // field still holds the new ID even though no row was written.
                ExecuteNonQuery(FormatSQL("INSERT INTO IQ_Sites (ID, SiteAlias) VALUES ({0}, {1})", m_SiteID, defaultSiteAlias));

                System.Diagnostics.Trace.WriteLine("Table Created (IQ_Sites)");
            }
            catch (Exception e)
            {
                // Errors from the sequence call, the configuration reads or the insert all end up
                // here and are only traced.
                System.Diagnostics.Trace.WriteLine(e);
            }
        }
    }
}
