using System;

namespace solvoDor.iQFileScan.DataClasses
{
	/// <summary>
	/// What a report shows: the scans, and filters that are unset at DateTime.MinValue, -1 or
	/// null. SQLFilter holds the filter as the database built it; it is cleared when the
	/// filters change.
	/// </summary>
	internal class ReportParams
	{
		internal long[] ScanIDs;
		internal bool BadFileNames = false;
		internal string Filename = null;
		internal DateTime CreationLow = DateTime.MinValue;
		internal DateTime CreationHigh = DateTime.MinValue;
		internal DateTime ModifiedLow = DateTime.MinValue;
		internal DateTime ModifiedHigh = DateTime.MinValue;
		internal long SizeLow = -1;
		internal long SizeHigh = -1;
		internal string MachineName = null;
		internal long MachineID = -1;
		internal string SQLFilter = null;

		internal ReportParams(long[] scanIDs)
		{
			ScanIDs = scanIDs;
		}
	}
}
