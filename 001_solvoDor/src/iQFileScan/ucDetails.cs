using System;
using System.Drawing;
using System.Windows.Forms;

using solvoDor.iQNetScan;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// The plug-in's area of the main window: the page shown (panMain) above the version. It
	/// passes printing on to the page, as the main window prints only the control it holds.
	/// </summary>
	internal class ucDetails : UserControl, IQNSPrintable
	{
		internal System.Windows.Forms.Panel panMain;
		internal System.Windows.Forms.Label lblVersion;

		internal ucDetails()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.panMain = new System.Windows.Forms.Panel();
			this.lblVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panMain
			// 
			this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panMain.Name = "panMain";
			this.panMain.TabIndex = 0;
			// 
			// lblVersion
			// 
			this.lblVersion.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblVersion.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(600, 16);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ucDetails
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.panMain);
			this.Controls.Add(this.lblVersion);
			this.Name = "ucDetails";
			this.Size = new System.Drawing.Size(600, 480);
			this.ResumeLayout(false);
		}

		#region IQNSPrintable Members
		public bool IsPrintable()
		{
			return panMain.Controls.Count > 0 && panMain.Controls[0] is IQNSPrintable && ((IQNSPrintable)panMain.Controls[0]).IsPrintable();
		}

		public void Print()
		{
			if (IsPrintable())
				((IQNSPrintable)panMain.Controls[0]).Print();
		}
		#endregion
	}
}
