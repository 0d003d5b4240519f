/*
 * Shows and edits the event notification settings. Six check boxes turn notifications on, and five
 * option sets choose between a summary and a per-machine notice for the events that have one.
 * RefreshDetails reads all settings from MainApp.Database, maps each known key through the shared
 * Settings.KeyEventHash1 table to a control, and then clears the dirty state. Every change handler
 * shows the not-saved label and enables Apply, and HasUnappliedChanges reports Apply's Enabled
 * flag. btnApply_Click refuses to save if any direct child control carries an error message;
 * otherwise it writes all eleven keys and reloads on success.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;

using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Event notification settings
	/// </summary>
	public class ucEventLogs : solvoDor.iQNetScan.GUI.NetScanPage
	{
		private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label label2;
		private Infragistics.Win.Misc.UltraButton btnReset;
		/// <summary>
		/// Its Enabled state doubles as the page's unsaved-changes flag, which HasUnappliedChanges
		/// reports.
		/// </summary>
		private Infragistics.Win.Misc.UltraButton btnApply;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkLicense;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkStandards;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkScanComplete;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optLicensing;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optStandards;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkFail;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFail;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optChange;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkChange;
		private Label label1;
		private PictureBox pictureBox1;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optRisk;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkRisk;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Owning main form, used as the parent for message boxes and to set the status bar text.
		/// </summary>
		private frmMain m_frmMain = null;

		public ucEventLogs(frmMain MainForm)
		{
			// The controls must exist before RefreshDetails writes into them.
			InitializeComponent();
            this.Dock = DockStyle.Fill;

            m_frmMain = MainForm;

			// Loads the stored values at once, so the page opens showing saved settings with Apply
			// disabled.
			RefreshDetails();

		}


        /// <summary>
        /// Reloads every event setting and leaves the page with no pending edits. Controls are
        /// first reset to unchecked and SUMMARY, so a key missing from the database shows as off
        /// and summary rather than keeping an earlier value.
        /// </summary>
        private void RefreshDetails()
		{
			// Create a HashTable to have and easy reverse lookup
			if(Settings.KeyEventHash1 == null)
			{
				// Built once and shared through Settings. It maps each setting key to the case
				// number used in the switch below; for example, EVENT_FAIL_TYPE gives 6, which
				// sets optFail.
				Hashtable tempHash = new Hashtable(22,0.5f);
				tempHash.Add("EVENT_COMPLETE",0);
				tempHash.Add("EVENT_LICENSE",1);
				tempHash.Add("EVENT_LICENSE_TYPE",2);
				tempHash.Add("EVENT_STANDARD",3);
				tempHash.Add("EVENT_STANDARD_TYPE",4);
				tempHash.Add("EVENT_FAIL",5);
				tempHash.Add("EVENT_FAIL_TYPE",6);
				tempHash.Add("EVENT_CHANGE",7);
				tempHash.Add("EVENT_CHANGE_TYPE",8);
				tempHash.Add("EVENT_RISK",9);
				tempHash.Add("EVENT_RISK_TYPE",10);
				
				Settings.KeyEventHash1 = tempHash;
			}
			
			this.Cursor = Cursors.WaitCursor;

			// Whenever a value actually changes, resetting fires the CheckedChanged and
			// ValueChanged handlers. These mark the page dirty and keep each option set's Enabled
			// in step with its check box; the finally block then clears the dirty marking.
			chkScanComplete.CheckState = CheckState.Unchecked;
		
			chkLicense.CheckState = CheckState.Unchecked;
			optLicensing.Value = "SUMMARY";

			chkStandards.CheckState = CheckState.Unchecked;
			optStandards.Value = "SUMMARY";

			chkFail.CheckState = CheckState.Unchecked;
			optFail.Value = "SUMMARY";

			chkChange.CheckState = CheckState.Unchecked;
			optChange.Value = "SUMMARY";

			chkRisk.CheckState = CheckState.Unchecked;
			optRisk.Value = "SUMMARY";

			try
			{
				ArrayList arrSettings = MainApp.Database.GetSettings();

				foreach(solvoDor.iQNetScan.Setting Param in arrSettings)
				{
					// Each row is handled in its own try, so a bad row, such as one with a null
					// ParamValue, is traced and the remaining rows still load.
					try
					{
						object eventIndex = null;
						if(Param.ParamKey != null)
							eventIndex = Settings.KeyEventHash1[Param.ParamKey];

						// Rows with a null key, or a key not in the table, are ignored.
						if(eventIndex != null)
						{
							switch((int)eventIndex)
							{
								case 0:
									// Only the exact, case-sensitive string Y checks the box; any
									// other value leaves it unchecked.
									chkScanComplete.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 1:
									chkLicense.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 2:
									// The stored text goes straight into the option set, whose
									// designer items carry the data values SUMMARY and MACHINE.
									optLicensing.Value = Param.ParamValue;
									break;
								case 3:
									chkStandards.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 4:
									optStandards.Value = Param.ParamValue;
									break;
								case 5:
									chkFail.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 6:
									optFail.Value = Param.ParamValue;
									break;
								case 7:
									chkChange.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 8:
									optChange.Value = Param.ParamValue;
									break;
								case 9:
									chkRisk.CheckState = Param.ParamValue.Equals("Y") ? CheckState.Checked : CheckState.Unchecked;
									break;
								case 10:
									optRisk.Value = Param.ParamValue;
									break;
							}
						}
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
					}

				}

				// Cleared only after a successful read, so BeforeDisplay won't reload again until
				// a new Site or Sites change is recorded. If GetSettings throws, the recorded
				// changes stay.
				m_hashChanged.Clear();

			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
			finally
			{
				// Runs after all loading, so dirty marks raised by the handlers during the load
				// are cleared, even when the read failed.
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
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
				if(components != null)
				{
					components.Dispose();
				}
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucEventLogs));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.chkLicense = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkStandards = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.chkScanComplete = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.lblNotSaved = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this.optLicensing = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.optStandards = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.chkFail = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.optFail = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.optChange = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.chkChange = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.optRisk = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.chkRisk = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.optLicensing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optStandards)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optFail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optRisk)).BeginInit();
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
            this.lblHeading.Text = "This page is used to specify which event notifications should be created.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(78, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Event Logs";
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
            // chkLicense
            // 
            this.chkLicense.BackColor = System.Drawing.Color.Transparent;
            this.chkLicense.Location = new System.Drawing.Point(40, 260);
            this.chkLicense.Name = "chkLicense";
            this.chkLicense.Size = new System.Drawing.Size(220, 28);
            this.chkLicense.TabIndex = 3;
            this.chkLicense.Text = "Notification when the install count for the software has exceeded the license.";
            this.chkLicense.CheckedChanged += new System.EventHandler(this.chkLicense_CheckedChanged);
            // 
            // chkStandards
            // 
            this.chkStandards.BackColor = System.Drawing.Color.Transparent;
            this.chkStandards.Location = new System.Drawing.Point(308, 260);
            this.chkStandards.Name = "chkStandards";
            this.chkStandards.Size = new System.Drawing.Size(216, 32);
            this.chkStandards.TabIndex = 5;
            this.chkStandards.Text = "Notification when defined standards have been breached.";
            this.chkStandards.CheckedChanged += new System.EventHandler(this.chkStandards_CheckedChanged);
            // 
            // chkScanComplete
            // 
            this.chkScanComplete.BackColor = System.Drawing.Color.Transparent;
            this.chkScanComplete.Location = new System.Drawing.Point(44, 116);
            this.chkScanComplete.Name = "chkScanComplete";
            this.chkScanComplete.Size = new System.Drawing.Size(272, 20);
            this.chkScanComplete.TabIndex = 0;
            this.chkScanComplete.Text = "Notification when a scan has completed.";
            this.chkScanComplete.CheckedChanged += new System.EventHandler(this.chkScanComplete_CheckedChanged);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(28, 100);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(512, 4);
            this.pictureBox3.TabIndex = 55;
            this.pictureBox3.TabStop = false;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(28, 92);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 19);
            this.label2.TabIndex = 17;
            this.label2.Text = "Standard Events";
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(464, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 11;
            this.btnReset.Text = "Reset";
            this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(384, 488);
            this.btnApply.Name = "btnApply";
            this.btnApply.TabIndex = 12;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Save the current changes");
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblNotSaved
            // 
            this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNotSaved.AutoSize = true;
            this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
            this.lblNotSaved.Location = new System.Drawing.Point(32, 492);
            this.lblNotSaved.Name = "lblNotSaved";
            this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
            this.lblNotSaved.TabIndex = 21;
            this.lblNotSaved.Text = "Changes have not yet been applied ";
            this.lblNotSaved.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // optLicensing
            // 
            appearance1.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.optLicensing.Appearance = appearance1;
            this.optLicensing.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optLicensing.CheckedIndex = 0;
            this.optLicensing.Enabled = false;
            this.optLicensing.ItemAppearance = appearance2;
            valueListItem1.DataValue = "SUMMARY";
            valueListItem1.DisplayText = "Summary";
            valueListItem2.DataValue = "MACHINE";
            valueListItem2.DisplayText = "Per Machine";
            this.optLicensing.Items.Add(valueListItem1);
            this.optLicensing.Items.Add(valueListItem2);
            this.optLicensing.ItemSpacingHorizontal = 5;
            this.optLicensing.ItemSpacingVertical = 5;
            this.optLicensing.Location = new System.Drawing.Point(72, 292);
            this.optLicensing.Name = "optLicensing";
            this.optLicensing.Size = new System.Drawing.Size(164, 44);
            this.optLicensing.TabIndex = 4;
            this.optLicensing.Text = "Summary";
            this.optLicensing.ValueChanged += new System.EventHandler(this.optLicensing_ValueChanged);
            // 
            // optStandards
            // 
            appearance3.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.optStandards.Appearance = appearance3;
            this.optStandards.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optStandards.CheckedIndex = 0;
            this.optStandards.Enabled = false;
            this.optStandards.ItemAppearance = appearance4;
            valueListItem3.DataValue = "SUMMARY";
            valueListItem3.DisplayText = "Summary";
            valueListItem4.DataValue = "MACHINE";
            valueListItem4.DisplayText = "Per Machine";
            this.optStandards.Items.Add(valueListItem3);
            this.optStandards.Items.Add(valueListItem4);
            this.optStandards.ItemSpacingHorizontal = 5;
            this.optStandards.ItemSpacingVertical = 5;
            this.optStandards.Location = new System.Drawing.Point(340, 296);
            this.optStandards.Name = "optStandards";
            this.optStandards.Size = new System.Drawing.Size(164, 44);
            this.optStandards.TabIndex = 6;
            this.optStandards.Text = "Summary";
            this.optStandards.ValueChanged += new System.EventHandler(this.optStandards_ValueChanged);
            // 
            // chkFail
            // 
            this.chkFail.BackColor = System.Drawing.Color.Transparent;
            this.chkFail.Location = new System.Drawing.Point(44, 140);
            this.chkFail.Name = "chkFail";
            this.chkFail.Size = new System.Drawing.Size(368, 20);
            this.chkFail.TabIndex = 1;
            this.chkFail.Text = "Notification when machines fail to scan";
            this.chkFail.CheckedChanged += new System.EventHandler(this.chkFail_CheckedChanged);
            // 
            // optFail
            // 
            appearance5.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.optFail.Appearance = appearance5;
            this.optFail.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optFail.CheckedIndex = 0;
            this.optFail.Enabled = false;
            this.optFail.ItemAppearance = appearance6;
            valueListItem5.DataValue = "SUMMARY";
            valueListItem5.DisplayText = "Summary";
            valueListItem6.DataValue = "MACHINE";
            valueListItem6.DisplayText = "Per Machine";
            this.optFail.Items.Add(valueListItem5);
            this.optFail.Items.Add(valueListItem6);
            this.optFail.ItemSpacingHorizontal = 5;
            this.optFail.ItemSpacingVertical = 5;
            this.optFail.Location = new System.Drawing.Point(76, 160);
            this.optFail.Name = "optFail";
            this.optFail.Size = new System.Drawing.Size(164, 44);
            this.optFail.TabIndex = 2;
            this.optFail.Text = "Summary";
            this.optFail.ValueChanged += new System.EventHandler(this.optFail_ValueChanged);
            // 
            // optChange
            // 
            appearance7.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.optChange.Appearance = appearance7;
            this.optChange.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optChange.CheckedIndex = 0;
            this.optChange.Enabled = false;
            this.optChange.ItemAppearance = appearance8;
            valueListItem7.DataValue = "SUMMARY";
            valueListItem7.DisplayText = "Summary";
            valueListItem8.DataValue = "MACHINE";
            valueListItem8.DisplayText = "Per Machine";
            this.optChange.Items.Add(valueListItem7);
            this.optChange.Items.Add(valueListItem8);
            this.optChange.ItemSpacingHorizontal = 5;
            this.optChange.ItemSpacingVertical = 5;
            this.optChange.Location = new System.Drawing.Point(72, 400);
            this.optChange.Name = "optChange";
            this.optChange.Size = new System.Drawing.Size(164, 44);
            this.optChange.TabIndex = 8;
            this.optChange.Text = "Summary";
            this.optChange.ValueChanged += new System.EventHandler(this.optChange_ValueChanged);
            // 
            // chkChange
            // 
            this.chkChange.Location = new System.Drawing.Point(40, 376);
            this.chkChange.Name = "chkChange";
            this.chkChange.Size = new System.Drawing.Size(204, 20);
            this.chkChange.TabIndex = 7;
            this.chkChange.Text = "Notification when changes detected";
            this.chkChange.CheckedChanged += new System.EventHandler(this.chkChange_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(28, 216);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 19);
            this.label1.TabIndex = 63;
            this.label1.Text = "Report Events";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(28, 224);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 4);
            this.pictureBox1.TabIndex = 64;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(40, 240);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 19);
            this.label3.TabIndex = 65;
            this.label3.Text = "Licensing Event";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(308, 240);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(115, 19);
            this.label4.TabIndex = 66;
            this.label4.Text = "Standards Event";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label5.Location = new System.Drawing.Point(40, 356);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(189, 19);
            this.label5.TabIndex = 67;
            this.label5.Text = "Change Management Event";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label6.Location = new System.Drawing.Point(308, 356);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(76, 19);
            this.label6.TabIndex = 70;
            this.label6.Text = "Risk Event";
            // 
            // optRisk
            // 
            appearance9.BackColorDisabled = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.optRisk.Appearance = appearance9;
            this.optRisk.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optRisk.CheckedIndex = 0;
            this.optRisk.Enabled = false;
            this.optRisk.ItemAppearance = appearance10;
            valueListItem9.DataValue = "SUMMARY";
            valueListItem9.DisplayText = "Summary";
            valueListItem10.DataValue = "MACHINE";
            valueListItem10.DisplayText = "Per Machine";
            this.optRisk.Items.Add(valueListItem9);
            this.optRisk.Items.Add(valueListItem10);
            this.optRisk.ItemSpacingHorizontal = 5;
            this.optRisk.ItemSpacingVertical = 5;
            this.optRisk.Location = new System.Drawing.Point(340, 400);
            this.optRisk.Name = "optRisk";
            this.optRisk.Size = new System.Drawing.Size(164, 44);
            this.optRisk.TabIndex = 10;
            this.optRisk.Text = "Summary";
            this.optRisk.ValueChanged += new System.EventHandler(this.optRisk_ValueChanged);
            // 
            // chkRisk
            // 
            this.chkRisk.Location = new System.Drawing.Point(308, 376);
            this.chkRisk.Name = "chkRisk";
            this.chkRisk.Size = new System.Drawing.Size(204, 20);
            this.chkRisk.TabIndex = 9;
            this.chkRisk.Text = "Notification when risks are detected";
            this.chkRisk.CheckedChanged += new System.EventHandler(this.chkRisk_CheckedChanged);
            // 
            // ucEventLogs
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.Controls.Add(this.label6);
            this.Controls.Add(this.optRisk);
            this.Controls.Add(this.chkRisk);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.optChange);
            this.Controls.Add(this.chkChange);
            this.Controls.Add(this.optFail);
            this.Controls.Add(this.chkFail);
            this.Controls.Add(this.optStandards);
            this.Controls.Add(this.optLicensing);
            this.Controls.Add(this.lblNotSaved);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkLicense);
            this.Controls.Add(this.chkStandards);
            this.Controls.Add(this.chkScanComplete);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.btnApply);
            this.Name = "ucEventLogs";
            this.Size = new System.Drawing.Size(564, 528);
            ((System.ComponentModel.ISupportInitialize)(this.optLicensing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optStandards)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optFail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optRisk)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


		/// <summary>
		/// Reset just reloads from the database, dropping any unapplied edits.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			RefreshDetails();		
		}

		/// <summary>
		/// Attaches Message to Ctrl and mirrors it on the main status bar. A non-empty message on a
		/// direct child control is what makes btnApply_Click refuse to save. Failures here are only
		/// traced.
		/// </summary>
		private void SetError(Control Ctrl,string Message)
		{
			try
			{
				this.errorProvider1.SetError(Ctrl,Message);
				m_frmMain.SetStatusBarText(Message);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
			}
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// Only direct child controls are checked. The first one with an error message blocks
			// the save. A copy is walked, as GetError may add its icon control to this.Controls.
			foreach(Control Ctrl in new ArrayList(this.Controls))
			{
				if(this.errorProvider1.GetError(Ctrl).Length > 0)
				{
					iQMessageBox.Show(m_frmMain,this.errorProvider1.GetError(Ctrl),"Validation Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
			}

			this.Cursor = Cursors.WaitCursor;

			try
			{
				// Every key is written each time, not only the changed ones: check boxes as Y or
				// N, option sets as their data value. Any exception while building or saving is
				// traced and reported by the catch below.
				ArrayList arrSettings = new ArrayList();
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_COMPLETE",chkScanComplete.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_LICENSE",chkLicense.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_LICENSE_TYPE",optLicensing.Value.ToString()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_STANDARD",chkStandards.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_STANDARD_TYPE",optStandards.Value.ToString()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_FAIL",chkFail.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_FAIL_TYPE",optFail.Value.ToString()));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_CHANGE",chkChange.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
				arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_CHANGE_TYPE",optChange.Value.ToString()));
                arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_RISK", chkRisk.CheckState.Equals(CheckState.Checked) ? "Y" : "N"));
                arrSettings.Add(new solvoDor.iQNetScan.Setting("EVENT_RISK_TYPE", optRisk.Value.ToString()));

				// On success the page reloads, which disables Apply and hides the label. On a
				// false result both stay as they are, so the user can try again.
				if(MainApp.Database.SetEventSettings(arrSettings))
				{
					iQMessageBox.Show(m_frmMain,"Event settings saved successfully","Event settings saved",MessageBoxButtons.OK,MessageBoxIcon.Information);
					m_frmMain.SetStatusBarText("Event settings saved successfully");
					lblNotSaved.Visible = false;
					RefreshDetails();
				}
				else
				{
					iQMessageBox.Show(m_frmMain,"Failed to save the event settings","Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					m_frmMain.SetStatusBarText("Failed to save the event settings");				
				}

			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError,ex);
				iQMessageBox.Show(m_frmMain,"Failed to save the event settings: " + ex.Message,"Save failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				m_frmMain.SetStatusBarText("Event save failed: " + ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

        internal override bool HasUnappliedChanges() 
		{ 
			// Apply is enabled by every change handler and disabled only in RefreshDetails, so it
			// serves as the dirty flag.
			return btnApply.Enabled; 
		}

        internal override bool IsEnterprise() 
		{ 
			return true; 
		}

		/// <summary>
		/// Every change handler shows the not-saved label and enables Apply. The check box handlers
		/// that have a matching option set also enable that set only while the box is checked.
		/// </summary>
		private void chkScanComplete_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

		private void chkLicense_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
			// The summary or per-machine choice is editable only while licensing notifications are
			// on, but its value is still saved when disabled.
			optLicensing.Enabled = chkLicense.Checked;
		}

		private void chkStandards_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
			optStandards.Enabled = chkStandards.Checked;
		}

		private void chkFail_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
			optFail.Enabled = chkFail.Checked;
		}

		private void chkChange_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
			optChange.Enabled = chkChange.Checked;
		}

		private void chkRisk_CheckedChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
			optRisk.Enabled = chkRisk.Checked;
		}

		/// <summary>
		/// Option set changes only mark the page dirty.
		/// </summary>
		private void optRisk_ValueChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

		private void optChange_ValueChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

		private void optStandards_ValueChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

		private void optLicensing_ValueChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

		private void optFail_ValueChanged(object sender, System.EventArgs e)
		{
			lblNotSaved.Visible = true;		
			btnApply.Enabled = true;
		}

        /// <summary>
        /// Reloads only when a Site or Sites data change has been recorded. The reload discards any
        /// unapplied edits on this page and clears the recorded changes.
        /// </summary>
        override internal void BeforeDisplay() { if (m_hashChanged.ContainsKey(DataChangeTypes.Site)
                                                 || m_hashChanged.ContainsKey(DataChangeTypes.Sites))
            RefreshDetails(); }

	}
}
