/*
 * Drives the sites page and the configuration pages through their own handlers and checks what
 * they write to NS_Settings, IQ_Sites and IQ_ServerSites. Most facts run one static script twice,
 * with the first argument choosing the mode. The first run changes the page and applies it, and
 * the fact then checks the database. The second run opens the page again and checks that the
 * stored values are shown, or acts on what the first run made. Open, Click and Setting are the
 * shared steps: open a page by key, handle a box-ending handler, and read one setting of site 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The sites page and the configuration pages (hub, event notifications, auto detection),
	/// driven through their own handlers against the database of a running service.
	/// </summary>
	[Collection("Service")]
	public class GuiSettingsTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiSettingsTests(GuiService Service)
		{
			m_service = Service;
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Logs in and shows the page of Key.</summary>
		static T Open<T>(Gui gui, out frmMain main, string Key) where T : Control
		{
			// main is assigned through a local because an out parameter cannot be captured by the
			// lambda below.
			frmMain window = main = GuiTests.Open(gui, Key);
			// Assert.IsType fails unless the page is exactly T, and it returns the page typed as
			// T.
			return Assert.IsType<T>(gui.Call(() => GuiTests.Page(window)));
		}

		/// <summary>Starts a handler that ends in a message box, answers it and returns its text.</summary>
		static string Click(Gui gui, object Page, string Handler, DialogResult Answer = DialogResult.OK)
		{
			// The handler stops on a box, so Start begins it, Answer closes the box and takes its
			// text, and Finish waits for the handler.
			gui.Start(Page, Handler, null, EventArgs.Empty);
			string text = gui.Answer(Answer);
			gui.Finish();
			return text;
		}

		string Setting(string Key)
		{
			// Reads only site 1; a missing key gives null, which the auto-detection checks expect
			// for AUTO_GROUP.
			return (string)m_service.Database.Value("SELECT ParamValue FROM NS_Settings WHERE SiteID = 1 AND ParamKey = '" + Key + "'");
		}

		[Fact]
		public void ConfigurationLinksOpenTheirPages()
		{
			Run("ConfigurationScript");
		}

		static void ConfigurationScript(Gui gui)
		{
			frmMain main;
			ucConfiguration hub = Open<ucConfiguration>(gui, out main, "Configuration");
			Dictionary<string, Type> pages = new Dictionary<string, Type>
			{
				{ "Configuration:EmailAlerts", typeof(ucEmailAlerts) }, { "Configuration:Credentials", typeof(ucCredentials) },
				{ "Configuration:AutoDetection", typeof(ucAutoDetection) }, { "Inventory:TargetComputerGroups", typeof(ucTargetComputerGroups) },
				{ "Configuration:Activation", typeof(ucActivation) }, { "Configuration:DataStorage", typeof(ucDatabase) },
			};
			int links = 0;
			// The control list is copied inside gui.Call, so the loop below can run outside it
			// while the shown page changes.
			foreach (Control control in gui.Call(() => new List<Control>(System.Linq.Enumerable.Cast<Control>(hub.Controls))))
			{
				// Only controls with a Tag are links; the Tag holds the key of the page they open.
				if (control.Tag == null)
					continue;
				// The hub is shown again each time because the previous click left another page in
				// its place.
				gui.Invoke(main, "ShowContent", "Configuration");
				// LinkLabels go to LinkClicked and other tagged controls to PictureClicked, with
				// the control passed as sender.
				gui.Invoke(hub, control is LinkLabel ? "LinkClicked" : "PictureClicked", control, null);
				Assert.Equal(pages[(string)control.Tag], gui.Call(() => GuiTests.Page(main)).GetType());
				links++;
			}
			// a link, its text and its picture for each page
			Assert.Equal(18, links);
		}

		[Fact]
		public void SitesAreAddedGivenServersAndDeletedAndTheCurrentSiteFollows()
		{
			TestDatabase db = m_service.Database;
			// A second server that the add run moves into the new site.
			db.Execute("INSERT INTO " + db.Name + ".IQ_Servers (ScannerID, ServerAlias, LicensedFor) VALUES ('BRANCH-SCANNER', 'BRANCHPC', 10)");
			Run("SitesScript", "add");
			long branch = Convert.ToInt64(db.Value("SELECT ID FROM IQ_Sites WHERE SiteAlias = 'Branch'"));
			// UPPER makes the count cover both spellings the script tries, so a count of 1 shows
			// that "BRANCH" was refused as a copy of "Branch".
			Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM IQ_Sites WHERE UPPER(SiteAlias) = 'BRANCH'")));
			Assert.Equal("BRANCH-SCANNER", db.Value("SELECT ScannerID FROM IQ_ServerSites WHERE SiteID = " + branch));
			// A new site gets AUTO_ENABLED set to Y.
			Assert.Equal("Y", db.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'AUTO_ENABLED' AND SiteID = " + branch));

			// The second run gets the new site's ID so it can make that site current and then
			// delete it.
			Run("SitesScript", "delete", branch.ToString());
			Assert.Null(db.Value("SELECT ID FROM IQ_Sites WHERE ID = " + branch));
			Assert.Null(db.Value("SELECT ScannerID FROM IQ_ServerSites WHERE SiteID = " + branch));
			// Site 1 keeps its own server link after the branch site is deleted.
			Assert.NotNull(db.Value("SELECT ScannerID FROM IQ_ServerSites WHERE SiteID = 1"));
		}

		static void SitesScript(Gui gui)
		{
			frmMain main;
			ucSites sites = Open<ucSites>(gui, out main, "Sites");
			UltraComboEditor cboNew = (UltraComboEditor)gui.Get(sites, "cboNew");
			UltraComboEditor cboSites = (UltraComboEditor)gui.Get(sites, "cboSites");
			UltraTree treeServers = (UltraTree)gui.Get(sites, "treeServers");
			UltraTree treeSite = (UltraTree)gui.Get(sites, "treeSite");
			// moves the server of the other scanner from one tree to the other
			Action<UltraTree, string> move = (from, handler) =>
			{
				gui.Do(delegate
				{
					// Selects only the node tagged with the branch scanner and clears every other
					// selection in that tree.
					foreach (UltraTreeNode node in from.Nodes)
						node.Selected = (string)node.Tag == "BRANCH-SCANNER";
				});
				// Moves the selection to the other tree, then applies it; every move is saved at
				// once.
				gui.Invoke(sites, handler, null, EventArgs.Empty);
				Assert.Equal("Site information saved: Site information saved successfully. The iQNetScan Service may need to be restarted on the remote servers to complete the applied changes.",
					Click(gui, sites, "btnApply_Click"));
			};
			// Looks the branch server up by node key in the given tree.
			Func<UltraTree, bool> holds = tree => gui.Call(() => tree.Nodes.Exists("BRANCH-SCANNER"));

			if (gui.Args[0] == "add")
			{
				gui.Do(() => cboNew.Text = "Branch");
				Assert.Equal("Site created: Site created successfully", Click(gui, sites, "picAddSite_Click"));
				// A new site becomes the selected site in cboSites.
				Assert.Equal("Branch", gui.Call(() => cboSites.SelectedItem.DisplayText));
				gui.Do(() => cboNew.Text = "BRANCH");
				Assert.Equal("Site exists: A site already exists with this name", Click(gui, sites, "picAddSite_Click"));
				move(treeServers, "picRight_Click");
				Assert.True(holds(treeSite));
				return;
			}

			// the site made current on the Welcome page
			long branch = long.Parse(gui.Args[1]);
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			UltraComboEditor cboSite = (UltraComboEditor)gui.Get(main.WelcomeControl, "cboSite");
			// Setting the Welcome combo's value changes MainApp.SiteID at once, without an apply
			// step.
			gui.Do(() => cboSite.Value = branch);
			Assert.Equal(branch, gui.Call(() => MainApp.SiteID));

			// its server shown again, then taken off it
			gui.Invoke(main, "ShowContent", "Sites");
			// SelectSite loads the branch site's servers into treeSite.
			gui.Invoke(sites, "SelectSite", branch);
			Assert.True(holds(treeSite));
			move(treeSite, "picLeft_Click");
			// Reset and reselecting reload the trees, so the checks below see what Apply saved.
			gui.Invoke(sites, "btnReset_Click", null, EventArgs.Empty);
			gui.Invoke(sites, "SelectSite", branch);
			Assert.False(holds(treeSite));
			Assert.True(holds(treeServers));

			// deleted: the default site becomes the current one
			gui.Do(() => cboNew.Value = branch);
			// Deleting the current site shows three boxes in order: the question, the result, and
			// the news that the current site changed.
			gui.Start(sites, "picDeleteSite_Click", null, EventArgs.Empty);
			Assert.StartsWith("Delete site: Are you sure you wish to delete this site?", gui.Answer(DialogResult.Yes));
			Assert.Equal("Site deleted: Site deleted successfully", gui.Answer(DialogResult.OK));
			Assert.Equal("Site Updated: The current site has changed", gui.Answer(DialogResult.OK));
			gui.Finish();
			// The current site falls back to site 1.
			Assert.Equal(1L, gui.Call(() => MainApp.SiteID));
			// The deleted site is gone from both combos.
			Assert.False(gui.Call(() => cboSites.Items.IndexOfDataValue(branch) >= 0 || cboNew.Items.IndexOfDataValue(branch) >= 0));
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			// The Welcome combo now shows the default site's name.
			Assert.Equal("WORKGROUP", gui.Call(() => cboSite.Text));

			// the last site stays
			gui.Invoke(main, "ShowContent", "Sites");
			gui.Do(() => cboNew.Value = 1L);
			// Site 1 is now the only site left, so its deletion is refused with a single box.
			Assert.Equal("Site cannot be deleted: iQNetScan requires at least one site to operate successfully. Deletion of this site has been prevented.", Click(gui, sites, "picDeleteSite_Click"));
		}

		[Fact]
		public void EventNotificationsAreSavedAndShownAgain()
		{
			Run("EventLogsScript", "set");
			Dictionary<string, string> expected = new Dictionary<string, string>
			{
				{ "EVENT_COMPLETE", "Y" }, { "EVENT_LICENSE", "Y" }, { "EVENT_LICENSE_TYPE", "MACHINE" }, { "EVENT_STANDARD", "N" },
				{ "EVENT_STANDARD_TYPE", "SUMMARY" }, { "EVENT_FAIL", "Y" }, { "EVENT_FAIL_TYPE", "SUMMARY" }, { "EVENT_CHANGE", "N" },
				{ "EVENT_CHANGE_TYPE", "SUMMARY" }, { "EVENT_RISK", "Y" }, { "EVENT_RISK_TYPE", "MACHINE" },
			};
			foreach (KeyValuePair<string, string> setting in expected)
				Assert.Equal(setting.Value, Setting(setting.Key));
			Run("EventLogsScript", "check");
		}

		static void EventLogsScript(Gui gui)
		{
			frmMain main;
			ucEventLogs page = Open<ucEventLogs>(gui, out main, "Configuration:EventLogs");
			Func<string, CheckBox> check = name => (CheckBox)Gui.Member_(page, name);
			Func<string, UltraOptionSet> option = name => (UltraOptionSet)Gui.Member_(page, name);
			if (gui.Args[0] == "set")
			{
				gui.Do(delegate
				{
					// Standards and Change are left unticked, so they are saved as N.
					foreach (string name in new string[] { "chkScanComplete", "chkLicense", "chkFail", "chkRisk" })
						check(name).Checked = true;
					// Only the two ticked events that have a report type change it to MACHINE; the
					// others keep SUMMARY.
					option("optLicensing").Value = "MACHINE";
					option("optRisk").Value = "MACHINE";
				});
				Assert.Equal("Event settings saved: Event settings saved successfully", Click(gui, page, "btnApply_Click"));
				return;
			}
			// each event's box and report type, the type enabled only for a ticked event
			string[][] shown = new string[][]
			{
				new string[] { "chkLicense", "optLicensing", "MACHINE" }, new string[] { "chkStandards", "optStandards", "SUMMARY" },
				new string[] { "chkFail", "optFail", "SUMMARY" }, new string[] { "chkChange", "optChange", "SUMMARY" },
				new string[] { "chkRisk", "optRisk", "MACHINE" },
			};
			Assert.True(gui.Call(() => check("chkScanComplete").Checked));
			foreach (string[] s in shown)
			{
				// Standards and Change are the events left unticked in the set run.
				bool on = s[0] != "chkStandards" && s[0] != "chkChange";
				Assert.Equal(on, gui.Call(() => check(s[0]).Checked));
				// A report type is enabled only when its event is ticked, but an unticked event
				// still shows its saved type.
				Assert.Equal(on, gui.Call(() => option(s[1]).Enabled));
				Assert.Equal(s[2], gui.Call(() => option(s[1]).Value));
			}
			// Showing the saved values on load does not count as an unapplied change.
			Assert.False(gui.Call(() => page.HasUnappliedChanges()));
		}

		[Fact]
		public void AutoDetectionSettingsAreSavedAndShownAgain()
		{
			Run("AutoDetectionScript", "set");
			// AUTO_TEMPLATE is 0 from template index 0; the domain is typed as "corp" but stored
			// as CORP; AUTO_GROUP stays null for a domain search.
			Dictionary<string, string> expected = new Dictionary<string, string>
			{
				{ "AUTO_ENABLED", "Y" }, { "AUTO_SCAN", "Y" }, { "AUTO_MINS", "30" }, { "AUTO_TEMPLATE", "0" },
				{ "AUTO_DOMAIN", "CORP" }, { "AUTO_TYPE", "DOMAIN" }, { "AUTO_GROUP", null },
			};
			foreach (KeyValuePair<string, string> setting in expected)
				Assert.Equal(setting.Value, Setting(setting.Key));
			Run("AutoDetectionScript", "check");
		}

		static void AutoDetectionScript(Gui gui)
		{
			frmMain main;
			ucAutoDetection page = Open<ucAutoDetection>(gui, out main, "Configuration:AutoDetection");
			Func<string, Control> control = name => (Control)Gui.Member_(page, name);
			if (gui.Args[0] == "set")
			{
				gui.Do(delegate
				{
					((UltraOptionSet)control("optDetect")).Value = "Y";
					((UltraOptionSet)control("optScan")).Value = "Y";
					((TrackBar)control("trkMins")).Value = 30;
					((UltraComboEditor)control("cboTemplate")).SelectedIndex = 0;
					((UltraOptionSet)control("optAutoType")).Value = "DOMAIN";
					((UltraOptionSet)control("optDomain")).Value = "SELECTED";
					// Typed in lower case; the check run expects the page to show "corp" again.
					control("cboDomain").Text = "corp";
				});
				Assert.Equal("Auto-detection settings saved: Auto-detection settings saved successfully", Click(gui, page, "btnApply_Click"));
				return;
			}
			Assert.Equal("Y", gui.Call(() => ((UltraOptionSet)control("optDetect")).Value));
			Assert.Equal("Y", gui.Call(() => ((UltraOptionSet)control("optScan")).Value));
			Assert.Equal(30, gui.Call(() => ((TrackBar)control("trkMins")).Value));
			// Template 0 is shown by its name "Default".
			Assert.Equal("Default", gui.Call(() => control("cboTemplate").Text));
			Assert.Equal("DOMAIN", gui.Call(() => ((UltraOptionSet)control("optAutoType")).Value));
			Assert.Equal("SELECTED", gui.Call(() => ((UltraOptionSet)control("optDomain")).Value));
			Assert.Equal("corp", gui.Call(() => control("cboDomain").Text));
			// detection on, a scan, one domain: all but the group enabled
			foreach (string name in new string[] { "trkMins", "optScan", "cboTemplate", "optAutoType", "optDomain", "cboDomain", "cboGroup" })
				Assert.Equal(name != "cboGroup", gui.Call(() => control(name).Enabled));
			Assert.False(gui.Call(() => page.HasUnappliedChanges()));
		}

		[Fact]
		public void AutoDetectionOptionsFollowTheirLogic()
		{
			// a site saved before the discovery type was: the type shown is Domain
			TestDatabase db = m_service.Database;
			// Without AUTO_TYPE the page must choose a type itself; the script expects DOMAIN.
			db.Execute("DELETE FROM " + db.Name + ".NS_Settings WHERE ParamKey = 'AUTO_TYPE'");
			Run("AutoDetectionLogicScript", "no groups");
			// Group 700 can be chosen; group 701, whose name starts with "Auto:", must not appear
			// in the list.
			db.Execute("INSERT INTO " + db.Name + ".NS_Groups (ID, SiteID, Name) VALUES (700, 1, 'Servers'), (701, 1, 'Auto:New')");
			Run("AutoDetectionLogicScript", "groups");
			Assert.Equal("GROUP", Setting("AUTO_TYPE"));
			Assert.Equal("700", Setting("AUTO_GROUP"));
			// Choosing GROUP stores no domain.
			Assert.Null(Setting("AUTO_DOMAIN"));
			// Turning detection off before Apply stores N for both the scan and detection, yet the
			// chosen group is still saved.
			Assert.Equal("N", Setting("AUTO_SCAN"));
			Assert.Equal("N", Setting("AUTO_ENABLED"));
		}

		static void AutoDetectionLogicScript(Gui gui)
		{
			frmMain main;
			ucAutoDetection page = Open<ucAutoDetection>(gui, out main, "Configuration:AutoDetection");
			Func<string, Control> control = name => (Control)Gui.Member_(page, name);
			UltraOptionSet optAutoType = (UltraOptionSet)gui.Get(page, "optAutoType");
			// Detection is turned on first so that the other options are enabled.
			gui.Do(() => ((UltraOptionSet)control("optDetect")).Value = "Y");
			if (gui.Args[0] == "no groups")
			{
				Assert.Equal("DOMAIN", gui.Call(() => optAutoType.Value));
				// a group search without groups falls back to the domains
				gui.Start(optAutoType, "set_Value", "GROUP");
				// Choosing GROUP with no groups shows this box, and the page puts the type back to
				// DOMAIN.
				Assert.Equal("iQNetScan: No groups have been created. Please go to Inventory -> Target Computer Groups before continuing", gui.Answer(DialogResult.OK));
				gui.Finish();
				Assert.Equal("DOMAIN", gui.Call(() => optAutoType.Value));
				Assert.True(gui.Call(() => control("optDomain").Enabled && !control("cboGroup").Enabled));
				// one domain chosen but none named: nothing saved
				gui.Do(delegate
				{
					((UltraOptionSet)control("optDomain")).Value = "SELECTED";
					// A name of only blanks counts as none.
					control("cboDomain").Text = " ";
				});
				Assert.Equal("No domain selected: Please enter a domain name, or select the all domains option", Click(gui, page, "btnApply_Click"));
				// A refused apply leaves the changes pending.
				Assert.True(gui.Call(() => page.HasUnappliedChanges()));
				return;
			}
			// a group search lists the groups but the automatic ones
			UltraComboEditor cboGroup = (UltraComboEditor)gui.Get(page, "cboGroup");
			gui.Do(() => optAutoType.Value = "GROUP");
			Assert.True(gui.Call(() => cboGroup.Enabled && !control("optDomain").Enabled && !control("cboDomain").Enabled));
			// Only 700 is listed, because "Auto:New" is left out.
			Assert.Equal(new object[] { 700L }, gui.Call(() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<Infragistics.Win.ValueListItem>(cboGroup.Items), i => i.DataValue))));
			gui.Do(delegate
			{
				// The group and the scan are set before detection is turned off, so the save shows
				// what the switch keeps and what it clears.
				cboGroup.SelectedIndex = 0;
				((UltraOptionSet)control("optScan")).Value = "Y";
				// detection off: every other option off, and no scan saved
				((UltraOptionSet)control("optDetect")).Value = "N";
			});
			// With detection off, every option is disabled.
			foreach (string name in new string[] { "trkMins", "optScan", "cboTemplate", "optAutoType", "optDomain", "cboDomain", "cboGroup" })
				Assert.False(gui.Call(() => control(name).Enabled));
			// The save goes through with the options disabled; the fact then checks what it
			// stored.
			Assert.Equal("Auto-detection settings saved: Auto-detection settings saved successfully", Click(gui, page, "btnApply_Click"));
		}
	}
}
