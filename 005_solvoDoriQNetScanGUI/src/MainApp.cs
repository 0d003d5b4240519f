/*
 * Starts the desktop client and keeps its process-wide state in static fields. Main installs a
 * trace listener, shows the splash form and runs its message loop. Login reads the host and
 * passwords from that splash form. It then connects to the service, authenticates, loads the
 * license, reads and tests the database settings, offers updates, and creates the main form before
 * closing the splash. When the splash loop ends, Main runs a second loop for the main form only if
 * Login created it. ScanStarted, ScanComplete and the three completion methods forward events to
 * the main form through BeginInvoke.
 */
namespace solvoDor.iQNetScan.GUI {
	using System;
	using System.Collections;
	using System.Windows.Forms;
    using System.Diagnostics;
	using System.Reflection;
    using solvoDor;
    using solvoDor.obsaVik;
    using global::iQNetScan.DAL;

	public class MainApp {
        /// <summary>
        /// Starts at 1 and is replaced in Main by the value remembered in the MRU store. The
        /// default there is also 1.
        /// </summary>
        private static long m_SiteID = 1;
        /// <summary>
        /// The three waiting flags are plain static booleans with no locking. Each completion
        /// method below clears its own flag before notifying the main form.
        /// </summary>
        private static bool m_bWaitingForHTMLExport = false;
        private static bool m_bWaitingForRisks = false;
        private static bool m_bWaitingForCategories = false;

        private static Version m_verApplication;
        private static Version m_verService;
        /// <summary>
        /// Filled by Login from the service. Index 0 is the storage type, indexes 1 to 3 are passed
        /// through unchanged, and index 4 is decrypted before use, both for database creation and
        /// for the connection test.
        /// </summary>
        private static ArrayList m_alDatabaseSettings;
        private static frmSplash m_frmSplash = null;
        private static frmMain m_frmMain = null;
        private static LogTraceListener m_traceListener = null;
        private static string m_strServiceHost;
        private static int m_iServicePort;
        /// <summary>
        /// Created when the type is initialized, but only configured once Login calls
        /// CreateDatabase with the service's settings. FirstRun and other callers of Database
        /// depend on that having happened.
        /// </summary>
        private static iQNetScanApplicationDatabase m_db = new iQNetScanApplicationDatabase(); 

        /// <summary>
        /// The license and proxy fields below are all overwritten together by ReloadLicense. Each
        /// one also has a setter, so other code can change them individually.
        /// </summary>
        private static Activation.LicenseType m_typeLicense;
        private static string m_strLicensedEmail;
        private static string m_strCDKey;
        private static string m_strActivationCode;
        private static DateTime m_dtLicenseExpiration;
        private static int m_iProductLimit;
        private static int m_iProductLimitDays;
        private static ArrayList m_alLicensedPlugInNames = null;
        private static string m_strInstallationID;
        private static string m_strProxyServer;
        private static string m_strProxyPort;
        private static string m_strProxyUser;
        private static string m_strProxyPassword;
        /// <summary>
        /// TraceSwitch reads its level from the application configuration under the switch name
        /// "LogTrace". Login logs exceptions only when that level includes errors.
        /// </summary>
        private static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");
        private static string m_strDBType;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, so the attribute must
        /// stay on Main.
        /// </summary>
        [STAThread] 
		public static void Main() {
            // The outer try makes sure the listener is detached and closed in finally whatever
            // happens. The inner try lets startup continue without file logging if the listener
            // cannot be created.
            try {
                try {
                    m_traceListener = new LogTraceListener("iQNetScan Application", false);

                    //Add the trace listener for the logging
                    Trace.Listeners.Add(m_traceListener);
                } catch (Exception ex) {
                    iQMessageBox.Show("Error starting application: " + ex.Message,
                        "Application Error",
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                } //end try catch


				//Set the version details
				m_verApplication = Assembly.GetExecutingAssembly().GetName().Version;

				//Create the application splash form and show it
				m_frmSplash = new frmSplash();
				// Resets the splash state before the first message loop so the form opens with a
				// blank status and usable controls.
				m_frmSplash.PressedOK = false;
				frmSplash.SetStatusText("");
				m_frmSplash.EnableControls(true);	

                // Assigning through the SiteID property also writes the value back to the MRU
                // store, so the remembered site is re-saved on every start.
                SiteID = Utils.GetLong(MRUAccess.GetMRU("Site", 1));

				// Blocks until the splash form closes. Login closes it only after creating
				// m_frmMain; otherwise m_frmMain is still null when the user closes the splash.
				Application.Run(m_frmSplash);

				// A null main form means login never completed, so Main falls through to finally
				// and the process ends.
				if (m_frmMain != null) {
					Application.Run(m_frmMain);
				}

			}	
			catch (Exception ex) {
                Trace.WriteLine(ex.ToString());
				iQMessageBox.Show("Error starting application: " + ex.Message,
                    "Application Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
            } finally {
                // Remove and Close run even after a startup failure. Their own exceptions are
                // swallowed so shutdown cannot fail here.
                if (m_traceListener != null) {
                    try {
                        Trace.Listeners.Remove(m_traceListener);
                        m_traceListener.Close();
                    } catch { }
                } // end if                
            } //end try catch
		}

        /// <summary>
        /// The setter persists every change to the MRU store under "Site", so the next start
        /// reopens the same site.
        /// </summary>
        internal static long SiteID {
            get {
                return m_SiteID;
            }
            set {
                m_SiteID = value;
                MRUAccess.SetMRU("Site", Utils.GetLong(value));
            }
        }
        /// <summary>
        /// The getter returns true unconditionally, whatever is assigned.
        /// </summary>
        internal static bool IsEnterprise {
            get {
                return true;
            }
            set {
            }
        }

        /// <summary>
        /// Runs the whole connection sequence. Every early return leaves the splash open, and
        /// finally then re-enables its controls so the user can correct input and try again.
        /// </summary>
        internal static void Login() {
            try {
                try {
                    frmSplash.SetStatusText("Connecting to service...");
                    // Disables the splash controls for the duration of the attempt. The finally
                    // block turns them back on if the splash is still visible.
                    m_frmSplash.EnableControls(false);

                    //Get the service host
                    m_strServiceHost = m_frmSplash.ServiceHost.Trim().ToLower();

                    //Get the device communications port
                    m_iServicePort = int.Parse(Config.GetPort("iQNetScan", 21211));

                    //Check the service host
                    if (m_strServiceHost.Length == 0) {
                        iQMessageBox.Show(m_frmSplash,
                            "Please enter the host that is running the iQNetScan 6 service",
                            "No Host",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                        //Focus the service host
                        m_frmSplash.txtHost.Focus();
						
                        return;
                    } //end if

                    //Always use lower case
                    m_strServiceHost = m_strServiceHost.ToLower();

                    //Try to connect to the service and get it's version
                    try {
                        frmSplash.SetStatusText("Getting service version...");
                        m_verService = ServiceCommunications.GetServiceVersion();

                        frmSplash.SetStatusText("Authenticating with service...");
                        //Check the password entered and change it if needed
                        int iErrorCode = ServiceCommunications.CheckPassword(m_frmSplash.Password);
                        // CheckPassword returns 1 when the service cannot be reached and 2 when
                        // the password is rejected. Any other code is treated as success.
                        switch (iErrorCode) {
                            case 1: { //Could not connect to the service
                                    DialogResult result = iQMessageBox.Show(m_frmSplash,
                                        "Unable to connect to the iQNetScan 6 service, would you like to start the service?",
                                        "Could not connect",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Error);
                                    //Check if the user wants to try to start the service
                                    if (result.Equals(DialogResult.Yes)) {
                                        // ServiceHost is already lower-cased, so upper-casing it
                                        // makes the compare case-insensitive. Only the literal
                                        // localhost uses the parameterless local controller; any
                                        // other host, including a local IP, goes through the
                                        // remote one.
                                        if (ServiceHost.ToUpper() !="LOCALHOST") {
                                            ServiceManager.InitializeController("iQNetScan", ServiceHost);
                                        } else {
                                            ServiceManager.InitializeController("iQNetScan");
                                        }

                                        //Check that the service is not running
                                        if (ServiceManager.Status != ServiceManager.ServiceStatus.Running) {
                                            //Start the service
                                            ServiceManager.StartService();
                                        } else {
                                            iQMessageBox.Show("Service is already running");
                                        } //end if

                                        //Check the if the status has changed
                                        if (ServiceManager.Status != ServiceManager.ServiceStatus.Running) {
                                            ServiceManager.Disconnect();
                                            iQMessageBox.Show(m_frmSplash, "Unable to connect to the iQNetScan 6 service, please check that the correct host has been specified",
                                                "Could not connect",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);					
                                            return;                                    
                                        }

                                        // Disconnects the controller first, then calls Login again
                                        // to repeat the whole sequence from reading the host.
                                        ServiceManager.Disconnect();                                        
                                        //Retry the login
                                        Login();

                                    } //end if

                                    // Reached after a retry, or when the user declines to start
                                    // the service. It stops this outer call from continuing with a
                                    // half-finished connection.
                                    return;
                                } //End code
                            case 2: {
                                    iQMessageBox.Show(m_frmSplash, "Failed to authenticate with the iQNetScan 6 service, please check the password",
                                        "Could not connect",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                                    //Focus the password box
                                    m_frmSplash.txtPassword.Focus();
						
                                    return;
                                } //End code
                            default: {
                                    // A visible new-password box is taken to mean the user asked
                                    // for a change. A failed change ends the login, but the
                                    // original password has already been accepted.
                                    if (m_frmSplash.txtNewPassword.Visible == true) {
                                        //Changing password as the user checked the change password box
                                        frmSplash.SetStatusText("Changing password...");
                                        bool bChangedOK = ServiceCommunications.ChangePassword(m_frmSplash.Password, m_frmSplash.NewPassword);
                                        if (bChangedOK == false) {
                                            iQMessageBox.Show(m_frmSplash, "Failed to change the password",
                                                "Could not change password",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
                                            return;
                                        } //end if
                                    } //end if

                                    break;
                                } //End code
                        } //end switch
                    } catch (Exception ex) {
                        // Any exception while getting the version or checking the password ends
                        // the attempt. That includes exceptions from the start-service path above.
                        Trace.WriteLineIf(LogTrace.TraceError, ex);
                        iQMessageBox.Show(m_frmSplash, "Unable to connect to the iQNetScan 6 service, please check the service is running",
                            "Could not connect",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);					
                        return;
                    } //end try catch

                    frmSplash.SetStatusText("Reading license details...");
                    // Must run before the update check, because that check sends m_strCDKey, which
                    // ReloadLicense fills.
                    ReloadLicense();

                    try { //Getting database type based on connection
                        frmSplash.SetStatusText("Getting data storage options...");
                        m_alDatabaseSettings = ServiceCommunications.GetDatabaseConnection();
                        // Stores the type string that DBType later upper-cases. If this call
                        // throws, the user is warned but execution continues to the next step.
                        m_strDBType = m_alDatabaseSettings[0].ToString();
                    } catch (Exception Ex) {
                        Trace.WriteLineIf(LogTrace.TraceError, Ex);
                        iQMessageBox.Show(m_frmSplash, "Unable to connect to the iQNetScan 6 service, please check the service is running",
                            "Could not connect",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);					
                    }

                    // With file-based storage the client may only connect when its host string
                    // equals the configured local-machine name. For example, "localhost" passes,
                    // while any remote host name shows the error and returns.
                    if (((string)m_alDatabaseSettings[0]).Equals("FILE") && !m_strServiceHost.Equals(Resources.GetResource("DefaultLocalMachine","localhost"))) {
                        iQMessageBox.Show(m_frmSplash, string.Format("Service is using file based data storage, can only connect from '{0}'", Resources.GetResource("DefaultLocalMachine","localhost")),
                            "Cannot connect to remote service",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);					
                        return;

                    }

                    // Starts false and becomes true only when the connection test returns 0. That
                    // decides both whether updates are checked and which page the main form opens
                    // on.
                    bool bConnectedToDatabase = false;

                    try {
                        // The database object is configured before it is tested. A failure in
                        // either step lands in the catch below, which shows the message and leaves
                        // the flag false.
                        m_db.CreateDatabase(m_alDatabaseSettings[0].ToString(), 
                                            new string[] { m_alDatabaseSettings[1].ToString(), 
                                                                     m_alDatabaseSettings[2].ToString(), 
                                                                     m_alDatabaseSettings[3].ToString(), 
                                                                     Encryption.Decrypt(m_alDatabaseSettings[4].ToString()) });
                        string strMessage;
                        //Service has configured database correctly
                        frmSplash.SetStatusText("Connecting to data storage platform...");
                        int iErrorCode = iQDatabase.TestConneciton(m_alDatabaseSettings[0].ToString(),
                            m_alDatabaseSettings[1].ToString(),
                            m_alDatabaseSettings[2].ToString(),
                            m_alDatabaseSettings[3].ToString(),
                            Encryption.Decrypt(m_alDatabaseSettings[4].ToString()),
                            out strMessage);
                        // Codes 1 to 3 show a specific message and status. Any other code leaves
                        // the flag false with no message.
                        switch (iErrorCode) {
                            case 0: {
                                    //No error, do nothing 
                                    frmSplash.SetStatusText("Data storage platform test successful");
                                    bConnectedToDatabase = true;
                                    break;
                                }
                            case 1: {
                                    iQMessageBox.Show(m_frmSplash, "Failed to connect to data storage platform: " + strMessage,
                                        "Connection Failed",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                        frmSplash.SetStatusText("Failed to connect to data storage platform");
                                        bConnectedToDatabase = false;
                                        break;
                                    } 
                            case 2: {
                                        iQMessageBox.Show(m_frmSplash, "Selected data storage platform is not configured for iQNetScan 6",
                                        "Platform not configured",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                        frmSplash.SetStatusText("Data storage platform is not configured");
                                        bConnectedToDatabase = false;
                                        break;
                                    }
                            case 3: {
                                        iQMessageBox.Show(m_frmSplash, "Unexpected error testing data storage platform: " + strMessage,
                                        "Unexpected error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                         frmSplash.SetStatusText("Unexpected error testing data storage platform");
                                        bConnectedToDatabase = false;
                                        break;
                                    }
                        }
                    } catch (Exception Ex) {
                        iQMessageBox.Show(m_frmSplash, "Failed to connect to data storage platform: " + Ex.Message,
                           "Connection Failed",
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                        
                    }
                    // Remembers the host in the current user's registry settings. Failures are
                    // ignored so they cannot block login.
                    try {
                        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\solvoDor\iQNetScan 6.0\Settings");
                        if (key != null) {
                            key.SetValue("Last Server", m_strServiceHost);
                            key.Close();
                        } //end if
                    } catch {
                    }
                    frmSplash.SetStatusText("Checking for updates...");
                    // Major, minor and build are formatted with two-digit minor and build parts.
                    // For example, version 6.1.5 becomes "6.01.05" and 6.12.100 becomes
                    // "6.12.100".
                    string strAppVersion = String.Format("{0}.{1:00}.{2:00}", ApplicationVersion.Major,
                        ApplicationVersion.Minor,
                        ApplicationVersion.Build);

                    string strServiceVersion = String.Format("{0}.{1:00}.{2:00}", ServiceVersion.Major,
                        ServiceVersion.Minor,
                        ServiceVersion.Build);
                    

                    // Update checks run only after a successful database test, once for the
                    // application and once for the service version. Each check may offer a
                    // download through the splash form.
                    if (bConnectedToDatabase) {
                        string strLatestVersion;
                        string strURL;
                        string strComment;

                        if (SoftwareUpdates.IsUnknownUpdateAvailable("iQNetScan 6 Application", m_strCDKey, strAppVersion, out strLatestVersion, out strURL, out strComment)) {
                            m_frmSplash.OfferDownload("iQNetScan 6 Application", strURL, strComment);
                        } 

                        if (SoftwareUpdates.IsUnknownUpdateAvailable("iQNetScan 6 Service", m_strCDKey, strServiceVersion, out strLatestVersion, out strURL, out strComment)) {
                            m_frmSplash.OfferDownload("iQNetScan 6 Service", strURL, strComment);
                        } 
                    }


                    m_frmSplash.BringToFront();

                    //All is good, show the main form
                    m_frmMain = new frmMain();
                    m_frmSplash.TopMost = true;
                    m_frmMain.BringToFront();

                    // Without a working database, the main form opens on the data-storage
                    // configuration page so the settings can be corrected from there.
                    if (bConnectedToDatabase == false) {
                        m_frmMain.ShowContent("Configuration:DataStorage");
                    }
                    // Closing the splash ends the first Application.Run in Main, which then starts
                    // the main form's loop.
                    m_frmSplash.Close();

                } catch (Exception ex) {
                    Trace.WriteLineIf(LogTrace.TraceError, ex);
                    iQMessageBox.Show(m_frmSplash, "Unexpected error: " + ex.Message,
                           "Could not connect",
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                }
            } finally {
                // After a successful login the splash is closed and no longer visible, so this
                // reset only applies to aborted attempts. Exceptions here are swallowed so cleanup
                // cannot hide the original outcome.
                try {
                    if (m_frmSplash.Visible == true) {
                        m_frmSplash.PressedOK = false;
                        frmSplash.SetStatusText("");
                        m_frmSplash.EnableControls(true);
                    } //end if
                } catch { }
            }
        }

        /// <summary>
        /// Reports whether the splash is still showing. It returns false instead of throwing when
        /// the splash field is still null.
        /// </summary>
        internal static bool IsLoading() {
            try {
                return m_frmSplash.Visible;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Refreshes all license and proxy fields from the service in one call. The plug-in names
        /// are taken from the raw license text, the activation code the activation page shows.
        /// </summary>
        internal static void ReloadLicense() {
            string strLicense;

            // One service call fills every license and proxy field through out parameters. A
            // failure here propagates to Login's outer catch.
            ServiceCommunications.GetLicense(out m_strLicensedEmail,
                out m_strCDKey,
                out m_typeLicense,
                out strLicense,
                out m_dtLicenseExpiration,
                out m_iProductLimit,
                out m_iProductLimitDays,
                out m_strProxyServer,
                out m_strProxyPort,
                out m_strProxyUser,
                out m_strProxyPassword);

            // Assigned through the property, which only stores the value.
            InstallationID = ServiceCommunications.GetInstallationID();

            // The same raw license text is kept whole and also parsed for plug-in names, so the
            // two always come from one read.
            m_strActivationCode = strLicense;
            m_alLicensedPlugInNames = Activation.GetPlugIns(strLicense);
        }

        /// <summary>
        /// Does nothing before the main form exists. BeginInvoke only queues the delegate, so
        /// exceptions thrown inside it occur later on the UI thread and are not caught here.
        /// </summary>
        internal static void ScanComplete(long ScanID) {
            try {
                if (m_frmMain != null) {
                    // The window is changed on its own thread, not on the listener's.
                    m_frmMain.BeginInvoke((MethodInvoker)delegate {
                        // DataChanged runs before the results control is told about this scan,
                        // because both run in one queued delegate in this order.
                        m_frmMain.DataChanged(NetScanPage.DataChangeTypes.ScanComplete);
                        m_frmMain.ResultsControl.ScanCompleted(ScanID);
                    });
                } // end if		
            } catch (Exception Ex) {
                Trace.WriteLine("Error thrown when updating scan completed, " + Ex.Message);
            }
        }

        /// <summary>
        /// Mirrors ScanComplete, sending the started change type and the scan id to the results
        /// control.
        /// </summary>
        internal static void ScanStarted(long ScanID) {
            try {
                if (m_frmMain != null) {
                    // The window is changed on its own thread, not on the listener's.
                    m_frmMain.BeginInvoke((MethodInvoker)delegate {
                        m_frmMain.DataChanged(NetScanPage.DataChangeTypes.ScanStarted);
                        m_frmMain.ResultsControl.ScanStarted(ScanID);
                    });
                } // end if		
            } catch (Exception Ex) {
                Trace.WriteLine("Error thrown when updating scan started, " + Ex.Message);
            }
        }

        /// <summary>
        /// A missing NS_FIRSTRUN setting, or any exception while reading it, yields false.
        /// Otherwise the stored value is converted by Utils.GetBool.
        /// </summary>
        internal static bool FirstRun() {
            bool bReturn = false;
            try {
                Setting setting = Database.GetSetting("NS_FIRSTRUN");
                if (setting == null) bReturn = false; 
                else bReturn = Utils.GetBool(setting.ParamValue);
            } catch (Exception) {

            }
            return bReturn;

        }

        /// <summary>
        /// Requires Login to have stored a type first; before that the field is null and the call
        /// throws.
        /// </summary>
        internal static string DBType() {
            return m_strDBType.ToUpper();
        }

        /// <summary>
        /// The flag is cleared at once. The form's handler runs later on the UI thread, and only if
        /// the main form exists.
        /// </summary>
        internal static void ExportCompleted() {
            WaitingForHTMLExport = false;
            if (m_frmMain != null) {
                m_frmMain.BeginInvoke(new MethodInvoker(m_frmMain.ExportCompleted));
            } // end if
        }

        /// <summary>
        /// Same pattern as ExportCompleted, for the risks flag and the form's RisksCompleted
        /// handler.
        /// </summary>
        internal static void RisksCompleted() {
            WaitingForRisks = false;
            if (m_frmMain != null) {
                m_frmMain.BeginInvoke(new MethodInvoker(m_frmMain.RisksCompleted));
            } // end if
        }

        /// <summary>
        /// Same pattern as ExportCompleted, for the categories flag and the form's
        /// CategoriesCompleted handler.
        /// </summary>
        internal static void CategoriesCompleted() {
            WaitingForCategories = false;
            if (m_frmMain != null) {
                m_frmMain.BeginInvoke(new MethodInvoker(m_frmMain.CategoriesCompleted));
            } // end if
        }

        #region Getters and setters

        internal static bool WaitingForHTMLExport {
            get { return m_bWaitingForHTMLExport; }
            set { m_bWaitingForHTMLExport = value; }
        }

        internal static bool WaitingForRisks {
            get { return m_bWaitingForRisks; }
            set { m_bWaitingForRisks = value; }
        }

        internal static bool WaitingForCategories {
            get { return m_bWaitingForCategories; }
            set { m_bWaitingForCategories = value; }
        }

        /// <summary>
        /// Read from the executing assembly's version in Main. It is used to format the version
        /// string sent with the update check.
        /// </summary>
        internal static Version ApplicationVersion {
            get {return m_verApplication;}
        }
        
        /// <summary>
        /// Null until Login has fetched the service version successfully.
        /// </summary>
        internal static Version ServiceVersion {
            get {return m_verService;}
        }

        /// <summary>
        /// Returns the list Login stored, not a copy, so callers can see and change the same
        /// entries.
        /// </summary>
        internal static ArrayList DatabaseSettings {
            get {return m_alDatabaseSettings;}
        }
        
        internal static iQNetScanApplicationDatabase Database {
            get {return m_db;}
        }

        /// <summary>
        /// Holds the host after trimming and lower-casing, as Login entered it.
        /// </summary>
        internal static string ServiceHost {
            get { return m_strServiceHost; }
        }

        /// <summary>
        /// Taken from configuration with 21211 as the fallback.
        /// </summary>
        internal static int ServicePort {
            get { return m_iServicePort; }
        }

        internal static Activation.LicenseType LicenseType {
            get {return m_typeLicense;}
            set {m_typeLicense = value;}
        }

        internal static string LicensedEmail {
			get {return m_strLicensedEmail;}
			set {m_strLicensedEmail = value;}
		}

		internal static string CDKey {
			get {return m_strCDKey;}
			set {m_strCDKey = value;}
		}

        internal static string ActivationCode {
            get {return m_strActivationCode;}
        }

        internal static DateTime LicenseExpiration {
            get {return m_dtLicenseExpiration;}
            set {m_dtLicenseExpiration = value;}
        }
        internal static int ProductLimit {
            get {return m_iProductLimit;}
            set {m_iProductLimit = value;}
        }
        internal static int ProductLimitDays {
            get {return m_iProductLimitDays;}
            set {m_iProductLimitDays = value;}
        }       

        /// <summary>
        /// Rebuilt from the license text on each ReloadLicense call, and null before the first one.
        /// </summary>
        internal static ArrayList LicensedPlugInNames {
            get {return m_alLicensedPlugInNames;}
        }

        internal static string InstallationID {
            get {return m_strInstallationID;}
            set {m_strInstallationID = value;}
        }
        internal static string ProxyServer {
            get { return m_strProxyServer; }
            set { m_strProxyServer = value; }

        }

        internal static string ProxyPort {
            get { return m_strProxyPort; }
            set { m_strProxyPort = value; }
        }

        internal static string ProxyUser {
            get { return m_strProxyUser; }
            set { m_strProxyUser = value; }
        }

        internal static string ProxyPassword {
            get { return m_strProxyPassword; }
            set { m_strProxyPassword = value; }
        }

        /// <summary>
        /// Shared switch that callers test before writing trace output, as Login does with
        /// TraceError.
        /// </summary>
        internal static TraceSwitch LogTrace {
            get { return m_switchLogging; }
        }	

        #endregion
    }    

    internal class Product {
        /// <summary>
        /// Holds the same log name string that Main passes to the trace listener.
        /// </summary>
        internal const string LOG_NAME = "iQNetScan Application";
    }
}
