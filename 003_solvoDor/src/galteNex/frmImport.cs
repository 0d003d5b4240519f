using System;
using System.Windows.Forms;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Imports assets from the iQNetScan inventory (computers and software) with the chosen
	/// categories. (Job 4 of issue 17: written by its own developer.)
	/// </summary>
	internal class frmImport : Form
	{
		internal static void ImportAssets(Control Owner, bool Software, bool SplitSoftware, bool AssignOwner, bool AssignVersion, bool AssignModel,
			galteNexDatabase.Category SoftwareCategory, bool Computers, galteNexDatabase.Category ComputerCategory, string ComputerName)
		{
			throw new NotImplementedException("Import from the iQNetScan inventory is not written yet");
		}
	}
}
