/*
 * Reads the scan service's lookup data from the scan tables and writes one machine's batch of scan
 * results. The lookup data covers machines, credentials, groups and their members, risk members,
 * free text, software categories, result values and result instances. Each lookup builds its SQL
 * with FormatSQL, fills a DataSet through FillDataset, and maps each row with the DAL Utils
 * getters into a Hashtable, an ArrayList or a single value. Most lookups catch exceptions, trace
 * them, and return whatever they had collected, so callers get an empty or partial result instead
 * of an error. SaveScanResults stages a BulkResult into NS_ResultStaging under a new GUID, in
 * batches of up to 1000 rows, and then runs ResultEx_cr for that GUID. It retries each of the two
 * phases and checks iQNetScan.ScanCancelled throughout, and the base class's isMySQL and
 * isSQLServer flags choose which SQL syntax is built.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

using solvoDor;

using solvoDor.Service;
using solvoDor.iQNetScan;
using iQNetScan.DAL;


namespace solvoDor.Service.iQNetScan {
    #region Scan Database class
    internal partial class iQNetScanServiceDatabase : iQDatabase {

        /// <summary>
        /// Finds a machine by target name within a site. It returns null when no row matches or the
        /// query fails. If several rows match, each row replaces the Machine built from the
        /// previous one, so the last row returned wins.
        /// </summary>
        internal Machine GetMachine (string MachineName, long SiteID) {
            Machine Machine = null;
            string strsql = "";

            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachine()");

                DataSet dsMachine = new DataSet();
                // The name is trimmed and upper-cased before matching, so a stored Target is found
                // only if it equals that upper-case form as the database compares it. For example,
                // " pc01 " is matched as "PC01".
                strsql = this.FormatSQL ("SELECT * FROM NS_Machines WHERE Target={0} AND SiteID={1}", 
                                         MachineName.Trim().ToUpper(), SiteID);
                this.FillDataset (strsql, dsMachine, "Machines");

                foreach (DataRow drM in dsMachine.Tables["Machines"].Rows) {
                    Machine                 = new Machine();
                    Machine.ID              = global::iQNetScan.DAL.Utils.GetLong( drM["ID"] );
                    Machine.Target          = global::iQNetScan.DAL.Utils.GetString( drM["Target"] );
                    Machine.TargetTypeID    = global::iQNetScan.DAL.Utils.GetLong( drM["TargetTypeID"] );
                    Machine.LastSeen		= global::iQNetScan.DAL.Utils.GetDateTime( drM["LastSeen"] );
                    Machine.CPU             = global::iQNetScan.DAL.Utils.GetString( drM["CPU"] ); 
                    Machine.IPAddress       = global::iQNetScan.DAL.Utils.GetString( drM["IPAddress"] );
                    Machine.OS              = global::iQNetScan.DAL.Utils.GetString( drM["OS"] );
                    Machine.RAM             = global::iQNetScan.DAL.Utils.GetString( drM["RAM"] );
                    Machine.SerialNumber    = global::iQNetScan.DAL.Utils.GetString( drM["SerialNumber"] );
                    Machine.ServicePack     = global::iQNetScan.DAL.Utils.GetString( drM["ServicePack"] );                    
                    Machine.Username        = global::iQNetScan.DAL.Utils.GetString( drM["Username"] );
                }
            } catch (Exception ex) {
                // Errors are only traced. The caller gets null, or the Machine from the last row
                // read before the failure, which may be partly filled.
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachine()");
            return Machine;
        }
        /// <summary>
        /// Builds a map from machine ID to Target name for the machines in the site that are
        /// flagged for monitoring. The keys are boxed long values, so lookups must use long keys: a
        /// Hashtable does not treat an int 5 as equal to a long 5.
        /// </summary>
        internal Hashtable GetMonitoredMachines (long SiteID) {
            Hashtable hsMachines = new Hashtable();
            string strsql = "";

            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMonitoredMachines()");

                DataSet dsMachines = new DataSet();
                // The placeholders are filled by index, not by position: {0} receives SiteID and
                // {1} receives "Y", even though they appear in the opposite order in the text.
                strsql = this.FormatSQL ("SELECT * FROM NS_Machines WHERE Monitor={1} AND SiteID={0}", 
                                         SiteID, "Y");
                this.FillDataset (strsql, dsMachines, "Machines");
                foreach (DataRow drM in dsMachines.Tables["Machines"].Rows) {
                    long id     = global::iQNetScan.DAL.Utils.GetLong( drM["ID"] );
                    string name = global::iQNetScan.DAL.Utils.GetString( drM["Target"] );
                    // A duplicate ID overwrites the earlier name. On error, the map holds the rows
                    // read before the failure.
                    hsMachines[id] = name;
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMonitoredMachines()");
            return hsMachines;
        }
        /// <summary>
        /// Loads the site's credentials, keyed by the Target string exactly as stored. A later row
        /// with the same Target replaces the earlier one, and an error leaves only the rows read so
        /// far.
        /// </summary>
        internal Hashtable GetCredentials (long SiteID) {
            Hashtable hsCred = new Hashtable();

            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetCredentials()");

                DataSet dsCred = new DataSet();
                string strsql = this.FormatSQL ("select * from IQ_Credentials WHERE SiteID={0}", SiteID);
                this.FillDataset (strsql, dsCred, "Credentials");
                foreach (DataRow drC in dsCred.Tables["Credentials"].Rows) {
                    Credentials cred     = new Credentials();
                    cred.Target          = global::iQNetScan.DAL.Utils.GetString( drC["Target"] );
                    cred.TargetTypeID    = global::iQNetScan.DAL.Utils.GetLong( drC["TargetTypeID"] );
                    cred.Domain          = global::iQNetScan.DAL.Utils.GetString( drC["Domain"] );
                    cred.Username        = global::iQNetScan.DAL.Utils.GetString( drC["Username"] );
                    // The Password field is filled from the Passwd column.
                    cred.Password        = global::iQNetScan.DAL.Utils.GetString( drC["Passwd"] );
                    hsCred[cred.Target] = cred;
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetCredentials()");
            return hsCred;
        }
        /// <summary>
        /// Loads the site's groups, keyed by group ID as a boxed long. Duplicate IDs keep the last
        /// row, and an error returns the groups read so far.
        /// </summary>
        internal Hashtable GetGroups (long SiteID) {
            Hashtable hsGroup = new Hashtable();

            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetGroups()");

                DataSet dsGroup = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_Groups WHERE SiteID={0}", SiteID);
                this.FillDataset (strsql, dsGroup, "Groups");
                foreach (DataRow drG in dsGroup.Tables["Groups"].Rows) {
                    Group Group     = new Group();
                    Group.ID        = global::iQNetScan.DAL.Utils.GetLong( drG["ID"] );
                    Group.Name      = global::iQNetScan.DAL.Utils.GetString( drG["Name"] );
                    hsGroup[Group.ID] = Group;
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetGroups()");
            return hsGroup;
        }
        /// <summary>
        /// Returns the name of the group with the given ID. The result is an empty string when no
        /// row matches or the query fails, and the last row wins if several match.
        /// </summary>
        internal string GetGroupName (long GroupID) {
            string strName = "";
            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetGroupName()");
                DataSet dsGroup = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_Groups where ID={0}", GroupID);
                this.FillDataset (strsql, dsGroup, "Group");
                foreach (DataRow drG in dsGroup.Tables["Group"].Rows) {
                    strName = global::iQNetScan.DAL.Utils.GetString( drG["Name"] );
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetGroupName()");
            return strName;
        }
        /// <summary>
        /// Returns the ID of the first group with this name in the site, or -1 if there is none.
        /// Unlike the lookups around it, it has no try/catch, so database errors reach the caller.
        /// </summary>
        internal long GetGroupID (string GroupName, long SiteID) 
        {
            long lGroupID = -1;

            //locate the id associated with the group name by searching 
            //the collection for the groups in the db
            DataSet dsGroup = new DataSet();
            string strsql = this.FormatSQL("SELECT * FROM NS_Groups WHERE Name = {0} AND SiteID = {1}", 
                                                    GroupName, SiteID);
            this.FillDataset(strsql, dsGroup, "Groups");

            // Checking that the table exists as well as its row count means a missing or empty
            // result gives -1 instead of an exception.
            if (dsGroup.Tables.Contains("Groups") && dsGroup.Tables["Groups"].Rows.Count > 0)
            {
                 lGroupID = global::iQNetScan.DAL.Utils.GetLong( dsGroup.Tables["Groups"].Rows[0]["ID"] );
            }

            return lGroupID;
        }

        /// <summary>
        /// Loads the members of one group, keyed by Target. A target listed twice in the group
        /// keeps only its last row. On error, the members read so far are returned.
        /// </summary>
        internal Hashtable GetGroupMembers (long GroupID) {
            Hashtable hsGroupMember = new Hashtable();

            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetGroupMembers()");

                DataSet dsGroupMembers = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_GroupMembers where GroupID = {0}",GroupID);
                this.FillDataset (strsql, dsGroupMembers, "GroupMembers");
                foreach (DataRow dr in dsGroupMembers.Tables["GroupMembers"].Rows) {
                    GroupMember GrpMem      = new GroupMember();
                    GrpMem.GroupID          = global::iQNetScan.DAL.Utils.GetLong(dr["GroupID"]);
                    GrpMem.Target           = global::iQNetScan.DAL.Utils.GetString(dr["Target"]);
                    GrpMem.TargetTypeID     = global::iQNetScan.DAL.Utils.GetLong(dr["TargetTypeID"]);                    
                    hsGroupMember[GrpMem.Target] = GrpMem;
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetGroupMembers()");
            return hsGroupMember;
        }
        /// <summary>
        /// Returns every risk member as a RiskMember in the query's RiskType order. The finally
        /// block writes the end trace whether or not the query failed.
        /// </summary>
        internal ArrayList GetRiskMembers () {
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetRiskMembers()");
            ArrayList alRiskMembers = new ArrayList();
            try {
                DataSet dsRiskMembers = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_RiskMembers order by RiskType");
                this.FillDataset (strsql, dsRiskMembers, "RiskMembers");
                foreach (DataRow dr in dsRiskMembers.Tables["RiskMembers"].Rows) {
                    RiskMember rm       = new RiskMember();
                    rm.SoftwareID       = global::iQNetScan.DAL.Utils.GetLong(dr["SoftwareID"]);
                    rm.RiskType         = global::iQNetScan.DAL.Utils.GetLong(dr["RiskType"]);                    
                    alRiskMembers.Add(rm);
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            } finally {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetRiskMembers()");
            }
            return alRiskMembers;
        }
        /// <summary>
        /// Maps SoftwareID to RiskType. Rows arrive ordered by RiskType, so a software ID that
        /// belongs to several risk types keeps the one written last. For example, software 7 in
        /// types 1 and 3 maps to 3. Its trace text is the same as GetRiskMembers.
        /// </summary>
        internal Hashtable GetRiskMembersKeyedBySoftwareID () {
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetRiskMembers()");
            Hashtable hsRiskMembers = new Hashtable();
            try {
                DataSet dsRiskMembers = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_RiskMembers order by RiskType");
                this.FillDataset (strsql, dsRiskMembers, "RiskMembers");
                foreach (DataRow dr in dsRiskMembers.Tables["RiskMembers"].Rows) {
                    long softwareid           = global::iQNetScan.DAL.Utils.GetLong(dr["SoftwareID"]);
                    long risktype             = global::iQNetScan.DAL.Utils.GetLong(dr["RiskType"]);                    
                    hsRiskMembers[softwareid] = risktype;
                }
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            } finally {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetRiskMembers()");
            }
            return hsRiskMembers;
        }
        /// <summary>
        /// Groups software IDs into an ArrayList for each RiskType. For example, rows (type 1,
        /// software 10), (1, 11) and (2, 12) give {1: [10, 11], 2: [12]}.
        /// </summary>
        internal Hashtable GetRiskRisksKeyedbyRiskType () {
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetRiskMembers()");
            Hashtable hsRiskMembers = new Hashtable();
            try {
                DataSet dsRiskMembers = new DataSet();
                string strsql = this.FormatSQL ("select * from NS_RiskMembers order by RiskType");
                this.FillDataset (strsql, dsRiskMembers, "RiskMembers");
                foreach (DataRow dr in dsRiskMembers.Tables["RiskMembers"].Rows) {
                    long risktype             = global::iQNetScan.DAL.Utils.GetLong(dr["RiskType"]);
                    // The cast yields null for a type not seen yet, which starts a new list.
                    ArrayList al              = (ArrayList)hsRiskMembers[risktype];
                    if ( al == null ) {
                        al = new ArrayList();
                    }
                    al.Add(global::iQNetScan.DAL.Utils.GetLong(dr["SoftwareID"]));
                    // Storing the list is what puts a new type's list into the table. For later
                    // rows of the same type, it stores the same list object again.
                    hsRiskMembers[risktype] = al;
                }
            } catch (Exception ex) {                
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            } finally {
                Trace.WriteLineIf ( iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetRiskMembers()");
            }
            return hsRiskMembers;
        }
        /// <summary>
        /// Maps MachineID to that machine's PCFreeText. A machine with several rows keeps the last
        /// one, and an error returns what was read so far.
        /// </summary>
        internal Hashtable GetFreeText() {            
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetFreeText()");
            Hashtable ht = new Hashtable();
            try {
                DataSet ds = new DataSet();
                string sql = "SELECT * FROM NS_FreeText";
                this.FillDataset (sql, ds, "FreeText");

                foreach(DataRow dr in ds.Tables["FreeText"].Rows) {
                    ht[global::iQNetScan.DAL.Utils.GetLong(dr["MachineID"])] = global::iQNetScan.DAL.Utils.GetString(dr["PCFreeText"]);
                }
                // The rows have already been copied into ht, so the DataSet is cleared and dropped
                // before returning.
                ds.Clear();
                ds = null;
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            } finally {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetFreeText()");
            }
            return ht;
        }
        /// <summary>
        /// Maps software category ID to category Name. It follows the same pattern as GetFreeText:
        /// the last row wins on a duplicate ID, and the partial map is returned on error.
        /// </summary>
        internal Hashtable GetCategories () {            
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetCategories()");
            Hashtable ht = new Hashtable();
            try {
                DataSet ds = new DataSet();
                string sql = "SELECT * FROM NS_SoftwareCategories";
                this.FillDataset (sql, ds, "Categories");

                foreach(DataRow dr in ds.Tables["Categories"].Rows) {
                    ht[global::iQNetScan.DAL.Utils.GetLong(dr["ID"])] = global::iQNetScan.DAL.Utils.GetString(dr["Name"]);
                }
                ds.Clear();
                ds = null;
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
            } finally {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetCategories()");
            }
            return ht;
        }
        /// <summary>
        /// Deletes every NS_InstalledSoftware row for one machine. Unlike the lookups, it logs
        /// failures with the machine ID and rethrows them, so the caller must handle the error.
        /// </summary>
        internal void ClearInstalledSoftwareFor(long MachineID) {
            try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.ClearNS_Installed()");
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "Clearing installed software for MachineID: " + MachineID);

                // Clear out collection table     
                string strsql = this.FormatSQL("DELETE FROM NS_InstalledSoftware WHERE MachineID={0}", MachineID);
                this.ExecuteNonQuery(strsql);
            } catch (Exception ex) {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, 
                    "An error occured while clearing the installed software for MachineID:" + 
                    MachineID + 
                    " Error: " + 
                    ex);
                throw;
            } finally {                
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.ClearNS_Installed()");
            }

        }

        /// <summary>
        /// Returns the ID of a stored result value, or -1 if none matches. A null argument matches
        /// the row whose ResultValue IS NULL. Otherwise the stored column is upper-cased in SQL and
        /// compared with strResult, which is passed as given. When several rows match, the last ID
        /// is returned. Errors go to the caller.
        /// </summary>
        internal long GetResultID (string strResult) 
        {
        	long lRetVal = -1;

	        try 
	        {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetResultID()");
		        DataSet dsResults = new DataSet();
		        string strSQL = "";
		
		        if ( strResult == null ) 
		        {
			        strSQL = "SELECT ID FROM NS_ResultValues WHERE ResultValue IS NULL";
		        } 
                else 
                {
                    // Limit our lookup search to first 512 charaters
                    int nCharLimit = 512;
                    // Values longer than 512 characters are cut to their first 512 before the
                    // lookup. For example, a 600-character string is searched using its first 512
                    // characters.
                    if (strResult.Length > nCharLimit) 
                        strResult = strResult.Substring(0, nCharLimit);

			        strSQL = this.FormatSQL("SELECT ID FROM NS_ResultValues WHERE UPPER(ResultValue)={0}", strResult);
		        }

		        this.FillDataset (strSQL, dsResults, "Results");
		
		        foreach ( DataRow drTmp in dsResults.Tables["Results"].Rows ) 
		        {
			        lRetVal = global::iQNetScan.DAL.Utils.GetLong( drTmp["ID"] );
		        }
	        } 
            catch (Exception ex) 
            {
		        throw ex;
	        }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetResultID()");
            return lRetVal;
        }
        /// <summary>
        /// Returns the ID of the first result instance whose upper-cased text equals the argument,
        /// or -1 if none does. A null argument throws at the Length check, and that exception, like
        /// any database error, reaches the caller.
        /// </summary>
        internal long GetInstanceID (string strInstance) {
	        long lRetVal = -1;
	        try {
                Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetInstanceID()");
                
                // Limit our lookup search to first 512 charaters
                int nCharLimit  = 512;
                // The same 512-character cut as GetResultID is applied before searching.
                if (strInstance.Length > nCharLimit) 
                    strInstance = strInstance.Substring(0, nCharLimit);

                DataSet dsInstance = new DataSet();
                string strSQL = this.FormatSQL ("SELECT ID FROM NS_ResultInstances WHERE UPPER(Instance)={0}", strInstance);
                this.FillDataset (strSQL, dsInstance, "Instances");
                foreach ( DataRow drTmp in dsInstance.Tables["Instances"].Rows ) {
                    lRetVal = global::iQNetScan.DAL.Utils.GetLong( drTmp["ID"] );
                    // Only the first matching row is used, unlike GetResultID, which keeps the
                    // last.
                    break;
                }
	        } catch (Exception ex) {
		        throw ex;
	        }
            Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetInstanceID()");
	        return lRetVal;
        }
        /// <summary>
        /// Maps every result instance ID to its Instance text. Errors are traced and the map read
        /// so far is returned.
        /// </summary>
        internal Hashtable GetInstanceValuesOrderedByID () {
	        Hashtable htValues = new Hashtable();
	        try {
		        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetInstancesOrderedByID()");
		        DataSet dsInstances = new DataSet();
		        string strSQL = "SELECT * FROM NS_ResultInstances";
		        this.FillDataset (strSQL, dsInstances, "Instances");

		        foreach ( DataRow drTmp in dsInstances.Tables["Instances"].Rows ) {
		            long lID    = global::iQNetScan.DAL.Utils.GetLong(drTmp["ID"]);
		            string sVal = global::iQNetScan.DAL.Utils.GetString(drTmp["Instance"]);
		            htValues[lID] = sVal;
		        }
	        } catch (Exception ex) {
		        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
	        }
	        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetInstancesOrderedByID()");
	        return htValues;
        }
        /// <summary>
        /// Maps every result value ID to its ResultValue text, with the same error handling as
        /// GetInstanceValuesOrderedByID.
        /// </summary>
        internal Hashtable GetResultValuesOrderedByID () {
	        Hashtable htValues = new Hashtable();
	        try {
		        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetResultsOrderedByID()");
		        DataSet dsResults = new DataSet();
		        string strSQL = "SELECT * FROM NS_ResultValues";
		        this.FillDataset (strSQL, dsResults, "Results");

		        foreach ( DataRow drTmp in dsResults.Tables["Results"].Rows ) {
		            long lID    = global::iQNetScan.DAL.Utils.GetLong(drTmp["ID"]);
		            string sVal = global::iQNetScan.DAL.Utils.GetString(drTmp["ResultValue"]);
		            htValues[lID] = sVal;
		        }
	        } catch (Exception ex) {
		        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceError, ex);
	        }
	        Trace.WriteLineIf (iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetResultsOrderedByID()");
	        return htValues;
        }

        /// <summary>
        /// Stages and commits one machine's scan results. It returns true when the results were
        /// committed, or when there was nothing to save, in which case Error stays null. It returns
        /// false with Error set when the scan is cancelled, when every staging or commit attempt
        /// fails, or when anything else throws.
        /// </summary>
        internal bool SaveScanResults(BulkResult bRes, out string Error)
        {
            Error = null;
            bool isSaved = false;
            // ntries bounds both phases. The staging loop runs i = 1..3, giving up to three
            // attempts. The commit loop runs i = 1..2, giving up to two.
            int ntries = 3;

            try
            {
                // Cancellation is checked before any work, at the start of each attempt, for each
                // result, and after each result, so a cancel stops the save quickly.
                if (iQNetScan.ScanCancelled)
                {
                    Error = "Scan cancelled";
                    return false;
                }

                //no results to save?
                if (bRes.Results == null)
                    return true;

                if (bRes.Results.Count < 1)
                    return true;

                // This start time is reset before the commit, so the logged duration covers only
                // the stored procedure call.
                DateTime dtstart = DateTime.Now;
                bool written = false;
                string scanGuid = "";

                // Each staging attempt builds everything again: a new GUID, a new expiry and a new
                // query. Rows that a failed attempt had already sent stay under that attempt's
                // GUID, while the commit uses only the GUID of the last attempt.
                for (int i = 1; i <= ntries; i++) {
                    try {
                        if (iQNetScan.ScanCancelled)
                        {
                            Error = "Scan cancelled";
                            return false;
                        }

                        if (bRes.Results == null || bRes.Results.Count < 1)
                        {
                            return true;
                        }

                        // generate a guid initially and only once for this machine
                        scanGuid = Guid.NewGuid().ToString();

                        // user is presumed to be using local time - it is possible
                        // for this scan to be the subject of a large lag between
                        // return from the target over the network and insert as the scanners
                        // are often pretty bad at managing resources
                        DateTime expiry = DateTime.Now;

                        // we only keep for 3 days before we get rid, giving the user 2 chances
                        // to get his results processed
                        expiry = expiry.Add(new TimeSpan(3, 0, 0, 0, 0));
                        // The expiry is local time three days ahead, written as yyyy-MM-dd
                        // HH:mm:ss text inside the SQL. For example, a batch staged at 14:05
                        // expires three days later at 14:05.
                        string expiryStr = expiry.ToString("yyyy-MM-dd HH:mm:ss");

                        // The capacity only sizes the first buffer. Later batches start from a new
                        // default StringBuilder that grows as rows are appended.
                        System.Text.StringBuilder query = new System.Text.StringBuilder(50000);

                        // use different syntax for writing and committing parked rows
                        // for MySQL 4 vs SQL Server:
                        // MySQL4 accepts the claise '(12,3412,"abcd"),(123,1242,null);'
                        // SQL Server accepts "SELECT 12, 3412, "abdc" UNION ALL SELECT 123,,1242, NULL;"
                        if (base.isMySQL)
                            query.Append("INSERT INTO NS_ResultStaging (ScanGuid, WMIPropertyID, ResultInstance, ResultValue, ExpiryDate, ScanID, MachineID) VALUES ");
                        else if (base.isSQLServer)
                            query.Append("INSERT INTO NS_ResultStaging (ScanGuid, WMIPropertyID, ResultInstance, ResultValue, ExpiryDate, ScanID, MachineID) ");

                        // iterate over results writing to the results-staging table
                        int internalPos = 0;
                        // totalPos counts every result, while internalPos counts only the rows
                        // appended to the current batch. A result with a null Instance is counted
                        // in totalPos but never written.
                        int totalPos = 0;
                        int totalItems = bRes.Results.Count;

                        foreach (solvoDor.iQNetScan.Result snmpResult in bRes.Results) 
                        {
                            if (iQNetScan.ScanCancelled)
                            {
                                Error = "Scan cancelled";
                                return false;
                            }

                            totalPos++;

                            if (snmpResult.Instance != null) {
                                internalPos++;
                                // Trim result value down to NVARCHAR(512)
                                if (snmpResult.Instance.Length > WMI_CPU_CURRENT) 
                                    snmpResult.Instance = snmpResult.Instance.Substring(0, WMI_CPU_CURRENT);
                                // ResultValue is capped at the same WMI_CPU_CURRENT length as
                                // Instance. A null ResultValue is left null and written as SQL
                                // NULL below.
                                if (snmpResult.ResultValue != null && snmpResult.ResultValue.Length > WMI_CPU_CURRENT) 
                                    snmpResult.ResultValue = snmpResult.ResultValue.Substring(0, WMI_CPU_CURRENT);

                                // SQL Server and MYSQL uses different syntax here
                                // add new/modified MachineID
                                if (base.isMySQL) {
                                    // For MySQL, each row is a tuple in double quotes ending in
                                    // ",\n". A double quote inside the text becomes two single
                                    // quotes, and each backslash is doubled.
                                    if (snmpResult.ResultValue == null)
                                        query.AppendFormat("(\"{0}\", {1}, \"{2}\", NULL, \"{3}\", {4}, {5}),\n", scanGuid, 
                                            snmpResult.WMIPropertyID, snmpResult.Instance.Replace("\"", "''").Replace("\\", @"\\"),
                                            expiryStr, bRes.ScanID.ToString(), bRes.MachineID.ToString()
                                        );
                                    else query.AppendFormat("(\"{0}\", {1}, \"{2}\", \"{3}\", \"{4}\", {5}, {6}),\n", scanGuid, snmpResult.WMIPropertyID,
                                                             snmpResult.Instance.Replace("\"", "''").Replace("\\", @"\\"), 
                                                             snmpResult.ResultValue.Replace("\"", "''").Replace("\\", @"\\"),
                                                             expiryStr, bRes.ScanID.ToString(), bRes.MachineID.ToString()
                                        );
                                } else if (base.isSQLServer) {
                                    // For SQL Server, each row is a SELECT ending in " UNION
                                    // ALL\n". A single quote is doubled, and a double quote
                                    // becomes four single quotes.
                                    if (snmpResult.ResultValue == null)
                                        query.AppendFormat(" SELECT '{0}', {1}, '{2}', NULL, '{3}', {4}, {5} UNION ALL\n", scanGuid, 
                                            snmpResult.WMIPropertyID, snmpResult.Instance.Replace("'", "''").Replace("\"", "''''"),
                                            expiryStr, bRes.ScanID.ToString(), bRes.MachineID.ToString()
                                        );
                                    else query.AppendFormat(" SELECT '{0}', {1}, '{2}', '{3}', '{4}', {5}, {6} UNION ALL\n", scanGuid, snmpResult.WMIPropertyID,
                                                         snmpResult.Instance.Replace("'", "''").Replace("\"", "''''"), 
                                                         snmpResult.ResultValue.Replace("'", "''").Replace("\"", "''''"),
                                                         expiryStr, bRes.ScanID.ToString(), bRes.MachineID.ToString()
                                        );
                                }
                            }

                                // A batch is sent once 1000 rows are pending, or when the last
                                // result has been reached and at least one row is pending. For
                                // example, 2500 results that all have an Instance are sent as
                                // batches of 1000, 1000 and 500. If the last results have a null
                                // Instance, the final flush still fires as long as earlier rows
                                // are pending.
                                if (internalPos >= 1000 || (totalPos >= totalItems && internalPos > 0)) {
                                    // order matters here - remove the last n characters in the resulting string
                                    int cutOff = query.Length;

                                    if (base.isMySQL)
                                    {
                                        // Removes the trailing ",\n" (2 characters), so the VALUES
                                        // list ends on a closing parenthesis.
                                        query = query.Remove(cutOff - 2, 2);
                                    }
                                    else if (base.isSQLServer)
                                    {
                                        // Removes "UNION ALL\n" (10 characters). Only the leading
                                        // space of the last separator is left, so the statement
                                        // ends on the final SELECT.
                                        query = query.Remove(cutOff - 10, 10);
                                    }

                                    if (query.ToString().EndsWith("Ex")) continue;
                                    
                                    // if last block then send count(ScanGuid) to end of batch
                                    if (totalPos == totalItems)
                                    {
                                        // The final batch carries a count of the rows staged under
                                        // this GUID, and the batch and count are sent together
                                        // through ExecuteScalar.
                                        query.Append(string.Format(";SELECT COUNT(ScanGuid) FROM NS_ResultStaging WHERE ScanGuid = '{0}'", scanGuid));

                                        ExecuteScalar(query.ToString());
                                    }
                                    else
                                    {
                                        // Intermediate batches are sent as plain inserts.
                                        ExecuteNonQuery(query.ToString());
                                    }

                                    // reset the query string and internal positional value
                                    query = new System.Text.StringBuilder();
                                    // The new buffer must start with the same INSERT header so
                                    // that the next row appended forms a valid statement.
                                    // internalPos is then reset to restart the 1000-row count.
                                    if (base.isMySQL) {
                                        query.Append("INSERT INTO NS_ResultStaging (ScanGuid, WMIPropertyID, ResultInstance, ResultValue, ExpiryDate, ScanID, MachineID) VALUES ");
                                    } else if (base.isSQLServer) {
                                        query.Append("INSERT INTO NS_ResultStaging (ScanGuid, WMIPropertyID, ResultInstance, ResultValue, ExpiryDate, ScanID, MachineID) ");
                                    }

                                    internalPos = 0;  
                                }
                                    
                                // A cancel after some batches were sent leaves those rows staged
                                // under this GUID and not committed.
                                if (iQNetScan.ScanCancelled)
                                {
                                    Error = "Scan cancelled";
                                    return false;
                                }
                            
                        }

                        // This is reached only after every result was processed without an
                        // exception. The break ends the staging retries.
                        written = true;  // if we get here we wrote everything to the database
                        
                        // try and commit
                        break;
                    }
                    catch (Exception e) 
                    {
                        //catch and try again, sleeping...
                        Error = e.Message;
                        // The failure is traced whether or not verbose logging is on. The method
                        // then waits 2.5 seconds before the next attempt, and Error keeps the most
                        // recent message.
                        Trace.WriteLine(string.Format("Unable to park results for id {0}, {1}", 
                                bRes.MachineID, e.Message));
                        written = false;
                        Thread.Sleep(2500);
                    }
                }

                // If all three staging attempts failed, the commit is skipped and the method
                // returns false with the last staging error.
                if (written)                    // write to DB successful, commit
                {
                    for (int i = 1; i < ntries; i++) {
                        try {
                            if (iQNetScan.ScanCancelled)
                            {
                                Error = "Scan cancelled";
                                return false;
                            }

                            dtstart = DateTime.Now;
                            Parameter[] parms = new Parameter[1];

                            // The GUID is passed as an input string parameter sized to its own
                            // length, which is 36 characters for Guid.ToString().
                            parms[0] = new Parameter("ScanGuid", System.Data.DbType.String, scanGuid.Length, System.Data.ParameterDirection.Input, scanGuid);
                            // isSaved becomes true only if this stored procedure call returns
                            // without throwing.
                            this.ExecuteStoredProcedure("ResultEx_cr", parms);

                            Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, string.Format("Results written/committed for {0}, {1}", 
                                bRes.MachineID.ToString(), DateTime.Now.Subtract(dtstart)));

                            isSaved = true;
                            break;
                        } 
                        catch (Exception e) 
                        {
                            // After a failed commit the method waits 2.5 seconds and retries once.
                            // If that also fails, the loop ends and the method returns false with
                            // the last error.
                            Error = e.Message;
                            Trace.WriteLine(string.Format("Unable to write results for id {0}, {1}", 
                                    bRes.MachineID.ToString(), e.ToString()));

                            Thread.Sleep(2500);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Anything thrown outside the retry loops lands here and yields false with its
                // message. For example, a null bRes throws when bRes.Results is read.
                Error = ex.Message;
            }
            return isSaved;
        }
    }
    #endregion
}
