using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The service of the GUI tests: a database of its own and the service running from a copy
	/// of the installation, its password set to "secret" as the README says.
	/// </summary>
	public class GuiService : IDisposable
	{
		public readonly TestDatabase Database = new TestDatabase();
		public readonly ServiceHost Host;

		public GuiService()
		{
			Host = new ServiceHost(Database);
			Host.SetValue("Password", Hash("secret"));
			Host.Start();
		}

		/// <summary>What the GUI sends for a password.</summary>
		public static string Hash(string Password)
		{
			byte[] hash = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(Password)));
			return BitConverter.ToString(hash).Replace("-", "");
		}

		public void Dispose()
		{
			// A service the GUI started runs from the same folder; killed at once, as one stopping on
			// SIGTERM would still write to the folder removed next and hang.
			ServiceHost.Run("pkill", "-KILL -f " + Host.Folder);
			ServiceHost.WaitFor(() => ServiceHost.Run("pkill", "-0 -f " + Host.Folder) != 0, "the killed services to end");
			Host.Dispose();
			Database.Dispose();
		}
	}

	[Collection("Service")]
	public class GuiTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiTests(GuiService Service)
		{
			m_service = Service;
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Enters the host and password in the login form and presses OK.</summary>
		internal static Form Login(Gui gui, string Password, string NewPassword)
		{
			Form splash = gui.WaitForm("frmSplash");
			gui.Do(delegate
			{
				((TextBox)Gui.Member_(splash, "txtHost")).Text = "localhost";
				((TextBox)Gui.Member_(splash, "txtPassword")).Text = Password;
				if (NewPassword != null)
				{
					((TextBox)Gui.Member_(splash, "txtNewPassword")).Visible = true;
					((TextBox)Gui.Member_(splash, "txtNewPassword")).Text = NewPassword;
				}
			});
			gui.Start(splash, "btnOK_Click", splash, EventArgs.Empty);
			return splash;
		}

		/// <summary>Logs in and shows the page of Key (none: the first page) in the main window.</summary>
		internal static frmMain Open(Gui gui, string Key)
		{
			Login(gui, "secret", null);
			frmMain main = MainWindow(gui);
			if (Key != null)
				gui.Invoke(main, "ShowContent", Key);
			return main;
		}

		/// <summary>Deletes the computer shown as Target on the computers page.</summary>
		internal static void DeleteComputer(Gui gui, frmMain main, string Target)
		{
			gui.Invoke(main, "ShowContent", "Inventory:Computers");
			UltraComboEditor delete = (UltraComboEditor)gui.Get(main.ComputersControl, "cboDelete");
			gui.Do(() => delete.SelectedItem = Array.Find(delete.Items.All, i => i.DisplayText == Target));
			gui.Start(main.ComputersControl, "picDeleteComputer_Click", null, EventArgs.Empty);
			Assert.Equal("Computer deleted: Computer deleted successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
		}

		internal static frmMain MainWindow(Gui gui)
		{
			frmMain main = (frmMain)gui.WaitForm("frmMain");
			gui.WaitFor(() => Page(main) != null, "the first page");
			return main;
		}

		internal static Control Page(frmMain main)
		{
			Panel content = (Panel)Gui.Member_(main, "panContent");
			return content.Controls.Count == 0 ? null : content.Controls[0];
		}

		/// <summary>Clicks with the mouse the cell of a grid in the row showing Name and the column headed Header.</summary>
		internal static void ClickCell(Gui gui, UltraGrid grid, string Name, string Header)
		{
			Rectangle cell = gui.Call(delegate
			{
				int name = -1, column = -1, row = -1;
				foreach (DataGridViewColumn c in grid.Columns)
				{
					if (c.HeaderText == "Name") name = c.Index;
					if (c.HeaderText == Header) column = c.Index;
				}
				for (int i = 0; i < grid.RowCount; i++)
					if (Equals(grid[name, i].Value, Name)) row = i;
				return grid.GetCellDisplayRectangle(column, row, false);
			});
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 4, cell.Y + 4, 0);
			foreach (string e in new string[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
				gui.Invoke(grid, e, click);
		}

		/// <summary>Clicks the item of that text in the list a grid cell shows (the newest menu Mono's ToolStripManager keeps).</summary>
		internal static void PickFromList(Gui gui, string Item)
		{
			gui.Do(delegate
			{
				List<WeakReference> strips = (List<WeakReference>)Gui.Member_(typeof(ToolStripManager), "toolstrips");
				for (int i = strips.Count - 1; i >= 0; i--)
				{
					ContextMenuStrip menu = strips[i].Target as ContextMenuStrip;
					if (menu != null && menu.Visible)
						foreach (ToolStripItem item in menu.Items)
							if (item.Text == Item)
							{
								item.PerformClick();
								return;
							}
				}
				throw new Exception("No list shows " + Item);
			});
		}

		[Fact]
		public void LoginRefusesAWrongPasswordAndOpensTheWelcomePage()
		{
			Run("LoginScript");
		}

		static void LoginScript(Gui gui)
		{
			Login(gui, "wrong", null);
			Assert.Equal("Could not connect: Failed to authenticate with the iQNetScan 6 service, please check the password", gui.Answer(DialogResult.OK));
			Login(gui, "secret", null);
			frmMain main = MainWindow(gui);
			Assert.IsType<ucWelcome>(gui.Call(() => Page(main)));
			Assert.Equal(Activation.LicenseType.Demo, gui.Call(() => MainApp.LicenseType));
		}

		[Fact]
		public void ChangingThePasswordAtLoginRefusesTheOldOneNextTime()
		{
			Run("ChangePasswordScript", "secret", "secret2");
			Assert.Equal(GuiService.Hash("secret2"), m_service.Host.GetValue("Password"));
			Run("ChangePasswordScript", "secret", null);
			// back to the one the other tests use
			Run("ChangePasswordScript", "secret2", "secret");
		}

		static void ChangePasswordScript(Gui gui)
		{
			if (gui.Args[1] == null)
			{
				Login(gui, gui.Args[0], null);
				Assert.Equal("Could not connect: Failed to authenticate with the iQNetScan 6 service, please check the password", gui.Answer(DialogResult.OK));
				return;
			}
			Login(gui, gui.Args[0], gui.Args[1]);
			MainWindow(gui);
		}

		/// <summary>The page each navigation key shows on a fresh site (no default credentials yet).</summary>
		static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>
		{
			{ "GettingStarted", typeof(ucWelcome) }, { "GettingStarted:Welcome", typeof(ucWelcome) },
			{ "Sites", typeof(ucSites) }, { "Sites:Site", typeof(ucSites) },
			{ "Configuration", typeof(ucConfiguration) }, { "Configuration:Credentials", typeof(ucCredentials) },
			{ "Configuration:EmailAlerts", typeof(ucEmailAlerts) }, { "Configuration:EventLogs", typeof(ucEventLogs) },
			{ "Configuration:HTML", typeof(ucHTML) }, { "Configuration:AutoDetection", typeof(ucAutoDetection) },
			{ "Configuration:DataStorage", typeof(ucDatabase) }, { "Configuration:Activation", typeof(ucActivation) },
			{ "Inventory", typeof(ucInventory) }, { "Inventory:Licenses", typeof(ucSoftwareLicenses) },
			{ "Inventory:AssignedLicenses", typeof(ucAssignedLicenses) }, { "Inventory:Standards", typeof(ucStandards) },
			{ "Inventory:AppliedStandards", typeof(ucAppliedStandards) }, { "Inventory:SoftwareUsage", typeof(ucSoftwareUsage) },
			{ "Inventory:Computers", typeof(ucComputers) }, { "Inventory:TargetComputerGroups", typeof(ucTargetComputerGroups) },
			{ "Scanning", typeof(ucScanning) }, { "Scanning:Templates", typeof(ucTemplates) },
			{ "Reports", typeof(ucReports) }, { "Reports:Results", typeof(ucResults) },
			{ "Reports:Financial", typeof(ucFinancialReport) }, { "Reports:Software", typeof(ucSoftwareReport) },
			{ "Reports:Standards", typeof(ucStandardsReport) }, { "Reports:HTML", typeof(ucBrowser) },
		};

		/// <summary>
		/// Shows Key through a handler of the main window and checks the page it shows; the keys
		/// that need default credentials or HTML reports tell so and show the page that sets them.
		/// </summary>
		static void Navigate(Gui gui, frmMain main, string Handler, object Sender, EventArgs e, string Key)
		{
			gui.Start(main, Handler, Sender, e);
			Type page = Key == "GettingStarted:Wizard" ? typeof(ucEmailAlerts) : Pages.ContainsKey(Key) ? Pages[Key] : null;
			if (Key == "Scanning:PerformScan" || Key == "PlugIns")
			{
				Assert.Contains("Default credentials must be applied before", gui.Answer(DialogResult.OK));
				page = typeof(ucCredentials);
			}
			else if (Key == "Reports:HTML")
			{
				Assert.Contains("HTML Reports have not yet been enabled", gui.Answer(DialogResult.OK));
				page = typeof(ucHTML);
			}
			gui.Finish();
			Assert.Equal(page, gui.Call(() => Page(main)).GetType());
			// its picture buttons show their pictures
			Assert.Empty(gui.Call(() => Blank(Page(main))));
			if (Key == "GettingStarted:Wizard")
			{
				// the wizard's first step, with its panel instead of the explorer bar; Cancel leaves it
				Assert.True(gui.Call(() => main.IsInWizard && main.WizardPanel.Visible));
				gui.Invoke(gui.Call(() => Page(main)), "btnCancel_Click", null, EventArgs.Empty);
				Assert.IsType<ucWelcome>(gui.Call(() => Page(main)));
			}
		}

		/// <summary>The picture buttons on Parent and inside its controls that show no picture.</summary>
		static List<string> Blank(Control Parent)
		{
			List<string> blank = new List<string>();
			foreach (Control control in Parent.Controls)
			{
				if (control is solvoDor.iQNetScan.PictureButton && ((solvoDor.iQNetScan.PictureButton)control).Image == null)
					blank.Add(control.Name);
				blank.AddRange(Blank(control));
			}
			return blank;
		}

		[Fact]
		public void NavigationShowsEveryPageAndWalksTheHistory()
		{
			Run("NavigationScript");
		}

		static void NavigationScript(Gui gui)
		{
			Login(gui, "secret", null);
			frmMain main = MainWindow(gui);
			UltraToolbarsManager toolbars = (UltraToolbarsManager)gui.Get(main, "ultraToolbarsManager1");
			// Back and Forward walk the pages shown, and the history goes on after Back emptied it
			foreach (string key in new string[] { "Inventory:Computers", "Reports:Results", "Configuration:EventLogs" })
				gui.Invoke(main, "ShowContent", key);
			gui.Invoke(main, "RunTool", "backPage");
			Assert.IsType<ucResults>(gui.Call(() => Page(main)));
			gui.Invoke(main, "RunTool", "backPage");
			Assert.IsType<ucComputers>(gui.Call(() => Page(main)));
			gui.Invoke(main, "RunTool", "fowardPage");
			Assert.IsType<ucResults>(gui.Call(() => Page(main)));
			for (int i = 0; i < 10; i++)
				gui.Invoke(main, "RunTool", "backPage");
			Assert.False(gui.Call(() => toolbars.Tools["Back"].SharedProps.Enabled));
			gui.Invoke(main, "ShowContent", "Inventory:Standards");
			Assert.True(gui.Call(() => toolbars.Tools["Back"].SharedProps.Enabled));
			gui.Invoke(main, "RunTool", "backPage");
			Assert.False(gui.Call(() => Page(main) is ucStandards));

			UltraExplorerBar bar = (UltraExplorerBar)gui.Get(main, "explorerbarNavigation");
			List<string> shown = new List<string>();
			foreach (UltraExplorerBarGroup group in gui.Call(() => new List<UltraExplorerBarGroup>(bar.Groups)))
			{
				Navigate(gui, main, "explorerbarNavigation_GroupClick", bar, new GroupEventArgs(group), (string)group.Tag);
				foreach (Control control in gui.Call(() => new List<Control>(System.Linq.Enumerable.Cast<Control>(group.Container.Controls))))
				{
					if (control.Tag == null)
						continue;
					shown.Add((string)control.Tag);
					if (control is LinkLabel)
						Navigate(gui, main, "NavigationLinkClicked", control, null, (string)control.Tag);
					else
						Navigate(gui, main, "NavigationPictureClicked", control, EventArgs.Empty, (string)control.Tag);
				}
			}
			// every page key has its link and its picture
			foreach (string key in Pages.Keys)
				if (key.Contains(":"))
					Assert.Equal(2, shown.FindAll(k => k == key).Count);

			// the toolbar: Home, and the dialogs of the menus
			gui.Invoke(main, "ShowContent", "Inventory:Computers");
			gui.Invoke(main, "ultraToolbarsManager1_ToolClick", toolbars, new ToolClickEventArgs(toolbars.Toolbars["Navigation"].Tools["Home"]));
			Assert.IsType<ucWelcome>(gui.Call(() => Page(main)));
			foreach (string tool in new string[] { "HelpAbout", "ServiceSettings", "HelpSupport", "SoftwareClassification" })
			{
				gui.Start(main, "ultraToolbarsManager1_ToolClick", toolbars, new ToolClickEventArgs(toolbars.Tools[tool]));
				Form dialog = gui.WaitForm(tool == "HelpSupport" ? "frmSupport" : tool == "SoftwareClassification" ? "frmImportExport" : "frmAbout");
				if (tool == "ServiceSettings")
					Assert.Equal("Service Settings", gui.Call(() => dialog.Text));
				gui.Close(dialog);
			}
			gui.Start(main, "RunTool", "File:PrintPreview");
			Assert.Equal("Printing: This screen cannot be printed", gui.Answer(DialogResult.OK));

			// the navigation pane hides and shows
			Panel navigation = (Panel)gui.Get(main, "panNavigation");
			gui.Invoke(main, "tabShowHideNavigation_Click", null, EventArgs.Empty);
			Assert.False(gui.Call(() => navigation.Visible));
			gui.Invoke(main, "tabShowHideNavigation_Click", null, EventArgs.Empty);
			Assert.True(gui.Call(() => navigation.Visible));

			// the page's text in the status bar: the current site, chosen on the Welcome page
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			gui.Invoke(gui.Call(() => Page(main)), "SetSite");
			Assert.StartsWith("Current site: ", gui.Call(() => ((Control)Gui.Member_(main, "ultraStatusBar1")).Text));
		}

		[Fact]
		public void WindowAndLayoutsAreSavedOnExitAndRestored()
		{
			Run("LayoutScript", "save");
			Run("LayoutScript", "check");
		}

		static void LayoutScript(Gui gui)
		{
			Login(gui, "secret", null);
			frmMain main = MainWindow(gui);
			UltraToolbarsManager toolbars = (UltraToolbarsManager)gui.Get(main, "ultraToolbarsManager1");
			UltraExplorerBar bar = (UltraExplorerBar)gui.Get(main, "explorerbarNavigation");
			if (gui.Args[0] == "save")
			{
				gui.Do(delegate
				{
					main.Bounds = new System.Drawing.Rectangle(40, 30, 900, 700);
					toolbars.Toolbars["Navigation"].Visible = false;
					bar.Groups["PlugIns"].Visible = false;
				});
				gui.Start(main, "RunTool", "File:Exit");
				ServiceHost.WaitFor(() => gui.Forms().Count == 0, "the windows to close");
				return;
			}
			Assert.Equal(new System.Drawing.Rectangle(40, 30, 900, 700), gui.Call(() => main.Bounds));
			Assert.False(gui.Call(() => toolbars.Toolbars["Navigation"].Visible));
			Assert.False(gui.Call(() => bar.Groups["PlugIns"].Visible));
			gui.Do(delegate
			{
				toolbars.Toolbars["Navigation"].Visible = true;
				bar.Groups["PlugIns"].Visible = true;
			});
		}
	}
}
