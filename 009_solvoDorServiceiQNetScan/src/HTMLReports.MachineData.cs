/*
 * Turns the scan results of each machine into three HTML pages cut from one template: a main page
 * with hardware sections, a software page and an additional information page. FormatMachineData
 * reads the template once. For each machine it groups the result rows by class and instance into
 * per-class tables, then builds one navigation block shared by all three pages. It writes each
 * section into the builder of the page it belongs to and, in enterprise mode, adds up to three pie
 * charts through CreateChart. Each page is saved with SaveReport, the machine is added to
 * alMachines, and its outcome is reported in the returned table. EscapeHtml is applied to scanned
 * text before it is placed in markup.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Diagnostics;
using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
		/// <summary>
		/// Builds and saves the pages for every machine in _data.htMachines under the folder
		/// strMachineData, and returns a table keyed by machine target. A machine's value is null
		/// when it had no results and an empty string when its three pages were saved. A machine
		/// whose build threw is left out. When the template file is missing, nothing is written and
		/// the table comes back empty.
		/// </summary>
		private Hashtable FormatMachineData(string strMachineData)
		{
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo,"Building Machine Report (HTML)");
			Hashtable htReturn = new Hashtable();
			try
			{
				// The template path is _data.ExecutingPath plus a fixed Templates folder. Every
				// page for every machine is cut from this one file, so without it no machine gets
				// a report.
				if (File.Exists(_data.ExecutingPath + "\\Templates\\HTMLReport.html" ))
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo,"Generating HTML Licensing web reports");

					// The whole template is read into memory once. Each page later replaces the
					// report marker in a copy of this text, so strTemplate keeps that marker for
					// every machine in the loop.
					StreamReader objReader = new StreamReader(_data.ExecutingPath + "\\Templates\\HTMLReport.html");
					string strTemplate = objReader.ReadToEnd();
					objReader.Close();
      
					// Machines are taken in the enumeration order of the Hashtable, which is not
					// sorted, and that is also the order in which names reach alMachines.
					foreach (Machine objMachine in _data.htMachines.Values)
					{
						try
						{
							// The target is the machine's full name including a backslash. It
							// serves as page title, file path and lookup key.
							string strMachineName = objMachine.Target;
							// Keeps everything before the last backslash of the target, so a
							// target "GROUP\PC1" gives the folder strMachineData + "\GROUP". This
							// throws when the target has no backslash, and the outer catch then
							// skips this machine.
							string strOriginalMachineFolder = strMachineData + "\\" + strMachineName.Remove(strMachineName.LastIndexOf(@"\"),strMachineName.Length-strMachineName.LastIndexOf(@"\")).Trim();
							// The numeric ID keys the results and the free text. The target name
							// keys the returned table, the standards breaches and the licensing
							// lists.
							long lMachineID = objMachine.ID;
							// Keeps everything after the last backslash, so "GROUP\PC1" gives
							// "PC1". This name is used for the chart image file names.
							string strMachineNameA = strMachineName.Remove(0,strMachineName.LastIndexOf(@"\")+1).Trim();
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo,"Generating web report for: " + strMachineName);
							// The cast expects an ArrayList of Result objects or no entry at all.
							// A missing entry gives null, which the check below treats as no
							// results.
							ArrayList alResults = (ArrayList)_data.htResults[lMachineID];

							// sbReport holds the main page and sbReportMisc the additional page.
							// sbReportTmp holds the software page frame with its index, and
							// sbReportSoftware holds the software body, which is appended to
							// sbReportTmp at the end.
							StringBuilder sbReport = new StringBuilder();
							StringBuilder sbReportSoftware = new StringBuilder();
							StringBuilder sbReportMisc = new StringBuilder();
							StringBuilder sbReportTmp = new StringBuilder();

							// Free text is optional. Without an entry the Free Text section is
							// still written, holding only a non-breaking space.
							string strFreeText = "";
							if (_data.htFreeText[objMachine.ID] != null)
							{
								strFreeText = Convert.ToString(_data.htFreeText[objMachine.ID]);
							}

							#region If there are no results, add empty marker and skip to the next machine
							// A machine with no results is recorded with a null value in the
							// returned table, while a machine whose pages were written gets an
							// empty string, so callers can tell the two apart.
							if (alResults == null || alResults.Count < 1)
							{
								htReturn[strMachineName] = null;
								continue;
							}
							#endregion

							#region Format it for web display
							if (alResults != null)
							{
								// Collects each class name once, in the order its first result
								// appears. The navigation table is built from this list, so a
								// class gets a link only when at least one result of that class
								// exists.
								ArrayList alTmpList = new ArrayList();
								// Each named table maps an instance key to a small table holding
								// that same key and the rows gathered so far. htMisc instead maps
								// a class name to a table of instances. The switches below decide
								// which table a class ID goes to.
								Hashtable htBIOS = new Hashtable();
								Hashtable htComputerSystem = new Hashtable();
								Hashtable htProcessor = new Hashtable();
								Hashtable htVideoController = new Hashtable();
								Hashtable htLogicalDisk = new Hashtable();
								Hashtable htShare = new Hashtable();
								Hashtable htNetworkAdapterConfiguration = new Hashtable();
								Hashtable htOperatingSystem = new Hashtable();
								Hashtable htInstalledSoftware = new Hashtable();
								Hashtable htMisc = new Hashtable();

								foreach (Result objResult in alResults)
								{
									// Three lookups turn a result into its labels. The property ID
									// gives the property name, the same ID gives its class ID, and
									// the class ID gives the class name with the Win32_ prefix
									// removed. A missing class ID converts to 0, which no case
									// handles, so such rows land in the additional section.
									string strPropertyName = Utils.SpaceName(Convert.ToString(_data.htPropertyNames[objResult.WMIPropertyID]));
									long lClassID = Convert.ToInt64(_data.htPropertyIDs[objResult.WMIPropertyID]);
									string strClassName = Utils.SpaceName(Convert.ToString(_data.htClassIDs[lClassID]).Replace("Win32_",""));
									// Instance and value are kept raw here and are escaped only
									// where they are written into markup.
									string strInstance = objResult.Instance;
									string strResult = objResult.ResultValue;

									// Class names are stored without spaces so that they match the
									// image keys, the anchor names and the section names used when
									// the top navigation is built.
									if (!alTmpList.Contains(strClassName.Replace(" ","")))
									{
										alTmpList.Add(strClassName.Replace(" ",""));
									}

									// The key joins the spaced class name and the escaped
									// instance. Classes 7, 14 and 19 key by the escaped instance
									// alone, and classes 18 and 20 key by the raw instance,
									// because software names are escaped later when they are
									// written out.
									string strID = strClassName + ":   " + EscapeHtml(strInstance);
									Hashtable htTmp = null;
									// isFound picks how rows are stored. True puts them straight
									// under strID, and false nests them by class and then by
									// instance for the additional section.
									bool isFound = true;

									// Finds the existing entry for this class and instance, so
									// that each property of the same instance is added to the same
									// table.
									switch (lClassID)
									{
										case 1:
											htTmp = (Hashtable)htBIOS[strID];
											break;
										case 3:
											htTmp = (Hashtable)htComputerSystem[strID];
											break;
										case 6:
											htTmp = (Hashtable)htLogicalDisk[strID];
											break;
										case 7:
											strID = EscapeHtml(strInstance);
											htTmp = (Hashtable)htNetworkAdapterConfiguration[strID];
											break;
										case 9:
											htTmp = (Hashtable)htOperatingSystem[strID];
											break;
										case 14:
											strID = EscapeHtml(strInstance);
											htTmp = (Hashtable)htProcessor[strID];
											break;
										case 17:
											htTmp = (Hashtable)htShare[strID];
											break;
										case 18:
										case 20:
											strID = strInstance;
											htTmp = (Hashtable)htInstalledSoftware[strID];
											break;
										case 19:
											strID = EscapeHtml(strInstance);
											htTmp = (Hashtable)htVideoController[strID];
											break;
										// Any class not listed here goes to the additional
										// information section. It is grouped by class name and
										// then by instance, which is why isFound is cleared.
										default:
											isFound = false;
											htTmp = (Hashtable)htMisc[strClassName];
											break;
									}

									// A new key gets a fresh table, which the second switch stores
									// back into the section table.
									if (htTmp == null)
									{
										htTmp = new Hashtable();
									}

									string strTmp = "";

									// Only the listed property IDs get a converted byte size
									// appended to the escaped raw value.
									if (objResult.WMIPropertyID == 160 || objResult.WMIPropertyID == 175 || objResult.WMIPropertyID == 112 || objResult.WMIPropertyID == 313 || objResult.WMIPropertyID == 314 || objResult.WMIPropertyID == 315)
									{
										// The byte conversion result is appended after the escaped
										// raw value in the same cell, so the cell shows both.
										// Other properties show only the escaped value.
										strTmp ="<tr><td width='200' class='Bold10'>" + strPropertyName + "</td><td width='600'>" + EscapeHtml(strResult) + Formatting.ConvertFromBytes(strResult) + "</td></tr>\n";
									}
									else
									{
										strTmp ="<tr><td width='200' class='Bold10'>" + strPropertyName + "</td><td width='600'>" + EscapeHtml(strResult) + "</td></tr>\n";
									}

									// Each section table holds one entry keyed by its own ID, so
									// the section loops read that entry back with htTmp[strKey].
									if (isFound == true)
									{
										// Convert.ToString of a missing entry gives an empty
										// string, so the first property of an instance starts the
										// row text and later properties are appended in result
										// order.
										htTmp[strID] = Convert.ToString(htTmp[strID]) + strTmp;
									}
									else
									{
										// Results from other classes are nested one level deeper:
										// class name, then instance, then the rows. They use the
										// larger font styles.
										Hashtable htQueryTmp = new Hashtable();
										// The inner table holds a single entry keyed by the
										// instance. The Misc section reads it back by taking each
										// instance key and indexing with that same key.
										htQueryTmp = (Hashtable)htTmp[strInstance];
										if (htQueryTmp == null)
										{
											htQueryTmp = new Hashtable();
										}
										// The row is rebuilt with the larger styles and replaces
										// the one prepared above.
										strTmp ="<tr><td width='200' class='Bold12'>" + strPropertyName + "</td><td class='Size12' width='600'>" + EscapeHtml(strResult) + "</td></tr>\n";

										htQueryTmp[strInstance] = Convert.ToString(htQueryTmp[strInstance]) + strTmp;
										htTmp[strInstance] = htQueryTmp;
									}

									// Stores the table back under the same key used to look it up,
									// so the next property of this instance adds to the same rows.
									switch (lClassID)
									{
										case 1:
											htBIOS[strID] = htTmp;
											break;
										case 3:
											htComputerSystem[strID] = htTmp;
											break;
										case 6:
											htLogicalDisk[strID] = htTmp;
											break;
										case 7:
											htNetworkAdapterConfiguration[strID] = htTmp;
											break;
										case 9:
											htOperatingSystem[strID] = htTmp;
											break;
										case 14:
											htProcessor[strID] = htTmp;
											break;
										case 17:
											htShare[strID] = htTmp;
											break;
										case 18:
										case 20:
											htInstalledSoftware[strID] = htTmp;
											break;
										case 19:
											htVideoController[strID] = htTmp;
											break;
										default:
											htMisc[strClassName] = htTmp;
											break;
									}
								}

								#region Build HTML

								#region Top
								// alTmp is reused for the sorted keys of every section below, and
								// each section starts it again with a new list.
								ArrayList alTmp = new ArrayList();
        
								string strMonth = "";
								// Month names are written out here, so the date text does not
								// depend on the culture of the machine running the service.
								switch (m_objScan.StartTime.Month)
								{
									case 1:
										strMonth = "January";
										break;
									case 2:
										strMonth = "February";
										break;
									case 3:
										strMonth = "March";
										break;
									case 4:
										strMonth = "April";
										break;
									case 5:
										strMonth = "May";
										break;
									case 6:
										strMonth = "June";
										break;
									case 7:
										strMonth = "July";
										break;
									case 8:
										strMonth = "August";
										break;
									case 9:
										strMonth = "September";
										break;
									case 10:
										strMonth = "October";
										break;
									case 11:
										strMonth = "November";
										break;
									case 12:
										strMonth = "December";
										break;
								}

								// sbReport opens an outer table, and the Top, Free Text and
								// hardware sections are nested inside it. The Bottom region closes
								// it.
								sbReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								sbReport.Append("              <tr>\n");
								sbReport.Append("                <td>\n");

								// The navigation block is built once and copied into all three
								// pages. Each copy is then rewritten so that links to its own page
								// become plain fragments.
								StringBuilder sbTopReport = new StringBuilder();
								sbTopReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
								sbTopReport.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
								// The target is escaped because it comes from scan data. The same
								// heading is written again for the software page.
								sbTopReport.Append("                <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Top'>Machine Name: " + EscapeHtml(strMachineName) + "</a></td>\n");
								sbTopReport.Append("                </tr>\n");
								sbTopReport.Append("              <tr>\n");
								// The day and year are printed as numbers and the time of day in
								// the default TimeSpan format, for example 14:05:00 for five past
								// two in the afternoon.
								sbTopReport.Append("                <td><br>This information is from the week starting " + m_objScan.StartTime.Day + " of " + strMonth + " " + m_objScan.StartTime.Year + " @ " + m_objScan.StartTime.TimeOfDay + "<br></td>");
								sbTopReport.Append("              </tr>\n");
								sbTopReport.Append("              <tr>\n");
								sbReport.Append("                <td>\n");
								sbTopReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
								string strAnchorImage = "";
								sbTopReport.Append("                <tr bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'>\n");
								sbTopReport.Append("						 <td><a name='Top'>Hardware</a></td><td><a name='Top'>Software</a></td><td><a name='Top'>Additional</a></td>\n");
								sbTopReport.Append("                </tr>\n");
								string[] strNameParts = strMachineName.Split('\\');
								// Takes the second backslash-separated segment as the page base
								// name in upper case, so "GROUP\PC1" gives "PC1". A target with no
								// backslash throws here.
								string machineName = strNameParts[1].ToUpper();
								// One list per column gathers the link cells before the rows are
								// laid out side by side.
								ArrayList hwSB = new ArrayList();
								ArrayList swSB = new ArrayList();
								ArrayList oSB = new ArrayList();
								// Sorts each class into the hardware, software or additional
								// column of the navigation table. SoftwareFeature is left out on
								// purpose, and the matching switch under Misc also drops it.
								foreach(string alTmpStr in alTmpList)
								{
									// The icon markup comes from htImages, keyed by the class name
									// without spaces. A class with no icon gets an empty string.
									strAnchorImage = Convert.ToString(htImages[alTmpStr]);
									// The comparison uses the upper-cased class name, so the
									// stored case does not change which column a class lands in.
									switch (alTmpStr.ToUpper())
									{
										case "COMPUTERSYSTEM":
										case "BIOS":
										case "PROCESSOR":
										case "PHYSICALMEMORY":
										case "PHYSICALMEDIA":
										case "VIDEOCONTROLLER":
										case "LOGICALDISK":
										case "NETWORKADAPTERCONFIGURATION":
										case "PRINTER":
											// Hardware links point at the main page, saved as
											// machineName plus .html. Software links and links for
											// other classes point at the -Software and -Misc
											// pages. Anchors use the class name without spaces.
											hwSB.Add("                 <td>" + strAnchorImage + "<a href='" + machineName + ".html#" + alTmpStr + "' class='Size12'>" + Utils.SpaceName(alTmpStr) + "</a></td>");
											break;
										case "OPERATINGSYSTEM":
										case "INSTALLEDSOFTWARE":
										case "CODECFILE":
										case "QUICKFIXENGINEERING":
											swSB.Add("                 <td>" + strAnchorImage + "<a href='" + machineName + "-Software.html#" + alTmpStr + "' class='Size12'>" + Utils.SpaceName(alTmpStr) + "</a></td>");
											break;
										case "SOFTWAREFEATURE":
											break;
										default:
											oSB.Add("                 <td>" + strAnchorImage + "<a href='" + machineName + "-Misc.html#" + alTmpStr + "' class='Size12'>" + Utils.SpaceName(alTmpStr) + "</a></td>");
											break;
									}
								}
								// The navigation table has as many rows as the longest column, and
								// shorter columns are padded with empty cells.
								int i = 0;
								if ( hwSB.Count > i)
								{
									i = hwSB.Count;
								}
								if ( swSB.Count > i)
								{
									i = swSB.Count;
								}
								if ( oSB.Count > i)
								{
									i = oSB.Count;
								}
								for (int q = 0; q < i; q++)
								{
									sbTopReport.Append("<tr>");
									// The index checks already guard each read. An exception here
									// only loses the rest of that row, and the closing tag is
									// still written.
									try
									{
										if (q < hwSB.Count)
										{
											sbTopReport.Append(hwSB[q].ToString());
										}
										else
										{
											sbTopReport.Append("<td>&nbsp;</td>");
										}
										if (q < swSB.Count)
										{
											sbTopReport.Append(swSB[q].ToString());
										}
										else
										{
											sbTopReport.Append("<td>&nbsp;</td>");
										}
										if (q < oSB.Count)
										{
											sbTopReport.Append(oSB[q].ToString());
										}
										else
										{
											sbTopReport.Append("<td>&nbsp;</td>");
										}
									}
									catch (Exception) { }
									sbTopReport.Append("</tr>\n");
								}

								sbTopReport.Append("            </table>\n");
								//Set up some things
								sbReportTmp.Append(sbTopReport.ToString().Replace("" + machineName + "-Software.html",""));
								// Each copy drops its own page's file name from the links. For
								// example, on the main page PC1.html#BIOS becomes #BIOS.
								// PC1-Software.html#OperatingSystem still links to the other file,
								// because PC1.html does not occur inside the longer names.
								sbReportMisc.Append(sbTopReport.ToString().Replace("" + machineName + "-Misc.html",""));
								sbReport.Append(sbTopReport.ToString().Replace("" + machineName + ".html",""));

								// These tags close the navigation and heading tables and open the
								// cell that holds the rest of the main page.
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");

								sbReport.Append("                </td>\n");
								sbReport.Append("              </tr>\n");
								sbReport.Append("              <tr>\n");
								sbReport.Append("                <td>\n");
								#endregion
                
								#region Free Text
								// The Free Text section is always on the main page, even when no
								// free text exists.
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='FreeText'></a>" + Convert.ToString(htImages["FreeText"]) + " Free Text </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");

								// Escaping comes first so that the <br> tags and entities added
								// next stay markup. For example, a\r\nb becomes a<br>b, and each
								// tab becomes eight non-breaking spaces.
								strFreeText = EscapeHtml(strFreeText).Replace("\r","").Replace("\n","<br>").Replace("\t","&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");

								sbReport.Append("                  <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>User specified free text</td><tr>\n");
								// The trailing non-breaking space keeps the cell from collapsing
								// when there is no free text.
								sbReport.Append("                    <tr><td colspan='2'>" + strFreeText + "&nbsp;<br></td><tr>\n");
								sbReport.Append("                </table>\n");

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");

								#endregion

								#region ComputerSystem
								// Each fixed section follows one pattern. It sorts the instance
								// keys with the default comparer of the current culture, then
								// writes a heading row with the key, followed by the rows stored
								// under that same key.
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='ComputerSystem'></a>" + Convert.ToString(htImages["ComputerSystem"]) + "Computer System </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htComputerSystem.Keys)
								{
									alTmp.Add(strKey);
								}

								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htComputerSystem[strKey];

									sbReport.Append("                  <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
									// The key is written without further escaping because its
									// instance part was escaped when the key was built.
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion

								#region Bios
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Bios'></a>" + Convert.ToString(htImages["Bios"]) + "BIOS </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htBIOS.Keys)
								{
									alTmp.Add(strKey);
								}

								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htBIOS[strKey];

									sbReport.Append("                  <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion

								#region Processor
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Processor'></a>" + Convert.ToString(htImages["Processor"]) + "Processor Information </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htProcessor.Keys)
								{
									alTmp.Add(strKey);
								}
								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htProcessor[strKey];
                  
									sbReport.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
									// Processors are keyed by the escaped instance alone, so each
									// heading shows only the instance text with no class prefix.
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion
        
								#region VideoController
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='VideoController'></a>" + Convert.ToString(htImages["VideoController"]) + "Display Information </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");

								alTmp = new ArrayList();
								foreach (string strKey in htVideoController.Keys)
								{
									alTmp.Add(strKey);
								}
								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htVideoController[strKey];

									sbReport.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion

								#region Disk
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='LogicalDisk'>Drives</a></td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htLogicalDisk.Keys)
								{
									alTmp.Add(strKey);
								}
	
								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htLogicalDisk[strKey];
                
									sbReport.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
									// Drive headings put the LogicalDisk icon in front of each
									// key. The section heading itself carries no icon.
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + Convert.ToString(htImages["LogicalDisk"]) + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}

								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion

								#region Share
								// Shares are written to the additional information page, even
								// though they are collected in their own table.
								sbReportMisc.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReportMisc.Append("                  <tr>\n");
								sbReportMisc.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Shares'>Shares</a></td>\n");
								sbReportMisc.Append("                  </tr>\n");
								sbReportMisc.Append("                  <tr>\n");
								sbReportMisc.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htShare.Keys)
								{
									alTmp.Add(strKey);
								}

								alTmp.Sort();

								// Unlike the other sections, Shares puts a Back to top link before
								// its entries as well as after them.
								sbReportMisc.Append("                 <a href='#Top'>Back to top</a>\n");
								// This anchor sits after the first Back to top link, and a
								// navigation link ending in #Share lands here.
								sbReportMisc.Append("                    <a name='Share'></a>\n");

								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htShare[strKey];
                
									sbReportMisc.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
									// Each share heading carries the Share icon in front of its
									// key, as the drive headings do.
									sbReportMisc.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + Convert.ToString(htImages["Share"]) + strKey + "</td><tr>\n");
									sbReportMisc.Append(Convert.ToString(htTmp[strKey]));
									sbReportMisc.Append("                </table>\n");
								}

								sbReportMisc.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReportMisc.Append("                 </td>\n");
								sbReportMisc.Append("                </tr>\n");
								sbReportMisc.Append("            </table>\n");
                
								#endregion

								#region NetworkAdapterConfiguration
								sbReport.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='NetworkAdapterConfiguration'></a>" + Convert.ToString(htImages["NetworkAdapterConfiguration"]) + "Networking Information </td>\n");
								sbReport.Append("                  </tr>\n");
								sbReport.Append("                  <tr>\n");
								sbReport.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htNetworkAdapterConfiguration.Keys)
								{
									alTmp.Add(strKey);
								}
								alTmp.Sort();

								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htNetworkAdapterConfiguration[strKey];

									sbReport.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
									// Adapters are keyed by the escaped instance alone, as
									// processors and display controllers are, so their headings
									// show no class prefix.
									sbReport.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReport.Append(Convert.ToString(htTmp[strKey]));
									sbReport.Append("                </table>\n");
								}
								sbReport.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
                
								#endregion
                
								#region Software

								// The software body opens with the section heading. The chart row
								// and the per-product entries follow in the same builder.
								sbReportSoftware.Append("		           <table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReportSoftware.Append("                  <tr>\n");
								sbReportSoftware.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='InstalledSoftware'></a>" + Convert.ToString(htImages["InstalledSoftware"]) + "Installed Software </td>\n");
								sbReportSoftware.Append("                  </tr>\n");
								sbReportSoftware.Append("                  <tr>\n");
								sbReportSoftware.Append("                    <td>\n");

								// The software page is assembled in sbReportTmp: navigation, then
								// the header and the index of names, and finally sbReportSoftware,
								// which is added to it in the Bottom region.
								sbReportTmp.Append("                </td>\n");
								sbReportTmp.Append("                </tr>\n");
								sbReportTmp.Append("              <tr>\n");
								sbReportTmp.Append("                <td>\n");
								sbReportTmp.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
								sbReportTmp.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
								sbReportTmp.Append("                <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Top'>Machine Name: " + EscapeHtml(strMachineName) + "</a></td>\n");
								sbReportTmp.Append("                </tr>\n");
								sbReportTmp.Append("              <tr>\n");
								sbReportTmp.Append("                <td><br>This information is from the week starting " + m_objScan.StartTime.Day + " of " + strMonth + " " + m_objScan.StartTime.Year + " @ " + m_objScan.StartTime.TimeOfDay + "<br></td>");
								sbReportTmp.Append("              </tr>\n");
								sbReportTmp.Append("              <tr>\n");
								sbReportTmp.Append("                <td>\n");
								sbReportTmp.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
								
								// The list is filled from the raw software instance keys, which
								// are the same keys the per-product entries later read back from
								// htInstalledSoftware.
								alTmp = new ArrayList();
								sbReportTmp.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								// This sorted list of installed software names is used again for
								// the chart counts and the per-product entries below, so it must
								// not be replaced before those steps.
								alTmp.AddRange(htInstalledSoftware.Keys);
								alTmp.Sort();
								// Lays out the installed software index three names per row. The
								// counter is advanced before each read, so each pass reads
								// positions q+1, q+2 and q+3. Reading past the end throws, and the
								// empty catch blocks swallow that, so a short final row gets fewer
								// cells. With 7 names the rows hold 3, 3 and 1 names.
								for (int q = -1; q < alTmp.Count; )
								{
									string strOS = "";
									try
									{
										// Advancing here rather than in the for header keeps the
										// three reads in one pass consecutive. The loop stops once
										// q reaches the count.
										q++;
										strOS = alTmp[q].ToString();
										sbReportTmp.Append("<tr>");
										if (strOS != null)
											sbReportTmp.Append("<td class='Bold12' nowrap><a href='#"+EscapeHtml(strOS.Replace(" ",""))+"'>"+EscapeHtml(strOS)+"</a></td>\n");
										else
											sbReportTmp.Append("<td>&nbsp;</td>");
									}
									catch { }
									try
									{
										q++;
										strOS = alTmp[q].ToString();
										if (strOS != null)
											sbReportTmp.Append("<td class='Bold12' nowrap><a href='#"+EscapeHtml(strOS.Replace(" ",""))+"'>"+EscapeHtml(strOS)+"</a></td>\n");
										else
											sbReportTmp.Append("<td>&nbsp;</td>");
									}
									catch { }
									try
									{
										q++;
										strOS = alTmp[q].ToString();
										if (strOS != null)
											sbReportTmp.Append("<td class='Bold12' nowrap><a href='#"+EscapeHtml(strOS.Replace(" ",""))+"'>"+EscapeHtml(strOS)+"</a></td>\n");
										else
											sbReportTmp.Append("<td>&nbsp;</td>");
									}
									catch { }
									sbReportTmp.Append("</tr>\n");
								}
								sbReportTmp.Append("             </table>");

								// This inner row holds the chart cells side by side. Each chart
								// that is drawn adds one cell a third of the width, and a skipped
								// chart adds none.
								sbReportSoftware.Append("\t\t           <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
								sbReportSoftware.Append("                  <tr>\n");

								string strCharURL = "";

								Hashtable htSeries = new Hashtable();
								Hashtable htValues = new Hashtable();

								// objChecking stays null outside enterprise mode and when the
								// machine has no breach entry. The per-product Prohibited column
								// reads it later.
								SoftwareStandards.StandardsBreach objChecking = null;
								
								if (iQNetScanServicePlugin.IsEnterprise)
								{
									// Standards breaches, licensing and risk are looked up by the
									// full target name. When an entry is missing, that chart is
									// not drawn.
									objChecking = (SoftwareStandards.StandardsBreach)_data.htSoftwareBreaches[strMachineName];

									// strCharURL is passed to CreateChart as its first argument,
									// and each chart sets its own value before drawing.
									strCharURL = "Software Standards Chart";
                    
									string strTooltip = "<span class='Bold12'>This graph represents the total number of software standards failures against the currently installed software.<br>Click graph for larger image.</span>";
									// The series table names the chart's columns and their types.
									// htValues maps each slice label to a one-element row holding
									// its count.
									htSeries = new Hashtable();
									htSeries["Name"] = typeof(string);
									htSeries["Value"] = typeof(int);
									htValues = new Hashtable();
									if (objChecking != null)
									{
										try
										{
											htValues["Prohibited"] = new object[] { objChecking.ProhibitedSoftwareFails.Count };
											htValues["Mandatory"] = new object[] { objChecking.MandatorySoftwareFails.Count };

											// The images folder sits beside the machine's pages,
											// inside the folder named by the first part of the
											// target, so the relative images/ links resolve from
											// the saved pages.
											if (!Directory.Exists(strOriginalMachineFolder + "\\images" ))
											{
												Directory.CreateDirectory(strOriginalMachineFolder + "\\images");
											}

											// Only the full-size path is passed to CreateChart.
											// The page shows the -sml file name as the thumbnail
											// and links it to the full-size image.
											string strLinkImage = "images/" + strMachineNameA + "-Standards.jpg";
											string strLinkImageSml = "images/" + strMachineNameA + "-Standards-sml.jpg";

											// No chart is drawn when both counts are zero. An
											// empty pie would have nothing to show.
											if (objChecking.MandatorySoftwareFails.Count > 0 || objChecking.ProhibitedSoftwareFails.Count > 0)
											{
												// The cell is added only when CreateChart returns
												// true, so a chart that was not made leaves no cell
												// on the page.
												if (CreateChart(strCharURL,htSeries,htValues,true, strOriginalMachineFolder + "\\" + strLinkImage, false, Infragistics.UltraChart.Shared.Styles.ChartType.PieChart, true))
												{
													sbReportSoftware.Append("          <td width='33%'>\n");
													sbReportSoftware.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td><a href='" + strLinkImage + "' target='_blank'><img src='" + strLinkImageSml + "' border='0' align='absmiddle'></a></td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td>" + strTooltip + "</td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("            </table>\n");
													sbReportSoftware.Append("          </td>\n");
												}
											}
										}
										catch (Exception) {}
									}
								}

								// alNotLicensed is declared outside the enterprise block because
								// the per-product Licensed column reads it. Outside enterprise
								// mode it stays an empty list, and it becomes null when the
								// machine has no licensing entry.
								ArrayList alNotLicensed = new ArrayList();
								if (iQNetScanServicePlugin.IsEnterprise)
								{
									string strLicenseTooltip = "<span class='Bold12'>This graph represents the total number of unlicensed software against the currently installed software.<br>Click graph for larger image.</span>";
									// The list holds software IDs. Contains later compares them
									// with a long ID, so an entry matches only when it is stored
									// as a long value.
									alNotLicensed = (ArrayList)_data.htLicensing[strMachineName];

									
									htSeries = new Hashtable();
									htValues = new Hashtable();
									strCharURL = "Licensing Chart";
                    
									htSeries = new Hashtable();
									htSeries["Name"] = typeof(string);
									htSeries["Value"] = typeof(int);
									htValues = new Hashtable();
									if (alNotLicensed != null)
									{
										try
										{
											htValues["Unlicensed"] = new object[] { alNotLicensed.Count };
											// Every installed name that is not in the unlicensed
											// list counts as licensed or ignored. For example, 20
											// installed with 3 unlicensed shows 3 and 17.
											htValues["Licensed\nor\nIgnored"] = new object[] { alTmp.Count - alNotLicensed.Count};

											if (!Directory.Exists(strOriginalMachineFolder + "\\images" ))
											{
												Directory.CreateDirectory(strOriginalMachineFolder + "\\images");
											}

											string strLinkImage = "images/" + strMachineNameA + "-Licensing.jpg";
											string strLinkImageSml = "images/" + strMachineNameA + "-Licensing-sml.jpg";

											// The chart is drawn when either slice is positive, so
											// it is skipped only when the machine has no installed
											// names and no unlicensed entries.
											if (alNotLicensed.Count > 0 || alTmp.Count - alNotLicensed.Count > 0)
											{
												if (CreateChart(strCharURL,htSeries,htValues,true, strOriginalMachineFolder + "\\" + strLinkImage, false, Infragistics.UltraChart.Shared.Styles.ChartType.PieChart, true))
												{
													sbReportSoftware.Append("          <td width='33%'>\n");
													sbReportSoftware.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td><a href='" + strLinkImage + "' target='_blank'><img src='" + strLinkImageSml + "' border='0' align='absmiddle'></a></td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td>" + strLicenseTooltip + "</td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("            </table>\n");
													sbReportSoftware.Append("          </td>\n");
												}
											}
										}
										catch (Exception) {}
									}
								}

								if (iQNetScanServicePlugin.IsEnterprise)
								{
									// The counters tally risk levels across every name in the
									// sorted software list, including names that have no software
									// record.
									long lHitRisk = 0;
									long lMedRisk = 0;
									long lLowRisk = 0;
									long lGoodRisk = 0;
									long lUnknownRisk = 0;
									// The risk codes map as 0 Low, 1 Medium, 2 High and 3
									// Acceptable. Software with no risk entry counts as Unknown,
									// and any other code is not counted at all.
									foreach (string strKey in alTmp)
									{
										// A name with no software ID converts to 0, and that ID is
										// then looked up in the risk table.
										long lSoftwareID = Convert.ToInt64(_data.htSoftwareKeyedbyName[strKey.ToUpper()]);
										if ( _data.htRisks[lSoftwareID] != null)
										{
											// The cast unboxes a long, so htRisks must hold long
											// values. Any other stored type throws, and the
											// per-machine catch then drops this machine's whole
											// report.
											long lRisk = (long)_data.htRisks[lSoftwareID];

											switch (lRisk)
											{
												case 0:
													lLowRisk = lLowRisk + 1;
													break;
												case 1:
													lMedRisk = lMedRisk + 1;
													break;
												case 2:
													lHitRisk = lHitRisk + 1;
													break;
												case 3:
													lGoodRisk = lGoodRisk + 1;
													break;
											}

										}
										else
										{
											lUnknownRisk = lUnknownRisk + 1;
										}

									}

										string strRiskTooltip = "<span class='Bold12'>This graph shows the levels of high, medium and low risk applications installed.<br>Click graph for larger image.</span>";

										htSeries = new Hashtable();
										htValues = new Hashtable();
										strCharURL = "Risk Chart";

										htSeries = new Hashtable();
										htSeries["Name"] = typeof(string);
										// The Value column is typed long here to match the long
										// counters, while the other two charts use int counts.
										htSeries["Value"] = typeof(long);
										htValues = new Hashtable();

										try
										{
											// Unknown is added as a slice even though it cannot
											// make the chart appear on its own.
											htValues["Unknown"] = new object[] { lUnknownRisk };
											htValues["Acceptable"] = new object[] { lGoodRisk };
											htValues["Low Risk"] = new object[] { lLowRisk };
											htValues["Medium Risk"] = new object[] { lMedRisk };
											htValues["High Risk"] = new object[] { lHitRisk };

											if (!Directory.Exists(strOriginalMachineFolder + "\\images" ))
											{
												Directory.CreateDirectory(strOriginalMachineFolder + "\\images");
											}

											string strLinkImage = "images/" + strMachineNameA + "-Risk.jpg";
											string strLinkImageSml = "images/" + strMachineNameA + "-Risk-sml.jpg";

											// Unknown alone does not make the chart appear. At
											// least one rated product is needed.
											if (lLowRisk > 0 || lGoodRisk > 0 || lMedRisk > 0 || lHitRisk > 0)
											{
												if (CreateChart(strCharURL,htSeries,htValues,true, strOriginalMachineFolder + "\\" + strLinkImage, false, Infragistics.UltraChart.Shared.Styles.ChartType.PieChart, true))
												{
													sbReportSoftware.Append("          <td width='33%'>\n");
													sbReportSoftware.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td><a href='" + strLinkImage + "' target='_blank'><img src='" + strLinkImageSml + "' border='0' align='absmiddle'></a></td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("              <tr>\n");
													sbReportSoftware.Append("                <td>" + strRiskTooltip + "</td>\n");
													sbReportSoftware.Append("              </tr>\n");
													sbReportSoftware.Append("            </table>\n");
													sbReportSoftware.Append("          </td>\n");
												}
											}
										}
										catch (Exception) {}
									
								}

								sbReportSoftware.Append("                  </tr>\n");
								sbReportSoftware.Append("                </table>\n");

								// i2 counts the entries written since the last product heading
								// that carried a Back to top link.
								int i2 = 0;
								foreach (string strKey in alTmp)
								{
									#region Installed software entries
									long lSoftwareID = Utils.GetLong(_data.htSoftwareKeyedbyName[strKey.ToUpper()]);
									// Names that have no software record are left out of the
									// per-product list, but they still appear in the index above
									// and count in the charts.
									if (lSoftwareID != 0)
									{
										#region Get Software data
										// When htSoftwareObj has no object for the ID, the cast
										// gives null and reading its category throws, which drops
										// this machine's report.
										long lCatID = Utils.GetLong(((Software)_data.htSoftwareObj[lSoftwareID]).SoftwareCategoryID);
									
										// Prohibited shows Yes in warning style only in enterprise
										// mode, when the ID is in the prohibited failures. A
										// missing breach entry shows No, and other editions show
										// Enterprise Only. Mandatory failures are not shown in
										// this column.
										string isBroken = "";
										if (iQNetScanServicePlugin.IsEnterprise)
										{
											if (objChecking != null)
											{
												if (objChecking.ProhibitedSoftwareFails.Contains(lSoftwareID))
												{
													isBroken = "<span class='Warning'>Yes</span>";
												}
												else
												{
													isBroken = "No";
												}
											}
											else
											{
												isBroken = "No";
											}
										}
										else
										{
											isBroken = "Enterprise Only";
										}

										// Licensed shows No in warning style only when the ID is
										// in the unlicensed list. With no list, or with an empty
										// one, every product reads Licensed/Ignored.
										string isLicensed = "";
										if (alNotLicensed != null)
										{
											if (alNotLicensed.Contains(lSoftwareID))
											{
												isLicensed = "<span class='Warning'>No</span>";
											}
											else
											{
												isLicensed = "Licensed/Ignored";
											}
										}
										else
										{
											isLicensed = "Licensed/Ignored";
										}

										// The risk text uses the same codes as the chart counts. A
										// code outside 0 to 3 leaves the text empty.
										string isRisk = "";
										if (iQNetScanServicePlugin.IsEnterprise)
										{
											if (_data.htRisks[lSoftwareID] != null)
											{
												long lRisk = (long)_data.htRisks[lSoftwareID];

												switch (lRisk)
												{
													case 0:
														isRisk = "<font color='#15A80A'> Low Risk </font>\n";
														break;
													case 1:
														isRisk = "<font color='#FFA200'> Medium Risk </font>\n";
														break;
													case 2:
														isRisk = "<font color='#FF0000'> High Risk </font>\n";
														break;
													case 3:
														isRisk = "<font color='#144DC0'> Acceptable </font>\n";
														break;
												}
											}
											else
											{
												isRisk = "Unknown\n";
											}
										}
										else
										{
											isRisk = "Enterprise Only";
										}
										#endregion

										#region Set up Category Info
										// The category name comes from htCategories by the
										// product's category ID, and a missing entry gives an
										// empty string.
										string strCat = Convert.ToString(_data.htCategories[lCatID]);
										if (strCat == null)
											strCat = "";

										// Links to shared reports go up two folders: from the
										// folder named by the first part of the target to the
										// parent of strMachineData.
										string strSoftwareLink = "SoftwareReport.html#" + EscapeHtml(strKey.Replace(" ",""));

										// The raw name is the key here, which matches how classes
										// 18 and 20 stored their rows.
										Hashtable htTemp = (Hashtable)htInstalledSoftware[strKey];

										sbReportSoftware.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
										// After every six entries, the heading row also shows a
										// Back to top link, and the counter starts again.
										if (i2 < 6)
										{
											// The anchor name is the escaped name without spaces,
											// matching the index links above. Tracing the counter:
											// entries one to six get plain headings, and the
											// seventh shows Back to top and resets i2. Because i2
											// is then raised to 1, the next link appears at the
											// thirteenth entry.
											sbReportSoftware.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12' nowrap><a name='" + EscapeHtml(strKey.Replace(" ","")) + "' href='../../" + strSoftwareLink + "'>" + EscapeHtml(strKey) + "</a></td></tr>\n");
										}
										else
										{
											sbReportSoftware.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td class='Bold12' colspan='2'>\n");
											sbReportSoftware.Append("\t\t           <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
											sbReportSoftware.Append("                  <tr>\n");
											sbReportSoftware.Append("                    <td class='Bold12' nowrap><a name='" + EscapeHtml(strKey.Replace(" ","")) + "' href='../../" + strSoftwareLink + "'>" + EscapeHtml(strKey) + "</a></td><td nowrap><div align='right'><a href='#Top'>Back to top</a></div></td></tr></table></tr>\n");
											i2 = 0;
										}


										sbReportSoftware.Append("                  <tr bgcolor='<iQ>Colour.Light</iQ>'>\n");
										sbReportSoftware.Append("                    <td colspan='2' class='Bold12'>Software Classifications\n");
										sbReportSoftware.Append("                    </td>\n");
										sbReportSoftware.Append("                  </tr>\n");

										sbReportSoftware.Append("                  <tr>\n");
										sbReportSoftware.Append("                    <td colspan='2'>\n");
    
										sbReportSoftware.Append("                    <table width='450'  border='0' cellspacing='0' cellpadding='0'>\n");
										sbReportSoftware.Append("                      <tr>\n");
										sbReportSoftware.Append("						  <td class='Bold12' width='150'>Prohibited</td>\n");
										sbReportSoftware.Append("						  <td class='Bold12' width='150'>Licensed</td>\n");
										sbReportSoftware.Append("						  <td class='Bold12' width='150'>Risk Level</td>\n");
										sbReportSoftware.Append("						  <td class='Bold12' width='150'>Category</td>\n");
										sbReportSoftware.Append("                      </tr>\n");
										sbReportSoftware.Append("                      <tr>\n");

										// These branches compare against "PROHIBITED" and
										// "MANDATORY", but isBroken is only ever set to "Yes"
										// (wrapped in a span), "No" or "Enterprise Only". So with
										// the values set here, the Software.html link is the one
										// written.
										if (isBroken.ToUpper().Equals("PROHIBITED"))
										{
											sbReportSoftware.Append("						  <td><a href='../../Prohibited.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isBroken + "</a></td>\n");
										}
										else if (isBroken.ToUpper().Equals("MANDATORY"))
										{
											sbReportSoftware.Append("						  <td><a href='../../Mandatory.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isBroken + "</a></td>\n");
										}
										else
										{
											sbReportSoftware.Append("						  <td><a href='../../Software.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isBroken + "</a></td>\n");
										}

										// This exact-text test only holds because isLicensed is
										// set either to this literal or to the warning span.
										if (isLicensed.Equals("Licensed/Ignored"))
										{
											sbReportSoftware.Append("						  <td><a href='../../SoftwareReport.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isLicensed + "</td>\n");
										}
										else
										{
											// Unlicensed products link to the licensing report
											// instead of the general software report.
											sbReportSoftware.Append("						  <td><a href='../../LicensingReport.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isLicensed + "</td>\n");
										}

										// The risk cell always links to Software.html, whatever
										// the level.
										sbReportSoftware.Append("						  <td><a href='../../Software.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + isRisk + "</td>\n");

										// Category 0 links to the general software report. Other
										// categories link to a page named after the category, with
										// its spaces removed.
										if (lCatID == 0)
										{
											sbReportSoftware.Append("						  <td><a href='../../SoftwareReport.html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + strCat + "</td>\n");
										}
										else
										{
											sbReportSoftware.Append("						  <td><a href='../../Software-" + strCat.Replace(" ","") + ".html#" + EscapeHtml(strKey.Replace(" ","")) + "'>" + strCat + "</td>\n");
										}

										sbReportSoftware.Append("                      </tr>\n");
										sbReportSoftware.Append("                    </table>\n");

										sbReportSoftware.Append("                    </td>\n");
										sbReportSoftware.Append("                  </tr>\n");

										sbReportSoftware.Append("                  <tr>\n");
										sbReportSoftware.Append("                    <td colspan='2'>&nbsp;</td>\n");
										sbReportSoftware.Append("                  </tr>\n");
										#endregion

										#region Just Software Info
										sbReportSoftware.Append("                  <tr bgcolor='<iQ>Colour.Light</iQ>'>\n");
										sbReportSoftware.Append("                    <td colspan='2' class='Bold12'>Software Information\n");
										sbReportSoftware.Append("                    </td>\n");
										sbReportSoftware.Append("                  </tr>\n");

										// These are the property rows gathered for this product,
										// in result order.
										sbReportSoftware.Append(Convert.ToString(htTemp[strKey]));
										sbReportSoftware.Append("                  <tr>\n");
										sbReportSoftware.Append("                    <td colspan='2'>&nbsp;</td>\n");
										sbReportSoftware.Append("                  </tr>\n");
										sbReportSoftware.Append("                </table>\n");
										// Only entries that are actually written advance the
										// counter, so names without a software record do not shift
										// where Back to top appears.
										i2 = i2 + 1;
										#endregion

									}
									#endregion
								}
								sbReportSoftware.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReportSoftware.Append("                 </td>\n");
								sbReportSoftware.Append("                </tr>\n");
								sbReportSoftware.Append("            </table>\n");
								#endregion

								#region OperatingSystem
								// The operating system section goes on the software page, after
								// the product entries.
								sbReportSoftware.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReportSoftware.Append("                  <tr>\n");
								sbReportSoftware.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='OperatingSystem'></a>" + Convert.ToString(htImages["OperatingSystem"]) + "Operating System </td>\n");
								sbReportSoftware.Append("                  </tr>\n");
								sbReportSoftware.Append("                  <tr>\n");
								sbReportSoftware.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htOperatingSystem.Keys)
								{
									alTmp.Add(strKey);
								}
								alTmp.Sort();
								foreach (string strKey in alTmp)
								{
									Hashtable htTmp = (Hashtable)htOperatingSystem[strKey];
                
									sbReportSoftware.Append("                  <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
									sbReportSoftware.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + strKey + "</td><tr>\n");
									sbReportSoftware.Append(Convert.ToString(htTmp[strKey]));
									sbReportSoftware.Append("                </table>\n");
								}
								sbReportSoftware.Append("                 <a href='#Top'>Back to top</a>\n");
								sbReportSoftware.Append("                 </td>\n");
								sbReportSoftware.Append("                </tr>\n");
								sbReportSoftware.Append("            </table>\n");
								#endregion

								#endregion

								#region Misc
								// The additional page gets its own heading here. Each class below
								// is first written as a full section into sbMisc, and the switch
								// then places it on one of the three pages.
								sbReportMisc.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
								sbReportMisc.Append("                  <tr>\n");
								sbReportMisc.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'>Additional Information </td>\n");
								sbReportMisc.Append("                  </tr>\n");
								sbReportMisc.Append("                  <tr>\n");
								sbReportMisc.Append("                    <td>\n");
                
								alTmp = new ArrayList();
								foreach (string strKey in htMisc.Keys)
								{
									alTmp.Add(strKey);
								}
								alTmp.Sort();

								foreach (string strKey in alTmp)
								{
									StringBuilder sbMisc = new StringBuilder();
									Hashtable htTmp = (Hashtable)htMisc[strKey];

									sbMisc.Append("		<table width='100%'  border='0' cellspacing='0' cellpadding='5'>\n");
									sbMisc.Append("                  <tr>\n");
									// The anchor is the class name without spaces, the same text
									// the navigation link uses after the hash.
									sbMisc.Append("                    <td bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'>" + Convert.ToString(htImages[strKey.Replace(" ","")]) + "<a name='" + strKey.Replace(" ","") + "'>" + strKey +"</a></td>\n");
									sbMisc.Append("                  </tr>\n");
									sbMisc.Append("                  <tr>\n");
									sbMisc.Append("                    <td>\n");
									// Instance keys inside a class are taken in Hashtable order
									// and are not sorted, unlike the class names.
									foreach (string strQueryKey in htTmp.Keys)
									{
										Hashtable htSubTemp = (Hashtable)htTmp[strQueryKey];

										sbMisc.Append("                  <table width='100%'  border='0' cellspacing='0' cellpadding='0'>\n");
										// The instance is escaped here because the rows of these
										// classes were keyed by the raw instance.
										sbMisc.Append("                    <tr bgcolor='<iQ>Colour.Medium</iQ>'><td colspan='2' class='Bold12'>" + EscapeHtml(strQueryKey) + "</td><tr>\n");
										sbMisc.Append(Convert.ToString(htSubTemp[strQueryKey]));
										sbMisc.Append("                </table>\n");
									}

									sbMisc.Append("                 <a href='#Top'>Back to top</a>\n");
									sbMisc.Append("                 </td>\n");
									sbMisc.Append("                </tr>\n");
									sbMisc.Append("            </table>\n");
									
									// Additional class sections are placed on the page that
									// matches their navigation column, following the same grouping
									// as the switch that built the navigation. That keeps each
									// link pointing at the page that holds its section.
									switch (strKey.ToUpper().Replace(" ",""))
									{
										case "SOFTWAREFEATURE":
											break;
										case "OPERATINGSYSTEM":
										case "INSTALLEDSOFTWARE":
										case "CODECFILE":
										case "QUICKFIXENGINEERING":
											sbReportSoftware.Append(sbMisc.ToString());
											break;
										case "COMPUTERSYSTEM":
										case "BIOS":
										case "PROCESSOR":
										case "VIDEOCONTROLLER":
										case "LOGICALDISK":
										case "NETWORKADAPTERCONFIGURATION":
										case "PHYSICALMEMORY":
										case "PHYSICALMEDIA":
										case "PRINTER":
											sbReport.Append(sbMisc.ToString());
											break;
										default:
											sbReportMisc.Append(sbMisc.ToString());
											break;
									}
								}
								sbReportMisc.Append("                 </td>\n");
								sbReportMisc.Append("                </tr>\n");
								sbReportMisc.Append("            </table>\n");
								#endregion
                
								#region Bottom
								// These tags close the outer tables of the main page and the
								// software frame. The software body is then appended, so the
								// software page reads frame, index and body in that order.
								sbReport.Append("                 </td>\n");
								sbReport.Append("                </tr>\n");
								sbReport.Append("            </table>\n");
								sbReportTmp.Append("                 </td>\n");
								sbReportTmp.Append("                </tr>\n");
								sbReportTmp.Append("            </table>\n");
								sbReportTmp.Append(sbReportSoftware.ToString());
								#endregion

								// Set up template
								strTemplate = strTemplate.Replace("<iQ>JSPATH</iQ>", "../../../js/");

								// Save HTML documents
								SaveReport(strMachineData + "\\" + strMachineName + ".html", strTemplate.Replace("<iQ>REPORT</iQ>",sbReport.ToString()),false);
								// Each page is the template with the report marker replaced by its
								// builder's text. The backslash in the target becomes a folder, so
								// GROUP\PC1 is saved as PC1.html, PC1-Software.html and
								// PC1-Misc.html under strMachineData\GROUP. The script path marker
								// is replaced on the first machine, and later machines find none,
								// so every page uses the same path.
								SaveReport(strMachineData + "\\" + strMachineName + "-Software.html",strTemplate.Replace("<iQ>REPORT</iQ>",sbReportTmp.ToString()),false);
								SaveReport(strMachineData + "\\" + strMachineName + "-Misc.html", strTemplate.Replace("<iQ>REPORT</iQ>",sbReportMisc.ToString()),false);
								// The name is added only after all three saves return. A save that
								// throws leaves the machine out of both alMachines and the
								// returned table.
								alMachines.Add(strMachineName);
								// An empty string marks a machine whose three pages were written.
								htReturn[strMachineName] = "";
							}
							#endregion
						}
						catch (Exception ex)
						{
							// A failure for one machine is logged, and the loop goes on to the
							// others. That machine gets no entry in the returned table.
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError,"Unable to create HTML report for " + objMachine.Target + " : " + ex.Message);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors outside the per-machine loop, such as a failed template read, are logged,
				// and the machines finished so far stay in the returned table.
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError,ex);
			}

			return htReturn;
		}

		/// <summary>
		/// Replaces the five characters that carry meaning in HTML with entities, so scanned names
		/// and values show as text both in element content and in the single-quoted attributes
		/// these pages use.
		/// </summary>
		private static string EscapeHtml(string strText)
		{
			if (strText == null)
				return "";
			// The ampersand is replaced first so the entities added by the later replacements are
			// not escaped a second time; for example "<a&b>" becomes "&lt;a&amp;b&gt;". Null input
			// returns an empty string.
			return strText.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;").Replace("'","&#39;");
		}
	}
}
