/*
 * Provides a settings page where the user adds and deletes locations, cost centres, departments,
 * suppliers and owners, and adds, modifies or deletes categories together with each category's
 * default links and depreciation period. Each entity has an editable combo whose items map an ID
 * to a name, and all but categories also have a default combo in the category section. The Refresh
 * methods reload these combos from galteNex.Database, and RefreshDetails runs all of them and then
 * clears m_hashChanged. The click handlers, also reached by pressing Enter in a name box, check
 * the trimmed name against a lookup keyed by name, call the database and report through
 * iQMessageBox. After an add they patch the combos in place; after a delete they reload everything
 * through RefreshDetails while carrying over the values of the other boxes.
 */
using solvoDor.iQNetScan;

namespace solvoDor.galteNex
{
	/// <summary>
	/// m_hashChanged, SetDataChanged and BeforeDisplay are used or overridden here without being
	/// declared in this class, so they come through galteNexPage.
	/// </summary>
	internal class ucSetup : galteNexPage
	{
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label3;
		private Infragistics.Win.Misc.UltraLabel lblCategory;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.Misc.UltraLabel ultraLabel2;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label label4;
		private Infragistics.Win.Misc.UltraLabel ultraLabel3;
		private Infragistics.Win.Misc.UltraLabel ultraLabel4;
		private Infragistics.Win.Misc.UltraLabel ultraLabel5;
		private Infragistics.Win.Misc.UltraLabel ultraLabel6;
		private Infragistics.Win.Misc.UltraLabel ultraLabel7;
		private Infragistics.Win.Misc.UltraLabel ultraLabel8;
		private Infragistics.Win.Misc.UltraLabel ultraLabel9;
		/// <summary>
		/// Editable name box for adding or deleting a location; its items map location ID to name
		/// and leave out ID 0.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboLocation;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCostCentre;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDepartment;
		/// <summary>
		/// Editable category name box; unlike the other editable boxes, its item data values are
		/// Category objects rather than IDs.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboCategory;
		/// <summary>
		/// Drop-down list of every location, including ID 0, used as the selected category's
		/// default; its Value is an ID that picAddCategory_Click unboxes to long.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDefaultLocation;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDefaultCostCentre;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDefaultDepartment;
		/// <summary>
		/// Whole years of the depreciation period, limited to 0–99; the designer and
		/// RefreshCategories both start it at 5.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numYears;
		/// <summary>
		/// Remaining months of the depreciation period, limited to 0–11, so years * 12 + months
		/// covers 0 to 1199 months.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numMonths;
		private PictureButton picDeleteLocation;
		private PictureButton picAddLocation;
		private PictureButton picDeleteCostCentre;
		private PictureButton picAddCostCentre;
		private PictureButton picDeleteDepartment;
		private PictureButton picAddDepartment;
		private PictureButton picDeleteCategory;
		private PictureButton picAddCategory;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.Label label5;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSupplier;
		private PictureButton picDeleteSupplier;
		private PictureButton picAddSupplier;
		private Infragistics.Win.Misc.UltraLabel ultraLabel10;
		private Infragistics.Win.Misc.UltraLabel ultraLabel11;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDefaultSupplier;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.Label label6;
		private Infragistics.Win.Misc.UltraLabel ultraLabel12;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboOwner;
		private PictureButton picDeleteOwner;
		private PictureButton picAddOwner;
		private Infragistics.Win.Misc.UltraLabel ultraLabel13;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDefaultOwner;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls; every combo stays empty until BeforeDisplay runs
		/// RefreshDetails.
		/// </summary>
		public ucSetup()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// Reloads every list each time the page is about to be shown, so all edit boxes start
		/// cleared and the default boxes start on ID 0.
		/// </summary>
		internal override void BeforeDisplay()
		{
			RefreshDetails();
		}

		/// <summary>
		/// The order matters for the default combos. RefreshCategories clears and refills all five
		/// of them, so the work RefreshLocations, RefreshCostCentres and RefreshDepartments did on
		/// their default boxes is redone. RefreshSuppliers and RefreshOwners run after it and
		/// rebuild their default boxes once more. Each pass clears the items before adding, so none
		/// are duplicated.
		/// </summary>
		internal void RefreshDetails()
		{
			RefreshLocations();
			RefreshCostCentres();
			RefreshDepartments();
			RefreshCategories();
			RefreshSuppliers();
			RefreshOwners();

			// Runs last because each Refresh method removes only its own type; Clear also drops
			// entries that no Refresh method removes, such as DataChangeTypes.Assets.
			m_hashChanged.Clear();
		}
		
		/// <summary>
		/// Reloads both location combos. The Locations entry is removed from m_hashChanged first,
		/// so it is gone even if the load below throws.
		/// </summary>
		private void RefreshLocations()
		{
			m_hashChanged.Remove(DataChangeTypes.Locations);
			
			try
			{
				solvoDor.Collections.Hashlist locations = galteNex.Database.GetLocations();
				cboLocation.Items.Clear();
				cboDefaultLocation.Items.Clear();

				foreach (galteNexDatabase.Location l in locations.Values)
				{
					// ID 0 is kept out of the editable list, but the default list below still
					// receives it, so a category can keep ID 0 as its default location.
					if (l.ID != 0) //Ignore 'Unknown'
					{
						cboLocation.Items.Add(l.ID, l.Name);
					}

					cboDefaultLocation.Items.Add(l.ID, l.Name);
				}

				// Blanks the editable box so no stale name stays typed, and selects ID 0 in the
				// default box.
				cboLocation.Clear();
				cboDefaultLocation.Value = 0;
			}
			catch(System.Exception ex)
			{
				// A failure while loading or filling is only traced, and only when
				// LogTrace.TraceError is on. The combos may be left cleared or partly filled, and
				// the user is shown no message.
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		
		/// <summary>
		/// Same steps as RefreshLocations, applied to cost centres: ID 0 goes only into the default
		/// list, the edit box is blanked and the default is set to 0.
		/// </summary>
		private void RefreshCostCentres()
		{
			m_hashChanged.Remove(DataChangeTypes.CostCentres);
			
			try
			{
				solvoDor.Collections.Hashlist costcentres = galteNex.Database.GetCostCentres();
				cboCostCentre.Items.Clear();
				cboDefaultCostCentre.Items.Clear();

				foreach (galteNexDatabase.CostCentre cc in costcentres.Values)
				{
					if (cc.ID != 0) //Ignore 'Unknown'
					{
						cboCostCentre.Items.Add(cc.ID, cc.Name);
					}

					cboDefaultCostCentre.Items.Add(cc.ID, cc.Name);
				}

				cboCostCentre.Clear();
				cboDefaultCostCentre.Value = 0;
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		
		/// <summary>
		/// Same steps as RefreshLocations, applied to suppliers. Within RefreshDetails this runs
		/// after RefreshCategories, so its default list is the one left in place.
		/// </summary>
		private void RefreshSuppliers()
		{
			m_hashChanged.Remove(DataChangeTypes.Suppliers);
			
			try
			{
				solvoDor.Collections.Hashlist suppliers = galteNex.Database.GetSuppliers();
				cboSupplier.Items.Clear();
				cboDefaultSupplier.Items.Clear();

				foreach (galteNexDatabase.Supplier c in suppliers.Values)
				{
					if (c.ID != 0) //Ignore 'Unknown'
					{
						cboSupplier.Items.Add(c.ID, c.Name);
					}

					cboDefaultSupplier.Items.Add(c.ID, c.Name);
				}

				cboSupplier.Clear();
				cboDefaultSupplier.Value = 0;
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		
		/// <summary>
		/// Same steps as RefreshLocations, applied to owners; within RefreshDetails this runs last,
		/// so its default list is the one left in place.
		/// </summary>
		private void RefreshOwners()
		{
			m_hashChanged.Remove(DataChangeTypes.Owners);
			
			try
			{
				solvoDor.Collections.Hashlist owners = galteNex.Database.GetOwners();
				cboOwner.Items.Clear();
				cboDefaultOwner.Items.Clear();

				foreach (galteNexDatabase.Owner c in owners.Values)
				{
					if (c.ID != 0) //Ignore 'Unknown'
					{
						cboOwner.Items.Add(c.ID, c.Name);
					}

					cboDefaultOwner.Items.Add(c.ID, c.Name);
				}

				cboOwner.Clear();
				cboDefaultOwner.Value = 0;
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		
		/// <summary>
		/// Same steps as RefreshLocations, applied to departments.
		/// </summary>
		private void RefreshDepartments()
		{
			m_hashChanged.Remove(DataChangeTypes.Departments);
			
			try
			{
				solvoDor.Collections.Hashlist departments = galteNex.Database.GetDepartments();
				cboDepartment.Items.Clear();
				cboDefaultDepartment.Items.Clear();

				foreach (galteNexDatabase.Department d in departments.Values)
				{
					if (d.ID != 0) //Ignore 'Unknown'
					{
						cboDepartment.Items.Add(d.ID, d.Name);
					}

					cboDefaultDepartment.Items.Add(d.ID, d.Name);
				}

				cboDepartment.Clear();
				cboDefaultDepartment.Value = 0;
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		/// <summary>
		/// Rebuilds the category box and all five default boxes, then resets the whole category
		/// editor to a blank name, every default on ID 0 and a period of 5 years 0 months.
		/// </summary>
		private void RefreshCategories()
		{
			m_hashChanged.Remove(DataChangeTypes.Categories);
			
			try
			{
				// All six lists are read before any combo is cleared, so an exception while
				// reading leaves the existing items in place.
				solvoDor.Collections.Hashlist locations = galteNex.Database.GetLocations();
				solvoDor.Collections.Hashlist costcentres = galteNex.Database.GetCostCentres();
				solvoDor.Collections.Hashlist departments = galteNex.Database.GetDepartments();
				solvoDor.Collections.Hashlist categories = galteNex.Database.GetCategories();
				solvoDor.Collections.Hashlist suppliers = galteNex.Database.GetSuppliers();
				solvoDor.Collections.Hashlist owners = galteNex.Database.GetOwners();
				cboCategory.Items.Clear();
				cboDefaultLocation.Items.Clear();
				cboDefaultCostCentre.Items.Clear();
				cboDefaultDepartment.Items.Clear();
				cboDefaultSupplier.Items.Clear();
				cboDefaultOwner.Items.Clear();

				foreach (galteNexDatabase.Category c in categories.Values)
				{
					// As in the other lists, the ID 0 category is kept out of the editable box,
					// and picDeleteCategory_Click also refuses ID 0.
					if (c.ID != 0) //Ignore 'Unknown'
					{
						// The whole Category object is stored as the item's data value, so
						// cboCategory_ValueChanged can read the defaults without another database
						// call.
						cboCategory.Items.Add(c, c.Name);
					}
				}
				
				// The default lists below keep ID 0, unlike the editable lists.
				foreach (galteNexDatabase.Location l in locations.Values)
				{
					cboDefaultLocation.Items.Add(l.ID, l.Name);
				}
				
				foreach (galteNexDatabase.CostCentre cc in costcentres.Values)
				{
					cboDefaultCostCentre.Items.Add(cc.ID, cc.Name);
				}

				foreach (galteNexDatabase.Department d in departments.Values)
				{
					cboDefaultDepartment.Items.Add(d.ID, d.Name);
				}

				foreach (galteNexDatabase.Supplier s in suppliers.Values)
				{
					cboDefaultSupplier.Items.Add(s.ID, s.Name);
				}

				foreach (galteNexDatabase.Owner o in owners.Values)
				{
					cboDefaultOwner.Items.Add(o.ID, o.Name);
				}

				cboCategory.Clear();
				cboDefaultLocation.Value = 0;
				cboDefaultCostCentre.Value = 0;
				cboDefaultDepartment.Value = 0;
				cboDefaultSupplier.Value = 0;
				cboDefaultOwner.Value = 0;
				// A new category saved without changes therefore gets 5 * 12 + 0 = 60 months.
				numYears.Value = 5;
				numMonths.Value = 0;
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only when disposing is true; components holds
			// toolTip1, which was created with it.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSetup));
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cboLocation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteLocation = new PictureButton();
			this.picAddLocation = new PictureButton();
			this.lblCategory = new Infragistics.Win.Misc.UltraLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cboCostCentre = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteCostCentre = new PictureButton();
			this.picAddCostCentre = new PictureButton();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cboDepartment = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteDepartment = new PictureButton();
			this.picAddDepartment = new PictureButton();
			this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cboCategory = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteCategory = new PictureButton();
			this.picAddCategory = new PictureButton();
			this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
			this.cboDefaultLocation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cboDefaultCostCentre = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cboDefaultDepartment = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel9 = new Infragistics.Win.Misc.UltraLabel();
			this.numYears = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.numMonths = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cboSupplier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteSupplier = new PictureButton();
			this.picAddSupplier = new PictureButton();
			this.cboOwner = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.picDeleteOwner = new PictureButton();
			this.picAddOwner = new PictureButton();
			this.cboDefaultSupplier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.ultraLabel10 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel11 = new Infragistics.Win.Misc.UltraLabel();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.ultraLabel12 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel13 = new Infragistics.Win.Misc.UltraLabel();
			this.cboDefaultOwner = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			((System.ComponentModel.ISupportInitialize)(this.cboLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCategory)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultCostCentre)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultDepartment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numYears)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMonths)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboSupplier)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboOwner)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultSupplier)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultOwner)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(176, 20);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(256, 4);
			this.pictureBox2.TabIndex = 53;
			this.pictureBox2.TabStop = false;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(4, 12);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(170, 19);
			this.label3.TabIndex = 0;
			this.label3.Text = "Add or Delete a Location";
			// 
			// cboLocation
			// 
			this.cboLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboLocation.AutoComplete = true;
			this.cboLocation.Location = new System.Drawing.Point(236, 40);
			this.cboLocation.MaxLength = 50;
			this.cboLocation.Name = "cboLocation";
			this.cboLocation.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboLocation.TabIndex = 2;
			this.toolTip1.SetToolTip(this.cboLocation, "The name of the location to add or delete");
			this.cboLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboLocation_KeyPress);
			// 
			// picDeleteLocation
			// 
			this.picDeleteLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteLocation.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteLocation.Image")));
			this.picDeleteLocation.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteLocation.ImageDisabled")));
			this.picDeleteLocation.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteLocation.ImageMouseDown")));
			this.picDeleteLocation.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteLocation.ImageMouseOver")));
			this.picDeleteLocation.Location = new System.Drawing.Point(412, 38);
			this.picDeleteLocation.Name = "picDeleteLocation";
			this.picDeleteLocation.Size = new System.Drawing.Size(24, 24);
			this.picDeleteLocation.TabIndex = 4;
			this.picDeleteLocation.ToolTip = "Delete the location";
			this.picDeleteLocation.Click += new System.EventHandler(this.picDeleteLocation_Click);
			// 
			// picAddLocation
			// 
			this.picAddLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddLocation.Image = ((System.Drawing.Image)(resources.GetObject("picAddLocation.Image")));
			this.picAddLocation.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddLocation.ImageDisabled")));
			this.picAddLocation.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddLocation.ImageMouseDown")));
			this.picAddLocation.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddLocation.ImageMouseOver")));
			this.picAddLocation.Location = new System.Drawing.Point(384, 38);
			this.picAddLocation.Name = "picAddLocation";
			this.picAddLocation.Size = new System.Drawing.Size(24, 24);
			this.picAddLocation.TabIndex = 3;
			this.picAddLocation.ToolTip = "Add the location";
			this.picAddLocation.Click += new System.EventHandler(this.picAddLocation_Click);
			// 
			// lblCategory
			// 
			this.lblCategory.AutoSize = true;
			this.lblCategory.BackColor = System.Drawing.Color.Transparent;
			this.lblCategory.Location = new System.Drawing.Point(4, 44);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(180, 14);
			this.lblCategory.TabIndex = 1;
			this.lblCategory.Text = "Enter the location to add or delete :";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(196, 92);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(236, 4);
			this.pictureBox1.TabIndex = 59;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(4, 84);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(191, 19);
			this.label1.TabIndex = 5;
			this.label1.Text = "Add or Delete a Cost Center";
			// 
			// cboCostCentre
			// 
			this.cboCostCentre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboCostCentre.AutoComplete = true;
			this.cboCostCentre.Location = new System.Drawing.Point(236, 112);
			this.cboCostCentre.MaxLength = 50;
			this.cboCostCentre.Name = "cboCostCentre";
			this.cboCostCentre.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboCostCentre.TabIndex = 7;
			this.toolTip1.SetToolTip(this.cboCostCentre, "The name of the cost center to add or delete");
			this.cboCostCentre.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboCostCentre_KeyPress);
			// 
			// picDeleteCostCentre
			// 
			this.picDeleteCostCentre.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteCostCentre.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteCostCentre.Image")));
			this.picDeleteCostCentre.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteCostCentre.ImageDisabled")));
			this.picDeleteCostCentre.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteCostCentre.ImageMouseDown")));
			this.picDeleteCostCentre.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteCostCentre.ImageMouseOver")));
			this.picDeleteCostCentre.Location = new System.Drawing.Point(412, 110);
			this.picDeleteCostCentre.Name = "picDeleteCostCentre";
			this.picDeleteCostCentre.Size = new System.Drawing.Size(24, 24);
			this.picDeleteCostCentre.TabIndex = 9;
			this.picDeleteCostCentre.ToolTip = "Delete the cost center";
			this.picDeleteCostCentre.Click += new System.EventHandler(this.picDeleteCostCentre_Click);
			// 
			// picAddCostCentre
			// 
			this.picAddCostCentre.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddCostCentre.Image = ((System.Drawing.Image)(resources.GetObject("picAddCostCentre.Image")));
			this.picAddCostCentre.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddCostCentre.ImageDisabled")));
			this.picAddCostCentre.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddCostCentre.ImageMouseDown")));
			this.picAddCostCentre.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddCostCentre.ImageMouseOver")));
			this.picAddCostCentre.Location = new System.Drawing.Point(384, 110);
			this.picAddCostCentre.Name = "picAddCostCentre";
			this.picAddCostCentre.Size = new System.Drawing.Size(24, 24);
			this.picAddCostCentre.TabIndex = 8;
			this.picAddCostCentre.ToolTip = "Add the cost center";
			this.picAddCostCentre.Click += new System.EventHandler(this.picAddCostCentre_Click);
			// 
			// ultraLabel1
			// 
			this.ultraLabel1.AutoSize = true;
			this.ultraLabel1.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel1.Location = new System.Drawing.Point(4, 116);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(196, 14);
			this.ultraLabel1.TabIndex = 6;
			this.ultraLabel1.Text = "Enter the cost center to add or delete :";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(196, 164);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(236, 4);
			this.pictureBox3.TabIndex = 65;
			this.pictureBox3.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(4, 156);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(193, 19);
			this.label2.TabIndex = 10;
			this.label2.Text = "Add or Delete a Department";
			// 
			// cboDepartment
			// 
			this.cboDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDepartment.AutoComplete = true;
			this.cboDepartment.Location = new System.Drawing.Point(236, 184);
			this.cboDepartment.MaxLength = 50;
			this.cboDepartment.Name = "cboDepartment";
			this.cboDepartment.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDepartment.TabIndex = 12;
			this.toolTip1.SetToolTip(this.cboDepartment, "The name of the department to add or delete");
			this.cboDepartment.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDepartment_KeyPress);
			// 
			// picDeleteDepartment
			// 
			this.picDeleteDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteDepartment.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteDepartment.Image")));
			this.picDeleteDepartment.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteDepartment.ImageDisabled")));
			this.picDeleteDepartment.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteDepartment.ImageMouseDown")));
			this.picDeleteDepartment.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteDepartment.ImageMouseOver")));
			this.picDeleteDepartment.Location = new System.Drawing.Point(414, 182);
			this.picDeleteDepartment.Name = "picDeleteDepartment";
			this.picDeleteDepartment.Size = new System.Drawing.Size(24, 24);
			this.picDeleteDepartment.TabIndex = 14;
			this.picDeleteDepartment.ToolTip = "Delete the department";
			this.picDeleteDepartment.Click += new System.EventHandler(this.picDeleteDepartment_Click);
			// 
			// picAddDepartment
			// 
			this.picAddDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddDepartment.Image = ((System.Drawing.Image)(resources.GetObject("picAddDepartment.Image")));
			this.picAddDepartment.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddDepartment.ImageDisabled")));
			this.picAddDepartment.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddDepartment.ImageMouseDown")));
			this.picAddDepartment.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddDepartment.ImageMouseOver")));
			this.picAddDepartment.Location = new System.Drawing.Point(386, 182);
			this.picAddDepartment.Name = "picAddDepartment";
			this.picAddDepartment.Size = new System.Drawing.Size(24, 24);
			this.picAddDepartment.TabIndex = 13;
			this.picAddDepartment.ToolTip = "Add the department";
			this.picAddDepartment.Click += new System.EventHandler(this.picAddDepartment_Click);
			// 
			// ultraLabel2
			// 
			this.ultraLabel2.AutoSize = true;
			this.ultraLabel2.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel2.Location = new System.Drawing.Point(4, 188);
			this.ultraLabel2.Name = "ultraLabel2";
			this.ultraLabel2.Size = new System.Drawing.Size(198, 14);
			this.ultraLabel2.TabIndex = 11;
			this.ultraLabel2.Text = "Enter the department to add or delete :";
			// 
			// pictureBox4
			// 
			this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(228, 360);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(204, 4);
			this.pictureBox4.TabIndex = 71;
			this.pictureBox4.TabStop = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(4, 352);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(227, 19);
			this.label4.TabIndex = 15;
			this.label4.Text = "Add, Delete or Modify a Category";
			// 
			// cboCategory
			// 
			this.cboCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboCategory.AutoComplete = true;
			this.cboCategory.Location = new System.Drawing.Point(236, 380);
			this.cboCategory.MaxLength = 50;
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboCategory.TabIndex = 17;
			this.toolTip1.SetToolTip(this.cboCategory, "The name of the category to add, delete or modify");
			this.cboCategory.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboCategory_KeyPress);
			this.cboCategory.ValueChanged += new System.EventHandler(this.cboCategory_ValueChanged);
			// 
			// picDeleteCategory
			// 
			this.picDeleteCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteCategory.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteCategory.Image")));
			this.picDeleteCategory.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteCategory.ImageDisabled")));
			this.picDeleteCategory.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteCategory.ImageMouseDown")));
			this.picDeleteCategory.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteCategory.ImageMouseOver")));
			this.picDeleteCategory.Location = new System.Drawing.Point(414, 376);
			this.picDeleteCategory.Name = "picDeleteCategory";
			this.picDeleteCategory.Size = new System.Drawing.Size(24, 24);
			this.picDeleteCategory.TabIndex = 19;
			this.picDeleteCategory.ToolTip = "Delete the category";
			this.picDeleteCategory.Click += new System.EventHandler(this.picDeleteCategory_Click);
			// 
			// picAddCategory
			// 
			this.picAddCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddCategory.Image = ((System.Drawing.Image)(resources.GetObject("picAddCategory.Image")));
			this.picAddCategory.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddCategory.ImageDisabled")));
			this.picAddCategory.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddCategory.ImageMouseDown")));
			this.picAddCategory.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddCategory.ImageMouseOver")));
			this.picAddCategory.Location = new System.Drawing.Point(386, 376);
			this.picAddCategory.Name = "picAddCategory";
			this.picAddCategory.Size = new System.Drawing.Size(24, 24);
			this.picAddCategory.TabIndex = 18;
			this.picAddCategory.ToolTip = "Add or modify the category";
			this.picAddCategory.Click += new System.EventHandler(this.picAddCategory_Click);
			// 
			// ultraLabel3
			// 
			this.ultraLabel3.AutoSize = true;
			this.ultraLabel3.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel3.Location = new System.Drawing.Point(4, 384);
			this.ultraLabel3.Name = "ultraLabel3";
			this.ultraLabel3.Size = new System.Drawing.Size(224, 14);
			this.ultraLabel3.TabIndex = 16;
			this.ultraLabel3.Text = "Enter the category to add, delete or modify :";
			// 
			// cboDefaultLocation
			// 
			this.cboDefaultLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDefaultLocation.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboDefaultLocation.Location = new System.Drawing.Point(236, 408);
			this.cboDefaultLocation.Name = "cboDefaultLocation";
			this.cboDefaultLocation.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDefaultLocation.TabIndex = 21;
			this.toolTip1.SetToolTip(this.cboDefaultLocation, "The name of the location that is the default for this category");
			// 
			// cboDefaultCostCentre
			// 
			this.cboDefaultCostCentre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDefaultCostCentre.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboDefaultCostCentre.Location = new System.Drawing.Point(236, 436);
			this.cboDefaultCostCentre.Name = "cboDefaultCostCentre";
			this.cboDefaultCostCentre.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDefaultCostCentre.TabIndex = 23;
			this.toolTip1.SetToolTip(this.cboDefaultCostCentre, "The name of the cost center that is the default for this category");
			// 
			// cboDefaultDepartment
			// 
			this.cboDefaultDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDefaultDepartment.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboDefaultDepartment.Location = new System.Drawing.Point(236, 464);
			this.cboDefaultDepartment.Name = "cboDefaultDepartment";
			this.cboDefaultDepartment.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboDefaultDepartment.TabIndex = 25;
			this.toolTip1.SetToolTip(this.cboDefaultDepartment, "The name of the department that is the default for this category");
			// 
			// ultraLabel4
			// 
			this.ultraLabel4.AutoSize = true;
			this.ultraLabel4.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel4.Location = new System.Drawing.Point(4, 412);
			this.ultraLabel4.Name = "ultraLabel4";
			this.ultraLabel4.Size = new System.Drawing.Size(140, 14);
			this.ultraLabel4.TabIndex = 20;
			this.ultraLabel4.Text = "Select the default location :";
			// 
			// ultraLabel5
			// 
			this.ultraLabel5.AutoSize = true;
			this.ultraLabel5.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel5.Location = new System.Drawing.Point(4, 440);
			this.ultraLabel5.Name = "ultraLabel5";
			this.ultraLabel5.Size = new System.Drawing.Size(156, 14);
			this.ultraLabel5.TabIndex = 22;
			this.ultraLabel5.Text = "Select the default cost center :";
			// 
			// ultraLabel6
			// 
			this.ultraLabel6.AutoSize = true;
			this.ultraLabel6.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel6.Location = new System.Drawing.Point(4, 468);
			this.ultraLabel6.Name = "ultraLabel6";
			this.ultraLabel6.Size = new System.Drawing.Size(158, 14);
			this.ultraLabel6.TabIndex = 24;
			this.ultraLabel6.Text = "Select the default department :";
			// 
			// ultraLabel7
			// 
			this.ultraLabel7.AutoSize = true;
			this.ultraLabel7.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel7.Location = new System.Drawing.Point(4, 552);
			this.ultraLabel7.Name = "ultraLabel7";
			this.ultraLabel7.Size = new System.Drawing.Size(160, 14);
			this.ultraLabel7.TabIndex = 26;
			this.ultraLabel7.Text = "Select the depreciation period :";
			// 
			// ultraLabel8
			// 
			this.ultraLabel8.AutoSize = true;
			this.ultraLabel8.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel8.Location = new System.Drawing.Point(288, 552);
			this.ultraLabel8.Name = "ultraLabel8";
			this.ultraLabel8.Size = new System.Drawing.Size(34, 14);
			this.ultraLabel8.TabIndex = 28;
			this.ultraLabel8.Text = "Years";
			// 
			// ultraLabel9
			// 
			this.ultraLabel9.AutoSize = true;
			this.ultraLabel9.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel9.Location = new System.Drawing.Point(384, 552);
			this.ultraLabel9.Name = "ultraLabel9";
			this.ultraLabel9.Size = new System.Drawing.Size(41, 14);
			this.ultraLabel9.TabIndex = 30;
			this.ultraLabel9.Text = "Months";
			// 
			// numYears
			// 
			this.numYears.Location = new System.Drawing.Point(236, 548);
			this.numYears.MaskInput = "nn";
			this.numYears.MaxValue = 99;
			this.numYears.MinValue = 0;
			this.numYears.Name = "numYears";
			this.numYears.PromptChar = ' ';
			this.numYears.Size = new System.Drawing.Size(48, 21);
			this.numYears.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.numYears.SpinWrap = true;
			this.numYears.TabIndex = 27;
			this.toolTip1.SetToolTip(this.numYears, "The number of years over which to depreciate assets in this category");
			this.numYears.Value = 5;
			// 
			// numMonths
			// 
			this.numMonths.Location = new System.Drawing.Point(332, 548);
			this.numMonths.MaskInput = "nn";
			this.numMonths.MaxValue = 11;
			this.numMonths.MinValue = 0;
			this.numMonths.Name = "numMonths";
			this.numMonths.PromptChar = ' ';
			this.numMonths.Size = new System.Drawing.Size(48, 21);
			this.numMonths.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.numMonths.SpinWrap = true;
			this.numMonths.TabIndex = 29;
			this.toolTip1.SetToolTip(this.numMonths, "The number of months over which to depreciate assets in this category");
			// 
			// cboSupplier
			// 
			this.cboSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboSupplier.AutoComplete = true;
			this.cboSupplier.Location = new System.Drawing.Point(236, 252);
			this.cboSupplier.MaxLength = 50;
			this.cboSupplier.Name = "cboSupplier";
			this.cboSupplier.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboSupplier.TabIndex = 74;
			this.toolTip1.SetToolTip(this.cboSupplier, "The name of the supplier to add or delete");
			this.cboSupplier.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSupplier_KeyPress);
			// 
			// picDeleteSupplier
			// 
			this.picDeleteSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteSupplier.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteSupplier.Image")));
			this.picDeleteSupplier.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteSupplier.ImageDisabled")));
			this.picDeleteSupplier.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteSupplier.ImageMouseDown")));
			this.picDeleteSupplier.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteSupplier.ImageMouseOver")));
			this.picDeleteSupplier.Location = new System.Drawing.Point(416, 248);
			this.picDeleteSupplier.Name = "picDeleteSupplier";
			this.picDeleteSupplier.Size = new System.Drawing.Size(24, 24);
			this.picDeleteSupplier.TabIndex = 76;
			this.picDeleteSupplier.ToolTip = "";
			this.toolTip1.SetToolTip(this.picDeleteSupplier, "Delete the department");
			this.picDeleteSupplier.Click += new System.EventHandler(this.picDeleteSupplier_Click);
			// 
			// picAddSupplier
			// 
			this.picAddSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddSupplier.Image = ((System.Drawing.Image)(resources.GetObject("picAddSupplier.Image")));
			this.picAddSupplier.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddSupplier.ImageDisabled")));
			this.picAddSupplier.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddSupplier.ImageMouseDown")));
			this.picAddSupplier.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddSupplier.ImageMouseOver")));
			this.picAddSupplier.Location = new System.Drawing.Point(388, 248);
			this.picAddSupplier.Name = "picAddSupplier";
			this.picAddSupplier.Size = new System.Drawing.Size(24, 24);
			this.picAddSupplier.TabIndex = 75;
			this.picAddSupplier.ToolTip = "";
			this.toolTip1.SetToolTip(this.picAddSupplier, "Add the supplier");
			this.picAddSupplier.Click += new System.EventHandler(this.picAddSupplier_Click);
			// 
			// cboOwner
			// 
			this.cboOwner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboOwner.AutoComplete = true;
			this.cboOwner.Location = new System.Drawing.Point(236, 320);
			this.cboOwner.MaxLength = 50;
			this.cboOwner.Name = "cboOwner";
			this.cboOwner.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboOwner.TabIndex = 82;
			this.toolTip1.SetToolTip(this.cboOwner, "The name of the supplier to add or delete");
			this.cboOwner.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboOwner_KeyPress);
			// 
			// picDeleteOwner
			// 
			this.picDeleteOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picDeleteOwner.Image = ((System.Drawing.Image)(resources.GetObject("picDeleteOwner.Image")));
			this.picDeleteOwner.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picDeleteOwner.ImageDisabled")));
			this.picDeleteOwner.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picDeleteOwner.ImageMouseDown")));
			this.picDeleteOwner.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picDeleteOwner.ImageMouseOver")));
			this.picDeleteOwner.Location = new System.Drawing.Point(416, 316);
			this.picDeleteOwner.Name = "picDeleteOwner";
			this.picDeleteOwner.Size = new System.Drawing.Size(24, 24);
			this.picDeleteOwner.TabIndex = 84;
			this.picDeleteOwner.ToolTip = "";
			this.toolTip1.SetToolTip(this.picDeleteOwner, "Delete the department");
			this.picDeleteOwner.Click += new System.EventHandler(this.picDeleteOwner_Click);
			// 
			// picAddOwner
			// 
			this.picAddOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.picAddOwner.Image = ((System.Drawing.Image)(resources.GetObject("picAddOwner.Image")));
			this.picAddOwner.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picAddOwner.ImageDisabled")));
			this.picAddOwner.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picAddOwner.ImageMouseDown")));
			this.picAddOwner.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picAddOwner.ImageMouseOver")));
			this.picAddOwner.Location = new System.Drawing.Point(388, 316);
			this.picAddOwner.Name = "picAddOwner";
			this.picAddOwner.Size = new System.Drawing.Size(24, 24);
			this.picAddOwner.TabIndex = 83;
			this.picAddOwner.ToolTip = "";
			this.toolTip1.SetToolTip(this.picAddOwner, "Add the supplier");
			this.picAddOwner.Click += new System.EventHandler(this.picAddOwner_Click);
			// 
			// cboDefaultSupplier
			// 
			this.cboDefaultSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDefaultSupplier.Location = new System.Drawing.Point(236, 492);
			this.cboDefaultSupplier.Name = "cboDefaultSupplier";
			this.cboDefaultSupplier.TabIndex = 79;
			// 
			// pictureBox5
			// 
			this.pictureBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
			this.pictureBox5.Location = new System.Drawing.Point(96, 232);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(336, 4);
			this.pictureBox5.TabIndex = 77;
			this.pictureBox5.TabStop = false;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(4, 224);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(168, 19);
			this.label5.TabIndex = 72;
			this.label5.Text = "Add or Delete a Supplier";
			// 
			// ultraLabel10
			// 
			this.ultraLabel10.AutoSize = true;
			this.ultraLabel10.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel10.Location = new System.Drawing.Point(4, 256);
			this.ultraLabel10.Name = "ultraLabel10";
			this.ultraLabel10.Size = new System.Drawing.Size(180, 14);
			this.ultraLabel10.TabIndex = 73;
			this.ultraLabel10.Text = "Enter the supplier to add or delete :";
			// 
			// ultraLabel11
			// 
			this.ultraLabel11.AutoSize = true;
			this.ultraLabel11.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel11.Location = new System.Drawing.Point(4, 496);
			this.ultraLabel11.Name = "ultraLabel11";
			this.ultraLabel11.Size = new System.Drawing.Size(141, 14);
			this.ultraLabel11.TabIndex = 78;
			this.ultraLabel11.Text = "Select the default supplier :";
			// 
			// pictureBox6
			// 
			this.pictureBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
			this.pictureBox6.Location = new System.Drawing.Point(124, 300);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(308, 4);
			this.pictureBox6.TabIndex = 85;
			this.pictureBox6.TabStop = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(4, 292);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(165, 19);
			this.label6.TabIndex = 80;
			this.label6.Text = "Add or Delete an Owner";
			// 
			// ultraLabel12
			// 
			this.ultraLabel12.AutoSize = true;
			this.ultraLabel12.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel12.Location = new System.Drawing.Point(4, 324);
			this.ultraLabel12.Name = "ultraLabel12";
			this.ultraLabel12.Size = new System.Drawing.Size(171, 14);
			this.ultraLabel12.TabIndex = 81;
			this.ultraLabel12.Text = "Enter the owner to add or delete :";
			// 
			// ultraLabel13
			// 
			this.ultraLabel13.AutoSize = true;
			this.ultraLabel13.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabel13.Location = new System.Drawing.Point(4, 524);
			this.ultraLabel13.Name = "ultraLabel13";
			this.ultraLabel13.Size = new System.Drawing.Size(132, 14);
			this.ultraLabel13.TabIndex = 86;
			this.ultraLabel13.Text = "Select the default owner :";
			// 
			// cboDefaultOwner
			// 
			this.cboDefaultOwner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboDefaultOwner.Location = new System.Drawing.Point(236, 520);
			this.cboDefaultOwner.Name = "cboDefaultOwner";
			this.cboDefaultOwner.TabIndex = 87;
			// 
			// ucSetup
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.ultraLabel13);
			this.Controls.Add(this.cboDefaultOwner);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.cboOwner);
			this.Controls.Add(this.picDeleteOwner);
			this.Controls.Add(this.picAddOwner);
			this.Controls.Add(this.ultraLabel12);
			this.Controls.Add(this.ultraLabel11);
			this.Controls.Add(this.cboDefaultSupplier);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cboSupplier);
			this.Controls.Add(this.picDeleteSupplier);
			this.Controls.Add(this.picAddSupplier);
			this.Controls.Add(this.ultraLabel10);
			this.Controls.Add(this.numMonths);
			this.Controls.Add(this.numYears);
			this.Controls.Add(this.ultraLabel9);
			this.Controls.Add(this.ultraLabel8);
			this.Controls.Add(this.ultraLabel7);
			this.Controls.Add(this.ultraLabel6);
			this.Controls.Add(this.ultraLabel5);
			this.Controls.Add(this.ultraLabel4);
			this.Controls.Add(this.cboDefaultDepartment);
			this.Controls.Add(this.cboDefaultCostCentre);
			this.Controls.Add(this.cboDefaultLocation);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cboCategory);
			this.Controls.Add(this.picDeleteCategory);
			this.Controls.Add(this.picAddCategory);
			this.Controls.Add(this.ultraLabel3);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cboDepartment);
			this.Controls.Add(this.picDeleteDepartment);
			this.Controls.Add(this.picAddDepartment);
			this.Controls.Add(this.ultraLabel2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cboCostCentre);
			this.Controls.Add(this.picDeleteCostCentre);
			this.Controls.Add(this.picAddCostCentre);
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cboLocation);
			this.Controls.Add(this.picDeleteLocation);
			this.Controls.Add(this.picAddLocation);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.pictureBox5);
			this.Controls.Add(this.pictureBox6);
			this.Name = "ucSetup";
			this.Size = new System.Drawing.Size(444, 588);
			this.Load += new System.EventHandler(this.ucSetup_Load);
			((System.ComponentModel.ISupportInitialize)(this.cboLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCostCentre)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDepartment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCategory)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultCostCentre)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultDepartment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numYears)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMonths)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboSupplier)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboOwner)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultSupplier)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDefaultOwner)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Creates a location from the typed name. It rejects a blank name or one already present,
		/// then adds the new entry to both location combos without reloading the page.
		/// </summary>
		private void picAddLocation_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is put back in the finally block on every path, including the early
			// returns.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tLocation = cboLocation.Text.Trim();
				// Trim first, so a name of spaces only counts as empty and stored names never
				// carry leading or trailing blanks.
				if (tLocation.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a location name", "No location name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboLocation.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allLoc = galteNex.Database.GetLocationsKeyedByName();
				// The lookup uses the upper-cased name; for example, "Store" is checked under
				// "STORE".
				if (allLoc.ContainsKey(tLocation.ToUpper()))
				{
					iQMessageBox.Show(this, "A location already exists with this name", "Location exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboLocation.Focus();
					return;
				}

				// CreateLocation only reports success or failure, so the new ID has to be read
				// back afterwards.
				if (galteNex.Database.CreateLocation(tLocation))
				{
					// Marks locations as changed, then removes the Locations entry from
					// m_hashChanged.
					SetDataChanged(DataChangeTypes.Locations);
					m_hashChanged.Remove(DataChangeTypes.Locations);

					iQMessageBox.Show(this, "Location created successfully", "Location created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// Re-reads the name map because it is the only way shown to get the ID the
					// database assigned.
					allLoc = galteNex.Database.GetLocationsKeyedByName();

					// If the re-read map has no entry for the name, the cast yields null and
					// reading ID throws; that is the NullReferenceException branch below.
					long tLocationID = ((galteNexDatabase.Location)allLoc[tLocation.ToUpper()]).ID;
					// The new item goes straight into the list, which sorts itself ascending, and
					// is selected so the user sees what was added.
					cboLocation.Items.Add(tLocationID, tLocation);
					cboLocation.Value = tLocationID;

					// The default box's selection is read before the add and written back after
					// it, so the default shown for the category being edited stays as it was.
					object tDefValue = cboDefaultLocation.Value;
					cboDefaultLocation.Items.Add(tLocationID, tLocation);
					cboDefaultLocation.Value = tDefValue;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create location", "Create location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				// A NullReferenceException gets the plain failure text, while any other exception
				// has its Message appended.
				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create location", "Create location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create location: " + ex.Message, "Create location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Deletes the location named in the box after checking that it exists and is not ID 0. It
		/// then reloads every list and restores the selections of the other edit boxes.
		/// </summary>
		private void picDeleteLocation_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tLocation = cboLocation.Text.Trim();
				if (tLocation.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a location name", "No location name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboLocation.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allLoc = galteNex.Database.GetLocationsKeyedByName();
				// The name must match an existing entry under its upper-cased form; a name that is
				// not found stops here with a message.
				if (!allLoc.ContainsKey(tLocation.ToUpper()))
				{
					iQMessageBox.Show(this, "A location does not exist with this name", "Location does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboLocation.Focus();
					return;	
				}
				
				long tLocationID = ((galteNexDatabase.Location)allLoc[tLocation.ToUpper()]).ID;

				// ID 0 is refused here as well, in case the 'Unknown' name is typed by hand, since
				// it is never in the editable list.
				if (tLocationID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' location", "Unknown Location", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboLocation.Focus();
					return;
				}

				if (galteNex.Database.DeleteLocation(tLocationID))
				{
					SetDataChanged(DataChangeTypes.Locations);
					// Assets is flagged too, because deleting a location can affect assets that
					// refer to it.
					SetDataChanged(DataChangeTypes.Assets);		
					m_hashChanged.Remove(DataChangeTypes.Locations);

					iQMessageBox.Show(this, "Location deleted successfully", "Location deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// Blanked before the values are saved, so the location box is not among those
					// restored.
					cboLocation.Clear();

					// Keep current values
					object tValueCC = cboCostCentre.Value;
					object tValueDept = cboDepartment.Value;
					object tValueCategory = cboCategory.Value;
					object tValueSupp = cboSupplier.Value;
					object tValueOwn = cboOwner.Value;

					// RefreshDetails blanks every edit box and clears m_hashChanged entirely,
					// which includes the entry removed just above.
					RefreshDetails();
					
					// Saved values are written back after the reload; cboCategory's saved value is
					// a Category object from the previous load.
					cboCostCentre.Value = tValueCC;
					cboDepartment.Value = tValueDept;
					cboCategory.Value = tValueCategory;
					cboSupplier.Value = tValueSupp;
					cboOwner.Value = tValueOwn;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete location", "Delete location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete location", "Delete location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete location: " + ex.Message, "Delete location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}

		/// <summary>
		/// Same flow as picAddLocation_Click for cost centres: trimmed and case-folded duplicate
		/// check, create, read back the new ID, add it to both combos and keep the default
		/// selection.
		/// </summary>
		private void picAddCostCentre_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tCostCentre = cboCostCentre.Text.Trim();
				if (tCostCentre.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a cost center name", "No Cost Center name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCostCentre.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCC = galteNex.Database.GetCostCentresKeyedByName();
				if (allCC.ContainsKey(tCostCentre.ToUpper()))
				{
					iQMessageBox.Show(this, "A cost center already exists with this name", "Cost Center exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCostCentre.Focus();
					return;
				}

				// On failure without an exception, only the message is shown and the combos are
				// left untouched.
				if (galteNex.Database.CreateCostCentre(tCostCentre))
				{
					SetDataChanged(DataChangeTypes.CostCentres);
					m_hashChanged.Remove(DataChangeTypes.CostCentres);

					iQMessageBox.Show(this, "Cost center created successfully", "Cost Center created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					allCC = galteNex.Database.GetCostCentresKeyedByName();

					// A missing entry in the re-read map leads to the NullReferenceException
					// branch.
					long tCostCentreID = ((galteNexDatabase.CostCentre)allCC[tCostCentre.ToUpper()]).ID;
					cboCostCentre.Items.Add(tCostCentreID, tCostCentre);
					cboCostCentre.Value = tCostCentreID;

					object tDefValue = cboDefaultCostCentre.Value;
					cboDefaultCostCentre.Items.Add(tCostCentreID, tCostCentre);
					cboDefaultCostCentre.Value = tDefValue;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create cost center", "Create Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create cost center", "Create Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create cost center: " + ex.Message, "Create Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as picDeleteLocation_Click for cost centres: existence check, ID 0 refused,
		/// delete, flag CostCentres and Assets, reload and restore.
		/// </summary>
		private void picDeleteCostCentre_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tCostCentre = cboCostCentre.Text.Trim();
				if (tCostCentre.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a cost center name", "No Cost Center name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCostCentre.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCC = galteNex.Database.GetCostCentresKeyedByName();
				if (!allCC.ContainsKey(tCostCentre.ToUpper()))
				{
					iQMessageBox.Show(this, "A cost center does not exist with this name", "Cost Center does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboCostCentre.Focus();
					return;	
				}
				
				long tCostCentreID = ((galteNexDatabase.CostCentre)allCC[tCostCentre.ToUpper()]).ID;
				if (tCostCentreID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' cost center", "Unknown Cost Center", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboCostCentre.Focus();
					return;
				}

				if (galteNex.Database.DeleteCostCentre(tCostCentreID))
				{
					SetDataChanged(DataChangeTypes.CostCentres);
					SetDataChanged(DataChangeTypes.Assets);
					m_hashChanged.Remove(DataChangeTypes.CostCentres);

					iQMessageBox.Show(this, "Cost center deleted successfully", "Cost Center deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// The cost centre box is blanked and not restored. Location is not saved
					// either, so it stays blank after RefreshDetails.
					cboCostCentre.Clear();
					
					// Keep current values
					object tValueDept = cboDepartment.Value;
					object tValueCategory = cboCategory.Value;
					object tValueSupp = cboSupplier.Value;
					object tValueOwn = cboOwner.Value;

					RefreshDetails();

					cboDepartment.Value = tValueDept;
					cboCategory.Value = tValueCategory;
					cboSupplier.Value = tValueSupp;
					cboOwner.Value = tValueOwn;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete cost center", "Delete Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete cost center", "Delete Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete cost center: " + ex.Message, "Delete Cost Center failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}

		/// <summary>
		/// Same flow as picAddLocation_Click for departments.
		/// </summary>
		private void picAddDepartment_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tDepartment = cboDepartment.Text.Trim();
				if (tDepartment.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a department name", "No department name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboDepartment.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allDept = galteNex.Database.GetDepartmentsKeyedByName();
				if (allDept.ContainsKey(tDepartment.ToUpper()))
				{
					iQMessageBox.Show(this, "A department already exists with this name", "Department exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboDepartment.Focus();
					return;
				}

				if (galteNex.Database.CreateDepartment(tDepartment))
				{
					SetDataChanged(DataChangeTypes.Departments);
					m_hashChanged.Remove(DataChangeTypes.Departments);

					iQMessageBox.Show(this, "Department created successfully", "Department created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					allDept = galteNex.Database.GetDepartmentsKeyedByName();

					// Reading ID from a missing map entry throws NullReferenceException, which
					// gives the plain failure message.
					long tDepartmentID = ((galteNexDatabase.Department)allDept[tDepartment.ToUpper()]).ID;
					cboDepartment.Items.Add(tDepartmentID, tDepartment);
					cboDepartment.Value = tDepartmentID;

					// The default department selection is carried across the add.
					object tDefValue = cboDefaultDepartment.Value;
					cboDefaultDepartment.Items.Add(tDepartmentID, tDepartment);
					cboDefaultDepartment.Value = tDefValue;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create department", "Create department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create department", "Create department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create department: " + ex.Message, "Create department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as picDeleteLocation_Click for departments.
		/// </summary>
		private void picDeleteDepartment_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tDepartment = cboDepartment.Text.Trim();
				if (tDepartment.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a department name", "No department name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboDepartment.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allDept = galteNex.Database.GetDepartmentsKeyedByName();
				if (!allDept.ContainsKey(tDepartment.ToUpper()))
				{
					iQMessageBox.Show(this, "A department does not exist with this name", "Department does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboDepartment.Focus();
					return;	
				}
				
				long tDepartmentID = ((galteNexDatabase.Department)allDept[tDepartment.ToUpper()]).ID;
				if (tDepartmentID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' department", "Unknown Department", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboDepartment.Focus();
					return;
				}

				if (galteNex.Database.DeleteDepartment(tDepartmentID))
				{
					SetDataChanged(DataChangeTypes.Departments);
					SetDataChanged(DataChangeTypes.Assets);
					m_hashChanged.Remove(DataChangeTypes.Departments);

					iQMessageBox.Show(this, "Department deleted successfully", "Department deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// Only the cost centre, category, supplier and owner boxes are restored below;
					// the location box stays blank after RefreshDetails.
					cboDepartment.Clear();
					
					// Keep current values
					object tValueCC = cboCostCentre.Value;
					object tValueCategory = cboCategory.Value;
					object tValueSupp = cboSupplier.Value;
					object tValueOwn = cboOwner.Value;

					RefreshDetails();
					
					cboCostCentre.Value = tValueCC;
					cboCategory.Value = tValueCategory;
					cboSupplier.Value = tValueSupp;
					cboOwner.Value = tValueOwn;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete department", "Delete department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete department", "Delete department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete department: " + ex.Message, "Delete department failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}

		/// <summary>
		/// Loads the chosen category's stored defaults into the default combos and splits its
		/// period into years and months. Typed text that matches no item leaves SelectedItem null,
		/// so nothing is changed.
		/// </summary>
		private void cboCategory_ValueChanged(object sender, System.EventArgs e)
		{
			if (cboCategory.SelectedItem != null)
			{
				// Works because RefreshCategories stores Category objects as data values; the cast
				// would fail if IDs were stored instead.
				galteNexDatabase.Category tCat = (galteNexDatabase.Category)cboCategory.SelectedItem.DataValue;
				cboDefaultLocation.Value = tCat.DefaultLocationID;
				cboDefaultCostCentre.Value = tCat.DefaultCostCentreID;
				cboDefaultDepartment.Value = tCat.DefaultDepartmentID;
				cboDefaultSupplier.Value = tCat.DefaultSupplierID;
				cboDefaultOwner.Value = tCat.DefaultOwnerID;
				// Integer division and remainder split the total; for example, 30 months shows as
				// 2 years and 6 months.
				numYears.Value = tCat.DepreciationMonths / 12;
				numMonths.Value = tCat.DepreciationMonths % 12;
			}
		}

		/// <summary>
		/// Saves the category editor. If the typed name matches an existing category it is
		/// modified, otherwise a new category is created. Both paths read the same defaults and
		/// period from the editor.
		/// </summary>
		private void picAddCategory_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tCategory = cboCategory.Text.Trim();
				if (tCategory.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a category name", "No category name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCategory.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCa = galteNex.Database.GetCategoriesKeyedByName();
				// The match is case-folded, so typing "tools" finds "TOOLS" and takes the modify
				// path.
				if (allCa.ContainsKey(tCategory.ToUpper()))
				{
					// Modify
					galteNexDatabase.Category tCat = (galteNexDatabase.Category)allCa[tCategory.ToUpper()];
					// The name is overwritten with the text as typed, so a change of letter case
					// alone is saved.
					tCat.Name = tCategory;
					// The period is stored as a total of months; for example, 3 years and 4 months
					// gives 3 * 12 + 4 = 40.
					tCat.DepreciationMonths = ((int)numYears.Value * 12) + (int)numMonths.Value;
					// Each default Value is unboxed to long; if a default box has no value, the
					// unboxing throws NullReferenceException and the plain failure message is
					// shown.
					tCat.DefaultLocationID = (long)cboDefaultLocation.Value;
					tCat.DefaultCostCentreID = (long)cboDefaultCostCentre.Value;
					tCat.DefaultDepartmentID = (long)cboDefaultDepartment.Value;
					tCat.DefaultSupplierID = (long)cboDefaultSupplier.Value;
					tCat.DefaultOwnerID = (long)cboDefaultOwner.Value;

					if (galteNex.Database.ModifyCategory(tCat))
					{
						SetDataChanged(DataChangeTypes.Categories);
						m_hashChanged.Remove(DataChangeTypes.Categories);
						
						iQMessageBox.Show(this, "Category modified successfully", "Category modified", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
						// The refresh blanks the category box and resets the defaults and the
						// period, so the modified category is no longer shown as selected.
						RefreshCategories();
					}
					else
					{
						iQMessageBox.Show(this, "Failed to modify category", "Create category failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
				}
				else
				{
					// Create
					galteNexDatabase.Category tCat = new galteNexDatabase.Category();
					// Same field mapping as the modify path, applied to a new Category object.
					tCat.Name = tCategory;
					tCat.DepreciationMonths = ((int)numYears.Value * 12) + (int)numMonths.Value;
					tCat.DefaultLocationID = (long)cboDefaultLocation.Value;
					tCat.DefaultCostCentreID = (long)cboDefaultCostCentre.Value;
					tCat.DefaultDepartmentID = (long)cboDefaultDepartment.Value;
					tCat.DefaultSupplierID = (long)cboDefaultSupplier.Value;
					tCat.DefaultOwnerID = (long)cboDefaultOwner.Value;

					if (galteNex.Database.CreateCategory(tCat))
					{
						SetDataChanged(DataChangeTypes.Categories);
						m_hashChanged.Remove(DataChangeTypes.Categories);
						
						iQMessageBox.Show(this, "Category created successfully", "Category created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
						RefreshCategories();
						// Puts the typed name back into the box after RefreshCategories blanked
						// it.
						cboCategory.Text = tCategory;
					}
					else
					{
						iQMessageBox.Show(this, "Failed to create category", "Create category failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create category", "Create location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create category: " + ex.Message, "Create location failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Deletes the named category after the usual checks, flags Categories and Assets, then
		/// reloads everything and restores the other edit boxes.
		/// </summary>
		private void picDeleteCategory_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tCategory = cboCategory.Text.Trim();
				if (tCategory.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a category name", "No category name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCategory.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCa = galteNex.Database.GetCategoriesKeyedByName();
				if (!allCa.ContainsKey(tCategory.ToUpper()))
				{
					iQMessageBox.Show(this, "A category does not exist with this name", "Category does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboCategory.Focus();
					return;	
				}
				
				long tCategoryID = ((galteNexDatabase.Category)allCa[tCategory.ToUpper()]).ID;
				// The ID 0 category cannot be removed; it is checked by ID, not by name.
				if (tCategoryID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' category", "Unknown Category", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboCategory.Focus();
					return;
				}

				if (galteNex.Database.DeleteCategory(tCategoryID))
				{
					SetDataChanged(DataChangeTypes.Categories);
					SetDataChanged(DataChangeTypes.Assets);
					m_hashChanged.Remove(DataChangeTypes.Categories);

					iQMessageBox.Show(this, "Category deleted successfully", "Category deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboCategory.Clear();

					// Location is saved here because only cboCategory was blanked before the
					// reload.
					object tValueLoc = cboLocation.Value;
					object tValueCC = cboCostCentre.Value;
					object tValueDept = cboDepartment.Value;
					object tValueSupp = cboSupplier.Value;
					object tValueOwn = cboOwner.Value;

					RefreshDetails();

					cboLocation.Value = tValueLoc;
					cboCostCentre.Value = tValueCC;
					cboDepartment.Value = tValueDept;
					cboSupplier.Value = tValueSupp;
					cboOwner.Value = tValueOwn;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete category", "Delete category failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete category", "Delete category failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete category: " + ex.Message, "Delete category failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}
		
		/// <summary>
		/// Same flow as picAddLocation_Click for suppliers; the default supplier selection is
		/// carried across the add.
		/// </summary>
		private void picAddSupplier_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tSupplier = cboSupplier.Text.Trim();
				if (tSupplier.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a supplier name", "No supplier name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboSupplier.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCon = galteNex.Database.GetSuppliersKeyedByName();
				if (allCon.ContainsKey(tSupplier.ToUpper()))
				{
					iQMessageBox.Show(this, "A supplier already exists with this name", "Supplier exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboSupplier.Focus();
					return;
				}

				if (galteNex.Database.CreateSupplier(tSupplier))
				{
					SetDataChanged(DataChangeTypes.Suppliers);
					m_hashChanged.Remove(DataChangeTypes.Suppliers);

					iQMessageBox.Show(this, "Supplier created successfully", "Supplier created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					allCon = galteNex.Database.GetSuppliersKeyedByName();

					// A missing entry in the re-read map throws when ID is read, which leads to
					// the NullReferenceException branch.
					long tSupplierID = ((galteNexDatabase.Supplier)allCon[tSupplier.ToUpper()]).ID;
					cboSupplier.Items.Add(tSupplierID, tSupplier);
					cboSupplier.Value = tSupplierID;

					object tDefValue = cboDefaultSupplier.Value;
					cboDefaultSupplier.Items.Add(tSupplierID, tSupplier);
					cboDefaultSupplier.Value = tDefValue;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create supplier", "Create supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create supplier", "Create supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create supplier: " + ex.Message, "Create supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as picDeleteLocation_Click for suppliers.
		/// </summary>
		private void picDeleteSupplier_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tSupplier = cboSupplier.Text.Trim();
				if (tSupplier.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a supplier name", "No supplier name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboSupplier.Focus();
					return;
				}

				solvoDor.Collections.Hashlist allCo = galteNex.Database.GetSuppliersKeyedByName();
				if (!allCo.ContainsKey(tSupplier.ToUpper()))
				{
					iQMessageBox.Show(this, "A supplier does not exist with this name", "supplier does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboSupplier.Focus();
					return;	
				}
				
				long tSupplierID = ((galteNexDatabase.Supplier)allCo[tSupplier.ToUpper()]).ID;
				if (tSupplierID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' supplier", "Unknown Supplier", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboSupplier.Focus();
					return;
				}

				if (galteNex.Database.DeleteSupplier(tSupplierID))
				{
					SetDataChanged(DataChangeTypes.Suppliers);
					SetDataChanged(DataChangeTypes.Assets);
					m_hashChanged.Remove(DataChangeTypes.Suppliers);

					iQMessageBox.Show(this, "Supplier deleted successfully", "Supplier deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// Location, cost centre, department and category are restored below; the owner
					// box is not saved, so it stays blank after RefreshDetails.
					cboSupplier.Clear();
					
					// Keep current values
					object tValueLoc = cboLocation.Value;
					object tValueCC = cboCostCentre.Value;
					object tValueDept = cboDepartment.Value;
					object tValueCategory = cboCategory.Value;
					
					RefreshDetails();

					cboLocation.Value = tValueLoc;
					cboCostCentre.Value = tValueCC;
					cboDepartment.Value = tValueDept;
					cboCategory.Value = tValueCategory;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete supplier", "Delete supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete supplier", "Delete supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete supplier: " + ex.Message, "Delete supplier failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}

		/// <summary>
		/// Same flow as picAddLocation_Click for owners, except that the name map comes back as a
		/// Hashtable.
		/// </summary>
		private void picAddOwner_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tOwner = cboOwner.Text.Trim();
				if (tOwner.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a owner name", "No owner name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboOwner.Focus();
					return;
				}

				// Hashtable.ContainsKey and the indexer are used with the upper-cased name; a
				// missing key in the indexer returns null.
				System.Collections.Hashtable allOwn = galteNex.Database.GetOwnersKeyedByName();
				if (allOwn.ContainsKey(tOwner.ToUpper()))
				{
					iQMessageBox.Show(this, "A owner already exists with this name", "Owner exists", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboOwner.Focus();
					return;
				}

				if (galteNex.Database.CreateOwner(tOwner))
				{
					SetDataChanged(DataChangeTypes.Owners);
					m_hashChanged.Remove(DataChangeTypes.Owners);

					iQMessageBox.Show(this, "Owner created successfully", "Owner created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					allOwn = galteNex.Database.GetOwnersKeyedByName();

					// If the key is missing, the null cast makes reading ID throw
					// NullReferenceException.
					long tOwnerID = ((galteNexDatabase.Owner)allOwn[tOwner.ToUpper()]).ID;
					cboOwner.Items.Add(tOwnerID, tOwner);
					cboOwner.Value = tOwnerID;

					object tDefValue = cboDefaultOwner.Value;
					cboDefaultOwner.Items.Add(tOwnerID, tOwner);
					cboDefaultOwner.Value = tDefValue;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create owner", "Create owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to create owner", "Create owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to create owner: " + ex.Message, "Create owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as picDeleteLocation_Click for owners.
		/// </summary>
		private void picDeleteOwner_Click(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				string tOwner = cboOwner.Text.Trim();
				if (tOwner.Length == 0)
				{
					iQMessageBox.Show(this, "Please enter a owner name", "No owner name", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					cboOwner.Focus();
					return;
				}

				System.Collections.Hashtable allOwn = galteNex.Database.GetOwnersKeyedByName();
				if (!allOwn.ContainsKey(tOwner.ToUpper()))
				{
					iQMessageBox.Show(this, "A owner does not exist with this name", "owner does not exist", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboOwner.Focus();
					return;	
				}
				
				long tOwnerID = ((galteNexDatabase.Owner)allOwn[tOwner.ToUpper()]).ID;
				if (tOwnerID == 0)
				{
					iQMessageBox.Show(this, "Cannot delete the 'Unknown' owner", "Unknown Owner", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					cboOwner.Focus();
					return;
				}

				if (galteNex.Database.DeleteOwner(tOwnerID))
				{
					SetDataChanged(DataChangeTypes.Owners);
					SetDataChanged(DataChangeTypes.Assets);
					m_hashChanged.Remove(DataChangeTypes.Owners);

					iQMessageBox.Show(this, "Owner deleted successfully", "Owner deleted", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					// Location, cost centre, department and supplier are restored below; the
					// category box is not saved, so it stays blank after RefreshDetails.
					cboOwner.Clear();

					// Keep current values
					object tValueLoc = cboLocation.Value;
					object tValueCC = cboCostCentre.Value;
					object tValueDept = cboDepartment.Value;
					object tValueSupplier = cboSupplier.Value;

					RefreshDetails();

					cboLocation.Value = tValueLoc;
					cboCostCentre.Value = tValueCC;
					cboDepartment.Value = tValueDept;
					cboSupplier.Value = tValueSupplier;
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete owner", "Delete owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			catch(System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, ex);

				if (ex is System.NullReferenceException)
				{
					iQMessageBox.Show(this, "Failed to delete owner", "Delete owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{
					iQMessageBox.Show(this, "Failed to delete owner: " + ex.Message, "Delete owner failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}			
		}

		#region Event Handlers

		private void ucSetup_Load(object sender, System.EventArgs e)
		{
		
		}
       
		/// <summary>
		/// Enter in the location box acts like the add button; there is no key shortcut for delete.
		/// </summary>
		private void cboLocation_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Passes null for the event arguments; the add handler does not read them.
				picAddLocation_Click(sender,null);
			}
		}

		/// <summary>
		/// Enter in the cost centre box runs the add handler.
		/// </summary>
		private void cboCostCentre_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				picAddCostCentre_Click(sender,null);
			}
		}

		/// <summary>
		/// Enter in the department box runs the add handler.
		/// </summary>
		private void cboDepartment_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				picAddDepartment_Click(sender,null);
			}
		}

		
		/// <summary>
		/// Enter in the supplier box runs the add handler.
		/// </summary>
		private void cboSupplier_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				picAddSupplier_Click(sender,null);
			}
		}


		
		/// <summary>
		/// Enter in the owner box runs the add handler.
		/// </summary>
		private void cboOwner_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				picAddOwner_Click(sender,null);
			}
		}
		/// <summary>
		/// Enter in the category box saves the editor, which creates the category or modifies it
		/// when the name already exists.
		/// </summary>
		private void cboCategory_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				picAddCategory_Click(sender,null);
			}
		}
			
		#endregion

	}
}
