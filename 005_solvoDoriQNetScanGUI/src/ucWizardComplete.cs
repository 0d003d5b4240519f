using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Setup wizard step "Completed": the settings are saved, and Next goes on to the first scan
	/// (or to the site servers when the current site has no server).
	/// </summary>
	public class ucWizardComplete : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblText;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private Infragistics.Win.Misc.UltraButton btnBack;
		private Infragistics.Win.Misc.UltraButton btnNext;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		private frmMain m_frmMain = null;

		#endregion Variables

		#region Constructor

		public ucWizardComplete(frmMain MainForm)
		{
			InitializeComponent();

			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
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
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblHeading = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblText = new System.Windows.Forms.Label();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.btnBack = new Infragistics.Win.Misc.UltraButton();
			this.btnNext = new Infragistics.Win.Misc.UltraButton();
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
			this.lblTitle.Text = "Setup Complete";
			//
			// lblHeading
			//
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(472, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "The email alerts and the login credentials have been set up.";
			//
			// picTitle
			//
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabStop = false;
			//
			// lblLine
			//
			this.lblLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.Location = new System.Drawing.Point(28, 72);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(512, 2);
			//
			// lblText
			//
			this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblText.Location = new System.Drawing.Point(68, 92);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(472, 120);
			this.lblText.TabIndex = 2;
			this.lblText.Text = "iQNetScan is now ready to scan the computers of the current site.\n\n" +
				"Click Next to perform your first scan. If no scanning server belongs to the current site yet, " +
				"you will first be asked to add a server to the site.\n\n" +
				"Click Back to change the login credentials, or Cancel to leave the wizard.";
			//
			// btnCancel
			//
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.Location = new System.Drawing.Point(28, 488);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnBack
			//
			this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBack.Location = new System.Drawing.Point(384, 488);
			this.btnBack.Name = "btnBack";
			this.btnBack.TabIndex = 4;
			this.btnBack.Text = "Back";
			this.toolTip1.SetToolTip(this.btnBack, "Go back to the previous step");
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			//
			// btnNext
			//
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.Location = new System.Drawing.Point(472, 488);
			this.btnNext.Name = "btnNext";
			this.btnNext.TabIndex = 3;
			this.btnNext.Text = "Next";
			this.toolTip1.SetToolTip(this.btnNext, "Go on to the next step");
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			//
			// ucWizardComplete
			//
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Name = "ucWizardComplete";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Setup Complete";
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		#region Wizard Buttons

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				m_frmMain.WizardNext();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			try
			{
				m_frmMain.WizardBack();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_frmMain.CancelWizard();
		}

		#endregion Wizard Buttons
	}
}
