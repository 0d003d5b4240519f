/*
 * Shows the current site's installed software in an editable grid with category, risk and install
 * count, lists the computers the selected software is on, and manages software categories.
 * RefreshDetails reads software, install counts, risk members and machines, keeps only software
 * with an install count, and binds the result as a DataTable whose accepted state is the baseline
 * for later edits. Grid edits stay local until Apply, which diffs each modified row against its
 * original values and saves categories first, then risks. Creating or deleting a category notifies
 * the main form through DataChanged. BeforeDisplay reloads only on first display or after a
 * relevant change type has been recorded.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using iQNetScan.DAL;
using solvoDor.Collections;

#endregion Using Directives

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Software inventory: every software installed in the current site with its category, risk
	/// and install count, and the computers a selected software is installed on. Category and risk
	/// can be changed in the grid; categories can be created and deleted.
	/// </summary>
	public class ucInventory : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblCategory;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
		private Infragistics.Win.Misc.UltraButton btnAddCategory;
		private Infragistics.Win.Misc.UltraButton btnDeleteCategory;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridSoftware;
		private System.Windows.Forms.Label lblComputers;
		private System.Windows.Forms.ListBox lstComputers;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		private frmMain m_frmMain = null;
		/// <summary>
		/// Set in RefreshDetails' finally block even when loading throws, so a failed load is not
		/// retried on the next display unless a change type arrives.
		/// </summary>
		private bool m_bPopulated = false;
		/// <summary>
		/// Machines by ID, refilled on every refresh; used to turn machine IDs into their Target
		/// text in the computers list.
		/// </summary>
		private Hashlist m_hlMachines = new Hashlist();
		/// <summary>
		/// The grid's Category column keeps a reference to this instance, so LoadCategories can
		/// refill it without rebinding the grid.
		/// </summary>
		private ValueList m_vlCategories = new ValueList();
		/// <summary>
		/// Filled once in the constructor; its values are the longs stored in the Risk column.
		/// </summary>
		private ValueList m_vlRisks = new ValueList();

		public ucInventory(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;

			// Risk types as held in NS_RiskTypes; software without a risk entry reads as Unknown.
			m_vlRisks.ValueListItems.Add(0L, "Low Risk");
			m_vlRisks.ValueListItems.Add(1L, "Medium Risk");
			m_vlRisks.ValueListItems.Add(2L, "High Risk");
			m_vlRisks.ValueListItems.Add(3L, "Acceptable");
			m_vlRisks.ValueListItems.Add(4L, "Unknown");
		}

		#region Loading

		/// <summary>
		/// Rebuilds the whole page from the database and drops any unapplied grid edits; a category
		/// deletion and Reset call it, as does BeforeDisplay.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Loading software inventory...");

				LoadCategories();

				Hashlist hlSoftware = MainApp.Database.GetSoftwareWithoutLicensing();
				Hashtable htInstalls = MainApp.Database.GetSoftwareInstallCount();
				Hashtable htRisks = MainApp.Database.GetRiskMembers();
				m_hlMachines = MainApp.Database.GetMachines();

				DataTable dtSoftware = new DataTable("Software");
				dtSoftware.Columns.Add("ID", typeof(long));
				dtSoftware.Columns.Add("Name", typeof(string));
				dtSoftware.Columns.Add("Category", typeof(long));
				dtSoftware.Columns.Add("Risk", typeof(long));
				dtSoftware.Columns.Add("Installed", typeof(long));

				// Only software installed on a machine of this site is listed.
				foreach (Software software in hlSoftware.Values)
				{
					// Software with no install count is skipped; the count also fills the
					// Installed column.
					if (htInstalls.ContainsKey(software.ID) == false)
						continue;
					dtSoftware.Rows.Add(new object[] {
						software.ID,
						software.Name,
						software.SoftwareCategoryID,
						htRisks.ContainsKey(software.ID) ? (long)htRisks[software.ID] : 4L,
						(long)htInstalls[software.ID] });
				}
				// Makes every row Unchanged, so Apply sees only user edits through RowState and
				// the Original row version.
				dtSoftware.AcceptChanges();

				gridSoftware.DataSource = dtSoftware;

				UltraGridBand band = gridSoftware.DisplayLayout.Bands[0];
				band.Columns["ID"].Hidden = true;
				band.Columns["Name"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
				band.Columns["Category"].ValueList = m_vlCategories;
				band.Columns["Risk"].ValueList = m_vlRisks;
				band.Columns["Installed"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;

				lstComputers.Items.Clear();
				lblComputers.Text = "Installed on:";

				// Clearing the recorded changes stops BeforeDisplay from reloading again until a
				// new change type is recorded.
				m_hashChanged.Clear();
				m_frmMain.SetStatusBarText("");
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Runs even when loading fails, so the page always ends with Apply disabled and
				// the not-saved label hidden.
				m_bPopulated = true;
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Fills the category list of the grid and of the create/delete box.
		/// </summary>
		private void LoadCategories()
		{
			Hashlist hlCategories = MainApp.Database.GetSoftwareCategories();

			m_vlCategories.ValueListItems.Clear();
			cboCategory.Items.Clear();
			foreach (SoftwareCategory category in hlCategories.Values)
			{
				m_vlCategories.ValueListItems.Add(category.ID, category.Name);
				cboCategory.Items.Add(category.ID, category.Name);
			}
			// Empties the text box so a later create or delete does not act on stale text.
			cboCategory.Clear();
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.btnAddCategory = new Infragistics.Win.Misc.UltraButton();
			this.btnDeleteCategory = new Infragistics.Win.Misc.UltraButton();
			this.gridSoftware = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lblComputers = new System.Windows.Forms.Label();
			this.lstComputers = new System.Windows.Forms.ListBox();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page lists the software found on the computers of this site. Select a software to see the computers it is installed on; its category and risk can be changed.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(130, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Software Inventory";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// lblCategory
			// 
			this.lblCategory.Location = new System.Drawing.Point(28, 84);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(100, 20);
			this.lblCategory.TabIndex = 3;
			this.lblCategory.Text = "Category:";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboCategory
			// 
			this.cboCategory.Location = new System.Drawing.Point(132, 84);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(208, 21);
			this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboCategory.TabIndex = 4;
			this.toolTip1.SetToolTip(this.cboCategory, "Type a new category name, or choose a category to delete");
			// 
			// btnAddCategory
			// 
			this.btnAddCategory.Location = new System.Drawing.Point(348, 83);
			this.btnAddCategory.Name = "btnAddCategory";
			this.btnAddCategory.Size = new System.Drawing.Size(75, 23);
			this.btnAddCategory.TabIndex = 5;
			this.btnAddCategory.Text = "Create";
			this.toolTip1.SetToolTip(this.btnAddCategory, "Create a software category with this name");
			this.btnAddCategory.Click += new System.EventHandler(this.btnAddCategory_Click);
			// 
			// btnDeleteCategory
			// 
			this.btnDeleteCategory.Location = new System.Drawing.Point(428, 83);
			this.btnDeleteCategory.Name = "btnDeleteCategory";
			this.btnDeleteCategory.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteCategory.TabIndex = 6;
			this.btnDeleteCategory.Text = "Delete";
			this.toolTip1.SetToolTip(this.btnDeleteCategory, "Delete the software category with this name");
			this.btnDeleteCategory.Click += new System.EventHandler(this.btnDeleteCategory_Click);
			// 
			// gridSoftware
			// 
			this.gridSoftware.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridSoftware.DisplayLayout.AutoFitColumns = true;
			this.gridSoftware.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridSoftware.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridSoftware.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			this.gridSoftware.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridSoftware.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridSoftware.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.gridSoftware.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gridSoftware.Location = new System.Drawing.Point(28, 116);
			this.gridSoftware.Name = "gridSoftware";
			this.gridSoftware.Size = new System.Drawing.Size(512, 228);
			this.gridSoftware.TabIndex = 7;
			this.toolTip1.SetToolTip(this.gridSoftware, "The software of this site");
			this.gridSoftware.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridSoftware_CellChange);
			this.gridSoftware.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.gridSoftware_BeforeSelectChange);
			// 
			// lblComputers
			// 
			this.lblComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblComputers.Location = new System.Drawing.Point(28, 352);
			this.lblComputers.Name = "lblComputers";
			this.lblComputers.Size = new System.Drawing.Size(512, 16);
			this.lblComputers.TabIndex = 8;
			this.lblComputers.Text = "Installed on:";
			// 
			// lstComputers
			// 
			this.lstComputers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lstComputers.IntegralHeight = false;
			this.lstComputers.Location = new System.Drawing.Point(28, 372);
			this.lstComputers.Name = "lstComputers";
			this.lstComputers.Size = new System.Drawing.Size(512, 104);
			this.lstComputers.Sorted = true;
			this.lstComputers.TabIndex = 9;
			this.toolTip1.SetToolTip(this.lstComputers, "The computers the selected software is installed on");
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(32, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(166, 17);
			this.lblNotSaved.TabIndex = 10;
			this.lblNotSaved.Text = "Changes not yet applied";
			this.lblNotSaved.Visible = false;
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 12;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 11;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ucInventory
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.lstComputers);
			this.Controls.Add(this.lblComputers);
			this.Controls.Add(this.gridSoftware);
			this.Controls.Add(this.btnDeleteCategory);
			this.Controls.Add(this.btnAddCategory);
			this.Controls.Add(this.cboCategory);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Name = "ucInventory";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Software Inventory Report";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Events

		private void gridSoftware_CellChange(object sender, CellEventArgs e)
		{
			// Fires on any edit, even one that restores the old value; Apply then compares
			// original and current values, so such a row saves nothing.
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Lists the computers of this site the newly selected software is installed on.
		/// </summary>
		private void gridSoftware_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
		{
			try
			{
				// Group-by rows have no ID or Name cells; with single-row selection only the first
				// new row matters.
				if (e.NewSelections.Rows.Count == 0 || e.NewSelections.Rows[0].IsGroupByRow)
					return;

				UltraGridRow row = e.NewSelections.Rows[0];
				long lSoftwareID = Utils.GetLong(row.Cells["ID"].Value);

				lstComputers.Items.Clear();
				foreach (long lMachineID in MainApp.Database.GetMachinesSoftwareInstalledOn(lSoftwareID))
				{
					Machine machine = (Machine)m_hlMachines[lMachineID];
					// A machine ID missing from the cached machines is shown as the bare number.
					lstComputers.Items.Add(machine != null ? machine.Target : lMachineID.ToString());
				}
				lblComputers.Text = Utils.GetString(row.Cells["Name"].Value) + " is installed on:";
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		private void btnAddCategory_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				string strName = cboCategory.Text.Trim();
				if (strName.Length == 0)
				{
					iQMessageBox.Show(m_frmMain, "Please enter a category name", "No category name", MessageBoxButtons.OK, MessageBoxIcon.Information);
					cboCategory.Focus();
					return;
				}

				// The name is upper-cased before the lookup, so "office" and "Office" probe the
				// same key.
				if (MainApp.Database.GetSoftwareCategoriesKeyedByName().ContainsKey(strName.ToUpper()))
				{
					iQMessageBox.Show(m_frmMain, "A category already exists with this name", "Category exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
					cboCategory.Focus();
					return;
				}

				if (MainApp.Database.CreateSoftwareCategory(strName))
				{
					m_frmMain.DataChanged(DataChangeTypes.SoftwareCategories);
					// Only the category lists are reloaded, so grid edits not yet applied stay.
					LoadCategories();
					m_frmMain.SetStatusBarText("Category created successfully");
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to create the category", "Create category failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to create the category: " + ex.Message, "Create category failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnDeleteCategory_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				string strName = cboCategory.Text.Trim();
				if (strName.Length == 0)
				{
					iQMessageBox.Show(m_frmMain, "Please choose a category to delete", "No category name", MessageBoxButtons.OK, MessageBoxIcon.Information);
					cboCategory.Focus();
					return;
				}

				if (!MainApp.Database.GetSoftwareCategoriesKeyedByName().ContainsKey(strName.ToUpper()))
				{
					iQMessageBox.Show(m_frmMain, "A category does not exist with this name", "Category does not exist", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					cboCategory.Focus();
					return;
				}

				if (iQMessageBox.Show(m_frmMain, "Are you sure you wish to delete the category " + strName + "? Its software is moved to the default category.", "Delete category", MessageBoxButtons.YesNo, MessageBoxIcon.Question).Equals(DialogResult.No))
					return;

				// After a successful delete the page reloads, which also discards grid edits not
				// yet applied.
				if (MainApp.Database.DeleteSoftwareCategory(strName))
				{
					m_frmMain.DataChanged(DataChangeTypes.SoftwareCategories);
					m_frmMain.DataChanged(DataChangeTypes.Software);
					m_frmMain.SetStatusBarText("Category deleted successfully");
					// The software of the deleted category has moved, so the whole list is read
					// again.
					RefreshDetails();
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to delete the category", "Delete category failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to delete the category: " + ex.Message, "Delete category failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();
		}

		/// <summary>
		/// Saves the categories and risks changed in the grid.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Commits the cell being edited to the DataTable first; otherwise that last edit
				// would not show as Modified.
				gridSoftware.UpdateData();
				m_frmMain.SetStatusBarText("Saving software information...");

				Hashtable htCategories = new Hashtable();
				ArrayList alRisks = new ArrayList();
				DataTable dtSoftware = (DataTable)gridSoftware.DataSource;
				foreach (DataRow row in dtSoftware.Rows)
				{
					if (row.RowState != DataRowState.Modified)
						continue;
					long lSoftwareID = Utils.GetLong(row["ID"]);
					// Example: category 5 changed to 7 and back to 5 leaves the row Modified, but
					// original equals current, so nothing is sent.
					if (Utils.GetLong(row["Category", DataRowVersion.Original]) != Utils.GetLong(row["Category"]))
						htCategories[lSoftwareID] = Utils.GetLong(row["Category"]);
					if (Utils.GetLong(row["Risk", DataRowVersion.Original]) != Utils.GetLong(row["Risk"]))
						alRisks.Add(new RiskMember(lSoftwareID, Utils.GetLong(row["Risk"])));
				}

				bool bSaved = true;
				// Categories are saved first; if that fails the risk update is skipped.
				if (htCategories.Count > 0)
					bSaved = MainApp.Database.UpdateSoftwareCategories(htCategories);
				if (bSaved && alRisks.Count > 0)
					bSaved = MainApp.Database.UpdateRiskMembers(alRisks);

				// On failure AcceptChanges is not called, so the rows stay Modified and the next
				// Apply sends them again.
				if (bSaved)
				{
					if (htCategories.Count > 0)
						m_frmMain.DataChanged(DataChangeTypes.Software);
					if (alRisks.Count > 0)
						m_frmMain.DataChanged(DataChangeTypes.RiskMembers);
					// The saved values become the new originals, so a second Apply with no further
					// edits finds nothing to send.
					dtSoftware.AcceptChanges();
					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
					iQMessageBox.Show(m_frmMain, "Software information saved successfully", "Software information saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Software information saved successfully");
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to save the software information", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					m_frmMain.SetStatusBarText("Failed to save the software information");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the software information: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region NetScanPage

		internal override bool HasUnappliedChanges()
		{
			// Apply is enabled exactly while grid edits are unsaved.
			return btnApply.Enabled;
		}

		internal override void BeforeDisplay()
		{
			// Reloads on first display or when any listed change type has been recorded since the
			// last load.
			if (!m_bPopulated
				|| m_hashChanged.ContainsKey(DataChangeTypes.Site)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Software)
				|| m_hashChanged.ContainsKey(DataChangeTypes.SoftwareCategories)
				|| m_hashChanged.ContainsKey(DataChangeTypes.RiskMembers)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Risks)
				|| m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Computers))
			{
				RefreshDetails();
			}
		}

		public override bool IsPrintable()
		{
			return true;
		}

		internal override object PrintContent()
		{
			// The grid itself is handed over as the printable content.
			return gridSoftware;
		}

		#endregion
	}
}
