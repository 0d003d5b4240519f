/*
 * A settings page that shows the database details the application holds, lets the user edit them,
 * test a connection with them and send them to the service. The constructor fills the fields
 * through RefreshDetails. Every edit of the combo or a text box runs Details_Changed, which turns
 * on Apply and the unsaved-changes label. A successful Apply or a Reset turns both off again.
 * Apply's enabled state is the page's only record of pending edits, and HasUnappliedChanges
 * reports it. The combo's item index is also used as an index into m_strTypes, so the two lists
 * must keep the same order.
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
	/// Data storage settings: the database the service uses, as MainApp read it at login.
	/// </summary>
	public class ucDatabase : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.Label lblDatabase;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.TextBox txtDatabase;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtPassword;
		private Infragistics.Win.Misc.UltraButton btnTest;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The owner of every message box and the target of status bar text. It is set once by the
		/// constructor and used without a null check by the click handlers.
		/// </summary>
		private frmMain m_frmMain = null;

		/// <summary>
		/// The type names iQDatabase accepts, in the order of the combo's items.
		/// </summary>
		private static readonly string[] m_strTypes = new string[] { "MYSQL", "SQLSERVER", "ORACLE" };

		/// <summary>
		/// RefreshDetails runs last because it writes to the controls that InitializeComponent
		/// creates.
		/// </summary>
		public ucDatabase(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;
			this.Tag = "iQNetScan Data Storage";

			m_frmMain = MainForm;

			RefreshDetails();
		}

		#region Load

		/// <summary>
		/// Shows MainApp.DatabaseSettings: [0] type, [1] server, [2] database, [3] user, [4] the
		/// encrypted password. A type not in the list (e.g. "FILE") leaves the combo unselected.
		/// </summary>
		private void RefreshDetails()
		{
			// Clearing first means that a missing or short settings list, or an exception part-way
			// through, leaves blank fields rather than leftovers from an earlier load.
			cboType.SelectedIndex = -1;
			txtServer.Text = "";
			txtDatabase.Text = "";
			txtUser.Text = "";
			txtPassword.Text = "";

			try
			{
				ArrayList alSettings = MainApp.DatabaseSettings;
				// A null list or one with fewer than five entries counts as no settings, and the
				// fields stay blank.
				if (alSettings != null && alSettings.Count >= 5)
				{
					// The stored type is upper-cased before the lookup. For example, "sqlserver"
					// becomes "SQLSERVER", which is index 1 and selects "SQL Server".
					cboType.SelectedIndex = Array.IndexOf(m_strTypes, alSettings[0].ToString().ToUpper());
					txtServer.Text = alSettings[1].ToString();
					txtDatabase.Text = alSettings[2].ToString();
					txtUser.Text = alSettings[3].ToString();
					// The text box holds the plain password; btnApply_Click encrypts it again
					// before sending it.
					txtPassword.Text = global::solvoDor.Encryption.Decrypt(alSettings[4].ToString());
				}
			}
			catch (Exception ex)
			{
				// Errors are only traced; the user just sees blank or partly filled fields.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Filling the controls fires their changed handlers; undo that here.
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
			}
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
			this.lblType = new System.Windows.Forms.Label();
			this.lblServer = new System.Windows.Forms.Label();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.lblUser = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtDatabase = new System.Windows.Forms.TextBox();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnTest = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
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
			this.lblTitle.Text = "Data Storage";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 44);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page is used to specify the data storage platform used by the iQNetScan service. A change takes effect once the service and this application are restarted.";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(40, 104);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(130, 20);
			this.lblType.Text = "Platform:";
			// 
			// cboType
			// 
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboType.Items.AddRange(new object[] { "MySQL", "SQL Server", "Oracle" });
			this.cboType.Location = new System.Drawing.Point(180, 100);
			this.cboType.Name = "cboType";
			this.cboType.Size = new System.Drawing.Size(300, 21);
			this.cboType.TabIndex = 3;
			this.cboType.SelectedIndexChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(40, 136);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(130, 20);
			this.lblServer.Text = "Server:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(180, 132);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(300, 20);
			this.txtServer.TabIndex = 4;
			this.txtServer.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblDatabase
			// 
			this.lblDatabase.Location = new System.Drawing.Point(40, 168);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(130, 20);
			this.lblDatabase.Text = "Database:";
			// 
			// txtDatabase
			// 
			this.txtDatabase.Location = new System.Drawing.Point(180, 164);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(300, 20);
			this.txtDatabase.TabIndex = 5;
			this.txtDatabase.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(40, 200);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(130, 20);
			this.lblUser.Text = "Username:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(180, 196);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(300, 20);
			this.txtUser.TabIndex = 6;
			this.txtUser.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(40, 232);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(130, 20);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(180, 228);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(300, 20);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.TextChanged += new System.EventHandler(this.Details_Changed);
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(180, 264);
			this.btnTest.Name = "btnTest";
			this.btnTest.TabIndex = 8;
			this.btnTest.Text = "Test";
			this.toolTip1.SetToolTip(this.btnTest, "Test a connection to the data storage platform");
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 9;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 10;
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
			this.lblNotSaved.TabIndex = 11;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// ucDatabase
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.cboType);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.txtDatabase);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnReset);
			this.Name = "ucDatabase";
			this.Size = new System.Drawing.Size(564, 528);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Events

		/// <summary>
		/// This is the shared handler for the combo and all four text boxes. It also fires while
		/// RefreshDetails fills them, which is why RefreshDetails clears the flags afterwards.
		/// </summary>
		private void Details_Changed(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Discards edits by reloading from MainApp.DatabaseSettings, which also clears the pending
		/// state.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();
		}

		/// <summary>
		/// Tests the details typed, with the same messages MainApp.Login shows.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			// A type must be chosen first, since m_strTypes[-1] would throw.
			if (cboType.SelectedIndex < 0)
			{
				iQMessageBox.Show(m_frmMain, "Please select a data storage platform", "No platform", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The finally block restores the cursor even when the test throws.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Testing data storage platform...");
				string strMessage;
				// Server, database and user are trimmed, but the password is passed exactly as
				// typed, so any spaces in it are kept.
				int iErrorCode = global::iQNetScan.DAL.iQDatabase.TestConneciton(m_strTypes[cboType.SelectedIndex],
					txtServer.Text.Trim(),
					txtDatabase.Text.Trim(),
					txtUser.Text.Trim(),
					txtPassword.Text,
					out strMessage);
				// 0 connected, 1 connection failed, 2 not configured for the product, 3 error.
				switch (iErrorCode)
				{
					case 0:
						iQMessageBox.Show(m_frmMain, "Data storage platform test successful", "Connection Succeeded", MessageBoxButtons.OK, MessageBoxIcon.Information);
						m_frmMain.SetStatusBarText("Data storage platform test successful");
						break;
					case 1:
						iQMessageBox.Show(m_frmMain, "Failed to connect to data storage platform: " + strMessage, "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
						m_frmMain.SetStatusBarText("Failed to connect to data storage platform");
						break;
					case 2:
						iQMessageBox.Show(m_frmMain, "Selected data storage platform is not configured for iQNetScan 6", "Platform not configured", MessageBoxButtons.OK, MessageBoxIcon.Error);
						m_frmMain.SetStatusBarText("Data storage platform is not configured");
						break;
					// Any code beyond 0, 1 and 2 also lands here.
					default:
						iQMessageBox.Show(m_frmMain, "Unexpected error testing data storage platform: " + strMessage, "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						m_frmMain.SetStatusBarText("Unexpected error testing data storage platform");
						break;
				}
			}
			catch (Exception ex)
			{
				// An exception from the test call is logged and shown as a failed connection.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to connect to data storage platform: " + ex.Message, "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the details to the service, which writes them to its configuration. The service
		/// opens its database only at start up and this application at login, so both must be
		/// restarted to use the new data storage.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// This is the same guard as in btnTest_Click, for the same index reason.
			if (cboType.SelectedIndex < 0)
			{
				iQMessageBox.Show(m_frmMain, "Please select a data storage platform", "No platform", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			this.Cursor = Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Saving data storage settings...");
				// The password is encrypted here, the same form that RefreshDetails decrypts from
				// entry [4].
				if (ServiceCommunications.SetDatabaseConnection(m_strTypes[cboType.SelectedIndex],
					txtServer.Text.Trim(),
					txtDatabase.Text.Trim(),
					txtUser.Text.Trim(),
					global::solvoDor.Encryption.Encrypt(txtPassword.Text)))
				{
					// Only a true return clears the pending state. On false or an exception, Apply
					// stays on, so the user can retry and HasUnappliedChanges keeps returning
					// true.
					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
					m_frmMain.SetStatusBarText("Data storage settings saved successfully");
					iQMessageBox.Show(m_frmMain, "Data storage settings saved successfully.\nThe iQNetScan 6 service and this application must be restarted to use the new data storage.", "Data storage settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					m_frmMain.SetStatusBarText("Failed to save the data storage settings");
					iQMessageBox.Show(m_frmMain, "Failed to save the data storage settings, please check the service is running", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the data storage settings: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				m_frmMain.SetStatusBarText("Data storage save failed: " + ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		/// <summary>
		/// Apply's enabled state is the dirty flag: any edit sets it, and loading, Reset or a
		/// successful Apply clears it.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			return btnApply.Enabled;
		}
	}
}
