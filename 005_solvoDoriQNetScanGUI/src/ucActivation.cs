/*
 * Shows the licence MainApp holds and lets the user edit the e-mail, CD key, activation code and
 * proxy details the service activates with. Programmatic fills run with m_bRefreshing set, so that
 * only user typing raises Field_TextChanged's dirty marking. btnApply.Enabled is the page's only
 * dirty flag: HasUnappliedChanges returns it, and BeforeDisplay uses it to choose between a full
 * reload and a licence-only refresh. Activation hands the fields to
 * ServiceCommunications.SetLicense. It then reloads the licence into MainApp, redraws the page
 * from it and tells frmMain the licence changed, in that order.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

using LicenseType = solvoDor.Activation.LicenseType;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Product activation: the licence the service holds, as MainApp has it, and the details the
	/// service activates with. Every page redirects here while the licence is not valid.
	/// </summary>
	public class ucActivation : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.Label lblLicenseTypeCaption;
		private System.Windows.Forms.Label lblLicenseType;
		private System.Windows.Forms.Label lblExpiresCaption;
		private System.Windows.Forms.Label lblExpires;
		private System.Windows.Forms.Label lblProductLimitCaption;
		private System.Windows.Forms.Label lblProductLimit;
		private System.Windows.Forms.Label lblProductLimitDaysCaption;
		private System.Windows.Forms.Label lblProductLimitDays;
		private System.Windows.Forms.Label lblInstallationIDCaption;
		private System.Windows.Forms.TextBox txtInstallationID;
		private System.Windows.Forms.Label lblActivation;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblCDKey;
		private System.Windows.Forms.TextBox txtCDKey;
		private System.Windows.Forms.Label lblActivationCode;
		private System.Windows.Forms.TextBox txtActivationCode;
		private System.Windows.Forms.Label lblProxyServer;
		private System.Windows.Forms.TextBox txtProxyServer;
		private System.Windows.Forms.Label lblProxyPort;
		private System.Windows.Forms.TextBox txtProxyPort;
		private System.Windows.Forms.Label lblProxyUser;
		private System.Windows.Forms.TextBox txtProxyUser;
		private System.Windows.Forms.Label lblProxyPassword;
		private System.Windows.Forms.TextBox txtProxyPassword;
		private System.Windows.Forms.Label lblPlugIns;
		private System.Windows.Forms.ListView lstPlugIns;
		private System.Windows.Forms.ColumnHeader colCaption;
		private System.Windows.Forms.ColumnHeader colInstallationID;
		private System.Windows.Forms.ColumnHeader colVersion;
		private System.Windows.Forms.ColumnHeader colLicense;
		private System.Windows.Forms.ColumnHeader colExpires;
		private System.Windows.Forms.ColumnHeader colLimit;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Owner for the status bar text, the message boxes and the LicenseChanged notification.
		/// </summary>
		private frmMain m_frmMain = null;
		/// <summary>
		/// True only while RefreshDetails writes the text boxes, so their TextChanged events do not
		/// mark the page as edited.
		/// </summary>
		private bool m_bRefreshing = false;

		#endregion Variables

		#region Constructor

		public ucActivation(frmMain MainForm)
		{
			InitializeComponent();
			// Fills whatever host panel it is placed in.
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;

			// frmMain reloads the licence just before building this page.
			RefreshDetails();
		}

		#endregion Constructor

		#region Dispose

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Component Designer generated code

		/// <summary>Required method for Designer support.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.lblLicenseTypeCaption = new System.Windows.Forms.Label();
			this.lblLicenseType = new System.Windows.Forms.Label();
			this.lblExpiresCaption = new System.Windows.Forms.Label();
			this.lblExpires = new System.Windows.Forms.Label();
			this.lblProductLimitCaption = new System.Windows.Forms.Label();
			this.lblProductLimit = new System.Windows.Forms.Label();
			this.lblProductLimitDaysCaption = new System.Windows.Forms.Label();
			this.lblProductLimitDays = new System.Windows.Forms.Label();
			this.lblInstallationIDCaption = new System.Windows.Forms.Label();
			this.txtInstallationID = new System.Windows.Forms.TextBox();
			this.lblActivation = new System.Windows.Forms.Label();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblCDKey = new System.Windows.Forms.Label();
			this.txtCDKey = new System.Windows.Forms.TextBox();
			this.lblActivationCode = new System.Windows.Forms.Label();
			this.txtActivationCode = new System.Windows.Forms.TextBox();
			this.lblProxyServer = new System.Windows.Forms.Label();
			this.txtProxyServer = new System.Windows.Forms.TextBox();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.txtProxyPort = new System.Windows.Forms.TextBox();
			this.lblProxyUser = new System.Windows.Forms.Label();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.lblProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.lblPlugIns = new System.Windows.Forms.Label();
			this.lstPlugIns = new System.Windows.Forms.ListView();
			this.colCaption = new System.Windows.Forms.ColumnHeader();
			this.colInstallationID = new System.Windows.Forms.ColumnHeader();
			this.colVersion = new System.Windows.Forms.ColumnHeader();
			this.colLicense = new System.Windows.Forms.ColumnHeader();
			this.colExpires = new System.Windows.Forms.ColumnHeader();
			this.colLimit = new System.Windows.Forms.ColumnHeader();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Product Activation";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page shows the current licence and activates the product with your e-mail address and CD key.";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// lblLine
			// 
			this.lblLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.Location = new System.Drawing.Point(28, 72);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(512, 2);
			this.lblLine.TabIndex = 3;
			// 
			// lblCurrent
			// 
			this.lblCurrent.AutoSize = true;
			this.lblCurrent.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCurrent.Location = new System.Drawing.Point(28, 80);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.TabIndex = 4;
			this.lblCurrent.Text = "Current Licence";
			// 
			// lblLicenseTypeCaption
			// 
			this.lblLicenseTypeCaption.Location = new System.Drawing.Point(40, 104);
			this.lblLicenseTypeCaption.Name = "lblLicenseTypeCaption";
			this.lblLicenseTypeCaption.Size = new System.Drawing.Size(108, 18);
			this.lblLicenseTypeCaption.TabIndex = 5;
			this.lblLicenseTypeCaption.Text = "Licence:";
			// 
			// lblLicenseType
			// 
			this.lblLicenseType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLicenseType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLicenseType.Location = new System.Drawing.Point(152, 104);
			this.lblLicenseType.Name = "lblLicenseType";
			this.lblLicenseType.Size = new System.Drawing.Size(388, 18);
			this.lblLicenseType.TabIndex = 6;
			// 
			// lblExpiresCaption
			// 
			this.lblExpiresCaption.Location = new System.Drawing.Point(40, 124);
			this.lblExpiresCaption.Name = "lblExpiresCaption";
			this.lblExpiresCaption.Size = new System.Drawing.Size(108, 18);
			this.lblExpiresCaption.TabIndex = 7;
			this.lblExpiresCaption.Text = "Expires:";
			// 
			// lblExpires
			// 
			this.lblExpires.Location = new System.Drawing.Point(152, 124);
			this.lblExpires.Name = "lblExpires";
			this.lblExpires.Size = new System.Drawing.Size(388, 18);
			this.lblExpires.TabIndex = 8;
			// 
			// lblProductLimitCaption
			// 
			this.lblProductLimitCaption.Location = new System.Drawing.Point(40, 144);
			this.lblProductLimitCaption.Name = "lblProductLimitCaption";
			this.lblProductLimitCaption.Size = new System.Drawing.Size(108, 18);
			this.lblProductLimitCaption.TabIndex = 9;
			this.lblProductLimitCaption.Text = "Computer limit:";
			// 
			// lblProductLimit
			// 
			this.lblProductLimit.Location = new System.Drawing.Point(152, 144);
			this.lblProductLimit.Name = "lblProductLimit";
			this.lblProductLimit.Size = new System.Drawing.Size(100, 18);
			this.lblProductLimit.TabIndex = 10;
			// 
			// lblProductLimitDaysCaption
			// 
			this.lblProductLimitDaysCaption.Location = new System.Drawing.Point(264, 144);
			this.lblProductLimitDaysCaption.Name = "lblProductLimitDaysCaption";
			this.lblProductLimitDaysCaption.Size = new System.Drawing.Size(96, 18);
			this.lblProductLimitDaysCaption.TabIndex = 11;
			this.lblProductLimitDaysCaption.Text = "Limit days:";
			// 
			// lblProductLimitDays
			// 
			this.lblProductLimitDays.Location = new System.Drawing.Point(364, 144);
			this.lblProductLimitDays.Name = "lblProductLimitDays";
			this.lblProductLimitDays.Size = new System.Drawing.Size(100, 18);
			this.lblProductLimitDays.TabIndex = 12;
			// 
			// lblInstallationIDCaption
			// 
			this.lblInstallationIDCaption.Location = new System.Drawing.Point(40, 166);
			this.lblInstallationIDCaption.Name = "lblInstallationIDCaption";
			this.lblInstallationIDCaption.Size = new System.Drawing.Size(108, 18);
			this.lblInstallationIDCaption.TabIndex = 13;
			this.lblInstallationIDCaption.Text = "Installation ID:";
			// 
			// txtInstallationID
			// 
			this.txtInstallationID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtInstallationID.Location = new System.Drawing.Point(152, 164);
			this.txtInstallationID.Name = "txtInstallationID";
			this.txtInstallationID.ReadOnly = true;
			this.txtInstallationID.Size = new System.Drawing.Size(388, 20);
			this.txtInstallationID.TabIndex = 14;
			this.toolTip1.SetToolTip(this.txtInstallationID, "Quote this ID when you ask for an activation code");
			// 
			// lblActivation
			// 
			this.lblActivation.AutoSize = true;
			this.lblActivation.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActivation.Location = new System.Drawing.Point(28, 196);
			this.lblActivation.Name = "lblActivation";
			this.lblActivation.TabIndex = 15;
			this.lblActivation.Text = "Activation";
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(40, 222);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(108, 18);
			this.lblEmail.TabIndex = 16;
			this.lblEmail.Text = "E-mail address:";
			// 
			// txtEmail
			// 
			this.txtEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtEmail.Location = new System.Drawing.Point(152, 220);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(388, 20);
			this.txtEmail.TabIndex = 17;
			this.toolTip1.SetToolTip(this.txtEmail, "The e-mail address the product is licensed to");
			this.txtEmail.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblCDKey
			// 
			this.lblCDKey.Location = new System.Drawing.Point(40, 248);
			this.lblCDKey.Name = "lblCDKey";
			this.lblCDKey.Size = new System.Drawing.Size(108, 18);
			this.lblCDKey.TabIndex = 18;
			this.lblCDKey.Text = "CD key:";
			// 
			// txtCDKey
			// 
			this.txtCDKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCDKey.Location = new System.Drawing.Point(152, 246);
			this.txtCDKey.Name = "txtCDKey";
			this.txtCDKey.Size = new System.Drawing.Size(388, 20);
			this.txtCDKey.TabIndex = 19;
			this.txtCDKey.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblActivationCode
			// 
			this.lblActivationCode.Location = new System.Drawing.Point(40, 274);
			this.lblActivationCode.Name = "lblActivationCode";
			this.lblActivationCode.Size = new System.Drawing.Size(108, 30);
			this.lblActivationCode.TabIndex = 20;
			this.lblActivationCode.Text = "Activation code (optional):";
			// 
			// txtActivationCode
			// 
			this.txtActivationCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtActivationCode.Location = new System.Drawing.Point(152, 272);
			this.txtActivationCode.Multiline = true;
			this.txtActivationCode.Name = "txtActivationCode";
			this.txtActivationCode.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtActivationCode.Size = new System.Drawing.Size(388, 48);
			this.txtActivationCode.TabIndex = 21;
			this.toolTip1.SetToolTip(this.txtActivationCode, "Paste the activation code you were sent, or leave it empty to let the service activate on line");
			this.txtActivationCode.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblProxyServer
			// 
			this.lblProxyServer.Location = new System.Drawing.Point(40, 330);
			this.lblProxyServer.Name = "lblProxyServer";
			this.lblProxyServer.Size = new System.Drawing.Size(108, 18);
			this.lblProxyServer.TabIndex = 22;
			this.lblProxyServer.Text = "Proxy server:";
			// 
			// txtProxyServer
			// 
			this.txtProxyServer.Location = new System.Drawing.Point(152, 328);
			this.txtProxyServer.Name = "txtProxyServer";
			this.txtProxyServer.Size = new System.Drawing.Size(200, 20);
			this.txtProxyServer.TabIndex = 23;
			this.toolTip1.SetToolTip(this.txtProxyServer, "The proxy the service uses to reach the activation server (leave empty for none)");
			this.txtProxyServer.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.Location = new System.Drawing.Point(364, 330);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(40, 18);
			this.lblProxyPort.TabIndex = 24;
			this.lblProxyPort.Text = "Port:";
			// 
			// txtProxyPort
			// 
			this.txtProxyPort.Location = new System.Drawing.Point(408, 328);
			this.txtProxyPort.Name = "txtProxyPort";
			this.txtProxyPort.Size = new System.Drawing.Size(64, 20);
			this.txtProxyPort.TabIndex = 25;
			this.txtProxyPort.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblProxyUser
			// 
			this.lblProxyUser.Location = new System.Drawing.Point(40, 356);
			this.lblProxyUser.Name = "lblProxyUser";
			this.lblProxyUser.Size = new System.Drawing.Size(108, 18);
			this.lblProxyUser.TabIndex = 26;
			this.lblProxyUser.Text = "Proxy user:";
			// 
			// txtProxyUser
			// 
			this.txtProxyUser.Location = new System.Drawing.Point(152, 354);
			this.txtProxyUser.Name = "txtProxyUser";
			this.txtProxyUser.Size = new System.Drawing.Size(140, 20);
			this.txtProxyUser.TabIndex = 27;
			this.txtProxyUser.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblProxyPassword
			// 
			this.lblProxyPassword.Location = new System.Drawing.Point(300, 356);
			this.lblProxyPassword.Name = "lblProxyPassword";
			this.lblProxyPassword.Size = new System.Drawing.Size(64, 18);
			this.lblProxyPassword.TabIndex = 28;
			this.lblProxyPassword.Text = "Password:";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new System.Drawing.Point(368, 354);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.PasswordChar = '*';
			this.txtProxyPassword.Size = new System.Drawing.Size(104, 20);
			this.txtProxyPassword.TabIndex = 29;
			this.txtProxyPassword.TextChanged += new System.EventHandler(this.Field_TextChanged);
			// 
			// lblPlugIns
			// 
			this.lblPlugIns.AutoSize = true;
			this.lblPlugIns.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPlugIns.Location = new System.Drawing.Point(28, 384);
			this.lblPlugIns.Name = "lblPlugIns";
			this.lblPlugIns.TabIndex = 30;
			this.lblPlugIns.Text = "Licensed Plug-ins";
			// 
			// lstPlugIns
			// 
			this.lstPlugIns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstPlugIns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colCaption,
				this.colInstallationID,
				this.colVersion,
				this.colLicense,
				this.colExpires,
				this.colLimit});
			this.lstPlugIns.FullRowSelect = true;
			this.lstPlugIns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstPlugIns.Location = new System.Drawing.Point(28, 406);
			this.lstPlugIns.MultiSelect = false;
			this.lstPlugIns.Name = "lstPlugIns";
			this.lstPlugIns.Size = new System.Drawing.Size(512, 72);
			this.lstPlugIns.TabIndex = 31;
			this.lstPlugIns.View = System.Windows.Forms.View.Details;
			this.colCaption.Text = "Plug-in";
			this.colCaption.Width = 110;
			this.colInstallationID.Text = "Installation ID";
			this.colInstallationID.Width = 110;
			this.colVersion.Text = "Version";
			this.colVersion.Width = 60;
			this.colLicense.Text = "Licence";
			this.colLicense.Width = 100;
			this.colExpires.Text = "Expires";
			this.colExpires.Width = 80;
			this.colLimit.Text = "Limit";
			this.colLimit.Width = 48;
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(32, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.TabIndex = 32;
			this.lblNotSaved.Text = "Changes not yet applied";
			this.lblNotSaved.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 33;
			this.btnApply.Text = "Activate";
			this.toolTip1.SetToolTip(this.btnApply, "Send these details to the service and activate the product");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 34;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and show the current details");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// ucActivation
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.lstPlugIns);
			this.Controls.Add(this.lblPlugIns);
			this.Controls.Add(this.txtProxyPassword);
			this.Controls.Add(this.lblProxyPassword);
			this.Controls.Add(this.txtProxyUser);
			this.Controls.Add(this.lblProxyUser);
			this.Controls.Add(this.txtProxyPort);
			this.Controls.Add(this.lblProxyPort);
			this.Controls.Add(this.txtProxyServer);
			this.Controls.Add(this.lblProxyServer);
			this.Controls.Add(this.txtActivationCode);
			this.Controls.Add(this.lblActivationCode);
			this.Controls.Add(this.txtCDKey);
			this.Controls.Add(this.lblCDKey);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.lblActivation);
			this.Controls.Add(this.txtInstallationID);
			this.Controls.Add(this.lblInstallationIDCaption);
			this.Controls.Add(this.lblProductLimitDays);
			this.Controls.Add(this.lblProductLimitDaysCaption);
			this.Controls.Add(this.lblProductLimit);
			this.Controls.Add(this.lblProductLimitCaption);
			this.Controls.Add(this.lblExpires);
			this.Controls.Add(this.lblExpiresCaption);
			this.Controls.Add(this.lblLicenseType);
			this.Controls.Add(this.lblLicenseTypeCaption);
			this.Controls.Add(this.lblCurrent);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Name = "ucActivation";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Product Activation";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows the licence and the activation details as MainApp holds them, discarding edits.
		/// </summary>
		private void RefreshDetails()
		{
			// Must be set before the first assignment, because every Text assignment below raises
			// Field_TextChanged.
			m_bRefreshing = true;
			try
			{
				txtEmail.Text = MainApp.LicensedEmail;
				txtCDKey.Text = MainApp.CDKey;
				txtActivationCode.Text = MainApp.ActivationCode;
				txtProxyServer.Text = MainApp.ProxyServer;
				txtProxyPort.Text = MainApp.ProxyPort;
				txtProxyUser.Text = MainApp.ProxyUser;
				txtProxyPassword.Text = MainApp.ProxyPassword;

				// Filled after the edit fields; an exception in either part skips the clearing
				// below, but the finally block still runs.
				ShowLicense();

				// Reached only when loading and ShowLicense both succeeded.
				m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Runs even after an exception, so partly loaded fields still count as unedited
				// and Apply stays disabled until the user types.
				m_bRefreshing = false;
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
			}
		}

		/// <summary>
		/// Shows the read-only part: the licence state, its limits, the installation ID and the
		/// licences of the plug-ins.
		/// </summary>
		private void ShowLicense()
		{
			lblLicenseType.Text = LicenseText(MainApp.LicenseType);
			// Black for Limited, Unlimited and Demo. Every other state is red, for example
			// DemoExpired, Expired or OverActivated.
			lblLicenseType.ForeColor = IsActivated(MainApp.LicenseType) || MainApp.LicenseType == LicenseType.Demo ? Color.Black : Color.Red;
			lblExpires.Text = ExpiryText(MainApp.LicenseType, MainApp.LicenseExpiration);
			lblProductLimit.Text = MainApp.ProductLimit.ToString();
			lblProductLimitDays.Text = MainApp.ProductLimitDays.ToString();
			txtInstallationID.Text = MainApp.InstallationID;

			// Rebuilt on every call, so BeforeDisplay picks up plug-ins listed after the page was
			// constructed.
			ShowPlugIns();
		}

		/// <summary>
		/// Lists the plug-ins that carry their own licence (ucPlugIns fills the list when it loads
		/// the plug-ins, after this page is built, so it is read each time the page is shown).
		/// </summary>
		private void ShowPlugIns()
		{
			// Paired with EndUpdate in finally so that repainting resumes even if a plug-in's row
			// fails.
			lstPlugIns.BeginUpdate();
			try
			{
				lstPlugIns.Items.Clear();
				// Reads ucPlugIns' static list directly; when it is empty the list view stays
				// empty, with no placeholder row.
				foreach(ucPlugIns.LicensedPlugin plugin in ucPlugIns.m_LicensePlugIns)
				{
					// Each call goes into the plug-in; one that throws is left out.
					try
					{
						LicenseType typePlugIn;
						DateTime dtExpiration;
						int iProductLimit;
						int iProductLimitDays;
						// All four values come back through out parameters; the limit days are
						// fetched but no column shows them.
						plugin.GetLicenseDetails(out typePlugIn, out dtExpiration, out iProductLimit, out iProductLimitDays);

						ListViewItem item = new ListViewItem(plugin.LicenseCaption);
						item.SubItems.Add(plugin.InstallationID);
						// Convert.ToString turns a null Version into an empty cell instead of
						// throwing.
						item.SubItems.Add(Convert.ToString(plugin.Version));
						item.SubItems.Add(LicenseText(typePlugIn));
						item.SubItems.Add(ExpiryText(typePlugIn, dtExpiration));
						item.SubItems.Add(iProductLimit.ToString());
						lstPlugIns.Items.Add(item);
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					}
				}
			}
			finally
			{
				lstPlugIns.EndUpdate();
			}
		}

		/// <summary>Only Limited and Unlimited come from an accepted activation.</summary>
		private static bool IsActivated(LicenseType Type)
		{
			return Type == LicenseType.Limited || Type == LicenseType.Unlimited;
		}

		/// <summary>
		/// Unlike the About page's copy, this one names NotCustomer and Unlicensed separately. Any
		/// other value reads "Invalid licence".
		/// </summary>
		private static string LicenseText(LicenseType Type)
		{
			switch(Type)
			{
				case LicenseType.Demo:
					return "Evaluation";
				case LicenseType.Limited:
					return "Licensed (limited)";
				case LicenseType.Unlimited:
					return "Licensed (unlimited)";
				case LicenseType.DemoExpired:
					return "Evaluation expired";
				case LicenseType.Expired:
					return "Licence expired";
				case LicenseType.OverActivated:
					return "Activated on too many computers";
				case LicenseType.NotCustomer:
					return "Not a registered customer";
				case LicenseType.Unlicensed:
					return "Not licensed";
				default:
					return "Invalid licence";
			}
		}

		/// <summary>
		/// Checks run in order. Unlimited, or an expiry of DateTime.MaxValue, always reads "Never",
		/// even if the date is MinValue. Otherwise MinValue means no date and gives an empty
		/// string. Any other date is shown in the culture's long format; a Limited licence ending
		/// on a real date shows that date.
		/// </summary>
		private static string ExpiryText(LicenseType Type, DateTime Expiration)
		{
			if(Type == LicenseType.Unlimited || Expiration == DateTime.MaxValue)
				return "Never";
			if(Expiration == DateTime.MinValue)
				return "";
			return Expiration.ToLongDateString();
		}

		/// <summary>
		/// Reloads the fields only when nothing is waiting to be applied, so typed details survive
		/// a page switch; the licence state is always shown fresh.
		/// </summary>
		internal override void BeforeDisplay()
		{
			// A page with pending edits keeps the typed details and refreshes only the read-only
			// licence part.
			if(HasUnappliedChanges())
				ShowLicense();
			else
				RefreshDetails();
		}

		internal override bool HasUnappliedChanges()
		{
			// Field_TextChanged enables Apply when the user types, and RefreshDetails disables it,
			// so its state is the edit flag.
			return btnApply.Enabled;
		}

		#endregion Methods

		#region Events

		private void Field_TextChanged(object sender, System.EventArgs e)
		{
			// Edits made by RefreshDetails itself are ignored here.
			if(m_bRefreshing)
				return;
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Also hides the "not yet applied" label and disables Apply, since RefreshDetails ends
			// by doing both.
			RefreshDetails();
		}

		/// <summary>
		/// Hands the details to the service, which saves them and validates or activates the
		/// licence before answering, then shows the licence the service now holds.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// Stays false if SetLicense throws, which leads to the "Activation failed" branch.
			bool bSaved = false;
			try
			{
				m_frmMain.SetStatusBarText("Activating...");
				// Every field is trimmed except the proxy user and password, which go exactly as
				// typed.
				bSaved = ServiceCommunications.SetLicense(txtEmail.Text.Trim(), txtCDKey.Text.Trim(), txtActivationCode.Text.Trim(),
					txtProxyServer.Text.Trim(), txtProxyPort.Text.Trim(), txtProxyUser.Text, txtProxyPassword.Text);

				// Must come before RefreshDetails, which reads MainApp. It runs even when
				// SetLicense returned false, so the page always shows the state the service now
				// holds.
				MainApp.ReloadLicense();
				// Replaces the typed details with MainApp's values and clears the edit flag,
				// including after a refused activation.
				RefreshDetails();
				// Notifies the main form so the other pages can react to the new licence.
				m_frmMain.DataChanged(NetScanPage.DataChangeTypes.LicenseChanged);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			// Three outcomes. Saved and Limited or Unlimited means activated. Saved with any other
			// state, for example DemoExpired, means refused. Not saved, or an exception, means
			// failed.
			if(bSaved && IsActivated(MainApp.LicenseType))
			{
				m_frmMain.SetStatusBarText("Product activated");
				iQMessageBox.Show(m_frmMain, "The product has been activated.\n\nLicence: " + LicenseText(MainApp.LicenseType),
					"Product Activation", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else if(bSaved)
			{
				m_frmMain.SetStatusBarText("Activation refused");
				iQMessageBox.Show(m_frmMain, "The details were saved, but the activation was refused.\n\nLicence: " + LicenseText(MainApp.LicenseType)
					+ "\n\nCheck the e-mail address, CD key and activation code, and the proxy settings if the service needs one to reach the activation server.",
					"Activation Refused", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				m_frmMain.SetStatusBarText("Activation failed");
				iQMessageBox.Show(m_frmMain, "The service did not accept the activation details.\n\nLicence: " + LicenseText(MainApp.LicenseType),
					"Activation Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion Events
	}
}
