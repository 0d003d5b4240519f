/*
 * Shows the summary of one finished scan: start and end times, file totals, outcome, retention
 * state, files found per machine and targets that failed. LoadScan stores the scan and hands
 * LoadScanThread to frmProgress.StartBackgroupProcess. That callback reads totals, results, errors
 * and IP failures from m_db and binds them to the labels and the two grids. The buttons delete the
 * scan, keep its results, or return to the "Results" page through m_fs.Display. A double-click on
 * a machine row opens a scan report for that machine, using the target captured by the preceding
 * MouseDown.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win;
using Infragistics.Win.UltraWinPrintPreviewDialog;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Infragistics.Excel;
using Infragistics.Shared;
using solvoDor.iQFileScan.DataClasses;
using iQMessageBox = solvoDor.iQNetScan.iQMessageBox;
using iQNetScan.DAL;
using solvoDor.iQNetScan.GUI;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// Summary description for ucScanSummary.
	/// </summary>
    internal class ucScanSummary : FileScanPage
    {
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private UltraLabel ultraLabel6;
        private UltraLabel ultraLabel7;
        private UltraPictureBox btnDelete;
        private System.Windows.Forms.Label label1;
        private UltraButton btnClose;
        private UltraLabel lblDeleteDate;
        private UltraLabel lblStartTime;
        private UltraGrid gridSuccessful;
        private UltraGrid gridErrors;
        private UltraPictureBox btnKeep;
        private UltraLabel lblFileCount;
        private UltraLabel lblEndTime;
        private UltraLabel lblTotalSize;
        private System.Windows.Forms.Label lblKeep;
        /// <summary>
        /// The scan being shown. Every handler reads its ID, so they all assume LoadScan has
        /// already run.
        /// </summary>
        private Scan m_scan;
        private UltraLabel lblOutcome;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Target cell of the row under the last mouse press in gridSuccessful, or null when the
        /// press missed a row. gridSuccessful_DoubleClick reads it.
        /// </summary>
        private string m_currentTarget = null;

        public ucScanSummary(iQFileScan fs)
            : base(fs)
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucScanSummary));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Machines", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NumFiles", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TotalSize");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Unsuccessful", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Descending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblStartTime = new UltraLabel();
            this.lblFileCount = new UltraLabel();
            this.lblEndTime = new UltraLabel();
            this.lblTotalSize = new UltraLabel();
            this.gridSuccessful = new UltraGrid();
            this.ultraLabel6 = new UltraLabel();
            this.gridErrors = new UltraGrid();
            this.ultraLabel7 = new UltraLabel();
            this.btnDelete = new UltraPictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnKeep = new UltraPictureBox();
            this.lblKeep = new System.Windows.Forms.Label();
            this.btnClose = new UltraButton();
            this.lblDeleteDate = new UltraLabel();
            this.lblOutcome = new UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridSuccessful)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(105, 19);
            this.label3.TabIndex = 58;
            this.label3.Text = "Scan Summary";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(16, 24);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(607, 4);
            this.pictureBox2.TabIndex = 59;
            this.pictureBox2.TabStop = false;
            // 
            // lblStartTime
            // 
            this.lblStartTime.Location = new System.Drawing.Point(32, 40);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(224, 16);
            this.lblStartTime.TabIndex = 61;
            this.lblStartTime.Text = "Scan Started: ";
            // 
            // lblFileCount
            // 
            this.lblFileCount.Location = new System.Drawing.Point(256, 40);
            this.lblFileCount.Name = "lblFileCount";
            this.lblFileCount.Size = new System.Drawing.Size(224, 16);
            this.lblFileCount.TabIndex = 61;
            this.lblFileCount.Text = "Total number of files found: ";
            // 
            // lblEndTime
            // 
            this.lblEndTime.Location = new System.Drawing.Point(32, 56);
            this.lblEndTime.Name = "lblEndTime";
            this.lblEndTime.Size = new System.Drawing.Size(224, 16);
            this.lblEndTime.TabIndex = 61;
            this.lblEndTime.Text = "Scan Finished: ";
            // 
            // lblTotalSize
            // 
            this.lblTotalSize.Location = new System.Drawing.Point(256, 56);
            this.lblTotalSize.Name = "lblTotalSize";
            this.lblTotalSize.Size = new System.Drawing.Size(224, 16);
            this.lblTotalSize.TabIndex = 61;
            this.lblTotalSize.Text = "Total file size: ";
            // 
            // gridSuccessful
            // 
            this.gridSuccessful.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridSuccessful.Cursor = System.Windows.Forms.Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this.gridSuccessful.DisplayLayout.Appearance = appearance1;
            this.gridSuccessful.DisplayLayout.AutoFitColumns = true;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 311;
            ultraGridColumn2.Format = "n0";
            ultraGridColumn2.Header.Caption = "Number of Files";
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 174;
            ultraGridColumn3.Header.Caption = "Total File Size";
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 121;
            ultraGridBand1.Columns.AddRange(new object[] {
                                                             ultraGridColumn1,
                                                             ultraGridColumn2,
                                                             ultraGridColumn3});
            this.gridSuccessful.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gridSuccessful.DisplayLayout.GroupByBox.Hidden = true;
            this.gridSuccessful.DisplayLayout.InterBandSpacing = 1;
            this.gridSuccessful.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridSuccessful.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridSuccessful.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridSuccessful.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridSuccessful.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.gridSuccessful.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.gridSuccessful.DisplayLayout.Override.GroupByRowDescriptionMask = "Target machine : [value]  Files found: [count]";
            appearance2.BackColor = System.Drawing.Color.FloralWhite;
            appearance2.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
            appearance2.FontData.BoldAsString = "True";
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
            appearance2.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance2.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.gridSuccessful.DisplayLayout.Override.HeaderAppearance = appearance2;
            this.gridSuccessful.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.gridSuccessful.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            appearance4.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
            this.gridSuccessful.DisplayLayout.Override.RowAppearance = appearance4;
            this.gridSuccessful.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.gridSuccessful.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridSuccessful.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridSuccessful.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gridSuccessful.DisplayLayout.RowConnectorColor = System.Drawing.Color.Empty;
            this.gridSuccessful.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.gridSuccessful.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.gridSuccessful.Location = new System.Drawing.Point(16, 96);
            this.gridSuccessful.Name = "gridSuccessful";
            this.gridSuccessful.Size = new System.Drawing.Size(608, 176);
            this.gridSuccessful.TabIndex = 62;
            this.gridSuccessful.DoubleClick += new System.EventHandler(this.gridSuccessful_DoubleClick);
            this.gridSuccessful.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridSuccessful_MouseDown);
            // 
            // ultraLabel6
            // 
            this.ultraLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ultraLabel6.Location = new System.Drawing.Point(16, 80);
            this.ultraLabel6.Name = "ultraLabel6";
            this.ultraLabel6.Size = new System.Drawing.Size(224, 16);
            this.ultraLabel6.TabIndex = 61;
            this.ultraLabel6.Text = "Files Found";
            // 
            // gridErrors
            // 
            this.gridErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.gridErrors.Cursor = System.Windows.Forms.Cursors.Default;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this.gridErrors.DisplayLayout.Appearance = appearance5;
            this.gridErrors.DisplayLayout.AutoFitColumns = true;
            ultraGridColumn4.Header.VisiblePosition = 0;
            ultraGridColumn4.Width = 294;
            ultraGridColumn5.Header.VisiblePosition = 1;
            ultraGridColumn5.Width = 295;
            ultraGridBand2.Columns.AddRange(new object[] {
                                                             ultraGridColumn4,
                                                             ultraGridColumn5});
            this.gridErrors.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.gridErrors.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.gridErrors.DisplayLayout.InterBandSpacing = 1;
            this.gridErrors.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridErrors.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridErrors.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridErrors.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridErrors.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.gridErrors.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.gridErrors.DisplayLayout.Override.GroupByRowDescriptionMask = "Target machine : [value]  Files found: [count]";
            appearance6.BackColor = System.Drawing.Color.FloralWhite;
            appearance6.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
            appearance6.FontData.BoldAsString = "True";
            appearance6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
            appearance6.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance6.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.gridErrors.DisplayLayout.Override.HeaderAppearance = appearance6;
            this.gridErrors.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.gridErrors.DisplayLayout.Override.RowAlternateAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
            this.gridErrors.DisplayLayout.Override.RowAppearance = appearance8;
            this.gridErrors.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.gridErrors.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridErrors.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridErrors.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gridErrors.DisplayLayout.RowConnectorColor = System.Drawing.Color.Empty;
            this.gridErrors.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.gridErrors.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.gridErrors.Location = new System.Drawing.Point(16, 296);
            this.gridErrors.Name = "gridErrors";
            this.gridErrors.Size = new System.Drawing.Size(608, 104);
            this.gridErrors.TabIndex = 62;
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ultraLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ultraLabel7.Location = new System.Drawing.Point(16, 280);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(224, 16);
            this.ultraLabel7.TabIndex = 61;
            this.ultraLabel7.Text = "Unsuccessful Scans";
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.BorderShadowColor = System.Drawing.Color.Empty;
            this.btnDelete.Image = resources.GetObject("btnDelete.Image");
            this.btnDelete.Location = new System.Drawing.Point(24, 432);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(24, 24);
            this.btnDelete.TabIndex = 63;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(48, 440);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 64;
            this.label1.Text = "Delete scan";
            // 
            // btnKeep
            // 
            this.btnKeep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnKeep.BorderShadowColor = System.Drawing.Color.Empty;
            this.btnKeep.Image = resources.GetObject("btnKeep.Image");
            this.btnKeep.Location = new System.Drawing.Point(260, 432);
            this.btnKeep.Name = "btnKeep";
            this.btnKeep.Size = new System.Drawing.Size(24, 24);
            this.btnKeep.TabIndex = 63;
            this.btnKeep.Click += new System.EventHandler(this.btnKeep_Click);
            // 
            // lblKeep
            // 
            this.lblKeep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKeep.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblKeep.Location = new System.Drawing.Point(284, 440);
            this.lblKeep.Name = "lblKeep";
            this.lblKeep.Size = new System.Drawing.Size(132, 16);
            this.lblKeep.TabIndex = 64;
            this.lblKeep.Text = "Keep scan results";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(544, 432);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 65;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblDeleteDate
            // 
            this.lblDeleteDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            appearance9.TextHAlign = Infragistics.Win.HAlign.Center;
            this.lblDeleteDate.Appearance = appearance9;
            this.lblDeleteDate.Location = new System.Drawing.Point(16, 408);
            this.lblDeleteDate.Name = "lblDeleteDate";
            this.lblDeleteDate.Size = new System.Drawing.Size(608, 16);
            this.lblDeleteDate.TabIndex = 61;
            this.lblDeleteDate.Text = "Results automatically deleted: ";
            // 
            // lblOutcome
            // 
            this.lblOutcome.Location = new System.Drawing.Point(464, 40);
            this.lblOutcome.Name = "lblOutcome";
            this.lblOutcome.Size = new System.Drawing.Size(160, 16);
            this.lblOutcome.TabIndex = 61;
            this.lblOutcome.Text = "Outcome: ";
            // 
            // ucScanSummary
            // 
            this.Controls.Add(this.lblOutcome);
            this.Controls.Add(this.btnKeep);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gridSuccessful);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lblFileCount);
            this.Controls.Add(this.lblEndTime);
            this.Controls.Add(this.lblTotalSize);
            this.Controls.Add(this.ultraLabel6);
            this.Controls.Add(this.gridErrors);
            this.Controls.Add(this.ultraLabel7);
            this.Controls.Add(this.lblKeep);
            this.Controls.Add(this.lblDeleteDate);
            this.Name = "ucScanSummary";
            this.Size = new System.Drawing.Size(639, 476);
            ((System.ComponentModel.ISupportInitialize)(this.gridSuccessful)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridErrors)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region public methods

        /// <summary>
        /// Does nothing; this page is filled only by LoadScan.
        /// </summary>
        internal override void Reload() { }

        internal void LoadScan(Scan scan)
        {
            m_scan = scan;

            // The labels and grids are filled inside this callback, not here.
            frmProgress.StartBackgroupProcess(this, "Generating Summary", new frmProgress.LoadingCallback(this.LoadScanThread));
        }

        #endregion

        /// <summary>
        /// Always returns null; the return value is not used for anything on this page.
        /// </summary>
        private object LoadScanThread()
        {
            long numFiles;
            long totalSize;
            m_db.GetResultTotals(m_scan.ID, out numFiles, out totalSize);
            lblStartTime.Text = "Scan Started: " + m_scan.StartTime;
            lblEndTime.Text = "Scan Finished: " + m_scan.EndTime;
            lblFileCount.Text = "Total number of files found: " + numFiles.ToString("n0");
            lblTotalSize.Text = "Total file size: " + Utils.ConvertFromBytes(totalSize, 2);
            lblOutcome.Text = "Result: " + m_db.GetScanOutcome(m_scan.ID);

            // A DeleteDays value of -1 means the results are kept, so the deletion date and the
            // keep button are hidden. For any other value the date is EndTime plus DeleteDays: an
            // end time on the 1st with DeleteDays 30 shows the 31st, formatted with "f" as a full
            // date and short time.
            if (m_scan.Details.DeleteDays == -1)
            {
                lblKeep.Text = "Scan Results kept";
                lblDeleteDate.Visible = false;
                btnKeep.Visible = false;
            }
            else
            {
                lblKeep.Text = "Keep Scan results";
                lblDeleteDate.Visible = true;
                lblDeleteDate.Text = "Results automatically deleted on " + m_scan.EndTime.AddDays(m_scan.Details.DeleteDays).ToString("f");
                btnKeep.Visible = true;
            }

            DataSet resultsData = m_db.GetResults(m_scan.ID, true, DateTime.MaxValue);
            DataSet errors = m_db.GetScanErrors(m_scan.ID);
            Hashtable failedIPs = m_db.GetScanIPFailures(m_scan.ID);

            // Each IP failure becomes an extra row in the Unsuccessful table, with the key as
            // Target and the value as Error text. gridErrors then shows both kinds of failure in
            // one band.
            foreach (string failedIp in failedIPs.Keys)
            {
                DataRow row = errors.Tables["Unsuccessful"].NewRow();
                row["Target"] = failedIp;
                row["Error"] = Utils.GetString(failedIPs[failedIp]);
                errors.Tables["Unsuccessful"].Rows.Add(row);
            }

            gridErrors.DataSource = errors;

            gridSuccessful.DataSource = resultsData;
            // The value list maps each raw TotalSize byte count to readable text, so the column
            // still sorts by number but displays a converted size. The lists are cleared first so
            // a list from an earlier load is dropped.
            ValueList valueList = new ValueList();
            gridSuccessful.DisplayLayout.ValueLists.Clear();
            gridSuccessful.DisplayLayout.ValueLists.Add(valueList);
            gridSuccessful.DisplayLayout.Bands["Machines"].Columns["TotalSize"].ValueList = valueList;

            valueList.DisplayStyle = ValueListDisplayStyle.DisplayTextAndPicture;
            valueList.SortStyle = ValueListSortStyle.DescendingByValue;
            foreach(DataRow row in resultsData.Tables["Machines"].Rows)
            {
                long val = Utils.GetLong(row["TotalSize"]);
                valueList.ValueListItems.Add(val, Utils.ConvertFromBytes(val, 2));
            }
            return null;
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            m_fs.Display("Results");
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            // Both answers end in btnClose_Click, so choosing No still leaves this page without
            // deleting.
            DialogResult result = iQMessageBox.Show("Are you sure you want to delete this scan along with its results?", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
                m_db.DeleteScan(m_scan.ID);

            btnClose_Click(sender, e);
        }

        private void btnKeep_Click(object sender, System.EventArgs e)
        {
            // After KeepScan the controls are set the same way as the DeleteDays == -1 branch,
            // without reloading the scan.
            m_db.KeepScan(m_scan.ID);
            lblKeep.Text = "Scan Results kept";
            lblDeleteDate.Visible = false;    
            btnKeep.Visible = false;
        }

        private void gridSuccessful_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_currentTarget = null;
            // Hit-tests the press position. A press on a header or on empty space yields no row,
            // so m_currentTarget stays null and a following double-click does nothing.
            UIElement element = this.gridSuccessful.DisplayLayout.UIElement.ElementFromPoint(new Point( e.X, e.Y ));
            if ( element != null )
            {
                UltraGridRow row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
                if(row != null)
                    m_currentTarget = row.Cells["Target"].Value.ToString();
            }
        }
   
        private void gridSuccessful_DoubleClick(object sender, System.EventArgs e)
        {
            if(m_currentTarget != null)
            {
                // The report covers only this scan's run, narrowed to the machine whose name
                // matched the clicked target. The page switches only if LoadReport returns true,
                // and PreviousControl lets the report page come back to this summary.
                long[] runs = { m_scan.ID };
                ReportParams reportParams = new ReportParams(runs);
                reportParams.MachineID = m_db.GetMachine(m_currentTarget).ID;

                if (m_fs.m_ucScanReport.LoadReport(reportParams, true))
                {
                    m_fs.m_ucScanReport.PreviousControl = "ScanSummary";
                    m_fs.Display("ScanReport");
                }
            }
        }
     }

}
