// Stand-in for CrystalDecisions.ReportSource (Crystal Reports' cached report sources).
// CrystalReportViewer accepts an ICachedReport as its ReportSource and shows the report it creates.
using System;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.ReportSource
{
	public interface ICachedReport
	{
		bool IsCacheable { get; set; }
		bool ShareDBLogonInfo { get; set; }
		TimeSpan CacheTimeOut { get; set; }
		ReportDocument CreateReport();
		string GetCustomizedCacheKey(RequestContext request);
	}

	public static class CachedReportConstants
	{
		public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromMinutes(10);
	}
}
