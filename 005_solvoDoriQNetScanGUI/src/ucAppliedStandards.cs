/*
 * Lets the user pick a computer group, choose which software standards apply to it, set their
 * priority order and save the result. RefreshDetails loads the groups into the combo and the
 * standards into the left tree. Selecting a group then moves that group's saved standards into the
 * right tree. Each arrow button moves nodes between the trees or up and down the right tree,
 * enables Apply and locks the combo so the group cannot change while edits are pending. Apply
 * stores the right tree's order as numbered priorities.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using solvoDor.Collections;
using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Page for applying software standards to computer groups.
	/// </summary>
	public class ucAppliedStandards : NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboSelect;
		private System.Windows.Forms.Label lblNotSaved;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;

		/// <summary>
		/// Main form used as the message box owner, for status bar text and to report saved
		/// changes.
		/// </summary>
		private frmMain m_frmMain = null;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Panel panMain;
		private System.Windows.Forms.Panel panMiddle;
		private System.Windows.Forms.Panel panLeft;
		private System.Windows.Forms.Label lblLeft;
		private Infragistics.Win.UltraWinTree.UltraTree treeStandards;
		private System.Windows.Forms.Panel panRight;
		private Infragistics.Win.UltraWinTree.UltraTree treeGroup;
		private System.Windows.Forms.Label lblRight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private solvoDor.iQNetScan.PictureButton picDown;
		private solvoDor.iQNetScan.PictureButton picUp;
		private solvoDor.iQNetScan.PictureButton picLeft;
		private solvoDor.iQNetScan.PictureButton picRight;
		/// <summary>
		/// Holds the standards only while RefreshDetails fills the left tree; it is cleared at the
		/// end of that method, so it is empty afterwards.
		/// </summary>
		private solvoDor.Collections.Hashlist m_hashStandards = null;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Records whether the page has loaded once, so BeforeDisplay loads data on first display
		/// even when no change was reported.
		/// </summary>
		private bool m_bPopulated = false;

		/// <summary>
		/// Only builds the controls; data is loaded later by BeforeDisplay.
		/// </summary>
		public ucAppliedStandards(frmMain MainForm)
		{
			InitializeComponent();

			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}


		/// <summary>
		/// Returns object so it matches the LoadingCallback delegate run by frmProgress.
		/// </summary>
		private object GetGroups()
		{
			return MainApp.Database.GetGroups();
		}


		private object GetStandards()
		{
			return MainApp.Database.GetStandards();
		}

		/// <summary>
		/// Rebuilds both lists from the database and discards any unsaved edits. The finally block
		/// turns off the unsaved state even when loading fails.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;

			try
			{
				cboSelect.Clear();
				cboSelect.Items.Clear();
				// Unlocks the combo, which the arrow buttons locked while edits were pending.
				cboSelect.Enabled = true;

				treeStandards.Nodes.Clear();
				treeGroup.Nodes.Clear();

				// The returned object is cast to Hashlist, so the callback must return that type.
				Hashlist hashGroups = (Hashlist)frmProgress.StartBackgroupProcess(this,"Building Group List",new frmProgress.LoadingCallback(GetGroups));

				foreach(Group g in hashGroups.Values)
				{
					// The combo item's data value is the group ID, which later handlers cast back
					// to long.
					cboSelect.Items.Add(g.ID,g.Name);
				}

                m_hashStandards = (Hashlist)frmProgress.StartBackgroupProcess(this,"Building standards list",new frmProgress.LoadingCallback(GetStandards));

                frmProgress.SetText("Building standards list...");
                foreach(Standard s in m_hashStandards.Values)
				{
					// Standards with ID 0 get no node, so they can never be moved into the group
					// tree or saved for a group.
					if(s.ID != 0)
					{
						UltraTreeNode node = treeStandards.Nodes.Add(s.ID.ToString(),s.Name);
						// The Tag carries the ID that btnApply_Click saves and
						// cboSelect_ValueChanged matches against.
						node.Tag = s.ID;
					}
				}

				if(cboSelect.Items.Count > 0)
					cboSelect.SelectedIndex = 0;

				hashGroups.Clear();

				m_hashStandards.Clear();
				// Resets the reported change types now that the data is current, so BeforeDisplay
				// does not reload again for them.
				m_hashChanged.Clear();

				m_bPopulated = true;
			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
			}
		}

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
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucAppliedStandards));
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.cboSelect = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.panMain = new System.Windows.Forms.Panel();
			this.panRight = new System.Windows.Forms.Panel();
			this.treeGroup = new Infragistics.Win.UltraWinTree.UltraTree();
			this.lblRight = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panLeft = new System.Windows.Forms.Panel();
			this.lblLeft = new System.Windows.Forms.Label();
			this.treeStandards = new Infragistics.Win.UltraWinTree.UltraTree();
			this.panMiddle = new System.Windows.Forms.Panel();
			this.picDown = new solvoDor.iQNetScan.PictureButton();
			this.picUp = new solvoDor.iQNetScan.PictureButton();
			this.picLeft = new solvoDor.iQNetScan.PictureButton();
			this.picRight = new solvoDor.iQNetScan.PictureButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.cboSelect)).BeginInit();
			this.panMain.SuspendLayout();
			this.panRight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeGroup)).BeginInit();
			this.panLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeStandards)).BeginInit();
			this.panMiddle.SuspendLayout();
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
			this.lblHeading.Text = "This page allows software standards to be applied to target computer groups. Thes" +
				"e standards will be monitored when the members of the group are scanned.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(127, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Applied Standards";
			// 
			// picTitle
			// 
			this.picTitle.Image = ((System.Drawing.Bitmap)(resources.GetObject("picTitle.Image")));
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picTitle.TabIndex = 5;
			this.picTitle.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox4.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(28, 72);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(512, 2);
			this.pictureBox4.TabIndex = 28;
			this.pictureBox4.TabStop = false;
			// 
			// cboSelect
			// 
			this.cboSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboSelect.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cboSelect.Location = new System.Drawing.Point(308, 84);
			this.cboSelect.Name = "cboSelect";
			this.cboSelect.Size = new System.Drawing.Size(228, 21);
			this.cboSelect.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboSelect.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cboSelect, "The target host group on which to apply standards");
			this.cboSelect.ValueChanged += new System.EventHandler(this.cboSelect_ValueChanged);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(28, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(271, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Please select the group on which to apply standards :";
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblNotSaved.AutoSize = true;
			this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(28, 492);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
			this.lblNotSaved.TabIndex = 7;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(472, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 1;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(384, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panMain.Controls.Add(this.panRight);
			this.panMain.Controls.Add(this.panLeft);
			this.panMain.Controls.Add(this.panMiddle);
			this.panMain.Location = new System.Drawing.Point(28, 176);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(512, 300);
			this.panMain.TabIndex = 6;
			this.panMain.Resize += new System.EventHandler(this.panMain_Resize);
			// 
			// panRight
			// 
			this.panRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panRight.Controls.Add(this.treeGroup);
			this.panRight.Controls.Add(this.lblRight);
			this.panRight.Controls.Add(this.label2);
			this.panRight.Location = new System.Drawing.Point(264, 0);
			this.panRight.Name = "panRight";
			this.panRight.Size = new System.Drawing.Size(252, 304);
			this.panRight.TabIndex = 2;
			// 
			// treeGroup
			// 
			this.treeGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeGroup.Location = new System.Drawing.Point(0, 32);
			this.treeGroup.Name = "treeGroup";
			this.treeGroup.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			this.treeGroup.ShowLines = false;
			this.treeGroup.ShowRootLines = false;
			this.treeGroup.Size = new System.Drawing.Size(248, 236);
			this.treeGroup.TabIndex = 0;
			this.toolTip1.SetToolTip(this.treeGroup, "Standards that have been applied to the group");
			// 
			// lblRight
			// 
			this.lblRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblRight.Location = new System.Drawing.Point(-4, 0);
			this.lblRight.Name = "lblRight";
			this.lblRight.Size = new System.Drawing.Size(252, 28);
			this.lblRight.TabIndex = 0;
			this.lblRight.Text = "Select standards from the list below and remove from the group by clicking the le" +
				"ft arrow";
			this.lblRight.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(-4, 268);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(252, 36);
			this.label2.TabIndex = 2;
			this.label2.Text = "Standards are enforced from top to bottom, click on the up or down arrows to move" +
				" a standard.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// panLeft
			// 
			this.panLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.panLeft.Controls.Add(this.lblLeft);
			this.panLeft.Controls.Add(this.treeStandards);
			this.panLeft.Location = new System.Drawing.Point(0, 0);
			this.panLeft.Name = "panLeft";
			this.panLeft.Size = new System.Drawing.Size(236, 304);
			this.panLeft.TabIndex = 0;
			// 
			// lblLeft
			// 
			this.lblLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLeft.Location = new System.Drawing.Point(0, 0);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(240, 28);
			this.lblLeft.TabIndex = 0;
			this.lblLeft.Text = "Select standards from the list below and apply to the group by clicking the right" +
				" arrow";
			this.lblLeft.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// treeStandards
			// 
			this.treeStandards.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeStandards.Location = new System.Drawing.Point(0, 32);
			this.treeStandards.Name = "treeStandards";
			this.treeStandards.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
			this.treeStandards.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			this.treeStandards.ShowLines = false;
			this.treeStandards.ShowRootLines = false;
			this.treeStandards.Size = new System.Drawing.Size(236, 236);
			this.treeStandards.TabIndex = 0;
			this.toolTip1.SetToolTip(this.treeStandards, "Available standards that have not been applied to the group");
			// 
			// panMiddle
			// 
			this.panMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.panMiddle.Controls.Add(this.picDown);
			this.panMiddle.Controls.Add(this.picUp);
			this.panMiddle.Controls.Add(this.picLeft);
			this.panMiddle.Controls.Add(this.picRight);
			this.panMiddle.Location = new System.Drawing.Point(232, 0);
			this.panMiddle.Name = "panMiddle";
			this.panMiddle.Size = new System.Drawing.Size(36, 268);
			this.panMiddle.TabIndex = 1;
			// 
			// picDown
			// 
			this.picDown.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picDown.Image = ((System.Drawing.Bitmap)(resources.GetObject("picDown.Image")));
			this.picDown.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("picDown.ImageDisabled")));
			this.picDown.ImageMouseDown = ((System.Drawing.Bitmap)(resources.GetObject("picDown.ImageMouseDown")));
			this.picDown.ImageMouseOver = ((System.Drawing.Bitmap)(resources.GetObject("picDown.ImageMouseOver")));
			this.picDown.Location = new System.Drawing.Point(5, 128);
			this.picDown.Name = "picDown";
			this.picDown.Size = new System.Drawing.Size(26, 26);
			this.picDown.TabIndex = 3;
			this.picDown.ToolTip = "Lower the priority of the selected standards";
			this.picDown.Click += new System.EventHandler(this.picDown_Click);
			// 
			// picUp
			// 
			this.picUp.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picUp.Image = ((System.Drawing.Bitmap)(resources.GetObject("picUp.Image")));
			this.picUp.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("picUp.ImageDisabled")));
			this.picUp.ImageMouseDown = ((System.Drawing.Bitmap)(resources.GetObject("picUp.ImageMouseDown")));
			this.picUp.ImageMouseOver = ((System.Drawing.Bitmap)(resources.GetObject("picUp.ImageMouseOver")));
			this.picUp.Location = new System.Drawing.Point(5, 100);
			this.picUp.Name = "picUp";
			this.picUp.Size = new System.Drawing.Size(26, 26);
			this.picUp.TabIndex = 2;
			this.picUp.ToolTip = "Raise the priority of the selected standards";
			this.picUp.Click += new System.EventHandler(this.picUp_Click);
			// 
			// picLeft
			// 
			this.picLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picLeft.Image = ((System.Drawing.Bitmap)(resources.GetObject("picLeft.Image")));
			this.picLeft.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("picLeft.ImageDisabled")));
			this.picLeft.ImageMouseDown = ((System.Drawing.Bitmap)(resources.GetObject("picLeft.ImageMouseDown")));
			this.picLeft.ImageMouseOver = ((System.Drawing.Bitmap)(resources.GetObject("picLeft.ImageMouseOver")));
			this.picLeft.Location = new System.Drawing.Point(5, 60);
			this.picLeft.Name = "picLeft";
			this.picLeft.Size = new System.Drawing.Size(26, 26);
			this.picLeft.TabIndex = 1;
			this.picLeft.ToolTip = "Remove the selected standards from the group";
			this.picLeft.Click += new System.EventHandler(this.picLeft_Click);
			// 
			// picRight
			// 
			this.picRight.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.picRight.Image = ((System.Drawing.Bitmap)(resources.GetObject("picRight.Image")));
			this.picRight.ImageDisabled = ((System.Drawing.Bitmap)(resources.GetObject("picRight.ImageDisabled")));
			this.picRight.ImageMouseDown = ((System.Drawing.Bitmap)(resources.GetObject("picRight.ImageMouseDown")));
			this.picRight.ImageMouseOver = ((System.Drawing.Bitmap)(resources.GetObject("picRight.ImageMouseOver")));
			this.picRight.Location = new System.Drawing.Point(5, 32);
			this.picRight.Name = "picRight";
			this.picRight.Size = new System.Drawing.Size(26, 26);
			this.picRight.TabIndex = 0;
			this.picRight.ToolTip = "Apply the selected standards to the group";
			this.picRight.Click += new System.EventHandler(this.picRight_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(28, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(41, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Notes :";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Location = new System.Drawing.Point(76, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(464, 56);
			this.label4.TabIndex = 5;
			this.label4.Text = "Standards are only applied when scanning groups, not when scanning individual com" +
				"puters. The default standard will be applied automatically to all groups as the" +
				" lowest priority standard.";
			// 
			// ucAppliedStandards
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panMain);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.cboSelect);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Name = "ucAppliedStandards";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.cboSelect)).EndInit();
			this.panMain.ResumeLayout(false);
			this.panRight.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeGroup)).EndInit();
			this.panLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeStandards)).EndInit();
			this.panMiddle.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Keeps the fixed-width middle panel between the two trees. Example: panMain width 512 and
		/// panMiddle at Left 232 with width 36 give panLeft width 232, panRight Left 268 and
		/// panRight width 244.
		/// </summary>
		private void panMain_Resize(object sender, System.EventArgs e)
		{
			panLeft.Height = panRight.Height = panMain.Height;
			panLeft.Width = panMiddle.Left;
			panRight.Left = panMiddle.Right;
			panRight.Width = panMain.Width - panRight.Left;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();
		}

		/// <summary>
		/// Moves the selected standards from the left tree into the group tree.
		/// </summary>
		private void picRight_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cboSelect.Enabled = false;
				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				// Collects the nodes first because Reposition takes each node out of the
				// collection being enumerated.
				ArrayList selectedNodes = new ArrayList();

				foreach(UltraTreeNode node in treeStandards.Nodes)
				{
					if(node.Selected)
						selectedNodes.Add(node);
				}

				foreach(UltraTreeNode node in selectedNodes)
				{
					node.Reposition(treeGroup.Nodes);
				}

				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					node.Selected = false;
				}

				foreach(UltraTreeNode node in treeStandards.Nodes)
				{
					node.Selected = false;
				}

			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

		}

		/// <summary>
		/// Moves the selected standards back to the left tree, whose ascending sort puts them back
		/// in name order.
		/// </summary>
		private void picLeft_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cboSelect.Enabled = false;
				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				ArrayList selectedNodes = new ArrayList();

				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					if(node.Selected)
						selectedNodes.Add(node);
				}

				foreach(UltraTreeNode node in selectedNodes)
				{
					node.Reposition(treeStandards.Nodes);
				}

				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					node.Selected = false;
				}

				foreach(UltraTreeNode node in treeStandards.Nodes)
				{
					node.Selected = false;
				}

			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Raises the priority of the selected group standards by one place each.
		/// </summary>
		private void picUp_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cboSelect.Enabled = false;
				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				ArrayList selectedNodes = new ArrayList();

				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					if(node.Selected)
						selectedNodes.Add(node);
				}

				foreach(UltraTreeNode node in selectedNodes)
				{
					// A node stays put when it is first or the node above it is also selected, so
					// a selected block keeps its order. Example: in A,B,C,D with B and C selected,
					// B moves to give B,A,C,D, then C moves to give B,C,A,D.
					if(node.Index > 0 && !selectedNodes.Contains(treeGroup.Nodes[node.Index - 1]))
					{
						node.Reposition(treeGroup.Nodes, node.Index - 1);
					}
					// Marks each node selected again so repeated clicks keep moving the same set.
					node.Selected = true;
				}
			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void picDown_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cboSelect.Enabled = false;
				lblNotSaved.Visible = true;
				btnApply.Enabled = true;

				ArrayList selectedNodes = new ArrayList();

				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					if(node.Selected)
						selectedNodes.Add(node);
				}

				// Handles the lowest node first so it makes room for the ones above. Example: in
				// A,B,C,D with B and C selected, C moves to give A,B,D,C, then B moves to give
				// A,D,B,C. Without the reverse, B would be blocked by C and the block would split.
				selectedNodes.Reverse();
				foreach(UltraTreeNode node in selectedNodes)
				{
					if(node.Index < treeGroup.Nodes.Count - 1 && !selectedNodes.Contains(treeGroup.Nodes[node.Index + 1]))
					{
						node.Reposition(treeGroup.Nodes, node.Index + 1);
					}
					node.Selected = true;
				}
			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Saves the group tree's order as the group's standards, then clears the unsaved state
		/// only if the save succeeds.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				m_frmMain.SetStatusBarText("Saving standards information...");

				// Throws when no group is selected; the catch block then shows the error.
				long lngGroupId = (long)cboSelect.SelectedItem.DataValue;

				ArrayList al = new ArrayList();

				// Priorities start at 1 for the top node. Example: three nodes are saved as 1, 2
				// and 3.
				int i = 1;
				foreach(UltraTreeNode node in treeGroup.Nodes)
				{
					long lngId = (long)node.Tag;
					al.Add(new GroupStandards(lngGroupId,lngId,i++));
				}
        
                m_frmMain.SetStatusBarText("Saving standards information...");

                if(MainApp.Database.UpdateGroupStandards(lngGroupId,al))
				{
					//Refresh the the group details for the group
					m_frmMain.DataChanged(DataChangeTypes.AppliedStandards);

					iQMessageBox.Show(m_frmMain,"Standards information saved successfully","Standards information saved",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Standards information saved successfully");

					cboSelect.Enabled = true;
					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
				}
				else
				{
					// The unsaved state is left as it was, so the user can retry or reset.
					iQMessageBox.Show(m_frmMain,"Failed to save the standards information","Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the standards information");
				}

			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);

				iQMessageBox.Show(m_frmMain,"Failed to save the standards information: " + eX.Message,"Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
	

		/// <summary>
		/// Shows the newly selected group's applied standards. It does not touch the unsaved state,
		/// because the arrow buttons disable the combo while edits are pending.
		/// </summary>
		private void cboSelect_ValueChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Returns every node to the left tree first, so nothing from the previous group
				// remains.
				while(treeGroup.Nodes.Count > 0)
				{
					treeGroup.Nodes[0].Reposition(treeStandards.Nodes);
				}

				if(cboSelect.SelectedItem != null)
				{
					long lngGroupId = (long)cboSelect.SelectedItem.DataValue;

					ArrayList al = MainApp.Database.GetGroupStandards(lngGroupId);

					foreach(GroupStandards g in al)
					{
						for(int x = 0 ; x < treeStandards.Nodes.Count; x++)
						{
							// Matches on the Tag ID and stops at the first hit. Saved IDs that
							// have no node in the left tree are skipped, and nodes are moved in
							// the order the database returns them.
							if(treeStandards.Nodes[x].Tag.Equals(g.StandardID))
							{
								treeStandards.Nodes[x].Reposition(treeGroup.Nodes);
								break;
							}
						}
					}

				}
			}
			catch(Exception eX)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError,eX);
			}	
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// An enabled Apply button serves as the dirty flag: the arrow buttons set it, and a
		/// successful save or a refresh clears it.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			return btnApply.Enabled;
		}

		internal override bool IsEnterprise()
		{
			return true;
		}


		internal override void BeforeDisplay()
		{	
			// Reloads when group, standard, applied standard or site data changed while the page
			// was hidden. Any other change type doesn't affect this page.
			if(m_hashChanged.ContainsKey(DataChangeTypes.Site) ||
				m_hashChanged.ContainsKey(DataChangeTypes.AppliedStandards) ||
				m_hashChanged.ContainsKey(DataChangeTypes.Standards) || 
				m_hashChanged.ContainsKey(DataChangeTypes.StandardsMembers) ||
				m_hashChanged.ContainsKey(DataChangeTypes.Groups))
			{
				RefreshDetails();
			}
			else if(m_bPopulated == false)
			{
				m_bPopulated = true;
				RefreshDetails();
			}
		}
	}
}
