/*
 * Generates the machine inventory page, MachineReport.html under _data.RootPath, by filling
 * placeholders in an HTML template read from the Templates folder. It first prepares the folder
 * layout, with one folder per domain under Machine Data. FormatMachineData then supplies keys that
 * drive one table row per machine; each machine is looked up in _data.htMachines and its row is
 * grouped by domain. The grouped rows are joined into a domain index plus one table per domain,
 * and the finished page is saved with SaveReport and registered in htPages. A failure for one
 * machine drops only its row; any other exception ends generation and is traced.
 */
using System;
using System.IO;
using System.Web;
using System.Text;
using System.Collections;

namespace solvoDor.Service.iQNetScan
{	
	public partial class HTMLReports
	{
        #region Private and Internal Custom Methods

        /// <summary>
        /// Reads _data.htMachines and m_objScan, so both must be filled before this runs. If the
        /// template file is missing, the method returns without logging or writing anything.
        /// </summary>
        internal void CreateMachineReport()
        {
            try
            {
                // Check if we have a template to work with
                if (File.Exists(_data.ExecutingPath + @"\Templates\" + "HTMLReport.html"))
                {
                    System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Generating HTML Machine web reports");
                    // The template is read once into sReportBase, and each page string starts from
                    // a fresh copy of it, so placeholder replacements never alter the shared text.
                    StreamReader stRead = new StreamReader(_data.ExecutingPath + @"\Templates\" + "HTMLReport.html");
                    string sReportBase = stRead.ReadToEnd();
                    stRead.Close();
                    // Images and scripts go under DataPath, while the pages themselves go under
                    // RootPath.
                    string sImagePath = _data.DataPath + "images";
                    string sJsPath = _data.DataPath + "js";
                    string sMachineDataPath = _data.RootPath + @"\Machine Data";
                    // CreateDirectory does nothing when a folder already exists, so these calls
                    // are harmless on repeated runs.
                    Directory.CreateDirectory(_data.RootPath);
                    Directory.CreateDirectory(sImagePath);
                    Directory.CreateDirectory(sJsPath);
                    Directory.CreateDirectory(sMachineDataPath);
                    foreach (solvoDor.iQNetScan.Machine objMachine in _data.htMachines.Values)
                    {
                        string sTarget = objMachine.Target;
                        // Drops everything from the last backslash onward to get the domain part
                        // of the target, so "CORP\PC01" yields Machine Data\CORP. A target with no
                        // backslash makes LastIndexOf return -1, Remove throws, and the outer
                        // catch ends the whole report.
                        string sDomain = sMachineDataPath + @"\" + sTarget.Remove(sTarget.LastIndexOf("\\"), sTarget.Length - sTarget.LastIndexOf("\\")).Trim();
                        if (!Directory.Exists(sDomain))
                        {
                            Directory.CreateDirectory(sDomain);
                        }
                        // Each domain folder gets its own images subfolder.
                        if (!Directory.Exists(sDomain + @"\images"))
                        {
                            Directory.CreateDirectory(sDomain + @"\images");
                        }
                    }
                    // Create pages
                    string sTemp = string.Empty;
                    string sUrl = string.Empty;
                    solvoDor.iQNetScan.Machine objMachine2;
                    // sTemp2 and sTarget2 hold the shortened OS name and the target inside the row
                    // loop, and are reused later as scratch strings when the domain sections are
                    // assembled.
                    string sTemp2, sTarget2, sDomain2, sGroup, sService;
                    {
                        string[] sSplit;
                        // sbText accumulates the full report body; its <iQ>Colour...</iQ> markers
                        // are not replaced in this method.
                        StringBuilder sbText = new StringBuilder();
                        sbText.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                        sbText.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
                        sbText.Append("                <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Top'>Machine Inventory</a></td>\n");
                        sbText.Append("                </tr>\n");
                        sbText.Append("              <tr>\n");
                        {
                            // stText is the per-domain section header, built once and copied for
                            // each domain with its <iQ>DOMAIN</iQ> marker filled in. It opens a
                            // row, a table and a tbody that the domain loop below closes.
                            StringBuilder stText = new StringBuilder();
                            stText.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                            stText.Append("                <td>\n");
                            stText.Append("                 <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
                            stText.Append("                   <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                            stText.Append("                      <td class='Bold12'><a name='<iQ>DOMAIN</iQ>'>Domain: <iQ>DOMAIN</iQ></a></td>\n");
                            stText.Append("                      <td class='Bold12'><div align='right'><a href='#Top'>Back to top</a></div></td>\n");
                            stText.Append("                   </tr>\n");
                            stText.Append("                 </table>\n");
                            stText.Append("                </td>\n");
                            stText.Append("              </tr>\n");
                            stText.Append("              <tr>\n");
                            stText.Append("                <td>\n");
                            // The thead holds the column titles; the rows appended per machine
                            // land inside the tbody opened at the end of this header.
                            stText.Append("                 <table width='100%' border='0' cellspacing='0' cellpadding='3' class='sortable'>\n");
                            stText.Append("                   <thead><tr bgcolor='<iQ>Colour.Light</iQ>'>\n");
                            stText.Append("                     <td class='Size12'>Name</td>\n");
                            stText.Append("                     <td class='Size12'>User</td>\n");
                            stText.Append("                     <td class='Size12'>Operating System</td>\n");
                            stText.Append("                     <td class='Size12'>SP</td>\n");
                            stText.Append("                     <td class='Size12'>CPU</td>\n");
                            stText.Append("                     <td class='Size12'>RAM</td>\n");
                            stText.Append("                     <td class='Size12'>IP</td>\n");
                            stText.Append("                     <td class='Size12'>Serial</td>\n");
                            stText.Append("                     <td class='Size12'>Last Scanned</td>\n");
                            stText.Append("                   </tr></thead><tbody>\n");
                            // Each key is used both to look up the machine in _data.htMachines and
                            // to build its page URL. A null value changes how that machine's row
                            // is rendered below.
                            Hashtable htData = FormatMachineData(sMachineDataPath);
                            {
                                // Maps each domain name to a StringBuilder that collects that
                                // domain's row HTML.
                                Hashtable htMainData = new Hashtable();
                                foreach (string sKey in htData.Keys)
                                {
                                    sTemp = sReportBase;
                                    sTemp = sTemp.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
                                    sTemp = sTemp.Replace("<iQ>TYPE</iQ>", "Machine for " + sKey);
                                    if (htData[sKey] != null)
                                    {
                                        sTemp = sTemp.Replace("<iQ>REPORT</iQ>", Convert.ToString(htData[sKey]));
                                    }
                                    try
                                    {
                                        // Backslashes in the key become URL slashes, so
                                        // "CORP\PC01" gives "Machine Data/CORP/PC01.html",
                                        // relative to the report saved in RootPath.
                                        sUrl = HttpUtility.HtmlEncode("Machine Data/" + sKey.Replace(@"\", "/") + ".html");
                                        // If the key is missing from htMachines, the cast yields
                                        // null and reading OS throws. The catch below logs it, and
                                        // only this machine's row is dropped.
                                        objMachine2 = (solvoDor.iQNetScan.Machine)_data.htMachines[sKey];
                                        // The OS name is shortened in steps whose order matters.
                                        // "Microsoft Windows Server 2003, Enterprise Edition"
                                        // becomes "Server 2003, Enterprise E", then "Server 2003,
                                        // EE", and finally "Server 2003 EE" once the comma is
                                        // removed.
                                        sTemp2 = objMachine2.OS;
                                        sTemp2 = sTemp2.Replace("Microsoft", "");
                                        sTemp2 = sTemp2.Replace("Windows", "");
                                        sTemp2 = sTemp2.Replace("(R)", "").Trim();
                                        sTemp2 = sTemp2.Replace("Edition", "E").Trim();
                                        // "Enterprise ", "Standard " and "Second " are matched
                                        // with their trailing space, so each is abbreviated only
                                        // when another word follows it.
                                        sTemp2 = sTemp2.Replace("Enterprise ", "E").Trim();
                                        sTemp2 = sTemp2.Replace("Standard ", "S").Trim();
                                        sTemp2 = sTemp2.Replace("Second ", "S").Trim();
                                        sTemp2 = sTemp2.Replace(",", "").Trim();
                                        // Replace is case-sensitive, so this fires only when the
                                        // OS text held "windows" in another casing that survived
                                        // the removal above; such a machine is labelled "98".
                                        if (sTemp2.ToUpper() == "WINDOWS") sTemp2 = "98";

                                        sTarget2 = objMachine2.Target;
                                        sSplit = sTarget2.Split('\\');
                                        // The target is split as domain\name. The first segment
                                        // picks the domain group and the second is shown in the
                                        // Name column, so any further segments are ignored.
                                        sDomain2 = sSplit[0];
                                        sGroup = sSplit[1];
                                        // "Service Pack 2" becomes "SP 2".
                                        sService = objMachine2.ServicePack;
                                        sService = sService.Replace("Service Pack", "SP");
                                        sService = sService.Replace("(R)", "").Trim();
                                        StringBuilder sbTemp = new StringBuilder();
                                        // Each row starts with class "null" and switches between
                                        // highlight and normal on hover through inline handlers.
                                        sbTemp.Append("                   <tr class=\"null\" onMouseOver=\"this.className='highlight';\" onMouseOut=\"this.className='normal';\">\n");
                                        // Machines with detail data get every cell wrapped in a
                                        // link to their page, and their Last Scanned cell shows
                                        // the scan start time. Other machines get plain text and
                                        // their own LastSeen value.
                                        if (htData[sKey] != null)
                                        {
                                            // Every "../../" is stripped from the shared icon
                                            // markup, because this page is saved directly in
                                            // RootPath.
                                            sbTemp.Append("                     <td nowrap>" + Convert.ToString(htImages["ComputerSystemSmall"]).Replace("../../", "") + "&nbsp;<a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(sGroup) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.Username)) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(sTemp2) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(sService) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.CPU)) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.RAM)) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.IPAddress)) + "</a></td>\n");

                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.SerialNumber)) + "</a></td>\n");
                                            sbTemp.Append("                     <td nowrap><a href='" + sUrl + "' class='Bold10'>" + HttpUtility.HtmlEncode(Convert.ToString(m_objScan.StartTime)) + "</a></td>\n");
                                        }
                                        else
                                        {
                                            // The same columns without links; the values are still
                                            // HTML-encoded.
                                            sbTemp.Append("                     <td nowrap>" + Convert.ToString(htImages["ComputerSystemSmall"]).Replace("../../", "") + "&nbsp;" + HttpUtility.HtmlEncode(sGroup) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.Username)) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(sTemp2) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(sService) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.CPU)) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.RAM)) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.IPAddress)) + "</td>\n");
                                            sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.SerialNumber)) + "</td>\n");
                                            if (objMachine2 != null)
                                            {
                                                sbTemp.Append("                     <td nowrap>" + HttpUtility.HtmlEncode(Convert.ToString(objMachine2.LastSeen)) + "</td>\n");
                                            }
                                            else
                                            {
                                                sbTemp.Append("                     <td nowrap>No Scans available</td>\n");
                                            }
                                        }
                                        sbTemp.Append("                   </tr>\n");
                                        // Creates the domain's builder on first use, so rows from
                                        // the same domain accumulate in one section.
                                        if (htMainData[sDomain2] == null)
                                        {
                                            htMainData[sDomain2] = new StringBuilder();
                                        }
                                        // Append returns the same builder, so this assignment only
                                        // stores it back under the same key.
                                        htMainData[sDomain2] = ((StringBuilder)htMainData[sDomain2]).Append(sbTemp.ToString());

                                    }
                                    catch (Exception dExcep)
                                    {
                                        // Logged only when error tracing is enabled; the loop then
                                        // moves on to the next key.
                                        System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, dExcep);
                                    }
                                }
                                {
                                    // sbDomains holds the per-domain tables and sbDomainData the
                                    // index of links to them; the index is written into the report
                                    // first.
                                    StringBuilder sbDomains = new StringBuilder();
                                    {
                                        StringBuilder sbDomainData = new StringBuilder();
                                        sbDomainData.Append("              <tr>\n");
                                        sbDomainData.Append("                <td bgcolor='<iQ>Colour.Medium</iQ>' class='Bold12'>Domains</td>\n");
                                        sbDomainData.Append("                </tr>\n");
                                        sbDomainData.Append("              <tr>\n");
                                        sbDomainData.Append("                <td>\n");
                                        sbDomainData.Append("                 <table width='100%' border='0' cellspacing='0' cellpadding='3'>\n");
                                        // Hashtable enumeration order is unspecified, so domains
                                        // appear in no guaranteed order. The index entries and the
                                        // sections come from the same pass, so their orders match.
                                        foreach (string sKey in htMainData.Keys)
                                        {
                                            // Each index entry links to the anchor in that
                                            // domain's section header, and both are built from the
                                            // same encoded key.
                                            sbDomainData.Append("                     <tr><td class='Size12'><a href='#" + HttpUtility.HtmlEncode(sKey) + "'>" + HttpUtility.HtmlEncode(sKey) + "</a></td></tr>\n");
                                            sTemp2 = stText.ToString();
                                            sTarget2 = sTemp2 + "\n" + ((StringBuilder)htMainData[sKey]).ToString();
                                            // Section header followed by the domain's rows, with
                                            // the domain name filled into both the anchor and the
                                            // visible title.
                                            sbDomains.Append(sTarget2.Replace("<iQ>DOMAIN</iQ>", HttpUtility.HtmlEncode(sKey)));
                                            // Closes the row, tbody and table left open by stText.
                                            sbDomains.Append("                   </tr>\n");
                                            sbDomains.Append("                 </tbody></table>\n");
                                            sbDomains.Append("              </tr>\n");
                                        }
                                        sbDomainData.Append("                 </table>\n");
                                        sbText.Append(sbDomainData);
                                        sbText.Append(sbDomains);
                                        // Closes the outer structure opened at the start of
                                        // sbText.
                                        sbText.Append("              </table>\n");
                                        sbText.Append("                  </td>\n");
                                        sbText.Append("                </tr>\n");
                                        sbText.Append("              </table>\n");
                                        // A fresh copy of the template for the main page, with the
                                        // report type set to "Machine".
                                        string sTarget = sReportBase;
                                        sTarget = sTarget.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
                                        sTarget = sTarget.Replace("<iQ>TYPE</iQ>", "Machine");
                                        sTarget = sTarget.Replace("<iQ>REPORT</iQ>", sbText.ToString());
                                        // Paths
                                        sTarget = sTarget.Replace("<iQ>JSPATH</iQ>", "../js/");
                                        // Written as RootPath\MachineReport.html. The htPages
                                        // entry maps the "Machine Report" title to that file name,
                                        // relative to RootPath.
                                        SaveReport(_data.RootPath + @"\MachineReport.html", sTarget, false);
                                        htPages["Machine Report"] = "MachineReport.html";
                                        System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed generating HTML web reports");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception jException)
            {
                // Any failure outside the per-machine block, including file and directory errors,
                // ends generation here and is traced when error tracing is on.
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, jException);
            }
        }
		#endregion
	}
}
