/*
 * Builds the licensing HTML page from a template and writes it to the report root.
 * CreateLicensingReport works from the scan's shared `_data` tables: install counts, software
 * objects, per-software assigned licenses and the installed-software list. It sorts each priced or
 * licensed product into an under-licensed, over-licensed or (in verbose mode) exactly-licensed
 * group, keyed by a computed cost. It then draws two pie charts and writes the three groups as
 * tables, highest cost first, each with a totals footer. The page is saved and registered in
 * `htPages`; any exception is logged through the error trace switch, and no page is saved.
 */
#define TRACE
#define DEBUG

using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using System.Timers;
using solvoDor.iQNetScan;
using solvoDor.obsaVik;
using System.Management;
using System.Net;
using Infragistics.UltraChart.Shared.Styles.Text;
using System.Reflection.Emit;

namespace solvoDor.Service.iQNetScan
{
    public partial class HTMLReports
    {
        /// <summary>
        /// Produces LicensingReport.html in `_data.RootPath`, or does nothing if the template is
        /// missing. Rows are collected first, into hashtables keyed by their cost value, and
        /// emitted only after all costs are known so the tables can be ordered by cost.
        /// </summary>
        internal void CreateLicensingReport()
        {
            try
            {
                // Without the shared template no page is built, and "Licensing Report" is never
                // added to `htPages`, so callers that list `htPages` will not show this report.
                if (File.Exists(_data.ExecutingPath + "\\Templates\\HTMLReport.html"))
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Generating HTML Licensing web reports");
                    // The whole template is read into memory and the reader closed before any
                    // substitution; later steps only do string replacement on this copy.
                    StreamReader stream = new StreamReader(_data.ExecutingPath + "\\Templates\\HTMLReport.html");
                    string html = stream.ReadToEnd();
                    stream.Close();

                    string strFullHTML = html;
                    // ScheduledTime is written with its default ToString, so the shown scan time
                    // follows the formatting of the current culture.
                    strFullHTML = strFullHTML.Replace("<iQ>ScanTime</iQ>", this.m_objScan.ScheduledTime.ToString());
                    strFullHTML = strFullHTML.Replace("<iQ>TYPE</iQ>", "Software");

                    // we have a higher level licensing report
                    StringBuilder sbLevelReport = new StringBuilder();

                    // Outer table of the page: a title row, then a row of chart cells, then a row
                    // that holds the cost tables. The trailing `<tr>` opened here is never given
                    // cells before the next row is appended.
                    sbLevelReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                    sbLevelReport.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
                    sbLevelReport.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Software'>Licensing Report</a></td>\n");
                    sbLevelReport.Append("              </tr>\n");
                    sbLevelReport.Append("              <tr>\n");

                    // One alternation flag serves all three tables; it is toggled per row in the
                    // order rows are emitted. Because under, over and licensed rows are emitted
                    // interleaved per cost key, the striping within one table also depends on how
                    // many rows the other tables received between its rows.
                    bool bAlternate = false;

                    ArrayList alSoftware = new ArrayList();

                    // Holds one total-cost value per reported product, duplicates included; after
                    // sorting it drives the output order of all three tables.
                    ArrayList m_objKeys = new ArrayList();
                    // Each of these maps a total cost (boxed double) to an ArrayList of finished
                    // row HTML strings, so products with exactly equal cost share one list and
                    // keep their discovery order.
                    Hashtable htUnderLicensed = new Hashtable();
                    Hashtable htOverLicensed = new Hashtable();
                    Hashtable htLicensed = new Hashtable();

                    if (HTML_LICENSING_VERBOSE)
                    {
                        alSoftware.AddRange(_data.htSoftwareKeyedByID.Keys);
                    }

                    ///
                    /// Over licensed totals
                    long lOverTotalInstall = 0;
                    // Running sums written in the tables' totals rows and fed to the charts; each
                    // group sums only the products placed in that group.
                    long lOverTotalLicensed = 0;
                    long lOverTotalAssigned = 0;
                    double dOverTotalDifference = 0;

                    ///
                    /// Under licensed totals
                    long lUnderTotalInstall = 0;
                    long lUnderTotalLicensed = 0;
                    long lUnderTotalAssigned = 0;
                    double dUnderTotalDifference = 0;

                    ///
                    /// Licensed totals
                    long lTotalInstall = 0;
                    long lTotalLicensed = 0;
                    long lTotalAssigned = 0;
                    double dTotalDifference = 0;


                    // Walks every software ID that has an install count; the iteration order of
                    // this Hashtable decides the order of rows that tie on cost.
                    foreach (long lSoftwareID in _data.htSoftwareCounts.Keys)
                    {
                        // Only installed software is reported unless verbose mode is on, in which
                        // case every counted ID is considered.
                        if (_data.alInstalledSoftware.Contains(lSoftwareID) || HTML_LICENSING_VERBOSE)
                        {
                            Software software = ((Software)_data.htSoftwareObj[lSoftwareID]);

                            // Products with a per-license cost below 0.01 and fewer than one
                            // license are skipped entirely, even in verbose mode, so free
                            // unlicensed software never appears in any table or total.
                            double dCostToLicense = software.CostPerLicense;

                            if (dCostToLicense >= 0.01 || software.LicenseCount >= 1)
                            {
                                // The value in htSoftwareCounts is unboxed as a long; a value
                                // boxed as any other type would throw and end the whole report
                                // through the outer catch.
                                long lInstallCount = (long)_data.htSoftwareCounts[lSoftwareID];
                                ArrayList alComputerIDs = (ArrayList)_data.htInstalledOn[lSoftwareID];
                                long lAssignedLicenses = 0;
                                // Software with no entry in htAssignedLicenses counts as zero
                                // assigned licenses.
                                if (_data.htAssignedLicenses[lSoftwareID] != null)
                                {
                                    lAssignedLicenses = ((long)_data.htAssignedLicenses[lSoftwareID]);
                                }
                                // Positive means more installs than licenses (under-licensed),
                                // negative means spare licenses (over-licensed), zero means
                                // balanced. Example: 10 installs and 4 licenses give 6.
                                long lDifference = lInstallCount - software.LicenseCount;
                                double dTotalCost = 0;
                                // For spare licenses the cost is the price of the unused licenses:
                                // 2 installs, 5 licenses at 20 give 20 × 3 = 60, shown as
                                // "Potential saving".
                                if (lDifference < 0)
                                {
                                    dTotalCost = dCostToLicense * (software.LicenseCount - lInstallCount);
                                }
                                else
                                {
                                    // Otherwise the cost covers installs not backed by an assigned
                                    // license, not the license shortfall: 10 installs, 4 licenses,
                                    // 3 assigned at 50 each give 50 × (10 − 3) = 350. If assigned
                                    // exceeds installs, the result is negative.
                                    dTotalCost = dCostToLicense * (lInstallCount - lAssignedLicenses);
                                }
                                string strLink = "";
                                // Enterprise builds link each name to an anchor in Software.html
                                // made by removing spaces from the name; other builds all link to
                                // StandardsReport.html.
                                if (iQNetScanServicePlugin.IsEnterprise == true) {
                                    strLink = "Software.html#" + software.Name.Replace(" ", "");
                                } else {
                                    strLink = "StandardsReport.html";
                                }
                                StringBuilder sbRow = new StringBuilder();
                                // The row keeps a COLOR placeholder because its stripe colour
                                // depends on its final position, which is known only after
                                // sorting.
                                sbRow.Append("              <tr bgcolor='<iQ>COLOR</iQ>'>\n");
                                // The name is HTML-encoded both in the anchor and the visible
                                // text; the anchor uses the space-stripped name so other pages can
                                // target `#Name`.
                                sbRow.Append("                <td><a name='" + WebUtility.HtmlEncode(software.Name.Replace(" ", "")) + "'></a><a href='" + WebUtility.HtmlEncode(strLink) + "'>" + WebUtility.HtmlEncode(software.Name) + "</a></td>\n");
                                sbRow.Append("                <td>" + lInstallCount + "</td>\n");
                                sbRow.Append("                <td>" + software.LicenseCount + "</td>\n");
                                sbRow.Append("                <td>" + lAssignedLicenses + "</td>\n");
                                sbRow.Append("                <td>" + lDifference + "</td>\n");
                                // Costs are written with double's default ToString, so no rounding
                                // or currency formatting is applied and the decimal separator
                                // follows the current culture.
                                sbRow.Append("                <td>" + dCostToLicense + "</td>\n");
                                sbRow.Append("                <td>" + dTotalCost + "</td>\n");
                                sbRow.Append("              </tr>\n");
                                // The key is recorded before the group check, so balanced products
                                // in non-verbose mode still add a key that matches no stored row.
                                m_objKeys.Add(dTotalCost);
                                // Sorting by sign of the difference puts each product in at most
                                // one group; balanced products are kept only in verbose mode.
                                if (lDifference > 0)
                                {
                                    ArrayList alLicenses = (ArrayList)htUnderLicensed[dTotalCost];
                                    if (alLicenses == null)
                                    {
                                        alLicenses = new ArrayList();
                                    }
                                    alLicenses.Add(sbRow.ToString());
                                    htUnderLicensed[dTotalCost] = alLicenses;
                                    // add the totals
                                    lUnderTotalInstall += lInstallCount;
                                    lUnderTotalLicensed += software.LicenseCount;
                                    lUnderTotalAssigned += lAssignedLicenses;
                                    dUnderTotalDifference += dTotalCost;
                                }
                                else if (lDifference < 0)
                                {

                                    // Same bucketing as the under-licensed branch: append the row
                                    // to the list for this cost, creating the list on first use,
                                    // and store it back.
                                    ArrayList alLicenses = (ArrayList)htOverLicensed[dTotalCost];
                                    if (alLicenses == null)
                                    {
                                        alLicenses = new ArrayList();
                                    }
                                    alLicenses.Add(sbRow.ToString());
                                    htOverLicensed[dTotalCost] = alLicenses;
                                    // add the totals
                                    lOverTotalInstall += lInstallCount;
                                    lOverTotalLicensed += software.LicenseCount;
                                    lOverTotalAssigned += lAssignedLicenses;
                                    dOverTotalDifference += dTotalCost;
                                }
                                else if (HTML_LICENSING_VERBOSE)
                                {
                                    // Verbose-only bucket for products whose install count equals
                                    // their license count.
                                    ArrayList alLicenses = (ArrayList)htLicensed[dTotalCost];
                                    if (alLicenses == null)
                                    {
                                        alLicenses = new ArrayList();
                                    }
                                    alLicenses.Add(sbRow.ToString());
                                    htLicensed[dTotalCost] = alLicenses;
                                    // add the totals
                                    lTotalInstall += lInstallCount;
                                    lTotalLicensed += software.LicenseCount;
                                    lTotalAssigned += lAssignedLicenses;
                                    dTotalDifference += dTotalCost;
                                }
                            }
                        }
                    }
                    {
                        // Holds the two chart cells that make up the second row of the outer
                        // table.
                        StringBuilder sbReport = new StringBuilder();
                        // Each chart cell is opened and closed outside the try, so a failed chart
                        // still leaves an empty half-width cell and keeps the row's layout.
                        sbReport.Append("\t\t\t<td width='50%'>");
                        string strGraphTitle = "Unlicensed Software";
                        string strInfoTooltip = "This graph represents the total number of unlicensed software against the currently installed software." + "<br>" + "Click graph for larger image.";
                        Hashtable htColumnsUL = new Hashtable();
                        Hashtable htDataUL = new Hashtable();
                        htColumnsUL["Name"] = typeof(string);
                        htColumnsUL["Value"] = typeof(int);
                        try
                        {
                            // The first pie covers only under-licensed products: slices are
                            // installs minus licenses and licenses. Example: totals of 30 installs
                            // and 18 licenses give slices of 12 and 18.
                            htDataUL["Unlicensed"] = new object[] { lUnderTotalInstall - lUnderTotalLicensed };
                            htDataUL["Licensed"] = new object[] { lUnderTotalLicensed };
                            // The images folder is created on demand so CreateChart has a place to
                            // write.
                            if (!Directory.Exists(_data.RootPath + "\\images"))
                                Directory.CreateDirectory(_data.RootPath + "\\images");
                            string strThumb = "images/Licensing-sml.jpg";
                            string strFull = "images/Licensing.jpg";
                            // The chart is rendered to Licensing.jpg; the HTML is added only when
                            // CreateChart reports success, and any exception is swallowed, leaving
                            // the cell empty.
                            if (this.CreateChart(strGraphTitle, htColumnsUL, htDataUL, true, _data.RootPath + "\\" + strFull, false, Infragistics.UltraChart.Shared.Styles.ChartType.PieChart, true) == true)
                            {
                                sbReport.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
                                sbReport.Append("              <tr>\n");
                                // The page shows Licensing-sml.jpg inline and opens Licensing.jpg
                                // in a new window when clicked.
                                sbReport.Append("                <td><a href='" + strFull + "' target='_blank'><img src='" + strThumb + "' border='0' align='absmiddle'></td>\n");
                                sbReport.Append("              </tr>\n");
                                sbReport.Append("              <tr>\n");
                                sbReport.Append("                <td>" + strInfoTooltip + "</td>\n");
                                sbReport.Append("              </tr>\n");
                                sbReport.Append("            </table>\n");
                            }
                        }
                        catch (Exception e1)
                        {
                        }
                        sbReport.Append("\t\t\t</td>");


                        // Column settings and data are rebuilt for the second chart; it uses the
                        // same title as the first.
                        sbReport.Append("\t\t\t<td width='50%'>");
                        htColumnsUL = new Hashtable();
                        htDataUL = new Hashtable();
                        strGraphTitle = "Unlicensed Software";
                        htColumnsUL = new Hashtable();
                        htColumnsUL["Name"] = typeof(string);
                        htColumnsUL["Value"] = typeof(int);
                        try
                        {
                            // Assigned and available licenses are summed over the under- and
                            // over-licensed groups only; balanced products in verbose mode are not
                            // counted.
                            htDataUL["Assigned"] = new object[] { lUnderTotalAssigned + lOverTotalAssigned };
                            htDataUL["Available"] = new object[] { lUnderTotalLicensed + lOverTotalLicensed };
                            if (!Directory.Exists(_data.RootPath + "\\images"))
                                Directory.CreateDirectory(_data.RootPath + "\\images");
                            string strTooltip = "This graph represents the total number of assigned licenses against the total number available." + "<br>" + "Click graph for larger image.";
                            string strThumb = "images/Assigned.jpg";
                            string strFull = "images/Assigned-sml.jpg";

                            // The chart is written to the path held in strThumb (Assigned.jpg),
                            // the file the link opens; the inline image refers to
                            // Assigned-sml.jpg.
                            if (htColumnsUL.Keys.Count > 0 && htDataUL.Keys.Count > 0 && this.CreateChart(strGraphTitle, htColumnsUL, htDataUL, true, _data.RootPath + "\\" + strThumb, false, Infragistics.UltraChart.Shared.Styles.ChartType.PieChart, true) == true)
                            {
                                sbReport.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
                                sbReport.Append("              <tr>\n");
                                sbReport.Append("                <td><a href='" + strThumb + "' target='_blank'><img src='" + strFull + "' border='0' align='absmiddle'></td>\n");
                                sbReport.Append("              </tr>\n");
                                sbReport.Append("              <tr>\n");
                                sbReport.Append("                <td>" + strTooltip + "</td>\n");
                                sbReport.Append("              </tr>\n");
                                sbReport.Append("            </table>\n");
                            }
                        }
                        catch (Exception e)
                        {
                        }
                        sbReport.Append("\t\t\t</td>");

                        ///
                        /// Sort the lists in order
                        try
                        {
                            // ArrayList.Sort orders the cost keys ascending; any failure is
                            // ignored and the keys are used in their insertion order.
                            m_objKeys.Sort();
                        }
                        catch { }

                        string strColour = "";
                        StringBuilder sbUnder = new StringBuilder();
                        // Each group table is opened with a header and an open tbody; rows are
                        // appended below, and the tbody, footer and closing tag are added when the
                        // tables are assembled.
                        sbUnder.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
                        sbUnder.Append("              <thead><tr>\n");
                        sbUnder.Append("                <td colspan='7' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Under'></a>Under licensed software </td>\n");
                        sbUnder.Append("              </tr>\n");
                        sbUnder.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                        sbUnder.Append("                <td class='Bold12'>Software Name</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Install count</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Licenses</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Assigned</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Difference</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbUnder.Append("                <td class='Bold12'>Cost to license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbUnder.Append("              </tr></thead><tbody>\n");
                        StringBuilder sbOver = new StringBuilder();
                        sbOver.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
                        sbOver.Append("              <thead><tr>\n");
                        sbOver.Append("                <td colspan='7' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Over'></a>Over licensed software</td>\n");
                        sbOver.Append("              </tr>\n");
                        sbOver.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                        sbOver.Append("                <td class='Bold12'>Software Name</td>\n");
                        sbOver.Append("                <td class='Bold12'>Install count</td>\n");
                        sbOver.Append("                <td class='Bold12'>Licenses</td>\n");
                        sbOver.Append("                <td class='Bold12'>Assigned</td>\n");
                        sbOver.Append("                <td class='Bold12'>Difference</td>\n");
                        sbOver.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        // Over-licensed rows hold the value of spare licenses, so this column is
                        // headed as a saving rather than a cost.
                        sbOver.Append("                <td class='Bold12'>Potential saving (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbOver.Append("              </tr></thead><tbody>\n");
                        StringBuilder sbLicensed = new StringBuilder();
                        sbLicensed.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
                        sbLicensed.Append("              <thead><tr>\n");
                        sbLicensed.Append("                <td colspan='7' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Licensed'></a>Licensed software</td>\n");
                        sbLicensed.Append("              </tr>\n");
                        sbLicensed.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                        sbLicensed.Append("                <td class='Bold12'>Software Name</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Install count</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Licenses</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Assigned</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Difference</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbLicensed.Append("                <td class='Bold12'>Potential saving (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbLicensed.Append("              </tr></thead><tbody>\n");
                        ArrayList alLicenses = null;
                        // Walking the sorted keys from the end gives descending cost, so the most
                        // expensive gaps and largest savings come first in every table.
                        for (int i = m_objKeys.Count - 1; i >= 0; i--)
                        {
                            // The stored values are doubles, so this unboxing matches the keys
                            // used in the hashtables.
                            double dKey = (double)m_objKeys[i];
                            if (htUnderLicensed[dKey] != null)
                            {
                                alLicenses = (ArrayList)htUnderLicensed[dKey];
                                foreach (string strRow in alLicenses)
                                {
                                    // Starting from false, the first emitted row gets white and
                                    // the next gets the light template colour.
                                    if (bAlternate)
                                    {
                                        strColour = "<iQ>Colour.Light</iQ>";
                                        bAlternate = false;
                                    }
                                    else
                                    {
                                        bAlternate = true;
                                        strColour = "#FFFFFF";
                                    }
                                    sbUnder.Append(strRow.Replace("<iQ>COLOR</iQ>", strColour));
                                }
                                // Clearing the entry after emitting it stops a repeated cost key
                                // in m_objKeys from writing the same rows again, and frees the
                                // strings.
                                htUnderLicensed[dKey] = null;
                            }

                            try
                            {
                                // A forced collection follows each bucket; failures are ignored
                                // and do not affect the output.
                                GC.Collect();
                            }
                            catch (Exception e) { }

                            // Over-licensed rows for the same cost are emitted right after the
                            // under-licensed ones, sharing the stripe flag.
                            if (htOverLicensed[dKey] != null)
                            {
                                alLicenses = (ArrayList)htOverLicensed[dKey];
                                foreach (string strRow in alLicenses)
                                {
                                    if (bAlternate)
                                    {
                                        strColour = "<iQ>Colour.Light</iQ>";
                                        bAlternate = false;
                                    }
                                    else
                                    {
                                        bAlternate = true;
                                        strColour = "#FFFFFF";
                                    }
                                    sbOver.Append(strRow.Replace("<iQ>COLOR</iQ>", strColour));
                                }
                                htOverLicensed[dKey] = null;
                            }
                            try
                            {
                                GC.Collect();
                            }
                            catch (Exception e) { }


                            // The licensed bucket is only filled in verbose mode, so it is only
                            // read then.
                            if (HTML_LICENSING_VERBOSE)
                            {
                                if (htLicensed[dKey] != null)
                                {
                                    alLicenses = (ArrayList)htLicensed[dKey];
                                    foreach (string strRow in alLicenses)
                                    {
                                        if (bAlternate)
                                        {
                                            strColour = "<iQ>Colour.Light</iQ>";
                                            bAlternate = false;
                                        }
                                        else
                                        {
                                            bAlternate = true;
                                            strColour = "#FFFFFF";
                                        }
                                        sbLicensed.Append(strRow.Replace("<iQ>COLOR</iQ>", strColour));
                                    }
                                    htLicensed[dKey] = null;
                                }

                                try
                                {
                                    GC.Collect();
                                }
                                catch (Exception e) { }
                            }
                        }
                        // All row storage is emptied once the tables are built; the row text now
                        // lives only in the three StringBuilders.
                        htOverLicensed.Clear();
                        htUnderLicensed.Clear();
                        htLicensed.Clear();
                        m_objKeys.Clear();

                        try
                        {
                            GC.Collect();
                        }
                        catch (Exception e) { }


                        // Assembles the cost section: jump links to the three tables, then each
                        // table closed with a footer that repeats the column headings, a one-pixel
                        // black rule and a totals row.
                        StringBuilder sbCostReport1 = new StringBuilder();
                        sbCostReport1.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7'><a href='#Under'>Under licensed software</a></td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7'><a href='#Over'>Over licensed software</a></td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7'><a href='#Licensed'>Licensed software</a></td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        // The under-licensed table is closed here because its header and rows were
                        // built earlier with an open tbody.
                        sbCostReport1.Append(sbUnder.ToString());
                        // The tfoot repeats the header so the columns stay labelled under long
                        // tables.
                        sbCostReport1.Append("              </tbody><tfoot><tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Software Name</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Install count</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Licenses</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Assigned</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Difference</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Cost to license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7' height='1' bgcolor='#000000'></td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        // The totals row leaves the difference and per-license cost columns blank,
                        // since those do not add up across products.
                        sbCostReport1.Append("              <tr class='Warning'>\n");
                        sbCostReport1.Append("                <td>Totals</td>\n");
                        sbCostReport1.Append("                <td>" + lUnderTotalInstall + "</td>\n");
                        sbCostReport1.Append("                <td>" + lUnderTotalLicensed + "</td>\n");
                        sbCostReport1.Append("                <td>" + lUnderTotalAssigned + "</td>\n");
                        sbCostReport1.Append("                <td>&nbsp;</td>\n");
                        sbCostReport1.Append("                <td>&nbsp;</td>\n");
                        // The last total is the sum of each row's cost, for example 350 + 120 =
                        // 470 for two under-licensed products.
                        sbCostReport1.Append("                <td>" + dUnderTotalDifference + "</td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7'><br><br><a href='#Under'>Back to Top</a></td>\n");
                        sbCostReport1.Append("              </tr></tfoot></table>\n");
                        // The under-licensed builder is replaced once its text has been copied,
                        // releasing the old buffer.
                        sbUnder = new StringBuilder();
                        sbCostReport1.Append(sbOver.ToString());
                        sbCostReport1.Append("              </tbody><tfoot><tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Software Name</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Install count</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Licenses</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Assigned</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Difference</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbCostReport1.Append("                <td class='Bold12'>Potential Saving (" + _data.GetCurrencySymbol() + ")</td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        sbCostReport1.Append("                <td colspan='7' height='1' bgcolor='#000000'></td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr class='Warning'>\n");
                        sbCostReport1.Append("                <td>Totals</td>\n");
                        sbCostReport1.Append("                <td>" + lOverTotalInstall + "</td>\n");
                        sbCostReport1.Append("                <td>" + lOverTotalLicensed + "</td>\n");
                        sbCostReport1.Append("                <td>" + lOverTotalAssigned + "</td>\n");
                        sbCostReport1.Append("                <td>&nbsp;</td>\n");
                        sbCostReport1.Append("                <td>&nbsp;</td>\n");
                        sbCostReport1.Append("                <td>" + dOverTotalDifference + "</td>\n");
                        sbCostReport1.Append("              </tr>\n");
                        sbCostReport1.Append("              <tr>\n");
                        // Every footer's "Back to Top" targets the Under anchor, the first table
                        // on the page.
                        sbCostReport1.Append("                <td colspan='7'><br><br><a href='#Under'>Back to Top</a></td>\n");
                        sbCostReport1.Append("              </tr></tfoot></table>\n");;
                        sbOver = new StringBuilder();
                        // The licensed table, its footer and totals are added only in verbose
                        // mode.
                        if (HTML_LICENSING_VERBOSE)
                        {
                            sbCostReport1.Append(sbLicensed.ToString());
                            sbCostReport1.Append("              </tbody><tfoot><tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Software Name</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Install count</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Licenses</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Assigned</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Difference</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Cost per license (" + _data.GetCurrencySymbol() + ")</td>\n");
                            sbCostReport1.Append("                <td class='Bold12'>Cost to license (" + _data.GetCurrencySymbol() + ")</td>\n");
                            sbCostReport1.Append("              </tr>\n");
                            sbCostReport1.Append("              <tr>\n");
                            sbCostReport1.Append("                <td colspan='7' height='1' bgcolor='#000000'></td>\n");
                            sbCostReport1.Append("              </tr>\n");
                            sbCostReport1.Append("              <tr class='Warning'>\n");
                            sbCostReport1.Append("                <td>Totals</td>\n");
                            sbCostReport1.Append("                <td>" + lTotalInstall + "</td>\n");
                            sbCostReport1.Append("                <td>" + lTotalLicensed + "</td>\n");
                            sbCostReport1.Append("                <td>" + lTotalAssigned + "</td>\n");
                            sbCostReport1.Append("                <td>&nbsp;</td>\n");
                            sbCostReport1.Append("                <td>&nbsp;</td>\n");
                            sbCostReport1.Append("                <td>" + dTotalDifference + "</td>\n");
                            sbCostReport1.Append("              </tr>\n");
                            sbCostReport1.Append("              <tr>\n");
                            sbCostReport1.Append("                <td colspan='7'><br><br><a href='#Under'>Back to Top</a></td>\n");
                            sbCostReport1.Append("              </tr></tfoot></table>\n");
                        }
                        // Closes the cost section with `</tr></table>`.
                        sbCostReport1.Append("            </tr></table>\n");


                        // The chart cells become the second row of the outer table, below the
                        // title row.
                        sbLevelReport.Append("              <tr>\n");
                        sbLevelReport.Append(sbReport.ToString());
                        sbLevelReport.Append("              </tr>\n");

                        sbLevelReport.Append("              <tr>\n");
                        // The whole cost section sits in one cell spanning both chart columns.
                        sbLevelReport.Append("                     <td colspan='2'>" + sbCostReport1.ToString() + "</td>\n");
                        sbLevelReport.Append("              </tr>\n");
                        sbLevelReport.Append("            </table>\n");

                        // The finished report goes into the template's REPORT placeholder; the
                        // Colour placeholders inside it are not replaced by this method and are
                        // passed to SaveReport as written.
                        strFullHTML = strFullHTML.Replace("<iQ>REPORT</iQ>", sbLevelReport.ToString());
                        // Script references in the template resolve relative to the report folder
                        // through a sibling js directory.
                        strFullHTML = strFullHTML.Replace("<iQ>JSPATH</iQ>", "../js/");

                        // The page is written to LicensingReport.html in the report root, where
                        // the images folder used by the charts also lives.
                        SaveReport(_data.RootPath + "\\LicensingReport.html", strFullHTML, false);

                        // Registers the page under its display name only after the save call
                        // returns, so a failed save leaves it unregistered.
                        htPages["Licensing Report"] = "LicensingReport.html";
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the template, building or saving is logged here and
                // stops the report without rethrowing.
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }

        }
    }
}
