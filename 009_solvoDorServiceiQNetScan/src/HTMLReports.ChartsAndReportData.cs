/*
 * Gathers one scan's data from the database into ReportData and turns it into HTML pages and JPEG
 * charts. ReportData.GetData loads the scan's machines, results, software, licences, standards
 * breaches and risk counts into its tables, and it remembers the loaded scan ID in a static field
 * so a repeat call for the same scan returns at once. CleanUp forgets that ID and empties every
 * table before fresh data is loaded. SaveReport swaps colour tokens for the colours held in _data
 * and writes the page, creating any missing folders on the way. CreateChart builds a DataTable
 * from two Hashtables and renders it through an UltraChart to a JPEG, optionally with a small
 * thumbnail.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using Infragistics.UltraChart.Shared.Styles;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
		/// <summary>
		/// Read by ReportData.GetData: together with the email flags, it decides whether the
		/// enterprise standards check runs.
		/// </summary>
		internal static bool HTML_REPORT_ENABLED = false;
		private static int HTML_REPORT_PORT = 0;
		private static string m_strSiteAlias = "";
		private static bool HTML_LICENSING_VERBOSE = false;

		private static Hashtable htImages = new Hashtable();
        private static ArrayList alMachines = new ArrayList();

        /// <summary>
        /// Returns false only when an exception reaches the outer catch; a folder that cannot be
        /// created is logged and the write is still tried. Append true adds to an existing file
        /// instead of replacing it.
        /// </summary>
        private bool SaveReport(string Path, string Text, bool Append)
        {
            bool bolReturn = true;
            try
            {
                Text = Text.Replace("<iQ>Colour.Dark</iQ>", _data.HTML_COLOUR_DARK);
                Text = Text.Replace("<iQ>Colour.Medium</iQ>", _data.HTML_COLOUR_MEDIUM);
                Text = Text.Replace("<iQ>Colour.Light</iQ>", _data.HTML_COLOUR_LIGHT);

                // These symbols are written as entities so the page shows them whatever encoding
                // the browser assumes for the file.
                Text = Text.Replace("£", "&pound;");
                Text = Text.Replace("€", "&euro;");
                Text = Text.Replace("ç", "&ccedil;");
                Text = Text.Replace("®", "&reg;");
                Text = Text.Replace("©", "&copy;");
                Text = Text.Replace("™", "&#8482;");

                // Cuts from the last backslash on, so "C:\Data\Site\page.htm" gives
                // "C:\Data\Site"; a path with no backslash makes LastIndexOf return -1, Remove
                // throws, and the method returns false.
                string DirPath = Path.Remove(Path.LastIndexOf("\\"), Path.Length - Path.LastIndexOf("\\"));
                string[] toks = DirPath.Split('\\');
                string tmpPath = "";
                // Builds the folder path one segment at a time ("C:\", then "C:\Data\", then
                // "C:\Data\Site\") and creates each level that is missing.
                foreach (string tok in toks)
                {
                    tmpPath += tok + "\\";
                    if (!Directory.Exists(tmpPath))
                    {
                        try
                        {
                            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory " + tmpPath);
                            Directory.CreateDirectory(tmpPath);
                        }
                        catch (Exception eDn)
                        {
                            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, eDn);
                        }
                    }
                }
                StreamWriter sw = new StreamWriter(Path, Append);
                // The script path token is blanked only here, at write time, after the other
                // replacements.
                sw.WriteLine(Text.Replace("<iQ>JSPATH</iQ>", ""));
                sw.Close();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
                bolReturn = false;
            }
            return bolReturn;
        }

		/// <summary>
		/// htColumns maps each column name to its Type; htValues maps each row label to an object
		/// array of that row's values, in column order after the label. Returns false when no row
		/// is built or on any exception. When Thumbnail is set, the thumbnail name is strSavePath
		/// with ".jpg" replaced by "-sml.jpg", so the path is expected to contain ".jpg".
		/// </summary>
		private bool CreateChart(string strLabel, Hashtable htColumns, Hashtable htValues, bool Save, string strSavePath, bool Large, ChartType chartType, bool Thumbnail)
		{
			try
			{
				// System.Drawing saves through the platform's own file calls, which take only its separator.
				strSavePath = strSavePath.Replace('\\', Path.DirectorySeparatorChar);
				Infragistics.Win.UltraWinChart.UltraChart uChart = new Infragistics.Win.UltraWinChart.UltraChart();
				uChart.ChartType = chartType;
				uChart.Legend.Visible = false;
				uChart.Location = new System.Drawing.Point(160, 128);
				uChart.Name = "uChart";
				uChart.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.CustomLinear;
				// For pies, every slice is pulled out, and a zero Others percentage keeps small
				// slices from being merged into one; each label shows the item label and its
				// value.
				if (chartType == Infragistics.UltraChart.Shared.Styles.ChartType.PieChart)
				{
					uChart.PieChart.BreakAllSlices = true;
					uChart.PieChart.StartAngle = 0;
					uChart.PieChart.ColumnIndex = -1;
					uChart.PieChart.Labels.FormatString = "<ITEM_LABEL>\n<DATA_VALUE>";
					uChart.PieChart.RadiusFactor = 80;
					uChart.PieChart.OthersCategoryPercent = 0;
					uChart.PieChart.OthersCategoryText = "";
					uChart.PieChart.BreakDistancePercentage = 10;
		
				}
				if (Large)
				{
					uChart.Size = new System.Drawing.Size(1000, 1000);
				}
				else
				{
					uChart.Size = new System.Drawing.Size(600, 600);
				}
				uChart.TabIndex = 0;
				// The second title line carries the chart's date token, rendered in MM/dd/yy form.
				uChart.TitleTop.Text = strLabel + "\n<TODAY_DATE:MM/dd/yy>";
				uChart.TitleBottom.Visible = false;
				uChart.TitleLeft.Visible = false;
				uChart.TitleRight.Visible = false;
				DataSet ds = new DataSet(strLabel);
				DataTable t = new DataTable(strLabel);
				// Set when any row label contains "Risk"; it selects the risk palette below.
				bool hasRisk = false;
				foreach (string strCol in htColumns.Keys)
				{
					t.Columns.Add(strCol, (Type)htColumns[strCol]);
					// A Hashtable does not keep the order its keys were added in, so the label
					// (the string column) is moved to the front.
					if ((Type)htColumns[strCol] == typeof(string)) t.Columns[strCol].SetOrdinal(0);
				}
				// Staggers labels of small values: the first row added never shifts, and gap is
				// true from then on. Each later row holding a value below 1 gets three leading
				// newlines on its label, so values A=5, B=0, C=0 give labels A, "\n\n\nB",
				// "\n\n\nC". Within a row, only the first such value triggers the shift.
				bool gap = false;
				foreach (string label in htValues.Keys)
				{
					// IndexOf > 0 needs "Risk" after the first character, so a label that starts
					// with "Risk" does not select the risk palette.
					if (label.IndexOf("Risk") > 0)
					{
						hasRisk = true;
					}
					DataRow dr = t.NewRow();
					// Column 0 is the string label column moved to the front above. The values
					// fill columns 1 to n, so an array longer than the numeric column count
					// throws, and the method returns false.
					dr[0] = label;
					object[] dataValues = (object[])htValues[label];
					// A row with an empty value array is never added, and it does not change gap.
					if (dataValues.Length >= 1)
					{
						for (int i = 1; i <= dataValues.Length; i++)
						{
							// Convert.ToInt64 throws on a non-numeric value, which also ends in a
							// false return.
							if (Convert.ToInt64(dataValues[i - 1]) < 1)
							{
								if (gap)
								{
									dr[0] = "\n\n\n" + label;
									gap = false;
								}
							}
							dr[i] = dataValues[i - 1];
						}

						t.Rows.Add(dr);
						if (!gap) gap = true;
					}
				}
				if (t.Rows.Count < 1)
				{
					return false;
				}
				ds.Tables.Add(t);
				if (hasRisk)
				{
					uChart.ColorModel.CustomPalette = (Color[])ChartColorsRisk;
				}
				else
				{
					uChart.ColorModel.CustomPalette = (Color[])ChartColors;
				}
				uChart.DataSource = ds;
				uChart.DataBind();
				uChart.Refresh();
				if (Save)
				{
					uChart.SaveTo(strSavePath, System.Drawing.Imaging.ImageFormat.Jpeg);
				}
				if (Thumbnail)
				{
					// GetThumbnailImage requires an abort callback; ThumbnailCallback always
					// returns false, so the thumbnail is never aborted.
					Image.GetThumbnailImageAbort dummyCallback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
					Image myImage = uChart.Image;
					Image myThumbNail = myImage.GetThumbnailImage(250, 250, dummyCallback, IntPtr.Zero);
					myThumbNail.Save(strSavePath.Replace(".jpg", "-sml.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
				}
				return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Unable to create chart, " + e);
				return false;
			}
		}

		/// <summary>
		/// Abort callback for GetThumbnailImage; returning false lets the thumbnail finish.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return false;
		}

		/// <summary>
		/// Accumulator for one software item's total cost and its counts of assigned licences,
		/// licences and installs, all starting at zero.
		/// </summary>
		private class SoftwareTotals
		{
			internal double TotalCost = 0;
			internal long TotalAssigned = 0;
			internal long TotalLicenses = 0;
			internal long TotalInstallCount = 0;

			internal SoftwareTotals()
			{
			}
		}
	}


	/// <summary>
	/// Holds everything the reports need for one scan, filled by GetData and emptied by CleanUp.
	/// </summary>
	public class ReportData
	{
        internal string HTML_COLOUR_DARK;
        internal string HTML_COLOUR_MEDIUM;
        internal string HTML_COLOUR_LIGHT;

		/// <summary>
		/// -1 means no scan is loaded. The field is static, so the same-scan shortcut in GetData
		/// applies across every ReportData instance.
		/// </summary>
		internal static long m_ScanID = -1;
		/// <summary>
		/// Reads the loaded scan, so it throws a NullReferenceException while m_objScan is null,
		/// for example right after CleanUp.
		/// </summary>
		internal long SiteID
		{
			get
			{
				return m_objScan.SiteID;
			}
		}

        internal ReportData()
		{
		}
		/// <summary>
		/// After this, the next GetData reloads everything even for the same scan ID. It replaces
		/// each holding table with an empty one, zeroes the five risk counters and rebuilds the
		/// folders and colours.
		/// </summary>
		internal void CleanUp()
		{
			m_ScanID = -1;
			m_objScan = null;

			#region create the root folder structure

			GetExecutingPath();
			// Uses this instance's own site alias; before any GetData it is "", which Path.Combine
			// ignores, so DataPath ends at "...\HTML Data\".
			DataPath = Path.Combine(ExecutingPath, "HTML Data", m_strSiteAlias) + Path.DirectorySeparatorChar;
			if (!Directory.Exists(DataPath))
			{
				Directory.CreateDirectory(DataPath);
			}
			if (!Directory.Exists(DataPath + "images\\"))
			{
				Directory.CreateDirectory(DataPath + "images\\");
			}
			#endregion

			#region new holding vars
			SoftwareBreaches = new ArrayList();
			LicensingBreaches = new ArrayList();
			MonitoredMachines = new Hashtable();
			dsChanges = new DataSet();
			htPropertyIDs = new Hashtable();
			htClassIDs = new Hashtable();
			htPropertyNames = new Hashtable();
			htRisks = new Hashtable();
			htFailures = new Hashtable();
			htLicensedSoftware = new Hashtable();
			htLicensing = new Hashtable();
			htResults = new Hashtable();
			htSoftwareBreaches = new Hashtable();
			htSoftwareKeyedbyName = new Hashtable();
			htSoftwareKeyedByID = new Hashtable();
			htSoftwareObj = new Hashtable();
			htAssignedLicenses = new Hashtable();
			htSoftwareStandards = new Hashtable();
			htSoftwareCounts = new Hashtable();
			htMachines = new Hashtable();
			htMachinesKeyedByID = new Hashtable();
			htInstances = new Hashtable();
			htInstalledOn = new Hashtable();
			htInstalledSoftware = new Hashtable();
			Standards = new SoftwareStandards();
			htScans = new Hashtable();
			htFreeText = new Hashtable();
			htCategories = new Hashtable();
			alInstalledSoftware = new ArrayList();
			RiskHighCount = 0;
			RiskMediumCount = 0;
			RiskLowCount = 0;
			RiskUnknownCount = 0;
			RiskAcceptableCount = 0;

            // Config holds the colour without "#", so "8C9CC8" becomes "#8C9CC8"; SaveReport puts
            // these values in place of the colour tokens.
            HTML_COLOUR_DARK = "#" + solvoDor.Config.GetValue("ColourDark", "8C9CC8");
            HTML_COLOUR_MEDIUM = "#" + solvoDor.Config.GetValue("ColourMedium", "CDDDF5");
            HTML_COLOUR_LIGHT = "#" + solvoDor.Config.GetValue("ColourLight", "DFEDF2");
            if (HTML_COLOUR_DARK.Length < 1) { HTML_COLOUR_DARK = "#8C9CC8"; }
            if (HTML_COLOUR_MEDIUM.Length < 1) { HTML_COLOUR_MEDIUM = "#CDDDF5"; }
            if (HTML_COLOUR_LIGHT.Length < 1) { HTML_COLOUR_LIGHT = "#DFEDF2"; }
			#endregion
		}

		internal void GetExecutingPath()
		{
			// The assembly's folder, with no trailing separator, so callers add "\\" themselves.
			ExecutingPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
		}

		/// <summary>
		/// Gives a folder under DataPath named in yyyy-MM-dd HH.mm.ss form, with no trailing
		/// separator; the time uses dots because Windows folder names cannot contain colons.
		/// </summary>
		private void GetRootPath(DateTime ScheduledTime)
		{

			RootPath = DataPath + ScheduledTime.ToString("yyyy-MM-dd HH.mm.ss");
		}

		private ArrayList m_alScanMachines = new ArrayList();
		private solvoDor.iQNetScan.Scan m_objScan = null;
		/// <summary>
		/// Set from the site name in GetData, and used in the DataPath of both GetData and CleanUp.
		/// </summary>
		private string m_strSiteAlias = "";

		internal ArrayList SoftwareBreaches = new ArrayList();
		internal ArrayList LicensingBreaches = new ArrayList();
		internal Hashtable MonitoredMachines = new Hashtable();
		internal DataSet dsChanges = new DataSet();

		internal Hashtable htLicensing = new Hashtable();
		internal Hashtable htResults = new Hashtable();
		internal Hashtable htSoftwareBreaches = new Hashtable();
		internal Hashtable htPropertyIDs = new Hashtable();
		internal Hashtable htClassIDs = new Hashtable();
		internal Hashtable htPropertyNames = new Hashtable();
		internal Hashtable htSoftwareKeyedbyName = new Hashtable();
		internal Hashtable htSoftwareKeyedByID = new Hashtable();
		internal Hashtable htSoftwareObj = new Hashtable();
		internal Hashtable htAssignedLicenses = new Hashtable();
		internal Hashtable htSoftwareStandards = new Hashtable();
		internal Hashtable htSoftwareCounts = new Hashtable();
		internal Hashtable htMachines = new Hashtable();
		internal Hashtable htMachinesKeyedByID = new Hashtable();
		internal Hashtable htInstalledOn = new Hashtable();
		internal Hashtable htInstalledSoftware = new Hashtable();
		internal ArrayList alInstalledSoftware = new ArrayList();
		internal Hashtable htInstances = new Hashtable();
		internal Hashtable htLicensedSoftware = new Hashtable();
		internal Hashtable htFailures = new Hashtable();
		internal Hashtable htFreeText = new Hashtable();
		internal Hashtable htCategories = new Hashtable();
		internal Hashtable htScans = new Hashtable();
		internal Hashtable htRisks = new Hashtable();

		internal long RiskHighCount = 0;
		internal long RiskMediumCount = 0;
		internal long RiskLowCount = 0;
		internal long RiskAcceptableCount = 0;
		internal long RiskUnknownCount = 0;
		internal long ProhibitedMachineCount = 0;
		internal long ProhibitedSoftwareCount = 0;
		internal long MandatoryMachineCount = 0;
		internal long MandatorySoftwareCount = 0;
		SoftwareStandards Standards = null;
		LicensingCompliance Financials = null;
		internal Compliance objCompliance = null;

		internal string ExecutingPath = null;
		internal string DataPath = null;
		internal string RootPath = null;

		internal string GetCurrencySymbol()
		{
			return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
		}

		#region NetScan compatible functions

		/// <summary>
		/// allMachines picks every scanned machine; otherwise only successfully scanned machines
		/// and their results are loaded. Risks, monitored machines, standards and risk counts are
		/// loaded only for enterprise installs. An exception is logged without a switch check, and
		/// the tables keep whatever was loaded before it.
		/// </summary>
		internal void GetData(solvoDor.iQNetScan.Scan objScan, bool allMachines)
		{
			try
			{

				// Early return for a scan that is already loaded. m_ScanID is set before any
				// loading, so after a failure part way through, a second call for the same scan
				// also returns here.
				if (objScan.ID == m_ScanID)
				{
					return;
				}
				

                // The site name is fetched first because DataPath depends on it.
                m_strSiteAlias = iQNetScanServicePlugin.iDB.GetSiteName(objScan.SiteID);
				
				m_objScan = objScan;
				m_ScanID = objScan.ID;

				GetExecutingPath();
				DataPath = Path.Combine(ExecutingPath, "HTML Data", m_strSiteAlias) + Path.DirectorySeparatorChar;
				if (!Directory.Exists(DataPath))
				{
					Directory.CreateDirectory(DataPath);
				}
				if (!Directory.Exists(DataPath + "images\\"))
				{
					Directory.CreateDirectory(DataPath + "images\\");
				}
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieving data for reports");
				#region loads colours of the charts, assigned from configuration files

                HTML_COLOUR_DARK = "#" + solvoDor.Config.GetValue("ColourDark", "8C9CC8");
                HTML_COLOUR_MEDIUM = "#" + solvoDor.Config.GetValue("ColourMedium", "CDDDF5");
                HTML_COLOUR_LIGHT = "#" + solvoDor.Config.GetValue("ColourLight", "DFEDF2");
                if (HTML_COLOUR_DARK.Length < 1) { HTML_COLOUR_DARK = "#8C9CC8"; }
                if (HTML_COLOUR_MEDIUM.Length < 1) { HTML_COLOUR_MEDIUM = "#CDDDF5"; }
                if (HTML_COLOUR_LIGHT.Length < 1) { HTML_COLOUR_LIGHT = "#DFEDF2"; }
				#endregion
				// Each scan's pages go under a folder named from its scheduled time.
				GetRootPath(m_objScan.ScheduledTime);
				htScans = iQNetScanServicePlugin.iDB.GetScans(m_objScan.SiteID);
				#region Get machine data

				if (allMachines)
				{
					htMachines = iQNetScanServicePlugin.iDB.GetScannedMachinesKeyedByTarget(m_objScan.ID);
					htMachinesKeyedByID = iQNetScanServicePlugin.iDB.GetScannedMachinesOrderedByID(m_objScan.ID);
					htResults = iQNetScanServicePlugin.iDB.GetResultsWithResultsFormattedOrderedByMachineID(m_objScan);
				}
				else
				{
					htMachines = iQNetScanServicePlugin.iDB.GetSuccessfulyScannedMachinesKeyedByTarget(m_objScan.ID);
					htMachinesKeyedByID = iQNetScanServicePlugin.iDB.GetSuccessfullyScannedMachinesOrderedByID(m_objScan.ID);
					htResults = iQNetScanServicePlugin.iDB.GetSuccessfulyScannedResultsWithResultsFormattedOrderedByMachineID(m_objScan);

				}

				#endregion
				#region Get software info

				htSoftwareKeyedbyName = new Hashtable();
				htSoftwareKeyedByID = new Hashtable();
				htSoftwareObj = new Hashtable();
				// The three software tables are filled through out parameters in one call.
				iQNetScanServicePlugin.iDB.GetSoftware(out htSoftwareKeyedbyName, out htSoftwareKeyedByID, out htSoftwareObj, m_objScan.SiteID);
				htAssignedLicenses = iQNetScanServicePlugin.iDB.GetAssignedLicenses(m_objScan.SiteID);
				htInstances = iQNetScanServicePlugin.iDB.GetInstanceValuesOrderedByID();
				htInstalledSoftware = iQNetScanServicePlugin.iDB.GetInstalledSoftwareKeyedbyMachineID(out alInstalledSoftware, true, m_objScan.SiteID);
				htLicensedSoftware = iQNetScanServicePlugin.iDB.GetLicensedSoftwareKeyedByMachineID(m_objScan.SiteID);
				htFailures = iQNetScanServicePlugin.iDB.GetScanFailures(m_objScan.ID);
				htFreeText = iQNetScanServicePlugin.iDB.GetFreeText();
				htCategories = iQNetScanServicePlugin.iDB.GetCategories();
				if (iQNetScanServicePlugin.IsEnterprise)
					htRisks = iQNetScanServicePlugin.iDB.GetRiskMembersKeyedBySoftwareID();

				#endregion
				#region Get licensing financial details, monitored machines
				if (iQNetScanServicePlugin.IsEnterprise)
					MonitoredMachines = iQNetScanServicePlugin.iDB.GetMonitoredMachines(m_objScan.SiteID);
				htSoftwareCounts = iQNetScanServicePlugin.iDB.GetInstalledSoftwareCounts(m_objScan.SiteID);
				#endregion
				#region get standards information

				if (iQNetScanServicePlugin.IsEnterprise)
					htSoftwareStandards = iQNetScanServicePlugin.iDB.GetScanSoftwareStandards(m_objScan.ID, m_objScan.SiteID);
				htInstalledOn = iQNetScanServicePlugin.iDB.GetMachinesSoftwareInstalledOnKeyedBySoftwareID(m_objScan.SiteID);
				#endregion
				#region find out the property names of the install tags
				htPropertyNames = new Hashtable();
				htPropertyIDs = new Hashtable();
				htClassIDs = new Hashtable();
				iQNetScanServicePlugin.iDB.GetWMIInformation(out htPropertyNames, out htPropertyIDs, out htClassIDs);

				#endregion

				#region check for standards breaches
				Standards = new SoftwareStandards();
                if (iQNetScanServicePlugin.IsEnterprise)
				{
					// The standards check runs only if a complete or standards email, or the HTML
					// report, will use it.
					if (HTMLMail.EMAIL_COMPLETE || HTMLMail.EMAIL_STANDARD || HTMLReports.HTML_REPORT_ENABLED)
					{
						Standards.CheckForStandardsCompliance(m_objScan, htMachines, htInstalledSoftware, ref MandatoryMachineCount, ref MandatorySoftwareCount, ref ProhibitedMachineCount, ref ProhibitedSoftwareCount, true, ref SoftwareBreaches);
						foreach (SoftwareStandards.StandardsBreach objBreach in SoftwareBreaches)
						{
							// Keyed by target, so a later breach for the same target replaces an
							// earlier one.
							htSoftwareBreaches[objBreach.Target] = objBreach;
						}
					}
				}
					#endregion
				#region get licensing information
				Financials = new LicensingCompliance();
				objCompliance = Financials.CheckForCompliance(ref LicensingBreaches, m_objScan, htMachines, htInstalledSoftware, htLicensedSoftware);
				foreach (LicensingCompliance.LicensingBreach oB in LicensingBreaches)
				{
					// Same keying as the standards breaches: the last breach seen for a target
					// wins.
					htLicensing[oB.Target] = oB.UnlicensedSoftware;
				}
				#endregion
				#region get scan comparison detail
				dsChanges = iQNetScanServicePlugin.iDB.ScanComparisonReport(m_objScan);
				#endregion
				#region Risk assessment

				// Counts each software ID once by its risk code: 0 low, 1 medium, 2 high, 3
				// acceptable, no entry unknown; any other code is counted nowhere. For IDs with
				// codes 0, 2 and none, low, high and unknown each rise by 1. The counts add to
				// their current values, which only CleanUp sets back to zero.
				if (iQNetScanServicePlugin.IsEnterprise)
				{
					foreach (long lngSoftwareID in htSoftwareKeyedByID.Keys)
					{
						if (htRisks[lngSoftwareID] != null)
						{
							long lngRisk = (long)htRisks[lngSoftwareID];
							switch (lngRisk)
							{
								case 0:
									{
										RiskLowCount++;
										break;
									}
								case 1:
									{
										RiskMediumCount++;
										break;
									}
								case 2:
									{
										RiskHighCount++;
										break;
									}
								case 3:
									{
										RiskAcceptableCount++;
										break;
									}
							}
						}
						else RiskUnknownCount++;
					}
				}
				#endregion
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Report data retrieved");
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Exception thrown when gathering data for web reports, " + e.ToString());
			}


		}

		#endregion

	}

	/// <summary>
	/// Holds a WMI query with its class name and ID, and tables of registry keys, registry values
	/// and property IDs.
	/// </summary>
	public class Query
	{
		public string WMIQuery;
		public string WMIClass;
		public long WMIClassID;
		public Hashtable htRegKeysKeyedByPropertyID;
		public Hashtable htRegValuesKeyedByPropertyID;
		public Hashtable htPropertyIDsKeyedByName;
	}
}
