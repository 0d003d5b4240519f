/*
 * Builds the HTML pages for one scan from templates under the executing path, then keeps a shared
 * archive index under the data path up to date. First the frameset index, a menu page and a
 * Summary page go into the scan's root folder. Next the archive index gets this scan's entry: it
 * is built from every scan folder if missing, otherwise this scan's entry is added or replaced.
 * Last, a redirect page pointing at this scan is written. The Successful flag retargets the
 * frameset, drops the menu's link row and adds "no results" warnings. Any exception is traced and
 * ends the run, so later steps are skipped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Mail;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using solvoDor.Common;

namespace solvoDor.Service.iQNetScan
{
	public partial class HTMLReports
	{
		/// <summary>
		/// Summary.html has to be written before the archive step, because that step reads it back
		/// from the root folder and embeds part of it.
		/// </summary>
		private void	CreateIndexAndFrameset(bool Successful)
		{
			try
			{
				// If the frameset template is missing, the menu and summary are skipped, but the
				// archive and redirect steps below still run.
				if(File.Exists(_data.ExecutingPath + "\\Templates\\Frameset.html")==true)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Generating HTML Frameset web reports");

					StreamReader	objStreamReader				= new StreamReader(_data.ExecutingPath + "\\Templates\\Frameset.html");
					string			strFrameset					= objStreamReader.ReadToEnd();

					objStreamReader.Close();

					if(Successful == false)
					{
						// Every occurrence of "MachineReport" in the template becomes "Summary",
						// so a failed scan's frameset points at the summary page instead.
						strFrameset = strFrameset.Replace("MachineReport","Summary");
					}

					SaveReport(_data.RootPath + "\\index.html", strFrameset, false);

					StringBuilder objMenu = new StringBuilder();
					
					// Added count of scan failures
					if(iQNetScan.m_lScanFailures > 0)
					{
						// An indexer assignment under a fixed key replaces any earlier value, so
						// repeated calls do not add duplicate rows to the failure list.
						_data.htFailures["Unresponsive or unknown failures"]	= iQNetScan.m_lScanFailures;
					}

					objMenu.Append("<!DOCTYPE HTML PUBLIC '-//W3C//DTD HTML 4.01 Transitional//EN'\n");
					objMenu.Append("'http://www.w3.org/TR/html4/loose.dtd'>\n");
					objMenu.Append("<html>\n");
					objMenu.Append("<head>\n");
					objMenu.Append("\n");
					objMenu.Append("<title>iQNetScan</title>\n");
					objMenu.Append("<style type='text/css'>\n");
					objMenu.Append("<!--\n");
					objMenu.Append("body {\n");
					// Colour tokens such as this are left as placeholders in the text handed to
					// SaveReport; nothing in this method swaps them for real colours.
					objMenu.Append("\tbackground-color: <iQ>Colour.Medium</iQ>;\n");
					objMenu.Append("\tmargin-left: 0px;\n");
					objMenu.Append("\tmargin-top: 0px;\n");
					objMenu.Append("\tmargin-right: 0px;\n");
					objMenu.Append("\tmargin-bottom: 0px;\n");
					objMenu.Append("\ttext-align:left;\n");
					objMenu.Append("\tvertical-align:top;\n");
					objMenu.Append("}\n");
					objMenu.Append("body,td,th {\n");
					objMenu.Append("\tfont-family: Verdana;\n");
					objMenu.Append("\tfont-size: 10px;\n");
					objMenu.Append("\tcolor: #000000;\n");
					objMenu.Append("\ttext-align:left;\n");
					objMenu.Append("\tvertical-align:top;\n");
					objMenu.Append("}\n");
					objMenu.Append("a {\n");
					objMenu.Append("\tfont-size: 12px;\n");
					objMenu.Append("}\n");
					objMenu.Append("a:link {\n");
					objMenu.Append("\tcolor: #0000FF;\n");
					objMenu.Append("\ttext-decoration: none;\n");
					objMenu.Append("}\n");
					objMenu.Append("a:visited {\n");
					objMenu.Append("\ttext-decoration: none;\n");
					objMenu.Append("\tcolor: #41381B;\n");
					objMenu.Append("}\n");
					objMenu.Append("a:hover {\n");
					objMenu.Append("\ttext-decoration: underline;\n");
					objMenu.Append("\tcolor: #0F00F0;\n");
					objMenu.Append("}\n");
					objMenu.Append("a:active {\n");
					objMenu.Append("\tcolor: #FF0000;\n");
					objMenu.Append("\ttext-decoration: none;\n");
					objMenu.Append("\tfont-weight: bold;\n");
					objMenu.Append("}\n");
					objMenu.Append(".Logo {\n");
					objMenu.Append("\tcolor: #FF0000;\n");
					objMenu.Append(" \tfont-size: 24px;\n");
					objMenu.Append("\tfont-weight: bold;\n");
					objMenu.Append("}\n");
					objMenu.Append(".Bold12 {\n");
					objMenu.Append("\tcolor: #000000;\n");
					objMenu.Append(" \tfont-size: 12px;\n");
					objMenu.Append("\tfont-weight: bold;\n");
					objMenu.Append("}\n");
					objMenu.Append(".Bold10 {\n");
					objMenu.Append("\tcolor: #000000;\n");
					objMenu.Append(" \tfont-size: 10px;\n");
					objMenu.Append("\tfont-weight: bold;\n");
					objMenu.Append("}\n");
					objMenu.Append(".Warning {color: #FF0000}\n");
					objMenu.Append(".Size12 {font-size: 12px}\n");
					objMenu.Append(".highlight TD {background-color:#DCECB7;}\n");
					objMenu.Append(".normal TD {background-color:#FFFFFF;}\n");
					objMenu.Append("\n");
					objMenu.Append("-->\n");
					objMenu.Append("</style>\n");
					objMenu.Append("</head>\n");
					objMenu.Append("\n");
					objMenu.Append("<body>\n");
					objMenu.Append("<table width='100%' border='0' align='center' cellpadding='3' cellspacing='0' bordercolor='<iQ>Colour.Dark</iQ>'>\n");
					objMenu.Append("  <tr>\n");
					objMenu.Append("    <td align='center' valign='top'><table width='100%' border='0' align='center' cellpadding='0' cellspacing='0'>\n");
					objMenu.Append("      <tr>\n");
					// One column each for the Archive and Scan Details links, plus one per entry
					// in htPages.
					objMenu.Append("      <td colspan='"+(htPages.Keys.Count+2)+"'>\n");
					objMenu.Append("      </td>\n");
					objMenu.Append("      </tr>\n");
					if(Successful == true)
					{
						// Integer division, and the divisor is at least 2. With 3 pages it is
						// 100/5 = 20%. With 4 pages it is 100/6 = 16%, so the cells total 96%.
						int iWidth = 100 / (htPages.Keys.Count+2);

						objMenu.Append("      <tr>\n");
						// The archive index sits one folder up. target='_top' swaps out the whole
						// frameset instead of loading into a frame.
						objMenu.Append("        <td width='"+iWidth+"%'><div align='center'><a href='../index.html' target='_top' class='Size12'><img src='../images/icon-archive.gif' border='0' align='absmiddle'><br>Archive</a></div></td>\n");
						objMenu.Append("        <td width='"+iWidth+"%'><div align='center'><a href='Summary.html' target='mainFrame' class='Size12'><img src='../images/icon-home.gif' border='0' align='absmiddle'><br>Scan<br>Details</a></div></td>\n");

						foreach(string strKey in htPages.Keys)
						{
							// htPages gives the link target and htImages the markup placed before
							// the label for the same key. Spaces in the key become line breaks, so
							// multi-word labels stack.
							objMenu.Append("        <td width='"+iWidth+"%'><div align='center'><a href='"+htPages[strKey]+"' target='mainFrame' class='Size12'>"+htImages[strKey]+strKey.Replace(" ","<br>")+"</a></div></td>\n");
						}

						objMenu.Append("      </tr>\n");
					}
					objMenu.Append("      </table>\n");
					objMenu.Append("    </td>\n");
					objMenu.Append("   </tr>\n");
					objMenu.Append(" </table>\n");
					objMenu.Append("</body>\n");

					SaveReport(_data.RootPath + "\\Menu.html", objMenu.ToString(), false);

					if(File.Exists(_data.ExecutingPath + "\\Templates\\HTMLReport.html")==true)
					{
						objStreamReader				= new StreamReader(_data.ExecutingPath + "\\Templates\\HTMLReport.html");
						string	strReport			= objStreamReader.ReadToEnd();
						objStreamReader.Close();

						// Dates use DateTime.ToString with the current culture's default format.
						strReport = strReport.Replace("<iQ>ScanTime</iQ>", "Weekly scan starting " + m_objScan.ScheduledTime.ToString());
						strReport = strReport.Replace("<iQ>TYPE</iQ>", "Summary");

						StringBuilder objReport = new StringBuilder();

						// The <iQ> ... </iQ> pair around this block is what the archive step
						// searches for when it cuts the summary out of Summary.html.
						objReport.Append("<iQ>\n");
						objReport.Append("      <table width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
						objReport.Append("        <tr>\n");
						objReport.Append("          <td>\n");
						objReport.Append("      <table width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
						objReport.Append("        <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
						objReport.Append("          <td width='25%' class='Size12'><div align='left'>Scan Template </div></td>\n");
						objReport.Append("          <td width='25%' class='Size12'><div align='left'>Week Start </div></td>\n");
						objReport.Append("          <td width='25%' class='Size12'><div align='left'>Week End </div></td>\n");
						objReport.Append("        </tr>\n");
						objReport.Append("        <tr>\n");
						objReport.Append("          <td class='Size12'><div align='left'>Combined</div></td>\n");
						objReport.Append("          <td class='Size12'><div align='left'>" + m_objScan.ScheduledTime.ToString() + "</div></td>\n");
						objReport.Append("          <td class='Size12'><div align='left'>" + m_objScan.EndTime.ToString() + "</div></td>\n");
						objReport.Append("        </tr>\n");
						objReport.Append("      </table>\n");
						objReport.Append("      <table width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
						objReport.Append("        <tr bgcolor='<iQ>Colour.Medium</iQ>'>\n");
						objReport.Append("          <td width='50%' class='Size12'><div align='left'>Targets (Domain/Workgroup/Group)</div></td>\n");
						objReport.Append("          <td width='50%' class='Size12'><div align='left'>Target Count </div></td>\n");
						objReport.Append("        </tr>\n");
						objReport.Append("        <tr bgcolor='#FFFFFF'>\n");
						objReport.Append("          <td class='Size12'><div align='left'>Combined</div></td>\n");
						// Target count is the number of entries in htMachines, whatever their
						// state.
						objReport.Append("          <td class='Size12'><div align='left'>" + _data.htMachines.Count +"</div></td>\n");
						objReport.Append("        </tr>\n");
						objReport.Append("      </table>\n");

						if(Successful==false)
						{
							objReport.Append("      <table width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
							objReport.Append("        <tr bgcolor='#FFFFFF'>\n");
							objReport.Append("          <td class='Size12'><div align='left'><br><span class='Warning'>This scan generated no results.</span><br></div></td>\n");
							objReport.Append("        </tr>\n");
							objReport.Append("      </table>\n");
						}

						if(_data.htFailures.Keys.Count > 0 )
						{
							objReport.Append("      <table width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
							objReport.Append("        <tr bgcolor='#FFFFFF'>\n");
							objReport.Append("          <td class='Size12'><div align='left'>The following failures were encountered during this scan:</div></td>\n");
							objReport.Append("        </tr>\n");
							objReport.Append("        <tr bgcolor='#FFFFFF'>\n");

							string strList = "<ul>";
							foreach(string strKey in _data.htFailures.Keys)
							{
								// Each failure becomes "count, tab, description". The value is
								// unboxed as int, so entries must be stored as int or this line
								// throws into the outer catch.
								strList += "<li>" + (int)_data.htFailures[strKey] + "\t" + strKey + "</li>";
							}
							strList += "</ul>";

							objReport.Append("          <td class='Size12'><div align='left'>" + strList + "</div></td>\n");
							objReport.Append("        </tr>\n");
							objReport.Append("      </table>\n");
						}

						objReport.Append("          </td>\n");
						objReport.Append("        </tr>\n");
						objReport.Append("      </table>\n");
						objReport.Append("</iQ>\n");

						strReport = strReport.Replace("<iQ>REPORT</iQ>", objReport.ToString());
						// The summary sits in a scan subfolder, so scripts are one level up. The
						// archive index below uses "js/".
						strReport = strReport.Replace("<iQ>JSPATH</iQ>","../js/");

						SaveReport(_data.RootPath + "\\Summary.html", strReport, false);
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Could not find HTML Report template.");
					}
				}
				else
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Could not find Frameset template.");
				}

				// The archive step depends only on the HTMLReport template, not on the frameset
				// step having succeeded.
				if(File.Exists(_data.ExecutingPath + "\\Templates\\HTMLReport.html")==true)
				{
					// With no archive index yet, it is rebuilt from every scan folder. Otherwise
					// only this scan's entry is inserted or replaced.
					if(File.Exists(_data.DataPath + "\\index.html")==false)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Creating new index.html");
						StreamReader	objStreamReader	= new StreamReader(_data.ExecutingPath + "\\Templates\\HTMLReport.html");
						string			strReport		= objStreamReader.ReadToEnd();
						objStreamReader.Close();

						strReport = strReport.Replace("<iQ>ScanTime</iQ>", "");
						strReport = strReport.Replace("<iQ>TYPE</iQ>","Index");

						// Folders are walked from last to first in the order GetDirectories
						// returns them. Only folders that hold an index.html get an entry.
						string[] arrDirectories		= Directory.GetDirectories(_data.DataPath);
						StringBuilder objReport 	= new StringBuilder();

						objReport.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
						objReport.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
						objReport.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'>Archived Reports</td>\n");
						objReport.Append("              </tr>\n");
						objReport.Append("              <tr>\n");
						objReport.Append("              <tr>\n");
						objReport.Append("                <td colspan='2' class='Bold12'>&nbsp;</td>\n");
						objReport.Append("              </tr>\n");
						// The empty <iQ></iQ> marker is where later runs insert a new entry. It
						// sits above all entries, so newer scans appear first.
						objReport.Append("            <iQ></iQ>\n");
						// These start/end markers carry the current scan ID but wrap the entries
						// of every folder found. A later run with the same ID replaces this whole
						// block.
						objReport.Append("<!-- start='"+m_objScan.ID+"' -->\n");
						objReport.Append("              <tr><td>\n");
						objReport.Append("                <table width='100%' border='0' cellspacing='0' cellpadding='5' bordercolor='<iQ>Colour.Dark</iQ>'>\n");

						for(int i=arrDirectories.Length-1;i>-1;i--)
						{
							string	strDir	= arrDirectories[i];
							// Removing the data path leaves a relative reference. For example,
							// DataPath "C:\Data" and folder "C:\Data\Scan1" give "\Scan1", which
							// becomes the link "\Scan1/index.html".
							string	strRef	= strDir.Replace(_data.DataPath,"");

							if(File.Exists(strDir + "\\index.html")==true)
							{
								objReport.Append("                  <tr>\n");
								objReport.Append("                  <td bgcolor='<iQ>Colour.Dark</iQ>'>\n");
								// Paths are compared in full, case-insensitively and without
								// trailing backslashes. Only the current root folder on a failed
								// scan loses its link.
								if(Successful==true || String.Compare(Path.GetFullPath(strDir).TrimEnd('\\'), Path.GetFullPath(_data.RootPath).TrimEnd('\\'), true) != 0)
								{
									objReport.Append("                   <a href='" + strRef + "/index.html'>View the following report</a>\n");
								}
								else
								{
									// When the current scan failed, only this scan's entry gets the
									// warning in place of its link.
									objReport.Append("\t\t\t\t\t<div align='left'><span class='Warning'>This scan generated no results.</span></div>\n");
								}
								objReport.Append("                  </td>\n");
								objReport.Append("                  </tr>\n"); 

								if(File.Exists(strDir + "\\Summary.html")==true)
								{
									StreamReader objSR			= new StreamReader(strDir + "\\Summary.html");
									string strSummary			= objSR.ReadToEnd();
									objSR.Close();

									// The cut keeps one character before the first "<iQ>". For
									// example, "ab\n<iQ>x" has the marker at 3, so 2 characters
									// are removed, leaving "\n<iQ>x". A marker at position 0
									// leaves the text untouched.
									if(strSummary.IndexOf("<iQ>")>0)
									{
										strSummary	= strSummary.Remove(0,strSummary.IndexOf("<iQ>")-1);
									}

									if(strSummary.IndexOf("</iQ>")>0)
									{
										// Everything from the first "</iQ>" to the end is dropped.
										// The first "</iQ>" found may be a closing tag inside the
										// block, not the one that ends it.
										strSummary	= strSummary.Remove(strSummary.IndexOf("</iQ>"),strSummary.Length-strSummary.IndexOf("</iQ>"));
									}

									objReport.Append("                  <tr>\n");
									objReport.Append("                  <td>\n");
									// All remaining "<iQ>" tags are stripped from the embedded
									// fragment.
									objReport.Append(strSummary.Replace("<iQ>",""));
									objReport.Append("                  </td>\n");
									objReport.Append("                  </tr>\n");
								}
							}
						}

						objReport.Append("                </table>\n");
						objReport.Append("              </td>\n");
						objReport.Append("              </tr>\n");
						objReport.Append("<!-- end='"+m_objScan.ID+"' -->\n");
						objReport.Append("            </table>\n");

						strReport = strReport.Replace("<iQ>REPORT</iQ>", objReport.ToString());
						strReport = strReport.Replace("<iQ>JSPATH</iQ>","js/");

						// Only this first build lists every archived scan. Later runs change this
						// file through the start/end markers.
						SaveReport(_data.DataPath + "\\index.html", strReport, false);
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Appending to index.html");
						StreamReader objIndex		= new StreamReader(_data.DataPath + "\\index.html");
						string		strIndexReport	= objIndex.ReadToEnd();
						objIndex.Close();

						StringBuilder objReport 	= new StringBuilder();

						// Finds this scan's start marker from an earlier run, so rerunning a scan
						// updates its entry in place.
						int iStart					= strIndexReport.IndexOf("<!-- start='"+m_objScan.ID+"' -->");

						// A new entry brings its own fresh insertion marker, so the next scan's
						// entry lands above this one.
						if(iStart<0)
						{
							// No existing entry
							objReport.Append("            <iQ></iQ>\n");
						}

						objReport.Append("<!-- start='"+m_objScan.ID+"' -->\n");
						objReport.Append("              <tr><td>\n");
						objReport.Append("                <table width='100%' border='0' cellspacing='0' cellpadding='5' bordercolor='<iQ>Colour.Dark</iQ>'>\n");

						// In append mode only the current scan's folder is added, and its link is
						// shown whether or not the scan succeeded.
						string	strDir	= _data.RootPath;
						string	strRef	= strDir.Replace(_data.DataPath,"");

						if(File.Exists(strDir + "\\index.html")==true)
						{
							objReport.Append("                  <tr>\n");
							objReport.Append("                  <td bgcolor='<iQ>Colour.Dark</iQ>'>\n");
							objReport.Append("                   <a href='" + strRef + "/index.html'>View the following report</a>\n");
							objReport.Append("                  </td>\n");
							objReport.Append("                  </tr>\n");

							if(File.Exists(strDir + "\\Summary.html")==true)
							{
								StreamReader objSR			= new StreamReader(strDir + "\\Summary.html");
								string	strSummary			= objSR.ReadToEnd();
								objSR.Close();

								if(strSummary.IndexOf("<iQ>")>0)
								{
									strSummary	= strSummary.Remove(0,strSummary.IndexOf("<iQ>")-1);
								}

								if(strSummary.IndexOf("</iQ>")>0)
								{
									strSummary	= strSummary.Remove(strSummary.IndexOf("</iQ>"),strSummary.Length-strSummary.IndexOf("</iQ>"));
								}

								objReport.Append("                  <tr>\n");
								objReport.Append("                  <td>\n");
								objReport.Append(strSummary.Replace("<iQ>",""));
								objReport.Append("                  </td>\n");
								objReport.Append("                  </tr>\n");
							}
						}

						objReport.Append("                </table>\n");
						objReport.Append("              </td></tr>\n");
						objReport.Append("<!-- end='"+m_objScan.ID+"' -->\n");

						if(iStart>0)
						{
							// We have existing entry..we should replace it not append
							string strEnd	= "<!-- end='"+m_objScan.ID+"' -->";
							// The last end marker for this ID is used, so everything between the
							// first start and last end marker with this ID is swapped for the new
							// block.
							int iEnd		= strIndexReport.LastIndexOf(strEnd);

							strIndexReport	= strIndexReport.Remove(iStart, (iEnd + strEnd.Length) - iStart);
							// The replacement block carries no insertion marker. The one already
							// elsewhere in the file keeps its place for future scans.
							strIndexReport	= strIndexReport.Insert(iStart, objReport.ToString());
						}
						else
						{
							// String.Replace swaps every "<iQ></iQ>" in the index, so the new
							// entry goes wherever that marker appears.
							strIndexReport = strIndexReport.Replace("<iQ></iQ>", objReport.ToString());
						}

						// Catches any "<iQ>JSPATH</iQ>" token still in the file.
						strIndexReport = strIndexReport.Replace("<iQ>JSPATH</iQ>", "js/");
						SaveReport(_data.DataPath + "\\index.html", strIndexReport, false);
					}
				}
				else
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Could not find HTML Report template.");
				}

				// To create the latest index files pointer

				StringBuilder objWebLatestReportPointer = new StringBuilder();
				{
					// The redirect is always built from the current root folder, even when the
					// templates were missing.
					string strDir		= (_data.RootPath);
					string strRef		= strDir.Replace(_data.DataPath,"");

					objWebLatestReportPointer.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
					objWebLatestReportPointer.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\" lang=\"en\">  ");
					objWebLatestReportPointer.Append("<head>");
					objWebLatestReportPointer.Append("</head>");
					objWebLatestReportPointer.Append("<body>");
					objWebLatestReportPointer.Append("<script type=\"text/javascript\">");
					// Script navigation to this scan's index, for example "\Scan1/index.html", so
					// current.html always opens the latest run.
					objWebLatestReportPointer.AppendFormat("\tdocument.location = \"{0}\";", strRef+"/index.html");
					objWebLatestReportPointer.Append("</script>");

					objWebLatestReportPointer.Append("</body>");
					objWebLatestReportPointer.Append("</html>");

					// current.html is rewritten on every successful pass, whatever the Successful
					// flag says.
					SaveReport(_data.DataPath + "\\current.html", objWebLatestReportPointer.ToString(), false);
				}
			}
			catch (Exception Ex)
			{
				// Nothing is rethrown, so callers cannot tell a failed run apart from a completed
				// one. Files already written stay in place.
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, Ex);
			}
		}
	}
}
