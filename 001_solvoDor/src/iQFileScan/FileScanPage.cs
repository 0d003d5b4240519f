using System;
using System.Windows.Forms;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// Base of the plug-in's pages: the plug-in that shows them and its database.
	/// </summary>
	internal class FileScanPage : UserControl
	{
		internal iQFileScan m_fs;
		internal iQFileScanAppDatabase m_db;

		internal FileScanPage(iQFileScan fs)
		{
			m_fs = fs;
			m_db = fs.m_db;
		}

		/// <summary>
		/// Fills the page each time iQFileScan.Display shows it.
		/// </summary>
		internal virtual void Reload()
		{
		}
	}
}
