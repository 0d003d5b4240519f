/*
 * Gives the form thread-safe callbacks for progress and completion, plus a check for whether a
 * database has any tables. Finished and UpdateStatus re-invoke themselves on the UI thread when
 * called from another thread, so upgrade work can report progress and close the form.
 * IsDatabaseEmpty counts INFORMATION_SCHEMA tables for one database and calls frmMain.Disconnect
 * whether or not the query succeeds.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CoreLab.MySql;

namespace solvoDor.DatabaseUpgrade
{
    /// <summary>
    /// Signature matches Finished so it can be marshalled through Invoke.
    /// </summary>
    public delegate void DelegateThreadFinished();
    /// <summary>
    /// Signature matches UpdateStatus so it can be marshalled through Invoke.
    /// </summary>
    public delegate void DelegateUpdateStatus(String statusString, int progressPercentage);

    public partial class frmMain : Form
    {
        #region Connection Helper Functions
        enum ConnectionType
        {
            MySql,
            SqlServer,
            Unknown
        }
        /// <summary>
        /// Static, so every frmMain instance shares this one connection and its type.
        /// </summary>
        static IDbConnection _connection = null;
        static ConnectionType _connectionType = ConnectionType.Unknown;
        #endregion

        #region Support Functions
        enum VersionComparison
        {
            Newer,
            Same,
            Older,
            Null,
            NotInstalled
        }

        void Finished()
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the else branch.
                Invoke(new DelegateThreadFinished(this.Finished));
            }
            else
            {
                if (_error != null)
                {
                    MessageBox.Show("Error during database upgrade\n" + _error.Message,
                        "Error during DB Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                Close();
            }
        }

        private void UpdateStatus(string statusText, int progressPercentage)
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateUpdateStatus(this.UpdateStatus), new object[] { statusText, progressPercentage });
            }
            else
            {
                // A null statusText moves only the bar, appending no line.
                if(statusText != null)
                    this.txtProgress.Text += statusText + "\n";
                this.txtProgress.ScrollToCaret();
                // WinForms throws ArgumentOutOfRangeException if this lies outside the bar's
                // Minimum to Maximum range.
                progressBar.Value = progressPercentage;
            }
        }

        private static bool IsDatabaseEmpty(IDbConnection conn, ConnectionType _connType, string schema)
        {
            try
            {
                //Create the command object
                IDbCommand cmd = conn.CreateCommand();
                IDbDataParameter schemaParam = cmd.CreateParameter();
                // A null schema is sent as an empty string.
                schemaParam.Value = (object)schema ?? string.Empty;
                if (_connType == ConnectionType.MySql)
                {
                    // On MySQL the database name is TABLE_SCHEMA.
                    cmd.CommandText = "SELECT COUNT(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schema";
                    schemaParam.ParameterName = "@schema";
                }
                else if (_connType == ConnectionType.SqlServer)
                {
                    // On SQL Server the database name is TABLE_CATALOG.
                    cmd.CommandText = "SELECT COUNT(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_CATALOG = @schema";
                    schemaParam.ParameterName = "@schema";
                }
                cmd.Parameters.Add(schemaParam);

                //Get the result
                Object scalarResult = cmd.ExecuteScalar();

                //If the count = 0 we have an empty database
                if (System.Convert.ToInt32(scalarResult) == 0)
                    return true;

                return false;
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                // Runs after both the return and the rethrow.
                frmMain.Disconnect();
            }
        }
        #endregion
    }
}
