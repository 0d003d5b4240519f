/*
 * Reads the scan inventory for the current site from the database and turns the rows into objects
 * for the GUI: machines, credentials, groups and their members, templates and their WMI property
 * IDs, settings, WMI classes and properties, and per-server licence counts. Most readers follow
 * one pattern. They take the inherited m_objLock, build SQL through FormatSQL (adding
 * MainApp.SiteID for site-scoped tables), load the result into a named table with FillDataset, map
 * each DataRow through the DAL.Utils converters, then clear the DataSet. The list readers catch
 * errors and write them to the trace, so callers get an empty or partly filled collection, or
 * null, instead of an exception. Hashlist results are keyed by ID or by a case-normalised name, so
 * a later row with the same key replaces an earlier one.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

using solvoDor;
using solvoDor.Collections;
using solvoDor.iQNetScan.GUI;
using DAL = iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
	internal partial class iQNetScanApplicationDatabase : DAL.iQDatabase
	{
        #region Constants
        const int WMI_USERNAME = 113;
        const int WMI_CPU = 526;
        const int WMI_RAM = 112;
        const int WMI_OPERATING_SYSTEM = 260;
        const int WMI_SERVICE_PACK = 265;
        const int WMI_SERIAL_NUMBER = 18;
        const int WMI_IP_ADDRESS = 209;
        #endregion

        #region About - Licence counts
        /// <summary>
        /// Returns a DataSet whose "Counts" table has one row per server alias and LicensedFor
        /// value, along with how many distinct machines that server's scanner has scanned with
        /// StatusEnumID 0. The method takes no lock. If the query fails, the error is traced and
        /// the DataSet is returned without the Counts table, so callers should check that the table
        /// exists.
        /// </summary>
        internal DataSet GetHelpAboutLicensing()
        {
            DataSet ds = new DataSet();

            try
            {
                // The inner query groups by MachineID and ScannerID, so a machine counts once per
                // scanner however often it was scanned. Example: scanner 7 scans machine 5 three
                // times and machine 6 once; the inner rows are (5,7) and (6,7), so Scanned is 2.
                // The LEFT JOIN keeps servers with no matching scans, and COUNT over the NULL
                // MachineID gives them 0.
                string sql =
                    "SELECT srv.ServerAlias, COUNT(t.MachineID) AS Scanned, srv.LicensedFor " +
                    "FROM IQ_Servers AS srv LEFT JOIN " +
                    "( " +
                    "\tSELECT s.ScannerID, ms.MachineID " +
                    "FROM NS_MachineScans AS ms INNER JOIN NS_Scans AS s ON s.ID = ms.ScanID " +
                    "WHERE ms.StatusEnumID = 0 " +
                    "GROUP BY ms.MachineID, s.ScannerID " +
                    ") AS t ON srv.ScannerID = t.ScannerID " +
                    "GROUP BY srv.ServerAlias, srv.LicensedFor"
                    ;
                FillDataset(sql, ds, "Counts");
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }

            return ds;
        }
        #endregion

        #region Machines
        /// <summary>
        /// Loads one machine by ID, limited to the current site. Returns null when no row matches
        /// or when the query fails before any row is mapped.
        /// </summary>
        internal Machine GetMachine(long ID)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetMachine()");

            Machine m = null;

            // Serialises database access with every other reader here that shares m_objLock.
            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    // The SiteID filter means an ID belonging to another site returns null, even
                    // though the row exists.
                    string sql = FormatSQL("select * from NS_Machines where ID = {0} AND SiteID={1}", 
                        ID, MainApp.SiteID);
                    FillDataset(sql, ds, "Machines");

                    // Only the first matching row is mapped; the break stops the loop after it.
                    foreach (DataRow r in ds.Tables["Machines"].Rows)
                    {
                        m = new Machine();
                        m.ID = DAL.Utils.GetLong(r["ID"]);
                        m.Target = DAL.Utils.GetString(r["Target"]);
                        m.TargetTypeID = DAL.Utils.GetLong(r["TargetTypeID"]);
                        m.LastSeen = DAL.Utils.GetDateTime(r["LastSeen"]);
                        m.Username = DAL.Utils.GetString(r["Username"]);
                        m.CPU = DAL.Utils.GetString(r["CPU"]);
                        m.RAM = DAL.Utils.GetString(r["RAM"]);
                        m.OS = DAL.Utils.GetString(r["OS"]);
                        m.ServicePack = DAL.Utils.GetString(r["ServicePack"]);
                        m.SerialNumber = DAL.Utils.GetString(r["SerialNumber"]);
                        m.IPAddress = DAL.Utils.GetString(r["IPAddress"]);
						// Unlike the list readers, this line has no guard, so any exception here
						// goes to the outer catch and is traced.
						m.Monitor = DAL.Utils.GetBool(r["Monitor"]);
                        break;
                    }

                    // The Machine already holds its converted values, so clearing the DataSet does
                    // not affect the returned object.
                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetMachine()");
                }
            }

            return m;
        }

        /// <summary>
        /// Loads every machine of the current site into a Hashlist keyed by machine ID. Rows arrive
        /// sorted by Target and are inserted in that order. A failure part way through returns the
        /// machines mapped so far.
        /// </summary>
        internal Hashlist GetMachines()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetMachines()");

            Hashlist machines = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Machines WHERE SiteID={0} order by Target",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Machines");

                    foreach (DataRow r in ds.Tables["Machines"].Rows)
                    {
                        Machine m = new Machine();
                        m.ID = DAL.Utils.GetLong(r["ID"]);
                        m.Target = DAL.Utils.GetString(r["Target"]);
                        m.TargetTypeID = DAL.Utils.GetLong(r["TargetTypeID"]);
                        m.LastSeen = DAL.Utils.GetDateTime(r["LastSeen"]);
                        m.Username = DAL.Utils.GetString(r["Username"]);
                        m.CPU = DAL.Utils.GetString(r["CPU"]);
                        m.RAM = DAL.Utils.GetString(r["RAM"]);
                        m.OS = DAL.Utils.GetString(r["OS"]);
                        m.ServicePack = DAL.Utils.GetString(r["ServicePack"]);
                        m.SerialNumber = DAL.Utils.GetString(r["SerialNumber"]);
                        m.IPAddress = DAL.Utils.GetString(r["IPAddress"]);
						// Monitor is read on its own guard, so a missing or unconvertible column
						// leaves Monitor unset instead of aborting the whole list.
						try { m.Monitor = DAL.Utils.GetBool(r["Monitor"]); }
						catch { } // incase of no column

                        // Assigning by indexer means a repeated ID overwrites the earlier entry
                        // instead of throwing.
                        machines[m.ID] = m;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetMachines()");
                }
            }

            return machines;
        }

        /// <summary>
        /// Same mapping as GetMachines, but only rows with Status = 1 are returned. The keying by
        /// ID and the Monitor guard are the same.
        /// </summary>
        internal Hashlist GetSuccessfulMachines()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSuccessfulMachines()");

            Hashlist machines = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Machines WHERE SiteID={0} AND Status = 1 order by Target",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Machines");

                    foreach (DataRow r in ds.Tables["Machines"].Rows)
                    {
                        Machine m = new Machine();
                        m.ID = DAL.Utils.GetLong(r["ID"]);
                        m.Target = DAL.Utils.GetString(r["Target"]);
                        m.TargetTypeID = DAL.Utils.GetLong(r["TargetTypeID"]);
                        m.LastSeen = DAL.Utils.GetDateTime(r["LastSeen"]);
                        m.Username = DAL.Utils.GetString(r["Username"]);
                        m.CPU = DAL.Utils.GetString(r["CPU"]);
                        m.RAM = DAL.Utils.GetString(r["RAM"]);
                        m.OS = DAL.Utils.GetString(r["OS"]);
                        m.ServicePack = DAL.Utils.GetString(r["ServicePack"]);
                        m.SerialNumber = DAL.Utils.GetString(r["SerialNumber"]);
                        m.IPAddress = DAL.Utils.GetString(r["IPAddress"]);
                        try
                        {
                            m.Monitor = DAL.Utils.GetBool(r["Monitor"]);
                        }
                        catch { } // incase of no column

                        machines[m.ID] = m;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSuccessfulMachines()");
                }
            }

            return machines;
        }
        #endregion

        #region Credentials
        /// <summary>
        /// Loads the stored credentials of the current site, keyed by the lower-cased Target.
        /// Callers must lower-case a target before looking it up.
        /// </summary>
        internal Hashlist GetCredentials()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetCredentials()");

            Hashlist creds = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from IQ_Credentials WHERE SiteID={0}",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Credentials");

                    foreach (DataRow r in ds.Tables["Credentials"].Rows)
                    {
                        Credentials cred = new Credentials();
                        cred.Target = DAL.Utils.GetString(r["Target"]);
                        cred.TargetTypeID = DAL.Utils.GetLong(r["TargetTypeID"]);
                        cred.Domain = DAL.Utils.GetString(r["Domain"]);
                        cred.Username = DAL.Utils.GetString(r["Username"]);
                        // The Passwd column is stored encrypted and is decrypted while it is
                        // mapped. If Decrypt throws, the loop stops and only the credentials read
                        // before that row are returned.
                        cred.Password = solvoDor.Encryption.Decrypt(DAL.Utils.GetString(r["Passwd"]));

                        // Lower-casing the key makes the lookup case-insensitive. Two targets that
                        // differ only in case collapse into one entry, and the last row read wins.
                        creds[cred.Target.ToLower()] = cred;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetCredentials()");
                }
            }

            return creds;
        }
        #endregion

        #region Groups
        /// <summary>
        /// Loads the groups of the current site, keyed by group ID and inserted in Name order.
        /// </summary>
        internal Hashlist GetGroups()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetGroups()");

            Hashlist groups = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Groups WHERE SiteID={0} order by Name",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Groups");

                    foreach (DataRow r in ds.Tables["Groups"].Rows)
                    {
                        Group g = new Group();
                        g.ID = DAL.Utils.GetLong(r["ID"]);
                        g.Name = DAL.Utils.GetString(r["Name"]);

                        groups[g.ID] = g;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetGroups()");
                }
            }

            return groups;
        }

        /// <summary>
        /// Same query as GetGroups, but each group is keyed by its upper-cased name, so a name
        /// lookup ignores case. For example, "Servers" is stored under "SERVERS".
        /// </summary>
        internal Hashlist GetGroupsKeyedByName()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetGroups()");

            Hashlist groups = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Groups WHERE SiteID={0} order by Name",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Groups");

                    foreach (DataRow r in ds.Tables["Groups"].Rows)
                    {
                        Group g = new Group();
                        g.ID = DAL.Utils.GetLong(r["ID"]);
                        g.Name = DAL.Utils.GetString(r["Name"]);

                        // If two group names differ only in case, the later row in Name order
                        // replaces the earlier one.
                        groups[g.Name.ToUpper()] = g;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetGroups()");
                }
            }

            return groups;
        }

        /// <summary>
        /// Loads the members of one group, keyed by Target exactly as stored. The GroupID already
        /// picks the group, so no SiteID filter is applied.
        /// </summary>
        internal Hashlist GetGroupMembers(long GroupID)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetGroupMembers()");

            Hashlist members = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_GroupMembers where GroupID = {0} order by Target", GroupID);
                    FillDataset(sql, ds, "GroupMembers");

                    foreach (DataRow r in ds.Tables["GroupMembers"].Rows)
                    {
                        GroupMember gm = new GroupMember();
                        gm.GroupID = DAL.Utils.GetLong(r["GroupID"]);
                        gm.Target = DAL.Utils.GetString(r["Target"]);
                        gm.TargetTypeID = DAL.Utils.GetLong(r["TargetTypeID"]);
                        // A Target that appears twice in the group keeps only the last row read.
                        members[gm.Target] = gm;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetGroupMembers()");
                }
            }

            return members;
        }
        #endregion

        #region Templates
        /// <summary>
        /// Loads all templates keyed by ID. The query has no SiteID filter, so every site sees the
        /// same templates.
        /// </summary>
        internal Hashlist GetTemplates()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetTemplates()");

            Hashlist templates = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = "select * from NS_Templates order by Name";
                    FillDataset(sql, ds, "Templates");

                    foreach (DataRow r in ds.Tables["Templates"].Rows)
                    {
                        Template t = new Template();
                        t.ID = DAL.Utils.GetLong(r["ID"]);
                        t.Name = DAL.Utils.GetString(r["Name"]);

                        templates[t.ID] = t;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetTemplates()");
                }
            }

            return templates;
        }

        /// <summary>
        /// Same query as GetTemplates, but each template is keyed by its upper-cased name, so a
        /// name lookup ignores case.
        /// </summary>
        internal Hashlist GetTemplatesKeyedByName()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetTemplatesKeyedByName()");

            Hashlist templates = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = "select * from NS_Templates order by Name";
                    FillDataset(sql, ds, "Templates");

                    foreach (DataRow r in ds.Tables["Templates"].Rows)
                    {
                        Template t = new Template();
                        t.ID = DAL.Utils.GetLong(r["ID"]);
                        t.Name = DAL.Utils.GetString(r["Name"]);

                        templates[t.Name.ToUpper()] = t;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetTemplatesKeyedByName()");
                }
            }

            return templates;
        }

        /// <summary>
        /// Returns the sorted WMI property IDs that a template collects. TemplateID 0 is handled
        /// separately and returns the default property set instead of reading NS_TemplateMembers.
        /// </summary>
        internal ArrayList GetTemplateMembers(long TemplateID)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetTemplateMembers(" + TemplateID + ")");

            ArrayList members = new ArrayList();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql;

                    // For TemplateID 0, a property is included only when both it and its class
                    // have IsDefault set. Classes with ID 0 or below are left out.
                    if (TemplateID == 0)
                    {
                        sql = FormatSQL("select p.ID as WMIPropertyID from NS_WMIProperties p, NS_WMIClasses c where c.ID = p.WMIClassID and c.IsDefault = {0} and p.IsDefault = {1} and c.ID > 0",
                            true, true);
                    }
                    else
                    {
                        // For any other ID, the list is whatever NS_TemplateMembers holds for that
                        // template. An unknown ID gives an empty list.
                        sql = FormatSQL("select WMIPropertyID from NS_TemplateMembers where TemplateID = {0}", TemplateID);
                    }

                    FillDataset(sql, ds, "Members");

                    foreach (DataRow r in ds.Tables["Members"].Rows)
                    {
                        members.Add(DAL.Utils.GetLong(r["WMIPropertyID"]));
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetTemplateMembers(" + TemplateID + ")");
                }
            }

            // Sorting happens after the lock is released. It works because every element added is
            // a long, so the result is ascending, for example [3, 17, 42].
            members.Sort();
            return members;
        }

        /// <summary>
        /// Returns the sorted IDs of every WMI property whose AlwaysGet column is 'Y', whatever
        /// template is in use. The result does not depend on the site or on any template.
        /// </summary>
        internal ArrayList GetTemplateRequiredMembers()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetTemplateMembers()");

            ArrayList members = new ArrayList();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = "SELECT ID FROM NS_WMIProperties WHERE AlwaysGet = 'Y'";

                    FillDataset(sql, ds, "Members");

                    foreach (DataRow r in ds.Tables["Members"].Rows)
                    {
                        members.Add(DAL.Utils.GetLong(r["ID"]));
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetTemplateMembers()");
                }
            }

            members.Sort();
            return members;
        }
        #endregion

        #region Settings
        /// <summary>
        /// Returns every setting row of the current site as a list, in the order the query returns
        /// them. Keys are not de-duplicated here.
        /// </summary>
        internal ArrayList GetSettings()
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSettings()");

            ArrayList settings = new ArrayList();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Settings WHERE SiteID={0}",
                        MainApp.SiteID);
                    FillDataset(sql, ds, "Settings");

                    foreach (DataRow r in ds.Tables["Settings"].Rows)
                    {
                        Setting s = new Setting();
                        s.ParamKey = DAL.Utils.GetString(r["ParamKey"]);
                        s.ParamValue = DAL.Utils.GetString(r["ParamValue"]);

                        settings.Add(s);
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSettings()");
                }
            }

            return settings;
        }

        /// <summary>
        /// Looks up one setting by ParamKey within the current site. Returns null when there is no
        /// match or the query fails.
        /// </summary>
        internal Setting GetSetting(string Setting)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSettings()");

            Setting s = null;

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql = FormatSQL("select * from NS_Settings where ParamKey={0} AND SiteID={1}", 
                        Setting, MainApp.SiteID);
                    FillDataset(sql, ds, "Settings");

                    // Each matching row replaces s, so if a key is stored more than once, the last
                    // row returned is the result.
                    foreach (DataRow r in ds.Tables["Settings"].Rows)
                    {
                        s = new Setting();

                        s.ParamKey = DAL.Utils.GetString(r["ParamKey"]);
                        s.ParamValue = DAL.Utils.GetString(r["ParamValue"]);
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSettings()");
                }
            }

            return s;
        }

        /// <summary>
        /// True when the current site has at least one credential row whose Target is 'DEFAULT'.
        /// GetValue's result is converted with GetLong and compared with 0. No lock or try block is
        /// used here, so an exception from GetValue reaches the caller.
        /// </summary>
        internal bool HasDefaultCredentials()
        {
            return DAL.Utils.GetLong(
                GetValue(FormatSQL("SELECT COUNT(Target) FROM IQ_Credentials WHERE SiteID = {0} AND Target='DEFAULT'", 
                MainApp.SiteID))) > 0;
        }
        #endregion

        #region Servers
        /// <summary>
        /// True when IQ_ServerSites links the current site to at least one scanner. Like
        /// HasDefaultCredentials, it takes no lock and does not catch exceptions.
        /// </summary>
        internal bool HasServer()
        {
            return DAL.Utils.GetLong(
                GetValue(FormatSQL("SELECT COUNT(ScannerID) FROM IQ_ServerSites WHERE SiteID = {0}",
                MainApp.SiteID))) > 0;
        }
        #endregion

        #region WMI
        /// <summary>
        /// Defaults to leaving out classes with ID 0 or below.
        /// </summary>
        internal Hashlist GetWMIClasses()
        {
            return GetWMIClasses(false);
        }

        /// <summary>
        /// Loads WMI classes keyed by ID, inserted in Name order. IncludeErrorClass decides whether
        /// rows with ID 0 or below are returned. The classes are not filtered by site.
        /// </summary>
        internal Hashlist GetWMIClasses(bool IncludeErrorClass)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetWMIClasses()");

            Hashlist classes = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql;

                    if (IncludeErrorClass)
                    {
                        sql = "select * from NS_WMIClasses order by Name";
                    }
                    else
                    {
                        sql = "select * from NS_WMIClasses where ID > 0 order by Name";
                    }
                    FillDataset(sql, ds, "Classes");

                    foreach (DataRow r in ds.Tables["Classes"].Rows)
                    {
                        WMIClass c = new WMIClass();

                        c.ID = DAL.Utils.GetLong(r["ID"]);
                        c.Name = DAL.Utils.GetString(r["Name"]);
                        // IsDefault is what GetTemplateMembers(0) also checks when it builds the
                        // default property set.
                        c.IsDefault = DAL.Utils.GetBool(r["IsDefault"]);

                        classes[c.ID] = c;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetWMIClasses()");
                }
            }

            return classes;
        }

        internal Hashlist GetWMIProperties()
        {
            return GetWMIProperties(false);
        }

        /// <summary>
        /// Loads WMI properties keyed by ID, ordered by class and then by property name.
        /// IncludeErrorProperty decides whether rows with ID 0 or below are kept.
        /// </summary>
        internal Hashlist GetWMIProperties(bool IncludeErrorProperty)
        {
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetWMIProperties()");

            Hashlist properties = new Hashlist();

            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    string sql;

                    if (IncludeErrorProperty)
                    {
                        sql = "select * from NS_WMIProperties order by WMIClassID, Property";
                    }
                    else
                    {
                        sql = "select * from NS_WMIProperties where ID > 0 order by WMIClassID, Property";
                    }
                    FillDataset(sql, ds, "Properties");

                    foreach (DataRow r in ds.Tables["Properties"].Rows)
                    {
                        WMIProperty p = new WMIProperty();

                        p.ID = DAL.Utils.GetLong(r["ID"]);
                        // WMIClassID links each property to a class from GetWMIClasses. Looking up
                        // that class fails when the class has ID 0 or below and the classes were
                        // loaded without IncludeErrorClass.
                        p.WMIClassID = DAL.Utils.GetLong(r["WMIClassID"]);
                        p.Property = DAL.Utils.GetString(r["Property"]);
                        p.RegKey = DAL.Utils.GetString(r["RegKey"]);
                        p.RegValue = DAL.Utils.GetString(r["RegValue"]);
                        // RegKey, RegValue and Hash are copied as strings without change.
                        p.Hash = DAL.Utils.GetString(r["Hash"]);

                        properties[p.ID] = p;
                    }

                    ds.Clear();
                    ds = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
                }
                finally
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetWMIProperties()");
                }
            }

            return properties;
        }
        #endregion
    }
}
