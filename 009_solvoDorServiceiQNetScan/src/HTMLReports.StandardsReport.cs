using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Text;
using solvoDor.iQNetScan;



namespace solvoDor.Service.iQNetScan
{
	// Contains seperated method bloacks to generate reports from scan results.
	
	
	public partial class HTMLReports
	{
		
		#region Reports

		internal void CreateStandardsReport()
		{
			try{
				if(File.Exists(_data.ExecutingPath + @"\Templates\HTMLReport.html"))
				{
					
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Generating HTML Standards web reports");
				StreamReader sr= new StreamReader(_data.ExecutingPath +@"\Templates\HTMLReport.html");
				string html=sr.ReadToEnd();
				sr.Close();
				html=html.Replace("<iQ>JSPATH</iQ>","../js/");
				html=html.Replace("<iQ>ScanTime</iQ>",m_objScan.ScheduledTime.ToString());
				html=html.Replace("<iQ>TYPE</iQ>","Standards");
				string output=html;
				StringBuilder sb = new StringBuilder();
				sb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
				sb.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
				sb.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Standards'>Standards Report</a></td>\n");
				sb.Append("              </tr>\n");
				sb.Append("              <tr>\n");
				Hashtable htProhibited = new Hashtable();
				Hashtable htMandatory = new Hashtable();
				Hashtable htIgnored = new Hashtable();
				Hashtable htSoftware = new Hashtable();
				ArrayList list = new ArrayList();
				long nProhibitedCount=0;
				long nMandatoryCount=0;
				long nInstalledCount=0;
				foreach (Machine objMachine in _data .htMachines.Values )
				{
					ArrayList alKeyedByMachine=(ArrayList)_data .htInstalledSoftware[objMachine.ID];
					if(alKeyedByMachine!=null)
						nInstalledCount+=alKeyedByMachine.Count;
				}
				foreach(long key in _data.htSoftwareKeyedByID.Keys)
				{
					string strName=Convert.ToString(_data.htSoftwareKeyedByID[key]);
					string names="";
					string reportlink="";
					list.Add(strName);
					
					if(_data.htSoftwareStandards[key]!=null)
					{
						bool bMandatory=(bool)_data.htSoftwareStandards[key];
						
						long nMachineProhibitedCount=0;
						long nMachineMandatoryCount=0;
						
						if(!bMandatory) // is it prohibited software //
						{
							
							
							StringBuilder builder = new StringBuilder();
							ArrayList tempList = new ArrayList();
							foreach (Machine mcPC in _data .htMachines .Values )
							{
								string strTarget=mcPC.Target;
								SoftwareStandards.StandardsBreach objStandards=(SoftwareStandards.StandardsBreach)_data .htSoftwareBreaches[strTarget];
								
								if(objStandards!=null){
									// Check is it prohibited on the machine
									if(objStandards.ProhibitedSoftwareFails.Contains(key)){
										// It is prohibited, count it
										tempList.Add(strTarget);
									}
								}
							}
							if(tempList.Count>1)
							{
								StringBuilder tempsb= new StringBuilder();
								
								tempsb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								for (int count =0;count< tempList.Count-1;count+=2)
								{
									tempsb.Append("                <tr>\n");
									string tempString=Convert.ToString(tempList[count]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempString=Convert.ToString(tempList[count+1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								if(tempList.Count%2==1)
								{
									string tempString=Convert.ToString(tempList[tempList.Count-1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									tempsb.Append("                <tr>\n");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td colspan=2><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td colspan=2>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								tempsb.Append("              </table>\n");
								names=tempsb.ToString();
							}
							else
							{
								foreach (string tempString in tempList )
								{
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										names+="                <a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a><br>";
									else
										names+="                "+EncodeHtmlText(tempString)+"<br>";
								}
							}
							
							nMachineProhibitedCount+=tempList.Count;
							if(nMachineProhibitedCount<1&&!HTML_LICENSING_VERBOSE)
								continue;
							reportlink="SoftwareReport.html#"+strName.Replace(" ","");
							builder.Append("              <tr>\n");
							builder.Append("                <td><a name='"+EncodeHtmlText(strName.Replace(" ",""))+"'</a><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(strName)+"</a></td>\n");
							builder.Append("                <td><iQ>Tag</iQ></td>\n");
							builder.Append("                <td>"+nMachineProhibitedCount+"</td>\n");
							builder.Append("                <td><iQ>Machines</iQ></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='1' bgcolor='<iQ>Colour.Light</iQ>'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							string hold=builder.ToString();
							hold=hold.Replace("<iQ>Tag</iQ>","<span class='Warning'>Prohibited</span>");
							hold=hold.Replace("<iQ>Machines</iQ>",names);
							htSoftware[strName]=hold;
							builder.Replace("<iQ>Machines</iQ>",names);
							builder.Replace("<iQ>Tag</iQ>","");
							htProhibited[strName]=builder.ToString();
							
						}  else
						{
							
							
							StringBuilder builder = new StringBuilder();
							ArrayList tempListMissing = new ArrayList();
							ArrayList tempListMandatory = new ArrayList();
							ArrayList installedOn=(ArrayList)_data .htInstalledOn[key];
							if(installedOn==null&&!HTML_LICENSING_VERBOSE)
							continue;
							if(installedOn==null)
								installedOn=new ArrayList();
							foreach (Machine mcPC in _data .htMachines .Values )
							{
								string strTarget=mcPC.Target;
								SoftwareStandards.StandardsBreach objStandards=(SoftwareStandards.StandardsBreach)_data.htSoftwareBreaches[strTarget];
								
								if(objStandards!=null)
								{
									// Check is it mandatory on the machine
									if(objStandards.MandatorySoftwareFails.Contains(key))
									{
										// It is mandatory, count it
										tempListMissing.Add(strTarget);
									}
									else if(installedOn.Contains(mcPC.ID))
									{
										tempListMandatory.Add(mcPC.Target);
									}
										
								} else{
									if(installedOn.Contains(mcPC.ID))
										tempListMandatory.Add(mcPC.Target);
								}
							}
							
							if(tempListMissing.Count>1)
							{
								StringBuilder tempsb= new StringBuilder();
								
								
								tempsb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								for (int count =0;count< tempListMissing.Count-1;count+=2)
								{
									tempsb.Append("                <tr>\n");
									string tempString=Convert.ToString(tempListMissing[count]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html";
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempString=Convert.ToString(tempListMissing[count+1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html";
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								if(tempListMissing.Count%2==1)
								{
									string tempString=Convert.ToString(tempListMissing[tempListMissing.Count-1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html";
									tempsb.Append("                <tr>\n");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td colspan=2><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td colspan=2>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								tempsb.Append("              </table>\n");
								names=tempsb.ToString();
							}
							else
							{
								foreach (string tempString in tempListMissing )
								{
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html";
									if(alMachines.Contains(tempString))
										names+="                <a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a><br>";
									else
										names+="                "+EncodeHtmlText(tempString)+"<br>";
								}
							}
							
							
							
							string installedString="";
							if(tempListMandatory.Count>1)
							{
								StringBuilder tempsb= new StringBuilder();
								
								
								tempsb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								for (int count =0;count< tempListMandatory.Count-1;count+=2)
								{
									tempsb.Append("                <tr>\n");
									string tempString=Convert.ToString(tempListMandatory[count]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempString=Convert.ToString(tempListMandatory[count+1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								if(tempListMandatory.Count%2==1)
								{
									string tempString=Convert.ToString(tempListMandatory[tempListMandatory.Count-1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");										tempsb.Append("                <tr>\n");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td colspan=2><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td colspan=2>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								tempsb.Append("              </table>\n");
								installedString=tempsb.ToString();
							}
							else
							{
								foreach (string tempString in tempListMandatory )
								{
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										installedString+="                <a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a><br>";
									else
										installedString+="                "+EncodeHtmlText(tempString)+"<br>";
								}
							}
							
							
							nMachineMandatoryCount+=tempListMissing.Count;
							reportlink="SoftwareReport.html#"+strName.Replace(" ","");
							builder.Append("              <tr>\n");
							builder.Append("                <td><a name='"+EncodeHtmlText(strName.Replace(" ",""))+"'</a><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(strName)+"</a></td>\n");
							builder.Append("                <td><iQ>Tag</iQ></td>\n");
							builder.Append("                <td><iQ>Count</iQ></td>\n");
							builder.Append("                <td><iQ>Machines</iQ></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='1' bgcolor='<iQ>Colour.Light</iQ>'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							string hold=builder.ToString();
							hold=hold.Replace("<iQ>Tag</iQ>","<font color='#FFA200'>Mandatory</font>");
							hold=hold.Replace("<iQ>Machines</iQ>",installedString);
							hold=hold.Replace("<iQ>Count</iQ>", "" + tempListMandatory.Count);
							htSoftware[strName]=hold;
							builder.Replace("<iQ>Tag</iQ>","");
							builder.Replace("<iQ>Machines</iQ>",names);
							builder.Replace("<iQ>Count</iQ>", "" + nMachineMandatoryCount);
							htMandatory[strName]=builder.ToString();
							
							
						}
						
						nMandatoryCount+=nMachineMandatoryCount;
						nProhibitedCount+=nMachineProhibitedCount;
					}else{
						// Not in standards definition
						StringBuilder builder = new StringBuilder();
						long nMachineCount=0;
						ArrayList installedOn=(ArrayList)_data .htInstalledOn[key];
						if(installedOn!=null||HTML_LICENSING_VERBOSE)
						{
							if(installedOn==null)
								installedOn=new ArrayList();						
							ArrayList tempList = new ArrayList();
							foreach (Machine mcPC in _data .htMachines .Values )
							{
								if(installedOn.Contains(mcPC.ID))
									tempList.Add(mcPC.Target);
							}
							if(tempList.Count>1)
							{
								StringBuilder tempsb= new StringBuilder();
								
								tempsb.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
								for (int count =0;count< tempList.Count-1;count+=2)
								{
									tempsb.Append("                <tr>\n");
									string tempString=Convert.ToString(tempList[count]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempString=Convert.ToString(tempList[count+1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td width='50%'><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td width='50%'>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								if(tempList.Count%2==1)
								{
									string tempString=Convert.ToString(tempList[tempList.Count-1]);
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									tempsb.Append("                <tr>\n");
									if(alMachines.Contains(tempString))
										tempsb.Append("                 <td colspan=2><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a></td>\n");
									else
										tempsb.Append("                 <td colspan=2>"+EncodeHtmlText(tempString)+"</td>\n");
									tempsb.Append("                </tr>\n");
								}
								tempsb.Append("              </table>\n");
								names=tempsb.ToString();
							}
							else
							{
								foreach (string tempString in tempList )
								{
									reportlink="Machine Data/"+tempString.Replace("\\","/")+"-Software.html#"+strName.Replace(" ","");
									if(alMachines.Contains(tempString))
										names+="                <a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(tempString)+"</a><br>";
									else
										names+="                "+EncodeHtmlText(tempString)+"<br>";
									
								}
							}
							nMachineCount+=tempList.Count;
							reportlink="SoftwareReport.html#"+strName.Replace(" ","");
							builder.Append("              <tr>\n");
							builder.Append("                <td><a name='"+EncodeHtmlText(strName.Replace(" ",""))+"'</a><a href='"+EncodeHtmlText(reportlink)+"'>"+EncodeHtmlText(strName)+"</a></td>\n");
							builder.Append("                <td><iQ>Tag</iQ></td>\n");
							builder.Append("                <td>"+nMachineCount+"</td>\n");
							builder.Append("                <td>"+names+"</td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='1' bgcolor='<iQ>Colour.Light</iQ>'></td>\n");
							builder.Append("              </tr>\n");
							builder.Append("              <tr>\n");
							builder.Append("                <td colspan='4' height='5'></td>\n");
							builder.Append("              </tr>\n");
							string hold=builder.ToString();
							hold=hold.Replace("<iQ>Tag</iQ>","Ignored");
							htSoftware[strName]=hold;
							hold.Replace("<iQ>Tag</iQ>","");
							if(_data .htSoftwareStandards[key]==null)
								htIgnored[strName]=builder.ToString().Replace("<iQ>Tag</iQ>","");
						}
						
					}
					
				}
				list.Sort();
				
				#region Write Prohibited
				
				StringBuilder reportProhibited = new StringBuilder();
				reportProhibited.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
				reportProhibited.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
				reportProhibited.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Standards'>Standards Report</a></td>\n");
				reportProhibited.Append("              </tr>\n");
				// Links
				reportProhibited.Append("                     <td colspan='2'>");
				reportProhibited.Append("                     <img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited software failures<br>");
				reportProhibited.Append("                     <a href='Mandatory.html'><img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory software failures</a><br>");
				reportProhibited.Append("                     <a href='Ignored.html'><img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software</a><br>");
				reportProhibited.Append("                     <a href='Software.html'><img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software</a><br><br>");
				reportProhibited.Append("                     </td>\n");
				reportProhibited.Append("              <tr>\n");
				reportProhibited.Append("                <td colspan='2'>This page shows the computers that have prohibited software installed.<br><br>Below is a list of prohibited software, the number of installs and the computers on which they are installed.<br></td>\n");
				reportProhibited.Append("              </tr>\n");
				// Reports
				reportProhibited.Append("              <tr>\n");
				reportProhibited.Append("                <td colspan='2'>\n");
				reportProhibited.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
				reportProhibited.Append("              <thead><tr>\n");
				reportProhibited.Append("                <td bgcolor='<iQ>Colour.Medium</iQ>' colspan='4' class='Bold12'><img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited Software Failures</td>\n");
				reportProhibited.Append("              </tr>\n");
				reportProhibited.Append("              <tr>\n");
				reportProhibited.Append("                <td class='Bold12'>Name</td>\n");
				reportProhibited.Append("                <td class='Bold12'>&nbsp;</td>\n");
				reportProhibited.Append("                <td class='Bold12'>Installs</td>\n");
				reportProhibited.Append("                <td class='Bold12'>Installed On</td>\n");				
				reportProhibited.Append("              </tr></thead><tbody>\n");
				foreach (string htkey in list)
				{
					
					if(htProhibited[htkey]!=null)
						reportProhibited.Append(Convert.ToString(htProhibited[htkey]));
				}
				reportProhibited.Append("            </tbody></table>\n");
				
				output=html;
				SaveReport(_data .RootPath +@"\Prohibited.html",output.Replace("<iQ>REPORT</iQ>",reportProhibited.ToString()),false);
				reportProhibited= new StringBuilder();
				htProhibited.Clear();
				#endregion
				
				#region Write Mandatory
				
				StringBuilder reportMandatory = new StringBuilder();
				reportMandatory.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
				reportMandatory.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
				reportMandatory.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Standards'>Standards Report</a></td>\n");
				reportMandatory.Append("              </tr>\n");
				// Links
				reportMandatory.Append("              </tr>\n");				
				reportMandatory.Append("                     <td colspan='2'>");
				reportMandatory.Append("                     <a href='Prohibited.html'><img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited software failures</a><br>");
				reportMandatory.Append("                     <img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory software failures<br>");
				reportMandatory.Append("                     <a href='Ignored.html'><img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software</a><br>");
				reportMandatory.Append("                     <a href='Software.html'><img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software</a><br><br>");
				reportMandatory.Append("                     </td>\n");
				reportMandatory.Append("              <tr>\n");
				reportMandatory.Append("              <tr>\n");
				reportMandatory.Append("                <td colspan='2'>This page shows the computers that <span class='Warning'>do not</span> have mandatory software installed.<br><br>Below is a list of mandatory software, the number of <span class='Warning'>missing</span> installs and the computers on which they should be installed.<br></td>\n");
				reportMandatory.Append("              </tr>\n");
				// Reports
				reportMandatory.Append("              <tr>\n");
				reportMandatory.Append("                <td colspan='2'>\n");
				reportMandatory.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
				reportMandatory.Append("              <thead><tr>\n");
				reportMandatory.Append("                <td bgcolor='<iQ>Colour.Medium</iQ>' colspan='4' class='Bold12'><img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory Software Failures</td>\n");
				reportMandatory.Append("              </tr>\n");
				reportMandatory.Append("              <tr>\n");
				reportMandatory.Append("                <td class='Bold12'>Name</td>\n");
				reportMandatory.Append("                <td class='Bold12'>&nbsp;</td>\n");
				reportMandatory.Append("                <td class='Bold12'>Missing Installs</td>\n");
				reportMandatory.Append("                <td class='Bold12'>Not Installed On</td>\n");				
				reportMandatory.Append("              </tr></thead><tbody>\n");
				foreach (string htkey in list)
				{
					if(htMandatory[htkey]!=null)
						reportMandatory.Append(Convert.ToString(htMandatory[htkey]));
				}
				reportMandatory.Append("            </tbody></table>\n");
				
				output=html;
				SaveReport(_data .RootPath +@"\Mandatory.html",output.Replace("<iQ>REPORT</iQ>",reportMandatory.ToString()),false);
				reportMandatory= new StringBuilder();

				htMandatory.Clear();
			#endregion
				#region Write Ignored
				
				StringBuilder reportIgnored = new StringBuilder();
				reportIgnored.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
				reportIgnored.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
				reportIgnored.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Standards'>Standards Report</a></td>\n");
				reportIgnored.Append("              </tr>\n");
				// Links
				reportIgnored.Append("              </tr>\n");				
				reportIgnored.Append("                     <td colspan='2'>");
				reportIgnored.Append("                     <a href='Prohibited.html'><img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited software failures</a><br>");
				reportIgnored.Append("                     <a href='Mandatory.html'><img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory software failures</a><br>");
				reportIgnored.Append("                     <img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software<br>");
				reportIgnored.Append("                     <a href='Software.html'><img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software</a><br><br>");
				reportIgnored.Append("                     </td>\n");
				reportIgnored.Append("              <tr>\n");
				reportIgnored.Append("              <tr>\n");
				reportIgnored.Append("                <td colspan='2'>\n");
				reportIgnored.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0'>\n");
				reportIgnored.Append("              <tr>\n");
				reportIgnored.Append("                <td bgcolor='<iQ>Colour.Medium</iQ>' colspan='4' class='Bold12'><img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software</td>\n");
				reportIgnored.Append("              </tr>\n");
				reportIgnored.Append("              <tr>\n");
				reportIgnored.Append("                <td class='Bold12'>Name</td>\n");
				reportIgnored.Append("                <td class='Bold12'>&nbsp;</td>\n");
				reportIgnored.Append("                <td class='Bold12'>Installs</td>\n");
				reportIgnored.Append("                <td class='Bold12'>Installed On</td>\n");				
				reportIgnored.Append("              </tr>\n");
				foreach (string htkey in list)
				{
					if(htIgnored[htkey]!=null)
						reportIgnored.Append(Convert.ToString(htIgnored[htkey]));
				}
				reportIgnored.Append("            </table>\n");
				output=html;
				SaveReport(_data .RootPath +@"\Ignored.html",output.Replace("<iQ>REPORT</iQ>",reportIgnored.ToString()),false);
				reportIgnored= new StringBuilder();
				
				htIgnored.Clear();
				#endregion
				#region Write Software
				StringBuilder reportSoftware = new StringBuilder();
				reportSoftware.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='5'>\n");
				reportSoftware.Append("              <tr bgcolor='<iQ>Colour.Dark</iQ>'>\n");
				reportSoftware.Append("                <td colspan='2' bgcolor='<iQ>Colour.Dark</iQ>' class='Bold12'><a name='Standards'>Standards Report</a></td>\n");
				reportSoftware.Append("              </tr>\n");
				// Links
				reportSoftware.Append("              </tr>\n");				
				reportSoftware.Append("                     <td colspan='2'>");
				reportSoftware.Append("                     <a href='Prohibited.html'><img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited software failures</a><br>");
				reportSoftware.Append("                     <a href='Mandatory.html'><img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory software failures</a><br>");
				reportSoftware.Append("                     <a href='Ignored.html'><img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software</a><br>");
				reportSoftware.Append("                     <img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software<br><br>");
				reportSoftware.Append("                     </td>\n");
				reportSoftware.Append("              <tr>\n");
				reportSoftware.Append("              <tr>\n");
				reportSoftware.Append("                <td colspan='2'>\n");
				reportSoftware.Append("            <table width='100%' border='0' cellspacing='0' cellpadding='0' class='sortable'>\n");
				reportSoftware.Append("              <thead><tr>\n");
				reportSoftware.Append("                <td bgcolor='<iQ>Colour.Medium</iQ>' colspan='4' class='Bold12'><img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software</td>\n");
				reportSoftware.Append("              </tr>\n");
				reportSoftware.Append("              <tr>\n");
				reportSoftware.Append("                <td class='Bold12'>Name</td>\n");
				reportSoftware.Append("                <td class='Bold12'>Standard</td>\n");
				reportSoftware.Append("                <td class='Bold12'>Installs</td>\n");
				reportSoftware.Append("                <td class='Bold12'>Installed On</td>\n");				
				reportSoftware.Append("              </tr></thead><tbody>\n");
				foreach (string htkey in list)
				{
					if(htSoftware[htkey]!=null)
						reportSoftware.Append(Convert.ToString(htSoftware[htkey]));
				}
				reportSoftware.Append("            </tbody></table>\n");
				output=html;
				SaveReport(_data .RootPath +@"\Software.html",output.Replace("<iQ>REPORT</iQ>",reportSoftware.ToString()),false);
				reportSoftware= new StringBuilder();
				
				htSoftware.Clear();
			#endregion
				#region Charts
				StringBuilder charts=new StringBuilder();
				{
				
					string help="This graph represents the total number of software standards failures against all known software from this scan.<br>Click graph for larger image.";
					string title="Software Standards";
					Hashtable htStructure = new Hashtable();
					htStructure["Name"]=typeof(System.String);
					htStructure["Value"]=typeof(Int32);
					Hashtable htValues = new Hashtable();
					try{
					htValues["Prohibited"]=new object[]{nProhibitedCount};
					htValues["Mandatory"]=new object[]{nMandatoryCount};
						htValues["Ignored"]=new object[]{nInstalledCount-(nProhibitedCount+nMandatoryCount)};
						if(!Directory.Exists(_data .RootPath +@"\images"))
							Directory.CreateDirectory(_data .RootPath +@"\images");
						string imagePath="images/Standards.jpg";
						string tempPath="images/Standards-sml.jpg";
						if(htStructure.Keys.Count>0&&htValues.Keys.Count>0&&
							CreateChart(title,htStructure,htValues,true,_data .RootPath +@"\"+imagePath,false,Infragistics.UltraChart.Shared.Styles.ChartType.PieChart,true))
						{
							charts.Append("            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n");
							charts.Append("              <tr>\n");
							charts.Append("                <td><a href='"+imagePath+"' target='_blank'><img src='"+tempPath+"' border='0' align='absmiddle'></a></td>\n");
							charts.Append("              </tr>\n");
							charts.Append("              <tr>\n");
							charts.Append("                <td>"+help+"</td>\n");
							charts.Append("              </tr>\n");
							charts.Append("            </table>\n");
						}
					}
					catch(Exception){}
						
					sb.Append("                     <td colspan='2'>"+charts.ToString()+"</td>\n");
					sb.Append("              </tr>\n");
					sb.Append("              <tr>\n");
					#endregion
				
				#region generate Description text
				string t1="            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n";
				t1+="              <tr>\n";
				string t2="            <table width='100%'  border='0' cellspacing='0' cellpadding='3'>\n";
				t2+="              <tr>\n";
				
				if(_data .ProhibitedMachineCount>0&&_data .ProhibitedSoftwareCount>0)
				{
					if(_data .ProhibitedMachineCount>1&&_data .ProhibitedSoftwareCount>1)
						t1+="                      <td><div align='left'> A total of <span class='Warning'>"+_data .ProhibitedMachineCount+"</span> machines were found to have prohibited software installed, the total number of prohibited applications (distinct) installed: <span class='Warning'>"+_data .ProhibitedSoftwareCount+"</span> </div></td>\n";
					else if(_data .ProhibitedMachineCount>1&&_data .ProhibitedSoftwareCount>0)
						t1+="                      <td><div align='left'> A total of <span class='Warning'>"+_data .ProhibitedMachineCount+"</span> machines were found to have prohibited software installed</span> </div></td>\n";
					else if(_data .ProhibitedMachineCount>0&&_data .ProhibitedSoftwareCount>1)
						t1+="                      <td><div align='left'> <span class='Warning'>"+_data .ProhibitedMachineCount+"</span> machine was found to have prohibited software installed, the total number of prohibited applications (distinct) installed: <span class='Warning'>"+_data .ProhibitedSoftwareCount+"</span> </div></td>\n";
					else if(_data .ProhibitedMachineCount>0&&_data .ProhibitedSoftwareCount>0)
						t1+="                      <td><div align='left'> <span class='Warning'>"+_data .ProhibitedMachineCount+"</span> machine was found to have prohibited software installed</span> </div></td>\n";
					
				}else{
					t1+="                      <td><div align='left'>No machines where found to have prohibited software installed. Prohibited software can be specified in the Inventory > Software standards area. </div></td>\n";
				}
				
				if(_data .MandatoryMachineCount>0&&_data .MandatorySoftwareCount>0)
				{
					if(_data .MandatoryMachineCount>1&&_data .MandatorySoftwareCount>1)
						t2+="                      <td><div align='left'>A total of <span class='Warning'>"+_data .MandatoryMachineCount+"</span> machines do not have the mandatory software installed, the total number of mandatory applications (distinct) missing: <span class='Warning'>"+_data .MandatorySoftwareCount+"</span> </div></td>\n";
					else if(_data .MandatoryMachineCount>1&&_data .MandatorySoftwareCount>0)
						t2+="                      <td><div align='left'>A total of <span class='Warning'>"+_data .MandatoryMachineCount+"</span> machines do not have the mandatory software installed</span> </div></td>\n";
					else if(_data .MandatoryMachineCount>0&&_data .MandatorySoftwareCount>1)
						t2+="                      <td><div align='left'><span class='Warning'>"+_data .MandatoryMachineCount+"</span> machine does not have mandatory software installed, the total number of mandatory applications (distinct) missing: <span class='Warning'>"+_data .MandatorySoftwareCount+"</span> </div></td>\n";
						else if(_data .MandatoryMachineCount>0&&_data .MandatorySoftwareCount>0)
							t2+="                      <td><div align='left'><span class='Warning'>"+_data .MandatoryMachineCount+"</span> machine does not have mandatory software installed</span> </div></td>\n";
				}else{
					t2+="                      <td><div align='left'>No missing mandatory software has been indentified. Mandatory software can be specified in the Inventory > Software standards area. </div></td>\n";
				}
				
				t1+="              </tr>\n";
				t1+="            </table>\n";
				
				t2+="              </tr>\n";
				t2+="            </table>\n";
				sb.Append("                     <td colspan='2'>");
				sb.Append("                     <a href='Prohibited.html'><img src='../images/icon-prohibited.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Prohibited software failures</a><br>"+t1);
				sb.Append("                     <a href='Mandatory.html'><img src='../images/icon-mandatory.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Mandatory software failures</a><br>"+t2);
				sb.Append("                     <a href='Ignored.html'><img src='../images/icon-ignored.gif' border='0' align='absmiddle'>&nbsp;&nbsp;Ignored Software</a><br>Software that has not been categorized as either Prohibited or Mandatory.<br>");
				sb.Append("                     <a href='Software.html'><img src='../images/software.gif' border='0' align='absmiddle'>&nbsp;&nbsp;All Software</a><br>A Complete list of all of applications, and the computers they are installed on.<br>");
				sb.Append("                     </td>\n");
				sb.Append("              </tr>\n");
				sb.Append("            </table>\n");
				#endregion
				
				
				html=html.Replace("<iQ>JSPATH</iQ>","../js/");
				output=html;
				SaveReport(_data .RootPath +@"\StandardsReport.html",output.Replace("<iQ>REPORT</iQ>",sb.ToString()),false);
				htPages["Standards Report"]="StandardsReport.html";
				}
			}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
			}
		}

		private static string EncodeHtmlText(string value)
		{
			if(value==null)
				return "";
			return value.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;").Replace("'","&#39;");
		}
		#endregion
	}
}
