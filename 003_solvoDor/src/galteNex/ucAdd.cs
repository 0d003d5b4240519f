/*
 * Lets the user create one asset record from typed-in fields, or start a bulk import of software
 * and computers using the options in the lower section. The constructor and later refreshes fill
 * the lookup combos from galteNex.Database, and m_hashChanged (change flags shared through the
 * base page) decides what BeforeDisplay reloads. Choosing a category pushes that category's
 * default location, cost centre, department, supplier and owner IDs into the other combos.
 * picAdd_Click builds an Asset from the controls and saves it. It then flags Assets as changed,
 * switches to the Assets page and selects the matching row. The import checkboxes enable one
 * another in a chain, and btnImport passes their states to frmImport.ImportAssets.
 */
namespace solvoDor.galteNex
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using Infragistics.Win;
  using Infragistics.Win.Misc;
	using Infragistics.Win.UltraWinEditors;
  using Infragistics.Win.UltraWinGrid;
  using solvoDor.iQNetScan;

  /// <summary>
	/// Page for adding an asset or importing iQNetScan assets.
	/// </summary>
	internal class ucAdd : galteNexPage
	{
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.Label label3;
    private Infragistics.Win.Misc.UltraLabel lblCategory;
    private Infragistics.Win.Misc.UltraLabel ultraLabel3;
    private Infragistics.Win.Misc.UltraLabel ultraLabel4;
    private Infragistics.Win.Misc.UltraLabel ultraLabel5;
    private Infragistics.Win.Misc.UltraLabel ultraLabel6;
    private Infragistics.Win.Misc.UltraLabel ultraLabel1;
    private Infragistics.Win.Misc.UltraLabel ultraLabel2;
    private Infragistics.Win.Misc.UltraLabel ultraLabel7;
    private Infragistics.Win.Misc.UltraLabel ultraLabel8;
    private System.Windows.Forms.PictureBox pictureBox4;
    private System.Windows.Forms.Label label4;
    private Infragistics.Win.Misc.UltraLabel ultraLabel9;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboLocation;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCostCentre;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDepartment;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor txtName;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor txtNotes;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkComputers;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboComputerCategory;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSoftwareCategory;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkSoftware;
    /// <summary>
    /// The two items carry the data values "Target" and "SerialNumber", shown as "Name" and "Serial
    /// #"; btnImport_Click passes the selected one as a string.
    /// </summary>
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optComputerName;
    /// <summary>
    /// Enabled only while the trimmed asset name is non-empty, kept in sync by BeforeDisplay and
    /// txtName_ValueChanged.
    /// </summary>
    private PictureButton picAdd;
    private Infragistics.Win.Misc.UltraButton btnImport;
    private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor datePurchased;
    private Infragistics.Win.Misc.UltraLabel ultraLabel10;
    private Infragistics.Win.UltraWinEditors.UltraNumericEditor numQuantity;
    private Infragistics.Win.UltraWinEditors.UltraNumericEditor numPrice;
    private System.Windows.Forms.ToolTip toolTip1;
    /// <summary>
    /// The first link in a chain: checking this enables chkAssignOwner, and checking that enables
    /// chkAssignVersion; both start disabled.
    /// </summary>
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkSplitSoftware;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkAssignOwner;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkAssignModel;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkAssignVersion;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboOwner;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSupplier;
    private Infragistics.Win.Misc.UltraLabel ultraLabel11;
    private Infragistics.Win.Misc.UltraLabel ultraLabel12;
    private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor dateSupportExpiry;
    private Infragistics.Win.UltraWinEditors.UltraNumericEditor numSupprtCost;
    private Infragistics.Win.Misc.UltraLabel ultraLabel13;
    private Infragistics.Win.Misc.UltraLabel ultraLabel14;
    private UltraTextEditor textPONumber;
    private UltraTextEditor textLAID;
    private Infragistics.Win.Misc.UltraLabel ultraLabel15;
    private UltraTextEditor textType;
    private Infragistics.Win.Misc.UltraLabel ultraLabel16;
    private System.ComponentModel.IContainer components = null;

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public ucAdd()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
      
      // Fills every combo and resets the input fields before the page is first shown, leaving
      // m_hashChanged empty.
      RefreshDetails();
    }
    #endregion
    #region Refresh Methods
    internal override void BeforeDisplay()
    {
      // Re-evaluated here because the name can be set or cleared while another page is showing.
      picAdd.Enabled = txtName.Text.Trim().Length > 0;
      picAdd.Refresh();

      // Refresh the pages if they have changed since the last display
      if (m_hashChanged.ContainsKey(DataChangeTypes.Site))
      {
        RefreshDetails();
        return;
      }
      if (m_hashChanged.ContainsKey(DataChangeTypes.Categories))
        RefreshCategories();
      if (m_hashChanged.ContainsKey(DataChangeTypes.Suppliers))
        RefreshSuppliers();
      if (m_hashChanged.ContainsKey(DataChangeTypes.Owners))
        RefreshOwners();
      if (m_hashChanged.ContainsKey(DataChangeTypes.Locations))
        RefreshLocations();
      if (m_hashChanged.ContainsKey(DataChangeTypes.CostCentres))
        RefreshCostCentres();
      if (m_hashChanged.ContainsKey(DataChangeTypes.Departments))
        RefreshDepartments();
    }
    /// <summary>
    /// Reloads all six lookup lists and resets the main input fields; it is used at construction,
    /// on a Site change, and after a successful add or import.
    /// </summary>
    internal void RefreshDetails()
    {
      if (m_hashChanged.ContainsKey(DataChangeTypes.Site))
      {
        m_hashChanged.Remove(DataChangeTypes.Site);
      }
      // Categories load last, so the selection RefreshCategories makes lands on combos that are
      // already filled; the earlier refreshes apply defaults from whatever category was selected
      // before.
      RefreshSuppliers();
      RefreshOwners();
      RefreshLocations();
      RefreshCostCentres();
      RefreshDepartments();
      RefreshCategories();

      // Drops every pending flag, including kinds this page does not reload, such as Assets.
      m_hashChanged.Clear();

      // Only name, quantity, purchase date, price and notes are reset; the PO number, type, local
      // asset ID, support expiry and support cost keep their previous values.
      txtName.Clear();
      numQuantity.Value = 1;
      datePurchased.Value = DateTime.Now;
      numPrice.Value = 0.00;
      txtNotes.Clear();
      txtName.Focus();
    }
    /// <summary>
    /// Every list refresh follows this pattern: remove the flag first, so even a failed reload
    /// counts as handled; rebuild items keyed by ID with the name as display text; then reselect
    /// the current category's default.
    /// </summary>
    private void RefreshSuppliers()
    {
      m_hashChanged.Remove(DataChangeTypes.Suppliers);

      try
      {
        // Get the suppliers
        solvoDor.Collections.Hashlist suppliers = galteNex.Database.GetSuppliers();

        cboSupplier.Items.Clear();
        foreach (galteNexDatabase.Supplier supplier in suppliers.Values)
        {
          cboSupplier.Items.Add(supplier.ID, supplier.Name);
        }
        // SelectedItem is null when no category is chosen or the typed text matches no item, and
        // then the supplier is left unselected.
        if (cboCategory.SelectedItem != null)
        {
          galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
          cboSupplier.Value = category.DefaultSupplierID;
        }
      }
      catch (Exception ex)
      {
        // On failure the error is only traced, and the combo may be left empty or partly filled.
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    /// <summary>
    /// Same pattern as RefreshSuppliers, applying the category's DefaultOwnerID.
    /// </summary>
    private void RefreshOwners()
    {
      m_hashChanged.Remove(DataChangeTypes.Owners);

      try
      {
        // Get the owners
        solvoDor.Collections.Hashlist owners = galteNex.Database.GetOwners();

        cboOwner.Items.Clear();
        foreach (galteNexDatabase.Owner owner in owners.Values)
        {
          cboOwner.Items.Add(owner.ID, owner.Name);
        }
        if (cboCategory.SelectedItem != null)
        {
          galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
          cboOwner.Value = category.DefaultOwnerID;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    /// <summary>
    /// Same pattern, applying the category's DefaultLocationID.
    /// </summary>
    private void RefreshLocations()
    {
      m_hashChanged.Remove(DataChangeTypes.Locations);

      try
      {
        // Get the locations
        solvoDor.Collections.Hashlist locations = galteNex.Database.GetLocations();

        cboLocation.Items.Clear();
        foreach (galteNexDatabase.Location location in locations.Values)
        {
          cboLocation.Items.Add(location.ID, location.Name);
        }
        if (cboCategory.SelectedItem != null)
        {
          galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
          cboLocation.Value = category.DefaultLocationID;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    /// <summary>
    /// Same pattern, applying the category's DefaultCostCentreID.
    /// </summary>
    private void RefreshCostCentres()
    {
      m_hashChanged.Remove(DataChangeTypes.CostCentres);

      try
      {
        // Get the cost centres
        solvoDor.Collections.Hashlist costCentres = galteNex.Database.GetCostCentres();

        cboCostCentre.Items.Clear();
        foreach (galteNexDatabase.CostCentre costCentre in costCentres.Values)
        {
          cboCostCentre.Items.Add(costCentre.ID, costCentre.Name);
        }
        if (cboCategory.SelectedItem != null)
        {
          galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
          cboCostCentre.Value = category.DefaultCostCentreID;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    /// <summary>
    /// Same pattern, applying the category's DefaultDepartmentID.
    /// </summary>
    private void RefreshDepartments()
    {
      m_hashChanged.Remove(DataChangeTypes.Departments);

      try
      {
        // Get the departments
        solvoDor.Collections.Hashlist departments = galteNex.Database.GetDepartments();

        cboDepartment.Items.Clear();
        foreach (galteNexDatabase.Department department in departments.Values)
        {
          cboDepartment.Items.Add(department.ID, department.Name);
        }
        if (cboCategory.SelectedItem != null)
        {
          galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
          cboDepartment.Value = category.DefaultDepartmentID;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    /// <summary>
    /// Unlike the other lists, each item's data value here is the Category object itself.
    /// picAdd_Click and cboCategory_ValueChanged read defaults from it, and btnImport_Click passes
    /// it to the import.
    /// </summary>
    private void RefreshCategories()
    {
      m_hashChanged.Remove(DataChangeTypes.Categories);

      try
      {
        // Get the assets catgories
        solvoDor.Collections.Hashlist categories = galteNex.Database.GetCategories();
        // Clearing both the edit text and the item list leaves no stale selection pointing at a
        // category from the old list.
        cboCategory.Clear();
        cboSoftwareCategory.Clear();
        cboComputerCategory.Clear();
        cboCategory.Items.Clear();
        cboSoftwareCategory.Items.Clear();
        cboComputerCategory.Items.Clear();
        galteNexDatabase.Category noneCat = null;
        galteNexDatabase.Category softwareCat = null;
        galteNexDatabase.Category computerCat = null;
        foreach (galteNexDatabase.Category category in categories.Values)
        {
          cboCategory.Items.Add(category, category.Name);
          cboSoftwareCategory.Items.Add(category, category.Name);
          cboComputerCategory.Items.Add(category, category.Name);
          // ID 0 marks the "none" category. The "Software" match is exact and case-sensitive,
          // while the computer match accepts exactly "Hardware" or "computers" in any case. If
          // several categories match, the last one enumerated wins.
          if (category.ID == 0)
            noneCat = category;
          else if (category.Name.Equals("Software"))
            softwareCat = category;
          else if (category.Name.Equals("Hardware") || category.Name.ToLower().Equals("computers"))
            computerCat = category;
        }
        // The main combo always starts on the none category; the import combos fall back to it
        // when no software or computer category was found.
        cboCategory.Value = noneCat;
        cboSoftwareCategory.Value = (softwareCat != null ? softwareCat : noneCat);
        cboComputerCategory.Value = (computerCat != null ? computerCat : noneCat);
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
    }
    #endregion
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only the designer's component container, which owns toolTip1, is disposed here; the child
      // controls are released by the base class.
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucAdd));
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.label3 = new System.Windows.Forms.Label();
      this.lblCategory = new Infragistics.Win.Misc.UltraLabel();
      this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
      this.cboLocation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.cboCostCentre = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.cboDepartment = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
      this.txtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
      this.txtNotes = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.label4 = new System.Windows.Forms.Label();
      this.chkComputers = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.cboComputerCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.cboSoftwareCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.chkSoftware = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.optComputerName = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.ultraLabel9 = new Infragistics.Win.Misc.UltraLabel();
      this.btnImport = new Infragistics.Win.Misc.UltraButton();
      this.picAdd = new PictureButton();
      this.datePurchased = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
      this.numPrice = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.numQuantity = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.ultraLabel10 = new Infragistics.Win.Misc.UltraLabel();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.chkSplitSoftware = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.chkAssignOwner = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.chkAssignModel = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.chkAssignVersion = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.cboOwner = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.cboSupplier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.ultraLabel11 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel12 = new Infragistics.Win.Misc.UltraLabel();
      this.dateSupportExpiry = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
      this.numSupprtCost = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
      this.ultraLabel13 = new Infragistics.Win.Misc.UltraLabel();
      this.ultraLabel14 = new Infragistics.Win.Misc.UltraLabel();
      this.textPONumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.textLAID = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.ultraLabel15 = new Infragistics.Win.Misc.UltraLabel();
      this.textType = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.ultraLabel16 = new Infragistics.Win.Misc.UltraLabel();
      ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboLocation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtNotes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboComputerCategory)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboSoftwareCategory)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optComputerName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.datePurchased)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numPrice)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numQuantity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboOwner)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboSupplier)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dateSupportExpiry)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numSupprtCost)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPONumber)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textLAID)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textType)).BeginInit();
      this.SuspendLayout();
      // 
      // pictureBox2
      // 
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(100, 20);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(456, 4);
      this.pictureBox2.TabIndex = 53;
      this.pictureBox2.TabStop = false;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label3.Location = new System.Drawing.Point(4, 12);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(92, 19);
      this.label3.TabIndex = 0;
      this.label3.Text = "Add an Asset";
      // 
      // lblCategory
      // 
      this.lblCategory.AutoSize = true;
      this.lblCategory.BackColor = System.Drawing.Color.Transparent;
      this.lblCategory.Location = new System.Drawing.Point(4, 44);
      this.lblCategory.Name = "lblCategory";
      this.lblCategory.Size = new System.Drawing.Size(149, 14);
      this.lblCategory.TabIndex = 1;
      this.lblCategory.Text = "Enter the name of the asset :";
      // 
      // cboCategory
      // 
      this.cboCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboCategory.Location = new System.Drawing.Point(208, 88);
      this.cboCategory.Name = "cboCategory";
      this.cboCategory.Size = new System.Drawing.Size(320, 21);
      this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboCategory.TabIndex = 6;
      this.toolTip1.SetToolTip(this.cboCategory, "The category that this asset belongs to");
      this.cboCategory.ValueChanged += new System.EventHandler(this.cboCategory_ValueChanged);
      // 
      // ultraLabel3
      // 
      this.ultraLabel3.AutoSize = true;
      this.ultraLabel3.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel3.Location = new System.Drawing.Point(4, 92);
      this.ultraLabel3.Name = "ultraLabel3";
      this.ultraLabel3.Size = new System.Drawing.Size(137, 14);
      this.ultraLabel3.TabIndex = 5;
      this.ultraLabel3.Text = "Select the asset category :";
      // 
      // cboLocation
      // 
      this.cboLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboLocation.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboLocation.Location = new System.Drawing.Point(208, 112);
      this.cboLocation.Name = "cboLocation";
      this.cboLocation.Size = new System.Drawing.Size(320, 21);
      this.cboLocation.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboLocation.TabIndex = 8;
      this.toolTip1.SetToolTip(this.cboLocation, "The location of the asset");
      // 
      // cboCostCentre
      // 
      this.cboCostCentre.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboCostCentre.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboCostCentre.Location = new System.Drawing.Point(208, 136);
      this.cboCostCentre.Name = "cboCostCentre";
      this.cboCostCentre.Size = new System.Drawing.Size(320, 21);
      this.cboCostCentre.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboCostCentre.TabIndex = 10;
      this.toolTip1.SetToolTip(this.cboCostCentre, "The cost center of the asset");
      // 
      // cboDepartment
      // 
      this.cboDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboDepartment.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboDepartment.Location = new System.Drawing.Point(208, 160);
      this.cboDepartment.Name = "cboDepartment";
      this.cboDepartment.Size = new System.Drawing.Size(320, 21);
      this.cboDepartment.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboDepartment.TabIndex = 12;
      this.toolTip1.SetToolTip(this.cboDepartment, "The department of the asset");
      // 
      // ultraLabel4
      // 
      this.ultraLabel4.AutoSize = true;
      this.ultraLabel4.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel4.Location = new System.Drawing.Point(4, 116);
      this.ultraLabel4.Name = "ultraLabel4";
      this.ultraLabel4.Size = new System.Drawing.Size(133, 14);
      this.ultraLabel4.TabIndex = 7;
      this.ultraLabel4.Text = "Select the asset location :";
      // 
      // ultraLabel5
      // 
      this.ultraLabel5.AutoSize = true;
      this.ultraLabel5.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel5.Location = new System.Drawing.Point(4, 140);
      this.ultraLabel5.Name = "ultraLabel5";
      this.ultraLabel5.Size = new System.Drawing.Size(149, 14);
      this.ultraLabel5.TabIndex = 9;
      this.ultraLabel5.Text = "Select the asset cost center :";
      // 
      // ultraLabel6
      // 
      this.ultraLabel6.AutoSize = true;
      this.ultraLabel6.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel6.Location = new System.Drawing.Point(4, 164);
      this.ultraLabel6.Name = "ultraLabel6";
      this.ultraLabel6.Size = new System.Drawing.Size(151, 14);
      this.ultraLabel6.TabIndex = 11;
      this.ultraLabel6.Text = "Select the asset department :";
      // 
      // ultraLabel1
      // 
      this.ultraLabel1.AutoSize = true;
      this.ultraLabel1.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel1.Location = new System.Drawing.Point(4, 400);
      this.ultraLabel1.Name = "ultraLabel1";
      this.ultraLabel1.Size = new System.Drawing.Size(172, 14);
      this.ultraLabel1.TabIndex = 19;
      this.ultraLabel1.Text = "Enter any notes about this asset :";
      // 
      // ultraLabel2
      // 
      this.ultraLabel2.AutoSize = true;
      this.ultraLabel2.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel2.Location = new System.Drawing.Point(4, 284);
      this.ultraLabel2.Name = "ultraLabel2";
      this.ultraLabel2.Size = new System.Drawing.Size(185, 14);
      this.ultraLabel2.TabIndex = 17;
      this.ultraLabel2.Text = "Enter the asset unit purchase price :";
      // 
      // ultraLabel7
      // 
      this.ultraLabel7.AutoSize = true;
      this.ultraLabel7.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel7.Location = new System.Drawing.Point(4, 260);
      this.ultraLabel7.Name = "ultraLabel7";
      this.ultraLabel7.Size = new System.Drawing.Size(161, 14);
      this.ultraLabel7.TabIndex = 15;
      this.ultraLabel7.Text = "Enter the asset purchase date :";
      // 
      // txtName
      // 
      this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.txtName.Location = new System.Drawing.Point(208, 40);
      this.txtName.MaxLength = 100;
      this.txtName.Name = "txtName";
      this.txtName.Size = new System.Drawing.Size(320, 21);
      this.txtName.TabIndex = 2;
      this.toolTip1.SetToolTip(this.txtName, "The name of the asset");
      this.txtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
      this.txtName.ValueChanged += new System.EventHandler(this.txtName_ValueChanged);
      // 
      // ultraLabel8
      // 
      this.ultraLabel8.AutoSize = true;
      this.ultraLabel8.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel8.Location = new System.Drawing.Point(4, 188);
      this.ultraLabel8.Name = "ultraLabel8";
      this.ultraLabel8.Size = new System.Drawing.Size(151, 14);
      this.ultraLabel8.TabIndex = 13;
      this.ultraLabel8.Text = "Enter the owner of the asset :";
      // 
      // txtNotes
      // 
      this.txtNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.txtNotes.Location = new System.Drawing.Point(208, 400);
      this.txtNotes.MaxLength = 255;
      this.txtNotes.Multiline = true;
      this.txtNotes.Name = "txtNotes";
      this.txtNotes.Size = new System.Drawing.Size(320, 60);
      this.txtNotes.TabIndex = 20;
      this.toolTip1.SetToolTip(this.txtNotes, "Any additional notes about this asset");
      // 
      // pictureBox4
      // 
      this.pictureBox4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
      this.pictureBox4.Location = new System.Drawing.Point(172, 480);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(384, 4);
      this.pictureBox4.TabIndex = 71;
      this.pictureBox4.TabStop = false;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label4.Location = new System.Drawing.Point(4, 472);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(174, 19);
      this.label4.TabIndex = 22;
      this.label4.Text = "Import iQNetScan Assets";
      // 
      // chkComputers
      // 
      this.chkComputers.Checked = true;
      this.chkComputers.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkComputers.Location = new System.Drawing.Point(8, 584);
      this.chkComputers.Name = "chkComputers";
      this.chkComputers.Size = new System.Drawing.Size(192, 20);
      this.chkComputers.TabIndex = 25;
      this.chkComputers.Text = "Import computers into category :";
      this.toolTip1.SetToolTip(this.chkComputers, "Whether to import computers from iQNetScan");
      this.chkComputers.CheckedChanged += new System.EventHandler(this.chkComputers_CheckedChanged);
      // 
      // cboComputerCategory
      // 
      this.cboComputerCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboComputerCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboComputerCategory.Location = new System.Drawing.Point(208, 584);
      this.cboComputerCategory.Name = "cboComputerCategory";
      this.cboComputerCategory.Size = new System.Drawing.Size(320, 21);
      this.cboComputerCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboComputerCategory.TabIndex = 26;
      this.toolTip1.SetToolTip(this.cboComputerCategory, "The category into which computers will be imported");
      // 
      // cboSoftwareCategory
      // 
      this.cboSoftwareCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboSoftwareCategory.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboSoftwareCategory.Location = new System.Drawing.Point(208, 504);
      this.cboSoftwareCategory.Name = "cboSoftwareCategory";
      this.cboSoftwareCategory.Size = new System.Drawing.Size(320, 21);
      this.cboSoftwareCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboSoftwareCategory.TabIndex = 24;
      this.toolTip1.SetToolTip(this.cboSoftwareCategory, "The category into which licensed software will be imported");
      // 
      // chkSoftware
      // 
      this.chkSoftware.Checked = true;
      this.chkSoftware.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSoftware.Location = new System.Drawing.Point(8, 504);
      this.chkSoftware.Name = "chkSoftware";
      this.chkSoftware.Size = new System.Drawing.Size(184, 20);
      this.chkSoftware.TabIndex = 23;
      this.chkSoftware.Text = "Import software into category :";
      this.toolTip1.SetToolTip(this.chkSoftware, "Whether to import licensed software from iQNetScan");
      this.chkSoftware.CheckedChanged += new System.EventHandler(this.chkSoftware_CheckedChanged);
      // 
      // optComputerName
      // 
      this.optComputerName.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optComputerName.CheckedIndex = 0;
      this.optComputerName.ItemAppearance = appearance3;
      valueListItem1.DataValue = "Target";
      valueListItem1.DisplayText = "Name";
      valueListItem2.DataValue = "SerialNumber";
      valueListItem2.DisplayText = "Serial #";
      this.optComputerName.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
      this.optComputerName.Location = new System.Drawing.Point(208, 616);
      this.optComputerName.Name = "optComputerName";
      this.optComputerName.Size = new System.Drawing.Size(120, 20);
      this.optComputerName.TabIndex = 28;
      this.optComputerName.Text = "Name";
      this.toolTip1.SetToolTip(this.optComputerName, "The field from iQNetScan computers to use as the asset name when importing compute" +
              "rs");
      // 
      // ultraLabel9
      // 
      this.ultraLabel9.AutoSize = true;
      this.ultraLabel9.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel9.Location = new System.Drawing.Point(8, 616);
      this.ultraLabel9.Name = "ultraLabel9";
      this.ultraLabel9.Size = new System.Drawing.Size(190, 14);
      this.ultraLabel9.TabIndex = 27;
      this.ultraLabel9.Text = "Import computer asset names using :";
      // 
      // btnImport
      // 
      this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnImport.Location = new System.Drawing.Point(460, 656);
      this.btnImport.Name = "btnImport";
      this.btnImport.TabIndex = 29;
      this.btnImport.Text = "Import";
      this.toolTip1.SetToolTip(this.btnImport, "Import the computers");
      this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
      // 
      // picAdd
      // 
      this.picAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.picAdd.Image = ((System.Drawing.Image)(resources.GetObject("picAdd.Image")));
      this.picAdd.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageDisabled")));
      this.picAdd.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageMouseDown")));
      this.picAdd.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAdd.ImageMouseOver")));
      this.picAdd.Location = new System.Drawing.Point(532, 38);
      this.picAdd.Name = "picAdd";
      this.picAdd.Size = new System.Drawing.Size(24, 24);
      this.picAdd.TabIndex = 21;
      this.picAdd.ToolTip = "Add a new asset";
      this.picAdd.Click += new System.EventHandler(this.picAdd_Click);
      // 
      // datePurchased
      // 
      this.datePurchased.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      appearance1.TextHAlign = Infragistics.Win.HAlign.Center;
      this.datePurchased.Appearance = appearance1;
      this.datePurchased.Location = new System.Drawing.Point(208, 256);
      this.datePurchased.MaskInput = "{date}";
      this.datePurchased.Name = "datePurchased";
      this.datePurchased.Size = new System.Drawing.Size(320, 21);
      this.datePurchased.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
      this.datePurchased.TabIndex = 16;
      this.toolTip1.SetToolTip(this.datePurchased, "The date the asset was purchased");
      // 
      // numPrice
      // 
      this.numPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.numPrice.Location = new System.Drawing.Point(208, 280);
      this.numPrice.MaskInput = "{LOC}nn,nnn,nnn.nn";
      this.numPrice.MinValue = 0;
      this.numPrice.Name = "numPrice";
      this.numPrice.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
      this.numPrice.Size = new System.Drawing.Size(320, 21);
      this.numPrice.TabIndex = 18;
      this.toolTip1.SetToolTip(this.numPrice, "The purchase price per unit");
      // 
      // numQuantity
      // 
      this.numQuantity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.numQuantity.Location = new System.Drawing.Point(208, 64);
      this.numQuantity.MinValue = 0;
      this.numQuantity.Name = "numQuantity";
      this.numQuantity.PromptChar = ' ';
      this.numQuantity.Size = new System.Drawing.Size(320, 21);
      this.numQuantity.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
      this.numQuantity.TabIndex = 4;
      this.toolTip1.SetToolTip(this.numQuantity, "The quantity of the asset");
      this.numQuantity.Value = 1;
      // 
      // ultraLabel10
      // 
      this.ultraLabel10.AutoSize = true;
      this.ultraLabel10.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel10.Location = new System.Drawing.Point(4, 68);
      this.ultraLabel10.Name = "ultraLabel10";
      this.ultraLabel10.Size = new System.Drawing.Size(129, 14);
      this.ultraLabel10.TabIndex = 3;
      this.ultraLabel10.Text = "Enter the asset quantity :";
      // 
      // chkSplitSoftware
      // 
      this.chkSplitSoftware.Location = new System.Drawing.Point(212, 532);
      this.chkSplitSoftware.Name = "chkSplitSoftware";
      this.chkSplitSoftware.Size = new System.Drawing.Size(168, 20);
      this.chkSplitSoftware.TabIndex = 72;
      this.chkSplitSoftware.Text = "Import as individual assets";
      this.toolTip1.SetToolTip(this.chkSplitSoftware, "Whether to import licensed software as individual assets");
      this.chkSplitSoftware.CheckedChanged += new System.EventHandler(this.chkSplitSoftware_CheckedChanged);
      // 
      // chkAssignOwner
      // 
      this.chkAssignOwner.Enabled = false;
      this.chkAssignOwner.Location = new System.Drawing.Point(376, 532);
      this.chkAssignOwner.Name = "chkAssignOwner";
      this.chkAssignOwner.Size = new System.Drawing.Size(168, 20);
      this.chkAssignOwner.TabIndex = 73;
      this.chkAssignOwner.Text = "Assign computer as owner";
      this.toolTip1.SetToolTip(this.chkAssignOwner, "Whether to assign the computer, the software is installed on as the owner");
      this.chkAssignOwner.CheckedChanged += new System.EventHandler(this.chkAssignOwner_CheckedChanged);
      // 
      // chkAssignModel
      // 
      this.chkAssignModel.Location = new System.Drawing.Point(332, 616);
      this.chkAssignModel.Name = "chkAssignModel";
      this.chkAssignModel.Size = new System.Drawing.Size(220, 20);
      this.chkAssignModel.TabIndex = 74;
      this.chkAssignModel.Text = "Assign computer model as asset type";
      this.toolTip1.SetToolTip(this.chkAssignModel, "Whether to assign the computer model as the asset type");
      // 
      // chkAssignVersion
      // 
      this.chkAssignVersion.Enabled = false;
      this.chkAssignVersion.Location = new System.Drawing.Point(212, 560);
      this.chkAssignVersion.Name = "chkAssignVersion";
      this.chkAssignVersion.Size = new System.Drawing.Size(276, 20);
      this.chkAssignVersion.TabIndex = 75;
      this.chkAssignVersion.Text = "Assign software version as asset type";
      this.toolTip1.SetToolTip(this.chkAssignVersion, "Whether to assign the software version as the asset type");
      // 
      // cboOwner
      // 
      this.cboOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboOwner.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboOwner.Location = new System.Drawing.Point(208, 184);
      this.cboOwner.Name = "cboOwner";
      this.cboOwner.Size = new System.Drawing.Size(320, 21);
      this.cboOwner.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboOwner.TabIndex = 76;
      this.toolTip1.SetToolTip(this.cboOwner, "The owner of the asset");
      // 
      // cboSupplier
      // 
      this.cboSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cboSupplier.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      this.cboSupplier.Location = new System.Drawing.Point(208, 208);
      this.cboSupplier.Name = "cboSupplier";
      this.cboSupplier.Size = new System.Drawing.Size(320, 21);
      this.cboSupplier.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      this.cboSupplier.TabIndex = 78;
      this.toolTip1.SetToolTip(this.cboSupplier, "The supplier of the asset");
      // 
      // ultraLabel11
      // 
      this.ultraLabel11.AutoSize = true;
      this.ultraLabel11.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel11.Location = new System.Drawing.Point(4, 212);
      this.ultraLabel11.Name = "ultraLabel11";
      this.ultraLabel11.Size = new System.Drawing.Size(160, 14);
      this.ultraLabel11.TabIndex = 77;
      this.ultraLabel11.Text = "Enter the supplier of the asset :";
      // 
      // ultraLabel12
      // 
      this.ultraLabel12.AutoSize = true;
      this.ultraLabel12.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel12.Location = new System.Drawing.Point(4, 308);
      this.ultraLabel12.Name = "ultraLabel12";
      this.ultraLabel12.Size = new System.Drawing.Size(185, 14);
      this.ultraLabel12.TabIndex = 79;
      this.ultraLabel12.Text = "Enter the asset support expiry date :";
      // 
      // dateSupportExpiry
      // 
      this.dateSupportExpiry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      appearance2.TextHAlign = Infragistics.Win.HAlign.Center;
      this.dateSupportExpiry.Appearance = appearance2;
      this.dateSupportExpiry.Location = new System.Drawing.Point(208, 304);
      this.dateSupportExpiry.MaskInput = "{date}";
      this.dateSupportExpiry.Name = "dateSupportExpiry";
      this.dateSupportExpiry.Size = new System.Drawing.Size(320, 21);
      this.dateSupportExpiry.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
      this.dateSupportExpiry.TabIndex = 80;
      this.toolTip1.SetToolTip(this.dateSupportExpiry, "The date the asset was purchased");
      // 
      // numSupprtCost
      // 
      this.numSupprtCost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.numSupprtCost.Location = new System.Drawing.Point(208, 328);
      this.numSupprtCost.MaskInput = "{LOC}nn,nnn,nnn.nn";
      this.numSupprtCost.MinValue = 0;
      this.numSupprtCost.Name = "numSupprtCost";
      this.numSupprtCost.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
      this.numSupprtCost.Size = new System.Drawing.Size(320, 21);
      this.numSupprtCost.TabIndex = 82;
      this.toolTip1.SetToolTip(this.numSupprtCost, "The purchase price per unit");
      // 
      // ultraLabel13
      // 
      this.ultraLabel13.AutoSize = true;
      this.ultraLabel13.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel13.Location = new System.Drawing.Point(4, 332);
      this.ultraLabel13.Name = "ultraLabel13";
      this.ultraLabel13.Size = new System.Drawing.Size(188, 14);
      this.ultraLabel13.TabIndex = 81;
      this.ultraLabel13.Text = "Enter the annual asset support cost :";
      // 
      // ultraLabel14
      // 
      this.ultraLabel14.AutoSize = true;
      this.ultraLabel14.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel14.Location = new System.Drawing.Point(4, 236);
      this.ultraLabel14.Name = "ultraLabel14";
      this.ultraLabel14.Size = new System.Drawing.Size(180, 14);
      this.ultraLabel14.TabIndex = 83;
      this.ultraLabel14.Text = "Enter the PO Number of the asset :";
      // 
      // textPONumber
      // 
      this.textPONumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textPONumber.Location = new System.Drawing.Point(208, 232);
      this.textPONumber.MaxLength = 100;
      this.textPONumber.Name = "textPONumber";
      this.textPONumber.Size = new System.Drawing.Size(320, 21);
      this.textPONumber.TabIndex = 84;
      this.toolTip1.SetToolTip(this.textPONumber, "The name of the asset");
      // 
      // textLAID
      // 
      this.textLAID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textLAID.Location = new System.Drawing.Point(208, 352);
      this.textLAID.MaxLength = 100;
      this.textLAID.Name = "textLAID";
      this.textLAID.Size = new System.Drawing.Size(320, 21);
      this.textLAID.TabIndex = 86;
      this.toolTip1.SetToolTip(this.textLAID, "The name of the asset");
      // 
      // ultraLabel15
      // 
      this.ultraLabel15.AutoSize = true;
      this.ultraLabel15.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel15.Location = new System.Drawing.Point(4, 356);
      this.ultraLabel15.Name = "ultraLabel15";
      this.ultraLabel15.Size = new System.Drawing.Size(193, 14);
      this.ultraLabel15.TabIndex = 85;
      this.ultraLabel15.Text = "Enter the Local Asset ID of the asset :";
      // 
      // textType
      // 
      this.textType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.textType.Location = new System.Drawing.Point(208, 376);
      this.textType.MaxLength = 100;
      this.textType.Name = "textType";
      this.textType.Size = new System.Drawing.Size(320, 21);
      this.textType.TabIndex = 88;
      this.toolTip1.SetToolTip(this.textType, "The name of the asset");
      // 
      // ultraLabel16
      // 
      this.ultraLabel16.AutoSize = true;
      this.ultraLabel16.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabel16.Location = new System.Drawing.Point(4, 380);
      this.ultraLabel16.Name = "ultraLabel16";
      this.ultraLabel16.Size = new System.Drawing.Size(111, 14);
      this.ultraLabel16.TabIndex = 87;
      this.ultraLabel16.Text = "Enter the asset type :";
      // 
      // ucAdd
      // 
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
      this.Controls.Add(this.textType);
      this.Controls.Add(this.ultraLabel16);
      this.Controls.Add(this.textLAID);
      this.Controls.Add(this.ultraLabel15);
      this.Controls.Add(this.textPONumber);
      this.Controls.Add(this.ultraLabel14);
      this.Controls.Add(this.numSupprtCost);
      this.Controls.Add(this.ultraLabel13);
      this.Controls.Add(this.dateSupportExpiry);
      this.Controls.Add(this.ultraLabel12);
      this.Controls.Add(this.cboSupplier);
      this.Controls.Add(this.ultraLabel11);
      this.Controls.Add(this.cboOwner);
      this.Controls.Add(this.chkAssignVersion);
      this.Controls.Add(this.chkAssignModel);
      this.Controls.Add(this.chkAssignOwner);
      this.Controls.Add(this.chkSplitSoftware);
      this.Controls.Add(this.numQuantity);
      this.Controls.Add(this.ultraLabel10);
      this.Controls.Add(this.numPrice);
      this.Controls.Add(this.datePurchased);
      this.Controls.Add(this.picAdd);
      this.Controls.Add(this.btnImport);
      this.Controls.Add(this.chkSoftware);
      this.Controls.Add(this.chkComputers);
      this.Controls.Add(this.txtNotes);
      this.Controls.Add(this.ultraLabel8);
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.ultraLabel1);
      this.Controls.Add(this.ultraLabel2);
      this.Controls.Add(this.ultraLabel7);
      this.Controls.Add(this.ultraLabel6);
      this.Controls.Add(this.ultraLabel5);
      this.Controls.Add(this.ultraLabel4);
      this.Controls.Add(this.cboDepartment);
      this.Controls.Add(this.cboCostCentre);
      this.Controls.Add(this.cboLocation);
      this.Controls.Add(this.pictureBox4);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.cboCategory);
      this.Controls.Add(this.ultraLabel3);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.lblCategory);
      this.Controls.Add(this.optComputerName);
      this.Controls.Add(this.cboSoftwareCategory);
      this.Controls.Add(this.cboComputerCategory);
      this.Controls.Add(this.ultraLabel9);
      this.Name = "ucAdd";
      this.Size = new System.Drawing.Size(568, 692);
      ((System.ComponentModel.ISupportInitialize)(this.cboCategory)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboLocation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtNotes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboComputerCategory)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboSoftwareCategory)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optComputerName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.datePurchased)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numPrice)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numQuantity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboOwner)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cboSupplier)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dateSupportExpiry)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numSupprtCost)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textPONumber)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textLAID)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textType)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion	
    #region Event Handlers
    /// <summary>
    /// Overwrites any location, cost centre, department, supplier and owner the user already picked
    /// with the new category's defaults, each given as an ID that matches the item keys set by the
    /// Refresh methods.
    /// </summary>
    private void cboCategory_ValueChanged(object sender, EventArgs e)
    {
      if (cboCategory.SelectedItem != null)
      {
        galteNexDatabase.Category category = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
        cboLocation.Value = category.DefaultLocationID;
        cboCostCentre.Value = category.DefaultCostCentreID;
        cboDepartment.Value = category.DefaultDepartmentID;
        cboSupplier.Value = category.DefaultSupplierID;
        cboOwner.Value = category.DefaultOwnerID;
      }
    }
    private void txtName_ValueChanged(object sender, EventArgs e)
    {
      // For example, a name of three spaces trims to length 0 and keeps the add button disabled.
      picAdd.Enabled = txtName.Text.Trim().Length > 0;
    }
    private void picAdd_Click(object sender, EventArgs e)
    {
      // This also runs from txtName_KeyPress with null EventArgs, a path that bypasses picAdd's
      // enabled state, so the name check below is still needed.
      this.Cursor = Cursors.WaitCursor;
      try
      {

        // Get the name and make sure that it has some text
        string name = txtName.Text.Trim();
        if (name.Length == 0)
        {
          iQMessageBox.Show(this, "Please enter an asset name", "No asset name", MessageBoxButtons.OK, MessageBoxIcon.Information);
          txtName.Focus();
          return;
        }


        // Create the asset
        galteNexDatabase.Asset asset = new galteNexDatabase.Asset();
        asset.Name = name;
        asset.Quantity = (int)numQuantity.Value;
        // The combo values are unboxed straight into IDs; an empty combo yields null and throws
        // NullReferenceException, which the catch below reports without detail.
        asset.CategoryID = ((galteNexDatabase.Category)cboCategory.Value).ID;
        asset.LocationID = (long)cboLocation.Value;
        asset.CostCentreID = (long)cboCostCentre.Value;
        asset.DepartmentID = (long)cboDepartment.Value;
        asset.OwnerID = (long)cboOwner.Value;
        asset.SupplierID = (long)cboSupplier.Value;
        asset.PurchaseDate = datePurchased.DateTime;
        asset.PurchasePrice = (double)numPrice.Value;
        asset.SupportDateExpiry = dateSupportExpiry.DateTime;
        asset.PONumber = textPONumber.Text;
        asset.Type = textType.Text;
        asset.AnnualSupportCost = (double)numSupprtCost.Value;
        asset.Notes = txtNotes.Text;
        asset.LocalAssetID = textLAID.Text;



        // On success, SetDataChanged lets other pages reload their asset data when they are next
        // displayed.
        if (galteNex.Database.CreateAsset(asset))
        {
          SetDataChanged(DataChangeTypes.Assets);
          // Display a message that the asset has been created
          iQMessageBox.Show(this, "Asset created successfully", "Asset created", MessageBoxButtons.OK, MessageBoxIcon.Information);

          // Refresh the controls
          RefreshDetails();

          // Refresh the asset list and select the new asset
          m_iqf.ShowControl("Assets");
          // The local name is used because RefreshDetails has already cleared txtName. The first
          // row with an equal Name cell is selected, so with duplicate names it may not be the new
          // asset.
          foreach (UltraGridRow row in m_iqf.m_ucAssets.gridAssets.Rows)
          {
            if (row.Cells["Name"].Text.Equals(name))
            {
              m_iqf.m_ucAssets.gridAssets.ActiveRow = row;
              break;
            }
          }
        }
        else
          // Display a message that the asset could not be created
          iQMessageBox.Show(this, "Failed to create asset", "Create asset failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      catch (Exception ex)
      {
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
        // A NullReferenceException gets the generic failure message; other exceptions append their
        // own message text.
        if (ex is System.NullReferenceException)
          iQMessageBox.Show(this, "Failed to create asset", "Create asset failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        else
          iQMessageBox.Show(this, "Failed to create asset: " + ex.Message, "Create asset failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }
    private void chkSoftware_CheckedChanged(object sender, EventArgs e)
    {
      // Import stays enabled while at least one of the software and computer boxes is checked;
      // both handlers compute the same thing.
      btnImport.Enabled = chkSoftware.Checked || chkComputers.Checked;
		}

    private void chkComputers_CheckedChanged(object sender, EventArgs e)
    {
      btnImport.Enabled = chkSoftware.Checked || chkComputers.Checked;
    }

    private void btnImport_Click(object sender, EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;
      try
      {
        // Import iQNetScan software and computers as assets
        frmImport.ImportAssets(this, chkSoftware.Checked, chkSplitSoftware.Checked, chkAssignOwner.Checked,
          chkAssignVersion.Checked, chkAssignModel.Checked, (galteNexDatabase.Category)cboSoftwareCategory.Value,
          chkComputers.Checked, (galteNexDatabase.Category)cboComputerCategory.Value, optComputerName.Value.ToString());

        // Refresh the controls
        RefreshDetails();

        // Indicate that assets have changed
        SetDataChanged(DataChangeTypes.Assets);

        // Show the asset list
        m_iqf.ShowControl("Assets");
      }
      catch (Exception ex)
      {
        // Import failures are only traced; the user sees no message, and the page stays where it
        // was.
        Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
      }
		  finally
    {
      this.Cursor = Cursors.Default;
    }
    }

    private void chkSplitSoftware_CheckedChanged(object sender, EventArgs e)
    {
      // Unchecking split also unchecks assign owner, whose own handler then disables and unchecks
      // assign version, so the whole chain collapses.
      chkAssignOwner.Enabled = chkSplitSoftware.Checked;
      if (!chkSplitSoftware.Checked)
        chkAssignOwner.Checked = false;
    }

    private void chkAssignOwner_CheckedChanged(object sender, EventArgs e)
    {
      // Assign version is only offered while assign owner is checked.
      chkAssignVersion.Enabled = chkAssignOwner.Checked;
      if (!chkAssignOwner.Checked)
        chkAssignVersion.Checked = false;
    }

    private void txtName_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Key code 13 is Enter, so pressing it in the name box submits the form just as clicking
      // picAdd does.
      if (e.KeyChar == 13)
      {
        picAdd_Click(sender, null);
      }
    }
    #endregion
  }
}
