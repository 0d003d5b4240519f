/*
 * Reads and writes the asset database for license assignment and for audit and scan reports,
 * scoped to the current site through MainApp.SiteID. Each query method picks a MySQL or SQL Server
 * form of its SQL from isMySQL or isSQLServer, builds the text with String.Format, and runs it
 * through the base FillDataset, GetValue, ExecuteNonQuery or stored-procedure helpers. Most
 * methods wrap their database work in try/catch, write the exception to Trace, and return whatever
 * they have built so far. The States and SubStates enums hold the numeric status ids that the
 * queries and summaries compare against.
 */
using System;
using System.Data;
using System.Collections;

using System.Diagnostics;
using solvoDor.Collections;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
	internal partial class iQNetScanApplicationDatabase : iQDatabase
	{
		#region Assigned Licenses methods

		/// <summary>
		/// This method implements the ucAssignedLicenses_GetSoftware Stored Procedure
		/// </summary>
		/// <param name="CategoryID">int : Identifies the category ID</param>
		/// <param name="InstalledOnly">bool : Flag to indicate whether to the installed license count</param>
		/// <returns>DataSet : The users currently configured assigned licenses</returns>
		internal DataSet ucAssignedLicenses_GetSoftware(int CategoryID, bool InstalledOnly)
		{
			// Declared outside the try so the catch path can still return it: null if the DataSet
			// constructor itself failed, otherwise a DataSet that may have no "Software" table.
			DataSet ds = null;
			try
			{
				ds = new DataSet();

                // The query is chosen in layers, and each later assignment replaces the one
                // before. The default lists software installed on at least one machine of the
                // current site. For example, CategoryID = 5 and InstalledOnly = true ends at the
                // second query, while InstalledOnly = false always ends at the third or fourth.
                string sql = String.Format("SELECT s.ID, s.Name FROM NS_Software AS s " +
                   " INNER JOIN NS_InstalledSoftware AS ins ON ins.SoftwareID = s.ID " +
                   " INNER JOIN NS_Machines AS m ON ins.MachineID = m.ID" +
                   " LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0}" +
                   " WHERE m.SiteID = {0} " +
                   " GROUP BY s.ID, s.Name ORDER BY s.Name", MainApp.SiteID);

                // Only positive category ids filter, so 0 or a negative id means all categories.
                if (CategoryID > 0)
                {
                    sql = String.Format("SELECT s.ID, s.Name FROM NS_Software AS s " +
                      " INNER JOIN NS_InstalledSoftware AS ins ON ins.SoftwareID = s.ID " +
                       " INNER JOIN NS_Machines AS m ON ins.MachineID = m.ID" +
                      " LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0}" +
                      " WHERE s.SoftwareCategoryID = {1} AND m.SiteID = {0} " +
                      " GROUP BY s.ID, s.Name ORDER BY s.Name", MainApp.SiteID, CategoryID);
                }

				// With LEFT joins and no machine-site condition, every software row is listed,
				// even software installed nowhere. GROUP BY s.ID, s.Name folds the duplicate rows
				// that the joins produce back to one row per software.
				if (!InstalledOnly)
				{
                    sql = String.Format("SELECT s.ID, s.Name FROM NS_Software AS s " +
                        " LEFT JOIN NS_InstalledSoftware AS ins ON ins.SoftwareID = s.ID " +
                        " LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0}" +
                        " GROUP BY s.ID, s.Name ORDER BY s.Name", MainApp.SiteID);

                    if (CategoryID > 0)
                    {
                        sql = String.Format("SELECT s.ID, s.Name FROM NS_Software AS s " +
                            " LEFT JOIN NS_InstalledSoftware AS ins ON ins.SoftwareID = s.ID " +
                            " LEFT JOIN NS_SoftwareLicensing AS sl ON sl.SoftwareID = s.ID AND sl.SiteID = {0}" +
                            " WHERE s.SoftwareCategoryID = {1} " +
                            " GROUP BY s.ID, s.Name ORDER BY s.Name", MainApp.SiteID, CategoryID);
                    }
				}

                // The rows land in a table named "Software", which callers must read by that name.
                base.FillDataset(sql, ds, "Software");
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return ds;
		}

		/// <summary>
		/// This method returns all information available about software installation ane licensing information on the specified machnies.
		/// </summary>
		/// <param name="SoftwareID">long : Software ID of the software to identify</param>
		/// <param name="ScannedOnly">bool : Identifies whether to only check that the selected machines were scanned succesfully</param>
		/// <param name="Installed">out long : Returns the number of installed machines for the specified software</param>
		/// <param name="Licensed">out long : Returns the number of licensed machines for the specified software</param>
		/// <param name="Assigned">out long : Returns the number of assigned machines for the specified software</param>
		/// <returns>DataSet : DataSet of available machines and license assignment information</returns>
		internal DataSet ucAssignedLicenses_GetMachineInfo(long SoftwareID, bool ScannedOnly, out long Installed, out long Licensed, out long Assigned)
		{
			DataSet ds = null;
			// The out values start at zero, so an exception partway through leaves zero in every
			// count not yet read, while counts already read keep their values.
			Installed = 0; Licensed = 0; Assigned = 0;
			try
			{
				ds = new DataSet();

				string sql = "";

                // When neither isMySQL nor isSQLServer is set, sql stays empty and is still passed
                // to FillDataset.
                if (isMySQL)
                {
                    if (ScannedOnly)
                    {
                        // SUBSTRING_INDEX splits Target at the first backslash: "CORP\PC01" gives
                        // Domain "CORP" and Computer "PC01", and a Target with no backslash gives
                        // the whole string for both. The doubled C# escapes produce the MySQL
                        // literal '\\', which MySQL reads as one backslash. Because the scan join
                        // is INNER and filtered to States.Scanned, only machines with a successful
                        // scan appear, and Scanned is always 'Yes'.
                        sql = String.Format("SELECT m.ID AS MachineID, SUBSTRING_INDEX(m.Target, '\\\\', 1) AS Domain, SUBSTRING_INDEX(m.Target, '\\\\', -1) AS Computer, m.Username, " +
                            "(CASE WHEN sl.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END)AS Installed, (CASE WHEN al.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END) AS Licensed, " +
                            " su.SoftwareUsage AS 'Usage', (CASE WHEN ms.StatusEnumID = 0 THEN 'Yes' ELSE 'No' END) AS Scanned" +
                            " FROM NS_Machines AS m" +
                            " INNER JOIN NS_Software AS s ON s.ID = {1}" +
                            " LEFT JOIN NS_InstalledSoftware AS sl ON sl.MachineID=m.ID AND sl.SoftwareID = s.ID" +
                            " LEFT JOIN NS_AssignedLicenses AS al ON al.MachineID = m.ID AND al.SoftwareID = s.ID" +
                            " LEFT JOIN NS_SoftwareUsage AS su ON su.SoftwareID=s.ID AND su.MachineID = m.ID" +
                            " INNER JOIN NS_MachineScans AS ms ON ms.MachineID = m.ID" +
                            " WHERE m.SiteID = {0} AND ms.StatusEnumID = {2}" +
                            " GROUP BY MachineID, Domain, Computer, Username, Installed, Licensed, `Usage`, Scanned",
                            MainApp.SiteID, SoftwareID, (int)States.Scanned);
                    }
                    else
                    {
                        // The scan join is LEFT, so every machine of the site appears. MAX over
                        // the strings 'Yes' and 'No' yields 'Yes' when any of the machine's scans
                        // has status 0, because 'Yes' sorts after 'No'. A machine with no scan
                        // rows gets 'No' through the ELSE branch.
                        sql = String.Format("SELECT m.ID AS MachineID, SUBSTRING_INDEX(m.Target, '\\\\', 1) AS Domain, SUBSTRING_INDEX(m.Target, '\\\\', -1) AS Computer, m.Username, " +
                        "(CASE WHEN sl.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END)AS Installed, (CASE WHEN al.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END) AS Licensed, " +
                        " su.SoftwareUsage AS 'Usage', MAX(CASE WHEN ms.StatusEnumID = 0 THEN 'Yes' ELSE 'No' END) AS Scanned" +
                        " FROM NS_Machines AS m" +
                        " INNER JOIN NS_Software AS s ON s.ID = {1}" +
                        " LEFT JOIN NS_InstalledSoftware AS sl ON sl.MachineID=m.ID AND sl.SoftwareID = s.ID" +
                        " LEFT JOIN NS_AssignedLicenses AS al ON al.MachineID = m.ID AND al.SoftwareID = s.ID" +
                        " LEFT JOIN NS_SoftwareUsage AS su ON su.SoftwareID=s.ID AND su.MachineID = m.ID" +
                        " LEFT JOIN NS_MachineScans AS ms ON ms.MachineID = m.ID" +
                        " WHERE m.SiteID = {0} " +
                        " GROUP BY MachineID, Domain, Computer, Username, Installed, Licensed, `Usage`;",
                        MainApp.SiteID, SoftwareID);
                    }
                }
                else if (isSQLServer)
                {
                    // Same result shape as the MySQL form. SQL Server needs every non-aggregated
                    // column in GROUP BY, so the source columns are listed instead of the aliases.
                    if (ScannedOnly)
                    {
                        // For "CORP\PC01", CHARINDEX is 5. SUBSTRING from position 0 for 5
                        // characters returns "CORP", and SUBSTRING from 6 returns "PC01". With no
                        // backslash, CHARINDEX is 0, so Domain is empty and Computer is the whole
                        // Target.
                        sql = String.Format("SELECT m.ID AS MachineID, SUBSTRING(Target, 0, CHARINDEX('\\', Target)) as Domain, SUBSTRING(Target, CHARINDEX('\\', Target) + 1, LEN(Target)) as Computer, m.Username, " +
                              "(CASE WHEN sl.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END)AS Installed, (CASE WHEN al.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END) AS Licensed, " +
                              " su.SoftwareUsage AS 'Usage', (CASE WHEN ms.StatusEnumID = 0 THEN 'Yes' ELSE 'No' END) AS Scanned" +
                              " FROM NS_Machines AS m" +
                              " INNER JOIN NS_Software AS s ON s.ID = {1}" +
                              " LEFT JOIN NS_InstalledSoftware AS sl ON sl.MachineID=m.ID AND sl.SoftwareID = s.ID" +
                              " LEFT JOIN NS_AssignedLicenses AS al ON al.MachineID = m.ID AND al.SoftwareID = s.ID" +
                              " LEFT JOIN NS_SoftwareUsage AS su ON su.SoftwareID=s.ID AND su.MachineID = m.ID" +
                              " INNER JOIN NS_MachineScans AS ms ON ms.MachineID = m.ID" +
                              " WHERE m.SiteID = {0} AND ms.StatusEnumID = {2}" +
                              " GROUP BY m.ID, m.Target, m.Username, sl.SoftwareID, al.SoftwareID, su.SoftwareUsage, ms.StatusEnumID",
                              MainApp.SiteID, SoftwareID, (int)States.Scanned);

                    }
                    else
                    {
                        sql = String.Format("SELECT m.ID AS MachineID, SUBSTRING(Target, 0, CHARINDEX('\\', Target)) as Domain, SUBSTRING(Target, CHARINDEX('\\', Target) + 1, LEN(Target)) as Computer, m.Username, " +
                                "(CASE WHEN sl.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END)AS Installed, (CASE WHEN al.SoftwareID IS NULL THEN 'No' ELSE 'Yes' END) AS Licensed, " +
                                " su.SoftwareUsage AS 'Usage', MAX(CASE WHEN ms.StatusEnumID = 0 THEN 'Yes' ELSE 'No' END) AS Scanned" +
                                " FROM NS_Machines AS m" +
                                " INNER JOIN NS_Software AS s ON s.ID = {1}" +
                                " LEFT JOIN NS_InstalledSoftware AS sl ON sl.MachineID=m.ID AND sl.SoftwareID = s.ID" +
                                " LEFT JOIN NS_AssignedLicenses AS al ON al.MachineID = m.ID AND al.SoftwareID = s.ID" +
                                " LEFT JOIN NS_SoftwareUsage AS su ON su.SoftwareID=s.ID AND su.MachineID = m.ID" +
                                " LEFT JOIN NS_MachineScans AS ms ON ms.MachineID = m.ID" +
                                " WHERE m.SiteID = {0} " +
                                " GROUP BY m.ID, m.Target, m.Username, sl.SoftwareID, al.SoftwareID, su.SoftwareUsage;",
                                MainApp.SiteID, SoftwareID);
                    }
                }

				// The machine rows go into a table named "Computers". The three counts below are
				// separate queries and do not depend on this table.
				FillDataset(sql, ds, "Computers");

				// Licensed is the purchased license count for this software at this site, not a
				// count of machines.
				sql = String.Format("SELECT LicenseCount FROM NS_SoftwareLicensing WHERE SiteID = {0} AND SoftwareID = {1}", 
					MainApp.SiteID, SoftwareID);

                // The count comes back through Utils.GetLong.
                Licensed =  Utils.GetLong(GetValue(sql));

				// With ScannedOnly, installs are counted only on machines that have a scan row
				// with status 0, which is the States.Scanned value. DISTINCT keeps a machine with
				// several such scans from being counted twice.
				if (ScannedOnly)
				{
					sql = String.Format("SELECT COUNT(DISTINCT(s.MachineID)) FROM NS_InstalledSoftware AS s " +
                        " INNER JOIN NS_Machines AS m ON m.ID = s.MachineID " +
                        " INNER JOIN NS_MachineScans AS ms ON ms.MachineID=m.ID" +
                        " WHERE m.SiteID = {0} AND s.SoftwareID = {1} AND ms.StatusEnumID = 0", 
						MainApp.SiteID, SoftwareID);
				}
				else
				{
					sql = String.Format("SELECT COUNT(DISTINCT(s.MachineID)) FROM NS_InstalledSoftware AS s " +
                        " INNER JOIN NS_Machines AS m ON m.ID = s.MachineID WHERE m.SiteID = {0} " +
                        " AND s.SoftwareID = {1}",
						MainApp.SiteID, SoftwareID);
				}
                // Installed is the number of distinct site machines with this software installed.
                Installed =  Utils.GetLong(GetValue(sql));

				// Uses the same scanned-only rule as the installed count, but over license
				// assignments.
				if (ScannedOnly)
				{
					sql = String.Format("SELECT COUNT(DISTINCT(s.MachineID)) FROM NS_AssignedLicenses AS s " +
                        " INNER JOIN NS_Machines AS m ON m.ID = s.MachineID " +
                        " INNER JOIN NS_MachineScans AS ms ON ms.MachineID=m.ID" +
                        " WHERE m.SiteID = {0} AND s.SoftwareID = {1} AND ms.StatusEnumID = 0",
						MainApp.SiteID, SoftwareID);
				}
				else
				{
					sql = String.Format("SELECT COUNT(DISTINCT(s.MachineID)) FROM NS_AssignedLicenses AS s " +
                        " INNER JOIN NS_Machines AS m ON m.ID = s.MachineID WHERE m.SiteID = {0} " +
                        " AND s.SoftwareID = {1}",
						MainApp.SiteID, SoftwareID);
				}
                // Assigned is the number of distinct site machines that hold an assignment for
                // this software.
                Assigned = Utils.GetLong(GetValue(sql));

			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return ds;
		}

		/// <summary>
		/// This method assigns the specified number of licenses for the specified software.
		/// </summary>
		/// <param name="Count">int : The number of licenses to asign. If less than zero the uses the licensed count</param>
		/// <param name="SoftwareID">long : Identifies the Software ID</param>
		/// <returns>bool : Whether or not the assignments occured</returns>
		internal bool frmAutoAssign_AssignLicenses(int Count, long SoftwareID)
		{
            // Stays false when any step throws, so callers see failure and exceptions alike as
            // false.
            bool Result = false;
			try
			{
                string Sql = "";

				// A negative Count means "use the licensed count": the LicenseCount for this
				// software at the current site becomes the target total.
				if (Count < 0)
				{
					Sql = String.Format("SELECT LicenseCount FROM NS_SoftwareLicensing WHERE SoftwareID = {0} AND SiteID = {1}", 
						SoftwareID, MainApp.SiteID);

					Count = Utils.GetInt(GetValue(Sql));
				}

                // Stops before touching assignments when the target is zero, when no license row
                // exists, or when the license count is zero.
                if (Count < 1)
                {
                    return false;
                }

				// Counts the existing assignment rows for this software on machines of the current
				// site. These are subtracted so that only the remaining licenses are handed out.
				Sql = String.Format("SELECT COUNT(al.SoftwareID) AS Assigned FROM NS_AssignedLicenses AS al " +
                    "INNER JOIN NS_Machines AS m ON m.ID=al.MachineID WHERE al.SoftwareID={0} AND m.SiteID={1}",
					SoftwareID, MainApp.SiteID);

				int Assigned = Utils.GetInt(GetValue(Sql));

				// For example, LicenseCount 10 with 7 already assigned leaves Count = 3, so at
				// most three new assignments are inserted.
				Count = Count - Assigned;

                // Nothing is inserted when the site already has as many assignments as the target,
                // or more.
                if (Count < 1)
                {
                    return false;
                }

                // The candidates are site machines that have the software installed and no
                // assignment for it yet, found by the LEFT JOIN with al.SoftwareID IS NULL. The
                // row limit is Count: LIMIT inside the derived table for MySQL, TOP on the outer
                // SELECT for SQL Server.
                if (isMySQL)
                {
                    Sql = String.Format("INSERT INTO NS_AssignedLicenses (MachineID, SoftwareID) " +
                        "SELECT MachineID, SoftwareID FROM (SELECT m.ID As MachineID, si.SoftwareID FROM NS_Machines AS m " +
                        "INNER JOIN NS_Software AS s ON s.ID={0} INNER JOIN NS_InstalledSoftware AS si ON si.SoftwareID = s.ID " +
                        "AND si.MachineID=m.ID LEFT JOIN NS_AssignedLicenses AS al ON m.ID=al.MachineID AND al.SoftwareID=s.ID " +
                        "WHERE m.SiteID = {1} AND al.SoftwareID IS NULL ORDER BY al.SoftwareID LIMIT {2}) AS t ",
                        SoftwareID, MainApp.SiteID, Count);
                }
                else
                {
                    Sql = String.Format("INSERT INTO NS_AssignedLicenses (MachineID, SoftwareID) " +
                        "SELECT TOP {2} MachineID, SoftwareID FROM (SELECT m.ID As MachineID, si.SoftwareID FROM NS_Machines AS m " +
                        "INNER JOIN NS_Software AS s ON s.ID={0} INNER JOIN NS_InstalledSoftware AS si ON si.SoftwareID = s.ID " +
                        "AND si.MachineID=m.ID LEFT JOIN NS_AssignedLicenses AS al ON m.ID=al.MachineID AND al.SoftwareID=s.ID " +
                        "WHERE m.SiteID = {1} AND al.SoftwareID IS NULL) AS t",
                        SoftwareID, MainApp.SiteID, Count);

                }

                // Result becomes true once the insert runs without an exception, even if no
                // candidate machine existed and no row was inserted.
                base.ExecuteNonQuery(Sql);
                Result = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return Result;
		}

		#endregion

		#region General Audit methods

		/// <summary>
		/// This structure is used to provide return results from the stored procedure
		/// </summary>
		internal class ScanResult
		{
			/// <summary>
			/// Public fields with no validation. Any of them may be null.
			/// </summary>
			public string Computer;
			public string WMIClass;
			public string WMIProperty;
			public string Instance;
			public string Result;

			internal ScanResult()
			{
			}

			/// <summary>
			/// Builds one line of labelled, tab-separated fields with a trailing tab. A null field
			/// prints as an empty value, because string concatenation treats null as "".
			/// </summary>
			public override string ToString()
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("Computer: " + Computer + "\t");
				sb.Append("WMIClass: " + WMIClass + "\t");
				sb.Append("WMIProperty: " + WMIProperty + "\t");
				sb.Append("Instance: " + Instance + "\t");
				sb.Append("Result: " + Result + "\t");
				return sb.ToString();
			}
		}

		/// <summary>
		/// Holds a machine id with a message as plain fields.
		/// </summary>
		internal class ScanFailure
		{
			public long MachineID;
			public string Message;
		}
		/// <summary>
		/// Holds one summary row per software name, with installed, computer and assigned counts
		/// and a mandatory or prohibited label, as plain fields.
		/// </summary>
		internal class ScanSoftwareSummary
		{
			public string SoftwareName;
			public int InstalledCount;
			public int ComputerCount;
			public int AssignedCount;
			public string MandatoryOrProhibited;
		}
		/// <summary>
		/// Holds one computer and software pair with its mandatory or prohibited label.
		/// </summary>
		internal class ScanSoftwareComputerBreach
		{
			public string ComputerName;
			public string SoftwareName;
			public string MandatoryOrProhibited;
		}
		/// <summary>
		/// Holds one result value for a WMI property id and instance, as plain fields.
		/// </summary>
		internal class MachineScanResult
		{
			public long WMIPropertyID;
			public string Instance;
			public string Value;
		}
		/// <summary>
		/// A value type, so copies are independent and unset fields default to 0, null or
		/// DateTime.MinValue.
		/// </summary>
		public struct ScanListing
		{
			public long ID;
			public string Template;
			public DateTime StartTime;
			public string Partial;
		}

        #region Constants
        /// <summary>
		/// This enumeration stores all MachinteScan states.
		/// </summary>
		internal enum States
		{
			/// <summary>
			/// Must equal the StatusEnumID stored in NS_MachineScans. Several queries in this file
			/// compare against the literal 0 instead of this member, so changing the value would
			/// put them out of step.
			/// </summary>
			Scanned = 0,
			Failed = 1,
		}

		/// <summary>
		/// This enumeration stores all MachinteScan sub states.
		/// </summary>
		internal enum SubStates
		{
			/// <summary>
			/// ScanStatusSummary maps SubStatusEnumID values through these members, and
			/// ScanRiskSummary filters on the literal 0, so the values must match the stored ids.
			/// </summary>
			Successful = 0,
			With_Errors = 1,
			Does_Not_Exist = 2,
			Does_Exist = 3,
		}
        #endregion

		#endregion

		#region SQLServer 2005 methods
		/// <summary>
		/// This function returns TRUE if the connected SQL Server is 2005 or greater.
		/// </summary>
		/// <returns>true if 2005, false otherwise</returns>
		internal bool IsSqlServer2005()
		{
			if (!this.isSQLServer) return true; //if mySQL, return true.
			try
			{
				// SERVERPROPERTY('productversion') returns a dotted string. Only the part before
				// the first dot is compared, so "9.00.1399.06" gives 9, which is above 8, and
				// returns true.
				string version = base.ExecuteScalar("SELECT SERVERPROPERTY('productversion')").ToString();
				if (Utils.GetInt(version.Split('.')[0]) > 8)
					return true;
				else
					return false;
			}
			catch (Exception ex)
			{
				// Any failure, including a null result turned into a string or a failed query,
				// reports false rather than throwing.
				Trace.WriteLine("Unable to verify SQL Server Engine, " + ex.Message);
				return false;
			}
		}

		#endregion

		#region GetMachinesWithUsage

        /// <summary>
        /// This method return all machines for the current site that have software usage
        /// </summary>
        /// <returns>Hashlist : The machines</returns>
        internal Hashlist GetMachinesWithUsage()
        {
            // Writes a verbose trace entry at the start and another in the finally block, so the
            // entries bracket the work even when it fails.
            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetMachines()");
            Hashlist objHash = new Hashlist();
            // Held for the whole read, so this query runs one at a time with any other code that
            // locks m_objLock on this instance.
            lock (m_objLock)
            {
                try
                {
                    DataSet ds = new DataSet();

                    // The INNER JOIN to NS_SoftwareUsage keeps only machines with at least one
                    // usage row. Grouping by every selected column folds the several usage rows
                    // per machine back to one row.
                    string strSQL = base.FormatSQL("select m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.Username, m.CPU, m.RAM, m.OS, m.ServicePack, m.SerialNumber, m.IPAddress, m.Monitor from NS_Machines AS m INNER JOIN NS_SoftwareUsage AS su ON m.ID=su.MachineID WHERE m.SiteID={0} GROUP BY m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.Username, m.CPU, m.RAM, m.OS, m.ServicePack, m.SerialNumber, m.IPAddress, m.Monitor order by Target", MainApp.SiteID);
                    this.FillDataset(strSQL, ds, "Machines");

                    foreach (DataRow dr in ds.Tables["Machines"].Rows)
                    {
                        Machine objMachine = new Machine();
                        objMachine.ID = Utils.GetLong(dr["ID"]);
                        objMachine.Target = Utils.GetString(dr["Target"]);
                        objMachine.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
                        objMachine.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
                        objMachine.Username = Utils.GetString(dr["Username"]);
                        objMachine.CPU = Utils.GetString(dr["CPU"]);
                        objMachine.RAM = Utils.GetString(dr["RAM"]);
                        objMachine.OS = Utils.GetString(dr["OS"]);
                        objMachine.ServicePack = Utils.GetString(dr["ServicePack"]);
                        objMachine.SerialNumber = Utils.GetString(dr["SerialNumber"]);
                        objMachine.IPAddress = Utils.GetString(dr["IPAddress"]);
                        // A Monitor value that cannot be converted is swallowed, so
                        // objMachine.Monitor keeps its default and the machine is still added.
                        try
                        {
                            objMachine.Monitor = Utils.GetBool(dr["Monitor"]);
                        }
                        catch { }
                        // Keyed by machine id, so a repeated id would replace the earlier entry.
                        // The GROUP BY above keeps ids unique.
                        objHash[objMachine.ID] = objMachine;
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
            // Holds every machine read before any exception, and is empty if the query itself
            // failed.
            return objHash;
        }
		#endregion

		#region ScanComparisonReport
		/// <summary>
		/// Retrieves the scan comparison report between two selected Scan IDs.
		/// </summary>
		internal DataSet ScanComparisonReport(long ScanID1, long ScanID2)
		{
			// -1 is not a positive id, so the three-argument form passes DBNull for the machine
			// parameter.
			return ScanComparisonReport(ScanID1, ScanID2, -1);
		}

		/// <summary>
		/// Retrieves the scan comparison report between two selected Scan IDs.
		/// </summary>
		internal DataSet ScanComparisonReport(long ScanID1, long ScanID2, long MachineID)
		{
			// Created outside the try, so an empty DataSet rather than null comes back on failure.
			DataSet results = new DataSet();
			try
			{
				// All four parameters are inputs, and the two scan ids are declared as Int32
				// although they arrive as long. OnlyMonitored is always false from this method.
				Parameter[] oParams = new Parameter[4]
                {
					new Parameter("FirstScanID",  System.Data.DbType.Int32, int.MaxValue, ParameterDirection.Input, ScanID1),
					new Parameter("SecondScanID", System.Data.DbType.Int32, int.MaxValue, ParameterDirection.Input, ScanID2),
					// The MySQL procedure names this parameter FilterMachineID, the SQL Server one MachineID.
					new Parameter(isMySQL ? "FilterMachineID" : "MachineID", System.Data.DbType.Int32, int.MaxValue, ParameterDirection.Input, MachineID > 0 ? (object)MachineID : DBNull.Value),
					new Parameter("OnlyMonitored", System.Data.DbType.Boolean, 1, ParameterDirection.Input, false)
				};
				// The procedure's rows are loaded into a table named "Table1".
				ExecuteStoredProcedure("ChangeReportEx_se", oParams, results, "Table1");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to verify SQL Server Engine, " + ex.Message);
			}
			return results;
		}
		#endregion
        #region Scan Crystal Report
        /// <summary>
        /// This method enables the creation of a full Crystal Report going back to the iQNetScan database directly. Note that this method is a TABLE ONLY query due to report performance.
        /// </summary>
        /// <param name="ScanID">long : The scan ID of the scan to report on.</param>
        /// <param name="IncludeSoftware">bool : Identifies whether to leave software in the result set or not.</param>
        /// <param name="Machines">ArrayList : The machines to report against.</param>
        /// <returns>DataSet : The results of the report</returns>
        internal DataSet ScanCrystalReport(long ScanID, bool IncludeSoftware, ArrayList Machines)
        {
            // On failure the caller gets whatever DataSet exists: null only if the constructor
            // failed, otherwise one that may lack "Table1".
            DataSet ds = null;
            try
            {
                ds = new DataSet();

                string sql = string.Empty;
                System.Text.StringBuilder machineClause = new System.Text.StringBuilder();
                System.Text.StringBuilder softwareClause = new System.Text.StringBuilder();

                // A null or empty list adds no machine filter, so every machine in the scan is
                // reported.
                if (Machines != null && Machines.Count > 0)
                {
                    machineClause.Append("AND m.ID IN (");
                    // Each element is unboxed as long. An element stored as a boxed int throws
                    // InvalidCastException, which the catch traces, and no table is filled.
                    foreach (long MachineID in Machines)
                    {
                        machineClause.Append(String.Concat(MachineID, ", "));

                    }
                    // Drops the trailing ", " left by the loop: ids 3 and 7 give "AND m.ID IN (3,
                    // 7, ", which becomes "AND m.ID IN (3, 7)".
                    machineClause.Remove(machineClause.Length - 2, 2);
                    machineClause.Append(")");
                }

                // When software is excluded, a fixed list of WMIPropertyID values is appended as a
                // filter. Both clauses start with AND so they can follow the ScanID condition
                // directly, or be empty.
                if (!IncludeSoftware)
                {
                    softwareClause.Append("AND WMIPropertyID != 592 AND WMIPropertyID != 593 AND WMIPropertyID != 594 AND WMIPropertyID != 595 AND WMIPropertyID != 596 AND WMIPropertyID != 597 AND WMIPropertyID != 598 AND WMIPropertyID != 599 AND WMIPropertyID != 600 AND WMIPropertyID != 601 AND WMIPropertyID != 602 AND WMIPropertyID != 603 AND WMIPropertyID != 604 AND WMIPropertyID != 664 AND WMIPropertyID != 665 AND WMIPropertyID != 666 AND WMIPropertyID != 667 AND WMIPropertyID != 668");
                }

                if (isMySQL)
                {
                    // RIGHT(name, length - 6) drops the first six characters of the class name, so
                    // a 10-character name gives its last 4. Joining scans on both MachineID and
                    // ScanID ties the status column to this scan alone. The ordering groups rows
                    // by status, then machine, class, instance and property.
                    sql = String.Format("SELECT ms.StatusEnumID, m.Target AS Computer, RIGHT(c.Name, CHAR_LENGTH(c.Name) - 6) AS WMIClass, " +
                        "i.Instance AS Instance, p.Property AS WMIProperty, v.ResultValue AS Result FROM " +
                        "NS_Results r INNER JOIN NS_ResultInstances i ON i.ID=r.ResultInstanceID " +
                        "INNER JOIN NS_ResultValues v  ON v.ID = r.ResultValueID INNER JOIN " +
                        "NS_Machines m ON m.ID=r.MachineID INNER JOIN NS_MachineScans AS ms ON " +
                        "ms.MachineID = m.ID AND ms.ScanID = r.ScanID INNER JOIN NS_WMIProperties p " +
                        "ON p.ID=r.WMIPropertyID INNER JOIN NS_WMIClasses c ON c.ID=p.WMIClassID " +
                        "WHERE r.ScanID={0} {1} {2} ORDER BY ms.StatusEnumID, r.MachineID, " +
                        "c.ID, i.Instance, p.Property",
                        ScanID, machineClause.ToString(), softwareClause.ToString());
                }
                else if (isSQLServer)
                {
                    // Same query as the MySQL form, with LEN in place of CHAR_LENGTH.
                    sql = String.Format("SELECT ms.StatusEnumID, m.Target AS Computer, RIGHT(c.Name, LEN(c.Name) - 6) AS WMIClass, " +
                        "i.Instance AS Instance, p.Property AS WMIProperty, v.ResultValue AS Result FROM " +
                        "NS_Results r INNER JOIN NS_ResultInstances i ON i.ID=r.ResultInstanceID " +
                        "INNER JOIN NS_ResultValues v  ON v.ID = r.ResultValueID INNER JOIN " +
                        "NS_Machines m ON m.ID=r.MachineID INNER JOIN NS_MachineScans AS ms ON " +
                        "ms.MachineID = m.ID AND ms.ScanID = r.ScanID " +
                        "INNER JOIN NS_WMIProperties p " +
                        "ON p.ID=r.WMIPropertyID INNER JOIN NS_WMIClasses c ON c.ID=p.WMIClassID " +
                        "WHERE r.ScanID={0} {1} {2} ORDER BY ms.StatusEnumID, r.MachineID, " +
                        "c.ID, i.Instance, p.Property",
                        ScanID, machineClause.ToString(), softwareClause.ToString());
                }

                // The result table is named "Table1".
                FillDataset(sql, ds, "Table1");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return ds;
        }
        #endregion
		#region Scan Summaries

		/// <summary>
		/// This method returns scan summary totals.
		/// </summary>
		/// <param name="ScanID">long : The scan ID</param>
		/// <param name="Successful">out int : The number of scans sucesssfully completed</param>
		/// <param name="Partial">out int : The number of scans partially scanned</param>
		/// <param name="Verified">out int : The number of scans verified via computer profile</param>
		/// <param name="NotVerified">out int : The number of scans not verified versed computer profile</param>
		internal void ScanStatusSummary(long ScanID, out int Successful, out int Partial, out int Verified, out int NotVerified)
		{
			// The outputs start at zero, so a sub-state with no scans, or a failure before the
			// loop, reports 0.
			Successful = 0; Partial = 0; Verified = 0; NotVerified = 0;
			try
			{
				// Counts machine scans of this scan grouped by status and sub-state. Only scans
				// whose status and sub-state ids exist in the enum tables are counted, because
				// both joins are INNER.
				string sql = "SELECT se.StatusEnumID, sse.SubStatusEnumID, COUNT(ms.StatusEnumID)AS Total FROM NS_MachineScans AS ms " +
					"INNER JOIN NS_StatusEnum AS se ON se.StatusEnumID = ms.StatusEnumID " +
					"INNER JOIN NS_SubStatusEnum AS sse ON sse.SubStatusEnumID = ms.SubStatusEnumID " +
					"WHERE ms.ScanID = "+ ScanID +" GROUP BY se.StatusEnumID, sse.SubStatusEnumID";

				DataSet ds = new DataSet();

				this.FillDataset(sql, ds, "Totals");

				int Total;
				int SubID;

				// Only the sub-state picks the output. If two status rows share a sub-state, the
				// later row's Total replaces the earlier one instead of adding to it.
				foreach (DataRow dr in ds.Tables["Totals"].Rows)
				{
					Total = Convert.ToInt32(dr["Total"]);
					SubID = Convert.ToInt32(dr["SubStatusEnumID"]);
					// Sub-state ids outside the four SubStates members are ignored.
					switch (SubID)
					{
						case (int)SubStates.Successful: Successful = Total;
							break;
						case (int)SubStates.With_Errors: Partial = Total;
							break;
						case (int)SubStates.Does_Exist: Verified = Total;
							break;
						case (int)SubStates.Does_Not_Exist: NotVerified = Total;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to calculate scan status totals, "+ ex.Message);
			}
		}

		/// <summary>
		/// This method returns scan risk summary totals.
		/// </summary>
		/// <param name="ScanID">long : The scan ID</param>
		/// <param name="High">out int : The number of vulnerabilites of High risk</param>
		/// <param name="Low">out int : The number of vulnerabilites of Low risk</param>
		/// <param name="Medium">out int : The number of vulnerabilites of Medium risk</param>
		/// <param name="Acceptable">out int : The number of vulnerabilites that are acceptable</param>
		internal void ScanRiskSummary(long ScanID, out int High, out int Low, out int Medium, out int Acceptable)
		{
			// The outputs start at zero, so a risk level with no rows, or a failure, reports 0.
			High = 0; Low = 0; Medium = 0; Acceptable = 0;
            try
            {
                // Counts installed-software rows, not distinct software, on machines whose scan in
                // this scan has sub-state 0, which is SubStates.Successful. Only software listed
                // in NS_RiskMembers is counted, and RiskType 4 is excluded. For example, two such
                // machines that each have one RiskType 2 package give a High count of 2.
                string sql =
                              @"SELECT rt.RiskTypeID, COUNT(rt.RiskTypeID) AS InstallCount FROM NS_MachineScans AS ms
INNER JOIN NS_InstalledSoftware AS s
ON s.MachineID = ms.MachineID
INNER JOIN NS_RiskMembers AS r
ON r.SoftwareID = s.SoftwareID
INNER JOIN NS_RiskTypes AS rt
ON rt.RiskTypeID = r.RiskType
WHERE ms.ScanID = " + ScanID +
                              @" AND ms.SubStatusEnumID = 0 AND r.RiskType <> 4
GROUP BY rt.RiskTypeID";

                DataSet ds = new DataSet();

                this.FillDataset(sql, ds, "Totals");

                int Total;
                int RiskID;

                // Each row is the total for one risk type id, and its value is assigned directly
                // to the matching output.
                foreach (DataRow dr in ds.Tables["Totals"].Rows)
                {
                    Total = Convert.ToInt32(dr["InstallCount"]);
                    RiskID = Convert.ToInt32(dr["RiskTypeID"]);
                    // Maps risk type ids 0 to 3 to Low, Medium, High and Acceptable. Any other id
                    // is ignored.
                    switch (RiskID)
                    {
                        case 0:
                            Low = Total;
                            break;
                        case 1:
                            Medium = Total;
                            break;
                        case 2:
                            High = Total;
                            break;
                        case 3:
                            Acceptable = Total;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to calculate scan status totals, " + ex.Message);
            }
		}
		#endregion
	}
}
