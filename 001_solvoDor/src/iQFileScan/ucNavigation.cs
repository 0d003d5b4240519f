/*
 * Builds four bold link labels placed 24 pixels apart, and routes every click through one handler
 * that passes the clicked link's Tag to Display on the owning iQFileScan.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// The plug-in's navigation: one link per page the user starts from; each link's Tag names
	/// the page.
	/// </summary>
	internal class ucNavigation : UserControl
	{
		private iQFileScan m_fs;
		private System.Windows.Forms.LinkLabel lnkWelcome;
		private System.Windows.Forms.LinkLabel lnkTemplates;
		private System.Windows.Forms.LinkLabel lnkSetupScan;
		private System.Windows.Forms.LinkLabel lnkResults;

		internal ucNavigation(iQFileScan fs)
		{
			m_fs = fs;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lnkWelcome = new System.Windows.Forms.LinkLabel();
			this.lnkTemplates = new System.Windows.Forms.LinkLabel();
			this.lnkSetupScan = new System.Windows.Forms.LinkLabel();
			this.lnkResults = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			InitLink(this.lnkWelcome, "lnkWelcome", "Welcome", "Welcome", 16, 0);
			InitLink(this.lnkTemplates, "lnkTemplates", "Templates", "Template", 40, 1);
			InitLink(this.lnkSetupScan, "lnkSetupScan", "Setup Scan", "SetupScan", 64, 2);
			InitLink(this.lnkResults, "lnkResults", "Results", "Results", 88, 3);
			// 
			// ucNavigation
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lnkWelcome);
			this.Controls.Add(this.lnkTemplates);
			this.Controls.Add(this.lnkSetupScan);
			this.Controls.Add(this.lnkResults);
			this.Name = "ucNavigation";
			this.Size = new System.Drawing.Size(160, 120);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Text is what the user sees and page is what Display receives, so the two can differ: the
		/// Templates link sends "Template".
		/// </summary>
		private void InitLink(LinkLabel link, string name, string text, string page, int top, int tabIndex)
		{
			link.AutoSize = true;
			link.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			link.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			link.Location = new System.Drawing.Point(12, top);
			link.Name = name;
			link.TabIndex = tabIndex;
			link.TabStop = true;
			link.Tag = page;
			link.Text = text;
			link.Click += new System.EventHandler(this.LinkClicked);
		}

		private void LinkClicked(object sender, System.EventArgs e)
		{
			m_fs.Display(((Control)sender).Tag.ToString());
		}
	}
}
