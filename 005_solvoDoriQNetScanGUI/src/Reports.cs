/*
 * Builds Crystal Reports documents about scans, installed software, licensing and licence costs,
 * and shows each one in a frmReports dialog. Each public Show method copies its arguments into the
 * class's static fields and then hands a private builder to frmProgress.StartBackgroupProcess. The
 * builder reads those fields, queries MainApp.Database, fills DataSet tables and report
 * parameters, and leaves the finished form in m_frmReport. When the progress call returns, the
 * Show method shows that form modally and then clears m_frmReport so the next request can start.
 * Builders set ucResults.ReportOnScreen to true while they run, reset it in their finally blocks,
 * and log exceptions through Trace rather than letting them escape.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using solvoDor.Collections;
using solvoDor.iQNetScan;
using solvoDor.iQNetScan.GUI;
using static solvoDor.iQNetScan.GUI.iQNetScanApplicationDatabase;

using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Shared static state: the fields below carry one request's inputs from a Show method to the
	/// builder callback it starts.
	/// </summary>
	internal class Reports
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated; callers use the static
		/// Show methods.
		/// </summary>
		private Reports()
		{}

		/// <summary>
		/// Holds the form the current builder produced, and is null when no report is pending. Show
		/// methods return early while it is set and reset it to null in their finally blocks.
		/// </summary>
		private static frmReports m_frmReport = null;
		/// <summary>
		/// The scan read by every scan builder; the comparison builders treat it as the first scan.
		/// The financial and software Show methods set it to 0, and their builders never read it.
		/// </summary>
		private static long m_ScanID = 0;
		/// <summary>
		/// The second scan, read only by the two comparison builders.
		/// </summary>
		private static long m_ScanID2 = 0;
		/// <summary>
		/// Category filter for the financial and software reports. Only values above -1 restrict
		/// rows, so -1 selects all categories.
		/// </summary>
		private static long m_CategoryID = 0;
		/// <summary>
		/// Software names to keep in the financial and software reports; null keeps all software.
		/// </summary>
		private static ArrayList m_Applications = null;
		/// <summary>
		/// Computer targets to include. The financial and software reports treat null as all
		/// computers. The scan results report passes the list to the database and uses its Count in
		/// the description, so it must not be null there.
		/// </summary>
		private static ArrayList m_Computers = null;
		/// <summary>
		/// When true, the financial and software summaries drop any package with no counted
		/// installs.
		/// </summary>
		private static bool m_InstalledOnly = true;
		/// <summary>
		/// Passed to the scan results query, and picks the wording of that report's description
		/// line.
		/// </summary>
		private static bool m_IncludeSoftware = false;

		/// <summary>
		/// Opens the scan summary for ScanID. If the builder fails before it creates its form,
		/// m_frmReport stays null and nothing is shown. Exceptions are logged, and m_frmReport is
		/// cleared in every case.
		/// </summary>
		public static void ShowScanSummary(long ScanID, Form Owner)
		{
			try
			{
				// Returns without doing anything while a report form is still pending.
				if (m_frmReport != null) return;
				m_ScanID = ScanID;
				
				// The null check that follows relies on the builder having run and assigned
				// m_frmReport by the time this call returns.
				frmProgress.StartBackgroupProcess(Owner,"Getting Scan Details", new frmProgress.LoadingCallback(ScanSummaryReport));
				// ShowDialog blocks until the user closes the report.
				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				// Clearing the field here reopens the guard above for the next report, even after
				// an exception.
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Builds the scan summary. It fills one table with machines that scanned without a
		/// recorded failure and one with failure messages, and passes scan times, outcome, and risk
		/// and status counts as parameters. A row-level exception is logged, sets the form's Error
		/// flag and skips only that row. Returns null.
		/// </summary>
		private static object ScanSummaryReport()
		{
			try
			{
				// Stays true for the whole build and is reset in finally whatever happens.
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				Scan objScan = MainApp.Database.GetScan(m_ScanID);
		
				frmProgress.SetText("Creating data tables");
				
				System.Data.DataSet dsReport = new System.Data.DataSet();

				// These table and column names are what SetDataSource hands to rptScanSummary, so
				// they have to match the fields that report uses.
				System.Data.DataTable dtbMachines  = dsReport.Tables.Add("Machines");
				dtbMachines.Columns.Add("Name",typeof(System.String));
				dtbMachines.Columns.Add("Username",typeof(System.String));
				dtbMachines.Columns.Add("CPU",typeof(System.String));
				dtbMachines.Columns.Add("RAM",typeof(System.String));
				dtbMachines.Columns.Add("OS",typeof(System.String));
				dtbMachines.Columns.Add("ServicePack",typeof(System.String));
				dtbMachines.Columns.Add("SerialNumber",typeof(System.String));
				dtbMachines.Columns.Add("IPAddress",typeof(System.String));

				System.Data.DataTable dtbFailures = dsReport.Tables.Add("Failures");
				dtbFailures.Columns.Add("Computer",typeof(System.String));
				dtbFailures.Columns.Add("Message",typeof(System.String));

				frmProgress.SetText("Retrieving machine data");
				// Keyed by machine ID. The failure loop looks machines up here, and failed
				// machines are removed from it afterwards.
				Hashlist hlScanMachines = MainApp.Database.GetScannedMachines(m_ScanID);
				
				frmProgress.SetText("Retrieving scan failures");
				ArrayList objFailures = MainApp.Database.GetScanFailures(m_ScanID);
			
				// Report flags are the strings "Y" or "N". Each one becomes "Y" once its table
				// gets a row, so the report can tell whether that table has any data.
				string strShowMachines = "N";
				string strShowFailures = "N";

				frmProgress.SetText("Populating report");
				// Collects one "TARGET:message" string per listed failure, with the target
				// upper-cased; for example target "pc01" and message "Timeout" give
				// "PC01:Timeout".
				ArrayList msgFailures = new ArrayList();

				foreach (ScanFailure objFailure in objFailures)
				{
					try
					{
						// Failures for machines missing from this scan's machine list are skipped,
						// because the computer name comes from that list.
						if (!hlScanMachines.ContainsKey(objFailure.MachineID)) continue;
						System.Data.DataRow objRow = dtbFailures.NewRow();

						// The cast assumes every value in the list is a Machine; Target supplies
						// the computer name shown in the report.
						string strComputer = ((Machine)hlScanMachines[objFailure.MachineID]).Target;

						objRow["Computer"] = strComputer;
						objRow["Message"] = objFailure.Message;
						msgFailures.Add(strComputer.ToUpper() + ":" +
							objFailure.Message);
						dtbFailures.Rows.Add(objRow);

						strShowFailures = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				// Removal runs as a separate pass after the failure table is built, because the
				// lookups above still need these entries. Afterwards only machines without any
				// failure remain for the machine table. A machine with several failures gets one
				// failure row for each failure.
				foreach (ScanFailure objFailure in objFailures)
				{
					hlScanMachines.Remove(objFailure.MachineID);
				}

				frmProgress.SetText("Populating machine report");
				//loop throgh each machine in the scan
				foreach (Machine objMachine in hlScanMachines.Values)
				{
					try
					{
						System.Data.DataRow objRow = dtbMachines.NewRow();

						objRow["Name"] = objMachine.Target;
						objRow["Username"] = objMachine.Username;
						objRow["CPU"] = objMachine.CPU;
						objRow["RAM"] = objMachine.RAM;
						objRow["OS"] = objMachine.OS;
						objRow["ServicePack"] = objMachine.ServicePack;
						objRow["SerialNumber"] = objMachine.SerialNumber;
						objRow["IPAddress"] = objMachine.IPAddress;

						dtbMachines.Rows.Add(objRow);

						strShowMachines = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				rptScanSummary objReport = new rptScanSummary();

				frmProgress.SetText("Setting scan details");
				
				// Times reach the report as preformatted strings: day, abbreviated month,
				// four-digit year and 24-hour time.
				objReport.SetParameterValue("ScheduledTime", objScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime", objScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime", objScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome", objScan.Outcome);
				objReport.SetParameterValue("ShowMachines", strShowMachines);
				objReport.SetParameterValue("ShowFailures", strShowFailures);

				// Counts arrive as risk 1 to 4. Risk 1 is shown as High, risk 2 as Low, risk 3 as
				// Medium and risk 4 as Acceptable, so the parameter order differs from the
				// out-parameter order.
				int intRisk1Count = 0, intRisk2Count = 0, intRisk3Count = 0, intRisk4Count = 0;
				MainApp.Database.ScanRiskSummary(m_ScanID, out intRisk1Count, out intRisk2Count, out intRisk3Count, out intRisk4Count);
				objReport.SetParameterValue("High", intRisk1Count);
				objReport.SetParameterValue("Medium", intRisk3Count);
				objReport.SetParameterValue("Low", intRisk2Count);
				objReport.SetParameterValue("Acceptable", intRisk4Count);

				// Status counts map one to one onto the parameters, in the order they are
				// returned.
				int intScanned = 0, intPartial = 0, intVerified = 0, intNotVerified = 0;
				MainApp.Database.ScanStatusSummary(m_ScanID, out intScanned, out intPartial, out intVerified, out intNotVerified);
				objReport.SetParameterValue("Scanned", intScanned);
				objReport.SetParameterValue("Partial", intPartial);
				objReport.SetParameterValue("Verified", intVerified);
				objReport.SetParameterValue("NotVerified", intNotVerified);

				objReport.SetParameterValue("ScheduledTime", objScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime", objScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime", objScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome", objScan.Outcome);

				frmProgress.SetText("Finalizing report");
				// All parameters are set before the data source is attached and before the form is
				// created.
				objReport.SetDataSource(dsReport);
				
				frmProgress.SetText("Displaying report");
				// The Show method checks for this assignment. An exception anywhere above leaves
				// m_frmReport null, so no dialog opens.
				m_frmReport = new frmReports();
				// True when any row was skipped because of an exception.
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();

			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}

		/// <summary>
		/// Opens the detailed results report for ScanID, limited to Machines, with or without
		/// software depending on IncludeSoftware. Uses the same guard, progress, modal display and
		/// clearing sequence as ShowScanSummary.
		/// </summary>
		public static void ShowScanResults(long ScanID, ArrayList Machines, bool IncludeSoftware, Form Owner)
		{
			try
			{
				if (m_frmReport != null) return;
				m_ScanID = ScanID;
				m_Computers = Machines;
				m_IncludeSoftware = IncludeSoftware;

				frmProgress.StartBackgroupProcess(Owner,"Getting Scan Results", new frmProgress.LoadingCallback(ScanResultsReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Builds the results report from a DataSet that the database layer assembles from the
		/// scan, the chosen computers and the software flag. It adds risk, status, time and
		/// description parameters. It never sets the form's Error flag. Exceptions in the inner
		/// block are logged and leave m_frmReport unset.
		/// </summary>
		public static object ScanResultsReport()
		{
			try
			{
				DateTime dtmStart = DateTime.Now;
				ucResults.ReportOnScreen = true;
				Scan objScan = MainApp.Database.GetScan(m_ScanID);
		
				frmProgress.SetText("Generating Report");
				rptScanResults objReport = new rptScanResults();
				try
				{
					int intRisk1Count = 0, intRisk2Count = 0, intRisk3Count = 0, intRisk4Count = 0;
					MainApp.Database.ScanRiskSummary(m_ScanID, out intRisk1Count, out intRisk2Count, out intRisk3Count, out intRisk4Count);
					objReport.SetParameterValue("High", intRisk1Count);
					objReport.SetParameterValue("Medium", intRisk3Count);
					objReport.SetParameterValue("Low", intRisk2Count);
					objReport.SetParameterValue("Acceptable", intRisk4Count);

					int intScanned = 0, intPartial = 0, intVerified = 0, intNotVerified = 0;
					MainApp.Database.ScanStatusSummary(m_ScanID, out intScanned, out intPartial, out intVerified, out intNotVerified);
					objReport.SetParameterValue("Scanned", intScanned);
					objReport.SetParameterValue("Partial", intPartial);
					objReport.SetParameterValue("Verified", intVerified);
					objReport.SetParameterValue("NotVerified", intNotVerified);

					objReport.SetParameterValue("ScheduledTime", objScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("StartTime", objScan.StartTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("EndTime", objScan.EndTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("Outcome", objScan.Outcome);

					// Example description: one computer with IncludeSoftware true gives "This
					// report details results for 1 computer." followed by a line break and "All
					// software has been included"; three computers use "computers" instead.
					string strSoftware = "";
					if (m_IncludeSoftware) strSoftware = "\nAll software has been included";
					else strSoftware = "\nAll software has been excluded";
					// m_Computers must be non-null here because its Count is read. If it is null,
					// the inner catch logs the exception and no form is produced.
					if (m_Computers.Count == 1)
						objReport.SetParameterValue("Description",
							string.Format("This report details results for {0} computer.{1}",m_Computers.Count,strSoftware));
					else
						objReport.SetParameterValue("Description",
							string.Format("This report details results for {0} computers.{1}",m_Computers.Count,strSoftware));

					// The database call receives the same computer list and software flag that the
					// description reports.
					System.Data.DataSet dsReport = MainApp.Database.ScanCrystalReport(m_ScanID,m_IncludeSoftware,m_Computers);

					objReport.SetDataSource(dsReport);
		
					// Reached only when every step above succeeded; otherwise the inner catch logs
					// the error and no dialog is shown.
					m_frmReport = new frmReports();
					m_frmReport.crystalReportViewer1.ReportSource = objReport;
					m_frmReport.crystalReportViewer1.Zoom(2);
					m_frmReport.BringToFront();
				}
				catch (Exception e) 
				{
					System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}


		/// <summary>
		/// Opens the software summary for ScanID through ScanSoftwareReport, using the same guard,
		/// progress, modal display and clearing steps as the other Show methods.
		/// </summary>
		public static void ShowScanSoftware(long ScanID, Form Owner)
		{
			
			try
			{
				if (m_frmReport != null) return;
				m_ScanID = ScanID;
				frmProgress.StartBackgroupProcess(Owner,"Creating data tables", new frmProgress.LoadingCallback(ScanSoftwareReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Builds the software report. It fills a per-software summary table and, from the
		/// standards breaches, separate tables of mandatory and prohibited breaches by computer.
		/// The count of summary rows and the count of each breach kind become report parameters,
		/// alongside scan times, outcome, and risk and status counts.
		/// </summary>
		private static object ScanSoftwareReport()
		{
			try
			{
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				System.Data.DataSet dsReport = new System.Data.DataSet();

				System.Data.DataTable dtbSummary   = dsReport.Tables.Add("Summary");
				System.Data.DataTable dtbMandatory = dsReport.Tables.Add("Mandatory");
				System.Data.DataTable dtbProhibited = dsReport.Tables.Add("Prohibited");

				dtbSummary.Columns.Add("Software",typeof(System.String));
				dtbSummary.Columns.Add("Installed",typeof(System.Int32));
				dtbSummary.Columns.Add("Computers",typeof(System.Int32));
				dtbSummary.Columns.Add("Licensed",typeof(System.Int32));
				dtbSummary.Columns.Add("Mandatory",typeof(System.String));

				dtbMandatory.Columns.Add("Computer",typeof(System.String));
				dtbMandatory.Columns.Add("Software",typeof(System.String));
				
				dtbProhibited.Columns.Add("Computer",typeof(System.String));
				dtbProhibited.Columns.Add("Software",typeof(System.String));

				ArrayList alSoftware;
				ArrayList alStandards;
				bool blnShowStandardsApply;
				int intMandatory = 0;
				int intProhibited = 0;
				int intComputers = 0;

				frmProgress.SetText("Retrieving software data");
				// Returns the software summaries, the breach list and whether standards apply, all
				// through out parameters.
				MainApp.Database.GetScanSoftwareSummary(m_ScanID, out alSoftware, out alStandards, out blnShowStandardsApply);

				frmProgress.SetText("Populating software report");
				foreach(ScanSoftwareSummary objSoftwareSummary in alSoftware)
				{
					try
					{
						System.Data.DataRow objRow = dtbSummary.NewRow();
						objRow["Software"] = objSoftwareSummary.SoftwareName;
						objRow["Installed"] = objSoftwareSummary.InstalledCount;
						objRow["Computers"] = objSoftwareSummary.ComputerCount;
						objRow["Licensed"] = objSoftwareSummary.AssignedCount;
						objRow["Mandatory"] = objSoftwareSummary.MandatoryOrProhibited;
						dtbSummary.Rows.Add(objRow);

						// Counts only summary rows actually added, so a row that threw is not
						// counted; the total feeds the SoftwareCount parameter.
						intComputers++;

					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				frmProgress.SetText("Applying standards");
				foreach(ScanSoftwareComputerBreach objStandardsBreach in alStandards)
				{
					try
					{
						// Only the exact string "M" goes to the mandatory table; every other value
						// is filed as prohibited. A null value throws here, which skips that
						// breach and sets the error flag.
						if (objStandardsBreach.MandatoryOrProhibited.Equals("M"))
						{
							System.Data.DataRow objRow = dtbMandatory.NewRow();
							objRow["Computer"] = objStandardsBreach.ComputerName;
							objRow["Software"] = objStandardsBreach.SoftwareName;
							dtbMandatory.Rows.Add(objRow);
							intMandatory++;
						}
						else
						{
							System.Data.DataRow objRow = dtbProhibited.NewRow();
							objRow["Computer"] = objStandardsBreach.ComputerName;
							objRow["Software"] = objStandardsBreach.SoftwareName;
							dtbProhibited.Rows.Add(objRow);
							intProhibited++;
						}
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				rptScanSoftware objReport = new rptScanSoftware();
				frmProgress.SetText("Retrieving scan data");
				// The scan record is loaded only after the tables are filled. A failure here still
				// stops the whole report through the outer catch.
				solvoDor.iQNetScan.Scan objScan = MainApp.Database.GetScan(m_ScanID);

				frmProgress.SetText("Setting scan details");

				objReport.SetParameterValue("SoftwareCount",intComputers);
				objReport.SetParameterValue("MandatoryBreaches",intMandatory);
				objReport.SetParameterValue("ProhibitedBreaches",intProhibited);
				// Passed as the string "Y" or "N" rather than as a bool.
				objReport.SetParameterValue("StandardsApply",blnShowStandardsApply?"Y":"N");
				objReport.SetParameterValue("ScheduledTime", objScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime", objScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime", objScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome", objScan.Outcome);

				// Uses the same risk-to-label mapping as the scan summary: risk 2 is Low and risk
				// 3 is Medium.
				int intRisk1Count = 0, intRisk2Count = 0, intRisk3Count = 0, intRisk4Count = 0;
				MainApp.Database.ScanRiskSummary(m_ScanID, out intRisk1Count, out intRisk2Count, out intRisk3Count, out intRisk4Count);
				objReport.SetParameterValue("High", intRisk1Count);
				objReport.SetParameterValue("Medium", intRisk3Count);
				objReport.SetParameterValue("Low", intRisk2Count);
				objReport.SetParameterValue("Acceptable", intRisk4Count);

				int intScanned = 0, intPartial = 0, intVerified = 0, intNotVerified = 0;
				MainApp.Database.ScanStatusSummary(m_ScanID, out intScanned, out intPartial, out intVerified, out intNotVerified);
				objReport.SetParameterValue("Scanned", intScanned);
				objReport.SetParameterValue("Partial", intPartial);
				objReport.SetParameterValue("Verified", intVerified);
				objReport.SetParameterValue("NotVerified", intNotVerified);

				objReport.SetParameterValue("ScheduledTime", objScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime", objScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime", objScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome", objScan.Outcome);

				frmProgress.SetText("Finalizing report");
				objReport.SetDataSource(dsReport);

				frmProgress.SetText("Displaying report");
				m_frmReport = new frmReports();
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}

		/// <summary>
		/// Opens the licence cost report. A CategoryID above -1 limits it to one category.
		/// Applications and Computers limit it to the listed names when they are not null.
		/// InstalledOnly drops software with no counted installs.
		/// </summary>
		public static void ShowFinancialReport(long CategoryID, ArrayList Applications, ArrayList Computers, bool InstalledOnly, Form Owner)
		{
			try
			{
				if (m_frmReport != null) return;

				m_ScanID = 0;
				m_CategoryID = CategoryID;
				m_Applications = Applications;
				m_Computers = Computers;
				m_InstalledOnly = InstalledOnly;
				frmProgress.StartBackgroupProcess(Owner,"Creating data tables", new frmProgress.LoadingCallback(FinancialReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Builds a cost report from all software with licensing data, all machines, all installs
		/// and all assigned licences, filtered by the stored category, application and computer
		/// settings. The summary table shows, for each costed package, its licences, counted
		/// installs, unit cost and cost difference. The computers table lists each matching install
		/// that has no assigned licence, with its unit cost.
		/// </summary>
		private static object FinancialReport()
		{
			try
			{
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				System.Data.DataSet dsReport = new System.Data.DataSet();

				System.Data.DataTable dtbSummary = dsReport.Tables.Add("Summary");
				System.Data.DataTable dtbComputers = dsReport.Tables.Add("Computers");

				dtbSummary.Columns.Add("Software",typeof(System.String));
				dtbSummary.Columns.Add("Licensed",typeof(System.Int32));
				dtbSummary.Columns.Add("Installed",typeof(System.Int32));
				dtbSummary.Columns.Add("Cost",typeof(System.Double));
				dtbSummary.Columns.Add("Difference",typeof(System.Double));

				dtbComputers.Columns.Add("Computer",typeof(System.String));
				dtbComputers.Columns.Add("Software",typeof(System.String));
				dtbComputers.Columns.Add("Cost",typeof(System.Double));

				frmProgress.SetText("Retrieving software data");
				// Keyed by software ID, because the second pass looks software up by each
				// install's SoftwareID.
				Hashlist hlSoftware = MainApp.Database.GetSoftwareWithLicensing();

				frmProgress.SetText("Retrieving machine data");
				// Keyed by machine ID; used to turn an install's MachineID into its target name.
				Hashlist hlMachines = MainApp.Database.GetMachines();

				frmProgress.SetText("Retrieving installed software");
				ArrayList alInstalledSoftware = MainApp.Database.GetInstalledSoftware();

				frmProgress.SetText("Retrieving licensing data");
				ArrayList alAssignedLicences = MainApp.Database.GetAssignedLicenses();

				string strShowSummary = "N";
				string strShowComputers = "N";

				frmProgress.SetText("Populating software report");
				foreach(solvoDor.iQNetScan.Software objSoftware in hlSoftware.Values)
				{
					try
					{
						// Category applies only when m_CategoryID is above -1, the name check only
						// when a list was given, and any package costing under 0.01 per licence is
						// dropped, so zero-cost software never appears in this report.
						if ((m_CategoryID > -1)&&(m_CategoryID != objSoftware.SoftwareCategoryID)) continue;
						if ((m_Applications != null)&&(!m_Applications.Contains(objSoftware.Name))) continue;
						if (objSoftware.CostPerLicense < 0.01) continue;
						//loop through the software found
						int intInstalled = 0;

						//loop through the installed software found
						foreach (InstalledSoftware objInstalled in alInstalledSoftware)
						{
							//if we find our particular piece of software
							if(objInstalled.SoftwareID == objSoftware.ID)
							{
								// Without a computer list, every install of this package counts.
								// With one, the install's machine target must appear in the list
								// either whole or up to its first backslash. For example, target
								// "SRV01\SQLEXPRESS" matches a list entry "SRV01", while "SRV01"
								// matches only itself.
								bool blnCheckFound = true;
								if (m_Computers != null)
								{
									blnCheckFound = false;

									// If this lookup throws, the exception reaches the
									// per-software catch below, so the whole package is left out
									// and the error flag is set.
									string strServer = ((Machine)hlMachines[objInstalled.MachineID]).Target;

									if (m_Computers.Contains(strServer))
										blnCheckFound = true;
									else if ((strServer.IndexOf("\\") > -1) && m_Computers.Contains(strServer.Substring(0, strServer.IndexOf("\\"))))
										blnCheckFound = true;
								}
								if (blnCheckFound) intInstalled++;
							}
						}

						// With InstalledOnly, a package with zero counted installs gets no row;
						// otherwise it is listed with Installed 0.
						if ((intInstalled < 1)&&(m_InstalledOnly)) continue;

						System.Data.DataRow objRow = dtbSummary.NewRow();

						objRow["Software"] = objSoftware.Name;
						objRow["Licensed"] = objSoftware.LicenseCount;
						objRow["Installed"] = intInstalled;
						objRow["Cost"] = objSoftware.CostPerLicense;
						// A positive value means more installs than licences. Example: 7 installs
						// and 5 licences at 100.00 each give (7 - 5) * 100.00 = 200.00, while 3
						// installs with 5 licences give -200.00.
						objRow["Difference"] = (intInstalled - objSoftware.LicenseCount) * objSoftware.CostPerLicense;
						dtbSummary.Rows.Add(objRow);

						strShowSummary = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				frmProgress.SetText("Populating installed software report");
				foreach (InstalledSoftware objInstalled in alInstalledSoftware)
				{
					try
					{
						// Installs whose software lookup gives null are skipped, and the same
						// category, name and cost filters as the summary then apply.
						solvoDor.iQNetScan.Software objSoftware = (solvoDor.iQNetScan.Software)hlSoftware[objInstalled.SoftwareID];
						if (objSoftware == null) continue;
						if ((m_CategoryID > -1)&&(m_CategoryID != objSoftware.SoftwareCategoryID)) continue;
						if ((m_Applications != null)&&(!m_Applications.Contains(objSoftware.Name))) continue;
						if (objSoftware.CostPerLicense < 0.01) continue;
						//get the computer
						Machine objServer = (Machine)hlMachines[objInstalled.MachineID];

						// blnUnLicensed first acts as the computer filter, using the same
						// whole-target or prefix-before-backslash rule as above. Only if the
						// install passes does it then serve as the licence check.
						bool blnUnLicensed = true;
						if (m_Computers != null)
						{
							blnUnLicensed = false;

							string strServer = ((Machine)hlMachines[objInstalled.MachineID]).Target;

							if (m_Computers.Contains(strServer))
								blnUnLicensed = true;
							else if ((strServer.IndexOf("\\") > -1) && m_Computers.Contains(strServer.Substring(0, strServer.IndexOf("\\"))))
								blnUnLicensed = true;
						}
						if (!blnUnLicensed) continue;

						// Linear search of all assigned licences. One licence for the same machine
						// and software is enough to leave the install out.
						foreach (AssignedLicense objAssigned in alAssignedLicences)
						{
							if ((objAssigned.MachineID == objServer.ID)&&
								(objAssigned.SoftwareID == objSoftware.ID))
							{
								blnUnLicensed = false;
								break;
							}
						}

						if (!blnUnLicensed) continue;

						// Each remaining install is one row, so a package installed without a
						// licence on three matching computers adds three rows.
						System.Data.DataRow objRow = dtbComputers.NewRow();

						objRow["Computer"] = objServer.Target;
						objRow["Software"] = objSoftware.Name;
						objRow["Cost"] = objSoftware.CostPerLicense;
						dtbComputers.Rows.Add(objRow);

						strShowComputers = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				// Only the two show flags are passed; this report has no scan parameters.
				rptFinancial objReport = new rptFinancial();

				objReport.SetParameterValue("ShowSummary",strShowSummary);
				objReport.SetParameterValue("ShowComputers",strShowComputers);

				frmProgress.SetText("Finalizing report");
				objReport.SetDataSource(dsReport);

				frmProgress.SetText("Displaying report");
				m_frmReport = new frmReports();
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}

		/// <summary>
		/// Opens the software licensing report, with the same filters and meanings as
		/// ShowFinancialReport, running SoftwareReport instead.
		/// </summary>
		public static void ShowSoftwareReport(long CategoryID, ArrayList Applications, ArrayList Computers, bool InstalledOnly, Form Owner)
		{
			try
			{
				if (m_frmReport != null) return;

				m_ScanID = 0;
				m_CategoryID = CategoryID;
				m_Applications = Applications;
				m_Computers = Computers;
				m_InstalledOnly = InstalledOnly;
				frmProgress.StartBackgroupProcess(Owner,"Creating data tables", new frmProgress.LoadingCallback(SoftwareReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Builds the software report from the same four database lists as the financial report,
		/// but without any cost filter. The summary table shows licences and counted installs per
		/// package. The computers table lists every matching install with Licensed set to "Yes" or
		/// "No", not just the unlicensed ones.
		/// </summary>
		private static object SoftwareReport()
		{
			try
			{
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				System.Data.DataSet dsReport = new System.Data.DataSet();

				System.Data.DataTable dtbSummary = dsReport.Tables.Add("Summary");
				System.Data.DataTable dtbComputers = dsReport.Tables.Add("Computers");

				dtbSummary.Columns.Add("Software",typeof(System.String));
				dtbSummary.Columns.Add("Licensed",typeof(System.Int32));
				dtbSummary.Columns.Add("Installed",typeof(System.Int32));

				dtbComputers.Columns.Add("Computer",typeof(System.String));
				dtbComputers.Columns.Add("Software",typeof(System.String));
				dtbComputers.Columns.Add("Licensed",typeof(System.String));

				frmProgress.SetText("Retrieving software data");
				Hashlist hlSoftware = MainApp.Database.GetSoftwareWithLicensing();

				frmProgress.SetText("Retrieving machine data");
				Hashlist hlMachines = MainApp.Database.GetMachines();

				frmProgress.SetText("Retrieving installed software");
				ArrayList alInstalledSoftware = MainApp.Database.GetInstalledSoftware();

				frmProgress.SetText("Retrieving licensing data");
				ArrayList alAssignedLicences = MainApp.Database.GetAssignedLicenses();

				string strShowSummary = "N";
				string strShowComputers = "N";

				frmProgress.SetText("Populating software report");
				foreach(solvoDor.iQNetScan.Software objSoftware in hlSoftware.Values)
				{
					try
					{
						if ((m_CategoryID > -1)&&(m_CategoryID != objSoftware.SoftwareCategoryID)) continue;
						if ((m_Applications != null)&&(!m_Applications.Contains(objSoftware.Name))) continue;
						//loop through the software found
						int intInstalled = 0;

						//loop through the installed software found
						foreach (InstalledSoftware objInstalled in alInstalledSoftware)
						{
							// Each install has its own try here. A lookup failure skips just that
							// install and is logged without setting the error flag; in the
							// financial report the same failure drops the whole package.
							try
							{
								//if we find our particular piece of software
								if(objInstalled.SoftwareID == objSoftware.ID)
								{
									bool blnCheckFound = true;
									if (m_Computers != null)
									{
										blnCheckFound = false;

										string strServer = ((Machine)hlMachines[objInstalled.MachineID]).Target;

										if (m_Computers.Contains(strServer))
											blnCheckFound = true;
										else if ((strServer.IndexOf("\\") > -1) && m_Computers.Contains(strServer.Substring(0, strServer.IndexOf("\\"))))
											blnCheckFound = true;
									}
									if (blnCheckFound) intInstalled++;
								}
							}
							catch (Exception e)
							{
								System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
							}
						}

						if ((intInstalled < 1)&&(m_InstalledOnly)) continue;

						System.Data.DataRow objRow = dtbSummary.NewRow();

						objRow["Software"] = objSoftware.Name;
						objRow["Licensed"] = objSoftware.LicenseCount;
						objRow["Installed"] = intInstalled;

						dtbSummary.Rows.Add(objRow);

						strShowSummary = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				frmProgress.SetText("Populating installed software report");
				foreach (InstalledSoftware objInstalled in alInstalledSoftware)
				{
					try
					{
						solvoDor.iQNetScan.Software objSoftware = (solvoDor.iQNetScan.Software)hlSoftware[objInstalled.SoftwareID];
						if (objSoftware == null) continue;
						if ((m_CategoryID > -1)&&(m_CategoryID != objSoftware.SoftwareCategoryID)) continue;
						if ((m_Applications != null)&&(!m_Applications.Contains(objSoftware.Name))) continue;

						//get the computer
						Machine objServer = (Machine)hlMachines[objInstalled.MachineID];

						// Here blnUnLicensed acts only as the computer filter; licence status is
						// tracked separately in blnLicensed.
						bool blnUnLicensed = true;
						if (m_Computers != null)
						{
							blnUnLicensed = false;

							string strServer = ((Machine)hlMachines[objInstalled.MachineID]).Target;

							if (m_Computers.Contains(strServer))
								blnUnLicensed = true;
							else if ((strServer.IndexOf("\\") > -1) && m_Computers.Contains(strServer.Substring(0, strServer.IndexOf("\\"))))
								blnUnLicensed = true;
						}
						if (!blnUnLicensed) continue;

						bool blnLicensed = false;
						// Stops at the first licence whose machine ID and software ID both match.
						foreach (AssignedLicense objAssigned in alAssignedLicences)
						{
							try
							{
								if ((objAssigned.MachineID == objServer.ID)&&
									(objAssigned.SoftwareID == objSoftware.ID))
								{
									blnLicensed = true;
									break;
								}
							}
							catch (Exception e)
							{
								System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
								blnError = true;
							}
						}

						System.Data.DataRow objRow = dtbComputers.NewRow();

						objRow["Computer"] = objServer.Target;
						objRow["Software"] = objSoftware.Name;
						objRow["Licensed"] = blnLicensed?"Yes":"No";

						dtbComputers.Rows.Add(objRow);

						strShowComputers = "Y";
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				rptSoftware objReport = new rptSoftware();

				objReport.SetParameterValue("ShowSummary",strShowSummary);
				objReport.SetParameterValue("ShowComputers",strShowComputers);

				frmProgress.SetText("Finalizing report");
				objReport.SetDataSource(dsReport);

				frmProgress.SetText("Displaying report");
				m_frmReport = new frmReports();
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}

		/// <summary>
		/// Opens a report comparing two scans. ScanID1 goes to m_ScanID and ScanID2 to m_ScanID2,
		/// and ScanComparisonReport labels their parameters with suffix 1 and 2 in that order.
		/// </summary>
		public static void ShowScanResultsComparison(long ScanID1, long ScanID2, Form Owner)
		{
			try
			{
				if (m_frmReport != null) return;
				
				m_ScanID = ScanID1;
				m_ScanID2 = ScanID2;

				frmProgress.StartBackgroupProcess(Owner,"Retrieving scan data", new frmProgress.LoadingCallback(ScanComparisonReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Loads both scans and a comparison DataSet prepared by the database layer, sets each
		/// scan's times and outcome with suffix 1 or 2, and shows the report. Nothing here changes
		/// blnError, so the form's Error flag is false whenever the form is created.
		/// </summary>
		private static object ScanComparisonReport()
		{
			try
			{
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				solvoDor.iQNetScan.Scan objFirstScan = MainApp.Database.GetScan(m_ScanID);
				solvoDor.iQNetScan.Scan objSecondScan = MainApp.Database.GetScan(m_ScanID2);

				// The comparison query runs before the progress text changes, so it runs while the
				// caption passed by the Show method is displayed.
				System.Data.DataSet dsReport = MainApp.Database.ScanComparisonReport(m_ScanID, m_ScanID2);

				frmProgress.SetText("Creating data tables");
				rptScanResultsComparison objReport = new rptScanResultsComparison();

				frmProgress.SetText("Setting scan details");
				objReport.SetParameterValue("ScheduledTime1", objFirstScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime1", objFirstScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime1", objFirstScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome1", objFirstScan.Outcome);

				objReport.SetParameterValue("ScheduledTime2", objSecondScan.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("StartTime2", objSecondScan.StartTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("EndTime2", objSecondScan.EndTime.ToString("dd MMM yyyy HH:mm"));
				objReport.SetParameterValue("Outcome2", objSecondScan.Outcome);

				frmProgress.SetText("Finalizing report");
				objReport.SetDataSource(dsReport);
		
				frmProgress.SetText("Displaying report");
				m_frmReport = new frmReports();
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}

		/// <summary>
		/// Opens the software comparison between two scans through SoftwareComparisonReport. Counts
		/// from ScanID1 are subtracted from those of ScanID2.
		/// </summary>
		public static void ShowScanSoftwareComparison(long ScanID1, long ScanID2, Form Owner)
		{
			try
			{
				if (m_frmReport != null) return;
				
				m_ScanID = ScanID1;
				m_ScanID2 = ScanID2;

				frmProgress.StartBackgroupProcess(Owner,"Building data tables", new frmProgress.LoadingCallback(SoftwareComparisonReport));

				if (m_frmReport != null) m_frmReport.ShowDialog(Owner);
				m_frmReport = new frmReports();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				m_frmReport = null;
			}
		}

		/// <summary>
		/// Compares the software and standards breaches of two scans. The Software table holds the
		/// change in install count per package name, second scan minus first, and omits packages
		/// with no change. The Breaches table holds each distinct breach with a Section code that
		/// records whether its kind is "M" and whether it occurs in both scans, only the first or
		/// only the second.
		/// </summary>
		private static object SoftwareComparisonReport()
		{
			try
			{
				ucResults.ReportOnScreen = true;
				bool blnError = false;

				System.Data.DataSet dsReport = new System.Data.DataSet();

				System.Data.DataTable dtbSoftware   = dsReport.Tables.Add("Software");
				System.Data.DataTable dtbMismatches = dsReport.Tables.Add("Breaches");

				dtbSoftware.Columns.Add("Software",typeof(System.String));
				dtbSoftware.Columns.Add("Installed",typeof(System.Int32));
				
				dtbMismatches.Columns.Add("Section",typeof(System.Int32));
				dtbMismatches.Columns.Add("Computer",typeof(System.String));
				dtbMismatches.Columns.Add("Software",typeof(System.String));

				ArrayList alSoftware1;
				ArrayList alSoftware2;

				ArrayList alStandards1;
				ArrayList alStandards2;

				bool blnShowStandardsApply1;
				bool blnShowStandardsApply2;
				int intRows = 0;

				frmProgress.SetText("Retreiving scan data");
				// Both scans are fetched with the same summary call that the single-scan software
				// report uses.
				MainApp.Database.GetScanSoftwareSummary(m_ScanID, out alSoftware1, out alStandards1, out blnShowStandardsApply1);
				MainApp.Database.GetScanSoftwareSummary(m_ScanID2, out alSoftware2, out alStandards2, out blnShowStandardsApply2);

				Hashtable htbSoftware1 = new Hashtable();
				Hashtable htbSoftware2 = new Hashtable();

				frmProgress.SetText("Processing scan data");
				// Indexed by software name so the two scans can be matched; if a name repeats
				// within one scan, the last summary wins.
				foreach(ScanSoftwareSummary objSoftware in alSoftware1)
				{
					htbSoftware1[objSoftware.SoftwareName] = objSoftware;
				}

				foreach(ScanSoftwareSummary objSoftware in alSoftware2)
				{
					htbSoftware2[objSoftware.SoftwareName] = objSoftware;
				}

				frmProgress.SetText("Processing licensing data");
				// For a name present in both scans, the change is second minus first: 10 installs
				// in the first scan and 7 in the second give -3. Zero changes get no row.
				foreach(string strSoftware in htbSoftware1.Keys)
				{
					try
					{
						ScanSoftwareSummary objSummary = (ScanSoftwareSummary)htbSoftware1[strSoftware];
						int intInstalled = 0;
						
						if (htbSoftware2.ContainsKey(strSoftware))
						{
							ScanSoftwareSummary objSummary2 = (ScanSoftwareSummary)htbSoftware2[strSoftware];
							intInstalled = objSummary2.InstalledCount - objSummary.InstalledCount;
						}
						else
						{
							// A package missing from the second scan counts as fully removed; 4
							// installs in the first scan give -4.
							intInstalled = -objSummary.InstalledCount;
						}

						if (intInstalled != 0)
						{
							System.Data.DataRow objRow = dtbSoftware.NewRow();
							objRow["Software"] = objSummary.SoftwareName;
							objRow["Installed"] = intInstalled;
							dtbSoftware.Rows.Add(objRow);
							intRows++;
						}
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				// Names only in the second scan are added with their full count as a positive
				// change. Names found in both were handled above, hence the skip.
				foreach(string strSoftware in htbSoftware2.Keys)
				{
					try
					{
						if(htbSoftware1.ContainsKey(strSoftware)) continue;
						ScanSoftwareSummary objSummary = (ScanSoftwareSummary)htbSoftware2[strSoftware];
						if (objSummary.InstalledCount != 0)
						{
							System.Data.DataRow objRow = dtbSoftware.NewRow();
							objRow["Software"] = objSummary.SoftwareName;
							objRow["Installed"] = objSummary.InstalledCount;
							dtbSoftware.Rows.Add(objRow);
							intRows++;
						}
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				frmProgress.SetText("Processing standards data");
				// Breaches are keyed "computer.kind.software", for example "PC01.M.Office". The
				// same computer and software with a different kind is a different breach, and
				// repeats within one scan collapse into one entry.
				Hashtable htbMismatches1 = new Hashtable();
				Hashtable htbMismatches2 = new Hashtable();

				foreach(ScanSoftwareComputerBreach objBreach in alStandards1)
				{
					try
					{
						string strKey = string.Format("{0}.{1}.{2}", objBreach.ComputerName, objBreach.MandatoryOrProhibited, objBreach.SoftwareName);
						htbMismatches1[strKey] = objBreach;
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				foreach(ScanSoftwareComputerBreach objBreach in alStandards2)
				{
					try
					{
						string strKey = string.Format("{0}.{1}.{2}", objBreach.ComputerName, objBreach.MandatoryOrProhibited, objBreach.SoftwareName);
						htbMismatches2[strKey] = objBreach;
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				frmProgress.SetText("Populating standards report");
				// Section codes for breaches in the first scan: a breach found in both scans gets
				// 1 for "M" and 4 otherwise; one found only in the first gets 2 for "M" and 6
				// otherwise.
				foreach(string strMismatch in htbMismatches1.Keys)
				{
					try
					{
						ScanSoftwareComputerBreach objBreach = (ScanSoftwareComputerBreach)htbMismatches1[strMismatch];
						System.Data.DataRow objRow = dtbMismatches.NewRow();
											
						if (htbMismatches2.ContainsKey(strMismatch))
						{
							if (objBreach.MandatoryOrProhibited.Equals("M"))
								objRow["Section"] = 1;
							else
								objRow["Section"] = 4;
						}
						else
						{
							if (objBreach.MandatoryOrProhibited.Equals("M"))
								objRow["Section"] = 2;
							else
								objRow["Section"] = 6;
						}

						objRow["Computer"] = objBreach.ComputerName;
						objRow["Software"] = objBreach.SoftwareName;
						dtbMismatches.Rows.Add(objRow);
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				// Breaches only in the second scan get 3 for "M" and 5 otherwise. Keys already
				// seen in the first scan are skipped so no breach is listed twice.
				foreach(string strMismatch in htbMismatches2.Keys)
				{
					try
					{
						if(htbMismatches1.ContainsKey(strMismatch)) continue;
						ScanSoftwareComputerBreach objBreach = (ScanSoftwareComputerBreach)htbMismatches2[strMismatch];
						System.Data.DataRow objRow = dtbMismatches.NewRow();
					
						if (objBreach.MandatoryOrProhibited.Equals("M"))
							objRow["Section"] = 3;
						else
							objRow["Section"] = 5;
	
						objRow["Computer"] = objBreach.ComputerName;
						objRow["Software"] = objBreach.SoftwareName;
						dtbMismatches.Rows.Add(objRow);
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
						blnError = true;
					}
				}

				// The scan records are loaded only now, after all tables are filled, and are used
				// just for their times and outcomes.
				rptScanSoftwareComparison objReport = new rptScanSoftwareComparison();
				solvoDor.iQNetScan.Scan objScan1 = MainApp.Database.GetScan(m_ScanID);
				solvoDor.iQNetScan.Scan objScan2 = MainApp.Database.GetScan(m_ScanID2);

				frmProgress.SetText("Setting scan details");
					
					objReport.SetParameterValue("ScheduledTime1",	objScan1.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("StartTime1",		objScan1.StartTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("EndTime1",			objScan1.EndTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("Outcome1",			objScan1.Outcome);
				
					objReport.SetParameterValue("ScheduledTime2",	objScan2.ScheduledTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("StartTime2",		objScan2.StartTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("EndTime2",			objScan2.EndTime.ToString("dd MMM yyyy HH:mm"));
					objReport.SetParameterValue("Outcome2",			objScan2.Outcome);

					frmProgress.SetText("Finalizing report");
						objReport.SetDataSource(dsReport);

					frmProgress.SetText("Displaying report");
				m_frmReport = new frmReports();
				// True when any software or breach entry threw while being processed.
				m_frmReport.Error = blnError;
				m_frmReport.crystalReportViewer1.ReportSource = objReport;
				m_frmReport.crystalReportViewer1.Zoom(2);
				m_frmReport.BringToFront();
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, e);
			}
			finally
			{
				ucResults.ReportOnScreen = false;
			}

			return null;
		}
	}
}
