using System;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Client of the update service. The updates are listed in the feed that the setting
	/// "Update Feed" names (a file or web address), one element per update:
	/// &lt;Update Product="..." Version="..." ReleaseTime="..." URL="..." Comment="..."/&gt;.
	/// Without the setting no update is ever found.
	/// </summary>
	internal class SoftwareUpdates
	{
		private SoftwareUpdates()
		{
		}

		/// <summary>
		/// The feed's entry for a product, or null.
		/// </summary>
		private static XmlElement GetUpdate(string Product)
		{
			string strFeed = Config.GetValue("Update Feed");
			if (strFeed == null || strFeed.Length == 0) return null;
			try
			{
				XmlDocument xd = new XmlDocument();
				xd.Load(strFeed);
				foreach (XmlElement update in xd.GetElementsByTagName("Update"))
					if (update.GetAttribute("Product") == Product) return update;
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, "Unable to read the update feed, " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// True when the feed offers a version of the product newer than CurrentVersion.
		/// </summary>
		internal static bool IsUnknownUpdateAvailable(string Product, string CDKey, string CurrentVersion, out string LatestVersion, out string URL, out string Comment)
		{
			LatestVersion = URL = Comment = "";
			XmlElement update = GetUpdate(Product);
			if (update == null) return false;
			LatestVersion = update.GetAttribute("Version");
			URL = update.GetAttribute("URL");
			Comment = update.GetAttribute("Comment");
			return new Version(LatestVersion) > new Version(CurrentVersion);
		}

		/// <summary>
		/// True when the feed offers an update of the product that this user has not been given
		/// before; the version given is remembered.
		/// </summary>
		internal static bool IsUnknownUpdateAvailable(string Product, string Key, out string Version, out string ReleaseTime, out string DownloadPath)
		{
			Version = ReleaseTime = DownloadPath = "";
			XmlElement update = GetUpdate(Product);
			if (update == null) return false;
			Version = update.GetAttribute("Version");
			ReleaseTime = update.GetAttribute("ReleaseTime");
			DownloadPath = update.GetAttribute("URL");
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\solvoDor\\iQNetScan 6.0\\Updates");
			bool bKnown = Version.Equals(regKey.GetValue(Product));
			regKey.SetValue(Product, Version);
			regKey.Close();
			return !bKnown;
		}
	}
}
