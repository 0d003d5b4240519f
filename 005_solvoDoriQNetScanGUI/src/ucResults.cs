/*
 * Shows the scan history in an Infragistics grid and lets the user edit, cancel, delete, compare,
 * rerun or open reports on scans. RefreshDetails reloads the history from the database and
 * restyles every data row by its Status, which sets both the row colour and what its Action cell
 * offers. Action clicks come back through ClickCellButton (Edit, Cancel) and AfterCellListCloseUp
 * (report choices), while the Check column toggled in MouseDown feeds delete and compare. Outside
 * start and completion notices go through IsModified, which refreshes at once unless some rows are
 * checked, and then asks first. Every handler takes _lockObject, and because a C# lock is
 * re-entrant on the same thread, nested refreshes from inside locked handlers proceed.
 */
using solvoDor.iQNetScan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
    public class ucResults : NetScanPage
    {
        private Label lblHeading;
        private Label lblTitle;
        private PictureBox picTitle;
        private PictureBox pictureBox4;
        private Label label6;
        private Label label1;
        private Label label2;
        private Label label3;
        private PictureButton picDeleteScans;
        private PictureButton picCompareScans;
        private ToolTip toolTip1;
        private PictureButton picRefresh;
        private Label label4;
        private Label lblScanning;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCompareReports;
        private Infragistics.Win.UltraWinGrid.UltraGrid gridResults;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource resultData;
        private PictureBox picScanning;
        private ContextMenu mnuRunScan;
        private MenuItem mnuItemRunNow;
        private IContainer components;
        /// <summary>
        /// Static, so one value is shared by every instance of this page; this class only reads and
        /// writes it through ReportOnScreen.
        /// </summary>
        private static bool m_bReport = false;
        /// <summary>
        /// Row under the pointer at the last mouse-down, or null when the press hit no row; the Run
        /// Now menu item reads it to pick the scan.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGridRow m_rowActiveScan = null;
        /// <summary>
        /// Owner window for message boxes and the report dialog, and the target of ShowContent
        /// navigation and status bar text.
        /// </summary>
        private frmMain m_frmMain = null;
        /// <summary>
        /// Serialises refreshes and grid handlers; handlers that call RefreshDetails or IsModified
        /// while holding it re-enter it on the same thread rather than blocking.
        /// </summary>
        private object _lockObject = new object();

        internal static bool ReportOnScreen
        {
            get { return m_bReport; }
            set { m_bReport = value; }
        }

        /// <summary>
        /// Exceptions from building the controls are traced, not thrown, so construction always
        /// returns but the page may lack controls.
        /// </summary>
        public ucResults(frmMain MainForm)
        {
            try
            {
                // Required for Win Form Designer support
                this.InitializeComponent();

                // Fills whatever container hosts the page, which lets the anchored controls
                // stretch with it.
                this.Dock = DockStyle.Fill;

                // Record the main form
                m_frmMain = MainForm;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Binds the latest history DataSet to the grid, then walks every data row choosing its
        /// styling by Status, turns the scanning indicator on if any row is Running, and finally
        /// resets grid layout options and enables the buttons.
        /// </summary>
        private void RefreshDetails()
        {
            try
            {
                lock (this._lockObject)
                {
                    // Get result data
                    DataSet setResults = MainApp.Database.GetScanHistory();

                    // Load grid with results
                    if (this.gridResults == null || !this.gridResults.IsHandleCreated || this.gridResults.IsDisposed)
                        return;

                    // The grid stays hidden while rows are restyled; the finally block shows it
                    // again on every exit, including the early return and exceptions.
                    this.gridResults.Hide();

                    // With a null DataSet the grid keeps its previous source, and its existing
                    // rows are restyled as they are.
                    if (setResults != null)
                        this.gridResults.DataSource = setResults;

                    bool bScanning = false;
                    // GetAllNonGroupByRows returns the data rows even while the user has grouped
                    // by a column in the OutlookGroupBy view.
                    foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in gridResults.Rows.GetAllNonGroupByRows())
                    {
                        // Status is compared as an object to literal strings; a DBNull status
                        // matches none of them and falls through to the completed styling.
                        if (row.Cells["Status"].Value.Equals("Pending"))
                        {
                            // The Edit button text is what ClickCellButton switches on to open the
                            // scan wizard for this row.
                            row.Cells["Action"].Value = "Edit";
                            row.Cells["Action"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
                            row.Cells["Action"].Appearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.True;
                            row.Cells["Action"].Appearance.ForeColor = Color.Blue;
                            row.Appearance.ForeColor = Color.CornflowerBlue;
                        }
                        else if (row.Cells["Status"].Value.Equals("In Progress"))
                        {
                            // In Progress rows get the same report drop-down as finished scans but
                            // keep the cornflower colour of unfinished ones.
                            row.Cells["Action"].Appearance.ForeColor = System.Drawing.Color.Empty;
                            row.Cells["Action"].Appearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.False;
                            row.Cells["Action"].Value = "Select Report";
                            row.Cells["Action"].ValueList = this.gridResults.DisplayLayout.ValueLists["actions"];
                            row.Cells["Action"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
                            row.Appearance.ForeColor = Color.CornflowerBlue;
                        }
                        else if (row.Cells["Status"].Value.Equals("Running"))
                        {
                            // Fills Start Time from the database and turns the Action cell into a
                            // Cancel button; it does nothing if the page is not currently
                            // displayed.
                            ScanStarted(row, false);

                            // Flag that one or more scans are running
                            bScanning = true;
                        }
                        else
                        {
                            // Every other status gets the report drop-down, coloured black when
                            // the status begins with Completed and red otherwise.
                            ScanCompleted(row, false);
                        }
                    }

                    // Set scanning indicator
                    if (bScanning)
                    {
                        // Show the scanning indicator
                        lblScanning.Visible = true;
                        // Pins the animation 12 pixels above the label; with the label at top 440
                        // the picture sits at 428, as laid out in the designer.
                        picScanning.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                        picScanning.Top = lblScanning.Top - 12;
                        picScanning.BringToFront();
                    }
                    else
                    {
                        // Hide the scanning indicator
                        lblScanning.Visible = false;
                        // Moves the picture up to the grid's top edge and behind it, where the
                        // grid, which spans that area, covers it.
                        picScanning.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                        picScanning.Top = gridResults.Top;
                        picScanning.SendToBack();
                    }

                    // Group-by rows show only the grouped value, without column name or row count.
                    this.gridResults.DisplayLayout.Override.GroupByRowDescriptionMask = "[value]";
                    // Drops any sort the user applied by clicking headers, so rows come back in
                    // DataSet order after each refresh.
                    this.gridResults.DisplayLayout.Bands[0].SortedColumns.Clear();
                    // ID must exist in the data or this throws; ScanTypeEnumID is hidden only when
                    // present, since the data may not carry it.
                    this.gridResults.DisplayLayout.Bands[0].Columns["ID"].Hidden = true;

                    if (this.gridResults.DisplayLayout.Bands[0].Columns.IndexOf("ScanTypeEnumID") > -1)
                        this.gridResults.DisplayLayout.Bands[0].Columns["ScanTypeEnumID"].Hidden = true;

                    // Grouping stays on and grouped columns stay visible in the rows.
                    this.gridResults.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
                    this.gridResults.DisplayLayout.Override.GroupByColumnsHidden = Infragistics.Win.DefaultableBoolean.False;

                    // Enable both delete and compare buttons
                    this.picCompareScans.Enabled = true;
                    // Nothing in this class disables these buttons; this line only ensures they
                    // are on after a refresh.
                    this.picDeleteScans.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                this.gridResults.Show();
            }
        }

        #region Clean Up
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only a managed dispose releases the designer container, which owns the tooltip
            // component.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucResults));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Time");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Server");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Group");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Template");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Action");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Check", 0, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Descending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SiteID", 1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Recurrence", 2);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Start Time", 3);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("End Time", 4);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Scan Type", 5);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScanTypeEnumID", 6);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(393953688);
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Date");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Time");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Server");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Group");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Template");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Status");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Action");
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboCompareReports = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.picDeleteScans = new solvoDor.iQNetScan.PictureButton();
            this.label3 = new System.Windows.Forms.Label();
            this.picCompareScans = new solvoDor.iQNetScan.PictureButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.picRefresh = new solvoDor.iQNetScan.PictureButton();
            this.label4 = new System.Windows.Forms.Label();
            this.picScanning = new System.Windows.Forms.PictureBox();
            this.lblScanning = new System.Windows.Forms.Label();
            this.gridResults = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.mnuRunScan = new System.Windows.Forms.ContextMenu();
            this.mnuItemRunNow = new System.Windows.Forms.MenuItem();
            this.resultData = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
            ((System.ComponentModel.ISupportInitialize)(this.cboCompareReports)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultData)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(396, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page shows the scan history together with any active or pending scans.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(91, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Scan Results";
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
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(28, 100);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(500, 16);
            this.label6.TabIndex = 2;
            this.label6.Text = "To compare scans, check any two completed scans. To delete, check the scans you w" +
                "ish to delete.";
            this.toolTip1.SetToolTip(this.label6, "Scan history");
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(56, 468);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 16);
            this.label1.TabIndex = 7;
            this.label1.Text = "Compare report type :";
            // 
            // cboCompareReports
            // 
            this.cboCompareReports.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboCompareReports.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            valueListItem1.DataValue = "SOFTWARE";
            valueListItem1.DisplayText = "Software";
            valueListItem2.DataValue = "RESULTS";
            valueListItem2.DisplayText = "Results";
            this.cboCompareReports.Items.Add(valueListItem1);
            this.cboCompareReports.Items.Add(valueListItem2);
            this.cboCompareReports.Location = new System.Drawing.Point(184, 464);
            this.cboCompareReports.Name = "cboCompareReports";
            this.cboCompareReports.Size = new System.Drawing.Size(92, 21);
            this.cboCompareReports.TabIndex = 8;
            this.cboCompareReports.Text = "Software";
            this.toolTip1.SetToolTip(this.cboCompareReports, "The report type to compare");
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(280, 468);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(135, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "for the two selected scans";
            // 
            // picDeleteScans
            // 
            this.picDeleteScans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picDeleteScans.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteScans.Image")));
            this.picDeleteScans.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteScans.ImageDisabled")));
            this.picDeleteScans.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteScans.ImageMouseDown")));
            this.picDeleteScans.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteScans.ImageMouseOver")));
            this.picDeleteScans.Location = new System.Drawing.Point(28, 434);
            this.picDeleteScans.Name = "picDeleteScans";
            this.picDeleteScans.Size = new System.Drawing.Size(24, 24);
            this.picDeleteScans.TabIndex = 4;
            this.picDeleteScans.ToolTip = "Delete the selected scans";
            this.picDeleteScans.Click += new System.EventHandler(this.picDeleteScans_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(56, 440);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(134, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Delete the selected scans";
            // 
            // picCompareScans
            // 
            this.picCompareScans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picCompareScans.Image = ((System.Drawing.Image)(resources.GetObject("picCompareScans.Image")));
            this.picCompareScans.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picCompareScans.ImageDisabled")));
            this.picCompareScans.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picCompareScans.ImageMouseDown")));
            this.picCompareScans.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picCompareScans.ImageMouseOver")));
            this.picCompareScans.Location = new System.Drawing.Point(28, 462);
            this.picCompareScans.Name = "picCompareScans";
            this.picCompareScans.Size = new System.Drawing.Size(26, 26);
            this.picCompareScans.TabIndex = 6;
            this.picCompareScans.ToolTip = "Compare the two complete scans using the specified report";
            this.picCompareScans.Click += new System.EventHandler(this.picCompareScans_Click);
            // 
            // picRefresh
            // 
            this.picRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picRefresh.Image = ((System.Drawing.Image)(resources.GetObject("picRefresh.Image")));
            this.picRefresh.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefresh.ImageDisabled")));
            this.picRefresh.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefresh.ImageMouseDown")));
            this.picRefresh.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefresh.ImageMouseOver")));
            this.picRefresh.Location = new System.Drawing.Point(504, 472);
            this.picRefresh.Name = "picRefresh";
            this.picRefresh.Size = new System.Drawing.Size(26, 26);
            this.picRefresh.TabIndex = 11;
            this.picRefresh.ToolTip = "";
            this.toolTip1.SetToolTip(this.picRefresh, "Refresh the scan history");
            this.picRefresh.Click += new System.EventHandler(this.picRefresh_Click);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.Location = new System.Drawing.Point(448, 472);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 23);
            this.label4.TabIndex = 10;
            this.label4.Text = "Refresh";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picScanning
            // 
            this.picScanning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picScanning.Image = ((System.Drawing.Image)(resources.GetObject("picScanning.Image")));
            this.picScanning.Location = new System.Drawing.Point(500, 428);
            this.picScanning.Name = "picScanning";
            this.picScanning.Size = new System.Drawing.Size(36, 36);
            this.picScanning.TabIndex = 29;
            this.picScanning.TabStop = false;
            // 
            // lblScanning
            // 
            this.lblScanning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScanning.AutoSize = true;
            this.lblScanning.Location = new System.Drawing.Point(452, 440);
            this.lblScanning.Name = "lblScanning";
            this.lblScanning.Size = new System.Drawing.Size(51, 16);
            this.lblScanning.TabIndex = 30;
            this.lblScanning.Text = "Scanning";
            this.lblScanning.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gridResults
            // 
            this.gridResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridResults.ContextMenu = this.mnuRunScan;
            this.gridResults.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridResults.DataSource = this.resultData;
            appearance10.BackColor = System.Drawing.SystemColors.Window;
            this.gridResults.DisplayLayout.Appearance = appearance10;
            this.gridResults.DisplayLayout.AutoFitColumns = true;
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn7.Header.VisiblePosition = 1;
            ultraGridColumn7.Hidden = true;
            ultraGridColumn7.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn7.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn7.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn7.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn7.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn7.Width = 83;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Format = "d MMM yyyy";
            ultraGridColumn1.Header.VisiblePosition = 2;
            ultraGridColumn1.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn1.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn1.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn1.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn1.Width = 20;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn2.Format = "HH:mm";
            ultraGridColumn2.Header.VisiblePosition = 3;
            ultraGridColumn2.Width = 41;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn3.Header.VisiblePosition = 6;
            ultraGridColumn3.Width = 40;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn4.Header.VisiblePosition = 5;
            ultraGridColumn4.RowLayoutColumnInfo.OriginX = 4;
            ultraGridColumn4.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn4.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn4.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn4.Width = 29;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn5.RowLayoutColumnInfo.OriginX = 6;
            ultraGridColumn5.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn5.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn5.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn5.Width = 39;
            ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn6.Header.VisiblePosition = 7;
            ultraGridColumn6.RowLayoutColumnInfo.OriginX = 8;
            ultraGridColumn6.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn6.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn6.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn6.Width = 36;
            ultraGridColumn8.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn8.Header.VisiblePosition = 13;
            ultraGridColumn8.RowLayoutColumnInfo.OriginX = 10;
            ultraGridColumn8.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn8.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn8.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn8.Width = 71;
            ultraGridColumn9.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn9.DataType = typeof(bool);
            ultraGridColumn9.Header.Caption = "";
            ultraGridColumn9.Header.VisiblePosition = 0;
            ultraGridColumn9.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.True;
            ultraGridColumn9.MaxWidth = 25;
            ultraGridColumn9.RowLayoutColumnInfo.OriginX = 0;
            ultraGridColumn9.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn9.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(21, 0);
            ultraGridColumn9.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn9.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn9.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
            ultraGridColumn9.Width = 20;
            ultraGridColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn10.DataType = typeof(long);
            ultraGridColumn10.Header.VisiblePosition = 8;
            ultraGridColumn10.Hidden = true;
            ultraGridColumn10.Width = 89;
            ultraGridColumn11.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn11.Header.VisiblePosition = 9;
            ultraGridColumn11.Width = 51;
            ultraGridColumn12.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn12.DataType = typeof(System.DateTime);
            ultraGridColumn12.Format = "d MMM yyyy HH:mm";
            ultraGridColumn12.Header.VisiblePosition = 10;
            ultraGridColumn12.Width = 58;
            ultraGridColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn13.DataType = typeof(System.DateTime);
            ultraGridColumn13.Format = "d MMM yyyy HH:mm";
            ultraGridColumn13.Header.VisiblePosition = 11;
            ultraGridColumn13.Width = 71;
            ultraGridColumn14.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn14.Header.VisiblePosition = 12;
            ultraGridColumn14.Width = 30;
            ultraGridColumn15.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn15.Header.VisiblePosition = 14;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn15.Width = 90;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn7,
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15});
            this.gridResults.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gridResults.DisplayLayout.InterBandSpacing = 1;
            this.gridResults.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridResults.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridResults.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridResults.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridResults.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.gridResults.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.gridResults.DisplayLayout.Override.CellDisplayStyle = Infragistics.Win.UltraWinGrid.CellDisplayStyle.PlainText;
            appearance1.FontData.BoldAsString = "True";
            this.gridResults.DisplayLayout.Override.GroupByRowAppearance = appearance1;
            appearance2.BackColor = System.Drawing.Color.FloralWhite;
            appearance2.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            appearance2.FontData.BoldAsString = "True";
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            appearance2.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance2.ThemedElementAlpha = Infragistics.Win.Alpha.Opaque;
            this.gridResults.DisplayLayout.Override.HeaderAppearance = appearance2;
            this.gridResults.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance3.BackColor = System.Drawing.Color.FloralWhite;
            this.gridResults.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            appearance4.BorderColor = System.Drawing.Color.FromArgb(188, 171, 163);
            this.gridResults.DisplayLayout.Override.RowAppearance = appearance4;
            this.gridResults.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.gridResults.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridResults.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridResults.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gridResults.DisplayLayout.RowConnectorColor = System.Drawing.Color.Empty;
            valueList1.DisplayStyle = Infragistics.Win.ValueListDisplayStyle.DisplayText;
            valueList1.DropDownListMinWidth = 0;
            valueList1.Key = "actions";
            valueList1.MaxDropDownItems = 3;
            valueListItem3.DataValue = "SUMMARY";
            valueListItem3.DisplayText = "Summary";
            valueListItem4.DataValue = "SOFTWARE";
            valueListItem4.DisplayText = "Software";
            valueListItem5.DataValue = "RESULTS";
            valueListItem5.DisplayText = "Results";
            valueList1.ValueListItems.Add(valueListItem3);
            valueList1.ValueListItems.Add(valueListItem4);
            valueList1.ValueListItems.Add(valueListItem5);
            this.gridResults.DisplayLayout.ValueLists.AddRange(new Infragistics.Win.ValueList[] {
            valueList1});
            this.gridResults.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.gridResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridResults.Location = new System.Drawing.Point(32, 120);
            this.gridResults.Name = "gridResults";
            this.gridResults.Size = new System.Drawing.Size(508, 304);
            this.gridResults.TabIndex = 57;
            this.gridResults.AfterCellListCloseUp += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridResults_AfterCellListCloseUp);
            this.gridResults.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridResults_BeforeEnterEditMode);
            this.gridResults.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridResults_MouseDown);
            this.gridResults.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridResults_ClickCellButton);
            // 
            // mnuRunScan
            // 
            this.mnuRunScan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuItemRunNow});
            // 
            // mnuItemRunNow
            // 
            this.mnuItemRunNow.Index = 0;
            this.mnuItemRunNow.Text = "Run selected scan again";
            this.mnuItemRunNow.Click += new System.EventHandler(this.mnuItemRunNow_Click);
            // 
            // resultData
            // 
            ultraDataColumn1.DataType = typeof(long);
            ultraDataColumn2.DataType = typeof(System.DateTime);
            this.resultData.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6,
            ultraDataColumn7,
            ultraDataColumn8});
            // 
            // ucResults
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.Controls.Add(this.lblScanning);
            this.Controls.Add(this.gridResults);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.picRefresh);
            this.Controls.Add(this.picCompareScans);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.picDeleteScans);
            this.Controls.Add(this.cboCompareReports);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.picScanning);
            this.Name = "ucResults";
            this.Size = new System.Drawing.Size(584, 528);
            ((System.ComponentModel.ISupportInitialize)(this.cboCompareReports)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultData)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Navigates the main form to the scan wizard by content key; scan 42 gives
        /// "Scanning:Edit:42".
        /// </summary>
        private void actions_EditClick(long scanID)
        {
            m_frmMain.ShowContent("Scanning:Edit:" + scanID);
        }

        /// <summary>
        /// Asks the scan service to cancel and reports acceptance or failure in a message box;
        /// exceptions are written to trace unconditionally, without the TraceError switch the other
        /// handlers check.
        /// </summary>
        private void actions_CancelClick(long scanID)
        {
            try
            {
                lock (this._lockObject)
                {
                    if (ServiceCommunications.CancelScan(scanID))
                        iQMessageBox.Show(this.m_frmMain, "Scan cancellation request accepted", "Cancel scan", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                        iQMessageBox.Show(this.m_frmMain, "Scan cancellation request failed", "Cancel scan", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Unable to cancel scan, " + ex);
            }
        }

        /// <summary>
        /// Collects the IDs of checked rows, asks for confirmation, sends a cancel request for
        /// each, deletes them from the database and refreshes. The prompt counts plurals: one row
        /// reads "delete the selected scan?", three read "delete the 3 selected scans?".
        /// </summary>
        private void picDeleteScans_Click(object sender, EventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    // The wait cursor is restored in finally, also when nothing is checked and the
                    // method returns early.
                    this.Cursor = Cursors.WaitCursor;

                    // Check number of items selected
                    ArrayList alScanIDs = new ArrayList();
                    foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in this.gridResults.Rows.GetAllNonGroupByRows())
                    {
                        // An unset check cell converts to false, so only rows the user ticked are
                        // collected.
                        if (Convert.ToBoolean(row.Cells["Check"].Value) == true)
                        {
                            long lScanID = Convert.ToInt64(row.Cells["ID"].Value);
                            alScanIDs.Add(lScanID);
                        }
                    }

                    // If none selected do nothing
                    if (alScanIDs.Count <= 0)
                        return;

                    // Confirm deletion
                    if (iQMessageBox.Show(this.m_frmMain, "Are you sure you would like to delete the " + (alScanIDs.Count != 1 ? alScanIDs.Count.ToString() + " " : "") + "selected scan" + (alScanIDs.Count == 1 ? "?" : "s?"), "Confirm deletion",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // Delete the scans from the list
                        foreach (long scanID in alScanIDs)
                            ServiceCommunications.CancelScan(scanID);

                        // Cancel requests go out for every checked ID whatever its status, and
                        // their results are ignored; deletion proceeds either way.
                        if (MainApp.Database.DeleteScans(alScanIDs))
                        {
                            this.m_frmMain.SetStatusBarText("Scan" + (alScanIDs.Count == 1 ? "" : "s") + " deleted successfully");
                            // Reloads the grid from the database so deleted rows disappear and all
                            // checks are cleared.
                            this.RefreshDetails();
                        }
                        else
                        {
                            iQMessageBox.Show(this.m_frmMain, "Failed to delete scans", "Scan deletion failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            this.m_frmMain.SetStatusBarText("Failed to delete scans");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the service, the database or the grid, ends in the same
                // failure message and status text.
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                iQMessageBox.Show(this.m_frmMain, "Failed to delete scans: " + ex.Message, "Scan deletion failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.m_frmMain.SetStatusBarText("Failed to delete scans: " + ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void picRefresh_Click(object sender, EventArgs e)
        {
            this.RefreshDetails();
        }

        /// <summary>
        /// Compares exactly two checked scans with the report chosen in the combo; any other count
        /// returns silently without a message.
        /// </summary>
        private void picCompareScans_Click(object sender, EventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    // The combo is editable, so its text is uppercased and matched: "Software"
                    // becomes SOFTWARE, and typed text matching neither report type does nothing.
                    string strType = this.cboCompareReports.Text.ToUpper();
                    ArrayList list = new ArrayList();
                    foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in this.gridResults.Rows.GetAllNonGroupByRows())
                    {
                        if (Convert.ToBoolean(row.Cells["Check"].Value))
                            list.Add(row.Cells["ID"].Value);
                    }

                    if (list.Count != 2) return;

                    // The lower checked row in grid order is passed first; with ID 7 checked above
                    // ID 12, the call receives 12 then 7.
                    if (strType.Equals("SOFTWARE"))
                        Reports.ShowScanSoftwareComparison(Convert.ToInt64(list[1]), Convert.ToInt64(list[0]), this.m_frmMain);
                    else if (strType.Equals("RESULTS"))
                        Reports.ShowScanResultsComparison(Convert.ToInt64(list[1]), Convert.ToInt64(list[0]), this.m_frmMain);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// No work is needed before the page is shown; loading happens after display.
        /// </summary>
        internal override void BeforeDisplay()
        {
        }

        internal override void AfterDisplay()
        {
            // The history is reloaded each time the page is shown, so any checks made earlier are
            // lost.
            RefreshDetails();
        }

        /// <summary>
        /// Marks the row as running using the scan's start time read back from the database, and
        /// gives it a Cancel button and green text.
        /// </summary>
        private void ScanStarted(Infragistics.Win.UltraWinGrid.UltraGridRow row, bool updateStatus)
        {
            try
            {
                // CurrentlyDisplayed comes from the base page; while the page is hidden the row is
                // left as it is.
                if (!this.CurrentlyDisplayed) return;

                lock (this._lockObject)
                {
                    // Get the scan
                    solvoDor.iQNetScan.Scan theScan = MainApp.Database.GetScan(Convert.ToInt64((row.Cells["ID"].Value)));

                    // Update scan data
                    row.Cells["Start Time"].Value = theScan.StartTime;
                    row.Cells["Status"].Value = "Running";

                    // Configure status
                    row.Cells["Action"].Value = "Cancel";
                    row.Cells["Action"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
                    row.Cells["Action"].Appearance.ForeColor = Color.Blue;
                    row.Cells["Action"].Appearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.True;
                    row.Appearance.ForeColor = Color.Green;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Returns true if any row is checked. With checks present it asks before refreshing, so
        /// the user can keep their selection by answering No; with none it refreshes straight away.
        /// </summary>
        private bool IsModified()
        {
            bool bModified = false;
            DialogResult dlgRefresh;

            lock (this._lockObject)
            {
                // Check whether any items are selected
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in this.gridResults.Rows.GetAllNonGroupByRows())
                {
                    if (Convert.ToBoolean(row.Cells["Check"].Value) == true)
                    {
                        bModified = true;
                        break;
                    }
                }

                if (bModified)
                {
                    dlgRefresh = iQMessageBox.Show(this.m_frmMain, "Scans have updated\nDo you want to refresh your screen now?", "New Scan", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dlgRefresh == DialogResult.Yes)
                        this.RefreshDetails();
                }
                else
                    this.RefreshDetails();
            }

            return bModified;
        }

        /// <summary>
        /// With updateStatus true, this refreshes the whole page instead of restyling the row. With
        /// false, it resets the Action cell to the report drop-down.
        /// </summary>
        private void ScanCompleted(Infragistics.Win.UltraWinGrid.UltraGridRow row, bool updateStatus)
        {
            try
            {
                // Skips all work while the page is hidden; AfterDisplay refreshes everything when
                // it comes back.
                if (!this.CurrentlyDisplayed) return;
                lock (this._lockObject)
                {
                    if (updateStatus)
                    {
                        this.IsModified();
                        return;
                    }

                    // Reset Action column
                    row.Cells["Action"].Appearance.ForeColor = System.Drawing.Color.Empty;
                    // Clearing the colour and underline undoes the link styling that Cancel and
                    // Edit buttons had.
                    row.Cells["Action"].Appearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.False;

                    // Reset scan row
                    if (row.Cells["Status"].Value.ToString().StartsWith("Completed"))
                        row.Appearance.ForeColor = Color.Black;
                    else
                        row.Appearance.ForeColor = Color.Red;

                    // The placeholder text shows until the user picks a report from the shared
                    // "actions" list.
                    row.Cells["Action"].Value = "Select Report";
                    row.Cells["Action"].ValueList = this.gridResults.DisplayLayout.ValueLists["actions"];
                    row.Cells["Action"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Reacts the same for any scan: the whole page is rechecked through IsModified rather than
        /// updating one row.
        /// </summary>
        internal void ScanCompleted(long scanID)
        {
            try
            {
                lock (this._lockObject)
                {
                    this.IsModified();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Like the completion notice, any start leads to a whole-page refresh or a prompt through
        /// IsModified.
        /// </summary>
        internal void ScanStarted(long scanID)
        {
            try
            {
                lock (this._lockObject)
                {
                    this.IsModified();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Treats the Action drop-down as a command menu: the chosen text is read first, then the
        /// cell is reset to "Select Report" so the same report can be chosen again.
        /// </summary>
        private void gridResults_AfterCellListCloseUp(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    // Get value of actions
                    string strValue = e.Cell.Text;

                    // Reset drop down
                    e.Cell.ValueList = null;
                    e.Cell.Value = "Select Report";
                    // The value list is detached and reattached around the reset so the cell shows
                    // the placeholder text rather than a matching list item.
                    e.Cell.ValueList = this.gridResults.DisplayLayout.ValueLists["actions"];

                    // Get scan ID
                    long lScanID = Convert.ToInt64(e.Cell.Row.Cells["ID"].Value);

                    // Determine value selected
                    switch (strValue)
                    {
                        // Cases match display text, not data values; closing the list without a
                        // choice leaves the placeholder, which matches no case.
                        case "Summary":
                            // Display summary report
                            Reports.ShowScanSummary(lScanID, this.m_frmMain);
                            break;
                        case "Software":
                            // Display software report
                            Reports.ShowScanSoftware(lScanID, this.m_frmMain);
                            break;
                        case "Results":
                            // Display results report
                            string strScanTime = Convert.ToString(e.Cell.Row.Cells["Start Time"].Value);
                            string strTarget = Convert.ToString(e.Cell.Row.Cells["Target"].Value);
                            string strScantype = Convert.ToString(e.Cell.Row.Cells["Scan Type"].Value);
                            string strStatus = Convert.ToString(e.Cell.Row.Cells["Status"].Value);
                            string strTemplate = Convert.ToString(e.Cell.Row.Cells["Template"].Value);
                            // Opens the results tree modally, so this handler, still holding the
                            // lock, waits until that dialog closes.
                            frmComputerTree frmTree = new frmComputerTree(lScanID, strScanTime, strTarget, strScantype, strStatus, strTemplate, this.m_frmMain);
                            frmTree.ShowDialog(this.m_frmMain);
                            break;
                    }
                }

                // Puts the main form cursor back once the chosen report has been handled.
                this.m_frmMain.SetCursor(Cursors.Default);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Routes Action button clicks by the text that RefreshDetails or ScanStarted put in the
        /// cell, Edit for pending scans and Cancel for running ones.
        /// </summary>
        private void gridResults_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    switch (e.Cell.Text)
                    {
                        case "Edit":
                            actions_EditClick(Convert.ToInt64(e.Cell.Row.Cells["ID"].Value));
                            break;
                        case "Cancel":
                            actions_CancelClick(Convert.ToInt64(e.Cell.Row.Cells["ID"].Value));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Reruns the scan under the last mouse-down; scan 42 opens "Scanning:Edit:42:repeat". With
        /// no row under that press the reference is null, and the exception is only traced.
        /// </summary>
        private void mnuItemRunNow_Click(object sender, EventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    // Get ID of the selected scan row
                    long lScanID = Convert.ToInt64(m_rowActiveScan.Cells["ID"].Value.ToString());

                    long lScanTypeEnumID = Convert.ToInt64(m_rowActiveScan.Cells["ScanTypeEnumID"].Value.ToString());
                    // Scans with a ScanTypeEnumID above zero are refused with a message instead of
                    // opening the wizard.
                    if (lScanTypeEnumID > 0)
                    {
                        iQMessageBox.Show("Monthly and Weekly scans cannot be run, they are a aggregated report");
                        return;
                    }

                    // Go to the scan wizard, edit the display screen
                    this.m_frmMain.ShowContent("Scanning:Edit:" + lScanID + ":repeat");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }

        }

        /// <summary>
        /// Blocks editing of these columns even though the designer already marks them NoEdit; any
        /// other column's edit is left to the grid.
        /// </summary>
        private void gridResults_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            try
            {
                lock (this._lockObject)
                {
                    if (this.gridResults.ActiveCell.Column.Key.Equals("Date") || 
                        this.gridResults.ActiveCell.Column.Key.Equals("Template") ||
                        this.gridResults.ActiveCell.Column.Key.Equals("Group") || 
                        this.gridResults.ActiveCell.Column.Key.Equals("Status"))
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Hit-tests the pressed point for any mouse button, so a right-click selects the row the
        /// context menu acts on and a press in the Check cell flips its tick here in code.
        /// </summary>
        private void gridResults_MouseDown(object sender, MouseEventArgs e)
        {
            // Cleared first so a press outside any row leaves no stale row for the context menu.
            this.m_rowActiveScan = null;

            try
            {
                lock (this._lockObject)
                {
                    // Get current element
                    Infragistics.Win.UIElement element = this.gridResults.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X,
                        e.Y));

                    // Get row being clicked
                    Infragistics.Win.UltraWinGrid.UltraGridRow row = (Infragistics.Win.UltraWinGrid.UltraGridRow)element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow));
                    if (row != null) this.m_rowActiveScan = row;

                    // Get cell being clicked
                    Infragistics.Win.UltraWinGrid.UltraGridCell cell = (Infragistics.Win.UltraWinGrid.UltraGridCell)element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridCell));
                    if (cell != null)
                    {
                        if (cell.Column.Key.Equals("Check"))
                            row.Cells["Check"].Value = !Convert.ToBoolean(row.Cells["Check"].Value);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
        }

    }
}
