using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The iQFileScan GUI plug-in (iQFileScan.dll) in the GUI, with the service running; its
	/// types are reached by name, as the GUI loads it from its folder.
	/// </summary>
	[Collection("Service")]
	public class GuiFileScanTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiFileScanTests(GuiService Service)
		{
			m_service = Service;
			TestDatabase db = m_service.Database;
			if (Convert.ToInt64(db.Value("SELECT COUNT(*) FROM " + db.Name + ".IQ_Credentials WHERE Target = 'DEFAULT'")) == 0)
				db.Execute("INSERT INTO " + db.Name + ".IQ_Credentials (Target, TargetTypeID, SiteID, Domain, Username, Passwd) SELECT 'DEFAULT', 1, ID, '', 'admin', '' FROM " + db.Name + ".IQ_Sites");
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Logs in and opens the plug-in from the File menu; returns its details control.</summary>
		internal static Control Open(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, null);
			UltraToolbarsManager toolbars = (UltraToolbarsManager)gui.Get(main, "ultraToolbarsManager1");
			gui.Invoke(main, "ultraToolbarsManager1_ToolClick", toolbars, new ToolClickEventArgs(toolbars.Tools["mnuFilePlugIniQFileScan"]));
			return gui.Call(() => GuiTests.Page(main));
		}

		/// <summary>The page the plug-in shows.</summary>
		internal static Control Page(Gui gui, Control Details)
		{
			return gui.Call(() => ((Panel)Gui.Member_(Details, "panMain")).Controls[0]);
		}

		[Fact]
		public void PlugInShowsWithCaptionAndIconsAndOnlyWithItsSignature()
		{
			Run("PlugInScript");
			// the GUI runs from the tests' folder
			string sig = Path.Combine(Path.GetDirectoryName(typeof(frmMain).Assembly.Location), "iQFileScan.dll.sig");
			string digest = File.ReadAllText(sig);
			File.WriteAllText(sig, digest.Replace(digest[0], digest[0] == '0' ? '1' : '0'));
			try
			{
				Run("NoPlugInScript");
			}
			finally
			{
				File.WriteAllText(sig, digest);
			}
		}

		static void PlugInScript(Gui gui)
		{
			Control details = Open(gui);
			Assert.Equal("ucDetails", details.GetType().Name);
			Assert.Equal("ucWelcome", Page(gui, details).GetType().Name);
			Assert.Equal("6.02", gui.Call(() => ((Label)Gui.Member_(details, "lblVersion")).Text));
			frmMain main = (frmMain)gui.WaitForm("frmMain");
			Hashtable plugIns = (Hashtable)gui.Get(gui.Get(main, "m_ucPlugIns"), "m_hashPlugIns");
			object plugIn = gui.Call(() => plugIns["iQFileScan"]);
			Assert.Equal("Scans the network for the existance of diffent files and file types.", gui.Get(plugIn, "Description"));
			// its icons can be seen (their edge is not transparent)
			foreach (string image in new string[] { "Image16x16", "Image32x32", "Image32x32Disabled", "Image32x32MouseOver", "Image32x32MouseDown" })
				Assert.Equal(255, gui.Call(() => ((System.Drawing.Bitmap)Gui.Member_(plugIn, image)).GetPixel(0, 0).A));
			// its licence, read from the service, on the activation page
			gui.Invoke(main, "ShowContent", "Configuration:Activation");
			ListViewItem licence = gui.Call(() => ((ListView)Gui.Member_(GuiTests.Page(main), "lstPlugIns")).Items[0]);
			Assert.Equal("iQFileScan 2|Evaluation", gui.Call(() => licence.Text + "|" + licence.SubItems[3].Text));
			// on exit the plug-in is unloaded: its event listener stops
			Type listener = details.GetType().Assembly.GetType("solvoDor.iQFileScan.UDPListener");
			Assert.NotNull(Gui.Member_(listener, "m_threadUDP"));
			gui.Start(main, "RunTool", "File:Exit");
			ServiceHost.WaitFor(() => Gui.Member_(listener, "m_threadUDP") == null, "the plug-in's listener to stop");
		}

		static void NoPlugInScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, null);
			Assert.False(gui.Call(() => ((Hashtable)Gui.Member_(Gui.Member_(main, "m_ucPlugIns"), "m_hashPlugIns")).ContainsKey("iQFileScan")));
		}

		[Fact]
		public void WelcomeLinksAndTheTemplateWizardCreateEditAndDeleteATemplate()
		{
			Run("TemplateScript");
			TestDatabase db = m_service.Database;
			Assert.Equal(0L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM " + db.Name + ".FS_Templates WHERE Name = 'Documents'")));
		}

		/// <summary>Sets a member of a page (a control's property) on the GUI's thread.</summary>
		static void Set(Gui gui, Control Page, string Control, string Property, object Value)
		{
			object control = gui.Get(Page, Control);
			// the most derived property of that name (a stand-in's Value hides its base's)
			Type type = control.GetType();
			while (type.GetProperty(Property, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly) == null)
				type = type.BaseType;
			gui.Do(() => type.GetProperty(Property, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).SetValue(control, Value, null));
		}

		/// <summary>Clicks the item of an option set where the set shows it.</summary>
		static void Pick(Gui gui, Control Page, string OptionSet, string Item)
		{
			Control set = (Control)gui.Get(Page, OptionSet);
			gui.Do(delegate
			{
				foreach (Control item in set.Controls)
					if (item.Text == Item)
					{
						Assert.True(set.ClientRectangle.Contains(item.Left + item.Width / 2, item.Top + item.Height / 2), Item + " shows outside its option set");
						((RadioButton)item).PerformClick();
					}
			});
		}

		static void TemplateScript(Gui gui)
		{
			Control details = Open(gui);
			frmMain main = (frmMain)gui.WaitForm("frmMain");
			// the welcome page's links: an iQNetScan page, and the plug-in's template page
			Control welcome = Page(gui, details);
			gui.Invoke(welcome, "NetscanLinkClicked", gui.Get(welcome, "lnkEmailAlerts"), EventArgs.Empty);
			Assert.IsType<ucEmailAlerts>(gui.Call(() => GuiTests.Page(main)));
			gui.Invoke(main, "ShowContent", "PlugIns:iQFileScan");
			gui.Invoke(welcome, "FilescanLinkClicked", gui.Get(welcome, "lnkTemplates"), EventArgs.Empty);

			// a new template: two folders, the documents and *.log, larger than 2 KB, no alerts
			Control page = Page(gui, details);
			gui.Start(page, "btnNext_Click", null, EventArgs.Empty);
			Assert.Equal("No Template Name Found: Please enter a template name", gui.Answer(DialogResult.OK));
			gui.Finish();
			Set(gui, page, "txtTemplateName", "Text", "Documents");
			Set(gui, page, "txtSpecificPath", "Text", "/srv/a, /srv/b");
			Set(gui, page, "chkRecursive", "Checked", true);
			gui.Invoke(page, "btnNext_Click", null, EventArgs.Empty);
			page = Page(gui, details);
			Set(gui, page, "optFileType", "CheckedIndex", 1);
			Set(gui, page, "chkDocuments", "Checked", true);
			Set(gui, page, "txtSpecificFile", "Text", "*.log");
			gui.Invoke(page, "btnSave_Click", null, EventArgs.Empty);
			page = Page(gui, details);
			Set(gui, page, "chkSizeEnable", "Checked", true);
			Set(gui, page, "chkFileLarger", "Checked", true);
			Set(gui, page, "numFileLarger", "Value", 2m);
			Set(gui, page, "mulFileLarger", "SelectedIndex", 1);
			// the files' contents searched for bad words, the option clicked where it shows
			CheckBox inside = (CheckBox)gui.Get(page, "chkInsideEnabled");
			gui.Post(() => inside.Checked = true);
			Assert.Equal("Long Search time: This type of search can dramatically increase search times.", gui.Answer(DialogResult.OK));
			Pick(gui, page, "optInsideType", "Search for 'bad' words");
			gui.Invoke(page, "btnSave_Click", null, EventArgs.Empty);
			page = Page(gui, details);
			Assert.Equal("ucSetupAlerts", page.GetType().Name);
			gui.Start(page, "btnSave_Click", null, EventArgs.Empty);
			Assert.Equal("Template Saved: Template Saved Successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Equal("ucSetupScan", Page(gui, details).GetType().Name);
			object saved = Template(gui, welcome);
			Assert.Equal(2048L, gui.Get(saved, "SizeLow"));
			Assert.Equal(-1, gui.Get(saved, "AlertSettings"));
			Assert.True(((IList)gui.Get(saved, "Filenames")).Contains("*.log"));
			Assert.True(((IList)gui.Get(saved, "Filenames")).Contains("*.doc"));
			Assert.Equal(2, ((ArrayList)gui.Get(saved, "Locations")).Count);
			Assert.True((bool)gui.Get(saved, "BadTextInside"));

			// edited: the template's options come back; all files, no size filter
			gui.Invoke(m_fs(welcome), "Display", "Template");
			page = Page(gui, details);
			Set(gui, page, "txtTemplateName", "Text", "Documents");
			gui.Start(page, "btnNext_Click", null, EventArgs.Empty);
			Assert.Equal("Template Name Already Used: That template name is already used. Please select another one", gui.Answer(DialogResult.OK));
			gui.Finish();
			Set(gui, page, "optTemplate", "CheckedIndex", 1);
			SelectTemplate(gui, page, "Documents");
			Assert.Equal("/srv/a, /srv/b", gui.Get(gui.Get(page, "txtSpecificPath"), "Text"));
			gui.Invoke(page, "btnNext_Click", null, EventArgs.Empty);
			page = Page(gui, details);
			Assert.Equal("*.log", gui.Get(gui.Get(page, "txtSpecificFile"), "Text"));
			Set(gui, page, "optFileType", "CheckedIndex", 0);
			gui.Invoke(page, "btnSave_Click", null, EventArgs.Empty);
			page = Page(gui, details);
			Assert.True((bool)gui.Get(gui.Get(page, "chkFileLarger"), "Checked"));
			Set(gui, page, "chkSizeEnable", "Checked", false);
			gui.Invoke(page, "btnSave_Click", null, EventArgs.Empty);
			gui.Start(Page(gui, details), "btnSave_Click", null, EventArgs.Empty);
			gui.Answer(DialogResult.OK);
			gui.Finish();
			saved = Template(gui, welcome);
			Assert.Equal(-1L, gui.Get(saved, "SizeLow"));
			Assert.Equal(new ArrayList { "*.*" }, (ArrayList)gui.Get(saved, "Filenames"));

			// deleted
			gui.Invoke(m_fs(welcome), "Display", "Template");
			page = Page(gui, details);
			Set(gui, page, "optTemplate", "CheckedIndex", 1);
			SelectTemplate(gui, page, "Documents");
			gui.Start(page, "btnDeleteTemplate_Click", null, EventArgs.Empty);
			Assert.Equal("Delete Template: Are you sure you want to delete the 'Documents' template", gui.Answer(DialogResult.Yes));
			gui.Finish();
		}

		[Fact]
		public void ScansSetUpRunPendingRunningDoneAreCancelledAndDeleted()
		{
			TestDatabase db = m_service.Database;
			string site = Convert.ToString(db.Value("SELECT ID FROM " + db.Name + ".IQ_Sites"));
			string machine = "WORKGROUP\\\\" + Environment.MachineName.ToUpper(); // as SQL writes it
			string folder = Path.Combine(Path.GetTempPath(), "fsgui_" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "found.txt"), "x");
			ServiceHost.Run("mkfifo", Path.Combine(folder, "held.txt"));
			// a quick template, and one whose scan waits on reading a pipe
			db.Execute("USE " + db.Name + "; INSERT INTO FS_Templates (SiteID, Name, DeleteDays, BadFilename, BadTextInside, AlertSettings, AlertFiles, TextInside) VALUES " +
				"(" + site + ", 'Quick', 14, 'N', 'N', -1, -1, NULL), (" + site + ", 'Held', 14, 'N', 'N', -1, -1, 'x'); " +
				"INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) SELECT ID, '" + folder + "', 'N' FROM FS_Templates WHERE Name IN ('Quick', 'Held'); " +
				"INSERT INTO FS_TemplateFilenames (TemplateID, Filename) SELECT ID, IF(Name = 'Quick', 'found.txt', 'held.txt') FROM FS_Templates WHERE Name IN ('Quick', 'Held'); " +
				"INSERT INTO NS_Groups (ID, SiteID, Name) VALUES (9501, " + site + ", 'Office'); " +
				"INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID) SELECT 9501, " + site + ", '" + machine + "', 5 FROM DUAL WHERE NOT EXISTS (SELECT * FROM NS_Machines WHERE Target = '" + machine + "')");
			try
			{
				Run("ScanScript", Path.Combine(folder, "held.txt"), m_service.Host.ProcessId.ToString());
				Assert.False(File.Exists(Path.Combine(folder, "found.txt")));
				// both scans are deleted; the weekly one is queued again a week on
				Assert.Equal("Held|3", db.Value("SELECT CONCAT(t.Name, '|', s.RecurrenceTypeID) FROM " + db.Name + ".FS_Scans s INNER JOIN " + db.Name + ".FS_Templates t ON t.ID = s.TemplateID WHERE s.StartTime IS NULL"));
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM " + db.Name + ".FS_Scans")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>Picks the template of that name on the page.</summary>
		static void SelectTemplate(Gui gui, Control Page, string Template)
		{
			Infragistics.Win.UltraWinEditors.UltraComboEditor templates = (Infragistics.Win.UltraWinEditors.UltraComboEditor)gui.Get(Page, "cboTemplateName");
			gui.Do(delegate
			{
				foreach (Infragistics.Win.ValueListItem item in templates.Items)
					if (item.DisplayText == Template)
						templates.SelectedItem = item;
			});
		}

		/// <summary>Sets up a scan of the local machine with the template on the scan page.</summary>
		static void SetupScan(Gui gui, Control Details, string Template, bool Now)
		{
			// through the plug-in's navigation
			Control navigation = (Control)gui.Get(m_fs(Page(gui, Details)), "m_ucNavigation");
			gui.Invoke(navigation, "LinkClicked", gui.Get(navigation, "lnkSetupScan"), EventArgs.Empty);
			Control page = Page(gui, Details);
			if (Now)
			{
				gui.Start(page, "btnSave_Click", null, EventArgs.Empty);
				Assert.Equal("Nothing to scan: Please select either groups or machines to scan", gui.Answer(DialogResult.OK));
				gui.Finish();
			}
			UltraTree targets = (UltraTree)gui.Get(page, "treeTargets");
			SelectTemplate(gui, page, Template);
			gui.Do(() => targets.GetNodeByKey(("WORKGROUP\\" + Environment.MachineName).ToLower()).CheckedState = CheckState.Checked);
			Assert.Equal(CheckState.Indeterminate, gui.Call(() => targets.GetNodeByKey("workgroup").CheckedState));
			if (Now)
			{
				// the found files are deleted without warning, once the user agrees
				CheckBox delete = (CheckBox)gui.Get(page, "chkDeleteResults");
				gui.Post(() => delete.Checked = true);
				Assert.StartsWith("Delete without warning: This will delete any files", gui.Answer(DialogResult.Yes));
			}
			else
			{
				// and a group
				UltraTree groups = (UltraTree)gui.Get(page, "clbGroups");
				gui.Do(() => groups.GetNodeByKey("9501").CheckedState = CheckState.Checked);
				Set(gui, page, "optSchedule", "CheckedIndex", 1);
				Set(gui, page, "timeScheduled", "Value", DateTime.Now);
				Set(gui, page, "cboRecurrence", "SelectedIndex", 2);
			}
			gui.Start(page, "btnSave_Click", null, EventArgs.Empty);
			Assert.Equal("Scan Saved: Scan Saved Successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
		}

		/// <summary>The status of the scan of that template on the results page.</summary>
		static string Status(UltraGrid Grid, string Template)
		{
			UltraGridRow row = Row(Grid, Template);
			return row == null ? null : row.Cells["Status"].Value.ToString();
		}

		static UltraGridRow Row(UltraGrid Grid, string Template)
		{
			foreach (UltraGridRow row in Grid.Rows)
				if (row.Cells["Template"].Value.Equals(Template))
					return row;
			return null;
		}

		static void ScanScript(Gui gui)
		{
			// a scan now, shown pending, then run by the service: the events show it done
			Control details = Open(gui);
			SetupScan(gui, details, "Quick", true);
			Control results = Page(gui, details);
			UltraGrid grid = (UltraGrid)gui.Get(results, "gridResults");
			Assert.Equal("Pending", gui.Call(() => Status(grid, "Quick")));
			gui.WaitFor(() => Status(grid, "Quick") == "Completed", "the scan done");
			// its results show the file it deleted deleted
			System.Data.DataTable files = ((System.Data.DataSet)gui.Invoke(gui.Get(results, "m_db"), "GetResults", gui.Call(() => Convert.ToInt64(Row(grid, "Quick").Cells["ID"].Value)), false, DateTime.MinValue)).Tables["FilesTable"];
			Assert.Equal("found.txt|True", files.Rows[0]["Filename"] + "|" + (files.Rows[0]["DeletedDate"] is DateTime));

			// a weekly scan, running until cancelled
			SetupScan(gui, details, "Held", false);
			Assert.Equal("Completed", gui.Call(() => Status(grid, "Quick")));
			Assert.Equal("Pending [W]", gui.Call(() => Status(grid, "Held")));
			Assert.Equal("Office", gui.Call(() => Row(grid, "Held").Cells["Group"].Value));
			gui.WaitFor(() => Status(grid, "Held") == "Running [W]", "the scan running");
			ServiceHost.WaitForPipeReader(int.Parse(gui.Args[1]));
			UltraGridCell cancel = gui.Call(() => Row(grid, "Held").Cells["Action"]);
			Assert.Equal("Cancel", gui.Call(() => cancel.Value));
			gui.Invoke(results, "gridResults_ClickCellButton", grid, new CellEventArgs(cancel));
			Assert.Equal("Cancelling", gui.Call(() => Status(grid, "Held")));
			// the pipe is opened for reading and writing, which never waits for the scan to read it
			new FileStream(gui.Args[0], FileMode.Open, FileAccess.ReadWrite).Close();
			gui.WaitFor(() => Status(grid, "Held") == "Cancelled by User", "the cancelled scan");

			// both are deleted
			gui.Do(delegate { foreach (UltraGridRow row in grid.Rows) row.Cells["Check"].Value = true; });
			gui.Start(results, "btnDelete_Click", null, EventArgs.Empty);
			Assert.Equal("Are you sure?: Are you sure you wish to delete these scans along with their results?", gui.Answer(DialogResult.Yes));
			gui.Finish();
			Assert.Equal(0, gui.Call(() => grid.Rows.Count));
		}

		/// <summary>The template "Documents", as the plug-in's database reads it.</summary>
		static object Template(Gui gui, Control Page)
		{
			Hashtable templates = (Hashtable)gui.Invoke(Gui.Member_(Page, "m_db"), "GetScanTemplates");
			ArrayList named = gui.Call(delegate
			{
				ArrayList found = new ArrayList();
				foreach (object t in templates.Values)
					if ((string)Gui.Member_(t, "Name") == "Documents")
						found.Add(t);
				return found;
			});
			Assert.Equal(1, named.Count);
			return named[0];
		}

		/// <summary>The plug-in object of a page.</summary>
		static object m_fs(Control Page)
		{
			return Gui.Member_(Page, "m_fs");
		}
	}
}
