/*
 * Lets the user narrow the financial report by application and by computer, then passes the chosen
 * criteria to Reports.ShowFinancialReport. RefreshDetails fills a category list, an A–Z
 * application tree and a domain/computer tree from the database, each through a frmProgress
 * loading callback. Checkboxes and option buttons enable or disable the dependent controls, and a
 * handler on the computer tree keeps each domain's check state in step with its computers. On
 * Apply, LoadReport turns the enabled trees into name lists, where null means "no restriction" and
 * an empty list stops the report with a message. BeforeDisplay reloads the data on first show and
 * after site, scan or computer changes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using solvoDor;
using solvoDor.Collections;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;

namespace solvoDor.iQNetScan.GUI
{
    /// <summary>
    /// Page hosted by frmMain; all tree, list and status-bar work runs through the handlers below
    /// on the UI thread.
    /// </summary>
    public class ucFinancialReport : NetScanPage
    {
        #region Class Members

        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRestrictApplications;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optApplications;
        private Infragistics.Win.UltraWinTree.UltraTree treeApplications;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRestrictComputers;
        private Infragistics.Win.UltraWinTree.UltraTree treeComputers;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Infragistics.Win.Misc.UltraButton btnApply;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
        private Infragistics.Win.Misc.UltraButton btnClearApplications;
        private Infragistics.Win.Misc.UltraButton btnAllApplications;
        private Infragistics.Win.Misc.UltraButton btnAllComputers;
        private Infragistics.Win.Misc.UltraButton btnClearComputers;
        /// <summary>
        /// Owning form, used for the status bar, as the message box owner and as the report's
        /// parent.
        /// </summary>
        private frmMain m_frmMain = null;
        /// <summary>
        /// Re-entrancy guard for treeComputers_AfterCheck. It is set while code changes check
        /// states, so those changes are not treated as user clicks.
        /// </summary>
        private bool m_bIgnoreTreeCheck = false;
        /// <summary>
        /// Becomes true after BeforeDisplay's first load, so later displays with no recorded data
        /// change keep the user's choices.
        /// </summary>
        private bool m_bPopulated = false;
        /// <summary>
        /// Checked application names from the last LoadReport. Null means the application tree was
        /// disabled and no restriction applies; an empty list means nothing was checked.
        /// </summary>
        private ArrayList m_alApps = null;
        /// <summary>
        /// Domain or DOMAIN\NAME keys from the last LoadReport. It uses the same null and empty
        /// rules as m_alApps.
        /// </summary>
        private ArrayList m_alComputers = null;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region Constructors and Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ucFinancialReport(frmMain MainForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Uses the tree's default ascending sort for the letter groups and software names.
            this.treeApplications.Override.Sort = SortType.Ascending;

            // The computer tree sorts with CheckedTreeSorter instead of the default comparer; the
            // comparer must be set before Sort is enabled.
            this.treeComputers.Override.SortComparer = new CheckedTreeSorter();
            this.treeComputers.Override.Sort = SortType.Ascending;

			// Fills the page area of the main form.
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

        #endregion

        #region Utility Methods for Threads

        /// <summary>
        /// The three Get methods are static and return object so they match
        /// frmProgress.LoadingCallback. Callers cast the result to Hashlist.
        /// </summary>
        private static object GetSoftwareCategoriesKeyedByName()
        {
            return MainApp.Database.GetSoftwareCategoriesKeyedByName();
        }

        private static object GetSoftware()
        {
            return MainApp.Database.GetSoftwareWithoutLicensing();
        }

        private static object GetMachines()
        {
            return MainApp.Database.GetMachines();
        }

        #endregion

        #region Populate Pane Data

        /// <summary>
        /// Rebuilds every criteria control from the database and resets both restriction checkboxes
        /// to unchecked, discarding any earlier choices. Any failure is logged and stops the
        /// rebuild part-way, leaving the controls as far as they got.
        /// </summary>
        private void RefreshDetails()
        {
            try
            {
                // The finally block clears this text, so it only shows during the load.
                m_frmMain.SetStatusBarText("Loading financial report criteria...");


                // Initialise the categories list
                Hashlist hashCategories = (Hashlist)frmProgress.StartBackgroupProcess(this, "Loading Categories", new frmProgress.LoadingCallback(GetSoftwareCategoriesKeyedByName));


                // Cleared before refilling so a reset does not duplicate categories. Each item's
                // data value is the category ID, which btnApply_Click casts to long.
                this.cboCategory.Items.Clear();
                frmProgress.SetText("Building categories list...");

                // Add all categories to the list
                foreach (SoftwareCategory softwareCategory in hashCategories.Values)
                {
                    this.cboCategory.Items.Add(softwareCategory.ID, softwareCategory.Name);
                }
                // Selects the first category so SelectedItem is set when Apply reads it. With no
                // categories, SelectedItem stays null and Apply's cast throws.
                if (this.cboCategory.Items.Count > 0)
                    this.cboCategory.SelectedIndex = 0;


                // Initialise the applications tree
                Hashlist hashSoftware = (Hashlist)frmProgress.StartBackgroupProcess(this, "Loading Software", new frmProgress.LoadingCallback(GetSoftware));

                // All 26 letter nodes are created up front, so each letter appears even when no
                // software name starts with it.
                this.treeApplications.Nodes.Clear();

                // The loop uses char arithmetic, 'A' through 'Z' inclusive. Each node's key equals
                // its text.
                for (char firstLetter = 'A'; firstLetter <= 'Z'; firstLetter++)
                {
                    this.treeApplications.Nodes.Add(firstLetter.ToString(), firstLetter.ToString());
                }

                frmProgress.SetText("Building software list...");

                // Add all software from the database
                foreach (Software software in hashSoftware.Values)
                {
                    // Errors are caught per item, so a single bad record is logged and skipped
                    // while the rest still load. An empty name makes Substring(0, 1) throw, for
                    // example.
                    try
                    {
                        string firstLetter = software.Name.Substring(0, 1).ToUpper();

                        UltraTreeNode node = null;

                        // A lookup by a key that does not exist may throw or return null; both
                        // cases fall through to the null check below.
                        try
                        {
                            node = this.treeApplications.Nodes[firstLetter];
                        }
                        catch { }

                        // Names starting with a digit or symbol, for example "7-Zip", get their
                        // own group node keyed "7", added after the letters.
                        if (node == null)
                            node = this.treeApplications.Nodes.Add(firstLetter, firstLetter);

                        UltraTreeNode newNode = node.Nodes.Add(software.Name, software.Name);
                        newNode.Override.NodeStyle = NodeStyle.CheckBox;
                        // Every application starts checked, so restricting the list means
                        // unchecking entries.
                        newNode.CheckedState = CheckState.Checked;

                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                    }
                } //foreach

                this.treeApplications.RefreshSort();

                // Resets the option to its first item, "INSTALLED"; the checkbox then disables the
                // option set.
                this.optApplications.CheckedIndex = 0;
                this.chkRestrictApplications.Checked = false;
                this.chkRestrictComputers.Checked = false;

                // Initialise the computer tree
                this.treeComputers.Nodes.Clear();

                // The most recently added top-level domain node. PC and Server entries are
                // compared only against this node, so a domain's machines group under one node
                // only when they arrive one after another.
                UltraTreeNode currentTreeNode = null;

                Hashlist hashMachines = (Hashlist)frmProgress.StartBackgroupProcess(this, "Loading Machines", new frmProgress.LoadingCallback(GetMachines));

                frmProgress.SetText("Building computer list...");

                foreach (Machine machine in hashMachines.Values)
                {
                    // Target types other than the four handled cases are not added to the tree.
                    switch (machine.TargetTypeID)
                    {
                        // Domain targets
                        case (long)TargetTypes.Domain:
                        case (long)TargetTypes.Workgroup:

                            {
                                // Domain and workgroup names are lower-cased, so keys match the
                                // lower-cased prefixes split from computer targets. The tag holds
                                // the target type, which the AfterCheck handler reads.
                                string machineDomain = machine.Target.ToLower();
                                currentTreeNode = this.treeComputers.Nodes.Add(machineDomain, machineDomain);
                                currentTreeNode.Tag = machine.TargetTypeID;
                                currentTreeNode.Override.NodeStyle = NodeStyle.CheckBoxTriState;
                            }
                            break;

                        // Computer targets held as domain\name
                        case (long)TargetTypes.PC:
                        case (long)TargetTypes.Server:

                            {
                                // See if this machine belongs to a domain that has existing been added
                                int backslashPosition = machine.Target.IndexOf(@"\");
                                // Splits "CORP\PC01" into domain "corp" and name "pc01". A target
                                // with no backslash gives IndexOf -1, and Substring(0, -1) throws
                                // into the outer catch, ending the load.
                                string machineDomain = machine.Target.Substring(0, backslashPosition).ToLower();
                                string machineName = machine.Target.Substring(backslashPosition + 1).ToLower();

                                if (currentTreeNode == null || !currentTreeNode.Key.Equals(machineDomain))
                                {
                                    // This belongs to a domain that hasn't been encountered yet
                                    currentTreeNode = this.treeComputers.Nodes.Add(machineDomain, machineDomain);
                                    
                                    // A domain node created implicitly takes its tag from the
                                    // computer's type: PC gives Domain and Server gives Workgroup.
                                    if(machine.TargetTypeID == (long)TargetTypes.PC)
                                        currentTreeNode.Tag = (long)TargetTypes.Domain;
                                    else
                                        currentTreeNode.Tag = (long)TargetTypes.Workgroup;

                                    currentTreeNode.Override.NodeStyle = NodeStyle.CheckBoxTriState;
                                }

                                // The child key keeps the full lower-cased "corp\pc01" form, which
                                // LoadReport upper-cases for the report. The displayed text is
                                // only "pc01".
                                UltraTreeNode newNode = currentTreeNode.Nodes.Add(machine.Target.ToLower(), machineName);
                                newNode.Tag = machine.TargetTypeID;
                                newNode.Override.NodeStyle = NodeStyle.CheckBox;
                            }
                            break;
                    }
                }

                this.treeComputers.RefreshSort();
                this.treeComputers.CollapseAll();
                // Clearing the inherited change list means BeforeDisplay will not reload again
                // until a new change is recorded.
                this.m_hashChanged.Clear();

                // Clear these out because we won't need them anymore
                hashCategories.Clear();
                hashMachines.Clear();
                hashSoftware.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                // Runs whether the load succeeded or failed.
                m_frmMain.SetStatusBarText("");
            }
        }
		#endregion

        #region Dispose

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
		#endregion

        #region InitialiseComponent
        /// <summary>
        /// Designer-built layout. The option set, category list, trees and All/Clear buttons start
        /// disabled to match the unchecked restriction boxes. Event handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucFinancialReport));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.chkRestrictApplications = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.optApplications = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.treeApplications = new Infragistics.Win.UltraWinTree.UltraTree();
            this.chkRestrictComputers = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.treeComputers = new Infragistics.Win.UltraWinTree.UltraTree();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnClearApplications = new Infragistics.Win.Misc.UltraButton();
            this.btnAllApplications = new Infragistics.Win.Misc.UltraButton();
            this.btnAllComputers = new Infragistics.Win.Misc.UltraButton();
            this.btnClearComputers = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.optApplications)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeApplications)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeComputers)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(436, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "The financial report details the levels of over, or under-funding of licenses. Th" +
                "is page allows the report criteria to be tailored to show only the information " +
                "that is required.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(115, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Financial Report";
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
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(28, 72);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // chkRestrictApplications
            // 
            this.chkRestrictApplications.Location = new System.Drawing.Point(28, 84);
            this.chkRestrictApplications.Name = "chkRestrictApplications";
            this.chkRestrictApplications.Size = new System.Drawing.Size(280, 20);
            this.chkRestrictApplications.TabIndex = 0;
            this.chkRestrictApplications.Text = "Restrict the applications included in the report :";
            this.chkRestrictApplications.CheckedChanged += new System.EventHandler(this.chkRestrictApplications_CheckedChanged);
            // 
            // optApplications
            // 
            appearance1.BackColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.optApplications.Appearance = appearance1;
            this.optApplications.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optApplications.Enabled = false;
            this.optApplications.ItemAppearance = appearance5;
            valueListItem1.DataValue = "INSTALLED";
            valueListItem1.DisplayText = "Show only applications that are installed";
            valueListItem2.DataValue = "CATEGORY";
            valueListItem2.DisplayText = "Show only applications in the category :";
            valueListItem3.DataValue = "SELECTED";
            valueListItem3.DisplayText = "Show only the selected applications :";
            this.optApplications.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this.optApplications.ItemSpacingVertical = 6;
            this.optApplications.Location = new System.Drawing.Point(48, 108);
            this.optApplications.Name = "optApplications";
            this.optApplications.Size = new System.Drawing.Size(280, 80);
            this.optApplications.TabIndex = 1;
            this.optApplications.TextIndentation = 2;
            this.optApplications.ValueChanged += new System.EventHandler(this.optApplications_ValueChanged);
            // 
            // cboCategory
            // 
            this.cboCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cboCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboCategory.Enabled = false;
            this.cboCategory.Location = new System.Drawing.Point(288, 128);
            this.cboCategory.Name = "cboCategory";
            this.cboCategory.Size = new System.Drawing.Size(252, 21);
            this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboCategory.TabIndex = 2;
            // 
            // treeApplications
            // 
            this.treeApplications.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeApplications.Enabled = false;
            this.treeApplications.FullRowSelect = true;
            this.treeApplications.Location = new System.Drawing.Point(288, 156);
            this.treeApplications.Name = "treeApplications";
            this.treeApplications.Size = new System.Drawing.Size(252, 116);
            this.treeApplications.TabIndex = 3;
            // 
            // chkRestrictComputers
            // 
            this.chkRestrictComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkRestrictComputers.Location = new System.Drawing.Point(32, 284);
            this.chkRestrictComputers.Name = "chkRestrictComputers";
            this.chkRestrictComputers.Size = new System.Drawing.Size(260, 20);
            this.chkRestrictComputers.TabIndex = 6;
            this.chkRestrictComputers.Text = "Restrict the computers included in the report :";
            this.chkRestrictComputers.CheckedChanged += new System.EventHandler(this.chkRestrictComputers_CheckedChanged);
            // 
            // treeComputers
            // 
            this.treeComputers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeComputers.Enabled = false;
            this.treeComputers.FullRowSelect = true;
            this.treeComputers.Location = new System.Drawing.Point(288, 280);
            this.treeComputers.Name = "treeComputers";
            this.treeComputers.Size = new System.Drawing.Size(252, 188);
            this.treeComputers.TabIndex = 7;
            this.treeComputers.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeComputers_AfterCheck);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(384, 488);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 11;
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(464, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 10;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnClearApplications
            // 
            this.btnClearApplications.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
            this.btnClearApplications.Enabled = false;
            this.btnClearApplications.Location = new System.Drawing.Point(208, 248);
            this.btnClearApplications.Name = "btnClearApplications";
            this.btnClearApplications.TabIndex = 5;
            this.btnClearApplications.Text = "Clear All";
            this.btnClearApplications.Click += new System.EventHandler(this.btnClearApplications_Click);
            // 
            // btnAllApplications
            // 
            this.btnAllApplications.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
            this.btnAllApplications.Enabled = false;
            this.btnAllApplications.Location = new System.Drawing.Point(208, 224);
            this.btnAllApplications.Name = "btnAllApplications";
            this.btnAllApplications.TabIndex = 4;
            this.btnAllApplications.Text = "Select All";
            this.btnAllApplications.Click += new System.EventHandler(this.btnAllApplications_Click);
            // 
            // btnAllComputers
            // 
            this.btnAllComputers.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
            this.btnAllComputers.Enabled = false;
            this.btnAllComputers.Location = new System.Drawing.Point(208, 420);
            this.btnAllComputers.Name = "btnAllComputers";
            this.btnAllComputers.TabIndex = 8;
            this.btnAllComputers.Text = "Select All";
            this.btnAllComputers.Click += new System.EventHandler(this.btnAllComputers_Click);
            // 
            // btnClearComputers
            // 
            this.btnClearComputers.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
            this.btnClearComputers.Enabled = false;
            this.btnClearComputers.Location = new System.Drawing.Point(208, 444);
            this.btnClearComputers.Name = "btnClearComputers";
            this.btnClearComputers.TabIndex = 9;
            this.btnClearComputers.Text = "Clear All";
            this.btnClearComputers.Click += new System.EventHandler(this.btnClearComputers_Click);
            // 
            // ucFinancialReport
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.Controls.Add(this.btnAllComputers);
            this.Controls.Add(this.btnClearComputers);
            this.Controls.Add(this.btnAllApplications);
            this.Controls.Add(this.btnClearApplications);
            this.Controls.Add(this.treeComputers);
            this.Controls.Add(this.treeApplications);
            this.Controls.Add(this.cboCategory);
            this.Controls.Add(this.optApplications);
            this.Controls.Add(this.chkRestrictApplications);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.chkRestrictComputers);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnApply);
            this.Name = "ucFinancialReport";
            this.Size = new System.Drawing.Size(564, 528);
            ((System.ComponentModel.ISupportInitialize)(this.optApplications)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeApplications)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeComputers)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Enable/Disable User Controls

        /// <summary>
        /// Disables every dependent control first, then re-enables only those the current option
        /// needs. For CATEGORY only the category list is enabled; for any other option the
        /// application tree and its two buttons are enabled.
        /// </summary>
        private void chkRestrictApplications_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                bool bChecked = this.chkRestrictApplications.Checked;

                this.optApplications.Enabled = bChecked;
                this.cboCategory.Enabled = false;
                this.treeApplications.Enabled = false;
                this.btnAllApplications.Enabled = false;
                this.btnClearApplications.Enabled = false;

                if (bChecked)
                {
                    // With nothing selected, CheckedItem would be null on the next line, so index
                    // 0 ("INSTALLED") is selected first.
                    if (this.optApplications.CheckedItem == null)
                        this.optApplications.CheckedIndex = 0;

                    if (this.optApplications.CheckedItem.DataValue.Equals("CATEGORY"))
                    {
                        this.cboCategory.Enabled = true;
                    }
                    else
                    {
                        this.treeApplications.Enabled = true;
                        this.btnAllApplications.Enabled = true;
                        this.btnClearApplications.Enabled = true;
                    }
                }
                else
                {
                    // Unchecking clears the option selection, so the next check starts again at
                    // "INSTALLED".
                    this.optApplications.CheckedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Re-runs the enable logic whenever the option changes. Passing nulls is fine because the
        /// target method ignores both arguments.
        /// </summary>
        private void optApplications_ValueChanged(object sender, System.EventArgs e)
        {
            chkRestrictApplications_CheckedChanged(null, null);
        }

        /// <summary>
        /// The computer tree and its two buttons follow the checkbox directly. Check states are
        /// kept, so LoadReport sees the earlier choices if the box is re-checked.
        /// </summary>
        private void chkRestrictComputers_CheckedChanged(object sender, System.EventArgs e)
        {
            bool bChecked = this.chkRestrictComputers.Checked;

            this.treeComputers.Enabled = bChecked;
            this.btnAllComputers.Enabled = bChecked;
            this.btnClearComputers.Enabled = bChecked;
        }

        #endregion

        #region Check all/clear all buttons

        /// <summary>
        /// Only second-level nodes, the software entries, are changed. Letter nodes have no
        /// checkbox style, so they are left alone.
        /// </summary>
        private void btnAllApplications_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (UltraTreeNode nodechar in this.treeApplications.Nodes)
                {
                    foreach (UltraTreeNode nodeChild in nodechar.Nodes)
                    {
                        nodeChild.CheckedState = CheckState.Checked;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        private void btnClearApplications_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (UltraTreeNode nodechar in this.treeApplications.Nodes)
                {
                    foreach (UltraTreeNode nodeChild in nodechar.Nodes)
                    {
                        nodeChild.CheckedState = CheckState.Unchecked;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        #endregion

        #region Computers Tree Handling Methods

        /// <summary>
        /// Keeps a domain node's state in step with its computers after a user click. Because
        /// m_bIgnoreTreeCheck is set before any state is written, this handler's own writes do not
        /// re-enter it.
        /// </summary>
        private void treeComputers_AfterCheck(object sender, NodeEventArgs e)
        {
            if (m_bIgnoreTreeCheck) return;

            this.m_bIgnoreTreeCheck = true;
            try
            {
                UltraTreeNode selectedNode;

                // The tag is set for every node in RefreshDetails. A missing tag would make this
                // unboxing throw into the catch.
                long machineType = (long) e.TreeNode.Tag;

                // Check to see if the selected node is a domain
                if (machineType == 2 || machineType == 4)
                {
                    selectedNode = e.TreeNode;
                }
                else
                {
                    // A computer was selected, so work with its domain
                    selectedNode = e.TreeNode.Parent;
                }

                // If the domain is checked then don't correct its state
                if (selectedNode.CheckedState != CheckState.Checked)
                {
                    bool children_are_checked = false;

                    foreach (UltraTreeNode childNode in selectedNode.Nodes)
                    {
                        if (childNode.CheckedState == CheckState.Checked)
                        {
                            children_are_checked = true;
                            break;
                        }
                    }

                    // Example: domain "corp" is unchecked and the user checks "pc01". Here
                    // children_are_checked is true and the click was on a child, so "corp" becomes
                    // Indeterminate and LoadReport sends "CORP\PC01" instead of "CORP".
                    if (children_are_checked && selectedNode.CheckedState == CheckState.Unchecked)
                    {
                        // A domain that was clicked itself becomes checked, otherwise it is shown as partly checked
                        if (selectedNode == e.TreeNode)
                        {
                            selectedNode.CheckedState = CheckState.Checked;
                        }
                        else
                        {
                            selectedNode.CheckedState = CheckState.Indeterminate;
                        }
                    }
                    else if (!children_are_checked && selectedNode.CheckedState == CheckState.Indeterminate)
                    {
                        selectedNode.CheckedState = CheckState.Unchecked;
                    }
                }

                // If a domain is selected and checked then collapse it
                if (machineType == 2 || machineType == 4)
                {
                    // A fully checked domain is sent as a whole by LoadReport, so its individual
                    // computers no longer matter and are hidden.
                    if (selectedNode.CheckedState == CheckState.Checked)
                    {
                        selectedNode.CollapseAll();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                // Reset in finally so a failure cannot leave the tree ignoring later user clicks.
                m_bIgnoreTreeCheck = false;
            }
        }

        private void btnAllComputers_Click(object sender, System.EventArgs e)
        {
            // Suppresses AfterCheck for the bulk state changes below. The catch swallows every
            // Exception, so the reset after it is always reached.
            this.m_bIgnoreTreeCheck = true;

            try
            {
                foreach (UltraTreeNode nodegroup in this.treeComputers.Nodes)
                {
                    // Domains with computers are set partly checked rather than checked, so
                    // LoadReport lists every computer by name. A domain with none is checked.
                    nodegroup.CheckedState = (nodegroup.Nodes.Count == 0) ? CheckState.Checked : CheckState.Indeterminate;

                    foreach (UltraTreeNode nodeChild in nodegroup.Nodes)
                    {
                        nodeChild.CheckedState = CheckState.Checked;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }

            this.m_bIgnoreTreeCheck = false;
        }

        /// <summary>
        /// Clears both levels, so LoadReport then returns an empty list and Apply shows the "No
        /// computers" message.
        /// </summary>
        private void btnClearComputers_Click(object sender, System.EventArgs e)
        {
            this.m_bIgnoreTreeCheck = true;

            try
            {
                foreach (UltraTreeNode nodegroup in this.treeComputers.Nodes)
                {
                    nodegroup.CheckedState = CheckState.Unchecked;

                    foreach (UltraTreeNode nodeChild in nodegroup.Nodes)
                    {
                        nodeChild.CheckedState = CheckState.Unchecked;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }

            this.m_bIgnoreTreeCheck = false;
        }

        #endregion

        #region Report Button Handling Methods

        /// <summary>
        /// Reloads everything from the database, which also unchecks both restriction boxes.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            this.RefreshDetails();
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // The lists are nulled first so a disabled tree leaves its list null, meaning
            // unrestricted, rather than keeping a list from an earlier Apply.
            m_alApps = null;
            m_alComputers = null;

            try
            {
                this.LoadReport();

                // Only the application case is checked first, so when both lists are empty only
                // its message appears.
                if (m_alApps != null && m_alApps.Count == 0)
                {
                    iQMessageBox.Show(m_frmMain, "No applications have been selected to use to restrict the report", "No applications selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                else if (m_alComputers != null && m_alComputers.Count == 0)
                {
                    iQMessageBox.Show(m_frmMain, "No computers have been selected to use to restrict the report", "No computers selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The category ID is sent only while the category list is enabled, which happens
                // only for the CATEGORY option; otherwise -1 is sent.
                long softwareCategoryID = (this.cboCategory.Enabled) ? (long)this.cboCategory.SelectedItem.DataValue : -1;
                // Both conditions are required because the option set keeps a value only while
                // enabled; unchecking the restriction sets its index to -1.
                bool bInstalled = (this.optApplications.Enabled && this.optApplications.Value.ToString() == "INSTALLED");

                Reports.ShowFinancialReport(softwareCategoryID, m_alApps, m_alComputers, bInstalled, m_frmMain);
            }
            catch (Exception ex)
            {
                Trace.WriteIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        /// <summary>
        /// Loads the report parameters from the GUI into class variables
        /// </summary>
        private void LoadReport()
        {
            try
            {
                // Tree enablement stands for "restriction active". It covers both the INSTALLED
                // and SELECTED options, since chkRestrictApplications_CheckedChanged enables the
                // tree for each.
                if (this.treeApplications.Enabled)
                {
                    m_alApps = new ArrayList();

                    foreach (UltraTreeNode node in this.treeApplications.Nodes)
                    {
                        foreach (UltraTreeNode child in node.Nodes)
                        {
                            if (child.CheckedState == CheckState.Checked)
                            {
                                // The node text is the software name as loaded, so the report
                                // receives the database names rather than keys.
                                m_alApps.Add(child.Text);
                            }
                        }
                    }
                }

                frmProgress.SetText("Building computer list...");

                if (this.treeComputers.Enabled)
                {
                    m_alComputers = new System.Collections.ArrayList();

                    // Example: "corp" is checked, so "CORP" is added once. "lab" is Indeterminate
                    // with only "lab\pc02" checked, so "LAB\PC02" is added. An Unchecked domain
                    // adds only its checked children.
                    foreach (UltraTreeNode child in this.treeComputers.Nodes)
                    {
                        if (child.CheckedState == CheckState.Checked)
                        {
                            // add the whole domain
                            m_alComputers.Add(child.Key.ToUpper());
                        }
                        else
                        {
                            foreach (UltraTreeNode childdomain in child.Nodes)
                            {
                                if (childdomain.CheckedState == CheckState.Checked)
                                {
                                    // add each checked computer of the domain
                                    m_alComputers.Add(childdomain.Key.ToUpper());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        #endregion

        #region Before Display

        /// <summary>
        /// Called by the host before the page is shown. It reloads when any of the three change
        /// types is recorded, since each can alter the machine or software lists. Otherwise it
        /// loads only the first time.
        /// </summary>
        internal override void BeforeDisplay()
        {
            if (m_hashChanged.ContainsKey(DataChangeTypes.Site) ||
                m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete) ||
                m_hashChanged.ContainsKey(DataChangeTypes.Computers))
            {
                // RefreshDetails clears m_hashChanged, so one reload handles every change recorded
                // so far.
                this.RefreshDetails();
            }
            else if (!this.m_bPopulated)
            {
                this.RefreshDetails();
                this.m_bPopulated = true;
            }
        }

        #endregion
    }
}
