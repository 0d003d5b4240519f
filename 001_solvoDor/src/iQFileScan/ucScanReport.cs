/*
 * Shows the results of one or more file scans as a two-level grid of machines and the files found
 * on each, and lets the user act on those files. LoadReport runs LoadReportThread behind a
 * progress window to query totals and rows and bind them to the grid, then DisplayDetails fills
 * the collapsible summary of the filters that were used. The context menu resolves each file's
 * reachable path through GetRemotePath, which can impersonate stored credentials. Copy, move and
 * delete jobs then run on a single-threaded pool and report into a results dialog. The grey row
 * colour in DELETED_COLOUR is shared state: it is set when rows load and when a move or delete
 * succeeds, and it is read later to decide which rows can still be acted on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using solvoDor.Common.Tools;
using iQNetScan.DAL;
using solvoDor.iQNetScan;
using solvoDor.iQNetScan.GUI;
using solvoDor.iQFileScan.DataClasses;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Printing;
using System.Collections.Generic;
using solvoDor.iQNetScan.GUI.AuxForms;
using Infragistics.Win.Misc;

namespace solvoDor.iQFileScan
{
    /// <summary>
    /// Summary description for ucScanReport.
    /// </summary>
    internal class ucScanReport : FileScanPage, IQNSPrintable
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private UltraPictureBox picExcel;
        private UltraCheckEditor chkErrors;
        private UltraButton btnBack;
        /// <summary>
        /// Shared by every grid row; which items are enabled and what their captions say is
        /// recomputed each time it pops up, in gridContext_Popup.
        /// </summary>
        private ContextMenu gridContext;
        private MenuItem mnuOpen;
        private MenuItem mnuCopy;
        private MenuItem mnuMove;
        private MenuItem mnuDelete;
        private MenuItem mnuOpenFolder;
        private MenuItem mnuCopyPath;
        private UltraLabel lblTemplate;
        private MenuItem menuItem1;
        private MenuItem ExpandAll;
        private MenuItem CollapseAll;

        /// <summary>
        /// Used as a status marker as well as a display colour: other methods compare a row's
        /// ForeColor against it to tell whether the file is gone, so changing it changes behaviour,
        /// not just looks.
        /// </summary>
        private static readonly Color DELETED_COLOUR = Color.Gray;
        /// <summary>
        /// Set by GetResultTotals at the start of LoadReportThread; it decides whether the
        /// large-report prompt appears and feeds the total count label.
        /// </summary>
        private long m_totalFileCount = 0;
        /// <summary>
        /// Also filled by GetResultTotals and shown in lblTotalSize after byte conversion.
        /// </summary>
        private long m_totalFileSize = 0;
        /// <summary>
        /// Name of the page the Back button returns to; it is only written through PreviousControl
        /// and stays empty until a caller sets it.
        /// </summary>
        private string m_previousControl = "";
        #region Form Controls

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private Infragistics.Win.UltraWinGrid.UltraGrid gridReport;
        private Infragistics.Win.Misc.UltraLabel lblTotalFileCount;
        private Infragistics.Win.Misc.UltraLabel lblTotalSize;
        private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel1;
        private Infragistics.Win.Misc.UltraLabel lblScanTime;
        private Infragistics.Win.Misc.UltraLabel lblFilename;
        private Infragistics.Win.Misc.UltraLabel lblCreationDate;
        private Infragistics.Win.Misc.UltraLabel lblModifiedDate;
        private Infragistics.Win.Misc.UltraLabel lblFileSize;
        private Infragistics.Win.Misc.UltraLabel lblMachineName;
        private Infragistics.Win.Misc.UltraExpandableGroupBox grpReportDetails;
        private Infragistics.Win.Misc.UltraButton btnClose;
        private Infragistics.Win.UltraWinGrid.UltraGridPrintDocument printDoc;
        #endregion
        /// <summary>
        /// Hands the owning scanner object to the base page, then builds the designer controls.
        /// </summary>
        public ucScanReport(iQFileScan fs) : base(fs)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container owns printDoc, which was created with this.components, so
            // disposing it also releases the print document.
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
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucScanReport));
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            UltraGridBand ultraGridBand1 = new UltraGridBand("Machines", -1);
            UltraGridColumn ultraGridColumn1 = new UltraGridColumn("Target");
            UltraGridColumn ultraGridColumn3 = new UltraGridColumn("NumFiles");
            UltraGridColumn ultraGridColumn4 = new UltraGridColumn("TotalSize");
            UltraGridColumn ultraGridColumn20 = new UltraGridColumn("Files");
            UltraGridBand ultraGridBand2 = new UltraGridBand("Files", 0);
            UltraGridColumn ultraGridColumn6 = new UltraGridColumn("Target");
            UltraGridColumn ultraGridColumn7 = new UltraGridColumn("Path");
            UltraGridColumn ultraGridColumn8 = new UltraGridColumn("Filename");
            UltraGridColumn ultraGridColumn9 = new UltraGridColumn("Type");
            UltraGridColumn ultraGridColumn10 = new UltraGridColumn("CreationDate");
            UltraGridColumn ultraGridColumn11 = new UltraGridColumn("ModifiedDate");
            UltraGridColumn ultraGridColumn12 = new UltraGridColumn("FileSize");
            UltraGridColumn ultraGridColumn14 = new UltraGridColumn("Text");
            UltraGridColumn ultraGridColumn15 = new UltraGridColumn("Error");
            UltraGridColumn ultraGridColumn30 = new UltraGridColumn("DeletedDate");
            UltraGridColumn ultraGridColumn5 = new UltraGridColumn("Counter");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.gridReport = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.gridContext = new System.Windows.Forms.ContextMenu();
            this.mnuOpen = new System.Windows.Forms.MenuItem();
            this.mnuCopy = new System.Windows.Forms.MenuItem();
            this.mnuMove = new System.Windows.Forms.MenuItem();
            this.mnuDelete = new System.Windows.Forms.MenuItem();
            this.mnuOpenFolder = new System.Windows.Forms.MenuItem();
            this.mnuCopyPath = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.ExpandAll = new System.Windows.Forms.MenuItem();
            this.CollapseAll = new System.Windows.Forms.MenuItem();
            this.lblTotalFileCount = new Infragistics.Win.Misc.UltraLabel();
            this.lblTotalSize = new Infragistics.Win.Misc.UltraLabel();
            this.grpReportDetails = new Infragistics.Win.Misc.UltraExpandableGroupBox();
            this.ultraExpandableGroupBoxPanel1 = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            this.lblFilename = new Infragistics.Win.Misc.UltraLabel();
            this.lblScanTime = new Infragistics.Win.Misc.UltraLabel();
            this.lblCreationDate = new Infragistics.Win.Misc.UltraLabel();
            this.lblModifiedDate = new Infragistics.Win.Misc.UltraLabel();
            this.lblFileSize = new Infragistics.Win.Misc.UltraLabel();
            this.lblMachineName = new Infragistics.Win.Misc.UltraLabel();
            this.lblTemplate = new Infragistics.Win.Misc.UltraLabel();
            this.btnClose = new Infragistics.Win.Misc.UltraButton();
            this.printDoc = new Infragistics.Win.UltraWinGrid.UltraGridPrintDocument(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.picExcel = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.chkErrors = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.btnBack = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpReportDetails)).BeginInit();
            this.grpReportDetails.SuspendLayout();
            this.ultraExpandableGroupBoxPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 19);
            this.label3.TabIndex = 56;
            this.label3.Text = "Scan Report";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(16, 24);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(607, 4);
            this.pictureBox2.TabIndex = 57;
            this.pictureBox2.TabStop = false;
            // 
            // gridReport
            // 
            this.gridReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridReport.ContextMenu = this.gridContext;
            this.gridReport.Cursor = System.Windows.Forms.Cursors.Default;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            this.gridReport.DisplayLayout.Appearance = appearance3;
            this.gridReport.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 278;
            ultraGridColumn3.Format = "n0";
            ultraGridColumn3.Header.Caption = "Number of Files";
            ultraGridColumn3.Header.VisiblePosition = 1;
            ultraGridColumn3.Width = 148;
            ultraGridColumn4.Header.Caption = "Total File Size";
            ultraGridColumn4.Header.VisiblePosition = 2;
            ultraGridColumn4.Width = 144;
            ultraGridColumn20.Header.VisiblePosition = 3;
            ultraGridBand1.Columns.AddRange(new object[] {
                                                             ultraGridColumn1,
                                                             ultraGridColumn3,
                                                             ultraGridColumn4,
                                                             ultraGridColumn20});
            ultraGridColumn6.Header.VisiblePosition = 0;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn6.Width = 76;
            ultraGridColumn7.Header.VisiblePosition = 1;
            ultraGridColumn7.Width = 259;
            ultraGridColumn8.Header.VisiblePosition = 2;
            ultraGridColumn8.Width = 148;
            ultraGridColumn9.Header.VisiblePosition = 3;
            ultraGridColumn9.Width = 144;
            ultraGridColumn10.Header.Caption = "Creation Date";
            ultraGridColumn10.Header.VisiblePosition = 4;
            ultraGridColumn10.MaxWidth = 100;
            ultraGridColumn10.Width = 79;
            ultraGridColumn11.Header.Caption = "Modified Date";
            ultraGridColumn11.Header.VisiblePosition = 5;
            ultraGridColumn11.MaxWidth = 100;
            ultraGridColumn11.Width = 70;
            ultraGridColumn12.Header.Caption = "File Size";
            ultraGridColumn12.Header.VisiblePosition = 6;
            ultraGridColumn12.MaxWidth = 100;
            ultraGridColumn12.Width = 67;
            ultraGridColumn14.Header.Caption = "Text Inside File";
            ultraGridColumn14.Header.VisiblePosition = 7;
            ultraGridColumn14.Width = 100;
            ultraGridColumn15.Header.VisiblePosition = 8;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn15.Width = 40;
            ultraGridColumn30.Header.VisiblePosition = 9;
            ultraGridColumn30.Hidden = true;
            ultraGridColumn30.Width = 79;
            ultraGridColumn5.Header.VisiblePosition = 10;
            ultraGridColumn5.Hidden = true;
            ultraGridColumn5.Width = 54;
            ultraGridBand2.Columns.AddRange(new object[] {
                                                             ultraGridColumn6,
                                                             ultraGridColumn7,
                                                             ultraGridColumn8,
                                                             ultraGridColumn9,
                                                             ultraGridColumn10,
                                                             ultraGridColumn11,
                                                             ultraGridColumn12,
                                                             ultraGridColumn14,
                                                             ultraGridColumn15,
                                                             ultraGridColumn30,
                                                             ultraGridColumn5});
            this.gridReport.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.gridReport.DisplayLayout.GroupByBox.Hidden = true;
            this.gridReport.DisplayLayout.InterBandSpacing = 1;
            this.gridReport.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridReport.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridReport.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridReport.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridReport.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.gridReport.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.gridReport.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            this.gridReport.DisplayLayout.Override.GroupByRowDescriptionMask = "Target machine : [value]  Files found: [count]";
            appearance4.BackColor = System.Drawing.Color.FloralWhite;
            appearance4.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.PolyLinear;
            appearance4.FontData.BoldAsString = "True";
            appearance4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
            appearance4.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance4.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.gridReport.DisplayLayout.Override.HeaderAppearance = appearance4;
            appearance5.BackColor = System.Drawing.Color.FloralWhite;
            this.gridReport.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
            this.gridReport.DisplayLayout.Override.RowAppearance = appearance6;
            this.gridReport.DisplayLayout.Override.RowFilterMode = Infragistics.Win.UltraWinGrid.RowFilterMode.AllRowsInBand;
            this.gridReport.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.gridReport.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridReport.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridReport.DisplayLayout.RowConnectorColor = System.Drawing.Color.Empty;
            this.gridReport.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Vertical;
            this.gridReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.gridReport.Location = new System.Drawing.Point(15, 80);
            this.gridReport.Name = "gridReport";
            this.gridReport.Size = new System.Drawing.Size(608, 336);
            this.gridReport.TabIndex = 58;
            // 
            // gridContext
            // 
            this.gridContext.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.mnuOpen,
                                                                                        this.mnuCopy,
                                                                                        this.mnuMove,
                                                                                        this.mnuDelete,
                                                                                        this.mnuOpenFolder,
                                                                                        this.mnuCopyPath,
                                                                                        this.menuItem1,
                                                                                        this.ExpandAll,
                                                                                        this.CollapseAll});
            this.gridContext.Popup += new System.EventHandler(this.gridContext_Popup);
            // 
            // mnuOpen
            // 
            this.mnuOpen.Index = 0;
            this.mnuOpen.Text = "Open File";
            this.mnuOpen.Click += new System.EventHandler(this.OpenFileOption);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Index = 1;
            this.mnuCopy.Text = "Copy";
            this.mnuCopy.Click += new System.EventHandler(this.CopyMoveDeleteMenuOption);
            // 
            // mnuMove
            // 
            this.mnuMove.Index = 2;
            this.mnuMove.Text = "Move";
            this.mnuMove.Click += new System.EventHandler(this.CopyMoveDeleteMenuOption);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Index = 3;
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.CopyMoveDeleteMenuOption);
            // 
            // mnuOpenFolder
            // 
            this.mnuOpenFolder.Index = 4;
            this.mnuOpenFolder.Text = "Open Containing Folder";
            this.mnuOpenFolder.Click += new System.EventHandler(this.OpenPathOption);
            // 
            // mnuCopyPath
            // 
            this.mnuCopyPath.Index = 5;
            this.mnuCopyPath.Text = "Copy Path to Clipboard";
            this.mnuCopyPath.Click += new System.EventHandler(this.CopyClipboardOption);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            this.menuItem1.Text = "-";
            // 
            // ExpandAll
            // 
            this.ExpandAll.Index = 7;
            this.ExpandAll.Text = "Expand All";
            this.ExpandAll.Click += new System.EventHandler(this.ExpandAll_Click);
            // 
            // CollapseAll
            // 
            this.CollapseAll.Index = 8;
            this.CollapseAll.Text = "Collapse All";
            this.CollapseAll.Click += new System.EventHandler(this.CollapseAll_Click);
            // 
            // lblTotalFileCount
            // 
            this.lblTotalFileCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTotalFileCount.Location = new System.Drawing.Point(16, 40);
            this.lblTotalFileCount.Name = "lblTotalFileCount";
            this.lblTotalFileCount.Size = new System.Drawing.Size(248, 16);
            this.lblTotalFileCount.TabIndex = 59;
            this.lblTotalFileCount.Text = "Total number of files found: ";
            // 
            // lblTotalSize
            // 
            this.lblTotalSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance35.TextHAlign = Infragistics.Win.HAlign.Right;
            this.lblTotalSize.Appearance = appearance35;
            this.lblTotalSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTotalSize.Location = new System.Drawing.Point(376, 40);
            this.lblTotalSize.Name = "lblTotalSize";
            this.lblTotalSize.Size = new System.Drawing.Size(248, 16);
            this.lblTotalSize.TabIndex = 59;
            this.lblTotalSize.Text = "Total file size";
            // 
            // grpReportDetails
            // 
            this.grpReportDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpReportDetails.Controls.Add(this.ultraExpandableGroupBoxPanel1);
            this.grpReportDetails.Expanded = false;
            this.grpReportDetails.ExpandedSize = new System.Drawing.Size(616, 144);
            this.grpReportDetails.Location = new System.Drawing.Point(8, 56);
            this.grpReportDetails.Name = "grpReportDetails";
            this.grpReportDetails.Size = new System.Drawing.Size(616, 21);
            this.grpReportDetails.SupportThemes = false;
            this.grpReportDetails.TabIndex = 60;
            this.grpReportDetails.Text = "Report Details";
            this.grpReportDetails.ExpandedStateChanged += new System.EventHandler(this.grpReportDetails_ExpandedStateChanged);
            // 
            // ultraExpandableGroupBoxPanel1
            // 
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblFilename);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblScanTime);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblCreationDate);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblModifiedDate);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblFileSize);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblMachineName);
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.lblTemplate);
            this.ultraExpandableGroupBoxPanel1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraExpandableGroupBoxPanel1.Name = "ultraExpandableGroupBoxPanel1";
            this.ultraExpandableGroupBoxPanel1.Size = new System.Drawing.Size(610, 102);
            this.ultraExpandableGroupBoxPanel1.TabIndex = 0;
            this.ultraExpandableGroupBoxPanel1.Visible = false;
            // 
            // lblFilename
            // 
            this.lblFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilename.Location = new System.Drawing.Point(8, 40);
            this.lblFilename.Name = "lblFilename";
            this.lblFilename.Size = new System.Drawing.Size(600, 16);
            this.lblFilename.TabIndex = 1;
            this.lblFilename.Text = "Filename Blah";
            // 
            // lblScanTime
            // 
            this.lblScanTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScanTime.Location = new System.Drawing.Point(8, 8);
            this.lblScanTime.Name = "lblScanTime";
            this.lblScanTime.Size = new System.Drawing.Size(600, 16);
            this.lblScanTime.TabIndex = 0;
            this.lblScanTime.Text = "Scans run between 11/11/1111 11:11 and 11/11/1111 11:11";
            // 
            // lblCreationDate
            // 
            this.lblCreationDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCreationDate.Location = new System.Drawing.Point(8, 56);
            this.lblCreationDate.Name = "lblCreationDate";
            this.lblCreationDate.Size = new System.Drawing.Size(600, 16);
            this.lblCreationDate.TabIndex = 1;
            this.lblCreationDate.Text = "CreationDate Blah";
            // 
            // lblModifiedDate
            // 
            this.lblModifiedDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblModifiedDate.Location = new System.Drawing.Point(8, 72);
            this.lblModifiedDate.Name = "lblModifiedDate";
            this.lblModifiedDate.Size = new System.Drawing.Size(600, 16);
            this.lblModifiedDate.TabIndex = 1;
            this.lblModifiedDate.Text = "Last Modified Date Blah";
            // 
            // lblFileSize
            // 
            this.lblFileSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileSize.Location = new System.Drawing.Point(8, 88);
            this.lblFileSize.Name = "lblFileSize";
            this.lblFileSize.Size = new System.Drawing.Size(600, 16);
            this.lblFileSize.TabIndex = 1;
            this.lblFileSize.Text = "File Size Blah";
            // 
            // lblMachineName
            // 
            this.lblMachineName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMachineName.Location = new System.Drawing.Point(8, 104);
            this.lblMachineName.Name = "lblMachineName";
            this.lblMachineName.Size = new System.Drawing.Size(600, 16);
            this.lblMachineName.TabIndex = 1;
            this.lblMachineName.Text = "Machine Name Blah";
            // 
            // lblTemplate
            // 
            this.lblTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTemplate.Location = new System.Drawing.Point(8, 24);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(600, 16);
            this.lblTemplate.TabIndex = 1;
            this.lblTemplate.Text = "Template Blah";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(548, 432);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 68;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // printDoc
            // 
            this.printDoc.DocumentName = "iQFileScan Report";
            this.printDoc.FitWidthToPages = 1;
            this.printDoc.Footer.Margins.Top = 10;
            this.printDoc.Footer.TextRight = "[Page #]";
            this.printDoc.Grid = this.gridReport;
            appearance34.FontData.BoldAsString = "True";
            appearance34.FontData.ItalicAsString = "True";
            appearance34.FontData.Name = "Trebuchet MS";
            appearance34.FontData.SizeInPoints = 10F;
            this.printDoc.Header.Appearance = appearance34;
            this.printDoc.Header.Margins.Bottom = 10;
            this.printDoc.Header.TextCenter = "iQFileScan Report";
            this.printDoc.PageBody.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(352, 432);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 26);
            this.label2.TabIndex = 69;
            this.label2.Text = "Export to Microsoft\x00AE Excel";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picExcel
            // 
            this.picExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picExcel.BorderShadowColor = System.Drawing.Color.Empty;
            this.picExcel.Image = ((object)(resources.GetObject("picExcel.Image")));
            this.picExcel.Location = new System.Drawing.Point(504, 432);
            this.picExcel.Name = "picExcel";
            this.picExcel.Size = new System.Drawing.Size(26, 26);
            this.picExcel.TabIndex = 70;
            this.picExcel.Click += new System.EventHandler(this.picExcel_Click);
            // 
            // chkErrors
            // 
            this.chkErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkErrors.Location = new System.Drawing.Point(104, 432);
            this.chkErrors.Name = "chkErrors";
            this.chkErrors.Size = new System.Drawing.Size(112, 26);
            this.chkErrors.TabIndex = 71;
            this.chkErrors.Text = "Hide Errors";
            this.chkErrors.CheckedChanged += new System.EventHandler(this.chkErrors_CheckedChanged);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.Location = new System.Drawing.Point(16, 432);
            this.btnBack.Name = "btnBack";
            this.btnBack.TabIndex = 68;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // ucScanReport
            // 
            this.Controls.Add(this.chkErrors);
            this.Controls.Add(this.picExcel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.grpReportDetails);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblTotalFileCount);
            this.Controls.Add(this.gridReport);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lblTotalSize);
            this.Controls.Add(this.btnBack);
            this.Name = "ucScanReport";
            this.Size = new System.Drawing.Size(639, 476);
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpReportDetails)).EndInit();
            this.grpReportDetails.ResumeLayout(false);
            this.ultraExpandableGroupBoxPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        // called when the page is first viewed
        internal override void Reload()
        {

        }

        /// <summary>
        /// Returns false if the background load fails or the user cancels the large-report prompt;
        /// the filter summary is rebuilt only on success.
        /// </summary>
        internal bool LoadReport(ReportParams Params, bool expanded)
        {
            // The parameter array order (report parameters, then the expand flag) must match the
            // casts at the top of LoadReportThread, and its boxed bool result is unboxed here.
            bool Success = (bool)frmProgress.StartBackgroupProcess(this,
                "Generating Report", 
                new frmProgress.LoadingCallbackParams(this.LoadReportThread), 
                new object[2] { Params, expanded });

            if (Success)
            {
                DisplayDetails (Params);

            }
            return Success;
        }
        /// <summary>
        /// Does the query and grid binding, and returns true, or false when the user cancels the
        /// large-report prompt.
        /// </summary>
        private object LoadReportThread(params object[] paramArray)
        {
            ReportParams toGet = (ReportParams)paramArray[0];
            bool expanded = (bool)paramArray[1];

            bool hide = false;

            // Totals are fetched before the rows because the file count decides whether to offer a
            // summary-only report.
            m_db.GetResultTotals(ref toGet, out m_totalFileCount, out m_totalFileSize);

            // Clicking headers sorts on several columns by default; this is reset to Default below
            // only when the user declines the summary for a large report.
            this.gridReport.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;


            // Clears any sort left from an earlier load so the new data arrives unsorted.
            foreach (UltraGridBand Band in gridReport.DisplayLayout.Bands)
            {
                Band.SortedColumns.Clear();
            }

            // The limit comes from the MaxReportSize setting and defaults to 100000; for example,
            // 150,000 matching files exceeds the default and triggers the prompt, while exactly
            // 100,000 does not.
            if (m_totalFileCount > Int64.Parse(Config.GetValue("MaxReportSize", "100000")))
            {
                // The progress window is hidden while the question is up and shown again once it
                // is answered.
                frmProgress.HideProgress();
                DialogResult res = iQMessageBox.Show (iQNetScanApplicationPluginBase.MainForm,
                    string.Format("This Report will contain {0:n0} files and will take a long time to generate\nWould you like a summary report instead?", m_totalFileCount),
                    "Large Report", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                frmProgress.UnhideProgress();

                // Cancel abandons the load; the grid keeps whatever it showed before.
                if (res == DialogResult.Cancel)
                {
                    return false;
                }
                // Yes selects the summary: the flag goes to GetResults and later switches the grid
                // to the machines band only.
                if (res == DialogResult.Yes)
                {
                    hide = true;
                }
                else
                {
                    // No keeps the full file list but turns header clicking back to the grid's
                    // default action.
                    this.gridReport.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.Default;
                }

            }

            DateTime lowScanTime;
            DateTime highScanTime;

            // Only the earliest scan time is used here, and it is passed on to GetResults.
            m_db.GetResultTimes(toGet.ScanIDs, out lowScanTime, out highScanTime);

            DataSet dbResults = m_db.GetResults(ref toGet, hide, lowScanTime);


            // The "n0" format adds group separators and no decimals, so 1234567 shows as 1,234,567
            // under an English culture.
            lblTotalFileCount.Text = "Total File Count : " + m_totalFileCount.ToString("n0");

            lblTotalSize.Text = "Total File Size : " + Utils.ConvertFromBytes(m_totalFileSize, 2);

            // The bound DataSet must contain the tables "Machines" and "FilesTable", which are
            // read by name just below.
            this.gridReport.DataSource = dbResults;
            // Create a value list for total size
            Infragistics.Win.ValueList totalSizes = new Infragistics.Win.ValueList();

            // A single value list serves both size columns, so each raw byte count is paired with
            // its converted text while sorting uses the numeric data value.
            gridReport.DisplayLayout.ValueLists.Clear();
            gridReport.DisplayLayout.ValueLists.Add(totalSizes);

            gridReport.DisplayLayout.Bands["Machines"].Columns["TotalSize"].ValueList = totalSizes;
            gridReport.DisplayLayout.Bands["Files"].Columns["FileSize"].ValueList = totalSizes;

            totalSizes.DisplayStyle = Infragistics.Win.ValueListDisplayStyle.DataValue;
            totalSizes.SortStyle = Infragistics.Win.ValueListSortStyle.DataValueAscending;

            // One entry per machine total.
            foreach (DataRow row in dbResults.Tables["Machines"].Rows)
            {
                long totalSize = Utils.GetLong(row["TotalSize"]);
                totalSizes.ValueListItems.Add(totalSize, Utils.ConvertFromBytes(totalSize, 2));
            }

            bool textFound = false;
            // The same pass over the file rows adds each file size and notes whether any file has
            // non-empty text, which decides whether the Text column is shown.
            foreach (DataRow row in dbResults.Tables["FilesTable"].Rows)
            {

                long size = Utils.GetLong(row["FileSize"]);
                totalSizes.ValueListItems.Add(size, Utils.ConvertFromBytes(size, 2));
                // DBNull is checked first so that only real, non-empty strings count as found
                // text.
                if (row["Text"] != System.DBNull.Value)
                {
                    if (row["Text"].ToString().Length > 0)
                    {
                        textFound = true;
                    }
                }
            }

            // Collapse to only machines if too many rows
            //
            if (hide)
            {
                // Summary mode shows machine rows only, with no expandable file rows.
                gridReport.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;

            }
            else
            {
                gridReport.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.MultiBand;

                // Only rows in the files band whose Error cell is "N" are coloured: grey when a
                // deleted date is present, default otherwise; other rows keep their existing
                // colour.
                foreach (UltraGridRow row in gridReport.Rows)
                {
                    foreach (UltraGridRow childRow in row.ChildBands[0].Rows)
                    {
                        if (childRow.Band.Index == 1 && childRow.Cells["Error"].Text == "N")
                        {
                            if (childRow.Cells["DeletedDate"].Value != null && childRow.Cells["DeletedDate"].Value != DBNull.Value)
                            {
                                childRow.Appearance.ForeColor = DELETED_COLOUR;
                            }
                            else
                            {
                                childRow.Appearance.ForeColor = Color.Empty;
                            }
                        }
                    }
                }

            }

            // If no file carried any text, the Text Inside File column is hidden; otherwise it is
            // shown again, which undoes a hide left over from a previous load.
            if (!textFound)
            {
                this.gridReport.DisplayLayout.Bands["Files"].Columns["Text"].Hidden = true;
            }
            else
            {
                this.gridReport.DisplayLayout.Bands["Files"].Columns["Text"].Hidden = false;
            }

            // The expand flag passed to LoadReport decides whether every level starts open or
            // closed.
            if (expanded)
            {
                gridReport.Rows.ExpandAll(true);
            }
            else
            {
                gridReport.Rows.CollapseAll(true);
            }

            // Unchecking the box fires chkErrors_CheckedChanged, which clears any error filter
            // left over from a previous report.
            chkErrors.Checked = false;

            return true;
        }

        // Display the details about the scan and filters
        // 
        private void DisplayDetails(ReportParams details)
        {
            // Each shown label is placed at NextTop and moves it down by 16 pixels; for example,
            // scan time, template and filename labels give NextTop 48, so the group box height
            // becomes 68.
            int NextTop = 0;

            lblScanTime.Top = NextTop;
            NextTop += 16;

            DateTime startTime;
            DateTime endTime;
            // The same time range the query used is looked up again to word the scan-time line.
            m_db.GetResultTimes(details.ScanIDs, out startTime, out endTime);

            // The wording is singular only when exactly one scan ID was selected.
            if (details.ScanIDs.Length == 1)
            {
                lblScanTime.Text = "Scan that ran from " + startTime + " to " + endTime;
            }
            else
            {
                lblScanTime.Text = "Selected scans that ran from " + startTime + " to " + endTime;
            }
            // Plain assignment, not +=, so each reload replaces the print header; every later
            // shown line is appended after a newline.
            printDoc.Header.TextLeft = "\n" + lblScanTime.Text;
            // Work out the unique templates
            // 
            string templates = "";
            // Template names are collected without duplicates and skipped when null; for example,
            // scans using A, B, A give "A, B" and the plural caption.
            ArrayList templateArray = new ArrayList();
            foreach (long id in details.ScanIDs)
            {
                string currentTemplate = m_db.GetScanTemplateName(id);
                if (currentTemplate != null && !templateArray.Contains(currentTemplate))
                {
                    if (templateArray.Count != 0)
                    {
                        templates += ", ";
                    }
                    templateArray.Add(currentTemplate);
                    templates += currentTemplate;
                }
            }

            if (templateArray.Count > 0)
            {
                lblTemplate.Top = NextTop;
                NextTop += 16;
                if (templateArray.Count > 1)
                {
                    lblTemplate.Text = "Templates used: " + templates;
                }
                else
                {
                    lblTemplate.Text = "Template: " + templates;
                }
                printDoc.Header.TextLeft += "\n" + lblTemplate.Text;
            }

            // The bad-word flag takes precedence over a filename filter; with neither, the label
            // is hidden.
            if (details.BadFileNames)
            {
                lblFilename.Top = NextTop;
                NextTop += 16;
                lblFilename.Text = "Filenames containing a bad word";
                printDoc.Header.TextLeft += "\n" + lblFilename.Text;
            }
            else
                if (details.Filename != null)
            {
                lblFilename.Top = NextTop;
                NextTop += 16;
                lblFilename.Text = "Filenames containing '" + details.Filename + "'";
                printDoc.Header.TextLeft += "\n" + lblFilename.Text;
            }
            else
            {
                lblFilename.Visible = false;
            }

            // DateTime.MinValue on a side means no bound on that side, and both at MinValue means
            // no creation-date filter.
            if (details.CreationHigh == DateTime.MinValue && details.CreationLow == DateTime.MinValue)
            {
                lblCreationDate.Visible = false;
            }
            else
            {
                lblCreationDate.Top = NextTop;
                NextTop += 16;
                // A missing lower bound reads "before" the upper one, a missing upper bound reads
                // "after" the lower one, and both present read "between".
                if (details.CreationLow == DateTime.MinValue)
                {
                    lblCreationDate.Text = "File Creation Date is before " + details.CreationHigh;
                }
                else
                    if (details.CreationHigh == DateTime.MinValue)
                {
                    lblCreationDate.Text = "File Creation Date is after " + details.CreationLow;
                }
                else
                {
                    lblCreationDate.Text = "File Creation Date is between " + details.CreationLow + " and " + details.CreationHigh;
                }
                printDoc.Header.TextLeft += "\n" + lblCreationDate.Text;
            }

            // The same MinValue rules as the creation date, applied to the last-modified bounds.
            if (details.ModifiedHigh == DateTime.MinValue && details.ModifiedLow == DateTime.MinValue)
            {
                lblModifiedDate.Visible = false;
            }
            else
            {
                lblModifiedDate.Top = NextTop;
                NextTop += 16;
                if (details.ModifiedLow == DateTime.MinValue)
                {
                    lblModifiedDate.Text = "File Last Modified Date is before " + details.ModifiedHigh;
                }
                else
                    if (details.ModifiedHigh == DateTime.MinValue)
                {
                    lblModifiedDate.Text = "File Last Modified Date is after " + details.ModifiedLow;
                }
                else
                {
                    lblModifiedDate.Text = "File Last Modified Date is between " + details.ModifiedLow + " and " + details.ModifiedHigh;
                }
                printDoc.Header.TextLeft += "\n" + lblModifiedDate.Text;
            }

            // A value of -1 marks an absent size bound, following the same before/after/between
            // pattern as the dates.
            if (details.SizeHigh == -1 && details.SizeLow == -1)
            {
                lblFileSize.Visible = false;
            }
            else
            {
                lblFileSize.Top = NextTop;
                NextTop += 16;
                if (details.SizeLow == -1)
                {
                    lblFileSize.Text = "File Size is below " + Utils.ConvertFromBytes(details.SizeHigh, 2);
                }
                else
                    if (details.SizeHigh == -1)
                {
                    lblFileSize.Text = "File Size is above " + Utils.ConvertFromBytes(details.SizeLow, 2);
                }
                else
                {
                    lblFileSize.Text = "File Size is between " + Utils.ConvertFromBytes(details.SizeLow, 2)
                        + " and " + Utils.ConvertFromBytes(details.SizeHigh, 2);
                }
                printDoc.Header.TextLeft += "\n" + lblFileSize.Text;
            }

            // A machine-name text filter takes precedence over a specific machine ID; an ID of -1
            // means none, and otherwise the name is looked up through GetMachine.
            if (details.MachineName != null)
            {
                lblMachineName.Top = NextTop;
                NextTop += 16;
                lblMachineName.Text = "Machine Name contains '" + details.MachineName + "'";
                printDoc.Header.TextLeft += "\n" + lblMachineName.Text;
            }
            else
                if (details.MachineID != -1)
            {
                lblMachineName.Top = NextTop;
                NextTop += 16;
                lblMachineName.Text = "Machine Name is " + m_db.GetMachine(details.MachineID).Target;
                printDoc.Header.TextLeft += "\n" + lblMachineName.Text;
            }
            else
            {
                lblMachineName.Visible = false;
            }

            // The height is set while the box is expanded, so it applies to the expanded state,
            // and the box is then collapsed again so the report opens with the details closed.
            grpReportDetails.Expanded = true;
            this.grpReportDetails.Height = NextTop + 20;
            grpReportDetails.Expanded = false;
        }

        /// <summary>
        /// Keeps the grid's bottom edge fixed while its top follows the group box; for example,
        /// with the grid at top 80 and height 336 (bottom 416), a box at 56 growing to height 68
        /// moves the grid to top 124 with height 292.
        /// </summary>
        private void grpReportDetails_ExpandedStateChanged(object sender, System.EventArgs e)
        {
            int originalBottom = this.gridReport.Top + this.gridReport.Height;
            this.gridReport.Top = this.grpReportDetails.Top + this.grpReportDetails.Height;
            this.gridReport.Height = originalBottom - this.gridReport.Top;
        }

        /// <summary>
        /// Returns to the page registered as "Results".
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            m_fs.Display("Results");
        }

        #region IQNSPrintable Members

        /// <summary>
        /// The report page always allows printing.
        /// </summary>
        public bool IsPrintable()
        {
            return true;
        }

        /// <summary>
        /// Shows a print preview of the grid, with 40-unit margins (hundredths of an inch) on every
        /// side.
        /// </summary>
        public void Print()
        {

			printDoc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(40,40,40,40);

			UltraPrintPreviewDialog upreview = new UltraPrintPreviewDialog();
			upreview.Document = printDoc;
			upreview.DisplayPreviewStatus = true;

			upreview.AutoGeneratePreview = true;

			upreview.UseAntiAlias = true;

			// HANDLE EXCEPTION AND CANCEL COMMANDS
			upreview.Printing += new PrintingEventHandler (this.uPrintPreview_Printing );

			// The grid's border is removed only for the preview, and the original style is put
			// back after the modal dialog closes.
			Infragistics.Win.UIElementBorderStyle GridOriginalBorderStyle = printDoc.Grid.DisplayLayout.BorderStyle;
			printDoc.Grid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;

			upreview.ShowDialog();

			// After done printing we put things back how they were
			//
			printDoc.Grid.DisplayLayout.BorderStyle = GridOriginalBorderStyle;

		}
        #endregion

		/// <summary>
		/// Handles the preview's print command by opening a standard print dialog instead.
		/// </summary>
		private void uPrintPreview_Printing (object sender, PrintingEventArgs e)
		{
			// Cancel the printing arguments before going to the print dialog
			e.Cancel = true;

			// The preview's own print is cancelled first, so nothing prints unless the user
			// confirms the print dialog.
			System.Drawing.Printing.PrintDocument pd = ((UltraPrintPreviewDialog)sender).Document;

			// Create and display the PrintDialog
			System.Windows.Forms.PrintDialog dlg = new System.Windows.Forms.PrintDialog();
			dlg.ShowNetwork = true;
			dlg.AllowPrintToFile = true;
			dlg.AllowSelection = false;
			dlg.AllowSomePages = true;
			dlg.Document = pd;

			// Any result other than OK leaves the page unprinted.
			if (!dlg.ShowDialog(this).Equals (DialogResult.OK))
			{
				return;
			}

			// Get the PrinterSettings
			pd.PrinterSettings = dlg.PrinterSettings;

			// Fire the printer
			pd.Print();
		}
		#region Expansion Methods
		/// <summary>
		/// Expands all the nodes in the grid.
		/// </summary>
		/// <param name="sender">Button</param>
		/// <param name="e">Event Arg</param>
		private void ExpandAll_Click (object sender , System.EventArgs e)
		{
			// The true argument also expands the rows nested under each machine.
			this.gridReport.Rows.ExpandAll ( true );
		}

		/// <summary>
		/// Collapses all the nodes in the grid.
		/// </summary>
		/// <param name="sender">Button</param>
		/// <param name="e">Event Arg</param>
		private void CollapseAll_Click (object sender , System.EventArgs e)
		{
			// The true argument also collapses the nested file rows.
			this.gridReport.Rows.CollapseAll ( true );
		}
		#endregion Expansion Methods
		#region Excel Routines

        #region Common Routines

        /// <summary>
        /// Exports the grid to a chosen .xls file; the default name is Book1.xls, and any failure,
        /// including in the dialog, is shown in a message box.
        /// </summary>
        private void picExcel_Click (object sender , System.EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Title = "Export to Excel";
                dlg.FileName = "Book1.xls";
                dlg.Filter = "Microsoft Office Excel Workbook (*.xls)|*.xls";

                if (dlg.ShowDialog () == DialogResult.OK )
                {
                    UltraGridExcelExporter ExportAll = new UltraGridExcelExporter();
                    ExportAll.Export ( this.gridReport , dlg.FileName );
                }

            }
            catch (Exception ex)
            {
                iQMessageBox.Show(this, "Error exporting to Excel : " + ex.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
		#endregion Methods

        // hide the errors
        //
        private void chkErrors_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box adds a filter that keeps only rows whose Error is "N" in the files
            // band; unchecking removes every condition on that column.
            if (this.chkErrors.Checked)
            {
                this.gridReport.DisplayLayout.Bands[1].ColumnFilters["Error"].FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, "N");
            }
            else
            {
                this.gridReport.DisplayLayout.Bands[1].ColumnFilters["Error"].FilterConditions.Clear();
            }
        }

        /// <summary>
        /// Write-only; the value is read only by btnBack_Click.
        /// </summary>
        internal string PreviousControl
        {
            set
            {
                m_previousControl = value;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Goes back to whichever page was stored through PreviousControl.
            m_fs.Display(m_previousControl, false);
        }

        /// <summary>
        /// Only the first selected row's band is checked, so a selection is treated as all machines
        /// or all files.
        /// </summary>
        private void gridContext_Popup(object sender, EventArgs e)
        {
            if (gridReport.Selected.Rows.Count > 0)
            {
                // Machine rows offer bulk copy, move and delete of their files, with "s" added to
                // the caption when more than one machine is selected; open, folder and path items
                // are off.
                if (gridReport.Selected.Rows[0].Band.Index == 0)
                {
                    string plural = "";
                    if (gridReport.Selected.Rows.Count > 1)
                    {
                        plural = "s";
                    }
                    mnuOpen.Enabled = false;
                    mnuCopy.Enabled = true;
                    mnuMove.Enabled = true;
                    mnuDelete.Enabled = true;
                    mnuCopy.Text = "Copy all results from selected target" + plural;
                    mnuMove.Text = "Move all results from selected target" + plural;
                    mnuDelete.Text = "Delete all results from selected target" + plural;
                    mnuOpenFolder.Enabled = false;
                    mnuCopyPath.Enabled = false;
                }
                else
                {
                    // work out if all are "deleted"
                    if (gridReport.Selected.Rows.Count == 1)
                    {
                        // A grey row (deleted or moved) can still show its folder or copy its
                        // path, but file actions are off.
                        if (gridReport.Selected.Rows[0].Appearance.ForeColor == DELETED_COLOUR)
                        {
                            mnuOpen.Enabled = false;
                            mnuCopy.Enabled = false;
                            mnuMove.Enabled = false;
                            mnuDelete.Enabled = false;
                            mnuOpenFolder.Enabled = true;
                            mnuCopyPath.Enabled = true;
                        }
                        else
                        {
                            // Ignore if the file contents cant be read
                            if (gridReport.Selected.Rows[0].Cells["Error"].Text == "N" && gridReport.Selected.Rows[0].Cells["CreationDate"].Value != System.DBNull.Value)
                            {
                                mnuOpen.Enabled = true;
                                mnuCopy.Enabled = true;
                                mnuMove.Enabled = true;
                                mnuDelete.Enabled = true;
                                mnuOpen.Text = "Open File";
                                mnuCopy.Text = "Copy File";
                                mnuMove.Text = "Move File";
                                mnuDelete.Text = "Delete File";
                                mnuOpenFolder.Enabled = true;
                                mnuCopyPath.Enabled = true;
                            }
                            else
                            {

                                mnuOpen.Enabled = false;
                                mnuCopy.Enabled = false;
                                mnuMove.Enabled = false;
                                mnuDelete.Enabled = false;
                                mnuOpenFolder.Enabled = false;
                                mnuCopyPath.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        // Several file rows allow open, copy, move and delete, but folder and path
                        // items only ever work on a single row.
                        mnuOpen.Enabled = true;
                        mnuCopy.Enabled = true;
                        mnuMove.Enabled = true;
                        mnuDelete.Enabled = true;
                        mnuOpen.Text = "Open Selected Files";
                        mnuCopy.Text = "Copy Selected Files";
                        mnuMove.Text = "Move Selected Files";
                        mnuDelete.Text = "Delete Selected Files";
                        mnuOpenFolder.Enabled = false;
                        mnuCopyPath.Enabled = false;
                    }

                }
            }
            else
            {

                // With nothing selected every item is disabled, and the captions go back to their
                // multi-file wording.
                mnuOpen.Enabled = false;
                mnuCopy.Enabled = false;
                mnuMove.Enabled = false;
                mnuDelete.Enabled = false;
                mnuOpen.Text = "Open Selected Files";
                mnuCopy.Text = "Copy Selected Files";
                mnuMove.Text = "Move Selected Files";
                mnuDelete.Text = "Delete Selected Files";
                mnuOpenFolder.Enabled = false;
                mnuCopyPath.Enabled = false;
            }

        }

        #region File Operations

        // Determines the remote path to the actual file with impersonation
        //
        private string GetRemotePath(string target, string path, string filename, out ImpersonateUser theUser)
        {
            // Starts null so that callers can always test theUser and Stop it; on a non-null
            // return theUser may hold a started impersonation that the caller must stop.
            theUser = null;

            // can only work out for unc locations
            if (target.IndexOf("\\") == -1)
            {
                // The target is expected as domain\computer; with no backslash there is nothing to
                // split, so no path is returned.
                return null;
            }

            // Only the first two parts are used: part 0 is the domain and part 1 the computer.
            string[] bits = target.Split('\\');
            string domain = bits[0];
            string computer = bits[1];

            bool samePC = false;
            // check against local
            string thisDomain;
            string thisComputer;
            // A case-insensitive match with this machine's domain and computer means the local
            // path is used directly, with no remote translation.
            Discovery.GetDomainAndComputer(Environment.MachineName, out thisDomain, out thisComputer);

            if (thisDomain.ToUpper().Equals(domain.ToUpper()) && thisComputer.ToUpper().Equals(computer.ToUpper()))
            {
                samePC = true;
            }

            // if were dealing with folders then we know what path we want, so we can test it
            if (filename == null)
            {
                // First try without credentials: a folder request (filename null) checks
                // Directory.Exists, and a file request combines path and name and checks
                // File.Exists.
                string prospectivePath;
                if (samePC)
                {
                    prospectivePath = path;
                }
                else
                {
                    prospectivePath = Discovery.GetRemotePath(target, path);
                }

                if (prospectivePath != null && Directory.Exists(prospectivePath))
                {
                    return prospectivePath;
                }
            }
            else
            {
                string prospectivePath = System.IO.Path.Combine(path, filename);
                if (!samePC)
                {
                    prospectivePath = Discovery.GetRemotePath(target, prospectivePath);
                }
                if (prospectivePath != null && File.Exists(prospectivePath))
                {
                    return prospectivePath;
                }

            }

            // work out the credentials we could use for this
            Hashtable storedCreds = m_db.GetCredentials();
            ArrayList toTry = new ArrayList();
            if (storedCreds.Contains(target.ToUpper()))
            {
                toTry.Add(storedCreds[target.ToUpper()]);
            }
            if (storedCreds.Contains(domain.ToUpper()))
            {
                toTry.Add(storedCreds[domain.ToUpper()]);
            }
            if (storedCreds.Contains("DEFAULT"))
            {
                toTry.Add(storedCreds["DEFAULT"]);
            }

            foreach (Credentials cred in toTry)
            {
                if (cred != null)
                {
                    // The local flag goes to ImpersonateUser; a non-zero ErrorCode means logon
                    // failed, which is traced without the password before the next credential is
                    // tried.
                    theUser = new ImpersonateUser(cred.Username, cred.Domain, cred.Password, samePC);

                    if (theUser.ErrorCode != 0)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            "Failed to login using Domain: " + cred.Domain + "; Username: " + cred.Username + "; Local: " + samePC);
                        continue;
                    }
                    else
                    {
                        // Impersonation stays active while the path is tested, and it is left
                        // running only when a path is returned.
                        theUser.Start();

                        string newPath;
                        if (filename == null)
                        {
                            newPath = path;
                        }
                        else
                        {
                            newPath = System.IO.Path.Combine(path, filename);
                        }

                        if (!samePC)
                        {
                            newPath = Discovery.GetRemotePath(target, newPath);
                        }

                        // If the remote path cannot be translated, or the path does not exist,
                        // impersonation is stopped before moving on.
                        if (newPath == null)
                        {
                            theUser.Stop();
                            continue;
                        }

                        if (filename == null && Directory.Exists(newPath))
                        {
                            return newPath;
                        }

                        if (File.Exists(newPath))
                        {
                            return newPath;
                        }

                        theUser.Stop();

                    }


                }
            }
            // Every attempt failed: both the path and the user come back null.
            theUser = null;
            return null;
        }

        // Copies, moves or deletes
        //
        private void CopyMoveDeleteMenuOption(object sender, EventArgs e)
        {
            // One handler serves Copy, Move and Delete, told apart by which menu item raised it.
            DialogResult res;
            long count = 0;

            string what;
            if (sender == mnuCopy)
            {
                what = "Copy";
            }
            else if (sender == mnuMove)
            {
                what = "Move";
            }
            else if (sender == mnuDelete)
            {
                what = "Delete";
            }
            else
            {
                return;
            }


            // For machine rows the count covers every child file row that is not grey across all
            // selected machines; if that count is zero, nothing happens.
            if (gridReport.Selected.Rows[0].Band.Index == 0)
            {
                // machine..
                foreach (UltraGridRow machine in gridReport.Selected.Rows)
                {
                    foreach (UltraGridRow file in machine.ChildBands[0].Rows)
                    {
                        if (file.Appearance.ForeColor != DELETED_COLOUR)
                        {
                            count++;
                        }
                    }
                }

                if (count == 0)
                {
                    return;
                }

                if (sender == mnuDelete)
                {
                    // Deletion uses the special confirm form with a token built from the counts;
                    // for example, 120 files on 2 targets gives "DELETE120-2".
                    res = frmDeleteConfirm.Show(this, "Are you sure you want to delete " + count.ToString("n0") + " files from " + gridReport.Selected.Rows.Count + " target(s)?",
                        "Delete files", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, "DELETE" + count + "-" + gridReport.Selected.Rows.Count);
                }
                else
                {
                    res = iQMessageBox.Show(this, "Are you sure you want to " + what.ToLower() + " " + count.ToString("n0") + " files from " + gridReport.Selected.Rows.Count + " target(s)?",
                        what + " files", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // file
                foreach (UltraGridRow row in gridReport.Selected.Rows)
                {
                    if (row.Appearance.ForeColor != DELETED_COLOUR)
                    {
                        count++;
                    }
                }

                if (count == 0)
                {
                    return;
                }

                // For file rows, grey rows are left out of count, but the prompt and the delete
                // token use the full selected row count; for example, 5 rows give "DELETE5".
                if (count > 1)
                {
                    if (sender == mnuDelete)
                    {
                        res = frmDeleteConfirm.Show(this, "Are you sure you want to delete " + gridReport.Selected.Rows.Count.ToString("n0") + " files?",
                           "Delete files", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, "DELETE" + gridReport.Selected.Rows.Count);
                    }
                    else
                    {
                        res = iQMessageBox.Show(this, "Are you sure you want to " + what.ToLower() + " " + gridReport.Selected.Rows.Count.ToString("n0") + " files?",
                            what + " files", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // A single live file asks for confirmation only when deleting; copying or
                    // moving one file proceeds straight away.
                    if (sender == mnuDelete)
                    {
                        res = iQMessageBox.Show(this, "Are you sure you want to delete " + System.IO.Path.Combine(gridReport.Selected.Rows[0].Cells["Path"].Text, gridReport.Selected.Rows[0].Cells["FileName"].Text)
                            + " from " + gridReport.Selected.Rows[0].Cells["Target"].Text + "?",
                            "Delete file", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        res = DialogResult.Yes;
                    }
                }
            }

            if (res == DialogResult.Yes)
            {
                string targetLocation = "";
                // Copy and move need a destination, which the folder dialog starts from the last
                // folder saved under HKCU Software\solvoDor\iQFileScan as CopyMoveMRU.
                if (sender != mnuDelete)
                {
                    try
                    {
                        FolderBrowserDialog dlg = new FolderBrowserDialog();


                        // Get the last folder used for this
                        RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\solvoDor\\iQFileScan");
                        dlg.SelectedPath = regKey.GetValue("CopyMoveMRU", "").ToString();

                        dlg.Description = "Select the path to " + what.ToLower() + " the files into.\nNote:A folder will be created for each target";
                        // Cancelling the folder dialog stops the whole operation; the chosen
                        // folder is saved only after OK.
                        if (dlg.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }

                        regKey.SetValue("CopyMoveMRU", dlg.SelectedPath);

                        targetLocation = dlg.SelectedPath;

                    }
                    catch (Exception ex)
                    {
                        // A failure here is only logged, so the jobs still run with an empty
                        // destination folder.
                        Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "[iQFileScan] Error while working out folder to " + what.ToLower() + " files to");
                        Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex.ToString());
                    }
                }


                // One result row is added per queued job, with Result set to DBNull until the
                // worker calls UpdateResults for that file.
                DataSet results = new DataSet();
                results.Tables.Add("Results");
                results.Tables["Results"].Columns.Add("Target", typeof(string));
                results.Tables["Results"].Columns.Add("Path", typeof(string));
                results.Tables["Results"].Columns.Add("File", typeof(string));
                results.Tables["Results"].Columns.Add("Result", typeof(string));

                // Jobs run on a separate pool created with the arguments shown; the thread name
                // includes the operation.
                VariableThreadPool pool = new VariableThreadPool(1, 1, 1, 0, 0, "iQFileScan " + what + " Thread");

                // The count in the title is the number of non-grey rows counted earlier, which can
                // differ from the number of jobs queued, because the queue also requires Error
                // "N".
                frmFileOpResult resultForm = new frmFileOpResult(what, "Results for the " + count + " processed files", results);

                WaitCallback method;
                if (sender == mnuCopy)
                {
                    method = new WaitCallback(this.CopyFile);
                }
                else if (sender == mnuMove)
                {
                    method = new WaitCallback(this.MoveFile);
                }
                else if (sender == mnuDelete)
                {
                    method = new WaitCallback(this.DeleteFile);
                }
                else
                {
                    return;
                }

                // Each job receives the grid row, the destination folder and the results form,
                // which is the layout CopyFile, MoveFile and DeleteFile read back.
                if (gridReport.Selected.Rows[0].Band.Index == 0)
                {
                    // machine..
                    foreach (UltraGridRow machine in gridReport.Selected.Rows)
                    {
                        foreach (UltraGridRow file in machine.ChildBands[0].Rows)
                        {
                            if (file.Cells["Error"].Text == "N" && file.Appearance.ForeColor != DELETED_COLOUR)
                            {
                                pool.AddJob(method, new object[] { file, targetLocation, resultForm });
                                results.Tables["Results"].Rows.Add(new object[] {
                                                                                    file.Cells["Target"].Text,
                                                                                    file.Cells["Path"].Text,
                                                                                    file.Cells["FileName"].Text,
                                                                                    System.DBNull.Value});
                            }

                        }
                    }
                }
                else
                {
                    // file
                    foreach (UltraGridRow row in gridReport.Selected.Rows)
                    {
                        if (row.Cells["Error"].Text == "N" && row.Appearance.ForeColor != DELETED_COLOUR)
                        {
                            pool.AddJob(method, new object[] { row, targetLocation, resultForm });
                            results.Tables["Results"].Rows.Add(new object[] {
                                                                                row.Cells["Target"].Text,
                                                                                row.Cells["Path"].Text,
                                                                                row.Cells["FileName"].Text,
                                                                                System.DBNull.Value});
                        }

                    }
                }

                // Modal, so the user watches the results fill in while the pool threads work.
                resultForm.ShowDialog(this);
            }

        }
        /// <summary>
        /// Copies one file into a per-target subfolder; for example, destination C:\Out with target
        /// WORK\PC1 gives C:\Out\Files from WORK\PC1, with PC1 nested inside "Files from WORK".
        /// </summary>
        private void CopyFile(object state)
        {
            object[] paramArray = (object[])state;
            UltraGridRow toCopy = (UltraGridRow)paramArray[0];
            string copyToPath = System.IO.Path.Combine((string)paramArray[1], "Files from " + toCopy.Cells["Target"].Text);
            frmFileOpResult results = (frmFileOpResult)paramArray[2];

            // The result stays "Failed" unless the copy and the database record both complete,
            // including when the path cannot be resolved.
            string result = "Failed";
            ImpersonateUser theUser = null;

            try
            {
                string filename = toCopy.Cells["FileName"].Text;

                string filePath = GetRemotePath(toCopy.Cells["Target"].Text, toCopy.Cells["Path"].Text, filename, out theUser);
                if (filePath != null)
                {

                    // Create the folder if it doesnt already exist
                    if (!Directory.Exists(copyToPath))
                    {
                        Directory.CreateDirectory(copyToPath);
                    }

                    // Existing files are never overwritten: a three-digit counter goes before the
                    // extension, so if report.doc exists it tries report001.doc, then
                    // report002.doc, and so on.
                    if (!File.Exists(Path.Combine(copyToPath, filename)))
                    {
                        File.Copy(filePath, Path.Combine(copyToPath, filename));
                    }
                    else
                    {
                        string tempFilename;
                        int count = 0;
                        do
                        {
                            count++;
                            tempFilename = Path.GetFileNameWithoutExtension(filename) + count.ToString("d3") + Path.GetExtension(filename);
                        }
                        while (File.Exists(Path.Combine(copyToPath, tempFilename)));

                        File.Copy(filePath, Path.Combine(copyToPath, tempFilename));
                    }
                    // The copy is recorded against the original target, path and name, not the
                    // renamed copy.
                    m_db.RecordFileOperation(toCopy.Cells["Target"].Text, toCopy.Cells["Path"].Text, toCopy.Cells["FileName"].Text, "Copy");
                    result = "Success";
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "Error copying file - Target: " + toCopy.Cells["Target"].Text +
                    " - Source File: " + System.IO.Path.Combine(toCopy.Cells["Path"].Text, toCopy.Cells["FileName"].Text) + " - Target Path: " + copyToPath + "\n" + ex.ToString());
            }
            finally
            {
                // Stops any impersonation GetRemotePath left running, whether or not the copy
                // succeeded.
                if (theUser != null)
                {
                    theUser.Stop();
                }
            }

            // Reported after the finally block, so every queued file gets a result.
            results.UpdateResults(toCopy.Cells["Target"].Text, toCopy.Cells["Path"].Text, toCopy.Cells["FileName"].Text, result);
        }
        /// <summary>
        /// Deletion is passed to ServiceCommunications with the domain and computer from the target
        /// and the full file path; no local impersonation is used.
        /// </summary>
        private void DeleteFile(object state)
        {
            object[] paramArray = (object[])state;
            UltraGridRow toDelete = (UltraGridRow)paramArray[0];
            frmFileOpResult results = (frmFileOpResult)paramArray[2];

            string computer = toDelete.Cells["Target"].Text;
            string[] bits = computer.Split('\\');

            string result;
            if (ServiceCommunications.DeleteFile(bits[0], bits[1], System.IO.Path.Combine(toDelete.Cells["Path"].Text, toDelete.Cells["FileName"].Text)))
            {
                // On success the row is greyed so that later menus and operations treat the file
                // as gone.
                toDelete.Appearance.ForeColor = DELETED_COLOUR;
                result = "Success";
            }
            else
            {
                result = "Failure";
            }
            results.UpdateResults(toDelete.Cells["Target"].Text, toDelete.Cells["Path"].Text, toDelete.Cells["FileName"].Text, result);
        }
        /// <summary>
        /// Works like CopyFile with File.Move, including the same destination folder and
        /// numbered-name rules, and records the operation as "Move".
        /// </summary>
        private void MoveFile(object state)
        {
            object[] paramArray = (object[])state;
            UltraGridRow toMove = (UltraGridRow)paramArray[0];
            string moveToPath = System.IO.Path.Combine((string)paramArray[1], "Files from " + toMove.Cells["Target"].Text);
            frmFileOpResult results = (frmFileOpResult)paramArray[2];

            string result = "Failed";
            ImpersonateUser theUser = null;

            try
            {
                string filename = toMove.Cells["FileName"].Text;

                string filePath = GetRemotePath(toMove.Cells["Target"].Text, toMove.Cells["Path"].Text, filename, out theUser);
                if (filePath != null)
                {
                    // Create the folder if it doesnt already exist
                    if (!Directory.Exists(moveToPath))
                    {
                        Directory.CreateDirectory(moveToPath);
                    }

                    if (!File.Exists(Path.Combine(moveToPath, filename)))
                    {
                        File.Move(filePath, Path.Combine(moveToPath, filename));
                    }
                    else
                    {
                        string tempFilename;
                        int count = 0;
                        do
                        {
                            count++;
                            tempFilename = Path.GetFileNameWithoutExtension(filename) + count.ToString("d3") + Path.GetExtension(filename);
                        }
                        while (File.Exists(Path.Combine(moveToPath, tempFilename)));

                        File.Move(filePath, Path.Combine(moveToPath, tempFilename));
                    }
                    m_db.RecordFileOperation(toMove.Cells["Target"].Text, toMove.Cells["Path"].Text, toMove.Cells["FileName"].Text, "Move");
                    // A moved file is greyed like a deleted one, since it no longer exists at the
                    // scanned location.
                    toMove.Appearance.ForeColor = DELETED_COLOUR;
                    result = "Success";
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, "Error moving file - Target: " + toMove.Cells["Target"].Text +
                    " - Source File: " + System.IO.Path.Combine(toMove.Cells["Path"].Text, toMove.Cells["FileName"].Text) + " - Target Path: " + moveToPath + "\n" + ex.ToString());
            }
            finally
            {
                if (theUser != null)
                {
                    theUser.Stop();
                }
            }

            results.UpdateResults(toMove.Cells["Target"].Text, toMove.Cells["Path"].Text, toMove.Cells["FileName"].Text, result);
        }
        private void OpenFileOption(object sender, EventArgs e)
        {
            // Opening several files asks for confirmation first; No stops before any file is
            // opened.
            if (gridReport.Selected.Rows.Count > 1)
            {
                if (DialogResult.No == iQMessageBox.Show("You are about to open " + gridReport.Selected.Rows.Count + " files simultaneously.  Are you sure you want to do this?", "Open Multiple Files",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return;
                }

            }


            foreach (UltraGridRow row in gridReport.Selected.Rows)
            {
                ImpersonateUser theUser;
                // Each row is resolved on its own; a failure is reported per file without stopping
                // the rest.
                string filePath = GetRemotePath(row.Cells["Target"].Text, row.Cells["Path"].Text, row.Cells["FileName"].Text, out theUser);
                if (filePath != null)
                {
                    try
                    {
                        // Process.Start with a file path opens it with the shell's associated
                        // program.
                        Process.Start(filePath);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error opening file " + filePath);
                        Trace.WriteLine(ex);
                        iQMessageBox.Show(this, "Unable to open " + filePath, "Unable to open file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    string text = "Unable to locate " + System.IO.Path.Combine(row.Cells["Path"].Text, row.Cells["FileName"].Text) + " on " + row.Cells["Target"].Text;
                    iQMessageBox.Show(this, text, "Unable to locate file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Impersonation is stopped after each file has been started, or after it failed to
                // open.
                if (theUser != null)
                {
                    theUser.Stop();
                }

            }
        }
        /// <summary>
        /// Opens the first selected row's folder; passing a null filename makes GetRemotePath look
        /// for a directory.
        /// </summary>
        private void OpenPathOption(object sender, EventArgs e)
        {

            ImpersonateUser theUser;
            string filePath = GetRemotePath(gridReport.Selected.Rows[0].Cells["Target"].Text, gridReport.Selected.Rows[0].Cells["Path"].Text, null, out theUser);
            if (filePath != null)
            {

                try
                {
                    Process.Start(filePath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error opening folder " + filePath);
                    Trace.WriteLine(ex);
                    iQMessageBox.Show(this, "Unable to open " + filePath, "Unable to open folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            else
            {
                string text = "Unable to locate " + gridReport.Selected.Rows[0].Cells["Path"].Text + " on " + gridReport.Selected.Rows[0].Cells["Target"].Text;
                iQMessageBox.Show(this, text, "Unable to locate folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (theUser != null)
            {
                theUser.Stop();
            }
        }
        /// <summary>
        /// Puts the resolved path of the first selected file on the clipboard; true keeps it there
        /// after the application exits.
        /// </summary>
        private void CopyClipboardOption(object sender, EventArgs e)
        {
            ImpersonateUser theUser;
            string filePath = GetRemotePath(gridReport.Selected.Rows[0].Cells["Target"].Text, gridReport.Selected.Rows[0].Cells["Path"].Text, gridReport.Selected.Rows[0].Cells["FileName"].Text, out theUser);
            if (filePath != null)
            {
                Clipboard.SetDataObject(filePath, true);
            }
            else
            {
                string text = "Unable to locate " + System.IO.Path.Combine(gridReport.Selected.Rows[0].Cells["Path"].Text, gridReport.Selected.Rows[0].Cells["FileName"].Text) + " on " + gridReport.Selected.Rows[0].Cells["Target"].Text;
                iQMessageBox.Show(this, text, "Unable to locate file", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (theUser != null)
            {
                theUser.Stop();
            }
        }




        #endregion
	}

}
