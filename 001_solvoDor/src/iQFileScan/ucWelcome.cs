/*
 * Builds a welcome page of headed sections whose link labels and icons each carry a Tag naming a
 * destination. Clicking one sends that Tag either to the network-scan main form's ShowContent or
 * to the file-scan host's Display, so the Tag text is the only routing data. The Help section and
 * its links are created hidden and have no click handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace solvoDor.iQFileScan
{
	internal class ucWelcome : FileScanPage
	{
		private System.Windows.Forms.LinkLabel lnkCredentialsText;
		private System.Windows.Forms.Label lblConfiguration;
		private System.Windows.Forms.LinkLabel lnkEmailAlertsText;
		private System.Windows.Forms.Label lblScanning;
		private System.Windows.Forms.Label lblHelp;
		private System.Windows.Forms.LinkLabel lnkPerformScanText;
		private System.Windows.Forms.LinkLabel lnkEmailAlerts;
		private System.Windows.Forms.LinkLabel lnkCredentials;
		private System.Windows.Forms.LinkLabel lnkContents;
		private System.Windows.Forms.LinkLabel lnkContentsText;
		private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.LinkLabel lnkSetupScan;
        private System.Windows.Forms.LinkLabel lnkTemplates;
        private System.Windows.Forms.LinkLabel lnkTemplatesText;
        private PictureBox picCredentials;
        private PictureBox picEmailAlerts;
        private PictureBox picTemplates;
        private PictureBox picSetupScan;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		internal ucWelcome(solvoDor.iQFileScan.iQFileScan fs) : base(fs) // constructor
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on explicit disposal, not from a finalizer.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucWelcome));
            this.lnkCredentialsText = new System.Windows.Forms.LinkLabel();
            this.lblConfiguration = new System.Windows.Forms.Label();
            this.lnkEmailAlertsText = new System.Windows.Forms.LinkLabel();
            this.lblScanning = new System.Windows.Forms.Label();
            this.lblHelp = new System.Windows.Forms.Label();
            this.lnkPerformScanText = new System.Windows.Forms.LinkLabel();
            this.lnkSetupScan = new System.Windows.Forms.LinkLabel();
            this.lnkEmailAlerts = new System.Windows.Forms.LinkLabel();
            this.lnkCredentials = new System.Windows.Forms.LinkLabel();
            this.lnkContents = new System.Windows.Forms.LinkLabel();
            this.lnkContentsText = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lnkTemplates = new System.Windows.Forms.LinkLabel();
            this.lnkTemplatesText = new System.Windows.Forms.LinkLabel();
            this.picCredentials = new System.Windows.Forms.PictureBox();
            this.picEmailAlerts = new System.Windows.Forms.PictureBox();
            this.picTemplates = new System.Windows.Forms.PictureBox();
            this.picSetupScan = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lnkCredentialsText
            // 
            this.lnkCredentialsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkCredentialsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkCredentialsText.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkCredentialsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.Location = new System.Drawing.Point(68, 64);
            this.lnkCredentialsText.Name = "lnkCredentialsText";
            this.lnkCredentialsText.Size = new System.Drawing.Size(543, 28);
            this.lnkCredentialsText.TabIndex = 9;
            this.lnkCredentialsText.TabStop = true;
            this.lnkCredentialsText.Tag = "Configuration:Credentials";
            this.lnkCredentialsText.Text = "Before running your first scan you will need to specify at least one set of login" +
                " credentials which will be used to connect to the target computers.";
            this.lnkCredentialsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // lblConfiguration
            // 
            this.lblConfiguration.AutoSize = true;
            this.lblConfiguration.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfiguration.Location = new System.Drawing.Point(28, 20);
            this.lblConfiguration.Name = "lblConfiguration";
            this.lblConfiguration.Size = new System.Drawing.Size(97, 19);
            this.lblConfiguration.TabIndex = 6;
            this.lblConfiguration.Text = "Configuration";
            // 
            // lnkEmailAlertsText
            // 
            this.lnkEmailAlertsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkEmailAlertsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkEmailAlertsText.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkEmailAlertsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.Location = new System.Drawing.Point(68, 120);
            this.lnkEmailAlertsText.Name = "lnkEmailAlertsText";
            this.lnkEmailAlertsText.Size = new System.Drawing.Size(543, 28);
            this.lnkEmailAlertsText.TabIndex = 12;
            this.lnkEmailAlertsText.TabStop = true;
            this.lnkEmailAlertsText.Tag = "Configuration:EmailAlerts";
            this.lnkEmailAlertsText.Text = "You may want to specify email recipients of scan notifications. This is optional" +
                ".";
            this.lnkEmailAlertsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // lblScanning
            // 
            this.lblScanning.AutoSize = true;
            this.lblScanning.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScanning.Location = new System.Drawing.Point(28, 192);
            this.lblScanning.Name = "lblScanning";
            this.lblScanning.Size = new System.Drawing.Size(67, 19);
            this.lblScanning.TabIndex = 13;
            this.lblScanning.Text = "Scanning";
            // 
            // lblHelp
            // 
            this.lblHelp.AutoSize = true;
            this.lblHelp.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelp.Location = new System.Drawing.Point(28, 360);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(35, 19);
            this.lblHelp.TabIndex = 17;
            this.lblHelp.Text = "Help";
            this.lblHelp.Visible = false;
            // 
            // lnkPerformScanText
            // 
            this.lnkPerformScanText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkPerformScanText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkPerformScanText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkPerformScanText.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkPerformScanText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkPerformScanText.Location = new System.Drawing.Point(68, 304);
            this.lnkPerformScanText.Name = "lnkPerformScanText";
            this.lnkPerformScanText.Size = new System.Drawing.Size(539, 28);
            this.lnkPerformScanText.TabIndex = 16;
            this.lnkPerformScanText.TabStop = true;
            this.lnkPerformScanText.Tag = "SetupScan";
            this.lnkPerformScanText.Text = "Perform a scan of target computers to retrieve information about the files on the" +
                " machine and where they are located.";
            this.lnkPerformScanText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkPerformScanText.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // lnkSetupScan
            // 
            this.lnkSetupScan.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkSetupScan.AutoSize = true;
            this.lnkSetupScan.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkSetupScan.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkSetupScan.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkSetupScan.Location = new System.Drawing.Point(68, 288);
            this.lnkSetupScan.Name = "lnkSetupScan";
            this.lnkSetupScan.Size = new System.Drawing.Size(68, 17);
            this.lnkSetupScan.TabIndex = 15;
            this.lnkSetupScan.TabStop = true;
            this.lnkSetupScan.Tag = "SetupScan";
            this.lnkSetupScan.Text = "Setup Scan";
            this.lnkSetupScan.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkSetupScan.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // lnkEmailAlerts
            // 
            this.lnkEmailAlerts.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkEmailAlerts.AutoSize = true;
            this.lnkEmailAlerts.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkEmailAlerts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkEmailAlerts.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkEmailAlerts.Location = new System.Drawing.Point(68, 104);
            this.lnkEmailAlerts.Name = "lnkEmailAlerts";
            this.lnkEmailAlerts.Size = new System.Drawing.Size(145, 17);
            this.lnkEmailAlerts.TabIndex = 11;
            this.lnkEmailAlerts.TabStop = true;
            this.lnkEmailAlerts.Tag = "Configuration:EmailAlerts";
            this.lnkEmailAlerts.Text = "Email Alerts (iQNetScan)";
            this.lnkEmailAlerts.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkEmailAlerts.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // lnkCredentials
            // 
            this.lnkCredentials.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkCredentials.AutoSize = true;
            this.lnkCredentials.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkCredentials.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkCredentials.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkCredentials.Location = new System.Drawing.Point(68, 48);
            this.lnkCredentials.Name = "lnkCredentials";
            this.lnkCredentials.Size = new System.Drawing.Size(176, 17);
            this.lnkCredentials.TabIndex = 8;
            this.lnkCredentials.TabStop = true;
            this.lnkCredentials.Tag = "Configuration:Credentials";
            this.lnkCredentials.Text = "Login Credentials (iQNetScan)";
            this.lnkCredentials.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkCredentials.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // lnkContents
            // 
            this.lnkContents.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkContents.AutoSize = true;
            this.lnkContents.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkContents.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkContents.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkContents.Location = new System.Drawing.Point(68, 388);
            this.lnkContents.Name = "lnkContents";
            this.lnkContents.Size = new System.Drawing.Size(55, 17);
            this.lnkContents.TabIndex = 19;
            this.lnkContents.TabStop = true;
            this.lnkContents.Tag = "Help:Contents";
            this.lnkContents.Text = "Contents";
            this.lnkContents.Visible = false;
            this.lnkContents.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // lnkContentsText
            // 
            this.lnkContentsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkContentsText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkContentsText.BackColor = System.Drawing.Color.Transparent;
            this.lnkContentsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkContentsText.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkContentsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkContentsText.Location = new System.Drawing.Point(68, 404);
            this.lnkContentsText.Name = "lnkContentsText";
            this.lnkContentsText.Size = new System.Drawing.Size(475, 28);
            this.lnkContentsText.TabIndex = 20;
            this.lnkContentsText.TabStop = true;
            this.lnkContentsText.Tag = "Help:Contents";
            this.lnkContentsText.Text = "Access the latest online help information for iQNetScan 6.";
            this.lnkContentsText.Visible = false;
            this.lnkContentsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(28, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(587, 4);
            this.pictureBox1.TabIndex = 25;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(28, 200);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(587, 4);
            this.pictureBox2.TabIndex = 26;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(28, 368);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(587, 4);
            this.pictureBox3.TabIndex = 27;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            // 
            // lnkTemplates
            // 
            this.lnkTemplates.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkTemplates.AutoSize = true;
            this.lnkTemplates.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkTemplates.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkTemplates.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkTemplates.Location = new System.Drawing.Point(68, 228);
            this.lnkTemplates.Name = "lnkTemplates";
            this.lnkTemplates.Size = new System.Drawing.Size(63, 17);
            this.lnkTemplates.TabIndex = 28;
            this.lnkTemplates.TabStop = true;
            this.lnkTemplates.Tag = "Template";
            this.lnkTemplates.Text = "Templates";
            this.lnkTemplates.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkTemplates.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // lnkTemplatesText
            // 
            this.lnkTemplatesText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTemplatesText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkTemplatesText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkTemplatesText.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkTemplatesText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTemplatesText.Location = new System.Drawing.Point(68, 244);
            this.lnkTemplatesText.Name = "lnkTemplatesText";
            this.lnkTemplatesText.Size = new System.Drawing.Size(539, 28);
            this.lnkTemplatesText.TabIndex = 29;
            this.lnkTemplatesText.TabStop = true;
            this.lnkTemplatesText.Tag = "Template";
            this.lnkTemplatesText.Text = "Set up the location and type of files you are looking for and save it to allow ea" +
                "sily repeatable tests.";
            this.lnkTemplatesText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTemplatesText.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // picCredentials
            // 
            this.picCredentials.Image = ((System.Drawing.Image)(resources.GetObject("picCredentials.Image")));
            this.picCredentials.Location = new System.Drawing.Point(28, 52);
            this.picCredentials.Name = "picCredentials";
            this.picCredentials.Size = new System.Drawing.Size(34, 34);
            this.picCredentials.TabIndex = 30;
            this.picCredentials.TabStop = false;
            this.picCredentials.Tag = "Configuration:Credentials";
            this.picCredentials.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // picEmailAlerts
            // 
            this.picEmailAlerts.Image = ((System.Drawing.Image)(resources.GetObject("picEmailAlerts.Image")));
            this.picEmailAlerts.Location = new System.Drawing.Point(28, 108);
            this.picEmailAlerts.Name = "picEmailAlerts";
            this.picEmailAlerts.Size = new System.Drawing.Size(34, 34);
            this.picEmailAlerts.TabIndex = 30;
            this.picEmailAlerts.TabStop = false;
            this.picEmailAlerts.Tag = "Configuration:EmailAlerts";
            this.picEmailAlerts.Click += new System.EventHandler(this.NetscanLinkClicked);
            // 
            // picTemplates
            // 
            this.picTemplates.Image = ((System.Drawing.Image)(resources.GetObject("picTemplates.Image")));
            this.picTemplates.Location = new System.Drawing.Point(28, 232);
            this.picTemplates.Name = "picTemplates";
            this.picTemplates.Size = new System.Drawing.Size(34, 34);
            this.picTemplates.TabIndex = 30;
            this.picTemplates.TabStop = false;
            this.picTemplates.Tag = "Template";
            this.picTemplates.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // picSetupScan
            // 
            this.picSetupScan.Image = ((System.Drawing.Image)(resources.GetObject("picSetupScan.Image")));
            this.picSetupScan.Location = new System.Drawing.Point(28, 292);
            this.picSetupScan.Name = "picSetupScan";
            this.picSetupScan.Size = new System.Drawing.Size(34, 34);
            this.picSetupScan.TabIndex = 30;
            this.picSetupScan.TabStop = false;
            this.picSetupScan.Tag = "SetupScan";
            this.picSetupScan.Click += new System.EventHandler(this.FilescanLinkClicked);
            // 
            // ucWelcome
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(251)), ((byte)(244)), ((byte)(225)));
            this.Controls.Add(this.picCredentials);
            this.Controls.Add(this.lnkTemplates);
            this.Controls.Add(this.lnkTemplatesText);
            this.Controls.Add(this.lnkContents);
            this.Controls.Add(this.lnkContentsText);
            this.Controls.Add(this.lnkSetupScan);
            this.Controls.Add(this.lnkPerformScanText);
            this.Controls.Add(this.lnkEmailAlerts);
            this.Controls.Add(this.lnkCredentials);
            this.Controls.Add(this.lblHelp);
            this.Controls.Add(this.lblScanning);
            this.Controls.Add(this.lnkEmailAlertsText);
            this.Controls.Add(this.lnkCredentialsText);
            this.Controls.Add(this.lblConfiguration);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.picEmailAlerts);
            this.Controls.Add(this.picTemplates);
            this.Controls.Add(this.picSetupScan);
            this.Name = "ucWelcome";
            this.Size = new System.Drawing.Size(639, 476);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Every control wired to this handler has a Tag such as "Configuration:Credentials". A
		/// control without a Tag would throw on ToString, and the cast throws if MainForm is not a
		/// ShowForms.
		/// </summary>
		private void NetscanLinkClicked(object sender, System.EventArgs e)
		{
			((solvoDor.iQNetScan.GUI.ShowForms)solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.MainForm).ShowContent(((Control)sender).Tag.ToString());
		}

		private void FilescanLinkClicked(object sender, System.EventArgs e)
		{
			// The "Template" and "SetupScan" tags pass straight to Display, so a link, its text
			// and its icon that share a Tag all open the same page.
			m_fs.Display(((Control)sender).Tag.ToString());
		}

	}
}
