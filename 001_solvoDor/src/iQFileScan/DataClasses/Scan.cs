/*
 * Holds one scan's settings: site, scanner, schedule, member list, recurrence, template and a
 * delete-results flag. The shorter constructor sets these, and the longer one chains to it before
 * adding the ID and the start and end times.
 */
using System;
using System.Collections;
using System.Data.Common;
using static iQNetScan.DAL.iQDatabase;

namespace solvoDor.iQFileScan.DataClasses
{
	internal class Scan
	{
		internal long ID;
		internal long SiteID;
		internal string ScannerID;
		/// <summary>
		/// The caller's list is stored by reference, so later changes to that list show here.
		/// </summary>
		internal ArrayList Members;
		internal DateTime ScheduledTime;
		internal DateTime StartTime;
		internal DateTime EndTime;
		internal Recurrence RecurrenceType;

		internal ScanTemplate Details;
		internal bool DeleteResults;

		/// <summary>
		/// The chained constructor runs first, so SiteID is assigned twice with the same value.
		/// </summary>
		internal Scan(long id, long siteID, string scannerID, DateTime scheduledTime, DateTime startTime, 
			DateTime endTime, ArrayList members, Recurrence recurrence, ScanTemplate details, bool deleteResults) :
			this(siteID, scannerID, scheduledTime, members, recurrence, details, deleteResults)
		{
			ID = id;
			SiteID = siteID;
			StartTime = startTime;
			EndTime = endTime;
		}

		/// <summary>
		/// ID stays 0 and StartTime and EndTime stay DateTime.MinValue when only this constructor
		/// is used.
		/// </summary>
		internal Scan(long siteID, string scannerID, DateTime scheduledTime, 
			ArrayList members, Recurrence recurrence, ScanTemplate details, bool deleteResults)
		{
			SiteID = siteID;
			ScannerID = scannerID;
			ScheduledTime = scheduledTime;
			Members = members;
			RecurrenceType = recurrence;
			Details = details;
			DeleteResults = deleteResults;
		}

	}
}
