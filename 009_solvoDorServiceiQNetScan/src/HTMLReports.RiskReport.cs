/*
 * Builds the Risk HTML report page from the scan's installed-software data and saves it as
 * RiskReport.html under the report root path. CreateRiskReport reads an HTML template and takes
 * each installed software item with a non-zero install count. It sorts those items into four risk
 * buckets keyed by install count, then writes one table per bucket with rows in descending install
 * count. Along the way it totals installs per bucket, works out an Unknown remainder, and on
 * enterprise installs asks CreateChart for a pie chart. A summary block built from the
 * distinct-application risk counts in _data comes before the tables, and the finished page is
 * written through SaveReport and recorded in htPages.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text;
using System.Web;
using System.Collections;
using System.Security;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Diagnostics;

using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Util;
using Infragistics.UltraChart.Core.Data;

using solvoDor.iQNetScan;



namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
        #region Risk Web Report
        /// <summary>
        /// Creates the Risk web report.
        /// </summary>
        internal void CreateRiskReport()
        {
            // Any exception below ends in the outer catch and is only traced. That includes a bad
            // cast on a value read from the _data tables. SaveReport and the htPages entry come
            // last, so a failure before them leaves no new report file and no page entry.
            try
            {
                // Open the template...
                if (File.Exists(_data.ExecutingPath + @"\Templates\HTMLReport.html"))
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Generating HTML Risk web reports");

                    // The whole template is read into one string and the reader is closed before
                    // any placeholder substitution starts.
                    StreamReader objReader = new StreamReader(_data.ExecutingPath + @"\Templates\HTMLReport.html");
                    string text = objReader.ReadToEnd();
                    objReader.Close();

                    // Subs...
                    string strOut = text;
                    // ScheduledTime is formatted with its default ToString, so the text shown
                    // follows the current culture's date format.
                    strOut = strOut.Replace("<iQ>ScanTime</iQ>", this.m_objScan.ScheduledTime.ToString());
                    strOut = strOut.Replace("<iQ>TYPE</iQ>", "Software");

                    // sbReport holds the outer page table. Its last row, added near the end of the
                    // method, wraps everything built in sbCustomReport.
                    StringBuilder sbReport = new StringBuilder();
                    sbReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                    sbReport.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
                    sbReport.Append("                <td colspan='3' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Software'>Risk Report</a></td>\n");
                    sbReport.Append("              </tr>\n");

                    sbReport.Append("              <tr>\n");
                    // liNetCount adds up the install count of every installed item with a non-zero
                    // count, including items that have no risk entry. The difference between this
                    // and the four bucket totals becomes the Unknown chart slice.
                    long liNetCount = 0;
                    // alTotals collects each distinct install count once. Each of the four
                    // hashtables maps an install count to an ArrayList of row HTML strings, so
                    // items with the same count in the same bucket share one list.
                    ArrayList alTotals = new ArrayList();
                    Hashtable htHigh = new Hashtable();
                    Hashtable htMedium = new Hashtable();
                    Hashtable htLow = new Hashtable();
                    Hashtable htAcceptable = new Hashtable();
                    ArrayList alDone = new ArrayList();
                    // Hashtable keys come out in no defined order. Within one bucket, rows that
                    // share the same install count therefore appear in enumeration order, not
                    // alphabetically.
                    foreach (long liSoftware in _data.htSoftwareObj.Keys)
                    {
                        // Only keys also present in alInstalledSoftware are reported.
                        // ArrayList.Contains compares with Equals, so the list must hold boxed
                        // long values: a boxed int 5 never equals a long 5.
                        if (_data.alInstalledSoftware.Contains(liSoftware) && !(alDone.Contains(liSoftware)))
                        {
                            alDone.Add(liSoftware);
                            solvoDor.iQNetScan.Software objSoftware = (solvoDor.iQNetScan.Software)_data.htSoftwareObj[liSoftware];

                            long liCount = 0;
                            // An item with no count entry is treated as count 0 and skipped
                            // entirely. A count stored as anything other than a boxed long makes
                            // the cast throw into the outer catch.
                            if (_data.htSoftwareCounts[liSoftware] != null)
                                liCount = (long)_data.htSoftwareCounts[liSoftware];

                            if (liCount != 0)
                            {
                                liNetCount += liCount;

                                string strRisk = "";
                                // Items with a non-zero count but no risk entry get no row. They
                                // still add to liNetCount above, so they show up only as part of
                                // the Unknown figure.
                                if (_data.htRisks[liSoftware] != null)
                                {
                                    long liRisk = (long)_data.htRisks[liSoftware];
                                    // Risk codes map as 0 low, 1 medium, 2 high, 3 acceptable. Any
                                    // other value leaves strRisk empty. The row is still built and
                                    // its count still enters alTotals, but the second switch
                                    // places it in no bucket.
                                    switch (liRisk)
                                    {
                                        case 0:
                                            strRisk = "<font color='#15A80A'>Low Risk</font>";
                                            break;
                                        case 1:
                                            strRisk = "<font color='#FFA200'>Medium Risk</font>";
                                            break;
                                        case 2:
                                            strRisk = "<span class='Warning'>High Risk</span>";
                                            break;
                                        case 3:
                                            strRisk = "<font color='#144DC0'>Acceptable Risk</font>";
                                            break;
                                    }

                                    string strLink = "";
                                    // Enterprise installs link each name to its anchor on
                                    // Software.html, using the name with spaces removed, for
                                    // example "Acme Tool" becomes Software.html#AcmeTool. Other
                                    // installs link every row to StandardsReport.html.
                                    if (iQNetScanServicePlugin.IsEnterprise)
                                    {
                                        strLink = "Software.html#" + objSoftware.Name.Replace(" ", "");
                                    }
                                    else
                                    {
                                        strLink = "StandardsReport.html";
                                    }

                                    StringBuilder sbSoftware = new StringBuilder();
                                    // The row colour is left as a placeholder because alternating
                                    // shading depends on the row's final position. That position
                                    // is only known when the buckets are written out in count
                                    // order.
                                    sbSoftware.Append("              <tr bgcolor='<iQ>COLOR</iQ>'>\n");
                                    // The anchor and href are HTML-encoded, and any single quote
                                    // is also forced to &#39;. Both go inside single-quoted
                                    // attributes, where a raw quote would end the attribute early.
                                    string strAnchor = HttpUtility.HtmlEncode(objSoftware.Name.Replace(" ", "")).Replace("'", "&#39;");
                                    string strHref = HttpUtility.HtmlEncode(strLink).Replace("'", "&#39;");
                                    sbSoftware.Append("                <td><a name='" + strAnchor + "'></a><a href='" + strHref + "'>" + HttpUtility.HtmlEncode(objSoftware.Name) + "</a></td>\n");
                                    sbSoftware.Append("                <td>" + strRisk + "</td>\n");
                                    sbSoftware.Append("                <td>" + liCount + "</td>\n");
                                    sbSoftware.Append("              </tr>\n");
                                    // Each distinct count is stored once. The output loops then
                                    // visit every count value exactly once per bucket.
                                    if (!alTotals.Contains(liCount))
                                        alTotals.Add(liCount);

                                    // The same risk code is read again to file the finished row.
                                    // The hashtable key is the boxed long liCount, so rows with
                                    // equal counts land in the same list.
                                    if (_data.htRisks[liSoftware] != null)
                                    {
                                        liRisk = (long)_data.htRisks[liSoftware];
                                        switch (liRisk)
                                        {
                                            case 0:
                                                ArrayList alLow = (ArrayList)htLow[liCount];
                                                if (alLow == null)
                                                    alLow = new ArrayList();
                                                alLow.Add(sbSoftware.ToString());
                                                htLow[liCount] = alLow;
                                                break;
                                            case 1:
                                                ArrayList alMedium = (ArrayList)htMedium[liCount];
                                                if (alMedium == null)
                                                    alMedium = new ArrayList();
                                                alMedium.Add(sbSoftware.ToString());
                                                htMedium[liCount] = alMedium;
                                                break;
                                            case 2:
                                                ArrayList alHigh = (ArrayList)htHigh[liCount];
                                                if (alHigh == null)
                                                    alHigh = new ArrayList();
                                                alHigh.Add(sbSoftware.ToString());
                                                htHigh[liCount] = alHigh;
                                                break;
                                            case 3:
                                                ArrayList alAcceptable = (ArrayList)htAcceptable[liCount];
                                                if (alAcceptable == null)
                                                    alAcceptable = new ArrayList();
                                                alAcceptable.Add(sbSoftware.ToString());
                                                htAcceptable[liCount] = alAcceptable;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Sort the arrays...
                    try
                    {
                        // ArrayList.Sort orders the boxed longs ascending. If it throws, the
                        // exception is swallowed and the loops below walk the counts in insertion
                        // order instead.
                        alTotals.Sort();
                    }
                    catch
                    {
                    }
                    string colour = "";

                    StringBuilder sbHigh = new StringBuilder();
                    // Each bucket table opens with a title row carrying the anchor the summary
                    // links jump to, plus the three column headings inside thead. Its tbody is
                    // left open here and closed only after the rows are appended.
                    sbHigh.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5' class='sortable'>\n");
                    sbHigh.Append("              <thead><tr>\n");
                    sbHigh.Append("                <td colspan='3' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='HighRisk'></a> High Risk Software </td>\n");
                    sbHigh.Append("              </tr>\n");
                    sbHigh.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                    sbHigh.Append("                <td class='Bold12'>Software Name</td>\n");
                    sbHigh.Append("                <td class='Bold12'>Risk</td>\n");
                    sbHigh.Append("                <td class='Bold12'>Install count</td>\n");
                    sbHigh.Append("              </tr></thead><tbody>\n");

                    StringBuilder sbMedium = new StringBuilder();
                    sbMedium.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5' class='sortable'><thead>\n");
                    sbMedium.Append("              <tr>\n");
                    sbMedium.Append("                <td colspan='3' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='MediumRisk'></a> Medium Risk Software </td>\n");
                    sbMedium.Append("              </tr>\n");
                    sbMedium.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                    sbMedium.Append("                <td class='Bold12'>Software Name</td>\n");
                    sbMedium.Append("                <td class='Bold12'>Risk</td>\n");
                    sbMedium.Append("                <td class='Bold12'>Install count</td>\n");
                    sbMedium.Append("              </tr></thead><tbody>\n");

                    StringBuilder sbLow = new StringBuilder();
                    sbLow.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5' class='sortable'><thead>\n");
                    sbLow.Append("              <tr>\n");
                    sbLow.Append("                <td colspan='3' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='LowRisk'></a> Low Risk Software </td>\n");
                    sbLow.Append("              </tr>\n");
                    sbLow.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                    sbLow.Append("                <td class='Bold12'>Software Name</td>\n");
                    sbLow.Append("                <td class='Bold12'>Risk</td>\n");
                    sbLow.Append("                <td class='Bold12'>Install count</td>\n");
                    sbLow.Append("              </tr></thead><tbody>\n");

                    StringBuilder sbAcceptable = new StringBuilder();
                    sbAcceptable.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5' class='sortable'><thead>\n");
                    sbAcceptable.Append("              <tr>\n");
                    sbAcceptable.Append("                <td colspan='3' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Acceptable'></a> Acceptable Risk Software </td>\n");
                    sbAcceptable.Append("              </tr>\n");
                    sbAcceptable.Append("              <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
                    sbAcceptable.Append("                <td class='Bold12'>Software Name</td>\n");
                    sbAcceptable.Append("                <td class='Bold12'>Risk</td>\n");
                    sbAcceptable.Append("                <td class='Bold12'>Install count</td>\n");
                    sbAcceptable.Append("              </tr></thead><tbody>\n");

                    // Each bucket keeps its own install total and its own shading toggle. Every
                    // table therefore starts on a white row regardless of how many rows the other
                    // tables had.
                    long liHigh = 0;
                    long liLow = 0;
                    long liMedium = 0;
                    long liAcceptable = 0;
                    bool even = false;
                    bool even2 = false;
                    bool even3 = false;
                    bool even4 = false;
                    ArrayList alSort = null;
                    // The loop walks alTotals from the end, so rows come out in descending install
                    // count. For example, with high items A at 5, B at 5 and C at 2, the sorted
                    // list is [2,5]; count 5 is visited first, giving rows A/B then C.
                    for (int i = alTotals.Count - 1; i >= 0; i--)
                    {
                        long liCount = (long)alTotals[i];
                        if (htHigh[liCount] != null)
                        {
                            alSort = (ArrayList)htHigh[liCount];
                            foreach (string strTemp in alSort)
                            {
                                // The toggle starts false, so the first row gets #FFFFFF and flips
                                // it true. The next row gets the Colour.Light placeholder, and so
                                // on alternately.
                                if (even)
                                {
                                    colour = "<iQ>Colour.Light</iQ>";
                                    even = false;
                                }
                                else
                                {
                                    even = true;
                                    colour = "#FFFFFF";
                                }

                                sbHigh.Append(strTemp.Replace("<iQ>COLOR</iQ>", colour));

                                // The total grows by the row's install count once per row. In the
                                // example above, liHigh becomes 5 + 5 + 2 = 12.
                                liHigh += liCount;
                            }
                        }
                    }

                    alSort = null;
                    for (int i = alTotals.Count - 1; i >= 0; i--)
                    {
                        long liCount = (long)alTotals[i];
                        if (htMedium[liCount] != null)
                        {
                            alSort = (ArrayList)htMedium[liCount];
                            foreach (string strTemp in alSort)
                            {
                                if (even2)
                                {
                                    colour = "<iQ>Colour.Light</iQ>";
                                    even2 = false;
                                }
                                else
                                {
                                    even2 = true;
                                    colour = "#FFFFFF";
                                }

                                sbMedium.Append(strTemp.Replace("<iQ>COLOR</iQ>", colour));

                                liMedium += liCount;
                            }
                        }
                    }

                    alSort = null;
                    for (int i = alTotals.Count - 1; i >= 0; i--)
                    {
                        long liCount = (long)alTotals[i];
                        if (htLow[liCount] != null)
                        {
                            alSort = (ArrayList)htLow[liCount];
                            foreach (string strTemp in alSort)
                            {
                                if (even3)
                                {
                                    colour = "<iQ>Colour.Light</iQ>";
                                    even3 = false;
                                }
                                else
                                {
                                    even3 = true;
                                    colour = "#FFFFFF";
                                }

                                // In the low bucket the total is added before the row is appended
                                // rather than after. The order makes no difference to either the
                                // total or the output.
                                liLow += liCount;

                                sbLow.Append(strTemp.Replace("<iQ>COLOR</iQ>", colour));
                            }
                        }
                    }

                    alSort = null;
                    for (int i = alTotals.Count - 1; i >= 0; i--)
                    {
                        long liCount = (long)alTotals[i];
                        if (htAcceptable[liCount] != null)
                        {
                            alSort = (ArrayList)htAcceptable[liCount];
                            foreach (string strTemp in alSort)
                            {
                                if (even4)
                                {
                                    colour = "<iQ>Colour.Light</iQ>";
                                    even4 = false;
                                }
                                else
                                {
                                    even4 = true;
                                    colour = "#FFFFFF";
                                }

                                liAcceptable += liCount;

                                sbAcceptable.Append(strTemp.Replace("<iQ>COLOR</iQ>", colour));
                            }
                        }
                    }

                    // This gives the installs that fell in no bucket. For example, net 20 with
                    // high 12, medium 3, low 0 and acceptable 0 leaves 5. Those 5 come from items
                    // with no risk entry or an unrecognised risk code.
                    long liDisks = liNetCount - (liAcceptable + liLow + liMedium + liHigh);

                    // The bucket tables and count list are cleared only after every row string has
                    // been copied into the four builders and all totals are fixed.
                    htHigh.Clear();
                    htMedium.Clear();
                    htAcceptable.Clear();
                    htLow.Clear();
                    alTotals.Clear();

                    try
                    {
                        // A full garbage collection is forced after the large intermediate tables
                        // are released. Any exception from it is ignored.
                        System.GC.Collect();
                    }
                    catch
                    {
                    }

                    StringBuilder sbCustomReport = new StringBuilder();
                    sbCustomReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");

                    // Chart...
                    Hashtable htData = new Hashtable();
                    // htColumns describes the chart's two columns, Category as string and Count as
                    // long. htData maps each category label to a one-element row holding its
                    // install total.
                    Hashtable htColumns = new Hashtable();
                    htColumns["Category"] = typeof(string);
                    htColumns["Count"] = typeof(long);
                    // The Unknown slice is always passed in the data, but its value alone never
                    // causes the chart to be drawn.
                    htData["Unknown"] = new object[] { liDisks };
                    htData["Acceptable"] = new object[] { liAcceptable };
                    htData["Low Risk"] = new object[] { liLow };
                    htData["Medium Risk"] = new object[] { liMedium };
                    htData["High Risk"] = new object[] { liHigh };

                    StringBuilder sbChart = new StringBuilder();
                    string strTitle = "Risk Levels";
                    string strDescription = "The total number of high, medium, low risk and ignored distinct installs on your network.<br>Click graph for larger image.";
                    try
                    {
                        // The images folder is created inside this try, so a failure here only
                        // drops the chart. The rest of the report is still produced.
                        if (!(Directory.Exists(_data.RootPath + @"\images")))
                        {
                            Directory.CreateDirectory(_data.RootPath + @"\images");
                        }

                        string strFile = @"images/Risk.jpg";
                        string strMiniFile = @"images/Risk-sml.jpg";
                        if (iQNetScanServicePlugin.IsEnterprise)
                        {
                            // A chart is attempted only on enterprise installs and only when at
                            // least one categorised total is positive. The chart markup is added
                            // only when CreateChart returns true; otherwise sbChart stays empty
                            // and the chart cell renders blank.
                            if ((liHigh > 0 || liMedium > 0 || liLow > 0 || liAcceptable > 0))
                            {
                                if (CreateChart(strTitle, htColumns, htData, true, _data.RootPath + @"\" + strFile, false, ChartType.PieChart, true))
                                {
                                    sbChart.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
                                    sbChart.Append("              <tr>\n");
                                    // The thumbnail shows images/Risk-sml.jpg and clicking it
                                    // opens images/Risk.jpg in a new window. Both paths are
                                    // relative to the report, which is saved in the same RootPath
                                    // as the images folder.
                                    sbChart.Append("                <td align='center'><a href='" + strFile + "' target='_blank'><img src='" + strMiniFile + "' border='0' align='absmiddle'></td>\n");
                                    sbChart.Append("              </tr>\n");
                                    sbChart.Append("              <tr>\n");
                                    sbChart.Append("                <td>" + strDescription + "</td>\n");
                                    sbChart.Append("              </tr>\n");
                                    sbChart.Append("            </table>\n");
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {

                    }

                    // The summary sentence uses the distinct-application counts held in _data. The
                    // totals shown below it are install counts summed from the buckets, so the two
                    // sets of figures can differ.
                    string strA = "<div align='left'>";
                    // Each clause picks plural wording for counts above 1, singular for exactly 1,
                    // and "no" for 0 or any lower value. High risk starts the sentence, acceptable
                    // risk ends it, and the sentence closes with a full stop.
                    if (_data.RiskHighCount > 1)
                    {
                        strA += "There are <span class='Warning'>" + _data.RiskHighCount + " distinct high risk</span> applications";
                    }
                    else if (_data.RiskHighCount > 0)
                    {
                        strA += "There is <span class='Warning'>" + _data.RiskHighCount + " distinct high risk</span> application";
                    }
                    else
                        strA += "There are no <span class='Warning'>high risk</span> applications";

                    if (_data.RiskMediumCount > 1)
                    {
                        strA += ", <font color='#FFA200'>" + _data.RiskMediumCount + " distinct medium risk</font> applications";
                    }
                    else if (_data.RiskMediumCount > 0)
                    {
                        strA += ", <font color='#FFA200'>" + _data.RiskMediumCount + " distinct medium risk</font> application";
                    }
                    else
                        strA += ", no <font color='#FFA200'>medium risk</font> applications";

                    if (_data.RiskLowCount > 1)
                    {
                        strA += ", <font color='#15A80A'>" + _data.RiskLowCount + " distinct low risk</font> applications";
                    }
                    else if (_data.RiskLowCount > 0)
                    {
                        strA += ", <font color='#15A80A'>" + _data.RiskLowCount + " distinct low risk</font> application";
                    }
                    else
                        strA += ", no <font color='#15A80A'>low risk</font> applications";

                    if (_data.RiskAcceptableCount > 1)
                    {
                        strA += " and <font color='#144DC0'>" + _data.RiskAcceptableCount + " distinct acceptable risk</font> applications currently categorized.";
                    }
                    else if (_data.RiskAcceptableCount > 0)
                    {
                        strA += " and <font color='#144DC0'>" + _data.RiskAcceptableCount + " distinct acceptable risk</font> application currently categorized.";
                    }
                    else
                        strA += " and no <font color='#144DC0'>acceptable risk</font> applications currently categorized.";
                    
                    strA += "</div>\n";

                    sbCustomReport.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
                    sbCustomReport.Append("                <td class='Bold12'> Risk Summary </td>\n");
                    sbCustomReport.Append("                <td>&nbsp;</td>\n");
                    sbCustomReport.Append("                <td>&nbsp;</td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr>\n");
                    sbCustomReport.Append("                <td colspan='3'></td>\n");

                    // A two-cell row follows: the left cell holds the summary table and install
                    // totals, and the right cell holds the chart markup, which may be empty.
                    sbCustomReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                    sbCustomReport.Append("              <tr>\n");
                    sbCustomReport.Append("                <td>\n");
                    sbCustomReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    sbCustomReport.Append("                <td colspan='2'>Summary:</td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    sbCustomReport.Append("                <td colspan='2'>" + strA + "</td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    // These links jump to the anchors named in each bucket table's title row:
                    // HighRisk, MediumRisk, LowRisk and Acceptable.
                    sbCustomReport.Append("                <td><a href='#HighRisk'>The total number of High Risk installs:</a></td>\n");
                    sbCustomReport.Append("                <td><span class='Warning'>" + liHigh + "</span></td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    sbCustomReport.Append("                <td><a href='#MediumRisk'>The total number of Medium Risk installs:</a></td>\n");
                    sbCustomReport.Append("                <td><font color='#FFA200'>" + liMedium + "</font></td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    sbCustomReport.Append("                <td><a href='#LowRisk'>The total number of Low Risk installs:</a></td>\n");
                    sbCustomReport.Append("                <td><font color='#15A80A'>" + liLow + "</font></td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("              <tr class='Warning'>\n");
                    sbCustomReport.Append("                <td><a href='#Acceptable'>The total number of Acceptable Risk installs:</a></td>\n");
                    sbCustomReport.Append("                <td><font color='#144DC0'>" + liAcceptable + "</font></td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("            </table>\n");
                    sbCustomReport.Append("                </td>\n");
                    sbCustomReport.Append("                <td>\n");
                    sbCustomReport.Append(sbChart.ToString());
                    sbCustomReport.Append("                </td>\n");
                    sbCustomReport.Append("              </tr>\n");
                    sbCustomReport.Append("            </table>\n");

                    // Each bucket table is closed, followed by a blank spacer row, then appended
                    // in a fixed order: high, medium, low, acceptable. The builder is then
                    // replaced so its contents can be released.
                    sbHigh.Append("              </tbody></table><tr>\n");
                    sbHigh.Append("                <td colspan='3'>&nbsp;</td>\n");
                    sbHigh.Append("              </tr>\n");

                    sbCustomReport.Append(sbHigh.ToString());
                    sbHigh = new StringBuilder();

                    sbMedium.Append("              </tbody></table><tr>\n");
                    sbMedium.Append("                <td colspan='3'>&nbsp;</td>\n");
                    sbMedium.Append("              </tr>\n");

                    sbCustomReport.Append(sbMedium.ToString());
                    sbMedium = new StringBuilder();

                    sbLow.Append("              </tbody></table><tr>\n");
                    sbLow.Append("                <td colspan='3'>&nbsp;</td>\n");
                    sbLow.Append("              </tr>\n");

                    sbCustomReport.Append(sbLow.ToString());
                    sbLow = new StringBuilder();

                    sbAcceptable.Append("              </tbody></table><tr>\n");
                    sbAcceptable.Append("                <td colspan='3'>&nbsp;</td>\n");
                    sbAcceptable.Append("              </tr>\n");

                    sbCustomReport.Append(sbAcceptable.ToString());
                    sbAcceptable = new StringBuilder();

                    // Closing tags for the summary block follow the four bucket tables.
                    sbCustomReport.Append("            </tbody></table></tr></table>\n");

                    sbReport.Append("              <tr>\n");
                    // The whole custom report is placed as a single three-column cell in the outer
                    // table.
                    sbReport.Append("                     <td colspan='3'>" + sbCustomReport.ToString() + "</td>\n");
                    sbReport.Append("              </tr>\n");
                    sbReport.Append("            </table>\n");

                    // The REPORT placeholder takes the full body. The Colour.Dark, Colour.Medium
                    // and Colour.Light placeholders are still in the string and are not
                    // substituted by this method.
                    strOut = strOut.Replace("<iQ>REPORT</iQ>", sbReport.ToString());
                    // Scripts are referenced through a path relative to the report's own folder.
                    strOut = strOut.Replace("<iQ>JSPATH</iQ>", "../js/");

                    // The finished page is written as RiskReport.html directly under RootPath. The
                    // images paths above resolve relative to that location.
                    SaveReport(_data.RootPath + @"\RiskReport.html", strOut, false);
                    // Registers the saved page under the title "Risk Report" in the class's
                    // htPages table. A later run overwrites the same entry.
                    htPages["Risk Report"] = "RiskReport.html";
                }
            }
            catch (System.Exception fail)
            {
                // Only exceptions raised after the template check reach here. They are written to
                // trace at error level, and the method returns normally.
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, fail);
            }
        }
        #endregion
    }
}
