/*
 * Builds an HTML scan report from a template and emails it to a site's configured recipients.
 * SendEmail first calls Reset, which loads that site's mail settings into one static Mail
 * instance; when Reset returns false, nothing is sent. If the template file is missing,
 * ExtractTemplate writes each entry of a resource file into a Templates folder. SendEmail then
 * reads the template and replaces each <iQ>…</iQ> placeholder with scan details, locations, file
 * types or names, filters, findings and colours. Failures are logged through Trace and swallowed
 * inside SendEmail, so callers never see an exception or a result.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;

using iQNetScan.DAL;


namespace solvoDor.Service.iQFileScan
{
    public class EmailAlert
    {
        /// <summary>
        /// Single mailer shared by all calls. Reset sets its sender, recipients, server, port and
        /// credentials, and SendEmail then sets Subject and Body, so Reset must run before each
        /// send.
        /// </summary>
        private static Mail mailer = new Mail();
        /// <summary>
        /// Directory of the executing assembly. The template, the Templates folder and
        /// FSTemplates.res are all resolved against it, not against the process working directory.
        /// </summary>
        static private readonly string m_currentPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        #region Email Colours
        /// <summary>
        /// Colours are read once, when the type initialises, and prefixed with '#'. A configured
        /// value of 112233 becomes "#112233", and the literal is used when the key is absent.
        /// </summary>
        static private readonly string HTML_COLOUR_DARK = "#" + solvoDor.Config.GetValue("ColourDark", "8C9CC8");
        static private readonly string HTML_COLOUR_MEDIUM = "#" + solvoDor.Config.GetValue("ColourMedium", "CDDDF5");
        static private readonly string HTML_COLOUR_LIGHT = "#" + solvoDor.Config.GetValue("ColourLight", "DFEDF2");
        #endregion

        /*---------------------------------------------------------------------
        EmailAlert.Reset() - Static

        DESCRIPTION:
               Loads the mail settings of the site into the mailer

        PARAMS:
                [long] SiteID
        RETURNS:
                true if email alerts are enabled and configured
                false otherwise
        ---------------------------------------------------------------------*/
        static public bool Reset(long SiteID)
        {
            // Sender address is set again on every reset, whatever the site settings hold.
            mailer.From = "iQFileScan <filescan@alerts.example>";

            Hashtable htSettings = iQFileScanServer.m_db.GetSettings(SiteID);

            bool bEmailAlerts = false;
            // A missing EMAIL_ALERTS entry leaves alerts disabled.
            if (htSettings["EMAIL_ALERTS"] != null)
            {
                bEmailAlerts = Utils.GetBool(htSettings["EMAIL_ALERTS"]);
            }

            if (!bEmailAlerts)
            {
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "[iQFileScan] Email Alerts and Notifications have been disabled");
                return false;
            }

            // Recipients are cleared first so that addresses from an earlier site's reset do not
            // build up on the shared mailer.
            mailer.To = "";
            // The entry is cast directly, so a missing key yields null and Count throws. When
            // called from SendEmail, that exception is logged by its outer catch.
            ArrayList arEmail = (ArrayList)htSettings["EMAIL_RECIPIENT"];
            if (arEmail.Count == 0) { return false; }

            // Joins recipients with ", ". For example ["a@x", "b@x"] gives "a@x, b@x": the first
            // address is appended bare because To is empty.
            foreach (string strEmail in arEmail)
            {
                if (mailer.To != null && mailer.To.Length > 0)
                {
                    mailer.To += ", " + strEmail;
                }
                else
                {
                    mailer.To += strEmail;
                }
            }

            // Server and port are both required. Returning false here leaves To already filled in
            // on the shared mailer.
            if (htSettings["EMAIL_SERVER"] != null)
            {
                mailer.smtpServer = (string)htSettings["EMAIL_SERVER"];
            }
            else { return false; }

            if (htSettings["EMAIL_PORT"] != null)
            {
                // Convert.ToInt32 throws on a non-numeric value instead of returning false.
                mailer.smtpServerPort = Convert.ToInt32(htSettings["EMAIL_PORT"]);
            }
            else { return false; }

            // User name and password are optional; when absent they are cleared on the shared
            // mailer.
            if (htSettings["EMAIL_USER"] != null)
            {
                mailer.smtpUsername = (string)htSettings["EMAIL_USER"];
            }
            else { mailer.smtpUsername = ""; }

            if (htSettings["EMAIL_PASSWORD"] != null)
            {
                // The stored password is decrypted before it is handed to the mailer.
                mailer.smtpPassword = solvoDor.Encryption.Decrypt((string)htSettings["EMAIL_PASSWORD"]);
            }
            else { mailer.smtpPassword = ""; }

            // Reached only when alerts are enabled, at least one recipient exists, and both server
            // and port are present.
            return true;
        }

        /*---------------------------------------------------------------------
        EmailAlert.SendEmail()

        DESCRIPTION:
                Builds the scan report from the template and emails it
        PARAMS:
                [Scan] scan
        RETURNS:
                None
        ---------------------------------------------------------------------*/
        static internal void SendEmail(Scan scan)
        {
            try
            {
                // Relative template path inside the assembly directory; ExtractTemplate writes
                // into the same Templates folder.
                string strTemplate = System.IO.Path.Combine(m_currentPath, "Templates\\FilescanReport.html");

                // Reset has to come before building the report, because it fills the mailer that
                // Send uses later.
                if (!Reset(scan.SiteID))
                {
                    Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, "[iQFileScan] Email not configured - Unable to send email");
                    return;
                }

                if (!System.IO.File.Exists(strTemplate))
                {
                    Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "[iQFileScan] Email Template not found - Extracting from Resource File");
                    // ExtractTemplate returns true whenever the resource file exists, even if
                    // single files failed to write. The template's existence is therefore checked
                    // again.
                    if (!ExtractTemplate() || !System.IO.File.Exists(strTemplate))
                    {
                        Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, "[iQFileScan] Error finding template file (FilescanReport.html)");
                        return;
                    }
                }

                string strContent;

                try
                {
                    Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "[iQFileScan] Loading Email Template");
                    StreamReader sr = new StreamReader(strTemplate);
                    strContent = sr.ReadToEnd();
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, "[iQFileScan] Error reading template (FilescanReport.html)");
                    Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, ex.Message);
                    return;
                }

                // Key Details
                strContent = strContent.Replace("<iQ>Outcome</iQ>", scan.Outcome);
                // The template name comes from the database, looked up by the scan's ID, not from
                // the Scan object.
                strContent = strContent.Replace("<iQ>ScanTemplate</iQ>", iQFileScanServer.m_db.GetScanTemplateName(scan.ID));
                strContent = strContent.Replace("<iQ>ScheduleTime</iQ>", scan.ScheduledTime.ToString());
                strContent = strContent.Replace("<iQ>StartTime</iQ>", scan.StartTime.ToString());
                strContent = strContent.Replace("<iQ>EndTime</iQ>", scan.EndTime.ToString());

                // Locations scanned
                string strLocations = "<table>";
                // A location named "<WMI>" replaces the whole table with one full-machine row and
                // stops the loop, dropping rows already added. An empty list yields
                // "<table></table>".
                foreach (Scan.locationDetails Location in scan.Locations)
                {
                    if (Location.Name == "<WMI>")
                    {
                        strLocations = "<table><tr><td>Full Machine Scan (All folders on all drives)</td></tr>";
                        break;
                    }
                    else
                    {
                        strLocations += "<tr><td>" + Location.Name;
                        if (Location.Recursive) { strLocations += " - Recursive</td></tr>"; }
                        else { strLocations += "</td></tr>"; }
                    }
                }
                strLocations += "</table>";
                strContent = strContent.Replace("<iQ>ScanLocation</iQ>", strLocations);

                // File name scanned
                string strFilename;
                // Header codes take precedence over file names. Each known code becomes a readable
                // label; an unknown code leaves an empty cell.
                if (scan.Headers.Count > 0)
                {
                    strFilename = "<table>";
                    foreach (string strItem in scan.Headers)
                    {
                        strFilename += "<tr><td>";
                        switch (strItem)
                        {
                            case "JPG": strFilename += "JPG Images"; break;
                            case "PNG": strFilename += "PNG Images"; break;
                            case "GIF": strFilename += "GIF Images"; break;
                            case "ZIP": strFilename += "ZIP Files"; break;
                            case "RAR": strFilename += "RAR Files"; break;
                            case "MPG": strFilename += "MPEG Files"; break;
                            case "AVI": strFilename += "Common Video Files (AVI, DIV, etc)"; break;
                            case "WMV": strFilename += "WMV and WMA Files"; break;
                            case "MP3": strFilename += "MP3 Files"; break;
                            case "EXE": strFilename += "EXE Files"; break;
                        }
                        strFilename += "</td></tr>";
                    }
                    strFilename += "</table>";
                }
                else if (scan.Filenames.Count > 1)
                {
                    // With more than one file name, each one gets its own table row.
                    strFilename = "<table>";
                    foreach (string strItem in scan.Filenames)
                    {
                        strFilename += "<tr><td>" + strItem + "</td></tr>";
                    }
                    strFilename += "</table>";
                }
                else
                {
                    // A single file name is written as plain text, without a table. If Filenames
                    // is empty, this indexer throws and the outer catch logs it, so no email is
                    // sent.
                    strFilename = scan.Filenames[0].ToString();
                }

                strContent = strContent.Replace("<iQ>ScanFileName</iQ>", strFilename);

                // Filters
                string strFilters = "<table>";
                // Each filter adds a row only when it is set: DateTime.MinValue marks an unset
                // date and -1 an unset size. With no filters, the placeholder becomes
                // "<table></table>".
                if (scan.BadFilename)
                {
                    strFilters += "<tr><td>Only files containing bad words within the file name</td></tr>";
                }
                if (scan.CreationHigh != DateTime.MinValue)
                {
                    strFilters += "<tr><td>Only files created before " + scan.CreationHigh + "</td></tr>";
                }
                if (scan.CreationLow != DateTime.MinValue)
                {
                    strFilters += "<tr><td>Only files created after " + scan.CreationLow + "</td></tr>";
                }
                if (scan.ModifiedHigh != DateTime.MinValue)
                {
                    strFilters += "<tr><td>Only files last modified before " + scan.ModifiedHigh + "</td></tr>";
                }
                if (scan.ModifiedLow != DateTime.MinValue)
                {
                    strFilters += "<tr><td>Only files last modified after " + scan.ModifiedLow + "</td></tr>";
                }
                if (scan.SizeLow != -1)
                {
                    strFilters += "<tr><td>Only files larger than " + Utils.ConvertFromBytes(scan.SizeLow, 2) + "</td></tr>";
                }
                if (scan.SizeHigh != -1)
                {
                    strFilters += "<tr><td>Only files smaller than " + Utils.ConvertFromBytes(scan.SizeHigh, 2) + "</td></tr>";
                }
                // Only null counts as unset here, so an empty string still adds a row.
                if (scan.TextInside != null)
                {
                    strFilters += "<tr><td>Only files with '" + scan.TextInside + "' inside them</td></tr>";
                }
                if (scan.BadTextInside)
                {
                    strFilters += "<tr><td>Only files containing bad words inside them</td></tr>";
                }
                strFilters += "</table>";
                strContent = strContent.Replace("<iQ>Filters</iQ>", strFilters);

                // Findings
                DataTable dt = iQFileScanServer.m_db.GetScanSummary(scan.ID);

                // When the summary is null, the TotalFileCount, TotalFileSize and Targets
                // placeholders stay in the body unreplaced.
                if (dt != null)
                {
                    // Compute sums the column over all rows. For example, rows with FileCount 3
                    // and 5 give 8. The size total is then formatted with two decimals by
                    // ConvertFromBytes.
                    long TotalCount = Utils.GetLong(dt.Compute("Sum(FileCount)", ""));
                    strContent = strContent.Replace("<iQ>TotalFileCount</iQ>", TotalCount.ToString());

                    long TotalSize = Utils.GetLong(dt.Compute("Sum(FileSize)", ""));
                    strContent = strContent.Replace("<iQ>TotalFileSize</iQ>", Utils.ConvertFromBytes(TotalSize, 2));

                    // Calculate list of directories
                    string strRow = "";
                    // Builds one row per target: path, file count and formatted size. The rows are
                    // inserted into a table the template already holds.
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        long lSize = Utils.GetLong(row["FileSize"]);
                        strRow += "<tr><td>" + row["Target"] + "</td><td>" + row["FileCount"] + "</td><td>" + Utils.ConvertFromBytes(lSize, 2) + "</td></tr>";
                    }
                    strContent = strContent.Replace("<iQ>Targets</iQ>", strRow);
                }

                // Colour placeholders are independent of the scan, so they are replaced the same
                // way whether or not findings were found.
                strContent = strContent.Replace("<iQ>Colour.Dark</iQ>", HTML_COLOUR_DARK);
                strContent = strContent.Replace("<iQ>Colour.Medium</iQ>", HTML_COLOUR_MEDIUM);
                strContent = strContent.Replace("<iQ>Colour.Light</iQ>", HTML_COLOUR_LIGHT);

                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "[iQFileScan] Sending Email for Scan " + scan.ID + " to " + mailer.To);
                // The subject carries the scheduled time, formatted with the current culture's
                // default DateTime.ToString.
                mailer.Subject = "iQFileScan Scan Report : " + scan.ScheduledTime;
                mailer.Body = strContent;
                mailer.Send();
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "[iQFileScan] Email Sent");
            }
            catch (Exception e)
            {
                // Catches anything thrown by the database, the string building or Send, so a
                // failed email never stops the caller.
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, "[iQFileScan] Error Sending Email");
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, e);
            }
        }

        /*---------------------------------------------------------------------
        EmailAlert.ExtractTemplate() - Private static

        DESCRIPTION:
                Checks the template directory for the templates, extracts them from
                the resource file if they dont exist
        ---------------------------------------------------------------------*/
        static private bool ExtractTemplate()
        {
            // Without the resource file, nothing is extracted and false makes SendEmail give up.
            if (System.IO.File.Exists(System.IO.Path.Combine(m_currentPath, "FSTemplates.res")))
            {
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "Checking for required template files");
                ResourceReader rr = new ResourceReader(System.IO.Path.Combine(m_currentPath, "FSTemplates.res"));

                //Ensure the existance of the directory
                string strDirectory = System.IO.Path.Combine(m_currentPath, "Templates");
                if (!System.IO.Directory.Exists(strDirectory))
                {
                    // The folder is created before any file is written, so File.Create does not
                    // fail on a missing directory.
                    System.IO.Directory.CreateDirectory(strDirectory);
                }

                IDictionaryEnumerator id = rr.GetEnumerator();
                while (id.MoveNext())
                {
                    // Each resource key is used as a file name inside Templates, so every entry in
                    // the resource file is written out, not only the report template.
                    string strFilename = Convert.ToString(id.Key);

                    //Delete the file if it exists
                    if (System.IO.File.Exists(System.IO.Path.Combine(strDirectory, strFilename)))
                    {
                        try
                        {
                            // A failed delete is ignored; File.Create below then overwrites the
                            // file or throws, and that throw is logged.
                            System.IO.File.Delete(System.IO.Path.Combine(strDirectory, strFilename));
                        }
                        catch { /* Do Nothing */ }
                    }

                    try
                    {
                        //Extract the file
                        byte[] bfile = (byte[])id.Value;
                        // The value is cast to a byte array, so an entry of any other type throws.
                        // It is logged, and the loop continues with the next entry.
                        System.IO.Stream outFile = System.IO.File.Create(System.IO.Path.Combine(strDirectory, strFilename));
                        outFile.Write(bfile, 0, bfile.Length);
                        outFile.Close();
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceError, e);
                    }
                }
                rr.Close();
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "Completed check");
                // Returns true whenever the resource file was found, even if some entries could
                // not be written.
                return true;
            }
            else
            {
                Trace.WriteLineIf(iQFileScanServer.m_switchLogging.TraceInfo, "Could not locate iQFileScan Template Resource File");
                return false;
            }
        }
    }
}
