/*
 * Keeps the software catalogue and the per-machine software tables in step with a finished scan,
 * and reads scan results back in grouped form. The update methods share one pattern. They load
 * NS_Software into a name-to-ID Hashtable, read the scan's rows for fixed WMI property IDs, delete
 * the affected machines' old rows and then insert fresh ones, so those rows reflect only the scan
 * just processed. The risk methods rewrite NS_RiskMembers and add or demote members of standard 0
 * for a site. The read methods return Hashtables keyed by machine or property ID, with ArrayLists
 * of Result as values, or maximum scan IDs per machine. The update and risk methods catch and
 * trace exceptions instead of throwing, while the read methods do not catch.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime;
using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
    internal partial class iQNetScanServiceDatabase : iQDatabase
    {
        /// <summary>
        /// Rebuilds NS_InstalledSoftware for every machine that has software results in the scan.
        /// Names come from results with WMI property 664 or 601, plus each such machine's OS string
        /// from NS_Machines. Names not yet in NS_Software get new IDs and are inserted first, so
        /// the pair inserts can resolve them. NewSoftware receives only the names whose insert
        /// succeeded. Exceptions are traced, not thrown, so the method returns normally even after
        /// a partial update.
        /// </summary>
        internal void UpdateSoftwareList(long ScanID, long SiteID, out ArrayList NewSoftware)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareList()");
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Updating Software Lists");
            // Maps trimmed catalogue names to IDs; the default Hashtable comparison is
            // case-sensitive, so 'Foo' and 'foo' are separate entries.
            Hashtable SoftwareDictionary = new Hashtable();
            // Distinct machine IDs seen in this scan's software results; only these machines have
            // their installed-software rows cleared and rebuilt.
            ArrayList Machines = new ArrayList();
            // One InstalledSoftware per result row and per OS entry; it may hold duplicates, which
            // are filtered out when the pairs are written.
            ArrayList Result = new ArrayList();
            NewSoftware = new ArrayList();
            string strSQL = "";
            try
            {
                DataSet oData;
                oData = new DataSet();
                strSQL = "SELECT ID, Name FROM NS_Software";
                FillDataset(strSQL, oData, "Software");
                foreach (DataRow oRow in oData.Tables["Software"].Rows)
                {
                    long id = Utils.GetLong(oRow["ID"]);
                    string name = Utils.GetString(oRow["Name"]).Trim();
                    // Assigning through the indexer instead of Add means two catalogue rows with
                    // the same trimmed name do not throw; the later row's ID wins.
                    SoftwareDictionary[name] = id;
                }

                oData = new DataSet();
                strSQL = FormatSQL("SELECT r.MachineID as MachineID, i.Instance as Software FROM NS_Results r, NS_ResultInstances i where r.ScanID={0} and r.WMIPropertyID in (664, 601) and r.ResultInstanceID=i.ID", ScanID);
                FillDataset(strSQL, oData, "Results");
                foreach (DataRow oRow in oData.Tables["Results"].Rows)
                {
                    long machineID = Utils.GetLong(oRow["MachineID"]);
                    string softwareName = Utils.GetString(oRow["Software"]);
                    InstalledSoftware installedSoftware = new InstalledSoftware(softwareName, machineID);
                    Result.Add(installedSoftware);
                    // Contains compares boxed longs by value, so each machine ID is listed once.
                    if (!Machines.Contains(machineID))
                    {
                        Machines.Add(machineID);
                    }
                }

                oData = new DataSet();
                strSQL = "SELECT ID, OS FROM NS_Machines";
                FillDataset(strSQL, oData, "OperatingSystems");
                foreach (DataRow oRow in oData.Tables["OperatingSystems"].Rows)
                {
                    long machineID = Utils.GetLong(oRow["ID"]);
                    // Machines absent from the scan's software results are skipped, so an OS is
                    // added only for machines whose installed software is about to be rebuilt.
                    if (!Machines.Contains(machineID)) continue;
                    string softwareName = Utils.GetString(oRow["OS"]).Trim();
                    InstalledSoftware installedSoftware = new InstalledSoftware(softwareName, machineID);
                    Result.Add(installedSoftware);
                }

                try
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareList().UpdateSoftware");
                    ArrayList NewSoftwareList = new ArrayList();
                    foreach (InstalledSoftware installedSoftwareItem in Result)
                    {
                        string softwareNameItem = installedSoftwareItem.SoftwareName.Trim();
                        // A name is new when it is not in the catalogue, not already queued and
                        // not blank after trimming; e.g. results ' Office ', 'Office' and '' with
                        // no catalogue entry queue 'Office' once.
                        if (!SoftwareDictionary.ContainsKey(softwareNameItem) && !NewSoftwareList.Contains(softwareNameItem) && softwareNameItem.Trim().Length > 0)
                        {
                            NewSoftwareList.Add(softwareNameItem);
                        }
                    }
                    if (NewSoftwareList.Count > 0)
                    {
                        // One call is made with the count of new names, and the returned value is
                        // used as the first ID and incremented per name; e.g. 3 names and a return
                        // of 500 give IDs 500, 501 and 502.
                        long newID = GetNextSequenceValue("SoftwareID", NewSoftwareList.Count);
                        foreach (string newSoftware in NewSoftwareList)
                        {
                            try
                            {
                                strSQL = FormatSQL("INSERT INTO NS_Software (ID, Name, SoftwareCategoryID) VALUES ({0}, {1}, {2})", newID, newSoftware, 0);
                                ExecuteNonQuery(strSQL);
                                NewSoftware.Add(newSoftware);
                                // Adding the new ID to the map lets the pair inserts below resolve
                                // this name; a name whose insert failed stays absent and later
                                // converts to 0.
                                SoftwareDictionary[newSoftware] = newID;
                            }
                            catch (Exception e1)
                            {
                                // A failed insert is traced and the loop goes on with the next
                                // name.
                                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e1);
                            }
                            // The ID advances even after a failure, so each name keeps the ID that
                            // matches its position in the block.
                            newID++;
                        }
                    }
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareList().UpdateSoftware");

                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareList().UpdateInstalledSoftware");
                    // Old rows are deleted for each machine before any new pair is inserted, so
                    // software no longer reported disappears; if a later insert fails, the machine
                    // is left with fewer rows than the scan reported.
                    foreach (long machineID in Machines)
                    {
                        Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Clearing installed software for MachineID: " + machineID);
                        strSQL = FormatSQL("DELETE FROM NS_InstalledSoftware WHERE MachineID={0}", machineID);
                        ExecuteNonQuery(strSQL);
                    }
                    // Holds the pair keys already handled in this pass; a key joins both IDs as
                    // text, e.g. software 12 on machine 7 gives 'sID:12mID:7'.
                    ArrayList UniqueValues = new ArrayList();
                    // recordCount counts rows in the current batch; totalRecords counts every
                    // Result item visited, including skipped ones, and decides when the last batch
                    // is sent inside the loop.
                    int recordCount = 0;
                    int totalRecords = 0;
                    StringBuilder SB;
                    // MySQL takes a multi-row VALUES list and SQL Server a chain of SELECT ...
                    // UNION ALL; any other platform throws here, after the deletes above have
                    // already run, and the inner catch traces it.
                    if (isMySQL)
                    {
                        SB = new StringBuilder("INSERT INTO NS_InstalledSoftware (SoftwareID, MachineID) VALUES ", 1024);
                    }
                    else if (isSQLServer)
                    {
                        SB = new StringBuilder("INSERT INTO NS_InstalledSoftware (SoftwareID, MachineID) ", 1024);
                    }
                    else
                    {
                        throw new InvalidOperationException("Unsupported DB Platform");
                    }
                    foreach (InstalledSoftware installedSoftwareItem in Result)
                    {
                        totalRecords++;
                        // Convert.ToInt64 of a missing key (null) gives 0, so names absent from
                        // the map, such as ones whose insert failed, resolve to 0 and are skipped
                        // below.
                        long softwareID = Convert.ToInt64(SoftwareDictionary[installedSoftwareItem.SoftwareName.Trim()]);
                        string newInstalled = "sID:" + softwareID + "mID:" + installedSoftwareItem.MachineID;
                        // Duplicates are dropped before the ID check; e.g. the same software
                        // reported under both 664 and 601 for one machine is written once.
                        if (UniqueValues.Contains(newInstalled))
                            continue;
                        UniqueValues.Add(newInstalled);
                        if (softwareID <= 0)
                            continue;
                        recordCount++;
                        if (isMySQL)
                        {
                            // Each MySQL row ends with a comma that is trimmed before the
                            // statement runs.
                            SB.Append(FormatSQL("({0}, {1}),", softwareID, installedSoftwareItem.MachineID));
                        }
                        else if (isSQLServer)
                        {
                            // Each SQL Server row ends with ' UNION ALL ' (11 characters), which
                            // is trimmed before the statement runs.
                            SB.Append(FormatSQL("SELECT {0}, {1} UNION ALL ", softwareID, installedSoftwareItem.MachineID));
                        }
                        else
                        {
                            throw new InvalidOperationException("Unsupported DB Platform");
                        }
                        // A batch is sent once it reaches 1000 rows or when the last Result item
                        // is visited. If the last item is skipped by a continue above, this check
                        // is not reached for it, and the open batch is sent after the loop
                        // instead.
                        if (recordCount >= 1000 || totalRecords >= Result.Count)
                        {
                            if (isMySQL)
                            {
                                // Drops the trailing comma, e.g. '... VALUES (5, 7),(6, 7),'
                                // becomes '... VALUES (5, 7),(6, 7)'.
                                SB = SB.Remove(SB.Length - 1, 1);
                            }
                            else if (isSQLServer)
                            {
                                // Drops the trailing ' UNION ALL ' so the statement ends with the
                                // last SELECT.
                                SB = SB.Remove(SB.Length - 11, 11);
                            }
                            else
                            {
                                throw new InvalidOperationException("Unsupported DB Platform");
                            }
                            ExecuteNonQuery(SB.ToString());
                            recordCount = 0;
                            // A new builder is needed only while items remain; after the final
                            // item recordCount is already 0, so the check below does not resend
                            // it.
                            if (totalRecords < Result.Count)
                            {
                                if (isMySQL)
                                {
                                    SB = new StringBuilder("INSERT INTO NS_InstalledSoftware (SoftwareID, MachineID) VALUES ", 1024);
                                }
                                else if (isSQLServer)
                                {
                                    SB = new StringBuilder("INSERT INTO NS_InstalledSoftware (SoftwareID, MachineID) ", 1024);
                                }
                                else
                                {
                                    throw new InvalidOperationException("Unsupported DB Platform");
                                }
                            }
                        }
                    }
                    // Sends the batch left open when the final items were skipped; e.g. 1500
                    // unique items whose last one is a duplicate send 1000 rows inside the loop
                    // and the other 499 here.
                    if (recordCount > 0)
                    {
                        if (isMySQL)
                        {
                            SB = SB.Remove(SB.Length - 1, 1);
                        }
                        else
                        {
                            // Only MySQL or SQL Server can reach this point, since any other
                            // platform threw when the builder was first created.
                            SB = SB.Remove(SB.Length - 11, 11);
                        }
                        ExecuteNonQuery(SB.ToString());
                    }

                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareList().UpdateInstalledSoftware");
                }
                catch (Exception e2)
                {
                    // Catalogue and installed-software failures are traced here, so the completion
                    // messages below still run.
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e2);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed Updating Software Lists");
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareList()");
        }
        /// <summary>
        /// Inserts the given names into NS_Software with consecutive IDs, starting at the value
        /// GetNextSequenceValue returns, and sends all statements in one ExecuteNonQuery call.
        /// Names are not checked against the catalogue or against each other here. Elements are
        /// read as strings, so any other element type throws and is traced.
        /// </summary>
        internal void UpdateSoftwareList(ArrayList NewSoftware)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareList()");
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Updating Software Lists");
            try
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareList().UpdateSoftware");
                // An empty list skips the sequence call, so no IDs are requested.
                if (NewSoftware.Count > 0)
                {
                    long newID = GetNextSequenceValue("SoftwareID", NewSoftware.Count);
                    ArrayList sqlStatements = new ArrayList();
                    foreach (string newSoftware in NewSoftware)
                    {
                        sqlStatements.Add(FormatSQL("INSERT INTO NS_Software (ID, Name, SoftwareCategoryID) VALUES ({0}, {1}, {2})", newID, newSoftware, 0));
                        newID++;
                    }
                    ExecuteNonQuery(sqlStatements);
                }
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareList().UpdateSoftware");
            }
            catch (Exception e1)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e1);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo, "Completed Updating Software Lists");
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareList()");
        }

        /// <summary>
        /// Replaces the NS_SoftwareUsage rows of each machine that has usage results (WMI property
        /// 592) in the scan. Rows whose usage value is null are dropped before their machine is
        /// recorded, so a machine whose usage values are all null keeps its old rows.
        /// </summary>
        internal void UpdateSoftwareUsage(long ScanID)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateSoftwareUsage()");
            Hashtable SoftwareDictionary = new Hashtable();
            ArrayList Machines = new ArrayList();
            ArrayList Result = new ArrayList();
            string strSQL = "";
            try
            {
                DataSet oData;
                oData = new DataSet();
                strSQL = "SELECT ID, Name FROM NS_Software";
                FillDataset(strSQL, oData, "Software");
                foreach (DataRow oRow in oData.Tables["Software"].Rows)
                {
                    long id = Utils.GetLong(oRow["ID"]);
                    string name = Utils.GetString(oRow["Name"]).Trim();
                    SoftwareDictionary[name] = id;
                }

                oData = new DataSet();
                strSQL = FormatSQL("SELECT r.MachineID as MachineID, i.Instance as Software, v.ResultValue as SoftwareUsage FROM NS_Results r, NS_ResultInstances i, NS_ResultValues v where r.ScanID={0} and r.WMIPropertyID=592 and r.ResultInstanceID=i.ID and r.ResultValueID=v.ID", ScanID);
                FillDataset(strSQL, oData, "Results");
                foreach (DataRow oRow in oData.Tables["Results"].Rows)
                {
                    long machineID = Utils.GetLong(oRow["MachineID"]);
                    string softwareName = Utils.GetString(oRow["Software"]);
                    if (oRow["SoftwareUsage"] == null || oRow["SoftwareUsage"] == DBNull.Value) continue;
                    // The value is parsed from its text. A non-numeric value throws into the outer
                    // catch, which ends the whole update before any delete runs.
                    long softwareUsage = Convert.ToInt64(oRow["SoftwareUsage"].ToString());
                    SoftwareUsage applicationUsage = new SoftwareUsage(softwareName, machineID, softwareUsage);
                    Result.Add(applicationUsage);
                    if (!Machines.Contains(machineID))
                    {
                        Machines.Add(machineID);
                    }
                }

                try
                {
                    // Clears every old usage row of each machine first, so software no longer
                    // reported loses its row.
                    foreach (long machineID in Machines)
                    {
                        strSQL = FormatSQL("DELETE FROM NS_SoftwareUsage WHERE MachineID={0}", machineID);
                        ExecuteNonQuery(strSQL);
                    }
                    foreach (SoftwareUsage applicationUsage in Result)
                    {
                        try
                        {
                            // The name is looked up untrimmed while the map keys are trimmed, so a
                            // name with surrounding spaces finds no entry, converts to 0 and is
                            // skipped.
                            long SoftwareID = Convert.ToInt64(SoftwareDictionary[applicationUsage.SoftwareName]);
                            if (SoftwareID == 0)
                                continue;

                            // Removes any row inserted earlier in this loop for the same pair, so
                            // when a pair appears twice the last usage value is the one kept.
                            strSQL = FormatSQL("DELETE FROM NS_SoftwareUsage WHERE SoftwareID = {0} AND MachineID = {1}", SoftwareID, applicationUsage.MachineID);
                            ExecuteNonQuery(strSQL);

                            strSQL = FormatSQL("INSERT INTO NS_SoftwareUsage (SoftwareID, MachineID, SoftwareUsage) VALUES ({0}, {1}, {2})", SoftwareID, applicationUsage.MachineID, applicationUsage.Usage);
                            ExecuteNonQuery(strSQL);
                        }
                        catch (NullReferenceException)
                        {
                            // A NullReferenceException skips the item without tracing; other
                            // errors are traced and the loop goes on.
                            continue;
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateSoftwareUsage()");
        }

        /// <summary>
        /// Replaces the whole NS_RiskMembers table with the Risks map, whose keys are software IDs
        /// and whose values are risk types, both boxed longs. Every statement is built before any
        /// runs, so a key or value of another type throws on its cast before the delete. A failure
        /// during execution can leave the table partly filled. Returns true only when every
        /// statement ran.
        /// </summary>
        internal bool UpdateRiskMembers(Hashtable Risks)
        {
            bool ok = false;
            try
            {
                // Capacity covers one delete plus one insert per risk.
                ArrayList strSQL = new ArrayList(Risks.Count + 1);
                strSQL.Add("Delete from NS_RiskMembers");
                foreach (long riskNo in Risks.Keys)
                {
                    long type = (long)Risks[riskNo];
                    strSQL.Add(FormatSQL("insert into NS_RiskMembers(SoftwareID, RiskType) values ({0}, {1})", riskNo, type));
                }
                foreach (string sql in strSQL)
                {
                    ExecuteNonQuery(sql);
                }
                ok = true;
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            return ok;
        }

        /// <summary>
        /// For standard 0 of the given site, makes each software with risk type 1 or 2 a member
        /// that is not required. Missing members are inserted with Required false, and existing
        /// required members are set to false only while AutoUpdateRisks.Overwrite is set. Other
        /// risk types and existing non-required members produce no statement. Returns true when all
        /// statements ran; failures are traced and give false.
        /// </summary>
        internal bool ProhibitRiskMembers(Hashtable Risks, long SiteID)
        {
            bool ok = false;
            try
            {
                // Maps each software ID to its current Required flag in standard 0 of this site.
                Hashtable HT = new Hashtable();
                DataSet dsAppl = new DataSet();
                string strSQL = FormatSQL("SELECT * FROM NS_StandardsMembers WHERE StandardID={0} AND SiteID = {1}", (long)0, SiteID);
                FillDataset(strSQL, dsAppl, "Standards");
                foreach (DataRow dr in dsAppl.Tables["Standards"].Rows)
                {
                    long softwareID = Utils.GetLong(dr["SoftwareID"]);
                    bool required = Utils.GetBool(dr["Required"]);
                    HT[softwareID] = required;
                }
                {
                    ArrayList sqlStatements = new ArrayList(Risks.Count);
                    foreach (long softwareID in Risks.Keys)
                    {
                        long type = (long)Risks[softwareID];
                        if (type == 2L || type == 1L)
                        {
                            // A null lookup means the software is not yet a member; a stored false
                            // is a non-null boxed value, so it counts as present.
                            if (HT[softwareID] != null)
                            {
                                if (AutoUpdateRisks.Overwrite)
                                {
                                    bool requiredInStd = (bool)HT[softwareID];
                                    if (requiredInStd == true)
                                    {
                                        sqlStatements.Add(FormatSQL("UPDATE NS_StandardsMembers SET Required={0} WHERE SoftwareID={1} AND StandardID={2} AND SiteID = {3}", false, softwareID, (long)0, SiteID));
                                    }
                                }
                            }
                            else
                            {
                                sqlStatements.Add(FormatSQL("INSERT INTO NS_StandardsMembers (StandardID, SoftwareID, Required, SiteID) values ({0}, {1}, {2}, {3})", (long)0, softwareID, false, SiteID));
                            }
                        }
                    }
                    foreach (string sql in sqlStatements)
                    {
                        ExecuteNonQuery(sql);
                    }
                    ok = true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            return ok;
        }

        /// <summary>
        /// Loads every result of the scan joined to its instance and value text, and groups the
        /// results by machine ID. Rows arrive ordered by machine, property and instance, so each
        /// machine's list keeps property-then-instance order; the Hashtable itself keeps no order
        /// between machines.
        /// </summary>
        internal Hashtable GetResultsWithResultsFormattedOrderedByMachineID(Scan MonthlyScan)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetResultsWithResultsFormattedOrderedByMachineID()");
            Hashtable output = new Hashtable();
            long scanID = MonthlyScan.ID;
            DataSet oData = new DataSet();
            string strSQL = FormatSQL("select r.ScanID, r.MachineID, r.WMIPropertyID, i.Instance, v.ResultValue from NS_Results r, NS_ResultInstances i, NS_ResultValues v where r.ScanID = {0} and i.ID = r.ResultInstanceID and v.ID = r.ResultValueID order by r.MachineID, r.WMIPropertyID, i.Instance", scanID);
            FillDataset(strSQL, oData, "Results", 120);

            foreach (DataRow oRow in oData.Tables["Results"].Rows)
            {
                Result oResult = new Result();
                oResult.MachineID = Utils.GetLong(oRow["MachineID"]);
                // The first row for a machine creates and stores its list; later rows append to
                // that same list.
                ArrayList results = (ArrayList)output[oResult.MachineID];
                if (results == null)
                {
                    results = new ArrayList();
                    output[oResult.MachineID] = results;
                }
                oResult.Instance = Utils.GetString(oRow["Instance"]);
                oResult.ResultValue = Utils.GetString(oRow["ResultValue"]);
                oResult.ScanID = Utils.GetLong(oRow["ScanID"]);
                oResult.WMIPropertyID = Utils.GetLong(oRow["WMIPropertyID"]);

                results.Add(oResult);
                output[oResult.MachineID] = results;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetResultsWithResultsFormattedOrderedByMachineID()");
            return output;
        }

        /// <summary>
        /// Groups results the same way as the method above, but the join on NS_MachineScans keeps
        /// only machines whose entry for this scan has SubStatusEnumID 0. Machines without such an
        /// entry get no key at all.
        /// </summary>
        internal Hashtable GetSuccessfulyScannedResultsWithResultsFormattedOrderedByMachineID(Scan MonthlyScan)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetResultsWithResultsFormattedOrderedByMachineID()");
            Hashtable output = new Hashtable();
            long scanID = MonthlyScan.ID;
            DataSet oData = new DataSet();
            string strSQL = FormatSQL("select r.ScanID, r.MachineID, r.WMIPropertyID, i.Instance, v.ResultValue from NS_Results r, NS_ResultInstances i, NS_ResultValues v, NS_MachineScans m where r.ScanID = {0} and m.SubStatusEnumID = 0 and m.MachineID=r.MachineID and m.ScanID=r.ScanID and i.ID = r.ResultInstanceID and v.ID = r.ResultValueID order by r.MachineID, r.WMIPropertyID, i.Instance", scanID);
            FillDataset(strSQL, oData, "Results", 120);

            foreach (DataRow oRow in oData.Tables["Results"].Rows)
            {
                Result oResult = new Result();
                oResult.MachineID = Utils.GetLong(oRow["MachineID"]);
                ArrayList results = (ArrayList)output[oResult.MachineID];
                if (results == null)
                {
                    results = new ArrayList();
                    output[oResult.MachineID] = results;
                }
                oResult.Instance = Utils.GetString(oRow["Instance"]);
                oResult.ResultValue = Utils.GetString(oRow["ResultValue"]);
                oResult.ScanID = Utils.GetLong(oRow["ScanID"]);
                oResult.WMIPropertyID = Utils.GetLong(oRow["WMIPropertyID"]);

                results.Add(oResult);
                output[oResult.MachineID] = results;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetResultsWithResultsFormattedOrderedByMachineID()");
            return output;
        }

        /// <summary>
        /// Returns one machine's results for a scan, grouped by WMI property ID and filtered by
        /// reportType. 'HARDWARE' keeps properties whose class is in the hardware list, 'SOFTWARE'
        /// keeps those in the software list, and any other string keeps every row. Unlike the
        /// methods above, Instance and ResultValue carry the instance and value IDs as text, not
        /// the looked-up strings.
        /// </summary>
        internal Hashtable GetResultsOrderedByPropertyID(long ScanID, long MachineID, string reportType)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetResultsOrderedByPropertyID()");
            Hashtable output = new Hashtable();
            Hashtable propToClass = new Hashtable();

            DataSet oData = new DataSet();
            // Builds a property-to-class map so each result row can be classified without another
            // join.
            string strSQL = "SELECT c.ID as ClassID, p.ID as PropertyID FROM NS_WMIClasses AS c INNER JOIN NS_WMIProperties AS p ON c.ID = p.WMIClassID";
            FillDataset(strSQL, oData, "WMIInfo");

            foreach (DataRow oRow in oData.Tables["WMIInfo"].Rows)
            {
                propToClass[Utils.GetLong(oRow["PropertyID"])] = Utils.GetLong(oRow["ClassID"]);
            }

            ArrayList hardwareClasses = new ArrayList();
            hardwareClasses.AddRange(new long[] { 1, 3, 6, 7, 10, 11, 12, 14, 17, 19 });

            ArrayList softwareClasses = new ArrayList();
            softwareClasses.AddRange(new long[] { 2, 20 });

            oData = new DataSet();
            strSQL = FormatSQL("SELECT * FROM NS_Results WHERE ScanID={0} and MachineID={1}", ScanID, MachineID);
            FillDataset(strSQL, oData, "Results");
            ArrayList oResults = null;
            long wmiPropertyID = 0;
            foreach (DataRow oRow in oData.Tables["Results"].Rows)
            {
                long rowPropertyID = Utils.GetLong(oRow["WMIPropertyID"]);
                long classID = Utils.GetLong(propToClass[rowPropertyID]);
                // The comparison is exact and case-sensitive, so a reportType of 'hardware'
                // filters nothing.
                if ((reportType == "HARDWARE" && !hardwareClasses.Contains(classID)) ||
                    (reportType == "SOFTWARE" && !softwareClasses.Contains(classID)))
                {
                    continue;
                }
                wmiPropertyID = rowPropertyID;

                oResults = (ArrayList)output[wmiPropertyID];
                if (oResults == null)
                {
                    oResults = new ArrayList();
                    output[wmiPropertyID] = oResults;
                }
                Result oResult = new Result();
                // ResultInstanceID and ResultValueID are stored as strings in Instance and
                // ResultValue.
                oResult.ID = Utils.GetLong(oRow["ID"]);
                oResult.Instance = Utils.GetString(oRow["ResultInstanceID"]);
                oResult.MachineID = Utils.GetLong(oRow["MachineID"]);
                oResult.ResultValue = Utils.GetString(oRow["ResultValueID"]);
                oResult.ScanID = Utils.GetLong(oRow["ScanID"]);
                oResult.WMIPropertyID = Utils.GetLong(oRow["WMIPropertyID"]);

                oResults.Add(oResult);
            }
            // Writes back the list of the last kept row's property, which is already stored; with no
            // kept rows this stores null under key 0.
            output[wmiPropertyID] = oResults;

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetResultsOrderedByPropertyID()");
            return output;
        }

        /// <summary>
        /// Returns the highest scan ID in NS_Results for the machine. The aggregate yields a single
        /// row, so the loop assigns once; for a machine with no results, the value is whatever
        /// Utils.GetLong returns for a NULL maximum.
        /// </summary>
        internal long GetMaxScanIDbyMachineID(long MachineID)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMaxScanIDbyMachineID()");
            long maxID = 0;
            DataSet oData = new DataSet();
            string strSQL = FormatSQL("select max(ScanID) as ScanID from NS_Results where MachineID={0}", MachineID);

            FillDataset(strSQL, oData, "MAXID");

            foreach (DataRow oRow in oData.Tables["MAXID"].Rows)
            {
                maxID = Utils.GetLong(oRow["ScanID"]);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMaxScanIDbyMachineID()");
            return maxID;
        }

        /// <summary>
        /// Maps each machine of the site to its newest scan ID from NS_MachineScans. Grouping by
        /// machine gives one row per machine.
        /// </summary>
        internal Hashtable GetMaxScanIDsbyMachineID(long SiteID)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMaxScanIDsbyMachineID()");
            Hashtable output = new Hashtable();

            DataSet oData = new DataSet();
            // Unlike the single-machine lookups, which read NS_Results, this reads
            // NS_MachineScans, so a scan needs only a machine-scan entry, not stored results, to
            // count.
            string strSQL = FormatSQL("select distinct m.ID as MachineID, max(s.ScanID) as ScanID from NS_MachineScans s, NS_Machines m where m.ID=s.MachineID and m.SiteID={0} group by m.ID", SiteID);

            FillDataset(strSQL, oData, "ScanID");

            foreach (DataRow oRow in oData.Tables["ScanID"].Rows)
            {
                long MachineID = Utils.GetLong(oRow["MachineID"]);
                long ScanID = Utils.GetLong(oRow["ScanID"]);
                // Keys and values are boxed longs, so callers must look up with a long, e.g.
                // output[(long)7]; a boxed int 7 does not match.
                output[MachineID] = ScanID;
            }

            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMaxScanIDsbyMachineID()");
            return output;
        }

        /// <summary>
        /// Finds the scan before the given one for a machine; e.g. with results in scans 3, 7 and
        /// 9, passing 9 returns 7, and passing 3 finds no earlier scan.
        /// </summary>
        internal long GetMaxScanIDbyMachineIDWhereLessThanScanID(long MachineID, long ScanID)
        {
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMaxScanIDbyMachineIDWhereLessThanScanID()");
            long maxID = 0;
            DataSet oData = new DataSet();
            string strSQL = FormatSQL("select max(ScanID) as ScanID from NS_Results where MachineID={0} and ScanID<{1}", MachineID, ScanID);

            FillDataset(strSQL, oData, "MAXID");

            foreach (DataRow oRow in oData.Tables["MAXID"].Rows)
            {
                maxID = Utils.GetLong(oRow["ScanID"]);
            }
            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMaxScanIDbyMachineIDWhereLessThanScanID()");
            return maxID;
        }
    }
}
