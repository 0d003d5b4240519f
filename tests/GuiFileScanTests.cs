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
				db.Execute("INSERT INTO " + db.Name + ".IQ_Credentials (Target, TargetTypeID, SiteID, Domain, Username, Passwd) VALUES ('DEFAULT', 1, 1, '', 'admin', '')");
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
	}
}
