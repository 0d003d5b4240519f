/*
 * Shows one computer's details, the software installed on it, the values from its most recent scan
 * and editable notes. ShowComputer stores the machine ID and calls RefreshDetails, which fills the
 * labels, builds the two grid tables and loads the notes. While loading, m_bRefreshing stops the
 * notes' TextChanged handler from marking the notes as edited. The Apply button's Enabled state is
 * the unsaved-notes flag: typing sets it, and a successful save or a reload clears it.
 * BeforeDisplay reloads only when m_hashChanged holds a relevant change and no notes are waiting
 * to be applied.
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
	/// One computer of the site: its details, the software installed on it, the results of its
	/// latest scan and free-text notes. Opened from the Computers page with ShowComputer.
	/// </summary>
	public class ucComputerInfo : NetScanPage
	{
		#region Variables

		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblTargetCaption;
		private System.Windows.Forms.Label lblTarget;
		private System.Windows.Forms.Label lblIPAddressCaption;
		private System.Windows.Forms.Label lblIPAddress;
		private System.Windows.Forms.Label lblUsernameCaption;
		private System.Windows.Forms.Label lblUsername;
		private System.Windows.Forms.Label lblLastSeenCaption;
		private System.Windows.Forms.Label lblLastSeen;
		private System.Windows.Forms.Label lblOSCaption;
		private System.Windows.Forms.Label lblOS;
		private System.Windows.Forms.Label lblServicePackCaption;
		private System.Windows.Forms.Label lblServicePack;
		private System.Windows.Forms.Label lblCPUCaption;
		private System.Windows.Forms.Label lblCPU;
		private System.Windows.Forms.Label lblRAMCaption;
		private System.Windows.Forms.Label lblRAM;
		private System.Windows.Forms.Label lblSerialNumberCaption;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.TabControl tabInfo;
		private System.Windows.Forms.TabPage tabSoftware;
		private System.Windows.Forms.TabPage tabResults;
		private System.Windows.Forms.TabPage tabNotes;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridSoftware;
		private System.Windows.Forms.Label lblLastScan;
		private Infragistics.Win.UltraWinGrid.UltraGrid gridResults;
		private System.Windows.Forms.TextBox txtNotes;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Main form used to set the status bar text and to own message boxes.
		/// </summary>
		private frmMain m_frmMain = null;
		/// <summary>
		/// Stays 0 until ShowComputer is called; every database load on this page uses this ID.
		/// </summary>
		private long m_lMachineID = 0;
		/// <summary>
		/// True only inside RefreshDetails, so that writing txtNotes there is not taken as a user
		/// edit.
		/// </summary>
		private bool m_bRefreshing = false;

		#endregion Variables

		#region Constructor

		public ucComputerInfo(frmMain MainForm)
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
			this.lblTargetCaption = new System.Windows.Forms.Label();
			this.lblTarget = new System.Windows.Forms.Label();
			this.lblIPAddressCaption = new System.Windows.Forms.Label();
			this.lblIPAddress = new System.Windows.Forms.Label();
			this.lblUsernameCaption = new System.Windows.Forms.Label();
			this.lblUsername = new System.Windows.Forms.Label();
			this.lblLastSeenCaption = new System.Windows.Forms.Label();
			this.lblLastSeen = new System.Windows.Forms.Label();
			this.lblOSCaption = new System.Windows.Forms.Label();
			this.lblOS = new System.Windows.Forms.Label();
			this.lblServicePackCaption = new System.Windows.Forms.Label();
			this.lblServicePack = new System.Windows.Forms.Label();
			this.lblCPUCaption = new System.Windows.Forms.Label();
			this.lblCPU = new System.Windows.Forms.Label();
			this.lblRAMCaption = new System.Windows.Forms.Label();
			this.lblRAM = new System.Windows.Forms.Label();
			this.lblSerialNumberCaption = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.tabInfo = new System.Windows.Forms.TabControl();
			this.tabSoftware = new System.Windows.Forms.TabPage();
			this.tabResults = new System.Windows.Forms.TabPage();
			this.tabNotes = new System.Windows.Forms.TabPage();
			this.gridSoftware = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lblLastScan = new System.Windows.Forms.Label();
			this.gridResults = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.txtNotes = new System.Windows.Forms.TextBox();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabInfo.SuspendLayout();
			this.tabSoftware.SuspendLayout();
			this.tabResults.SuspendLayout();
			this.tabNotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Computer Information";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page shows the details of one computer, the software installed on it, its latest scan results and your notes.";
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
			// Detail captions (left column at x 28, right column at x 292) and values
			// 
			SetDetail(this.lblTargetCaption, "lblTargetCaption", "Computer:", 28, 82, 4);
			SetDetail(this.lblTarget, "lblTarget", "", 112, 82, 5);
			this.lblTarget.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			SetDetail(this.lblIPAddressCaption, "lblIPAddressCaption", "IP address:", 292, 82, 6);
			SetDetail(this.lblIPAddress, "lblIPAddress", "", 376, 82, 7);
			SetDetail(this.lblUsernameCaption, "lblUsernameCaption", "User:", 28, 102, 8);
			SetDetail(this.lblUsername, "lblUsername", "", 112, 102, 9);
			SetDetail(this.lblLastSeenCaption, "lblLastSeenCaption", "Last seen:", 292, 102, 10);
			SetDetail(this.lblLastSeen, "lblLastSeen", "", 376, 102, 11);
			SetDetail(this.lblOSCaption, "lblOSCaption", "Operating system:", 28, 122, 12);
			SetDetail(this.lblOS, "lblOS", "", 112, 122, 13);
			SetDetail(this.lblServicePackCaption, "lblServicePackCaption", "Service pack:", 292, 122, 14);
			SetDetail(this.lblServicePack, "lblServicePack", "", 376, 122, 15);
			SetDetail(this.lblCPUCaption, "lblCPUCaption", "CPU:", 28, 142, 16);
			SetDetail(this.lblCPU, "lblCPU", "", 112, 142, 17);
			SetDetail(this.lblRAMCaption, "lblRAMCaption", "RAM:", 292, 142, 18);
			SetDetail(this.lblRAM, "lblRAM", "", 376, 142, 19);
			SetDetail(this.lblSerialNumberCaption, "lblSerialNumberCaption", "Serial number:", 28, 162, 20);
			SetDetail(this.lblSerialNumber, "lblSerialNumber", "", 112, 162, 21);
			// 
			// tabInfo
			// 
			this.tabInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabInfo.Controls.Add(this.tabSoftware);
			this.tabInfo.Controls.Add(this.tabResults);
			this.tabInfo.Controls.Add(this.tabNotes);
			this.tabInfo.Location = new System.Drawing.Point(28, 188);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.SelectedIndex = 0;
			this.tabInfo.Size = new System.Drawing.Size(512, 290);
			this.tabInfo.TabIndex = 22;
			// 
			// tabSoftware
			// 
			this.tabSoftware.Controls.Add(this.gridSoftware);
			this.tabSoftware.Name = "tabSoftware";
			this.tabSoftware.Text = "Installed Software";
			// 
			// gridSoftware
			// 
			this.gridSoftware.DisplayLayout.AutoFitColumns = true;
			this.gridSoftware.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridSoftware.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridSoftware.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.gridSoftware.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridSoftware.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridSoftware.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridSoftware.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridSoftware.Name = "gridSoftware";
			this.gridSoftware.TabIndex = 0;
			// 
			// tabResults
			// 
			this.tabResults.Controls.Add(this.gridResults);
			this.tabResults.Controls.Add(this.lblLastScan);
			this.tabResults.Name = "tabResults";
			this.tabResults.Text = "Latest Scan Results";
			// 
			// lblLastScan
			// 
			this.lblLastScan.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblLastScan.Name = "lblLastScan";
			this.lblLastScan.Size = new System.Drawing.Size(504, 20);
			this.lblLastScan.TabIndex = 0;
			this.lblLastScan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gridResults
			// 
			this.gridResults.DisplayLayout.AutoFitColumns = true;
			this.gridResults.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridResults.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.gridResults.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.gridResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridResults.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridResults.Name = "gridResults";
			this.gridResults.TabIndex = 1;
			// 
			// tabNotes
			// 
			this.tabNotes.Controls.Add(this.txtNotes);
			this.tabNotes.Name = "tabNotes";
			this.tabNotes.Text = "Notes";
			// 
			// txtNotes
			// 
			this.txtNotes.AcceptsReturn = true;
			this.txtNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtNotes.Multiline = true;
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtNotes.TabIndex = 0;
			this.toolTip1.SetToolTip(this.txtNotes, "Your own notes about this computer");
			this.txtNotes.TextChanged += new System.EventHandler(this.txtNotes_TextChanged);
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(32, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.TabIndex = 23;
			this.lblNotSaved.Text = "Changes not yet applied";
			this.lblNotSaved.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 24;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the notes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 25;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// ucComputerInfo
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.tabInfo);
			this.Controls.Add(this.lblSerialNumber);
			this.Controls.Add(this.lblSerialNumberCaption);
			this.Controls.Add(this.lblRAM);
			this.Controls.Add(this.lblRAMCaption);
			this.Controls.Add(this.lblCPU);
			this.Controls.Add(this.lblCPUCaption);
			this.Controls.Add(this.lblServicePack);
			this.Controls.Add(this.lblServicePackCaption);
			this.Controls.Add(this.lblOS);
			this.Controls.Add(this.lblOSCaption);
			this.Controls.Add(this.lblLastSeen);
			this.Controls.Add(this.lblLastSeenCaption);
			this.Controls.Add(this.lblUsername);
			this.Controls.Add(this.lblUsernameCaption);
			this.Controls.Add(this.lblIPAddress);
			this.Controls.Add(this.lblIPAddressCaption);
			this.Controls.Add(this.lblTarget);
			this.Controls.Add(this.lblTargetCaption);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Name = "ucComputerInfo";
			this.Size = new System.Drawing.Size(564, 528);
			this.Tag = "iQNetScan Computer Information Report";
			this.tabInfo.ResumeLayout(false);
			this.tabSoftware.ResumeLayout(false);
			this.tabResults.ResumeLayout(false);
			this.tabNotes.ResumeLayout(false);
			this.tabNotes.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>Places one caption or value label of the details block.</summary>
		private static void SetDetail(Label Lbl, string Name, string Text, int X, int Y, int TabIndex)
		{
			Lbl.Location = new System.Drawing.Point(X, Y);
			Lbl.Name = Name;
			// A caption has text and gets width 84; a value starts empty and gets width 164. For
			// example, "CPU:" at x 28 ends at 112, where its value starts, and that value ends at
			// 276, before the right column at 292.
			Lbl.Size = new System.Drawing.Size(Text.Length > 0 ? 84 : 164, 18);
			Lbl.TabIndex = TabIndex;
			Lbl.Text = Text;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called by the Computers page before it shows this page.
		/// </summary>
		public void ShowComputer(long machineID)
		{
			m_lMachineID = machineID;
			RefreshDetails();
		}

		/// <summary>
		/// Loads the machine, its installed software, its latest scan results and its notes.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			// Set before txtNotes is written below; the finally block clears it whatever happens.
			m_bRefreshing = true;
			try
			{
				// GetMachine is limited to the current site; null leaves the page empty.
				Machine machine = MainApp.Database.GetMachine(m_lMachineID);
				lblTarget.Text = machine == null ? "" : machine.Target;
				lblIPAddress.Text = machine == null ? "" : machine.IPAddress;
				lblUsername.Text = machine == null ? "" : machine.Username;
				// DateTime.MinValue is shown as blank rather than as a date.
				lblLastSeen.Text = machine == null || machine.LastSeen == DateTime.MinValue ? "" : machine.LastSeen.ToString();
				lblOS.Text = machine == null ? "" : machine.OS;
				lblServicePack.Text = machine == null ? "" : machine.ServicePack;
				lblCPU.Text = machine == null ? "" : machine.CPU;
				lblRAM.Text = machine == null ? "" : machine.RAM;
				lblSerialNumber.Text = machine == null ? "" : machine.SerialNumber;

				// With no machine, the grids and notes are cleared and the method returns early.
				// The finally block still resets the Apply state, but m_hashChanged is not
				// cleared.
				if(machine == null)
				{
					gridSoftware.DataSource = null;
					gridResults.DataSource = null;
					lblLastScan.Text = "";
					txtNotes.Text = "";
					return;
				}

				LoadSoftware();
				LoadResults();
				txtNotes.Text = MainApp.Database.GetFreeText(m_lMachineID);

				// Cleared only after a full load, so BeforeDisplay skips reloading until a new
				// change arrives. If an exception occurs, the entries stay and a later display
				// retries.
				m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				// Errors are only traced, so the page may be left partly filled.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// The notes are marked as saved even after a failed load, because the Apply button
				// is disabled here in every case.
				m_bRefreshing = false;
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// GetSoftwareInstalledOnComputer gives software IDs; their names come from the software
		/// list.
		/// </summary>
		private void LoadSoftware()
		{
			DataTable dtSoftware = new DataTable("Software");
			dtSoftware.Columns.Add("Software", typeof(string));

			// Lookup keyed by software ID. Installed IDs that are missing from it are skipped
			// without a row.
			Hashlist hlSoftware = MainApp.Database.GetSoftwareWithoutLicensing();
			foreach(long lSoftwareID in MainApp.Database.GetSoftwareInstalledOnComputer(m_lMachineID))
			{
				Software software = hlSoftware[lSoftwareID] as Software;
				if(software != null)
					dtSoftware.Rows.Add(new object[] { software.Name });
			}

			// ToTable copies the rows in sorted-view order, so the grid is bound to a table
			// already sorted by name. Duplicate names are kept.
			dtSoftware.DefaultView.Sort = "Software";
			gridSoftware.DataSource = dtSoftware.DefaultView.ToTable();
			// Only works after DataSource is set, because the band gets its "Software" column from
			// the bound table.
			gridSoftware.DisplayLayout.Bands[0].Columns["Software"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
		}

		/// <summary>
		/// The values the machine's most recent scan recorded, with the class and property names
		/// of each.
		/// </summary>
		private void LoadResults()
		{
			DataTable dtResults = new DataTable("Results");
			dtResults.Columns.Add("Class", typeof(string));
			dtResults.Columns.Add("Property", typeof(string));
			dtResults.Columns.Add("Instance", typeof(string));
			dtResults.Columns.Add("Value", typeof(string));

			solvoDor.iQNetScan.Scan scanLast;
			// A null scanLast means no scan exists. The returned list is then ignored and the grid
			// is bound to an empty four-column table.
			ArrayList alResults = MainApp.Database.GetMachineResults(m_lMachineID, out scanLast);

			if(scanLast == null)
			{
				lblLastScan.Text = "This computer has no scan results.";
			}
			else
			{
				lblLastScan.Text = "Results of the scan started " + scanLast.StartTime.ToString();

				// The error class and property (IDs of 0 and below) are included so failures
				// show too.
				Hashlist hlClasses = MainApp.Database.GetWMIClasses(true);
				Hashlist hlProperties = MainApp.Database.GetWMIProperties(true);
				foreach(iQNetScanApplicationDatabase.MachineScanResult result in alResults)
				{
					WMIProperty property = hlProperties[result.WMIPropertyID] as WMIProperty;
					// The class is found only through the property. If property ID 57 is unknown,
					// the row shows a blank class and "57" as the property.
					WMIClass wmiClass = property == null ? null : hlClasses[property.WMIClassID] as WMIClass;
					dtResults.Rows.Add(new object[] {
						wmiClass == null ? "" : wmiClass.Name,
						property == null ? result.WMIPropertyID.ToString() : property.Property,
						result.Instance,
						result.Value });
				}
			}

			gridResults.DataSource = dtResults;
			// Every column is made read-only, so the grid only displays results.
			foreach(UltraGridColumn column in gridResults.DisplayLayout.Bands[0].Columns)
				column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
		}

		/// <summary>
		/// Reloads when the computers, their software or their scans have changed elsewhere;
		/// otherwise ShowComputer has already loaded the page.
		/// </summary>
		internal override void BeforeDisplay()
		{
			// Only these change kinds affect what this page shows; other changes leave it as
			// loaded.
			if(m_hashChanged.ContainsKey(DataChangeTypes.Site)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Sites)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Machines)
				|| m_hashChanged.ContainsKey(DataChangeTypes.Computers)
				|| m_hashChanged.ContainsKey(DataChangeTypes.InstalledSoftware)
				|| m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete))
			{
				// Pending notes win: no reload happens, so typed text is not overwritten. The
				// change entries remain, so the next display after Apply or Reset reloads.
				if(!HasUnappliedChanges())
					RefreshDetails();
			}
		}

		internal override bool HasUnappliedChanges()
		{
			// The Apply button is enabled exactly while there are notes edits that have not been
			// saved.
			return btnApply.Enabled;
		}

		public override bool IsPrintable()
		{
			return true;
		}

		/// <summary>Prints the grid of the tab in view; the notes tab has none.</summary>
		internal override object PrintContent()
		{
			// Returns the grid of the selected tab; for the notes tab, null is returned.
			if(tabInfo.SelectedTab == tabSoftware)
				return gridSoftware;
			if(tabInfo.SelectedTab == tabResults)
				return gridResults;
			return null;
		}

		#endregion Methods

		#region Events

		private void txtNotes_TextChanged(object sender, System.EventArgs e)
		{
			// Ignores text written by RefreshDetails.
			if(m_bRefreshing)
				return;
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Throws away unsaved notes by reloading the whole page from the database.
			RefreshDetails();
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// SetFreeText reports failure by returning false. In that case Apply stays enabled
				// and the warning label stays visible, so the user can try again.
				if(MainApp.Database.SetFreeText(txtNotes.Text, m_lMachineID))
				{
					m_frmMain.SetStatusBarText("Notes saved successfully");
					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to save the notes", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the notes");
				}
			}
			catch(Exception ex)
			{
				// After an exception, the unsaved state is kept in the same way as a false return.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(m_frmMain, "Failed to save the notes: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#endregion Events
	}
}
