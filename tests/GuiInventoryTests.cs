using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The inventory pages on a scanned network: the computers with their last status, and the
	/// software usage that the scan read from PC01's registry.
	/// </summary>
	[Collection("Service")]
	public class GuiInventoryTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;
		static readonly object s_lock = new object();
		static GuiService s_scanned;

		public GuiInventoryTests(GuiService Service)
		{
			m_service = Service;
			// one scan of the stand-in workgroup for the whole class
			lock (s_lock)
				if (s_scanned != Service)
				{
					TestDatabase db = Service.Database;
					long scan = ScanTests.SaveScan(db, (string)db.Value("SELECT ScannerID FROM IQ_Servers"), 1, 0, "WORKGROUP", 4);
					ServiceHost.WaitFor(() => "Completed".Equals(db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + scan)), "the workgroup's scan");
					s_scanned = Service;
				}
		}

		void Run(string Script, params string[] Args)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script, Args);
		}

		long Machine(string Name)
		{
			return Convert.ToInt64(m_service.Database.Value("SELECT ID FROM NS_Machines WHERE Target = 'WORKGROUP\\\\" + Name + "'"));
		}

		/// <summary>The cells of the first sheet of an .xls, row by row.</summary>
		static List<string> Sheet(string File)
		{
			List<string> rows = new List<string>();
			using (FileStream fs = System.IO.File.OpenRead(File))
			{
				ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
				for (int r = 0; r <= sheet.LastRowNum; r++)
				{
					List<string> cells = new List<string>();
					IRow row = sheet.GetRow(r);
					if (row != null)
						foreach (ICell cell in row.Cells)
							cells.Add(cell.ToString());
					rows.Add(string.Join("|", cells.ToArray()));
				}
			}
			return rows;
		}

		/// <summary>Saves through the open save dialog (Mono's own file dialog form) under File.</summary>
		static void SaveAs(Gui gui, FileDialog Dialog, string File)
		{
			gui.WaitForm("DialogForm");
			gui.Do(delegate
			{
				((ComboBox)Gui.Member_(Dialog, "fileNameComboBox")).Text = File;
				((Button)Gui.Member_(Dialog, "openSaveButton")).PerformClick();
			});
			gui.Finish();
		}

		/// <summary>The shown computers (name: status, sub status, CM) of the grid.</summary>
		static Dictionary<string, string> Computers(UltraGrid Grid)
		{
			Dictionary<string, string> computers = new Dictionary<string, string>();
			foreach (UltraGridRow row in Grid.Rows.GetAllNonGroupByRows())
				computers[row.Cells["Name"].Text] = row.Cells["Status"].Text + ", " + row.Cells["Sub Status"].Text + ", " + row.Cells["Monitor"].Value;
			return computers;
		}

		static UltraGridRow Row(UltraGrid Grid, string Name)
		{
			foreach (UltraGridRow row in Grid.Rows.GetAllNonGroupByRows())
				if (row.Cells["Name"].Text == Name)
					return row;
			return null;
		}

		[Fact]
		public void ComputersPageShowsDetailsDeletesFlagsExportsAndPrints()
		{
			string file = Path.Combine(m_service.Host.Folder, "computers.xls");
			Run("ComputersScript", Machine("PC01").ToString(), file);

			// change management: all computers but PC01, and not the new ones only; PC03 deleted
			TestDatabase db = m_service.Database;
			Assert.Equal("N", db.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'MONITOR_ALL'"));
			Assert.Equal("N", db.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'MONITOR_NEW'"));
			Assert.Equal("N", db.Value("SELECT Monitor FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC01'"));
			Assert.Equal("Y", db.Value("SELECT Monitor FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC02'"));
			Assert.Null(db.Value("SELECT ID FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC03'"));

			// the workbook: the shown columns (Serial too) and the computers under their groups
			List<string> sheet = Sheet(file);
			Assert.Contains("Serial", sheet[0].Split('|'));
			Assert.DoesNotContain("ID", sheet[0].Split('|'));
			Assert.Contains(sheet, r => r.Contains("PC01") && r.Contains("7XK2M3J"));
			Assert.Contains(sheet, r => r.Contains("PC02"));
			Assert.DoesNotContain(sheet, r => r.Contains("PC03"));
		}

		static void ComputersScript(Gui gui)
		{
			long pc01 = long.Parse(gui.Args[0]);
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			gui.Invoke(main, "ShowContent", "Inventory:Computers");
			ucComputers page = gui.Call(() => main.ComputersControl);
			Assert.Same(page, gui.Call(() => GuiTests.Page(main)));
			UltraGrid grid = (UltraGrid)gui.Get(page, "gridComputers");

			// the scanned computers with their last status, grouped by domain and status
			Dictionary<string, string> computers = gui.Call(() => Computers(grid));
			Assert.StartsWith("Scanned, ", computers["PC01"]);
			Assert.Equal("Failed, Verified, False", computers["PC02"]);
			Assert.Equal("Failed, Not Verified, False", computers["PC03"]);
			Assert.True(gui.Call(() => grid.Rows[0].IsGroupByRow && grid.DisplayLayout.Bands[0].Columns["Status"].IsGroupByColumn));

			// a double click opens the details of the computer
			gui.Do(() => grid.ActiveRow = Row(grid, "PC01"));
			gui.Invoke(page, "gridComputers_DoubleClick", grid, EventArgs.Empty);
			Assert.IsType<ucComputerInfo>(gui.Call(() => GuiTests.Page(main)));
			Assert.Equal(pc01, gui.Get(main.ComputerInfoControl, "m_lMachineID"));
			gui.Invoke(main, "ShowContent", "Inventory:Computers");

			// change management: new computers only, then all computers, then PC01 taken out by hand
			CheckBox all = (CheckBox)gui.Get(page, "chkChangeManagement");
			CheckBox newOnly = (CheckBox)gui.Get(page, "chkChangeManagementNew");
			Assert.True(gui.Call(() => newOnly.Enabled && !all.Checked));
			gui.Do(() => newOnly.Checked = true);
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Settings saved: Computers saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			Assert.True(gui.Call(() => newOnly.Checked && newOnly.Enabled && !all.Checked));
			gui.Do(() => all.Checked = true);
			Assert.True(gui.Call(() => !newOnly.Checked && !newOnly.Enabled && Computers(grid)["PC02"].EndsWith("True")));
			gui.Do(() => Row(grid, "PC01").Cells["Monitor"].Value = false);
			gui.Invoke(page, "gridComputers_CellChange", grid, null);
			Assert.False(gui.Call(() => all.Checked));
			gui.Start(page, "btnApply_Click", null, EventArgs.Empty);
			Assert.Equal("Settings saved: Computers saved successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Invoke(page, "btnReset_Click", null, EventArgs.Empty);
			computers = gui.Call(() => Computers(grid));
			Assert.EndsWith("False", computers["PC01"]);
			Assert.Equal("Failed, Verified, True", computers["PC02"]);
			Assert.False(gui.Call(() => all.Checked || newOnly.Checked || page.HasUnappliedChanges()));

			// delete a computer, once one is chosen
			UltraComboEditor delete = (UltraComboEditor)gui.Get(page, "cboDelete");
			gui.Start(page, "picDeleteComputer_Click", null, EventArgs.Empty);
			Assert.Equal("No computer selected: Please select a computer", gui.Answer(DialogResult.OK));
			gui.Finish();
			gui.Do(() => delete.SelectedItem = Array.Find(delete.Items.All, i => i.DisplayText == "WORKGROUP\\PC03"));
			gui.Start(page, "picDeleteComputer_Click", null, EventArgs.Empty);
			Assert.Equal("Computer deleted: Computer deleted successfully", gui.Answer(DialogResult.OK));
			gui.Finish();
			Assert.False(gui.Call(() => Computers(grid).ContainsKey("PC03")));

			// the grid's menu shows a hidden column; grouped columns cannot be toggled
			MenuItem serial = (MenuItem)gui.Get(page, "mnuSerialCol");
			gui.Invoke(page, "mnuSerialCol_Click", serial, EventArgs.Empty);
			gui.Invoke(page, "gridMenu_Popup", null, EventArgs.Empty);
			Assert.True(gui.Call(() => serial.Checked && !grid.DisplayLayout.Bands[0].Columns["Serial"].Hidden));
			Assert.False(gui.Call(() => ((MenuItem)Gui.Member_(page, "mnuDomainCol")).Enabled));
			Assert.True(gui.Call(() => ((MenuItem)Gui.Member_(page, "mnuOSCol")).Enabled));

			// Excel export of what the grid shows
			gui.Start(page, "picExcel_Click", null, EventArgs.Empty);
			SaveAs(gui, (FileDialog)gui.Get(page, "saveFileDialog1"), gui.Args[1]);

			// print preview of the grid, closed again
			gui.Start(main, "RunTool", "File:PrintPreview");
			Form preview = gui.WaitForm("Form");
			Assert.True(gui.Call(() => preview.Controls[0].Controls.Count > 0));
			gui.Close(preview);
			gui.Finish();
		}

		[Fact]
		public void SoftwareUsagePageShowsAnApplicationsUsageAndExportsIt()
		{
			// a computer that has usage rows but no archived usage, deleted later
			TestDatabase db = m_service.Database;
			db.Execute("INSERT INTO " + db.Name + ".NS_Machines (SiteID, Target, TargetTypeID) VALUES (1, 'WORKGROUP\\\\OLDPC', 5)");
			db.Execute("INSERT INTO " + db.Name + ".NS_SoftwareUsage (SoftwareID, MachineID, SoftwareUsage) SELECT SoftwareID, " + Machine("OLDPC") + ", 3 FROM " + db.Name + ".NS_SoftwareUsage");
			string file = Path.Combine(m_service.Host.Folder, "usage.xls");
			Run("SoftwareUsageScript", file);
			List<string> sheet = Sheet(file);
			Assert.Equal(2, sheet.Count);
			Assert.Equal("Date|Usage", sheet[0]);
			Assert.EndsWith("|17", sheet[1]);
		}

		static void SoftwareUsageScript(Gui gui)
		{
			GuiTests.Login(gui, "secret", null);
			frmMain main = GuiTests.MainWindow(gui);
			// shown, left and shown again
			foreach (string key in new string[] { "Inventory:SoftwareUsage", "Inventory:Computers", "Inventory:SoftwareUsage" })
				gui.Invoke(main, "ShowContent", key);
			ucSoftwareUsage page = gui.Call(() => main.SoftwareUsageControl);
			Assert.Same(page, gui.Call(() => GuiTests.Page(main)));

			// the computers with usage (the first chosen) and the applications of the chosen one
			UltraComboEditor computer = (UltraComboEditor)gui.Get(page, "cboComputer");
			UltraComboEditor software = (UltraComboEditor)gui.Get(page, "cboSoftware");
			UltraGrid grid = (UltraGrid)gui.Get(page, "gridUsage");
			Infragistics.Win.UltraWinChart.UltraChart chart = (Infragistics.Win.UltraWinChart.UltraChart)gui.Get(page, "chartUsage");
			Control used = (Control)gui.Get(page, "lblUsed");
			Assert.Equal(new string[] { "WORKGROUP\\OLDPC", "WORKGROUP\\PC01" }, gui.Call(() => Array.ConvertAll(computer.Items.All, i => i.DisplayText)));
			Assert.Equal("WORKGROUP\\OLDPC", gui.Call(() => computer.Text));
			Assert.Equal(new string[] { "Microsoft Office Enterprise 2007" }, gui.Call(() => Array.ConvertAll(software.Items.All, i => i.DisplayText)));

			// no archived usage: neither grid nor chart
			gui.Do(() => software.SelectedIndex = 0);
			Assert.Equal("Microsoft Office Enterprise 2007 has not yet been used or usage information is not avaiable.", gui.Call(() => used.Text));
			Assert.False(gui.Call(() => grid.Visible || chart.Visible));

			// PC01's usage per (weekly archived) scan, as grid and line chart
			gui.Do(() => computer.SelectedIndex = 1);
			gui.Do(() => software.SelectedIndex = 0);
			Assert.Equal("Microsoft Office Enterprise 2007 has been used 17 times.", gui.Call(() => used.Text));
			Assert.Equal(17L, gui.Call(() => grid.Rows[0].Cells["Usage"].Value));
			Assert.True(gui.Call(() => grid.Visible && chart.Visible && grid.Rows.Count == 1 && chart.DataSource == grid.DataSource));

			gui.Start(page, "picExcel_Click", null, EventArgs.Empty);
			SaveAs(gui, (FileDialog)gui.Get(page, "saveFileDialog1"), gui.Args[0]);

			// a computer deleted on the computers page leaves the list
			GuiTests.DeleteComputer(gui, main, "WORKGROUP\\OLDPC");
			gui.Invoke(main, "ShowContent", "Inventory:SoftwareUsage");
			Assert.Equal(new string[] { "WORKGROUP\\PC01" }, gui.Call(() => Array.ConvertAll(computer.Items.All, i => i.DisplayText)));
		}
	}
}
