/*
 * Upgrade utility for a SQL Server or MySQL database: Main checks the command line, writes two
 * embedded library files next to the executable if they are missing, connects, and compares the
 * database version with this assembly's version. If an upgrade is needed, it asks the user to
 * confirm and collects retention and weekday choices, then runs the form. frmMain_Load starts the
 * upgrade work on a separate thread, and the process exit code comes from the form's _error.
 * Connect, Disconnect and CurrentVersionCheck share the static _connection and _connectionType.
 * IsDatabaseEmptyOrUpgraded opens its own connection and may change the NS_Settings table before
 * any prompt appears.
 */
namespace solvoDor.DatabaseUpgrade
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using CoreLab.MySql;

	public partial class frmMain : Form
	{
		#region Fields (19) 

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label lblStatus;

		/// <summary>
		/// Connection settings come from the command line in Main; user name and password are empty
		/// strings when only three arguments are given, which selects Windows authentication for
		/// SQL Server.
		/// </summary>
		private String _dbType;
		private String _dbServer;
		private String _dbSchema;
		private String _dbUsername;
		private String _dbPassword;
		/// <summary>
		/// Assembly version as "major.mm.bb", e.g. 6.2.3 gives "6.02.03"; both version checks parse
		/// this string.
		/// </summary>
		private String _VersionNumber;
        /// <summary>
        /// Major.minor of the database, e.g. 6.01 from a stored "6.01.10", set by
        /// IsDatabaseEmptyOrUpgraded.
        /// </summary>
        private Double CurVersionMM;
        private Int32 CurBuild;
        /// <summary>
        /// -1 for "None", 0 for "Current", 1 to 13 for the month counts; any other choice leaves it
        /// at 0.
        /// </summary>
        private Int32 _MonthsToKeep;
        /// <summary>
        /// Weekday number with Sunday as 1 and Saturday as 7; 0 if the choice matches no case.
        /// </summary>
        private Int32 _DayWeek;
        private String _DayOfWeekString;

		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.RichTextBox txtProgress;
		/// <summary>
		/// Set in Main from IsDatabaseEmpty, after the version check has closed the shared
		/// connection and Connect has reopened it.
		/// </summary>
		private bool _DbIsEmpty;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Main returns 0 when this is still null after the form closes, otherwise -1.
		/// </summary>
		private System.Exception _error = null;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Constructor
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion Constructors 

		#region Methods (8) 

		/// <summary>
		/// Main
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{
			try
			{
				// Three arguments mean integrated security and five mean explicit credentials; any
				// other count shows the usage text and exits with -1.
				if(args.Length == 3 || args.Length == 5)
				{
					//ok
				}
				else
				{
					MessageBox.Show("Command line arguments required:\n1st Argument: Either 'SQLSERVER' or 'MYSQL'\n2nd Argument: Database Server\n3rd Argument: Database Name\n4th Argument: Database User (not required for Windows Authentication on SQL Server)\n5th Argument: Database Password  (not required for Windows Authentication on SQL Server)", "iQNetScan 6.2 Database Upgrade Utility", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return -1;
				}

				// Each library is written from an embedded resource only when no file of that name
				// sits beside the executable, so an existing file is never overwritten.
				string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CoreLab.MySql.dll");
				if (!File.Exists(path))
				{
					System.Resources.ResourceManager myRes = new System.Resources.ResourceManager("solvoDor.DatabaseUpgrade.CoreLabs", Assembly.GetExecutingAssembly());
					FileStream fileStr = File.OpenWrite(path);
					byte[] bFile = (byte[])myRes.GetObject("corelabs");
					fileStr.Write(bFile, 0, bFile.Length);				
					fileStr.Close();
				}

				path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "iQNetScan.DAL.dll");
				if (!File.Exists(path))
				{
					System.Resources.ResourceManager myRes = new System.Resources.ResourceManager("solvoDor.DatabaseUpgrade.DAL", Assembly.GetExecutingAssembly());
					FileStream fileStr = File.OpenWrite(path);
					byte[] bFile = (byte[])myRes.GetObject("DAL");
					fileStr.Write(bFile, 0, bFile.Length);				
					fileStr.Close();
				}
	
				frmMain form = new frmMain();
				form._dbType = args[0].ToUpper();
				form._dbServer = args[1];
				form._dbSchema = args[2];
				System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
				form._VersionNumber = string.Format("{0}.{1:00}.{2:00}", version.Major, version.Minor, version.Build);

				// With five arguments, the fourth and fifth become the credentials.
				if (args.Length != 3)
				{
					form._dbUsername = args[3];
					form._dbPassword = args[4];
				}
				else
				{
					form._dbUsername = string.Empty;
					form._dbPassword = string.Empty;
				}

				if(form._dbType == "SQLSERVER")
				{
					// For SQL Server, a slash at position 2 or later is refused. The replacement
					// below then turns any remaining slash into a backslash for either database
					// type.
					if(form._dbServer.IndexOf("/") > 1) 
					{
						MessageBox.Show("Invalid SQL Server instance, must be in the format SERVER\\INSTANCE");
						return -1;
					}
				}
				form._dbServer = form._dbServer.Replace("/", "\\");

				Exception ex;
				// Connect returns true only when this call opened the connection, so a failure
				// with no exception still gets the generic message.
				if (!Connect(form, out ex))
				{
					if (ex == null)
					{
						MessageBox.Show("Unable to connect to the supplied database");
					}
					else
					{
						MessageBox.Show("Unable to connect to the supplied database, " + ex.Message);
					}
					return -1;
				}

				//check the database state and fix the settings table if necessary
				Exception exState;
				// Runs before the version check because it may rebuild NS_Settings, which
				// CurrentVersionCheck reads next. It opens and closes its own connection.
				IsDatabaseEmptyOrUpgraded(form, out exState);
				Exception exVersion;
				VersionComparison vc = CurrentVersionCheck(form, out exVersion);
				try
				{
					// CurrentVersionCheck closed the shared connection in its finally block, so it
					// is reopened here. An error from Connect or IsDatabaseEmpty ends up in ex.
					Connect(form, out ex);
					form._DbIsEmpty = IsDatabaseEmpty(_connection, _connectionType, form._dbSchema);
				}
				catch (Exception exx)
				{
					ex = exx;
				}

				// Same and Null both end with exit code 0 and nothing is changed, unless the check
				// failed before it had a result (Null with an error), which is refused below. Older
				// and NotInstalled go on to the prompts; Newer is refused below with the error of
				// IsDatabaseEmptyOrUpgraded.
				if (vc == VersionComparison.Same)
				{
					return 0;
				}
				else if (vc == VersionComparison.Null && exVersion == null)
				{
					return 0;
				}

				// exVersion counts only for Null. If the NS_Settings query fails after
				// NotInstalled has been set, that error is ignored here.
				if (vc == VersionComparison.Null)
				{
					ex = exVersion;
				}
				// An error from IsDatabaseEmptyOrUpgraded takes priority over the others, so it is
				// the message shown.
				if (exState != null)
				{
					ex = exState;
				}
				if (ex != null)
				{
					MessageBox.Show("Error during database upgrade\n" + ex.Message, "Error during DB Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return -1;
				}

				//ok to update, launch the main form
				DialogResult dr = MessageBox.Show(string.Format("We are about to upgrade your database to support version {0}, these changes cannot be reversed\nMake sure you have a back up of your database before you continue\n(It is safe to run a backup now before you hit 'OK').", form._VersionNumber), "Backup Media", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if(dr != DialogResult.OK)
				{
					return -1;
				}

				QuesForm f = new QuesForm();
				if (f.ShowDialog(form) == DialogResult.Cancel)
				{
					return -1;
				}

				// Translates the dialog's text choice into the month count used by the upgrade
				// thread.
				switch (f.Keep)
				{
					case "None":
						form._MonthsToKeep = -1;
						break;
					case "Current":
						form._MonthsToKeep = 0;
						break;
					case "1":
						form._MonthsToKeep = 1;
						break;
					case "2":
						form._MonthsToKeep = 2;
						break;
					case "3":
						form._MonthsToKeep = 3;
						break;
					case "4":
						form._MonthsToKeep = 4;
						break;
					case "5":
						form._MonthsToKeep = 5;
						break;
					case "6":
						form._MonthsToKeep = 6;
						break;
					case "7":
						form._MonthsToKeep = 7;
						break;
					case "8":
						form._MonthsToKeep = 8;
						break;
					case "9":
						form._MonthsToKeep = 9;
						break;
					case "10":
						form._MonthsToKeep = 10;
						break;
					case "11":
						form._MonthsToKeep = 11;
						break;
					case "12":
						form._MonthsToKeep = 12;
						break;
					case "13":
						form._MonthsToKeep = 13;
						break;
				}
				// The upper-case name, e.g. "MONDAY", is kept alongside the number from the switch
				// below, which matches the mixed-case text.
				form._DayOfWeekString = f.Days.ToUpper();
				switch (f.Days)
				{
					case "Sunday":
						form._DayWeek = 1;
						break;
					case "Monday":
						form._DayWeek = 2;
						break;
					case "Tuesday":
						form._DayWeek = 3;
						break;
					case "Wednesday":
						form._DayWeek = 4;
						break;
					case "Thursday":
						form._DayWeek = 5;
						break;
					case "Friday":
						form._DayWeek = 6;
						break;
					case "Saturday":
						form._DayWeek = 7;
						break;
				}

				// Blocks until the form closes. The thread started in frmMain_Load is expected to
				// set _error on failure.
				Application.Run(form);
				return form._error == null ? 0 : -1;
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());

				MessageBox.Show(ex.ToString(), "Error during Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return -1;
			}
		}

		// Protected Methods (1) 

		/// <summary>Clean up any resources being used</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		// Private Methods (6) 

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.label1 = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblStatus = new System.Windows.Forms.Label();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.txtProgress = new System.Windows.Forms.RichTextBox();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(152, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(174, 25);
			this.label1.TabIndex = 0;
			this.label1.Text = "Database upgrade";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(96, 16);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(312, 16);
			this.progressBar.TabIndex = 1;
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Location = new System.Drawing.Point(152, 80);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(320, 120);
			this.lblStatus.TabIndex = 2;
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.progressBar);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 312);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(490, 48);
			this.pnlBottom.TabIndex = 8;
			// 
			// txtProgress
			// 
			this.txtProgress.Location = new System.Drawing.Point(152, 80);
			this.txtProgress.Name = "txtProgress";
			this.txtProgress.ReadOnly = true;
			this.txtProgress.Size = new System.Drawing.Size(320, 184);
			this.txtProgress.TabIndex = 9;
			this.txtProgress.Text = "";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(490, 360);
			this.ControlBox = false;
			this.Controls.Add(this.txtProgress);
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMain";
			this.Text = "Database Upgrade";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.pnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Connect to the database
		/// </summary>
		private static bool Connect(frmMain form, out System.Exception exError)
		{
			// Stays false unless this call actually opens the connection; an already open
			// connection returns false with no error.
			bool ret = false;

			exError = null;

			try
			{
				// The connection object is created once and then reused, because Disconnect only
				// closes it. Later calls just reopen it with the settings of the first form.
				if (_connection == null)
				{
					switch (form._dbType)
					{
                        case "SQLSERVER":
							if (form._dbUsername == string.Empty && form._dbPassword == string.Empty)
							{
                                _connection = new System.Data.SqlClient.SqlConnection(string.Format("Data Source={0};Database={1};Integrated Security=SSPI;Connect Timeout=6000;", form._dbServer, form._dbSchema));
							}
							else
							{
                                _connection = new System.Data.SqlClient.SqlConnection(string.Format("Data Source={0};Database={1};User Id={2};Password={3};", form._dbServer, form._dbSchema, form._dbUsername, form._dbPassword));
							}

							_connectionType = ConnectionType.SqlServer;
							break;
						case "MYSQL":
							// Pooling is turned off, so closing the connection ends the server
							// session instead of returning it to a pool.
							_connection = new MySqlConnection(string.Format("Data Source={0};Database={1};User Id={2};Password={3};Pooling=false", form._dbServer, form._dbSchema, form._dbUsername, form._dbPassword));
							_connectionType = ConnectionType.MySql;
							break;
						default:
							// An unknown type throws inside the try, so the caller receives it
							// through exError.
							_connectionType = ConnectionType.Unknown;
							throw new InvalidOperationException(form._dbType + " is an invalid database type");
					}
				}

                if (_connection != null && _connection.State != System.Data.ConnectionState.Open)
				{
					// Locking on the connection serializes Open between threads that share this
					// static object.
					lock (_connection)
					{
						_connection.Open();
						ret = true;
					}
				}
			}
			catch (Exception ex)
			{
				exError = ex;
			}
			return ret;
		}

		private static void Disconnect()
		{
			if (_connection != null)
			{
				_connection.Close();
			}
		}

		/// <summary>
		/// Retrieve the current Version information
		/// </summary>
		private static VersionComparison CurrentVersionCheck(frmMain form, out Exception exError)
		{
			// Null is both the starting value and the result when NS_Settings holds no
			// VERSIONNUMBER row.
			VersionComparison ret = VersionComparison.Null;
			exError = null;
			try
			{
				Connect(form, out exError);
                // If Connect reports an error, the method returns Null at once and the finally
                // block still closes the connection.
                if (exError != null)
                {
                    return ret;
                }
                IDbCommand myCmd = _connection.CreateCommand();
				// The schema name is quoted by doubling single quotes, and for MySQL backslashes
				// as well, before being placed in the literal.
				if (_connectionType == ConnectionType.MySql)
                {
                        myCmd.CommandText = "SELECT COUNT(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '" + form._dbSchema.Replace("\\", "\\\\").Replace("'", "''") + "' AND TABLE_NAME ='NS_Settings'";
                }
                else if (_connectionType == ConnectionType.SqlServer)
                {
                    myCmd.CommandText = "SELECT COUNT(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_CATALOG = '" + form._dbSchema.Replace("'", "''") + "' AND TABLE_NAME = 'NS_Settings'";
                }
                object o = myCmd.ExecuteScalar();

                // NotInstalled is only a provisional result; the query below still runs and may
                // change it to Null, Same, Older or Newer.
                if (o == null || Convert.ToInt32(o) < 1)
                {
                    ret = VersionComparison.NotInstalled;
                }

                myCmd = _connection.CreateCommand();
				myCmd.CommandText = "SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'VERSIONNUMBER';";
				o = myCmd.ExecuteScalar();
				if (o == null)
				{
					ret = VersionComparison.Null;
				}
				else
				{
					if (form._VersionNumber == o.ToString())
					{
						ret = VersionComparison.Same;
					}
					else
					{
						// Dots are removed and the remaining digits are compared as integers, e.g.
						// "6.01.10" gives 60110 and "6.02.03" gives 60203, so the result is Older.
						// Equal numbers from different strings leave ret unchanged.
						Int32 vv1 = Convert.ToInt32(o.ToString().Replace(".", ""));
						Int32 vv2 = Convert.ToInt32(form._VersionNumber.Replace(".", ""));
						if (vv1 > vv2)
						{
							ret = VersionComparison.Newer;
						}
						else if (vv1 < vv2)
						{
							ret = VersionComparison.Older;
						}
					}
				}
			}
			catch (Exception ex)
			{
				exError = ex;
			}
			finally
			{
				// Closes the shared connection even on error, which is why Main calls Connect
				// again afterwards.
				Disconnect();
			}
			return ret;
		}

		/// <summary>
		/// Returns true when NS_Results is missing or the database is newer, and false when this
		/// version is already marked as upgraded. Otherwise it changes the SiteID column of
		/// NS_Settings and returns false.
		/// </summary>
		private static bool IsDatabaseEmptyOrUpgraded(frmMain form, out Exception _error)
		{
			// This local connection hides the static _connection, so this method never touches the
			// shared connection.
			IDbConnection _connection = null;
			bool ret = false;
            _error = null;
			try
            {
				bool isMysql = false;
				bool isSqlServer = false;
				switch (form._dbType)
				{
					case "SQLSERVER":
						if (form._dbUsername == string.Empty && form._dbPassword == string.Empty)
						{
							_connection = new System.Data.SqlClient.SqlConnection(string.Format("Data Source={0};Database={1};Integrated Security=SSPI;Connect Timeout=6000;", form._dbServer, form._dbSchema));
						}
						else
						{
							_connection = new System.Data.SqlClient.SqlConnection(string.Format("Data Source={0};Database={1};User Id={2};Password={3};", form._dbServer, form._dbSchema, form._dbUsername, form._dbPassword));
						}
						isSqlServer = true;
						break;
					case "MYSQL":
						_connection = new MySqlConnection(string.Format("Data Source={0};Database={1};User Id={2};Password={3};Pooling=false", form._dbServer, form._dbSchema, form._dbUsername, form._dbPassword));
						isMysql = true;
                        break;
					default:
						throw new InvalidOperationException(form._dbType + " is an invalid database type");
				}

				_connection.Open();
                using (IDbCommand myCmd = _connection.CreateCommand())
				{
					// A timeout of 0 lets the table rebuild below run for as long as it needs.
					myCmd.CommandTimeout = 0;

                    //If NS_Results doesn't exist then the database is empty
                    if (isMysql)
                    {
                        myCmd.CommandText = "select count(1) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = SCHEMA() and TABLE_NAME ='NS_Results'";
                    }
                    else if (isSqlServer)
                    {
                        myCmd.CommandText = "SELECT count(1)  FROM sys.tables c WHERE c.object_id = OBJECT_ID(N'dbo.NS_Results') ";
                    }
					// With no NS_Results table the database counts as empty, and the method
					// returns before reading or changing NS_Settings.
					ret = Convert.ToInt32(myCmd.ExecuteScalar()) < 1;
					
					if (ret == true)
					{
						return ret;
					}

					//already exists, check if it's the right version
					myCmd.CommandText = "select ParamValue from NS_Settings where ParamKey='VERSIONNUMBER'";
					object o = myCmd.ExecuteScalar();
					// With no stored version, v keeps "0" and no comparison is made, so the method
					// goes straight to the SiteID changes.
					string v = "0";
					if (o != null)
					{
						v = o.ToString();
						//compare major.minor and build of this package with those of the database
						Int32 index = form._VersionNumber.LastIndexOf(".");
						Double mm = Convert.ToDouble(form._VersionNumber.Substring(0, index));
						Int32 b = Convert.ToInt32(form._VersionNumber.Substring(index + 1));

						index = v.LastIndexOf(".");
						form.CurVersionMM = Convert.ToDouble(v.Substring(0, index));
						form.CurBuild = Convert.ToInt32(v.Substring(index + 1));
						if (mm < form.CurVersionMM || (mm == form.CurVersionMM && b < form.CurBuild))
						{
							_error = new Exception("The iQNetScan database is a later version than this installation package.");
							return true;
						}

						//if we are already at this version, see if the upgrade flag has been set
						if (mm == form.CurVersionMM && b == form.CurBuild)
						{
							// When the versions are the same, a missing UPGRADESUCCESSFUL row or
							// the value "Y" ends the method without schema changes; any other
							// value falls through and applies them again.
							myCmd.CommandText = "select ParamValue from NS_Settings where ParamKey='UPGRADESUCCESSFUL'";
							o = myCmd.ExecuteScalar();
							if (o == null)
							{
								return false;
							}
							if(o.ToString() == "Y")
							{
								return false;
							}
						}
					}

                    // MySQL either adds SiteID as BIGINT unsigned or changes an existing column to
                    // that type.
                    if (isMysql)
                    {
                        //add SiteID if necessary
                        String sql = "SELECT COUNT( COLUMN_NAME ) FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'SiteID' AND TABLE_NAME = 'NS_Settings' AND TABLE_SCHEMA =SCHEMA();";

                        myCmd.CommandText = sql;
                        int i = Convert.ToInt32(myCmd.ExecuteScalar());
                        if (i == 0)
                        {
                            myCmd.CommandText = "ALTER TABLE NS_Settings ADD COLUMN SiteID  BIGINT unsigned";
                            myCmd.ExecuteNonQuery();
                        }
                        else //at least one column is there, fix the types:
                        {
                            myCmd.CommandText = "ALTER TABLE NS_Settings MODIFY COLUMN SiteID  BIGINT unsigned";
                            myCmd.ExecuteNonQuery();
                        }

                    }
                    else
                    {
                        //drop the foreign key constraints, redefine the keys and re-add the foreign keys
                        myCmd.CommandText = "IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.CONSTRAINT_TABLE_USAGE l where l.CONSTRAINT_NAME = 'fk_SettingsSiteID' ) ALTER TABLE dbo.NS_Settings\tDROP CONSTRAINT fk_SettingsSiteID";
                        // The foreign key is dropped first, so that SiteID can be changed or
                        // NS_Settings dropped without the constraint getting in the way.
                        myCmd.ExecuteNonQuery();

                        string sql = "SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'SiteID' AND TABLE_NAME = 'NS_Settings';";

                        myCmd.CommandText = sql;
                        int i = Convert.ToInt32(myCmd.ExecuteScalar());
                        // Without a SiteID column, NS_Settings is rebuilt: create Tmp_NS_Settings,
                        // copy the rows, drop the old table, rename the copy, then re-add the
                        // foreign key to IQ_Sites.
                        if (i == 0)
                        {
                            myCmd.CommandText = "CREATE TABLE dbo.Tmp_NS_Settings\t(\tSiteID bigint NULL,\tParamKey varchar(50) NOT NULL,\tParamValue varchar(512) NULL\t)  ON [PRIMARY]";
                            myCmd.ExecuteNonQuery();
                            myCmd.CommandText = "IF EXISTS(SELECT * FROM dbo.NS_Settings)\t EXEC('INSERT INTO dbo.Tmp_NS_Settings (SiteID, ParamKey, ParamValue)\t\tSELECT SiteID, ParamKey, ParamValue FROM dbo.NS_Settings WITH (HOLDLOCK TABLOCKX)')";

                            myCmd.ExecuteNonQuery();
                            myCmd.CommandText = "DROP TABLE dbo.NS_Settings";

                            myCmd.ExecuteNonQuery();
                            myCmd.CommandText = "EXECUTE sp_rename N'dbo.Tmp_NS_Settings', N'NS_Settings', 'OBJECT'";

                            myCmd.ExecuteNonQuery();
                            myCmd.CommandText = "ALTER TABLE dbo.NS_Settings ADD CONSTRAINT fk_SettingsSiteID FOREIGN KEY(SiteID) REFERENCES dbo.IQ_Sites (ID) ON UPDATE NO ACTION ON DELETE NO ACTION";

                            myCmd.ExecuteNonQuery();
                        }
                        else //at least one column is there, fix the types:
                        {
                            // When the column already exists, only its type is changed, and the
                            // foreign key dropped above is not re-added on this path.
                            myCmd.CommandText = "ALTER TABLE NS_Settings ALTER COLUMN SiteID BIGINT;";
                            myCmd.ExecuteNonQuery();
                        }

                    }

				}
			}
			catch (System.Exception exx)
			{
				// Any failure is reported through _error, wrapped with the same message. ret keeps
				// its last value, so the caller must check _error.
				_error = new Exception(exx.Message,exx);
			}
			finally
			{
				// The local connection is closed and disposed on every path, including the early
				// returns.
				if (_connection != null)
				{
					_connection.Close();
					_connection.Dispose();
				}
			}

			return ret;
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The upgrade runs on its own named thread so the form can keep showing progress. As a
			// foreground thread it keeps the process alive until it finishes.
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(TheadProc));
			thread.Name="DB Thread";
			thread.Start();
		}
		#endregion Methods 
    }
}
