/*
 * Creates five picture boxes in code, each named after its resource and each loading its image
 * from the form's resources under that name plus ".Image".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Holds the plug-in's icons for the host (blank placeholder tiles from frmPictures.resx).
	/// </summary>
	internal class frmPictures : Form
	{
		internal PictureBox pic16x16;
		internal PictureBox pic32x32;
		internal PictureBox pic32x32Disabled;
		internal PictureBox pic32x32MouseOver;
		internal PictureBox pic32x32MouseDown;

		public frmPictures()
		{
			this.pic16x16 = Picture("pic16x16", 16);
			this.pic32x32 = Picture("pic32x32", 32);
			this.pic32x32Disabled = Picture("pic32x32Disabled", 32);
			this.pic32x32MouseOver = Picture("pic32x32MouseOver", 32);
			this.pic32x32MouseDown = Picture("pic32x32MouseDown", 32);
			this.Name = "frmPictures";
			this.ShowInTaskbar = false;
		}

		private PictureBox Picture(string Name, int Size)
		{
			PictureBox pic = new PictureBox();
			pic.Name = Name;
			pic.Size = new Size(Size, Size);
			// A new ResourceManager is made for each picture; a missing resource leaves Image
			// null.
			pic.Image = (Image)new System.Resources.ResourceManager(typeof(frmPictures)).GetObject(Name + ".Image");
			this.Controls.Add(pic);
			return pic;
		}
	}
}
