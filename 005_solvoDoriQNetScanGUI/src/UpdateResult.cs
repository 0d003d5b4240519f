namespace solvoDor.iQNetScan
{
	/// <summary>
	/// Results of iQNetScanApplicationDatabase.UpdateScan.
	/// </summary>
	internal class UpdateResult
	{
		internal const int Success = 0;
		internal const int RowAlreadyUpdated = 1;
		internal const int Fail = 2;
	}
}
