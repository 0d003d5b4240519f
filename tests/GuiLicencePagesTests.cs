/*
 * Drives the activation, inventory, licence, assigned-licence, computer, standards-report, about,
 * service-settings and support pages through their handlers. Each fact prepares rows, runs its
 * static script through Run, then checks the database, the service's settings, its log or captured
 * mail. The inventory, licence, computer and report facts depend on one real scan of a workgroup
 * group. Scanned creates that scan the first time, under a lock on the shared fixture, and returns
 * its ID afterwards. Scripts get the fact's values as strings in gui.Args; handlers that show a
 * message box are started, answered and finished, and the rest are invoked.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The licence, inventory, computer, standards-report, about, service-settings and support
	/// pages, reached from the main window and driven through their handlers.
	/// </summary>
	[Collection("Service")]
	public class GuiLicencePagesTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiLicencePagesTests(GuiService Service)
		{
			m_service = Service;
		}

		TestDatabase Db { get { return m_service.Database; } }
		long Site { get { return Convert.ToInt64(Db.Value("SELECT ID FROM IQ_Sites")); } }

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Saves a scan of the target and waits until it has completed.</summary>
		long ScanAndWait(string Target, int Type)
		{
			// The scan is saved for the service's own scanner, and the fact waits until its
			// Outcome reads Completed.
			long scan = ScanTests.SaveScan(Db, (string)Db.Value("SELECT ScannerID FROM IQ_Servers"), 1, 0, Target, Type);
			ServiceHost.WaitFor(() => "Completed".Equals(Db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + scan)), "the scan of " + Target);
			return scan;
		}

		/// <summary>The one scan of the class: the workgroup as target group 100.</summary>
		long Scanned()
		{
			// The lock keeps facts sharing the fixture from creating the group and scanning twice.
			lock (m_service)
			{
				object scan = Db.Value("SELECT MAX(ScanID) FROM NS_ScanMembers WHERE Target = '100' AND TargetTypeID = 9");
				// MAX over no rows gives DBNull, and only then is group 100 with its WORKGROUP
				// member created and scanned.
				if (!(scan is DBNull))
					return Convert.ToInt64(scan);
				Db.Execute("INSERT INTO " + Db.Name + ".NS_Groups (ID, SiteID, Name) VALUES (100, " + Site + ", 'Office')");
				Db.Execute("INSERT INTO " + Db.Name + ".NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (100, 'WORKGROUP', 4)");
				// The scan targets group 100 with type 9, the same pair the lookup above matches,
				// so later calls return this scan.
				return ScanAndWait("100", 9);
			}
		}

		static frmMain Open(Gui gui, string Key)
		{
			return GuiTests.Open(gui, Key);
		}

		static string Text(Gui gui, object Page, string Control)
		{
			return gui.Call(() => ((Control)Gui.Member_(Page, Control)).Text);
		}

		static void SetText(Gui gui, object Page, string Control, string Value)
		{
			gui.Do(() => ((Control)Gui.Member_(Page, Control)).Text = Value);
		}

		static UltraGridRow Row(Gui gui, object Page, string Grid, string Column, object Value)
		{
			UltraGrid grid = (UltraGrid)gui.Get(Page, Grid);
			// Single fails unless exactly one row has that value. Both sides go through
			// Convert.ToString, so a numeric cell matches a string argument such as an ID from
			// gui.Args.
			return gui.Call(() => grid.Rows.Cast<UltraGridRow>().Single(r => Convert.ToString(r.Cells[Column].Value) == Convert.ToString(Value)));
		}

		[Fact]
		public void ActivationShowsTheDemoAndTheRefusalOfTheService()
		{
			Run("ActivationScript");
			// the page's empty details bring the service back to the demo
			Assert.Equal("", m_service.Host.GetValue("CD-Key"));
		}

		static void ActivationScript(Gui gui)
		{
			frmMain main = Open(gui, "Configuration:Activation");
			ucActivation page = (ucActivation)gui.Call(() => GuiTests.Page(main));
			// A fresh service shows the evaluation licence and its product limit.
			Assert.Equal("Evaluation", Text(gui, page, "lblLicenseType"));
			Assert.Equal("10", Text(gui, page, "lblProductLimit"));
			// The installation ID shown must equal the one Activation computes on this machine.
			Assert.Equal(Activation.GetInstallationID(), Text(gui, page, "txtInstallationID"));
			// fourteen days from the first run, which may lie before midnight
			Assert.Contains(Text(gui, page, "lblExpires"), new string[] { DateTime.Now.AddDays(14).ToLongDateString(), DateTime.Now.AddDays(13).ToLongDateString() });

			SetText(gui, page, "txtEmail", "someone@example.com");
			SetText(gui, page, "txtCDKey", "CD-1234");
			SetText(gui, page, "txtActivationCode", "ACT-5678");
			SetText(gui, page, "txtProxyServer", "proxy.example");
			// The refusal arrives in a message box, so the apply is started and answered.
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.StartsWith("Activation Refused: The details were saved, but the activation was refused.\n\nLicence: Invalid licence", gui.Answer(DialogResult.OK));
			gui.Finish();
			// After the refusal, the page shows the licence type the service reports, while the
			// typed key and proxy stay in their boxes.
			Assert.Equal("Invalid licence", Text(gui, page, "lblLicenseType"));
			Assert.Equal("CD-1234", Text(gui, page, "txtCDKey"));
			Assert.Equal("proxy.example", Text(gui, page, "txtProxyServer"));
			// the code the service holds, so that a save keeps it
			Assert.Equal("ACT-5678", Text(gui, page, "txtActivationCode"));

			// Clearing every box and applying again brings the licence type back to Evaluation.
			foreach (string box in new string[] { "txtEmail", "txtCDKey", "txtActivationCode", "txtProxyServer" })
				SetText(gui, page, box, "");
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.StartsWith("Activation Refused: The details were saved, but the activation was refused.\n\nLicence: Evaluation", gui.Answer(DialogResult.OK));
			gui.Finish();
		}

		[Fact]
		public void InventorySavesCategoryAndRiskAndListsTheComputers()
		{
			// Makes sure the shared scan exists, so installed software rows are present.
			Scanned();
			// a computer holding the software, deleted on the computers page
			Db.Execute("INSERT INTO " + Db.Name + ".NS_Machines (SiteID, Target, TargetTypeID) VALUES (" + Site + ", 'WORKGROUP\\\\GONEPC', 5)");
			// GONEPC gets the lowest installed software ID, the software the next query picks, so
			// its Installed count includes this machine.
			Db.Execute("INSERT INTO " + Db.Name + ".NS_InstalledSoftware (MachineID, SoftwareID) VALUES (" + Db.Value("SELECT ID FROM NS_Machines WHERE Target = 'WORKGROUP\\\\GONEPC'") + ", " + Db.Value("SELECT MIN(SoftwareID) FROM NS_InstalledSoftware") + ")");
			DataRow software = Db.Query("SELECT s.ID, s.Name, COUNT(DISTINCT i.MachineID) AS Installed FROM NS_Software s JOIN NS_InstalledSoftware i ON i.SoftwareID = s.ID GROUP BY s.ID, s.Name ORDER BY s.ID LIMIT 1").Rows[0];
			// The software's ID and install count reach the script as its two arguments.
			Run("InventoryScript", software["ID"].ToString(), software["Installed"].ToString());
			Assert.Equal("Tools", Db.Value("SELECT c.Name FROM NS_Software s JOIN NS_SoftwareCategories c ON c.ID = s.SoftwareCategoryID WHERE s.ID = " + software["ID"]));
			// Risk 2 chosen on the page is saved as RiskType 2 and shown as High Risk.
			Assert.Equal(2L, Convert.ToInt64(Db.Value("SELECT RiskType FROM NS_RiskMembers WHERE SoftwareID = " + software["ID"])));
		}

		static void InventoryScript(Gui gui)
		{
			frmMain main = Open(gui, "Inventory");
			ucInventory page = (ucInventory)gui.Call(() => GuiTests.Page(main));
			UltraGridRow row = Row(gui, page, "gridSoftware", "ID", gui.Args[0]);
			Assert.Equal(gui.Args[1], gui.Call(() => row.Cells["Installed"].Value.ToString()));
			gui.Do(() => row.Selected = true);
			// Selecting the row lists one computer per install in lstComputers.
			Assert.Equal(int.Parse(gui.Args[1]), gui.Call(() => ((ListBox)Gui.Member_(page, "lstComputers")).Items.Count));

			// a new category, a duplicate refused
			UltraComboEditor category = (UltraComboEditor)gui.Get(page, "cboCategory");
			gui.Do(() => category.Text = "Tools");
			// Adding Tools shows no message box, so it is invoked; the lower-case repeat is
			// refused.
			gui.Invoke(page, "btnAddCategory_Click", null, EventArgs.Empty);
			gui.Do(() => category.Text = "tools");
			gui.Start(page, "btnAddCategory_Click", null, EventArgs.Empty);
			Assert.Equal("Category exists: A category already exists with this name", gui.Answer(DialogResult.OK));
			gui.Finish();

			// Categories are keyed by upper-case name, so TOOLS finds the one just added, and its
			// ID is read by member name.
			long tools = gui.Call(() => Convert.ToInt64(Gui.Member_(MainApp.Database.GetSoftwareCategoriesKeyedByName()["TOOLS"], "ID")));
			gui.Do(delegate
			{
				row.Cells["Category"].Value = tools;
				row.Cells["Risk"].Value = 2L;
			});
			// The cell-change handler is called directly, with null sender and arguments, after
			// the values are set in code.
			gui.Invoke(page, "gridSoftware_CellChange", null, null);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Software information saved: Software information saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();

			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			row = Row(gui, page, "gridSoftware", "ID", gui.Args[0]);
			// After Reset the grid is rebuilt, so the row is found again and shows the saved
			// category and risk by name.
			Assert.Equal("Tools|High Risk", gui.Call(() => row.Cells["Category"].Text + "|" + row.Cells["Risk"].Text));

			// a deleted computer leaves the count
			GuiTests.DeleteComputer(gui, main, "WORKGROUP\\GONEPC");
			gui.Invoke(main, "ShowContent", "Inventory");
			row = Row(gui, page, "gridSoftware", "ID", gui.Args[0]);
			Assert.Equal(int.Parse(gui.Args[1]) - 1, gui.Call(() => Convert.ToInt32(row.Cells["Installed"].Value)));
		}

		[Fact]
		public void LicencesAndAssignmentsAreSavedForTheSiteOnly()
		{
			Scanned();
			// The highest software ID installed on at least two machines, so auto-assign has more
			// than one computer to fill.
			DataRow software = Db.Query("SELECT s.ID, COUNT(DISTINCT i.MachineID) AS Installed FROM NS_Software s JOIN NS_InstalledSoftware i ON i.SoftwareID = s.ID GROUP BY s.ID HAVING Installed >= 2 ORDER BY s.ID DESC LIMIT 1").Rows[0];
			long id = Convert.ToInt64(software["ID"]);
			// a machine of another site holding the software, and a failed scan of a machine of this one
			Db.Execute("INSERT INTO " + Db.Name + ".IQ_Sites (ID, SiteAlias) VALUES (50, 'Other')");
			// scanned, and made in one transaction, so that the service's data expiry after a scan never takes it for an orphan
			object scan = Db.Value("CALL Scan_cr(50, 'OTHER', 0, NOW(), 1)");
			Db.Execute("START TRANSACTION; INSERT INTO " + Db.Name + ".NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (950, 50, 'OTHER\\\\PC50', 5); " +
				"INSERT INTO " + Db.Name + ".NS_InstalledSoftware (MachineID, SoftwareID) VALUES (950, " + id + "); " +
				"INSERT INTO " + Db.Name + ".NS_AssignedLicenses (MachineID, SoftwareID) VALUES (950, " + id + "); " +
				"INSERT INTO " + Db.Name + ".NS_MachineScans (MachineID, ScanID, StatusEnumID, SubStatusEnumID) VALUES (950, " + scan + ", 1, 0); COMMIT");
			// The lowest machine of this site holding the software; staying below 950 leaves out
			// the other site's machine.
			long machine = Convert.ToInt64(Db.Value("SELECT MIN(MachineID) FROM NS_InstalledSoftware WHERE MachineID < 950 AND SoftwareID = " + id));
			Db.Execute("INSERT INTO " + Db.Name + ".NS_MachineScans (MachineID, ScanID, StatusEnumID, SubStatusEnumID) VALUES (" + machine + ", " + ScanTests.SaveScan(Db, "OTHER", 1, -60) + ", 1, 0)");

			Run("LicencesScript", id.ToString(), machine.ToString(), software["Installed"].ToString());
			Assert.Equal("3|12.5", Db.Query("SELECT CONCAT(LicenseCount, '|', CostPerLicense + 0) FROM NS_SoftwareLicensing WHERE SoftwareID = " + id + " AND SiteID = " + Site).Rows[0][0]);
			// the other site's assignment stays, auto-assign added up to 3 in this site
			Assert.Equal(1L, Convert.ToInt64(Db.Value("SELECT COUNT(*) FROM NS_AssignedLicenses WHERE MachineID = 950")));
			// This site ends with as many assignments as the smaller of 3 licences and its
			// installs.
			Assert.Equal(Math.Min(3L, Convert.ToInt64(software["Installed"])), Convert.ToInt64(Db.Value("SELECT COUNT(*) FROM NS_AssignedLicenses WHERE MachineID <> 950 AND SoftwareID = " + id)));
		}

		static void LicencesScript(Gui gui)
		{
			frmMain main = Open(gui, "Inventory:Licenses");
			ucSoftwareLicenses licences = (ucSoftwareLicenses)gui.Call(() => GuiTests.Page(main));
			UltraGridRow row = Row(gui, licences, "gridSoftware", "ID", gui.Args[0]);
			gui.Do(delegate
			{
				row.Cells["Licensed"].Value = 3;
				row.Cells["Cost"].Value = 12.5;
			});
			// The cell-change handler is called directly after the cells are set in code.
			gui.Invoke(licences, "gridSoftware_CellChange", null, null);
			gui.Start(licences, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Software licenses saved: Software licenses saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			row = Row(gui, licences, "gridSoftware", "ID", gui.Args[0]);
			Assert.Equal("3|12.5", gui.Call(() => row.Cells["Licensed"].Value + "|" + Convert.ToDouble(row.Cells["Cost"].Value)));

			// one computer ticked and saved: one row per computer, the other site's keeps its licence
			gui.Invoke(main, "ShowContent", "Inventory:AssignedLicenses");
			ucAssignedLicenses assigned = (ucAssignedLicenses)gui.Call(() => GuiTests.Page(main));
			UltraComboEditor software = (UltraComboEditor)gui.Get(assigned, "cboSoftware");
			// Choosing the software by value fills gridComputers with the site's computers holding
			// it.
			gui.Do(() => software.Value = long.Parse(gui.Args[0]));
			UltraGrid grid = (UltraGrid)gui.Get(assigned, "gridComputers");
			// The machine appears once, although it also has the failed scan the fact added.
			Assert.Equal(1, gui.Call(() => grid.Rows.Cast<UltraGridRow>().Count(r => r.Cells["MachineID"].Value.ToString() == gui.Args[1])));
			UltraGridRow computer = Row(gui, assigned, "gridComputers", "MachineID", gui.Args[1]);
			gui.Do(() => computer.Cells["Assigned"].Value = true);
			gui.Invoke(assigned, "gridComputers_CellChange", null, null);
			gui.Start(assigned, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Assigned licenses saved: Assigned licenses saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			// The totals label joins its three counts with five spaces each.
			Assert.Equal("Installed: " + gui.Args[2] + "     Licenses: 3     Assigned: 1", Text(gui, assigned, "lblTotals"));

			// auto-assign counts the licences already held: none more for a total of 1, then up to the licence count
			gui.Do(() => ((NumericUpDown)Gui.Member_(assigned, "numAutoAssign")).Value = 1);
			gui.Start(assigned, "btnAutoAssign_Click", null, EventArgs.Empty);
			Assert.StartsWith("Auto assign: No licenses were assigned.", gui.Answer(DialogResult.OK));
			gui.Finish();
			// Invoked again with no box expected, it fills up to the smaller of 3 licences and the
			// installs, for example 3 when five machines hold the software.
			gui.Invoke(assigned, "btnAutoAssign_Click", null, EventArgs.Empty);
			Assert.Equal("Installed: " + gui.Args[2] + "     Licenses: 3     Assigned: " + Math.Min(3, int.Parse(gui.Args[2])), Text(gui, assigned, "lblTotals"));
			// and the licence page counts them at once
			gui.Invoke(main, "ShowContent", "Inventory:Licenses");
			row = Row(gui, licences, "gridSoftware", "ID", gui.Args[0]);
			// The licence page's Assigned column is read again after ShowContent, so it reflects
			// the auto-assign at once.
			Assert.Equal(Math.Min(3, int.Parse(gui.Args[2])).ToString(), gui.Call(() => Convert.ToString(row.Cells["Assigned"].Value)));
		}

		[Fact]
		public void ComputerDetailsShowTheScanAndSaveTheNotes()
		{
			Scanned();
			// Machines below 900 leave out the ones facts insert by hand, such as 950.
			long machine = Convert.ToInt64(Db.Value("SELECT MIN(MachineID) FROM NS_InstalledSoftware WHERE MachineID < 900"));
			string name = (string)Db.Value("SELECT MIN(s.Name) FROM NS_Software s JOIN NS_InstalledSoftware i ON i.SoftwareID = s.ID WHERE i.MachineID = " + machine);
			Run("ComputerScript", machine.ToString(), (string)Db.Value("SELECT Target FROM NS_Machines WHERE ID = " + machine), name);
			Assert.Equal("Checked by IT", Db.Value("SELECT PCFreeText FROM NS_FreeText WHERE MachineID = " + machine));
		}

		static void ComputerScript(Gui gui)
		{
			frmMain main = Open(gui, "Inventory:Computers");
			// ShowComputer loads the machine before its page is shown.
			gui.Do(() => main.ComputerInfoControl.ShowComputer(long.Parse(gui.Args[0])));
			gui.Invoke(main, "ShowContent", "Inventory:ComputerInfo");
			ucComputerInfo page = (ucComputerInfo)gui.Call(() => GuiTests.Page(main));
			Assert.Equal(gui.Args[1], Text(gui, page, "lblTarget"));
			Assert.StartsWith("Results of the scan started", Text(gui, page, "lblLastScan"));
			Assert.True(gui.Call(() => ((UltraGrid)Gui.Member_(page, "gridResults")).Rows.Count > 0));
			// Row throws unless exactly one software row has that name, so this call is itself the
			// check.
			Row(gui, page, "gridSoftware", "Software", gui.Args[2]);

			SetText(gui, page, "txtNotes", "Checked by IT");
			// Apply writes the notes and Reset reloads them, so the text seen comes back from the
			// database.
			gui.Invoke(page, "btnApply_Click", null, EventArgs.Empty);
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Checked by IT", Text(gui, page, "txtNotes"));
		}

		[Fact]
		public void StandardsReportListsTheBreachesOfTheGroupScan()
		{
			long scan = Scanned();
			DataRow software = Db.Query("SELECT s.ID, s.Name, COUNT(DISTINCT i.MachineID) AS Installed FROM NS_Software s JOIN NS_InstalledSoftware i ON i.SoftwareID = s.ID GROUP BY s.ID, s.Name ORDER BY s.Name LIMIT 1").Rows[0];
			// With Required set to 'N', each machine holding the software should appear in the
			// report as a prohibited software breach.
			Db.Execute("INSERT INTO " + Db.Name + ".NS_StandardsMembers (StandardID, SiteID, SoftwareID, Required) VALUES (0, " + Site + ", " + software["ID"] + ", 'N')");
			Run("StandardsReportScript", scan.ToString(), software["Name"].ToString(), software["Installed"].ToString());
		}

		static void StandardsReportScript(Gui gui)
		{
			frmMain main = Open(gui, "Reports:Standards");
			ucStandardsReport page = (ucStandardsReport)gui.Call(() => GuiTests.Page(main));
			gui.Do(() => ((UltraComboEditor)Gui.Member_(page, "cboScan")).Value = long.Parse(gui.Args[0]));
			UltraGrid grid = (UltraGrid)gui.Get(page, "gridBreaches");
			// The breaches for that software must number exactly its installs.
			Assert.Equal(int.Parse(gui.Args[2]), gui.Call(() => grid.Rows.Cast<UltraGridRow>().Count(r => r.Cells["Software"].Text == gui.Args[1] && r.Cells["Breach"].Text == "Prohibited software installed")));
			// The summary starts with the total row count, for example "12 breaches: " for twelve
			// rows.
			Assert.StartsWith(gui.Call(() => grid.Rows.Count) + " breaches: ", Text(gui, page, "lblSummary"));
		}

		[Fact]
		public void AboutShowsTheLicenceAndServiceSettingsReachTheNextScan()
		{
			Run("AboutScript");
			// FIELD fixes the order of the four values inside GROUP_CONCAT, so the string reads
			// thread manager, max threads, initial threads and timeout; the unticked thread
			// manager is stored as N.
			Assert.Equal("N|6|3|480", Db.Query("SELECT GROUP_CONCAT(ParamValue ORDER BY FIELD(ParamKey, 'THREADMANAGER', 'MAXTHREADS', 'INITIALTHREADCOUNT', 'MAXTIMEOUT') SEPARATOR '|') FROM NS_Settings WHERE ParamKey IN ('THREADMANAGER', 'MAXTHREADS', 'INITIALTHREADCOUNT', 'MAXTIMEOUT') AND SiteID = " + Site).Rows[0][0]);
			// A scan of this machine runs with the new settings, and the service log must show
			// threads starting without timeout management.
			ScanAndWait("WORKGROUP\\" + Environment.MachineName.ToUpper(), 5);
			Assert.Contains("Initializing threads without active timeout management", m_service.Host.Log);
		}

		static void AboutScript(Gui gui)
		{
			frmMain main = Open(gui, "GettingStarted");
			// The about page opens in its own form, so ShowContent is started, the form is awaited
			// by name, and Finish follows its closing.
			gui.Start(main, "ShowContent", "Help:About");
			Form about = gui.WaitForm("frmAbout");
			// the dialog takes the size of the page it shows (its width scaled with the font, as every form's)
			Assert.Equal(456, gui.Call(() => main.AboutControl.Height));
			Assert.Equal("Evaluation", Text(gui, main.AboutControl, "lblLicenseType"));
			Assert.Equal("10", Text(gui, main.AboutControl, "lblProductLimit"));
			Assert.NotEqual("", Text(gui, main.AboutControl, "lblServiceVersion"));
			Assert.True(gui.Call(() => ((DataGridView)Gui.Member_(main.AboutControl, "gridCounts")).Rows.Count > 0));
			gui.Close(about);
			gui.Finish();

			gui.Start(main, "ShowContent", "Service:ServerSettings");
			// Service settings open in the same dialog form, hosting main.ServerSettings.
			Form settings = gui.WaitForm("frmAbout");
			ucServerSettings page = main.ServerSettings;
			Assert.Equal(272, gui.Call(() => page.Height));
			gui.Do(delegate
			{
				((NumericUpDown)Gui.Member_(page, "numMaxThreads")).Value = 6;
				((NumericUpDown)Gui.Member_(page, "numInitialThreads")).Value = 3;
				((CheckBox)Gui.Member_(page, "chkThreadManager")).Checked = false;
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Service settings saved: Service settings saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Close(settings);

			// shown again when the dialog opens next
			gui.Start(main, "ShowContent", "Service:ServerSettings");
			settings = gui.WaitForm("frmAbout");
			// Opening the dialog again reloads the saved values into the same page instance.
			Assert.Equal("6|3|False", gui.Call(() => ((NumericUpDown)Gui.Member_(page, "numMaxThreads")).Value + "|" + ((NumericUpDown)Gui.Member_(page, "numInitialThreads")).Value + "|" + ((CheckBox)Gui.Member_(page, "chkThreadManager")).Checked));
			gui.Close(settings);
			gui.Finish();
		}

		[Fact]
		public void SupportSendsTheMessageThroughTheService()
		{
			using (SmtpSink smtp = new SmtpSink())
			{
				// The existing server and port rows are deleted first, so only the sink's loopback
				// address and port remain for the service.
				Db.Execute("DELETE FROM " + Db.Name + ".NS_Settings WHERE ParamKey IN ('EMAIL_SERVER', 'EMAIL_PORT')");
				foreach (string[] setting in new string[][] { new string[] { "EMAIL_SERVER", "127.0.0.1" }, new string[] { "EMAIL_PORT", smtp.Port.ToString() } })
					Db.Execute("INSERT INTO " + Db.Name + ".NS_Settings (SiteID, ParamKey, ParamValue) VALUES (" + Site + ", '" + setting[0] + "', '" + setting[1] + "')");
				Run("SupportScript");
				string mail;
				// Single requires exactly one support message among those captured; the list is
				// read under a lock on itself.
				lock (smtp.Messages)
					mail = smtp.Messages.Single(m => m.Contains("Subject: iQNetScan Support Request"));
				Assert.Contains("helper@example.com", mail);
				Assert.Contains("The scan stops", mail);
				// The log is attached as a named file part of the message.
				Assert.Contains("filename=\"iQNetScan Service.log\"", mail);
			}
		}

		static void SupportScript(Gui gui)
		{
			frmMain main = Open(gui, "GettingStarted");
			gui.Start(main, "ShowContent", "Help:Support");
			Form support = gui.WaitForm("frmSupport");
			SetText(gui, support, "txtReply", "helper@example.com");
			SetText(gui, support, "txtMessage", "The scan stops");
			gui.Do(() => ((CheckBox)Gui.Member_(support, "chkAttachLog")).Checked = true);
			// Send reports success in a message box, so it is started and answered.
			gui.Start(support, "btnSend_Click", null, EventArgs.Empty);
			Assert.Equal("Support request sent: Your support request has been sent.", gui.Answer(DialogResult.OK));
			gui.Finish();
			// After a successful send, the support form is no longer visible.
			Assert.False(gui.Call(() => support.Visible));
		}
	}
}
