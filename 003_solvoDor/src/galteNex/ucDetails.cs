using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.galteNex
{
	/// <summary>
	/// The plug-in's details area: a title bar with the version and the panel the pages are shown in.
	/// The GUI's print commands reach the page shown through it.
	/// </summary>
	internal class ucDetails : UserControl, solvoDor.iQNetScan.IQNSPrintable
	{
		internal Label lblVersion;
		internal Panel panMain;
		private Label lblTitle;
		private Panel panTop;

		public ucDetails(galteNex Plugin)
		{
			this.panTop = new Panel();
			this.lblTitle = new Label();
			this.lblVersion = new Label();
			this.panMain = new Panel();

			this.lblTitle.Text = "galteNex";
			this.lblTitle.Font = new Font("Trebuchet MS", 14F, FontStyle.Bold);
			this.lblTitle.Location = new Point(8, 4);
			this.lblTitle.AutoSize = true;
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Location = new Point(160, 12);
			this.lblVersion.AutoSize = true;
			this.panTop.Dock = DockStyle.Top;
			this.panTop.Height = 36;
			this.panTop.Controls.Add(this.lblTitle);
			this.panTop.Controls.Add(this.lblVersion);

			this.panMain.Name = "panMain";
			this.panMain.Dock = DockStyle.Fill;

			this.Controls.Add(this.panMain);
			this.Controls.Add(this.panTop);
			this.Name = "ucDetails";
			this.Dock = DockStyle.Fill;
		}

		public bool IsPrintable()
		{
			return panMain.Controls.Count > 0 && panMain.Controls[0] is galteNexPage && ((galteNexPage)panMain.Controls[0]).IsPrintable();
		}

		public void Print()
		{
			((galteNexPage)panMain.Controls[0]).Print();
		}
	}
}
