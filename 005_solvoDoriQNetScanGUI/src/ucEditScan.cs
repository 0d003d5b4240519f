/*
 * Lets the user edit an existing scan: its template, the server that runs it, its targets (one
 * group, or domains and computers checked in a tree), its start time and its recurrence.
 * RefreshDetails must run first. It reads the scan and related data from MainApp.Database into the
 * controls, sets m_lScanID and m_bIsRepeatScan, and uses LoadComputers to build the target tree.
 * Each edit handler shows lblNotSaved and enables Apply. btnApply_Click turns the controls back
 * into a Scan and a list of ScanMember objects. It passes them to SaveScan when m_bIsRepeatScan is
 * set, and to UpdateScan otherwise.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using solvoDor.Collections;
using Infragistics.Win;
using Infragistics.Win.SuperEdit;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Summary description for ucEditScan.
	/// </summary>
	public class ucEditScan : NetScanPage
	{		
		/// <summary>
		/// Id of the scan loaded by RefreshDetails. Reset reloads this id, and Apply stamps it on
		/// the scan and on every member it builds.
		/// </summary>
		private long		m_lScanID;
		/// <summary>
		/// Scanner id of the scan as read from the database. Apply takes the server from cboServers
		/// instead.
		/// </summary>
		private string		m_strScannerID;
		/// <summary>
		/// Main form used as the owner of message boxes, for status bar text, and for moving to
		/// other pages.
		/// </summary>
		private frmMain		m_frmMain = null;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.PictureBox pictureBox4;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplate;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optTargets;
		private Infragistics.Win.UltraWinTree.UltraTree treeTargets;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optSchedule;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeScheduled;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboRecurrence;
		/// <summary>
		/// Set while treeTargets_AfterCheck changes check states itself, so the AfterCheck events
		/// those changes raise return at once instead of recursing.
		/// </summary>
		private bool		m_bIgnoreTreeCheck = false;
		/// <summary>
		/// Set by RefreshDetails. When true, Apply calls SaveScan; when false, it calls UpdateScan.
		/// </summary>
		private bool m_bIsRepeatScan = false;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Label lblNotSaved;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private ToolTip toolTip1;
        private PictureButton picRefreshComputers;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboServers;
        private Label label3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ucEditScan(frmMain MainForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			this.Dock = DockStyle.Fill;
			m_frmMain = MainForm;
			// RefreshDetails calls RefreshSort after restoring check states, so the tree is sorted
			// again with this comparer.
			this.treeTargets.Override.SortComparer = new CheckedTreeSorter();
			this.treeTargets.Override.Sort = SortType.Ascending;
		}

		/// <summary>
		/// Rebuilds the tree from GetMachines with two levels. Domain and workgroup nodes sit at
		/// the top, keyed by their lower-case name. Computer nodes are their children, keyed by the
		/// full lower-case target and showing only the computer part. Each Tag holds the target
		/// type, which Apply casts back to long. All check states are lost on rebuild.
		/// </summary>
		private void LoadComputers()
		{
			this.treeTargets.Nodes.Clear();
			UltraTreeNode Node = null;
			Hashlist ComputerList = MainApp.Database.GetMachines();
			string strDomain;
			int iPos;
			string strSubDomain;
			string strComputer;

			foreach(Machine Mac in ComputerList.Values)
			{
				switch((int)Mac.TargetTypeID)
				{
					// Domains and workgroups have no parent and become top-level nodes keyed by
					// their own lower-case text.
					case (int)TargetTypes.Domain:
					case (int)TargetTypes.Workgroup:
						strDomain = Mac.Target.ToLower();
						Node = this.treeTargets.Nodes.Add(strDomain, strDomain);
						Node.Tag = Mac.TargetTypeID;
						Node.Override.NodeStyle = NodeStyle.CheckBoxTriState;
						break;				
					case (int)TargetTypes.PC:	// computer
					case (int)TargetTypes.Server:
						// The target must contain a backslash, or IndexOf returns -1 and Substring
						// throws. For example, "Corp\PC01" gives the domain node "corp" and a
						// child keyed "corp\pc01" shown as "pc01".
						iPos = Mac.Target.IndexOf("\\");
						strDomain = Mac.Target.Substring(0, iPos).ToLower();
						strComputer = Mac.Target.Substring(iPos+1).ToLower();
						// An existing domain node is reused, so all machines of one domain
						// share a single node.
						Node = this.treeTargets.GetNodeByKey(strDomain);
						if(Node == null)
						{
							Node = this.treeTargets.Nodes.Add(strDomain, strDomain);
							// A domain node created from a computer takes its type from that
							// computer: PC gives Domain, Server gives Workgroup.
							if(Mac.TargetTypeID == (long)TargetTypes.PC)
							{
								// Domain computer
								Node.Tag = (long)TargetTypes.Domain;
							}	
							else
							{
								// Workgroup computer
								Node.Tag = (long)TargetTypes.Workgroup;
							}
							Node.Override.NodeStyle = NodeStyle.CheckBoxTriState;
						}
						UltraTreeNode SubNode = Node.Nodes.Add(Mac.Target.ToLower(), strComputer);
						SubNode.Tag = Mac.TargetTypeID;
						// Children get plain check boxes, while top-level nodes are tri-state so
						// they can show Indeterminate when only some children are checked.
						SubNode.Override.NodeStyle = NodeStyle.CheckBox;
						break;
				}
			}
			this.treeTargets.CollapseAll();
		}

		/// <summary>
		/// Show the details of a scan
		/// </summary>
		internal void RefreshDetails(long ScanID)
		{
			// Added 20040701 Show current template and targets
			// Added 20041112 handle repeat scan
			RefreshDetails(ScanID, false);
		}

        /// <summary>
        /// Loads the controls in this order: template, server, group, target mode and tree,
        /// schedule, recurrence. It returns early if the site has no server. Exceptions are only
        /// traced.
        /// </summary>
        internal void RefreshDetails(long ScanID, bool IsRepeatScan){
            this.Cursor = Cursors.WaitCursor;
            try 
            {
                m_bIsRepeatScan = IsRepeatScan;
				Scan oScan = MainApp.Database.GetScan(ScanID);
				ArrayList ScanMembers = MainApp.Database.GetScanMembers(ScanID);

				m_lScanID = ScanID;
				m_strScannerID = oScan.ScannerID;
				// Only dates from midnight today up to midnight one year later can be chosen.
				this.timeScheduled.MinDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				this.timeScheduled.MaxDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddYears(1);
				this.timeScheduled.DateTime = DateTime.Now;
				
				Hashlist Templates = MainApp.Database.GetTemplates();
				this.cboTemplate.Clear();
				this.cboTemplate.Items.Clear();
				// The fixed "Default" entry has data value 0L, and templates with ID 0 are skipped
				// so it is not listed twice. If the scan's TemplateID matches no item, the
				// selection stays on index 0.
				this.cboTemplate.Items.Add(0L, "Default");
				foreach(Template T in Templates.Values)
				{
					if(T.ID != 0)
					{
						this.cboTemplate.Items.Add(T.ID, T.Name);
					}
				}
				this.cboTemplate.SelectedIndex = 0;
				foreach(ValueListItem item in this.cboTemplate.Items)
				{
					// Equals compares boxed values, so a match needs the item data and TemplateID
					// to have the same type.
					if(item.DataValue.Equals(oScan.TemplateID))
					{
						this.cboTemplate.SelectedItem = item;
						break;
					}
				}
				// Servers
				Hashtable Servers = MainApp.Database.GetServers();
				this.cboServers.Items.Clear();

				ValueListItem valListItem = null;

				// Only the scan's own server is built as an explicit item, so a reference to it is
				// kept for selecting afterwards. If no key matches, valListItem stays null and
				// nothing ends up selected.
				foreach(string strScannerId in Servers.Keys)
				{
					if(strScannerId == oScan.ScannerID)
					{
						valListItem = new ValueListItem();
						valListItem.DataValue = strScannerId;
						valListItem.DisplayText = (string)Servers[strScannerId];
						this.cboServers.Items.Add(valListItem);
					}
					else
					{
						this.cboServers.Items.Add(strScannerId, (string)Servers[strScannerId]);
					}
				}
				if(Servers.Count > 0)
				{
					this.cboServers.SelectedItem = valListItem;	
				}
				else
				{
					// With no server at all, the user is sent to the site page to associate one.
					this.btnApply.Enabled = false;
					iQMessageBox.Show("You must associate a server with the current site before performing a scan.", "No servers available", MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.m_frmMain.ShowContent("Sites:Site");
					this.m_frmMain.SiteControl.SelectSite(MainApp.SiteID);
					return;
				}
				// Groups
				Hashlist Groups = MainApp.Database.GetGroups();
				this.cboGroup.Clear();
				this.cboGroup.Items.Clear();
				foreach(Group Gp in Groups.Values)
				{
					this.cboGroup.Items.Add(Gp.ID, Gp.Name);
				}
				if(Groups.Count > 0)
				{
					this.cboGroup.SelectedIndex = 0;
				}
				bool bIsGroupScan = false;
				// The first member decides the mode. A Group member means a group scan, and the
				// tree is then left unchecked.
				if(ScanMembers.Count > 0)
				{
					ScanMember Mem = (ScanMember)ScanMembers[0];
					if(Mem.TargetTypeID == (long)TargetTypes.Group) // computer group
					{
						bIsGroupScan = true;
						// Index 0 is the GROUP option and index 1 is the LIST option, in the order
						// InitializeComponent adds them.
						this.optTargets.CheckedIndex = 0;
						foreach(ValueListItem item in	this.cboGroup.Items)
						{
							// The member keeps the group id as a string, so it is compared with
							// the item data's string form.
							if(item.DataValue.ToString().Equals(Mem.Target))
							{
								this.cboGroup.SelectedItem = item;
								break;
							}
						}
					}
					else
					{
						this.optTargets.CheckedIndex = 1;
					}
				}
				this.LoadComputers();
				if(bIsGroupScan == false)
				{
					foreach(UltraTreeNode NetNode in this.treeTargets.Nodes)
					{
						foreach(ScanMember Mem in ScanMembers)
						{
							// Members store targets in upper case, while node text is lower case,
							// hence ToUpper. A whole-domain member such as type Domain "CORP"
							// checks the top node. A member "CORP\PC01" checks child "pc01" under
							// "corp", and that makes "corp" Indeterminate unless it is already
							// Checked.
							if(Mem.TargetTypeID.Equals(NetNode.Tag) && Mem.Target.Equals(NetNode.Text.ToUpper()))
							{
								NetNode.CheckedState = CheckState.Checked;
								break;
							}
						}
						foreach(UltraTreeNode SubNode in NetNode.Nodes)
						{
							foreach(ScanMember Mem in ScanMembers)
							{
								if(Mem.TargetTypeID.Equals(SubNode.Tag) && Mem.Target.Equals(NetNode.Text.ToUpper() + "\\" + SubNode.Text.ToUpper()))
								{
									SubNode.CheckedState = CheckState.Checked;
									if(NetNode.CheckedState == CheckState.Unchecked)
									{
										NetNode.CheckedState = CheckState.Indeterminate;
										break;
									}
									break;
								}
							}
						}
					}
					this.treeTargets.RefreshSort();
				}
				this.cboGroup.Enabled = bIsGroupScan;
				this.treeTargets.Enabled = !bIsGroupScan;
				// The schedule always resets to "run now". The stored ScheduledTime is not read
				// back.
				this.timeScheduled.Value = DateTime.Now;
				this.timeScheduled.Enabled = true;
				this.optSchedule.CheckedIndex = 0;

				// Recurrence ids 1 to 4 map to indexes 0 to 3 (None, Daily, Weekly, Monthly), the
				// inverse of the switch in Apply. For example, 3 gives index 2, Weekly.
				this.cboRecurrence.SelectedIndex = (int)(oScan.RecurrenceTypeID -1);
				this.cboRecurrence.Enabled = true;
				this.m_hashChanged.Clear();
            }
            catch(Exception oErr)
            {
                System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, oErr);
            }
			finally
			{
				// Filling the controls fires their ValueChanged handlers, which show lblNotSaved.
				// Hiding it here makes a freshly loaded page report no unapplied changes.
				this.lblNotSaved.Visible = false;
				this.btnApply.Enabled = true;
				this.Cursor = Cursors.Default;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucEditScan));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cboTemplate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optTargets = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.treeTargets = new Infragistics.Win.UltraWinTree.UltraTree();
			this.optSchedule = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.timeScheduled = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.cboRecurrence = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label2 = new System.Windows.Forms.Label();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.lblNotSaved = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.picRefreshComputers = new solvoDor.iQNetScan.PictureButton();
            this.cboServers = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optTargets)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optSchedule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboServers)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(436, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page enables existing scans to be modified.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(67, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Edit Scan";
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTitle.TabIndex = 5;
            this.picTitle.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(28, 72);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Please select the scan template :";
            // 
            // cboTemplate
            // 
            this.cboTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboTemplate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboTemplate.Location = new System.Drawing.Point(280, 88);
            this.cboTemplate.Name = "cboTemplate";
            this.cboTemplate.Size = new System.Drawing.Size(256, 21);
            this.cboTemplate.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cboTemplate, "The template to use for this scan");
            this.cboTemplate.ValueChanged += new System.EventHandler(this.cboTemplate_ValueChanged);
            // 
            // optTargets
            // 
            this.optTargets.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optTargets.CheckedIndex = 0;
            this.optTargets.ItemAppearance = appearance1;
            valueListItem1.DataValue = "GROUP";
            valueListItem1.DisplayText = "Scan the members of a group :";
            valueListItem2.DataValue = "LIST";
            valueListItem2.DisplayText = "Scan the selected targets from this list :";
            this.optTargets.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.optTargets.ItemSpacingVertical = 13;
            this.optTargets.Location = new System.Drawing.Point(28, 140);
            this.optTargets.Name = "optTargets";
            this.optTargets.Size = new System.Drawing.Size(232, 56);
            this.optTargets.TabIndex = 1;
            this.optTargets.Text = "Scan the members of a group :";
            this.optTargets.TextIndentation = 2;
            this.toolTip1.SetToolTip(this.optTargets, "Select the target type for this scan");
            this.optTargets.ValueChanged += new System.EventHandler(this.optTargets_ValueChanged);
            // 
            // cboGroup
            // 
            this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboGroup.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboGroup.Location = new System.Drawing.Point(280, 144);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(256, 21);
            this.cboGroup.TabIndex = 2;
            this.toolTip1.SetToolTip(this.cboGroup, "The target host group to scan");
            this.cboGroup.ValueChanged += new System.EventHandler(this.cboGroup_ValueChanged);
            // 
            // treeTargets
            // 
            this.treeTargets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.treeTargets.FullRowSelect = true;
            this.treeTargets.Location = new System.Drawing.Point(280, 168);
            this.treeTargets.Name = "treeTargets";
            this.treeTargets.Size = new System.Drawing.Size(228, 164);
            this.treeTargets.TabIndex = 3;
            this.toolTip1.SetToolTip(this.treeTargets, "Domains or computers to be scanned");
            this.treeTargets.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeTargets_AfterCheck);
            // 
            // optSchedule
            // 
            this.optSchedule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.optSchedule.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optSchedule.ItemAppearance = appearance2;
            valueListItem4.DataValue = "NOW";
            valueListItem4.DisplayText = "The scan should be run immediately";
            valueListItem5.DataValue = "SCHEDULED";
            valueListItem5.DisplayText = "The scan should run at the following time :";
            this.optSchedule.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem4,
            valueListItem5});
            this.optSchedule.ItemSpacingVertical = 10;
            this.optSchedule.Location = new System.Drawing.Point(28, 344);
            this.optSchedule.Name = "optSchedule";
            this.optSchedule.Size = new System.Drawing.Size(248, 52);
            this.optSchedule.TabIndex = 4;
            this.optSchedule.TextIndentation = 2;
            this.toolTip1.SetToolTip(this.optSchedule, "Select the run time for this scan");
            this.optSchedule.ValueChanged += new System.EventHandler(this.optSchedule_ValueChanged);
            // 
            // timeScheduled
            // 
            this.timeScheduled.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.errorProvider1.SetIconPadding(this.timeScheduled, 5);
            this.timeScheduled.Location = new System.Drawing.Point(280, 368);
            this.timeScheduled.MaskInput = "{LOC}dd/mm/yyyy hh:mm:ss tt";
            this.timeScheduled.Name = "timeScheduled";
            this.timeScheduled.Size = new System.Drawing.Size(256, 21);
            this.timeScheduled.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            this.timeScheduled.TabIndex = 5;
            this.toolTip1.SetToolTip(this.timeScheduled, "The time that this scan should start");
            this.timeScheduled.Validated += new System.EventHandler(this.timeScheduled_Validated);
            this.timeScheduled.ValueChanged += new System.EventHandler(this.timeScheduled_ValueChanged);
            // 
            // cboRecurrence
            // 
            this.cboRecurrence.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.cboRecurrence.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            valueListItem6.DataValue = "NONE";
            valueListItem6.DisplayText = "None";
            valueListItem7.DataValue = "DAILY";
            valueListItem7.DisplayText = "Daily";
            valueListItem9.DataValue = "WEEKLY";
            valueListItem9.DisplayText = "Weekly";
            valueListItem10.DataValue = "MONTHLY";
            valueListItem10.DisplayText = "Monthly";
            this.cboRecurrence.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7,
            valueListItem9,
            valueListItem10});
            this.cboRecurrence.Location = new System.Drawing.Point(280, 404);
            this.cboRecurrence.Name = "cboRecurrence";
            this.cboRecurrence.Size = new System.Drawing.Size(256, 21);
            this.cboRecurrence.TabIndex = 6;
            this.cboRecurrence.Text = "None";
            this.toolTip1.SetToolTip(this.cboRecurrence, "The recurring frequency for this scan");
            this.cboRecurrence.ValueChanged += new System.EventHandler(this.cboRecurrence_ValueChanged);
            // 
            // label2
            // 
            this.label2.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 408);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(223, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "Please select the recurrence type required :";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(384, 488);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(468, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 7;
            this.btnReset.Text = "Reset";
            this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // lblNotSaved
            // 
            this.lblNotSaved.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.lblNotSaved.AutoSize = true;
            this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
            this.lblNotSaved.Location = new System.Drawing.Point(28, 484);
            this.lblNotSaved.Name = "lblNotSaved";
            this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
            this.lblNotSaved.TabIndex = 11;
            this.lblNotSaved.Text = "Changes have not yet been applied ";
            this.lblNotSaved.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // picRefreshComputers
            // 
            this.picRefreshComputers.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.picRefreshComputers.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.Image")));
            this.picRefreshComputers.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageDisabled")));
            this.picRefreshComputers.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseDown")));
            this.picRefreshComputers.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseOver")));
            this.picRefreshComputers.Location = new System.Drawing.Point(512, 308);
            this.picRefreshComputers.Name = "picRefreshComputers";
            this.picRefreshComputers.Size = new System.Drawing.Size(26, 26);
            this.picRefreshComputers.TabIndex = 49;
            this.toolTip1.SetToolTip(this.picRefreshComputers, "Delete an IP based member to the group");
            this.picRefreshComputers.ToolTip = "";
            this.picRefreshComputers.Click += new System.EventHandler(this.picRefreshComputers_Click);
            // 
            // cboServers
            // 
            this.cboServers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboServers.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cboServers.Location = new System.Drawing.Point(280, 116);
            this.cboServers.Name = "cboServers";
            this.cboServers.Size = new System.Drawing.Size(256, 21);
            this.cboServers.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboServers.TabIndex = 62;
            this.toolTip1.SetToolTip(this.cboServers, "The template to use for this scan");
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(28, 120);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(207, 16);
            this.label3.TabIndex = 63;
            this.label3.Text = "Please select the server to run this scan:";
            // 
            // ucEditScan
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.cboServers);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.picRefreshComputers);
            this.Controls.Add(this.lblNotSaved);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.cboRecurrence);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.timeScheduled);
            this.Controls.Add(this.treeTargets);
            this.Controls.Add(this.cboGroup);
            this.Controls.Add(this.optTargets);
            this.Controls.Add(this.cboTemplate);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.optSchedule);
            this.Controls.Add(this.btnApply);
            this.Name = "ucEditScan";
            this.Size = new System.Drawing.Size(564, 528);
            ((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optTargets)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optSchedule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboServers)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// The one-argument overload passes false, so Reset also turns off repeat mode, and a
			// later Apply updates instead of saving.
			this.RefreshDetails(m_lScanID);
		}

		/// <summary>
		/// Checks for pending errors, collects the targets, asks for confirmation, then builds the
		/// Scan from the controls and saves or updates it. Any exception is traced and reported in
		/// a message box and on the status bar.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			
			// Any error still shown by errorProvider1, such as a rejected time, blocks saving.
			// A copy of Controls: Mono's GetError adds an error icon control to Controls.
			foreach(Control Ctrl in new ArrayList(this.Controls))
			{
				// GetError returns an empty string for a control with no error, so only a message
				// that is actually set blocks saving.
				if(this.errorProvider1.GetError(Ctrl).Length > 0)
				{
					iQMessageBox.Show(m_frmMain, errorProvider1.GetError(Ctrl), "Cannot Save Scan", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
					return;
				}
			}

			this.Cursor = Cursors.WaitCursor;
			try 
			{
				ArrayList ScanMembers = new ArrayList();
			
				if(this.optTargets.CheckedItem.DataValue.Equals("GROUP"))
				{
					// With no group selected nothing is added, and the empty list ends in the "No
					// targets" message below.
					if(this.cboGroup.SelectedItem != null)
					{
						ScanMembers.Add(new ScanMember(m_lScanID, this.cboGroup.SelectedItem.DataValue.ToString(), (int)TargetTypes.Group)); // Computer Group
					}
				}
				else
				{
					// A fully checked domain gives one member keyed by the domain, such as "CORP".
					// An Indeterminate domain gives one member per checked child, such as
					// "CORP\PC01". Unchecked domains give nothing.
					foreach(UltraTreeNode NetNode in this.treeTargets.Nodes)
					{
						if(NetNode.CheckedState != CheckState.Unchecked)
						{
							if(NetNode.CheckedState == CheckState.Checked)
							{
								ScanMembers.Add(new ScanMember(m_lScanID, NetNode.Key.ToUpper(), (long)NetNode.Tag));
							}
							else
							{
								foreach(UltraTreeNode SubNode in NetNode.Nodes)
								{
									if(SubNode.CheckedState == CheckState.Checked)
									{
										ScanMembers.Add(new ScanMember(m_lScanID, SubNode.Key.ToUpper(), (long)SubNode.Tag));
									}
								}
							}
						}
					}
				}
				if(ScanMembers.Count == 0)
				{
					iQMessageBox.Show(m_frmMain, "Please select targets for the scan", "No targets", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
					this.m_frmMain.SetStatusBarText("Please select targets for the scan");
					return;
				}
				// The wait cursor is lifted while the confirmation box is open, then set again
				// once the user confirms.
				this.Cursor = Cursors.Default;

				if(iQMessageBox.Show(m_frmMain, "Please confirm that you would like to update this scan", "Confirm scan update", 
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
				{
					return;
				}
				this.Cursor = Cursors.WaitCursor;
				m_frmMain.SetStatusBarText("Updating scan...");
				
				Scan oNewScan = new Scan();
				oNewScan.ID = m_lScanID;
				oNewScan.ScannerID = (string)this.cboServers.SelectedItem.DataValue;  // this is a string!
				oNewScan.TemplateID =(long)this.cboTemplate.SelectedItem.DataValue;
				// Radio button
				if(optSchedule.CheckedItem.DataValue.Equals("NOW"))
				{
					// "Run now" means the moment Apply is confirmed, not the time shown in the
					// editor.
					oNewScan.ScheduledTime = DateTime.Now;
				}
				else
				{
					oNewScan.ScheduledTime = this.timeScheduled.DateTime;
				}
				// Inverse of the index mapping in RefreshDetails: NONE through MONTHLY become ids
				// 1 through 4.
				switch(this.cboRecurrence.SelectedItem.DataValue.ToString())
				{
					case "NONE":
						oNewScan.RecurrenceTypeID = 1;
						break;
					case "DAILY":
						oNewScan.RecurrenceTypeID = 2;
						break;
					case "WEEKLY":
						oNewScan.RecurrenceTypeID = 3;
						break;
					case "MONTHLY":
						oNewScan.RecurrenceTypeID = 4;
						break;
				}
				// SaveScan reports success as a bool, while UpdateScan returns an UpdateResult
				// with three outcomes.
				if(this.m_bIsRepeatScan)
				{
					// Dup the scan
					if(MainApp.Database.SaveScan(oNewScan, ScanMembers))
					{
						this.m_frmMain.DataChanged(DataChangeTypes.Scans);
						this.m_frmMain.SetStatusBarText("Scan saved successfully");
						this.lblNotSaved.Visible = false;
						this.btnApply.Enabled = false;
						this.m_frmMain.ShowContent("Reports:Results");
					}
					else
					{
						iQMessageBox.Show(m_frmMain, "Failed to save the scan", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
						this.m_frmMain.SetStatusBarText("Failed to save the scan");
					}
				}
				else
				{
					switch(MainApp.Database.UpdateScan(oNewScan, ScanMembers))
					{
						case UpdateResult.Success:
							this.m_frmMain.SetStatusBarText("Scan updated successfully");
							this.lblNotSaved.Visible = false;
							this.btnApply.Enabled = false;
							this.m_frmMain.ShowContent("Reports:Results");
							break;
						// The scan has already started, so the edits are dropped. The page is
						// marked clean and the user is taken to the results.
						case UpdateResult.RowAlreadyUpdated:	// scan already updated
							iQMessageBox.Show(m_frmMain, "Could not update the scan, it has already started running", "Update failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
							this.m_frmMain.SetStatusBarText("Could not update the scan, it has already started running");
							this.lblNotSaved.Visible = false;
							this.btnApply.Enabled = false;
							this.m_frmMain.ShowContent("Reports:Results");
							break;
						// On failure the page keeps lblNotSaved and Apply as they are, so the user
						// can try again.
						case UpdateResult.Fail:	// database communications failure
							iQMessageBox.Show(m_frmMain, "Failed to update the scan", "Update failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
							this.m_frmMain.SetStatusBarText("Failed to update the scan");
							break;
					}
				}
			}
			catch(Exception oErr)
			{
			    System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, oErr);
				iQMessageBox.Show(m_frmMain, "Failed to update the scan: " + oErr.Message, "Update failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); ;
				this.m_frmMain.SetStatusBarText("Scan update failed: " + oErr.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Keeps a domain node's state consistent with its children after any check change. The
		/// guard flag stops the changes made here from re-entering this handler.
		/// </summary>
		private void treeTargets_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			if(m_bIgnoreTreeCheck == true)
			{
				return;
			}
			m_bIgnoreTreeCheck = true;
			try
			{
				lblNotSaved.Visible = true;
				this.btnApply.Enabled = true;
				this.optTargets.CheckedIndex = 1;
				// The node's Tag decides whether the changed node is itself the domain or
				// workgroup, or a computer whose parent must be adjusted.
				long lNodeTag = (long)e.TreeNode.Tag;
				UltraTreeNode ParentNode;
				if(lNodeTag == (long)TargetTypes.Domain || lNodeTag == (long)TargetTypes.Workgroup)
				{
					ParentNode = e.TreeNode;	// recheck
				}	
				else
				{
					ParentNode = e.TreeNode.Parent;	// recheck
				}
				// Traces: checking "pc01" under an unchecked "corp" makes "corp" Indeterminate.
				// Unchecking the last checked child of an Indeterminate "corp" makes it Unchecked.
				// Clearing "corp" itself while a child is still checked puts "corp" back to
				// Checked.
				if(ParentNode.CheckedState != CheckState.Checked)
				{
					bool bAChildIsChecked = false;
					foreach(UltraTreeNode TreeNode in ParentNode.Nodes)
					{
						if(TreeNode.CheckedState == CheckState.Checked)
						{
							bAChildIsChecked = true;
							break;
						}
					}
					if(bAChildIsChecked == true && ParentNode.CheckedState == CheckState.Unchecked)
					{
						if(ParentNode == e.TreeNode)
						{
							ParentNode.CheckedState = CheckState.Checked;
						}
						else
						{
							ParentNode.CheckedState = CheckState.Indeterminate;
						}
					}
					else if(bAChildIsChecked == false && ParentNode.CheckedState == CheckState.Indeterminate)
					{
						ParentNode.CheckedState = CheckState.Unchecked;
					}
				}
				// ParentNode = IPAddress or Host so subnodes will be a subnet or host
				if( (lNodeTag == (long)TargetTypes.Domain || lNodeTag == (long)TargetTypes.Workgroup) )
				{
					// A fully checked domain is collapsed, because Apply sends the domain alone
					// and ignores its children.
					if(ParentNode.CheckedState == CheckState.Checked)
					{
						ParentNode.CollapseAll();
					}
				}
			}
			catch(Exception oErr)
			{
			    System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, oErr);
			}
			finally
			{
				m_bIgnoreTreeCheck = false;
			}
		}
		private void timeScheduled_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			// Editing the time also selects the "scheduled" option.
			this.optSchedule.CheckedIndex = 1;
		}

		private void cboGroup_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			// Picking a group also switches the target mode to GROUP.
			this.optTargets.CheckedIndex = 0;
		}

		private void optTargets_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			if(this.optTargets.CheckedIndex == 0)
			{
				this.treeTargets.Enabled = false;
				this.cboGroup.Enabled = true;
			}
			else
			{
				this.treeTargets.Enabled = true;
				this.cboGroup.Enabled = false;
			}
		}
		private void timeScheduled_Validated(object sender, System.EventArgs e)
		{
			// The old error is cleared first, so a corrected value no longer blocks Apply.
			SetError(this.timeScheduled, "");
			// Updated 20040120
			if(this.timeScheduled.DateTime < DateTime.Now.AddMinutes(-5))
			{
				SetError(this.timeScheduled, "Cannot schedule a scan earlier than current time");
				this.timeScheduled.DateTime = DateTime.Now; 
				this.timeScheduled.Focus();
			}
		}
		/// <summary>
		/// Shows the message both next to the control and on the status bar. An empty message
		/// clears both.
		/// </summary>
		private void SetError(Control Ctrl, string Message)
		{
			try
			{
				errorProvider1.SetError(Ctrl, Message);
				this.m_frmMain.SetStatusBarText(Message);
			}
			catch(Exception err)
			{
			    System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, err);
			}
		}

		private void cboTemplate_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		private void cboRecurrence_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		private void optSchedule_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			if(this.optSchedule.CheckedIndex == 0)
			{
				// With "run now" selected, the time editor is disabled, since Apply ignores its
				// value.
				this.timeScheduled.Enabled = false;
			}
			else
			{ 
				this.timeScheduled.Enabled = true;
			}
		}



		#endregion

		#region Overrides
		/// <summary>
		/// Is the page currently in edit mode with unapplied changes
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			// The visibility of lblNotSaved is the only unsaved-changes flag: the edit handlers
			// set it, and loading and successful saves clear it.
			return this.lblNotSaved.Visible;
		}

		internal override void BeforeDisplay()
		{
		}
		#endregion

		
		private void picRefreshComputers_Click(object sender, EventArgs e)
		{
			// Rebuilding the tree discards the current check states, which are not restored here.
			LoadComputers();
		}
	}
}
