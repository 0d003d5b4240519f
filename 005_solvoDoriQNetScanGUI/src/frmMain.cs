/*
 * Builds the main application window and its page controls. The constructor creates the designer
 * controls and restores window placement plus toolbar and navigation layouts from the current
 * user's registry. It then constructs each page user control, passing this form as owner, and
 * registers all of them but the wizard panel in a page list. Read-only properties hand those pages
 * to other code through the form, and DataChanged forwards a change type to each listed page.
 * Navigation state is a current page key plus back and forward lists of "Group:Page" strings, and
 * a database check picks the first page shown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Win32;

using Infragistics.Win.UltraWinTabControl;

namespace solvoDor.iQNetScan.GUI
{
	#region Form definition
	//==========================================================================
	/// <summary>
	/// Main application window.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form, ShowForms
	{
		//----------------------------------------------------------------------
		#region Constants & Variables
		private System.Windows.Forms.Panel Form1_Fill_Panel;// 'Heading' panel, AKA the "Fill panel" for this form
		private System.Windows.Forms.Control pageNew;		// new panel to be used as page being displayed

		/// <summary>
		/// Holds page keys in the same "Group:Page" form as _currentPage; the constructor seeds it
		/// with the welcome key, so it is never empty after construction.
		/// </summary>
		private System.Collections.ArrayList _backHistory;	// history of pages - back
		/// <summary>
		/// Starts empty; unlike the back list, the constructor adds nothing to it.
		/// </summary>
		private System.Collections.ArrayList _fowardHistory;// history of pages - foward
		/// <summary>
		/// Page key string, for example "GettingStarted:Welcome", the value set before
		/// InitializeComponent runs.
		/// </summary>
		private string _currentPage;						// keep track of current page reference

		/// <summary>
		/// Assigned from the "Navigation" toolbar's "Back" tool after InitializeComponent, and
		/// again after any saved toolbar layout is loaded.
		/// </summary>
		private Infragistics.Win.UltraWinToolbars.ButtonTool backButton;
		private Infragistics.Win.UltraWinToolbars.ButtonTool forwardButton;

		/// <summary>
		/// Set in the constructor to the direct parent of lblPluginMarker; null until then.
		/// </summary>
		private UltraExplorerBarContainerControl m_ctrlPluginNavigationContainer; // embedded explorer bar in plugins
		#region InfragisticsContructedFields
		private UltraExplorerBarContainerControl ultraExplorerBarContainerControl1;
		private UltraExplorerBarContainerControl ultraExplorerBarContainerControl2;
		private UltraExplorerBarContainerControl ultraExplorerBarContainerControl3;
		private UltraExplorerBarContainerControl ultraExplorerBarContainerControl4;
		private PictureBox pictureBox2;
		private LinkLabel linkLabel2;
		private PictureBox pictureBox4;
		private LinkLabel linkLabel4;
		private PictureBox pictureBox6;
		private LinkLabel linkLabel5;
		private PictureBox pictureBox7;
		private LinkLabel linkLabel6;
		private PictureBox pictureBox8;
		private LinkLabel linkLabel7;
		private PictureBox pictureBox9;
		private LinkLabel linkLabel8;
		private PictureBox pictureBox10;
		private LinkLabel linkLabel9;
		private PictureBox pictureBox11;
		private LinkLabel linkLabel10;
		private PictureBox pictureBox12;
		private LinkLabel lnkScanningTemplates;
        #endregion
		/// <summary>
		/// The bottom status bar, created by InitializeComponent.
		/// </summary>
		private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar1;
		/// <summary>
		/// Its layout may be replaced in the constructor by the binary "Navigation" value saved in
		/// the registry.
		/// </summary>
		private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar explorerbarNavigation;

		// GUI page objects... NOTE: these pages are actually SUBFORMs in the main GUI.
		private ucWelcome m_ucWelcome;					// User/control object
		/// <summary>
		/// Built with no owner argument and left out of m_alPages, so DataChanged never reaches it.
		/// </summary>
		private ucWizard ucWizard1;						// Wizard/control object
		private ucDatabase m_ucDatabase;				// User control object
		private ucSites m_ucSites;						// User control object
		private ucConfiguration m_ucConfiguration;		// user control object
		private ucCredentials m_ucCredentials;			// user control object
		private ucEmailAlerts m_ucEmailAlerts;			// user control object
		private ucEventLogs m_ucEventLogs;				// user control object
		private ucHTML m_ucHTML;						// user control object
		private ucTargetComputerGroups m_ucTargetComputerGroups;	// user control object
		private ucAutoDetection m_ucAutoDetection;		// user control object
		private ucActivation m_ucActivation;			// user control object
		private ucInventory m_ucSoftware;				// user control object
		private ucSoftwareLicenses m_ucSoftwareLicenses;// user control object
		private ucAssignedLicenses m_ucAssignedLicenses;// user control object
		private ucStandards m_ucStandards;				// user control object
		private ucAppliedStandards m_ucAppliedStandards;// user control object
		private ucSoftwareUsage m_ucSoftwareUsage;		// User control object
		private ucComputers m_ucComputers;				// User control object
		private ucComputerInfo m_ucComputerInfo;		// User control object
		private ucScanning m_ucScanning;				// User control object
		private ucTemplates m_ucTemplates;				// User control object
		private ucPerformScan m_ucPerformScan;			// User control object
		private ucEditScan m_ucEditScan;				// User control object
		private ucResults m_ucResults;					// User control object
		private ucReports m_ucReports;					// User control object
		private ucFinancialReport m_ucFinancialReport;	// User control object
		private ucSoftwareReport m_ucSoftwareReport;	// User control object
		private ucStandardsReport m_ucStandardsReport;	// User control object
		private ucPlugIns m_ucPlugIns;					// User control object
		private ucAbout m_ucAbout;						// User control object
		private ucBrowser m_ucBrowser;					// User control object
		private ucServerSettings m_ucServerSettings;	// User control object
		private ucWizardComplete m_ucWizardComplete;	// Wizard/control object
		/// <summary>
		/// The constructor casts this label's Parent to UltraExplorerBarContainerControl, so the
		/// label must sit directly inside such a container or construction throws
		/// InvalidCastException.
		/// </summary>
		private System.Windows.Forms.Label lblPluginMarker;
        private LinkLabel linkLabel15;
        private PictureBox pictureBox16;
        private LinkLabel linkLabel1;
        private PictureBox pictureBox1;
        private LinkLabel linkLabel11;
        private UltraExplorerBarContainerControl ultraExplorerBarContainerControl5;
        private LinkLabel linkLabel3;
        private PictureBox pictureBox5;
        private LinkLabel linkLabel16;
        private PictureBox pictureBox17;
        private LinkLabel linkLabel18;
        private PictureBox pictureBox19;
        private LinkLabel linkLabel19;
        private PictureBox pictureBox20;
        private LinkLabel linkLabel20;
        private PictureBox pictureBox21;
        private LinkLabel linkLabel21;
        private PictureBox pictureBox22;
        private UltraExplorerBarContainerControl ultraExplorerBarContainerControl6;
        private LinkLabel linkLabel17;
        private PictureBox pictureBox18;
        private LinkLabel linkLabel12;
        private PictureBox pictureBox3;
        private LinkLabel linkLabel13;
        private PictureBox pictureBox14;
        private LinkLabel linkLabel14;
        private PictureBox pictureBox15;
        private PictureBox pictureBox23;
        private LinkLabel linkLabel22;
        /// <summary>
        /// Designer-owned component container; Dispose releases it when disposing is true.
        /// </summary>
        private IContainer components;
        private LinkLabel lnkGettingStartedWelcome;
        private PictureBox picGettingStartedWelcome;
        private System.Windows.Forms.Panel panContentScroller;
        private System.Windows.Forms.Panel panContent;
        /// <summary>
        /// Owns the "Navigation" toolbar holding the "Back" and "Forward" tools; its whole layout
        /// can be overwritten from the registry at startup.
        /// </summary>
        private UltraToolbarsManager ultraToolbarsManager1;
        private UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _frmMain_Toolbars_Dock_Area_Bottom;
        const int MIN_CONTENT_WIDTH = 650;
        const int MIN_CONTENT_HEIGHT = 550;
        private System.Windows.Forms.Panel panNavigation;
        private System.Windows.Forms.Panel panShowHideNavigation;
        private UltraTabStripControl tabShowHideNavigation;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private LinkLabel linkLabel23;
        private PictureBox pictureBox24;
        private UltraExplorerBarContainerControl ultraExplorerBarContainerControl7;
        private LinkLabel linkLabel25;
        private PictureBox pictureBox26;
        private PictureBox pictureBox13;
		/// <summary>
		/// Relative to HKEY_CURRENT_USER; the constructor appends "\\Settings" and reads Maximized,
		/// Left, Top, Width, Height, Toolbars and Navigation from there.
		/// </summary>
		const string AppRegistryPath = "Software\\solvoDor\\iQNetScan 6.0";

        /// <summary>
        /// Filled at the end of the constructor with 33 pages, every page field except ucWizard1;
        /// DataChanged walks it in this insertion order.
        /// </summary>
        private ArrayList m_alPages;	// List of main UI controls created.
		#endregion
		//----------------------------------------------------------------------
		#region Property overrides - site & computer & license
		// port NetScan 5.2
		public Int64 SiteID()
		{
			// Reads MainApp's site identifier on every call; the form keeps no copy, so a change
			// in MainApp shows up at once.
			return MainApp.SiteID;
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Assembly object
		static internal System.Version verApp;// Global var
		#endregion	
		//----------------------------------------------------------------------
		#region Properties - GettingStarted objects
		internal ucWelcome WelcomeControl
		{
			// Each accessor below returns a field the constructor sets. A page that reads one of
			// them from its own constructor gets null for any page built later in the sequence.
			get { return m_ucWelcome; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Setup objects
		internal ucWizard WizardPanel
		{
			get { return ucWizard1; }
		}

		/// <summary>
		/// Null until the constructor reaches the data storage step, and it stays the same instance
		/// for the form's lifetime.
		/// </summary>
		internal ucDatabase DatabaseControl
		{
			get { return m_ucDatabase; }
		}
		internal ucSites SiteControl
		{
			get { return m_ucSites; }
		}
		internal ucConfiguration ConfigurationControl
		{
			get { return m_ucConfiguration; }
		}
		internal ucCredentials CredentialsControl
		{
			get { return m_ucCredentials; }
		}
		internal ucEmailAlerts EmailAlertsControl
		{
			get { return m_ucEmailAlerts; }
		}
		internal ucEventLogs EventLogsControl
		{
			get { return m_ucEventLogs; }
		}
		internal ucHTML HTMLControl
		{
			get { return m_ucHTML; }
		}
		internal ucTargetComputerGroups TargetComputerGroupsControl
		{
			get { return m_ucTargetComputerGroups; }
		}
		internal ucAutoDetection AutoDetectionControl
		{
			get { return m_ucAutoDetection; }
		}
		internal ucActivation ActivationControl
		{
			get { return m_ucActivation; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Software objects
		internal ucInventory SoftwareControl
		{
			// Note the mismatch: this property and its field are named for software but hold a
			// ucInventory.
			get { return m_ucSoftware; }
		}
		internal ucSoftwareLicenses SoftwareLicensesControl
		{
			get { return m_ucSoftwareLicenses; }
		}
		internal ucAssignedLicenses AssignedLicensesControl
		{
			get { return m_ucAssignedLicenses; }
		}
		internal ucStandards StandardsControl
		{
			get { return m_ucStandards; }
		}
		internal ucAppliedStandards AppliedStandardsControl
		{
			get { return m_ucAppliedStandards; }
		}
		internal ucSoftwareUsage SoftwareUsageControl
		{
			get { return m_ucSoftwareUsage; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Computer objects
		internal ucComputers ComputersControl
		{
			get { return m_ucComputers; }
		}
		internal ucComputerInfo ComputerInfoControl
		{
			get { return m_ucComputerInfo; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Scanning objects
		internal ucScanning ScanningControl
		{
			get { return m_ucScanning; }
		}
		internal ucTemplates TemplatesControl
		{
			get { return m_ucTemplates; }
		}
		internal ucPerformScan PerformScanControl
		{
			get { return m_ucPerformScan; }
		}
		internal ucEditScan EditScanControl
		{
			get { return m_ucEditScan; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Results objects
		internal ucResults ResultsControl
		{
			get { return m_ucResults; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Reports objects
		internal ucReports ReportsControl
		{
			get { return m_ucReports; }
		}
		internal ucFinancialReport FinancialReportControl
		{
			get { return m_ucFinancialReport; }
		}
		internal ucSoftwareReport SoftwareReportControl
		{
			get { return m_ucSoftwareReport; }
		}
		internal ucStandardsReport StandardsReportControl
		{
			get { return m_ucStandardsReport; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - PlugIns objects
		internal ucPlugIns PlugInsControl
		{
			get { return m_ucPlugIns; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Help objects
		internal ucAbout AboutControl
		{
			get { return m_ucAbout; }
		}
		internal ucBrowser BrowserControl
		{
			get { return m_ucBrowser; }
		}
		/// <summary>
		/// Set near the end of construction, after the About page and before the wizard panel.
		/// </summary>
		internal ucServerSettings ServerSettings
		{
			get { return m_ucServerSettings; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Properties - Wizard objects
		internal ucWizardComplete WizardComplete
		{
			get { return m_ucWizardComplete; }
		}
		#endregion
		//----------------------------------------------------------------------
		#region Constructors

		public frmMain()
		{
            // These fields are reset before InitializeComponent, so they already hold their
            // starting values when the designer code runs.
            pageNew = null;
            _backHistory = new ArrayList();
            _fowardHistory = new ArrayList();
            _currentPage = "GettingStarted:Welcome";
            m_alPages = new ArrayList();
			m_ctrlPluginNavigationContainer = null;

			InitializeComponent();
			// Must follow InitializeComponent, which creates the toolbars manager. A missing
			// "Navigation" toolbar or tool key throws here.
			this.backButton = (Infragistics.Win.UltraWinToolbars.ButtonTool)this.ultraToolbarsManager1.Toolbars["Navigation"].Tools["Back"];
			this.forwardButton = (Infragistics.Win.UltraWinToolbars.ButtonTool)this.ultraToolbarsManager1.Toolbars["Navigation"].Tools["Forward"];

			// Seeds the back history with the same key as _currentPage, so the list holds one
			// entry at start.
			_backHistory.Add("GettingStarted:Welcome");

            // Requires InitializeComponent to have placed lblPluginMarker; the cast throws if its
            // parent is some other control type.
            m_ctrlPluginNavigationContainer = (UltraExplorerBarContainerControl)this.lblPluginMarker.Parent;

            // verApp is static, so every frmMain constructed overwrites it with the version of the
            // assembly running this code.
            verApp = Assembly.GetExecutingAssembly().GetName().Version;

            // Centers on the primary screen as the default placement; for example a
            // 1920-pixel-wide screen and an 800-pixel form give Left = (1920 - 800) / 2 = 560.
            this.Left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
            this.Top = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;

            Microsoft.Win32.RegistryKey regKey;

            byte[] binVal;
            try
            {
                // Returns null when the key is absent, as on a first run; the form then keeps the
                // centered placement and designer layouts.
                regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AppRegistryPath + "\\Settings");

                if (regKey != null)
                {
                    // Compares the value's text with "1", so either a string or a DWORD 1
                    // maximizes and any other value gives Normal. A missing value makes ToString
                    // throw, and the catch below then skips the rest of the restore.
                    if (regKey.GetValue("Maximized").ToString().Equals("1"))
                        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    else
                        this.WindowState = System.Windows.Forms.FormWindowState.Normal;

                    // These direct (int) casts succeed only for DWORD values; any other type
                    // throws and ends the restore at that point. The saved values replace the
                    // centered position.
                    this.Left = (int)regKey.GetValue("Left");
                    this.Top = (int)regKey.GetValue("Top");
                    this.Width = (int)regKey.GetValue("Width");
                    this.Height = (int)regKey.GetValue("Height");

                    // The byte[] cast needs a binary registry value; an absent value gives null,
                    // and the length check below then skips the load.
                    binVal = (byte[])regKey.GetValue("Toolbars");

                    // Added ( && binVal.Length > 1) to fix import/export settings from Secure.NET 3. It only includes one byte in registry and created an exception.
                    if (((binVal != null) && (binVal.Length > 1)))
                    {
                        MemoryStream str = new MemoryStream(binVal);
                        // Restores the saved toolbar layout over the designer layout. The Back
                        // and Forward lookups are repeated after it, so they hold the restored tools.
                        this.ultraToolbarsManager1.LoadFromBinary(str);
                    }

                    // Same pattern as the toolbar layout, applied to the explorer bar.
                    binVal = (byte[])regKey.GetValue("Navigation");

                    // Added ( && binVal.Length > 1) to fix import/export settings from Secure.NET 3. It only includes one byte in registry and created an exception.
                    if (((binVal != null) && (binVal.Length > 1)))
                    {
                        MemoryStream str = new MemoryStream(binVal);
                        this.explorerbarNavigation.LoadFromBinary(str);
                    }

                    // Reached only when every earlier read and load succeeded.
                    regKey.Close();
                }
            }
            catch
            {
            }

			// Repeats the lookups from before the restore. When nothing was loaded it yields the
			// same tools as before.
			this.backButton = (Infragistics.Win.UltraWinToolbars.ButtonTool)this.ultraToolbarsManager1.Toolbars["Navigation"].Tools["Back"];
			this.forwardButton = (Infragistics.Win.UltraWinToolbars.ButtonTool)this.ultraToolbarsManager1.Toolbars["Navigation"].Tools["Forward"];

			// Get Welcome Screen Loaded
			frmSplash.SetStatusText("Loading welcome information...");
			// Every page gets this form as owner. Splash text is set just before each step, so a
			// slow step leaves its own message showing.
			m_ucWelcome = new ucWelcome(this);	

			// Get DataStorage ucs loaded
			frmSplash.SetStatusText("Loading data storage information...");
			m_ucDatabase = new ucDatabase(this);							
			frmSplash.SetStatusText("Loading site information...");
			m_ucSites = new ucSites(this);	
			frmSplash.SetStatusText("Loading configuration information...");
			m_ucConfiguration = new ucConfiguration(this);					
			frmSplash.SetStatusText("Loading credentials information...");
			m_ucCredentials = new ucCredentials(this);						
			frmSplash.SetStatusText("Loading email alert information...");
			m_ucEmailAlerts = new ucEmailAlerts(this);						
			frmSplash.SetStatusText("Loading event log information...");
			m_ucEventLogs = new ucEventLogs(this);							
			frmSplash.SetStatusText("Loading html report information...");
			m_ucHTML = new ucHTML(this);									
			frmSplash.SetStatusText("Loading target group information...");
			m_ucTargetComputerGroups = new ucTargetComputerGroups(this);	
			frmSplash.SetStatusText("Loading auto-detection information...");
			m_ucAutoDetection = new ucAutoDetection(this);					
			frmSplash.SetStatusText("Loading product activation information...");
			// Runs just before the activation page is constructed, so that page is built after the
			// license reload.
			MainApp.ReloadLicense();
			m_ucActivation = new ucActivation(this);						

			// Get Software ucs loaded
			frmSplash.SetStatusText("Loading software information...");
			m_ucSoftware = new ucInventory(this);							
			frmSplash.SetStatusText("Loading license information...");
			m_ucSoftwareLicenses = new ucSoftwareLicenses(this);			
			frmSplash.SetStatusText("Loading assigned license information...");
			m_ucAssignedLicenses = new ucAssignedLicenses(this);			
			frmSplash.SetStatusText("Loading standards information...");
			m_ucStandards = new ucStandards(this);							
			frmSplash.SetStatusText("Loading applied standards information...");
			m_ucAppliedStandards = new ucAppliedStandards(this);			
			frmSplash.SetStatusText("Loading usage information...");
			m_ucSoftwareUsage = new ucSoftwareUsage(this);					

			// Get Computers ucs loaded
			frmSplash.SetStatusText("Loading computer information...");
			// The computer detail page shares the splash message of the computer list page.
			m_ucComputers = new ucComputers(this);
			m_ucComputerInfo = new ucComputerInfo(this);

			// Get Scanning ucs loaded
			frmSplash.SetStatusText("Loading scanning information...");
			m_ucScanning = new ucScanning(this);							
			frmSplash.SetStatusText("Loading template information...");
			m_ucTemplates = new ucTemplates(this);							
			frmSplash.SetStatusText("Loading scanning information...");
			m_ucPerformScan = new ucPerformScan(this);						
			m_ucEditScan = new ucEditScan(this);							

			// Get Results ucs loaded
			frmSplash.SetStatusText("Loading results information...");
			m_ucResults = new ucResults(this);								

			// Get Reports ucs loaded
			frmSplash.SetStatusText("Loading reports information...");
			m_ucReports = new ucReports(this);								
			frmSplash.SetStatusText("Loading html information...");
			m_ucBrowser = new ucBrowser(this);								
			frmSplash.SetStatusText("Loading financial report information...");
			m_ucFinancialReport = new ucFinancialReport(this);				
			frmSplash.SetStatusText("Loading software report information...");
			m_ucSoftwareReport = new ucSoftwareReport(this);				
			frmSplash.SetStatusText("Loading standards report information...");
			m_ucStandardsReport = new ucStandardsReport(this);				

			// Get Plug-Ins
			frmSplash.SetStatusText("Loading plugin information...");
			m_ucPlugIns = new ucPlugIns(this);								

			// Get Help ucs loaded
			frmSplash.SetStatusText("Loading product information...");
			m_ucAbout = new ucAbout(this);	
			frmSplash.SetStatusText("Loading advanced server information...");
			m_ucServerSettings = new ucServerSettings(this);
			// The only page built without this form as owner.
			ucWizard1 = new ucWizard();							

			// Get Wizard UCs loaded
			m_ucWizardComplete = new ucWizardComplete(this);				

			frmSplash.SetStatusText("Registering client with server...");
			// Starts only after every page exists, as the last step before the page list is
			// filled.
			UDPListener.StartListener();

    
			// manage a global list of "pages" of data 
			m_alPages.Add(m_ucWelcome);
			m_alPages.Add(m_ucDatabase);
			m_alPages.Add(m_ucConfiguration);
			m_alPages.Add(m_ucCredentials);
			m_alPages.Add(m_ucEmailAlerts);
			m_alPages.Add(m_ucEventLogs);
			m_alPages.Add(m_ucHTML);
			m_alPages.Add(m_ucTargetComputerGroups);
			m_alPages.Add(m_ucAutoDetection);
			m_alPages.Add(m_ucActivation);
			m_alPages.Add(m_ucSoftware);
			m_alPages.Add(m_ucSoftwareUsage);
			m_alPages.Add(m_ucSoftwareLicenses);
			m_alPages.Add(m_ucAssignedLicenses);
			m_alPages.Add(m_ucStandards);
			m_alPages.Add(m_ucAppliedStandards);
			m_alPages.Add(m_ucComputers);
			m_alPages.Add(m_ucComputerInfo);
			m_alPages.Add(m_ucScanning);
			m_alPages.Add(m_ucTemplates);
			m_alPages.Add(m_ucPerformScan);
			m_alPages.Add(m_ucEditScan);
			m_alPages.Add(m_ucResults);
			m_alPages.Add(m_ucReports);
			m_alPages.Add(m_ucFinancialReport);
			m_alPages.Add(m_ucSoftwareReport);
			m_alPages.Add(m_ucStandardsReport);
			m_alPages.Add(m_ucPlugIns);
			m_alPages.Add(m_ucAbout);
			m_alPages.Add(m_ucBrowser);
			m_alPages.Add(m_ucSites);
			m_alPages.Add(m_ucServerSettings);
			m_alPages.Add(m_ucWizardComplete);
            // Clears the splash status once all pages are constructed and listed.
            frmSplash.SetStatusText("");

            // Any one condition is enough: not SQL Server 2005 by the database object's test, a
            // DBType of "FILE", or "ORACLE". Any of them shows the warning and opens the data
            // storage page instead of the welcome page.
            if(MainApp.Database.IsSqlServer2005() == false || MainApp.DBType() == "FILE" || MainApp.DBType() == "ORACLE")
            {
                 iQMessageBox.Show("You are currently using an unsupported database."+"\n"+"It is recommended that you upgrade"+"\n"+"to a supported (MySQL (5 or Above), SQL Server (2005 or Above)) database."
                                    , "Unsupported database in use"
                                                   ,MessageBoxButtons.OK
                                                    ,MessageBoxIcon.Warning);     
                
                // Only this branch overrides the welcome page already held in _currentPage and the
                // back history.
                ShowContent("Configuration:DataStorage");
            }
            else
            {
                ShowContent("GettingStarted:Welcome");
            }

            // Calls the scroller panel's Resize handler directly with null sender and arguments,
            // once, after the first page is chosen.
            panContentScroller_Resize(null, null);
		}

		/// <summary>
		/// Passes one change type to every page in m_alPages. The calls are synchronous and run in
		/// list order, so Welcome is told first and WizardComplete last.
		/// </summary>
		internal void DataChanged(NetScanPage.DataChangeTypes What)

		{
			// The foreach casts each entry to NetScanPage, so every listed page must derive from
			// it. An exception from one page stops the loop, and later pages are not told. Calls
			// made before the constructor fills the list reach no page.
			foreach (NetScanPage n in m_alPages)
			{
				n.DataChanged(What);
			}
		}
		#endregion
		//----------------------------------------------------------------------
		#region Windows generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer
			// pass.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Always called, so the base Form releases its own handle and child controls in both
			// paths.
			base.Dispose( disposing );
		}
        #endregion
        //----------------------------------------------------------------------
	}
	//==========================================================================
	#endregion
}
