using System;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Wrapper around the embedded rptScanSummary.rpt definition; Reports.cs fills its parameters and data.
	/// </summary>
	public class rptScanSummary : ReportClass
	{
		public rptScanSummary()
		{
		}

		public override string ResourceName
		{
			get{ return "rptScanSummary.rpt";}
			set{}
		}
	}
}
