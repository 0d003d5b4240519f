/*
 * Runs one scheduled file scan and records what it finds. RunScan checks the licence, expands
 * groups, domains, workgroups and IP ranges into single machines, and queues each machine on a
 * thread pool. ScanTarget picks working credentials, resolves the machine's name and the paths to
 * search. It then hands each path to ScanDirectory, which walks folders and passes every name
 * match to ScanFile. ScanFile applies the date, size, bad-word, text and header filters and queues
 * one ScanResult per hit or error. All of them poll the shared cancel event, and FinaliseScan
 * waits for the results queue to drain before closing the scan, sending alerts and rescheduling.
 */
using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using solvoDor;
using solvoDor.Common.Tools;
using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQFileScan
{
	public class Scan {
		#region Constants
		#region File Header Constants
		/// <summary>
		/// The "JPG" check always reads JPGHEADER_XIF.Length bytes, so a file shorter than that
		/// never matches, even one that starts with the shorter JFIF pattern.
		/// </summary>
		private static readonly byte[] JPGHEADER_JFIF = {0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46};
		private static readonly byte[] JPGHEADER_XIF = {0xFF, 0xD8, 0xFF, 0xE1, 0x00, 0x00, 0x45, 0x78, 0x69, 0x66, 0x00, 0x00, 0x49, 0x49, 0x2A, 0x00, 0x08};
		private static readonly byte[] PNGHEADER = {137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82};
		private static readonly byte[] GIFHEADER_87A = {71, 73, 70, 56, 55, 97};
		private static readonly byte[] GIFHEADER_89A = {71, 73, 70, 56, 57, 97};
		private static readonly byte[] ZIPHEADER = {80, 75, 3, 4};
		private static readonly byte[] RARHEADER = {82, 97, 114, 33, 26, 7, 0};
		private static readonly byte[] MPGHEADER = {0x00, 0x00, 0x01};
		private static readonly byte[] MPG4HEADER = {0x00, 0x00, 0x00, 0x00, 0x66, 0x74, 0x79, 0x70};
		/// <summary>
		/// ScanFile compares this pattern in three spans and skips indexes 4-7 and 16-19, the
		/// all-zero runs in the table, so those bytes may hold any value.
		/// </summary>
		private static readonly byte[] AVIHEADER = {0x52, 0x49, 0x46, 0x46 , 0x0, 0x0, 0x0, 0x0 , 0x41, 0x56, 0x49, 0x20, 0x4C, 0x49, 0x53, 0x54, 0x00, 0x00, 0x00, 0x00, 0x68, 0x64, 0x72, 0x6C, 0x61, 0x76, 0x69, 0x68, 0x38};
		private static readonly byte[] WMVHEADER = {0x30, 0x26, 0xb2, 0x75, 0x8e, 0x66, 0xcf, 0x11, 0xa6, 0xd9, 0x00, 0xaa, 0x00, 0x62, 0xce, 0x6c};
		private static readonly byte[] EXEHEADER = {0x4D, 0x5A}; //MZ
		private static readonly byte[] WINEXEHEADER = {0x50, 0x45, 0x00, 0x00}; //PE\0\0
		private static readonly byte[] MP3HEADER1 = {0x49, 0x44, 0x33}; //ID3
		private static readonly byte[] MP3HEADER2 = {0x54, 0x41, 0x47}; //TAG
		#endregion
		#region MPEG Audio Tables (1.0)
		//Bitrate kbits/s V1, L1.  V2&V2.5 L1 V1, L2.  V2&V2.5 L2 V1, L3.  V2&V2.5 L3
		private static readonly int [,] BITRATE =
		{
			{-1,-1,-1,-1,-1,-1},
			{32, 32, 32, 32, 32,  8},
			{64, 48, 40, 64, 48, 16},
			{96, 56, 48, 96, 56, 24},
			{128, 64, 56, 128, 64, 32},
			{160, 80, 64, 160, 80, 64},
			{192, 96, 80, 192, 96, 80},
			{224, 112, 96, 224, 112, 56},
			{256, 128, 112, 256, 128, 64},
			{288, 160, 128, 288, 160, 128},
			{320, 192, 160, 320, 192, 160},
			{352, 224, 192, 352, 224, 112},
			{384, 256, 224, 384, 256, 128},
			{416, 320, 256, 416, 320, 256},
			{448, 384, 320, 448, 384, 320},
			{-1,-1,-1,-1,-1,-1}
		};
		/// <summary>
		/// Indexed [rate bits, table] by CalculateFrameSize. Row 3 and BITRATE rows 0 and 15 hold
		/// -1, and IsValidMP3Header already rejects headers whose bits would select them.
		/// </summary>
		private static readonly int [,] SAMPLINGRATE =
		{
			{44100, 22050,  11025},
			{48000, 24000,  12000},
			{32000, 16000,  8000},
			{-1, -1, -1}
		};
		#endregion
		#endregion

		/// <summary>
		/// Copied from the server's statics when this type is first used, so every Scan shares one
		/// trace switch and one database object.
		/// </summary>
		internal static System.Diagnostics.TraceSwitch m_switchLogging = iQFileScanServer.m_switchLogging;
		internal static iQFileScanDatabase m_db = iQFileScanServer.m_db;

		/// <summary>
		/// Lllllliisstttt of Instance Variables
		/// </summary>
		private solvoDor.Common.Tools.VariableThreadPool m_threadPool;
		/// <summary>
		/// Keyed by IP address, parent domain or workgroup, bare domain name, or "DEFAULT".
		/// ScanTarget looks up each of these in turn.
		/// </summary>
		private Hashtable hashCredentials;
		/// <summary>
		/// Built in the constructor from the server's word list and used for filename, path and
		/// in-file text searches.
		/// </summary>
		private solvoDor.WordFinder badWords;
		/// <summary>
		/// Set outside this class. When restricted is true it is compared with fileLimit before the
		/// scan starts and, with filesFound added, after every file.
		/// </summary>
		internal long resultTableSize;
		private long filesFound;
		/// <summary>
		/// 1000 is set in the constructor. Reaching it with restricted set cancels the scan.
		/// </summary>
		private readonly long fileLimit;
		internal bool restricted;
		/// <summary>
		/// Starts as ProductLimit minus machines already scanned. ScanTarget lowers it for each
		/// machine not scanned before and refuses new machines once it is 0 or less.
		/// </summary>
		private int newMachines;
		/// <summary>
		/// Target name to failure text. FinaliseScan passes it to CreateScanFailureEntries, and it
		/// is wrapped as synchronized because pool threads write it at the same time.
		/// </summary>
		private static Hashtable _hashScanFailures;
		/// <summary>
		/// Set only by Cancel. Callers poll it with WaitOne(1, false), a near-instant test rather
		/// than a real wait, before each machine, directory and file.
		/// </summary>
		private ManualResetEvent m_cancelled;

		internal bool _log_rpc_errors;
		internal bool _log_ping_failures;

		/// <summary>
		/// The "&lt;WMI&gt;" entry with Recursive true. Locations.Contains compares every field, so
		/// a "&lt;WMI&gt;" entry saved with Recursive false does not switch on drive discovery.
		/// </summary>
		private readonly locationDetails WMITAG;

		#region Scan Options
		//Scan details
		internal string Outcome;
		internal long ID;
		internal long SiteID;
		internal string ScannerID;
		internal DateTime ScheduledTime;
		internal DateTime StartTime;
		internal DateTime EndTime;

		//Standard Options
		internal ArrayList Filenames;
		/// <summary>
		/// When true, ScanFile keeps a file only if its name or its reported path contains a word
		/// from badWords.
		/// </summary>
		internal bool BadFilename;
		internal ArrayList Locations;
		/// <summary>
		/// DateTime.MinValue in any of these four means that bound is not applied.
		/// </summary>
		internal DateTime CreationLow;
		internal DateTime CreationHigh;
		internal DateTime ModifiedLow;
		internal DateTime ModifiedHigh;
		/// <summary>
		/// -1 means no size bound, as set in the constructor.
		/// </summary>
		internal long SizeLow;
		internal long SizeHigh;
		//Advanced Options
		internal string TextInside;
		internal bool BadTextInside;
		/// <summary>
		/// Type names such as "JPG" or "EXE". A file passes if any listed type matches, and an
		/// empty list skips header checks.
		/// </summary>
		internal ArrayList Headers;
		//Targets
		internal ArrayList ScanMembers;
		//Scheduling
		internal global::iQNetScan.DAL.iQDatabase.Recurrence RecurrenceType;
		//Notifications
		internal int AlertSetting;
		/// <summary>
		/// AlertSetting -1 means no alerts. Otherwise bit 128 asks for results to be deleted, and
		/// the remaining bits pick always (0), more than AlertFiles (1) or fewer than AlertFiles
		/// (2).
		/// </summary>
		internal long AlertFiles;
		//Options
		internal bool DeleteResults;
		#endregion

		#region Structures
		/// <summary>
		/// Name is the path actually opened. LocalName is the path shown in results, so for a
		/// remote target it keeps the configured location while Name holds the share path from
		/// GetRemotePath.
		/// </summary>
		internal struct locationDetails {
			public string Name;
			public bool Recursive;
			public string LocalName;
			public locationDetails(string name, bool recursive) {
				Name = name;
				Recursive = recursive;
				LocalName = name;
			}
			public locationDetails(string name, bool recursive, string local) {
				Name = name;
				Recursive = recursive;
				LocalName = local;
			}
			/// <summary>
			/// Compares all three fields. Calling it on a value whose Name or LocalName is null
			/// throws.
			/// </summary>
			public bool Equals(locationDetails other) {
				return other.Name.Equals(Name) && Recursive.Equals(other.Recursive) && LocalName.Equals(other.LocalName);
			}
		}
		/// <summary>
		/// Error rows reuse the same fields: Size is -1, dates are DateTime.MinValue, and the
		/// message goes in Path, FileName or TextFound depending on where it was raised.
		/// </summary>
		internal struct ScanResult {
			public long ScanID;
			public long SiteID;
			public string TargetMachine;
			public string FileName;
			public string Path;
			public DateTime ModifiedDate;
			public DateTime CreatedDate;
			public long Size;
			public string TextFound;
			public bool Error;
			public bool BadPathFileValid;
			public bool BadFile;
			public bool BadPath;
			public DateTime DeletedDate;

			/// <summary>
			/// Compares every field except DeletedDate. A null TargetMachine, FileName, Path or
			/// TextFound on this instance throws.
			/// </summary>
			public bool Equals(ScanResult other) {
				return ScanID.Equals(other.ScanID) &&
								SiteID.Equals(other.SiteID) &&
								TargetMachine.Equals(other.TargetMachine) &&
								FileName.Equals(other.FileName) &&
								Path.Equals(other.Path) &&
								ModifiedDate.Equals(other.ModifiedDate) &&
								CreatedDate.Equals(other.CreatedDate) &&
								Size.Equals(other.Size) &&
								TextFound.Equals(other.TextFound) &&
								Error.Equals(other.Error) &&
								BadPathFileValid.Equals(other.BadPathFileValid) &&
								BadPath.Equals(other.BadPath) &&
								BadFile.Equals(other.BadFile);
			}
		}
		#endregion

		/// <summary>
		/// A scan as queued, with no filters set: the database fills in the template's options and
		/// the members. The site's settings give the thread count and which failures are logged.
		/// </summary>
		internal Scan(long id, long siteID, string scannerID, DateTime scheduledTime) {
			ID = id;
			SiteID = siteID;
			ScannerID = scannerID;
			ScheduledTime = scheduledTime;
			Filenames = new ArrayList();
			Locations = new ArrayList();
			Headers = new ArrayList();
			ScanMembers = new ArrayList();
			// These sentinels mean "unset"; ScanFile tests for exactly these values before
			// applying each filter.
			CreationLow = CreationHigh = ModifiedLow = ModifiedHigh = DateTime.MinValue;
			SizeLow = SizeHigh = AlertFiles = -1;
			AlertSetting = -1;
			Hashtable settings = m_db.GetSettings(SiteID);
			_log_rpc_errors = Utils.GetBool(settings["LOGRPCERRORS"]);
			_log_ping_failures = Utils.GetBool(settings["LOGPINGERRORS"]);
			// Math.Max guarantees at least one worker, so a MAXTHREADS of 0 or a missing setting
			// still runs the scan on one thread.
			m_threadPool = new VariableThreadPool(Math.Max(1, Utils.GetInt(settings["MAXTHREADS"])), 0, 1, 60, 0, "iQFileScan Scan " + ID);
			hashCredentials = m_db.GetCredentials(SiteID);
			badWords = new WordFinder(iQFileScanServer.LoadBadWordList(), m_switchLogging);
			m_cancelled = new ManualResetEvent(false);
			_hashScanFailures = Hashtable.Synchronized(new Hashtable());
			WMITAG = new locationDetails("<WMI>", true);
			fileLimit = 1000; // the results a Demo licence may keep
		}

		//Interface Functions for starting and cancelling Scan
		public void Cancel() {
      // Public entry point. It records "Cancelled by User" as the outcome that FinaliseScan later
      // stores.
      Cancel("Cancelled by User");
		}
		/// <summary>
		/// Drops queued but not yet started targets, then signals the event that running jobs poll.
		/// Jobs already inside ScanTarget stop at their next check, not at once.
		/// </summary>
		private void Cancel(string reason) {
      Trace.WriteLineIf(m_switchLogging.TraceInfo, "Cancelling Scan " + ID + ": Reason -> " + reason);
			Outcome = reason;
			m_threadPool.ClearPendingJobs();
			m_cancelled.Set();
		}
    //Runs the scan and then the complete scan function in the calling thread
		internal void RunScan() {
			// FinaliseScan runs even when RunScanInternal returns early on a licence problem, so
			// the outcome is stored and a recurring scan is still rescheduled.
			RunScanInternal();
			FinaliseScan();
		}

		//Internal Functions
		private void RunScanInternal() {
      // Notifications and the database start record happen before any licence check, so a refused
      // scan still shows as started and then ended with its outcome.
      Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFilescan] Starting Scan, ScanID: " + ID);
      ClientListeners.ScanStarted(ID);
      StartTime = DateTime.Now;
			m_db.StartScan(ID, StartTime);
			int scannedMachines = iQFileScanServer.m_db.GetNumberOfScannedMachines();

			Trace.WriteLineIf(m_switchLogging.TraceInfo, "Validating License..");
			// Only Demo, Limited and Unlimited licences continue. Every other type ends the
			// scan with "Invalid License".
			switch (Activation.CurrentLicenseType) {
				case Activation.LicenseType.Demo:
					break;
				default:
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "License Type is " + Activation.CurrentLicenseType);
          Trace.WriteLineIf(m_switchLogging.TraceInfo, "Scan Terminated");
          Outcome ="Invalid License";
					return;
				case Activation.LicenseType.Limited:
					break;
				case Activation.LicenseType.Unlimited:
					break;
			}

      Trace.WriteLineIf(m_switchLogging.TraceInfo, "You are licensed to scan " + Activation.ProductLimit + " machines until " + Activation.Expiration);
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "You have scanned " + scannedMachines + " machines");

			// Only a count above the limit stops the scan. At exactly the limit the scan goes on
			// with newMachines at 0, so only machines scanned before can be searched.
			if (Activation.ProductLimit < scannedMachines) {
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "License Exceeded");
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Scan Terminated");
				Outcome = "License Exceeded";
				return;
			}
            
			if (Activation.Expiration < DateTime.Now) {
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "License Expired");
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Scan Terminated");
				Outcome = "License Expired";
				return;
			}
			// Checked once here, before any work. During the scan ScanFile repeats the check after
			// each file.
			if (restricted && resultTableSize >= fileLimit) {
        if (Activation.CurrentLicenseType == Activation.LicenseType.Demo)
          Outcome = "Demo Version Limit Reached";
        else
				  Outcome = "File Database Limit Reached";
        Trace.WriteLineIf(m_switchLogging.TraceInfo, Outcome);
				Trace.WriteLineIf(m_switchLogging.TraceInfo, "Scan Terminated");
				return;
			}

			Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Loading Cache");
			// Loaded here and emptied in FinaliseScan. Every early return above happens before the
			// load, so nothing needs emptying on those paths.
			m_db.LoadCache(SiteID);

			// For example, a limit of 50 with 45 machines already scanned allows 5 machines not
			// seen before in this run.
			newMachines = Activation.ProductLimit - scannedMachines;

			//Now we build up our list of machines to scan from our target machines
			ArrayList arrTargets = new ArrayList();
			ArrayList arrMachines = new ArrayList();
			// First pass: groups are replaced by their members, one level deep. A group listed
			// inside a group reaches the next switch as type Group and is only logged as unused.
			foreach (ScanMember scanMember in ScanMembers) {
				//Check to see whether it is a group
				if (scanMember.TargetTypeID == (long) iQDatabase.TargetType.Group) {
					try {
						ArrayList groupMembers = m_db.GetGroupMembers(long.Parse(scanMember.Target));
						foreach (GroupMember member in groupMembers) {
							ScanMember memberTarget = new ScanMember(ID, member.Target, member.TargetTypeID);
							if (!arrMachines.Contains(memberTarget))
								arrMachines.Add(memberTarget);
						}
					} catch (Exception e) {
						Trace.WriteLineIf(m_switchLogging.TraceError, "Invalid Group Information : " + e);
					}
				} else {
					if (!arrMachines.Contains(scanMember)) {
						arrMachines.Add(scanMember);
					}
				}
			}
			// Second pass: domains, workgroups and IP ranges become single machines.
			// arrTargets.Contains drops repeats that ScanMember's equality treats as equal.
			foreach (ScanMember scanMember in arrMachines) {
				iQDatabase.TargetType type = (iQDatabase.TargetType) scanMember.TargetTypeID;
				switch (type) {
					case iQDatabase.TargetType.WorkgroupPC:
					case iQDatabase.TargetType.DomainPC:
						//We add this machine to the list of target machines
						if (!arrTargets.Contains(scanMember)) {
						  arrTargets.Add(scanMember);
						}
						break;

					case iQDatabase.TargetType.IPAddress:
						if (!arrTargets.Contains(scanMember)) {
							// A single IP is kept only if it answers one ping within the "MaxPing"
							// setting, 1000 ms by default. A non-numeric setting makes int.Parse
							// throw here, and nothing in this method catches it.
							if (ICMP.Ping(scanMember.Target, 1, int.Parse(Config.GetValue("MaxPing", "1000")))) {
								arrTargets.Add(scanMember);
							} else if (_log_ping_failures) {
								_hashScanFailures[scanMember.Target] = "Failed to respond to ping";
							}
						}
						break;

					// Members found on a domain become DomainPC entries and those on a workgroup
					// become WorkgroupPC entries. Each keeps the domain or workgroup as its
					// parent, which ScanTarget uses for credential lookup.
					case iQDatabase.TargetType.Domain:
					case iQDatabase.TargetType.Workgroup:
            //We found a domain, now we need to loop through all its machines
            ArrayList stringMachines = Discovery.GetDomainMembers(scanMember.Target).ConvertToArrayOfStrings();
            foreach (string strMachine in stringMachines) {
              ScanMember machine = null;
              if (scanMember.TargetTypeID == (long)iQDatabase.TargetType.Domain)
                machine = new ScanMember(ID, strMachine, (long)iQDatabase.TargetType.DomainPC, scanMember.Target);
              else if (scanMember.TargetTypeID == (long)iQDatabase.TargetType.Workgroup)
                machine = new ScanMember(ID, strMachine, (long)iQDatabase.TargetType.WorkgroupPC, scanMember.Target);
              if (!arrTargets.Contains(machine))
                arrTargets.Add(machine);
            }
						break;
					case iQDatabase.TargetType.IPRange:
					case iQDatabase.TargetType.IPMask:
						string start, end;
						if (scanMember.TargetTypeID == (long) iQDatabase.TargetType.IPRange) {
							string[] range = scanMember.Target.Split('-');
							start = range[0];
							end = range[1];
						} else {
							string[] ipsubnet = scanMember.Target.Split('/');
							Discovery.IPSubnetToRange(ipsubnet[0], ipsubnet[1], out start, out end);
						}
						try {
							IPAddress ipaddressStart = IPAddress.Parse(start);
							IPAddress ipaddressEnd = IPAddress.Parse(end);
							ArrayList arrSkippedIPs = new ArrayList();
							// Addresses that BuildIPRange puts in arrSkippedIPs are recorded as
							// ping failures when that logging is on. Only the returned results are
							// queued for scanning.
							ArrayList results = Discovery.BuildIPRange(ipaddressStart, ipaddressEnd, true, false, false, out arrSkippedIPs);
							if (_log_ping_failures) {
								foreach (string entry in arrSkippedIPs) {
									_hashScanFailures[entry] = "Failed to respond to ping";
								}
							}

							foreach (IPAddress ip in results) {
								string ipString = ip.ToString();

								string strDomain;
								string strComputer;
								Discovery.GetDomainAndComputer(ipString, out strDomain, out strComputer);
								ScanMember entry = new ScanMember(ID, ipString, (long) iQDatabase.TargetType.IPAddress, scanMember.Target);

								if (!arrTargets.Contains(entry))
									arrTargets.Add(entry);
							}
						} catch (Exception e) {
							Trace.WriteLineIf(m_switchLogging.TraceError, "Unreadable IP Addresses : " + e.ToString());
						}
						break;
					default:
						Trace.WriteLineIf(m_switchLogging.TraceError, "Unused TargetType : " + scanMember.TargetTypeID);
						break;
				}
			}
      // If Cancel ran while targets were being built, no job is queued and Outcome keeps the
      // cancel reason.
      if (!this.m_cancelled.WaitOne(1, false)) {
        foreach (ScanMember member in arrTargets) {
          member.Target = member.Target.ToUpper();
          if (member.Parent != null)
            member.Parent = member.Parent.ToUpper();
          Trace.WriteLineIf(m_switchLogging.TraceInfo, "Adding Machine " + member.Target + " to iQFileScan" + " Scan #" + ID);
          // Names are upper-cased before queueing so they match credential keys and the local
          // DOMAIN\MACHINE name, which are compared in upper case in ScanTarget.
          m_threadPool.AddJob(new System.Threading.WaitCallback(ScanTarget), member);
        }

        // Blocks the calling thread, checking once a second, until the pool reports no jobs.
        // Results may still be queued afterwards, which FinaliseScan handles.
        while (m_threadPool.JobCount > 0) {
          System.Threading.Thread.Sleep(1000);
        }
        if (!m_cancelled.WaitOne(1, false)) {
          Outcome = "Completed";
        }
      }
		}
		private void FinaliseScan() {
			Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Ending Scan, Scan#" + ID + " Flushing Results");
			// Waits on the results queue's empty event so that every queued ScanResult is written
			// before the scan is marked ended.
			ResultsQueue.m_EmptyEvent.WaitOne();
			bool deleteScan = false;

			Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFilescan] Scan Complete, ScanID: " + ID);
			EndTime = DateTime.Now;
			// Outcome is whatever was last set: "Completed", a cancel reason or a licence message.
			// It stays null if the thread pool drained while a cancel was signalled with no reason
			// set.
			m_db.EndScan(ID, EndTime, Outcome);
      ClientListeners.ScanComplete(ID);
			m_db.CreateScanFailureEntries(_hashScanFailures, 2, ID, SiteID, StartTime);
			if (AlertSetting != -1) {
				// Example: AlertSetting 129 gives alertType 1. With AlertFiles 10 and filesFound 4
				// no email is sent, and because bit 128 is set the scan's results are deleted
				// below.
				int alertType = AlertSetting & ~128; //Clear Delete Bit
				if (alertType == 0 || //Alert Always Set
					(alertType == 1 && filesFound > AlertFiles) || //Alert Choice set, and files found > threshold
					(alertType == 2 && filesFound < AlertFiles)) { //Alert Choice set, and files found < threshold
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFilescan] Sending Alert Email, ScanID: " + ID);
					EmailAlert.SendEmail(this);
				} else if ((AlertSetting & 128) != 0) {//Alert never and delete bit is set, so we need to delete the results
					deleteScan = true;
				}
			}
			Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Emptying Cache");
			m_db.EmptyCache();
      // The next run is based on ScheduledTime, not EndTime. A scan due at 02:00 that ends at
      // 02:40 is next due at 02:00 a day later, so late starts do not push the schedule.
      switch (RecurrenceType) {
        case iQDatabase.Recurrence.Daily:
          Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Scan#" + ID + " Repeat in 1 day");
          m_db.RepeatScan(ScheduledTime.AddDays(1), this);
          break;
        case iQDatabase.Recurrence.Weekly:
          Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Scan#" + ID + " Repeat in 1 week");
          m_db.RepeatScan(ScheduledTime.AddDays(7), this);
          break;
        case iQDatabase.Recurrence.Monthly:
          Trace.WriteLineIf(m_switchLogging.TraceVerbose, "[iQFilescan] Scan#" + ID + " Repeat in 1 month");
          m_db.RepeatScan(ScheduledTime.AddMonths(1), this);
          break;
      }
			// Deletion comes after RepeatScan, which receives this object first.
			if (deleteScan)
				m_db.DeleteScan(ID);
		}
		/// <summary>
		/// One pool job per machine. It tries credentials in order until one gives paths to search,
		/// resolves a DOMAIN\NAME for IP targets, applies the new-machine licence count, then scans
		/// every path and queues a summary result.
		/// </summary>
		private void ScanTarget(Object state) {
			if (m_cancelled.WaitOne(1, false))
				return;
			ScanMember scanMember = (ScanMember) state;
			//Add this machine to the machine table
			scanMember.Target = scanMember.Target.ToUpper();
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "Scanning: " + scanMember.Target);
			string strMachineName = null;
			string strDomainName = null;
			// Non-IP targets must be exactly "DOMAIN\MACHINE". "PC1" or "A\B\C" is logged and the
			// machine is skipped with no result row.
			if (scanMember.TargetTypeID != (long) iQDatabase.TargetType.IPAddress) {
				string[] separator = (scanMember.Target).Split('\\');
				if (separator.Length != 2) {
					Trace.WriteLineIf(m_switchLogging.TraceError, "Invalid Target Name: " + scanMember.Target);
					Trace.WriteLineIf(m_switchLogging.TraceError, "Aborting Scan");
					return;
				}
				strDomainName = separator[0].ToUpper();
				strMachineName = separator[1].ToUpper();
				if (strDomainName == null || strDomainName.Length == 0 || strMachineName == null || strMachineName.Length == 0) {
					Trace.WriteLineIf(m_switchLogging.TraceError, "Invalid Target Name: " + scanMember.Target);
					Trace.WriteLineIf(m_switchLogging.TraceError, "Aborting Scan");
					return;
				}
			} else {
				strMachineName = scanMember.Target;
			}
			string strLoggedInAs = "";
			bool isLocalTarget = false;
			string strLocalDomain;
			string strLocalMachine;
			// The local DOMAIN\MACHINE name, used below to tell whether a named target is this
			// computer and to pick the "No Shares" message.
			if (Discovery.GetDomainAndComputer(Environment.MachineName, out strLocalDomain, out strLocalMachine)) {
				strLoggedInAs = (strLocalDomain + "\\" + strLocalMachine).ToUpper();
			}
			// A local target is scanned through its own paths, with no share mapping and no WMI
			// credentials. IP targets count as local if they are loopback or match an address of
			// an IP-enabled adapter.
			if (scanMember.TargetTypeID == (long) iQDatabase.TargetType.IPAddress) {
				if (scanMember.Target.StartsWith("127.")) {//Loopback always local
					isLocalTarget = true;
				} else {
					//Find out if this is a local address
					ManagementObjectSearcher nwAdapters = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'True'");
					// Each adapter's IPAddress property is read as a string array. The search
					// stops at the first adapter holding the target address.
					foreach (ManagementObject networkAdapter in nwAdapters.Get()) {
						string[] addresses = (string[])networkAdapter["IPAddress"];
						for (int i = 0; i < addresses.Length; i++) {
							string address = addresses[i];
							if (scanMember.Target.Equals(address)) {
								isLocalTarget = true;
								break;
							}
						}
						if (isLocalTarget)
							break;
					}
					nwAdapters = null;
				}
			} else {
				if (scanMember.Target.Equals(strLoggedInAs))
					isLocalTarget = true;
			}
			if (isLocalTarget)
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, scanMember.Target + " is the local machine");
			else
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, scanMember.Target + " is not the local machine");
			//Next Generate a list of credentials we want to use
			ArrayList arrCredentials = new ArrayList();
			// Credentials are tried most specific first, ending with null for the service's own
			// account. DEFAULT or the parent can appear twice if it is the same object as an
			// earlier entry, since only the domain step checks for repeats.
			ImpersonateUser impersonatedUser = null;
			//First the specific IP address
			if (hashCredentials.Contains(scanMember.Target))
				arrCredentials.Add(hashCredentials[scanMember.Target]);
			//Then the domain or workgroup
			if (scanMember.Parent != null && hashCredentials.Contains(scanMember.Parent))
				arrCredentials.Add(hashCredentials[scanMember.Parent]);
			//Then the workgroup
			if (strDomainName != null && hashCredentials.Contains(strDomainName) && !arrCredentials.Contains(hashCredentials[strDomainName]))
				arrCredentials.Add(hashCredentials[strDomainName]);
			//then default
			if (hashCredentials.Contains("DEFAULT"))
				arrCredentials.Add(hashCredentials["DEFAULT"]);
			//Finally Service
			arrCredentials.Add(null);
			ArrayList arrTargetPaths = null;
			string machine = null;
			// Named targets are recorded at once. IP targets get a machine name only after WMI
			// answers below.
			if (scanMember.TargetTypeID != (long) iQDatabase.TargetType.IPAddress) {
				machine = scanMember.Target;
				m_db.UpdateMachine(machine, scanMember.TargetTypeID, SiteID);
			}
			string strWMIErrorMessage = "";
			// Each try starts fresh. A credential whose logon fails is skipped without affecting
			// later ones.
			foreach (Credentials credential in arrCredentials) {
				impersonatedUser = null;
				if (credential != null) {
					impersonatedUser = new ImpersonateUser(credential.Username, credential.Domain, credential.Password, isLocalTarget);
					if (impersonatedUser.ErrorCode != 0) {
						Trace.WriteIf(m_switchLogging.TraceError, "Error Logging In Using details for target " + credential.Target + " - ");
						Trace.WriteIf(m_switchLogging.TraceError, "Domain: " + credential.Domain + " ");
						Trace.WriteIf(m_switchLogging.TraceError, "Username: " + credential.Username + " ");
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error Code: " + impersonatedUser.ErrorCode);
						continue;
					} else {
						Trace.WriteIf(m_switchLogging.TraceVerbose, "Using the following credentials for target " + credential.Target + " - ");
						Trace.WriteIf(m_switchLogging.TraceVerbose, "Domain: " + credential.Domain + " ");
						Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Username: " + credential.Username);
						// Impersonation stays active while this credential's paths are found and,
						// if found, through the directory scans below.
						impersonatedUser.Start();
					}
				} else {
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Using Service Credentials for " + scanMember.Target);
				}
        // Stops the impersonation before leaving, so a cancel does not leave the thread running
        // under another account.
        if (m_cancelled.WaitOne(1, false)) {
          if (impersonatedUser != null)
            impersonatedUser.Stop();
          return;
        }
				//Test if this machine exists by trying to connect - macihne could have been a hostname
				if (machine == null) {
					// Runs only while the machine name is unknown, so once one credential resolves
					// it, later credentials skip this query.
					ManagementScope scope = new ManagementScope("\\\\" + strMachineName + "\\root\\cimv2");
					try {
						scope.Options.Timeout = new TimeSpan(0, 0, 2, 0, 0);
						if (!isLocalTarget && credential != null) {
							scope.Options.Username = credential.Domain + "\\" + credential.Username;
							scope.Options.Password = credential.Password;
						}
						scope.Connect();
						ObjectQuery query = new ObjectQuery("Select Name, Domain From Win32_ComputerSystem");
						ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
						foreach (ManagementObject share in searcher.Get()) {
							strDomainName = share["Domain"].ToString().ToUpper();
							// Keeps the first label of a dotted domain, for example "CORP.LOCAL"
							// becomes "CORP", so the name matches the short DOMAIN\NAME form used
							// elsewhere.
							int indexOfDot = strDomainName.IndexOf(".");
							if (indexOfDot > -1) {
								strDomainName = strDomainName.Remove(indexOfDot, strDomainName.Length - indexOfDot);
							}
							machine = strDomainName + "\\" + share["Name"].ToString().ToUpper();
							m_db.UpdateMachine(machine, scanMember.TargetTypeID, SiteID);
						}
						strWMIErrorMessage = "";
					} catch (COMException e) {
						Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Failed to connect to " + scanMember.Target + ":\t" + e.Message + "\tPossible reason: The target may no longer be on the network");
						if (_log_rpc_errors)
							strWMIErrorMessage = e.Message;
					} catch (IOException e) {
						Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Failed to connect to " + scanMember.Target + ":\t" + e.Message + "\tPossible reason: The target may no longer be on the network");
						if (_log_rpc_errors)
							strWMIErrorMessage = e.Message;
					} catch (Exception e) {
						strWMIErrorMessage = e.Message;
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error connecting to " + scanMember.Target + " using WMI");
						Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
					}
				}
				ArrayList arrLocations;
				// With the WMI tag, other locations whose names parse as integers are drive type
				// numbers, not paths. Each matching logical disk becomes a location such as "C:\"
				// with the tag's own Recursive flag. Non-numeric names are dropped.
				if (Locations.Contains(WMITAG)) {
					//This section intends to use WMI to determine which drives/shares are mounted on the specified machine and then amend the locations list
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Using WMI for " + scanMember.Target);
					ArrayList wmiPaths = new ArrayList();
					ManagementScope scope = new ManagementScope("\\\\" + strMachineName + "\\root\\cimv2");
					try {
						scope.Options.Timeout = new TimeSpan(0, 0, 2, 0, 0);
						if (!isLocalTarget && credential != null) {
							scope.Options.Username = credential.Domain + "\\" + credential.Username;
							scope.Options.Password = credential.Password;
						}
						scope.Connect();
						foreach (locationDetails location in Locations) {
							if (location.Name == "<WMI>") continue; //We don't need to add this entry
							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Checking WMI Device Type " + location.Name + " for " + scanMember.Target);
							int driveType;
							// A location that is not a number is ignored here, so in WMI mode
							// plain path locations are not scanned.
							if (!int.TryParse(location.Name, out driveType)) continue;
							ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk WHERE DriveType = " + driveType);
							ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
							foreach (ManagementObject share in searcher.Get()) {
								Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Found " + share["DeviceID"].ToString() + " for " + scanMember.Target);
								wmiPaths.Add(new locationDetails(share["DeviceID"].ToString() + "\\", location.Recursive));
							}
						}
					} catch (COMException e) {
						Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Failed to connect to " + scanMember.Target + ":\t" + e.Message + "\tPossible reason: The target may no longer be on the network");
						if (_log_rpc_errors)
							ResultsQueue.CreateResultEntry(new ScanResult {
								ScanID = ID,
								SiteID = SiteID,
								TargetMachine = scanMember.Target,
								Path = e.Message,
								FileName = null,
								ModifiedDate = DateTime.MinValue,
								CreatedDate = DateTime.MinValue,
								Size = -1,
								TextFound = null,
								Error = true
							});
					} catch (IOException e) {
						Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Failed to connect to " + scanMember.Target + ":\t" + e.Message + "\tPossible reason: The target may no longer be on the network");
						if (_log_rpc_errors)
							ResultsQueue.CreateResultEntry(new ScanResult {
								ScanID = ID,
								SiteID = SiteID,
								TargetMachine = scanMember.Target,
								Path = e.Message,
								FileName = null,
								ModifiedDate = DateTime.MinValue,
								CreatedDate = DateTime.MinValue,
								Size = -1,
								TextFound = null,
								Error = true
							});
					} catch (Exception e) {
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error connecting to " + scanMember.Target + " using WMI");
						Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
						ResultsQueue.CreateResultEntry(new ScanResult {
							ScanID = ID,
							SiteID = SiteID,
							TargetMachine = scanMember.Target,
							Path = e.Message,
							FileName = null,
							ModifiedDate = DateTime.MinValue,
							CreatedDate = DateTime.MinValue,
							Size = -1,
							TextFound = null,
							Error = true
						});
					}
					arrLocations = wmiPaths;
				} else {
					arrLocations = Locations;
				}
				// Local targets scan the locations as given. Remote ones must map each location to
				// a share path through GetRemotePath.
				if (isLocalTarget) {
					arrTargetPaths = arrLocations;
				} else {
					arrTargetPaths = new ArrayList();
					foreach (locationDetails locationDetail in arrLocations) {
						string remotePath = Discovery.GetRemotePath(strMachineName, locationDetail.Name);
						if (remotePath != null) {
							arrTargetPaths.Add(
								new locationDetails(remotePath, locationDetail.Recursive, locationDetail.Name)
								);
						} else {
							// Missing shares are reported only once the machine name is known. For
							// an unresolved IP they are silent, and the target ends up in the
							// failure table instead.
							if (machine != null) {
								Trace.WriteLineIf(m_switchLogging.TraceError, "Unable to find share for " + locationDetail.Name + " on " + scanMember.Target);
								ResultsQueue.CreateResultEntry(new ScanResult {
									ScanID = ID,
									SiteID = SiteID,
									TargetMachine = machine,
									Path = "Unable to find share for " + locationDetail.Name,
									FileName = null,
									ModifiedDate = DateTime.MinValue,
									CreatedDate = DateTime.MinValue,
									Size = -1,
									TextFound = null,
									Error = true
								});
							}
						}
					}
				}
				// The first credential that yields at least one path wins. Its impersonation is
				// kept for scanning, except when the machine name is still unknown, because
				// nothing will be scanned then.
				if (arrTargetPaths.Count > 0) {//We've located something to scan, we should break out of the cycle
					if (machine == null && impersonatedUser != null)
						impersonatedUser.Stop();
					break;
				}
				if (impersonatedUser != null)
					impersonatedUser.Stop();
			}
			// An IP whose name never resolved is recorded with the last WMI error text, which is
			// empty when RPC error logging is off.
			if (machine == null) {
				_hashScanFailures[scanMember.Target] = strWMIErrorMessage;
				Trace.WriteLineIf(m_switchLogging.TraceError, "Unable to work out Computer Name for " + scanMember.Target);
			} else {
				if (arrTargetPaths != null && arrTargetPaths.Count > 0) {
					// Machines already in the database do not use up the licence count. A new one
					// when newMachines is 0 or less gets a "License Exceeded" row and is not
					// scanned.
					if (!m_db.HasMachineBeenScanned(machine)) { //only check the license for new machines
						if (newMachines <= 0) {
							ResultsQueue.CreateResultEntry(new ScanResult {
								ScanID = ID,
								SiteID = SiteID,
								TargetMachine = machine,
								Path = "License Exceeded",
								FileName = null,
								ModifiedDate = DateTime.MinValue,
								CreatedDate = DateTime.MinValue,
								Size = -1,
								TextFound = null,
								Error = true
							});
							Trace.WriteLineIf(m_switchLogging.TraceError, "License Exceeded for '" + scanMember.Target + "'");
							return;
						} else {
							newMachines--;
						}
					}
					// Every path is scanned even after a hit. foundAFile only decides whether the
					// "No Files Found" row is written.
					bool foundAFile = false;
					foreach (locationDetails location in arrTargetPaths) {
						if (m_cancelled.WaitOne(1, false))
							break;
						bool found = ScanDirectory(location, machine);
						if (!foundAFile) {
							if (found)
								foundAFile = found;
						}
					}
					if (impersonatedUser != null)
						impersonatedUser.Stop();
					// This row has Error false, so it reports a clean scan of the machine with no
					// matching files.
					if (!foundAFile) {
						ResultsQueue.CreateResultEntry(new ScanResult {
							ScanID = ID,
							SiteID = SiteID,
							TargetMachine = machine,
							Path = "No Files Found",
							FileName = null,
							ModifiedDate = DateTime.MinValue,
							CreatedDate = DateTime.MinValue,
							Size = -1,
							TextFound = null,
							Error = false
						});
					}
				} else {
					ScanResult result = new ScanResult();
					result.ScanID = ID;
					result.SiteID = SiteID;
					result.TargetMachine = machine;
					// Reached when no credential produced paths, including the case where every
					// logon failed and arrTargetPaths is still null.
					if (scanMember.Target.Equals(strLoggedInAs)) {
						result.Path = "No Shares available to scan";
					} else {
						result.Path = "No Locations to scan";
					}
					result.FileName = null;
					result.ModifiedDate = DateTime.MinValue;
					result.CreatedDate = DateTime.MinValue;
					result.Size = -1;
					result.TextFound = null;
					result.Error = true;
					ResultsQueue.CreateResultEntry(result);
				}
			}
			Trace.WriteLineIf(m_switchLogging.TraceInfo, "Finished Scanning: " + scanMember.Target);
		}

		/// <summary>
		/// Returns true if any file in this folder or, when Recursive is set, in any subfolder
		/// passed ScanFile. A folder that raised an error returns false even if it found files
		/// before failing.
		/// </summary>
		private bool ScanDirectory(locationDetails path, string target) {
			if (m_cancelled.WaitOne(1, false))
				return false;
			string errorString = null;
			bool found = false;

			try {
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Scanning " + path.Name);
				// A missing folder returns false with no result row.
				if (!Directory.Exists(path.Name)) {
					Trace.WriteLineIf(m_switchLogging.TraceError, path.Name + " Does Not Exist");
					return false;
				}
				// Each pattern is matched in this folder only, and subfolders are walked below. A
				// file matching two patterns is passed to ScanFile once for each pattern.
				foreach (string filename in Filenames) {
					string[] list = Directory.GetFiles(path.Name, filename);
					foreach(string localpath in list) {
						if (m_cancelled.WaitOne(1, false))
							return found;
						found |= ScanFile(new locationDetails(localpath, path.Recursive, path.LocalName), target);
					}
				}
				//scan the sub directories manually
				if (path.Recursive) {
					string[] list = Directory.GetDirectories(path.Name);
					foreach(string localpath in list) {
						if (m_cancelled.WaitOne(1, false))
							return found;
						// The shown path follows the real one. With LocalName "C:\Data" and
						// subfolder "...\Old", the child's LocalName is "C:\Data\Old", whatever
						// share path Name holds.
						string localName = Path.Combine(path.LocalName, localpath.Substring(localpath.LastIndexOf("\\")+1));
						found |= ScanDirectory(new locationDetails(localpath, path.Recursive, localName), target);
					}
				}
			} catch (UnauthorizedAccessException) {
				Trace.WriteLineIf(m_switchLogging.TraceError, "Unauthorised to scan directory " + path.Name);
				//This assumes that system volume information is the only directory we shan't be scanning.
				if (path.LocalName.IndexOf(":\\System Volume Information") == -1) {
					errorString = "Error: Access Denied";
				}
			} catch (Exception e) {
				Trace.WriteLineIf(m_switchLogging.TraceError, "Error scanning directory " + path.Name);
				Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
				errorString = "Error: " + e.Message;
			} finally {
				// Error rows put the message in FileName and the folder in Path.
				if (errorString != null)
					ResultsQueue.CreateResultEntry(new ScanResult {
						ScanID = ID, 
						SiteID = SiteID,
						TargetMachine = target,
						FileName = errorString,
						Path = path.LocalName,
						ModifiedDate = DateTime.MinValue,
						CreatedDate = DateTime.MinValue,
						Size = -1,
						TextFound = null,
						Error = true
					});
			}
			if (errorString != null)
				return false;
			return found;
		}

		/// <summary>
		/// Applies the filters in order: dates, sizes, bad words in names, text inside, then
		/// headers. The first one that fails returns false with no row. Read errors are kept as an
		/// error row with the file's details, and only rows without errors count toward filesFound
		/// and the licence file limit.
		/// </summary>
		private bool ScanFile(locationDetails pathDetails, string target) {
			if (m_cancelled.WaitOne(1, false))
				return false;
			try {
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Scanning " + pathDetails.Name);
				if (!File.Exists(pathDetails.Name)) {
					Trace.WriteLineIf(m_switchLogging.TraceError, pathDetails.Name + " Does Not Exist");
					return false;
				}
				// File times are compared as local times through CreationTime and LastWriteTime.
				FileInfo file = new FileInfo(pathDetails.Name);

				//Optional, should we scan this file?
				//Standard - 4
				if (CreationLow != DateTime.MinValue && file.CreationTime < CreationLow) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Creation Date too low for " + file.FullName);
					return false;
				}
				if (CreationHigh != DateTime.MinValue && file.CreationTime > CreationHigh) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Creation Date too high for " + file.FullName);
					return false;
				}
				if (ModifiedLow != DateTime.MinValue && file.LastWriteTime < ModifiedLow) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Last Modified Date too low for " + file.FullName);
					return false;
				}
				if (ModifiedHigh != DateTime.MinValue && file.LastWriteTime > ModifiedHigh) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Last Modified Date too high for " + file.FullName);
					return false;
				}
				if (SizeLow != -1 && file.Length < SizeLow) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Size too low for " + file.FullName);
					return false;
				}
				if (SizeHigh != -1 && file.Length > SizeHigh) {
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Size too high for " + file.FullName);
					return false;
				}
				string strBadInside = null;
				bool bError = false;
				bool bBadPath = false;
				bool bBadFile = false;
				if (BadFilename) {
					if (badWords == null) {
						Trace.WriteLineIf(m_switchLogging.TraceError, "No bad word list available for " + file.FullName);
						strBadInside = "No bad word list available";
						bError = true;
					} else {
						// The path is checked by its shown LocalName, not the share path. A hit in
						// either the path or the name keeps the file, and both flags are stored in
						// the result.
						bBadPath = badWords.Search(pathDetails.LocalName);
						bBadFile = badWords.Search(file.Name);
						if (!bBadPath && !bBadFile) {
							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "No bad words found in filename - " + file.FullName);
							return false;
						}
					}
				}
				// The bad-text and plain-text searches share one pass over the file. If the word
				// list is missing, the plain-text search is skipped as well.
				if (badWords == null && BadTextInside) {
					Trace.WriteLineIf(m_switchLogging.TraceError, "No bad word list available for " + file.FullName);
					strBadInside = "No bad word list available";
					bError = true;
				} else if (TextInside != null || BadTextInside) { //Scan inside file for specified TextInside
					try {
						StreamReader sr = new StreamReader(file.FullName, Encoding.Default);
						string line = sr.ReadLine();
						bool foundText = false;
						bool foundBadText = false;
						// Reading stops as soon as every requested search has matched. If both
						// match, strBadInside holds the line assigned last, and the bad-text line
						// wins when one line matches both.
						while (line != null && ((TextInside != null && !foundText) || (BadTextInside && !foundBadText))) {
							if (TextInside != null && line.IndexOf(TextInside) != -1) {
								strBadInside = line;
								Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Found '" + TextInside + "' inside " + file.FullName);
								foundText = true;
							}
							if (BadTextInside && badWords.Search(line)) { //We don't write specifically which word because it's a bad word lol
								strBadInside = line;
								foundBadText = true;
							}
							line = sr.ReadLine();
						}
						sr.Close();
						// TextInside and bad text must each be found when requested. Missing
						// either rejects the file.
						if (TextInside != null && !foundText) {
							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Unable to find '" + TextInside + "' in " + file.FullName);
							return false;
						}
						if (BadTextInside && !foundBadText) {
							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Unable to find any bad words in " + file.FullName);
							return false;
						}
						//Now we've scanned let's make sure the shown line is readable
						for (int offset = 0; offset < strBadInside.Length; offset++) {
							// Any character outside 32-126, tabs included, replaces the whole
							// shown line with "File contains Binary Data".
							int charValue = strBadInside[offset];
							//Unreadable text - replace with defined message
							if (charValue < 32 || charValue > 126) {
								strBadInside = "File contains Binary Data";
								break;
							}
						}
					} catch (Exception e) {
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error Reading File " + file.FullName);
						Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
						strBadInside = "Error: " + e.Message;
						bError = true;
					}
				}
				// Each listed type is tried from the start of the file, and the first match ends
				// the loop. An unknown type name leaves found false, so on its own it rejects
				// every file.
				if (Headers.Count > 0) {//Analyse File Header
					try {
						bool found = false;
						FileStream fs = file.OpenRead();
						foreach (string header in Headers) {
							if (found)
								break;
							// Each check reads from offset 0, so earlier checks' reads do not
							// shift later ones.
							fs.Seek(0, 0);
							switch (header) {
								case "JPG":
									byte[] jpgHead = new byte[JPGHEADER_XIF.Length];
									if (fs.Read(jpgHead, 0, JPGHEADER_XIF.Length) == JPGHEADER_XIF.Length) {
										found = ByteCompare(jpgHead, JPGHEADER_JFIF, JPGHEADER_JFIF.Length);
										found |= ByteCompare(jpgHead, JPGHEADER_XIF, 0, 4) && ByteCompare(jpgHead, JPGHEADER_XIF, 6, JPGHEADER_XIF.Length);
									}
									break;
								case "PNG":
									byte[] pngHead = new byte[PNGHEADER.Length];
									if (fs.Read(pngHead, 0, PNGHEADER.Length) == PNGHEADER.Length) {
										found = ByteCompare(pngHead, PNGHEADER, PNGHEADER.Length);
									}
									break;
								case "GIF":
									byte[] gifHead = new byte[GIFHEADER_87A.Length];
									if (fs.Read(gifHead, 0, GIFHEADER_87A.Length) == GIFHEADER_87A.Length) {
										found = ByteCompare(gifHead, GIFHEADER_87A, GIFHEADER_87A.Length);
										found |= ByteCompare(gifHead, GIFHEADER_89A, GIFHEADER_89A.Length);
									}
									break;
								case "ZIP":
									byte[] zipHead = new byte[ZIPHEADER.Length];
									if (fs.Read(zipHead, 0, ZIPHEADER.Length) == ZIPHEADER.Length) {
										found = ByteCompare(zipHead, ZIPHEADER, ZIPHEADER.Length);
									}
									break;
								case "RAR":
									byte[] rarHead = new byte[RARHEADER.Length];
									if (fs.Read(rarHead, 0, RARHEADER.Length) == RARHEADER.Length) {
										found = ByteCompare(rarHead, RARHEADER, RARHEADER.Length);
									}
									break;
								case "MPG":
									// Reads 8 bytes. Three bytes matching MPGHEADER need a fourth
									// byte whose high nibble is 0xB. Otherwise MPG4HEADER is
									// compared at 0-2 and 4-7, and byte 3 may be anything.
									byte[] mpgHead = new byte[MPG4HEADER.Length];
									if (fs.Read(mpgHead, 0, mpgHead.Length) == mpgHead.Length) {
										found = ByteCompare(mpgHead, MPGHEADER, MPGHEADER.Length);
										if (found) {
											found = (mpgHead[3] & 0xF0) == 0xB0;//1011xxxx is correct
										} else {
											found = ByteCompare(mpgHead, MPG4HEADER, 3);
											found &= ByteCompare(mpgHead, MPG4HEADER, 4, MPG4HEADER.Length);
										}
									}
									break;
								case "AVI":
									byte[] aviHead = new byte[AVIHEADER.Length];
									if (fs.Read(aviHead, 0, AVIHEADER.Length) == AVIHEADER.Length) {
										// Three spans are compared: 0-3, 8-15 and 20 to the end.
										found = ByteCompare(aviHead, AVIHEADER, 4);
										found &= ByteCompare(aviHead, AVIHEADER, 8, 16);
										found &= ByteCompare(aviHead, AVIHEADER, 20, AVIHEADER.Length);
									}
									break;
								case "WMV":
									byte[] wmvHead = new byte[WMVHEADER.Length];
									if (fs.Read(wmvHead, 0, WMVHEADER.Length) == WMVHEADER.Length) {
										found = ByteCompare(wmvHead, WMVHEADER, WMVHEADER.Length);
									}
									break;
								case "EXE":
									// exeHead has room for 4 bytes, but only the first 2 are read
									// and compared here. It is reused later for the 4-byte check
									// at the new header offset.
									byte[] exeHead = new byte[WINEXEHEADER.Length];
									if (fs.Read(exeHead, 0, EXEHEADER.Length) == EXEHEADER.Length && ByteCompare(exeHead, EXEHEADER, EXEHEADER.Length)) {
										BinaryReader reader = new BinaryReader(fs);
										//Read 516 bytes as 1,2,2; (0x3c)
										UInt16 length = reader.ReadUInt16();
										UInt16 pages = reader.ReadUInt16();
										// Example: pages 3 and length 144 give 2*512+144 = 1168
										// bytes, which must not exceed the file's real length.
										long filesize = (pages-1)*512+length;
										if (filesize <= file.Length && fs.Seek(24, 0) == 24 && //FileSize Match and Position 24 seeked  (0x18)
											reader.ReadUInt16() == 0x0040 && fs.Seek(60, 0) == 60) { //Position 24 read as == 0x40, and 60 seeked (0x3c)
											UInt32 newHeaderOffset = reader.ReadUInt32();	//Read next U32 as offset
											if (fs.Seek(newHeaderOffset, 0) == newHeaderOffset && //Seek to this offset and
												fs.Read(exeHead, 0, WINEXEHEADER.Length) == WINEXEHEADER.Length && ByteCompare(exeHead, WINEXEHEADER, WINEXEHEADER.Length) //Read PE, Check for PE\0\0
												&& fs.Seek(newHeaderOffset + 22, 0) == newHeaderOffset + 22 && (reader.ReadUInt16() & 0x2000) == 0) //Seek to flags location and check not DLL (0x16)
												found = true;
										}
									}
									break;
								case "MP3":
									// The fourth slot stays free at first, so the tag check looks
									// at 3 bytes and the sync search below fills index 3 one byte
									// at a time.
									byte[] mp3Head = new byte[4];
									if (fs.Read(mp3Head, 0, 3) == 3) {
										found = ByteCompare(mp3Head, MP3HEADER1, MP3HEADER1.Length);
										found = found || ByteCompare(mp3Head, MP3HEADER2, MP3HEADER2.Length);
										if (!found) {
											//Second Stage Analysis - check Sync
											int offset = 0;
											// Sliding 4-byte window. offset counts shifts, so when
											// a header is found it starts at file position offset.
											// For a header at byte 5, the window holds bytes 5-8
											// after 5 shifts, and at most 1024 positions are
											// tried.
											while (offset < 1*1024) {//Check 1kB Max
												if (fs.Read(mp3Head, 3, 1) != 1) {
													found = false;
													break;
												}
												if (IsValidMP3Header(mp3Head)) {
													found = true;
													break;
												}
												mp3Head[0] = mp3Head[1];
												mp3Head[1] = mp3Head[2];
												mp3Head[2] = mp3Head[3];
												offset++;
											}
											// After the first header, five more frames must follow
											// in a row. Each header's frame size moves offset to
											// where the next header must be.
											for (int decode = 0; decode < 5 && found != false; decode++) { //Check 5 Frames
												int frameLength = CalculateFrameSize(mp3Head);
												if (frameLength == -1) {
													found = false;
													break;
												}
												offset = offset + frameLength;
												fs.Seek(offset, 0);
												if (fs.Read(mp3Head, 0, 4) != 4) {
													found = false;
													break;
												}
												found = IsValidMP3Header(mp3Head);
											}
										}
									}
									break;
							}
						}
						fs.Close();
						fs = null;
						if (!found) {
							Trace.WriteLineIf(m_switchLogging.TraceVerbose, "No matching header found in " + file.FullName);
							return false;
						}
					} catch (Exception e) {
						Trace.WriteLineIf(m_switchLogging.TraceError, "Error Reading Header information from " + file.FullName);
						Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
						strBadInside = "Error: " + e.Message;
						bError = true;
					}
				}
				// Error rows from text or header reading still record the file's name, dates and
				// size, with the message in TextFound.
				ScanResult entry = new ScanResult();
				entry.ScanID = ID;
				entry.SiteID = SiteID;
				entry.TargetMachine = target;
				entry.FileName = file.Name;
				entry.Path = pathDetails.LocalName;
				entry.ModifiedDate = file.LastWriteTime;
				entry.CreatedDate = file.CreationTime;
				entry.Size = file.Length;
				entry.Error = bError;
				// BadPathFileValid tells readers whether BadFile and BadPath were actually
				// checked.
				if (BadFilename && !bError) {
					entry.BadPathFileValid = true;
					entry.BadFile = bBadFile;
					entry.BadPath = bBadPath;
				} else {
					entry.BadPathFileValid = false;
					//we haven't actually looked at it, or we don't want to check it.
				}
				// Stored text is cut to the first 255 characters.
				if (strBadInside != null && strBadInside.Length > 255) {
					entry.TextFound = strBadInside.Substring(0, 255);
				} else {
					entry.TextFound = strBadInside;
				}
				
				// Only rows without errors count toward filesFound, the alert threshold and the
				// licence limit, and only those are deleted when DeleteResults is set.
				if (!bError) {
					filesFound++;
					if (DeleteResults) {
						//we should auto delete the results. as they are about to get committed to the database.
						try {
							file.Delete();
							string[] separator = target.Split('\\');
							// target is "DOMAIN\MACHINE" here, so the split gives domain and
							// machine. A failed delete is logged, DeletedDate stays unset, and the
							// row is still queued.
							entry.DeletedDate = m_db.DeleteFile(separator[0], separator[1], Path.Combine(entry.Path, entry.FileName), "Auto Deleted by Scan " + ID, SiteID);
						} catch (Exception e) {
							Trace.WriteLineIf(m_switchLogging.TraceError, "Error Deleting File " + pathDetails.Name + "\nError: " + e.Message);
						}
					}
				}
				// Example: resultTableSize 990 and limit 1000 cancel the scan after the 10th hit.
				// That row is still queued below, and other threads stop at their next check.
				if (restricted && resultTableSize + filesFound >= fileLimit) {
					if (Activation.CurrentLicenseType == Activation.LicenseType.Demo)
						Cancel("Demo Version Limit Reached");
					else
						Cancel("File Database Limit Reached");
				}
				ResultsQueue.CreateResultEntry(entry);
				// Rows carrying an error are queued but return false, so they do not count as a
				// found file for the machine.
				return !bError;
			} catch (Exception e) {
				Trace.WriteLineIf(m_switchLogging.TraceError, "Error scanning file " + pathDetails.Name);
				Trace.WriteLineIf(m_switchLogging.TraceError, e.Message);
				// Catches failures outside the inner reads, for example a FileInfo error. Here the
				// full path goes in FileName and the message in TextFound.
				ResultsQueue.CreateResultEntry(new ScanResult {
					ScanID = ID, 
					SiteID = SiteID,
					TargetMachine = target,
					FileName = pathDetails.Name,
					Path = pathDetails.LocalName,
					ModifiedDate = DateTime.MinValue,
					CreatedDate = DateTime.MinValue,
					Size = -1,
					TextFound = "Error: " + e.Message,
					Error = true
				});
				return false;
			}
		}
		#region Byte Comparison Functions
		/// <summary>
		/// Compares the first numBytes bytes of both arrays.
		/// </summary>
		private static bool ByteCompare(byte[] array1, byte[] array2, int numBytes) {
			return ByteCompare(array1, array2, 0, numBytes);
		}
		/// <summary>
		/// Compares indexes from startPoint up to but not including endPoint. If either array is
		/// shorter than endPoint the result is false. For example, (a, b, 6, 17) checks indexes 6
		/// to 16.
		/// </summary>
		private static bool ByteCompare(byte[] array1, byte[] array2, int startPoint, int endPoint) {
			if (array1.Length < endPoint || array2.Length < endPoint)
				return false;
			for (int i = startPoint; i < endPoint; i++) {
				if (array1[i] != array2[i])
					return false;
			}
			return true;
		}
		#endregion
		#region MP3 Analysis
		/// <summary>
		/// Checks the 4-byte window bit by bit: 0xFF then three set high bits, bits 0x18 of byte 1
		/// not equal to 0x08, bits 0x06 not zero, a high nibble in byte 2 that is neither 0 nor 15,
		/// bits 0x0C not both set, and low bits of byte 3 not equal to 2.
		/// </summary>
		private static bool IsValidMP3Header(byte[] data) {
			if (data[0] != 0xFF || (data[1] & 0xE0) != 0xE0) //Eleven consecutive '1''s
				return false;
			if ((data[1] & 0x18) == 0x08)
				return false;
			if ((data[1] & 0x06) == 0)
				return false;
			if ((data[2] & 0xF0) == 0xF0 || (data[2] & 0xF0) == 0x00)
				return false;
			if ((data[2] & 0x0C) == 0x0C)
				return false;
			if ((data[3] & 0x03) == 0x02)
				return false;
			return true;
		}
		/// <summary>
		/// Picks a BITRATE column from bits 0x06 of byte 1, taking the first column of each pair
		/// when both version bits 0x18 are set. It then divides by the sampling rate and adds the
		/// padding bit. -1 means the header cannot be sized.
		/// </summary>
		private static int CalculateFrameSize(byte[] data) {
			int bitrate = (data[2] & 0xF0) >> 4;
			int bitrateTable;
			bool v1 = (data[1] & 0x18) == 0x18;
			switch ((data[1] & 0x06) >> 1) {
				case 0x03:
					if (v1) {
						bitrateTable = 0;
					} else {
						bitrateTable = 3;
					}
					break;
				case 0x02:
					if (v1) {
						bitrateTable = 1;
					} else {
						bitrateTable = 4;
					}
					break;
				case 0x01:
					if (v1) {
						bitrateTable = 2;
					} else {
						bitrateTable = 5;
					}
					break;
				default:
					return -1;
			}
			int samplingRate = (data[2] & 0x0C) >> 2;
			int samplingTable;
			// Version bits 3 pick SAMPLINGRATE column 0, 2 pick column 1 and 0 pick column 2. The
			// value 1 returns -1, which IsValidMP3Header already rejects.
			switch ((data[1] & 0x18) >> 3) {
				case 0x00:
					samplingTable = 2;
					break;
				case 0x02:
					samplingTable = 1;
					break;
				case 0x03:
					samplingTable = 0;
					break;
				default:
					return -1;
			}
			int padding = (data[2] & 0x02) >> 1;
			if (bitrate == -1 || BITRATE[bitrate, bitrateTable] == -1 || samplingRate == -1 || SAMPLINGRATE[samplingRate, samplingTable] == -1)
				return -1;
			// Example: bytes FF FB 90 00 give v1 with bits 0x06 equal to 1, so table 2. Bitrate
			// row 9 gives 128 and sampling 44100, with padding 0. The result is 144*128*1000/44100
			// = 417 in integer arithmetic.
			return ((144 * BITRATE[bitrate, bitrateTable] * 1000) / SAMPLINGRATE[samplingRate, samplingTable]) + padding;
		}
		#endregion
  }
}
