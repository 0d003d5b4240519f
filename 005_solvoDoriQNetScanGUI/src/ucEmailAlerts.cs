/*
 * A settings page for the service's email alerts, which is also used as a step of the setup
 * wizard. RefreshDetails reads every setting from MainApp.Database and copies the EMAIL_ keys into
 * the controls. btnApply_Click builds the whole group back into one list and saves it. Apply's
 * enabled state is the dirty flag reported by HasUnappliedChanges. In the wizard, Apply and Reset
 * serve as Next and Back. BeforeDisplay and AfterDisplay switch the captions, the Cancel button
 * and the button order by m_frmMain.IsInWizard, and reload only after site or settings changes or
 * after the wizard has ended.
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
	/// Email alert settings (the EMAIL_ keys of NS_Settings for the current site). Also the mail
	/// step of the setup wizard.
	/// </summary>
	public class ucEmailAlerts : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.CheckBox chkEnabled;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.NumericUpDown numPort;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblRecipients;
		private System.Windows.Forms.TextBox txtRecipient;
		private Infragistics.Win.Misc.UltraButton btnAdd;
		private System.Windows.Forms.ListBox lstRecipients;
		private Infragistics.Win.Misc.UltraButton btnRemove;
		private System.Windows.Forms.Label lblAlerts;
		private System.Windows.Forms.CheckBox chkComplete;
		private System.Windows.Forms.CheckBox chkLicense;
		private System.Windows.Forms.CheckBox chkStandard;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// RefreshDetails allows this to be null, but the click handlers and display hooks use it
		/// without a check.
		/// </summary>
		private frmMain m_frmMain = null;

		public ucEmailAlerts(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;
			this.Tag = "iQNetScan Email Alerts";

			m_frmMain = MainForm;

			RefreshDetails();
		}

		#region Load

		/// <summary>
		/// Reads the EMAIL_ settings of the current site. Flags are "Y"/"N", the password is stored
		/// encrypted and there is one EMAIL_RECIPIENT row per recipient.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;

			// These defaults stay whenever a key is missing: alerts off, port 25, no recipients
			// and every trigger off.
			chkEnabled.Checked = false;
			txtServer.Text = "";
			numPort.Value = 25;
			txtUser.Text = "";
			txtPassword.Text = "";
			txtRecipient.Text = "";
			// EMAIL_RECIPIENT rows are added rather than assigned, so without this clear a reload
			// would duplicate every recipient.
			lstRecipients.Items.Clear();
			chkComplete.Checked = false;
			chkLicense.Checked = false;
			chkStandard.Checked = false;

			try
			{
				// GetSettings returns rows of all keys; any key not named below falls through the
				// switch untouched.
				ArrayList arrSettings = MainApp.Database.GetSettings();

				foreach (solvoDor.iQNetScan.Setting Param in arrSettings)
				{
					// A bad value is logged and the other settings still load.
					try
					{
						switch (Param.ParamKey)
						{
							case "EMAIL_ALERTS":
								// Only an exact "Y" counts as on, so "y" or "Yes" reads as off.
								chkEnabled.Checked = Param.ParamValue.Equals("Y");
								break;
							case "EMAIL_SERVER":
								txtServer.Text = Param.ParamValue;
								break;
							case "EMAIL_PORT":
								// A non-numeric value makes Convert throw, and a value outside
								// 1-65535 such as "70000" makes NumericUpDown throw. Either is
								// caught below, and the port stays at 25.
								numPort.Value = Convert.ToInt32(Param.ParamValue);
								break;
							case "EMAIL_USER":
								txtUser.Text = Param.ParamValue;
								break;
							case "EMAIL_PASSWORD":
								txtPassword.Text = global::solvoDor.Encryption.Decrypt(Param.ParamValue);
								break;
							case "EMAIL_RECIPIENT":
								// Unlike btnAdd_Click, this does no duplicate check, so repeated
								// rows show repeatedly.
								lstRecipients.Items.Add(Param.ParamValue);
								break;
							case "EMAIL_COMPLETE":
								chkComplete.Checked = Param.ParamValue.Equals("Y");
								break;
							case "EMAIL_LICENSE":
								chkLicense.Checked = Param.ParamValue.Equals("Y");
								break;
							case "EMAIL_STANDARD":
								chkStandard.Checked = Param.ParamValue.Equals("Y");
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
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Setting chkEnabled.Checked calls EnableControls only when the value changes.
				// Calling it here brings the controls into line even when alerts stay off.
				EnableControls();
				// Filling the controls fires their changed handlers; undo that here. In the
				// wizard "Next" stays available.
				btnApply.Enabled = m_frmMain != null && m_frmMain.IsInWizard;
				lblNotSaved.Visible = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The mail details can only be edited while alerts are on.
		/// </summary>
		private void EnableControls()
		{
			// Disabling does not clear the values, so details entered while alerts were on are
			// still saved by Apply.
			bool bEnabled = chkEnabled.Checked;
			txtServer.Enabled = bEnabled;
			numPort.Enabled = bEnabled;
			txtUser.Enabled = bEnabled;
			txtPassword.Enabled = bEnabled;
			txtRecipient.Enabled = bEnabled;
			btnAdd.Enabled = bEnabled;
			lstRecipients.Enabled = bEnabled;
			btnRemove.Enabled = bEnabled;
			chkComplete.Enabled = bEnabled;
			chkLicense.Enabled = bEnabled;
			chkStandard.Enabled = bEnabled;
		}

		#endregion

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
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.numPort = new System.Windows.Forms.NumericUpDown();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblRecipients = new System.Windows.Forms.Label();
			this.txtRecipient = new System.Windows.Forms.TextBox();
			this.btnAdd = new Infragistics.Win.Misc.UltraButton();
			this.lstRecipients = new System.Windows.Forms.ListBox();
			this.btnRemove = new Infragistics.Win.Misc.UltraButton();
			this.lblAlerts = new System.Windows.Forms.Label();
			this.chkComplete = new System.Windows.Forms.CheckBox();
			this.chkLicense = new System.Windows.Forms.CheckBox();
			this.chkStandard = new System.Windows.Forms.CheckBox();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Email Alerts";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 44);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page is used to specify the mail server and the recipients of the email alerts sent by the iQNetScan service.";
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
			this.chkEnabled.Location = new System.Drawing.Point(40, 92);
			this.chkEnabled.Name = "chkEnabled";
			this.chkEnabled.Size = new System.Drawing.Size(400, 20);
			this.chkEnabled.TabIndex = 3;
			this.chkEnabled.Text = "Send email alerts";
			this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(40, 124);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(130, 20);
			this.lblServer.Text = "Mail server (SMTP):";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(180, 120);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(300, 20);
			this.txtServer.TabIndex = 4;
			this.txtServer.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPort
			// 
			this.lblPort.Location = new System.Drawing.Point(40, 152);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(130, 20);
			this.lblPort.Text = "Port:";
			// 
			// numPort
			// 
			this.numPort.Location = new System.Drawing.Point(180, 148);
			this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numPort.Name = "numPort";
			this.numPort.Size = new System.Drawing.Size(80, 20);
			this.numPort.TabIndex = 5;
			this.numPort.Value = new decimal(new int[] { 25, 0, 0, 0 });
			this.numPort.ValueChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(40, 180);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(130, 20);
			this.lblUser.Text = "Username:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(180, 176);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(300, 20);
			this.txtUser.TabIndex = 6;
			this.txtUser.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(40, 208);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(130, 20);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(180, 204);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(300, 20);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblRecipients
			// 
			this.lblRecipients.Location = new System.Drawing.Point(40, 240);
			this.lblRecipients.Name = "lblRecipients";
			this.lblRecipients.Size = new System.Drawing.Size(130, 20);
			this.lblRecipients.Text = "Recipients:";
			// 
			// txtRecipient
			// 
			this.txtRecipient.Location = new System.Drawing.Point(180, 236);
			this.txtRecipient.Name = "txtRecipient";
			this.txtRecipient.Size = new System.Drawing.Size(220, 20);
			this.txtRecipient.TabIndex = 8;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(408, 234);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 9;
			this.btnAdd.Text = "Add";
			this.toolTip1.SetToolTip(this.btnAdd, "Add the email address to the recipients");
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// lstRecipients
			// 
			this.lstRecipients.Location = new System.Drawing.Point(180, 264);
			this.lstRecipients.Name = "lstRecipients";
			this.lstRecipients.Size = new System.Drawing.Size(220, 82);
			this.lstRecipients.TabIndex = 10;
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(408, 264);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.TabIndex = 11;
			this.btnRemove.Text = "Remove";
			this.toolTip1.SetToolTip(this.btnRemove, "Remove the selected recipient");
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lblAlerts
			// 
			this.lblAlerts.AutoSize = true;
			this.lblAlerts.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAlerts.Location = new System.Drawing.Point(28, 360);
			this.lblAlerts.Name = "lblAlerts";
			this.lblAlerts.Text = "Send an email";
			// 
			// chkComplete
			// 
			this.chkComplete.Location = new System.Drawing.Point(40, 384);
			this.chkComplete.Name = "chkComplete";
			this.chkComplete.Size = new System.Drawing.Size(480, 20);
			this.chkComplete.TabIndex = 12;
			this.chkComplete.Text = "When a scan has completed";
			this.chkComplete.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// chkLicense
			// 
			this.chkLicense.Location = new System.Drawing.Point(40, 408);
			this.chkLicense.Name = "chkLicense";
			this.chkLicense.Size = new System.Drawing.Size(480, 20);
			this.chkLicense.TabIndex = 13;
			this.chkLicense.Text = "When the install count for the software has exceeded the license";
			this.chkLicense.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// chkStandard
			// 
			this.chkStandard.Location = new System.Drawing.Point(40, 432);
			this.chkStandard.Name = "chkStandard";
			this.chkStandard.Size = new System.Drawing.Size(480, 20);
			this.chkStandard.TabIndex = 14;
			this.chkStandard.Text = "When defined standards have been breached";
			this.chkStandard.CheckedChanged += new System.EventHandler(this.Details_Changed);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.Location = new System.Drawing.Point(28, 488);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 16;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(472, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 17;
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
			this.lblNotSaved.Location = new System.Drawing.Point(104, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.TabIndex = 18;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// ucEmailAlerts
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.chkEnabled);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.numPort);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblRecipients);
			this.Controls.Add(this.txtRecipient);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lstRecipients);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblAlerts);
			this.Controls.Add(this.chkComplete);
			this.Controls.Add(this.chkLicense);
			this.Controls.Add(this.chkStandard);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Name = "ucEmailAlerts";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Events

		private void Details_Changed(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Switching alerts on or off counts as an edit, as well as enabling or disabling the mail
		/// details.
		/// </summary>
		private void chkEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			string strRecipient = txtRecipient.Text.Trim();
			if (strRecipient.Length == 0 || lstRecipients.Items.Contains(strRecipient))
				return;

			lstRecipients.Items.Add(strRecipient);
			txtRecipient.Clear();
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			// With nothing selected, the button does nothing.
			if (lstRecipients.SelectedIndex < 0)
				return;

			lstRecipients.Items.RemoveAt(lstRecipients.SelectedIndex);
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// In the wizard this button is "Back" and moves the wizard back without reloading.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			if (m_frmMain.IsInWizard == true)
			{
				// Back from the mail step leaves the wizard; nothing is saved, so the page must
				// not count as having unapplied changes.
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
				m_frmMain.WizardBack();
				return;
			}
			// Outside the wizard, this discards edits by reloading from the database.
			RefreshDetails();
		}

		/// <summary>
		/// The dirty flag is cleared before leaving, so the page does not report unapplied changes
		/// for a wizard that was abandoned.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			btnApply.Enabled = false;
			lblNotSaved.Visible = false;
			m_frmMain.CancelWizard();
		}

		/// <summary>
		/// Saves the whole EMAIL_ group (SetEmailSettings replaces it). In the wizard this button
		/// is "Next": it saves, then moves the wizard on.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Saving email settings...");

				// The list holds one row per recipient, in list order. For example, two recipients
				// give 5 + 2 + 3 = 10 rows.
				ArrayList arrSettings = new ArrayList();
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_ALERTS", chkEnabled.Checked ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_SERVER", txtServer.Text.Trim()));
				// NumericUpDown here holds whole numbers from 1 to 65535, so the cast loses
				// nothing.
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_PORT", ((int)numPort.Value).ToString()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_USER", txtUser.Text.Trim()));
				// This produces the encrypted form that RefreshDetails decrypts on load.
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_PASSWORD", global::solvoDor.Encryption.Encrypt(txtPassword.Text)));
				foreach (string strRecipient in lstRecipients.Items)
				{
					arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_RECIPIENT", strRecipient));
				}
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_COMPLETE", chkComplete.Checked ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_LICENSE", chkLicense.Checked ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EMAIL_STANDARD", chkStandard.Checked ? "Y" : "N"));

				if (MainApp.Database.SetEmailSettings(arrSettings))
				{
					// Tells the main form that settings changed.
					m_frmMain.DataChanged(DataChangeTypes.Settings);
					if (m_frmMain.IsInWizard == false)
					{
						iQMessageBox.Show(m_frmMain, "Email settings saved successfully", "Email settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					m_frmMain.SetStatusBarText("Email settings saved successfully");

					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
					// The wizard moves on only after a successful save; a failure or exception
					// keeps it on this step.
					if (m_frmMain.IsInWizard == true)
						m_frmMain.WizardNext();
				}
				else
				{
					// Apply stays on, so the edits remain pending and can be retried.
					iQMessageBox.Show(m_frmMain, "Failed to save the email settings", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the email settings");
				}
			}
			catch (Exception ex)
			{
				// An exception leaves Apply as it was, so the edits stay pending.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the email settings: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				m_frmMain.SetStatusBarText("Email save failed: " + ex.Message);
			}
			finally
			{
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

		internal override void BeforeDisplay()
		{
			// Coming back after the wizard ended (cancelled or moved back out) drops whatever was
			// left unsaved there.
			bool bLeftWizard = (m_frmMain.IsInWizard == false && btnApply.Text == "Next");

			// The captions are updated only after bLeftWizard is computed, because that test reads
			// the caption left over from the previous display.
			btnApply.Text = m_frmMain.IsInWizard ? "Next" : "Apply";
			btnReset.Text = m_frmMain.IsInWizard ? "Back" : "Reset";
			lblNotSaved.Text = m_frmMain.IsInWizard ? "Please click 'Next' to save changes" : "Changes have not yet been applied ";
			btnCancel.Visible = m_frmMain.IsInWizard;

			// Otherwise, edits not yet saved stay on the page between displays.
			if (bLeftWizard || m_hashChanged.ContainsKey(DataChangeTypes.Site) || m_hashChanged.ContainsKey(DataChangeTypes.Sites) || m_hashChanged.ContainsKey(DataChangeTypes.Settings))
			{
				RefreshDetails();
			}
		}

		internal override void AfterDisplay()
		{
			// In the wizard "Next" is always available: the mail step may be left as it is.
			if (m_frmMain.IsInWizard == true)
			{
				btnApply.Enabled = true;
			}
			// SwapButtons runs after the captions are set, so Next and Back end up in their wizard
			// order.
			SwapButtons();
		}

		/// <summary>
		/// Puts "Next" to the right of "Back" in the wizard, and back again outside it, as
		/// ucCredentials does.
		/// </summary>
		internal void SwapButtons()
		{
			// The positions decide the swap. Apply starts at 384 and Reset at 472. Entering the
			// wizard moves Next to 472 and Back to 384, and leaving swaps them back. A second call
			// in the same mode does nothing.
			if (btnApply.Left < btnReset.Left)
			{
				if (m_frmMain.IsInWizard == true)
				{
					int leftApply = btnApply.Left;
					btnApply.Left = btnReset.Left;
					btnReset.Left = leftApply;
				}
			}
			else
			{
				if (m_frmMain.IsInWizard == false)
				{
					int leftApply = btnReset.Left;
					btnReset.Left = btnApply.Left;
					btnApply.Left = leftApply;
				}
			}
		}

		#endregion
	}
}
