/*
 * Exports categorized software to an XML document, and imports such a document, given as a string
 * or downloaded from a URL, to assign software to categories in the database. An import first
 * reads proxy settings and the overwrite flag, may download the file next to the executing
 * assembly, and parses its Category and Application nodes. It then inserts unknown applications
 * and categories, reloads their IDs and writes the category memberships. A static flag stops a
 * second import from starting while one runs, and listeners are notified only after a complete
 * pass.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Xml;

using solvoDor;
using solvoDor.Service;
using solvoDor.Service.iQNetScan;
using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
    public class AutoUpdateCategories
    {
        /// <summary>
        /// Shared by all instances. When true, imported categories replace existing assignments;
        /// otherwise only software whose current category gives 0 through Utils.GetLong is
        /// assigned. It is reloaded from the RISK_OVERWRITE setting at the start of every import.
        /// </summary>
        private static bool m_bOverwrite = true;
        internal static bool Overwrite
        {
            get { return m_bOverwrite; }
            set { m_bOverwrite = value; }
        }
        /// <summary>
        /// Static guard held for the whole of UpdateCategories so that an overlapping call returns
        /// at once. The check and the set are two separate steps, not one atomic operation.
        /// </summary>
        private static bool _bRunning = false;
        /// <summary>
        /// Filled by GetCurrentSettings from ReadLicense. A null or empty server means no proxy is
        /// configured.
        /// </summary>
        private string m_strProxyServer = null;
        private string m_strProxyPort = null;
        private string m_strProxyUser = null;
        private string m_strProxyPassword = null;

        /// <summary>
        /// Path of the downloaded file. Deletion after parsing is attempted on whatever this holds,
        /// even when the XML came as a string, and any failure is swallowed.
        /// </summary>
        private string m_strFileName = "";
        private int m_iFileSize = 0;
        private WebResponse m_objResponse = null;
        private string ExecutingPath = "";

        private void GetExecutingPath()
        {
            ExecutingPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// The parameter hides the field of the same name, so the field is not changed. The root
        /// carries Version 1.00.1, the only version the import accepts. Each hashtable key becomes
        /// a Category with one Application child per list entry. Any exception is caught and the
        /// export stops silently.
        /// </summary>
        internal void CreateCategoryXML(string m_strFileName)
        {
            try
            {
                System.Collections.Hashtable hshCat = 
                    iQNetScanServicePlugin.iDB.GetCategorizedSoftwareKeyedByName();
                XmlTextWriter writer = new XmlTextWriter(m_strFileName, System.Text.Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Categories");
                writer.WriteAttributeString("Version", "1.00.1");
                writer.WriteAttributeString("ReleaseDate", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"));


                foreach (string strCategory in hshCat.Keys)
                {

                    writer.WriteStartElement("Category");
                    writer.WriteAttributeString("Name", strCategory);
                    ArrayList Apps = (ArrayList)hshCat[strCategory];
                    
                    foreach (string App in Apps)
                    {
                        writer.WriteStartElement("Application");
                        writer.WriteString(App);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Close();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A null URL makes UpdateCategories parse this string directly, with no download.
        /// </summary>
        internal bool UpdateCategoriesFromXml(string Xml)
        {
            return UpdateCategories(null, Xml);
        }
        /// <summary>
        /// A null XML string makes UpdateCategories download the document to a file and load it
        /// from there.
        /// </summary>
        internal bool UpdateCategoriesFromUrl(string Url)
        {
            return UpdateCategories(Url, null);
        }
        
        private bool UpdateCategories(string URL, string Xml)
        {
            // A call made while another import is in progress reports success without doing any
            // work.
            if (_bRunning) return true;
            _bRunning = true;

            bool bRes = false;

                try
                {
                    // Runs first so the proxy fields and m_bOverwrite are current before the
                    // download and the membership assignment.
                    GetCurrentSettings();
                    GetExecutingPath();
                    if (URL != null)
                    {

                        // Set Proxy
                        if (m_strProxyServer != null && m_strProxyServer.Length > 0)
                        {
                            NetworkCredential myNetworkCredential = new NetworkCredential(m_strProxyUser, m_strProxyPassword);
                    
                            // Sets the process-wide default proxy, so it stays in effect for later
                            // web requests in this process. Local addresses bypass it.
                            GlobalProxySelection.Select = new WebProxy("http://" + m_strProxyServer + ":" + m_strProxyPort, true, null, myNetworkCredential);
                        
                        }

                        WebRequest objRequest = WebRequest.Create(URL);
                        WebResponse objResponse = objRequest.GetResponse();

                        // Strips the attachment prefix and the trailing quote-semicolon from the
                        // header. For example, attachment; filename="cats.xml" becomes cats.xml. A
                        // missing header throws, and the import returns false.
                        string filename = objResponse.Headers["Content-Disposition"].Replace("attachment; filename=\"", "").Replace("\";", "").Trim('"');
                        int length = int.Parse(objResponse.Headers["Content-Length"]);

                        // GetFileName drops any directory part, so the file lands only in the
                        // executing folder. Empty, "." and ".." are rejected.
                        filename = Path.GetFileName(filename);
                        if (filename.Length == 0 || filename == "." || filename == "..")
                            throw new IOException("Invalid file name in response.");

                        m_strFileName = ExecutingPath + "\\" + filename;
                        m_iFileSize = length;
                        m_objResponse = objResponse;

                        Stream stream = m_objResponse.GetResponseStream();

                        FileStream fs = new FileStream(m_strFileName, FileMode.Create);
                        int TotalRead = 0;
                        int Read = 32768;
                        byte[] DataChunk = new byte[Read];

                        // Reads in chunks of 32768 bytes until Content-Length bytes arrive or the
                        // stream ends. For example, a length of 70000 takes reads of 32768, 32768
                        // and 4464. A stream that ends early leaves a shorter file.
                        while (TotalRead < m_iFileSize)
                        {

                            Read = stream.Read(DataChunk, 0, 32768);

                            if (Read > 0)
                            {
                                TotalRead += Read;
                                fs.Write(DataChunk, 0, Read);
                            }
                            else
                                break;

                        }
                        fs.Close();
                        m_objResponse.Close();
                    }
                    System.Collections.Hashtable hshIn = new Hashtable();
                    System.Collections.Hashtable hshNo = new Hashtable();
                    System.Collections.Hashtable hshLi = new Hashtable();

                        // hshIn is keyed by upper-case application name, and only it decides below
                        // whether an application is new. hshNo and hshLi are not read in this
                        // method.
                        iQNetScanServicePlugin.iDB.GetSoftware(out hshIn, out hshNo, out hshLi);
                        Hashtable SoftwareCategories = iQNetScanServicePlugin.iDB.GetCategorizedSoftwareKeyedByNameToUpper();
                        Hashtable Categories = iQNetScanServicePlugin.iDB.GetCategoriesKeyedByNameToUpper();

                        XmlDocument objDoc = new XmlDocument();
                        // With a null resolver the document does not fetch external entities or
                        // DTDs while loading.
                        objDoc.XmlResolver = null;
                        if (URL == null)
                            objDoc.LoadXml(Xml);
                        else
                            objDoc.Load(m_strFileName);

                        // A missing Categories root or Version attribute throws here. The outer
                        // catch turns that into a false result.
                        string strVersion = objDoc["Categories"].Attributes.GetNamedItem("Version").InnerText;
                        Hashtable CategorizedApplications = new Hashtable();

                        ArrayList otherApplications = new ArrayList();
                        ArrayList otherCategories = new ArrayList();


                        // Only 1.00.1 is parsed. Any other version clears the guard and returns
                        // false before the database is touched.
                        switch (strVersion)
                        {
                            case ("1.00.1"):
                                {
                                    // Get Applications


                                    string strNode = "descendant::Category[@Name]";

                                    XmlNodeList objNL = objDoc.SelectNodes(strNode);

                                    foreach (XmlNode objNode in objNL)
                                    {

                                        string strCategory = objNode.Attributes.GetNamedItem("Name").InnerText; ;
                                        // The database check ignores case through ToUpper, but the
                                        // local list compares exact spelling.
                                        if (!Categories.ContainsKey(strCategory.ToUpper()) && !otherCategories.Contains(strCategory))
                                            otherCategories.Add(strCategory);

                                        foreach (XmlNode objNode1 in objNode.ChildNodes)
                                        {
                                            string strApplication = objNode1.InnerText;
                                            if (!hshIn.ContainsKey(strApplication.ToUpper())) otherApplications.Add(strApplication);


                                            // Groups application names under the category name
                                            // exactly as spelled in the file, so names that differ
                                            // only in case become separate keys.
                                            ArrayList currApps = (ArrayList)CategorizedApplications[strCategory];
                                            if (currApps == null)
                                                currApps = new ArrayList();

                                            currApps.Add(strApplication);
                                            CategorizedApplications[strCategory] = currApps;
                                        }
                                    }
                                    break;
                                }
                            default:
                                {
                                    _bRunning = false;
                                    return false;
                                }
                        }
                        objDoc = null;

                        try
                        {
                            File.Delete(m_strFileName);
                        }
                        catch
                        { }

                        // New applications and categories are inserted first. Software and
                        // categories are then reloaded, so every name from the file has an ID for
                        // the lookups below.
                        iQNetScanServicePlugin.iDB.UpdateSoftwareList(otherApplications);
                        iQNetScanServicePlugin.iDB.UpdateCategoryList(otherCategories);
                        iQNetScanServicePlugin.iDB.GetSoftware(out hshIn, out hshNo, out hshLi);
                        // Replaced with current memberships keyed by software ID, which the
                        // overwrite check reads.
                        SoftwareCategories = iQNetScanServicePlugin.iDB.GetCategoryMembersKeyedBySoftwareID();
                        Categories = iQNetScanServicePlugin.iDB.GetCategoriesKeyedByNameToUpper();
                        Hashtable hshCategory = new Hashtable();

                        // Each category has its own try block. A failed lookup or cast skips the
                        // rest of that category, but other categories still run.
                        foreach (string strCategory in CategorizedApplications.Keys)
                        {
                            try
                            {
                                ArrayList ali = (ArrayList)CategorizedApplications[strCategory];
                                if (ali == null) continue;
                                foreach (string Application in ali)
                                {
                                    long SoftwareID = (long)hshIn[Application.ToUpper()];
                                    long CategoryID = (long)Categories[strCategory.ToUpper()];

                                    // When an application appears in several categories, the last
                                    // category enumerated sets its ID, and Hashtable enumeration
                                    // order is not defined.
                                    if (m_bOverwrite || Utils.GetLong(SoftwareCategories[SoftwareID]) == 0)
                                        hshCategory[SoftwareID] = CategoryID;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // All memberships are written in one call. bRes becomes true only after it
                        // returns, and listeners are notified after that.
                        iQNetScanServicePlugin.iDB.UpdateCategoryMembers(hshCategory);
                        bRes = true; 

                        ClientListeners.CategoriesCompleted();

                }
                catch (Exception)
                {
                }

            // Reached on success and on every caught failure, so the guard is always released
            // except on the version-mismatch path, which clears it itself.
            _bRunning = false;

            return bRes;

        }

        private void GetCurrentSettings()
        {
            m_strProxyServer = null; ;
            m_strProxyPort = null;
            m_strProxyUser = null;
            m_strProxyPassword = null;

            string siteName = "iQNetScan 6.2";

            string strSerial = null;
            string strServer = null;
            string strServerSource = null;

            // Fills the proxy fields through out parameters. The serial and server values are read
            // but not used.
            solvoDor.Activation.ReadLicense(siteName, out strSerial, out strServer, out strServerSource, out m_strProxyServer, out m_strProxyPort, out m_strProxyUser, out m_strProxyPassword);

            // Reads the setting for the first site ID only. An empty site list throws, and
            // UpdateCategories catches that and returns false.
            Setting objSetting = iQNetScanServicePlugin.iDB.GetSetting("RISK_OVERWRITE", Utils.GetLong(iQNetScanServicePlugin.iDB.GetSiteIDs()[0]));
            m_bOverwrite = Utils.GetBool(objSetting.ParamValue);
        }
    }
}
