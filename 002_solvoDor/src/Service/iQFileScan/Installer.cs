using System;
using System.Collections;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Configuration;

namespace solvoDor.Service.iQFileScan
{
        /// <summary>
        /// RunInstaller(true) lets installutil and setup custom actions find and run this
        /// installer.
        /// </summary>
        [RunInstaller(true)]
        public class Installer : System.Configuration.Install.Installer
        {
                /// <summary>
                /// Required designer variable.
                /// </summary>
                private System.ComponentModel.Container components = null;

                /*---------------------------------------------------------------------
                Installer.Installer() - Constructor

                DESCRIPTION:
                        Constructor of the installer

                PARAMS:
                        None
                RETURNS:
                        N/A
                ---------------------------------------------------------------------*/
                public Installer()
                {
                        // This call is required by the Designer.
                        InitializeComponent();
                }

                /*---------------------------------------------------------------------
                Installer.Dispose() - Override

                DESCRIPTION:
                        Override of the dispose clean up routine for the service

                PARAMS:
                        [bool] disposing This parameter is true if the consumer used
                               the IDisposable.Dispose method, or false if this method
                               is called by the CLR from within the finalize method.
                RETURNS:
                        N/A
                ---------------------------------------------------------------------*/
                protected override void Dispose( bool disposing )
                {
                        // Managed components are released only on an explicit Dispose, never from
                        // the finalizer.
                        if( disposing )
                        {
                                if( components != null )
                                {
                                        components.Dispose();
                                }
                        }
                        base.Dispose( disposing );
                }

                #region Component_Designer_Generated_Code

                /// <summary>
                /// Required method for Designer support - do not modify
                /// the contents of this method with the code editor.
                /// </summary>
                private void InitializeComponent()
                {
                        this.AfterInstall += new System.Configuration.Install.InstallEventHandler(Installer_AfterInstall);
                        this.BeforeInstall += new InstallEventHandler(this.Installer_BeforeInstall);
                }
                #endregion

        /// <summary>
        /// Runs before the base install steps, so the scanning service is stopped while its files
        /// may still be in use.
        /// </summary>
        private void Installer_BeforeInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            try
            {
                ServiceController ctlNetScan = new ServiceController();
                ctlNetScan.ServiceName = "iQNetScan";
                // Stopping the running scanner first keeps its files free to be replaced during
                // setup. Errors are swallowed so a missing or already stopped service never aborts
                // the install.
                ctlNetScan.Stop();
                ctlNetScan.Close();
            }
            catch { }
        }


        /// <summary>
        /// Adds nothing to the base install; the stop and restart come from the BeforeInstall and
        /// AfterInstall handlers.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }


        /// <summary>
        /// Runs after every install step has succeeded and brings the scanning service back up.
        /// </summary>
        private void Installer_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            try
            {
                ServiceController ctlNetScan = new ServiceController();
                ctlNetScan.ServiceName = "iQNetScan";
                // Waits at most ten seconds for the service to reach Stopped; on timeout
                // WaitForStatus throws and the catch below skips the restart.
                ctlNetScan.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 0, 10, 0));
                // Start is only reached once the service is known to be stopped, since starting a
                // running service throws.
                ctlNetScan.Start();
                ctlNetScan.Close();
            }
            catch { }
        }
    }
}
