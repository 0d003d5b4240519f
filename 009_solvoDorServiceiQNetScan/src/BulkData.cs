/*
 * Unpacks every resource whose key ends in ".sql" from "Demo Data.res", found beside the executing
 * assembly, into that same folder. It then runs two of those scripts, software first and then
 * risks, through the plugin's shared database connection and deletes them. Any exception, such as
 * a missing resource file or script, stops the work and is only written to the trace.
 */
using System;
using System.IO;
using nsoftware.IPWorks;
using solvoDor.obsaVik;
using iQNetScan;
using System.Reflection;
using System.Resources;

namespace solvoDor.Service.iQNetScan
{
    partial class BulkData
    {
        internal BulkData() { }

        internal void MySqlSoftware()
        {
            try
            {
                string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                ResourceReader r = new ResourceReader(Path.Combine(appDir, "Demo Data.res"));
                System.Collections.IDictionaryEnumerator enumerator = r.GetEnumerator();
                while (enumerator.MoveNext())
                    {
                        
                        string fileName = Convert.ToString(enumerator.Key);
                        // The match ignores case, so a key ending in ".SQL" is also unpacked, and
                        // all other resources are skipped.
                        if (fileName.ToLower().EndsWith(".sql"))
                        {
                            byte[] fileContents = (byte[])enumerator.Value;
                            // An existing file of the same name is replaced rather than appended
                            // to.
                            if (File.Exists(Path.Combine(appDir, fileName))) { File.Delete(Path.Combine(appDir, fileName)); }
                            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Unpacking file: " + fileName);
                            Stream fs = File.Create(Path.Combine(appDir, fileName));
                            fs.Write(fileContents, 0, fileContents.Length);
                            fs.Close();
                        }
                    }
                r.Close();

                // Only these two names are executed, so any other unpacked .sql files stay on
                // disk.
                StreamReader sr = new StreamReader(Path.Combine(appDir, "Software.MySql.sql"));
                string sql = sr.ReadToEnd();
                sr.Close();
                iQNetScanServicePlugin.iDB.ExecuteNonQuery(sql);

                sr = new StreamReader(Path.Combine(appDir, "Risks.MySql.sql"));
                sql = sr.ReadToEnd();
                sr.Close();
                iQNetScanServicePlugin.iDB.ExecuteNonQuery(sql);

                // These deletes run only if both scripts were executed without throwing.
                File.Delete(Path.Combine(appDir, "Software.MySql.sql"));
                File.Delete(Path.Combine(appDir, "Risks.MySql.sql"));
            }
            catch (Exception eX) { System.Diagnostics.Trace.WriteLine("Unable to extract software demo data, " + eX); }
        }
    }
}
