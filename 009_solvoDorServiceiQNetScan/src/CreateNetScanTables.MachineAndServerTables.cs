/*
 * Builds or upgrades the scanner's database schema one table per method, each using the iQDatabase
 * helpers inherited by this partial class. Each method first asks DoesTableExist; on a fresh
 * database it fills lists of column, index and foreign-key descriptors and hands them to
 * CreateTable, and on an existing one it may add missing columns or indexes or run data fixes
 * instead. Foreign keys name other tables such as IQ_Sites, IQ_TargetTypes, NS_Machines and
 * NS_Scans, so those tables must already exist when CreateTable adds the keys. Every method
 * catches all exceptions and only traces them, so a failure never reaches the caller.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Security.Permissions;
using iQNetScan.DAL;
using solvoDor.obsaVik;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Creates the database tables that iQNetScan happens to use.
	/// </summary>
    internal partial class CreateNetScanTables : iQDatabase
    {        
        /// <summary>
        /// Create the server sites link table 
        /// - this was developed as a cross table for the IQ_Servers and the IQ_Sites once we started with multisites 
        /// as you can have one server dealing with multiple sites and vice versa.
        /// Currently redundant as the server list is point to a site not by a cross table but by the Sites ID
        /// </summary>
        /// <returns></returns>
        internal void Create_ServerSites()
        {
            // Any exception, including a failed CreateTable, is written to the trace and
            // swallowed, so the caller cannot tell whether the table was created.
            try
            {
                // The existence check makes repeated calls harmless: an existing table is left
                // exactly as it is, with no upgrade step.
                if(DoesTableExist("IQ_ServerSites"))
                    return;

                Trace.WriteLine("Creating IQ_ServerSites)");

                // These untyped lists hold descriptor objects that CreateTable turns into column,
                // index and constraint definitions.
                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                columns.Add(new iQDatabase.columnDetails("SiteID", "BIGINT") {NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("ScannerID", "CHAR", 32){NotNull = true});

                // The unique index over the pair stops the same site and scanner from being linked
                // twice, while still letting one scanner serve many sites and one site have many
                // scanners.
                indexes.Add(new iQDatabase.indexDetails("idx_ServerSiteSIDScannerID", true, "SiteID", "ScannerID"));

                // Both referential options are NoAction, so a change to a referenced server or
                // site row is not carried through to link rows. Because of these keys, IQ_Servers
                // and IQ_Sites must exist before this table is created.
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_SiteScanScannerID", "ScannerID", "IQ_Servers", "ScannerID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_SiteScanSiteID", "SiteID", "IQ_Sites", "ID", iQDatabase.fkOptions.NoAction, iQDatabase.fkOptions.NoAction));
                
                CreateTable("IQ_ServerSites", columns, indexes, FKs);

                Trace.WriteLine("Table Created (IQ_ServerSites)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Create the IQ_Servers table
        /// - This currently holds the licensing information
        /// </summary>
        /// <returns></returns>
        internal void Create_Servers()
        {
            try
            {
                // An existing table takes the upgrade path and is not recreated.
                if(DoesTableExist("IQ_Servers"))
                {
                    if(!DoesColumnExist("IQ_Servers","LicensedFor"))
                        ExecuteNonQuery(FormatSQL("ALTER TABLE IQ_Servers ADD LicensedFor BIGINT"));

                    return;
                }

                Trace.WriteLine("Creating IQ_Servers)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                // ScannerID is the 32-character primary key that IQ_ServerSites points at through
                // its foreign key.
                columns.Add(new iQDatabase.columnDetails("ScannerID", "CHAR", 32){NotNull = true, PrimaryKey = true});
                columns.Add(new iQDatabase.columnDetails("ServerAlias", "VARCHAR", 50){NotNull = true});
                columns.Add(new iQDatabase.columnDetails("LicensedFor", "BIGINT"){NotNull = true});

                CreateTable("IQ_Servers", columns, indexes, FKs);

                Trace.WriteLine("Table Created (IQ_Servers)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// The Credentials Table holds the credentials to access various machines
        /// </summary>
        /// <returns></returns>
        internal void Create_Credentials()
        {
            try
            {
                // For an existing table, the code passes the table and its site foreign key to
                // MigrateToRMS and returns without building anything.
                if(DoesTableExist("IQ_Credentials"))
                {
                    MigrateToRMS("IQ_Credentials", new iQDatabase.foreignKeyDetails("fk_CredentialSiteID", "SiteID", "IQ_Sites", "ID"));
                    return;
                }

                Trace.WriteLine("Creating IQ_Credentials)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();

                columns.Add(new iQDatabase.columnDetails("SiteID", "BIGINT") {NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("Target", "VARCHAR", 100){NotNull = true});
                columns.Add(new iQDatabase.columnDetails("TargetTypeID", "BIGINT"){NotNull = true, Unsigned = true});
                // Domain and Passwd may be null; Target, TargetTypeID and Username must be given.
                columns.Add(new iQDatabase.columnDetails("Domain", "VARCHAR", 50));
                columns.Add(new iQDatabase.columnDetails("Username", "VARCHAR", 50){NotNull = true});
                columns.Add(new iQDatabase.columnDetails("Passwd", "VARCHAR", 50));

                // Credentials are typed through IQ_TargetTypes, so that table must be created
                // first.
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_CredType", "TargetTypeID", "IQ_TargetTypes", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_CredentialSiteID", "SiteID", "IQ_Sites", "ID"));

                // A null index list is passed because this table gets no extra indexes.
                CreateTable("IQ_Credentials", columns, null, FKs);

                Trace.WriteLine("Table Created (IQ_Credentials)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// The Target types table holds the various different target types that we can scan
        /// this table is used in many ways as a calling table for various flow control
        /// </summary>
        /// <returns></returns>
        internal void Create_TargetTypes()
        {
            try
            {
                if(DoesTableExist("IQ_TargetTypes"))
                    return;

                Trace.WriteLine("Creating IQ_TargetTypes)");

                ArrayList	columns		= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                columns.Add(new iQDatabase.columnDetails("ID", "BIGINT"){NotNull = true, PrimaryKey = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("Name", "VARCHAR", 250){NotNull = true, PrimaryKey = false});

                CreateTable("IQ_TargetTypes", columns, null, indexes);

                // The seed rows are inserted only when the table is first created, and they are
                // never re-inserted for an existing table. Their fixed IDs, 1 to 9, are the values
                // that TargetTypeID columns in other tables refer to. If one insert throws, the
                // catch block skips the rest, so the table is left partly seeded.
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (1, 'Default')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (2, 'Domain')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (3, 'DomainPC')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (4, 'Workgroup')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (5, 'WorkgroupPC')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (6, 'IPAddress')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (7, 'IPRange')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (8, 'IPMask')");
                ExecuteNonQuery("insert into IQ_TargetTypes(ID, Name) values (9, 'Group')");

                Trace.WriteLine("Table Created (IQ_TargetTypes)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// The Assigned Licenses table was setup so you could assign liceses to specific machines 
        /// </summary>
        /// <returns></returns>
        internal void Create_AssignedLicenses()
        {
            try
            {
                if(DoesTableExist("NS_AssignedLicenses"))
                    return;

                Trace.WriteLine("Creating NS_AssignedLicenses)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();

                // MachineID is INT to match the INT ID column of NS_Machines. No unique index is
                // defined, so the same software and machine pair can be stored more than once.
                columns.Add(new iQDatabase.columnDetails("SoftwareID", "BIGINT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("MachineID", "INT"){NotNull = true, Unsigned = true});

                FKs.Add(new iQDatabase.foreignKeyDetails("fk_LicenseSoftware", "SoftwareID", "NS_Software", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_LicenseMachine", "MachineID", "NS_Machines", "ID"));

                CreateTable("NS_AssignedLicenses", columns, null, FKs);

                Trace.WriteLine("Table Created (NS_AssignedLicenses)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Free text was initially setup to set a PC with specific text in the scan reports 
        /// </summary>
        /// <returns></returns>
        internal void Create_FreeText()
        {
            try
            {
                if(DoesTableExist("NS_FreeText"))
                    return;

                Trace.WriteLine("Creating NS_FreeText)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();

                // MachineID is the primary key, so each machine holds at most one free-text entry.
                columns.Add(new iQDatabase.columnDetails("MachineID", "INT"){NotNull = true, PrimaryKey = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("PCFreeText", "VARCHAR", 250){NotNull = true, PrimaryKey = false});

                FKs.Add(new iQDatabase.foreignKeyDetails("fk_freetxt_mID", "MachineID", "NS_Machines", "ID"));

                CreateTable("NS_FreeText", columns, null, FKs);

                Trace.WriteLine("Table Created (NS_FreeText)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// The group members table holds the members of a specified group and is used for scanning the various target hosts
        /// a group can be a domain name or IP subnet
        /// </summary>
        /// <returns></returns>
        internal void Create_GroupMembers()
        {
            try
            {
                if(DoesTableExist("NS_GroupMembers"))
                    return;

                Trace.WriteLine("Creating NS_GroupMembers)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();

                // Each row puts one target into a group from NS_Groups. The target's type comes
                // from IQ_TargetTypes, so both of those tables must exist first.
                columns.Add(new iQDatabase.columnDetails("GroupID", "BIGINT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("Target", "VARCHAR", 100){NotNull = true});
                columns.Add(new iQDatabase.columnDetails("TargetTypeID", "BIGINT"){NotNull = true, Unsigned = true});

                FKs.Add(new iQDatabase.foreignKeyDetails("fk_GroupMemberGroup", "GroupID", "NS_Groups", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_GroupMemberType", "TargetTypeID", "IQ_TargetTypes", "ID"));

                CreateTable("NS_GroupMembers", columns, null, FKs);

                Trace.WriteLine("Table Created (NS_GroupMembers)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// this is a cross table that list the software present on a host based upon the uniqueness of the software as not to duplicate
        /// software versions or installations
        /// </summary>
        /// <returns></returns>
        internal void Create_InstalledSoftware()
        {
            try
            {
                if(DoesTableExist("NS_InstalledSoftware"))
                    return;

                Trace.WriteLine("Creating NS_InstalledSoftware)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                columns.Add(new iQDatabase.columnDetails("SoftwareID", "BIGINT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("MachineID", "INT"){NotNull = true, Unsigned = true});

                FKs.Add(new iQDatabase.foreignKeyDetails("fk_InstalledSoftware", "SoftwareID", "NS_Software", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_InstalledMachine", "MachineID", "NS_Machines", "ID"));

                // The unique index on SoftwareID and MachineID stops the same software from being
                // listed twice for one machine.
                indexes.Add(new iQDatabase.indexDetails("idx_NS_InstalledSoftware_uniq", true, "SoftwareID", "MachineID"));

                CreateTable("NS_InstalledSoftware", columns, indexes, FKs);

                Trace.WriteLine("Table Created (NS_InstalledSoftware)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// holds the Machine Targets that this tool has scanned
        /// </summary>
        /// <returns></returns>
        internal void Create_Machines()
        {
            try
            {
                if(DoesTableExist("NS_Machines"))
                {
                    // Only when MigrateToRMS returns true does the code add the site foreign key
                    // and rebuild the target index.
                    if(MigrateToRMS("NS_Machines"))
                    {
                        CreateForeignKey("NS_Machines", 
                            new iQDatabase.foreignKeyDetails("fk_MachineSiteID", "SiteID", "IQ_Sites", "ID"));

                        // The index is dropped and recreated as unique over Target plus SiteID, so
                        // the same target name can appear once in each site rather than once
                        // overall. If the index is missing, nothing is created here.
                        if(DoesIndexExist("NS_Machines", "idx_NS_MachineTargets"))
                        {
                            DropIndex("NS_Machines", "idx_NS_MachineTargets");
                            CreateIndex("NS_Machines", 
                                new iQDatabase.indexDetails("idx_NS_MachineTargets", true, "Target", "SiteID"));
                        }
                    }
                    // This data fix runs only while NS_MachineScans lacks its Error column. That
                    // column is added by Create_MachineScans, so the fix happens only when
                    // Create_Machines runs before it, and never again afterwards.
                    if(!DoesColumnExist("NS_MachineScans", "Error"))
                        if(isMySQL)
                        {
                            // This strips the unit text from the stored values, for example CPU
                            // '2400Mhz' becomes '2400' and RAM '1023.6Mb' becomes '1023.6'. MySQL
                            // applies the SET assignments left to right, so ROUND then sees the
                            // stripped value and stores 1024.
                            ExecuteNonQuery("UPDATE NS_Machines SET CPU = REPLACE(CPU, 'Mhz', ''), RAM = REPLACE(RAM, 'Mb', ''), RAM = ROUND(RAM)");
                        }
                        else
                        {
                            // Other databases evaluate every SET expression against the original
                            // row, so the strip is done here and the numeric conversion in a
                            // separate statement.
                            ExecuteNonQuery("UPDATE NS_Machines SET CPU = REPLACE(CPU, 'Mhz', ''), RAM = REPLACE(RAM, 'Mb', '')");
                            // The decimal result is written back into the VARCHAR RAM column, so
                            // RAM stays text that now holds only a number.
                            ExecuteNonQuery("UPDATE NS_Machines SET RAM = CAST(RAM AS DECIMAL)");
                        }

                    return;
                }

                Trace.WriteLine("Creating NS_Machines)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                // ID is not auto-increment, so whatever inserts machines must supply the ID value.
                columns.Add(new iQDatabase.columnDetails("ID", "INT"){NotNull = true, PrimaryKey = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("SiteID", "BIGINT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("Target", "VARCHAR", 100){NotNull = true});
                columns.Add(new iQDatabase.columnDetails("TargetTypeID", "BIGINT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("LastSeen", "DATETIME"));
                columns.Add(new iQDatabase.columnDetails("Username", "VARCHAR", 50));
                // CPU and RAM are text columns of 20 characters; the upgrade branch above removes
                // their unit suffixes from older rows.
                columns.Add(new iQDatabase.columnDetails("CPU", "VARCHAR", 20));
                columns.Add(new iQDatabase.columnDetails("RAM", "VARCHAR", 20));
                columns.Add(new iQDatabase.columnDetails("OS", "VARCHAR", 100));
                columns.Add(new iQDatabase.columnDetails("ServicePack", "VARCHAR", 100));
                columns.Add(new iQDatabase.columnDetails("SerialNumber", "VARCHAR", 100));
                columns.Add(new iQDatabase.columnDetails("IPAddress", "VARCHAR", 60));
                columns.Add(new iQDatabase.columnDetails("Monitor", "CHAR", 1));

                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineType", "TargetTypeID", "IQ_TargetTypes", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineSiteID", "SiteID", "IQ_Sites", "ID"));

                // This is the same unique Target and SiteID index that the upgrade branch rebuilds
                // for older tables.
                indexes.Add(new iQDatabase.indexDetails("idx_NS_MachineTargets", true, "Target", "SiteID"));

                CreateTable("NS_Machines", columns, indexes, FKs);

                Trace.WriteLine("Table Created (NS_Machines)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// this links the machines scanned with the relevant scanID to create a master link to all aspects of the scan
        /// </summary>
        /// <returns></returns>
        internal void Create_MachineScans()
        {
            try
            {
                if(DoesTableExist("NS_MachineScans"))
                {
                    // Each missing column or index is added separately, so a table that is only
                    // partly upgraded gets just the pieces it lacks.
                    if(!DoesColumnExist("NS_MachineScans", "StatusEnumID"))
                    {
                        ExecuteNonQuery(FormatSQL("ALTER TABLE NS_MachineScans ADD StatusEnumID SMALLINT"));
                        // Rows that existed before this column was added are marked Scanned. This
                        // keeps older scans from looking unfinished or null.
                        ExecuteNonQuery("UPDATE NS_MachineScans SET StatusEnumID = " + (int) iQNetScan.States.Scanned);
                    }

                    if(!DoesColumnExist("NS_MachineScans", "SubStatusEnumID"))
                    {
                        ExecuteNonQuery(FormatSQL("ALTER TABLE NS_MachineScans ADD SubStatusEnumID SMALLINT"));
                        // Older rows likewise get the Successful sub-status as soon as the column
                        // appears.
                        ExecuteNonQuery("UPDATE NS_MachineScans SET SubStatusEnumID = " + (int) iQNetScan.SubStates.Successful);
                    }

                    // Adding this column also turns off the NS_Machines data fix in
                    // Create_Machines on later runs.
                    if(!DoesColumnExist("NS_MachineScans", "Error"))
                        ExecuteNonQuery(FormatSQL("ALTER TABLE NS_MachineScans ADD Error VARCHAR(255)"));

                    // These indexes on ScanID and MachineID match the ones a fresh table gets, so
                    // older tables end up with the same lookups.
                    if(!DoesIndexExist("NS_MachineScans", "IX_NS_MachineScans_ScanID"))
                        CreateIndex("NS_MachineScans", new iQDatabase.indexDetails("IX_NS_MachineScans_ScanID", false, "ScanID"));

                    if(!DoesIndexExist("NS_MachineScans", "IX_NS_MachineScans_MachineID"))
                        CreateIndex("NS_MachineScans", new iQDatabase.indexDetails("IX_NS_MachineScans_MachineID", false, "MachineID"));

                    return;
                }

                Trace.WriteLine("Creating NS_MachineScans)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                // There is no primary key or unique index, so a machine can appear in many scans,
                // and the same machine and scan pair is not prevented.
                columns.Add(new iQDatabase.columnDetails("MachineID", "INT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("ScanID", "INT"){NotNull = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("StatusEnumID", "SMALLINT"));
                columns.Add(new iQDatabase.columnDetails("SubStatusEnumID", "SMALLINT"));
                columns.Add(new iQDatabase.columnDetails("Error", "VARCHAR", 255));

                // Status values written by the upgrade path are integer casts of iQNetScan.States
                // and SubStates, so those numbers must exist in NS_StatusEnum and NS_SubStatusEnum
                // for the keys to accept them. Both status columns allow null.
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineScanStatusEnumID", "StatusEnumID", "NS_StatusEnum", "StatusEnumID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineScanSubStatusEnumID", "SubStatusEnumID", "NS_SubStatusEnum", "SubStatusEnumID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineScanMachine", "MachineID", "NS_Machines", "ID"));
                FKs.Add(new iQDatabase.foreignKeyDetails("fk_MachineScanScan", "ScanID", "NS_Scans", "ID"));

                indexes.Add(new iQDatabase.indexDetails("IX_NS_MachineScans_ScanID", false, "ScanID"));
                indexes.Add(new iQDatabase.indexDetails("IX_NS_MachineScans_MachineID", false, "MachineID"));

                CreateTable("NS_MachineScans", columns, indexes, FKs);

                Trace.WriteLine("Table Created (NS_MachineScans)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// holds the recurrence types i.e. daily,weekly and monthly
        /// </summary>
        /// <returns></returns>
        internal void Create_RecurrenceTypes()
        {
            try
            {
                if(DoesTableExist("NS_RecurrenceTypes"))
                    return;

                Trace.WriteLine("Creating NS_RecurrenceTypes)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();

                columns.Add(new iQDatabase.columnDetails("ID", "BIGINT"){NotNull = true, PrimaryKey = true, Unsigned = true});
                columns.Add(new iQDatabase.columnDetails("Name", "VARCHAR", 50){NotNull = true});

                CreateTable("NS_RecurrenceTypes", columns, null, FKs);

                // As with target types, the fixed IDs 1 to 4 are seeded only on first creation. A
                // failed insert stops the remaining ones.
                ExecuteNonQuery("insert into NS_RecurrenceTypes(ID, Name) values (1, 'None')");
                ExecuteNonQuery("insert into NS_RecurrenceTypes(ID, Name) values (2, 'Daily')");
                ExecuteNonQuery("insert into NS_RecurrenceTypes(ID, Name) values (3, 'Weekly')");
                ExecuteNonQuery("insert into NS_RecurrenceTypes(ID, Name) values (4, 'Monthly')");

                Trace.WriteLine("Table Created (NS_RecurrenceTypes)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// The ResultsInstances hold the details of WMI classes so that scanning of similar details is not duplicated 
        /// i.e. username and roaming profile details
        /// </summary>
        /// <returns></returns>
        internal void Create_ResultInstances()
        {
            try
            {
                if(DoesTableExist("NS_ResultInstances"))
                    return;

                Trace.WriteLine("Creating NS_ResultInstances)");

                ArrayList	columns		= new ArrayList();
                ArrayList	FKs			= new ArrayList();
                ArrayList	indexes		= new ArrayList();

                // ID is auto-increment, so the database assigns it, unlike the ID of NS_Machines.
                columns.Add(new iQDatabase.columnDetails("ID", "INT"){NotNull = true, PrimaryKey = true, Unsigned = true, AutoIncrement = true});
                columns.Add(new iQDatabase.columnDetails("Instance", "VARCHAR", 512));

                // Oracle and SQL Server index the whole Instance column. The other branch passes
                // the column name with a length suffix, a prefix-length form that those two
                // databases do not accept. Either way the index is unique, so each instance text
                // is stored once.
                if(isOracle || isSQLServer)
                    indexes.Add(new iQDatabase.indexDetails("idx_NS_ResultInstance", true, "Instance"));
                else
                    indexes.Add(new iQDatabase.indexDetails("idx_NS_ResultInstance", true, "Instance(512)"));

                // The foreign-key list is null because this table references no other table.
                CreateTable("NS_ResultInstances", columns, indexes, null);

                Trace.WriteLine("Table Created (NS_ResultInstances)");
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc);
            }
        }
    }
}
