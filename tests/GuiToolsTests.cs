using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using solvoDor.iQNetScan;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The GUI's tools, reached from the main window with the service running: HTML export and
	/// viewer, risks and categories, print preview, service control and help.
	/// </summary>
	[Collection("Service")]
	public class GuiToolsTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiToolsTests(GuiService Service)
		{
			m_service = Service;
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		static Control Page(Gui gui, frmMain main)
		{
			return gui.Call(() => GuiTests.Page(main));
		}

		/// <summary>Clicks a tool of the main window's menus; Box: it opens a message box, answered and returned.</summary>
		static string Menu(Gui gui, frmMain main, string Tool, bool Box)
		{
			UltraToolbarsManager toolbars = (UltraToolbarsManager)gui.Get(main, "ultraToolbarsManager1");
			gui.Start(main, "ultraToolbarsManager1_ToolClick", toolbars, new ToolClickEventArgs(toolbars.Tools[Tool]));
			string text = Box ? gui.Answer(DialogResult.OK) : null;
			gui.Finish();
			return text;
		}

		/// <summary>What the GUI traces from now on, at every level.</summary>
		static StringWriter Log(Gui gui)
		{
			StringWriter log = new StringWriter();
			gui.Do(delegate
			{
				MainApp.LogTrace.Level = TraceLevel.Verbose;
				Trace.Listeners.Add(new TextWriterTraceListener(log));
			});
			return log;
		}

		/// <summary>Clicks the button of that text in the open dialog of that type and waits until it has gone.</summary>
		static void Click(Gui gui, string Type, string Text)
		{
			Form Dialog = null;
			gui.WaitFor(() => (Dialog = gui.Forms().Find(f => f.GetType().Name == Type && f.Visible)) != null, Type);
			gui.Do(delegate
			{
				foreach (Control control in Dialog.Controls)
					if (control is Button && control.Text == Text)
						((Button)control).PerformClick();
			});
			gui.WaitGone(Dialog, Type + " answered: " + Text);
		}

		// ---------------------------------------------------------------- HTML export and viewer

		[Fact]
		public void HtmlExportSendsTheUserToTheSettingsUntilEnabledAndTheViewerOpensOutside()
		{
			Run("ToolsHtmlScript", Path.Combine(m_service.Host.Folder, "published"));
		}

		static void ToolsHtmlScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, null);
			gui.Start(main, "ExportHTML", null, EventArgs.Empty);
			Assert.Equal("HTML Reports: HTML Reports have not yet been enabled. To enable HTML Reports, please click OK", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.IsType<ucHTML>(Page(gui, main));

			// enabled without a public path: told so, and sent to the settings again
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			gui.Do(() => MainApp.Database.SetSetting("HTML_REPORT_ENABLED", "Y"));
			gui.Start(main, "ExportHTML", null, EventArgs.Empty);
			Assert.StartsWith("HTML Reports: A publicly accessible path or URL has not been specified", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.IsType<ucHTML>(Page(gui, main));

			// the report viewed outside: the page hands the report to the system and embeds nothing
			Directory.CreateDirectory(gui.Args[0]);
			File.WriteAllText(Path.Combine(gui.Args[0], "index.html"), "<html></html>");
			gui.Do(delegate
			{
				MainApp.Database.SetSetting("HTML_REPORT_PUBLIC", gui.Args[0]);
				MainApp.Database.SetSetting("HTML_REPORT_VIEW", "EXT");
			});
			StringWriter log = Log(gui);
			gui.Invoke(main, "ShowContent", "Reports:HTML");
			Control browser = (Control)gui.Get(Assert.IsType<ucBrowser>(Page(gui, main)), "axWebBrowser1");
			Assert.Equal("", gui.Call(() => browser.Controls[1].Text));
			// Mono finds no program to open a document with (see the README)
			Assert.Contains("Unknown error loading HTML Reports System.ComponentModel.Win32Exception", gui.Call(() => log.ToString()));
			// handed over once a display, though both display hooks load the page
			Assert.Equal(1, Regex.Matches(gui.Call(() => log.ToString()), "Unknown error loading HTML Reports").Count);

			// a web address as the public location: shown in the page, its index.html after a '/'
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			gui.Do(delegate
			{
				MainApp.Database.SetSetting("HTML_REPORT_PUBLIC", "http://localhost/reports");
				MainApp.Database.SetSetting("HTML_REPORT_VIEW", "NS");
			});
			gui.Invoke(main, "ShowContent", "Reports:HTML");
			browser = (Control)gui.Get(Assert.IsType<ucBrowser>(Page(gui, main)), "axWebBrowser1");
			Assert.Equal("http://localhost/reports/index.html", gui.Call(() => browser.Controls[1].Text));
		}

		// ---------------------------------------------------------------- Risks and categories

		[Fact]
		public void RisksAndCategoriesUpdateFromTheWebRestoreFromAFileAndBackUp()
		{
			string folder = m_service.Host.Folder, feed = Path.Combine(folder, "feed.xml"), backup = Path.Combine(folder, "backup.dat");
			using (ReportTests.UpdateServer risks = new ReportTests.UpdateServer("risks.xml", "<Risks Version='1.00.1'><Risk Level='High'><Application>Tools App</Application></Risk></Risks>"))
			using (ReportTests.UpdateServer categories = new ReportTests.UpdateServer("categories.xml", "<Categories Version='1.00.1'><Category Name='Games'><Application>Tools App</Application></Category></Categories>"))
			{
				// updates this user has not been given yet, and two backup files
				string version = DateTime.Now.Ticks.ToString();
				File.WriteAllText(feed, "<Updates><Update Product='Risk Update' Version='" + version + "' URL='" + risks.Url + "'/>" +
					"<Update Product='Category Update' Version='" + version + "' URL='" + categories.Url + "'/></Updates>");
				File.WriteAllText(Path.Combine(folder, "risks.dat"), "<Risks Version='1.00.1'><Risk Level='Low'><Application>Tools App 2</Application></Risk></Risks>");
				File.WriteAllText(Path.Combine(folder, "categories.dat"), "<Categories Version='1.00.1'><Category Name='Utilities'><Application>Tools App 2</Application></Category></Categories>");
				string config = Path.Combine(folder, "iQNetScan.exe.config");
				XmlDocument xd = new XmlDocument();
				xd.Load(config);
				// (a GUI that read the setting before wrote it empty)
				XmlElement add = (XmlElement)xd.SelectSingleNode("configuration/appSettings/add[@key='Update Feed']")
					?? (XmlElement)xd.SelectSingleNode("configuration/appSettings").AppendChild(xd.CreateElement("add"));
				add.SetAttribute("key", "Update Feed");
				add.SetAttribute("value", feed);
				xd.Save(config);
				Run("ToolsRisksScript", Path.Combine(folder, "risks.dat"), Path.Combine(folder, "categories.dat"), backup);
			}
			XmlDocument saved = new XmlDocument();
			saved.Load(backup);
			Assert.NotNull(saved.SelectSingleNode("Risks/Risk[@Level='High']/Application[.='Tools App']"));
			Assert.Equal("N", m_service.Database.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'RISK_OVERWRITE'"));
		}

		/// <summary>A column of an application's row on the licences page, shown anew.</summary>
		static string Row(Gui gui, frmMain main, string Name, string Column)
		{
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			gui.Invoke(main, "ShowContent", "Inventory:Licenses");
			UltraGrid grid = (UltraGrid)gui.Get(Page(gui, main), "gridSoftware");
			return gui.Call(delegate
			{
				foreach (UltraGridRow row in grid.Rows)
					if ((string)row.Cells["Name"].Value == Name)
						return Convert.ToString(row.Cells[Column].Value);
				return null;
			});
		}

		/// <summary>Opens Risks &amp; Categories from the Tools menu.</summary>
		static Form ImportExport(Gui gui, frmMain main)
		{
			gui.Start(main, "RunTool", "softwareClassification");
			return gui.WaitForm("frmImportExport");
		}

		static void ToolsRisksScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Inventory:Licenses");
			gui.Do(() => ((UltraCheckEditor)Gui.Member_(GuiTests.Page(main), "chkInstalledOnly")).Checked = false);
			// from the web (the feed's new updates, fetched by the service), then from the backup
			// files; each completion is told and refreshes the licences page
			string[][] updates = {
				new string[] { "web", "Risks", "Risk Management: Risks are currently", "Risk Management: The software risks update has completed.", "Tools App", "Risk Level", "High Risk" },
				new string[] { "web", "Categories", "Category Management: Categories are currently", "Software Management: The software categories update has completed.", "Tools App", "Category Name", "Games" },
				new string[] { "backup", gui.Args[0], "Software Management: Risks are currently", "Risk Management: The software risks update has completed.", "Tools App 2", "Risk Level", "Low Risk" },
				new string[] { "backup", gui.Args[1], "Software Management: Categories are currently", "Software Management: The software categories update has completed.", "Tools App 2", "Category Name", "Utilities" } };
			foreach (string[] update in updates)
			{
				Form dialog = ImportExport(gui, main);
				// RISK_OVERWRITE shows (Y as the service seeds it, then N as Start saved it)
				UltraCheckEditor overwrite = (UltraCheckEditor)gui.Get(dialog, "chkOverwrite");
				Assert.Equal(update == updates[0], gui.Call(() => overwrite.Checked));
				gui.Do(delegate
				{
					overwrite.Checked = false;
					((UltraOptionSet)Gui.Member_(dialog, "optMethods")).Value = update[0];
					((UltraOptionSet)Gui.Member_(dialog, "optUpdateType")).Value = update[1];
					((TextBox)Gui.Member_(dialog, "txtPath")).Text = update[1];
				});
				gui.Start(dialog, "btnStart_Click", null, EventArgs.Empty);
				if (update[0] == "web")
					Assert.StartsWith("Software classifications: Currently there are over 8000 applications", gui.Answer(DialogResult.Yes));
				List<string> boxes = gui.Answers(2);
				Assert.Contains(boxes, b => b.StartsWith(update[2]));
				Assert.Contains(update[3], boxes);
				gui.Finish();
				// read anew until the update shows (seen once to lag behind its completion box)
				ServiceHost.WaitFor(() => Row(gui, main, update[4], update[5]) == update[6], update[6] + " on the page");
			}

			// the same update again is not taken without overwriting; a backup of the risks
			Form tools = ImportExport(gui, main);
			gui.Start(tools, "btnStart_Click", null, EventArgs.Empty);
			gui.Answer(DialogResult.Yes);
			Assert.Equal("Risk Management: Risk classifications have not been updated. Your risk classifications are up-to-date", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Do(() => ((TextBox)Gui.Member_(tools, "txtSavePath")).Text = gui.Args[2]);
			gui.Start(tools, "btnBackup_Click", null, EventArgs.Empty);
			Assert.Equal("Completed: Export completed", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Close(tools);
		}

		// ---------------------------------------------------------------- Print preview

		[Fact]
		public void PrintPreviewShowsThePagesGridAndPrintingAsksForAPrinter()
		{
			Run("ToolsPrintScript");
		}

		static void ToolsPrintScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Inventory:Licenses");
			gui.Start(main, "RunTool", "File:PrintPreview");
			Form preview = gui.WaitForm("Form");
			Assert.True(gui.Call(() => preview.Controls[0].Controls.Count > 0));
			Button print = (Button)gui.Call(() => preview.Controls["btnPrint"]);

			// Print asks for a printer first; cancelled, nothing prints
			gui.Post(print.PerformClick);
			Click(gui, "DialogForm", "Cancel");
			// chosen: with no printer on this machine the preview says so
			gui.Post(print.PerformClick);
			Click(gui, "DialogForm", "OK");
			Form message = null;
			gui.WaitFor(() => (message = gui.Forms().Find(f => f.GetType().Name == "MessageBoxForm")) != null, "the message");
			Assert.Equal("No printers are installed.", gui.Get(message, "msgbox_text"));
			gui.Close(message);
			// Escape closes the preview
			gui.Invoke(preview, "ProcessDialogKey", Keys.Escape);
			gui.Finish();
		}

		// ---------------------------------------------------------------- Service control

		[Fact]
		public void ServiceMenuStopsStartsAndRestartsTheLocalService()
		{
			Run("ToolsServiceScript");
			// the GUI stopped the service the test started, and at last the one it started itself
			Assert.True(m_service.Host.HasExited);
			m_service.Host.Start();
		}

		static void ToolsServiceScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, null);
			Assert.Equal("Service Manager: Service is already running", Menu(gui, main, "ServiceStart", true));
			Assert.Equal("Service Manager: The service has been stopped", Menu(gui, main, "ServiceStop", true));
			Assert.Equal(ServiceManager.ServiceStatus.Stopped, gui.Call(() => ServiceManager.Status));
			Assert.Equal("Service Manager: Service is already stopped", Menu(gui, main, "ServiceStop", true));
			Assert.Equal("Service Manager: The service has been started", Menu(gui, main, "ServiceStart", true));
			Assert.Equal("Service Manager: The service has been restarted", Menu(gui, main, "ServiceRestart", true));
			Assert.Equal(ServiceManager.ServiceStatus.Running, gui.Call(() => ServiceManager.Status));
			Assert.Equal("Service Manager: The service has been stopped", Menu(gui, main, "ServiceStop", true));
		}

		// ---------------------------------------------------------------- Help

		[Fact]
		public void HelpMenuAndPagesHelpLinksOpenTheHelpFile()
		{
			Run("ToolsHelpScript");
		}

		static void ToolsHelpScript(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "Scanning:Templates");
			StringWriter log = Log(gui);
			Menu(gui, main, "HelpContents", false);
			Menu(gui, main, "HelpFAQ", false);
			gui.Invoke(Page(gui, main), "lnkContents_Click", null, EventArgs.Empty);
			gui.Invoke(main, "ShowContent", "Inventory:TargetComputerGroups");
			gui.Invoke(Page(gui, main), "lnkFAQ_LinkClicked", null, null);
			// the file beside the program (here the test runner's, as the GUI runs inside it)
			string help = Path.Combine(gui.Call(() => Application.StartupPath), "iQNetScan Help.chm");
			Assert.Equal(4, gui.Call(() => log.ToString()).Split(new string[] { help }, StringSplitOptions.None).Length - 1);
		}
	}
}
