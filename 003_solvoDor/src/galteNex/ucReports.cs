/*
 * Builds asset reports. The user picks filters and a sort order, and the page turns them into an
 * asset query and a formatted table. Choosing a field in cboRestrict shows its value editor in
 * panValues. picAdd turns the entered values into a SQL fragment kept as a treeCriteria node key,
 * and picDelete undoes that. btnReport joins the fragments into one query, computes CurrentValue
 * in memory, filters and sorts through a DataView, and passes a string-only table to ucReport.
 * treeSort is reordered by drag and drop, and RefreshDetails resets everything before each
 * display.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Infragistics.Win.UltraWinTree;
using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.galteNex
{
  /// <summary>
  /// Report page built on galteNexPage. It keeps no state of its own beyond its controls: each
  /// cboRestrict item carries a field, a label and a type; each criteria node carries a SQL
  /// fragment; and each sort node's key is a sort expression.
  /// </summary>
  internal class ucReports : galteNexPage
  {
    private PictureBox pictureBox2;
    private Label label3;
    private Infragistics.Win.Misc.UltraLabel ultraLabel3;
    private PictureBox pictureBox4;
    private Label label4;
    private Infragistics.Win.Misc.UltraLabel ultraLabel2;
    private Infragistics.Win.Misc.UltraLabel ultraLabel4;
    /// <summary>
    /// Host panel: at any time it holds at most one of panList, panDate, panNumber or panString,
    /// moved in by cboRestrict_ValueChanged and docked to fill it.
    /// </summary>
    private Panel panValues;
    private Panel panList;
    /// <summary>
    /// Checked values for LIST fields; Sorted is true, so the checked order, and with it the order
    /// of values in the SQL "in" list, is alphabetical.
    /// </summary>
    private CheckedListBox lbValues;
    private Panel panDate;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optDate;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optNumber;
    private Infragistics.Win.UltraWinEditors.UltraNumericEditor numNumber;
    /// <summary>
    /// Fields that can still be filtered. An item leaves this list when its filter is added and
    /// comes back when that filter is deleted, so each field can be filtered at most once.
    /// </summary>
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboRestrict;
    private Panel panNumber;
    /// <summary>
    /// One node per filter: Key is the SQL fragment, Text is the readable description, and Tag is
    /// the cboRestrict item that was removed for it.
    /// </summary>
    private Infragistics.Win.UltraWinTree.UltraTree treeCriteria;
    private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor dateValue;
    private PictureButton picAdd;
    private PictureButton picDelete;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
    /// <summary>
    /// Sort expressions in priority order; each Key is a column alias from the report query,
    /// optionally with " Desc" appended.
    /// </summary>
    private UltraTree treeSort;
    private Infragistics.Win.Misc.UltraButton btnReport;
    private Label label1;
    private ToolTip toolTip1;
    private Label lblHeading;
    private Infragistics.Win.Misc.UltraLabel lblValues;
    private Panel panString;
    private TextBox txtString;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optString;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Draws the drop line for drag and drop in treeSort and records the node and the position
    /// (above, on or below) where a drop would land.
    /// </summary>
    Infragistics.Win.UltraWinTree.UltraTree_DropHightLight_DrawFilter_Class UltraTree_DropHightLight_DrawFilter = new Infragistics.Win.UltraWinTree.UltraTree_DropHightLight_DrawFilter_Class();

    /// <summary>
    /// The draw filter's events are wired before it is attached to treeSort so that it can already
    /// repaint the tree and ask about each node's allowed drop states. SingleAutoDrag lets a single
    /// selected node start a drag.
    /// </summary>
    public ucReports()
    {
      this.InitializeComponent();
      this.UltraTree_DropHightLight_DrawFilter.Invalidate += new System.EventHandler(this.UltraTree_DropHightLight_DrawFilter_Invalidate);
      this.UltraTree_DropHightLight_DrawFilter.QueryStateAllowedForNode += new Infragistics.Win.UltraWinTree.UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventHandler(this.UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode);
      this.treeSort.DrawFilter = UltraTree_DropHightLight_DrawFilter;
      this.treeSort.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.SingleAutoDrag;
    }

    /// <summary>
    /// Runs RefreshDetails each time the page is shown, so filters and sort changes made earlier
    /// are discarded.
    /// </summary>
    internal override void BeforeDisplay()
    {
      this.RefreshDetails();
    }

    /// <summary>
    /// Resets the page to its defaults. Each cboRestrict DataValue is a column expression that uses
    /// the table aliases of the query in btnReport_Click (a, c, cc, d, l, o, s). CurrentValue has
    /// no alias because it is computed after the query runs. The Tag ("LIST", "NUMBER", "DATE",
    /// "STRING") chooses the editor panel and the way the SQL fragment is built.
    /// </summary>
    internal void RefreshDetails()
    {
      cboRestrict.Clear();
      cboRestrict.Items.Clear();
      cboRestrict.Items.Add(this.GetValueListItem("c.Name", "Category", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("cc.Name", "Cost Center", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("CurrentValue", "Current Value", "NUMBER"));
      cboRestrict.Items.Add(this.GetValueListItem("d.Name", "Department", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("l.Name", "Location", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("o.Name", "Owner", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("a.PurchaseDate", "Purchase Date", "DATE"));
      cboRestrict.Items.Add(this.GetValueListItem("a.PurchasePrice", "Purchase Price", "NUMBER"));
      cboRestrict.Items.Add(this.GetValueListItem("a.AnnualSupportCost", "Annual Support Cost", "NUMBER"));
      cboRestrict.Items.Add(this.GetValueListItem("a.Quantity", "Quantity", "NUMBER"));
      cboRestrict.Items.Add(this.GetValueListItem("a.PONumber", "PO Number", "STRING"));
      cboRestrict.Items.Add(this.GetValueListItem("s.Name", "Supplier", "LIST"));
      cboRestrict.Items.Add(this.GetValueListItem("a.SupportDateExpiry", "Support Expiry Date", "DATE"));
      cboRestrict.Items.Add(this.GetValueListItem("a.Type", "Type", "STRING"));
      // Drops whatever editor panel is showing and every filter, so restored cboRestrict items and
      // treeCriteria nodes cannot get out of step.
      panValues.Controls.Clear();
      lblValues.Visible = false;
      treeCriteria.Nodes.Clear();

      cboGroup.Clear();
      cboGroup.SelectedIndex = 0;

      // Default sort priority; the node order is the order of precedence, and keys ending in "
      // Desc" sort descending in the DataView.
      treeSort.Nodes.Clear();
      treeSort.Nodes.Add("CurrentValue Desc", "Current Value (Descending)");
      treeSort.Nodes.Add("Name", "Asset Name");
      treeSort.Nodes.Add("Quantity Desc", "Quantity (Descending)");
      treeSort.Nodes.Add("PurchaseDate", "Purchase Date");
      treeSort.Nodes.Add("PurchasePrice", "Purchase Price");
      treeSort.Nodes.Add("AnnualSupportCost", "Annual Support Cost");
      treeSort.Nodes.Add("Category", "Category");
      treeSort.Nodes.Add("Location", "Location");
      treeSort.Nodes.Add("CostCentre", "Cost Center");
      treeSort.Nodes.Add("Department", "Department");
      treeSort.Nodes.Add("PONumber", "PO Number");
      treeSort.Nodes.Add("Supplier", "Supplier");
      treeSort.Nodes.Add("Owner", "Owner");
      treeSort.Nodes.Add("SupportDateExpiry", "Support Expiry Date");
      treeSort.Nodes.Add("Type", "Type");
    }

    /// <summary>
    /// Packs a field into a combo item: DataValue is the column expression, DisplayText the label
    /// and Tag the data type string.
    /// </summary>
    private Infragistics.Win.ValueListItem GetValueListItem(string DataValue, string DisplayText, string Tag)
    {
      Infragistics.Win.ValueListItem valueListItem = new Infragistics.Win.ValueListItem();
      valueListItem.DataValue = DataValue;
      valueListItem.DisplayText = DisplayText;
      valueListItem.Tag = Tag;

      return valueListItem;
    }

    /// <summary>
    /// Releases the designer container only on explicit disposal; base disposal always runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-built layout. The option sets' DataValues are the operators that get appended to
    /// SQL fragments: "&lt;" and "&gt;" for dates and numbers, "=" and "like" for strings. The four
    /// editor panels start hidden and are reparented into panValues at runtime.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucReports));
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem() { DataValue = "Category", DisplayText = "Category" };
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem() { DataValue = "CostCentre", DisplayText = "Cost Center" };
      Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem() { DataValue = "Department", DisplayText = "Department" };
      Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem() { DataValue = "Location", DisplayText = "Location" };
      Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem() { DataValue = "Owner", DisplayText = "Owner" };
      Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem() { DataValue = "<", DisplayText = "Before" };
      Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem() { DataValue = ">", DisplayText = "After" };
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem() { DataValue = "<", DisplayText = "Under" };
      Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem() { DataValue = ">", DisplayText = "Over" };
      Infragistics.Win.UltraWinTree.Override treeCriteriaOverride = new Infragistics.Win.UltraWinTree.Override();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem() { DataValue = "=", DisplayText = "Is" };
      Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem() { DataValue = "like", DisplayText = "Contains" };
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cboRestrict = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
      this.lblValues = new Infragistics.Win.Misc.UltraLabel();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.label4 = new System.Windows.Forms.Label();
      this.btnReport = new Infragistics.Win.Misc.UltraButton();
      this.picAdd = new PictureButton();
      this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
      this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
      this.picDelete = new PictureButton();
      this.panValues = new System.Windows.Forms.Panel();
      this.panList = new System.Windows.Forms.Panel();
      this.lbValues = new System.Windows.Forms.CheckedListBox();
      this.panDate = new System.Windows.Forms.Panel();
      this.dateValue = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
      this.optDate = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.panNumber = new System.Windows.Forms.Panel();
      this.numNumber = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.optNumber = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.treeCriteria = new Infragistics.Win.UltraWinTree.UltraTree();
      this.treeSort = new Infragistics.Win.UltraWinTree.UltraTree();
      this.label1 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.optString = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.lblHeading = new System.Windows.Forms.Label();
      this.panString = new System.Windows.Forms.Panel();
      this.txtString = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.cboRestrict)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
      this.panList.SuspendLayout();
      this.panDate.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dateValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optDate)).BeginInit();
      this.panNumber.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numNumber)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optNumber)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeCriteria)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeSort)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optString)).BeginInit();
      this.panString.SuspendLayout();
      this.SuspendLayout();
      // 
      // pictureBox2
      // 
      this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(204, 60);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(264, 4);
      this.pictureBox2.TabIndex = 53;
      this.pictureBox2.TabStop = false;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label3.Location = new System.Drawing.Point(4, 52);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(199, 19);
      this.label3.TabIndex = 0;
      this.label3.Text = "Create a Filter for the Report";
      // 
      // cboRestrict
      // 
      this.cboRestrict.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cboRestrict.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
      this.cboRestrict.Location = new System.Drawing.Point(208, 80);
      this.cboRestrict.Name = "cboRestrict";
      this.cboRestrict.Size = new System.Drawing.Size(232, 21);
      this.cboRestrict.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboRestrict.TabIndex = 2;
      this.toolTip1.SetToolTip(this.cboRestrict, "The fields that are available to filter the report results");
      this.cboRestrict.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboRestrict_KeyPress);
      this.cboRestrict.ValueChanged += new System.EventHandler(this.cboRestrict_ValueChanged);
      // 
      // ultraLabel3
      // 
      this.ultraLabel3.AutoSize = true;
      this.ultraLabel3.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel3.Location = new System.Drawing.Point(4, 84);
      this.ultraLabel3.Name = "ultraLabel3";
      this.ultraLabel3.Size = new System.Drawing.Size(122, 14);
      this.ultraLabel3.TabIndex = 1;
      this.ultraLabel3.Text = "Select the field to filter :";
      // 
      // lblValues
      // 
      this.lblValues.AutoSize = true;
      this.lblValues.BackColor = System.Drawing.Color.Transparent;
      this.lblValues.Location = new System.Drawing.Point(4, 112);
      this.lblValues.Name = "lblValues";
      this.lblValues.Size = new System.Drawing.Size(150, 14);
      this.lblValues.TabIndex = 3;
      this.lblValues.Text = "Select the values to retrieve :";
      // 
      // pictureBox4
      // 
      this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
      this.pictureBox4.Location = new System.Drawing.Point(140, 212);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(328, 4);
      this.pictureBox4.TabIndex = 71;
      this.pictureBox4.TabStop = false;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label4.Location = new System.Drawing.Point(4, 204);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(137, 19);
      this.label4.TabIndex = 8;
      this.label4.Text = "Report Asset Filters";
      // 
      // btnReport
      // 
      this.btnReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReport.Location = new System.Drawing.Point(364, 492);
      this.btnReport.Name = "btnReport";
      this.btnReport.TabIndex = 15;
      this.btnReport.Text = "Report";
      this.toolTip1.SetToolTip(this.btnReport, "Generate the report");
      this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
      // 
      // picAdd
      // 
      this.picAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.picAdd.Image = ((System.Drawing.Image)(resources.GetObject("picAdd.Image")));
      this.picAdd.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageDisabled")));
      this.picAdd.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageMouseDown")));
      this.picAdd.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageMouseOver")));
      this.picAdd.Location = new System.Drawing.Point(444, 78);
      this.picAdd.Name = "picAdd";
      this.picAdd.Size = new System.Drawing.Size(24, 24);
      this.picAdd.TabIndex = 7;
      this.picAdd.ToolTip = "Add a new report data filter";
      this.picAdd.Click += new System.EventHandler(this.picAdd_Click);
      // 
      // ultraLabel2
      // 
      this.ultraLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ultraLabel2.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel2.Location = new System.Drawing.Point(4, 404);
      this.ultraLabel2.Name = "ultraLabel2";
      this.ultraLabel2.Size = new System.Drawing.Size(196, 80);
      this.ultraLabel2.TabIndex = 13;
      this.ultraLabel2.Text = "Drag the fields up or down to change the sort order. Double click a field to chan" +
    "ge the sort direction between ascending and descending.";
      // 
      // cboGroup
      // 
      this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cboGroup.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
      this.cboGroup.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
      this.cboGroup.Location = new System.Drawing.Point(208, 360);
      this.cboGroup.Name = "cboGroup";
      this.cboGroup.Size = new System.Drawing.Size(232, 21);
      this.cboGroup.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboGroup.TabIndex = 12;
      this.toolTip1.SetToolTip(this.cboGroup, "The field by which to group the report data");
      // 
      // ultraLabel4
      // 
      this.ultraLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ultraLabel4.AutoSize = true;
      this.ultraLabel4.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel4.Location = new System.Drawing.Point(4, 364);
      this.ultraLabel4.Name = "ultraLabel4";
      this.ultraLabel4.Size = new System.Drawing.Size(144, 14);
      this.ultraLabel4.TabIndex = 11;
      this.ultraLabel4.Text = "Select the field to group by :";
      // 
      // picDelete
      // 
      this.picDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.picDelete.Image = ((System.Drawing.Image)(resources.GetObject("picDelete.Image")));
      this.picDelete.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDelete.ImageDisabled")));
      this.picDelete.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDelete.ImageMouseDown")));
      this.picDelete.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDelete.ImageMouseOver")));
      this.picDelete.Location = new System.Drawing.Point(444, 232);
      this.picDelete.Name = "picDelete";
      this.picDelete.Size = new System.Drawing.Size(24, 24);
      this.picDelete.TabIndex = 10;
      this.picDelete.ToolTip = "Delete the selected filter";
      this.picDelete.Click += new System.EventHandler(this.picDelete_Click);
      // 
      // panValues
      // 
      this.panValues.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panValues.Location = new System.Drawing.Point(208, 108);
      this.panValues.Name = "panValues";
      this.panValues.Size = new System.Drawing.Size(232, 92);
      this.panValues.TabIndex = 4;
      // 
      // panList
      // 
      this.panList.Controls.Add(this.lbValues);
      this.panList.Location = new System.Drawing.Point(12, 128);
      this.panList.Name = "panList";
      this.panList.Size = new System.Drawing.Size(76, 20);
      this.panList.TabIndex = 106;
      this.panList.Visible = false;
      // 
      // lbValues
      // 
      this.lbValues.CheckOnClick = true;
      this.lbValues.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbValues.Location = new System.Drawing.Point(0, 0);
      this.lbValues.Name = "lbValues";
      this.lbValues.Size = new System.Drawing.Size(76, 19);
      this.lbValues.Sorted = true;
      this.lbValues.TabIndex = 0;
      this.toolTip1.SetToolTip(this.lbValues, "Check the values that should appear in the report");
      // 
      // panDate
      // 
      this.panDate.Controls.Add(this.dateValue);
      this.panDate.Controls.Add(this.optDate);
      this.panDate.Location = new System.Drawing.Point(12, 152);
      this.panDate.Name = "panDate";
      this.panDate.Size = new System.Drawing.Size(212, 24);
      this.panDate.TabIndex = 5;
      this.panDate.Visible = false;
      // 
      // dateValue
      // 
      this.dateValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      appearance.TextHAlign = Infragistics.Win.HAlign.Right;
      this.dateValue.Appearance = appearance;
      this.dateValue.Location = new System.Drawing.Point(112, 0);
      this.dateValue.MaskInput = "{date}";
      this.dateValue.Name = "dateValue";
      this.dateValue.Size = new System.Drawing.Size(100, 21);
      this.dateValue.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
      this.dateValue.TabIndex = 1;
      this.toolTip1.SetToolTip(this.dateValue, "The date against which to compare results");
      // 
      // optDate
      // 
      this.optDate.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optDate.CheckedIndex = 1;
      this.optDate.ItemAppearance = appearance1;
      this.optDate.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7});
      this.optDate.Location = new System.Drawing.Point(0, 4);
      this.optDate.Name = "optDate";
      this.optDate.Size = new System.Drawing.Size(112, 20);
      this.optDate.TabIndex = 0;
      this.optDate.Text = "After";
      this.toolTip1.SetToolTip(this.optDate, "Whether to show earlier or later dates");
      // 
      // panNumber
      // 
      this.panNumber.Controls.Add(this.numNumber);
      this.panNumber.Controls.Add(this.optNumber);
      this.panNumber.Location = new System.Drawing.Point(12, 176);
      this.panNumber.Name = "panNumber";
      this.panNumber.Size = new System.Drawing.Size(212, 24);
      this.panNumber.TabIndex = 6;
      this.panNumber.Visible = false;
      // 
      // numNumber
      // 
      this.numNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.numNumber.Location = new System.Drawing.Point(112, 0);
      this.numNumber.MaskInput = "{LOC}nn,nnn,nnn.nn";
      this.numNumber.MinValue = 0;
      this.numNumber.Name = "numNumber";
      this.numNumber.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
      this.numNumber.Size = new System.Drawing.Size(100, 21);
      this.numNumber.TabIndex = 0;
      this.toolTip1.SetToolTip(this.numNumber, "The value against which to compare results");
      // 
      // optNumber
      // 
      this.optNumber.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optNumber.ItemAppearance = appearance2;
      this.optNumber.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem8,
            valueListItem9});
      this.optNumber.Location = new System.Drawing.Point(0, 4);
      this.optNumber.Name = "optNumber";
      this.optNumber.Size = new System.Drawing.Size(112, 20);
      this.optNumber.TabIndex = 1;
      this.toolTip1.SetToolTip(this.optNumber, "Whether to show lower or higher values");
      // 
      // treeCriteria
      // 
      this.treeCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.treeCriteria.Location = new System.Drawing.Point(4, 232);
      this.treeCriteria.Name = "treeCriteria";
      treeCriteriaOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
      treeCriteriaOverride.Sort = Infragistics.Win.UltraWinTree.SortType.None;
      this.treeCriteria.Override = treeCriteriaOverride;
      this.treeCriteria.ShowLines = false;
      this.treeCriteria.ShowRootLines = false;
      this.treeCriteria.Size = new System.Drawing.Size(436, 120);
      this.treeCriteria.TabIndex = 9;
      this.toolTip1.SetToolTip(this.treeCriteria, "The selection criteria for the report");
      this.treeCriteria.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeCriteria_KeyPress);
      // 
      // treeSort
      // 
      this.treeSort.AllowDrop = true;
      this.treeSort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.treeSort.Location = new System.Drawing.Point(208, 384);
      this.treeSort.Name = "treeSort";
      this.treeSort.ShowLines = false;
      this.treeSort.ShowRootLines = false;
      this.treeSort.Size = new System.Drawing.Size(232, 100);
      this.treeSort.TabIndex = 14;
      this.toolTip1.SetToolTip(this.treeSort, "The sort order of the results");
      this.treeSort.DragOver += new System.Windows.Forms.DragEventHandler(this.treeSort_DragOver);
      this.treeSort.SelectionDragStart += new System.EventHandler(this.treeSort_SelectionDragStart);
      this.treeSort.DoubleClick += new System.EventHandler(this.treeSort_DoubleClick);
      this.treeSort.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeSort_DragDrop);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(4, 384);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(112, 16);
      this.label1.TabIndex = 107;
      this.label1.Text = "Select the sort order :";
      // 
      // optString
      // 
      this.optString.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optString.CheckedIndex = 0;
      this.optString.Dock = System.Windows.Forms.DockStyle.Left;
      this.optString.ItemAppearance = appearance3;
      this.optString.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem10,
            valueListItem11});
      this.optString.Location = new System.Drawing.Point(0, 0);
      this.optString.Name = "optString";
      this.optString.Size = new System.Drawing.Size(112, 20);
      this.optString.TabIndex = 2;
      this.optString.Text = "Is";
      this.toolTip1.SetToolTip(this.optString, "Whether to show equal or containing values");
      // 
      // lblHeading
      // 
      this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblHeading.Location = new System.Drawing.Point(4, 12);
      this.lblHeading.Name = "lblHeading";
      this.lblHeading.Size = new System.Drawing.Size(472, 28);
      this.lblHeading.TabIndex = 108;
      this.lblHeading.Text = "The galteNex report will show all assets by default. To limit the assets incl" +
    "uded in the report please create filters for the data below.";
      // 
      // panString
      // 
      this.panString.Controls.Add(this.txtString);
      this.panString.Controls.Add(this.optString);
      this.panString.Location = new System.Drawing.Point(172, 124);
      this.panString.Name = "panString";
      this.panString.Size = new System.Drawing.Size(196, 20);
      this.panString.TabIndex = 109;
      this.panString.Visible = false;
      // 
      // txtString
      // 
      this.txtString.Dock = System.Windows.Forms.DockStyle.Fill;
      this.txtString.Location = new System.Drawing.Point(112, 0);
      this.txtString.Name = "txtString";
      this.txtString.Size = new System.Drawing.Size(84, 20);
      this.txtString.TabIndex = 0;
      this.txtString.Text = "";
      // 
      // ucReports
      // 
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.Controls.Add(this.label1);
      this.Controls.Add(this.treeSort);
      this.Controls.Add(this.treeCriteria);
      this.Controls.Add(this.picDelete);
      this.Controls.Add(this.cboGroup);
      this.Controls.Add(this.ultraLabel4);
      this.Controls.Add(this.ultraLabel2);
      this.Controls.Add(this.btnReport);
      this.Controls.Add(this.pictureBox4);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.panString);
      this.Controls.Add(this.lblHeading);
      this.Controls.Add(this.panNumber);
      this.Controls.Add(this.panDate);
      this.Controls.Add(this.panList);
      this.Controls.Add(this.panValues);
      this.Controls.Add(this.picAdd);
      this.Controls.Add(this.lblValues);
      this.Controls.Add(this.cboRestrict);
      this.Controls.Add(this.ultraLabel3);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.label3);
      this.Name = "ucReports";
      this.Size = new System.Drawing.Size(480, 524);
      ((System.ComponentModel.ISupportInitialize)(this.cboRestrict)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
      this.panList.ResumeLayout(false);
      this.panDate.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dateValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optDate)).EndInit();
      this.panNumber.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numNumber)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optNumber)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeCriteria)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.treeSort)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optString)).EndInit();
      this.panString.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// display value associated with the newly selected field
    /// </summary>
    private void cboRestrict_ValueChanged(object sender, EventArgs e)
    {
      // Change the cursor to show that we're busy.
      this.Cursor = Cursors.WaitCursor;

      // Any exception is written to the trace when galteNex.LogTrace.TraceError is set and then
      // swallowed; the finally block always restores the cursor, even on the early return.
      try
      {
        // if no field selected, exit the method.
        if (cboRestrict.SelectedItem == null)
          return;

        // get the field
        string pField = (string)cboRestrict.SelectedItem.DataValue;

        // get the field type
        string pType = (string)cboRestrict.SelectedItem.Tag;

        // hide all value containers
        panList.Visible = false;
        // panString is not hidden here, but clearing panValues below takes out whichever panel was
        // hosted.
        panNumber.Visible = false;
        panDate.Visible = false;

        panValues.Controls.Clear();

        lblValues.Visible = false;

        // Each branch moves one panel into panValues and resets its editor. NUMBER starts at
        // "Over" (index 1) with 0, and DATE at "Before" (index 0) with today. STRING keeps the
        // last text and operator. Any other Tag leaves panValues empty and lblValues hidden.
        switch (pType)
        {
          case "NUMBER":
            optNumber.CheckedIndex = 1;
            numNumber.Value = 0;

            this.panValues.Controls.Add(this.panNumber);
            lblValues.Visible = true;
            this.panNumber.Dock = DockStyle.Fill;
            this.panNumber.Visible = true;
            break;

          case "STRING":
            this.panValues.Controls.Add(this.panString);
            lblValues.Visible = true;
            this.panString.Dock = DockStyle.Fill;
            this.panString.Visible = true;
            break;

          case "DATE":
            optDate.CheckedIndex = 0;
            dateValue.Value = DateTime.Today;

            this.panValues.Controls.Add(this.panDate);
            lblValues.Visible = true;
            this.panDate.Dock = DockStyle.Fill;
            this.panDate.Visible = true;
            break;

          // The list is refilled from the database on every selection, with all items unchecked,
          // so earlier checks are lost.
          case "LIST":
            // Get the list to be displayed
            lbValues.Items.Clear();
            // The case labels must match the DataValues set in RefreshDetails; for an unmatched
            // field the list stays empty but is still shown.
            switch (pField)
            {
              case "c.Name":
                // Only the Name of each record is listed; the filter later compares names, not
                // IDs.
                Collections.Hashlist categories = galteNex.Database.GetCategories();
                foreach (galteNexDatabase.Category value in categories.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;

              case "a.Name":
                Collections.Hashlist assets = galteNex.Database.GetAssets();
                System.Collections.ArrayList arrAssets = new System.Collections.ArrayList();

                foreach (galteNexDatabase.Asset asset in assets.Values)
                  if (asset.Name.Length > 0 && !arrAssets.Contains(asset.Name))
                    arrAssets.Add(asset.Name);
                arrAssets.Sort();

                foreach (string asset in arrAssets)
                  lbValues.Items.Add(asset, CheckState.Unchecked);
                
                break;

              case "l.Name":
                Collections.Hashlist locations = galteNex.Database.GetLocations();
                foreach (galteNexDatabase.Location value in locations.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;

              case "cc.Name":
                Collections.Hashlist costCentres = galteNex.Database.GetCostCentres();
                foreach (galteNexDatabase.CostCentre value in costCentres.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;

              case "d.Name":
                Collections.Hashlist departments = galteNex.Database.GetDepartments();
                foreach (galteNexDatabase.Department value in departments.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;

              case "o.Name":
                Collections.Hashlist owners = galteNex.Database.GetOwners();
                foreach (galteNexDatabase.Owner value in owners.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;

              case "s.Name":
                Collections.Hashlist suppliers = galteNex.Database.GetSuppliers();
                foreach (galteNexDatabase.Supplier value in suppliers.Values)
                  lbValues.Items.Add(value.Name, CheckState.Unchecked);

                break;
            }

            // This runs after the inner switch, so the list panel is shown even if no case
            // matched.
            panValues.Controls.Add(this.panList);
            lblValues.Visible = true;
            this.panList.Dock = DockStyle.Fill;
            this.panList.Visible = true;
            break;
        }
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, exc);
      }
      finally
      {
        // Change the cursor back to the default.
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// add selected field and associated values to the filter tree view
    /// </summary>
    private void picAdd_Click(object sender, EventArgs e)
    {
      // Change the cursor to show that we're busy.
      this.Cursor = Cursors.WaitCursor;

      // Exceptions are traced and swallowed. Every return path goes through finally, which
      // re-enables lbValues and restores the cursor.
      try
      {
        // if no field selected, exit the method.
        if (cboRestrict.SelectedItem == null)
        {
          // Enter in cboRestrict also arrives here, so an empty selection is answered with a
          // warning, not with an exception.
          iQMessageBox.Show(this, "No field selected", "Add filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }

        // get the field
        string key = (string)cboRestrict.SelectedItem.DataValue;

        // get the description of the field
        string text = cboRestrict.SelectedItem.DisplayText;

        // get the data type of the field
        string dataType = (string)cboRestrict.SelectedItem.Tag;

        // set default values
        string sql = null;
        // Both stay null for an unknown Tag, and then no node is added.
        string displayText = null;

        switch (dataType)
        {
          // Fragment is key + operator + FormatSQL(value) with no spaces. For example, Purchase
          // Price, Over, 500 gives "a.PurchasePrice>" followed by FormatSQL's rendering of 500,
          // shown as "Purchase Price > 500". For Current Value the fragment starts with
          // "CurrentValue", which btnReport_Click uses as a DataView filter instead of SQL.
          case "NUMBER":
            // carry out additional processing for the data type
            StringBuilder sbSQL = new StringBuilder();
            StringBuilder sbDispText = new StringBuilder();

            // build the query phrase
            sbSQL.Append(key);
            // Reads CheckedItem directly; ValueChanged sets CheckedIndex before this panel can be
            // used.
            sbSQL.Append((string)optNumber.CheckedItem.DataValue);
            sbSQL.Append(galteNex.Database.FormatSQL("{0}", numNumber.Value));

            // build the filter display
            sbDispText.Append(text);
            sbDispText.Append(' ');
            sbDispText.Append((string)optNumber.CheckedItem.DataValue);
            sbDispText.Append(' ');
            sbDispText.Append(numNumber.Value);

            sql = sbSQL.ToString();
            displayText = sbDispText.ToString();
            break;

          // "=" compares the text as typed; "like" wraps it in % so it matches anywhere. For
          // example, Contains abc on Type gives "a.Type like" plus FormatSQL(" %abc%"), shown as
          // "Type Contains abc".
          case "STRING":
            // carry out additional processing for the data type
            StringBuilder sbSQL_s = new StringBuilder();
            StringBuilder sbDispText_s = new StringBuilder();

            // build the query phrase
            sbSQL_s.Append(key);
            sbSQL_s.Append(" " + (string)optString.CheckedItem.DataValue);
            if ((string)optString.CheckedItem.DataValue == "=")
              sbSQL_s.Append(galteNex.Database.FormatSQL(" {0}", txtString.Text));
            else
              sbSQL_s.Append(galteNex.Database.FormatSQL(" {0}", "%" + txtString.Text + "%"));

            // build the filter display
            sbDispText_s.Append(text);
            sbDispText_s.Append(' ');
            sbDispText_s.Append(optString.CheckedItem.DisplayText);
            sbDispText_s.Append(' ');
            sbDispText_s.Append(txtString.Text);

            sql = sbSQL_s.ToString();
            displayText = sbDispText_s.ToString();
            break;

          // The operator "<" or ">" is shown as-is in the text and the date is shown in long form.
          // The cast assumes dateValue holds a DateTime; if it is empty, the cast throws and is
          // traced.
          case "DATE":
            // carry out additional processing for the data type
            StringBuilder sbSQLDate = new StringBuilder();
            StringBuilder sbDispTextDate = new StringBuilder();
            // build the query phrase
            sbSQLDate.Append(key);
            sbSQLDate.Append((string)optDate.CheckedItem.DataValue);
            sbSQLDate.Append(galteNex.Database.FormatSQL("{0}", (DateTime)dateValue.Value));

            // build the filter display
            sbDispTextDate.Append(text);
            sbDispTextDate.Append(' ');
            sbDispTextDate.Append((string)optDate.CheckedItem.DataValue);
            sbDispTextDate.Append(' ');
            sbDispTextDate.Append(((DateTime)dateValue.Value).ToLongDateString());

            sql = sbSQLDate.ToString();
            displayText = sbDispTextDate.ToString();
            break;

          // Builds "key in (v1, v2, ...)" with each value passed through FormatSQL. For example,
          // checking Lab and Office under Location gives "l.Name in (" plus the two formatted
          // names and shows 'Location is "Lab" or "Office"'.
          case "LIST":
            // carry out additional processing for the data type
            StringBuilder sbSQLList = new StringBuilder();
            StringBuilder sbDispTextList = new StringBuilder();

            // disable the list so that the checked items aren't deselected
            // while the string is being built.
            lbValues.Enabled = false;

            // build the query phrase
            sbSQLList.Append(key);
            sbSQLList.Append(" in (");

            // build the filter display
            sbDispTextList.Append(text);
            sbDispTextList.Append(" is \"");

            // Checked before any value is appended. Returning here leaves the field selectable,
            // and finally re-enables the list.
            int count = lbValues.CheckedItems.Count;
            if (count == 0)
            {
              iQMessageBox.Show(this, "No values selected", "Add filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              return;
            }

            for (int lp = 0; lp < count; lp++)
            {
              string value = lbValues.CheckedItems[lp].ToString();

              // A separator goes before every value except the first, so n values get n-1 commas
              // and n-1 " or " joins.
              if (lp > 0)
              {
                sbSQLList.Append(", ");
                sbDispTextList.Append(" or \"");
              }

              // append the data for the "sql" string
              sbSQLList.Append(galteNex.Database.FormatSQL("{0}", value));

              // append the data for the "displayText" string
              sbDispTextList.Append(value);
              sbDispTextList.Append("\"");
            }

            sbSQLList.Append(')');

            sql = sbSQLList.ToString();
            displayText = sbDispTextList.ToString();
            break;
        }

        // The node key is the SQL fragment itself. A second node with the same key cannot normally
        // arise, because the field is removed from cboRestrict below.
        if (sql != null && displayText != null)
        {
          // add the filter to the listing
          Infragistics.Win.UltraWinTree.UltraTreeNode node = treeCriteria.Nodes.Add(sql, displayText);

          // remove the selected item from the list of fields available to filter
          for (int lp = cboRestrict.Items.Count - 1; lp >= 0; lp--)
          {
            // Searches from the end so that RemoveAt cannot shift an index that is still to be
            // visited; the loop stops at the first match.
            if (cboRestrict.Items[lp].DataValue.Equals(key))
            {
              // Clears the current selection before its item is removed. The item object is kept
              // in node.Tag so picDelete_Click can put the same item back.
              cboRestrict.Clear();
              // store the field in the filter listing
              node.Tag = cboRestrict.Items[lp];

              // remove the selected item from the field list
              cboRestrict.Items.RemoveAt(lp);

              // Hides the editor of the field that was just consumed, so the next field must be
              // chosen first.
              panValues.Controls.Clear();
              lblValues.Visible = false;
              break;
            }
          }
        }
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, exc);
      }
      finally
      {
        // Enable the list (we disabled it earlier).
        lbValues.Enabled = true;

        // Change the cursor back to the default.
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// The button is disabled for the whole run and re-enabled in finally. Any failure in the
    /// query, the calculation or the table building is traced and swallowed, and no report is
    /// shown.
    /// </summary>
    private void btnReport_Click(object sender, EventArgs e)
    {
      // Change the cursor to show that we're busy.
      this.Cursor = Cursors.WaitCursor;

      // disable the report button
      btnReport.Enabled = false;

      try
      {
        // build sql query
        string currentValue = null;
        // Inner joins written in the where clause: assets with no matching category, location,
        // cost centre, department, supplier or owner row drop out. Each SQL filter is added
        // afterwards as " and " plus its fragment.
        StringBuilder sbWhere = new StringBuilder("select c.DepreciationMonths, c.Name as Category, a.Name as Name, a.Quantity, l.Name as Location, cc.Name as CostCentre, d.Name as Department, o.Name as Owner, a.PurchaseDate as PurchaseDate, a.PurchasePrice as PurchasePrice, a.PONumber as PONumber, s.Name as Supplier, a.SupportDateExpiry as SupportDateExpiry, a.AnnualSupportCost as AnnualSupportCost, a.Type as Type, a.LocalAssetID as LocalAssetID, a.Notes as Notes from IQF_Assets a, IQF_Categories c, IQF_Locations l, IQF_CostCentres cc, IQF_Departments d, IQF_Suppliers s, IQF_Owners o where s.ID = a.SupplierID and o.ID = a.OwnerID and a.CategoryID = c.ID and a.LocationID = l.ID and a.CostCentreID = cc.ID and a.DepartmentID = d.ID ");

        // At most one criteria key can start with "CurrentValue", since that field leaves
        // cboRestrict once used. That key is held back and used as a DataView row filter.
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in treeCriteria.Nodes)
        {
          string sql = node.Key;
          // while building the query it isn't
          // possible to filter on calulated fields.
          // Therefore we do that afterwards in code.
          if (sql.StartsWith("CurrentValue"))
          {
            currentValue = sql;
          }
          else
          {
            sbWhere.Append(" and ");
            sbWhere.Append(sql);
          }
        }

        // cboGroup's DataValue is both the grouping column and the first sort key. A null
        // selection throws here and is traced.
        String PrimarySort = (string)cboGroup.SelectedItem.DataValue;
        StringBuilder sbOrder = new StringBuilder((string)cboGroup.SelectedItem.DataValue);

        // Adds each treeSort key in tree order, skipping only a key that equals the group column
        // exactly. For example, group Location with the default tree gives "Location, CurrentValue
        // Desc, Name, Quantity Desc, PurchaseDate, ..." without a second "Location".
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in treeSort.Nodes)
        {
          if (!node.Key.Equals(PrimarySort))
          {
            if (sbOrder.Length > 0) sbOrder.Append(", ");
            sbOrder.Append(node.Key);
          }
        }

        // Run the query
        DataSet ds = new DataSet();
        // Fills the joined rows into a table named "Assets"; the table is read back by that name
        // on the next line.
        galteNex.Database.FillDataset(sbWhere.ToString(), ds, "Assets");

        DataTable table = ds.Tables["Assets"];
        // add a current value calculated column to the dataset so that we can carry out the where criteria
        // on that column.
        table.Columns.Add("CurrentValue", typeof(double));
        // CurrentValue is calculated per row from purchase date, purchase price, category
        // depreciation months and quantity. Utils converts each database value before the call.
        foreach (DataRow row in table.Rows)
          row["CurrentValue"] = galteNex.GetCurrentValue(Utils.GetDateTime(row["PurchaseDate"]), Utils.GetDouble(row["PurchasePrice"]), Utils.GetInt(row["DepreciationMonths"]), Utils.GetLong(row["Quantity"]));

        // The null filter (no Current Value criterion) shows every row. ModifiedCurrent is needed
        // because writing CurrentValue above turns the filled rows into modified rows, which would
        // otherwise drop out of the view.
        DataView dvTable = new DataView(table, currentValue, sbOrder.ToString(), DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged | DataViewRowState.Added);

        // the remaining columns shown beside the grouping column
        string column1 = null;
        string column2 = null;
        string column3 = null;
        string column4 = null;
        string column5 = null;
        string column1Desc = null;
        string column2Desc = null;
        string column3Desc = null;
        string column4Desc = null;
        string column5Desc = null;

        // set default values
        switch (PrimarySort)
        {
          case "Category":
            column1 = "Location";
            column1Desc = "Location";

            column2 = "CostCentre";
            column2Desc = "Cost Center";

            column3 = "Department";
            column3Desc = "Department";

            column4 = "Owner";
            column4Desc = "Owner";

            column5 = "Supplier";
            column5Desc = "Supplier";

            break;

          case "Location":
            column1 = "Category";
            column1Desc = "Category";

            column2 = "CostCentre";
            column2Desc = "Cost Center";

            column3 = "Department";
            column3Desc = "Department";

            column4 = "Owner";
            column4Desc = "Owner";

            column5 = "Supplier";
            column5Desc = "Supplier";

            break;

          case "CostCentre":
            column1 = "Category";
            column1Desc = "Category";

            column2 = "Location";
            column2Desc = "Location";

            column3 = "Department";
            column3Desc = "Department";

            column4 = "Owner";
            column4Desc = "Owner";

            column5 = "Supplier";
            column5Desc = "Supplier";

            break;

          case "Department":
            column1 = "Category";
            column1Desc = "Category";

            column2 = "Location";
            column2Desc = "Location";

            column3 = "CostCentre";
            column3Desc = "Cost Center";

            column4 = "Owner";
            column4Desc = "Owner";

            column5 = "Supplier";
            column5Desc = "Supplier";

            break;

          case "Owner":
            column1 = "Category";
            column1Desc = "Category";

            column2 = "Location";
            column2Desc = "Location";

            column3 = "CostCentre";
            column3Desc = "Cost Center";

            column4 = "Department";
            column4Desc = "Department";

            column5 = "Supplier";
            column5Desc = "Supplier";

            break;

          case "Supplier":
            column1 = "Category";
            column1Desc = "Category";

            column2 = "Location";
            column2Desc = "Location";

            column3 = "CostCentre";
            column3Desc = "Cost Center";

            column4 = "Department";
            column4Desc = "Department";

            column5 = "Owner";
            column5Desc = "Owner";

            break;
        }

        // Every column is a string holding display text. The grouping column is named after
        // cboGroup.Text (for example "Cost Center"), not after its DataValue.
        DataTable data = new DataTable("Report");
        data.Columns.Add("Name", typeof(string));
        data.Columns.Add(cboGroup.Text, typeof(string));
        data.Columns.Add(column1Desc, typeof(string));
        data.Columns.Add(column2Desc, typeof(string));
        data.Columns.Add(column3Desc, typeof(string));
        data.Columns.Add(column4Desc, typeof(string));
        data.Columns.Add(column5Desc, typeof(string));
        data.Columns.Add("Quantity", typeof(string));
        data.Columns.Add("Current Value", typeof(string));
        data.Columns.Add("Purchase Date", typeof(string));
        data.Columns.Add("Purchase Price", typeof(string));
        data.Columns.Add("PO Number", typeof(string));
        data.Columns.Add("Support Date Expiry", typeof(string));
        data.Columns.Add("Annual Support Cost", typeof(string));
        data.Columns.Add("Type", typeof(string));
        data.Columns.Add("Local Asset ID", typeof(string));
        data.Columns.Add("Notes", typeof(string));

        // Rows are copied in DataView order, so the output keeps the filter and sort order of
        // dvTable.
        foreach (DataRowView dataRow in dvTable)
        {
          DataRow row = data.NewRow();
          row[cboGroup.Text] = dataRow[PrimarySort];
          row[column1Desc] = dataRow[column1];
          row[column2Desc] = dataRow[column2];
          row[column3Desc] = dataRow[column3];
          row[column4Desc] = dataRow[column4];
          row[column5Desc] = dataRow[column5];

          row["Name"] = dataRow["Name"];
          // Numbers become formatted text: quantity in N0 with group separators, money as currency
          // in the current culture, and the purchase date in short date form.
          row["Quantity"] = Utils.GetLong(dataRow["Quantity"]).ToString("N0");
          row["Current Value"] = Utils.GetDouble(dataRow["CurrentValue"]).ToString("C");
          row["Purchase Date"] = Utils.GetDateTime(dataRow["PurchaseDate"]).ToShortDateString();
          row["Purchase Price"] = Utils.GetDouble(dataRow["PurchasePrice"]).ToString("C");
          row["PO Number"] = Utils.GetString(dataRow["PONumber"]);
          row["Support Date Expiry"] = Utils.GetString(dataRow["SupportDateExpiry"]);
          row["Annual Support Cost"] = Utils.GetDouble(dataRow["AnnualSupportCost"]).ToString("C");
          row["Type"] = Utils.GetString(dataRow["Type"]);
          row["Local Asset ID"] = Utils.GetString(dataRow["LocalAssetID"]);
          row["Notes"] = Utils.GetString(dataRow["Notes"]);
          data.Rows.Add(row);
        }

        DataSet result = new DataSet();
        result.Tables.Add(data);

        // The grouping column's display name goes with the dataset, matching the column added to
        // the table above.
        ucReport.SetDataset(result, cboGroup.Text);

        m_iqf.ShowControl("Report");
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, exc);
      }
      finally
      {
        // Re-enable the report button.
        btnReport.Enabled = true;

        // Change the cursor back to the default.
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Deleting a filter makes its field available again. Exceptions are traced and swallowed, and
    /// finally re-enables btnReport and restores the cursor.
    /// </summary>
    private void picDelete_Click(object sender, EventArgs e)
    {
      // Change the cursor to show that we're busy.
      this.Cursor = Cursors.WaitCursor;

      try
      {
        // ******** remove from the list of fields selected ********
        System.Collections.ArrayList nodes = new System.Collections.ArrayList();
        // Selected nodes are copied first so that removing them does not change the collection
        // being enumerated.
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in treeCriteria.SelectedNodes)
          nodes.Add(node);

        // if no filter selected, exit the method
        if (nodes.Count == 0)
        {
          iQMessageBox.Show(this, "No filter selected", "Remove filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }

        // Each node's Tag holds the item picAdd_Click removed, so the same field, label and type
        // return to cboRestrict.
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in nodes)
        {
          treeCriteria.Nodes.Remove(node);
          cboRestrict.Items.Add((Infragistics.Win.ValueListItem)node.Tag);
          // cause the list to refresh at the same time as removing it from the list.
          cboRestrict.SortStyle = Infragistics.Win.ValueListSortStyle.None;
          cboRestrict.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
        }
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, exc);
      }
      finally
      {
        // Re-enable the report button.
        btnReport.Enabled = true;

        // Change the cursor back to the default.
        this.Cursor = Cursors.Default;
      }
    }

    #region "Event Handlers for Sorting"

    /// <summary>
    /// Passes the selected node collection as drag data with a Move effect; DragDrop reads it back
    /// by that type.
    /// </summary>
    private void treeSort_SelectionDragStart(object sender, EventArgs e)
    {
      treeSort.DoDragDrop(treeSort.SelectedNodes, DragDropEffects.Move);
    }

    /// <summary>
    /// Moves the dragged nodes to the spot recorded by the draw filter during DragOver. The nodes
    /// are cloned and sorted by position so they land in their original relative order.
    /// </summary>
    private void treeSort_DragDrop(object sender, DragEventArgs e)
    {
      Infragistics.Win.UltraWinTree.UltraTreeNode node, CurrentDropHightLightNode;

      CurrentDropHightLightNode = UltraTree_DropHightLight_DrawFilter.DropHightLightNode;
      Infragistics.Win.UltraWinTree.SelectedNodesCollection nodes = (Infragistics.Win.UltraWinTree.SelectedNodesCollection)e.Data.GetData(typeof(Infragistics.Win.UltraWinTree.SelectedNodesCollection));
      nodes = nodes.Clone() as Infragistics.Win.UltraWinTree.SelectedNodesCollection;
      nodes.SortByPosition();

      switch (UltraTree_DropHightLight_DrawFilter.DropLinePosition)
      {
        // OnNode makes each dragged node a child of the highlighted node.
        case Infragistics.Win.UltraWinTree.DropLinePositionEnum.OnNode:
          for (int i = 0; i <= nodes.Count - 1; i++)
          {
            node = nodes[i];
            node.Reposition(CurrentDropHightLightNode.Nodes);
          }
          break;

        // Each node goes after the previous one placed, because the anchor moves forward. For
        // example, dropping A, B below X gives X, A, B.
        case Infragistics.Win.UltraWinTree.DropLinePositionEnum.BelowNode:
          for (int i = 0; i <= nodes.Count - 1; i++)
          {
            node = nodes[i];
            node.Reposition(CurrentDropHightLightNode, Infragistics.Win.UltraWinTree.NodePosition.Next);
            CurrentDropHightLightNode = node;
          }
          break;

        // The anchor stays fixed, and each node goes just before it. For example, dropping A, B
        // above X gives A, B, X.
        case Infragistics.Win.UltraWinTree.DropLinePositionEnum.AboveNode:
          for (int i = 0; i <= nodes.Count - 1; i++)
          {
            node = nodes[i];
            node.Reposition(CurrentDropHightLightNode, Infragistics.Win.UltraWinTree.NodePosition.Previous);
          }
          break;
      }

      // Removes the drop line once the move is done.
      UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
    }

    /// <summary>
    /// Accepts a drop only near a node's top or bottom edge. PointToClient turns the screen
    /// coordinates of the event into tree coordinates.
    /// </summary>
    private void treeSort_DragOver(object sender, DragEventArgs e)
    {
      Infragistics.Win.UltraWinTree.UltraTreeNode node;

      Point mousePoint = treeSort.PointToClient(new Point(e.X, e.Y));

      //get node under drop point
      node = treeSort.GetNodeFromPoint(mousePoint);

      //if we're not over a node
      if (node == null)
      {
        e.Effect = DragDropEffects.None;
        UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
        return;
      }
      else
      {
        //only allow a drop close to the top or bottom edge of a node
        if (mousePoint.Y > node.Bounds.Top + 2 && mousePoint.Y < node.Bounds.Bottom - 2)
        {
          e.Effect = DragDropEffects.None;
          UltraTree_DropHightLight_DrawFilter.ClearDropHighlight();
          return;
        }
      }
      // Lets the draw filter decide above, below or on from the point, and then allow a Move.
      UltraTree_DropHightLight_DrawFilter.SetDropHighlightNode(node, mousePoint);
      e.Effect = DragDropEffects.Move;
    }

    //the following events belong to the UltraTree_DropHightLight_DrawFilter_Class class
    //the class uses drophightlight events to tell the treeview to redraw when the DropHightLightNode or DropLinePosition properties change
    private void UltraTree_DropHightLight_DrawFilter_Invalidate(System.Object sender, EventArgs e)
    {
      treeSort.Invalidate();
    }

    /// <summary>
    /// Sets how close to an edge counts as above or below. A selected node cannot take a drop on
    /// itself and splits at half its height (18 px gives 9). Other nodes split at a third (18 px
    /// gives 6), which leaves a middle band for an OnNode drop.
    /// </summary>
    private void UltraTree_DropHightLight_DrawFilter_QueryStateAllowedForNode(System.Object sender, Infragistics.Win.UltraWinTree.UltraTree_DropHightLight_DrawFilter_Class.QueryStateAllowedForNodeEventArgs e)
    {
      if ((e.Node.Selected))
      {
        //disallow inside drop of the selected node
        e.StatesAllowed = Infragistics.Win.UltraWinTree.DropLinePositionEnum.AboveNode | Infragistics.Win.UltraWinTree.DropLinePositionEnum.BelowNode;
        UltraTree_DropHightLight_DrawFilter.EdgeSensitivity = e.Node.Bounds.Height / 2;
      }
      else
      {
        //allow above middle and below
        UltraTree_DropHightLight_DrawFilter.EdgeSensitivity = e.Node.Bounds.Height / 3;
      }
    }

    /// <summary>
    /// Switches the direction of the single selected sort node. For example, Key "Name" and Text
    /// "Asset Name" become "Name Desc" and "Asset Name (Descending)", and double-clicking again
    /// reverses it. The key is used directly as a DataView sort expression.
    /// </summary>
    private void treeSort_DoubleClick(object sender, EventArgs e)
    {
      if (treeSort.SelectedNodes.Count == 1)
      {
        Infragistics.Win.UltraWinTree.UltraTreeNode node = treeSort.SelectedNodes[0];
        if (node.Key.EndsWith(" Desc"))
        {
          node.Key = node.Key.Replace(" Desc", "");
          node.Text = node.Text.Replace(" (Descending)", "");
        }
        else
        {
          node.Key += " Desc";
          node.Text += " (Descending)";
        }
      }
    }

    #endregion

    /// <summary>
    /// Enter acts like the add button. The null EventArgs is never read by picAdd_Click.
    /// </summary>
    private void cboRestrict_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == (char)Convert.ToInt32(Keys.Enter))
        this.picAdd_Click(sender, null);
    }

    /// <summary>
    /// Enter in the criteria tree deletes the selected filters, as the delete button does.
    /// </summary>
    private void treeCriteria_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == (char)Convert.ToInt32(Keys.Enter))
        this.picDelete_Click(sender, null);
    }
  }

}
