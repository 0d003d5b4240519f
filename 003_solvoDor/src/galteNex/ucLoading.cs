using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Shown in the details area while the pages load their data.
	/// </summary>
	internal class ucLoading : UserControl
	{
		private Label lblLoading;

		public ucLoading()
		{
			this.lblLoading = new Label();
			this.lblLoading.Text = "Loading asset information, please wait...";
			this.lblLoading.Dock = DockStyle.Fill;
			this.lblLoading.TextAlign = ContentAlignment.MiddleCenter;
			this.Controls.Add(this.lblLoading);
			this.Name = "ucLoading";
		}
	}
}
