using System;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Wrapper around the embedded rptSoftware.rpt definition; Reports.cs fills its parameters and data.
	/// </summary>
	public class rptSoftware : ReportClass
	{
		public rptSoftware()
		{
		}

		public override string ResourceName
		{
			get{ return "rptSoftware.rpt";}
			set{}
		}
	}
}
