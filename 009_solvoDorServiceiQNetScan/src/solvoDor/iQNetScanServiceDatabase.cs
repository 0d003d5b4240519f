/*
 * Maintains and queries the network scan tables (NS_*) through inherited helpers: FormatSQL builds
 * statements, FillDataset and ExecuteScalar read, and ExecuteNonQuery writes. Read methods fill a
 * DataSet and fold its rows into an ArrayList or Hashtable keyed for the caller. Write methods
 * assemble SQL strings and execute them one statement at a time, with no transaction around the
 * group. Most methods catch exceptions, write them to Trace and return what they had built so far,
 * so an empty result can also mean a failed query. The setup routines first check for existing
 * rows, indexes or tables, so running them again adds nothing already present.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Management;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using CoreLab.MySql;
using iQNetScan.DAL;
namespace solvoDor
{
	namespace Service
	{
		namespace iQNetScan
		{
			partial class iQNetScanServiceDatabase : iQDatabase
			{
				/// <summary>
				/// Removes software rows whose Name is NULL or empty, and for the FILE database
				/// type also the rows in three other tables that reference them.
				/// </summary>
				internal void ClearInvalidSoftwareIDs()
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.ClearInvalidSoftwareIDs()");
					try
					{
						string			strSQL;
						ArrayList		SoftwareIDsToDelete;
						DataSet			dsSoftware;
						string			strSoftware;
						string			TempSQL;
						// Dependent rows are deleted explicitly only when the configured type is
						// FILE; for every other type, only the final NS_Software delete runs.
						if(solvoDor.Config.dbType.ToUpper() == "FILE")
						{
							// The empty string is passed as the parameter so that Name={0} matches
							// blank names, while IS NULL covers NULL names, which no SQL equality
							// test matches.
							strSQL = FormatSQL("SELECT ID, Name FROM NS_Software WHERE Name IS NULL or Name={0}", "");
							SoftwareIDsToDelete = new ArrayList();
							dsSoftware = new DataSet();
							FillDataset(strSQL, dsSoftware, "Software");
							foreach(DataRow drI in dsSoftware.Tables["Software"].Rows)
							{
								SoftwareIDsToDelete.Add(Utils.GetLong(drI["ID"]));
							}
						
							// Builds the comma-separated ID list. For example, IDs 5 and 9 give
							// "5, 9, ", which Trim turns into "5, 9," and the trailing comma
							// removal turns into "5, 9".
							strSoftware = "";
							foreach(long lID in SoftwareIDsToDelete)
							{
								strSoftware = strSoftware + lID + ", ";
							}
							strSoftware = strSoftware.Trim();
							if(strSoftware.EndsWith(","))
								strSoftware = strSoftware.Remove(strSoftware.LastIndexOf(","), strSoftware.Length - strSoftware.LastIndexOf(","));
							// With no IDs the deletes are skipped, because "IN ()" is not valid
							// SQL.
							if(strSoftware.Trim().Length > 0)
							{
								// These child rows are removed before the NS_Software rows at the
								// end, so no remaining row refers to a deleted software ID.
								TempSQL = "DELETE FROM NS_InstalledSoftware WHERE SoftwareID IN (" + strSoftware + ")";
								ExecuteNonQuery(TempSQL);
								TempSQL = "DELETE FROM NS_StandardsMembers WHERE SoftwareID IN (" + strSoftware + ")";
								ExecuteNonQuery(TempSQL);
								TempSQL = "DELETE FROM NS_AssignedLicenses WHERE SoftwareID IN (" + strSoftware + ")";
								ExecuteNonQuery(TempSQL);
							}
						}
						// Runs for every database type, after any FILE-only cleanup above.
						strSQL = FormatSQL("DELETE FROM NS_Software WHERE Name IS NULL or Name={0}", "");
						ExecuteNonQuery(strSQL);
					}
					catch(Exception e)
					{
						// Errors are only logged. Deletes that already ran are not rolled back.
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.ClearInvalidSoftwareIDs()");
				}

				/// <summary>
				/// Stores the outcome text in NS_Scans and mirrors it on the Scan object. The
				/// object is changed only if ExecuteNonQuery returns without throwing.
				/// </summary>
				internal void UpdateScanOutCome(solvoDor.iQNetScan.Scan objScan, string strStatus)
				{
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateScanOutCome()");
						string strSQL = FormatSQL("UPDATE NS_Scans SET Outcome={0} WHERE ID={1}", strStatus, objScan.ID);
						ExecuteNonQuery(strSQL);
						objScan.Outcome = strStatus;
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					finally
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateScanOutCome()");
					}
				}

				/// <summary>
				/// Returns each MachineID that has an NS_MachineScans row with StatusEnumID 0 in a
				/// scan whose ScannerID equals this installation's ID. GROUP BY makes each ID
				/// appear once. This method has no catch of its own, so a thrown error reaches the
				/// caller.
				/// </summary>
				internal ArrayList GetScannedMachineIDs()
				{
					string	strSQL = "SELECT ms.MachineID "
						+ "FROM NS_Machines AS m INNER JOIN NS_MachineScans AS ms ON ms.MachineID = m.ID INNER JOIN NS_Scans AS s ON s.ID=ms.ScanID "
						+ "WHERE ms.StatusEnumID = 0" 
						+ " AND s.ScannerID = '" + solvoDor.Activation.GetInstallationID() + "' "
						+ "GROUP BY ms.MachineID";

					ArrayList	MachineIDs	= new ArrayList();
					DataSet		dsMachines	= new DataSet();
					FillDataset(strSQL, dsMachines, "Machines");
					foreach(DataRow drI in dsMachines.Tables["Machines"].Rows)
					{
						// Reads by index 0 because MachineID is the only column selected.
						MachineIDs.Add(Utils.GetLong(drI[0]));
					}
					return MachineIDs;
				}

				/// <summary>
				/// Chooses the version query from the runtime type of m_dbConnection and returns
				/// the type name and version text through the out parameters.
				/// </summary>
				internal void GetDBVersion(out string strDBType, out string strDBVersion)
				{
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetDBVersion()");
					// Both out parameters are set first so they hold empty strings on the early
					// return and on the exception path.
					strDBVersion = "";
					strDBType = "";
					try
					{
						DataSet ds = new DataSet();
						string strSQL="";
						if(this.m_dbConnection is MySqlConnection)
						{
							strDBType = "MySQL";
							strSQL = "select version()";
						}
						else if(this.m_dbConnection is System.Data.SqlClient.SqlConnection)
						{
							strDBType = "SQL Server";
							strSQL = "select @@version";
						}
						else if(this.m_dbConnection is OracleConnection)
						{
							strDBType = "Oracle";
							strSQL = "select * from sys.v_$version";
						}
						else
						{
							// An unrecognised connection type leaves both outputs empty; the
							// finally block still writes the end trace.
							return;
						}
						StringBuilder sb = new StringBuilder();
						FillDataset(strSQL, ds, "DBVersion");
						// The first column of each row is joined with "<br>", since the Oracle
						// view can return several rows. For example, rows A and B give "A<br>B",
						// and a single row gives just its text.
						foreach(DataRow dr in ds.Tables["DBVersion"].Rows)
						{
							if(sb.Length > 0)
								sb.Append("<br>");
							sb.Append(Utils.GetString(dr[0]));
						}
						strDBVersion = sb.ToString();
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					finally
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetDBVersion()");
					}
				}

				/// <summary>
				/// Counts how often each ResultValue occurs among the scan's NS_Results rows that
				/// have WMIPropertyID 0. For example, values A, A and B give {A: 2, B: 1}.
				/// </summary>
				internal Hashtable GetScanFailures(long ScanID)
				{
					Hashtable FailReasonCounts = new Hashtable();
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScanFailures()");
						DataSet		dsFailures = new DataSet();
						string		strSQL = FormatSQL("SELECT v.ResultValue "
							+ "FROM NS_Results r, NS_ResultValues v WHERE r.ScanID = {0} and r.WMIPropertyID = "
							+ "0 and r.ResultValueID = v.ID ORDER "
							+ "BY v.ResultValue", ScanID);
						FillDataset(strSQL, dsFailures, "Failures");
						foreach(DataRow drI in dsFailures.Tables["Failures"].Rows)
						{
							string strReason = Utils.GetString(drI["ResultValue"]);
							if(FailReasonCounts.ContainsKey(strReason))
								FailReasonCounts[strReason] = (int)FailReasonCounts[strReason] + 1;
							else
								FailReasonCounts[strReason] = 1;
						}
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					finally
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScanFailures()");
					}
					return FailReasonCounts;
				}

				/// <summary>
				/// Maps each machine Target in the scan to the ResultValue of its WMIPropertyID 0
				/// result.
				/// </summary>
				internal Hashtable GetFailedToScanMachine(long ScanID)
				{
					Hashtable FailReasonCounts = new Hashtable();
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetScanFailures()");
						DataSet		dsFailures = new DataSet();
						string		strSQL = FormatSQL("SELECT v.ResultValue, m.Target "
							+ "FROM NS_Results r, NS_ResultValues v, NS_Machines m WHERE r.ScanID = {0} and r.WMIPropertyID = "
							+ "0 and r.ResultValueID = v.ID and m.ID="
							+ "r.MachineID ORDER BY v.ResultValue", ScanID);
						FillDataset(strSQL, dsFailures, "Failures");
						foreach(DataRow drI in dsFailures.Tables["Failures"].Rows)
						{
							string strReason = Utils.GetString(drI["ResultValue"]);
							string strTarget = Utils.GetString(drI["Target"]);
							// When a target has several such rows, later rows overwrite earlier
							// ones. Because of the ORDER BY, the value kept is the last one in
							// ResultValue order.
							FailReasonCounts[strTarget] = strReason;
						}
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					finally
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetScanFailures()");
					}
					return FailReasonCounts;
				}

				/// <summary>
				/// Updates only an existing row for the key and site. If SetDefaultSettings or
				/// another insert has not created that row, the statement changes nothing and no
				/// row is added.
				/// </summary>
				internal void SetSetting(string ParamKey, object ParamValue, long SiteID)
				{
					try
					{
						string		strSQL = FormatSQL("UPDATE NS_Settings set ParamValue={0} WHERE ParamKey={1} and SiteID={2}", ParamValue, ParamKey, SiteID);
						Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, strSQL);
						ExecuteNonQuery(strSQL);
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
				}

				/// <summary>
				/// Seeds the settings rows that SetSetting and SetFirstScanSetting later update.
				/// Each key is inserted with its default value only when it is missing, so existing
				/// values are left as they are.
				/// </summary>
				internal void SetDefaultSettings()
				{
					try
					{
						ArrayList	Sites = GetSiteIDs();
						foreach(long SiteID in Sites)
						{
							// Site ID 0 is skipped, so it receives no per-site standard or
							// settings.
							if(SiteID != 0)
							{
								ArrayList	defaultStandards = GetSoftwareStandards(SiteID);
								if(!defaultStandards.Contains("Default"))
								{
									// The Default standard is inserted with the fixed ID 0
									// whenever the returned list does not contain the string
									// "Default".
									ExecuteNonQuery("insert into NS_Standards(ID, Name, SiteID) values (0, 'Default', '" + SiteID + "')");
								}
								
								// The existing keys are read once per site. Each following check
								// inserts one missing key with the default value shown in its
								// statement.
								ArrayList	Settings = GetExistingSettings(SiteID);
				
								//
								// Check for the first run key, and add it if it is not there
								//
								if(!Settings.Contains("NS_FIRSTRUN"))
								{
									ExecuteNonQuery("insert into NS_Settings (ParamKey, ParamValue, SiteID) values ('NS_FIRSTRUN', 'Y', '" + SiteID + "')");
								}

								//
								// Check for the auto enable key, and add it if it is not there
								//
								if(!Settings.Contains("AUTO_ENABLED"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "AUTO_ENABLED", "Y", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("AUTO_SCAN"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "AUTO_SCAN", "N", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("AUTO_MINS"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "AUTO_MINS", "60", SiteID);
									ExecuteNonQuery(SQL);
								}
								//
								//Check for Auto Type
								//
								if(!Settings.Contains("AUTO_TYPE"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "AUTO_TYPE", "DOMAIN", SiteID);
									ExecuteNonQuery(SQL);
								}
								//
								//Check for Service Risk Overwrite allow
								//
								if(!Settings.Contains("RISK_OVERWRITE"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "RISK_OVERWRITE", "Y", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("NS_FIRSTSCAN"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "NS_FIRSTSCAN", "N", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("MAXTHREADS"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "MAXTHREADS", "8", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("INITIALTHREADCOUNT"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "INITIALTHREADCOUNT", "8", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("THREADMANAGER"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "THREADMANAGER", "Y", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("MAXTIMEOUT"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "MAXTIMEOUT", "480", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("EMAIL_ALERTS"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "EMAIL_ALERTS", "N", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("LOGRPCERRORS"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "LOGRPCERRORS", "Y", SiteID);
									ExecuteNonQuery(SQL);
								}
								if(!Settings.Contains("LOGPINGERRORS"))
								{
									string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, {2})", "LOGPINGERRORS", "N", SiteID);
									ExecuteNonQuery(SQL);
								}
							}
						}
						// These keys are counted across all rows regardless of SiteID and inserted
						// with a NULL SiteID. Any existing row for a key, even one tied to a site,
						// prevents the insert.
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'WEEKSTART'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "WEEKSTART", "MONDAY");
							ExecuteNonQuery(SQL);
						}
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'USERDATATTL'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "USERDATATTL", "14");
							ExecuteNonQuery(SQL);
						}
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'DAILYDATATTL'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "DAILYDATATTL", "14");
							ExecuteNonQuery(SQL);
						}
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'WEEKLYDATATTL'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "WEEKLYDATATTL", "13");
							ExecuteNonQuery(SQL);
						}
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'MONTHLYDATATTL'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "MONTHLYDATATTL", "24");
							ExecuteNonQuery(SQL);
						}
						if(Utils.GetInt(ExecuteScalar("SELECT COUNT(ParamValue) FROM NS_Settings WHERE ParamKey = 'IDLEDATATTL'")) < 1)
						{
							string	SQL = FormatSQL("insert into NS_Settings(ParamKey, ParamValue, SiteID) values ({0}, {1}, NULL)", "IDLEDATATTL", "13");
							ExecuteNonQuery(SQL);
						}
					}
					catch(Exception SettingsEx)
					{
						// One failure stops all remaining inserts, including those for later
						// sites. Because every insert is guarded by an existence check, calling
						// the method again fills in the rest.
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, SettingsEx);
					}
				}

				/// <summary>
				/// Writes the bool Completed into the site's NS_FIRSTSCAN row, in whatever form
				/// FormatSQL renders a bool. Returns true when ExecuteNonQuery does not throw, even
				/// if no row matched.
				/// </summary>
				internal bool SetFirstScanSetting(bool Completed, long SiteID)
				{
					bool	retVal = false;
					try
					{
						string		strSQL = FormatSQL("UPDATE NS_Settings set ParamValue={0} WHERE ParamKey={1} and SiteID={2}", Completed, "NS_FIRSTSCAN", SiteID);
						Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, strSQL);
						ExecuteNonQuery(strSQL);
						retVal = true;
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					return retVal;
				}

				/// <summary>
				/// Only calls CreateConcurrentLicensingTable, which returns early when the table
				/// exists, so repeated calls create nothing further.
				/// </summary>
				internal void UpdateTables()
				{
					CreateConcurrentLicensingTable();
				}

				/// <summary>
				/// Sets IsDefault to true on the NS_WMIClasses row whose ID is WMI_SERIAL_NUMBER.
				/// </summary>
				internal void AddSoftwareUsageToDefaultTemplate()
				{
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.AddSoftwareUsageToDefaultTemplate()");
						string		strSQL = FormatSQL("UPDATE NS_WMIClasses SET IsDefault={0} WHERE ID={1}", true, WMI_SERIAL_NUMBER);
						ExecuteNonQuery(strSQL);
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.AddSoftwareUsageToDefaultTemplate()");
				}

				/// <summary>
				/// Adds unique indexes on the (SoftwareID, MachineID) pair in NS_InstalledSoftware
				/// and on (MachineID, SoftwareID) in NS_SoftwareUsage. Each index is created only
				/// when DoesIndexExist reports it missing.
				/// </summary>
				internal void CreateUniqueConstraints()
				{
					try
					{
						// SuppressErrors is on for the whole attempt and is reset in finally, even
						// when the empty catch swallows an error. Creating a unique index fails
						// when duplicate pairs already exist, and that failure is silently ignored
						// here.
						SuppressErrors = true;
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.CreateUniqueConstraints()");
						string	strSQL = "";
						if(!DoesIndexExist("NS_InstalledSoftware", "idx_NS_InstalledSoftware_uniq"))
						{
							strSQL = "create unique index idx_NS_InstalledSoftware_uniq on NS_InstalledSoftware (SoftwareID, MachineID)";
							ExecuteNonQuery(strSQL);
						}
						if(!DoesIndexExist("NS_SoftwareUsage", "idx_NS_SoftwareUsage"))
						{
							strSQL = "create unique index idx_NS_SoftwareUsage on NS_SoftwareUsage (MachineID, SoftwareID)";
							ExecuteNonQuery(strSQL);
						}
					}
					catch{}
					finally
					{
						SuppressErrors = false;
					}
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.CreateUniqueConstraints()");
				}

				/// <summary>
				/// Creates NS_ConcurrentLicensing: an unsigned BIGINT SoftwareID primary key and a
				/// non-null VARCHAR(250) Executable column, linked to NS_Software.ID by a foreign
				/// key with Cascade on both options.
				/// </summary>
				internal void CreateConcurrentLicensingTable()
				{
					try
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.CreateConcurrentlyLicensedSoftwareTable()");
						if(DoesTableExist("NS_ConcurrentLicensing") == true)
						{
							// This early return also skips the end trace line below.
							return;
						}
						ArrayList	arColumns = new ArrayList();
						ArrayList	arFK = new ArrayList();
						columnDetails colDetails = new columnDetails("SoftwareID", "BIGINT");
						colDetails.NotNull = true;
						colDetails.PrimaryKey = true;
						colDetails.Unsigned = true;
						arColumns.Add(colDetails);
						colDetails = new columnDetails("Executable", "VARCHAR", 250);
						colDetails.NotNull = true;
						colDetails.PrimaryKey = false;
						arColumns.Add(colDetails);
						arFK.Add(new foreignKeyDetails("fk_Concurrent_SoftID", "SoftwareID", "NS_Software", "ID", fkOptions.Cascade, fkOptions.Cascade));
						CreateTable("NS_ConcurrentLicensing", arColumns, null, arFK);
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.CreateConcurrentlyLicensedSoftwareTable()");
				}

				/// <summary>
				/// Copies each NS_Software row's LicenseCount and CostPerLicense into
				/// NS_SoftwareLicensing under the highest IQ_Sites ID, then drops both columns.
				/// This happens only when NS_SoftwareLicensing has no SoftwareID of 1 or more,
				/// NS_Software has an ID above 0, and the LicenseCount column still exists.
				/// </summary>
				internal void MigrateSoftwareDeprecated()
				{
					try
					{
						long		software_id		= Utils.GetLong(GetValue("SELECT MAX(ID) FROM NS_Software"));
						long		soft_id			= Utils.GetLong(GetValue("SELECT MAX(SoftwareID) FROM NS_SoftwareLicensing"));
						bool		bLicenseCount	= DoesColumnExist("NS_Software", "LicenseCount");
						
						if(soft_id < 1)
						{
							if(software_id > 0)
							{
								if(bLicenseCount == true)
								{								
									long		SiteID	= Utils.GetLong(GetValue("SELECT MAX(ID) FROM IQ_Sites"));
									// The insert has no column list, so the selected values (ID,
									// SiteID, LicenseCount, CostPerLicense) fill
									// NS_SoftwareLicensing's columns in table order. The columns
									// are dropped only when ExecuteNonQuery reports true.
									if(ExecuteNonQuery("insert into NS_SoftwareLicensing(Select ID, " + SiteID + ", "
										+ "LicenseCount, CostPerLicense FROM NS_Software)") == true)
									{
										ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN LicenseCount");
										ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN CostPerLicense");
									}
								}
							}
						}
					}
					catch(Exception e)
					{
						// Logged through Trace.WriteLine with no switch check, so it is written
						// whenever tracing has listeners.
						Trace.WriteLine(e);
					}
				}

				/// <summary>
				/// Returns the Target of every machine that has a row for the given scan, in the
				/// order the database returns them.
				/// </summary>
				internal ArrayList GetScannedMachineNames(long ScanID)
				{
					ArrayList ScannedMachineNames = new ArrayList();
					try
					{
						DataSet ds = new DataSet();
						FillDataset("SELECT Target FROM NS_MachineScans ms JOIN NS_Machines m on ms.MachineID=m.ID WHERE ms.ScanID=" + ScanID, ds, "Machines");
						foreach(DataRow dr in ds.Tables["Machines"].Rows)
						{
							// ToString on a DBNull Target yields an empty string rather than
							// throwing.
							ScannedMachineNames.Add(dr["Target"].ToString());
						}
					}
					catch(Exception e)
					{
						Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
					}
					return ScannedMachineNames;
				}

				/// <summary>
				/// Removes the listed machines from every group of the site whose name starts with
				/// autoPrefix. Both the group IDs and the targets are collected into comma lists
				/// for a single DELETE.
				/// </summary>
				internal void ClearAutoGroups(string autoPrefix, ArrayList machineNames, long SiteID)
				{
					Hashtable hash = GetGroups(SiteID);
					string	groupList		= "";
					string	targetList		= "";
					foreach(solvoDor.iQNetScan.Group grp in hash.Values)
					{
						if(grp.Name.StartsWith(autoPrefix))
						{
							// StartsWith is case-sensitive, so a group whose name differs from the
							// prefix only in case is left alone.
							if(groupList.Length > 0) groupList += ",";
							groupList = groupList + grp.ID;
						}
					}
					foreach(string target in machineNames)
					{
						if(targetList.Length > 0) targetList += ",";
						// Each pass appends a comma and passes the accumulated text, plus a {0}
						// placeholder for the next target, through FormatSQL, so targets already
						// added are carried along as literal text.
						targetList = FormatSQL(targetList + "{0}", target);
					}
					// The delete runs only when both lists are non-empty, which avoids an empty IN
					// list.
					if(targetList.Length > 0 && groupList.Length > 0)
						ExecuteNonQuery("DELETE FROM NS_GroupMembers WHERE GroupID IN (" + groupList + ") AND Target IN (" + targetList + ")");
				}

				/// <summary>
				/// Reserves the next GroupID sequence value, inserts the group under it and returns
				/// it, so the caller can add members with InsertMachineIntoGroup.
				/// </summary>
				internal long CreateGroup(string groupName, long SiteID)
				{
					long	newID = GetNextSequenceValue("GroupID");
					ExecuteNonQuery(FormatSQL("INSERT INTO NS_Groups(ID, Name, SiteID) VALUES({0},{1}, {2})", newID, groupName, SiteID));
					return newID;
				}

				internal void InsertMachineIntoGroup(long groupID, string machineName, long machineTypeID)
				{
					ExecuteNonQuery(FormatSQL("INSERT INTO NS_GroupMembers(GroupID, Target, TargetTypeID) VALUES ({0},{1},{2})", groupID, machineName, machineTypeID));
				}

				/// <summary>
				/// Inserts each new category name with consecutive IDs starting from a single
				/// GetNextSequenceValue call that asks for New.Count values.
				/// </summary>
				internal void UpdateCategoryList(ArrayList New)
				{
					
					try
					{
						long	NextID = GetNextSequenceValue("SoftwareCategoryID", New.Count);
						foreach(string strCategory in New)
						{
							// The per-name catch logs the error and continues. NextID advances
							// only after a successful insert, so a failed name's ID is reused by
							// the next name.
							try
							{
								ExecuteNonQuery(FormatSQL("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES ({0}, {1})", NextID, strCategory));
								NextID++;
							}
							catch(Exception e1)
							{
								Trace.WriteLine(e1);
							}
						}
					}
					catch(Exception e)
					{
						Trace.WriteLine(e);
					}
				}

				/// <summary>
				/// Expects boxed long software IDs as keys and boxed long category IDs as values,
				/// the same shape GetCategoryMembersKeyedBySoftwareID returns. A key or value of
				/// any other type throws on unboxing, which makes the method return false, while
				/// updates already executed remain.
				/// </summary>
				internal bool UpdateCategoryMembers(Hashtable CategoryMembers)
				{
					bool retVal = false;
					try
					{
						foreach(long id in CategoryMembers.Keys)
						{
							long CatID = (long)CategoryMembers[id];
							ExecuteNonQuery(FormatSQL("UPDATE NS_Software SET SoftwareCategoryID = {0} WHERE ID = {1}", CatID, id));
							
						}
						retVal = true;;
					}
					catch
					{}
					return retVal;
				}
				//
				// Get the list of Categorized software, keyed by Software Name
				//
				internal Hashtable GetCategorizedSoftwareKeyedByName()
				{
					// Keys are category names, and each value is an ArrayList of the software
					// names in that category, in software-name order. The inner join leaves out
					// software with no matching category.
					Hashtable hCategorizedSoftware = new Hashtable();
					try
					{
						DataSet ds = new DataSet();
						string	strSQL = "select s.Name as Software, c.Name as Category from NS_SoftwareCategories c, NS_Software s WHERE c.ID=s.SoftwareCategoryID order by Software";
						FillDataset(strSQL, ds, "Categories");
						
						foreach(DataRow dr in ds.Tables["Categories"].Rows)
						{
							string Category = Utils.GetString(dr["Category"]);
							ArrayList arSoftware = (ArrayList)hCategorizedSoftware[Category];
							if(arSoftware == null) arSoftware = new ArrayList();
							arSoftware.Add(Utils.GetString(dr["Software"]));
							// Storing the list back is needed for a newly created list; for an
							// existing one it re-stores the same reference.
							hCategorizedSoftware[Category] = arSoftware;
						}
					}
					catch(Exception){}
					return hCategorizedSoftware;
				}
				//
				// Get the list of Software Categories, keyed by name
				//
				internal Hashtable GetCategoriesKeyedByNameToUpper()
				{
					// Maps upper-cased category names to their IDs, so lookups must upper-case the
					// name first. Names that differ only in case collapse to one entry, and the
					// last row read wins.
					Hashtable hCategories = new Hashtable();
					try
					{
						DataSet ds = new DataSet();
						string	strSQL = "select ID, Name from NS_SoftwareCategories";
						FillDataset(strSQL, ds, "Categories");
						
						foreach(DataRow dr in ds.Tables["Categories"].Rows)
						{
							string Name = Utils.GetString(dr["Name"]).ToUpper();
							long ID = Utils.GetLong(dr["ID"]);
							hCategories[Name] = ID;
						}
					}
					catch(Exception){}
					return hCategories;
				}
				internal Hashtable GetCategoryMembersKeyedBySoftwareID()
				{
					Hashtable hCatMembers = new Hashtable();
					try
					{
						DataSet ds = new DataSet();
						string	strSQL = "select * from NS_Software";
						FillDataset(strSQL, ds, "Software");
						// Every NS_Software row is mapped from its ID to its SoftwareCategoryID,
						// both converted to long through Utils.GetLong.
						foreach(DataRow dr in ds.Tables["Software"].Rows)
						{
							hCatMembers[Utils.GetLong(dr["ID"])] = Utils.GetLong(dr["SoftwareCategoryID"]);
						}		
					}
					catch(Exception e)
					{
						Trace.WriteLine(e);
					}
					return hCatMembers;
				}
			}
		}
	}
}
