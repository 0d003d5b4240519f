/*
 * Event data pairing a 64-bit ScanID with an Infragistics ValueListItem, both set by the
 * constructor.
 */
using System;
using Infragistics.Win;

namespace solvoDor.iQNetScan.GUI
{
	public class ReportEventArgs : System.EventArgs
	{
		public System.Int64 ScanID;
		public ValueListItem ReportItem;
		public ReportEventArgs(System.Int64 ScanID, ValueListItem ReportItem)
		{
			this.ScanID = ScanID;
			this.ReportItem = ReportItem;
		}
	}
}
