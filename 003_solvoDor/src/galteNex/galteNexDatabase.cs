/*
 * Keeps the asset register: lookups, categories and assets are read into Hashlists ordered by name
 * and written with IDs drawn from NS_Sequences through GetNextSequenceValue. InitialiseDatabase
 * has to run first, because it creates the tables, the ID-0 rows and the sequences the create
 * methods rely on. m_lookups links each lookup table to the column that names it, and its row
 * order is the index DeleteLocation to DeleteOwner pass to DeleteLookup. Write methods catch and
 * trace their errors and return false, so callers see only success or failure. The inventory
 * queries read the scanner's own tables for one site.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;

using iQNetScan.DAL;
using solvoDor.Collections;

namespace solvoDor.galteNex
{
	/// <summary>
	/// The asset register's tables (IQF_*) in the iQNetScan database. Every lookup table has an
	/// 'Unknown' row of ID 0 that assets and category defaults fall back to; new IDs come from
	/// NS_Sequences under the table's name.
	/// </summary>
	internal class galteNexDatabase : iQDatabase
	{
		#region Data classes
		/// <summary>
		/// Base of the five lookup types; GetLookups builds the requested subtype through
		/// Activator, so each subtype needs a parameterless constructor.
		/// </summary>
		internal class Lookup
		{
			public long ID = 0;
			public string Name = "";
		}

		internal class Location : Lookup {}
		internal class CostCentre : Lookup {}
		internal class Department : Lookup {}
		internal class Supplier : Lookup {}
		internal class Owner : Lookup {}

		/// <summary>
		/// The Default fields are IDs into the lookup tables, and 0 is their 'Unknown' row; 60
		/// months matches the 'Unknown' category's row.
		/// </summary>
		internal class Category : Lookup
		{
			public int DepreciationMonths = 60;
			public long DefaultLocationID = 0;
			public long DefaultCostCentreID = 0;
			public long DefaultDepartmentID = 0;
			public long DefaultSupplierID = 0;
			public long DefaultOwnerID = 0;
		}

		/// <summary>
		/// The field values are what a new asset starts with, so both dates start at today.
		/// </summary>
		internal class Asset
		{
			public long ID = 0;
			public string Name = "";
			public long Quantity = 1;
			public long CategoryID = 0;
			public long LocationID = 0;
			public long CostCentreID = 0;
			public long DepartmentID = 0;
			public long OwnerID = 0;
			public long SupplierID = 0;
			public DateTime PurchaseDate = DateTime.Today;
			public double PurchasePrice = 0;
			public string PONumber = "";
			public DateTime SupportDateExpiry = DateTime.Today;
			public double AnnualSupportCost = 0;
			public string Type = "";
			public string LocalAssetID = "";
			public string Notes = "";
		}
		#endregion

		/// <summary>The lookup tables and the column of IQF_Assets (and, with "Default", of IQF_Categories) that refers to each.</summary>
		private static readonly string[,] m_lookups = {
			{ "IQF_Locations", "LocationID" }, { "IQF_CostCentres", "CostCentreID" }, { "IQF_Departments", "DepartmentID" },
			{ "IQF_Suppliers", "SupplierID" }, { "IQF_Owners", "OwnerID" } };

		#region Initialise
		/// <summary>
		/// Creates the tables that are missing, their 'Unknown' rows and their sequences.
		/// </summary>
		internal void InitialiseDatabase(System.Windows.Forms.Control Owner)
		{
			Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Initialising galteNex database");

			// Each missing lookup table is created with just ID and Name; tables that already
			// exist are left alone.
			for (int i = 0; i < m_lookups.GetLength(0); i++)
			{
				if (!DoesTableExist(m_lookups[i, 0]))
				{
					ExecuteNonQuery("CREATE TABLE " + m_lookups[i, 0] + " (ID BIGINT NOT NULL PRIMARY KEY, Name VARCHAR(255) NOT NULL)");
				}
			}

			if (!DoesTableExist("IQF_Categories"))
			{
				ExecuteNonQuery("CREATE TABLE IQF_Categories (ID BIGINT NOT NULL PRIMARY KEY, Name VARCHAR(255) NOT NULL, DepreciationMonths INT NOT NULL, "
					+ "DefaultLocationID BIGINT NOT NULL, DefaultCostCentreID BIGINT NOT NULL, DefaultDepartmentID BIGINT NOT NULL, DefaultSupplierID BIGINT NOT NULL, DefaultOwnerID BIGINT NOT NULL)");
			}

			if (!DoesTableExist("IQF_Assets"))
			{
				ExecuteNonQuery("CREATE TABLE IQF_Assets (ID BIGINT NOT NULL PRIMARY KEY, Name VARCHAR(255) NOT NULL, Quantity BIGINT NOT NULL, CategoryID BIGINT NOT NULL, "
					+ "LocationID BIGINT NOT NULL, CostCentreID BIGINT NOT NULL, DepartmentID BIGINT NOT NULL, OwnerID BIGINT NOT NULL, SupplierID BIGINT NOT NULL, "
					+ "PurchaseDate DATETIME NULL, PurchasePrice DOUBLE NOT NULL, PONumber VARCHAR(255) NULL, SupportDateExpiry DATETIME NULL, AnnualSupportCost DOUBLE NOT NULL, "
					+ "Type VARCHAR(255) NULL, LocalAssetID VARCHAR(255) NULL, Notes VARCHAR(2000) NULL)");
			}

			// The ID-0 rows are checked apart from the CREATE, so a table that already existed
			// without one still gets it.
			for (int i = 0; i < m_lookups.GetLength(0); i++)
			{
				if (Utils.GetLong(GetValue("SELECT COUNT(*) FROM " + m_lookups[i, 0] + " WHERE ID = 0")) == 0)
				{
					ExecuteNonQuery("INSERT INTO " + m_lookups[i, 0] + " (ID, Name) VALUES (0, 'Unknown')");
				}
			}

			// The 'Unknown' category points every default at 0, the 'Unknown' row of each lookup.
			if (Utils.GetLong(GetValue("SELECT COUNT(*) FROM IQF_Categories WHERE ID = 0")) == 0)
			{
				ExecuteNonQuery("INSERT INTO IQF_Categories (ID, Name, DepreciationMonths, DefaultLocationID, DefaultCostCentreID, DefaultDepartmentID, DefaultSupplierID, DefaultOwnerID) VALUES (0, 'Unknown', 60, 0, 0, 0, 0, 0)");
			}

			// Each sequence starts at 0 and is named after its table; the ID-0 rows above are
			// written directly, without using these sequences.
			foreach (string table in new string[] { "IQF_Locations", "IQF_CostCentres", "IQF_Departments", "IQF_Suppliers", "IQF_Owners", "IQF_Categories", "IQF_Assets" })
			{
				if (Utils.GetLong(GetValue("SELECT COUNT(*) FROM NS_Sequences WHERE Name = @Name", new Parameter[] { Param("Name", table) })) == 0)
				{
					ExecuteNonQuery("INSERT INTO NS_Sequences (Name, CurrentValue) VALUES (@Name, 0)", new Parameter[] { Param("Name", table) });
				}
			}
		}
		#endregion

		#region Lookups
		internal Hashlist GetLocations() { return GetLookups("IQF_Locations", typeof(Location), false); }
		internal Hashlist GetCostCentres() { return GetLookups("IQF_CostCentres", typeof(CostCentre), false); }
		internal Hashlist GetDepartments() { return GetLookups("IQF_Departments", typeof(Department), false); }
		internal Hashlist GetSuppliers() { return GetLookups("IQF_Suppliers", typeof(Supplier), false); }
		internal Hashlist GetOwners() { return GetLookups("IQF_Owners", typeof(Owner), false); }

		internal Hashlist GetLocationsKeyedByName() { return GetLookups("IQF_Locations", typeof(Location), true); }
		internal Hashlist GetCostCentresKeyedByName() { return GetLookups("IQF_CostCentres", typeof(CostCentre), true); }
		internal Hashlist GetDepartmentsKeyedByName() { return GetLookups("IQF_Departments", typeof(Department), true); }
		internal Hashlist GetSuppliersKeyedByName() { return GetLookups("IQF_Suppliers", typeof(Supplier), true); }

		/// <summary>
		/// Builds a plain Hashtable instead of a Hashlist, so the name order that GetOwners returns
		/// is lost.
		/// </summary>
		internal Hashtable GetOwnersKeyedByName()
		{
			Hashtable owners = new Hashtable();
			foreach (Owner owner in GetOwners().Values)
			{
				owners[owner.Name.ToUpper()] = owner;
			}
			return owners;
		}

		/// <summary>
		/// Overloads that discard the new ID.
		/// </summary>
		internal bool CreateLocation(string Name) { long id; return CreateLocation(Name, out id); }
		internal bool CreateCostCentre(string Name) { long id; return CreateCostCentre(Name, out id); }
		internal bool CreateDepartment(string Name) { long id; return CreateDepartment(Name, out id); }
		internal bool CreateSupplier(string Name) { long id; return CreateSupplier(Name, out id); }
		internal bool CreateOwner(string Name) { long id; return CreateOwner(Name, out id); }

		internal bool CreateLocation(string Name, out long ID) { return CreateLookup("IQF_Locations", Name, out ID); }
		internal bool CreateCostCentre(string Name, out long ID) { return CreateLookup("IQF_CostCentres", Name, out ID); }
		internal bool CreateDepartment(string Name, out long ID) { return CreateLookup("IQF_Departments", Name, out ID); }
		internal bool CreateSupplier(string Name, out long ID) { return CreateLookup("IQF_Suppliers", Name, out ID); }
		internal bool CreateOwner(string Name, out long ID) { return CreateLookup("IQF_Owners", Name, out ID); }

		/// <summary>
		/// The index selects the row of m_lookups: 0 Locations, 1 CostCentres, 2 Departments, 3
		/// Suppliers, 4 Owners; reordering m_lookups changes which table each of these deletes
		/// from.
		/// </summary>
		internal bool DeleteLocation(long ID) { return DeleteLookup(0, ID); }
		internal bool DeleteCostCentre(long ID) { return DeleteLookup(1, ID); }
		internal bool DeleteDepartment(long ID) { return DeleteLookup(2, ID); }
		internal bool DeleteSupplier(long ID) { return DeleteLookup(3, ID); }
		internal bool DeleteOwner(long ID) { return DeleteLookup(4, ID); }

		/// <summary>
		/// The rows of a lookup table ordered by name, keyed by ID or by upper-case name.
		/// </summary>
		private Hashlist GetLookups(string Table, Type LookupType, bool KeyedByName)
		{
			Hashlist list = new Hashlist();
			DataSet ds = new DataSet();
			FillDataset("SELECT ID, Name FROM " + Table + " ORDER BY Name", ds, Table);

			foreach (DataRow row in ds.Tables[Table].Rows)
			{
				Lookup lookup = (Lookup)Activator.CreateInstance(LookupType);
				lookup.ID = Utils.GetLong(row["ID"]);
				lookup.Name = Utils.GetString(row["Name"]);
				// When keyed by name, two rows whose names differ only in case share one key, and
				// the later one in name order replaces the earlier.
				list[KeyedByName ? (object)lookup.Name.ToUpper() : lookup.ID] = lookup;
			}
			return list;
		}

		private bool CreateLookup(string Table, string Name, out long ID)
		{
			// ID stays 0 on failure, which is also the 'Unknown' ID, so callers have to check the
			// return value.
			ID = 0;
			try
			{
				long id = GetNextSequenceValue(Table);
				ExecuteNonQuery("INSERT INTO " + Table + " (ID, Name) VALUES (@ID, @Name)", new Parameter[] { Param("ID", id), Param("Name", Name) });
				ID = id;
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		/// <summary>
		/// Deletes a lookup row; the assets and category defaults that referred to it go to 'Unknown'.
		/// </summary>
		private bool DeleteLookup(int Lookup, long ID)
		{
			// References are reset to 0 before the row is deleted; when a later step fails, the
			// earlier steps stay done and false is returned.
			Parameter[] id = new Parameter[] { Param("ID", ID) };
			try
			{
				ExecuteNonQuery("UPDATE IQF_Assets SET " + m_lookups[Lookup, 1] + " = 0 WHERE " + m_lookups[Lookup, 1] + " = @ID", id);
				// For index 0 the column is LocationID in IQF_Assets and DefaultLocationID in
				// IQF_Categories.
				ExecuteNonQuery("UPDATE IQF_Categories SET Default" + m_lookups[Lookup, 1] + " = 0 WHERE Default" + m_lookups[Lookup, 1] + " = @ID", id);
				ExecuteNonQuery("DELETE FROM " + m_lookups[Lookup, 0] + " WHERE ID = @ID", id);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}
		#endregion

		#region Categories
		internal Hashlist GetCategories()
		{
			return GetCategories(false);
		}

		internal Hashlist GetCategoriesKeyedByName()
		{
			return GetCategories(true);
		}

		private Hashlist GetCategories(bool KeyedByName)
		{
			Hashlist list = new Hashlist();
			DataSet ds = new DataSet();
			// Reads categories the same way GetLookups reads lookups, keyed by ID or by upper-case
			// name.
			FillDataset("SELECT ID, Name, DepreciationMonths, DefaultLocationID, DefaultCostCentreID, DefaultDepartmentID, DefaultSupplierID, DefaultOwnerID FROM IQF_Categories ORDER BY Name", ds, "Categories");

			foreach (DataRow row in ds.Tables["Categories"].Rows)
			{
				Category category = new Category();
				category.ID = Utils.GetLong(row["ID"]);
				category.Name = Utils.GetString(row["Name"]);
				category.DepreciationMonths = Utils.GetInt(row["DepreciationMonths"]);
				category.DefaultLocationID = Utils.GetLong(row["DefaultLocationID"]);
				category.DefaultCostCentreID = Utils.GetLong(row["DefaultCostCentreID"]);
				category.DefaultDepartmentID = Utils.GetLong(row["DefaultDepartmentID"]);
				category.DefaultSupplierID = Utils.GetLong(row["DefaultSupplierID"]);
				category.DefaultOwnerID = Utils.GetLong(row["DefaultOwnerID"]);
				list[KeyedByName ? (object)category.Name.ToUpper() : category.ID] = category;
			}
			return list;
		}

		internal bool CreateCategory(Category NewCategory)
		{
			long id;
			return CreateCategory(NewCategory, out id);
		}

		internal bool CreateCategory(Category NewCategory, out long ID)
		{
			ID = 0;
			try
			{
				// The ID is written into the caller's object before the INSERT, so after a failure
				// NewCategory still holds the sequence value while the out ID stays 0.
				NewCategory.ID = GetNextSequenceValue("IQF_Categories");
				ExecuteNonQuery("INSERT INTO IQF_Categories (ID, Name, DepreciationMonths, DefaultLocationID, DefaultCostCentreID, DefaultDepartmentID, DefaultSupplierID, DefaultOwnerID) "
					+ "VALUES (@ID, @Name, @DepreciationMonths, @DefaultLocationID, @DefaultCostCentreID, @DefaultDepartmentID, @DefaultSupplierID, @DefaultOwnerID)", CategoryParameters(NewCategory));
				ID = NewCategory.ID;
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		internal bool ModifyCategory(Category ChangedCategory)
		{
			try
			{
				// Returns ExecuteNonQuery's own result; an exception gives false.
				return ExecuteNonQuery("UPDATE IQF_Categories SET Name = @Name, DepreciationMonths = @DepreciationMonths, DefaultLocationID = @DefaultLocationID, DefaultCostCentreID = @DefaultCostCentreID, "
					+ "DefaultDepartmentID = @DefaultDepartmentID, DefaultSupplierID = @DefaultSupplierID, DefaultOwnerID = @DefaultOwnerID WHERE ID = @ID", CategoryParameters(ChangedCategory));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		/// <summary>
		/// Deletes a category; its assets go to the 'Unknown' category.
		/// </summary>
		internal bool DeleteCategory(long ID)
		{
			Parameter[] id = new Parameter[] { Param("ID", ID) };
			try
			{
				// The category's assets move to category 0 first, then the category row is
				// deleted.
				ExecuteNonQuery("UPDATE IQF_Assets SET CategoryID = 0 WHERE CategoryID = @ID", id);
				ExecuteNonQuery("DELETE FROM IQF_Categories WHERE ID = @ID", id);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		private Parameter[] CategoryParameters(Category Cat)
		{
			return new Parameter[] { Param("ID", Cat.ID), Param("Name", Cat.Name), Param("DepreciationMonths", Cat.DepreciationMonths),
				Param("DefaultLocationID", Cat.DefaultLocationID), Param("DefaultCostCentreID", Cat.DefaultCostCentreID), Param("DefaultDepartmentID", Cat.DefaultDepartmentID),
				Param("DefaultSupplierID", Cat.DefaultSupplierID), Param("DefaultOwnerID", Cat.DefaultOwnerID) };
		}
		#endregion

		#region Assets
		/// <summary>
		/// Every asset ordered by name, keyed by ID.
		/// </summary>
		internal Hashlist GetAssets()
		{
			Hashlist list = new Hashlist();
			DataSet ds = new DataSet();
			FillDataset("SELECT ID, Name, Quantity, CategoryID, LocationID, CostCentreID, DepartmentID, OwnerID, SupplierID, PurchaseDate, PurchasePrice, PONumber, "
				+ "SupportDateExpiry, AnnualSupportCost, Type, LocalAssetID, Notes FROM IQF_Assets ORDER BY Name", ds, "Assets");

			foreach (DataRow row in ds.Tables["Assets"].Rows)
			{
				Asset asset = new Asset();
				asset.ID = Utils.GetLong(row["ID"]);
				asset.Name = Utils.GetString(row["Name"]);
				asset.Quantity = Utils.GetLong(row["Quantity"]);
				asset.CategoryID = Utils.GetLong(row["CategoryID"]);
				asset.LocationID = Utils.GetLong(row["LocationID"]);
				asset.CostCentreID = Utils.GetLong(row["CostCentreID"]);
				asset.DepartmentID = Utils.GetLong(row["DepartmentID"]);
				asset.OwnerID = Utils.GetLong(row["OwnerID"]);
				asset.SupplierID = Utils.GetLong(row["SupplierID"]);
				// PurchaseDate and SupportDateExpiry are NULL-able columns, so what a NULL becomes
				// here depends on Utils.GetDateTime.
				asset.PurchaseDate = Utils.GetDateTime(row["PurchaseDate"]);
				asset.PurchasePrice = Utils.GetDouble(row["PurchasePrice"]);
				asset.PONumber = Utils.GetString(row["PONumber"]);
				asset.SupportDateExpiry = Utils.GetDateTime(row["SupportDateExpiry"]);
				asset.AnnualSupportCost = Utils.GetDouble(row["AnnualSupportCost"]);
				asset.Type = Utils.GetString(row["Type"]);
				asset.LocalAssetID = Utils.GetString(row["LocalAssetID"]);
				asset.Notes = Utils.GetString(row["Notes"]);
				list[asset.ID] = asset;
			}
			return list;
		}

		internal bool CreateAsset(Asset NewAsset)
		{
			try
			{
				// The asset's ID is set first, so a failed insert still leaves the caller's object
				// changed.
				NewAsset.ID = GetNextSequenceValue("IQF_Assets");
				return ExecuteNonQuery("INSERT INTO IQF_Assets (ID, Name, Quantity, CategoryID, LocationID, CostCentreID, DepartmentID, OwnerID, SupplierID, PurchaseDate, PurchasePrice, PONumber, "
					+ "SupportDateExpiry, AnnualSupportCost, Type, LocalAssetID, Notes) VALUES (@ID, @Name, @Quantity, @CategoryID, @LocationID, @CostCentreID, @DepartmentID, @OwnerID, @SupplierID, "
					+ "@PurchaseDate, @PurchasePrice, @PONumber, @SupportDateExpiry, @AnnualSupportCost, @Type, @LocalAssetID, @Notes)", AssetParameters(NewAsset));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		/// <summary>
		/// Saves the changed assets; an asset whose quantity is 0 is removed.
		/// </summary>
		internal bool UpdateAssets(ArrayList Assets)
		{
			try
			{
				// Assets are written in turn; an exception stops the loop, leaving the earlier
				// ones saved, and returns false.
				foreach (Asset asset in Assets)
				{
					// Quantity 0 means delete; any other quantity, negative ones included, is
					// saved.
					if (asset.Quantity == 0)
					{
						ExecuteNonQuery("DELETE FROM IQF_Assets WHERE ID = @ID", new Parameter[] { Param("ID", asset.ID) });
					}
					else
					{
						ExecuteNonQuery("UPDATE IQF_Assets SET Name = @Name, Quantity = @Quantity, CategoryID = @CategoryID, LocationID = @LocationID, CostCentreID = @CostCentreID, "
							+ "DepartmentID = @DepartmentID, OwnerID = @OwnerID, SupplierID = @SupplierID, PurchaseDate = @PurchaseDate, PurchasePrice = @PurchasePrice, PONumber = @PONumber, "
							+ "SupportDateExpiry = @SupportDateExpiry, AnnualSupportCost = @AnnualSupportCost, Type = @Type, LocalAssetID = @LocalAssetID, Notes = @Notes WHERE ID = @ID", AssetParameters(asset));
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
			return false;
		}

		private Parameter[] AssetParameters(Asset A)
		{
			return new Parameter[] { Param("ID", A.ID), Param("Name", A.Name), Param("Quantity", A.Quantity), Param("CategoryID", A.CategoryID),
				Param("LocationID", A.LocationID), Param("CostCentreID", A.CostCentreID), Param("DepartmentID", A.DepartmentID), Param("OwnerID", A.OwnerID),
				Param("SupplierID", A.SupplierID), Param("PurchaseDate", A.PurchaseDate), Param("PurchasePrice", A.PurchasePrice), Param("PONumber", A.PONumber),
				Param("SupportDateExpiry", A.SupportDateExpiry), Param("AnnualSupportCost", A.AnnualSupportCost), Param("Type", A.Type),
				Param("LocalAssetID", A.LocalAssetID), Param("Notes", A.Notes) };
		}
		#endregion

		#region iQNetScan inventory
		/// <summary>
		/// The computers of a site (ID, Target, SerialNumber) with the model their last scan found
		/// (Win32_ComputerSystem.Model, WMI property 85) as Model.
		/// </summary>
		internal DataTable GetInventoryComputers(long SiteID)
		{
			DataSet ds = new DataSet();
			// The LEFT JOINs keep machines that have no property-85 result, whose Model is then
			// NULL; the subquery picks the machine's highest ScanID that holds property 85.
			FillDataset("SELECT m.ID, m.Target, m.SerialNumber, v.ResultValue AS Model FROM NS_Machines m "
				+ "LEFT JOIN NS_Results r ON r.MachineID = m.ID AND r.WMIPropertyID = 85 AND r.ScanID = (SELECT MAX(r2.ScanID) FROM NS_Results r2 WHERE r2.MachineID = m.ID AND r2.WMIPropertyID = 85) "
				+ "LEFT JOIN NS_ResultValues v ON v.ID = r.ResultValueID WHERE m.SiteID = @SiteID ORDER BY m.Target", ds, "Computers", new Parameter[] { Param("SiteID", SiteID) });
			return ds.Tables["Computers"];
		}

		/// <summary>
		/// The software installed on the computers of a site, one row per installation (Name,
		/// MachineID, Target, CostPerLicense at the site) ordered by name; with Versions also the
		/// version the machine's last scan found (DisplayVersion 665 or Version 604) as Version.
		/// </summary>
		internal DataTable GetInventorySoftware(long SiteID, bool Versions)
		{
			DataSet ds = new DataSet();
			// The licensing join is matched to the machine's own site, and CostPerLicense is NULL
			// where none is set.
			FillDataset("SELECT s.Name, m.ID AS MachineID, m.Target, sl.CostPerLicense FROM NS_InstalledSoftware i "
				+ "INNER JOIN NS_Software s ON s.ID = i.SoftwareID INNER JOIN NS_Machines m ON m.ID = i.MachineID "
				+ "LEFT JOIN NS_SoftwareLicensing sl ON sl.SoftwareID = s.ID AND sl.SiteID = m.SiteID WHERE m.SiteID = @SiteID ORDER BY s.Name, m.Target", ds, "Software", new Parameter[] { Param("SiteID", SiteID) });
			DataTable software = ds.Tables["Software"];
			// Version is always added, so the table has the same columns either way; without
			// Versions it stays NULL.
			software.Columns.Add("Version", typeof(string));
			if (Versions)
			{
				// the later scans' values overwrite the earlier ones
				Hashtable versions = new Hashtable();
				FillDataset("SELECT r.MachineID, i.Instance, v.ResultValue FROM NS_Results r, NS_ResultInstances i, NS_ResultValues v, NS_Machines m "
					+ "WHERE m.SiteID = @SiteID AND r.MachineID = m.ID AND r.WMIPropertyID IN (604, 665) AND i.ID = r.ResultInstanceID AND v.ID = r.ResultValueID ORDER BY r.ScanID", ds, "Versions", new Parameter[] { Param("SiteID", SiteID) });
				// The key joins the machine ID and the trimmed instance with a newline: machine 12
				// with "Editor " gives "12\nEditor". Software names are trimmed the same way, so a
				// match needs the exact, case-sensitive name.
				foreach (DataRow row in ds.Tables["Versions"].Rows)
					versions[Utils.GetLong(row["MachineID"]) + "\n" + Utils.GetString(row["Instance"]).Trim()] = Utils.GetString(row["ResultValue"]);
				foreach (DataRow row in software.Rows)
					row["Version"] = Utils.GetString(versions[Utils.GetLong(row["MachineID"]) + "\n" + Utils.GetString(row["Name"]).Trim()]);
			}
			return software;
		}
		#endregion
	}
}
