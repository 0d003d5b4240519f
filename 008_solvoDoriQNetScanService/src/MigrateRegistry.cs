/*
 * Copies settings from registry keys under HKLM SOFTWARE\solvoDor into the Config store and
 * removes them from the registry. Migrate opens each source key in turn and calls MigrateValue
 * once per value. A Config entry is written only when it is empty, so existing settings take
 * precedence. Errors are traced through the service's logging switch rather than thrown.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration.Install;
using solvoDor.iQNetScanService;
namespace solvoDor.iQNetScanService
{
	/// <summary>
	/// Moves settings from the legacy registry locations into the configuration store.
	/// </summary>
	public class MigrateRegistry
	{
		private MigrateRegistry()
		{
		}
		/// <summary>
		/// An exception at any step skips all later steps and is traced, and the finally block
		/// closes the key that is open at that point.
		/// </summary>
		internal static void Migrate()
		{
			RegistryKey key=null;

			try
			{
				//------------------------------------------------------------
				// migrate app registry settings
				//------------------------------------------------------------
				key=Registry.LocalMachine.CreateSubKey("SOFTWARE\\solvoDor\\iQNetScan");
				MigrateValue(key, "FirstRun");
				MigrateValue(key, "Listening Port");

				// OpenSubKey returns null when the key is missing; key.GetValue then throws, and
				// the outer catch ends the migration.
				key=Registry.LocalMachine.OpenSubKey("SOFTWARE\\solvoDor", true);
				object val = key.GetValue("Password");
				// When the stored password equals this fixed string, it is blanked first, so
				// MigrateValue copies an empty string instead.
				if(val!=null && val.ToString()=="2C7752B91D45C102B0F95BFF691B6A83")
					key.SetValue("Password", "");
				
				MigrateValue(key, "Password");
				MigrateValue(key, "MaxPing");
				MigrateValue(key, "ColourDark");
				MigrateValue(key, "ColourLight");
				MigrateValue(key, "ColourMedium");
				MigrateValue(key, "ProxyServer");
				MigrateValue(key, "ProxyPort");
				MigrateValue(key, "ProxyUser");
				MigrateValue(key, "ProxyPassword");
				MigrateValue(key, "Log Path");
				if(key!=null) key.Close();

				key=Registry.LocalMachine.OpenSubKey("SOFTWARE\\solvoDor\\License", true);
				MigrateValue(key, "CD-Key");
				MigrateValue(key, "Email");
				// Here the registry value "iQNetScan 6" is stored in Config as "iQNetScan 6.2".
				MigrateValue(key, "iQNetScan 6", "iQNetScan 6.2");

				try
				{
					// If the first delete throws, for example because the tree is already gone,
					// the second delete is skipped.
					Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\solvoDor\\iQNetScanService");
					Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\solvoDor\\iQNetScan 5");
				}
				catch
				{
					//ignore	
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQService.m_switchLogging.TraceError,
					"[SVC] Error migrating service settings : " + ex.Message
					+ "\r\n" + ex.StackTrace);
			}
			finally
			{
				if(key!=null) key.Close();
			}
		}

		private static bool MigrateValue(RegistryKey oldKey, string name)
		{
			return MigrateValue(oldKey, name, name);
		}

		/// <summary>
		/// Returns true when a value was found and deleted, even if Config already held a value and
		/// was left unchanged.
		/// </summary>
		private static bool MigrateValue(RegistryKey oldKey, string oldName, string newName)
		{
			bool success=false;
			try
			{
				if(oldKey==null)
					success = false;
				else
				{
					object value = oldKey.GetValue(oldName);
					if(value==null)
						success = false;
					else
					{
						string newValue=Config.GetValue(newName);
						if(newValue==null || newValue.Length==0) Config.SetValue(newName, value.ToString());

						oldKey.DeleteValue(oldName, false);
						success = true;
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(iQService.m_switchLogging.TraceError,
					"[SVC] Error migrating service settings : " + ex.Message
					+ "\r\n" + ex.StackTrace);
			}
			return success;
		}
	}
}
