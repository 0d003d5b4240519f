using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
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
			foreach (string image in new string[] { "Image16x16", "Image32x32", "Image32x32Disabled", "Image32x32MouseOver", "Image32x32MouseDown" })
				Assert.NotNull(gui.Get(plugIn, image));
		}

		static void NoPlugInScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, null);
			Assert.Equal(0, gui.Call(() => ((Hashtable)Gui.Member_(Gui.Member_(main, "m_ucPlugIns"), "m_hashPlugIns")).Count));
		}

		[Fact]
		public void WelcomeLinksAndTheTemplateWizardCreateEditAndDeleteATemplate()
		{
			Run("TemplateScript");
			TestDatabase db = m_service.Database;
			Assert.Equal(0L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM " + db.Name + ".FS_Templates")));
		}

		/// <summary>Sets a member of a page (a control's property) on the GUI's thread.</summary>
		static void Set(Gui gui, Control Page, string Control, string Property, object Value)
		{
			object control = gui.Get(Page, Control);
			gui.Do(() => control.GetType().GetProperty(Property).SetValue(control, Value, null));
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

			// edited: the template's options come back; all files, no size filter
			gui.Invoke(m_fs(welcome), "Display", "Template");
			page = Page(gui, details);
			Set(gui, page, "optTemplate", "CheckedIndex", 1);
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
			gui.Start(page, "btnDeleteTemplate_Click", null, EventArgs.Empty);
			Assert.Equal("Delete Template: Are you sure you want to delete the 'Documents' template", gui.Answer(DialogResult.Yes));
			gui.Finish();
		}

		/// <summary>The only template of the site, as the plug-in's database reads it.</summary>
		static object Template(Gui gui, Control Page)
		{
			Hashtable templates = (Hashtable)gui.Invoke(Gui.Member_(Page, "m_db"), "GetScanTemplates");
			Assert.Equal(1, templates.Count);
			return gui.Call(() => new ArrayList(templates.Values)[0]);
		}

		/// <summary>The plug-in object of a page.</summary>
		static object m_fs(Control Page)
		{
			return Gui.Member_(Page, "m_fs");
		}
	}
}
