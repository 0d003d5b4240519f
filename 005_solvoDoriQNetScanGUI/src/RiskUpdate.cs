/*
 * Checks for and downloads risk updates, and exports the software-to-risk mapping as XML grouped
 * by risk level. Reading UpdateAvailable stores the download path and a status message in static
 * fields. Download then hands that path to the retrieval call, and Result returns the message. A
 * static flag makes overlapping Download calls return false. CreateRiskXML is independent and
 * turns numeric RiskType values into named Risk elements.
 */
using System;

using System.Windows.Forms;

using System.Text;
using System.Data;
using System.Xml;
using System.Collections;


namespace solvoDor.iQNetScan.GUI
{
	
	public class RiskUpdate
	{
		/// <summary>
		/// Values of the RiskType column; CreateRiskXML names 0 to 3 and skips 4.
		/// </summary>
		internal const int UNKNOWN=4;
		internal const int ACCEPTABLE=3;
		internal const int HIGH_RISK=2;
		internal const int MEDIUM_RISK=1;
		internal const int LOW_RISK=0;

		private RiskUpdate()
		{
		}
        
        private static string m_strDownloadPath="";
		private static string m_strResult="";

        private static bool UpdateAvailable
        {
			get
			{
				string strVersion;
				string strReleaseTime;
				// Each read overwrites m_strDownloadPath and m_strResult, which Download and
				// Result depend on.
				bool bResult = SoftwareUpdates.IsUnknownUpdateAvailable ("Risk Update", "", out strVersion, out strReleaseTime, out m_strDownloadPath);
				if (bResult)
				{
					m_strResult ="A new risk update has been found";
					System.Diagnostics.Trace.WriteLine("New update found");
				}
				
				else
				{
					m_strResult ="Your risk classifications are up-to-date";
					System.Diagnostics.Trace.WriteLine("No update found");
				}
				return bResult;
			}
        }
		
		internal static string Result()
		{
			return m_strResult;
		}
        private static bool m_bRunning=false;
		public static bool Download(bool Overwrite)
		{
            // Returns false at once if a download is already running.
            if (m_bRunning) return false;
            bool ret= false;

			try
			{
                m_bRunning = true;
				// Must be read before retrieval because it sets the download path used in both
				// branches.
				if (UpdateAvailable)
				{
					System.Diagnostics.Trace.WriteLine("Download starting");
					ret = ServiceCommunications.RetrieveRiskUpdate(m_strDownloadPath);
					System.Diagnostics.Trace.WriteLine("Download complete");
				}
				
				else if (Overwrite)
				{
					System.Diagnostics.Trace.WriteLine("Download starting, overwriting existing data");
					ret = ServiceCommunications.RetrieveRiskUpdate(m_strDownloadPath);
					System.Diagnostics.Trace.WriteLine("Download complete");
				}
			}

			catch (Exception exError)
			{
				// Any exception, including one from the update check, is logged only when error
				// tracing is on and leaves ret false.
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,exError);
			}
            finally
            {
                // Cleared even on failure so later calls are not blocked.
                m_bRunning = false;
            }
            return ret;
		}

		internal static void CreateRiskXML(string path, out Exception exError)
		{
			// Null on return means the file was written; otherwise the caught exception is
			// returned instead of thrown.
			exError = null;
			try
			{
				DataSet dsTemp = MainApp.Database.GetSoftwareWithRisks();
				XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("Risks");
				writer.WriteAttributeString("Version", "1.00.1");
				writer.WriteAttributeString("ReleaseDate", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"));
				

				ArrayList RiskList = new ArrayList();
				bool ElementStarted = false;
				string strRiskName;
				int RiskType;
				foreach(DataRow drTemp in dsTemp.Tables["Software"].Rows)
				{
					strRiskName="";
					RiskType=Convert.ToInt32(drTemp["RiskType"]);
					// UNKNOWN rows hit continue, which skips to the next row. A value outside 0 to
					// 4 keeps the empty name and is grouped under a Risk with an empty Level.
					switch(RiskType)
					{
						case LOW_RISK:
						{
							strRiskName="Low";
							break;
						}
						case MEDIUM_RISK:
						{
							strRiskName="Medium";
							break;
						}
						case HIGH_RISK:
						{
							strRiskName="High";
							break;
						}
						case ACCEPTABLE:
						{
							strRiskName="Acceptable";
							break;
						}
						case UNKNOWN:
						{
							continue;
						}
					}
					// A Risk element opens only for a level not seen before. For RiskType 2, 2, 0,
					// High holds two Applications and then Low holds one. For 2, 0, 2, the third
					// application falls under Low, so rows of one level must be adjacent.
					if (!RiskList.Contains(strRiskName))
					{
						if (ElementStarted)
						{
							writer.WriteEndElement();
							ElementStarted=false;
						}
						writer.WriteStartElement("Risk");
						writer.WriteAttributeString("Level", strRiskName);
						ElementStarted = true;
						RiskList.Add(strRiskName);
					}
                    writer.WriteStartElement("Application");
                    writer.WriteString(drTemp["Name"].ToString());
                    writer.WriteEndElement();
                }
				// Closes the last Risk; with no rows only an empty Risks root is written.
				if (ElementStarted) writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Close();
			}
			catch (Exception exInner)
			{
				exError = exInner;
			}
		}
	}
}
