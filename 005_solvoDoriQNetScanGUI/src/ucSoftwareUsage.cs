/*
 * Lets the user pick a computer and then an application, and shows that application's archived
 * usage counts per date in a grid and a line chart; the grid can be exported to Excel.
 * BeforeDisplay calls RefreshDetails, which loads the machines and fills cboComputer. Selecting
 * the first machine fires cboComputer_ValueChanged, which loads that machine's applications into
 * cboSoftware. Choosing an application fires cboSoftware_ValueChanged, which builds a date/usage
 * DataSet and binds it to both controls. Every database read goes through
 * frmProgress.StartBackgroupProcess, using a static callback that unpacks its boxed parameters.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Infragistics.Excel;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.Printing;
using Infragistics.Win.UltraWinTree;
using solvoDor.Collections;

namespace solvoDor.iQNetScan.GUI
{
	public class ucSoftwareUsage : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
        private PictureBox pictureBox4;
        private Label label2;
        private solvoDor.iQNetScan.PictureButton picExcel;
        private SaveFileDialog saveFileDialog1;
        private ToolTip toolTip1;
        private Label label3;
        private Infragistics.Win.Misc.UltraLabel lblCategory;
        private PictureBox pictureBox2;
        /// <summary>
        /// Each item's DataValue is a machine ID (a long) and its display text is the machine's
        /// Target.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboComputer;
        /// <summary>
        /// Each item's DataValue is an Int64 software ID, but the usage lookup uses the item's
        /// display text rather than this ID.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSoftware;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Label label1;
        private PictureBox pictureBox1;
        private UltraGrid gridUsage;
        private Infragistics.Win.UltraWinChart.UltraChart chartUsage;
        private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
        private Infragistics.Win.Misc.UltraLabel lblUsed;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private frmMain m_frmMain = null;
        /// <summary>
        /// Set on the first display so that later displays reload only when BeforeDisplay sees a
        /// relevant data change.
        /// </summary>
        private bool m_bPopulated = false;

		public ucSoftwareUsage(frmMain MainForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Fill makes the page take the whole host area, and the anchored controls stretch with
			// it.
			this.Dock = DockStyle.Fill;
			m_frmMain = MainForm;
		}

        private static object GetMachines()
        {
            return MainApp.Database.GetMachinesWithUsage();
        }
        /// <summary>
        /// Refreshes all necessary pieces of data
        /// </summary>
        private void RefreshDetails()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                chartUsage.Visible = false;

                // The callback's result is cast to Hashlist, so the database must return one whose
                // values are Machine objects.
                Hashlist machines = (Hashlist)frmProgress.StartBackgroupProcess(this, "Loading Machine Details", new frmProgress.LoadingCallback(GetMachines));

                cboComputer.Items.Clear();
                frmProgress.SetText("Building computer list...");
                foreach (Machine mac in machines.Values)
                {
                    // The ID becomes the hidden DataValue that cboComputer_ValueChanged casts back
                    // to long.
                    cboComputer.Items.Add(mac.ID, mac.Target);
                }

                // Setting the index fires cboComputer_ValueChanged, which loads the software list.
                // With no machines, no selection is made and cboSoftware is left as it was.
                if (cboComputer.Items.Count > 0)
                    cboComputer.SelectedIndex = 0;
            }
            catch(Exception exc)
            {
                // Errors are only traced, so the combo may stay cleared or partly filled.
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private static object GetSoftware()
        {
            return MainApp.Database.GetSoftwareWithoutLicensing();
        }

        private static object GetSoftwareInstalledOnComputer(params object[] paramArray)
        {
            return MainApp.Database.GetSoftwareInstalledOnComputer((long)paramArray[0]);
        }

        /// <summary>
        /// paramArray[0] must be a boxed long. A boxed int would throw InvalidCastException on
        /// unboxing.
        /// </summary>
        private static object GetSoftwareUsage(params object[] paramArray)
        {
            return MainApp.Database.GetSoftwareWithUsage((long)paramArray[0]);
        }

        private void cboComputer_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                long machineid = (long)cboComputer.SelectedItem.DataValue;

                // machineid is passed as a long so that it matches the unboxing cast in
                // GetSoftwareUsage.
                Hashtable data = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Usage Details", new frmProgress.LoadingCallbackParams(GetSoftwareUsage), machineid);
                
                cboSoftware.Items.Clear();
                frmProgress.SetText("Building software list...");
                // The keys must be Int64, because each is unboxed as one. The values are turned
                // into display strings, and SortStyle keeps the list in ascending order.
                foreach (Int64 id in data.Keys)
                {
                    cboSoftware.Items.Add(id, Convert.ToString(data[id]));
                }

                // Both branches hide the chart and grid, because any data still bound to them
                // belongs to the previously selected computer or application.
                if (cboSoftware.Items.Count > 0)
                {
                    cboSoftware.Enabled = true;
                    lblUsed.Text = "Please select an application to view usage";
                    chartUsage.Visible = false;
                    gridUsage.Visible = false;
                }
                else
                {
                    // The combo is disabled so that no ValueChanged can run against an empty list.
                    cboSoftware.Text = "No usage information available";
                    cboSoftware.Enabled = false;
                    lblUsed.Text = "";
                    chartUsage.Visible = false;
                    gridUsage.Visible = false;
                }
            }
            catch(Exception exc)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        // flag this page as enterprise only
        internal override bool IsEnterprise()
        {
            // Returning true marks this page as enterprise-only for the base class.
            return true;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSoftwareUsage));
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.picExcel = new solvoDor.iQNetScan.PictureButton();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cboComputer = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cboSoftware = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCategory = new Infragistics.Win.Misc.UltraLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblUsed = new Infragistics.Win.Misc.UltraLabel();
            this.chartUsage = new Infragistics.Win.UltraWinChart.UltraChart();
            this.gridUsage = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
            ((System.ComponentModel.ISupportInitialize)(this.cboComputer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSoftware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridUsage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(464, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page allows you to graph the software usage across your network, on a per ap" +
                "plication basis. Software usage is only available on applications that support " +
                "it.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(111, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Software Usage";
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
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
            this.label2.Location = new System.Drawing.Point(364, 488);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 16);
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
            this.picExcel.Location = new System.Drawing.Point(512, 480);
            this.picExcel.Name = "picExcel";
            this.picExcel.Size = new System.Drawing.Size(26, 26);
            this.picExcel.TabIndex = 13;
            this.picExcel.ToolTip = "Export this software standard to Excel";
            this.picExcel.Click += new System.EventHandler(this.picExcel_Click);
            // 
            // cboComputer
            // 
            this.cboComputer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cboComputer.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboComputer.Location = new System.Drawing.Point(324, 104);
            this.cboComputer.Name = "cboComputer";
            this.cboComputer.Size = new System.Drawing.Size(212, 21);
            this.cboComputer.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboComputer.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cboComputer, "The computer which will have all stored information deleted");
            this.cboComputer.ValueChanged += new System.EventHandler(this.cboComputer_ValueChanged);
            // 
            // cboSoftware
            // 
            this.cboSoftware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cboSoftware.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboSoftware.Enabled = false;
            this.cboSoftware.Location = new System.Drawing.Point(324, 132);
            this.cboSoftware.Name = "cboSoftware";
            this.cboSoftware.Size = new System.Drawing.Size(212, 21);
            this.cboSoftware.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboSoftware.TabIndex = 1;
            this.toolTip1.SetToolTip(this.cboSoftware, "The computer which will have all stored information deleted");
            this.cboSoftware.ValueChanged += new System.EventHandler(this.cboSoftware_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(26, 84);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 19);
            this.label3.TabIndex = 48;
            this.label3.Text = "Report Filter";
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblCategory.Location = new System.Drawing.Point(30, 108);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(271, 14);
            this.lblCategory.TabIndex = 49;
            this.lblCategory.Text = "Select the computer for which to generate the report :   ";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(26, 92);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(512, 4);
            this.pictureBox2.TabIndex = 51;
            this.pictureBox2.TabStop = false;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AutoSize = true;
            this.ultraLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabel1.Location = new System.Drawing.Point(30, 136);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(278, 14);
            this.ultraLabel1.TabIndex = 52;
            this.ultraLabel1.Text = "Select the application for which to generate the report :   ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 164);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 19);
            this.label1.TabIndex = 54;
            this.label1.Text = "Usage Report";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(24, 172);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 4);
            this.pictureBox1.TabIndex = 55;
            this.pictureBox1.TabStop = false;
            // 
            // lblUsed
            // 
            this.lblUsed.AutoSize = true;
            this.lblUsed.BackColor = System.Drawing.Color.Transparent;
            this.lblUsed.Location = new System.Drawing.Point(28, 188);
            this.lblUsed.Name = "lblUsed";
            this.lblUsed.Size = new System.Drawing.Size(217, 14);
            this.lblUsed.TabIndex = 56;
            this.lblUsed.Text = "Please select an application to view usage";
            // 
            // chartUsage
            // 
            this.chartUsage.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart;
            this.chartUsage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartUsage.Axis.X.Labels.Flip = true;
            this.chartUsage.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.chartUsage.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Custom;
            this.chartUsage.Axis.X.Labels.OrientationAngle = -135;
            this.chartUsage.Axis.X.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.X.Labels.SeriesLabels.FormatString = "";
            this.chartUsage.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.chartUsage.Axis.X.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.X.ScrollScale.Height = 10;
            this.chartUsage.Axis.X.ScrollScale.Visible = false;
            this.chartUsage.Axis.X.ScrollScale.Width = 15;
            this.chartUsage.Axis.X.TickmarkPercentage = 0;
            this.chartUsage.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Percentage;
            this.chartUsage.Axis.X2.Labels.Flip = false;
            this.chartUsage.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.chartUsage.Axis.X2.Labels.OrientationAngle = 0;
            this.chartUsage.Axis.X2.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.X2.Labels.SeriesLabels.FormatString = "";
            this.chartUsage.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.chartUsage.Axis.X2.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.X2.ScrollScale.Height = 10;
            this.chartUsage.Axis.X2.ScrollScale.Visible = false;
            this.chartUsage.Axis.X2.ScrollScale.Width = 15;
            this.chartUsage.Axis.X2.TickmarkInterval = 10;
            this.chartUsage.Axis.Y.Labels.Flip = false;
            this.chartUsage.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartUsage.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00>";
            this.chartUsage.Axis.Y.Labels.OrientationAngle = 45;
            this.chartUsage.Axis.Y.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.Y.Labels.SeriesLabels.FormatString = "";
            this.chartUsage.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.chartUsage.Axis.Y.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Y.RangeMin = 1;
            this.chartUsage.Axis.Y.ScrollScale.Height = 10;
            this.chartUsage.Axis.Y.ScrollScale.Visible = false;
            this.chartUsage.Axis.Y.ScrollScale.Width = 15;
            this.chartUsage.Axis.Y.TickmarkPercentage = 0;
            this.chartUsage.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Percentage;
            this.chartUsage.Axis.Y2.Labels.Flip = false;
            this.chartUsage.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Y2.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this.chartUsage.Axis.Y2.Labels.OrientationAngle = 0;
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.FormatString = "";
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Y2.ScrollScale.Height = 10;
            this.chartUsage.Axis.Y2.ScrollScale.Visible = false;
            this.chartUsage.Axis.Y2.ScrollScale.Width = 15;
            this.chartUsage.Axis.Y2.TickmarkInterval = 0;
            this.chartUsage.Axis.Z.Labels.Flip = false;
            this.chartUsage.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Z.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.chartUsage.Axis.Z.Labels.OrientationAngle = 0;
            this.chartUsage.Axis.Z.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.chartUsage.Axis.Z.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Z.ScrollScale.Height = 10;
            this.chartUsage.Axis.Z.ScrollScale.Visible = false;
            this.chartUsage.Axis.Z.ScrollScale.Width = 15;
            this.chartUsage.Axis.Z.TickmarkInterval = 0;
            this.chartUsage.Axis.Z2.Labels.Flip = false;
            this.chartUsage.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this.chartUsage.Axis.Z2.Labels.OrientationAngle = 0;
            this.chartUsage.Axis.Z2.Labels.SeriesLabels.Flip = false;
            this.chartUsage.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartUsage.Axis.Z2.Labels.SeriesLabels.OrientationAngle = 0;
            this.chartUsage.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartUsage.Axis.Z2.ScrollScale.Height = 10;
            this.chartUsage.Axis.Z2.ScrollScale.Visible = false;
            this.chartUsage.Axis.Z2.ScrollScale.Width = 15;
            this.chartUsage.Axis.Z2.TickmarkInterval = 0;
            this.chartUsage.Border.CornerRadius = 5;
            this.chartUsage.Data.SwapRowsAndColumns = true;
            this.chartUsage.Data.ZeroAligned = true;
            this.chartUsage.EmptyChartText = "";
            this.chartUsage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chartUsage.Location = new System.Drawing.Point(280, 212);
            this.chartUsage.Name = "chartUsage";
            this.chartUsage.Size = new System.Drawing.Size(260, 260);
            this.chartUsage.TabIndex = 57;
            this.chartUsage.TitleBottom.Visible = false;
            this.chartUsage.TitleLeft.WrapText = true;
            this.chartUsage.TitleTop.Visible = false;
            this.chartUsage.Tooltips.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.chartUsage.Tooltips.UseControl = false;
            this.chartUsage.Visible = false;
            // 
            // gridUsage
            // 
            this.gridUsage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.gridUsage.DisplayLayout.Appearance = appearance13;
            this.gridUsage.DisplayLayout.AutoFitColumns = true;
            this.gridUsage.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance7.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            this.gridUsage.DisplayLayout.GroupByBox.Appearance = appearance7;
            appearance8.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridUsage.DisplayLayout.GroupByBox.BandLabelAppearance = appearance8;
            this.gridUsage.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.gridUsage.DisplayLayout.GroupByBox.Hidden = true;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance10.BackColor2 = System.Drawing.SystemColors.Control;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridUsage.DisplayLayout.GroupByBox.PromptAppearance = appearance10;
            this.gridUsage.DisplayLayout.MaxColScrollRegions = 1;
            this.gridUsage.DisplayLayout.MaxRowScrollRegions = 1;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gridUsage.DisplayLayout.Override.ActiveCellAppearance = appearance11;
            appearance17.BackColor = System.Drawing.SystemColors.Highlight;
            appearance17.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.gridUsage.DisplayLayout.Override.ActiveRowAppearance = appearance17;
            this.gridUsage.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.gridUsage.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance18.BackColor = System.Drawing.SystemColors.Window;
            this.gridUsage.DisplayLayout.Override.CardAreaAppearance = appearance18;
            appearance20.BorderColor = System.Drawing.Color.Silver;
            appearance20.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.gridUsage.DisplayLayout.Override.CellAppearance = appearance20;
            this.gridUsage.DisplayLayout.Override.CellPadding = 0;
            appearance33.BackColor = System.Drawing.SystemColors.Control;
            appearance33.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance33.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance33.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance33.BorderColor = System.Drawing.SystemColors.Window;
            this.gridUsage.DisplayLayout.Override.GroupByRowAppearance = appearance33;
            appearance1.TextHAlign = Infragistics.Win.HAlign.Left;
            this.gridUsage.DisplayLayout.Override.HeaderAppearance = appearance1;
            this.gridUsage.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.BorderColor = System.Drawing.Color.Silver;
            this.gridUsage.DisplayLayout.Override.RowAppearance = appearance3;
            this.gridUsage.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance26.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gridUsage.DisplayLayout.Override.TemplateAddRowAppearance = appearance26;
            this.gridUsage.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.gridUsage.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.gridUsage.Location = new System.Drawing.Point(20, 212);
            this.gridUsage.Name = "gridUsage";
            this.gridUsage.Size = new System.Drawing.Size(252, 260);
            this.gridUsage.TabIndex = 2;
            this.gridUsage.Visible = false;
            this.gridUsage.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridUsage_BeforeEnterEditMode);
            // 
            // ucSoftwareUsage
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.gridUsage);
            this.Controls.Add(this.chartUsage);
            this.Controls.Add(this.lblUsed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cboSoftware);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cboComputer);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.picExcel);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Name = "ucSoftwareUsage";
            this.Size = new System.Drawing.Size(564, 528);
            ((System.ComponentModel.ISupportInitialize)(this.cboComputer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSoftware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridUsage)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        private void picExcel_Click(object sender, System.EventArgs e)
        {
            try
            {
                saveFileDialog1.Title = "Export to Excel";
                saveFileDialog1.FileName = "Book1.xls";
                saveFileDialog1.Filter = "Microsoft Office Excel Workbook (*.xls)|*.xls";

                // Export runs only on OK. Cancelling leaves everything unchanged.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    ultraGridExcelExporter1.Export(gridUsage, saveFileDialog1.FileName);
                }
            }
            catch (Exception exc)
            {
                // Unlike the other handlers, which only trace errors, export failures are shown to
                // the user.
                iQMessageBox.Show(m_frmMain, "Error exporting to Excel : " + exc.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnReset_Click(object sender, System.EventArgs e)
        {
            // Reloading the computer list reselects the first computer, which in turn reloads the
            // software list and hides the chart.
            this.RefreshDetails();
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        internal override void BeforeDisplay()
        {
            // A site change, a finished scan or a deleted computer can change which computers have
            // usage data, so the list is rebuilt every time; otherwise it is loaded only on first display.
            if (m_hashChanged.ContainsKey(DataChangeTypes.Site) ||
                m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete) ||
                m_hashChanged.ContainsKey(DataChangeTypes.Computers))
            {
                this.RefreshDetails();
            }
            else if (!this.m_bPopulated)
            {
                // The flag is set before loading, so a load that fails is not retried on later
                // displays unless a data change is recorded.
                this.m_bPopulated = true;
                this.RefreshDetails();
            }
            
        }

        /// <summary>
        /// paramsArray[0] must be a boxed long machine ID and paramsArray[1] the application's
        /// display text, in the same order the caller passes them.
        /// </summary>
        private static object GetArchivedSoftwareUsage(params object[] paramsArray)
        {
            return MainApp.Database.GetArchivedSoftwareUsage((long)paramsArray[0], (string)paramsArray[1]);
        }

        private void cboSoftware_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // This is read before the null check below, so a missing computer selection ends
                // in the catch and is only traced.
                long machineId = (long)cboComputer.SelectedItem.DataValue;
                // An early return still runs the finally block, so the cursor is restored.
                if (cboSoftware.SelectedItem == null)
                    return;
                string software = cboSoftware.SelectedItem.DisplayText;

                // load the archived data for the passed software on the current machine
                Hashtable usageData = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Usage Details", new frmProgress.LoadingCallbackParams(GetArchivedSoftwareUsage), machineId, software);

                // create a new dataset who's columns are date and usage
                DataSet dataSet = new DataSet();
                // The table name and the two columns define what both the grid and the chart
                // display.
                DataTable table = dataSet.Tables.Add("Usage");
                table.Columns.Add("Date", typeof(string));
                table.Columns.Add("Usage", typeof(Int64));

                // add the usage in date order
                ArrayList keys = new ArrayList();
                keys.AddRange(usageData.Keys);
                // The keys are sorted as DateTime values, so rows run from oldest to newest. A key
                // of any other type would fail in the loop's cast.
                keys.Sort();

                // accumulate the count of usages, so we know if there are any to display
                long usageTotal = 0;

                // actually populate the dataset
                frmProgress.SetText("Populating data...");
                foreach (DateTime x in keys)
                {
                    // create a row and increement our accumulated usage count, so we know if we have usage data to display
                    DataRow row = table.NewRow();
                    // The date is stored as culture-formatted text, so the chart treats it as a
                    // label. Sorting by the grid header also orders this column as text, not by
                    // date.
                    row["Date"] = x.ToString();
                    // Each value must be a boxed Int64, because it is unboxed as long.
                    row["Usage"] = (long)usageData[x];
                    table.Rows.Add(row);
                    // For example, daily counts of 2, 0 and 5 give a total of 7, and the label
                    // then reads "<name> has been used 7 times."
                    usageTotal += (long)usageData[x];
                }

                // bind the dataset to our controls
                gridUsage.DataSource = dataSet;
                // SwapRowsAndColumns, set in the designer, makes the chart plot the rows as points
                // along the line.
                chartUsage.DataSource = dataSet;
                chartUsage.Data.ZeroAligned = true;

                // if we have no usage then the software has not been used, or we have no data
                if (usageTotal > 0)
                {
                    lblUsed.Text = String.Format("{0} has been used {1} times.", cboSoftware.Text, usageTotal);
                    chartUsage.Visible = true;
                    gridUsage.Visible = true;
                }
                else
                {
                    // This branch covers both an empty result and one where every count is zero.
                    lblUsed.Text = cboSoftware.Text + " has not yet been used or usage information is not avaiable.";
                    chartUsage.Visible = false;
                    gridUsage.Visible = false;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void gridUsage_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            // Cancelling every edit keeps the grid read-only while still allowing selection and
            // multi-column sorting.
            e.Cancel = true;
        }

        private void optDisplay_ValueChanged(object sender, System.EventArgs e)
        {
            // refresh the data...
            this.cboComputer_ValueChanged(null, null);
        }
    }
}
