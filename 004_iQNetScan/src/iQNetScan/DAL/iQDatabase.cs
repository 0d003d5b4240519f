/*
 * Wraps a single ADO.NET connection to MySQL (through the CoreLab provider), Oracle or SQL Server,
 * chosen by CreateDatabase, and offers callers and subclasses helpers to fill DataSets, read
 * scalars, run statements, stored procedures and transactions, and build schema such as tables,
 * indexes and triggers. Opening is reference counted: every helper pairs OpenConnection with
 * CloseConnection, so nested helpers share one physical open, and m_objLock serializes work on the
 * connection. While a transaction is active, the query helpers enlist their commands in it and
 * leave the connection open until CommitTransaction or RollbackTransaction. Values reach SQL
 * either as literals quoted per provider by FormatSQL or as Parameter objects copied into provider
 * parameters. Nested types describe parameters, columns, indexes and foreign keys for CreateTable.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.Configuration;
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace iQNetScan.DAL
{
	public abstract class iQDatabase
	{
		/// <summary>
		/// When the DBTrace switch is on, OpenConnection and CloseConnection write the running open
		/// count, the connection type and the database name.
		/// </summary>
		private static BooleanSwitch m_switchDBTrace = new BooleanSwitch("DBTrace","Indicating whether to log database opens & closes");
		/// <summary>
		/// When on, a full stack trace is written at each open and close, which shows which caller
		/// left a count unbalanced.
		/// </summary>
		private static BooleanSwitch m_switchDBCallStackTrace = new BooleanSwitch("DBCallStackTrace", "Indicating whether to log a call stack for database opens & closes");
        /// <summary>
        /// Static, so SuppressErrors changes the logging level for every instance at once.
        /// </summary>
        protected static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");
        /// <summary>
        /// The level saved before SuppressErrors turned logging off, and restored when it is turned
        /// off again.
        /// </summary>
        protected static TraceLevel m_normalLoggingLevel;
		protected static BooleanSwitch m_switchSQLTrace = new BooleanSwitch("SQLTrace", "Indicating whether to log sql statements"); 
		/// <summary>
		/// Every helper locks on this object; LockObject can replace it so several instances
		/// serialize on one shared object.
		/// </summary>
		protected object m_objLock = new object();
        /// <summary>
        /// Seconds, shared by all instances; 120 unless the static constructor reads a
        /// CommandTimeout setting. FillDataset uses its own timeout instead.
        /// </summary>
        private static int _commandTimeout = 120;
         
        /// <summary>
        /// Non-null only between BeginTransaction and CommitTransaction or RollbackTransaction;
        /// while set, helpers attach it to their commands and skip their own close.
        /// </summary>
        private IDbTransaction m_transaction = null;
		/// <summary>
		/// Number of OpenConnection calls not yet matched by CloseConnection; the physical
		/// connection opens on 0 to 1 and closes on 1 to 0.
		/// </summary>
		protected int m_iConnCount;
		protected IDbConnection m_dbConnection;

        /// <summary>
        /// Upper-cased type name from CreateDatabase; DoesTableExist switches on it, including the
        /// "FILE" case that creates no connection.
        /// </summary>
        protected string m_dbType;
        /// <summary>
        /// Raw CreateDatabase arguments; for the "FILE" type DoesTableExist reads the first entry
        /// as a directory.
        /// </summary>
        protected string[] m_dbParams;

		static iQDatabase()
		{
            // Captured before any SuppressErrors call so the original level can be restored later.
            m_normalLoggingLevel = m_switchLogging.Level;

            try
            {
                // If reading or converting the setting throws, the catch below logs it and
                // _commandTimeout keeps its 120-second initial value.
                _commandTimeout = Utils.GetInt(ConfigurationSettings.AppSettings["CommandTimeout"]);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to set command timeout, defaulting to 120 seconds. " + ex.Message);
            }
		}

		/// <summary>
		/// Args are read in the order host, database, user, password; a recognized type with fewer
		/// than four entries throws IndexOutOfRangeException. The match ignores case, so "mysql"
		/// works too.
		/// </summary>
		public virtual void CreateDatabase(string Type, params string[] Args)
		{
            // Recorded before the switch, so an unrecognized type such as "FILE" still sets
            // m_dbType and m_dbParams but leaves m_dbConnection unset.
            m_dbType = Type.ToUpper();
            m_dbParams = Args;
            switch (Type.ToUpper())
			{
				case "MYSQL":
					CreateMySQLDatabase(Args[0], Args[1], Args[2], Args[3]);
					break;
                case "ORACLE":
                    CreateOracleDatabase(Args[0], Args[1], Args[2], Args[3]);
                    break;
				case "SQLSERVER":
					CreateSQLServerDatabase(Args[0], Args[1], Args[2], Args[3]);
					break;
            }
		}

        internal void CreateMySQLDatabase(string Host, string Database, string User, string Password)
        {
            lock (m_objLock)
            {
                // The builder assembles the provider's own connection string, so the values need
                // no manual escaping.
                CoreLab.MySql.MySqlConnectionStringBuilder oConnectionStringBuilder = new CoreLab.MySql.MySqlConnectionStringBuilder();

                oConnectionStringBuilder.Host = Host;
                oConnectionStringBuilder.Database = Database;
                oConnectionStringBuilder.UserId = User;
                oConnectionStringBuilder.Password = Password;
                // Connect timeout of 45 seconds, matching the SQL Server string below.
                oConnectionStringBuilder.ConnectionTimeout = 45;
                // With pooling off, each physical Close really disconnects instead of returning
                // the connection to a pool.
                oConnectionStringBuilder.Pooling = false;

                m_dbConnection = new CoreLab.MySql.MySqlConnection(oConnectionStringBuilder.ConnectionString);
            }
        }

        internal void CreateOracleDatabase(string Host, string Database, string User, string Password)
        {
            lock (m_objLock)
            {
                // A TNS descriptor with the port fixed at 1521; the Database argument is used as
                // the SERVICE_NAME.
                String strConn = string.Format("(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT = 1521)))(CONNECT_DATA=(SERVICE_NAME={1})))", Host, Database);
                // User and password go outside the descriptor, which becomes the Data Source
                // value.
                String strFullConn = string.Format("User ID={0};Password={1};Data Source={2}", User, Password, strConn);
                m_dbConnection = new System.Data.OracleClient.OracleConnection(strFullConn);
            }
        }

		internal void CreateSQLServerDatabase(string Host, string Database, string User, string Password)
        {
            lock (m_objLock)
            {
                // Build database connection string
                string strConn;

                // Only when both are empty is Windows integrated security used; an empty user with
                // a password, or the reverse, still builds a SQL login string.
                if (User == "" && Password == "")
                {
                    strConn = String.Format("Data Source={0};Database={1};Integrated Security=SSPI;Connection Timeout=45;", Host, Database);
                }
                else
                {
                    strConn = String.Format("Data Source={0};Database={1};User Id={2};Password={3};Connection Timeout=45;", Host, Database, User, Password);
                }

                // Create database connection
                m_dbConnection = new System.Data.SqlClient.SqlConnection(strConn);
            }
		}

        /* This Method Open the Connection to the database*/

        protected void OpenConnection()
        {
            // The physical Open happens only on the first call. Example: ExecuteStatements opens
            // (count 1), each inner ExecuteNonQuery opens (2) and closes (1), and the outer close
            // reaches 0 and disconnects, so the batch runs on one connection.
            lock (m_objLock)
            {
                // Open database
                // This used to use m_dbConnection.State to determine whether or not
                // the database was already open.  For some reason, this approach caused problems if the state was broken.
                // replacing with counter should work.  Hopefully there won't be times when we explicitly close the connection
                //  without calling CloseConnection
                if (m_iConnCount == 0)
                {
                    // If Open throws, the count is not incremented, so the next call tries to open
                    // again.
                    m_dbConnection.Open();
                }

                m_iConnCount++;

                // Logged after the increment, so the number includes this call.
                Trace.WriteLineIf(m_switchDBTrace.Enabled, m_iConnCount + " open connections [" + m_dbConnection.GetType().Name + " : " + m_dbConnection.Database + "]");
                Trace.WriteLineIf(m_switchDBCallStackTrace.Enabled, new StackTrace());
            }
        }

        protected void CloseConnection()
        {
            lock(m_objLock)
            {
                // An extra close at count 0 returns quietly instead of driving the count negative.
                if (m_iConnCount == 0)
                {
                    return;
                }

                Trace.WriteLineIf(m_switchDBTrace.Enabled, "Closing 1 of " + m_iConnCount + " open connections [" + m_dbConnection.GetType().Name + " : " + m_dbConnection.Database + "]");
                Trace.WriteLineIf(m_switchDBCallStackTrace.Enabled, new StackTrace());

                // Only the call that brings the count back to zero closes the connection; earlier
                // closes just decrement.
                m_iConnCount--;

                if (m_iConnCount == 0)
                {
                    try
                    {
                        // Close errors are swallowed; the count is already 0, so the next
                        // OpenConnection opens afresh.
                        m_dbConnection.Close();
                    }
                    catch { }
                }
            }
        }

        public void FillDataset(string SQL, DataSet DS, string TableName)
        {
            // Uses a 60-second timeout, not the configured _commandTimeout.
            FillDataset(SQL, DS, TableName, 60);
        }

        public void FillDataset(string SQL, DataSet DS, string TableName, Parameter[] Parameters)
        {
            // Same 60-second default as the overload above.
            FillDataset(SQL, DS, TableName, 60, Parameters);
        }

        public void FillDataset(string SQL, DataSet DS, string TableName, int TimeOut)
        {
            // An empty array, because AddParameters iterates without a null check.
            FillDataset(SQL, DS, TableName, TimeOut, new Parameter[0]);
        }

        /// <summary>
        /// Errors are logged and swallowed rather than thrown; the finally block still guarantees
        /// DS holds a table named TableName, so callers can read DS.Tables[TableName].Rows even
        /// after a failure and see zero rows. DoesTableExist and the other existence checks rely on
        /// this.
        /// </summary>
        public void FillDataset(string SQL, DataSet DS, string TableName, int TimeOut, Parameter[] Parameters)
        {
            try
            {
                Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);

                IDbDataAdapter dbAdapter;

                lock (m_objLock)
                {

                    // Added the transaction == null bit because if we're in a transaction
                    // the connection is already open
                    if ((m_transaction == null) || (m_dbConnection.State == ConnectionState.Closed))
                    {
                        OpenConnection();
                    }   

                    // Create Sql Server Command
                    if (m_dbConnection is System.Data.SqlClient.SqlConnection)
                    {
                        dbAdapter = new System.Data.SqlClient.SqlDataAdapter();
                    }
                    else if (m_dbConnection is System.Data.OracleClient.OracleConnection)
                    {
                        dbAdapter = new System.Data.OracleClient.OracleDataAdapter();
                    }
                    else
                    {
                        dbAdapter = new CoreLab.MySql.MySqlDataAdapter();
                    }
                    // The command comes from the connection itself, so it is already bound to it.
                    dbAdapter.SelectCommand = m_dbConnection.CreateCommand();
                    dbAdapter.SelectCommand.CommandText = SQL;
                    dbAdapter.SelectCommand.CommandTimeout = TimeOut;

                    // A null Parameters array throws here; the exception is caught and logged like
                    // any query failure.
                    AddParameters(dbAdapter.SelectCommand, Parameters);

                    // A command on a connection with an open transaction must carry that
                    // transaction, so it is attached here.
                    if (m_transaction != null)
                    {
                        dbAdapter.SelectCommand.Transaction = m_transaction;
                    }

                    // IDbDataAdapter only offers Fill(DataSet), so the adapter is cast to its
                    // concrete type to use Fill(DataSet, string) and name the table.
                    if (dbAdapter is System.Data.SqlClient.SqlDataAdapter)
                    {
                        ((System.Data.SqlClient.SqlDataAdapter)dbAdapter).Fill(DS, TableName);
                    }
                    else if (dbAdapter is System.Data.OracleClient.OracleDataAdapter)
                    {
                        ((System.Data.OracleClient.OracleDataAdapter)dbAdapter).Fill(DS, TableName);
                    }
                    else if (dbAdapter is CoreLab.MySql.MySqlDataAdapter)
                    {
                        ((CoreLab.MySql.MySqlDataAdapter)dbAdapter).Fill(DS, TableName);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, "Exception filling dataset with " + SQL + " : " + ex.ToString());
            }
            finally
            {
                // Closes only outside a transaction; inside one, CommitTransaction or
                // RollbackTransaction does the closing.
                if (m_transaction == null)
                {
                    CloseConnection();
                }

                // Adds an empty table when the fill failed or returned nothing under that name,
                // which keeps the table-present guarantee.
                if (!DS.Tables.Contains(TableName))
                {
                    DS.Tables.Add(TableName);
                }
            }
        }

		public object GetValue(string SQL)
		{
			// Empty parameter array for the same reason as in FillDataset.
			return GetValue(SQL, new Parameter[0]);
		}

		/// <summary>
		/// Returns the first column of the first row, null when the query returns no rows, and null
		/// after any exception, which is logged instead of thrown. ExecuteScalar below runs the
		/// same kind of query but rethrows instead.
		/// </summary>
		public object GetValue(string SQL, Parameter[] Parameters)
		{
			object result = null;

			try
			{
				Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);

				IDbCommand dbCommand;

				lock(m_objLock)
				{
					// Added the transaction == null bit because if we're in a transaction
					// the connection is already open
					if ((m_transaction == null) || (m_dbConnection.State == ConnectionState.Closed))
					{
						OpenConnection();
					}

					// Create Sql Server Command
					dbCommand = m_dbConnection.CreateCommand();
                    // Uses the configured timeout, unlike FillDataset's 60 seconds.
                    dbCommand.CommandTimeout = _commandTimeout;

					if (m_transaction != null)
					{
						dbCommand.Transaction = m_transaction;
					}

					AddParameters(dbCommand, Parameters);

					dbCommand.CommandText = SQL;
					// A NULL in the first cell comes back as DBNull.Value, not null.
					result = dbCommand.ExecuteScalar();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "Exception filling dataset with " + SQL + " : " + ex.Message);
				// Resets the result so a partly run call never returns a stale value.
				result = null;
			}
			finally
			{
				if (m_transaction == null)
				{
					CloseConnection();
				}
			}

			return result;
		}

		/// <summary>
		/// The OpenConnection call raises the count, so the helpers' own opens and closes never
		/// drop it to zero and the connection stays open for the whole transaction. It runs outside
		/// the lock.
		/// </summary>
		public void BeginTransaction()
		{
			OpenConnection();
            m_transaction = m_dbConnection.BeginTransaction();
        }
        
		/// <summary>
		/// Precondition: BeginTransaction must have run, or m_transaction is null and Commit throws
		/// NullReferenceException. The order matters: commit first, then release the count taken by
		/// BeginTransaction, then clear the field.
		/// </summary>
		public void CommitTransaction()
		{
            m_transaction.Commit();
            CloseConnection();
            m_transaction = null;
		}

		/// <summary>
		/// Same order and precondition as CommitTransaction, but undoes the work.
		/// </summary>
		internal void RollbackTransaction()
		{
			m_transaction.Rollback();
            CloseConnection();
            m_transaction = null;
        }

        /// <summary>
        /// With a null DataSet and table name, the main overload takes the ExecuteScalar path and
        /// the return value is discarded.
        /// </summary>
        public bool ExecuteStoredProcedure(String stored_proc, Parameter[] Parameters)
        {
            object ReturnValue;
            return ExecuteStoredProcedure(stored_proc, Parameters, null, null, out ReturnValue);
        }

        public bool ExecuteStoredProcedure(String stored_proc, Parameter[] Parameters, out object ReturnValue)
        {
            // A null table name also selects the scalar path, whose result comes back through
            // ReturnValue.
            return ExecuteStoredProcedure(stored_proc, Parameters, null, (String)null, out ReturnValue);
        }

        /// <summary>
        /// A non-null table name selects the fill path; an empty string adds an auto-named table.
        /// </summary>
        public bool ExecuteStoredProcedure(String stored_proc, Parameter[] Parameters, DataSet DS, String TableName)
        {
            object ReturnValue;
            return ExecuteStoredProcedure(stored_proc, Parameters, DS, TableName, out ReturnValue);
        }

        /// <summary>
        /// Always opens and closes its own count, whether or not a transaction is active, and sets
        /// no transaction on the command. Only SQL Server and MySQL connections get an adapter
        /// here. Any exception is rethrown after the finally block closes, so a value that does
        /// return is always true.
        /// </summary>
        public bool ExecuteStoredProcedure(String stored_proc, Parameter[] Parameters, DataSet DS, String TableName, out object ReturnValue)
        {
            bool		result		= false;
            ReturnValue = null;

            lock (m_objLock)
            {
                try
                {

                    OpenConnection();

                    IDbDataAdapter dbAdapter = null;

                    // Create Sql Server Command
                    if (isSQLServer)
                    {
                        dbAdapter = new System.Data.SqlClient.SqlDataAdapter();
                    }
                    else if (isMySQL)
                    {
                        dbAdapter = new CoreLab.MySql.MySqlDataAdapter();
                    }

                    dbAdapter.SelectCommand = m_dbConnection.CreateCommand();
                    dbAdapter.SelectCommand.CommandTimeout = _commandTimeout;
                    dbAdapter.SelectCommand.CommandText = stored_proc;
                    dbAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                    if (Parameters != null)
                    {
                        foreach (Parameter param in Parameters)
                        {
                            IDbDataParameter parm = dbAdapter.SelectCommand.CreateParameter();
                            // MySQL parameter names are passed as given; the other providers get
                            // an "@" prefix, as in AddParameters.
                            parm.ParameterName = isMySQL ? param.ParameterName : "@" + param.ParameterName;
                            parm.Direction = param.Direction;
                            // On MySQL, Boolean parameters are sent as Int16.
                            parm.DbType = (param.DbType == DbType.Boolean && isMySQL) ? DbType.Int16 : param.DbType;

                            parm.SourceColumn = param.SourceColumn;
                            parm.SourceVersion = param.SourceVersion;
                            if (isMySQL && param.DbType == DbType.Boolean)
                            {
                                // Only a real bool true becomes 1; false, null, DBNull or a string
                                // such as "true" all become 0.
                                if (param.Value is bool && (bool)param.Value)
                                    parm.Value = 1;
                                else
                                    parm.Value = 0;
                            }
                            else
                                parm.Value = param.Value;
                            parm.Precision = param.Precision;
                            parm.Scale = param.Scale;

                            dbAdapter.SelectCommand.Parameters.Add(parm);
                        }
                    }

                    if (DS == null)
                    {
                        // When TableName is set but DS is null, results go into this local
                        // DataSet, which the caller never sees.
                        DS = new DataSet();
                    }

                    // A null TableName means no result set is wanted, and the first cell is
                    // returned through ReturnValue instead.
                    if (TableName != null)
                    {
                        // They passed a (maybe) empty dataset and expect us to fill it
                        if (TableName == "")
                        {
                            // Tables.Add() with no name gives an automatic name such as "Table1",
                            // and the results are loaded into that new table.
                            DataTable dtTemp = DS.Tables.Add();

                            if (isSQLServer)
                                ((System.Data.SqlClient.SqlDataAdapter)dbAdapter).Fill(dtTemp);
                            else if (isMySQL)
                                ((CoreLab.MySql.MySqlDataAdapter)dbAdapter).Fill(dtTemp);
                        }
                        else
                        {
                            // The DataTableCollection indexer returns null for a missing name, so
                            // the named table is created before the fill.
                            if (DS.Tables[TableName] == null)
                            {
                                DS.Tables.Add(TableName);
                            }

                            if (DS.Tables.Count < 1)
                            {
                                DS.Tables.Add(TableName);
                            }

                            if (isSQLServer)
                                ((System.Data.SqlClient.SqlDataAdapter)dbAdapter).Fill(DS, TableName);
                            else if (isMySQL)
                                ((CoreLab.MySql.MySqlDataAdapter)dbAdapter).Fill(DS, TableName);

                        }
                    }
                    else
                    {
                        // ExecuteScalar runs the procedure once and keeps only the first column of
                        // the first row.
                        ReturnValue = dbAdapter.SelectCommand.ExecuteScalar();
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    CloseConnection();
                }
            }

            return result;
        }

      

		/// <summary>
		/// Builds one DataTable named TableName from the reader's schema: each schema row gives a
		/// column name and CLR type. It then copies every record into the table and closes the
		/// reader, even if loading fails.
		/// </summary>
		private static System.Data.DataSet ConvertReaderToDataSet(IDataReader reader, string TableName)
		{
			DataSet dataSet = new DataSet();

			DataTable dataTable = new DataTable(TableName);
			DataTable schemaTable = reader.GetSchemaTable();

			int count = schemaTable.Rows.Count;
			for ( int parmIdx = 0; parmIdx < count; parmIdx++ )
			{
				DataRow dataRow	= schemaTable.Rows[parmIdx];
				String columnName = (string)dataRow["ColumnName"];
				// Uses the "DataType" schema value as the column type, so loaded values keep their
				// provider types.
				DataColumn column = new DataColumn(columnName, (Type)dataRow["DataType"]);

				dataTable.Columns.Add(column);
			}

			dataSet.Tables.Add(dataTable);

			// One buffer sized to the column count is refilled for every row.
			object[] values = new object[count];

			try
			{
				// BeginLoadData suspends notifications, index upkeep and constraints during the
				// bulk load; EndLoadData in the finally block turns them back on.
				dataTable.BeginLoadData();

				while (reader.Read())
				{
					reader.GetValues(values);
					// With no primary key, each call adds a new row, and acceptChanges=true marks
					// it Unchanged.
					dataTable.LoadDataRow(values, true);
				}
			}
			finally 
			{
				dataTable.EndLoadData();
				reader.Close();
			}

			return dataSet;
		}

        /// <summary>
        /// Any exception is swallowed and false is returned, so a failure here never propagates.
        /// </summary>
        public bool ExecuteNonQuery(string SQL, Boolean Quiet)
        {
            try
            {
                return ExecuteNonQuery(new string[] { SQL });
            }
            catch (Exception)
            {
            }
            return false;
        }

		public bool ExecuteNonQuery(string SQL)
		{
            return ExecuteNonQuery(new string[] {SQL});
		}

		/// <summary>
		/// Copies the array into an ArrayList so the ArrayList overload does the work.
		/// </summary>
		public bool ExecuteNonQuery(string[] SQL)
		{
            ArrayList alSQL = new ArrayList();
            alSQL.AddRange(SQL);
            return ExecuteNonQuery(alSQL);
        }

        /// <summary>
        /// Runs the statements in order through one reused command on one open. The first failure
        /// stops the loop, the remaining statements are skipped, and the exception is rethrown
        /// after the finally block closes. An empty list just opens, closes and returns true.
        /// </summary>
        public bool ExecuteNonQuery(ArrayList SQL)
        {
            Boolean result = false;

            lock (m_objLock)
            {
                try
                {
                    // Added the transaction == null bit because if we're in a transaction
                    // the connection is already open
                    if ((m_transaction == null) || (m_dbConnection.State == ConnectionState.Closed))
                    {
                        OpenConnection();
                    }


                    // A single command is reused; only CommandText changes between statements.
                    IDbCommand cmdTemp = m_dbConnection.CreateCommand();

                    if (m_transaction != null)
                    {
                        cmdTemp.Transaction = m_transaction;
                    }


                    cmdTemp.CommandTimeout = _commandTimeout;

                    // Each element is cast to String, so a non-string entry throws
                    // InvalidCastException and ends the batch.
                    foreach (String strSQL in SQL)
                    {
                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);

                        cmdTemp.CommandText = strSQL;
                        cmdTemp.ExecuteNonQuery();
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (m_transaction == null)
                    {
                        CloseConnection();
                    }
                }
            }

			return result;
		}

		/// <summary>
		/// Values are bound as parameters instead of inlined, so they need no FormatSQL quoting;
		/// the transaction and close rules match the other helpers. Exceptions are rethrown.
		/// </summary>
		public bool ExecuteNonQuery(string SQL, Parameter[] Parameters)
		{
			bool result = false;

            lock (m_objLock)
            {
                try
                {
                    // Added the transaction == null bit because if we're in a transaction
                    // the connection is already open
                    if ((m_transaction == null) || (m_dbConnection.State == ConnectionState.Closed))
                    {
                        OpenConnection();
                    }

                    IDbCommand dbCommand = m_dbConnection.CreateCommand();
                    if (m_transaction != null)
                    {
                        dbCommand.Transaction = m_transaction;
                    }

                    dbCommand.CommandTimeout = _commandTimeout;

                    // Parameter names get an "@" prefix except on MySQL, and null Parameters
                    // throws.
                    AddParameters(dbCommand, Parameters);

                    Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);

                    dbCommand.CommandText = SQL;
                    dbCommand.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (m_transaction == null)
                    {
                        CloseConnection();
                    }
                }
            }
			return result;
		}

		/// <summary>
		/// Unlike ExecuteNonQuery, a failing statement is logged and skipped, so the rest of the
		/// batch still runs. It opens its own count regardless of any transaction and sets no
		/// transaction on the command. It returns false only when an exception escapes the
		/// per-statement catch, such as a failed open.
		/// </summary>
		public bool BulkExecuteNonQuery(ArrayList SQL)
		{
			bool result = false;

            lock (m_objLock)
            {
                try
                {
                    OpenConnection();

                    //Handle the Foreign key constraints while inserting the record
                    //Here this turns off Foreign key checks
                    IDbCommand cmdTemp = m_dbConnection.CreateCommand();

                    if (isMySQL)
                    {
                        // FOREIGN_KEY_CHECKS is a session setting, so turning it off lets child
                        // rows go in before their parents on this connection.
                        cmdTemp.CommandText = "SET FOREIGN_KEY_CHECKS=0";
                        cmdTemp.ExecuteNonQuery();
                    }

                    // Set after the MySQL SET statement, which therefore ran with the provider's
                    // default timeout.
                    cmdTemp.CommandTimeout = _commandTimeout;

                    foreach (string strSQL in SQL)
                    {
                        try
                        {
                            Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);

                            cmdTemp.CommandText = strSQL;
                            cmdTemp.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Bulk insert failed, " + ex.Message);
                        }
                    }

                    //Here this turns on Foreign key checks
                    if (isMySQL)
                    {
                        // Turns the checks back on for the session before the connection is
                        // released.
                        cmdTemp.CommandText = "SET FOREIGN_KEY_CHECKS=1";
                        cmdTemp.ExecuteNonQuery();
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Bulk insert failed, " + ex.Message);
                }
                finally
                {
                    CloseConnection();
                }
            }

			return result;
		}

        /// <summary>
        /// Same query path as GetValue, but exceptions are rethrown instead of turned into null,
        /// and no parameters are accepted.
        /// </summary>
        public object ExecuteScalar(string SQL)
        {
            object result = null;

            lock (m_objLock)
            {
                try
                {
                    // Added the transaction == null bit because if we're in a transaction
                    // the connection is already open
                    if ((m_transaction == null) || (m_dbConnection.State == ConnectionState.Closed))
                    {
                        OpenConnection();
                    }


                    IDbCommand dbCommand = m_dbConnection.CreateCommand();

                    if (m_transaction != null)
                    {
                        dbCommand.Transaction = m_transaction;
                    }

                    Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);

                    dbCommand.CommandTimeout = _commandTimeout;

                    dbCommand.CommandText = SQL;
                    result = dbCommand.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (m_transaction == null)
                    {
                        CloseConnection();
                    }
                }
            }
            return result;
        }

		#region SQL Helper Methods

        /// <summary>
        /// Adds the parameters to the command: MySQL names as given, the others with "@" before them.
        /// </summary>
        private void AddParameters(IDbCommand Command, Parameter[] Parameters)
        {
            // Parameters must be non-null. Unlike ExecuteStoredProcedure, this does not rewrite
            // Boolean values or DbType for MySQL, and Size is not copied.
            foreach (Parameter param in Parameters)
            {
                IDbDataParameter parm = Command.CreateParameter();
                parm.ParameterName = isMySQL ? param.ParameterName : "@" + param.ParameterName;
                parm.Direction = param.Direction;
                parm.DbType = param.DbType;
                parm.SourceColumn = param.SourceColumn;
                parm.SourceVersion = param.SourceVersion;
                parm.Value = param.Value;
                parm.Precision = param.Precision;
                parm.Scale = param.Scale;
                Command.Parameters.Add(parm);
            }
        }

        /// <summary>
        /// An input parameter holding the value as FormatSQL writes it: a bool as 'Y' or 'N', null
        /// as NULL, a date to the second.
        /// </summary>
        protected static Parameter Param(string Name, object Value)
        {
            // Types not matched below, such as decimal or float, stay as DbType.String with their
            // original value.
            DbType type = DbType.String;
            // A null value becomes DBNull.Value, so the provider sends SQL NULL.
            if (Value == null) Value = DBNull.Value;
            else if (Value is bool) Value = (bool)Value ? "Y" : "N";
            else if (Value is long) type = DbType.Int64;
            else if (Value is int) type = DbType.Int32;
            else if (Value is double) type = DbType.Double;
            else if (Value is DateTime)
            {
                type = DbType.DateTime;
                // Drops the fraction of a second: 12:34:56.789 has 7,890,000 ticks past the
                // second, and subtracting them gives 12:34:56.000.
                Value = ((DateTime)Value).AddTicks(-(((DateTime)Value).Ticks % TimeSpan.TicksPerSecond));
            }
            // Size 0 and Input direction; ExecuteNonQuery(string, Parameter[]) adds the name
            // prefix later.
            return new Parameter(Name, type, 0, ParameterDirection.Input, Value);
        }

        /// <summary>
        /// Packs SQL and parameters into the object[] shape that ExecuteStatements unpacks: element
        /// 0 the string, element 1 the Parameter array.
        /// </summary>
        protected static object[] Statement(string SQL, params Parameter[] Parameters)
        {
            return new object[] { SQL, Parameters };
        }

        /// <summary>
        /// Runs the statements (SQL and parameters) in order on one open connection, as
        /// ExecuteNonQuery(ArrayList) does: LAST_INSERT_ID() holds from one to the next, and the
        /// first failure stops the batch and is thrown.
        /// </summary>
        protected void ExecuteStatements(ArrayList Statements)
        {
            // The lock is a Monitor and is reentrant, so the inner ExecuteNonQuery calls can take
            // m_objLock again on the same thread without deadlocking.
            lock (m_objLock)
            {
                // This outer open keeps the count at 1 or more between statements, so each inner
                // close leaves the physical connection open.
                OpenConnection();
                try
                {
                    foreach (object[] statement in Statements)
                        ExecuteNonQuery((string)statement[0], (Parameter[])statement[1]);
                }
                finally
                {
                    CloseConnection();
                }
            }
        }

        public string FormatSQL(String SQL, params object[] Args)
		{
			// Args is turned into an array of SQL literal strings, which String.Format then places
			// at {0}, {1} and so on.
			int count = Args.Length;   

            // With no arguments the SQL is returned untouched, so braces in it need no escaping;
            // with arguments, literal braces must be written as {{ and }}.
            if ( count == 0 )
			    return SQL;

            String [] argArray = new String[count];

			for ( int c = 0; c < count; c++ )
			{
				object arg = Args[c];

				try
				{
					// Null and DBNull become the bare keyword null, with no quotes.
					if ( arg == null || arg is System.DBNull )
						argArray[c] = "null";
					else if ( arg is String )
					{
                        // Single quotes are doubled everywhere: it's becomes 'it''s'. MySQL treats
                        // backslash as an escape character, so on MySQL each backslash is doubled
                        // too, and a\b becomes 'a\\b'.
                        if (m_dbConnection is CoreLab.MySql.MySqlConnection)
                            argArray[c] = "'" + ((String)arg).Replace("'", "''").Replace("\\", "\\\\") + "'";
                        else
                            argArray[c] = "'" + ((String)arg).Replace("'", "''") + "'";
					}
					else if ( arg is bool )
                        argArray[c] = (((bool)arg) ? "'Y'" : "'N'");
					else if ( arg is DateTime )
                    {
						// On Oracle the text is wrapped in to_date with a matching format; other
						// providers get a plain quoted string. Fractional seconds are dropped in
						// both cases.
						if (m_dbConnection is System.Data.OracleClient.OracleConnection)
                            argArray[c] = "to_date('" + ((DateTime)arg).ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
						else
                            argArray[c] = "'" + ((DateTime)arg).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }
					else if ( arg is Enum )
					{
                        // Unboxes to int, so an enum whose underlying type is not int throws and
                        // falls to the catch, leaving that slot empty.
                        argArray[c] = ((int)arg).ToString();
					}
					else
                        argArray[c] = Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{
					// A failed conversion leaves an empty slot rather than aborting the whole
					// format.
					argArray[c] = "";
				}
            }

            // String.Format throws FormatException if SQL refers to an index beyond the arguments;
            // extra arguments are ignored.
            return String.Format(SQL, argArray);
		}

		/// <summary>
		/// Returns null when toCheck equals nullValue after conversion, otherwise toCheck. Example:
		/// PrimativeNull(0L, 0) converts 0 to long 0, finds them equal and returns null;
		/// PrimativeNull(5, -1) returns 5. toCheck must be non-null.
		/// </summary>
		public object PrimativeNull(object toCheck, object nullValue)
		{
			// convert nullValue to toCheck's type if need be
			nullValue = Convert.ChangeType(nullValue, toCheck.GetType());

			// Equals is type-sensitive for boxed values, which is why nullValue was converted
			// first.
			if (toCheck.Equals(nullValue))
				return null;

			return toCheck;
		}

        public long GetNextSequenceValue(string Name)
		{
			// Reserves a single value.
			return GetNextSequenceValue(Name, 1);
		}

        /// <summary>
        /// Reserves Count consecutive values and returns the first of them, or 0 when an error is
        /// logged and swallowed. The lock is held across all the statements, so callers sharing
        /// m_objLock in this process cannot interleave; each nested helper opens and closes its own
        /// count.
        /// </summary>
        public long GetNextSequenceValue(string Name, long Count)
		{
            // Counts below 1 are raised to 1, so at least one value is always reserved.
            if (Count < 1)
                Count = 1;

			long next = 0; // Return value

			lock (m_objLock)
			{
				try
				{
					// The "N" format gives 32 hex digits without hyphens, which tags this call's
					// own row in NS_SequencesTemp.
					Guid guid = Guid.NewGuid();

					string guidString = guid.ToString("N");

					string SQL = FormatSQL("select CurrentValue from NS_Sequences where Name = {0}", Name);
					Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
					long currVal = Utils.GetLong(GetValue(SQL));

					SQL = FormatSQL("SELECT COUNT(Name) FROM NS_SequencesTemp WHERE Name = {0}", Name);
					// When no working row exists for this name, a seed row tagged "FIRST" is
					// created one above the stored value.
					if ( Convert.ToInt64(ExecuteScalar(SQL)) < 1 )
					{
						SQL = FormatSQL("INSERT INTO NS_SequencesTemp(Name, GUID, CurrentValue) VALUES ({0}, {1}, {2});", Name, "FIRST", currVal + 1);
                        ExecuteNonQuery(SQL);
					}


					// Count is concatenated into the text directly, while FormatSQL quotes the
					// GUID and name. The insert-select computes max+Count in one statement and
					// stores it under this call's GUID.
					SQL = "insert into NS_SequencesTemp(Name, GUID, CurrentValue) select Name, {0}, max(CurrentValue)+" + Count + " from NS_SequencesTemp where Name = {1} group by Name";
					SQL = FormatSQL(SQL, guidString, Name);
					Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
					ExecuteNonQuery(SQL);

					SQL = FormatSQL("select CurrentValue from NS_SequencesTemp where GUID = {0}", guidString);
					Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
					// Example: stored value 100 and no working rows gives a FIRST row of 101; with
					// Count 5 this call's row holds 106, so next = 106 - 5 + 1 = 102, and the
					// reserved values are 102 to 106.
					next = Utils.GetLong(GetValue(SQL)) - Count + 1;

                    // Handles a working table that lags the stored value. Example: stored 200,
                    // working max 150, Count 1 gives a row of 151, which is not above 200, so next
                    // becomes 201 and the row is rewritten to 201.
                    if (next <= currVal)
                    {
                        next = currVal + 1;

                        ExecuteNonQuery(FormatSQL("UPDATE NS_SequencesTemp SET CurrentValue = {0} where GUID = {1}", next + Count - 1, guidString));
                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
                    }

					// Stores the last reserved value, next + Count - 1, back in NS_Sequences.
					SQL = FormatSQL("update NS_Sequences set CurrentValue = {0} where Name = {1}", next + Count - 1, Name);
					Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
					ExecuteNonQuery(SQL);

					// Prunes working rows below the value read at the start, which keeps
					// NS_SequencesTemp from growing without limit.
					SQL = FormatSQL("delete from NS_SequencesTemp where Name = {0} and CurrentValue < {1}", Name, currVal);
					Trace.WriteLineIf(m_switchSQLTrace.Enabled, SQL);
					ExecuteNonQuery(SQL);
                    return next;
                }
				catch(Exception ex)
				{
					// Exceptions whose Source is "ReQueue" are passed up to the caller; every
					// other exception is logged and the method returns 0.
					if (ex.Source == "ReQueue") { throw ex; }
					Trace.WriteLine(ex);
				}
			}
            return 0;
		}
		#endregion

        /// <summary>
        /// Every helper locks on whatever object this holds when it enters, so swapping it changes
        /// which callers exclude each other.
        /// </summary>
        public object LockObject
        {
            set
            {
                m_objLock = value;
            }
            get { return m_objLock; }
        }

        /// <summary>
        /// Static, so it needs no instance: it builds a throwaway connection, opens it and counts
        /// rows in NS_WMIClasses. Returns 0 on success, 2 when the connection opens but the query
        /// fails or is not numeric, and 3 when building the connection throws. An unrecognized Type
        /// leaves dbTest null, so the Open call throws inside the first inner try and the result is
        /// 1.
        /// </summary>
        public static int TestConneciton(String Type, String Param1, String Param2, String Param3, String Param4, out String Error)
        {
            int result = 3;
            Error = "";
            IDbConnection dbTest = null;

            try
            {
                #region Create Connection
                switch (Type.ToUpper())
                {
                    case "MYSQL":
                        {
                            // Uses a different key layout from CreateMySQLDatabase, with no
                            // timeout or pooling settings.
                            String strConn = String.Format("Data Source={0};Database={1};User Id={2};Password={3}",
                                Param1, Param2, Param3, Param4);
                            dbTest = new CoreLab.MySql.MySqlConnection(strConn);
                        }
                        break;
                    case "ORACLE":
                        {
                            String strConn = String.Format("(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT = 1521)))(CONNECT_DATA=(SERVICE_NAME={1})))", Param1, Param2);
                            String strFullConn = String.Format("User ID={0};Password={1};Data Source={2}", Param3, Param4, strConn);
                            dbTest = new System.Data.OracleClient.OracleConnection(strFullConn);
                        }
                        break;
                    case "SQLSERVER":
                        {
                            // Build database connection string
                            string strConn = String.Format("Data Source={0};Database={1};User Id={2};Password={3}", Param1, Param2, Param3, Param4);
                            // As in CreateSQLServerDatabase, only both empty selects integrated
                            // security.
                            if (Param3 == "" && Param4 == "")
                                strConn = String.Format("Data Source={0};Database={1};Integrated Security=SSPI;", Param1, Param2);

                            // Create database connection
                            dbTest = new System.Data.SqlClient.SqlConnection(strConn);
                        }
                        break;
                }
                #endregion


                #region Test Connection
                try
                {
                    dbTest.Open();
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(m_switchLogging.TraceInfo, "Database test failed to connect: " + ex.Message);
                    Error = ex.Message;
                    // Returning here still runs the outer finally, so the connection is closed.
                    return 1;
                }

                try
                {
                    IDbCommand cmdTemp = dbTest.CreateCommand();
                    cmdTemp.CommandText = "select count(ID) from NS_WMIClasses";
                    // A null scalar fails at ToString and a non-numeric value fails in Parse;
                    // either way the result is 2.
                    Int64.Parse(cmdTemp.ExecuteScalar().ToString());
                    result = 0; // Connection succeed
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(m_switchLogging.TraceError, ex);
                    Error = ex.Message;
                    result = 2; // Connection DB problem
                }
                #endregion
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, ex);
                Error = ex.Message;
                result = 3; // Connection failed. Bad parameters
            }
            finally
            {
                if (dbTest != null)
                {
                    try
                    {
                        // Close errors are ignored so the result code already chosen survives.
                        dbTest.Close();
                    }
                    catch (Exception)
                    { }
                };
            }

            return result;
        }

        public bool DoesTableExist(string tableName)
        {
            DataSet dtDb = new DataSet();

            // For the "FILE" type, a table is a .dat file in the directory given as the first
            // CreateDatabase argument.
            if (m_dbType.ToUpper() == "FILE")
            {
                return File.Exists(m_dbParams[0].Trim() + "\\" + tableName + ".dat");
            }
            string strSql = "";

            switch (m_dbType.ToUpper())
            {
                case "MYSQL":
                    // LIKE patterns make "_" and "%" in tableName act as wildcards on MySQL and
                    // SQL Server; Oracle upper-cases the name and compares it exactly.
                    strSql = FormatSQL("SHOW TABLES LIKE {0}", tableName);
                    break;
                case "SQLSERVER":
                    strSql = FormatSQL("SELECT Name FROM sysobjects WHERE name like {0}", tableName);
                    break;
                case "ORACLE":
                    strSql = FormatSQL("SELECT table_name FROM user_tables where table_name = {0}", tableName.ToUpper());
                    break;
                default:
                    Trace.WriteLineIf(m_switchLogging.TraceError, "Unknown Database Type");
                    return false;
            }

            FillDataset(strSql, dtDb, "Tables");
            // Relies on FillDataset always adding the "Tables" table, so a failed query reads as
            // the table not existing.
            return dtDb.Tables["Tables"].Rows.Count > 0;
        }

        public bool DoesColumnExist(string Table, string Column)
        {
            bool result = false;
            try
            {
                DataSet dtDb = new DataSet();
                string strSql = "";

                // The MySQL table name is concatenated as is; only the column pattern is quoted by
                // FormatSQL.
                if (m_dbConnection is CoreLab.MySql.MySqlConnection)//MySQL
                    strSql = "SHOW COLUMNS FROM " + Table + FormatSQL(" LIKE {0}", Column);
                else if (m_dbConnection is System.Data.SqlClient.SqlConnection)//SQL
                    strSql = FormatSQL("SELECT * FROM SysObjects O INNER JOIN SysColumns C ON O.ID=C.ID WHERE ObjectProperty(O.ID,'IsUserTable')=1 AND O.Name={0} AND C.Name={1}", Table, Column);
                else if (m_dbConnection is System.Data.OracleClient.OracleConnection)//Oracle
                    strSql = FormatSQL("select * from user_updatable_columns where table_name={0} and Column_Name={1}", Table.ToUpper(), Column.ToUpper());

                // A connection of none of the three types leaves strSql empty, and FillDataset
                // logs the failure, so the result stays false.
                FillDataset(strSql, dtDb, "Test");
                result = dtDb.Tables["Test"].Rows.Count > 0;
            }
            catch
            {

            }
            return result;
        }

        public Boolean DoesProcedureExist(String ProcedureName, String DatabaseName)
        {
            Boolean result = false;
            DataSet dtDb = new DataSet();
            String strSql="";

            // DatabaseName is the schema on MySQL and the catalog on SQL Server; Oracle ignores it
            // and searches USER_SOURCE.
            if (isMySQL)//MySQL
                strSql = FormatSQL("SELECT count(SPECIFIC_NAME) FROM INFORMATION_SCHEMA.ROUTINES WHERE SPECIFIC_NAME = {0} AND ROUTINE_SCHEMA = {1} AND ROUTINE_TYPE = 'PROCEDURE'", ProcedureName, DatabaseName);
            else if (isSQLServer)//SQL
                strSql = FormatSQL("SELECT count(SPECIFIC_NAME) FROM INFORMATION_SCHEMA.ROUTINES WHERE SPECIFIC_NAME = {0} AND ROUTINE_CATALOG = {1} AND ROUTINE_TYPE = 'PROCEDURE'", ProcedureName, DatabaseName);
            else if (isOracle)//Oracle
                strSql = FormatSQL("SELECT count(NAME) FROM USER_SOURCE WHERE NAME = {0} AND TYPE = {1}", ProcedureName, "PROCEDURE");
            
            Object value = GetValue(strSql);
            // GetValue returns null after a failed query, which is reported as not existing.
            if (value == null) { result = false; }
            else { result = Utils.GetInt(value) >0; }
            return result;
        }

        public Boolean DoesTriggerExist(String Trigger)
        {
            Boolean result = false;
            // SQL Server syntax is used on every platform; elsewhere the query fails, GetValue
            // returns null and the answer is false. Quotes are doubled and a null name becomes
            // empty.
            String strSql = String.Format("SELECT COUNT(name) FROM sys.triggers WHERE object_id = OBJECT_ID(N'[dbo].[{0}]')", (Trigger ?? "").Replace("'", "''"));

            Object value = GetValue(strSql);
            if (value == null) { result = false; }
            else { result = Utils.GetInt(value) > 0; }
            return result;
        }

        public Boolean DoesIndexExist(string tableName, string indexName)
        {
            string strSql = string.Empty;

            // SQL Server matches the index name exactly within the table; MySQL uses LIKE on
            // Key_Name, with the table name concatenated as is.
            if (isSQLServer)
                strSql = FormatSQL(@"SELECT name FROM sys.indexes WHERE name={0} and object_id = object_id({1})", indexName, tableName);
            else if (isMySQL)
                strSql = "SHOW INDEX FROM " + tableName + FormatSQL(@" WHERE Key_Name LIKE {0}", indexName);
            else
                throw new InvalidOperationException("Unsupported Database Platform");

            DataSet ds = new DataSet();
            FillDataset(strSql, ds, "Indexes");
            return ds.Tables["Indexes"].Rows.Count > 0;
        }

        /// <summary>
        /// Builds one CREATE TABLE from the column list, then on Oracle adds a sequence and trigger
        /// per auto-increment column, then creates each index. Each statement goes through
        /// ExecuteNonQuery, which rethrows, so a failure stops the remaining steps and propagates
        /// to the caller.
        /// </summary>
        protected Boolean CreateTable(String tableName, ArrayList columns, ArrayList indexes, ArrayList foreignKeys)
        {
            Boolean result = false;
            // Spaces and single quotes are removed from the name before it is used in any
            // statement.
            tableName = tableName.Replace(" ", "").Replace("'", "");

            #region SQL
            StringBuilder create = new StringBuilder("CREATE TABLE " + tableName + " ( ");
            StringBuilder cols = new StringBuilder();

            #region Columns
            foreach (columnDetails c in columns)
            {
                if (cols.Length > 0)
                    cols.Append(", ");

                cols.Append(c.Name + " ");
          
                // Type names are mapped per provider: BIGINT becomes NUMBER and DATETIME becomes
                // TIMESTAMP on Oracle, and DOUBLE becomes DOUBLE PRECISION on Oracle and SQL
                // Server; other types pass through as written.
                if ((m_dbConnection is System.Data.OracleClient.OracleConnection) && c.Type.ToUpper().Equals("BIGINT"))
                    cols.Append(@"NUMBER");
                else if ((m_dbConnection is System.Data.OracleClient.OracleConnection) && c.Type.ToUpper().Equals("DATETIME"))
                    cols.Append(@"TIMESTAMP");
                  else if (((m_dbConnection is System.Data.OracleClient.OracleConnection) || (m_dbConnection is System.Data.SqlClient.SqlConnection)) 
                    && c.Type.ToUpper().Equals("DOUBLE"))
                    cols.Append(@"DOUBLE PRECISION");
                else if (((m_dbConnection is System.Data.OracleClient.OracleConnection) || (m_dbConnection is System.Data.SqlClient.SqlConnection)) 
                    && c.Type.ToUpper().Equals("ENUM"))
                {//Create as a VARCHAR - the longest will be the size
                    // The width is the longest allowed value: {"Y", "No", "Maybe"} gives
                    // VARCHAR(5). EnumTypes must be set for ENUM columns here.
                    int longest = 0;
                    for (int i = 0; i < c.EnumTypes.Length; i++)
                        if (c.EnumTypes[i].Length > longest)
                            longest = c.EnumTypes[i].Length;

                    cols.Append(@"VARCHAR(");
                    cols.Append(longest);
                    cols.Append(@")");
                }
                else
                    cols.Append(c.Type);

                // A size is appended after the type, with precision when it is not -1: DECIMAL
                // with size 10 and precision 2 gives DECIMAL(10, 2).
                if (c.Size != 0)
                {
                    cols.Append(@"(");
                    cols.Append(c.Size);

                    if (c.Precision != -1)
                    {
                        cols.Append(@", ");
                        cols.Append(c.Precision);
                    }
                    cols.Append(@")");
                }
                else if (c.EnumTypes != null && c.EnumTypes.Length > 0 && !(m_dbConnection is System.Data.OracleClient.OracleConnection) && !(m_dbConnection is System.Data.SqlClient.SqlConnection))
                {//Enum with no given size
                    cols.Append(@"(");
                    for (int i = 0; i < c.EnumTypes.Length; i++)
                    {
                        if (i > 0) cols.Append(",");
                        cols.Append("'" + c.EnumTypes[i] + "'");
                    }
                    cols.Append(@")");
                }

                // UNSIGNED is written only for MySQL; other providers ignore the flag.
                if (c.Unsigned && m_dbConnection is CoreLab.MySql.MySqlConnection )
                    cols.Append(@" UNSIGNED");

                if (c.NotNull)
                    cols.Append(@" NOT NULL");
                else
                    cols.Append(@" NULL");

                // Oracle gets no keyword here; the sequence and trigger created after the table
                // fill the column instead.
                if (c.AutoIncrement)
                {
                    if (m_dbConnection is CoreLab.MySql.MySqlConnection)
                        cols.Append(@" AUTO_INCREMENT");
                    else if (m_dbConnection is System.Data.SqlClient.SqlConnection)
                        cols.Append(@" IDENTITY");
                }

                // The default is appended as raw SQL, so a string default must carry its own
                // quotes.
                if (c.Default != null && c.Default.Length > 0)
                    cols.Append(String.Format(@" DEFAULT {0}", c.Default));
            }
            #endregion

            #region Primary key
            StringBuilder pkey = new StringBuilder();
            {
                StringBuilder pcols = new StringBuilder();
                foreach (columnDetails c in columns)
                    if (c.PrimaryKey)
                    {
                        if (pcols.Length > 0) pcols.Append(",");
                        pcols.Append(c.Name);
                    }

                if (pcols.Length > 0)
                {   //Can only be 30 characters long.
                    string tableNameTemp;

                    // Truncating the table name to 27 characters keeps "pk_" plus the name at 30:
                    // a 35-character table name yields pk_ followed by its first 27 characters.
                    if (tableName.Length > 30 - 3)
                        tableNameTemp = tableName.Substring(0, 27);
                    else
                        tableNameTemp = tableName;

                    pkey.Append(@", CONSTRAINT pk_");
                    pkey.Append(tableNameTemp);

                    pkey.Append(@" PRIMARY KEY(");
                    pkey.Append(pcols);
                    pkey.Append(")");
                }
            }
            #endregion

            #region Enum constraints
            StringBuilder enums = new StringBuilder();

            // Oracle and SQL Server have no ENUM type, so each ENUM column gets a CHECK constraint
            // in its place.
            if (m_dbConnection is System.Data.OracleClient.OracleConnection || m_dbConnection is System.Data.SqlClient.SqlConnection)
            {
                foreach (columnDetails c in columns)
                {
                    if (c.Type.ToUpper().Equals("ENUM"))
                    {//Needs a constraint in the form of : CHECK (colm IN ('enum1', 'enum2', 'enum3'))
                        string cname = "ck_" + tableName + "_" + c.Name;
                        // The constraint name is cut to 30 characters, so two long columns on one
                        // table can collide once truncated.
                        if (cname.Length > 30) cname = cname.Substring(0, 30);

                        enums.Append(@", CONSTRAINT ");
                        enums.Append(cname);
                        enums.Append(" CHECK (" + c.Name + " IN (");

                        for (int i = 0; i < c.EnumTypes.Length; i++)
                            enums.Append(FormatSQL("{0}, ", c.EnumTypes[i]));

                        // Removes the trailing ", " left by the loop.
                        enums.Remove(enums.Length - 2, 2);
                        enums.Append("))");
                    }
                }
            }
            #endregion

            #region Foreign keys
            StringBuilder keys = new StringBuilder();
            if (foreignKeys != null)
            {
                foreach (foreignKeyDetails f in foreignKeys)
                {
                    keys.Append(@", ");
                    keys.Append(@"CONSTRAINT " + f.Name + " FOREIGN KEY(" + f.Column + ")");

                    keys.Append(@" REFERENCES " + f.ExternalTable + "(" + f.ExternalColumn + ")");

                    if (f.OnDelete != fkOptions.DO_NOT_SET)
                    {
                        if (f.OnDelete == fkOptions.SetNull)
                        {//SQL server does not register a SET NULL option for deletes
                            if (!isSQLServer)
                                keys.Append(@" ON DELETE SET NULL");
                            else
                                keys.Append(@" ON DELETE NO ACTION");
                        }
                        else
                        {
                            // Appends the option's enum name, such as ON DELETE Cascade; SQL
                            // keywords ignore case, so any spelling among the aliases works.
                            keys.Append(@" ON DELETE " + f.OnDelete);
                        }
                    }

                    if (!(m_dbConnection is System.Data.OracleClient.OracleConnection))
                    {//Oracle does not support on update
                        if (f.OnUpdate != fkOptions.DO_NOT_SET)
                        {
                            if (f.OnUpdate == fkOptions.SetNull)
                            {
                                if (!isSQLServer)
                                    keys.Append(@" ON UPDATE SET NULL");
                                else
                                    keys.Append(@" ON UPDATE NO ACTION");
                            }
                            else
                            {
                                // Same enum-name rule as ON DELETE.
                                keys.Append(@" ON UPDATE " + f.OnUpdate);
                            }
                        }
                    }
                }
            }
            #endregion

            // Column definitions come first, then the primary key, CHECK constraints and foreign
            // keys, each already prefixed with its own comma.
            create.Append(cols.ToString() + pkey.ToString() + enums.ToString() + keys.ToString() + @")");

            if (m_dbConnection is CoreLab.MySql.MySqlConnection)
            {//MySQL - Default to innodb tables
                // MySQL tables are created as InnoDB with a latin1 default character set.
                create.Append(@" ENGINE=InnoDB");
                create.Append(@" DEFAULT CHARSET=latin1");
            }

            #endregion
            result = ExecuteNonQuery(create.ToString());

            #region Auto incrementing columns - for Oracle
            if (m_dbConnection is System.Data.OracleClient.OracleConnection)
            {//Oracle does not have support for auto incremental columns. We have to create a secquence and a trigger
                foreach (columnDetails c in columns)
                {
                    if (c.AutoIncrement)
                    {
                        // Cut to 26 characters so "seq_" or "trg_" plus the name stays within 30.
                        String seqname = tableName + "_" + c.Name;
                        if (seqname.Length > 26)
                            seqname = seqname.Substring(0, 26);

                          // Create Sequence
                        result = result && ExecuteNonQuery("CREATE SEQUENCE seq_" + seqname + " NOCACHE");

                        // Create Trigger to use it  
                        result = result && ExecuteNonQuery("CREATE TRIGGER trg_" + seqname + " BEFORE INSERT ON " + tableName + 
                            " FOR EACH ROW BEGIN if :new." + c.Name + " is null then select seq_"+seqname+".nextval into :new."+c.Name+" from dual; end if; END;");   

                    }
                }
            }
            #endregion

            #region Indexes
            if (indexes != null)
            {
                foreach (indexDetails d in indexes)
                {
                    StringBuilder index = new StringBuilder(@"CREATE ");

                    if (d.Unique)
                        index.Append(@"UNIQUE ");

                    index.Append(@"INDEX ");
                    index.Append(d.Name);
                    index.Append(@" ON ");
                    index.Append(tableName);
                    index.Append(@"(");

                    // Columns are joined with trailing commas, and the last comma is removed
                    // below; an index needs at least one column, or that Remove deletes the
                    // opening parenthesis.
                    for (int col = 0; col < d.Columns.Length; col++)
                        index.Append(d.Columns[col] + @",");

                    index.Remove(index.Length - 1, 1);
                    index.Append(@")");

                    result = result && ExecuteNonQuery(index.ToString());
                }
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Creates the FS_ tables of iQFileScan's scans, templates and results that are missing.
        /// Both service plug-ins call it: iQNetScan's stored procedures clear these tables with the
        /// scans, machines and sites they belong to, and iQFileScan fills them.
        /// </summary>
        public void CreateFileScanTables()
        {
            // Each table is created only if DoesTableExist finds it missing. ID columns marked
            // PrimaryKey and AutoIncrement become AUTO_INCREMENT on MySQL, IDENTITY on SQL Server,
            // or a sequence and trigger on Oracle.
            CreateFileScanTable("FS_Templates", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("SiteID", "BIGINT"),
                new columnDetails("Name", "VARCHAR", 100),
                new columnDetails("DeleteDays", "INT"),
                new columnDetails("BadFilename", "VARCHAR", 1),
                new columnDetails("CreationLow", "DATETIME"),
                new columnDetails("CreationHigh", "DATETIME"),
                new columnDetails("ModifiedLow", "DATETIME"),
                new columnDetails("ModifiedHigh", "DATETIME"),
                new columnDetails("SizeLow", "BIGINT"),
                new columnDetails("SizeHigh", "BIGINT"),
                new columnDetails("TextInside", "VARCHAR", 255),
                new columnDetails("BadTextInside", "VARCHAR", 1),
                new columnDetails("AlertSettings", "INT"),
                new columnDetails("AlertFiles", "BIGINT"));
            CreateFileScanTable("FS_TemplateHeaders", new columnDetails("TemplateID", "BIGINT") { NotNull = true },
                new columnDetails("Header", "VARCHAR", 10) { NotNull = true });
            CreateFileScanTable("FS_TemplateFilenames", new columnDetails("TemplateID", "BIGINT") { NotNull = true },
                new columnDetails("Filename", "VARCHAR", 255) { NotNull = true });
            CreateFileScanTable("FS_TemplateLocations", new columnDetails("TemplateID", "BIGINT") { NotNull = true },
                new columnDetails("Location", "VARCHAR", 1024) { NotNull = true },
                new columnDetails("IsRecursive", "VARCHAR", 1));
            CreateFileScanTable("FS_Scans", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("SiteID", "BIGINT") { NotNull = true },
                new columnDetails("ScannerID", "VARCHAR", 32),
                new columnDetails("TemplateID", "BIGINT"),
                new columnDetails("RecurrenceTypeID", "BIGINT"),
                new columnDetails("ScheduledTime", "DATETIME"),
                new columnDetails("StartTime", "DATETIME"),
                new columnDetails("EndTime", "DATETIME"),
                new columnDetails("Outcome", "VARCHAR", 255),
                new columnDetails("DeleteResults", "VARCHAR", 1),
                new columnDetails("DeleteDays", "INT"));
            CreateFileScanTable("FS_ScanMembers", new columnDetails("ScanID", "BIGINT") { NotNull = true },
                new columnDetails("Target", "VARCHAR", 250) { NotNull = true },
                new columnDetails("TargetTypeID", "BIGINT") { NotNull = true });
            CreateFileScanTable("FS_ResultPaths", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("Path", "VARCHAR", 1024) { NotNull = true },
                new columnDetails("BadWord", "VARCHAR", 1));
            CreateFileScanTable("FS_ResultFileNames", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("FileName", "VARCHAR", 255) { NotNull = true },
                new columnDetails("BadWord", "VARCHAR", 1));
            CreateFileScanTable("FS_ResultTextInside", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("TextInside", "VARCHAR", 255) { NotNull = true });
            CreateFileScanTable("FS_Results", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
                new columnDetails("ScanID", "BIGINT") { NotNull = true },
                new columnDetails("MachineID", "INT") { NotNull = true },
                new columnDetails("PathID", "BIGINT") { NotNull = true },
                new columnDetails("FileNameID", "BIGINT"),
                new columnDetails("CreationDate", "DATETIME"),
                new columnDetails("ModifiedDate", "DATETIME"),
                new columnDetails("FileSize", "BIGINT"),
                new columnDetails("TextInsideID", "BIGINT"),
                new columnDetails("Error", "VARCHAR", 1) { NotNull = true },
                new columnDetails("DeletedDate", "DATETIME"));
            CreateFileScanTable("FS_FileAudit", new columnDetails("MachineID", "INT") { NotNull = true },
                new columnDetails("PathID", "BIGINT") { NotNull = true },
                new columnDetails("FileNameID", "BIGINT") { NotNull = true },
                new columnDetails("Operation", "VARCHAR", 255),
                new columnDetails("OperationDate", "DATETIME"),
                new columnDetails("OperationUser", "VARCHAR", 255));
        }

        /// <summary>
        /// Errors are logged as warnings and never propagate, so each table in CreateFileScanTables
        /// is attempted even if an earlier one failed.
        /// </summary>
        private void CreateFileScanTable(string Table, params columnDetails[] Columns)
        {
            try
            {
                if (!DoesTableExist(Table))
                {
                    Trace.WriteLineIf(m_switchLogging.TraceInfo, "Creating (" + Table + ")");
                    CreateTable(Table, new ArrayList(Columns), null, null);
                }
            }
            catch (Exception e)
            {
                // the other plug-in made it meanwhile
                Trace.WriteLineIf(m_switchLogging.TraceWarning, Table + ": " + e.Message);
            }
        }

        public void CreateTrigger(String TriggerName, String ParentTable, String ParentColumn, String LocalTable, String LocalColumn, triggerOptions Triger)
        {
            // The platform check is the only guard; on MySQL and Oracle this returns without doing
            // anything.
            if (!isSQLServer)
            {
                // Not supported on other platforms, yet.
                return;
            }

            StringBuilder strTrigger = new StringBuilder();
            // An existing trigger of that name (type 'TR') is left untouched.
            object objExist = ExecuteScalar(FormatSQL("SELECT count(name) FROM sysobjects WHERE name = {0} AND type = 'TR'", TriggerName));

            if (objExist != null)
            {
                if (objExist.ToString() != "0")
                {
                    return;
                }
            }

            strTrigger.Append("CREATE TRIGGER " + TriggerName);
            strTrigger.Append(" ON " + ParentTable);

            switch (Triger)
            {
                // Builds a cascading delete: when rows leave ParentTable, rows in LocalTable whose
                // LocalColumn matches a deleted ParentColumn value are deleted too. For example,
                // deleting parent ID 7 deletes local rows whose column holds 7.
                case triggerOptions.Delete:
                    strTrigger.Append(" FOR DELETE AS DELETE");
                    strTrigger.Append(" FROM " + LocalTable);
                    strTrigger.Append(" WHERE " + LocalTable + "." + LocalColumn + " IN");
                    strTrigger.Append(" (SELECT " + ParentColumn + " FROM DELETED)");
                    break;

                case triggerOptions.Update:
                    strTrigger.Append(" FOR UPDATE");
                    break;
            }

            try
            {
                ExecuteNonQuery(strTrigger.ToString());
            }
            catch (Exception ex)
            {
                // Creation failures are logged rather than thrown.
                Trace.WriteLine("Unable to create trigger, " + ex.Message);
            }
        }

        protected bool SuppressErrors
        {
            get
            {
                // True while the current level differs from the saved one, which is the state
                // after setting true.
                return (m_normalLoggingLevel != m_switchLogging.Level);
            }
            set
            {
                // Setting true twice in a row saves Off as the normal level, so calls must be
                // paired rather than nested. The switch is static, so this affects every instance.
                if (value)
                {
                    m_normalLoggingLevel = m_switchLogging.Level;
                    m_switchLogging.Level = System.Diagnostics.TraceLevel.Off;
                }
                else
                {
                    m_switchLogging.Level = m_normalLoggingLevel;
                }
            }
        }

        internal bool IsTableInnoDB(String table)
        {
            if (!isMySQL)
                return false;

            DataSet ds = new DataSet();
            // SHOW TABLE STATUS lists every table in the current database; FormatSQL has no
            // placeholder here, so the table argument is ignored and the rows are filtered below.
            FillDataset(FormatSQL("SHOW TABLE STATUS", table), ds, "Tables");

            if (!ds.Tables.Contains("Tables") || ds.Tables["Tables"].Rows.Count == 0)
                return false;

            foreach (DataRow dr in ds.Tables["Tables"].Rows)
                if (dr["Name"].ToString().Equals(table))
                    return dr["Engine"].ToString() == "InnoDB";

            return false;
        }
        /* This Method returns The Innodb Tables*/
        internal ArrayList GetInnoDBTables()
        {
            ArrayList tables = new ArrayList();

            if (!isMySQL)
                return tables;

            DataSet ds = new DataSet();
            FillDataset("SHOW TABLE STATUS", ds, "Tables");

            if (!ds.Tables.Contains("Tables") || ds.Tables["Tables"].Rows.Count == 0)
                return tables;

            foreach (DataRow dr in ds.Tables["Tables"].Rows)
                if (dr["Engine"].ToString().Equals("InnoDB"))
                    tables.Add(dr["Name"].ToString().ToUpper());

            return tables;
        }

        public bool IsIdentity(string Schema, string Table, string Column)
        {
            try
            {
                string strExist = "";
                // MySQL filters by schema; SQL Server ignores Schema and matches table and column
                // only.
                if (isMySQL)
                {
                    strExist = FormatSQL("SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.`COLUMNS` WHERE TABLE_SCHEMA = {0} AND TABLE_NAME = {1} AND COLUMN_NAME = {2} AND EXTRA = 'AUTO_INCREMENT';", Schema, Table, Column);
                }
                else if (isSQLServer)
                {
                    strExist = FormatSQL("SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMNPROPERTY(object_id(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 1 AND TABLE_NAME = {0} AND COLUMN_NAME = {1}", Table, Column);
                }
                // Oracle leaves strExist empty, ExecuteScalar throws, and the catch below reports
                // false.
                object objExist = ExecuteScalar(strExist);
                if (objExist == null)
                {
                    return false;
                }
                else
                {
                    if (objExist != null)
                    {
                        // A count above zero means the column is auto-increment or an identity
                        // column.
                        if (Int32.Parse(objExist.ToString()) > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Unable to verify IsIdentity property for {0} ({1}), {2}", Column, Table, ex.Message));
            }
            return false;

        }

        public Boolean isOracle
        {
            // The provider properties test the connection's runtime type, so all three are false
            // before CreateDatabase or for the "FILE" type.
            get { return m_dbConnection is System.Data.OracleClient.OracleConnection; }
        }

        public Boolean isMySQL
        {
            get { return m_dbConnection is CoreLab.MySql.MySqlConnection; }
        }

        public Boolean isSQLServer
        {
            get { return m_dbConnection is System.Data.SqlClient.SqlConnection; }
        }

	#region Helper Classes

    /// <summary>
    /// Provider-neutral parameter holder. AddParameters and ExecuteStoredProcedure copy its fields
    /// into a real provider parameter, adding the "@" prefix except on MySQL. Defaults are String,
    /// Input, nullable, empty names, Current version and a null value.
    /// </summary>
    public class Parameter : IDbDataParameter
	{
		public Parameter()
		{
		}

        public Parameter(String parameterName, DbType dataType)
		{
			_parameterName = parameterName;
			_dbType = dataType;
		}

        /// <summary>
        /// DbType is left at its String default here.
        /// </summary>
        public Parameter(String name, object value)
		{
			_parameterName = name;
			_value = value;
		}

		/// <summary>
		/// SqlParameter constructor
		/// </summary>
		/// <param name="name">Name of param</param>
		/// <param name="dataType">DbType enum value</param>
		public Parameter(string name, DbType dataType, int size)
		{
			_parameterName = name;
			_dbType = dataType;
			_size = size;
		}

		/// <summary>
		/// SqlParameter constructor
		/// </summary>
		/// <param name="name">Name of the param</param>
		/// <param name="dataType">DbType enum value</param>
		/// <param name="size">size of param</param>
		/// <param name="srcColumn">Name of column that's being used as param => used in Update method.</param>
		public Parameter(string name, DbType dataType, int size, string srcColumn)
		{
			_parameterName = name;
			_dbType = dataType;
			_size = size;
			_sourceColumn = srcColumn;
		}

		/// <summary>
		/// SqlParameterConstructor
		/// </summary>
		/// <param name="name">Name of the param</param>
		/// <param name="dataType">DbType enum value</param>
		/// <param name="size">Size of the param</param>
		/// <param name="direction">Input | Output</param>
		public Parameter(string name, DbType dataType, int size, ParameterDirection direction)
		{
			_parameterName = name;
			_dbType = dataType;
			_size = size;
			_direction = direction;
		}

		/// <summary>
		/// SqlParameterconstructor
		/// </summary>
		/// <param name="name">Name of the param</param>
		/// <param name="dataType">DbType enum value</param>
		/// <param name="size">Size of the param</param>
		/// <param name="direction">Input | Output</param>
		/// <param name="value">Value of the param</param>
		public Parameter(string name, DbType dataType, int size, ParameterDirection direction, object value)
		{
			_parameterName = name;
			_dbType = dataType;
			_size = size;
			_direction = direction;
			_value = value;
		}

		/// <summary>
		/// SqlParameter constructor
		/// </summary>
		/// <param name="name">Name of the param</param>
		/// <param name="dataType">DbType enum value</param>
		/// <param name="size">Size of the param</param>
		/// <param name="direction">Input | Output</param>
		/// <param name="isNullable">Whether the param is nullable.</param>
		/// <param name="precision">The precision of the param.</param>
		/// <param name="scale">Scale of the param.</param>
		/// <param name="srcColumn">Name of the column used as the sql command.</param>
		/// <param name="srcVersion">Rowversion of the datacolumn.</param>
		/// <param name="value">Value of the param.</param>
		public Parameter(string name, DbType dataType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
		{

			_parameterName	= name;
			_dbType			= dataType;
			_size			= size;
			_direction		= direction;
			_isNullable		= isNullable;
			_precision		= precision;
			_scale			= scale;
			_sourceColumn	= srcColumn;
			_sourceVersion	= srcVersion;
			_value			= value;
		}

		#region IDbDataParameter Members

		public byte Precision
		{
			get
			{
				return _precision;
			}
			set
			{
				_precision = value;
			}
		}

		public byte Scale
		{
			get
			{
				return _scale;
			}
			set
			{
				_scale = value;
			}
		}

		#endregion

		#region IDataParameter Members

		public DbType DbType
		{
			get { return _dbType;}
			set { _dbType = value;}
		}

		public ParameterDirection Direction
		{get { return _direction; }
			set { _direction = value; }
		}

		public bool IsNullable
		{
			get { return _isNullable; }
			set { _isNullable = value; }
		}

		public string ParameterName
		{
			get { return _parameterName; }
			set { _parameterName = value; }
		}

		public string SourceColumn
		{
			get
			{
				return _sourceColumn;
			}
			set
			{
				_sourceColumn = value;
			}
		}

		public DataRowVersion SourceVersion
		{
			get
			{
				return _sourceVersion;
			}
			set
			{
				_sourceVersion = value;
			}
		}

		public object Value
		{
			get
			{
						return _value;
			}
			set
			{
						_value = value;
			}
		}

		/// <summary>
		/// These initializers supply the defaults for constructors that do not set every field.
		/// </summary>
		private DbType _dbType = DbType.String;
		private ParameterDirection _direction = ParameterDirection.Input;
		private bool _isNullable = true;
		private string _parameterName = String.Empty;
		private string _sourceColumn = String.Empty;
		private DataRowVersion _sourceVersion = DataRowVersion.Current;
		private object _value = null;

		#endregion

		#region IDataParameter Members

		/// <summary>
		/// Size is kept, but neither AddParameters nor ExecuteStoredProcedure copies it to the
		/// provider parameter.
		/// </summary>
		int _size = 0;
		byte _precision = 0;
		byte _scale = 0;


		public int Size
		{
			get
			{
				return _size;
			}
			set
			{
				_size = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// CreateTable writes one CREATE [UNIQUE] INDEX per entry, with the columns in the given order.
	/// </summary>
	protected struct indexDetails
	{ //Used for PRIMARY, CANDIDATE and FOREIGN KEYS
		public String Name;
		public bool Unique;
		public string[] Columns;

		public indexDetails(string name, bool unique, params string[] columns)
		{
			Name = name;
			Unique = unique;
			Columns = columns;
		}
	}

    /// <summary>
    /// Describes one column for CreateTable. Size 0 means no "(n)" suffix, Precision -1 means no
    /// scale part, and EnumTypes lists the allowed values for an ENUM column.
    /// </summary>
    protected class columnDetails
    {
        public String Name;
        public String Type;
        public int Size = 0;
        public bool Unsigned = false;
        public bool NotNull = false;
        public bool AutoIncrement = false;
        public bool PrimaryKey = false;
        public String Default = null;
        public String[] EnumTypes = null;
        public int Precision = -1;

        public columnDetails(String name, String type)
        {
            Name = name;
            Type = type;
        }
        public columnDetails(String name, String type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }
    }
    /// <summary>
    /// Describes one FOREIGN KEY constraint for CreateTable; DO_NOT_SET options emit no ON clause.
    /// </summary>
    protected struct foreignKeyDetails
    {
        public String Name;
        public String Column;
        public String ExternalTable;
        public String ExternalColumn;
        public fkOptions OnDelete;
        public fkOptions OnUpdate;

        public foreignKeyDetails(string name, string column, string externalTable, string externalColumn)
        {
            Name = name;
            Column = column;
            ExternalTable = externalTable;
            ExternalColumn = externalColumn;
            // The four-argument form leaves both actions unset, so CreateTable writes no ON DELETE
            // or ON UPDATE clause.
            OnDelete = fkOptions.DO_NOT_SET;
            OnUpdate = fkOptions.DO_NOT_SET;
        }

        public foreignKeyDetails(string name, string column, string externalTable, string externalColumn, fkOptions onDelete, fkOptions onUpdate)
        {
            Name = name;
            Column = column;
            ExternalTable = externalTable;
            ExternalColumn = externalColumn;
            OnDelete = onDelete;
            OnUpdate = onUpdate;
        }
    }

    /// <summary>
    /// Only three distinct values exist; every other name aliases one of them, so CreateTable
    /// treats them exactly like DO_NOT_SET, Cascade or SetNull.
    /// </summary>
    protected enum fkOptions
    {
        DO_NOT_SET,
        Cascade,
        SetNull,
        // The names the schema code also uses: no action is the database's default.
        Default = DO_NOT_SET,
        DoNothing = DO_NOT_SET,
        None = DO_NOT_SET,
        NONE = DO_NOT_SET,
        NoAction = DO_NOT_SET,
        noaction = DO_NOT_SET,
        cascade = Cascade,
        /// <summary>
        /// Equal to SetNull, so it becomes SET NULL, or NO ACTION on SQL Server.
        /// </summary>
        ON_DELETE_SETNULL = SetNull
    }

    public enum TargetType
    {
        Default = 1,
        Domain = 2,
        DomainPC = 3,
        Workgroup = 4,
        WorkgroupPC = 5,
        IPAddress = 6,
        IPRange = 7,
        IPMask = 8,
        Group = 9
    }

    /// <summary>
    /// CreateTrigger writes a full body only for Delete; Update emits FOR UPDATE alone, and Ignore
    /// adds no FOR clause.
    /// </summary>
    public enum triggerOptions
    {
        Update = 0,  
        Delete = 1,  
        Ignore = 2
    }

    public enum Recurrence
    {
        None = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4
    }

    #endregion
    }
}
