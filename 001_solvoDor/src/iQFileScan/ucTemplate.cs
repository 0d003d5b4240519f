/*
 * The page lets the user either create a new scan template or reuse a stored one, and sets the
 * file locations the template will scan. Reload fetches all templates from m_db behind a progress
 * dialog into a hashtable keyed by long id, fills the name combo from it and resets every control
 * to the new-template state. Picking a stored template copies its locations back into the location
 * controls. Next builds or reuses the template, gives it a new location list, passes it to
 * m_fs.m_ucSetupNameLocation and shows that page. m_hashTemplates and m_currentTemplate are the
 * state shared by all handlers.
 */
namespace solvoDor.iQFileScan
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Infragistics.Win;
	
	using solvoDor.iQFileScan.DataClasses;
	using solvoDor.iQNetScan.GUI;

	internal class ucTemplate : solvoDor.iQFileScan.FileScanPage
	{
		/// <summary>
		/// Maps each template id (long) to its ScanTemplate; filled by Reload and fetched again
		/// after a delete.
		/// </summary>
		private Hashtable m_hashTemplates;
		/// <summary>
		/// Template that Next passes on: null in the new-template state until Next creates one,
		/// otherwise set from the combo selection.
		/// </summary>
		private ScanTemplate m_currentTemplate;

		private System.Threading.ManualResetEvent m_loaded = new System.Threading.ManualResetEvent(false);
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplateName;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtTemplateName;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optTemplate;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel pnlDeleteTemplate;
		private Infragistics.Win.UltraWinEditors.UltraPictureBox btnDeleteTemplate;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtSpecificPath;
		private Infragistics.Win.Misc.UltraLabel lblMultiPath;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRecursive;
		private Infragistics.Win.Misc.UltraButton btnNext;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optLocation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private Infragistics.Win.Misc.UltraButton btnBrowse;

		private System.ComponentModel.Container components = null;

		public ucTemplate(iQFileScan fs) : base(fs)
		{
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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucTemplate));
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			ValueListItem valueListItem1 = new ValueListItem();
			ValueListItem valueListItem2 = new ValueListItem();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			ValueListItem valueListItem3 = new ValueListItem();
			ValueListItem valueListItem4 = new ValueListItem();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.optTemplate = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.cboTemplateName = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.txtTemplateName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pnlDeleteTemplate = new System.Windows.Forms.Panel();
			this.btnDeleteTemplate = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.txtSpecificPath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblMultiPath = new Infragistics.Win.Misc.UltraLabel();
			this.chkRecursive = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.btnNext = new Infragistics.Win.Misc.UltraButton();
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.optLocation = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.btnBrowse = new Infragistics.Win.Misc.UltraButton();
			((System.ComponentModel.ISupportInitialize)(this.optTemplate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplateName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTemplateName)).BeginInit();
			this.pnlDeleteTemplate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtSpecificPath)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optLocation)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 19);
			this.label3.TabIndex = 50;
			this.label3.Text = "Scan Template";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 24);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(607, 4);
			this.pictureBox2.TabIndex = 51;
			this.pictureBox2.TabStop = false;
			// 
			// optTemplate
			// 
			this.optTemplate.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			appearance7.BackColorDisabled = System.Drawing.Color.Transparent;
			this.optTemplate.Appearance = appearance7;
			valueListItem1.DataValue = "NEW";
			valueListItem1.DisplayText = "Create a new scan template";
			valueListItem2.DataValue = "EXISTING";
			valueListItem2.DisplayText = "Use an existing scan template";
			this.optTemplate.Items.Add(valueListItem1);
			this.optTemplate.Items.Add(valueListItem2);
			this.optTemplate.ItemAppearance = appearance12;
			this.optTemplate.ItemSpacingVertical = 13;
			this.optTemplate.Location = new System.Drawing.Point(24, 48);
			this.optTemplate.Name = "optTemplate";
			this.optTemplate.Size = new System.Drawing.Size(200, 56);
			this.optTemplate.TabIndex = 52;
			this.optTemplate.ValueChanged += new System.EventHandler(this.optTemplate_ValueChanged);
			// 
			// cboTemplateName
			// 
			this.cboTemplateName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cboTemplateName.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboTemplateName.Location = new System.Drawing.Point(224, 80);
			this.cboTemplateName.Name = "cboTemplateName";
			this.cboTemplateName.Size = new System.Drawing.Size(360, 21);
			this.cboTemplateName.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
			this.cboTemplateName.TabIndex = 53;
			this.cboTemplateName.ValueChanged += new System.EventHandler(this.cboTemplateName_ValueChanged);
			// 
			// txtTemplateName
			// 
			this.txtTemplateName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtTemplateName.Location = new System.Drawing.Point(224, 48);
			this.txtTemplateName.Name = "txtTemplateName";
			this.txtTemplateName.Size = new System.Drawing.Size(360, 21);
			this.txtTemplateName.TabIndex = 54;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 144);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(607, 4);
			this.pictureBox1.TabIndex = 56;
			this.pictureBox1.TabStop = false;
			// 
			// pnlDeleteTemplate
			// 
			this.pnlDeleteTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDeleteTemplate.Controls.Add(this.btnDeleteTemplate);
			this.pnlDeleteTemplate.Location = new System.Drawing.Point(584, 70);
			this.pnlDeleteTemplate.Name = "pnlDeleteTemplate";
			this.pnlDeleteTemplate.Size = new System.Drawing.Size(40, 42);
			this.pnlDeleteTemplate.TabIndex = 0;
			// 
			// btnDeleteTemplate
			// 
			this.btnDeleteTemplate.BorderShadowColor = System.Drawing.Color.Empty;
			this.btnDeleteTemplate.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDeleteTemplate.Image = ((object)(resources.GetObject("btnDeleteTemplate.Image")));
			this.btnDeleteTemplate.Location = new System.Drawing.Point(6, 8);
			this.btnDeleteTemplate.Name = "btnDeleteTemplate";
			this.btnDeleteTemplate.Size = new System.Drawing.Size(28, 28);
			this.btnDeleteTemplate.TabIndex = 74;
			this.btnDeleteTemplate.Click += new System.EventHandler(this.btnDeleteTemplate_Click);
			// 
			// txtSpecificPath
			// 
			this.txtSpecificPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSpecificPath.Location = new System.Drawing.Point(224, 220);
			this.txtSpecificPath.Name = "txtSpecificPath";
			this.txtSpecificPath.Size = new System.Drawing.Size(336, 21);
			this.txtSpecificPath.TabIndex = 69;
			this.txtSpecificPath.Text = "C:\\";
			// 
			// lblMultiPath
			// 
			this.lblMultiPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			appearance9.TextHAlign = Infragistics.Win.HAlign.Center;
			this.lblMultiPath.Appearance = appearance9;
			this.lblMultiPath.Location = new System.Drawing.Point(192, 248);
			this.lblMultiPath.Name = "lblMultiPath";
			this.lblMultiPath.Size = new System.Drawing.Size(416, 16);
			this.lblMultiPath.TabIndex = 73;
			this.lblMultiPath.Text = "Multiple paths can be separated by a comma (ie. c:\\, d:\\files)";
			// 
			// chkRecursive
			// 
			this.chkRecursive.Location = new System.Drawing.Point(24, 296);
			this.chkRecursive.Name = "chkRecursive";
			this.chkRecursive.Size = new System.Drawing.Size(300, 24);
			this.chkRecursive.TabIndex = 72;
			this.chkRecursive.Text = "Recursive (all sub folders will be checked)";
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.Location = new System.Drawing.Point(536, 432);
			this.btnNext.Name = "btnNext";
			this.btnNext.TabIndex = 71;
			this.btnNext.Text = "Next";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(456, 432);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 70;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// optLocation
			// 
			this.optLocation.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optLocation.ItemAppearance = appearance10;
			valueListItem3.DataValue = "SPECIFIC";
			valueListItem3.DisplayText = "Search a specific path(s)";
			valueListItem4.DataValue = "<WMI>";
			valueListItem4.DisplayText = "Search all folders on all disk drives (requires WMI connection to remote machine" +
				")";
			this.optLocation.Items.Add(valueListItem3);
			this.optLocation.Items.Add(valueListItem4);
			this.optLocation.ItemSpacingVertical = 30;
			this.optLocation.Location = new System.Drawing.Point(24, 208);
			this.optLocation.Name = "optLocation";
			this.optLocation.Size = new System.Drawing.Size(448, 87);
			this.optLocation.TabIndex = 68;
			this.optLocation.ValueChanged += new System.EventHandler(this.optLocation_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 184);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(90, 19);
			this.label1.TabIndex = 66;
			this.label1.Text = "File Location";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(16, 192);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(607, 4);
			this.pictureBox3.TabIndex = 67;
			this.pictureBox3.TabStop = false;
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = "Select the path to scan on each machine";
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
			this.folderBrowserDialog.ShowNewFolderButton = false;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(568, 220);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(56, 23);
			this.btnBrowse.TabIndex = 74;
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// ucTemplate
			// 
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtSpecificPath);
			this.Controls.Add(this.lblMultiPath);
			this.Controls.Add(this.chkRecursive);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.optLocation);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pnlDeleteTemplate);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.txtTemplateName);
			this.Controls.Add(this.cboTemplateName);
			this.Controls.Add(this.optTemplate);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox2);
			this.Name = "ucTemplate";
			this.Size = new System.Drawing.Size(639, 476);
			((System.ComponentModel.ISupportInitialize)(this.optTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplateName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTemplateName)).EndInit();
			this.pnlDeleteTemplate.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtSpecificPath)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optLocation)).EndInit();
			this.ResumeLayout(false);

		}

		private object GetScanTemplates()
		{
			return m_db.GetScanTemplates();
		}

		internal override void Reload()
		{
			// Runs GetScanTemplates behind the progress dialog and casts its object result to the
			// id-keyed Hashtable.
			this.m_hashTemplates = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Templates", new frmProgress.LoadingCallback(this.GetScanTemplates));

			// update the data value items
			this.cboTemplateName.Clear();
			this.cboTemplateName.Items.Clear();
			foreach(long _long in this.m_hashTemplates.Keys)
			{
				// Each item's data value is the template id, so handlers cast DataValue back to
				// long to look it up in m_hashTemplates.
				cboTemplateName.Items.Add(_long, ((ScanTemplate)this.m_hashTemplates[_long]).Name);
			}
			if (this.m_hashTemplates.Count > 0)
			{
				// A gray foreground on the "existing" option is the marker
				// optTemplate_ValueChanged checks to refuse it when there are no templates.
				this.optTemplate.Items[1].Appearance.ForeColor = Color.Empty;
				// The resets below overwrite any location values set by selecting this item.
				this.cboTemplateName.SelectedIndex = 0;
			}
			else
			{
				this.optTemplate.Items[1].Appearance.ForeColor = Color.Gray;
			}
			// reset the template radio button
			this.optTemplate.CheckedIndex = 0;
			this.txtTemplateName.Enabled = true;
			this.txtTemplateName.ResetText();
			this.cboTemplateName.Enabled = false;
			this.pnlDeleteTemplate.Enabled = false;

			// reset the file location
			this.optLocation.CheckedIndex = 0;

			this.txtSpecificPath.Enabled = true;
			this.txtSpecificPath.Text = "C:\\";
			this.lblMultiPath.Enabled = true;

			this.chkRecursive.Checked = false;
			this.chkRecursive.Enabled = true;
			
			// clear the current template
			this.m_currentTemplate = null;
		}

		private void optLocation_ValueChanged(object sender, System.EventArgs e)
		{
			if (optLocation.CheckedItem != null && optLocation.CheckedItem.DataValue.Equals("SPECIFIC"))
			{
				this.txtSpecificPath.Enabled = true;
				this.lblMultiPath.Enabled = true;
				this.chkRecursive.Checked = false;
				this.chkRecursive.Enabled = true;
			}
			else
			{
				this.txtSpecificPath.Enabled = false;
				this.lblMultiPath.Enabled = false;
				this.chkRecursive.Checked = true;
				this.chkRecursive.Enabled = false;
			}
		}

		private void optTemplate_ValueChanged(object sender, System.EventArgs e)
		{
			// The gray option means there are no templates, so the choice snaps back to NEW and
			// the branch below then runs the new-template setup.
			if (optTemplate.CheckedItem.Appearance.ForeColor == Color.Gray)
			{
				this.optTemplate.CheckedIndex = 0;
				this.optTemplate.FocusedIndex = 0;
			}
			if (optTemplate.CheckedItem.DataValue.Equals("NEW"))
			{
				txtTemplateName.Enabled = true;
				cboTemplateName.Enabled = false;
				pnlDeleteTemplate.Enabled = false;
				this.m_currentTemplate = null;

				// The location defaults are set directly and optLocation_ValueChanged is called
				// explicitly, so the dependent controls match even when the index was already 0.
				this.optLocation.CheckedIndex = 0;
				this.chkRecursive.Checked = false;
				this.txtSpecificPath.Text = "C:\\";
				this.optLocation_ValueChanged(sender, e);
			}
			else
			{
				txtTemplateName.Enabled = false;
				cboTemplateName.Enabled = true;
				pnlDeleteTemplate.Enabled = true;
				// Switching to EXISTING leaves the combo value unchanged, so the handler is called
				// directly to load the selected template's locations.
				cboTemplateName_ValueChanged(sender, e);
			}
		}

		private void cboTemplateName_ValueChanged(object sender, System.EventArgs e)
		{
			// Nothing to load when the combo is empty or has no selection, for example right after
			// Reload clears it.
			if (cboTemplateName.Items.Count == 0 || cboTemplateName.SelectedIndex == -1)
				return;

			this.m_currentTemplate = (ScanTemplate)this.m_hashTemplates[(long)this.cboTemplateName.SelectedItem.DataValue];
			// Text is cleared so that specific locations can be appended comma-separated.
			this.txtSpecificPath.ResetText();
			foreach (ScanLocation location in this.m_currentTemplate.Locations)
			{
				// A "<WMI>" entry selects the all-drives option and stops the loop, ignoring other
				// entries; for locations "C:\" and "D:\files" the text becomes "C:\, D:\files",
				// with the recursive flag taken from the last one.
				if (location.Location.Equals("<WMI>"))
				{
					this.optLocation.CheckedIndex = 1;
					this.chkRecursive.Checked = true;
					this.chkRecursive.Enabled = false;
					this.txtSpecificPath.Enabled = false;
					this.txtSpecificPath.Text = "C:\\";
					break;
				}
				else
				{
					this.optLocation.CheckedIndex = 0;
					this.chkRecursive.Enabled = true;
					this.txtSpecificPath.Enabled = true;
					if (this.txtSpecificPath.Text.Trim().Length > 0)
						this.txtSpecificPath.Text += ", ";
					this.txtSpecificPath.Text += location.Location;
					this.chkRecursive.Checked = location.Recursive;
				}
			}
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			this.Reload();
		}

		private void btnDeleteTemplate_Click(object sender, System.EventArgs e)
		{
			if (this.cboTemplateName.SelectedItem == null)
				return;

			DialogResult result =
				iQNetScan.iQMessageBox.Show(this,
				"Are you sure you want to delete the '"+this.cboTemplateName.SelectedItem.DisplayText+"' template",
				"Delete Template",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning);
			if (result == DialogResult.No)
				return;

			// The template is removed from the database by id before its combo item is removed.
			this.m_db.DeleteTemplate((long)this.cboTemplateName.SelectedItem.DataValue);
			this.cboTemplateName.Items.Remove(this.cboTemplateName.SelectedItem);
			// With no templates left, the page returns to NEW and grays out the "existing" option.
			if (cboTemplateName.Items.Count == 0)
			{
				this.optTemplate.CheckedIndex = 0;
				this.optTemplate.FocusedIndex = 0;
				this.optTemplate.Items[1].Appearance.ForeColor = Color.Gray;
			}
			// With items left, this selects the first by sort order and reloads its locations
			// through ValueChanged.
			if (cboTemplateName.Items.Count > 0)
				this.cboTemplateName.SelectedIndex = 0;
			
			// Refetches the templates so the duplicate-name check in Next no longer sees the
			// deleted one.
			this.m_hashTemplates = (Hashtable)frmProgress.StartBackgroupProcess(this, "Loading Templates", new frmProgress.LoadingCallback(this.GetScanTemplates));

		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			if (optTemplate.CheckedItem.DataValue.Equals("NEW"))
			{
				if (this.txtTemplateName.Text.Trim().Length == 0)
				{
					iQNetScan.iQMessageBox.Show(
						"Please enter a template name",
						"No Template Name Found",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					txtTemplateName.Focus();
					return;
				}
				else
				{
					// Names are compared exactly, case-sensitive, against every loaded template.
					foreach(ScanTemplate template in this.m_hashTemplates.Values)
					{
						if (this.txtTemplateName.Text.Equals(template.Name))
						{
							iQNetScan.iQMessageBox.Show(
								"That template name is already used. Please select another one",
								"Template Name Already Used",
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
							txtTemplateName.Focus();
							return;
						}
					}
					this.m_currentTemplate = new ScanTemplate();
					this.m_currentTemplate.Name = this.txtTemplateName.Text;
				}
			}
			
			ArrayList locations = new ArrayList();
			if (optLocation.CheckedItem.DataValue.Equals("<WMI>"))
			{
				// The all-drives choice stores two entries, the "<WMI>" marker and "3", both with
				// the recursive flag.
				locations.Add(new ScanLocation("<WMI>", this.chkRecursive.Checked));
				locations.Add(new ScanLocation("3", this.chkRecursive.Checked));
			}
			else
			{
				String path = this.txtSpecificPath.Text.Trim();
				if (path.Length > 0)
				{
					// Splits the text on commas and trims each part; "C:\, d:\files" gives "C:\"
					// and "d:\files", each with the same recursive flag.
					String[] paths = path.Split(',');
					foreach(String p in paths)
					{
						if (!locations.Contains(p.Trim()))
							locations.Add(new ScanLocation(p.Trim(), this.chkRecursive.Checked));
					}
				}
			}
			// Replaces any locations the chosen template had with the list built from the current
			// controls.
			this.m_currentTemplate.Locations = locations;
			// The template is handed to the next page before it is displayed.
			this.m_fs.m_ucSetupNameLocation.SetupTemplate(this.m_currentTemplate);

			this.m_fs.Display("SetupNameLocation");
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			String basePath, path;
			// Browse edits only the last comma-separated path; for "C:\, D:\old", basePath is
			// "C:\," and path is " D:\old", so picking E:\new gives "C:\,E:\new".
			if (this.txtSpecificPath.Text.LastIndexOf(",") > -1)
			{
				basePath = this.txtSpecificPath.Text.Substring(0, this.txtSpecificPath.Text.LastIndexOf(",")+1);
				path = this.txtSpecificPath.Text.Substring(this.txtSpecificPath.Text.LastIndexOf(",")+1, this.txtSpecificPath.Text.Length-(this.txtSpecificPath.Text.LastIndexOf(",")+1));
			}
			else
			{
				basePath = "";
				path = this.txtSpecificPath.Text;
			}

			// The dialog opens at the last path in the text box.
			this.folderBrowserDialog.SelectedPath = path;
			if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				this.txtSpecificPath.Text = basePath + this.folderBrowserDialog.SelectedPath;
		}


	}
}
