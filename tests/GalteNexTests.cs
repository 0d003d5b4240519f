using System;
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
	}
}
