using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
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
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			gui.Invoke(main, "ShowContent", Key);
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

		/// <summary>Selects the rows of these software names, as the user highlights them.</summary>
		static void Select(Gui gui, UltraGrid grid, params string[] Names)
		{
			gui.Do(delegate
			{
				grid.ClearSelection();
				foreach (UltraGridRow row in grid.Rows.GetAllNonGroupByRows())
					if (Array.IndexOf(Names, row.Cells["Name"].Text) >= 0)
						row.Selected = true;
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
				Assert.Equal("", shown["Skype 4.0"]);
				gui.Do(() => ((Control)Gui.Member_(page, "cboNew")).Text = "Office");
				gui.Start(page, "picDeleteStandard_Click", null, EventArgs.Empty);
				Assert.Equal("Delete standard: Are you sure you wish to delete the standard Office", gui.Answer(DialogResult.Yes));
				Assert.Equal("Standard deleted: Standard deleted successfully", gui.Answer(DialogResult.OK));
				gui.Finish();
				Assert.Equal("Default", gui.Call(() => ((Control)Gui.Member_(page, "cboSelect")).Text));
				return;
			}
			gui.Do(() => ((Control)Gui.Member_(page, "cboNew")).Text = "Office");
			gui.Start(page, "picAddStandard_Click", null, EventArgs.Empty);
			Assert.Equal("Standard created: Standard created successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.Equal("Office", gui.Call(() => ((Control)Gui.Member_(page, "cboSelect")).Text));

			// one marked mandatory, two prohibited through multi-edit, the high risks prohibited
			Select(gui, grid, "WinZip 11.2");
			Menu(gui, grid, "Mark Mandatory");
			Select(gui, grid, "Adobe Reader 9", "Skype 4.0");
			Menu(gui, grid, "Mark highlighted items for multi-edit");
			gui.Do(delegate
			{
				UltraGridCell cell = Array.Find(grid.Rows.GetAllNonGroupByRows(), r => r.Cells["Name"].Text == "Skype 4.0").Cells["Status"];
				grid.ActiveCell = cell;
				cell.Value = "N";
			});
			gui.Invoke(page, "gridSoftware_AfterExitEditMode", grid, EventArgs.Empty);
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
			gui.Do(preview.Close);
			gui.Finish();
		}
	}
}
