/*
 * Drives the asset register GUI through its import and report pages against a service fixture
 * shared by the class. Scanned runs one real workgroup scan per database, and the import tests
 * turn its inventory into assets, read back as "name|quantity|type|owner|price" lines. Each test
 * runs a static script method in the GUI, where Do, Call and Invoke act on controls and private
 * handlers. Reports adds fixed printer and phone assets once; filters are picked through Filter
 * before each add click, and Report reads the grouped grid back as text.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using solvoDor.Collections;
using solvoDor.galteNex;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The galteNex asset register's import from the iQNetScan inventory (a real scan of the
	/// stand-in workgroup) and its reports.
	/// </summary>
	[Collection("Service")]
	public class GalteNexReportTests : IClassFixture<GuiService>
	{
		/// <summary>
		/// Shared by every test in the class through the class fixture, so its database holds
		/// assets from earlier tests.
		/// </summary>
		readonly GuiService m_service;

		/// <summary>
		/// xUnit builds a new instance for each test, so NOT EXISTS keeps the DEFAULT credential to
		/// a single row however often this runs.
		/// </summary>
		public GalteNexReportTests(GuiService Service)
		{
			m_service = Service;
			TestDatabase db = m_service.Database;
			// the GUI opens plug-ins once default credentials are set
			db.Execute("INSERT INTO " + db.Name + ".IQ_Credentials (SiteID, TargetTypeID, Target, Domain, Username, Passwd) SELECT 1, 1, 'DEFAULT', '', 'admin', '' FROM DUAL " +
				"WHERE NOT EXISTS (SELECT * FROM " + db.Name + ".IQ_Credentials WHERE Target = 'DEFAULT')");
		}

		void Run(string Script, params string[] Args)
		{
			// Script names one of the static script methods below, run inside the GUI against the
			// fixture's service folder and port.
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>The workgroup scanned once for the class (the iQNetScan inventory), and WinZip's cost per licence set.</summary>
		void Scanned()
		{
			TestDatabase db = m_service.Database;
			// Any existing scan means the inventory and the licensing row are already in place, so
			// a second scan is never started.
			if (Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Scans")) > 0)
				return;
			long scan = ScanTests.SaveScan(db, (string)db.Value("SELECT ScannerID FROM IQ_Servers"), 1, 0, "WORKGROUP", 4);
			ServiceHost.WaitFor(() => "Completed".Equals(db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + scan)), "the workgroup's scan");
			// Five licences at 29.5 each give that title a cost, which the import carries into the
			// asset's purchase price.
			db.Execute("INSERT INTO " + db.Name + ".NS_SoftwareLicensing (SoftwareID, SiteID, LicenseCount, CostPerLicense) SELECT ID, 1, 5, 29.5 FROM " + db.Name + ".NS_Software WHERE Name = 'WinZip 11.1'");
		}

		/// <summary>The assets of a category: "name|quantity|type|owner|price" by name and owner.</summary>
		string[] Assets(string Category)
		{
			DataTable t = m_service.Database.Query("SELECT a.Name, a.Quantity, a.Type, o.Name, a.PurchasePrice FROM IQF_Assets a JOIN IQF_Categories c ON c.ID = a.CategoryID " +
				"JOIN IQF_Owners o ON o.ID = a.OwnerID WHERE c.Name = '" + Category + "' ORDER BY a.Name, o.Name");
			// Select() keeps the query's order, and null columns join as empty text, giving for
			// example "WORKGROUP\PC01|1||Unknown|0".
			return Array.ConvertAll(t.Select(), r => string.Join("|", r.ItemArray));
		}

		/// <summary>The Add page, after the categories are made (the page picks those named Hardware and Software).</summary>
		static ucAdd Add(Gui gui, galteNex.galteNex plugin, params string[] Categories)
		{
			// Categories are created on the GUI thread, and DataChanged makes the pages reload
			// them before the Add page is shown.
			gui.Do(delegate
			{
				foreach (string name in Categories)
					galteNex.galteNex.Database.CreateCategory(new galteNexDatabase.Category { Name = name });
				plugin.DataChanged(galteNexPage.DataChangeTypes.Categories);
			});
			return GalteNexTests.Show<ucAdd>(gui, plugin, "Add");
		}

		// ---------------------------------------------------------------- Job 4: import

		[Fact]
		public void ImportsComputersAndSoftwareFromTheInventory()
		{
			Scanned();
			Run("ImportScript");
			string[] computers = { "WORKGROUP\\" + Environment.MachineName.ToUpper() + "|1||Unknown|0", "WORKGROUP\\PC01|1||Unknown|0", "WORKGROUP\\PC02|1||Unknown|0", "WORKGROUP\\PC03|1||Unknown|0" };
			// Sorted because the local machine's name varies and its place among PC01 to PC03
			// depends on it.
			Array.Sort(computers);
			Assert.Equal(computers, Assets("Hardware"));
			// Without splitting, one title seen on two computers becomes a single asset with
			// quantity 2.
			Assert.Equal(new[] { "Adobe Reader 9|1||Unknown|0", "Microsoft Office Enterprise 2007|1||Unknown|0", "Microsoft Windows XP Professional|2||Unknown|0",
				"Music Player 1.0|1||Unknown|0", "WinZip 11.1|1||Unknown|29.5" }, Assets("Software"));
		}

		static void ImportScript(Gui gui)
		{
			galteNex.galteNex plugin = GalteNexTests.Open(gui);
			ucAdd add = Add(gui, plugin, "Hardware", "Software");
			gui.Invoke(add, "btnImport_Click", null, EventArgs.Empty);
			// A finished import leaves the details panel showing the assets list.
			Assert.IsType<ucAssets>(gui.Call(() => ((ucDetails)plugin.GetDetailsControl()).panMain.Controls[0]));
		}

		[Fact]
		public void SplitSoftwareGetsItsComputerAsOwnerAndItsVersionAndNothingComesTwice()
		{
			Scanned();
			Run("SplitScript");
			// by serial number with the model; one asset per installation, its computer the owner, its version the type
			Assert.Equal(new[] { "7XK2M3J|1|OptiPlex 755|Unknown|0", "SC100-000001|1|SC-100|Unknown|0" }, Assets("Serials"));
			string vm = "WORKGROUP\\" + Environment.MachineName.ToUpper();
			// Split, the same title gives one asset per computer, each owned by its computer with
			// the installed version as type.
			Assert.Equal(new[] { "Adobe Reader 9|1|9.0.0|" + vm + "|0", "Microsoft Office Enterprise 2007|1|12.0.6425.1000|WORKGROUP\\PC01|0", "Microsoft Windows XP Professional|1||WORKGROUP\\PC01|0",
				"Microsoft Windows XP Professional|1||" + vm + "|0", "Music Player 1.0|1||WORKGROUP\\PC01|0", "WinZip 11.1|1|11.1|WORKGROUP\\PC01|29.5" }, Assets("Installations"));
		}

		static void SplitScript(Gui gui)
		{
			galteNex.galteNex plugin = GalteNexTests.Open(gui);
			ucAdd add = Add(gui, plugin, "Serials", "Installations");
			MethodInvoker choose = delegate
			{
				foreach (string check in new[] { "chkSplitSoftware", "chkAssignOwner", "chkAssignVersion", "chkAssignModel" })
					((UltraCheckEditor)Gui.Member_(add, check)).Checked = true;
				((UltraOptionSet)Gui.Member_(add, "optComputerName")).CheckedIndex = 1;
				foreach (string[] combo in new[] { new[] { "cboComputerCategory", "Serials" }, new[] { "cboSoftwareCategory", "Installations" } })
				{
					UltraComboEditor cbo = (UltraComboEditor)Gui.Member_(add, combo[0]);
					// Values are set by the item whose display text is the category name made by
					// Add.
					cbo.Value = Array.Find(cbo.Items.All, i => i.DisplayText == combo[1]).DataValue;
				}
			};
			gui.Do(choose);
			gui.Invoke(add, "btnImport_Click", null, EventArgs.Empty);
			// The count after the first import is kept to compare after a second identical import.
			int count = gui.Call(() => galteNex.galteNex.Database.GetAssets().Count);
			// Showing Add again resets its controls, so the same choices are applied once more
			// before importing.
			gui.Invoke(plugin, "ShowControl", "Add");
			gui.Do(choose);
			gui.Invoke(add, "btnImport_Click", null, EventArgs.Empty);
			Assert.Equal(count, gui.Call(() => galteNex.galteNex.Database.GetAssets().Count));
		}

		// ---------------------------------------------------------------- Job 5: reports

		/// <summary>The Reports page, with printers and phones among the assets.</summary>
		static ucReports Reports(Gui gui, galteNex.galteNex plugin)
		{
			gui.Do(delegate
			{
				galteNexDatabase db = galteNex.galteNex.Database;
				// Categories are keyed by upper-case name; if the printers exist, a previous test
				// has already added these assets.
				if (db.GetCategoriesKeyedByName()["PRINTERS"] != null)
					return;
				foreach (string name in new[] { "Printers", "Phones" })
					db.CreateCategory(new galteNexDatabase.Category { Name = name });
				Hashlist categories = db.GetCategoriesKeyedByName();
				foreach (string[] a in new[] { new[] { "PRINTERS", "Laser", "1", "1000" }, new[] { "PRINTERS", "Plotter", "1", "500" }, new[] { "PRINTERS", "Inkjet", "1", "300" },
					new[] { "PRINTERS", "Dot matrix", "1", "100" }, new[] { "PHONES", "Desk phone", "3", "50" } })
					db.CreateAsset(new galteNexDatabase.Asset { Name = a[1], CategoryID = ((galteNexDatabase.Category)categories[a[0]]).ID, Quantity = long.Parse(a[2]), PurchasePrice = double.Parse(a[3]), PONumber = "PO-" + a[3] });
			});
			return GalteNexTests.Show<ucReports>(gui, plugin, "Reports");
		}

		/// <summary>Chooses the field to filter on and sets its values.</summary>
		static void Filter(Gui gui, ucReports reports, string Field, Action<ucReports> Values)
		{
			gui.Do(delegate
			{
				((UltraComboEditor)Gui.Member_(reports, "cboRestrict")).Value = Field;
				// The field is chosen first, so Values can set the value controls that field
				// brings up.
				Values(reports);
			});
		}

		/// <summary>The report page's groups and their assets: "group: name, name; ...".</summary>
		static string Report(Gui gui, galteNex.galteNex plugin)
		{
			ucReport report = (ucReport)gui.Call(() => ((ucDetails)plugin.GetDetailsControl()).panMain.Controls[0]);
			// Each top-level grid row is a group; its text is the group value, followed by the
			// names of its asset rows in grid order.
			return gui.Call(() => string.Join("; ", report.gridReport.Rows.Cast<UltraGridGroupByRow>().Select(g => g.Value + ": " +
				string.Join(", ", g.Rows.GetAllNonGroupByRows().Select(r => r.Cells["Name"].Text)))));
		}

		[Fact]
		public void AReportShowsTheFilteredAssetsByCategoryInTheDraggedOrder()
		{
			Run("ReportScript");
		}

		static void ReportScript(Gui gui)
		{
			galteNex.galteNex plugin = GalteNexTests.Open(gui);
			ucReports reports = Reports(gui, plugin);
			// the two categories, and a current value over 120
			Filter(gui, reports, "c.Name", r =>
			{
				CheckedListBox values = (CheckedListBox)Gui.Member_(r, "lbValues");
				values.SetItemChecked(values.Items.IndexOf("Phones"), true);
				values.SetItemChecked(values.Items.IndexOf("Printers"), true);
			});
			gui.Invoke(reports, "picAdd_Click", null, EventArgs.Empty);
			// Dot matrix, at 100, is dropped by Current Value > 120 while the other printers
			// remain.
			Filter(gui, reports, "CurrentValue", r => ((UltraNumericEditor)Gui.Member_(r, "numNumber")).Value = 120);
			gui.Invoke(reports, "picAdd_Click", null, EventArgs.Empty);
			UltraTree criteria = (UltraTree)gui.Get(reports, "treeCriteria");
			Assert.Equal("Category is \"Phones\" or \"Printers\"; Current Value > 120", gui.Call(() => string.Join("; ", criteria.Nodes.Cast<UltraTreeNode>().Select(n => n.Text))));

			// Name dragged to the top of the sort order, then double-clicked to descending
			UltraTree sort = (UltraTree)gui.Get(reports, "treeSort");
			DragEventArgs drag = gui.Call(delegate
			{
				sort.Nodes["Name"].Selected = true;
				// The point is just inside the top left of the first node, turned into screen
				// coordinates, so the drop lands at the top.
				Point top = sort.PointToScreen(new Point(sort.Nodes[0].Bounds.Left + 4, sort.Nodes[0].Bounds.Top + 1));
				return new DragEventArgs(new DataObject(sort.SelectedNodes), 0, top.X, top.Y, DragDropEffects.Move, DragDropEffects.None);
			});
			gui.Invoke(reports, "treeSort_DragOver", sort, drag);
			// DragOver must accept the move, or DragDrop would not reorder the nodes.
			Assert.Equal(DragDropEffects.Move, drag.Effect);
			gui.Invoke(reports, "treeSort_DragDrop", sort, drag);
			gui.Do(() => sort.Nodes[0].Selected = true);
			gui.Invoke(reports, "treeSort_DoubleClick", sort, EventArgs.Empty);
			Assert.Equal("Asset Name (Descending)", gui.Call(() => sort.Nodes[0].Text));

			gui.Invoke(reports, "btnReport_Click", null, EventArgs.Empty);
			// Descending by name puts Plotter, Laser, Inkjet in that order, P before L before I.
			Assert.Equal("Phones: Desk phone; Printers: Plotter, Laser, Inkjet", Report(gui, plugin));
		}

		[Fact]
		public void FiltersOfEachKindNarrowTheReportAndEmptyChoicesAreRefused()
		{
			Run("FiltersScript");
		}

		static void FiltersScript(Gui gui)
		{
			galteNex.galteNex plugin = GalteNexTests.Open(gui);
			ucReports reports = Reports(gui, plugin);
			UltraTree criteria = (UltraTree)gui.Get(reports, "treeCriteria");
			// Each refusal opens a message box, so the handler is started, the box is answered
			// with OK and its text checked, then the handler is finished.
			gui.Start(reports, "picAdd_Click", null, EventArgs.Empty);
			Assert.Equal("Add filter: No field selected", gui.Answer(DialogResult.OK));
			gui.Finish();
			Filter(gui, reports, "l.Name", r => { });
			gui.Start(reports, "picAdd_Click", null, EventArgs.Empty);
			Assert.Equal("Add filter: No values selected", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Start(reports, "picDelete_Click", null, EventArgs.Empty);
			Assert.Equal("Remove filter: No filter selected", gui.Answer(DialogResult.OK));
			gui.Finish();
			// None of the refused attempts may have added a filter.
			Assert.Equal(0, gui.Call(() => criteria.Nodes.Count));

			// a text, a date and a number; the number's filter removed gives its field back
			Filter(gui, reports, "a.PONumber", r => { ((UltraOptionSet)Gui.Member_(r, "optString")).CheckedIndex = 1; ((TextBox)Gui.Member_(r, "txtString")).Text = "PO-10"; });
			gui.Invoke(reports, "picAdd_Click", null, EventArgs.Empty);
			Filter(gui, reports, "a.PurchaseDate", r => ((UltraDateTimeEditor)Gui.Member_(r, "dateValue")).Value = DateTime.Today.AddDays(1));
			gui.Invoke(reports, "picAdd_Click", null, EventArgs.Empty);
			Filter(gui, reports, "a.Quantity", r => { });
			gui.Invoke(reports, "picAdd_Click", null, EventArgs.Empty);
			// The third node is the Quantity filter; removing it must put a.Quantity back into the
			// field list.
			gui.Do(() => criteria.Nodes[2].Selected = true);
			gui.Invoke(reports, "picDelete_Click", null, EventArgs.Empty);
			UltraComboEditor restrict = (UltraComboEditor)gui.Get(reports, "cboRestrict");
			Assert.True(gui.Call(() => criteria.Nodes.Count == 2 && restrict.Items.All.Any(i => (string)i.DataValue == "a.Quantity")));

			// grouped by location
			gui.Do(() => ((UltraComboEditor)Gui.Member_(reports, "cboGroup")).Value = "Location");
			gui.Invoke(reports, "btnReport_Click", null, EventArgs.Empty);
			// The text and date filters leave Laser and Dot matrix, both in the Unknown location.
			Assert.Equal("Unknown: Laser, Dot matrix", Report(gui, plugin));
		}
	}
}
