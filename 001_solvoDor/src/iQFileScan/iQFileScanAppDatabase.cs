/*
 * Reads and writes the plug-in's templates, scans, results and bad-word classifications, and the
 * site records it shares, through the base class's FillDataset, GetValue, ExecuteNonQuery and
 * ExecuteStatements. Writes that touch several tables are collected in an ArrayList and run as one
 * batch by ExecuteStatements. Each batch is built in the order its statements depend on. Most
 * queries are limited to iQFileScan.SiteID. Lists of scan IDs become numbered parameters, built in
 * step by IDList and IDParameters. Report queries share one filter from GetFilter, which is cached
 * in the report parameters, while FilterParameters supplies the filter's values.
 */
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
			// Templates of other sites are never loaded. The returned Hashtable does not keep the
			// query's name order.
			return LoadTemplates("SELECT * FROM FS_Templates WHERE SiteID = @SiteID ORDER BY Name", Param("SiteID", iQFileScan.SiteID));
		}

		/// <summary>
		/// Runs sql with the single parameter Key and builds one ScanTemplate per row. Any failure
		/// is traced, and the templates built before it are still returned, so an error gives an
		/// incomplete or empty table rather than an exception.
		/// </summary>
		private Hashtable LoadTemplates(string sql, Parameter Key)
		{
			Trace.WriteLineIf(iQFileScan.LogTrace.TraceVerbose, "DB.LoadTemplates()");
			Hashtable templates = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Templates", new Parameter[] { Key });
				foreach (DataRow r in ds.Tables["Templates"].Rows)
				{
					ScanTemplate t = new ScanTemplate();
					t.ID = DAL.Utils.GetLong(r["ID"]);
					t.Name = DAL.Utils.GetString(r["Name"]);
					// A missing retention reads as 14 days. Missing sizes and alert values read as
					// -1, the value GetFilter takes to mean no size bound.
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

					// A new DataSet for each template, with one table name per list, keeps this
					// template's headers, file names and locations apart from those of the
					// template before.
					DataSet dsLists = new DataSet();
					FillDataset("SELECT Header FROM FS_TemplateHeaders WHERE TemplateID = @TemplateID", dsLists, "Headers", new Parameter[] { Param("TemplateID", t.ID) });
					foreach (DataRow h in dsLists.Tables["Headers"].Rows)
						t.Headers.Add(DAL.Utils.GetString(h["Header"]));
					FillDataset("SELECT Filename FROM FS_TemplateFilenames WHERE TemplateID = @TemplateID", dsLists, "Filenames", new Parameter[] { Param("TemplateID", t.ID) });
					foreach (DataRow f in dsLists.Tables["Filenames"].Rows)
						t.Filenames.Add(DAL.Utils.GetString(f["Filename"]));
					FillDataset("SELECT Location, IsRecursive FROM FS_TemplateLocations WHERE TemplateID = @TemplateID", dsLists, "Locations", new Parameter[] { Param("TemplateID", t.ID) });
					foreach (DataRow l in dsLists.Tables["Locations"].Rows)
						t.Locations.Add(new ScanLocation(DAL.Utils.GetString(l["Location"]), DAL.Utils.GetBool(l["IsRecursive"])));

					// The key is the boxed long ID, so a lookup with a boxed int of the same
					// number does not find it.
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
			// The INSERT must come before the list rows so that their LAST_INSERT_ID() refers to
			// the new template row.
			ArrayList sql = new ArrayList();
			sql.Add(Statement("INSERT INTO FS_Templates (SiteID, Name, DeleteDays, BadFilename, CreationLow, CreationHigh, ModifiedLow, ModifiedHigh, SizeLow, SizeHigh, TextInside, BadTextInside, AlertSettings, AlertFiles) VALUES (@SiteID, @Name, @DeleteDays, @BadFilename, @CreationLow, @CreationHigh, @ModifiedLow, @ModifiedHigh, @SizeLow, @SizeHigh, @TextInside, @BadTextInside, @AlertSettings, @AlertFiles)",
				TemplateParameters(Template, Param("SiteID", iQFileScan.SiteID))));
			// The lists' rows take the new template's ID; their tables generate no IDs of their own.
			AddTemplateLists(sql, "LAST_INSERT_ID()", Template);
			ExecuteStatements(sql);
			// The new ID is read back as the highest ID with this site and name. For example, if
			// templates named "Temp" already have IDs 7 and 12, the one just added is the highest
			// of the three.
			Template.ID = DAL.Utils.GetLong(GetValue("SELECT MAX(ID) FROM FS_Templates WHERE SiteID = @SiteID AND Name = @Name", new Parameter[] { Param("SiteID", iQFileScan.SiteID), Param("Name", Template.Name) }));
		}

		internal void UpdateTemplate(ScanTemplate Template)
		{
			ArrayList sql = new ArrayList();
			sql.Add(Statement("UPDATE FS_Templates SET Name = @Name, DeleteDays = @DeleteDays, BadFilename = @BadFilename, CreationLow = @CreationLow, CreationHigh = @CreationHigh, ModifiedLow = @ModifiedLow, ModifiedHigh = @ModifiedHigh, SizeLow = @SizeLow, SizeHigh = @SizeHigh, TextInside = @TextInside, BadTextInside = @BadTextInside, AlertSettings = @AlertSettings, AlertFiles = @AlertFiles WHERE ID = @ID",
				TemplateParameters(Template, Param("ID", Template.ID))));
			// The lists are replaced, not merged: every header, file name and location row of the
			// template is deleted and the current items are inserted again, so an item removed
			// from Template.Headers also leaves the table.
			sql.Add(Statement("DELETE FROM FS_TemplateHeaders WHERE TemplateID = @ID", Param("ID", Template.ID)));
			sql.Add(Statement("DELETE FROM FS_TemplateFilenames WHERE TemplateID = @ID", Param("ID", Template.ID)));
			sql.Add(Statement("DELETE FROM FS_TemplateLocations WHERE TemplateID = @ID", Param("ID", Template.ID)));
			// Here the rows take @TemplateID, which AddTemplateLists binds to Template.ID, so
			// Template.ID must already be set.
			AddTemplateLists(sql, "@TemplateID", Template);
			ExecuteStatements(sql);
		}

		/// <summary>
		/// The template's own columns, and Key (its site or its ID).
		/// </summary>
		private static Parameter[] TemplateParameters(ScanTemplate Template, Parameter Key)
		{
			// Key comes first so that the same array serves the INSERT (Key named SiteID) and the
			// UPDATE (Key named ID). Unset dates reach the database as NULL through DateOrNull.
			return new Parameter[] { Key, Param("Name", Template.Name), Param("DeleteDays", Template.DeleteDays), Param("BadFilename", Template.BadFilename),
				Param("CreationLow", DateOrNull(Template.CreationLow)), Param("CreationHigh", DateOrNull(Template.CreationHigh)), Param("ModifiedLow", DateOrNull(Template.ModifiedLow)),
				Param("ModifiedHigh", DateOrNull(Template.ModifiedHigh)), Param("SizeLow", Template.SizeLow), Param("SizeHigh", Template.SizeHigh), Param("TextInside", Template.TextInside),
				Param("BadTextInside", Template.BadTextInside), Param("AlertSettings", Template.AlertSettings), Param("AlertFiles", Template.AlertFiles) };
		}

		/// <summary>
		/// TemplateID is the SQL of the rows' template: LAST_INSERT_ID() or @TemplateID (the template's ID).
		/// </summary>
		private void AddTemplateLists(ArrayList sql, string TemplateID, ScanTemplate Template)
		{
			// Null lists are skipped. TemplateID is pasted into the SQL text rather than bound, so
			// it must be one of the two SQL forms named above.
			if (Template.Headers != null)
				foreach (string header in Template.Headers)
					sql.Add(Statement("INSERT INTO FS_TemplateHeaders (TemplateID, Header) VALUES (" + TemplateID + ", @Header)", Param("TemplateID", Template.ID), Param("Header", header)));
			if (Template.Filenames != null)
				foreach (string filename in Template.Filenames)
					sql.Add(Statement("INSERT INTO FS_TemplateFilenames (TemplateID, Filename) VALUES (" + TemplateID + ", @Filename)", Param("TemplateID", Template.ID), Param("Filename", filename)));
			if (Template.Locations != null)
				foreach (ScanLocation location in Template.Locations)
					sql.Add(Statement("INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) VALUES (" + TemplateID + ", @Location, @IsRecursive)", Param("TemplateID", Template.ID), Param("Location", location.Location), Param("IsRecursive", location.Recursive)));
		}

		internal void DeleteTemplate(long TemplateID)
		{
			// The list rows are removed before the template row, all in one batch.
			ExecuteStatements(new ArrayList(new object[] {
				Statement("DELETE FROM FS_TemplateHeaders WHERE TemplateID = @ID", Param("ID", TemplateID)),
				Statement("DELETE FROM FS_TemplateFilenames WHERE TemplateID = @ID", Param("ID", TemplateID)),
				Statement("DELETE FROM FS_TemplateLocations WHERE TemplateID = @ID", Param("ID", TemplateID)),
				Statement("DELETE FROM FS_Templates WHERE ID = @ID", Param("ID", TemplateID)) }));
		}

		private static object DateOrNull(DateTime Value)
		{
			// DateTime.MinValue means no date, as it does in GetFilter, and becomes a database
			// NULL; any other value is passed unchanged.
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
			// DeleteDays is copied from the template when the scan is queued, so a later change to
			// the template's retention leaves this scan as it was. LoadScans reads the value back
			// into the scan's own template copy.
			sql.Add(Statement("INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) VALUES (@SiteID, @ScannerID, @TemplateID, @RecurrenceTypeID, @ScheduledTime, @DeleteResults, @DeleteDays)",
				Param("SiteID", NewScan.SiteID), Param("ScannerID", NewScan.ScannerID), Param("TemplateID", NewScan.Details.ID), Param("RecurrenceTypeID", (int)NewScan.RecurrenceType),
				Param("ScheduledTime", NewScan.ScheduledTime), Param("DeleteResults", NewScan.DeleteResults), Param("DeleteDays", NewScan.Details.DeleteDays)));
			// Member rows take LAST_INSERT_ID() as their ScanID because the scan's ID exists only
			// once the INSERT above has run. With no members, only the scan row is written.
			foreach (ScanMember member in NewScan.Members)
				sql.Add(Statement("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (LAST_INSERT_ID(), @Target, @TargetTypeID)", Param("Target", member.Target), Param("TargetTypeID", member.TargetTypeID)));
			ExecuteStatements(sql);
		}

		/// <summary>
		/// The site's scans keyed by ID.
		/// </summary>
		internal Hashtable GetScans()
		{
			return LoadScans("SELECT * FROM FS_Scans WHERE SiteID = @SiteID", Param("SiteID", iQFileScan.SiteID));
		}

		internal Scan GetScan(long ScanID)
		{
			// IDs are unique, so the loop returns the only scan. The result is null when the scan
			// is missing or loading failed.
			foreach (Scan scan in LoadScans("SELECT * FROM FS_Scans WHERE ID = @ID", Param("ID", ScanID)).Values)
				return scan;
			return null;
		}

		/// <summary>
		/// Each scan gets its own copy of its template, holding the scan's own retention; a scan
		/// whose template was deleted gets an empty one.
		/// </summary>
		private Hashtable LoadScans(string sql, Parameter Key)
		{
			Hashtable scans = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Scans", new Parameter[] { Key });
				foreach (DataRow r in ds.Tables["Scans"].Rows)
				{
					long id = DAL.Utils.GetLong(r["ID"]);
					ScanTemplate details = null;
					// Each scan reloads its template by ID, one query per scan. Scans that share a
					// template therefore get separate objects, and setting one scan's DeleteDays
					// leaves the others alone.
					foreach (ScanTemplate t in LoadTemplates("SELECT * FROM FS_Templates WHERE ID = @ID", Param("ID", DAL.Utils.GetLong(r["TemplateID"]))).Values)
						details = t;
					if (details == null)
						details = new ScanTemplate();
					// The scan's own DeleteDays wins over the template's, and NULL keeps the
					// template's value. For example, a template with 30 and a scan with 7 gives 7,
					// and a scan with NULL gives 30.
					details.DeleteDays = r["DeleteDays"] is DBNull ? details.DeleteDays : DAL.Utils.GetInt(r["DeleteDays"]);

					ArrayList members = new ArrayList();
					FillDataset("SELECT Target, TargetTypeID FROM FS_ScanMembers WHERE ScanID = @ID", ds, "Members", new Parameter[] { Param("ID", id) });
					foreach (DataRow m in ds.Tables["Members"].Rows)
						members.Add(new ScanMember(id, DAL.Utils.GetString(m["Target"]), DAL.Utils.GetLong(m["TargetTypeID"])));
					// Every scan reuses the table name Members in the same DataSet, so its rows
					// are cleared here to keep the next scan from picking up this scan's members.
					ds.Tables["Members"].Clear();

					// RecurrenceTypeID is cast back to DAL.iQDatabase.Recurrence, the reverse of
					// the int cast in SaveScan.
					scans[id] = new Scan(id, DAL.Utils.GetLong(r["SiteID"]), DAL.Utils.GetString(r["ScannerID"]), DAL.Utils.GetDateTime(r["ScheduledTime"]),
						DAL.Utils.GetDateTime(r["StartTime"]), DAL.Utils.GetDateTime(r["EndTime"]), members,
						(DAL.iQDatabase.Recurrence)DAL.Utils.GetInt(r["RecurrenceTypeID"]), details, DAL.Utils.GetBool(r["DeleteResults"]));
				}
			}
			catch (Exception ex)
			{
				// As in LoadTemplates, a failure leaves the scans read so far in the result.
				Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			return scans;
		}

		internal void DeleteScan(long ScanID)
		{
			// Results, members and failure rows are deleted before the FS_Scans row, all in one
			// batch. The scan's template is left in place.
			ExecuteStatements(new ArrayList(new object[] {
				Statement("DELETE FROM FS_Results WHERE ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM FS_ScanMembers WHERE ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM IQ_ScanFailures WHERE PluginID = 2 AND ScanID = @ID", Param("ID", ScanID)),
				Statement("DELETE FROM FS_Scans WHERE ID = @ID", Param("ID", ScanID)) }));
		}

		/// <summary>
		/// A DeleteDays of -1 keeps the scan from the service's clean-up.
		/// </summary>
		internal void KeepScan(long ScanID)
		{
			ExecuteNonQuery("UPDATE FS_Scans SET DeleteDays = -1 WHERE ID = @ID", new Parameter[] { Param("ID", ScanID) });
		}

		/// <summary>
		/// Null while the scan has no outcome.
		/// </summary>
		internal string GetScanOutcome(long ScanID)
		{
			object outcome = GetValue("SELECT Outcome FROM FS_Scans WHERE ID = @ID", new Parameter[] { Param("ID", ScanID) });
			// Both null and DBNull from GetValue become null, so a missing scan and a scan with no
			// outcome yet look the same to the caller.
			return outcome == null || outcome is DBNull ? null : outcome.ToString();
		}

		internal string GetScanTemplateName(long ScanID)
		{
			// The inner join gives null once the scan's template is deleted, although LoadScans
			// still returns a scan with an empty template in that case.
			object name = GetValue("SELECT t.Name FROM FS_Scans s INNER JOIN FS_Templates t ON t.ID = s.TemplateID WHERE s.ID = @ID", new Parameter[] { Param("ID", ScanID) });
			return name == null || name is DBNull ? null : name.ToString();
		}

		/// <summary>
		/// The earliest start and the latest end of the scans.
		/// </summary>
		internal void GetResultTimes(long[] ScanIDs, out DateTime Low, out DateTime High)
		{
			DataSet ds = new DataSet();
			// MIN and MAX return one row even when no scan matches, and that row then holds
			// database NULLs for both values.
			FillDataset("SELECT MIN(StartTime) AS Low, MAX(EndTime) AS High FROM FS_Scans WHERE ID IN (" + IDList(ScanIDs) + ")", ds, "Times", IDParameters(ScanIDs));
			// DateTime.MinValue is the answer when the query returns no row.
			Low = High = DateTime.MinValue;
			if (ds.Tables["Times"].Rows.Count > 0)
			{
				Low = DAL.Utils.GetDateTime(ds.Tables["Times"].Rows[0]["Low"]);
				High = DAL.Utils.GetDateTime(ds.Tables["Times"].Rows[0]["High"]);
			}
		}

		/// <summary>
		/// The names of the scans' parameters (IDParameters), one for each ID.
		/// </summary>
		private static string IDList(long[] IDs)
		{
			string[] ids = new string[IDs.Length];
			for (int i = 0; i < IDs.Length; i++)
				ids[i] = "@ScanID" + i;
			// For IDs {5, 9} this gives "@ScanID0, @ScanID1", and IDParameters binds ScanID0 = 5
			// and ScanID1 = 9. An empty array gives "-1" so that the SQL never holds an empty IN
			// list.
			return IDs.Length == 0 ? "-1" : string.Join(", ", ids);
		}

		/// <summary>
		/// A parameter for each of the IDs that IDList names, then the others.
		/// </summary>
		private static Parameter[] IDParameters(long[] IDs, params Parameter[] Others)
		{
			Parameter[] parameters = new Parameter[IDs.Length + Others.Length];
			for (int i = 0; i < IDs.Length; i++)
				parameters[i] = Param("ScanID" + i, IDs[i]);
			// The Others parameters follow the IDs. For example, two IDs and one extra parameter
			// give an array of three, with the extra one at index 2.
			Others.CopyTo(parameters, IDs.Length);
			return parameters;
		}
		#endregion

		#region Results
		/// <summary>
		/// The inner joins drop results whose machine or path row is missing. File name and text
		/// are left joins, so a result without a file name (a failed search, see GetScanErrors)
		/// survives the join, and GetFilter's FileNameID test then removes it.
		/// </summary>
		private const string RESULTS_FROM = " FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID INNER JOIN FS_ResultPaths p ON p.ID = r.PathID LEFT JOIN FS_ResultFileNames f ON f.ID = r.FileNameID LEFT JOIN FS_ResultTextInside x ON x.ID = r.TextInsideID ";

		/// <summary>
		/// The report's filter as SQL conditions, built once and kept in the parameters.
		/// </summary>
		private string GetFilter(ref ReportParams Params)
		{
			// The first call builds the filter and stores it in Params.SQLFilter, and later calls
			// return it unchanged. Changing other fields of Params afterwards has no effect until
			// SQLFilter is set back to null. The ref parameter carries the stored filter back to
			// the caller.
			if (Params.SQLFilter != null)
				return Params.SQLFilter;

			// The filter always starts with WHERE so that callers can append " AND ..."
			// conditions. For one scan with BadFileNames set and SizeLow 1024 it becomes " WHERE
			// r.FileNameID IS NOT NULL AND r.ScanID IN (@ScanID0) AND (p.BadWord = 'Y' OR
			// f.BadWord = 'Y') AND r.FileSize >= @SizeLow".
			string filter = " WHERE r.FileNameID IS NOT NULL AND r.ScanID IN (" + IDList(Params.ScanIDs) + ")";
			if (Params.BadFileNames)
				filter += " AND (p.BadWord = 'Y' OR f.BadWord = 'Y')";
			if (Params.Filename != null)
				filter += " AND f.FileName LIKE @Filename";
			// DateTime.MinValue and -1 mean no bound. Each other value adds its own condition, and
			// bounds include their endpoints.
			if (Params.CreationLow != DateTime.MinValue)
				filter += " AND r.CreationDate >= @CreationLow";
			if (Params.CreationHigh != DateTime.MinValue)
				filter += " AND r.CreationDate <= @CreationHigh";
			if (Params.ModifiedLow != DateTime.MinValue)
				filter += " AND r.ModifiedDate >= @ModifiedLow";
			if (Params.ModifiedHigh != DateTime.MinValue)
				filter += " AND r.ModifiedDate <= @ModifiedHigh";
			if (Params.SizeLow != -1)
				filter += " AND r.FileSize >= @SizeLow";
			if (Params.SizeHigh != -1)
				filter += " AND r.FileSize <= @SizeHigh";
			// Filename and MachineName match anywhere in the text, because FilterParameters wraps
			// them in %.
			if (Params.MachineName != null)
				filter += " AND m.Target LIKE @MachineName";
			if (Params.MachineID != -1)
				filter += " AND r.MachineID = @MachineID";

			Params.SQLFilter = filter;
			return filter;
		}

		/// <summary>
		/// The values of the filter's conditions, and Low (from which deletions are shown); a
		/// value whose condition the filter leaves out goes unused.
		/// </summary>
		private static Parameter[] FilterParameters(ReportParams Params, DateTime Low)
		{
			// Every value is bound on every call, whether or not the filter names it. The ScanID
			// parameters come first, and a null Filename or MachineName becomes "%%".
			return IDParameters(Params.ScanIDs, Param("Filename", "%" + Params.Filename + "%"), Param("CreationLow", Params.CreationLow), Param("CreationHigh", Params.CreationHigh),
				Param("ModifiedLow", Params.ModifiedLow), Param("ModifiedHigh", Params.ModifiedHigh), Param("SizeLow", Params.SizeLow), Param("SizeHigh", Params.SizeHigh),
				Param("MachineName", "%" + Params.MachineName + "%"), Param("MachineID", Params.MachineID), Param("Low", Low));
		}

		/// <summary>
		/// Files found (read without error) by the scan and their total size.
		/// </summary>
		internal void GetResultTotals(long ScanID, out long Files, out long Bytes)
		{
			ReportParams all = new ReportParams(new long[] { ScanID });
			// Builds report parameters from the scan ID alone and hands them to the filtered
			// overload.
			GetResultTotals(ref all, out Files, out Bytes);
		}

		internal void GetResultTotals(ref ReportParams Params, out long Files, out long Bytes)
		{
			DataSet ds = new DataSet();
			// Only rows with Error 'N' are counted and summed, in addition to the report filter.
			// Low plays no part here, so MinValue is bound for it.
			FillDataset("SELECT COUNT(r.ID) AS Files, SUM(r.FileSize) AS Bytes" + RESULTS_FROM + GetFilter(ref Params) + " AND r.Error = 'N'", ds, "Totals", FilterParameters(Params, DateTime.MinValue));
			// Both totals are zero when the query returns no row.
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
			// Without Summary, this call is the report overload with Hide set to false.
			if (!Summary)
				return GetResults(ref all, false, Low);

			DataSet ds = new DataSet();
			// Unlike in the report overload, error rows are excluded here, so a machine whose
			// searches all failed gets no row.
			FillDataset("SELECT m.Target, COUNT(r.ID) AS NumFiles, SUM(r.FileSize) AS TotalSize" + RESULTS_FROM + GetFilter(ref all) + " AND r.Error = 'N' GROUP BY m.Target ORDER BY m.Target", ds, "Machines", FilterParameters(all, Low));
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
			// Machines counts every filtered row but adds 1 and the file size only for Error 'N'.
			// A machine with only failed reads therefore still appears, with NumFiles 0 and
			// TotalSize 0.
			FillDataset("SELECT m.Target, SUM(CASE WHEN r.Error = 'N' THEN 1 ELSE 0 END) AS NumFiles, SUM(CASE WHEN r.Error = 'N' THEN r.FileSize ELSE 0 END) AS TotalSize" + RESULTS_FROM + filter + " GROUP BY m.Target ORDER BY m.Target", ds, "Machines", FilterParameters(Params, Low));
			// With Hide, the condition " AND 1 = 0" returns no rows but keeps the columns, so
			// FilesTable and the relation below still exist. DeletedDate is shown only when it
			// falls on or after Low, so a file deleted before Low shows NULL.
			FillDataset("SELECT m.Target, p.Path, f.FileName AS Filename, '' AS Type, r.CreationDate, r.ModifiedDate, r.FileSize, x.TextInside AS Text, r.Error, " +
				"CASE WHEN r.DeletedDate >= @Low THEN r.DeletedDate ELSE NULL END AS DeletedDate, r.ID AS Counter" + RESULTS_FROM + filter + (Hide ? " AND 1 = 0" : "") + " ORDER BY m.Target, p.Path, f.FileName", ds, "FilesTable", FilterParameters(Params, Low));

			// The type is the file's extension.
			ds.Tables["FilesTable"].Columns["Type"].ReadOnly = false;
			// For example, "report.final.docx" gives "DOCX", and a name without an extension gives
			// an empty string.
			foreach (DataRow row in ds.Tables["FilesTable"].Rows)
				row["Type"] = System.IO.Path.GetExtension(DAL.Utils.GetString(row["Filename"])).TrimStart('.').ToUpper();

			// Both queries use the same filter, so every Target in FilesTable has a row in
			// Machines, and GROUP BY makes the Target values in Machines unique; the relation's
			// constraints need both.
			ds.Relations.Add("Files", ds.Tables["Machines"].Columns["Target"], ds.Tables["FilesTable"].Columns["Target"]);
			return ds;
		}

		/// <summary>
		/// Machines the scan could not search ("Unsuccessful": Target, Error).
		/// </summary>
		internal DataSet GetScanErrors(long ScanID)
		{
			DataSet ds = new DataSet();
			// A result row without a file name records a failed search of a machine, and its path
			// text is returned as the error.
			FillDataset("SELECT m.Target, p.Path AS Error FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID INNER JOIN FS_ResultPaths p ON p.ID = r.PathID WHERE r.ScanID = @ID AND r.FileNameID IS NULL ORDER BY m.Target", ds, "Unsuccessful", new Parameter[] { Param("ID", ScanID) });
			return ds;
		}

		/// <summary>
		/// Targets the scan could not reach, with their error (scan failures of plug-in 2).
		/// </summary>
		internal Hashtable GetScanIPFailures(long ScanID)
		{
			Hashtable failures = new Hashtable();
			DataSet ds = new DataSet();
			// The table is keyed by target, so a target listed twice keeps the last error read.
			FillDataset("SELECT Target, ScanError FROM IQ_ScanFailures WHERE PluginID = 2 AND ScanID = @ID", ds, "Failures", new Parameter[] { Param("ID", ScanID) });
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
			// There is no FileNameID test here, so machines with only failed searches are included
			// too.
			FillDataset("SELECT DISTINCT m.ID, m.Target FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID IN (" + IDList(ScanIDs) + ")", ds, "Machines", IDParameters(ScanIDs));
			foreach (DataRow r in ds.Tables["Machines"].Rows)
				machines[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["Target"]);
			return machines;
		}

		/// <summary>
		/// Records a copy or move of a found file.
		/// </summary>
		internal void RecordFileOperation(string Target, string Path, string FileName, string Operation)
		{
			// INSERT ... SELECT looks up the IDs of the machine (upper-cased, within the current
			// site), the path and the file name. If any of them is not found, nothing is inserted
			// and no error is raised. The date is the local time, and the user is the current
			// user's name from Environment.
			ExecuteNonQuery("INSERT INTO FS_FileAudit (MachineID, PathID, FileNameID, Operation, OperationDate, OperationUser) SELECT m.ID, p.ID, f.ID, @Operation, @OperationDate, @OperationUser FROM NS_Machines m, FS_ResultPaths p, FS_ResultFileNames f WHERE m.Target = @Target AND m.SiteID = @SiteID AND p.Path = @Path AND f.FileName = @FileName",
				new Parameter[] { Param("Operation", Operation), Param("OperationDate", DateTime.Now), Param("OperationUser", Environment.UserName), Param("Target", Target.ToUpper()),
				Param("SiteID", iQFileScan.SiteID), Param("Path", Path), Param("FileName", FileName) });
		}
		#endregion

		#region Bad word classification
		/// <summary>
		/// {0} takes IDList's output, and the trailing AND takes the caller's condition. Only
		/// error-free results count, and a NULL BadWord marks a name that is not yet classified.
		/// </summary>
		private const string UNCLASSIFIED_FROM = " FROM FS_Results r INNER JOIN FS_ResultPaths p ON p.ID = r.PathID INNER JOIN FS_ResultFileNames f ON f.ID = r.FileNameID WHERE r.ScanID IN ({0}) AND r.Error = 'N' AND ";

		/// <summary>
		/// The folder and file names of the report's scans that are not yet classified.
		/// </summary>
		internal void GetNumberOfBadWordsToClassify(ReportParams Params, out long Folders, out long Files)
		{
			string from = string.Format(UNCLASSIFIED_FROM, IDList(Params.ScanIDs));
			// DISTINCT counts each folder or file name once, however many results share it; a
			// folder holding 40 found files counts as 1. Only the ScanIDs of Params are used, not
			// its filter.
			Folders = DAL.Utils.GetLong(GetValue("SELECT COUNT(DISTINCT p.ID)" + from + "p.BadWord IS NULL", IDParameters(Params.ScanIDs)));
			Files = DAL.Utils.GetLong(GetValue("SELECT COUNT(DISTINCT f.ID)" + from + "f.BadWord IS NULL", IDParameters(Params.ScanIDs)));
		}

		internal void GetBadWordsToClassify(ReportParams Params, out Hashtable Folders, out Hashtable Files)
		{
			string from = string.Format(UNCLASSIFIED_FROM, IDList(Params.ScanIDs));
			Folders = new Hashtable();
			Files = new Hashtable();
			DataSet ds = new DataSet();
			// Each table is keyed by the row's long ID in FS_ResultPaths or FS_ResultFileNames,
			// which are the IDs ClassifyBadWords expects back.
			FillDataset("SELECT DISTINCT p.ID, p.Path" + from + "p.BadWord IS NULL", ds, "Folders", IDParameters(Params.ScanIDs));
			foreach (DataRow r in ds.Tables["Folders"].Rows)
				Folders[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["Path"]);
			FillDataset("SELECT DISTINCT f.ID, f.FileName" + from + "f.BadWord IS NULL", ds, "Files", IDParameters(Params.ScanIDs));
			foreach (DataRow r in ds.Tables["Files"].Rows)
				Files[DAL.Utils.GetLong(r["ID"])] = DAL.Utils.GetString(r["FileName"]);
		}

		/// <summary>
		/// Stores whether each folder and file name (by ID) holds a bad word.
		/// </summary>
		internal void ClassifyBadWords(Hashtable Folders, Hashtable Files)
		{
			ArrayList sql = new ArrayList();
			// Keys must be boxed longs and values boxed bools, or a cast fails before any
			// statement runs. All updates go in one batch, and when both tables are empty nothing
			// is executed.
			foreach (long id in Folders.Keys)
				sql.Add(Statement("UPDATE FS_ResultPaths SET BadWord = @BadWord WHERE ID = @ID", Param("BadWord", (bool)Folders[id]), Param("ID", id)));
			foreach (long id in Files.Keys)
				sql.Add(Statement("UPDATE FS_ResultFileNames SET BadWord = @BadWord WHERE ID = @ID", Param("BadWord", (bool)Files[id]), Param("ID", id)));
			if (sql.Count > 0)
				ExecuteStatements(sql);
		}
		#endregion

		#region Site: machines, groups, credentials, servers, settings
		internal Hashtable GetMachines()
		{
			return LoadMachines("SELECT * FROM NS_Machines WHERE SiteID = @SiteID ORDER BY Target", Param("SiteID", iQFileScan.SiteID));
		}

		internal Machine GetMachine(string Target)
		{
			// Targets are matched upper-cased, as in RecordFileOperation.
			foreach (Machine m in LoadMachines("SELECT * FROM NS_Machines WHERE SiteID = @SiteID AND Target = @Target", Param("SiteID", iQFileScan.SiteID), Param("Target", Target.ToUpper())).Values)
				return m;
			return null;
		}

		internal Machine GetMachine(long ID)
		{
			// The lookup is still limited to the current site, so a machine of another site gives
			// null.
			foreach (Machine m in LoadMachines("SELECT * FROM NS_Machines WHERE SiteID = @SiteID AND ID = @ID", Param("SiteID", iQFileScan.SiteID), Param("ID", ID)).Values)
				return m;
			return null;
		}

		/// <summary>
		/// Machines are keyed by ID. Errors are traced, and the machines read so far are returned.
		/// </summary>
		private Hashtable LoadMachines(string sql, params Parameter[] Parameters)
		{
			Hashtable machines = new Hashtable();
			try
			{
				DataSet ds = new DataSet();
				FillDataset(sql, ds, "Machines", Parameters);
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
				FillDataset("SELECT ID, Name FROM NS_Groups WHERE SiteID = @SiteID ORDER BY Name", ds, "Groups", new Parameter[] { Param("SiteID", iQFileScan.SiteID) });
				// Groups are keyed by ID.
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
			// There is no try/catch here, unlike for machines and groups, so a failure in the
			// query or in Encryption.Decrypt reaches the caller.
			Hashtable credentials = new Hashtable();
			DataSet ds = new DataSet();
			FillDataset("SELECT * FROM IQ_Credentials WHERE SiteID = @SiteID", ds, "Credentials", new Parameter[] { Param("SiteID", iQFileScan.SiteID) });
			// Targets that differ only in case share one key, and the last row read wins.
			foreach (DataRow r in ds.Tables["Credentials"].Rows)
				credentials[DAL.Utils.GetString(r["Target"]).ToUpper()] = new Credentials(DAL.Utils.GetString(r["Target"]), DAL.Utils.GetLong(r["TargetTypeID"]),
					DAL.Utils.GetString(r["Domain"]), DAL.Utils.GetString(r["Username"]), Encryption.Decrypt(DAL.Utils.GetString(r["Passwd"])));
			return credentials;
		}

		internal bool HasDefaultCredentials()
		{
			// Only the exact target 'DEFAULT' counts, which is the key GetCredentials uses for it.
			return DAL.Utils.GetLong(GetValue("SELECT COUNT(Target) FROM IQ_Credentials WHERE SiteID = @SiteID AND Target = 'DEFAULT'", new Parameter[] { Param("SiteID", iQFileScan.SiteID) })) > 0;
		}

		/// <summary>
		/// The servers of the current site: alias keyed by ScannerID.
		/// </summary>
		internal Hashtable GetServers()
		{
			Hashtable servers = new Hashtable();
			DataSet ds = new DataSet();
			// Servers are linked to sites through IQ_ServerSites, so only servers linked to the
			// current site are returned.
			FillDataset("SELECT s.ScannerID, s.ServerAlias FROM IQ_Servers s, IQ_ServerSites c WHERE c.SiteID = @SiteID AND c.ScannerID = s.ScannerID", ds, "Servers", new Parameter[] { Param("SiteID", iQFileScan.SiteID) });
			foreach (DataRow r in ds.Tables["Servers"].Rows)
				servers[DAL.Utils.GetString(r["ScannerID"])] = DAL.Utils.GetString(r["ServerAlias"]);
			return servers;
		}

		/// <summary>
		/// Alerts can be mailed once the site has a mail server and a recipient.
		/// </summary>
		internal bool EmailSettingsConfigured()
		{
			// Both settings must exist with a non-empty value. The && skips the recipient query
			// when no mail server is set.
			return DAL.Utils.GetLong(GetValue("SELECT COUNT(*) FROM NS_Settings WHERE SiteID = @SiteID AND ParamKey = 'EMAIL_SERVER' AND ParamValue <> ''", new Parameter[] { Param("SiteID", iQFileScan.SiteID) })) > 0
				&& DAL.Utils.GetLong(GetValue("SELECT COUNT(*) FROM NS_Settings WHERE SiteID = @SiteID AND ParamKey = 'EMAIL_RECIPIENT' AND ParamValue <> ''", new Parameter[] { Param("SiteID", iQFileScan.SiteID) })) > 0;
		}
		#endregion
	}
}
