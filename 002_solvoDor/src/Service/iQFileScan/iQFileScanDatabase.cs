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
			FillDataset(FormatSQL("SELECT s.ID, s.SiteID, s.ScannerID, s.ScheduledTime, s.RecurrenceTypeID, s.DeleteResults, t.ID AS TemplateID, t.BadFilename, t.CreationLow, t.CreationHigh, t.ModifiedLow, t.ModifiedHigh, t.SizeLow, t.SizeHigh, t.TextInside, t.BadTextInside, t.AlertSettings, t.AlertFiles FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ScannerID = {0} AND s.StartTime IS NULL AND s.ScheduledTime <= {1} ORDER BY s.ScheduledTime, s.ID", Activation.GetInstallationID(), DateTime.Now), ds, "Scans");
			if (ds.Tables["Scans"].Rows.Count == 0)
				return null;

			DataRow row = ds.Tables["Scans"].Rows[0];
			Scan scan = new Scan(Utils.GetLong(row["ID"]), Utils.GetLong(row["SiteID"]), Utils.GetString(row["ScannerID"]), Utils.GetDateTime(row["ScheduledTime"]));
			scan.RecurrenceType = (iQDatabase.Recurrence)Utils.GetInt(row["RecurrenceTypeID"]);
			scan.DeleteResults = Utils.GetBool(row["DeleteResults"]);
			scan.BadFilename = Utils.GetBool(row["BadFilename"]);
			scan.CreationLow = Utils.GetDateTime(row["CreationLow"]);
			scan.CreationHigh = Utils.GetDateTime(row["CreationHigh"]);
			scan.ModifiedLow = Utils.GetDateTime(row["ModifiedLow"]);
			scan.ModifiedHigh = Utils.GetDateTime(row["ModifiedHigh"]);
			scan.SizeLow = row["SizeLow"] is DBNull ? -1 : Utils.GetLong(row["SizeLow"]);
			scan.SizeHigh = row["SizeHigh"] is DBNull ? -1 : Utils.GetLong(row["SizeHigh"]);
			scan.TextInside = Utils.GetString(row["TextInside"]) == "" ? null : Utils.GetString(row["TextInside"]);
			scan.BadTextInside = Utils.GetBool(row["BadTextInside"]);
			scan.AlertSetting = row["AlertSettings"] is DBNull ? -1 : Utils.GetInt(row["AlertSettings"]);
			scan.AlertFiles = row["AlertFiles"] is DBNull ? -1 : Utils.GetLong(row["AlertFiles"]);

			long templateID = Utils.GetLong(row["TemplateID"]);
			FillDataset(FormatSQL("SELECT Header FROM FS_TemplateHeaders WHERE TemplateID = {0}", templateID), ds, "Headers");
			foreach (DataRow header in ds.Tables["Headers"].Rows)
				scan.Headers.Add(Utils.GetString(header["Header"]).ToUpper());
			FillDataset(FormatSQL("SELECT Filename FROM FS_TemplateFilenames WHERE TemplateID = {0}", templateID), ds, "Filenames");
			foreach (DataRow filename in ds.Tables["Filenames"].Rows)
				scan.Filenames.Add(Utils.GetString(filename["Filename"]));
			FillDataset(FormatSQL("SELECT Location, IsRecursive FROM FS_TemplateLocations WHERE TemplateID = {0}", templateID), ds, "Locations");
			foreach (DataRow location in ds.Tables["Locations"].Rows)
				scan.Locations.Add(new Scan.locationDetails(Utils.GetString(location["Location"]), Utils.GetBool(location["IsRecursive"])));
			FillDataset(FormatSQL("SELECT Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = {0}", scan.ID), ds, "Members");
			foreach (DataRow member in ds.Tables["Members"].Rows)
				scan.ScanMembers.Add(new ScanMember(scan.ID, Utils.GetString(member["Target"]), Utils.GetLong(member["TargetTypeID"])));
			return scan;
		}

		internal void StartScan(long ScanID, DateTime StartTime)
		{
			ExecuteNonQuery(FormatSQL("UPDATE FS_Scans SET StartTime = {0}, EndTime = NULL, Outcome = NULL WHERE ID = {1}", StartTime, ScanID));
		}

		internal void EndScan(long ScanID, DateTime EndTime, string Outcome)
		{
			ExecuteNonQuery(FormatSQL("UPDATE FS_Scans SET EndTime = {0}, Outcome = {1} WHERE ID = {2}", EndTime, Outcome, ScanID));
		}

		/// <summary>
		/// Queues the scan again at NextTime with the same template, options and members.
		/// </summary>
		internal void RepeatScan(DateTime NextTime, Scan RepeatedScan)
		{
			ExecuteNonQuery(new string[] {
				FormatSQL("INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) SELECT SiteID, ScannerID, TemplateID, RecurrenceTypeID, {0}, DeleteResults, DeleteDays FROM FS_Scans WHERE ID = {1}", NextTime, RepeatedScan.ID),
				FormatSQL("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) SELECT LAST_INSERT_ID(), Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = {0}", RepeatedScan.ID) });
		}

		internal void DeleteScan(long ScanID)
		{
			ExecuteNonQuery(new string[] {
				FormatSQL("DELETE FROM FS_Results WHERE ScanID = {0}", ScanID),
				FormatSQL("DELETE FROM FS_ScanMembers WHERE ScanID = {0}", ScanID),
				FormatSQL("DELETE FROM IQ_ScanFailures WHERE PluginID = 2 AND ScanID = {0}", ScanID),
				FormatSQL("DELETE FROM FS_Scans WHERE ID = {0}", ScanID) });
		}

		/// <summary>
		/// Deletes this server's scans that ended more than their DeleteDays ago (-1 keeps them).
		/// </summary>
		internal void DeleteOldScans()
		{
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT ID, EndTime, DeleteDays FROM FS_Scans WHERE ScannerID = {0} AND EndTime IS NOT NULL AND DeleteDays >= 0", Activation.GetInstallationID()), ds, "Scans");
			foreach (DataRow row in ds.Tables["Scans"].Rows)
			{
				if (Utils.GetDateTime(row["EndTime"]).AddDays(Utils.GetInt(row["DeleteDays"])) < DateTime.Now)
				{
					Trace.WriteLineIf(m_switchLogging.TraceInfo, "[iQFileScan] Deleting old scan #" + row["ID"]);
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
			ExecuteNonQuery(FormatSQL("UPDATE FS_Scans SET EndTime = {0}, Outcome = {1} WHERE ScannerID = {2} AND StartTime IS NOT NULL AND EndTime IS NULL", DateTime.Now, "Interrupted", Activation.GetInstallationID()));
		}

		internal string GetScanTemplateName(long ScanID)
		{
			return Utils.GetString(GetValue(FormatSQL("SELECT t.Name FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ID = {0}", ScanID)));
		}

		/// <summary>
		/// Files found (without errors) per machine: Target, FileCount, FileSize.
		/// </summary>
		internal DataTable GetScanSummary(long ScanID)
		{
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT m.Target, COUNT(r.ID) AS FileCount, SUM(r.FileSize) AS FileSize FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID = {0} AND r.Error = 'N' AND r.FileNameID IS NOT NULL GROUP BY m.Target ORDER BY m.Target", ScanID), ds, "Summary");
			return ds.Tables["Summary"];
		}

		internal void CreateScanFailureEntries(Hashtable Failures, int PluginID, long ScanID, long SiteID, DateTime ScanDate)
		{
			foreach (string target in Failures.Keys)
			{
				string error = Utils.GetString(Failures[target]);
				if (error.Length > 0)
					ExecuteNonQuery(FormatSQL("INSERT INTO IQ_ScanFailures (PluginID, ScanID, SiteID, Target, ScanError, ScanDate) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", PluginID, ScanID, SiteID, target, error, ScanDate));
			}
		}
		#endregion

		#region Licence counts
		internal long GetResultTableSize()
		{
			return Utils.GetLong(GetValue("SELECT COUNT(*) FROM FS_Results"));
		}

		/// <summary>
		/// Machines this server has file results for.
		/// </summary>
		internal int GetNumberOfScannedMachines()
		{
			return Utils.GetInt(GetValue(FormatSQL("SELECT COUNT(DISTINCT r.MachineID) FROM FS_Results r INNER JOIN FS_Scans s ON s.ID = r.ScanID WHERE s.ScannerID = {0}", Activation.GetInstallationID())));
		}

		internal bool HasMachineBeenScanned(string Machine)
		{
			return Utils.GetLong(GetValue(FormatSQL("SELECT COUNT(*) FROM FS_Results r INNER JOIN FS_Scans s ON s.ID = r.ScanID INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE s.ScannerID = {0} AND m.Target = {1}", Activation.GetInstallationID(), Machine.ToUpper()))) > 0;
		}
		#endregion

		#region Machines, groups, credentials, settings
		/// <summary>
		/// Loads the site's machine IDs; EmptyCache drops them and the path and name IDs.
		/// </summary>
		internal void LoadCache(long SiteID)
		{
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT ID, Target FROM NS_Machines WHERE SiteID = {0}", SiteID), ds, "Machines");
			foreach (DataRow row in ds.Tables["Machines"].Rows)
				m_htCache["NS_Machines|" + SiteID + "|" + Utils.GetString(row["Target"])] = Utils.GetLong(row["ID"]);
		}

		internal void EmptyCache()
		{
			m_htCache.Clear();
		}

		/// <summary>
		/// Adds the machine to the site's machines or marks it seen now.
		/// </summary>
		internal void UpdateMachine(string Machine, long TargetTypeID, long SiteID)
		{
			lock (m_htCache.SyncRoot)
			{
				if (GetMachineID(Machine, SiteID) > 0)
				{
					ExecuteNonQuery(FormatSQL("UPDATE NS_Machines SET LastSeen = {0} WHERE Target = {1} AND SiteID = {2}", DateTime.Now, Machine.ToUpper(), SiteID));
					return;
				}
				long machineID = GetNextSequenceValue("MachineID");
				ExecuteNonQuery(FormatSQL("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", machineID, SiteID, Machine.ToUpper(), TargetTypeID, DateTime.Now, false));
				m_htCache["NS_Machines|" + SiteID + "|" + Machine.ToUpper()] = machineID;
			}
		}

		private long GetMachineID(string Machine, long SiteID)
		{
			string key = "NS_Machines|" + SiteID + "|" + Machine.ToUpper();
			if (!m_htCache.Contains(key))
			{
				object id = GetValue(FormatSQL("SELECT ID FROM NS_Machines WHERE Target = {0} AND SiteID = {1}", Machine.ToUpper(), SiteID));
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
			string key = Table + "|" + Value;
			lock (m_htCache.SyncRoot)
			{
				if (!m_htCache.Contains(key))
				{
					string select = FormatSQL("SELECT ID FROM " + Table + " WHERE " + Column + " = {0}", Value);
					object id = GetValue(select);
					if (id == null)
					{
						ExecuteNonQuery(FormatSQL("INSERT INTO " + Table + " (" + Column + ") VALUES ({0})", Value));
						id = GetValue(select);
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
			FillDataset(FormatSQL("SELECT GroupID, Target, TargetTypeID FROM NS_GroupMembers WHERE GroupID = {0}", GroupID), ds, "GroupMembers");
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
			FillDataset(FormatSQL("SELECT * FROM IQ_Credentials WHERE SiteID = {0}", SiteID), ds, "Credentials");
			foreach (DataRow row in ds.Tables["Credentials"].Rows)
			{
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
			settings["EMAIL_RECIPIENT"] = new ArrayList();
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT ParamKey, ParamValue FROM NS_Settings WHERE SiteID = {0}", SiteID), ds, "Settings");
			foreach (DataRow row in ds.Tables["Settings"].Rows)
			{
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
			foreach (Scan.ScanResult result in Results)
			{
				try
				{
					long machineID = GetMachineID(result.TargetMachine, result.SiteID);
					if (machineID == 0)
					{
						UpdateMachine(result.TargetMachine, (long)iQDatabase.TargetType.DomainPC, result.SiteID);
						machineID = GetMachineID(result.TargetMachine, result.SiteID);
					}
					long pathID = GetTextID("FS_ResultPaths", "Path", result.Path == null ? "" : result.Path);
					object fileNameID = result.FileName == null ? null : (object)GetTextID("FS_ResultFileNames", "FileName", result.FileName);
					object textInsideID = result.TextFound == null ? null : (object)GetTextID("FS_ResultTextInside", "TextInside", result.TextFound);
					ExecuteNonQuery(FormatSQL("INSERT INTO FS_Results (ScanID, MachineID, PathID, FileNameID, CreationDate, ModifiedDate, FileSize, TextInsideID, Error) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})",
						result.ScanID, machineID, pathID, fileNameID, result.CreatedDate == DateTime.MinValue ? null : (object)result.CreatedDate,
						result.ModifiedDate == DateTime.MinValue ? null : (object)result.ModifiedDate, result.Size, textInsideID, result.Error));
					if (result.BadPathFileValid)
					{
						ExecuteNonQuery(FormatSQL("UPDATE FS_ResultPaths SET BadWord = {0} WHERE ID = {1}", result.BadPath, pathID));
						ExecuteNonQuery(FormatSQL("UPDATE FS_ResultFileNames SET BadWord = {0} WHERE ID = {1}", result.BadFile, fileNameID));
					}
				}
				catch (Exception e)
				{
					Trace.WriteLineIf(m_switchLogging.TraceError, "[iQFileScan] Unable to save result for " + result.TargetMachine + ": " + e.Message);
				}
			}
		}

		/// <summary>
		/// Records that a found file was deleted: an audit row, and the results' DeletedDate.
		/// </summary>
		internal void DeleteFile(string Domain, string Machine, string LocalPath, string User, long SiteID)
		{
			int split = LocalPath.LastIndexOfAny(new char[] { '\\', '/' });
			long machineID = GetMachineID(Domain + "\\" + Machine, SiteID);
			long pathID = GetTextID("FS_ResultPaths", "Path", LocalPath.Substring(0, Math.Max(split, 0)));
			long fileNameID = GetTextID("FS_ResultFileNames", "FileName", LocalPath.Substring(split + 1));
			DateTime now = DateTime.Now;
			ExecuteNonQuery(FormatSQL("INSERT INTO FS_FileAudit (MachineID, PathID, FileNameID, Operation, OperationDate, OperationUser) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", machineID, pathID, fileNameID, "Delete", now, User));
			ExecuteNonQuery(FormatSQL("UPDATE FS_Results SET DeletedDate = {0} WHERE MachineID = {1} AND PathID = {2} AND FileNameID = {3}", now, machineID, pathID, fileNameID));
		}
		#endregion
	}
}
