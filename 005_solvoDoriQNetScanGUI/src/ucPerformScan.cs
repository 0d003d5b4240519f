/*
 * A scan-setup page that lets the user pick a template, a scanning server, the targets and a start
 * time with recurrence, and then saves the result as a scan through MainApp.Database.
 * RefreshDetails fills every control from the database and calls LoadComputers to build a
 * two-level tree of domains or workgroups and their computers. Change handlers show lblNotSaved
 * and enable Apply, and the label's visibility doubles as the page's dirty flag. btnApply_Click
 * turns the chosen group or checked tree nodes into ScanMember objects, confirms with the user,
 * builds a Scan and saves both. When frmMain is in wizard mode, the button captions, the button
 * order and what Reset and Cancel do all change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;

using solvoDor;
using solvoDor.Collections;
using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
    /// <summary>
    /// Page hosted by frmMain, which calls BeforeDisplay, AfterDisplay and HasUnappliedChanges on
    /// it.
    /// </summary>
    public class ucPerformScan : NetScanPage
    {
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label1;
        private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeScheduled;
        private System.Windows.Forms.Label label2;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplate;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboRecurrence;
        private Infragistics.Win.Misc.UltraButton btnApply;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Infragistics.Win.UltraWinTree.UltraTree treeTargets;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optTargets;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optSchedule;
        private System.Windows.Forms.Label lblNotSaved;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ToolTip toolTip1;
        private Infragistics.Win.Misc.UltraButton btnCancel;
        private solvoDor.iQNetScan.PictureButton picRefreshComputers;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboServers;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Owning main form, used for navigation, the status bar, wizard state and change
        /// notifications.
        /// </summary>
        frmMain m_frmMain = null;
        /// <summary>
        /// Re-entrancy guard, set while treeTargets_AfterCheck changes check states itself so that
        /// those changes do not run the handler again.
        /// </summary>
        bool m_bIgnoreTreeCheck = false;
        /// <summary>
        /// True only while the constructor runs. It stops RefreshDetails from showing the no-server
        /// message and navigating away during construction.
        /// </summary>
        bool m_bLoading = true;
        /// <summary>
        /// InitializeComponent must run before RefreshDetails, because RefreshDetails fills the
        /// controls it creates. m_bLoading is cleared only after that first refresh.
        /// </summary>
        public ucPerformScan(frmMain MainForm)
        {
            InitializeComponent();

            Dock = DockStyle.Fill;
            m_frmMain = MainForm;
            RefreshDetails();

            m_bLoading = false;
        }
        /// <summary>
        /// Top-level node keys are the lower-cased domain or workgroup name. Child keys are the
        /// whole lower-cased target, and child text is just the computer name. For example,
        /// "CORP\PC1" gives parent "corp" and child key "corp\pc1" with text "pc1".
        /// </summary>
        void LoadComputers()
        {
            treeTargets.Nodes.Clear();
            UltraTreeNode parentNode = null;
            Hashlist hl = MainApp.Database.GetMachines();
            int iSlash;
            string strParent, strComputer;
            UltraTreeNode computerNode;

            foreach (Machine machine in hl.Values)
            {
                switch (machine.TargetTypeID)
                {
                    case (long)TargetTypes.Domain:
                    case (long)TargetTypes.Workgroup:
                        string domain = machine.Target.ToLower();
                        // Reuses an existing node of the same name, so parents created earlier for
                        // their computers are not added twice.
                        parentNode = treeTargets.Nodes.Exists(domain) ? treeTargets.Nodes[domain] : treeTargets.Nodes.Add(domain, domain);
                        // Tag holds the target type as a long; btnApply_Click and
                        // treeTargets_AfterCheck cast it back with (long).
                        parentNode.Tag = machine.TargetTypeID;
                        parentNode.Override.NodeStyle = NodeStyle.CheckBox;
                        break;
                    case (long)TargetTypes.PC:
                    case (long)TargetTypes.Server:
                        // PC and server targets are split at the first backslash into parent and
                        // computer name. A target with no backslash makes IndexOf return -1, and
                        // Substring then throws.
                        iSlash = machine.Target.IndexOf("\\");
                        strParent = machine.Target.Substring(0, iSlash).ToLower();
                        strComputer = machine.Target.Substring(iSlash + 1).ToLower();
                        // parentNode survives from earlier iterations, so the key check below stops a
                        // computer from being attached to the previous node when Exists is false.
                        if (treeTargets.Nodes.Exists(strParent))
                        {
                            parentNode = treeTargets.Nodes[strParent];
                        }
                        if ((parentNode == null) || (!parentNode.Key.Equals(strParent)))
                        {
                            // The parent is created here when the computer is seen before its own
                            // domain or workgroup entry. Its type is taken from the child: a domain
                            // computer gives a domain, a workgroup computer a workgroup.
                            parentNode = treeTargets.Nodes.Add(strParent, strParent);
                            if (machine.TargetTypeID == (long)TargetTypes.PC)
                            {
                                parentNode.Tag = (long)TargetTypes.Domain;
                            }
                            else
                            {
                                parentNode.Tag = (long)TargetTypes.Workgroup;
                            }
                            parentNode.Override.NodeStyle = NodeStyle.CheckBox;
                        }
                        // The full target is used as the key, so btnApply_Click can send it
                        // upper-cased, as in "CORP\PC1".
                        computerNode = parentNode.Nodes.Add(machine.Target.ToLower(), strComputer);
                        computerNode.Tag = machine.TargetTypeID;
                        computerNode.Override.NodeStyle = NodeStyle.CheckBoxTriState;
                        break;
                }
            }
            // The placeholder node is added only when the database returned no machines; it has no
            // Tag.
            if (hl.Count < 1)
            {
                treeTargets.Nodes.Add("none", "Please refresh this screen, no machines found. A discovery may be in progress");
            }
            // Expands the tree so every computer's check box is visible after a reload.
            treeTargets.ExpandAll();
        }
        /// <summary>
        /// Resets the whole page to its defaults from the database. Any exception is logged and
        /// swallowed. The finally block always hides lblNotSaved and enables Apply, which also
        /// undoes the not-saved state raised by the programmatic value changes made here.
        /// </summary>
        void RefreshDetails()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // MinDate is midnight today and MaxDate is one year from today. The stricter rule
                // against past times is applied in timeScheduled_Validated.
                timeScheduled.MinDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                timeScheduled.MaxDate = DateTime.Today.AddYears(1);
                timeScheduled.DateTime = DateTime.Now;

                Hashlist templates = MainApp.Database.GetTemplates();
                cboTemplate.Clear();
                cboTemplate.Items.Clear();
                // A single "Default" entry with value 0L; templates with ID 0 are skipped below so
                // it is not repeated. The value is a long because btnApply_Click casts it to long.
                cboTemplate.Items.Add(0L, "Default");
                foreach (Template template in templates.Values)
                {
                    if (template.ID != 0)
                    {
                        cboTemplate.Items.Add(template.ID, template.Name);
                    }
                }
                cboTemplate.Value = 0L;

                // load servers and groups
                Hashtable hts = MainApp.Database.GetServers();

                cboServers.Items.Clear();
                foreach (string sKey in hts.Keys)
                {
                    // Each key becomes the item's DataValue and is later cast to string for
                    // Scan.ScannerID; the value is the display text.
                    cboServers.Items.Add(sKey, (string)hts[sKey]);
                }
                // With no servers outside construction, the user is sent to the site page and the
                // method returns before groups and computers are loaded. During construction
                // loading continues with cboServers empty.
                if (hts.Count > 0)
                {
                    cboServers.SelectedIndex = 0;
                }
                else if (!m_bLoading)
                {
                    btnApply.Enabled = false;
                    iQMessageBox.Show("You must associate a server with the current site before performing a scan.", "No servers available", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_frmMain.ShowContent("Sites:Site");
                    m_frmMain.SiteControl.SelectSite(MainApp.SiteID);
                    return;
                }
                 
                Hashlist groups = MainApp.Database.GetGroups();
                cboGroup.Clear();
                cboGroup.Items.Clear();
                foreach (Group group in groups.Values)
                {
                    cboGroup.Items.Add(group.ID, group.Name);
                }
                if (groups.Count > 0)
                {
                    // Selects the first group, as listed by the combo's ascending sort.
                    cboGroup.SelectedIndex = 0;
                }


                // first load active directory discovered computers
                LoadComputers();


                // safeguard to ensure there are always computers available
                if (groups.Count > 0)
                {
                    optTargets.CheckedIndex = 0;
                    treeTargets.Enabled = false;
                    cboGroup.Enabled = true;
                 }
                else
                {
                    optTargets.CheckedIndex = 1;
                    treeTargets.Enabled = true;
                    cboGroup.Enabled = false;
                }

                // The schedule defaults to running now, with the time editor and recurrence
                // disabled and recurrence left on its first item, None.
                optSchedule.CheckedIndex = 0;
                cboRecurrence.SelectedIndex = 1;
                timeScheduled.Enabled = false;
                cboRecurrence.Enabled = false;
                cboRecurrence.SelectedIndex = 0;

                // Clears the recorded change kinds so BeforeDisplay does not refresh again until a
                // new one is recorded.
                m_hashChanged.Clear();
            }
            catch (Exception ex)
            {
                // IGNORE
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                lblNotSaved.Visible = false;
                btnApply.Enabled = true;

                Cursor = Cursors.Default;
            }
        }

		/// <summary>
		/// Disposes the designer container along with the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && ((object)(components) != null))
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucPerformScan));
			Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance55a = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem2a = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cboTemplate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optTargets = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.treeTargets = new Infragistics.Win.UltraWinTree.UltraTree();
			this.optSchedule = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.timeScheduled = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.cboRecurrence = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label2 = new System.Windows.Forms.Label();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.picRefreshComputers = new solvoDor.iQNetScan.PictureButton();
			this.cboServers = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optTargets)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTargets)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optSchedule)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboServers)).BeginInit();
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
			this.lblHeading.Text = "This page provides scanning functionality, with options to specify the targets of" +
				" the scan, the template defining what to scan as well as the time to perform the" +
				" scan.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(95, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Perform Scan";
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
			this.pictureBox4.Size = new System.Drawing.Size(512, 2);
			this.pictureBox4.TabIndex = 28;
			this.pictureBox4.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(28, 92);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(170, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Please select the scan template :";
			// 
			// cboTemplate
			// 
			this.cboTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboTemplate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboTemplate.Location = new System.Drawing.Point(280, 88);
			this.cboTemplate.Name = "cboTemplate";
			this.cboTemplate.Size = new System.Drawing.Size(256, 21);
			this.cboTemplate.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboTemplate.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cboTemplate, "The template to use for this scan");
			this.cboTemplate.ValueChanged += new System.EventHandler(this.cboTemplate_ValueChanged);
			// 
			// optTargets
			// 
			this.optTargets.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optTargets.CheckedIndex = 0;
			this.optTargets.ItemAppearance = appearance55;
			valueListItem1.DataValue = "GROUP";
			valueListItem1.DisplayText = "Scan the members of a group :";
			valueListItem2.DataValue = "LIST";
			valueListItem2.DisplayText = "Scan the selected targets from this list :";
			this.optTargets.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					valueListItem1,
																					valueListItem2});
			this.optTargets.ItemSpacingVertical = 13;
			this.optTargets.Location = new System.Drawing.Point(28, 148);
			this.optTargets.Name = "optTargets";
			this.optTargets.Size = new System.Drawing.Size(232, 56);
			this.optTargets.TabIndex = 2;
			this.optTargets.Text = "Scan the members of a group :";
			this.optTargets.TextIndentation = 2;
			this.toolTip1.SetToolTip(this.optTargets, "Select the target type for this scan");
			this.optTargets.ValueChanged += new System.EventHandler(this.optTargets_ValueChanged);
			// 
			// cboGroup
			// 
			this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboGroup.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboGroup.Location = new System.Drawing.Point(280, 152);
			this.cboGroup.Name = "cboGroup";
			this.cboGroup.Size = new System.Drawing.Size(256, 21);
			this.cboGroup.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboGroup.TabIndex = 3;
			this.toolTip1.SetToolTip(this.cboGroup, "The target host group to scan");
			this.cboGroup.ValueChanged += new System.EventHandler(this.cboGroup_ValueChanged);
			// 
			// treeTargets
			// 
			this.treeTargets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeTargets.FullRowSelect = true;
			this.treeTargets.Location = new System.Drawing.Point(280, 180);
			this.treeTargets.Name = "treeTargets";
			this.treeTargets.Size = new System.Drawing.Size(228, 180);
			this.treeTargets.TabIndex = 4;
			this.toolTip1.SetToolTip(this.treeTargets, "Domains or computers to be scanned");
			this.treeTargets.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeTargets_AfterCheck);
			// 
			// optSchedule
			// 
			this.optSchedule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			appearance4.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optSchedule.Appearance = appearance4;
			this.optSchedule.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optSchedule.ItemAppearance = appearance55a;
			valueListItem2a.DataValue = "NOW";
			valueListItem2a.DisplayText = "The scan should be run immediately";
			valueListItem3.DataValue = "SCHEDULED";
			valueListItem3.DisplayText = "The scan should run at the following time :";
			this.optSchedule.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					 valueListItem2a,
																					 valueListItem3});
			this.optSchedule.ItemSpacingVertical = 10;
			this.optSchedule.Location = new System.Drawing.Point(28, 372);
			this.optSchedule.Name = "optSchedule";
			this.optSchedule.Size = new System.Drawing.Size(248, 52);
			this.optSchedule.TabIndex = 5;
			this.optSchedule.TextIndentation = 2;
			this.toolTip1.SetToolTip(this.optSchedule, "Select the run time for this scan");
			this.optSchedule.ValueChanged += new System.EventHandler(this.optSchedule_ValueChanged);
			// 
			// timeScheduled
			// 
			this.timeScheduled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.errorProvider1.SetIconPadding(this.timeScheduled, 5);
			this.timeScheduled.Location = new System.Drawing.Point(280, 396);
			this.timeScheduled.MaskInput = "{LOC}dd/mm/yyyy hh:mm:ss tt";
			this.timeScheduled.Name = "timeScheduled";
			this.timeScheduled.Size = new System.Drawing.Size(256, 21);
			this.timeScheduled.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.timeScheduled.TabIndex = 6;
			this.toolTip1.SetToolTip(this.timeScheduled, "The time that this scan should start");
			this.timeScheduled.Validated += new System.EventHandler(this.timeScheduled_Validated);
			this.timeScheduled.ValueChanged += new System.EventHandler(this.timeScheduled_ValueChanged);
			// 
			// cboRecurrence
			// 
			this.cboRecurrence.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboRecurrence.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			valueListItem4.DataValue = "NONE";
			valueListItem4.DisplayText = "None";
			valueListItem5.DataValue = "DAILY";
			valueListItem5.DisplayText = "Daily";
			valueListItem6.DataValue = "WEEKLY";
			valueListItem6.DisplayText = "Weekly";
			valueListItem7.DataValue = "MONTHLY";
			valueListItem7.DisplayText = "Monthly";
			this.cboRecurrence.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					   valueListItem4,
																					   valueListItem5,
																					   valueListItem6,
																					   valueListItem7});
			this.cboRecurrence.Location = new System.Drawing.Point(280, 432);
			this.cboRecurrence.Name = "cboRecurrence";
			this.cboRecurrence.Size = new System.Drawing.Size(256, 21);
			this.cboRecurrence.TabIndex = 7;
			this.cboRecurrence.Text = "None";
			this.toolTip1.SetToolTip(this.cboRecurrence, "The recurring frequency for this scan");
			this.cboRecurrence.ValueChanged += new System.EventHandler(this.cboRecurrence_ValueChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(28, 436);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(223, 16);
			this.label2.TabIndex = 9;
			this.label2.Text = "Please select the recurrence type required :";
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 9;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 8;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(112, 484);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
			this.lblNotSaved.TabIndex = 11;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.Location = new System.Drawing.Point(28, 488);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 59;
			this.btnCancel.Text = "Cancel";
			this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// picRefreshComputers
			// 
			this.picRefreshComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.picRefreshComputers.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.Image")));
			this.picRefreshComputers.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageDisabled")));
			this.picRefreshComputers.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseDown")));
			this.picRefreshComputers.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseOver")));
			this.picRefreshComputers.Location = new System.Drawing.Point(512, 336);
			this.picRefreshComputers.Name = "picRefreshComputers";
			this.picRefreshComputers.Size = new System.Drawing.Size(26, 26);
			this.picRefreshComputers.TabIndex = 60;
			this.toolTip1.SetToolTip(this.picRefreshComputers, "Delete an IP based member to the group");
			this.picRefreshComputers.ToolTip = "";
			this.picRefreshComputers.Click += new System.EventHandler(this.picRefreshComputers_Click);
			// 
			// cboServers
			// 
			this.cboServers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboServers.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboServers.Location = new System.Drawing.Point(280, 120);
			this.cboServers.Name = "cboServers";
			this.cboServers.Size = new System.Drawing.Size(256, 21);
			this.cboServers.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboServers.TabIndex = 1;
			this.toolTip1.SetToolTip(this.cboServers, "The template to use for this scan");
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(28, 124);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(207, 16);
			this.label3.TabIndex = 61;
			this.label3.Text = "Please select the server to run this scan:";
			// 
			// ucPerformScan
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.cboServers);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.picRefreshComputers);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.cboRecurrence);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.timeScheduled);
			this.Controls.Add(this.treeTargets);
			this.Controls.Add(this.cboGroup);
			this.Controls.Add(this.optTargets);
			this.Controls.Add(this.cboTemplate);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.optSchedule);
			this.Name = "ucPerformScan";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optTargets)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTargets)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optSchedule)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboServers)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        /// <summary>
        /// In the wizard this button is captioned Back and steps back. Otherwise it discards edits
        /// by reloading everything.
        /// </summary>
        void btnReset_Click(object sender, System.EventArgs e)
        {
            if (m_frmMain.IsInWizard)
            {
                m_frmMain.WizardBack();
            }
            else
            {
                RefreshDetails();
            }
        }
        /// <summary>
        /// Flow: block on any validation error, collect targets, ask for confirmation, build the
        /// Scan, save it, then notify and navigate. Every early return leaves the page as it was.
        /// </summary>
        void btnApply_Click(object sender, System.EventArgs e)
        {
            // A copy of Controls: Mono's GetError adds an error icon control to Controls.
            foreach (Control ctrl in new ArrayList(Controls))
            {
                // The first control with a non-empty error message stops the save. In this class
                // only timeScheduled receives errors, via SetError.
                if (errorProvider1.GetError(ctrl).Length > 0)
                {
                    iQMessageBox.Show(m_frmMain, errorProvider1.GetError(ctrl), "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                ArrayList idents = new ArrayList();
                // "GROUP" and "LIST" are the DataValues given to optTargets in
                // InitializeComponent.
                if (((string)optTargets.CheckedItem.DataValue).Equals("GROUP"))
                {
                    if (cboGroup.SelectedItem != null)
                    {
                        // A group target carries the group's ID as a string. With no selected
                        // group nothing is added, and the "no targets" message follows.
                        idents.Add(new ScanMember(0L, cboGroup.SelectedItem.DataValue.ToString(), (long)TargetTypes.Group));
                    }
                }
                else
                {
                    // A fully checked parent is sent alone, with its upper-cased key and its own
                    // type, and its children are ignored. A partly checked parent sends only its
                    // checked children. For example, "corp" checked gives "CORP", while "corp"
                    // indeterminate with pc1 checked gives "CORP\PC1".
                    foreach (UltraTreeNode node in treeTargets.Nodes)
                    {
                        // A CheckState value of 0 is Unchecked, so only checked or indeterminate
                        // parents are examined.
                        if (node.CheckedState != 0)
                        {                            
                            if (node.CheckedState == CheckState.Checked)
                            {
                                idents.Add(new ScanMember(0L, (node.Key).ToUpper(), (long)node.Tag));
                            }
                            else
                            {
                                foreach (UltraTreeNode cnode in node.Nodes)
                                {
                                    if (cnode.CheckedState == CheckState.Checked)
                                    {
                                        idents.Add(new ScanMember(0L, (cnode.Key).ToUpper(), (long)cnode.Tag));
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached when nothing in the chosen mode is selected.
                if (idents.Count == 0)
                {
                    iQMessageBox.Show(m_frmMain, "Please select targets for the scan", "No targets", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_frmMain.SetStatusBarText("Please select targets for the scan");
                    return;
                }

                // The wait cursor is dropped while the confirmation dialogs are open.
                Cursor = Cursors.Default;
                // An immediate scan is not confirmed inside the wizard, while a scheduled scan is
                // always confirmed. Both dialogs default to Cancel.
                if (((string)optSchedule.CheckedItem.DataValue).Equals("NOW"))
                {
                    if (!m_frmMain.IsInWizard)
                    {
                        if (iQMessageBox.Show(m_frmMain, "Please confirm that you would like to run this scan now", "Confirm scan", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (iQMessageBox.Show(m_frmMain, "Please confirm that you would like to save this scan", "Confirm scan", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                Cursor = Cursors.WaitCursor;
                m_frmMain.SetStatusBarText("Saving scan...");

                // collect information now
                Scan scan = new Scan();
                // Needs a selected server; with none, SelectedItem is null, the cast throws, and
                // the catch block reports it as a failed save.
                scan.ScannerID = (string)cboServers.SelectedItem.DataValue;
                scan.TemplateID = (long)cboTemplate.SelectedItem.DataValue;
                if (((string)optSchedule.CheckedItem.DataValue).Equals("NOW"))
                {
                    // Immediate scans are stamped with the current time instead of the editor's
                    // value.
                    scan.ScheduledTime = DateTime.Now;
                }
                else
                {
                    scan.ScheduledTime = timeScheduled.DateTime;
                }
                // Maps the designer's recurrence DataValues onto the database Recurrence values;
                // any other value leaves the Scan's own default.
                switch (((string)cboRecurrence.SelectedItem.DataValue).ToString())
                {
                    case "NONE":
                        scan.RecurrenceTypeID = (long)global::iQNetScan.DAL.iQDatabase.Recurrence.None;
                        break;
                    case "DAILY":
                        scan.RecurrenceTypeID = (long)global::iQNetScan.DAL.iQDatabase.Recurrence.Daily;
                        break;
                    case "WEEKLY":
                        scan.RecurrenceTypeID = (long)global::iQNetScan.DAL.iQDatabase.Recurrence.Weekly;
                        break;
                    case "MONTHLY":
                        scan.RecurrenceTypeID = (long)global::iQNetScan.DAL.iQDatabase.Recurrence.Monthly;
                        break;
                }
                foreach (ScanMember ident in idents)
                {
                    // Each member gets scan.ID as it stands before SaveScan, which receives both
                    // the scan and the member list.
                    ident.ScanID = scan.ID;
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, ident);
                }
                // On success, other pages are told scans changed and this page is reloaded; then
                // the wizard advances if active, and the results page is shown.
                if (MainApp.Database.SaveScan(scan, idents))
                {
                    m_frmMain.DataChanged(DataChangeTypes.Scans);
                    m_frmMain.SetStatusBarText("Scan saved successfully");
                    lblNotSaved.Visible = false;
                    btnApply.Enabled = false;
                    RefreshDetails();
                    if (m_frmMain.IsInWizard)
                    {
                        m_frmMain.WizardNext();
                    }
                    m_frmMain.ShowContent("Reports:Results");
                }
                else
                {
                    // failed
                    iQMessageBox.Show(m_frmMain, "Failed to save the scan", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_frmMain.SetStatusBarText("Failed to save the scan");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                iQMessageBox.Show(m_frmMain, "Failed to save the scan: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                m_frmMain.SetStatusBarText("Scan save failed: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Keeps parent and child check states consistent and switches targeting to the tree.
        /// </summary>
        void treeTargets_AfterCheck(object sender, NodeEventArgs e)
        {
            if (m_bIgnoreTreeCheck) return;

            m_bIgnoreTreeCheck = true;
            try
            {
                lblNotSaved.Visible = true;
                btnApply.Enabled = true;

                // Checking any node implies list targeting, so the list option is selected.
                optTargets.CheckedIndex = 1;

                // work out if we need to add a parent, or check the child-type parent
                long ltype = (long)e.TreeNode.Tag;
                UltraTreeNode ParentNode;
                if (ltype == (long)TargetTypes.Domain || ltype == (long)TargetTypes.Workgroup)
                {
                    ParentNode = e.TreeNode;
                }
                else
                {
                    ParentNode = e.TreeNode.Parent;
                }
                // Only a parent that is not fully checked is adjusted. If any child is checked, an
                // Unchecked parent becomes Checked when it was the clicked node and Indeterminate
                // otherwise. If no child is checked, an Indeterminate parent goes back to
                // Unchecked. For example, checking pc1 under an unchecked corp makes corp
                // Indeterminate, and unchecking that only child makes corp Unchecked again.
                if (ParentNode.CheckedState != CheckState.Checked)
                {
                    bool HasChecked = false;
                    foreach (UltraTreeNode node in ParentNode.Nodes)
                    {
                        if (node.CheckedState == CheckState.Checked)
                        {
                            HasChecked = true;
                            break;
                        }
                    }
                    if (HasChecked)
                    {
                        if (ParentNode.CheckedState == CheckState.Unchecked)
                        {
                            if (ParentNode == e.TreeNode)
                            {
                                // the domain / forest node itself was changed, so should be checked
                                ParentNode.CheckedState = CheckState.Checked;
                            }
                            else
                            {
                                ParentNode.CheckedState = CheckState.Indeterminate;
                            }
                        }
                    }
                    else
                    {
                        if (ParentNode.CheckedState == CheckState.Indeterminate)
                        {
                            ParentNode.CheckedState = CheckState.Unchecked;
                        }
                    }
                }

                // A checked domain or workgroup is sent as a whole by btnApply_Click, so its
                // children are collapsed out of view.
                if (ltype == (long)TargetTypes.Domain || ltype == (long)TargetTypes.Workgroup)
                {
                    if (ParentNode.CheckedState == CheckState.Checked)
                    {
                        // collapse child nodes if the domain / forest has been checked
                        ParentNode.CollapseAll();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                m_bIgnoreTreeCheck = false;
            }
        }
        /// <summary>
        /// Editing the time implies a scheduled run, so the scheduled option is selected.
        /// </summary>
        void timeScheduled_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;
            optSchedule.CheckedIndex = 1;
        }
        /// <summary>
        /// Picking a group implies group targeting.
        /// </summary>
        void cboGroup_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;
            optTargets.CheckedIndex = 0;
        }
        /// <summary>
        /// Enables only the control that matches the chosen targeting mode.
        /// </summary>
        void optTargets_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;
            if (optTargets.CheckedIndex == 0)
            {
                treeTargets.Enabled = false;
                cboGroup.Enabled = true;
            }
            else
            {
                treeTargets.Enabled = true;
                cboGroup.Enabled = false;
            }
        }
        /// <summary>
        /// Clears any earlier error first, then allows up to five minutes in the past. With the
        /// clock at 10:00, 09:56 passes, while 09:54 is flagged, reset to now and refocused. The
        /// error message stays set, blocking Apply, until the next validation clears it.
        /// </summary>
        void timeScheduled_Validated(object sender, System.EventArgs e)
        {
            SetError(timeScheduled, "");
            if (timeScheduled.DateTime < DateTime.Now.AddMinutes(-5))
            {
                SetError(timeScheduled, "Cannot schedule a scan earlier than current time");
                timeScheduled.DateTime = DateTime.Now;
                timeScheduled.Focus();
            }
        }
        /// <summary>
        /// Mirrors the message on the status bar, so an empty message also blanks the status bar.
        /// Failures are only logged.
        /// </summary>
        void SetError(Control Ctrl, string Message)
        {
            try
            {
                errorProvider1.SetError(Ctrl, Message);
                m_frmMain.SetStatusBarText(Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
        }

        void cboTemplate_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;
        }

        void cboRecurrence_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;
        }

        /// <summary>
        /// Run now disables the time and recurrence and resets recurrence to None. Scheduled
        /// enables them, sets the time to now and selects Daily, the second item.
        /// </summary>
        void optSchedule_ValueChanged(object sender, System.EventArgs e)
        {
            lblNotSaved.Visible = true;
            btnApply.Enabled = true;

            if (optSchedule.CheckedIndex == 0)
            {
                timeScheduled.Enabled = false;
                cboRecurrence.Enabled = false;
                cboRecurrence.SelectedIndex = 0;
            }
            else
            {
                timeScheduled.Enabled = true;
                timeScheduled.Value = DateTime.Now;
                cboRecurrence.Enabled = true;
                cboRecurrence.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// The visible not-saved label is the only dirty flag this page keeps.
        /// </summary>
        internal override bool HasUnappliedChanges()
        {
            return lblNotSaved.Visible;
        }

        /// <summary>
        /// Adapts captions and controls to wizard mode. The schedule option is disabled in the
        /// wizard, so scans made there keep the run-now default. The page reloads only when one of
        /// the listed change kinds is recorded in m_hashChanged.
        /// </summary>
        internal override void BeforeDisplay()
        {
            btnApply.Text = m_frmMain.IsInWizard ? "Next" : "Apply";
            btnReset.Text = m_frmMain.IsInWizard ? "Back" : "Reset";
            lblNotSaved.Text = m_frmMain.IsInWizard ? "Please click 'Next' to save changes" : "Changes have not yet been applied ";
            optSchedule.Enabled = !m_frmMain.IsInWizard;
            btnCancel.Visible = m_frmMain.IsInWizard;

            if (m_hashChanged.ContainsKey(DataChangeTypes.Site) || 
                m_hashChanged.ContainsKey(DataChangeTypes.Templates) || 
                m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete) || 
                m_hashChanged.ContainsKey(DataChangeTypes.Groups) || 
                m_hashChanged.ContainsKey(DataChangeTypes.Computers))
            {
                RefreshDetails();
            }
        }
        /// <summary>
        /// Only reachable in wizard mode, since BeforeDisplay shows this button only there.
        /// </summary>
        void btnCancel_Click(object sender, System.EventArgs e)
        {
            m_frmMain.CancelWizard();
        }

        /// <summary>
        /// In the wizard, Next is enabled when stepping back or when any group exists. The buttons
        /// are then placed for the current mode.
        /// </summary>
        internal override void AfterDisplay()
        {
            if (m_frmMain.IsInWizard)
            {
                btnApply.Enabled = m_frmMain.WizardIsStepBack;
                if (cboGroup.Items.Count > 0)
                {
                    btnApply.Enabled = true;
                }
            }
            SwapButtons();
        }
        /// <summary>
        /// The designer places Apply at x=384, left of Reset at x=464. In the wizard they are
        /// swapped so Next sits at 464 and Back at 384. Outside the wizard, a swapped pair is
        /// swapped back, and an unswapped pair is left alone.
        /// </summary>
        internal void SwapButtons()
        {
            if (btnApply.Left < btnReset.Left)
            {
                // wizard
                if (m_frmMain.IsInWizard)
                {
                    int iTmpLeft = btnApply.Left;
                    btnApply.Left = btnReset.Left;
                    btnReset.Left = iTmpLeft;
                }
            }
            else
            {
                // normal
                int iTmpLeft = btnReset.Left;
                btnReset.Left = btnApply.Left;
                btnApply.Left = iTmpLeft;
            }
        }
        /// <summary>
        /// Rebuilds only the target tree, so all tree check states are lost; the other controls
        /// keep their values.
        /// </summary>
        void picRefreshComputers_Click(object sender, EventArgs e)
        {
            LoadComputers();
        }


    }
}
