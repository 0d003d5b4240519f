/*
 * Handles the main form's commands, content panel sizing, plug-in entries in the File menu, HTML
 * export requests and end-of-task notices. RunTool maps a string key to an action: exit, print
 * preview through the first control in panContent, opening the help file, stopping, starting or
 * restarting the service through ServiceManager, or showing the import/export dialog. Any other
 * key goes to ShowContent. ExportHTML reads two settings and either asks the service to export or
 * sends the user to the HTML configuration page. The three completion methods pump messages until
 * frmProgress.InUse clears, then show a notice.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Diagnostics;
using System.Web.UI;
using System.Net.Mail;
using System.Windows.Forms;
using System.ServiceProcess;



using AxSHDocVw;
using Microsoft;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinExplorerBar;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid.ExcelExport;










using Infragistics.Shared;
using Infragistics.UltraChart.Core.Graphics;
using Infragistics.UltraChart.Core.Layout;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// iQNetScan Front End GUI. This is the main part of it!
	/// </summary>
	public partial class frmMain: System.Windows.Forms.Form, ShowForms
	{
		#region Help Menu

		#region Tools



		#region Run Command

		/// <summary>
		/// Run a tool, usually via the menu
		/// </summary>
		/// <param name="Tool"></param>
		internal void RunTool(string Tool)
		{
			// An exception from any case is traced and the cursor is reset to default. It is not
			// rethrown, so callers never see the failure.
			try
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "RunTool(\"" + Tool + "\");");
				switch (Tool)
				{
					case "File:Exit":
						Close();
						break;
					case "File:PrintPreview":
						this.Cursor = Cursors.WaitCursor;

						IQNSPrintable Printer = null;
						// Only the first control in panContent is checked, and it must implement
						// IQNSPrintable. Testing Count first keeps an empty panel from raising an
						// index error.
						if ((panContent.Controls.Count > 0) && (panContent.Controls[0] is IQNSPrintable))
						{
							//We can print
							Printer = (IQNSPrintable)panContent.Controls[0];
							SetStatusBarText("Checking for print content");

							// IsPrintable lets a page that supports printing still decline.
							// Declining gives the same message and status text as a page that
							// cannot print at all.
							if (Printer.IsPrintable())
							{
								Printer.Print();
							}
							else
							{
								iQMessageBox.Show("This screen cannot be printed", "Printing");
								SetStatusBarText("No print content found");
							}
						}
						else
						{
							iQMessageBox.Show("This screen cannot be printed", "Printing");
							SetStatusBarText("No print content found");
						}
						break;
					// Both help keys open the same compiled help file from the startup folder.
					// Process.Start hands the file to the shell's associated viewer, and a missing
					// file throws into the outer catch.
					case "Help:Contents":
						string strLocation = System.IO.Path.Combine(Application.StartupPath, "iQNetScan Help.chm");
						Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, strLocation);
						Process.Start(strLocation);
						break;
					case "Help:FAQ":
						string strFaqLocation = System.IO.Path.Combine(Application.StartupPath, "iQNetScan Help.chm");
						Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, strFaqLocation);
						Process.Start(strFaqLocation);
						break;
					case "Service:Stop":	//Stop the service
						// ToUpper makes the comparison case-insensitive, so "localhost" and
						// "LocalHost" both use the local overload. Any other host text, including
						// an IP address, uses the remote overload.
						if (MainApp.ServiceHost.ToUpper() != "LOCALHOST")
						{
							ServiceManager.InitializeController("iQNetScan", MainApp.ServiceHost);
						}
						else
						{
							ServiceManager.InitializeController("iQNetScan");
						}
						// A stop is attempted only when the status is not Stopped. The success
						// message appears only if the status reads Stopped once StopService
						// returns; otherwise nothing is shown.
						if (ServiceManager.Status != ServiceManager.ServiceStatus.Stopped)
						{
							ServiceManager.StopService();
							if (ServiceManager.Status == ServiceManager.ServiceStatus.Stopped)
							{
								iQMessageBox.Show("The service has been stopped", "Service Manager");
							}
						}
						else
						{
							iQMessageBox.Show("Service is already stopped", "Service Manager");
						}
						ServiceManager.Disconnect();
						break;
					case "Service:Start":	//Start the service
						if (MainApp.ServiceHost.ToUpper() != "LOCALHOST")
						{
							ServiceManager.InitializeController("iQNetScan", MainApp.ServiceHost);
						}
						else
						{
							ServiceManager.InitializeController("iQNetScan");
						}
						if (ServiceManager.Status != ServiceManager.ServiceStatus.Running)
						{
							ServiceManager.StartService();
							if (ServiceManager.Status == ServiceManager.ServiceStatus.Running)
							{
								iQMessageBox.Show("The service has been started", "Service Manager");
							}
						}
						else
						{
							iQMessageBox.Show("Service is already running", "Service Manager");
						}
						ServiceManager.Disconnect();
						break;
					case "Service:Restart":	//Restart the service
						if (MainApp.ServiceHost.ToUpper() != "LOCALHOST")
						{
							ServiceManager.InitializeController("iQNetScan", MainApp.ServiceHost);
						}
						else
						{
							ServiceManager.InitializeController("iQNetScan");
						}
						// Stop and start are wrapped separately, so a failed stop (for example on
						// a service that is already stopped) still lets the start run. Only the
						// final status decides whether a message appears.
						try
						{
							ServiceManager.StopService();
						}
						catch
						{
						}
						try
						{
							ServiceManager.StartService();
						}
						catch
						{
						}
						if (ServiceManager.Status == ServiceManager.ServiceStatus.Running)
						{
							iQMessageBox.Show("The service has been restarted", "Service Manager");
						}
						ServiceManager.Disconnect();
						break;
					case "softwareClassification":
						frmImportExport frmIE = new frmImportExport();
						frmIE.ShowDialog(this);
						break;
					// Unmatched keys, such as page names, are passed through to ShowContent, so
					// menus and pages share this one entry point.
					default:
						ShowContent(Tool);
						break;
				}
			}
			catch (Exception Ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, Ex);
				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		#endregion

		#endregion

		#region Explorer Bar Handlers

		#endregion

		/// <summary>
		/// Keeps panContent at least MIN_CONTENT_WIDTH by MIN_CONTENT_HEIGHT and turns on scrolling
		/// when the scroller is smaller. Example: with a minimum width of 800 and a scroller 500
		/// wide, the content stays 800 wide and scrollbars appear. The scroll position is then
		/// reset to the top-left.
		/// </summary>
		private void panContentScroller_Resize(object sender, System.EventArgs e)
		{
			// Attempt to resize the panel
			int NewContentWidth = panContentScroller.Width;
			int NewContentHeight = panContentScroller.Height;
			bool NewAutoScroll = false;
			if (NewContentWidth < MIN_CONTENT_WIDTH)
			{
				NewContentWidth = MIN_CONTENT_WIDTH;
				NewAutoScroll = true;
			}
			if (NewContentHeight < MIN_CONTENT_HEIGHT)
			{
				NewContentHeight = MIN_CONTENT_HEIGHT;
				NewAutoScroll = true;
			}
			panContent.Width = NewContentWidth;
			panContent.Height = NewContentHeight;
			panContentScroller.AutoScroll = NewAutoScroll;
			panContentScroller.AutoScrollPosition = new Point(0,0);
		}

		#region Legacy Menu Code
		/// <summary>
		/// Removes every tool whose key starts with "mnuFilePlugIn". Matches are gathered first
		/// because removing items from the Tools collection while enumerating it would break the
		/// enumeration.
		/// </summary>
		internal void ClearPlugInsFromMenu()
		{
			try
			{
				ArrayList toDelete = new ArrayList();

				foreach(Infragistics.Win.UltraWinToolbars.ToolBase Tool in ultraToolbarsManager1.Tools)
				{
					if (Tool.Key.StartsWith("mnuFilePlugIn"))
					{
						toDelete.Add(Tool);
					}
				}

				foreach(Infragistics.Win.UltraWinToolbars.ToolBase Tool in toDelete)
				{
					ultraToolbarsManager1.Tools.Remove(Tool);
				}

			}
			catch (Exception Ex)
			{
				//Trace
				Trace.WriteLine(Ex);
			}
		}
		
		/// <summary>
		/// The key "mnuFilePlugIn" plus the caption is the prefix ClearPlugInsFromMenu searches
		/// for. A second plug-in with the same caption collides on that key, and the exception is
		/// traced and swallowed.
		/// </summary>
		internal void AddPlugInToMenu(string strCaption, System.Drawing.Image SmallImage, System.Drawing.Image LargeImage)
		{
			try
			{
				Infragistics.Win.UltraWinToolbars.PopupMenuTool objFiles = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)ultraToolbarsManager1.Toolbars["toolbarMainMenu"].Tools["mnuFile"];

				Infragistics.Win.UltraWinToolbars.ButtonTool objTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuFilePlugIn" + strCaption);
				
				objTool.SharedProps.Caption		=	strCaption;
				objTool.SharedProps.Category	=	"File";
				objTool.Tag						=	"PlugIns:" + strCaption;
				objTool.SharedProps.AppearancesSmall.Appearance.Image	=	SmallImage;
				objTool.SharedProps.AppearancesLarge.Appearance.Image	=	LargeImage;

				// This is counted before insertion. When the File menu holds exactly two tools,
				// this plug-in is the first one and gets a group separator above it; later
				// plug-ins do not.
				var hasSeparator = objFiles.Tools.Count == 2;

				ultraToolbarsManager1.Tools.Add(objTool);

				// Inserting at Count-1 places the entry just before the File menu's last item.
				// Example: with two tools, the index is 1, between them.
				objFiles.Tools.InsertTool(objFiles.Tools.Count-1, "mnuFilePlugIn" + strCaption);

				objFiles.Tools["mnuFilePlugIn" + strCaption].InstanceProps.IsFirstInGroup = hasSeparator;
			}
			catch (Exception Ex)
			{
				//Trace
				Trace.WriteLine(Ex);
			}
		}
		#endregion

		internal void SetCursor(Cursor CursorType)
		{
			this.Cursor = CursorType;
		}

		private void explorerbarNavigation_ItemClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
		{
			ShowHideNavigation();
		}

		private void ExportHTML(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ExportHTML();
		}

		private void frmMain_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Setting TopMost on and then off brings the window in front of other applications without
		/// leaving it always on top.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			this.BringToFront();
			this.TopMost = true;
			this.TopMost = false;
		}

		private void tabShowHideNavigation_Click(object sender, System.EventArgs e)
		{
			ShowHideNavigation();
		}

		private void ExportHTML(object sender, System.EventArgs e)
		{
			ExportHTML();
		}

		#region Perform Export
		/// <summary>
		/// If a key appears more than once, the last value read wins. pubPath stays empty unless
		/// HTML_REPORT_PUBLIC is present, and export stays disabled unless HTML_REPORT_ENABLED
		/// converts to true.
		/// </summary>
		private void ExportHTML()
		{
			ArrayList objSettings = MainApp.Database.GetSettings();

			string pubPath = "";
			bool exportEnabled = false;
			foreach (Setting SystemSetting in objSettings)
			{
				switch (SystemSetting.ParamKey)
				{
					case "HTML_REPORT_PUBLIC":
						pubPath = Convert.ToString(SystemSetting.ParamValue);
						break;
					case "HTML_REPORT_ENABLED":
						exportEnabled = global::iQNetScan.DAL.Utils.GetBool(SystemSetting.ParamValue);
						break;
					default:
						break;
				}
			}
			objSettings.Clear();

			// An export is requested only when a public path exists and export is enabled. Every
			// other combination shows a message and opens the Configuration:HTML page, including
			// when export is enabled but the path is missing.
			if (pubPath.Length > 0)
			{
				if (exportEnabled == true)
				{
					if (ServiceCommunications.ExportHTMLReport() == true)
					{
						// The flag is set only when the service accepted the request; a refused
						// request leaves it untouched.
						MainApp.WaitingForHTMLExport = true;
						iQMessageBox.Show("The iQNetScan server will now export the most recent " +
							"scan settings to html format. You will be alerted when this process is completed.",
							"Export HTML", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						iQMessageBox.Show("The iQNetScan was unable to perform the html export, please refer to the " +
							"iQNetScan Service log file for further information.",
							"Export HTML", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					// Feature not enabled, but a public path is specified
					iQMessageBox.Show("HTML Reports have not yet been enabled. To enable HTML Reports, please click OK",
						"HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
					ShowContent("Configuration:HTML", true);
				}
			}
			else
			{
				if (exportEnabled == true)
				{
					// Feature enabled, but no public path
					iQMessageBox.Show("A publicly accessible path or URL has not been specified, please specify a valid " +
						"address to continue.",
						"HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					// Feature not enabled, and no public path specified
					iQMessageBox.Show("HTML Reports have not yet been enabled. To enable HTML Reports, please click OK",
						"HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				ShowContent("Configuration:HTML", true);
			}
		}
		#endregion

		#region Export Completed
		internal void ExportCompleted()
		{
			// Pumps messages with DoEvents until frmProgress.InUse is false, so the notice appears
			// only after the progress form is released.
			while (frmProgress.InUse == true)
			{
				System.Windows.Forms.Application.DoEvents();
			}
			iQMessageBox.Show(this, "The HTML export has been completed.", "HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion

		internal void RisksCompleted()
		{
			try
			{
				while (frmProgress.InUse == true)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				iQMessageBox.Show(this, "The software risks update has completed.", "Risk Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Once the notice is dismissed, the licenses page is told that risk members
				// changed so it can reload them. CategoriesCompleted does the same for software
				// categories.
				m_ucSoftwareLicenses.DataChanged(NetScanPage.DataChangeTypes.RiskMembers);
			}
			catch (Exception Ex)
			{
				System.Diagnostics.Trace.WriteLine(Ex);
			}
		}

		internal void CategoriesCompleted()
		{
			try
			{
				while (frmProgress.InUse == true)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				iQMessageBox.Show(this, "The software categories update has completed.", "Software Management", MessageBoxButtons.OK, MessageBoxIcon.Information);
				m_ucSoftwareLicenses.DataChanged(NetScanPage.DataChangeTypes.SoftwareCategories);
			}
			catch (Exception Ex)
			{
				System.Diagnostics.Trace.WriteLine(Ex);
			}
		}

		/// <summary>
		/// These fields are static, so every frmMain instance shares one wizard state. It starts at
		/// Start, outside the wizard, and not stepping back.
		/// </summary>
		private static frmMain.WizardSteps m_wizardStep = frmMain.WizardSteps.Start;
		private static bool m_boolIsInWizard = false;
		private static bool m_boolIsStepBack = false;

		#region iQNetScan Wizard
		/// <summary>
		/// Scan has a higher value than Completed, so any comparison by numeric value treats Scan
		/// as coming after Completed.
		/// </summary>
		internal enum WizardSteps
		{
			Start = 0,
			Mail = 1,
			Credentials = 2,
			Completed = 3,
			Scan = 4
		}
		#endregion
	}
}
