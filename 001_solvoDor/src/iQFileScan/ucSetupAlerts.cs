/*
 * A page for editing a ScanTemplate's email alert and result-retention settings, then saving the
 * template through the base page's m_db and moving on through m_fs. SetupTemplate has to run
 * before Reload or Apply, because both read and write m_template directly. Reload turns the
 * template's AlertSettings flags and DeleteDays into option selections, and btnSave_Click turns
 * the selections back into the template. The ValueChanged handlers keep dependent controls in
 * step: the alert checkbox gates the alert-type and save options, and the save option in turn
 * gates the retention controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using solvoDor.iQNetScan.GUI;
using solvoDor.iQFileScan.DataClasses;
using iQMessageBox = solvoDor.iQNetScan.iQMessageBox;

namespace solvoDor.iQFileScan
{
	internal class ucSetupAlerts : FileScanPage
	{
        private Infragistics.Win.Misc.UltraButton btnSave;
		private Infragistics.Win.Misc.UltraButton btnReset;
		private Infragistics.Win.Misc.UltraButton btnBack;

		/// <summary>
		/// The template being edited. SetupTemplate assigns it and btnBack_Click clears it, so
		/// Reload or Apply run while it is null would throw.
		/// </summary>
		private ScanTemplate m_template;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optSaveResults;
		private Infragistics.Win.UltraWinEditors.UltraCurrencyEditor numDeleteDays;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkAlertsEnable;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optAlertType;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numGreater;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor numLess;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox4;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optAlertSave;
		private Infragistics.Win.Misc.UltraLabel lblGreater;
		private Infragistics.Win.Misc.UltraLabel lblLess;
        private Infragistics.Win.Misc.UltraLabel lblDeleteDays;
  
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ucSetupAlerts(iQFileScan fs) : base(fs)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucSetupAlerts));
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this.btnSave = new Infragistics.Win.Misc.UltraButton();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnBack = new Infragistics.Win.Misc.UltraButton();
            this.label2 = new System.Windows.Forms.Label();
            this.optSaveResults = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.numDeleteDays = new Infragistics.Win.UltraWinEditors.UltraCurrencyEditor();
            this.lblDeleteDays = new Infragistics.Win.Misc.UltraLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.chkAlertsEnable = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.optAlertType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.numGreater = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.numLess = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.optAlertSave = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblGreater = new Infragistics.Win.Misc.UltraLabel();
            this.lblLess = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.optSaveResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDeleteDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optAlertType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreater)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optAlertSave)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(552, 440);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 69;
            this.btnSave.Text = "Apply";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(472, 440);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 68;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.Location = new System.Drawing.Point(24, 440);
            this.btnBack.Name = "btnBack";
            this.btnBack.TabIndex = 67;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(16, 312);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(127, 19);
            this.label2.TabIndex = 50;
            this.label2.Text = "Save Scan Results";
            // 
            // optSaveResults
            // 
            appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.optSaveResults.Appearance = appearance3;
            this.optSaveResults.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optSaveResults.ItemAppearance = appearance1;
            valueListItem1.DataValue = "DAYS";
            valueListItem1.DisplayText = "Save scan results for:";
            valueListItem2.DataValue = "FOREVER";
            valueListItem2.DisplayText = "Save scan results forever";
            this.optSaveResults.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.optSaveResults.ItemSpacingVertical = 13;
            this.optSaveResults.Location = new System.Drawing.Point(32, 336);
            this.optSaveResults.Name = "optSaveResults";
            this.optSaveResults.Size = new System.Drawing.Size(152, 60);
            this.optSaveResults.TabIndex = 0;
            this.optSaveResults.ValueChanged += new System.EventHandler(this.optSaveResults_ValueChanged);
            // 
            // numDeleteDays
            // 
            this.numDeleteDays.FormatString = "";
            this.numDeleteDays.Location = new System.Drawing.Point(168, 336);
            this.numDeleteDays.MaskInput = "nn";
            this.numDeleteDays.Name = "numDeleteDays";
            this.numDeleteDays.Size = new System.Drawing.Size(40, 21);
            this.numDeleteDays.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.numDeleteDays.TabIndex = 70;
            // 
            // lblDeleteDays
            // 
            appearance5.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.lblDeleteDays.Appearance = appearance5;
            this.lblDeleteDays.Location = new System.Drawing.Point(208, 336);
            this.lblDeleteDays.Name = "lblDeleteDays";
            this.lblDeleteDays.Size = new System.Drawing.Size(32, 21);
            this.lblDeleteDays.TabIndex = 54;
            this.lblDeleteDays.Text = "days";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 19);
            this.label3.TabIndex = 71;
            this.label3.Text = "Email Alerts";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(16, 24);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(607, 4);
            this.pictureBox2.TabIndex = 72;
            this.pictureBox2.TabStop = false;
            // 
            // chkAlertsEnable
            // 
            this.chkAlertsEnable.Location = new System.Drawing.Point(32, 40);
            this.chkAlertsEnable.Name = "chkAlertsEnable";
            this.chkAlertsEnable.Size = new System.Drawing.Size(216, 24);
            this.chkAlertsEnable.TabIndex = 73;
            this.chkAlertsEnable.Text = "Send an email when a scan completes";
            this.chkAlertsEnable.CheckedChanged += new System.EventHandler(this.chkAlertsEnable_CheckedChanged);
            // 
            // optAlertType
            // 
            appearance4.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.optAlertType.Appearance = appearance4;
            this.optAlertType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optAlertType.ItemAppearance = appearance2;
            valueListItem3.DataValue = "ALWAYS";
            valueListItem3.DisplayText = "Send an email after every scan";
            valueListItem4.DataValue = "GREATER";
            valueListItem4.DisplayText = "Send an email if more than";
            valueListItem5.DataValue = "LESS";
            valueListItem5.DisplayText = "Send an email if fewer than";
            this.optAlertType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem3,
            valueListItem4,
            valueListItem5});
            this.optAlertType.ItemSpacingVertical = 13;
            this.optAlertType.Location = new System.Drawing.Point(56, 64);
            this.optAlertType.Name = "optAlertType";
            this.optAlertType.Size = new System.Drawing.Size(176, 80);
            this.optAlertType.TabIndex = 74;
            this.optAlertType.ValueChanged += new System.EventHandler(this.optAlertType_ValueChanged);
            // 
            // numGreater
            // 
            this.numGreater.Location = new System.Drawing.Point(224, 96);
            this.numGreater.Name = "numGreater";
            this.numGreater.Size = new System.Drawing.Size(80, 21);
            this.numGreater.TabIndex = 75;
            // 
            // numLess
            // 
            this.numLess.Location = new System.Drawing.Point(224, 120);
            this.numLess.Name = "numLess";
            this.numLess.Size = new System.Drawing.Size(80, 21);
            this.numLess.TabIndex = 75;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(16, 320);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(607, 4);
            this.pictureBox3.TabIndex = 77;
            this.pictureBox3.TabStop = false;
            // 
            // optAlertSave
            // 
            appearance6.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.optAlertSave.Appearance = appearance6;
            this.optAlertSave.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optAlertSave.CheckedIndex = 0;
            this.optAlertSave.ItemAppearance = appearance9;
            valueListItem6.DataValue = "ALERT";
            valueListItem6.DisplayText = "Only save scan results when an email is sent";
            valueListItem7.DataValue = "ALWAYS";
            valueListItem7.DisplayText = "Always save scan results";
            valueListItem8.DataValue = "NEVER";
            valueListItem8.DisplayText = "Never save save results (after the email is sent, the results will be deleted)";
            this.optAlertSave.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7,
            valueListItem8});
            this.optAlertSave.ItemSpacingVertical = 13;
            this.optAlertSave.Location = new System.Drawing.Point(56, 184);
            this.optAlertSave.Name = "optAlertSave";
            this.optAlertSave.Size = new System.Drawing.Size(400, 80);
            this.optAlertSave.TabIndex = 0;
            this.optAlertSave.Text = "Only save scan results when an email is sent";
            this.optAlertSave.ValueChanged += new System.EventHandler(this.optAlertSave_ValueChanged);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(56, 160);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(384, 4);
            this.pictureBox4.TabIndex = 78;
            this.pictureBox4.TabStop = false;
            // 
            // lblGreater
            // 
            appearance8.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.lblGreater.Appearance = appearance8;
            this.lblGreater.Location = new System.Drawing.Point(312, 96);
            this.lblGreater.Name = "lblGreater";
            this.lblGreater.Size = new System.Drawing.Size(96, 21);
            this.lblGreater.TabIndex = 79;
            this.lblGreater.Text = "files are found";
            // 
            // lblLess
            // 
            appearance7.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.lblLess.Appearance = appearance7;
            this.lblLess.Location = new System.Drawing.Point(312, 120);
            this.lblLess.Name = "lblLess";
            this.lblLess.Size = new System.Drawing.Size(96, 21);
            this.lblLess.TabIndex = 79;
            this.lblLess.Text = "files are found";
            // 
            // ucSetupAlerts
            // 
            this.Controls.Add(this.lblGreater);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.numGreater);
            this.Controls.Add(this.chkAlertsEnable);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.numDeleteDays);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.optSaveResults);
            this.Controls.Add(this.lblDeleteDays);
            this.Controls.Add(this.numLess);
            this.Controls.Add(this.optAlertType);
            this.Controls.Add(this.optAlertSave);
            this.Controls.Add(this.lblLess);
            this.Name = "ucSetupAlerts";
            this.Size = new System.Drawing.Size(639, 476);
            ((System.ComponentModel.ISupportInitialize)(this.optSaveResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDeleteDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optAlertType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreater)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optAlertSave)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Encoding read here: DeleteDays -1 means keep forever, 0 means never save, and a positive
        /// value is a day count. AlertSettings holds one alert type plus an optional OnlyIfSave
        /// bit.
        /// </summary>
        internal override void Reload()
        {
            // Any value other than DontSend counts as enabled, including OnlyIfSave on its own.
            chkAlertsEnable.Checked = (m_template.AlertSettings != (int)AlertOptions.DontSend);
            optAlertType.Enabled = chkAlertsEnable.Checked;
            
            // Work out which option should be displayed as checked
            switch (m_template.AlertSettings & ~(int)AlertOptions.OnlyIfSave)
            {
                // OnlyIfSave has been masked off above, so SendIfMore|OnlyIfSave still reaches the
                // SendIfMore case.
                case (int)AlertOptions.SendAlways:
                    optAlertType.CheckedIndex = 0;
                    numGreater.ResetValue();
                    numGreater.Enabled = false;
                    lblGreater.Enabled = false;
                    numLess.ResetValue();
                    numLess.Enabled = false;
                    lblLess.Enabled = false;
                    break;
                case (int)AlertOptions.SendIfMore:
                    optAlertType.CheckedIndex = 1;
                    numGreater.Value = m_template.AlertFiles;
                    numGreater.Enabled = true;
                    lblGreater.Enabled = true;
                    numLess.ResetValue();
                    numLess.Enabled = false;
                    lblLess.Enabled = false;
                    break;
                case (int)AlertOptions.SendIfFewer:
                    optAlertType.CheckedIndex = 2;
                    numGreater.ResetValue();
                    numGreater.Enabled = false;
                    lblGreater.Enabled = false;
                    numLess.Value = m_template.AlertFiles;
                    numLess.Enabled = true;
                    lblLess.Enabled = true;
                    break;
                // Any other flag combination is shown as "every scan", with both threshold boxes
                // reset and disabled.
                default:
                    optAlertType.CheckedIndex = 0;
                    numGreater.ResetValue();
                    numGreater.Enabled = false;
                    lblGreater.Enabled = false;
                    numLess.ResetValue();
                    numLess.Enabled = false;
                    lblLess.Enabled = false;
                    break;
            }

            // Should we only save if sending an alert?
            optAlertSave.Enabled = chkAlertsEnable.Checked;
            // For example, SendIfFewer|OnlyIfSave selects ALERT whatever DeleteDays holds. Without
            // the bit, DeleteDays 0 selects NEVER and anything else selects ALWAYS.
            if ((m_template.AlertSettings & (int)AlertOptions.OnlyIfSave) != 0)
                optAlertSave.CheckedIndex = 0;
            else if (m_template.DeleteDays == 0)
                optAlertSave.CheckedIndex = 2;
            else
                optAlertSave.CheckedIndex = 1;

            // NEVER greys out the whole retention group, matching optAlertSave_ValueChanged.
            optSaveResults.Enabled = (optAlertSave.CheckedIndex != 2);
            if (m_template.DeleteDays != -1)
                optSaveResults.CheckedIndex = 0;
            else
                optSaveResults.CheckedIndex = 1;

            numDeleteDays.Enabled = (optSaveResults.CheckedIndex == 0) && optSaveResults.Enabled;
            lblDeleteDays.Enabled = numDeleteDays.Enabled;
            // When the day count isn't in use, for example DeleteDays -1 (forever), the box shows
            // 14 so it has a sensible value if the user later picks DAYS.
            if ((optSaveResults.CheckedIndex == 0) && optSaveResults.Enabled)
                numDeleteDays.Value = m_template.DeleteDays;
            else
                numDeleteDays.Value = 14;
        }

		/// <summary>
		/// Refuses to enable alerts until email settings exist, and unchecks the box again. If that
		/// change raises this handler again, Checked is then false, so the message is not repeated.
		/// </summary>
		private void chkAlertsEnable_CheckedChanged(object sender, EventArgs e)
		{
            if (!m_db.EmailSettingsConfigured() && chkAlertsEnable.Checked)
            {
                iQMessageBox.Show(iQNetScanApplicationPluginBase.MainForm, "Email settings must be configured before enabling alerts\nThis is done under Configuration - Email Alerts", "No email settings", 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                chkAlertsEnable.Checked = false;
            }

            optAlertType.Enabled = chkAlertsEnable.Checked;
            optAlertSave.Enabled = chkAlertsEnable.Checked;
            // Both handlers test chkAlertsEnable.Checked, so they are called directly here to
            // refresh the threshold and retention enables after the checkbox changes.
            optAlertType_ValueChanged(sender, e);
            optAlertSave_ValueChanged(sender, e);
		}

        /// <summary>
        /// Must be called before the page is shown, since Reload reads the template without a null
        /// check.
        /// </summary>
        internal void SetupTemplate(ScanTemplate template)
        {
            m_template = template;
        }       

		/// <summary>
		/// Drops the reference to the edited template, then goes back to the filters page without
		/// saving.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			m_template = null;
            m_fs.Display("SetupFilters", false);
		}

		/// <summary>
		/// Writes the controls back into m_template in the same encoding that Reload reads. A
		/// threshold is stored only for GREATER or LESS, and AlertFiles is -1 otherwise.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
            if (chkAlertsEnable.Checked)
            {
                // CheckedIndex -1 means no alert-type option is selected, and CheckedItem would be
                // null below.
                if (optAlertType.CheckedIndex == -1)
                {
                    iQMessageBox.Show("Please select when you would like to receive emails", "Email option not set", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    optAlertType.Focus();
                    return;
                }

                // Check the dialog box controls and save their values to the template
                if (optAlertType.CheckedItem.DataValue.Equals("GREATER"))
                {
                    m_template.AlertSettings = (int)AlertOptions.SendIfMore;
                    m_template.AlertFiles = Convert.ToInt64(numGreater.Value);
                }
                else if (optAlertType.CheckedItem.DataValue.Equals("LESS"))
                {
                    m_template.AlertSettings = (int)AlertOptions.SendIfFewer;
                    m_template.AlertFiles = Convert.ToInt64(numLess.Value);
                }
                else
                {
                    m_template.AlertSettings = (int)AlertOptions.SendAlways;
                    m_template.AlertFiles = -1;
                }

                // ALERT adds the OnlyIfSave bit on top of the chosen type, for example
                // SendIfMore|OnlyIfSave.
                if (optAlertSave.CheckedItem.DataValue.Equals("ALERT"))
                    m_template.AlertSettings |= (int)AlertOptions.OnlyIfSave;
            }
            else
            {
                m_template.AlertSettings = (int)AlertOptions.DontSend;
                m_template.AlertFiles = -1;
            }

            // optSaveResults is disabled only when NEVER is chosen, and that maps to DeleteDays 0.
            // Otherwise DAYS stores the day count (for example 30) and FOREVER stores -1.
            if (!optSaveResults.Enabled)
            {
                m_template.DeleteDays = 0;
            }
            else if (optSaveResults.CheckedItem.DataValue.Equals("DAYS"))
            {
                m_template.DeleteDays = Convert.ToInt32(numDeleteDays.Value);
            }
            else
            {
                m_template.DeleteDays = -1;
            }

			// ID -1 marks a template that has not been stored yet, so it is created rather than
			// updated.
			if(m_template.ID == -1)
				m_db.CreateTemplate(m_template);
			else
				m_db.UpdateTemplate(m_template);

			// After saving, the page moves on to "SetupScan".
			iQMessageBox.Show("Template Saved Successfully",  "Template Saved", 
				MessageBoxButtons.OK, MessageBoxIcon.Information);
            m_fs.Display("SetupScan");
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			Reload();
		}

		/// <summary>
		/// The day count is enabled only for DAYS. A null CheckedItem is treated the same as
		/// FOREVER.
		/// </summary>
		private void optSaveResults_ValueChanged(object sender, EventArgs e)
		{
			if (optSaveResults.CheckedItem != null && optSaveResults.CheckedItem.DataValue.Equals("DAYS"))
			{
				numDeleteDays.Enabled = true;
                lblDeleteDays.Enabled = true;
			}
			else
			{
				numDeleteDays.Enabled = false;
                lblDeleteDays.Enabled = false;
			}
		}

		/// <summary>
		/// Only the threshold box for the selected type is enabled, and btnSave_Click reads only
		/// that box's value.
		/// </summary>
		private void optAlertType_ValueChanged(object sender, EventArgs e)
		{
            if (chkAlertsEnable.Checked && optAlertType.CheckedItem != null && optAlertType.CheckedItem.DataValue.Equals("GREATER"))
			{
                numGreater.Enabled = true;
                lblGreater.Enabled = true;
                numLess.Enabled = false;
                lblLess.Enabled = false;
			}
			else if (chkAlertsEnable.Checked && optAlertType.CheckedItem != null && optAlertType.CheckedItem.DataValue.Equals("LESS"))
			{
                numLess.Enabled = true;
                lblLess.Enabled = true;
                numGreater.Enabled = false;
                lblGreater.Enabled = false;
			}
			else
			{
                numLess.Enabled = false;
                lblLess.Enabled = false;
                numGreater.Enabled = false;
                lblGreater.Enabled = false;
			}
		}

		/// <summary>
		/// NEVER disables the whole retention group. Any other choice re-enables it and hands off
		/// to optSaveResults_ValueChanged so the day count box follows the DAYS/FOREVER choice.
		/// </summary>
		private void optAlertSave_ValueChanged(object sender, EventArgs e)
		{
            if (chkAlertsEnable.Checked && optAlertSave.CheckedItem != null && optAlertSave.CheckedItem.DataValue.Equals("NEVER"))
			{
                optSaveResults.Enabled = false;
                numDeleteDays.Enabled = false;
                lblDeleteDays.Enabled = false;
			}
			else
			{
                optSaveResults.Enabled = true;
                optSaveResults_ValueChanged(sender, e);
			}
		}
	}
}
