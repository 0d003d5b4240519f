// Project:   iQNetScanServer
// Module:    iQFileScanServer.cs
//
// This module implements the main program class for this service.

#region Imports
using System;
using System.Collections;
using System.IO;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using System.Reflection;
using System.Threading;
using solvoDor;
using System.Net.Sockets;
using solvoDor.Common.Tools;
using solvoDor.iQNetScan;
using System.Net;
#endregion

namespace solvoDor.Service.iQFileScan
{
    /// <summary>
    /// Main entry point for service
    /// </summary>
    public class iQFileScanServer : iQServicePluginBase
    {
        #region Private members

        /// <summary>
        /// Handle of the thread running ThreadProc. A non-null value tells StartPlugin that a start
        /// already happened, so it stops first. Stop joins this thread as its last step.
        /// </summary>
        static private Thread m_threadMain = null;

        /// <summary>
        /// Set by Stop just before it joins the main thread. StartPlugin resets it before starting
        /// a new main thread.
        /// </summary>
        internal static ManualResetEvent m_eventStop = new ManualResetEvent(false);

		/// <summary>
		/// Starts empty and is set by ThreadProc to the directory of the executing assembly, once
		/// the startup delay is over.
		/// </summary>
		internal static string ExecutingPath = "";
		/// <summary>
		/// Database accessor shared by the scheduler, the command handler and DeleteRemoteFile.
		/// ThreadProc creates the database and tables before the scheduler thread exists, so every
		/// later use comes after that setup.
		/// </summary>
		internal static iQFileScanDatabase m_db = new iQFileScanDatabase();
		/// <summary>
		/// Every trace line in the class is filtered through this switch's TraceError, TraceInfo or
		/// TraceVerbose level.
		/// </summary>
		internal static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");

		/// <summary>
		/// The scan the scheduler is running, or null when it is idle. Stop, the cancel command and
		/// the license command read it from other threads. The scheduler swaps it while holding a
		/// lock on the old object.
		/// </summary>
		private Scan m_currentScan = null;
		#endregion

        #region StartPlugin
        /// <summary>
        /// Any earlier main thread is fully stopped first, so ThreadProc never runs twice. Both
        /// events are then reset and a fresh main thread is started. Exceptions are only logged, so
        /// a failed start leaves the plugin without a running thread.
        /// </summary>
        protected override void StartPlugin()
        {
            try
            {
                // Thread already running or ThreadProc will be called twice
                if (m_threadMain != null)
                {
                    // Shutdown properly
                    StopPlugin();
                }

                // Start the thread
                m_eventStop.Reset();
                // The scheduler loop ends as soon as m_stopping is set. A signal left over from an
                // earlier Stop would end a newly started scheduler at once, so it must be reset
                // here.
                m_stopping.Reset();
                m_threadMain = new Thread(new ThreadStart(ThreadProc));
                m_threadMain.Name = "iQFileScan Service";
                m_threadMain.Start();
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] " + e.ToString());
            }
       
        }
        #endregion

        #region ThreadProc
        /// <summary>
        /// Signalled by Stop. The scheduler waits on it for up to 30 seconds between passes, and
        /// checks it without waiting between queued scans.
        /// </summary>
        static ManualResetEvent m_stopping = new ManualResetEvent(false);
        
        /// <summary>
        /// Runs once per start. It waits, resolves the install path and builds the database
        /// connection from Config, decrypting the fourth parameter. It then creates the tables,
        /// starts activation and the results queue, and launches the scheduler thread. After that
        /// it returns, so this thread ends once setup is done. Any failure is logged and leaves the
        /// scheduler unstarted.
        /// </summary>
        private void ThreadProc()
        {
			try
			{
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Allowing host service to complete initialization");
				// 45000 ms is a 45-second delay before any database or activation work begins.
				Thread.Sleep(45000);

				Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Starting iQFileScan");

				// Get the executing path
				ExecutingPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

				// Set up the database info
				string[] param = {Config.dbParam1, Config.dbParam2, Config.dbParam3, Encryption.Decrypt(Config.dbParam4)};
				// The tables can only be created once the database object exists, so this order
				// must hold.
				m_db.CreateDatabase(Config.dbType, param);
				m_db.CreateFileScanTables();

				// Activation is started before the scheduler thread exists, so every license type
				// check in the scheduler runs after this call.
				Activation.Start("iQNetScan 6.2", 14, 10, 0, 24.0);

				// Result processing must be running before any scan can produce results. Stop
				// later waits for this queue to drain, then stops it.
				ResultsQueue.StartProcessing();

				Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] iQFileScan Service Started");

				// Start the scheduler thread
				m_ScanScheduleThread = new Thread(new ThreadStart(ScanScheduleThread));
				// The thread handle is kept in a static field so that Stop can join it.
				m_ScanScheduleThread.Name = "iQFileScan scheduler thread";
				m_ScanScheduleThread.Start();
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] " + e.ToString());
			}
		}
		#endregion

		#region StopPlugin

		/// <summary>
		/// All shutdown work happens in Stop.
		/// </summary>
		protected override void StopPlugin()
        {
		    Stop();
        }

		#endregion

		#region Stop
		/// <summary>
		/// Shutdown order matters. First signal m_stopping and cancel the current scan, then join
		/// the scheduler so no new scans start. Next wait for the results queue to empty, so
		/// results from the last scan are processed before the queue stops. Finally signal
		/// m_eventStop and join the main thread. The inner catch logs a failure, and the final
		/// "stopped" line is still written.
		/// </summary>
		void Stop()
		{
			try
			{

				Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Stopping iQFileScan Service...");

				try
				{
					// Wait until any scan has stopped
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Stopping any scans running...");
					
					m_stopping.Set();
					// Cancelling lets RunScan return early, so the scheduler join below does not
					// wait for a whole scan to finish.
					if (m_currentScan != null) m_currentScan.Cancel();
					if (m_ScanScheduleThread != null) m_ScanScheduleThread.Join();

					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Updates stopped.");

					// Flush the results queue
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Flushing results queue...");
					// WaitOne has no timeout here, so shutdown blocks until the queue signals that
					// it is empty.
					ResultsQueue.m_EmptyEvent.WaitOne();
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Results queue cleared...");

					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Stopping results processing...");
					ResultsQueue.StopProcessing();
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Processing stopped.");

					// Stop the main thread
					m_eventStop.Set();
					m_threadMain.Join();
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] " + e.ToString());
				}

				Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] iQFileScan Service stopped");

			}
			catch (Exception e)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] " + e.ToString());
			}
		}
		#endregion



		#region command processor

		protected override bool SupportsNetworkConnections()
		{
			return true;
		}
		
		/// <summary>
		/// Handles one request per call. A single command byte is read, and the reply starts with
		/// that command plus one, followed by the payload. BinaryWriter strings carry a length
		/// prefix, so the client must read them with matching BinaryReader framing. Commands 20 and
		/// 31 and unknown commands send no reply at all. Any exception is logged and the connection
		/// gets no further bytes from this call.
		/// </summary>
		protected override void DataReceived(iQServicePluginBase.Connection connection)
		{
            try
            {
                BinaryReader reader = new BinaryReader(connection.stream);
                BinaryWriter writer = new BinaryWriter(connection.stream);

                int cmd;
                // ReadByte returns -1 at end of stream, which falls to the default branch and is
                // logged as cmd=-1.
                cmd = connection.stream.ReadByte();
                switch (cmd)
                {
                    case 0: // ici_version
                        {
                            Version version = Assembly.GetExecutingAssembly().GetName().Version;

                            // Reply layout: byte 1, then Major, Minor, Build and Revision as four
                            // 4-byte ints, 17 bytes in total.
                            writer.Write((byte)1);
                            writer.Write((int)version.Major);
                            writer.Write((int)version.Minor);
                            writer.Write((int)version.Build);
                            writer.Write((int)version.Revision);
                            writer.Flush();
                        }
                        break;

                    case 2: // ici_databasedsn
                        {
                            // The five values are sent in the same order that command 4 reads
                            // them. dbParam4 is sent as stored, which is the form ThreadProc
                            // decrypts.
                            writer.Write((byte)3);
                            writer.Write(Config.dbType);
                            writer.Write(Config.dbParam1);
                            writer.Write(Config.dbParam2);
                            writer.Write(Config.dbParam3);
                            writer.Write(Config.dbParam4);
                            writer.Flush();
                        }
                        break;

                    case 4: // dbsn
                        {
                            // The reply byte is written before the payload is read. The fields are
                            // overwritten one by one, so a read error partway through leaves the
                            // earlier fields already replaced, and the reply is false. m_db is
                            // only built from Config in ThreadProc, so these values take effect on
                            // the next start.
                            writer.Write((byte)5);
                            try
                            {
                                Config.dbType = reader.ReadString();
                                Config.dbParam1 = reader.ReadString();
                                Config.dbParam2 = reader.ReadString();
                                Config.dbParam3 = reader.ReadString();
                                Config.dbParam4 = reader.ReadString();

                                writer.Write(true);
                            }
                            catch (Exception exc)
                            {
                                writer.Write(false);
                            }

                            writer.Flush();
                        }
                        break;

                    case 18: // ici_AddClientListener_obsolete
                        {
                            // The listener is keyed by the caller's remote IP address plus the
                            // session cookie it sends.
                            int sessionCookie = reader.ReadInt32();

                            ClientListeners.Add_OBSOLETE(((IPEndPoint)connection.socket.RemoteEndPoint).Address, sessionCookie);

                            writer.Write((byte)19);
                            writer.Flush();
                        }
                        break;

                    case 29:// ici_AddClientListener
                        {
                            int sessionCookie = reader.ReadInt32();

                            ClientListeners.Add(((IPEndPoint)connection.socket.RemoteEndPoint).Address, sessionCookie);

                            writer.Write((byte)30);
                            writer.Flush();
                        }
                        break;

                    case 20: // ici_RemoveClientListener_obsolete
                        {
                            // This event is received when the client program shuts down
                            ClientListeners.Remove_OBSOLETE(((IPEndPoint)connection.socket.RemoteEndPoint).Address);
                        }
                        break;

                    case 31:// ici_RemoveClientListener
                        {
                            // The cookie is read so that only the matching session for this
                            // address is removed. No reply is written.
                            int sessionCookie = reader.ReadInt32();

                            // This event is received when the client program shuts down
                            ClientListeners.Remove(((IPEndPoint)connection.socket.RemoteEndPoint).Address, sessionCookie);
                        }
                        break;

                    case 10: // ici_cancelScan
                        {
                            // Reply is byte 11 and then a bool, which is true only when the
                            // running scan's ID matches the requested one. The lock is the same
                            // one the scheduler holds when it swaps m_currentScan, so the check
                            // and the Cancel act on one scan. Any exception, including one from
                            // the lock when no scan is set, replies false.
                            writer.Write((byte)11);
                            try
                            {
                                long scanId = reader.ReadInt64();

                                lock (m_currentScan)
                                {
                                    if (m_currentScan.ID.Equals(scanId))
                                    {
                                        m_currentScan.Cancel();
                                        writer.Write(true);
                                    }
                                    else
                                    {
                                        Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Scan #" + scanId + " not currently running");
                                        writer.Write(false);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                writer.Write(false);
                            }

                            writer.Flush();
                        }
                        break;

                    case 12: // ici_getInstallationID
                        {
                            // Reply is byte 13 followed by the installation ID.
                            writer.Write((byte)13);
                            writer.Write(Activation.GetInstallationID());
                            writer.Flush();
                        }
                        break;

                    case 14: // ici_GetLicense
                        {
                            string userName, orgName;
                            string serial = null;
                            string platformID = null;
                            string supportName = null;
                            string supportPhone = null;
                            string supportEmail = null;

                            // Any of the out values may come back null.
                            Activation.ReadLicense("iQNetScan 6.2", out userName, out orgName, out serial, out platformID, out supportName, out supportPhone, out supportEmail);

                            writer.Write((byte)15);
                            // BinaryWriter.Write(string) throws on null, so these three fields are
                            // sent as empty strings instead.
                            writer.Write(userName == null ? "" : userName);
                            writer.Write(orgName == null ? "" : orgName);
                            // The license type goes out as a single byte. The expiration follows
                            // as six ints: year, month, day, hour, minute, second.
                            writer.Write((byte)Activation.CurrentLicenseType);
                            writer.Write(serial == null ? "" : serial);
                            writer.Write((int)Activation.Expiration.Year);
                            writer.Write((int)Activation.Expiration.Month);
                            writer.Write((int)Activation.Expiration.Day);
                            writer.Write((int)Activation.Expiration.Hour);
                            writer.Write((int)Activation.Expiration.Minute);
                            writer.Write((int)Activation.Expiration.Second);
                            writer.Write(Activation.ProductLimit);
                            writer.Write(Activation.ProductLimitDays);
                            writer.Write(platformID);
                            writer.Write(supportName);
                            writer.Write(supportPhone);
                            writer.Write(supportEmail);
                            writer.Flush();
                        }
                        break;

                    case 16: // ici_SetLicense
                        {
                            // Seven strings are read in a fixed order and SaveLicense's result is
                            // sent back. If the license saved is a demo license, a running scan is
                            // cancelled. A read or save exception replies false.
                            writer.Write((byte)17);
                            try
                            {
                                string userName, orgName;
                                string serial;
                                string platformID;
                                string supportName;
                                string supportPhone;
                                string supportEmail;

                                userName = reader.ReadString();
                                orgName = reader.ReadString();
                                serial = reader.ReadString();
                                platformID = reader.ReadString();
                                supportName = reader.ReadString();
                                supportPhone = reader.ReadString();
                                supportEmail = reader.ReadString();

                                writer.Write(Activation.SaveLicense("iQNetScan 6.2", userName, orgName, serial, platformID, supportName, supportPhone, supportEmail));

                                // Disable any scanning that is going on at 
                                // the moment (if the product is restricted)
                                if (m_currentScan != null && 
                                    Activation.CurrentLicenseType == Activation.LicenseType.Demo)
                                {
                                    m_currentScan.Cancel();
                                }

                            }
                            catch (Exception e)
                            {
                                writer.Write(false);
                            }
                            writer.Flush();
                        }
                        break;

                    case 33:
                        {
                            // Reply is byte 34 and then whether the plug-in name is in the
                            // licensed list after this call. For example, name "X" with add=true
                            // and an empty list is added, and the reply is true. With add=false
                            // and "X" absent, the reply is false. A null list always gives false.
                            writer.Write((byte)34);

                            try
                            {
                                string plugInName = reader.ReadString();
                                bool addPlugIn = reader.ReadBoolean();
                                bool plugInLicense = false;

                                if (addPlugIn && Activation.LicensedPlugInNames != null && !Activation.LicensedPlugInNames.Contains(plugInName))
                                    Activation.LicensedPlugInNames.Add(plugInName);

                                if (Activation.LicensedPlugInNames != null)
                                    plugInLicense = Activation.LicensedPlugInNames.Contains(plugInName);

                                writer.Write(plugInLicense);
                            }
                            catch (Exception exc)
                            {
                                writer.Write(false);
                            }
                            writer.Flush();
                        }
                        break;

                    case 38: // ici_getbadwordlist
                        {
                            // Reply is byte 39, each word as a string, then an empty string
                            // marking the end. On error only the empty string is sent, which the
                            // client reads as an empty list.
                            writer.Write((byte)39);

                            try
                            {
                                ArrayList badWords = LoadBadWordList();

                                foreach (string word in badWords)
                                {
                                    writer.Write(word);
                                }

                                writer.Write(""); // terminate list with blank
                            }
                            catch (System.Exception exc)
                            {
                                writer.Write(""); // send empty list
                            }

                            writer.Flush();
                        }
                        break;

					case 53:
						{							
							// Four strings and an Int64 site ID are read in this order. Unlike the
							// other commands, the reply byte 54 is written only after the deletion
							// has been attempted, so the client waits for the file work to finish.
							string domain = reader.ReadString();
							string machine = reader.ReadString();
							string localpath = reader.ReadString();
							string username = reader.ReadString();
							long SiteID=reader.ReadInt64();
							bool bRet=DeleteRemoteFile(domain, machine, localpath, 
								username, SiteID);
							writer.Write((byte)54);

							writer.Write(bRet);
							writer.Flush();
						}
						break;

					default:
                        // No reply is written for an unknown command.
                        Trace.WriteLineIf(m_switchLogging.TraceError, "Unknown command, cmd="+cmd);
                        break;
                }

                writer.Flush();
                connection.stream.Flush();
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, "Exception processing command from Admin pool, " + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Reads badwords.txt from the assembly's directory, one word per line, upper-cased. Lines
        /// "foo" and "Bar" give ["FOO", "BAR"]. The lock on the type stops concurrent callers
        /// reading the file at once. If opening or reading fails, the error is logged and the words
        /// read so far are returned, which is an empty list when the open failed.
        /// </summary>
        internal static ArrayList LoadBadWordList()
        {
            ArrayList badWords = new ArrayList();

            lock (typeof(iQFileScanServer))
            {
                string badWordFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "badwords.txt");

                try
                {
                    StreamReader textReader = File.OpenText(badWordFilePath);
                    string word;

                    word = textReader.ReadLine();

                    while (word != null)
                    {
                        badWords.Add(word.ToUpper());

                        word = textReader.ReadLine();
                    }

                    // Close is reached only when every line was read without an exception.
                    textReader.Close();
                }
                catch
                {
                    Trace.WriteLineIf(m_switchLogging.TraceError, string.Format("Unable to load bad word list({0})", badWordFilePath));
                }
            }

            return badWords;
        }

        internal static bool IsFree()
        {
            // Always false.
            return false;
        }

        /// <summary>
        /// Set by ThreadProc and joined by Stop.
        /// </summary>
        private static Thread m_ScanScheduleThread;

        /// <summary>
        /// Every 30 seconds until m_stopping is set, one pass deletes old scans and clears the
        /// active-scan flags. It then drains the queue through GetNextScan, running each scan to
        /// completion on this thread. Under a demo license each scan is marked restricted and given
        /// the current result table size. An exception in one pass is logged and the loop carries
        /// on with the next pass.
        /// </summary>
        void ScanScheduleThread()
        {
            try
            {
                // Get each scan that needs running
                while (!m_stopping.WaitOne(30000, false))
                {
                    // Get each scan that needs running
                    try
                    {
						// first delete old scans
						m_db.DeleteOldScans();
						// clear the 'active scan' flags
						m_db.ClearActiveScanResults();

                        Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Looking for iQFileScan Scans...");
                        Scan queuedScan = m_db.GetNextScan();

                        // WaitOne(0) only polls the event, so a stop request ends the drain
                        // between scans without blocking.
                        while (queuedScan != null && !m_stopping.WaitOne(0, false))
                        {
                            if (m_currentScan != null)
                            {
                                // The swap happens while holding the previous scan's lock, so a
                                // cancel command already inside that lock finishes against the old
                                // scan first. When nothing is set there is no object to lock, so
                                // the value is assigned directly.
                                lock (m_currentScan) m_currentScan = queuedScan;
                            }
                            else
                            {
                                m_currentScan = queuedScan;
                            }

                            // Determine if this has been queued for a restricted scan
                            if (Activation.CurrentLicenseType == Activation.LicenseType.Demo)
                            {
                                queuedScan.restricted = true;
                                queuedScan.resultTableSize = m_db.GetResultTableSize();
                            }

                            // Blocks this thread until the scan finishes or is cancelled. Stop's
                            // join relies on that cancel to return in good time.
                            queuedScan.RunScan();

                            queuedScan = m_db.GetNextScan();
                        }

                        if (m_currentScan != null)
                        {
                            // Cleared once the queue is empty or a stop is seen, so the license
                            // command does not cancel a scan that has finished.
                            lock (m_currentScan) m_currentScan = null;
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(m_switchLogging.TraceError, "Unexpected scan error in iQFileScan\n" + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(m_switchLogging.TraceError, "Unexpected scheduler error in iQFileScan\n" + e.ToString());
            }
        }
		/// <summary>
		/// Resolves the path and drops any impersonation at once, so the caller gets only the
		/// string.
		/// </summary>
		static private string GetRemotePath(
			string domain, string machine, string localpath, long SiteID)
		{
			ImpersonateUser impersonation;
			string sRet=GetRemotePath(domain,machine,localpath,out impersonation, SiteID);
			if (impersonation!=null) impersonation.Stop();
			return sRet;	
		}

		/// <summary>
		/// When the domain and machine match this computer, ignoring case, localpath is returned as
		/// it is and no impersonation takes place. Otherwise the site's credentials are tried in
		/// order, and null stands for the service account. For domain "CORP" and machine "PC1" the
		/// order is "CORP\PC1", then "CORP", then "DEFAULT", then the service account. On success
		/// theUser is left impersonating, and the caller must call Stop on it.
		/// </summary>
		static private string GetRemotePath(
			string domain, string machine, string localpath, 
			out ImpersonateUser theUser, long SiteID)
		{
			// See if this file is a logged on file first 
			// so we exit fast 98%+ of the time
			theUser=null;

			string tmpDomain,tmpMachine;

			// Gets this computer's domain and name to compare with the target.
			solvoDor.Common.Tools.Discovery.GetDomainAndComputer(Environment.MachineName,out tmpDomain,out tmpMachine);
			if ( tmpDomain.ToUpper().Equals(domain.ToUpper()) &&
				tmpMachine.ToUpper().Equals(machine.ToUpper()))
			{
				return localpath;
			}
			// The credentials table is keyed by target name for the given site.
			Hashtable dCredentials=m_db.GetCredentials(SiteID);

			ArrayList aCredentials=new ArrayList();
			if (dCredentials.Contains(domain+@"\"+machine))
				aCredentials.Add(dCredentials[domain+@"\"+machine]);
			if (dCredentials.Contains(domain))
				aCredentials.Add(dCredentials[domain]);
			if (dCredentials.Contains("DEFAULT"))
				aCredentials.Add(dCredentials["DEFAULT"]);
			// Always try it as the service account just in case no creds were
			// specified.
			aCredentials.Add(null);

			string remoteFilename=null;
			foreach (Credentials cred in aCredentials)
			{
				if (cred!=null)
				{

					theUser=new ImpersonateUser(
						cred.Username,cred.Domain,cred.Password,
						false);

					// A nonzero ErrorCode means the logon failed. That credential is skipped
					// without starting impersonation.
					if (theUser.ErrorCode!=0)
					{
						Trace.WriteIf(m_switchLogging.TraceError, "Error Logging In Using details for target "+cred.Target+" - ");
						Trace.WriteIf(m_switchLogging.TraceError, "Domain: "+cred.Domain+" ");
						Trace.WriteIf(m_switchLogging.TraceError, "Username: "+cred.Username+" ");
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error Code: "+theUser.ErrorCode);
						// jump to the next cred
						continue;
					}
					
					// Display the account information.
					Trace.WriteIf(m_switchLogging.TraceVerbose, "Using the following credentials for target "+cred.Target+" - ");
					Trace.WriteIf(m_switchLogging.TraceVerbose, "Domain: "+cred.Domain+" ");
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Username: "+cred.Username);
					// Impersonation starts here, so the path lookup below runs as this account.
					theUser.Start();
				}
				else
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, 
						"Using Service Credentials for "+domain+@"\"+machine);
				}
				
				// A null result means the path could not be resolved under the current identity,
				// and the next credential is tried.
				remoteFilename=solvoDor.Common.Tools.Discovery.GetRemotePath(machine, localpath);
				if (remoteFilename!=null) break;
				// Impersonation is ended before the next attempt. A null credential started none,
				// so there is nothing to stop.
				if (cred!=null)
				{
					theUser.Stop();
					theUser=null;
				}
			}
			// Null when every credential failed to resolve the path.
			return remoteFilename;

		}

		/// <summary>
		/// Resolves the path under impersonation. The file is deleted only when the path resolves
		/// and the file exists. Returns true only when both the file and its database record were
		/// deleted. The finally block ends impersonation whatever the outcome.
		/// </summary>
		static private bool DeleteRemoteFile(string domain, string machine, 
			string localpath, string username, long SiteID)
		{
			bool bRet=false;
			ImpersonateUser theUser=null;

			try
			{

				string remoteFilename=
					GetRemotePath(domain, machine, localpath, out theUser,SiteID);
				

				if (remoteFilename != null && File.Exists(remoteFilename))
				{
					File.Delete(remoteFilename);
					// The database record is removed only after File.Delete succeeds. If the
					// delete throws, the record stays and the result is false.
					m_db.DeleteFile(domain, machine, localpath, username, SiteID);
					bRet=true;
				}
				else if (remoteFilename==null)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, 
						"Unable to work out remote path for "+localpath+" on "+machine);
				}
				else if (!File.Exists(remoteFilename))
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, 
						"Unable to locate remote file "+remoteFilename);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, 
					"Failed to delete "+localpath+" on "+machine);
				Trace.WriteLineIf(m_switchLogging.TraceError, 
					e.Message);
			}
			finally
			{
				// The identity from GetRemotePath is still active here. Stopping it in finally
				// covers the exception paths too.
				if (theUser!=null) theUser.Stop();
			}
			return bRet;
		}
	}
}
