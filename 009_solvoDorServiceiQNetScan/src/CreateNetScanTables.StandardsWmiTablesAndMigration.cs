/*
 * Creates the network-scan tables for software usage, groups, standards, templates and WMI classes
 * and properties, or upgrades them if they already exist, using helpers inherited from the
 * database base class. Each Create_ method first calls DoesTableExist. If the table is there, it
 * either returns or runs an upgrade step. Otherwise it builds lists of columnDetails,
 * foreignKeyDetails and indexDetails, hands them to CreateTable, and some methods then seed rows.
 * MigrateToRMS adds a SiteID column filled from m_SiteID and returns true only when it did that
 * work, and that result decides whether the standards-related methods rework their keys.
 * Exceptions are caught and traced in every method rather than thrown, so one failed step does not
 * stop the others.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;

namespace solvoDor.Service.iQNetScan
{
    internal partial class CreateNetScanTables : global::iQNetScan.DAL.iQDatabase
    {
        #region Individual Tables
        internal void Create_SoftwareUsage()
        {
            try
            {
                // An existing table is left exactly as it is; no columns or keys are checked on
                // this path.
                if (DoesTableExist("NS_SoftwareUsage")) return;
                Trace.WriteLine("Creating NS_SoftwareUsage)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                // Columns are added to the list in the order they should appear. None of the three
                // columns here is marked as primary key.
                columnDetails c = new columnDetails("SoftwareID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = false;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("MachineID", "INT");
                c.NotNull = true;
                c.PrimaryKey = false;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("SoftwareUsage", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = false;
                columns.Add(c);

                fKeys.Add(new foreignKeyDetails("fk_ns_softusage_softwareid", "SoftwareID", "NS_Software", "ID", fkOptions.DoNothing, fkOptions.DoNothing));
                fKeys.Add(new foreignKeyDetails("fk_ns_softusage_machineid", "MachineID", "NS_Machines", "ID", fkOptions.DoNothing, fkOptions.DoNothing));

                // Null is passed for the index list because this table defines no indexes.
                CreateTable("NS_SoftwareUsage", columns, null, fKeys);

                Trace.WriteLine("Table Created (NS_SoftwareUsage)");
            }
            catch (Exception ex)
            {
                // Failures are only traced, so the caller cannot tell whether the table was
                // created.
                Trace.WriteLine(ex);
            }
        }

        internal void Create_Groups()
        {
            try
            {
                // For an existing table, MigrateToRMS adds SiteID together with its foreign key to
                // IQ_Sites.
                if (DoesTableExist("NS_Groups"))
                {
                    if (MigrateToRMS("NS_Groups", new foreignKeyDetails("fk_GroupSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.DoNothing, fkOptions.DoNothing)))
                    {
                        // The SiteID index is created only on the run that actually migrated the
                        // table. Later runs get false from MigrateToRMS and skip it, so the index
                        // is not added twice.
                        CreateIndex("NS_Groups", new indexDetails("idx_GroupsSiteID" , false, new string[] {"SiteID"}));
                    }

                    return;
                }

                Trace.WriteLine("Creating NS_Groups)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                columnDetails c = new columnDetails("ID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = true;
                c.Unsigned = true;
                columns.Add(c);
                
                c = new columnDetails("SiteID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                columns.Add(c);

                // The index and the foreign key both cover SiteID, matching what the upgrade path
                // above adds to older tables.
                indexes.Add(new indexDetails("idx_GroupsSiteID", false, new string[] { "SiteID" }));
                fKeys.Add(new foreignKeyDetails("fk_GroupSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.DoNothing, fkOptions.DoNothing));

                c = new columnDetails("Name", "VARCHAR", 50);
                c.NotNull = true;
                columns.Add(c);

                CreateTable("NS_Groups", columns, indexes, fKeys);

                Trace.WriteLine("Table Created (NS_Groups)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_Standards()
        {
            try
            {
                if (DoesTableExist("NS_Standards"))
                {
                    // Table Contains SiteID
                    // Need to Redefine Primary Key
                    if (MigrateToRMS("NS_Standards"))
                    {
                        // This one-argument MigrateToRMS passes a key with an empty name and so
                        // creates no foreign key itself. The SiteID key to IQ_Sites is therefore
                        // added here after the column exists.
                        CreateForeignKey("NS_Standards", new foreignKeyDetails("fk_StandardsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.DoNothing, fkOptions.DoNothing));

                        // The two foreign keys in other tables that point at the NS_Standards
                        // primary key must be dropped before that key can be dropped. SQL Server
                        // and Oracle drop the key by the constraint name pk_NS_Standards, while
                        // MySQL uses DROP PRIMARY KEY.
                        if (isSQLServer)
                        {
                            ExecuteNonQuery(new string[] { "ALTER TABLE NS_StandardsMembers DROP CONSTRAINT fk_StdMemberStandard", "ALTER TABLE NS_GroupStandards DROP CONSTRAINT fk_GroupStdStandard", "ALTER TABLE NS_Standards DROP CONSTRAINT pk_NS_Standards" });
                        }
                        else if (isMySQL)
                        {
                            ExecuteNonQuery("ALTER TABLE NS_StandardsMembers DROP FOREIGN KEY fk_StdMemberStandard");
                            ExecuteNonQuery("ALTER TABLE NS_GroupStandards DROP FOREIGN KEY fk_GroupStdStandard");
                            ExecuteNonQuery("ALTER TABLE NS_Standards DROP PRIMARY KEY");
                        }
                        else if (isOracle)
                        {
                            ExecuteNonQuery(new string[] { "ALTER TABLE NS_StandardsMembers DROP CONSTRAINT fk_StdMemberStandard", "ALTER TABLE NS_GroupStandards DROP CONSTRAINT fk_GroupStdStandard", "ALTER TABLE NS_Standards DROP CONSTRAINT pk_NS_Standards" });
                        }

                        // The new key is the pair (ID, SiteID), so the same ID can exist once per
                        // site. Create_GroupStandards and Create_StandardsMembers point their
                        // foreign keys at this pair, so this step must run before their upgrades.
                        ExecuteNonQuery("ALTER TABLE NS_Standards ADD PRIMARY KEY(ID, SiteID)");
                    }

                    return;
                }

                Trace.WriteLine("Creating NS_Standards)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                // ID and SiteID are both marked as primary key, which gives a new table the same
                // (ID, SiteID) key that the upgrade path builds.
                columnDetails c = new columnDetails("ID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = true;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("SiteID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                c.PrimaryKey = true;
                columns.Add(c);
                fKeys.Add(new foreignKeyDetails("fk_StandardsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.DoNothing, fkOptions.DoNothing));
                
                // Name is limited to 50 characters and is required.
                c = new columnDetails("Name", "VARCHAR", 50);
                c.NotNull = true;
                columns.Add(c);

                CreateTable("NS_Standards", columns, indexes, fKeys);

                Trace.WriteLine("Table Created (NS_Standards)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_GroupStandards()
        {
            try
            {
                if (DoesTableExist("NS_GroupStandards"))
                {
                    // SiteID was missing from Primary Key
                    // Need to Redefine Primary Key
                    if (MigrateToRMS("NS_GroupStandards"))
                    {
                        // Replaces the single-column reference to NS_Standards with one on
                        // (StandardID, SiteID). This only works once NS_Standards has its (ID,
                        // SiteID) key from Create_Standards.
                        DropConstraintAndCreateNewForeignKey("NS_GroupStandards", "fk_GroupStdStandard", new foreignKeyDetails("fk_GroupStdStandardSite", "StandardID, SiteID", "NS_Standards", "ID, SiteID", fkOptions.DoNothing, fkOptions.DoNothing));
                        // MySQL drops and re-adds the primary key in one ALTER statement. The
                        // other engines drop the constraint by its name pk_NS_GroupStandards and
                        // then add the three-column key.
                        if (isMySQL)
                        {
                            ExecuteNonQuery("ALTER TABLE NS_GroupStandards DROP PRIMARY KEY, ADD PRIMARY KEY(GroupID, StandardID, SiteID)");
                        }
                        else
                        {
                            ExecuteNonQuery("ALTER TABLE NS_GroupStandards DROP CONSTRAINT pk_NS_GroupStandards");
                            ExecuteNonQuery("ALTER TABLE NS_GroupStandards ADD PRIMARY KEY(GroupID, StandardID, SiteID)");
                        }
                    }

                    return;
                }

                Trace.WriteLine("Creating NS_GroupStandards)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                // GroupID, StandardID and SiteID together form the key, so a group can rank the
                // same standard once per site.
                columnDetails c = new columnDetails("GroupID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                c.PrimaryKey = true;
                columns.Add(c);

                c = new columnDetails("StandardID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                c.PrimaryKey = true;
                columns.Add(c);

                c = new columnDetails("SiteID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = true;
                c.Unsigned = true;
                columns.Add(c);

                // Rank is not part of the key, so each (group, standard, site) row holds a single
                // rank value.
                c = new columnDetails("Rank", "INT");
                c.NotNull = true;
                c.Unsigned = true;
                columns.Add(c);

                // Composite foreign keys are written as comma-separated column lists, paired in
                // order: StandardID matches ID and SiteID matches SiteID.
                fKeys.Add(new foreignKeyDetails("fk_GroupStdStandardSite", "StandardID, SiteID", "NS_Standards", "ID, SiteID", fkOptions.DoNothing, fkOptions.DoNothing));
                fKeys.Add(new foreignKeyDetails("fk_GroupStdGroup", "GroupID", "NS_Groups", "ID", fkOptions.DoNothing, fkOptions.DoNothing));
                
                CreateTable("NS_GroupStandards", columns, indexes, fKeys);

                Trace.WriteLine("Table Created (NS_GroupStandards)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_StandardsMembers()
        {
            try
            {
                if (DoesTableExist("NS_StandardsMembers"))
                {
                    // SiteID was missing from Primary Key
                    // Need to Redefine Primary Key
                    if (MigrateToRMS("NS_StandardsMembers"))
                    {
                        // Same key rework as in Create_GroupStandards: the reference to
                        // NS_Standards becomes (StandardID, SiteID), which again depends on the
                        // NS_Standards key already being (ID, SiteID).
                        DropConstraintAndCreateNewForeignKey("NS_StandardsMembers", "fk_StdMemberStandard", new foreignKeyDetails("fk_StdMemberStandardSite", "StandardID, SiteID", "NS_Standards", "ID, SiteID", fkOptions.DoNothing, fkOptions.DoNothing));
                        if (isMySQL)
                        {
                            // The resulting key (SoftwareID, StandardID, SiteID) lets a software
                            // item belong to a standard once per site.
                            ExecuteNonQuery("ALTER TABLE NS_StandardsMembers DROP PRIMARY KEY, ADD PRIMARY KEY(SoftwareID, StandardID, SiteID)");
                        }
                        else
                        {
                            ExecuteNonQuery("ALTER TABLE NS_StandardsMembers DROP CONSTRAINT pk_NS_StandardsMembers");
                            ExecuteNonQuery("ALTER TABLE NS_StandardsMembers ADD PRIMARY KEY(SoftwareID, StandardID, SiteID)");
                        }
                    }

                    return;
                }

                Trace.WriteLine("Creating NS_StandardsMembers)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList indexes = new ArrayList();

                // The column order here (StandardID, SiteID, SoftwareID) differs from the order in
                // the upgraded primary key. Both paths mark the same three columns as key columns.
                columnDetails c = new columnDetails("StandardID", "BIGINT");
                c.Unsigned = true;
                c.PrimaryKey = true;
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("SiteID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = true;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("SoftwareID", "BIGINT");
                c.Unsigned = true;
                c.PrimaryKey = true;
                c.NotNull = true;
                columns.Add(c);

                // Required is a one-character flag and is the only column outside the key.
                c = new columnDetails("Required", "CHAR", 1);
                c.NotNull = true;
                columns.Add(c);

                fKeys.Add(new foreignKeyDetails("fk_StdMemberStandardSite", "StandardID, SiteID", "NS_Standards", "ID, SiteID", fkOptions.DoNothing, fkOptions.DoNothing));
                fKeys.Add(new foreignKeyDetails("fk_StdMemberSoftware", "SoftwareID", "NS_Software", "ID", fkOptions.DoNothing, fkOptions.DoNothing));

                CreateTable("NS_StandardsMembers", columns, indexes, fKeys);

                Trace.WriteLine("Table Created (NS_StandardsMembers)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_TemplateMembers()
        {
            try
            {
                // An existing table is returned from untouched.
                if (DoesTableExist("NS_TemplateMembers")) return;

                Trace.WriteLine("Creating NS_TemplateMembers)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                // Neither column is marked as primary key. The two foreign keys point at
                // NS_Templates and NS_WMIProperties, which are built by Create_Templates and
                // Create_WMIProperties.
                columnDetails c = new columnDetails("TemplateID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("WMIPropertyID", "INT");
                c.NotNull = true;
                c.Unsigned = true;
                columns.Add(c);

                fKeys.Add(new foreignKeyDetails("fk_TmplMemberTemplate", "TemplateID", "NS_Templates", "ID", fkOptions.DoNothing, fkOptions.DoNothing));
                fKeys.Add(new foreignKeyDetails("fk_TmplMemberProperty", "WMIPropertyID", "NS_WMIProperties", "ID", fkOptions.DoNothing, fkOptions.DoNothing));
                
                CreateTable("NS_TemplateMembers", columns, null, fKeys);

                Trace.WriteLine("Table Created (NS_TemplateMembers)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_Templates()
        {
            try
            {
                if (DoesTableExist("NS_Templates")) return;

                Trace.WriteLine("Creating NS_Templates)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                columnDetails c = new columnDetails("ID", "BIGINT");
                c.NotNull = true;
                c.PrimaryKey = true;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("Name", "VARCHAR", 50);
                c.NotNull = true;
                columns.Add(c);

                CreateTable("NS_Templates", columns, null, fKeys);

                // The existence check is repeated so the seed insert runs only if CreateTable
                // actually produced the table.
                if (!DoesTableExist("NS_Templates")) return;

                // The 'Default' template is seeded with ID 0 only when the table is created.
                // Because existing tables return early above, reruns never insert it twice.
                ExecuteNonQuery("insert into NS_Templates(ID, Name) values (0, 'Default')");

                Trace.WriteLine("Table Created (NS_Templates)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_Windows9x()
        {
        }

        internal void Create_WMIClasses()
        {
            try
            {
                string iQry;
                DataSet iDS;

                // For an existing table, the class with ID 21 and its four properties (IDs 669 to
                // 672) are added if they are absent, so older databases get them without being
                // rebuilt.
                if (DoesTableExist("NS_WMIClasses"))
                {
                    iQry = "SELECT * FROM NS_WMIClasses WHERE ID = 21";
                    iDS = new DataSet();
                    // The query result is loaded into a DataSet table named "AV". The following
                    // check reads the row count from that named table.
                    FillDataset(iQry, iDS, "AV");

                    // No row means class 21 is missing. Its class row and property rows are then
                    // inserted together, which requires NS_WMIProperties to already exist.
                    if (iDS.Tables["AV"].Rows.Count < 1)
                    {
                        // IsDefault 'N' here matches the value seeded for ID 21 on a fresh table
                        // below.
                        ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (21, 'Win32_AntiVirusProduct', 'N')");

                        // Columns are listed by name in each insert, so column order in the table
                        // does not matter. RegKey and RegValue are left null for these properties.
                        ExecuteNonQuery("insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) values (669, 21, 'companyName', 'Y', 'N', null, null, 'DB08CA083B802430D66DE504CD69D494')");

                        ExecuteNonQuery("insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) values (670, 21, 'displayName', 'Y', 'Y', null, null, '95A7272768249E0211C051E3762BC41A')");

                        ExecuteNonQuery("insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) values (671, 21, 'versionNumber', 'Y', 'N', null, null, 'DEF91B16F66A344C70E00C0EE180539B')");

                        ExecuteNonQuery("insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) values (672, 21, 'productUptoDate', 'Y', 'N', null, null, '2905BF905695FF887F79BAF6226EDA53')");
                    }

                    return;
                }

                Trace.WriteLine("Creating NS_WMIClasses)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                columnDetails c = new columnDetails("ID", "BIGINT");
                c.Unsigned = true;
                c.PrimaryKey = true;
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("Name", "VARCHAR", 50);
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("IsDefault", "CHAR", 1);
                c.NotNull = true;
                columns.Add(c);

                CreateTable("NS_WMIClasses", columns, null, fKeys);

                // As in Create_Templates, seeding runs only when the table now exists.
                if (!DoesTableExist("NS_WMIClasses")) return;
                // ID 0 is seeded too, so class IDs run from 0 to 21. IsDefault holds 'Y' or 'N'
                // for each class.
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (0, 'Win32_FailedToScanTarget', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (1, 'Win32_Bios', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (2, 'Win32_CodecFile', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (3, 'Win32_ComputerSystem', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (4, 'Win32_Desktop', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (5, 'Win32_Environment', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (6, 'Win32_LogicalDisk', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (7, 'Win32_NetworkAdapterConfiguration', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (8, 'Win32_ODBCDataSourceSpecification', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (9, 'Win32_OperatingSystem', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (10, 'Win32_PhysicalMedia', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (11, 'Win32_PhysicalMemory', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (12, 'Win32_Printer', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (13, 'Win32_Process', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (14, 'Win32_Processor', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (15, 'Win32_QuickFixEngineering', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (16, 'Win32_Service', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (17, 'Win32_Share', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (18, 'Win32_SoftwareFeature', 'N')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (19, 'Win32_VideoController', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (20, 'Win32_InstalledSoftware', 'Y')");
                ExecuteNonQuery("insert into NS_WMIClasses(ID, Name, IsDefault) values (21, 'Win32_AntiVirusProduct', 'N')");

                Trace.WriteLine("Table Created (NS_WMIClasses)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        internal void Create_WMIProperties()
        {
            try
            {
                if (DoesTableExist("NS_WMIProperties"))
                {
                    // Older tables get the IsRequired and IsVolatile columns added one at a time,
                    // and only if missing, so this can run repeatedly. Existing rows receive 'N'
                    // through the column default.
                    if (!DoesColumnExist("NS_WMIProperties", "IsRequired"))
                    {
                        // The statement goes through FormatSQL before execution, unlike the plain
                        // ALTER statements in the standards methods.
                        ExecuteNonQuery(FormatSQL("ALTER TABLE NS_WMIProperties ADD IsRequired CHAR(1) NOT NULL DEFAULT 'N'"));
                    }
                    if (!DoesColumnExist("NS_WMIProperties", "IsVolatile"))
                    {
                        ExecuteNonQuery(FormatSQL("ALTER TABLE NS_WMIProperties ADD IsVolatile CHAR(1) NOT NULL DEFAULT 'N'"));
                    }
                    return;
                }

                Trace.WriteLine("Creating NS_WMIProperties)");

                ArrayList columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                columnDetails c = new columnDetails("ID", "INT");
                c.Unsigned = true;
                c.PrimaryKey = true;
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("WMIClassID", "BIGINT");
                c.NotNull = true;
                c.Unsigned = true;
                columns.Add(c);

                c = new columnDetails("Property", "VARCHAR", 50);
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("IsDefault", "CHAR", 1);
                c.NotNull = true;
                columns.Add(c);

                c = new columnDetails("AlwaysGet", "CHAR", 1);
                c.NotNull = true;
                columns.Add(c);
                
                // The Default value keeps its quotes so it can be emitted as the SQL literal 'N'.
                c = new columnDetails("IsRequired", "CHAR", 1);
                c.NotNull = false;
                c.Default = "'N'";
                columns.Add(c);

                c = new columnDetails("IsVolatile", "CHAR", 1);
                c.NotNull = false;
                c.Default = "'N'";
                columns.Add(c);
                
                // RegKey and RegValue have no NotNull setting, unlike most other columns, and
                // allow up to 512 characters each.
                c = new columnDetails("RegKey", "VARCHAR", 512);
                columns.Add(c);

                c = new columnDetails("RegValue", "VARCHAR", 512);
                columns.Add(c);

                // Hash is a fixed 32-character column and is required for every property row.
                c = new columnDetails("Hash", "CHAR", 32);
                c.NotNull = true;
                columns.Add(c);

                // WMIClassID references NS_WMIClasses(ID), so Create_WMIClasses must have built
                // that table first.
                fKeys.Add(new foreignKeyDetails("fk_WMIPropertyClass", "WMIClassID", "NS_WMIClasses", "ID", fkOptions.DoNothing, fkOptions.DoNothing));

                CreateTable("NS_WMIProperties", columns, null, fKeys);

                if (!DoesTableExist("NS_WMIProperties")) return;

                ArrayList iList = null;

                // The seed rows come from BulkData in two forms, one for MySQL and one for every
                // other engine. The same list is then run by BulkExecuteNonQuery.
                if (isMySQL)
                {
                    iList = new BulkData().MySqlWmi();
                }
                else
                {
                    iList = new BulkData().DefaultWmi();
                }

                BulkExecuteNonQuery(iList);

                // The flags are set after the bulk insert because the IDs refer to rows it just
                // added. IDs 113 and 526 appear in both UPDATE lists, so those two properties end
                // up both volatile and required.
                ExecuteNonQuery("UPDATE NS_WMIProperties SET IsVolatile = 'Y' WHERE ID IN (113, 160, 277, 278, 279, 282, 283, 313, 314, 315, 592, 526, 599);");
                ExecuteNonQuery("UPDATE NS_WMIProperties SET IsRequired = 'Y' WHERE ID IN (14, 18, 86, 112, 113, 193, 208, 209, 260, 265, 514, 526);");

                Trace.WriteLine("Table Created (NS_WMIProperties)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        #endregion


        #region Migration
        /// <summary>
        /// Passes a foreign key whose name is empty. The private overload treats a zero-length Name
        /// as "no key to create", so only the SiteID column is added.
        /// </summary>
        internal bool MigrateToRMS(string Table)
        {
            return MigrateToRMS(Table, new foreignKeyDetails("", "", "", ""));
        }

        /// <summary>
        /// Returns true no matter what the individual calls return. Only the first key in the list
        /// is applied: the first call adds SiteID, so later calls find the column already there and
        /// do nothing.
        /// </summary>
        internal bool MigrateToRMS(string Table, ArrayList fKeys)
        {
            foreach (foreignKeyDetails fk in fKeys)
            {
                MigrateToRMS(Table, fk);
            }

            return true;
        }

        /// <summary>
        /// Returns true only when SiteID was missing and every step finished. It returns false if
        /// the column already existed or any step threw, and in the throwing case any statements
        /// already run stay applied.
        /// </summary>
        private bool MigrateToRMS(string Table, foreignKeyDetails fKey)
        {
            bool success = false;

            try
            {
                // The presence of SiteID is the only marker of a migrated table, which makes this
                // a one-time upgrade per table.
                if (!DoesColumnExist(Table, "SiteID"))
                {
                    // The column is added as nullable, filled with m_SiteID on every existing row,
                    // and only then made NOT NULL, because a populated table could not take the
                    // NOT NULL constraint while rows still hold no value. Each engine needs its
                    // own syntax for the type and for changing nullability.
                    Trace.WriteLine("Migrating Table (" + Table + ")");

                    // Table Doesn't contain SiteID - needs to be upgraded

                    // Apply SiteID Column
                    if (isOracle) ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID NUMBER"));
                    else if (isMySQL) ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID BIGINT UNSIGNED"));
                    else ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID BIGINT"));

                    // Set the Data
                    ExecuteNonQuery(FormatSQL("UPDATE " + Table + " SET SiteID={0}", m_SiteID));

                    // Set not null
                    if (isOracle) ExecuteNonQuery("ALTER TABLE " + Table + " MODIFY (SiteID Not Null)");
                    else if (isMySQL) ExecuteNonQuery("ALTER TABLE " + Table + " MODIFY SiteID BIGINT UNSIGNED Not Null");
                    else ExecuteNonQuery("ALTER TABLE " + Table + " ALTER COLUMN SiteID BIGINT Not Null");

                    // Apply the Foreign Key
                    if (fKey.Name.Length > 0) CreateForeignKey(Table, fKey);

                    Trace.WriteLine("Table Migrated (" + Table + ")");

                    // Success is set only after the foreign key step, though a failure in
                    // CreateForeignKey is caught there and does not prevent this.
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // Tracing here means callers see false rather than an exception, which skips the
                // dependent key rework in the Create_ methods.
                Trace.WriteLine(ex);
            }

            return success;
        }

        /// <summary>
        /// Exceptions are traced and swallowed here, so a foreign key that cannot be created does
        /// not abort the migration or table setup that called this method.
        /// </summary>
        private void CreateForeignKey(string Table, foreignKeyDetails fKey)
        {
            try
            {
                // FormatForeignKey builds the ALTER statement from the table name and key details,
                // including comma-separated composite column lists.
                ExecuteNonQuery(FormatForeignKey(Table, fKey));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        #endregion
    }
}
