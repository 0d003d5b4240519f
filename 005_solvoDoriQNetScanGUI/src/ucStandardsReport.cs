/*
 * Shows, for one chosen scan, the computers that breach the software standards, as a read-only
 * grid with a count summary above it. BeforeDisplay calls RefreshDetails on the first showing and
 * after a relevant data change. RefreshDetails refills the scan list and then calls LoadBreaches
 * once, while a flag stops the combo's ValueChanged handler from loading on each change made by
 * code. After that, the user's choice of scan calls LoadBreaches directly, and the grid is what
 * gets printed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

using solvoDor.Collections;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Standards breaches found by a scan: the computers that miss mandatory software or have
	/// prohibited software installed, by the standards applied to the scanned target group.
	/// </summary>
	public class ucStandardsReport : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblScan;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboScan;
		private System.Windows.Forms.Label lblSummary;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridBreaches;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		private frmMain m_frmMain = null;
		/// <summary>
		/// Set after the first RefreshDetails, even when it fails, so later reloads happen only on
		/// a listed data change; until then the combo handler ignores changes.
		/// </summary>
		private bool m_bPopulated = false;
		/// <summary>
		/// True while RefreshDetails refills the scan list, so the ValueChanged events raised by
		/// code do not each load the breaches.
		/// </summary>
		private bool m_bRefreshing = false;

		#endregion Variables

		#region Constructor

		public ucStandardsReport(frmMain MainForm)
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
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblScan = new System.Windows.Forms.Label();
			this.cboScan = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.lblSummary = new System.Windows.Forms.Label();
			this.gridBreaches = new Infragistics.Win.UltraWinGrid.UltraGrid();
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
			this.lblTitle.Text = "Standards Report";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This report lists the computers of a scan that miss mandatory software or have prohibited software installed.";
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
			// lblScan
			// 
			this.lblScan.Location = new System.Drawing.Point(28, 84);
			this.lblScan.Name = "lblScan";
			this.lblScan.Size = new System.Drawing.Size(48, 20);
			this.lblScan.TabIndex = 4;
			this.lblScan.Text = "Scan:";
			this.lblScan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboScan
			// 
			this.cboScan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboScan.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboScan.Location = new System.Drawing.Point(80, 84);
			this.cboScan.Name = "cboScan";
			this.cboScan.Size = new System.Drawing.Size(460, 21);
			this.cboScan.TabIndex = 5;
			this.toolTip1.SetToolTip(this.cboScan, "The scan whose computers are checked against the standards");
			this.cboScan.ValueChanged += new System.EventHandler(this.cboScan_ValueChanged);
			// 
			// lblSummary
			// 
			this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblSummary.Location = new System.Drawing.Point(28, 112);
			this.lblSummary.Name = "lblSummary";
			this.lblSummary.Size = new System.Drawing.Size(512, 32);
			this.lblSummary.TabIndex = 6;
			// 
			// gridBreaches
			// 
			this.gridBreaches.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridBreaches.DisplayLayout.AutoFitColumns = true;
			this.gridBreaches.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridBreaches.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridBreaches.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.gridBreaches.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridBreaches.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridBreaches.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridBreaches.Location = new System.Drawing.Point(28, 148);
			this.gridBreaches.Name = "gridBreaches";
			this.gridBreaches.Size = new System.Drawing.Size(512, 364);
			this.gridBreaches.TabIndex = 7;
			// 
			// ucStandardsReport
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.gridBreaches);
			this.Controls.Add(this.lblSummary);
			this.Controls.Add(this.cboScan);
			this.Controls.Add(this.lblScan);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Name = "ucStandardsReport";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Standards Report";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Lists the site's scans that have run, newest first, keeping the selected scan when it
		/// is still there, then shows its breaches.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			m_bRefreshing = true;
			try
			{
				// The selected scan ID is kept before clearing, so the same scan stays selected
				// when the list is rebuilt.
				object objScan = cboScan.Value;
				cboScan.Items.Clear();

				ArrayList alScans = new ArrayList(MainApp.Database.GetScans().Values);
				// Walks the scans from last to first, so they are listed in the reverse of the
				// order the collection returns; a start time of DateTime.MinValue marks a scan
				// that has not run, and it is left out.
				for(int i = alScans.Count - 1; i >= 0; i--)
				{
					solvoDor.iQNetScan.Scan scan = (solvoDor.iQNetScan.Scan)alScans[i];
					if(scan.StartTime == DateTime.MinValue)
						continue;
					// The item value is the scan ID and its text is the start time, followed by
					// the outcome in brackets when the outcome is not empty.
					cboScan.Items.Add(scan.ID, scan.StartTime.ToString() + (scan.Outcome.Length > 0 ? "  (" + scan.Outcome + ")" : ""));
				}

				// If the kept scan is gone, or none was selected, SelectedItem stays null and the
				// first listed scan is chosen instead.
				cboScan.Value = objScan;
				if(cboScan.SelectedItem == null && cboScan.Items.Count > 0)
					cboScan.SelectedIndex = 0;

				// The pending changes have been handled, so BeforeDisplay will not reload again
				// until a new change is recorded.
				m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				m_bRefreshing = false;
				m_bPopulated = true;
				this.Cursor = Cursors.Default;
			}
			// Runs after the flag is cleared, so the breaches load once, for whichever scan ended
			// up selected.
			LoadBreaches();
		}

		/// <summary>
		/// GetScanSoftwareSummary works out the breaches: the standards apply when the scan was of
		/// one target group (the site default standard, then the group's standards by rank).
		/// </summary>
		private void LoadBreaches()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				DataTable dtBreaches = new DataTable("Breaches");
				dtBreaches.Columns.Add("Computer", typeof(string));
				dtBreaches.Columns.Add("Software", typeof(string));
				dtBreaches.Columns.Add("Breach", typeof(string));

				if(cboScan.SelectedItem == null)
				{
					lblSummary.Text = "No scan has been run yet.";
				}
				else
				{
					ArrayList alSummary;
					ArrayList alBreaches;
					bool bStandardsApply;
					bool bOK = MainApp.Database.GetScanSoftwareSummary(global::iQNetScan.DAL.Utils.GetLong(cboScan.Value), out alSummary, out alBreaches, out bStandardsApply);

					int iMandatory = 0;
					int iProhibited = 0;
					foreach(iQNetScanApplicationDatabase.ScanSoftwareComputerBreach breach in alBreaches)
					{
						// Only "M" counts as mandatory; any other value is counted and shown as
						// prohibited. For example, two "M" breaches and one other give "3
						// breaches: 2 mandatory software missing, 1 prohibited software
						// installed."
						bool bMandatory = breach.MandatoryOrProhibited == "M";
						if(bMandatory)
							iMandatory++;
						else
							iProhibited++;
						dtBreaches.Rows.Add(new object[] { breach.ComputerName, breach.SoftwareName,
							bMandatory ? "Mandatory software missing" : "Prohibited software installed" });
					}

					// A read failure is reported before the no-standards case, and the counts are
					// shown only when both checks pass.
					if(!bOK)
						lblSummary.Text = "The standards breaches of this scan could not be read.";
					else if(!bStandardsApply)
						lblSummary.Text = "No standards apply to this scan: standards are applied to target groups, and this scan was not of a single target group.";
					else
						lblSummary.Text = String.Format("{0} breaches: {1} mandatory software missing, {2} prohibited software installed.",
							alBreaches.Count, iMandatory, iProhibited);
				}

				gridBreaches.DataSource = dtBreaches;
				// Binding the table rebuilds the band's columns, so the columns are made read-only
				// again after every load.
				foreach(UltraGridColumn column in gridBreaches.DisplayLayout.Bands[0].Columns)
					column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Loads on the first display, and again after scans, standards or their groups have
		/// changed.
		/// </summary>
		internal override void BeforeDisplay()
		{
			if(!m_bPopulated
				|| m_hashChanged.ContainsKey(DataChangeTypes.Site)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Sites)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Scans)
				|| m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Standards)
				|| m_hashChanged.ContainsKey(DataChangeTypes.StandardsMembers)
				|| m_hashChanged.ContainsKey(DataChangeTypes.AppliedStandards)
				|| m_hashChanged.ContainsKey(DataChangeTypes.GroupStandards)
				|| m_hashChanged.ContainsKey(DataChangeTypes.GroupMembers))
			{
				RefreshDetails();
			}
		}

		public override bool IsPrintable()
		{
			return true;
		}

		internal override object PrintContent()
		{
			return gridBreaches;
		}

		#endregion Methods

		#region Events

		private void cboScan_ValueChanged(object sender, System.EventArgs e)
		{
			// Ignores the changes that RefreshDetails makes to the list, and any changes made
			// before the first load.
			if(m_bRefreshing || !m_bPopulated)
				return;
			LoadBreaches();
		}

		#endregion Events
	}
}
