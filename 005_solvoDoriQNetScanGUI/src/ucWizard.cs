/*
 * Holds the panel that explains the setup wizard's current step: a fixed title, a step heading and
 * a text area, with an options note docked at the bottom. Each Show method puts its own heading
 * and instructions into the two labels through ShowText, and the caller picks which one to call as
 * the wizard moves on. OptionsAreVisible hides or shows the bottom note. No state is kept apart
 * from what the labels show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Shown in the navigation panel while the setup wizard runs, in place of the explorer bar.
	/// It explains the current wizard step; the pages themselves carry the Back, Next and Cancel
	/// buttons.
	/// </summary>
	public class ucWizard : System.Windows.Forms.UserControl
	{
		#region Variables

		private System.Windows.Forms.Label lblWizard;
		private System.Windows.Forms.Label lblStep;
		private System.Windows.Forms.Label lblText;
		/// <summary>
		/// Docked to the bottom and holding lblOptions, so hiding it lets lblText, which is docked
		/// to fill, take the freed space.
		/// </summary>
		private System.Windows.Forms.Panel panOptions;
		private System.Windows.Forms.Label lblOptions;
		private System.ComponentModel.Container components = null;

		#endregion Variables

		#region Constructor

		public ucWizard()
		{
			InitializeComponent();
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
			this.lblWizard = new System.Windows.Forms.Label();
			this.lblStep = new System.Windows.Forms.Label();
			this.lblText = new System.Windows.Forms.Label();
			this.panOptions = new System.Windows.Forms.Panel();
			this.lblOptions = new System.Windows.Forms.Label();
			this.panOptions.SuspendLayout();
			this.SuspendLayout();
			//
			// lblWizard
			//
			this.lblWizard.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblWizard.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblWizard.Name = "lblWizard";
			this.lblWizard.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
			this.lblWizard.Size = new System.Drawing.Size(210, 32);
			this.lblWizard.Text = "Setup Wizard";
			//
			// lblStep
			//
			this.lblStep.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblStep.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStep.Name = "lblStep";
			this.lblStep.Padding = new System.Windows.Forms.Padding(8, 4, 8, 0);
			this.lblStep.Size = new System.Drawing.Size(210, 40);
			//
			// lblText
			//
			this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblText.Name = "lblText";
			this.lblText.Padding = new System.Windows.Forms.Padding(8, 4, 8, 0);
			//
			// lblOptions
			//
			this.lblOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblOptions.Name = "lblOptions";
			this.lblOptions.Padding = new System.Windows.Forms.Padding(8, 4, 8, 0);
			this.lblOptions.Text = "The wizard steps are: email alerts, login credentials, setup complete and perform scan. " +
				"Start it from the Welcome page.";
			//
			// panOptions
			//
			this.panOptions.Controls.Add(this.lblOptions);
			this.panOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panOptions.Name = "panOptions";
			this.panOptions.Size = new System.Drawing.Size(210, 80);
			//
			// ucWizard
			//
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.panOptions);
			this.Controls.Add(this.lblStep);
			this.Controls.Add(this.lblWizard);
			this.Name = "ucWizard";
			this.Size = new System.Drawing.Size(210, 600);
			this.panOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		#region Wizard Text

		/// <summary>
		/// Shows or hides the options area under the step text. frmMain hides it when the wizard
		/// starts and shows it again when the wizard is cancelled.
		/// </summary>
		internal bool OptionsAreVisible
		{
			get { return panOptions.Visible; }
			set { panOptions.Visible = value; }
		}

		/// <summary>
		/// Replaces the heading and the body together, so a step never shows the text of an earlier
		/// one.
		/// </summary>
		private void ShowText(string Step, string Text)
		{
			lblStep.Text = Step;
			lblText.Text = Text;
		}

		internal void ShowMailText()
		{
			ShowText("Step 1: Email Alerts",
				"Enter the mail server, its login and the address that alerts are sent to, and choose which events send an email.\n\n" +
				"Click Next to save the settings and go on to the login credentials, or Back to leave the wizard.");
		}

		internal void ShowCredentialsText()
		{
			ShowText("Step 2: Login Credentials",
				"Enter the default user name and password that iQNetScan uses to connect to the target computers. " +
				"Other credentials can be added for particular domains, groups or addresses.\n\n" +
				"Click Next to save them and continue.");
		}

		internal void ShowClearText()
		{
			ShowText("Step 3: Setup Complete",
				"The basic settings have been saved.\n\n" +
				"Click Next to perform your first scan, Back to change the credentials, or Cancel to leave the wizard.");
		}

		/// <summary>
		/// Unlike the others, this text has no step number; it covers a current site that has no
		/// scanning server.
		/// </summary>
		internal void ShowSitetext()
		{
			ShowText("Site Servers",
				"The current site has no scanning server. Move a server from the list of available servers to the site, " +
				"then click Next to save the site and continue to the scan.");
		}

		internal void ShowScanText()
		{
			ShowText("Step 4: Perform Scan",
				"Choose the computers or the group of computers to scan, then click Next to save the scan and start it.\n\n" +
				"The progress and the results are shown on the Scan Results page.");
		}

		#endregion Wizard Text
	}
}
