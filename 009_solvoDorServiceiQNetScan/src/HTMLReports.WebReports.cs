/*
 * Builds and publishes the HTML report site for one site's current weekly scan. CreateWebReports
 * loads the scan into a ReportData object and fills htImages with icon markup for the report
 * builders. It then unpacks the bundled image and template resources into the site's output
 * folders and generates the reports and the index. Last, it hands the result to a file copy, an
 * FTP upload or an SFTP upload, chosen by HTML_REPORT_TARGET. GetSettings fills the HTML_REPORT_*
 * fields from the site's stored settings, and CreateWebReports reads those fields.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;

using nsoftware.IPWorks;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Data;

using solvoDor;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
		/// <summary>
		/// Runs the whole pipeline: load data, prepare assets, build pages, publish, then release
		/// the report data. When reports are disabled, it returns before any data is loaded or any
		/// file is touched.
		/// </summary>
		internal void CreateWebReports(Scan objScan)
		{
			if (!HTML_REPORT_ENABLED)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "HTML reports have been disabled");
				return;
			}

			// The passed scan only supplies the SiteID. The pages are built from the site's
			// current weekly scan, which is kept in m_objScan for the report builders.
			m_objScan = iQNetScanServicePlugin.iDB.CurrentWeeklyScan(objScan.SiteID);
			_data = new ReportData();
			_data.GetData(m_objScan, true);
		
			CleanUp();

			// Entries keyed by scan item type point three folders up with ../../../, to reach the
			// site images folder from nested pages. The report-title entries go one level up and
			// end in a line break, so the icon sits above the title.
			htImages["Bios"] = "<img src='../../../images/bios.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["CodecFile"] = "<img src='../../../images/codec.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["ComputerSystem"] = "<img src='../../../images/computer.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["ComputerSystemSmall"] = "<img src='../../../images/computer.gif' border='0' align='absmiddle' width='16' height='16'>&nbsp;&nbsp;";
			htImages["Desktop"] = "<img src='../../../images/desktop.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Environment"] = "<img src='../../../images/environment.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["LogicalDisk"] = "<img src='../../../images/disk.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["NetworkAdapterConfiguration"] = "<img src='../../../images/nic.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["ODBCDataSourceSpecification"] = "<img src='../../../images/odbc.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["OperatingSystem"] = "<img src='../../../images/os.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["PhysicalMedia"] = "<img src='../../../images/device.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["PhysicalMemory"] = "<img src='../../../images/memory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Printer"] = "<img src='../../../images/printer.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Process"] = "<img src='../../../images/process.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Processor"] = "<img src='../../../images/cpu.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["QuickFixEngineering"] = "<img src='../../../images/quick.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Service"] = "<img src='../../../images/service.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Share"] = "<img src='../../../images/share.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["SoftwareFeature"] = "<img src='../../../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["VideoController"] = "<img src='../../../images/display.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["InstalledSoftware"] = "<img src='../../../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["AntiVirusDefinitions"] = "<img src='../../../images/antivirus.gif' border='0' align='absmiddle'>&nbsp;&nbsp;";
			htImages["Standards Report"] = "<img src='../images/icon-standards.gif' border='0' align='absmiddle'><br>";
			htImages["Machine Report"] = "<img src='../images/icon-computer.gif' border='0' align='absmiddle'><br>";
			htImages["Software Report"] = "<img src='../images/icon-software.gif' border='0' align='absmiddle'><br>";
			htImages["Risk Report"] = "<img src='../images/icon-risks.gif' border='0' align='absmiddle'><br>";
			htImages["Licensing Report"] = "<img src='../images/icon-licensing.gif' border='0' align='absmiddle'><br>";

			// Images are written only when the file is missing, so images already on disk are kept
			// across runs. A failure on one file is logged and the loop moves on to the next
			// resource.
			if (File.Exists(_data.ExecutingPath + "\\Images.res"))
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Checking for required image files");

				ResourceReader resourceReader = new ResourceReader(_data.ExecutingPath + "\\Images.res");
				// Images land in ExecutingPath\HTML Data\<site alias>\images\, the same site
				// folder the js files use below.
				string path = _data.ExecutingPath + "\\HTML Data\\" + m_strSiteAlias + "\\";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				path = path + "images\\";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				IDictionaryEnumerator enumResource = resourceReader.GetEnumerator();
				while(enumResource.MoveNext())
				{
					string fileName = Convert.ToString(enumResource.Key);
					if (!File.Exists(path + fileName))
					{
						try
						{
							// The cast expects every resource value to be a byte array. Any other
							// value throws, and the catch below logs the error and skips that
							// entry.
							byte[] file = (byte[])enumResource.Value;
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unpacking file: " + fileName);
							
							Stream stream = File.Create(path + fileName);
							stream.Write(file, 0, file.Length);
							stream.Close();
						}
						catch (Exception ex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
						}
					}
				}
				resourceReader.Close();
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed check");
			}
			else
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Could not locate Image Resource File");
			}


			// Unlike images, templates are rewritten on every run: any existing copy in Templates
			// is deleted, with delete errors ignored, then created again. A name ending in JS,
			// checked without regard to case (so "menu.js" becomes "MENU.JS" and matches), goes to
			// the site's js folder. All other names go to the Templates folder.
			if (File.Exists(_data.ExecutingPath + "\\Templates.res"))
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Checking for required template files");

				ResourceReader resourceReader = new ResourceReader(_data.ExecutingPath + "\\Templates.res");
				string path = _data.ExecutingPath + "\\Templates\\";
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				string dataPath = _data.ExecutingPath + "\\HTML Data\\" + m_strSiteAlias + "\\";
				if (!Directory.Exists(dataPath))
				{
					Directory.CreateDirectory(dataPath);
				}
				dataPath = dataPath + "js\\";
				if (!Directory.Exists(dataPath))
				{
					Directory.CreateDirectory(dataPath);
				}

				IDictionaryEnumerator enumResource = resourceReader.GetEnumerator();
				while(enumResource.MoveNext())
				{
					string fileName = Convert.ToString(enumResource.Key);
					if (File.Exists(path + fileName))
					{
						try
						{
							File.Delete(path + fileName);
						}
						catch{}
					}

					try
					{
						byte[] file = (byte[])enumResource.Value;

						if (fileName.ToUpper().EndsWith("JS"))
						{
							Stream stream = File.Create(dataPath + fileName);
							stream.Write(file, 0, file.Length);
							stream.Close();
						}
						else
						{
							Stream stream = File.Create(path + fileName);
							stream.Write(file, 0, file.Length);
							stream.Close();
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
					}
				}
				resourceReader.Close();
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed check");
			}
			else
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Could not locate Template Resource File");
			}

			// Full reports are built only when there are more result keys than failures and at
			// least one machine. For example, 5 results with 5 failures produces only the index
			// and frameset, built with false. The five reports are created before
			// CreateIndexAndFrameset.
			if (_data.htResults.Keys.Count > _data.htFailures.Count && _data.htMachines.Values.Count > 0)
			{
				CreateSoftwareReport();
				CreateLicensingReport();
				CreateRiskReport();
				CreateMachineReport();
				CreateStandardsReport();
				CreateIndexAndFrameset(true);
			}
			else
			{
				CreateIndexAndFrameset(false);
			}

			// The target is matched without regard to case, so "sftp" selects SFTPUpload. Any
			// other value is only logged, and nothing is published.
			switch (HTML_REPORT_TARGET.ToUpper())
			{
				case "PC":
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Copying to file path: " + HTML_REPORT_DIR);
					FileCopy();
					break;
				case "FTP":
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Uploading to FTP Server: " + HTML_REPORT_SERVER);
					FTPUpload();
					break;
				case "SFTP":
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Uploading to SFTP Server: " + HTML_REPORT_SERVER);
					SFTPUpload();
					break;
				default:
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unknown variable: " + HTML_REPORT_TARGET);
					break;
			}
			// The report data is released after publishing, including when the target was unknown.
			_data.CleanUp();
		}

		/// <summary>
		/// Applies each stored setting for the site by key, and unknown keys are ignored. Each
		/// setting has its own try block, so a non-numeric port or a failed decrypt is logged while
		/// the other settings still apply.
		/// </summary>
		internal void GetSettings(long SiteID)
		{
			ArrayList settings = iQNetScanServicePlugin.iDB.GetSettings(SiteID);
			foreach (Setting objSetting in settings)
			{
				try
				{
					switch (objSetting.ParamKey)
					{
						case "HTML_REPORT_ENABLED":
							// Only an exact "Y" enables the reports. Values such as "y" or "Yes"
							// disable them.
							HTML_REPORT_ENABLED = objSetting.ParamValue.Equals("Y");
							break;
						case "HTML_REPORT_DIR":
							HTML_REPORT_DIR = objSetting.ParamValue;
							break;
						case "HTML_REPORT_TARGET":
							HTML_REPORT_TARGET = objSetting.ParamValue;
							break;
						case "HTML_REPORT_SERVER":
							HTML_REPORT_SERVER = objSetting.ParamValue;
							break;
						case "HTML_REPORT_PORT":
							HTML_REPORT_PORT = Convert.ToInt32(objSetting.ParamValue);
							break;
						case "HTML_REPORT_USER":
							HTML_REPORT_USER = objSetting.ParamValue;
							break;
						case "HTML_REPORT_PASSWORD":
							// The password is stored encrypted and is decrypted here, so the
							// upload code receives plain text.
							HTML_REPORT_PASSWORD = Encryption.Decrypt(objSetting.ParamValue);
							break;
                        case "HTML_LICENSING_VERBOSE":
                            HTML_LICENSING_VERBOSE = objSetting.ParamValue.Equals("Y");
                            break;
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
				}
			}
		}
	}
}
