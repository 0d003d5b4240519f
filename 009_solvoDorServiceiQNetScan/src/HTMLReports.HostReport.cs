using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;

using solvoDor.iQNetScan;
using solvoDor.Service.Plugin.iQNetScan.FlatFileRuleGeneration;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
		/// <summary>
		/// Writes the host's page of its latest scan ("&lt;Hostname&gt;.html": name, address and
		/// every result, as WMI class, property, instance and value) into the request's folder.
		/// Partial also lists the scan's error.
		/// </summary>
		internal void CreateWebReportsForHost(Scan objScan, GenerateFlatFileRules Rules, bool Partial)
		{
			Directory.CreateDirectory(Rules.Path);
			Machine objMachine = iQNetScanServicePlugin.iDB.GetMachine(objScan.HostName, objScan.SiteID);

			StringBuilder sbHtml = new StringBuilder();
			sbHtml.Append("<html><head><title>" + EscapeHtml(Rules.Hostname) + "</title></head><body>\n");
			sbHtml.Append("<h1>" + EscapeHtml(objScan.HostName) + "</h1><p>" + EscapeHtml(Rules.IP) + "</p>\n");
			sbHtml.Append("<p>Scanned: " + objScan.StartTime.ToString("yyyy-MM-dd HH:mm:ss") + "</p>\n");
			if (Partial)
			{
				sbHtml.Append("<p>" + EscapeHtml(lastPartialReport(objScan)) + "</p>\n");
			}
			sbHtml.Append("<table>\n");
			ArrayList alResults = objMachine == null ? null : (ArrayList)iQNetScanServicePlugin.iDB.GetResultsWithResultsFormattedOrderedByMachineID(objScan)[objMachine.ID];
			if (alResults != null)
			{
				Hashtable htPropertyNames, htClassIDsByProperty, htClassNames;
				iQNetScanServicePlugin.iDB.GetWMIInformation(out htPropertyNames, out htClassIDsByProperty, out htClassNames);
				foreach (Result objResult in alResults)
				{
					sbHtml.Append("<tr><td>" + EscapeHtml(Convert.ToString(htClassNames[htClassIDsByProperty[objResult.WMIPropertyID]])) + "</td><td>" + EscapeHtml(Convert.ToString(htPropertyNames[objResult.WMIPropertyID])) + "</td><td>" + EscapeHtml(objResult.Instance) + "</td><td>" + EscapeHtml(objResult.ResultValue) + "</td></tr>\n");
				}
			}
			sbHtml.Append("</table></body></html>\n");

			File.WriteAllText(Path.Combine(Rules.Path, Rules.Hostname + ".html"), sbHtml.ToString());
		}

		/// <summary>
		/// The error the host's last scan recorded, "" when it had none.
		/// </summary>
		internal string lastPartialReport(Scan objScan)
		{
			Machine objMachine = iQNetScanServicePlugin.iDB.GetMachine(objScan.HostName, objScan.SiteID);
			return objMachine == null ? "" : iQNetScanServicePlugin.iDB.GetMachineScanError(objMachine.ID, objScan.ID);
		}
	}
}
