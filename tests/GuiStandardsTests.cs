using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using NPOI.HSSF.UserModel;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The Standards and Templates pages, reached from the main window and driven through their
	/// handlers against the service's database.
	/// </summary>
	[Collection("Service")]
	public class GuiStandardsTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiStandardsTests(GuiService Service)
		{
			m_service = Service;
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		/// <summary>The page a key shows, after login.</summary>
		static Control Open(Gui gui, string Key)
		{
			frmMain main = GuiTests.Open(gui, Key);
			return gui.Call(() => GuiTests.Page(main));
		}

		/// <summary>The standards grid's software by name: its status as shown.</summary>
		static Dictionary<string, string> Statuses(Gui gui, UltraGrid grid)
		{
			return gui.Call(delegate
			{
				Dictionary<string, string> shown = new Dictionary<string, string>();
				foreach (UltraGridRow row in grid.Rows.GetAllNonGroupByRows())
					shown[row.Cells["Name"].Text] = row.Cells["Status"].Text;
				return shown;
			});
		}

		/// <summary>Highlights the row of this software, as the user clicks it.</summary>
		static void Select(Gui gui, UltraGrid grid, string Name)
		{
			gui.Do(delegate
			{
				grid.ClearSelection();
				Array.Find(grid.Rows.GetAllNonGroupByRows(), r => r.Cells["Name"].Text == Name).Selected = true;
			});
		}

		/// <summary>Clicks the grid's context menu item of that text.</summary>
		static void Menu(Gui gui, UltraGrid grid, string Text)
		{
			gui.Do(delegate
			{
				foreach (MenuItem item in grid.ContextMenu.MenuItems)
					if (item.Text == Text)
						item.PerformClick();
			});
		}

		string Members(string Standard)
		{
			TestDatabase db = m_service.Database;
			System.Data.DataTable t = db.Query("SELECT s.Name, m.Required FROM NS_StandardsMembers m JOIN NS_Software s ON s.ID = m.SoftwareID JOIN NS_Standards st ON st.ID = m.StandardID WHERE st.Name = '" + Standard + "' ORDER BY s.Name");
			string members = "";
			foreach (System.Data.DataRow row in t.Rows)
				members += row[0] + "=" + row[1] + ";";
			return members;
		}

		[Fact]
		public void StandardsAreAddedMarkedAppliedExportedAndDeleted()
		{
			string xls = Path.Combine(m_service.Host.Folder, "standard.xls");
			Run("StandardsScript", "apply", xls);
			Assert.Equal("Adobe Reader 9=N;LimeWire 5.1.2=N;Symantec AntiVirus=Y;uTorrent=N;WinZip 11.2=Y;", Members("Office"));
			// the export: the shown columns and one line per software
			using (FileStream fs = File.OpenRead(xls))
			{
				HSSFWorkbook book = new HSSFWorkbook(fs);
				Assert.Equal("Name", book.GetSheetAt(0).GetRow(0).GetCell(1).StringCellValue);
				Assert.Equal(10, book.GetSheetAt(0).LastRowNum);
			}
			Run("StandardsScript", "delete");
			Assert.Equal("", Members("Office"));
			Assert.Null(m_service.Database.Value("SELECT ID FROM NS_Standards WHERE Name = 'Office'"));
		}

		static void StandardsScript(Gui gui)
		{
			Control page = Open(gui, "Inventory:Standards");
			frmMain main = (frmMain)gui.Call(() => page.FindForm());
			UltraGrid grid = (UltraGrid)gui.Get(page, "gridSoftware");
			if (gui.Args[0] == "delete")
			{
				// what was applied shows again
				gui.Do(() => ((Control)Gui.Member_(page, "cboSelect")).Text = "Office");
				Dictionary<string, string> shown = Statuses(gui, grid);
				Assert.Equal("Mandatory", shown["WinZip 11.2"]);
				Assert.Equal("Prohibited", shown["uTorrent"]);
				Assert.Equal("Ignored", shown["Skype 4.0"]);
				Name(gui, page, "Office", "picDeleteStandard_Click");
				Assert.Equal("Delete standard: Are you sure you wish to delete the standard Office", gui.Answer(DialogResult.Yes));
				Assert.Equal("Standard deleted: Standard deleted successfully", gui.Answer(DialogResult.OK));
				gui.Finish();
				Assert.Equal("Default", gui.Call(() => ((Control)Gui.Member_(page, "cboSelect")).Text));
				return;
			}
			Name(gui, page, "Office", "picAddStandard_Click");
			Assert.Equal("Standard created: Standard created successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Equal("Office", gui.Call(() => ((Control)Gui.Member_(page, "cboSelect")).Text));
			// software outside the new standard is ignored
			Assert.Equal("Ignored", Statuses(gui, grid)["WinZip 11.2"]);

			// one marked mandatory, two (highlighted in turn) prohibited through multi-edit, the
			// high risks prohibited
			Select(gui, grid, "WinZip 11.2");
			Menu(gui, grid, "Mark Mandatory");
			foreach (string name in new string[] { "Adobe Reader 9", "Skype 4.0" })
			{
				Select(gui, grid, name);
				Menu(gui, grid, "Mark highlighted items for multi-edit");
			}
			// picked from the list of a status cell clicked twice
			GuiTests.ClickCell(gui, grid, "Skype 4.0", "Status");
			GuiTests.ClickCell(gui, grid, "Skype 4.0", "Status");
			GuiTests.PickFromList(gui, "Prohibited");
			gui.Do(() => ((UltraCheckEditor)Gui.Member_(page, "chkHigh")).Checked = true);
			gui.Invoke(page, "btnUpdate_Click", null, EventArgs.Empty);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Standards information saved: Standards information saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();

			// a second edit keeps the first: one made ignored, one more mandatory
			Select(gui, grid, "Skype 4.0");
			Menu(gui, grid, "Mark Ignored");
			Select(gui, grid, "Symantec AntiVirus");
			Menu(gui, grid, "Mark Mandatory");
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Standards information saved: Standards information saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			// Reset shows the chosen standard again
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			Assert.Equal("Office", gui.Call(() => ((Control)Gui.Member_(page, "cboSelect")).Text));
			Assert.Equal("Mandatory", Statuses(gui, grid)["Symantec AntiVirus"]);

			// Excel export into the file chosen in the save dialog
			gui.Start(page, "picExcel_Click", null, EventArgs.Empty);
			gui.WaitForm("DialogForm");
			SaveFileDialog save = (SaveFileDialog)gui.Get(page, "saveFileDialog1");
			gui.Do(delegate
			{
				((ComboBox)Gui.Member_(save, "fileNameComboBox")).Text = gui.Args[1];
				((Button)Gui.Member_(save, "openSaveButton")).PerformClick();
			});
			gui.Finish();

			// the print preview shows the grid's pages and closes
			gui.Start(main, "RunTool", "File:PrintPreview");
			Form preview = gui.WaitForm("Form");
			Assert.True(gui.Call(() => preview.Controls[0].Controls.Count) > 0);
			gui.Close(preview);
			gui.Finish();
		}

		/// <summary>Types a name into the add/delete box and clicks the add or delete picture.</summary>
		static void Name(Gui gui, Control page, string Name, string Handler)
		{
			gui.Do(() => ((Control)Gui.Member_(page, "cboNew")).Text = Name);
			gui.Start(page, Handler, null, EventArgs.Empty);
		}

		[Fact]
		public void StandardNamesAreCheckedAndUnappliedChangesAskedFor()
		{
			Run("StandardRulesScript");
			Assert.Null(m_service.Database.Value("SELECT ID FROM NS_Standards WHERE Name = 'Rules'"));
			Assert.Equal("LimeWire 5.1.2=N;uTorrent=N;", Members("Default"));
		}

		static void StandardRulesScript(Gui gui)
		{
			Control page = Open(gui, "Inventory:Standards");
			// a name is needed, one no standard has in any case, and one that exists to delete
			Name(gui, page, " ", "picAddStandard_Click");
			Assert.Equal("No standard name: Please enter a standard name", gui.Answer(DialogResult.OK));
			gui.Finish();
			Name(gui, page, "default", "picAddStandard_Click");
			Assert.Equal("Template exists: A standard already exists with this name", gui.Answer(DialogResult.OK));
			gui.Finish();
			Name(gui, page, "Nothing", "picDeleteStandard_Click");
			Assert.Equal("Standard does not exist: A standard does not exist with this name", gui.Answer(DialogResult.OK));
			gui.Finish();

			// unapplied risks: adding asks first (No keeps them), Apply offers to apply them
			gui.Do(() => ((UltraCheckEditor)Gui.Member_(page, "chkHigh")).Checked = true);
			Name(gui, page, "Rules", "picAddStandard_Click");
			Assert.Equal("Unapplied changes: The current standard has unapplied changes. Are you sure you want to change discard them?", gui.Answer(DialogResult.No));
			gui.Finish();
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Risks have not been applied: Risks have not been applied to this standard. Please confirm that you wish to apply risks to this standard", gui.Answer(DialogResult.Yes));
			Assert.Equal("Standards information saved: Standards information saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();

			// a standard deleted elsewhere while it is edited: the save fails, the edit stays unapplied
			Name(gui, page, "Gone", "picAddStandard_Click");
			Assert.Equal("Standard created: Standard created successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			UltraGrid grid = (UltraGrid)gui.Get(page, "gridSoftware");
			Select(gui, grid, "WinZip 11.2");
			Menu(gui, grid, "Mark Mandatory");
			gui.Do(() => MainApp.Database.DeleteStandard("Gone"));
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Save failed: Failed to save the standards information", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.True((bool)gui.Invoke(page, "HasUnappliedChanges"));
		}

		/// <summary>The template's members: their WMI property IDs in order.</summary>
		string TemplateMembers(string Template)
		{
			string members = "";
			foreach (System.Data.DataRow row in m_service.Database.Query("SELECT m.WMIPropertyID FROM NS_TemplateMembers m JOIN NS_Templates t ON t.ID = m.TemplateID WHERE t.Name = '" + Template + "' ORDER BY 1").Rows)
				members += row[0] + ",";
			return members;
		}

		static UltraTreeNode Node(Gui gui, Control page, string Key)
		{
			UltraTree tree = (UltraTree)gui.Get(page, "treeProperties");
			return gui.Call(() => Key.StartsWith("C") ? tree.Nodes[Key] : tree.Nodes["C" + Key.Split('/')[0]].Nodes["P" + Key.Split('/')[1]]);
		}

		/// <summary>Ticks or unticks a node of the properties tree, as a click on its box does.</summary>
		static void Tick(Gui gui, Control page, string Key, bool Checked)
		{
			UltraTreeNode node = Node(gui, page, Key);
			gui.Do(() => node.CheckedState = Checked ? CheckState.Checked : CheckState.Unchecked);
		}

		static CheckState State(Gui gui, Control page, string Key)
		{
			UltraTreeNode node = Node(gui, page, Key);
			return gui.Call(() => node.CheckedState);
		}

		/// <summary>The classes listed in the required tree.</summary>
		static string Required(Gui gui, Control page)
		{
			UltraTree tree = (UltraTree)gui.Get(page, "treeRequired");
			return gui.Call(delegate
			{
				string keys = "";
				foreach (UltraTreeNode node in tree.Nodes)
					keys += node.Key + ",";
				return keys;
			});
		}

		[Fact]
		public void TemplatesAreAddedTickedAppliedCopiedAndDeleted()
		{
			Run("TemplatesScript", "add");
			string members = TemplateMembers("Inventory");
			// the default properties it was made with, and the two ticked
			long defaults = Convert.ToInt64(m_service.Database.Value("SELECT COUNT(*) FROM NS_WMIProperties p JOIN NS_WMIClasses c ON c.ID = p.WMIClassID WHERE c.IsDefault = 'Y' AND p.IsDefault = 'Y'"));
			Assert.Equal(defaults + 2, members.Split(',').Length - 1);
			Assert.Contains(",137,140,", "," + members);
			Assert.DoesNotContain(",127,", "," + members);
			Run("TemplatesScript", "copy");
			Assert.Equal(members, TemplateMembers("Copy"));
			Run("TemplatesScript", "delete");
			Assert.Equal("", TemplateMembers("Copy"));
			Assert.Null(m_service.Database.Value("SELECT ID FROM NS_Templates WHERE Name = 'Copy'"));
		}

		static void TemplatesScript(Gui gui)
		{
			Control page = Open(gui, "Scanning:Templates");
			switch (gui.Args[0])
			{
				case "add":
					Name(gui, page, "Inventory", "picAddTemplate_Click");
					Assert.Equal("Template created: Template created successfully", gui.Answer(DialogResult.OK));
					gui.Finish();
					Assert.Equal("Inventory", gui.Call(() => ((Control)Gui.Member_(page, "cboTemplate")).Text));
					// a class ticked brings its required property, and untick takes it away again
					Tick(gui, page, "C4", true);
					Assert.Equal(CheckState.Checked, State(gui, page, "4/127"));
					Assert.Contains("C4,", Required(gui, page));
					Tick(gui, page, "C4", false);
					Assert.Equal(CheckState.Unchecked, State(gui, page, "4/127"));
					Assert.DoesNotContain("C4,", Required(gui, page));
					// a property ticked ticks its class and its required property
					Tick(gui, page, "5/140", true);
					Assert.Equal(CheckState.Checked, State(gui, page, "C5"));
					Assert.Equal(CheckState.Checked, State(gui, page, "5/137"));
					// a feature property stays ticked
					Tick(gui, page, "1/14", false);
					Assert.Equal(CheckState.Checked, State(gui, page, "1/14"));
					gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
					Assert.Equal("Template saved: Template saved successfully", gui.Answer(DialogResult.OK));
					gui.Finish();
					break;
				case "copy":
					// the ticks applied show again, and a new template copies them
					gui.Do(() => ((Control)Gui.Member_(page, "cboTemplate")).Text = "Inventory");
					Assert.Equal(CheckState.Checked, State(gui, page, "5/140"));
					Assert.Equal(CheckState.Unchecked, State(gui, page, "C4"));
					gui.Do(() => ((Control)Gui.Member_(page, "cboCopy")).Text = "Inventory");
					Name(gui, page, "Copy", "picAddTemplate_Click");
					Assert.Equal("Template created: Template created successfully", gui.Answer(DialogResult.OK));
					gui.Finish();
					break;
				case "delete":
					Name(gui, page, "Copy", "picDeleteTemplate_Click");
					Assert.Equal("Template deleted: Template deleted successfully", gui.Answer(DialogResult.OK));
					gui.Finish();
					Assert.Null(gui.Call(() => Array.Find(((UltraComboEditor)Gui.Member_(page, "cboTemplate")).Items.All, i => i.DisplayText == "Copy")));
					break;
			}
		}

		[Fact]
		public void TemplateNamesDefaultAndEmptyTemplatesAreRefused()
		{
			TestDatabase db = m_service.Database;
			db.Execute("INSERT INTO " + db.Name + ".NS_Templates (ID, Name) VALUES (900, 'Rules')");
			db.Execute("INSERT INTO " + db.Name + ".NS_TemplateMembers (TemplateID, WMIPropertyID) VALUES (900, 140)");
			Run("TemplateRulesScript");
			Assert.Equal("140,", TemplateMembers("Rules"));
		}

		static void TemplateRulesScript(Gui gui)
		{
			Control page = Open(gui, "Scanning:Templates");
			Name(gui, page, "", "picAddTemplate_Click");
			Assert.Equal("No template name: Please enter a template name", gui.Answer(DialogResult.OK));
			gui.Finish();
			Name(gui, page, "rules", "picAddTemplate_Click");
			Assert.Equal("Template exists: A template already exists with this name", gui.Answer(DialogResult.OK));
			gui.Finish();
			Name(gui, page, "DEFAULT", "picDeleteTemplate_Click");
			Assert.Equal("Cannot delete Default: The default template cannot be deleted", gui.Answer(DialogResult.OK));
			gui.Finish();
			Name(gui, page, "Nothing", "picDeleteTemplate_Click");
			Assert.Equal("Template does not exist: A template does not exist with this name", gui.Answer(DialogResult.OK));
			gui.Finish();

			// the Default template cannot be ticked
			gui.Do(() => ((Control)Gui.Member_(page, "cboTemplate")).Text = "Default");
			gui.Start(Node(gui, page, "C4"), "set_CheckedState", CheckState.Checked);
			Assert.Equal("Default template: The default template cannot be modified", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Equal(CheckState.Unchecked, State(gui, page, "C4"));

			// a template cleared of every property is not saved
			gui.Do(() => ((Control)Gui.Member_(page, "cboTemplate")).Text = "Rules");
			gui.Invoke(page, "btnClearAll_Click", null, EventArgs.Empty);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Cannot save empty template: No properties are selected", gui.Answer(DialogResult.OK));
			gui.Finish();
		}
	}
}
