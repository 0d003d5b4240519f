/*
 * Shows the end-of-scan HTML reports page. Each time the page is displayed, it reloads the report
 * settings from the database and builds a path to index.html. It then either shows that page in an
 * embedded web browser control or opens it in an external program. Settings fills the shared
 * fields that RefreshDetails reads, and RefreshDetails calls Settings first so every refresh uses
 * freshly stored values. BeforeDisplay refreshes silently. AfterDisplay refreshes with messages,
 * and those messages send the user to the HTML configuration page when reports are disabled, have
 * no path, or cannot be found.
 */
#region Directives
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
#endregion
namespace solvoDor.iQNetScan.GUI
{
    //**************************************************************************************************
    /// <summary>
    /// Page displaying the end of scan HTML Reports
    /// </summary> 
    //**************************************************************************************************

    public class ucBrowser : solvoDor.iQNetScan.GUI.NetScanPage
    {
        #region Attributes

        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.LinkLabel lblLaunchReports;

        /// <summary>
        /// Main form, used only to switch to the HTML configuration page when the report cannot be
        /// shown.
        /// </summary>
        private frmMain m_frmMain = null;
        /// <summary>
        /// Created here rather than in InitializeComponent, which never adds it to Controls; the
        /// constructor and the "NS" branch attach it to this page by setting Parent.
        /// </summary>
        private AxSHDocVw.AxWebBrowser axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
        /// <summary>
        /// Rebuilt by Settings on every refresh; empty means no HTML_REPORT_PUBLIC value was
        /// stored.
        /// </summary>
        private string m_strPath = "";
        /// <summary>
        /// True when the stored path parses as an absolute URI that is not a file URI, so
        /// RefreshDetails skips the on-disk existence check.
        /// </summary>
        private bool m_bUrl = false;
        private bool m_bEnabled = false;
        private string m_strTarget = "";
        /// <summary>
        /// Starts as "NS" and is not reset by Settings, so if the HTML_REPORT_VIEW key is absent
        /// the last value read stays in effect.
        /// </summary>
        private string m_strOpenWith = "NS";
        private System.ComponentModel.IContainer components = null;

        #endregion

        public ucBrowser(frmMain MainForm)
        {
            InitializeComponent();
            // Fills the host area so the docked browser can take the whole page.
            this.Dock = System.Windows.Forms.DockStyle.Fill;

            // hook in the frmMain
            m_frmMain = MainForm;

            // ensure that the webbrowser control is attached to the current tab content             
            this.axWebBrowser1.Parent = this;
        }

        /// <summary>
        /// Refresh that reports problems to the user; AfterDisplay uses this form.
        /// </summary>
        private void RefreshDetails()
        {
            RefreshDetails(false);
        }

        /// <summary>
        /// With SuppressError true, no message box is shown, no switch to the configuration page
        /// happens and the "EXT" mode launches nothing; only the visibility of the browser and link
        /// changes.
        /// </summary>
        private void RefreshDetails(bool SuppressError)
        {
            try
            {
                // Must run before the checks below, since it sets m_strPath, m_bUrl, m_bEnabled
                // and m_strOpenWith.
                this.Settings();

                if ((m_strPath.Length > 0) && (m_bEnabled))
                {
                    Trace.WriteLine("Loading HTML report...");
                    // Missing.Value fills the optional COM arguments of Navigate by reference.
                    object empty = System.Reflection.Missing.Value;

                    // A web address cannot be looked for on disk, so it is always loaded.
                    if (m_bUrl || System.IO.File.Exists(m_strPath))
                    {
                        // "NS" shows the report in the embedded browser and hides the launch link.
                        // "EXT" opens the report in the default external program and shows the
                        // link so it can be opened again; it is opened only from AfterDisplay, as
                        // both display hooks refresh the page. Any other value does nothing.
                        switch (m_strOpenWith)
                        {
                            case "NS":

                                this.axWebBrowser1.Parent = this;
                                this.axWebBrowser1.Visible = true;
                                this.axWebBrowser1.Dock = DockStyle.Fill;                                
                                this.axWebBrowser1.BringToFront();
                                this.lblLaunchReports.Visible = false;
                                this.axWebBrowser1.Refresh();
                                // The blank page is requested first, then the report path, so the
                                // earlier report is replaced before the new one loads.
                                axWebBrowser1.Navigate("about:blank", ref empty, ref empty, ref empty, ref empty);
                                axWebBrowser1.Navigate(m_strPath, ref empty, ref empty, ref empty, ref empty);
                                this.axWebBrowser1.Parent = this;

                                break;

                            case "EXT":

                                if (!SuppressError)
                                {
                                    Process.Start(m_strPath);
                                }

                                this.axWebBrowser1.SendToBack();
                                this.axWebBrowser1.Visible = false;
                                this.lblLaunchReports.Visible = true;
                                this.axWebBrowser1.Refresh();

                                break;
                        }

                        
                    }
                    else
                    {
                        if (!SuppressError)
                        {
                            // The path exists neither as a URL nor as a file, for example when no
                            // scan has yet written index.html into the configured folder.
                            iQNetScan.iQMessageBox.Show("Unable to locate the HTML reports, please verify that the correct path has been\n specified and that at least one scan has been completed.", "HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            this.m_frmMain.ShowContent("Configuration:HTML", true);
                        }
                    }
                }
                else
                {
                    if (!SuppressError)
                    {
                        // When reports are disabled, this message wins even if the path is also
                        // empty; the empty-path message appears only when reports are enabled.
                        if (!m_bEnabled)
                        {
                            iQNetScan.iQMessageBox.Show("HTML Reports have not yet been enabled.\nTo view HTML please enable them and perform a scan", "HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        }
                        else
                        {
                            iQNetScan.iQMessageBox.Show("A publicly accessible path or URL has not been specified, please specify a valid address to continue.", "HTML Reports", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        this.m_frmMain.ShowContent("Configuration:HTML", true);
                    }
                }

            }
            catch (Exception E)
            {
                // Any exception, such as one from Process.Start or Navigate, is only traced, and
                // the page keeps whatever state it had reached.
                System.Diagnostics.Trace.WriteLine("Unknown error loading HTML Reports " + E.ToString());
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out the heading, icons and launch link; the browser control is not part of this
        /// layout.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucBrowser));
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.lblLaunchReports = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(28, 76);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(512, 2);
            this.pictureBox4.TabIndex = 32;
            this.pictureBox4.TabStop = false;
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Location = new System.Drawing.Point(68, 36);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(440, 28);
            this.lblHeading.TabIndex = 30;
            this.lblHeading.Text = "This page displays the end of scan HTML Reports";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(68, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(99, 19);
            this.lblTitle.TabIndex = 29;
            this.lblTitle.Text = "HTML Reports";
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject("picTitle.Image")));
            this.picTitle.Location = new System.Drawing.Point(12, 12);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picTitle.TabIndex = 31;
            this.picTitle.TabStop = false;
            // 
            // lblLaunchReports
            // 
            this.lblLaunchReports.Location = new System.Drawing.Point(28, 100);
            this.lblLaunchReports.Name = "lblLaunchReports";
            this.lblLaunchReports.Size = new System.Drawing.Size(344, 16);
            this.lblLaunchReports.TabIndex = 33;
            this.lblLaunchReports.TabStop = true;
            this.lblLaunchReports.Text = "Click here to open the HTML Reports in a new browser window";
            this.lblLaunchReports.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLaunchReports_LinkClicked);
            // 
            // ucBrowser
            // 
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.lblLaunchReports);
            this.Name = "ucBrowser";
            this.Size = new System.Drawing.Size(564, 528);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Writes the failed navigation's status code to the trace output; 404 gets its own text,
        /// and any other code is printed as a number, for example 500 gives "500: Unknown error".
        /// </summary>
        private void axWebBrowser1_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
            try
            {
                // notify us of the error in the debug window
                switch ((int)e.statusCode)
                {
                    case 404:
                        System.Diagnostics.Trace.WriteLine("404: Not found");
                        break;

                    default:
                        System.Diagnostics.Trace.WriteLine((int)e.statusCode + ": Unknown error");
                        break;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Trace.WriteLine("Navigation error: " + err);
            }
        }

        /// <summary>
        /// Reads every stored setting row and keeps the four HTML report keys; other keys are
        /// ignored.
        /// </summary>
        private void Settings()
        {
            System.Collections.ArrayList results;

            results = MainApp.Database.GetSettings();
            // Path, target and enabled flag are cleared before the loop, so a key removed from the
            // database does not leave an old value behind.
            m_strPath = "";
            m_strTarget = "";
            m_bEnabled = false;

            foreach (iQNetScan.Setting setting in results)
            {
                try
                {
                    switch (setting.ParamKey)
                    {
                        case "HTML_REPORT_PUBLIC":
                            m_strPath = Convert.ToString(setting.ParamValue);
                            break;

                        case "HTML_REPORT_TARGET":
                            m_strTarget = Convert.ToString(setting.ParamValue);

                            break;

                        case "HTML_REPORT_ENABLED":
                            m_bEnabled = global::iQNetScan.DAL.Utils.GetBool(setting.ParamValue);
                            break;

                        case "HTML_REPORT_VIEW":
                            m_strOpenWith = Convert.ToString(setting.ParamValue);
                            break;
                    }
                }
                catch (Exception E)
                {
                    // A bad value for one key is traced and the loop moves on, so the other keys
                    // are still read.
                    Trace.WriteLineIf(MainApp.LogTrace.TraceError, E);

                }
            }

            results.Clear();

            // The stored path is turned into a file path for index.html. For example "C:\Reports\"
            // becomes "C:\Reports\index.html" and "C:\Reports" becomes "C:\Reports\index.html" (the
            // system's separator: "/srv/reports" becomes "/srv/reports/index.html"). A web address
            // takes "/": "http://srv/reports" becomes "http://srv/reports/index.html". A
            // path that already contains "index.html" in any letter case is left as it is.
            Uri uriPath;
            m_bUrl = Uri.TryCreate(m_strPath, UriKind.Absolute, out uriPath) && !uriPath.IsFile;
            if (m_strPath.Length > 0)
            {
                // A trailing backslash takes index.html directly, without Path.Combine or the URL
                // rule.
                if (m_strPath.EndsWith(@"\"))
                {
                    m_strPath = m_strPath + "index.html";
                }
                else
                {
                    if (m_strPath.ToUpper().IndexOf("INDEX.HTML") < 0)
                    {
                        m_strPath = m_bUrl ? m_strPath.TrimEnd('/') + "/index.html" : System.IO.Path.Combine(m_strPath, "index.html");
                    }
                }
            }
        }

        #region implement abstract methods in NetScanPage
        /// <summary>
        /// The page has no editable fields, so there is never anything to apply.
        /// </summary>
        internal override bool HasUnappliedChanges()
        {
            return false ;
        }

        internal override void AfterDisplay()
        {
            // Runs with messages enabled, so this is where a missing or disabled report sends the
            // user to the configuration page and where "EXT" launches the external program.
            this.RefreshDetails();
        }

        internal override void BeforeDisplay()
        {
            // Silent refresh, so preparing the page before it shows never raises a message box or
            // an external window.
            this.RefreshDetails(true);
        }

        #endregion

        private void lblLaunchReports_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the path built by the most recent Settings call; if that fails, the
                // exception is only traced.
                Process.Start(m_strPath);
            }
            catch (Exception E)
            {
                Trace.WriteLineIf(MainApp.LogTrace.TraceError, E);
            }
        }
    }
}
