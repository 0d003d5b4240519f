/*
 * Read-only queries that turn scan results stored in SQL tables into in-memory collections for the
 * GUI's scan reports, scan lists, machine details and licensing views. Every method takes
 * m_objLock for its whole database work, runs one or more queries through FillDataset into a
 * DataSet, and copies the rows into a Hashtable, Hashlist or ArrayList keyed by scan, machine or
 * software ID. Most methods also open and close the connection and catch, trace and swallow any
 * exception, so a caller can get back a partly filled collection. GetScanSoftwareSummary is the
 * one composite method: it runs its own queries and then calls GetScanSoftwareStandards,
 * GetSoftwareWithoutLicensing and GetMachines while still holding the lock.
 */
using System;

using System.Collections;

using System.Data;

using System.Data.SqlClient;

using Microsoft.Win32;



using solvoDor.Collections;

using solvoDor.iQNetScan;

using iQNetScan.DAL;



namespace solvoDor.iQNetScan.GUI

{

	internal partial class iQNetScanApplicationDatabase : global::iQNetScan.DAL.iQDatabase

	{

		#region ScanReportSummary

		/// <summary>
		/// Builds one ScanSoftwareSummary per software found in the scan for the current site, and
		/// one ScanSoftwareComputerBreach for each machine that lacks mandatory software or has
		/// prohibited software. Returns true only when the whole try block ran to its end; after a
		/// caught exception it returns false, and the lists may hold whatever was added before the
		/// failure.
		/// </summary>
		internal bool GetScanSoftwareSummary(long ScanID, out ArrayList Summary, out ArrayList ComputerBreaches, out bool StandardsApply)

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanSoftwareSummary()");

			bool AnyErrorsOccured = false;



			// The out lists are set before the lock, so the caller gets empty, non-null lists even
			// when the first query fails.
			Summary = new ArrayList();

			ComputerBreaches = new ArrayList();



			StandardsApply = false;



			lock(m_objLock)

			{

				try

				{

					OpenConnection();

					System.Text.StringBuilder sIDs = new System.Text.StringBuilder();



					DataSet dsSoftware = new DataSet();



					// Software is matched to result instances by name (i.Instance = s.Name), and
					// DISTINCT leaves one row per machine, target, instance and software ID; the
					// loop below counts each such row as one installation.
					string sSQL = "select distinct r.MachineID, m.Target, i.Instance, s.ID as SoftwareID from NS_Results r, NS_ResultInstances i, NS_Software s, NS_Machines m where r.ScanID = {0} and r.ResultInstanceID = i.ID and i.Instance = s.Name and r.MachineID = m.ID and m.SiteID={1}";

					FillDataset(FormatSQL(sSQL, ScanID, MainApp.SiteID), dsSoftware, "Software");



					ArrayList Machines = new ArrayList();

					ArrayList SoftwareIDs = new ArrayList();

					// key = SoftwareID : value = number of installations IDs

					Hashtable Installations = new Hashtable();

					Hashlist MachineSoftware = new Hashlist();



					// Example: rows (machine 1, software 5), (2, 5) and (2, 7) give Installations
					// {5:2, 7:1}, Machines [1, 2], sIDs "1,2" and MachineSoftware {1:[5],
					// 2:[5,7]}.
					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						long SoftwareID = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareID"]);

						// SoftwareIDs keeps software in first-seen order, and the summary loop
						// below walks it, so Summary follows the order of the query rows.
						if (SoftwareIDs.Contains(SoftwareID))

						{

							// The Hashtable holds boxed ints, so the count is cast back to int
							// before it is incremented and stored again.
							Installations[SoftwareID] = ((int)Installations[SoftwareID]) + 1;

						}

						else

						{

							SoftwareIDs.Add(SoftwareID);

							Installations[SoftwareID] = 1;

						}



						long MachineID = global::iQNetScan.DAL.Utils.GetLong(row["MachineID"]);

						if (!Machines.Contains(MachineID))

						{

							Machines.Add(MachineID);

							// The comma goes only between IDs, giving "1,2,3" with no leading or
							// trailing comma for the IN list below.
							if (sIDs.Length > 0)

								sIDs.Append(",");



							sIDs.Append(MachineID);

						}



						// Every machine added to Machines also gets a list here, so the lookup
						// MachineSoftware[machineID] in the breach loop always finds one.
						if (!MachineSoftware.ContainsKey(MachineID))

						{

							MachineSoftware[MachineID] = new ArrayList();

						}

						((ArrayList)MachineSoftware[MachineID]).Add(SoftwareID);

					}



					Hashtable Assignments = new Hashtable();

					// key = softwareID : value = count of assigned licenses

					if (sIDs.Length > 0)

					{

						DataSet dsAssigned = new DataSet();

						string sMachineIDs = sIDs.ToString();

						// Counts assigned licenses per software across all machines of this scan;
						// rows for software not in SoftwareIDs are loaded but never read.
						FillDataset(string.Format("select SoftwareID, count(SoftwareID) as Count from NS_AssignedLicenses where MachineID in ({0}) group by SoftwareID", sMachineIDs), dsAssigned, "Assigned");



						if (dsAssigned.Tables.Count > 0)

						{

							foreach (DataRow row in dsAssigned.Tables["Assigned"].Rows)

							{

								Assignments[global::iQNetScan.DAL.Utils.GetLong(row["SoftwareID"])] = global::iQNetScan.DAL.Utils.GetInt(row["Count"]);

							}

						}

					}



					// Standards maps a software ID to a bool, where true is shown as "M" and false
					// as "P". These three helpers lock m_objLock again; C# locks are re-entrant
					// for the same thread, so this does not block. All of this method's own
					// queries have already run before these calls.
					Hashtable Standards = GetScanSoftwareStandards(ScanID, out StandardsApply);

					Hashlist AllSoftware = GetSoftwareWithoutLicensing();

					Hashlist AllMachines = GetMachines();

					// Breached Installations



					foreach (long SoftwareID in SoftwareIDs)

					{

						ScanSoftwareSummary SSSummary = new ScanSoftwareSummary();

						SSSummary.SoftwareName = ((Software)AllSoftware[SoftwareID]).Name;

						SSSummary.InstalledCount = (int)Installations[SoftwareID];

						// ComputerCount is the number of distinct machines that had at least one
						// matched software row, and it is the same for every summary entry.
						SSSummary.ComputerCount = Machines.Count;

						// Software with no assigned licenses on these machines gets 0 instead of a
						// missing entry.
						SSSummary.AssignedCount = Assignments.ContainsKey(SoftwareID) ? (int)Assignments[SoftwareID] : 0;



						// Software without a standard gets an empty string rather than "M" or "P".
						if (Standards.ContainsKey(SoftwareID))

						{

							SSSummary.MandatoryOrProhibited = ((bool)Standards[SoftwareID] ? "M" : "P");

						}

						else

						{

							SSSummary.MandatoryOrProhibited = "";

						}



						Summary.Add(SSSummary);



						// Only software with a standard is checked, and only against machines in
						// Machines. A machine in the scan with no matched software rows is
						// therefore never reported. Example: software 7 is prohibited and
						// MachineSoftware is {1:[5], 2:[5,7]}; only machine 2 yields a "P" breach.
						if (Standards.ContainsKey(SoftwareID))

						{

							foreach (long machineID in Machines)

							{

								bool ComputerContainsSoftware = ((ArrayList)MachineSoftware[machineID]).Contains(SoftwareID);

								bool MandatorySoftware = (bool)Standards[SoftwareID];



								// Mandatory software breaches on machines that lack it, and
								// prohibited software breaches on machines that have it. This
								// gives at most one breach per machine and software pair.
								if (MandatorySoftware)

								{

									if (!ComputerContainsSoftware)

									{

										ScanSoftwareComputerBreach SSBreach = new ScanSoftwareComputerBreach();

										SSBreach.ComputerName = ((Machine)AllMachines[machineID]).Target;

										SSBreach.SoftwareName = ((Software)AllSoftware[SoftwareID]).Name;

										SSBreach.MandatoryOrProhibited = "M";

										ComputerBreaches.Add(SSBreach);

									}

								}

								else

								{

									if (ComputerContainsSoftware)

									{

										ScanSoftwareComputerBreach SSBreach = new ScanSoftwareComputerBreach();

										SSBreach.ComputerName = ((Machine)AllMachines[machineID]).Target;

										SSBreach.SoftwareName = ((Software)AllSoftware[SoftwareID]).Name;

										SSBreach.MandatoryOrProhibited = "P";

										ComputerBreaches.Add(SSBreach);

									}

								}

							}

						}

					}



					// Reached only if nothing above threw, so this flag is what makes the method
					// return true.
					AnyErrorsOccured = true;



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					// The exception is traced and not rethrown; the finally block still closes the
					// connection and the method returns false.
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanSoftwareSummary()");

				}

			}



			return AnyErrorsOccured;

		}

		#endregion  ScanReportSummary



		#region iQScanManagerUIScanListControl

		// key = machineID : value = start time

		internal Hashtable GetMostRecentScanDates()

		{

			// key = MachineID : value = ScanID

			Hashtable MostRecentScanListing = new Hashtable();



			// key = ScanID : Value = Start Time

			Hashtable Scans = new Hashtable();



			// Runs two queries. The first maps every scan of the current site to its StartTime.
			// The second finds, per machine of the site, the highest ScanID in NS_MachineScans.
			// The result maps each machine to the start time of that scan, so "most recent" means
			// highest scan ID, not latest time. There is no try/catch here, so a failure in
			// FillDataset reaches the caller; the lock statement still releases the lock.
			lock(m_objLock)

			{

				DataSet dsScans = new DataSet();



				string sSQL = FormatSQL("SELECT ID, StartTime FROM NS_Scans Where SiteID={0}", MainApp.SiteID);

				FillDataset(sSQL, dsScans, "Scans");

				foreach (DataRow rowScans in dsScans.Tables["Scans"].Rows)

				{

					long ScanID = global::iQNetScan.DAL.Utils.GetLong(rowScans["ID"]);

					System.DateTime StartTime = global::iQNetScan.DAL.Utils.GetDateTime(rowScans["StartTime"]);



					Scans[ScanID] = StartTime;

				}



				// A fresh DataSet keeps the second query's table apart from the scans table filled
				// above.
				dsScans = new DataSet();

				sSQL = FormatSQL("select distinct m.ID as MachineID, max(s.ScanID) as ScanID from NS_MachineScans s, NS_Machines m where m.ID=s.MachineID and m.SiteID={0} group by m.ID", MainApp.SiteID);

				FillDataset(sSQL, dsScans, "ScanID");

				foreach (DataRow rowScan in dsScans.Tables["ScanID"].Rows)

				{

					long ScanID = global::iQNetScan.DAL.Utils.GetLong(rowScan["ScanID"]);

					long MachineID = global::iQNetScan.DAL.Utils.GetLong(rowScan["MachineID"]);



					// Example: a machine with scans 10 and 12 gets max ScanID 12, and its value is
					// Scans[12], that scan's StartTime.
					MostRecentScanListing[MachineID] = (System.DateTime)Scans[ScanID];

				}

			}



			return	MostRecentScanListing;

		}



		// Key = ScanID : Value = ScheduledTime

		internal Hashtable GetMostRecentScanDates(long MachineID)

		{

			// key = ScanID : value = scheduled time

			Hashtable MostRecentScanListing = new Hashtable();



			// Returns every scan of the machine, not only the latest: each scan ID maps to its
			// ScheduledTime. There is no site filter and no try/catch.
			lock(m_objLock)

			{

				DataSet dsScan = new DataSet();

				DataSet dsScans = dsScan = new DataSet();



				string sSQL = FormatSQL("select s.ID as ScanID, s.ScheduledTime as Time from NS_Scans s, NS_MachineScans m where m.ScanID = s.ID and m.MachineID={0}", MachineID);

				FillDataset(sSQL, dsScans, "ScanID");

				foreach (DataRow rowScans in dsScans.Tables["ScanID"].Rows)

				{

					MostRecentScanListing[global::iQNetScan.DAL.Utils.GetLong(rowScans["ScanID"])] = global::iQNetScan.DAL.Utils.GetDateTime(rowScans["Time"]);

				}

			}



			// key = ScanID : value = ScheduledTime

			return	MostRecentScanListing;

		}

		/// <summary>
		/// Builds one ScanListing per scan of the machine, keyed by scan ID. The inner join on
		/// NS_Templates leaves out scans whose TemplateID has no template row. The StartTime column
		/// is filled from s.ScheduledTime.
		/// </summary>
		internal Hashtable GetMostRecentScanListing(long MachineID)

		{

			Hashtable ScanListing = new Hashtable();



			lock (m_objLock)

			{

				DataSet dsScan = new DataSet();
				DataSet dsScans = dsScan = new DataSet();
				string sSQL = FormatSQL("SELECT s.ID AS ScanID, s.ScheduledTime AS StartTime, m.SubStatusEnumID, t.Name AS Template FROM NS_Scans s INNER JOIN NS_MachineScans m ON m.ScanID = s.ID AND m.MachineID={0} INNER JOIN NS_Templates AS t ON t.ID=s.TemplateID", MachineID);

				FillDataset(sSQL, dsScans, "ScanID");

				foreach (DataRow rowScans in dsScans.Tables["ScanID"].Rows)

				{

					ScanListing sl = new ScanListing();

					sl.ID = global::iQNetScan.DAL.Utils.GetLong(rowScans["ScanID"]);

					sl.Template = global::iQNetScan.DAL.Utils.GetString(rowScans["Template"]);

					sl.StartTime = global::iQNetScan.DAL.Utils.GetDateTime(rowScans["StartTime"]);

                    Int32 SubStatusEnumId = global::iQNetScan.DAL.Utils.GetInt( rowScans["SubStatusEnumID"] );
                    // Any nonzero SubStatusEnumID marks the scan with "*" in Partial; 0 leaves it
                    // empty.
                    if (SubStatusEnumId != 0)
					    sl.Partial = "*";
                    else
                        sl.Partial = "";

					// Keyed by scan ID, so a second row for the same scan replaces the first.
					ScanListing[sl.ID] = sl;

				}

			}



			//  key = ScanID, value = ScanListing

			return	ScanListing;

		}



		//key = machineID : value = scanstarttime

		internal Hashtable GetScanDates()

		{

			// Maps each machine of the current site to the latest StartTime among scans that have
			// an EndTime and have result rows for that machine. Unlike GetMostRecentScanDates, it
			// picks by time, not by scan ID. Errors are traced and swallowed, so a partial table
			// can be returned.
			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScanDates()");

			/// key - machine ID

			/// value - ScanDate

			Hashtable Results = new Hashtable();



			lock(m_objLock)

			{

				try

				{

					DataSet dsLastScan = new DataSet();



					string sSQL = FormatSQL("select r.MachineID, max(s.StartTime) as StartTime from NS_Scans s, NS_Results r where s.ID = r.ScanID and s.EndTime is not null and s.SiteID = {0} group by MachineID", MainApp.SiteID);

					FillDataset(sSQL, dsLastScan, "LastScan");



					foreach (DataRow row in dsLastScan.Tables["LastScan"].Rows)

					{

						long MachineID = global::iQNetScan.DAL.Utils.GetLong(row["MachineID"]);

						System.DateTime StartTime = global::iQNetScan.DAL.Utils.GetDateTime(row["StartTime"]);



						// GROUP BY MachineID yields one row per machine, so each key is written
						// once.
						Results[MachineID] = StartTime;

					}



					dsLastScan.Clear();

					dsLastScan = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScanDates()");

				}

			}



			//key - machineID : value - scandate

			return Results;

		}

		#endregion iQScanManagerUIScanListControl



		/// <summary>
		/// Builds one Machine per machine in the scan, keyed by machine ID. The query returns one
		/// row per property value, so a machine is created on its first row and filled in by its
		/// later rows. On a caught exception, the machines built so far are returned.
		/// </summary>
		internal solvoDor.Collections.Hashlist GetScannedMachines(long ScanID)

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScannedMachines()");

			solvoDor.Collections.Hashlist Machines = new solvoDor.Collections.Hashlist();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();



					DataSet dsMachines = new DataSet();



					// Only a fixed list of property IDs is fetched. Rows whose property ID matches
					// none of the switch cases below leave the machine unchanged.
					string sSQL = "SELECT r.MachineID, m.Target, m.TargetTypeID, r.WMIPropertyID, v.ResultValue FROM NS_MachineScans AS sm \nINNER JOIN NS_Machines m \nON m.ID = sm.MachineID \nINNER JOIN NS_Results r \nON sm.MachineID = r.MachineID AND sm.ScanID = r.ScanID \nINNER JOIN NS_ResultValues v \nON r.ResultValueID = v.ID \nWHERE sm.ScanID = " + ScanID + " AND r.ResultValueID = v.ID and r.WMIPropertyID in (0,113, 526, 112, 260, 265, 18, 209)\n";



					FillDataset(sSQL, dsMachines, "Results");

					foreach (DataRow row in dsMachines.Tables["Results"].Rows)

					{

						long MachineID = global::iQNetScan.DAL.Utils.GetLong(row["MachineID"]);



						solvoDor.iQNetScan.Machine machine;



						// Later rows for the same machine reuse the instance created on its first
						// row, so every property lands on one object.
						if (Machines.ContainsKey(MachineID))

						{

							machine = (solvoDor.iQNetScan.Machine)Machines[MachineID];

						}

						else

						{

							// The Machine is created from Target alone, with a fixed 3L and the
							// current time; the switch below fills the other fields.
							machine = new solvoDor.iQNetScan.Machine(MachineID, global::iQNetScan.DAL.Utils.GetString(row["Target"]), 3L, System.DateTime.Now);

							Machines[MachineID] = machine;

						}



						long PropertyID = global::iQNetScan.DAL.Utils.GetLong(row["WMIPropertyID"]);



						switch(PropertyID)

						{

							case WMI_USERNAME:

								machine.Username = global::iQNetScan.DAL.Utils.GetString(row["ResultValue"]);

								break;

							case WMI_SERIAL_NUMBER:

								machine.SerialNumber = global::iQNetScan.DAL.Utils.GetString(row["ResultValue"]);

								break;

							case WMI_CPU:
								long cpu = global::iQNetScan.DAL.Utils.GetLong(row["ResultValue"]);
                                // The stored value is read as a number and suffixed, so 2400
                                // becomes "2400Mhz".
                                machine.CPU = string.Format("{0}Mhz", cpu);
								break;

							case WMI_RAM:
								long ram = global::iQNetScan.DAL.Utils.GetLong(row["ResultValue"]);
								// Integer division truncates, so 4294967296 becomes "4096Mb" and
								// 1500000 becomes "1Mb".
								ram /= 1048576;
								machine.RAM = string.Format("{0}Mb", ram);
								break;

							case WMI_OPERATING_SYSTEM:
								machine.OS = global::iQNetScan.DAL.Utils.GetString(row["ResultValue"]);
								break;

							case WMI_SERVICE_PACK:
								machine.ServicePack = global::iQNetScan.DAL.Utils.GetString(row["ResultValue"]);
								break;

							case WMI_IP_ADDRESS:

								machine.IPAddress = global::iQNetScan.DAL.Utils.GetString(row["ResultValue"]);

								// Only the text before the first comma is kept, so "first,second"
								// becomes "first"; a value with no comma is kept whole.
								if (machine.IPAddress.IndexOf(",") > -1)
									machine.IPAddress = machine.IPAddress.Substring(0,machine.IPAddress.IndexOf(","));

								break;

						}

					}



					dsMachines.Clear();

					dsMachines = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScannedMachines()");

				}

			}



			return Machines;

		}



		/// <summary>
		/// Lists the distinct property IDs that have results in the scan, as boxed longs, in
		/// whatever order the database returns them, since the query has no ORDER BY. Errors leave
		/// a partial or empty list.
		/// </summary>
		internal ArrayList GetScannedProperties(long ScanID)

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetScannedProperties()");

			ArrayList Properties = new ArrayList();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();



					DataSet dsProperties = new DataSet();



					string sSQL = FormatSQL("select distinct WMIPropertyID from NS_Results where ScanID = {0}", ScanID);

					FillDataset(sSQL, dsProperties, "Results");

					foreach (DataRow row in dsProperties.Tables["Results"].Rows)

					{

						long PropertyID = global::iQNetScan.DAL.Utils.GetLong(row["WMIPropertyID"]);



						Properties.Add(PropertyID);

					}



					dsProperties.Clear();

					dsProperties = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetScannedProperties()");

				}

			}



			return Properties;

		}



		/// <summary>
		/// Reads the whole NS_ConcurrentLicensing table with no site filter and maps software ID to
		/// executable name. If a software ID appears on more than one row, the last row read wins.
		/// </summary>
		internal Hashtable GetConcurrentlyLicensedSoftware()

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetConcurrentlyLicensedSoftware()");

			Hashtable Software = new Hashtable();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();



					DataSet dsSoftware = new DataSet();



					string sSQL = "SELECT * FROM NS_ConcurrentLicensing";

					FillDataset(sSQL, dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						long SoftwareID = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareID"]);

						string Executable = global::iQNetScan.DAL.Utils.GetString(row["Executable"]);

						Software[SoftwareID] = Executable;

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetConcurrentlyLicensedSoftware()");

				}

			}



			return Software;

		}



		/// <summary>
		/// Returns only software that has a licensing row for the current site, keyed by software
		/// ID, with license count, cost and category filled in. Rows come back ordered by name.
		/// </summary>
		internal solvoDor.Collections.Hashlist GetSoftwareWithLicensing()

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftware()");

			solvoDor.Collections.Hashlist Software = new solvoDor.Collections.Hashlist();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();

				

					DataSet dsSoftware = new DataSet();



					string sSQL = FormatSQL("SELECT s.ID as ID, s.Name as Name, s.SoftwareCategoryID as SoftwareCategoryID, l.LicenseCount as LicenseCount, l.CostPerLicense as CostPerLicense FROM NS_Software s, NS_SoftwareLicensing l WHERE l.SiteID={0} AND s.ID=l.SoftwareID Order By Name", MainApp.SiteID);

					FillDataset(sSQL, dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						solvoDor.iQNetScan.Software current_software = new solvoDor.iQNetScan.Software();

						current_software.ID = global::iQNetScan.DAL.Utils.GetLong(row["ID"]);

						current_software.Name = global::iQNetScan.DAL.Utils.GetString(row["Name"]);

						current_software.LicenseCount = global::iQNetScan.DAL.Utils.GetLong(row["LicenseCount"]);

						current_software.CostPerLicense = global::iQNetScan.DAL.Utils.GetDouble(row["CostPerLicense"]);

						current_software.SoftwareCategoryID = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareCategoryID"]);



						Software[current_software.ID] = current_software;

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareInfo()");

				}

			}



			return Software;

		}



		// Key = ID, Value = Software

		internal solvoDor.Collections.Hashlist GetSoftwareWithLicenceCount()

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftware()");

			solvoDor.Collections.Hashlist Software = new solvoDor.Collections.Hashlist();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();

				

					DataSet dsSoftware = new DataSet();



					// Same as GetSoftwareWithLicensing, except that rows with a LicenseCount of
					// zero or less are left out.
					string sSQL = FormatSQL("SELECT s.ID as ID, s.Name as Name, s.SoftwareCategoryID as SoftwareCategoryID, l.LicenseCount as LicenseCount, l.CostPerLicense as CostPerLicense FROM NS_Software s, NS_SoftwareLicensing l WHERE l.SiteID={0} AND s.ID=l.SoftwareID AND  l.LicenseCount>0  Order By Name", MainApp.SiteID);

					FillDataset(sSQL, dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						solvoDor.iQNetScan.Software current_software = new solvoDor.iQNetScan.Software();

						current_software.ID = global::iQNetScan.DAL.Utils.GetLong(row["ID"]);

						current_software.Name = global::iQNetScan.DAL.Utils.GetString(row["Name"]);

						current_software.LicenseCount = global::iQNetScan.DAL.Utils.GetLong(row["LicenseCount"]);

						current_software.CostPerLicense = global::iQNetScan.DAL.Utils.GetDouble(row["CostPerLicense"]);

						current_software.SoftwareCategoryID = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareCategoryID"]);



						Software[current_software.ID] = current_software;

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareInfo()");

				}

			}



			return Software;

		}



		/// <summary>
		/// Reads the whole software catalog, with no site filter and no licensing join.
		/// LicenseCount and CostPerLicense are set to zero. GetScanSoftwareSummary relies on this
		/// table for software names.
		/// </summary>
		internal solvoDor.Collections.Hashlist GetSoftwareWithoutLicensing()

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftware()");

			solvoDor.Collections.Hashlist Software = new solvoDor.Collections.Hashlist();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();

				

					DataSet dsSoftware = new DataSet();



					// FormatSQL is called with no arguments because the query has no placeholders.
					string sSQL = FormatSQL("SELECT ID, Name, SoftwareCategoryID FROM NS_Software Order By Name");

					FillDataset(sSQL, dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						solvoDor.iQNetScan.Software current_software = new solvoDor.iQNetScan.Software();

						current_software.ID = global::iQNetScan.DAL.Utils.GetLong(row["ID"]);

						current_software.Name = global::iQNetScan.DAL.Utils.GetString(row["Name"]);

						current_software.LicenseCount = 0;

						current_software.CostPerLicense = 0;

						current_software.SoftwareCategoryID = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareCategoryID"]);



						Software[current_software.ID] = current_software;

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareInfo()");

				}

			}



			return Software;

		}



		/// <summary>
		/// Maps the EndTime of each matching scan to the usage value recorded for the named
		/// software instance on the machine. The query is limited to one fixed property ID and one
		/// scan type. Two scans with the same EndTime collapse into one entry, and the later row
		/// wins.
		/// </summary>
		internal Hashtable GetArchivedSoftwareUsage(long MachineID,string SoftwareName)

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetArchivedSoftwareUsage()");

			Hashtable SoftwareUsage = new Hashtable();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();



					DataSet dsSoftware = new DataSet();



					string sSQL = FormatSQL("SELECT s.EndTime as EndDate, v.ResultValue as SoftwareUsage FROM NS_Results r, NS_ResultInstances i, NS_ResultValues v, NS_Scans s where s.ID=r.ScanID AND r.MachineID={0} and WMIPropertyID=592 and r.ResultInstanceID=i.ID and r.ResultValueID=v.ID and i.Instance={1} AND s.ScanTypeEnumID = 1", MachineID, SoftwareName);



					FillDataset(sSQL, dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						DateTime EndDate = global::iQNetScan.DAL.Utils.GetDateTime(row["EndDate"]);

						long ResultValue = global::iQNetScan.DAL.Utils.GetLong(row["SoftwareUsage"]);



						// The Hashtable key is the boxed DateTime, so a caller must look entries
						// up with an equal DateTime value.
						SoftwareUsage[EndDate] = ResultValue;

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetArchivedSoftwareUsage()");

				}

			}



			return SoftwareUsage;

		}



		/// <summary>
		/// Maps software ID to name for every software that has usage rows for the machine. Several
		/// usage rows for the same software collapse into one entry.
		/// </summary>
		internal Hashtable GetSoftwareWithUsage(long MachineID)

		{

			System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "DB.GetSoftwareWithUsage()");

			Hashtable Software = new Hashtable();



			lock(m_objLock)

			{

				try

				{

					OpenConnection();



					DataSet dsSoftware = new DataSet();

					FillDataset( FormatSQL( "SELECT s.ID, s.Name " +

                                            "FROM NS_SoftwareUsage AS su " +

                                            "INNER JOIN NS_Software AS s ON s.ID=su.SoftwareID " +

                                            "WHERE su.MachineID ={0}", MachineID ), 

                                dsSoftware, "Software");



					foreach (DataRow row in dsSoftware.Tables["Software"].Rows)

					{

						long ID = global::iQNetScan.DAL.Utils.GetLong(row["ID"]);

						// Each software ID is stored once; a later row for the same ID only
						// rewrites the same name.
						Software[ID] = global::iQNetScan.DAL.Utils.GetString(row["Name"]);

					}



					dsSoftware.Clear();

					dsSoftware = null;

				}

				catch(Exception e)

				{

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);

				}

				finally

				{

					CloseConnection();

					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "End DB.GetSoftwareWithUsage()");

				}

			}



			return Software;

		}

	}

}
