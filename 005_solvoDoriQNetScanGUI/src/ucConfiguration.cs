/*
 * Builds a docked menu page of configuration links. Each task has a bold title link, a description
 * link and an icon button, and all three carry the same Tag key, such as
 * "Configuration:Credentials". Every click goes through LinkClicked, which passes that key to the
 * main form's RunTool. The main form must be supplied to the constructor before any click can do
 * anything.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI {
    /// <summary>Configuration menu page.</summary>
    public class ucConfiguration : NetScanPage {
        #region Variables

        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.LinkLabel lnkEmailAlerts;
        private System.Windows.Forms.LinkLabel lnkCredentials;
        private System.Windows.Forms.LinkLabel lnkEmailAlertsText;
        private System.Windows.Forms.LinkLabel lnkCredentialsText;
        private System.Windows.Forms.LinkLabel lnkAutoDetection;
        private System.Windows.Forms.LinkLabel lnkTargetComputerGroups;
        private System.Windows.Forms.LinkLabel lnkAutoDetectionText;
        private System.Windows.Forms.LinkLabel lnkTargetComputerGroupsText;
        private System.Windows.Forms.LinkLabel lnkProductActivation;
        private System.Windows.Forms.LinkLabel lnkProductActivationText;
        private System.Windows.Forms.LinkLabel lnkDataStorage;
        private System.Windows.Forms.LinkLabel lnkDataStorageText;
        private solvoDor.iQNetScan.PictureButton pictureFocus1;
        private solvoDor.iQNetScan.PictureButton pictureFocus2;
        private solvoDor.iQNetScan.PictureButton pictureFocus3;
        private solvoDor.iQNetScan.PictureButton pictureFocus4;
        private solvoDor.iQNetScan.PictureButton pictureFocus5;
        private solvoDor.iQNetScan.PictureButton pictureFocus6;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set by the constructor; LinkClicked uses it to run the tool named by the clicked
        /// control's Tag.
        /// </summary>
        private frmMain m_frmMain = null;
        #endregion Variables

        #region Constructor

        public ucConfiguration(frmMain MainForm) {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            
            // Dock it.
            this.Dock = DockStyle.Fill;

            m_frmMain = MainForm;
        }
        #endregion Constructor

        #region Dispose

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit dispose; the base class is
            // called either way.
            if(disposing) {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose


        #region Component Designer generated code

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucConfiguration));
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lnkEmailAlerts = new System.Windows.Forms.LinkLabel();
            this.lnkCredentials = new System.Windows.Forms.LinkLabel();
            this.lnkEmailAlertsText = new System.Windows.Forms.LinkLabel();
            this.lnkCredentialsText = new System.Windows.Forms.LinkLabel();
            this.lnkTargetComputerGroups = new System.Windows.Forms.LinkLabel();
            this.lnkTargetComputerGroupsText = new System.Windows.Forms.LinkLabel();
            this.lnkAutoDetection = new System.Windows.Forms.LinkLabel();
            this.lnkAutoDetectionText = new System.Windows.Forms.LinkLabel();
            this.lnkDataStorage = new System.Windows.Forms.LinkLabel();
            this.lnkDataStorageText = new System.Windows.Forms.LinkLabel();
            this.lnkProductActivation = new System.Windows.Forms.LinkLabel();
            this.lnkProductActivationText = new System.Windows.Forms.LinkLabel();
            this.pictureFocus1 = new solvoDor.iQNetScan.PictureButton();
            this.pictureFocus2 = new solvoDor.iQNetScan.PictureButton();
            this.pictureFocus3 = new solvoDor.iQNetScan.PictureButton();
            this.pictureFocus4 = new solvoDor.iQNetScan.PictureButton();
            this.pictureFocus5 = new solvoDor.iQNetScan.PictureButton();
            this.pictureFocus6 = new solvoDor.iQNetScan.PictureButton();
            this.SuspendLayout();

            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(472, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page provides links to the iQNetScan 6 configuration tasks. Click on a link below to go to the desired configuration page.";

            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(97, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Configuration";

            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picTitle.TabIndex = 5;
            this.picTitle.TabStop = false;

            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(28, 72);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;

            //
            // lnkEmailAlerts
            //
            this.lnkEmailAlerts.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkEmailAlerts.AutoSize = true;
            this.lnkEmailAlerts.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkEmailAlerts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkEmailAlerts.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkEmailAlerts.Location = new System.Drawing.Point(68, 232);
            this.lnkEmailAlerts.Name = "lnkEmailAlerts";
            this.lnkEmailAlerts.Size = new System.Drawing.Size(72, 17);
            this.lnkEmailAlerts.TabIndex = 9;
            this.lnkEmailAlerts.TabStop = true;
            this.lnkEmailAlerts.Tag = "Configuration:EmailAlerts";
            this.lnkEmailAlerts.Text = "Email Alerts";
            this.lnkEmailAlerts.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkEmailAlerts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkCredentials
            //
            this.lnkCredentials.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkCredentials.AutoSize = true;
            this.lnkCredentials.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkCredentials.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkCredentials.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkCredentials.Location = new System.Drawing.Point(68, 120);
            this.lnkCredentials.Name = "lnkCredentials";
            this.lnkCredentials.Size = new System.Drawing.Size(103, 17);
            this.lnkCredentials.TabIndex = 3;
            this.lnkCredentials.TabStop = true;
            this.lnkCredentials.Tag = "Configuration:Credentials";
            this.lnkCredentials.Text = "Login Credentials";
            this.lnkCredentials.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkCredentials.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkEmailAlertsText
            //
            this.lnkEmailAlertsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkEmailAlertsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkEmailAlertsText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkEmailAlertsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.Location = new System.Drawing.Point(68, 248);
            this.lnkEmailAlertsText.Name = "lnkEmailAlertsText";
            this.lnkEmailAlertsText.Size = new System.Drawing.Size(400, 28);
            this.lnkEmailAlertsText.TabIndex = 10;
            this.lnkEmailAlertsText.TabStop = true;
            this.lnkEmailAlertsText.Tag = "Configuration:EmailAlerts";
            this.lnkEmailAlertsText.Text = "The types of email notifications that are to be sent can be chosen, and recipient" +
                "s specified on the email alerts page.";
            this.lnkEmailAlertsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkEmailAlertsText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkCredentialsText
            //
            this.lnkCredentialsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkCredentialsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkCredentialsText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkCredentialsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.Location = new System.Drawing.Point(68, 136);
            this.lnkCredentialsText.Name = "lnkCredentialsText";
            this.lnkCredentialsText.Size = new System.Drawing.Size(400, 28);
            this.lnkCredentialsText.TabIndex = 4;
            this.lnkCredentialsText.TabStop = true;
            this.lnkCredentialsText.Tag = "Configuration:Credentials";
            this.lnkCredentialsText.Text = "Before running your first scan you will need to specify at least one set of login" +
                " credentials that will be used to connect to the target computers.";
            this.lnkCredentialsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkCredentialsText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkAutoDetection
            //
            this.lnkAutoDetection.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkAutoDetection.AutoSize = true;
            this.lnkAutoDetection.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkAutoDetection.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkAutoDetection.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkAutoDetection.Location = new System.Drawing.Point(68, 288);
            this.lnkAutoDetection.Name = "lnkAutoDetection";
            this.lnkAutoDetection.Size = new System.Drawing.Size(91, 17);
            this.lnkAutoDetection.TabIndex = 12;
            this.lnkAutoDetection.TabStop = true;
            this.lnkAutoDetection.Tag = "Configuration:AutoDetection";
            this.lnkAutoDetection.Text = "Auto-Detection";
            this.lnkAutoDetection.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkAutoDetection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkTargetComputerGroups
            //
            this.lnkTargetComputerGroups.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkTargetComputerGroups.AutoSize = true;
            this.lnkTargetComputerGroups.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkTargetComputerGroups.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkTargetComputerGroups.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkTargetComputerGroups.Location = new System.Drawing.Point(68, 176);
            this.lnkTargetComputerGroups.Name = "lnkTargetComputerGroups";
            this.lnkTargetComputerGroups.Size = new System.Drawing.Size(145, 17);
            this.lnkTargetComputerGroups.TabIndex = 6;
            this.lnkTargetComputerGroups.TabStop = true;
            this.lnkTargetComputerGroups.Tag = "Inventory:TargetComputerGroups";
            this.lnkTargetComputerGroups.Text = "Target Computer Groups";
            this.lnkTargetComputerGroups.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkTargetComputerGroups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkAutoDetectionText
            //
            this.lnkAutoDetectionText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkAutoDetectionText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkAutoDetectionText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkAutoDetectionText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkAutoDetectionText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkAutoDetectionText.Location = new System.Drawing.Point(68, 304);
            this.lnkAutoDetectionText.Name = "lnkAutoDetectionText";
            this.lnkAutoDetectionText.Size = new System.Drawing.Size(400, 28);
            this.lnkAutoDetectionText.TabIndex = 13;
            this.lnkAutoDetectionText.TabStop = true;
            this.lnkAutoDetectionText.Tag = "Configuration:AutoDetection";
            this.lnkAutoDetectionText.Text = "iQNetScan 6 can automatically detect computers that join the network and scan the" +
                "m based on selected options.";
            this.lnkAutoDetectionText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkAutoDetectionText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkTargetComputerGroupsText
            //
            this.lnkTargetComputerGroupsText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTargetComputerGroupsText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkTargetComputerGroupsText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkTargetComputerGroupsText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkTargetComputerGroupsText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTargetComputerGroupsText.Location = new System.Drawing.Point(68, 192);
            this.lnkTargetComputerGroupsText.Name = "lnkTargetComputerGroupsText";
            this.lnkTargetComputerGroupsText.Size = new System.Drawing.Size(470, 28);
            this.lnkTargetComputerGroupsText.TabIndex = 7;
            this.lnkTargetComputerGroupsText.TabStop = true;
            this.lnkTargetComputerGroupsText.Tag = "Inventory:TargetComputerGroups";
            this.lnkTargetComputerGroupsText.Text = "This will allow you to create groups of target computers that will be scanned ofte" +
                "n, or will have standards applied to them.";
            this.lnkTargetComputerGroupsText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkTargetComputerGroupsText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkProductActivation
            //
            this.lnkProductActivation.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkProductActivation.AutoSize = true;
            this.lnkProductActivation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkProductActivation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkProductActivation.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkProductActivation.Location = new System.Drawing.Point(68, 400);
            this.lnkProductActivation.Name = "lnkProductActivation";
            this.lnkProductActivation.Size = new System.Drawing.Size(109, 17);
            this.lnkProductActivation.TabIndex = 18;
            this.lnkProductActivation.TabStop = true;
            this.lnkProductActivation.Tag = "Configuration:Activation";
            this.lnkProductActivation.Text = "Product Activation";
            this.lnkProductActivation.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkProductActivation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkProductActivationText
            //
            this.lnkProductActivationText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkProductActivationText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkProductActivationText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkProductActivationText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkProductActivationText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkProductActivationText.Location = new System.Drawing.Point(68, 416);
            this.lnkProductActivationText.Name = "lnkProductActivationText";
            this.lnkProductActivationText.Size = new System.Drawing.Size(400, 28);
            this.lnkProductActivationText.TabIndex = 19;
            this.lnkProductActivationText.TabStop = true;
            this.lnkProductActivationText.Tag = "Configuration:Activation";
            this.lnkProductActivationText.Text = "In order to use iQNetScan 6, license details must be provided and validated. Activ" +
                "ation may be performed automatically using the internet or manually.";
            this.lnkProductActivationText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkProductActivationText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkDataStorage
            //
            this.lnkDataStorage.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkDataStorage.AutoSize = true;
            this.lnkDataStorage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkDataStorage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkDataStorage.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDataStorage.Location = new System.Drawing.Point(68, 344);
            this.lnkDataStorage.Name = "lnkDataStorage";
            this.lnkDataStorage.Size = new System.Drawing.Size(79, 17);
            this.lnkDataStorage.TabIndex = 15;
            this.lnkDataStorage.TabStop = true;
            this.lnkDataStorage.Tag = "Configuration:DataStorage";
            this.lnkDataStorage.Text = "Data Storage";
            this.lnkDataStorage.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkDataStorage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // lnkDataStorageText
            //
            this.lnkDataStorageText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkDataStorageText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lnkDataStorageText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkDataStorageText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDataStorageText.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkDataStorageText.Location = new System.Drawing.Point(68, 360);
            this.lnkDataStorageText.Name = "lnkDataStorageText";
            this.lnkDataStorageText.Size = new System.Drawing.Size(400, 28);
            this.lnkDataStorageText.TabIndex = 16;
            this.lnkDataStorageText.TabStop = true;
            this.lnkDataStorageText.Tag = "Configuration:DataStorage";
            this.lnkDataStorageText.Text = "iQNetScan 6 uses file based data storage when installed, it is recommended that a" +
                " database is used where one is available.";
            this.lnkDataStorageText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lnkDataStorageText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
            //
            // pictureFocus1
            //
            this.pictureFocus1.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus1.Image")));
            this.pictureFocus1.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus1.ImageDisabled")));
            this.pictureFocus1.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus1.ImageMouseDown")));
            this.pictureFocus1.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus1.ImageMouseOver")));
            this.pictureFocus1.Location = new System.Drawing.Point(28, 124);
            this.pictureFocus1.Name = "pictureFocus1";
            this.pictureFocus1.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus1.TabIndex = 2;
            this.pictureFocus1.Tag = "Configuration:Credentials";
            this.pictureFocus1.ToolTip = "";
            this.pictureFocus1.Click += new System.EventHandler(this.PictureClicked);
            //
            // pictureFocus2
            //
            this.pictureFocus2.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus2.Image")));
            this.pictureFocus2.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus2.ImageDisabled")));
            this.pictureFocus2.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus2.ImageMouseDown")));
            this.pictureFocus2.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus2.ImageMouseOver")));
            this.pictureFocus2.Location = new System.Drawing.Point(28, 180);
            this.pictureFocus2.Name = "pictureFocus2";
            this.pictureFocus2.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus2.TabIndex = 5;
            this.pictureFocus2.Tag = "Inventory:TargetComputerGroups";
            this.pictureFocus2.ToolTip = "";
            this.pictureFocus2.Click += new System.EventHandler(this.PictureClicked);
            //
            // pictureFocus3
            //
            this.pictureFocus3.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus3.Image")));
            this.pictureFocus3.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus3.ImageDisabled")));
            this.pictureFocus3.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus3.ImageMouseDown")));
            this.pictureFocus3.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus3.ImageMouseOver")));
            this.pictureFocus3.Location = new System.Drawing.Point(28, 236);
            this.pictureFocus3.Name = "pictureFocus3";
            this.pictureFocus3.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus3.TabIndex = 8;
            this.pictureFocus3.Tag = "Configuration:EmailAlerts";
            this.pictureFocus3.ToolTip = "";
            this.pictureFocus3.Click += new System.EventHandler(this.PictureClicked);
            //
            // pictureFocus4
            //
            this.pictureFocus4.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus4.Image")));
            this.pictureFocus4.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus4.ImageDisabled")));
            this.pictureFocus4.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus4.ImageMouseDown")));
            this.pictureFocus4.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus4.ImageMouseOver")));
            this.pictureFocus4.Location = new System.Drawing.Point(28, 292);
            this.pictureFocus4.Name = "pictureFocus4";
            this.pictureFocus4.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus4.TabIndex = 11;
            this.pictureFocus4.Tag = "Configuration:AutoDetection";
            this.pictureFocus4.ToolTip = "";
            this.pictureFocus4.Click += new System.EventHandler(this.PictureClicked);
            //
            // pictureFocus5
            //
            this.pictureFocus5.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus5.Image")));
            this.pictureFocus5.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus5.ImageDisabled")));
            this.pictureFocus5.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus5.ImageMouseDown")));
            this.pictureFocus5.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus5.ImageMouseOver")));
            this.pictureFocus5.Location = new System.Drawing.Point(28, 348);
            this.pictureFocus5.Name = "pictureFocus5";
            this.pictureFocus5.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus5.TabIndex = 14;
            this.pictureFocus5.Tag = "Configuration:DataStorage";
            this.pictureFocus5.ToolTip = "";
            this.pictureFocus5.Click += new System.EventHandler(this.PictureClicked);
            //
            // pictureFocus6
            //
            this.pictureFocus6.Image = ((System.Drawing.Image)(resources.GetObject("pictureFocus6.Image")));
            this.pictureFocus6.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("pictureFocus6.ImageDisabled")));
            this.pictureFocus6.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("pictureFocus6.ImageMouseDown")));
            this.pictureFocus6.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("pictureFocus6.ImageMouseOver")));
            this.pictureFocus6.Location = new System.Drawing.Point(28, 404);
            this.pictureFocus6.Name = "pictureFocus6";
            this.pictureFocus6.Size = new System.Drawing.Size(34, 34);
            this.pictureFocus6.TabIndex = 17;
            this.pictureFocus6.Tag = "Configuration:Activation";
            this.pictureFocus6.ToolTip = "";
            this.pictureFocus6.Click += new System.EventHandler(this.PictureClicked);
            //
            // ucConfiguration
            //
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.pictureFocus6);
            this.Controls.Add(this.pictureFocus5);
            this.Controls.Add(this.pictureFocus4);
            this.Controls.Add(this.pictureFocus3);
            this.Controls.Add(this.pictureFocus2);
            this.Controls.Add(this.pictureFocus1);
            this.Controls.Add(this.lnkDataStorage);
            this.Controls.Add(this.lnkDataStorageText);
            this.Controls.Add(this.lnkProductActivation);
            this.Controls.Add(this.lnkProductActivationText);
            this.Controls.Add(this.lnkAutoDetection);
            this.Controls.Add(this.lnkTargetComputerGroups);
            this.Controls.Add(this.lnkAutoDetectionText);
            this.Controls.Add(this.lnkTargetComputerGroupsText);
            this.Controls.Add(this.lnkEmailAlerts);
            this.Controls.Add(this.lnkCredentials);
            this.Controls.Add(this.lnkEmailAlertsText);
            this.Controls.Add(this.lnkCredentialsText);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Name = "ucConfiguration";
            this.Size = new System.Drawing.Size(564, 528);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

        #region Misc Methods

        /// <summary>
        /// PictureButton raises a plain Click, so it is forwarded with null event args; LinkClicked
        /// reads only the sender's Tag and never touches e.
        /// </summary>
        private void PictureClicked(object sender, System.EventArgs e) {
            LinkClicked(sender, null);
        }

        /// <summary>
        /// Shared by all 12 link labels and 6 picture buttons. For example, clicking
        /// lnkTargetComputerGroupsText or pictureFocus2 both pass "Inventory:TargetComputerGroups".
        /// </summary>
        private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            try {
                // Run the specified Tool
                m_frmMain.RunTool(((Control)sender).Tag.ToString());
            } catch (System.Exception ex) {
                // Any exception, such as one from a sender with no Tag, is only traced when error
                // tracing is on; the user sees nothing.
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>Any code that needs to be executed before displaying the panel in the main form</summary>
        internal override void BeforeDisplay() {}
        #endregion Misc Methods
    }
}
