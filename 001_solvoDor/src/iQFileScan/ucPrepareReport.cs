/*
 * A user-control page that collects report filters (filename, creation and modification dates,
 * file size, machine), writes them into a shared ReportParams and hands that object to the scan
 * report page. PrepareReport stores the parameters and fills the machine drop-down through a
 * frmProgress background callback. The check box and option handlers cascade Enabled states, so a
 * sub-option is only editable while the controls above it are on. Apply validates each group in
 * turn, may classify bad words in a second background step that can cancel, and then calls
 * LoadReport. Reload resets every control, and Close returns to the "Results" page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using solvoDor.iQNetScan;
using solvoDor.iQNetScan.GUI;
using solvoDor.iQFileScan.DataClasses;
using System.Collections.Generic;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// The Prepare Report page.  Collects the report filters and displays the resulting scan report.
	/// </summary>
	internal class ucPrepareReport : FileScanPage
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkCreateBefore;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeCreateBefore;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkCreateEnable;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeCreateAfter;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkCreateAfter;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeModifiedBefore;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkModEnable;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeModifiedAfter;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkModifiedBefore;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkModifiedAfter;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox3;
		/// <summary>
		/// mulFileSmaller and mulFileLarger hold byte multipliers as item DataValues (1, 1024,
		/// 1048576, and the GB value stored as a string), which btnGenerate_Click multiplies by the
		/// matching number editor.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraComboEditor mulFileSmaller;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkSizeEnable;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFileLarger;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFileSmaller;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor mulFileLarger;
		private Infragistics.Win.UltraWinEditors.UltraCurrencyEditor numFileSmaller;
		private Infragistics.Win.UltraWinEditors.UltraCurrencyEditor numFileLarger;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox4;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFilenameEnable;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFilename;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtFilenameSpecific;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox5;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtMachineName;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optMachine;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkMachineEnable;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor drpMachine;
		private Infragistics.Win.Misc.UltraButton btnGenerate;
		private Infragistics.Win.Misc.UltraButton btnClose;

		/// <summary>
		/// Set by ClassifyBadWords when the user declines classification. It is reset at the start
		/// of each Apply and read after the background step to decide whether the report is loaded.
		/// </summary>
		private bool m_cancelReport = false;
		/// <summary>
		/// Supplied by PrepareReport and reused by every later Apply, so it must be set before the
		/// Apply button is used. btnGenerate_Click overwrites its filter fields in place and passes
		/// this same object to the scan report page.
		/// </summary>
		private solvoDor.iQFileScan.DataClasses.ReportParams m_params = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Initialise, Dispose Block
		/// <summary>
		/// Constructor
		/// </summary>
		public ucPrepareReport(iQFileScan fs) : base(fs)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Do not use the code editor to modify this method.  Use the Visual Studio designer.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucPrepareReport));
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
			this.chkCreateBefore = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.timeCreateBefore = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.chkCreateEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.timeCreateAfter = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.chkCreateAfter = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
			this.timeModifiedBefore = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.chkModEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.timeModifiedAfter = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.chkModifiedBefore = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.chkModifiedAfter = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
			this.mulFileSmaller = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.chkSizeEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.chkFileLarger = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.chkFileSmaller = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.mulFileLarger = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.numFileSmaller = new Infragistics.Win.UltraWinEditors.UltraCurrencyEditor();
			this.numFileLarger = new Infragistics.Win.UltraWinEditors.UltraCurrencyEditor();
			this.ultraGroupBox4 = new Infragistics.Win.Misc.UltraGroupBox();
			this.txtFilenameSpecific = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.optFilename = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.chkFilenameEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraGroupBox5 = new Infragistics.Win.Misc.UltraGroupBox();
			this.drpMachine = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.txtMachineName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.optMachine = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.chkMachineEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.btnGenerate = new Infragistics.Win.Misc.UltraButton();
			this.btnClose = new Infragistics.Win.Misc.UltraButton();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
			this.ultraGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeCreateBefore)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeCreateAfter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
			this.ultraGroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeModifiedBefore)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeModifiedAfter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
			this.ultraGroupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mulFileSmaller)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mulFileLarger)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numFileSmaller)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numFileLarger)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox4)).BeginInit();
			this.ultraGroupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtFilenameSpecific)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optFilename)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox5)).BeginInit();
			this.ultraGroupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.drpMachine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMachineName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optMachine)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(107, 19);
			this.label3.TabIndex = 60;
			this.label3.Text = "Prepare Report";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 24);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(607, 4);
			this.pictureBox2.TabIndex = 61;
			this.pictureBox2.TabStop = false;
			// 
			// ultraGroupBox1
			// 
			this.ultraGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraGroupBox1.Controls.Add(this.chkCreateBefore);
			this.ultraGroupBox1.Controls.Add(this.timeCreateBefore);
			this.ultraGroupBox1.Controls.Add(this.chkCreateEnable);
			this.ultraGroupBox1.Controls.Add(this.timeCreateAfter);
			this.ultraGroupBox1.Controls.Add(this.chkCreateAfter);
			this.ultraGroupBox1.Location = new System.Drawing.Point(15, 112);
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			this.ultraGroupBox1.Size = new System.Drawing.Size(608, 64);
			this.ultraGroupBox1.SupportThemes = false;
			this.ultraGroupBox1.TabIndex = 64;
			this.ultraGroupBox1.Text = "Date Created";
			// 
			// chkCreateBefore
			// 
			this.chkCreateBefore.Location = new System.Drawing.Point(208, 16);
			this.chkCreateBefore.Name = "chkCreateBefore";
			this.chkCreateBefore.Size = new System.Drawing.Size(116, 21);
			this.chkCreateBefore.TabIndex = 58;
			this.chkCreateBefore.Text = "Created before";
			this.chkCreateBefore.CheckedChanged += new System.EventHandler(this.chkCreateBefore_CheckedChanged);
			// 
			// timeCreateBefore
			// 
			this.timeCreateBefore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeCreateBefore.Location = new System.Drawing.Point(328, 16);
			this.timeCreateBefore.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeCreateBefore.Name = "timeCreateBefore";
			this.timeCreateBefore.Size = new System.Drawing.Size(256, 21);
			this.timeCreateBefore.TabIndex = 57;
			this.timeCreateBefore.Value = null;
			// 
			// chkCreateEnable
			// 
			this.chkCreateEnable.Location = new System.Drawing.Point(20, 16);
			this.chkCreateEnable.Name = "chkCreateEnable";
			this.chkCreateEnable.Size = new System.Drawing.Size(180, 45);
			this.chkCreateEnable.TabIndex = 55;
			this.chkCreateEnable.Text = "Filter by file creation date";
			this.chkCreateEnable.CheckedChanged += new System.EventHandler(this.chkCreateEnable_CheckedChanged);
			// 
			// timeCreateAfter
			// 
			this.timeCreateAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeCreateAfter.Location = new System.Drawing.Point(328, 40);
			this.timeCreateAfter.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeCreateAfter.Name = "timeCreateAfter";
			this.timeCreateAfter.Size = new System.Drawing.Size(256, 21);
			this.timeCreateAfter.TabIndex = 57;
			this.timeCreateAfter.Value = null;
			// 
			// chkCreateAfter
			// 
			this.chkCreateAfter.Location = new System.Drawing.Point(208, 40);
			this.chkCreateAfter.Name = "chkCreateAfter";
			this.chkCreateAfter.Size = new System.Drawing.Size(116, 21);
			this.chkCreateAfter.TabIndex = 58;
			this.chkCreateAfter.Text = "Created after";
			this.chkCreateAfter.CheckedChanged += new System.EventHandler(this.chkCreateAfter_CheckedChanged);
			// 
			// ultraGroupBox2
			// 
			this.ultraGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraGroupBox2.Controls.Add(this.timeModifiedBefore);
			this.ultraGroupBox2.Controls.Add(this.chkModEnable);
			this.ultraGroupBox2.Controls.Add(this.timeModifiedAfter);
			this.ultraGroupBox2.Controls.Add(this.chkModifiedBefore);
			this.ultraGroupBox2.Controls.Add(this.chkModifiedAfter);
			this.ultraGroupBox2.Location = new System.Drawing.Point(15, 192);
			this.ultraGroupBox2.Name = "ultraGroupBox2";
			this.ultraGroupBox2.Size = new System.Drawing.Size(608, 64);
			this.ultraGroupBox2.SupportThemes = false;
			this.ultraGroupBox2.TabIndex = 63;
			this.ultraGroupBox2.Text = "Date Modified";
			// 
			// timeModifiedBefore
			// 
			this.timeModifiedBefore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeModifiedBefore.Location = new System.Drawing.Point(328, 16);
			this.timeModifiedBefore.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeModifiedBefore.Name = "timeModifiedBefore";
			this.timeModifiedBefore.Size = new System.Drawing.Size(256, 21);
			this.timeModifiedBefore.TabIndex = 57;
			this.timeModifiedBefore.Value = null;
			// 
			// chkModEnable
			// 
			this.chkModEnable.Location = new System.Drawing.Point(20, 16);
			this.chkModEnable.Name = "chkModEnable";
			this.chkModEnable.Size = new System.Drawing.Size(180, 40);
			this.chkModEnable.TabIndex = 55;
			this.chkModEnable.Text = "Filter by file modification date";
			this.chkModEnable.CheckedChanged += new System.EventHandler(this.chkModEnable_CheckedChanged);
			// 
			// timeModifiedAfter
			// 
			this.timeModifiedAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeModifiedAfter.Location = new System.Drawing.Point(328, 40);
			this.timeModifiedAfter.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeModifiedAfter.Name = "timeModifiedAfter";
			this.timeModifiedAfter.Size = new System.Drawing.Size(256, 21);
			this.timeModifiedAfter.TabIndex = 57;
			this.timeModifiedAfter.Value = null;
			// 
			// chkModifiedBefore
			// 
			this.chkModifiedBefore.Location = new System.Drawing.Point(208, 16);
			this.chkModifiedBefore.Name = "chkModifiedBefore";
			this.chkModifiedBefore.Size = new System.Drawing.Size(112, 21);
			this.chkModifiedBefore.TabIndex = 55;
			this.chkModifiedBefore.Text = "Modified before";
			this.chkModifiedBefore.CheckedChanged += new System.EventHandler(this.chkModifiedBefore_CheckedChanged);
			// 
			// chkModifiedAfter
			// 
			this.chkModifiedAfter.Location = new System.Drawing.Point(208, 40);
			this.chkModifiedAfter.Name = "chkModifiedAfter";
			this.chkModifiedAfter.Size = new System.Drawing.Size(112, 21);
			this.chkModifiedAfter.TabIndex = 55;
			this.chkModifiedAfter.Text = "Modified after";
			this.chkModifiedAfter.CheckedChanged += new System.EventHandler(this.chkModifiedAfter_CheckedChanged);
			// 
			// ultraGroupBox3
			// 
			this.ultraGroupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraGroupBox3.Controls.Add(this.mulFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.chkSizeEnable);
			this.ultraGroupBox3.Controls.Add(this.chkFileLarger);
			this.ultraGroupBox3.Controls.Add(this.chkFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.mulFileLarger);
			this.ultraGroupBox3.Controls.Add(this.numFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.numFileLarger);
			this.ultraGroupBox3.Location = new System.Drawing.Point(15, 272);
			this.ultraGroupBox3.Name = "ultraGroupBox3";
			this.ultraGroupBox3.Size = new System.Drawing.Size(608, 72);
			this.ultraGroupBox3.SupportThemes = false;
			this.ultraGroupBox3.TabIndex = 62;
			this.ultraGroupBox3.Text = "File Size";
			// 
			// mulFileSmaller
			// 
			this.mulFileSmaller.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mulFileSmaller.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			valueListItem1.DataValue = 1;
			valueListItem1.DisplayText = "Bytes";
			valueListItem2.DataValue = 1024;
			valueListItem2.DisplayText = "KB";
			valueListItem3.DataValue = 1048576;
			valueListItem3.DisplayText = "MB";
			valueListItem4.DataValue = "1073741824";
			valueListItem4.DisplayText = "GB";
			this.mulFileSmaller.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4});
			this.mulFileSmaller.Location = new System.Drawing.Point(500, 16);
			this.mulFileSmaller.Name = "mulFileSmaller";
			this.mulFileSmaller.Size = new System.Drawing.Size(84, 21);
			this.mulFileSmaller.TabIndex = 62;
			// 
			// chkSizeEnable
			// 
			this.chkSizeEnable.Location = new System.Drawing.Point(20, 16);
			this.chkSizeEnable.Name = "chkSizeEnable";
			this.chkSizeEnable.Size = new System.Drawing.Size(180, 40);
			this.chkSizeEnable.TabIndex = 55;
			this.chkSizeEnable.Text = "Filter by the file size";
			this.chkSizeEnable.CheckedChanged += new System.EventHandler(this.chkSizeEnable_CheckedChanged);
			// 
			// chkFileLarger
			// 
			this.chkFileLarger.Location = new System.Drawing.Point(208, 40);
			this.chkFileLarger.Name = "chkFileLarger";
			this.chkFileLarger.Size = new System.Drawing.Size(116, 21);
			this.chkFileLarger.TabIndex = 59;
			this.chkFileLarger.Text = "File is larger than";
			this.chkFileLarger.CheckedChanged += new System.EventHandler(this.chkFileLarger_CheckedChanged);
			// 
			// chkFileSmaller
			// 
			this.chkFileSmaller.Location = new System.Drawing.Point(208, 16);
			this.chkFileSmaller.Name = "chkFileSmaller";
			this.chkFileSmaller.Size = new System.Drawing.Size(116, 21);
			this.chkFileSmaller.TabIndex = 60;
			this.chkFileSmaller.Text = "File is smaller than";
			this.chkFileSmaller.CheckedChanged += new System.EventHandler(this.chkFileSmaller_CheckedChanged);
			// 
			// mulFileLarger
			// 
			this.mulFileLarger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mulFileLarger.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			valueListItem5.DataValue = 1;
			valueListItem5.DisplayText = "Bytes";
			valueListItem6.DataValue = 1024;
			valueListItem6.DisplayText = "KB";
			valueListItem7.DataValue = 1048576;
			valueListItem7.DisplayText = "MB";
			valueListItem8.DataValue = "1073741824";
			valueListItem8.DisplayText = "GB";
			this.mulFileLarger.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem5,
            valueListItem6,
            valueListItem7,
            valueListItem8});
			this.mulFileLarger.Location = new System.Drawing.Point(500, 40);
			this.mulFileLarger.Name = "mulFileLarger";
			this.mulFileLarger.Size = new System.Drawing.Size(84, 21);
			this.mulFileLarger.TabIndex = 62;
			// 
			// numFileSmaller
			// 
			this.numFileSmaller.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.numFileSmaller.FormatString = "";
			this.numFileSmaller.Location = new System.Drawing.Point(328, 16);
			this.numFileSmaller.MaskInput = "n,nnn,nnn.nn";
			this.numFileSmaller.Name = "numFileSmaller";
			this.numFileSmaller.Size = new System.Drawing.Size(168, 21);
			this.numFileSmaller.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			this.numFileSmaller.TabIndex = 67;
			// 
			// numFileLarger
			// 
			this.numFileLarger.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.numFileLarger.FormatString = "";
			this.numFileLarger.Location = new System.Drawing.Point(328, 40);
			this.numFileLarger.MaskInput = "n,nnn,nnn.nn";
			this.numFileLarger.Name = "numFileLarger";
			this.numFileLarger.Size = new System.Drawing.Size(168, 21);
			this.numFileLarger.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			this.numFileLarger.TabIndex = 67;
			// 
			// ultraGroupBox4
			// 
			this.ultraGroupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraGroupBox4.Controls.Add(this.txtFilenameSpecific);
			this.ultraGroupBox4.Controls.Add(this.optFilename);
			this.ultraGroupBox4.Controls.Add(this.chkFilenameEnable);
			this.ultraGroupBox4.Location = new System.Drawing.Point(16, 40);
			this.ultraGroupBox4.Name = "ultraGroupBox4";
			this.ultraGroupBox4.Size = new System.Drawing.Size(608, 72);
			this.ultraGroupBox4.SupportThemes = false;
			this.ultraGroupBox4.TabIndex = 64;
			this.ultraGroupBox4.Text = "Filename";
			// 
			// txtFilenameSpecific
			// 
			this.txtFilenameSpecific.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFilenameSpecific.Location = new System.Drawing.Point(328, 16);
			this.txtFilenameSpecific.Name = "txtFilenameSpecific";
			this.txtFilenameSpecific.Size = new System.Drawing.Size(256, 21);
			this.txtFilenameSpecific.TabIndex = 57;
			// 
			// optFilename
			// 
			appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this.optFilename.Appearance = appearance1;
			this.optFilename.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optFilename.ItemAppearance = appearance2;
			valueListItem9.DataValue = "CONTAINS";
			valueListItem9.DisplayText = "Filename contains";
			valueListItem10.DataValue = "BADNAME";
			valueListItem10.DisplayText = "Filename contains bad words";
			this.optFilename.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem9,
            valueListItem10});
			this.optFilename.ItemSpacingVertical = 9;
			this.optFilename.Location = new System.Drawing.Point(208, 16);
			this.optFilename.Name = "optFilename";
			this.optFilename.Size = new System.Drawing.Size(168, 48);
			this.optFilename.TabIndex = 56;
			this.optFilename.ValueChanged += new System.EventHandler(this.optFilename_ValueChanged);
			// 
			// chkFilenameEnable
			// 
			this.chkFilenameEnable.Location = new System.Drawing.Point(20, 16);
			this.chkFilenameEnable.Name = "chkFilenameEnable";
			this.chkFilenameEnable.Size = new System.Drawing.Size(180, 40);
			this.chkFilenameEnable.TabIndex = 55;
			this.chkFilenameEnable.Text = "Filter by filename";
			this.chkFilenameEnable.CheckedChanged += new System.EventHandler(this.chkFilenameEnable_CheckedChanged);
			// 
			// ultraGroupBox5
			// 
			this.ultraGroupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraGroupBox5.Controls.Add(this.drpMachine);
			this.ultraGroupBox5.Controls.Add(this.txtMachineName);
			this.ultraGroupBox5.Controls.Add(this.optMachine);
			this.ultraGroupBox5.Controls.Add(this.chkMachineEnable);
			this.ultraGroupBox5.Location = new System.Drawing.Point(16, 352);
			this.ultraGroupBox5.Name = "ultraGroupBox5";
			this.ultraGroupBox5.Size = new System.Drawing.Size(608, 72);
			this.ultraGroupBox5.SupportThemes = false;
			this.ultraGroupBox5.TabIndex = 64;
			this.ultraGroupBox5.Text = "Machine Name";
			// 
			// drpMachine
			// 
			this.drpMachine.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.drpMachine.Location = new System.Drawing.Point(328, 40);
			this.drpMachine.Name = "drpMachine";
			this.drpMachine.Size = new System.Drawing.Size(256, 21);
			this.drpMachine.TabIndex = 58;
			// 
			// txtMachineName
			// 
			this.txtMachineName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtMachineName.Location = new System.Drawing.Point(328, 16);
			this.txtMachineName.Name = "txtMachineName";
			this.txtMachineName.Size = new System.Drawing.Size(256, 21);
			this.txtMachineName.TabIndex = 57;
			// 
			// optMachine
			// 
			appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this.optMachine.Appearance = appearance3;
			this.optMachine.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optMachine.ItemAppearance = appearance4;
			valueListItem11.DataValue = "CONTAINS";
			valueListItem11.DisplayText = "Name contains";
			valueListItem12.DataValue = "SINGLE";
			valueListItem12.DisplayText = "Single Machine";
			this.optMachine.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem11,
            valueListItem12});
			this.optMachine.ItemSpacingVertical = 9;
			this.optMachine.Location = new System.Drawing.Point(208, 16);
			this.optMachine.Name = "optMachine";
			this.optMachine.Size = new System.Drawing.Size(168, 48);
			this.optMachine.TabIndex = 56;
			this.optMachine.ValueChanged += new System.EventHandler(this.optMachine_ValueChanged);
			// 
			// chkMachineEnable
			// 
			this.chkMachineEnable.Location = new System.Drawing.Point(20, 16);
			this.chkMachineEnable.Name = "chkMachineEnable";
			this.chkMachineEnable.Size = new System.Drawing.Size(180, 40);
			this.chkMachineEnable.TabIndex = 55;
			this.chkMachineEnable.Text = "Filter by the machine name";
			this.chkMachineEnable.CheckedChanged += new System.EventHandler(this.chkMachineEnable_CheckedChanged);
			// 
			// btnGenerate
			// 
			this.btnGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnGenerate.Location = new System.Drawing.Point(544, 440);
			this.btnGenerate.Name = "btnGenerate";
			this.btnGenerate.TabIndex = 68;
			this.btnGenerate.Text = "Apply";
			this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClose.Location = new System.Drawing.Point(19, 440);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 67;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// ucPrepareReport
			// 
			this.Controls.Add(this.btnGenerate);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ultraGroupBox1);
			this.Controls.Add(this.ultraGroupBox2);
			this.Controls.Add(this.ultraGroupBox3);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.ultraGroupBox4);
			this.Controls.Add(this.ultraGroupBox5);
			this.Name = "ucPrepareReport";
			this.Size = new System.Drawing.Size(639, 476);
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
			this.ultraGroupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timeCreateBefore)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeCreateAfter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
			this.ultraGroupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timeModifiedBefore)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeModifiedAfter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
			this.ultraGroupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mulFileSmaller)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mulFileLarger)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numFileSmaller)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numFileLarger)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox4)).EndInit();
			this.ultraGroupBox4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtFilenameSpecific)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optFilename)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox5)).EndInit();
			this.ultraGroupBox5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.drpMachine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMachineName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optMachine)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#endregion // Initialise, Dispose Block

		/// <summary>
		/// Prepares the dialog for showing again - clears all the dialog.
		/// </summary>
		internal override void Reload()
		{
			// Clearing the enable boxes first fires their CheckedChanged handlers when the state
			// actually changes. The explicit resets that follow give the same end state even when
			// a box was already unchecked and no event fired.
			chkFilenameEnable.Checked = false;
			chkCreateEnable.Checked = false;
			chkModEnable.Checked = false;
			chkSizeEnable.Checked = false;
			chkMachineEnable.Checked = false;

			optFilename.Enabled = false;
			// CheckedIndex -1 leaves no checked item, which optFilename_ValueChanged treats as
			// "disable the filename text box".
			optFilename.CheckedIndex = -1;

			chkCreateAfter.Enabled = false;
			chkCreateAfter.Checked = false;

			chkCreateBefore.Enabled = false;
			chkCreateBefore.Checked = false;

			chkModifiedAfter.Enabled = false;
			chkModifiedAfter.Checked = false;

			chkModifiedBefore.Enabled = false;
			chkModifiedBefore.Checked = false;

			chkFileLarger.Enabled = false;
			chkFileLarger.Checked = false;

			chkFileSmaller.Enabled = false;
			chkFileSmaller.Checked = false;

			optMachine.Enabled = false;
			optMachine.CheckedIndex = -1;

			txtFilenameSpecific.ResetText();
			txtFilenameSpecific.Enabled = false;

			timeCreateAfter.ResetValue();
			timeCreateAfter.Enabled = false;

			timeCreateBefore.ResetValue();
			timeCreateBefore.Enabled = false;

			timeModifiedAfter.ResetValue();
			timeModifiedAfter.Enabled = false;

			timeModifiedBefore.ResetValue();
			timeModifiedBefore.Enabled = false;

			numFileSmaller.ResetValue();
			numFileSmaller.Enabled = false;

			// With no unit selected, Apply asks for a unit again if a size bound is later checked.
			mulFileSmaller.SelectedIndex = -1;
			mulFileSmaller.Enabled = false;

			numFileLarger.ResetValue();
			numFileLarger.Enabled = false;

			mulFileLarger.SelectedIndex = -1;
			mulFileLarger.Enabled = false;

			txtMachineName.ResetText();
			txtMachineName.Enabled = false;

			// Only the selection is cleared; the machine list stays until PrepareReportInternal
			// refills it.
			drpMachine.SelectedIndex = -1;
			drpMachine.Enabled = false;
		}

		#region User Interface Events
		/// <summary>
		/// Called when the Filename checkbox is changed.  Enables/disables the search by filename group box.
		/// </summary>
		private void chkFilenameEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling also clears the chosen option, which in turn disables the filename text
			// box through optFilename_ValueChanged.
			if (chkFilenameEnable.Checked)
			{
				optFilename.Enabled = true;
			}
			else
			{
				optFilename.Enabled = false;
				optFilename.CheckedIndex = -1;
			}
		}

		/// <summary>
		/// Called when the Create Date checkbox is changed.  Enables/disables the create date options.
		/// </summary>
		private void chkCreateEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking the group unchecks both bound boxes, and their own handlers then disable
			// the date editors, so the cascade runs group, then bound, then editor.
			if (chkCreateEnable.Checked)
			{
				chkCreateAfter.Enabled = true;
				chkCreateBefore.Enabled = true;
			}
			else
			{
				chkCreateAfter.Enabled = false;
				chkCreateBefore.Enabled = false;
				chkCreateAfter.Checked  = false;
				chkCreateBefore.Checked = false;
			}
		}

		/// <summary>
		/// Called when the Mod Date checkbox is changed.  Enables/disables the date modified options.
		/// </summary>
		private void chkModEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same cascade as the creation-date group: group, then bound, then date editor.
			if (chkModEnable.Checked)
			{
				chkModifiedAfter.Enabled = true;
				chkModifiedBefore.Enabled = true;
			}
			else
			{
				chkModifiedAfter.Enabled = false;
				chkModifiedBefore.Enabled = false;
				chkModifiedAfter.Checked  = false;
				chkModifiedBefore.Checked = false;
			}
		}

		/// <summary>
		/// Called when the File Size checkbox is changed.  Enables/disables the file size options.
		/// </summary>
		private void chkSizeEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking the group unchecks both bounds, whose handlers then disable the number
			// editors and unit lists.
			if (chkSizeEnable.Checked)
			{
				chkFileLarger.Enabled = true;
				chkFileSmaller.Enabled = true;
			}
			else
			{
				chkFileLarger.Enabled = false;
				chkFileSmaller.Enabled = false;
				chkFileLarger.Checked = false;
				chkFileSmaller.Checked = false;
			}
		}

		/// <summary>
		/// Called when the Machine Name checkbox is changed.  Enables/disables the machine name options.
		/// </summary>
		private void chkMachineEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkMachineEnable.Checked)
			{
				optMachine.Enabled = true;
			}
			else
			{
				// Clearing the option runs optMachine_ValueChanged with a null CheckedItem, which
				// disables both the name text box and the machine list.
				optMachine.Enabled = false;
				optMachine.CheckedIndex = -1;
			}
		}

		/// <summary>
		/// Called when the filename filter option is changed.  Disables the text box for bad filenames (since the bad word classifications are used instead).
		/// </summary>
		private void optFilename_ValueChanged(object sender, System.EventArgs e)
		{
			// The null test comes first because CheckedIndex -1 (set by Reload or the enable
			// handler) leaves no checked item. Any value other than "CONTAINS", here "BADNAME",
			// disables the text box.
			if ((optFilename.CheckedItem != null) && 
				(optFilename.CheckedItem.DataValue.Equals("CONTAINS")))
			{
				txtFilenameSpecific.Enabled = true;					
			}
			else
			{
				txtFilenameSpecific.Enabled = false;									
			}
		}

		/// <summary>
		/// Called when the Created Before checkbox is changed.  Enables/disables the Created before date.
		/// </summary>
		private void chkCreateBefore_CheckedChanged(object sender, System.EventArgs e)
		{
			timeCreateBefore.Enabled = chkCreateBefore.Checked;
		}

		/// <summary>
		/// Called when the Created After checkbox is changed.  Enables/disables the Created after date.
		/// </summary>
		private void chkCreateAfter_CheckedChanged(object sender, System.EventArgs e)
		{
			timeCreateAfter.Enabled = chkCreateAfter.Checked;
		}

		/// <summary>
		/// Called when the Modified Before checkbox is changed.  Enables/disables the Modified before date.
		/// </summary>
		private void chkModifiedBefore_CheckedChanged(object sender, System.EventArgs e)
		{
			timeModifiedBefore.Enabled = chkModifiedBefore.Checked;
		}

		/// <summary>
		/// Called when the Modified After checkbox is changed.  Enables/disables the Modified after date.
		/// </summary>
		private void chkModifiedAfter_CheckedChanged(object sender, System.EventArgs e)
		{
			timeModifiedAfter.Enabled = chkModifiedAfter.Checked;
		}

		/// <summary>
		/// Called when the File Smaller checkbox is changed.  Enables/disables the File smaller options.
		/// </summary>
		private void chkFileSmaller_CheckedChanged(object sender, System.EventArgs e)
		{
			numFileSmaller.Enabled = chkFileSmaller.Checked;
			mulFileSmaller.Enabled = chkFileSmaller.Checked;
		}

		/// <summary>
		/// Called when the File Larger checkbox is changed.  Enables/disables the File larger options.
		/// </summary>
		private void chkFileLarger_CheckedChanged(object sender, System.EventArgs e)
		{
			numFileLarger.Enabled = chkFileLarger.Checked;
			mulFileLarger.Enabled = chkFileLarger.Checked;
		}

		/// <summary>
		/// Called when the machine filter option is changed.  Enables/disables the options based on the option chosen.
		/// </summary>
		private void optMachine_ValueChanged(object sender, System.EventArgs e)
		{
			// Only "CONTAINS" enables the text box. Any other checked value, which in the designer
			// list can only be "SINGLE", enables the drop-down instead.
			if (optMachine.CheckedItem == null) 
			{
				// No option chosen.  Disable all input options
				txtMachineName.Enabled = false;
				drpMachine.Enabled = false;
			} 
			else if (optMachine.CheckedItem.DataValue.Equals( "CONTAINS" ))
			{
				// Contains option chosen.  Enable the contains options
				txtMachineName.Enabled = true;
				drpMachine.Enabled = false;
			}
			else
			{
				// Single option chosen.  Enable the single options
				txtMachineName.Enabled = false;
				drpMachine.Enabled = true;				
			}
		}
		#endregion // User Interface Events

		#region Public Members
		/// <summary> Prepares the ultimate filter report
		/// </summary>
		/// <param name="Params">The report parameters, including the scan IDs</param>
		internal void PrepareReport(solvoDor.iQFileScan.DataClasses.ReportParams Params)
		{
			// The parameters are kept for btnGenerate_Click, and the machine list is loaded
			// through frmProgress with PrepareReportInternal as the callback.
			m_params = Params;
			frmProgress.StartBackgroupProcess(this, "Retrieving Machines from Scan Results", new frmProgress.LoadingCallback(PrepareReportInternal));
		}

		/// <summary>
		/// Fills the machine drop-down from the Hashtable returned for the report's scan IDs. Each
		/// item's data value is the long key and its text is the table value, so btnGenerate_Click
		/// can unbox the selection back to a long machine ID. Returns null because the callback
		/// result is not used here.
		/// </summary>
		private object PrepareReportInternal()
		{
			// Load the machines we have results for into the drop down list
			Hashtable machines = m_db.GetResultMachines( m_params.ScanIDs );

			// Both the editor value and its item list are cleared, so a machine from an earlier
			// report cannot stay listed or selected.
			drpMachine.Clear();
			drpMachine.Items.Clear();
			foreach (long lngMachine in machines.Keys) 
			{
				drpMachine.Items.Add( lngMachine, machines[ lngMachine ].ToString() );
			}
			return null;
		}
		#endregion // Public Members

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Leaves this page without touching m_params, so the last applied filters remain in
			// it.
			m_fs.Display( "Results" );			
		}
		#region Button Events

		/// <summary>
		/// Validates the chosen filters, stores them in the report parameters and displays the report.
		/// </summary>
		private void btnGenerate_Click(object sender, System.EventArgs e)
		{
			// Cleared so a No answer from an earlier Apply cannot block this one. Each group
			// writes into m_params before the next group is checked, so a validation return leaves
			// the earlier groups' fields already updated.
			m_cancelReport = false;

			// Filename parameters/checks
			if (chkFilenameEnable.Checked)
			{
				// Check if filename was chose
				if (optFilename.CheckedItem == null)
				{
					iQMessageBox.Show("Please select the method you wish to use to filter by filename", 
						"Filename filter option not selected", 
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					optFilename.Focus();
					return;
				}

				// Build filter clause
				if (optFilename.CheckedItem.DataValue.Equals( "BADNAME" ))
				{
					// The bad-word option drops any name pattern; the BadFileNames flag later
					// triggers the classification step before the report loads.
					m_params.BadFileNames = true;
					m_params.Filename = null;
				}
				else
				{
					m_params.BadFileNames = false;

					if (txtFilenameSpecific.Text == null || txtFilenameSpecific.Text.Length == 0)
					{
						iQMessageBox.Show("Please enter the filename (or part thereof) you wish to search for", 
							"Filename not entered", MessageBoxButtons.OK, MessageBoxIcon.Information);
						txtFilenameSpecific.Focus();
						return;
					}
					// Both '*' and '?' become '%', and any '%' at either end is then trimmed. For
					// example, "*report?.doc" becomes "%report%.doc" and then "report%.doc".
					m_params.Filename = txtFilenameSpecific.Text.Replace( "*", "%" ).Replace( "?", "%" ).Trim( '%' );
				}
			}
			else
			{
				m_params.BadFileNames = false;
				m_params.Filename = null;
			}

			// Creation Date parameters/checks
			if (chkCreateEnable.Checked)
			{
				// With both bounds checked, "before" must be strictly later than "after", so equal
				// times are rejected as well.
				if (chkCreateAfter.Checked && chkCreateBefore.Checked && timeCreateBefore.DateTime <= timeCreateAfter.DateTime)
				{
					iQMessageBox.Show("The date created check is invalid", "Invalid Date Create Parameters", MessageBoxButtons.OK, MessageBoxIcon.Information);
					timeCreateBefore.Focus();
					return;
				}

				// Builld filter caluse
				if (chkCreateAfter.Checked) 
				{
					m_params.CreationLow = timeCreateAfter.DateTime;
				} 
				else
				{
					// An unchecked bound is stored as DateTime.MinValue, and both bounds get that
					// value when the whole group is off.
					m_params.CreationLow = DateTime.MinValue;
				}

				if (chkCreateBefore.Checked) 
				{
					m_params.CreationHigh = timeCreateBefore.DateTime;
				} 
				else
				{
					m_params.CreationHigh = DateTime.MinValue;
				}
			}
			else
			{
				m_params.CreationHigh = DateTime.MinValue;
				m_params.CreationLow = DateTime.MinValue;
			}

			// Mod Date parameters/checks
			if (chkModEnable.Checked )
			{
				// Same strict ordering rule as the creation dates: equal or reversed times are
				// rejected.
				if (chkModifiedAfter.Checked && chkModifiedBefore.Checked && timeModifiedBefore.DateTime <= timeModifiedAfter.DateTime)
				{
					iQMessageBox.Show("The date modified check is invalid", "Invalid Date Modified Parameters", MessageBoxButtons.OK, MessageBoxIcon.Information);
					timeModifiedBefore.Focus();
					return;
				}

				// Builld filter caluse
				if (chkModifiedAfter.Checked) 
				{
					m_params.ModifiedLow = timeModifiedAfter.DateTime;
				} 
				else
				{
					m_params.ModifiedLow = DateTime.MinValue;
				}

				if (chkModifiedBefore.Checked) 
				{
					m_params.ModifiedHigh = timeModifiedBefore.DateTime;
				} 
				else
				{
					m_params.ModifiedHigh = DateTime.MinValue;
				}
			}
			else
			{
				m_params.ModifiedHigh = DateTime.MinValue;
				m_params.ModifiedLow = DateTime.MinValue;
			}

			// File size parameters/checks
			if (chkSizeEnable.Checked)
			{				
				// Both values stay 0 unless their bound is checked. The ordering check below only
				// compares them when both bounds are checked.
				Decimal decSmallest = 0, decLargest = 0;

				if (chkFileLarger.Checked) 
				{
					if (mulFileLarger.SelectedItem == null)
					{
						iQMessageBox.Show("Please select the unit for the file size", "File size unit not selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
						mulFileLarger.Focus();
						return;
					}
					// The editor value is converted with Convert.ToInt64, which rounds any
					// fraction, and multiplied by the unit. The GB item's string DataValue is
					// parsed by the same call. For example, 2 with MB gives 2 × 1048576 = 2097152
					// bytes.
					decSmallest = Convert.ToInt64(numFileLarger.Value) * Convert.ToInt64(mulFileLarger.SelectedItem.DataValue);
				}

				if (chkFileSmaller.Checked) 
				{
					if (mulFileSmaller.SelectedItem == null)
					{
						iQMessageBox.Show("Please select the unit for the file size", "File size unit not selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
						mulFileSmaller.Focus();
						return;
					}
					decLargest = Convert.ToInt64(numFileSmaller.Value) * Convert.ToInt64(mulFileSmaller.SelectedItem.DataValue);
				}

				// "Smaller than" must exceed "larger than". For example, larger than 1 MB
				// (1048576) and smaller than 1024 KB (1048576) is rejected because the values are
				// equal.
				if (chkFileLarger.Checked && chkFileSmaller.Checked && decLargest <= decSmallest)
				{
					iQMessageBox.Show("The file size check is invalid", "Invalid File Size Parameters", MessageBoxButtons.OK, MessageBoxIcon.Information);
					numFileSmaller.Focus();
					return;
				}

				if (chkFileLarger.Checked) 
				{
					m_params.SizeLow = (long)decSmallest ;
				} 
				else
				{
					// -1 is stored for a size bound that is not checked, and for both bounds when
					// the group is off.
					m_params.SizeLow = -1L;
				}

				if (chkFileSmaller.Checked) 
				{
					m_params.SizeHigh = (long)decLargest;
				} 
				else
				{
					m_params.SizeHigh = -1L;
				}
			}
			else
			{
				m_params.SizeHigh = -1L;
				m_params.SizeLow = -1L;
			}

			// Machine parameters/checks
			if (chkMachineEnable.Checked)
			{
				if (optMachine.CheckedItem == null)
				{
					iQMessageBox.Show("Please select the method you wish to use to filter by machine name", "Machine filter option not selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
					optMachine.Focus();
					return;
				}
                else if (optMachine.CheckedItem.DataValue.Equals("SINGLE"))
                {
                    // Choosing a single machine clears the name filter, and choosing "contains"
                    // sets MachineID to -1. The two filters are therefore never both set. When the
                    // machine filter is disabled, both are cleared.
                    m_params.MachineName = null;

                    if (drpMachine.SelectedItem == null)
                    {                        
                        iQMessageBox.Show("Please select the machine you wish to search for", "Machine not selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        drpMachine.Focus();
                        return;
                    }

                    // The unboxing cast matches because PrepareReportInternal added the items with
                    // long data values.
                    m_params.MachineID = (long)drpMachine.SelectedItem.DataValue;
                }
				else
				{
                    m_params.MachineID = -1L;

					if (txtMachineName.Text == null || txtMachineName.Text.Length == 0)
					{
						iQMessageBox.Show("Please enter the machine name (or part thereof) you wish to search for", 
							"Machine Name not entered", MessageBoxButtons.OK, MessageBoxIcon.Information);
						txtMachineName.Focus();
						return;
					}
					// Only '%' at either end is removed; unlike the filename, '*' and '?' are kept
					// as typed.
					m_params.MachineName = txtMachineName.Text.Trim( '%' );
				}
			}
			else
			{
				m_params.MachineName = null;
				m_params.MachineID = -1L;
			}

            // Generate report
			if (m_params.BadFileNames)
			{
				// Runs ClassifyBadWords through frmProgress. That callback may set m_cancelReport,
				// which is tested right after this call.
				frmProgress.StartBackgroupProcess(this, "Checking Bad Work Classifications", 
					new frmProgress.LoadingCallback(ClassifyBadWords));
			}

			if (!m_cancelReport)
			{
                m_params.SQLFilter = null;

				// The page switches to the scan report only when LoadReport returns true.
				// Otherwise the user stays here with the filters as entered.
				if (m_fs.m_ucScanReport.LoadReport( m_params, false ))
				{
					m_fs.m_ucScanReport.PreviousControl = "PrepareReport";
					m_fs.Display( "ScanReport" );
				}
			}
		}

		private object ClassifyBadWords()
		{
            long lngBadFolderCount, lngBadFileCount;
			// The two counts decide whether the user is asked at all. With none to classify, the
			// method only restores the progress window and returns.
			m_db.GetNumberOfBadWordsToClassify( m_params , out lngBadFolderCount, out lngBadFileCount);
			// The progress window is hidden while the Yes/No question is shown and brought back
			// before the callback returns, so the wait in frmProgress can end.
			frmProgress.HideProgress();
			if (lngBadFolderCount+lngBadFileCount > 0)
			{
				// For example, 3 folders and 0 files give "There are 3 bad folder names that need
				// to be classified..."; when both counts are nonzero the two parts are joined by "
				// and ".
				string strMessage = "There are ";
				if (lngBadFolderCount > 0) 
				{
					strMessage += lngBadFolderCount.ToString() + " bad folder names";
				}
				if (lngBadFolderCount > 0 && lngBadFileCount > 0) 
				{ strMessage += " and "; }
				if (lngBadFileCount > 0) 
				{ 
					strMessage += lngBadFileCount.ToString() + " bad file names";
				}

				strMessage += " that need to be classified before this report can be generated\nThis could possibly take a while.  Do you want to continue?";
				// Asked on the page's thread: this callback runs on the progress thread, which draws no window.
				DialogResult dlgResult = (DialogResult)Invoke(new frmProgress.LoadingCallback(delegate { return iQMessageBox.Show(this, strMessage, "Bad Words to Classify", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation ); }));
				if (dlgResult == DialogResult.No)
				{
					// Setting the flag makes btnGenerate_Click skip LoadReport once the background
					// call returns.
					m_cancelReport = true;
					frmProgress.UnhideProgress();
					return null;
				}

				frmProgress.UnhideProgress();
				frmProgress.SetText("Getting Bad Word List");

                // The finder is built from the bad word list fetched through
                // ServiceCommunications, with iQFileScan.LogTrace passed as its second argument.
                WordFinder clsWordFinder = new WordFinder(ServiceCommunications.GetBadWordList(), iQFileScan.LogTrace);

                frmProgress.SetText("Getting Words that need Classifying");
                Hashtable foldersToClassify;
                Hashtable filesToClassify;
                m_db.GetBadWordsToClassify(m_params, out foldersToClassify, out filesToClassify);

                Hashtable badFolderNames = new Hashtable();
                Hashtable badFileNames = new Hashtable();

				frmProgress.SetText("Classifying Words");

                foreach (long lngFolder in foldersToClassify.Keys)
                {
                    // Hashtable.Add would throw on a duplicate key, but the keys come from another
                    // Hashtable, so they are unique. Each folder and file ID maps to
                    // WordFinder.Search on its name text.
                    badFolderNames.Add(lngFolder, clsWordFinder.Search(foldersToClassify[lngFolder].ToString()));
                }

                foreach (long lngFile in filesToClassify.Keys)
                {
                    badFileNames.Add(lngFile, clsWordFinder.Search(filesToClassify[lngFile].ToString()));
                }

                frmProgress.SetText("Writing Results to database");
				// Both result tables are written in one call after all names are searched, so
				// nothing is written if the search loop throws.
				m_db.ClassifyBadWords(badFolderNames, badFileNames);
			}
			frmProgress.UnhideProgress();
			return null;
		}
		#endregion // Button Events
	}
}
