/*
 * Reads software-management data from the NS_ tables and turns the rows into lookup collections:
 * usage figures, risk types, install lists and counts, free text, categories, standards and their
 * members. Most readers share one pattern. Each takes m_objLock, opens the connection, fills in
 * the SQL placeholders with FormatSQL, has FillDataset load a named DataTable, and copies each row
 * into a Hashtable, ArrayList or Hashlist, closing the connection in a finally block. Because the
 * lock is held for the whole call, two readers on this object never run their queries at the same
 * time. Errors go to the trace and the collection built so far is returned, so callers get an
 * empty or partial result instead of an exception.
 */
namespace solvoDor.iQNetScan.GUI {
    internal partial class iQNetScanApplicationDatabase : global::iQNetScan.DAL.iQDatabase {

        #region Software Management

        #region GetSoftwareUsage()
        /// <summary>
        /// Maps each SoftwareID to its SoftwareUsage for one machine. For example, rows (12, 40)
        /// and (15, 3) give {12L→40L, 15L→3L}. Keys and values are boxed longs, so callers must
        /// look up with a long: a boxed int 12 is a different Hashtable key from a boxed long 12
        /// and finds nothing.
        /// </summary>
        internal System.Collections.Hashtable 
            GetSoftwareUsage(long MachineID) {

            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareUsage()"
                );

            // Created before the lock so that the same table, possibly still empty, can be
            // returned from the catch block and after the finally.
            System.Collections.Hashtable hashUsage = 
                new System.Collections.Hashtable();

            // m_objLock serializes this method with every other reader here, so the OpenConnection
            // and CloseConnection of one call never interleave with another call's.
            lock (m_objLock) {
                // The outer try exists only for its finally, so CloseConnection runs whether the
                // body completes, throws, or returns from the catch.
                try {
                    try {
                        // Called inside both the lock and the try. If it throws, the catch logs
                        // and returns the empty table, and the finally still calls
                        // CloseConnection.
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select SoftwareID, SoftwareUsage " +
                                        "from NS_SoftwareUsage " +
                                        "Where MachineID={0}";
                        // MachineID goes into the {0} slot. There is no site filter here, so the
                        // machine ID alone selects the rows.
                        strSQL = FormatSQL(strSQL, MachineID);
                        // Rows are loaded under the table name Software, and the loop below reads
                        // them back by that name, so the two strings must stay in step.
                        FillDataset(strSQL, dsData, "Software");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Software"].Rows) {
                                long lngSoftwareID = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    objRow["SoftwareID"]
                                    );
                                long lngSoftwareUsage = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    objRow["SoftwareUsage"]
                                    );

                                // Indexer assignment adds or replaces. If a machine has two rows
                                // for the same SoftwareID, the later row's usage wins.
                                hashUsage[lngSoftwareID] = lngSoftwareUsage;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        // On any failure the rows already copied are returned the same way a
                        // successful read is; only the trace records the error.
                        return hashUsage;
                    }
                } finally {
                    // Runs after the catch's return value is fixed, so the connection is closed on
                    // every path out of the method.
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareUsage()"
                        );
                }
            }
            return hashUsage;
        }
        #endregion

        #region GetSoftwareUsage()
        /// <summary>
        /// Builds a two-level table for the whole site: MachineID → (SoftwareID → SoftwareUsage).
        /// Rows (1, 12, 40), (1, 15, 3) and (2, 12, 7) give {1L→{12L→40L, 15L→3L}, 2L→{12L→7L}}.
        /// Keys at both levels are boxed longs.
        /// </summary>
        internal System.Collections.Hashtable 
            GetSoftwareUsage() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareUsage()"
                );
            System.Collections.Hashtable hashUsage = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        // The join on m.ID=s.MachineID keeps only usage rows whose machine belongs
                        // to the site. The ORDER BY groups each machine's rows together, but the
                        // Hashtable result does not keep that order.
                        string strSQL = "select s.MachineID as MachineID, " + 
                            "s.SoftwareID as SoftwareID, " + 
                            "s.SoftwareUsage as SoftwareUsage " + 
                            "from NS_SoftwareUsage s, " +
                            "NS_Machines m WHERE m.SiteID={0} AND m.ID=s.MachineID " + 
                            "Order by MachineID";
                        // Only SiteID is substituted; the restriction to machines comes from the
                        // join, not from a parameter.
                        strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        FillDataset(strSQL, dsData, "Software");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Software"].Rows) {
                            long lngMachineID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["MachineID"]
                                );
                            long lngSoftwareID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["SoftwareID"]
                                );
                            long lngSoftwareUsage = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["SoftwareUsage"]
                                );

                            // A Hashtable returns null for a missing key, which marks the first
                            // row seen for this machine.
                            System.Collections.Hashtable hashUsageSub = (System.Collections.Hashtable)hashUsage[lngMachineID];
                            if (hashUsageSub == null) {
                                hashUsageSub = new System.Collections.Hashtable();
                            }
                            // Writes into the inner table; a repeated (machine, software) pair
                            // replaces the earlier usage.
                            hashUsageSub[lngSoftwareID] = lngSoftwareUsage;
                            // Needed for a newly created inner table. For an existing one it
                            // stores the same reference again.
                            hashUsage[lngMachineID] = hashUsageSub;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return hashUsage;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareUsage()"
                        );
                }
            }
            return hashUsage;
        }
        #endregion
        #region GetSoftwareUsageDataSet()
        /// <summary>
        /// Returns a DataSet with one row per software Name at the site, holding SoftwareUsage
        /// summed over all usage rows. For example, usage rows of 40 and 7 for the same name give
        /// one row with 47. The filled DataSet goes straight to the caller instead of having its
        /// rows copied into a collection.
        /// </summary>
        internal System.Data.DataSet 
            GetSoftwareUsageDataSet(string Table) {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareUsage()"
                );
            System.Data.DataSet dsData = new System.Data.DataSet();

            lock (m_objLock) {
                try {
                    // Grouping is by Name, not ID, so separate SoftwareID entries that share a
                    // name are added into one total.
                    string strSQL = "SELECT sum(u.SoftwareUsage) as SoftwareUsage, s.Name as Software FROM NS_Software s, NS_SoftwareUsage u where s.ID=u.SoftwareID and s.SiteID = {0} group by s.Name";
                    strSQL = FormatSQL(strSQL, MainApp.SiteID);
                    // The Table argument names the DataTable, which lets the caller choose where
                    // the result appears in the DataSet.
                    FillDataset(strSQL, dsData, Table);
                } catch(System.Exception ex) {
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceError, ex);
                    // On failure the caller gets the DataSet created above with whatever had been
                    // loaded into it.
                    return dsData;
                } finally {
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareUsage()"
                        );
                }
            }
            return dsData;
        }
        #endregion

        #region GetRiskMembers()
        /// <summary>
        /// Maps SoftwareID to RiskType, both as boxed longs, over all rows of NS_RiskMembers with
        /// no site filter.
        /// </summary>
        internal System.Collections.Hashtable
            GetRiskMembers() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetRiskMembers()"
                );

            System.Collections.Hashtable hashRMembers = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current Risk Members
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        // Ordered by RiskType ascending, so when one SoftwareID has several rows
                        // the higher RiskType is written last and kept. For example, rows (12, 1)
                        // and (12, 3) leave 12L→3L.
                        string strSQL = "select * " +
                            "from NS_RiskMembers order by RiskType";
                        // The SQL has no placeholders, so it goes to FillDataset without
                        // FormatSQL.
                        FillDataset(strSQL, dsData, "RiskMembers");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["RiskMembers"].Rows) {
                            hashRMembers[
                            global::iQNetScan.DAL.Utils.GetLong(
                            objRow["SoftwareID"])] = 
                            global::iQNetScan.DAL.Utils.GetLong(
                            objRow["RiskType"]);
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return hashRMembers;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetRiskMembers()"
                        );
                }
            }
            return hashRMembers;
        }
        #endregion

        #region GetRiskMembersKeyedBySoftwareID()
        /// <summary>
        /// Uses the same query and ordering as GetRiskMembers, but each value is a RiskMember
        /// holding both IDs, still keyed by the boxed long SoftwareID. For a duplicated SoftwareID,
        /// the object from the highest RiskType row is kept.
        /// </summary>
        internal System.Collections.Hashtable
            GetRiskMembersKeyedBySoftwareID() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetRiskMembers()"
                );

            System.Collections.Hashtable hashRMembers = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current Risk Members
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                            "from NS_RiskMembers order by RiskType";
                        FillDataset(strSQL, dsData, "RiskMembers");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["RiskMembers"].Rows) {
                            solvoDor.iQNetScan.RiskMember rMember = 
                                new solvoDor.iQNetScan.RiskMember();
                            rMember.SoftwareID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["SoftwareID"]);
                            rMember.RiskType = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["RiskType"]);
                            // The key is the property value just assigned, so the key and
                            // rMember.SoftwareID always match.
                            hashRMembers[rMember.SoftwareID] = rMember;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return hashRMembers;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetRiskMembers()"
                        );
                }
            }
            return hashRMembers;
        }
        #endregion

        #region GetFreeText()
        /// <summary>
        /// Returns the PCFreeText stored for one machine, or an empty string when there is no row
        /// or the read fails.
        /// </summary>
        internal string 
            GetFreeText(long MachineID) {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetFreeText()"
                );

            string strFreeText = "";

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current FreeText 
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                                        "from NS_FreeText " +
                                        "Where MachineID={0}";
                        strSQL = FormatSQL(strSQL, MachineID);
                        FillDataset(strSQL, dsData, "FreeText");

                        // If several rows share the MachineID, each one overwrites the last, so
                        // the final row's text is returned.
                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["FreeText"].Rows) {
                                strFreeText = 
                                    global::iQNetScan.DAL.Utils.GetString(
                                        objRow["PCFreeText"]);
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return strFreeText;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetFreeText()"
                        );
                }
            }
            return strFreeText;
        }
        #endregion

        #region GetInstalledSoftware()
        /// <summary>
        /// Passes 0, which the overload treats as no software filter, so every install at the site
        /// is returned.
        /// </summary>
        internal System.Collections.ArrayList
            GetInstalledSoftware() {
            return GetInstalledSoftware(0);
        }

        /// <summary>
        /// Returns one InstalledSoftware object per NS_InstalledSoftware row whose machine is at
        /// the current site, optionally limited to one SoftwareID. A machine appears once for each
        /// software it has, and repeated rows stay repeated in the list.
        /// </summary>
        internal System.Collections.ArrayList
            GetInstalledSoftware(long SoftwareID) {

            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetInstalledSoftware()"
                );

            System.Collections.ArrayList alInstalls = 
                new System.Collections.ArrayList();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current installed software information
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL;
                        // Only positive IDs filter. Zero or a negative value takes the unfiltered
                        // branch, so -5 returns the same list as 0.
                        if (SoftwareID > 0) {
                            strSQL = "SELECT i.SoftwareID as SoftwareID, " +
                                "i.MachineID as MachineID " +
                                "FROM NS_InstalledSoftware i, " +
                                "NS_Machines m " +
                                "WHERE m.ID=i.MachineID and " +
                                "m.SiteID = {0} and i.SoftwareID = {1}";
                            // SiteID fills {0} and SoftwareID fills {1}, so the argument order
                            // must follow the placeholder numbers.
                            strSQL = FormatSQL(strSQL, MainApp.SiteID, SoftwareID);
                        } else {
                            strSQL = "SELECT i.SoftwareID as SoftwareID, " +
                                "i.MachineID as MachineID " +
                                "FROM NS_InstalledSoftware i, " +
                                "NS_Machines m " +
                                "WHERE m.ID=i.MachineID and " +
                                "m.SiteID = {0}";
                            strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        }
                        // Both branches select the same two columns into the same Installs table,
                        // so the loop below serves either query.
                        FillDataset(strSQL, dsData, "Installs");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Installs"].Rows) {
                                solvoDor.iQNetScan.InstalledSoftware objS = new solvoDor.iQNetScan.InstalledSoftware();
                                objS.SoftwareID = global::iQNetScan.DAL.Utils.GetLong(objRow["SoftwareID"]);
                                objS.MachineID = global::iQNetScan.DAL.Utils.GetLong(objRow["MachineID"]);
                                alInstalls.Add(objS);
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return alInstalls;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetInstalledSoftware()"
                        );
                }
            }
            return alInstalls;
        }
        #endregion

        #region GetSoftwareInstallCount()
        /// <summary>
        /// Maps each SoftwareID to the number of its NS_InstalledSoftware rows at the site. For
        /// example, software 12 installed on machines 1, 2 and 4 gives 12L→3L. Software with no
        /// installs gets no key rather than a zero entry.
        /// </summary>
        internal System.Collections.Hashtable
            GetSoftwareInstallCount() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareInstallCount()"
                );

            System.Collections.Hashtable alInstalls = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current installed software information
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL;
                        // count(s.MachineID) counts rows, not distinct machines, so a machine
                        // listed twice for the same software is counted twice.
                        strSQL = "select s.SoftwareID, count(s.MachineID) as InstallCount " +
                            "from NS_InstalledSoftware s, NS_Machines m " +
                            "Where m.SiteID={0} and m.ID=s.MachineID group by s.SoftwareID";
                        strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        FillDataset(strSQL, dsData, "InstallCount");
                        // Skips the loop when the fresh DataSet holds no table. Without this
                        // check, looking up a missing table by name gives null, and reading its
                        // Rows would throw.
                        if (dsData.Tables.Count > 0) {
                            foreach (System.Data.DataRow objRow in dsData.Tables["InstallCount"].Rows) {
                                // The GROUP BY yields one row per SoftwareID, so each key is
                                // written exactly once.
                                alInstalls[global::iQNetScan.DAL.Utils.GetLong(objRow["SoftwareID"])] =
                                    global::iQNetScan.DAL.Utils.GetLong(objRow["InstallCount"]);
                            }
                        }
                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return alInstalls;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareInstallCount()"
                        );
                }
            }
            return alInstalls;
        }
        #endregion

        #region GetComputersWithSoftware()
        /// <summary>
        /// Lists the MachineIDs at the site that have at least one NS_InstalledSoftware row, each
        /// once because of DISTINCT. Items are boxed longs, so ArrayList.Contains must be given a
        /// long.
        /// </summary>
        internal System.Collections.ArrayList
            GetComputersWithSoftware() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetComputersWithSoftware()"
                );

            System.Collections.ArrayList alInstalls = 
                new System.Collections.ArrayList();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current installed software information
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL;
                        strSQL = "SELECT distinct i.MachineID FROM NS_InstalledSoftware i, " +
                            "NS_Machines m " +
                            "WHERE m.ID=i.MachineID and m.SiteID = {0}";
                        strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        FillDataset(strSQL, dsData, "Software");
                        // Same empty-DataSet guard as in GetSoftwareInstallCount.
                        if (dsData.Tables.Count > 0) {
                            foreach (System.Data.DataRow objRow in dsData.Tables["Software"].Rows) {
                                alInstalls.Add(global::iQNetScan.DAL.Utils.GetLong(objRow["MachineID"]));
                            }
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return alInstalls;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetComputersWithSoftware()"
                        );
                }
            }
            return alInstalls;
        }
        #endregion

        #region GetSoftwareCategories()
        /// <summary>
        /// Loads all software categories, with no site filter, into a Hashlist. Each value is a
        /// SoftwareCategory keyed by its boxed long ID.
        /// </summary>
        internal solvoDor.Collections.Hashlist
            GetSoftwareCategories() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareCategories()"
                );

            solvoDor.Collections.Hashlist htCategories = 
                new solvoDor.Collections.Hashlist();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                            "from NS_SoftwareCategories order by Name";
                        FillDataset(strSQL, dsData, "Categories");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Categories"].Rows) {
                                solvoDor.iQNetScan.SoftwareCategory objSC =
                                    new solvoDor.iQNetScan.SoftwareCategory();
                                objSC.ID = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    objRow["ID"]);
                                objSC.Name = 
                                    global::iQNetScan.DAL.Utils.GetString(
                                    objRow["Name"]);
                                htCategories[objSC.ID] = objSC;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return htCategories;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareCategories()"
                        );
                }
            }
            return htCategories;
        }
        #endregion

        #region GetSoftwareCategoriesKeyedByName()
        /// <summary>
        /// Reads the same rows as GetSoftwareCategories but keys them by the upper-cased Name, so
        /// callers can look up a category by name regardless of case. Names that differ only in
        /// case, such as 'Office' and 'OFFICE', share the key 'OFFICE', so only one of them can be
        /// reached by name.
        /// </summary>
        internal solvoDor.Collections.Hashlist
            GetSoftwareCategoriesKeyedByName() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetSoftwareCategoriesKeyedByName()"
                );

            solvoDor.Collections.Hashlist htCategories = 
                new solvoDor.Collections.Hashlist();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                            "from NS_SoftwareCategories order by Name";
                        FillDataset(strSQL, dsData, "Categories");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Categories"].Rows) {
                                solvoDor.iQNetScan.SoftwareCategory objSC =
                                    new solvoDor.iQNetScan.SoftwareCategory();
                                objSC.ID = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    objRow["ID"]);
                                objSC.Name = 
                                    global::iQNetScan.DAL.Utils.GetString(
                                    objRow["Name"]);
                                // ToUpper without a culture argument uses the current culture, so
                                // callers must build their lookup keys the same way to get a
                                // match.
                                htCategories[objSC.Name.ToUpper()] = objSC;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return htCategories;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetSoftwareCategoriesKeyedByName()"
                        );
                }
            }
            return htCategories;
        }
        #endregion

        #region GetStandards()
        /// <summary>
        /// Loads the standards of the current site into a Hashlist. Each value is a Standard with
        /// ID and Name, keyed by its boxed long ID.
        /// </summary>
        internal solvoDor.Collections.Hashlist
            GetStandards() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetStandards()"
                );

            solvoDor.Collections.Hashlist htStandards = 
                new solvoDor.Collections.Hashlist();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                                        "from NS_Standards Where SiteID={0} order by Name";
                        strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        FillDataset(strSQL, dsData, "Standards");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Standards"].Rows) {
                            solvoDor.iQNetScan.Standard objS =
                                new solvoDor.iQNetScan.Standard();
                            objS.ID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["ID"]);
                            objS.Name = 
                                global::iQNetScan.DAL.Utils.GetString(
                                objRow["Name"]);
                            htStandards[objS.ID] = objS;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return htStandards;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetStandards()"
                        );
                }
            }
            return htStandards;
        }
        #endregion

        #region GetStandardsKeyedByName()
        /// <summary>
        /// Reads the same rows as GetStandards, keyed by the upper-cased Name for case-insensitive
        /// lookup by name.
        /// </summary>
        internal solvoDor.Collections.Hashlist
            GetStandardsKeyedByName() {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetStandardsKeyedByName()"
                );

            solvoDor.Collections.Hashlist htStandards = 
                new solvoDor.Collections.Hashlist();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select * " +
                                        "from NS_Standards Where SiteID={0} order by Name";
                        strSQL = FormatSQL(strSQL, MainApp.SiteID);
                        FillDataset(strSQL, dsData, "Standards");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["Standards"].Rows) {
                                solvoDor.iQNetScan.Standard objS =
                                    new solvoDor.iQNetScan.Standard();
                                objS.ID = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    objRow["ID"]);
                                objS.Name = 
                                    global::iQNetScan.DAL.Utils.GetString(
                                    objRow["Name"]);
                                // Uses the same current-culture upper-casing as
                                // GetSoftwareCategoriesKeyedByName, with the same effect on names
                                // that differ only in case.
                                htStandards[objS.Name.ToUpper()] = objS;
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return htStandards;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetStandardsKeyedByName()"
                        );
                }
            }
            return htStandards;
        }
        #endregion

        #region GetStandardsMembers()
        /// <summary>
        /// Passes 0. In the overload, 0 is not a wildcard but a StandardID matched literally, the
        /// same ID that GetScanSoftwareStandards loads as its default software settings.
        /// </summary>
        internal System.Collections.ArrayList
            GetStandardsMembers() {
            return GetStandardsMembers(0);
        }

        /// <summary>
        /// Returns one StandardsMembers object per NS_StandardsMembers row of the given standard at
        /// the current site, carrying StandardID, SoftwareID and the Required flag.
        /// </summary>
        internal System.Collections.ArrayList
            GetStandardsMembers(long StandardID) {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetStandardsMembers()"
                );

            System.Collections.ArrayList alMembers = 
                new System.Collections.ArrayList();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();
                        System.Data.DataSet dsData = new System.Data.DataSet();

                        // Get current members of the standard 
                        string strSQL = "select m.StandardID as StandardID, " +
                                "m.SoftwareID as SoftwareID, " +
                                "m.Required as Required " +
                                "from NS_StandardsMembers m " +
                                "where m.SiteID={0} " +
                                "and m.StandardID = {1}";
                        // Both values are substituted on every call. Unlike GetInstalledSoftware,
                        // there is no branch that drops the StandardID condition.
                        strSQL = FormatSQL(strSQL, MainApp.SiteID, StandardID);
                        FillDataset(strSQL, dsData, "StandardsMembers");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["StandardsMembers"].Rows) {
                            solvoDor.iQNetScan.StandardsMembers objNSM =
                                new solvoDor.iQNetScan.StandardsMembers();
                            objNSM.StandardID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["StandardID"]);
                            objNSM.SoftwareID = 
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["SoftwareID"]);
                            // Required is read through GetBool, while the other two columns go
                            // through GetLong.
                            objNSM.Required = 
                                global::iQNetScan.DAL.Utils.GetBool(
                                objRow["Required"]);
                            alMembers.Add(objNSM);
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return alMembers;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetStandardsMembers()"
                        );
                }
            }
            return alMembers;
        }
        #endregion

        #region GetStandardsMembersKeyedBySoftwareID()
        /// <summary>
        /// Maps SoftwareID (boxed long) to the member's Required flag (boxed bool) for one
        /// standard. A caller can test membership with ContainsKey and read from the value whether
        /// the software is required.
        /// </summary>
        internal System.Collections.Hashtable 
            GetStandardsMembersKeyedBySoftwareID(long StandardID) {
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetStandardsMembers()"
                );

            System.Collections.Hashtable hashSMembers = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();

                        // Get current members of the standard 
                        System.Data.DataSet dsData = new System.Data.DataSet();
                        string strSQL = "select m.StandardID as StandardID, " +
                            "m.SoftwareID as SoftwareID, " +
                            "m.Required as Required " +
                            "from NS_StandardsMembers m, NS_Standards s " +
                            "where s.SiteID={0} " +
                            "and m.SiteID=s.SiteID " +
                            "and m.StandardID = {1}";
                        strSQL = FormatSQL(strSQL, MainApp.SiteID, StandardID);
                        FillDataset(strSQL, dsData, "StandardsMembers");

                        foreach(System.Data.DataRow objRow in 
                            dsData.Tables["StandardsMembers"].Rows) {
                            // Rows with the same SoftwareID overwrite one another, keeping the
                            // last Required value read.
                            hashSMembers[
                                global::iQNetScan.DAL.Utils.GetLong(
                                objRow["SoftwareID"])] = 
                                global::iQNetScan.DAL.Utils.GetBool(
                                objRow["Required"]);
                        }

                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return hashSMembers;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetStandardsMembers()"
                        );
                }
            }
            return hashSMembers;
        }
        #endregion

        #region GetScanStandards()
        /// <summary>
        /// Works out the software rules that apply to a scan. Applicable becomes true only when the
        /// scan has exactly one NS_ScanMembers row and that row's TargetTypeID is 9. In that case
        /// the table starts from the members of standard 0 and is overlaid by each standard
        /// attached to the target group. In every other case an empty table comes back with
        /// Applicable false.
        /// </summary>
        internal System.Collections.Hashtable 
            GetScanSoftwareStandards(
            long ScanID,
            out bool Applicable) {
            // An out parameter must be assigned on every path, and setting it first covers the
            // non-group case and any failure before the check.
            Applicable = false;
            System.Diagnostics.Trace.WriteLineIf(
                MainApp.LogTrace.TraceVerbose,
                "DB.GetScanStandards()"
                );

            System.Collections.Hashtable hashSMembers = 
                new System.Collections.Hashtable();

            lock (m_objLock) {
                try {
                    try {
                        OpenConnection();
                        System.Data.DataSet dsData = new System.Data.DataSet();

                        string strSQL = "select * " +
                            "from NS_ScanMembers where ScanID = {0}";
                        strSQL = FormatSQL(strSQL, ScanID);
                        // All columns are loaded, but only TargetTypeID and Target of the single
                        // row are used.
                        FillDataset(strSQL, dsData, "ScanMembers");

                        // A scan with zero or several member rows is skipped entirely, even if one
                        // of those rows targets a group.
                        if (dsData.Tables["ScanMembers"].Rows.Count == 1) {
                            // Target type 9 is a group
                            if(global::iQNetScan.DAL.Utils.GetLong(
                                dsData.Tables["ScanMembers"].Rows[0]["TargetTypeID"]).Equals(
                                9L)) {
                                // Set before the remaining queries run, so if one of them throws,
                                // the caller gets Applicable true along with whatever entries were
                                // merged so far.
                                Applicable = true;
                                // For a group target, the Target column holds the GroupID that the
                                // NS_GroupStandards query below filters on.
                                long lngGroupID = 
                                    global::iQNetScan.DAL.Utils.GetLong(
                                    dsData.Tables["ScanMembers"].Rows[0]["Target"]);

                                // Get default software settings
                                strSQL = "select m.StandardID as StandardID, " +
                                    "m.SoftwareID as SoftwareID, " +
                                    "m.Required as Required " +
                                    "from NS_StandardsMembers m, NS_Standards s " +
                                    "where s.SiteID={0} " +
                                    "and m.StandardID = {1}";
                                // StandardID 0 supplies the base layer of Required flags that the
                                // group's standards later overwrite.
                                strSQL = FormatSQL(strSQL, MainApp.SiteID, 0);
                                // Requested under the name DefaultMembers, separate from the
                                // StandardsMembers name used for each group standard below.
                                FillDataset(strSQL, dsData, "DefaultMembers");

                                foreach(System.Data.DataRow objRow in 
                                    dsData.Tables["DefaultMembers"].Rows) {
                                    hashSMembers[
                                        global::iQNetScan.DAL.Utils.GetLong(
                                        objRow["SoftwareID"])] = 
                                        global::iQNetScan.DAL.Utils.GetBool(
                                        objRow["Required"]);
                                }

                                // Rank desc visits the highest-Rank standard first, and each later
                                // write replaces an entry. A SoftwareID found in several standards
                                // therefore ends with the Required flag of the lowest-Rank one.
                                // For example, default 12→false, Rank 5 12→true and Rank 1
                                // 12→false give 12L→false.
                                strSQL = "Select * from NS_GroupStandards where GroupID = {0} order by Rank desc";
                                strSQL = FormatSQL(strSQL, lngGroupID);
                                FillDataset(strSQL, dsData, "GroupStandards");

                                foreach (System.Data.DataRow objGSRow in 
                                    dsData.Tables["GroupStandards"].Rows) {
                                    strSQL = "select m.StandardID as StandardID, " +
                                        "m.SoftwareID as SoftwareID, " +
                                        "m.Required as Required " +
                                        "from NS_StandardsMembers m, NS_Standards s " +
                                        "where s.SiteID={0} " +
                                        "and m.StandardID = {1}";
                                    // Each group row's StandardID fills {1}, so one members query
                                    // runs per standard attached to the group.
                                    strSQL = FormatSQL(strSQL,
                                        MainApp.SiteID,
                                        global::iQNetScan.DAL.Utils.GetLong(
                                        objGSRow["StandardID"]));
                                    FillDataset(strSQL, dsData, "StandardsMembers");

                                    foreach(System.Data.DataRow objRow in 
                                        dsData.Tables["StandardsMembers"].Rows) {
                                        // Overwrites both the default entries and entries from
                                        // standards visited earlier.
                                        hashSMembers[
                                            global::iQNetScan.DAL.Utils.GetLong(
                                            objRow["SoftwareID"])] = 
                                            global::iQNetScan.DAL.Utils.GetBool(
                                            objRow["Required"]);
                                    }
                                }
                            }
                        }
                        // Cleanup
                        dsData.Clear();
                        dsData = null;
                    } catch(System.Exception ex) {
                        System.Diagnostics.Trace.WriteLineIf(
                            MainApp.LogTrace.TraceError, ex);
                        return hashSMembers;
                    }
                } finally {
                    CloseConnection();
                    System.Diagnostics.Trace.WriteLineIf(
                        MainApp.LogTrace.TraceVerbose,
                        "End DB.GetScanSoftwareStandards()"
                        );
                }
            }
            return hashSMembers;
        }
        #endregion

        #region GetAssignedLicenses
        /// <summary>
        /// Passes 0 to the single-argument GetAssignedLicenses overload.
        /// </summary>
        internal System.Collections.ArrayList
            GetAssignedLicenses() {
            return GetAssignedLicenses(0);
        }
        #endregion

        #endregion

    }
}
