/*
 * Drives the credentials, target computer groups and applied standards pages end to end. Each fact
 * seeds rows through the fixture's database, then names a static script method of this class for
 * Gui.Run, together with the host's folder and port. Afterwards it reads back what the page wrote
 * to the tables. Scripts reach controls and handlers by member name through Get and Gui.Member_,
 * wrap control access in gui.Do or gui.Call, and answer message boxes through Click. Facts of the
 * class share the fixture's database, so seeded IDs in the 9000s keep each fact's rows apart, and
 * facts that need a known set of groups clear them first with NoGroups.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
		/// <summary>
		/// Shared by every fact of the class through the class fixture; only its Database and Host
		/// are used here.
		/// </summary>
		readonly GuiService m_service;

		public GuiGroupsTests(GuiService Service)
		{
			m_service = Service;
		}

		TestDatabase Db { get { return m_service.Database; } }

		void Sql(string Statements)
		{
			// Several statements separated by semicolons go through in one call, as the seeding
			// below does, and the returned table is ignored.
			Db.Query(Statements);
		}

		/// <summary>Drops the groups other tests made, so the test's own group is the first one.</summary>
		void NoGroups()
		{
			// Group standards and members are deleted before the groups they belong to.
			Sql("DELETE FROM NS_GroupStandards; DELETE FROM NS_GroupMembers; DELETE FROM NS_Groups");
		}

		void Run(string Script, params string[] Args)
		{
			// The script is named by string and pairs with a static method taking a Gui, such as
			// CredentialsScript; Args go along as extra strings.
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>Logs in and shows the page of that key.</summary>
		static Control Open(Gui gui, string Key)
		{
			frmMain main = GuiTests.Open(gui, Key);
			// The page is read from the main form inside gui.Call, as every control read in these
			// scripts is.
			return gui.Call(() => GuiTests.Page(main));
		}

		static T Get<T>(Control Page, string Member)
		{
			// A wrong T fails the cast at once, so each call states the control type the page
			// member has.
			return (T)Gui.Member_(Page, Member);
		}

		/// <summary>Calls a handler that shows a message box, answers it and returns what it said.</summary>
		static string Click(Gui gui, Control Page, string Handler, DialogResult Answer = DialogResult.OK)
		{
			// Start, Answer and Finish go in that order wherever a handler shows a message box;
			// Invoke is used only where none is shown. The text returned reads as caption and
			// message joined by a colon, as the asserts below expect.
			gui.Start(Page, Handler, null, EventArgs.Empty);
			string said = gui.Answer(Answer);
			gui.Finish();
			return said;
		}

		static UltraGridRow Row(System.Collections.IEnumerable Rows, string Target)
		{
			// The first match wins and targets are compared exactly, so case matters: a domain's
			// computers are listed as pc1 and pc2.
			foreach (UltraGridRow row in Rows)
				if ((string)row.Cells["Target"].Value == Target)
					return row;
			// On no match, a second pass collects every target so the failure shows what the grid
			// held, for example "No row pc3 in pc1,pc2,".
			string all = "";
			foreach (UltraGridRow row in Rows)
				all += row.Cells["Target"].Value + ",";
			throw new Exception("No row " + Target + " in " + all);
		}

		static List<UltraGridRow> Children(UltraGridRow Row)
		{
			List<UltraGridRow> children = new List<UltraGridRow>();
			// Rows of every child band are joined in band order; a row with no child bands gives
			// an empty list.
			foreach (UltraGridChildBand band in Row.ChildBands)
				foreach (UltraGridRow child in band.Rows)
					children.Add(child);
			return children;
		}

		static string[] Targets(UltraGridRow Row)
		{
			// Order is kept, since the Assert.Equal calls comparing these arrays compare order
			// too.
			return Children(Row).ConvertAll(r => (string)r.Cells["Target"].Value).ToArray();
		}

		/// <summary>Types into the row's cells shown under those headers, as the user does.</summary>
		static void Enter(UltraGridRow Row, string Domain, string Username, string Password)
		{
			UltraGrid grid = (UltraGrid)Gui.Member_(Row, "Grid");
			// Each value that is not null is typed into the column whose header matches its name;
			// a null leaves that cell as it was, as the domain row's Domain cell is left.
			foreach (string[] typed in new string[][] { new string[] { "Domain", Domain }, new string[] { "Username", Username }, new string[] { "Password", Password } })
				if (typed[1] != null)
				{
					// The active row is set before each value because the current cell's row index
					// is taken from CurrentCellAddress.Y.
					grid.ActiveRow = Row;
					foreach (DataGridViewColumn column in grid.Columns)
						if (column.HeaderText == typed[0])
							grid.CurrentCell = grid[column.Index, grid.CurrentCellAddress.Y];
					// The text goes through the editing control and EndEdit rather than into the
					// cell value, as a keyboard edit does.
					grid.BeginEdit(true);
					grid.EditingControl.Text = typed[1];
					grid.EndEdit();
				}
		}

		static string Shown(UltraGridRow Row)
		{
			// Null cells join as empty, so a row with no login reads "||", as checked for pc1
			// after its login is cleared.
			return Row.Cells["Domain"].Value + "|" + Row.Cells["Username"].Value + "|" + Row.Cells["Password"].Value;
		}

		static string Credential(DataTable Table, string Target)
		{
			// Only the first row with that target counts; null means the target has no saved
			// credential, which is how the cleared login is checked.
			foreach (DataRow row in Table.Rows)
				if ((string)row["Target"] == Target)
					return row["TargetTypeID"] + "|" + row["Domain"] + "|" + row["Username"] + "|" + row["Passwd"];
			return null;
		}

		// ---- job 2: credentials ----

		[Fact]
		public void CredentialsPerDomainGroupAndAddressAreSavedEncryptedAndShownAgain()
		{
			// The doubled backslashes reach SQL as an escaped backslash, so each machine is stored
			// as LABNET\PC1 with one backslash. Group 9002 holds a single address, a range and a
			// subnet member.
			Sql("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (9001, 1, 'LABNET\\\\PC1', 3), (9002, 1, 'LABNET\\\\PC2', 3);" +
				"INSERT INTO NS_Groups (ID, SiteID, Name) VALUES (9001, 1, 'Lab_1'), (9002, 1, 'LabA');" +
				"INSERT INTO NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (9001, '127.0.9.1', 6), " +
				"(9002, '127.0.9.5', 6), (9002, '127.0.9.10-127.0.9.12', 7), (9002, '127.0.9.20/255.255.255.252', 8)");
			Run("CredentialsScript");

			// All credentials of the site are read once and then searched in memory by Credential.
			DataTable saved = Db.Query("SELECT * FROM IQ_Credentials WHERE SiteID = 1");
			// Each expected string is type ID, domain, username and encrypted password; the
			// default login is stored under the target DEFAULT with the domain typed into
			// txtDomain.
			Assert.Equal("1|LABNET|admin|" + Encryption.Encrypt("pw0"), Credential(saved, "DEFAULT"));
			Assert.Equal("2|LABNET|labadmin|" + Encryption.Encrypt("pw1"), Credential(saved, "LABNET"));
			// pc2 was typed with the domain labnet, yet it is saved as LABNET under its full
			// target name.
			Assert.Equal("3|LABNET|pc2admin|" + Encryption.Encrypt("pw2"), Credential(saved, "LABNET\\PC2"));
			// The single address and the range's child address are both saved with type 6, while
			// the subnet, entered on its own row, is saved whole with type 8.
			Assert.Equal("6|LAB|ipadmin|" + Encryption.Encrypt("pw3"), Credential(saved, "127.0.9.5"));
			Assert.Equal("6|LAB|rangeadmin|" + Encryption.Encrypt("pw4"), Credential(saved, "127.0.9.11"));
			Assert.Equal("8|LAB|netadmin|" + Encryption.Encrypt("pw5"), Credential(saved, "127.0.9.20/255.255.255.252"));
			// Guards the checks above: if Encrypt returned its input, they would also pass for
			// plain-text passwords.
			Assert.NotEqual("pw0", Encryption.Encrypt("pw0"));
			// the removed login is gone
			Assert.Null(Credential(saved, "LABNET\\PC1"));
		}

		static void CredentialsScript(Gui gui)
		{
			Control page = Open(gui, "Configuration:Credentials");
			Assert.IsType<ucCredentials>(page);
			UltraGrid grid = Get<UltraGrid>(page, "gridCredentials");

			// nothing is saved without a default username
			gui.Do(() => Get<Control>(page, "txtUsername").Text = "");
			// An empty default username is refused before anything is written.
			Assert.Equal("No default username: Please enter a default username", Click(gui, page, "btnApply_Click"));

			// by domain: the default login, one for the domain and one for each of two computers
			gui.Do(delegate
			{
				Get<Control>(page, "txtDomain").Text = "LABNET";
				Get<Control>(page, "txtUsername").Text = "admin";
				Get<Control>(page, "txtPassword").Text = "pw0";
				// The domain row's children are its machines, listed in lower case without the
				// domain.
				UltraGridRow domain = Row(grid.Rows, "LABNET");
				Assert.Equal(new string[] { "pc1", "pc2" }, Targets(domain));
				// The domain cell is left as shown, and it reads LABNET after the refresh below.
				Enter(domain, null, "labadmin", "pw1");
				// pc1 gets a login only so that clearing it below goes through removal.
				Enter(Row(Children(domain), "pc1"), "LABNET", "pc1admin", "pwx");
				Enter(Row(Children(domain), "pc2"), "labnet", "pc2admin", "pw2");
			});
			Assert.Equal("Credentials saved: Credentials saved successfully", Click(gui, page, "btnApply_Click"));
			// a login cleared is removed
			gui.Do(() => Row(Children(Row(grid.Rows, "LABNET")), "pc1").Cells["Username"].Value = "");
			Assert.Equal("Credentials saved: Credentials saved successfully", Click(gui, page, "btnApply_Click"));

			// by group: the members of the group chosen, ranges and subnets one row per address
			UltraComboEditor groups = Get<UltraComboEditor>(page, "cboGroup");
			// Switching the option set to GROUP fills cboGroup and shows the chosen group's
			// members in the grid.
			gui.Do(() => Get<UltraOptionSet>(page, "optCredentials").Value = "GROUP");
			// The names are read once and indexed below; the page lists Lab_1 ahead of LabA.
			string[] names = gui.Call(() => Array.ConvertAll(groups.Items.All, i => i.DisplayText));
			Assert.True(Array.IndexOf(names, "Lab_1") < Array.IndexOf(names, "LabA"));
			gui.Do(() => groups.SelectedIndex = Array.IndexOf(names, "LabA"));
			gui.Do(delegate
			{
				// Range and subnet rows are found by their whole target before their children are
				// checked.
				UltraGridRow range = Row(grid.Rows, "127.0.9.10-127.0.9.12");
				UltraGridRow subnet = Row(grid.Rows, "127.0.9.20/255.255.255.252");
				Assert.Equal(new string[] { "127.0.9.10", "127.0.9.11", "127.0.9.12" }, Targets(range));
				Assert.Equal(new string[] { "127.0.9.21", "127.0.9.22" }, Targets(subnet));
				Enter(Row(grid.Rows, "127.0.9.5"), "LAB", "ipadmin", "pw3");
				Enter(Row(Children(range), "127.0.9.11"), "LAB", "rangeadmin", "pw4");
				// The subnet login is typed on the parent row, while the range's login goes on one
				// child address.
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
				// The default username is reloaded together with the grid.
				Assert.Equal("admin", Get<Control>(page, "txtUsername").Text);
			});
			// Back in domain mode, pc1 shows empty cells, so the cleared login was removed rather
			// than kept blank.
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
			// With no DEFAULT row, the username the fact reads back can only come from the wizard
			// step.
			Sql("DELETE FROM IQ_Credentials WHERE Target = 'DEFAULT'");
			Run("CredentialsWizardScript");
			Assert.Equal("wizard", Db.Value("SELECT Username FROM IQ_Credentials WHERE SiteID = 1 AND Target = 'DEFAULT'"));
		}

		/// <summary>The wizard buttons of the credentials page, left to right, and whether Next may be pressed.</summary>
		static string Buttons(Control Page)
		{
			Control apply = Get<Control>(Page, "btnApply"), reset = Get<Control>(Page, "btnReset");
			// Left and right are picked by position rather than by name. In the wizard, Reset
			// reads Back and Apply reads Next, so "Back Next" shows that Next lies to the right of
			// Back.
			Control left = apply.Left < reset.Left ? apply : reset, right = left == apply ? reset : apply;
			// Cancel is listed only while visible, and " (off)" marks a disabled Apply.
			return (Get<Control>(Page, "btnCancel").Visible ? "Cancel " : "") + left.Text + " " + right.Text + (apply.Enabled ? "" : " (off)");
		}

		static void CredentialsWizardScript(Gui gui)
		{
			// The wizard starts on the alerts page, and its apply moves on to credentials.
			Control mail = Open(gui, "GettingStarted:Wizard");
			frmMain main = (frmMain)gui.Call(() => mail.FindForm());
			// The delegate reads the current page anew on each call, since every button here
			// changes the page shown.
			Func<Control> page = () => GuiTests.Page(main);
			Assert.IsType<ucEmailAlerts>(mail);
			gui.Invoke(mail, "btnApply_Click", null, EventArgs.Empty);
			Control credentials = gui.Call(page);
			Assert.IsType<ucCredentials>(credentials);
			// Next starts disabled, with the default login deleted beforehand and no username
			// typed yet.
			Assert.Equal("Cancel Back Next (off)", gui.Call(() => Buttons(credentials)));

			// Next saves the default login and goes on; Back comes again to the same buttons
			gui.Do(delegate
			{
				Get<Control>(credentials, "txtUsername").Text = "wizard";
				Get<Control>(credentials, "txtPassword").Text = "pw";
			});
			// Next shows no message box in the wizard, so the handler is invoked rather than
			// started.
			gui.Invoke(credentials, "btnApply_Click", null, EventArgs.Empty);
			Control complete = gui.Call(page);
			Assert.IsType<ucWizardComplete>(complete);
			gui.Invoke(complete, "btnBack_Click", null, EventArgs.Empty);
			// The same instance comes back, so the username typed earlier is still there and Next
			// is now enabled.
			Assert.Same(credentials, gui.Call(page));
			Assert.Equal("Cancel Back Next", gui.Call(() => Buttons(credentials)));
			// Back on credentials returns to the alerts page, and that page's Next returns to
			// credentials with the buttons unchanged.
			gui.Invoke(credentials, "btnReset_Click", null, EventArgs.Empty);
			Assert.IsType<ucEmailAlerts>(gui.Call(page));
			gui.Invoke(gui.Call(page), "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Cancel Back Next", gui.Call(() => Buttons(credentials)));

			// Cancel leaves the wizard without asking; the page then has Apply and Reset again
			gui.Invoke(credentials, "btnCancel_Click", null, EventArgs.Empty);
			Assert.IsType<ucWelcome>(gui.Call(page));
			gui.Invoke(main, "ShowContent", "Configuration:Credentials");
			// Outside the wizard, the same control shows Apply and Reset again, with Apply
			// disabled.
			Assert.Equal("Apply Reset (off)", gui.Call(() => Buttons(credentials)));
		}

		// ---- job 5: target computer groups ----

		[Fact]
		public void GroupsAreAddedWithMembersAndStandardsAndShownAgain()
		{
			// GRPNET's machines are stored with type 3, and OFFICE's with type 5; the three
			// standards are what the script later moves by key.
			Sql("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (9101, 1, 'GRPNET\\\\PC1', 3), (9102, 1, 'GRPNET\\\\PC2', 3), " +
				"(9103, 1, 'OFFICE\\\\PC3', 5), (9104, 1, 'OFFICE\\\\PC4', 5);" +
				"INSERT INTO NS_Standards (ID, SiteID, Name) VALUES (9101, 1, 'Std Alpha'), (9102, 1, 'Std Beta'), (9103, 1, 'Std Gamma')");
			// Leaves AAA Servers as the only group after Temp is deleted, so it is the one the
			// page shows.
			NoGroups();
			Run("GroupsScript");

			// The group is found by name, and its ID then scopes the member and standard queries.
			long group = Convert.ToInt64(Db.Value("SELECT ID FROM NS_Groups WHERE Name = 'AAA Servers'"));
			Assert.Null(Db.Value("SELECT ID FROM NS_Groups WHERE Name = 'Temp'"));
			List<string> members = new List<string>();
			foreach (DataRow row in Db.Query("SELECT Target, TargetTypeID FROM NS_GroupMembers WHERE GroupID = " + group + " ORDER BY Target").Rows)
				members.Add(row[0] + "|" + row[1]);
			// ORDER BY Target puts addresses before names. The fully ticked workgroup is saved as
			// one OFFICE member of type 4, not as its two computers, while the partly ticked
			// domain gives only GRPNET\PC2.
			Assert.Equal(new string[] { "127.0.5.1|6", "127.0.5.10-127.0.5.20|7", "127.0.6.0/255.255.255.0|8", "GRPNET\\PC2|3", "OFFICE|4" }, members.ToArray());
			List<string> standards = new List<string>();
			foreach (DataRow row in Db.Query("SELECT StandardID, `Rank` FROM NS_GroupStandards WHERE GroupID = " + group + " ORDER BY `Rank`").Rows)
				standards.Add(row[0] + "|" + row[1]);
			// Gamma, moved second and raised once, holds rank 1 and Alpha rank 2.
			Assert.Equal(new string[] { "9103|1", "9101|2" }, standards.ToArray());
		}

		/// <summary>Ticks a node as the user does: selects it and presses the space bar.</summary>
		static void Tick(Gui gui, UltraTree Tree, string Key)
		{
			gui.Do(() => Tree.SelectedNode = Tree.GetNodeByKey(Key));
			// OnKeyDown is invoked by name with the space key, so the tree's own check handling
			// acts on the selected node.
			gui.Invoke(Tree, "OnKeyDown", new KeyEventArgs(Keys.Space));
		}

		static string Ticks(UltraTree Tree, params string[] Keys)
		{
			// Each key's CheckedState name is joined with commas in the order given, so the
			// expected strings are positional.
			return string.Join(",", Array.ConvertAll(Keys, k => Tree.GetNodeByKey(k).CheckedState.ToString()));
		}

		/// <summary>Enters an IP member of that kind box by box and adds it; returns the error shown, if any.</summary>
		static string AddIP(Gui gui, Control Page, string Kind, string IP1, string IP2)
		{
			gui.Do(delegate
			{
				// Each box is focused before its text is set; IP2 is left alone when null, as for
				// a single address or a subnet with no typed mask.
				Get<UltraComboEditor>(Page, "cboIPType").Value = Kind;
				Get<Control>(Page, "txtIP1").Focus();
				Get<Control>(Page, "txtIP1").Text = IP1;
				if (IP2 != null)
				{
					Get<Control>(Page, "txtIP2").Focus();
					Get<Control>(Page, "txtIP2").Text = IP2;
				}
			});
			gui.Invoke(Page, "picAddIP_Click", null, EventArgs.Empty);
			// The error is read from panIPError; an empty string means the member was accepted.
			return gui.Call(() => Get<ErrorProvider>(Page, "errorProvider1").GetError(Get<Control>(Page, "panIPError")));
		}

		static string[] Names(System.Collections.IEnumerable Items)
		{
			List<string> names = new List<string>();
			// Tree nodes are named by their Text and list box items by ToString, so one helper
			// serves trees and lists.
			foreach (object item in Items)
				names.Add(item is UltraTreeNode ? ((UltraTreeNode)item).Text : item.ToString());
			return names.ToArray();
		}

		static void GroupsScript(Gui gui)
		{
			Control page = Open(gui, "Inventory:TargetComputerGroups");
			Assert.IsType<ucTargetComputerGroups>(page);
			UltraComboEditor name = Get<UltraComboEditor>(page, "cboNew"), groups = Get<UltraComboEditor>(page, "cboGroup");

			// groups added, a second of the same name refused, one deleted
			foreach (string group in new string[] { "Temp", "AAA Servers" })
			{
				gui.Do(() => name.Text = group);
				// Each name goes through the add handler, which reports success in a message box.
				Assert.Equal("Group created: Group created successfully", Click(gui, page, "picAddGroup_Click"));
			}
			// The name check ignores case, so aaa servers is refused against AAA Servers.
			gui.Do(() => name.Text = "aaa servers");
			Assert.Equal("Group exists: A group already exists with this name", Click(gui, page, "picAddGroup_Click"));
			gui.Do(() => name.Text = "Temp");
			// Delete goes by the name typed in cboNew, and a second delete of Temp finds nothing.
			Assert.Equal("Group deleted: Group deleted successfully", Click(gui, page, "picDeleteGroup_Click"));
			gui.Do(() => name.Text = "Temp");
			Assert.Equal("Group does not exist: A group does not exist with this name", Click(gui, page, "picDeleteGroup_Click"));
			Assert.Equal("AAA Servers", gui.Call(() => groups.Text));
			// Temp is gone from the combo items, not just from the text shown.
			Assert.DoesNotContain("Temp", gui.Call(() => Array.ConvertAll(groups.Items.All, i => i.DisplayText)));

			// members: a whole workgroup and one computer of a domain, ticked by the user
			UltraTree tree = Get<UltraTree>(page, "treeTargets");
			Tick(gui, tree, "office");
			Tick(gui, tree, "grpnet\\pc2");
			// Ticking one of GRPNET's two computers leaves the domain Indeterminate and pc1
			// Unchecked; tree keys are lower case.
			Assert.Equal("Checked,Indeterminate,Checked,Unchecked", gui.Call(() => Ticks(tree, "office", "grpnet", "grpnet\\pc2", "grpnet\\pc1")));

			// an address, a range and a subnet; invalid ones and a duplicate refused
			Assert.Equal("", AddIP(gui, page, "IP", "127.0.5.1", null));
			Assert.Equal("", AddIP(gui, page, "RANGE", "127.0.5.10", "127.0.5.20"));
			// No mask is typed for the subnet, and it is listed below with 255.255.255.0.
			Assert.Equal("", AddIP(gui, page, "SUBNET", "127.0.6.0", null));
			// 300 is out of range for an octet.
			Assert.Equal("Please enter a valid IP address", AddIP(gui, page, "IP", "127.0.300.1", null));
			// The ends lie in third octets 5 and 7, so the range is refused though each end is a
			// valid address.
			Assert.Equal("Start and end IP must be in the same class C range", AddIP(gui, page, "RANGE", "127.0.5.30", "127.0.7.40"));
			// A mask of only two octets is refused.
			Assert.Equal("Please enter a valid subnet mask", AddIP(gui, page, "SUBNET", "127.0.6.0", "255.255"));
			ListBox list = Get<ListBox>(page, "lstMembers");
			// The duplicate is reported in a message box rather than by the error provider, so the
			// click is started and answered here instead of going through AddIP.
			gui.Do(delegate
			{
				Get<UltraComboEditor>(page, "cboIPType").Value = "IP";
				Get<Control>(page, "txtIP1").Focus();
				Get<Control>(page, "txtIP1").Text = "127.0.5.1";
			});
			gui.Start(page, "picAddIP_Click", null, EventArgs.Empty);
			Assert.Equal("Duplicate detected: The specified member already exists", gui.Answer(DialogResult.OK));
			gui.Finish();
			string[] addresses = { "127.0.5.1", "127.0.5.10-127.0.5.20", "127.0.6.0/255.255.255.0" };
			// Only the three accepted members are listed, in the order they were added.
			Assert.Equal(addresses, gui.Call(() => Names(list.Items)));

			// applied standards: two moved over, the second raised above the first
			UltraTree available = Get<UltraTree>(page, "treeStandards"), applied = Get<UltraTree>(page, "treeGroup");
			// Standards are moved one at a time by key, Alpha then Gamma, so Gamma ends second
			// before it is raised.
			foreach (string standard in new string[] { "9101", "9103" })
			{
				gui.Do(() => available.GetNodeByKey(standard).Selected = true);
				gui.Invoke(page, "picRight_Click", null, EventArgs.Empty);
			}
			gui.Do(() => applied.GetNodeByKey("9103").Selected = true);
			gui.Invoke(page, "picUp_Click", null, EventArgs.Empty);
			Assert.Equal("Group saved: Group saved successfully", Click(gui, page, "btnApply_Click"));

			// shown again after a refresh of the page and of the computers
			foreach (string refresh in new string[] { "btnReset_Click", "picRefreshComputers_Click" })
			{
				// The page reset and the computer refresh must each reload the saved ticks,
				// members and standards unchanged.
				gui.Invoke(page, refresh, null, EventArgs.Empty);
				Assert.Equal("AAA Servers", gui.Call(() => groups.Text));
				Assert.Equal("Checked,Indeterminate,Checked,Unchecked", gui.Call(() => Ticks(tree, "office", "grpnet", "grpnet\\pc2", "grpnet\\pc1")));
				Assert.Equal(addresses, gui.Call(() => Names(list.Items)));
				Assert.Equal(new string[] { "Std Gamma", "Std Alpha" }, gui.Call(() => Names(applied.Nodes)));
			}
		}

		// ---- job 6: applied standards ----

		[Fact]
		public void AppliedStandardsAreMovedReorderedAppliedAndReset()
		{
			// The fact's group is the only one and starts with AS Two applied at rank 1.
			NoGroups();
			Sql("INSERT INTO NS_Standards (ID, SiteID, Name) VALUES (9201, 1, 'AS One'), (9202, 1, 'AS Two'), (9203, 1, 'AS Three');" +
				"INSERT INTO NS_Groups (ID, SiteID, Name) VALUES (9201, 1, '0 Standards');" +
				"INSERT INTO NS_GroupStandards (GroupID, SiteID, StandardID, `Rank`) VALUES (9201, 1, 9202, 1)");
			Run("AppliedStandardsScript");

			List<string> standards = new List<string>();
			foreach (DataRow row in Db.Query("SELECT StandardID, `Rank` FROM NS_GroupStandards WHERE GroupID = 9201 ORDER BY `Rank`").Rows)
				standards.Add(row[0] + "|" + row[1]);
			// 9201 comes last because the groups page applies it again at the end of the script.
			Assert.Equal(new string[] { "9203|1", "9202|2", "9201|3" }, standards.ToArray());
		}

		static void Move(Gui gui, Control Page, UltraTree Tree, string Handler, params string[] Keys)
		{
			gui.Do(delegate
			{
				// Only top-level nodes are cleared before the given keys are selected, so the
				// handler sees exactly those nodes.
				foreach (UltraTreeNode node in Tree.Nodes)
					node.Selected = false;
				foreach (string key in Keys)
					Tree.GetNodeByKey(key).Selected = true;
			});
			gui.Invoke(Page, Handler, null, EventArgs.Empty);
		}

		static void AppliedStandardsScript(Gui gui)
		{
			Control page = Open(gui, "Inventory:AppliedStandards");
			Assert.IsType<ucAppliedStandards>(page);
			frmMain main = (frmMain)gui.Call(() => page.FindForm());
			UltraTree available = Get<UltraTree>(page, "treeStandards"), applied = Get<UltraTree>(page, "treeGroup");
			Assert.Equal("0 Standards", gui.Call(() => Get<UltraComboEditor>(page, "cboSelect").Text));
			// The group already applied in the database is chosen when the page opens, with its
			// single standard.
			Assert.Equal(new string[] { "AS Two" }, gui.Call(() => Names(applied.Nodes)));

			// two moved over, one raised to the top, one lowered, one moved back; applied
			Move(gui, page, available, "picRight_Click", "9201", "9203");
			// Moved standards are appended after AS Two, in key order.
			Assert.Equal(new string[] { "AS Two", "AS One", "AS Three" }, gui.Call(() => Names(applied.Nodes)));
			// With AS Three still selected, two raises take it from third to first: [Two, One,
			// Three] becomes [Two, Three, One], then [Three, Two, One]. Lowering AS Two then gives
			// [Three, One, Two].
			Move(gui, page, applied, "picUp_Click", "9203");
			gui.Invoke(page, "picUp_Click", null, EventArgs.Empty);
			Move(gui, page, applied, "picDown_Click", "9202");
			Assert.Equal(new string[] { "AS Three", "AS One", "AS Two" }, gui.Call(() => Names(applied.Nodes)));
			// Moving AS One back leaves [Three, Two] applied and returns it to the available tree.
			Move(gui, page, applied, "picLeft_Click", "9201");
			Assert.Contains("AS One", gui.Call(() => Names(available.Nodes)));
			Assert.Equal("Standards information saved: Standards information saved successfully", Click(gui, page, "btnApply_Click"));

			// a change not applied is undone by Reset
			Move(gui, page, applied, "picLeft_Click", "9203");
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal(new string[] { "AS Three", "AS Two" }, gui.Call(() => Names(applied.Nodes)));

			// standards the groups page applies to the group are shown here too
			gui.Invoke(main, "ShowContent", "Inventory:TargetComputerGroups");
			Control groups = gui.Call(() => GuiTests.Page(main));
			Assert.Equal(new string[] { "AS Three", "AS Two" }, gui.Call(() => Names(Get<UltraTree>(groups, "treeGroup").Nodes)));
			Move(gui, groups, Get<UltraTree>(groups, "treeStandards"), "picRight_Click", "9201");
			Assert.Equal("Group saved: Group saved successfully", Click(gui, groups, "btnApply_Click"));
			gui.Invoke(main, "ShowContent", "Inventory:AppliedStandards");
			Assert.Equal(new string[] { "AS Three", "AS Two", "AS One" }, gui.Call(() => Names(applied.Nodes)));
		}
	}
}
