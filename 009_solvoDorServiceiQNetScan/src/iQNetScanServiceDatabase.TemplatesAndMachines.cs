/*
 * Reads scan templates and machine records from the NS_ tables and writes discovered targets into
 * NS_Machines. GetTemplate merges a fixed set of required property IDs with either default or
 * template-specific classes and properties, then runs one final query whose rows become Template
 * objects. UpdateMachineList and CreateNewDomainTarget insert or refresh NS_Machines rows, taking
 * IDs from the "MachineID" sequence and setting Monitor from the AutoDiscovery flags and the
 * enterprise flag. The remaining readers turn NS_Machines rows into Machine objects in Hashtables
 * keyed by ID or Target, either for a whole site or for machines joined to one scan's
 * NS_MachineScans rows. Each method catches and traces its own exceptions instead of throwing, so
 * callers see empty or partial results when the database fails.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

using solvoDor.iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
    partial class iQNetScanServiceDatabase : iQDatabase
    {
		/// <summary>
		/// Builds the list of class/property/registry entries to collect for a template; TemplateID
		/// 0 means "use the rows flagged IsDefault" instead of NS_TemplateMembers. An exception is
		/// only traced, so the returned list may be empty or hold only the rows added before the
		/// failure.
		/// </summary>
		internal ArrayList GetTemplate(long TemplateID)
		{
			// Created outside the try so a value can always be returned.
			ArrayList Properties = new ArrayList();
			try
			{
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetTemplate()");
				ArrayList ReqWMIProperties = new ArrayList();	// Default Properties - Always Required 
				ArrayList ReqWMIClasses = new ArrayList();		// Classes that always get all properties
				// Add Required Properties
                ReqWMIProperties.Add((long)14);   // Win32_OperatingSystem Caption
				// The (long) casts matter: ArrayList.Contains compares boxed values with Equals,
				// and a boxed int never equals a boxed long, so without them the duplicate checks
				// against IDs read from the database would miss and the same ID could be listed
				// twice.
				ReqWMIProperties.Add((long)18);   // Win32_OperatingSystem ServicePackMajorVersion
                ReqWMIProperties.Add((long)86);   // Win32_Computer IPAddress
                ReqWMIProperties.Add((long)112);  // Win32_Computer Username
                ReqWMIProperties.Add((long)113);  // Win32_Computer SerialNumber
                ReqWMIProperties.Add((long)193);  // Win32_Computer Name
                ReqWMIProperties.Add((long)208);  // Win32_Computer InstallDate
                ReqWMIProperties.Add((long)209);  // Win32_Computer OSArchitecture
                ReqWMIProperties.Add((long)260);  // Win32_Computer CSDVersion
                ReqWMIProperties.Add((long)265);  // Win32_Computer CSName
				ReqWMIProperties.Add((long)514);  // Win32_PhysicalMemory Capacity
				ReqWMIProperties.Add((long)526);  // Win32_Processor Name

				// One DataSet is reused for all three queries; each FillDataset call fills its own
				// named table ("Classes", "Properties", "Queries"), so earlier results stay
				// available.
				DataSet dsData = new DataSet();
				string sQuery;
				// Get Classes to get all properties of
				if(TemplateID == 0)
					sQuery = FormatSQL("select ID as WMIClassID from NS_WMIClasses where IsDefault = {0}", true);
				else
					sQuery = FormatSQL("select distinct p.WMIClassID from NS_TemplateMembers t, NS_WMIProperties p where p.ID = t.WMIPropertyID and t.TemplateID = {0}", TemplateID);
				
				// Collects the classes whose AlwaysGet properties are added to the final query,
				// not every property of the class.
				base.FillDataset(sQuery, dsData, "Classes");
				foreach(DataRow dr in dsData.Tables["Classes"].Rows)
				{
					long WMIClassID = Utils.GetLong(dr["WMIClassID"]);
					// Skips class IDs already listed so each appears once in the IN list built
					// below.
					if(!ReqWMIClasses.Contains(WMIClassID))
						ReqWMIClasses.Add(WMIClassID);
				}

				// Add default properties
				if(TemplateID == 0)
					sQuery = FormatSQL("select p.ID as WMIPropertyID from NS_WMIProperties p, NS_WMIClasses c where c.ID = p.WMIClassID and c.IsDefault = {0} and p.IsDefault = {1}", true, true);
				else
					sQuery = FormatSQL("select WMIPropertyID from NS_TemplateMembers where TemplateID = {0}", TemplateID);

				// For a template these are its member properties; for TemplateID 0 only properties
				// that are default and belong to a default class.
				base.FillDataset(sQuery, dsData, "Properties");
				foreach(DataRow dr in dsData.Tables["Properties"].Rows)
				{
					long WMIPropertyID = Utils.GetLong(dr["WMIPropertyID"]);
					// Required IDs are listed first, so a template member matching one of them is
					// not added a second time.
					if(!ReqWMIProperties.Contains(WMIPropertyID))
						ReqWMIProperties.Add(WMIPropertyID);
				}
				
				// The final query selects a property if its ID is in the merged property list, or
				// if it is flagged AlwaysGet and belongs to one of the collected classes.
				StringBuilder SB = new StringBuilder();
								
				SB.Append("select p.WMIClassID as ClassID, p.ID as PropertyID, c.Name, p.Property, p.RegKey, p.RegValue ");
				SB.Append("from NS_WMIClasses c, NS_WMIProperties p ");
				SB.Append("where c.ID = p.WMIClassID ");
                // The property list is never empty because it starts with the twelve required IDs.
                SB.Append("and (p.ID in (");
				// First suppresses the leading comma, so IDs 14, 18 and 86 append as "14,18,86".
				bool First = true;
				foreach(long WMIPropertyID in ReqWMIProperties)
				{
					if(!First)
						SB.Append(",");
					First = false;
					// IDs are appended as plain numbers, so they carry no braces that the later
					// FormatSQL call could mistake for placeholders.
					SB.Append(WMIPropertyID);
				}
                // The {0} placeholder stays in the text here and is filled with true by FormatSQL
                // once the whole statement is built.
                SB.Append(") or (p.AlwaysGet = {0} and p.WMIClassID in (");
				First = true;
				foreach(long WMIClassID in ReqWMIClasses)
				{
					if(!First)
						SB.Append(",");
					First = false;
					SB.Append(WMIClassID);
				}
				// Closes the class IN list, the AlwaysGet group and the outer OR group, in that
				// order.
				SB.Append("))) ");
				// Rows come back grouped by class, then by registry key, so all properties of one
				// class, and of one key within it, are contiguous in the returned list.
				SB.Append("order by ClassID, p.RegKey, PropertyID");
				
				sQuery = FormatSQL(SB.ToString(), true);
				base.FillDataset(sQuery, dsData, "Queries");
				foreach(DataRow dr in dsData.Tables["Queries"].Rows)
				{
					long ClassID = Utils.GetLong(dr["ClassID"]);
					string sName = Utils.GetString(dr["Name"]);
					long PropertyID = Utils.GetLong(dr["PropertyID"]);
					string sProp = Utils.GetString(dr["Property"]);
					string sRegKey = Utils.GetString(dr["RegKey"]);
					string sRegValue = Utils.GetString(dr["RegValue"]);
					// One Template per result row, carrying the class name alongside the class ID,
					// property ID, property name and registry key/value.
					Template Prop = new Template(sName, ClassID, PropertyID, sProp, sRegKey, sRegValue);
					Properties.Add(Prop);
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            // Outside the try, so this end trace is also written after a caught exception.
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetTemplate()");
            return Properties;
        }

        /// <summary>
        /// Returns the Name of the NS_Templates row with this ID, or "" when there is no such row
        /// or the query fails; if several rows matched, the last one read would win.
        /// </summary>
        internal string GetTemplateName(long TemplateID)
		{
			string sTemplateName = "";
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetTemplateName()");

				DataSet dsData = new DataSet();
				string sQuery = FormatSQL("SELECT Name FROM NS_Templates WHERE ID = {0}", TemplateID);
				base.FillDataset(sQuery, dsData, "Template");
				foreach(DataRow dr in dsData.Tables["Template"].Rows)
				{
					// Uses ToString directly, so a DBNull Name also yields an empty string.
					sTemplateName = dr["Name"].ToString();
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
			}
			finally
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetTemplateName()");
			}
			return sTemplateName;
		}

		/// <summary>
		/// Brings NS_Machines for one site up to date with a list of discovered target names: names
		/// already stored get LastSeen and type refreshed, unknown names get new rows. Targets must
		/// hold strings; any other element makes the foreach cast throw, which the outer catch
		/// traces, ending the method before any write.
		/// </summary>
		internal void UpdateMachineList(ArrayList Targets, bool DomainMembers, long SiteID)
		{
			try
			{
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateMachineList()");

				DataSet dsData = new DataSet();
				string sQuery = FormatSQL("SELECT Target FROM NS_Machines WHERE SiteID = {0}", SiteID);
				base.FillDataset(sQuery, dsData, "Machines");

				// Holds every Target already stored for this site, used only to split the incoming
				// names.
				ArrayList ExistingTargets = new ArrayList();
				
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					ExistingTargets.Add(Utils.GetString(dr["Target"]));
				}

				ArrayList UpdateTargets = new ArrayList();
				ArrayList NewTargets = new ArrayList();
				foreach(string sTarget in Targets)
				{
					// ArrayList.Contains compares strings with Equals, which is case-sensitive,
					// while inserts below store the name upper-cased, so a name only counts as
					// existing if its case matches the stored value.
					if(ExistingTargets.Contains(sTarget))
					{
						UpdateTargets.Add(sTarget);
					}
					else
					{
						NewTargets.Add(sTarget);
					}
				}

				long MachineID = 0;
				// No sequence value is taken when every target already exists.
				if(NewTargets.Count > 0)
				{
					// The returned value is used as the first ID of a block sized to the number of
					// new targets and incremented once per insert: three new targets starting at
					// 100 get 100, 101 and 102.
					MachineID = GetNextSequenceValue("MachineID", NewTargets.Count);
				}
				// DomainMembers chooses between two type IDs; the same value is written to both
				// inserted and updated rows.
				long TargetTypeID = DomainMembers ? 3 : 5;
                                
				// This inner try keeps the end-of-method trace in its finally running even if the
				// insert or update phase throws outside the per-target handlers.
				try
				{
                    System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateMachineList().Insert");
					foreach(string sTarget in NewTargets)
					{
						// Each insert has its own try so one failing target does not stop the
						// rest.
						try
						{
                            // New rows are monitored when either MONITOR_ALL or MONITOR_NEW is set
                            // and the plugin is enterprise; otherwise Monitor is stored as false.
                            if ((AutoDiscovery.MONITOR_ALL || AutoDiscovery.MONITOR_NEW) && iQNetScanServicePlugin.IsEnterprise)
                            {
                                // MachineID++ runs while the arguments are evaluated, before
                                // ExecuteNonQuery, so an ID is used up even when the insert then
                                // fails, and the next target gets the following ID.
                                sQuery = FormatSQL("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", MachineID++, SiteID, sTarget.ToUpper(), TargetTypeID, DateTime.Now, true);
                            }
                            else
                            {
                                sQuery = FormatSQL("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", MachineID++, SiteID, sTarget.ToUpper(), TargetTypeID, DateTime.Now, false);
                            }
							base.ExecuteNonQuery(sQuery);
						}
						catch(Exception e)
						{
							System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
						}
					}
					System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateMachineList().Insert");
					
                    System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.UpdateMachineList().Update");
					// Updates run only after all inserts have been attempted.
					foreach(string sTarget in UpdateTargets)
					{
						try
						{
                            // Existing rows are only forced to Monitor = true under MONITOR_ALL;
                            // MONITOR_NEW alone affects inserts only.
                            if (AutoDiscovery.MONITOR_ALL && iQNetScanServicePlugin.IsEnterprise)
                            {
                                sQuery = FormatSQL("UPDATE NS_Machines SET LastSeen={0}, TargetTypeID = {1}, Monitor = {2} WHERE Target={3} AND SiteID = {4}", DateTime.Now, TargetTypeID, true, sTarget.ToUpper(), SiteID);
                            }
                            else
                            {
                                // This branch leaves the stored Monitor value unchanged and only
                                // refreshes LastSeen and TargetTypeID.
                                sQuery = FormatSQL("UPDATE NS_Machines SET LastSeen={0}, TargetTypeID = {1} WHERE Target={2} AND SiteID = {3}", DateTime.Now, TargetTypeID, sTarget.ToUpper(), SiteID);
                            }
							base.ExecuteNonQuery(sQuery);
						}
						catch(Exception e)
						{
							System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
						}
					}
					System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateMachineList().Update");
				}
				catch(Exception e)
				{
					System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
				}
				finally
				{
                    System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.UpdateMachineList()");	
				}
			}
			catch(Exception e)
			{
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
			}
		}

        /// <summary>
        /// Inserts a single NS_Machines row for a target with a caller-supplied type ID, taking one
        /// value from the "MachineID" sequence; it does not check whether the target already exists
        /// for the site. Monitor follows the same rule as new rows in UpdateMachineList, and the
        /// target is stored upper-cased.
        /// </summary>
        internal void CreateNewDomainTarget(string Target, long TargetTypeID, long SiteID)
        {
            try
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.CreateNewDomainTarget()");

                // The overload without a count is used here because only one ID is needed.
                long MachineID = GetNextSequenceValue("MachineID");
                string sQuery = "";
                if ((AutoDiscovery.MONITOR_ALL || AutoDiscovery.MONITOR_NEW) && iQNetScanServicePlugin.IsEnterprise)
                {
                    sQuery = FormatSQL("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", MachineID++, SiteID, Target.ToUpper(), TargetTypeID, DateTime.Now, true);
                }
                else
                {
                    sQuery = FormatSQL("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID, LastSeen, Monitor) VALUES ({0}, {1}, {2}, {3}, {4}, {5})", MachineID++, SiteID, Target.ToUpper(), TargetTypeID, DateTime.Now, false);
                }
                base.ExecuteNonQuery(sQuery);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            finally
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.CreateNewDomainTarget()");
            }
        }

		/// <summary>
		/// Loads every NS_Machines row of a site as Machine objects, keyed by the ID read as a
		/// long; lookups must therefore use a long key, since a boxed int key would not match. A
		/// failure is traced and the rows loaded so far are returned.
		/// </summary>
		internal Hashtable GetMachinesOrderedByID(long SiteID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesOrderedByID()");
				
				DataSet dsData = new DataSet();
				// select * is read by column name below, so every column used in the loop must
				// exist in NS_Machines.
				string sQuery = FormatSQL("select * from NS_Machines WHERE SiteID={0}", SiteID);
				base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					// Indexer assignment, so a repeated ID replaces the earlier entry instead of
					// throwing as Add would.
					Machines[M.ID] = M;
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesOrderedByID()");
            return Machines;
        
		}

		/// <summary>
		/// Same load as GetMachinesOrderedByID but keyed by the Target string; if two rows of the
		/// site share a Target, the later row read replaces the earlier one.
		/// </summary>
		internal Hashtable GetMachinesKeyedByTarget(long SiteID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesKeyedByTarget()");
				
				DataSet dsData = new DataSet();
				string sQuery = FormatSQL("select * from NS_Machines WHERE SiteID={0}", SiteID);
				base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					Machines[M.Target] = M;
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesKeyedByTarget()");
            return Machines;
        
		}

		/// <summary>
		/// Returns the machines that have at least one NS_MachineScans row for this scan with
		/// SubStatusEnumID 0, keyed by ID as a long. Its trace messages use the
		/// GetMachinesOrderedByID label, so log lines do not tell the two methods apart.
		/// </summary>
		internal Hashtable GetSuccessfullyScannedMachinesOrderedByID(long ScanID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesOrderedByID()");
				
				DataSet dsData = new DataSet();
                //gets all the targets scanned in this ScanID with substatus 0, keyed by target ID
                string sQuery = FormatSQL("SELECT "
                    + "m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username FROM NS_Machines AS m INNER JOIN NS_MachineScans AS s "
                    + "ON s.MachineID=m.ID WHERE s.ScanID = {0} AND s.SubStatusEnumID = {1} "
                    + "GROUP BY m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username", ScanID, 0);
                // GROUP BY over every selected column collapses several matching scan rows of one
                // machine into a single result row.
                base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					Machines[M.ID] = M;
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesOrderedByID()");
            return Machines;
        
		}

		/// <summary>
		/// Like GetSuccessfullyScannedMachinesOrderedByID but without the SubStatusEnumID filter,
		/// so every machine with any NS_MachineScans row for the scan is returned, keyed by ID as a
		/// long.
		/// </summary>
		internal Hashtable GetScannedMachinesOrderedByID(long ScanID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetMachinesOrderedByID()");
				
				DataSet dsData = new DataSet();
                //gets all the targets scanned in this ScanID, keyed by target ID
                string sQuery = FormatSQL("SELECT "
                    + "m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username FROM NS_Machines AS m INNER JOIN NS_MachineScans AS s "
                    + "ON s.MachineID=m.ID WHERE s.ScanID = {0} "
                    + "GROUP BY m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username", ScanID);
                // The GROUP BY again yields one row per machine however many scan rows it has.
                base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					Machines[M.ID] = M;
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetMachinesOrderedByID()");
            return Machines;
        
		}

		/// <summary>
		/// Returns the machines with a SubStatusEnumID 0 scan row for this scan, keyed by Target
		/// string, so a caller can look machines up by name; machines sharing a Target keep only
		/// the last row read.
		/// </summary>
		internal Hashtable GetSuccessfulyScannedMachinesKeyedByTarget(long ScanID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSuccessfulyScannedMachinesKeyedByTarget()");
				
				DataSet dsData = new DataSet();
                //gets all the targets scanned in this ScanID with substatus 0, keyed by target name
                string sQuery = FormatSQL("SELECT "
                    + "m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username FROM NS_Machines AS m INNER JOIN NS_MachineScans AS s "
                    + "ON s.MachineID=m.ID WHERE s.ScanID = {0} AND s.SubStatusEnumID = {1} "
                    + "GROUP BY m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username", ScanID, 0);
                // Same joined query as GetSuccessfullyScannedMachinesOrderedByID; only the
                // Hashtable key differs.
                base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					Machines[M.Target] = M;                    
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSuccessfulyScannedMachinesKeyedByTarget()");
            return Machines;
        
		}

		/// <summary>
		/// Returns every machine with any scan row for this scan, keyed by Target string; its trace
		/// messages carry the GetSuccessfulyScannedMachinesKeyedByTarget label.
		/// </summary>
		internal Hashtable GetScannedMachinesKeyedByTarget(long ScanID)
		{
			Hashtable Machines = new Hashtable();
			try
			{
				System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "DB.GetSuccessfulyScannedMachinesKeyedByTarget()");
				
				DataSet dsData = new DataSet();
                //gets all the targets scanned in this ScanID, keyed by target name
                string sQuery = FormatSQL("SELECT "
                    + "m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username FROM NS_Machines AS m INNER JOIN NS_MachineScans AS s "
                    + "ON s.MachineID=m.ID WHERE s.ScanID = {0} "
                    + "GROUP BY m.ID, m.Target, m.TargetTypeID, m.LastSeen, m.CPU, m.IPAddress, m.OS, m.RAM, m.SerialNumber, m.ServicePack, m.Username", ScanID);
                // The GROUP BY again yields one row per machine however many scan rows it has.
                base.FillDataset(sQuery, dsData, "Machines");
				foreach(DataRow dr in dsData.Tables["Machines"].Rows)
				{
					Machine M = new Machine();
					M.ID = Utils.GetLong(dr["ID"]);
					M.Target = Utils.GetString(dr["Target"]);
					M.TargetTypeID = Utils.GetLong(dr["TargetTypeID"]);
					M.LastSeen = Utils.GetDateTime(dr["LastSeen"]);
					M.CPU = Utils.GetString(dr["CPU"]);
					M.IPAddress = Utils.GetString(dr["IPAddress"]);
					M.OS = Utils.GetString(dr["OS"]);
					M.RAM = Utils.GetString(dr["RAM"]);
					M.SerialNumber = Utils.GetString(dr["SerialNumber"]);
					M.ServicePack = Utils.GetString(dr["ServicePack"]);
					M.Username = Utils.GetString(dr["Username"]);
					// Indexer assignment, so a repeated Target overwrites instead of throwing.
					Machines[M.Target] = M;
				}
			}
			catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceError, e);
            }
            System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceVerbose, "End DB.GetSuccessfulyScannedMachinesKeyedByTarget()");
            return Machines;
		}
    }
}
