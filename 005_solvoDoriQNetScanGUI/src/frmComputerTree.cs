/*
 * Lets the user choose which computers from one scan go into a report. On load, the scan's
 * computer rows are read from the database and grouped into a two-level tree: one tri-state node
 * per domain, each holding checkbox nodes keyed by the computer's numeric ID. The check handler
 * keeps each domain's state in line with its computers and uses a flag to ignore the events its
 * own changes raise. The View button turns the checked states into a list of IDs and passes it to
 * Reports.ShowScanResults, with the scan ID, the software option and the stored form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Summary description for frmComputerTree.
	/// </summary>
	public class frmComputerTree : System.Windows.Forms.Form
	{
		private Infragistics.Win.UltraWinTree.UltraTree treeTargets;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.Misc.UltraButton btnFinish;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkIncludeSoftware;
		private Infragistics.Win.Misc.UltraLabel lblInfo;
		private Infragistics.Win.Misc.UltraLabel lblStartTime;
		private Infragistics.Win.Misc.UltraLabel lblType;
		private Infragistics.Win.Misc.UltraLabel lblTarget;
		private Infragistics.Win.Misc.UltraLabel lblTemplate;
		private Infragistics.Win.Misc.UltraLabel lblStatus;
		/// <summary>
		/// ID of the scan being listed, used both for the database query and for the report call.
		/// </summary>
		private long _scanID = 0;
		/// <summary>
		/// Set while treeTargets_AfterCheck runs, so that its own CheckedState changes, which raise
		/// AfterCheck again, return at once instead of recursing.
		/// </summary>
		private bool _ignoreChecks = false;
		/// <summary>
		/// Stored only to be passed on to Reports.ShowScanResults.
		/// </summary>
		private System.Windows.Forms.Form _owner = null;
		private System.ComponentModel.Container components = null;

		public frmComputerTree(long ScanID, string DateTime, string Target, string ScanType, string Status, string Template, System.Windows.Forms.Form Owner)
		{			
			_scanID = ScanID;
			_owner = Owner;
			InitializeComponent();
			// The labels hold designer captions such as "Start Time :", so the values are appended
			// after InitializeComponent. If they were set before it, they would be overwritten.
			lblStartTime.Text += " " + DateTime;
			lblTarget.Text += " " + Target;
			lblType.Text += " " + ScanType;
			lblStatus.Text += " " + Status;
			lblTemplate.Text += " " + Template;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmComputerTree));
            this.treeTargets = new Infragistics.Win.UltraWinTree.UltraTree();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.btnFinish = new Infragistics.Win.Misc.UltraButton();
            this.chkIncludeSoftware = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.lblInfo = new Infragistics.Win.Misc.UltraLabel();
            this.lblStartTime = new Infragistics.Win.Misc.UltraLabel();
            this.lblType = new Infragistics.Win.Misc.UltraLabel();
            this.lblTarget = new Infragistics.Win.Misc.UltraLabel();
            this.lblTemplate = new Infragistics.Win.Misc.UltraLabel();
            this.lblStatus = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).BeginInit();
            this.SuspendLayout();
            // 
            // treeTargets
            // 
            this.treeTargets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeTargets.FullRowSelect = true;
            this.treeTargets.Location = new System.Drawing.Point(184, 80);
            this.treeTargets.Name = "treeTargets";
            this.treeTargets.Size = new System.Drawing.Size(248, 312);
            this.treeTargets.TabIndex = 5;
            this.treeTargets.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeTargets_AfterCheck);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(264, 400);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 10;
            this.btnApply.Text = "View";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.Location = new System.Drawing.Point(352, 400);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.TabIndex = 11;
            this.btnFinish.Text = "Cancel";
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // chkIncludeSoftware
            // 
            this.chkIncludeSoftware.Location = new System.Drawing.Point(16, 408);
            this.chkIncludeSoftware.Name = "chkIncludeSoftware";
            this.chkIncludeSoftware.Size = new System.Drawing.Size(232, 20);
            this.chkIncludeSoftware.TabIndex = 12;
            this.chkIncludeSoftware.Text = "Include software results";
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(16, 80);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(160, 48);
            this.lblInfo.TabIndex = 13;
            this.lblInfo.Text = "Please select the machines you wish to include in this report :";
            // 
            // lblStartTime
            // 
            this.lblStartTime.Location = new System.Drawing.Point(16, 8);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(216, 24);
            this.lblStartTime.TabIndex = 14;
            this.lblStartTime.Text = "Start Time :";
            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(256, 8);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(176, 24);
            this.lblType.TabIndex = 15;
            this.lblType.Text = "Type :";
            // 
            // lblTarget
            // 
            this.lblTarget.Location = new System.Drawing.Point(16, 32);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(232, 24);
            this.lblTarget.TabIndex = 16;
            this.lblTarget.Text = "Target :";
            // 
            // lblTemplate
            // 
            this.lblTemplate.Location = new System.Drawing.Point(256, 32);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(176, 24);
            this.lblTemplate.TabIndex = 17;
            this.lblTemplate.Text = "Template :";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(16, 56);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(232, 24);
            this.lblStatus.TabIndex = 18;
            this.lblStatus.Text = "Status :";
            // 
            // frmComputerTree
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.ClientSize = new System.Drawing.Size(450, 440);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.lblTarget);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.chkIncludeSoftware);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.treeTargets);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmComputerTree";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report content selection";
            this.Load += new System.EventHandler(this.frmComputerTree_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeTargets)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void frmComputerTree_Load(object sender, System.EventArgs e)
		{
			LoadComputers();
		}
		/// <summary>
		/// Load list of computers from database
		/// </summary>
		private void LoadComputers()
		{
			treeTargets.Nodes.Clear();
			Infragistics.Win.UltraWinTree.UltraTreeNode DomainNode = null;
			DataSet ds = MainApp.Database.frmComputerTree_Machines(_scanID);
			// Only the "Computers" table is read below, and a null set or one with no tables
			// leaves the tree empty.
			if((ds == null) || (ds.Tables.Count == 0))
			{
				// There are no results, should not happen
				return;
			}
			int iID;
			string strTarget;
			int iSlash;
			string strDomain;
			string strComputer;
			Infragistics.Win.UltraWinTree.UltraTreeNode newNode;
			foreach(DataRow dr in ds.Tables["Computers"].Rows)
			{						
				iID = Convert.ToInt32(dr["ID"]);
				strTarget = Convert.ToString(dr["Target"]);
				// Check if the domain part exists in the tree and add the node
				iSlash = strTarget.IndexOf("\\");
				strDomain = strTarget.Substring(0,iSlash).ToLower();
				strComputer = strTarget.Substring(iSlash+1).ToLower();
				// For performance reasons check if the last saved node refers to the same domain
				if(treeTargets.Nodes.Exists(strDomain))
				{
					DomainNode = treeTargets.Nodes[strDomain];
				}
				if(DomainNode == null || !DomainNode.Key.Equals(strDomain))
				{
					// The last saved node doesn't refer to the same domain
					DomainNode = treeTargets.Nodes.Add(strDomain,strDomain);
					// Tri-state lets the domain show Indeterminate when only some of its computers
					// are checked.
					DomainNode.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
				}
				// Add computer to domain node
				newNode = DomainNode.Nodes.Add(iID.ToString(),strComputer);
				newNode.Override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
			}
			treeTargets.ExpandAll();
		}

		private void treeTargets_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			if(_ignoreChecks)
			{
				return;
			}
			_ignoreChecks = true;
			try
			{
				Infragistics.Win.UltraWinTree.UltraTreeNode currentDomain;
				// A domain node is only created together with a child, so a node with children is
				// a domain and a leaf is a computer.
				if(e.TreeNode.HasNodes)
				{
					// it is a domain node
					currentDomain = e.TreeNode;
				}
				else
				{
					// it is a computer node
					currentDomain = e.TreeNode.Parent;
				}
				// While a domain is Checked, changes to its computers leave it as it is.
				if(currentDomain.CheckedState != CheckState.Checked)
				{
					// Update the status of the domain node (Checked, Unchecked or Indeterminate)
					bool blnCheck = false;
					// Example: with computers a and b unchecked, checking a finds a checked child
					// while the domain is Unchecked, and the domain becomes Indeterminate.
					// Unchecking a again finds no checked child and sets it back to Unchecked.
					foreach(Infragistics.Win.UltraWinTree.UltraTreeNode tn in currentDomain.Nodes)
					{
						if(tn.CheckedState == CheckState.Checked)
						{
							blnCheck = true;
							break;
						}
					}
					if(blnCheck && currentDomain.CheckedState == CheckState.Unchecked)
					{
						// Checking the domain itself makes it Checked rather than partial.
						if(currentDomain == e.TreeNode)
						{
							currentDomain.CheckedState = CheckState.Checked;
						}
						else
						{
							currentDomain.CheckedState = CheckState.Indeterminate;
						}
					}
					else if(!blnCheck && currentDomain.CheckedState == CheckState.Indeterminate)
					{
						currentDomain.CheckedState = CheckState.Unchecked;
					}				
				}
				if(e.TreeNode.HasNodes && currentDomain.CheckedState == CheckState.Checked)
				{
					// collapse the domain when all its computers are selected
					currentDomain.CollapseAll();
				}
			}
			catch(Exception ex)
			{
				// Errors are only traced, and the finally block still clears the flag so later
				// checks are handled.
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
			finally
			{
				_ignoreChecks = false;
			}
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// Construct list of server IDs for the report to be built
			ArrayList Servers = new ArrayList();
			// A Checked domain adds every one of its computers whatever their own states, an
			// Indeterminate one adds only its checked computers, and Unchecked domains are
			// skipped.
			foreach(Infragistics.Win.UltraWinTree.UltraTreeNode tn in treeTargets.Nodes)
			{
				if(tn.CheckedState != CheckState.Unchecked)
				{
					if(tn.CheckedState == CheckState.Checked)
					{
						// Get all the computers of this domain
						foreach(Infragistics.Win.UltraWinTree.UltraTreeNode tnChild in tn.Nodes)
						{
							Servers.Add(Convert.ToInt64(tnChild.Key));
						}
					}
					else
					{
						// Get the checked computers of this domain
						foreach(Infragistics.Win.UltraWinTree.UltraTreeNode tnChild in tn.Nodes)
						{
							if(tnChild.CheckedState == CheckState.Checked)
							{
								Servers.Add(Convert.ToInt64(tnChild.Key));
							}
						}
					}
				}
			}
			// An empty selection shows a message and leaves the form open for another choice.
			if(Servers.Count < 1)
			{
				iQMessageBox.Show("Please select at least one computer to be included in this report","No Computers Selected",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}			
			// The form is not closed here, so the user can change the selection and view again.
			Reports.ShowScanResults(_scanID,Servers,chkIncludeSoftware.Checked,_owner);
		}

		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			// The button labelled Cancel closes the form without building a report.
			Close();
		}

	}
}
