/*
 * Shows the reports menu: each report gets a bold title link with a description link under it.
 * Both links carry the same content key in their Tag, and a click on either one passes that key to
 * the main form's ShowContent.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>Reports menu page.</summary>
	public class ucReports : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.LinkLabel lnkResults;
		private System.Windows.Forms.LinkLabel lnkResultsText;
		private System.Windows.Forms.LinkLabel lnkFinancial;
		private System.Windows.Forms.LinkLabel lnkFinancialText;
		private System.Windows.Forms.LinkLabel lnkSoftware;
		private System.Windows.Forms.LinkLabel lnkSoftwareText;
		private System.Windows.Forms.LinkLabel lnkStandards;
		private System.Windows.Forms.LinkLabel lnkStandardsText;
		private System.Windows.Forms.LinkLabel lnkHTML;
		private System.Windows.Forms.LinkLabel lnkHTMLText;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Main form that receives the content key when a link is clicked.
		/// </summary>
		private frmMain m_frmMain = null;

		#endregion Variables

		#region Constructor

		public ucReports(frmMain MainForm)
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
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblHeading = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lnkResults = new System.Windows.Forms.LinkLabel();
			this.lnkResultsText = new System.Windows.Forms.LinkLabel();
			this.lnkFinancial = new System.Windows.Forms.LinkLabel();
			this.lnkFinancialText = new System.Windows.Forms.LinkLabel();
			this.lnkSoftware = new System.Windows.Forms.LinkLabel();
			this.lnkSoftwareText = new System.Windows.Forms.LinkLabel();
			this.lnkStandards = new System.Windows.Forms.LinkLabel();
			this.lnkStandardsText = new System.Windows.Forms.LinkLabel();
			this.lnkHTML = new System.Windows.Forms.LinkLabel();
			this.lnkHTMLText = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			//
			// lblTitle
			//
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Reports";
			//
			// lblHeading
			//
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(472, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page provides links to the iQNetScan reports. Click on a link below to go to the desired report.";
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
			// links
			//
			InitializeLink(this.lnkResults, this.lnkResultsText, 120, 2, "Reports:Results", "Scan Results",
				"View the scan history together with any active or pending scans.");
			InitializeLink(this.lnkFinancial, this.lnkFinancialText, 176, 4, "Reports:Financial", "Financial Report",
				"The financial report details the levels of over, or under-funding of software licenses.");
			InitializeLink(this.lnkSoftware, this.lnkSoftwareText, 232, 6, "Reports:Software", "Software License Report",
				"The software report details the software that has been discovered installed on the network.");
			InitializeLink(this.lnkStandards, this.lnkStandardsText, 288, 8, "Reports:Standards", "Standards Report",
				"The standards report details how the scanned computers meet the software standards applied to them.");
			InitializeLink(this.lnkHTML, this.lnkHTMLText, 344, 10, "Reports:HTML", "HTML Reports",
				"View the end of scan HTML reports.");
			//
			// ucReports
			//
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lnkHTML);
			this.Controls.Add(this.lnkHTMLText);
			this.Controls.Add(this.lnkStandards);
			this.Controls.Add(this.lnkStandardsText);
			this.Controls.Add(this.lnkSoftware);
			this.Controls.Add(this.lnkSoftwareText);
			this.Controls.Add(this.lnkFinancial);
			this.Controls.Add(this.lnkFinancialText);
			this.Controls.Add(this.lnkResults);
			this.Controls.Add(this.lnkResultsText);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Name = "ucReports";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Reports";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Lays out one task: a bold link with a description link under it, both carrying the page
		/// key in their Tag.
		/// </summary>
		private void InitializeLink(LinkLabel Link, LinkLabel LinkText, int Top, int TabIndex, string ContentID, string Title, string Description)
		{
			// Title and description are styled separately, but both are wired to the same
			// LinkClicked handler.
			Link.ActiveLinkColor = System.Drawing.Color.Blue;
			Link.AutoSize = true;
			Link.Cursor = System.Windows.Forms.Cursors.Hand;
			Link.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			Link.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			Link.Location = new System.Drawing.Point(68, Top);
			Link.TabIndex = TabIndex;
			Link.TabStop = true;
			Link.Tag = ContentID;
			Link.Text = Title;
			Link.VisitedLinkColor = System.Drawing.Color.Blue;
			Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);

			// The description is drawn in the normal text color and is underlined only on hover.
			LinkText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
			LinkText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			LinkText.Cursor = System.Windows.Forms.Cursors.Hand;
			LinkText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			LinkText.LinkColor = System.Drawing.SystemColors.ControlText;
			// The description sits 16 pixels below its title; callers space the pairs 56 pixels
			// apart, from 120 to 344.
			LinkText.Location = new System.Drawing.Point(68, Top + 16);
			LinkText.Size = new System.Drawing.Size(400, 28);
			// Callers step TabIndex by 2, so each title and its description tab in order without
			// sharing an index.
			LinkText.TabIndex = TabIndex + 1;
			LinkText.TabStop = true;
			LinkText.Tag = ContentID;
			LinkText.Text = Description;
			LinkText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			LinkText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
		}

		#endregion Component Designer generated code

		#region Misc Methods

		private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The Tag set in InitializeLink is passed as the content key, e.g.
				// "Reports:Financial" for both Financial Report links.
				m_frmMain.ShowContent(((Control)sender).Tag.ToString());
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		#endregion Misc Methods
	}
}
