/*
 * Provides the file-scan setup page, where the user picks a server, a scan template, target groups
 * and individual computers, a start time and a recurrence, then saves the scan. Reload pulls
 * servers, templates, groups and machines from the inherited m_db through frmProgress background
 * calls and rebuilds every control; the Reset button simply calls it again. treeTargets shows
 * domains and workgroups as tri-state parents with their computers beneath. treeTargets_AfterCheck
 * and the shared BeforeSelect handler keep each parent's state in step with its children.
 * btnSave_Click turns the checked nodes into ScanMember entries, builds a Scan, saves it through
 * m_db and switches to the Results page.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

using solvoDor.iQNetScan.GUI;
using solvoDor.iQFileScan.DataClasses;
using iQMessageBox = solvoDor.iQNetScan.iQMessageBox;

using iQNetScan.DAL;

#endregion

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// Summary description for ucSetupScan.
	/// </summary>
	internal class ucSetupScan : FileScanPage
	{
		#region Variables
		/// <summary>
		/// Target type IDs compared with Machine.TargetTypeID and stored in node Tags. Tags set
		/// from these constants are boxed longs, which is what the (long) casts on Tag in
		/// treeTargets_AfterCheck and btnSave_Click unbox.
		/// </summary>
		private const long TARGET_DOMAIN = 2;
		private const long TARGET_DOMAIN_PC = 3;
		private const long TARGET_WORKGROUP = 4;
		private const long TARGET_WORKGROUP_PC = 5;
		private const long TARGET_GROUP = 9;

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplateName;
		private Infragistics.Win.UltraWinTree.UltraTree treeTargets;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboRecurrence;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor timeScheduled;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optSchedule;
		private Infragistics.Win.Misc.UltraButton btnSave;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private System.Windows.Forms.Label label4;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.UltraWinTree.UltraTree clbGroups;
		private Infragistics.Win.Misc.UltraLabel lblNoGroups;
		/// <summary>
		/// Re-entry guard: treeTargets_AfterCheck changes a parent's CheckedState, which raises
		/// AfterCheck again; while the flag is set, those nested events return at once.
		/// </summary>
		private bool m_bIgnoreTreeCheck;
		/// <summary>
		/// Maps template id (long) to ScanTemplate; filled by Reload and looked up in btnSave_Click
		/// through the template combo's DataValue.
		/// </summary>
		private Hashtable m_hashTemplates;
		private System.Windows.Forms.Label label5;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboServers;
		private System.Windows.Forms.Label label6;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkDeleteResults;
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Constructor and Destructor
		internal ucSetupScan(iQFileScan iqfs) : base(iqfs)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(solvoDor.iQFileScan.ucSetupScan));
			Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinTree.Override override2 = new Infragistics.Win.UltraWinTree.Override();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.cboTemplateName = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.treeTargets = new Infragistics.Win.UltraWinTree.UltraTree();
			this.cboRecurrence = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label2 = new System.Windows.Forms.Label();
			this.timeScheduled = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			this.optSchedule = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.btnSave = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.label4 = new System.Windows.Forms.Label();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.clbGroups = new Infragistics.Win.UltraWinTree.UltraTree();
			this.lblNoGroups = new Infragistics.Win.Misc.UltraLabel();
			this.label5 = new System.Windows.Forms.Label();
			this.chkDeleteResults = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.cboServers = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label6 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplateName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTargets)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optSchedule)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clbGroups)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboServers)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 19);
			this.label3.TabIndex = 48;
			this.label3.Text = "Scan Details";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			this.pictureBox2.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 24);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(607, 4);
			this.pictureBox2.TabIndex = 49;
			this.pictureBox2.TabStop = false;
			// 
			// cboTemplateName
			// 
			this.cboTemplateName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			this.cboTemplateName.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboTemplateName.Location = new System.Drawing.Point(264, 80);
			this.cboTemplateName.Name = "cboTemplateName";
			this.cboTemplateName.Size = new System.Drawing.Size(352, 21);
			this.cboTemplateName.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboTemplateName.TabIndex = 51;
			// 
			// treeTargets
			// 
			this.treeTargets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeTargets.FullRowSelect = true;
			this.treeTargets.HideSelection = false;
			this.treeTargets.Location = new System.Drawing.Point(264, 200);
			this.treeTargets.Name = "treeTargets";
			override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
			override1.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
			this.treeTargets.Override = override1;
			this.treeTargets.Size = new System.Drawing.Size(351, 144);
			this.treeTargets.TabIndex = 56;
			this.treeTargets.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.clbGroups_treeTargets_BeforeSelect);
			this.treeTargets.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeTargets_AfterCheck);
			// 
			// cboRecurrence
			// 
			this.cboRecurrence.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cboRecurrence.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			valueListItem1.DataValue = 1;
			valueListItem1.DisplayText = "None";
			valueListItem2.DataValue = 2;
			valueListItem2.DisplayText = "Daily";
			valueListItem3.DataValue = 3;
			valueListItem3.DisplayText = "Weekly";
			valueListItem4.DataValue = 4;
			valueListItem4.DisplayText = "Monthly";
			this.cboRecurrence.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					   valueListItem1,
																					   valueListItem2,
																					   valueListItem3,
																					   valueListItem4});
			this.cboRecurrence.Location = new System.Drawing.Point(264, 408);
			this.cboRecurrence.Name = "cboRecurrence";
			this.cboRecurrence.Size = new System.Drawing.Size(351, 21);
			this.cboRecurrence.TabIndex = 60;
			this.cboRecurrence.Text = "None";
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 408);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(223, 16);
			this.label2.TabIndex = 59;
			this.label2.Text = "Please select the recurrence type required :";
			// 
			// timeScheduled
			// 
			this.timeScheduled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.timeScheduled.Enabled = false;
			this.timeScheduled.Location = new System.Drawing.Point(264, 376);
			this.timeScheduled.MaskInput = "{LOC}dd/mm/yyyy hh:mm:ss tt";
			this.timeScheduled.Name = "timeScheduled";
			this.timeScheduled.Size = new System.Drawing.Size(351, 21);
			this.timeScheduled.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			this.timeScheduled.TabIndex = 58;
			// 
			// optSchedule
			// 
			this.optSchedule.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.optSchedule.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.optSchedule.ItemAppearance = appearance10;
			valueListItem7.DataValue = "NOW";
			valueListItem7.DisplayText = "The scan should be run immediately";
			valueListItem8.DataValue = "SCHEDULED";
			valueListItem8.DisplayText = "The scan should run at the following time :";
			this.optSchedule.Items.AddRange(new Infragistics.Win.ValueListItem[] {
																					 valueListItem7,
																					 valueListItem8});
			this.optSchedule.ItemSpacingVertical = 10;
			this.optSchedule.Location = new System.Drawing.Point(16, 352);
			this.optSchedule.Name = "optSchedule";
			this.optSchedule.Size = new System.Drawing.Size(280, 52);
			this.optSchedule.TabIndex = 57;
			this.optSchedule.TextIndentation = 2;
			this.optSchedule.ValueChanged += new System.EventHandler(this.optSchedule_ValueChanged);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnSave.Location = new System.Drawing.Point(536, 440);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 61;
			this.btnSave.Text = "Apply";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnReset.Location = new System.Drawing.Point(456, 440);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 61;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(32, 144);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(224, 32);
			this.label4.TabIndex = 62;
			this.label4.Text = "Select group(s) to scan:";
			// 
			// ultraLabel1
			// 
			this.ultraLabel1.Location = new System.Drawing.Point(32, 200);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(216, 32);
			this.ultraLabel1.TabIndex = 64;
			this.ultraLabel1.Text = "Select additional target(s) to scan:";
			// 
			// clbGroups
			// 
			this.clbGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.clbGroups.FullRowSelect = true;
			this.clbGroups.HideSelection = false;
			this.clbGroups.Location = new System.Drawing.Point(264, 136);
			this.clbGroups.Name = "clbGroups";
			override2.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
			override2.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
			this.clbGroups.Override = override2;
			this.clbGroups.ShowRootLines = false;
			this.clbGroups.Size = new System.Drawing.Size(351, 56);
			this.clbGroups.TabIndex = 65;
			this.clbGroups.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.clbGroups_treeTargets_BeforeSelect);
			// 
			// lblNoGroups
			// 
			this.lblNoGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			appearance12.BackColor = System.Drawing.SystemColors.Window;
			appearance12.TextHAlign = Infragistics.Win.HAlign.Center;
			appearance12.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.lblNoGroups.Appearance = appearance12;
			this.lblNoGroups.Location = new System.Drawing.Point(272, 144);
			this.lblNoGroups.Name = "lblNoGroups";
			this.lblNoGroups.Size = new System.Drawing.Size(336, 40);
			this.lblNoGroups.TabIndex = 66;
			this.lblNoGroups.Text = "No groups have been set up.  This can be done under\r\nInventory, Target Computer Gr" +
				"oups";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(32, 80);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(224, 24);
			this.label5.TabIndex = 62;
			this.label5.Text = "Select scan template:";
			// 
			// chkDeleteResults
			// 
			this.chkDeleteResults.Location = new System.Drawing.Point(264, 104);
			this.chkDeleteResults.Name = "chkDeleteResults";
			this.chkDeleteResults.Size = new System.Drawing.Size(248, 16);
			this.chkDeleteResults.TabIndex = 67;
			this.chkDeleteResults.Text = "Automatically delete any files that are found";
			this.chkDeleteResults.CheckedChanged += new System.EventHandler(this.chkDeleteResults_CheckedChanged);
			// 
			// cboServers
			// 
			this.cboServers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cboServers.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboServers.Location = new System.Drawing.Point(264, 48);
			this.cboServers.Name = "cboServers";
			this.cboServers.Size = new System.Drawing.Size(352, 21);
			this.cboServers.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboServers.TabIndex = 68;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(32, 48);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(224, 24);
			this.label6.TabIndex = 69;
			this.label6.Text = "Please select the server to run this scan:";
			// 
			// ucSetupScan
			// 
			this.Controls.Add(this.label6);
			this.Controls.Add(this.cboServers);
			this.Controls.Add(this.chkDeleteResults);
			this.Controls.Add(this.lblNoGroups);
			this.Controls.Add(this.clbGroups);
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.cboRecurrence);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.timeScheduled);
			this.Controls.Add(this.optSchedule);
			this.Controls.Add(this.treeTargets);
			this.Controls.Add(this.cboTemplateName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.label5);
			this.Name = "ucSetupScan";
			this.Size = new System.Drawing.Size(639, 476);
			((System.ComponentModel.ISupportInitialize)(this.cboTemplateName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeTargets)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboRecurrence)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeScheduled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optSchedule)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clbGroups)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboServers)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Events

		private void optSchedule_ValueChanged(object sender, System.EventArgs e)
		{
			// CheckedIndex is -1 when no option is chosen, so CheckedItem is only read once an
			// item exists; only the "SCHEDULED" choice enables the time and recurrence editors.
			if (optSchedule.CheckedIndex != -1 && ((string)optSchedule.CheckedItem.DataValue).Equals("SCHEDULED"))
			{
				timeScheduled.Enabled = true;
				cboRecurrence.Enabled = true;
			}
			else
			{
				timeScheduled.Enabled = false;
				cboRecurrence.Enabled = false;
			}
		}
		private void treeTargets_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			if (m_bIgnoreTreeCheck) return;

			m_bIgnoreTreeCheck = true;

			try 
			{
				// Every treeTargets node must carry a long Tag, or this cast throws and the catch
				// below only traces the error.
				long nType = ((long)e.TreeNode.Tag);
				

				// The parent is the clicked node for a domain or workgroup (tags 2 and 4) and the
				// clicked node's Parent for a computer.
				UltraTreeNode treeParent;
				if (nType == TARGET_DOMAIN || 
					nType == TARGET_WORKGROUP)
				{
					treeParent = e.TreeNode;
				}
				else
				{
					treeParent = e.TreeNode.Parent;
				}
		

				// A fully Checked parent is left alone, because btnSave_Click saves it as a whole
				// and ignores its children's states.
				if (treeParent.CheckedState != CheckState.Checked)
				{
					bool bChecked = false;
					foreach (UltraTreeNode child in treeParent.Nodes)
					{
						if (child.CheckedState == CheckState.Checked)
						{
							bChecked = true;

							break;
						}
					}

					// Example: "corp" is Unchecked and the user checks "pc1" beneath it; the scan
					// finds a checked child, so "corp" becomes Indeterminate. Unchecking "pc1"
					// again leaves no checked child, and the Indeterminate parent drops back to
					// Unchecked.
					if (bChecked && treeParent.CheckedState == CheckState.Unchecked)
					{
						if (treeParent == e.TreeNode)
						{
							treeParent.CheckedState = CheckState.Checked;
						}
						else
						{
							treeParent.CheckedState = CheckState.Indeterminate;
						}
					}
					else if (!bChecked && treeParent.CheckedState == CheckState.Indeterminate)
					{
						treeParent.CheckedState = CheckState.Unchecked;
					}

				}


				if (nType == TARGET_DOMAIN || 
					nType == TARGET_WORKGROUP)
				{
					if (treeParent.CheckedState == CheckState.Checked)
					{
						// A fully checked domain or workgroup is collapsed, since its children no
						// longer affect what is saved.
						treeParent.CollapseAll();
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(iQFileScan.LogTrace.TraceError, ex);
			}
			finally
			{
				// Cleared in finally so the handler still responds to later checks after an
				// exception.
				m_bIgnoreTreeCheck= false;
			}
		}
		#endregion

		#region Data Handling
		/// <summary>
		/// These loaders run as frmProgress.LoadingCallback delegates in Reload, which casts each
		/// returned object to a Hashtable.
		/// </summary>
		private object GetScanTemplates()
		{
			return m_db.GetScanTemplates();		                                                                                                                     
		}
		private object GetGroups()
		{
			return m_db.GetGroups();
		}
		private object GetMachines()
		{
			return m_db.GetMachines();
		}
		private object GetServers()
		{
			return m_db.GetServers();
		}
		#endregion

		#region Internal Methods
		internal override void Reload()
		{
			// Without default credentials nothing is loaded: the user is sent to the credentials
			// page and the controls keep whatever the last load put in them.
			if (!m_db.HasDefaultCredentials())
			{
				iQMessageBox.Show(iQNetScanApplicationPluginBase.MainForm, 
								  "Default credentials must be applied before performing a scan", 
								  "No default credentials",
								  MessageBoxButtons.OK, MessageBoxIcon.Information);

				((ShowForms)iQNetScanApplicationPluginBase.MainForm).ShowContent("Configuration:Credentials");

				return;
			}

			// Keyed by server name; the key becomes the item's DataValue, which btnSave_Click
			// reads back as the server name, and the hashtable value becomes the display text.
			Hashtable hashServers = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Scan Templates", new frmProgress.LoadingCallback(GetServers));

			cboServers.Items.Clear();

			foreach (string serverName in hashServers.Keys)
			{
				cboServers.Items.Add(serverName, (string)hashServers[serverName]);
			}

			// Apply is enabled only when at least one server exists; otherwise the user is sent to
			// the site page and the rest of the load is skipped.
			if (hashServers.Count > 0)
			{
				cboServers.SelectedIndex = 0;
				btnSave.Enabled = true;
			}
			else
			{
				btnSave.Enabled = false;
				iQMessageBox.Show("You must associate a server with the current site, before performing a scan.", 
					"No servers available", MessageBoxButtons.OK, MessageBoxIcon.Information);

				((ShowForms)iQNetScanApplicationPluginBase.MainForm).ShowContent("Sites:Site");

				return;
			}
			
			m_hashTemplates = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Scan Templates", new frmProgress.LoadingCallback(GetScanTemplates));
			
			cboTemplateName.Clear();
			cboTemplateName.Items.Clear();

			foreach (long id in m_hashTemplates.Keys)
			{
				// The template id becomes the DataValue, so btnSave_Click can fetch the
				// ScanTemplate from m_hashTemplates by the selected item.
				cboTemplateName.Items.Add(id, ((ScanTemplate)m_hashTemplates[id]).Name);
			}

			Hashtable hashGroups = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Groups", new frmProgress.LoadingCallback(GetGroups));

			clbGroups.Nodes.Clear();

			foreach (solvoDor.iQNetScan.Group group in hashGroups.Values)
			{
				// The node key is the group ID as a string, which btnSave_Click saves as the
				// Target of a TARGET_GROUP member.
				clbGroups.Nodes.Add(Convert.ToString(group.ID), group.Name);
			}

			// lblNoGroups sits over the groups tree and is shown only when there are no groups.
			if (hashGroups.Count > 0)
			{
				lblNoGroups.Visible = false;
			}
			else
			{
				lblNoGroups.Visible = true;
			}
			treeTargets.Nodes.Clear();

			Hashtable hashTargets = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Computer List", new frmProgress.LoadingCallback(GetMachines));
			
			// Kept across iterations, so a computer can reuse the parent found or created for the
			// previous entry.
			UltraTreeNode treeParent = null;

			foreach (solvoDor.iQNetScan.Machine target in hashTargets.Values)
			{
				if (target.TargetTypeID == TARGET_DOMAIN ||
					target.TargetTypeID == TARGET_WORKGROUP)
				{
					string strMachine = target.Target.ToLower();

					// Keys are lower-cased, so "CORP" and "corp" share one node; if computers
					// created the node first, this only resets its Tag and style.
					treeParent = treeTargets.Nodes.Exists(strMachine) ? treeTargets.Nodes[strMachine] : treeTargets.Nodes.Add(strMachine, strMachine);

					treeParent.Tag = target.TargetTypeID;
					treeParent.Override.NodeStyle = NodeStyle.CheckBoxTriState;
				}
				else if (target.TargetTypeID == TARGET_DOMAIN_PC || 
							target.TargetTypeID == TARGET_WORKGROUP_PC)
				{
					// Computer targets take the form "parent\child", for example "corp\pc1". The
					// part before the first backslash becomes the parent node.
					int nIndex = target.Target.IndexOf(@"\");
					string strParent = target.Target.Substring(0, nIndex).ToLower();
					string strChild = target.Target.Substring(nIndex + 1).ToLower();

					if (treeTargets.Nodes.Exists(strParent))
					{
						treeParent = treeTargets.Nodes[strParent];
					}

					// Adds a parent only when none exists yet. Example: for "corp\pc1" with no
					// "corp" node, treeParent is still null or keyed to another name, so "corp" is
					// added.
					if (treeParent == null || treeParent.Key.Equals(strParent) == false)
					{
						treeParent = treeTargets.Nodes.Add(strParent, strParent);

						// A domain computer hangs under its domain and a workgroup computer under its
						// workgroup. The parent's tag is what btnSave_Click saves for a fully
						// checked parent.
						if (target.TargetTypeID == TARGET_DOMAIN_PC)
						{
							treeParent.Tag = TARGET_DOMAIN;
						}
						else
						{
							treeParent.Tag = TARGET_WORKGROUP;
						}

						treeParent.Override.NodeStyle = NodeStyle.CheckBoxTriState;
					}

					// The key is the whole lower-cased "corp\pc1", which stays unique across
					// parents and is what btnSave_Click saves as the Target; only "pc1" is
					// displayed.
					UltraTreeNode treeChild = treeParent.Nodes.Add(target.Target.ToLower(), strChild);

					treeChild.Tag = target.TargetTypeID;
					treeChild.Override.NodeStyle = NodeStyle.CheckBox;
				}
			}

			treeTargets.ExpandAll();
			
			optSchedule.CheckedIndex = 0;
			if (cboTemplateName.Items.Count > 0)
			{
				cboTemplateName.SelectedIndex = 0;
			}

			timeScheduled.Enabled = false;
			// MinDate is midnight today, so no earlier day can be picked; the value starts at the
			// current time.
			timeScheduled.MinDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			timeScheduled.DateTime = DateTime.Now;

			cboRecurrence.SelectedIndex = 0;
			cboRecurrence.Enabled = false;

			chkDeleteResults.Checked = false;

			// With no templates the page is hidden while the message shows, then the Template page
			// is displayed so one can be created.
			if (m_hashTemplates == null || m_hashTemplates.Count == 0)
			{
				// Need to create a template
				Visible = false;

				iQMessageBox.Show(iQNetScanApplicationPluginBase.MainForm, "No Templates have been created\nYou must create a " +
					"template before a scan can be created", "No Template", MessageBoxButtons.OK, MessageBoxIcon.Information);

				Visible = true;

				m_fs.Display("Template");
			}
		}
		#endregion

		#region -===[ ADDITIONAL GENERATED CODE ]===-

		/// <summary>
		/// Shared by both trees: a click on a row toggles its check instead of selecting it, and
		/// the selection is cancelled. A Checked tri-state node becomes Indeterminate, a Checked
		/// plain node becomes Unchecked, and any other state becomes Checked. In treeTargets the
		/// change raises AfterCheck as well.
		/// </summary>
		private void clbGroups_treeTargets_BeforeSelect(object sender, Infragistics.Win.UltraWinTree.BeforeSelectEventArgs e)
		{
			if (e.NewSelections[0].CheckedState == CheckState.Checked)
			{
				if (e.NewSelections[0].Override.NodeStyle == NodeStyle.CheckBoxTriState)
				{
					e.NewSelections[0].CheckedState = CheckState.Indeterminate;
				}
				else
				{
					e.NewSelections[0].CheckedState = CheckState.Unchecked;
				}
			}
			else
			{
				e.NewSelections[0].CheckedState = CheckState.Checked;
			}
			e.Cancel = true;
		}
		#endregion

		#region -===[ CODE ]===-
		private void chkDeleteResults_CheckedChanged(object sender, System.EventArgs e)
		{
			// Answering No clears the box; that raises this handler again, but with Checked false
			// it asks nothing.
			if (chkDeleteResults.Checked && (DialogResult.No == iQMessageBox.Show(this, "This will delete any files that are found by this scan without warning.\nAre you absolutely sure you want to do this?", 
				"Delete without warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)))
			{
				chkDeleteResults.Checked = false;
			}
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			Reload();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			ArrayList arrTargets = new ArrayList();

			// Each checked group becomes a TARGET_GROUP member whose Target is the group ID key.
			foreach (UltraTreeNode node in clbGroups.Nodes)
			{
				if (node.CheckedState == CheckState.Checked)
				{
					solvoDor.iQNetScan.ScanMember member = new solvoDor.iQNetScan.ScanMember();

					member.TargetTypeID = TARGET_GROUP;
					member.Target = node.Key;

					arrTargets.Add(member);
				}
			}
			// A Checked domain or workgroup is saved as one member with its own Tag; for an
			// Indeterminate one only its checked computers are saved. Example: "corp"
			// Indeterminate with only "pc2" checked yields one member, type 3, Target "corp\pc2".
			foreach (UltraTreeNode node in treeTargets.Nodes)
			{
				if (node.CheckedState == CheckState.Checked)
				{
					solvoDor.iQNetScan.ScanMember member = new solvoDor.iQNetScan.ScanMember();

					member.TargetTypeID = (long)node.Tag;
					member.Target = node.Key;

					arrTargets.Add(member);
				}
				else if (node.CheckedState == CheckState.Indeterminate)
				{
					foreach (UltraTreeNode child in node.Nodes)
					{
						if (child.CheckedState == CheckState.Checked)
						{
							solvoDor.iQNetScan.ScanMember member = new solvoDor.iQNetScan.ScanMember();

							member.TargetTypeID = (long)child.Tag;
							member.Target = child.Key;

							arrTargets.Add(member);
						}
					}
				}
			}
			
			if (arrTargets.Count == 0)
			{
				iQMessageBox.Show("Please select either groups or machines to scan", "Nothing to scan", MessageBoxButtons.OK, MessageBoxIcon.Information);

				return;
			}

			iQDatabase.Recurrence recurrence = (iQDatabase.Recurrence)cboRecurrence.SelectedItem.DataValue;

			if (optSchedule.CheckedIndex == -1)
			{
				iQMessageBox.Show("Please select when you would like the scan to start", "Unknown scan start time", MessageBoxButtons.OK, MessageBoxIcon.Information);

				optSchedule.Focus();

				return;
			}

			DateTime dtScheduled;

			// "NOW" takes the current time; otherwise the editor must hold a valid date.
			if (((string)optSchedule.CheckedItem.DataValue).Equals("NOW"))
			{
				dtScheduled = DateTime.Now;
			}
			else
			{
				if (!timeScheduled.IsDateValid || timeScheduled.Value == null)
				{
					iQMessageBox.Show("Please select a valid time for the scan to start", "Unknown scan start time", MessageBoxButtons.OK, MessageBoxIcon.Information);

					timeScheduled.Focus();

					return;
				}

				dtScheduled = (DateTime)timeScheduled.Value;
			}

			string strServerName = (string)cboServers.SelectedItem.DataValue;

			// The template is found by the selected item's id key; after saving, the Results page
			// is shown.
			ScanTemplate template = (ScanTemplate)m_hashTemplates[cboTemplateName.SelectedItem.DataValue];
			Scan scan = new Scan(iQFileScan.SiteID, strServerName, dtScheduled, arrTargets, recurrence, template, chkDeleteResults.Checked);

			m_db.SaveScan(scan);

			iQMessageBox.Show("Scan Saved Successfully", "Scan Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);

			m_fs.Display("Results");
		}
		#endregion
	}
}
