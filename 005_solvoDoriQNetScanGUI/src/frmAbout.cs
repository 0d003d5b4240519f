using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Modal frame for a page that opens as a dialog (Help:About shows ucAbout,
	/// Service:ServerSettings shows ucServerSettings). The caller sets Text and calls ShowDialog.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		#region Variables

		private System.Windows.Forms.Panel panContent;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Button btnClose;
		private System.ComponentModel.Container components = null;

		// The page belongs to frmMain and is shown again by the next dialog.
		private Control m_ctlContent = null;

		#endregion Variables

		#region Constructor

		public frmAbout(Control Content)
		{
			InitializeComponent();

			m_ctlContent = Content;
			// The page's own size, read before docking it into the panel resizes it.
			this.ClientSize = new Size(m_ctlContent.Width, m_ctlContent.Height + panButtons.Height);
			m_ctlContent.Dock = DockStyle.Fill;
			panContent.Controls.Add(m_ctlContent);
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
			this.panContent = new System.Windows.Forms.Panel();
			this.panButtons = new System.Windows.Forms.Panel();
			this.btnClose = new System.Windows.Forms.Button();
			this.panButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panContent
			// 
			this.panContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panContent.Name = "panContent";
			this.panContent.TabIndex = 0;
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btnClose);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(564, 40);
			this.panButtons.TabIndex = 1;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(477, 8);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 24);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			// 
			// frmAbout
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(564, 528);
			this.Controls.Add(this.panContent);
			this.Controls.Add(this.panButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About iQNetScan 6";
			this.panButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events

		/// <summary>
		/// Hands the page back free of this dialog, so disposing the dialog never disposes it.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			panContent.Controls.Remove(m_ctlContent);
			base.OnClosed(e);
		}

		#endregion Events
	}
}
