/*
 * Provides a page for adding, deleting and editing scan templates, where each template is a set of
 * WMI property IDs stored through MainApp.Database. RefreshDetails reloads the template combos and
 * the required-property list, then ResetTrees rebuilds a checkbox tree of classes and properties
 * plus a read-only tree of required properties. Picking a template in cboTemplate checks its
 * members, and the check handlers keep class and property nodes consistent, guarded by
 * m_bIgnoreChecks so that changes made in code do not re-enter them. Any edit locks template
 * selection and add/delete until Apply saves or Reset reloads, and btnApply.Enabled serves as the
 * unsaved-changes flag. Template ID 0 is the read-only default and -1 is the blank no-template
 * entry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;

using solvoDor.Collections;

using solvoDor.iQNetScan.GUI;

using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
  /// <summary>
  /// The host calls the NetScanPage overrides below (HasUnappliedChanges, BeforeDisplay,
  /// IsEnterprise), and m_hashChanged collects the data-change types that BeforeDisplay checks.
  /// </summary>
  public class ucTemplates : NetScanPage
  {
    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.Label lblHeading;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.PictureBox picTitle;
    private System.Windows.Forms.PictureBox pictureBox4;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.Label lblConfiguration;
    private System.Windows.Forms.Label lblNotSaved;
    private Infragistics.Win.Misc.UltraButton btnReset;
    private Infragistics.Win.Misc.UltraButton btnApply;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label3;
    private Infragistics.Win.UltraWinTree.UltraTree treeProperties;
    private PictureButton picDeleteTemplate;
    private PictureButton picAddTemplate;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplate;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCopy;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboNew;
    private System.Windows.Forms.Label label2;
    private Infragistics.Win.Misc.UltraButton btnClearAll;
    private Infragistics.Win.UltraWinTree.UltraTree treeRequired;


    public ucTemplates(frmMain MainForm)
    {
      InitializeComponent();

      // _alFeatureIDs must be filled before RefreshDetails runs, because ResetTrees reads it to
      // decide which required properties are copied into treeRequired.
      _alFeatureIDs.Add(14L);
      _alFeatureIDs.Add(18L);
      _alFeatureIDs.Add(86L);
      _alFeatureIDs.Add(112L);
      _alFeatureIDs.Add(113L);
      _alFeatureIDs.Add(193L);
      _alFeatureIDs.Add(208L);
      _alFeatureIDs.Add(209L);
      _alFeatureIDs.Add(260L);
      _alFeatureIDs.Add(265L);
      _alFeatureIDs.Add(514L);
      _alFeatureIDs.Add(526L);

      // The comparer is set before the first build, and RefreshSort is called after check states
      // change so that the order is recomputed.
      treeProperties.Override.SortComparer = new CheckedTreeSorter();
      treeProperties.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
      this.Dock = DockStyle.Fill;

      m_frmMain = MainForm;

      RefreshDetails();
    }


    /// <summary>
    /// Reloads everything from the database and leaves the page with no pending changes,
    /// re-enabling the add/delete controls and template selection that an edit had locked.
    /// </summary>
    private void RefreshDetails()
    {
      this.Cursor = Cursors.WaitCursor;
      
      try
      {
        cboNew.Clear();
        cboNew.Items.Clear();
        Hashlist hashTemplate = MainApp.Database.GetTemplates();
        cboCopy.Clear();
        cboTemplate.Clear();
        cboCopy.Items.Clear();
        cboTemplate.Items.Clear();
        // The -1 entry is the blank choice: treeProperties_BeforeCheck cancels checks while it is
        // selected, and cboTemplate_ValueChanged shows no members for it.
        cboTemplate.Items.Add((long)-1, " ");
        // cboCopy gets no blank entry, so a new template is always created as a copy of a chosen
        // template, Default at the least.
        cboCopy.Items.Add((long)0, "Default");
        cboTemplate.Items.Add((long)0, "Default");
        // ID 0 is skipped because Default was added explicitly above, so cboNew never offers
        // Default as a template to delete.
        foreach(Template t in hashTemplate.Values)
        {
          if(t.ID != 0)
          {
            cboNew.Items.Add(t.ID, t.Name);
            cboCopy.Items.Add(t.ID, t.Name);
            cboTemplate.Items.Add(t.ID, t.Name);
          }
	      }

        cboCopy.SelectedIndex = 0;
        cboTemplate.SelectedIndex = 0;

        // This must load before ResetTrees, which labels and disables required properties from
        // this list.
        _alRequiredIDs = MainApp.Database.GetTemplateRequiredMembers();

        ResetTrees();

        cboNew.Enabled = true;
        cboCopy.Enabled = true;
        cboTemplate.Enabled = true;
        picAddTemplate.Enabled = true;
        picDeleteTemplate.Enabled = true;
        // Cleared only after a successful reload, so after a failure BeforeDisplay will try again
        // on the next display.
        m_hashChanged.Clear();
      }
      catch(Exception Ex)
      {
        // Errors are only traced, and the combos and trees may be left partly filled.
        Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
      }
      finally
      {
        // The finally block always marks the page as saved, even after an error, so
        // HasUnappliedChanges reports false.
        lblNotSaved.Visible = false;
        btnApply.Enabled = false;

        this.Cursor = Cursors.Default;
      }
    }
    
    
    /// <summary>
    /// Rebuilds both trees from scratch, which drops any check states and treeRequired entries from
    /// the previously shown template. Class nodes are keyed "C"+ID and property nodes "P"+ID, with
    /// the property ID in Tag, which later handlers read back.
    /// </summary>
    private void ResetTrees()
    {
      treeProperties.Nodes.Clear();
      treeRequired.Nodes.Clear();

      Hashlist hashWMIClass = MainApp.Database.GetWMIClasses();
      Hashlist hashWMIProperty = MainApp.Database.GetWMIProperties();
      Hashtable NodeHash = new Hashtable(hashWMIClass.Count);

      UltraTreeNode Node;
      foreach(WMIClass c in hashWMIClass.Values)
      {
        // The first six characters of the class name are dropped before Utils.SpaceName formats it
        // for display.
        Node = new UltraTreeNode("C" + c.ID, Utils.SpaceName(c.Name.Substring(6)));
        // Maps class ID to its node so that each property can find its parent. A property whose
        // class is not among the loaded classes would give a null parent.
        NodeHash[c.ID] = Node;
        Node.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
        treeProperties.Nodes.Add(Node);
      }

      // Add the properties to their classes
      UltraTreeNode NodeClass;
      UltraTreeNode NodeProperty;
      UltraTreeNode NodeRequired;
      UltraTreeNode NodeTemp;
      foreach(WMIProperty Prop in hashWMIProperty.Values)
      {
        NodeClass = (UltraTreeNode)NodeHash[Prop.WMIClassID];
        NodeProperty = new UltraTreeNode("P" + Prop.ID, Utils.SpaceName(Prop.Property));
        NodeProperty.Tag = Prop.ID;
        NodeProperty.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
        // Required properties are labelled and disabled, so the user cannot toggle them directly.
        if(_alRequiredIDs.Contains(Prop.ID))
        {
          NodeProperty.Text += " (Required)";
          NodeProperty.Enabled = false;

          // Add feature nodes to the required node
          if(_alFeatureIDs.Contains(Prop.ID))
          {
            NodeRequired = null;
            // Reuses the class's node in treeRequired if one exists. Otherwise the class node is
            // cloned and its children are cleared, because properties added earlier in this loop
            // would be copied along with it.
            if(treeRequired.Nodes.IndexOf(NodeClass.Key) == -1)
            {
              NodeRequired = (UltraTreeNode)NodeClass.Clone();
              NodeRequired.CheckedState = CheckState.Checked;
              NodeRequired.Nodes.Clear();
              treeRequired.Nodes.Add(NodeRequired);
            }
            else
            {
              NodeRequired = treeRequired.Nodes[NodeClass.Key];
            }

            // The Feature tag stops treeProperties_AfterCheck from removing this class from
            // treeRequired when the class is unchecked.
            NodeRequired.Tag = "Feature";

            // The node is checked before it is cloned, so the copy in treeRequired also shows as
            // checked.
            NodeProperty.CheckedState = CheckState.Checked;
            if(!NodeRequired.Nodes.Exists(NodeProperty.Key))
            {
              NodeTemp = (UltraTreeNode)NodeProperty.Clone();
              // The copy is enabled for display, but treeRequired stays read-only because its
              // BeforeCheck cancels every check.
              NodeTemp.Enabled = true;
              NodeRequired.Nodes.Add(NodeTemp);
            }
          }
        }

        // The property is added to its class only after any cloning above, so a clone made for
        // this property never contains it.
        NodeClass.Nodes.Add(NodeProperty);
      }
      
      treeProperties.RefreshSort();
      treeProperties.CollapseAll();
      treeRequired.ExpandAll();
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
	/// Designer layout. It wires the tree check events, the button clicks, cboTemplate.ValueChanged
	/// and cboNew.KeyPress, and it starts both trees, btnApply and btnClearAll disabled until a
	/// template is shown or edited.
	/// </summary>
	private void InitializeComponent()
	{
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucTemplates));
      this.lblHeading = new System.Windows.Forms.Label();
      this.lblTitle = new System.Windows.Forms.Label();
      this.picTitle = new System.Windows.Forms.PictureBox();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.picDeleteTemplate = new solvoDor.iQNetScan.PictureButton();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
      this.picAddTemplate = new solvoDor.iQNetScan.PictureButton();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.label7 = new System.Windows.Forms.Label();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.lblConfiguration = new System.Windows.Forms.Label();
      this.lblNotSaved = new System.Windows.Forms.Label();
      this.btnReset = new Infragistics.Win.Misc.UltraButton();
      this.btnApply = new Infragistics.Win.Misc.UltraButton();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.cboTemplate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.treeProperties = new Infragistics.Win.UltraWinTree.UltraTree();
      this.cboCopy = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.cboNew = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.treeRequired = new Infragistics.Win.UltraWinTree.UltraTree();
      this.label1 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.btnClearAll = new Infragistics.Win.Misc.UltraButton();
      ((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboCopy)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboNew)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeRequired)).BeginInit();
      this.SuspendLayout();
      // 
      // lblHeading
      // 
      this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.lblHeading.Location = new System.Drawing.Point(68, 36);
      this.lblHeading.Name = "lblHeading";
      this.lblHeading.Size = new System.Drawing.Size(468, 28);
      this.lblHeading.TabIndex = 1;
      this.lblHeading.Text = "This page allows templates to be defined which specify what information should be" +
        " retrieved when running a scan.";
      // 
      // lblTitle
      // 
      this.lblTitle.AutoSize = true;
      this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblTitle.Location = new System.Drawing.Point(68, 12);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(75, 19);
      this.lblTitle.TabIndex = 0;
      this.lblTitle.Text = "Templates";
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
      this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
      this.pictureBox4.Location = new System.Drawing.Point(28, 72);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(512, 3);
      this.pictureBox4.TabIndex = 28;
      this.pictureBox4.TabStop = false;
      // 
      // picDeleteTemplate
      // 
      this.picDeleteTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.picDeleteTemplate.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteTemplate.Image")));
      this.picDeleteTemplate.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteTemplate.ImageDisabled")));
      this.picDeleteTemplate.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteTemplate.ImageMouseDown")));
      this.picDeleteTemplate.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteTemplate.ImageMouseOver")));
      this.picDeleteTemplate.Location = new System.Drawing.Point(512, 120);
      this.picDeleteTemplate.Name = "picDeleteTemplate";
      this.picDeleteTemplate.Size = new System.Drawing.Size(26, 26);
      this.picDeleteTemplate.TabIndex = 2;
      this.picDeleteTemplate.ToolTip = "Delete the template with the specified name";
      this.picDeleteTemplate.Click += new System.EventHandler(this.picDeleteTemplate_Click);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
      // 
      // picAddTemplate
      // 
      this.picAddTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.picAddTemplate.Image = ((System.Drawing.Image)(resources.GetObject("picAddTemplate.Image")));
      this.picAddTemplate.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddTemplate.ImageDisabled")));
      this.picAddTemplate.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddTemplate.ImageMouseDown")));
      this.picAddTemplate.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddTemplate.ImageMouseOver")));
      this.picAddTemplate.Location = new System.Drawing.Point(484, 120);
      this.picAddTemplate.Name = "picAddTemplate";
      this.picAddTemplate.Size = new System.Drawing.Size(26, 26);
      this.picAddTemplate.TabIndex = 1;
      this.picAddTemplate.ToolTip = "Add a new template with the specified name";
      this.picAddTemplate.Click += new System.EventHandler(this.picAddTemplate_Click);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(28, 192);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(512, 4);
      this.pictureBox1.TabIndex = 60;
      this.pictureBox1.TabStop = false;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label7.Location = new System.Drawing.Point(28, 184);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(153, 19);
      this.label7.TabIndex = 9;
      this.label7.Text = "View or Edit Template";
      // 
      // pictureBox2
      // 
      this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(28, 100);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(512, 4);
      this.pictureBox2.TabIndex = 59;
      this.pictureBox2.TabStop = false;
      // 
      // lblConfiguration
      // 
      this.lblConfiguration.AutoSize = true;
      this.lblConfiguration.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblConfiguration.Location = new System.Drawing.Point(28, 92);
      this.lblConfiguration.Name = "lblConfiguration";
      this.lblConfiguration.Size = new System.Drawing.Size(175, 19);
      this.lblConfiguration.TabIndex = 2;
      this.lblConfiguration.Text = "Add or Delete a Template";
      // 
      // lblNotSaved
      // 
      this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblNotSaved.AutoSize = true;
      this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
      this.lblNotSaved.Location = new System.Drawing.Point(28, 488);
      this.lblNotSaved.Name = "lblNotSaved";
      this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
      this.lblNotSaved.TabIndex = 15;
      this.lblNotSaved.Text = "Changes have not yet been applied ";
      this.lblNotSaved.Visible = false;
      // 
      // btnReset
      // 
      this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReset.Location = new System.Drawing.Point(484, 488);
      this.btnReset.Name = "btnReset";
      this.btnReset.TabIndex = 7;
      this.btnReset.Text = "Reset";
      this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
      this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
      // 
      // btnApply
      // 
      this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnApply.Enabled = false;
      this.btnApply.Location = new System.Drawing.Point(404, 488);
      this.btnApply.Name = "btnApply";
      this.btnApply.TabIndex = 8;
      this.btnApply.Text = "Apply";
      this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // cboTemplate
      // 
      this.cboTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.cboTemplate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboTemplate.Location = new System.Drawing.Point(284, 216);
      this.cboTemplate.Name = "cboTemplate";
      this.cboTemplate.Size = new System.Drawing.Size(196, 21);
      this.cboTemplate.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboTemplate.TabIndex = 4;
      this.toolTip1.SetToolTip(this.cboTemplate, "The template to view or modifiy");
      this.cboTemplate.ValueChanged += new System.EventHandler(this.cboTemplate_ValueChanged);
      // 
      // treeProperties
      // 
      this.treeProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.treeProperties.Enabled = false;
      this.treeProperties.FullRowSelect = true;
      this.treeProperties.Location = new System.Drawing.Point(284, 268);
      this.treeProperties.Name = "treeProperties";
      this.treeProperties.Size = new System.Drawing.Size(196, 188);
      this.treeProperties.TabIndex = 5;
      this.toolTip1.SetToolTip(this.treeProperties, "The members of the selected template");
      this.treeProperties.BeforeCheck += new Infragistics.Win.UltraWinTree.BeforeCheckEventHandler(this.treeProperties_BeforeCheck);
      this.treeProperties.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeProperties_AfterCheck);
      // 
      // cboCopy
      // 
      this.cboCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.cboCopy.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboCopy.Location = new System.Drawing.Point(284, 148);
      this.cboCopy.Name = "cboCopy";
      this.cboCopy.Size = new System.Drawing.Size(196, 21);
      this.cboCopy.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboCopy.TabIndex = 3;
      this.toolTip1.SetToolTip(this.cboCopy, "The template to copy when adding a new template");
      // 
      // cboNew
      // 
      this.cboNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.cboNew.Location = new System.Drawing.Point(284, 120);
      this.cboNew.Name = "cboNew";
      this.cboNew.Size = new System.Drawing.Size(196, 21);
      this.cboNew.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboNew.TabIndex = 0;
      this.toolTip1.SetToolTip(this.cboNew, "The template to add or delete");
      this.cboNew.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboNew_KeyPress);
      // 
      // treeRequired
      // 
      this.treeRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
      this.treeRequired.Enabled = false;
      this.treeRequired.FullRowSelect = true;
      this.treeRequired.Location = new System.Drawing.Point(44, 268);
      this.treeRequired.Name = "treeRequired";
      this.treeRequired.Size = new System.Drawing.Size(204, 188);
      this.treeRequired.TabIndex = 61;
      this.toolTip1.SetToolTip(this.treeRequired, "The members of the selected template");
      this.treeRequired.BeforeCheck += new Infragistics.Win.UltraWinTree.BeforeCheckEventHandler(this.treeRequired_BeforeCheck);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(28, 220);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(221, 16);
      this.label1.TabIndex = 10;
      this.label1.Text = "Please select a template to view or modify :";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(28, 124);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(247, 16);
      this.label6.TabIndex = 3;
      this.label6.Text = "Enter the name of the template to add or delete :";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(28, 152);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(240, 16);
      this.label3.TabIndex = 7;
      this.label3.Text = "When adding a template create it as a copy of :";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(28, 248);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(349, 16);
      this.label2.TabIndex = 12;
      this.label2.Text = "The checked items below are the members of the selected template :";
      // 
      // btnClearAll
      // 
      this.btnClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnClearAll.Enabled = false;
      this.btnClearAll.Location = new System.Drawing.Point(484, 436);
      this.btnClearAll.Name = "btnClearAll";
      this.btnClearAll.TabIndex = 6;
      this.btnClearAll.Text = "Clear All";
      this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
      // 
      // ucTemplates
      // 
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
      this.Controls.Add(this.treeRequired);
      this.Controls.Add(this.btnClearAll);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cboNew);
      this.Controls.Add(this.cboCopy);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.lblConfiguration);
      this.Controls.Add(this.lblNotSaved);
      this.Controls.Add(this.btnReset);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.cboTemplate);
      this.Controls.Add(this.treeProperties);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.pictureBox4);
      this.Controls.Add(this.lblHeading);
      this.Controls.Add(this.lblTitle);
      this.Controls.Add(this.picTitle);
      this.Controls.Add(this.picDeleteTemplate);
      this.Controls.Add(this.picAddTemplate);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.pictureBox1);
      this.Name = "ucTemplates";
      this.Size = new System.Drawing.Size(584, 528);
      ((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboCopy)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboNew)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeRequired)).EndInit();
      this.ResumeLayout(false);

    }
	#endregion

    #region Navigation
    
    #region picContents_Click
    /// <summary>
    /// Forwards to the link handler, passing null arguments that the handler does not read.
    /// </summary>
    private void picContents_Click(object sender, System.EventArgs e)
    {
      lnkContents_Click(null, null);
    }
    #endregion

    #region lnkContents_Click
    /// <summary>
    /// Asks the main form to run the help tool named by this command string.
    /// </summary>
    private void lnkContents_Click(object sender, System.EventArgs e)
    {
      m_frmMain.RunTool("Help:Contents");
    }
    #endregion

    #region picFAQ_Click
    private void picFAQ_Click(object sender, System.EventArgs e)
    {
      lnkFAQ_LinkClicked(null, null);
    }
    #endregion

    #region lnkFAQ_LinkClicked
    /// <summary>
    /// Opens the help FAQ through the main form's command-string tool runner.
    /// </summary>
    private void lnkFAQ_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      m_frmMain.RunTool("Help:FAQ");      
    }
    #endregion
    
    #endregion

    /// <summary>
    /// Vetoes user checks. For the default template (ID 0) it cancels and explains why; for the
    /// blank entry (-1) it cancels silently. Checks made in code are let through by the
    /// m_bIgnoreChecks guard.
    /// </summary>
    private void treeProperties_BeforeCheck(object sender, Infragistics.Win.UltraWinTree.BeforeCheckEventArgs e)
    {
      if(m_bIgnoreChecks) return;

      long ID = cboTemplate.SelectedItem != null ? (long)cboTemplate.SelectedItem.DataValue : -1;
      if(ID == 0)
      {
        e.Cancel = true;
        iQMessageBox.Show(m_frmMain, "The default template cannot be modified", "Default template", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else if(ID == -1)
      {
        e.Cancel = true;
      }
      // Class nodes have no Tag, so only property nodes reach this test. For example, with
      // template 5 selected, a node tagged 18 is cancelled, while one tagged 20 may change.
      if(e.TreeNode.Tag != null)
      {
        if(_alFeatureIDs.Contains(Convert.ToInt64(e.TreeNode.Tag)))
          e.Cancel = true;
      }
    }

    /// <summary>
    /// Keeps class and property nodes consistent after a user check and adds the required
    /// properties of checked classes to treeRequired. For example, take a class with required
    /// property A and normal property B. Checking B checks A, copies A under a class clone in
    /// treeRequired, and bolds and checks the class. Unchecking B leaves the class checked, because
    /// A is still checked. Unchecking the class unchecks A and B and removes the clone unless it is
    /// tagged Feature.
    /// </summary>
    private void treeProperties_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
    {
      if(m_bIgnoreChecks) return;
      try
      {
        // Set for the whole handler so that the child and parent state changes below do not
        // re-enter this handler or BeforeCheck.
        m_bIgnoreChecks = true;
        bool bCheckParent = false;

        UltraTreeNode Parent = new UltraTreeNode();
        // Level 0 is a class node. Checking it checks only its required children and leaves the
        // others unchanged, while unchecking it clears every child. A class with no children never
        // sets bCheckParent.
        if(e.TreeNode.Level == 0)
        {
          Parent = e.TreeNode;
          foreach(UltraTreeNode Node in Parent.Nodes)
          {
            if(Parent.CheckedState == CheckState.Checked)
            {
              if(_alRequiredIDs.Contains(Convert.ToInt64(Node.Tag)))
              {
                UltraTreeNode Required = null;
                if(treeRequired.Nodes.IndexOf(Parent.Key) == -1)
                {
                  Required = (UltraTreeNode)Parent.Clone();
                  Required.CheckedState = CheckState.Checked;
                  Required.Nodes.Clear();
                  treeRequired.Nodes.Add(Required);
                }
                else
                {
                  Required = treeRequired.Nodes[Parent.Key];
                }

                Node.CheckedState = CheckState.Checked;
                if(!Required.Nodes.Exists(Node.Key))
                {
                  Required.Nodes.Add((UltraTreeNode)Node.Clone());
                }
              }
              bCheckParent = true;
            }
            else
            {
              Node.CheckedState = CheckState.Unchecked;
            }
        }
        }
        else
        {
          UltraTreeNode Child = e.TreeNode;
          Parent = Child.Parent;
          // Checking any property forces all required siblings on, so a class that has any member
          // always includes its required properties.
          if(Child.CheckedState == CheckState.Checked)
          {
            // Child has been checked
            bCheckParent = true;
            foreach(UltraTreeNode Node in Parent.Nodes)
            {
              if(_alRequiredIDs.Contains(Convert.ToInt64(Node.Tag)))
              {
                UltraTreeNode Required = null;
                if(treeRequired.Nodes.IndexOf(Parent.Key) == -1)
                {
                  Required = (UltraTreeNode)Parent.Clone();
                  Required.CheckedState = CheckState.Checked;
                  Required.Nodes.Clear();
                  treeRequired.Nodes.Add(Required);
                }
                else
                {
                  Required = treeRequired.Nodes[Parent.Key];
                }

                Node.CheckedState = CheckState.Checked;
                if(!Required.Nodes.Exists(Node.Key))
                {
                  Required.Nodes.Add((UltraTreeNode)Node.Clone());
                }
              }
            }
          }
          else
          {
            // Child has been unchecked, check for any other checked children
            foreach(UltraTreeNode Node in Parent.Nodes)
            {
              if(Node.CheckedState == CheckState.Checked)
              {
                bCheckParent = true;
                break;
              }
            }
          }
        }
        if(bCheckParent)
        {
          Parent.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
          Parent.CheckedState = CheckState.Checked;
        }
        else
        {
          // The class is removed from treeRequired and unchecked here only when it has a node in
          // that tree.
          if(treeRequired.Nodes.IndexOf(Parent.Key) > -1)
          {
            UltraTreeNode NodeRequired = treeRequired.Nodes[Parent.Key];
            if(NodeRequired.Tag != "Feature")
            {
              treeRequired.Nodes[Parent.Key].Remove();
            }

            Parent.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
            Parent.CheckedState = CheckState.Unchecked;
          }
        }
        treeRequired.ExpandAll();
      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
      }
      finally
      {
        m_bIgnoreChecks = false;
        // Runs even after an error. Every edit marks the page unsaved and locks add/delete and
        // template switching, and only RefreshDetails re-enables them, through Apply success or
        // Reset.
        lblNotSaved.Visible = true;
        btnApply.Enabled = true;
        cboNew.Enabled = false;
        cboCopy.Enabled = false;
        picAddTemplate.Enabled = false;
        picDeleteTemplate.Enabled = false;

        cboTemplate.Enabled = false;
      }
    }

    /// <summary>
    /// Shows the members of the selected template. The guard stays set for the whole rebuild so
    /// that the check states set here do not fire the edit logic or mark the page unsaved.
    /// </summary>
    private void cboTemplate_ValueChanged(object sender, System.EventArgs e)
    {
      m_bIgnoreChecks = true;
      try
      {
        ResetTrees();

        long TemplateID = -1;
        if(cboTemplate.SelectedItem != null)
        {
          TemplateID = (long)cboTemplate.SelectedItem.DataValue;
        }

        ArrayList lstMembers;
        if(TemplateID == -1)
        {
          lstMembers = new ArrayList();
        }
        else
        {
          lstMembers = MainApp.Database.GetTemplateMembers(TemplateID);
        }
        // The default template is drawn in grey to signal that it is read-only, and Clear All is
        // offered only for user templates (ID > 0).
        Color fc = TemplateID == 0 ? Color.FromArgb(100,100,100) : Color.Black;
        btnClearAll.Enabled = TemplateID > 0;


        // This reload happens after ResetTrees has already used the earlier list, so it affects
        // only later check handlers.
        _alRequiredIDs = MainApp.Database.GetTemplateRequiredMembers();
        foreach(UltraTreeNode Node in treeProperties.Nodes)
        {
          Node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
          Node.Override.NodeAppearance.ForeColor = fc;
          foreach(UltraTreeNode ChildNode in Node.Nodes)
          {
            ChildNode.Override.NodeAppearance.ForeColor = fc;
            // The unboxing cast relies on Tag holding a boxed long, as set from Prop.ID in
            // ResetTrees.
            long ID = (long)ChildNode.Tag;
            // A class is checked and bolded if any child is a member. For example, with members
            // {20, 31}, a class with children 20 and 25 gets 20 checked, 25 unchecked, and the
            // class checked and bold.
            if(lstMembers.Contains(ID))
            {
              ChildNode.CheckedState = CheckState.Checked;
              Node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
              Node.CheckedState = CheckState.Checked;
            }
            else
            {
              ChildNode.CheckedState = CheckState.Unchecked;
            }
          }
        }
        treeProperties.RefreshSort();
        treeProperties.CollapseAll();
        treeRequired.ExpandAll();

        if(treeProperties.Nodes.Count > 0)
        {
          treeProperties.Nodes[0].BringIntoView();
        }

        treeRequired.Enabled = true;
        treeProperties.Enabled = true;
      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
      }

      // The catch swallows every exception, so this line runs on both paths.
      m_bIgnoreChecks = false;
    }

    /// <summary>
    /// Creates a template named from cboNew as a copy of the cboCopy selection. The name is
    /// trimmed, rejected if empty, and checked against the name-keyed list in upper case, so
    /// "Scan1" and "SCAN1" count as the same name.
    /// </summary>
    private void picAddTemplate_Click(object sender, System.EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;
      	  
      try
      {
        string sNewName = cboNew.Text.Trim();
        if (sNewName.Length == 0)
        {
          iQMessageBox.Show(m_frmMain, "Please enter a template name", "No template name", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("Please enter a template name");
          cboNew.Focus();
          return;
        }

        Hashlist hashTemplate = MainApp.Database.GetTemplatesKeyedByName();
        if(hashTemplate.ContainsKey(sNewName.ToUpper()))
        {
          iQMessageBox.Show(m_frmMain, "A template already exists with this name", "Template exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("A template already exists with this name");
          cboNew.Focus();
          return;
        }
        m_frmMain.SetStatusBarText("Creating new template...");
        if(MainApp.Database.CreateTemplate(sNewName, (long)cboCopy.SelectedItem.DataValue))
        {
          // Notifies the main form of the change before reloading this page.
          m_frmMain.DataChanged(DataChangeTypes.Templates);
          iQMessageBox.Show(m_frmMain, "Template created successfully", "Template created", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("Template created successfully");
          RefreshDetails();
          // Puts the new name in the edit combo after the reload, so the new template is the one
          // offered for editing.
          cboTemplate.Text = sNewName;
          cboTemplate.Focus();
        }
        else
        {
          iQMessageBox.Show(m_frmMain, "Failed to create template", "Create template failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          m_frmMain.SetStatusBarText("Failed to create template");
        }

      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
        iQMessageBox.Show(m_frmMain, "Failed to create template: " + Ex.Message, "Create template failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    private void btnReset_Click(object sender, System.EventArgs e)
    {
      RefreshDetails();
    }

    /// <summary>
    /// Deletes the template typed in cboNew. The name is trimmed and upper-cased before the checks,
    /// so " default " is refused as DEFAULT before the database is queried.
    /// </summary>
    private void picDeleteTemplate_Click(object sender, System.EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;
      
      try
      {
        string sName = cboNew.Text.Trim();
        if (sName.Length == 0)
        {
          iQMessageBox.Show(m_frmMain, "Please enter a template name", "No template name", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("Please enter a template name");
          cboNew.Focus();
          return;
        }
        if(sName.ToUpper().Equals("DEFAULT"))
        {
          iQMessageBox.Show(m_frmMain, "The default template cannot be deleted", "Cannot delete Default", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("The default template cannot be deleted");
          cboNew.Focus();
          return;
        }

        Hashlist hashTemplate = MainApp.Database.GetTemplatesKeyedByName();
        if(!hashTemplate.ContainsKey(sName.ToUpper()))
        {
          iQMessageBox.Show(m_frmMain, "A template does not exist with this name", "Template does not exist", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          m_frmMain.SetStatusBarText("A template does not exist with this name");
          cboNew.Focus();
          return;
        }
        m_frmMain.SetStatusBarText("Deleting template...");
        if(MainApp.Database.DeleteTemplate(sName))
        {
          m_frmMain.DataChanged(DataChangeTypes.Templates);
          iQMessageBox.Show(m_frmMain, "Template deleted successfully", "Template deleted", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("Template deleted successfully");
          RefreshDetails();
        }
        else
        {
          iQMessageBox.Show(m_frmMain, "Failed to delete template", "Delete template failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          m_frmMain.SetStatusBarText("Failed to delete template");
        }

      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
        iQMessageBox.Show(m_frmMain, "Failed to delete template: " + Ex.Message, "Delete template failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Saves the checked property nodes of the selected template as its new member list. Class
    /// nodes are not members; only their checked children are collected.
    /// </summary>
    private void btnApply_Click(object sender, System.EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;
      
      try
      {
        m_frmMain.SetStatusBarText("Saving template...");
        long ID = (long)cboTemplate.SelectedItem.DataValue;

				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "Changing template ID : " + ID);

        ArrayList alMembers = new ArrayList();
        foreach(UltraTreeNode Node in treeProperties.Nodes)
        {
          foreach(UltraTreeNode Child in Node.Nodes)
          {
            if(Child.CheckedState == CheckState.Checked)
            {
              alMembers.Add(new TemplateMember(ID, (long)Child.Tag));
            }
          }
        }

        // An empty template is refused, so Clear All followed by Apply fails here until at least
        // one property is checked again.
        if(alMembers.Count == 0)
        {
          iQMessageBox.Show(m_frmMain, "No properties are selected", "Cannot save empty template", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("No properties are selected");
          return;
        }

        // Controls stay locked while saving. On success RefreshDetails re-enables them, and on
        // failure they stay locked until Reset.
        cboNew.Enabled = false;
        picAddTemplate.Enabled = false;
        picDeleteTemplate.Enabled = false;
        treeProperties.Enabled = false;
        btnClearAll.Enabled = false;
        if(MainApp.Database.UpdateTemplate(ID, alMembers))
        {
          // Sends TemplateMembers rather than Templates, because the set of templates has not
          // changed.
          m_frmMain.DataChanged(DataChangeTypes.TemplateMembers);
          iQMessageBox.Show(m_frmMain, "Template saved successfully", "Template saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
          m_frmMain.SetStatusBarText("Template saved successfully");

          RefreshDetails();
        }
        else
        {
          iQMessageBox.Show(m_frmMain, "Failed to save the template", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          m_frmMain.SetStatusBarText("Failed to save the template");
        }

      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
        iQMessageBox.Show(m_frmMain, "Failed to save the template: " + Ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        m_frmMain.SetStatusBarText("Template save failed: " + Ex.Message);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }
    
    #region HasUnappliedChanges
    /// <summary>
    /// Apply's enabled state is the dirty flag: treeProperties_AfterCheck and btnClearAll_Click set
    /// it, and RefreshDetails clears it.
    /// </summary>
    internal override bool HasUnappliedChanges()
    {
      return btnApply.Enabled;
    }					
    #endregion

		#region btnClearAll_Click
		/// <summary>
		/// Unchecks every node, including required and feature properties, with the guard set so
		/// that BeforeCheck and AfterCheck do not run. As a result treeRequired is left unchanged,
		/// and, unlike AfterCheck, add/delete and template switching stay enabled.
		/// </summary>
		private void btnClearAll_Click(object sender, System.EventArgs e)
		{
      try
      {
        m_bIgnoreChecks = true;
        foreach(UltraTreeNode Node in treeProperties.Nodes)
        {
          Node.CheckedState = CheckState.Unchecked;
          Node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.False;
          foreach(UltraTreeNode Child in Node.Nodes)
          {
            Child.CheckedState = CheckState.Unchecked;
          }
        }
      }
      catch(Exception Ex)
      {
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
      }
      finally
      {
        // Sorting is refreshed because check states changed; the page is then marked unsaved.
        treeProperties.RefreshSort();
        m_bIgnoreChecks = false;
        lblNotSaved.Visible = true;
        btnApply.Enabled = true;
      }
    }
		#endregion
	
    #region BeforeDisplay
    /// <summary>
    /// Reloads only if a Templates or TemplateMembers change was recorded, and RefreshDetails
    /// clears that record on success. The reload discards any unapplied edits.
    /// </summary>
    internal override void BeforeDisplay()
    {
      if(m_hashChanged.ContainsKey(DataChangeTypes.Templates) ||
        m_hashChanged.ContainsKey(DataChangeTypes.TemplateMembers))
      {
        RefreshDetails();
      }
    }
    #endregion
		
    #region IsEnterprise
    internal override bool IsEnterprise()
    {
      // Always reports true to the host.
      return true;
    }
    #endregion

    private void cboNew_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Enter in the name box acts like the add button. The null EventArgs is not read by
      // picAddTemplate_Click.
      if(e.KeyChar == '\r')
      {
        picAddTemplate_Click(sender, null);
      }
    }

    private void treeRequired_BeforeCheck(object sender, Infragistics.Win.UltraWinTree.BeforeCheckEventArgs e)
    {
      // Cancels every check, so treeRequired only ever changes through code.
      e.Cancel = true;
    }

    #region Private Members

    /// <summary>
    /// The host form, used as owner for message boxes and for status text, DataChanged notices and
    /// help commands.
    /// </summary>
    frmMain m_frmMain = null;
    /// <summary>
    /// Re-entrancy guard: while it is set, both treeProperties check handlers return at once.
    /// </summary>
    bool m_bIgnoreChecks = false;
    /// <summary>
    /// Required property IDs from the database, reloaded by RefreshDetails and
    /// cboTemplate_ValueChanged.
    /// </summary>
    private ArrayList _alRequiredIDs = new ArrayList();
    /// <summary>
    /// A fixed list, filled only in the constructor.
    /// </summary>
    private ArrayList _alFeatureIDs = new ArrayList();

    #endregion
  }
}
