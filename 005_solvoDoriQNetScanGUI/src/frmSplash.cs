using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Login form shown first by MainApp.Main: the service host, the service password and an
	/// optional new password. OK runs MainApp.Login, which reads the values back from this form
	/// and closes it once the main window is built.
	/// </summary>
	public class frmSplash : System.Windows.Forms.Form
	{
		#region Variables

		// The one splash of the program, so the static SetStatusText can reach its label.
		private static frmSplash m_frmInstance = null;

		private bool m_bPressedOK = false;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHost;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblNewPassword;
		private System.Windows.Forms.Label lblStatus;
		internal System.Windows.Forms.TextBox txtHost;
		internal System.Windows.Forms.TextBox txtPassword;
		internal System.Windows.Forms.TextBox txtNewPassword;
		private System.Windows.Forms.CheckBox chkChangePassword;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		#endregion Variables

		#region Constructor

		public frmSplash()
		{
			InitializeComponent();

			m_frmInstance = this;

			// The host last logged in to, as MainApp.Login saves it; localhost the first time.
			string strHost = "localhost";
			try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\solvoDor\iQNetScan 6.0\Settings");
				if(key != null)
				{
					strHost = global::iQNetScan.DAL.Utils.GetString(key.GetValue("Last Server", "localhost"));
					key.Close();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			txtHost.Text = strHost;
		}

		#endregion Constructor

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblHost = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblNewPassword = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtNewPassword = new System.Windows.Forms.TextBox();
			this.chkChangePassword = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(16, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "iQNetScan 6";
			// 
			// lblHost
			// 
			this.lblHost.Location = new System.Drawing.Point(16, 56);
			this.lblHost.Name = "lblHost";
			this.lblHost.Size = new System.Drawing.Size(120, 20);
			this.lblHost.TabIndex = 1;
			this.lblHost.Text = "Service host:";
			// 
			// txtHost
			// 
			this.txtHost.Location = new System.Drawing.Point(140, 54);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(220, 20);
			this.txtHost.TabIndex = 2;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(16, 88);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(120, 20);
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(140, 86);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(220, 20);
			this.txtPassword.TabIndex = 4;
			// 
			// chkChangePassword
			// 
			this.chkChangePassword.Location = new System.Drawing.Point(140, 114);
			this.chkChangePassword.Name = "chkChangePassword";
			this.chkChangePassword.Size = new System.Drawing.Size(220, 20);
			this.chkChangePassword.TabIndex = 5;
			this.chkChangePassword.Text = "Change password";
			this.chkChangePassword.CheckedChanged += new System.EventHandler(this.chkChangePassword_CheckedChanged);
			// 
			// lblNewPassword
			// 
			this.lblNewPassword.Location = new System.Drawing.Point(16, 142);
			this.lblNewPassword.Name = "lblNewPassword";
			this.lblNewPassword.Size = new System.Drawing.Size(120, 20);
			this.lblNewPassword.TabIndex = 6;
			this.lblNewPassword.Text = "New password:";
			this.lblNewPassword.Visible = false;
			// 
			// txtNewPassword
			// 
			this.txtNewPassword.Location = new System.Drawing.Point(140, 140);
			this.txtNewPassword.Name = "txtNewPassword";
			this.txtNewPassword.PasswordChar = '*';
			this.txtNewPassword.Size = new System.Drawing.Size(220, 20);
			this.txtNewPassword.TabIndex = 7;
			this.txtNewPassword.Visible = false;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 176);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(344, 20);
			this.lblStatus.TabIndex = 8;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(200, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(285, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 24);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmSplash
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.ClientSize = new System.Drawing.Size(376, 246);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHost);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.chkChangePassword);
			this.Controls.Add(this.lblNewPassword);
			this.Controls.Add(this.txtNewPassword);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSplash";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "iQNetScan 6 - Login";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties

		/// <summary>
		/// Set when OK starts a login; MainApp puts it back to false when the login stops early.
		/// </summary>
		public bool PressedOK
		{
			get { return m_bPressedOK; }
			set { m_bPressedOK = value; }
		}

		public string ServiceHost
		{
			get { return txtHost.Text; }
		}

		public string Password
		{
			get { return txtPassword.Text; }
		}

		public string NewPassword
		{
			get { return txtNewPassword.Text; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Shows a login step on the splash. frmMain's constructor calls it too; once the splash
		/// is closed (or before it exists) the text goes nowhere.
		/// </summary>
		public static void SetStatusText(string Text)
		{
			try
			{
				if(m_frmInstance != null && m_frmInstance.IsDisposed == false)
				{
					m_frmInstance.lblStatus.Text = Text;
					// The login runs on the UI thread, so the label is painted now.
					m_frmInstance.lblStatus.Refresh();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		/// <summary>
		/// Locks the inputs while a login runs and frees them again afterwards.
		/// </summary>
		public void EnableControls(bool Enable)
		{
			txtHost.Enabled = Enable;
			txtPassword.Enabled = Enable;
			chkChangePassword.Enabled = Enable;
			txtNewPassword.Enabled = Enable;
			btnOK.Enabled = Enable;
			btnCancel.Enabled = Enable;
			this.Cursor = Enable ? Cursors.Default : Cursors.WaitCursor;
		}

		/// <summary>
		/// Tells the user that a newer version of the product exists and opens its download page
		/// if the user wants it.
		/// </summary>
		public void OfferDownload(string Product, string URL, string Comment)
		{
			string strText = "A newer version of " + Product + " is available.\n\n";
			if(Comment != null && Comment.Length > 0)
			{
				strText += Comment + "\n\n";
			}
			strText += "Would you like to download it now?";

			if(iQMessageBox.Show(this, strText, "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				try
				{
					Process.Start(URL);
				}
				catch(Exception ex)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					iQMessageBox.Show(this, "Unable to open " + URL + ": " + ex.Message, "Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		#endregion Methods

		#region Events

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			PressedOK = true;
			MainApp.Login();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The new password box shows only when asked for; MainApp.Login changes the password
		/// exactly when it is visible.
		/// </summary>
		private void chkChangePassword_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNewPassword.Visible = chkChangePassword.Checked;
			txtNewPassword.Visible = chkChangePassword.Checked;
		}

		protected override void OnClosed(EventArgs e)
		{
			if(m_frmInstance == this)
			{
				m_frmInstance = null;
			}
			base.OnClosed(e);
		}

		#endregion Events
	}
}
