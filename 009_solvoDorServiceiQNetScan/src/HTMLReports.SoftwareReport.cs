/*
 * Builds the software HTML reports from one template file. The output is a main page with a header
 * and a three-column grid of category links, plus one page per category listing each program's
 * risk, standard, license and install counts and cost, followed by category totals. The template
 * is read once and its scan-time and type placeholders are filled. That partly filled text is then
 * reused for every page by replacing its report placeholder. Software rows are built first and
 * grouped by category name, then written per category in alphabetical name order. Any exception
 * ends the run and is only traced.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
         #region Software
         /// <summary>
         /// Reads from _data and m_objScan, writes files through SaveReport under _data.RootPath
         /// and records the main page in htPages; nothing is returned. When the template file is
         /// absent the method does nothing and logs nothing.
         /// </summary>
         internal void CreateSoftwareReport()
         {
             // One handler covers the whole run, so a failure part way leaves the category pages
             // already saved on disk and skips the main page and its htPages entry.
             try
             {
                 string strReport = "";
                 // The template path is built from the executing directory with backslash
                 // separators.
                 if (File.Exists(_data.ExecutingPath + "\\Templates\\HTMLReport.html"))
                 {
                     System.Diagnostics.Trace.WriteLineIf(
                         iQNetScanServicePlugin.m_switchLogging.TraceInfo,
                         "Generating HTML Software web reports");

                     //Open with StreamReader.
                     StreamReader sr = new StreamReader(_data.ExecutingPath + "\\Templates\\HTMLReport.html");

                     //Replace with data from file.
                     strReport = sr.ReadToEnd();

                     //Close file.
                     sr.Close();
                     // strFileReport keeps the shared template text; its REPORT placeholder stays
                     // in place until the main page is saved, so each category page can fill it
                     // with its own content.
                     string strFileReport = strReport;

                     #region Main Report Params
                     //Populate the main report with the local summary
                     strFileReport = strReport.Replace("<iQ>ScanTime</iQ>", m_objScan.ScheduledTime.ToString());
                     strFileReport = strFileReport.Replace("<iQ>TYPE</iQ>", "Software");

                     // sb holds the header shared by every page: it opens an outer two-column
                     // table that is left open here and closed by each category page after its own
                     // table.
                     StringBuilder sb = new StringBuilder();
                     sb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                     sb.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
                     sb.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Software'>Software Report</a></td>\n");
                     sb.Append("              </tr>\n");
                     #endregion

                     // htReports maps a category name to a Hashtable of software name to prepared
                     // row HTML; each key becomes one Software-*.html page.
                     Hashtable htReports = new Hashtable();
                     #region Category Table
                     StringBuilder sbCategoryTable = new StringBuilder();
                     sbCategoryTable.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
                     sbCategoryTable.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                     sbCategoryTable.Append("                <td colspan='3' bgcolor='<iQ>Colour.Medium</iQ>' class='Bold12'>Software categories</td>\n");
                     sbCategoryTable.Append("              </tr>\n");

                     // Categories are the values of _data.htCategories, so their order follows
                     // that hash table's enumeration.
                     ArrayList alCategories = new ArrayList();
                     alCategories.AddRange(_data.htCategories.Values);

                     // Each pass builds one table row of up to three cells, advancing i before
                     // each read. A read past the end throws and is swallowed, which leaves that
                     // cell out. With 4 categories, the first pass reads 0, 1 and 2; since 2 is
                     // below 4, a second pass reads 3 and then fails at 4 and 5, giving a one-cell
                     // row, and i=5 ends the loop.
                     int i = -1;
                     while (i < alCategories.Count) // while Categories
                     {
                         string strCat = "";
                         sbCategoryTable.Append("              <tr>\n");

                         try
                         {
                             i++;
                             strCat = alCategories[i].ToString();

                             // Seeding an empty entry for each category means every category gets
                             // its own page even when no software falls into it; such a page shows
                             // only headers and zero totals.
                             htReports[strCat] = new Hashtable();

                             // The link target drops spaces from the name, matching the file name
                             // used when the category pages are saved.
                             if (strCat != null)
                                 sbCategoryTable.Append("<td class='Bold12' nowrap><a href='Software-" + System.Net.WebUtility.HtmlEncode(strCat.Replace(" ", "")) + ".html'>" + System.Net.WebUtility.HtmlEncode(strCat) + "</a></td>\n");
                             else
                                 sbCategoryTable.Append("<td>&nbsp;</td>");
                         }
                         catch
                         {
                         }

                         // Second column of the row, by the same steps as the first.
                         try
                         {
                             i++;
                             strCat = alCategories[i].ToString();

                             htReports[strCat] = new Hashtable();

                             if (strCat != null)
                                 sbCategoryTable.Append("<td class='Bold12' nowrap><a href='Software-" + System.Net.WebUtility.HtmlEncode(strCat.Replace(" ", "")) + ".html'>" + System.Net.WebUtility.HtmlEncode(strCat) + "</a></td>\n");
                             else
                                 sbCategoryTable.Append("<td>&nbsp;</td>");
                         }
                         catch
                         {
                         }

                         // Third column; after it i is on the last index tried, which the while
                         // test checks against the count.
                         try
                         {
                             i++;
                             strCat = alCategories[i].ToString();

                             htReports[strCat] = new Hashtable();

                             if (strCat != null)
                                 sbCategoryTable.Append("<td class='Bold12' nowrap><a href='Software-" + System.Net.WebUtility.HtmlEncode(strCat.Replace(" ", "")) + ".html'>" + System.Net.WebUtility.HtmlEncode(strCat) + "</a></td>\n");
                             else
                                 sbCategoryTable.Append("<td>&nbsp;</td>");
                         }
                         catch
                         {
                         }
                         sbCategoryTable.Append("              </tr>\n");
                     } // while Categories

                     // The category grid is nested inside one spanning cell of the outer header
                     // table.
                     sbCategoryTable.Append("            </table>\n");

                     sb.Append("              <tr>\n");
                     sb.Append("                     <td colspan='2'>" + sbCategoryTable.ToString() + "</td>\n");
                     sb.Append("              </tr>\n");
                     #endregion

                     #region Software table
                     bool bAltColor = false;
                     Hashtable htTotals = new Hashtable();
                     ArrayList alSoftwareIDs = new ArrayList();
                     // HTML_LICENSING_VERBOSE chooses between every software ID keyed in
                     // htSoftwareKeyedByID and only the installed list; in the second case the
                     // same ArrayList is referenced, not copied, and it is only read here.
                     if (HTML_LICENSING_VERBOSE)
                         alSoftwareIDs.AddRange(_data.htSoftwareKeyedByID.Keys);
                     else
                         alSoftwareIDs = _data.alInstalledSoftware;

                     // alSoftware collects one name per processed program; sorted later, it sets
                     // the row order on every category page.
                     ArrayList alSoftware = new ArrayList();
                     // Each element is unboxed to long, so the ID lists must hold boxed long
                     // values.
                     foreach (long lID in alSoftwareIDs)
                     {
                         solvoDor.iQNetScan.Software objSoftware = (solvoDor.iQNetScan.Software)_data.htSoftwareObj[lID];
                         string sCategory = "";

                         // Software whose category ID has no entry in htCategories is filed under
                         // "Unassigned", which gets a page only through this path since it was not
                         // seeded above.
                         if (_data.htCategories[objSoftware.SoftwareCategoryID] != null)
                             sCategory = Convert.ToString(_data.htCategories[objSoftware.SoftwareCategoryID]);
                         else
                             sCategory = "Unassigned";

                         double dblCost = objSoftware.CostPerLicense;

                         long lInstallCount = global::iQNetScan.DAL.Utils.GetLong(_data.htSoftwareCounts[lID]);

                         ArrayList alInstalledOn = (ArrayList)_data.htInstalledOn[lID];
                         if (alInstalledOn == null)
                         {
                             alInstalledOn = new ArrayList();
                         }

                         long lAssigned = 0;
                         // A missing entry means no assigned licenses; a present entry must be a
                         // boxed long for the cast.
                         if (_data.htAssignedLicenses[lID] != null)
                             lAssigned = (long)_data.htAssignedLicenses[lID];

                         // Cost counts only installs not covered by assigned licenses: at 50 per
                         // license with 10 installs and 4 assigned, 50 × 6 = 300. When more
                         // licenses are assigned than installed, the result is negative.
                         double dblTotalCost = dblCost * (lInstallCount - lAssigned);

                         // Looks up or creates the running totals for this category, adds this
                         // program's figures and stores the object back under the same key.
                         SoftwareTotals st = new SoftwareTotals();
                         if (htTotals[sCategory] == null)
                             htTotals[sCategory] = st;
                         else
                             st = (SoftwareTotals)htTotals[sCategory];

                         st.TotalInstallCount = st.TotalInstallCount + lInstallCount;
                         st.TotalAssigned = st.TotalAssigned + lAssigned;
                         st.TotalLicenses = st.TotalLicenses + objSoftware.LicenseCount;
                         st.TotalCost = st.TotalCost + dblTotalCost;
                         htTotals[sCategory] = st;

                         // The same figures are also added to a running total under the key "All
                         // Software".
                         SoftwareTotals stAll = new SoftwareTotals();
                         if (htTotals["All Software"] == null)
                             htTotals["All Software"] = stAll;
                         else
                             stAll = (SoftwareTotals)htTotals["All Software"];

                         stAll.TotalInstallCount = stAll.TotalInstallCount + lInstallCount;
                         stAll.TotalAssigned = stAll.TotalAssigned + lAssigned;
                         stAll.TotalLicenses = stAll.TotalLicenses + objSoftware.LicenseCount;
                         stAll.TotalCost = stAll.TotalCost + dblTotalCost;
                         htTotals["All Software"] = stAll;

                         // Outside the enterprise edition the standard stays "Enterprise Only". In
                         // the enterprise edition a stored true shows Mandatory, false shows
                         // Prohibited and no entry shows Ignored. The span markup goes into the
                         // cell unencoded.
                         string strStandard = "Enterprise Only";
                         if (iQNetScanServicePlugin.IsEnterprise)
                         {
                             if (_data.htSoftwareStandards[objSoftware.ID] != null)
                             {
                                 bool bMandatory = (bool)_data.htSoftwareStandards[objSoftware.ID];
                                 if (bMandatory == false)
                                 {
                                     strStandard = "<span class='Warning'>Prohibited</span>";
                                 }
                                 else
                                 {
                                     strStandard = "<span class='Warning'>Mandatory</span>";
                                 }
                             }
                             else
                             {
                                 strStandard = "Ignored";
                             }
                         }

                         #region Software Entry
                         // Row HTML is built once per program and stored; its bgcolor holds a
                         // COLOR placeholder that is swapped for the striping colour when the page
                         // is written, because the row's position is not known yet.
                         StringBuilder sbSoftwareEntry = new StringBuilder();
                         string strHREF = "";
                         // Enterprise links point at the program's anchor on Software.html, named
                         // with spaces removed as in the row's own anchor; otherwise the link goes
                         // to the standards report.
                         if (iQNetScanServicePlugin.IsEnterprise)
                             strHREF = "Software.html#" + objSoftware.Name.Replace(" ", "");
                         else
                             strHREF = "StandardsReport.html";
                         sbSoftwareEntry.Append("              <tr bgcolor='<iQ>COLOR</iQ>'>\n");
                         sbSoftwareEntry.Append("                <td><a name='" + System.Net.WebUtility.HtmlEncode(objSoftware.Name.Replace(" ", "")) + "'</a><a href='" + System.Net.WebUtility.HtmlEncode(strHREF) + "'>" + System.Net.WebUtility.HtmlEncode(objSoftware.Name) + "</a></td>\n");
                         sbSoftwareEntry.Append("                <td>" + System.Net.WebUtility.HtmlEncode(sCategory) + "</td>\n");
                         if (iQNetScanServicePlugin.IsEnterprise)
                         {
                             // Risk levels 0 to 3 map to low, medium, high and acceptable. A
                             // stored value outside that range adds no cell, and no stored value
                             // shows Unknown.
                             if (_data.htRisks[objSoftware.ID] != null)
                             {
                                 long lRiskLevel = (long)_data.htRisks[objSoftware.ID];
                                 switch (lRiskLevel)
                                 {
                                     case 0:
                                         sbSoftwareEntry.Append("                <td><font color='#15A80A'> Low Risk </font></td>\n");
                                         break;
                                     case 1:
                                         sbSoftwareEntry.Append("                <td><font color='#FFA200'> Medium Risk </font></td>\n");
                                         break;
                                     case 2:
                                         sbSoftwareEntry.Append("                <td><font color='#FF0000'> High Risk </font></td>\n");
                                         break;
                                     case 3:
                                         sbSoftwareEntry.Append("                <td><font color='#144DC0'> Acceptable Risk </font></td>\n");
                                         break;
                                 }
                             }
                             else
                                 sbSoftwareEntry.Append("                <td>Unknown</td>\n");
                         }
                         else
                         {
                             sbSoftwareEntry.Append("                <td>Enterprise Only</td>\n");
                         }
                         sbSoftwareEntry.Append("                <td>" + strStandard + "</td>\n");
                         sbSoftwareEntry.Append("                <td>" + objSoftware.LicenseCount + "</td>\n");
                         sbSoftwareEntry.Append("                <td>" + lAssigned + "</td>\n");
                         sbSoftwareEntry.Append("                <td>" + lInstallCount + "</td>\n");
                         // Cost is written with default double formatting and no currency symbol,
                         // which appears in the column header instead.
                         sbSoftwareEntry.Append("                <td>" + dblTotalCost + "</td>\n");
                         sbSoftwareEntry.Append("              </tr>\n");
                         #endregion

                         alSoftware.Add(objSoftware.Name);

                         // Fetches this category's row table, creating it when absent; storing
                         // htHTML back afterwards covers both cases.
                         Hashtable htHTML = new Hashtable();

                         if (htReports[sCategory] == null)
                             htReports[sCategory] = new Hashtable();
                         else
                             htHTML = (Hashtable)htReports[sCategory];

                         // Rows are keyed by name within a category, so a later program with the
                         // same name in the same category replaces the earlier row.
                         htHTML[objSoftware.Name] = sbSoftwareEntry.ToString();
                         htReports[sCategory] = htHTML;
                     }

                     // Sorting the names once gives one alphabetical order that every category
                     // page follows.
                     alSoftware.Sort();

                     #region Write Software Reports
                     // One page is written per key of htReports: every seeded category, plus
                     // "Unassigned" when it was used.
                     foreach (string strKey in htReports.Keys)
                     {
                         // Each page starts from a fresh copy of the shared header, so one page's
                         // table does not carry into the next.
                         string strMainReport = sb.ToString();

                         StringBuilder sbSoftware = new StringBuilder();
                         sbSoftware.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5' class='sortable'>\n");
                         sbSoftware.Append("              <thead><tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                         sbSoftware.Append("                <td class='Bold12'>Software Name</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Category</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Risk Level</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Standard</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Licenses</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Assigned</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Installs</td>\n");
                         sbSoftware.Append("                <td class='Bold12'>Cost to license (" + _data.GetCurrencySymbol() + ")</td>\n");
                         sbSoftware.Append("              </tr></thead><tbody>\n");
                         // Striping restarts per page: the first row is white, the second uses the
                         // light theme colour, and so on alternately.
                         bAltColor = false;

                         string strColor = "";
                         Hashtable hsSoftware = (Hashtable)htReports[strKey];
                         // Walks the sorted name list and keeps only names present in this
                         // category, which yields this category's rows in alphabetical order.
                         foreach (string strSoftware in alSoftware)
                         {
                             if (hsSoftware[strSoftware] != null)
                             {
                                 if (bAltColor == true)
                                 {
                                     strColor = "<iQ>Colour.Light</iQ>";
                                     bAltColor = false;
                                 }
                                 else
                                 {
                                     bAltColor = true;
                                     strColor = "#FFFFFF";
                                 }

                                 sbSoftware.Append(Convert.ToString(hsSoftware[strSoftware]).Replace("<iQ>COLOR</iQ>", strColor));
                             }
                         }

                         // A one-pixel black row spanning all eight columns separates the rows
                         // from the totals.
                         sbSoftware.Append("              </tbody><tr bgcolor='#000000'>\n");
                         sbSoftware.Append("                <td colspan='8' height='1'></td>\n");
                         sbSoftware.Append("              </tr>\n");

                         // A category with no programs has no totals entry, so a default
                         // SoftwareTotals supplies the totals row.
                         SoftwareTotals st = new SoftwareTotals();
                         if (htTotals[strKey] != null)
                             st = (SoftwareTotals)htTotals[strKey];

                         sbSoftware.Append("              <tr class='Warning'>\n");
                         sbSoftware.Append("                <td>Totals</td>\n");
                         sbSoftware.Append("                <td>&nbsp;</td>\n");
                         sbSoftware.Append("                <td>&nbsp;</td>\n");
                         sbSoftware.Append("                <td>&nbsp;</td>\n");
                         sbSoftware.Append("                <td>" + st.TotalLicenses + "</td>\n");
                         sbSoftware.Append("                <td>" + st.TotalAssigned + "</td>\n");
                         sbSoftware.Append("                <td>" + st.TotalInstallCount + "</td>\n");
                         sbSoftware.Append("                <td>" + st.TotalCost + "</td>\n");
                         sbSoftware.Append("              </tr>\n");
                         sbSoftware.Append("            </table>\n");

                         strMainReport += "              <tr>\n";
                         strMainReport += "                     <td colspan='2'>" + sbSoftware.ToString() + "</td>\n";
                         strMainReport += "              </tr>\n";
                         // Closes the outer table opened by the shared header.
                         strMainReport += "            </table>\n";

                         // Replacing the script path on strFileReport itself has no further effect
                         // after the first page, since the placeholder is gone. The report
                         // placeholder is replaced only in a copy, so strFileReport keeps it for
                         // the next page and the main page.
                         strFileReport = strFileReport.Replace("<iQ>JSPATH</iQ>", "../js/");
                         string strCatReport = strFileReport.Replace("<iQ>REPORT</iQ>", strMainReport);
                         // The file name removes spaces from the category name, matching the hrefs
                         // in the category grid.
                         SaveReport(_data.RootPath + "\\Software-" + strKey.Replace(" ", "") + ".html", strCatReport, false);
                     }
                     #endregion
                     #endregion

                     #region Save main software report
                     // The main page gets only the header and the category grid, without any
                     // category table.
                     strFileReport = strFileReport.Replace("<iQ>REPORT</iQ>", sb.ToString());
                     strFileReport = strFileReport.Replace("<iQ>JSPATH</iQ>", "../js/");
                     SaveReport(_data.RootPath + "\\SoftwareReport.html", strFileReport, false);
                     // The page is registered in htPages only after the save call returns.
                     htPages["Software Report"] = "SoftwareReport.html";
                     #endregion
                 }
             }
             catch (Exception e)
             {
                 // The exception is logged only when error tracing is enabled.
                 System.Diagnostics.Trace.WriteLineIf(
                     iQNetScanServicePlugin.m_switchLogging.TraceError,
                     e);
             }
         }
         #endregion
	}
}
