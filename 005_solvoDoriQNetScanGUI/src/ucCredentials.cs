/*
 * Edits the login credentials the scanner uses: one default domain, username and password, plus
 * per-target overrides shown in a two-band grid. RefreshDetails reloads the group list and then
 * either loads the grid directly (domain mode) or selects a group, whose ValueChanged handler
 * loads the grid; ShowCredentials builds a parent/child DataSet from the database members and
 * credentials. Cell and text edits enable the Apply button, which doubles as the unsaved-changes
 * flag. btnApply_Click walks the grid rows back into Credentials objects, adds any cleared entries
 * and saves them all. The m_bRefreshing flag is shared so handlers fired by loading code do
 * nothing until loading ends.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using solvoDor.Collections;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI {
    internal class ucCredentials : NetScanPage
    {

		/// <summary>
		/// Re-entrancy guard shared by RefreshDetails, ShowCredentials and the change handlers;
		/// while true, events raised by programmatic updates are ignored.
		/// </summary>
		private bool m_bRefreshing = false;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox pictureBox4;
        private Infragistics.Win.UltraWinGrid.UltraGrid gridCredentials;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDomain;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtUsername;
        private System.Windows.Forms.Label label4;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtPassword;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Hidden editor with a '*' password character; ShowCredentials sets it as the editor of
        /// both Password columns so grid passwords are masked.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtPassEdit;
        private System.Windows.Forms.Label lblNotSaved;
        private Infragistics.Win.Misc.UltraButton btnApply;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optCredentials;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboGroup;
        private System.Windows.Forms.Label label6;

		/// <summary>
		/// Blank Credentials queued when a Username cell is cleared; btnApply_Click appends them to
		/// the save list and then empties this list.
		/// </summary>
		private System.Collections.ArrayList alRemovedCredentials = new System.Collections.ArrayList();
		private frmMain m_frmMain = null;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private PictureButton picRefreshComputers;
		
		/// <summary>
		/// At construction the group combo is still disabled by the designer, so the first
		/// RefreshDetails goes straight to ShowCredentials in domain mode.
		/// </summary>
		internal ucCredentials( frmMain MainForm )
		{
            InitializeComponent();

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            m_frmMain = MainForm;

			RefreshDetails();
		}

        /// <summary>
        /// Repopulates the group combo and then loads the grid. In domain mode (combo disabled) it
        /// calls ShowCredentials itself; in group mode it only sets SelectedIndex, leaving the grid
        /// load to cboGroup_ValueChanged.
        /// </summary>
        private void RefreshDetails()
        {
            try
            {
                if (m_bRefreshing == true)
                { return;}

                gridCredentials.Visible = false;
                gridCredentials.DataSource = null;

                long lGroupSelected = 0;
                if(cboGroup.Enabled == true)
                {
                    // The current group is read before the combo is cleared so the same group can
                    // be chosen again; if it is gone, index 0 is used.
                    lGroupSelected = Utils.GetLong(cboGroup.Value);
                }

                // Set before the combo is refilled so that the ValueChanged events raised by Clear
                // and Items.Add are ignored by cboGroup_ValueChanged.
                m_bRefreshing = true;

                Hashlist hashGroups = MainApp.Database.GetGroups();

                cboGroup.Clear();
                cboGroup.Items.Clear();
                int iSelectedGroup = 0;
                foreach (Group group in hashGroups.Values)
                {
                    cboGroup.Items.Add(group.ID, group.Name);
                }
                // The combo sorts its items, so the index is found once they are all in.
                for (int i = 0; i < cboGroup.Items.Count; i++)
                {
                    if (Utils.GetLong(cboGroup.Items[i].DataValue) == lGroupSelected)
                    {
                        iSelectedGroup = i;
                    }
                }
                if (cboGroup.Enabled == true && cboGroup.Items.Count < 1)
                {
                    //1 when we want to do credentials but there are no groups, so alert them
                    solvoDor.iQNetScan.iQMessageBox.Show(this, "No groups have been created. Please go to Inventory -> Target Computer Groups before continuing", "iQNetScan", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }    

                // Cleared before SelectedIndex is set below, because that assignment must reach
                // cboGroup_ValueChanged to load the selected group's grid; ShowCredentials would
                // also return early while the flag is set.
                m_bRefreshing = false;
                if (cboGroup.Enabled == false)
                {
                    //when we won't want to do credentials by group
                    ShowCredentials();
                    return;
                }         
                // After the combo was cleared, setting the index gives it a value again, which
                // raises ValueChanged and loads that group.
                cboGroup.SelectedIndex = iSelectedGroup;
           }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                gridCredentials.Visible = true;
            }
        }

        /// <summary>
        /// With -1 no group members are read in group mode, so only the default credentials load;
        /// in domain mode the ID is not used.
        /// </summary>
        private void ShowCredentials()
        {
            ShowCredentials( -1 );
        }

        /// <summary>
        /// Builds the grid data source from the current mode's members and all stored credentials.
        /// Parents are domains (or whole targets), children are machines or expanded IP addresses,
        /// joined on a GroupID numbered here. In the finally block every load clears pending edits,
        /// so any unsaved changes are lost.
        /// </summary>
        private void ShowCredentials(long GroupID)
		{
		    try
            {
                if (m_bRefreshing == true)
                { return; }

                m_bRefreshing = true;
                gridCredentials.Visible = false;
                this.Cursor = Cursors.WaitCursor;

                Hashlist hashMembers = new Hashlist();

                m_frmMain.SetStatusBarText("Loading credential members...");
                // In group mode with ID -1 and for any other option value, hashMembers stays empty
                // and the grid shows the "no machines" text.
                if ( (string)optCredentials.Value == "GROUP" && GroupID!= -1)
                {
                    hashMembers = MainApp.Database.GetGroupMembers(GroupID);
                }
                else if ((string)optCredentials.Value == "DOMAIN" )
                {
                    hashMembers = MainApp.Database.GetMachines();
                }

                m_frmMain.SetStatusBarText("Loading credentials...");
                Hashlist hashCredentials = MainApp.Database.GetCredentials();
                m_frmMain.SetStatusBarText("Loading groups...");


                // The default entry is read with the lower-case key "default"; btnApply_Click
                // saves it under "DEFAULT". Every lookup in this method uses a lower-cased key or
                // a raw IP string.
                Credentials cred = (Credentials)hashCredentials["default"];
                if (cred == null)
                {			
                    txtDomain.Clear();
                    txtUsername.Clear();
                    txtPassword.Clear();
                }
                else
                {
                    txtDomain.Text = cred.Domain;
                    txtUsername.Text = cred.Username;
                    txtPassword.Text = cred.Password;
                }
			
                DataSet dsMembers = new DataSet();
                // Both tables get the same columns in the same order;
                // gridCredentials_AfterSortChange relies on that to copy a sort column index from
                // band 0 to band 1.
                DataTable tblTopLevel = dsMembers.Tables.Add("TopLevel");
                DataTable tblMembers = dsMembers.Tables.Add("Members");

                tblTopLevel.Columns.Add("Target", typeof(string));
                tblTopLevel.Columns.Add("Domain", typeof(string));
                tblTopLevel.Columns.Add("Username", typeof(string));
                tblTopLevel.Columns.Add("Password", typeof(string));
                tblTopLevel.Columns.Add("TargetTypeID", typeof(long));
                DataColumn colGroupIDTop = tblTopLevel.Columns.Add("GroupID", typeof(int));

                tblMembers.Columns.Add("Target", typeof(string));
                tblMembers.Columns.Add("Domain", typeof(string));
                tblMembers.Columns.Add("Username", typeof(string));
                tblMembers.Columns.Add("Password", typeof(string));
                tblMembers.Columns.Add("TargetTypeID", typeof(long));

                DataColumn colGroupIDMember = tblMembers.Columns.Add("GroupID", typeof(int));

                // The relation makes the grid show Members rows as the second band under the
                // TopLevel row with the same GroupID.
                dsMembers.Relations.Add("GroupMembers", colGroupIDTop, colGroupIDMember);

                ArrayList alUserDomain = new ArrayList();

                // iGroupID numbers parent rows 1, 2, 3 in the order their domain first appears;
                // hashGroupIDs maps each domain string to that number for the child rows.
                // iGroupMember only holds the backslash position.
                int iGroupID = 0;
                int iGroupMember = 0;
                Hashtable hashGroupIDs = new Hashtable(alUserDomain.Count);
                {
                    foreach (object oMember in hashMembers.Values)
                    {
                        long lTargetTypeID = 0;
                        string strUsername = "";
                        string strDomain = "";
                        string strTarget = "";
                        switch ((string)optCredentials.Value)
                        {
                            case "DOMAIN":
                                {
                                    strTarget = ((Machine)oMember).Target;
                                    lTargetTypeID = ((Machine)oMember).TargetTypeID;

                                    // Machine targets are split at the first backslash:
                                    // "CORP\PC01" gives domain "CORP" and child name "pc01". A
                                    // target without a backslash makes IndexOf return -1,
                                    // Substring then throws, and the catch below ends the load.
                                    iGroupMember = strTarget.IndexOf("\\");
                                    strDomain = strTarget.Substring(0, iGroupMember);
                                    strUsername = strTarget.Substring(iGroupMember + 1).ToLower();
                                    break;
                                }
                            default: //All other group credential types
                                {
                                    strTarget = ((GroupMember)oMember).Target;
                                    lTargetTypeID = ((GroupMember)oMember).TargetTypeID;
                                    switch (lTargetTypeID)
                                    {
                                        case (long)TargetTypes.Domain:
                                        case (long)TargetTypes.Workgroup:
                                        case (long)TargetTypes.IP:
                                        case (long)TargetTypes.IPRange:
                                        case (long)TargetTypes.IPMask:
                                        case (long)TargetTypes.Group:
                                            {
                                                // For these types the whole target is its own parent
                                                // key; no child row is made except for IP ranges and
                                                // masks, which are expanded below.
                                                strDomain = strTarget;
                                                strUsername = strTarget;
                                                break;
                                            }
                                        case (long)TargetTypes.PC:
                                        case (long)TargetTypes.Server:
                                            {
                                                iGroupMember = strTarget.IndexOf("\\");
                                                strDomain = strTarget.Substring(0, iGroupMember);
                                                strUsername = strTarget.Substring(iGroupMember + 1).ToLower();
                                                break;
                                            }
                                    }
                                    break;
                                }
                        }

                        DataRow dataRow = null;
                        Credentials cred2 = null;
                        // Only the first member of each domain adds a parent row, so ten PCs in
                        // "CORP" give one "CORP" parent and ten children.
                        if (strDomain != null && alUserDomain.Contains(strDomain) == false)
                        {
                            alUserDomain.Add(strDomain);
                            hashGroupIDs[strDomain] = ++iGroupID;

                            dataRow = tblTopLevel.NewRow();
                            dataRow["GroupID"] = iGroupID;
                            dataRow["Target"] = strDomain;
                            // A PC's parent row is typed Domain and a Server's parent row
                            // Workgroup; every other parent row keeps its member's own type, which
                            // decides how btnApply_Click builds its key.
                            if (lTargetTypeID == (long)TargetTypes.PC)
                            {
                                dataRow["TargetTypeID"] = (long)TargetTypes.Domain;
                            }
                            else if (lTargetTypeID == (long)TargetTypes.Server)
                            {
                                dataRow["TargetTypeID"] = (long)TargetTypes.Workgroup;
                            }
                            else
                            {
                                dataRow["TargetTypeID"] = lTargetTypeID;
                            }

                            // The parent's stored credential is looked up by the lower-cased
                            // domain; a missing entry shows blank fields.
                            cred2 = (Credentials)hashCredentials[strDomain.ToLower()];
                            if (cred2 == null)
                            {
                                dataRow["Domain"] = "";
                                dataRow["Username"] = "";
                                dataRow["Password"] = "";
                            }
                            else
                            {
                                dataRow["Domain"] = cred2.Domain;
                                dataRow["Username"] = cred2.Username;
                                dataRow["Password"] = cred2.Password;
                            }

                            tblTopLevel.Rows.Add(dataRow);
                        }

                        switch (lTargetTypeID)
                        {
                            case (long)TargetTypes.PC:
                            case (long)TargetTypes.Server:
                                {
                                    dataRow = tblMembers.NewRow();
                                    dataRow["GroupID"] = hashGroupIDs[strDomain];
                                    dataRow["Target"] = strUsername;
                                    dataRow["TargetTypeID"] = lTargetTypeID;

                                    // The child is looked up by the full lower-cased target, e.g.
                                    // "corp\pc01", not by the shortened name shown in the row.
                                    cred2 = (Credentials)hashCredentials[strTarget.ToLower()];
                                    if (cred2 == null)
                                    {
                                        dataRow["Domain"] = "";
                                        dataRow["Username"] = "";
                                        dataRow["Password"] = "";
                                    }
                                    else
                                    {
                                        dataRow["Domain"] = cred2.Domain;
                                        dataRow["Username"] = cred2.Username;
                                        dataRow["Password"] = cred2.Password;
                                    }
                                    tblMembers.Rows.Add(dataRow);
                                    break;
                                }
                            case (long)TargetTypes.IPRange:
                                {
                                    // One child row is made per address in the range, each typed
                                    // IP and looked up by its address string as given.
                                    ArrayList alMembers = GetMembersFromIPRange(strTarget);
                                    foreach (string strMemberTarget in alMembers)
                                    {
                                        dataRow = tblMembers.NewRow();
                                        dataRow["GroupID"] = hashGroupIDs[strDomain];
                                        dataRow["Target"] = strMemberTarget;
                                        dataRow["TargetTypeID"] = (long)TargetTypes.IP;

                                        cred2 = (Credentials)hashCredentials[strMemberTarget];
                                        if (cred2 == null)
                                        {
                                            dataRow["Domain"] = "";
                                            dataRow["Username"] = "";
                                            dataRow["Password"] = "";
                                        }
                                        else
                                        {
                                            dataRow["Domain"] = cred2.Domain.ToLower();
                                            dataRow["Username"] = cred2.Username;
                                            dataRow["Password"] = cred2.Password;
                                        }

                                        tblMembers.Rows.Add(dataRow);
                                    }
                                    break;
                                }
                            case (long)TargetTypes.IPMask:
                                {
                                    ArrayList alMembers = GetMembersFromIPMask(strTarget);
                                    foreach (string strMemberTarget in alMembers)
                                    {
                                        dataRow = tblMembers.NewRow();
                                        dataRow["GroupID"] = hashGroupIDs[strDomain];
                                        dataRow["Target"] = strMemberTarget;
                                        dataRow["TargetTypeID"] = (long)TargetTypes.IP;

                                        cred2 = (Credentials)hashCredentials[strMemberTarget];
                                        if (cred2 == null)
                                        {
                                            dataRow["Domain"] = "";
                                            dataRow["Username"] = "";
                                            dataRow["Password"] = "";
                                        }
                                        else
                                        {
                                            dataRow["Domain"] = cred2.Domain;
                                            dataRow["Username"] = cred2.Username;
                                            dataRow["Password"] = cred2.Password;
                                        }

                                        tblMembers.Rows.Add(dataRow);
                                    }
                                    break;
                                }
                        }
                    }
                }

                if (hashMembers.Count < 1)
                {
                    // This text shows only when the grid has no rows.
                    gridCredentials.Text = "Please refresh this screen, no machines found. A discovery may be in progress";
                }

                gridCredentials.DataSource = dsMembers;
                // Child bands are expanded so machine rows show without clicking each parent.
                gridCredentials.Rows.ExpandAll(true);

                //Hide the grouping columns
                gridCredentials.DisplayLayout.Bands[0].Columns["GroupID"].Hidden = true;
                // GroupID is only the join key between the tables, so it is hidden in both bands.
                gridCredentials.DisplayLayout.Bands[1].Columns["GroupID"].Hidden = true;

                gridCredentials.DisplayLayout.Bands[0].Columns["TargetTypeID"].Hidden = true;
                gridCredentials.DisplayLayout.Bands[1].Columns["TargetTypeID"].Hidden = true;

                gridCredentials.DisplayLayout.Bands[1].ColHeadersVisible = false;

                if (this.cboGroup.Enabled == true)
                {
                    // In group mode the parent Domain cell is editable and shown white; in domain
                    // mode gridCredentials_BeforeEnterEditMode blocks it and it is shaded grey.
                    gridCredentials.DisplayLayout.Bands[0].Columns["Domain"].CellAppearance.BackColor = System.Drawing.Color.White;
                }
                else
                {
                    gridCredentials.DisplayLayout.Bands[0].Columns["Domain"].CellAppearance.BackColor = System.Drawing.Color.FromArgb(243,241,241);
                }

                //4 Sort credentials
                gridCredentials.DisplayLayout.Bands[0].Columns["Target"].SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Ascending;

                //5 Password masking
                gridCredentials.DisplayLayout.Bands[0].Columns["Password"].EditorControl = txtPassEdit;
                gridCredentials.DisplayLayout.Bands[1].Columns["Password"].EditorControl = txtPassEdit;
            }
		    catch(Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            finally
            {
                // These run on success and on failure, so after any load the page counts as
                // unchanged: Apply is disabled and m_hashChanged is emptied, which stops
                // BeforeDisplay from reloading until new changes are recorded.
                this.Cursor = Cursors.Default; 
                gridCredentials.Visible = true;
                m_bRefreshing = false;
                lblNotSaved.Visible = false;
				btnApply.Enabled = false;
                m_frmMain.SetStatusBarText("");
				m_hashChanged.Clear();
			}
		}
		///	<summary>
		///	Clean up any resources being used.
		///	</summary>
		protected override void Dispose( bool disposing )
		{
			// The designer's container owns the tooltip, so disposing it releases that component
			// too.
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
        /// Designer layout. It wires the grid, text box, combo and option handlers, starts the
        /// option set on its first item (DOMAIN) and leaves the group combo disabled, which matches
        /// domain mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucCredentials));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("TopLevel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("GroupID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Domain");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Username");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Password");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetTypeID", 0);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("TopLevel_Member", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("GroupID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Domain");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Username");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Password");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetTypeID", 0);
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            this.txtPassEdit = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.gridCredentials = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDomain = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.txtUsername = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label5 = new System.Windows.Forms.Label();
            this.lblNotSaved = new System.Windows.Forms.Label();
            this.btnApply = new Infragistics.Win.Misc.UltraButton();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cboGroup = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.picRefreshComputers = new solvoDor.iQNetScan.PictureButton();
            this.optCredentials = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCredentials)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDomain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optCredentials)).BeginInit();
            this.SuspendLayout();
            // 
            // txtPassEdit
            // 
            this.txtPassEdit.Location = new System.Drawing.Point(412, 8);
            this.txtPassEdit.Name = "txtPassEdit";
            this.txtPassEdit.PasswordChar = '*';
            this.txtPassEdit.Size = new System.Drawing.Size(100, 21);
            this.txtPassEdit.TabIndex = 14;
            this.txtPassEdit.Text = "ultraTextEditor1";
            this.txtPassEdit.Visible = false;
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(472, 28);
            this.lblHeading.TabIndex = 1;
            this.lblHeading.Text = "This page enables the login credentials required to perform scans to be specified" +
                " at a global, domain, workgroup or individual computer level.";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(122, 19);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Login Credentials";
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
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(28, 72);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 28;
            this.pictureBox4.TabStop = false;
            // 
            // gridCredentials
            // 
            this.gridCredentials.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCredentials.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance1.BackColor = System.Drawing.Color.Transparent;
            appearance1.BackColor2 = System.Drawing.Color.Transparent;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.gridCredentials.DisplayLayout.Appearance = appearance1;
            this.gridCredentials.DisplayLayout.AutoFitColumns = true;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 114;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 116;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Width = 114;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn5.Width = 117;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn6.Width = 86;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6});
            ultraGridBand2.ColHeadersVisible = false;
            ultraGridColumn7.Header.VisiblePosition = 0;
            ultraGridColumn7.Hidden = true;
            ultraGridColumn7.HiddenWhenGroupBy = Infragistics.Win.DefaultableBoolean.True;
            ultraGridColumn8.Header.VisiblePosition = 1;
            ultraGridColumn8.Width = 137;
            ultraGridColumn9.Header.VisiblePosition = 2;
            ultraGridColumn9.Width = 158;
            ultraGridColumn10.Header.VisiblePosition = 3;
            ultraGridColumn10.Hidden = true;
            ultraGridColumn10.Width = 110;
            ultraGridColumn11.Header.VisiblePosition = 4;
            ultraGridColumn11.Width = 147;
            ultraGridColumn12.Header.VisiblePosition = 5;
            ultraGridColumn12.Hidden = true;
            ultraGridColumn12.Width = 86;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12});
            this.gridCredentials.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gridCredentials.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.gridCredentials.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.gridCredentials.DisplayLayout.InterBandSpacing = 1;
            this.gridCredentials.DisplayLayout.MaxRowScrollRegions = 1;
            this.gridCredentials.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.gridCredentials.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridCredentials.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridCredentials.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.gridCredentials.DisplayLayout.Override.CardAreaAppearance = appearance4;
            appearance5.BackColor = System.Drawing.Color.White;
            appearance5.BackColor2 = System.Drawing.Color.FloralWhite;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            this.gridCredentials.DisplayLayout.Override.CellAppearance = appearance5;
            this.gridCredentials.DisplayLayout.Override.CellPadding = 0;
            appearance6.BackColor = System.Drawing.Color.FloralWhite;
            appearance6.BackColor2 = System.Drawing.Color.PapayaWhip;
            appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            appearance6.FontData.BoldAsString = "True";
            appearance6.FontData.ItalicAsString = "False";
            appearance6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            appearance6.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance6.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.gridCredentials.DisplayLayout.Override.HeaderAppearance = appearance6;
            this.gridCredentials.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(171)))), ((int)(((byte)(163)))));
            this.gridCredentials.DisplayLayout.Override.RowAppearance = appearance7;
            appearance8.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.gridCredentials.DisplayLayout.Override.RowSelectorAppearance = appearance8;
            this.gridCredentials.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance9.BackColor = System.Drawing.SystemColors.InactiveCaption;
            appearance9.BackColor2 = System.Drawing.SystemColors.ActiveCaption;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Rectangular;
            this.gridCredentials.DisplayLayout.Override.SelectedRowAppearance = appearance9;
            this.gridCredentials.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridCredentials.DisplayLayout.RowConnectorColor = System.Drawing.SystemColors.ControlDarkDark;
            this.gridCredentials.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Dashed;
            this.gridCredentials.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridCredentials.Location = new System.Drawing.Point(28, 204);
            this.gridCredentials.Name = "gridCredentials";
            this.gridCredentials.Size = new System.Drawing.Size(480, 276);
            this.gridCredentials.TabIndex = 5;
            this.toolTip1.SetToolTip(this.gridCredentials, "Enter credentials for specific domains or computers");
            this.gridCredentials.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.gridCredentials_AfterSortChange);
            this.gridCredentials.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.gridCredentials_AfterCellUpdate);
            this.gridCredentials.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gridCredentials_BeforeEnterEditMode);
            this.gridCredentials.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridCredentials_KeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(469, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Please enter the default credentials to use for targets that do not have logins s" +
                "pecified below.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 184);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(471, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "Please enter the credentials to use for specific targets, if different from the " +
                "default credentials.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(28, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 16);
            this.label3.TabIndex = 3;
            this.label3.Text = "&Domain :";
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(28, 124);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(120, 21);
            this.txtDomain.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtDomain, "Enter the default domain to use when connecting to target computers");
            this.txtDomain.ValueChanged += new System.EventHandler(this.DefaultValuesChanged);
            // 
            // txtUsername
            // 
            this.errorProvider1.SetIconPadding(this.txtUsername, 5);
            this.txtUsername.Location = new System.Drawing.Point(176, 124);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(120, 21);
            this.txtUsername.TabIndex = 1;
            this.toolTip1.SetToolTip(this.txtUsername, "Enter the default username to use when connecting to target computers");
            this.txtUsername.Validated += new System.EventHandler(this.txtUsername_Validated);
            this.txtUsername.ValueChanged += new System.EventHandler(this.DefaultValuesChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(176, 108);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "&Username :";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(324, 124);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(120, 21);
            this.txtPassword.TabIndex = 2;
            this.toolTip1.SetToolTip(this.txtPassword, "Enter the default password to use when connecting to target computers");
            this.txtPassword.ValueChanged += new System.EventHandler(this.DefaultValuesChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(324, 108);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 16);
            this.label5.TabIndex = 7;
            this.label5.Text = "&Password :";
            // 
            // lblNotSaved
            // 
            this.lblNotSaved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNotSaved.AutoSize = true;
            this.lblNotSaved.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNotSaved.ForeColor = System.Drawing.Color.Red;
            this.lblNotSaved.Location = new System.Drawing.Point(104, 492);
            this.lblNotSaved.Name = "lblNotSaved";
            this.lblNotSaved.Size = new System.Drawing.Size(224, 19);
            this.lblNotSaved.TabIndex = 11;
            this.lblNotSaved.Text = "Changes have not yet been applied ";
            this.lblNotSaved.Visible = false;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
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
            this.btnReset.Location = new System.Drawing.Point(472, 488);
            this.btnReset.Name = "btnReset";
            this.btnReset.TabIndex = 7;
            this.btnReset.Text = "Reset";
            this.toolTip1.SetToolTip(this.btnReset, "Discard any changes and refresh the information");
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // cboGroup
            // 
            this.cboGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cboGroup.Enabled = false;
            this.cboGroup.Location = new System.Drawing.Point(420, 152);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(116, 21);
            this.cboGroup.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboGroup.TabIndex = 4;
            this.toolTip1.SetToolTip(this.cboGroup, "The group to view or modifiy");
            this.cboGroup.ValueChanged += new System.EventHandler(this.cboGroup_ValueChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(28, 488);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.toolTip1.SetToolTip(this.btnCancel, "Exit the setup wizard");
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // picRefreshComputers
            // 
            this.picRefreshComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picRefreshComputers.Image = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.Image")));
            this.picRefreshComputers.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageDisabled")));
            this.picRefreshComputers.ImageMouseDown = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseDown")));
            this.picRefreshComputers.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("picRefreshComputers.ImageMouseOver")));
            this.picRefreshComputers.Location = new System.Drawing.Point(512, 452);
            this.picRefreshComputers.Name = "picRefreshComputers";
            this.picRefreshComputers.Size = new System.Drawing.Size(26, 26);
            this.picRefreshComputers.TabIndex = 61;
            this.toolTip1.SetToolTip(this.picRefreshComputers, "Delete an IP based member to the group");
            this.picRefreshComputers.ToolTip = "";
            this.picRefreshComputers.Click += new System.EventHandler(this.picRefreshComputers_Click);
            // 
            // optCredentials
            // 
            appearance2.BackColorDisabled = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.optCredentials.Appearance = appearance2;
            this.optCredentials.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.optCredentials.CheckedIndex = 0;
            this.optCredentials.ItemAppearance = appearance3;
            valueListItem1.DataValue = "DOMAIN";
            valueListItem1.DisplayText = "Domain";
            valueListItem2.DataValue = "GROUP";
            valueListItem2.DisplayText = "Group";
            valueListItem2.Tag = 0;
            this.optCredentials.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.optCredentials.Location = new System.Drawing.Point(308, 156);
            this.optCredentials.Name = "optCredentials";
            this.optCredentials.Size = new System.Drawing.Size(128, 16);
            this.optCredentials.TabIndex = 3;
            this.optCredentials.Text = "Domain";
            this.optCredentials.ValueChanged += new System.EventHandler(this.optCredentials_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 156);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(278, 16);
            this.label6.TabIndex = 39;
            this.label6.Text = "Please select the type of credentials you wish to setup:";
            // 
            // ucCredentials
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(244)))), ((int)(((byte)(225)))));
            this.Controls.Add(this.picRefreshComputers);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboGroup);
            this.Controls.Add(this.optCredentials);
            this.Controls.Add(this.lblNotSaved);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.txtPassEdit);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtDomain);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gridCredentials);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnApply);
            this.Name = "ucCredentials";
            this.Size = new System.Drawing.Size(564, 528);
            ((System.ComponentModel.ISupportInitialize)(this.txtPassEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCredentials)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDomain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optCredentials)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Any cell edit outside a load marks the page unsaved. Clearing a Username also queues an
		/// empty Credentials under that row's key, so the saved entry is overwritten on Apply
		/// instead of staying in the database.
		/// </summary>
		private void gridCredentials_AfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			try
			{
                if (m_bRefreshing == true)
                {return;}

                // The column is matched by its header caption, so renaming the "Username" caption
                // would stop the queuing.
                if (e.Cell.Column.Header.Caption == "Username" && e.Cell.Text.Length < 1 )
                {
                    // The type is read back from the hidden TargetTypeID cell's text and decides
                    // how the key is built.
                    long lTargetTypeID = long.Parse(e.Cell.Row.Cells["TargetTypeID"].Text.ToUpper());
                    string strCredentialsKey = "";
                    switch (lTargetTypeID)
                    {
                        case (long)TargetTypes.Domain:
                        case (long)TargetTypes.Workgroup:
                        case (long)TargetTypes.IP:
                        case (long)TargetTypes.IPRange:
                        case (long)TargetTypes.IPMask:
                        case (long)TargetTypes.Group:
                            {
                                strCredentialsKey = e.Cell.Row.Cells["Target"].Text.ToUpper();
                                break;
                            }
                        case (long)TargetTypes.PC:
                        case (long)TargetTypes.Server:
                            {
                                // Machine rows join the parent target and their own, e.g. parent
                                // "corp" and child "pc01" give "CORP\PC01", matching the key
                                // btnApply_Click builds.
                                strCredentialsKey = e.Cell.Row.ParentRow.Cells["Target"].Text.ToUpper() + "\\" + e.Cell.Row.Cells["Target"].Text.ToUpper();
                                break;
                            }
                    }

                    // The list takes duplicates, so clearing the same cell twice queues two blank
                    // entries.
                    alRemovedCredentials.Add(new Credentials(strCredentialsKey,0,"","",""));
                }

				lblNotSaved.Visible = true;
				btnApply.Enabled = true;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		/// <summary>
		/// Return commits the cell being edited by ending edit mode through the column's editor;
		/// other keys and cells not in edit mode are ignored.
		/// </summary>
		private void gridCredentials_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
                if (e.KeyCode != Keys.Return)
                { return; }

                Infragistics.Win.UltraWinGrid.UltraGridCell cell = this.gridCredentials.ActiveCell;
                if (cell == null || cell.IsInEditMode == false)
                { return; }

                cell.Column.Editor.ExitEditMode(false, true);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}
		/// <summary>
		/// Copies the first sort column's indicator from the parent band to the column at the same
		/// index in the child band, so children sort the same way as parents. Child-band sorts and
		/// cleared sorts are ignored.
		/// </summary>
		private void gridCredentials_AfterSortChange(object sender, Infragistics.Win.UltraWinGrid.BandEventArgs e)
		{
			if( e.Band.Index != 0 || e.Band.SortedColumns.Count < 1)
			{
				return;
			}
			this.gridCredentials.DisplayLayout.Bands[1].Columns[this.gridCredentials.DisplayLayout.Bands[0].SortedColumns[0].Index].SortIndicator = this.gridCredentials.DisplayLayout.Bands[0].SortedColumns[0].SortIndicator; 
		}


		/// <summary>
		/// Shared by the three default text boxes; ShowCredentials fills them during a load, which
		/// must not mark the page as changed.
		/// </summary>
		private void DefaultValuesChanged(object sender, EventArgs e)
		{
            if (m_bRefreshing == true)
            { return; }

            lblNotSaved.Visible = true;
			btnApply.Enabled = true;
		}

		/// <summary>
		/// In the wizard this button is "Back" and steps back without reloading. Otherwise it
		/// discards edits by reloading everything.
		/// </summary>
		private void btnReset_Click(object sender, EventArgs e)
		{
            try
            {
                if (m_bRefreshing == true)
                { return; }

                if (m_frmMain.IsInWizard == true)
                {
                    m_frmMain.WizardBack();
                    return;
                }
                RefreshDetails();


                if (cboGroup.Enabled == true)
                {
                    // In group mode it selects the first group when none is selected, which loads
                    // it through cboGroup_ValueChanged; otherwise it reloads the selected group
                    // directly.
                    if (cboGroup.SelectedIndex < 0 && cboGroup.Items.Count > 0)
                    {
                        cboGroup.SelectedIndex = 0;
                    }
                    else if (cboGroup.Items.Count > 0)
                    {
                        ShowCredentials((long)cboGroup.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
		}

		/// <summary>
		/// Saves the default credentials and every grid row with a username, plus the queued blank
		/// entries. A default username is required before anything is built.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				if( txtUsername.Text.Trim().Length == 0 )
				{
					iQMessageBox.Show(this.m_frmMain, "Please enter a default username", "No default username", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtUsername.Clear();
                    txtUsername.Focus();
                    return;
				}

				m_frmMain.SetStatusBarText("Saving credentials...");
				lblNotSaved.Visible = false;
				btnApply.Enabled = false;
		
				ArrayList alCreds = new ArrayList();

			    // Domain and username are trimmed but the password is kept exactly as typed. The
			    // default entry is stored under "DEFAULT" with type 1.
			    Credentials defaultcreds = new Credentials("DEFAULT", 1L, txtDomain.Text.Trim(), txtUsername.Text.Trim(), txtPassword.Text);
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, defaultcreds);
				alCreds.Add(defaultcreds);
			
				DataTable tblAll = ((DataSet)gridCredentials.DataSource).Tables["TopLevel"];

				// The view takes added, modified and unchanged rows, so rows that were not edited
				// are saved again as well.
				DataView dvUserDomains = new DataView( tblAll, "", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);			
				foreach(DataRowView drow in dvUserDomains)
				{
                    // Rows with an empty username are skipped; removing an entry depends on the
                    // blanks queued in gridCredentials_AfterCellUpdate.
                    if (drow["Username"].ToString().Length > 0)
                    {
                        Credentials cred = null;
                        // Parent rows typed 6, 7 or 8 save the upper-cased Domain cell as their
                        // domain; other parent types save their own target as the domain, ignoring
                        // the Domain cell.
                        if ((long)drow["TargetTypeID"] == 6L ||
                            (long)drow["TargetTypeID"] == 8L ||
                            (long)drow["TargetTypeID"] == 7L)
                        {
                            cred = new Credentials(drow["Target"].ToString().ToUpper(), (long)drow["TargetTypeID"], drow["Domain"].ToString().ToUpper(), drow["Username"].ToString(), drow["Password"].ToString());
                        }
                        else
                        {
                            cred = new Credentials(drow["Target"].ToString().ToUpper(), (long)drow["TargetTypeID"], drow["Target"].ToString().ToUpper(), drow["Username"].ToString(), drow["Password"].ToString());
                        }
                        Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, cred);
                        alCreds.Add(cred);
                    }
					
					DataView dvCredentialDomains = drow.CreateChildView(((DataSet)gridCredentials.DataSource).Relations["GroupMembers"]);
					foreach (DataRowView drowForeign in dvCredentialDomains)
					{
                        if (drowForeign["Username"].ToString().Length > 0)
                        {
                            Credentials cred = null;
                            // Children typed 6 keep their own target as key; others are keyed as
                            // parent target plus backslash plus child target, e.g. "CORP" and
                            // "pc01" give "CORP\PC01".
                            if ((long)drowForeign["TargetTypeID"] == 6L)
                            {
                                cred = new Credentials(drowForeign["Target"].ToString().ToUpper(), (long)drowForeign["TargetTypeID"], drowForeign["Domain"].ToString().ToUpper(), drowForeign["Username"].ToString(), drowForeign["Password"].ToString());
                            }
                            else
                            {
                                cred = new Credentials(drow["Target"].ToString().ToUpper() + "\\" + drowForeign["Target"].ToString().ToUpper(), (long)drowForeign["TargetTypeID"], drowForeign["Domain"].ToString().ToUpper(), drowForeign["Username"].ToString(), drowForeign["Password"].ToString());
                            }
                            Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, cred);
                            alCreds.Add(cred);
                        }
					}
				}
				//Save any credentials that are removed from the list back to the DB so that the scanner does not use incorrect logins
				alCreds.AddRange(alRemovedCredentials);
				alRemovedCredentials.Clear();

				m_frmMain.SetStatusBarText("Saving credentials...");
				// On success other pages are told credentials changed; in the wizard no message is
				// shown and the wizard moves to the next step.
				if(MainApp.Database.SaveCredentials(alCreds) == true)
				{
					m_frmMain.DataChanged( DataChangeTypes.Credentials );
					if (m_frmMain.IsInWizard == false)
					{
                        iQMessageBox.Show(this.m_frmMain, "Credentials saved successfully", "Credentials saved", MessageBoxButtons.OK, MessageBoxIcon.Information);	
                    }
					m_frmMain.SetStatusBarText("Credentials saved successfully");

					lblNotSaved.Visible = false;
					btnApply.Enabled = false;
					if (m_frmMain.IsInWizard == true)
						m_frmMain.WizardNext();
				}
				else
				{
                    iQMessageBox.Show(this.m_frmMain, "Failed to save the credentials", "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);					
					m_frmMain.SetStatusBarText("Failed to save the credentials");
				}
			}
			catch (Exception ex)
			{
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				iQMessageBox.Show(this.m_frmMain, "Failed to save the credentials: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				m_frmMain.SetStatusBarText("");
                this.Cursor = Cursors.Default; 
            }
		}

		/// <summary>
		/// Shows an error icon and status text while the default username is blank and returns
		/// focus to the box; otherwise clears both.
		/// </summary>
		private void txtUsername_Validated(object sender, System.EventArgs e)
		{
			try
			{
				SetError(txtUsername, "");
				
				if( txtUsername.Text.Trim().Length == 0 )
				{
					SetError(txtUsername, "Please enter a default username");
					txtUsername.Focus();
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}
		/// <summary>
		/// Sets the same message on the error icon and the status bar; an empty message clears
		/// both.
		/// </summary>
		private void SetError(Control Ctrl, string Message)
		{
			try
			{
				errorProvider1.SetError(Ctrl, Message);
				m_frmMain.SetStatusBarText(Message);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}


        /// <summary>
        /// Target cells are never editable. In domain mode the parent band's Domain cell is locked
        /// too, as parents there are domains. Any exception, such as no active cell, is swallowed
        /// and edit mode goes ahead.
        /// </summary>
        private void gridCredentials_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            try
            {
                if (gridCredentials.ActiveCell.Column.Key.Equals("Target") == true)
                {
                    e.Cancel = true;
                    return;
                }
                if (cboGroup.Enabled == false && gridCredentials.ActiveCell.Column.Key.Equals("Domain") == true)
                {
                    if (gridCredentials.ActiveRow.Band.Index == 0 ) //Cant modify domain in domain mode at the top level
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// The Apply button's enabled state serves as the page's dirty flag.
		/// </summary>
		internal override bool HasUnappliedChanges()
        {
			return btnApply.Enabled;
		}
        	

		/// <summary>
		/// Relabels the buttons for wizard or normal use, and reloads only when site, group or
		/// group member changes were recorded since the last load.
		/// </summary>
		internal override void BeforeDisplay()
		{
			
			btnApply.Text = m_frmMain.IsInWizard ? "Next" : "Apply";
			btnReset.Text = m_frmMain.IsInWizard ? "Back" : "Reset";
			lblNotSaved.Text = m_frmMain.IsInWizard ? "Please click 'Next' to save changes" : "Changes have not yet been applied ";
			btnCancel.Visible = m_frmMain.IsInWizard;
			if (m_hashChanged.ContainsKey(DataChangeTypes.Site) || m_hashChanged.ContainsKey(DataChangeTypes.Groups) || m_hashChanged.ContainsKey(DataChangeTypes.GroupMembers) )
			{
				RefreshDetails();
			}
		}

        /// <summary>
        /// Asks before dropping unsaved edits. The combo's Enabled state must be set before
        /// RefreshDetails, which uses it to choose between domain mode and group mode.
        /// </summary>
        private void optCredentials_ValueChanged(object sender, EventArgs e)
        {

            DialogResult dialogResult = DialogResult.Yes;
            if (btnApply.Enabled == true)
            {
                dialogResult = iQMessageBox.Show(this, "There are unapplied changes, continuing will lose any unsaved credentials. Are you sure you want to continue?", "Unapplied changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            }
            if (dialogResult == DialogResult.No)
            {
                return;
            }
            cboGroup.Enabled = (string)optCredentials.Value == "GROUP" ? true : false;
            RefreshDetails();
        }

        /// <summary>
        /// Ignored while RefreshDetails refills the combo; afterwards a group selection in group
        /// mode loads that group's grid.
        /// </summary>
        private void cboGroup_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == true)
            { return; }

            if ((string)optCredentials.Value == "GROUP")
            {
                ShowCredentials(Utils.GetLong(cboGroup.Value));
            }
        }


        private static ArrayList GetMembersFromIPRange(string IPRange)
        {
            ArrayList alIPRange = new ArrayList();

            try
            {
                string[] straIPs = IPRange.Split(new char[] { '-' });
                string strMinIP = straIPs[0];
                string strMaxIP = straIPs[1];

                string[] strBytes = strMinIP.Split(new char[] { '.' });
                int[] iOctets = new int[4];
                string strIP;

                for (int i = 0; i < 4; i++)
                {

                    iOctets[i] = int.Parse(strBytes[i]);
                }

                string[] strMaxBytes = strMaxIP.Split(new char[] { '.' });
                long lMaxIP = 0;
                for (int i = 0; i < 4; i++)
                {
                    lMaxIP = (lMaxIP << 8) + int.Parse(strMaxBytes[i]);
                }

                while (true == true)
                {
                    // Each octet is widened to long before shifting, so a first octet of 128 or
                    // more stays positive instead of wrapping negative in int.
                    if ((((long)iOctets[0] << 24) + ((long)iOctets[1] << 16) + ((long)iOctets[2] << 8) + iOctets[3]) > lMaxIP)
                    {
                        break;
                    }
                    strIP = string.Format("{0}.{1}.{2}.{3}", iOctets[0], iOctets[1], iOctets[2], iOctets[3]);
                    alIPRange.Add(strIP);

                    if (++iOctets[3] > 255)
                    {
                        iOctets[3] = 0;
                        if (++iOctets[2] > 255)
                        {
                            iOctets[2] = 0;
                            if (++iOctets[1] > 255)
                            {
                                iOctets[1] = 0;
                                if (++iOctets[0] > 255)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // The textual match ends the loop on the end address; the numeric check above
                    // also ends it when the text differs, e.g. an end written with leading zeros.
                    if (strIP.Equals(strMaxIP) == true)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            { 
            }
 
            return alIPRange;
        }

        /// <summary>
        /// Takes "address/dotted mask", turns it into a host range and expands it. A mask without
        /// four dotted parts, or any other failure, gives an empty list.
        /// </summary>
        private static ArrayList GetMembersFromIPMask(string IPMask)
        {
            string MinIP;
            string MaxIP;
            try
            {
                string[] str = IPMask.Split(new Char[] { '/' });
                if (IPSubnetToRange(str[0], str[1], out MinIP, out MaxIP) == false)
                {
                    return new ArrayList();
                }

                return GetMembersFromIPRange(MinIP + "-" + MaxIP);
            }
            catch
            { }
            return new ArrayList();
        }

        public static bool IPSubnetToRange(string IP, string SubnetMask, out string MinIP, out string MaxIP)
        {
            bool bRes = false;

            try
            {

                byte[] bIP = new byte[4];
                byte[] bSubnetMask = new byte[4];
                byte[] bNotSubnetMask = new byte[4];
                byte[] bNetworkAddress = new byte[4];
                byte[] bBroadcastAddress = new byte[4];

                {
                    string[] strBytes = IP.Split(new Char[] { '.' });

                    for (int i = 0; i < 4; i++)
                    {

                        bIP[i] = byte.Parse(strBytes[i]);
                    }
                }

                {
                    string[] strBytes = SubnetMask.Split(new Char[] { '.' });

                    for (int i = 0; i < 4; i++)
                    {

                        bSubnetMask[i] = byte.Parse(strBytes[i]);
                        bNotSubnetMask[i] = (byte)~bSubnetMask[i];
                        bNetworkAddress[i] = (byte)(bIP[i] & bSubnetMask[i]);
                        bBroadcastAddress[i] = (byte)(bNetworkAddress[i] | bNotSubnetMask[i]);
                    }
                }



                // The +1 and -1 act only on the last octet as plain integers, with no carry into
                // the third octet. With a single-host or two-host mask the minimum would pass the
                // maximum, so the maximum is set equal to it, as the service does.
                int iMin = bNetworkAddress[3] + 1;
                int iMax = bBroadcastAddress[3] - 1;
                if (iMin > iMax) iMax = iMin;
                MinIP = bNetworkAddress[0] + "." + bNetworkAddress[1] + "." + bNetworkAddress[2] + "." + iMin;
                MaxIP = bBroadcastAddress[0] + "." + bBroadcastAddress[1] + "." + bBroadcastAddress[2] + "." + iMax;

                bRes = true;
            }
            catch
            {
                MinIP = null;
                MaxIP = null;
            }
            return bRes;
        }

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Leaving the wizard drops this step, so the welcome page is shown without asking
			// about the "Next" that AfterDisplay enabled.
			btnApply.Enabled = false;
			m_frmMain.CancelWizard();	
		}

		/// <summary>
		/// In the wizard, "Next" is enabled as soon as the database already holds default
		/// credentials, so an unchanged page can be passed.
		/// </summary>
		internal override void AfterDisplay()
		{
			if (m_frmMain.IsInWizard == true)
			{
                btnApply.Enabled = m_frmMain.WizardIsStepBack;         
				btnApply.Enabled = MainApp.Database.HasDefaultCredentials();   
			}
			SwapButtons();
		}

		/// <summary>
		/// Puts "Next" to the right of "Back" in the wizard and "Apply" to the left of "Reset"
		/// outside it. It swaps only when the order is wrong for the current mode, so calling it
		/// again changes nothing.
		/// </summary>
		internal void SwapButtons()
		{
			if (btnApply.Left < btnReset.Left)
			{
				if (m_frmMain.IsInWizard == true)
				{
					int leftApply = btnApply.Left;
					btnApply.Left = btnReset.Left;
					btnReset.Left = leftApply;
				}
			}
			else if (m_frmMain.IsInWizard == false)
			{
				int leftApply = btnReset.Left;
				btnReset.Left = btnApply.Left;
				btnApply.Left = leftApply;
			}
		}	
        
        /// <summary>
        /// Reloads the grid from the database without re-reading the group list; in domain mode the
        /// parameterless call's -1 does not matter, since machines are loaded anyway.
        /// </summary>
        private void picRefreshComputers_Click(object sender, EventArgs e)
        {

            if ((string)optCredentials.Value == "GROUP")
            {
                ShowCredentials(Utils.GetLong(cboGroup.Value));
                return;
            }
            ShowCredentials();
        }
    }


}
