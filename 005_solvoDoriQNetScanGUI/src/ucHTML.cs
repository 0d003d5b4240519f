/*
 * A settings page that loads one site's HTML report keys into its controls, tracks edits to them
 * and writes them all back as a single list. RefreshDetails first resets every control to a
 * default and then overlays whatever values the stored settings hold. EnableControls keeps the
 * editable fields in step with the publish checkbox and the chosen target. Every control's change
 * handler turns on Apply and the not-saved label, so a load has to clear both when it finishes.
 * btnApply_Click checks the folder, builds all ten settings, saves them and reloads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;

using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// HTML report settings (the HTML_REPORT_ and HTML_LICENSING_ keys of NS_Settings for the
	/// current site): where the service publishes the reports and where they are viewed.
	/// </summary>
	public class ucHTML : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.CheckBox chkEnabled;
		private System.Windows.Forms.Label lblTarget;
		private System.Windows.Forms.RadioButton rdoPC;
		private System.Windows.Forms.RadioButton rdoFTP;
		private System.Windows.Forms.RadioButton rdoSFTP;
		private System.Windows.Forms.Label lblDir;
		private System.Windows.Forms.TextBox txtDir;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.NumericUpDown numPort;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblPublic;
		private System.Windows.Forms.TextBox txtPublic;
		private System.Windows.Forms.Panel panView;
		private System.Windows.Forms.Label lblView;
		private System.Windows.Forms.RadioButton rdoViewNS;
		private System.Windows.Forms.RadioButton rdoViewEXT;
		private System.Windows.Forms.CheckBox chkVerbose;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Main form that owns the message boxes and the status bar and receives the data-change
		/// notice; it is set once in the constructor.
		/// </summary>
		private frmMain m_frmMain = null;

		public ucHTML(frmMain MainForm)
		{
			// Must run before RefreshDetails, because the load writes into the controls created
			// here.
			InitializeComponent();
			this.Dock = DockStyle.Fill;
			this.Tag = "iQNetScan HTML Reports";

			m_frmMain = MainForm;

			RefreshDetails();
		}

		#region Load

		/// <summary>
		/// Reads the HTML report settings of the current site. Flags are "Y"/"N", the target is
		/// PC, FTP or SFTP, the view is "NS" or "EXT" and the password is stored encrypted.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;

			// Defaults are set first so that a key absent from the stored list leaves a known
			// value: unchecked, Folder target, empty text, port 0 and the inside view. Without
			// this, values from a previous site would survive a Reset or a site change.
			chkEnabled.Checked = false;
			rdoPC.Checked = true;
			txtDir.Text = "";
			txtServer.Text = "";
			numPort.Value = 0;
			txtUser.Text = "";
			txtPassword.Text = "";
			txtPublic.Text = "";
			rdoViewNS.Checked = true;
			chkVerbose.Checked = false;

			try
			{
				ArrayList arrSettings = MainApp.Database.GetSettings();

				foreach (solvoDor.iQNetScan.Setting Param in arrSettings)
				{
					// A bad value is logged and the other settings still load.
					try
					{
						// Keys not listed here are ignored; if a key appears twice, the later one
						// wins.
						switch (Param.ParamKey)
						{
							case "HTML_REPORT_ENABLED":
								// The comparison is case-sensitive, so "y" loads as unchecked. The
								// target below is upper-cased first, so "ftp" selects FTP, and
								// anything unrecognised falls back to Folder.
								chkEnabled.Checked = Param.ParamValue.Equals("Y");
								break;
							case "HTML_REPORT_TARGET":
								switch (Param.ParamValue.ToUpper())
								{
									case "FTP":
										rdoFTP.Checked = true;
										break;
									case "SFTP":
										rdoSFTP.Checked = true;
										break;
									default:
										rdoPC.Checked = true;
										break;
								}
								break;
							case "HTML_REPORT_DIR":
								txtDir.Text = Param.ParamValue;
								break;
							case "HTML_REPORT_SERVER":
								txtServer.Text = Param.ParamValue;
								break;
							case "HTML_REPORT_PORT":
								// A non-numeric value throws in Convert, and a value outside 0 to
								// 65535 throws in the NumericUpDown setter. Either way the inner
								// catch leaves the port at 0.
								numPort.Value = Convert.ToInt32(Param.ParamValue);
								break;
							case "HTML_REPORT_USER":
								txtUser.Text = Param.ParamValue;
								break;
							case "HTML_REPORT_PASSWORD":
								// This reverses the Encrypt in btnApply_Click; if decryption
								// throws, the field stays empty.
								txtPassword.Text = global::solvoDor.Encryption.Decrypt(Param.ParamValue);
								break;
							case "HTML_REPORT_PUBLIC":
								txtPublic.Text = Param.ParamValue;
								break;
							case "HTML_REPORT_VIEW":
								// Case-sensitive: any value other than exactly "EXT", such as
								// "ext", selects the inside view.
								if (Param.ParamValue.Equals("EXT"))
									rdoViewEXT.Checked = true;
								else
									rdoViewNS.Checked = true;
								break;
							case "HTML_LICENSING_VERBOSE":
								chkVerbose.Checked = Param.ParamValue.Equals("Y");
								break;
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					}
				}
			}
			catch (Exception ex)
			{
				// If the list cannot be read at all, the page keeps the defaults set above.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				EnableControls();
				// Filling the controls fires their changed handlers; undo that here.
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The settings can only be edited while reports are on; the server details only for an
		/// FTP or SFTP target.
		/// </summary>
		private void EnableControls()
		{
			bool bEnabled = chkEnabled.Checked;
			// bRemote requires bEnabled, so the server fields are off whenever publishing is off.
			// For example, enabled with Folder turns the folder and view fields on, and leaves
			// server, port, user and password off.
			bool bRemote = bEnabled && (rdoFTP.Checked || rdoSFTP.Checked);
			rdoPC.Enabled = bEnabled;
			rdoFTP.Enabled = bEnabled;
			rdoSFTP.Enabled = bEnabled;
			txtDir.Enabled = bEnabled;
			txtServer.Enabled = bRemote;
			numPort.Enabled = bRemote;
			txtUser.Enabled = bRemote;
			txtPassword.Enabled = bRemote;
			txtPublic.Enabled = bEnabled;
			// Disabling the panel disables both view radios inside it.
			panView.Enabled = bEnabled;
			chkVerbose.Enabled = bEnabled;
		}

		/// <summary>
		/// Maps the target radios to the stored value. PC is the fallback, which matches the load's
		/// default.
		/// </summary>
		private string Target()
		{
			if (rdoFTP.Checked) return "FTP";
			if (rdoSFTP.Checked) return "SFTP";
			return "PC";
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns toolTip1, so disposing it releases the tooltip.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblHeading = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.chkEnabled = new System.Windows.Forms.CheckBox();
			this.lblTarget = new System.Windows.Forms.Label();
			this.rdoPC = new System.Windows.Forms.RadioButton();
			this.rdoFTP = new System.Windows.Forms.RadioButton();
			this.rdoSFTP = new System.Windows.Forms.RadioButton();
			this.lblDir = new System.Windows.Forms.Label();
			this.txtDir = new System.Windows.Forms.TextBox();
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.numPort = new System.Windows.Forms.NumericUpDown();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPublic = new System.Windows.Forms.Label();
			this.txtPublic = new System.Windows.Forms.TextBox();
			this.panView = new System.Windows.Forms.Panel();
			this.lblView = new System.Windows.Forms.Label();
			this.rdoViewNS = new System.Windows.Forms.RadioButton();
			this.rdoViewEXT = new System.Windows.Forms.RadioButton();
			this.chkVerbose = new System.Windows.Forms.CheckBox();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
			this.panView.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "HTML Reports";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 44);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page is used to specify where the iQNetScan service publishes the HTML reports after a scan, and where they are viewed from.";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// chkEnabled
			// 
			this.chkEnabled.Location = new System.Drawing.Point(40, 88);
			this.chkEnabled.Name = "chkEnabled";
			this.chkEnabled.Size = new System.Drawing.Size(400, 20);
			this.chkEnabled.TabIndex = 3;
			this.chkEnabled.Text = "Publish HTML reports";
			this.chkEnabled.CheckedChanged += new System.EventHandler(this.Options_Changed);
			// 
			// lblTarget
			// 
			this.lblTarget.Location = new System.Drawing.Point(40, 120);
			this.lblTarget.Name = "lblTarget";
			this.lblTarget.Size = new System.Drawing.Size(130, 20);
			this.lblTarget.Text = "Publish to:";
			// 
			// rdoPC
			// 
			this.rdoPC.Location = new System.Drawing.Point(180, 116);
			this.rdoPC.Name = "rdoPC";
			this.rdoPC.Size = new System.Drawing.Size(90, 20);
			this.rdoPC.TabIndex = 4;
			this.rdoPC.Text = "Folder";
			this.toolTip1.SetToolTip(this.rdoPC, "A folder on the computer running the iQNetScan service, or a network share");
			this.rdoPC.CheckedChanged += new System.EventHandler(this.Options_Changed);
			// 
			// rdoFTP
			// 
			this.rdoFTP.Location = new System.Drawing.Point(276, 116);
			this.rdoFTP.Name = "rdoFTP";
			this.rdoFTP.Size = new System.Drawing.Size(90, 20);
			this.rdoFTP.TabIndex = 5;
			this.rdoFTP.Text = "FTP";
			this.rdoFTP.CheckedChanged += new System.EventHandler(this.Options_Changed);
			// 
			// rdoSFTP
			// 
			this.rdoSFTP.Location = new System.Drawing.Point(372, 116);
			this.rdoSFTP.Name = "rdoSFTP";
			this.rdoSFTP.Size = new System.Drawing.Size(90, 20);
			this.rdoSFTP.TabIndex = 6;
			this.rdoSFTP.Text = "SFTP";
			this.rdoSFTP.CheckedChanged += new System.EventHandler(this.Options_Changed);
			// 
			// lblDir
			// 
			this.lblDir.Location = new System.Drawing.Point(40, 148);
			this.lblDir.Name = "lblDir";
			this.lblDir.Size = new System.Drawing.Size(130, 20);
			this.lblDir.Text = "Folder:";
			// 
			// txtDir
			// 
			this.txtDir.Location = new System.Drawing.Point(180, 144);
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new System.Drawing.Size(300, 20);
			this.txtDir.TabIndex = 7;
			this.toolTip1.SetToolTip(this.txtDir, "The folder the reports are copied to, or the folder on the FTP or SFTP server");
			this.txtDir.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(40, 176);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(130, 20);
			this.lblServer.Text = "Server:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(180, 172);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(300, 20);
			this.txtServer.TabIndex = 8;
			this.txtServer.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPort
			// 
			this.lblPort.Location = new System.Drawing.Point(40, 204);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(130, 20);
			this.lblPort.Text = "Port (0 = default):";
			// 
			// numPort
			// 
			this.numPort.Location = new System.Drawing.Point(180, 200);
			this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numPort.Name = "numPort";
			this.numPort.Size = new System.Drawing.Size(80, 20);
			this.numPort.TabIndex = 9;
			this.numPort.ValueChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(40, 232);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(130, 20);
			this.lblUser.Text = "Username:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(180, 228);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(300, 20);
			this.txtUser.TabIndex = 10;
			this.txtUser.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(40, 260);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(130, 20);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(180, 256);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(300, 20);
			this.txtPassword.TabIndex = 11;
			this.txtPassword.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPublic
			// 
			this.lblPublic.Location = new System.Drawing.Point(40, 300);
			this.lblPublic.Name = "lblPublic";
			this.lblPublic.Size = new System.Drawing.Size(130, 20);
			this.lblPublic.Text = "View reports from:";
			// 
			// txtPublic
			// 
			this.txtPublic.Location = new System.Drawing.Point(180, 296);
			this.txtPublic.Name = "txtPublic";
			this.txtPublic.Size = new System.Drawing.Size(300, 20);
			this.txtPublic.TabIndex = 12;
			this.toolTip1.SetToolTip(this.txtPublic, "The publicly accessible path or URL of the published reports");
			this.txtPublic.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// panView
			// 
			this.panView.Controls.Add(this.lblView);
			this.panView.Controls.Add(this.rdoViewNS);
			this.panView.Controls.Add(this.rdoViewEXT);
			this.panView.Location = new System.Drawing.Point(40, 324);
			this.panView.Name = "panView";
			this.panView.Size = new System.Drawing.Size(480, 48);
			this.panView.TabIndex = 13;
			// 
			// lblView
			// 
			this.lblView.Location = new System.Drawing.Point(0, 4);
			this.lblView.Name = "lblView";
			this.lblView.Size = new System.Drawing.Size(130, 20);
			this.lblView.Text = "Open reports:";
			// 
			// rdoViewNS
			// 
			this.rdoViewNS.Location = new System.Drawing.Point(140, 0);
			this.rdoViewNS.Name = "rdoViewNS";
			this.rdoViewNS.Size = new System.Drawing.Size(300, 20);
			this.rdoViewNS.TabIndex = 0;
			this.rdoViewNS.Text = "Inside iQNetScan";
			this.rdoViewNS.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// rdoViewEXT
			// 
			this.rdoViewEXT.Location = new System.Drawing.Point(140, 22);
			this.rdoViewEXT.Name = "rdoViewEXT";
			this.rdoViewEXT.Size = new System.Drawing.Size(300, 20);
			this.rdoViewEXT.TabIndex = 1;
			this.rdoViewEXT.Text = "In an external browser";
			this.rdoViewEXT.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// chkVerbose
			// 
			this.chkVerbose.Location = new System.Drawing.Point(40, 384);
			this.chkVerbose.Name = "chkVerbose";
			this.chkVerbose.Size = new System.Drawing.Size(480, 20);
			this.chkVerbose.TabIndex = 14;
			this.chkVerbose.Text = "List software that is not installed in the licensing report";
			this.chkVerbose.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 15;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 16;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(32, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.TabIndex = 17;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// ucHTML
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.chkEnabled);
			this.Controls.Add(this.lblTarget);
			this.Controls.Add(this.rdoPC);
			this.Controls.Add(this.rdoFTP);
			this.Controls.Add(this.rdoSFTP);
			this.Controls.Add(this.lblDir);
			this.Controls.Add(this.txtDir);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.numPort);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblPublic);
			this.Controls.Add(this.txtPublic);
			this.Controls.Add(this.panView);
			this.Controls.Add(this.chkVerbose);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Name = "ucHTML";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
			this.panView.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Events

		/// <summary>
		/// Used by fields that do not affect which controls are enabled; it only marks the page as
		/// pending.
		/// </summary>
		private void Details_Changed(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Wired to the publish checkbox and the three target radios, so enabling is re-evaluated
		/// before the page is marked pending. Switching radios fires this handler for both the old
		/// and the new radio, which is harmless because the work is idempotent.
		/// </summary>
		private void Options_Changed(object sender, System.EventArgs e)
		{
			EnableControls();
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Discards edits by reloading from the database, which also clears Apply.
			RefreshDetails();
		}

		/// <summary>
		/// Saves both key groups (SetHTMLReportSettings replaces HTML_REPORT_ and
		/// HTML_LICENSING_). A folder already used by another site is refused.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// The same trimmed text is both checked and saved, so a folder entered with
				// surrounding spaces compares equal to the stored one.
				string strDir = txtDir.Text.Trim();

				// GetExistingHTMLPaths returns the other sites' folders upper-cased.
				if (strDir.Length > 0 && MainApp.Database.GetExistingHTMLPaths().Contains(strDir.ToUpper()))
				{
					// Nothing has been written yet, so returning leaves the edits and Apply as
					// they were. An empty folder skips this check. The entered folder is
					// upper-cased before the lookup, so a folder typed as c:\Reports is compared
					// as C:\REPORTS.
					iQMessageBox.Show(m_frmMain, "The folder '" + strDir + "' is already used for the HTML reports of another site, please specify a different folder.", "Folder in use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("The HTML report folder is already used by another site");
					txtDir.Focus();
					return;
				}

				m_frmMain.SetStatusBarText("Saving HTML report settings...");

				// All ten keys are written every time, including the server fields while the
				// target is Folder, so those values survive a switch back to FTP or SFTP.
				ArrayList arrSettings = new ArrayList();
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_ENABLED", chkEnabled.Checked ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_TARGET", Target()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_DIR", strDir));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_SERVER", txtServer.Text.Trim()));
				// The port has no decimals and ranges from 0 to 65535, so the cast is exact; 21 is
				// stored as "21" and read back by Convert.ToInt32.
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_PORT", ((int)numPort.Value).ToString()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_USER", txtUser.Text.Trim()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_PASSWORD", global::solvoDor.Encryption.Encrypt(txtPassword.Text)));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_PUBLIC", txtPublic.Text.Trim()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_REPORT_VIEW", rdoViewEXT.Checked ? "EXT" : "NS"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("HTML_LICENSING_VERBOSE", chkVerbose.Checked ? "Y" : "N"));

				if (MainApp.Database.SetHTMLReportSettings(arrSettings))
				{
					m_frmMain.DataChanged(DataChangeTypes.Settings);
					iQMessageBox.Show(m_frmMain, "HTML report settings saved successfully", "HTML report settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("HTML report settings saved successfully");
					// Reloading shows what was stored and turns Apply off.
					RefreshDetails();
				}
				else
				{
					// Apply stays on, so the edits remain pending and can be retried.
					iQMessageBox.Show(m_frmMain, "Failed to save the HTML report settings", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the HTML report settings");
				}
			}
			catch (Exception ex)
			{
				// As with a failed save, Apply stays on; the exception text goes to the trace, the
				// message box and the status bar.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the HTML report settings: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				m_frmMain.SetStatusBarText("HTML report save failed: " + ex.Message);
			}
			finally
			{
				// This also runs after the folder-in-use return, because that return is inside the
				// try.
				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region NetScanPage

		/// <summary>
		/// Apply is on exactly when an edit has been made since the last load or save.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			return btnApply.Enabled;
		}

		/// <summary>
		/// The settings are per site, so the page reloads when the site or the settings changed.
		/// </summary>
		internal override void BeforeDisplay()
		{
			// m_hashChanged comes from NetScanPage and is keyed by DataChangeTypes. A reload here
			// overwrites any unapplied edits on the page.
			if (m_hashChanged.ContainsKey(DataChangeTypes.Site) || m_hashChanged.ContainsKey(DataChangeTypes.Sites) || m_hashChanged.ContainsKey(DataChangeTypes.Settings))
			{
				RefreshDetails();
			}
		}

		#endregion
	}
}
