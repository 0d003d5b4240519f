using System;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Wrapper around the embedded rptScanSoftwareComparison.rpt definition; Reports.cs fills its parameters and data.
	/// </summary>
	public class rptScanSoftwareComparison : ReportClass
	{
		public rptScanSoftwareComparison()
		{
		}

		public override string ResourceName
		{
			get{ return "rptScanSoftwareComparison.rpt";}
			set{}
		}
	}
}
