/*
 * Makes a user control behave as an image button by wrapping a picture box. Mouse, focus and
 * enabled-state events swap the shown image between the normal, mouse-over, mouse-down and
 * disabled images. Two flags record whether the pointer is over the image and whether the control
 * has focus. A click on the picture, or releasing Return or Space, plays a sound and raises the
 * control's own Click event.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace solvoDor.iQNetScan
{
	[DefaultEvent("Click")]	// Default event of the class as far as the designer is concerned
	public class PictureButton : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
	
		public PictureButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#region Image Properties
		/// <summary>
		/// The normal image, set only through Image. The leave, mouse-leave, mouse-up and enabled
		/// handlers restore it, so it must be assigned before those events fire.
		/// </summary>
		private Image m_imgEnabled = null;
		public System.Drawing.Image Image
		{
			get { return pictureBox1.Image; }
			set 
			{
				m_imgEnabled = value;
				pictureBox1.Image = value;
				// The picture box auto-sizes to the image and sits at (1,1), so the control keeps
				// a one-pixel border on each side: a 24x24 image gives a 26x26 control.
				this.Width = pictureBox1.Width+2;
				this.Height = pictureBox1.Height+2;
			}
		}
		private Image m_imgDisabled = null;
		/// <summary>
		/// Setting this or the other alternate images does not change what is shown now; they are
		/// only swapped in by the next matching event.
		/// </summary>
		public System.Drawing.Image ImageDisabled
		{
			get { return m_imgDisabled; }
			set { m_imgDisabled = value; }
		}
		private Image m_imgMouseOver = null;
		public System.Drawing.Image ImageMouseOver
		{
			get { return m_imgMouseOver; }
			set { m_imgMouseOver = value; }
		}
		private Image m_imgMouseDown = null;
		public System.Drawing.Image ImageMouseDown
		{
			get { return m_imgMouseDown; }
			set { m_imgMouseDown = value; }
		}
		public string ToolTip
		{
			set 
			{ 
				// The picture box covers nearly the whole control, so the tip must be set on it
				// too to appear while hovering over the image.
				toolTip1.SetToolTip(this, value); 
				toolTip1.SetToolTip(pictureBox1, value); 
			}
			get
			{
				return toolTip1.GetToolTip(this);
			}
		}
		#endregion

		#region PInvoke
		[DllImport("winmm.dll")]
		private static extern bool PlaySound(string lpszName, int hModule, int dwFlags);
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The container owns toolTip1, so disposing it releases the tooltip as well.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PictureButton));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(1, 1);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(24, 24);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// PictureButton
			// 
			this.Controls.Add(this.pictureBox1);
			this.Name = "PictureButton";
			this.Size = new System.Drawing.Size(26, 26);
			this.Click += new System.EventHandler(this.PictureButton_Click);
			this.EnabledChanged += new System.EventHandler(this.PictureButton_EnabledChanged);
			this.Enter += new System.EventHandler(this.PictureButton_Enter);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureButton_Paint);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PictureButton_KeyUp);
			this.Leave += new System.EventHandler(this.PictureButton_Leave);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// m_bMouseIn lets MouseUp choose between the mouse-over and normal image; m_bFocusIn tells
		/// Paint whether to draw the focus rectangle.
		/// </summary>
		private bool m_bMouseIn = false;
		private bool m_bFocusIn = false;

		#region Events on the inner picturebox

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			Sound();
			// Clicks land on the inner picture box rather than the control, so the control's Click
			// is raised here for subscribers.
			this.OnClick(new EventArgs());
		}
		private void PictureButton_Leave(object sender, System.EventArgs e)
		{
			m_bFocusIn = false;
			if (this.Enabled) pictureBox1.Image = m_imgEnabled;
			this.Refresh();
		}
		private void PictureButton_Enter(object sender, System.EventArgs e)
		{
			m_bFocusIn = true;
			if (this.Enabled && m_imgMouseOver != null) pictureBox1.Image = m_imgMouseOver;
			this.Refresh();
		}
		private void PictureButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_bFocusIn)
			{
				// The rectangle spans the whole control, so only its one-pixel border around the
				// picture stays visible.
				ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), Color.Blue, Color.White);
			}
		}
		private void PictureButton_Click(object sender, System.EventArgs e)
		{
		}
		private void PictureButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Keyboard activation fires on key release, mirroring a mouse click.
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
			{
				Sound();
				this.OnClick(new EventArgs());
			}
		}
		private void PictureButton_EnabledChanged(object sender, System.EventArgs e)
		{
			// Without a disabled image the normal one stays shown; re-enabling always restores the
			// normal image.
			if (this.Enabled == false && m_imgDisabled != null) pictureBox1.Image = m_imgDisabled; 
			else pictureBox1.Image = m_imgEnabled; 
			this.Refresh();
		}

		private void pictureBox1_MouseEnter(object sender, System.EventArgs e)
		{
			if (this.Enabled && m_imgMouseOver != null) pictureBox1.Image = m_imgMouseOver;
			m_bMouseIn = true;
			this.Refresh();
		}

		private void pictureBox1_MouseLeave(object sender, System.EventArgs e)
		{
			if (this.Enabled) pictureBox1.Image = m_imgEnabled;
			m_bMouseIn = false;
			this.Refresh();
		}

		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Enabled && m_imgMouseDown != null) pictureBox1.Image = m_imgMouseDown;
			this.Refresh();
		}

		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Enabled)
			{
				// If the pointer is still over the image after release, the hover image returns;
				// otherwise the normal image does.
				if (m_bMouseIn && m_imgMouseOver != null) pictureBox1.Image = m_imgMouseOver;
				else pictureBox1.Image = m_imgEnabled;
			}
			this.Refresh();
		}
		#endregion
		#region Misc

             private void Sound()
             {
                  // Any exception from playing the sound is swallowed, so the click is still
                  // raised afterwards.
                  try
                  {
                       PlaySound(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Click.wav", 0, (int)(0x1));
                  }
                  catch
                  {
                  }
                        
             }
		#endregion

	}
}
