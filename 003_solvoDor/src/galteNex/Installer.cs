using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Installer for the plug-in.
	/// </summary>
	[RunInstaller(true)]
	public class Installer : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes the various component defined in the Designer
		/// </summary>
		public Installer()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resource being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not during finalization.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
		}
		#endregion

		/// <summary>
		/// Performs the installation.
		/// </summary>
		public override void Install(IDictionary stateSaver)
		{
			// Adds no steps of its own; the base installer runs any child installers and records
			// their state in stateSaver for rollback and uninstall.
			base.Install(stateSaver);
		}
	}
}
