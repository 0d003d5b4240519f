/*
 * Holds fixed identity constants for this service product (name, description, paid status and
 * type); the private constructor stops it from being instantiated.
 */
namespace solvoDor.Service.iQFileScan
{
	public class Product
	{
		internal const string PRODUCT_NAME = "iQFileScan";
		internal const string PRODUCT_DESCRIPTION = "Scans the network for the existance of diffent files and file types.";
		internal const bool PRODUCT_IS_FREE = false;
		internal const string LICENSE_NAME = "iQNetScan 6.2";
		internal enum ProductType
		{
			Service=1,
			Plugin=2,
			Application=3
		}
		internal const ProductType PRODUCT_TYPE = ProductType.Service;

		private Product()
		{
		}

	}
}
