using System;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Wrapper around the embedded rptScanResults.rpt definition; Reports.cs fills its parameters and data.
	/// </summary>
	public class rptScanResults : ReportClass
	{
		public rptScanResults()
		{
		}

		public override string ResourceName
		{
			get{ return "rptScanResults.rpt";}
			set{}
		}
	}
}
