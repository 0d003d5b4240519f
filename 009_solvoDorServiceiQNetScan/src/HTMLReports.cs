/*
 * Publishes the locally generated web report files to a remote target by FTP, SFTP or plain file
 * copy, and resets the local staging folder afterwards. The constructor clears the static
 * connection settings and reloads them through GetSettings for one site, so values from an earlier
 * site only carry over if GetSettings sets them again. Each transfer method first refills
 * HTML_FILES by walking _data.DataPath with GetFiles, then rebuilds each file's folder path
 * relative to DataPath on the target before sending it. _data must be set before a transfer runs,
 * and the transfer, clean-up and file-walk methods catch their exceptions and log them through the
 * plugin's trace switch.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Windows.Forms;
using solvoDor.obsaVik;
using System.Threading;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using nsoftware.IPWorks;
using solvoDor.iQNetScan;
using WeOnlyDo.Client;
using Infragistics.UltraChart.Data;

namespace solvoDor.Service.iQNetScan
{
    public partial class HTMLReports
    {
        /// <summary>
        /// Runtime key passed to the Ftp component's constructor in FTPUpload.
        /// </summary>
        private const string IPWORKS_LICENSE = "YOUR_IPWORKS_RUNTIME_LICENSE";
        /// <summary>
        /// FileInfo objects gathered by GetFiles; each transfer method replaces this list before
        /// walking the data path, because GetFiles only appends to it.
        /// </summary>
        ArrayList HTML_FILES = new ArrayList();
        Color[] ChartColorsRisk = new Color[] { Color.Gray, Color.LightBlue, Color.Green, Color.Orange, Color.Red };
        Color[] ChartColors = new Color[] { Color.Blue, Color.Green, Color.Yellow, Color.Red };
        /// <summary>
        /// The connection settings are static, so every instance shares them and constructing a new
        /// instance resets them for all.
        /// </summary>
        static string HTML_REPORT_TARGET = null;
        static string HTML_REPORT_SERVER = null;
        static string HTML_REPORT_USER = null;
        static string HTML_REPORT_PASSWORD = null;
        static string HTML_REPORT_DIR = null;
        /// <summary>
        /// Held as a field so the finally block in FTPUpload can log off whatever connection was
        /// opened.
        /// </summary>
        Ftp ftp = null;
        solvoDor.iQNetScan.Scan m_objScan;
        Hashtable htPages = new Hashtable();
        /// <summary>
        /// Supplies DataPath, the local root that is walked, stripped from file paths to form
        /// remote paths, and emptied by CleanUp.
        /// </summary>
        ReportData _data = null;
        /// <summary>
        /// Held as a field so the event handlers can call StateText on the same component.
        /// </summary>
        SFTP sftp = null;

        public HTMLReports(long SiteID)
        {
            // Every setting is cleared before GetSettings runs, so a setting it does not supply
            // stays null or zero instead of keeping another site's value.
            HTML_REPORT_ENABLED = false;
            HTML_REPORT_TARGET = null;
            HTML_REPORT_SERVER = null;
            HTML_REPORT_PORT = 0;
            HTML_REPORT_USER = null;
            HTML_REPORT_PASSWORD = null;
            HTML_REPORT_DIR = null;

            //Get settings
            GetSettings(SiteID);

            // Site alias looked up from the database by the same SiteID used for the settings.
            m_strSiteAlias = iQNetScanServicePlugin.iDB.GetSiteName(SiteID);
        }
       

        internal void FTPUpload()
        {
            try
            {
                // Passive mode is set before logon.
                ftp = new Ftp(IPWORKS_LICENSE);
                ftp.Passive = true;

                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieving temporary html files");
                HTML_FILES = new System.Collections.ArrayList();
                // Must run before logon, so the file list is ready when the connection opens.
                GetFiles(_data.DataPath);
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieval complete");

                ftp.User = HTML_REPORT_USER;
                ftp.Password = HTML_REPORT_PASSWORD;
                ftp.RemoteHost = HTML_REPORT_SERVER;
                // A port of zero means none was configured, so the component keeps its default
                // port.
                if (HTML_REPORT_PORT != 0) ftp.RemotePort = HTML_REPORT_PORT;
                ftp.LocalHost = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
                
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to: " + HTML_REPORT_SERVER);
                ftp.Logon();

                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to: " + HTML_REPORT_SERVER);

                try
                {
                    // Creating the base report directory can fail when it already exists; that
                    // error is swallowed and the path is still appended to RemotePath below.
                    if (HTML_REPORT_DIR != null)
                    {
                        if (HTML_REPORT_DIR.StartsWith("/"))
                            ftp.MakeDirectory(ftp.RemotePath + HTML_REPORT_DIR);
                        else
                            ftp.MakeDirectory(ftp.RemotePath + "/" + HTML_REPORT_DIR);
                    }
                }
                catch { }

                if (HTML_REPORT_DIR != null)
                {
                    // A leading slash is kept as the separator, otherwise one is added; for
                    // example RemotePath "/home/u" with directory "reports" gives
                    // "/home/u/reports".
                    if (HTML_REPORT_DIR.StartsWith("/"))
                        ftp.RemotePath = ftp.RemotePath + HTML_REPORT_DIR;
                    else
                        ftp.RemotePath = ftp.RemotePath + "/" + HTML_REPORT_DIR;
                }

                // Base path saved so each file can return to it after its subfolders were
                // appended.
                string RemotePath = ftp.RemotePath;
                
                foreach (System.IO.FileInfo fFile in HTML_FILES)
                {
                    try
                    {
                        ftp.LocalFile = fFile.FullName;
                        // Turns the absolute path into the folder relative to DataPath; for
                        // example "C:\data\site1\img\a.gif" with DataPath "C:\data\" becomes
                        // "site1\img\", then "site1\img" after the trailing backslash is cut, then
                        // "site1/img".
                        string remoteDir = fFile.FullName.Replace(_data.DataPath, "");
                        remoteDir = remoteDir.Replace(fFile.Name, "");
                        if (remoteDir.EndsWith("\\"))
                            remoteDir = remoteDir.Remove(remoteDir.LastIndexOf("\\"), remoteDir.Length - remoteDir.LastIndexOf("\\"));
                        if (remoteDir.StartsWith("\\"))
                            remoteDir = remoteDir.Remove(0, 1);
                        remoteDir = remoteDir.Replace("\\","/");
                        remoteDir = remoteDir.Replace("//", "/");

                        // Nested folders are created one level at a time, each MakeDirectory being
                        // relative to the current RemotePath, which is then extended by that level
                        // before the next one.
                        if (remoteDir.IndexOf("/") > -1)
                        {
                            string[] arrDir = remoteDir.Split('/');
                            foreach (string s in arrDir)
                            {
                                try
                                {
                                    if (s.Trim().Length > 0)
                                    {
                                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory: " + s);
                                        ftp.MakeDirectory(s);
                                    }
                                }
                                catch (System.Exception ee)
                                {
                                    // "File exists" and 550 replies come back when the folder is
                                    // already present, so only other errors are logged; the path
                                    // is extended either way.
                                    if (ee.Message.IndexOf("File exists") < 0 && ee.Message.IndexOf("550") < 0) Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ee);

                                }
                                ftp.RemotePath = ftp.RemotePath + "/" + s;
                            }
                        }
                        else
                        {
                            try
                            {
                                if (remoteDir.Trim().Length > 0)
                                {
                                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory: " + remoteDir);
                                    ftp.MakeDirectory(remoteDir);
                                }
                            }
                            catch (System.Exception ee)
                            { if (ee.Message.IndexOf("File exists") < 0 && ee.Message.IndexOf("550") < 0) Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ee); }
                            // For a file directly under DataPath remoteDir is empty, so no folder
                            // is made and only a slash is appended.
                            ftp.RemotePath = ftp.RemotePath + "/" + remoteDir;
                        }
                        ftp.RemoteFile = fFile.Name;
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Transfering file: " + fFile.Name);
                        ftp.Upload();
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Transfer complete.");
                    }
                catch (System.Exception e)
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
                }
                    // Runs after both success and a logged failure, so the next file's folders
                    // start again from the base path.
                    ftp.RemotePath = RemotePath;
                }

                
            }
            catch (System.Exception e)
            {
                // Only the message is logged here, unlike the per-file handler, which logs the
                // whole exception.
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e.Message);
            }
            finally
            {
                // Logoff errors are swallowed so a failed logon does not raise from the finally
                // block.
                if(ftp != null)
                    try { ftp.Logoff(); }
                    catch { }
            }

        }

        internal void SFTPUpload()
        {
            // A new component is created on every call and its events only write trace output.
            sftp = new SFTP();

            sftp.LicenseKey = "YOUR_SFTP_LICENSE_KEY";
            sftp.TransferMode = SFTP.TransferModes.Binary;
            // Blocking mode makes each call below wait for its result, which the sequential
            // connect, make-directory and put steps depend on.
            sftp.Blocking = true;
            sftp.ConnectedEvent += new SFTP.ConnectedDelegate(sftp_ConnectedEvent);
            sftp.DoneEvent += new SFTP.DoneDelegate(sftp_DoneEvent);
            sftp.StateChangedEvent += new SFTP.StateChangedDelegate(sftp_StateChangedEvent);
            sftp.DisconnectedEvent += new SFTP.DisconnectedDelegate(sftp_DisconnectedEvent);
            sftp.ProgressEvent += new SFTP.ProgressDelegate(sftp_ProgressEvent);

            // All connection, directory and upload work happens in ConnectToSFTP, which also
            // disconnects at the end.
            ConnectToSFTP();
        }
        private void ConnectToSFTP()
        {
            try
            {
                sftp.Timeout = 30000;

                sftp.Login = HTML_REPORT_USER;
                sftp.Password = HTML_REPORT_PASSWORD;
                sftp.Hostname = HTML_REPORT_SERVER;
                // As in FTPUpload, a zero port leaves the component's default in place.
                if (HTML_REPORT_PORT != 0) sftp.Port = HTML_REPORT_PORT;

                sftp.Connect();

                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieving temporary html files");
                HTML_FILES = new System.Collections.ArrayList();
                // The file list is built after Connect, so a failed connection skips it and the
                // outer catch logs the error.
                GetFiles(_data.DataPath);
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieval complete");

                try
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating remote path");
                    // Fails and is logged when the directory already exists or HTML_REPORT_DIR is
                    // null; uploading continues in both cases.
                    sftp.MakeDir(HTML_REPORT_DIR);
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Remote path created");
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Unable to create SFTP Path: " + ex.Message);
                }

                // Remembers folders already requested in this run so each is not created again for
                // every file it holds.
                ArrayList madeDirs = new ArrayList();
                foreach (System.IO.FileInfo fFile in HTML_FILES)
                {
                    string remoteDir = fFile.FullName.Replace(_data.DataPath, "");
                    remoteDir = remoteDir.Replace(fFile.Name, "");
                    if (remoteDir.EndsWith("\\"))
                        remoteDir = remoteDir.Remove(remoteDir.LastIndexOf("\\"), remoteDir.Length - remoteDir.LastIndexOf("\\"));
                    if (remoteDir.StartsWith("\\"))
                        remoteDir = remoteDir.Remove(0, 1);
                    remoteDir = remoteDir.Replace("\\", "/");
                    
                    if (remoteDir.Trim().Length > 0)
                    {
                        // This normalises the shared static setting itself: null becomes empty and
                        // a non-empty value gains a trailing slash, which later calls and
                        // instances see.
                        if (HTML_REPORT_DIR == null)
                            HTML_REPORT_DIR = "";
                        if (HTML_REPORT_DIR.Length > 0 && !HTML_REPORT_DIR.EndsWith("/"))
                            HTML_REPORT_DIR += "/";
                        remoteDir = remoteDir.Replace("//", "/");
                        if (!madeDirs.Contains(remoteDir))
                        {
                            try
                            {
                                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory: " + remoteDir);
                                // The whole relative path is tried in one call first; if that
                                // fails, the catch below creates it prefix by prefix.
                                sftp.MakeDir(HTML_REPORT_DIR + remoteDir);
                                madeDirs.Add(remoteDir);
                            }
                            catch (System.Exception)
                            {
                                // For "site1/img" under "reports/" this requests "reports/site1/"
                                // and then "reports/site1/img/", logging each failure without
                                // stopping.
                                string[] arrDir = remoteDir.Split('/');
                                ArrayList arrDirectories = new ArrayList();
                                foreach (string s in arrDir)
                                    if (s.Trim().Length > 0)
                                        arrDirectories.Add(s.Trim() + "/");

                                string sRemotePath = HTML_REPORT_DIR;
                                foreach (string element in arrDirectories)
                                {
                                    if (element.Length >= 2)
                                    {
                                        sRemotePath += element.Trim();

                                        if (!madeDirs.Contains(sRemotePath))
                                        {
                                            try
                                            {
                                                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory: " + sRemotePath);
                                                sftp.MakeDir(sRemotePath);
                                                madeDirs.Add(sRemotePath);
                                            }
                                            catch (System.Exception exx)
                                            {
                                                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, exx.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Uploads start only after every folder has been prepared, and a failed file is
                // logged and skipped without stopping the rest.
                foreach (FileInfo fFile in HTML_FILES)
                {
                    try
                    {
                        string s = fFile.FullName;

                        s = s.Replace(_data.DataPath, "");

                        s = s.Replace(@"\", "/");


                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Uploading file: " + s);
                        // The file keeps its path relative to the data path. For example,
                        // "site1\img\a.gif" becomes "<dir>/site1/img/a.gif".
                        sftp.PutFile(fFile.FullName, (String.IsNullOrEmpty(HTML_REPORT_DIR) ? "" : HTML_REPORT_DIR + "/") + s);
                    }
                    catch (System.Exception e)
                    {
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e.Message);
                    }
                }
            }
            catch (System.Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e.Message);
            }
            finally
            {
                try
                {
                    if (sftp != null)
                    {
                        // Disconnect errors are swallowed so they cannot hide an earlier logged
                        // failure.
                        sftp.Disconnect();
                    }
                }
                catch { }
            }
        }

        private void sftp_ProgressEvent(object Sender, SFTP.ProgressArgs Args)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Completed: " + Args.Position + "/" + Args.Length);
        }
        private void sftp_StateChangedEvent(object Sender, SFTP.StateChangedArgs Args)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "State changed to " + sftp.StateText(Args.NewState));
        }
        private void sftp_ConnectedEvent(object Sender, SFTP.ConnectedArgs Args)
        {
            // A null Error means the connection succeeded.
            if (Args.Error == null)
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected");
            else
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, Args.Error.Message);
        }
        private void sftp_DisconnectedEvent(object Sender, SFTP.ConnectedArgs Args)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Disconnected");
        }
        private void sftp_DoneEvent(object Sender, SFTP.DoneArgs Args)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Done");
        }
        
        /// <summary>
        /// Copies the report files to a local or network directory, keeping each file's folder
        /// relative to DataPath.
        /// </summary>
        internal void FileCopy()
        {
            try
            {
                HTML_FILES = new System.Collections.ArrayList();
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieving temporary html files");
                GetFiles(_data.DataPath);
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Retrieval complete");

                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Transfering temporary html files to remote share");
                String[] arrDirs = null;
                // A trailing backslash is cut first so splitting does not yield an empty last
                // segment.
                if (HTML_REPORT_DIR.EndsWith("\\"))
                {
                    string sSourceDir = HTML_REPORT_DIR.Remove(HTML_REPORT_DIR.LastIndexOf("\\"), HTML_REPORT_DIR.Length - HTML_REPORT_DIR.LastIndexOf("\\"));
                    arrDirs = sSourceDir.Split('\\');
                }
                else
                {
                    arrDirs = HTML_REPORT_DIR.Split('\\');
                }

                string tmpRemotePath = "";
                //If the share path doesnt start with \\, try and create
                if (!HTML_REPORT_DIR.StartsWith(@"\\"))
                {
                    // Each prefix is built in turn and created if missing; for example
                    // "D:\reports\web" checks "D:\", then "D:\reports\", then "D:\reports\web\".
                    foreach (string s in arrDirs)
                    {
                        tmpRemotePath += s + @"\";
                        if (s!= @"\" && s!= "" && !System.IO.Directory.Exists(tmpRemotePath))
                        {
                            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating directory " + tmpRemotePath);
                            System.IO.Directory.CreateDirectory(tmpRemotePath);
                        }
                    }
                }


                //Check the target directory is available to be written to
                if (System.IO.Directory.Exists(HTML_REPORT_DIR))
                {
                    try
                    {
                        foreach (System.IO.FileInfo fFile in HTML_FILES)
                        {
                            //Create Target Directory
                            string strSourceDir = fFile.FullName.Replace(_data.DataPath, "");
                            // Leaves the folder relative to DataPath with its trailing backslash,
                            // for example "site1\img\", which is appended to the target directory.
                            strSourceDir = strSourceDir.Replace(fFile.Name, "");
                            string strTargetPath = HTML_REPORT_DIR + @"\" + strSourceDir;
                            bool bDirExists = false;
                            if (!System.IO.Directory.Exists(strTargetPath))
                            {
                                try
                                {
                                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Creating remote directory " + strTargetPath);
                                    System.IO.Directory.CreateDirectory(strTargetPath);
                                    bDirExists = true;
                                }
                                catch (System.Exception ee)
                                {
                                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ee);
                                }
                            }
                            else
                                bDirExists = true;

                            // A file is copied only when its target folder exists or was just
                            // created; if creating it failed, the file is skipped after the error
                            // is logged.
                            if (bDirExists)
                            {

                                // Copy the source file to the destination directory
                                try
                                {
                                    if (fFile.Name.ToUpper() == "THUMBS.DB")
                                        continue;

                                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Copying file " + fFile.Name);
                                    // Existing files at the target are overwritten.
                                    System.IO.File.Copy(fFile.FullName, strTargetPath + @"\" + fFile.Name, true);
                                }
                                catch (System.Exception ex)
                                {
                                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
                                }
                            }
                        }
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Transfer complete");
                    }
                    catch (System.Exception ex)
                    {
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
                    }
                }
                else
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Could not find remote path");
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, ex);

            }
        }

        internal bool CleanUp()
        {
            // alMachines is reset on every call, including the early return when _data is null.
            alMachines = new ArrayList();
            // A flat-file request (59) builds no web report, so it has nothing to clean.
            if (_data == null) return true;
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Cleaning temporary files");
            bool bResult = false;
            try
            {
                // Removes every subfolder of DataPath except the images folder; the match assumes
                // DataPath ends with a separator, as "C:\data\" + "images" equals the listed
                // "C:\data\images". If DataPath is missing, this call throws, so the method logs
                // the error and returns false.
                string[] sSites = Directory.GetDirectories(_data.DataPath);
                foreach (string strPath in sSites)
                    if (strPath != _data.DataPath + "images")
                        Directory.Delete(strPath, true);

                // Recreates the staging folders in case they are absent before the resource files
                // are copied back.
                if (!Directory.Exists(_data.DataPath))
                    Directory.CreateDirectory(_data.DataPath);
                if (!Directory.Exists(_data.DataPath + "images"))
                {
                    Directory.CreateDirectory(_data.DataPath + "images");
                }

                //Copy the resources files again
                iQNetScanServicePlugin.ResourceFileCheck();

                // Set only when every step succeeded, so a caught exception makes the method
                // return false.
                bResult = true;
            }
            catch (System.Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Clean up completed");
            return bResult;
        }

        internal void GetFiles(string strPath)
        {
            try
            {
                // A missing folder is not an error; nothing is added.
                if (!Directory.Exists(strPath)) return;
                DirectoryInfo dir = new DirectoryInfo(strPath);
                System.IO.FileInfo[] files = dir.GetFiles();
                foreach (System.IO.FileInfo fFile in files)
                {
                    // Only jpg, gif, html and js files are collected, compared case-insensitively
                    // by extension.
                    if (fFile.Extension.ToUpper().EndsWith(".JPG") |
                        fFile.Extension.ToUpper().EndsWith(".GIF") ||
                        fFile.Extension.ToUpper().EndsWith(".HTML") ||
                        fFile.Extension.ToUpper().EndsWith(".JS")
                        )
                        HTML_FILES.Add(fFile);
                }
                files = null;
                // Recurses depth-first into subfolders after this folder's files, so parent files
                // come before their children's in HTML_FILES.
                DirectoryInfo[] directories = dir.GetDirectories();
                foreach (DirectoryInfo directory in directories)
                    GetFiles(directory.FullName);
            }
            catch (System.Exception e)
            {
                // An error stops the walk of this folder and its subfolders only; the files
                // already added stay in the list.
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
        }

        internal void CreateWebReports(solvoDor.iQNetScan.Scan objScan, bool Alert)
        {
            try
            {
                // ExportCompleted is signalled only when report creation returned without an
                // exception.
                CreateWebReports(objScan);
                ClientListeners.ExportCompleted();
            }
            catch (Exception ex)
            {
                // Logged with Trace.WriteLine, so this message is written regardless of the
                // logging switch level.
                Trace.WriteLine("Exception thrown when creating web reports, " + ex.Message);
            }
        }
    }
}
