using System;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Wrapper around the embedded rptScanResultsComparison.rpt definition; Reports.cs fills its parameters and data.
	/// </summary>
	public class rptScanResultsComparison : ReportClass
	{
		public rptScanResultsComparison()
		{
		}

		public override string ResourceName
		{
			get{ return "rptScanResultsComparison.rpt";}
			set{}
		}
	}
}
