/*
 * Builds the base schema of a database on SQL Server or MySQL, adding only the tables that are
 * missing and seeding their starting rows. A caller supplies server, schema, database type and
 * credentials, either to the constructor or to the public BuildNewDb overload, and BuildNewDb then
 * opens the connection and runs the table builders in foreign-key order. Each builder first asks
 * the inherited DoesTableExist whether its table is already there. If it is, the builder either
 * returns at once or patches the existing table, for example by adding a missing SiteID sequence
 * row or a SiteID column. Column, index and foreign-key lists go to the inherited CreateTable,
 * while the index and constraint statements this class issues itself are built as SQL text here.
 * The connection and its type are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using iQNetScan.DAL;

namespace solvoDor.DatabaseUpgrade
{
    public partial class CreateNewDb : iQDatabase
    {
        #region "Enumerations and Constants"
        /// <summary>
        /// Selects which provider Connect builds. The constructor also passes its upper-cased name
        /// ("MYSQL" or "SQLSERVER") to CreateDatabase. Unknown is what Connect sets just before it
        /// throws.
        /// </summary>
        public enum ConnectionType
        {
            MySql,
            SqlServer,
            Unknown
        }
        #endregion

        #region "Private Variables"
        /// <summary>
        /// Shared by all instances. Once any instance has created it, Connect reuses it and ignores
        /// the server, schema and credentials stored on later instances.
        /// </summary>
        private static IDbConnection _connection = null;
        /// <summary>
        /// Static, so each constructor or BuildNewDb call overwrites the type for every instance,
        /// not just its own.
        /// </summary>
        private static ConnectionType _connectionType = ConnectionType.Unknown;
        private string _dbServer;
        private string _dbSchema;
        private string _dbUsername;
        private string _dbPassword;
        /// <summary>
        /// Every row that MigrateToRMS fills is stamped with this value. Nothing in this class
        /// changes it from 1.
        /// </summary>
        private long m_SiteID = 1;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Leaves server, schema and credentials null, so they must be supplied through the
        /// five-argument BuildNewDb before any build.
        /// </summary>
        public CreateNewDb()
        {
        }

        /// <summary>
        /// Stores the connection details for a later parameterless BuildNewDb and hands them to the
        /// inherited CreateDatabase, with the type name upper-cased and the values ordered as
        /// server, schema, username, password.
        /// </summary>
        public CreateNewDb(string server, string schema, ConnectionType dbType, string username, string password)
        {
            m_SiteID = 1;
            _dbServer = server;
            _dbSchema = schema;
            _connectionType = dbType;
            _dbUsername = username;
            _dbPassword = password;
            // For example, ConnectionType.SqlServer becomes "SQLSERVER".
            CreateDatabase(dbType.ToString().ToUpper(), new string[] { server, schema, username, password });
        }
        #endregion

        #region "Public Methods"
        /// <summary>
        /// Overwrites the stored details, including the shared static connection type, and then
        /// runs the same build as the parameterless overload. A connection opened earlier stays in
        /// use.
        /// </summary>
        public bool BuildNewDb(string server, string schema, ConnectionType dbType, string username, string password)
        {
            _dbServer = server;
            _dbSchema = schema;
            _connectionType = dbType;
            _dbUsername = username;
            _dbPassword = password;

            // The result is true whenever no exception escapes, even if a builder that logs its
            // own errors failed partway.
            return BuildNewDb();
        }
        #endregion

        #region "Private Methods"
        /// <summary>
        /// Runs the full build against the stored details. Only a failure in Connect or in
        /// Create_Sequences reaches the caller, because those two rethrow. The later builders log
        /// their exceptions and carry on.
        /// </summary>
        public bool BuildNewDb()
        {
            //Done in this order because of foreign keys.
            try
            {
                Connect();
                // Must precede Create_SequencesTemp, whose Name column has a foreign key to
                // NS_Sequences.Name.
                Create_Sequences();
                Create_SequencesTemp();
                // IQ_Sites must exist before IQ_ServerSites and NS_Settings, which both reference
                // IQ_Sites.ID.
                Create_Sites();
                // IQ_Servers must exist before IQ_ServerSites, which references
                // IQ_Servers.ScannerID.
                Create_Servers();
                Create_ServerSites();
                Create_Settings();
            }
            catch (System.Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Adds the table NS_SOFTWARELICENSING to the database anad migrates the data used for license counting.
        /// </summary>
        private void Create_SoftwareLicensing()
        {
            try
            {
                // Returning early here also skips the data copy below, so the copy can only happen
                // in the same run that creates the table.
                if (DoesTableExist("NS_SoftwareLicensing") == true)
                    return;

                Trace.WriteLine("Creating (NS_SoftwareLicensing)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList inds = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("SoftwareID", "BIGINT");
                col.NotNull = true;
                col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("SiteID", "BIGINT");
                col.NotNull = true;
                col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("LicenseCount", "BIGINT");
                col.NotNull = true;
                col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("CostPerLicense", "DOUBLE");
                col.NotNull = true;
                Columns.Add(col);

                // Unique on the pair, so each software item can have at most one licensing row per
                // site.
                inds.Add(new indexDetails("idx_LicSiteSiD", true, new string[] { "SiteID", "SoftwareID" }));
                fKeys.Add(new foreignKeyDetails("fk_SoftwareLicenseID", "SoftwareID", "NS_Software", "ID", fkOptions.NONE, fkOptions.NONE));
                fKeys.Add(new foreignKeyDetails("fk_LicensingSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.NONE, fkOptions.NONE));

                CreateTable("NS_SoftwareLicensing", Columns, inds, fKeys);

                //Now we migrate the data from this table into the new one.
                bool bDone = false;
                // The copy only runs while the old LicenseCount column is still on NS_Software. On
                // a second run the column is gone and nothing is copied.
                if (DoesColumnExist("NS_Software", "LicenseCount"))
                {
                    if (isSQLServer)
                        bDone = ExecuteNonQuery("insert into NS_SoftwareLicensing " +
                            " Select ID, " + m_SiteID + ", LicenseCount, CostPerLicense FROM NS_Software");
                    else
                        bDone = ExecuteNonQuery("insert into NS_SoftwareLicensing(" +
                            "Select ID, " + m_SiteID + ", LicenseCount, CostPerLicense FROM NS_Software)");
                }

                // The old columns are dropped only after ExecuteNonQuery reports that the copy
                // succeeded, so a failed copy leaves the source data in place.
                if (bDone == true)
                {
                    ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN LicenseCount");
                    ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN CostPerLicense");
                }
                Trace.WriteLine("Table Created (NS_SoftwareLicensing)");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell whether the table or
                // the copy succeeded.
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Creates the table to hold the sequence values during the import process
        /// </summary>
        private void Create_SequencesTemp()
        {
            try
            {
                // An existing table is not rebuilt. Only a missing SiteID row is added back; other
                // missing names are not restored.
                if (DoesTableExist("NS_SequencesTemp") == true)
                {
                    // If GetSequences fails it returns an empty list, so the insert is tried
                    // anyway.
                    if (GetSequences("NS_SequencesTemp").Contains("SiteID") == false)
                        ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SiteID', 'FIRST', 0)");
                    return;
                }

                Trace.WriteLine("Creating NS_SequencesTemp)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("Name", "VARCHAR", 50);
                col.NotNull = true;
                Columns.Add(col);

                col = new columnDetails("GUID", "CHAR", 32);
                col.NotNull = true;
                Columns.Add(col);

                col = new columnDetails("CurrentValue", "BIGINT");
                col.NotNull = true;
                col.Unsigned = true;
                Columns.Add(col);

                // The Name column references NS_Sequences.Name, so every name inserted below must
                // already be seeded there by Create_Sequences.
                fKeys.Add(new foreignKeyDetails("fk_SeqTempSeq", "Name", "NS_Sequences", "Name", fkOptions.NONE, fkOptions.NONE));

                // No index list is passed, only the single foreign key.
                CreateTable("NS_SequencesTemp", Columns, null, fKeys);

                // Seeds the same eleven names as NS_Sequences, each with GUID 'FIRST' and value 0.
                // A name missing from NS_Sequences would fail the foreign key, and the catch below
                // would log it and skip every later insert.
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SiteID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('GroupID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('StandardID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SoftwareID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('MachineID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('SoftwareCategoryID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ScanID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('TemplateID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultValueID', 'FIRST', 0)");
                ExecuteNonQuery("insert into NS_SequencesTemp(Name, GUID, CurrentValue) values ('ResultInstanceID', 'FIRST', 0)");

                Trace.WriteLine("Table Created (NS_SequencesTemp)");
            }
            catch (Exception ex)
            {
                // Unlike Create_Sequences, this builder does not rethrow, so BuildNewDb carries on
                // to the site tables after a failure here.
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Creates the table NS_SEQUENCES to hold the sequence values used for PK in the new sites scheme
        /// </summary>
        private void Create_Sequences()
        {
            try
            {
                // An existing table only gets a missing SiteID row added; other names are left as
                // they are.
                if (DoesTableExist("NS_Sequences") == true)
                {
                    // Name is the primary key, so a duplicate SiteID insert would throw. An empty
                    // list from a failed read would lead to exactly that duplicate attempt.
                    if (GetSequences("NS_Sequences").Contains("SiteID") == false)
                        ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SiteID', 0)");
                    return;
                }

                Trace.WriteLine("Creating NS_Sequences)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("Name", "VARCHAR", 50);
                // Name is the primary key, so each sequence appears at most once.
                col.NotNull = true; col.PrimaryKey = true;
                Columns.Add(col);

                col = new columnDetails("CurrentValue", "BIGINT");
                col.NotNull = true; col.PrimaryKey = false; col.Unsigned = true;
                Columns.Add(col);

                CreateTable("NS_Sequences", Columns, null, fKeys);

                // Seeds eleven sequences at 0. NS_SequencesTemp references these names, so they
                // must be present before that table is filled.
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SiteID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('GroupID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('StandardID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SoftwareID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('MachineID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('SoftwareCategoryID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ScanID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('TemplateID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultValueID', 0)");
                ExecuteNonQuery("insert into NS_Sequences(Name, CurrentValue) values ('ResultInstanceID', 0)");

                Trace.WriteLine("Table Created (NS_Sequences)");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                // Rethrows after logging, so a failure here aborts BuildNewDb before any dependent
                // table is attempted.
                throw;
            }
        }

        /// <summary>
        /// Creates the shared connection on the first call and opens it if it is not open. The
        /// result is true only when this call opened it; an already open connection gives false.
        /// BuildNewDb ignores the result and relies on exceptions instead.
        /// </summary>
        private bool Connect()
        {
            bool bRetVal = false;
            try
            {
                // A connection that already exists, even one built for different details, is
                // reused as it stands.
                if (_connection == null)
                {   // It wasn't given to us, try try to connect
                    switch (_connectionType)
                    {
                        case ConnectionType.SqlServer:
                            // Integrated security is chosen only when both values are exactly
                            // empty strings. Null values, as left by the default constructor, take
                            // the User Id branch.
                            if (_dbUsername == string.Empty && _dbPassword == string.Empty)
                                _connection = new System.Data.SqlClient.SqlConnection(string.Format(
                                    "Data Source={0};Database={1};Integrated Security=SSPI;Connect Timeout=6000;", _dbServer, _dbSchema));
                            else
                                _connection = new System.Data.SqlClient.SqlConnection(string.Format(
                                    "Data Source={0};Database={1};User Id={2};Password={3};", _dbServer, _dbSchema, _dbUsername, _dbPassword));
                            _connectionType = ConnectionType.SqlServer;
                            break;
                        case ConnectionType.MySql:
                            // The MySQL connection string turns pooling off, and the credentials
                            // are always placed into it.
                            _connection = new CoreLab.MySql.MySqlConnection(string.Format(
                                "Data Source={0};Database={1};User Id={2};Password={3};Pooling=false",
                                _dbServer, _dbSchema, _dbUsername, _dbPassword));
                            _connectionType = ConnectionType.MySql;
                            break;
                        default:
                            _connectionType = ConnectionType.Unknown;
                            // Setting Unknown first means the message always reads "Unknown is an
                            // invalid database type", whatever value came in.
                            throw new InvalidOperationException(_connectionType + " is an invalid database type");
                    }
                }
                if (_connection != null && _connection.State != ConnectionState.Open)
                {
                    // Open runs under a lock on the shared connection object.
                    lock (_connection)
                    {
                        _connection.Open();
                        bRetVal = true;
                    }
                }
            }
            catch (System.Exception)        // something went wrong, we can't open a connection because the DB server is down or disconnected
            {
                // Any failure to build or open the connection goes to the caller unchanged.
                throw;
            }
            return bRetVal;
        }

        /// <summary>
        /// Creates the new sites table (IQ_SITES)
        /// </summary>
        private void Create_Sites()
        {
            try
            {
                // An existing IQ_Sites table is left exactly as it is.
                if (DoesTableExist("IQ_Sites") == true)
                    return;

                Trace.WriteLine("Creating IQ_Sites");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList inds = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("ID", "BIGINT");
                // ID has no generator in this definition, so inserts must supply it.
                col.PrimaryKey = true; col.NotNull = true; col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("SiteAlias", "VARCHAR", 50);
                col.NotNull = true;
                Columns.Add(col);

                // Unique, so two sites cannot share a SiteAlias.
                inds.Add(new indexDetails("idx_Site_SiteAlias", true, new string[] { "SiteAlias" }));

                CreateTable("IQ_Sites", Columns, inds, fKeys);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }


        /// <summary>
        /// Updates the tables to add the siteID
        /// </summary>
        internal void Create_Settings()
        {
            try
            {
                // For an existing table, SiteID is added through MigrateToRMS. The unique (SiteID,
                // ParamKey) index is added only when that migration returns true, which happens
                // only when the column was missing and the migration steps did not throw.
                if (DoesTableExist("NS_Settings") == true)
                {
                    if (MigrateToRMS("NS_Settings", new foreignKeyDetails("fk_SettingsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.NONE, fkOptions.NONE)) == true)
                        CreateIndex("NS_Settings", new indexDetails("idx_SettingsSiteParam", true, new string[] { "SiteID", "ParamKey" }));
                    return;
                }

                Trace.WriteLine("Creating (NS_Settings)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList inds = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("SiteID", "BIGINT");
                // Left nullable, unlike SiteID elsewhere, so that the settings inserted below can
                // have a NULL SiteID.
                col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("ParamKey", "VARCHAR", 50);
                col.NotNull = true; col.PrimaryKey = false;
                Columns.Add(col);

                col = new columnDetails("ParamValue", "VARCHAR", 512);
                col.NotNull = false; col.PrimaryKey = false;
                Columns.Add(col);

                // Unique on the pair, so one site cannot have two values for the same key.
                inds.Add(new indexDetails("idx_SettingsSiteParam", true, new string[] { "SiteID", "ParamKey" }));

                fKeys.Add(new foreignKeyDetails("fk_SettingsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.NONE, fkOptions.NONE));

                CreateTable("NS_Settings", Columns, inds, fKeys);

                //Add new key CHECK_KEYS
                ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'CHECK_KEYS', 'N')");

                // Used to store upgrade result in Repository
                ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'UPGRADESUCCESSFUL', 'Y')");

                //Default value for VersionNumber

                Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string sReportVersion = string.Format("{0}.{1:00}.{2:00}", assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);
                ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'VERSIONNUMBER', '"+sReportVersion+"')");

                Trace.WriteLine("Table Created (NS_Settings)");
            }
            catch (System.Exception ex)
            {
                // Logged only, so BuildNewDb still returns true if settings creation or seeding
                // failed.
                Trace.WriteLine(ex);
            }
        }
        #endregion

        #region "Server / Site Tables"
        /// <summary>
        /// Creates the tables required to put a site on more than one server (IQ_Servers).
        /// Just a list of the servers
        /// </summary>
        public void Create_Servers()
        {
            try
            {
                // An existing IQ_Servers table is left untouched.
                if (DoesTableExist("IQ_Servers") == true)
                    return;

                Trace.WriteLine("Creating IQ_Servers)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList inds = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("ScannerID", "CHAR", 32);
                // ScannerID is the primary key. IQ_ServerSites references it, so a server row must
                // exist before it can be linked to a site.
                col.NotNull = true; col.PrimaryKey = true;
                Columns.Add(col);

                col = new columnDetails("ServerAlias", "VARCHAR", 50);
                col.NotNull = true;
                Columns.Add(col);

                CreateTable("IQ_Servers", Columns, inds, fKeys);

                Trace.WriteLine("Table Created (IQ_Servers)");
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Creates the IQ_ServerSites table
        /// </summary>
        public void Create_ServerSites()
        {
            try
            {
                // An existing IQ_ServerSites table is left untouched.
                if (DoesTableExist("IQ_ServerSites") == true)
                    return;

                Trace.WriteLine("Creating IQ_ServerSites)");

                ArrayList Columns = new ArrayList();
                ArrayList fKeys = new ArrayList();
                ArrayList inds = new ArrayList();

                columnDetails col = null;
                col = new columnDetails("SiteID", "BIGINT");
                col.NotNull = true; col.Unsigned = true;
                Columns.Add(col);

                col = new columnDetails("ScannerID", "CHAR", 32);
                col.NotNull = true;
                Columns.Add(col);

                // Unique on the pair, so a site is linked to a given server at most once.
                inds.Add(new indexDetails("idx_ServerSiteSIDScannerID", true, new string[] { "SiteID", "ScannerID" }));

                fKeys.Add(new foreignKeyDetails("fk_SiteScanScannerID", "ScannerID", "IQ_Servers", "ScannerID", fkOptions.NONE, fkOptions.NONE));
                fKeys.Add(new foreignKeyDetails("fk_SiteScanSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.NONE, fkOptions.NONE));

                CreateTable("IQ_ServerSites", Columns, inds, fKeys);

                Trace.WriteLine("Table Created (IQ_ServerSites)");
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        #endregion


        /// <summary>
        /// Reads the Name column of the given table into a list of strings. If the query or the
        /// read throws, it logs the error and returns whatever was collected, often an empty list.
        /// </summary>
        private ArrayList GetSequences(string Table)
        {
            ArrayList retVal = new ArrayList();
            try
            {
                DataSet ds = new DataSet();

                // The table name is joined directly into the SQL text.
                string sSQL = FormatSQL("select Name from " + Table);

                FillDataset(sSQL, ds, "Sequences");

                // FillDataset is expected to add a table named "Sequences" to the DataSet. If it
                // does not, the lookup throws and the catch returns the empty list.
                foreach (DataRow row in ds.Tables["Sequences"].Rows)
                {
                    retVal.Add(Utils.GetString(row["Name"]));
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return retVal;
        }

        #region "New Indexes, can go in anytime"
        /// <summary>
        /// Builds and runs a single CREATE INDEX statement. For idx_SettingsSiteParam on
        /// NS_Settings this gives "CREATE UNIQUE INDEX idx_SettingsSiteParam ON
        /// NS_Settings(SiteID,ParamKey)". Errors are logged and not rethrown.
        /// </summary>
        private void CreateIndex(string Table, indexDetails index)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder("CREATE");
                if (index.Unique == true)
                    sbSQL.Append(" UNIQUE INDEX ");
                else
                    sbSQL.Append(" INDEX ");
                sbSQL.Append(index.Name);
                sbSQL.Append(" ON ");
                sbSQL.Append(Table);
                sbSQL.Append("(");
                for (int c = 0; c < index.Columns.Length; c++)
                {
                    sbSQL.Append(index.Columns[c] + ",");
                }
                // Removes the trailing comma added after the last column name.
                sbSQL.Remove(sbSQL.Length - 1, 1);
                sbSQL.Append(")");
                ExecuteNonQuery(sbSQL.ToString());

            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs the ALTER TABLE text from FormatForeignKey. Failures are logged only, so
        /// MigrateToRMS still reports success if the constraint could not be added.
        /// </summary>
        private void CreateForeignKey(string Table, foreignKeyDetails fKey)
        {
            try
            {
                ExecuteNonQuery(FormatForeignKey(Table, fKey));
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        #endregion

        /// <summary>
        /// Builds the ALTER TABLE ... ADD CONSTRAINT text. With NONE for both options it ends right
        /// after the REFERENCES clause, for example "... FOREIGN KEY(SiteID) REFERENCES
        /// IQ_Sites(ID)".
        /// </summary>
        private string FormatForeignKey(string Table, foreignKeyDetails fKey)
        {
            StringBuilder sbSQL = new StringBuilder();

            //Build start of statement
            sbSQL.Append("ALTER TABLE " + Table + " ADD CONSTRAINT " + fKey.Name + " FOREIGN KEY(" + fKey.Column + ")");
            sbSQL.Append(" REFERENCES " + fKey.ExternalTable + "(" + fKey.ExternalColumn + ")");

            // NONE adds no ON DELETE clause. Options other than ON_DELETE_SETNULL are appended by
            // their enum names.
            if (fKey.OnDelete != fkOptions.NONE)
            {
                if (fKey.OnDelete == fkOptions.ON_DELETE_SETNULL)
                {
                    // On SQL Server, SET NULL is replaced with NO ACTION, so deleting a parent row
                    // there is blocked instead of nulling the child column.
                    if (isSQLServer == false)					//SQL Server does not support SET NULL using fK's.
                        sbSQL.Append(" ON DELETE SET NULL");
                    else								//Change this to a NO Action, Work around to achieve this functionality.
                        sbSQL.Append(" ON DELETE NO ACTION");
                }
                else
                    sbSQL.Append(" ON DELETE " + fKey.OnDelete);
            }

            // On Oracle no ON UPDATE clause is added, whatever OnUpdate holds.
            if (isOracle == false)
             {
                if (fKey.OnUpdate != fkOptions.NONE)
                {
                    // The update clause is driven by the same ON_DELETE_SETNULL value, with the
                    // same SQL Server substitution.
                    if (fKey.OnUpdate == fkOptions.ON_DELETE_SETNULL)
                    {
                        if (isSQLServer == false)
                            sbSQL.Append(" ON UPDATE SET NULL");
                        else		//Change this to a No ACTION, Work around to achieve this functionality.					
                            sbSQL.Append(" ON UPDATE NO ACTION");
                    }
                    else
                        sbSQL.Append(" ON UPDATE " + fKey.OnUpdate);
                }
            }
            return sbSQL.ToString();
        }

        #region "Migration to the RMS Database"
        /// <summary>
        /// Migrates a table to the RMS database.  It adds a SiteID column, the foreign key, and populates the rows as needed.
        /// </summary>
        /// <param name="Table"></param>
        private bool MigrateToRMS(string Table)
        {
            // Passes a foreign key with an empty name, so the column is added and filled but no
            // constraint is created.
            return MigrateToRMS(Table, new foreignKeyDetails("", "", "", ""));
        }

        /// <summary>Migrates a table to the RMS database.  It adds a SiteID column, the foreign key, and populates the rows as needed.
        ///
        /// </summary>
        /// <param name="Table"></param>
        private bool MigrateToRMS(string Table, ArrayList fKeys)
        {
            // Migrates the table once per key. Only the first call adds the column, so only that
            // key's constraint is created, and the result is true regardless.
            foreach (foreignKeyDetails fKey in fKeys)
                MigrateToRMS(Table, fKey);
            return true;
        }

        /// <summary>
        /// Migrates a table to the RMS database.  It adds a SiteID column, the foreign key, and populates the rows as needed.
        /// </summary>
        /// <param name="Table"></param>
        private bool MigrateToRMS(string Table, foreignKeyDetails fKey)
        {
            bool bRetVal = false;

            try
            {
                // The SiteID check makes a second run a no-op returning false, which callers use
                // to avoid repeating index creation.
                if (DoesColumnExist(Table, "SiteID") == false)
                {
                    // The column is first added as nullable so that the ALTER can succeed on a
                    // table that already has rows.
                    Trace.WriteLine("Migrating Table (" + Table + ")");
                    //Add SiteID
                    if (isOracle)
                        ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID NUMBER"));
                    else if (isMySQL)
                        ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID BIGINT UNSIGNED"));
                    else
                        ExecuteNonQuery(FormatSQL("ALTER TABLE " + Table + " ADD SiteID BIGINT"));

                    //Update SiteID
                    ExecuteNonQuery(FormatSQL("UPDATE " + Table + " SET SiteID={0}", m_SiteID));

                    //Make Not Null
                    if (isOracle)
                        ExecuteNonQuery("ALTER TABLE " + Table + " MODIFY (SiteID Not Null)");
                    else if (isMySQL)
                        ExecuteNonQuery("ALTER TABLE " + Table + " MODIFY SiteID BIGINT UNSIGNED Not Null");
                    else
                        ExecuteNonQuery("ALTER TABLE " + Table + " ALTER COLUMN SiteID BIGINT Not Null");

                    //Add FK Constraints
                    if (fKey.Name.Length > 0)
                        CreateForeignKey(Table, fKey);

                    Trace.WriteLine("Table Migrated (" + Table + ")");
                    bRetVal = true;
                }
            }
            catch (System.Exception ex)
            {
                // An exception from any step ends the migration where it stopped and gives false,
                // which can leave the column added but not fully set up.
                Trace.WriteLine(ex);
            }
            return bRetVal;
        }
        #endregion
    }
}
