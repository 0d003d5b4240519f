/*
 * Runs the main window's page navigation. ShowContent turns a content ID string into one of the
 * form's page controls or a modal dialog, keeps back/forward history, redirects to activation when
 * the license check fails, and swaps the page into panContent, calling the display hooks on
 * NetScanPage pages. WizardNext and WizardBack share CurrentWizardStep and walk a fixed sequence
 * (Start, Mail, Credentials, Completed, Scan), showing each step's page through ShowContent.
 * Explorer bar groups, links, pictures and toolbar tools all pass string tags into ShowContent or
 * RunTool. On close, window placement and toolbar and navigation layouts go to the current user's
 * registry before Application.Exit.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using LicenseType = solvoDor.Activation.LicenseType;

namespace solvoDor.iQNetScan.GUI
{
	public partial class frmMain : System.Windows.Forms.Form, ShowForms
	{

		#region Display Code

		#region Interface methods

		//interface methods

		///<summary>Shows an application form</summary>
        [STAThread]
        static void Main()
        {

            // An exception escaping the message loop is only traced, and only when error tracing
            // is enabled; the process then ends as Main returns.
            try
            {
                // Start application
                Application.Run(new frmMain());
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
            }
            
        }

        ///<summary>Displays or hides the navigation panel</summary>
		private void ShowHideNavigation()
		{

			// The tab caption shows the way the next click moves the panel: ">" while it is
			// hidden, "<" while it is shown.
			if(panNavigation.Visible == true)
			{
				this.tabShowHideNavigation.Tabs[0].Text = ">";
				this.panNavigation.Hide();
			}
			else
			{
				this.tabShowHideNavigation.Tabs[0].Text = "<";
				this.panNavigation.Show();
			}

			this.panContent.Focus();

		}

		///<summary>Sets the text in the status bar</summary>
		internal void SetStatusBarText(string Message)
		{

			// Besides the status bar, the text is copied to frmProgress, and DoEvents pumps the
			// message queue so the text paints even while a long task holds the UI thread; other
			// queued handlers may run re-entrantly before this returns.
			try
			{
				this.ultraStatusBar1.Text = Message;
				frmProgress.SetText(Message);
				System.Windows.Forms.Application.DoEvents();
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}

		///<summary>Sets the text in the status bar</summary>
		internal void SetStatusBarText(string Format, params object[] Params)
		{

			// This overload only updates the status bar, with no frmProgress update and no
			// DoEvents. If the placeholders in Format don't match Params, the FormatException is
			// caught and traced and the previous text stays.
			try
			{
				this.ultraStatusBar1.Text = string.Format(Format, Params);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}
        #endregion

        #region Wizard Functions

		/// <summary>
		/// Setting the flag also shows or hides the wizard control; the getter reads only the
		/// backing field.
		/// </summary>
		internal bool IsInWizard
		{
			get 
			{ 
				return m_boolIsInWizard; 
			}
			set
			{
				m_boolIsInWizard = value;
				this.ucWizard1.Visible = value; 
			}
		}

		/// <summary>
		/// WizardNext and WizardBack read this to pick the next page and then assign the new step.
		/// </summary>
		internal WizardSteps CurrentWizardStep
		{
			get
			{
				return m_wizardStep;
			}
			set
			{
				m_wizardStep = value;
			}
		}

		/// <summary>
		/// IsInWizard is cleared first, so the two lines that use !IsInWizard re-enable the NAV tab
		/// and the toolbars. The wizard control is taken back out of the navigation panel that
		/// WizardNext added it to, and the welcome page is shown.
		/// </summary>
		internal void CancelWizard()
		{

			this.IsInWizard = false;
			this.CurrentWizardStep = WizardSteps.Start;
			this.explorerbarNavigation.Visible = true;
			this.ucWizard1.OptionsAreVisible = true;
			this.ucWizard1.Visible = false;
			this.tabShowHideNavigation.Tabs["NAV"].Enabled = !this.IsInWizard;
			this.ultraToolbarsManager1.Enabled = !this.IsInWizard;
			this.explorerbarNavigation.Focus();
			this.panNavigation.Controls.Remove(this.ucWizard1);
			this.ShowContent("GettingStarted:Welcome");

		}

		/// <summary>
		/// Records the direction of the latest wizard move: WizardBack sets it true, WizardNext
		/// sets it false.
		/// </summary>
		internal bool WizardIsStepBack
		{
			get { return m_boolIsStepBack; }
			set { m_boolIsStepBack = value; }
		}

		/// <summary>
		/// Back moves one step down the sequence. Start does nothing, Mail leaves the wizard,
		/// Completed goes to Credentials and Scan goes to Completed.
		/// </summary>
		internal void WizardBack()
		{

			this.WizardIsStepBack = true;

			switch(this.CurrentWizardStep)
			{
				case WizardSteps.Start: 
					break;
				case WizardSteps.Mail:
					this.CancelWizard();
					break;
				case WizardSteps.Credentials:
					// This mirrors the forward path, where the Mail step is skipped for other
					// licenses, so going back from Credentials leaves the wizard for them.
					if(MainApp.IsEnterprise == true || Activation.CurrentLicenseType == LicenseType.Unlimited)
					{
						this.ShowContent("Configuration:EmailAlerts");
						this.CurrentWizardStep = WizardSteps.Mail;
						this.ucWizard1.ShowMailText();											
					}
					else
					{
						this.CancelWizard();
					}
					break;
				case WizardSteps.Completed:
					this.CurrentWizardStep = WizardSteps.Credentials;
					this.ShowContent("Configuration:Credentials");
					this.ucWizard1.ShowCredentialsText();					
					break;
				case WizardSteps.Scan:
					this.CurrentWizardStep = WizardSteps.Completed;
					this.ShowContent("Wizard:Completed");
					this.ucWizard1.ShowClearText();
					break;
			}

		}

		/// <summary>
		/// Each Next sets the new step before showing its page; any exception is traced and the
		/// step keeps whatever value it had when the exception occurred.
		/// </summary>
		internal void WizardNext()
		{

			try
			{

				this.WizardIsStepBack = false;

				switch(this.CurrentWizardStep)
				{
					case WizardSteps.Start:
						// If validation fails, the step stays Start and the activation page is
						// shown, so the next call validates again. ValidateLicense has already
						// shown a message for the known failing states.
						if(this.ValidateLicense() == true)
						{
							// The wizard control takes the place of the hidden explorer bar in the
							// navigation panel. The NAV tab and toolbars are disabled only if
							// IsInWizard is already true, as it is when
							// ShowContent("GettingStarted:Wizard") sets it before calling here.
							this.panNavigation.Controls.Add(this.ucWizard1);
							this.tabShowHideNavigation.Tabs["NAV"].Enabled = !this.IsInWizard;
							this.ultraToolbarsManager1.Enabled = !this.IsInWizard;
							this.explorerbarNavigation.Visible = false;
							this.ucWizard1.OptionsAreVisible = false;
							this.ucWizard1.Visible = true;
							this.ucWizard1.BringToFront();
							this.ucWizard1.Dock = DockStyle.Fill;
							this.CurrentWizardStep = WizardSteps.Mail;
							// The mail step applies only to Enterprise or Unlimited licenses.
							// Otherwise the recursive call advances straight from Mail to
							// Credentials.
							if(MainApp.IsEnterprise == true || MainApp.LicenseType == LicenseType.Unlimited)
							{
								this.ShowContent("Configuration:EmailAlerts", false);
								this.ucWizard1.ShowMailText();
							}
							else
							{
								this.WizardNext();
							}
						}
						else
						{
							this.ShowContent("Configuration:Activation");
						}
						break;
					case WizardSteps.Mail:
						this.CurrentWizardStep = WizardSteps.Credentials;
						// Wizard pages pass ShowGroup false, so no explorer bar group is selected
						// while the bar is hidden.
						this.ShowContent("Configuration:Credentials", false);
						this.ucWizard1.ShowCredentialsText();
						break;
					case WizardSteps.Credentials:
						this.CurrentWizardStep = WizardSteps.Completed;
						this.ShowContent("Wizard:Completed", false);
						this.ucWizard1.ShowClearText();
						break;
					case WizardSteps.Completed:
                        // Without a server the step stays Completed, so the next Next checks
                        // again. Meanwhile the user is sent to the site page with the current site
                        // selected.
                        if (!MainApp.Database.HasServer())
                        {
                            iQMessageBox.Show("You must associate a server with the current site before performing a scan.","No servers available",MessageBoxButtons.OK,MessageBoxIcon.Information);
                            this.ucWizard1.ShowSitetext();
                            this.ShowContent("Sites:Site");
                            this.SiteControl.SelectSite(MainApp.SiteID);
                        }
                        else
                        {
                            this.CurrentWizardStep = WizardSteps.Scan;
                            this.ShowContent("Scanning:PerformScan", false);
                            this.ucWizard1.ShowScanText();
                        }
						break;
					// Next on the final step closes the wizard and returns to the welcome page.
					case WizardSteps.Scan:
                        this.CancelWizard();
                        break;
				}

			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}

		/// <summary>
		/// The group's Tag holds the content ID; a null Tag throws, and the exception is caught and
		/// traced.
		/// </summary>
		private void explorerbarNavigation_GroupClick(object sender, Infragistics.Win.UltraWinExplorerBar.GroupEventArgs e)
		{

			try
			{
				this.ShowContent(e.Group.Tag.ToString());
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		#endregion

		/// <summary>
		/// ShowContent calls this on every navigation while the form is visible, so a failing
		/// license can raise one of these modal messages on each page change.
		/// </summary>
		internal bool ValidateLicense()
		{

			bool Status = false;

			// Only Limited, Demo and Unlimited pass. The other listed states show a message, and
			// any unlisted value fails silently.
			switch(MainApp.LicenseType)
			{
				case LicenseType.Limited:
				case LicenseType.Demo:
				case LicenseType.Unlimited:
					Status = true;				
					break;
				case LicenseType.DemoExpired:
					iQMessageBox.Show(this,"The demo period for this license has expired.","Demo Period Expired",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					break;
				case LicenseType.Expired:
					iQMessageBox.Show(this,"The license for this software has expired.","License Period Expired",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					break;
				case LicenseType.Invalid:
				case LicenseType.NotCustomer:
				case LicenseType.Unlicensed:
					iQMessageBox.Show(this,"No valid license was found for this software.","No License",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					break;
				case LicenseType.OverActivated:
					iQMessageBox.Show(this,"The license for this software has already been activated on the maximum number of computers.","License Over Activated",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
					break;
			}

			return Status;

		}

		///<summary>Displays the content connected to a link or picture</summary>
		public void ShowContent(string ContentID)
		{
			// The one-argument form also selects the matching explorer bar group.
			ShowContent(ContentID, true);
		}

		///<summary>Displays the content connected to a link or picture</summary>
		internal void ShowContent(string ContentID, bool ShowGroup)
		{

			// Requests for the current page and for the dialog IDs skip the history step but still
			// run the rest. Back trace: with back [A,B] and current C, "backPage" removes B,
			// pushes C onto forward and shows B. "fowardPage" then pops C, pushes B back and shows
			// C.
			try
			{

				// Service settings, About and Support open as dialogs, not pages, so they never
				// enter the back/forward history or become the current page.
				if((ContentID != _currentPage) && (ContentID != "Service:ServerSettings") && (ContentID != "Help:About") && (ContentID != "Help:Support"))
				{

					if(ContentID == "backPage")
					{
                        if (_backHistory.Count < 1)
                        {
                            return;
                        }

						string tmpPage = _backHistory[_backHistory.Count-1].ToString();
						
						if(tmpPage == _currentPage)
						{
							return;
						}
						
                        _backHistory.RemoveAt(_backHistory.Count - 1);
                        _fowardHistory.Add(_currentPage);
						ContentID = tmpPage;

						_currentPage = tmpPage;

					}
					else if(ContentID == "fowardPage")
					{

						if(_fowardHistory.Count < 1)
						{
							return;
						}

						string tmpPage = _fowardHistory[_fowardHistory.Count-1].ToString();

						if(tmpPage == _currentPage)
						{
							return;
						}

						_fowardHistory.RemoveAt(_fowardHistory.Count-1);
						_backHistory.Add(_currentPage);

						_currentPage = tmpPage;

						ContentID = tmpPage;

					}
					else
					{

                        // The current page is pushed only if it isn't already the last back entry,
                        // and any new navigation clears forward history. Example: back [A],
                        // current B, go to C gives back [A,B], forward empty, current C.
                        if (_backHistory.Count == 0 || _backHistory[_backHistory.Count - 1].ToString() != _currentPage)
                        {
                            _backHistory.Add(_currentPage);
                        }

						_fowardHistory.Clear();

						_currentPage = ContentID;

					}

				}

				// Once the form is visible, a failed license turns any request except About into
				// the activation page. History has already recorded the requested ID at this
				// point.
				if(this.Visible == true && ContentID != "Help:About" && this.ValidateLicense() == false && ContentID.Equals("Help:About") == false)
				{

					ContentID = "Configuration:Activation";

				}

				this.SetStatusBarText("");
				
				Trace.WriteLineIf(MainApp.LogTrace.TraceVerbose, "ShowContent(\"" + ContentID + "\");");

				// Only the first child of panContent counts as the current page; the swap below
				// always leaves exactly one child.
				Control OldControl = null;
				if(this.panContent.Controls.Count > 0)
				{
					OldControl = this.panContent.Controls[0];
				}

				// pageNew is a form-level field. It is reset so that an unmatched ID leaves it
				// null, which skips the swap while the history buttons below are still updated.
				pageNew = null;

				switch(ContentID)
				{
					case "GettingStarted":
					case "GettingStarted:Welcome":
						this.IsInWizard = false;
                        pageNew = this.m_ucWelcome;
                        break;
					// This returns early, so no swap or button update happens here; WizardNext's
					// own ShowContent calls do that work.
					case "GettingStarted:Wizard":
						this.CurrentWizardStep = WizardSteps.Start;
						this.IsInWizard = true;
						this.WizardNext();
						return;
                    case "Configuration":
                        pageNew = this.m_ucConfiguration;
                        break;
                    case "Configuration:Credentials":
                        pageNew = this.m_ucCredentials;
                        break;
                    case "Configuration:EmailAlerts":
                            pageNew = this.m_ucEmailAlerts;
                        break;
                    case "Configuration:EventLogs":
                        pageNew = this.m_ucEventLogs;
                        break;
                    case "Configuration:HTML":
                        pageNew = this.m_ucHTML;
                        break;
                    case "Configuration:AutoDetection":
                        pageNew = this.m_ucAutoDetection;
                        break;
                    case "Configuration:DataStorage":
                        pageNew = this.m_ucDatabase;
                        break;
                    case "Configuration:Activation":
                        pageNew = this.m_ucActivation;
                        break;
                    case "Inventory":
                        pageNew = this.m_ucSoftware;
                        break;
                    case "Inventory:Licenses":
                        pageNew = this.m_ucSoftwareLicenses;
                        break;
                    case "Inventory:AssignedLicenses":
                        pageNew = this.m_ucAssignedLicenses;
                        break;
                    case "Inventory:Standards":
                        pageNew = this.m_ucStandards;
                        break;
                    case "Inventory:AppliedStandards":
                        pageNew = this.m_ucAppliedStandards;
                        break;
                    case "Inventory:SoftwareUsage":
                        pageNew = this.m_ucSoftwareUsage;
                        break;
                    case "Inventory:Computers":
                        pageNew = this.m_ucComputers;
                        break;
                    case "Inventory:ComputerInfo":
                        pageNew = this.m_ucComputerInfo;
                        break;
                    case "Inventory:TargetComputerGroups":
                        pageNew = this.m_ucTargetComputerGroups;
                        break;
                    case "Scanning":
                        pageNew = this.m_ucScanning;
                        break;
                    case "Scanning:Templates":
                        pageNew = this.m_ucTemplates;
                        break;
                    case "Scanning:PerformScan":
                        // Without default credentials the credentials page is shown instead.
                        // ContentID is rewritten so group selection below uses "Configuration",
                        // while history still records the requested scan page.
                        if (MainApp.Database.HasDefaultCredentials())
                        {
                            pageNew = this.m_ucPerformScan;
                        }
                        else
                        {
                            ContentID = "Configuration:Credentials";
                            pageNew = this.m_ucCredentials;

                            iQMessageBox.Show(this, "Default credentials must be applied before performing a scan", "No default credentials", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case "Reports":
                        pageNew = this.m_ucReports;
                        break;
                    case "Reports:Results":
                        pageNew = this.m_ucResults;
                        break;
                    case "Reports:Financial":
                        pageNew = this.m_ucFinancialReport;
                        break;
                    case "Reports:Software":
                        pageNew = this.m_ucSoftwareReport;
                        break;
                    case "Reports:Standards":
                        pageNew = this.m_ucStandardsReport;
                        break;
					case "Reports:HTML":
						pageNew = this.m_ucBrowser;
						break;
					// About, Support and the service settings open as modal dialogs owned by this
					// form and return before any page swap.
					case "Help:About":
						frmAbout dlgAbout = new frmAbout(m_ucAbout);
						dlgAbout.ShowDialog(this);
						return;
					case "Help:Support":
						frmSupport s = new frmSupport();
						s.ShowDialog(this);
						return;
                    case "Sites":
                    case "Sites:Site":
                        pageNew = m_ucSites;
                        break;
                    case "Service:ServerSettings":
                        frmAbout ss = new frmAbout(this.m_ucServerSettings);
                        ss.Text = "Service Settings";
                        ss.ShowDialog(this);
                        return;
                    case "Wizard:Completed":
                        pageNew = this.m_ucWizardComplete;
                        break;
				}

				// "PlugIns" plus a separator is 8 characters, so "PlugIns:Foo" gives plugInID
				// "Foo", while a bare "PlugIns" leaves it null. Each missing prerequisite
				// redirects through a recursive ShowContent and returns.
				if(ContentID.StartsWith("PlugIns") == true)
				{

					if(MainApp.Database.HasDefaultCredentials() == false)
					{
						iQMessageBox.Show(this, "Default credentials must be applied before continuing", "No default credentials", MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.ShowContent("Configuration:Credentials");
						return;
					}

					if(MainApp.Database.HasServer() == false)
					{
						iQMessageBox.Show("You must associate a server with the current site before continuing","No servers available",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.ShowContent("Sites:Site");
						return;
					}

					string plugInID = null;
					UltraExplorerBar GroupToSelect = null; // Name is deceiving, but could currently be the actual explorer bar where the group to select resides...
					// The plugin's navigation control replaces whatever is in the plugin
					// navigation container. The details control for plugInID becomes the page; it
					// is null when plugInID is.
					GroupToSelect = (UltraExplorerBar)this.m_ucPlugIns.GetNavigationControl(null);

					if(ContentID.Length > 8)
					{

						plugInID = ContentID.Substring(8);

                        GroupToSelect.SelectedGroup = GroupToSelect.Groups[plugInID];

					}

					this.explorerbarNavigation.Focus();

                    while (this.m_ctrlPluginNavigationContainer.Controls.Count > 0)
					{
						this.m_ctrlPluginNavigationContainer.Controls.RemoveAt(0);
					}

					this.m_ctrlPluginNavigationContainer.Controls.Add(GroupToSelect);
					this.m_ctrlPluginNavigationContainer.Controls[0].Dock = DockStyle.Fill;
                    pageNew = this.m_ucPlugIns.GetDetailsControl(plugInID);
					pageNew.Dock = DockStyle.Fill;
				}
				else if(ContentID.StartsWith("Scanning:Edit:"))
				{
					// IDs take the form "Scanning:Edit:<id>", with ":repeat" as an optional suffix
					// that is stripped and passes true to RefreshDetails. Example:
					// "Scanning:Edit:42:repeat" becomes "Scanning:Edit:42", and 42 is parsed. A
					// non-numeric id throws, and the outer catch traces it with no page swap.
					if(ContentID.IndexOf(":repeat")>0)
					{
						ContentID=ContentID.Replace(":repeat","");
						long intScanConfigID = long.Parse(ContentID.Substring("Scanning:Edit:".Length));
						pageNew = this.m_ucEditScan;
						this.m_ucEditScan.RefreshDetails(intScanConfigID, true);
					}
					else
					{
						long intScanConfigID = long.Parse(ContentID.Substring("Scanning:Edit:".Length));
						pageNew = this.m_ucEditScan;
						this.m_ucEditScan.RefreshDetails(intScanConfigID);
					}
				}


				if(pageNew != null)
				{

					// Leaving a NetScanPage that has unapplied changes asks first, with No as the
					// default button; No returns with the old page still shown. Inside the wizard
					// there is no prompt.
					if(OldControl != null && OldControl.Equals(pageNew) == false)
					{

						if(OldControl is NetScanPage)
						{
							if(((NetScanPage)OldControl).HasUnappliedChanges() == true && IsInWizard == false)
							{
								if(iQMessageBox.Show(this, "The current screen has unapplied changes. Are you sure you want to change screens?", "Unapplied changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
								{
									return;
								}
							}
						}
						else
						{

							// Other controls are checked by reflection. If they expose a public
							// HasNetScanDataChanged, it is called with each DataChangeTypes member
							// name, skipping the enum's instance field "value__", and each true
							// result is passed to DataChanged. Any exception here is ignored.
							try
							{
								Type type = OldControl.GetType();

								MethodInfo HasNetScanDataChanged = type.GetMethod("HasNetScanDataChanged");

								if(HasNetScanDataChanged!=null)
								{

									foreach (FieldInfo fi in typeof(NetScanPage.DataChangeTypes).GetFields())
									{
										if (!fi.Name.Equals("value__"))
										{
											object value = fi.GetValue(null);
											if ((bool)HasNetScanDataChanged.Invoke(OldControl, new object[]{fi.Name}))
											{
												this.DataChanged((NetScanPage.DataChangeTypes)fi.GetValue(null));
											}
		
										}
									}

								}

							}
							catch
							{
							}
						}

					}

					// BeforeDisplay runs before the page is added, under a wait cursor; its
					// exceptions are ignored.
					if(pageNew is NetScanPage)
					{
						this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
						this.SetStatusBarText("Updating details on requested page...");
						try { ((NetScanPage)pageNew).BeforeDisplay(); } catch {}
						this.SetStatusBarText("");
						this.Cursor = System.Windows.Forms.Cursors.Default;
					}

					// The text before the first ':' picks the group. For example,
					// "Inventory:Computers" selects the first group whose tag starts with
					// "Inventory". IDs with no ':' or a leading ':' select nothing.
					if(ShowGroup == true)
					{

						int tmpIntSeperatorIndex = ContentID.IndexOf(":");
						if(tmpIntSeperatorIndex > 0)
						{
							foreach(UltraExplorerBarGroup tmpGroup in this.explorerbarNavigation.Groups)
							{
								if(tmpGroup.Tag.ToString().StartsWith(ContentID.Substring(0,tmpIntSeperatorIndex)))
								{
									tmpGroup.Selected = true;
									break;
								}
							}
						}
					}

					// The old page is marked as not displayed before it is removed from the panel.
					if(OldControl is NetScanPage)
					{
						((NetScanPage)OldControl).CurrentlyDisplayed = false;
					}
					this.explorerbarNavigation.Focus();

					// Every child is removed before the new page is added. Refresh repaints
					// synchronously, so the page is drawn before AfterDisplay runs.
					while(this.panContent.Controls.Count > 0)
					{
						this.panContent.Controls.RemoveAt(0);
					}
					this.panContent.Controls.Add(pageNew);
					this.Refresh();

					// ClearDataChanged is called after AfterDisplay even when AfterDisplay threw,
					// because that exception is swallowed.
					if(pageNew is NetScanPage)
					{
						((NetScanPage)pageNew).CurrentlyDisplayed = true;
						this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
						this.SetStatusBarText("Updating details on requested page...");
						try { ((NetScanPage)pageNew).AfterDisplay(); } catch {}
						((NetScanPage)pageNew).ClearDataChanged();
						this.SetStatusBarText("");
						this.Cursor = System.Windows.Forms.Cursors.Default;
					}

				}

				// The buttons follow the history counts on every call that reaches this point,
				// including calls with no matching page.
				if(_backHistory.Count < 1)
				{
					this.backButton.SharedProps.Enabled = false;
				}
				else
				{
					this.backButton.SharedProps.Enabled = true;
				}
				if(this._fowardHistory.Count < 1)
				{
					this.forwardButton.SharedProps.Enabled = false;
				}
				else
				{
					this.forwardButton.SharedProps.Enabled = true;
				}

			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}

		///<summary>Changes the page on link click</summary>
		private void NavigationLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			try
			{
				// The sender's Tag holds the content ID. A null Tag throws, and the exception is
				// caught and traced.
				this.ShowContent(((Control)sender).Tag.ToString());
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		///<summary>Changes the page on picture click</summary>
		private void NavigationPictureClicked(object sender, System.EventArgs e)
		{

			try
			{
				this.ShowContent(((Control)sender).Tag.ToString());
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}

		///<summary>Changes the page on link click</summary>
		private void NavigationLinkClickedNoShowGroup(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			try
			{
				// These NoShowGroup handlers pass false, so the explorer bar selection is left
				// unchanged.
				this.ShowContent(((Control)sender).Tag.ToString(), false);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}
		}

		///<summary>Changes the page on picture click</summary>
		private void NavigationPictureClickedNoShowGroup(object sender, System.EventArgs e)
		{

			try
			{
				this.ShowContent(((Control)sender).Tag.ToString(), false);
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}

		#endregion

		#region Events


		///<summary>Closes the application</summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			// Plugins are unloaded and the UDP listener is stopped before settings are saved. An
			// exception at any step skips every later step in this block, including page disposal,
			// though the finally block still exits.
			try
			{

				try
				{

					this.m_ucPlugIns.UnloadPlugins();
					UDPListener.StopListener();

					//Save registry settings
					Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\solvoDor\\iQNetScan 6.0\\Settings");
					rk.SetValue("Maximized",this.WindowState == System.Windows.Forms.FormWindowState.Maximized ? 1 : 0);
					// Bounds are saved only in the Normal state, so maximized or minimized bounds
					// never overwrite the restored size.
					if(this.WindowState == FormWindowState.Normal)
					{
						rk.SetValue("Left",this.Left);
						rk.SetValue("Top",this.Top);
						rk.SetValue("Width",this.Width);
						rk.SetValue("Height",this.Height);
					}

					// The capacity is only an initial size, and ToArray copies just the bytes that
					// were written.
					MemoryStream ms = new MemoryStream(262144);
					this.ultraToolbarsManager1.SaveAsBinary(ms, true);

					byte[] SaveLayout = ms.ToArray();
					rk.SetValue("Toolbars",SaveLayout);

					ms = new MemoryStream(32768);
					this.explorerbarNavigation.SaveAsBinary(ms);

					SaveLayout = ms.ToArray();
					rk.SetValue("Navigation",SaveLayout);

					rk.Close();

					try
					{
						// Each page is disposed in its own try, so one failing Dispose doesn't
						// stop the rest.
						foreach(Control o in m_alPages)
						{
							try
							{
								o.Dispose();
							}
							catch(Exception ex)
							{
								Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
							}
						}
					}
					catch(Exception ex)
					{
						Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
					}

				}
				catch(Exception ex)
				{
					Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
				}

			}
			finally
			{
				// This runs in finally, so the application exits even when saving settings fails.
				// Exit raises Closing again for this form, so the handler is detached first.
				this.Closing -= new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
				Application.Exit();
			}

		}

		#endregion


		/// <summary>
		/// The tool's Tag holds the command string passed to RunTool. A null Tag or an unknown key
		/// throws, and the exception is caught and traced.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{

			try
			{
				this.RunTool(this.ultraToolbarsManager1.Tools[e.Tool.Key].Tag.ToString());
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(MainApp.LogTrace.TraceError, ex);
			}

		}
	}

}
