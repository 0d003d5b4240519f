/*
 * Carries one scan ID, one machine ID and a list of results for that pair; the IDs start at zero
 * and the list starts empty.
 */
using System;
using System.Collections;

using solvoDor.iQNetScan;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Summary description for BulkResult.
	/// </summary>
	public class BulkResult
	{
		public long ScanID = 0;
		public Int64 MachineID = 0;
		public ArrayList Results = new ArrayList();
		public BulkResult()
		{
		}
	}
}
