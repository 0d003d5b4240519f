using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The credentials, target computer groups and applied standards pages, reached from the main
	/// window and driven through their own handlers against the service's database.
	/// </summary>
	[Collection("Service")]
	public class GuiGroupsTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiGroupsTests(GuiService Service)
		{
			m_service = Service;
		}

		TestDatabase Db { get { return m_service.Database; } }

		void Sql(string Statements)
		{
			Db.Query(Statements);
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Logs in and shows the page of that key.</summary>
		static Control Open(Gui gui, string Key)
		{
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			gui.Invoke(main, "ShowContent", Key);
			return gui.Call(() => GuiTests.Page(main));
		}

		static T Get<T>(Control Page, string Member)
		{
			return (T)Gui.Member_(Page, Member);
		}

		/// <summary>Calls a handler that shows a message box, answers it and returns what it said.</summary>
		static string Click(Gui gui, Control Page, string Handler, DialogResult Answer = DialogResult.OK)
		{
			gui.Start(Page, Handler, null, EventArgs.Empty);
			string said = gui.Answer(Answer);
			gui.Finish();
			return said;
		}

		static UltraGridRow Row(System.Collections.IEnumerable Rows, string Target)
		{
			foreach (UltraGridRow row in Rows)
				if ((string)row.Cells["Target"].Value == Target)
					return row;
			string all = "";
			foreach (UltraGridRow row in Rows)
				all += row.Cells["Target"].Value + ",";
			throw new Exception("No row " + Target + " in " + all);
		}

		static List<UltraGridRow> Children(UltraGridRow Row)
		{
			List<UltraGridRow> children = new List<UltraGridRow>();
			foreach (UltraGridChildBand band in Row.ChildBands)
				foreach (UltraGridRow child in band.Rows)
					children.Add(child);
			return children;
		}

		static string[] Targets(UltraGridRow Row)
		{
			return Children(Row).ConvertAll(r => (string)r.Cells["Target"].Value).ToArray();
		}

		static void Enter(UltraGridRow Row, string Domain, string Username, string Password)
		{
			if (Domain != null)
				Row.Cells["Domain"].Value = Domain;
			Row.Cells["Username"].Value = Username;
			Row.Cells["Password"].Value = Password;
		}

		static string Shown(UltraGridRow Row)
		{
			return Row.Cells["Domain"].Value + "|" + Row.Cells["Username"].Value + "|" + Row.Cells["Password"].Value;
		}

		static string Credential(DataTable Table, string Target)
		{
			foreach (DataRow row in Table.Rows)
				if ((string)row["Target"] == Target)
					return row["TargetTypeID"] + "|" + row["Domain"] + "|" + row["Username"] + "|" + row["Passwd"];
			return null;
		}

		// ---- job 2: credentials ----

		[Fact]
		public void CredentialsPerDomainGroupAndAddressAreSavedEncryptedAndShownAgain()
		{
			Sql("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (9001, 1, 'LABNET\\\\PC1', 3), (9002, 1, 'LABNET\\\\PC2', 3);" +
				"INSERT INTO NS_Groups (ID, SiteID, Name) VALUES (9001, 1, 'Lab_1'), (9002, 1, 'LabA');" +
				"INSERT INTO NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (9001, '127.0.9.1', 6), " +
				"(9002, '127.0.9.5', 6), (9002, '127.0.9.10-127.0.9.12', 7), (9002, '127.0.9.20/255.255.255.252', 8)");
			Run("CredentialsScript");

			DataTable saved = Db.Query("SELECT * FROM IQ_Credentials WHERE SiteID = 1");
			Assert.Equal("1|LABNET|admin|" + Encryption.Encrypt("pw0"), Credential(saved, "DEFAULT"));
			Assert.Equal("2|LABNET|labadmin|" + Encryption.Encrypt("pw1"), Credential(saved, "LABNET"));
			Assert.Equal("3|LABNET|pc2admin|" + Encryption.Encrypt("pw2"), Credential(saved, "LABNET\\PC2"));
			Assert.Equal("6|LAB|ipadmin|" + Encryption.Encrypt("pw3"), Credential(saved, "127.0.9.5"));
			Assert.Equal("6|LAB|rangeadmin|" + Encryption.Encrypt("pw4"), Credential(saved, "127.0.9.11"));
			Assert.Equal("8|LAB|netadmin|" + Encryption.Encrypt("pw5"), Credential(saved, "127.0.9.20/255.255.255.252"));
			Assert.NotEqual("pw0", Encryption.Encrypt("pw0"));
			// the removed login is gone
			Assert.Null(Credential(saved, "LABNET\\PC1"));
		}

		static void CredentialsScript(Gui gui)
		{
			Control page = Open(gui, "Configuration:Credentials");
			Assert.IsType<ucCredentials>(page);
			UltraGrid grid = Get<UltraGrid>(page, "gridCredentials");

			// by domain: the default login, one for the domain and one for each of two computers
			gui.Do(delegate
			{
				Get<Control>(page, "txtDomain").Text = "LABNET";
				Get<Control>(page, "txtUsername").Text = "admin";
				Get<Control>(page, "txtPassword").Text = "pw0";
				UltraGridRow domain = Row(grid.Rows, "LABNET");
				Assert.Equal(new string[] { "pc1", "pc2" }, Targets(domain));
				Enter(domain, null, "labadmin", "pw1");
				Enter(Row(Children(domain), "pc1"), "LABNET", "pc1admin", "pwx");
				Enter(Row(Children(domain), "pc2"), "labnet", "pc2admin", "pw2");
			});
			Assert.Equal("Credentials saved: Credentials saved successfully", Click(gui, page, "btnApply_Click"));
			// a login cleared is removed
			gui.Do(() => Row(Children(Row(grid.Rows, "LABNET")), "pc1").Cells["Username"].Value = "");
			Assert.Equal("Credentials saved: Credentials saved successfully", Click(gui, page, "btnApply_Click"));

			// by group: the members of the group chosen, ranges and subnets one row per address
			UltraComboEditor groups = Get<UltraComboEditor>(page, "cboGroup");
			gui.Do(() => Get<UltraOptionSet>(page, "optCredentials").Value = "GROUP");
			Assert.Equal(new string[] { "Lab_1", "LabA" }, gui.Call(() => Array.ConvertAll(groups.Items.All, i => i.DisplayText)));
			gui.Do(() => groups.SelectedIndex = 1);
			gui.Do(delegate
			{
				UltraGridRow range = Row(grid.Rows, "127.0.9.10-127.0.9.12");
				UltraGridRow subnet = Row(grid.Rows, "127.0.9.20/255.255.255.252");
				Assert.Equal(new string[] { "127.0.9.10", "127.0.9.11", "127.0.9.12" }, Targets(range));
				Assert.Equal(new string[] { "127.0.9.21", "127.0.9.22" }, Targets(subnet));
				Enter(Row(grid.Rows, "127.0.9.5"), "LAB", "ipadmin", "pw3");
				Enter(Row(Children(range), "127.0.9.11"), "LAB", "rangeadmin", "pw4");
				Enter(subnet, "LAB", "netadmin", "pw5");
			});
			Assert.Equal("Credentials saved: Credentials saved successfully", Click(gui, page, "btnApply_Click"));

			// shown again after a refresh, with the same group chosen
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			gui.Do(delegate
			{
				Assert.Equal("LabA", groups.Text);
				Assert.Equal("LAB|ipadmin|pw3", Shown(Row(grid.Rows, "127.0.9.5")));
				Assert.Equal("lab|rangeadmin|pw4", Shown(Row(Children(Row(grid.Rows, "127.0.9.10-127.0.9.12")), "127.0.9.11")));
				Assert.Equal("LAB|netadmin|pw5", Shown(Row(grid.Rows, "127.0.9.20/255.255.255.252")));
				Assert.Equal("admin", Get<Control>(page, "txtUsername").Text);
			});
			gui.Do(() => Get<UltraOptionSet>(page, "optCredentials").Value = "DOMAIN");
			gui.Do(delegate
			{
				UltraGridRow domain = Row(grid.Rows, "LABNET");
				Assert.Equal("LABNET|labadmin|pw1", Shown(domain));
				Assert.Equal("LABNET|pc2admin|pw2", Shown(Row(Children(domain), "pc2")));
				Assert.Equal("||", Shown(Row(Children(domain), "pc1")));
			});
		}

		[Fact]
		public void CredentialsWizardStepSavesWithNextRightOfBack()
		{
			Sql("DELETE FROM IQ_Credentials WHERE Target = 'DEFAULT'");
			Run("CredentialsWizardScript");
			Assert.Equal("wizard", Db.Value("SELECT Username FROM IQ_Credentials WHERE SiteID = 1 AND Target = 'DEFAULT'"));
		}

		/// <summary>The wizard buttons of the credentials page, left to right, and whether Next may be pressed.</summary>
		static string Buttons(Control Page)
		{
			Control apply = Get<Control>(Page, "btnApply"), reset = Get<Control>(Page, "btnReset");
			Control left = apply.Left < reset.Left ? apply : reset, right = left == apply ? reset : apply;
			return (Get<Control>(Page, "btnCancel").Visible ? "Cancel " : "") + left.Text + " " + right.Text + (apply.Enabled ? "" : " (off)");
		}

		static void CredentialsWizardScript(Gui gui)
		{
			Control mail = Open(gui, "GettingStarted:Wizard");
			frmMain main = (frmMain)gui.Call(() => mail.FindForm());
			Func<Control> page = () => GuiTests.Page(main);
			Assert.IsType<ucEmailAlerts>(mail);
			gui.Invoke(mail, "btnApply_Click", null, EventArgs.Empty);
			Control credentials = gui.Call(page);
			Assert.IsType<ucCredentials>(credentials);
			Assert.Equal("Cancel Back Next (off)", gui.Call(() => Buttons(credentials)));

			// Next saves the default login and goes on; Back comes again to the same buttons
			gui.Do(delegate
			{
				Get<Control>(credentials, "txtUsername").Text = "wizard";
				Get<Control>(credentials, "txtPassword").Text = "pw";
			});
			gui.Invoke(credentials, "btnApply_Click", null, EventArgs.Empty);
			Control complete = gui.Call(page);
			Assert.IsType<ucWizardComplete>(complete);
			gui.Invoke(complete, "btnBack_Click", null, EventArgs.Empty);
			Assert.Same(credentials, gui.Call(page));
			Assert.Equal("Cancel Back Next", gui.Call(() => Buttons(credentials)));
			gui.Invoke(credentials, "btnReset_Click", null, EventArgs.Empty);
			Assert.IsType<ucEmailAlerts>(gui.Call(page));
			gui.Invoke(gui.Call(page), "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Cancel Back Next", gui.Call(() => Buttons(credentials)));

			// Cancel leaves the wizard without asking; the page then has Apply and Reset again
			gui.Invoke(credentials, "btnCancel_Click", null, EventArgs.Empty);
			Assert.IsType<ucWelcome>(gui.Call(page));
			gui.Invoke(main, "ShowContent", "Configuration:Credentials");
			Assert.Equal("Apply Reset (off)", gui.Call(() => Buttons(credentials)));
		}
	}
}
