// Stand-in for Infragistics.Win.Misc (UltraButton, UltraLabel, UltraGroupBox, UltraExpandableGroupBox) on WinForms controls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	public class UltraButton : Button { }

	public class UltraLabel : Label
	{
		Appearance appearance;
		/// <summary>
		/// Changes made through this getter reach the label only when its handle is created or the
		/// property is set again, unlike Infragistics, where changing an appearance updates the
		/// label at once.
		/// </summary>
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; Apply(); } }
		protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Apply(); }
		void Apply()
		{
			if (appearance == null) return;
			appearance.ApplyTo(this);
			if (appearance.TextHAlign != HAlign.Default || appearance.TextVAlign != VAlign.Default)
				TextAlign = Appearance.Align(appearance.TextHAlign, appearance.TextVAlign == VAlign.Default ? VAlign.Top : appearance.TextVAlign);
			if (appearance.Image is Image) { Image = (Image)appearance.Image; ImageAlign = Appearance.Align(appearance.ImageHAlign, appearance.ImageVAlign); }
		}
	}

	public class UltraGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		/// <summary>
		/// The value is only stored and never read here, whereas in Infragistics it decides whether
		/// the box is drawn with the system theme.
		/// </summary>
		public bool SupportThemes { get; set; }
	}

	/// <summary>Group box whose caption row folds its panel away.</summary>
	public class UltraExpandableGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		const int HeaderHeight = 21;
		bool expanded = true;
		Size expandedSize;
		public bool SupportThemes { get; set; }
		public event EventHandler ExpandedStateChanged;

		public UltraExpandableGroupBox() { Size = expandedSize = new Size(200, 100); }

		public Size ExpandedSize { get { return expandedSize; } set { expandedSize = value; if (expanded) Size = value; } }

		public bool Expanded
		{
			get { return expanded; }
			set
			{
				if (expanded == value) return;
				expanded = value;
				Height = expanded ? expandedSize.Height : HeaderHeight;
				LayoutPanel();
				if (ExpandedStateChanged != null) ExpandedStateChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (expanded) expandedSize = Size; else expandedSize.Width = Width;
			LayoutPanel();
		}

		protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); LayoutPanel(); }

		void LayoutPanel()
		{
			foreach (Control c in Controls)
				if (c is UltraExpandableGroupBoxPanel)
				{
					c.Bounds = new Rectangle(3, HeaderHeight - 4, Math.Max(0, Width - 6), Math.Max(0, Height - HeaderHeight + 1));
					c.Visible = expanded;
				}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// the fold button left of the caption
			var box = new Rectangle(Width - 16, 2, 11, 11);
			e.Graphics.FillRectangle(SystemBrushes.Window, box);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
			e.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 5, box.Right - 2, box.Y + 5);
			if (!expanded) e.Graphics.DrawLine(SystemPens.ControlText, box.X + 5, box.Y + 2, box.X + 5, box.Bottom - 2);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y < HeaderHeight) Expanded = !Expanded;
		}
	}

	public class UltraExpandableGroupBoxPanel : Panel { }
}
