using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using iQNetScan.DAL;
using solvoDor.Collections;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Imports assets from the iQNetScan inventory of the current site: its computers and the
	/// software installed on them, into the chosen categories with each category's defaults. The
	/// form shows the progress while the import runs. What a category already holds (by name, and
	/// by owner when the computer is the owner) is not imported again.
	/// </summary>
	internal class frmImport : Form
	{
		private Label lblStatus;
		private ProgressBar barProgress;

		public frmImport()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblStatus = new Label();
			this.barProgress = new ProgressBar();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new Point(12, 12);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(320, 20);
			// 
			// barProgress
			// 
			this.barProgress.Location = new Point(12, 40);
			this.barProgress.Name = "barProgress";
			this.barProgress.Size = new Size(320, 20);
			// 
			// frmImport
			// 
			this.ClientSize = new Size(344, 72);
			this.ControlBox = false;
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.barProgress);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "frmImport";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Import iQNetScan Assets";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows what is being imported: a new step (Text and the number of items in it) or, with
		/// Text null, one more item done.
		/// </summary>
		private void Progress(string Text, int Items)
		{
			if (Text != null)
			{
				lblStatus.Text = Text;
				barProgress.Value = 0;
				barProgress.Maximum = Math.Max(Items, 1);
			}
			else if (barProgress.Value < barProgress.Maximum)
			{
				barProgress.Value++;
			}
			this.Refresh();
		}

		/// <summary>
		/// Imports the computers (named by the NS_Machines column ComputerName: "Target" or
		/// "SerialNumber"; with AssignModel their model as the asset type) and the software (one
		/// asset per product with its installations as the quantity, or with SplitSoftware one
		/// asset per installation; then with AssignOwner the computer as its owner, created when
		/// missing, and with AssignVersion the installed version as the asset type). The price is
		/// the product's cost per licence at the site.
		/// </summary>
		internal static void ImportAssets(Control Owner, bool Software, bool SplitSoftware, bool AssignOwner, bool AssignVersion, bool AssignModel,
			galteNexDatabase.Category SoftwareCategory, bool Computers, galteNexDatabase.Category ComputerCategory, string ComputerName)
		{
			galteNexDatabase db = galteNex.Database;
			frmImport form = new frmImport();
			form.Show(Owner.FindForm());
			try
			{
				// counts of the assets already held, by category and name, and by category, name and owner
				Hashtable held = new Hashtable();
				foreach (galteNexDatabase.Asset asset in db.GetAssets().Values)
				{
					foreach (string key in new string[] { Key(asset.CategoryID, asset.Name, null), Key(asset.CategoryID, asset.Name, asset.OwnerID.ToString()) })
					{
						held[key] = (held[key] == null ? 0 : (int)held[key]) + 1;
					}
				}

				if (Computers)
				{
					DataTable machines = db.GetInventoryComputers(galteNex.SiteID);
					form.Progress("Importing computers", machines.Rows.Count);
					foreach (DataRow row in machines.Rows)
					{
						string name = Utils.GetString(row[ComputerName]).Trim();
						if (name.Length > 0 && !Held(held, Key(ComputerCategory.ID, name, null)))
						{
							galteNexDatabase.Asset asset = NewAsset(ComputerCategory, name);
							if (AssignModel)
								asset.Type = Utils.GetString(row["Model"]);
							db.CreateAsset(asset);
						}
						form.Progress(null, 0);
					}
				}

				if (Software)
				{
					DataTable installations = db.GetInventorySoftware(galteNex.SiteID, SplitSoftware && AssignVersion);
					form.Progress("Importing software", installations.Rows.Count);
					bool ownersCreated = false;
					Hashtable owners = db.GetOwnersKeyedByName();
					// without splitting, one asset per product: its installations are the quantity
					Hashlist products = new Hashlist();
					foreach (DataRow row in installations.Rows)
					{
						string name = Utils.GetString(row["Name"]).Trim();
						if (SplitSoftware)
						{
							galteNexDatabase.Asset asset = NewAsset(SoftwareCategory, name);
							if (AssignOwner)
							{
								string target = Utils.GetString(row["Target"]);
								galteNexDatabase.Owner owner = (galteNexDatabase.Owner)owners[target.ToUpper()];
								if (owner == null)
								{
									owner = new galteNexDatabase.Owner();
									owner.Name = target;
									db.CreateOwner(target, out owner.ID);
									owners[target.ToUpper()] = owner;
									ownersCreated = true;
								}
								asset.OwnerID = owner.ID;
							}
							if (AssignVersion)
								asset.Type = Utils.GetString(row["Version"]);
							asset.PurchasePrice = Utils.GetDouble(row["CostPerLicense"]);
							if (!Held(held, Key(SoftwareCategory.ID, name, AssignOwner ? asset.OwnerID.ToString() : null)))
								db.CreateAsset(asset);
						}
						else
						{
							galteNexDatabase.Asset product = (galteNexDatabase.Asset)products[name.ToUpper()];
							if (product == null)
							{
								product = NewAsset(SoftwareCategory, name);
								product.PurchasePrice = Utils.GetDouble(row["CostPerLicense"]);
								product.Quantity = 0;
								products[name.ToUpper()] = product;
							}
							product.Quantity++;
						}
						form.Progress(null, 0);
					}

					foreach (galteNexDatabase.Asset asset in products.Values)
					{
						if (!Held(held, Key(SoftwareCategory.ID, asset.Name, null)))
							db.CreateAsset(asset);
					}

					if (ownersCreated && Owner is galteNexPage)
						((galteNexPage)Owner).SetDataChanged(galteNexPage.DataChangeTypes.Owners);
				}
			}
			finally
			{
				form.Close();
			}
		}

		/// <summary>
		/// A new asset of that name with the category's defaults.
		/// </summary>
		private static galteNexDatabase.Asset NewAsset(galteNexDatabase.Category Cat, string Name)
		{
			galteNexDatabase.Asset asset = new galteNexDatabase.Asset();
			asset.Name = Name;
			asset.CategoryID = Cat.ID;
			asset.LocationID = Cat.DefaultLocationID;
			asset.CostCentreID = Cat.DefaultCostCentreID;
			asset.DepartmentID = Cat.DefaultDepartmentID;
			asset.SupplierID = Cat.DefaultSupplierID;
			asset.OwnerID = Cat.DefaultOwnerID;
			return asset;
		}

		private static string Key(long CategoryID, string Name, string OwnerID)
		{
			return CategoryID + "\n" + Name.Trim().ToUpper() + (OwnerID == null ? "" : "\n" + OwnerID);
		}

		/// <summary>
		/// Whether the register already holds an asset of that key; each held asset answers once.
		/// </summary>
		private static bool Held(Hashtable Counts, string Key)
		{
			if (Counts[Key] == null || (int)Counts[Key] == 0)
				return false;
			Counts[Key] = (int)Counts[Key] - 1;
			return true;
		}
	}
}
