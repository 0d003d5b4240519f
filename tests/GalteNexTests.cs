using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using solvoDor.galteNex;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The galteNex asset register as a plug-in of the GUI: loaded beside the exe, its database,
	/// its Setup and Assets pages.
	/// </summary>
	[Collection("Service")]
	public class GalteNexTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GalteNexTests(GuiService Service)
		{
			m_service = Service;
			// the GUI opens plug-ins once default credentials are set
			m_service.Database.Execute("INSERT INTO " + m_service.Database.Name + ".IQ_Credentials (SiteID, TargetTypeID, Target, Domain, Username, Passwd) SELECT 1, 1, 'DEFAULT', '', 'admin', '' FROM DUAL " +
				"WHERE NOT EXISTS (SELECT * FROM " + m_service.Database.Name + ".IQ_Credentials WHERE Target = 'DEFAULT')");
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>The loaded plug-in, after the main window shows its page.</summary>
		internal static galteNex.galteNex Open(Gui gui)
		{
			frmMain main = GuiTests.Open(gui, "PlugIns:galteNex");
			Assert.Equal("ucDetails", gui.Call(() => GuiTests.Page(main).GetType().Name));
			object plugIns = gui.Get(main, "m_ucPlugIns");
			return (galteNex.galteNex)Gui.Member_(((System.Collections.Hashtable)gui.Get(plugIns, "m_hashPlugIns"))["galteNex"], "Instance");
		}

		/// <summary>Shows a page of the plug-in.</summary>
		internal static T Show<T>(Gui gui, galteNex.galteNex plugin, string Key) where T : Control
		{
			gui.Invoke(plugin, "ShowControl", Key);
			return (T)gui.Call(() => ((ucDetails)plugin.GetDetailsControl()).panMain.Controls[0]);
		}

		// ---------------------------------------------------------------- Job 1: load

		[Fact]
		public void ThePlugInShowsInTheGuiAndInitialisesItsDatabase()
		{
			Run("ShowsScript");
			foreach (string table in new[] { "IQF_Locations", "IQF_CostCentres", "IQF_Departments", "IQF_Suppliers", "IQF_Owners", "IQF_Categories" })
				Assert.Equal("Unknown", m_service.Database.Value("select Name from " + table + " where ID = 0"));
		}

		static void ShowsScript(Gui gui)
		{
			galteNex.galteNex plugin = Open(gui);
			Assert.Equal("galteNex", gui.Call(() => plugin.GetCaption()));
			Assert.True(gui.Call(() => plugin.m_bReady));
			Show<ucSetup>(gui, plugin, "Setup");
		}

		[Fact]
		public void ADatabaseItCannotReachGivesTheMessageAndTheGuiGoesOn()
		{
			SetDatabase("127.0.0.9");
			try
			{
				Run("UnreachableScript");
			}
			finally
			{
				SetDatabase(TestDatabase.Host);
			}
		}

		/// <summary>Names the database server the service tells its clients (request 4, as the GUI's Data Storage page sends it).</summary>
		void SetDatabase(string Server)
		{
			using (ServiceHost.Client client = m_service.Host.Connect())
			{
				client.Writer.Write((byte)4);
				foreach (string value in new[] { "MYSQL", Server, m_service.Database.Name, TestDatabase.User, Encryption.Encrypt(TestDatabase.Password) })
					client.Writer.Write(value);
				client.Writer.Flush();
				Assert.Equal(5, client.Reader.ReadByte());
			}
		}

		static void UnreachableScript(Gui gui)
		{
			GuiTests.Login(gui, "secret", null);
			Assert.StartsWith("Connection Failed: Failed to connect to data storage platform", gui.Answer(DialogResult.OK));
			Assert.Equal("Could not connect: Unable to connect to the iQNetScan 6 service, please check the service is running", gui.Answer(DialogResult.OK));
			frmMain main = GuiTests.MainWindow(gui);
			object plugIns = gui.Get(main, "m_ucPlugIns");
			Assert.False(((System.Collections.Hashtable)gui.Get(plugIns, "m_hashPlugIns")).ContainsKey("galteNex"));
		}

		/// <summary>Presses a button of a page and returns the message box it shows ("caption: text").</summary>
		internal static string Click(Gui gui, Control Page, string Handler)
		{
			gui.Start(Page, Handler, null, EventArgs.Empty);
			string text = gui.Answer(DialogResult.OK);
			gui.Finish();
			return text;
		}

		/// <summary>Types text into a control of a page, or sets its editor's Value.</summary>
		internal static void Set(Gui gui, Control Page, string Name, object Value)
		{
			gui.Do(delegate
			{
				object control = Gui.Member_(Page, Name);
				if (Value is string)
				{
					((Control)control).Text = (string)Value;
					return;
				}
				System.Reflection.PropertyInfo value = null;
				for (Type t = control.GetType(); value == null; t = t.BaseType)
					value = t.GetProperty("Value", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
				value.SetValue(control, Value, null);
			});
		}

		/// <summary>The value of an editor of a page, as text.</summary>
		internal static string Value(Gui gui, Control Page, string Name)
		{
			return gui.Call(() => Convert.ToString(Gui.Member_(Gui.Member_(Page, Name), "Value")));
		}

		// ---------------------------------------------------------------- Job 2: Setup

		[Fact]
		public void SetupAddsAndDeletesLookupsAndCategories()
		{
			Run("SetupScript");
			foreach (string table in new[] { "Locations", "CostCentres", "Departments", "Suppliers", "Owners" })
				Assert.Equal("Unknown,Hull", Names("IQF_" + table, "('Unknown', 'Hull', 'York')"));
			Assert.Equal("Unknown", Names("IQF_Categories", "('Unknown', 'Tablets')"));
		}

		string Names(string Table, string Among)
		{
			return string.Join(",", m_service.Database.Query("select Name from " + Table + " where Name in " + Among + " order by ID").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
		}

		static void SetupScript(Gui gui)
		{
			galteNex.galteNex plugin = Open(gui);
			ucSetup page = Show<ucSetup>(gui, plugin, "Setup");
			foreach (string[] kind in new[] { new[] { "Location", "Location" }, new[] { "CostCentre", "Cost Center" }, new[] { "Department", "Department" }, new[] { "Supplier", "Supplier" }, new[] { "Owner", "Owner" } })
			{
				Set(gui, page, "cbo" + kind[0], "York");
				Assert.StartsWith(kind[1] + " created: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], " Hull ");
				Assert.StartsWith(kind[1] + " created: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "HULL");
				Assert.StartsWith(kind[1] + " exists: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "unknown");
				Assert.StartsWith("Unknown " + kind[1] + ": Cannot delete", Click(gui, page, "picDelete" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "york");
				Assert.StartsWith(kind[1] + " deleted: ", Click(gui, page, "picDelete" + kind[0] + "_Click"));
			}

			// a category with its defaults and period; the same name again modifies it
			long hull = gui.Call(() => ((galteNexDatabase.Location)galteNex.galteNex.Database.GetLocationsKeyedByName()["HULL"]).ID);
			Set(gui, page, "cboCategory", "Tablets");
			Set(gui, page, "cboDefaultLocation", hull);
			Set(gui, page, "numYears", 3);
			Set(gui, page, "numMonths", 6);
			Assert.Equal("Category created: Category created successfully", Click(gui, page, "picAddCategory_Click"));
			// read back and shown again when the new name is selected
			Assert.Equal(new[] { hull.ToString(), "3", "6" }, new[] { "cboDefaultLocation", "numYears", "numMonths" }.Select(n => Value(gui, page, n)));
			Set(gui, page, "numYears", 2);
			Assert.Equal("Category modified: Category modified successfully", Click(gui, page, "picAddCategory_Click"));
			galteNexDatabase.Category tablets = gui.Call(() => (galteNexDatabase.Category)galteNex.galteNex.Database.GetCategoriesKeyedByName()["TABLETS"]);
			Assert.Equal(new long[] { 30, hull, 0 }, new long[] { tablets.DepreciationMonths, tablets.DefaultLocationID, tablets.DefaultOwnerID });
			Set(gui, page, "cboCategory", "Unknown");
			Assert.Equal("Unknown Category: Cannot delete the 'Unknown' category", Click(gui, page, "picDeleteCategory_Click"));
			Set(gui, page, "cboCategory", "tablets");
			Assert.Equal("Category deleted: Category deleted successfully", Click(gui, page, "picDeleteCategory_Click"));

			// the Assets page, shown before, hears of a new owner
			Show<ucAssets>(gui, plugin, "Assets");
			Show<ucSetup>(gui, plugin, "Setup");
			Set(gui, page, "cboOwner", "Bea");
			Assert.Equal("Owner created: Owner created successfully", Click(gui, page, "picAddOwner_Click"));
			ucAssets assets = Show<ucAssets>(gui, plugin, "Assets");
			Assert.Contains("Bea", gui.Call(() => ((Infragistics.Win.UltraWinEditors.UltraComboEditor)Gui.Member_(assets, "cboOwner")).Items.Cast<Infragistics.Win.ValueListItem>().Select(i => i.DisplayText).ToArray()));
		}
	
		// ---------------------------------------------------------------- Job 3: Assets

		[Fact]
		public void AnAddedAssetShowsWithItsCurrentValueAndIsEditedOnTheAssetsPage()
		{
			string file = System.IO.Path.Combine(m_service.Host.Folder, "assets.xls");
			Run("AssetsScript", file);
			System.Data.DataRow asset = m_service.Database.Query("select a.Quantity, l.Name, a.OwnerID from IQF_Assets a, IQF_Locations l where a.LocationID = l.ID").Rows.Cast<System.Data.DataRow>().Single();
			Assert.Equal(new object[] { 1L, "Unknown", m_service.Database.Value("select ID from IQF_Owners where Name = 'Ann'") }, asset.ItemArray);
			// the export shows the names of the lookups, not their IDs
			Assert.Contains("Paris", System.Text.Encoding.ASCII.GetString(System.IO.File.ReadAllBytes(file)));
		}

		static UltraGridRow Row(Gui gui, UltraGrid Grid, string Name)
		{
			return gui.Call(() => Grid.Rows.GetAllNonGroupByRows().First(r => r.Cells["Name"].Text == Name));
		}

		static string Text(Gui gui, UltraGrid Grid, string Name, string Column)
		{
			UltraGridRow row = Row(gui, Grid, Name);
			return gui.Call(() => Convert.ToString(row.Cells[Column].Value));
		}

		/// <summary>Types a cell's text as a user does; when Start is true, the Tab key ends it and Finish comes after the answers.</summary>
		static void Edit(Gui gui, UltraGrid Grid, string Name, string Column, string Text, bool Start = false)
		{
			UltraGridRow row = Row(gui, Grid, Name);
			gui.Do(delegate { Grid.ActiveCell = row.Cells[Column]; Grid.BeginEdit(true); Grid.EditingControl.Text = Text; });
			if (Start)
				gui.Start(Grid, "ProcessDialogKey", Keys.Tab);
			else
				gui.Do(() => Grid.EndEdit());
		}

		static void AssetsScript(Gui gui)
		{
			galteNex.galteNex plugin = Open(gui);
			long leeds = 0, ann = 0, laptops = 0;
			gui.Do(delegate
			{
				galteNex.galteNex.Database.CreateLocation("Leeds", out leeds);
				galteNex.galteNex.Database.CreateOwner("Ann", out ann);
				galteNex.galteNex.Database.CreateCategory(new galteNexDatabase.Category { Name = "Laptops", DepreciationMonths = 12, DefaultLocationID = leeds, DefaultOwnerID = ann }, out laptops);
				foreach (galteNexPage.DataChangeTypes type in new[] { galteNexPage.DataChangeTypes.Locations, galteNexPage.DataChangeTypes.Owners, galteNexPage.DataChangeTypes.Categories })
					plugin.DataChanged(type);
			});

			// added with the category's defaults
			ucAdd add = Show<ucAdd>(gui, plugin, "Add");
			Set(gui, add, "cboCategory", "Laptops");
			Assert.Equal(new[] { leeds.ToString(), ann.ToString() }, new[] { "cboLocation", "cboOwner" }.Select(n => Value(gui, add, n)));
			Set(gui, add, "txtName", "ThinkPad");
			Set(gui, add, "numQuantity", 2);
			Set(gui, add, "numPrice", 1200.0);
			Set(gui, add, "datePurchased", DateTime.Today.AddMonths(-3));
			Assert.Equal("Asset created: Asset created successfully", Click(gui, add, "picAdd_Click"));

			// the Assets page shows it: 2 x 1200 after 3 of 12 months
			ucAssets assets = gui.Call(() => (ucAssets)((ucDetails)plugin.GetDetailsControl()).panMain.Controls[0]);
			UltraGrid grid = gui.Call(() => assets.gridAssets);
			Func<string, string> current = name => Text(gui, grid, name, "Current Value");
			Assert.Equal("1800", current("ThinkPad"));

			// inline edits: the value follows the quantity; a new location is made on the way
			Edit(gui, grid, "ThinkPad", "Quantity", "1");
			Assert.Equal("900", current("ThinkPad"));
			Edit(gui, grid, "ThinkPad", "Location", "Paris", true);
			Assert.Equal("Create new Location: Paris is a new Location, would you like to create it?", gui.Answer(DialogResult.Yes));
			Assert.Equal("Location saved: Location saved", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.True(gui.Call(() => assets.HasUnappliedChanges()));
			Assert.Equal("Asset information saved: Asset information saved successfully", Click(gui, assets, "btnApply_Click"));

			// reset drops an edit
			Edit(gui, grid, "ThinkPad", "PO Number", "PO-1");
			gui.Invoke(assets, "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("", Text(gui, grid, "ThinkPad", "PO Number"));
			Assert.False(gui.Call(() => assets.HasUnappliedChanges()));

			// a second asset of another category; the filter shows one category
			gui.Do(delegate
			{
				galteNex.galteNex.Database.CreateAsset(new galteNexDatabase.Asset { Name = "Desk", CategoryID = 0, OwnerID = ann, PurchasePrice = 100 });
				assets.RefreshDetails();
			});
			gui.Do(delegate { ((Infragistics.Win.UltraWinEditors.UltraOptionSet)Gui.Member_(assets, "optFilter")).CheckedIndex = 1; });
			Set(gui, assets, "cboFilter", laptops);
			Assert.Equal(new[] { "ThinkPad" }, gui.Call(() => grid.Rows.GetAllNonGroupByRows().Where(r => !(bool)Gui.Member_(r, "FilteredOut")).Select(r => r.Cells["Name"].Text).ToArray()));
			gui.Do(delegate { ((Infragistics.Win.UltraWinEditors.UltraOptionSet)Gui.Member_(assets, "optFilter")).CheckedIndex = 0; });

			// multi-edit: one owner for the marked rows (the explanation is not shown again)
			Infragistics.Win.UltraWinEditors.UltraOptionSet mode = gui.Call(() => (Infragistics.Win.UltraWinEditors.UltraOptionSet)Gui.Member_(assets, "optSingleMulti"));
			gui.Do(() => Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\solvoDor\galteNex").DeleteValue("Supress MultiEdit Message", false));
			gui.Post(() => mode.CheckedIndex = 1);
			Form explain = gui.WaitForm("frmMultiEditMode");
			gui.Do(delegate { ((CheckBox)Gui.Member_(explain, "chkSupress")).Checked = true; ((Button)Gui.Member_(explain, "btnOK")).PerformClick(); });
			gui.WaitGone(explain, "the explanation closed");
			gui.Do(delegate { mode.CheckedIndex = 0; mode.CheckedIndex = 1; });
			gui.Do(delegate { foreach (UltraGridRow r in grid.Rows.GetAllNonGroupByRows()) r.Cells["Multi"].Value = true; });
			Edit(gui, grid, "Desk", "Owner", "Unknown");
			Assert.Equal(new[] { "Unknown", "Unknown" }, gui.Call(() => grid.Rows.GetAllNonGroupByRows().Select(r => r.Cells["Owner"].Text).ToArray()));
			// quantity 0 removes the desk
			gui.Do(delegate { foreach (UltraGridRow r in grid.Rows.GetAllNonGroupByRows()) r.Cells["Multi"].Value = false; });
			Edit(gui, grid, "Desk", "Quantity", "0");
			// a new location typed and declined: the cell shows its location again, which the next Apply keeps
			Edit(gui, grid, "ThinkPad", "Location", "Rome", true);
			Assert.Equal("Create new Location: Rome is a new Location, would you like to create it?", gui.Answer(DialogResult.No));
			gui.Finish();
			UltraGridRow thinkPad = Row(gui, grid, "ThinkPad");
			Assert.Equal("Paris", gui.Call(() => thinkPad.Cells["Location"].Text));
			// a new category typed and made: the value follows its 60 months at once
			Edit(gui, grid, "ThinkPad", "Category", "Phones", true);
			Assert.Equal("Create new Category: Phones is a new Category, would you like to create it?", gui.Answer(DialogResult.Yes));
			Assert.Equal("Category saved: Category saved", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Equal("1140", current("ThinkPad"));
			// a blank name is refused, and the edits stay unapplied
			Edit(gui, grid, "ThinkPad", "Name", "");
			Assert.Equal("Blank asset name: Cannot save an asset with a blank name", Click(gui, assets, "btnApply_Click"));
			Assert.True(gui.Call(() => assets.HasUnappliedChanges()));
			Edit(gui, grid, "", "Name", "ThinkPad");
			// an owner picked from the list of its cell is the one saved, though that cell (of the last row) is clicked again and its editor left open
			GuiTests.ClickCell(gui, grid, "ThinkPad", "Owner");
			GuiTests.PickFromList(gui, "Ann");
			GuiTests.ClickCell(gui, grid, "ThinkPad", "Owner");
			Assert.Equal("Asset information saved: Asset information saved successfully", Click(gui, assets, "btnApply_Click"));
			Assert.Equal(new[] { "ThinkPad" }, gui.Call(() => grid.Rows.GetAllNonGroupByRows().Select(r => r.Cells["Name"].Text).ToArray()));
			thinkPad = Row(gui, grid, "ThinkPad");
			Assert.Equal(new[] { "Ann", "Paris" }, gui.Call(() => new[] { thinkPad.Cells["Owner"].Text, thinkPad.Cells["Location"].Text }));

			// Excel export
			gui.Start(assets, "picExcel_Click", null, EventArgs.Empty);
			gui.WaitForm("DialogForm");
			FileDialog save = (FileDialog)gui.Get(assets, "saveFileDialog1");
			gui.Do(delegate
			{
				((ComboBox)Gui.Member_(save, "fileNameComboBox")).Text = gui.Args[0];
				((Button)Gui.Member_(save, "openSaveButton")).PerformClick();
			});
			Assert.Equal("Assets Exported: Assets successfully exported to Excel", gui.Answer(DialogResult.OK));
			gui.Finish();

			// print preview from the GUI's menu
			frmMain main = (frmMain)gui.WaitForm("frmMain");
			gui.Start(main, "RunTool", "File:PrintPreview");
			Form preview = gui.WaitForm("Form");
			Assert.True(gui.Call(() => preview.Controls[0].Controls.Count > 0));
			gui.Close(preview);
			gui.Finish();

			// a location deleted in Setup leaves its assets at 'Unknown'
			ucSetup setup = Show<ucSetup>(gui, plugin, "Setup");
			Set(gui, setup, "cboLocation", "Paris");
			Assert.Equal("Location deleted: Location deleted successfully", Click(gui, setup, "picDeleteLocation_Click"));
		}
	}
}
