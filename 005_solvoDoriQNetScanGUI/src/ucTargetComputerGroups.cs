/*
 * Lets the user manage stored groups of scan targets: create or delete a group by name, pick which
 * named computers (a checkbox tree grouped by site) and IP-based entries belong to the selected
 * group, and choose and order the standards applied to it. RefreshDetails reloads groups,
 * standards and computers from MainApp.Database and selects the first group, whose
 * cboGroup_ValueChanged ticks its members and moves its applied standards into treeGroup. Edits
 * live only in the controls until Apply; each edit shows lblNotSaved, enables btnApply and
 * disables cboGroup, so another group can't be loaded over unsaved work. btnApply_Click turns
 * checked nodes, listed IP strings and treeGroup order into member and standard lists and writes
 * them with UpdateGroup and UpdateGroupStandards. In wizard mode Apply becomes Skip and Reset
 * becomes Back.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.Misc;

using solvoDor;
using solvoDor.Collections;
using solvoDor.iQNetScan;
using LicenseType = solvoDor.Activation.LicenseType;
using Infragistics.Win.UltraWinEditors;
using System.Text.RegularExpressions;

#endregion

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Hosted by frmMain, which it uses for status text, message box ownership, wizard navigation
	/// and DataChanged notifications.
	/// </summary>
	public class ucTargetComputerGroups : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
		/// <summary>
		/// Two-level checkbox tree: top nodes are keyed by a lower-case name and tagged with a
		/// target type ID; child nodes are keyed by the whole lower-case 'site\host' target and
		/// tagged with the machine's type ID.
		/// </summary>
		private Infragistics.Win.UltraWinTree.UltraTree treeTargets;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Visible whenever the controls hold edits that btnApply has not yet saved; its text is
		/// switched to a Skip prompt in wizard mode.
		/// </summary>
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		/// <summary>
		/// Its Enabled state doubles as the page's unsaved-changes flag (HasUnappliedChanges), and
		/// the text "Skip" turns a click into wizard navigation instead of a save.
		/// </summary>
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboIPType;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtIP1;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtIP2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lblConfiguration;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		/// <summary>
		/// Error icon anchor shared by both IP boxes; a non-empty error on it is how picAddIP_Click
		/// knows validation failed.
		/// </summary>
		private System.Windows.Forms.Panel panIPError;
		private solvoDor.iQNetScan.PictureButton picAddIP;
		private solvoDor.iQNetScan.PictureButton picAddGroup;
		private solvoDor.iQNetScan.PictureButton picDeleteGroup;
		private solvoDor.iQNetScan.PictureButton picDeleteIP;
		private frmMain m_frmMain=null;
		private System.Windows.Forms.ToolTip toolTip1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboNew;
        private Label label8;
        private Label label9;
		/// <summary>
		/// Set while code changes check states, so treeTargets_AfterCheck returns at once instead
		/// of re-entering itself from its own changes.
		/// </summary>
		private bool m_bIgnoreTreeCheck=false;
        /// <summary>
        /// IP-based members as plain strings: a single address, 'start-end' for a range or
        /// 'address/mask' for a subnet; btnApply_Click infers the type from the '-' or '/'.
        /// </summary>
        private System.Windows.Forms.ListBox lstMembers;
        /// <summary>
        /// Standards read by RefreshDetails to fill treeStandards; that method empties it again
        /// before returning.
        /// </summary>
        private Hashlist m_hashStandards = null;
        /// <summary>
        /// Multiline box lying under lstMembers; entering it hands focus straight to the list.
        /// </summary>
        private UltraTextEditor ultraTextEditor1;
        private Label lblIPDivider;
        private ListBox lstAppliedStandards;
        private UltraButton btnCancel;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private solvoDor.iQNetScan.PictureButton picRefreshComputers;
        private UltraTabControl tabGroup;
        private UltraTabPageControl pageMembers;
        private Panel pnlMembers;
        private UltraTabPageControl pageStandards;
        private Panel panMain;
        private Label label7;
        private PictureBox pictureBox1;
        private Panel panRight;
        /// <summary>
        /// Standards applied to the group, top first; node position becomes the saved priority and
        /// each Tag holds the standard ID.
        /// </summary>
        private UltraTree treeGroup;
        private Label lblRight;
        private Label label10;
        private Panel panLeft;
        private Label lblLeft;
        /// <summary>
        /// Standards not applied to the group, set to sort ascending; Tags hold standard IDs as in
        /// treeGroup.
        /// </summary>
        private UltraTree treeStandards;
        private Panel panMiddle;
        private PictureButton picDown;
        private PictureButton picUp;
        private PictureButton picLeft;
        private PictureButton picRight;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the controls, loads data, then gates the standards tab by licence.
		/// </summary>
		public ucTargetComputerGroups(solvoDor.iQNetScan.GUI.frmMain MainForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// The comparer is set before sorting is switched on; later RefreshSort calls re-apply
			// it after nodes are loaded or checked.
			treeTargets.Override.SortComparer = new CheckedTreeSorter();
			treeTargets.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
            this.Dock = DockStyle.Fill;

			// Must be set before RefreshDetails, which reaches m_frmMain through SetError for
			// status text.
			m_frmMain=MainForm;
            RefreshDetails();
            // The standards tab is usable only for enterprise or Limited licences; BeforeDisplay
            // separately hides it in wizard mode.
            if (MainApp.IsEnterprise || MainApp.LicenseType == LicenseType.Limited)
            {
                tabGroup.Tabs["STANDARDS"].Enabled = true;
            }
            else
            {
                tabGroup.Tabs["STANDARDS"].Enabled = false;
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the base call disposes the child
			// controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucTargetComputerGroups));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinTree.Override override2 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.pageMembers = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.pnlMembers = new System.Windows.Forms.Panel();
            this.picRefreshComputers = new solvoDor.iQNetScan.PictureButton();
            this.label8 = new System.Windows.Forms.Label();
            this.panIPError = new System.Windows.Forms.Panel();
            this.picAddIP = new solvoDor.iQNetScan.PictureButton();
            this.lstMembers = new System.Windows.Forms.ListBox();
            this.picDeleteIP = new solvoDor.iQNetScan.PictureButton();
            this.txtIP2 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.txtIP1 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label9 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cboIPType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblIPDivider = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.treeTargets = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraTextEditor1 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.pageStandards = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.panMain = new System.Windows.Forms.Panel();
            this.panRight = new System.Windows.Forms.Panel();
            this.treeGroup = new Infragistics.Win.UltraWinTree.UltraTree();
            this.lblRight = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.panLeft = new System.Windows.Forms.Panel();
            this.lblLeft = new System.Windows.Forms.Label();
            this.treeStandards = new Infragistics.Win.UltraWinTree.UltraTree();
            this.panMiddle = new System.Windows.Forms.Panel();
            this.picDown = new solvoDor.iQNetScan.PictureButton();
            this.picUp = new solvoDor.iQNetScan.PictureButton();
            this.picLeft = new solvoDor.iQNetScan.PictureButton();
            this.picRight = new solvoDor.iQNetScan.PictureButton();
            this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblNotSaved = new System.Windows.Forms.Label();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblConfiguration = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this.picAddGroup = new solvoDor.iQNetScan.PictureButton();
            this.picDeleteGroup = new solvoDor.iQNetScan.PictureButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cboNew = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.lstAppliedStandards = new System.Windows.Forms.ListBox();
            this.tabGroup = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.label7 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pageMembers.SuspendLayout();
            this.pnlMembers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtIP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboIPType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditor1)).BeginInit();
            this.pageStandards.SuspendLayout();
            this.panMain.SuspendLayout();
            this.panRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeGroup)).BeginInit();
            this.panLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeStandards)).BeginInit();
            this.panMiddle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroup)).BeginInit();
            this.tabGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageMembers
            // 
            this.pageMembers.Controls.Add(this.pnlMembers);
            this.pageMembers.Location = new System.Drawing.Point(1, 23);
            this.pageMembers.Name = "pageMembers";
            this.pageMembers.Size = new System.Drawing.Size(584, 242);
            // 
            // pnlMembers
            // 
            this.pnlMembers.Controls.Add(this.picRefreshComputers);
            this.pnlMembers.Controls.Add(this.label8);
            this.pnlMembers.Controls.Add(this.panIPError);
            this.pnlMembers.Controls.Add(this.picAddIP);
            this.pnlMembers.Controls.Add(this.lstMembers);
            this.pnlMembers.Controls.Add(this.picDeleteIP);
            this.pnlMembers.Controls.Add(this.txtIP2);
            this.pnlMembers.Controls.Add(this.txtIP1);
            this.pnlMembers.Controls.Add(this.label9);
            this.pnlMembers.Controls.Add(this.label5);
            this.pnlMembers.Controls.Add(this.cboIPType);
            this.pnlMembers.Controls.Add(this.lblIPDivider);
            this.pnlMembers.Controls.Add(this.label4);
            this.pnlMembers.Controls.Add(this.label3);
            this.pnlMembers.Controls.Add(this.label2);
            this.pnlMembers.Controls.Add(this.treeTargets);
            this.pnlMembers.Controls.Add(this.ultraTextEditor1);
            this.pnlMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMembers.Location = new System.Drawing.Point(0, 0);
            this.pnlMembers.Name = "pnlMembers";
            this.pnlMembers.Size = new System.Drawing.Size(584, 242);
            this.pnlMembers.TabIndex = 48;
            // 
            // picRefreshComputers
            // 
            this.picRefreshComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picRefreshComputers.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.Image")));
            this.picRefreshComputers.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageDisabled")));
            this.picRefreshComputers.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseDown")));
            this.picRefreshComputers.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseOver")));
            this.picRefreshComputers.Location = new System.Drawing.Point(540, 84);
            this.picRefreshComputers.Name = "picRefreshComputers";
            this.picRefreshComputers.Size = new System.Drawing.Size(26, 26);
            this.picRefreshComputers.TabIndex = 48;
            this.picRefreshComputers.ToolTip = "Delete an IP based member to the group";
            this.picRefreshComputers.Click += new System.EventHandler(this.picRefreshComputers_Click);
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 140);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(203, 16);
            this.label8.TabIndex = 35;
            this.label8.Text = "Note: IP based members must be in the";
            // 
            // panIPError
            // 
            this.panIPError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panIPError.Location = new System.Drawing.Point(516, 216);
            this.panIPError.Name = "panIPError";
            this.panIPError.Size = new System.Drawing.Size(20, 20);
            this.panIPError.TabIndex = 22;
            // 
            // picAddIP
            // 
            this.picAddIP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picAddIP.Image = ((System.Drawing.Image)(resources.GetObject("picAddIP.Image")));
            this.picAddIP.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddIP.ImageDisabled")));
            this.picAddIP.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddIP.ImageMouseDown")));
            this.picAddIP.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddIP.ImageMouseOver")));
            this.picAddIP.Location = new System.Drawing.Point(540, 188);
            this.picAddIP.Name = "picAddIP";
            this.picAddIP.Size = new System.Drawing.Size(24, 24);
            this.picAddIP.TabIndex = 6;
            this.picAddIP.ToolTip = "Add an IP based member to the group";
            this.picAddIP.Click += new System.EventHandler(this.picAddIP_Click);
            // 
            // lstMembers
            // 
            this.lstMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lstMembers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstMembers.Location = new System.Drawing.Point(308, 120);
            this.lstMembers.Name = "lstMembers";
            this.lstMembers.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstMembers.Size = new System.Drawing.Size(224, 52);
            this.lstMembers.TabIndex = 1;
            // 
            // picDeleteIP
            // 
            this.picDeleteIP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picDeleteIP.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteIP.Image")));
            this.picDeleteIP.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteIP.ImageDisabled")));
            this.picDeleteIP.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteIP.ImageMouseDown")));
            this.picDeleteIP.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteIP.ImageMouseOver")));
            this.picDeleteIP.Location = new System.Drawing.Point(540, 116);
            this.picDeleteIP.Name = "picDeleteIP";
            this.picDeleteIP.Size = new System.Drawing.Size(24, 24);
            this.picDeleteIP.TabIndex = 2;
            this.picDeleteIP.ToolTip = "Delete an IP based member to the group";
            this.picDeleteIP.Click += new System.EventHandler(this.picDeleteIP_Click);
            // 
            // txtIP2
            // 
            this.txtIP2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.errorProvider1.SetIconPadding(this.txtIP2, 5);
            this.txtIP2.Location = new System.Drawing.Point(440, 188);
            this.txtIP2.Name = "txtIP2";
            this.txtIP2.Size = new System.Drawing.Size(100, 21);
            this.txtIP2.TabIndex = 5;
            this.txtIP2.Text = "255.255.255.255";
            this.toolTip1.SetToolTip(this.txtIP2, "The subnet mask of the member to add to the group");
            this.txtIP2.Validated += new System.EventHandler(this.txtIP2_Validated);
            // 
            // txtIP1
            // 
            this.txtIP1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtIP1.Enabled = false;
            this.errorProvider1.SetIconPadding(this.txtIP1, 5);
            this.txtIP1.Location = new System.Drawing.Point(304, 188);
            this.txtIP1.Name = "txtIP1";
            this.txtIP1.Size = new System.Drawing.Size(100, 21);
            this.txtIP1.TabIndex = 4;
            this.txtIP1.Text = "255.255.255.255";
            this.toolTip1.SetToolTip(this.txtIP1, "The IP address of the member to add");
            this.txtIP1.Validated += new System.EventHandler(this.txtIP1_Validated);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 156);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(222, 16);
            this.label9.TabIndex = 36;
            this.label9.Text = "same domain as the service to be scanned.";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(164, 192);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 16);
            this.label5.TabIndex = 16;
            this.label5.Text = "as a member :";
            // 
            // cboIPType
            // 
            this.cboIPType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboIPType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboIPType.Enabled = false;
            valueListItem1.DataValue = "IP";
            valueListItem1.DisplayText = "IP address";
            valueListItem2.DataValue = "RANGE";
            valueListItem2.DisplayText = "IP range";
            valueListItem3.DataValue = "SUBNET";
            valueListItem3.DisplayText = "IP subnet";
            this.cboIPType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this.cboIPType.Location = new System.Drawing.Point(52, 188);
            this.cboIPType.Name = "cboIPType";
            this.cboIPType.Size = new System.Drawing.Size(108, 21);
            this.cboIPType.TabIndex = 3;
            this.toolTip1.SetToolTip(this.cboIPType, "The type of IP based member to add to the group");
            this.cboIPType.ValueChanged += new System.EventHandler(this.cboIPType_ValueChanged);
            // 
            // lblIPDivider
            // 
            this.lblIPDivider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblIPDivider.AutoSize = true;
            this.lblIPDivider.Location = new System.Drawing.Point(416, 192);
            this.lblIPDivider.Name = "lblIPDivider";
            this.lblIPDivider.Size = new System.Drawing.Size(8, 16);
            this.lblIPDivider.TabIndex = 47;
            this.lblIPDivider.Text = "-";
            this.lblIPDivider.Visible = false;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 192);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 16);
            this.label4.TabIndex = 14;
            this.label4.Text = "Add an";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 120);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(212, 16);
            this.label3.TabIndex = 12;
            this.label3.Text = "Members specified based on IP address :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(181, 16);
            this.label2.TabIndex = 10;
            this.label2.Text = "The named members of the group :";
            // 
            // treeTargets
            // 
            this.treeTargets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.treeTargets.Enabled = false;
            this.treeTargets.FullRowSelect = true;
            this.treeTargets.Location = new System.Drawing.Point(304, 12);
            this.treeTargets.Name = "treeTargets";
            this.treeTargets.Size = new System.Drawing.Size(232, 96);
            this.treeTargets.TabIndex = 0;
            this.toolTip1.SetToolTip(this.treeTargets, "The named members of the selected group");
            this.treeTargets.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeTargets_AfterCheck);
            // 
            // ultraTextEditor1
            // 
            this.ultraTextEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            appearance7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ultraTextEditor1.Appearance = appearance7;
            this.errorProvider1.SetIconPadding(this.ultraTextEditor1, 5);
            this.ultraTextEditor1.Location = new System.Drawing.Point(304, 116);
            this.ultraTextEditor1.Multiline = true;
            this.ultraTextEditor1.Name = "ultraTextEditor1";
            this.ultraTextEditor1.Size = new System.Drawing.Size(232, 68);
            this.ultraTextEditor1.TabIndex = 38;
            this.ultraTextEditor1.Enter += new System.EventHandler(this.ultraTextEditor1_Enter);
            // 
            // pageStandards
            // 
            this.pageStandards.Controls.Add(this.panMain);
            this.pageStandards.Location = new System.Drawing.Point(-10000, -10000);
            this.pageStandards.Name = "pageStandards";
            this.pageStandards.Size = new System.Drawing.Size(584, 242);
            // 
            // panMain
            // 
            this.panMain.Controls.Add(this.panRight);
            this.panMain.Controls.Add(this.panLeft);
            this.panMain.Controls.Add(this.panMiddle);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.DockPadding.All = 5;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(584, 242);
            this.panMain.TabIndex = 7;
            this.panMain.Resize += new System.EventHandler(this.panMain_Resize);
            // 
            // panRight
            // 
            this.panRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panRight.Controls.Add(this.treeGroup);
            this.panRight.Controls.Add(this.lblRight);
            this.panRight.Controls.Add(this.label10);
            this.panRight.Location = new System.Drawing.Point(331, 5);
            this.panRight.Name = "panRight";
            this.panRight.Size = new System.Drawing.Size(252, 236);
            this.panRight.TabIndex = 2;
            // 
            // treeGroup
            // 
            this.treeGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeGroup.Location = new System.Drawing.Point(0, 32);
            this.treeGroup.Name = "treeGroup";
            override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
            this.treeGroup.Override = override1;
            this.treeGroup.ShowLines = false;
            this.treeGroup.ShowRootLines = false;
            this.treeGroup.Size = new System.Drawing.Size(248, 168);
            this.treeGroup.TabIndex = 0;
            this.toolTip1.SetToolTip(this.treeGroup, "Standards that have been applied to the group");
            // 
            // lblRight
            // 
            this.lblRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRight.Location = new System.Drawing.Point(-4, 0);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(252, 28);
            this.lblRight.TabIndex = 0;
            this.lblRight.Text = "Select standards from the list below and remove from the group by clicking the lef" +
                "t arrow";
            this.lblRight.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.Location = new System.Drawing.Point(-4, 200);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(252, 36);
            this.label10.TabIndex = 2;
            this.label10.Text = "Standards are enforced from top to bottom, click on the up or down arrows to move" +
                " a standard.";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panLeft
            // 
            this.panLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panLeft.Controls.Add(this.lblLeft);
            this.panLeft.Controls.Add(this.treeStandards);
            this.panLeft.Location = new System.Drawing.Point(5, 5);
            this.panLeft.Name = "panLeft";
            this.panLeft.Size = new System.Drawing.Size(236, 236);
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
            this.lblLeft.Text = "Select standards from the list below and apply to the group by clicking the right " +
                "arrow";
            this.lblLeft.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // treeStandards
            // 
            this.treeStandards.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeStandards.Location = new System.Drawing.Point(0, 32);
            this.treeStandards.Name = "treeStandards";
            override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
            override2.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
            this.treeStandards.Override = override2;
            this.treeStandards.ShowLines = false;
            this.treeStandards.ShowRootLines = false;
            this.treeStandards.Size = new System.Drawing.Size(236, 168);
            this.treeStandards.TabIndex = 0;
            this.toolTip1.SetToolTip(this.treeStandards, "Available standards that have not been applied to the group");
            // 
            // panMiddle
            // 
            this.panMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.panMiddle.Controls.Add(this.picDown);
            this.panMiddle.Controls.Add(this.picUp);
            this.panMiddle.Controls.Add(this.picLeft);
            this.panMiddle.Controls.Add(this.picRight);
            this.panMiddle.Location = new System.Drawing.Point(268, 5);
            this.panMiddle.Name = "panMiddle";
            this.panMiddle.Size = new System.Drawing.Size(36, 200);
            this.panMiddle.TabIndex = 1;
            // 
            // picDown
            // 
            this.picDown.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picDown.Image = ((System.Drawing.Image)(resources.GetObject("picDown.Image")));
            this.picDown.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDown.ImageDisabled")));
            this.picDown.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDown.ImageMouseDown")));
            this.picDown.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDown.ImageMouseOver")));
            this.picDown.Location = new System.Drawing.Point(5, 128);
            this.picDown.Name = "picDown";
            this.picDown.Size = new System.Drawing.Size(26, 26);
            this.picDown.TabIndex = 3;
            this.picDown.ToolTip = "Lower the priority of the selected standards";
            this.picDown.Click += new System.EventHandler(this.picDown_Click);
            // 
            // picUp
            // 
            this.picUp.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picUp.Image = ((System.Drawing.Image)(resources.GetObject("picUp.Image")));
            this.picUp.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picUp.ImageDisabled")));
            this.picUp.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picUp.ImageMouseDown")));
            this.picUp.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picUp.ImageMouseOver")));
            this.picUp.Location = new System.Drawing.Point(5, 100);
            this.picUp.Name = "picUp";
            this.picUp.Size = new System.Drawing.Size(26, 26);
            this.picUp.TabIndex = 2;
            this.picUp.ToolTip = "Raise the priority of the selected standards";
            this.picUp.Click += new System.EventHandler(this.picUp_Click);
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
            this.picLeft.TabIndex = 1;
            this.picLeft.ToolTip = "Remove the selected standards from the group";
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
            this.picRight.TabIndex = 0;
            this.picRight.ToolTip = "Apply the selected standards to the group";
            this.picRight.Click += new System.EventHandler(this.picRight_Click);
            // 
            // cboGroup
            // 
            this.cboGroup.Location = new System.Drawing.Point(332, 188);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(220, 21);
            this.cboGroup.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboGroup.TabIndex = 3;
            this.toolTip1.SetToolTip(this.cboGroup, "The group to view or modifiy");
            this.cboGroup.ValueChanged += new System.EventHandler(this.cboGroup_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.label1.Location = new System.Drawing.Point(28, 192);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(207, 16);
            this.label1.TabIndex = 8;
            this.label1.Text = "Please select a group to view or modify :";
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(492, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page allows groups of computers that are to be scanned regularly to be stored" +
                " so that they do not need to be specified each time they are to be scanned.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(171, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Target Computer Groups";
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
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
            this.pictureBox4.Size = new System.Drawing.Size(568, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // lblNotSaved
            // 
            this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNotSaved.AutoSize = true;
            this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
            this.lblNotSaved.Location = new System.Drawing.Point(104, 491);
            this.lblNotSaved.Name = "lblNotSaved";
            this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
            this.lblNotSaved.TabIndex = 23;
            this.lblNotSaved.Text = "Changes have not yet been applied ";
            this.lblNotSaved.Visible = false;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(520, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Reset";
            this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(440, 488);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 128);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(232, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "Enter the name of the group to add or delete :";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(28, 104);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(568, 4);
            this.pictureBox2.TabIndex = 32;
            this.pictureBox2.TabStop = false;
            // 
            // lblConfiguration
            // 
            this.lblConfiguration.AutoSize = true;
            this.lblConfiguration.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblConfiguration.Location = new System.Drawing.Point(28, 96);
            this.lblConfiguration.Name = "lblConfiguration";
            this.lblConfiguration.Size = new System.Drawing.Size(153, 19);
            this.lblConfiguration.TabIndex = 2;
            this.lblConfiguration.Text = "Add or Delete a Group";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // picAddGroup
            // 
            this.picAddGroup.Image = ((System.Drawing.Image)(resources.GetObject("picAddGroup.Image")));
            this.picAddGroup.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddGroup.ImageDisabled")));
            this.picAddGroup.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddGroup.ImageMouseDown")));
            this.picAddGroup.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddGroup.ImageMouseOver")));
            this.picAddGroup.Location = new System.Drawing.Point(556, 124);
            this.picAddGroup.Name = "picAddGroup";
            this.picAddGroup.Size = new System.Drawing.Size(24, 24);
            this.picAddGroup.TabIndex = 1;
            this.picAddGroup.ToolTip = "Add a new group with the specified name";
            this.picAddGroup.Click += new System.EventHandler(this.picAddGroup_Click);
            // 
            // picDeleteGroup
            // 
            this.picDeleteGroup.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteGroup.Image")));
            this.picDeleteGroup.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteGroup.ImageDisabled")));
            this.picDeleteGroup.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteGroup.ImageMouseDown")));
            this.picDeleteGroup.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteGroup.ImageMouseOver")));
            this.picDeleteGroup.Location = new System.Drawing.Point(584, 124);
            this.picDeleteGroup.Name = "picDeleteGroup";
            this.picDeleteGroup.Size = new System.Drawing.Size(24, 24);
            this.picDeleteGroup.TabIndex = 2;
            this.picDeleteGroup.ToolTip = "Delete the group with the specified name";
            this.picDeleteGroup.Click += new System.EventHandler(this.picDeleteGroup_Click);
            // 
            // cboNew
            // 
            this.cboNew.Location = new System.Drawing.Point(332, 124);
            this.cboNew.Name = "cboNew";
            this.cboNew.Size = new System.Drawing.Size(220, 21);
            this.cboNew.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboNew.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cboNew, "The name of the group to add or delete");
            this.cboNew.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboNew_KeyPress);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(24, 491);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lstAppliedStandards
            // 
            this.lstAppliedStandards.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstAppliedStandards.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstAppliedStandards.Location = new System.Drawing.Point(476, 228);
            this.lstAppliedStandards.Name = "lstAppliedStandards";
            this.lstAppliedStandards.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstAppliedStandards.Size = new System.Drawing.Size(152, 299);
            this.lstAppliedStandards.TabIndex = 50;
            // 
            // tabGroup
            // 
            this.tabGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabGroup.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabGroup.Controls.Add(this.pageMembers);
            this.tabGroup.Controls.Add(this.pageStandards);
            this.tabGroup.Location = new System.Drawing.Point(28, 216);
            this.tabGroup.Name = "tabGroup";
            this.tabGroup.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabGroup.Size = new System.Drawing.Size(588, 268);
            this.tabGroup.TabIndex = 4;
            appearance1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            ultraTab1.ActiveAppearance = appearance1;
            appearance2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            ultraTab1.Appearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            ultraTab1.ClientAreaAppearance = appearance3;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            ultraTab1.HotTrackAppearance = appearance4;
            ultraTab1.Key = "MEMBERS";
            appearance5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            ultraTab1.SelectedAppearance = appearance5;
            ultraTab1.TabPage = this.pageMembers;
            ultraTab1.Text = "Group Members";
            ultraTab2.Key = "STANDARDS";
            ultraTab2.TabPage = this.pageStandards;
            ultraTab2.Text = "Group Standards";
            this.tabGroup.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(584, 242);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label7.Location = new System.Drawing.Point(28, 160);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(131, 19);
            this.label7.TabIndex = 7;
            this.label7.Text = "View or Edit Group";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(28, 168);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(568, 4);
            this.pictureBox1.TabIndex = 34;
            this.pictureBox1.TabStop = false;
            // 
            // ucTargetComputerGroups
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.tabGroup);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboNew);
            this.Controls.Add(this.picDeleteGroup);
            this.Controls.Add(this.picAddGroup);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblConfiguration);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lblNotSaved);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboGroup);
            this.Controls.Add(this.btnApply);
            this.Name = "ucTargetComputerGroups";
            this.Size = new System.Drawing.Size(620, 524);
            this.pageMembers.ResumeLayout(false);
            this.pnlMembers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtIP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboIPType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditor1)).EndInit();
            this.pageStandards.ResumeLayout(false);
            this.panMain.ResumeLayout(false);
            this.panRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeGroup)).EndInit();
            this.panLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeStandards)).EndInit();
            this.panMiddle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroup)).EndInit();
            this.tabGroup.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Keeps the standards tab in three columns around the fixed-width middle button strip.
        /// With panMain 584 wide and panMiddle spanning 268 to 304, panLeft becomes 268 wide and
        /// panRight starts at 304 with width 584 - 304 = 280; both side panels take panMain's full
        /// height.
        /// </summary>
        private void panMain_Resize(object sender, EventArgs e)
        {
            panLeft.Height = panRight.Height = panMain.Height;
            panLeft.Width = panMiddle.Left;
            panRight.Left = panMiddle.Right;
            panRight.Width = panMain.Width - panRight.Left;
        }

        #region Main Event Handlers

		/// <summary>
		/// Forwards to the link handler so the picture and the link open the same help topic.
		/// </summary>
		private void picContents_Click(object sender, System.EventArgs e)
		{
			lnkContents_Click(null,null);
		}

		/// <summary>
		/// Opens help contents through the main form's tool runner.
		/// </summary>
		private void lnkContents_Click(object sender, System.EventArgs e)
		{
			m_frmMain.RunTool("Help:Contents");
		}

		/// <summary>
		/// Forwards to the FAQ link handler.
		/// </summary>
		private void picFAQ_Click(object sender, System.EventArgs e)
		{
			lnkFAQ_LinkClicked(null,null);
		}

		private void lnkFAQ_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			m_frmMain.RunTool("Help:FAQ");
		}

        /// <summary>
        /// Keeps a site node's check state consistent with its children and marks the page dirty. A
        /// tag of 2 or 4 makes the changed node itself the parent to reconcile; any other tag
        /// reconciles its parent.
        /// </summary>
        private void treeTargets_AfterCheck(object sender, NodeEventArgs e)
        {
            if (m_bIgnoreTreeCheck)
                return;
            // The guard is raised because setting ctrl.CheckedState below raises AfterCheck again.
            m_bIgnoreTreeCheck = true;
            try
            {
                long nTypeID = (long)e.TreeNode.Tag;
                UltraTreeNode ctrl;
                if(nTypeID==2 || nTypeID==4)
                {
                    ctrl = e.TreeNode;
                }
                else
                {
                    ctrl = e.TreeNode.Parent;
                }
                // Example: site node unchecked, user checks child 'pc7' → a child is checked and
                // the site is Unchecked, so the site becomes Indeterminate; unchecking 'pc7' again
                // finds no checked child and sets it back to Unchecked. A parent unchecked by the
                // user while a child is still checked is set back to Checked.
                if (ctrl.CheckedState != CheckState.Checked)
                {
                    bool bChildChecked = false;
                    foreach (UltraTreeNode node in ctrl.Nodes)
                    {
                        if (node.CheckedState == CheckState.Checked)
                        {
                            bChildChecked = true;
                            break;
                        }
                    }
                    if (bChildChecked && ctrl.CheckedState == CheckState.Unchecked)
                    {
                        if (ctrl == e.TreeNode)
                            ctrl.CheckedState = CheckState.Checked;
                        else
                            ctrl.CheckedState = CheckState.Indeterminate;
                    }
                    else if (!bChildChecked && ctrl.CheckedState == CheckState.Indeterminate)
                        ctrl.CheckedState = CheckState.Unchecked;
                }
                // A fully checked parent is collapsed because btnApply_Click saves it as one
                // member and does not look at its children.
                if (nTypeID == 2 || nTypeID == 4)
                {
                    if (ctrl.CheckedState == CheckState.Checked)
                    {
                        ctrl.CollapseAll();
                    }
                }
                // Marks the page dirty and locks group selection and group add/delete so the edit
                // can't be lost by switching groups before Apply.
                lblNotSaved.Visible = true;
                cboGroup.Enabled = false;
                cboNew.Enabled = false;
                picAddGroup.Enabled = false;
                picDeleteGroup.Enabled = false;
                btnApply.Enabled = true;
            }
            catch (System.Exception ex)
            {
                // Errors are only traced; the finally block still drops the guard so later checks
                // are handled.
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                m_bIgnoreTreeCheck = false;
            }
        }

		/// <summary>
		/// Reshapes the entry row for the chosen member kind; picAddIP_Click later reads
		/// lblIPDivider.Visible and Text to decide how to validate and join the boxes.
		/// </summary>
		private void cboIPType_ValueChanged(object sender, System.EventArgs e)
		{
            // A single address uses txtIP1 alone at the list's width and returns early, skipping
            // the shared show-both step at the end.
            if (((string)cboIPType.SelectedItem.DataValue).Equals("IP"))
            {
                lblIPDivider.Visible = false;
                txtIP2.Visible = false;
                txtIP1.Width = ultraTextEditor1.Width;
                toolTip1.SetToolTip(txtIP1, "The IP address of the member to add to the group");
                return;
            }
            else if (((string)cboIPType.SelectedItem.DataValue).Equals("RANGE"))
            {
                // Range mode joins the two boxes with '-', which btnApply_Click later reads as a
                // range.
                lblIPDivider.Text = "-";
                txtIP2.Enabled = true;
                toolTip1.SetToolTip(txtIP1, "The lower limit of the range of the member to add to the group");
                toolTip1.SetToolTip(txtIP2, "The upper limit of the range of the member to add to the group");
            }
            else
            {
                // Subnet mode joins with '/' and pre-fills txtIP2 with the mask 255.255.255.0.
                lblIPDivider.Text = "/";
                txtIP2.Text = "255.255.255.0";
                toolTip1.SetToolTip(txtIP1, "The IP address of the member to add to the group");
                toolTip1.SetToolTip(txtIP2, "The subnet mask of the member to add to the group");
            }
            lblIPDivider.Visible = true;
            txtIP2.Visible = true;
            txtIP1.Width = txtIP2.Width;
		}

		/// <summary>
		/// Creates a group named by cboNew after rejecting a blank name or one already present; the
		/// lookup uses the upper-cased name.
		/// </summary>
		private void picAddGroup_Click(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			try
			{
				string sGroupName=cboNew.Text.Trim();
				if(sGroupName.Length==0)
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Please enter a group name","No group name",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Please enter a group name");
					cboNew.Focus();
					// Early returns still pass through finally, which restores the cursor.
					return;
				}
				Hashlist hashGroups=MainApp.Database.GetGroupsKeyedByName();
				if(hashGroups.ContainsKey(sGroupName.ToUpper()))
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"A group already exists with this name","Group exists",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("A group already exists with this name");
					cboNew.Focus();
					return;
				}

				m_frmMain.SetStatusBarText("Creating new group...");
				if(MainApp.Database.CreateGroup(sGroupName))
				{
					// Tells the main form groups changed before this page reloads itself with
					// RefreshDetails.
					m_frmMain.DataChanged(DataChangeTypes.Groups);
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Group created successfully","Group created",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Group created successfully");
					RefreshDetails();
					// After the reload the new group is found by exact display text and selected,
					// which loads it into the editors through cboGroup_ValueChanged.
					for(int i=0;i<cboGroup.Items.Count;i++)
					{
						if(cboGroup.Items[i].DisplayText==sGroupName)
						{
							cboGroup.SelectedIndex=i;
							break;
						}
					}
                    cboGroup.Focus();
                    // A group now exists, so the wizard's Skip label and prompt are replaced by
                    // the normal Apply ones.
                    btnApply.Text = "Apply";
                    lblNotSaved.Text = "Changes have not yet been applied";
				}
				else
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to create group","Create group failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to create group");
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
				solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to create group: "+ex.Message,"Create group failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			finally
			{
				// Runs on every path, including early returns and exceptions.
				this.Cursor=Cursors.Default;
			}
		}

		/// <summary>
		/// Deletes the group named in cboNew after checking the name is non-blank and present,
		/// using the same upper-cased lookup as picAddGroup_Click.
		/// </summary>
		private void picDeleteGroup_Click(object sender, System.EventArgs e)
		{
			this.Cursor=Cursors.WaitCursor;
			try
			{
				string sGroupName=cboNew.Text.Trim();
				if(sGroupName.Length==0)
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Please enter a group name","No group name",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Please enter a group name");
					cboNew.Focus();
					return;
				}
				Hashlist hashGroups=MainApp.Database.GetGroupsKeyedByName();
				if(!hashGroups.ContainsKey(sGroupName.ToUpper()))
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"A group does not exist with this name","Group does not exist",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("A group does not exist with this name");
					cboNew.Focus();
					return;
				}

				m_frmMain.SetStatusBarText("Deleting group...");
				if(MainApp.Database.DeleteGroup(sGroupName))
				{
					m_frmMain.DataChanged(DataChangeTypes.Groups);
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Group deleted successfully","Group deleted",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Group deleted successfully");
					RefreshDetails();
                    // In the wizard with no groups left, Apply reverts to Skip and stays enabled
                    // so the user can go on without a group.
                    if (cboNew.Items.Count == 0 && m_frmMain.IsInWizard)
                    {
                        btnApply.Text = m_frmMain.IsInWizard ? "Skip" : "Apply";
                        btnApply.Enabled = true;
                        lblNotSaved.Text = "Please click 'Skip' to continue without creating a group";
                    }
				}
				else
				{

					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to delete group","Delete group failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to delete group");
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
				solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to delete group: "+ex.Message,"Delete group failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			finally
			{
				this.Cursor=Cursors.Default;
			}
		}

		/// <summary>
		/// Loads the selected group into every editor: clears all ticks, ticks stored named
		/// members, lists IP members and rebuilds the applied-standards list. The finally block
		/// always leaves the page with no pending changes, so switching groups discards unsaved
		/// edits.
		/// </summary>
		private void cboGroup_ValueChanged(object sender, System.EventArgs e)
		{
            this.Cursor = Cursors.WaitCursor;
			try
			{
                ValueListItem item = cboGroup.SelectedItem;
                // An item whose text is a single space counts as no group and disables the member
                // editors.
                bool bEnabled = (item != null && !item.DisplayText.Equals(" "));
                treeTargets.Enabled = bEnabled;
                lstMembers.Enabled = bEnabled;
                cboIPType.Enabled = bEnabled;
                txtIP1.Enabled = bEnabled;
                lblIPDivider.Enabled = bEnabled;
                txtIP2.Enabled = bEnabled;
                picAddIP.Enabled = bEnabled;
                picDeleteIP.Enabled = bEnabled;
                // With no selection it returns here; finally still resets the page.
                if (item == null)
                    return;

                tabGroup.Tabs["STANDARDS"].Text = "Group Standards for " + item.DisplayText;

				// Clearing is done under the guard so AfterCheck does not mark the page dirty for
				// each node.
				m_bIgnoreTreeCheck=true;
				foreach(UltraTreeNode nodeName in treeTargets.Nodes)
				{
					nodeName.CheckedState=CheckState.Unchecked;
					foreach(UltraTreeNode nodeAddress in nodeName.Nodes)
					{
						nodeAddress.CheckedState=CheckState.Unchecked;
					}
				}
				m_bIgnoreTreeCheck=false;

				lstMembers.Items.Clear();
				txtIP1.Clear();
				txtIP2.Clear();
				// The cast needs DataValue to hold a boxed long group ID, as the items added in
				// RefreshDetails carry.
				Hashlist hashMembers=MainApp.Database.GetGroupMembers((long)cboGroup.SelectedItem.DataValue);

				int n;
				string sName;
				foreach(GroupMember gmem in hashMembers.Values)
				{
                    System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, gmem);
					// Members are matched to nodes by the keys LoadComputers builds. These checks
					// are set with the guard off, so any AfterCheck events reach
					// treeTargets_AfterCheck to reconcile parents; the dirty state it sets is
					// undone in finally.
					switch(gmem.TargetTypeID)
					{
						case (long)TargetTypes.Domain:
						case (long)TargetTypes.Workgroup:
							foreach(UltraTreeNode nodeName in treeTargets.Nodes)
							{
								if(nodeName.Key.Equals(gmem.Target.ToLower()))
								{
									nodeName.CheckedState=CheckState.Checked;
									break;
								}
							}
							break;
						case (long)TargetTypes.PC:
                        case (long)TargetTypes.Server:

							// A PC or server target is 'site\host': 'SITE1\PC7' finds the top node
							// 'site1' and then its child 'site1\pc7'. Without a backslash IndexOf
							// gives -1, Substring throws and the catch only traces it.
							n=gmem.Target.IndexOf(@"\");
							sName=gmem.Target.Substring(0,n).ToLower();

							foreach(UltraTreeNode nodeName in treeTargets.Nodes)
							{
								if(nodeName.Key.Equals(sName))
								{
									foreach(UltraTreeNode nodeAddress in nodeName.Nodes)
									{
										if(nodeAddress.Key.Equals(gmem.Target.ToLower()))
										{
											nodeAddress.CheckedState=CheckState.Checked;
											break;
										}
									}
									break;
								}
							}
							break;
						case (long)TargetTypes.IP:
							lstMembers.Items.Add(gmem.Target);
							break;
					}
				}
				// Ranges and then subnets are listed in later passes, so lstMembers shows single
				// addresses first, then ranges, then masks.
				foreach(GroupMember gmem in hashMembers.Values)
				{
					if(gmem.TargetTypeID==(long)TargetTypes.IPRange)
					{
						lstMembers.Items.Add(gmem.Target);
					}
				}
				foreach(GroupMember gmem in hashMembers.Values)
				{
					if(gmem.TargetTypeID==(long)TargetTypes.IPMask)
					{
						lstMembers.Items.Add(gmem.Target);
					}
				}

                // Every applied standard is first returned to the available tree, then the group's
                // stored standards are moved across in the order GetGroupStandards returns them,
                // which becomes the treeGroup order.
                while (treeGroup.Nodes.Count > 0)
                {
                    treeGroup.Nodes[0].Reposition(treeStandards.Nodes);
                }
                if (cboGroup.SelectedItem != null)
                {
                    ArrayList alStandards=MainApp.Database.GetGroupStandards((long)cboGroup.SelectedItem.DataValue);
                    foreach(GroupStandards gs in alStandards)
                    {
                        for (int i = 0; i < treeStandards.Nodes.Count;i++ )
                        {
                            // Tag.Equals compares boxed values, so it matches only when StandardID
                            // has the same numeric type as the Standard.ID stored in the Tag.
                            if (treeStandards.Nodes[i].Tag.Equals(gs.StandardID))
                            {
                                treeStandards.Nodes[i].Reposition(treeGroup.Nodes);
                                break;
                            }
                        }
                    }
                }
				// Collapsed and re-sorted so checked nodes are ordered by CheckedTreeSorter.
				treeTargets.CollapseAll();
				treeTargets.RefreshSort();
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
			finally
			{
                // Runs after the early return as well: group controls are re-enabled and the dirty
                // markers cleared.
                cboGroup.Enabled = true;
                treeTargets.Enabled = true;
                cboNew.Enabled = true;
                picAddGroup.Enabled = true;
                picDeleteGroup.Enabled = true;
                lblNotSaved.Visible = false;
                btnApply.Enabled = false;
                this.Cursor = Cursors.Default;
			}
		}

		private void txtIP1_Validated(object sender, System.EventArgs e)
		{
			try
			{
				// The shared error is cleared first, so a stale message from either box is
				// dropped.
				SetError(panIPError,"");
				if(txtIP1.Text.Length>0)
				{
					string sRegex="^(?:(?:25[0-5]|2[0-4]\\d|[01]\\d\\d|\\d?\\d)(?(\\.?\\d)\\.)){4}$";
					Regex rxIP=new Regex(sRegex);
					Match m=rxIP.Match(txtIP1.Text);
					if(!m.Success)
					{					
						SetError(panIPError,"Please enter a valid IP address");
						txtIP1.Focus();
					}
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
		}

        /// <summary>
        /// Shows the message beside the control and in the status bar; an empty message clears
        /// both.
        /// </summary>
        private void SetError(Control Ctrl, string Message)
        {
            try
            {
                errorProvider1.SetError(Ctrl, Message);
                m_frmMain.SetStatusBarText(Message);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

		private void txtIP2_Validated(object sender, System.EventArgs e)
		{
			try
			{
				SetError(panIPError,"");
				if(txtIP2.Text.Length>0)
				{
					string sRegex="^(?:(?:25[0-5]|2[0-4]\\d|[01]\\d\\d|\\d?\\d)(?(\\.?\\d)\\.)){4}$";
					Regex rxIP=new Regex(sRegex);
					Match m=rxIP.Match(txtIP2.Text);
					if(!m.Success)
					{
						// The divider text tells range ('-') from subnet ('/') so the message
						// names the right field.
						if(lblIPDivider.Text.Equals("-"))
						{
							SetError(panIPError,"Please enter a valid IP address");
						}
						else
						{
							SetError(panIPError,"Please enter a valid subnet mask");
						}
						txtIP2.Focus();
					}
					// This check also runs after a format error and, if it fails too, its message
					// replaces the earlier one.
					if(lblIPDivider.Text.Equals("-"))
					{
						string sSubStr=txtIP2.Text.Substring(0,txtIP2.Text.LastIndexOf(".")+1);
						if(!txtIP1.Text.StartsWith(sSubStr))
						{
							SetError(panIPError,"Start and end IP must be in the same class C range");
							txtIP2.Focus();
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
		}

		/// <summary>
		/// Validation is run directly so the add is refused whenever panIPError holds an error;
		/// txtIP2 is checked only when it is in use and txtIP1 passed.
		/// </summary>
		private void picAddIP_Click(object sender, System.EventArgs e)
		{
			txtIP1_Validated(null,null);
			if(lblIPDivider.Visible && errorProvider1.GetError(panIPError).Length==0)
			{
				txtIP2_Validated(null,null);
			}
			if(errorProvider1.GetError(panIPError).Length>0)
				return;
			if(!lblIPDivider.Visible)
			{
				if(txtIP1.Text.Length==0)
				{
					return;
				}
			}
			else if(txtIP1.Text.Length==0 || txtIP2.Text.Length == 0)
			{
				return;
			}
			string newItem;
			if(!lblIPDivider.Visible)
			{
				newItem=txtIP1.Text;
			}
			else
			{
				newItem=txtIP1.Text + lblIPDivider.Text + txtIP2.Text;
			}
			if(lstMembers.Items.Contains(newItem))
			{
				solvoDor.iQNetScan.iQMessageBox.Show("The specified member already exists","Duplicate detected");
				return;
			}
			lstMembers.Items.Add(newItem);
			// Marks the page dirty and locks group selection and group add/delete until Apply or
			// Reset.
			lblNotSaved.Visible=true;
			btnApply.Enabled=true;
			cboGroup.Enabled=false;
			cboNew.Enabled=false;
			picAddGroup.Enabled=false;
			picDeleteGroup.Enabled=false;
		}

		/// <summary>
		/// Removes every selected IP member from the list only; nothing is written until Apply.
		/// </summary>
		private void picDeleteIP_Click(object sender, System.EventArgs e)
		{
			if(lstMembers.SelectedItem==null)
			{
				solvoDor.iQNetScan.iQMessageBox.Show("Please select a member to delete","Nothing selected");
				return;
			}
			// The selection is copied first because removing items while enumerating SelectedItems
			// would change that collection mid-loop.
			System.Collections.ArrayList itemsToRemove=new System.Collections.ArrayList();
			foreach(object item in lstMembers.SelectedItems)
			{
				itemsToRemove.Add(item);
			}
			foreach(object item in itemsToRemove)
			{
				lstMembers.Items.Remove(item);
			}

			lblNotSaved.Visible=true;
			btnApply.Enabled=true;
			cboGroup.Enabled=false;
			cboNew.Enabled=false;
			picAddGroup.Enabled=false;
			picDeleteGroup.Enabled=false;
		}

		/// <summary>
		/// In the wizard this button reads Back and steps back; otherwise it reloads from the
		/// database, discarding edits.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
            if (m_frmMain.IsInWizard)
            {
                m_frmMain.WizardBack();
                return;
            }
			RefreshDetails();
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
            // Compared upper-cased; the Skip label comes from BeforeDisplay or
            // picDeleteGroup_Click.
            if (btnApply.Text.ToUpper() == "SKIP")
            {
                m_frmMain.WizardNext();
                return;
            }
			this.Cursor=Cursors.WaitCursor;
			try
			{
				m_frmMain.SetStatusBarText("Saving group...");
                // Editors are disabled while saving so nothing changes between gathering and
                // writing.
                cboNew.Enabled = false;
                picAddGroup.Enabled = false;
                picDeleteGroup.Enabled = false;
                treeTargets.Enabled = false;
                lstMembers.Enabled = false;
                cboIPType.Enabled = false;
                txtIP1.Enabled = false;
                lblIPDivider.Enabled = false;
                txtIP2.Enabled = false;
                picAddIP.Enabled = false;
                picDeleteIP.Enabled = false;
				// Remembered so the same group can be reselected after the save.
				int nCurrentGroup=cboGroup.SelectedIndex;
				long nGroupID=(long)cboGroup.SelectedItem.DataValue;
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Changing group ID : " + nGroupID);

				ArrayList alGroupMembers=new ArrayList();
				// A Checked top node is saved as one member with its own key and tag; an
				// Indeterminate one contributes only its Checked children. Keys are stored
				// upper-cased.
				foreach(UltraTreeNode nodeName in treeTargets.Nodes)
				{
					if(nodeName.CheckedState!=CheckState.Unchecked)
					{
						if(nodeName.CheckedState==CheckState.Checked)
						{
							alGroupMembers.Add(new GroupMember(nGroupID,((string)nodeName.Key).ToUpper(),(long)nodeName.Tag));
						}
						else
						{
							foreach(UltraTreeNode nodeAddress in nodeName.Nodes)
							{
								if(nodeAddress.CheckedState==CheckState.Checked)
								{
									alGroupMembers.Add(new GroupMember(nGroupID,((string)nodeAddress.Key).ToUpper(),(long)nodeAddress.Tag));
								}
							}
						}
					}
				}
				foreach(string sIP in lstMembers.Items)
				{
					if(sIP.Length>0)
					{
						long nTypeID;
						if(sIP.IndexOf("-")>0)
						{
							nTypeID=7;
						}
						else if(sIP.IndexOf("/")>0)
						{
							nTypeID=8;
						}
						else
						{
							nTypeID=6;
						}
						alGroupMembers.Add(new GroupMember(nGroupID,sIP,nTypeID));
					}
				}
                ArrayList alStandards = new ArrayList();
                // Priority counts from 1 in treeGroup order, so the top standard gets 1, the next
                // 2, and so on.
                int nStandardPriority = 1;
                foreach (UltraTreeNode tn in treeGroup.Nodes)
                {
                    long nStandardID = (long)tn.Tag;
                    alStandards.Add(new GroupStandards(nGroupID, nStandardID, nStandardPriority++));
                }
				// && short-circuits: standards are written only if the member update succeeds; if
				// the second write fails the page reports failure with members already saved.
				if(MainApp.Database.UpdateGroup(nGroupID,alGroupMembers) && MainApp.Database.UpdateGroupStandards(nGroupID,alStandards))
				{
					// Notifies the main form of both changes so other pages reload.
					m_frmMain.DataChanged(DataChangeTypes.AppliedStandards);
					m_frmMain.DataChanged(DataChangeTypes.GroupMembers);
                    cboNew.Enabled = true;
                    picAddGroup.Enabled = true;
                    picDeleteGroup.Enabled = true;
                    cboGroup.Enabled = true;
                    treeTargets.Enabled = false;
                    lstMembers.Enabled = false;
                    cboIPType.Enabled = false;
                    txtIP1.Enabled = false;
                    lblIPDivider.Enabled = false;
                    txtIP2.Enabled = false;
                    picAddIP.Enabled = false;
                    picDeleteIP.Enabled = false;
                    btnApply.Enabled = false;
					SetError(panIPError,"");
					btnApply.Enabled=false;
					lblNotSaved.Visible=false;
					this.Cursor=Cursors.Default;
					// Reselects the saved group by its remembered index.
					cboGroup.SelectedIndex=nCurrentGroup;
                    if (!m_frmMain.IsInWizard)
                    {
                        solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain, "Group saved successfully", "Group saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // In the wizard, Yes stays on the page to create another group; any other
                        // answer moves to the next step.
                        DialogResult res=solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain, "Group saved successfully, would you like to create another one?", "Group saved", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                        if (!res.Equals(DialogResult.Yes))
                        {
                            m_frmMain.WizardNext();
                        }
                    }
					m_frmMain.SetStatusBarText("Group saved successfully");
				}
				else
				{
					solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to save the group","Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the group");
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
				solvoDor.iQNetScan.iQMessageBox.Show(m_frmMain,"Failed to save the group: "+ex.Message,"Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				m_frmMain.SetStatusBarText("Group save failed: "+ ex.Message);
			}
		}

		#endregion

        #region Public and Internal Overrides

        /// <summary>
        /// Reloads groups, standards and computers from the database and resets every editor to a
        /// state with no pending changes. m_hashChanged is cleared at the end, so BeforeDisplay
        /// reloads again only after new changes are recorded.
        /// </summary>
        private void RefreshDetails()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cboNew.Clear();
                cboNew.Items.Clear();
                Hashlist hashGroups = MainApp.Database.GetGroups();
                cboGroup.Clear();
                cboGroup.Items.Clear();
                treeStandards.Nodes.Clear();
                treeGroup.Nodes.Clear();
                foreach (Group g in hashGroups.Values)
                {
                    // The same ID/name pairs fill both combos, so cboNew also offers existing
                    // names for deletion.
                    cboNew.Items.Add(g.ID, g.Name);
                    cboGroup.Items.Add(g.ID, g.Name);
                }
                m_hashStandards = MainApp.Database.GetStandards();
                foreach (Standard s in m_hashStandards.Values)
                {
                    // A standard with ID 0 is skipped and never offered.
                    if (s.ID == 0) continue;
                    // Keyed by the ID text and tagged with the ID, which cboGroup_ValueChanged and
                    // btnApply_Click read.
                    UltraTreeNode n = treeStandards.Nodes.Add(s.ID.ToString(), s.Name);
                    n.Tag = s.ID;
                }
                lstMembers.Items.Clear();
                cboIPType.SelectedIndex = 0;
                txtIP1.Clear();
                txtIP2.Clear();
                cboNew.Enabled = true;
                picAddGroup.Enabled = true;
                picDeleteGroup.Enabled = true;
                cboGroup.Enabled = true;
                lstMembers.Enabled = false;
                cboIPType.Enabled = false;
                txtIP1.Enabled = false;
                lblIPDivider.Enabled = false;
                txtIP2.Enabled = false;
                picAddIP.Enabled = false;
                picDeleteIP.Enabled = false;
                // The computer tree must exist before the first group is selected, since that
                // selection ticks nodes in it.
                LoadComputers();
                if (cboGroup.Items.Count > 0)
                {
                    // Selecting the first group raises cboGroup_ValueChanged, which ticks that
                    // group's members in the computers just loaded.
                    cboGroup.SelectedIndex = 0;
                    treeTargets.Enabled = true;
                }
                // Set after the selection so a fresh reload never counts as unsaved.
                btnApply.Enabled = false;
                SetError(panIPError, "");
                hashGroups.Clear();
                m_hashStandards.Clear();
                m_hashChanged.Clear();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                lblNotSaved.Visible = false;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds treeTargets from machines whose type ID is 2 to 5; other types are skipped. IDs 2
        /// and 4 become top-level nodes keyed by the lower-case target; IDs 3 and 5 are 'site\host'
        /// targets placed under a node for their site.
        /// </summary>
        private void LoadComputers()
        {
            treeTargets.Nodes.Clear();
            UltraTreeNode nodeName = null;
            Hashlist hashMachines = MainApp.Database.GetMachines();

            string sMachineName;
            int n;
            string sSite;
            string sHostname;
            UltraTreeNode nodeAddress;
            foreach (Machine m in hashMachines.Values)
            {
                long lTypeID = m.TargetTypeID;
                if (lTypeID < 2 || lTypeID > 5)
                    continue;
                // Subtracting 2 maps IDs 2..5 onto cases 0..3.
                switch (lTypeID - 2)
                {
                    case 0:
                    case 2:
                        sMachineName = m.Target.ToLower();
                        nodeName = treeTargets.Nodes.Add(sMachineName, sMachineName);
                        nodeName.Tag = m.TargetTypeID;
                        nodeName.Override.NodeStyle = NodeStyle.CheckBox;
                        break;
                    case 1:
                    case 3:
                        // 'SITE1\PC7' gives site 'site1', hostname 'pc7' as the node text and
                        // child key 'site1\pc7'.
                        n = m.Target.IndexOf(@"\");
                        sSite = m.Target.Substring(0, n).ToLower();
                        sHostname = m.Target.Substring(n + 1).ToLower();
                        // A site node is reused only when it is the node most recently added, so
                        // the hosts of one site need to arrive together in hashMachines.
                        if (nodeName == null || !nodeName.Key.Equals(sSite))
                        {
                            nodeName = treeTargets.Nodes.Add(sSite, sSite);
                            // The site node's tag decides how cboGroup_ValueChanged matches it and
                            // what type btnApply_Click saves when the whole site is checked.
                            if(m.TargetTypeID == (long)TargetTypes.PC)
                            {
                                nodeName.Tag = (long)TargetTypes.Domain;
                            }
                            else
                            {
                                nodeName.Tag = (long)TargetTypes.Workgroup;
                            }
                            nodeName.Override.NodeStyle = NodeStyle.CheckBox;
                        }
                        nodeAddress = nodeName.Nodes.Add(m.Target.ToLower(), sHostname);
                        nodeAddress.Tag = m.TargetTypeID;
                        nodeAddress.Override.NodeStyle = NodeStyle.CheckBox;
                        break;
                }
            }
            // Sorted and collapsed after all nodes exist so the tree opens in order.
            treeTargets.RefreshSort();
            treeTargets.CollapseAll();
        }
       
        /// <summary>
        /// Apply being enabled means unsaved changes; in the wizard BeforeDisplay enables it for
        /// Skip, so this also returns true there.
        /// </summary>
        internal override bool HasUnappliedChanges()
        {
            return btnApply.Enabled;
        }

        /// <summary>
        /// Switches the labels between wizard mode (Skip/Back/Cancel, no standards tab) and normal
        /// mode. It reloads only when sites, groups, members, computers or standards have changed
        /// since the last refresh.
        /// </summary>
        internal override void BeforeDisplay()
        {
            // Labels are set before any reload; the Skip prompt replaces the unsaved-changes text
            // in wizard mode.
            btnApply.Text = m_frmMain.IsInWizard ? "Skip" : "Apply";
            btnReset.Text = m_frmMain.IsInWizard ? "Back" : "Reset";
            lblNotSaved.Text = (btnApply.Text == "Skip") ? "Please click 'Skip' to continue without creating a group" : "Changes have not yet been applied ";
            btnCancel.Visible = m_frmMain.IsInWizard;
            tabGroup.Tabs["STANDARDS"].Visible = !m_frmMain.IsInWizard;
            // Reloads when any listed change type has been recorded since the last RefreshDetails.
            if ((m_hashChanged.ContainsKey(DataChangeTypes.Site) || m_hashChanged.ContainsKey(DataChangeTypes.Groups) || m_hashChanged.ContainsKey(DataChangeTypes.GroupMembers) || m_hashChanged.ContainsKey(DataChangeTypes.Computers) || m_hashChanged.ContainsKey(DataChangeTypes.Standards) || m_hashChanged.ContainsKey(DataChangeTypes.AppliedStandards)))
            {
                RefreshDetails();
            }
            // Outside the wizard Apply starts disabled; in the wizard Skip is always clickable.
            btnApply.Enabled = btnApply.Text == "Skip";
        }

        /// <summary>
        /// Leaves the wizard through the main form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_frmMain.CancelWizard();
        }
            
        /// <summary>
        /// No work is needed after the page is shown.
        /// </summary>
        internal override void AfterDisplay()
        {
        }

        #endregion

        /// <summary>
        /// Keeps focus off the background box so typing and clicks go to lstMembers.
        /// </summary>
        private void ultraTextEditor1_Enter(object sender, EventArgs e)
        {
            lstMembers.Focus();
        }

        /// <summary>
        /// Moves the selected available standards into the applied list and marks the page dirty.
        /// </summary>
        private void picRight_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cboGroup.Enabled = false;
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;
                // Nodes are collected first because Reposition takes them out of treeStandards,
                // the collection being looped over.
                ArrayList al = new ArrayList();
                foreach (UltraTreeNode n in treeStandards.Nodes)
                {
                    if (n.Selected)
                        al.Add(n);
                }
                foreach (UltraTreeNode n in al)
                {
                    n.Reposition(treeGroup.Nodes);
                }
                // Selection is cleared in both trees so a second click moves nothing by accident.
                foreach (UltraTreeNode n in treeGroup.Nodes)
                {
                    n.Selected = false;
                }
                foreach (UltraTreeNode n in treeStandards.Nodes)
                {
                    n.Selected = false;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Moves selected applied standards back to the available list, which is set to sort
        /// ascending.
        /// </summary>
        private void picLeft_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cboGroup.Enabled = false;
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;
                // Collected first because Reposition removes nodes from treeGroup while it would
                // be enumerated.
                ArrayList al = new ArrayList();
                foreach (UltraTreeNode n in treeGroup.Nodes)
                {
                    if (n.Selected)
                        al.Add(n);
                }
                foreach (UltraTreeNode n in al)
                {
                    n.Reposition(treeStandards.Nodes);
                }
                foreach (UltraTreeNode n in treeGroup.Nodes)
                {
                    n.Selected = false;
                }
                foreach (UltraTreeNode n in treeStandards.Nodes)
                {
                    n.Selected = false;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Moves each selected applied standard one place up unless it is already first, raising
        /// its saved priority.
        /// </summary>
        private void picUp_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cboGroup.Enabled = false;
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;
                
                ArrayList al = new ArrayList();
                foreach (UltraTreeNode n in treeGroup.Nodes)
                {
                    if (n.Selected)
                        al.Add(n);
                }
                foreach (UltraTreeNode n in al)
                {
                    if (n.Index > 0)
                        n.Reposition(treeGroup.Nodes, n.Index - 1);
                    // Re-selected so repeated clicks keep moving the same standards.
                    n.Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Moves each selected applied standard one place down unless it is already last, lowering
        /// its saved priority.
        /// </summary>
        private void picDown_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cboGroup.Enabled = false;
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;

                ArrayList al = new ArrayList();
                foreach (UltraTreeNode n in treeGroup.Nodes)
                {
                    if (n.Selected)
                        al.Add(n);
                }
                foreach (UltraTreeNode n in al)
                {
                    if (n.Index < treeGroup.Nodes.Count - 1)
                        n.Reposition(treeGroup.Nodes, n.Index + 1);
                    n.Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds the computer tree from the database without touching groups or standards.
        /// </summary>
        private void picRefreshComputers_Click(object sender, EventArgs e)
        {
            LoadComputers();
            // The selected group is loaded again, so its members are ticked in the new tree.
            cboGroup_ValueChanged(sender, e);
        }

        /// <summary>
        /// Pressing Enter in the name box acts like clicking the add-group button.
        /// </summary>
        private void cboNew_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                picAddGroup_Click(sender, null);
            }
        }
	}
}
