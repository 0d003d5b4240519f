/*
 * Drives the main window's getting-started, wizard, data-storage, email-alert, HTML-report and hub
 * pages inside a GUI process started by Gui.Run, then checks what those pages wrote to the
 * service's database, host settings or mail sink. Each test prepares data from the test process,
 * names a static script method and passes it string arguments, which the script reads back from
 * gui.Args. The helpers reach private controls and handlers by name through Gui.Member_ and touch
 * controls only on the GUI thread, through gui.Do and gui.Call. The branch site with ID 900 is
 * shared: Branch inserts it once and later tests in the fixture see it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The getting-started, wizard, data storage, email alert, HTML report and hub pages, reached
	/// from the main window and driven through their own handlers, with the service running.
	/// </summary>
	[Collection("Service")]
	public class GuiConfigurationPagesTests : IClassFixture<GuiService>
	{
		/// <summary>
		/// The shared service fixture. Host gives the folder and port that the GUI connects to, and
		/// Database gives the schema that the service uses.
		/// </summary>
		readonly GuiService m_service;

		public GuiConfigurationPagesTests(GuiService Service)
		{
			m_service = Service;
		}

		/// <summary>
		/// Every argument must be a string, so numbers are converted before they are passed and
		/// parsed back inside the script.
		/// </summary>
		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>
		/// Takes the lowest ID in IQ_Sites, which the scripts compare with the site the GUI starts
		/// on, so it must stay below the branch's 900.
		/// </summary>
		long Site { get { return Convert.ToInt64(m_service.Database.Value("SELECT MIN(ID) FROM IQ_Sites")); } }

		/// <summary>A second site, with a mail server of its own.</summary>
		long Branch()
		{
			TestDatabase db = m_service.Database;
			// Inserts only when ID 900 is absent, so any number of tests can call this and the
			// database still holds one branch row with one mail server and one report folder. The
			// batch selects the fixture's schema with USE before its inserts.
			if (Convert.ToInt32(db.Value("SELECT COUNT(*) FROM IQ_Sites WHERE ID = 900")) == 0)
				db.Execute("USE " + db.Name + "; INSERT INTO IQ_Sites (ID, SiteAlias) VALUES (900, 'Branch'); " +
					"INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (900, 'EMAIL_SERVER', 'branch.mail'), (900, 'HTML_REPORT_DIR', '/srv/branch')");
			return 900;
		}

		/// <summary>
		/// WelcomeScript and WizardScript pass a null Page and then expect the welcome page to be
		/// showing.
		/// </summary>
		static frmMain Open(Gui gui, string Page)
		{
			return GuiTests.Open(gui, Page);
		}

		static Control Page(Gui gui, frmMain main)
		{
			return gui.Call(() => GuiTests.Page(main));
		}

		/// <summary>
		/// The cast runs in the test, so a wrong T fails there with InvalidCastException.
		/// </summary>
		static T Control<T>(Gui gui, object Page, string Name)
		{
			return (T)gui.Get(Page, Name);
		}

		/// <summary>Clicks a handler (btnX_Click) that opens a message box and answers it.</summary>
		static string Click(Gui gui, object Page, string Handler)
		{
			// Start runs the handler without waiting for it, because the message box it opens
			// would block the call. Answer closes that box with OK and returns its caption and
			// text as 'Caption: Text', and Finish waits for the handler to return.
			gui.Start(Page, Handler, Page, EventArgs.Empty);
			string box = gui.Answer(DialogResult.OK);
			gui.Finish();
			return box;
		}

		static void Set(Gui gui, object Page, string Name, object Value)
		{
			// Picks the property by the control's runtime type: Checked for check boxes and radio
			// buttons, Value for spinners, SelectedIndex for a combo box given an int, and Text
			// for anything else, so a combo box given a string has its text set. A spinner accepts
			// anything Convert.ToDecimal takes, such as the port string in the email script.
			gui.Do(delegate
			{
				object control = Gui.Member_(Page, Name);
				if (control is CheckBox) ((CheckBox)control).Checked = (bool)Value;
				else if (control is RadioButton) ((RadioButton)control).Checked = (bool)Value;
				else if (control is NumericUpDown) ((NumericUpDown)control).Value = Convert.ToDecimal(Value);
				else if (control is ComboBox && Value is int) ((ComboBox)control).SelectedIndex = (int)Value;
				else ((Control)control).Text = (string)Value;
			});
		}

		static string Text(Gui gui, object Page, string Name)
		{
			// For a NumericUpDown this is the shown text, so a port of 22 reads back as '22'.
			return gui.Call(() => ((Control)Gui.Member_(Page, Name)).Text);
		}

		static Dictionary<string, string> Settings(TestDatabase db, long Site, string Prefix)
		{
			Dictionary<string, string> settings = new Dictionary<string, string>();
			foreach (DataRow row in db.Query("SELECT ParamKey, ParamValue FROM NS_Settings WHERE SiteID = " + Site + " AND ParamKey LIKE '" + Prefix + "%' ORDER BY ParamValue").Rows)
				settings[row[0].ToString()] = settings.ContainsKey(row[0].ToString()) ? settings[row[0].ToString()] + "," + row[1] : row[1].ToString();
			return settings;
		}

		// ---------------------------------------------------------------- Welcome

		[Fact]
		public void WelcomeLinksOpenTheirPagesAndTheChosenSiteIsShownEverywhere()
		{
			// The branch is inserted before the GUI starts so the site combo lists it next to the
			// home site.
			Branch();
			Run("WelcomeScript", Site.ToString());
		}

		static void WelcomeScript(Gui gui)
		{
			long site = long.Parse(gui.Args[0]);
			frmMain main = Open(gui, null);
			// The page must be a ucWelcome, because the link and combo names used below belong to
			// it.
			ucWelcome welcome = Assert.IsType<ucWelcome>(Page(gui, main));
			foreach (string link in new string[] { "lnkSites", "lnkCredentialsText", "lnkResults", "lnkComputers" })
			{
				// Each link goes through the page's shared LinkClicked handler, with the link as
				// sender and no event args. The page shown afterwards must have the type mapped to
				// that link.
				gui.Invoke(welcome, "LinkClicked", gui.Get(welcome, link), null);
				Assert.Equal(new Dictionary<string, Type> { { "lnkSites", typeof(ucSites) }, { "lnkCredentialsText", typeof(ucCredentials) },
					{ "lnkResults", typeof(ucResults) }, { "lnkComputers", typeof(ucComputers) } }[link], Page(gui, main).GetType());
			}

			// the branch site chosen: every page shows its settings, and the home site's again after
			UltraComboEditor sites = Control<UltraComboEditor>(gui, welcome, "cboSite");
			// Before any choice is made, the GUI's current site is the home site.
			Assert.Equal(site, gui.Call(() => MainApp.SiteID));
			// The aliases are compared after sorting, so the order of the combo's items does not
			// matter to the test.
			Assert.Equal(new[] { "Branch", "WORKGROUP" }, gui.Call(() => sites.Items.Cast<ValueListItem>().Select(i => i.DisplayText).ToArray()).OrderBy(s => s));
			gui.Invoke(main, "ShowContent", "GettingStarted:Welcome");
			// Setting SelectedItem must switch MainApp.SiteID to 900 by itself, with no extra
			// handler called.
			gui.Do(() => sites.SelectedItem = sites.Items.Cast<ValueListItem>().First(i => i.DisplayText == "Branch"));
			Assert.Equal(900L, gui.Call(() => MainApp.SiteID));
			// Pages opened after the switch must load the branch's own NS_Settings rows.
			gui.Invoke(main, "ShowContent", "Configuration:EmailAlerts");
			Assert.Equal("branch.mail", Text(gui, Page(gui, main), "txtServer"));
			gui.Invoke(main, "ShowContent", "Configuration:HTML");
			Assert.Equal("/srv/branch", Text(gui, Page(gui, main), "txtDir"));
			gui.Invoke(main, "ShowContent", "GettingStarted");
			// The same combo instance switches back, after which the email page must stop showing
			// the branch's server.
			gui.Do(() => sites.SelectedItem = sites.Items.Cast<ValueListItem>().First(i => i.DisplayText == "WORKGROUP"));
			Assert.Equal(site, gui.Call(() => MainApp.SiteID));
			gui.Invoke(main, "ShowContent", "Configuration:EmailAlerts");
			// Only inequality is checked, because the home site's server is whatever the fixture
			// set up.
			Assert.NotEqual("branch.mail", Text(gui, Page(gui, main), "txtServer"));
		}

		// ---------------------------------------------------------------- Wizard

		[Fact]
		public void TheWizardWalksMailCredentialsCompletedAndScanWithNextBackAndCancel()
		{
			Branch();
			Run("WizardScript");
			// The wizard's credentials step must have saved the home site's DEFAULT credential
			// with the user name typed in the first pass.
			Assert.Equal("wizard", m_service.Database.Value("SELECT Username FROM IQ_Credentials WHERE Target = 'DEFAULT' AND SiteID = " + Site));
		}

		static void WizardScript(Gui gui)
		{
			frmMain main = Open(gui, null);
			// Describes the wizard state as step, page type and IsInWizard, for example 'Mail
			// ucEmailAlerts True', so a single string comparison checks all three.
			Func<string> step = () => gui.Call(() => main.CurrentWizardStep + " " + GuiTests.Page(main).GetType().Name + " " + main.IsInWizard);

			// Back from the mail step leaves the wizard
			gui.Invoke(main, "ShowContent", "GettingStarted:Wizard");
			// In the wizard, the email page's Apply button is labelled Next.
			Assert.Equal("Mail ucEmailAlerts True", step());
			Assert.Equal("Next", Text(gui, Page(gui, main), "btnApply"));
			// Inside the wizard the Reset handler acts as Back, and from the first step it leaves
			// the wizard for the welcome page.
			gui.Invoke(Page(gui, main), "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Start ucWelcome False", step());
			gui.Invoke(main, "ShowContent", "Configuration:EmailAlerts");
			// Once the wizard is left, the same page is labelled Apply again.
			Assert.Equal("Apply", Text(gui, Page(gui, main), "btnApply"));

			gui.Invoke(main, "ShowContent", "GettingStarted:Wizard");
			// Apply acts as Next and moves from Mail to Credentials.
			gui.Invoke(Page(gui, main), "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Credentials ucCredentials True", step());
			gui.Invoke(Page(gui, main), "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Mail ucEmailAlerts True", step());
			gui.Invoke(Page(gui, main), "btnApply_Click", null, EventArgs.Empty);
			// This page object is kept and reused after the wizard returns to the step, so the
			// main window must show the same instance each time.
			Control credentials = Page(gui, main);
			Set(gui, credentials, "txtUsername", "wizard");
			Set(gui, credentials, "txtPassword", "pw");
			// Applying the credentials saves them and moves on to the completed page. Back returns
			// to Credentials.
			gui.Invoke(credentials, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Completed ucWizardComplete True", step());
			gui.Invoke(Page(gui, main), "btnBack_Click", null, EventArgs.Empty);
			Assert.Equal("Credentials ucCredentials True", step());
			gui.Invoke(credentials, "btnApply_Click", null, EventArgs.Empty);
			// After Completed, Next goes to the scan page for the home site, which has a scanning
			// server. For the branch, the same Next ends in the message box below.
			gui.Invoke(Page(gui, main), "btnNext_Click", null, EventArgs.Empty);
			Assert.Equal("Scan ucPerformScan True", step());
			gui.Invoke(Page(gui, main), "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Completed ucWizardComplete True", step());
			// Cancel ends the wizard from the Completed step, and the navigation bar must be
			// visible after it.
			gui.Invoke(Page(gui, main), "btnCancel_Click", null, EventArgs.Empty);
			Assert.Equal("Start ucWelcome False", step());
			Assert.True(gui.Call(() => ((Control)Gui.Member_(main, "explorerbarNavigation")).Visible));

			// a site without a scanning server: Next from Completed goes to the Sites page, and Back returns
			UltraComboEditor sites = Control<UltraComboEditor>(gui, main.WelcomeControl, "cboSite");
			Func<string, ValueListItem> site = name => sites.Items.Cast<ValueListItem>().First(i => i.DisplayText == name);
			gui.Do(() => sites.SelectedItem = site("Branch"));
			gui.Invoke(main, "ShowContent", "GettingStarted:Wizard");
			gui.Invoke(Page(gui, main), "btnApply_Click", null, EventArgs.Empty);
			// Only the user name changes. The password field keeps the 'pw' typed in the first
			// pass.
			Set(gui, credentials, "txtUsername", "branch");
			gui.Invoke(credentials, "btnApply_Click", null, EventArgs.Empty);
			// Start is used instead of Invoke because Next now opens a message box, which must be
			// answered before the handler can return.
			gui.Start(Page(gui, main), "btnNext_Click", null, EventArgs.Empty);
			Assert.Equal("No servers available: You must associate a server with the current site before performing a scan.", gui.Answer(DialogResult.OK));
			gui.Finish();
			// The step stays Completed while the Sites page is shown, and Reset brings the
			// completed page back.
			Assert.Equal("Completed ucSites True", step());
			gui.Invoke(Page(gui, main), "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Completed ucWizardComplete True", step());
			gui.Invoke(Page(gui, main), "btnCancel_Click", null, EventArgs.Empty);
			// The wizard is cancelled and the home site is chosen again before the script ends.
			gui.Do(() => sites.SelectedItem = site("WORKGROUP"));
		}

		// ---------------------------------------------------------------- Data storage

		[Fact]
		public void DataStorageShowsTestsAndSavesTheServiceDatabaseSettings()
		{
			// A second, newly created database exists only for this GUI run, so the page can be
			// tested against a database that is reachable but not set up for the product.
			using (TestDatabase empty = new TestDatabase())
				Run("DatabaseScript", m_service.Database.Name, empty.Name);
			// Apply wrote the host's settings: dbParam4 holds the password encrypted by the same
			// Encryption.Encrypt the test uses, and dbParam2 holds the database name.
			Assert.Equal(Encryption.Encrypt("other-pw"), m_service.Host.GetValue("dbParam4"));
			Assert.Equal("otherdb", m_service.Host.GetValue("dbParam2"));
			// the service's own settings back, by the request the page sends
			using (ServiceHost.Client client = m_service.Host.Connect())
			{
				// Sends the request byte 4, then the type, host, database, user and encrypted
				// password as BinaryWriter strings, putting the fixture's own database back for
				// later tests. The reply byte must be 5.
				client.Writer.Write((byte)4);
				foreach (string value in new[] { "MYSQL", TestDatabase.Host, m_service.Database.Name, TestDatabase.User, Encryption.Encrypt(TestDatabase.Password) })
					client.Writer.Write(value);
				client.Writer.Flush();
				Assert.Equal(5, client.Reader.ReadByte());
			}
		}

		static void DatabaseScript(Gui gui)
		{
			frmMain main = Open(gui, "Configuration:DataStorage");
			ucDatabase page = Assert.IsType<ucDatabase>(Page(gui, main));
			// The page opens on the service's current settings, with the type shown as 'MySQL' and
			// the password decrypted.
			Assert.Equal(new[] { "MySQL", "localhost", gui.Args[0], TestDatabase.User, TestDatabase.Password },
				new[] { Text(gui, page, "cboType"), Text(gui, page, "txtServer"), Text(gui, page, "txtDatabase"), Text(gui, page, "txtUser"), Text(gui, page, "txtPassword") });
			// Values that were just loaded must not count as unapplied changes.
			Assert.False(gui.Call(() => page.HasUnappliedChanges()));

			// The three test clicks go from the working database, to the second database given as
			// gui.Args[1], to a wrong password on that database.
			Assert.Equal("Connection Succeeded: Data storage platform test successful", Click(gui, page, "btnTest_Click"));
			Set(gui, page, "txtDatabase", gui.Args[1]);
			Assert.Equal("Platform not configured: Selected data storage platform is not configured for iQNetScan 6", Click(gui, page, "btnTest_Click"));
			Set(gui, page, "txtPassword", "wrong");
			Assert.StartsWith("Connection Failed: Failed to connect to data storage platform: ", Click(gui, page, "btnTest_Click"));
			// An index of -1 leaves no platform chosen, and Apply must refuse that.
			Set(gui, page, "cboType", -1);
			Assert.Equal("No platform: Please select a data storage platform", Click(gui, page, "btnApply_Click"));

			// The first platform is chosen again with a new database and password.
			// HasUnappliedChanges must report them until Apply saves them.
			Set(gui, page, "cboType", 0);
			Set(gui, page, "txtDatabase", "otherdb");
			Set(gui, page, "txtPassword", "other-pw");
			Assert.True(gui.Call(() => page.HasUnappliedChanges()));
			Assert.StartsWith("Data storage settings saved: Data storage settings saved successfully.", Click(gui, page, "btnApply_Click"));
			Assert.False(gui.Call(() => page.HasUnappliedChanges()));
		}

		// ---------------------------------------------------------------- Email alerts

		[Fact]
		public void EmailAlertsAreSavedShownAgainAndUsedByTheServiceNextMail()
		{
			using (SmtpSink smtp = new SmtpSink())
			{
				Run("EmailScript", smtp.Port.ToString());
				Dictionary<string, string> saved = Settings(m_service.Database, Site, "EMAIL_");
				Assert.Equal("Y", saved["EMAIL_ALERTS"]);
				Assert.Equal("127.0.0.1", saved["EMAIL_SERVER"]);
				Assert.Equal(smtp.Port.ToString(), saved["EMAIL_PORT"]);
				Assert.Equal(Encryption.Encrypt("mail-pw"), saved["EMAIL_PASSWORD"]);
				// The loop adds b, a, a padded b and an empty text, then c is added and removed.
				// Only a and b remain, and Settings returns them joined in sorted order.
				Assert.Equal("a@example.com,b@example.com", saved["EMAIL_RECIPIENT"]);
				// The complete and standard alerts were ticked in the script, and the licence
				// alert was left unticked.
				Assert.Equal(new[] { "Y", "N", "Y" }, new[] { saved["EMAIL_COMPLETE"], saved["EMAIL_LICENSE"], saved["EMAIL_STANDARD"] });
				// Messages is filled from the sink's side, so it is read under its lock. Exactly
				// one mail must have arrived, and it must be the support request.
				lock (smtp.Messages)
					Assert.Contains("Subject: iQNetScan Support Request", Assert.Single(smtp.Messages));
			}
		}

		static void EmailScript(Gui gui)
		{
			frmMain main = Open(gui, "Configuration:EmailAlerts");
			ucEmailAlerts page = Assert.IsType<ucEmailAlerts>(Page(gui, main));
			Set(gui, page, "chkEnabled", true);
			Set(gui, page, "txtServer", "127.0.0.1");
			// The port arrives as a string, and Set converts it to a decimal for the spinner.
			Set(gui, page, "numPort", gui.Args[0]);
			Set(gui, page, "txtPassword", "mail-pw");
			// After this loop the list must hold exactly two entries, which means Add has to trim
			// text and skip duplicates and blanks.
			foreach (string recipient in new[] { "b@example.com", "a@example.com", " b@example.com ", "" })
			{
				Set(gui, page, "txtRecipient", recipient);
				gui.Invoke(page, "btnAdd_Click", null, EventArgs.Empty);
			}
			Set(gui, page, "txtRecipient", "c@example.com");
			gui.Invoke(page, "btnAdd_Click", null, EventArgs.Empty);
			gui.Do(() => ((ListBox)Gui.Member_(page, "lstRecipients")).SelectedIndex = 2);
			gui.Invoke(page, "btnRemove_Click", null, EventArgs.Empty);
			Set(gui, page, "chkComplete", true);
			Set(gui, page, "chkStandard", true);
			Assert.Equal("Email settings saved: Email settings saved successfully", Click(gui, page, "btnApply_Click"));

			// shown again after a reset
			Set(gui, page, "txtServer", "changed");
			// Reset reloads the saved settings, which drops the unsaved 'changed' server text.
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("127.0.0.1", Text(gui, page, "txtServer"));
			Assert.Equal(new[] { "b@example.com", "a@example.com" }.OrderBy(s => s), gui.Call(() => ((ListBox)Gui.Member_(page, "lstRecipients")).Items.Cast<string>().ToArray()).OrderBy(s => s));
			Assert.True(gui.Call(() => ((CheckBox)Gui.Member_(page, "chkComplete")).Checked && !((CheckBox)Gui.Member_(page, "chkLicense")).Checked));
			// The password reads back as it was typed, although the database holds it encrypted.
			Assert.Equal("mail-pw", Text(gui, page, "txtPassword"));

			// the service's next mail goes through the server saved
			Assert.True(gui.Call(() => ServiceCommunications.SendSupportEmail("user@example.com", "Help", false)));
		}

		// ---------------------------------------------------------------- HTML reports

		[Fact]
		public void HtmlReportSettingsAreSavedShownAgainAndTheReportsPageShowsTheNextScansReport()
		{
			Branch();
			// This folder under the host's folder ends up as both the local and the public report
			// folder.
			string reports = Path.Combine(m_service.Host.Folder, "html");
			Run("HtmlScript", reports);
			Dictionary<string, string> saved = Settings(m_service.Database, Site, "HTML_");
			// These are the values from the script's last Apply, the on-PC folder, and they
			// replace the SFTP settings saved before it.
			Assert.Equal(new[] { "Y", "PC", reports, reports, "NS" },
				new[] { saved["HTML_REPORT_ENABLED"], saved["HTML_REPORT_TARGET"], saved["HTML_REPORT_DIR"], saved["HTML_REPORT_PUBLIC"], saved["HTML_REPORT_VIEW"] });

			// the service's next scan publishes its report there, which the Reports:HTML page shows
			TestDatabase db = m_service.Database;
			// The listener opens before the scan is saved, so a packet the service sends about the
			// scan cannot be missed.
			using (UdpClient udp = ServiceTests.Listen(m_service.Host))
			{
				long scan = ScanTests.SaveScan(db, (string)db.Value("SELECT ScannerID FROM IQ_Servers"), 1, 0, "WORKGROUP\\" + Environment.MachineName.ToUpper(), 5);
				byte[] packet;
				// Receives packets until one has a first byte of 24 and the new scan's ID as the
				// Int64 at offset 1. Other packets are skipped.
				do packet = ServiceTests.Receive(udp);
				while (packet[0] != 24 || BitConverter.ToInt64(packet, 1) != scan);
			}
			// A second GUI run opens the reports page once the export exists.
			Run("HtmlReportScript");
		}

		static void HtmlScript(Gui gui)
		{
			string reports = gui.Args[0];
			frmMain main = Open(gui, "Configuration:HTML");
			ucHTML page = Assert.IsType<ucHTML>(Page(gui, main));

			// an SFTP target with its server, saved and shown again
			Set(gui, page, "chkEnabled", true);
			Set(gui, page, "rdoSFTP", true);
			Set(gui, page, "txtDir", "reports");
			Set(gui, page, "txtServer", "127.0.0.1");
			Set(gui, page, "numPort", 22);
			Set(gui, page, "txtUser", "up");
			Set(gui, page, "txtPassword", "ftp-pw");
			Assert.Equal("HTML report settings saved: HTML report settings saved successfully", Click(gui, page, "btnApply_Click"));
			gui.Invoke(main, "ShowContent", "GettingStarted");
			// The page is left and shown again, and the same page object is read afterwards, so
			// ShowContent must reuse it and reload its values.
			gui.Invoke(main, "ShowContent", "Configuration:HTML");
			Assert.True(gui.Call(() => ((RadioButton)Gui.Member_(page, "rdoSFTP")).Checked));
			Assert.Equal(new[] { "reports", "127.0.0.1", "22", "up", "ftp-pw" },
				new[] { Text(gui, page, "txtDir"), Text(gui, page, "txtServer"), Text(gui, page, "numPort"), Text(gui, page, "txtUser"), Text(gui, page, "txtPassword") });

			// a folder of another site is refused, in any letter case
			Set(gui, page, "rdoPC", true);
			// The branch's folder is '/srv/branch'. Typed here in different letter case, it must
			// still be refused.
			Set(gui, page, "txtDir", "/SRV/Branch");
			Assert.StartsWith("Folder in use: The folder '/SRV/Branch' is already used", Click(gui, page, "btnApply_Click"));
			// The refused values stay on the page as unapplied changes.
			Assert.True(gui.Call(() => page.HasUnappliedChanges()));

			// a folder on this PC, to which the service exports and which the Reports:HTML page shows
			Set(gui, page, "txtDir", reports);
			// The local and public folders get the same path, matching what the test body checks
			// in NS_Settings.
			Set(gui, page, "txtPublic", reports);
			Assert.Equal("HTML report settings saved: HTML report settings saved successfully", Click(gui, page, "btnApply_Click"));
		}

		static void HtmlReportScript(Gui gui)
		{
			frmMain main = Open(gui, "Reports:HTML");
			Control browser = (Control)gui.Get(Assert.IsType<ucBrowser>(Page(gui, main)), "axWebBrowser1");
			// The browser's second child control must show the address of index.html, and its
			// first child must hold the page's HTML.
			Assert.EndsWith("index.html", gui.Call(() => browser.Controls[1].Text));
			Assert.Contains("<html", gui.Call(() => browser.Controls[0].Text).ToLower());
		}

		// ---------------------------------------------------------------- Hubs

		[Fact]
		public void ScanningAndReportsHubLinksOpenTheirPages()
		{
			TestDatabase db = m_service.Database;
			// Removes the home site's HTML report settings so the HTML link finds reports unset.
			// Every DEFAULT credential is replaced with one for the home site.
			db.Execute("USE " + db.Name + "; DELETE FROM NS_Settings WHERE ParamKey LIKE 'HTML_REPORT_%' AND SiteID = " + Site + "; DELETE FROM IQ_Credentials WHERE Target = 'DEFAULT'; " +
				"INSERT INTO IQ_Credentials (Target, TargetTypeID, SiteID, Domain, Username, Passwd) VALUES ('DEFAULT', 1, " + Site + ", '', 'hub', '')");
			Run("HubsScript");
		}

		static void HubsScript(Gui gui)
		{
			frmMain main = Open(gui, null);
			Dictionary<string, Type> pages = new Dictionary<string, Type> {
				{ "Scanning:Templates", typeof(ucTemplates) }, { "Scanning:PerformScan", typeof(ucPerformScan) }, { "Reports:Results", typeof(ucResults) },
				{ "Reports:Financial", typeof(ucFinancialReport) }, { "Reports:Software", typeof(ucSoftwareReport) },
				{ "Reports:Standards", typeof(ucStandardsReport) }, { "Reports:HTML", typeof(ucHTML) } };
			int links = 0;
			foreach (string hub in new[] { "Scanning", "Reports" })
			{
				gui.Invoke(main, "ShowContent", hub);
				Control page = Page(gui, main);
				Assert.Equal(hub == "Scanning" ? typeof(ucScanning) : typeof(ucReports), page.GetType());
				// Every LinkLabel placed directly on the hub is followed, and its Tag holds the
				// ShowContent key of the page it opens.
				foreach (LinkLabel link in gui.Call(() => page.Controls.OfType<LinkLabel>().ToArray()))
				{
					string key = gui.Call(() => link.Tag.ToString());
					// The hub is shown again before each click, because the previous click
					// replaced it with another page.
					gui.Invoke(main, "ShowContent", hub);
					if (key == "Reports:HTML")
					{
						// This link opens a message box, so Start and Answer are used. After OK,
						// the HTML settings page must be showing.
						gui.Start(page, "LinkClicked", link, null);
						// the page finds no reports and sends the user to their settings
						Assert.StartsWith("HTML Reports: HTML Reports have not yet been enabled.", gui.Answer(DialogResult.OK));
						gui.Finish();
					}
					else
						gui.Invoke(page, "LinkClicked", link, null);
					Assert.Equal(pages[key], Page(gui, main).GetType());
					links++;
				}
			}
			// Sixteen links across both hubs map onto seven keys, so several links open the same
			// page.
			Assert.Equal(16, links);
		}
	}
}
