/*
 * Reads and writes named values under one fixed per-user registry key, opening or creating that
 * key on every call and always closing it in a finally block. Reads fall back to a default the
 * caller supplies and return text, while writes report success as a bool.
 */
namespace solvoDor.iQNetScan.GUI
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;

    internal class MRUAccess
    {
        private const string BASE_KEY = @"SOFTWARE\solvoDor\iQNetScan\MRU";

        internal MRUAccess()
        {
        }

        /// <summary>
        /// Returns the stored value converted with ToString. If the value is missing, or opening or
        /// reading throws, defaultValue is used instead, and only the exception case is traced.
        /// </summary>
        internal static string GetMRU(string MRUName, object defaultValue)
        {
            object obj2 = null;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\solvoDor\\iQNetScan\\MRU");
                obj2 = key.GetValue(MRUName);
                if (obj2 == null)
                {
                    obj2 = defaultValue;
                }
            }
            catch (Exception exception)
            {
                obj2 = defaultValue;
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exception);
            }
            finally
            {
                if (key != null)
                {
                    try
                    {
                        key.Close();
                    }
                    catch
                    {
                    }
                }
            }
            return obj2.ToString();
        }

        /// <summary>
        /// Returns true only once SetValue has completed. Any exception leaves the result false and
        /// is not logged.
        /// </summary>
        internal static bool SetMRU(string MRUName, object value)
        {
            bool flag = false;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\solvoDor\\iQNetScan\\MRU");
                key.SetValue(MRUName, value);
                flag = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null)
                {
                    try
                    {
                        key.Close();
                    }
                    catch
                    {
                    }
                }
            }
            return flag;
        }
    }
}
