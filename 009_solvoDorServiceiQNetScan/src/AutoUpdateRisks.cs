/*
 * Imports application risk levels from a versioned XML document, given either as text or
 * downloaded from a URL, and stores them as risk members. Each update reads the proxy and
 * overwrite settings and fills the static htRiskUpdates map of application name to risk constant.
 * It then adds unknown applications to the software list and reloads that list. Finally it merges
 * the new levels into the existing risks keyed by software ID, writes them back and notifies
 * client listeners. The export writes RiskUpdate-New.dat beside the assembly in the same "1.00.1"
 * format that the import reads.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;
using iQNetScan.DAL;
using System.Diagnostics;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

namespace solvoDor.Service.iQNetScan {
	public class AutoUpdateRisks{
		/// <summary>
		/// Risk levels as held in the hashtables and database; the import and export switch
		/// statements map them to and from the XML Level names.
		/// </summary>
		internal const long UNKNOWN=4, ACCEPTABLE=3, HIGH_RISK=2, MEDIUM_RISK=1, LOW_RISK=0;
		private string m_strProxyServer=null, m_strProxyPort=null, m_strProxyUser=null, m_strProxyPassword=null;
		/// <summary>
		/// Decides whether imported levels replace risks already set; it is reloaded from the
		/// RISK_OVERWRITE setting at the start of every update.
		/// </summary>
		static private bool m_bOverwrite = true;
		private string m_strFileName="";
		private int m_iFileSize=0;
		private WebResponse m_objResponse=null;
		private string ExecutingPath="";
		/// <summary>
		/// Set while an update runs, so a second call on the same instance returns at once.
		/// </summary>
		private bool _bRunning=false;
		/// <summary>
		/// These static maps are shared by all instances; htRiskUpdates is emptied only by the
		/// constructor, so successive updates on one instance keep earlier entries.
		/// </summary>
		private static Hashtable htRiskUpdates=new Hashtable();
		private static Hashtable htExistingRisks=new Hashtable();
		private static Hashtable htSoftwareKeyedbyName=new Hashtable();
		private static Hashtable htSoftwareKeyedByID=new Hashtable();
		private static Hashtable htSoftwareObj=new Hashtable();

		public AutoUpdateRisks(){
			GetExecutingPath();
			htRiskUpdates=new Hashtable();
		}

		internal static bool Overwrite{
			get { return m_bOverwrite; }
			set { m_bOverwrite=value; }
		}

		private void GetExecutingPath(){
			ExecutingPath=Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		private void ParseXml(string Xml) {
		}

		internal bool UpdateRisksFromXml(string Xml) {
			return UpdateRisks(null, Xml);
		}

		internal bool UpdateRisksFromUrl(string Url) {
			return UpdateRisks(Url, null);
		}

		private bool UpdateRisks(string URL, string Xml) {
			// A call made while another update is in progress reports success without doing
			// anything.
			if (_bRunning) {
				return true;
			}
			_bRunning=true;
			GetCurrentSettings();
			bool bSuccess=false;
			try{
				if(URL != null) {
					if(m_strProxyServer != null && m_strProxyServer.Length>0) {
						NetworkCredential nc = new NetworkCredential(m_strProxyUser,m_strProxyPassword);
						// The proxy becomes the process-wide default for later web requests; it is
						// built from the license's host, port and credentials, and local addresses
						// bypass it.
						GlobalProxySelection.Select = new WebProxy("http://" + m_strProxyServer + ":" + m_strProxyPort, true, null, nc);
					}
					WebRequest req = WebRequest.Create(URL);
					WebResponse res = req.GetResponse();
					// For the header value attachment; filename="risks.xml"; the replacements
					// leave risks.xml, and GetFileName drops any directory part. A missing header
					// throws, which the outer catch handles.
					string filename=Path.GetFileName(res.Headers["Content-Disposition"].Replace("attachment; filename=\"","").Replace("\";","").Trim('"'));
					int filesize = Int32.Parse(res.Headers["Content-Length"]);
					m_strFileName= ExecutingPath + "\\" + filename;
					string strBasePath=Path.GetFullPath(ExecutingPath + "\\");
					string strFullPath=Path.GetFullPath(m_strFileName);
					// The file must resolve to a path strictly inside the assembly folder;
					// otherwise the response is closed and the update fails.
					if (strFullPath.Length<=strBasePath.Length || !strFullPath.StartsWith(strBasePath, StringComparison.OrdinalIgnoreCase)) {
						res.Close();
						throw new IOException("Invalid download file name: " + filename);
					}
					m_iFileSize=filesize;
					m_objResponse=res;
					Stream stmRespStream = m_objResponse.GetResponseStream();
					FileStream stmOutStream = new FileStream(m_strFileName,FileMode.Create);
					int total_bytes_read=0;
					int nBufferSize = 32768;
					int nBytesRead;
					byte[] aBuffer = new byte[nBufferSize];
					// Copies in 32 KB chunks until Content-Length bytes have arrived or the stream
					// ends early; a short download does not stop the update here.
					while (total_bytes_read < m_iFileSize) {
						nBytesRead = stmRespStream.Read(aBuffer,0,32768);
						if (nBytesRead>0) {
							total_bytes_read += nBytesRead;
							stmOutStream.Write(aBuffer,0,nBytesRead);
						}
						else break;
					}
					stmOutStream.Close();
					m_objResponse.Close();
				}

				// scan xml file for risk updates
				XmlDocument xmlDoc=new XmlDocument();
				// With no resolver, external resources referenced by the document are not fetched.
				xmlDoc.XmlResolver=null;
				if(URL == null) {
					xmlDoc.LoadXml(Xml);
				} else {
					xmlDoc.Load(m_strFileName);
				}
				// A missing Risks root or Version attribute throws. Only version 1.00.1 is
				// understood; any other version returns false before the database is touched.
				string strVersion=xmlDoc["Risks"].Attributes.GetNamedItem("Version").InnerText;
				switch (strVersion) {
					case "1.00.1":
						string strXPath="descendant::Risk[@Level]";
						XmlNodeList nodeList=xmlDoc.SelectNodes(strXPath);
						foreach (XmlNode risk in nodeList) {
							// Level is upper-cased, so matching ignores case. IGNORED is stored as
							// ACCEPTABLE, and an unrecognised level leaves its applications out. A
							// later entry for the same name replaces an earlier one.
							string strRisk = risk.Attributes.GetNamedItem("Level").InnerText.ToUpper();
							foreach (XmlNode xmlNode in risk.ChildNodes) {
								string strAppName=xmlNode.InnerText;
								switch(strRisk) {
									case "LOW":
										htRiskUpdates[strAppName]=LOW_RISK;
										break;
									case "MEDIUM":
										htRiskUpdates[strAppName]=MEDIUM_RISK;
										break;
									case "HIGH":
										htRiskUpdates[strAppName]=HIGH_RISK;
										break;
									case "IGNORED":
									case "ACCEPTABLE":
										htRiskUpdates[strAppName]=ACCEPTABLE;
										break;
									case "UNKNOWN":
										htRiskUpdates[strAppName]=UNKNOWN;
										break;
								}
							}
						}
						break;
					default:
						_bRunning=false;
						return false;
				}
				xmlDoc = null;
				try {
					// Delete errors are swallowed; when the XML came in as text, this call
					// downloaded no file.
					File.Delete(m_strFileName);
				}
				catch{}
				iQNetScanServicePlugin.iDB.GetSoftware(out htSoftwareKeyedbyName,out htSoftwareKeyedByID,out htSoftwareObj);
				htExistingRisks = iQNetScanServicePlugin.iDB.GetRiskMembersKeyedBySoftwareID();
				// ensure the software list contains everything in the update
				ArrayList swList = new ArrayList();
				// Names are checked upper-cased against the software list, and those not found are
				// added so the reload below gives each imported application an ID.
				foreach (string strAppName in htRiskUpdates.Keys) {
					string strLookupName=strAppName.ToUpper();
					if (htSoftwareKeyedbyName[strLookupName]==null) {
						swList.Add(strAppName);
					}
				}
				iQNetScanServicePlugin.iDB.UpdateSoftwareList(swList);
				// refresh the software list
				iQNetScanServicePlugin.iDB.GetSoftware(out htSoftwareKeyedbyName,out htSoftwareKeyedByID,out htSoftwareObj);

				// work through the apps in htRiskUpdates and update the RiskMembers hash
				Trace.WriteLine("Updating risk levels");
				foreach (string strAppName in htRiskUpdates.Keys) {
					try{
						if (htSoftwareKeyedbyName[strAppName.ToUpper()]==null)	// if app is not in iQNetScan_software, skip
							continue;
						long lAppID=(long)htSoftwareKeyedbyName[strAppName.ToUpper()];
						long lUpdatedRisk = (long)htRiskUpdates[strAppName];
						// With Overwrite off, an application that already has a risk keeps it; an
						// UNKNOWN level never changes the map, so any existing risk stays as it
						// was.
						if (Overwrite || htExistingRisks[lAppID]==null) // only update risk member if no risk exists OR overwrite is turned on
							if (lUpdatedRisk!=UNKNOWN)	// dont store unknown risks just use the null value
								htExistingRisks[lAppID] = lUpdatedRisk;
					}
					catch (Exception ex1) {
						// A failure on one application is logged, and the loop moves on to the
						// next.
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex1);
					}
				}
				// update database
				iQNetScanServicePlugin.iDB.UpdateRiskMembers(htExistingRisks);
				Trace.WriteLine("Risk updated");
				bSuccess=true;
				// Listeners are told only after the database write has returned without error.
				ClientListeners.RisksCompleted();
			}
			catch (Exception exc) {
				// Any failure in download, parsing or database work is logged, and the method
				// returns false.
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, exc);
			}
			_bRunning=false;
			return bSuccess;
		}

		internal void CreateRiskXML() {
			try{
				GetExecutingPath();
				iQNetScanServicePlugin.iDB.GetSoftware(out htSoftwareKeyedbyName,out htSoftwareKeyedByID,out htSoftwareObj);
				// Here the map is keyed by risk type, and each value is a list of software IDs.
				htExistingRisks = iQNetScanServicePlugin.iDB.GetRiskRisksKeyedbyRiskType();
				XmlTextWriter xtw=new XmlTextWriter(ExecutingPath + "\\RiskUpdate-New.dat",Encoding.UTF8);
				xtw.Formatting=System.Xml.Formatting.Indented;
				xtw.WriteStartDocument();
				xtw.WriteStartElement("Risks");
				xtw.WriteAttributeString("Version","1.00.1");
				// The release date uses local time.
				xtw.WriteAttributeString("ReleaseDate",DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"));
				// Each risk type becomes one Risk element. IDs with no known software name are
				// left out, and a type outside the five constants gets an empty Level.
				foreach (long lRiskType in htExistingRisks.Keys) {
					string strRiskType="";
					switch(lRiskType) {
						case UNKNOWN:
							strRiskType="Unknown";
							break;
						case ACCEPTABLE:
							strRiskType="Acceptable";
							break;
						case HIGH_RISK:
							strRiskType="High";
							break;
						case MEDIUM_RISK:
							strRiskType="Medium";
							break;
						case LOW_RISK:
							strRiskType="Low";
							break;
					}
					xtw.WriteStartElement("Risk");
					xtw.WriteAttributeString("Level",strRiskType);
					ArrayList al = (ArrayList)htExistingRisks[lRiskType];
					// iterate thru al and get the software name at the id found in the array
					foreach (long lSoftwareID in al) {
						string strAppName=(string)htSoftwareKeyedByID[lSoftwareID];
						if (strAppName != null) {
							xtw.WriteStartElement("Application");
							xtw.WriteString(strAppName);
							xtw.WriteEndElement();
						}
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				xtw.WriteEndDocument();
				xtw.Close(); // flush content and close stream
			}
			catch (Exception exc) {
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, exc);
			}
		}

		private void GetCurrentSettings() {
			m_strProxyServer=null;m_strProxyPort=null;m_strProxyUser=null;m_strProxyPassword=null;
			string strAppName="iQNetScan 6.2";
			string strKey=null;
			string strComments=null;
			string strDescription=null;
			// Proxy host, port and credentials come from the license record for this application
			// name, after being reset to null.
			solvoDor.Activation.ReadLicense(strAppName, out strKey, out strComments, out strDescription, out m_strProxyServer, out m_strProxyPort, out m_strProxyUser, out m_strProxyPassword);
			// The overwrite flag comes from the RISK_OVERWRITE setting of the first site ID
			// returned.
			solvoDor.iQNetScan.Setting dalSetting=iQNetScanServicePlugin.iDB.GetSetting("RISK_OVERWRITE",global::iQNetScan.DAL.Utils.GetLong(iQNetScanServicePlugin.iDB.GetSiteIDs()[0]));
			m_bOverwrite=global::iQNetScan.DAL.Utils.GetBool(dalSetting.ParamValue);
		}
	}
}
