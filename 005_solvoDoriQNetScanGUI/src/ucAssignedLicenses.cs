/*
 * Shows the computers of the site for one software, picked through a category filter, with a tick
 * for each assigned licence. It saves changed ticks or has the database assign licences
 * automatically. BeforeDisplay calls RefreshDetails on first display or after relevant data
 * changes; RefreshDetails refills the category list, then LoadSoftware, then LoadComputers, each
 * keeping the earlier selection where it still exists. The m_bRefreshing and m_bPopulated flags
 * stop the combos' change events from reloading while lists are refilled. The Apply button's
 * enabled state serves as the unsaved-changes flag, and every load of the computers clears it.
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
	/// Assigned licences: for one software, the computers of the site and which of them hold one
	/// of its licences. Licences are assigned by ticking computers, or automatically up to a count.
	/// </summary>
	public class ucAssignedLicenses : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblCategory;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
		private System.Windows.Forms.Label lblSoftware;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSoftware;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkInstalledOnly;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkScannedOnly;
		private System.Windows.Forms.Label lblTotals;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridComputers;
		private System.Windows.Forms.Label lblAutoAssign;
		private System.Windows.Forms.NumericUpDown numAutoAssign;
		private Infragistics.Win.Misc.UltraButton btnAutoAssign;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The host form, used for the status bar, for data-change notices and as owner of message
		/// boxes.
		/// </summary>
		private frmMain m_frmMain = null;
		/// <summary>
		/// False until RefreshDetails has run once; change events before that are ignored, and
		/// BeforeDisplay forces a full load.
		/// </summary>
		private bool m_bPopulated = false;
		/// <summary>
		/// True while a combo is being refilled, so the ValueChanged handlers do not reload
		/// part-way through.
		/// </summary>
		private bool m_bRefreshing = false;
		/// <summary>
		/// The software the grid shows, set only by LoadComputers; 0 means none and disables Auto
		/// assign. Apply and Auto assign use this value rather than the combo.
		/// </summary>
		private long m_lSoftwareID = 0;

		public ucAssignedLicenses(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

		#region Loading

		/// <summary>
		/// Reloads the category and software lists, keeping the selections where they still exist,
		/// then the computers of the selected software.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			m_bRefreshing = true;
			try
			{
				// Remember the selection; if that category no longer exists, SelectedItem stays
				// null and the first item, "All", is chosen.
				object objCategory = cboCategory.Value;
				cboCategory.Items.Clear();
				cboCategory.Items.Add(0L, "All");
				foreach (SoftwareCategory category in MainApp.Database.GetSoftwareCategories().Values)
					cboCategory.Items.Add(category.ID, category.Name);
				cboCategory.Value = objCategory;
				if (cboCategory.SelectedItem == null)
					cboCategory.SelectedIndex = 0;

				LoadSoftware();

				// Clears the recorded data changes so BeforeDisplay does not reload again until a
				// new change arrives.
				m_hashChanged.Clear();
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				m_bRefreshing = false;
				// Set in finally, so even a failed refresh counts as populated and the change
				// events work afterwards.
				m_bPopulated = true;
				this.Cursor = Cursors.Default;
			}
			// The combo events were suppressed during the refresh, so the computers of the
			// selected software must be loaded here explicitly.
			LoadComputers();
		}

		private void LoadSoftware()
		{
			object objSoftware = cboSoftware.Value;
			cboSoftware.Items.Clear();
			// The category key 0 is the "All" item. If the result has no "Software" table, the
			// list stays empty.
			DataSet dsSoftware = MainApp.Database.ucAssignedLicenses_GetSoftware((int)Utils.GetLong(cboCategory.Value), chkInstalledOnly.Checked);
			if (dsSoftware.Tables.Contains("Software"))
			{
				foreach (DataRow row in dsSoftware.Tables["Software"].Rows)
					cboSoftware.Items.Add(Utils.GetLong(row["ID"]), Utils.GetString(row["Name"]));
			}
			cboSoftware.Value = objSoftware;
			// If the earlier software is gone, the first one is selected; with an empty list
			// nothing is selected and LoadComputers clears the grid.
			if (cboSoftware.SelectedItem == null && cboSoftware.Items.Count > 0)
				cboSoftware.SelectedIndex = 0;
		}

		/// <summary>
		/// Shows the computers of the selected software with a tick for each assigned licence, and
		/// the installed, licensed and assigned totals.
		/// </summary>
		private void LoadComputers()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// A value not in the list leaves SelectedItem null, which is treated as no
				// software.
				m_lSoftwareID = cboSoftware.SelectedItem == null ? 0 : Utils.GetLong(cboSoftware.Value);
				if (m_lSoftwareID == 0)
				{
					gridComputers.DataSource = null;
					lblTotals.Text = "";
					return;
				}

				long lInstalled, lLicensed, lAssigned;
				DataSet dsComputers = MainApp.Database.ucAssignedLicenses_GetMachineInfo(m_lSoftwareID, chkScannedOnly.Checked, out lInstalled, out lLicensed, out lAssigned);

				// "Licensed" holds Yes/No for an assigned licence; it becomes a tick box.
				DataTable dtComputers = dsComputers.Tables["Computers"];
				dtComputers.Columns.Add("Assigned", typeof(bool));
				foreach (DataRow row in dtComputers.Rows)
					row["Assigned"] = Utils.GetString(row["Licensed"]) == "Yes";
				// Marks every row Unchanged, so only rows the user edits later become Modified;
				// btnApply_Click relies on this.
				dtComputers.AcceptChanges();

				gridComputers.DataSource = dtComputers;

				UltraGridBand band = gridComputers.DisplayLayout.Bands[0];
				foreach (UltraGridColumn column in band.Columns)
					column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
				band.Columns["MachineID"].Hidden = true;
				band.Columns["Licensed"].Hidden = true;
				band.Columns["Assigned"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
				band.Columns["Assigned"].Header.Caption = "Licensed";

				lblTotals.Text = String.Format("Installed: {0}     Licenses: {1}     Assigned: {2}", lInstalled, lLicensed, lAssigned);
				// Presets the auto-assign count to the licence count, capped because a value above
				// Maximum throws; for example, 1,500,000 licences give 1,000,000.
				numAutoAssign.Value = Math.Min(numAutoAssign.Maximum, lLicensed);
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Runs also on the early return, so every load discards the unsaved state.
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
				btnAutoAssign.Enabled = m_lSoftwareID != 0;
				this.Cursor = Cursors.Default;
			}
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
			this.lblSoftware = new System.Windows.Forms.Label();
			this.cboSoftware = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.chkInstalledOnly = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.chkScannedOnly = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.lblTotals = new System.Windows.Forms.Label();
			this.gridComputers = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lblAutoAssign = new System.Windows.Forms.Label();
			this.numAutoAssign = new System.Windows.Forms.NumericUpDown();
			this.btnAutoAssign = new Infragistics.Win.Misc.UltraButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.numAutoAssign)).BeginInit();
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
			this.lblHeading.Text = "This page assigns the licences of a software to computers. Tick the computers that hold a licence, or assign a number of licences automatically.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(128, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Assigned Licenses";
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
			this.lblCategory.Location = new System.Drawing.Point(28, 80);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(72, 20);
			this.lblCategory.TabIndex = 3;
			this.lblCategory.Text = "Category:";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboCategory
			// 
			this.cboCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboCategory.Location = new System.Drawing.Point(104, 80);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(180, 21);
			this.cboCategory.TabIndex = 4;
			this.toolTip1.SetToolTip(this.cboCategory, "Only list the software of this category");
			this.cboCategory.ValueChanged += new System.EventHandler(this.cboCategory_ValueChanged);
			// 
			// lblSoftware
			// 
			this.lblSoftware.Location = new System.Drawing.Point(28, 108);
			this.lblSoftware.Name = "lblSoftware";
			this.lblSoftware.Size = new System.Drawing.Size(72, 20);
			this.lblSoftware.TabIndex = 6;
			this.lblSoftware.Text = "Software:";
			this.lblSoftware.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboSoftware
			// 
			this.cboSoftware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cboSoftware.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboSoftware.Location = new System.Drawing.Point(104, 108);
			this.cboSoftware.Name = "cboSoftware";
			this.cboSoftware.Size = new System.Drawing.Size(436, 21);
			this.cboSoftware.TabIndex = 7;
			this.toolTip1.SetToolTip(this.cboSoftware, "The software whose licences are assigned");
			this.cboSoftware.ValueChanged += new System.EventHandler(this.cboSoftware_ValueChanged);
			// 
			// chkInstalledOnly
			// 
			this.chkInstalledOnly.BackColor = System.Drawing.Color.Transparent;
			this.chkInstalledOnly.Checked = true;
			this.chkInstalledOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstalledOnly.Location = new System.Drawing.Point(296, 80);
			this.chkInstalledOnly.Name = "chkInstalledOnly";
			this.chkInstalledOnly.Size = new System.Drawing.Size(244, 20);
			this.chkInstalledOnly.TabIndex = 5;
			this.chkInstalledOnly.Text = "Only list installed software";
			this.chkInstalledOnly.CheckedChanged += new System.EventHandler(this.cboCategory_ValueChanged);
			// 
			// chkScannedOnly
			// 
			this.chkScannedOnly.BackColor = System.Drawing.Color.Transparent;
			this.chkScannedOnly.Location = new System.Drawing.Point(28, 136);
			this.chkScannedOnly.Name = "chkScannedOnly";
			this.chkScannedOnly.Size = new System.Drawing.Size(256, 20);
			this.chkScannedOnly.TabIndex = 8;
			this.chkScannedOnly.Text = "Only show successfully scanned computers";
			this.chkScannedOnly.CheckedChanged += new System.EventHandler(this.cboSoftware_ValueChanged);
			// 
			// lblTotals
			// 
			this.lblTotals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblTotals.Location = new System.Drawing.Point(292, 136);
			this.lblTotals.Name = "lblTotals";
			this.lblTotals.Size = new System.Drawing.Size(248, 20);
			this.lblTotals.TabIndex = 9;
			this.lblTotals.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gridComputers
			// 
			this.gridComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridComputers.DisplayLayout.AutoFitColumns = true;
			this.gridComputers.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridComputers.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridComputers.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			this.gridComputers.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridComputers.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridComputers.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gridComputers.Location = new System.Drawing.Point(28, 164);
			this.gridComputers.Name = "gridComputers";
			this.gridComputers.Size = new System.Drawing.Size(512, 280);
			this.gridComputers.TabIndex = 10;
			this.toolTip1.SetToolTip(this.gridComputers, "The computers of this site; ticked computers hold a licence");
			this.gridComputers.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridComputers_CellChange);
			// 
			// lblAutoAssign
			// 
			this.lblAutoAssign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblAutoAssign.Location = new System.Drawing.Point(28, 452);
			this.lblAutoAssign.Name = "lblAutoAssign";
			this.lblAutoAssign.Size = new System.Drawing.Size(276, 22);
			this.lblAutoAssign.TabIndex = 11;
			this.lblAutoAssign.Text = "Assign licences automatically, up to a total of:";
			this.lblAutoAssign.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numAutoAssign
			// 
			this.numAutoAssign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.numAutoAssign.Location = new System.Drawing.Point(308, 453);
			this.numAutoAssign.Maximum = new decimal(new int[] {
			1000000,
			0,
			0,
			0});
			this.numAutoAssign.Name = "numAutoAssign";
			this.numAutoAssign.Size = new System.Drawing.Size(72, 20);
			this.numAutoAssign.TabIndex = 12;
			this.toolTip1.SetToolTip(this.numAutoAssign, "The total number of licences the computers should hold");
			// 
			// btnAutoAssign
			// 
			this.btnAutoAssign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAutoAssign.Enabled = false;
			this.btnAutoAssign.Location = new System.Drawing.Point(388, 452);
			this.btnAutoAssign.Name = "btnAutoAssign";
			this.btnAutoAssign.Size = new System.Drawing.Size(88, 23);
			this.btnAutoAssign.TabIndex = 13;
			this.btnAutoAssign.Text = "Auto assign";
			this.toolTip1.SetToolTip(this.btnAutoAssign, "Assign licences to computers that have the software installed but hold no licence");
			this.btnAutoAssign.Click += new System.EventHandler(this.btnAutoAssign_Click);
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
			this.lblNotSaved.TabIndex = 14;
			this.lblNotSaved.Text = "Changes not yet applied";
			this.lblNotSaved.Visible = false;
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 16;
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
			this.btnApply.TabIndex = 15;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ucAssignedLicenses
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnAutoAssign);
			this.Controls.Add(this.numAutoAssign);
			this.Controls.Add(this.lblAutoAssign);
			this.Controls.Add(this.gridComputers);
			this.Controls.Add(this.lblTotals);
			this.Controls.Add(this.chkScannedOnly);
			this.Controls.Add(this.chkInstalledOnly);
			this.Controls.Add(this.cboSoftware);
			this.Controls.Add(this.lblSoftware);
			this.Controls.Add(this.cboCategory);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Name = "ucAssignedLicenses";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Assigned Licenses Report";
			((System.ComponentModel.ISupportInitialize)(this.numAutoAssign)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Events

		/// <summary>
		/// The category or the installed-only box changed: list the software again.
		/// </summary>
		private void cboCategory_ValueChanged(object sender, System.EventArgs e)
		{
			// Also wired to the installed-only box. Setting m_bRefreshing while LoadSoftware
			// refills the software combo keeps cboSoftware_ValueChanged from loading, so
			// LoadComputers runs once at the end.
			if (m_bRefreshing || !m_bPopulated)
				return;
			try
			{
				m_bRefreshing = true;
				LoadSoftware();
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				m_bRefreshing = false;
			}
			LoadComputers();
		}

		/// <summary>
		/// The software or the scanned-only box changed: show its computers. Ticks not yet applied
		/// are discarded.
		/// </summary>
		private void cboSoftware_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing || !m_bPopulated)
				return;
			LoadComputers();
		}

		/// <summary>
		/// Only the Assigned column is editable, so any change here is a tick.
		/// </summary>
		private void gridComputers_CellChange(object sender, CellEventArgs e)
		{
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Rereads only the computers; the category and software lists are kept.
			LoadComputers();
		}

		/// <summary>
		/// Saves the ticked computers as the full set of licence holders of the software.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Commits the edit of the active cell to the DataTable, so the last tick is
				// included.
				gridComputers.UpdateData();
				m_frmMain.SetStatusBarText("Saving assigned licenses...");

				// UpdateAssignedLicenses replaces every assignment of the software in this site, so
				// computers not shown (not scanned successfully) keep the assignment they have.
				Hashtable htAssigned = new Hashtable();
				if (chkScannedOnly.Checked)
				{
					long lInstalled, lLicensed, lAssigned;
					// Stored assignments of all computers, including those the scanned-only filter
					// hides.
					DataSet dsAll = MainApp.Database.ucAssignedLicenses_GetMachineInfo(m_lSoftwareID, false, out lInstalled, out lLicensed, out lAssigned);
					foreach (DataRow row in dsAll.Tables["Computers"].Rows)
					{
						if (Utils.GetString(row["Licensed"]) == "Yes")
							htAssigned[Utils.GetLong(row["MachineID"])] = true;
					}
				}
				// A ticked or unticked row decides over the stored assignment of the same computer.
				foreach (DataRow row in ((DataTable)gridComputers.DataSource).Rows)
				{
					long lMachineID = Utils.GetLong(row["MachineID"]);
					// With scanned-only on, an unedited row keeps its stored value and an edited
					// row takes its tick; with it off, the table is empty and every shown row
					// takes its tick.
					if (row.RowState == DataRowState.Modified || !htAssigned.ContainsKey(lMachineID))
						htAssigned[lMachineID] = Utils.GetBool(row["Assigned"]);
				}

				// Only computers mapped to true are passed; the others lose any assignment.
				ArrayList alAssigned = new ArrayList();
				foreach (long lMachineID in htAssigned.Keys)
				{
					if ((bool)htAssigned[lMachineID])
						alAssigned.Add(new AssignedLicense(m_lSoftwareID, lMachineID));
				}

				// On success, other pages are notified and the reload disables Apply. On failure,
				// the ticks and Apply stay as they are, so the user can retry.
				if (MainApp.Database.UpdateAssignedLicenses(m_lSoftwareID, alAssigned))
				{
					m_frmMain.DataChanged(DataChangeTypes.AssignedLicenses);
					iQMessageBox.Show(m_frmMain, "Assigned licenses saved successfully", "Assigned licenses saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Assigned licenses saved successfully");
					LoadComputers();
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to save the assigned licenses", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					m_frmMain.SetStatusBarText("Failed to save the assigned licenses");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the assigned licenses: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Assigns licences to computers that have the software installed and no licence yet,
		/// until the computers of the site hold the number given.
		/// </summary>
		private void btnAutoAssign_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Works on the stored assignments, not on the grid's unapplied ticks; the Maximum
				// of 1,000,000 fits in int.
				if (MainApp.Database.frmAutoAssign_AssignLicenses((int)numAutoAssign.Value, m_lSoftwareID))
				{
					m_frmMain.DataChanged(DataChangeTypes.AssignedLicenses);
					m_frmMain.SetStatusBarText("Licenses assigned automatically");
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "No licenses were assigned. The computers already hold this number of licenses, or the number is 0.", "Auto assign", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				// Reloads in both cases, which discards any unapplied ticks.
				LoadComputers();
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to assign the licenses: " + ex.Message, "Auto assign", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
			// Apply is enabled exactly while the grid holds edits made since the last load.
			return btnApply.Enabled;
		}

		internal override void BeforeDisplay()
		{
			// Reloads on first display, or when a recorded change could alter the categories,
			// software, licences, assignments or computers; other change types leave the page as
			// it is.
			if (!m_bPopulated
				|| m_hashChanged.ContainsKey(DataChangeTypes.Site)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Software)
				|| m_hashChanged.ContainsKey(DataChangeTypes.SoftwareCategories)
				|| m_hashChanged.ContainsKey(DataChangeTypes.SoftwareLicenses)
				|| m_hashChanged.ContainsKey(DataChangeTypes.AssignedLicenses)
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
			// Prints the grid as shown, including unapplied ticks.
			return gridComputers;
		}

		#endregion
	}
}
