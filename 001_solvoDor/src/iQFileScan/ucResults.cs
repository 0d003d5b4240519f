/*
 * Shows the scans stored in the database in a grid, one row per scan, with its date, template,
 * group, server, status and an action button, and lets the user tick rows to delete them or to
 * build a report from them. Reload rebuilds every row, then uses ScanStarted and ScanComplete to
 * restyle rows by scan ID and to show or hide the animated scanning indicator. The m_cancelling
 * list links the Cancel button with Reload, ScanStarted and ScanComplete, so a scan being
 * cancelled stays marked "Cancelling" after a refresh. A 50 ms timer steps through the images in
 * scanningPicList to animate the indicator.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

using solvoDor.iQNetScan;
using solvoDor.iQNetScan.GUI;

using solvoDor.iQFileScan.DataClasses;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// User control that represents the Results view of the
	/// main iQFileScan application.
	/// </summary>
	internal class ucResults : FileScanPage
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridResults;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox btnDelete;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox picScanning;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox btnReport;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox btnRefresh;
		private System.Windows.Forms.Label lblScanning;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ImageList scanningPicList;
		/// <summary>
		/// Frame index into scanningPicList, advanced on each timer tick.
		/// </summary>
		private int m_scanningPicIndex = 0;
		private System.Windows.Forms.Timer scanningPicTimer;

		/// <summary>
		/// IDs of scans whose cancel request the service accepted. ScanComplete removes an ID when
		/// that scan finishes.
		/// </summary>
		private System.Collections.ArrayList m_cancelling = new ArrayList();

		internal ucResults(iQFileScan fs) : base(fs)
		{
			InitializeComponent();
			// Shows the first frame so the picture box has an image before the first timer tick.
			picScanning.Image = scanningPicList.Images[0];		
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucResults));
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ID");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Date");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Template");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Group");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Server");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Status");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Action");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Template");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Group");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Server");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Status");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Action");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Check", 0, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.ultraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
			this.gridResults = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.btnDelete = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.picScanning = new System.Windows.Forms.PictureBox();
			this.btnReport = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.btnRefresh = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.lblScanning = new System.Windows.Forms.Label();
			this.scanningPicList = new System.Windows.Forms.ImageList(this.components);
			this.scanningPicTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.ultraDataSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridResults)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(91, 19);
			this.label3.TabIndex = 54;
			this.label3.Text = "Scan Results";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 24);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(607, 4);
			this.pictureBox2.TabIndex = 55;
			this.pictureBox2.TabStop = false;
			// 
			// ultraDataSource
			// 
			ultraDataColumn1.DataType = typeof(long);
			ultraDataColumn2.DataType = typeof(DateTime);
			this.ultraDataSource.Band.Columns.AddRange(new object[] {
																		ultraDataColumn1,
																		ultraDataColumn2,
																		ultraDataColumn3,
																		ultraDataColumn4,
																		ultraDataColumn5,
																		ultraDataColumn6,
																		ultraDataColumn7});
			// 
			// gridResults
			// 
			this.gridResults.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.gridResults.Cursor = System.Windows.Forms.Cursors.Default;
			this.gridResults.DataSource = this.ultraDataSource;
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			this.gridResults.DisplayLayout.Appearance = appearance1;
			this.gridResults.DisplayLayout.AutoFitColumns = true;
			ultraGridColumn1.Header.VisiblePosition = 4;
			ultraGridColumn1.Hidden = true;
			ultraGridColumn1.RowLayoutColumnInfo.OriginX = 2;
			ultraGridColumn1.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn1.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn1.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn1.Width = 83;
			ultraGridColumn2.Format = "d MMM yyyy HH:mm";
			ultraGridColumn2.Header.VisiblePosition = 0;
			ultraGridColumn2.RowLayoutColumnInfo.OriginX = 2;
			ultraGridColumn2.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn2.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn2.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn2.Width = 129;
			ultraGridColumn3.Header.VisiblePosition = 1;
			ultraGridColumn3.RowLayoutColumnInfo.OriginX = 4;
			ultraGridColumn3.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn3.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn3.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn3.Width = 130;
			ultraGridColumn4.Header.VisiblePosition = 5;
			ultraGridColumn4.RowLayoutColumnInfo.OriginX = 6;
			ultraGridColumn4.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn4.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn4.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn5.Header.VisiblePosition = 6;
			ultraGridColumn5.RowLayoutColumnInfo.OriginX = 8;
			ultraGridColumn5.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn5.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn5.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn6.Header.VisiblePosition = 2;
			ultraGridColumn6.RowLayoutColumnInfo.OriginX = 10;
			ultraGridColumn6.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn6.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn6.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn6.Width = 123;
			ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
			appearance2.FontData.UnderlineAsString = "True";
			appearance2.ForeColor = System.Drawing.Color.Blue;
			ultraGridColumn7.CellAppearance = appearance2;
			ultraGridColumn7.Header.VisiblePosition = 3;
			ultraGridColumn7.RowLayoutColumnInfo.OriginX = 12;
			ultraGridColumn7.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn7.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn7.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn7.Width = 104;
			ultraGridColumn8.DataType = typeof(bool);
			ultraGridColumn8.Header.Caption = "";
			ultraGridColumn8.Header.VisiblePosition = 7;
			ultraGridColumn8.MaxWidth = 25;
			ultraGridColumn8.RowLayoutColumnInfo.OriginX = 0;
			ultraGridColumn8.RowLayoutColumnInfo.OriginY = 0;
			ultraGridColumn8.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(21, 0);
			ultraGridColumn8.RowLayoutColumnInfo.SpanX = 2;
			ultraGridColumn8.RowLayoutColumnInfo.SpanY = 2;
			ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
			ultraGridColumn8.Width = 17;
			ultraGridBand1.Columns.AddRange(new object[] {
															 ultraGridColumn1,
															 ultraGridColumn2,
															 ultraGridColumn3,
															 ultraGridColumn4,
															 ultraGridColumn5,
															 ultraGridColumn6,
															 ultraGridColumn7,
															 ultraGridColumn8});
			ultraGridBand1.UseRowLayout = true;
			this.gridResults.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.gridResults.DisplayLayout.InterBandSpacing = 1;
			this.gridResults.DisplayLayout.MaxRowScrollRegions = 1;
			this.gridResults.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridResults.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.gridResults.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			appearance3.BackColor = System.Drawing.Color.FloralWhite;
			appearance3.BackColor2 = System.Drawing.Color.PapayaWhip;
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			appearance3.FontData.BoldAsString = "True";
			appearance3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			appearance3.TextHAlign = Infragistics.Win.HAlign.Left;
			appearance3.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
			this.gridResults.DisplayLayout.Override.HeaderAppearance = appearance3;
			this.gridResults.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridResults.DisplayLayout.Override.MinRowHeight = 25;
			appearance4.BackColor = System.Drawing.Color.FloralWhite;
			this.gridResults.DisplayLayout.Override.RowAlternateAppearance = appearance4;
			appearance5.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
			appearance5.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.gridResults.DisplayLayout.Override.RowAppearance = appearance5;
			this.gridResults.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
			this.gridResults.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.gridResults.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.gridResults.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.gridResults.DisplayLayout.RowConnectorColor = System.Drawing.Color.Empty;
			this.gridResults.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Vertical;
			this.gridResults.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this.gridResults.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.gridResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridResults.Location = new System.Drawing.Point(16, 40);
			this.gridResults.Name = "gridResults";
			this.gridResults.Size = new System.Drawing.Size(608, 344);
			this.gridResults.TabIndex = 56;
			this.gridResults.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.gridResults_BeforeSelectChange);
			this.gridResults.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridResults_ClickCellButton);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnDelete.BorderShadowColor = System.Drawing.Color.Empty;
			this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDelete.Image = ((object)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.Location = new System.Drawing.Point(24, 400);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(24, 24);
			this.btnDelete.TabIndex = 57;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(48, 408);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(134, 16);
			this.label1.TabIndex = 58;
			this.label1.Text = "Delete the selected scans";
			// 
			// label4
			// 
			this.label4.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.label4.Location = new System.Drawing.Point(528, 432);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(52, 23);
			this.label4.TabIndex = 60;
			this.label4.Text = "Refresh";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(48, 440);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(206, 16);
			this.label2.TabIndex = 59;
			this.label2.Text = "Generate report from the selected scans";
			// 
			// picScanning
			// 
			this.picScanning.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.picScanning.Location = new System.Drawing.Point(576, 392);
			this.picScanning.Name = "picScanning";
			this.picScanning.Size = new System.Drawing.Size(36, 36);
			this.picScanning.TabIndex = 61;
			this.picScanning.TabStop = false;
			// 
			// btnReport
			// 
			this.btnReport.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnReport.BorderShadowColor = System.Drawing.Color.Empty;
			this.btnReport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnReport.Image = ((object)(resources.GetObject("btnReport.Image")));
			this.btnReport.Location = new System.Drawing.Point(24, 432);
			this.btnReport.Name = "btnReport";
			this.btnReport.Size = new System.Drawing.Size(24, 24);
			this.btnReport.TabIndex = 57;
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnRefresh.BorderShadowColor = System.Drawing.Color.Empty;
			this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRefresh.Image = ((object)(resources.GetObject("btnRefresh.Image")));
			this.btnRefresh.Location = new System.Drawing.Point(584, 432);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(24, 24);
			this.btnRefresh.TabIndex = 57;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// lblScanning
			// 
			this.lblScanning.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.lblScanning.Location = new System.Drawing.Point(504, 392);
			this.lblScanning.Name = "lblScanning";
			this.lblScanning.Size = new System.Drawing.Size(72, 36);
			this.lblScanning.TabIndex = 62;
			this.lblScanning.Text = "Scanning";
			this.lblScanning.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// scanningPicList
			// 
			this.scanningPicList.ImageSize = new System.Drawing.Size(36, 36);
			this.scanningPicList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("scanningPicList.ImageStream")));
			this.scanningPicList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// scanningPicTimer
			// 
			this.scanningPicTimer.Enabled = true;
			this.scanningPicTimer.Interval = 50;
			this.scanningPicTimer.Tick += new System.EventHandler(this.scanningPicTimer_Tick);
			// 
			// ucResults
			// 
			this.Controls.Add(this.lblScanning);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.picScanning);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.gridResults);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.btnReport);
			this.Controls.Add(this.btnRefresh);
			this.Name = "ucResults";
			this.Size = new System.Drawing.Size(639, 476);
			((System.ComponentModel.ISupportInitialize)(this.ultraDataSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridResults)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Loading functions

		/// <summary>
		/// Passed to frmProgress as a loading callback, so the database call runs behind a progress
		/// dialog.
		/// </summary>
		private object GetScans()
		{
			return m_db.GetScans();
		}

		private object GetGroups()
		{
			return m_db.GetGroups();
		}

		internal override void Reload()
		{
			gridResults.Visible = false;
			
			// Scans holds Scan objects. Groups is keyed by a long group ID, which the group lookup
			// below relies on.
			Hashtable Scans = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Scans", new solvoDor.iQNetScan.GUI.frmProgress.LoadingCallback(this.GetScans));
			Hashtable Groups = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Groups", new solvoDor.iQNetScan.GUI.frmProgress.LoadingCallback(this.GetGroups));
			// Server names keyed by scanner ID. A Hashtable returns null for a missing key, and
			// that case becomes "Server unknown".
			Hashtable scardServers = m_db.GetServers();
			ultraDataSource.Rows.Clear();

			bool scanning = false;
			bool cancelling = false;

			foreach(DataClasses.Scan Scan in Scans.Values)
			{
				Infragistics.Win.UltraWinDataSource.UltraDataRow nRow = ultraDataSource.Rows.Add();
				nRow.Tag = Scan;
				nRow["ID"] = Scan.ID;
				nRow["Date"] = Scan.ScheduledTime;
				nRow["Template"] = Scan.Details.Name;
				// Stays "(Manual)" unless a member targets a group. The first such member wins
				// because of the break below.
				nRow["Group"] = "(Manual)";

				string strServer = (string)scardServers[Scan.ScannerID];

				if(strServer != null)
					nRow["Server"] = strServer;
				else
					nRow["Server"] = "Server unknown";

				foreach(ScanMember member in Scan.Members)
				{
					if(member.TargetTypeID == (long)TargetTypes.Group)
					{
						// For group members, Target holds the group ID as text, so it is parsed to
						// the long key used by Groups.
						Group tgr = (Group)Groups[long.Parse(member.Target)];
						nRow["Group"] = tgr.Name;
						break;
					}
				}

				string recStr = "";

				// For a recurring scan, the first letter of the recurrence name is added in
				// brackets; a name starting with D gives " [D]". ScanStarted and ScanComplete
				// recover this 4-character suffix from the status text.
				if(Scan.RecurrenceType != global::iQNetScan.DAL.iQDatabase.Recurrence.None)
					recStr = " [" + Scan.RecurrenceType.ToString().Substring(0, 1) + "]";

				nRow["Status"] = "Pending" + recStr;
				nRow["Action"] = "";
				
				// A StartTime of MinValue means the scan has not run, so it stays Pending.
				// Otherwise cancelling takes priority, then running (no EndTime), then complete.
				if(!Scan.StartTime.Equals(DateTime.MinValue))
				{
					if(m_cancelling.Contains(Scan.ID))
					{
						// ScanStarted finds the ID in m_cancelling and restyles the row as
						// cancelling.
						ScanStarted(Scan.ID);
						cancelling = true;
					}
					else if(Scan.EndTime.Equals(DateTime.MinValue))
					{
						ScanStarted(Scan.ID);
						scanning = true;
					}
					else
						ScanComplete(Scan.ID);
				}
			}
			
			// Colors rows still Pending. Running and finished rows were already colored by
			// ScanStarted and ScanComplete.
			foreach(UltraGridRow row in gridResults.Rows)
			{
				if(row.Cells["Status"].Text.StartsWith("Pending"))
				{
					row.Appearance.ForeColor = Color.RoyalBlue;
				}
			}	

			// Cancelling outranks scanning for the indicator caption.
			if(cancelling)
				ShowScanningAnimation("Cancelling");
			else if(scanning)
				ShowScanningAnimation();
			else
				HideScanningAnimation();

			// Drops any sorting the user chose and restores newest-first by Date.
			gridResults.DisplayLayout.Bands[0].SortedColumns.Clear();
			gridResults.DisplayLayout.Bands[0].Columns["Date"].SortIndicator = SortIndicator.Descending;

			gridResults.Visible = true;
		}

		private void ShowScanningAnimation()
		{
			ShowScanningAnimation("Scanning");																
		}

		private void ShowScanningAnimation(string caption)
		{
			// Places the indicator just above the refresh button. HideScanningAnimation instead
			// moves it to the grid's top and sends it behind the grid, so it is covered.
			picScanning.Top = btnRefresh.Top - picScanning.Height;
			picScanning.BringToFront();

			lblScanning.Text = caption;
			lblScanning.Top = picScanning.Top;
			lblScanning.BringToFront();
		}

		private void HideScanningAnimation()
		{
			lblScanning.Top = gridResults.Top;
			lblScanning.SendToBack();

			picScanning.Top = gridResults.Top;
			picScanning.SendToBack();
		}

		private void gridResults_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			// Moves activation off the button cell onto the row's Status cell.
			e.Cell.Row.Cells["Status"].Activate();

			// The Action text decides the action: ScanStarted sets "Cancel" and ScanComplete sets
			// "View summary".
			if(e.Cell.Value.Equals("Cancel"))
			{
				DataClasses.Scan Scan = (DataClasses.Scan)((Infragistics.Win.UltraWinDataSource.UltraDataRow)e.Cell.Row.ListObject).Tag;

				// If the service refuses, the row and m_cancelling are left unchanged.
				if(!ServiceCommunications.CancelScan(Scan.ID))
				{
					iQMessageBox.Show("Unable to cancel scan", "Cancel Scan Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if(!m_cancelling.Contains(Scan.ID))
					m_cancelling.Add(Scan.ID);
				
				ScanCancelled(e.Cell.Row);
			}
			else if(e.Cell.Value.Equals("View summary"))
			{
				DataClasses.Scan Scan = (DataClasses.Scan)((Infragistics.Win.UltraWinDataSource.UltraDataRow)e.Cell.Row.ListObject).Tag;
				// Reads the scan again from the database before the summary page loads it.
				Scan = m_db.GetScan(Scan.ID);
				m_fs.m_ucScanSummary.LoadScan(Scan);
				m_fs.Display("ScanSummary");
			}
			else
				iQMessageBox.Show("Unknown button state", "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void gridResults_BeforeSelectChange(object sender, Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventArgs e)
		{
			if(e.NewSelections.Rows.Count == 0)
				return;
			// A click toggles the row's Check box instead of selecting the row. A null or non-bool
			// value counts as unchecked, so the first click sets it to true. Cancelling the event
			// keeps the selection unchanged.
			UltraGridCell c = e.NewSelections.Rows[0].Cells["Check"];
			c.Value = !(c.Value is bool && (bool)c.Value);
			e.Cancel = true;
		}
		#endregion

		#region Monitoring methods

		internal void ScanStarted(long id)
		{
			// When the control is hidden, no rows are updated.
			if (!base.Visible)
				return;
			string recStr;
			string status;

			foreach(UltraGridRow row in gridResults.Rows)
			{
				if(row.Cells["ID"].Value.Equals(id))
				{
					if(m_cancelling.Contains(id))
					{
						ScanCancelled(row);
						return;
					}

					recStr = "";
					status = row.Cells["Status"].Value.ToString();
					// Keeps the recurrence suffix: "Pending [D]" gives " [D]" and becomes "Running
					// [D]".
					if(status.EndsWith("]"))
						recStr = status.Substring(status.Length - 4, 4);
					
					row.Cells["Status"].Value = "Running" + recStr;
					row.Cells["Action"].Value = "Cancel";
					row.Cells["Action"].Style = ColumnStyle.Button;
					row.Appearance.ForeColor = Color.Green;

					ShowScanningAnimation();
				}
			}
		}

		/// <summary>
		/// Removes the Cancel button and marks the row orange. The caption changes, but the
		/// indicator's position is left as it is.
		/// </summary>
		private void ScanCancelled(UltraGridRow row)
		{
			row.Cells["Action"].Value = "";
			row.Cells["Action"].Style = ColumnStyle.Default;
			row.Cells["Status"].Value = "Cancelling";
			row.Appearance.ForeColor = Color.DarkOrange;
			lblScanning.Text = "Cancelling";
		}

		internal void ScanComplete(long id)
		{
			// Clears the cancel entry before the visibility check, so it is removed even while the
			// control is hidden.
			if(m_cancelling.Contains(id))
				m_cancelling.Remove(id);

			if (!base.Visible)
				return;

			string recStr;
			string outcome;
			string status;

			foreach(UltraGridRow row in gridResults.Rows)
			{
				if(row.Cells["ID"].Value.Equals(id))
				{
					recStr = "";
					outcome = m_db.GetScanOutcome(id);

					// A missing outcome is shown as "Unknown" and, not being COMPLETED, in red.
					if(outcome == null)
						outcome = "Unknown";

					status = row.Cells["Status"].Value.ToString();
					if(status.EndsWith("]"))
						recStr = status.Substring(status.Length - 4, 4);

					row.Cells["Status"].Value = outcome + recStr;
					row.Cells["Action"].Value = "View summary";
					row.Cells["Action"].Style = ColumnStyle.Button;

					HideScanningAnimation();

					// Compared case-insensitively: only a COMPLETED outcome is shown in black.
					if(outcome.ToUpper().Equals("COMPLETED"))
						row.Appearance.ForeColor = Color.Black;
					else
						row.Appearance.ForeColor = Color.Red;
				}
			}
		}
		#endregion

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Keyed by scan ID. Hashtable.Add throws if the same ID appears twice.
			Hashtable rowsToDelete = new Hashtable();

			foreach(UltraGridRow row in gridResults.Rows)
			{
				if(row.Cells["Check"].Value is bool && (bool)row.Cells["Check"].Value)
					rowsToDelete.Add(row.Cells["ID"].Value, row);
			}

			if(rowsToDelete.Count > 0)
			{
				DialogResult result = iQMessageBox.Show("Are you sure you wish to delete these scans along with their results?", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if(result == DialogResult.No)
					return;

				// Each scan is deleted from the database first. Its grid row is then removed
				// without the grid's own confirmation prompt.
				foreach(long id in rowsToDelete.Keys)
				{
					m_db.DeleteScan(id);
					((UltraGridRow)rowsToDelete[id]).Delete(false);
				}
			}
		}

		private void btnReport_Click(object sender, System.EventArgs e)
		{
			ArrayList scanIds = new ArrayList();

			foreach(UltraGridRow row in gridResults.Rows)
			{
				if(row.Cells["Check"].Value is bool && (bool)row.Cells["Check"].Value)
					scanIds.Add(row.Cells["ID"].Value);
			}

			if(scanIds.Count > 0)
			{
				// The ID column holds longs, so each boxed value is unboxed into the array passed
				// to ReportParams.
				long[] ids = new long[scanIds.Count];
				for(int i = 0; i < scanIds.Count; i++)
					ids[i] = (long)scanIds[i];

				m_fs.m_ucPrepareReport.PrepareReport(new ReportParams(ids));
				m_fs.Display("PrepareReport");
			}
			else
				iQMessageBox.Show("Please select the scans you want to use to generate the report", "No Scans Selected", MessageBoxButtons.OK, MessageBoxIcon.Question);
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			Reload();
		}

		/// <summary>
		/// Static, so one flag is shared by every instance. It skips a tick while another tick is
		/// still running.
		/// </summary>
		private static bool _updating = false;
		private void scanningPicTimer_Tick(object sender, System.EventArgs e)
		{
			if (_updating)
				return;
			try
			{
				_updating = true;
				// Wraps the index: with 8 images, index 7 becomes 8 % 8 = 0. An empty list would
				// divide by zero, and the catch below handles that.
				m_scanningPicIndex = (++m_scanningPicIndex % scanningPicList.Images.Count);
				if (m_scanningPicIndex >= scanningPicList.Images.Count)
					m_scanningPicIndex = scanningPicList.Images.Count;
				picScanning.Image = scanningPicList.Images[m_scanningPicIndex];
			}
			catch(Exception ex)
			{
				// The error is only traced, so the timer keeps ticking and the flag is reset in
				// finally.
				System.Diagnostics.Trace.WriteLine("[iQFileScan] Timer refresh issue, " + ex.ToString());
			}
			finally
			{
				_updating = false;
			}
		}
	}
}
