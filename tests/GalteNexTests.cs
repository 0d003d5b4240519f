using System;
using System.Linq;
using System.Windows.Forms;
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
			Assert.Equal(0L, Convert.ToInt64(m_service.Database.Value("select count(*) from IQF_Assets")));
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

		internal static void Set(Gui gui, Control Page, string Name, object Value)
		{
			gui.Do(delegate
			{
				object control = Gui.Member_(Page, Name);
				if (control is Infragistics.Win.UltraWinEditors.UltraNumericEditor)
					((Infragistics.Win.UltraWinEditors.UltraNumericEditor)control).Value = Value;
				else if (Value is string)
					((Control)control).Text = (string)Value;
				else
					((Infragistics.Win.UltraWinEditors.UltraComboEditor)control).Value = Value;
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
				Assert.Equal("Unknown,Leeds", Names("IQF_" + table));
			Assert.Equal("Unknown", Names("IQF_Categories"));
		}

		string Names(string Table)
		{
			return string.Join(",", m_service.Database.Query("select Name from " + Table + " order by ID").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
		}

		static void SetupScript(Gui gui)
		{
			ucSetup page = Show<ucSetup>(gui, Open(gui), "Setup");
			foreach (string[] kind in new[] { new[] { "Location", "Location" }, new[] { "CostCentre", "Cost Center" }, new[] { "Department", "Department" }, new[] { "Supplier", "Supplier" }, new[] { "Owner", "Owner" } })
			{
				Set(gui, page, "cbo" + kind[0], "York");
				Assert.StartsWith(kind[1] + " created: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], " Leeds ");
				Assert.StartsWith(kind[1] + " created: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "LEEDS");
				Assert.StartsWith(kind[1] + " exists: ", Click(gui, page, "picAdd" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "unknown");
				Assert.StartsWith("Unknown " + kind[1] + ": Cannot delete", Click(gui, page, "picDelete" + kind[0] + "_Click"));
				Set(gui, page, "cbo" + kind[0], "york");
				Assert.StartsWith(kind[1] + " deleted: ", Click(gui, page, "picDelete" + kind[0] + "_Click"));
			}

			// a category with its defaults and period; the same name again modifies it
			long leeds = gui.Call(() => galteNex.galteNex.Database.GetLocationsKeyedByName().Values.Cast<galteNexDatabase.Location>().First(l => l.Name == "Leeds").ID);
			Set(gui, page, "cboCategory", "Laptops");
			Set(gui, page, "cboDefaultLocation", leeds);
			Set(gui, page, "numYears", 3);
			Set(gui, page, "numMonths", 6);
			Assert.Equal("Category created: Category created successfully", Click(gui, page, "picAddCategory_Click"));
			// read back and shown again when the new name is selected
			Assert.Equal(new[] { leeds.ToString(), "3", "6" }, new[] { "cboDefaultLocation", "numYears", "numMonths" }.Select(n => Value(gui, page, n)));
			Set(gui, page, "numYears", 2);
			Assert.Equal("Category modified: Category modified successfully", Click(gui, page, "picAddCategory_Click"));
			galteNexDatabase.Category laptops = gui.Call(() => (galteNexDatabase.Category)galteNex.galteNex.Database.GetCategoriesKeyedByName()["LAPTOPS"]);
			Assert.Equal(new long[] { 30, leeds, 0 }, new long[] { laptops.DepreciationMonths, laptops.DefaultLocationID, laptops.DefaultOwnerID });
			Set(gui, page, "cboCategory", "Unknown");
			Assert.Equal("Unknown Category: Cannot delete the 'Unknown' category", Click(gui, page, "picDeleteCategory_Click"));
			Set(gui, page, "cboCategory", "laptops");
			Assert.Equal("Category deleted: Category deleted successfully", Click(gui, page, "picDeleteCategory_Click"));
		}
	}
}
