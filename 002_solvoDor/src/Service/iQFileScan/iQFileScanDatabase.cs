/*
 * Reads and writes the file-scan tables for the scan scheduler: GetNextScan loads the earliest due
 * scan with its template filters, headers, file names, locations and members; StartScan and
 * EndScan stamp its run; RepeatScan and DeleteScan follow on from it. Found files arrive as a
 * queue for SaveResults, which turns each machine, path, file name and found text into an ID
 * before it inserts the result row. Those IDs live in m_htCache, which is shared across threads,
 * filled lazily or by LoadCache for one site, and emptied only by EmptyCache.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using solvoDor;
using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQFileScan
{
	/// <summary>
	/// The iQFileScan service's database: the FS_ tables of its scans, templates and results, and
	/// the machines, groups, credentials, settings and scan failures it shares with iQNetScan.
	/// Scans belong to the server whose ScannerID is this installation's ID.
	/// </summary>
	internal class iQFileScanDatabase : iQDatabase
	{
		/// <summary>
		/// Machine, path, file name and text IDs already looked up, keyed "table|value".
		/// </summary>
		private Hashtable m_htCache = Hashtable.Synchronized(new Hashtable());

		#region Scans
		/// <summary>
		/// The first scan of this server that is due and has not started, with its template and
		/// members; null when none is due.
		/// </summary>
		internal Scan GetNextScan()
		{
			DataSet ds = new DataSet();
			// Picks only scans that have not started and whose time has come, earliest first, with
			// the ID breaking ties; the INNER JOIN also leaves out any scan whose template row is
			// gone.
			FillDataset("SELECT s.ID, s.SiteID, s.ScannerID, s.ScheduledTime, s.RecurrenceTypeID, s.DeleteResults, t.ID AS TemplateID, t.BadFilename, t.CreationLow, t.CreationHigh, t.ModifiedLow, t.ModifiedHigh, t.SizeLow, t.SizeHigh, t.TextInside, t.BadTextInside, t.AlertSettings, t.AlertFiles FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ScannerID = @ScannerID AND s.StartTime IS NULL AND s.ScheduledTime <= @Now ORDER BY s.ScheduledTime, s.ID", ds, "Scans", new Parameter[] { Param("ScannerID", Activation.GetInstallationID()), Param("Now", DateTime.Now) });
			if (ds.Tables["Scans"].Rows.Count == 0)
				return null;

			// Only the first row is used; the others stay due, because their StartTime is still
			// NULL, and a later call returns them.
			DataRow row = ds.Tables["Scans"].Rows[0];
			Scan scan = new Scan(Utils.GetLong(row["ID"]), Utils.GetLong(row["SiteID"]), Utils.GetString(row["ScannerID"]), Utils.GetDateTime(row["ScheduledTime"]));
			scan.RecurrenceType = (iQDatabase.Recurrence)Utils.GetInt(row["RecurrenceTypeID"]);
			scan.DeleteResults = Utils.GetBool(row["DeleteResults"]);
			scan.BadFilename = Utils.GetBool(row["BadFilename"]);
			scan.CreationLow = Utils.GetDateTime(row["CreationLow"]);
			scan.CreationHigh = Utils.GetDateTime(row["CreationHigh"]);
			scan.ModifiedLow = Utils.GetDateTime(row["ModifiedLow"]);
			scan.ModifiedHigh = Utils.GetDateTime(row["ModifiedHigh"]);
			// A NULL size bound is read as -1, which keeps "no bound" apart from a real 0-byte
			// limit; AlertSettings and AlertFiles below are read the same way.
			scan.SizeLow = row["SizeLow"] is DBNull ? -1 : Utils.GetLong(row["SizeLow"]);
			scan.SizeHigh = row["SizeHigh"] is DBNull ? -1 : Utils.GetLong(row["SizeHigh"]);
			// An empty TextInside becomes null, so empty and missing text lead to the same value
			// on the scan.
			scan.TextInside = Utils.GetString(row["TextInside"]) == "" ? null : Utils.GetString(row["TextInside"]);
			scan.BadTextInside = Utils.GetBool(row["BadTextInside"]);
			scan.AlertSetting = row["AlertSettings"] is DBNull ? -1 : Utils.GetInt(row["AlertSettings"]);
			scan.AlertFiles = row["AlertFiles"] is DBNull ? -1 : Utils.GetLong(row["AlertFiles"]);

			// The three template lists and the member list reuse the same DataSet, each under its
			// own table name and filled by its own query.
			long templateID = Utils.GetLong(row["TemplateID"]);
			Parameter[] template = new Parameter[] { Param("TemplateID", templateID) };
			FillDataset("SELECT Header FROM FS_TemplateHeaders WHERE TemplateID = @TemplateID", ds, "Headers", template);
			// Headers are stored upper-cased on the scan, whatever case the template row uses.
			foreach (DataRow header in ds.Tables["Headers"].Rows)
				scan.Headers.Add(Utils.GetString(header["Header"]).ToUpper());
			FillDataset("SELECT Filename FROM FS_TemplateFilenames WHERE TemplateID = @TemplateID", ds, "Filenames", template);
			foreach (DataRow filename in ds.Tables["Filenames"].Rows)
				scan.Filenames.Add(Utils.GetString(filename["Filename"]));
			FillDataset("SELECT Location, IsRecursive FROM FS_TemplateLocations WHERE TemplateID = @TemplateID", ds, "Locations", template);
			foreach (DataRow location in ds.Tables["Locations"].Rows)
				scan.Locations.Add(new Scan.locationDetails(Utils.GetString(location["Location"]), Utils.GetBool(location["IsRecursive"])));
			// Members are read by scan ID, not by template, so every queued copy of a scan carries
			// its own member list (RepeatScan copies it).
			FillDataset("SELECT Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = @ScanID", ds, "Members", new Parameter[] { Param("ScanID", scan.ID) });
			foreach (DataRow member in ds.Tables["Members"].Rows)
				scan.ScanMembers.Add(new ScanMember(scan.ID, Utils.GetString(member["Target"]), Utils.GetLong(member["TargetTypeID"])));
			return scan;
		}

		internal void StartScan(long ScanID, DateTime StartTime)
		{
			// Clearing EndTime and Outcome makes a restarted scan look running again; a StartTime
			// with a NULL EndTime is exactly what ClearActiveScanResults treats as interrupted.
			ExecuteNonQuery("UPDATE FS_Scans SET StartTime = @StartTime, EndTime = NULL, Outcome = NULL WHERE ID = @ID", new Parameter[] { Param("StartTime", StartTime), Param("ID", ScanID) });
		}

		internal void EndScan(long ScanID, DateTime EndTime, string Outcome)
		{
			ExecuteNonQuery("UPDATE FS_Scans SET EndTime = @EndTime, Outcome = @Outcome WHERE ID = @ID", new Parameter[] { Param("EndTime", EndTime), Param("Outcome", Outcome), Param("ID", ScanID) });
		}

		/// <summary>
		/// Queues the scan again at NextTime with the same template, options and members.
		/// </summary>
		internal void RepeatScan(DateTime NextTime, Scan RepeatedScan)
		{
			// The copy keeps the template, recurrence and delete settings and gets only a new
			// ScheduledTime, leaving StartTime NULL so GetNextScan picks it up when due.
			// LAST_INSERT_ID() yields the ID the first INSERT generated, so the member copy must
			// run after the scan copy.
			ExecuteStatements(new ArrayList(new object[] {
				Statement("INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) SELECT SiteID, ScannerID, TemplateID, RecurrenceTypeID, @NextTime, DeleteResults, DeleteDays FROM FS_Scans WHERE ID = @ID", Param("NextTime", NextTime), Param("ID", RepeatedScan.ID)),
				Statement("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) SELECT LAST_INSERT_ID(), Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = @ID", Param("ID", RepeatedScan.ID)) }));
		}

		internal void DeleteScan(long ScanID)
		{
			// Child rows go first: results, members and the failure rows with PluginID 2, and only
			// then the scan row itself.
			ExecuteStatements(new ArrayList(new object[] {
				Statement("DELETE FROM FS_Results WHERE ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM FS_ScanMembers WHERE ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM IQ_ScanFailures WHERE PluginID = 2 AND ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM FS_Scans WHERE ID = @ID", Param("ID", ScanID)) }));
		}

		/// <summary>
		/// Deletes this server's scans that ended more than their DeleteDays ago (-1 keeps them).
		/// </summary>
		internal void DeleteOldScans()
		{
			DataSet ds = new DataSet();
			// The query skips unfinished scans and scans with a negative DeleteDays, so those are
			// never deleted here.
			FillDataset("SELECT ID, EndTime, DeleteDays FROM FS_Scans WHERE ScannerID = @ScannerID AND EndTime IS NOT NULL AND DeleteDays >= 0", ds, "Scans", new Parameter[] { Param("ScannerID", Activation.GetInstallationID()) });
			foreach (DataRow row in ds.Tables["Scans"].Rows)
			{
				// A scan that ended at time T with DeleteDays 30 is deleted on the first run after
				// T plus 30 days; with DeleteDays 0 it goes on the first run after it ends.
				if (Utils.GetDateTime(row["EndTime"]).AddDays(Utils.GetInt(row["DeleteDays"])) < DateTime.Now)
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Deleting old scan #" + row["ID"]);
					// Each expired scan is removed by its own DeleteScan call, one scan at a time.
					DeleteScan(Utils.GetLong(row["ID"]));
				}
			}
		}

		/// <summary>
		/// Ends the scans of this server left running when the service stopped; the scheduler calls
		/// it while none of its scans runs.
		/// </summary>
		internal void ClearActiveScanResults()
		{
			// Every scan of this server with a StartTime but no EndTime is closed as
			// 'Interrupted', with the current time as EndTime.
			ExecuteNonQuery("UPDATE FS_Scans SET EndTime = @EndTime, Outcome = 'Interrupted' WHERE ScannerID = @ScannerID AND StartTime IS NOT NULL AND EndTime IS NULL", new Parameter[] { Param("EndTime", DateTime.Now), Param("ScannerID", Activation.GetInstallationID()) });
		}

		internal string GetScanTemplateName(long ScanID)
		{
			return Utils.GetString(GetValue("SELECT t.Name FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ID = @ID", new Parameter[] { Param("ID", ScanID) }));
		}

		/// <summary>
		/// Files found (without errors) per machine: Target, FileCount, FileSize.
		/// </summary>
		internal DataTable GetScanSummary(long ScanID)
		{
			DataSet ds = new DataSet();
			// Only rows with Error 'N' and a file name are counted, so error rows and rows that
			// SaveResults wrote without a file name are left out; a machine without such rows does
			// not appear at all.
			FillDataset("SELECT m.Target, COUNT(r.ID) AS FileCount, SUM(r.FileSize) AS FileSize FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID = @ID AND r.Error = 'N' AND r.FileNameID IS NOT NULL GROUP BY m.Target ORDER BY m.Target", ds, "Summary", new Parameter[] { Param("ID", ScanID) });
			return ds.Tables["Summary"];
		}

		internal void CreateScanFailureEntries(Hashtable Failures, int PluginID, long ScanID, long SiteID, DateTime ScanDate)
		{
			// Targets whose error text is empty are skipped, so Failures can hold every target,
			// with '' for the ones that succeeded.
			foreach (string target in Failures.Keys)
			{
				string error = Utils.GetString(Failures[target]);
				if (error.Length > 0)
					ExecuteNonQuery("INSERT INTO IQ_ScanFailures (PluginID, ScanID, SiteID, Target, ScanError, ScanDate) VALUES (@PluginID, @ScanID, @SiteID, @Target, @ScanError, @ScanDate)",
						new Parameter[] { Param("PluginID", PluginID), Param("ScanID", ScanID), Param("SiteID", SiteID), Param("Target", target), Param("ScanError", error), Param("ScanDate", ScanDate) });
			}
		}
		#endregion

		#region Licence counts
		internal long GetResultTableSize()
		{
			// Counts the result rows of every server, not just this one.
			return Utils.GetLong(GetValue("SELECT COUNT(*) FROM FS_Results"));
		}

		/// <summary>
		/// Machines this server has file results for.
		/// </summary>
		internal int GetNumberOfScannedMachines()
		{
			return Utils.GetInt(GetValue("SELECT COUNT(DISTINCT r.MachineID) FROM FS_Results r INNER JOIN FS_Scans s ON s.ID = r.ScanID WHERE s.ScannerID = @ScannerID", new Parameter[] { Param("ScannerID", Activation.GetInstallationID()) }));
		}

		internal bool HasMachineBeenScanned(string Machine)
		{
			// The target is compared upper-cased, the same way UpdateMachine stores it.
			return Utils.GetLong(GetValue("SELECT COUNT(*) FROM FS_Results r INNER JOIN FS_Scans s ON s.ID = r.ScanID INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE s.ScannerID = @ScannerID AND m.Target = @Target", new Parameter[] { Param("ScannerID", Activation.GetInstallationID()), Param("Target", Machine.ToUpper()) })) > 0;
		}
		#endregion

		#region Machines, groups, credentials, settings
		/// <summary>
		/// Loads the site's machine IDs; EmptyCache drops them and the path and name IDs.
		/// </summary>
		internal void LoadCache(long SiteID)
		{
			DataSet ds = new DataSet();
			// Cache keys use Target exactly as stored; they match GetMachineID's upper-cased keys
			// for rows that UpdateMachine wrote.
			FillDataset("SELECT ID, Target FROM NS_Machines WHERE SiteID = @SiteID", ds, "Machines", new Parameter[] { Param("SiteID", SiteID) });
			foreach (DataRow row in ds.Tables["Machines"].Rows)
				m_htCache["NS_Machines|" + SiteID + "|" + Utils.GetString(row["Target"])] = Utils.GetLong(row["ID"]);
		}

		internal void EmptyCache()
		{
			// Drops the machine IDs and the text IDs alike, so the next lookups go to the database
			// again.
			m_htCache.Clear();
		}

		/// <summary>
		/// Adds the machine to the site's machines or marks it seen now.
		/// </summary>
		internal void UpdateMachine(string Machine, long TargetTypeID, long SiteID)
		{
			// The lock covers both the lookup and the insert, so two threads reporting the same
			// new machine do not both insert it; GetTextID takes the same SyncRoot.
			lock (m_htCache.SyncRoot)
			{
				// Any ID above 0, from the cache or the database, means the machine exists, and
				// only its LastSeen is updated.
				if (GetMachineID(Machine, SiteID) > 0)
				{
					ExecuteNonQuery("UPDATE NS_Machines SET LastSeen = @LastSeen WHERE Target = @Target AND SiteID = @SiteID", new Parameter[] { Param("LastSeen", DateTime.Now), Param("Target", Machine.ToUpper()), Param("SiteID", SiteID) });
					return;
				}
				// The new ID comes from the MachineID sequence rather than from the insert, so it
				// can go straight into the cache without reading the row back.
				long machineID = GetNextSequenceValue("MachineID");
				ExecuteNonQuery("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES (@ID, @SiteID, @Target, @TargetTypeID, @LastSeen, 'N')",
					new Parameter[] { Param("ID", machineID), Param("SiteID", SiteID), Param("Target", Machine.ToUpper()), Param("TargetTypeID", TargetTypeID), Param("LastSeen", DateTime.Now) });
				// Caching the new ID lets SaveResults' second GetMachineID call return it without
				// a query.
				m_htCache["NS_Machines|" + SiteID + "|" + Machine.ToUpper()] = machineID;
			}
		}

		private long GetMachineID(string Machine, long SiteID)
		{
			string key = "NS_Machines|" + SiteID + "|" + Machine.ToUpper();
			// On a cache miss the database is queried; a machine that is not found returns 0 and
			// is not cached, so later calls query again until the machine exists.
			if (!m_htCache.Contains(key))
			{
				object id = GetValue("SELECT ID FROM NS_Machines WHERE Target = @Target AND SiteID = @SiteID", new Parameter[] { Param("Target", Machine.ToUpper()), Param("SiteID", SiteID) });
				if (id == null)
					return 0;
				m_htCache[key] = Utils.GetLong(id);
			}
			return (long)m_htCache[key];
		}

		/// <summary>
		/// The ID of the row of Table holding Value in Column, added when missing.
		/// </summary>
		private long GetTextID(string Table, string Column, string Value)
		{
			// The key holds the table and the value but not the column, and the value keeps its
			// case: a path of C:\Data becomes "FS_ResultPaths|C:\Data".
			string key = Table + "|" + Value;
			lock (m_htCache.SyncRoot)
			{
				// On a miss it selects, inserts the value when absent, then selects again to learn
				// the generated ID; the whole sequence runs under the lock, so two threads of this
				// service do not add the same value twice.
				if (!m_htCache.Contains(key))
				{
					Parameter[] value = new Parameter[] { Param("Value", Value) };
					string select = "SELECT ID FROM " + Table + " WHERE " + Column + " = @Value";
					object id = GetValue(select, value);
					if (id == null)
					{
						ExecuteNonQuery("INSERT INTO " + Table + " (" + Column + ") VALUES (@Value)", value);
						id = GetValue(select, value);
					}
					m_htCache[key] = Utils.GetLong(id);
				}
				return (long)m_htCache[key];
			}
		}

		internal ArrayList GetGroupMembers(long GroupID)
		{
			ArrayList members = new ArrayList();
			DataSet ds = new DataSet();
			FillDataset("SELECT GroupID, Target, TargetTypeID FROM NS_GroupMembers WHERE GroupID = @GroupID", ds, "GroupMembers", new Parameter[] { Param("GroupID", GroupID) });
			foreach (DataRow row in ds.Tables["GroupMembers"].Rows)
				members.Add(new GroupMember(Utils.GetLong(row["GroupID"]), Utils.GetString(row["Target"]), Utils.GetLong(row["TargetTypeID"])));
			return members;
		}

		/// <summary>
		/// The site's credentials keyed by upper-case target ("DEFAULT", DOMAIN, DOMAIN\MACHINE),
		/// passwords decrypted.
		/// </summary>
		internal Hashtable GetCredentials(long SiteID)
		{
			Hashtable credentials = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset("SELECT * FROM IQ_Credentials WHERE SiteID = @SiteID", ds, "Credentials", new Parameter[] { Param("SiteID", SiteID) });
			foreach (DataRow row in ds.Tables["Credentials"].Rows)
			{
				// The upper-cased target is the key, so when two rows differ only in case, the
				// later row replaces the earlier one.
				Credentials credential = new Credentials(Utils.GetString(row["Target"]).ToUpper(), Utils.GetLong(row["TargetTypeID"]), Utils.GetString(row["Domain"]), Utils.GetString(row["Username"]), Encryption.Decrypt(Utils.GetString(row["Passwd"])));
				credentials[credential.Target] = credential;
			}
			return credentials;
		}

		/// <summary>
		/// The site's settings by key; EMAIL_RECIPIENT holds the list of every recipient row.
		/// </summary>
		internal Hashtable GetSettings(long SiteID)
		{
			Hashtable settings = new Hashtable();
			// EMAIL_RECIPIENT is always present as a list, empty when the site has no recipients,
			// so callers can cast it without a null check.
			settings["EMAIL_RECIPIENT"] = new ArrayList();
			DataSet ds = new DataSet();
			FillDataset("SELECT ParamKey, ParamValue FROM NS_Settings WHERE SiteID = @SiteID", ds, "Settings", new Parameter[] { Param("SiteID", SiteID) });
			foreach (DataRow row in ds.Tables["Settings"].Rows)
			{
				// Every EMAIL_RECIPIENT row is appended to the list; for any other key only the
				// last row's value is kept.
				if (Utils.GetString(row["ParamKey"]) == "EMAIL_RECIPIENT")
					((ArrayList)settings["EMAIL_RECIPIENT"]).Add(Utils.GetString(row["ParamValue"]));
				else
					settings[Utils.GetString(row["ParamKey"])] = Utils.GetString(row["ParamValue"]);
			}
			return settings;
		}
		#endregion

		#region Results
		internal void SaveResults(Queue Results)
		{
			// Each result is saved on its own: a failure is traced and the loop moves on to the
			// next result.
			foreach (Scan.ScanResult result in Results)
			{
				try
				{
					long machineID = GetMachineID(result.TargetMachine, result.SiteID);
					// A machine the site does not know yet is added as a DomainPC, then looked up
					// again to get its new cached ID.
					if (machineID == 0)
					{
						UpdateMachine(result.TargetMachine, (long)iQDatabase.TargetType.DomainPC, result.SiteID);
						machineID = GetMachineID(result.TargetMachine, result.SiteID);
					}
					// A null Path is stored as the empty path, so every result row has a PathID; a
					// missing FileName or TextFound leaves that ID NULL.
					long pathID = GetTextID("FS_ResultPaths", "Path", result.Path == null ? "" : result.Path);
					object fileNameID = result.FileName == null ? null : (object)GetTextID("FS_ResultFileNames", "FileName", result.FileName);
					object textInsideID = result.TextFound == null ? null : (object)GetTextID("FS_ResultTextInside", "TextInside", result.TextFound);
					// DateTime.MinValue marks a missing date and is written as NULL.
					ExecuteNonQuery("INSERT INTO FS_Results (ScanID, MachineID, PathID, FileNameID, CreationDate, ModifiedDate, FileSize, TextInsideID, Error, DeletedDate) VALUES (@ScanID, @MachineID, @PathID, @FileNameID, @CreationDate, @ModifiedDate, @FileSize, @TextInsideID, @Error, @DeletedDate)",
						new Parameter[] { Param("ScanID", result.ScanID), Param("MachineID", machineID), Param("PathID", pathID), Param("FileNameID", fileNameID),
						Param("CreationDate", result.CreatedDate == DateTime.MinValue ? null : (object)result.CreatedDate), Param("ModifiedDate", result.ModifiedDate == DateTime.MinValue ? null : (object)result.ModifiedDate),
						Param("FileSize", result.Size), Param("TextInsideID", textInsideID), Param("Error", result.Error), Param("DeletedDate", result.DeletedDate == DateTime.MinValue ? null : (object)result.DeletedDate) });
					// The bad-word flags are written onto the shared path and file-name rows, so
					// they apply to every result that uses those rows.
					if (result.BadPathFileValid)
					{
						ExecuteNonQuery("UPDATE FS_ResultPaths SET BadWord = @BadWord WHERE ID = @ID", new Parameter[] { Param("BadWord", result.BadPath), Param("ID", pathID) });
						ExecuteNonQuery("UPDATE FS_ResultFileNames SET BadWord = @BadWord WHERE ID = @ID", new Parameter[] { Param("BadWord", result.BadFile), Param("ID", fileNameID) });
					}
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] Unable to save result for " + result.TargetMachine + ": " + e.Message);
				}
			}
		}

		/// <summary>
		/// Records that a found file was deleted: an audit row, and the results' DeletedDate; returns
		/// that date, for a result not yet saved.
		/// </summary>
		internal DateTime DeleteFile(string Domain, string Machine, string LocalPath, string User, long SiteID)
		{
			// Splits at the last \ or /: "C:\Dir\a.txt" gives the path "C:\Dir" and the name
			// "a.txt"; with no separator, split is -1, which gives an empty path and the whole
			// string as the name.
			int split = LocalPath.LastIndexOfAny(new char[] { '\\', '/' });
			// The machine is looked up as DOMAIN\MACHINE, which GetMachineID upper-cases.
			long machineID = GetMachineID(Domain + "\\" + Machine, SiteID);
			// GetTextID adds the path or name when it is not yet recorded, so the audit row always
			// gets IDs.
			long pathID = GetTextID("FS_ResultPaths", "Path", LocalPath.Substring(0, Math.Max(split, 0)));
			long fileNameID = GetTextID("FS_ResultFileNames", "FileName", LocalPath.Substring(split + 1));
			DateTime now = DateTime.Now;
			Parameter[] file = new Parameter[] { Param("Now", now), Param("MachineID", machineID), Param("PathID", pathID), Param("FileNameID", fileNameID), Param("User", User) };
			ExecuteNonQuery("INSERT INTO FS_FileAudit (MachineID, PathID, FileNameID, Operation, OperationDate, OperationUser) VALUES (@MachineID, @PathID, @FileNameID, 'Delete', @Now, @User)", file);
			// Every result row for this file on this machine, in any scan, gets the same
			// DeletedDate.
			ExecuteNonQuery("UPDATE FS_Results SET DeletedDate = @Now WHERE MachineID = @MachineID AND PathID = @PathID AND FileNameID = @FileNameID", file);
			// The same timestamp is returned, so a result that is still queued can carry it.
			return now;
		}
		#endregion
	}
}
