namespace solvoDor.iQNetScan.Interfaces
{
	public class solvoDorDataAccess
	{
		/// <summary>
		/// The points of a scan at which its properties are recorded.
		/// </summary>
		public enum ScanProperties
		{
			Started,
			MID_C,
			Complete_D
		}
	}
}
