/*
 * Provides a two-tab dialog for risk and category data. The Update/Restore tab fetches the data
 * from the web or reads it from a backup XML file; the Backup tab exports it to a file. The tab
 * handler swaps which panel is visible, and the method option set swaps the web type choice for
 * the file path controls. Start stores the overwrite checkbox as RISK_OVERWRITE, which Load reads
 * back when the form opens. Both browse buttons share one OpenFileDialog. A restore or download
 * that starts successfully sets a MainApp waiting flag and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using solvoDor.iQNetScan;

namespace solvoDor.iQNetScan.GUI
{
	public class frmImportExport : System.Windows.Forms.Form
	{
		private Infragistics.Win.UltraWinTabControl.UltraTabStripControl ultraTabStripControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private System.Windows.Forms.Panel pnlUpdate;
		private System.Windows.Forms.Label lblMethod;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optMethods;
		private System.Windows.Forms.GroupBox grpBackupSettings;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optUpdateType;
		/// <summary>
		/// Read-only, so its text comes only from btnBrowse_Click. It sits at the same spot as
		/// optUpdateType, and optMethods_ValueChanged shows just one of the two.
		/// </summary>
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Label lblUpdateType;
		private System.Windows.Forms.Label lblUpdatePath;
		private Infragistics.Win.Misc.UltraButton btnBrowse;
		private Infragistics.Win.Misc.UltraButton btnStart;
		/// <summary>
		/// Passed to the web Download calls and stored as RISK_OVERWRITE on Start.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkOverwrite;
		private System.Windows.Forms.Panel pnlBackup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtSavePath;
		private Infragistics.Win.Misc.UltraButton btnSaveBrowse;
		private System.Windows.Forms.Label label2;
		private Infragistics.Win.Misc.UltraButton btnBackup;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optBackupType;
		/// <summary>
		/// Shared by both browse buttons, so each handler sets CheckFileExists before showing it.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmImportExport()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab(true);
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmImportExport));
            this.ultraTabStripControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabStripControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.pnlUpdate = new System.Windows.Forms.Panel();
            this.grpBackupSettings = new System.Windows.Forms.GroupBox();
            this.chkOverwrite = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.optUpdateType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.lblUpdatePath = new System.Windows.Forms.Label();
            this.btnBrowse = new Infragistics.Win.Misc.UltraButton();
            this.lblUpdateType = new System.Windows.Forms.Label();
            this.optMethods = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.lblMethod = new System.Windows.Forms.Label();
            this.btnStart = new Infragistics.Win.Misc.UltraButton();
            this.pnlBackup = new System.Windows.Forms.Panel();
            this.btnBackup = new Infragistics.Win.Misc.UltraButton();
            this.txtSavePath = new System.Windows.Forms.TextBox();
            this.btnSaveBrowse = new Infragistics.Win.Misc.UltraButton();
            this.optBackupType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabStripControl1)).BeginInit();
            this.ultraTabStripControl1.SuspendLayout();
            this.pnlUpdate.SuspendLayout();
            this.grpBackupSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optUpdateType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optMethods)).BeginInit();
            this.pnlBackup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optBackupType)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraTabStripControl1
            // 
            this.ultraTabStripControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabStripControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraTabStripControl1.Location = new System.Drawing.Point(0, 0);
            this.ultraTabStripControl1.Name = "ultraTabStripControl1";
            this.ultraTabStripControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.ultraTabStripControl1.Size = new System.Drawing.Size(506, 24);
            this.ultraTabStripControl1.TabIndex = 1;
            ultraTab1.Key = "update";
            ultraTab1.Text = "Update/Restore";
            ultraTab2.Key = "backup";
            ultraTab2.Text = "Backup";
            this.ultraTabStripControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2});
            this.ultraTabStripControl1.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.ultraTabStripControl1_SelectedTabChanged);
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(1, 23);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(502, 0);
            // 
            // pnlUpdate
            // 
            this.pnlUpdate.Controls.Add(this.grpBackupSettings);
            this.pnlUpdate.Controls.Add(this.optMethods);
            this.pnlUpdate.Controls.Add(this.lblMethod);
            this.pnlUpdate.Controls.Add(this.btnStart);
            this.pnlUpdate.Location = new System.Drawing.Point(0, 248);
            this.pnlUpdate.Name = "pnlUpdate";
            this.pnlUpdate.Size = new System.Drawing.Size(504, 192);
            this.pnlUpdate.TabIndex = 2;
            // 
            // grpBackupSettings
            // 
            this.grpBackupSettings.Controls.Add(this.chkOverwrite);
            this.grpBackupSettings.Controls.Add(this.txtPath);
            this.grpBackupSettings.Controls.Add(this.optUpdateType);
            this.grpBackupSettings.Controls.Add(this.lblUpdatePath);
            this.grpBackupSettings.Controls.Add(this.btnBrowse);
            this.grpBackupSettings.Controls.Add(this.lblUpdateType);
            this.grpBackupSettings.Location = new System.Drawing.Point(16, 72);
            this.grpBackupSettings.Name = "grpBackupSettings";
            this.grpBackupSettings.Size = new System.Drawing.Size(472, 80);
            this.grpBackupSettings.TabIndex = 2;
            this.grpBackupSettings.TabStop = false;
            this.grpBackupSettings.Text = "Update Settings";
            // 
            // chkOverwrite
            // 
            this.chkOverwrite.BackColor = System.Drawing.Color.Transparent;
            this.chkOverwrite.Location = new System.Drawing.Point(96, 48);
            this.chkOverwrite.Name = "chkOverwrite";
            this.chkOverwrite.Size = new System.Drawing.Size(160, 24);
            this.chkOverwrite.TabIndex = 9;
            this.chkOverwrite.Text = "Overwrite existing settings";
            // 
            // txtPath
            // 
            this.txtPath.BackColor = System.Drawing.Color.White;
            this.txtPath.Location = new System.Drawing.Point(96, 24);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new System.Drawing.Size(288, 20);
            this.txtPath.TabIndex = 4;
            this.txtPath.Text = "";
            this.txtPath.Visible = false;
            // 
            // optUpdateType
            // 
            this.optUpdateType.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.optUpdateType.CheckedIndex = 0;
            this.optUpdateType.ItemAppearance = appearance7;
            valueListItem1.DataValue = "Risks";
            valueListItem1.DisplayText = "Risks";
            valueListItem2.DataValue = "Categories";
            valueListItem2.DisplayText = "Categories";
            this.optUpdateType.Items.Add(valueListItem1);
            this.optUpdateType.Items.Add(valueListItem2);
            this.optUpdateType.Location = new System.Drawing.Point(96, 24);
            this.optUpdateType.Name = "optUpdateType";
            this.optUpdateType.Size = new System.Drawing.Size(152, 24);
            this.optUpdateType.TabIndex = 0;
            this.optUpdateType.Text = "Risks";
            // 
            // lblUpdatePath
            // 
            this.lblUpdatePath.Location = new System.Drawing.Point(16, 24);
            this.lblUpdatePath.Name = "lblUpdatePath";
            this.lblUpdatePath.TabIndex = 5;
            this.lblUpdatePath.Text = "Update Path :";
            this.lblUpdatePath.Visible = false;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(395, 23);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(64, 23);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Visible = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblUpdateType
            // 
            this.lblUpdateType.Location = new System.Drawing.Point(16, 24);
            this.lblUpdateType.Name = "lblUpdateType";
            this.lblUpdateType.TabIndex = 3;
            this.lblUpdateType.Text = "Update Type :";
            // 
            // optMethods
            // 
            this.optMethods.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.optMethods.CheckedIndex = 0;
            this.optMethods.ItemAppearance = appearance8;
            valueListItem3.DataValue = "web";
            valueListItem3.DisplayText = "Web (www.solvodor.com)";
            valueListItem4.DataValue = "backup";
            valueListItem4.DisplayText = "Backup (from file)";
            this.optMethods.Items.Add(valueListItem3);
            this.optMethods.Items.Add(valueListItem4);
            this.optMethods.ItemSpacingHorizontal = 5;
            this.optMethods.ItemSpacingVertical = 5;
            this.optMethods.Location = new System.Drawing.Point(112, 16);
            this.optMethods.Name = "optMethods";
            this.optMethods.Size = new System.Drawing.Size(216, 48);
            this.optMethods.TabIndex = 1;
            this.optMethods.Text = "Web (www.solvodor.com)";
            this.optMethods.ValueChanged += new System.EventHandler(this.optMethods_ValueChanged);
            // 
            // lblMethod
            // 
            this.lblMethod.Location = new System.Drawing.Point(16, 16);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.TabIndex = 0;
            this.lblMethod.Text = "Update Method :";
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(424, 160);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(64, 23);
            this.btnStart.TabIndex = 9;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // pnlBackup
            // 
            this.pnlBackup.Controls.Add(this.btnBackup);
            this.pnlBackup.Controls.Add(this.txtSavePath);
            this.pnlBackup.Controls.Add(this.btnSaveBrowse);
            this.pnlBackup.Controls.Add(this.optBackupType);
            this.pnlBackup.Controls.Add(this.label1);
            this.pnlBackup.Controls.Add(this.label2);
            this.pnlBackup.Location = new System.Drawing.Point(0, 32);
            this.pnlBackup.Name = "pnlBackup";
            this.pnlBackup.Size = new System.Drawing.Size(504, 192);
            this.pnlBackup.TabIndex = 3;
            this.pnlBackup.Visible = false;
            // 
            // btnBackup
            // 
            this.btnBackup.Location = new System.Drawing.Point(424, 160);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(64, 23);
            this.btnBackup.TabIndex = 13;
            this.btnBackup.Text = "Backup";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // txtSavePath
            // 
            this.txtSavePath.BackColor = System.Drawing.Color.White;
            this.txtSavePath.Location = new System.Drawing.Point(104, 40);
            this.txtSavePath.Name = "txtSavePath";
            this.txtSavePath.ReadOnly = true;
            this.txtSavePath.Size = new System.Drawing.Size(312, 20);
            this.txtSavePath.TabIndex = 9;
            this.txtSavePath.Text = "";
            // 
            // btnSaveBrowse
            // 
            this.btnSaveBrowse.Location = new System.Drawing.Point(424, 40);
            this.btnSaveBrowse.Name = "btnSaveBrowse";
            this.btnSaveBrowse.Size = new System.Drawing.Size(64, 23);
            this.btnSaveBrowse.TabIndex = 10;
            this.btnSaveBrowse.Text = "Browse";
            this.btnSaveBrowse.Click += new System.EventHandler(this.btnSaveBrowse_Click);
            // 
            // optBackupType
            // 
            this.optBackupType.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.optBackupType.CheckedIndex = 0;
            this.optBackupType.ItemAppearance = appearance9;
            valueListItem5.DataValue = "Risks";
            valueListItem5.DisplayText = "Risks";
            valueListItem6.DataValue = "Categories";
            valueListItem6.DisplayText = "Categories";
            this.optBackupType.Items.Add(valueListItem5);
            this.optBackupType.Items.Add(valueListItem6);
            this.optBackupType.Location = new System.Drawing.Point(104, 16);
            this.optBackupType.Name = "optBackupType";
            this.optBackupType.Size = new System.Drawing.Size(152, 24);
            this.optBackupType.TabIndex = 4;
            this.optBackupType.Text = "Risks";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.TabIndex = 5;
            this.label1.Text = "Backup Type :";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 40);
            this.label2.Name = "label2";
            this.label2.TabIndex = 11;
            this.label2.Text = "Save Path :";
            this.label2.Visible = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "dat";
            this.openFileDialog.Filter = "iQNetScan Backup File | *.dat";
            // 
            // frmImportExport
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
            this.ClientSize = new System.Drawing.Size(506, 456);
            this.Controls.Add(this.pnlUpdate);
            this.Controls.Add(this.pnlBackup);
            this.Controls.Add(this.ultraTabStripControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmImportExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Risks & Categories";
            this.Load += new System.EventHandler(this.frmImportExport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabStripControl1)).EndInit();
            this.ultraTabStripControl1.ResumeLayout(false);
            this.pnlUpdate.ResumeLayout(false);
            this.grpBackupSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optUpdateType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optMethods)).EndInit();
            this.pnlBackup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optBackupType)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// "web" shows the update type choice; any other value shows the path label, box and Browse
		/// button in the same place instead.
		/// </summary>
		private void optMethods_ValueChanged(object sender, System.EventArgs e)
		{
			if (optMethods.Value.ToString()=="web")
			{
				btnBrowse.Visible=false;
				txtPath.Visible=false;
				optUpdateType.Visible=true;
				lblUpdatePath.Visible=false;
				lblUpdateType.Visible=true;
			}
			else
			{
				btnBrowse.Visible=true;
				txtPath.Visible=true;
				optUpdateType.Visible=false;
				lblUpdatePath.Visible=true;
				lblUpdateType.Visible=false;
			}
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// Saved before the method is checked, so the choice is stored even when the empty-path
			// check below returns early.
			MainApp.Database.SetGlobalSetting("RISK_OVERWRITE", ((chkOverwrite.CheckState.Equals(CheckState.Checked))? "Y":"N"));
			if (optMethods.Value.ToString()=="web")
			{
				WebUpdate();
			}
			else
			{
				if (txtPath.Text=="")
				{
					iQMessageBox.Show("Please specify a valid save path", "No path specified");
					return;
				}
				FileUpdate();
			}
		}

		#region File mangement
		/// <summary>
		/// Loads the whole file as a string, parses it to find the root element, then passes the
		/// raw string, not the parsed document, to the matching restore call.
		/// </summary>
		private void FileUpdate()
		{
			try
			{
				string fileName = txtPath.Text;

				if (System.IO.File.Exists(fileName))
				{
					string xml = null;
					using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName)) 
					{
						xml = reader.ReadToEnd();
						reader.Close();
					}
					System.Xml.XmlDocument document = new System.Xml.XmlDocument();
					// With no resolver, external DTDs or entities named in the file are not
					// fetched while it loads.
					document.XmlResolver = null;
					document.LoadXml(xml);
					// The indexer finds a child element with that name, which for a document is
					// the root, so a file rooted at Risks goes to RestoreRisks. Any other root
					// name shows the verify failure.
					if (document["Risks"] != null)				{
						MainApp.WaitingForRisks = true;
						iQMessageBox.Show(this,"Risks are currently being updated. You will be notified when the update is complete.","Software Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						ServiceCommunications.RestoreRisks(xml);
						// The restore only starts here; the waiting flag set above marks that a
						// completion notice is expected after the form closes.
						this.Close();

					}
					else if (document["Categories"] != null)				{
						MainApp.WaitingForCategories = true;
						iQMessageBox.Show(this,"Categories are currently being updated. You will be notified when the update is complete.","Software Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						ServiceCommunications.RestoreCategories(xml);
						this.Close();

					}
					else
					{
						iQMessageBox.Show("Unable to verify back up file","Failed");
					}

				}
					
				else
				{
					iQMessageBox.Show("Unable to find update file, " + fileName,"Failed");
				}

			}
			catch (Exception e)
			{
				iQMessageBox.Show("Unable to restore the update file, " + e.Message, "Failed");
			}
			finally
			{
				// Runs on every path, including a parse failure caught above.
				this.Cursor = Cursors.Default;
			}

		}
		#endregion

		/// <summary>
		/// Asks for confirmation first; declining returns before the wait cursor is set, though the
		/// finally block still runs.
		/// </summary>
		private void WebUpdate()
		{
			try
			{
				if (iQMessageBox.Show(this,"Currently there are over 8000 applications classified, this may take a few minutes to complete. Do you wish to continue?","Software classifications",MessageBoxButtons.YesNo,MessageBoxIcon.Information) != DialogResult.Yes)
					return;

				this.Cursor = Cursors.WaitCursor;
				
				if (optUpdateType.Value.ToString()=="Risks")
				{
					// A true result means the download began. On false, the message depends on the
					// overwrite choice and the text of Result().
					if (RiskUpdate.Download(chkOverwrite.Checked))
					{
						MainApp.WaitingForRisks = true;
						iQMessageBox.Show(this,"Risks are currently being updated. You will be notified when the update is complete.","Risk Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.Close();
					}
					else if (chkOverwrite.Checked == false)
					{
						// IndexOf returns the match position, so "found" must appear after the
						// first character. For example, "Existing data found" gives 14 and shows
						// the overwrite hint, while a result beginning with "found" gives 0 and
						// falls to the generic message.
						if (RiskUpdate.Result().IndexOf("found") > 0)
						{
							iQMessageBox.Show(this,"You have not chosen to overwrite your existing data. " + RiskUpdate.Result(),"Risk Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						}
						else			
						{
							iQMessageBox.Show(this,"Risk classifications have not been updated. " + RiskUpdate.Result(),"Risk Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						}	
					}
					else
					{
						iQMessageBox.Show(this,"Risk classifications have not been updated. " + RiskUpdate.Result(),"Risk Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				else
				{
					if (CategoryUpdate.Download(chkOverwrite.Checked))
					{
						MainApp.WaitingForCategories = true;
						iQMessageBox.Show(this,"Categories are currently being updated. You will be notified when the update is complete.","Category Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.Close();
					}
					else if (chkOverwrite.Checked == false)
					{
						// Uses the same position test as the risk branch above.
						if (CategoryUpdate.Result().IndexOf("found") > 0)
						{
							iQMessageBox.Show(this,"You have not chosen to overwrite your existing data. " + CategoryUpdate.Result(),"Category Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						}
						else			
						{
							iQMessageBox.Show(this,"Categories have not been updated. " + CategoryUpdate.Result(),"Category Management",MessageBoxButtons.OK,MessageBoxIcon.Information);
						}	

					}
					else
					{
						iQMessageBox.Show(this,"Categories have not been updated. " + CategoryUpdate.Result(),"Categories",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
				
			}
			catch (Exception e)
			{
				iQMessageBox.Show("Unable to update from www.solvodor.com, " + e.Message, "Failed");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void ultraTabStripControl1_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
		{
			// The "backup" key comes from ultraTab2. Docking the shown panel to Fill makes it
			// cover the client area whatever its designer location.
			if (ultraTabStripControl1.SelectedTab.Key == "backup")
			{
				pnlBackup.Visible = true;
				pnlBackup.Dock = DockStyle.Fill;
				pnlUpdate.Visible = false;
			}
			else
			{
				pnlBackup.Visible = false;
				pnlUpdate.Visible = true;
				pnlBackup.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Requires a chosen path. The export reports failure through the out parameter, so a null
		/// exception after the call means the export succeeded.
		/// </summary>
		private void btnBackup_Click(object sender, System.EventArgs e)
		{
			if (txtSavePath.Text=="")
			{
				iQMessageBox.Show("Please specify a valid save path", "No path specified");
				return;
			}
			Exception ex = null;
			if (optBackupType.Value.ToString()=="Risks")
				RiskUpdate.CreateRiskXML(txtSavePath.Text, out ex);
			else
				CategoryUpdate.CreateCategoriesXML(txtSavePath.Text, out ex);

			if (ex == null)
			{
				iQMessageBox.Show("Export completed", "Completed");
			}
			else
				iQMessageBox.Show("Failed to export correctly, " + ex.Message, "Failed");

		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Restoring needs a file that already exists.
			openFileDialog.CheckFileExists = true;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtPath.Text = openFileDialog.FileName;
			}
		}

		private void btnSaveBrowse_Click(object sender, System.EventArgs e)
		{
			// The save path may name a new file, so the existence check is turned off on the
			// shared dialog.
			openFileDialog.CheckFileExists = false;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtSavePath.Text = openFileDialog.FileName;
			}
		}

		private void frmImportExport_Load(object sender, System.EventArgs e)
		{
			// Shrinks the form from its designer height to one panel's worth. Filling with
			// pnlUpdate makes the Update/Restore tab visible first.
			this.Size = new Size(512,264);			
			pnlUpdate.Dock = DockStyle.Fill;
			// A missing setting is created as "N". An existing one checks the box only when its
			// value is exactly "Y"; any other value leaves it unchecked.
			Setting dbSetting = MainApp.Database.GetSetting("RISK_OVERWRITE");
			if (dbSetting != null)
				chkOverwrite.Checked = ((dbSetting.ParamValue == "Y")? true:false);
			else
			{
				MainApp.Database.SetSetting("RISK_OVERWRITE", "N");
				chkOverwrite.Checked = false;
			}
		}
	}
}
