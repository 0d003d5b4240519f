/*
 * A page for creating and deleting sites and for moving servers between an unassigned list
 * (treeServers) and the selected site's list (treeSite), then saving that assignment to the
 * database. RefreshDetails fills both combos with site names and fills treeServers with every
 * server. Choosing a site in cboSites pulls that site's servers into treeSite. The arrow buttons
 * move selected nodes between the trees and mark the page dirty through btnApply.Enabled, which
 * HasUnappliedChanges reports. BeforeDisplay reloads on first display or after a sites change, and
 * relabels the buttons while a wizard runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Page for managing sites and assigning servers to them.
	/// </summary>
	public class ucSites : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSites;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Panel panMain;
		private System.Windows.Forms.Panel panMiddle;
		private System.Windows.Forms.Panel panLeft;
		private System.Windows.Forms.Label lblLeft;
		private Infragistics.Win.UltraWinTree.UltraTree treeServers;
		private System.Windows.Forms.Panel panRight;
		private Infragistics.Win.UltraWinTree.UltraTree treeSite;
		private System.Windows.Forms.Label lblRight;
		private PictureButton picLeft;
		private PictureButton picRight;
		private System.Windows.Forms.ToolTip toolTip1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboNew;
		private PictureButton picDeleteSite;
		private PictureButton picAddSite;
		private System.Windows.Forms.Label lblConfiguration;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Infragistics.Win.Misc.UltraButton btnCancel;

		/// <summary>
		/// Set by RefreshDetails and BeforeDisplay; BeforeDisplay uses it to load the page only
		/// once unless the sites data has changed.
		/// </summary>
		private bool m_bPopulated = false;
		/// <summary>
		/// Site ID handed to DeleteSite, because the progress callback takes no arguments; it must
		/// be assigned before the background process starts.
		/// </summary>
		private long m_DeleteSiteID = -1;
		private System.ComponentModel.IContainer components;

		private frmMain m_frmMain = null;
		/// <summary>
		/// Maps server ID (string) to computer name while RefreshDetails builds the tree; it is
		/// emptied at the end of that method, so it holds nothing between loads.
		/// </summary>
		private Hashtable m_hashServers = null;

		public ucSites(frmMain MainForm)
		{
			InitializeComponent();

			Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

		/// <summary>
		/// Progress-form callback; RefreshDetails casts the result to a Hashtable of site ID (long)
		/// to site name.
		/// </summary>
		private Object GetSites()
		{
			return MainApp.Database.GetSites();
		}

		/// <summary>
		/// Progress-form callback; RefreshDetails casts the result to a Hashtable of server ID
		/// (string) to computer name.
		/// </summary>
		private Object GetAllServers()
		{
			return MainApp.Database.GetAllServers();
		}

		/// <summary>
		/// Clears both combos and both trees, then reloads them through the progress form.
		/// Exceptions are only traced, and the finally block disables Apply and hides the warning,
		/// so the page counts as clean after any reload.
		/// </summary>
		private void RefreshDetails()
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				cboSites.Clear();
				cboSites.Items.Clear();
				cboSites.Enabled = true;

				cboNew.Clear();
				cboNew.Items.Clear();
				cboNew.Enabled = true;

				treeServers.Nodes.Clear();
				treeSite.Nodes.Clear();

				Hashtable hash;

				// Build Default Sites list

				hash = (Hashtable)frmProgress.StartBackgroupProcess(this, "Building Site List", new solvoDor.iQNetScan.GUI.frmProgress.LoadingCallback(GetSites));

				// Both combos get the same ID/name pairs; cboNew also serves as the picker for
				// deletion.
				foreach(long ID in hash.Keys)
				{
					cboSites.Items.Add(ID, (String)hash[ID]);
					cboNew.Items.Add(ID, (String)hash[ID]);
				}

				// Build Global server list

				m_hashServers = (Hashtable)frmProgress.StartBackgroupProcess(this, "Building servers list", new solvoDor.iQNetScan.GUI.frmProgress.LoadingCallback(GetAllServers));

				frmProgress.SetText("Building servers list...");

				ArrayList arNames = new ArrayList();
				ArrayList arDuplicates = new ArrayList();

				String ComputerName;
				String Key;
				String DisplayName;
				UltraTreeNode node;

				// First pass: collect each computer name that appears more than once.
				foreach(String Server in m_hashServers.Keys)
				{
					ComputerName = (String)m_hashServers[Server];

					if(arNames.Contains(ComputerName))
						arDuplicates.Add(ComputerName);
					else
						arNames.Add(ComputerName);
				}

				// Second pass: duplicated names get the server ID appended. For example, IDs A1
				// and B2 both named WEB show as "WEB (A1)" and "WEB (B2)", while a unique DB shows
				// as "DB".
				foreach(String Server in m_hashServers.Keys)
				{
					ComputerName = (String)m_hashServers[Server];

					if(arDuplicates.Contains(ComputerName))
						DisplayName = ComputerName + " (" + Server + ")";
					else
						DisplayName = ComputerName;

					// Key and Tag are both the server ID; btnApply_Click and cboSites_ValueChanged
					// work from Tag.
					node = treeServers.Nodes.Add(Server, DisplayName);

					node.Tag = Server;
				}

				// This comes after treeServers is filled because cboSites_ValueChanged finds the
				// site's servers by moving nodes out of treeServers.
				if(cboSites.Items.Count > 0)
					cboSites.SelectedIndex = 0;

				hash.Clear();
				m_hashServers.Clear();
				// Clearing the change flags stops BeforeDisplay from reloading again until the
				// next sites change.
				m_hashChanged.Clear();

				m_bPopulated = true;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);				
			}
			finally
			{
				Cursor = Cursors.Default;
				
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSites));
			Infragistics.Win.UltraWinTree.Override _Override1 = new Infragistics.Win.UltraWinTree.Override();
			Infragistics.Win.UltraWinTree.Override _Override2 = new Infragistics.Win.UltraWinTree.Override();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.cboSites = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.panMain = new System.Windows.Forms.Panel();
			this.panRight = new System.Windows.Forms.Panel();
			this.treeSite = new Infragistics.Win.UltraWinTree.UltraTree();
			this.lblRight = new System.Windows.Forms.Label();
			this.panLeft = new System.Windows.Forms.Panel();
			this.lblLeft = new System.Windows.Forms.Label();
			this.treeServers = new Infragistics.Win.UltraWinTree.UltraTree();
			this.panMiddle = new System.Windows.Forms.Panel();
			this.picLeft = new solvoDor.iQNetScan.PictureButton();
			this.picRight = new solvoDor.iQNetScan.PictureButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cboNew = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteSite = new solvoDor.iQNetScan.PictureButton();
			this.picAddSite = new solvoDor.iQNetScan.PictureButton();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.lblConfiguration = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.cboSites)).BeginInit();
			this.panMain.SuspendLayout();
			this.panRight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeSite)).BeginInit();
			this.panLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeServers)).BeginInit();
			this.panMiddle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cboNew)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page allows you create and manage your sites, you can assign registered serv" +
				"ers to each site.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(123, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Site Management";
			// 
			// picTitle
			// 
			this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picTitle.TabIndex = 5;
			this.picTitle.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(28, 72);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(512, 2);
			this.pictureBox4.TabIndex = 28;
			this.pictureBox4.TabStop = false;
			// 
			// cboSites
			// 
			this.cboSites.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboSites.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboSites.Location = new System.Drawing.Point(288, 156);
			this.cboSites.Name = "cboSites";
			this.cboSites.Size = new System.Drawing.Size(248, 21);
			this.cboSites.SortStyle = Infragistics.Win.ValueListSortStyle.AscendingByValue;
			this.cboSites.TabIndex = 3;
			this.toolTip1.SetToolTip(this.cboSites, "The target host site on which to apply servers");
			this.cboSites.ValueChanged += new System.EventHandler(this.cboSites_ValueChanged);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(28, 160);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(265, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Please select the site you wish to which to manage :";
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(112, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
			this.lblNotSaved.TabIndex = 7;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 4;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 5;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panMain.Controls.Add(this.panRight);
			this.panMain.Controls.Add(this.panLeft);
			this.panMain.Controls.Add(this.panMiddle);
			this.panMain.Location = new System.Drawing.Point(28, 188);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(512, 288);
			this.panMain.TabIndex = 6;
			this.panMain.Resize += new System.EventHandler(this.panMain_Resize);
			// 
			// panRight
			// 
			this.panRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panRight.Controls.Add(this.treeSite);
			this.panRight.Controls.Add(this.lblRight);
			this.panRight.Location = new System.Drawing.Point(264, 0);
			this.panRight.Name = "panRight";
			this.panRight.Size = new System.Drawing.Size(252, 292);
			this.panRight.TabIndex = 2;
			// 
			// treeSite
			// 
			this.treeSite.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeSite.Location = new System.Drawing.Point(0, 32);
			this.treeSite.Name = "treeSite";
			_Override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			this.treeSite.Override = _Override1;
			this.treeSite.ShowLines = false;
			this.treeSite.ShowRootLines = false;
			this.treeSite.Size = new System.Drawing.Size(248, 256);
			this.treeSite.TabIndex = 0;
			this.toolTip1.SetToolTip(this.treeSite, "Servers that have been applied to the site");
			// 
			// lblRight
			// 
			this.lblRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblRight.Location = new System.Drawing.Point(-4, 0);
			this.lblRight.Name = "lblRight";
			this.lblRight.Size = new System.Drawing.Size(252, 28);
			this.lblRight.TabIndex = 0;
			this.lblRight.Text = "Select servers from the list below and remove from the site by clicking the left " +
				"arrow";
			this.lblRight.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// panLeft
			// 
			this.panLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.panLeft.Controls.Add(this.lblLeft);
			this.panLeft.Controls.Add(this.treeServers);
			this.panLeft.Location = new System.Drawing.Point(0, 0);
			this.panLeft.Name = "panLeft";
			this.panLeft.Size = new System.Drawing.Size(236, 292);
			this.panLeft.TabIndex = 0;
			// 
			// lblLeft
			// 
			this.lblLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLeft.Location = new System.Drawing.Point(0, 0);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(240, 28);
			this.lblLeft.TabIndex = 0;
			this.lblLeft.Text = "Select servers from the list below and apply to the site by clicking the right ar" +
				"row";
			this.lblLeft.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// treeServers
			// 
			this.treeServers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeServers.Location = new System.Drawing.Point(0, 32);
			this.treeServers.Name = "treeServers";
			_Override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			_Override2.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
			this.treeServers.Override = _Override2;
			this.treeServers.ShowLines = false;
			this.treeServers.ShowRootLines = false;
			this.treeServers.Size = new System.Drawing.Size(248, 256);
			this.treeServers.TabIndex = 0;
			this.toolTip1.SetToolTip(this.treeServers, "Available servers that have not been applied to the site");
			// 
			// panMiddle
			// 
			this.panMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.panMiddle.Controls.Add(this.picLeft);
			this.panMiddle.Controls.Add(this.picRight);
			this.panMiddle.Location = new System.Drawing.Point(232, 0);
			this.panMiddle.Name = "panMiddle";
			this.panMiddle.Size = new System.Drawing.Size(36, 256);
			this.panMiddle.TabIndex = 1;
			// 
			// picLeft
			// 
			this.picLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picLeft.Image = ((System.Drawing.Image)(resources.GetObject("picLeft.Image")));
			this.picLeft.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picLeft.ImageDisabled")));
			this.picLeft.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picLeft.ImageMouseDown")));
			this.picLeft.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picLeft.ImageMouseOver")));
			this.picLeft.Location = new System.Drawing.Point(5, 60);
			this.picLeft.Name = "picLeft";
			this.picLeft.Size = new System.Drawing.Size(26, 26);
			this.picLeft.TabIndex = 0;
			this.picLeft.ToolTip = "Remove the selected servers from the site";
			this.picLeft.Click += new System.EventHandler(this.picLeft_Click);
			// 
			// picRight
			// 
			this.picRight.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picRight.Image = ((System.Drawing.Image)(resources.GetObject("picRight.Image")));
			this.picRight.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRight.ImageDisabled")));
			this.picRight.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRight.ImageMouseDown")));
			this.picRight.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRight.ImageMouseOver")));
			this.picRight.Location = new System.Drawing.Point(5, 32);
			this.picRight.Name = "picRight";
			this.picRight.Size = new System.Drawing.Size(26, 26);
			this.picRight.TabIndex = 1;
			this.picRight.ToolTip = "Apply the selected servers to the site";
			this.picRight.Click += new System.EventHandler(this.picRight_Click);
			// 
			// cboNew
			// 
			this.cboNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboNew.Location = new System.Drawing.Point(288, 104);
			this.cboNew.Name = "cboNew";
			this.cboNew.Size = new System.Drawing.Size(196, 21);
			this.cboNew.SortStyle = Infragistics.Win.ValueListSortStyle.AscendingByValue;
			this.cboNew.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cboNew, "The standard to add or delete");
			this.cboNew.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboNew_KeyPress);
			// 
			// picDeleteSite
			// 
			this.picDeleteSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteSite.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteSite.Image")));
			this.picDeleteSite.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteSite.ImageDisabled")));
			this.picDeleteSite.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteSite.ImageMouseDown")));
			this.picDeleteSite.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteSite.ImageMouseOver")));
			this.picDeleteSite.Location = new System.Drawing.Point(516, 104);
			this.picDeleteSite.Name = "picDeleteSite";
			this.picDeleteSite.Size = new System.Drawing.Size(24, 24);
			this.picDeleteSite.TabIndex = 2;
			this.toolTip1.SetToolTip(this.picDeleteSite, "Delete the standard with the specified name");
			this.picDeleteSite.ToolTip = "";
			this.picDeleteSite.Click += new System.EventHandler(this.picDeleteSite_Click);
			// 
			// picAddSite
			// 
			this.picAddSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddSite.Image = ((System.Drawing.Image)(resources.GetObject("picAddSite.Image")));
			this.picAddSite.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddSite.ImageDisabled")));
			this.picAddSite.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddSite.ImageMouseDown")));
			this.picAddSite.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddSite.ImageMouseOver")));
			this.picAddSite.Location = new System.Drawing.Point(488, 104);
			this.picAddSite.Name = "picAddSite";
			this.picAddSite.Size = new System.Drawing.Size(24, 24);
			this.picAddSite.TabIndex = 1;
			this.picAddSite.ToolTip = "";
			this.toolTip1.SetToolTip(this.picAddSite, "Add a new standard with the specified name");
			this.picAddSite.Click += new System.EventHandler(this.picAddSite_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.Location = new System.Drawing.Point(24, 488);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 63;
			this.btnCancel.Text = "Cancel";
			this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblConfiguration
			// 
			this.lblConfiguration.AutoSize = true;
			this.lblConfiguration.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConfiguration.Location = new System.Drawing.Point(28, 84);
			this.lblConfiguration.Name = "lblConfiguration";
			this.lblConfiguration.Size = new System.Drawing.Size(138, 19);
			this.lblConfiguration.TabIndex = 55;
			this.lblConfiguration.Text = "Add or Delete a Site";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(28, 108);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(221, 16);
			this.label6.TabIndex = 56;
			this.label6.Text = "Enter the name of the site to add or delete :";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(28, 92);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(512, 4);
			this.pictureBox2.TabIndex = 60;
			this.pictureBox2.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(28, 136);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(165, 19);
			this.label2.TabIndex = 61;
			this.label2.Text = "Site/Server Assignment";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(28, 144);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(512, 4);
			this.pictureBox1.TabIndex = 62;
			this.pictureBox1.TabStop = false;
			// 
			// ucSites
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.cboNew);
			this.Controls.Add(this.picDeleteSite);
			this.Controls.Add(this.picAddSite);
			this.Controls.Add(this.lblConfiguration);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.panMain);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.cboSites);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Name = "ucSites";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.cboSites)).EndInit();
			this.panMain.ResumeLayout(false);
			this.panRight.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeSite)).EndInit();
			this.panLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeServers)).EndInit();
			this.panMiddle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cboNew)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Keeps panMiddle fixed, stretches panLeft up to it, and stretches panRight from its right
		/// edge to panMain's right edge. Example: with panMain 512 wide and panMiddle at Left 232
		/// and 36 wide, panLeft becomes 232 wide and panRight starts at 268 with a width of 244.
		/// </summary>
		private void panMain_Resize(object sender, System.EventArgs e)
		{
			panLeft.Height
				=panRight.Height
				=panMain.Height;

			panLeft.Width
				=panMiddle.Left;

			panRight.Left
				=panMiddle.Right;

			panRight.Width
				=panMain.Width 
				- panRight.Left;
		}

		/// <summary>
		/// In the wizard, Reset acts as Back, so the step is set to Scan before stepping back.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{	
			// If in wizard go back to the last page

			if(m_frmMain.IsInWizard)
			{
				m_frmMain.CurrentWizardStep=frmMain.WizardSteps.Scan;
				m_frmMain.WizardBack();

				return;
			}

			// Refresh details

			RefreshDetails();
		}

		/// <summary>
		/// Selected nodes are gathered into a list first because Reposition removes them from the
		/// collection being enumerated. cboSites is disabled so that switching site, which rebuilds
		/// the trees from the database, cannot silently drop the pending moves.
		/// </summary>
		private void picRight_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				cboSites.Enabled = false;

				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				ArrayList arNodes = new ArrayList();

				foreach(UltraTreeNode nodeLoop in treeServers.Nodes)
				{
					if(nodeLoop.Selected)
						arNodes.Add(nodeLoop);
				}

				foreach(UltraTreeNode nodeLoop in arNodes)
					nodeLoop.Reposition(treeSite.Nodes);

				// Clears the selection in both trees so the next arrow click does not move stale
				// selections.
				foreach(UltraTreeNode nodeLoop in treeSite.Nodes)
					nodeLoop.Selected = false;
				
				foreach (UltraTreeNode nodeLoop in treeServers.Nodes)
					nodeLoop.Selected = false;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The mirror of picRight_Click: it moves the selected treeSite nodes back to treeServers
		/// and marks the page dirty.
		/// </summary>
		private void picLeft_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				cboSites.Enabled = false;

				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				ArrayList arNodes = new ArrayList();

				foreach(UltraTreeNode nodeLoop in treeSite.Nodes)
				{
					if(nodeLoop.Selected)
						arNodes.Add(nodeLoop);
				}

				foreach(UltraTreeNode nodeLoop in arNodes)
					nodeLoop.Reposition(treeServers.Nodes);

				foreach(UltraTreeNode nodeLoop in treeSite.Nodes)
					nodeLoop.Selected = false;

				foreach (UltraTreeNode nodeLoop in treeServers.Nodes)
					nodeLoop.Selected = false;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Saves the selected site's full server list, made of every Tag in treeSite, in one
		/// UpdateSiteServers call. If no site is selected, the cast throws and the catch shows the
		/// failure. On success it raises both Sites and Site change notices, unlocks cboSites,
		/// clears the dirty state and, in the wizard, advances to the Completed step. On a false
		/// result the page stays dirty.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				m_frmMain.SetStatusBarText("Saving servers information...");

				long SiteID = (long)cboSites.SelectedItem.DataValue;

				ArrayList arServers = new ArrayList();

				foreach(UltraTreeNode node in treeSite.Nodes)
				{
					String ServerID = (String)node.Tag;

					arServers.Add(ServerID);
				}

				m_frmMain.SetStatusBarText("Saving site information...");

				if(MainApp.Database.UpdateSiteServers(arServers, SiteID))
				{
					iQMessageBox.Show(m_frmMain, "Site information saved successfully. The iQNetScan Service may need to be restarted on the remote servers to complete the applied changes.", "Site information saved", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("Site information saved successfully");

					m_frmMain.DataChanged(DataChangeTypes.Sites);
					m_frmMain.DataChanged(DataChangeTypes.Site);

					cboSites.Enabled = true;

					lblNotSaved.Visible = false;
					btnApply.Enabled = false;

					if(m_frmMain.IsInWizard)
					{
						m_frmMain.CurrentWizardStep=frmMain.WizardSteps.Completed;
						m_frmMain.WizardNext();
					}
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to save the Site information", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					m_frmMain.SetStatusBarText("Failed to save the Site information");
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);

				iQMessageBox.Show(m_frmMain, "Failed to save the Site information: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns every treeSite node to treeServers, then moves across each node whose Tag
		/// matches a server ID the database lists for the site. IDs with no matching node are
		/// skipped.
		/// </summary>
		private void cboSites_ValueChanged(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				panMain.Enabled = true;

				// Always moves index 0, because each Reposition shrinks the collection.
				while(treeSite.Nodes.Count > 0)
					treeSite.Nodes[0].Reposition(treeServers.Nodes);

				if(cboSites.SelectedItem != null)
				{
					ArrayList ar = MainApp.Database.GetSiteServers((long)cboSites.SelectedItem.DataValue);

					foreach(String Server in ar)
					{
						for(int c=0; c<treeServers.Nodes.Count; c++)
						{
							if(treeServers.Nodes[c].Tag.Equals(Server))
							{
								treeServers.Nodes[c].Reposition(treeSite.Nodes);

								break;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);				

				// Locks the trees so a partly loaded list cannot be edited; the next successful
				// change re-enables them.
				panMain.Enabled = false;

				iQMessageBox.Show(m_frmMain, "Failed to load the servers for the selected site: " + ex.Message, "Load failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Warns before discarding unapplied changes, with No as the default. The name is trimmed
		/// and checked case-insensitively against keys that are upper-cased, so "  lab " is refused
		/// when a site named "LAB" exists.
		/// </summary>
		private void picAddSite_Click(object sender, System.EventArgs e)
		{
			if(btnApply.Enabled)
				if(iQMessageBox.Show(this, "The current site has unapplied changes. Are you sure you want to change discard them?", "Unapplied changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					return;

			Cursor = Cursors.WaitCursor;

			try
			{
				String newSiteName = cboNew.Text.Trim();

				if(newSiteName.Length == 0)
				{
					iQMessageBox.Show(m_frmMain, "Please enter a site name", "No site name", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("Please enter a site name");

					cboNew.Focus();

					return;
				}

				Hashtable sites = MainApp.Database.GetSitesKeyedByAliasToUpper();

				if(sites.ContainsKey(newSiteName.ToUpper()))
				{
					iQMessageBox.Show(m_frmMain, "A site already exists with this name", "Site exists", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("A site already exists with this name");

					cboNew.Focus();

					return;
				}

				m_frmMain.SetStatusBarText("Creating new site...");
			
				if(MainApp.Database.CreateSite(newSiteName))
				{
					m_frmMain.DataChanged(DataChangeTypes.Sites);

					iQMessageBox.Show(m_frmMain, "Site created successfully", "Site created", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("Site created successfully");

					// Update the local hash of sites to includ this new one

					sites = MainApp.Database.GetSitesKeyedByAliasToUpper();

					cboNew.Clear();

					long siteID = (long)sites[newSiteName.ToUpper()];

					// Apply the default settings

					MainApp.Database.SetDefaultSettings(siteID);

					// Adds the site to both combos instead of calling RefreshDetails. Setting
					// cboSites.Text then selects it, which rebuilds the trees for that site.
					cboNew.Items.Add(siteID, newSiteName);
					cboSites.Items.Add(siteID, newSiteName);

					cboSites.Text = newSiteName;
					cboSites.Focus();
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to create site", "Create site failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					m_frmMain.SetStatusBarText("Failed to create site");
				}

				sites.Clear();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);

				iQMessageBox.Show(m_frmMain, "Failed to create site: " + ex.Message, "Create site failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Progress-form callback; the caller casts the result to bool.
		/// </summary>
		private Object DeleteSite()
		{
			return MainApp.Database.DeleteSite(m_DeleteSiteID);
		}	
		
		/// <summary>
		/// Deletion uses cboNew's selected item, not its typed text, so a name typed without
		/// picking a list entry counts as empty. Whether the doomed site is MainApp.SiteID is
		/// recorded before deletion; after success the page reloads and, for the active site, the
		/// welcome control reloads and picks a site with SetSite.
		/// </summary>
		private void picDeleteSite_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				String deleteSiteName = cboNew.SelectedItem != null ? cboNew.SelectedItem.DisplayText.Trim() : "";

				if(deleteSiteName.Length == 0)
				{
					iQMessageBox.Show(m_frmMain, "Please enter a site name", "No site name", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("Please enter a site name");

					cboNew.Focus();

					return;
				}

				Hashtable sites = MainApp.Database.GetSitesKeyedByAliasToUpper();

				// This check runs before the name check, so with only one site every deletion
				// attempt gets this refusal.
				if(sites.Keys.Count == 1)
				{
					iQMessageBox.Show(m_frmMain, "iQNetScan requires at least one site to operate successfully. Deletion of this site has been prevented.", "Site cannot be deleted", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					m_frmMain.SetStatusBarText("Cannot delete site.");

					return;
				}
				
				if(!sites.ContainsKey(deleteSiteName.ToUpper()))
				{
					iQMessageBox.Show(m_frmMain, "A site does not exist with this name", "Site does not exist", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					m_frmMain.SetStatusBarText("A site does not exist with this name");

					cboNew.Focus();

					return;
				}

				if(iQMessageBox.Show(m_frmMain, "Are you sure you wish to delete this site? Deleting sites is a database-intensive action, and may take some time.", "Delete site", MessageBoxButtons.YesNo, MessageBoxIcon.Information).Equals(DialogResult.No))
					return;

				m_frmMain.SetStatusBarText("Deleting site...");

				// Deleteing all the sites data takes a while, use a callback so we can display the current process.

				m_DeleteSiteID = (long)cboNew.SelectedItem.DataValue;

				bool isActiveSite = false;

				if(m_DeleteSiteID == MainApp.SiteID)
					isActiveSite = true;

				bool deleted = (bool)frmProgress.StartBackgroupProcess(this, "Deleting site...", new solvoDor.iQNetScan.GUI.frmProgress.LoadingCallback(DeleteSite));

				if(deleted)
				{
					m_frmMain.DataChanged(DataChangeTypes.Sites);

					iQMessageBox.Show(m_frmMain, "Site deleted successfully", "Site deleted", MessageBoxButtons.OK, MessageBoxIcon.Information);

					m_frmMain.SetStatusBarText("Site deleted successfully");

					RefreshDetails();

					if(isActiveSite)
					{
						// Reload welcome the list

						m_frmMain.WelcomeControl.RefreshDetails();

						// Use the default site

						m_frmMain.WelcomeControl.SetSite();

						iQMessageBox.Show(m_frmMain, "The current site has changed", "Site Updated", MessageBoxButtons.OK, MessageBoxIcon.Information);						
					}
				}
				else
				{
					iQMessageBox.Show(m_frmMain, "Failed to delete site", "Delete site failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					m_frmMain.SetStatusBarText("Failed to delete site");
				}

				sites.Clear();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);

				iQMessageBox.Show(m_frmMain, "Failed to delete site: " + ex.Message, "Delete site failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		#region NetScanControl Members

		/// <summary>
		/// The dirty flag is btnApply.Enabled: arrow clicks set it, while a successful Apply and
		/// RefreshDetails clear it.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			return btnApply.Enabled;
		}

		internal override bool IsEnterprise()
		{
			return true;
		}

		internal override void AfterDisplay()
		{
		}

		/// <summary>
		/// Reloads when a sites change has been recorded since the last load, or on first display.
		/// Then it relabels Apply as Next and Reset as Back, and shows Cancel, whenever a wizard is
		/// running.
		/// </summary>
		internal override void BeforeDisplay()
		{
			if(m_hashChanged.ContainsKey(DataChangeTypes.Sites))
				RefreshDetails();
			else if(!m_bPopulated)
			{
				m_bPopulated = true;

				RefreshDetails();
			}

			btnApply.Text = m_frmMain.IsInWizard ? "Next" : "Apply";
			btnReset.Text = m_frmMain.IsInWizard ? "Back" : "Reset";
			lblNotSaved.Text = m_frmMain.IsInWizard ? "Please click 'Next' to save changes" : "Changes have not yet been applied ";
			btnCancel.Visible = m_frmMain.IsInWizard;
		}

		#endregion

		/// <summary>
		/// A linear search comparing each item's DataValue, converted by Utils.GetLong; with no
		/// match the selection is left unchanged. A match sets SelectedIndex, which rebuilds the
		/// trees for that site.
		/// </summary>
		internal void SelectSite(long SiteID)
		{
			// Loop through all the elements looking for a match of ID
			for(int i = 0; i < cboSites.Items.Count; ++i)
			{
				if(Utils.GetLong(cboSites.Items[i].DataValue) == SiteID)
				{
					// Found it - set it as the selected item and break out
					cboSites.SelectedIndex = i;
					return;
				}
			}
		} // void SelectSite()

		/// <summary>
		/// Matches on the exact, case-sensitive display text; with no match nothing changes.
		/// </summary>
		internal void SelectSite(string SiteAlias)
		{
			// Loop through all the elements looking for a match of alias
			for(int i = 0; i < cboSites.Items.Count; ++i)
			{
				if(Utils.GetString(cboSites.Items[i].DisplayText) == SiteAlias)
				{
					// Found it - set it as the selected item and break out
					cboSites.SelectedIndex = i;
					return;
				}
			}
		} // void SelectSite()

		/// <summary>
		/// Enter in cboNew acts as the Add button; the null EventArgs is never read by
		/// picAddSite_Click.
		/// </summary>
		private void cboNew_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
				picAddSite_Click(sender, null);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_frmMain.CancelWizard();
		}
	}
}
