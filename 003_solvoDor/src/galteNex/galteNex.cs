using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using solvoDor.iQNetScan;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Asset management plug-in.
	/// </summary>
    public class galteNex:solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase
	{
        /// <summary>
        /// Switch level comes from the "LogTrace" entry in the application configuration; all
        /// logging in the plug-in checks it.
        /// </summary>
        private static System.Diagnostics.TraceSwitch m_switchLogging = new System.Diagnostics.TraceSwitch("LogTrace", "Indicating the level of program logging");

        internal static System.Diagnostics.TraceSwitch LogTrace
        {
            get
            {
                return m_switchLogging;
            }
        }

        internal static galteNexDatabase Database
        {
            get
            {
                return m_db;
            }
        }

		private ArrayList									m_alPages = new ArrayList();
		private galteNexPage							m_pageCurrent = null;
		private System.Version								m_ver = null;
		private frmPictures									m_frmPics = new frmPictures();
		private ucNavigation								m_ucNavigation = null;
		private ucDetails									m_ucDetails = null;
		private ucLoading									m_ucLoading = null;
		internal ucAssets									m_ucAssets = null;
		internal ucReport									m_ucReport = null;
		private ucAdd										m_ucAdd = null;
        private ucSetup										m_ucSetup = null;
		private ucReports									m_ucReports = null;

		private System.Collections.ArrayList				m_alDatabaseSettings = null;
        /// <summary>
        /// Static so one database object is shared by every instance and kept across site changes.
        /// </summary>
        private static galteNexDatabase                 m_db = null;

        /// <summary>
        /// -1 marks that no site has been seen yet.
        /// </summary>
        private static long                                 m_LastSiteID = -1;

		private bool										m_bInitialised = false;
		internal bool										m_bReady = false;
		private System.Threading.Thread						m_threadInit = null;
		private System.Threading.Thread						m_threadDBInit = null;
        private solvoDor.Activation.LicenseType               m_licenseType = solvoDor.Activation.LicenseType.Invalid;


		public galteNex()
		{
			System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceVerbose, "galteNex plugin constructor()");
		}

		public override void Constructor()
		{
			// Database set-up runs on its own thread, but this method then waits for it to finish.
			m_threadDBInit = new System.Threading.Thread(new System.Threading.ThreadStart(InitDatabase));
			m_threadDBInit.Name = "InitFinancialsDB";
			m_threadDBInit.Priority = System.Threading.ThreadPriority.BelowNormal;
			m_threadDBInit.Start();

			// Waits until InitDatabase ends; when it could not set up the database the flag stays
			// unset, the message is shown here and the plug-in is not loaded.
			m_threadDBInit.Join();
			if (m_bInitialised == false)
			{
				iQMessageBox.Show("Unable to connect to the iQNetScan 6 service, please check the service is running", "Could not connect", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				throw new ApplicationException("galteNex could not set up its database");
			}
			m_ucNavigation = new ucNavigation(this);
			m_ucDetails = new ucDetails(this);

			m_ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

			m_ucDetails.lblVersion.Text = string.Format("v{0}.{1:00}", m_ver.Major, m_ver.Minor);

			m_ucLoading = new ucLoading();
			m_ucLoading.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucLoading.Dock = System.Windows.Forms.DockStyle.Fill;			
			m_ucLoading.Location = new System.Drawing.Point(0, 0);
			m_ucLoading.Name = "m_ucLoading";
			m_ucLoading.TabIndex = 0;

			m_ucAssets = new ucAssets();
			m_ucAssets.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucAssets.Dock = System.Windows.Forms.DockStyle.Fill;
			m_ucAssets.Location = new System.Drawing.Point(0, 0);
			m_ucAssets.Name = "m_ucAssets";
			m_ucAssets.TabIndex = 0;

			m_ucAdd = new ucAdd();
			m_ucAdd.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucAdd.Dock = System.Windows.Forms.DockStyle.Fill;
			m_ucAdd.Location = new System.Drawing.Point(0, 0);
			m_ucAdd.Name = "m_ucAdd";
			m_ucAdd.TabIndex = 0;

			m_ucSetup = new ucSetup();
			m_ucSetup.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucSetup.Dock = System.Windows.Forms.DockStyle.Fill;
			m_ucSetup.Location = new System.Drawing.Point(0, 0);
			m_ucSetup.Name = "m_ucSetup";
			m_ucSetup.TabIndex = 0;

			m_ucReports = new ucReports();
			m_ucReports.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucReports.Dock = System.Windows.Forms.DockStyle.Fill;
			m_ucReports.Location = new System.Drawing.Point(0, 0);
			m_ucReports.Name = "m_ucReports";
			m_ucReports.TabIndex = 0;

			m_ucReport = new ucReport();
			m_ucReport.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(244)), ((System.Byte)(225)));
			m_ucReport.Dock = System.Windows.Forms.DockStyle.Fill;
			m_ucReport.Location = new System.Drawing.Point(0, 0);
			// This name is the same as the one on m_ucReports, so looking controls up by name can
			// return either one.
			m_ucReport.Name = "m_ucReports";
			m_ucReport.TabIndex = 0;

			m_ucAssets.m_iqf = this;
			m_ucAdd.m_iqf = this;
			m_ucReports.m_iqf = this;
			m_ucSetup.m_iqf = this;
			m_ucReport.m_iqf = this;

			// Every page is also sent DataChanged notices, so a page left out of this list never
			// hears about data changes.
			m_alPages.Add(m_ucAssets);
			m_alPages.Add(m_ucAdd);
			m_alPages.Add(m_ucReports);
			m_alPages.Add(m_ucSetup);
			m_alPages.Add(m_ucReport);
		}


		public override Image Get16x16Image()
		{
			return m_frmPics.pic16x16.Image;
		}


		public override Image Get32x32Image()
		{
			return m_frmPics.pic32x32.Image;
		}


		public override Image Get32x32ImageDisabled()
		{
			return m_frmPics.pic32x32Disabled.Image;
		}


		public override Image Get32x32ImageMouseOver()
		{
			return m_frmPics.pic32x32MouseOver.Image;
		}


		public override Image Get32x32ImageMouseDown()
		{
			return m_frmPics.pic32x32MouseDown.Image;
		}


		public override string GetCaption()
		{
			string strLicensedFor = "galteNex";

            // The license is requested only while no type is known, so a failed lookup is tried
            // again on each caption request.
            if (m_licenseType == solvoDor.Activation.LicenseType.Invalid && GetLicense() == false)
            {
                System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, "Unable to retrieve license information from service");
            }

			return strLicensedFor;
		}


		public override string GetDescription()
		{
			return "Asset management system to record purchase details and calculate current value of assets.";
		}


		public override Control GetDetailsControl()
		{
			return m_ucDetails;
		}


		public override Control GetNavigationControl()
		{
			return m_ucNavigation;
		}


		public override void PluginDeselected()
		{
			System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceVerbose, "galteNex Plug-In Deselected");
		}


		public override void PluginSelected()
		{
			System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceVerbose, "galteNex Plug-In Selected");
			
			// m_bInitialised is already set by the constructor wait, so this start-up path runs
			// only if that flag is later cleared.
			if (this.m_bInitialised == false)
			{
				this.m_ucNavigation.Focus();

				while (this.m_ucDetails.panMain.Controls.Count > 0)
				{
					this.m_ucDetails.panMain.Controls.RemoveAt(0);
				}

				this.m_ucDetails.panMain.Controls.Add(this.m_ucLoading);

				this.m_threadInit = new System.Threading.Thread(new System.Threading.ThreadStart(InitFinancials));
				this.m_threadInit.Name = "InitFinancials";
				this.m_threadInit.Priority = System.Threading.ThreadPriority.BelowNormal;
				this.m_threadInit.Start();

                // Records the site at start-up so the check below does not reload straight away.
                m_LastSiteID = galteNex.SiteID;
			}

            // When the user has switched site, the database is set up again and every page is told
            // before the data is reloaded.
            if (m_LastSiteID != galteNex.SiteID)
            {
                // With m_db already created this only calls InitialiseDatabase again and does not
                // fetch settings again.
                InitDatabase();

                DataChanged(galteNexPage.DataChangeTypes.Site);

                m_LastSiteID = galteNex.SiteID;

                InitFinancials();
            }
		}

        private bool GetLicense()
        {
            DateTime dSupportExpiryDate;
            string strName;
            string strCompany;
            int iYears;
            int iContract;
            string strContract;
            string strStandardMaintenanceExpiryDate;
            string strExtendedMaintenanceExpiryDate;
            string strExtendedSupportExpiryDate;
            string strAdditionalInfo;

            return ServiceCommunications.GetLicense(out strName, out strCompany, out this.m_licenseType, out strContract, out dSupportExpiryDate, out iContract, out iYears, out strStandardMaintenanceExpiryDate, out strExtendedMaintenanceExpiryDate, out strExtendedSupportExpiryDate, out strAdditionalInfo);
        }


        internal static long SiteID
        {
            get
            {
                return ((solvoDor.iQNetScan.GUI.ShowForms)solvoDor.iQNetScan.GUI.iQNetScanApplicationPluginBase.MainForm).SiteID();
            }
        }


		/// <summary>
		/// m_bReady is set only when every page refreshed without error; until then ShowControl
		/// does nothing.
		/// </summary>
		private void InitFinancials()
		{
			try
			{
				m_ucAssets.RefreshDetails();
				m_ucAdd.RefreshDetails();
				m_ucSetup.RefreshDetails();
				m_ucReports.RefreshDetails();

				m_bReady = true;
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, e);
			}
		}


		private void InitDatabase()
		{
			try
			{
                if (m_db == null)
                {
                    try
                    {
                        m_alDatabaseSettings = ServiceCommunications.GetDatabaseConnection();
                        m_db = new galteNexDatabase();
                        // Indexes 0 to 4 follow the order sent by the service; an empty list
                        // throws here and is caught below, leaving m_db created but not set up.
                        m_db.CreateDatabase((string)m_alDatabaseSettings[0], (string)m_alDatabaseSettings[1],
                                            (string)m_alDatabaseSettings[2], (string)m_alDatabaseSettings[3],
                                            solvoDor.Encryption.Decrypt((string)m_alDatabaseSettings[4]));
                        m_db.InitialiseDatabase(m_ucDetails);

                        // Set only on success; the constructor waits on this flag.
                        m_bInitialised = true;
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, e);
                    }
                }
                else
                    m_db.InitialiseDatabase(m_ucDetails);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, e);
			}
		}


		internal void ShowControl(string Key)
		{
			this.m_ucDetails.Cursor = Cursors.WaitCursor;

			try
			{
				// Screens cannot be switched until InitFinancials has finished.
				if (m_bReady == false)
				{
					return;
				}

				if (this.m_pageCurrent != null)
				{
					if (this.m_pageCurrent.HasUnappliedChanges() == true)
					{
						if (iQMessageBox.Show(this.m_ucDetails, "The current screen has unapplied changes. Are you sure you want to change screens?", "Unapplied changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
						{
							return;
						}
					}
				}

				System.Windows.Forms.Control ctrlNew = null;

				// An unknown key leaves ctrlNew null, and the current page is still cleared below
				// without changing what is shown.
				switch (Key)
				{
					case "Assets":
						ctrlNew = m_ucAssets;
						break;
					case "Add":
						ctrlNew = m_ucAdd;
						break;
					case "Reports":
						ctrlNew = m_ucReports;
						break;
					case "Setup":
						ctrlNew = m_ucSetup;
						break;
					case "Report":
						ctrlNew = m_ucReport;
						break;
				}

				this.m_pageCurrent = null;

				m_ucDetails.Refresh();

				if (ctrlNew != null)
				{
					if (ctrlNew is galteNexPage)
					{
						this.m_pageCurrent = (galteNexPage)ctrlNew;
						try
						{
							// A failure while preparing a page is ignored so that the page is
							// still shown.
							m_pageCurrent.BeforeDisplay();
						}
						catch
						{
						}
					}

					// Focus is moved away from the details panel before its controls are removed.
					this.m_ucNavigation.Focus();

					while (this.m_ucDetails.panMain.Controls.Count > 0)
					{
						this.m_ucDetails.panMain.Controls.RemoveAt(0);
					}

					this.m_ucDetails.panMain.Controls.Add(ctrlNew);
					m_ucDetails.Refresh();
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, e);
			}
			finally
			{
				this.m_ucDetails.Cursor = Cursors.Default;
			}
		}


		internal void DataChanged(galteNexPage.DataChangeTypes What)
		{
			foreach (galteNexPage page in m_alPages)
			{
				page.DataChanged(What);
			}
		}


		internal static double GetCurrentValue(DateTime PurchaseDate, double PurchasePrice, int DepreciationMonths, long Quantity)
		{
			// Also the result when the purchase date is today or in the future, or in the current
			// month.
			double dValue = Quantity * PurchasePrice;

			try
			{
				// Drops the time of day so that a purchase made earlier today still counts as
				// today.
				DateTime dPurchaseDate = new DateTime(PurchaseDate.Year, PurchaseDate.Month, PurchaseDate.Day);

				if (dPurchaseDate < DateTime.Today)
				{
					// Counts calendar months and ignores the day: a purchase on 31 Jan counts as 1
					// month on 1 Feb.
					int iMonths = (12 * DateTime.Today.Year + DateTime.Today.Month) - (12 * dPurchaseDate.Year + dPurchaseDate.Month);

					if (iMonths == 0)
					{
						dValue = Quantity * PurchasePrice;
					}
					else if (iMonths >= DepreciationMonths)
					{
						dValue = 0;
					}
					else
					{
						// Straight-line value: price 1200, 12 months, 3 months gone, quantity 2
						// gives 2 * 1200 * 9 / 12 = 1800.
						dValue = Quantity * (PurchasePrice * (DepreciationMonths - iMonths) / DepreciationMonths);
						dValue = Math.Round(dValue, 2);
					}
				}
			}
			catch (Exception e)
			{
				dValue = 0;
				System.Diagnostics.Trace.WriteLineIf(LogTrace.TraceError, e);
			}

			return dValue;
		}
	}
}
