/*
 * Runs one network inventory scan at a time through static members. Start resets state, checks the
 * licence limit, expands the scan's members into a de-duplicated machine list and queues
 * ScanTarget for each machine on a VariableThreadPool. ScanTarget pings its target, tries
 * credentials until WMI connects, runs the template queries (installed software and usage come
 * from the registry through StdRegProv) or falls back to RemoteRegistry, then saves results and
 * states. Workers share _jobCount under m_objLockable, m_htScanTimeouts, m_alScannedMachines and
 * the m_bCancelled flag set by CancelImpl. Start waits for _jobCount to reach zero, then finishes
 * reports, mail, outcome and rescheduling.
 */
using System;
using System.Collections;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using solvoDor.Common.Tools;
using iQNetScan.DAL;
using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	internal class iQNetScan
	{
	    /// <summary>
	    /// Class IDs matched against Query.WMIClassID in ScanTarget. They pick how each returned
	    /// object is named, which class gets an extra WHERE clause, which classes read the registry
	    /// instead of running the WMI searcher, and which class uses the SecurityCenter namespace.
	    /// </summary>
	    private const int WMI_WIN32_BIOS	= 1;
		private const int WMI_WIN32_CODECFILE = 2;
		private const int WMI_WIN32_COMPUTERSYSTEM = 3;
		private const int WMI_WIN32_DESKTOP = 4;
		private const int WMI_WIN32_ENVIRONMENT = 5;
		private const int WMI_WIN32_LOGICALDISK = 6;
		private const int WMI_WIN32_NETWORKADAPTERCONFIGURATION = 7;
		private const int WMI_WIN32_ODBCDATASOURCESPECIFICATION = 8;
		private const int WMI_WIN32_OPERATINGSYSTEM = 9;
		private const int WMI_WIN32_PHYSICALMEDIA = 10;
		private const int WMI_WIN32_PHYSICALMEMORY = 11;
		private const int WMI_WIN32_PRINTER = 12;
		private const int WMI_WIN32_PROCESS	= 13;
		private const int WMI_WIN32_PROCESSOR = 14;
		private const int WMI_WIN32_QUICKFIXENGINEERING = 15;
		private const int WMI_WIN32_SERVICE	= 16;
		private const int WMI_WIN32_SHARE =	17;
		private const int WMI_WIN32_SOFTWAREFEATURE	= 18;
		/// <summary>
		/// Property IDs written into Result rows for the software feature class; ScanTarget emits a
		/// row for one of them only when the template query's htRegKeysKeyedByPropertyID contains
		/// that ID.
		/// </summary>
		private const long WMI_WIN32_SOFTWAREFEATURE_USAGE = 592;
		private const long WMI_WIN32_SOFTWAREFEATURE_LAST_USED = 599;
		private const long WMI_WIN32_SOFTWAREFEATURE_CAPTION = 594;
		private const long WMI_WIN32_SOFTWAREFEATURE_DESC = 595;
		private const long WMI_WIN32_SOFTWAREFEATURE_IDNUMBER = 596;
		private const long WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE = 597;
		private const long WMI_WIN32_SOFTWAREFEATURE_PRODUCT_NAME = 601;
		private const long WMI_WIN32_SOFTWAREFEATURE_VENDOR = 603;
		private const long WMI_WIN32_SOFTWAREFEATURE_VERSION = 604;
        private const int WMI_WIN32_VIDEOCONTROLLER = 19 ;
		private const int WMI_WIN32_INSTALLEDSOFTWARE = 20;
		private const int WMI_WIN32_ANTIVIRUS = 21;
		/// <summary>
		/// Expands domains, workgroups and IP targets into ScanMember lists; kept in a static field
		/// so CancelImpl can set its Cancel flag while Start is still expanding members.
		/// </summary>
		private static Formatting _targetMembers = null;
		/// <summary>
		/// Queries for the scan's template, built once in Start and read by every ScanTarget job,
		/// so the list must not change while jobs run.
		/// </summary>
		private static ArrayList m_alTemplateQueries;
		/// <summary>
		/// Pool that runs the ScanTarget jobs; Initialize kills and replaces it for each scan, and
		/// KillThreadPool and CancelImpl reach it from other threads.
		/// </summary>
		private static solvoDor.Common.Tools.VariableThreadPool m_threadPool = null;
		/// <summary>
		/// Outcome text written to the database at the end of Start or by CancelImpl; the licence
		/// gate, failures and cancellation overwrite it.
		/// </summary>
		private static string m_strScanStatus;
		/// <summary>
		/// The scan in progress. Start overwrites it, so the class tracks a single scan at a time,
		/// and workers read its ID and SiteID for their database writes.
		/// </summary>
		private static solvoDor.iQNetScan.Scan m_objScan;
		//Allow the scan to be cancelled
		internal static bool m_bCancelled = false;
		/// <summary>
		/// Scan to cancel, set by the CancelScan overloads just before CancelImpl starts; 0 means
		/// cancel whatever scan is running.
		/// </summary>
		private static long m_lCancelScanID = 0;
		internal static bool ScanCancelled{ get {return m_bCancelled;} }

		/// <summary>
		/// Site credentials keyed by upper-cased target, domain or parent name, plus an optional
		/// "DEFAULT" entry; every worker reads it while choosing how to connect.
		/// </summary>
		private static Hashtable m_hashCredentials = new Hashtable();
		/// <summary>
		/// Machine counts per domain, workgroup, group or custom selection, filled while Start
		/// expands members; Start clears it and sets it to null once post-processing completes.
		/// </summary>
		private static Hashtable m_hashSummaryFields = new Hashtable();
		/// <summary>
		/// Guards _jobCount and the queueing loop so job counting and AddJob do not interleave with
		/// JobCompleted.
		/// </summary>
		private static Object m_objLockable = new object();
		internal static ArrayList m_alMachinesWithCleanSoftware = new ArrayList();
		/// <summary>
		/// IDs of machines already counted against the licence; loaded from the database in Start
		/// and grown by LicenseCheck under a lock on the list itself.
		/// </summary>
		private static ArrayList m_alScannedMachines = new ArrayList();
		//MaxPing is an AppSetting that returns the max ping timeout
		internal static int m_MaxPing;
		/// <summary>
		/// Counts timed-out machines whose partial result threw while being saved; Initialize
		/// resets it.
		/// </summary>
		internal static int m_lScanFailures;
		/// <summary>
		/// Target string mapped to its Machine for jobs that were aborted or hit a thread-abort WMI
		/// error; after all jobs finish, Start writes a "Partial Scan" result for each entry.
		/// </summary>
		internal static Hashtable m_htScanTimeouts;
		/// <summary>
		/// Licence limit on distinct machines, taken from Activation.ProductLimit in Start and
		/// compared in LicenseCheck.
		/// </summary>
		private static int iAllowed;
		internal static bool bCheckVirusDefinitions = false;

		/// <summary>
		/// Outcome of one template query on one machine. ScanTarget adds one per query to a list
		/// that SetWMIClassStates saves; an instance starts as Successful and is lowered to Partial
		/// or Failed by the catch blocks.
		/// </summary>
		internal class MachineScanClass
		{
			internal long WMIClassID;
			internal WMIClassStatusEnum StatusEnumID = WMIClassStatusEnum.Successful;
			internal MachineScanClass(){}

			internal MachineScanClass(long WMIClassID, WMIClassStatusEnum StatusEnumID)
			{
				this.WMIClassID = WMIClassID;
				this.StatusEnumID = StatusEnumID;
			}
		}

		/// <summary>
		/// Detail saved beside States by ScanTarget's finally block: Successful and With_Errors go
		/// with Scanned, while Does_Exist and Does_Not_Exist go with Failed, split on whether the
		/// target answered the ping.
		/// </summary>
		internal enum SubStates
		{
			Successful = 0,
			With_Errors = 1,
			Does_Not_Exist = 2, 
			Does_Exist = 3
		}
		internal enum States {
			Scanned = 0,
			Failed = 1
		};
		internal enum WMIClassStatusEnum
		{
			Successful = 0,
			Partial = 1,
			Failed = 2
		};

		/// <summary>
		/// Prepares per-scan state: replaces the thread pool using the site's settings and,
		/// whatever happens while reading them, resets the shared tables, counters and cancel flag
		/// in the finally block. Start must set m_objScan first, because every setting is read by
		/// m_objScan.SiteID.
		/// </summary>
		private static void Initialize() 
		{
			try
			{
				try
				{
					// The previous scan's pool is killed first; a failure there is logged and does
					// not stop the new pool from being built.
					if (m_threadPool != null)
					{
						m_threadPool.Kill();
					}
				
					m_threadPool = null;
				}
				catch (Exception excp)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, excp);
				}

				// Settings are per site; if any read or parse throws, the outer catch builds a
				// fixed pool instead.
				int maxWorkerThreads = Utils. GetInt(iQNetScanServicePlugin.iDB.GetSetting("MAXTHREADS", m_objScan.SiteID).ParamValue);
				int minWorkerThreads = 1;
				int initialWorkerThreads = Utils.GetInt(iQNetScanServicePlugin.iDB.GetSetting("INITIALTHREADCOUNT", m_objScan.SiteID).ParamValue);
				int threadIdleTimeout = 30;

				// Together these two checks always leave initialWorkerThreads equal to
				// maxWorkerThreads: with max 8 and initial 3 the second check raises it to 8, and
				// with initial 12 the first lowers it to 8.
				if (maxWorkerThreads < initialWorkerThreads)
				{
					initialWorkerThreads = maxWorkerThreads;
				}

				if (initialWorkerThreads < maxWorkerThreads)
				{
					initialWorkerThreads = maxWorkerThreads;
				}

				int threadTimeout = Utils.GetInt(iQNetScanServicePlugin.iDB.GetSetting("MAXTIMEOUT", m_objScan.SiteID).ParamValue);

				// With THREADMANAGER false the pool is built without a per-job timeout; when true,
				// the MAXTIMEOUT value is passed as the extra argument.
				if (!Utils.GetBool(iQNetScanServicePlugin.iDB.GetSetting("THREADMANAGER", m_objScan.SiteID).ParamValue))
				{
					Trace.WriteLine("Initializing threads without active timeout management");
      				m_threadPool = new solvoDor.Common.Tools.VariableThreadPool(maxWorkerThreads, minWorkerThreads, initialWorkerThreads, threadIdleTimeout);
				}
				else
				{
					Trace.WriteLine("Initializing threads with active timeout management");
					m_threadPool = new solvoDor.Common.Tools.VariableThreadPool(maxWorkerThreads, minWorkerThreads, initialWorkerThreads, threadIdleTimeout, threadTimeout);
				}
			}
			catch
			{
				// Fallback used when any setting read above fails: max, min and initial workers of
				// 4, the same idle timeout of 30 as above and a timeout argument of 480.
				m_threadPool = new solvoDor.Common.Tools.VariableThreadPool(4,4,4,30, 480);
			}
			finally
			{
				// Runs even when pool creation fails, so every scan starts with empty credential,
				// summary and timeout tables, a zero failure count and m_bCancelled cleared.
				m_hashSummaryFields = new Hashtable();
				m_hashCredentials = new Hashtable();

				m_alMachinesWithCleanSoftware = new ArrayList();
				m_htScanTimeouts = new Hashtable();
				// MaxPing from configuration, default 1000, becomes each ping's Timeout in
				// ScanTarget; a non-numeric value makes int.Parse throw out of Initialize and into
				// Start's outermost catch.
				m_MaxPing = int.Parse(solvoDor.Config.GetValue("MaxPing", "1000"));
				m_bCancelled = false;
				m_lScanFailures = 0;
				m_htScanTimeouts = new Hashtable();
			}
		}

		/// <summary>
		/// Returns a copy so callers can enumerate it while Start is still adding counts; after a
		/// completed scan it returns null, because Start sets the field to null.
		/// </summary>
		internal static Hashtable SummaryFields
		{
			get
			{
				if (m_hashSummaryFields!=null)
				{
					return (Hashtable)m_hashSummaryFields.Clone();
				}
				return null;
			}
		}

		internal static DateTime ScanScheduledTime
		{
			get
			{	
				return m_objScan.ScheduledTime;
			}
		}

		internal static DateTime ScanStartTime
		{
			get
			{	
				return m_objScan.StartTime;
			}
		}

		/// <summary>
		/// Jobs not yet finished: Start sets it to the machine count before queueing, each
		/// ScanTarget decrements it in its finally block, and Start polls it through Running.
		/// </summary>
		private static int _jobCount = 0;

		/// <summary>
		/// Called from the innermost finally of ScanTarget, so jobs that return early or throw
		/// still count down and Start's wait loop can end.
		/// </summary>
		private static void JobCompleted()
		{
			lock(m_objLockable)
			{
				_jobCount--;
			}
		}

		/// <summary>
		/// True while any queued job has not completed; read under the same lock JobCompleted
		/// takes.
		/// </summary>
		private static bool Running()
		{
			lock(m_objLockable)
			{
				return _jobCount > 0 ? true : false;
			}
		}

		/// <summary>
		/// Runs a whole scan on the caller's thread and returns when it finishes, is refused by the
		/// licence gate or is cancelled. Initialize needs m_objScan, and the template queries and
		/// credentials must be loaded before any job is queued. The outermost catch only logs, so a
		/// failure before the member expansion records no outcome.
		/// </summary>
		internal static void Start(solvoDor.iQNetScan.Scan scan)
		{
			try
			{
				m_objScan = scan;

				Initialize();

				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Starting Scan: " + scan.ID);

				//Set the start time
				m_objScan.StartTime = DateTime.Now;
				// The start time and the Started property are written before the licence check, so
				// a refused scan still has its start recorded.
				iQNetScanServicePlugin.iDB.UpdateScanStartTime(m_objScan.ID, m_objScan.StartTime);
				iQNetScanServicePlugin.iDB.ScanProperties_cr(m_objScan, (long)solvoDor.iQNetScan.Interfaces.solvoDorDataAccess.ScanProperties.Started);	
				ClientListeners.ScanStarted(scan.ID);

				// CancelImpl ignores a scan whose Outcome is set, so clearing it here lets this
				// scan be cancelled.
				m_objScan.Outcome = null;
				m_strScanStatus = "Started";
				
				//Create a WMI query list for the given WMITemplateID
				m_alTemplateQueries = CreateWMIQueries.FormatWMIQueries(m_objScan.TemplateID);
					
				//Get the credentials specified for the current scan
				m_hashCredentials = iQNetScanServicePlugin.iDB.GetCredentials(m_objScan.SiteID);

				//Ensure that the scanners License is still valid.
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Validating license....");

				// The licence gate. A scan goes ahead only when the type is Unlimited, Demo or
				// Limited, the limit is non-zero, and no more machines are recorded than the
				// limit allows.
				iAllowed = 0;
       
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Using per node licensing");

				// Machines already counted against the licence; LicenseCheck adds newly scanned
				// ones during this scan.
				m_alScannedMachines = iQNetScanServicePlugin.iDB.GetScannedMachineIDs();

				iAllowed = Activation.ProductLimit;

				// Starts true, so every licence type other than the three valid ones stops the
				// scan; only a valid type with a non-zero limit clears it.
				bool bRanout = true;
              
				switch(solvoDor.Activation.CurrentLicenseType)
				{
					case solvoDor.Activation.LicenseType.Unlimited :
					case solvoDor.Activation.LicenseType.Demo :
					case solvoDor.Activation.LicenseType.Limited:
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "License Validated");
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "License Expires: " + Activation.Expiration);
						if (iAllowed==0)
						{
							m_strScanStatus = "Limit Reached";
						}
						else
						{	
							bRanout = false;
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Number of targets (distinct) allowed for this scan: " + iAllowed);
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Number of targets (distinct) scanned to date: " + m_alScannedMachines.Count);
						}
						break;
					case solvoDor.Activation.LicenseType.DemoExpired :
						m_strScanStatus = "Demo Expired";
						break;
					case solvoDor.Activation.LicenseType.Expired :
						m_strScanStatus = "License Expired";
						break;
					case solvoDor.Activation.LicenseType.Invalid :
						m_strScanStatus = "Invalid License";
						break;
					case solvoDor.Activation.LicenseType.NotCustomer :
						m_strScanStatus = "Not Registered";
						break;
					case solvoDor.Activation.LicenseType.OverActivated :
						m_strScanStatus = "Over Activated";
						break;
					case solvoDor.Activation.LicenseType.Unlicensed :
						m_strScanStatus = "Unlicensed";
						break;
				}

				// Applies to every licence type: a limit of 50 with 51 machines on record stops
				// the scan even when the type is Unlimited. A count equal to the limit passes
				// here, and LicenseCheck then refuses only machines not yet counted.
				if (m_alScannedMachines.Count > iAllowed)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "License has been exceeded, please contact support@vendor.example");
					m_strScanStatus = "License Exceeded";
					bRanout = true;
				}

				// Refused scans end here without expanding members: mail is sent, outcome and end
				// time are stored and listeners are told the scan is complete. The return happens
				// before the inner try, so its finally does not run and no next occurrence is
				// scheduled for a recurring scan.
				if (bRanout)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Scan cancelled");
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, m_strScanStatus);

					m_objScan.EndTime = DateTime.Now;

					HTMLMail robjHTMLMail = new HTMLMail(scan, null);
					// Demo and Unlimited licences get the limit-exceeded mail; every other type
					// gets the activation-failure mail.
					if (solvoDor.Activation.CurrentLicenseType == Activation.LicenseType.Demo)
					{
						robjHTMLMail.SendLicenseExceeded(m_strScanStatus);
					}
					else if (solvoDor.Activation.CurrentLicenseType == Activation.LicenseType.Unlimited)
					{
						robjHTMLMail.SendLicenseExceeded(m_strScanStatus);
					}
					else
					{
						robjHTMLMail.SendActivationFailure(m_strScanStatus);
					}

					iQNetScanServicePlugin.iDB.UpdateScanOutCome(m_objScan, m_strScanStatus);
					iQNetScanServicePlugin.iDB.UpdateScanEndTime(m_objScan.ID, m_objScan.EndTime);

					ClientListeners.ScanComplete(m_objScan.ID);

					return;
				}

				try
				{
					//Get the list of targets for the named scan
					ArrayList members = iQNetScanServicePlugin.iDB.GetScanMembers(m_objScan.ID);
					//Store all the members of the group
					ArrayList machines = new ArrayList();

					//Temporarily store the scan targets at a class level so that
					//if the scan is cancelled then we can access to cancel all
					//scans.
					_targetMembers = new Formatting();

					// Each member is expanded into ScanMember entries according to its target type
					// and counted in the summary; target types not listed in the switch add
					// nothing.
					foreach (solvoDor.iQNetScan.ScanMember m in members)
					{
						ArrayList alMembers = new ArrayList();

						switch(m.TargetTypeID)
						{
							case (long)solvoDor.iQNetScan.TargetTypes.Domain :
								alMembers = _targetMembers.GetMembersFromDomain(m_objScan.ID, m.Target, true);
								// The summary key joins the type and target name, so a domain
								// listed twice keeps the count from its last expansion.
								m_hashSummaryFields["Domain: " + m.Target] = alMembers.Count;
								break;
							case (long)solvoDor.iQNetScan.TargetTypes.Workgroup :
								alMembers = _targetMembers.GetMembersFromDomain(m_objScan.ID, m.Target, false);
								m_hashSummaryFields["Workgroup: " + m.Target] = alMembers.Count;
                                break;
							case (long)solvoDor.iQNetScan.TargetTypes.Server :
							case (long)solvoDor.iQNetScan.TargetTypes.PC :
							case (long)solvoDor.iQNetScan.TargetTypes.SambaServer:
								alMembers.Add(m);
                                //we dont want to allow 1 custom selection per target,
                                //since an entire domain or workgroup can be a part
                                //of a targetted selection, this will allow someone
                                //to customize the no. of machines in a smart reporting target
								int iValue=1;

								// Single-machine members share one key: two PCs and a Samba server
								// give a "Custom selection" count of 3.
								if (m_hashSummaryFields.ContainsKey("Custom selection"))
								{
									iValue+= (int)m_hashSummaryFields["Custom selection"];
								}

								m_hashSummaryFields["Custom selection"]= iValue;
								
								break;
							case (long)solvoDor.iQNetScan.TargetTypes.Group :
								//Loop through the targets in the group
								Hashtable htTargets = iQNetScanServicePlugin.iDB.GetGroupMembers(long.Parse(m.Target));                    
								foreach (solvoDor.iQNetScan.GroupMember  objGroupMembers in htTargets.Values)
								{
									ArrayList alGroupMembers = new ArrayList();

									switch(objGroupMembers.TargetTypeID)
									{
										case (long)solvoDor.iQNetScan.TargetTypes.Domain :
											alGroupMembers = _targetMembers.GetMembersFromDomain(m_objScan.ID, objGroupMembers.Target, true);
											break;
										case (long)solvoDor.iQNetScan.TargetTypes.Workgroup :
											alGroupMembers = _targetMembers.GetMembersFromDomain(m_objScan.ID, objGroupMembers.Target, false);
											break;
										case (long)solvoDor.iQNetScan.TargetTypes.Server :
										case (long)solvoDor.iQNetScan.TargetTypes.PC:
											alGroupMembers.Add(new solvoDor.iQNetScan.ScanMember(m_objScan.ID, objGroupMembers.Target, objGroupMembers.TargetTypeID));
											break;
										case (long)solvoDor.iQNetScan.TargetTypes.IP :
											solvoDor.iQNetScan.ScanMember obIPMember = _targetMembers.GetMemberFromIP(m_objScan.ID, objGroupMembers.Target, true);
											if (obIPMember != null)
											{
												alGroupMembers.Add(obIPMember);
											}
											break;
										case (long)solvoDor.iQNetScan.TargetTypes.IPRange :
											// The list of addresses not sent, like the skipped
											// list for masks below, is discarded; only the
											// returned members are scanned.
											ArrayList alNotSent = new ArrayList();
											alGroupMembers = _targetMembers.GetMembersFromIPRange(m_objScan.ID, objGroupMembers.Target, out alNotSent);
											break;
										case (long)solvoDor.iQNetScan.TargetTypes.IPMask :
											ArrayList alSkippedIPs = new ArrayList();

											alGroupMembers = _targetMembers.GetMembersFromIPMask(m_objScan.ID, objGroupMembers.Target, out alSkippedIPs);
											break;
									}
									// Duplicates across the group's entries are dropped through
									// ArrayList.Contains, which compares with ScanMember's Equals.
									foreach(solvoDor.iQNetScan.ScanMember objScanMember in alGroupMembers)
									{
										if (!alMembers.Contains(objScanMember))
										{
											alMembers.Add((solvoDor.iQNetScan.ScanMember)objScanMember);
										}
									}
								}
								// The group count is taken after the merge, so a machine reached
								// through two of the group's entries and comparing equal counts
								// once.
								string strGroupName = "Group: " + iQNetScanServicePlugin.iDB.GetGroupName(Convert.ToInt64(m.Target));
								m_hashSummaryFields[strGroupName] = alMembers.Count;
								break;
						}

						//Add all the members to the master list
						foreach(solvoDor.iQNetScan.ScanMember objScanMember in alMembers)
						{
							// The master list drops machines an earlier member already added, so a
							// machine reached through two members is queued once when the two
							// ScanMember objects compare equal.
							if (!machines.Contains(objScanMember))
								machines.Add((solvoDor.iQNetScan.ScanMember)objScanMember);
						}
					}
				
					//Initialize one thread per Machine
					int iJobCount = 0;

					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Scan targets found: " + machines.Count);
							
					DateTime dtStartTime = DateTime.Now;

					// Set before the first job is queued, so a job that finishes at once cannot
					// bring the count to zero and end the wait loop early.
					_jobCount = machines.Count;

					foreach (solvoDor.iQNetScan.ScanMember objScanMember in machines)
					{
						// A cancel during queueing returns at once; the inner finally still runs,
						// but because m_bCancelled is set it writes no outcome and leaves that to
						// CancelImpl.
						if (m_bCancelled)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Cancelled");
							return;
						}

						lock(m_objLockable)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Starting scan for: " + objScanMember.Target);

							// The ScanMember is the job's state object and is cast back to
							// ScanMember in ScanTarget.
							m_threadPool.AddJob(new WaitCallback(ScanTarget), objScanMember);
							iJobCount++;
						}
					}
						
					// On a normal run iJobCount equals machines.Count. Any jobs not queued are
					// taken off the count here so the wait loop matches the jobs actually queued.
					lock(m_objLockable)
					{
						_jobCount -= machines.Count - iJobCount;
					}

					// Polls once a second; a cancel returns without waiting for jobs that are
					// still running.
					while (Running())
					{
						if (m_bCancelled)
						{
							return;
						}
						Thread.Sleep(1000);
					}

					DateTime dtEndTime = DateTime.Now;

					Trace.WriteLine(string.Format("Total scan time {0}, waiting for results to be written", dtEndTime.Subtract(dtStartTime)));

					// Reached only after every job has called JobCompleted, so the timeout table
					// is complete when it is read here.
					lock (m_htScanTimeouts)
					{
						foreach (string strMachine in m_htScanTimeouts.Keys)
						{
							if (m_bCancelled)
							{
								return;
							}

							try
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to complete scan of " + strMachine + " timeout limit was reached.");					
							
								Machine objMachine = (Machine)m_htScanTimeouts[strMachine];
						
								// A property ID of 0 marks a free-text status row; ScanTarget uses
								// the same form for licence and ping messages.
								Result objResult = new	Result(0, 
									m_objScan.ID, 
									objMachine.ID, 
									0, 
									"Partial Scan", 
									"Unable to complete the scan of a target, the timeout limit was reached. Some information may have been gathered prior to this.");
  
								BulkResult objBulkResult = new BulkResult();
						
								objBulkResult.MachineID = objMachine.ID;
								objBulkResult.ScanID = m_objScan.ID;
						
								objBulkResult.Results.Add(objResult);

								string strMessage = null;

								// Each timed-out machine gets its own BulkResult; an exception
								// while saving is counted in m_lScanFailures and the loop goes on
								// to the next machine.
								iQNetScanServicePlugin.iDB.SaveScanResults(objBulkResult, out strMessage);
							}
							catch 
							{
								m_lScanFailures++;
							}
						}
					}

					try
					{					
						//Set the end time after processing has completed
						scan.EndTime =  DateTime.Now;
						m_strScanStatus = "Completed";
						
						ArrayList alMachinesCleanedDirty = null;

						// End-of-scan processing runs only for a scan that was not cancelled; the
						// software list update comes first because the cleaned or dirty machines
						// it returns feed the end-of-scan mail below.
						if (!m_bCancelled)
						{
							iQNetScanServicePlugin.iDB.UpdateSoftwareList(m_objScan.ID, m_objScan.SiteID, out alMachinesCleanedDirty);
							iQNetScanServicePlugin.iDB.UpdateSoftwareUsage(m_objScan.ID);

							AutoGroups.Populate(m_objScan.ID, m_objScan.SiteID);

							HTMLReports objHTMLReports = new HTMLReports(scan.SiteID);
						
							objHTMLReports.CreateWebReports(scan);

							objHTMLReports = null;
						}	
						
						if (!m_bCancelled)
						{
							HTMLMail objHTMLMail = new HTMLMail(scan, alMachinesCleanedDirty);
							objHTMLMail.SendEndOfScanReport();
							objHTMLMail.CreateEventLogs();
							objHTMLMail = null;
						}
					
						//Scan half way point
						iQNetScanServicePlugin.iDB.ScanProperties_cr(m_objScan, (long)solvoDor.iQNetScan.Interfaces.solvoDorDataAccess.ScanProperties.MID_C);
						iQNetScanServicePlugin.iDB.ScanProperties_cr(m_objScan, (long)solvoDor.iQNetScan.Interfaces.solvoDorDataAccess.ScanProperties.Complete_D);
						// Per-scan tables are released here; SummaryFields returns null from now
						// until the next Initialize.
						m_hashSummaryFields.Clear();
						m_hashSummaryFields = null;

						m_hashCredentials.Clear();
						m_hashCredentials = null;

						m_alMachinesWithCleanSoftware.Clear();
						m_alMachinesWithCleanSoftware = null;

						m_htScanTimeouts.Clear();
						m_htScanTimeouts = null;
						// The timeout table is replaced rather than left null, so later reads of
						// m_htScanTimeouts find an empty table.
						m_htScanTimeouts = new Hashtable();

						try
						{
							GC.Collect();
						}
						catch{}
						
					}			
					catch(Exception err)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, err);
					}
				}
				catch (Exception err)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, err);
					m_strScanStatus = "Failed";
				}
				finally
				{
					// Runs after a normal finish, an exception, or a return taken because of
					// cancellation.
					if (m_bCancelled)
					{
						m_strScanStatus = "Cancelled";
					}
								
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Updating scan status");
							
					// Keeps an end time already set by the completion step or by CancelImpl and
					// fills one only when none was set.
					if (m_objScan.EndTime==DateTime.MinValue)
					{
						m_objScan.EndTime = DateTime.Now;
					}      
				
					// A cancelled scan's outcome and end time were already written by CancelImpl
					// as "Stopped" or "Cancelled", so they are not overwritten here.
					if (!m_bCancelled)
					{
						iQNetScanServicePlugin.iDB.UpdateScanOutCome(m_objScan, m_strScanStatus);
						iQNetScanServicePlugin.iDB.UpdateScanEndTime(m_objScan.ID, m_objScan.EndTime);
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Update complete");
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Scan Completed");
					}

					// Recurring scans get their next occurrence even when this run failed or was
					// cancelled.
					if (m_objScan.RecurrenceTypeID != solvoDor.iQNetScan.RecurrenceType.Once)
					{
						//Schedule the next scan
						iQNetScanServicePlugin.iDB.CreateNextScanOccurrence(m_objScan);				
					}

					// Called on every path through the inner try; for a cancelled scan CancelImpl
					// has also called it.
					ClientListeners.ScanComplete(m_objScan.ID);
				}
			}
			catch(Exception err)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Unable to complete scan, an unknown error has ocurred. " + err);
			}
		}

		/// <summary>
		/// Cancels whatever scan is running: clears the target ID and runs CancelImpl on a new
		/// thread so the caller does not wait on the pool.
		/// </summary>
		internal static void CancelScan()
		{
			try
			{
				m_lCancelScanID = 0;

				Thread thrdCancel = new Thread(new ThreadStart(CancelImpl));  
				thrdCancel.Start();
			}
			catch (Exception excp)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, excp);
			}
		}

		/// <summary>
		/// Cancels only if the running scan has this ID. The ID goes into a static field that
		/// CancelImpl reads on its own thread, so two overlapping calls share that field.
		/// </summary>
		internal static void CancelScan(long ScanID)
		{
			try
			{
				m_lCancelScanID = ScanID;

				Thread thrdCancel = new Thread(new ThreadStart(CancelImpl));  
				thrdCancel.Start();
			}
			catch (Exception excp)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, excp);
			}
		}

		/// <summary>
		/// Does nothing when no scan has been started or the scan already has an Outcome. Otherwise
		/// it sets m_bCancelled, which Start and ScanTarget check between steps, writes outcome and
		/// end time, stops member expansion and waits on the pool, then notifies listeners.
		/// </summary>
		private static void CancelImpl()
		{	
			if (m_objScan == null)
			{
				return;
			}
			else if (m_objScan.Outcome != null)
			{
				return;
			}
			else if (m_lCancelScanID == 0)
			{
				try
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Cancelling Scans");
					m_bCancelled = true;
					m_strScanStatus = "Stopped";
					m_objScan.EndTime =  DateTime.Now;
					iQNetScanServicePlugin.iDB.UpdateScanOutCome(m_objScan, m_strScanStatus);
					iQNetScanServicePlugin.iDB.UpdateScanEndTime(m_objScan.ID, m_objScan.EndTime);

					if (m_threadPool!=null) 
					{
						// On this path the pool is waited on before expansion is stopped; the ID
						// path below stops expansion first.
						m_threadPool.WaitForThreads();
					}
				
					if (_targetMembers!=null)
					{
						_targetMembers.Cancel = true;
					}

					ClientListeners.ScanComplete(m_objScan.ID);					
				}
				catch 
				{
				}

				return;
			}
			else if (m_objScan.ID != m_lCancelScanID)
			{
				return;
			}
			
            try
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Cancelling Scan " + m_lCancelScanID);

                m_bCancelled = true;
                
				m_strScanStatus = "Cancelled";
				m_objScan.EndTime =  DateTime.Now;        

				iQNetScanServicePlugin.iDB.UpdateScanOutCome(m_objScan, m_strScanStatus);          
				iQNetScanServicePlugin.iDB.UpdateScanEndTime(m_objScan.ID, m_objScan.EndTime);

				if (_targetMembers!=null)
				{
					_targetMembers.Cancel = true;
				}

				if (m_threadPool!=null) 
				{
					m_threadPool.WaitForThreads();
				}
				
				ClientListeners.ScanComplete(m_objScan.ID);
			}
			catch(Exception err)
			{
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, err);
			}
			Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Scan Cancelled");
		}

		/// <summary>
		/// Kills the current pool; with no pool it does nothing, and exceptions are swallowed.
		/// </summary>
		public static void KillThreadPool()
		{
			try
			{
				if (m_threadPool!=null) 
				{
					m_threadPool.Kill();
				}
			}
			catch
			{
			}
        }

		//Scans for Machine Targets only. Iterates through Win32 Querys performing selective tasks
		private static void ScanTarget(object state)
		{
			// Job body for one machine. It resolves the target to a Machine row, checks the
			// licence, pings, tries credentials to open WMI, then runs each template query, or
			// uses RemoteRegistry when WMI did not connect. The finally block saves machine state,
			// class states and results when a Machine is known, and calls JobCompleted on every
			// exit.
			ManagementScope winMgmtScope = null;

			solvoDor.iQNetScan.ScanMember objTarget = null;

			//this will hold the parent node of the 
			//machine scan type supplied
			solvoDor.iQNetScan.Machine objMachine = null;

			string strDomain = "";
			string strComputerName = "";

			DateTime dtStartTime = DateTime.Now;

			// True once the target answers a ping, or straight away for Samba servers; it decides
			// whether the job scans at all and which failure sub-state is saved.
			bool bOpen = false;

			// Last error met; null or empty at the end means success. Connection code clears it
			// after a successful connect so errors from earlier credentials do not count.
			string strError = null;

			BulkResult objBulkResult = new BulkResult();

			// A separate database object per job, built from Config, used for machine updates and
			// the final saves; finding and creating machines still goes through the shared
			// iQNetScanServicePlugin.iDB.
			iQNetScanServiceDatabase iDB = null;

			// One MachineScanClass per template query attempted, saved by SetWMIClassStates in the
			// finally block; RemoteRegistry.Query fills it when WMI is not used.
			ArrayList alScanMachineClasses = new ArrayList();

			try
			{
				if (m_bCancelled)
				{
					return;
				}

				objTarget = (solvoDor.iQNetScan.ScanMember)state;
				iDB = new iQNetScanServiceDatabase();

				iDB.CreateDatabase(Config.dbType, new string[]{Config.dbParam1,
																  Config.dbParam2,
																  Config.dbParam3,
																	solvoDor.Encryption.Decrypt(Config.dbParam4)});

				if (objTarget == null)
				{
					return;
				}

				if (objTarget.TargetTypeID != (long)solvoDor.iQNetScan.TargetTypes.SambaServer)
				{
                    //IP based scanning is read as:ip address\ip address (example: 192.168.1.99/192.168.1.99)
                    //Host based is read as Domain\ComputerName
					char[] cSplit = {'\\'};	
                    // Non-Samba targets must contain a backslash: "WORKGROUP\PC01" gives domain
                    // WORKGROUP and computer PC01. Without a backslash, index 1 throws and the
                    // outer catch records the message.
                    string[] arrstrSlitString = objTarget.Target.Split(cSplit);
					//We need to split the server name from a Domain
					strDomain = arrstrSlitString[0].ToUpper();
					strComputerName = arrstrSlitString[1].ToUpper();

					// An empty domain part, as in "\PC01", ends the job before any Machine is
					// found, so nothing is saved.
					if (strDomain.Length < 1)
					{
						return;
					}

					//Get the Machine
					//A known key to a machine should exist already
					objMachine = iQNetScanServicePlugin.iDB.GetMachine(objTarget.Target, m_objScan.SiteID);

					if (objMachine == null)
					{	
						iQNetScanServicePlugin.iDB.CreateNewDomainTarget(objTarget.Target, (long)solvoDor.iQNetScan.TargetTypes.PC, m_objScan.SiteID);

						objMachine = iQNetScanServicePlugin.iDB.GetMachine(objTarget.Target, m_objScan.SiteID);
					}

					objBulkResult.MachineID = objMachine.ID;
					objBulkResult.ScanID = m_objScan.ID;

					// The licence is checked before the ping, so an unreachable machine still
					// takes a slot. On refusal the row is added and the return leads to the
					// finally block, which saves it as Failed and Does_Not_Exist because bOpen is
					// still false.
					if (!LicenseCheck(objTarget, objMachine.ID))
					{
						strError = "License limit reached";                    
								
						Result objResult = new Result(0,
							m_objScan.ID,
							objMachine.ID,
							0,
							"License limit reached",
							"License limit reached, cannot complete scan of this machine");

						objBulkResult.Results.Add(objResult);

						return;
					}

					if (m_bCancelled)
					{
						return;
					}

					try
					{
						// A ping failure of any kind leaves bOpen false; a reply stores the first
						// resolved address, or only the last-seen time when no address came back.
						ICMP ping = new ICMP(strComputerName);
						ping.Timeout = m_MaxPing;

						if (ping.Ping())
						{
							bOpen = true;

							if (ping.AddressList.Length>0)
							{
								iDB.UpdateMachineIPAddress(objMachine.ID, ping.AddressList[0].ToString());
							}
							else
							{
								iDB.UpdateMachineSeen(objMachine.ID, DateTime.Now);
							}
						}
					}
					catch (Exception excp)
					{
						Trace.WriteLine(string.Format("Unable to ping machine {0}, {1}", objMachine.Target, excp.Message));
                    }
				}
				else
				{
					// Samba targets skip the split, the licence check and the ping; the whole
					// Target is the computer name, and objMachine stays null until a connection
					// reports the real name.
					bOpen = true;
					strComputerName = objTarget.Target;
				}

				//Untill we ping the pc we dont need to scan it.
				if (!bOpen)
				{
					// An unreachable target ends here, and the finally block saves a "No response
					// to ping" row for it.
					return;
				}

				string[] userNameComps;
				string strUserName = null;
				string strPassword = null;

				// Get the credentials for the machine scan
				TimeSpan objSpan = new TimeSpan(0,0,0,120,0);
				ConnectionOptions objOptions = new ConnectionOptions();
				objOptions.Timeout = objSpan;
					
				string servicesLogin = String.Empty;
				string strComputerFQDN;
				string strRelativeDomainName;
				// Builds an upper-cased name from the host's two Discovery values joined by a
				// backslash; a target equal to it gets no credential list and is connected with
				// the service's own identity below.
				if (Discovery.GetDomainAndComputer(	Environment.MachineName,
					out strComputerFQDN,
					out strRelativeDomainName))
				{
					servicesLogin = strComputerFQDN + "\\" + strRelativeDomainName;
					servicesLogin = servicesLogin.ToUpper();
				}                
				ArrayList alUsers = new ArrayList();

				// Candidates are gathered and tried in a fixed order: exact target, domain,
				// parent, DEFAULT, then an entry with no user. The same account can appear more
				// than once.
				Credentials objCredentials = null;
				//Dont prepare local connections
				if (!objTarget.Target.ToUpper().Equals(servicesLogin))
				{
					//If the server scanned with has some specific credentials then use them
					//First, check if the Full target name has any matches then check if
					//just the name of the domain matches
					try
					{
						if (m_bCancelled)
						{
							return;
						}

						if (m_hashCredentials.ContainsKey(objTarget.Target.ToUpper()))
						{
							objCredentials = (solvoDor.iQNetScan.Credentials)m_hashCredentials[objTarget.Target.ToUpper()];

							// A credential with no domain is given the machine name, so it
							// connects as a local account on the target, for example "PC01\admin".
							// A copy is given it, as the table's credential is shared by every job.
							if (objCredentials.Domain.Length == 0)
							{
								objCredentials = new solvoDor.iQNetScan.Credentials(objCredentials.Target, objCredentials.TargetTypeID, strComputerName, objCredentials.Username, objCredentials.Password);
							}

							alUsers.Add(objCredentials);
						}

						if (m_hashCredentials.ContainsKey(strDomain.ToUpper()))
						{
							objCredentials = (solvoDor.iQNetScan.Credentials)m_hashCredentials[strDomain.ToUpper()];

							if (objCredentials.Domain.Length == 0)
							{
								objCredentials = new solvoDor.iQNetScan.Credentials(objCredentials.Target, objCredentials.TargetTypeID, strComputerName, objCredentials.Username, objCredentials.Password);
							}

							alUsers.Add(objCredentials);
						}

						if ((objTarget.Parent != null)  && (m_hashCredentials.ContainsKey(objTarget.Parent.ToUpper())))
						{
							objCredentials = (solvoDor.iQNetScan.Credentials)m_hashCredentials[objTarget.Parent.ToUpper()];

							if (objCredentials.Domain.Length == 0)
							{
								objCredentials = new solvoDor.iQNetScan.Credentials(objCredentials.Target, objCredentials.TargetTypeID, strComputerName, objCredentials.Username, objCredentials.Password);
							}

							alUsers.Add(objCredentials);
						}

						// A missing DEFAULT entry gives null from the Hashtable and is skipped.
						objCredentials = (solvoDor.iQNetScan.Credentials)m_hashCredentials["DEFAULT"];

						if (objCredentials != null)
						{
							if (objCredentials.Domain.Length == 0)
							{
								objCredentials = new solvoDor.iQNetScan.Credentials(objCredentials.Target, objCredentials.TargetTypeID, strComputerName, objCredentials.Username, objCredentials.Password);
							}

							alUsers.Add(objCredentials);
						}

						//Attempt to add the setting of no username and password, if it exists
						try
						{
							// An entry with no user name or password, added last so it is tried
							// after every stored credential.
							alUsers.Add(new solvoDor.iQNetScan.Credentials("",
								(long)Encryption.EncryptionTypes.TRIPLE_DES,
								null, null, null));
						}
						catch {}

						//Just in case the user wants to scan using my login or is trying to determine machine name
						//from ip address lookup and scan
						if (m_hashCredentials.ContainsKey(objTarget.Target.ToUpper()))
						{
							objCredentials = (solvoDor.iQNetScan.Credentials)m_hashCredentials[objTarget.Target.ToUpper()];
						}
					}
					catch (ThreadAbortException)
					{
						// An abort while gathering credentials marks the target as timed out; the
						// job then goes on with the candidates gathered so far.
						m_htScanTimeouts[objTarget.Target] = objMachine;
					}
					catch (Exception excp)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, excp);
					}
				}
                       
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Found " + alUsers.Count + " possible combinations for " + objTarget.Target);

				// An empty list means the target is this host, or gathering threw before adding
				// any candidate; the else branch then connects with the service's own identity.
				if (alUsers.Count > 0)
				{
					// Tries each candidate until Connect succeeds; break leaves the loop with a
					// connected scope, while a failure records strError and moves to the next.
					// When every candidate fails, the scope is left unconnected and the job goes
					// to RemoteRegistry below.
					foreach (Credentials i in alUsers)
					{
						if (m_bCancelled)
						{
							return;
						}

						try
						{                        
							if (i != null)
							{
								try
								{
									if (i.Domain.Length == 0)
									{
										objOptions.Username = strComputerName + "\\" + i.Username;
									}
									else
									{
										objOptions.Username = i.Domain + "\\" + i.Username;
									}
									// The stored password is decrypted only here, into the
									// connection options.
									objOptions.Password = Encryption.Decrypt(i.Password);									
									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to " + objTarget.Target + " using the username " + objOptions.Username);
								}
								catch
								{
									// If building the username or decrypting fails, this attempt
									// uses the service's own login instead.
									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to " + objTarget.Target + " using the service login");

									objOptions.Username=null;
									objOptions.Password=null;
								}

								// Connects to root\cimv2 by computer name; the same options object
								// is reused, so its username changes with every candidate.
								winMgmtScope=new ManagementScope("\\\\" + strComputerName.Trim() + "\\root\\cimv2",objOptions);
								winMgmtScope.Options.Timeout = objSpan;
												
								winMgmtScope.Connect();

								//We have to reset our exception handling
								strError = "";

								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to " + objTarget.Target);

								break;
							}
							else
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to " + objTarget.Target + " using the service login");
								objOptions.Username=null;
								objOptions.Password=null;

								winMgmtScope=new ManagementScope("\\\\" + strComputerName.Trim() + "\\root\\cimv2",objOptions);
								winMgmtScope.Options.Timeout = objSpan;
												
								winMgmtScope.Connect();

								strError = "";

								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to " + objTarget.Target);

								break;
							}
						}
						catch (UnauthorizedAccessException obEx)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + obEx.Message + " using the username " + objOptions.Username + "\tPossible reason: Incorrect or Insufficient privileges provided");
						
							strError = "WMI Error: " + obEx.Message;
						}
						catch(ManagementException objManEx)
						{
							strError = "WMI Error: " + objManEx.Message;

							// A ManagementException whose message contains "Thread was being
							// aborted" counts as a timeout: the target goes into m_htScanTimeouts
							// and no error text is kept.
							if (strError.IndexOf("Thread was being aborted")>-1)
							{
								strError = "";

								m_htScanTimeouts[objTarget.Target] = objMachine;
							}
	            
							continue;
						}
						catch(ThreadAbortException obEx)
						{
							strError = "WMI Error: " + obEx.Message;
							
							m_htScanTimeouts[objTarget.Target] = objMachine;
							
							continue;
						}
						catch(IOException objIOEx)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objIOEx.Message + "\tPossible reason: The target may no longer be on the network");
						
							strError = "WMI Error: " + objIOEx.Message;
							continue;
						}
						catch(COMException objComEx)
						{
							// When the whole Target is an IP address, one more attempt connects to
							// that address with the same options; for a name, the error is
							// recorded and the loop goes on.
							try
							{
								if (Useful.IsValidIPAddress(objTarget.Target))
								{
									winMgmtScope=new ManagementScope("\\\\" + objTarget.Target + "\\root\\cimv2",objOptions);
			
									winMgmtScope.Options.Timeout = objSpan;
			
									winMgmtScope.Connect();
						
									strError = "";

									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to " + objTarget.Target);
									break;
								}
								else
								{
									Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objComEx.Message + "\tPossible reasons: The target may be not be Microsoft Windows based, it could be turned off or may be behind a firewall (Please check the target firewall settings)");

									strError = "WMI Error: " + objComEx.Message;
								}
							}
							catch(COMException objcomex)
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objcomex.Message + "\tPossible reason: The target may no longer be on the network");
							
								strError = "WMI Error: " + objcomex.Message;
								continue;
							}
							catch(IOException objIOEx)
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objIOEx.Message + "\tPossible reason: The target may no longer be on the network");
							
								strError = "WMI Error: " + objIOEx.Message;
								continue;
							}
						}
						catch (Exception obEx)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + obEx.Message);
						
							strError = "WMI Error: " + obEx.Message;
						}
					}    
				}
				else
				{
					// Same connection and error handling as the loop above, as a single attempt
					// with the default identity in objOptions.
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to " + objTarget.Target + " using the local username");

						winMgmtScope=new ManagementScope("\\\\" + strComputerName.Trim() + "\\root\\cimv2",objOptions);
						winMgmtScope.Options.Timeout = objSpan;            
						winMgmtScope.Connect();

						strError = "";

						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to " + objTarget.Target);
					}
					catch(UnauthorizedAccessException obEx)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + obEx.Message + "\tPossible reason: Incorrect or Insufficient privileges provided");
						
						strError = "WMI Error: " + obEx.Message;
					}
					catch(ManagementException objManEx)
					{
						strError = "WMI Error: " + objManEx.Message;

						if (strError.IndexOf("Thread was being aborted")>-1)
						{
							strError = "";

							m_htScanTimeouts[objTarget.Target] = objMachine;
						}
					}
					catch(ThreadAbortException)
					{
						m_htScanTimeouts[objTarget.Target] = objMachine;
					}
					catch(IOException objIOEx)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objIOEx.Message + "\tPossible reason: The target may no longer be on the network");
						
						strError = "WMI Error: " + objIOEx.Message;
					}
					catch(COMException objComEx)
					{
						try
						{
							if (Useful.IsValidIPAddress(objTarget.Target))
							{
								winMgmtScope=new ManagementScope("\\\\" + objTarget.Target + "\\root\\cimv2",objOptions);
								winMgmtScope.Options.Timeout = objSpan;
								winMgmtScope.Connect();

								strError = "";

								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to " + objTarget.Target);
							}
							else
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objComEx.Message + "\tPossible reasons: The target may be not be Microsoft Windows based, it could be turned off or may be behind a firewall (Please check the target firewall settings)");

								strError = "WMI Error: " + objComEx.Message;
							}
							
						}
						catch(IOException objIOEx)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objIOEx.Message + "\tPossible reason: The target may no longer be on the network");
							
							strError = "WMI Error: " + objIOEx.Message;
						}
						catch(COMException objcomex)
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objcomex.Message + "\tPossible reason: The target may no longer be on the network");
							
							strError = "WMI Error: " + objcomex.Message;
						}
						catch
						{
							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + objComEx.Message + "\tPossible reasons: The target may be not be Microsoft Windows based, it could be turned off or may be behind a firewall (Please check the target firewall settings)");

							strError = "WMI Error: " + objComEx.Message;
						}

					}
					catch (Exception obEx)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unable to connect to " + objTarget.Target + ":\t" + obEx.Message);
						
						strError = "WMI Error: " + obEx.Message;
					}
				}

				// Checked again because each connection attempt can take up to the timeout.
				if (m_bCancelled)
				{
					return;
				}

				ArrayList alTemplateProperties = new ArrayList();

				foreach (Query q in m_alTemplateQueries)
				{
					alTemplateProperties.AddRange(q.htPropertyIDsKeyedByName.Values);
				}

				//If we get a success in connecting to WMI query it
				if (winMgmtScope.IsConnected)
				{
					if (m_bCancelled)
					{
						return;
					}

					// Asks the machine for its own name and domain, which replace the values split
					// from Target; IP and Samba targets learn their real names this way.
					ManagementObjectSearcher searcher = new ManagementObjectSearcher(winMgmtScope, new ObjectQuery("Select Name, Domain From Win32_ComputerSystem"));
					searcher.Options.Timeout = objSpan;

					foreach (ManagementObject objManagementObject in searcher.Get())
					{
						strComputerName = objManagementObject["Name"].ToString().ToUpper();                        
						strDomain = objManagementObject["Domain"].ToString().ToUpper();
					}


					// Keeps only the first label of a dotted domain: "SALES.LOCAL" has its dot at
					// 5 and a length of 11, so Remove(5, 6) leaves "SALES".
					if (strDomain.IndexOf(".")>-1) 
					{
						Int32 iLocation = (Int32)strDomain.IndexOf(".");

						Int32 iLeftOver = (Int32)strDomain.Length - iLocation;

						strDomain = strDomain.Remove(iLocation, iLeftOver).ToUpper();
					}

					// A machine that reports no domain ends the job; if objMachine is still null,
					// nothing is saved.
					if (strDomain.Length < 1)
					{
						return;
					}

					if (Useful.IsValidIPAddress(objTarget.Target))
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Resolved IP " + objTarget.Target + " to " + strDomain + "\\" + strComputerName);
					}

					//Get the Machine
					//A known key to a machine should exist already
					if (objMachine == null)
					{
						// A target with no Machine yet is looked up by the resolved DOMAIN\NAME
						// key, and the row is created if missing.
						objMachine = iQNetScanServicePlugin.iDB.GetMachine(strDomain + "\\" + strComputerName, m_objScan.SiteID);

						if (objMachine == null)
						{	
							iQNetScanServicePlugin.iDB.CreateNewDomainTarget(strDomain + "\\" + strComputerName, (long)solvoDor.iQNetScan.TargetTypes.PC, m_objScan.SiteID);

							objMachine = iQNetScanServicePlugin.iDB.GetMachine(strDomain + "\\" + strComputerName, m_objScan.SiteID);
						}
					}


					if (Useful.IsValidIPAddress(objTarget.Target))
					{
						iDB.UpdateMachineIPAddress(objMachine.ID, objTarget.Target);
					}

					objBulkResult.MachineID = objMachine.ID;
					objBulkResult.ScanID = m_objScan.ID;

					// For targets already checked before the ping, LicenseCheck finds the ID in
					// the list and returns true; this check counts targets whose Machine is first
					// known here.
					if (!LicenseCheck(objTarget, objMachine.ID))
					{
						strError = "License limit reached";                    
						
						Result objResult = new Result(0,
							m_objScan.ID,
							objMachine.ID,
							0,
							"License limit reached",
							"License limit reached, cannot complete scan of this machine");

						objBulkResult.Results.Add(objResult);

						return;
					}
                        
					// Rows from every query on this machine, handed to objBulkResult after the
					// loop.
					ArrayList alResults = new ArrayList();

					foreach (Query q in m_alTemplateQueries)
					{						
						// A status object per query; the finally below adds it to the list whether
						// the query succeeded, threw, or left through continue or return.
						MachineScanClass obScanClass = new MachineScanClass(); 
						obScanClass.WMIClassID = q.WMIClassID;
    
						try
						{						
							if (m_bCancelled)
							{
								return;
							}
					  
							//For every MAC address the IP Addresses are stored against the Network Adapter                            
							string strQuery = q.WMIQuery;
                 
							// Only adapters with IP or IPX enabled are read; each one is named
							// below by its index and description.
							if (q.WMIClassID == WMI_WIN32_NETWORKADAPTERCONFIGURATION)
							{
								strQuery  = strQuery + " WHERE IPEnabled = true OR IPXEnabled = true";
							}

							searcher = new ManagementObjectSearcher(winMgmtScope, new ObjectQuery(strQuery));
							searcher.Options.Timeout = objSpan;

							ArrayList alParsedResults = new ArrayList();
							
							// Installed software is read from registry Uninstall keys through
							// StdRegProv rather than from a WMI class; the searcher built above is
							// not run for it.
							if (q.WMIClassID == WMI_WIN32_INSTALLEDSOFTWARE)
							{
                                //Read from the registry on x64 based systems
								winMgmtScope.Path.NamespacePath = "root\\default";

								ManagementClass objRegistry = null;

								ManagementPath p = new ManagementPath(@"StdRegProv");
							
								if (objRegistry == null)
								{
									objRegistry = new ManagementClass(winMgmtScope, p, null);
								}
								//Needs to be checked on a 64 bit system
								Hashtable htPaths = new Hashtable();
								// Two machine-wide Uninstall keys, plus one per user key added
								// below, each paired with the hive value passed to EnumKey.
								htPaths[@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\"] = Convert.ToUInt32(2147483650);
								htPaths[@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\"] = Convert.ToUInt32(2147483650);

								//Get subkeys for HKU
						
								object[] nothing = new object[]{Convert.ToUInt32(2147483651), "", null};
					
								// StdRegProv's EnumKey returns the subkey names in the third slot
								// of the argument array.
								uint base1 = (uint)objRegistry.InvokeMethod("EnumKey", nothing);
						
								if (nothing[2] != null)
								{
									string[] array = nothing[2] as string[];
									foreach(string entry in array)
									{
										// Subkey names shorter than nine characters and names
										// ending in "Classes" are not read as user keys.
										if (entry.Length<9)
										{
											continue;
										}

										if (entry.EndsWith(@"Classes"))
										{
											continue;
										}

										string strUpdatedEntry = entry + @"\Software\Microsoft\Windows\CurrentVersion\Uninstall\";

										htPaths[strUpdatedEntry] = Convert.ToUInt32(2147483651);										
									}
								}

								// For each key, lists the product subkeys and reads each product's
								// DisplayName; a product without a readable DisplayName is
								// skipped.
								foreach (string strParentKey in htPaths.Keys)
								{
									string strKey = strParentKey;
							
									uint valueNames = (uint)htPaths[strParentKey];

									nothing = new object[]{valueNames, strKey, null};
						
									base1 = (uint)objRegistry.InvokeMethod("EnumKey", nothing);
									// A return of 0 means the key was listed; 2 leaves the status
									// unchanged, and any other code marks the class Failed.
									if (base1 == 0)
									{
										//If there are no software items installed for the specified
										//uninstall directory nothing[2] will be null
										if (nothing[2] == null)
										{
											continue;
										}								

										string[] array = nothing[2] as string[];

										//If array is null its an invalid hive
										if (array==null)
										{
											continue;
										}
              
										// One parameter object is reused: hDefKey is set once per
										// key, and the subkey and value name are overwritten
										// before every call.
										ManagementBaseObject b = objRegistry.GetMethodParameters("GetStringValue");
										b["hDefKey"]= valueNames;

										foreach(string entry in array)
										{
											if (m_bCancelled)
											{
												return;
											}
											
											try
											{
												strKey = strParentKey + entry;

												ManagementBaseObject outParams = null;

												string strValue = "";
										
												b["sSubKeyName"] = strKey;
												b["sValueName"] = "DisplayName";

												outParams = objRegistry.InvokeMethod("GetStringValue", b, null);
											
												if (((uint)outParams["ReturnValue"])==0)
												{
													strValue = outParams["sValue"].ToString();
												}
												else
												{
													continue;
												}

												// alParsedResults holds the display names already
												// recorded on this machine, so a product listed
												// under two keys is reported once.
												if (alParsedResults.Contains(strValue.Trim()))
												{
													continue;
												}
									
												// Each template property name is read as a registry
												// value of the product's key; rows are keyed by the
												// trimmed display name and written only for values
												// that exist.
												foreach(string propertyName in q.htPropertyIDsKeyedByName.Keys)
												{
													if (m_bCancelled)
													{
														return;
													}
													long lPropertyID = (long)q.htPropertyIDsKeyedByName[propertyName];

													b["sSubKeyName"] = strKey;
													b["sValueName"] = propertyName;
											
													outParams = objRegistry.InvokeMethod("GetStringValue", b, null);
											
													if (((uint)outParams["ReturnValue"])==0)
													{
														Result objResult  = new Result(0, m_objScan.ID, objMachine.ID, lPropertyID, strValue.Trim(), outParams["sValue"].ToString().Trim());
														alResults.Add(objResult);
													}
												}

												alParsedResults.Add(strValue.Trim());
											}
											catch(Exception obEx)
											{
												// A failing product lowers the class to Partial, and
												// the loop goes on with the next product.
												obScanClass.StatusEnumID = WMIClassStatusEnum.Partial;

												strError = "An error occurred when retrieving installed software, " + obEx.Message;
												
												Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "An error occurred when retrieving installed software, " + obEx);
											}
										}
									}
                          
									else if (base1 != 2)
									{
										obScanClass.StatusEnumID = WMIClassStatusEnum.Failed;
									}
								}

								// Skips the WMI searcher for this class; the shared scope stays in
								// root\default until the next query puts it back.
								continue;
							}

							// Puts both the searcher's scope and the shared scope back to
							// root\cimv2, because the previous query may have switched the shared
							// scope to root\default.
							searcher.Scope.Path.NamespacePath = @"root\cimv2";
							winMgmtScope.Path.NamespacePath = @"root\cimv2";

							//Get software features
							//files have to be found to obtain where the software was installed
							//and the corresponding last access time.
							if (q.WMIClassID == WMI_WIN32_SOFTWAREFEATURE)
							{
							    //Get subkeys for HKLM

								winMgmtScope.Path.NamespacePath = "root\\default";

								ManagementClass objRegistry = null;

								ManagementPath p = new ManagementPath(@"StdRegProv");
							
								if (objRegistry == null)
								{
									objRegistry = new ManagementClass(winMgmtScope, p, null);
								}

								// Software usage comes from the Installer UserData key: each
								// subkey's Products entries hold InstallProperties and Usage
								// subkeys.
								string strKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData";

								object[] nothing = new object[]{Convert.ToUInt32(2147483650), strKey, null};
					
								uint base1 = (uint)objRegistry.InvokeMethod("EnumKey", nothing);
						
								if (base1 == 0)
								{
									//If there are no software items installed for the specified
									//uninstall directory nothing[2] will be null
									if (nothing[2] == null)
									{
										continue;
									}								

									string[] array = nothing[2] as string[];

									//If array is null its an invalid hive
									if (array==null)
									{
										continue;
									}
              
									ManagementBaseObject b = objRegistry.GetMethodParameters("GetStringValue");
									b["hDefKey"]= Convert.ToUInt32(2147483650);

									foreach(string entry in array)
									{
										if (m_bCancelled)
										{
											return;
										}
											
										try
										{
											strKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\" + entry + @"\Products";																				
									
											nothing = new object[]{Convert.ToUInt32(2147483650), strKey, null};
									
											uint result = (uint)objRegistry.InvokeMethod("EnumKey", nothing);	
										
											if (nothing[2] != null)
											{
												string[] subarray = nothing[2]  as string[];

												//If array is null its an invalid hive
												if (subarray==null)
												{
													continue;
												}

												foreach (string key in subarray)
												{
													string strUninstallKey = strKey + "\\" + key + @"\InstallProperties";
													string strUsageKey = strKey + "\\" + key + @"\Usage";

													string strValue = "";

													int iTotalUsage = 0;

													DateTime dtLastUsed = DateTime.MinValue;

													ManagementBaseObject outParams = null;

													b["sSubKeyName"] = strUninstallKey;
													b["sValueName"] = "DisplayName";

													//HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\s-1-5-18\Products\012060e10745eb219c45a393f484c453\Usage\SpellingCacheLastAccess
													outParams = objRegistry.InvokeMethod("GetStringValue", b, null);
											
													// A product with no DisplayName is skipped; the name
													// becomes the row key for every usage and property
													// result below.
													if (((uint)outParams["ReturnValue"])==0)
													{
														strValue = outParams["sValue"].ToString();

														// EnumValues returns the Usage value names in the
														// third slot; each one is then read as a DWORD.
														nothing = new object[]{Convert.ToUInt32(2147483650), strUsageKey, null};
									
														result = (uint)objRegistry.InvokeMethod("EnumValues", nothing);

														//If there are subkeys then loop through them
														string[] subkeys = null;

														if (nothing[2] != null)
														{
															subkeys = nothing[2]  as string[];

															//If array is null its an invalid hive
															if (subkeys==null)
															{
																continue;
															}

															ManagementBaseObject methodParams = null;
														
															foreach (string strSubKey in subkeys)
															{
																//Get property value
																b["sSubKeyName"] = strUsageKey;
																b["sValueName"] = strSubKey;

																methodParams = objRegistry.InvokeMethod("GetDWORDValue", b, null);

																uint returnValue = (uint)methodParams.Properties["ReturnValue"].Value;

																if (returnValue == 0)
																{	
																	//Last Access Time
																	uint utDatePackedValue = (uint)methodParams.Properties["uValue"].Value;

																	//Usage count bits 0-15
																	int iDayValue = Convert.ToInt32(utDatePackedValue & 65535);

																	//Year bits 25-31
																	int iYear = Convert.ToInt32((utDatePackedValue >> 25) + 1980);

																	// For a packed value of 1020198915 (30<<25 | 6<<21 |
																	// 15<<16 | 3), the low 16 bits give 3, the year
																	// field gives 30 + 1980 = 2010, the month 6 and the
																	// day 15, so 3 is added to the total.
																	int iMonth = Convert.ToInt32((utDatePackedValue >> 21) & 15);
                                                                               
																	int iDay = Convert.ToInt32((utDatePackedValue >> 16) & 31);

																	//Capture the total usage
																	iTotalUsage += iDayValue;

																	//Figure out the true last run date
																	DateTime dt = new DateTime(iYear, iMonth, iDay);

																	// Keeps the latest decoded date. A packed value
																	// whose month or day field is 0 makes the DateTime
																	// constructor throw, and the catch below marks the
																	// class Partial and skips the rest of that entry's
																	// products.
																	if (dt>dtLastUsed)
																	{
																		dtLastUsed = dt;
																	}
																}																	
															}
														}

														//Store each key in the usage key
														Result objResult = null;

														//Write last usage
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_LAST_USED))
														{
															// Without any readable usage date, the row is
															// written with a null value.
															if (dtLastUsed == DateTime.MinValue)
															{
																objResult  = new Result(0, m_objScan.ID, objMachine.ID, WMI_WIN32_SOFTWAREFEATURE_LAST_USED, strValue, null);
															}
															else
															{
																objResult  = new 
																	Result(
																	0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_LAST_USED, 
																	strValue, dtLastUsed.ToString());
															}

															alResults.Add(objResult);
														}

														//Write total usage
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_USAGE))
														{
															// The usage total is written only when the Usage key
															// had values; otherwise the row carries a null
															// value.
															if (subkeys!= null && subkeys.Length>0)
															{
																objResult  = new 
																	Result(
																	0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_USAGE, 
																	strValue, 
																	iTotalUsage.ToString());
															}
															else
															{
																objResult  = new 
																	Result(
																	0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_USAGE, 
																	strValue, 
																	null);
															}

															alResults.Add(objResult);
														}
													
														//Get Software Caption
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_CAPTION))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "DisplayName";
															// Reuses the parameter object with the
															// InstallProperties key; the helper returns null
															// when the value is absent, and then no row is
															// written.
															string strDisplayName = ExecuteGetStringMethod(objRegistry, b);

															if (strDisplayName != null)
															{																
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_CAPTION, 
																	strValue, 
																	strDisplayName);

																alResults.Add(objResult);
															}
														}

														//Get Software desc
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_DESC))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "Description";
															string strDescription = ExecuteGetStringMethod(objRegistry, b);

															if (strDescription != null)
															{																
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_DESC, 
																	strValue, 
																	strDescription);

																alResults.Add(objResult);
															}
														}

														//Get Software id number
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_IDNUMBER))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "UninstallString";
															string strIDNumber = ExecuteGetStringMethod(objRegistry, b);

															if (strIDNumber !=null)
															{
																// Drops everything before the first brace, so
																// "MsiExec.exe /X{ABC}" becomes "{ABC}"; strings
																// with no brace are kept whole.
																int iBrace = strIDNumber.IndexOf("{");
																if (iBrace > -1)
																{
																	strIDNumber = strIDNumber.Remove(0, iBrace);
																}
																
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_IDNUMBER, 
																	strValue, 
																	strIDNumber);

																alResults.Add(objResult);
															}
														}
															
														//Get Software install date
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "InstallDate";
															string strInstallDate = ExecuteGetStringMethod(objRegistry, b);

															if (strInstallDate !=null)
															{
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_INSTALL_DATE, 
																	strValue, 
																	strInstallDate);

																alResults.Add(objResult);
															}
														}

														//Get Software vendor
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_VENDOR))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "Publisher";
															string strVendor = ExecuteGetStringMethod(objRegistry, b);

															if (strVendor !=null)
															{
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_VENDOR, 
																	strValue, 
																	strVendor);

																alResults.Add(objResult);
															}
														}

														//Get Software Version
														if (q.htRegKeysKeyedByPropertyID.ContainsKey(WMI_WIN32_SOFTWAREFEATURE_VERSION))
														{
															b["sSubKeyName"] = strUninstallKey;
															b["sValueName"] = "DisplayVersion";
															string strVersion = ExecuteGetStringMethod(objRegistry, b);

															if (strVersion !=null)
															{
																objResult  = new Result(0, 
																	m_objScan.ID, 
																	objMachine.ID, 
																	WMI_WIN32_SOFTWAREFEATURE_VERSION, 
																	strValue, 
																	strVersion);

																alResults.Add(objResult);
															}
														}
													}
												}
											}
										}
										catch(Exception obEx)
										{											
											obScanClass.StatusEnumID = WMIClassStatusEnum.Partial;

											strError = "An error occurred when retrieving software usage, " + obEx.Message;

											Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "An error occurred when retrieving software usage, " + obEx);
										}
									}

								}
								else if (base1 != 2)
								{
									obScanClass.StatusEnumID = WMIClassStatusEnum.Failed;
								}

								continue;
							}		

							searcher.Scope.Path.NamespacePath = @"root\cimv2";
							winMgmtScope.Path.NamespacePath = @"root\cimv2";
 
							// The antivirus class is read from root\SecurityCenter; every other
							// class is read from root\cimv2.
							if (q.WMIClassID == WMI_WIN32_ANTIVIRUS)
							{
								winMgmtScope.Path.NamespacePath = @"root\SecurityCenter";
								searcher.Scope.Path.NamespacePath = @"root\SecurityCenter";
							}
							else
							{
								searcher.Scope.Path.NamespacePath = @"root\cimv2";
								winMgmtScope.Path.NamespacePath = @"root\cimv2";
							}

							foreach (ManagementObject item in searcher.Get()) 
							{
								if (m_bCancelled)
								{
									return;
								}
												   
								if (item != null)
								{	
									//Get the Software feature name
									//If this software already exists in the table, 
									string strSoftwareName = "";

									// Picks the name that groups this object's property rows from
									// a class-specific property; an empty name is replaced below
									// by the first property value.
									switch (q.WMIClassID)
									{
										case WMI_WIN32_BIOS:
										case WMI_WIN32_CODECFILE:
										case WMI_WIN32_COMPUTERSYSTEM:
										case WMI_WIN32_DESKTOP:
										case WMI_WIN32_ODBCDATASOURCESPECIFICATION:
										case WMI_WIN32_PHYSICALMEDIA:
										case WMI_WIN32_SERVICE:
										case WMI_WIN32_SHARE:
											if (item["Name"]!=null)
											{
												strSoftwareName = item["Name"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_LOGICALDISK:
											if (item["DeviceID"]!=null && item["Description"]!=null)
											{
												strSoftwareName = item["DeviceID"].ToString() + " " + item["Description"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_PRINTER :
										case WMI_WIN32_PROCESSOR :
										case WMI_WIN32_VIDEOCONTROLLER :                                        
											if (item["DeviceID"]!=null)
											{
												strSoftwareName = item["DeviceID"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_NETWORKADAPTERCONFIGURATION:
											if (item["Index"]!=null && item["Description"]!=null)
											{
												strSoftwareName = item["Index"].ToString() + ": " + item["Description"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_ENVIRONMENT:
										case WMI_WIN32_OPERATINGSYSTEM :						
											if (item["Caption"]!=null)
											{
												strSoftwareName = item["Caption"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_PHYSICALMEMORY:
											if (item["DeviceLocator"]!=null)
											{
												strSoftwareName = item["DeviceLocator"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_PROCESS :						
											if (item["Name"]!=null)
											{
												// Processes are numbered by how many objects came
												// before, so two instances of one program stay
												// distinct: "0: svchost.exe", "1: svchost.exe".
												strSoftwareName = (alParsedResults.Count) + ": " + item["Name"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
											break;
										case WMI_WIN32_QUICKFIXENGINEERING:
											if (item["HotFixID"]!=null)
											{
												strSoftwareName = item["HotFixID"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										case WMI_WIN32_ANTIVIRUS:
											if (item["displayName"]!=null)
											{
												strSoftwareName = item["displayName"].ToString();
											}
											else
											{
												strSoftwareName = "";
											}
                                         
											break;
										default:
											strSoftwareName = "";
											break;
									}
									// ODBC data sources whose name was already seen on this
									// machine are skipped; objects of other classes are all
									// recorded.
									if (!(q.WMIClassID == WMI_WIN32_ODBCDATASOURCESPECIFICATION && alParsedResults.Contains(strSoftwareName)))
									{
										alParsedResults.Add(strSoftwareName);
										foreach (PropertyData pD in item.Properties)
										{
											if (m_bCancelled)
											{
												return;
											}

											// Every returned property must be in the query's name
											// table; a missing name fails the unboxing, and the
											// catch below marks the class Failed.
											long propertyId = (long)q.htPropertyIDsKeyedByName[pD.Name];
												
											string strValue = "";

											bool bCorrespondingKeyValue = false;
									
											if (item[pD.Name]!=null)
											{
												//This value can be null
												Type _type = item[pD.Name].GetType();

												if (item[pD.Name]!=null)
												{
													// Array values are joined with commas and flagged so
													// the trailing comma can be removed below.
													if ( _type.Equals(typeof(string[])) )
													{
														foreach(string strVal in (string[])pD.Value)
														{
															strValue = strValue + strVal + ",";
														}
														bCorrespondingKeyValue = true;
													}
													else if ( _type.Equals(typeof(UInt16[])) )
													{
														foreach ( UInt16 ui16Val in (UInt16[])pD.Value )
														{
															strValue = strValue + ui16Val + ",";
														}
														bCorrespondingKeyValue = true;
													}
													else if ( _type.Equals(typeof(UInt32[])) )
													{
														foreach ( UInt32 ui32Val in (UInt32[])pD.Value )
														{
															strValue = strValue + ui32Val + ",";
														}
														bCorrespondingKeyValue = true;
													}
													else if ( _type.Equals(typeof(UInt64[])) )
													{
														foreach ( UInt64 ui64Val in (UInt64[])pD.Value )
														{
															strValue = strValue + ui64Val + ",";
														}
														bCorrespondingKeyValue = true;
													}
													else if (_type.Equals(typeof(System.DateTime)))
													{
														// DateTime values are stored as yyyy-MM-dd HH.mm.ss;
														// other scalar values use ToString.
														strValue = Convert.ToDateTime(pD.Value).ToString("yyyy-MM-dd HH.mm.ss");
													}
													else
													{
														strValue = pD.Value.ToString();
													}
												}
											}

											if (strValue != null)
											{
												//If this is an array value then remove the last comma
												if (bCorrespondingKeyValue && strValue.Trim().EndsWith(","))
												{
													// Strips the trailing comma of a joined array:
													// {"a","b"} builds "a,b," and is stored as "a,b".
													strValue = strValue.Trim();
													strValue = strValue.Remove(strValue.Length-1, 1);
												}
											}

											//If the caption is empty then use the
											//key value property as the software name
											if (strSoftwareName.Length <1)
											{
												// With no class-specific name, the first property
												// value becomes the name for this and every later
												// property of the object; rows are added only once
												// the name is non-empty.
												strSoftwareName = strValue;
											}

											if (strSoftwareName.Trim().Length > 0)
											{
												Result objResult = null;

												if (strValue == null)
												{
													objResult  = new Result(0, m_objScan.ID, objMachine.ID, propertyId, strSoftwareName.Trim(), null);
												}
												else
												{
													objResult  = new Result(0, m_objScan.ID, objMachine.ID, propertyId, strSoftwareName.Trim(), strValue.Trim());
												}

												alResults.Add(objResult);
											}
										}
									}
								}
							}
						}
						catch (ManagementException objMgmtEx)
						{							
							// A ManagementException fails this class only; the loop goes on to the
							// next query.
							obScanClass.StatusEnumID = WMIClassStatusEnum.Failed;

							strError = "WMI Error: " + objMgmtEx.Message;

							// As in the connection code, an abort message records a timeout
							// instead of an error; antivirus failures are logged and stored with a
							// fixed message.
							if (strError.IndexOf("Thread was being aborted")>-1)
							{
								strError = "";

								m_htScanTimeouts[objTarget.Target] = objMachine;
							}
							else if (q.WMIClassID == WMI_WIN32_ANTIVIRUS)
							{
								Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Unable to retrieve Antivirus information, " + strError);

								strError = "Antivirus information not available";
							}
						}
						catch (Exception objEx)
						{							
							obScanClass.StatusEnumID = WMIClassStatusEnum.Failed;

							strError = "WMI Error: " + objEx.Message;

							Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Query exception scanning " + objTarget.Target + ", " + objEx);
						}
						finally
						{
							alScanMachineClasses.Add(obScanClass);
						}
					}

					//Insert the list of Results into the database
					objBulkResult.Results = alResults;
				}
				else
				{
					if (m_bCancelled)
					{
						return;
					}

					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connecting to registry on " + objTarget.Target);
					// When WMI did not connect, RemoteRegistry gets the same credential list and
					// template queries and reads the machine's data from the registry; it also
					// supplies computer and domain names for IP and Samba targets.
					RemoteRegistry objRegistry = new RemoteRegistry(strComputerName, alUsers, m_alTemplateQueries, objMachine, m_objScan);

					if (objRegistry.Connect())
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Connected to registry on " + objTarget.Target);

						if (objRegistry.Computer!=null && objRegistry.Computer.Length>0)
						{
							strComputerName = objRegistry.Computer;
						}

						if (objRegistry.Domain!=null && objRegistry.Domain.Length>0)
						{
							strDomain = objRegistry.Domain;
						}

						//Get the Machine
						//A known key to a machine should exist already
						if (objMachine == null)
						{
							objMachine = iQNetScanServicePlugin.iDB.GetMachine(strDomain + "\\" + strComputerName, m_objScan.SiteID);

							if (objMachine == null)
							{	
								iQNetScanServicePlugin.iDB.CreateNewDomainTarget(strDomain + "\\" + strComputerName, (long)solvoDor.iQNetScan.TargetTypes.PC, m_objScan.SiteID);

								objMachine = iQNetScanServicePlugin.iDB.GetMachine(strDomain + "\\" + strComputerName, m_objScan.SiteID);
							}
						}

						objBulkResult.MachineID = objMachine.ID;
						objBulkResult.ScanID = m_objScan.ID;

						// Same licence rule as above, for targets whose Machine is first known
						// here.
						if (!LicenseCheck(objTarget, objMachine.ID))
						{
							strError = "License limit reached";                    
						
							Result objResult = new Result(0,
								m_objScan.ID,
								objMachine.ID,
								0,
								"License limit reached",
								"License limit reached, cannot complete scan of this machine");

							objBulkResult.Results.Add(objResult);

							return;
						}

						// RemoteRegistry adds its own per-class statuses to alScanMachineClasses.
						objRegistry.Query(alScanMachineClasses);

						//Update the operating system
						if (objMachine != null)
						{
							// The OS value from the registry is checked in the finally block,
							// where it can force the Failed state.
							objMachine.OS = objRegistry.OperatingSystem;
						}

						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed registry query on " + objTarget.Target);
						
						// The registry rows replace whatever objBulkResult held before.
						objBulkResult.Results = objRegistry.Results;
					}
				}
			}
			catch(ManagementException objManEx) 
			{
				// A ManagementException that escapes the per-query handlers records the target in
				// m_htScanTimeouts along with its message.
				strError = objManEx.Message;
				m_htScanTimeouts[objTarget.Target] = objMachine;
			}
			catch(ThreadAbortException)
			{
				//Invoking an ill conceived Thread.abort thread
				//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192003.asp
				strError = "Scan timed out";
				// An aborted job is listed for the "Partial Scan" row that Start writes after the
				// wait loop.
				m_htScanTimeouts[objTarget.Target] = objMachine;
			}
			catch(Exception objEx) 
			{
				strError = objEx.Message;
								
				Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, "Fatal exception scanning " + objTarget.Target + ", " + objEx);

			}
			finally
			{
				try
				{
					// With no Machine known (an empty domain, an IP or Samba target that never
					// resolved, or an early exception), nothing is saved.
					if (objMachine != null)
					{
						if (objBulkResult.Results == null)
						{
							objBulkResult.Results = new ArrayList();
						}

						States objState = States.Failed;
						SubStates objSubState = SubStates.Does_Not_Exist;

						// More than one result row counts as scanned; a single row, such as a lone
						// licence message, leaves the state Failed.
						if (objBulkResult.Results.Count>1)
						{
							objState = States.Scanned;
						}

						// An OS value of "4.9" forces Failed whatever was gathered, and later
						// gives the "Unknown OS running Samba" message.
						if (objMachine.OS == "4.9" )
						{
							objState = States.Failed;
						}

						if (objState == States.Scanned)
						{	
							// With no error the state is Scanned and Successful, and strError
							// becomes "None", the text saved with the state; otherwise a
							// "Responded to ping" row carries the error.
							if (strError == null || strError.Length == 0)
							{
								objSubState = SubStates.Successful;
								strError = "None";
							}
							else
							{
								objSubState = SubStates.With_Errors;
								objBulkResult.Results.Add(new Result(0, m_objScan.ID, objMachine.ID, 0, "Responded to ping", strError));
							}
						}
						else
						{
							// A failed target that answered the ping is Does_Exist and gets a
							// "Responded to ping" row holding the error, or that text when there
							// was no error.
							if (bOpen)
							{
								objSubState = SubStates.Does_Exist;

								if (objMachine.OS == "4.9")
								{
									strError = "Unknown OS running Samba";
								}
								else if (strError == null || strError == "")
								{
									strError = "Responded to ping";
								}

								objBulkResult.Results.Add(new Result(0,
									m_objScan.ID,
									objMachine.ID,
									0,
									"Responded to ping",
									strError));
							}
							else
							{
								objSubState = SubStates.Does_Not_Exist;
								
								// A target refused by the licence keeps its licence row and
								// message; any other silent target gets a "No response to ping"
								// row.
								if (strError != "License limit reached")
								{
									strError = "No response to ping";
									
									objBulkResult.Results.Add(new Result(0,
										m_objScan.ID,
										objMachine.ID,
										0,
										strError,
										strError));
								}
							}
						}
	
						if (iDB != null && objMachine != null)
						{
							iDB.InsertMachineState(objMachine.ID, m_objScan.ID, objState, objSubState, strError);
						}

						// Class statuses are saved even for targets that never connected, in which
						// case the list is empty.
						iDB.SetWMIClassStates(objMachine.ID, m_objScan.ID, alScanMachineClasses);

						// SaveScanResults reuses strError as its out message; when the save fails,
						// the stored state is updated with that message, and a target that
						// answered the ping becomes Failed and Does_Exist.
						if (!iDB.SaveScanResults(objBulkResult, out strError))
						{
							if (bOpen)
							{
								objState = States.Failed;
								objSubState = SubStates.Does_Exist;
							}
							iDB.UpdateMachineState(objMachine.ID, m_objScan.ID, objState, objSubState, strError);
						}
						
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo , "Completed scanning target: " + objTarget.Target + " Time taken: " + DateTime.Now.Subtract(dtStartTime));
						
						if (winMgmtScope!=null && winMgmtScope.IsConnected)
						{
							winMgmtScope = null;
						}
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed scanning (incomplete) target: " + objTarget.Target);
					}
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, string.Format("Fatal error in finalizing scan ({0}), {1}", objTarget.Target, e.Message));
				}
				finally
				{						
					try
					{
						// Decrements _jobCount so Start's wait loop can end; if this call throws,
						// the catch calls it again.
						JobCompleted();
					}
					catch (Exception)
					{
						// Ensures that any idle scans waiting in the thread pool that
						// were scheduled before the spawning of this task still continue
						// even in the event that the scan was cancelled prematurely
						JobCompleted();
					}
				}
			}
		}

		// Returns null on failure, otherwise the string value 
		private static string ExecuteGetStringMethod(ManagementClass Class, ManagementBaseObject InParameters)
		{			
			// Invokes GetStringValue with the caller's parameter object, so callers set
			// sSubKeyName and sValueName before each call; a non-zero ReturnValue gives null.
			string strValue = null;
                                             
			ManagementBaseObject outParams = Class.InvokeMethod("GetStringValue", InParameters, null);
                                      
			if (((uint)outParams["ReturnValue"])==0)
			{
				strValue = outParams["sValue"].ToString();
			}

			return strValue;
		}

		/// <summary>
		/// Counts distinct machines against iAllowed. A machine already in the list always passes,
		/// and a new one passes and is added while the list is under the limit. With iAllowed 10
		/// and ten IDs listed, an eleventh machine is refused, while any of the ten is still
		/// scanned.
		/// </summary>
		private static bool LicenseCheck(
			solvoDor.iQNetScan.ScanMember objScanMember, 
			long machineID)
		{
			//Check the licence model
			lock(m_alScannedMachines)
			{						
				//The number of distinct machines scanned to date
				if (!m_alScannedMachines.Contains(machineID))
				{
					if (m_alScannedMachines.Count < iAllowed)
					{
						m_alScannedMachines.Add(machineID);
					}
					else
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Maximum allowed target scans reached, cannot scan " + objScanMember.Target);
					
						return false;
					}
				}
				else
				{
					return true;
				}
			}
			return true;
		}
	}
}
