/*
 * A wizard page that lets the user choose which files a scan looks for: all files, a set of name
 * patterns, or files recognized by their contents. SetupScan or SetupTemplate picks the target:
 * either a standalone template or a scan's Details. Reload copies that target into the controls,
 * and btnSave_Click writes the controls back into it. Name patterns come from six extension groups
 * plus a comma-separated text box. Content types are the DataKeys of checked nodes in the two
 * header trees. A target must be set before Reload or Next, because both read m_Scan.Details when
 * no template is set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using solvoDor.iQFileScan.DataClasses;
using iQMessageBox = solvoDor.iQNetScan.iQMessageBox;

namespace solvoDor.iQFileScan {

	internal class ucSetupNameLocation : FileScanPage {
		/// <summary>
		/// Each group is matched as a whole: Reload ticks a group's checkbox only when every
		/// pattern of the group is among the template's filenames. The same pattern strings are
		/// used as node keys in lstStandard.
		/// </summary>
		private static readonly string[] extPictures = new string[] { "*.gif", "*.jpg", "*.jpeg", "*.bmp", "*.psd", "*.tif", "*.tiff", "*.wmf", "*.pcx", "*.fpx", "*.cmx", "*.png" };
		private static readonly string[] extVideos = new string[] { "*.mpg", "*.mpeg", "*.avi", "*.mp2", "*.mp4", "*.wmv", "*.m4v" };
		private static readonly string[] extMusic = new string[] { "*.mp3", "*.mpc", "*.wma", "*.wav", "*.m3u", "*.asx", "*.wpl", "*.mid", "*.midi", "*.aif", "*.wmx", "*.wax", "*.snd", "*.au", "*.m4a", "*.m4p" };
		private static readonly string[] extDocuments = new string[] { "*.rtf", "*.doc", "*.dot", "*.html", "*.txt", "*.ppt", "*.wps" };
		private static readonly string[] extSpreadsheets = new string[] { "*.csv", "*.xls", "*.dbf", "*.xla", "*.xml", "*.xlt" };
		private static readonly string[] extCompressed = new string[] { "*.rar", "*.zip", "*.arj", "*.cab" };
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFileType;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtSpecificFile;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkPictures;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkMusic;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkVideos;
		private Infragistics.Win.Misc.UltraGroupBox grpSpecific;
		private Infragistics.Win.Misc.UltraGroupBox grpStandard;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkCompressed;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkDocuments;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkSpreadsheets;
		private Infragistics.Win.Misc.UltraButton btnSave;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnBack;
		
		
		
		private UltraTree lstStandard;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkBadFilename;
		private Infragistics.Win.Misc.UltraGroupBox grpHeaders;
		private UltraTree clbHeader2;
		private UltraTree clbHeader1;
		/// <summary>
		/// Only one of m_Scan and m_template is set at a time by SetupScan or SetupTemplate. When
		/// m_template is non-null, it takes precedence.
		/// </summary>
		private DataClasses.Scan m_Scan = null;
		private DataClasses.ScanTemplate m_template = null;
		private Panel pnlSpecific;
		private Panel pnlHeaders;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// While true, choosing the contents option shows a warning once. Reload clears the flag
		/// around its own selection of that option, so the message follows only a user's choice.
		/// </summary>
		private bool headerWarning = true;
		internal ucSetupNameLocation(iQFileScan iqfs) : base(iqfs) {
			InitializeComponent();
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSetupNameLocation));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode1 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode2 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode3 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode4 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode5 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override2 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode6 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode7 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode8 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode9 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode10 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override3 = new Infragistics.Win.UltraWinTree.Override();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.optFileType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.txtSpecificFile = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.grpSpecific = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.grpStandard = new Infragistics.Win.Misc.UltraGroupBox();
            this.lstStandard = new Infragistics.Win.UltraWinTree.UltraTree();
            this.chkPictures = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkMusic = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkVideos = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkCompressed = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkDocuments = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkSpreadsheets = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.btnSave = new Infragistics.Win.Misc.UltraButton();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnBack = new Infragistics.Win.Misc.UltraButton();
            this.chkBadFilename = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grpHeaders = new Infragistics.Win.Misc.UltraGroupBox();
            this.clbHeader2 = new Infragistics.Win.UltraWinTree.UltraTree();
            this.clbHeader1 = new Infragistics.Win.UltraWinTree.UltraTree();
            this.pnlSpecific = new System.Windows.Forms.Panel();
            this.pnlHeaders = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.optFileType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSpecificFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpSpecific)).BeginInit();
            this.grpSpecific.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpStandard)).BeginInit();
            this.grpStandard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstStandard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpHeaders)).BeginInit();
            this.grpHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clbHeader2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clbHeader1)).BeginInit();
            this.pnlSpecific.SuspendLayout();
            this.pnlHeaders.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 19);
            this.label3.TabIndex = 50;
            this.label3.Text = "File Types";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(16, 24);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(607, 4);
            this.pictureBox2.TabIndex = 51;
            this.pictureBox2.TabStop = false;
            // 
            // optFileType
            // 
            this.optFileType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem1.DataValue = "ALL";
            valueListItem1.DisplayText = "Search for all files (*.*)";
            valueListItem2.DataValue = "SPECIFIC";
            valueListItem2.DisplayText = "Search for specific files";
            valueListItem3.DataValue = "HEADER";
            valueListItem3.DisplayText = "Search for renamed files";
            this.optFileType.Items.Add(valueListItem1);
            this.optFileType.Items.Add(valueListItem2);
            this.optFileType.Items.Add(valueListItem3);
            this.optFileType.ItemSpacingHorizontal = 25;
            this.optFileType.ItemSpacingVertical = 13;
            this.optFileType.Location = new System.Drawing.Point(20, 40);
            this.optFileType.Name = "optFileType";
            this.optFileType.Size = new System.Drawing.Size(560, 28);
            this.optFileType.TabIndex = 52;
            this.optFileType.ValueChanged += new System.EventHandler(this.optFileType_ValueChanged);
            this.optFileType.ItemAppearance = appearance1;
            // 
            // txtSpecificFile
            // 
            this.txtSpecificFile.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtSpecificFile.Location = new System.Drawing.Point(3, 16);
            this.txtSpecificFile.Name = "txtSpecificFile";
            this.txtSpecificFile.Size = new System.Drawing.Size(606, 21);
            this.txtSpecificFile.TabIndex = 53;
            // 
            // grpSpecific
            // 
            this.grpSpecific.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSpecific.Controls.Add(this.txtSpecificFile);
            this.grpSpecific.Controls.Add(this.ultraLabel1);
            this.grpSpecific.Location = new System.Drawing.Point(4, 8);
            this.grpSpecific.Name = "grpSpecific";
            this.grpSpecific.Size = new System.Drawing.Size(612, 112);
            this.grpSpecific.SupportThemes = false;
            this.grpSpecific.TabIndex = 54;
            this.grpSpecific.Text = "Specific File or Extension";
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraLabel1.Location = new System.Drawing.Point(3, 45);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(606, 64);
            this.ultraLabel1.TabIndex = 54;
            this.ultraLabel1.Text = "Enter the specific type of file you searching for (ie. *.mp3).  You can search for" +
                " multiple file types using a comma separated list (ie. *.mp3, *.wma, *.m4a)\r\n\r\nYo" +
                "u can also search for a specific file name (ie. mozart.mp3)";
            // 
            // grpStandard
            // 
            this.grpStandard.Controls.Add(this.lstStandard);
            this.grpStandard.Controls.Add(this.chkPictures);
            this.grpStandard.Controls.Add(this.chkMusic);
            this.grpStandard.Controls.Add(this.chkVideos);
            this.grpStandard.Controls.Add(this.chkCompressed);
            this.grpStandard.Controls.Add(this.chkDocuments);
            this.grpStandard.Controls.Add(this.chkSpreadsheets);
            this.grpStandard.Location = new System.Drawing.Point(4, 132);
            this.grpStandard.Name = "grpStandard";
            this.grpStandard.Size = new System.Drawing.Size(612, 128);
            this.grpStandard.SupportThemes = false;
            this.grpStandard.TabIndex = 55;
            this.grpStandard.Text = "Standard File Types";
            // 
            // lstStandard
            // 
            this.lstStandard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstStandard.Location = new System.Drawing.Point(520, 12);
            this.lstStandard.Name = "lstStandard";
            override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.ExtendedAutoDrag;
            override1.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
            this.lstStandard.Override = override1;
            this.lstStandard.ShowRootLines = false;
            this.lstStandard.Size = new System.Drawing.Size(88, 112);
            this.lstStandard.TabIndex = 57;
            // 
            // chkPictures
            // 
            this.chkPictures.Location = new System.Drawing.Point(16, 24);
            this.chkPictures.Name = "chkPictures";
            this.chkPictures.Size = new System.Drawing.Size(112, 24);
            this.chkPictures.TabIndex = 56;
            this.chkPictures.Tag = "PIC";
            this.chkPictures.Text = "Picture Files";
            this.chkPictures.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // chkMusic
            // 
            this.chkMusic.Location = new System.Drawing.Point(16, 48);
            this.chkMusic.Name = "chkMusic";
            this.chkMusic.Size = new System.Drawing.Size(112, 24);
            this.chkMusic.TabIndex = 56;
            this.chkMusic.Tag = "MUSIC";
            this.chkMusic.Text = "Music Files";
            this.chkMusic.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // chkVideos
            // 
            this.chkVideos.Location = new System.Drawing.Point(184, 24);
            this.chkVideos.Name = "chkVideos";
            this.chkVideos.Size = new System.Drawing.Size(120, 24);
            this.chkVideos.TabIndex = 56;
            this.chkVideos.Tag = "VIDEO";
            this.chkVideos.Text = "Video Files";
            this.chkVideos.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // chkCompressed
            // 
            this.chkCompressed.Location = new System.Drawing.Point(184, 48);
            this.chkCompressed.Name = "chkCompressed";
            this.chkCompressed.Size = new System.Drawing.Size(140, 24);
            this.chkCompressed.TabIndex = 56;
            this.chkCompressed.Tag = "ZIP";
            this.chkCompressed.Text = "Compressed Files";
            this.chkCompressed.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // chkDocuments
            // 
            this.chkDocuments.Location = new System.Drawing.Point(340, 24);
            this.chkDocuments.Name = "chkDocuments";
            this.chkDocuments.Size = new System.Drawing.Size(120, 24);
            this.chkDocuments.TabIndex = 56;
            this.chkDocuments.Tag = "DOC";
            this.chkDocuments.Text = "Documents";
            this.chkDocuments.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // chkSpreadsheets
            // 
            this.chkSpreadsheets.Location = new System.Drawing.Point(340, 48);
            this.chkSpreadsheets.Name = "chkSpreadsheets";
            this.chkSpreadsheets.Size = new System.Drawing.Size(136, 24);
            this.chkSpreadsheets.TabIndex = 56;
            this.chkSpreadsheets.Tag = "XLS";
            this.chkSpreadsheets.Text = "Spreadsheets";
            this.chkSpreadsheets.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(536, 440);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 63;
            this.btnSave.Text = "Next";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(452, 440);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 62;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.Location = new System.Drawing.Point(20, 440);
            this.btnBack.Name = "btnBack";
            this.btnBack.TabIndex = 62;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // chkBadFilename
            // 
            this.chkBadFilename.Location = new System.Drawing.Point(20, 76);
            this.chkBadFilename.Name = "chkBadFilename";
            this.chkBadFilename.Size = new System.Drawing.Size(372, 20);
            this.chkBadFilename.TabIndex = 66;
            this.chkBadFilename.Text = "Only include files that contain a \'bad\' word in the filename";
            // 
            // grpHeaders
            // 
            this.grpHeaders.Controls.Add(this.clbHeader2);
            this.grpHeaders.Controls.Add(this.clbHeader1);
            this.grpHeaders.Location = new System.Drawing.Point(4, 20);
            this.grpHeaders.Name = "grpHeaders";
            this.grpHeaders.Size = new System.Drawing.Size(608, 160);
            this.grpHeaders.SupportThemes = false;
            this.grpHeaders.TabIndex = 67;
            this.grpHeaders.Text = "Check file contents for file type";
            // 
            // clbHeader2
            // 
            appearance7.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            this.clbHeader2.Appearance = appearance7;
            this.clbHeader2.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.clbHeader2.HideSelection = false;
            this.clbHeader2.Location = new System.Drawing.Point(196, 20);
            this.clbHeader2.Name = "clbHeader2";
            ultraTreeNode1.DataKey = "MPG";
            ultraTreeNode1.Text = "Mpeg Videos";
            ultraTreeNode2.DataKey = "AVI";
            ultraTreeNode2.Text = "Common Video Formats (avi, divx, xvid)";
            ultraTreeNode3.DataKey = "WMV";
            ultraTreeNode3.Text = "Windows Media files (wmv, wma)";
            ultraTreeNode4.DataKey = "MP3";
            ultraTreeNode4.Text = "Mpeg Audio Files (mp3)";
            ultraTreeNode5.DataKey = "EXE";
            ultraTreeNode5.Text = "Executables";
            this.clbHeader2.Nodes.AddRange(new Infragistics.Win.UltraWinTree.UltraTreeNode[] {
            ultraTreeNode1,
            ultraTreeNode2,
            ultraTreeNode3,
            ultraTreeNode4,
            ultraTreeNode5});
            override2.NodeSpacingAfter = 10;
            override2.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.None;
            this.clbHeader2.Override = override2;
            this.clbHeader2.Scrollable = Infragistics.Win.UltraWinTree.Scrollbar.Vertical;
            this.clbHeader2.ShowRootLines = false;
            this.clbHeader2.Size = new System.Drawing.Size(232, 128);
            this.clbHeader2.TabIndex = 3;
            this.clbHeader2.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.clbHeader_BeforeSelect);
            // 
            // clbHeader1
            // 
            appearance8.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            this.clbHeader1.Appearance = appearance8;
            this.clbHeader1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.clbHeader1.HideSelection = false;
            this.clbHeader1.Location = new System.Drawing.Point(16, 20);
            this.clbHeader1.Name = "clbHeader1";
            ultraTreeNode6.DataKey = "JPG";
            ultraTreeNode6.Text = "Jpeg Images";
            ultraTreeNode7.DataKey = "PNG";
            ultraTreeNode7.Text = "Png Images";
            ultraTreeNode8.DataKey = "GIF";
            ultraTreeNode8.Text = "Gif Images";
            ultraTreeNode9.DataKey = "ZIP";
            ultraTreeNode9.Text = "Zip Files";
            ultraTreeNode10.DataKey = "RAR";
            ultraTreeNode10.Text = "Rar Files";
            this.clbHeader1.Nodes.AddRange(new Infragistics.Win.UltraWinTree.UltraTreeNode[] {
            ultraTreeNode6,
            ultraTreeNode7,
            ultraTreeNode8,
            ultraTreeNode9,
            ultraTreeNode10});
            override3.NodeSpacingAfter = 10;
            override3.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            override3.SelectionType = Infragistics.Win.UltraWinTree.SelectType.None;
            this.clbHeader1.Override = override3;
            this.clbHeader1.Scrollable = Infragistics.Win.UltraWinTree.Scrollbar.Vertical;
            this.clbHeader1.ShowRootLines = false;
            this.clbHeader1.Size = new System.Drawing.Size(124, 128);
            this.clbHeader1.TabIndex = 3;
            this.clbHeader1.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.clbHeader_BeforeSelect);
            // 
            // pnlSpecific
            // 
            this.pnlSpecific.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSpecific.Controls.Add(this.grpStandard);
            this.pnlSpecific.Controls.Add(this.grpSpecific);
            this.pnlSpecific.Location = new System.Drawing.Point(12, 108);
            this.pnlSpecific.Name = "pnlSpecific";
            this.pnlSpecific.Size = new System.Drawing.Size(620, 296);
            this.pnlSpecific.TabIndex = 68;
            // 
            // pnlHeaders
            // 
            this.pnlHeaders.Controls.Add(this.grpHeaders);
            this.pnlHeaders.Location = new System.Drawing.Point(12, 108);
            this.pnlHeaders.Name = "pnlHeaders";
            this.pnlHeaders.Size = new System.Drawing.Size(620, 296);
            this.pnlHeaders.TabIndex = 69;
            // 
            // ucSetupNameLocation
            // 
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.optFileType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.chkBadFilename);
            this.Controls.Add(this.pnlSpecific);
            this.Controls.Add(this.pnlHeaders);
            this.Name = "ucSetupNameLocation";
            this.Size = new System.Drawing.Size(639, 476);
            ((System.ComponentModel.ISupportInitialize)(this.optFileType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSpecificFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpSpecific)).EndInit();
            this.grpSpecific.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpStandard)).EndInit();
            this.grpStandard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lstStandard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpHeaders)).EndInit();
            this.grpHeaders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.clbHeader2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clbHeader1)).EndInit();
            this.pnlSpecific.ResumeLayout(false);
            this.pnlHeaders.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		internal override void Reload() {
			DataClasses.ScanTemplate template;
			if(m_template != null) {
				template = m_template;
			} else {
				template = m_Scan.Details;
			}
			// The mode is chosen in this order: any headers means contents mode; filenames without
			// "*.*" means specific mode; anything else means all files. For example, Filenames
			// ["*.*"] with Headers null gives all files.
			if(template.Headers != null && template.Headers.Count > 0) {
				headerWarning = false;
				optFileType.CheckedIndex = 2;		// Header
				pnlHeaders.Visible = true;
				pnlSpecific.Visible = false;
				headerWarning = true;
			} else if(template.Filenames != null && template.Filenames.Count > 0 && !template.Filenames.Contains("*.*")) {
				optFileType.CheckedIndex = 1;		// File specific
				pnlHeaders.Visible = false;
				pnlSpecific.Visible = true;
			} else {
				optFileType.CheckedIndex = 0;		// All files
				pnlHeaders.Visible = false;
				pnlSpecific.Visible = false;
			}
			chkBadFilename.Checked = template.BadFilename;
			if(optFileType.CheckedIndex == 1) {
				// Cloned so that removing matched groups leaves template.Filenames unchanged. For
				// example, ["*.rar","*.zip","*.arj","*.cab","song.mp3"] ticks Compressed and
				// leaves "song.mp3" for the text box.
				ArrayList files = (System.Collections.ArrayList)template.Filenames.Clone();
				// Cleared first, because each CheckSpecificGroup call re-adds the nodes for every
				// ticked group.
				lstStandard.Nodes.Clear();
				CheckSpecificGroup(ref chkPictures, extPictures, ref files);
				CheckSpecificGroup(ref chkVideos, extVideos, ref files);
				CheckSpecificGroup(ref chkMusic, extMusic, ref files);
				CheckSpecificGroup(ref chkDocuments, extDocuments, ref files);
				CheckSpecificGroup(ref chkSpreadsheets, extSpreadsheets, ref files);
				CheckSpecificGroup(ref chkCompressed, extCompressed, ref files);
				txtSpecificFile.Text = "";
				foreach(string filename in files) {
					if(txtSpecificFile.Text.Length > 0) {
						txtSpecificFile.Text += ", ";
					}
					txtSpecificFile.Text += filename;
				}
			} else {
				chkPictures.Checked = false;
				chkMusic.Checked = false;
				chkVideos.Checked = false;
				chkCompressed.Checked = false;
				chkDocuments.Checked = false;
				chkSpreadsheets.Checked = false;
				lstStandard.Nodes.Clear();
				txtSpecificFile.Text = "";
			}
			// The header trees are ticked only in contents mode. Reload enters that mode only when
			// Headers is non-empty, so Headers is never read while null.
			ArrayList nodes = new ArrayList();
			nodes.AddRange(clbHeader1.Nodes);
			nodes.AddRange(clbHeader2.Nodes);
			foreach(UltraTreeNode node in nodes) {
				if(optFileType.CheckedIndex == 2 && template.Headers.Contains(node.DataKey)) {
					node.CheckedState = CheckState.Checked;
				} else {
					node.CheckedState = CheckState.Unchecked;
				}
			}
		}
		/// <summary>
		/// Ticks the checkbox only if every pattern of the group is present in filenames. When it
		/// ticks, it removes those patterns so they are not repeated in the text box. A partly
		/// present group stays unticked, and its patterns fall through to the text box.
		/// </summary>
		private void CheckSpecificGroup(ref Infragistics.Win.UltraWinEditors.UltraCheckEditor checkbox, string[] group, ref ArrayList filenames) {
			bool check = true;
			foreach(string s in group) {
				if(!filenames.Contains(s)) {
					check = false;
					break;
				}
			}
			checkbox.Checked = check;
			// Called directly so that lstStandard matches the checkbox after Reload cleared it,
			// whether or not the assignment raised CheckedChanged.
			chkBox_CheckedChanged(checkbox, null);
			if(checkbox.Checked) {
				foreach(string s in group) {
					filenames.Remove(s);
				}
			}
		}
		/// <summary>
		/// Shows the panel for the chosen mode: the patterns panel, the contents panel, or neither
		/// for all files.
		/// </summary>
		private void optFileType_ValueChanged(object sender, System.EventArgs e) {
			if(optFileType.CheckedItem == null) return;
			if(((string)optFileType.CheckedItem.DataValue).Equals("SPECIFIC")) {
				pnlSpecific.Visible = true;
				pnlHeaders.Visible = false;
			} else if(((string)optFileType.CheckedItem.DataValue).Equals("HEADER")) {
				if(headerWarning) {
					iQMessageBox.Show("This type of scan requires opening each file and taking a best guess at the file type based on its contents.\n" +
						"This scan is very time consuming and is not guaranteed to be 100% accurate.", "File contents scan warning", MessageBoxButtons.OK, MessageBoxIcon.Information);
					headerWarning = false;
				}
				pnlSpecific.Visible = false;
				pnlHeaders.Visible = true;
			} else {
				pnlSpecific.Visible = false;
				pnlHeaders.Visible = false;
			}
		}

		internal void SetupScan(Scan Scan) {
			m_Scan = Scan;
			m_template = null;
		}

		internal void SetupTemplate(ScanTemplate Template) {
			m_Scan = null;
			m_template = Template;
		}

		/// <summary>
		/// Builds the filename list from the ticked groups first, then the text box. In any mode
		/// other than specific, the list is just "*.*". Headers are stored only in contents mode
		/// and are set to null otherwise. Only when no scan is set is the template handed to the
		/// filters page and that page displayed.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e) {
			DataClasses.ScanTemplate template;
			if(m_template != null) {
				template = m_template;
			} else {
				template = m_Scan.Details;
			}
			System.Collections.ArrayList list = new ArrayList();
			if(((string)optFileType.CheckedItem.DataValue).Equals("SPECIFIC")) {
				if(chkPictures.Checked)
					list.AddRange(extPictures);
				if(chkMusic.Checked)
					list.AddRange(extMusic);
				if(chkVideos.Checked)
					list.AddRange(extVideos);
				if(chkCompressed.Checked)
					list.AddRange(extCompressed);
				if(chkDocuments.Checked)
					list.AddRange(extDocuments);
				if(chkSpreadsheets.Checked)
					list.AddRange(extSpreadsheets);
				string txtspecific = txtSpecificFile.Text.Trim();
				if(txtspecific.Length > 0) {
					// Each comma-separated entry is trimmed and skipped if already present. For
					// example, with Music ticked, "*.mp3, song.wav" adds only "song.wav", because
					// "*.mp3" already came from the group.
					foreach(string s in txtspecific.Split(','))
						if(!list.Contains(s.Trim()))
							list.Add(s.Trim());
					// "*.*" is accepted only on its own. For example, "*.*" typed with Pictures
					// ticked gives 13 entries and is refused.
					if(list.Contains("*.*") && list.Count > 1) {
						iQMessageBox.Show("*.* can't be used with other file types, this will guarantee doubleups in the results", "*.* must be used alone", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
				}
				// Reached with an empty list when no group is ticked and the text box is blank or
				// whitespace.
				if(list.Count == 0) {
					iQMessageBox.Show("You need to specify the filenames you are looking for", "No filenames specified", MessageBoxButtons.OK, MessageBoxIcon.Information);
					txtSpecificFile.Focus();
					return;
				}
			} else {
				list.Add("*.*");
			}
			template.Filenames = list;
			if(((string)optFileType.CheckedItem.DataValue).Equals("HEADER")) {
				ArrayList types = new ArrayList();
				ArrayList nodes = new ArrayList();
				nodes.AddRange(clbHeader1.Nodes);
				nodes.AddRange(clbHeader2.Nodes);
				foreach(UltraTreeNode n in nodes) {
					if(n.CheckedState == CheckState.Checked) {
						types.Add(n.DataKey);
					}
				}
				template.Headers = types;
			} else {
				template.Headers = null;
			}
			template.BadFilename = chkBadFilename.Checked;
			if(m_Scan == null) {
				m_fs.m_ucSetupFilters.SetupTemplate(template);
				m_fs.Display("SetupFilters");
			}
		}

		private void btnReset_Click(object sender, System.EventArgs e) {
			Reload();
		}

		/// <summary>
		/// Both references are cleared, so SetupScan or SetupTemplate must run again before this
		/// page is reloaded.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e) {
			m_Scan = null;
			m_template = null;
			m_fs.Display("Template", false);
		}
		
		/// <summary>
		/// Maps the checkbox Tag to its extension group and mirrors the group into lstStandard. A
		/// ticked box adds each missing pattern as a node. An unticked box removes each pattern
		/// that is present. Because the key lookup is checked first, repeated calls never duplicate
		/// or miss nodes.
		/// </summary>
		private void chkBox_CheckedChanged(object sender, System.EventArgs e) {
			Infragistics.Win.UltraWinEditors.UltraCheckEditor c = (Infragistics.Win.UltraWinEditors.UltraCheckEditor)sender;
			string[] arr;
			switch((string)c.Tag) {
				case "PIC":
					arr = extPictures;
					break;
				case "MUSIC":
					arr = extMusic;
					break;
				case "VIDEO":
					arr = extVideos;
					break;
				case "ZIP":
					arr = extCompressed;
					break;
				case "DOC":
					arr = extDocuments;
					break;
				case "XLS":
					arr = extSpreadsheets;
					break;
				default:
					iQMessageBox.Show("Unexplained Error", "Unexplained Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
			}
			for(int i = 0; i < arr.Length; ++i) {
				if(c.Checked && lstStandard.GetNodeByKey(arr[i]) == null) {
					lstStandard.Nodes.Add(arr[i]);
				} else if(!c.Checked && lstStandard.GetNodeByKey(arr[i]) != null) {
					lstStandard.Nodes[arr[i]].Remove();
				}
			}
		}
		/// <summary>
		/// Turns a click on a header node into a check toggle. Cancelling the selection keeps the
		/// trees unselected. Only the first node in NewSelections is toggled.
		/// </summary>
		private void clbHeader_BeforeSelect(object sender, Infragistics.Win.UltraWinTree.BeforeSelectEventArgs e) {
			if(e.NewSelections[0].CheckedState == CheckState.Unchecked) {
				e.NewSelections[0].CheckedState = CheckState.Checked;
			} else {
				e.NewSelections[0].CheckedState = CheckState.Unchecked;
			}
			e.Cancel = true;
		}
	}
}
