/*
 * Runs a network scanning service as a plugin. Startup runs on its own thread: it activates
 * licensing, unpacks resource files, connects to and updates the database, then starts a discovery
 * thread and a scan scheduler thread. Both background threads wait on the shared m_stopping event,
 * so setting it in StopPlugin ends their loops. DataReceived answers client requests: one command
 * byte comes in, and a reply code plus values go out through BinaryReader and BinaryWriter. The
 * static m_bReady flag ties the two sides together, holding database-parameter requests until
 * startup has finished its database work.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using solvoDor;
using System.Threading;
using iQNetScan.DAL;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Management;
using System.Collections;
using solvoDor.iQNetScan;
using solvoDor.Service.Plugin.iQNetScan.FlatFileRuleGeneration;

namespace solvoDor.Service.iQNetScan
{
	public class iQNetScanServicePlugin : iQServicePluginBase
	{
		/// <summary>
		/// Shared by every thread in the class, including startup, the scheduler and request
		/// handling.
		/// </summary>
		internal static iQNetScanServiceDatabase iDB = new iQNetScanServiceDatabase();
        internal static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		/// <summary>
		/// Starts unsignalled; StopPlugin sets it once, which makes every WaitOne on it return true
		/// and ends both background loops.
		/// </summary>
		static ManualResetEvent m_stopping = new ManualResetEvent(false);
		static Thread m_ScanScheduleThread;
		static Thread m_DiscoveryThread;

        /// <summary>
        /// Set to true only after the database is created and validated; DataReceived command 2
        /// polls it before sending connection details.
        /// </summary>
        static bool m_bReady = false;
        static string m_strVersion = "";

		/// <summary>
		/// The getter always returns true and the setter ignores its value, so the service always
		/// reports the Enterprise edition type.
		/// </summary>
		internal static bool IsEnterprise
		{
			get { return true; }
			set {}
		}

		protected override void StartPlugin()
		{
            // Startup runs on a separate thread so StartPlugin returns at once while the slower
            // database work continues.
            Thread m_genericThread = new Thread(ThreadProc);
            m_genericThread.Start();
        }

        /// <summary>
        /// The order of steps matters. Tables must exist before the default site, settings and
        /// table updates are applied, and m_bReady is only set after that. The scheduler thread is
        /// started last, after bulk data is committed and FirstRun is cleared.
        /// </summary>
        void ThreadProc()
        {
            //prepare activation
            solvoDor.Activation.Start("iQNetScan 6.2", 14, 10, 0, 24);
            // Licence state changes are forwarded to connected clients through the two handlers at
            // the end of the class.
            solvoDor.Activation.BadLicense += Activation_BadLicense;
            solvoDor.Activation.GoodLicense += Activation_GoodLicense;

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "InstallationID: " + solvoDor.Activation.GetInstallationID());

            ResourceFileCheck();

            //Get the version number for this script/ DLL
            try
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                // Major, minor and build go into the version text, with minor and build padded to
                // two digits; for example 3, 4 and 7 give "3.04.07".
                m_strVersion = string.Format("{0}.{1:00}.{2:00}", v.Major, v.Minor, v.Build);
            }
            catch { }

            string strAppType = "";

            if (IsEnterprise == true)
                strAppType = " Enterprise";
            else
                strAppType = " Professional";

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "iQNetScan Service Started: " + m_strVersion + strAppType);

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Connecting to Database: " + solvoDor.Config.dbType);
            // The fourth database parameter is kept encrypted in Config and is decrypted only when
            // it is passed to the connection.
            iDB.CreateDatabase(solvoDor.Config.dbType, solvoDor.Config.dbParam1, solvoDor.Config.dbParam2, solvoDor.Config.dbParam3, solvoDor.Encryption.Decrypt(solvoDor.Config.dbParam4));
            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Connected to Database");

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Executing path: " + System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            //Create tables if they do not exist
            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Validating Database");

            // CreateNetScanTables opens its own connection with the same parameters as iDB, then
            // CreateAll builds any missing tables.
            CreateNetScanTables table = new CreateNetScanTables(solvoDor.Config.dbType, solvoDor.Config.dbParam1, solvoDor.Config.dbParam2, solvoDor.Config.dbParam3, solvoDor.Encryption.Decrypt(solvoDor.Config.dbParam4));
            table.CreateAll();
            
            //Create the Default Site and Server
            iDB.CreateSiteAndServer();

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Database validation complete");

            //Refresh the library
            iDB.SetDefaultSettings();
            
			//Validate the database
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "Validating tables");
			
			//Update all tables		
			iDB.UpdateTables();
			iDB.CreateUniqueConstraints();
            iDB.AddSoftwareUsageToDefaultTemplate();
			iDB.ValidateWMIProperties();
            iDB.ClearInvalidSoftwareIDs();

			Trace.WriteLineIf(m_switchLogging.TraceInfo, "Validation complete");

            // The discovery thread starts before AutoDiscovery.Initialise is called; its loop
            // waits a full minute before the first AutoDiscover call.
            m_DiscoveryThread = new Thread(new ThreadStart(AutoDiscoveryScheduleThread));
            m_DiscoveryThread.Name = "Discovery thread";
            m_DiscoveryThread.Start();
            AutoDiscovery.Initialise();

			// From here on, DataReceived command 2 stops waiting and returns the database
			// parameters.
			m_bReady = true;
            DateTime dtLastCommit = DateTime.Now;
            iDB.CommitBulkData();

            Config.SetValue("FirstRun", "N");

            m_ScanScheduleThread = new Thread(new ThreadStart(ScanScheduleThread));
            m_ScanScheduleThread.Name = "iQNetScan scheduler thread";
			m_ScanScheduleThread.Start();
        }

		/// <summary>
		/// Gets an IP address and subnet mask from the enabled adapters through WMI, skipping
		/// loopback, all-zero and blank entries. Each match overwrites the previous one, so the
		/// last qualifying address and subnet across all adapters win. Both out values stay null if
		/// nothing qualifies or the query throws.
		/// </summary>
		static private void LocalDetails(out string ipAddress, out string ipSubnet)
		{
			ipAddress = null;
			ipSubnet = null;
			try
			{
				ManagementObjectSearcher oWMISearcher = new ManagementObjectSearcher("SELECT IPAddress, IPSubnet FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'True'");

				foreach (ManagementObject oAdapter in oWMISearcher.Get())
				{
                    try
                    {
                        if (oAdapter["DHCPServer"].ToString() == "255.255.255.255")
                            continue;

                    }
                    catch { }

                    string[] oaAddresses = (string[])oAdapter["IPAddress"];
					foreach(string strAddress in oaAddresses)
					{
						if (strAddress != "0.0.0.0" && strAddress != "127.0.0.1" && strAddress.Trim() != "")
							ipAddress = strAddress;
					}

					string[] oaSubnets = (string[])oAdapter["IPSubnet"];
					foreach(string strSubnet in oaSubnets)
					{
						if (strSubnet != "0.0.0.0" && strSubnet.Trim() != "")
							ipSubnet = strSubnet;
					}

				}

				oWMISearcher = null;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}

		}

		/// <summary>
		/// The NS_FIRSTSCAN setting gives the starting answer, but any stored scan for the site
		/// overrides it to true. If a call throws, the value reached so far is returned; for
		/// example, a setting of false with two stored scans returns true.
		/// </summary>
		internal static bool FirstScanCompleted(long SiteID)
		{
			bool bCompleted = false;
			try
			{
				solvoDor.iQNetScan.Setting setting = iDB.GetSetting("NS_FIRSTSCAN", SiteID);
				if (setting == null)
				{
					bCompleted = false;
				}
				else
				{
					bCompleted = Utils.GetBool(setting.ParamValue);
				}

				Hashtable scans = iDB.GetScans(SiteID);
				if (scans.Keys.Count > 0)
				{
					bCompleted = true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}

			return bCompleted;
		}

		/// <summary>
		/// Unpacks files from resource archives next to the assembly. Images go into an HTML Data
		/// images folder and are written only when a file of that name is missing. Templates are
		/// deleted and rewritten every time, so edits to them on disk do not survive a restart.
		/// Each resource value is cast to a byte array and written as the file's full content.
		/// </summary>
		static internal void ResourceFileCheck()
		{
			try
			{
				string launchPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// Makes sure the folder path ends with a backslash, so file names can be appended
				// directly.
				if (launchPath.EndsWith(@"\") == false)
					launchPath += @"\";

				if (File.Exists(launchPath + "Images.res"))
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Checking for required image files");
					System.Resources.ResourceReader reader = new System.Resources.ResourceReader(launchPath + "Images.res");

					string filePath = launchPath + @"HTML Data\";
					if (System.IO.Directory.Exists(filePath) == false)
					{
						System.IO.Directory.CreateDirectory(filePath);
					}
					filePath += @"images\";
					if (System.IO.Directory.Exists(filePath) == false)
					{
						System.IO.Directory.CreateDirectory(filePath);
					}

					System.Collections.IDictionaryEnumerator resEnumerator = reader.GetEnumerator();
					while (resEnumerator.MoveNext())
					{
						string filename = System.Convert.ToString(resEnumerator.Key);
						// Existing image files are left alone, so a changed resource does not
						// replace a file already on disk.
						if (File.Exists(filePath + filename) == false)
						{
							try
							{
								byte[] fileData = (byte[])resEnumerator.Value;
								Trace.WriteLineIf(m_switchLogging.TraceInfo, "Unpacking file: " + filename);
								Stream stream = File.Create(filePath + filename);
								stream.Write(fileData, 0, fileData.Length);
								stream.Close();
							}
							catch (Exception ex)
							{
								Trace.WriteLineIf(m_switchLogging.TraceError, ex);
							}
						}
					}

					reader.Close();

					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Completed check");
				}
				else
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Could not locate Image Resource File");
				}
				if (File.Exists(launchPath + @"\Templates.res"))
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Checking for required template files");
					System.Resources.ResourceReader reader = new System.Resources.ResourceReader(launchPath + @"\Templates.res");

					String filePath = launchPath + @"\Templates\";
					if (System.IO.Directory.Exists(filePath) == false)
					{
						System.IO.Directory.CreateDirectory(filePath);
					}

					System.Collections.IDictionaryEnumerator resEnumerator = reader.GetEnumerator();
					while (resEnumerator.MoveNext())
					{
						string filename = System.Convert.ToString(resEnumerator.Key);
						if (File.Exists(filePath + filename))
						{
							// A failed delete is ignored; File.Create below then either overwrites
							// the file or throws into the traced catch.
							try
							{
								File.Delete(filePath + filename);
							}
							catch
							{
							}
						}

						try
						{
							byte[] fileData = (byte[])resEnumerator.Value;
							Stream stream = File.Create(filePath + filename);
							stream.Write(fileData, 0, fileData.Length);
							stream.Close();
						}
						catch (Exception ex)
						{
							Trace.WriteLineIf(m_switchLogging.TraceError, ex);
						}
					}

					reader.Close();

					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Completed check");
				}
				else
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Could not locate Template Resource File");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}
		}

        /// <summary>
        /// Calls AutoDiscover once a minute until m_stopping is set; WaitOne returns true when
        /// signalled, which ends the loop.
        /// </summary>
        void AutoDiscoveryScheduleThread()
        {
            while (m_stopping.WaitOne(60000, false) == false)
            {
                AutoDiscovery.AutoDiscover();
            }
        }

		/// <summary>
		/// The first check of the schedule happens 120 seconds after the thread starts and later
		/// checks every 30 seconds; setting m_stopping ends the wait at once and exits the loop.
		/// Each pass runs every scan that is due, then deletes all XML files in the configured log
		/// folder.
		/// </summary>
		void ScanScheduleThread()
		{
			try
			{
				//Get the time to wait before checking the schedules

				uint StartDelay = 120000;
				while (m_stopping.WaitOne((int)StartDelay, false) == false)
				{
					try
					{
						//Restore the delay to 30 seconds
						StartDelay = 30000;
						solvoDor.iQNetScan.Scan dscan = null;
                        // Keeps taking the first due scan until none is left, so several overdue
                        // scans all run in the same pass.
                        while ((dscan = iDB.GetFirstDueScan()) != null)
                        {
                            try
                            {
                                // A start time later than DateTime.MinValue marks a scan that has
                                // run before; its old results are removed before it runs again.
                                if (dscan.StartTime > DateTime.MinValue)
                                {
                                    //if a scan has already run, delete the exisitng results
                                    iDB.DeleteResultsForScan(dscan.ID);
                                }

                                iQNetScan.Start(dscan);

                                // Called after each scan, whether or not the scan started a new
                                // run.
                                iDB.ExpireData_de();
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLineIf(m_switchLogging.TraceError, ex);
                            }
                        } //End scan list

                        string strLogPath = Config.GetValue("Log Path");

                        if (Directory.Exists(strLogPath))
                        {
                            string[] files = Directory.GetFiles(strLogPath, "*.xml");
                            foreach (string filename in files)
                            {
                                File.Delete(filename);
                            }
                        }
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(m_switchLogging.TraceError, "The schedule scan has encountered an unknown error, " + ex.Message);
					}
				}//End while waiting
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "The schedule timer has encountered an unknown error, " + ex.Message);
			}
		}
		/// <summary>
		/// The order matters. Activation stops first, then any running scan is cancelled. Setting
		/// m_stopping next releases both background threads from their waits, and only then are the
		/// scan thread pool and the client plugins stopped. An exception part way through skips the
		/// remaining steps but still logs that the plugin stopped.
		/// </summary>
		protected override void StopPlugin()
		{
			try
			{
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Stopping activation...");
				solvoDor.Activation.Stop();

				//Ensure we are not trying to scan when the service restarts
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Cancelling any active scan...");
				iQNetScan.CancelScan();

				//Ensure everything that is blocked is released so that we can shut down the service properly
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Stopping service control...");
                m_stopping.Set();

                Trace.WriteLineIf(m_switchLogging.TraceInfo, "Stopping scan thread pool...");
                iQNetScan.KillThreadPool();

                Trace.WriteLineIf(m_switchLogging.TraceInfo, "Stopping plugins...");
                ClientListeners.StopPlugins();
            }
            catch(Exception ex)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, ex);
            }

            Trace.WriteLineIf(m_switchLogging.TraceInfo, "Plugin Stopped");
        }


        protected override bool SupportsNetworkConnections()
        {
            return true;
        }

        /// <summary>
        /// Reads one command byte and handles it on the same stream. Most replies start with a code
        /// byte (for example 1 gets 2, 12 gets 13, and 0 gets 7) followed by values in a fixed
        /// order the client must read back. Commands 20, 31 and 59 write no reply. Any exception,
        /// including a dropped client, is swallowed by the outer catch. An unknown byte, or -1 at
        /// end of stream, matches no case and only flushes.
        /// </summary>
        protected override void DataReceived(Connection connection)
        {
            try
            {
                BinaryReader br = new BinaryReader(connection.stream);
                BinaryWriter bw = new BinaryWriter(connection.stream);

                int iCommand = connection.stream.ReadByte();
                switch (iCommand)
                {
                    case 0: // An installation is trying to check if a shell is running
                        {
                            string strPassword = br.ReadString();
                            // The result is sent back as a Boolean after reply code 7, and whether
                            // access was granted is logged with the caller's endpoint.
                            bool bMatch = (strPassword.Equals(Config.GetPassword()));
                            if (bMatch == true)
                                Trace.WriteLine(string.Format("Recieved connection request from application ({0}), password verified. Access granted.", connection.socket.RemoteEndPoint));
                            else
                                Trace.WriteLine(string.Format("Recieved connection request from application ({0}), failed to verify password. Access denied.", connection.socket.RemoteEndPoint));

                            bw.Write((byte)7);
                            bw.Write(bMatch);
                            bw.Flush();
                            break;
                        }

                    case 6: // Change the password: the old one must match, an empty new one clears it
                        {
                            string strOldPassword = br.ReadString();
                            string strNewPassword = br.ReadString();
                            // The short-circuit && means SetPassword is called only when the old
                            // password matches; the reply is true only if both checks pass.
                            bool bChanged = strOldPassword.Equals(Config.GetPassword()) && Config.SetPassword(strNewPassword);

                            bw.Write((byte)9);
                            bw.Write(bChanged);
                            bw.Flush();
                            break;
                        }

                    case 1: // Send the version number of this shell
                        {
                            // All four version parts are sent as 32-bit integers after reply code
                            // 2.
                            Version v = Assembly.GetExecutingAssembly().GetName().Version;
                            bw.Write((byte)2);
                            bw.Write(v.Major);
                            bw.Write(v.Minor);
                            bw.Write(v.Build);
                            bw.Write(v.Revision);
                            bw.Flush();
                            break;
                        }

                    case 2: // Get database parameters (connection details)
                        {
                            // Blocks this request, checking once a second, until startup has
                            // finished its database work and set m_bReady.
                            while (m_bReady == false)
                            {
                                Thread.Sleep(1000);
                            }

                            bw.Write((byte)3);
                            bw.Write(Config.dbType);
                            bw.Write(Config.dbParam1);
                            bw.Write(Config.dbParam2);
                            bw.Write(Config.dbParam3);
                            // The fourth parameter is sent in the form Config holds it, which
                            // startup decrypts before connecting.
                            bw.Write(Config.dbParam4);
                            bw.Flush();
                            break;
                        }

                    case 4: // Set database parameters (connection details)
                        {
                            // The reply code is written before the parameters are read. If any
                            // read fails, the parameters already read stay assigned to Config and
                            // false is sent.
                            bw.Write((byte)5);
                            try
                            {
                                Config.dbType = br.ReadString();
                                Config.dbParam1 = br.ReadString();
                                Config.dbParam2 = br.ReadString();
                                Config.dbParam3 = br.ReadString();
                                Config.dbParam4 = br.ReadString();
                                //Try and save the changes and restart
                                bw.Write(true);
                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            break;
                        }

                    case 8: // cancel any selected scans
                        {
                            bw.Write((byte)11);
                            try
                            {
                                // The site ID is read as a 64-bit integer; true is sent once
                                // CancelScan returns and false if the read or the cancel throws.
                                long siteID = br.ReadInt64();
                                iQNetScan.CancelScan(siteID);
                                bw.Write(true);

                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            break;
                        }
                        
                    case 18: // Enlist the connection for system notifications
                        {
                            // Both this command and 29 register the caller's IP address with a
                            // client-supplied port, through different ClientListeners methods, and
                            // reply with 19 and 30 respectively.
                            int iPort = br.ReadInt32();
                            ClientListeners.Add_OBSOLETE(((IPEndPoint)connection.socket.RemoteEndPoint).Address, iPort);
                            bw.Write((byte)19);
                            bw.Flush();
                            break;
                        }

                    case 29: // Enlist the connection for system notifications
                        {
                            int iPort = br.ReadInt32();
                            ClientListeners.Add(((IPEndPoint)connection.socket.RemoteEndPoint).Address, iPort);
                            bw.Write((byte)30);
                            bw.Flush();
                            break;
                        }

                    case 20: // Remove the connection from the system notification list
                        {
                            // Unlike 31, this removes by address only and reads no port.
                            ClientListeners.Remove_OBSOLETE(((IPEndPoint)connection.socket.RemoteEndPoint).Address);
                            break;
                        }

                    case 31: // Remove the connection from the system notification list
                        {
                            int iPort = br.ReadInt32();
                            ClientListeners.Remove(((IPEndPoint)connection.socket.RemoteEndPoint).Address, iPort);
                            break;
                        }

                    case 12: // Request the current installation id
                        {
                            bw.Write((byte)13);
                            bw.Write(solvoDor.Activation.GetInstallationID());
                            bw.Flush();
                            break;
                        }

                    case 14: // Get licence and other useful details for activation screen
                        {
                            //Get the license and other useful information for the activation screen
                            string personalLicense;
                            string company;
                            string licenseKey;
                            string productType;

                            string billingContact;
                            string technicalContact;
                            string accountsContact;
                            
                            // Null name, company and key strings become empty strings before
                            // writing, since BinaryWriter cannot write a null string. The expiry
                            // goes out as six integers from year down to second, followed by the
                            // product limits and then the product type and contacts.
                            solvoDor.Activation.ReadLicense("iQNetScan 6.2", out personalLicense, out company, out licenseKey, out productType, out billingContact, out technicalContact, out accountsContact);

                            bw.Write((byte)15);
                            bw.Write(personalLicense == null ? "" : personalLicense);
                            bw.Write(company == null ? "" : company);
                            bw.Write((byte)solvoDor.Activation.CurrentLicenseType);
                            bw.Write(licenseKey == null ? "" : licenseKey);

                            bw.Write(solvoDor.Activation.Expiration.Year);
                            bw.Write(solvoDor.Activation.Expiration.Month);
                            bw.Write(solvoDor.Activation.Expiration.Day);
                            bw.Write(solvoDor.Activation.Expiration.Hour);
                            bw.Write(solvoDor.Activation.Expiration.Minute);
                            bw.Write(solvoDor.Activation.Expiration.Second);
                            bw.Write(solvoDor.Activation.ProductLimit);
                            bw.Write(solvoDor.Activation.ProductLimitDays);

                            bw.Write(productType);
                            bw.Write(billingContact);
                            bw.Write(technicalContact);
                            bw.Write(accountsContact);

                            bw.Flush();

                            break;
                        }

                    case 16: // Save licence information from activation screen
                        {
                            bw.Write((byte)17);
                            try
                            {
                                // The fields are read in this order, with product type last, which
                                // is not the order command 14 writes them; the client must send
                                // them this way.
                                string personalLicense = br.ReadString();
                                string company = br.ReadString();
                                string licenseKey = br.ReadString();
                                string billingContact = br.ReadString();
                                string technicalContact = br.ReadString();
                                string accountsContact = br.ReadString();
                                string productType = br.ReadString();
                                
                                bw.Write(solvoDor.Activation.SaveLicense("iQNetScan 6.2", personalLicense, company, licenseKey, 
                                    billingContact, technicalContact, accountsContact, productType));

                                // The licensed count in the database is refreshed only after
                                // SaveLicense returns without throwing.
                                iDB.UpdateLicensedFor();
                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            break;
                        }

                    case 27: // Send a help request email
                        {
                            bw.Write((byte)28);
                            try
                            {
                                string strName = br.ReadString();
                                string strEmail = br.ReadString();
                                bool bSendScan = br.ReadBoolean();
                                long siteID = br.ReadInt64();

                                // Sends the result of SendSupportEmail as the reply Boolean, or
                                // false if reading or sending throws.
                                bw.Write(new HTMLMail().SendSupportEmail(strName, strEmail, bSendScan, siteID));
                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            break;
                        }

                    case 33: // Check for add-on
                        {
                            bw.Write((byte)34);
                            try
                            {
                                string strFilename = br.ReadString();
                                bool licence = br.ReadBoolean();
                                bool exists = false;
                                //Add the licence data if required
                                if (licence == true)
                                {
                                    // When the flag is set, the name is added to the licensed list
                                    // if missing; the reply then says whether the list contains
                                    // the name.
                                    if (!solvoDor.Activation.LicensedPlugInNames.Contains(strFilename))
                                    {
                                        solvoDor.Activation.LicensedPlugInNames.Add(strFilename);
                                    }
                                }
                                //Check if it exists
                                if (solvoDor.Activation.LicensedPlugInNames != null)
                                {
                                    exists = solvoDor.Activation.LicensedPlugInNames.Contains(strFilename);
                                }

                                bw.Write(exists);
                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            break;
                        }

                    case 35: // Update risks from Internet
                        {
                            try
                            {
                                bw.Write((byte)36);
                                string strURL = "";
                                try
                                {
                                    strURL = br.ReadString();
                                    // The reply code and acknowledgement are flushed before the
                                    // update runs, so the client gets its answer without waiting
                                    // for the download; an unreadable URL leaves the string empty
                                    // and skips the update.
                                    bw.Write(true);
                                }
                                catch (Exception ex)
                                {
                                    bw.Write(false);
                                }
                                bw.Flush();

                                    if (strURL != "")
                                    {
                                        //update risks
                                        AutoUpdateRisks aur = new AutoUpdateRisks();
                                        aur.UpdateRisksFromUrl(strURL);
                                    }


                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Unable to update risks, " + ex.ToString());
                            }

                            break;
                        }

                    case 48:
                        {
                            // The file ID is read before the reply, and the report is built after
                            // the reply is flushed, so the client is not kept waiting while it is
                            // generated.
                            long fileid = br.ReadInt64();

                            bw.Write((byte)49);
                            try
                            {
                                bw.Write(true);
                            }
                            catch (Exception ex)
                            {
                                bw.Write(false);
                            }
                            bw.Flush();
                            // Reports use the scan with the highest ID found for this file ID.
                            solvoDor.iQNetScan.Scan sc = iDB.GetScan(iDB.GetMaxScanID(fileid));
                            //Create the Flat File HTML report here
                            HTMLReports cr = new HTMLReports(fileid);
                            cr.CreateWebReports(sc, true);
                            cr.CleanUp();


                            break;
                        }
                    case 51:
                        {
                            try
                            {
                                bw.Write((byte)52);
                                string strURL = "";
                                try
                                {
                                    strURL = br.ReadString();
                                    bw.Write(true);
                                }
                                catch (Exception ex)
                                {
                                    bw.Write(false);
                                }
                                bw.Flush();

                                if (strURL != "")
                                {
                                    //update categories
                                    AutoUpdateCategories auc = new AutoUpdateCategories();
                                    auc.UpdateCategoriesFromUrl(strURL);
                                }

                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Unable to update categories, " + ex.ToString());
                            }

                            break;
                        }

                    case 59:
                        {
                            try
                            {
                                // Generates rule files and reports for every stripped scan of the
                                // file ID. No reply is written, and errors are only traced.
                                long FileID = br.ReadInt64();
                                string strErrorTmplFile = br.ReadString();


                                GenerateFlatFileRules generate = new GenerateFlatFileRules();
                                generate.FileNames = generate.setFileNames(FileID);
                                generate.Path = Config.GetValue("FFR Storage Folder") + FileID;
                                HTMLReports gr = new HTMLReports(FileID);
                                string errorMessage = string.Empty;
                                bool rsop = false;

                                Hashtable strippedScans = iDB.GetStrippedScans(FileID);
                                foreach (solvoDor.iQNetScan.Scan sc in strippedScans.Values)
                                {
                                    string[] delimiter = { "\\" };
                                    // Splits the host name at the first backslash only, and the
                                    // second part becomes the hostname; for example "DOM\host"
                                    // gives "host", and "A\B\C" gives "B\C".
                                    string[] arrName = sc.HostName.Split(delimiter, 2, StringSplitOptions.None);
                                    generate.IP = sc.IpAddress;
                                    generate.Hostname = arrName[1];



                                    gr.CreateWebReportsForHost(sc, generate, true);
                                    // The error text starts from the last partial report and is
                                    // replaced by a fixed message when the supplied-credentials
                                    // check below matches.
                                    errorMessage = gr.lastPartialReport(sc);
                                    string[][] credentials = sc.GetScanResults(Category.UserSuppliedCredentials);
                                    // Once any host sets rsop, it stays true for the rest of the
                                    // loop, so a single matching host makes the file's update
                                    // below pass 0 instead of 1.
                                    if (credentials.Length > 19 && credentials[19][5] == "No")
                                    {
                                        errorMessage = "Credentials supplied for the target are invalid, please amend to ensure it is valid.";
                                        rsop = true;
                                    }
                                    CreateWebReports.CreateErrorReport(errorMessage, strErrorTmplFile);

                                    gr.CleanUp();
                                    GenerateFlatFiles gf = new GenerateFlatFiles(generate.Path, Config.GetValue("FFR Storage Location"));
                                }
                                if (rsop)
                                {
                                    iDB.UpdateRsopInformation(FileID,0);
                                }
                                else
                                {
                                    iDB.UpdateRsopInformation(FileID, 1);
                                }
                            }

                            catch (Exception ex)
                            {
                                Trace.WriteLine("Error creating files, " + ex.ToString());
                            }
                            break;
                        }

                    case 55:
                        {
                            try
                            {
                                bw.Write((byte)56);
                                string strXMLList = "";
                                try
                                {
                                    // Same reply pattern as commands 35 and 51, but the category
                                    // list comes inline as text instead of from a URL.
                                    strXMLList = br.ReadString();
                                    bw.Write(true);
                                }
                                catch (Exception ex)
                                {
                                    bw.Write(false);
                                }
                                bw.Flush();
                                if (strXMLList != "")
                                {
                                    //update categories
                                    AutoUpdateCategories auc = new AutoUpdateCategories();
                                    auc.UpdateCategoriesFromXml(strXMLList);
                                }

                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Unable to update risks, " + ex.ToString());
                            }
                            break;
                        }

                    case 57:
                        {
                            try
                            {
                                bw.Write((byte)58);
                                string strXMLList = "";
                                try
                                {
                                    // Same reply pattern again, updating risks from inline text
                                    // instead of from a URL.
                                    strXMLList = br.ReadString();
                                    bw.Write(true);
                                }
                                catch (Exception ex)
                                {
                                    bw.Write(false);
                                }
                                bw.Flush();
                                if (strXMLList != "")
                                {
                                    //update risks
                                    AutoUpdateRisks aur = new AutoUpdateRisks();
                                    aur.UpdateRisksFromXml(strXMLList);
                                }

                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Unable to update risks, " + ex.ToString());
                            }
                            break;
                        }
                }

                // Flushes for every command, including those that write no reply or match no case.
                bw.Flush();
                connection.stream.Flush();

            }
            catch (Exception ex)
            {
                // Client disconnected unexpectedly while trying to send data
            }
        }
        /// <summary>
        /// Tells every registered client listener about the bad licence type and the current
        /// expiry.
        /// </summary>
        void Activation_BadLicense(Activation.LicenseType type)
        {
            ClientListeners.BadLicense(type, Activation.Expiration);
        }

        /// <summary>
        /// Tells every registered client listener about the good licence type, with its expiry and
        /// the product limit values.
        /// </summary>
        void Activation_GoodLicense(Activation.LicenseType type)
        {
            ClientListeners.GoodLicense(type, Activation.Expiration, Activation.ProductLimit, Activation.ProductLimitDays);
        }
    }
}
