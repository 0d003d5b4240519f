/*
 * Lets the user limit a software report by application and by computer, then passes the chosen
 * filters to Reports.ShowSoftwareReport. RefreshDetails loads categories, software and machines
 * through frmProgress background callbacks. It fills a category combo, an application tree grouped
 * by first letter, and a two-level computer tree. BeforeDisplay runs it on first show and whenever
 * site, scan or computer changes are recorded in the inherited m_hashChanged. The restrict check
 * boxes and option set mostly switch controls on and off, and LoadReport later reads those Enabled
 * states to decide whether each filter list is null or built from checked nodes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using solvoDor.Collections;
using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI {
  /// <summary>
  /// Summary description for ucSoftwareReport.
  /// </summary>
  public class ucSoftwareReport : NetScanPage {
    private System.Windows.Forms.Label lblHeading;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.PictureBox picTitle;
    private System.Windows.Forms.PictureBox pictureBox4;
    private Infragistics.Win.Misc.UltraButton btnReset;
    private Infragistics.Win.Misc.UltraButton btnApply;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optApplications;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRestrictApplications;
    private Infragistics.Win.Misc.UltraButton btnAllComputers;
    private Infragistics.Win.Misc.UltraButton btnClearComputers;
    private Infragistics.Win.Misc.UltraButton btnAllApplications;
    private Infragistics.Win.Misc.UltraButton btnClearApplications;
    private Infragistics.Win.UltraWinTree.UltraTree treeComputers;
    private Infragistics.Win.UltraWinTree.UltraTree treeApplications;
    /// <summary>
    /// Owning main form: used for the status bar, as the owner of warning boxes and as the report's
    /// parent.
    /// </summary>
    private frmMain               m_frmMain = null;
    /// <summary>
    /// Application names collected by LoadReport. Null means the application tree was disabled, so
    /// no name filter applies; an empty list means the tree was enabled with nothing checked.
    /// </summary>
    private ArrayList             m_alApps = null;
    /// <summary>
    /// Uppercased computer keys collected by LoadReport; null when the computer tree is disabled.
    /// </summary>
    private ArrayList             m_alComputers = null;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRestrictComputers;
    /// <summary>
    /// Set while code changes check states, so treeComputers_AfterCheck_1 returns at once instead
    /// of reacting to those changes.
    /// </summary>
    private bool m_bIgnoreTreeCheck = false;
    /// <summary>
    /// Set by BeforeDisplay after its first RefreshDetails call made with no recorded changes.
    /// </summary>
    private bool m_bPopulated = false;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Applications sort ascending by default, while the computer tree sorts through
    /// CheckedTreeSorter. Dock fill makes the page take the host's whole client area.
    /// </summary>
    public ucSoftwareReport(frmMain MainForm) {
		//
		// Required for Windows Form Designer support
		//
        this.InitializeComponent();
        this.treeApplications.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
        this.treeComputers.Override.SortComparer = new CheckedTreeSorter();
        this.treeComputers.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
        this.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_frmMain = MainForm;
    }
    #region | Background Processing |
    /// <summary>
    /// These are the callbacks run by frmProgress.StartBackgroupProcess. RefreshDetails casts each
    /// result to Hashlist and reads only its Values.
    /// </summary>
    static private object GetSoftwareCategoriesKeyedByName() {
      return MainApp.Database.GetSoftwareCategoriesKeyedByName();
    }
    static private object GetSoftware() {
      return MainApp.Database.GetSoftwareWithoutLicensing();
    }
    static private object GetMachines() {
      return MainApp.Database.GetMachines();
    }

    #endregion
    #region | Methods |
    /// <summary>
    /// Rebuilds the combo and both trees from the database and resets every restriction control.
    /// Any exception is logged, and the load stops at that point.
    /// </summary>
    private void RefreshDetails() {
      try {
        // Both trees are hidden while they are rebuilt. The finally block shows them again even
        // when a load fails.
        treeApplications.Visible = false;
        treeComputers.Visible = false;
        this.m_frmMain.SetStatusBarText("Loading financial report criteria...");
        Hashlist hashSoftwareCategories = (Hashlist)frmProgress.StartBackgroupProcess(this,"Loading Software Categories",new frmProgress.LoadingCallback(GetSoftwareCategoriesKeyedByName));
        this.cboCategory.Items.Clear();
        foreach (SoftwareCategory category in hashSoftwareCategories.Values) {
          this.cboCategory.Items.Add(category.ID,category.Name);
        }
        this.cboCategory.SelectedIndex = 0;

        Hashlist mySoftware= (Hashlist)frmProgress.StartBackgroupProcess(this,"Loading Software Details",new frmProgress.LoadingCallback(GetSoftware));
        this.treeApplications.Nodes.Clear();
        // Letter groups A to Z are created first, so every letter appears even when no software
        // sits under it.
        for (char i='A';i<='Z';i++) {
          treeApplications.Nodes.Add(i.ToString(),i.ToString());
        }
        foreach (Software software in mySoftware.Values) {
          try {
            // The group key is the uppercased first character, so a name starting with a digit or
            // symbol gets its own group node below. An empty name makes Substring throw, and the
            // inner catch logs the error and skips only that entry.
            string key = software.Name.Substring(0,1).ToUpper();
            Infragistics.Win.UltraWinTree.UltraTreeNode node = null;
            // The lookup is wrapped so that a missing key leaves node null rather than ending the
            // whole load.
            try {node = treeApplications.Nodes[key];} catch {}
            if (node==null) {
              node = treeApplications.Nodes.Add(key,key);
            }
            Infragistics.Win.UltraWinTree.UltraTreeNode node2 = node.Nodes.Add(software.Name,software.Name);
            node2.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            // Every application starts checked, so enabling the tree without touching it selects
            // all of them.
            node2.CheckedState = System.Windows.Forms.CheckState.Checked;
          }
          catch (Exception ex) {
            Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
          }
        }
        this.treeApplications.RefreshSort();

        // Setting these fires the option and check box handlers when the value changes, which
        // return the dependent controls to their disabled state.
        this.optApplications.CheckedIndex = 0;
        this.chkRestrictApplications.Checked = false;
        this.chkRestrictComputers.Checked = false;
        // Holds the most recent group node across iterations. PC and Server entries join it only
        // when its key equals their group part, so members must follow their group consecutively
        // to share one node.
        Infragistics.Win.UltraWinTree.UltraTreeNode machNode = null;

        this.treeComputers.Nodes.Clear();
        Hashlist myMachines= (Hashlist)frmProgress.StartBackgroupProcess(this,"Loading Machines",new frmProgress.LoadingCallback(GetMachines));
        foreach(Machine machine in myMachines.Values) {
          switch (machine.TargetTypeID) {
            // Domain and Workgroup entries become top-level group nodes keyed by their lowercased
            // target.
            case (long)TargetTypes.Domain:
            case (long)TargetTypes.Workgroup:
              string machName = machine.Target.ToLower();
              machNode = this.treeComputers.Nodes.Add(machName,machName);
              machNode.Tag = machine.TargetTypeID;
              machNode.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
              break;
            case (long)TargetTypes.PC:
            case (long)TargetTypes.Server:
              // For example, target DOMAIN\PC01 gives key domain and text pc01. A target without a
              // backslash makes IndexOf return -1, and Substring then throws into the outer catch.
              int index = machine.Target.IndexOf("\\");
              string key = machine.Target.Substring(0,index).ToLower();
              string text = machine.Target.Substring(index+1).ToLower();
              if (machNode==null || !machNode.Key.Equals(key)) {
                machNode = this.treeComputers.Nodes.Add(key,key);
                // A group created from a member is tagged Domain for a PC and Workgroup for a
                // Server.
                if (machine.TargetTypeID==(long)TargetTypes.PC) {
                  machNode.Tag = (long)TargetTypes.Domain;
                }
                else {
                  machNode.Tag = (long)TargetTypes.Workgroup;
                }
                machNode.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
              }
              // The child key is the whole lowercased target, such as domain\pc01, and LoadReport
              // sends this key uppercased.
              Infragistics.Win.UltraWinTree.UltraTreeNode comp = machNode.Nodes.Add(machine.Target.ToLower(),text);
              comp.Tag = machine.TargetTypeID;
              comp.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
              break;
            default:
              break;
          }
        }
        this.treeComputers.RefreshSort();
        this.treeComputers.CollapseAll();
        // Recorded changes are cleared only after a complete load. An exception skips this step,
        // so BeforeDisplay reloads again next time.
        this.m_hashChanged.Clear();
        hashSoftwareCategories.Clear();
        myMachines.Clear();
        mySoftware.Clear();
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
      finally {
        this.treeApplications.Visible = true;
        this.treeComputers.Visible = true;
        this.m_frmMain.SetStatusBarText("");
      }
    }
    #endregion
		#region | Dispose |
  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
		#endregion
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSoftwareReport));
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
      this.lblHeading = new System.Windows.Forms.Label();
      this.lblTitle = new System.Windows.Forms.Label();
      this.picTitle = new System.Windows.Forms.PictureBox();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.btnReset = new Infragistics.Win.Misc.UltraButton();
      this.btnApply = new Infragistics.Win.Misc.UltraButton();
      this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.optApplications = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.chkRestrictApplications = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.btnAllComputers = new Infragistics.Win.Misc.UltraButton();
      this.btnClearComputers = new Infragistics.Win.Misc.UltraButton();
      this.btnAllApplications = new Infragistics.Win.Misc.UltraButton();
      this.btnClearApplications = new Infragistics.Win.Misc.UltraButton();
      this.treeComputers = new Infragistics.Win.UltraWinTree.UltraTree();
      this.treeApplications = new Infragistics.Win.UltraWinTree.UltraTree();
      this.chkRestrictComputers = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optApplications)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeComputers)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeApplications)).BeginInit();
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
      this.lblHeading.Text = "The software report details what has been discovered installed on the network. Th" +
          "e number that have been found are compared to the number that are licensed.";
      // 
      // lblTitle
      // 
      this.lblTitle.AutoSize = true;
      this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblTitle.Location = new System.Drawing.Point(68, 12);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(170, 19);
      this.lblTitle.TabIndex = 0;
      this.lblTitle.Text = "Software License Report";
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
      // btnReset
      // 
      this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReset.Location = new System.Drawing.Point(464, 488);
      this.btnReset.Name = "btnReset";
      this.btnReset.TabIndex = 10;
      this.btnReset.Text = "Reset";
      this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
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
      // cboCategory
      // 
      this.cboCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cboCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboCategory.Enabled = false;
      this.cboCategory.Location = new System.Drawing.Point(284, 128);
      this.cboCategory.Name = "cboCategory";
      this.cboCategory.Size = new System.Drawing.Size(252, 21);
      this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboCategory.TabIndex = 2;
      // 
      // optApplications
      // 
      appearance1.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
      this.optApplications.Appearance = appearance1;
      this.optApplications.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optApplications.Enabled = false;
      this.optApplications.ItemAppearance = appearance2;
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
      this.optApplications.Size = new System.Drawing.Size(256, 72);
      this.optApplications.TabIndex = 1;
      this.optApplications.TextIndentation = 2;
      this.optApplications.ValueChanged += new System.EventHandler(this.optApplications_ValueChanged);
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
      // btnAllComputers
      // 
      this.btnAllComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnAllComputers.Enabled = false;
      this.btnAllComputers.Location = new System.Drawing.Point(204, 420);
      this.btnAllComputers.Name = "btnAllComputers";
      this.btnAllComputers.TabIndex = 8;
      this.btnAllComputers.Text = "Select All";
      this.btnAllComputers.Click += new System.EventHandler(this.btnAllComputers_Click);
      // 
      // btnClearComputers
      // 
      this.btnClearComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnClearComputers.Enabled = false;
      this.btnClearComputers.Location = new System.Drawing.Point(204, 444);
      this.btnClearComputers.Name = "btnClearComputers";
      this.btnClearComputers.TabIndex = 9;
      this.btnClearComputers.Text = "Clear All";
      this.btnClearComputers.Click += new System.EventHandler(this.btnClearComputers_Click);
      // 
      // btnAllApplications
      // 
      this.btnAllApplications.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnAllApplications.Enabled = false;
      this.btnAllApplications.Location = new System.Drawing.Point(204, 224);
      this.btnAllApplications.Name = "btnAllApplications";
      this.btnAllApplications.TabIndex = 4;
      this.btnAllApplications.Text = "Select All";
      this.btnAllApplications.Click += new System.EventHandler(this.btnAllApplications_Click);
      // 
      // btnClearApplications
      // 
      this.btnClearApplications.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnClearApplications.Enabled = false;
      this.btnClearApplications.Location = new System.Drawing.Point(204, 248);
      this.btnClearApplications.Name = "btnClearApplications";
      this.btnClearApplications.TabIndex = 5;
      this.btnClearApplications.Text = "Clear All";
      this.btnClearApplications.Click += new System.EventHandler(this.btnClearApplications_Click);
      // 
      // treeComputers
      // 
      this.treeComputers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.treeComputers.Enabled = false;
      this.treeComputers.FullRowSelect = true;
      this.treeComputers.Location = new System.Drawing.Point(284, 280);
      this.treeComputers.Name = "treeComputers";
      this.treeComputers.Size = new System.Drawing.Size(252, 188);
      this.treeComputers.TabIndex = 7;
      this.treeComputers.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeComputers_AfterCheck_1);
      // 
      // treeApplications
      // 
      this.treeApplications.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.treeApplications.Enabled = false;
      this.treeApplications.FullRowSelect = true;
      this.treeApplications.Location = new System.Drawing.Point(284, 156);
      this.treeApplications.Name = "treeApplications";
      this.treeApplications.Size = new System.Drawing.Size(252, 116);
      this.treeApplications.TabIndex = 3;
      // 
      // chkRestrictComputers
      // 
      this.chkRestrictComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chkRestrictComputers.Location = new System.Drawing.Point(28, 284);
      this.chkRestrictComputers.Name = "chkRestrictComputers";
      this.chkRestrictComputers.Size = new System.Drawing.Size(260, 20);
      this.chkRestrictComputers.TabIndex = 6;
      this.chkRestrictComputers.Text = "Restrict the computers included in the report :";
      this.chkRestrictComputers.CheckedChanged += new System.EventHandler(this.chkRestrictComputers_CheckedChanged);
      // 
      // ucSoftwareReport
      // 
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
      this.Controls.Add(this.btnAllComputers);
      this.Controls.Add(this.btnClearComputers);
      this.Controls.Add(this.btnAllApplications);
      this.Controls.Add(this.btnClearApplications);
      this.Controls.Add(this.treeComputers);
      this.Controls.Add(this.treeApplications);
      this.Controls.Add(this.chkRestrictComputers);
      this.Controls.Add(this.btnReset);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.cboCategory);
      this.Controls.Add(this.optApplications);
      this.Controls.Add(this.chkRestrictApplications);
      this.Controls.Add(this.pictureBox4);
      this.Controls.Add(this.lblHeading);
      this.Controls.Add(this.lblTitle);
      this.Controls.Add(this.picTitle);
      this.Name = "ucSoftwareReport";
      this.Size = new System.Drawing.Size(564, 528);
      ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optApplications)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeComputers)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeApplications)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
    #region | Control Events |
    /// <summary>
    /// Recomputes which application controls are enabled from the check box and the chosen option.
    /// </summary>
    private void chkRestrictApplications_CheckedChanged(object sender, System.EventArgs e) {
      try {
        bool bRestrict = this.chkRestrictApplications.Checked;
        this.optApplications.Enabled = bRestrict;
        // Every dependent control starts disabled, and only those for the chosen option are
        // enabled again.
        this.cboCategory.Enabled = false;
        this.treeApplications.Enabled = false;
        this.btnAllApplications.Enabled = false;
        this.btnClearApplications.Enabled = false;
        if (bRestrict) {
          // Setting index 0 fires ValueChanged, which calls back into this method. The outer call
          // then continues with an item selected.
          if (this.optApplications.CheckedItem == null)
            this.optApplications.CheckedIndex = 0;
          // Only CATEGORY enables the combo. INSTALLED and SELECTED both enable the application
          // tree, so LoadReport collects checked names for either.
          if (this.optApplications.CheckedItem.DataValue.Equals("CATEGORY")) {
            this.cboCategory.Enabled = true;
          }
          else {
            this.treeApplications.Enabled = true;
            this.btnAllApplications.Enabled = true;
            this.btnClearApplications.Enabled = true;
          }
        }
        else {
          // Clearing the option leaves Value unset. btnApply_Click reads Value only while the
          // option set is enabled.
          this.optApplications.CheckedIndex = -1;
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
    }

    /// <summary>
    /// Reuses the check box handler so picking an option works out again which controls are
    /// enabled.
    /// </summary>
    private void optApplications_ValueChanged(object sender, System.EventArgs e) {
      chkRestrictApplications_CheckedChanged(null,null);
    }

    /// <summary>
    /// LoadReport reads the computer tree's Enabled state to decide whether a computer filter
    /// applies.
    /// </summary>
    private void chkRestrictComputers_CheckedChanged(object sender, System.EventArgs e) {
      bool bRestrict = this.chkRestrictComputers.Checked;
      this.treeComputers.Enabled = bRestrict;
      this.btnAllComputers.Enabled = bRestrict;
      this.btnClearComputers.Enabled = bRestrict;
    }

    /// <summary>
    /// Checks every leaf application. The letter group nodes have no check box style and are left
    /// as they are.
    /// </summary>
    private void btnAllApplications_Click(object sender, System.EventArgs e) {
      try {
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode groupNode in treeApplications.Nodes) {
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in groupNode.Nodes) {
            node.CheckedState = System.Windows.Forms.CheckState.Checked;
          }
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
    }

    private void btnClearApplications_Click(object sender, System.EventArgs e) {
      try {
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode groupNode in treeApplications.Nodes) {
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in groupNode.Nodes) {
            node.CheckedState = System.Windows.Forms.CheckState.Unchecked;
          }
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
    }

    /// <summary>
    /// Uses the same logic as treeComputers_AfterCheck_1, which is the handler InitializeComponent
    /// attaches to AfterCheck.
    /// </summary>
    private void treeComputers_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e) {
      if (m_bIgnoreTreeCheck) return;
      m_bIgnoreTreeCheck = true;
      try {
         long type = (long)e.TreeNode.Tag;
         Infragistics.Win.UltraWinTree.UltraTreeNode parentNode;
         if (type==2 || type==4) {
           parentNode = e.TreeNode;
         }
         else {
           parentNode = e.TreeNode.Parent;
         }
         if (parentNode.CheckedState!=System.Windows.Forms.CheckState.Checked) {
           bool bChild = false;
           foreach (Infragistics.Win.UltraWinTree.UltraTreeNode childNode in parentNode.Nodes) {
             if (childNode.CheckedState==System.Windows.Forms.CheckState.Checked) {
               bChild = true;
               break;
             }
           }
           if (bChild && parentNode.CheckedState==System.Windows.Forms.CheckState.Unchecked) {
             if (parentNode==e.TreeNode) {
               parentNode.CheckedState = System.Windows.Forms.CheckState.Checked;
             }
             else {
               parentNode.CheckedState = System.Windows.Forms.CheckState.Indeterminate;
             }
           }
           else if (!bChild && parentNode.CheckedState==System.Windows.Forms.CheckState.Indeterminate) {
             parentNode.CheckedState = System.Windows.Forms.CheckState.Unchecked;
           }
         }
         if (type==2 || type==4) {
           if (parentNode.CheckedState==System.Windows.Forms.CheckState.Checked){
             parentNode.CollapseAll();
           }
         }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
      finally {
        m_bIgnoreTreeCheck = false;
      }
    }

    /// <summary>
    /// The guard keeps treeComputers_AfterCheck_1 from adjusting group states while every node is
    /// set here. It is cleared after the catch, so an exception still releases it.
    /// </summary>
    private void btnAllComputers_Click(object sender, System.EventArgs e) {
      m_bIgnoreTreeCheck = true;
      try {
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode groupNode in treeComputers.Nodes) {
          // Groups are left Indeterminate with every child checked, so LoadReport lists each child
          // separately. A node with no children is checked, so LoadReport sends it by itself.
          groupNode.CheckedState = groupNode.Nodes.Count==0 ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Indeterminate;
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in groupNode.Nodes) {
            node.CheckedState = System.Windows.Forms.CheckState.Checked;
          }
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
      m_bIgnoreTreeCheck = false;
    }

    /// <summary>
    /// Unchecks groups and members. With the computer tree enabled, LoadReport then yields an empty
    /// list and Apply shows the no-computers warning.
    /// </summary>
    private void btnClearComputers_Click(object sender, System.EventArgs e) {
      m_bIgnoreTreeCheck = true;
      try {
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode groupNode in treeComputers.Nodes) {
          groupNode.CheckedState = System.Windows.Forms.CheckState.Unchecked;
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in groupNode.Nodes) {
            node.CheckedState = System.Windows.Forms.CheckState.Unchecked;
          }
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
      m_bIgnoreTreeCheck = false;
    }

    /// <summary>
    /// Reloads all data and discards every selection and restriction.
    /// </summary>
    private void btnReset_Click(object sender, System.EventArgs e) {
      RefreshDetails();
    }
    #endregion

    /// <summary>
    /// LoadReport must run first, because the checks below read the lists it builds.
    /// </summary>
    private void btnApply_Click(object sender, System.EventArgs e) {
      try {
        LoadReport();
        bool bInstalledSoftware = false;
        // The installed-only flag counts only while the option set is enabled, that is, while
        // application restriction is on.
        if (this.optApplications.Enabled && this.optApplications.Value.ToString()=="INSTALLED") {
          bInstalledSoftware = true;
        }
        // -1 is passed unless the category combo is enabled, which happens only for the CATEGORY
        // option. A missing selection makes SelectedItem null, and the catch logs the resulting
        // exception.
        long apCategory = this.cboCategory.Enabled ? (long)this.cboCategory.SelectedItem.DataValue : -1;
        // A null list means no restriction and passes through. An empty list means the user
        // restricted but checked nothing, so the report is not shown.
        if (this.m_alApps!=null && this.m_alApps.Count==0) {
          iQMessageBox.Show(this.m_frmMain,"No applications have been selected to use to restrict the report","No applications selected",MessageBoxButtons.OK,MessageBoxIcon.Warning);
          return;
        }
        if (this.m_alComputers!=null && this.m_alComputers.Count==0) {
          iQMessageBox.Show(this.m_frmMain,"No computers have been selected to use to restrict the report","No computers selected",MessageBoxButtons.OK,MessageBoxIcon.Warning);
          return;
        }
        Reports.ShowSoftwareReport(apCategory,this.m_alApps,this.m_alComputers,bInstalledSoftware,this.m_frmMain);
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
    }

    /// <summary>
    /// Builds m_alApps and m_alComputers from the trees. A list is created only when its tree is
    /// enabled.
    /// </summary>
    private void LoadReport() {
      try {
        m_alApps = null;
        if (this.treeApplications.Enabled) {
          this.m_alApps = new ArrayList();
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode nodeAlpha in this.treeApplications.Nodes) {
            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in nodeAlpha.Nodes) {
              if (node.CheckedState == System.Windows.Forms.CheckState.Checked) {
                m_alApps.Add(node.Text);
              }
            }
          }
        }
        frmProgress.SetText("Building computer list...");
        m_alComputers = null;
        if (treeComputers.Enabled) {
          m_alComputers = new ArrayList();
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode treeNode in treeComputers.Nodes) {
            // A fully checked group is sent as its key alone, and its members are not listed. Any
            // other group contributes each checked member's full key. For example, a Checked group
            // domain gives DOMAIN, while an Indeterminate group with domain\pc01 checked gives
            // DOMAIN\PC01.
            if (treeNode.CheckedState==System.Windows.Forms.CheckState.Checked) {
              m_alComputers.Add(treeNode.Key.ToUpper());
            }
            else {
              foreach (Infragistics.Win.UltraWinTree.UltraTreeNode machNode in treeNode.Nodes) {
                if (machNode.CheckedState==System.Windows.Forms.CheckState.Checked) {
                  m_alComputers.Add(machNode.Key.ToUpper());
                }
              }
            }
          }
        }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
    }

    /// <summary>
    /// Reloads when site, scan or computer changes have been recorded, and otherwise only on the
    /// first display. RefreshDetails clears the recorded changes after a complete load.
    /// </summary>
    internal override void BeforeDisplay() {
      if (this.m_hashChanged.ContainsKey(DataChangeTypes.Site) || 
              this.m_hashChanged.ContainsKey(DataChangeTypes.ScanComplete) || 
              this.m_hashChanged.ContainsKey(DataChangeTypes.Computers)) {
        RefreshDetails();
      }
      else {
        if (!this.m_bPopulated) {
          RefreshDetails();
          this.m_bPopulated = true;
        }
      }
    }

    /// <summary>
    /// Keeps a group's check state consistent with its members after the user checks or unchecks a
    /// node in the computer tree.
    /// </summary>
    private void treeComputers_AfterCheck_1(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e) {
      // Setting CheckedState below fires AfterCheck again, and the guard stops that nested call.
      if (m_bIgnoreTreeCheck) return;
      m_bIgnoreTreeCheck = true;
      try {
         // Tag is unboxed as long, matching the long values RefreshDetails stores. A tag of 2 or 4
         // makes the clicked node its own group; any other tag uses the clicked node's parent.
         long type = (long)e.TreeNode.Tag;
         Infragistics.Win.UltraWinTree.UltraTreeNode parentNode;
         if (type==2 || type==4) {
           parentNode = e.TreeNode;
         }
         else {
           parentNode = e.TreeNode.Parent;
         }
         // A group that is already Checked is left alone, because LoadReport sends its key and
         // ignores its members.
         if (parentNode.CheckedState!=System.Windows.Forms.CheckState.Checked) {
           bool bChild = false;
           foreach (Infragistics.Win.UltraWinTree.UltraTreeNode childNode in parentNode.Nodes) {
             if (childNode.CheckedState==System.Windows.Forms.CheckState.Checked) {
               bChild = true;
               break;
             }
           }
           // For example, group domain is Unchecked and the user checks pc01: the group has a
           // checked child and is not the clicked node, so it becomes Indeterminate.
           if (bChild && parentNode.CheckedState==System.Windows.Forms.CheckState.Unchecked) {
             if (parentNode==e.TreeNode) {
               parentNode.CheckedState = System.Windows.Forms.CheckState.Checked;
             }
             else {
               parentNode.CheckedState = System.Windows.Forms.CheckState.Indeterminate;
             }
           }
           else if (!bChild && parentNode.CheckedState==System.Windows.Forms.CheckState.Indeterminate) {
             parentNode.CheckedState = System.Windows.Forms.CheckState.Unchecked;
           }
         }
         // A clicked group that ends up Checked is collapsed, since LoadReport ignores its
         // members.
         if (type==2 || type==4) {
           if (parentNode.CheckedState==System.Windows.Forms.CheckState.Checked){
             parentNode.CollapseAll();
           }
         }
      }
      catch (Exception ex) {
        Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
      }
      finally {
        m_bIgnoreTreeCheck = false;
      }
    }
  }
}
