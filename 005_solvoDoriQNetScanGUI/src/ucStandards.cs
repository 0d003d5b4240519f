/*
 * Lets the user maintain software standards, each listing software as mandatory, prohibited or
 * ignored. RefreshDetails rebuilds the standard lists from MainApp.Database and then runs
 * LoadStandard, which fetches the selected standard's software DataSet through frmProgress and
 * binds it to gridSoftware. Status cells change through the cell drop-down, the context menu
 * (MarkAs), the risk boxes with ApplyRisks, or copying to rows marked in the Multi column.
 * btnApply_Click turns the rows into members and saves them. btnApply.Enabled serves as the
 * unsaved-changes flag, and m_bRefreshing tells the grid's edit handler to ignore edits made while
 * loading.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using iQNetScan.DAL;
using Infragistics.Win;
using solvoDor.Collections;

#endregion Using Directives

namespace solvoDor.iQNetScan.GUI
{
    #region Standards Page

    public class ucStandards : NetScanPage
    {
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label2;
        private PictureButton picExcel;
        private Infragistics.Win.UltraWinGrid.UltraGrid gridSoftware;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Editable combo whose typed text names the standard to add or delete; RefreshDetails
        /// fills it with every standard except the one with ID 0.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboNew;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblConfiguration;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Drop-down list of all standards, keyed by ID; changing its value reloads the grid
        /// through cboSelect_ValueChanged.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSelect;
        private PictureButton picDeleteStandard;
        private PictureButton picAddStandard;
        private System.Windows.Forms.Label lblNotSaved;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Infragistics.Win.Misc.UltraButton btnApply;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
        private System.Windows.Forms.ToolTip toolTip1;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkLow;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkMedium;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkHigh;
        private System.Windows.Forms.Label lblProhibit;
        private System.Windows.Forms.ImageList imageList2;
        private Infragistics.Win.Misc.UltraButton btnUpdate;
        private System.Windows.Forms.ContextMenu contextMenu;
        /// <summary>
        /// cboRisk, cboType and cboStandards stay hidden and serve only as cell editors for the
        /// grid's Risk, Category and Status columns, bound again on every LoadStandard.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboRisk;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboType;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboStandards;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Owner form, used for message boxes, status bar text and DataChanged notices after
        /// database writes.
        /// </summary>
        private frmMain m_frmMain = null;
        /// <summary>
        /// False until the first load; BeforeDisplay loads when it is false, and each load sets it
        /// true in its finally block, even after a failed load.
        /// </summary>
        private bool m_bPopulated = false;
        /// <summary>
        /// Set while a load runs; RefreshDetails returns early when it is set, and
        /// gridSoftware_AfterExitEditMode ignores edits fired during loading.
        /// </summary>
        private bool m_bRefreshing = false;
        /// <summary>
        /// ID of the standard to load, read by ucStandards_GetSoftware.
        /// </summary>
        private int _standardID = 0;

        /// <summary>
        /// No data is read here; the first BeforeDisplay call loads the page, because m_bPopulated
        /// starts false.
        /// </summary>
        public ucStandards(frmMain MainForm)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Dock the control
            //
            this.Dock = DockStyle.Fill;
            m_frmMain = MainForm;
        }

        /// <summary>
        /// Rebuilds both standard lists, keeps or picks a selection, loads that standard and then
        /// leaves the page in an unmodified state.
        /// </summary>
        private void RefreshDetails()
        {
            try
            {
                // The flag is reset in finally, so an exception cannot leave later refreshes
                // blocked.
                if (m_bRefreshing) return;
                m_bRefreshing = true;

                // Clearing a ticked risk box fires EnableProhibit, which enables btnApply;
                // btnApply is set back to false further down, after all loading, so the page does
                // not open marked as changed.
                btnUpdate.Enabled = false;
                chkHigh.Checked = false;
                chkMedium.Checked = false;
                chkLow.Checked = false;

                // The grid is hidden while its data is replaced and shown again in finally,
                // whatever the outcome.
                gridSoftware.Visible = false;
                this.Cursor = Cursors.WaitCursor;
                
                // The list is searched below with cboSelect's value, which is the standard ID
                // added for each item.
                Hashlist htStandards = MainApp.Database.GetStandards();
                // Clearing the list clears the selection, so the selected standard is kept here
                // and chosen again once the list is rebuilt.
                object objSelected = cboSelect.Value;
                cboNew.Items.Clear();                

                cboNew.Items.Clear();
                cboSelect.Items.Clear();
                frmProgress.SetText("Building standards list...");
                foreach (Standard standard in htStandards.Values)
                {
                    // The standard with ID 0 is kept out of cboNew but still listed in cboSelect,
                    // so it can be viewed and edited there.
                    if (standard.ID != 0)
                    {
                        cboNew.Items.Add(standard.ID, standard.Name);
                    }
                    cboSelect.Items.Add(standard.ID, standard.Name);
                }

                // The previous choice is restored only if that standard still exists; after it is
                // deleted, the selection stays empty and the first standard is picked below.
                if (objSelected != null && htStandards.ContainsKey(objSelected))
                {
                    cboSelect.Value = objSelected;
                }

                // On the first load, or when the selected standard is gone, nothing is selected,
                // so the first standard is chosen. Setting SelectedIndex or Value fires
                // cboSelect_ValueChanged, which loads it too, so LoadStandard can run twice.
                if (cboSelect.SelectedIndex < 0)
                {
                    if (cboSelect.Items.Count > 0)
                    {
                        cboSelect.SelectedIndex = 0;
						LoadStandard();
                    }
                }
                else
                {
                    LoadStandard();
                }

                //
                // Enable the controls
                //
                cboSelect.Enabled = true;
				cboNew.Enabled = true;
                picAddStandard.Enabled = true;
                picDeleteStandard.Enabled = true;
                lblNotSaved.Visible = false;
                btnApply.Enabled = false;
				m_frmMain.SetStatusBarText("");
                // Clearing the recorded change kinds stops BeforeDisplay from reloading again
                // until a new change is recorded.
                m_hashChanged.Clear();
            }
            catch (Exception e)
            {
                // Load errors are only traced; the user sees an empty or stale grid and no
                // message.
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
            }
            finally
            {
                m_bPopulated = true;
                m_bRefreshing = false;
                this.Cursor = Cursors.Default;
                gridSoftware.Visible = true;
            }
        }

        /// <summary>
        /// Load Standard Details in background process
        /// </summary>
        private void LoadStandard()
        {
            // The DataSet comes from frmProgress.StartBackgroupProcess, which is given
            // ucStandards_GetSoftware as its callback; its result is cast to DataSet and bound to
            // the grid, and the column editors are then attached to the new band.
            try
            {
                // The selected value is copied to a field before loading, because
                // ucStandards_GetSoftware reads it as the progress callback.
                _standardID = Utils.GetInt(cboSelect.SelectedItem.DataValue);
                
                // Set so that edit events raised while the data source is swapped are ignored by
                // gridSoftware_AfterExitEditMode; finally resets it.
                m_bRefreshing = true;

                // Risk ticks made for the previous standard are cleared so that they cannot be
                // applied to the newly loaded one.
                btnUpdate.Enabled = false;
                chkHigh.Checked = false;
                chkMedium.Checked = false;
                chkLow.Checked = false;

                gridSoftware.Visible = false;
                this.Cursor = Cursors.WaitCursor;

                //
                // Create a new dataset with just the Software data table
                //
                gridSoftware.DataSource = (System.Data.DataSet)frmProgress.StartBackgroupProcess(this, "Loading Standards Details", new frmProgress.LoadingCallback(ucStandards_GetSoftware)); 

                //
                // Allow updates
                //
                gridSoftware.UpdateMode = UpdateMode.OnUpdate;

                //
                // Add Controls
                //
                gridSoftware.DisplayLayout.Bands[0].Columns["Category"].EditorControl = this.cboType;
                // With the Category line above, this makes Status cells hold the DataValue of the
                // chosen cboStandards item ("Y", "N", or the Ignored item's value from resources),
                // which btnApply_Click reads back.
                gridSoftware.DisplayLayout.Bands[0].Columns["Risk"].EditorControl = this.cboRisk;
                gridSoftware.DisplayLayout.Bands[0].Columns["Status"].EditorControl = this.cboStandards;

                //
                // Allow grouping by column header
                //
                gridSoftware.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
                // Columns dragged into the group-by area stay visible in the rows.
                gridSoftware.DisplayLayout.Override.GroupByColumnsHidden = DefaultableBoolean.False;
            }
            catch (Exception e)
            {
                // Errors are traced only; finally still shows the grid and restores the cursor.
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
            }
            finally
            {
                m_bPopulated = true;
                m_bRefreshing = false;
                this.Cursor = Cursors.Default;
                gridSoftware.Visible = true;
            }
        }

        /// <summary>
        /// Call the Database for the Software details
        /// </summary>
        /// <returns>DataSet containing the Software dataset</returns>
        private object ucStandards_GetSoftware()
        {
            // Returns the DataSet as object to fit the LoadingCallback delegate; the caller casts
            // it back.
            return MainApp.Database.ucStandards_GetSoftware(_standardID);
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucStandards));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Software", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SoftwareID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Category", -1, null, 1, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Risk", -1, null, 2, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status", -1, null, 3, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Multi", 0, null, 4, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.picExcel = new solvoDor.iQNetScan.PictureButton();
            this.cboSelect = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.gridSoftware = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.cboNew = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.picDeleteStandard = new solvoDor.iQNetScan.PictureButton();
            this.picAddStandard = new solvoDor.iQNetScan.PictureButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label7 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblConfiguration = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblNotSaved = new System.Windows.Forms.Label();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.label3 = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnUpdate = new Infragistics.Win.Misc.UltraButton();
            this.cboRisk = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cboType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cboStandards = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.chkLow = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkMedium = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkHigh = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.lblProhibit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cboSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSoftware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboRisk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboStandards)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(376, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page allows software standards to be defined listing which software is manda" +
                "tory or prohibited. Computers can then be checked to ensure that they comply.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(73, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Standards";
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
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(356, 456);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(148, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Export to Microsoft® Excel";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picExcel
            // 
            this.picExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picExcel.Image = ((System.Drawing.Image)(resources.GetObject("picExcel.Image")));
            this.picExcel.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageDisabled")));
            this.picExcel.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseDown")));
            this.picExcel.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseOver")));
            this.picExcel.Location = new System.Drawing.Point(508, 448);
            this.picExcel.Name = "picExcel";
            this.picExcel.Size = new System.Drawing.Size(26, 26);
            this.picExcel.TabIndex = 12;
            this.picExcel.ToolTip = "Export this software standard to Excel";
            this.picExcel.Click += new System.EventHandler(this.picExcel_Click);
            // 
            // cboSelect
            // 
            this.cboSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cboSelect.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboSelect.Location = new System.Drawing.Point(288, 152);
            this.cboSelect.Name = "cboSelect";
            this.cboSelect.Size = new System.Drawing.Size(196, 21);
            this.cboSelect.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboSelect.TabIndex = 3;
            this.toolTip1.SetToolTip(this.cboSelect, "The standard to view or modify");
            this.cboSelect.ValueChanged += new System.EventHandler(this.cboSelect_ValueChanged);
            // 
            // gridSoftware
            // 
            this.gridSoftware.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridSoftware.ContextMenu = this.contextMenu;
            this.gridSoftware.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance2.BackColor = System.Drawing.Color.Transparent;
            appearance2.BackColor2 = System.Drawing.Color.Transparent;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.gridSoftware.DisplayLayout.Appearance = appearance2;
            this.gridSoftware.DisplayLayout.AutoFitColumns = true;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Header.VisiblePosition = 1;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn1.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn1.Width = 72;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn2.Header.VisiblePosition = 2;
            ultraGridColumn2.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn2.Width = 204;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance1.BackColor = System.Drawing.Color.FloralWhite;
            ultraGridColumn3.CellAppearance = appearance1;
            ultraGridColumn3.Header.VisiblePosition = 4;
            ultraGridColumn3.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn3.Width = 62;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance3.BackColor = System.Drawing.Color.FloralWhite;
            ultraGridColumn4.CellAppearance = appearance3;
            ultraGridColumn4.Header.VisiblePosition = 5;
            ultraGridColumn4.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn4.Width = 67;
            ultraGridColumn5.Header.VisiblePosition = 3;
            ultraGridColumn5.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn5.Width = 143;
            ultraGridColumn6.DataType = typeof(bool);
            ultraGridColumn6.Header.VisiblePosition = 0;
            ultraGridColumn6.Width = 36;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6});
            this.gridSoftware.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gridSoftware.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.gridSoftware.DisplayLayout.InterBandSpacing = 1;
            this.gridSoftware.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridSoftware.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridSoftware.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridSoftware.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridSoftware.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.gridSoftware.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            appearance6.BackColor = System.Drawing.Color.Transparent;
            this.gridSoftware.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BackColor = System.Drawing.Color.White;
            appearance7.BackColor2 = System.Drawing.Color.FloralWhite;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            this.gridSoftware.DisplayLayout.Override.CellAppearance = appearance7;
            appearance8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(247)))), ((int)(((byte)(234)))));
            appearance8.BackColor2 = System.Drawing.Color.White;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(247)))), ((int)(((byte)(234)))));
            appearance8.FontData.BoldAsString = "True";
            appearance8.FontData.SizeInPoints = 10F;
            this.gridSoftware.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            appearance9.BackColor = System.Drawing.Color.FloralWhite;
            appearance9.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
            appearance9.FontData.BoldAsString = "True";
            appearance9.FontData.ItalicAsString = "False";
            appearance9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            appearance9.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance9.ThemedElementAlpha = Infragistics.Win.Alpha.Opaque;
            this.gridSoftware.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.gridSoftware.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance13.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(171)))), ((int)(((byte)(163)))));
            this.gridSoftware.DisplayLayout.Override.RowAppearance = appearance13;
            appearance10.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.gridSoftware.DisplayLayout.Override.RowSelectorAppearance = appearance10;
            this.gridSoftware.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            appearance12.BackColor2 = System.Drawing.SystemColors.ActiveCaption;
            appearance12.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance12.ForeColor = System.Drawing.Color.Black;
            this.gridSoftware.DisplayLayout.Override.SelectedRowAppearance = appearance12;
            this.gridSoftware.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            this.gridSoftware.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            this.gridSoftware.DisplayLayout.RowConnectorColor = System.Drawing.SystemColors.ControlDarkDark;
            this.gridSoftware.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Dashed;
            this.gridSoftware.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.gridSoftware.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridSoftware.ImageList = this.imageList2;
            this.gridSoftware.Location = new System.Drawing.Point(28, 200);
            this.gridSoftware.Name = "gridSoftware";
            this.gridSoftware.Size = new System.Drawing.Size(512, 244);
            this.gridSoftware.TabIndex = 11;
            this.toolTip1.SetToolTip(this.gridSoftware, "The software standard details");
            this.gridSoftware.AfterExitEditMode += new System.EventHandler(this.gridSoftware_AfterExitEditMode);
            this.gridSoftware.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridSoftware_BeforeEnterEditMode);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Mark Mandatory";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Mark Prohibited";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Mark Ignored";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "Mark highlighted items for multi-edit";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 156);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(222, 16);
            this.label1.TabIndex = 8;
            this.label1.Text = "Please select a standard to view or modify :";
            // 
            // cboNew
            // 
            this.cboNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cboNew.Location = new System.Drawing.Point(288, 104);
            this.cboNew.Name = "cboNew";
            this.cboNew.Size = new System.Drawing.Size(196, 21);
            this.cboNew.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboNew.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cboNew, "The standard to add or delete");
            this.cboNew.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboNew_KeyPress);
            // 
            // picDeleteStandard
            // 
            this.picDeleteStandard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picDeleteStandard.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteStandard.Image")));
            this.picDeleteStandard.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteStandard.ImageDisabled")));
            this.picDeleteStandard.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteStandard.ImageMouseDown")));
            this.picDeleteStandard.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteStandard.ImageMouseOver")));
            this.picDeleteStandard.Location = new System.Drawing.Point(516, 104);
            this.picDeleteStandard.Name = "picDeleteStandard";
            this.picDeleteStandard.Size = new System.Drawing.Size(24, 24);
            this.picDeleteStandard.TabIndex = 2;
            this.picDeleteStandard.ToolTip = "Delete the standard with the specified name";
            this.picDeleteStandard.Click += new System.EventHandler(this.picDeleteStandard_Click);
            // 
            // picAddStandard
            // 
            this.picAddStandard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picAddStandard.Image = ((System.Drawing.Image)(resources.GetObject("picAddStandard.Image")));
            this.picAddStandard.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddStandard.ImageDisabled")));
            this.picAddStandard.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddStandard.ImageMouseDown")));
            this.picAddStandard.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddStandard.ImageMouseOver")));
            this.picAddStandard.Location = new System.Drawing.Point(488, 104);
            this.picAddStandard.Name = "picAddStandard";
            this.picAddStandard.Size = new System.Drawing.Size(24, 24);
            this.picAddStandard.TabIndex = 1;
            this.picAddStandard.ToolTip = "Add a new standard with the specified name";
            this.picAddStandard.Click += new System.EventHandler(this.picAddStandard_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(28, 140);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 4);
            this.pictureBox1.TabIndex = 55;
            this.pictureBox1.TabStop = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(28, 132);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(151, 19);
            this.label7.TabIndex = 7;
            this.label7.Text = "View or Edit Standard";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(28, 92);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(512, 4);
            this.pictureBox2.TabIndex = 54;
            this.pictureBox2.TabStop = false;
            // 
            // lblConfiguration
            // 
            this.lblConfiguration.AutoSize = true;
            this.lblConfiguration.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfiguration.Location = new System.Drawing.Point(28, 84);
            this.lblConfiguration.Name = "lblConfiguration";
            this.lblConfiguration.Size = new System.Drawing.Size(174, 19);
            this.lblConfiguration.TabIndex = 2;
            this.lblConfiguration.Text = "Add or Delete a Standard";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 108);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(247, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "Enter the name of the standard to add or delete :";
            // 
            // lblNotSaved
            // 
            this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNotSaved.AutoSize = true;
            this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
            this.lblNotSaved.Location = new System.Drawing.Point(28, 492);
            this.lblNotSaved.Name = "lblNotSaved";
            this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
            this.lblNotSaved.TabIndex = 14;
            this.lblNotSaved.Text = "Changes have not yet been applied ";
            this.lblNotSaved.Visible = false;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(464, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 4;
            this.btnReset.Text = "Reset";
            this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(384, 488);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 5;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(28, 180);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(455, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Click on a software record below to change its status to Mandatory, Prohibited or" +
                " Ignored :";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUpdate.Enabled = false;
            this.btnUpdate.Location = new System.Drawing.Point(248, 468);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.TabIndex = 10;
            this.btnUpdate.Text = "Update";
            this.toolTip1.SetToolTip(this.btnUpdate, "Mark the ");
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // cboRisk
            // 
            appearance14.Image = 4;
            this.cboRisk.Appearance = appearance14;
            this.cboRisk.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboRisk.Enabled = false;
            this.cboRisk.ImageList = this.imageList2;
            appearance11.Image = 3;
            valueListItem1.Appearance = appearance11;
            valueListItem1.DataValue = "3";
            valueListItem1.DisplayText = "Acceptable";
            appearance4.Image = 1;
            valueListItem2.Appearance = appearance4;
            valueListItem2.DataValue = "2";
            valueListItem2.DisplayText = "High Risk";
            appearance5.Image = 2;
            valueListItem3.Appearance = appearance5;
            valueListItem3.DataValue = "0";
            valueListItem3.DisplayText = "Low Risk";
            appearance22.Image = 0;
            valueListItem4.Appearance = appearance22;
            valueListItem4.DataValue = "1";
            valueListItem4.DisplayText = "Medium Risk";
            appearance23.Image = 4;
            valueListItem5.Appearance = appearance23;
            valueListItem5.DataValue = "4";
            valueListItem5.DisplayText = "Unknown";
            this.cboRisk.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
            this.cboRisk.Location = new System.Drawing.Point(188, 8);
            this.cboRisk.Name = "cboRisk";
            this.cboRisk.Nullable = false;
            this.cboRisk.Size = new System.Drawing.Size(80, 22);
            this.cboRisk.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboRisk.TabIndex = 59;
            this.toolTip1.SetToolTip(this.cboRisk, "The software category type");
            this.cboRisk.Visible = false;
            // 
            // cboType
            // 
            this.cboType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboType.Enabled = false;
            this.cboType.ImageList = this.imageList2;
            this.cboType.Location = new System.Drawing.Point(276, 8);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(80, 21);
            this.cboType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboType.TabIndex = 58;
            this.toolTip1.SetToolTip(this.cboType, "The software category type");
            this.cboType.Visible = false;
            // 
            // cboStandards
            // 
            this.cboStandards.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboStandards.ImageList = this.imageList2;
            appearance15.Image = 7;
            valueListItem6.Appearance = appearance15;
            valueListItem6.DataValue = ((object)(resources.GetObject("valueListItem6.DataValue")));
            valueListItem6.DisplayText = "Ignored";
            appearance16.Image = 5;
            valueListItem7.Appearance = appearance16;
            valueListItem7.DataValue = "Y";
            valueListItem7.DisplayText = "Mandatory";
            appearance17.Image = 6;
            valueListItem8.Appearance = appearance17;
            valueListItem8.DataValue = "N";
            valueListItem8.DisplayText = "Prohibited";
            this.cboStandards.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7,
            valueListItem8});
            this.cboStandards.Location = new System.Drawing.Point(364, 8);
            this.cboStandards.Name = "cboStandards";
            this.cboStandards.Nullable = false;
            this.cboStandards.Size = new System.Drawing.Size(80, 21);
            this.cboStandards.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboStandards.TabIndex = 60;
            this.toolTip1.SetToolTip(this.cboStandards, "The software category type");
            this.cboStandards.Visible = false;
            // 
            // chkLow
            // 
            this.chkLow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkLow.Location = new System.Drawing.Point(176, 472);
            this.chkLow.Name = "chkLow";
            this.chkLow.Size = new System.Drawing.Size(68, 16);
            this.chkLow.TabIndex = 9;
            this.chkLow.Tag = "0";
            this.chkLow.Text = "Low";
            this.chkLow.CheckedChanged += new System.EventHandler(this.chkLow_CheckedChanged);
            // 
            // chkMedium
            // 
            this.chkMedium.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkMedium.Location = new System.Drawing.Point(104, 472);
            this.chkMedium.Name = "chkMedium";
            this.chkMedium.Size = new System.Drawing.Size(68, 16);
            this.chkMedium.TabIndex = 8;
            this.chkMedium.Tag = "1";
            this.chkMedium.Text = "Medium";
            this.chkMedium.CheckedChanged += new System.EventHandler(this.chkMedium_CheckedChanged);
            // 
            // chkHigh
            // 
            this.chkHigh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkHigh.Location = new System.Drawing.Point(32, 472);
            this.chkHigh.Name = "chkHigh";
            this.chkHigh.Size = new System.Drawing.Size(68, 16);
            this.chkHigh.TabIndex = 7;
            this.chkHigh.Tag = "2";
            this.chkHigh.Text = "High";
            this.chkHigh.CheckedChanged += new System.EventHandler(this.chkHigh_CheckedChanged);
            // 
            // lblProhibit
            // 
            this.lblProhibit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblProhibit.AutoSize = true;
            this.lblProhibit.Location = new System.Drawing.Point(28, 452);
            this.lblProhibit.Name = "lblProhibit";
            this.lblProhibit.Size = new System.Drawing.Size(291, 16);
            this.lblProhibit.TabIndex = 6;
            this.lblProhibit.Text = "Prohibit software with the following risks for this standard:";
            // 
            // ucStandards
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.Controls.Add(this.cboStandards);
            this.Controls.Add(this.cboRisk);
            this.Controls.Add(this.cboType);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.lblProhibit);
            this.Controls.Add(this.chkLow);
            this.Controls.Add(this.chkMedium);
            this.Controls.Add(this.chkHigh);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblNotSaved);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.cboNew);
            this.Controls.Add(this.picDeleteStandard);
            this.Controls.Add(this.picAddStandard);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblConfiguration);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.picExcel);
            this.Controls.Add(this.cboSelect);
            this.Controls.Add(this.gridSoftware);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Name = "ucStandards";
            this.Size = new System.Drawing.Size(564, 528);
            this.Tag = "iQNetScan Standards Report";
            ((System.ComponentModel.ISupportInitialize)(this.cboSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSoftware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboRisk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboStandards)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Writes gridSoftware to the .xls file the user picks; cancelling the dialog exports
        /// nothing.
        /// </summary>
        private void picExcel_Click(object sender, System.EventArgs e)
        {
            try
            {
                saveFileDialog1.Title = "Export to Excel";
                saveFileDialog1.FileName = "Book1.xls";
                saveFileDialog1.Filter = "Microsoft Office Excel Workbook (*.xls)|*.xls";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.ultraGridExcelExporter1.Export(gridSoftware, saveFileDialog1.FileName);
                }
            }
            catch (Exception exp)
            {
                // Export errors are shown to the user but not traced.
                iQMessageBox.Show(m_frmMain, "Error exporting to Excel : " + exp.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starting any cell edit marks the page as changed, even if the value ends up the same;
        /// the event is never cancelled, so editing proceeds.
        /// </summary>
        private void gridSoftware_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
        {
            btnApply.Enabled = true;
            lblNotSaved.Visible = btnApply.Enabled;
        }

        /// <summary>
        /// Creates a standard named by cboNew's trimmed text, rejecting empty or existing names,
        /// and then selects the new standard.
        /// </summary>
        private void picAddStandard_Click(object sender, System.EventArgs e)
        {
            // The default button is No, so pressing Enter keeps the unapplied edits and leaves
            // without creating anything.
            if (btnApply.Enabled == true)
            {
                if (iQMessageBox.Show(this, "The current standard has unapplied changes. Are you sure you want to change discard them?", "Unapplied changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                    return;
            }

            this.Cursor = Cursors.WaitCursor;
            try
            {
                string strTemplateName = cboNew.Text.Trim();

                // check for a standard name
                if (strTemplateName.Length == 0)
                {
                    iQMessageBox.Show(m_frmMain, "Please enter a standard name", "No standard name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.SetStatusBarText("Please enter a standard name");
                    cboNew.Focus();
                    return;
                }

                Hashlist htStandards = MainApp.Database.GetStandardsKeyedByName();
                // The name is upper-cased for the lookup, as it is for the ID lookup after
                // creation, so names that differ only in case count as the same; "desktop" is
                // refused when "Desktop" exists.
                if (htStandards.ContainsKey(strTemplateName.ToUpper()))
                {
                    iQMessageBox.Show(m_frmMain, "A standard already exists with this name", "Template exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.SetStatusBarText("A standard already exists with this name");
                    cboNew.Focus();
                    return;
                }

                m_frmMain.SetStatusBarText("Creating new standard...");
                if (MainApp.Database.CreateStandard(strTemplateName))
                {
                    // Tells the main form that standards changed, so other pages can refresh.
                    m_frmMain.DataChanged(DataChangeTypes.Standards);
                    iQMessageBox.Show(m_frmMain, "Standard created successfully", "Standard created", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.SetStatusBarText("Standard created successfully");
                    // The list is read again to get the ID the database assigned, which the new
                    // combo items need as their value.
                    htStandards = MainApp.Database.GetStandardsKeyedByName();
                    cboNew.Clear();
                    long ID = ((Standard)htStandards[strTemplateName.ToUpper()]).ID;
                    // The new standard is added to both lists directly instead of a full
                    // RefreshDetails; selecting it by name changes cboSelect's value, which loads
                    // it through cboSelect_ValueChanged.
                    cboNew.Items.Add(ID, strTemplateName);
                    cboSelect.Items.Add(ID, strTemplateName);
                    cboSelect.Text = strTemplateName;
                    cboSelect.Focus();
                }
                else
                {
                    iQMessageBox.Show(m_frmMain, "Failed to create standard", "Create standard failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    m_frmMain.SetStatusBarText("Failed to create standard");
                }

                htStandards.Clear();
            }
            catch (Exception exp)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exp);
                iQMessageBox.Show(m_frmMain, "Failed to create standard: " + exp.Message, "Create standard failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the standard named in cboNew after checking that it exists and asking for
        /// confirmation, then rebuilds the page.
        /// </summary>
        private void picDeleteStandard_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                string strTemplateName = cboNew.Text.Trim();

                // check for a standard name
                if (strTemplateName.Length == 0)
                {
                    iQMessageBox.Show(m_frmMain, "Please enter a standard name", "No standard name", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    m_frmMain.SetStatusBarText("Please enter a standard name");
                    cboNew.Focus();
                    return;
                }

                Hashlist htStandards = MainApp.Database.GetStandardsKeyedByName();
                if (!htStandards.ContainsKey(strTemplateName.ToUpper()))
                {
                    iQMessageBox.Show(m_frmMain, "A standard does not exist with this name", "Standard does not exist", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_frmMain.SetStatusBarText("A standard does not exist with this name");
                    cboNew.Focus();
                    return;
                }

                // Only an explicit No cancels; with Yes/No buttons, Yes is the only other result.
                if (iQMessageBox.Show(m_frmMain, "Are you sure you wish to delete the standard " + strTemplateName, "Delete standard", MessageBoxButtons.YesNo, MessageBoxIcon.Question).Equals(System.Windows.Forms.DialogResult.No))
                    return;

                m_frmMain.SetStatusBarText("Deleting standard...");
                if (MainApp.Database.DeleteStandard(strTemplateName))
                {
                    m_frmMain.DataChanged(DataChangeTypes.Standards);
                    iQMessageBox.Show(m_frmMain, "Standard deleted successfully", "Standard deleted", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.SetStatusBarText("Standard deleted successfully");
                    // The full refresh removes the deleted name from both lists; if it was the
                    // selected standard, the first remaining one is loaded.
                    RefreshDetails();
                }
                else
                {
                    iQMessageBox.Show(m_frmMain, "Failed to delete standard", "Delete standard failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    m_frmMain.SetStatusBarText("Failed to delete standard");
                }

                htStandards.Clear();
            }
            catch (Exception exp)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exp);
                iQMessageBox.Show(m_frmMain, "Failed to delete standard: " + exp.Message, "Delete standard failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs both for user choices and when RefreshDetails or the add handler set the value, so
        /// each change of standard reloads the grid with the risk boxes cleared.
        /// </summary>
        private void cboSelect_ValueChanged(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            try
            {
                chkHigh.Checked = false;
                chkMedium.Checked = false;
                chkLow.Checked = false;

                LoadStandard();
            }
            catch (Exception exp)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exp);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading everything from the database; RefreshDetails sets
        /// m_bPopulated true again in its finally block.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            m_bPopulated = false;
            RefreshDetails();
        }

        /// <summary>
        /// Saves the selected standard: pending risk ticks are applied first if the user agrees,
        /// then every row marked Y or N becomes a member and the whole set is sent to the database.
        /// </summary>
        private void btnApply_Click(object sender, System.EventArgs e)
        {
            try
            {
                // btnUpdate is enabled only while risk boxes are ticked but not yet applied;
                // answering No saves without those ticks, which stay set.
                if (btnUpdate.Enabled)
                {
                    DialogResult dlg = iQMessageBox.Show("Risks have not been applied to this standard. Please confirm that you wish to apply risks to this standard", "Risks have not been applied", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dlg.Equals(DialogResult.Yes))
                    {
                        ApplyRisks();
                    }
                }

                this.Cursor = Cursors.WaitCursor;
                m_frmMain.SetStatusBarText("Saving standards information...");
                // The changed state is cleared before saving, and both failure paths below set it
                // again so the user can retry.
                lblNotSaved.Visible = false;
                btnApply.Enabled = false;

                // This unboxing cast works only if the selected item's value is stored as a long;
                // any other type throws, which the catch below reports as a failed save.
                long StdID = (long)cboSelect.SelectedItem.DataValue;
                DataSet dsSoftware = (DataSet)gridSoftware.DataSource;
                // Every row is read, as UpdateStandardsMembers replaces all the standard's members.
                DataView dvSoftware = new DataView(dsSoftware.Tables["Software"], null, null, DataViewRowState.CurrentRows);
                ArrayList alStandardMembersNew = new ArrayList();

                // "Y" makes a mandatory member and "N" a prohibited one; any other value, such as
                // Ignored or empty, adds nothing. With rows Y, N and Ignored, two members are
                // saved.
                for (int nLoop = 0; nLoop < dvSoftware.Count; nLoop++)
                {
                    long lSoftwareID = Utils.GetLong(dvSoftware[nLoop]["SoftwareID"]);
                    switch (Utils.GetString(dvSoftware[nLoop]["Status"]))
                    {
                        case ("Y"):
                            alStandardMembersNew.Add(new StandardsMembers(StdID, lSoftwareID, true));
                            break;
                        case ("N"):
                            alStandardMembersNew.Add(new StandardsMembers(StdID, lSoftwareID, false));
                            break;
                    }
                }

                m_frmMain.SetStatusBarText("Saving standards information...");

                if (MainApp.Database.UpdateStandardsMembers(StdID, alStandardMembersNew))
                {
                    m_frmMain.DataChanged(DataChangeTypes.StandardsMembers);
                    iQMessageBox.Show(m_frmMain, "Standards information saved successfully", "Standards information saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.SetStatusBarText("Standards information saved successfully");
                    // Accepting the changes makes the current row values the DataSet's originals,
                    // so later edits are compared against what was saved.
                    dsSoftware.AcceptChanges();
                    cboSelect.Enabled = true;
                    cboNew.Enabled = true;
                    picAddStandard.Enabled = true;
                    picDeleteStandard.Enabled = true;
                    lblNotSaved.Visible = false;
                    btnApply.Enabled = false;
                    m_frmMain.SetStatusBarText("");
                }
                else
                {
                    // On failure the page stays marked as changed, so HasUnappliedChanges keeps
                    // reporting true.
                    lblNotSaved.Visible = true;
                    btnApply.Enabled = true;
                    iQMessageBox.Show(m_frmMain, "Failed to save the standards information", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    m_frmMain.SetStatusBarText("Failed to save the standards information");
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exp);
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;
                iQMessageBox.Show(m_frmMain, "Failed to save the standards information: " + exp.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// btnApply.Enabled is the change flag: cell edits, risk box changes, MarkAs and ApplyRisks
        /// set it, while loads and successful saves clear it.
        /// </summary>
        internal override bool HasUnappliedChanges()
        {
            return btnApply.Enabled;
        }

        internal override bool IsEnterprise()
        {
            return true;
        }

        /// <summary>
        /// Reloads when any of six recorded change kinds is present; otherwise it loads only if the
        /// page has never been populated.
        /// </summary>
        internal override void BeforeDisplay()
        {
            if (m_hashChanged.ContainsKey(DataChangeTypes.Site) || m_hashChanged.ContainsKey(DataChangeTypes.RiskMembers) || m_hashChanged.ContainsKey(DataChangeTypes.Standards) || m_hashChanged.ContainsKey(DataChangeTypes.StandardsMembers) || m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete) || m_hashChanged.ContainsKey(DataChangeTypes.LicenseChanged))
            {
                RefreshDetails();
            }
            else
            {
                if (!m_bPopulated)
                {
                    RefreshDetails();
                    m_bPopulated = true;
                }
            }
        }

        public override bool IsPrintable()
        {
            return true;
        }

        /// <summary>
        /// Returns the grid control itself rather than a copy of its data.
        /// </summary>
        internal override object PrintContent()
        {
            return gridSoftware;
        }

        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            ApplyRisks();
        }

        /// <summary>
        /// Sets Status to "N" for each row whose Risk text matches a ticked box; rows with other
        /// risks or unticked risks keep their status. For example, with only High ticked, a row
        /// whose Risk value is "2" shows "High Risk" and becomes Prohibited, while "Acceptable" and
        /// "Unknown" rows never change.
        /// </summary>
        private void ApplyRisks()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                m_frmMain.SetStatusBarText("Updating standards information...");

                // GetAllNonGroupByRows also reaches rows nested inside group-by rows, so grouping
                // does not hide rows from the update.
                foreach (UltraGridRow row in gridSoftware.Rows.GetAllNonGroupByRows())
                {
                    // The match uses the cell's display text from cboRisk, so it depends on those
                    // exact item captions.
                    switch (Utils.GetString(row.Cells["Risk"].Text))
                    {
                        case ("Low Risk"):
                            if (chkLow.Checked)
                                row.Cells["Status"].Value = "N";
                            break;
                        case ("Medium Risk"):
                            if (chkMedium.Checked)
                                row.Cells["Status"].Value = "N";
                            break;
                        case ("High Risk"):
                            if (chkHigh.Checked)
                                row.Cells["Status"].Value = "N";
                            break;
                    }
                }

                // The cell values are committed to the DataSet before the boxes are cleared, so
                // the save finds the new values.
                gridSoftware.UpdateData();
                // Unticking the boxes fires EnableProhibit, which enables btnApply and disables
                // btnUpdate, so the applied risks remain pending for the save.
                chkHigh.Checked = false;
                chkMedium.Checked = false;
                chkLow.Checked = false;
                btnUpdate.Enabled = false;
                gridSoftware.Refresh();
            }
            catch (Exception exp)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exp);
                iQMessageBox.Show(m_frmMain, "Failed to save the standards information: " + exp.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void chkHigh_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableProhibit();
        }

        private void chkMedium_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableProhibit();
        }

        private void chkLow_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableProhibit();
        }

        /// <summary>
        /// Any tick change counts as a page change; btnUpdate is enabled only while at least one of
        /// the three boxes is ticked.
        /// </summary>
        private void EnableProhibit()
        {
            btnApply.Enabled = true;
            lblNotSaved.Visible = false;

            if (chkHigh.Checked || chkMedium.Checked || chkLow.Checked)
                btnUpdate.Enabled = true;
            else
                btnUpdate.Enabled = false;
        }

        private void cboNew_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Character 13 is Enter, so pressing Enter in cboNew adds the standard; the null
            // EventArgs is never read by the add handler.
            if (e.KeyChar == 13)
                this.picAddStandard_Click(sender, null);
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            MarkAs("Y");
        }

        private void contextMenu_Popup(object sender, System.EventArgs e)
        {

        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            MarkAs("N");
        }

        /// <summary>
        /// Applies the status to rows whose Name cell is selected; null clears the status to
        /// DBNull, which btnApply_Click skips, leaving the row ignored.
        /// </summary>
        private void MarkAs(string Status)
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in gridSoftware.Rows.GetAllNonGroupByRows())
            {
                if (row.Cells["Name"].Selected == true)
                {
                    if (Status == null)
                        row.Cells["Status"].Value = System.DBNull.Value;
                    else
                        row.Cells["Status"].Value = Status;
                }
            }

            // Commits the changed cells to the DataSet, where btnApply_Click reads them.
            this.gridSoftware.UpdateData();
            gridSoftware.Refresh();
            btnApply.Enabled = true;
            lblNotSaved.Visible = true;
        }

        /// <summary>
        /// Null clears the status, so the row is saved as neither mandatory nor prohibited.
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            MarkAs(null);
        }



        /// <summary>
        /// Hides the Multi column and replaces the marks with the current selection: selected rows
        /// become marked and all others unmarked.
        /// </summary>
        private void mnuMulti_Click(object sender, System.EventArgs e)
        {
            this.gridSoftware.DisplayLayout.Bands[0].Columns["Multi"].Hidden = true;

            foreach (UltraGridRow row in gridSoftware.Rows.GetAllNonGroupByRows())
            {
                row.Cells["Multi"].Value = row.Cells["Name"].Selected;
            }
        }

        /// <summary>
        /// Adds to the existing marks: rows already marked stay marked, and unmarked rows become
        /// marked only if their Name cell is selected.
        /// </summary>
        private void menuItem4_Click(object sender, System.EventArgs e)
        {

            foreach (UltraGridRow row in gridSoftware.Rows.GetAllNonGroupByRows())
            {
                if (Convert.ToBoolean(row.Cells["Multi"].Value) == false)
                    row.Cells["Multi"].Value = row.Cells["Name"].Selected;
            }
        }

        /// <summary>
        /// When an edit ends in a marked row, the new value is copied into the same column of every
        /// marked row. For example, with three rows marked, setting one to Prohibited sets all
        /// three to "N".
        /// </summary>
        private void gridSoftware_AfterExitEditMode(object sender, System.EventArgs e)
        {
            if (m_bRefreshing == true)
                return;

            // Edits to the marking column or to the read-only name are never copied to other rows.
            if (gridSoftware.ActiveCell.Column.Key.Equals("Multi"))
                return;
            // prevent updating of the software name cell
            if (gridSoftware.ActiveCell.Column.Key.Equals("Name"))
                return;

            // A row never marked for multi-edit has an empty "Multi" value, which reads as false.
            bool moveRows = Utils.GetBool(gridSoftware.ActiveCell.Row.Cells["Multi"].Value);

            if (moveRows == true)
            {
                string strColumnName = gridSoftware.ActiveCell.Column.Key;
                object objValue = gridSoftware.ActiveCell.Value;

                // A null value is not copied, but the refresh below is skipped as well.
                if (objValue == null)
                    return;

                foreach (UltraGridRow row in gridSoftware.Rows.GetAllNonGroupByRows())
                {
                    // HasCell guards against rows whose band lacks the Multi column before its
                    // value is read.
                    if (row.Cells != null && row.Cells.HasCell("Multi") == true && Utils.GetBool(row.Cells["Multi"].Value))
                    {
                        row.Cells[strColumnName].Value = objValue;
                        // Each copied value is committed at once, so the save in btnApply_Click
                        // picks it up.
                        row.Update();
                    }
                }
            }

            gridSoftware.Refresh();
        }
    }
    #endregion // StandardsPage
}
