/*
 * Runs the scanner's report windows end to end and checks what they show against the same figures
 * queried straight from the test database. The constructor seeds the shared database once per
 * service fixture with two saved scans, a group, a risk rating, a prohibition, a category, licence
 * costs and an assigned licence. Each fact builds its expected lines with SQL in the test process,
 * then passes them by position to a static script method through Gui.Run. Each script opens a
 * report, reads the rendered page with Shown, filters it with Lines, and compares the result,
 * sorted ordinally and joined by newlines, to expected rows sorted the same way by Rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The report windows on a scanned network: PC01 scanned first, then the whole workgroup.
	/// Adobe Reader 9 (on the local machine) is high risk and prohibited; WinZip and Office cost
	/// licences, and PC01 has the one Office licence.
	/// </summary>
	[Collection("Service")]
	public class GuiReportsTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;
		/// <summary>
		/// Guards the one-time seeding below, because the static fields are shared by every
		/// instance the test runner builds.
		/// </summary>
		static readonly object s_lock = new object();
		/// <summary>
		/// The fixture the database was last seeded for; a different GuiService instance triggers
		/// the seeding again.
		/// </summary>
		static GuiService s_scanned;
		/// <summary>
		/// IDs of the two saved scans: s_first covers PC01 alone and s_second covers group 300; the
		/// comparison test relies on this order.
		/// </summary>
		static long s_first, s_second;

		public GuiReportsTests(GuiService Service)
		{
			m_service = Service;
			// The whole seeding runs under the lock, so a second constructor waits rather than
			// seeing half-seeded data.
			lock (s_lock)
				if (s_scanned != Service)
				{
					string scanner = (string)Db.Value("SELECT ScannerID FROM IQ_Servers");
					// The PC01 scan is saved first, so its ID is lower; the ORDER BY ID checks
					// below depend on that.
					s_first = ScanTests.SaveScan(Db, scanner, 1, -2, "WORKGROUP\\PC01", 5);
					// Group 300 holds the WORKGROUP target, which lets the second scan be saved
					// against the group's ID as a string.
					Db.Execute("INSERT INTO " + Db.Name + ".NS_Groups (ID, SiteID, Name) VALUES (300, 1, 'Workgroup'); INSERT INTO " + Db.Name + ".NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (300, 'WORKGROUP', 4)");
					s_second = ScanTests.SaveScan(Db, scanner, 1, -1, "300", 9);
					// Only the second scan is awaited; the assertion after it requires both
					// outcomes, in ID order, to read Completed.
					ServiceHost.WaitFor(() => "Completed".Equals(Db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + s_second)), "the group's scan");
					Assert.Equal("Completed Completed", Db.Value("SELECT GROUP_CONCAT(Outcome ORDER BY ID SEPARATOR ' ') FROM NS_Scans WHERE ID IN (" + s_first + ", " + s_second + ")"));
					// the local machine read in full by the second scan
					Db.Execute("UPDATE " + Db.Name + ".NS_MachineScans ms JOIN " + Db.Name + ".NS_Machines m ON m.ID = ms.MachineID SET ms.SubStatusEnumID = 0, ms.Error = NULL WHERE ms.ScanID = " + s_second + " AND m.Target = 'WORKGROUP\\\\" + Environment.MachineName.ToUpper() + "'");
					// Risk rows and standards rows are keyed by software name, so a title missing
					// from NS_Software inserts nothing and the later counts change.
					Db.Execute("INSERT INTO " + Db.Name + ".NS_RiskMembers (SoftwareID, RiskType) SELECT ID, 2 FROM " + Db.Name + ".NS_Software WHERE Name = 'Adobe Reader 9'");
					// Required 'N' on the title's standards row is what the reports count as the
					// single prohibited breach.
					Db.Execute("INSERT INTO " + Db.Name + ".NS_StandardsMembers (StandardID, SiteID, SoftwareID, Required) SELECT 0, 1, ID, 'N' FROM " + Db.Name + ".NS_Software WHERE Name = 'Adobe Reader 9'");
					Db.Execute("INSERT INTO " + Db.Name + ".NS_SoftwareCategories (ID, Name) VALUES (50, 'Archivers'); UPDATE " + Db.Name + ".NS_Software SET SoftwareCategoryID = 50 WHERE Name = 'WinZip 11.1'");
					// IF picks per title: the archiver gets 0 licences at 29.5 each and the other
					// title gets 1 licence at 400.
					Db.Execute("INSERT INTO " + Db.Name + ".NS_SoftwareLicensing (SoftwareID, SiteID, LicenseCount, CostPerLicense) SELECT ID, 1, IF(Name = 'WinZip 11.1', 0, 1), IF(Name = 'WinZip 11.1', 29.5, 400) FROM " + Db.Name + ".NS_Software WHERE Name IN ('WinZip 11.1', 'Microsoft Office Enterprise 2007')");
					// The doubled backslash in the C# literal reaches the SQL as an escaped single
					// backslash, matching the stored target.
					Db.Execute("INSERT INTO " + Db.Name + ".NS_AssignedLicenses (MachineID, SoftwareID) SELECT m.ID, s.ID FROM " + Db.Name + ".NS_Machines m, " + Db.Name + ".NS_Software s WHERE m.Target = 'WORKGROUP\\\\PC01' AND s.Name = 'Microsoft Office Enterprise 2007'");
					// Set last, so a failing step leaves the fixture unmarked and the next
					// constructor seeds again.
					s_scanned = Service;
				}
		}

		TestDatabase Db { get { return m_service.Database; } }

		void Run(string Script, params string[] Args)
		{
			// The script name and string arguments go to the GUI at the host's folder and port;
			// the script reads them as gui.Args in the same order.
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>The rows of a query, their cells joined by " | ", sorted.</summary>
		List<string> Rows(string Sql)
		{
			// DBNull cells join as empty text, so a NULL column leaves an empty field between
			// separators.
			List<string> rows = Db.Query(Sql).Rows.Cast<DataRow>().Select(r => string.Join(" | ", r.ItemArray)).ToList();
			// Ordinal sorting matches Lines, so expected and shown lists line up whatever the
			// culture.
			rows.Sort(StringComparer.Ordinal);
			return rows;
		}

		/// <summary>
		/// What the report window shows, once shown: "Name: value" for each parameter and
		/// "Table: cell | cell" for each row; the window is closed.
		/// </summary>
		static List<string> Shown(Gui gui, string Window)
		{
			Form window = gui.WaitForm(Window);
			// Reads the report viewer's private page member, where the rendered report is laid out
			// as controls.
			Control page = (Control)Gui.Member_(gui.Get(window, "crystalReportViewer1"), "m_page");
			// One control alone means the report is not laid out yet, so reading waits for a
			// second one.
			gui.WaitFor(() => page.Controls.Count > 1, "the report");
			List<string> lines = gui.Call(delegate
			{
				List<string> shown = new List<string>();
				string table = null;
				// Controls are walked from last to first, so each caption is reached before the
				// grids that follow it and names their rows.
				for (int i = page.Controls.Count - 1; i >= 0; i--)
				{
					DataGridView grid = page.Controls[i] as DataGridView;
					if (grid == null)
					{
						// The table name is the caption's first word; a caption "Machines list"
						// prefixes its grid rows with "Machines: ".
						table = page.Controls[i].Text.Split(' ')[0];
						// Every non-empty caption line is kept too, which is where the "Name:
						// value" parameter lines come from.
						shown.AddRange(page.Controls[i].Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
					}
					else
						foreach (DataGridViewRow row in grid.Rows)
							shown.Add(table + ": " + string.Join(" | ", row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value))));
				}
				return shown;
			});
			// Closing the viewer lets the next report in the same script open a fresh window under
			// the same name.
			gui.Close(window);
			return lines;
		}

		/// <summary>The shown lines that start with Prefix (the prefix dropped), sorted.</summary>
		static List<string> Lines(List<string> Shown, string Prefix)
		{
			// Filtering by prefix keeps only one table's rows; a prefix that matches nothing gives
			// an empty list.
			List<string> lines = Shown.Where(l => l.StartsWith(Prefix)).Select(l => l.Substring(Prefix.Length)).ToList();
			lines.Sort(StringComparer.Ordinal);
			return lines;
		}

		static UltraGridRow Row(UltraGrid grid, long Scan)
		{
			// Group-by rows are skipped so grouping cannot hide the scan's row; First throws if no
			// row has the ID.
			return grid.Rows.GetAllNonGroupByRows().Cast<UltraGridRow>().First(r => Convert.ToInt64(r.Cells["ID"].Value) == Scan);
		}

		/// <summary>Chooses a report in the Action list of the scan's row on the results page.</summary>
		static void Choose(Gui gui, ucResults results, long Scan, string Report)
		{
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			UltraGridCell action = gui.Call(() => Row(grid, Scan).Cells["Action"]);
			// Setting the Action cell alone does nothing; the close-up handler started next reads
			// it and opens the report.
			gui.Do(() => action.Value = Report);
			gui.Start(results, "gridResults_AfterCellListCloseUp", grid, new CellEventArgs(action));
		}

		static string Date(object Time)
		{
			// Formats a database time the way the report parameters print it, to the minute, so
			// seconds never enter the comparison.
			return ((DateTime)Time).ToString("dd MMM yyyy HH:mm");
		}

		[Fact]
		public void SummaryAndSoftwareReportsShowTheScanChosenOnTheResultsPage()
		{
			string scan = s_second.ToString();
			DataRow times = Db.Query("SELECT ScheduledTime, StartTime, EndTime FROM NS_Scans WHERE ID = " + scan).Rows[0];
			// Counts the second scan's machines by SubStatusEnumID; the format below maps 0, 1, 3
			// and 2 to Scanned, Partial, Verified and NotVerified.
			Func<int, object> state = sub => Db.Value("SELECT COUNT(*) FROM NS_MachineScans WHERE SubStatusEnumID = " + sub + " AND ScanID = " + scan);
			// Parameters are joined with '|' so the script can split them into separate "Name:
			// value" lines.
			string parameters = string.Format("ScheduledTime: {0}|StartTime: {1}|EndTime: {2}|Outcome: Completed|High: {3}|Medium: 0|Low: 0|Acceptable: 0|Scanned: {4}|Partial: {5}|Verified: {6}|NotVerified: {7}",
				Date(times[0]), Date(times[1]), Date(times[2]),
				Db.Value("SELECT COUNT(*) FROM NS_MachineScans ms JOIN NS_InstalledSoftware i ON i.MachineID = ms.MachineID JOIN NS_RiskMembers r ON r.SoftwareID = i.SoftwareID WHERE ms.SubStatusEnumID = 0 AND r.RiskType = 2 AND ms.ScanID = " + scan),
				state(0), state(1), state(3), state(2));
			// the machines the scan read, those that failed with their error
			string read = "FROM NS_MachineScans ms JOIN NS_Machines m ON m.ID = ms.MachineID WHERE ms.ScanID = " + scan + " AND EXISTS (SELECT * FROM NS_Results r WHERE r.ScanID = ms.ScanID AND r.MachineID = ms.MachineID AND r.WMIPropertyID IN (0, 113, 526, 112, 260, 265, 18, 209))";
			// Builds a correlated subquery for one property of the outer machine; MAX picks a
			// single value if several results exist.
			Func<int, string> value = id => "(SELECT MAX(v.ResultValue) FROM NS_Results r JOIN NS_ResultValues v ON v.ID = r.ResultValueID WHERE r.ScanID = ms.ScanID AND r.MachineID = ms.MachineID AND r.WMIPropertyID = " + id + ")";
			// Whole units of 1048576 are kept by FLOOR, so 2147483648 becomes 2048Mb;
			// SUBSTRING_INDEX keeps the text before the first comma.
			List<string> machines = Rows("SELECT m.Target, " + value(113) + ", CONCAT(" + value(526) + ", 'Mhz'), CONCAT(FLOOR(" + value(112) + " / 1048576), 'Mb'), " + value(260) + ", " + value(265) + ", " + value(18) + ", SUBSTRING_INDEX(" + value(209) + ", ',', 1) " + read + " AND ms.SubStatusEnumID = 0");
			List<string> failures = Rows("SELECT m.Target, ms.Error " + read + " AND ms.SubStatusEnumID <> 0");
			// each title with the computers it is on, of the computers with known software
			string installs = "FROM NS_Results r JOIN NS_ResultInstances i ON i.ID = r.ResultInstanceID JOIN NS_Software s ON s.Name = i.Instance WHERE r.ScanID = " + scan;
			// Each row holds the title, the machines it is on, all machines with any known title,
			// its assigned licences, and 'P' for the prohibited one.
			List<string> software = Rows("SELECT s.Name, COUNT(DISTINCT r.MachineID), (SELECT COUNT(DISTINCT r.MachineID) " + installs + "), (SELECT COUNT(*) FROM NS_AssignedLicenses a WHERE a.SoftwareID = s.ID), IF(s.Name = 'Adobe Reader 9', 'P', '') " + installs + " GROUP BY s.ID, s.Name");
			// Requires at least one failed machine, so the Failures comparison is not made against
			// an empty list.
			Assert.Contains(failures, f => f.StartsWith("WORKGROUP\\PC02 | "));
			// The last argument is the first machine, in ordinal order, with the prohibited title;
			// Replace inserts the machine join ahead of WHERE.
			Run("ReportsSummaryScript", scan, parameters, string.Join("\n", machines), string.Join("\n", failures), string.Join("\n", software), Rows("SELECT m.Target " + installs.Replace("WHERE", "JOIN NS_Machines m ON m.ID = r.MachineID WHERE") + " AND s.Name = 'Adobe Reader 9'")[0]);
		}

		static void ReportsSummaryScript(Gui gui)
		{
			// Args hold, in order, the scan ID, parameters, machines, failures, software and the
			// prohibited title's machine.
			long scan = long.Parse(gui.Args[0]);
			frmMain main = GuiTests.Open(gui, "Reports:Results");
			ucResults results = (ucResults)gui.Call(() => GuiTests.Page(main));

			Choose(gui, results, scan, "Summary");
			List<string> shown = Shown(gui, "frmReports");
			gui.Finish();
			foreach (string parameter in gui.Args[1].Split('|'))
				Assert.Contains(parameter, shown);
			Assert.Contains("High: 1", shown);
			Assert.Contains("ShowMachines: Y", shown);
			Assert.Contains("ShowFailures: Y", shown);
			Assert.Equal(gui.Args[2], string.Join("\n", Lines(shown, "Machines: ")));
			Assert.Equal(gui.Args[3], string.Join("\n", Lines(shown, "Failures: ")));
			// The main form's cursor must be back to Default once the report has been shown.
			Assert.Equal(Cursors.Default, gui.Call(() => main.Cursor));

			Choose(gui, results, scan, "Software");
			shown = Shown(gui, "frmReports");
			gui.Finish();
			foreach (string parameter in gui.Args[1].Split('|'))
				Assert.Contains(parameter, shown);
			Assert.Equal(gui.Args[4], string.Join("\n", Lines(shown, "Summary: ")));
			// Split counts the expected software lines; an empty argument would still count as
			// one.
			Assert.Contains("SoftwareCount: " + gui.Args[4].Split('\n').Length, shown);
			Assert.Contains("MandatoryBreaches: 0", shown);
			Assert.Contains("ProhibitedBreaches: 1", shown);
			// The shown prohibited row pairs the machine passed as the last argument with the
			// title.
			Assert.Equal(gui.Args[5] + " | Adobe Reader 9", string.Join("\n", Lines(shown, "Prohibited: ")));
		}
	
		/// <summary>The shown lines of a scan's results report: the computers' result rows.</summary>
		List<string> Results(string Scan, string Where)
		{
			// RIGHT drops the first six characters of the class name; a ten-character name keeps
			// its last four.
			return Rows("SELECT ms.StatusEnumID, m.Target, RIGHT(c.Name, CHAR_LENGTH(c.Name) - 6), i.Instance, p.Property, v.ResultValue FROM NS_Results r JOIN NS_ResultInstances i ON i.ID = r.ResultInstanceID JOIN NS_ResultValues v ON v.ID = r.ResultValueID JOIN NS_Machines m ON m.ID = r.MachineID JOIN NS_MachineScans ms ON ms.MachineID = m.ID AND ms.ScanID = r.ScanID JOIN NS_WMIProperties p ON p.ID = r.WMIPropertyID JOIN NS_WMIClasses c ON c.ID = p.WMIClassID WHERE r.ScanID = " + Scan + " AND " + Where);
		}

		[Fact]
		public void ResultsReportShowsTheComputersChosenInTheTree()
		{
			string scan = s_second.ToString();
			string pc01 = Db.Value("SELECT ID FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC01'").ToString();
			// Targets are lower-cased to match the tree's node text; pc01 is the machine ID that
			// the script uses as a node key.
			Run("ReportsResultsScript", scan, string.Join("\n", Rows("SELECT DISTINCT LOWER(m.Target) FROM NS_MachineScans ms JOIN NS_Machines m ON m.ID = ms.MachineID WHERE ms.ScanID = " + scan)), pc01,
				string.Join("\n", Results(scan, "m.ID = " + pc01 + " AND (p.ID < 592 OR p.ID > 604) AND p.ID NOT IN (664, 665, 666, 667, 668)")), string.Join("\n", Results(scan, "TRUE")));
		}

		static void ReportsResultsScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Reports:Results");
			Choose(gui, (ucResults)gui.Call(() => GuiTests.Page(main)), long.Parse(gui.Args[0]), "Results");
			Form choice = gui.WaitForm("frmComputerTree");
			UltraTree tree = (UltraTree)gui.Get(choice, "treeTargets");
			// the computers of the scan under their domain
			Assert.Equal(gui.Args[1], gui.Call(() => string.Join("\n", tree.Nodes.Cast<UltraTreeNode>().SelectMany(d => d.Nodes.Cast<UltraTreeNode>().Select(c => d.Text + "\\" + c.Text)).OrderBy(t => t, StringComparer.Ordinal))));
			gui.Start(choice, "btnApply_Click", null, EventArgs.Empty);
			// Apply with nothing checked shows a message box; Answer closes it with OK and returns
			// its text.
			Assert.Equal("No Computers Selected: Please select at least one computer to be included in this report", gui.Answer(DialogResult.OK));
			gui.Finish();

			// one computer, without its software
			gui.Do(() => tree.Nodes["workgroup"].Nodes[gui.Args[2]].CheckedState = CheckState.Checked);
			// One checked child out of several leaves the domain node Indeterminate.
			Assert.Equal(CheckState.Indeterminate, gui.Call(() => tree.Nodes["workgroup"].CheckedState));
			gui.Start(choice, "btnApply_Click", null, EventArgs.Empty);
			List<string> shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Contains("Description: This report details results for 1 computer.", shown);
			Assert.Contains("All software has been excluded", shown);
			Assert.Contains("Outcome: Completed", shown);
			Assert.Equal(gui.Args[3], string.Join("\n", Lines(shown, "Table1: ")));

			// the whole domain, with the software
			gui.Do(() => { tree.Nodes["workgroup"].CheckedState = CheckState.Checked; ((UltraCheckEditor)Gui.Member_(choice, "chkIncludeSoftware")).Checked = true; });
			gui.Start(choice, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			// The computer count comes from the number of expected targets in the tree.
			Assert.Contains("Description: This report details results for " + gui.Args[1].Split('\n').Length + " computers.", shown);
			Assert.Contains("All software has been included", shown);
			Assert.Equal(gui.Args[4], string.Join("\n", Lines(shown, "Table1: ")));
			gui.Close(choice);
		}

		/// <summary>Each title of a scan with the number of computers it is on.</summary>
		Dictionary<string, long> Titles(long Scan)
		{
			// Counts distinct machines per title, so one machine with several result rows for a
			// title counts once.
			return Db.Query("SELECT s.Name, COUNT(DISTINCT r.MachineID) FROM NS_Results r JOIN NS_ResultInstances i ON i.ID = r.ResultInstanceID JOIN NS_Software s ON s.Name = i.Instance WHERE r.ScanID = " + Scan + " GROUP BY s.Name")
				.Rows.Cast<DataRow>().ToDictionary(r => (string)r[0], r => Convert.ToInt64(r[1]));
		}

		[Fact]
		public void ComparisonsShowWhatChangedFromTheFirstScanToTheSecond()
		{
			Dictionary<string, long> first = Titles(s_first), second = Titles(s_second);
			// A title missing from a scan counts 0: on 1 machine first and 3 second gives "title |
			// 2"; only in the first on 1 gives "title | -1".
			List<string> software = first.Keys.Union(second.Keys).Select(n => new { n, d = (second.ContainsKey(n) ? second[n] : 0) - (first.ContainsKey(n) ? first[n] : 0) })
				.Where(c => c.d != 0).Select(c => c.n + " | " + c.d).OrderBy(t => t, StringComparer.Ordinal).ToList();
			// An empty difference would let the Software comparison pass without checking
			// anything.
			Assert.NotEmpty(software);
			// Rows are ordered by ID, so index 0 is the first scan and gets the suffix 1.
			string times = string.Join("|", Db.Query("SELECT ID, ScheduledTime, Outcome FROM NS_Scans WHERE ID IN (" + s_first + ", " + s_second + ") ORDER BY ID").Rows.Cast<DataRow>()
				.Select((r, i) => "ScheduledTime" + (i + 1) + ": " + Date(r[1]) + "|Outcome" + (i + 1) + ": " + r[2]));
			// the computers the second scan read that the first did not
			List<string> added = Rows("SELECT DISTINCT CONCAT(m.Target, ' | 0 | Not Compared | 0 | Not Present in Scan |  | Not Present | Present') FROM NS_Results r JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID = " + s_second + " AND r.MachineID NOT IN (SELECT MachineID FROM NS_Results WHERE ScanID = " + s_first + ")");
			Run("ReportsCompareScript", s_first.ToString(), s_second.ToString(), times, string.Join("\n", software), string.Join("\n", added), "WORKGROUP\\" + Environment.MachineName.ToUpper());
		}

		static void ReportsCompareScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Reports:Results");
			ucResults results = (ucResults)gui.Call(() => GuiTests.Page(main));
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			UltraComboEditor compare = (UltraComboEditor)gui.Get(results, "cboCompareReports");
			// Both scans are ticked in the grid before the comparison is started, and the combo
			// text picks which comparison runs.
			gui.Do(() => { Row(grid, long.Parse(gui.Args[0])).Cells["Check"].Value = true; Row(grid, long.Parse(gui.Args[1])).Cells["Check"].Value = true; compare.Text = "Software"; });
			gui.Start(results, "picCompareScans_Click", null, EventArgs.Empty);
			List<string> shown = Shown(gui, "frmReports");
			gui.Finish();
			foreach (string parameter in gui.Args[2].Split('|'))
				Assert.Contains(parameter, shown);
			Assert.Equal(gui.Args[3], string.Join("\n", Lines(shown, "Software: ")));
			// Adobe Reader, prohibited, came with the local machine: a breach of the second scan only
			Assert.Equal("5 | " + gui.Args[5] + " | Adobe Reader 9", string.Join("\n", Lines(shown, "Breaches: ")));

			gui.Do(() => compare.Text = "Results");
			gui.Start(results, "picCompareScans_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			foreach (string parameter in gui.Args[2].Split('|'))
				Assert.Contains(parameter, shown);
			List<string> rows = Lines(shown, "Table1: ");
			// Only containment is checked, so the results comparison may hold rows for other
			// machines too.
			foreach (string row in gui.Args[4].Split('\n'))
				Assert.Contains(row, rows);
		}

		/// <summary>
		/// The financial report's summary of the titles that cost a licence, their installs counted
		/// on the computers of Where.
		/// </summary>
		List<string> Costs(string Where)
		{
			// The machine filter sits in the LEFT JOIN, so titles installed nowhere inside it stay
			// with COUNT 0: 0 installs against 1 licence at 400 gives -400; the signed cast keeps
			// that difference signed.
			return Rows("SELECT s.Name, l.LicenseCount, COUNT(m.ID), l.CostPerLicense, (COUNT(m.ID) - CAST(l.LicenseCount AS SIGNED)) * l.CostPerLicense FROM NS_SoftwareLicensing l JOIN NS_Software s ON s.ID = l.SoftwareID LEFT JOIN NS_InstalledSoftware i ON i.SoftwareID = s.ID LEFT JOIN NS_Machines m ON m.ID = i.MachineID AND " + Where + " WHERE l.CostPerLicense >= 0.01 GROUP BY s.ID, s.Name, l.LicenseCount, l.CostPerLicense");
		}

		[Fact]
		public void FinancialReportShowsTheCostOfTheInstallsWithinItsCriteria()
		{
			string local = "WORKGROUP\\" + Environment.MachineName.ToUpper();
			// installs without a licence assigned to their computer
			List<string> unlicensed = Rows("SELECT m.Target, s.Name, l.CostPerLicense FROM NS_InstalledSoftware i JOIN NS_Machines m ON m.ID = i.MachineID JOIN NS_Software s ON s.ID = i.SoftwareID JOIN NS_SoftwareLicensing l ON l.SoftwareID = s.ID WHERE l.CostPerLicense >= 0.01 AND NOT EXISTS (SELECT * FROM NS_AssignedLicenses a WHERE a.MachineID = m.ID AND a.SoftwareID = s.ID)");
			// Only the archiver install lacks an assigned licence; the other title on PC01 has the
			// licence assigned in the constructor.
			Assert.Equal(new string[] { "WORKGROUP\\PC01 | WinZip 11.1 | 29.5" }, unlicensed);
			// The target literal doubles its backslash for SQL, and the lower-cased name is the
			// tree key used by the script.
			Run("ReportsFinancialScript", string.Join("\n", Costs("TRUE")), string.Join("\n", unlicensed), string.Join("\n", Costs("m.Target = '" + local.Replace("\\", "\\\\") + "'")), local.ToLower());
		}

		static void ReportsFinancialScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Reports:Financial");
			ucFinancialReport page = (ucFinancialReport)gui.Call(() => GuiTests.Page(main));
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			List<string> shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal(gui.Args[0], string.Join("\n", Lines(shown, "Summary: ")));
			Assert.Equal(gui.Args[1], string.Join("\n", Lines(shown, "Computers: ")));
			Assert.Contains("ShowComputers: Y", shown);

			// the titles of a category, Archivers: WinZip
			UltraCheckEditor titles = (UltraCheckEditor)gui.Get(page, "chkRestrictApplications");
			gui.Do(delegate
			{
				titles.Checked = true;
				((UltraOptionSet)Gui.Member_(page, "optApplications")).Value = "CATEGORY";
				UltraComboEditor category = (UltraComboEditor)Gui.Member_(page, "cboCategory");
				category.SelectedItem = category.Items.Cast<Infragistics.Win.ValueListItem>().Single(i => i.DisplayText == "Archivers");
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			// Restricting to the Archivers category leaves only the archiver's summary row, while
			// the unlicensed computers list stays the same.
			Assert.Equal(gui.Args[0].Split('\n').Single(l => l.StartsWith("WinZip")), string.Join("\n", Lines(shown, "Summary: ")));
			Assert.Equal(gui.Args[1], string.Join("\n", Lines(shown, "Computers: ")));
			// Unchecking the title restriction keeps the computer-only run below from also being
			// limited by category.
			gui.Do(() => titles.Checked = false);

			// the local machine only: every title that costs a licence, none installed there
			UltraTree computers = (UltraTree)gui.Get(page, "treeComputers");
			gui.Do(delegate
			{
				((UltraCheckEditor)Gui.Member_(page, "chkRestrictComputers")).Checked = true;
				// Node keys are lower-case, which is why the script receives the local target
				// lower-cased.
				computers.Nodes["workgroup"].Nodes[gui.Args[3]].CheckedState = CheckState.Checked;
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal(gui.Args[2], string.Join("\n", Lines(shown, "Summary: ")));
			Assert.Empty(Lines(shown, "Computers: "));
			Assert.Contains("ShowComputers: N", shown);

			// only the titles installed there: none
			gui.Do(delegate
			{
				titles.Checked = true;
				((UltraOptionSet)Gui.Member_(page, "optApplications")).Value = "INSTALLED";
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Empty(Lines(shown, "Summary: "));
			Assert.Contains("ShowSummary: N", shown);

			// no title chosen, no computer chosen
			gui.Invoke(page, "btnClearApplications_Click", null, EventArgs.Empty);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("No applications selected: No applications have been selected to use to restrict the report", gui.Answer(DialogResult.OK));
			gui.Finish();
			// The computer restriction from above is still checked, so clearing its tree triggers
			// the second message.
			gui.Do(() => titles.Checked = false);
			gui.Invoke(page, "btnClearComputers_Click", null, EventArgs.Empty);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("No computers selected: No computers have been selected to use to restrict the report", gui.Answer(DialogResult.OK));
			gui.Finish();
		}

		[Fact]
		public void SoftwareReportShowsTheInstallsOfTheChosenTitles()
		{
			string licensed = "FROM NS_SoftwareLicensing l JOIN NS_Software s ON s.ID = l.SoftwareID WHERE s.Name LIKE ";
			// LIKE '%' matches every licensed title; each row holds its licence count and install
			// count.
			Run("ReportsSoftwareScript", string.Join("\n", Rows("SELECT s.Name, l.LicenseCount, (SELECT COUNT(*) FROM NS_InstalledSoftware i WHERE i.SoftwareID = s.ID) " + licensed + "'%'")),
				string.Join("\n", Rows("SELECT m.Target, s.Name, IF(EXISTS (SELECT * FROM NS_AssignedLicenses a WHERE a.MachineID = m.ID AND a.SoftwareID = s.ID), 'Yes', 'No') FROM NS_InstalledSoftware i JOIN NS_Machines m ON m.ID = i.MachineID JOIN NS_Software s ON s.ID = i.SoftwareID JOIN NS_SoftwareLicensing l ON l.SoftwareID = s.ID")),
				string.Join("\n", Rows("SELECT s.Name, l.LicenseCount, (SELECT COUNT(*) FROM NS_InstalledSoftware i WHERE i.SoftwareID = s.ID) " + licensed + "'WinZip%'")));
		}

		static void ReportsSoftwareScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Reports:Software");
			ucSoftwareReport page = (ucSoftwareReport)gui.Call(() => GuiTests.Page(main));
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			List<string> shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal(gui.Args[0], string.Join("\n", Lines(shown, "Summary: ")));
			Assert.Equal(gui.Args[1], string.Join("\n", Lines(shown, "Computers: ")));

			// the selected titles: WinZip only
			UltraTree titles = (UltraTree)gui.Get(page, "treeApplications");
			gui.Do(delegate
			{
				((UltraCheckEditor)Gui.Member_(page, "chkRestrictApplications")).Checked = true;
				((UltraOptionSet)Gui.Member_(page, "optApplications")).Value = "SELECTED";
				// Titles sit under letter nodes; every title is set explicitly, so only the
				// archiver stays checked.
				foreach (UltraTreeNode letter in titles.Nodes)
					foreach (UltraTreeNode title in letter.Nodes)
						title.CheckedState = title.Text.StartsWith("WinZip") ? CheckState.Checked : CheckState.Unchecked;
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal(gui.Args[2], string.Join("\n", Lines(shown, "Summary: ")));
			Assert.Equal("WORKGROUP\\PC01 | WinZip 11.1 | No", string.Join("\n", Lines(shown, "Computers: ")));

			// the titles of a category typed over the one shown: Archivers, WinZip
			gui.Do(delegate
			{
				((UltraOptionSet)Gui.Member_(page, "optApplications")).Value = "CATEGORY";
				TextBox box = (TextBox)Gui.Member_(Gui.Member_(page, "cboCategory"), "textbox_ctrl"); // Mono's edit box of the combo
				// Selecting all first lets the typed characters replace the category already
				// shown.
				box.SelectAll();
				foreach (char key in "Archivers")
					typeof(TextBox).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)key, IntPtr.Zero) }); // WM_CHAR
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal(gui.Args[2], string.Join("\n", Lines(shown, "Summary: ")));

			// restricted to no computer, then to the whole workgroup
			gui.Do(() => ((UltraCheckEditor)Gui.Member_(page, "chkRestrictComputers")).Checked = true);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("No computers selected: No computers have been selected to use to restrict the report", gui.Answer(DialogResult.OK));
			gui.Finish();
			// Checking the domain node selects all of its computers, which returns the
			// unrestricted archiver row.
			gui.Do(() => ((UltraTree)Gui.Member_(page, "treeComputers")).Nodes["workgroup"].CheckedState = CheckState.Checked);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			shown = Shown(gui, "frmReports");
			gui.Finish();
			Assert.Equal("WORKGROUP\\PC01 | WinZip 11.1 | No", string.Join("\n", Lines(shown, "Computers: ")));
		}
	}
}
