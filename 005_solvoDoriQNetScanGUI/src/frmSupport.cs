/*
 * Sends the user's support message to the service through ServiceCommunications.SendSupportEmail
 * when Send is clicked. The reply address, the message text and the log-attachment choice all go
 * with it. The dialog closes with OK only when that call reports success. A thrown exception is
 * traced and treated like a refusal: the error box appears and the dialog stays open with the
 * typed text, so the user can try again. Cancel closes it through CancelButton.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Help:Support dialog: the service mails the user's message (and, if asked, its log file) to
	/// support, with the given address to reply to.
	/// </summary>
	public class frmSupport : System.Windows.Forms.Form
	{
		#region Variables

		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblReply;
		private System.Windows.Forms.TextBox txtReply;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.CheckBox chkAttachLog;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		#endregion Variables

		#region Constructor

		public frmSupport()
		{
			InitializeComponent();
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
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblReply = new System.Windows.Forms.Label();
			this.txtReply = new System.Windows.Forms.TextBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.chkAttachLog = new System.Windows.Forms.CheckBox();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(416, 32);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "Describe your problem or question. The iQNetScan 6 service sends it to support by e-mail.";
			// 
			// lblReply
			// 
			this.lblReply.Location = new System.Drawing.Point(12, 54);
			this.lblReply.Name = "lblReply";
			this.lblReply.Size = new System.Drawing.Size(140, 20);
			this.lblReply.TabIndex = 1;
			this.lblReply.Text = "Your e-mail address:";
			// 
			// txtReply
			// 
			this.txtReply.Location = new System.Drawing.Point(156, 52);
			this.txtReply.Name = "txtReply";
			this.txtReply.Size = new System.Drawing.Size(272, 20);
			this.txtReply.TabIndex = 2;
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 84);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(140, 20);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "Message:";
			// 
			// txtMessage
			// 
			this.txtMessage.AcceptsReturn = true;
			this.txtMessage.Location = new System.Drawing.Point(12, 106);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtMessage.Size = new System.Drawing.Size(416, 180);
			this.txtMessage.TabIndex = 4;
			// 
			// chkAttachLog
			// 
			this.chkAttachLog.Checked = true;
			this.chkAttachLog.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAttachLog.Location = new System.Drawing.Point(12, 294);
			this.chkAttachLog.Name = "chkAttachLog";
			this.chkAttachLog.Size = new System.Drawing.Size(300, 20);
			this.chkAttachLog.TabIndex = 5;
			this.chkAttachLog.Text = "Attach the service log file";
			// 
			// btnSend
			// 
			this.btnSend.Location = new System.Drawing.Point(272, 324);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(75, 24);
			this.btnSend.TabIndex = 6;
			this.btnSend.Text = "Send";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(353, 324);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// frmSupport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(440, 360);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblReply);
			this.Controls.Add(this.txtReply);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.chkAttachLog);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSupport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iQNetScan 6 Support";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Events

		private void btnSend_Click(object sender, System.EventArgs e)
		{
			// Starts false so that an exception inside the call falls through to the error message
			// below.
			bool bSent = false;

			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Only the reply address is trimmed; the message goes as typed, including line
				// breaks, because the box accepts Return.
				bSent = ServiceCommunications.SendSupportEmail(txtReply.Text.Trim(), txtMessage.Text, chkAttachLog.Checked);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Reset in finally so the busy cursor never outlives a failed call.
				this.Cursor = Cursors.Default;
			}

			if(bSent)
			{
				iQMessageBox.Show(this, "Your support request has been sent.", "Support request sent", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Set before Close so the caller of ShowDialog sees OK rather than Cancel.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				iQMessageBox.Show(this, "The support request could not be sent. Please check that the service is running and its e-mail settings are correct.", "Support request not sent", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion Events
	}
}
