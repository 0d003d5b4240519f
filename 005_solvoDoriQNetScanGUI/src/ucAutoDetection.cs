/*
 * Shows the auto-detection settings page and saves those settings. RefreshDetails fills the
 * template, group and domain lists from the database, then applies any saved setting values on top
 * of them. SettingsLogic enables or disables the dependent controls to match the current choices,
 * and btnApply_Click writes the choices back. Each change handler marks the page as unsaved by
 * enabling Apply, which HasUnappliedChanges then reports. BeforeDisplay loads the page the first
 * time it is shown, and again whenever the inherited m_hashChanged records a site, group, template
 * or license change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	public class ucAutoDetection : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.TrackBar trkMins;
		private System.Windows.Forms.Label lblMins;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTemplate;
		private System.Windows.Forms.Label label1;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optDomain;
		private System.Windows.Forms.ToolTip toolTip1;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnApply;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.Label lblMinsCaption;
		private System.Windows.Forms.Label lblTemplateCaption;
		private System.Windows.Forms.Label lblDomainCaption;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboDomain;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optDetect;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optScan;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
		private System.Windows.Forms.Label label3;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optAutoType;
		private System.Windows.Forms.Label label4;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set on the first BeforeDisplay so that later displays do not reload the page unless a
		/// relevant data change has been recorded.
		/// </summary>
		bool m_bPopulated = false;
		frmMain m_frmMain=null;
		/// <summary>
		/// Guard flag. While it is true, SettingsLogic returns at once and the optScan and
		/// optAutoType handlers ignore events. SettingsLogic sets it around its own assignment to
		/// optAutoType.Value so that this change neither re-enters SettingsLogic nor marks the page
		/// as unsaved.
		/// </summary>
		bool m_bEnterpriseOnly=false;

		public ucAutoDetection(frmMain MainForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Fill the host area that the page is placed in.
			this.Dock=System.Windows.Forms.DockStyle.Fill;
			m_frmMain = MainForm;
		}

		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				ArrayList toDisplay = MainApp.Database.GetSettings();
				// Reset to the "No" entries, so any setting key missing from the database leaves
				// its control at the default.
				this.optDetect.CheckedIndex=1;
				this.optScan.CheckedIndex=1;
				this.cboTemplate.Clear();
				this.cboTemplate.Items.Clear();
				this.optDomain.CheckedIndex=0;
				this.cboDomain.Clear();
				this.cboDomain.Items.Clear();
				this.cboGroup.Clear();
				this.cboGroup.Items.Clear();
				// templates
				Collections.Hashlist templates = MainApp.Database.GetTemplates();
				// "Default" (data value 0) is always the first entry. Templates with an ID of zero
				// or less are skipped.
				this.cboTemplate.Items.Add(0,"Default");
				foreach(Template t in templates.Values)
				{
					if (t.ID > 0)
					{
						this.cboTemplate.Items.Add(t.ID, t.Name);
					}
				}
				this.cboTemplate.SelectedIndex = 0;
				// groups
				Collections.Hashlist groups = MainApp.Database.GetGroups();
				foreach(Group g in groups.Values)
				{
					// Groups whose names start with "Auto:" are left out of the list.
					if (!g.Name.StartsWith("Auto:"))
					{
						this.cboGroup.Items.Add(g.ID, g.Name);
					}
				}
				// domains
				Collections.Hashlist machines = MainApp.Database.GetMachines();
				foreach(Machine m in machines.Values)
				{
					// Domain names come from machine targets, lowercased. Domain and workgroup
					// targets add the whole target. PC and server targets add the text before the
					// first backslash, so "CORP\PC01" adds "corp". A name already in the list is
					// not added again.
					switch (m.TargetTypeID)
					{
						case (long)TargetTypes.Domain:
						case (long)TargetTypes.Workgroup:
							string d = m.Target.ToLower();
							bool exists = false;
							foreach(ValueListItem v in this.cboDomain.Items)
							{
								if (v.DisplayText.Equals(d))
								{
									exists = true;
									break;
								}
							}
							if (!exists)
							{
								this.cboDomain.Items.Add(d, d);
							}
							break;
						case (long)TargetTypes.PC:
						case (long)TargetTypes.Server:
							int index = m.Target.IndexOf("\\");
							string dm = m.Target.Substring(0, index).ToLower();
							bool present = false;
							foreach(ValueListItem v in this.cboDomain.Items)
							{
								if (v.DisplayText.Equals(dm))
								{
									present = true;
									break;
								}
							}
							if (!present)
							{
								this.cboDomain.Items.Add(dm, dm);
							}
							break;
					}
				}
				// settings
				foreach(Setting setting in toDisplay)
				{
					// Each setting is parsed in its own try block. A bad value, such as
					// non-numeric text or an AUTO_MINS outside the trackbar's 10 to 120 range, is
					// logged and skipped, and the remaining settings still load.
					try
					{
						switch (setting.ParamKey)
						{
							case "AUTO_ENABLED":
								this.optDetect.CheckedIndex = setting.ParamValue.Equals("Y") ? 0 : 1;
								break;
							case "AUTO_SCAN":
								this.optScan.CheckedIndex = setting.ParamValue.Equals("Y") ? 0 : 1;
								break;
							case "AUTO_MINS":
								this.trkMins.Value = int.Parse(setting.ParamValue);
								break;
							case "AUTO_TEMPLATE":
								long templateID = long.Parse(setting.ParamValue);
								// If no item matches the saved ID, the "Default" entry selected
								// above stays selected.
								foreach(ValueListItem v in this.cboTemplate.Items)
								{
									if (v.DataValue.Equals(templateID))
									{
										this.cboTemplate.SelectedItem = v;
										break;
									}
								}
								break;
							case "AUTO_TYPE":
								this.optAutoType.CheckedIndex = setting.ParamValue.Equals("DOMAIN") ? 0 : 1;
								break;
							// Apply writes this key only when a single domain is chosen, so
							// finding it switches optDomain to "Selected". The stored value is
							// uppercase and is lowercased here to match the list entries.
							case "AUTO_DOMAIN":
								if (this.cboDomain.Items.Count > 0)
								{
									this.cboDomain.SelectedIndex = 0;
								}
								this.cboDomain.Text = setting.ParamValue.ToLower();
								this.optDomain.CheckedIndex = 1;
								break;
							case "AUTO_GROUP":
								try
								{
									long groupID = long.Parse(setting.ParamValue);
									// Selecting the first group beforehand leaves a valid
									// selection if the saved ID is not in the list. A parse
									// failure is ignored and keeps whatever selection exists.
									if (this.cboGroup.Items.Count > 0)
									{
										this.cboGroup.SelectedIndex = 0;
									}
									foreach(ValueListItem v in this.cboGroup.Items)
									{
										if (v.DataValue.Equals(groupID))
										{
											this.cboGroup.SelectedItem = v;
											break;
										}
									}
								}catch{}
								break;
						}
					}
					catch(Exception ex)
					{
						System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					}
				}
				// Setting control values above fires the change handlers, which enable Apply. The
				// finally block turns Apply and the unsaved label off again, so a fresh load never
				// counts as an unapplied change.
				SettingsLogic();
				this.m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				this.btnApply.Enabled = false;
				this.lblNotSaved.Visible = false;
				this.Cursor = Cursors.Default;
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucAutoDetection));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.lblMinsCaption = new System.Windows.Forms.Label();
			this.trkMins = new System.Windows.Forms.TrackBar();
			this.lblMins = new System.Windows.Forms.Label();
			this.lblTemplateCaption = new System.Windows.Forms.Label();
			this.cboTemplate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optDetect = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.label1 = new System.Windows.Forms.Label();
			this.optDomain = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.lblDomainCaption = new System.Windows.Forms.Label();
			this.cboDomain = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnReset = new Infragistics.Win.Misc.UltraButton();
			this.btnApply = new Infragistics.Win.Misc.UltraButton();
			this.optScan = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.optAutoType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trkMins)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optDetect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optDomain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDomain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optScan)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optAutoType)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(472, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "This page provides options to enable automatic detection and scanning of new comp" +
				"uters that join the network.";
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(107, 19);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Auto-Detection";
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
			// lblMinsCaption
			// 
			this.lblMinsCaption.AutoSize = true;
			this.lblMinsCaption.Location = new System.Drawing.Point(28, 160);
			this.lblMinsCaption.Name = "lblMinsCaption";
			this.lblMinsCaption.Size = new System.Drawing.Size(363, 16);
			this.lblMinsCaption.TabIndex = 4;
			this.lblMinsCaption.Text = "Please select the interval to wait between searching for new computers:";
			// 
			// trkMins
			// 
			this.trkMins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.trkMins.Enabled = false;
			this.trkMins.Location = new System.Drawing.Point(404, 156);
			this.trkMins.Maximum = 120;
			this.trkMins.Minimum = 10;
			this.trkMins.Name = "trkMins";
			this.trkMins.Size = new System.Drawing.Size(92, 45);
			this.trkMins.SmallChange = 5;
			this.trkMins.TabIndex = 1;
			this.trkMins.TickFrequency = 10;
			this.toolTip1.SetToolTip(this.trkMins, "The interval between checking for new computers");
			this.trkMins.Value = 10;
			this.trkMins.ValueChanged += new System.EventHandler(this.trkMins_ValueChanged);
			// 
			// lblMins
			// 
			this.lblMins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMins.AutoSize = true;
			this.lblMins.Location = new System.Drawing.Point(496, 160);
			this.lblMins.Name = "lblMins";
			this.lblMins.Size = new System.Drawing.Size(60, 16);
			this.lblMins.TabIndex = 6;
			this.lblMins.Text = "10 minutes";
			// 
			// lblTemplateCaption
			// 
			this.lblTemplateCaption.AutoSize = true;
			this.lblTemplateCaption.Location = new System.Drawing.Point(28, 364);
			this.lblTemplateCaption.Name = "lblTemplateCaption";
			this.lblTemplateCaption.Size = new System.Drawing.Size(349, 16);
			this.lblTemplateCaption.TabIndex = 9;
			this.lblTemplateCaption.Text = "Please specify the template that will be used to scan new computers:";
			// 
			// cboTemplate
			// 
			this.cboTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboTemplate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboTemplate.Enabled = false;
			this.cboTemplate.Location = new System.Drawing.Point(404, 360);
			this.cboTemplate.Name = "cboTemplate";
			this.cboTemplate.Size = new System.Drawing.Size(116, 21);
			this.cboTemplate.TabIndex = 7;
			this.toolTip1.SetToolTip(this.cboTemplate, "The template that will be used when scanning");
			this.cboTemplate.ValueChanged += new System.EventHandler(this.cboTemplate_ValueChanged);
			// 
			// optDetect
			// 
			this.optDetect.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optDetect.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optDetect.CheckedIndex = 1;
			this.optDetect.ItemAppearance = appearance1;
			valueListItem1.DataValue = "Y";
			valueListItem1.DisplayText = "Yes";
			valueListItem2.DataValue = "N";
			valueListItem2.DisplayText = "No";
			this.optDetect.Items.Add(valueListItem1);
			this.optDetect.Items.Add(valueListItem2);
			this.optDetect.Location = new System.Drawing.Point(412, 116);
			this.optDetect.Name = "optDetect";
			this.optDetect.Size = new System.Drawing.Size(84, 20);
			this.optDetect.TabIndex = 0;
			this.optDetect.Text = "No";
			this.toolTip1.SetToolTip(this.optDetect, "Whether iQNetScan 6 should autmatically detect and scan new computers on the netw" +
				"ork");
			this.optDetect.ValueChanged += new System.EventHandler(this.optDetect_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.label1.Location = new System.Drawing.Point(28, 116);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Should iQNetScan 6 automatically detect computers that join the network?";
			// 
			// optDomain
			// 
			appearance2.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optDomain.Appearance = appearance2;
			this.optDomain.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optDomain.CheckedIndex = 0;
			this.optDomain.Enabled = false;
			this.optDomain.ItemAppearance = appearance3;
			valueListItem3.DataValue = "ALL";
			valueListItem3.DisplayText = "All";
			valueListItem4.DataValue = "SELECTED";
			valueListItem4.DisplayText = "Selected:";
			this.optDomain.Items.Add(valueListItem3);
			this.optDomain.Items.Add(valueListItem4);
			this.optDomain.Location = new System.Drawing.Point(308, 252);
			this.optDomain.Name = "optDomain";
			this.optDomain.Size = new System.Drawing.Size(104, 20);
			this.optDomain.TabIndex = 3;
			this.optDomain.Text = "All";
			this.toolTip1.SetToolTip(this.optDomain, "Whether to search all domains or a single domain");
			this.optDomain.ValueChanged += new System.EventHandler(this.optDomain_ValueChanged);
			// 
			// lblDomainCaption
			// 
			this.lblDomainCaption.AutoSize = true;
			this.lblDomainCaption.Location = new System.Drawing.Point(28, 252);
			this.lblDomainCaption.Name = "lblDomainCaption";
			this.lblDomainCaption.Size = new System.Drawing.Size(263, 16);
			this.lblDomainCaption.TabIndex = 11;
			this.lblDomainCaption.Text = "Please specify the domain that should be searched:";
			// 
			// cboDomain
			// 
			this.cboDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			appearance4.BackColor = System.Drawing.Color.White;
			this.cboDomain.Appearance = appearance4;
			this.cboDomain.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboDomain.Enabled = false;
			this.cboDomain.Location = new System.Drawing.Point(408, 248);
			this.cboDomain.Name = "cboDomain";
			this.cboDomain.Nullable = false;
			this.cboDomain.Size = new System.Drawing.Size(116, 21);
			this.cboDomain.TabIndex = 4;
			this.toolTip1.SetToolTip(this.cboDomain, "The domain that will be searched");
			this.cboDomain.ValueChanged += new System.EventHandler(this.cboDomain_ValueChanged);
			// 
			// btnReset
			// 
			this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReset.Location = new System.Drawing.Point(464, 488);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 8;
			this.btnReset.Text = "Reset";
			this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(380, 488);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 9;
			this.btnApply.Text = "Apply";
			this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// optScan
			// 
			appearance5.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optScan.Appearance = appearance5;
			this.optScan.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optScan.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optScan.CheckedIndex = 1;
			this.optScan.Enabled = false;
			this.optScan.ItemAppearance = appearance6;
			valueListItem5.DataValue = "Y";
			valueListItem5.DisplayText = "Yes";
			valueListItem6.DataValue = "N";
			valueListItem6.DisplayText = "No";
			this.optScan.Items.Add(valueListItem5);
			this.optScan.Items.Add(valueListItem6);
			this.optScan.Location = new System.Drawing.Point(408, 320);
			this.optScan.Name = "optScan";
			this.optScan.Size = new System.Drawing.Size(84, 20);
			this.optScan.TabIndex = 6;
			this.optScan.Text = "No";
			this.toolTip1.SetToolTip(this.optScan, "Whether iQNetScan 6 should autmatically detect and scan new computers on the netw" +
				"ork");
			this.optScan.ValueChanged += new System.EventHandler(this.optScan_ValueChanged);
			// 
			// cboGroup
			// 
			this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			appearance7.BackColor = System.Drawing.Color.White;
			this.cboGroup.Appearance = appearance7;
			this.cboGroup.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			this.cboGroup.Enabled = false;
			this.cboGroup.Location = new System.Drawing.Point(408, 284);
			this.cboGroup.Name = "cboGroup";
			this.cboGroup.Nullable = false;
			this.cboGroup.Size = new System.Drawing.Size(116, 21);
			this.cboGroup.TabIndex = 5;
			this.toolTip1.SetToolTip(this.cboGroup, "The domain that will be searched");
			this.cboGroup.ValueChanged += new System.EventHandler(this.cboGroup_ValueChanged);
			// 
			// optAutoType
			// 
			appearance8.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.optAutoType.Appearance = appearance8;
			this.optAutoType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.optAutoType.CheckedIndex = 0;
			this.optAutoType.Enabled = false;
			this.optAutoType.ItemAppearance = appearance9;
			valueListItem7.DataValue = "DOMAIN";
			valueListItem7.DisplayText = "Domain";
			valueListItem8.DataValue = "GROUP";
			valueListItem8.DisplayText = "Group";
			this.optAutoType.Items.Add(valueListItem7);
			this.optAutoType.Items.Add(valueListItem8);
			this.optAutoType.Location = new System.Drawing.Point(412, 216);
			this.optAutoType.Name = "optAutoType";
			this.optAutoType.Size = new System.Drawing.Size(144, 20);
			this.optAutoType.TabIndex = 2;
			this.optAutoType.Text = "Domain";
			this.toolTip1.SetToolTip(this.optAutoType, "Whether to search a group or domain");
			this.optAutoType.ValueChanged += new System.EventHandler(this.optAutoType_ValueChanged);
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
			this.lblNotSaved.TabIndex = 14;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.label2.Location = new System.Drawing.Point(28, 320);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(369, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "Should iQNetScan 6 automatically scan computers that join the network?";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(28, 288);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(255, 16);
			this.label3.TabIndex = 29;
			this.label3.Text = "Please specify the group that should be searched:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(28, 216);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(268, 16);
			this.label4.TabIndex = 33;
			this.label4.Text = "Please specify the type of discovery you wish to use:";
			// 
			// ucAutoDetection
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.label4);
			this.Controls.Add(this.optAutoType);
			this.Controls.Add(this.cboGroup);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.optScan);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.cboDomain);
			this.Controls.Add(this.optDomain);
			this.Controls.Add(this.lblDomainCaption);
			this.Controls.Add(this.cboTemplate);
			this.Controls.Add(this.lblTemplateCaption);
			this.Controls.Add(this.trkMins);
			this.Controls.Add(this.lblMinsCaption);
			this.Controls.Add(this.optDetect);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lblMins);
			this.Name = "ucAutoDetection";
			this.Size = new System.Drawing.Size(564, 528);
			((System.ComponentModel.ISupportInitialize)(this.trkMins)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optDetect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optDomain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDomain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optScan)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optAutoType)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Disables every dependent control, then enables them along a chain. Detection "Yes"
		/// enables the interval, scan and type controls. Type "Domain" enables optDomain, and
		/// "Selected" on optDomain also enables cboDomain. Type "Group" enables cboGroup when any
		/// groups exist. Scan "Yes" enables the template list.
		/// </summary>
		private void SettingsLogic()
		{
			if (m_bEnterpriseOnly)
			{
				return;
			}
			this.trkMins.Enabled = false;
			this.optScan.Enabled = false;
			this.cboTemplate.Enabled = false;
			this.optAutoType.Enabled = false;
			this.optDomain.Enabled = false;
			this.cboDomain.Enabled = false;
			this.cboGroup.Enabled = false;
			if (this.optDetect.Value.ToString().ToUpper().Equals("Y"))
			{
				this.trkMins.Enabled = true;
				this.optScan.Enabled = true;
				this.optAutoType.Enabled = true;
				// if enabled
				if (this.optAutoType.Value.ToString().ToUpper().Equals("DOMAIN"))
				{
					this.optDomain.Enabled = true;
					if (this.optDomain.Value.ToString().ToUpper().Equals("SELECTED"))
					{
						this.cboDomain.Enabled = true;
					}
				}
				else
				{
					if (this.cboGroup.Items.Count > 0)
					{
						this.cboGroup.Enabled = true;
					}
					else
					{
						// With no groups to choose from, the type is forced back to "Domain" and
						// the domain controls are enabled instead.
						iQMessageBox.Show(this, "No groups have been created. Please go to Inventory -> Target Computer Groups before continuing", "iQNetScan", MessageBoxButtons.OK, MessageBoxIcon.Information);
						// Keeps optAutoType_ValueChanged from reacting to the assignment below.
						this.m_bEnterpriseOnly = true;
						this.optAutoType.Value = "DOMAIN";
						this.optDomain.Enabled = true;
						if (this.optDomain.Value.ToString().ToUpper().Equals("SELECTED"))
						{
							this.cboDomain.Enabled = true;
						}
						this.m_bEnterpriseOnly = false;
						return;
					}
				}
				if (this.optScan.Value.ToString().ToUpper().Equals("Y"))
				{
					this.cboTemplate.Enabled = true;
				}
			}
		}

		private void optDetect_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			SettingsLogic();
		}

		private void optScan_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bEnterpriseOnly)
			{
				return;
			}
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			SettingsLogic();
		}

		/// <summary>
		/// Updates the caption, for example a value of 30 gives "30 minutes". SettingsLogic is not
		/// called because the interval controls nothing else.
		/// </summary>
		private void trkMins_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblMins.Text = string.Format("{0} minutes", this.trkMins.Value);
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		private void optDomain_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			SettingsLogic();
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// A "Selected" domain with blank or whitespace-only text blocks the save and moves
			// focus to the domain box.
			if ( ((string)this.optDomain.CheckedItem.DataValue).Equals("SELECTED") && this.cboDomain.Text.Trim().Length==0)
			{
				iQMessageBox.Show(this.m_frmMain, "Please enter a domain name, or select the all domains option", "No domain selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.cboDomain.Focus();
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try 
			{
				ArrayList toSave = new ArrayList();
				toSave.Add(new Setting("AUTO_ENABLED", this.optDetect.CheckedItem.DataValue.ToString()));
				// Scanning is stored as "N" whenever detection is off, whatever optScan shows.
				toSave.Add(new Setting("AUTO_SCAN", this.optDetect.CheckedItem.DataValue.Equals("Y") ? this.optScan.CheckedItem.DataValue.ToString() : "N"));
				toSave.Add(new Setting("AUTO_MINS", this.trkMins.Value.ToString()));
				toSave.Add(new Setting("AUTO_TEMPLATE", this.cboTemplate.SelectedItem.DataValue.ToString()));
				// AUTO_DOMAIN is written only for domain type with "Selected". When the key is
				// absent, RefreshDetails leaves optDomain on "All".
				if (this.optAutoType.CheckedItem.DataValue.Equals("DOMAIN") && this.optDomain.CheckedItem.DataValue.Equals("SELECTED"))
				{
					toSave.Add(new Setting("AUTO_DOMAIN", cboDomain.Text.ToUpper()));
				}
				toSave.Add(new Setting("AUTO_TYPE", this.optAutoType.CheckedItem.DataValue.ToString().ToUpper()));
				if (this.optAutoType.CheckedItem.DataValue.Equals("GROUP"))
				{
					// The stored group value is the text of cboGroup's value, which RefreshDetails
					// parses back as a long.
					toSave.Add(new Setting("AUTO_GROUP", this.cboGroup.Value.ToString().ToUpper()));
				}
				// On success, RefreshDetails reloads from the database, which also disables Apply.
				// On failure, Apply stays enabled so the user can retry.
				if (MainApp.Database.SetAutoDetectionSettings(toSave))
				{
					iQMessageBox.Show(this.m_frmMain, "Auto-detection settings saved successfully", "Auto-detection settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.m_frmMain.SetStatusBarText("Auto-detection settings saved successfully");
					this.lblNotSaved.Visible = false;
					// re-set the settings logic
					RefreshDetails();
				}
				else
				{
					iQMessageBox.Show(this.m_frmMain, "Failed to save the auto-detection settings", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.m_frmMain.SetStatusBarText("Failed to save the auto-detection settings");
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(this.m_frmMain, "Failed to save the auto-detection settings: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.m_frmMain.SetStatusBarText("Auto-detection settings save failed: " + ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void cboTemplate_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		private void cboDomain_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// The enabled state of Apply serves as the page's unsaved-changes flag.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			return this.btnApply.Enabled;
		}

		/// <summary>
		/// Reloads when any of the listed change types has been recorded, because these affect the
		/// lists or settings shown. Otherwise it loads only on the first display. RefreshDetails
		/// clears m_hashChanged after a successful load.
		/// </summary>
		internal override void BeforeDisplay()
		{
			if (
				m_hashChanged.ContainsKey(DataChangeTypes.Site) || 
				m_hashChanged.ContainsKey(DataChangeTypes.Groups) || 
				m_hashChanged.ContainsKey(DataChangeTypes.Templates) || 
				m_hashChanged.ContainsKey(DataChangeTypes.LicenseChanged)
				)
			{
				// refresh
				RefreshDetails();
			}
			else
			{
				if (!m_bPopulated)
				{
					m_bPopulated = true;
					RefreshDetails();
				}
			}
		}

		/// <summary>
		/// Ignored while SettingsLogic is forcing the type back to "Domain".
		/// </summary>
		private void optAutoType_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bEnterpriseOnly)
			{
				return;
			}
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
			SettingsLogic();
		}

		private void cboGroup_ValueChanged(object sender, System.EventArgs e)
		{
			this.lblNotSaved.Visible = true;
			this.btnApply.Enabled = true;
		}
	}
}
