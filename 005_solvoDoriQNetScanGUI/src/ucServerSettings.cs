/*
 * Edits the current site's scan thread and timeout settings, stored as string values under fixed
 * keys. Whenever the page becomes visible, RefreshDetails reads each key and puts it into the
 * controls, using the page's constants for any key that is missing. Every edit turns on Apply and
 * the red notice. Loading also fires these handlers, so RefreshDetails turns both off again in its
 * finally block. Apply writes all four keys, tells the main form that settings changed, and
 * reloads. HasUnappliedChanges reports the state of the Apply button.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Service:ServerSettings page, shown inside frmAbout: the site's advanced scan settings the
	/// service reads when a scan starts (iQNetScan.Initialize). MAXTHREADS and
	/// INITIALTHREADCOUNT size the scan thread pool, THREADMANAGER ("Y"/"N") turns on aborting a
	/// machine's scan after MAXTIMEOUT seconds.
	/// </summary>
	public class ucServerSettings : NetScanPage
	{
		#region Variables

		// The values the database is seeded with (SetDefaultSettings), used when a key is missing.
		private const int DEFAULT_MAXTHREADS = 8;
		/// <summary>
		/// These constants set the boxes' starting values in InitializeComponent and are also the
		/// fallbacks that RefreshDetails passes to ReadSetting.
		/// </summary>
		private const int DEFAULT_INITIALTHREADCOUNT = 8;
		private const string DEFAULT_THREADMANAGER = "Y";
		private const int DEFAULT_MAXTIMEOUT = 240;

		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox picTitle;
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblMaxThreads;
		private System.Windows.Forms.NumericUpDown numMaxThreads;
		private System.Windows.Forms.Label lblInitialThreads;
		private System.Windows.Forms.NumericUpDown numInitialThreads;
		private System.Windows.Forms.CheckBox chkThreadManager;
		private System.Windows.Forms.Label lblMaxTimeout;
		private System.Windows.Forms.NumericUpDown numMaxTimeout;
		private System.Windows.Forms.Label lblNotSaved;
		private System.Windows.Forms.Button btnApply;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Used by Apply to report the settings change and to set the status bar text.
		/// </summary>
		private frmMain m_frmMain = null;

		#endregion Variables

		#region Constructor

		public ucServerSettings(frmMain MainForm)
		{
			InitializeComponent();
			this.Dock = DockStyle.Fill;

			m_frmMain = MainForm;
		}

		#endregion Constructor

		#region Dispose

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Component Designer generated code

		/// <summary>Required method for Designer support.</summary>
		private void InitializeComponent()
		{
			this.lblHeading = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picTitle = new System.Windows.Forms.PictureBox();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblMaxThreads = new System.Windows.Forms.Label();
			this.numMaxThreads = new System.Windows.Forms.NumericUpDown();
			this.lblInitialThreads = new System.Windows.Forms.Label();
			this.numInitialThreads = new System.Windows.Forms.NumericUpDown();
			this.chkThreadManager = new System.Windows.Forms.CheckBox();
			this.lblMaxTimeout = new System.Windows.Forms.Label();
			this.numMaxTimeout = new System.Windows.Forms.NumericUpDown();
			this.lblNotSaved = new System.Windows.Forms.Label();
			this.btnApply = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numMaxThreads)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numInitialThreads)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMaxTimeout)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(68, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Service Settings";
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeading.Location = new System.Drawing.Point(68, 36);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(436, 28);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "Advanced settings the service uses for the scans of this site. They take effect at the next scan.";
			// 
			// picTitle
			// 
			this.picTitle.Location = new System.Drawing.Point(12, 12);
			this.picTitle.Name = "picTitle";
			this.picTitle.Size = new System.Drawing.Size(48, 48);
			this.picTitle.TabIndex = 2;
			this.picTitle.TabStop = false;
			// 
			// lblLine
			// 
			this.lblLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.Location = new System.Drawing.Point(28, 72);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(512, 2);
			this.lblLine.TabIndex = 3;
			// 
			// lblMaxThreads
			// 
			this.lblMaxThreads.Location = new System.Drawing.Point(40, 92);
			this.lblMaxThreads.Name = "lblMaxThreads";
			this.lblMaxThreads.Size = new System.Drawing.Size(260, 20);
			this.lblMaxThreads.TabIndex = 4;
			this.lblMaxThreads.Text = "Maximum number of scanning threads:";
			// 
			// numMaxThreads
			// 
			this.numMaxThreads.Location = new System.Drawing.Point(308, 90);
			this.numMaxThreads.Maximum = new decimal(new int[] {256, 0, 0, 0});
			this.numMaxThreads.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.numMaxThreads.Name = "numMaxThreads";
			this.numMaxThreads.Size = new System.Drawing.Size(80, 20);
			this.numMaxThreads.TabIndex = 5;
			this.numMaxThreads.Value = new decimal(new int[] {DEFAULT_MAXTHREADS, 0, 0, 0});
			this.numMaxThreads.ValueChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// lblInitialThreads
			// 
			this.lblInitialThreads.Location = new System.Drawing.Point(40, 124);
			this.lblInitialThreads.Name = "lblInitialThreads";
			this.lblInitialThreads.Size = new System.Drawing.Size(260, 20);
			this.lblInitialThreads.TabIndex = 6;
			this.lblInitialThreads.Text = "Initial number of scanning threads:";
			// 
			// numInitialThreads
			// 
			this.numInitialThreads.Location = new System.Drawing.Point(308, 122);
			this.numInitialThreads.Maximum = new decimal(new int[] {256, 0, 0, 0});
			this.numInitialThreads.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.numInitialThreads.Name = "numInitialThreads";
			this.numInitialThreads.Size = new System.Drawing.Size(80, 20);
			this.numInitialThreads.TabIndex = 7;
			this.numInitialThreads.Value = new decimal(new int[] {DEFAULT_INITIALTHREADCOUNT, 0, 0, 0});
			this.numInitialThreads.ValueChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// chkThreadManager
			// 
			this.chkThreadManager.Location = new System.Drawing.Point(40, 156);
			this.chkThreadManager.Name = "chkThreadManager";
			this.chkThreadManager.Size = new System.Drawing.Size(480, 20);
			this.chkThreadManager.TabIndex = 8;
			this.chkThreadManager.Text = "Stop scanning a machine that takes longer than the timeout";
			this.chkThreadManager.CheckedChanged += new System.EventHandler(this.chkThreadManager_CheckedChanged);
			// 
			// lblMaxTimeout
			// 
			this.lblMaxTimeout.Location = new System.Drawing.Point(40, 188);
			this.lblMaxTimeout.Name = "lblMaxTimeout";
			this.lblMaxTimeout.Size = new System.Drawing.Size(260, 20);
			this.lblMaxTimeout.TabIndex = 9;
			this.lblMaxTimeout.Text = "Timeout per machine (seconds):";
			// 
			// numMaxTimeout
			// 
			this.numMaxTimeout.Location = new System.Drawing.Point(308, 186);
			this.numMaxTimeout.Maximum = new decimal(new int[] {86400, 0, 0, 0});
			this.numMaxTimeout.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.numMaxTimeout.Name = "numMaxTimeout";
			this.numMaxTimeout.Size = new System.Drawing.Size(80, 20);
			this.numMaxTimeout.TabIndex = 10;
			this.numMaxTimeout.Value = new decimal(new int[] {DEFAULT_MAXTIMEOUT, 0, 0, 0});
			this.numMaxTimeout.ValueChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// lblNotSaved
			// 
			this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
			this.lblNotSaved.Location = new System.Drawing.Point(32, 236);
			this.lblNotSaved.Name = "lblNotSaved";
			this.lblNotSaved.Size = new System.Drawing.Size(260, 20);
			this.lblNotSaved.TabIndex = 11;
			this.lblNotSaved.Text = "Changes have not yet been applied ";
			this.lblNotSaved.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(384, 232);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 24);
			this.btnApply.TabIndex = 12;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ucServerSettings
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lblNotSaved);
			this.Controls.Add(this.numMaxTimeout);
			this.Controls.Add(this.lblMaxTimeout);
			this.Controls.Add(this.chkThreadManager);
			this.Controls.Add(this.numInitialThreads);
			this.Controls.Add(this.lblInitialThreads);
			this.Controls.Add(this.numMaxThreads);
			this.Controls.Add(this.lblMaxThreads);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.picTitle);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTitle);
			this.Name = "ucServerSettings";
			this.Size = new System.Drawing.Size(564, 272);
			this.Tag = "iQNetScan Service Settings";
			this.VisibleChanged += new System.EventHandler(this.ucServerSettings_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.numMaxThreads)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numInitialThreads)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMaxTimeout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Methods

		/// <summary>
		/// Loads the four settings of the current site. A missing key shows its seeded default.
		/// </summary>
		private void RefreshDetails()
		{
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// Each stored number goes through SetNumber, so an out-of-range value is clamped
				// instead of making the NumericUpDown setter throw.
				SetNumber(numMaxThreads, ReadSetting("MAXTHREADS", DEFAULT_MAXTHREADS.ToString()));
				SetNumber(numInitialThreads, ReadSetting("INITIALTHREADCOUNT", DEFAULT_INITIALTHREADCOUNT.ToString()));
				chkThreadManager.Checked = global::iQNetScan.DAL.Utils.GetBool(ReadSetting("THREADMANAGER", DEFAULT_THREADMANAGER));
				SetNumber(numMaxTimeout, ReadSetting("MAXTIMEOUT", DEFAULT_MAXTIMEOUT.ToString()));
				// Set directly because CheckedChanged only fires when the checked state actually
				// changes, so loading the same state would leave the timeout box's enabled state
				// unchanged.
				numMaxTimeout.Enabled = chkThreadManager.Checked;

				m_hashChanged.Clear();
			}
			catch(Exception ex)
			{
				// On a read failure, controls not yet loaded keep their previous values. The
				// finally block still turns Apply off.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
			finally
			{
				// Loading the controls fires their changed handlers; undo that last.
				btnApply.Enabled = false;
				lblNotSaved.Visible = false;
				this.Cursor = Cursors.Default;
			}
		}

		private static string ReadSetting(string Key, string Default)
		{
			// A null result means the key is not stored. For example, with no MAXTIMEOUT entry the
			// caller gets "240".
			Setting setting = MainApp.Database.GetSetting(Key);
			if(setting == null)
				return Default;
			return setting.ParamValue;
		}

		/// <summary>
		/// Shows a stored number, kept inside the box's range.
		/// </summary>
		private static void SetNumber(NumericUpDown Box, string Value)
		{
			decimal dValue = global::iQNetScan.DAL.Utils.GetInt(Value);
			// Clamped to the box's range: a stored MAXTHREADS of 500 gives Max(500, 1) = 500, then
			// Min(500, 256) = 256; a stored 0 shows as 1.
			Box.Value = Math.Min(Math.Max(dValue, Box.Minimum), Box.Maximum);
		}

		/// <summary>
		/// Apply is on exactly when an edit has been made since the last load or save.
		/// </summary>
		internal override bool HasUnappliedChanges()
		{
			// Apply being enabled is the page's only dirty flag, so anything that enables it
			// counts as an unapplied change.
			return btnApply.Enabled;
		}

		#endregion Methods

		#region Events

		/// <summary>
		/// frmAbout shows this page without ShowContent, so it reloads whenever it comes into
		/// view; edits not applied are dropped when the dialog closes.
		/// </summary>
		private void ucServerSettings_VisibleChanged(object sender, System.EventArgs e)
		{
			// VisibleChanged also fires when the page is hidden, and only showing the page reloads
			// it.
			if(this.Visible)
			{
				RefreshDetails();
			}
		}

		private void Setting_Changed(object sender, System.EventArgs e)
		{
			// Also runs while RefreshDetails fills the controls, which is why that method resets
			// both controls last.
			lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		private void chkThreadManager_CheckedChanged(object sender, System.EventArgs e)
		{
			// The timeout box is only editable while the checkbox is on, but Apply saves
			// MAXTIMEOUT either way.
			numMaxTimeout.Enabled = chkThreadManager.Checked;
			Setting_Changed(sender, e);
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// The boxes hold whole numbers, so the int cast keeps the shown value; values are
				// stored as strings.
				MainApp.Database.SetSetting("MAXTHREADS", ((int)numMaxThreads.Value).ToString());
				MainApp.Database.SetSetting("INITIALTHREADCOUNT", ((int)numInitialThreads.Value).ToString());
				// Stored in the same "Y"/"N" form as DEFAULT_THREADMANAGER.
				MainApp.Database.SetSetting("THREADMANAGER", chkThreadManager.Checked ? "Y" : "N");
				MainApp.Database.SetSetting("MAXTIMEOUT", ((int)numMaxTimeout.Value).ToString());

				// The main form is told about the change before the confirmation box opens.
				m_frmMain.DataChanged(NetScanPage.DataChangeTypes.Settings);

				iQMessageBox.Show(this, "Service settings saved successfully", "Service settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
				m_frmMain.SetStatusBarText("Service settings saved successfully");

				// Reloading shows what was stored and turns Apply off.
				RefreshDetails();
			}
			catch(Exception ex)
			{
				// Nothing is reloaded on failure, so the edits stay on screen and Apply stays on
				// for another try.
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(this, "Failed to save the service settings: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#endregion Events
	}
}
