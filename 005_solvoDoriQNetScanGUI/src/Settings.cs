using System.Collections;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Lookup tables built once and shared by the pages.
	/// </summary>
	internal class Settings
	{
		/// <summary>
		/// Event-log settings key to its case number in ucEventLogs.
		/// </summary>
		internal static Hashtable KeyEventHash1 = null;
	}
}
