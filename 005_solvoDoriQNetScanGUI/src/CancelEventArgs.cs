/*
 * Event data holding one 64-bit ScanID, which the constructor sets.
 */
using System;

namespace solvoDor.iQNetScan.GUI
{
	public class CancelEventArgs : System.EventArgs
	{
		public System.Int64 ScanID;
		public CancelEventArgs(System.Int64 ScanID)
		{
			this.ScanID = ScanID;
		}
	}
}
