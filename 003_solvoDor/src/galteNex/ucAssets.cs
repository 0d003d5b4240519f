/*
 * Loads every asset from the database into a DataTable bound to an Infragistics grid, where the
 * user can edit assets one at a time or several at once and then save the changed rows back.
 * RefreshDetails first reloads six lookup lists (categories, locations, cost centres, departments,
 * suppliers, owners) into hidden combo editors, which the grid uses as cell editors, and into
 * Hashlists, which supply depreciation months and the names written to Excel. It then rebuilds the
 * table. Each edit runs through BeforeEnterEditMode, which records the old value, and then
 * AfterExitEditMode. That handler offers to create unknown lookup entries, recomputes Current
 * Value, copies the value to rows flagged Multi, and shows the not-saved label. btnApply_Click
 * sends only the rows modified since the last load to the database and then reloads.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Win32;

using solvoDor;
using solvoDor.Collections;
using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Summary description for ucAssets.
	/// </summary>
	internal class ucAssets : galteNexPage, iQNetScan.IQNSPrintable
	{		
		private PictureButton picExcel;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboFilter;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFilter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numQuantity;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numPrice;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor datePurchased;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDepartment;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCostCentre;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboLocation;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
		internal Infragistics.Win.UltraWinGrid.UltraGrid gridAssets;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter ultraGridExcelExporter1;
		private System.Windows.Forms.Label label3;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboOwner;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optSingleMulti;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor dateSupport;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSuppliers;
		private System.Windows.Forms.Label lblTotals;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numSupport;
		private Infragistics.Win.Printing.UltraPrintDocument printDoc;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set while RefreshDetails rebinds the grid, so AfterExitEditMode ignores edit events
		/// raised during the rebuild; cleared in RefreshDetails' finally block.
		/// </summary>
		private bool m_bRefreshing = false;
		/// <summary>
		/// Backing table for the grid; because RefreshDetails calls AcceptChanges, the row states
		/// here tell btnApply_Click which rows the user has edited.
		/// </summary>
		private System.Data.DataTable m_table = null;
		/// <summary>
		/// Cell value captured by BeforeEnterEditMode and compared by AfterExitEditMode to detect a
		/// real change; reset to null after every exit from edit mode.
		/// </summary>
		private object m_objCurrentCellValue = null;
		/// <summary>
		/// Mirrors optSingleMulti: true in multiple-asset mode, where an edit on a flagged row is
		/// copied to every row whose Multi cell is true.
		/// </summary>
		private bool m_bMultiAssetEdit = false;
		/// <summary>
		/// Set while a value is being copied to the flagged rows; AfterExitEditMode returns before
		/// the copy step when it is already true, and clears it at the end.
		/// </summary>
		private bool m_bUpdatingMulti = false;

		/// <summary>
		/// Lookup lists keyed by ID, replaced wholesale by the matching Refresh method and extended
		/// when the user creates a new entry; used for depreciation months and for turning IDs into
		/// names on export.
		/// </summary>
		private Collections.Hashlist m_hashCategories = null;
		private Collections.Hashlist m_hashLocations = null;
		private Collections.Hashlist m_hashCostCentres = null;
		private Collections.Hashlist m_hashDepartments = null;
		private Collections.Hashlist m_hashSuppliers = null;
		private Collections.Hashlist m_hashOwners = null;

		/// <summary>
		/// Only builds the controls; no data is loaded until RefreshDetails runs.
		/// </summary>
		public ucAssets()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			
		}

		override internal void BeforeDisplay()
		{
			// A site or asset change needs a full reload; RefreshDetails also reloads all six
			// lookup lists and clears m_hashChanged, so nothing further is checked.
			if(m_hashChanged.ContainsKey(DataChangeTypes.Site) == true)
			{
				this.RefreshDetails();
				return;
			}
			if(m_hashChanged.ContainsKey(DataChangeTypes.Assets) == true)
			{
				this.RefreshDetails();
				return;
			}
			// Otherwise only the lookup lists that changed are reloaded; grid rows and totals are
			// left as they are.
			if(m_hashChanged.ContainsKey(DataChangeTypes.Categories) == true)
				this.RefreshCategories();
			if(m_hashChanged.ContainsKey(DataChangeTypes.Locations) == true)
				this.RefreshLocations();
			if(m_hashChanged.ContainsKey(DataChangeTypes.CostCentres) == true)
				this.RefreshCostCentres();
			if(m_hashChanged.ContainsKey(DataChangeTypes.Departments) == true)
				this.RefreshDepartments();
			if(m_hashChanged.ContainsKey(DataChangeTypes.Suppliers) == true)
				this.RefreshSuppliers();
			if(m_hashChanged.ContainsKey(DataChangeTypes.Owners) == true)
				this.RefreshOwners();
		}

		override internal bool HasUnappliedChanges()
		{
			// The not-saved label is shown after edits and hidden by RefreshDetails and by a
			// successful Apply, so its visibility serves as the dirty flag.
			return this.lblNotSaved.Visible;
		}

		/// <summary>
		/// Refresh all the asset information
		/// </summary>
		internal void RefreshDetails()
		{			
			// Must be set before the grid is rebound; the finally block clears it even if loading
			// fails.
			m_bRefreshing = true;

			try
			{
				// get all of the assets
				Hashlist hashAssets = galteNex.Database.GetAssets();
							
				// The lookup lists must load before the asset loop, because each row's current
				// value reads DepreciationMonths from m_hashCategories.
				RefreshCategories();
				RefreshLocations();
				RefreshCostCentres();
				RefreshDepartments();
				RefreshSuppliers();
				RefreshOwners();

				// set the filter to show just all
				this.optFilter.CheckedIndex = 0;
				// Filter goes back to "All" with the category combo disabled, so a reload always
				// shows every asset.
				this.cboFilter.Enabled = false;
				this.cboFilter.Value = 0;

				// create the backing table for the asset information				
				System.Data.DataSet dataSet = new DataSet();
				// The table lives in a new DataSet that becomes the grid's DataSource, replacing
				// any earlier binding.
				m_table = dataSet.Tables.Add("Assets");

				// Column order matters elsewhere: index 1 (Multi) is skipped on export and index 3
				// (Category) is the column ApplyFilter filters. The lookup columns are typed
				// String but hold IDs; their combo editors show the matching names.
				m_table.Columns.Add("ID", System.Type.GetType("System.Int64"));
				m_table.Columns.Add("Multi", System.Type.GetType("System.Boolean"));
				m_table.Columns.Add("Name", System.Type.GetType("System.String"));
				m_table.Columns.Add("Category", System.Type.GetType("System.String"));
				m_table.Columns.Add("Quantity", System.Type.GetType("System.Int64"));
				m_table.Columns.Add("Current Value", System.Type.GetType("System.Double"));
				m_table.Columns.Add("Location", System.Type.GetType("System.String"));
				m_table.Columns.Add("Cost Center", System.Type.GetType("System.String"));
				m_table.Columns.Add("Department", System.Type.GetType("System.String"));
				m_table.Columns.Add("Owner", System.Type.GetType("System.String"));
				m_table.Columns.Add("Purchase Date", System.Type.GetType("System.DateTime"));
				m_table.Columns.Add("Purchase Price", System.Type.GetType("System.Double"));
				m_table.Columns.Add("PO Number", System.Type.GetType("System.String"));
				m_table.Columns.Add("Supplier", System.Type.GetType("System.String"));
				m_table.Columns.Add("Support Date Expiry", System.Type.GetType("System.DateTime"));
				m_table.Columns.Add("Annual Support Cost", System.Type.GetType("System.Double"));
				m_table.Columns.Add("Local Asset ID", System.Type.GetType("System.String"));
				m_table.Columns.Add("Type", System.Type.GetType("System.String"));
				m_table.Columns.Add("Notes", System.Type.GetType("System.String"));

				System.Collections.ArrayList lowIDs = new System.Collections.ArrayList();
				// Running totals for the totals label; each row's current value and purchase price
				// are added as the row is built.
				double dblCurrentValueTotal = 0.0;
				double dblPurchaseValueTotal = 0.0;

				DataRow newRow;
				double dblCurrentValue;
				foreach(galteNexDatabase.Asset asset in hashAssets.Values)
				{
					newRow = m_table.NewRow();

					// Current value comes from GetCurrentValue using the purchase date, price, the
					// category's depreciation months and the quantity; AfterExitEditMode calls it
					// the same way, so edited rows stay consistent with loaded ones.
					dblCurrentValue = galteNex.GetCurrentValue(asset.PurchaseDate, asset.PurchasePrice, ((galteNexDatabase.Category)m_hashCategories[asset.CategoryID]).DepreciationMonths, asset.Quantity);

					newRow["ID"] = asset.ID;
					// No row starts flagged for multi-edit; flags are set by the user or by
					// menuItem1_Click.
					newRow["Multi"] = false;
					newRow["Name"] = asset.Name;
					newRow["Category"] = asset.CategoryID;
					newRow["Quantity"] = asset.Quantity;
					newRow["Current Value"] = dblCurrentValue;
					dblCurrentValueTotal += dblCurrentValue;
					newRow["Location"] = asset.LocationID;
					newRow["Cost Center"] = asset.CostCentreID;
					newRow["Department"] = asset.DepartmentID;
					newRow["Owner"] = asset.OwnerID;
					newRow["Purchase Date"] = asset.PurchaseDate;
					newRow["Purchase Price"] = asset.PurchasePrice;
					dblPurchaseValueTotal += asset.PurchasePrice;
					newRow["PO Number"] = asset.PONumber;
					newRow["Supplier"] = asset.SupplierID;
					newRow["Support Date Expiry"] = asset.SupportDateExpiry;
					newRow["Annual Support Cost"] = asset.AnnualSupportCost;
					newRow["Local Asset ID"] = asset.LocalAssetID;
					newRow["Type"] = asset.Type;
					newRow["Notes"] = asset.Notes;

					m_table.Rows.Add(newRow);
										
					if(lowIDs.Contains(asset.OwnerID) == false)
						lowIDs.Add(asset.OwnerID);
				}

				// Marks every loaded row Unchanged, so only rows edited afterwards appear in
				// btnApply_Click's ModifiedCurrent view.
				m_table.AcceptChanges();

				// "C02" formats as currency with two decimals in the current culture, e.g. 1234.5
				// shows as $1,234.50 under en-US.
				lblTotals.Text = "Current Total Value: " + dblCurrentValueTotal.ToString("C02") + " Total Purchase Value: " + dblPurchaseValueTotal.ToString("C02");

				// set the grid to show all				
				gridAssets.DisplayLayout.ResetGroupByBox();
				// Binding creates band 0's columns from the table, so the column settings below
				// must come after this line.
				gridAssets.DataSource = dataSet;
				// Expands any group-by rows so the assets are visible straight away.
				gridAssets.Rows.ExpandAll(true);

				// ID is never shown; Multi is shown again only in multiple-asset mode by
				// optSingleMulti_ValueChanged.
				gridAssets.DisplayLayout.Bands[0].Columns["ID"].Hidden = true;				
				gridAssets.DisplayLayout.Bands[0].Columns["Multi"].Hidden = true;

				// category column editor
				gridAssets.DisplayLayout.Bands[0].Columns["Category"].EditorControl = cboCategory;
				// A hidden combo editor stores the ID in the cell and shows the item's name;
				// DropDown style also lets the user type text that is not in the list, which
				// AfterExitEditMode treats as a possible new entry.
				gridAssets.DisplayLayout.Bands[0].Columns["Category"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;
				
				//supplier column editor
				gridAssets.DisplayLayout.Bands[0].Columns["Supplier"].EditorControl = cboSuppliers;
				gridAssets.DisplayLayout.Bands[0].Columns["Supplier"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;

				gridAssets.DisplayLayout.Bands[0].Columns["Quantity"].EditorControl = numQuantity;
				// Current Value is derived and only formatted here; BeforeEnterEditMode stops the
				// user from editing it.
				gridAssets.DisplayLayout.Bands[0].Columns["Current Value"].Format = "C02";

				gridAssets.DisplayLayout.Bands[0].Columns["Location"].EditorControl = cboLocation;
				gridAssets.DisplayLayout.Bands[0].Columns["Location"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;

				gridAssets.DisplayLayout.Bands[0].Columns["Cost Center"].EditorControl = cboCostCentre;
				gridAssets.DisplayLayout.Bands[0].Columns["Cost Center"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;

				gridAssets.DisplayLayout.Bands[0].Columns["Department"].EditorControl = cboDepartment;
				gridAssets.DisplayLayout.Bands[0].Columns["Department"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;

				gridAssets.DisplayLayout.Bands[0].Columns["Owner"].EditorControl = cboOwner;
				gridAssets.DisplayLayout.Bands[0].Columns["Owner"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDown;

				gridAssets.DisplayLayout.Bands[0].Columns["Support Date Expiry"].EditorControl = dateSupport;				
				gridAssets.DisplayLayout.Bands[0].Columns["Purchase Date"].EditorControl = datePurchased;
				
				gridAssets.DisplayLayout.Bands[0].Columns["Purchase Price"].EditorControl = numPrice;
				gridAssets.DisplayLayout.Bands[0].Columns["Purchase Price"].Format = "C02";

				gridAssets.DisplayLayout.Bands[0].Columns["Annual Support Cost"].EditorControl = numSupport;
				gridAssets.DisplayLayout.Bands[0].Columns["Annual Support Cost"].Format = "C02";
								
				// The scroll tip shows each row's asset name while scrolling.
				gridAssets.DisplayLayout.Bands[0].ScrollTipField = "Name";
													

				// set the edit mode
				m_bMultiAssetEdit = false;				
				// Back to single mode on every reload; the radio's change handler resets
				// m_bMultiAssetEdit and the Multi column's visibility to match.
				optSingleMulti.CheckedIndex = 0;

				// Everything is freshly loaded, so pending change notices are cleared; this is
				// skipped if loading threw.
				this.m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				// Load errors are only traced; the grid may be left partly bound, but the finally
				// block still clears the unsaved state.
				Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
			}
			finally
			{
				// A reload discards edits, so the page is no longer dirty whether or not loading
				// succeeded.
				this.lblNotSaved.Visible = false;
				this.btnApply.Enabled = false;

				m_bRefreshing = false;
			}
		}

		/// <summary>
		/// Refresh the list of categories
		/// </summary>
		private void RefreshCategories()
		{
			// Replaces the category Hashlist and refills both the grid's category editor and the
			// filter combo, each item keyed by category ID and showing the name.
			m_hashCategories = galteNex.Database.GetCategories();

			this.cboCategory.Items.Clear();
			this.cboFilter.Items.Clear();

			foreach(galteNexDatabase.Category category in m_hashCategories.Values)
			{
				this.cboCategory.Items.Add(category.ID, category.Name);
				this.cboFilter.Items.Add(category.ID, category.Name);
			}
		}

		/// <summary>
		/// Refresh the list of locations
		/// </summary>
		private void RefreshLocations()
		{
			// Same pattern as categories: the Hashlist is replaced and the location editor
			// refilled, ID as value and name as text.
			m_hashLocations = galteNex.Database.GetLocations();

			this.cboLocation.Items.Clear();

			foreach(galteNexDatabase.Location location in m_hashLocations.Values)
			{
				this.cboLocation.Items.Add(location.ID, location.Name);
			}
		}

		/// <summary>
		/// Refresh the list of cost centres
		/// </summary>
		private void RefreshCostCentres()
		{
			// Same pattern for cost centres.
			m_hashCostCentres = galteNex.Database.GetCostCentres();

			this.cboCostCentre.Items.Clear();

			foreach(galteNexDatabase.CostCentre costCentre in m_hashCostCentres.Values)
			{
				this.cboCostCentre.Items.Add(costCentre.ID, costCentre.Name);
			}
		}

		/// <summary>
		/// Refresh the list of departments
		/// </summary>
		private void RefreshDepartments()
		{
			// Same pattern for departments.
			m_hashDepartments = galteNex.Database.GetDepartments();
			
			this.cboDepartment.Items.Clear();

			foreach(galteNexDatabase.Department department in m_hashDepartments.Values)
			{
				this.cboDepartment.Items.Add(department.ID, department.Name);
			}
		}

		/// <summary>
		/// Refresh the list of suppliers
		/// </summary>
		private void RefreshSuppliers()
		{
			// Same pattern for suppliers.
			m_hashSuppliers = galteNex.Database.GetSuppliers();
			
			this.cboSuppliers.Items.Clear();

			foreach(galteNexDatabase.Supplier supplier in m_hashSuppliers.Values)
			{
				this.cboSuppliers.Items.Add(supplier.ID, supplier.Name);
			}
		}

		/// <summary>
		/// Refresh the list of owners
		/// </summary>
		private void RefreshOwners()
		{
			// Same pattern for owners.
			m_hashOwners = galteNex.Database.GetOwners();
			
			this.cboOwner.Items.Clear();

			foreach(galteNexDatabase.Owner owners in m_hashOwners.Values)
			{
				this.cboOwner.Items.Add(owners.ID, owners.Name);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucAssets));
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Asset", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Multi");
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Category");
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Quantity");
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Current Value");
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location");
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Supplier");
			Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Cost Center");
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Department");
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Owner");
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PO Number");
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Purchase Date");
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Purchase Price");
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Support Date Expiry");
			Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Local Asset ID");
			Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Notes");
			Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
			this.picExcel = new PictureButton();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.cboFilter = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optFilter = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gridAssets = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.numQuantity = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.numPrice = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.datePurchased = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.cboDepartment = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cboCostCentre = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cboLocation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.ultraGridExcelExporter1 = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
			this.label3 = new System.Windows.Forms.Label();
			this.cboOwner = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optSingleMulti = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.dateSupport = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.cboSuppliers = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.lblTotals = new System.Windows.Forms.Label();
			this.numSupport = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.printDoc = new Infragistics.Win.Printing.UltraPrintDocument(this.components);
			((System.ComponentModel.ISupportInitialize)(this.cboFilter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optFilter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridAssets)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numQuantity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numPrice)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.datePurchased)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCategory)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboOwner)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optSingleMulti)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateSupport)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboSuppliers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSupport)).BeginInit();
			this.SuspendLayout();
			// 
			// picExcel
			// 
			this.picExcel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.picExcel.Image = ((System.Drawing.Image)(resources.GetObject("picExcel.Image")));
			this.picExcel.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageDisabled")));
			this.picExcel.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseDown")));
			this.picExcel.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picExcel.ImageMouseOver")));
			this.picExcel.Location = new System.Drawing.Point(564, 296);
			this.picExcel.Name = "picExcel";
			this.picExcel.Size = new System.Drawing.Size(26, 26);
			this.picExcel.TabIndex = 6;
			this.picExcel.ToolTip = "Export the asset information to Excel";
			this.picExcel.Click += new System.EventHandler(this.picExcel_Click);
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(8, 344);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
			this.lblNotSaved.TabIndex = 7;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(436, 340);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 16;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the changes to the asset information");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(516, 340);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 15;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes to the asset information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// cboFilter
			// 
			this.cboFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboFilter.Location = new System.Drawing.Point(348, 0);
			this.cboFilter.Name = "cboFilter";
			this.cboFilter.Size = new System.Drawing.Size(244, 21);
			this.cboFilter.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboFilter.TabIndex = 2;
			this.toolTip1.SetToolTip(this.cboFilter, "The asset category to display in the grid");
			this.cboFilter.ValueChanged += new System.EventHandler(this.cboFilter_ValueChanged);
			// 
			// optFilter
			// 
			this.optFilter.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.optFilter.CheckedIndex = 0;
			this.optFilter.ItemAppearance = appearance3;
			valueListItem1.DataValue = "ALL";
			valueListItem1.DisplayText = "All";
			valueListItem2.DataValue = "SELECTED";
			valueListItem2.DisplayText = "Selected category :";
			this.optFilter.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																				   valueListItem1,
																				   valueListItem2});
			this.optFilter.Location = new System.Drawing.Point(192, 4);
			this.optFilter.Name = "optFilter";
			this.optFilter.Size = new System.Drawing.Size(156, 20);
			this.optFilter.TabIndex = 1;
			this.optFilter.Text = "All";
			this.toolTip1.SetToolTip(this.optFilter, "Select whether to filter the assets displayed");
			this.optFilter.ValueChanged += new System.EventHandler(this.optFilter_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Filter the asset list below to show :";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(472, 304);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Export to Excel";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gridAssets
			// 
			this.gridAssets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridAssets.ContextMenu = this.contextMenu;
			this.gridAssets.Cursor = System.Windows.Forms.Cursors.Hand;
			appearance4.BackColor = System.Drawing.Color.White;
			appearance4.BackColor2 = System.Drawing.Color.Transparent;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.gridAssets.DisplayLayout.Appearance = appearance4;
			appearance5.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn4.CellAppearance = appearance5;
			appearance6.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn4.Header.Appearance = appearance6;
			ultraGridColumn4.Header.VisiblePosition = 0;
			ultraGridColumn4.Hidden = true;
			ultraGridColumn4.Width = 44;
			appearance7.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn5.CellAppearance = appearance7;
			appearance8.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn5.Header.Appearance = appearance8;
			ultraGridColumn5.Header.Caption = "";
			ultraGridColumn5.Header.VisiblePosition = 1;
			ultraGridColumn5.Width = 21;
			appearance9.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn7.CellAppearance = appearance9;
			appearance10.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn7.Header.Appearance = appearance10;
			ultraGridColumn7.Header.VisiblePosition = 2;
			ultraGridColumn7.Width = 142;
			appearance11.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn8.CellAppearance = appearance11;
			appearance12.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn8.Header.Appearance = appearance12;
			ultraGridColumn8.Header.VisiblePosition = 3;
			ultraGridColumn8.Width = 54;
			appearance13.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn9.CellAppearance = appearance13;
			appearance14.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn9.Header.Appearance = appearance14;
			ultraGridColumn9.Header.VisiblePosition = 4;
			ultraGridColumn9.Width = 70;
			appearance15.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn12.CellAppearance = appearance15;
			appearance16.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn12.Header.Appearance = appearance16;
			ultraGridColumn12.Header.VisiblePosition = 5;
			ultraGridColumn12.Width = 57;
			appearance17.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn13.CellAppearance = appearance17;
			appearance18.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn13.Header.Appearance = appearance18;
			ultraGridColumn13.Header.VisiblePosition = 6;
			ultraGridColumn13.Width = 92;
			appearance19.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn14.CellAppearance = appearance19;
			appearance20.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn14.Header.Appearance = appearance20;
			ultraGridColumn14.Header.VisiblePosition = 8;
			ultraGridColumn14.Width = 60;
			appearance21.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn16.CellAppearance = appearance21;
			appearance22.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn16.Header.Appearance = appearance22;
			ultraGridColumn16.Header.VisiblePosition = 9;
			ultraGridColumn16.Width = 57;
			appearance23.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn17.CellAppearance = appearance23;
			appearance24.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn17.Header.Appearance = appearance24;
			ultraGridColumn17.Header.VisiblePosition = 10;
			ultraGridColumn17.Width = 72;
			appearance25.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn18.CellAppearance = appearance25;
			appearance26.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn18.Header.Appearance = appearance26;
			ultraGridColumn18.Header.VisiblePosition = 11;
			ultraGridColumn18.Width = 77;
			appearance27.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn19.CellAppearance = appearance27;
			appearance28.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn19.Header.Appearance = appearance28;
			ultraGridColumn19.Header.VisiblePosition = 7;
			ultraGridColumn19.Width = 53;
			appearance29.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn20.CellAppearance = appearance29;
			appearance30.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn20.Header.Appearance = appearance30;
			ultraGridColumn20.Header.VisiblePosition = 12;
			ultraGridColumn20.Width = 71;
			appearance31.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn21.CellAppearance = appearance31;
			appearance32.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn21.Header.Appearance = appearance32;
			ultraGridColumn21.Header.VisiblePosition = 13;
			ultraGridColumn21.Width = 93;
			appearance33.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn22.CellAppearance = appearance33;
			appearance34.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn22.Header.Appearance = appearance34;
			ultraGridColumn22.Header.VisiblePosition = 14;
			ultraGridColumn22.Width = 103;
			appearance35.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn23.CellAppearance = appearance35;
			appearance36.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn23.Header.Appearance = appearance36;
			ultraGridColumn23.Header.VisiblePosition = 15;
			ultraGridColumn23.Width = 122;
			appearance37.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn24.CellAppearance = appearance37;
			appearance38.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn24.Header.Appearance = appearance38;
			ultraGridColumn24.Header.VisiblePosition = 16;
			ultraGridColumn24.Width = 101;
			appearance39.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn25.CellAppearance = appearance39;
			appearance40.TextHAlign = Infragistics.Win.HAlign.Left;
			ultraGridColumn25.Header.Appearance = appearance40;
			ultraGridColumn25.Header.VisiblePosition = 17;
			ultraGridColumn25.Width = 86;
			ultraGridBand1.Columns.AddRange(new object[] {
															 ultraGridColumn4,
															 ultraGridColumn5,
															 ultraGridColumn7,
															 ultraGridColumn8,
															 ultraGridColumn9,
															 ultraGridColumn12,
															 ultraGridColumn13,
															 ultraGridColumn14,
															 ultraGridColumn16,
															 ultraGridColumn17,
															 ultraGridColumn18,
															 ultraGridColumn19,
															 ultraGridColumn20,
															 ultraGridColumn21,
															 ultraGridColumn22,
															 ultraGridColumn23,
															 ultraGridColumn24,
															 ultraGridColumn25});
			this.gridAssets.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this.gridAssets.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.gridAssets.DisplayLayout.InterBandSpacing = 1;
			this.gridAssets.DisplayLayout.MaxRowScrollRegions = 1;
			this.gridAssets.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.gridAssets.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.WhenUsingGroupByOnly;
			this.gridAssets.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.gridAssets.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			appearance41.BackColor = System.Drawing.Color.Transparent;
			this.gridAssets.DisplayLayout.Override.CardAreaAppearance = appearance41;
			appearance42.BackColor = System.Drawing.Color.White;
			appearance42.BackColor2 = System.Drawing.Color.FloralWhite;
			appearance42.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			this.gridAssets.DisplayLayout.Override.CellAppearance = appearance42;
			appearance43.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance43.BackColor2 = System.Drawing.Color.White;
			appearance43.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			appearance43.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance43.FontData.BoldAsString = "True";
			appearance43.FontData.SizeInPoints = 10F;
			this.gridAssets.DisplayLayout.Override.GroupByRowAppearance = appearance43;
			appearance44.BackColor = System.Drawing.Color.FloralWhite;
			appearance44.BackColor2 = System.Drawing.Color.PapayaWhip;
			appearance44.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance44.FontData.BoldAsString = "True";
			appearance44.FontData.ItalicAsString = "False";
			appearance44.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			appearance44.TextHAlign = Infragistics.Win.HAlign.Left;
			appearance44.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
			this.gridAssets.DisplayLayout.Override.HeaderAppearance = appearance44;
			this.gridAssets.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			appearance45.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(171)), ((System.Byte)(163)));
			this.gridAssets.DisplayLayout.Override.RowAppearance = appearance45;
			appearance46.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.gridAssets.DisplayLayout.Override.RowSelectorAppearance = appearance46;
			this.gridAssets.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance47.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.gridAssets.DisplayLayout.Override.SelectedCellAppearance = appearance47;
			appearance48.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(247)), ((System.Byte)(234)));
			appearance48.BackColor2 = System.Drawing.Color.BlanchedAlmond;
			appearance48.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			appearance48.ForeColor = System.Drawing.Color.Black;
			this.gridAssets.DisplayLayout.Override.SelectedRowAppearance = appearance48;
			this.gridAssets.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.gridAssets.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.gridAssets.DisplayLayout.RowConnectorColor = System.Drawing.SystemColors.ControlDarkDark;
			this.gridAssets.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Dotted;
			this.gridAssets.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.gridAssets.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridAssets.Location = new System.Drawing.Point(4, 56);
			this.gridAssets.Name = "gridAssets";
			this.gridAssets.Size = new System.Drawing.Size(588, 236);
			this.gridAssets.TabIndex = 3;
			this.gridAssets.Tag = "Assets Report";
			this.gridAssets.AfterExitEditMode += new System.EventHandler(this.gridAssets_AfterExitEditMode);
			this.gridAssets.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridAssets_CellChange);
			this.gridAssets.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.gridAssets_InitializeLayout);
			this.gridAssets.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridAssets_BeforeEnterEditMode);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Mark highlighted items for multi-edit";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// numQuantity
			// 
			appearance49.TextHAlign = Infragistics.Win.HAlign.Right;
			this.numQuantity.Appearance = appearance49;
			this.numQuantity.Location = new System.Drawing.Point(256, 336);
			this.numQuantity.MaskInput = "{LOC}n,nnn,nnn";
			this.numQuantity.MinValue = 0;
			this.numQuantity.Name = "numQuantity";
			this.numQuantity.PromptChar = ' ';
			this.numQuantity.Size = new System.Drawing.Size(16, 21);
			this.numQuantity.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnRight;
			this.numQuantity.TabIndex = 9;
			this.numQuantity.Value = 1;
			this.numQuantity.Visible = false;
			// 
			// numPrice
			// 
			appearance50.TextHAlign = Infragistics.Win.HAlign.Right;
			this.numPrice.Appearance = appearance50;
			this.numPrice.Location = new System.Drawing.Point(336, 336);
			this.numPrice.MaskInput = "{LOC}n,nnn,nnn.nn";
			this.numPrice.MinValue = 0;
			this.numPrice.Name = "numPrice";
			this.numPrice.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Currency;
			this.numPrice.Size = new System.Drawing.Size(16, 21);
			this.numPrice.TabIndex = 14;
			this.numPrice.Visible = false;
			// 
			// datePurchased
			// 
			appearance51.TextHAlign = Infragistics.Win.HAlign.Right;
			this.datePurchased.Appearance = appearance51;
			this.datePurchased.Location = new System.Drawing.Point(320, 336);
			this.datePurchased.MaskInput = "{date}";
			this.datePurchased.Name = "datePurchased";
			this.datePurchased.Size = new System.Drawing.Size(16, 21);
			this.datePurchased.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnRight;
			this.datePurchased.TabIndex = 13;
			this.datePurchased.Visible = false;
			// 
			// cboDepartment
			// 
			this.cboDepartment.Location = new System.Drawing.Point(304, 336);
			this.cboDepartment.Name = "cboDepartment";
			this.cboDepartment.Size = new System.Drawing.Size(16, 21);
			this.cboDepartment.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDepartment.TabIndex = 12;
			this.cboDepartment.Visible = false;
			// 
			// cboCostCentre
			// 
			this.cboCostCentre.Location = new System.Drawing.Point(288, 336);
			this.cboCostCentre.Name = "cboCostCentre";
			this.cboCostCentre.Size = new System.Drawing.Size(16, 21);
			this.cboCostCentre.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboCostCentre.TabIndex = 11;
			this.cboCostCentre.Visible = false;
			// 
			// cboLocation
			// 
			this.cboLocation.Location = new System.Drawing.Point(272, 336);
			this.cboLocation.Name = "cboLocation";
			this.cboLocation.Size = new System.Drawing.Size(16, 21);
			this.cboLocation.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboLocation.TabIndex = 10;
			this.cboLocation.Visible = false;
			// 
			// cboCategory
			// 
			this.cboCategory.Location = new System.Drawing.Point(240, 336);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(16, 21);
			this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboCategory.TabIndex = 8;
			this.cboCategory.Visible = false;
			// 
			// ultraGridExcelExporter1
			// 
			this.ultraGridExcelExporter1.CellExporting += new Infragistics.Win.UltraWinGrid.ExcelExport.CellExportingEventHandler(this.ultraGridExcelExporter1_CellExporting);
			this.ultraGridExcelExporter1.CellExported += new Infragistics.Win.UltraWinGrid.ExcelExport.CellExportedEventHandler(this.ultraGridExcelExporter1_CellExported);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 324);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(300, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "To remove an asset set the quantity to zero and click Apply";
			// 
			// cboOwner
			// 
			this.cboOwner.AutoComplete = true;
			this.cboOwner.Location = new System.Drawing.Point(352, 336);
			this.cboOwner.Name = "cboOwner";
			this.cboOwner.Size = new System.Drawing.Size(16, 21);
			this.cboOwner.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboOwner.TabIndex = 17;
			this.cboOwner.Visible = false;
			// 
			// optSingleMulti
			// 
			this.optSingleMulti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.optSingleMulti.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.optSingleMulti.CheckedIndex = 0;
			this.optSingleMulti.ItemAppearance = appearance52;
			valueListItem3.DataValue = "SINGLE";
			valueListItem3.DisplayText = "Single asset edit mode";
			valueListItem4.DataValue = "MULTI";
			valueListItem4.DisplayText = "Multiple asset edit mode";
			this.optSingleMulti.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																						valueListItem3,
																						valueListItem4});
			this.optSingleMulti.Location = new System.Drawing.Point(8, 300);
			this.optSingleMulti.Name = "optSingleMulti";
			this.optSingleMulti.Size = new System.Drawing.Size(288, 20);
			this.optSingleMulti.TabIndex = 18;
			this.optSingleMulti.Text = "Single asset edit mode";
			this.optSingleMulti.ValueChanged += new System.EventHandler(this.optSingleMulti_ValueChanged);
			// 
			// dateSupport
			// 
			appearance53.TextHAlign = Infragistics.Win.HAlign.Right;
			this.dateSupport.Appearance = appearance53;
			this.dateSupport.Location = new System.Drawing.Point(368, 336);
			this.dateSupport.MaskInput = "{date}";
			this.dateSupport.Name = "dateSupport";
			this.dateSupport.Size = new System.Drawing.Size(16, 21);
			this.dateSupport.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnRight;
			this.dateSupport.TabIndex = 19;
			this.dateSupport.Visible = false;
			// 
			// cboSuppliers
			// 
			this.cboSuppliers.Location = new System.Drawing.Point(384, 336);
			this.cboSuppliers.Name = "cboSuppliers";
			this.cboSuppliers.Size = new System.Drawing.Size(16, 21);
			this.cboSuppliers.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboSuppliers.TabIndex = 20;
			this.cboSuppliers.Visible = false;
			// 
			// lblTotals
			// 
			this.lblTotals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTotals.Location = new System.Drawing.Point(248, 24);
			this.lblTotals.Name = "lblTotals";
			this.lblTotals.Size = new System.Drawing.Size(344, 23);
			this.lblTotals.TabIndex = 21;
			this.lblTotals.Text = "Totals: ";
			this.lblTotals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numSupport
			// 
			appearance54.TextHAlign = Infragistics.Win.HAlign.Right;
			this.numSupport.Appearance = appearance54;
			this.numSupport.Location = new System.Drawing.Point(400, 336);
			this.numSupport.MaskInput = "{LOC}n,nnn,nnn.nn";
			this.numSupport.MinValue = 0;
			this.numSupport.Name = "numSupport";
			this.numSupport.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Currency;
			this.numSupport.Size = new System.Drawing.Size(16, 21);
			this.numSupport.TabIndex = 22;
			this.numSupport.Visible = false;
			// 
			// ucAssets
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.numSupport);
			this.Controls.Add(this.lblTotals);
			this.Controls.Add(this.cboSuppliers);
			this.Controls.Add(this.dateSupport);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.optSingleMulti);
			this.Controls.Add(this.cboOwner);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.numQuantity);
			this.Controls.Add(this.numPrice);
			this.Controls.Add(this.datePurchased);
			this.Controls.Add(this.cboDepartment);
			this.Controls.Add(this.cboCostCentre);
			this.Controls.Add(this.cboLocation);
			this.Controls.Add(this.cboCategory);
			this.Controls.Add(this.gridAssets);
			this.Controls.Add(this.picExcel);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.cboFilter);
			this.Controls.Add(this.optFilter);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnApply);
			this.Name = "ucAssets";
			this.Size = new System.Drawing.Size(596, 364);
			this.Tag = "galteNex Asset Report";
			((System.ComponentModel.ISupportInitialize)(this.cboFilter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optFilter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridAssets)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numQuantity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numPrice)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.datePurchased)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCategory)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboOwner)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optSingleMulti)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateSupport)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboSuppliers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSupport)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Apply the selected filter to the asset grid
		/// </summary>
		private void cboFilter_ValueChanged(object sender, System.EventArgs e)
		{
			// Picking a different category re-runs the filter using the combo's new text.
			this.ApplyFilter();
		}

		/// <summary>
		/// Apply the filter mode selected 
		/// </summary>
		private void optFilter_ValueChanged(object sender, System.EventArgs e)
		{
			// The category combo is usable only while the "SELECTED" option (the DataValue set in
			// InitializeComponent) is checked.
			this.cboFilter.Enabled = this.optFilter.CheckedItem.DataValue.Equals("SELECTED");			
			this.ApplyFilter();		
		}

		/// <summary>
		/// Apply the selected fitler to the grid
		/// </summary>
		private void ApplyFilter()
		{
			try
			{
				// Turns off the grid's own row-filter UI, so the category filter is set only from
				// this method.
				UltraGridBand band = this.gridAssets.DisplayLayout.Bands[0];
				band.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
				band.Override.RowFilterMode = RowFilterMode.SpecificColumns;
				
				// Index 3 is the Category column; its conditions are cleared first so each call
				// starts from none, and "All" simply returns with the column unfiltered.
				if(band.ColumnFilters.Count > 3)
					band.ColumnFilters[3].FilterConditions.Clear();

				if(optFilter.CheckedItem.DataValue.Equals("ALL") == true)
					return;

				// Adds a Contains condition using the text of the category chosen in the filter
				// combo.
				if(band.ColumnFilters.Count > 3)
					band.ColumnFilters[3].FilterConditions.Add(FilterComparisionOperator.Contains, this.cboFilter.Text);
			}
			catch(Exception ex)
			{
				// Filter errors are traced and the grid keeps whatever filtering it had.
				Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
			}
		}

		/// <summary>
		/// Records the cell's value before editing so AfterExitEditMode can tell whether it
		/// actually changed.
		/// </summary>
		private void gridAssets_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try 
			{
				// Errors here, such as there being no active cell, are swallowed and the edit goes
				// ahead.
				m_objCurrentCellValue= this.gridAssets.ActiveCell.Value;

				// Current Value is computed from other columns, so entering edit mode on it is
				// cancelled.
				if(this.gridAssets.ActiveCell.Column.Key.Equals("Current Value") == true)
					e.Cancel = true;
			}
			catch
			{}
		}

		private void gridAssets_CellChange(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			
		}

		private void gridAssets_AfterExitEditMode(object sender, System.EventArgs e)
		{
			try
			{
				// Ignores edit events raised while RefreshDetails rebinds the grid.
				if(m_bRefreshing == true)
					return;

				// Ticking a Multi checkbox changes no asset data and does not start a multi-row
				// copy.
				if(gridAssets.ActiveCell.Column.Key.Equals("Multi") == true)
					return;

				if(gridAssets.ActiveCell.Column.Key.Equals("Current Value") == true)
					return;

				// The cell's new value; a change is seen only when both this and the captured
				// value are non-null and not Equal, so a cell that was or became null skips the
				// block below.
				object orgValue = this.gridAssets.ActiveCell.Value;
				
				// if we changed something then we need to update the view
				if(this.m_objCurrentCellValue != null && orgValue != null && orgValue != m_objCurrentCellValue && m_objCurrentCellValue.Equals(orgValue) == false )
				{
					// Text is what the cell displays, a list item's name or the raw text the user
					// typed, and is used to match against combo items.
					string strColumn = this.gridAssets.ActiveCell.Column.Key;
					string strVal = this.gridAssets.ActiveCell.Row.Cells[strColumn].Text;

					// Lookup columns may hold typed text that matches no existing entry.
					if(strColumn == "Supplier" || strColumn == "Cost Center" || strColumn == "Department" || strColumn == "Category" || strColumn == "Owner" || strColumn == "Location")
					{
						// need to check for whether or not creating a new item is needed
						long categoryID = 0;
						// Set when any combo item's DisplayText equals the text exactly, so case
						// counts: typing "dell" where the list has "Dell" counts as new.
						bool bFound = false;
						switch(strColumn)
						{
							case "Supplier":
								foreach(Infragistics.Win.ValueListItem item in this.cboSuppliers.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
							case "Cost Center":
								foreach(Infragistics.Win.ValueListItem item in this.cboCostCentre.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
							case "Department":
								foreach(Infragistics.Win.ValueListItem item in this.cboDepartment.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
							case "Category":
								foreach(Infragistics.Win.ValueListItem item in this.cboCategory.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
							case "Owner":
								foreach(Infragistics.Win.ValueListItem item in this.cboOwner.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
							case "Location":
								foreach(Infragistics.Win.ValueListItem item in this.cboLocation.Items)
								{
									if(item.DisplayText == strVal)
									{
										bFound = true;
									}
								}
							break;
						}

						// if we didn't find this item then we need to create a new one
						if(bFound == false)
						{
							// An unknown entry is created only if the user agrees.
							System.Windows.Forms.DialogResult dRes = 
                                iQMessageBox.Show(this, strVal + " is a new " + strColumn + ", would you like to create it?", 
													"Create new " + strColumn, MessageBoxButtons.YesNo);

							if(dRes.Equals(DialogResult.Yes) == true)
							{
								bool bSuccess = false;
								switch(strColumn)
								{
									case "Supplier":
										// The new ID comes back in the shared out variable; adding
										// it to the combo and the Hashlist lets the cell show the
										// name and the export resolve it without a reload.
										if(galteNex.Database.CreateSupplier(strVal, out categoryID) == true)
										{
											bSuccess = true;
											this.cboSuppliers.Items.Add(categoryID, strVal);
											m_hashSuppliers[categoryID] = new galteNexDatabase.Supplier { ID = categoryID, Name = strVal };
											// Notifies other pages of the new supplier; the
											// Suppliers entry is then removed from this page's
											// m_hashChanged because this page's list is already up
											// to date.
											this.SetDataChanged(DataChangeTypes.Suppliers);
											m_hashChanged.Remove(DataChangeTypes.Suppliers);
										}
									break;

									case "Cost Center":
										if(galteNex.Database.CreateCostCentre(strVal, out categoryID) == true)
										{
											bSuccess = true;											
											this.cboCostCentre.Items.Add(categoryID, strVal);
											m_hashCostCentres[categoryID] = new galteNexDatabase.CostCentre { ID = categoryID, Name = strVal };
											this.SetDataChanged(DataChangeTypes.CostCentres);
											m_hashChanged.Remove(DataChangeTypes.CostCentres);
										}
									break;

									case "Department":
										if(galteNex.Database.CreateDepartment(strVal, out categoryID) == true)
										{
											bSuccess = true;											
											this.cboDepartment.Items.Add(categoryID, strVal);
											m_hashDepartments[categoryID] = new galteNexDatabase.Department { ID = categoryID, Name = strVal };
											this.SetDataChanged(DataChangeTypes.Departments);
											m_hashChanged.Remove(DataChangeTypes.Departments);
										}
									break;

									case "Category":
										try
										{
											// New categories get zero defaults and 60 depreciation
											// months; the same object is stored in
											// m_hashCategories so the depreciation recompute below
											// can find it.
											galteNexDatabase.Category newCategory = new galteNexDatabase.Category();
											newCategory.DefaultCostCentreID = 0;
											newCategory.DefaultDepartmentID = 0;
											newCategory.DefaultLocationID = 0;
											newCategory.DefaultOwnerID = 0;
											newCategory.DefaultSupplierID = 0;
											newCategory.DepreciationMonths = 60;
											newCategory.ID = 0;
											newCategory.Name = strVal;

											if(galteNex.Database.CreateCategory(newCategory, out categoryID) == true)
											{
												bSuccess = true;
												this.cboCategory.Items.Add(categoryID, strVal);
												// Categories also go into the filter combo so the
												// filter can select the new category.
												this.cboFilter.Items.Add(categoryID, strVal);
												m_hashCategories[categoryID] = newCategory;
												this.SetDataChanged(DataChangeTypes.Categories);
												m_hashChanged.Remove(DataChangeTypes.Categories);
											}
										}
										catch(Exception ex)
										{
											// A failed category creation is traced; bSuccess stays
											// false, so the cell is reverted below.
											System.Diagnostics.Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
										}
									break;

									case "Owner":
										if(galteNex.Database.CreateOwner(strVal, out categoryID) == true)
										{
											bSuccess = true;											
											this.cboOwner.Items.Add(categoryID, strVal);
											m_hashOwners[categoryID] = new galteNexDatabase.Owner { ID = categoryID, Name = strVal };
											this.SetDataChanged(DataChangeTypes.Owners);
											m_hashChanged.Remove(DataChangeTypes.Owners);
										}
									break;

									case "Location":
										if(galteNex.Database.CreateLocation(strVal, out categoryID) == true)
										{
											bSuccess = true;
											this.cboLocation.Items.Add(categoryID, strVal);
											m_hashLocations[categoryID] = new galteNexDatabase.Location { ID = categoryID, Name = strVal };
											this.SetDataChanged(DataChangeTypes.Locations);
											m_hashChanged.Remove(DataChangeTypes.Locations);
										}
									break;
								}

								if(bSuccess == true)
								{
									// Replaces the typed text with the new ID, so the row stores
									// an ID like the other rows.
									this.gridAssets.ActiveCell.Row.Cells[strColumn].Value = categoryID;
									iQMessageBox.Show(this, strColumn + " saved", strColumn + " saved");
								}
								else
								{
									// On failure the cell returns to its OriginalValue and the
									// user is told.
									this.gridAssets.ActiveCell.Row.Cells[strColumn].Value = this.gridAssets.ActiveCell.Row.Cells[strColumn].OriginalValue;
									iQMessageBox.Show(this, "Failed to save " + strColumn, "Failed to save");
								}
							}
							else
							{
								// The user declined, so the typed text is discarded and the
								// OriginalValue restored.
								this.gridAssets.ActiveCell.Row.Cells[strColumn].Value = this.gridAssets.ActiveCell.Row.Cells[strColumn].OriginalValue;
							}
						}
					}

					// now everything else
					if(this.gridAssets.ActiveCell.Column.Key.Equals("Purchase Price") == true 
						|| this.gridAssets.ActiveCell.Column.Key.Equals("Purchase Date") == true 
						|| this.gridAssets.ActiveCell.Column.Key.Equals("Category") == true 
						|| this.gridAssets.ActiveCell.Column.Key.Equals("Quantity") == true)
					{
						// need to work out the current value per asset in the grid						
						try
						{
							// Any of these four inputs changing alters the current value. The
							// casts expect a DateTime, double and long; a mismatched or empty cell
							// throws, which is traced and leaves the old current value in place.
							DateTime datePurchased = (System.DateTime)this.gridAssets.ActiveCell.Row.Cells["Purchase Date"].Value;
							double dblPurchasePrice = (double)this.gridAssets.ActiveCell.Row.Cells["Purchase Price"].Value;
							// Category cells hold the ID in a string column, so the value is
							// parsed as a long before the Hashlist lookup.
							long categoryID = long.Parse(this.gridAssets.ActiveCell.Row.Cells["Category"].Value.ToString());
							int totalDepreciationMonths = ((galteNexDatabase.Category)m_hashCategories[categoryID]).DepreciationMonths;
							long lQuantity = (long)this.gridAssets.ActiveCell.Row.Cells["Quantity"].Value;

							this.gridAssets.ActiveCell.Row.Cells["Current Value"].Value = galteNex.GetCurrentValue(datePurchased, dblPurchasePrice, totalDepreciationMonths, lQuantity);
						}
						catch(Exception ex)
						{
							Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
						}
					}

					// A real change marks the page dirty and enables Apply.
					this.lblNotSaved.Visible = true;
					this.btnApply.Enabled = true;
				}
				
				// check if multi asset edit mode has been selected
				if(m_bUpdatingMulti == true)
					return;

				
				// In multiple-asset mode, an edit made on a row flagged Multi is copied to every
				// flagged row.
				if(m_bMultiAssetEdit == true)
				{
					try
					{
						// need to find all of the rows selected and update each row with the new value
						bool bMulti = (bool)this.gridAssets.ActiveCell.Row.Cells["Multi"].Value;
						if(bMulti == true)
						{
							// Set before any rows are written and cleared after the copy, so the
							// copy step is not repeated while it is still in progress.
							m_bUpdatingMulti = true;
							string strColumn = this.gridAssets.ActiveCell.Column.Key;
							// The value is taken from the cell's text and converted below to the
							// type the column stores.
							string strVal = this.gridAssets.ActiveCell.Text;
							orgValue = null;

							switch(strColumn)
							{
								case "Name":
								case "Date":
								case "PO Number":
								case "Local Asset ID":
								case "Type":
								case "Notes":
									// Plain text columns are copied exactly as shown.
									orgValue = strVal;
								break;

								case "Category":
									// Lookup columns map the shown name back to the first combo
									// item with that name and copy its ID; if no item matches,
									// orgValue stays null and nothing is copied.
									foreach(Infragistics.Win.ValueListItem item in this.cboCategory.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Owner":
									foreach(Infragistics.Win.ValueListItem item in this.cboOwner.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Location":
									foreach(Infragistics.Win.ValueListItem item in this.cboLocation.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Cost Center":
									foreach(Infragistics.Win.ValueListItem item in this.cboCostCentre.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Department":
									foreach(Infragistics.Win.ValueListItem item in this.cboDepartment.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Supplier":
									foreach(Infragistics.Win.ValueListItem item in this.cboSuppliers.Items)
									{
										if(item.DisplayText.Equals(strVal) == true)
										{
											orgValue = item.DataValue;
											break;
										}
									}
								break;

								case "Quantity":
									// Underscores are removed and NumberStyles.Any accepts group
									// separators, e.g. "1,250" parses to 1250.
									orgValue = long.Parse(strVal.Replace("_", ""), System.Globalization.NumberStyles.Any);
								break;

								case "Purchase Price":
								case "Annual Support Cost":
									// NumberStyles.Any also accepts a currency symbol, e.g.
									// "$1,234.50" parses to 1234.5 under en-US.
									orgValue = double.Parse(strVal.Replace("_", ""), System.Globalization.NumberStyles.Any);
								break;

								case "Purchase Date":
								case "Support Date Expiry":
									// Dates are parsed using the current culture's formats.
									orgValue = DateTime.Parse(strVal.Replace("_", ""));
								break;
								
							}

							if(orgValue != null)
							{				
								// if we have multi edit rows then update them
								foreach(UltraGridRow row in this.gridAssets.Rows.GetAllNonGroupByRows())
								{
									// The active row is flagged too, so it is written again with
									// the same value.
									if((bool)row.Cells["Multi"].Value == true)
									{
										row.Cells[strColumn].Value = orgValue;
									}
								}

								// recurse through and update the depreciated value if any values changed
								foreach(UltraGridRow row in this.gridAssets.Rows.GetAllNonGroupByRows())
								{
									// recalculate the current value for this asset
									try
									{
										// Every row's current value is recomputed, not only the
										// flagged ones, and row.Update commits the grid edit to
										// the DataRow. A row that fails to convert is traced and
										// skipped.
										DateTime datePurchased = (System.DateTime)row.Cells["Purchase Date"].Value;
										double dblPurchasePrice = (double)row.Cells["Purchase Price"].Value;
										long categoryID = long.Parse(row.Cells["Category"].Value.ToString());
										int totalDepreciationMonths = ((galteNexDatabase.Category)m_hashCategories[categoryID]).DepreciationMonths;
										long lQuantity = (long)row.Cells["Quantity"].Value;

										row.Cells["Current Value"].Value = galteNex.GetCurrentValue(datePurchased, dblPurchasePrice, totalDepreciationMonths, lQuantity);										
										row.Update();
									}
									catch(Exception ex)
									{
										Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
									}									
								}
							}
						}						
					}
					catch
					{}
				}

				// Cleared on every non-refresh exit from edit mode, including after a copy that
				// threw.
				m_bUpdatingMulti = false;
				
				// Reached whether or not a change was detected above, so leaving edit mode on any
				// editable column marks the page dirty.
				this.lblNotSaved.Visible = true;
				this.btnApply.Enabled = true;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
			}
			finally
			{				
				// Always cleared so the next edit compares against a freshly captured value.
				m_objCurrentCellValue = null;
			}
		}

		/// <summary>
		/// export the contents of the grid to an excel file
		/// </summary>
		private void picExcel_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.saveFileDialog1.Title = "Export to Excel";
				// Suggests a default workbook name; the user can change it in the dialog.
				this.saveFileDialog1.FileName = "Book1.xls";
				this.saveFileDialog1.Filter = "Microsoft Office Excel Workbook (*.xls)|*.xls";
				
				if(this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// CellExporting and CellExported fire during this call, dropping the Multi
					// column and swapping IDs for names.
					ultraGridExcelExporter1.Export(this.gridAssets, this.saveFileDialog1.FileName);

                    iQMessageBox.Show(this, "Assets successfully exported to Excel", "Assets Exported", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch(Exception ex)
			{
                // Any export error is shown to the user rather than only traced.
                iQMessageBox.Show(this, "Error exporting to Excel : " + ex.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}						
		}

		private void ultraGridExcelExporter1_CellExported(object sender, Infragistics.Win.UltraWinGrid.ExcelExport.CellExportedEventArgs e)
		{
			try
			{
				// The grid cell holds an ID, e.g. a Category cell of 7 is written to the worksheet
				// as m_hashCategories[7].Name; other columns are exported as they are.
				switch(e.GridColumn.Key)
				{
					case "Category":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.Category)m_hashCategories[long.Parse(e.Value.ToString())]).Name;
					break;

					case "Location":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.Location)m_hashLocations[long.Parse(e.Value.ToString())]).Name;
					break;

					case "Cost Center":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.CostCentre)m_hashCostCentres[long.Parse(e.Value.ToString())]).Name;
					break;

					case "Department":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.Department)m_hashDepartments[long.Parse(e.Value.ToString())]).Name;
					break;

					case "Supplier":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.Supplier)m_hashSuppliers[long.Parse(e.Value.ToString())]).Name;
					break;

					case "Owner":
						e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].Value = ((galteNexDatabase.Owner)m_hashOwners[long.Parse(e.Value.ToString())]).Name;
					break;
				}
			}
            catch (Exception ex)
            {
                // An error shows a message box for that cell, and export continues with the cells
                // that follow.
                iQMessageBox.Show(this, "Error exporting to Excel : " + ex.Message, "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// save the modified rows to the database
				DataView dView = new DataView(m_table);
				// ModifiedCurrent keeps only rows edited since RefreshDetails last accepted
				// changes; unchanged rows are not sent.
				dView.RowStateFilter = DataViewRowState.ModifiedCurrent;

				System.Collections.ArrayList assets = new System.Collections.ArrayList();
				for(int i=0; i<dView.Count; i++)
				{						
					galteNexDatabase.Asset asset = new galteNexDatabase.Asset();
					// Each row is turned back into an Asset through the Utils converters, with
					// lookup columns supplying IDs.
					asset.ID = Utils.GetLong(dView[i]["ID"]);
					asset.Name = Utils.GetString(dView[i]["Name"]);
					asset.Quantity = Utils.GetLong(dView[i]["Quantity"]);
					asset.CategoryID = Utils.GetLong(dView[i]["Category"]);
					asset.LocationID = Utils.GetLong(dView[i]["Location"]);
					asset.CostCentreID = Utils.GetLong(dView[i]["Cost Center"]);
					asset.DepartmentID = Utils.GetLong(dView[i]["Department"]);
					asset.PurchaseDate = Utils.GetDateTime(dView[i]["Purchase Date"]);
					asset.PurchasePrice = Utils.GetDouble(dView[i]["Purchase Price"]);
					asset.AnnualSupportCost = Utils.GetDouble(dView[i]["Annual Support Cost"]);
					asset.OwnerID = Utils.GetLong(dView[i]["Owner"]);
					asset.PONumber= Utils.GetString(dView[i]["PO Number"]);
					asset.SupplierID = Utils.GetLong(dView[i]["Supplier"]);
					asset.SupportDateExpiry = Utils.GetDateTime(dView[i]["Support Date Expiry"]);
					asset.LocalAssetID = Utils.GetString(dView[i]["Local Asset ID"]);
					asset.Type = Utils.GetString(dView[i]["Type"]);
					asset.Notes = Utils.GetString(dView[i]["Notes"]);

					// check for a valid name
					if(asset.Name.Length == 0)
					{
                        iQMessageBox.Show(this, "Cannot save an asset with a blank name", "Blank asset name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						// One blank name stops the whole save before anything is written, so all
						// edits stay pending.
						return;
					}
					assets.Add(asset);
				}
				
				// persist the modified data
				if(galteNex.Database.UpdateAssets(assets) == true)
				{					
					// After a successful save, the Assets change is flagged for other pages and
					// the grid is reloaded, which accepts the saved state as the new baseline.
					this.lblNotSaved.Visible = false;
					this.btnApply.Enabled = false;
					SetDataChanged(DataChangeTypes.Assets);
                    iQMessageBox.Show(this, "Asset information saved successfully", "Asset information saved"
                        , MessageBoxButtons.OK, MessageBoxIcon.Information);

					// rebind the information again
					this.RefreshDetails();
					// Repaints the control after the reload.
					this.Refresh();
				}
				else
				{
                    iQMessageBox.Show(this, "Failed to save the asset information", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);

				// A NullReferenceException is reported without its message; other errors include
				// theirs.
				if(ex is System.NullReferenceException)
                    iQMessageBox.Show(this, "Failed to save the asset information", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				else
                    iQMessageBox.Show(this, "Failed to save the asset information: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}			
			finally
			{
				// Restores the cursor whether saving succeeded, failed or threw.
				this.Cursor = Cursors.Default;
			}			
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Discards unsaved edits by reloading every asset and lookup list from the database.
			this.RefreshDetails();
			this.Refresh();
		}

		/// <summary>
		/// Toggle the use of single edit mode or multi edit mode
		/// </summary>
		private void optSingleMulti_ValueChanged(object sender, System.EventArgs e)
		{
			// The explanatory dialog is shown unless the registry value "Supress MultiEdit
			// Message" under this key equals "Y"; a missing key or a read error leaves it shown.
			if(this.optSingleMulti.Value.Equals("MULTI") == true)
			{
				bool bMessage = true;
				try
				{
					RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"Software\solvoDor\galteNex");
					if(reg != null)
					{
						object val = reg.GetValue("Supress MultiEdit Message");
						if(val != null && val.Equals("Y") == true)
						{
							bMessage = false;
						}
						reg.Close();
					}
				}
				catch
				{}
				if(bMessage == true)
					new frmMultiEditMode().ShowDialog(this);

				// set the multi asset mode
				m_bMultiAssetEdit = true;
			}
			else
                m_bMultiAssetEdit = false;
			
			// The Multi checkbox column is visible only in multiple-asset mode.
			this.gridAssets.DisplayLayout.Bands[0].Columns["Multi"].Hidden = !m_bMultiAssetEdit;
		}

		/// <summary>
		/// Column index 1 is Multi, so its cells are left out of the exported workbook.
		/// </summary>
		private void ultraGridExcelExporter1_CellExporting(object sender, Infragistics.Win.UltraWinGrid.ExcelExport.CellExportingEventArgs e)
		{
			// remove the checkbox from exported export
			if(e.GridColumn.Index == 1)
				e.Cancel = true;
		}
		
		private void gridAssets_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{

		}

		/// <summary>
		/// The page can always be printed, and printing uses the grid as its content.
		/// </summary>
		public override bool IsPrintable()
		{
			return true;
		}

		internal override object PrintContent()
		{
			return this.gridAssets;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Switching to multiple-asset mode raises optSingleMulti's change handler, which may
			// show the explanatory dialog.
			if(optSingleMulti.CheckedIndex != 1)
				optSingleMulti.CheckedIndex = 1;

			// Each row's flag is overwritten: a row is flagged only if its Name cell is currently
			// selected, so rows flagged earlier become unflagged if their Name cell is not
			// selected.
			foreach(UltraGridRow row in gridAssets.Rows.GetAllNonGroupByRows())
			{
				row.Cells["Multi"].Value = row.Cells["Name"].Selected;
			}
		}		
	}
}
