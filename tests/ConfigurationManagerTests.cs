/*
 * Drives the configuration tool by calling its non-public Main through reflection in the test
 * process, so the exit code comes back directly. A WinForms timer started before the call records
 * the title of any form that opens and closes it, so an error dialog cannot block the test. Each
 * test writes a small XML config to a temp file, runs the tool with path, key and value, and then
 * reads appSettings back with XPath. Run clears m_strDialog on every call, so an assertion on it
 * speaks only about the latest run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace solvoDor.Tests
{
	public class ConfigurationManagerTests
	{
		/// <summary>
		/// Title of the first form the timer found during the latest Run; null means no form
		/// appeared. It is static and rewritten by every Run.
		/// </summary>
		static string m_strDialog;

		/// <summary>
		/// Runs ConfigurationManager's Main in this process. A dialog it shows is read and closed
		/// by a timer, so its title ends up in m_strDialog.
		/// </summary>
		static int Run(params string[] args)
		{
			m_strDialog = null;
			// A Forms timer ticks only while a message loop runs on this thread, such as inside a
			// modal dialog, so the tick fires while the tool waits on the user.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					// Only the first open form is taken per tick; the return ends that tick, and
					// any later form is handled on a later tick.
					m_strDialog = form.Text;
					form.Close();
					return;
				}
			};
			timer.Start();
			try
			{
				// Main is static and non-public, hence the NonPublic flag; its int return is the
				// tool's exit code.
				MethodInfo main = typeof(solvoDor.ConfigurationManager.ConfigurationManager).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
				return (int)main.Invoke(null, new object[] { args });
			}
			finally
			{
				// Disposing stops the timer so it cannot close forms opened by a later test.
				timer.Dispose();
			}
		}

		static string Value(string file, string key)
		{
			XmlDocument xd = new XmlDocument();
			xd.Load(file);
			// Null when no add element has that key, so Value returns null for a key the tool
			// never wrote.
			XmlNode node = xd.SelectSingleNode("configuration/appSettings/add[@key='" + key + "']");
			return node == null ? null : node.Attributes["value"].Value;
		}

		[Fact]
		public void SetsChangesAndEncryptsAppSettings()
		{
			string file = Path.GetTempFileName();
			try
			{
				// The file starts with a comment inside appSettings and an existing dbType, so the
				// runs must update one entry and add two new ones.
				File.WriteAllText(file, "<?xml version=\"1.0\"?><configuration><appSettings><!-- db --><add key=\"dbType\" value=\"SQLSERVER\" /></appSettings></configuration>");

				Assert.Equal(0, Run(file, "dbType", "MYSQL"));
				Assert.Equal(0, Run(file, "dbParam1", "localhost"));
				Assert.Equal(0, Run(file, "dbParam4", "secret"));

				Assert.Equal("MYSQL", Value(file, "dbType"));
				Assert.Equal("localhost", Value(file, "dbParam1"));
				// dbParam4 must not be stored as given, yet Encryption.Decrypt must turn it back
				// into "secret".
				Assert.NotEqual("secret", Value(file, "dbParam4"));
				Assert.Equal("secret", Encryption.Decrypt(Value(file, "dbParam4")));
				Assert.Null(m_strDialog);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void MissingArgumentOrAppSettingsShowsTheErrorDialog()
		{
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, "<configuration><appSettings /></configuration>");
				// The value argument is missing, which must give exit code 1 and the error dialog.
				Assert.Equal(1, Run(file, "dbType"));
				Assert.Equal("Error setting config values", m_strDialog);

				// Without an appSettings element the run fails the same way and leaves the file
				// text exactly as written.
				File.WriteAllText(file, "<configuration />");
				Assert.Equal(1, Run(file, "dbType", "MYSQL"));
				Assert.Equal("Error setting config values", m_strDialog);
				Assert.Equal("<configuration />", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
