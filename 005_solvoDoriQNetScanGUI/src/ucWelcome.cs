/*
 * Lets the user pick the current site and go to the main pages through pairs of links. The
 * constructor fills the site list. When the remembered site is missing, SetSite picks the default
 * site, writes its ID into MainApp.SiteID and reports a Site change through frmMain so that the
 * other pages reload. m_bRefreshing is raised whenever code changes the combo's selection, so
 * cboSite_ValueChanged reacts only to the user. Each link's Tag holds a page key, which
 * LinkClicked passes to frmMain.ShowContent.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Getting started page: links to the setup wizard and the main pages, and the choice of the
	/// current site.
	/// </summary>
	public class ucWelcome : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine1;
		private System.Windows.Forms.Label lblSite;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSite;
		private System.Windows.Forms.Label lblLine2;
		private System.Windows.Forms.LinkLabel lnkWizard;
		private System.Windows.Forms.LinkLabel lnkWizardText;
		private System.Windows.Forms.LinkLabel lnkSites;
		private System.Windows.Forms.LinkLabel lnkSitesText;
		private System.Windows.Forms.LinkLabel lnkCredentials;
		private System.Windows.Forms.LinkLabel lnkCredentialsText;
		private System.Windows.Forms.LinkLabel lnkPerformScan;
		private System.Windows.Forms.LinkLabel lnkPerformScanText;
		private System.Windows.Forms.LinkLabel lnkResults;
		private System.Windows.Forms.LinkLabel lnkResultsText;
		private System.Windows.Forms.LinkLabel lnkComputers;
		private System.Windows.Forms.LinkLabel lnkComputersText;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Used to report site changes, to set the status bar text and to show the page that a link
		/// names.
		/// </summary>
		private frmMain m_frmMain = null;
		// True while the site list is being filled, so the selection changes made by the code do
		// not switch the site.
		private bool m_bRefreshing = false;

		#endregion Variables

		#region Constructor

		public ucWelcome(frmMain MainForm)
		{
			InitializeComponent();

			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;

			RefreshDetails();

			// This page is built before the others, so a remembered site that no longer exists is
			// replaced by the default site before any other page loads its data.
			if(cboSite.SelectedItem == null)
				SetSite();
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
			this.lblLine1 = new System.Windows.Forms.Label();
			this.lblSite = new System.Windows.Forms.Label();
			this.cboSite = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.lblLine2 = new System.Windows.Forms.Label();
			this.lnkWizard = new System.Windows.Forms.LinkLabel();
			this.lnkWizardText = new System.Windows.Forms.LinkLabel();
			this.lnkSites = new System.Windows.Forms.LinkLabel();
			this.lnkSitesText = new System.Windows.Forms.LinkLabel();
			this.lnkCredentials = new System.Windows.Forms.LinkLabel();
			this.lnkCredentialsText = new System.Windows.Forms.LinkLabel();
			this.lnkPerformScan = new System.Windows.Forms.LinkLabel();
			this.lnkPerformScanText = new System.Windows.Forms.LinkLabel();
			this.lnkResults = new System.Windows.Forms.LinkLabel();
			this.lnkResultsText = new System.Windows.Forms.LinkLabel();
			this.lnkComputers = new System.Windows.Forms.LinkLabel();
			this.lnkComputersText = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			//
			// lblTitle
			//
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Welcome to iQNetScan";
			//
			// lblHeading
			//
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(472, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "Choose the site to work with, then run the setup wizard or click a link below to go to the desired page.";
			//
			// picTitle
			//
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabStop = false;
			//
			// lblLine1
			//
			this.lblLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine1.Location = new System.Drawing.Point(28, 72);
			this.lblLine1.Name = "lblLine1";
			this.lblLine1.Size = new System.Drawing.Size(512, 2);
			//
			// lblSite
			//
			this.lblSite.AutoSize = true;
			this.lblSite.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSite.Location = new System.Drawing.Point(68, 90);
			this.lblSite.Name = "lblSite";
			this.lblSite.TabIndex = 2;
			this.lblSite.Text = "Current site:";
			//
			// cboSite
			//
			this.cboSite.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboSite.Location = new System.Drawing.Point(168, 86);
			this.cboSite.Name = "cboSite";
			this.cboSite.Size = new System.Drawing.Size(240, 21);
			this.cboSite.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboSite.TabIndex = 3;
			this.cboSite.ValueChanged += new System.EventHandler(this.cboSite_ValueChanged);
			//
			// lblLine2
			//
			this.lblLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine2.Location = new System.Drawing.Point(28, 120);
			this.lblLine2.Name = "lblLine2";
			this.lblLine2.Size = new System.Drawing.Size(512, 2);
			//
			// links
			//
			InitializeLink(this.lnkWizard, this.lnkWizardText, 136, 4, "GettingStarted:Wizard", "Setup Wizard",
				"The setup wizard takes you through the email alerts, the login credentials and your first scan.");
			InitializeLink(this.lnkSites, this.lnkSitesText, 192, 6, "Sites:Site", "Sites",
				"Create and delete sites, and choose the scanning servers that belong to each site.");
			InitializeLink(this.lnkCredentials, this.lnkCredentialsText, 248, 8, "Configuration:Credentials", "Login Credentials",
				"Set the login credentials that are used to connect to the target computers.");
			InitializeLink(this.lnkPerformScan, this.lnkPerformScanText, 304, 10, "Scanning:PerformScan", "Perform Scan",
				"Choose the targets of a scan and run it now or on a schedule.");
			InitializeLink(this.lnkResults, this.lnkResultsText, 360, 12, "Reports:Results", "Scan Results",
				"View the scan history together with any active or pending scans.");
			InitializeLink(this.lnkComputers, this.lnkComputersText, 416, 14, "Inventory:Computers", "Computers",
				"View the computers that have been discovered and their last scan status.");
			//
			// ucWelcome
			//
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.lnkComputers);
			this.Controls.Add(this.lnkComputersText);
			this.Controls.Add(this.lnkResults);
			this.Controls.Add(this.lnkResultsText);
			this.Controls.Add(this.lnkPerformScan);
			this.Controls.Add(this.lnkPerformScanText);
			this.Controls.Add(this.lnkCredentials);
			this.Controls.Add(this.lnkCredentialsText);
			this.Controls.Add(this.lnkSites);
			this.Controls.Add(this.lnkSitesText);
			this.Controls.Add(this.lnkWizard);
			this.Controls.Add(this.lnkWizardText);
			this.Controls.Add(this.lblLine2);
			this.Controls.Add(this.cboSite);
			this.Controls.Add(this.lblSite);
			this.Controls.Add(this.lblLine1);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Name = "ucWelcome";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Welcome";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Lays out one task: a bold link with a description link under it, both carrying the page
		/// key in their Tag.
		/// </summary>
		private void InitializeLink(LinkLabel Link, LinkLabel LinkText, int Top, int TabIndex, string ContentID, string Title, string Description)
		{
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

			LinkText.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
			LinkText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			LinkText.Cursor = System.Windows.Forms.Cursors.Hand;
			LinkText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			LinkText.LinkColor = System.Drawing.SystemColors.ControlText;
			LinkText.Location = new System.Drawing.Point(68, Top + 16);
			LinkText.Size = new System.Drawing.Size(400, 28);
			// The title takes TabIndex and the description takes TabIndex + 1, so callers step by
			// two (4, 6, 8, ...) to keep the pairs in tab order without clashes.
			LinkText.TabIndex = TabIndex + 1;
			LinkText.TabStop = true;
			LinkText.Tag = ContentID;
			LinkText.Text = Description;
			LinkText.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
			LinkText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
		}

		#endregion Component Designer generated code

		#region Site Methods

		/// <summary>
		/// Reloads the site list and selects the current site. If the current site is not in the
		/// list, nothing is selected; SetSite then makes the default site current.
		/// </summary>
		internal void RefreshDetails()
		{
			m_bRefreshing = true;

			try
			{
				cboSite.Clear();
				cboSite.Items.Clear();

				Hashtable hash = MainApp.Database.GetSites();

				// Item values are the site IDs; the combo sorts itself by name, so the order of
				// the keys here does not matter.
				foreach(long ID in hash.Keys)
				{
					cboSite.Items.Add(ID, (String)hash[ID]);
				}

				// Selects the item whose ID equals MainApp.SiteID. If none matches, nothing is
				// selected, and the constructor and SetSite treat that as a deleted current site.
				for(int i = 0; i < cboSite.Items.Count; ++i)
				{
					if(Utils.GetLong(cboSite.Items[i].DataValue) == MainApp.SiteID)
					{
						cboSite.SelectedItem = cboSite.Items[i];
						break;
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				m_bRefreshing = false;
			}
		}

		/// <summary>
		/// Makes the selected site current and tells every page to reload for it. With no site
		/// selected (the current site was deleted), the default site, the one with the lowest ID,
		/// is selected and used.
		/// </summary>
		internal void SetSite()
		{
			try
			{
				if(cboSite.SelectedItem == null)
				{
					// With no sites at all there is nothing to make current, so MainApp.SiteID is
					// left as it is.
					if(cboSite.Items.Count == 0)
						return;

					int iDefault = 0;
					// The list is sorted by name, so the lowest ID has to be searched for. For
					// sites Alpha (7), Main (1) and West (3), iDefault ends on Main.
					for(int i = 1; i < cboSite.Items.Count; ++i)
					{
						if(Utils.GetLong(cboSite.Items[i].DataValue) < Utils.GetLong(cboSite.Items[iDefault].DataValue))
							iDefault = i;
					}

					// Raised so that selecting the default does not fire cboSite_ValueChanged and
					// call SetSite again.
					m_bRefreshing = true;
					cboSite.SelectedItem = cboSite.Items[iDefault];
					m_bRefreshing = false;
				}

				MainApp.SiteID = Utils.GetLong(cboSite.SelectedItem.DataValue);

				m_frmMain.DataChanged(NetScanPage.DataChangeTypes.Site);

				m_frmMain.SetStatusBarText("Current site: " + cboSite.SelectedItem.DisplayText);
			}
			catch(Exception ex)
			{
				// Reset here as well, so an exception while selecting the default cannot leave the
				// combo's events ignored.
				m_bRefreshing = false;

				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		private void cboSite_ValueChanged(object sender, System.EventArgs e)
		{
			if(m_bRefreshing || cboSite.SelectedItem == null)
				return;

			// Only a different site is switched to, so choosing the current site again causes no
			// reload.
			if(Utils.GetLong(cboSite.SelectedItem.DataValue) != MainApp.SiteID)
				SetSite();
		}

		#endregion Site Methods

		#region Misc Methods

		private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The Tag holds a page key such as "Sites:Site", set by InitializeLink.
				m_frmMain.ShowContent(((Control)sender).Tag.ToString());
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		#endregion Misc Methods

		#region NetScanControl Members

		/// <summary>Reloads the site list when the sites or the current site changed.</summary>
		internal override void BeforeDisplay()
		{
			if(m_hashChanged.ContainsKey(DataChangeTypes.Sites) || m_hashChanged.ContainsKey(DataChangeTypes.Site))
				RefreshDetails();
		}

		#endregion NetScanControl Members
	}
}
