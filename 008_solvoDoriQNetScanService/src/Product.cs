using System.ServiceProcess;
namespace solvoDor.iQNetScanService
{
	/// <summary>
	/// Product defines the product specific details
	/// </summary>
	public class Product
	{
		// internal definitions
		internal const string	SERVICE_NAME 		= "iQNetScan";
		internal const string	SERVICE_DESCRIPTION= "iQNetScan is a network software auditing tool that provides detailed PC inventory information";
		internal const bool		SERVICE_INTERACT_DESKTOP= false;
		/// <summary>
		/// The service is started as soon as installation completes and on every boot afterwards.
		/// </summary>
		internal const bool		SERVICE_START_ON_INSTALL = true;
		internal const ServiceStartMode	SERVICE_START_TYPE = ServiceStartMode.Automatic;
		/// <summary>
		/// Both are null, so this class names no account for the service to run under.
		/// </summary>
		internal const string	SERVICE_USERNAME 	= null;
		internal const string	SERVICE_PASSWORD 	= null;
		internal const string	REGISTRY_KEY 		= "Software\\solvoDor\\iQNetScan";
		internal const string	LOG_NAME			= "iQNetScan Service";

		/// <summary>
		/// This port is used when no listening port is configured.
		/// </summary>
		internal const int DEFAULT_LISTENER_PORT=21211;
		
		private Product()
		{
			// hide the constructor so that this class cannot be instantiated
		}
	}
}
