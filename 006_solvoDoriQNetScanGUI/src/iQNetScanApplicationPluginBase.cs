/*
 * Defines the contract that plugins of this scan GUI implement: an abstract base class supplies a
 * caption, a description, images for several states, navigation and details controls, and select,
 * deselect and construct notifications. Static properties hold the main form and service endpoint,
 * shared by every plugin. Two separate interfaces add content display with a site ID, and license
 * queries and saving.
 */
using System;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
    public abstract class iQNetScanApplicationPluginBase
    {
        #region Static Members

        /// <summary>
        /// Static, so one value is shared by every subclass; assigning through any plugin or the
        /// base class changes it for all.
        /// </summary>
        protected static System.Windows.Forms.Form m_mainForm;
        protected static string m_strServiceHost = "localhost";
        /// <summary>
        /// The host starts as "localhost" and the port as 0 until a caller sets ServicePort.
        /// </summary>
        protected static int m_iServicePort = 0;

        public static System.Windows.Forms.Form MainForm
        {
            get { return iQNetScanApplicationPluginBase.m_mainForm; }
            set { iQNetScanApplicationPluginBase.m_mainForm = value; }
        }

        public static String ServiceHost
        {
            get { return iQNetScanApplicationPluginBase.m_strServiceHost; }
            set { iQNetScanApplicationPluginBase.m_strServiceHost = value; }
        }

        public static int ServicePort
        {
            get { return iQNetScanApplicationPluginBase.m_iServicePort; }
            set { iQNetScanApplicationPluginBase.m_iServicePort = value; }
        }

        #endregion

        #region Members

        public abstract String GetCaption();
        public abstract String GetDescription();
        public abstract System.Drawing.Image Get16x16Image();
        public abstract System.Drawing.Image Get32x32Image();
        public abstract System.Drawing.Image Get32x32ImageDisabled();
        public abstract System.Drawing.Image Get32x32ImageMouseOver();
        public abstract System.Drawing.Image Get32x32ImageMouseDown();
        public abstract System.Windows.Forms.Control GetNavigationControl();
        public abstract System.Windows.Forms.Control GetDetailsControl();

        // Notification for the control that it is selected and displayed
        public abstract void PluginSelected();
        // Notification for the control that it is no longer active and displayed
        public abstract void PluginDeselected();
        // Notification that the control should construct itself
        public abstract void Constructor();

        /// <summary>
        /// Numbering starts at 1, so iQFileScan is 2, iQAntiVirus 3 and galteNex 4;
        /// default(Plugins), which is 0, matches no named member.
        /// </summary>
        public enum Plugins { iQNetScan = 1, iQFileScan, iQAntiVirus, galteNex };

        #endregion
    }

    public interface ShowForms
    {
        void ShowContent(String content);
        long SiteID();
    }

    public interface iQNSApplicationPluginLicensed
    {
        string GetLicenseCaption();
        string GetInstallationID();
        System.Version GetVersion();
        System.Version GetServiceVersion();

        /// <summary>
        /// The proxy port is passed as a string, like the other settings.
        /// </summary>
        void SaveLicense(string Email, string CDKey, string ActivationCode, string ProxyServer, string ProxyPort, string ProxyUser, string ProxyPassword);
        void GetLicenseDetails(out byte LicenseType, out DateTime Expiration, out int ProductLimit, out int ProductLimitDays);
    }
}
