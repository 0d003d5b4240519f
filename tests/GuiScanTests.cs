/*
 * Drives the scan pages of the GUI through their own event handlers and checks both what the pages
 * show and what the service writes to NS_Scans, NS_ScanMembers and NS_Results. Each [Fact] first
 * seeds the shared database through Db. It then calls Run with the name of a static script method
 * and string arguments, and checks the tables once the script is done. A script logs in, opens a
 * page with Show, acts through gui.Do, Invoke or Start, and reads controls back through gui.Call.
 * Row, Newest, Select and RightClick find grid rows by scan ID, pick combo items by data value and
 * build the mouse event a grid handler expects. All facts share one service and database, so most
 * of them find their scans by ID or above a recorded maximum ID.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The scan pages of the GUI: Perform Scan, Edit Scan and Scan Results, with the service
	/// running the scans they save on the stand-in network.
	/// </summary>
	[Collection("Service")]
	public class GuiScanTests : IClassFixture<GuiService>
	{
		/// <summary>
		/// Shared fixture that owns the service host and its database; every helper reaches the
		/// folder, port and database through it.
		/// </summary>
		readonly GuiService m_service;

		public GuiScanTests(GuiService Service)
		{
			m_service = Service;
		}

		TestDatabase Db { get { return m_service.Database; } }

		/// <summary>
		/// The ScannerID is read again on each use and passed to ScanTests.SaveScan for every scan
		/// these tests create.
		/// </summary>
		string Scanner { get { return (string)Db.Value("SELECT ScannerID FROM IQ_Servers"); } }

		void Run(string Script, params string[] Args)
		{
			// Starts the GUI against the running service's folder and port and runs the static
			// method named by Script, where Args comes back as gui.Args.
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>A scan saved the way the GUI saves it that has run and completed.</summary>
		long CompletedScan(int DaysAgo, string Target, int Type)
		{
			// A negative minute offset schedules the scan in the past: DaysAgo 3 gives -3 * 24 *
			// 60 = -4320 minutes.
			long scan = ScanTests.SaveScan(Db, Scanner, 1, -DaysAgo * 24 * 60, Target, Type);
			// Start and end both equal the scheduled time, so the results page lists the scan as
			// Completed without the service running it.
			Db.Execute("UPDATE " + Db.Name + ".NS_Scans SET StartTime = ScheduledTime, EndTime = ScheduledTime, Outcome = 'Completed' WHERE ID = " + scan);
			return scan;
		}

		long Count(string Sql)
		{
			// Convert.ToInt64 accepts whatever numeric type the query returns for COUNT, MAX or an
			// ID, but it throws on a DBNull result, such as MIN over no rows.
			return Convert.ToInt64(Db.Value(Sql));
		}

		static Control Show(Gui gui, frmMain main, string Key)
		{
			// ShowContent takes a page key such as "Reports:Results"; the page returned is
			// whatever GuiTests.Page finds shown afterwards.
			gui.Invoke(main, "ShowContent", Key);
			return gui.Call(() => GuiTests.Page(main));
		}

		static UltraGridRow Row(UltraGrid grid, long Scan)
		{
			// Checks every data row, skipping group-by rows, and returns the first whose ID equals
			// Scan. Tests use a null result to prove that a scan was deleted or replaced.
			foreach (UltraGridRow row in grid.Rows.GetAllNonGroupByRows())
				if (Convert.ToInt64(row.Cells["ID"].Value) == Scan)
					return row;
			return null;
		}

		/// <summary>The row of the scan saved last.</summary>
		static UltraGridRow Newest(UltraGrid grid)
		{
			// Keeps the row with the largest ID, so the scan a page saved last is found only while
			// IDs grow with each save. Returns null for an empty grid.
			UltraGridRow newest = null;
			foreach (UltraGridRow row in grid.Rows.GetAllNonGroupByRows())
				if (newest == null || Convert.ToInt64(row.Cells["ID"].Value) > Convert.ToInt64(newest.Cells["ID"].Value))
					newest = row;
			return newest;
		}

		/// <summary>A right click on the row, as the grid raises it.</summary>
		static MouseEventArgs RightClick(UltraGrid grid, UltraGridRow row)
		{
			// Tries each displayed row: it takes the centre of the row's last cell and asks the
			// grid's UI element at that point which UltraGridRow it belongs to.
			DataGridView view = grid;
			for (int i = 0; i < view.RowCount; i++)
			{
				Rectangle r = view.GetCellDisplayRectangle(view.ColumnCount - 1, i, false);
				Point p = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
				// An empty rectangle means the row is not displayed, and the short-circuit skips
				// the hit test for it; a match gives a right-button event at that point.
				if (!r.IsEmpty && grid.DisplayLayout.UIElement.ElementFromPoint(p).GetContext(typeof(UltraGridRow)) == row)
					return new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0);
			}
			// Thrown when no displayed row hits, for example when the row is scrolled out of view.
			throw new Exception("The row is not shown");
		}

		static void Select(UltraComboEditor combo, object Value)
		{
			// DataValue.Equals is type-sensitive, so an ID must be passed as a long (20L), not an
			// int. With no match the selection stays as it was; with duplicates the last match
			// wins.
			foreach (ValueListItem item in combo.Items)
				if (item.DataValue.Equals(Value))
					combo.SelectedItem = item;
		}

		/// <summary>The default credentials a scan needs, as the Credentials page saves them.</summary>
		void DefaultCredentials()
		{
			// Inserts only when missing, so any test can call this on the shared database. The
			// password goes through Encryption.Encrypt before it is stored.
			if (Count("SELECT COUNT(*) FROM IQ_Credentials WHERE Target = 'DEFAULT'") == 0)
				Db.Execute("INSERT INTO " + Db.Name + ".IQ_Credentials (SiteID, Target, TargetTypeID, Domain, Username, Passwd) VALUES (1, 'DEFAULT', 1, 'WORKGROUP', 'Administrator', '" + Encryption.Encrypt("Passw0rd") + "')");
		}

		[Fact]
		public void PerformScanSavesTargetsOrAGroupAfterTheCredentialsAndTheServiceRunsIt()
		{
			// Group 200 contains the workgroup, and template 20 becomes a choice in cboTemplate
			// for the scheduled scan below.
			Db.Execute("INSERT INTO " + Db.Name + ".NS_Groups (ID, SiteID, Name) VALUES (200, 1, 'Office')");
			Db.Execute("INSERT INTO " + Db.Name + ".NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (200, 'WORKGROUP', 4)");
			Db.Execute("INSERT INTO " + Db.Name + ".NS_Templates (ID, Name) VALUES (20, 'Audit')");
			// Without DEFAULT credentials, the page first sends the user to the Credentials page,
			// which the script checks.
			Db.Execute("DELETE FROM " + Db.Name + ".IQ_Credentials WHERE Target = 'DEFAULT'");
			// Waits for the discovery log line so the workgroup's computers exist before the page
			// refreshes its tree.
			m_service.Host.WaitForLog("Discovery complete", 1);
			// Two days ahead at 09:00, so always in the future. The round-trip "o" format lets the
			// script parse back the same DateTime, which makes the stored value comparable
			// exactly.
			DateTime at = DateTime.Today.AddDays(2).AddHours(9);
			// IFNULL gives 0 on an empty table, so every scan the script saves has an ID above
			// last.
			long last = Count("SELECT IFNULL(MAX(ID), 0) FROM NS_Scans");
			Run("PerformScript", at.ToString("o"));

			// The C# literal "\\\\" becomes an escaped backslash in SQL, so this matches the
			// target WORKGROUP\PC01.
			long now = Count("SELECT MIN(ID) FROM NS_Scans s JOIN NS_ScanMembers m ON m.ScanID = s.ID WHERE s.ID > " + last + " AND m.Target = 'WORKGROUP\\\\PC01' AND m.TargetTypeID = 5");
			Assert.Equal("Completed", Db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + now));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM NS_ScanMembers WHERE ScanID = " + now));
			// No template was chosen for the first scan, and it is stored as TemplateID 0.
			Assert.Equal(0L, Count("SELECT TemplateID FROM NS_Scans WHERE ID = " + now));
			// Result rows prove that the service really ran the scan, not only that it was marked
			// completed.
			Assert.True(Count("SELECT COUNT(*) FROM NS_Results WHERE ScanID = " + now) > 0);
			Assert.Equal("DEFAULT WORKGROUP Administrator", string.Join(" ", Db.Query("SELECT Target, Domain, Username FROM IQ_Credentials WHERE Target = 'DEFAULT'").Rows[0].ItemArray));
			System.Data.DataRow group = Db.Query("SELECT s.TemplateID, s.RecurrenceTypeID, s.ScheduledTime, s.StartTime FROM NS_Scans s JOIN NS_ScanMembers m ON m.ScanID = s.ID WHERE s.ID > " + last + " AND m.Target = '200' AND m.TargetTypeID = 9").Rows[0];
			// The group scan is scheduled for later, so StartTime is still null; choosing WEEKLY
			// on the page is stored as RecurrenceTypeID 3.
			Assert.Equal(new object[] { 20L, 3L, at, DBNull.Value }, new object[] { Convert.ToInt64(group[0]), Convert.ToInt64(group[1]), group[2], group[3] });
		}

		static void PerformScript(Gui gui)
		{
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);

			// a new user is sent to the default credentials first
			gui.Start(main, "ShowContent", "Scanning:PerformScan");
			// Start is used because the handler stops on a modal box. Answer closes the box with
			// OK and returns "title: text", and Finish waits for the handler, which then shows the
			// Credentials page.
			Assert.Equal("No default credentials: Default credentials must be applied before performing a scan", gui.Answer(DialogResult.OK));
			gui.Finish();
			Control credentials = gui.Call(() => GuiTests.Page(main));
			Assert.IsType<ucCredentials>(credentials);
			gui.Do(delegate
			{
				((Control)Gui.Member_(credentials, "txtDomain")).Text = "WORKGROUP";
				((Control)Gui.Member_(credentials, "txtUsername")).Text = "Administrator";
				((Control)Gui.Member_(credentials, "txtPassword")).Text = "Passw0rd";
			});
			// Apply on the Credentials page stores the DEFAULT row that the fact later reads back
			// as WORKGROUP and Administrator.
			gui.Start(credentials, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Credentials saved: Credentials saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();

			// a computer of the workgroup, now
			ucPerformScan page = (ucPerformScan)Show(gui, main, "Scanning:PerformScan");
			UltraTree tree = (UltraTree)gui.Get(page, "treeTargets");
			// Refreshing fills the tree with the workgroup's computers; node keys are lower case,
			// such as "workgroup\\pc01".
			gui.Invoke(page, "picRefreshComputers_Click", null, EventArgs.Empty);
			gui.Do(() => tree.Nodes["workgroup"].Nodes["workgroup\\pc01"].CheckedState = CheckState.Checked);
			// Checking one child leaves the parent Indeterminate, so the scan names the single
			// computer and has one member, as the fact checks.
			Assert.Equal(CheckState.Indeterminate, gui.Call(() => tree.Nodes["workgroup"].CheckedState));
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			// A scan with no schedule asks to "run this scan now"; the scheduled one below asks to
			// "save this scan".
			Assert.Equal("Confirm scan: Please confirm that you would like to run this scan now", gui.Answer(DialogResult.OK));
			gui.Finish();
			// After the confirmation the main window shows Results, where the newest row is the
			// scan just saved.
			ucResults results = (ucResults)gui.Call(() => GuiTests.Page(main));
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			// The ID is taken now so the final wait follows this scan even after the group scan
			// becomes the newest row.
			long scan = gui.Call(() => Convert.ToInt64(Newest(grid).Cells["ID"].Value));

			// the group, weekly from a later time, with another template
			Show(gui, main, "Scanning:PerformScan");
			// CheckedIndex 1 selects the scheduled option, and the time is parsed from Args[0]
			// with RoundtripKind so it keeps its Kind.
			gui.Do(delegate
			{
				((UltraOptionSet)Gui.Member_(page, "optSchedule")).CheckedIndex = 1;
				((UltraDateTimeEditor)Gui.Member_(page, "timeScheduled")).DateTime = DateTime.Parse(gui.Args[0], null, System.Globalization.DateTimeStyles.RoundtripKind);
				Select((UltraComboEditor)Gui.Member_(page, "cboRecurrence"), "WEEKLY");
				Select((UltraComboEditor)Gui.Member_(page, "cboTemplate"), 20L);
				Select((UltraComboEditor)Gui.Member_(page, "cboGroup"), 200L);
			});
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Confirm scan: Please confirm that you would like to save this scan", gui.Answer(DialogResult.OK));
			gui.Finish();
			// Assert.Same shows that the same Results control is shown again, not a new one.
			Assert.Same(results, gui.Call(() => GuiTests.Page(main)));
			UltraGridRow pending = gui.Call(() => Newest(grid));
			// The target cell shows the group's name, and Action offers Edit because the scan has
			// not run yet.
			Assert.Equal("Office Audit Weekly Pending Edit", gui.Call(() => string.Join(" ", new object[] { pending.Cells["Target"].Value, pending.Cells["Template"].Value, pending.Cells["Recurrence"].Value, pending.Cells["Status"].Value, pending.Cells["Action"].Value })));

			// the service runs the first one and the page follows it to its end
			gui.WaitFor(() => Row(grid, scan) != null && Row(grid, scan).Cells["Status"].Value.ToString().StartsWith("Completed"), "the completed scan");
			// Once the scan has completed, the Action cell becomes the report chooser.
			Assert.Equal("Select Report", gui.Call(() => Row(grid, scan).Cells["Action"].Text));
		}

		[Fact]
		public void PerformScanRefusesNoTargetsAndAPastTime()
		{
			// Credentials exist, so both refusals below come from the targets and the time, not
			// from the credentials check.
			DefaultCredentials();
			long scans = Count("SELECT COUNT(*) FROM NS_Scans");
			Run("RefusalsScript");
			// Neither refusal may add a scan row.
			Assert.Equal(scans, Count("SELECT COUNT(*) FROM NS_Scans"));
		}

		static void RefusalsScript(Gui gui)
		{
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			ucPerformScan page = (ucPerformScan)Show(gui, main, "Scanning:PerformScan");
			// Switches the targets option with nothing checked, so Apply has no targets to save.
			gui.Do(() => ((UltraOptionSet)Gui.Member_(page, "optTargets")).CheckedIndex = 1);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("No targets: Please select targets for the scan", gui.Answer(DialogResult.OK));
			gui.Finish();

			UltraDateTimeEditor time = (UltraDateTimeEditor)gui.Get(page, "timeScheduled");
			gui.Do(delegate
			{
				((UltraOptionSet)Gui.Member_(page, "optSchedule")).CheckedIndex = 1;
				// Thirty minutes in the past, a time that Apply must not accept.
				time.DateTime = DateTime.Now.AddMinutes(-30);
			});
			// Validation moves the past time forward; the check only requires it to be no earlier
			// than one minute ago.
			gui.Invoke(page, "timeScheduled_Validated", time, EventArgs.Empty);
			Assert.True(gui.Call(() => time.DateTime > DateTime.Now.AddMinutes(-1)));
			// Apply still refuses the time that validation moved forward.
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Validation Error: Cannot schedule a scan earlier than current time", gui.Answer(DialogResult.OK));
			gui.Finish();
			// After a refusal the page stays shown instead of switching to Results.
			Assert.Same(page, gui.Call(() => GuiTests.Page(main)));
		}

		[Fact]
		public void EditChangesAPendingScanAndRunsAnOldOneAgain()
		{
			DefaultCredentials();
			// Two computers of one domain, EDITNET\PC1 and EDITNET\PC2, so the edit page's tree
			// has both to check.
			Db.Execute("INSERT INTO " + Db.Name + ".NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (910, 1, 'EDITNET\\\\PC1', 5), (911, 1, 'EDITNET\\\\PC2', 5)");
			Db.Execute("INSERT INTO " + Db.Name + ".NS_Templates (ID, Name) VALUES (21, 'Full')");
			// Scheduled three days ahead, so it is still pending and its Action offers Edit.
			long pending = ScanTests.SaveScan(Db, Scanner, 2, 3 * 24 * 60, "EDITNET\\PC1", 5);
			long old = CompletedScan(4, "EDITNET\\PC2", 5);
			long archived = CompletedScan(1, "EDITNET\\PC2", 5);
			// With this ScanTypeEnumID, the results page refuses Run again on the scan, as the
			// script checks.
			Db.Execute("UPDATE " + Db.Name + ".NS_Scans SET ScanTypeEnumID = 1 WHERE ID = " + archived);
			// Every scan the script saves has an ID above last.
			long last = Count("SELECT MAX(ID) FROM NS_Scans");
			DateTime at = DateTime.Today.AddDays(4).AddHours(7);
			Run("EditScript", pending.ToString(), old.ToString(), archived.ToString(), at.ToString("o"));

			// the pending scan is saved again with its changes; the old one stays and has a copy
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_Scans WHERE ID = " + pending));
			// Both members belong to the one edited scan, which now has template 21; ordering by
			// target puts PC1 first.
			System.Data.DataTable edited = Db.Query("SELECT s.TemplateID, s.RecurrenceTypeID, s.ScheduledTime, m.Target, m.TargetTypeID FROM NS_Scans s JOIN NS_ScanMembers m ON m.ScanID = s.ID WHERE s.ID > " + last + " AND s.TemplateID = 21 ORDER BY m.Target");
			Assert.Equal(2, edited.Rows.Count);
			// Template 21, RecurrenceTypeID 4 from MONTHLY, the exact time from Args[3] and the
			// first member, joined with default ToString formatting.
			Assert.Equal("21 4 " + at + " EDITNET\\PC1 5", string.Join(" ", edited.Rows[0].ItemArray));
			Assert.Equal("EDITNET\\PC2", edited.Rows[1][3]);
			// The old scan keeps its outcome; Run again adds a copy instead of changing it.
			Assert.Equal("Completed", Db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + old));
			// The copy has template 0 and the old scan's target, and it is found among the IDs
			// above last.
			System.Data.DataRow again = Db.Query("SELECT s.TemplateID, s.RecurrenceTypeID, s.ScheduledTime FROM NS_Scans s JOIN NS_ScanMembers m ON m.ScanID = s.ID WHERE s.ID > " + last + " AND s.TemplateID = 0 AND m.Target = 'EDITNET\\\\PC2'").Rows[0];
			Assert.Equal(1L, Convert.ToInt64(again[1]));
			// RecurrenceTypeID 1 and a time within ten minutes of now: the copy is due straight
			// away.
			Assert.True(Math.Abs(((DateTime)again[2] - DateTime.Now).TotalMinutes) < 10);
		}

		static void EditScript(Gui gui)
		{
			long pending = long.Parse(gui.Args[0]), old = long.Parse(gui.Args[1]), archived = long.Parse(gui.Args[2]);
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			ucResults results = (ucResults)Show(gui, main, "Reports:Results");
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");

			// Edit on the pending scan shows it
			Assert.Equal("Edit", gui.Call(() => Row(grid, pending).Cells["Action"].Text));
			// Calls the handler directly with the pending scan's Action cell, the event a click on
			// its button raises.
			gui.Invoke(results, "gridResults_ClickCellButton", grid, gui.Call(() => new CellEventArgs(Row(grid, pending).Cells["Action"])));
			ucEditScan edit = (ucEditScan)gui.Call(() => GuiTests.Page(main));
			UltraTree tree = (UltraTree)gui.Get(edit, "treeTargets");
			UltraComboEditor recurrence = (UltraComboEditor)gui.Get(edit, "cboRecurrence");
			// The edit page opens with the saved target checked and its domain node partly
			// checked.
			Assert.Equal(CheckState.Checked, gui.Call(() => tree.Nodes["editnet"].Nodes["editnet\\pc1"].CheckedState));
			Assert.Equal(CheckState.Indeterminate, gui.Call(() => tree.Nodes["editnet"].CheckedState));
			Assert.Equal("DAILY", gui.Call(() => recurrence.SelectedItem.DataValue));

			// another computer, template, recurrence and time
			gui.Do(delegate
			{
				// PC1 stays checked and PC2 is added, so the updated scan has two members.
				tree.Nodes["editnet"].Nodes["editnet\\pc2"].CheckedState = CheckState.Checked;
				((UltraOptionSet)Gui.Member_(edit, "optSchedule")).CheckedIndex = 1;
				((UltraDateTimeEditor)Gui.Member_(edit, "timeScheduled")).DateTime = DateTime.Parse(gui.Args[3], null, System.Globalization.DateTimeStyles.RoundtripKind);
				Select(recurrence, "MONTHLY");
				Select((UltraComboEditor)Gui.Member_(edit, "cboTemplate"), 21L);
			});
			// The update replaces the pending scan, so its ID disappears from the grid below.
			gui.Start(edit, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Confirm scan update: Please confirm that you would like to update this scan", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Same(results, gui.Call(() => GuiTests.Page(main)));
			Assert.Null(gui.Call(() => Row(grid, pending)));
			Assert.Equal("Full Monthly Pending", gui.Call(() => string.Join(" ", new object[] { Newest(grid).Cells["Template"].Value, Newest(grid).Cells["Recurrence"].Value, Newest(grid).Cells["Status"].Value })));

			// Run again on an archived scan is refused, on the old scan it shows the scan to save again
			gui.Invoke(results, "gridResults_MouseDown", grid, gui.Call(() => RightClick(grid, Row(grid, archived))));
			// The right click before this selects the row that the menu handler acts on; the
			// handler takes no row of its own.
			gui.Start(results, "mnuItemRunNow_Click", null, EventArgs.Empty);
			// Only the end of the box text is compared.
			Assert.EndsWith("Monthly and Weekly scans cannot be run, they are a aggregated report", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Invoke(results, "gridResults_MouseDown", grid, gui.Call(() => RightClick(grid, Row(grid, old))));
			// Run again on the old scan shows no box; it opens the same edit control, loaded with
			// the old scan's target only.
			gui.Invoke(results, "mnuItemRunNow_Click", null, EventArgs.Empty);
			Assert.Same(edit, gui.Call(() => GuiTests.Page(main)));
			Assert.Equal(CheckState.Checked, gui.Call(() => tree.Nodes["editnet"].Nodes["editnet\\pc2"].CheckedState));
			Assert.Equal(CheckState.Unchecked, gui.Call(() => tree.Nodes["editnet"].Nodes["editnet\\pc1"].CheckedState));
			// Applying saves the copy; the old scan's row stays listed, as checked below.
			gui.Start(edit, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Confirm scan update: Please confirm that you would like to update this scan", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Same(results, gui.Call(() => GuiTests.Page(main)));
			Assert.NotNull(gui.Call(() => Row(grid, old)));
		}

		[Fact]
		public void ResultsOpenTheReportChoicesCompareAndDeleteCheckedScans()
		{
			// Two completed scans three and two days old, so both are listed and both can be
			// checked.
			long a = CompletedScan(3, "WORKGROUP\\PC01", 5), b = CompletedScan(2, "WORKGROUP\\PC01", 5);
			Run("ResultsScript", a.ToString(), b.ToString());
			// Deleting on the page removes the scans and also their member rows.
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_Scans WHERE ID IN (" + a + ", " + b + ")"));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_ScanMembers WHERE ScanID IN (" + a + ", " + b + ")"));
		}

		static void ResultsScript(Gui gui)
		{
			long a = long.Parse(gui.Args[0]), b = long.Parse(gui.Args[1]);
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			ucResults results = (ucResults)Show(gui, main, "Reports:Results");
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			// A completed scan shows its status and the report chooser text.
			Assert.Equal("Completed Select Report", gui.Call(() => Row(grid, a).Cells["Status"].Value + " " + Row(grid, a).Cells["Action"].Text));

			// each report choice of a row opens its window
			foreach (string[] choice in new string[][] { new string[] { "SUMMARY", "frmReports" }, new string[] { "SOFTWARE", "frmReports" }, new string[] { "RESULTS", "frmComputerTree" } })
			{
				// Each pair gives the chooser value and the form it must open: SUMMARY and
				// SOFTWARE open frmReports, RESULTS opens frmComputerTree.
				UltraGridCell action = gui.Call(() => Row(grid, a).Cells["Action"]);
				gui.Do(() => action.Value = choice[0]);
				// Setting the value and then calling AfterCellListCloseUp acts like picking from
				// the drop-down. The handler waits on the form it opens, so the form is closed
				// before Finish.
				gui.Start(results, "gridResults_AfterCellListCloseUp", grid, new CellEventArgs(action));
				gui.Close(gui.WaitForm(choice[1]));
				gui.Finish();
				// The cell goes back to "Select Report", so the next choice starts from the same
				// state.
				Assert.Equal("Select Report", gui.Call(() => action.Text));
			}

			// two checked scans compared by either report, then deleted
			ComboBox compare = (ComboBox)gui.Get(results, "cboCompareReports");
			// Both rows are checked once, and the checks carry over to both compare reports and to
			// the deletion.
			gui.Do(() => { Row(grid, a).Cells["Check"].Value = true; Row(grid, b).Cells["Check"].Value = true; });
			foreach (string report in new string[] { "Software", "Results" })
			{
				// The combo text chooses which compare report picScanCompare opens.
				gui.Do(() => compare.Text = report);
				gui.Start(results, "picCompareScans_Click", null, EventArgs.Empty);
				gui.Close(gui.WaitForm("frmReports"));
				gui.Finish();
			}
			gui.Start(results, "picDeleteScans_Click", null, EventArgs.Empty);
			// The count in the question is the number of checked rows; Yes confirms the deletion.
			Assert.Equal("Confirm deletion: Are you sure you would like to delete the 2 selected scans?", gui.Answer(DialogResult.Yes));
			gui.Finish();
			Assert.True(gui.Call(() => Row(grid, a) == null && Row(grid, b) == null));
		}

		[Fact]
		public void ResultsFollowARunningScanAndCancelIt()
		{
			// PC03 does not answer ping: its scan waits out a long ping timeout, so it can be cancelled
			Assert.True(m_service.Host.Stop());
			// The setting is written while the service is stopped, and the start below reads it.
			m_service.Host.SetValue("MaxPing", "60000");
			m_service.Host.Start();
			// An offset of -1 minute makes the scan due at once.
			long scan = ScanTests.SaveScan(Db, Scanner, 1, -1, "WORKGROUP\\PC03", 5);
			Run("CancelScript", scan.ToString());
			Assert.Equal("Cancelled", Db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + scan));
		}

		static void CancelScript(Gui gui)
		{
			long scan = long.Parse(gui.Args[0]);
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			ucResults results = (ucResults)Show(gui, main, "Reports:Results");
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			// The status is read right after the page opens, before the service has started the
			// scan.
			Assert.Equal("Pending", gui.Call(() => Row(grid, scan).Cells["Status"].Value));

			// the start shows without a refresh, with the Cancel button that asks the service
			gui.WaitFor(() => Row(grid, scan).Cells["Status"].Value.Equals("Running"), "the running scan");
			// Member_ returns an object, so Visible is read through reflection on the label's
			// actual type.
			Assert.True(gui.Call(() => (bool)Gui.Member_(results, "lblScanning").GetType().GetProperty("Visible").GetValue(Gui.Member_(results, "lblScanning"), null)));
			UltraGridCell cancel = gui.Call(() => Row(grid, scan).Cells["Action"]);
			Assert.Equal("Cancel", gui.Call(() => cancel.Text));
			// The Cancel button goes through the same ClickCellButton handler as Edit, and the
			// service's reply arrives as a box.
			gui.Start(results, "gridResults_ClickCellButton", grid, new CellEventArgs(cancel));
			Assert.Equal("Cancel scan: Scan cancellation request accepted", gui.Answer(DialogResult.OK));
			gui.Finish();
			// The page follows the cancellation on its own, and the fact then checks that the
			// stored outcome is Cancelled.
			gui.WaitFor(() => Row(grid, scan).Cells["Status"].Value.Equals("Cancelled"), "the cancelled scan");
			Assert.Equal("Select Report", gui.Call(() => Row(grid, scan).Cells["Action"].Text));
		}
	}
}
