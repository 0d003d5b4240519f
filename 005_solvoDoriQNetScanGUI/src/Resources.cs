namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Named values of the application, read from its settings.
	/// </summary>
	internal class Resources
	{
		private Resources()
		{
		}

		/// <summary>
		/// The setting of that name; one not set yet is set to Default.
		/// </summary>
		internal static string GetResource(string Name, string Default)
		{
			return Config.GetValue(Name, Default);
		}
	}
}
