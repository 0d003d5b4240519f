/*
 * Plugs a network file-scanning tool into the host iQNetScan GUI. The iQFileScan class supplies
 * sidebar images, the caption and the licence state, and swaps named page controls into its
 * details panel. ServiceCommunications carries every request to the scan service. Each service
 * call opens its own TCP connection, sends a fixed integer and a plugin selector string, then a
 * Command byte with arguments; most calls then read a Response byte and its payload before
 * closing. On first selection the plugin fetches database settings from the service, creates the
 * database and starts the UDP listener, and a change of site ID rebuilds the page controls.
 */
using System;
using System.Net.Sockets;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Collections;
using System.Timers;

using solvoDor.iQNetScan.GUI;


namespace solvoDor.iQFileScan
{
    /// <summary>
    /// Plugin that scans the network for files and file types.
    /// </summary>
    public class iQFileScan : solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase, solvoDor.iQNetScan.GUI.iQNSApplicationPluginLicensed
    {
        // settings for the trace output
        static TraceSwitch  m_switchLogging = new TraceSwitch("LogTrace","Indicating the level of program logging");

        // the forms used for the plugin
        private frmPictures m_frmPics = new frmPictures();

        // navigation control
        private ucNavigation m_ucNavigation;

        // the controls used
        internal ucSetupScan m_ucSetupScan;
        /// <summary>
        /// Each page control below is created by InitControls with this plugin passed in, and
        /// Display picks one of them by its name string to show in the details panel.
        /// </summary>
        internal ucSetupNameLocation m_ucSetupNameLocation;
        internal ucSetupFilters m_ucSetupFilters;
        internal ucSetupAlerts m_ucSetupAlerts;
        internal ucResults m_ucResults;
        internal ucScanReport m_ucScanReport;
        internal ucScanSummary m_ucScanSummary;
        internal ucPrepareReport m_ucPrepareReport;
        internal ucTemplate m_ucTemplate;
        internal ucWelcome m_ucWelcome;

        // indication if the plugin has initialised
        private bool m_Initialised = false;

        // details control for the plugin
        private ucDetails m_ucDetails = new ucDetails();
        /// <summary>
        /// Site ID the page controls were last built for. It starts at -1 and is set by
        /// InitControls, and PluginSelected rebuilds the controls whenever SiteID differs from it.
        /// Being static, it is shared by every instance of this class.
        /// </summary>
        private static long m_LastSiteID = -1;

        // the database handling class
        internal iQFileScanAppDatabase m_db = new iQFileScanAppDatabase();

        // the version number of the plugin
        private Version m_ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        // for licensing
        Activation.LicenseType m_licenseType = Activation.LicenseType.Unlicensed;
        /// <summary>
        /// Refreshes m_licenseType from the service and returns whether the service answered with a
        /// licence. The other licence values only fill the out parameters and are dropped. When the
        /// lookup fails before any data is read, ServiceCommunications.GetLicense has already reset
        /// the type to Unlicensed.
        /// </summary>
        private bool GetLicense()
        {
            // These locals only receive out values that this method does not use.
            string Email;
            string CDKEY;
            DateTime Expiration;
            string strIPRange;
            int ProductLimit;
            int ProductLimitDays;
            string strProxyServer;
            string strProxyPort;
            string strProxyUser;
            string strProxyPass;

            // Passing m_licenseType as an out argument writes the cached type directly, so it is
            // overwritten even when the call returns false.
            return ServiceCommunications.GetLicense(out Email, 
                                                    out CDKEY, 
                                                    out m_licenseType, 
                                                    out strIPRange, 
                                                    out Expiration, 
                                                    out ProductLimit, 
                                                    out ProductLimitDays, 
                                                    out strProxyServer, 
                                                    out strProxyPort,
                                                    out strProxyUser, 
                                                    out strProxyPass);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public iQFileScan()
        {
        }

        /// <summary>
        /// Builds the page controls only; creating the database and starting the UDP listener wait
        /// until the first PluginSelected.
        /// </summary>
        public override void Constructor()
        {
            InitControls();
        }

        /// <summary>
        /// Creates a fresh set of navigation and page controls, each bound to this plugin, shows
        /// the plugin version and records the site these controls belong to. PluginSelected calls
        /// it again on a site change, so every page is replaced with a new instance rather than
        /// reset. For version 2.5 the label reads 2.05, because the minor number is padded to two
        /// digits.
        /// </summary>
        private void InitControls()
        {

            // create instances of navigation and detail forms
            m_ucNavigation = new ucNavigation(this);

            // initialise the user controls
            m_ucSetupScan = new ucSetupScan(this);
            m_ucSetupNameLocation = new ucSetupNameLocation(this);
            m_ucSetupFilters = new ucSetupFilters(this);
            m_ucSetupAlerts = new ucSetupAlerts(this);
            m_ucResults = new ucResults(this);
            m_ucScanReport = new ucScanReport(this);
            m_ucScanSummary = new ucScanSummary(this);
            m_ucPrepareReport = new ucPrepareReport(this);
            m_ucTemplate = new ucTemplate(this);
            m_ucWelcome = new ucWelcome(this);

            // Display version
            m_ucDetails.lblVersion.Text = string.Format("{0}.{1:00}", m_ver.Major, m_ver.Minor);
            // Recording the site after the controls are built stops PluginSelected from rebuilding
            // them again until SiteID changes.
            m_LastSiteID = SiteID;
        }


        /// <summary>
        /// Exposes the shared trace switch so ServiceCommunications and other code can test
        /// TraceError, TraceWarning or TraceVerbose before writing trace output.
        /// </summary>
        internal static System.Diagnostics.TraceSwitch LogTrace
        {
            get
            {
                return m_switchLogging;
            }
        }

        #region "Functions for the sidebar controller"

        /// <summary>
        /// Function to return a 16x16 image for display in the sidebar
        /// </summary>
        /// <returns>16x16 image for display in sidebar</returns>
        public override Image Get16x16Image()
        {
            // All sidebar images come from picture boxes on the frmPictures instance held in
            // m_frmPics.
            return m_frmPics.pic16x16.Image;
        }

        /// <summary>
        /// Function to return a 32x32 image for display in the sidebar
        /// </summary>
        /// <returns>32x32 image for display in sidebar</returns>
        public override Image Get32x32Image()
        {
            return m_frmPics.pic32x32.Image;
        }

        /// <summary>
        /// Function to return a 32x32 image for display in the sidebar
        /// </summary>
        /// <returns>32x32 image for display in sidebar</returns>
        public override Image Get32x32ImageDisabled()
        {
            return m_frmPics.pic32x32Disabled.Image;
        }

        /// <summary>
        /// Function to return a 32x32 image for display in the sidebar
        /// </summary>
        /// <returns>32x32 image for display in sidebar</returns>
        public override Image Get32x32ImageMouseOver()
        {
            return m_frmPics.pic32x32MouseOver.Image;
        }

        /// <summary>
        /// Function to return a 32x32 image for display in the sidebar
        /// </summary>
        /// <returns>32x32 image for display in sidebar</returns>
        public override Image Get32x32ImageMouseDown()
        {
            return m_frmPics.pic32x32MouseDown.Image;
        }

        /// <summary>
        /// Function to return the caption that is to be displayed in the sidebar as part of this plugin
        /// </summary>
        /// <returns>Caption for plugin</returns>
        public override string GetCaption()
        {
            // The caption is fixed. Because the && short-circuits, the service is contacted only
            // while the cached type is Unlicensed; a failed lookup is logged and the caption is
            // returned regardless.
            string strCaption = "iQFileScan";

            // we need to determine if the plugin is licensed
            if ((m_licenseType == Activation.LicenseType.Unlicensed) && (!GetLicense()))
                Trace.WriteLineIf(LogTrace.TraceError, "Unable to retrieve license information from service");

            return strCaption;
        }

        /// <summary>
        /// Function to return the tooltip that is to be displayed in the sidebar as part of this plugin
        /// </summary>
        /// <returns>Tooltip for plugin</returns>
        public override string GetDescription()
        {
            return "Scans the network for the existance of diffent files and file types.";
        }

        /// <summary>
        /// Function to return the details control to be displayed when this plugin is selected
        /// </summary>
        /// <returns>Details control to be displayed when the plugin is selected</returns>
        public override Control GetDetailsControl()
        {
            // The same details control instance is returned every time, and Display swaps pages
            // inside its panMain.
            return m_ucDetails;
        }

        /// <summary>
        /// Function to return the navigation control to be displayed when this plugin is selected
        /// </summary>
        /// <returns>Navigation control to be displayed when this plugin is selected</returns>
        public override Control GetNavigationControl()
        {
            // InitControls replaces the navigation control, so after a site change the host
            // receives a new instance here.
            return m_ucNavigation; 
        }

        /// <summary>
        /// Function that is called when this plugin becomes deselected
        /// </summary>
        public override void PluginDeselected()
        {
            Trace.WriteLineIf(LogTrace.TraceVerbose, "iQFilescan Plug-In Deselected");
        }

        /// <summary>
        /// Function called when this plugin becomes selected
        /// </summary>
        public override void PluginSelected()
        {
            Trace.WriteLineIf(LogTrace.TraceVerbose, "iQFilescan Plug-In Selected");

            // Database creation and the listener start happen once per instance, on the first
            // selection.
            if (!m_Initialised)
                Initialise();

            // if the site id has changed, we need to reinitialise
            if (SiteID != m_LastSiteID)
                InitControls();

            // Every selection ends on the Welcome page, whichever page was showing before.
            Reload();
        }

        /// <summary>
        /// Is this plugin licensed? Used to determine if the plugin is selectable or not
        /// </summary>
        /// <returns>True if the plugin is licensed, othewise false</returns>
        public bool IsLicensed()
        {

            // The service is asked only while the cached type is Unlicensed. Once any other type
            // is cached, later calls decide from the cache without a connection. For example, a
            // failed lookup leaves Unlicensed, so the switch returns false.
            if ((m_licenseType == Activation.LicenseType.Unlicensed) && (!GetLicense()))
                Trace.WriteLineIf(LogTrace.TraceError, "Unable to retrieve license information from service");

            // Seven types count as unlicensed, Demo among them. Any other LicenseType value makes
            // the plugin selectable.
            switch (m_licenseType)
            {
                case Activation.LicenseType.Unlicensed:
                case Activation.LicenseType.Expired:
                case Activation.LicenseType.Demo:
                case Activation.LicenseType.Invalid:
                case Activation.LicenseType.NotCustomer:
                case Activation.LicenseType.DemoExpired:
                case Activation.LicenseType.OverActivated:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Stops the UDP listener that Initialise started.
        /// </summary>
        public void UnloadPlugin()
        {
            UDPListener.StopListener();
        }
        #endregion


        #region "Interaction from User interface"
        /// <summary>
        /// Fixed product name used for licensing, separate from the sidebar caption returned by
        /// GetCaption.
        /// </summary>
        public string GetLicenseCaption()
        {
            return "iQFileScan 2";
        }

        /// <summary>
        /// Passes the licence and proxy details to the service in one SetLicense request.
        /// m_licenseType is not changed here, so the cached type changes only on a later GetLicense
        /// or GetLicenseDetails.
        /// </summary>
        public void SaveLicense(string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword)
        {
            ServiceCommunications.SetLicense(Email, CDKey, ActivationCode, ProxyServer, ProxyPort, ProxyUser, ProxyPassword); 
        }

        /// <summary>
        /// ServiceCommunications caches the installation ID after its first successful read.
        /// </summary>
        public string GetInstallationID()
        {
            return ServiceCommunications.GetInstallationID();
        }

        /// <summary>
        /// Returns the same assembly version as m_ver, read again on each call.
        /// </summary>
        public Version GetVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Null when the service cannot be reached, replies unexpectedly or the read fails.
        /// </summary>
        public Version GetServiceVersion()
        {
            return ServiceCommunications.GetServiceVersion();
        }

        /// <summary>
        /// Function to retrieve licensing details from the scan engine
        /// </summary>
        public void GetLicenseDetails(out byte LicenseType, out DateTime Expiration, out int ProductLimit, out int ProductLimitDays)
        {
            // These locals take licence values that are not handed back to the caller.
            string Email;
            string CDKey;
            string ActivationCode;
            string strProxyServer;
            string strProxyPort;
            string strProxyUser;
            string strProxyPass;

            // Unlike GetLicense, this ignores the success flag. When nothing could be read, the
            // caller receives the defaults set by ServiceCommunications.GetLicense: Unlicensed,
            // DateTime.MinValue and zero limits. m_licenseType is overwritten either way.
            ServiceCommunications.GetLicense(out Email, 
                                             out CDKey, 
                                             out m_licenseType, 
                                             out ActivationCode, 
                                             out Expiration, 
                                             out ProductLimit, 
                                             out ProductLimitDays, 
                                             out strProxyServer, 
                                             out strProxyPort,
                                             out strProxyUser, 
                                             out strProxyPass);
    
            // The enum is narrowed to a byte for the caller, the same single-byte form in which
            // the service sends it.
            LicenseType = (byte)m_licenseType;

        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Shows the named page and always reloads it.
        /// </summary>
        internal void Display(string control)
        {
            Display(control, true);
        }

        /// <summary>
        /// Swaps the named page into the details panel. Names are matched exactly and
        /// case-sensitively by the switch. An unknown name is logged and leaves the current page
        /// untouched.
        /// </summary>
        internal void Display(string control, bool reload)
        {
            // Every page is handled through the FileScanPage type, whose Reload is called at the
            // end when requested.
            FileScanPage ucPage = null;

            // determine the control to be displayed
            switch (control)
            {
                // Each case string maps to exactly one page field, so callers must pass these
                // exact names.
                case "ScanSummary" :
                    ucPage = m_ucScanSummary;
                    break;
                case "SetupScan" :
                    ucPage = m_ucSetupScan;
                    break;
                case "SetupNameLocation" :
                    ucPage = m_ucSetupNameLocation;
                    break;
                case "SetupFilters" :
                    ucPage = m_ucSetupFilters;
                    break;
                case "SetupAlerts" :
                    ucPage = m_ucSetupAlerts;
                    break;
                case "Results" :
                    ucPage = m_ucResults;
                    break;
                case "ScanReport" :
                    ucPage = m_ucScanReport;
                    break;
                case "PrepareReport" :
                    ucPage = m_ucPrepareReport;
                    break;
                case "Template" :
                    ucPage = m_ucTemplate;
                    break;
                case "Welcome" :
                    ucPage = m_ucWelcome;
                    break;
                // Returning before the panel is touched keeps the current page on screen and
                // avoids calling Reload on a null page.
                default :
                    Trace.WriteLineIf(LogTrace.TraceError, "[iQFileScan] Trying to display unknown control : " + control);
                    return;
            }

            // transfer the focus away from the navigation control
            m_ucNavigation.Focus();

            // hide the panel while we work with it
            m_ucDetails.panMain.Visible = false;

            // remove the control that is in the panel
            while (m_ucDetails.panMain.Controls.Count > 0)
                m_ucDetails.panMain.Controls.RemoveAt(0);

            // add the new selected control
            m_ucDetails.panMain.Controls.Add(ucPage);
            // The loop above empties the panel by removing index 0 until no controls remain, so
            // the page just added is the only child at index 0. Docking it with Fill makes it take
            // the whole panel before the panel is shown again.
            m_ucDetails.panMain.Controls[0].Dock = DockStyle.Fill;

            // bring the panel to the front
            m_ucDetails.panMain.Visible = true;

            // reload the control
            if (reload) 
                ucPage.Reload();
        }

        /// <summary>
        /// One-time setup on first selection. It asks the service for database settings and passes
        /// them to m_db.CreateDatabase with the fifth entry decrypted, then starts the UDP listener
        /// with this plugin. It reads entries 0 to 4, so it needs the full list that
        /// GetDatabaseConnection fills only when the service replies with DatabaseConnection.
        /// </summary>
        private void Initialise()
        {
            ArrayList databaseSettings = ServiceCommunications.GetDatabaseConnection();

            // make sure the database is there for us to use
            m_db.CreateDatabase((string)databaseSettings[0], (string)databaseSettings[1], 
                (string)databaseSettings[2], (string)databaseSettings[3], 
                Encryption.Decrypt((string)databaseSettings[4]));

            //start the UDP Listener
            UDPListener.StartListener(this);

            // The flag is set only after both steps return. If either step throws, the flag stays
            // false and the next PluginSelected tries again.
            m_Initialised = true;
        }

        /// <summary>
        /// Reads the current site from the host's MainForm through ShowForms.SiteID on every
        /// access, with no caching. InitControls, PluginSelected and DeleteFile all read it.
        /// </summary>
        internal static long SiteID
        {
            get
            {
                // use the main form to determine the site
                return ((ShowForms)MainForm).SiteID();
            }
        }

        /// <summary>
        /// Display is called with reload on, so the welcome page's own Reload also runs.
        /// </summary>
        private void Reload()
        {
            // make sure that the welcome control is displayed
            Display("Welcome");
        }
        #endregion
    }

    /// <summary>
    /// Handles the communication with the scan service.
    /// </summary>
    class ServiceCommunications
    {
        /// <summary>
        /// One TCP session to the scan service, with a binary reader and writer over the client's
        /// single stream. Callers write a Command byte and arguments through m_writer, read a
        /// Response byte and payload through m_reader, and must call Close when done.
        /// </summary>
        private class ServiceConnection
        {
            internal TcpClient m_tcp;
            internal NetworkStream m_stream;
            internal BinaryReader m_reader;
            internal BinaryWriter m_writer;

            /// <summary>
            /// Connects to the host and port configured on the plugin base class, then sends the
            /// handshake: a 32-bit integer and a string naming the server plugin, flushed before
            /// returning. Connection errors are logged here and never rethrown.
            /// </summary>
            internal static ServiceConnection GetConnection()
            {
                ServiceConnection ServiceConn = null;

                try
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFileScan] Connecting to service on " + iQNetScanApplicationPluginBase.ServiceHost + ":" + iQNetScanApplicationPluginBase.ServicePort);
                    TcpClient tcp = new TcpClient(iQNetScanApplicationPluginBase.ServiceHost, iQNetScanApplicationPluginBase.ServicePort);
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFileScan] Connected");
    
                    ServiceConn = new ServiceConnection(tcp);
    
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFileScan] Send magic number");
                    // Fixed handshake integer, written as four little-endian bytes by BinaryWriter
                    // ahead of the selector string.
                    ServiceConn.m_writer.Write(-854818904);
    
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFileScan] Requesting iQFileScan Plugin");
                    // BinaryWriter sends the string with a length prefix, so the service can read
                    // it back as one string.
                    ServiceConn.m_writer.Write("iQFileScanServer:iQFileScanServer");
                    // Flush pushes the handshake onto the socket before any command is written.
                    ServiceConn.m_writer.Flush();
                }
                catch (SocketException exc)
                {
                    // ErrorCode holds the Winsock code: 10060 is a timeout and 10061 a refused
                    // connection. Both get a readable message, and any other code logs the full
                    // exception.
                    switch (exc.ErrorCode)
                    {
                        case 10060 :
                            Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,"[iQFileScan] Attempt to connect to the service timed out, please make sure the service computer is turned on and running");
                            break;
                        case 10061 :
                            Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,"[iQFileScan] Attempt to connect to the service was refused, please make sure the service is running");
                            break;
                        default :
                            Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
                            break;
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
                }
    
                // Null when the TcpClient could not be created.
                return ServiceConn;
            }
    
            /// <summary>
            /// The reader and writer share the client's one network stream, so requests and replies
            /// alternate on it.
            /// </summary>
            internal ServiceConnection(TcpClient tcp)
            {
                m_tcp = tcp;
                m_stream = tcp.GetStream();
                m_reader = new BinaryReader(m_stream);
                m_writer = new BinaryWriter(m_stream);
            }

            /// <summary>
            /// Closing the TcpClient releases the socket. The reader and writer are not closed
            /// separately, and an error here is only logged.
            /// </summary>
            internal void Close()
            {
                try
                {
                    m_tcp.Close();
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
                }
            }
        }



        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private ServiceCommunications()
        {
        }

        /// <summary>
        /// Asks the service to verify a password. Returns 0 when accepted, and 2 when rejected or
        /// when the reply is not PasswordResult. Returns 1 when no connection exists or an
        /// exception occurs, since result starts at 1 and is not changed on those paths.
        /// </summary>
        internal static int CheckPassword(string Password)
        {
            int result = 1;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            try 
            {
                if (ServiceConn == null)
                    return 1;

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking Password...");
                ServiceConn.m_writer.Write((byte)Command.CheckPassword);
                StringBuilder cmdstr = new StringBuilder(32);
                // The password passes through Encryption.Encrypt, its ASCII bytes are hashed with
                // MD5, and the 16-byte hash is sent as 32 uppercase hex digits; a byte 0x0A
                // becomes "0A".
                byte[] hashstr = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(Password)));
                foreach (byte b in hashstr)
                    cmdstr.Append(string.Format("{0:X2}", b));
                ServiceConn.m_writer.Write(cmdstr.ToString());
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                // ReadByte waits until the service replies. A closed connection throws, the
                // exception is logged and the method returns 1.
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.PasswordResult) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return 2;
                }

                // Only a PasswordResult reply carrying true gives 0.
                bool success = ServiceConn.m_reader.ReadBoolean();
                if (!success)
                    result = 2;
                else
                    result = 0;
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                // This runs on every path, including the early returns inside try, so each
                // connection is closed.
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Sends the old and then the new password after the ChangePassword command, each hashed
        /// exactly as in CheckPassword. Returns the service's flag, or false on no connection, an
        /// unexpected reply or any exception.
        /// </summary>
        internal static bool ChangePassword(string OldPassword, string NewPassword)
        {
            bool result = false;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            try 
            {
                if (ServiceConn == null)
                    return false;

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Changing Password...");
                ServiceConn.m_writer.Write((byte)Command.ChangePassword);

                // send the old password
                StringBuilder cmdstr = new StringBuilder(32);
                byte[] hashstr = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(OldPassword)));
                foreach (byte b in hashstr)
                    cmdstr.Append(string.Format("{0:X2}", b));
                ServiceConn.m_writer.Write(cmdstr.ToString());

                // send the new password
                cmdstr = new StringBuilder(32);
                // A fresh StringBuilder keeps the second hash from being appended to the first.
                hashstr = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(NewPassword)));
                foreach (byte b in hashstr)
                    cmdstr.Append(string.Format("{0:X2}", b));
                ServiceConn.m_writer.Write(cmdstr.ToString());

                // One flush after both values sends the whole request at once.
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.ChangePasswordResult) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return false;
                }

                result = (bool)ServiceConn.m_reader.ReadBoolean();
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Sends the scan ID after the CancelScan command and returns the service's flag, or false
        /// on no connection, an unexpected reply or an exception.
        /// </summary>
        internal static bool CancelScan(long ScanID)
        {
            bool result = false;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                if (ServiceConn == null)
                    return false;

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Cancelling Scan...");
                ServiceConn.m_writer.Write((byte)Command.CancelScan);
                // ScanID is a long, so BinaryWriter sends eight bytes.
                ServiceConn.m_writer.Write(ScanID);
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.CancelScanResult) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return false;
                }
    
                result = (bool)ServiceConn.m_reader.ReadBoolean();
        
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }


        /// <summary>
        /// Returns the five strings of the service's database settings in the order received. The
        /// list stays empty on an unexpected reply or an exception. Initialise passes entries 0 to
        /// 3 unchanged and the fifth through Encryption.Decrypt.
        /// </summary>
        internal static ArrayList GetDatabaseConnection()
        {
            ArrayList ReturnArgs = new ArrayList();
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Requesting Database Settings...");
                ServiceConn.m_writer.Write((byte)Command.GetDatabaseConnection);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.DatabaseConnection) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return ReturnArgs;
                }

                // The reads follow the order in which the service writes the settings, and all
                // five are added before the list is returned.
                ReturnArgs.Add(ServiceConn.m_reader.ReadString());
                ReturnArgs.Add(ServiceConn.m_reader.ReadString());
                ReturnArgs.Add(ServiceConn.m_reader.ReadString());
                ReturnArgs.Add(ServiceConn.m_reader.ReadString());
                ReturnArgs.Add(ServiceConn.m_reader.ReadString());
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return ReturnArgs;
        }

        /// <summary>
        /// Writes the type and four parameters as length-prefixed strings after the command.
        /// Returns the service's saved flag, or false on an unexpected reply or an exception.
        /// </summary>
        internal static bool SetDatabaseConnection(string Type, string Param1, string Param2, string Param3, string Param4)
        {
            bool result = false;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Saving Database Settings...");
                ServiceConn.m_writer.Write((byte)Command.SetDatabaseConnection);
                ServiceConn.m_writer.Write(Type);
                ServiceConn.m_writer.Write(Param1);
                ServiceConn.m_writer.Write(Param2);
                ServiceConn.m_writer.Write(Param3);
                ServiceConn.m_writer.Write(Param4);
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.DatabaseConnectionSaved) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return false;
                }

                result = (bool)ServiceConn.m_reader.ReadBoolean();
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Returns the service's four-part version, or null on an unexpected reply or an exception.
        /// </summary>
        internal static Version GetServiceVersion()
        {
            Version ver = null;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Requesting Version...");
                ServiceConn.m_writer.Write((byte)Command.GetVersion);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.Version) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return ver;
                }

                // C# evaluates arguments left to right, so the four integers map in order to
                // major, minor, build and revision; a reply of 3, 1, 0, 12 gives 3.1.0.12. A
                // negative part makes the Version constructor throw, which is logged, and null is
                // returned.
                ver = new Version(ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32(), 
                                  ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32());
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return ver;
        }

        /// <summary>
        /// Reads the licence of the service: false when the service could not be asked.
        /// </summary>
        internal static bool GetLicense(out string Email, out string CDKey, out Activation.LicenseType LicenseType, out string ActivationCode,
                                        out DateTime Expiration, out int ProductLimit, out int ProductLimitDays, out string ProxyServer,
                                        out string ProxyPort, out string ProxyUser, out string ProxyPassword)
        {
            // The outs get defaults before connecting, so a failed connection or an unexpected
            // reply returns Unlicensed, DateTime.MinValue, zero limits and empty strings. An
            // exception partway through the reads keeps any values already read.
            bool result = false;
            Email = CDKey = ActivationCode = ProxyServer = ProxyPort = ProxyUser = ProxyPassword = "";
            LicenseType = Activation.LicenseType.Unlicensed;
            Expiration = DateTime.MinValue;
            ProductLimit = ProductLimitDays = 0;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            try 
            {
                if (ServiceConn == null)
                    return false;

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Requesting License...");
                ServiceConn.m_writer.Write((byte)Command.GetLicense);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.License) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return false;
                }

                Email = ServiceConn.m_reader.ReadString();
                CDKey = ServiceConn.m_reader.ReadString();
                // The licence type arrives as one byte and is cast straight to
                // Activation.LicenseType.
                LicenseType = (Activation.LicenseType)ServiceConn.m_reader.ReadByte();
                ActivationCode = ServiceConn.m_reader.ReadString();
                // Six integers in DateTime constructor order: year, month, day, hour, minute,
                // second. An impossible combination, such as month 13, throws; the exception is
                // logged and the method returns false.
                Expiration = new DateTime(ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32(),
                                          ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32(), ServiceConn.m_reader.ReadInt32());
                ProductLimit = ServiceConn.m_reader.ReadInt32();
                ProductLimitDays = ServiceConn.m_reader.ReadInt32();
                ProxyServer = ServiceConn.m_reader.ReadString();
                ProxyPort = ServiceConn.m_reader.ReadString();
                ProxyUser = ServiceConn.m_reader.ReadString();
                ProxyPassword = ServiceConn.m_reader.ReadString();
                // Becomes true only after every field has been read.
                result = true;
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Cached installation ID shared by all callers; it stays null until the first successful
        /// read.
        /// </summary>
        static string m_strInstallationID = null;

        /// <summary>
        /// Once the ID is cached, it is returned without contacting the service. Until the service
        /// answers, each call reconnects and returns null.
        /// </summary>
        internal static string GetInstallationID()
        {
            if (m_strInstallationID != null)
                return m_strInstallationID;

            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Requesting Installation ID...");
                ServiceConn.m_writer.Write((byte)Command.GetInstallationID);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.InstallationID) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return m_strInstallationID;
                }

                m_strInstallationID = ServiceConn.m_reader.ReadString();
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return m_strInstallationID;
        }

        /// <summary>
        /// Writes the seven strings in parameter order after the command. Returns the service's
        /// LicenseSaved flag, or false on an unexpected reply or an exception.
        /// </summary>
        internal static bool SetLicense(string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword)
        {
            bool result = false;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Saving License...");
                ServiceConn.m_writer.Write((byte)Command.SetLicense);
                ServiceConn.m_writer.Write(Email);
                ServiceConn.m_writer.Write(CDKey);
                ServiceConn.m_writer.Write(ActivationCode);
                ServiceConn.m_writer.Write(ProxyServer);
                ServiceConn.m_writer.Write(ProxyPort);
                ServiceConn.m_writer.Write(ProxyUser);
                ServiceConn.m_writer.Write(ProxyPassword);
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.LicenseSaved) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return false;
                }

                result = (bool)ServiceConn.m_reader.ReadBoolean();
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
    
            return result;
        }

        /// <summary>
        /// Reads words until an empty string arrives; that string ends the list and is not added.
        /// On an unexpected reply the list is empty, and on an exception it keeps the words read so
        /// far.
        /// </summary>
        internal static ArrayList GetBadWordList()
        {
            ArrayList alBadWords = new ArrayList();
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Getting Bad Word List from Service");

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Sending Request");
                ServiceConn.m_writer.Write((byte)Command.GetBadWordList);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Checking Response");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.BadWordList) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return alBadWords;
                }

                string strWord = ServiceConn.m_reader.ReadString();
                while (strWord != "")
                {
                    alBadWords.Add(strWord);
                    strWord = ServiceConn.m_reader.ReadString();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }

            return alBadWords;
        }


        /// <summary>
        /// Asks the service to delete a file on the given domain and machine, sending the local
        /// path, the current user name and the current site ID. Returns the service's flag, or
        /// false on an unexpected reply or an exception.
        /// </summary>
        internal static bool DeleteFile(string domain, string machine, string localpath)
        {
            // alBadWords holds the delete result that is returned at the end.
            bool alBadWords = false;
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Deleting File " + localpath + " from " + machine);

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Sending Request");
                ServiceConn.m_writer.Write((byte)Command.DeleteFile);
                ServiceConn.m_writer.Write(domain);
                ServiceConn.m_writer.Write(machine);
                ServiceConn.m_writer.Write(localpath);
                // System.Environment.UserName is the name of the user running this process.
                ServiceConn.m_writer.Write(System.Environment.UserName);
                // SiteID is read from the main form at this moment and sent as an eight-byte long.
                ServiceConn.m_writer.Write(iQFileScan.SiteID);
                ServiceConn.m_writer.Flush();
                
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "[iQFilescan] Checking Response");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.DeleteFile)
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceWarning, "Unexpected response from server");
                    return alBadWords;
                }

                alBadWords = ServiceConn.m_reader.ReadBoolean();
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }

            return alBadWords;
        }



        // Server to Client connection
        internal static void RegisterListener(int Port)
        {
            // Registers the given port with the service and returns quietly if no connection could
            // be made. An unexpected reply is only traced at verbose level, and callers receive no
            // result.
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();
            if (ServiceConn == null)
                return;

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Registering Client Listener...");
                ServiceConn.m_writer.Write((byte)Command.RegisterClient);
                ServiceConn.m_writer.Write(Port);
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
                Response response = (Response)ServiceConn.m_reader.ReadByte();
                if (response != Response.RegisterClient) 
                {
                    Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Unexpected response from server");
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
        }

        /// <summary>
        /// Sends the unregister command and port, then closes right after the flush without reading
        /// any reply; callers receive no result.
        /// </summary>
        internal static void UnregisterListener(int Port)
        {
            ServiceConnection ServiceConn = ServiceConnection.GetConnection();

            try 
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Unregistering Client Listener...");
                ServiceConn.m_writer.Write((byte)Command.UnregisterClient);
                ServiceConn.m_writer.Write(Port);
                ServiceConn.m_writer.Flush();

                Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "Checking response...");
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(iQFileScan.LogTrace.TraceError,exc);
            }
            finally
            {
                if (ServiceConn != null)
                    ServiceConn.Close();
            }
        }
    }
}
