using System;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Report window: shows the report that Reports.cs builds in its viewer.
	/// </summary>
	public class frmReports : System.Windows.Forms.Form
	{
		internal CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;
		private System.ComponentModel.Container components = null;
		private bool m_bError = false;

		public frmReports()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set when some of the report's rows could not be read; the user is told when the window opens.
		/// </summary>
		internal bool Error
		{
			get { return m_bError; }
			set { m_bError = value; }
		}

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
		private void InitializeComponent()
		{
			this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.SuspendLayout();
			// 
			// crystalReportViewer1
			// 
			this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.crystalReportViewer1.Name = "crystalReportViewer1";
			// 
			// frmReports
			// 
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.crystalReportViewer1);
			this.Name = "frmReports";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iQNetScan 6 Report";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.frmReports_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmReports_Load(object sender, System.EventArgs e)
		{
			if (m_bError)
			{
				iQMessageBox.Show(this, "Some of the report's data could not be read, the report may be incomplete",
					"Report incomplete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
