using System;

namespace solvoDor.iQFileScan.DataClasses
{
	/// <summary>
	/// A folder a template searches, and whether its subfolders are searched too. "&lt;WMI&gt;"
	/// followed by a location "3" (the drive type) stands for every local disk.
	/// </summary>
	public class ScanLocation
	{
		public string Location;
		public bool Recursive;

		public ScanLocation(string location, bool recursive)
		{
			Location = location;
			Recursive = recursive;
		}
	}
}
