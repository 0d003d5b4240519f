/*
 * A wizard page that edits the filter part of a ScanTemplate: creation and modification date
 * ranges, a file size range, and a search inside files. SetupTemplate hands over the template.
 * Reload copies its values into the controls, where DateTime.MinValue and -1 mean a bound is off.
 * The CheckedChanged handlers enable each editor only while its checkbox is ticked. Next validates
 * each group, writes the bounds back into the same template object, passes it to the alerts page
 * and displays that page. Back drops the template and returns to the name and location page.
 */
namespace solvoDor.iQFileScan
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Infragistics.Win.Misc;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.UltraWinGrid;
	using System.Data.SqlClient;
	using System.Resources;
	using solvoDor.iQFileScan.DataClasses;
	using iQMessageBox = solvoDor.iQNetScan.iQMessageBox;
	using obsaVik;
	using System.Collections.Generic;

	/// <summary>
	/// The host, reached through m_fs, switches between pages by name with Display, and gives
	/// access to the alerts page that receives the finished template.
	/// </summary>
	internal class ucSetupFilters : FileScanPage
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private UltraGroupBox ultraGroupBox1;
		private UltraGroupBox ultraGroupBox2;
		private UltraGroupBox ultraGroupBox3;
		private UltraButton btnSave;
		private UltraButton btnReset;
		private UltraButton btnBack;
		private UltraCheckEditor chkCreateEnable;
		private UltraDateTimeEditor timeCreateBefore;
		private UltraDateTimeEditor timeModifiedBefore;
		private UltraDateTimeEditor timeCreateAfter;
		private UltraDateTimeEditor timeModifiedAfter;
		private UltraCheckEditor chkCreateBefore;
		private UltraCheckEditor chkCreateAfter;
		private UltraCheckEditor chkModifiedBefore;
		private UltraCheckEditor chkModifiedAfter;
		private UltraCheckEditor chkFileSmaller;
		private UltraCheckEditor chkFileLarger;
		/// <summary>
		/// Both unit combos hold long multipliers from Bytes (1) up to TB (1024 to the fourth
		/// power). Reload and btnSave_Click cast each DataValue to long before using it.
		/// </summary>
		private UltraComboEditor mulFileSmaller;
		private UltraComboEditor mulFileLarger;
		private UltraCheckEditor chkModEnable;
		private UltraCheckEditor chkSizeEnable;
		/// <summary>
		/// Holds the amount in the selected unit. The mask allows two decimal places, so a value is
		/// a whole number of hundredths of a unit.
		/// </summary>
		private UltraCurrencyEditor numFileSmaller;
		private UltraCurrencyEditor numFileLarger;
		private UltraGroupBox ultraGroupBox4;
		/// <summary>
		/// The option values are the strings "TEXT" and "BADWORDS". The handlers and btnSave_Click
		/// compare CheckedItem.DataValue against "TEXT".
		/// </summary>
		private UltraOptionSet optInsideType;
		private UltraTextEditor txtInsideString;
		private UltraCheckEditor chkInsideEnabled;
		/// <summary>
		/// The template being edited. SetupTemplate sets it, btnBack_Click clears it, and both
		/// Reload and btnSave_Click dereference it, so a template must be supplied before either
		/// runs.
		/// </summary>
		private ScanTemplate m_template; 

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// When true, ticking chkInsideEnabled shows the long search warning. The warning then
		/// turns itself off until the next Reload turns it back on.
		/// </summary>
		private bool insideWarning = true;
		public ucSetupFilters(iQFileScan ifs):base(ifs)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSetupFilters));
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem13 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem14 = new Infragistics.Win.ValueListItem();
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
			this.btnSave = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnBack = new Infragistics.Win.Misc.UltraButton();
			this.ultraGroupBox4 = new Infragistics.Win.Misc.UltraGroupBox();
			this.txtInsideString = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.optInsideType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.chkInsideEnabled = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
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
			((System.ComponentModel.ISupportInitialize)(this.txtInsideString)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optInsideType)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(76, 19);
			this.label3.TabIndex = 52;
			this.label3.Text = "Filter Scan";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 24);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(607, 4);
			this.pictureBox2.TabIndex = 53;
			this.pictureBox2.TabStop = false;
			// 
			// ultraGroupBox1
			// 
			this.ultraGroupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ultraGroupBox1.Controls.Add(this.chkCreateBefore);
			this.ultraGroupBox1.Controls.Add(this.timeCreateBefore);
			this.ultraGroupBox1.Controls.Add(this.chkCreateEnable);
			this.ultraGroupBox1.Controls.Add(this.timeCreateAfter);
			this.ultraGroupBox1.Controls.Add(this.chkCreateAfter);
			this.ultraGroupBox1.Location = new System.Drawing.Point(16, 40);
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			this.ultraGroupBox1.Size = new System.Drawing.Size(608, 80);
			this.ultraGroupBox1.SupportThemes = false;
			this.ultraGroupBox1.TabIndex = 54;
			this.ultraGroupBox1.Text = "Date Created";
			// 
			// chkCreateBefore
			// 
			this.chkCreateBefore.Location = new System.Drawing.Point(208, 24);
			this.chkCreateBefore.Name = "chkCreateBefore";
			this.chkCreateBefore.Size = new System.Drawing.Size(116, 16);
			this.chkCreateBefore.TabIndex = 58;
			this.chkCreateBefore.Text = "Created before";
			this.chkCreateBefore.CheckedChanged += new System.EventHandler(this.chkCreateBefore_CheckedChanged);
			// 
			// timeCreateBefore
			// 
			this.timeCreateBefore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeCreateBefore.Location = new System.Drawing.Point(328, 22);
			this.timeCreateBefore.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeCreateBefore.Name = "timeCreateBefore";
			this.timeCreateBefore.Size = new System.Drawing.Size(256, 21);
			this.timeCreateBefore.TabIndex = 57;
			// 
			// chkCreateEnable
			// 
			this.chkCreateEnable.Location = new System.Drawing.Point(20, 36);
			this.chkCreateEnable.Name = "chkCreateEnable";
			this.chkCreateEnable.Size = new System.Drawing.Size(180, 16);
			this.chkCreateEnable.TabIndex = 55;
			this.chkCreateEnable.Text = "Check the file creation date";
			this.chkCreateEnable.CheckedChanged += new System.EventHandler(this.chkCreateEnable_CheckedChanged);
			// 
			// timeCreateAfter
			// 
			this.timeCreateAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeCreateAfter.Location = new System.Drawing.Point(328, 50);
			this.timeCreateAfter.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeCreateAfter.Name = "timeCreateAfter";
			this.timeCreateAfter.Size = new System.Drawing.Size(256, 21);
			this.timeCreateAfter.TabIndex = 57;
			// 
			// chkCreateAfter
			// 
			this.chkCreateAfter.Location = new System.Drawing.Point(208, 52);
			this.chkCreateAfter.Name = "chkCreateAfter";
			this.chkCreateAfter.Size = new System.Drawing.Size(116, 16);
			this.chkCreateAfter.TabIndex = 58;
			this.chkCreateAfter.Text = "Created after";
			this.chkCreateAfter.CheckedChanged += new System.EventHandler(this.chkCreateAfter_CheckedChanged);
			// 
			// ultraGroupBox2
			// 
			this.ultraGroupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ultraGroupBox2.Controls.Add(this.timeModifiedBefore);
			this.ultraGroupBox2.Controls.Add(this.chkModEnable);
			this.ultraGroupBox2.Controls.Add(this.timeModifiedAfter);
			this.ultraGroupBox2.Controls.Add(this.chkModifiedBefore);
			this.ultraGroupBox2.Controls.Add(this.chkModifiedAfter);
			this.ultraGroupBox2.Location = new System.Drawing.Point(16, 132);
			this.ultraGroupBox2.Name = "ultraGroupBox2";
			this.ultraGroupBox2.Size = new System.Drawing.Size(608, 80);
			this.ultraGroupBox2.SupportThemes = false;
			this.ultraGroupBox2.TabIndex = 54;
			this.ultraGroupBox2.Text = "Date Modified";
			// 
			// timeModifiedBefore
			// 
			this.timeModifiedBefore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeModifiedBefore.Location = new System.Drawing.Point(328, 22);
			this.timeModifiedBefore.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeModifiedBefore.Name = "timeModifiedBefore";
			this.timeModifiedBefore.Size = new System.Drawing.Size(256, 21);
			this.timeModifiedBefore.TabIndex = 57;
			// 
			// chkModEnable
			// 
			this.chkModEnable.Location = new System.Drawing.Point(20, 36);
			this.chkModEnable.Name = "chkModEnable";
			this.chkModEnable.Size = new System.Drawing.Size(180, 16);
			this.chkModEnable.TabIndex = 55;
			this.chkModEnable.Text = "Check the file modification date";
			this.chkModEnable.CheckedChanged += new System.EventHandler(this.chkModEnable_CheckedChanged);
			// 
			// timeModifiedAfter
			// 
			this.timeModifiedAfter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.timeModifiedAfter.Location = new System.Drawing.Point(328, 50);
			this.timeModifiedAfter.MaskInput = "{LOC}mm/dd/yyyy hh:mm:ss tt";
			this.timeModifiedAfter.Name = "timeModifiedAfter";
			this.timeModifiedAfter.Size = new System.Drawing.Size(256, 21);
			this.timeModifiedAfter.TabIndex = 57;
			// 
			// chkModifiedBefore
			// 
			this.chkModifiedBefore.Location = new System.Drawing.Point(208, 20);
			this.chkModifiedBefore.Name = "chkModifiedBefore";
			this.chkModifiedBefore.Size = new System.Drawing.Size(112, 24);
			this.chkModifiedBefore.TabIndex = 55;
			this.chkModifiedBefore.Text = "Modified before";
			this.chkModifiedBefore.CheckedChanged += new System.EventHandler(this.chkModifiedBefore_CheckedChanged);
			// 
			// chkModifiedAfter
			// 
			this.chkModifiedAfter.Location = new System.Drawing.Point(208, 48);
			this.chkModifiedAfter.Name = "chkModifiedAfter";
			this.chkModifiedAfter.Size = new System.Drawing.Size(112, 24);
			this.chkModifiedAfter.TabIndex = 55;
			this.chkModifiedAfter.Text = "Modified after";
			this.chkModifiedAfter.CheckedChanged += new System.EventHandler(this.chkModifiedAfter_CheckedChanged);
			// 
			// ultraGroupBox3
			// 
			this.ultraGroupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ultraGroupBox3.Controls.Add(this.mulFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.chkSizeEnable);
			this.ultraGroupBox3.Controls.Add(this.chkFileLarger);
			this.ultraGroupBox3.Controls.Add(this.chkFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.mulFileLarger);
			this.ultraGroupBox3.Controls.Add(this.numFileSmaller);
			this.ultraGroupBox3.Controls.Add(this.numFileLarger);
			this.ultraGroupBox3.Location = new System.Drawing.Point(16, 228);
			this.ultraGroupBox3.Name = "ultraGroupBox3";
			this.ultraGroupBox3.Size = new System.Drawing.Size(608, 80);
			this.ultraGroupBox3.SupportThemes = false;
			this.ultraGroupBox3.TabIndex = 54;
			this.ultraGroupBox3.Text = "File Size";
			// 
			// mulFileSmaller
			// 
			this.mulFileSmaller.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.mulFileSmaller.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			valueListItem3.DataValue = 1L;
			valueListItem3.DisplayText = "Bytes";
			valueListItem4.DataValue = 1024L;
			valueListItem4.DisplayText = "KB";
			valueListItem5.DataValue = 1048576L;
			valueListItem5.DisplayText = "MB";
			valueListItem6.DataValue = 1073741824L;
			valueListItem6.DisplayText = "GB";
			valueListItem7.DataValue = 1099511627776L;
			valueListItem7.DisplayText = "TB";
			this.mulFileSmaller.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																						valueListItem3,
																						valueListItem4,
																						valueListItem5,
																						valueListItem6,
																						valueListItem7});
			this.mulFileSmaller.Location = new System.Drawing.Point(496, 20);
			this.mulFileSmaller.Name = "mulFileSmaller";
			this.mulFileSmaller.Size = new System.Drawing.Size(84, 21);
			this.mulFileSmaller.TabIndex = 62;
			// 
			// chkSizeEnable
			// 
			this.chkSizeEnable.Location = new System.Drawing.Point(20, 36);
			this.chkSizeEnable.Name = "chkSizeEnable";
			this.chkSizeEnable.Size = new System.Drawing.Size(180, 16);
			this.chkSizeEnable.TabIndex = 55;
			this.chkSizeEnable.Text = "Check the file size";
			this.chkSizeEnable.CheckedChanged += new System.EventHandler(this.chkSizeEnable_CheckedChanged);
			// 
			// chkFileLarger
			// 
			this.chkFileLarger.Location = new System.Drawing.Point(208, 48);
			this.chkFileLarger.Name = "chkFileLarger";
			this.chkFileLarger.Size = new System.Drawing.Size(116, 16);
			this.chkFileLarger.TabIndex = 59;
			this.chkFileLarger.Text = "File is larger than";
			this.chkFileLarger.CheckedChanged += new System.EventHandler(this.chkFileLarger_CheckedChanged);
			// 
			// chkFileSmaller
			// 
			this.chkFileSmaller.Location = new System.Drawing.Point(208, 24);
			this.chkFileSmaller.Name = "chkFileSmaller";
			this.chkFileSmaller.Size = new System.Drawing.Size(116, 16);
			this.chkFileSmaller.TabIndex = 60;
			this.chkFileSmaller.Text = "File is smaller than";
			this.chkFileSmaller.CheckedChanged += new System.EventHandler(this.chkFileSmaller_CheckedChanged);
			// 
			// mulFileLarger
			// 
			this.mulFileLarger.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.mulFileLarger.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			valueListItem8.DataValue = 1L;
			valueListItem8.DisplayText = "Bytes";
			valueListItem9.DataValue = 1024L;
			valueListItem9.DisplayText = "KB";
			valueListItem10.DataValue = 1048576L;
			valueListItem10.DisplayText = "MB";
			valueListItem11.DataValue = 1073741824L;
			valueListItem11.DisplayText = "GB";
			valueListItem12.DataValue = 1099511627776L;
			valueListItem12.DisplayText = "TB";
			this.mulFileLarger.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					   valueListItem8,
																					   valueListItem9,
																					   valueListItem10,
																					   valueListItem11,
																					   valueListItem12});
			this.mulFileLarger.Location = new System.Drawing.Point(496, 44);
			this.mulFileLarger.Name = "mulFileLarger";
			this.mulFileLarger.Size = new System.Drawing.Size(84, 21);
			this.mulFileLarger.TabIndex = 62;
			// 
			// numFileSmaller
			// 
			this.numFileSmaller.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.numFileSmaller.FormatString = "";
			this.numFileSmaller.Location = new System.Drawing.Point(332, 20);
			this.numFileSmaller.MaskInput = "n,nnn,nnn.nn";
			this.numFileSmaller.Name = "numFileSmaller";
			this.numFileSmaller.Size = new System.Drawing.Size(160, 21);
			this.numFileSmaller.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.numFileSmaller.TabIndex = 67;
			// 
			// numFileLarger
			// 
			this.numFileLarger.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.numFileLarger.FormatString = "";
			this.numFileLarger.Location = new System.Drawing.Point(332, 44);
			this.numFileLarger.MaskInput = "n,nnn,nnn.nn";
			this.numFileLarger.Name = "numFileLarger";
			this.numFileLarger.Size = new System.Drawing.Size(160, 21);
			this.numFileLarger.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.numFileLarger.TabIndex = 67;
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.Location = new System.Drawing.Point(548, 440);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 66;
			this.btnSave.Text = "Next";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 440);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 65;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnBack.Location = new System.Drawing.Point(20, 440);
			this.btnBack.Name = "btnBack";
			this.btnBack.TabIndex = 64;
			this.btnBack.Text = "Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// ultraGroupBox4
			// 
			this.ultraGroupBox4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ultraGroupBox4.Controls.Add(this.txtInsideString);
			this.ultraGroupBox4.Controls.Add(this.optInsideType);
			this.ultraGroupBox4.Controls.Add(this.chkInsideEnabled);
			this.ultraGroupBox4.Location = new System.Drawing.Point(16, 324);
			this.ultraGroupBox4.Name = "ultraGroupBox4";
			this.ultraGroupBox4.Size = new System.Drawing.Size(608, 80);
			this.ultraGroupBox4.SupportThemes = false;
			this.ultraGroupBox4.TabIndex = 54;
			this.ultraGroupBox4.Text = "Scan Inside Files";
			// 
			// txtInsideString
			// 
			this.txtInsideString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtInsideString.Location = new System.Drawing.Point(352, 24);
			this.txtInsideString.Name = "txtInsideString";
			this.txtInsideString.Size = new System.Drawing.Size(228, 21);
			this.txtInsideString.TabIndex = 57;
			// 
			// optInsideType
			// 
			appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this.optInsideType.Appearance = appearance1;
			this.optInsideType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optInsideType.ItemAppearance = appearance2;
			valueListItem13.DataValue = "TEXT";
			valueListItem13.DisplayText = "Search for specific text";
			valueListItem14.DataValue = "BADWORDS";
			valueListItem14.DisplayText = "Search for \'bad\' words";
			this.optInsideType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					   valueListItem13,
																					   valueListItem14});
			this.optInsideType.ItemSpacingVertical = 7;
			this.optInsideType.Location = new System.Drawing.Point(208, 24);
			this.optInsideType.Name = "optInsideType";
			this.optInsideType.Size = new System.Drawing.Size(144, 44);
			this.optInsideType.TabIndex = 56;
			this.optInsideType.ValueChanged += new System.EventHandler(this.optInsideType_ValueChanged);
			// 
			// chkInsideEnabled
			// 
			this.chkInsideEnabled.Location = new System.Drawing.Point(20, 36);
			this.chkInsideEnabled.Name = "chkInsideEnabled";
			this.chkInsideEnabled.Size = new System.Drawing.Size(152, 24);
			this.chkInsideEnabled.TabIndex = 58;
			this.chkInsideEnabled.Text = "Search within files";
			this.chkInsideEnabled.CheckedChanged += new System.EventHandler(this.chkInsideEnabled_CheckedChanged);
			// 
			// ucSetupFilters
			// 
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.ultraGroupBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.ultraGroupBox2);
			this.Controls.Add(this.ultraGroupBox3);
			this.Controls.Add(this.ultraGroupBox4);
			this.Name = "ucSetupFilters";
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
			((System.ComponentModel.ISupportInitialize)(this.txtInsideString)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optInsideType)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region >>>>EVENT HANDLERS<<<<
		/// <summary>
		/// Rebuilds every control from m_template. A group's enable checkbox is ticked when either
		/// of its bounds is set, and each bound's checkbox and editor follow that bound. Enabled
		/// flags are set directly as well as through the CheckedChanged handlers, so the result
		/// does not depend on whether a handler fired.
		/// </summary>
		internal override void Reload()
		{
			// MODIFIED DATES
			this.chkModEnable.Checked = (this.m_template.ModifiedHigh!=DateTime.MinValue || this.m_template.ModifiedLow!=DateTime.MinValue);
			this.chkModifiedAfter.Enabled = this.chkModEnable.Checked;
			this.chkModifiedAfter.Checked = (this.m_template.ModifiedLow!=DateTime.MinValue);
			this.chkModifiedBefore.Enabled = this.chkModEnable.Checked;
			this.chkModifiedBefore.Checked = (this.m_template.ModifiedHigh!=DateTime.MinValue);
			this.timeModifiedAfter.Enabled = this.chkModifiedAfter.Checked;
			// An unset bound clears its editor rather than showing DateTime.MinValue.
			if (this.timeModifiedAfter.Enabled)
				this.timeModifiedAfter.Value = this.m_template.ModifiedLow;
			else
				this.timeModifiedAfter.ResetValue();
			this.timeModifiedBefore.Enabled = this.chkModifiedBefore.Checked;
			if (this.timeModifiedBefore.Enabled)
				this.timeModifiedBefore.Value = this.m_template.ModifiedHigh;
			else
				this.timeModifiedBefore.ResetValue();

			// CREATED DATES
			this.chkCreateEnable.Checked = (this.m_template.CreationHigh!=DateTime.MinValue || this.m_template.CreationLow!=DateTime.MinValue);
			this.chkCreateAfter.Enabled = this.chkCreateEnable.Checked;
			this.chkCreateAfter.Checked = (this.m_template.CreationLow!=DateTime.MinValue);
			this.chkCreateBefore.Enabled = this.chkCreateEnable.Checked;
			this.chkCreateBefore.Checked = (this.m_template.CreationHigh!=DateTime.MinValue);
			this.timeCreateAfter.Enabled = this.chkCreateAfter.Checked;
			if (this.timeCreateAfter.Enabled)
				this.timeCreateAfter.Value = this.m_template.CreationLow;
			else
				this.timeCreateAfter.ResetValue();
			this.timeCreateBefore.Enabled = this.chkCreateBefore.Checked;
			if (this.timeCreateBefore.Enabled)
				this.timeCreateBefore.Value = this.m_template.CreationHigh;
			else
				this.timeCreateBefore.ResetValue();

			// FILE SIZES
			this.chkSizeEnable.Checked = (this.m_template.SizeHigh!=-1 || this.m_template.SizeLow!=-1);
			this.chkFileSmaller.Enabled = this.chkSizeEnable.Checked;
			this.chkFileSmaller.Checked = (this.m_template.SizeHigh!=-1);
			this.chkFileLarger.Enabled = this.chkSizeEnable.Checked;
			this.chkFileLarger.Checked = (this.m_template.SizeLow!=-1);
			this.numFileLarger.Enabled = this.chkFileLarger.Checked;
			this.mulFileLarger.Enabled = this.chkFileLarger.Checked;
			if (this.chkFileLarger.Checked)
			{
				// Walks the units from TB down to Bytes and takes the first that divides the size
				// to at most two decimals. The j==0 test makes Bytes the fallback, even for a size
				// of 0. For example, 2097152 skips TB and GB and matches MB as 2.
				for (int j=this.mulFileLarger.Items.Count-1; j>=0; j--)
				{
					if ((this.m_template.SizeLow>=(long)this.mulFileLarger.Items[j].DataValue && (this.m_template.SizeLow*100)%(long)this.mulFileLarger.Items[j].DataValue==0) || j==0)
					{
						this.mulFileLarger.SelectedItem = this.mulFileLarger.Items[j];
						// Only a unit giving at most two decimal places is chosen, so a saved 1536
						// bytes reloads as 1.5 KB and saving again stores 1536.
						this.numFileLarger.Value = (decimal)this.m_template.SizeLow/(long)this.mulFileLarger.Items[j].DataValue;
						break;
					}
				}
			}
			else
			{
				this.numFileLarger.ResetValue();
				// With no lower bound, Bytes is preselected so a later tick starts from a valid
				// unit.
				this.mulFileLarger.SelectedIndex = 0;
			}
			this.numFileSmaller.Enabled = this.chkFileSmaller.Checked;
			this.mulFileSmaller.Enabled = this.chkFileSmaller.Checked;
			if (this.chkFileSmaller.Checked)
			{
				for (int j=this.mulFileSmaller.Items.Count-1; j>=0; j--)
				{
					// Same largest-unit search as for the lower bound. A SizeHigh of 5000 is not a
					// whole number of hundredths of a KB, so it is shown as 5000 Bytes.
					if ((this.m_template.SizeHigh>=(long)this.mulFileSmaller.Items[j].DataValue && (this.m_template.SizeHigh*100)%(long)this.mulFileSmaller.Items[j].DataValue==0) || j==0)
					{
						this.mulFileSmaller.SelectedItem = this.mulFileSmaller.Items[j];
						this.numFileSmaller.Value = (decimal)this.m_template.SizeHigh/(long)this.mulFileSmaller.Items[j].DataValue;
						break;
					}
				}
			}
			else
			{
				this.numFileSmaller.ResetValue();
				this.mulFileSmaller.SelectedIndex = 0;
			}


			// INSIDE FILES
			this.insideWarning = false;
			// insideWarning was cleared just above, so setting Checked here runs
			// chkInsideEnabled_CheckedChanged without the warning dialog.
			this.chkInsideEnabled.Checked = (this.m_template.TextInside!=null || this.m_template.BadTextInside);
			this.optInsideType.Enabled = this.chkInsideEnabled.Checked;
			// TextInside wins over BadTextInside, matching btnSave_Click, which never sets both.
			// An index of -1 leaves neither option selected.
			if (this.m_template.TextInside!=null)
				this.optInsideType.CheckedIndex = 0;
			else if (this.m_template.BadTextInside)
				this.optInsideType.CheckedIndex = 1;
			else
				this.optInsideType.CheckedIndex = -1;

			this.txtInsideString.Enabled = (this.optInsideType.CheckedIndex==0);
			if (this.txtInsideString.Enabled)
			{
				this.txtInsideString.Text = this.m_template.TextInside;
			}
			else
			{
				this.txtInsideString.Text = "";
			}

			// Re-arms the warning so the user's next tick of the inside search shows it once.
			this.insideWarning = true;
		}

		/// <summary>
		/// When ticked, this enables the option set and enables the text box only if "TEXT" is
		/// already chosen. When cleared, it also drops the option selection, so an unticked group
		/// carries no stale choice.
		/// </summary>
		private void chkInsideEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkInsideEnabled.Checked)
			{
				if (insideWarning)
				{
					iQMessageBox.Show("This type of search can dramatically increase search times.",
						"Long Search time",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					this.insideWarning = false;
				}
				this.optInsideType.Enabled = true;
				if (this.optInsideType.CheckedItem!=null && this.optInsideType.CheckedItem.DataValue.Equals("TEXT"))
					this.txtInsideString.Enabled = true;
				else
					this.txtInsideString.Enabled = false;
			}
			else
			{
				this.optInsideType.Enabled = false;
				this.txtInsideString.Enabled = false;
				this.optInsideType.CheckedIndex = -1;
			}
		}

		/// <summary>
		/// Only the specific text option uses the text box. "BADWORDS" or no selection leaves it
		/// disabled.
		/// </summary>
		private void optInsideType_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.optInsideType.CheckedItem!=null && this.optInsideType.CheckedItem.DataValue.Equals("TEXT"))
				this.txtInsideString.Enabled = true;
			else
				this.txtInsideString.Enabled = false;
		}

		/// <summary>
		/// Unticking the group also unticks both bound checkboxes, which lets their handlers
		/// disable the date editors. Ticking it only enables the bound checkboxes and leaves them
		/// unticked.
		/// </summary>
		private void chkCreateEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkCreateBefore.Enabled = this.chkCreateEnable.Checked;
			this.chkCreateAfter.Enabled = this.chkCreateEnable.Checked;
			if (!this.chkCreateEnable.Checked)
			{
				this.chkCreateBefore.Checked = this.chkCreateEnable.Checked;
				this.chkCreateAfter.Checked = this.chkCreateEnable.Checked;
			}
		}

		/// <summary>
		/// Same pattern as the creation date group, applied to the modification date controls.
		/// </summary>
		private void chkModEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkModifiedAfter.Enabled = this.chkModEnable.Checked;
			this.chkModifiedBefore.Enabled = this.chkModEnable.Checked;
			if (!this.chkModEnable.Checked)
			{
				this.chkModifiedAfter.Checked = this.chkModEnable.Checked;
				this.chkModifiedBefore.Checked = this.chkModEnable.Checked;
			}
		}

		/// <summary>
		/// Same pattern for the size group: unticking clears both size bounds, whose handlers then
		/// disable the number and unit editors.
		/// </summary>
		private void chkSizeEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkFileLarger.Enabled = this.chkSizeEnable.Checked;
			this.chkFileSmaller.Enabled = this.chkSizeEnable.Checked;
			if (!this.chkSizeEnable.Checked)
			{
				this.chkFileLarger.Checked = this.chkSizeEnable.Checked;
				this.chkFileSmaller.Checked = this.chkSizeEnable.Checked;
			}
		}

		private void chkCreateBefore_CheckedChanged(object sender, System.EventArgs e)
		{
			this.timeCreateBefore.Enabled = this.chkCreateBefore.Checked;
		}

		private void chkCreateAfter_CheckedChanged(object sender, System.EventArgs e)
		{
			this.timeCreateAfter.Enabled = this.chkCreateAfter.Checked;
		}

		private void chkModifiedBefore_CheckedChanged(object sender, System.EventArgs e)
		{
			this.timeModifiedBefore.Enabled = this.chkModifiedBefore.Checked;
		}

		private void chkModifiedAfter_CheckedChanged(object sender, System.EventArgs e)
		{
			this.timeModifiedAfter.Enabled = this.chkModifiedAfter.Checked;
		}

		private void chkFileSmaller_CheckedChanged(object sender, System.EventArgs e)
		{
			this.numFileSmaller.Enabled = this.chkFileSmaller.Checked;
			this.mulFileSmaller.Enabled = this.chkFileSmaller.Checked;
		}

		private void chkFileLarger_CheckedChanged(object sender, System.EventArgs e)
		{
			this.numFileLarger.Enabled = this.chkFileLarger.Checked;
			this.mulFileLarger.Enabled = this.chkFileLarger.Checked;
		}

		/// <summary>
		/// Discards unsaved edits by reloading from m_template, which only btnSave_Click changes.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			this.Reload();
		}

		/// <summary>
		/// Clearing the template means this page holds none until SetupTemplate is called again.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			this.m_template = null;
			this.m_fs.Display("SetupNameLocation", false);
		}

		/// <summary>
		/// Checks and stores the groups in a fixed order: created, modified, size, inside. Each
		/// failure shows a message and returns. Groups handled before the failing one have already
		/// been written to m_template.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (this.chkCreateEnable.Checked)
			{
				if (!this.chkCreateAfter.Checked && !this.chkCreateBefore.Checked)
				{
					iQMessageBox.Show("Please specify the details for the Date Created filter",
						"Date Created data incomplete",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return;
				}

				// The before date must be strictly later than the after date. Equal dates are
				// rejected along with reversed ones.
				if (this.chkCreateAfter.Checked && this.chkCreateBefore.Checked && this.timeCreateBefore.DateTime<=this.timeCreateAfter.DateTime)
				{
					iQMessageBox.Show("The dates for the date created check are invalid",
						"Invalid Date Created Parameters",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					this.timeCreateBefore.Focus();
					return;
				}

				// An unticked bound is stored as DateTime.MinValue, which Reload reads as off.
				if (this.chkCreateAfter.Checked)
					this.m_template.CreationLow = this.timeCreateAfter.DateTime;
				else
					this.m_template.CreationLow = DateTime.MinValue;
				if (this.chkCreateBefore.Checked)
					this.m_template.CreationHigh = this.timeCreateBefore.DateTime;
				else
					this.m_template.CreationHigh = DateTime.MinValue;
			}
			else
			{
				this.m_template.CreationHigh = DateTime.MinValue;
				this.m_template.CreationLow = DateTime.MinValue;
			}

			if (this.chkModEnable.Checked)
			{
				if (!this.chkModifiedBefore.Checked && !this.chkModifiedAfter.Checked)
				{
					iQMessageBox.Show("Please specify the details for the Date Modified filter",
						"Date Modified data incomplete",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return;
				}

				// Same rule as for creation dates: the before date must be strictly later than the
				// after date.
				if (this.chkModifiedAfter.Checked && this.chkModifiedBefore.Checked && this.timeModifiedBefore.DateTime<=this.timeModifiedAfter.DateTime)
				{
					iQMessageBox.Show("The dates for the date modified check are invalid",
						"Invalid Date Modified Parameters",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					this.timeModifiedBefore.Focus();
					return;
				}

				if (this.chkModifiedAfter.Checked)
					this.m_template.ModifiedLow = this.timeModifiedAfter.DateTime;
				else
					this.m_template.ModifiedLow = DateTime.MinValue;
				if (this.chkModifiedBefore.Checked)
					this.m_template.ModifiedHigh = this.timeModifiedBefore.DateTime;
				else
					this.m_template.ModifiedHigh = DateTime.MinValue;
			}
			else
			{
				this.m_template.ModifiedHigh = DateTime.MinValue;
				this.m_template.ModifiedLow = DateTime.MinValue;
			}

			if (this.chkSizeEnable.Checked)
			{
				if (!this.chkFileLarger.Checked && !this.chkFileSmaller.Checked)
				{
					iQMessageBox.Show("Please specify the details for the File Size filter",
						"File Size data incomplete",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return;
				}

				// Each bound is converted to bytes as amount times unit. For example, 1.5 with KB
				// gives 1536.
				decimal fileLarger = 0;
				decimal fileSmaller = 0;
				if (this.chkFileLarger.Checked)
					fileLarger = this.numFileLarger.Value * (long)this.mulFileLarger.SelectedItem.DataValue;
				if (this.chkFileSmaller.Checked)
					fileSmaller = this.numFileSmaller.Value * (long)this.mulFileSmaller.SelectedItem.DataValue;

				// The upper bound must be strictly greater than the lower one. Larger than 2 MB
				// with smaller than 1024 KB gives 1048576 <= 2097152, so it is rejected.
				if (this.chkFileLarger.Checked && this.chkFileSmaller.Checked && fileSmaller<=fileLarger)
				{
					iQMessageBox.Show("The numbers for the file size check are invalid",
						"Invalid File Size Parameters",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					this.numFileSmaller.Focus();
					return;
				}

				// The cast to long drops any fractional byte. For example, 0.01 KB is 10.24 bytes
				// and is stored as 10.
				if (this.chkFileLarger.Checked)
					this.m_template.SizeLow = (long)fileLarger;
				else
					this.m_template.SizeLow = -1;
				if (this.chkFileSmaller.Checked)
					this.m_template.SizeHigh = (long)fileSmaller;
				else
					this.m_template.SizeHigh = -1;
			}
			else
			{
				// -1 marks both size bounds as off, the value Reload tests for.
				this.m_template.SizeHigh = -1;
				this.m_template.SizeLow = -1;
			}
			
			// SCAN INSIDE OPTIONS
			if (this.chkInsideEnabled.Checked)
			{
				// An index of -1 means neither search option is selected.
				if (this.optInsideType.CheckedIndex==-1)
				{
					iQMessageBox.Show("Please specify the details for scanning inside files",
						"Inside File data incomplete",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					return;
				}
				// The two modes are stored as exclusive. Text mode keeps the trimmed text and
				// clears the bad words flag, and the other mode stores null text with the flag
				// set.
				if (this.optInsideType.CheckedItem.DataValue.Equals("TEXT"))
				{
					// Whitespace-only input counts as empty, because the text is trimmed before
					// the check and before storing.
					if (this.txtInsideString.Text.Trim().Length==0)
					{
						iQMessageBox.Show("Please enter the text you want to search for",
							"No Text Found",
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
						this.txtInsideString.Focus();
						return;
					}
					this.m_template.TextInside = this.txtInsideString.Text.Trim();
					this.m_template.BadTextInside = false;
				}
				else
				{
					this.m_template.TextInside = null;
					this.m_template.BadTextInside = true;				}
			}
			else
			{
				// With the inside search off, both fields are cleared, so Reload leaves
				// chkInsideEnabled unticked.
				this.m_template.TextInside = null;
				this.m_template.BadTextInside = false;
			}

			// The same template object, now holding these filters, is handed to the alerts page
			// before it is shown.
			this.m_fs.m_ucSetupAlerts.SetupTemplate(this.m_template);

			this.m_fs.Display("SetupAlerts");
		}
		#endregion

		#region >>>>PUBLIC METHODS<<<<
		/// <summary>
		/// Only stores the reference; it does not call Reload, so the controls keep old values
		/// until Reload runs. Since btnBack_Click assigns null, ScanTemplate is a reference type,
		/// and btnSave_Click edits the caller's object directly.
		/// </summary>
		internal void SetupTemplate(ScanTemplate template)
		{
			this.m_template = template;
		}
		#endregion


	}

}
