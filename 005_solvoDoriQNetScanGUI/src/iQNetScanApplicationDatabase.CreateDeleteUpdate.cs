/*
 * Creates, deletes and updates rows in the scanner's database tables: groups, templates, software
 * categories, standards, scans, machines and software licensing. Most methods hold m_objLock so
 * one thread at a time uses the shared m_dbConnection, open the connection inside a try and close
 * it in finally. SQL is built with base.FormatSQL and traced when the SQL trace switch is on;
 * scans and machines are instead removed through stored procedures. Multi-statement writes run
 * inside one IDbTransaction that is rolled back on error, with any rollback failure swallowed.
 * Most failures are logged and reported as false (or an UpdateResult code) rather than thrown, and
 * each delete by name first resolves the ID through the matching Get method.
 */
using System;
using System.Collections;
using System.Data;

using Microsoft.Win32;

using solvoDor.Collections;
using iQNetScan.DAL;
namespace solvoDor.iQNetScan.GUI
{
	internal partial class iQNetScanApplicationDatabase : iQDatabase
	{
		#region Create Methods
		/// <summary>
		/// Inserts one group for the current MainApp.SiteID with a new ID from the "GroupID"
		/// sequence. Returns true only if the insert ran without an exception; any error, such as a
		/// rejected row, is logged and gives false.
		/// </summary>
		internal bool CreateGroup(string Name)
		{
			bool retval = false;
			// The connection is opened and closed inside the lock, so no other thread can close or
			// reuse m_dbConnection while this command runs.
			lock (m_objLock) 
			{
				try
				{
					base.OpenConnection();
					IDbCommand command = m_dbConnection.CreateCommand();
					// The sequence value is requested while the text is formatted, so it is
					// fetched before the insert runs.
					command.CommandText = base.FormatSQL("insert into NS_Groups(ID, SiteID, Name) values ({0}, {1}, {2})", base.GetNextSequenceValue("GroupID"), MainApp.SiteID, Name);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally
				{
					// Runs on success and on failure, so every return path leaves the connection
					// closed.
					base.CloseConnection();
				}
			}
			return retval;		
		}			

		/// <summary>
		/// Adds a template row and its member rows in one transaction, so either both are committed
		/// or neither is. A CopyID of 0 fills the members with every property flagged default whose
		/// class is also flagged default. Any other CopyID copies that template's member list; if
		/// the source has no members, the new template gets none.
		/// </summary>
		internal bool CreateTemplate(string Name, long CopyID)
		{
			bool retval = false;
			lock (m_objLock) 
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection();
					// The ID is taken once before the transaction so the template row and its
					// member rows share it.
					long newID = base.GetNextSequenceValue("TemplateID");
					string request1 = base.FormatSQL("insert into NS_Templates(ID, Name) values ({0}, {1})", newID, Name);					
					string request2;
					if (CopyID == 0)
						request2 = base.FormatSQL("insert into NS_TemplateMembers(TemplateID, WMIPropertyID) select {0}, p.ID from NS_WMIProperties p, NS_WMIClasses c where c.ID = p.WMIClassID and c.IsDefault = {1} and p.IsDefault = {2}", newID, true, true);
					else
						request2 = base.FormatSQL("insert into NS_TemplateMembers(TemplateID, WMIPropertyID) select {0}, WMIPropertyID from NS_TemplateMembers where TemplateID = {1}", newID, CopyID);
					// The transaction starts only after both texts are built, so a failure while
					// formatting leaves trans null and nothing to roll back.
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					command.CommandText = request1;
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = request2;
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					// trans is null when the failure happened before BeginTransaction. A failing
					// rollback is swallowed so the exception already logged stays the one
					// reported.
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Unlike groups and standards, categories are inserted without a SiteID.
		/// </summary>
		internal bool CreateSoftwareCategory(string Name)
		{
			// SoftwareCategory
			bool retval = false;
			lock (m_objLock) 
			{
				try
				{
					base.OpenConnection();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.CommandText = base.FormatSQL("insert into NS_SoftwareCategories(ID, Name) values ({0}, {1})", base.GetNextSequenceValue("SoftwareCategoryID"), Name);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		internal bool CreateStandard(string Name)
		{
			bool retval = false;
			lock (m_objLock)
			{
				try
				{
					base.OpenConnection();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.CommandText = base.FormatSQL("insert into NS_Standards(ID, SiteID, Name) values ({0}, {1}, {2})", base.GetNextSequenceValue("StandardID"), MainApp.SiteID, Name);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}
		#endregion

		#region Delete Methods
		/// <summary>
		/// Wraps the single ID in a list so both overloads share one code path.
		/// </summary>
		internal bool DeleteScans(long ID)
		{
			ArrayList temp = new ArrayList();
			temp.Add(ID);
			return DeleteScans(temp);
		}

		/// <summary>
		/// Calls the Scan_de stored procedure once per ID, in list order. There is no catch here,
		/// so an exception from the procedure reaches the caller and the remaining IDs are not
		/// processed. An empty list returns true. The entries must be boxed long values; a boxed
		/// int makes the foreach cast throw InvalidCastException.
		/// </summary>
		internal bool DeleteScans(ArrayList IDs)
		{
			bool retval = false;
			lock (m_objLock) 
			{
				foreach (long ID in IDs)
				{
					iQDatabase.Parameter[] sprocParams = new iQDatabase.Parameter[]
						{
							new iQDatabase.Parameter("ScanID", DbType.Int64, Int32.MaxValue, ParameterDirection.Input, ID)
						};
					base.ExecuteStoredProcedure("Scan_de", sprocParams);
				}
				retval = true;
			}
			return retval;
		}

		/// <summary>
		/// Deletes the group and its member rows in one transaction after finding the group's ID by
		/// name.
		/// </summary>
		internal bool DeleteGroup(string Name)
		{
			bool retval = false;
			lock (m_objLock) 
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection(); 
					// We need to first get the group from the name to get the ID
					long groupID = -1;
					Hashlist groups = GetGroups();
					foreach (iQNetScan.Group group in groups.Values)
					{
						// Names are compared case-insensitively and the first match wins. A null
						// Name throws here; the exception is caught, logged and the method returns
						// false.
						if (group.Name.ToUpper().Equals(Name.ToUpper()))
						{
							groupID = group.ID;
							break;
						}
					}
					// Returning from inside the try still runs the finally block, so the
					// connection is closed.
					if (groupID == -1)
						return false;
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					// Both deletes commit together or neither does.
					command.CommandText = base.FormatSQL("delete from NS_Groups where ID = {0}", groupID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = base.FormatSQL("delete from NS_GroupMembers where GroupID = {0}", groupID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Deletes a template found by name, together with its members and its links from scans, in
		/// one transaction.
		/// </summary>
		internal bool DeleteTemplate(string Name)
		{
			bool retval = false;
			lock (m_objLock)
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection();
					// We need to first get the template from the name to get the ID
					long templateID = -1;
					Hashlist templates = GetTemplates();
					foreach (iQNetScan.Template template in templates.Values)
					{
						if (template.Name.ToUpper().Equals(Name.ToUpper()))
						{
							templateID = template.ID;
							break;
						}
					}
					// A match whose ID is 0 is refused the same as no match, so such a template
					// cannot be deleted here.
					if (templateID == -1 || templateID == 0)
						return false;
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					// Scans that point at the template get a NULL TemplateID first, then its
					// member rows and finally the template row are removed, all in the same
					// transaction.
					command.CommandText = base.FormatSQL("update NS_Scans SET TemplateID = NULL where TemplateID = {0}", templateID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = base.FormatSQL("delete from NS_TemplateMembers where TemplateID = {0}", templateID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = base.FormatSQL("delete from NS_Templates where ID = {0}", templateID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;		
		}

		/// <summary>
		/// One stored-procedure call removes the machine; any exception is logged and gives false.
		/// </summary>
		internal bool DeleteMachine(long ID)
		{
			bool retval = false;
			lock (m_objLock)
			{
				try
				{
					iQDatabase.Parameter[] sprocParams = new iQDatabase.Parameter[]
						{
							new iQDatabase.Parameter("MachineID", DbType.Int64, Int32.MaxValue, ParameterDirection.Input, ID)
						};
					base.ExecuteStoredProcedure("Machine_de", sprocParams);
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			}
			return retval;
		}

		/// <summary>
		/// Removes a category found by name after moving its software to category 0.
		/// </summary>
		internal bool DeleteSoftwareCategory(string Name)
		{
			// SoftwareCategory
			bool retval = false;
			lock (m_objLock) 
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection(); 
					// We need to first get the software category from the name to get the ID
					long softwareCategoryID = -1;
					Hashlist softwareCategorys = GetSoftwareCategories();
					foreach (iQNetScan.SoftwareCategory softwareCategory in softwareCategorys.Values)
					{
						if (softwareCategory.Name.ToUpper().Equals(Name.ToUpper()))
						{
							softwareCategoryID = softwareCategory.ID;
							break;
						}
					}
					if (softwareCategoryID == -1)
						return false;
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					// Every software row in the category is moved to category ID 0 before the
					// category is deleted, so no software row keeps the removed ID. For example,
					// with category 12 holding three products, all three get 0 and then category
					// 12 is deleted.
					command.CommandText = base.FormatSQL("update NS_Software set SoftwareCategoryID = {0} where SoftwareCategoryID = {1}", 0, softwareCategoryID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = base.FormatSQL("delete from NS_SoftwareCategories where ID = {0}", softwareCategoryID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Deletes a standard found by name: its member rows first, then the standard row, in one
		/// transaction.
		/// </summary>
		internal bool DeleteStandard(string Name)
		{
			bool retval = false;
			lock (m_objLock)
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection(); 
					long standardID = -1;
					Hashlist standards = GetStandards();
					foreach (iQNetScan.Standard standard in standards.Values)
					{
						if (standard.Name.ToUpper().Equals(Name.ToUpper()))
						{
							standardID = standard.ID;
							break;
						}
					}
					if (standardID == -1)
						return false;
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					command.CommandText = base.FormatSQL("delete from NS_StandardsMembers where StandardID = {0}", standardID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					command.CommandText = base.FormatSQL("delete from NS_Standards where ID = {0}", standardID);
					System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
					command.ExecuteNonQuery();
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}
		#endregion

		#region Update Methods

		/// <summary>
		/// Replaces a scan by deleting it and saving it again. Calling DeleteScans and GetScan
		/// while holding m_objLock works because C# lock is reentrant on the same thread. Returns
		/// RowAlreadyUpdated if the scan still exists after the delete, Success if SaveScan succeeds,
		/// and Fail otherwise. The delete and the save are not in one transaction, so a
		/// failed save leaves the scan removed.
		/// </summary>
		internal int UpdateScan(iQNetScan.Scan ScanRecord, ArrayList ScanMembers)
		{
			// Stays Fail when SaveScan returns false or when an exception is caught.
			int retVal = UpdateResult.Fail;

			lock (m_objLock) 
			{
				try
				{
					// Delete the existing scan
					DeleteScans(ScanRecord.ID);

					// Check whether the scan is still there
					iQNetScan.Scan dbScan = GetScan(ScanRecord.ID);

					// A scan that is still readable after the delete yields RowAlreadyUpdated, and
					// the save is skipped.
					if(dbScan != null) retVal = UpdateResult.RowAlreadyUpdated;
					else 
						if(SaveScan(ScanRecord, ScanMembers)==true) retVal = UpdateResult.Success;

				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Replaces the whole member list of a group: one delete of all rows for GroupID, then one
		/// insert per member, in a single transaction. The inserts take member.GroupID, not the
		/// GroupID argument, so each member must carry the right group. An empty list leaves the
		/// group with no members.
		/// </summary>
		internal bool UpdateGroup(long GroupID, ArrayList GroupMembers)
		{
			bool retval = false;
			lock (m_objLock) 
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection(); 
					// All statements are built before the transaction starts; the capacity
					// reserves one slot for the delete plus one per member.
					ArrayList commands = new ArrayList(GroupMembers.Count + 1);
					// First delete the old members
					commands.Add(base.FormatSQL("delete from NS_GroupMembers where GroupID = {0}", GroupID));
					// Re add the new members
					foreach (iQNetScan.GroupMember member in GroupMembers)
					{
						commands.Add(base.FormatSQL("insert into NS_GroupMembers(GroupID, Target, TargetTypeID) values ({0}, {1}, {2})", member.GroupID, member.Target, member.TargetTypeID));				
					}
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					foreach (string commandText in commands)
					{
						command.CommandText = commandText;
						System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
						command.ExecuteNonQuery();
					}
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Replaces a template's member list the same way UpdateGroup does, and the inserts
		/// likewise use member.TemplateID rather than the TemplateID argument.
		/// </summary>
		internal bool UpdateTemplate(long TemplateID, ArrayList TemplateMembers)
		{
			bool retval = false;
			lock (m_objLock)
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection(); 
					ArrayList commands = new ArrayList(TemplateMembers.Count + 1);
					// First delete the old members
					commands.Add(base.FormatSQL("delete from NS_TemplateMembers where TemplateID = {0}", TemplateID));
					// Re add the new members
					foreach (iQNetScan.TemplateMember member in TemplateMembers)
					{
						commands.Add(base.FormatSQL("insert into NS_TemplateMembers(TemplateID, WMIPropertyID) values ({0}, {1})", member.TemplateID, member.WMIPropertyID));				
					}
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					foreach (string commandText in commands)
					{
						command.CommandText = commandText;
						System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
						command.ExecuteNonQuery();
					}
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Keys are software IDs as boxed long and values are executable strings; one UPDATE per
		/// key runs in a single transaction. A key with no NS_ConcurrentLicensing row updates
		/// nothing without an error. A value that is not a string throws InvalidCastException while
		/// the commands are built, before the transaction begins, so nothing is written and false
		/// is returned.
		/// </summary>
		internal bool UpdateConcurrentSoftwareExecutables(Hashtable ModifiedSoftware)
		{
			bool retval = false;
			lock (m_objLock)
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection();
					ArrayList commands = new ArrayList(ModifiedSoftware.Count);
					foreach(long ID in ModifiedSoftware.Keys)
					{
						commands.Add(base.FormatSQL("UPDATE NS_ConcurrentLicensing SET Executable={0} WHERE SoftwareID={1}", (String) ModifiedSoftware[ID], ID));
					}
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					foreach (string commandText in commands)
					{
						command.CommandText = commandText;
						System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
						command.ExecuteNonQuery();
					}
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Each value is read through Utils.GetBool: true inserts a licensing row with an empty
		/// executable, false deletes the row. For example, {5: true, 7: false} inserts a row for
		/// software 5 and deletes the row for software 7. Hashtable key order is not defined, so
		/// the statements run in no set order, but all commit together.
		/// </summary>
		internal bool UpdateConcurrentSoftware(Hashtable ModifiedSoftware)
		{
			bool retval = false;
			
			lock (m_objLock) 
			{
				IDbTransaction trans = null;
				try
				{
					base.OpenConnection();
					ArrayList commands = new ArrayList(ModifiedSoftware.Count);
					foreach(long ID in ModifiedSoftware.Keys)
					{
						if (Utils.GetBool(ModifiedSoftware[ID]))
						{
							commands.Add(base.FormatSQL("INSERT INTO NS_ConcurrentLicensing (SoftwareID, Executable) VALUES ({0}, {1})", ID, ""));
						}
						else
						{
							commands.Add(base.FormatSQL("DELETE FROM NS_ConcurrentLicensing WHERE SoftwareID = {0}", ID));
						}
					}
					trans = m_dbConnection.BeginTransaction();
					IDbCommand command = m_dbConnection.CreateCommand();
					command.Transaction = trans;
					foreach (string commandText in commands)
					{
						command.CommandText = commandText;
						System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, command.CommandText);
						command.ExecuteNonQuery();
					}
					trans.Commit();
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					if (trans != null)
					{
						try 
						{	
							trans.Rollback();
						}
						catch
						{
						}
					}
				}
				finally
				{
					base.CloseConnection();
				}
			}
			return retval;
		}

		/// <summary>
		/// Runs without m_objLock and without a transaction: each statement goes through
		/// ExecuteNonQuery on its own. If one throws, the items already processed stay written,
		/// later items are skipped and false is returned.
		/// </summary>
		internal bool UpdateSoftware(ArrayList ModifiedSoftware)
		{
			bool retval = false;
			
				try
				{
				
					// Read once before the loop; it decides for each item whether a licensing row
					// already exists, and a null lookup result counts as no row.
					Hashlist existingSoftware = GetSoftwareWithLicensing();
			
					foreach (iQNetScan.Software software in ModifiedSoftware)
					{
						iQNetScan.Software existingSoftwareItem = (iQNetScan.Software) existingSoftware[software.ID];
						// An existing row with LicenseCount 0 and CostPerLicense 0 is deleted; an
						// existing row with, say, 10 and 0 is updated; a missing row is inserted,
						// even when both values are 0.
						if (existingSoftwareItem != null && (software.LicenseCount == 0 && software.CostPerLicense == 0))
						{
							// delete record
							this.ExecuteNonQuery(this.FormatSQL("delete from NS_SoftwareLicensing where SoftwareID = {0} and SiteID = {1}", software.ID, MainApp.SiteID));
						}
						else if (existingSoftwareItem != null)
						{
							// update record
							this.ExecuteNonQuery(this.FormatSQL("update NS_SoftwareLicensing set LicenseCount = {0}, CostPerLicense = {1} where SoftwareID = {2} and SiteID = {3}", software.LicenseCount, software.CostPerLicense, software.ID, MainApp.SiteID));
						}
						else
						{
							// insert a new record
							this.ExecuteNonQuery(this.FormatSQL("insert into NS_SoftwareLicensing (LicenseCount, CostPerLicense, SoftwareID, SiteID) values ({0}, {1}, {2}, {3})", software.LicenseCount, software.CostPerLicense, software.ID, MainApp.SiteID));
						}
						// update the software's software category id
						this.ExecuteNonQuery(this.FormatSQL("update NS_Software set SoftwareCategoryID = {0} where ID = {1}", software.SoftwareCategoryID, software.ID));
					}
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			
			return retval;
		}

		/// <summary>
		/// Updates only LicenseCount on an existing row, so its CostPerLicense is kept. A new row
		/// is inserted with CostPerLicense 0. Like UpdateSoftware, it takes no lock and catches and
		/// logs any failure.
		/// </summary>
		internal bool UpdateSoftwareLicenseCount(long LicenseCount, long SoftwareID)
		{
			bool retval = false;
			
				try
				{
				
					Hashlist existingSoftware = GetSoftwareWithLicensing();
					iQNetScan.Software existingSoftwareItem = (iQNetScan.Software) existingSoftware[SoftwareID];
					if (existingSoftwareItem != null)
					{
						// update record
						this.ExecuteNonQuery(this.FormatSQL("update NS_SoftwareLicensing set LicenseCount = {0} where SoftwareID = {1} and SiteID = {2}", LicenseCount, SoftwareID, MainApp.SiteID));
					}
					else
					{
						// insert a new record
						this.ExecuteNonQuery(this.FormatSQL("insert into NS_SoftwareLicensing (SoftwareID, LicenseCount, CostPerLicense, SiteID) values ({0}, {1}, {2}, {3})", SoftwareID, LicenseCount, 0, MainApp.SiteID));
					}

					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			
			return retval;
		}

		/// <summary>
		/// Replaces a standard's members for the current site: the delete is limited to
		/// MainApp.SiteID, then one insert per member. The statements run one by one through
		/// base.ExecuteNonQuery without a transaction, so a failure after the delete can leave the
		/// standard with only some of its members. The inserts take member.StandardID, not the
		/// StandardID argument.
		/// </summary>
		internal bool UpdateStandardsMembers(long StandardID, System.Collections.ArrayList StandardMembers)
		{
			bool retval = false;
			ArrayList commands;
			lock (m_objLock)
			{
				try
				{
					commands = new ArrayList(StandardMembers.Count + 1);
					commands.Add(base.FormatSQL("delete from NS_StandardsMembers where StandardID = {0} and SiteID = {1}", StandardID, MainApp.SiteID));		
					foreach (iQNetScan.StandardsMembers member in StandardMembers)
					{
						commands.Add(base.FormatSQL("insert into NS_StandardsMembers(StandardID, SoftwareID, Required, SiteID) values ({0}, {1}, {2}, {3})", member.StandardID, member.SoftwareID, member.Required, MainApp.SiteID));				
					}
					foreach (string commandText in commands)
					{
						System.Diagnostics.Trace.WriteLineIf(iQDatabase.m_switchSQLTrace.Enabled, commandText);
						base.ExecuteNonQuery(commandText);
					}
					retval = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}
			}
			return retval;
		}

		#endregion
	}
}
