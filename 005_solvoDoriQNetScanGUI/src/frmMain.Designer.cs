using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;

namespace solvoDor.iQNetScan.GUI
{
	public partial class frmMain
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// The window: menus and the navigation toolbar (each tool's Tag is its RunTool command),
		/// the explorer bar on the left (each group's Tag is its page key, its links and pictures
		/// carry the key of the page they open), the show/hide tab and the page area.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Form1_Fill_Panel = new System.Windows.Forms.Panel();
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._frmMain_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._frmMain_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._frmMain_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._frmMain_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraStatusBar1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
			this.panNavigation = new System.Windows.Forms.Panel();
			this.explorerbarNavigation = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
			this.ultraExplorerBarContainerControl1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl6 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.ultraExplorerBarContainerControl7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.lblPluginMarker = new System.Windows.Forms.Label();
			this.panShowHideNavigation = new System.Windows.Forms.Panel();
			this.tabShowHideNavigation = new Infragistics.Win.UltraWinTabControl.UltraTabStripControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.panContentScroller = new System.Windows.Forms.Panel();
			this.panContent = new System.Windows.Forms.Panel();
			this.lnkGettingStartedWelcome = new System.Windows.Forms.LinkLabel();
			this.picGettingStartedWelcome = new System.Windows.Forms.PictureBox();
			this.lnkScanningTemplates = new System.Windows.Forms.LinkLabel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel(); this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel(); this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.linkLabel3 = new System.Windows.Forms.LinkLabel(); this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.linkLabel4 = new System.Windows.Forms.LinkLabel(); this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.linkLabel5 = new System.Windows.Forms.LinkLabel(); this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.linkLabel6 = new System.Windows.Forms.LinkLabel(); this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.linkLabel7 = new System.Windows.Forms.LinkLabel(); this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.linkLabel8 = new System.Windows.Forms.LinkLabel(); this.pictureBox8 = new System.Windows.Forms.PictureBox();
			this.linkLabel9 = new System.Windows.Forms.LinkLabel(); this.pictureBox9 = new System.Windows.Forms.PictureBox();
			this.linkLabel10 = new System.Windows.Forms.LinkLabel(); this.pictureBox10 = new System.Windows.Forms.PictureBox();
			this.linkLabel11 = new System.Windows.Forms.LinkLabel(); this.pictureBox11 = new System.Windows.Forms.PictureBox();
			this.linkLabel12 = new System.Windows.Forms.LinkLabel(); this.pictureBox12 = new System.Windows.Forms.PictureBox();
			this.linkLabel13 = new System.Windows.Forms.LinkLabel(); this.pictureBox13 = new System.Windows.Forms.PictureBox();
			this.linkLabel14 = new System.Windows.Forms.LinkLabel(); this.pictureBox14 = new System.Windows.Forms.PictureBox();
			this.linkLabel15 = new System.Windows.Forms.LinkLabel(); this.pictureBox15 = new System.Windows.Forms.PictureBox();
			this.linkLabel16 = new System.Windows.Forms.LinkLabel(); this.pictureBox16 = new System.Windows.Forms.PictureBox();
			this.linkLabel17 = new System.Windows.Forms.LinkLabel(); this.pictureBox17 = new System.Windows.Forms.PictureBox();
			this.linkLabel18 = new System.Windows.Forms.LinkLabel(); this.pictureBox18 = new System.Windows.Forms.PictureBox();
			this.linkLabel19 = new System.Windows.Forms.LinkLabel(); this.pictureBox19 = new System.Windows.Forms.PictureBox();
			this.linkLabel20 = new System.Windows.Forms.LinkLabel(); this.pictureBox20 = new System.Windows.Forms.PictureBox();
			this.linkLabel21 = new System.Windows.Forms.LinkLabel(); this.pictureBox21 = new System.Windows.Forms.PictureBox();
			this.linkLabel22 = new System.Windows.Forms.LinkLabel(); this.pictureBox22 = new System.Windows.Forms.PictureBox();
			this.linkLabel23 = new System.Windows.Forms.LinkLabel(); this.pictureBox23 = new System.Windows.Forms.PictureBox();
			this.pictureBox24 = new System.Windows.Forms.PictureBox();
			this.linkLabel25 = new System.Windows.Forms.LinkLabel(); this.pictureBox26 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.Form1_Fill_Panel.SuspendLayout();
			this.panNavigation.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraToolbarsManager1: the tools, each with its RunTool command in Tag
			// 
			this.ultraToolbarsManager1.DockWithinContainer = this;
			PopupMenuTool mnuFile = NewMenu("mnuFile", "&File");
			PopupMenuTool mnuService = NewMenu("mnuService", "&Service");
			PopupMenuTool mnuTools = NewMenu("mnuTools", "&Tools");
			PopupMenuTool mnuHelp = NewMenu("mnuHelp", "&Help");
			this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] {
				mnuFile, mnuService, mnuTools, mnuHelp,
				NewTool("Back", "Back", "backPage"),
				NewTool("Forward", "Forward", "fowardPage"),
				NewTool("Home", "Home", "GettingStarted:Welcome"),
				NewTool("PrintPreview", "Print Pre&view...", "File:PrintPreview"),
				NewTool("Exit", "E&xit", "File:Exit"),
				NewTool("ServiceStart", "&Start Service", "Service:Start"),
				NewTool("ServiceStop", "S&top Service", "Service:Stop"),
				NewTool("ServiceRestart", "&Restart Service", "Service:Restart"),
				NewTool("ServiceSettings", "Service S&ettings...", "Service:ServerSettings"),
				NewTool("SoftwareClassification", "&Risks && Categories...", "softwareClassification"),
				NewTool("HelpContents", "&Contents", "Help:Contents"),
				NewTool("HelpFAQ", "&FAQ", "Help:FAQ"),
				NewTool("HelpSupport", "&Support...", "Help:Support"),
				NewTool("HelpAbout", "&About...", "Help:About")});
			// The File menu holds exactly two items; plug-ins are inserted before the last.
			mnuFile.Tools.AddTool("PrintPreview");
			mnuFile.Tools.AddTool("Exit");
			mnuService.Tools.AddTool("ServiceStart");
			mnuService.Tools.AddTool("ServiceStop");
			mnuService.Tools.AddTool("ServiceRestart");
			mnuService.Tools.AddTool("ServiceSettings").InstanceProps.IsFirstInGroup = true;
			mnuTools.Tools.AddTool("SoftwareClassification");
			mnuHelp.Tools.AddTool("HelpContents");
			mnuHelp.Tools.AddTool("HelpFAQ");
			mnuHelp.Tools.AddTool("HelpSupport").InstanceProps.IsFirstInGroup = true;
			mnuHelp.Tools.AddTool("HelpAbout");
			UltraToolbar toolbarMainMenu = new UltraToolbar("toolbarMainMenu");
			toolbarMainMenu.Text = "Main Menu";
			toolbarMainMenu.IsMainMenuBar = true;
			UltraToolbar toolbarNavigation = new UltraToolbar("Navigation");
			toolbarNavigation.Text = "Navigation";
			toolbarNavigation.DockedRow = 1;
			this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] { toolbarMainMenu, toolbarNavigation });
			toolbarMainMenu.Tools.AddTool("mnuFile");
			toolbarMainMenu.Tools.AddTool("mnuService");
			toolbarMainMenu.Tools.AddTool("mnuTools");
			toolbarMainMenu.Tools.AddTool("mnuHelp");
			toolbarNavigation.Tools.AddTool("Back");
			toolbarNavigation.Tools.AddTool("Forward");
			toolbarNavigation.Tools.AddTool("Home");
			toolbarNavigation.Tools.AddTool("PrintPreview").InstanceProps.IsFirstInGroup = true;
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// _frmMain_Toolbars_Dock_Area_*
			// 
			InitializeDockArea(this._frmMain_Toolbars_Dock_Area_Left, DockedPosition.Left, DockStyle.Left, "_frmMain_Toolbars_Dock_Area_Left");
			InitializeDockArea(this._frmMain_Toolbars_Dock_Area_Right, DockedPosition.Right, DockStyle.Right, "_frmMain_Toolbars_Dock_Area_Right");
			InitializeDockArea(this._frmMain_Toolbars_Dock_Area_Top, DockedPosition.Top, DockStyle.Top, "_frmMain_Toolbars_Dock_Area_Top");
			InitializeDockArea(this._frmMain_Toolbars_Dock_Area_Bottom, DockedPosition.Bottom, DockStyle.Bottom, "_frmMain_Toolbars_Dock_Area_Bottom");
			// 
			// ultraStatusBar1
			// 
			this.ultraStatusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ultraStatusBar1.Name = "ultraStatusBar1";
			this.ultraStatusBar1.Size = new System.Drawing.Size(1000, 22);
			// 
			// explorerbarNavigation groups: Tag = page key prefix, links Tag = page key
			// 
			InitializeGroup("GettingStarted", "Getting Started", this.ultraExplorerBarContainerControl1);
			InitializeLink(this.ultraExplorerBarContainerControl1, 0, this.lnkGettingStartedWelcome, this.picGettingStartedWelcome, "Welcome", "GettingStarted:Welcome");
			InitializeLink(this.ultraExplorerBarContainerControl1, 1, this.linkLabel1, this.pictureBox1, "Setup Wizard", "GettingStarted:Wizard");
			InitializeGroup("Sites", "Sites", this.ultraExplorerBarContainerControl2);
			InitializeLink(this.ultraExplorerBarContainerControl2, 0, this.linkLabel2, this.pictureBox2, "Sites", "Sites:Site");
			InitializeGroup("Configuration", "Configuration", this.ultraExplorerBarContainerControl3);
			InitializeLink(this.ultraExplorerBarContainerControl3, 0, this.linkLabel3, this.pictureBox3, "Credentials", "Configuration:Credentials");
			InitializeLink(this.ultraExplorerBarContainerControl3, 1, this.linkLabel4, this.pictureBox4, "Email Alerts", "Configuration:EmailAlerts");
			InitializeLink(this.ultraExplorerBarContainerControl3, 2, this.linkLabel5, this.pictureBox5, "Event Notifications", "Configuration:EventLogs");
			InitializeLink(this.ultraExplorerBarContainerControl3, 3, this.linkLabel6, this.pictureBox6, "HTML Reports", "Configuration:HTML");
			InitializeLink(this.ultraExplorerBarContainerControl3, 4, this.linkLabel7, this.pictureBox7, "Auto Detection", "Configuration:AutoDetection");
			InitializeLink(this.ultraExplorerBarContainerControl3, 5, this.linkLabel8, this.pictureBox8, "Data Storage", "Configuration:DataStorage");
			InitializeLink(this.ultraExplorerBarContainerControl3, 6, this.linkLabel9, this.pictureBox9, "Product Activation", "Configuration:Activation");
			InitializeGroup("Inventory", "Inventory", this.ultraExplorerBarContainerControl4);
			InitializeLink(this.ultraExplorerBarContainerControl4, 0, this.linkLabel10, this.pictureBox10, "Software", "Inventory");
			InitializeLink(this.ultraExplorerBarContainerControl4, 1, this.linkLabel11, this.pictureBox11, "Software Licenses", "Inventory:Licenses");
			InitializeLink(this.ultraExplorerBarContainerControl4, 2, this.linkLabel12, this.pictureBox12, "Assigned Licenses", "Inventory:AssignedLicenses");
			InitializeLink(this.ultraExplorerBarContainerControl4, 3, this.linkLabel13, this.pictureBox13, "Standards", "Inventory:Standards");
			InitializeLink(this.ultraExplorerBarContainerControl4, 4, this.linkLabel14, this.pictureBox14, "Applied Standards", "Inventory:AppliedStandards");
			InitializeLink(this.ultraExplorerBarContainerControl4, 5, this.linkLabel15, this.pictureBox15, "Software Usage", "Inventory:SoftwareUsage");
			InitializeLink(this.ultraExplorerBarContainerControl4, 6, this.linkLabel16, this.pictureBox16, "Computers", "Inventory:Computers");
			InitializeLink(this.ultraExplorerBarContainerControl4, 7, this.linkLabel17, this.pictureBox17, "Target Computer Groups", "Inventory:TargetComputerGroups");
			InitializeGroup("Scanning", "Scanning", this.ultraExplorerBarContainerControl5);
			InitializeLink(this.ultraExplorerBarContainerControl5, 0, this.lnkScanningTemplates, this.pictureBox18, "Templates", "Scanning:Templates");
			InitializeLink(this.ultraExplorerBarContainerControl5, 1, this.linkLabel18, this.pictureBox19, "Perform Scan", "Scanning:PerformScan");
			InitializeGroup("Reports", "Reports", this.ultraExplorerBarContainerControl6);
			InitializeLink(this.ultraExplorerBarContainerControl6, 0, this.linkLabel19, this.pictureBox20, "Scan Results", "Reports:Results");
			InitializeLink(this.ultraExplorerBarContainerControl6, 1, this.linkLabel20, this.pictureBox21, "Financial Report", "Reports:Financial");
			InitializeLink(this.ultraExplorerBarContainerControl6, 2, this.linkLabel21, this.pictureBox22, "Software Report", "Reports:Software");
			InitializeLink(this.ultraExplorerBarContainerControl6, 3, this.linkLabel22, this.pictureBox23, "Standards Report", "Reports:Standards");
			InitializeLink(this.ultraExplorerBarContainerControl6, 4, this.linkLabel23, this.pictureBox24, "HTML Report", "Reports:HTML");
			InitializeLink(this.ultraExplorerBarContainerControl6, 5, this.linkLabel25, this.pictureBox26, "Export HTML Report", null);
			this.linkLabel25.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ExportHTML);
			this.pictureBox26.Click += new System.EventHandler(this.ExportHTML);
			InitializeGroup("PlugIns", "Plug-Ins", this.ultraExplorerBarContainerControl7);
			// 
			// lblPluginMarker: its parent holds the plug-ins' navigation
			// 
			this.lblPluginMarker.Location = new System.Drawing.Point(8, 8);
			this.lblPluginMarker.Name = "lblPluginMarker";
			this.lblPluginMarker.Size = new System.Drawing.Size(0, 0);
			this.ultraExplorerBarContainerControl7.Controls.Add(this.lblPluginMarker);
			// 
			// explorerbarNavigation
			// 
			this.explorerbarNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.explorerbarNavigation.Name = "explorerbarNavigation";
			this.explorerbarNavigation.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
			this.explorerbarNavigation.GroupClick += new Infragistics.Win.UltraWinExplorerBar.GroupClickEventHandler(this.explorerbarNavigation_GroupClick);
			this.explorerbarNavigation.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.explorerbarNavigation_ItemClick);
			// 
			// panNavigation
			// 
			this.panNavigation.Controls.Add(this.explorerbarNavigation);
			this.panNavigation.Dock = System.Windows.Forms.DockStyle.Left;
			this.panNavigation.Name = "panNavigation";
			this.panNavigation.Size = new System.Drawing.Size(210, 600);
			// 
			// tabShowHideNavigation
			// 
			this.tabShowHideNavigation.Tabs.Add(new Infragistics.Win.UltraWinTabControl.UltraTab("NAV", "<"));
			this.tabShowHideNavigation.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.tabShowHideNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabShowHideNavigation.Name = "tabShowHideNavigation";
			this.tabShowHideNavigation.Click += new System.EventHandler(this.tabShowHideNavigation_Click);
			// 
			// panShowHideNavigation
			// 
			this.panShowHideNavigation.Controls.Add(this.tabShowHideNavigation);
			this.panShowHideNavigation.Dock = System.Windows.Forms.DockStyle.Left;
			this.panShowHideNavigation.Name = "panShowHideNavigation";
			this.panShowHideNavigation.Size = new System.Drawing.Size(28, 600);
			// 
			// panContent
			// 
			this.panContent.Location = new System.Drawing.Point(0, 0);
			this.panContent.Name = "panContent";
			this.panContent.Size = new System.Drawing.Size(MIN_CONTENT_WIDTH, MIN_CONTENT_HEIGHT);
			// 
			// panContentScroller
			// 
			this.panContentScroller.Controls.Add(this.panContent);
			this.panContentScroller.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panContentScroller.Name = "panContentScroller";
			this.panContentScroller.Resize += new System.EventHandler(this.panContentScroller_Resize);
			// 
			// Form1_Fill_Panel
			// 
			this.Form1_Fill_Panel.Controls.Add(this.panContentScroller);
			this.Form1_Fill_Panel.Controls.Add(this.panShowHideNavigation);
			this.Form1_Fill_Panel.Controls.Add(this.panNavigation);
			this.Form1_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Form1_Fill_Panel.Name = "Form1_Fill_Panel";
			// 
			// frmMain
			// 
			this.ClientSize = new System.Drawing.Size(1000, 720);
			this.Controls.Add(this.Form1_Fill_Panel);
			this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._frmMain_Toolbars_Dock_Area_Bottom);
			this.Controls.Add(this.ultraStatusBar1);
			this.KeyPreview = true;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "iQNetScan 6";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmMain_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.panNavigation.ResumeLayout(false);
			this.Form1_Fill_Panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private static PopupMenuTool NewMenu(string Key, string Caption)
		{
			PopupMenuTool tool = new PopupMenuTool(Key);
			tool.SharedProps.Caption = Caption;
			return tool;
		}

		private static ButtonTool NewTool(string Key, string Caption, string Command)
		{
			ButtonTool tool = new ButtonTool(Key);
			tool.SharedProps.Caption = Caption;
			tool.Tag = Command;
			return tool;
		}

		private void InitializeDockArea(UltraToolbarsDockArea Area, DockedPosition Position, DockStyle Dock, string Name)
		{
			Area.ToolbarsManager = this.ultraToolbarsManager1;
			Area.DockedPosition = Position;
			Area.Dock = Dock;
			Area.Name = Name;
			Area.Size = new System.Drawing.Size(0, 0);
		}

		private void InitializeGroup(string Key, string Text, UltraExplorerBarContainerControl Container)
		{
			UltraExplorerBarGroup group = new UltraExplorerBarGroup(Key);
			group.Text = Text;
			group.Tag = Key;
			group.Settings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
			group.Container = Container;
			Container.Name = "ultraExplorerBarContainerControl" + (this.explorerbarNavigation.Groups.Count + 1);
			this.explorerbarNavigation.Groups.Add(group);
		}

		/// <summary>
		/// A picture and a link in a group's container, opening ContentID (none: the caller
		/// attaches the handlers).
		/// </summary>
		private void InitializeLink(UltraExplorerBarContainerControl Container, int Row, LinkLabel Link, PictureBox Picture, string Text, string ContentID)
		{
			Picture.Location = new System.Drawing.Point(8, 8 + Row * 28);
			Picture.Size = new System.Drawing.Size(20, 20);
			Picture.Cursor = System.Windows.Forms.Cursors.Hand;
			Link.Location = new System.Drawing.Point(32, 10 + Row * 28);
			Link.AutoSize = true;
			Link.Text = Text;
			if (ContentID != null)
			{
				Picture.Tag = ContentID;
				Picture.Click += new System.EventHandler(this.NavigationPictureClicked);
				Link.Tag = ContentID;
				Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NavigationLinkClicked);
			}
			Container.Controls.Add(Picture);
			Container.Controls.Add(Link);
		}
		#endregion
	}
}
