/*
 * Shows read-only version, licence and per-scanner machine counts. RefreshDetails fills every
 * field, and the VisibleChanged handler calls it each time the control comes into view, so the
 * figures are never older than the last showing. Versions, licence and installation ID are read
 * from MainApp's properties. The counts come from one database query whose "Counts" table becomes
 * grid rows. Any exception is traced and stops the fill where it happened: fields already set show
 * new values, and the rest keep their previous ones.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Help:About page, shown inside frmAbout: versions, licence, installation ID and how many
	/// machines each scanner has scanned against what it is licensed for.
	/// </summary>
	public class ucAbout : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblApplicationVersionCaption;
		private System.Windows.Forms.Label lblApplicationVersion;
		private System.Windows.Forms.Label lblServiceVersionCaption;
		private System.Windows.Forms.Label lblServiceVersion;
		private System.Windows.Forms.Label lblLicenseTypeCaption;
		private System.Windows.Forms.Label lblLicenseType;
		private System.Windows.Forms.Label lblLicensedToCaption;
		private System.Windows.Forms.Label lblLicensedTo;
		private System.Windows.Forms.Label lblExpiresCaption;
		private System.Windows.Forms.Label lblExpires;
		private System.Windows.Forms.Label lblProductLimitCaption;
		private System.Windows.Forms.Label lblProductLimit;
		private System.Windows.Forms.Label lblInstallationIDCaption;
		private System.Windows.Forms.Label lblInstallationID;
		private System.Windows.Forms.Label lblScanners;
		private System.Windows.Forms.DataGridView gridCounts;
		private System.Windows.Forms.DataGridViewTextBoxColumn colServerAlias;
		private System.Windows.Forms.DataGridViewTextBoxColumn colScanned;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLicensedFor;
		private System.ComponentModel.Container components = null;
		private frmMain m_frmMain = null;

		#endregion Variables

		#region Constructor

		public ucAbout(frmMain MainForm)
		{
			InitializeComponent();
			// Fills whatever host panel it is placed in.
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
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblApplicationVersionCaption = new System.Windows.Forms.Label();
			this.lblApplicationVersion = new System.Windows.Forms.Label();
			this.lblServiceVersionCaption = new System.Windows.Forms.Label();
			this.lblServiceVersion = new System.Windows.Forms.Label();
			this.lblLicenseTypeCaption = new System.Windows.Forms.Label();
			this.lblLicenseType = new System.Windows.Forms.Label();
			this.lblLicensedToCaption = new System.Windows.Forms.Label();
			this.lblLicensedTo = new System.Windows.Forms.Label();
			this.lblExpiresCaption = new System.Windows.Forms.Label();
			this.lblExpires = new System.Windows.Forms.Label();
			this.lblProductLimitCaption = new System.Windows.Forms.Label();
			this.lblProductLimit = new System.Windows.Forms.Label();
			this.lblInstallationIDCaption = new System.Windows.Forms.Label();
			this.lblInstallationID = new System.Windows.Forms.Label();
			this.lblScanners = new System.Windows.Forms.Label();
			this.gridCounts = new System.Windows.Forms.DataGridView();
			this.colServerAlias = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colScanned = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLicensedFor = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.gridCounts)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "iQNetScan 6";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "Version and licence details of this installation.";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// lblLine
			// 
			this.lblLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.Location = new System.Drawing.Point(28, 72);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(512, 2);
			this.lblLine.TabIndex = 3;
			// 
			// lblApplicationVersionCaption
			// 
			this.lblApplicationVersionCaption.Location = new System.Drawing.Point(40, 88);
			this.lblApplicationVersionCaption.Name = "lblApplicationVersionCaption";
			this.lblApplicationVersionCaption.Size = new System.Drawing.Size(140, 20);
			this.lblApplicationVersionCaption.TabIndex = 4;
			this.lblApplicationVersionCaption.Text = "Application version:";
			// 
			// lblApplicationVersion
			// 
			this.lblApplicationVersion.Location = new System.Drawing.Point(184, 88);
			this.lblApplicationVersion.Name = "lblApplicationVersion";
			this.lblApplicationVersion.Size = new System.Drawing.Size(340, 20);
			this.lblApplicationVersion.TabIndex = 5;
			// 
			// lblServiceVersionCaption
			// 
			this.lblServiceVersionCaption.Location = new System.Drawing.Point(40, 112);
			this.lblServiceVersionCaption.Name = "lblServiceVersionCaption";
			this.lblServiceVersionCaption.Size = new System.Drawing.Size(140, 20);
			this.lblServiceVersionCaption.TabIndex = 6;
			this.lblServiceVersionCaption.Text = "Service version:";
			// 
			// lblServiceVersion
			// 
			this.lblServiceVersion.Location = new System.Drawing.Point(184, 112);
			this.lblServiceVersion.Name = "lblServiceVersion";
			this.lblServiceVersion.Size = new System.Drawing.Size(340, 20);
			this.lblServiceVersion.TabIndex = 7;
			// 
			// lblLicenseTypeCaption
			// 
			this.lblLicenseTypeCaption.Location = new System.Drawing.Point(40, 144);
			this.lblLicenseTypeCaption.Name = "lblLicenseTypeCaption";
			this.lblLicenseTypeCaption.Size = new System.Drawing.Size(140, 20);
			this.lblLicenseTypeCaption.TabIndex = 8;
			this.lblLicenseTypeCaption.Text = "Licence:";
			// 
			// lblLicenseType
			// 
			this.lblLicenseType.Location = new System.Drawing.Point(184, 144);
			this.lblLicenseType.Name = "lblLicenseType";
			this.lblLicenseType.Size = new System.Drawing.Size(340, 20);
			this.lblLicenseType.TabIndex = 9;
			// 
			// lblLicensedToCaption
			// 
			this.lblLicensedToCaption.Location = new System.Drawing.Point(40, 168);
			this.lblLicensedToCaption.Name = "lblLicensedToCaption";
			this.lblLicensedToCaption.Size = new System.Drawing.Size(140, 20);
			this.lblLicensedToCaption.TabIndex = 10;
			this.lblLicensedToCaption.Text = "Licensed to:";
			// 
			// lblLicensedTo
			// 
			this.lblLicensedTo.Location = new System.Drawing.Point(184, 168);
			this.lblLicensedTo.Name = "lblLicensedTo";
			this.lblLicensedTo.Size = new System.Drawing.Size(340, 20);
			this.lblLicensedTo.TabIndex = 11;
			// 
			// lblExpiresCaption
			// 
			this.lblExpiresCaption.Location = new System.Drawing.Point(40, 192);
			this.lblExpiresCaption.Name = "lblExpiresCaption";
			this.lblExpiresCaption.Size = new System.Drawing.Size(140, 20);
			this.lblExpiresCaption.TabIndex = 12;
			this.lblExpiresCaption.Text = "Expires:";
			// 
			// lblExpires
			// 
			this.lblExpires.Location = new System.Drawing.Point(184, 192);
			this.lblExpires.Name = "lblExpires";
			this.lblExpires.Size = new System.Drawing.Size(340, 20);
			this.lblExpires.TabIndex = 13;
			// 
			// lblProductLimitCaption
			// 
			this.lblProductLimitCaption.Location = new System.Drawing.Point(40, 216);
			this.lblProductLimitCaption.Name = "lblProductLimitCaption";
			this.lblProductLimitCaption.Size = new System.Drawing.Size(140, 20);
			this.lblProductLimitCaption.TabIndex = 14;
			this.lblProductLimitCaption.Text = "Licensed machines:";
			// 
			// lblProductLimit
			// 
			this.lblProductLimit.Location = new System.Drawing.Point(184, 216);
			this.lblProductLimit.Name = "lblProductLimit";
			this.lblProductLimit.Size = new System.Drawing.Size(340, 20);
			this.lblProductLimit.TabIndex = 15;
			// 
			// lblInstallationIDCaption
			// 
			this.lblInstallationIDCaption.Location = new System.Drawing.Point(40, 240);
			this.lblInstallationIDCaption.Name = "lblInstallationIDCaption";
			this.lblInstallationIDCaption.Size = new System.Drawing.Size(140, 20);
			this.lblInstallationIDCaption.TabIndex = 16;
			this.lblInstallationIDCaption.Text = "Installation ID:";
			// 
			// lblInstallationID
			// 
			this.lblInstallationID.Location = new System.Drawing.Point(184, 240);
			this.lblInstallationID.Name = "lblInstallationID";
			this.lblInstallationID.Size = new System.Drawing.Size(340, 20);
			this.lblInstallationID.TabIndex = 17;
			// 
			// lblScanners
			// 
			this.lblScanners.AutoSize = true;
			this.lblScanners.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanners.Location = new System.Drawing.Point(28, 276);
			this.lblScanners.Name = "lblScanners";
			this.lblScanners.TabIndex = 18;
			this.lblScanners.Text = "Scanners";
			// 
			// gridCounts
			// 
			this.gridCounts.AllowUserToAddRows = false;
			this.gridCounts.AllowUserToDeleteRows = false;
			this.gridCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridCounts.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.gridCounts.BackgroundColor = System.Drawing.Color.White;
			this.gridCounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.colServerAlias,
				this.colScanned,
				this.colLicensedFor});
			this.gridCounts.Location = new System.Drawing.Point(28, 300);
			this.gridCounts.Name = "gridCounts";
			this.gridCounts.ReadOnly = true;
			this.gridCounts.RowHeadersVisible = false;
			this.gridCounts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridCounts.Size = new System.Drawing.Size(512, 140);
			this.gridCounts.TabIndex = 19;
			// 
			// colServerAlias
			// 
			this.colServerAlias.HeaderText = "Scanner";
			this.colServerAlias.Name = "colServerAlias";
			this.colServerAlias.ReadOnly = true;
			// 
			// colScanned
			// 
			this.colScanned.HeaderText = "Machines scanned";
			this.colScanned.Name = "colScanned";
			this.colScanned.ReadOnly = true;
			// 
			// colLicensedFor
			// 
			this.colLicensedFor.HeaderText = "Licensed for";
			this.colLicensedFor.Name = "colLicensedFor";
			this.colLicensedFor.ReadOnly = true;
			// 
			// ucAbout
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.gridCounts);
			this.Controls.Add(this.lblScanners);
			this.Controls.Add(this.lblInstallationID);
			this.Controls.Add(this.lblInstallationIDCaption);
			this.Controls.Add(this.lblProductLimit);
			this.Controls.Add(this.lblProductLimitCaption);
			this.Controls.Add(this.lblExpires);
			this.Controls.Add(this.lblExpiresCaption);
			this.Controls.Add(this.lblLicensedTo);
			this.Controls.Add(this.lblLicensedToCaption);
			this.Controls.Add(this.lblLicenseType);
			this.Controls.Add(this.lblLicenseTypeCaption);
			this.Controls.Add(this.lblServiceVersion);
			this.Controls.Add(this.lblServiceVersionCaption);
			this.Controls.Add(this.lblApplicationVersion);
			this.Controls.Add(this.lblApplicationVersionCaption);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Name = "ucAbout";
			this.Size = new System.Drawing.Size(564, 456);
			this.Tag = "iQNetScan About";
			this.VisibleChanged += new System.EventHandler(this.ucAbout_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.gridCounts)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Methods

		/// <summary>
		/// Reads the session's versions and licence from MainApp and the per-scanner counts from
		/// the database.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// Both versions go through FormatVersion, so a null version shows as an empty
				// label instead of throwing.
				lblApplicationVersion.Text = FormatVersion(MainApp.ApplicationVersion);
				lblServiceVersion.Text = FormatVersion(MainApp.ServiceVersion);

				lblLicenseType.Text = LicenseText(MainApp.LicenseType);
				lblLicensedTo.Text = MainApp.LicensedEmail;
				// An unlimited licence comes with DateTime.MaxValue as its expiry.
				if(MainApp.LicenseType == solvoDor.Activation.LicenseType.Unlimited || MainApp.LicenseExpiration == DateTime.MaxValue)
				{
					lblExpires.Text = "Never";
				}
				else
				{
					// ToLongDateString follows the current culture's long date pattern.
					lblExpires.Text = MainApp.LicenseExpiration.ToLongDateString();
				}
				// Shown as the raw number MainApp holds, with no special text for zero.
				lblProductLimit.Text = MainApp.ProductLimit.ToString();
				lblInstallationID.Text = MainApp.InstallationID;

				// Cleared first because this runs on every showing; without it each visit would
				// append the rows again.
				gridCounts.Rows.Clear();
				DataSet ds = MainApp.Database.GetHelpAboutLicensing();
				// The table is missing when the query failed.
				if(ds.Tables.Contains("Counts"))
				{
					foreach(DataRow r in ds.Tables["Counts"].Rows)
					{
						// Cells are added in grid column order: alias, machines scanned, licensed
						// for. Each value goes through the DAL helpers rather than a direct cast.
						gridCounts.Rows.Add(new object[] {
							global::iQNetScan.DAL.Utils.GetString(r["ServerAlias"]),
							global::iQNetScan.DAL.Utils.GetLong(r["Scanned"]),
							global::iQNetScan.DAL.Utils.GetLong(r["LicensedFor"]) });
					}
				}

				// Reached only when every step above succeeded; an exception skips it.
				m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				// Not rethrown, so a database failure leaves the page showing with whatever was
				// filled before the failure.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Builds "major.minor.build", padding minor and build to two digits. For example, 6.2.15
		/// gives "6.02.15" and 6.12.3 gives "6.12.03". The revision is never shown.
		/// </summary>
		private static string FormatVersion(Version Ver)
		{
			if(Ver == null)
				return "";
			return String.Format("{0}.{1:00}.{2:00}", Ver.Major, Ver.Minor, Ver.Build);
		}

		/// <summary>
		/// Only six states get their own text; every other value, including any not listed here,
		/// reads "Not licensed". ucActivation's copy of this method distinguishes more states.
		/// </summary>
		private static string LicenseText(solvoDor.Activation.LicenseType Type)
		{
			switch(Type)
			{
				case solvoDor.Activation.LicenseType.Demo:
					return "Evaluation";
				case solvoDor.Activation.LicenseType.Limited:
					return "Licensed (limited)";
				case solvoDor.Activation.LicenseType.Unlimited:
					return "Licensed (unlimited)";
				case solvoDor.Activation.LicenseType.DemoExpired:
					return "Evaluation expired";
				case solvoDor.Activation.LicenseType.Expired:
					return "Licence expired";
				case solvoDor.Activation.LicenseType.OverActivated:
					return "Activated on too many computers";
				default:
					return "Not licensed";
			}
		}

		#endregion Methods

		#region Events

		/// <summary>
		/// frmAbout shows this page without ShowContent, so it reloads whenever it comes into
		/// view.
		/// </summary>
		private void ucAbout_VisibleChanged(object sender, System.EventArgs e)
		{
			// VisibleChanged fires on hiding as well, so the reload is limited to the moment the
			// page becomes visible.
			if(this.Visible)
			{
				RefreshDetails();
			}
		}

		#endregion Events
	}
}
