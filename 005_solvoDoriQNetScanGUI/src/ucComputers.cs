/*
 * Shows the scanned computers in a grouped grid and lets the user pick which ones are under change
 * management, delete all stored data for one computer, export the grid to Excel and show or hide
 * columns. BeforeDisplay decides when to reload, and RefreshDetails fetches a DataSet through a
 * progress dialog and binds it to both the grid and the delete combo. Editing a Monitor cell or
 * either checkbox marks the page unsaved by showing lblNotSaved and enabling btnApply, which
 * HasUnappliedChanges reports. btnApply_Click writes the two settings and the monitored IDs back
 * to the database. While m_bRefreshing is set, the checkbox handlers ignore the state changes that
 * RefreshDetails makes in code.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;
using Infragistics.Shared;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Summary description for ucComputers.
	/// </summary>
	public class ucComputers : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
		private solvoDor.iQNetScan.PictureButton picExcel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private Infragistics.Win.Misc.UltraLabel lblCategory;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ToolTip toolTip1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDelete;
		private solvoDor.iQNetScan.PictureButton picDeleteComputer;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridComputers;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkChangeManagementNew;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkChangeManagement;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource1;
		private DataSet m_dsComputers = new DataSet();
		private System.Windows.Forms.ContextMenu gridMenu;
		private System.Windows.Forms.MenuItem mnuExpand;
		private System.Windows.Forms.MenuItem mnuCollapse;
		private frmMain m_frmMain = null;  // The main form...
		/// <summary>
		/// Set by gridComputers_MouseDown to the ID cell of the row whose Name cell was pressed,
		/// and reset to null on every other press.
		/// </summary>
		private UltraGridCell m_cellActiveComputer = null;  // Currently click computer cell
		private solvoDor.iQNetScan.PictureButton picRefreshComputers;
		/// <summary>
		/// Set only by BeforeDisplay, so the page loads on first display even when no data-change
		/// flag is pending.
		/// </summary>
		private Boolean m_bPopulated = false;  // Prevent populating twice
		/// <summary>
		/// True for the whole of RefreshDetails; the two CheckedChanged handlers return at once
		/// while it is set, so loading the saved settings neither marks the page unsaved nor
		/// overwrites the Monitor cells.
		/// </summary>
		private Boolean m_bRefreshing = false;  // Prevent events when refreshing
		private System.Windows.Forms.MenuItem mnuColumns;
		private System.Windows.Forms.MenuItem mnuDomainCol;
		private System.Windows.Forms.MenuItem mnuNameCol;
		private System.Windows.Forms.MenuItem mnuUsernameCol;
		private System.Windows.Forms.MenuItem mnuCPUCol;
		private System.Windows.Forms.MenuItem mnuRAMCol;
		private System.Windows.Forms.MenuItem mnuOSCol;
		private System.Windows.Forms.MenuItem mnuSPCol;
		private System.Windows.Forms.MenuItem mnuIPCol;
		private System.Windows.Forms.MenuItem mnuSerialCol;
		private System.Windows.Forms.MenuItem mnuScanDateCol;
		private System.Windows.Forms.MenuItem mnuStatusCol;
		private System.Windows.Forms.MenuItem mnuSubStatusCol;
		private System.Windows.Forms.MenuItem mnuErrorCol;
		private System.Windows.Forms.MenuItem mnuElapsedCol;
		private System.Windows.Forms.MenuItem mnuAttemptsCol;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The main form is kept for the status bar, the wait cursor, message box ownership and
		/// navigation to the computer detail page.
		/// </summary>
		public ucComputers(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

		/// <summary>
		/// Static callback run by frmProgress.StartBackgroupProcess; RefreshDetails casts the
		/// result to a DataSet and expects a "Computers" table with ID, Domain and Name columns.
		/// </summary>
		private static object ucComputers_GetComputers()
		{
			return MainApp.Database.ucComputers_GetComputers();
		}


		// Refresh details
		private void RefreshDetails(Boolean Reset)
		{
			// Reloads the grid from the database; Reset true also reloads both checkboxes from
			// settings, clears grouping, reapplies the default sort and grouping, expands all rows
			// and clears the delete selection, while Reset false keeps the user's grouping. Any
			// exception is traced and swallowed, and the finally block always clears the unsaved
			// state.
			m_frmMain.SetStatusBarText("Loading computer information...");

			try
			{
				m_bRefreshing = true;
				m_frmMain.Cursor = Cursors.WaitCursor;
				this.Cursor = Cursors.WaitCursor;
				
				// Get settings
				Setting set;
				if (Reset)
				{
					// A stored value of "Y" checks the box; any other value, or a missing setting,
					// leaves it unchecked.
					set = MainApp.Database.GetSetting("MONITOR_ALL");
					if (set != null)
					{
						chkChangeManagement.CheckState = 
							(set.ParamValue == "Y" ? 
							CheckState.Checked : CheckState.Unchecked);
					}
					else
					{
						chkChangeManagement.CheckState = CheckState.Unchecked;
					}

					set = MainApp.Database.GetSetting("MONITOR_NEW");
					if (set != null)
					{
						chkChangeManagementNew.CheckState = 
							(set.ParamValue == "Y" ? 
							CheckState.Checked : CheckState.Unchecked);
					}
					else
					{
						chkChangeManagementNew.CheckState = CheckState.Unchecked;
					}
					// Matches chkChangeManagement_CheckedChanged, where "new only" cannot be
					// chosen while all computers are monitored.
					chkChangeManagementNew.Enabled = chkChangeManagement.CheckState != CheckState.Checked;

					// Grouping is cleared before rebinding so that the Domain and Status group-bys
					// added below are not stacked on the old ones.
					gridComputers.DisplayLayout.Bands[0].ClearGroupByColumns();
				}

				// Get computers
				DataSet set1 = (DataSet)frmProgress.StartBackgroupProcess(this, "Loading scanned computers", new frmProgress.LoadingCallback(ucComputers_GetComputers));
				// Rebinding to the DataSet replaces the designer's ultraDataSource1 as the grid's
				// source.
				gridComputers.DataSource = set1;

				// Update delete computer combobox
				cboDelete.Items.Clear();
				// The combo is rebuilt on every refresh so that deleted computers drop out; each
				// item's value is the ID and its text is Domain\Name, for example domain CORP and
				// name PC1 give "CORP\PC1".
				foreach (DataRow r in set1.Tables["Computers"].Rows)
				{
					Int32 ID = Convert.ToInt32(r["ID"]);
					string Name = Convert.ToString(r["Domain"]) + @"\" + Convert.ToString(r["Name"]);
					cboDelete.Items.Add(ID, Name);
				}

				// Column formatting
				gridComputers.DisplayLayout.Bands[0].Columns["ID"].Hidden = true;
				// gridComputers_InitializeGroupByRow recognises Monitor groups by this "CM"
				// caption.
				gridComputers.DisplayLayout.Bands[0].Columns["Monitor"].Header.Caption = "CM";
				gridComputers.DisplayLayout.Bands[0].ScrollTipField = "Name";

				// Group column control
				gridComputers.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
				// Columns used for grouping are hidden from the row area, which gridMenu_Popup
				// takes into account.
				gridComputers.DisplayLayout.Override.GroupByColumnsHidden = DefaultableBoolean.True;

				if (Reset)
				{
					// Sort columns
					this.gridComputers.DisplayLayout.Bands[0].SortedColumns.Add("Domain", false, true);
					// Adds Domain as an ascending group-by and Status as a descending group-by,
					// giving the default outline of domain, then status.
					this.gridComputers.DisplayLayout.Bands[0].SortedColumns.Add("Status", true, true);

					// Expand computers
					this.gridComputers.Rows.ExpandAll(true);
					

					// Computers to delete
					cboDelete.Clear();
					cboDelete.Enabled = true;
					picDeleteComputer.Enabled = true;
				}
				
				// Scan Date cells cannot be activated, but their disabled colours are set to white
				// and black so they still look like normal cells.
				this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
				this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].CellAppearance.BackColorDisabled = Color.White;
				this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].CellAppearance.ForeColorDisabled = Color.Black;
			}
			catch(Exception caught)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, caught);
			}
			finally
			{
				// These run even after a failed load, so the cursors, status bar and refresh flag
				// are always restored; disabling Apply means any unapplied Monitor edits are
				// dropped with the reload.
				this.gridComputers.Visible = true;
				this.m_frmMain.Cursor = Cursors.Default;
				this.Cursor = Cursors.Default;
				this.lblNotSaved.Visible = false;
				this.btnApply.Enabled = false;
				m_frmMain.SetStatusBarText("");
				m_bRefreshing = false;
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container that owns the tooltip.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucComputers));
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Monitor");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Domain");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CPU");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RAM");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OS", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SP");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IP Address");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Username");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Serial");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Scan Date");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sub Status");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Elapsed");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Attempts");
			Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn123 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn124 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Monitor");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn125 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Domain");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn126 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Name");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn127 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("CPU");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn128 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RAM");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn129 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OS");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn130 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("SP");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn131 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("IP Address");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn132 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Username");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn133 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Serial");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn134 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Scan Date");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn135 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Status");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn136 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Sub Status");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn137 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Error");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn138 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Elapsed");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn139 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Attempts");
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.gridComputers = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.gridMenu = new System.Windows.Forms.ContextMenu();
			this.mnuExpand = new System.Windows.Forms.MenuItem();
			this.mnuCollapse = new System.Windows.Forms.MenuItem();
			this.mnuColumns = new System.Windows.Forms.MenuItem();
			this.mnuDomainCol = new System.Windows.Forms.MenuItem();
			this.mnuNameCol = new System.Windows.Forms.MenuItem();
			this.mnuUsernameCol = new System.Windows.Forms.MenuItem();
			this.mnuCPUCol = new System.Windows.Forms.MenuItem();
			this.mnuRAMCol = new System.Windows.Forms.MenuItem();
			this.mnuOSCol = new System.Windows.Forms.MenuItem();
			this.mnuSPCol = new System.Windows.Forms.MenuItem();
			this.mnuIPCol = new System.Windows.Forms.MenuItem();
			this.mnuSerialCol = new System.Windows.Forms.MenuItem();
			this.mnuStatusCol = new System.Windows.Forms.MenuItem();
			this.mnuSubStatusCol = new System.Windows.Forms.MenuItem();
			this.mnuErrorCol = new System.Windows.Forms.MenuItem();
			this.mnuScanDateCol = new System.Windows.Forms.MenuItem();
			this.mnuElapsedCol = new System.Windows.Forms.MenuItem();
			this.mnuAttemptsCol = new System.Windows.Forms.MenuItem();
			this.ultraDataSource1 = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
			this.picExcel = new solvoDor.iQNetScan.PictureButton();
			this.label2 = new System.Windows.Forms.Label();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.cboDelete = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteComputer = new solvoDor.iQNetScan.PictureButton();
			this.lblCategory = new Infragistics.Win.Misc.UltraLabel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.picRefreshComputers = new solvoDor.iQNetScan.PictureButton();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.chkChangeManagementNew = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.chkChangeManagement = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.gridComputers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDelete)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(561, 28);
			this.lblHeading.TabIndex = 9;
			this.lblHeading.Text = "This page details the computers that have been discovered and shows information" +
				" about the hardware and operating system.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(78, 19);
			this.lblTitle.TabIndex = 8;
			this.lblTitle.Text = "Computers";
			// 
			// picTitle
			// 
			this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picTitle.TabIndex = 5;
			this.picTitle.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(28, 72);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(637, 2);
			this.pictureBox4.TabIndex = 28;
			this.pictureBox4.TabStop = false;
			// 
			// gridComputers
			// 
			this.gridComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridComputers.ContextMenu = this.gridMenu;
			this.gridComputers.Cursor = System.Windows.Forms.Cursors.Hand;
			this.gridComputers.DataSource = this.ultraDataSource1;
			appearance23.BackColor = System.Drawing.Color.Transparent;
			appearance23.BackColor2 = System.Drawing.Color.Transparent;
			appearance23.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			this.gridComputers.DisplayLayout.Appearance = appearance23;
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn1.Hidden = true;
			ultraGridColumn1.Width = 26;
			ultraGridColumn2.Header.Caption = "CM";
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn2.Width = 29;
			ultraGridColumn3.Header.VisiblePosition = 2;
			ultraGridColumn3.Width = 105;
			ultraGridColumn4.Header.VisiblePosition = 3;
			ultraGridColumn4.Width = 97;
			ultraGridColumn5.Header.VisiblePosition = 5;
			ultraGridColumn5.Width = 47;
			ultraGridColumn6.Header.VisiblePosition = 6;
			ultraGridColumn6.Width = 48;
			ultraGridColumn7.Header.VisiblePosition = 7;
			ultraGridColumn7.Width = 121;
			ultraGridColumn8.Header.VisiblePosition = 8;
			ultraGridColumn8.Width = 39;
			ultraGridColumn9.Header.Caption = "IP Addresses";
			ultraGridColumn9.Header.VisiblePosition = 9;
			ultraGridColumn9.Width = 109;
			ultraGridColumn10.Header.VisiblePosition = 4;
			ultraGridColumn10.Width = 87;
			ultraGridColumn11.Header.VisiblePosition = 10;
			ultraGridColumn11.Hidden = true;
			ultraGridColumn11.Width = 125;
			ultraGridColumn12.Header.Caption = "Last Scan";
			ultraGridColumn12.Header.VisiblePosition = 14;
			ultraGridColumn12.Width = 76;
			ultraGridColumn13.Header.VisiblePosition = 11;
			ultraGridColumn13.Width = 88;
			ultraGridColumn14.Header.VisiblePosition = 12;
			ultraGridColumn14.Width = 78;
			ultraGridColumn15.Header.VisiblePosition = 13;
			ultraGridColumn15.Width = 103;
			ultraGridColumn16.Header.VisiblePosition = 15;
			ultraGridColumn16.Width = 54;
			ultraGridColumn17.Header.VisiblePosition = 16;
			ultraGridColumn17.Hidden = true;
			ultraGridColumn17.Width = 61;
			ultraGridBand1.Columns.AddRange(new object[] {
															 ultraGridColumn1,
															 ultraGridColumn2,
															 ultraGridColumn3,
															 ultraGridColumn4,
															 ultraGridColumn5,
															 ultraGridColumn6,
															 ultraGridColumn7,
															 ultraGridColumn8,
															 ultraGridColumn9,
															 ultraGridColumn10,
															 ultraGridColumn11,
															 ultraGridColumn12,
															 ultraGridColumn13,
															 ultraGridColumn14,
															 ultraGridColumn15,
															 ultraGridColumn16,
															 ultraGridColumn17});
			this.gridComputers.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.gridComputers.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.gridComputers.DisplayLayout.InterBandSpacing = 1;
			this.gridComputers.DisplayLayout.MaxRowScrollRegions = 1;
			this.gridComputers.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridComputers.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.gridComputers.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridComputers.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
			this.gridComputers.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			appearance24.BackColor = System.Drawing.Color.Transparent;
			this.gridComputers.DisplayLayout.Override.CardAreaAppearance = appearance24;
			appearance25.BackColor = System.Drawing.Color.White;
			appearance25.BackColor2 = System.Drawing.Color.FloralWhite;
			appearance25.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.gridComputers.DisplayLayout.Override.CellAppearance = appearance25;
			appearance26.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance26.BackColor2 = System.Drawing.Color.White;
			appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance26.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance26.FontData.BoldAsString = "True";
			appearance26.FontData.SizeInPoints = 10F;
			this.gridComputers.DisplayLayout.Override.GroupByRowAppearance = appearance26;
			appearance27.BackColor = System.Drawing.Color.FloralWhite;
			appearance27.BackColor2 = System.Drawing.Color.PapayaWhip;
			appearance27.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalBump;
			appearance27.FontData.BoldAsString = "True";
			appearance27.FontData.ItalicAsString = "False";
			appearance27.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			appearance27.TextHAlign = Infragistics.Win.HAlign.Left;
			appearance27.ThemedElementAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			this.gridComputers.DisplayLayout.Override.HeaderAppearance = appearance27;
			this.gridComputers.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			appearance28.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
			this.gridComputers.DisplayLayout.Override.RowAppearance = appearance28;
			appearance29.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.gridComputers.DisplayLayout.Override.RowSelectorAppearance = appearance29;
			this.gridComputers.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance30.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.gridComputers.DisplayLayout.Override.SelectedCellAppearance = appearance30;
			appearance31.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance31.BackColor2 = System.Drawing.Color.BlanchedAlmond;
			appearance31.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance31.ForeColor = System.Drawing.Color.Black;
			this.gridComputers.DisplayLayout.Override.SelectedRowAppearance = appearance31;
			this.gridComputers.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.gridComputers.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.gridComputers.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.gridComputers.DisplayLayout.RowConnectorColor = System.Drawing.SystemColors.ControlDarkDark;
			this.gridComputers.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Dashed;
			this.gridComputers.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.gridComputers.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridComputers.Location = new System.Drawing.Point(20, 180);
			this.gridComputers.Name = "gridComputers";
			this.gridComputers.Size = new System.Drawing.Size(645, 320);
			this.gridComputers.TabIndex = 9;
			this.toolTip1.SetToolTip(this.gridComputers, "Computer summary information");
			this.gridComputers.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridComputers_CellChange);
			this.gridComputers.DoubleClick += new System.EventHandler(this.gridComputers_DoubleClick);
			this.gridComputers.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridComputers_BeforeEnterEditMode);
			this.gridComputers.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridComputers_MouseDown);
			this.gridComputers.InitializeGroupByRow += new Infragistics.Win.UltraWinGrid.InitializeGroupByRowEventHandler(this.gridComputers_InitializeGroupByRow);
			// 
			// gridMenu
			// 
			this.gridMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuExpand,
																					 this.mnuCollapse,
																					 this.mnuColumns});
			this.gridMenu.Popup += new System.EventHandler(this.gridMenu_Popup);
			// 
			// mnuExpand
			// 
			this.mnuExpand.Index = 0;
			this.mnuExpand.Text = "Expand All";
			this.mnuExpand.Click += new System.EventHandler(this.mnuExpand_Click);
			// 
			// mnuCollapse
			// 
			this.mnuCollapse.Index = 1;
			this.mnuCollapse.Text = "Collapse All";
			this.mnuCollapse.Click += new System.EventHandler(this.mnuCollapse_Click);
			// 
			// mnuColumns
			// 
			this.mnuColumns.Index = 2;
			this.mnuColumns.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuDomainCol,
																					   this.mnuNameCol,
																					   this.mnuUsernameCol,
																					   this.mnuCPUCol,
																					   this.mnuRAMCol,
																					   this.mnuOSCol,
																					   this.mnuSPCol,
																					   this.mnuIPCol,
																					   this.mnuSerialCol,
																					   this.mnuStatusCol,
																					   this.mnuSubStatusCol,
																					   this.mnuErrorCol,
																					   this.mnuScanDateCol,
																					   this.mnuElapsedCol,
																					   this.mnuAttemptsCol});
			this.mnuColumns.Text = "Columns";
			// 
			// mnuDomainCol
			// 
			this.mnuDomainCol.Checked = true;
			this.mnuDomainCol.Index = 0;
			this.mnuDomainCol.Text = "Domain";
			this.mnuDomainCol.Click += new System.EventHandler(this.mnuDomainCol_Click);
			// 
			// mnuNameCol
			// 
			this.mnuNameCol.Checked = true;
			this.mnuNameCol.Index = 1;
			this.mnuNameCol.Text = "Name";
			this.mnuNameCol.Click += new System.EventHandler(this.mnuNameCol_Click);
			// 
			// mnuUsernameCol
			// 
			this.mnuUsernameCol.Checked = true;
			this.mnuUsernameCol.Index = 2;
			this.mnuUsernameCol.Text = "Username";
			this.mnuUsernameCol.Click += new System.EventHandler(this.mnuUsernameCol_Click);
			// 
			// mnuCPUCol
			// 
			this.mnuCPUCol.Checked = true;
			this.mnuCPUCol.Index = 3;
			this.mnuCPUCol.Text = "CPU";
			this.mnuCPUCol.Click += new System.EventHandler(this.mnuCPUCol_Click);
			// 
			// mnuRAMCol
			// 
			this.mnuRAMCol.Checked = true;
			this.mnuRAMCol.Index = 4;
			this.mnuRAMCol.Text = "RAM";
			this.mnuRAMCol.Click += new System.EventHandler(this.mnuRAMCol_Click);
			// 
			// mnuOSCol
			// 
			this.mnuOSCol.Checked = true;
			this.mnuOSCol.Index = 5;
			this.mnuOSCol.Text = "OS";
			this.mnuOSCol.Click += new System.EventHandler(this.mnuOSCol_Click);
			// 
			// mnuSPCol
			// 
			this.mnuSPCol.Checked = true;
			this.mnuSPCol.Index = 6;
			this.mnuSPCol.Text = "SP";
			this.mnuSPCol.Click += new System.EventHandler(this.mnuSPCol_Click);
			// 
			// mnuIPCol
			// 
			this.mnuIPCol.Checked = true;
			this.mnuIPCol.Index = 7;
			this.mnuIPCol.Text = "IP Addresses";
			this.mnuIPCol.Click += new System.EventHandler(this.mnuIPCol_Click);
			// 
			// mnuSerialCol
			// 
			this.mnuSerialCol.Index = 8;
			this.mnuSerialCol.Text = "Serial";
			this.mnuSerialCol.Click += new System.EventHandler(this.mnuSerialCol_Click);
			// 
			// mnuStatusCol
			// 
			this.mnuStatusCol.Checked = true;
			this.mnuStatusCol.Index = 9;
			this.mnuStatusCol.Text = "Status";
			this.mnuStatusCol.Click += new System.EventHandler(this.mnuStatusCol_Click);
			// 
			// mnuSubStatusCol
			// 
			this.mnuSubStatusCol.Checked = true;
			this.mnuSubStatusCol.Index = 10;
			this.mnuSubStatusCol.Text = "Sub Status";
			this.mnuSubStatusCol.Click += new System.EventHandler(this.mnuSubStatusCol_Click);
			// 
			// mnuErrorCol
			// 
			this.mnuErrorCol.Checked = true;
			this.mnuErrorCol.Index = 11;
			this.mnuErrorCol.Text = "Error";
			this.mnuErrorCol.Click += new System.EventHandler(this.mnuErrorCol_Click);
			// 
			// mnuScanDateCol
			// 
			this.mnuScanDateCol.Checked = true;
			this.mnuScanDateCol.Index = 12;
			this.mnuScanDateCol.Text = "Last Scan";
			this.mnuScanDateCol.Click += new System.EventHandler(this.mnuScanDateCol_Click);
			// 
			// mnuElapsedCol
			// 
			this.mnuElapsedCol.Checked = true;
			this.mnuElapsedCol.Index = 13;
			this.mnuElapsedCol.Text = "Elapsed";
			this.mnuElapsedCol.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// mnuAttemptsCol
			// 
			this.mnuAttemptsCol.Index = 14;
			this.mnuAttemptsCol.Text = "Attempts";
			this.mnuAttemptsCol.Click += new System.EventHandler(this.mnuAttemptsCol_Click);
			// 
			// ultraDataSource1
			// 
			ultraDataColumn123.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
			ultraDataColumn123.DataType = typeof(System.Int64);
			ultraDataColumn124.DataType = typeof(System.Boolean);
			ultraDataColumn127.DataType = typeof(System.Int32);
			ultraDataColumn128.DataType = typeof(System.Int32);
			ultraDataColumn134.DataType = typeof(System.DateTime);
			ultraDataColumn138.DataType = typeof(System.Int32);
			ultraDataColumn139.DataType = typeof(System.Int32);
			this.ultraDataSource1.Band.Columns.AddRange(new object[] {
																		 ultraDataColumn123,
																		 ultraDataColumn124,
																		 ultraDataColumn125,
																		 ultraDataColumn126,
																		 ultraDataColumn127,
																		 ultraDataColumn128,
																		 ultraDataColumn129,
																		 ultraDataColumn130,
																		 ultraDataColumn131,
																		 ultraDataColumn132,
																		 ultraDataColumn133,
																		 ultraDataColumn134,
																		 ultraDataColumn135,
																		 ultraDataColumn136,
																		 ultraDataColumn137,
																		 ultraDataColumn138,
																		 ultraDataColumn139});
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(28, 543);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
			this.lblNotSaved.TabIndex = 15;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(504, 540);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 6;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(592, 540);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 5;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// picExcel
			// 
			this.picExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.picExcel.Image = ((System.Drawing.Image)(resources.GetObject("picExcel.Image")));
			this.picExcel.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageDisabled")));
			this.picExcel.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseDown")));
			this.picExcel.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseOver")));
			this.picExcel.Location = new System.Drawing.Point(576, 505);
			this.picExcel.Name = "picExcel";
			this.picExcel.Size = new System.Drawing.Size(26, 26);
			this.picExcel.TabIndex = 10;
			this.picExcel.ToolTip = "Export the computer information to Excel";
			this.picExcel.Click += new System.EventHandler(this.picExcel_Click);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(388, 509);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(184, 16);
			this.label2.TabIndex = 16;
			this.label2.Text = "Export to Microsoft® Excel";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboDelete
			// 
			this.cboDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboDelete.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboDelete.Location = new System.Drawing.Point(360, 104);
			this.cboDelete.Name = "cboDelete";
			this.cboDelete.Size = new System.Drawing.Size(273, 21);
			this.cboDelete.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDelete.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cboDelete, "The computer which will have all stored information deleted");
			this.cboDelete.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDelete_KeyPress);
			// 
			// picDeleteComputer
			// 
			this.picDeleteComputer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteComputer.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteComputer.Image")));
			this.picDeleteComputer.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteComputer.ImageDisabled")));
			this.picDeleteComputer.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteComputer.ImageMouseDown")));
			this.picDeleteComputer.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteComputer.ImageMouseOver")));
			this.picDeleteComputer.Location = new System.Drawing.Point(641, 104);
			this.picDeleteComputer.Name = "picDeleteComputer";
			this.picDeleteComputer.Size = new System.Drawing.Size(24, 24);
			this.picDeleteComputer.TabIndex = 1;
			this.picDeleteComputer.ToolTip = "Delete the information for the selected computer";
			this.picDeleteComputer.Click += new System.EventHandler(this.picDeleteComputer_Click);
			// 
			// lblCategory
			// 
			this.lblCategory.AutoSize = true;
			this.lblCategory.BackColor = System.Drawing.Color.Transparent;
			this.lblCategory.Location = new System.Drawing.Point(28, 108);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(285, 14);
			this.lblCategory.TabIndex = 11;
			this.lblCategory.Text = "Select the computer for which to discard all information : ";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(28, 92);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(637, 4);
			this.pictureBox2.TabIndex = 47;
			this.pictureBox2.TabStop = false;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(24, 84);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(147, 19);
			this.label3.TabIndex = 10;
			this.label3.Text = "Change Management";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(24, 164);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(637, 4);
			this.pictureBox1.TabIndex = 51;
			this.pictureBox1.TabStop = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(24, 156);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(139, 19);
			this.label4.TabIndex = 13;
			this.label4.Text = "Computer Summary";
			// 
			// picRefreshComputers
			// 
			this.picRefreshComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.picRefreshComputers.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.Image")));
			this.picRefreshComputers.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageDisabled")));
			this.picRefreshComputers.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseDown")));
			this.picRefreshComputers.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseOver")));
			this.picRefreshComputers.Location = new System.Drawing.Point(628, 508);
			this.picRefreshComputers.Name = "picRefreshComputers";
			this.picRefreshComputers.Size = new System.Drawing.Size(26, 26);
			this.picRefreshComputers.TabIndex = 62;
			this.picRefreshComputers.ToolTip = "";
			this.toolTip1.SetToolTip(this.picRefreshComputers, "Delete an IP based member to the group");
			this.picRefreshComputers.Click += new System.EventHandler(this.picRefreshComputers_Click);
			// 
			// ultraLabel1
			// 
			this.ultraLabel1.AutoSize = true;
			this.ultraLabel1.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel1.Location = new System.Drawing.Point(28, 132);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(289, 14);
			this.ultraLabel1.TabIndex = 12;
			this.ultraLabel1.Text = "Computers to be monitored under change management : ";
			// 
			// chkChangeManagementNew
			// 
			this.chkChangeManagementNew.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.chkChangeManagementNew.Enabled = false;
			this.chkChangeManagementNew.Location = new System.Drawing.Point(456, 132);
			this.chkChangeManagementNew.Name = "chkChangeManagementNew";
			this.chkChangeManagementNew.Size = new System.Drawing.Size(124, 20);
			this.chkChangeManagementNew.TabIndex = 3;
			this.chkChangeManagementNew.Text = "New computers only";
			this.chkChangeManagementNew.CheckedChanged += new System.EventHandler(this.chkChangeManagementNew_CheckedChanged);
			// 
			// chkChangeManagement
			// 
			this.chkChangeManagement.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.chkChangeManagement.Location = new System.Drawing.Point(364, 132);
			this.chkChangeManagement.Name = "chkChangeManagement";
			this.chkChangeManagement.Size = new System.Drawing.Size(100, 20);
			this.chkChangeManagement.TabIndex = 2;
			this.chkChangeManagement.Text = "All computers";
			this.chkChangeManagement.CheckedChanged += new System.EventHandler(this.chkChangeManagement_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(20, 508);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(296, 16);
			this.label1.TabIndex = 63;
			this.label1.Text = "Right click on the grid above to show/hide columns";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ucComputers
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.picRefreshComputers,
																		  this.gridComputers,
																		  this.chkChangeManagementNew,
																		  this.chkChangeManagement,
																		  this.ultraLabel1,
																		  this.label4,
																		  this.label3,
																		  this.cboDelete,
																		  this.picDeleteComputer,
																		  this.lblCategory,
																		  this.picExcel,
																		  this.lblNotSaved,
																		  this.btnApply,
																		  this.btnReset,
																		  this.pictureBox4,
																		  this.lblHeading,
																		  this.lblTitle,
																		  this.picTitle,
																		  this.label2,
																		  this.pictureBox1,
																		  this.pictureBox2});
			this.Name = "ucComputers";
			this.Size = new System.Drawing.Size(689, 581);
			this.Tag = "iQNetScan Computers Report";
			this.Load += new System.EventHandler(this.ucComputers_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridComputers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDelete)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// AllowUpdate is True for the whole layout, so this cancel is the only thing that limits
		/// editing to the Monitor checkbox column.
		/// </summary>
		private void gridComputers_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Prevent edit mode for all but monitor column
			if (!gridComputers.ActiveCell.Column.Key.Equals("Monitor"))
			{
				e.Cancel = true;
			}
		}


		// User has clicked all computers
		private void chkChangeManagement_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ignored while RefreshDetails sets the checkbox from the stored setting.
			if (m_bRefreshing)
				return;

			// Check all computers
			foreach(UltraGridRow r in this.gridComputers.Rows.GetAllNonGroupByRows())
			{
				// Copies the checkbox state to every data row, including rows nested inside
				// group-by rows.
				r.Cells["Monitor"].Value = this.chkChangeManagement.Checked;
			}

			// The two checkboxes are exclusive; when "All" is checked, "New only" is cleared and
			// disabled below.
			if (chkChangeManagement.Checked)
				chkChangeManagementNew.Checked = false;

			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
			chkChangeManagementNew.Enabled = !chkChangeManagement.Checked;
		}


		// User has clicked new computers
		private void chkChangeManagementNew_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshing)
				return;

			// Unchecking "All" here runs chkChangeManagement_CheckedChanged, which also sets every
			// row's Monitor value to false and re-enables this box.
			if (chkChangeManagementNew.Checked)
				chkChangeManagement.Checked = false;

			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}


		// User has clicked the Excel button
		private void picExcel_Click(object sender, System.EventArgs e)
		{							
			
			// Any failure in the dialog or the export is shown to the user instead of being
			// traced.
			try 
			{
				this.saveFileDialog1.Title = "Export to Excel";
				this.saveFileDialog1.FileName = "Book1.xls";
				this.saveFileDialog1.Filter = "Microsoft Office Excel Workbook (*.xls)|*.xls";
				if (this.saveFileDialog1.ShowDialog() == DialogResult.OK) 
				{
					// Export
					this.ultraGridExcelExporter1.Export(this.gridComputers, this.saveFileDialog1.FileName);
				}
				// After each attempt, whether or not the user confirmed the dialog, the used
				// exporter is replaced with a new one.
				ultraGridExcelExporter1 = new UltraGridExcelExporter();
			}
			catch(Exception caught)
			{
				iQMessageBox.Show(m_frmMain, "Error exporting to Excel : " + caught.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		// User has clicked Reset button
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Reset formatting
			this.gridComputers.DisplayLayout.Bands.Layout.ClearGroupByColumns();
			// Restores the default column set, in which every column is visible except Serial and
			// Attempts, and removes all column filters.
			foreach (UltraGridBand b in this.gridComputers.DisplayLayout.Bands)
			{
				foreach (UltraGridColumn cl in b.Columns)
				{
					if((cl.Key != "Serial") && (cl.Key != "Attempts"))
					cl.Hidden = false;
					else
					cl.Hidden = true;
				}
				b.ColumnFilters.ClearAllFilters();
			}
			// Keeps the Columns menu check marks in step with the visibility set above by matching
			// on menu text; Serial and Attempts end up unchecked.
			foreach (MenuItem item in this.gridMenu.MenuItems)
			{
				if (item.Text == "Columns")
				{
					foreach (MenuItem child in item.MenuItems)
					{
						if((child.Text != "Serial") && (child.Text != "Attempts"))
						child.Checked = true;
						else
						child.Checked = false;
					}
				}
			}

			// Reload!
			RefreshDetails(true);
			// RefreshDetails(true) has already reloaded settings, grouping and data; this repaints
			// the control.
			this.Refresh();
		}


		// User clicks delete computer button
		private void picDeleteComputer_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// With nothing selected, the user is prompted and focus returns to the combo, and
				// the finally block still restores the cursor.
				if (cboDelete.SelectedItem == null)
				{
					iQMessageBox.Show(m_frmMain, "Please select a computer", "No computer selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Please select a computer to delete");
					cboDelete.Focus();
					return;
				}

				// Get computer ID
				Int64 MachineID = Convert.ToInt64(cboDelete.SelectedItem.DataValue);

				// Delete machine
				m_frmMain.SetStatusBarText("Deleting computer...");
				// DeleteMachine reports success as a bool. On success, DataChanged(Computers)
				// notifies the main form, and the grid then reloads without resetting the
				// grouping.
				if (MainApp.Database.DeleteMachine(MachineID))
				{
					this.m_frmMain.DataChanged(DataChangeTypes.Computers);
					iQMessageBox.Show(m_frmMain, "Computer deleted successfully", "Computer deleted", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Computer deleted successfully");

					// Refresh grid, keep group bys
					RefreshDetails(false);
					this.Refresh();
				}
				else
				{
					// A false result from the database is reported separately from an exception,
					// which is handled in the catch below.
					iQMessageBox.Show(m_frmMain, "Failed to delete computer", "Delete computer failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					m_frmMain.SetStatusBarText("Failed to delete computer");
				}
			}
			catch(Exception caught)
			{
				// Exceptions are both traced and shown, unlike in RefreshDetails, where they are
				// only traced.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, caught);
				iQMessageBox.Show(m_frmMain, "Failed to delete computer: " + caught.Message, "Delete computer failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


		// Return if changes have been made to settings
		internal override bool HasUnappliedChanges()
		{
			// The Apply button's enabled state serves as the page's unsaved-changes flag; every
			// edit path enables it, and a reload or a successful save disables it.
			return btnApply.Enabled;
		}


		// Display the computer info
		private void gridComputers_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking outside any row does nothing.
			if (gridComputers.ActiveRow == null)
				return;

			try
			{
				if (m_frmMain.ComputerInfoControl != null)
				{
					this.Cursor = Cursors.WaitCursor;
					// The hidden ID column's text is parsed as Int64 and passed to the detail
					// control before switching to that page. A parse failure is only traced, and
					// nothing happens if the main form has no detail control.
					m_frmMain.ComputerInfoControl.ShowComputer(Int64.Parse(gridComputers.ActiveRow.Cells["ID"].Text));
					m_frmMain.ShowContent("Inventory:ComputerInfo");
				}
			}
			catch(Exception caught)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, caught);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


		// Save active row entering breakdown mode
		private void gridComputers_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Cleared first, so a press anywhere other than a Name cell leaves no active computer.
			m_cellActiveComputer = null;

			// Did we click on the computer cell
			try
			{
				// Hit-tests the press point; if no element or cell lies there, the exception is
				// swallowed and the field stays null.
				UIElement elem = this.gridComputers.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
				UltraGridCell cell = (UltraGridCell)elem.GetContext(typeof(UltraGridCell));
				if (cell != null)
				{
					if (cell.Column.Key.Equals("Name"))
					{
						m_cellActiveComputer = cell.Row.Cells["ID"];
					}
				}
			}	
			catch
			{
			}
		}

		
		internal override void BeforeDisplay()
		{
			// A pending Site, Computers or ScanComplete change forces a full reload. This branch
			// does not set m_bPopulated, so if the first display had a pending change, the next
			// display without one reloads once more.
			if (base.m_hashChanged.ContainsKey(NetScanPage.DataChangeTypes.Site)
				|| base.m_hashChanged.ContainsKey(NetScanPage.DataChangeTypes.Computers)
				|| base.m_hashChanged.ContainsKey(NetScanPage.DataChangeTypes.ScanComplete))
			{
				RefreshDetails(true);
			}
			else if (!m_bPopulated)
			{
				m_bPopulated = true;
				RefreshDetails(true);
			}
		}
		

		// A cell has been changed
		private void gridComputers_CellChange(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			// Any user edit of a cell marks the page unsaved.
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			// "All" is unchecked with its handler detached; otherwise the handler would overwrite
			// every row's Monitor value with false.
			this.chkChangeManagement.CheckedChanged-=new EventHandler(chkChangeManagement_CheckedChanged);
			this.chkChangeManagement.Checked = false;
			this.chkChangeManagement.CheckedChanged+=new EventHandler(chkChangeManagement_CheckedChanged);
		}


		// Apply changes to database
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Save Settings
				m_frmMain.SetStatusBarText("Saving computers to be monitored...");
				ArrayList al = new ArrayList();
				// Both checkbox states are stored as "Y" or "N", which is the same form
				// RefreshDetails reads back.
				al.Add(new Setting("MONITOR_ALL", chkChangeManagement.CheckState == CheckState.Checked ? "Y" : "N"));
				al.Add(new Setting("MONITOR_NEW", chkChangeManagementNew.CheckState == CheckState.Checked ? "Y" : "N"));


				// Build array of computers to be monitored
				ArrayList al1 = new ArrayList();
				// Collects the IDs of every data row whose Monitor cell is true, across all
				// groups; the list is the full set of monitored computers.
				foreach(UltraGridRow r in this.gridComputers.Rows.GetAllNonGroupByRows())
				{
					if (Utils.GetBool(r.Cells["Monitor"].Value))
						al1.Add(Utils.GetLong(r.Cells["ID"].Value));
				}


				// Save to database
				if (MainApp.Database.SetMonitorSettings(al) && MainApp.Database.UpdateComputerMonitors(al1))
				{
					iQMessageBox.Show(m_frmMain, "Computers saved successfully", "Settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Computers saved successfully");
					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
				}
				else
				{
					// Either call returning false ends up here; because && short-circuits, a
					// failed settings save skips the monitor update, and the page stays marked
					// unsaved.
					iQMessageBox.Show(m_frmMain, "Failed to save the computers", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					m_frmMain.SetStatusBarText("Computers save failed");
				}
			}
			catch(Exception caught)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, caught);
				iQMessageBox.Show(m_frmMain, "Failed to save the computers: " + caught.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				m_frmMain.SetStatusBarText("Computers save failed: " + caught.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


		// Show this page in the print menu
		public override Boolean IsPrintable()
		{
			// Printing uses the grid returned by PrintContent.
			return true;
		}


		// Gets the main content for printing
		internal override object PrintContent()
		{
			// Return grids
			return gridComputers;
		}


		// Initialise group by rows
		private void gridComputers_InitializeGroupByRow(object sender, Infragistics.Win.UltraWinGrid.InitializeGroupByRowEventArgs e)
		{
			// Only groups built on the Monitor column, whose caption is "CM", are relabelled;
			// other group rows keep their default description.
			if (e.Row.Column.Header.Caption == "CM")
			{
				// Any index above zero counts as a match, so the group is labelled as under change
				// management only when "TRUE" appears after the first character of the upper-cased
				// description.
				if (e.Row.Description.ToUpper().IndexOf("TRUE") > 0)
				{
					e.Row.Description = "Under Change Management";
				}
				else
				{
					e.Row.Description = "Not Under Change Management";
				}
			}
		}


		// If hit enter in the computer to delete combobox then delete
		private void cboDelete_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter in the combo runs the same delete path as the button; the handler does not use
			// its EventArgs, so passing null is harmless.
			if (e.KeyChar == '\r')
			{
				picDeleteComputer_Click(sender, null);
			}
		}

		private void ucComputers_Load(object sender, System.EventArgs e)
		{
		}


		// Change made to report type
		private void cboReportType_ValueChanged(object sender, System.EventArgs e)
		{
			// Marks the page unsaved in the same way as gridComputers_CellChange.
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		private void gridComputers_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
		{
		
		}

		/// <summary>
		/// Acts only on the active row and its descendants, and does nothing when no row is active.
		/// </summary>
		private void mnuCollapse_Click(object sender, System.EventArgs e)
		{
			if (this.gridComputers.ActiveRow != null)
				this.gridComputers.ActiveRow.CollapseAll();
		}

		private void mnuExpand_Click(object sender, System.EventArgs e)
		{
			if (this.gridComputers.ActiveRow != null)
				this.gridComputers.ActiveRow.ExpandAll();
		}

		private void ultraLabel2_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Reloads the data but keeps the user's grouping; because RefreshDetails disables Apply,
		/// any unapplied Monitor edits are discarded.
		/// </summary>
		private void picRefreshComputers_Click(object sender, System.EventArgs e)
		{
			this.RefreshDetails(false);
		}
		/// <summary>
		/// A menu item's check mark means that its column is visible.
		/// </summary>
		private void ChangeStateText( MenuItem item, Boolean IsHidden)
		{
			if (item != null)
			{
				item.Checked = !IsHidden;
			}
		}
		
		/// <summary>
		/// Wired to the Elapsed menu item; like each column handler below, it flips the column's
		/// Hidden flag and then syncs the sender's check mark.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Elapsed"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Elapsed"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Elapsed"].Hidden);
		}

		/// <summary>
		/// The menu text "Last Scan" matches the caption of the Scan Date column rather than its
		/// key, which is what lets gridMenu_Popup match them.
		/// </summary>
		private void mnuScanDateCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Scan Date"].Hidden);
		}

		private void mnuDomainCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Domain"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Domain"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Domain"].Hidden);
		}

		private void mnuNameCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Name"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Name"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Name"].Hidden);
		}

		private void mnuUsernameCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Username"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Username"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Username"].Hidden);
		}

		private void mnuCPUCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["CPU"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["CPU"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["CPU"].Hidden);
		}

		private void mnuRAMCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["RAM"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["RAM"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["RAM"].Hidden);
		}

		private void mnuOSCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["OS"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["OS"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["OS"].Hidden);
		}

		private void mnuSPCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["SP"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["SP"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["SP"].Hidden);
		}

		private void mnuIPCol_Click(object sender, System.EventArgs e)
		{
			// The key "IP Address" has the caption "IP Addresses", which is also the menu text
			// used by gridMenu_Popup.
			this.gridComputers.DisplayLayout.Bands[0].Columns["IP Address"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["IP Address"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["IP Address"].Hidden);
		}

		private void mnuSerialCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Serial"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Serial"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Serial"].Hidden);
		}

		private void mnuStatusCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Status"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Status"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Status"].Hidden);
		}

		private void mnuSubStatusCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Sub Status"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Sub Status"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Sub Status"].Hidden);
		}

		private void mnuErrorCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Error"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Error"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Error"].Hidden);
		}

		/// <summary>
		/// Attempts is hidden by default in both the designer and btnReset_Click, so its menu item
		/// starts unchecked.
		/// </summary>
		private void mnuAttemptsCol_Click(object sender, System.EventArgs e)
		{
			this.gridComputers.DisplayLayout.Bands[0].Columns["Attempts"].Hidden = !this.gridComputers.DisplayLayout.Bands[0].Columns["Attempts"].Hidden;
			this.ChangeStateText((MenuItem)sender,this.gridComputers.DisplayLayout.Bands[0].Columns["Attempts"].Hidden);
		}

		/// <summary>
		/// Runs each time the context menu opens, so the enabled items always reflect the current
		/// grouping.
		/// </summary>
		private void gridMenu_Popup(object sender, System.EventArgs e)
		{
			ArrayList columns = new ArrayList();
			foreach (UltraGridColumn column in gridComputers.DisplayLayout.Bands[0].Columns)
			{
				if(column.IsGroupByColumn)
				{
					// Header captions are collected rather than keys because they are compared
					// with menu text; for example, grouping by Scan Date adds "Last Scan", which
					// disables the "Last Scan" item.
					columns.Add(column.Header.Caption);
					
				}
			}
			this.EnableColumnStateChange(columns);
		}
		/// <summary>
		/// Columns used for grouping are already hidden by GroupByColumnsHidden, so their toggles
		/// are disabled; "CM" has no menu item and is never matched.
		/// </summary>
		private void EnableColumnStateChange(ArrayList columns)
		{
			foreach (MenuItem item in this.gridMenu.MenuItems)
			{
				if (item.Text == "Columns")
				{
					foreach (MenuItem child in item.MenuItems)
					{
						if(columns.Contains(child.Text))
							child.Enabled = false;
						else
							child.Enabled = true;
					}
				}
			}
		}

		#region Member variables
		/// <summary>
		/// Created unsignalled and static, so every instance of the page shares it.
		/// </summary>
		private static ManualResetEvent m_Event = new ManualResetEvent(false);
		#endregion
	}
}
