/*
 * Alert settings: always, a file-count condition, or a separate DeleteIfNoEmail value.
 */
namespace solvoDor.iQFileScan
{
	public enum AlertSettings
	{
		Always=0,
		FileCountGreater=1,
		FileCountLess=2,
		DeleteIfNoEmail=128
	}
}
