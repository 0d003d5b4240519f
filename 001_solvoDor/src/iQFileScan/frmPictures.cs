/*
 * Loads five images from the form's resources into picture boxes: one 16x16 and four 32x32 ones
 * for the normal, disabled, mouse-over and mouse-down states. Other code reads them through the
 * internal fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQFileScan
{
	/// <summary>
	/// Holds the plug-in's icons for the main window's side bar; it is never shown.
	/// </summary>
	internal class frmPictures : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.PictureBox pic16x16;
		internal System.Windows.Forms.PictureBox pic32x32;
		internal System.Windows.Forms.PictureBox pic32x32Disabled;
		internal System.Windows.Forms.PictureBox pic32x32MouseOver;
		internal System.Windows.Forms.PictureBox pic32x32MouseDown;

		internal frmPictures()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPictures));
			this.pic16x16 = new System.Windows.Forms.PictureBox();
			this.pic32x32 = new System.Windows.Forms.PictureBox();
			this.pic32x32Disabled = new System.Windows.Forms.PictureBox();
			this.pic32x32MouseOver = new System.Windows.Forms.PictureBox();
			this.pic32x32MouseDown = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			this.pic16x16.Image = ((System.Drawing.Image)(resources.GetObject("pic16x16.Image")));
			this.pic16x16.Location = new System.Drawing.Point(8, 8);
			this.pic16x16.Name = "pic16x16";
			this.pic16x16.Size = new System.Drawing.Size(16, 16);
			this.pic32x32.Image = ((System.Drawing.Image)(resources.GetObject("pic32x32.Image")));
			this.pic32x32.Location = new System.Drawing.Point(32, 8);
			this.pic32x32.Name = "pic32x32";
			this.pic32x32.Size = new System.Drawing.Size(32, 32);
			this.pic32x32Disabled.Image = ((System.Drawing.Image)(resources.GetObject("pic32x32Disabled.Image")));
			this.pic32x32Disabled.Location = new System.Drawing.Point(72, 8);
			this.pic32x32Disabled.Name = "pic32x32Disabled";
			this.pic32x32Disabled.Size = new System.Drawing.Size(32, 32);
			this.pic32x32MouseOver.Image = ((System.Drawing.Image)(resources.GetObject("pic32x32MouseOver.Image")));
			this.pic32x32MouseOver.Location = new System.Drawing.Point(112, 8);
			this.pic32x32MouseOver.Name = "pic32x32MouseOver";
			this.pic32x32MouseOver.Size = new System.Drawing.Size(32, 32);
			this.pic32x32MouseDown.Image = ((System.Drawing.Image)(resources.GetObject("pic32x32MouseDown.Image")));
			this.pic32x32MouseDown.Location = new System.Drawing.Point(152, 8);
			this.pic32x32MouseDown.Name = "pic32x32MouseDown";
			this.pic32x32MouseDown.Size = new System.Drawing.Size(32, 32);
			this.ClientSize = new System.Drawing.Size(192, 48);
			this.Controls.Add(this.pic16x16);
			this.Controls.Add(this.pic32x32);
			this.Controls.Add(this.pic32x32Disabled);
			this.Controls.Add(this.pic32x32MouseOver);
			this.Controls.Add(this.pic32x32MouseDown);
			this.Name = "frmPictures";
			this.ShowInTaskbar = false;
			this.Text = "frmPictures";
			this.ResumeLayout(false);
		}
	}
}
