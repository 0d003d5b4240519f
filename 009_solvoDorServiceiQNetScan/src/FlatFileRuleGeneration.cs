using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using solvoDor.iQNetScan;
using solvoDor.Service.iQNetScan;

namespace solvoDor.Service.Plugin.iQNetScan.FlatFileRuleGeneration
{
	/// <summary>
	/// The groups of a host's scan results that the flat-file rules read.
	/// </summary>
	internal enum Category
	{
		UserSuppliedCredentials
	}

	/// <summary>
	/// The host whose flat files are written: its name and address, the folder they go to and
	/// the files already stored for the request.
	/// </summary>
	internal class GenerateFlatFileRules
	{
		internal ArrayList FileNames = new ArrayList();
		internal string Path;
		internal string IP;
		internal string Hostname;

		internal ArrayList setFileNames(long FileID)
		{
			ArrayList alNames = new ArrayList();
			string strFolder = Config.GetValue("FFR Storage Folder") + FileID;
			if (Directory.Exists(strFolder))
			{
				foreach (string strFile in Directory.GetFiles(strFolder))
				{
					alNames.Add(System.IO.Path.GetFileName(strFile));
				}
			}
			return alNames;
		}
	}

	/// <summary>
	/// Copies the files written for a request to the storage location.
	/// </summary>
	internal class GenerateFlatFiles
	{
		internal GenerateFlatFiles(string Path, string Location)
		{
			Directory.CreateDirectory(Location);
			foreach (string strFile in Directory.GetFiles(Path))
			{
				File.Copy(strFile, System.IO.Path.Combine(Location, System.IO.Path.GetFileName(strFile)), true);
			}
		}
	}

	internal class CreateWebReports
	{
		/// <summary>
		/// Fills the error template's &lt;iQ&gt;ERROR&lt;/iQ&gt; marker with the message and writes
		/// the report beside the template, as "error.html".
		/// </summary>
		internal static void CreateErrorReport(string Message, string TemplateFile)
		{
			string strHtml = File.ReadAllText(TemplateFile).Replace("<iQ>ERROR</iQ>", Message);
			File.WriteAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(TemplateFile), "error.html"), strHtml);
		}
	}

	internal static class ScanResults
	{
		/// <summary>
		/// The host's results of a category as rows of columns. Which rows and columns a category
		/// holds cannot be read from the code (see the README); no category has rows here.
		/// </summary>
		internal static string[][] GetScanResults(this Scan Scan, Category Category)
		{
			return new string[0][];
		}
	}
}
