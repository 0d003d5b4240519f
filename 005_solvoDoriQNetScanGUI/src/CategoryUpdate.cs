/*
 * Checks for and downloads category updates, and exports the software-to-category mapping as XML.
 * Download reads UpdateAvailable first. That read stores the download path and a status message in
 * static fields, which the retrieval call and Result then use. A static flag blocks overlapping
 * downloads. CreateCategoriesXML works on its own from database rows.
 */
using System;

using System.Windows.Forms;

using System.Text;
using System.Data;
using System.Xml;
using System.Collections;


namespace solvoDor.iQNetScan.GUI
{
	
	public class CategoryUpdate
	{
		private CategoryUpdate()
		{
		}

        private static string m_strDownloadPath = "";
		/// <summary>
		/// Set by each read of UpdateAvailable; stays empty until the first Download call.
		/// </summary>
		private static string m_strResult="";
		
		internal static string Result()
		{
			return m_strResult;
		}

        /// <summary>
        /// Reading this overwrites m_strDownloadPath and m_strResult every time.
        /// </summary>
        private static bool UpdateAvailable
        {
			get
			{
				string strVersion;
				string strReleaseTime;
				bool bResult = SoftwareUpdates.IsUnknownUpdateAvailable ("Category Update", "", out strVersion, out strReleaseTime, out m_strDownloadPath);
				if (bResult)
				{
					m_strResult ="A new category update has been found";
					System.Diagnostics.Trace.WriteLine("New update found");
				}
				
				else
				{
					m_strResult ="Your category classifications are up-to-date";
					System.Diagnostics.Trace.WriteLine("No update found");
				}
				return bResult;
			}
        }
        private static bool m_bRunning = false;
		public static bool Download(bool Overwrite)
		{//returns true if successful, false if not, but doesn't provide a reason why otherwise.
            // A call made while another is in progress returns false without checking for updates.
            if (m_bRunning) return false;
            bool ret=false;

            try
            {
                
                m_bRunning = true;

                try
                {
				    // Must run before retrieval because it fills m_strDownloadPath.
				    if (UpdateAvailable)
				    {
					    System.Diagnostics.Trace.WriteLine("Download starting");
					    ret = ServiceCommunications.RetrieveCategoryUpdate(m_strDownloadPath);
					    System.Diagnostics.Trace.WriteLine("Download complete");
				    }
				
				    else if (Overwrite)
				    {
					    System.Diagnostics.Trace.WriteLine("Download starting, overwriting existing data");
					    ret = ServiceCommunications.RetrieveCategoryUpdate(m_strDownloadPath);
					    System.Diagnostics.Trace.WriteLine("Download complete");
				    }
                }
			    catch (Exception exError)
			    {
				    // Logged only when error tracing is on; ret stays false.
				    System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,exError);
			    }
            }
			finally
			{
				m_bRunning=false;
			}
            return ret;
		}

		internal static void CreateCategoriesXML(string path, out Exception exError)
		{
			// Null on return means the file was written; otherwise the caught exception is handed
			// back instead of thrown.
			exError = null;
			try
			{
				DataSet dsTemp = MainApp.Database.GetSoftwareWithCategories();
				XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("Categories");
				writer.WriteAttributeString("Version", "1.00.1");
				writer.WriteAttributeString("ReleaseDate", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"));
				

				ArrayList CategoryList = new ArrayList();
				bool ElementStarted = false;
				string strCategoryName;
				// Rows of one category must be adjacent. For rows Games, Games, Office, two
				// Category elements are written, holding two Applications and one.
				foreach(DataRow drTemp in dsTemp.Tables["Software"].Rows)
				{
					strCategoryName=Convert.ToString(drTemp["Category"]);
					if (!CategoryList.Contains(strCategoryName))
					{
						if (ElementStarted)
						{
							writer.WriteEndElement();
							ElementStarted=false;
						}
						writer.WriteStartElement("Category");
						writer.WriteAttributeString("Name", strCategoryName);
						ElementStarted = true;
						CategoryList.Add(strCategoryName);
					}
                    writer.WriteStartElement("Application");
                    writer.WriteString(drTemp["Name"].ToString());
                    writer.WriteEndElement();
                }
				// Closes the last Category; with no rows only an empty Categories root is written.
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
