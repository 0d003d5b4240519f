using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// DatabaseUpgrade.exe run from the installation (out/) on a database of the test's own.
	/// </summary>
	[Collection("Service")]
	public class DatabaseUpgradeTests
	{
		/// <summary>
		/// Runs the tool's Main in an application domain of its own (as a new process would, with
		/// its own statics and config) and answers its dialogs: OK on each, the QuesForm with the
		/// given months to keep and week start day.
		/// </summary>
		public class Driver : MarshalByRefObject
		{
			public List<string> Dialogs = new List<string>();
			public string Progress;

			public int Run(string[] Args, string Keep, string Days)
			{
				Timer timer = new Timer();
				timer.Interval = 20;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.Name == "frmMain")
						{
							if (form.Tag == null)
								form.FormClosing += delegate { Progress = form.Controls["txtProgress"].Text; };
							form.Tag = form;
							continue;
						}
						// Mono's MessageBox keeps its text in this field.
						FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
						Dialogs.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
						if (form.Name == "QuesForm")
						{
							((ComboBox)form.Controls["cboKeep"]).SelectedItem = Keep;
							((ComboBox)form.Controls["cboDays"]).SelectedItem = Days;
						}
						foreach (Control control in form.Controls)
							if (control is Button && control.Text == "OK")
							{
								((Button)control).PerformClick();
								return;
							}
						form.Close();
						return;
					}
				};
				timer.Start();
				try
				{
					Assembly tool = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DatabaseUpgrade.exe"));
					MethodInfo main = tool.GetType("solvoDor.DatabaseUpgrade.frmMain").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
					return (int)main.Invoke(null, new object[] { Args });
				}
				finally
				{
					timer.Dispose();
				}
			}
		}

		static Driver Run(TestDatabase db, string Keep, string Days, out int ExitCode, params string[] Args)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = ServiceHost.Installation;
			setup.ConfigurationFile = Path.Combine(ServiceHost.Installation, "DatabaseUpgrade.exe.config");
			AppDomain domain = AppDomain.CreateDomain("DatabaseUpgrade", null, setup);
			try
			{
				Driver driver = (Driver)domain.CreateInstanceFromAndUnwrap(typeof(Driver).Assembly.Location, typeof(Driver).FullName);
				if (Args.Length == 0 && db != null)
					Args = new string[] { "MYSQL", TestDatabase.Host, db.Name, TestDatabase.User, TestDatabase.Password };
				ExitCode = driver.Run(Args, Keep, Days);
				Driver copy = new Driver();
				copy.Dialogs = new List<string>(driver.Dialogs);
				copy.Progress = driver.Progress;
				return copy;
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		/// <summary>The tool's version as it writes it, e.g. "6.02.00".</summary>
		static string ToolVersion()
		{
			Version v = AssemblyName.GetAssemblyName(Path.Combine(ServiceHost.Installation, "DatabaseUpgrade.exe")).Version;
			return string.Format("{0}.{1:00}.{2:00}", v.Major, v.Minor, v.Build);
		}

		static string Setting(TestDatabase db, string Key)
		{
			return Convert.ToString(db.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = '" + Key + "'"));
		}

		static string Checksums(TestDatabase db)
		{
			string sums = "";
			foreach (DataRow table in db.Query("SHOW TABLES").Rows)
				sums += table[0] + "=" + db.Query("CHECKSUM TABLE `" + table[0] + "`").Rows[0]["Checksum"] + ";";
			return sums;
		}

		static void StartService(TestDatabase db)
		{
			using (ServiceHost host = new ServiceHost(db))
			{
				host.Start();
				Assert.Equal(1, db.Query("SHOW TABLES LIKE 'NS_Results'").Rows.Count);
				Assert.True(host.Stop());
			}
		}

		[Fact]
		public void EmptyDatabaseGetsTheBaseTablesAndTheServiceStartsOnIt()
		{
			using (TestDatabase db = new TestDatabase())
			{
				int rc;
				Driver run = Run(db, "13", "Monday", out rc);
				Assert.Equal(0, rc);
				Assert.Equal(2, run.Dialogs.Count);
				Assert.StartsWith("Backup Media: We are about to upgrade your database to support version " + ToolVersion(), run.Dialogs[0]);
				Assert.StartsWith("Database Upgrade Options", run.Dialogs[1]);

				Assert.Equal("IQ_Servers,IQ_ServerSites,IQ_Sites,NS_Sequences,NS_SequencesTemp,NS_Settings", db.Value("SELECT GROUP_CONCAT(TABLE_NAME ORDER BY TABLE_NAME) FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE()"));
				Assert.Equal(11L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Sequences WHERE CurrentValue = 0")));
				Assert.Equal(11L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_SequencesTemp WHERE GUID = 'FIRST'")));
				Assert.Equal("N", Setting(db, "CHECK_KEYS"));
				Assert.Equal("Y", Setting(db, "UPGRADESUCCESSFUL"));
				Assert.Equal(ToolVersion(), Setting(db, "VERSIONNUMBER"));

				StartService(db);
			}
		}

		/// <summary>
		/// A 5.06.20 database in the layout the upgrade reads: signed keys, no scan types, no
		/// machine scan status, no IsRequired/IsVolatile, old foreign keys, units in CPU and RAM.
		/// Three machines, each scanned once: now (PC1), two months ago (PC2), six months ago (PC3).
		/// </summary>
		static readonly string[] OlderLayout = {
			"CREATE TABLE IQ_Sites (ID BIGINT UNSIGNED NOT NULL PRIMARY KEY, SiteAlias VARCHAR(50) NOT NULL)",
			"INSERT INTO IQ_Sites VALUES (1, 'WORKGROUP')",
			"CREATE TABLE NS_Sequences (Name VARCHAR(50) NOT NULL PRIMARY KEY, CurrentValue BIGINT UNSIGNED NOT NULL)",
			"INSERT INTO NS_Sequences VALUES ('SiteID', 1), ('GroupID', 0), ('StandardID', 0), ('SoftwareID', 0), ('MachineID', 3), ('SoftwareCategoryID', 0), ('ResultID', 0), ('ScanID', 0), ('TemplateID', 0), ('ResultValueID', 0), ('ResultInstanceID', 0)",
			"CREATE TABLE NS_Settings (SiteID BIGINT, ParamKey VARCHAR(50) NOT NULL, ParamValue VARCHAR(512))",
			"INSERT INTO NS_Settings VALUES (NULL, 'VERSIONNUMBER', '5.06.20'), (NULL, 'UPGRADESUCCESSFUL', 'N'), (NULL, 'WEEKSTART', 'SUNDAY')",
			"CREATE TABLE NS_WMIClasses (ID BIGINT UNSIGNED NOT NULL PRIMARY KEY, Name VARCHAR(50) NOT NULL, IsDefault CHAR(1) NOT NULL)",
			"INSERT INTO NS_WMIClasses VALUES (1, 'Win32_ComputerSystem', 'Y')",
			"CREATE TABLE NS_WMIProperties (ID INT NOT NULL PRIMARY KEY, WMIClassID BIGINT UNSIGNED NOT NULL, Property VARCHAR(50) NOT NULL, IsDefault CHAR(1) NOT NULL, AlwaysGet CHAR(1) NOT NULL, RegKey VARCHAR(512), RegValue VARCHAR(512), Hash CHAR(32) NOT NULL)",
			"INSERT INTO NS_WMIProperties VALUES (14, 1, 'Name', 'Y', 'Y', NULL, NULL, 'h14'), (113, 1, 'UserName', 'Y', 'Y', NULL, NULL, 'h113')",
			"CREATE TABLE NS_Machines (ID INT NOT NULL PRIMARY KEY, SiteID BIGINT UNSIGNED NOT NULL, Target VARCHAR(100) NOT NULL, TargetTypeID BIGINT UNSIGNED NOT NULL, LastSeen DATETIME, Username VARCHAR(50), CPU VARCHAR(20), RAM VARCHAR(20), OS VARCHAR(100), ServicePack VARCHAR(100), SerialNumber VARCHAR(100), IPAddress VARCHAR(60), Monitor CHAR(1))",
			"INSERT INTO NS_Machines VALUES (1, 1, 'PC1', 1, NOW(), 'ann', '2400 Mhz', '1023.6 Mb', 'XP', 'SP2', 'S1', '127.0.0.11', 'Y'), (2, 1, 'PC2', 1, NOW() - INTERVAL 2 MONTH, 'bob', '2000 Mhz', '512 Mb', 'XP', 'SP2', 'S2', '127.0.0.12', 'Y'), (3, 1, 'PC3', 1, NOW() - INTERVAL 6 MONTH, 'cy', '1000 Mhz', '256 Mb', 'XP', 'SP1', 'S3', '127.0.0.13', 'Y')",
			"CREATE TABLE NS_Scans (ID INT NOT NULL PRIMARY KEY, ScannerID CHAR(32) NOT NULL, SiteID BIGINT UNSIGNED NOT NULL, TemplateID BIGINT UNSIGNED, RecurrenceTypeID BIGINT UNSIGNED NOT NULL, ScheduledTime DATETIME, StartTime DATETIME, EndTime DATETIME, Outcome VARCHAR(255))",
			"INSERT INTO NS_Scans VALUES (1, 'S', 1, 0, 1, NOW() - INTERVAL 6 MONTH, NOW() - INTERVAL 6 MONTH, NOW() - INTERVAL 6 MONTH + INTERVAL 1 SECOND, 'Completed'), (2, 'S', 1, 0, 1, NOW() - INTERVAL 2 MONTH, NOW() - INTERVAL 2 MONTH, NOW() - INTERVAL 2 MONTH + INTERVAL 1 SECOND, 'Completed'), (3, 'S', 1, 0, 1, NOW() - INTERVAL 1 MINUTE, NOW() - INTERVAL 1 MINUTE, NOW() - INTERVAL 59 SECOND, 'Completed')",
			"CREATE TABLE NS_ScanMembers (ScanID INT, Target VARCHAR(100) NOT NULL, TargetTypeID BIGINT UNSIGNED NOT NULL)",
			"INSERT INTO NS_ScanMembers VALUES (1, 'PC3', 3), (2, 'PC2', 3), (3, 'PC1', 3)",
			"CREATE TABLE NS_MachineScans (MachineID INT NOT NULL, ScanID INT NOT NULL)",
			"INSERT INTO NS_MachineScans VALUES (3, 1), (2, 2), (1, 3)",
			"CREATE TABLE NS_ResultInstances (ID INT NOT NULL PRIMARY KEY, Instance VARCHAR(512))",
			"INSERT INTO NS_ResultInstances VALUES (0, 'Win32_ComputerSystem')",
			"CREATE TABLE NS_ResultValues (ID INT NOT NULL PRIMARY KEY, ResultValue VARCHAR(512))",
			"INSERT INTO NS_ResultValues VALUES (1, 'PC1'), (2, 'PC2'), (3, 'PC3')",
			"CREATE TABLE NS_Results (ID INT NOT NULL PRIMARY KEY, ScanID INT NOT NULL, MachineID INT, WMIPropertyID INT NOT NULL, ResultInstanceID INT NOT NULL, ResultValueID INT NOT NULL, CONSTRAINT fk_ResultsScan FOREIGN KEY (ScanID) REFERENCES NS_Scans (ID), CONSTRAINT fk_ResultsMachine FOREIGN KEY (MachineID) REFERENCES NS_Machines (ID))",
			"INSERT INTO NS_Results VALUES (1, 1, 3, 14, 0, 3), (2, 2, 2, 14, 0, 2), (3, 3, 1, 14, 0, 1)",
			"CREATE TABLE NS_TemplateMembers (TemplateID BIGINT UNSIGNED NOT NULL, WMIPropertyID INT NOT NULL)",
			"CREATE TABLE FS_FileAudit (MachineID INT NOT NULL, PathID BIGINT NOT NULL, FileNameID BIGINT NOT NULL, Operation VARCHAR(255), OperationDate DATETIME, OperationUser VARCHAR(255))",
			"CREATE TABLE FS_Results (ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY, ScanID BIGINT NOT NULL, MachineID INT NOT NULL, PathID BIGINT NOT NULL, FileNameID BIGINT, CreationDate DATETIME, ModifiedDate DATETIME, FileSize BIGINT, TextInsideID BIGINT, Error VARCHAR(1) NOT NULL)",
			"CREATE TABLE NS_FreeText (MachineID INT NOT NULL PRIMARY KEY, PCFreeText VARCHAR(250) NOT NULL)",
			"CREATE TABLE NS_AssignedLicenses (SoftwareID BIGINT UNSIGNED NOT NULL, MachineID INT NOT NULL)",
			"CREATE TABLE NS_SoftwareUsage (SoftwareID BIGINT UNSIGNED NOT NULL, MachineID INT NOT NULL, SoftwareUsage BIGINT NOT NULL)",
			"CREATE TABLE NS_InstalledSoftware (SoftwareID BIGINT UNSIGNED NOT NULL, MachineID INT NOT NULL)",
			"INSERT INTO NS_InstalledSoftware VALUES (5, 1), (5, 3)",
		};

		[Fact]
		public void OlderDatabaseIsUpgradedKeepingTheMonthsAskedForAndTheServiceStartsOnIt()
		{
			using (TestDatabase db = new TestDatabase())
			{
				// The product's tables are latin1.
				db.Execute("ALTER DATABASE " + db.Name + " CHARACTER SET latin1");
				foreach (string sql in OlderLayout)
					db.Execute("USE " + db.Name + "; " + sql);

				int rc;
				Driver run = Run(db, "3", "Tuesday", out rc);
				Assert.Equal(0, rc);
				Assert.Equal(2, run.Dialogs.Count);
				Assert.StartsWith("Backup Media:", run.Dialogs[0]);
				Assert.StartsWith("Database Upgrade Options", run.Dialogs[1]);
				Assert.Contains("Removing keys from NS_Results\n", run.Progress);
				Assert.Contains("Rebuilding tables - NS_Results - This could take a while \n", run.Progress);
				Assert.Contains("Upgrading Data - Adding Monthly Scans - This could take a while \n", run.Progress);
				Assert.EndsWith("Expiring data\n", run.Progress);

				Assert.Equal(ToolVersion(), Setting(db, "VERSIONNUMBER"));
				Assert.Equal("Y", Setting(db, "UPGRADESUCCESSFUL"));
				Assert.Equal("TUESDAY", Setting(db, "WEEKSTART"));
				Assert.Equal("3", Setting(db, "MONTHLYDATATTL"));

				// Three months before the current one are kept: PC3's scan (six months ago) is
				// gone with PC3; PC2's scan lives on in the monthly and weekly scans of its month.
				Assert.Equal("PC1,PC2", db.Value("SELECT GROUP_CONCAT(Target ORDER BY Target) FROM NS_Machines"));
				Assert.Equal(0L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Scans WHERE StartTime < DATE_FORMAT(NOW(), '%Y-%m-01') - INTERVAL 3 MONTH")));
				Assert.Equal(0L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Results WHERE ResultValueID = 3")));
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Results r JOIN NS_Scans s ON s.ID = r.ScanID WHERE s.ScanTypeEnumID = 2 AND r.MachineID = 2 AND s.StartTime <= NOW() - INTERVAL 2 MONTH AND s.EndTime >= NOW() - INTERVAL 2 MONTH")));
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Results r JOIN NS_Scans s ON s.ID = r.ScanID WHERE s.ScanTypeEnumID = 0 AND r.MachineID = 1")));
				Assert.Equal("2400 ", db.Value("SELECT CPU FROM NS_Machines WHERE ID = 1"));
				Assert.Equal("1024", db.Value("SELECT RAM FROM NS_Machines WHERE ID = 1"));
				Assert.Equal("Y", db.Value("SELECT IsRequired FROM NS_WMIProperties WHERE ID = 14"));
				Assert.Equal("Y", db.Value("SELECT IsVolatile FROM NS_WMIProperties WHERE ID = 113"));
				Assert.Equal("None", db.Value("SELECT Error FROM NS_MachineScans WHERE MachineID = 1 AND ScanID = 3"));
				Assert.Equal("Win32_ComputerSystem", db.Value("SELECT Instance FROM NS_ResultInstances WHERE ID = 1"));

				StartService(db);
			}
		}

		[Fact]
		public void SameVersionIsLeftNewerIsRefusedWrongArgumentsShowTheUsage()
		{
			int rc;
			Driver run = Run(null, null, null, out rc, "MYSQL", "localhost");
			Assert.Equal(-1, rc);
			Assert.StartsWith("iQNetScan 6.2 Database Upgrade Utility: Command line arguments required:\n1st Argument: Either 'SQLSERVER' or 'MYSQL'", Assert.Single(run.Dialogs));

			foreach (string version in new string[] { ToolVersion(), "9.99.99", "6.x" })
				using (TestDatabase db = new TestDatabase())
				{
					db.Execute("USE " + db.Name + "; CREATE TABLE NS_Results (ID INT UNSIGNED NOT NULL PRIMARY KEY)");
					db.Execute("USE " + db.Name + "; CREATE TABLE NS_Settings (SiteID BIGINT UNSIGNED, ParamKey VARCHAR(50) NOT NULL, ParamValue VARCHAR(512))");
					db.Execute("USE " + db.Name + "; INSERT INTO NS_Settings VALUES (NULL, 'VERSIONNUMBER', '" + version + "'), (NULL, 'UPGRADESUCCESSFUL', 'Y')");
					string before = Checksums(db);

					run = Run(db, "13", "Monday", out rc);
					Assert.Equal(before, Checksums(db));
					if (version == "9.99.99")
					{
						Assert.Equal(-1, rc);
						Assert.Equal("Error during DB Upgrade: Error during database upgrade\nThe iQNetScan database is a later version than this installation package.", Assert.Single(run.Dialogs));
					}
					else if (version == "6.x")
					{
						// A version that cannot be read is an error, not "nothing to do".
						Assert.Equal(-1, rc);
						Assert.StartsWith("Error during DB Upgrade: Error during database upgrade\n", Assert.Single(run.Dialogs));
					}
					else
					{
						Assert.Equal(0, rc);
						Assert.Empty(run.Dialogs);
					}
				}
		}
	}
}
