/*
 * Saves edits from the setup screens to the database: license assignments, group standards, risk
 * data, software categories, monitored machines, free text and site-scoped NS_Settings groups.
 * Most methods follow one pattern: under m_objLock they open the shared connection, run their
 * statements in one transaction and commit. On any exception they log it, roll back and return
 * false, and they close the connection in finally. Replace-style methods delete a scoped set of
 * rows and re-insert the given list, so callers pass the complete new set, not only changes. The
 * rest run each statement separately through base.ExecuteNonQuery, without a transaction and,
 * except SetFirstRunSettings, without m_objLock.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Data.Common;
using System.Text;
using System.Diagnostics;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
    internal partial class iQNetScanApplicationDatabase : iQDatabase
    {
        #region Licensing

        /// <summary>
        /// Replaces the set of machines of the current site licensed for SoftwareID. The delete and all inserts
        /// share one transaction, so a failure keeps the old assignments. An empty list clears them
        /// for the site.
        /// </summary>
        internal bool UpdateAssignedLicenses(long SoftwareID, ArrayList Assigned)
        {
            // Becomes true only after every statement ran and Commit returned, so false tells the
            // caller the old assignments were kept.
            bool bRetVal = false;
            // m_objLock serializes use of the shared m_dbConnection, so one method's open,
            // transaction and close cannot interleave with another's.
            lock (m_objLock)
            {
                // Stays null until BeginTransaction succeeds, so the catch block rolls back only a
                // transaction that really began.
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(Assigned.Count + 1);

                    // The NS_Machines subquery limits the delete to the current site's machines,
                    // leaving the same software's assignments at other sites in place; the inserts
                    // use each MachineID as given.
                    SQLs.Add(base.FormatSQL("delete from NS_AssignedLicenses where SoftwareID = {0} and MachineID in (select ID from NS_Machines where SiteID = {1})", SoftwareID, MainApp.SiteID));

                    // Each row gets the entry's own SoftwareID, but the delete covers only the
                    // SoftwareID parameter, so every entry must carry that same ID for the call to
                    // act as a replacement.
                    foreach (AssignedLicense member in Assigned)
                        SQLs.Add(base.FormatSQL("insert into NS_AssignedLicenses(SoftwareID, MachineID) values ({0}, {1})", member.SoftwareID, member.MachineID));

                    // All SQL text is built before the transaction starts, so an exception from
                    // FormatSQL happens while objTrans is still null and no rollback is attempted.
                    objTrans = m_dbConnection.BeginTransaction();
                    // One command object is reused for every statement; only CommandText changes,
                    // and it stays enlisted in objTrans.
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    // Statements run in list order; the delete must come first or it would remove
                    // the rows just inserted.
                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        // Each statement is traced before it executes when SQL tracing is on, so
                        // the last traced line shows the statement that failed.
                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    // The exception is logged and not rethrown, so the returned bool is the
                    // caller's only failure signal.
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    // The rollback is wrapped in its own try so that an error while rolling back
                    // cannot escape in place of the logged exception.
                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    // Runs after success and failure alike, so the connection opened at the start
                    // is closed before the lock is released.
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        #endregion

        #region OT Setup

        /// <summary>
        /// Replaces the current site's standards for GroupID with Members in one transaction. Each
        /// row keeps the member's StandardID and Rank and is stamped with MainApp.SiteID. Any
        /// exception is logged, rolled back and reported as false.
        /// </summary>
        internal bool UpdateGroupStandards(long GroupID, ArrayList Members)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(Members.Count + 1);

                    // The delete is limited to MainApp.SiteID, the same site the inserts are
                    // stamped with, so the group's rows for other sites are kept.
                    SQLs.Add(base.FormatSQL("delete from NS_GroupStandards where GroupID = {0} and SiteID = {1}", GroupID, MainApp.SiteID));

                    // Rows take member.GroupID, not the GroupID parameter, while the delete clears
                    // only the parameter's group; for a true replacement every member must carry
                    // that same group.
                    foreach (GroupStandards member in Members)
                        SQLs.Add(base.FormatSQL("insert into NS_GroupStandards(GroupID, SiteID, StandardID, Rank) values ({0}, {1}, {2}, {3})", member.GroupID, MainApp.SiteID, member.StandardID, member.Rank));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    // The delete is first in the list, so it runs before the inserts and does not
                    // remove them.
                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        #endregion

        #region Risk Analysis

        /// <summary>
        /// Makes every software classified at one of RiskLevels a non-required member of standard
        /// StandardID. Software already required is switched to not required, software missing from
        /// the standard is added as not required, and software already not required is left alone.
        /// Two reads fill lookup tables before any write, and all writes share one transaction.
        /// </summary>
        internal bool ProhibitRiskMembers(ArrayList RiskLevels, long StandardID)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();

                    // Standards maps SoftwareID (a boxed long) to its Required flag in this
                    // standard; Risks maps SoftwareID to its RiskType.
                    Hashtable Standards = new Hashtable();
                    Hashtable Risks = new Hashtable();
                    DataSet objDS = new DataSet();

                    String strSQL = base.FormatSQL("SELECT * FROM NS_StandardsMembers WHERE StandardID={0}", StandardID);
                    // Both reads run on the opened connection before BeginTransaction, so only the
                    // writes are inside the transaction.
                    base.FillDataset(strSQL, objDS, "Standards");

                    long SoftwareID;
                    bool Required;

                    foreach (DataRow row in objDS.Tables["Standards"].Rows)
                    {
                        SoftwareID = Utils.GetLong(row["SoftwareID"]);
                        Required = Utils.GetBool(row["Required"]);

                        Standards[SoftwareID] = Required;
                    }

                    objDS = new DataSet();

                    StringBuilder objSB = new StringBuilder();
                    objSB.Append("SELECT * FROM NS_RiskMembers WHERE RiskType in (");

                    // Elements are unboxed as int here and matched with Contains against an int
                    // below, so RiskLevels must hold boxed ints; a boxed long throws at this cast.
                    foreach (int RiskLevel in RiskLevels)
                        objSB.Append(RiskLevel + ", ");

                    // Strips the trailing ", " left after the last level: levels 2 and 3 give "in
                    // (2, 3, ", which becomes "in (2, 3)" once the bracket is appended.
                    objSB.Remove(objSB.Length - 2, 2);
                    objSB.Append(")");

                    strSQL = objSB.ToString();
                    base.FillDataset(strSQL, objDS, "Risks");

                    int RiskType;

                    foreach (DataRow row in objDS.Tables["Risks"].Rows)
                    {
                        SoftwareID = Utils.GetLong(row["SoftwareID"]);
                        RiskType = Utils.GetInt(row["RiskType"]);

                        // If several rows share a SoftwareID, the last one read wins.
                        Risks[SoftwareID] = RiskType;
                    }

                    ArrayList SQLs = new ArrayList(Risks.Count);

                    foreach (long key in Risks.Keys)
                    {
                        RiskType = (int)Risks[key];

                        if (RiskLevels.Contains(RiskType))
                        {
                            // Example with RiskLevels {2} and software 10 at risk 2: a Standards
                            // entry 10→true adds an UPDATE to false, 10→false adds nothing, and no
                            // entry adds an INSERT with Required false.
                            if (Standards[key] != null)
                            {
                                Required = (bool)Standards[key];

                                if (Required == true)
                                    SQLs.Add(base.FormatSQL("UPDATE NS_StandardsMembers SET Required={0} WHERE SoftwareID={1} AND StandardID={2}", false, key, StandardID));
                            }
                            else
                                SQLs.Add(base.FormatSQL("INSERT INTO NS_StandardsMembers (StandardID, SoftwareID, Required) values ({0}, {1}, {2})", StandardID, key, false));
                        }
                    }

                    // The writes run only after all decisions are made, so they see no effect of
                    // their own changes during planning.
                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string cmd in SQLs)
                    {
                        objComm.CommandText = cmd;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Brings NS_RiskMembers in line with Members, keeping one row per SoftwareID. A RiskType
        /// of -1 or lower means no risk: it deletes an existing row and inserts nothing. Each
        /// statement runs on its own through base.ExecuteNonQuery, without m_objLock or a
        /// transaction, so statements run before a failure stay applied while the method returns
        /// false.
        /// </summary>
        internal bool UpdateRiskMembers(ArrayList Members)
        {
            bool bRetVal = false;
            try
            {
                Hashtable Risks = new Hashtable();

                // Reads every risk row so each member is compared with its stored value and only
                // changes are written.
                String strSQL = "SELECT * FROM NS_RiskMembers";
                DataSet objDS = new DataSet();

                base.FillDataset(strSQL, objDS, "Risks");

                long SoftwareID;
                long RiskType;

                foreach (DataRow row in objDS.Tables["Risks"].Rows)
                {
                    SoftwareID = Utils.GetLong(row["SoftwareID"]);
                    // Read as long so that the unboxing (long) cast below matches the stored type.
                    RiskType = Utils.GetLong(row["RiskType"]);

                    Risks[SoftwareID] = RiskType;
                }

                foreach (RiskMember member in Members)
                {
                    // The lookup with a long key finds the entry because the keys were stored as
                    // boxed longs by Utils.GetLong.
                    if (Risks[member.SoftwareID] != null)
                    {
                        RiskType = (long)Risks[member.SoftwareID];

                        // Example with stored risk 3: member 3 writes nothing, member 5 issues an
                        // UPDATE to 5, member -1 issues a DELETE; for software with no row, member
                        // 2 issues an INSERT and member -1 does nothing.
                        if (RiskType != member.RiskType)
                        {
                            if (member.RiskType > -1)
                                base.ExecuteNonQuery(base.FormatSQL("UPDATE NS_RiskMembers SET RiskType = {0} WHERE SoftwareID={1}", member.RiskType, member.SoftwareID));
                            else
                                base.ExecuteNonQuery(base.FormatSQL("DELETE FROM NS_RiskMembers WHERE SoftwareID={0}", member.SoftwareID));
                        }
                    }
                    else
                        if (member.RiskType > -1)
                        base.ExecuteNonQuery(base.FormatSQL("insert into NS_RiskMembers(SoftwareID, RiskType) values ({0}, {1})", member.SoftwareID, member.RiskType));

                }
                bRetVal = true;
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }

            return bRetVal;
        }

        /// <summary>
        /// Sets SoftwareCategoryID for each SoftwareID key of Members to the mapped value, in one
        /// transaction. Keys and values must be boxed longs: both the foreach conversion and the
        /// (long) cast unbox directly, so a boxed int throws, is logged and makes the method return
        /// false. Software missing from Members keeps its category.
        /// </summary>
        internal bool UpdateSoftwareCategories(Hashtable Members)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(Members.Count + 1);

                    foreach (long SoftwareID in Members.Keys)
                        SQLs.Add(base.FormatSQL("UPDATE NS_Software SET SoftwareCategoryID = {0} WHERE ID={1}", (long)Members[SoftwareID], SoftwareID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        #endregion

        #region SOU Setup

        /// <summary>
        /// Makes exactly the machines in MonitoredMachineIDs monitored at the current site. All of
        /// the site's machines first get Monitor false, then each listed ID gets true, in one
        /// transaction, so a failure leaves the previous flags. An empty list turns monitoring off
        /// for the whole site.
        /// </summary>
        internal bool UpdateComputerMonitors(ArrayList MonitoredMachineIDs)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;
                    // This reset must run before the per-machine updates; in the other order it
                    // would clear the flags just set.
                    objComm.CommandText = base.FormatSQL("update NS_Machines set Monitor = {0} WHERE SiteID = {1}", false, MainApp.SiteID);

                    Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                    objComm.ExecuteNonQuery();

                    foreach (long MachineID in MonitoredMachineIDs)
                    {
                        // Each machine is matched by ID alone, with no SiteID condition.
                        objComm.CommandText = base.FormatSQL("update NS_Machines set Monitor = {0} where ID = {1}", true, MachineID);

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Replaces the current site's EMAIL_ settings with NewSettings in one transaction: the
        /// LIKE delete removes the whole group and each entry is re-inserted with MainApp.SiteID. A
        /// setting whose key does not match the pattern is still inserted, but the next call does
        /// not delete it.
        /// </summary>
        internal bool SetEmailSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(NewSettings.Count + 1);

                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID= {1}", "EMAIL_%", MainApp.SiteID));

                    foreach (Setting setting in NewSettings)
                        SQLs.Add(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, MainApp.SiteID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes Completed into the current site's NS_FIRSTRUN setting. Only an UPDATE is issued,
        /// so if the site has no such row nothing changes and the method still returns true. False
        /// means only that an exception was logged.
        /// </summary>
        internal bool SetFirstRunSettings(bool Completed)
        {
            bool bRetVal = false;
            String strSQL;
            lock (m_objLock)
            {
                try
                {
                    strSQL = base.FormatSQL("UPDATE NS_Settings set ParamValue={0} WHERE ParamKey={1} and SiteID={2}", Completed, "NS_FIRSTRUN", MainApp.SiteID);
                    Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);
                    base.ExecuteNonQuery(strSQL);
                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// The same delete-and-reinsert replacement as SetEmailSettings, for the current site's
        /// MONITOR_ keys; NewSettings must be the complete group.
        /// </summary>
        internal bool SetMonitorSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(NewSettings.Count + 1);

                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID={1}", "MONITOR_%", MainApp.SiteID));

                    foreach (Setting setting in NewSettings)
                        SQLs.Add(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, MainApp.SiteID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// The same delete-and-reinsert replacement as SetEmailSettings, for the current site's
        /// EVENT_ keys; NewSettings must be the complete group.
        /// </summary>
        internal bool SetEventSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(NewSettings.Count + 1);

                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID = {1}", "EVENT_%", MainApp.SiteID));

                    foreach (Setting setting in NewSettings)
                        SQLs.Add(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, MainApp.SiteID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Copies NewSettings into the RISK_ group of every site returned by GetSiteIDs, not only
        /// the current one, deleting each site's group before inserting every entry. Statements run
        /// one at a time with no transaction or m_objLock. If one fails, sites already processed
        /// keep the new values and the method returns false.
        /// </summary>
        internal bool SetRiskSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;

            try
            {
                // An empty list returns true before any delete, so existing risk settings are kept
                // rather than cleared.
                if (NewSettings.Count < 1)
                    return true;

                ArrayList SiteIDs = GetSiteIDs();

                foreach (long curSiteID in SiteIDs)
                {
                    // Each site is cleared just before its own inserts, so a failure here leaves
                    // later sites unchanged.
                    base.ExecuteNonQuery(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID = {1}", "RISK_%", curSiteID));

                    foreach (Setting setting in NewSettings)
                        base.ExecuteNonQuery(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, curSiteID));
                }
                bRetVal = true;
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }

            return bRetVal;
        }

        /// <summary>
        /// Keeps one free-text row per machine: any NS_FreeText row for MachineID is deleted and
        /// the new text inserted, in one transaction, so a failure leaves the old text. The rows
        /// are keyed by machine only, with no SiteID.
        /// </summary>
        internal bool SetFreeText(string FreeText, long MachineID)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(2);

                    SQLs.Add(base.FormatSQL("delete from NS_FreeText where MachineID = {0}", MachineID));
                    SQLs.Add(base.FormatSQL("insert into NS_FreeText(MachineID, PCFreeText) values ({0}, {1})", MachineID, FreeText));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// The same delete-and-reinsert replacement as SetEmailSettings, for the current site's
        /// AUTO_ keys; NewSettings must be the complete group.
        /// </summary>
        internal bool SetAutoDetectionSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;
            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    ArrayList SQLs = new ArrayList(NewSettings.Count + 1);

                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID={1}", "AUTO_%", MainApp.SiteID));

                    foreach (Setting setting in NewSettings)
                        SQLs.Add(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, MainApp.SiteID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// Replaces two key groups of the current site at once, HTML_REPORT_ and HTML_LICENSING_,
        /// so NewSettings must hold the full contents of both; a group left out of the list ends up
        /// empty.
        /// </summary>
        internal bool SetHTMLReportSettings(ArrayList NewSettings)
        {
            bool bRetVal = false;

            lock (m_objLock)
            {
                IDbTransaction objTrans = null;

                try
                {
                    base.OpenConnection();
                    // Capacity is two deletes plus one insert per setting.
                    ArrayList SQLs = new ArrayList(NewSettings.Count + 2);

                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID = {1}", "HTML_REPORT_%", MainApp.SiteID));
                    // Both deletes come before every insert, so entries of either group inserted
                    // below are not removed.
                    SQLs.Add(base.FormatSQL("delete from NS_Settings where ParamKey like {0} and SiteID = {1}", "HTML_LICENSING_%", MainApp.SiteID));

                    foreach (Setting setting in NewSettings)
                        SQLs.Add(base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", setting.ParamKey, setting.ParamValue, MainApp.SiteID));

                    objTrans = m_dbConnection.BeginTransaction();
                    IDbCommand objComm = m_dbConnection.CreateCommand();
                    objComm.Transaction = objTrans;

                    foreach (string strSQL in SQLs)
                    {
                        objComm.CommandText = strSQL;

                        Trace.WriteLineIf(m_switchSQLTrace.Enabled, objComm.CommandText);
                        objComm.ExecuteNonQuery();
                    }

                    objTrans.Commit();

                    bRetVal = true;
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);

                    if (objTrans != null)
                        try { objTrans.Rollback(); }
                        catch { }
                }
                finally
                {
                    base.CloseConnection();
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Writes a single key for the current site: it reads the site's existing keys, then
        /// inserts if ParamKey is absent and updates otherwise. The read and the write are separate
        /// calls outside m_objLock. Errors are only logged and nothing is returned.
        /// </summary>
        internal void SetSetting(String ParamKey, object ParamValue)
        {
            try
            {
                ArrayList ExistingKeys = GetExistingSettings(MainApp.SiteID);
                string strSQL = "";

                // If the list already holds ParamKey, the UPDATE below replaces its value;
                // otherwise a new row is inserted with MainApp.SiteID.
                if (!ExistingKeys.Contains(ParamKey))
                {
                    strSQL = base.FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", ParamKey, ParamValue, MainApp.SiteID);
                }
                else
                {
                    strSQL = base.FormatSQL("UPDATE NS_Settings set ParamValue={0} WHERE ParamKey={1} and SiteID={2}", ParamValue, ParamKey, MainApp.SiteID);
                }

                Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);
                base.ExecuteNonQuery(strSQL);
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
        }

        /// <summary>
        /// Sets ParamKey to ParamValue for every site at once, because the WHERE clause has no
        /// SiteID condition. No row is ever inserted, so a key that no site has stays absent.
        /// Errors are only logged.
        /// </summary>
        internal void SetGlobalSetting(String ParamKey, object ParamValue)
        {
            try
            {
                string strSQL = base.FormatSQL("UPDATE NS_Settings set ParamValue={0} WHERE ParamKey={1}", ParamValue, ParamKey);

                Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);
                base.ExecuteNonQuery(strSQL);
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }
        }

        #endregion

        #region Non-Standard Install

        /// <summary>
        /// Adds license assignments without removing any, unlike UpdateAssignedLicenses. Each
        /// insert runs on its own with no transaction or lock, so inserts done before a failure
        /// remain while the method returns false.
        /// </summary>
        internal bool AddAssignedLicenses(ArrayList Assigned)
        {
            bool bRetVal = false;
            try
            {
                string strSQL;

                foreach (AssignedLicense member in Assigned)
                {
                    strSQL = base.FormatSQL("insert into NS_AssignedLicenses(SoftwareID, MachineID) values ({0}, {1})", member.SoftwareID, member.MachineID);
                    Trace.WriteLineIf(m_switchSQLTrace.Enabled, strSQL);
                    base.ExecuteNonQuery(strSQL);
                }
                // Reached only when every insert ran; an empty list also returns true.
                bRetVal = true;
            }
            catch (Exception exc)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, exc);
            }

            return bRetVal;
        }

        #endregion
    }
}
