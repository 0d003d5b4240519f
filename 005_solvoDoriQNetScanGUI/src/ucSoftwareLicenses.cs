/*
 * Lists the current site's software in an editable grid bound to a DataSet from the database, and
 * saves changed licence counts and costs. BeforeDisplay loads the grid the first time the page is
 * shown. After that it reloads only when one of the listed data-change keys is pending.
 * RefreshDetails replaces the grid's data source and then makes only Licensed and Cost editable.
 * Apply commits the grid, turns each modified row into a Software object, passes them to
 * UpdateSoftware, reports the change to the main form and reloads on success. The Apply button's
 * enabled state serves as the page's unsaved-changes flag.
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

#endregion Using Directives

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Software licensing: per software of the site its install, licence and assignment counts
	/// and cost. The licence count and the cost per licence are edited in the grid.
	/// </summary>
	public class ucSoftwareLicenses : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkInstalledOnly;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridSoftware;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Used for status bar text, change notices and as the owner of the message boxes.
		/// </summary>
		private frmMain m_frmMain = null;
		/// <summary>
		/// Set in RefreshDetails' finally block even when loading fails, so a failed first load is
		/// only retried when a change key is pending or the user presses Reset.
		/// </summary>
		private bool m_bPopulated = false;

		public ucSoftwareLicenses(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Loading software licensing...");

				// The checkbox state picks the query. Assigning a new data source throws away any
				// edits not yet applied.
				gridSoftware.DataSource = MainApp.Database.ucSoftwareLicensing_GetSoftware(chkInstalledOnly.Checked);

				UltraGridBand band = gridSoftware.DisplayLayout.Bands[0];
				// Every column is locked first and Licensed and Cost are unlocked after, so the
				// loop must stay ahead of the two AllowEdit lines.
				foreach (UltraGridColumn column in band.Columns)
					column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
				// ID and Category are hidden but stay in the table, because Apply reads them back
				// to build each Software object.
				band.Columns["ID"].Hidden = true;
				band.Columns["Category"].Hidden = true;
				band.Columns["Risk"].Hidden = true;
				band.Columns["Licensed"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
				band.Columns["Cost"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;

				// Clearing the pending change keys stops BeforeDisplay from reloading again until
				// a new change is reported.
				m_hashChanged.Clear();
				m_frmMain.SetStatusBarText("");
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				m_bPopulated = true;
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
				this.Cursor = Cursors.Default;
			}
		}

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
			this.chkInstalledOnly = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.gridSoftware = new Infragistics.Win.UltraWinGrid.UltraGrid();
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
			this.lblHeading.Text = "This page shows how many licences are held for each software of this site. Enter the licence count and the cost per licence in the grid.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(126, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Software Licenses";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// chkInstalledOnly
			// 
			this.chkInstalledOnly.BackColor = System.Drawing.Color.Transparent;
			this.chkInstalledOnly.Checked = true;
			this.chkInstalledOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInstalledOnly.Location = new System.Drawing.Point(28, 80);
			this.chkInstalledOnly.Name = "chkInstalledOnly";
			this.chkInstalledOnly.Size = new System.Drawing.Size(320, 20);
			this.chkInstalledOnly.TabIndex = 3;
			this.chkInstalledOnly.Text = "Only show software installed on computers of this site";
			this.chkInstalledOnly.CheckedChanged += new System.EventHandler(this.chkInstalledOnly_CheckedChanged);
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
			this.gridSoftware.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gridSoftware.Location = new System.Drawing.Point(28, 108);
			this.gridSoftware.Name = "gridSoftware";
			this.gridSoftware.Size = new System.Drawing.Size(512, 368);
			this.gridSoftware.TabIndex = 4;
			this.toolTip1.SetToolTip(this.gridSoftware, "The licensing of the software of this site");
			this.gridSoftware.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridSoftware_CellChange);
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
			this.lblNotSaved.TabIndex = 5;
			this.lblNotSaved.Text = "Changes not yet applied";
			this.lblNotSaved.Visible = false;
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 7;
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
			this.btnApply.TabIndex = 6;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ucSoftwareLicenses
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.gridSoftware);
			this.Controls.Add(this.chkInstalledOnly);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Name = "ucSoftwareLicenses";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Software Licenses Report";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Events

		private void gridSoftware_CellChange(object sender, CellEventArgs e)
		{
			// Any cell edit marks the page dirty, even if the value is typed back to what it was;
			// only a reload turns this off.
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Reloads the list; edits not yet applied are discarded.
		/// </summary>
		private void chkInstalledOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			// This guard stops a checkbox toggle from loading the grid before BeforeDisplay has
			// done the first load.
			if (m_bPopulated)
				RefreshDetails();
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();
		}

		/// <summary>
		/// Saves the licence count and cost of every changed row. A row set to 0 licences at cost 0
		/// removes its licensing entry.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Commits the cell still being edited to its DataRow; without this, that row would
				// not be marked Modified and its edit would be skipped.
				gridSoftware.UpdateData();
				m_frmMain.SetStatusBarText("Saving software licenses...");

				ArrayList alSoftware = new ArrayList();
				// The data source is the DataSet set in RefreshDetails. Any other type would make
				// the cast throw, and the catch below reports it.
				DataTable dtSoftware = ((DataSet)gridSoftware.DataSource).Tables["Software"];
				foreach (DataRow row in dtSoftware.Rows)
				{
					// Only modified rows are sent. Editing one row's Licensed from 5 to 10
					// produces a one-item list.
					if (row.RowState != DataRowState.Modified)
						continue;
					// The category goes back unchanged, as UpdateSoftware also writes it.
					alSoftware.Add(new Software(
						Utils.GetLong(row["ID"]),
						Utils.GetString(row["Name"]),
						Utils.GetLong(row["Licensed"]),
						Utils.GetDouble(row["Cost"]),
						Utils.GetLong(row["Category"])));
				}

				// The grid is reloaded only on success. On a false return the edits stay in the
				// grid and Apply stays on.
				if (MainApp.Database.UpdateSoftware(alSoftware))
				{
					m_frmMain.DataChanged(DataChangeTypes.SoftwareLicenses);
					iQMessageBox.Show(m_frmMain, "Software licenses saved successfully", "Software licenses saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Software licenses saved successfully");
					// Reloading recalculates the cost to license from what was stored.
					RefreshDetails();
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to save the software licenses", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					m_frmMain.SetStatusBarText("Failed to save the software licenses");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the software licenses: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
			return btnApply.Enabled;
		}

		internal override void BeforeDisplay()
		{
			// The grid reloads on first display or when any listed change key is pending; other
			// keys, such as Settings, leave the grid as it is.
			if (!m_bPopulated
				|| m_hashChanged.ContainsKey(DataChangeTypes.Site)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Software)
				|| m_hashChanged.ContainsKey(DataChangeTypes.SoftwareLicenses)
				|| m_hashChanged.ContainsKey(DataChangeTypes.AssignedLicenses)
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
			// The grid control itself is handed over for printing, so the printout shows the
			// grid's current rows and columns.
			return gridSoftware;
		}

		#endregion
	}
}
