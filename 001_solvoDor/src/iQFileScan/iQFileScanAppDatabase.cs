using System;
using System.Collections;
using System.Data;
using System.Diagnostics;

using solvoDor;
using solvoDor.iQNetScan;
using solvoDor.iQFileScan.DataClasses;
using Scan = solvoDor.iQFileScan.DataClasses.Scan;
using DAL = iQNetScan.DAL;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// The plug-in's view of the database: the FS_ tables that the iQFileScan service plug-in
	/// creates (templates, scans, results) and the machines, groups, credentials, settings and
	/// servers of the current site that it shares with iQNetScan. Keyed lists are Hashtables.
	/// </summary>
	internal class iQFileScanAppDatabase : DAL.iQDatabase
	{
		#region Templates
		/// <summary>
		/// The site's templates keyed by ID, with their headers, file names and locations.
		/// </summary>
		internal Hashtable GetScanTemplates()
		{
			return LoadTemplates(FormatSQL("SELECT * FROM FS_Templates WHERE SiteID = {0} ORDER BY Name", iQFileScan.SiteID));
		}

		private Hashtable LoadTemplates(string sql)
		{
			Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "DB.LoadTemplates()");
			Hashtable templates = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Templates");
				foreach (DataRow r in ds.Tables["Templates"].Rows)
				{
					ScanTemplate t = new ScanTemplate();
					t.ID = DAL.Utils.GetLong(r["ID"]);
					t.Name = DAL.Utils.GetString(r["Name"]);
					t.DeleteDays = r["DeleteDays"] is DBNull ? 14 : DAL.Utils.GetInt(r["DeleteDays"]);
					t.BadFilename = DAL.Utils.GetBool(r["BadFilename"]);
					t.CreationLow = DAL.Utils.GetDateTime(r["CreationLow"]);
					t.CreationHigh = DAL.Utils.GetDateTime(r["CreationHigh"]);
					t.ModifiedLow = DAL.Utils.GetDateTime(r["ModifiedLow"]);
					t.ModifiedHigh = DAL.Utils.GetDateTime(r["ModifiedHigh"]);
					t.SizeLow = r["SizeLow"] is DBNull ? -1 : DAL.Utils.GetLong(r["SizeLow"]);
					t.SizeHigh = r["SizeHigh"] is DBNull ? -1 : DAL.Utils.GetLong(r["SizeHigh"]);
					t.TextInside = r["TextInside"] is DBNull ? null : DAL.Utils.GetString(r["TextInside"]);
					t.BadTextInside = DAL.Utils.GetBool(r["BadTextInside"]);
					t.AlertSettings = r["AlertSettings"] is DBNull ? -1 : DAL.Utils.GetInt(r["AlertSettings"]);
					t.AlertFiles = r["AlertFiles"] is DBNull ? -1 : DAL.Utils.GetLong(r["AlertFiles"]);

					DataSet dsLists = new DataSet();
					FillDataset(FormatSQL("SELECT Header FROM FS_TemplateHeaders WHERE TemplateID = {0}", t.ID), dsLists, "Headers");
					foreach (DataRow h in dsLists.Tables["Headers"].Rows)
						t.Headers.Add(DAL.Utils.GetString(h["Header"]));
					FillDataset(FormatSQL("SELECT Filename FROM FS_TemplateFilenames WHERE TemplateID = {0}", t.ID), dsLists, "Filenames");
					foreach (DataRow f in dsLists.Tables["Filenames"].Rows)
						t.Filenames.Add(DAL.Utils.GetString(f["Filename"]));
					FillDataset(FormatSQL("SELECT Location, IsRecursive FROM FS_TemplateLocations WHERE TemplateID = {0}", t.ID), dsLists, "Locations");
					foreach (DataRow l in dsLists.Tables["Locations"].Rows)
						t.Locations.Add(new ScanLocation(DAL.Utils.GetString(l["Location"]), DAL.Utils.GetBool(l["IsRecursive"])));

					templates[t.ID] = t;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			return templates;
		}

		/// <summary>
		/// Stores a new template for the current site and sets its ID.
		/// </summary>
		internal void CreateTemplate(ScanTemplate Template)
		{
			ArrayList sql = new ArrayList();
			sql.Add(FormatSQL("INSERT INTO FS_Templates (SiteID, Name, DeleteDays, BadFilename, CreationLow, CreationHigh, ModifiedLow, ModifiedHigh, SizeLow, SizeHigh, TextInside, BadTextInside, AlertSettings, AlertFiles) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13})",
				iQFileScan.SiteID, Template.Name, Template.DeleteDays, Template.BadFilename, DateOrNull(Template.CreationLow), DateOrNull(Template.CreationHigh),
				DateOrNull(Template.ModifiedLow), DateOrNull(Template.ModifiedHigh), Template.SizeLow, Template.SizeHigh, Template.TextInside, Template.BadTextInside,
				Template.AlertSettings, Template.AlertFiles));
			// The lists' rows take the new template's ID; their tables generate no IDs of their own.
			AddTemplateLists(sql, "LAST_INSERT_ID()", Template);
			ExecuteNonQuery(sql);
			Template.ID = DAL.Utils.GetLong(GetValue(FormatSQL("SELECT MAX(ID) FROM FS_Templates WHERE SiteID = {0} AND Name = {1}", iQFileScan.SiteID, Template.Name)));
		}

		internal void UpdateTemplate(ScanTemplate Template)
		{
			ArrayList sql = new ArrayList();
			sql.Add(FormatSQL("UPDATE FS_Templates SET Name = {0}, DeleteDays = {1}, BadFilename = {2}, CreationLow = {3}, CreationHigh = {4}, ModifiedLow = {5}, ModifiedHigh = {6}, SizeLow = {7}, SizeHigh = {8}, TextInside = {9}, BadTextInside = {10}, AlertSettings = {11}, AlertFiles = {12} WHERE ID = {13}",
				Template.Name, Template.DeleteDays, Template.BadFilename, DateOrNull(Template.CreationLow), DateOrNull(Template.CreationHigh),
				DateOrNull(Template.ModifiedLow), DateOrNull(Template.ModifiedHigh), Template.SizeLow, Template.SizeHigh, Template.TextInside, Template.BadTextInside,
				Template.AlertSettings, Template.AlertFiles, Template.ID));
			sql.Add(FormatSQL("DELETE FROM FS_TemplateHeaders WHERE TemplateID = {0}", Template.ID));
			sql.Add(FormatSQL("DELETE FROM FS_TemplateFilenames WHERE TemplateID = {0}", Template.ID));
			sql.Add(FormatSQL("DELETE FROM FS_TemplateLocations WHERE TemplateID = {0}", Template.ID));
			AddTemplateLists(sql, Template.ID.ToString(), Template);
			ExecuteNonQuery(sql);
		}

		private void AddTemplateLists(ArrayList sql, string TemplateID, ScanTemplate Template)
		{
			if (Template.Headers != null)
				foreach (string header in Template.Headers)
					sql.Add(FormatSQL("INSERT INTO FS_TemplateHeaders (TemplateID, Header) VALUES (" + TemplateID + ", {0})", header));
			if (Template.Filenames != null)
				foreach (string filename in Template.Filenames)
					sql.Add(FormatSQL("INSERT INTO FS_TemplateFilenames (TemplateID, Filename) VALUES (" + TemplateID + ", {0})", filename));
			if (Template.Locations != null)
				foreach (ScanLocation location in Template.Locations)
					sql.Add(FormatSQL("INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) VALUES (" + TemplateID + ", {0}, {1})", location.Location, location.Recursive));
		}

		internal void DeleteTemplate(long TemplateID)
		{
			ExecuteNonQuery(new string[] {
				FormatSQL("DELETE FROM FS_TemplateHeaders WHERE TemplateID = {0}", TemplateID),
				FormatSQL("DELETE FROM FS_TemplateFilenames WHERE TemplateID = {0}", TemplateID),
				FormatSQL("DELETE FROM FS_TemplateLocations WHERE TemplateID = {0}", TemplateID),
				FormatSQL("DELETE FROM FS_Templates WHERE ID = {0}", TemplateID) });
		}

		private static object DateOrNull(DateTime Value)
		{
			return Value == DateTime.MinValue ? null : (object)Value;
		}
		#endregion

		#region Scans
		/// <summary>
		/// Queues the scan for its server: the template's retention goes with it, and the members
		/// are stored under the new scan's ID.
		/// </summary>
		internal void SaveScan(Scan NewScan)
		{
			ArrayList sql = new ArrayList();
			sql.Add(FormatSQL("INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
				NewScan.SiteID, NewScan.ScannerID, NewScan.Details.ID, (int)NewScan.RecurrenceType, NewScan.ScheduledTime, NewScan.DeleteResults, NewScan.Details.DeleteDays));
			foreach (ScanMember member in NewScan.Members)
				sql.Add(FormatSQL("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (LAST_INSERT_ID(), {0}, {1})", member.Target, member.TargetTypeID));
			ExecuteNonQuery(sql);
		}

		/// <summary>
		/// The site's scans keyed by ID.
		/// </summary>
		internal Hashtable GetScans()
		{
			return LoadScans(FormatSQL("SELECT * FROM FS_Scans WHERE SiteID = {0}", iQFileScan.SiteID));
		}

		internal Scan GetScan(long ScanID)
		{
			foreach (Scan scan in LoadScans(FormatSQL("SELECT * FROM FS_Scans WHERE ID = {0}", ScanID)).Values)
				return scan;
			return null;
		}

		/// <summary>
		/// Each scan gets its own copy of its template, holding the scan's own retention; a scan
		/// whose template was deleted gets an empty one.
		/// </summary>
		private Hashtable LoadScans(string sql)
		{
			Hashtable scans = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Scans");
				foreach (DataRow r in ds.Tables["Scans"].Rows)
				{
					long id = DAL.Utils.GetLong(r["ID"]);
					ScanTemplate details = null;
					foreach (ScanTemplate t in LoadTemplates(FormatSQL("SELECT * FROM FS_Templates WHERE ID = {0}", DAL.Utils.GetLong(r["TemplateID"]))).Values)
						details = t;
					if (details == null)
						details = new ScanTemplate();
					details.DeleteDays = r["DeleteDays"] is DBNull ? details.DeleteDays : DAL.Utils.GetInt(r["DeleteDays"]);

					ArrayList members = new ArrayList();
					FillDataset(FormatSQL("SELECT Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = {0}", id), ds, "Members");
					foreach (DataRow m in ds.Tables["Members"].Rows)
						members.Add(new ScanMember(id, DAL.Utils.GetString(m["Target"]), DAL.Utils.GetLong(m["TargetTypeID"])));
					ds.Tables["Members"].Clear();

					scans[id] = new Scan(id, DAL.Utils.GetLong(r["SiteID"]), DAL.Utils.GetString(r["ScannerID"]), DAL.Utils.GetDateTime(r["ScheduledTime"]),
						DAL.Utils.GetDateTime(r["StartTime"]), DAL.Utils.GetDateTime(r["EndTime"]), members,
						(DAL.iQDatabase.Recurrence)DAL.Utils.GetInt(r["RecurrenceTypeID"]), details, DAL.Utils.GetBool(r["DeleteResults"]));
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			return scans;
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
		/// A DeleteDays of -1 keeps the scan from the service's clean-up.
		/// </summary>
		internal void KeepScan(long ScanID)
		{
			ExecuteNonQuery(FormatSQL("UPDATE FS_Scans SET DeleteDays = -1 WHERE ID = {0}", ScanID));
		}

		/// <summary>
		/// Null while the scan has no outcome.
		/// </summary>
		internal string GetScanOutcome(long ScanID)
		{
			object outcome = GetValue(FormatSQL("SELECT Outcome FROM FS_Scans WHERE ID = {0}", ScanID));
			return outcome == null || outcome is DBNull ? null : outcome.ToString();
		}

		internal string GetScanTemplateName(long ScanID)
		{
			object name = GetValue(FormatSQL("SELECT t.Name FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ID = {0}", ScanID));
			return name == null || name is DBNull ? null : name.ToString();
		}

		/// <summary>
		/// The earliest start and the latest end of the scans.
		/// </summary>
		internal void GetResultTimes(long[] ScanIDs, out DateTime Low, out DateTime High)
		{
			DataSet ds = new DataSet();
			FillDataset("SELECT MIN(StartTime) AS Low, MAX(EndTime) AS High FROM FS_Scans WHERE ID IN (" + IDList(ScanIDs) + ")", ds, "Times");
			Low = High = DateTime.MinValue;
			if (ds.Tables["Times"].Rows.Count > 0)
			{
				Low = DAL.Utils.GetDateTime(ds.Tables["Times"].Rows[0]["Low"]);
				High = DAL.Utils.GetDateTime(ds.Tables["Times"].Rows[0]["High"]);
			}
		}

		private static string IDList(long[] IDs)
		{
			string[] ids = new string[IDs.Length];
			for (int i = 0; i < IDs.Length; i++)
				ids[i] = IDs[i].ToString();
			return IDs.Length == 0 ? "-1" : string.Join(", ", ids);
		}
		#endregion

		#region Results
		private const string RESULTS_FROM = " FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID INNER JOIN FS_ResultPaths p ON p.ID = r.PathID LEFT JOIN FS_ResultFileNames f ON f.ID = r.FileNameID LEFT JOIN FS_ResultTextInside x ON x.ID = r.TextInsideID ";

		/// <summary>
		/// The report's filter as SQL conditions, built once and kept in the parameters.
		/// </summary>
		private string GetFilter(ref ReportParams Params)
		{
			if (Params.SQLFilter != null)
				return Params.SQLFilter;

			string filter = " WHERE r.FileNameID IS NOT NULL AND r.ScanID IN (" + IDList(Params.ScanIDs) + ")";
			if (Params.BadFileNames)
				filter += " AND (p.BadWord = 'Y' OR f.BadWord = 'Y')";
			if (Params.Filename != null)
				filter += FormatSQL(" AND f.FileName LIKE {0}", "%" + Params.Filename + "%");
			if (Params.CreationLow != DateTime.MinValue)
				filter += FormatSQL(" AND r.CreationDate >= {0}", Params.CreationLow);
			if (Params.CreationHigh != DateTime.MinValue)
				filter += FormatSQL(" AND r.CreationDate <= {0}", Params.CreationHigh);
			if (Params.ModifiedLow != DateTime.MinValue)
				filter += FormatSQL(" AND r.ModifiedDate >= {0}", Params.ModifiedLow);
			if (Params.ModifiedHigh != DateTime.MinValue)
				filter += FormatSQL(" AND r.ModifiedDate <= {0}", Params.ModifiedHigh);
			if (Params.SizeLow != -1)
				filter += FormatSQL(" AND r.FileSize >= {0}", Params.SizeLow);
			if (Params.SizeHigh != -1)
				filter += FormatSQL(" AND r.FileSize <= {0}", Params.SizeHigh);
			if (Params.MachineName != null)
				filter += FormatSQL(" AND m.Target LIKE {0}", "%" + Params.MachineName + "%");
			if (Params.MachineID != -1)
				filter += FormatSQL(" AND r.MachineID = {0}", Params.MachineID);

			Params.SQLFilter = filter;
			return filter;
		}

		/// <summary>
		/// Files found (read without error) by the scan and their total size.
		/// </summary>
		internal void GetResultTotals(long ScanID, out long Files, out long Bytes)
		{
			ReportParams all = new ReportParams(new long[] { ScanID });
			GetResultTotals(ref all, out Files, out Bytes);
		}

		internal void GetResultTotals(ref ReportParams Params, out long Files, out long Bytes)
		{
			DataSet ds = new DataSet();
			FillDataset("SELECT COUNT(r.ID) AS Files, SUM(r.FileSize) AS Bytes" + RESULTS_FROM + GetFilter(ref Params) + " AND r.Error = 'N'", ds, "Totals");
			Files = Bytes = 0;
			if (ds.Tables["Totals"].Rows.Count > 0)
			{
				Files = DAL.Utils.GetLong(ds.Tables["Totals"].Rows[0]["Files"]);
				Bytes = DAL.Utils.GetLong(ds.Tables["Totals"].Rows[0]["Bytes"]);
			}
		}

		/// <summary>
		/// Files found by the scan per machine ("Machines": Target, NumFiles, TotalSize); with
		/// Summary false, also the files themselves as for a report.
		/// </summary>
		internal DataSet GetResults(long ScanID, bool Summary, DateTime Low)
		{
			ReportParams all = new ReportParams(new long[] { ScanID });
			if (!Summary)
				return GetResults(ref all, false, Low);

			DataSet ds = new DataSet();
			FillDataset("SELECT m.Target, COUNT(r.ID) AS NumFiles, SUM(r.FileSize) AS TotalSize" + RESULTS_FROM + GetFilter(ref all) + " AND r.Error = 'N' GROUP BY m.Target ORDER BY m.Target", ds, "Machines");
			return ds;
		}

		/// <summary>
		/// "Machines" (Target, NumFiles, TotalSize) and their files, "FilesTable" (Target, Path,
		/// Filename, Type, CreationDate, ModifiedDate, FileSize, Text, Error 'Y'/'N', DeletedDate
		/// for a file deleted since Low, Counter), joined by the relation "Files"; with Hide the
		/// files table stays empty.
		/// </summary>
		internal DataSet GetResults(ref ReportParams Params, bool Hide, DateTime Low)
		{
			DataSet ds = new DataSet();
			string filter = GetFilter(ref Params);
			FillDataset("SELECT m.Target, SUM(CASE WHEN r.Error = 'N' THEN 1 ELSE 0 END) AS NumFiles, SUM(CASE WHEN r.Error = 'N' THEN r.FileSize ELSE 0 END) AS TotalSize" + RESULTS_FROM + filter + " GROUP BY m.Target ORDER BY m.Target", ds, "Machines");
			FillDataset("SELECT m.Target, p.Path, f.FileName AS Filename, '' AS Type, r.CreationDate, r.ModifiedDate, r.FileSize, x.TextInside AS Text, r.Error, " +
				FormatSQL("CASE WHEN r.DeletedDate >= {0} THEN r.DeletedDate ELSE NULL END AS DeletedDate, r.ID AS Counter", Low) + RESULTS_FROM + filter + (Hide ? " AND 1 = 0" : "") + " ORDER BY m.Target, p.Path, f.FileName", ds, "FilesTable");

			// The type is the file's extension.
			ds.Tables["FilesTable"].Columns["Type"].ReadOnly = false;
			foreach (DataRow row in ds.Tables["FilesTable"].Rows)
				row["Type"] = System.IO.Path.GetExtension(DAL.Utils.GetString(row["Filename"])).TrimStart('.').ToUpper();

			ds.Relations.Add("Files", ds.Tables["Machines"].Columns["Target"], ds.Tables["FilesTable"].Columns["Target"]);
			return ds;
		}

		/// <summary>
		/// Machines the scan could not search ("Unsuccessful": Target, Error).
		/// </summary>
		internal DataSet GetScanErrors(long ScanID)
		{
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT m.Target, p.Path AS Error FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID INNER JOIN FS_ResultPaths p ON p.ID = r.PathID WHERE r.ScanID = {0} AND r.FileNameID IS NULL ORDER BY m.Target", ScanID), ds, "Unsuccessful");
			return ds;
		}

		/// <summary>
		/// Targets the scan could not reach, with their error (scan failures of plug-in 2).
		/// </summary>
		internal Hashtable GetScanIPFailures(long ScanID)
		{
			Hashtable failures = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT Target, ScanError FROM IQ_ScanFailures WHERE PluginID = 2 AND ScanID = {0}", ScanID), ds, "Failures");
			foreach (DataRow r in ds.Tables["Failures"].Rows)
				failures[DAL.Utils.GetString(r["Target"])] = DAL.Utils.GetString(r["ScanError"]);
			return failures;
		}

		/// <summary>
		/// The machines with results in the scans, keyed by machine ID.
		/// </summary>
		internal Hashtable GetResultMachines(long[] ScanIDs)
		{
			Hashtable machines = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset("SELECT DISTINCT m.ID, m.Target FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID IN (" + IDList(ScanIDs) + ")", ds, "Machines");
			foreach (DataRow r in ds.Tables["Machines"].Rows)
				machines[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["Target"]);
			return machines;
		}

		/// <summary>
		/// Records a copy or move of a found file.
		/// </summary>
		internal void RecordFileOperation(string Target, string Path, string FileName, string Operation)
		{
			ExecuteNonQuery(FormatSQL("INSERT INTO FS_FileAudit (MachineID, PathID, FileNameID, Operation, OperationDate, OperationUser) SELECT m.ID, p.ID, f.ID, {0}, {1}, {2} FROM NS_Machines m, FS_ResultPaths p, FS_ResultFileNames f WHERE m.Target = {3} AND m.SiteID = {4} AND p.Path = {5} AND f.FileName = {6}",
				Operation, DateTime.Now, Environment.UserName, Target.ToUpper(), iQFileScan.SiteID, Path, FileName));
		}
		#endregion

		#region Bad word classification
		private const string UNCLASSIFIED_FROM = " FROM FS_Results r INNER JOIN FS_ResultPaths p ON p.ID = r.PathID INNER JOIN FS_ResultFileNames f ON f.ID = r.FileNameID WHERE r.ScanID IN ({0}) AND r.Error = 'N' AND ";

		/// <summary>
		/// The folder and file names of the report's scans that are not yet classified.
		/// </summary>
		internal void GetNumberOfBadWordsToClassify(ReportParams Params, out long Folders, out long Files)
		{
			string from = string.Format(UNCLASSIFIED_FROM, IDList(Params.ScanIDs));
			Folders = DAL.Utils.GetLong(GetValue("SELECT COUNT(DISTINCT p.ID)" + from + "p.BadWord IS NULL"));
			Files = DAL.Utils.GetLong(GetValue("SELECT COUNT(DISTINCT f.ID)" + from + "f.BadWord IS NULL"));
		}

		internal void GetBadWordsToClassify(ReportParams Params, out Hashtable Folders, out Hashtable Files)
		{
			string from = string.Format(UNCLASSIFIED_FROM, IDList(Params.ScanIDs));
			Folders = new Hashtable();
			Files = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset("SELECT DISTINCT p.ID, p.Path" + from + "p.BadWord IS NULL", ds, "Folders");
			foreach (DataRow r in ds.Tables["Folders"].Rows)
				Folders[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["Path"]);
			FillDataset("SELECT DISTINCT f.ID, f.FileName" + from + "f.BadWord IS NULL", ds, "Files");
			foreach (DataRow r in ds.Tables["Files"].Rows)
				Files[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["FileName"]);
		}

		/// <summary>
		/// Stores whether each folder and file name (by ID) holds a bad word.
		/// </summary>
		internal void ClassifyBadWords(Hashtable Folders, Hashtable Files)
		{
			ArrayList sql = new ArrayList();
			foreach (long id in Folders.Keys)
				sql.Add(FormatSQL("UPDATE FS_ResultPaths SET BadWord = {0} WHERE ID = {1}", (bool)Folders[id], id));
			foreach (long id in Files.Keys)
				sql.Add(FormatSQL("UPDATE FS_ResultFileNames SET BadWord = {0} WHERE ID = {1}", (bool)Files[id], id));
			if (sql.Count > 0)
				ExecuteNonQuery(sql);
		}
		#endregion

		#region Site: machines, groups, credentials, servers, settings
		internal Hashtable GetMachines()
		{
			return LoadMachines(FormatSQL("SELECT * FROM NS_Machines WHERE SiteID = {0} ORDER BY Target", iQFileScan.SiteID));
		}

		internal Machine GetMachine(string Target)
		{
			foreach (Machine m in LoadMachines(FormatSQL("SELECT * FROM NS_Machines WHERE SiteID = {0} AND Target = {1}", iQFileScan.SiteID, Target.ToUpper())).Values)
				return m;
			return null;
		}

		internal Machine GetMachine(long ID)
		{
			foreach (Machine m in LoadMachines(FormatSQL("SELECT * FROM NS_Machines WHERE SiteID = {0} AND ID = {1}", iQFileScan.SiteID, ID)).Values)
				return m;
			return null;
		}

		private Hashtable LoadMachines(string sql)
		{
			Hashtable machines = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Machines");
				foreach (DataRow r in ds.Tables["Machines"].Rows)
				{
					Machine m = new Machine(DAL.Utils.GetLong(r["ID"]), DAL.Utils.GetString(r["Target"]), DAL.Utils.GetLong(r["TargetTypeID"]), DAL.Utils.GetDateTime(r["LastSeen"]));
					machines[m.ID] = m;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			return machines;
		}

		internal Hashtable GetGroups()
		{
			Hashtable groups = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(FormatSQL("SELECT ID, Name FROM NS_Groups WHERE SiteID = {0} ORDER BY Name", iQFileScan.SiteID), ds, "Groups");
				foreach (DataRow r in ds.Tables["Groups"].Rows)
					groups[DAL.Utils.GetLong(r["ID"])] = new Group(DAL.Utils.GetLong(r["ID"]), DAL.Utils.GetString(r["Name"]));
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			return groups;
		}

		/// <summary>
		/// The site's credentials keyed by upper-case target ("DEFAULT", DOMAIN, DOMAIN\MACHINE),
		/// passwords decrypted.
		/// </summary>
		internal Hashtable GetCredentials()
		{
			Hashtable credentials = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT * FROM IQ_Credentials WHERE SiteID = {0}", iQFileScan.SiteID), ds, "Credentials");
			foreach (DataRow r in ds.Tables["Credentials"].Rows)
				credentials[DAL.Utils.GetString(r["Target"]).ToUpper()] = new Credentials(DAL.Utils.GetString(r["Target"]), DAL.Utils.GetLong(r["TargetTypeID"]),
					DAL.Utils.GetString(r["Domain"]), DAL.Utils.GetString(r["Username"]), Encryption.Decrypt(DAL.Utils.GetString(r["Passwd"])));
			return credentials;
		}

		internal bool HasDefaultCredentials()
		{
			return DAL.Utils.GetLong(GetValue(FormatSQL("SELECT COUNT(Target) FROM IQ_Credentials WHERE SiteID = {0} AND Target = 'DEFAULT'", iQFileScan.SiteID))) > 0;
		}

		/// <summary>
		/// The servers of the current site: alias keyed by ScannerID.
		/// </summary>
		internal Hashtable GetServers()
		{
			Hashtable servers = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset(FormatSQL("SELECT s.ScannerID, s.ServerAlias FROM IQ_Servers s, IQ_ServerSites c WHERE c.SiteID = {0} AND c.ScannerID = s.ScannerID", iQFileScan.SiteID), ds, "Servers");
			foreach (DataRow r in ds.Tables["Servers"].Rows)
				servers[DAL.Utils.GetString(r["ScannerID"])] = DAL.Utils.GetString(r["ServerAlias"]);
			return servers;
		}

		/// <summary>
		/// Alerts can be mailed once the site has a mail server and a recipient.
		/// </summary>
		internal bool EmailSettingsConfigured()
		{
			return DAL.Utils.GetLong(GetValue(FormatSQL("SELECT COUNT(*) FROM NS_Settings WHERE SiteID = {0} AND ParamKey = 'EMAIL_SERVER' AND ParamValue <> ''", iQFileScan.SiteID))) > 0
				&& DAL.Utils.GetLong(GetValue(FormatSQL("SELECT COUNT(*) FROM NS_Settings WHERE SiteID = {0} AND ParamKey = 'EMAIL_RECIPIENT' AND ParamValue <> ''", iQFileScan.SiteID))) > 0;
		}
		#endregion
	}
}
