/*
 * Checks how the GUI reacts to its service. At login it offers to start a stopped service. While a
 * window is open, it follows the service's events for a scan, an HTML export and a licence change.
 * Each [Fact] prepares the service host or the database, then runs a static script in the GUI with
 * Gui.Run, the host folder and port, and any arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The GUI with a service of its own that it starts, and whose events (a scan, an export, a
	/// licence change) it follows.
	/// </summary>
	[Collection("Service")]
	public class GuiServiceTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiServiceTests(GuiService Service)
		{
			m_service = Service;
		}

		[Fact]
		public void LoginOffersToStartTheStoppedServiceAndStartsIt()
		{
			// Stop returns true once the service is down, so the script's login cannot connect.
			Assert.True(m_service.Host.Stop());
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, "StartServiceScript");
		}

		static void StartServiceScript(Gui gui)
		{
			GuiTests.Login(gui, "secret", null);
			// Answering Yes starts the service, and login then goes on to the main window and its
			// Welcome page.
			Assert.Equal("Could not connect: Unable to connect to the iQNetScan 6 service, would you like to start the service?", gui.Answer(DialogResult.Yes));
			frmMain main = GuiTests.MainWindow(gui);
			Assert.IsType<ucWelcome>(gui.Call(() => GuiTests.Page(main)));
		}

		[Fact]
		public void ServiceEventsUpdateTheOpenWindow()
		{
			TestDatabase db = m_service.Database;
			string scanner = (string)db.Value("SELECT ScannerID FROM IQ_Servers");
			long site = Convert.ToInt64(db.Value("SELECT ID FROM IQ_Sites"));
			// An offset of 0 makes the scan due now, so the service runs it while the script
			// watches.
			long scan = ScanTests.SaveScan(db, scanner, 1, 0, "WORKGROUP", 4);
			// The export folder lies inside the host folder; HTML_REPORT_DIR and
			// HTML_REPORT_PUBLIC both point at it.
			string reports = Path.Combine(m_service.Host.Folder, "published");
			foreach (string[] setting in new string[][] { new string[] { "HTML_REPORT_ENABLED", "Y" }, new string[] { "HTML_REPORT_TARGET", "PC" },
				new string[] { "HTML_REPORT_DIR", reports }, new string[] { "HTML_REPORT_PUBLIC", reports } })
				db.Execute("INSERT INTO " + db.Name + ".NS_Settings (SiteID, ParamKey, ParamValue) VALUES (" + site + ", '" + setting[0] + "', '" + setting[1] + "')");
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, "EventsScript", scan.ToString());
		}

		static void EventsScript(Gui gui)
		{
			long scan = long.Parse(gui.Args[0]);
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			gui.Invoke(main, "ShowContent", "Reports:Results");

			// the scan's start and completion refresh the results and flag the other pages
			UltraGrid grid = (UltraGrid)gui.Get(main.ResultsControl, "gridResults");
			gui.WaitFor(delegate
			{
				// Only top-level rows are checked, and the wait goes on until the scan's status
				// starts with Completed.
				foreach (UltraGridRow row in grid.Rows)
					if (Convert.ToInt64(row.Cells["ID"].Value) == scan)
						return row.Cells["Status"].Value.ToString().StartsWith("Completed");
				return false;
			}, "the completed scan on the results page");
			// m_hashChanged on the Computers page records the change kinds it was told of; both
			// scan events must reach it although the page is not shown.
			Hashtable changed = (Hashtable)gui.Get(main.ComputersControl, "m_hashChanged");
			Assert.True(gui.Call(() => changed.ContainsKey(NetScanPage.DataChangeTypes.ScanStarted) && changed.ContainsKey(NetScanPage.DataChangeTypes.ScanComplete)));

			// an HTML export asked for and its completion told, which may open over the first box
			gui.Start(main, "ExportHTML", null, EventArgs.Empty);
			// Answers(2) takes the two boxes in the order they appear, so the checks below do not
			// depend on which box comes first.
			List<string> boxes = gui.Answers(2);
			Assert.Contains(boxes, b => b.StartsWith("Export HTML: The iQNetScan server will now export"));
			Assert.Contains("HTML Reports: The HTML export has been completed.", boxes);

			// a licence the service refuses: every page but About sends the user to Activation
			Assert.True(ServiceCommunications.SetLicense("someone@example.com", "Company", "KEY-1234", "", "", "", ""));
			// The refused licence reaches the GUI as an event, which is why the wait is needed.
			gui.WaitFor(() => MainApp.LicenseType == Activation.LicenseType.Invalid, "the licence event");
			gui.Start(main, "ShowContent", "Inventory:Computers");
			// Any page other than About is refused with this box and then replaced by Activation.
			Assert.Equal("No License: No valid license was found for this software.", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.IsType<ucActivation>(gui.Call(() => GuiTests.Page(main)));
			// About stays reachable with an invalid licence, and its form only needs closing.
			gui.Start(main, "RunTool", "Help:About");
			gui.Close(gui.WaitForm("frmAbout"));
		}
	}
}
