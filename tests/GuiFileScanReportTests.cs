/*
 * Runs one real file scan of a prepared folder through the service's file-scan plug-in. It then
 * drives the plug-in's results, summary, prepare-report and report pages in a GUI process to check
 * what they show and what they do. The constructor calls Scan only when the database recorded in a
 * static field differs from the fixture's, so all tests share one scan through static fields. Each
 * test passes the scan ID as a string, and the report test also passes the folder and an export
 * path. The report test copies, moves and deletes the scanned files, which leaves only 'warez
 * list.txt' in the folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The iQFileScan plug-in's scan summary, report filters and scan report, on one real scan of
	/// a folder of known files that the iQFileScan service plug-in runs for the whole class.
	/// </summary>
	[Collection("Service")]
	public class GuiFileScanReportTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;
		/// <summary>
		/// These fields are static so the one scan outlives each test instance. s_database records
		/// which fixture database the scan was made in.
		/// </summary>
		static string s_database, s_folder;
		static long s_scan;

		public GuiFileScanReportTests(GuiService Service)
		{
			m_service = Service;
			// A new fixture database has no scan yet, so one is run for it.
			if (s_database != Service.Database.Name)
				Scan(Service);
		}

		/// <summary>
		/// The scan of this machine (127.0.0.1) and of an address that answers nothing, as the
		/// GUI saves it, run by the service when its plug-in has started.
		/// </summary>
		static void Scan(GuiService Service)
		{
			TestDatabase db = Service.Database;
			// Writes four files of 4, 1, 2 and 8 bytes, 15 in total, with one in a subfolder.
			// These sizes give the summary's 4 files and 15 Bytes.
			s_folder = Path.Combine(Service.Host.Folder, "found");
			Directory.CreateDirectory(Path.Combine(s_folder, "sub"));
			File.WriteAllText(Path.Combine(s_folder, "a.txt"), "aaaa");
			File.WriteAllText(Path.Combine(s_folder, "warez list.txt"), "w");
			File.WriteAllText(Path.Combine(s_folder, "c.txt"), "cc");
			File.WriteAllText(Path.Combine(s_folder, "sub", "b.log"), "bbbbbbbb");
			// Waits for the plug-in's start line in the service log before any scan rows are
			// written.
			Service.Host.WaitForLog("[iQFileScan] iQFileScan Service Started", 1);
			string site = Convert.ToString(db.Value("SELECT ID FROM IQ_Sites"));
			// Reading LAST_INSERT_ID in the same batch as the insert gives the new template's ID.
			long template = Convert.ToInt64(db.Value("INSERT INTO FS_Templates (SiteID, Name, DeleteDays, BadFilename, BadTextInside, AlertSettings, AlertFiles) VALUES (" + site + ", 'Report', 14, 'N', 'N', -1, -1); SELECT LAST_INSERT_ID()"));
			// Scans the folder recursively, so sub\b.log is included, and matches every file name
			// with '*.*'.
			db.Query("INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) VALUES (" + template + ", '" + s_folder + "', 'Y'); INSERT INTO FS_TemplateFilenames (TemplateID, Filename) VALUES (" + template + ", '*.*')");
			// The scan is scheduled one minute in the past, which makes it due as soon as it is
			// saved.
			s_scan = Convert.ToInt64(db.Value("INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) VALUES (" + site + ", '" + db.Value("SELECT ScannerID FROM IQ_Servers") + "', " + template + ", 1, NOW() - INTERVAL 1 MINUTE, 'N', 14); SELECT LAST_INSERT_ID()"));
			// Adds a DEFAULT credential only when none exists.
			db.Query("INSERT INTO IQ_Credentials (Target, TargetTypeID, SiteID, Domain, Username, Passwd) SELECT 'DEFAULT', 1, 1, '', 'admin', '' FROM DUAL WHERE NOT EXISTS (SELECT * FROM IQ_Credentials WHERE Target = 'DEFAULT')");
			db.Query("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (" + s_scan + ", '127.0.0.1', 6), (" + s_scan + ", '127.0.0.250', 6)");
			// Waits until the scan has an end time and an outcome, then requires that outcome to
			// be Completed.
			ServiceHost.WaitFor(() => db.Value("SELECT Outcome FROM FS_Scans WHERE EndTime IS NOT NULL AND ID = " + s_scan) != null, "the file scan to end");
			Assert.Equal("Completed", db.Value("SELECT Outcome FROM FS_Scans WHERE ID = " + s_scan));
			// The database is recorded only after the scan completed, so if the scan fails, the
			// next constructor runs it again.
			s_database = db.Name;
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Opens the plug-in and its Results page through its navigation; returns the plug-in.</summary>
		static object Results(Gui gui)
		{
			Control details = GuiFileScanTests.Open(gui);
			Form main = gui.WaitForm("frmMain");
			// Reaches the plug-in's instance through the main window's plug-in control, whose
			// hashtable is keyed by plug-in name.
			object fs = gui.Call(() => Gui.Member_(((Hashtable)Gui.Member_(Gui.Member_(main, "m_ucPlugIns"), "m_hashPlugIns"))["iQFileScan"], "Instance"));
			object navigation = gui.Get(fs, "m_ucNavigation");
			gui.Invoke(navigation, "LinkClicked", gui.Get(navigation, "lnkResults"), EventArgs.Empty);
			return fs;
		}

		static UltraGridRow Row(UltraGrid Grid, string Column, string Value)
		{
			// Compares each cell's value as a string and returns null when no row matches.
			foreach (UltraGridRow row in Grid.Rows)
				if (Convert.ToString(row.Cells[Column].Value) == Value)
					return row;
			return null;
		}

		static string Text(Gui gui, object Page, string Label)
		{
			return gui.Call(() => ((Control)Gui.Member_(Page, Label)).Text);
		}

		[Fact]
		public void SummaryShowsTimesTotalsOutcomeMachinesAndErrorsAndKeepsTheResults()
		{
			Run("SummaryScript", s_scan.ToString());
			// Keep must have changed the scan's DeleteDays from 14, the value set at creation, to
			// -1.
			Assert.Equal(-1, Convert.ToInt32(m_service.Database.Value("SELECT DeleteDays FROM FS_Scans WHERE ID = " + s_scan)));
		}

		static void SummaryScript(Gui gui)
		{
			object fs = Results(gui);
			object results = gui.Get(fs, "m_ucResults");
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			// A click on the Action cell button of the scan's row opens its summary.
			gui.Invoke(results, "gridResults_ClickCellButton", grid, gui.Call(() => new CellEventArgs(Row(grid, "ID", gui.Args[0]).Cells["Action"])));
			object summary = gui.Get(fs, "m_ucScanSummary");
			// Only today's date is checked as a prefix, because the start time itself varies.
			Assert.StartsWith("Scan Started: " + DateTime.Today.ToShortDateString(), Text(gui, summary, "lblStartTime"));
			Assert.Equal("Total number of files found: 4", Text(gui, summary, "lblFileCount"));
			Assert.Equal("Total file size: 15 Bytes", Text(gui, summary, "lblTotalSize"));
			Assert.Equal("Result: Completed", Text(gui, summary, "lblOutcome"));
			UltraGrid machines = (UltraGrid)gui.Get(summary, "gridSuccessful");
			Assert.Equal(new object[] { "WORKGROUP\\" + Environment.MachineName.ToUpper(), "4", "15 Bytes" },
				gui.Call(() => new object[] { machines.Rows[0].Cells["Target"].Text, machines.Rows[0].Cells["NumFiles"].Text, machines.Rows[0].Cells["TotalSize"].Text }));
			UltraGrid errors = (UltraGrid)gui.Get(summary, "gridErrors");
			// Anything other than exactly one error row yields null, and the comparison then
			// fails.
			Assert.Equal("127.0.0.250", gui.Call(() => errors.Rows.Count == 1 ? errors.Rows[0].Cells["Target"].Text : null));
			Assert.StartsWith("Results automatically deleted on ", Text(gui, summary, "lblDeleteDate"));

			gui.Invoke(summary, "btnKeep_Click", null, EventArgs.Empty);
			Assert.Equal("Scan Results kept", Text(gui, summary, "lblKeep"));
			Assert.False(gui.Call(() => ((Control)Gui.Member_(summary, "lblDeleteDate")).Visible));

			// a double-click on the machine opens its files' report
			gui.Invoke(summary, "gridSuccessful_MouseDown", machines, gui.Call(() => At(machines, machines.Rows[0])));
			gui.Invoke(summary, "gridSuccessful_DoubleClick", machines, EventArgs.Empty);
			object report = gui.Get(fs, "m_ucScanReport");
			Assert.Same(report, GuiFileScanTests.Page(gui, (Control)gui.Get(fs, "m_ucDetails")));
			Assert.Equal("Machine Name is " + Machine, Text(gui, report, "lblMachineName"));
			// The report's first row is the machine, and its child band holds the machine's four
			// files.
			Assert.Equal(4, gui.Call(() => ((UltraGrid)Gui.Member_(report, "gridReport")).Rows[0].ChildBands[0].Rows.Count));
		}

		static readonly string Machine = "WORKGROUP\\" + Environment.MachineName.ToUpper();

		/// <summary>A click on the row.</summary>
		static MouseEventArgs At(UltraGrid Grid, UltraGridRow Row)
		{
			// Looks through the displayed rows for the one whose UI element, two pixels inside its
			// first cell, resolves to Row. It returns a left double-click at that point and throws
			// when Row is not on screen.
			DataGridView view = Grid;
			for (int i = 0; i < view.RowCount; i++)
			{
				System.Drawing.Rectangle r = view.GetCellDisplayRectangle(0, i, false);
				if (!r.IsEmpty && Grid.DisplayLayout.UIElement.ElementFromPoint(new System.Drawing.Point(r.X + 2, r.Y + 2)).GetContext(typeof(UltraGridRow)) == Row)
					return new MouseEventArgs(MouseButtons.Left, 2, r.X + 2, r.Y + 2, 0);
			}
			throw new Exception("The row is not shown");
		}

		/// <summary>Ticks the class's scan on the Results page and prepares its report.</summary>
		static object Prepare(Gui gui, object fs)
		{
			object results = gui.Get(fs, "m_ucResults");
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			// Ticks the scan's Check cell so that the report button prepares this scan.
			gui.Do(() => Row(grid, "ID", gui.Args[0]).Cells["Check"].Value = true);
			gui.Invoke(results, "btnReport_Click", null, EventArgs.Empty);
			object prepare = gui.Get(fs, "m_ucPrepareReport");
			Assert.Same(prepare, GuiFileScanTests.Page(gui, (Control)gui.Get(fs, "m_ucDetails")));
			return prepare;
		}

		static void Set(object Page, string Control, string Property, object Value)
		{
			object control = Gui.Member_(Page, Control);
			// Sets the property by reflection on whatever thread calls it, so callers wrap it in
			// gui.Do.
			control.GetType().GetProperty(Property).SetValue(control, Value, null);
		}

		/// <summary>The file rows of the report's machine, by name.</summary>
		static Dictionary<string, UltraGridRow> Files(UltraGrid Grid)
		{
			Dictionary<string, UltraGridRow> files = new Dictionary<string, UltraGridRow>();
			// Files are keyed by file name, so if two files shared a name, the last row would win.
			foreach (UltraGridRow row in Grid.Rows[0].ChildBands[0].Rows)
				files[row.Cells["Filename"].Text] = row;
			return files;
		}

		[Fact]
		public void BadWordClassificationAskedFirstAndTheReportShowsOnlyBadNames()
		{
			Run("BadWordsScript", s_scan.ToString());
		}

		static void BadWordsScript(Gui gui)
		{
			object fs = Results(gui);
			object prepare = Prepare(gui, fs);
			gui.Do(delegate
			{
				Set(prepare, "chkFilenameEnable", "Checked", true);
				// Turns on the filename filter with the option at index 1. The report's label
				// below shows this is the bad-word filter.
				Set(prepare, "optFilename", "CheckedIndex", 1);
			});
			// answered No: no report, and the page is back (the progress window came back)
			gui.Start(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			// Answering No must bring the prepare page back and must leave frmProgress no longer
			// in use.
			Assert.Equal("Bad Words to Classify: There are 2 bad folder names and 4 bad file names that need to be classified before this report can be generated\nThis could possibly take a while.  Do you want to continue?", gui.Answer(DialogResult.No));
			gui.Finish();
			Assert.Same(prepare, GuiFileScanTests.Page(gui, (Control)gui.Get(fs, "m_ucDetails")));
			Assert.False(gui.Call(() => solvoDor.iQNetScan.GUI.frmProgress.InUse));

			gui.Start(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			gui.Answer(DialogResult.Yes);
			gui.Finish();
			object report = gui.Get(fs, "m_ucScanReport");
			// With the names classified, the report keeps only the file with a bad word in its
			// name.
			Assert.Equal(new string[] { "warez list.txt" }, gui.Call(() => new List<string>(Files((UltraGrid)Gui.Member_(report, "gridReport")).Keys).ToArray()));
			Assert.Equal("Filenames containing a bad word", Text(gui, report, "lblFilename"));
			// classified once: the next report asks nothing
			gui.Invoke(report, "btnBack_Click", null, EventArgs.Empty);
			// Invoke is enough here because no question is asked once the names are classified.
			gui.Invoke(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			Assert.Same(report, GuiFileScanTests.Page(gui, (Control)gui.Get(fs, "m_ucDetails")));
			// with the filename filter off again, the other files are back
			gui.Invoke(report, "btnBack_Click", null, EventArgs.Empty);
			gui.Do(() => Set(prepare, "chkFilenameEnable", "Checked", false));
			gui.Invoke(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			// With the filter off, the other files appear in the report again.
			Assert.Contains("a.txt", gui.Call(() => new List<string>(Files((UltraGrid)Gui.Member_(report, "gridReport")).Keys)));
		}

		[Fact]
		public void ReportFiltersShowsAndOpensCopiesMovesDeletesExportsAndPrintsFiles()
		{
			// A fresh temporary folder with a random eight-character suffix receives the copy, the
			// move and the export.
			string target = Path.Combine(Path.GetTempPath(), "fscopy_" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(target);
			// the folder last used for a copy or move, as the GUI's domain reads it
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\solvoDor\\iQFileScan"))
			{
				// This registry value is the folder that the move dialog offers.
				key.SetValue("CopyMoveMRU", target);
				key.Flush();
			}
			try
			{
				Run("FileScanReportScript", s_scan.ToString(), s_folder, Path.Combine(target, "report.xls"));
				string[] copied = Directory.GetFiles(target, "*", SearchOption.AllDirectories);
				Array.Sort(copied);
				// The copy of a.txt, the move of b.log and the export leave three files. The paths
				// are sorted, so the names come out in order.
				Assert.Equal(new string[] { "a.txt", "b.log", "report.xls" }, Array.ConvertAll(copied, Path.GetFileName));
				// the export holds the machine and its files
				string sheet = "";
				// Reads the first sheet with NPOI and joins every cell with '|', so each expected
				// text below is a whole cell between separators.
				using (FileStream xls = File.OpenRead(Path.Combine(target, "report.xls")))
					foreach (NPOI.SS.UserModel.IRow row in new NPOI.HSSF.UserModel.HSSFWorkbook(xls).GetSheetAt(0))
						foreach (NPOI.SS.UserModel.ICell cell in row.Cells)
							sheet += cell + "|";
				foreach (string text in new string[] { "WORKGROUP\\" + Environment.MachineName.ToUpper() + "|", "|a.txt|", "|c.txt|", "|b.log|" })
					Assert.Contains(text, sheet);
				// Only the file that no report touched is left in the scanned folder.
				Assert.Equal(new string[] { "warez list.txt" }, Array.ConvertAll(Directory.GetFiles(s_folder, "*", SearchOption.AllDirectories), Path.GetFileName));
				TestDatabase db = m_service.Database;
				// Sorting by operation and then file name gives one line: a.txt copied and later
				// deleted with its machine, c.txt deleted on its own, and b.log moved.
				Assert.Equal("Copy a.txt, Delete a.txt, Delete c.txt, Move b.log", db.Value("SELECT GROUP_CONCAT(a.Operation, ' ', f.FileName ORDER BY a.Operation, f.FileName SEPARATOR ', ') FROM FS_FileAudit a INNER JOIN FS_ResultFileNames f ON f.ID = a.FileNameID"));
				// The two deletes mark two of the scan's result rows as deleted.
				Assert.Equal(2L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM FS_Results WHERE DeletedDate IS NOT NULL AND ScanID = " + s_scan)));
			}
			finally
			{
				// Only the folder is removed. The registry value stays.
				Directory.Delete(target, true);
			}
		}

		static void FileScanReportScript(Gui gui)
		{
			object fs = Results(gui);
			object prepare = Prepare(gui, fs);
			gui.Do(delegate
			{
				// The dropdown lists one machine, because the address that answered nothing has no
				// files.
				Assert.Equal(1, ((Infragistics.Win.UltraWinEditors.UltraComboEditor)Gui.Member_(prepare, "drpMachine")).Items.Count);
				Set(prepare, "chkSizeEnable", "Checked", true);
				Set(prepare, "chkFileLarger", "Checked", true);
				Set(prepare, "chkFileSmaller", "Checked", true);
				// Larger than 10 and smaller than 5 in the first unit leaves an empty range, which
				// Generate must refuse.
				Set(prepare, "numFileLarger", "Value", 10m);
				Set(prepare, "mulFileLarger", "SelectedIndex", 0);
				Set(prepare, "numFileSmaller", "Value", 5m);
				Set(prepare, "mulFileSmaller", "SelectedIndex", 0);
			});
			// a size range that holds nothing is refused
			gui.Start(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			Assert.Equal("Invalid File Size Parameters: The file size check is invalid", gui.Answer(DialogResult.OK));
			gui.Finish();
			// files of 2 bytes and more on the one machine
			gui.Do(delegate
			{
				// Above 2 bytes with no upper bound keeps a.txt (4), c.txt (2) and b.log (8) and
				// drops warez list.txt (1), so the total count is 3 and 2-byte files are included.
				Set(prepare, "numFileLarger", "Value", 2m);
				Set(prepare, "chkFileSmaller", "Checked", false);
				Set(prepare, "chkMachineEnable", "Checked", true);
				Set(prepare, "optMachine", "CheckedIndex", 1);
				Set(prepare, "drpMachine", "SelectedIndex", 0);
			});
			gui.Invoke(prepare, "btnGenerate_Click", null, EventArgs.Empty);
			object report = gui.Get(fs, "m_ucScanReport");
			Assert.Same(report, GuiFileScanTests.Page(gui, (Control)gui.Get(fs, "m_ucDetails")));
			Assert.Equal("File Size is above 2 Bytes", Text(gui, report, "lblFileSize"));
			Assert.Equal("Machine Name is " + Machine, Text(gui, report, "lblMachineName"));
			Assert.Equal("Total File Count : 3", Text(gui, report, "lblTotalFileCount"));
			UltraGrid grid = (UltraGrid)gui.Get(report, "gridReport");
			Dictionary<string, UltraGridRow> files = gui.Call(() => Files(grid));
			// The files must appear in exactly this order.
			Assert.Equal(new string[] { "a.txt", "c.txt", "b.log" }, new List<string>(files.Keys).ToArray());

			gui.Invoke(report, "ExpandAll_Click", null, EventArgs.Empty);
			// open the file and its folder (nothing here opens them), copy its path
			string folder = gui.Args[1], a = Path.Combine(folder, "a.txt");
			// Select sets the selection and the current cell, then raises the context menu's Popup
			// so the menu reflects that row.
			Select(gui, report, files["a.txt"]);
			Assert.Equal("Open File", gui.Call(() => ((MenuItem)Gui.Member_(report, "mnuOpen")).Text));
			gui.Start(report, "OpenFileOption", null, EventArgs.Empty);
			Assert.Equal("Unable to open file: Unable to open " + a, gui.Answer(DialogResult.OK));
			gui.Finish();
			Select(gui, report, files["a.txt"]);
			gui.Start(report, "OpenPathOption", null, EventArgs.Empty);
			Assert.Equal("Unable to open folder: Unable to open " + folder, gui.Answer(DialogResult.OK));
			gui.Finish();
			Select(gui, report, files["a.txt"]);
			gui.Invoke(report, "CopyClipboardOption", null, EventArgs.Empty);
			// Copying to the clipboard puts the file's full path there.
			Assert.Equal(a, gui.Call(() => Clipboard.GetText()));

			// copy, move (into the folder last used) and delete through the service
			Select(gui, report, files["a.txt"]);
			// Copy and move take no question. Their folder dialog is accepted on the folder the
			// registry value offers.
			FileOperation(gui, report, "mnuCopy", null);
			Select(gui, report, files["b.log"]);
			FileOperation(gui, report, "mnuMove", null);
			Select(gui, report, files["c.txt"]);
			FileOperation(gui, report, "mnuDelete", "Delete file: Are you sure you want to delete " + Path.Combine(folder, "c.txt") + " from " + Machine + "?");
			// After the move and the delete, both affected rows are shown in grey.
			Assert.True(gui.Call(() => files["b.log"].Appearance.ForeColor == System.Drawing.Color.Gray && files["c.txt"].Appearance.ForeColor == System.Drawing.Color.Gray));
			gui.Invoke(report, "gridContext_Popup", null, EventArgs.Empty);
			// With c.txt still selected and already deleted, Popup must disable Delete.
			Assert.False(gui.Call(() => ((MenuItem)Gui.Member_(report, "mnuDelete")).Enabled));
			// the machine's files left (a.txt) are deleted once the count is typed
			Select(gui, report, gui.Call(() => grid.Rows[0]));
			FileOperation(gui, report, "mnuDelete", "DELETE1-1");

			// Excel export
			gui.Start(report, "picExcel_Click", null, EventArgs.Empty);
			Form save = gui.WaitForm("DialogForm");
			gui.Do(delegate
			{
				// Fills the save dialog's file name through its private members and clicks its
				// save button, all on the GUI thread.
				object dialog = Gui.Member_(save, "owner");
				((ComboBox)Gui.Member_(dialog, "fileNameComboBox")).Text = gui.Args[2];
				((Button)Gui.Member_(dialog, "openSaveButton")).PerformClick();
			});
			gui.Finish();

			// the main window's print preview reaches the report
			Form main = gui.WaitForm("frmMain");
			// RunTool is started without waiting, because the preview form stays open until it is
			// closed below.
			gui.Start(main, "RunTool", "File:PrintPreview");
			Form preview = gui.WaitForm("Form");
			// The preview's first control must contain pages, which shows it reached the report.
			Assert.True(gui.Call(() => preview.Controls[0].Controls.Count > 0));
			gui.Close(preview);
			gui.Finish();
		}

		static void Select(Gui gui, object Report, UltraGridRow Row)
		{
			gui.Do(delegate
			{
				DataGridView grid = (UltraGrid)Gui.Member_(Report, "gridReport");
				grid.ClearSelection();
				Row.Selected = true;
				// The current cell must be in the selected row, or the context menu would act on
				// another row.
				grid.CurrentCell = grid.SelectedRows[0].Cells[1];
			});
			gui.Invoke(Report, "gridContext_Popup", null, EventArgs.Empty);
		}

		static void Type(Gui gui, Form Confirm, string Word)
		{
			gui.Do(() => ((Control)Gui.Member_(Confirm, "txtDeleteConfirm")).Text = Word);
			// Post queues the click instead of running it, because the click can open a modal box
			// that would block a synchronous call.
			gui.Post(((Button)Gui.Member_(Confirm, "btnYes")).PerformClick);
		}

		/// <summary>Runs the menu's operation on the selected file, confirming Question and
		/// accepting the folder offered; the result dialog says it succeeded.</summary>
		static void FileOperation(Gui gui, object Report, string Menu, string Question)
		{
			// Question picks the path: a word starting with DELETE goes to the typed confirmation,
			// any other text goes to a Yes/No box, and null means a folder dialog is accepted with
			// OK.
			gui.Start(Report, "CopyMoveDeleteMenuOption", gui.Get(Report, Menu), EventArgs.Empty);
			if (Question != null && Question.StartsWith("DELETE"))
			{
				Form confirm = gui.WaitForm("frmDeleteConfirm");
				Type(gui, confirm, "DELETE");
				// The bare word must be refused first, then the lowercased Question is typed.
				Assert.Equal("Delete Confirmation: The confirmation text is incorrect", gui.Answer(DialogResult.OK));
				Type(gui, confirm, Question.ToLower());
			}
			else if (Question != null)
				Assert.Equal(Question, gui.Answer(DialogResult.Yes));
			else
			{
				Form folder = gui.WaitForm("DialogForm");
				gui.Do(() => folder.DialogResult = DialogResult.OK);
			}
			Form result = gui.WaitForm("frmFileOpResult");
			DataGridView grid = (DataGridView)gui.Get(result, "gridResults");
			// The service fills in the result grid while the operation runs, so this waits until
			// its one row has a non-empty Result.
			gui.WaitFor(() => grid.Rows.Count == 1 && Convert.ToString(grid.Rows[0].Cells["Result"].Value) != "", Menu + "'s result");
			Assert.Equal("Success", gui.Call(() => Convert.ToString(grid.Rows[0].Cells["Result"].Value)));
			// Closing the result window lets the menu handler return, and Finish then waits for
			// it.
			gui.Close(result);
			gui.Finish();
		}
	}
}
