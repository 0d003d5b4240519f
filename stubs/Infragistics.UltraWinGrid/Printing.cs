// Stand-in for the Infragistics printing family: UltraPrintDocument (page with header and footer texts),
// UltraGridPrintDocument (prints a grid's shown rows) and UltraPrintPreviewDialog, all on System.Drawing.Printing and WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Infragistics.Win.Printing;

namespace Infragistics.Win.Printing
{
	public class PrintingEventArgs : CancelEventArgs { }
	public delegate void PrintingEventHandler(object sender, PrintingEventArgs e);

	/// <summary>A part of the printed page: header, footer, page or page body.</summary>
	public class PageSection
	{
		public Margins Margins { get; } = new Margins(0, 0, 0, 0);
		public UIElementBorderStyle BorderStyle;
		public Appearance Appearance { get; set; } = new Appearance();
		public int Height;
		public string TextLeft, TextCenter, TextRight;

		internal bool HasText { get { return !string.IsNullOrEmpty(TextLeft) || !string.IsNullOrEmpty(TextCenter) || !string.IsNullOrEmpty(TextRight); } }
		internal Font Font { get { return Appearance.FontData.Apply(new Font(FontFamily.GenericSansSerif, 9f)); } }

		internal int Measure(Graphics g)
		{
			if (Height > 0) return Height;
			if (!HasText) return 0;
			float h = 0;
			using (Font f = Font)
				foreach (string t in new[] { TextLeft, TextCenter, TextRight })
					if (!string.IsNullOrEmpty(t)) h = Math.Max(h, g.MeasureString(t, f).Height);
			return (int)Math.Ceiling(h);
		}

		internal void Draw(Graphics g, Rectangle r, int page)
		{
			if (!HasText) return;
			using (Font f = Font)
			using (var sf = new StringFormat())
			{
				sf.LineAlignment = Appearance.TextVAlign == VAlign.Top ? StringAlignment.Near : Appearance.TextVAlign == VAlign.Bottom ? StringAlignment.Far : StringAlignment.Center;
				Color c = Appearance.ForeColor.IsEmpty ? Color.Black : Appearance.ForeColor;
				using (var b = new SolidBrush(c))
				{
					string[] texts = { TextLeft, TextCenter, TextRight };
					StringAlignment[] al = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
					for (int i = 0; i < 3; i++)
					{
						if (string.IsNullOrEmpty(texts[i])) continue;
						sf.Alignment = al[i];
						g.DrawString(texts[i].Replace("[Page #]", page.ToString()), f, b, r, sf);
					}
				}
			}
		}
	}

	/// <summary>A print document whose pages have a header, a footer and a body that subclasses fill.</summary>
	public class UltraPrintDocument : PrintDocument
	{
		public UltraPrintDocument() { }
		public UltraPrintDocument(IContainer container) { if (container != null) container.Add(this); }
		public PageSection Header { get; } = new PageSection();
		public PageSection Footer { get; } = new PageSection();
		public PageSection Page { get; } = new PageSection();
		public PageSection PageBody { get; } = new PageSection();
		int pageNumber;

		/// <summary>Orientation and margins of the drawn pages. Mono's own page settings throw on every use while no
		/// printer is installed, so they are kept here.</summary>
		public new DocumentPageSettings DefaultPageSettings { get; } = new DocumentPageSettings();
		public class DocumentPageSettings
		{
			public bool Landscape;
			public Margins Margins = new Margins(50, 50, 50, 50);
		}

		protected override void OnBeginPrint(PrintEventArgs e) { pageNumber = 0; base.OnBeginPrint(e); }

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			pageNumber++;
			Graphics g = e.Graphics;
			Rectangle r = Inset(e.MarginBounds, Page.Margins);
			int hh = Header.Measure(g), fh = Footer.Measure(g);
			Header.Draw(g, new Rectangle(r.Left, r.Top, r.Width, hh), pageNumber);
			Footer.Draw(g, new Rectangle(r.Left, r.Bottom - fh, r.Width, fh), pageNumber);
			int top = r.Top + hh + (hh > 0 ? Header.Margins.Bottom : 0), bottom = r.Bottom - fh - (fh > 0 ? Footer.Margins.Top : 0);
			Rectangle body = Inset(new Rectangle(r.Left, top, r.Width, Math.Max(0, bottom - top)), PageBody.Margins);
			if (PageBody.BorderStyle != UIElementBorderStyle.None && PageBody.BorderStyle != UIElementBorderStyle.Default) g.DrawRectangle(Pens.Black, body);
			e.HasMorePages = PrintBody(g, body);
		}

		/// <summary>The pages drawn on letter-sized bitmaps, without a printer (Mono can neither print nor preview without one).</summary>
		internal List<Bitmap> RenderPages()
		{
			var pages = new List<Bitmap>();
			bool landscape = DefaultPageSettings.Landscape;
			Margins m = DefaultPageSettings.Margins;
			var bounds = landscape ? new Rectangle(0, 0, 1100, 850) : new Rectangle(0, 0, 850, 1100);
			var inner = new Rectangle(m.Left, m.Top, bounds.Width - m.Left - m.Right, bounds.Height - m.Top - m.Bottom);
			OnBeginPrint(new PrintEventArgs());
			PrintPageEventArgs e;
			do
			{
				var bmp = new Bitmap(bounds.Width, bounds.Height);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					e = new PrintPageEventArgs(g, inner, bounds, null);
					OnPrintPage(e);
				}
				pages.Add(bmp);
			} while (e.HasMorePages && !e.Cancel && pages.Count < 1000);
			OnEndPrint(new PrintEventArgs());
			return pages;
		}

		/// <summary>Draws the body of the current page; answers whether more pages follow.</summary>
		protected virtual bool PrintBody(Graphics g, Rectangle body) { return false; }

		static Rectangle Inset(Rectangle r, Margins m)
		{
			return new Rectangle(r.Left + m.Left, r.Top + m.Top, Math.Max(0, r.Width - m.Left - m.Right), Math.Max(0, r.Height - m.Top - m.Bottom));
		}
	}

	/// <summary>A print preview whose Print button raises Printing first; cancelling it stops that print.</summary>
	public class UltraPrintPreviewDialog : PrintPreviewDialog
	{
		public bool DisplayPreviewStatus, AutoGeneratePreview = true;
		public event PrintingEventHandler Printing;
		PrintDocument hooked;
		bool inPrinting;

		public new DialogResult ShowDialog() { return ShowDialog(null); }

		/// <summary>With no printer installed the pages are drawn on bitmaps and shown in a plain scrolling form,
		/// whose Print button prints the document as the preview's does (Printing first; with no printer, a message says so)
		/// and whose Close button (or Escape) closes it.</summary>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			var doc = Document as UltraPrintDocument;
			if (doc == null || PrinterSettings.InstalledPrinters.Count > 0) return base.ShowDialog(owner);
			using (var f = new Form { Text = Text, Size = new Size(900, 700), StartPosition = FormStartPosition.CenterParent })
			{
				var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
				foreach (Bitmap b in doc.RenderPages()) panel.Controls.Add(new PictureBox { Image = b, Size = b.Size, BorderStyle = BorderStyle.FixedSingle });
				var print = new Button { Name = "btnPrint", Text = "&Print", Dock = DockStyle.Top };
				print.Click += delegate
				{
					try { doc.Print(); }
					catch (InvalidPrinterException ex) { MessageBox.Show(f, ex.Message, Text); }
				};
				var close = new Button { Name = "btnClose", Text = "&Close", Dock = DockStyle.Top, DialogResult = DialogResult.Cancel };
				f.CancelButton = close;
				f.Controls.Add(panel);
				f.Controls.Add(close);
				f.Controls.Add(print);
				hooked = doc;
				doc.BeginPrint += DocumentBeginPrint;
				try { return f.ShowDialog(owner); }
				finally { doc.BeginPrint -= DocumentBeginPrint; hooked = null; }
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			hooked = Document;
			if (hooked != null) hooked.BeginPrint += DocumentBeginPrint;
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			if (hooked != null) hooked.BeginPrint -= DocumentBeginPrint;
			hooked = null;
			base.OnClosed(e);
		}

		void DocumentBeginPrint(object sender, PrintEventArgs e)
		{
			if (inPrinting || e.PrintAction == PrintAction.PrintToPreview || ((PrintDocument)sender).PrintController is PreviewPrintController) return;
			var a = new PrintingEventArgs();
			inPrinting = true;
			try { if (Printing != null) Printing(this, a); }
			finally { inPrinting = false; }
			if (a.Cancel) e.Cancel = true;
		}
	}
}

namespace Infragistics.Win.UltraWinGrid
{
	/// <summary>Prints a grid's shown rows: the first band's captions on every page, child-band captions and group-by rows as on screen.</summary>
	public class UltraGridPrintDocument : UltraPrintDocument
	{
		public UltraGridPrintDocument() { }
		public UltraGridPrintDocument(IContainer container) : base(container) { }
		public UltraGrid Grid { get; set; }
		/// <summary>1 or more: the grid is scaled down to fit the page width.</summary>
		public int FitWidthToPages;
		List<object> items = new List<object>();
		int next;

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			items = Grid == null ? new List<object>() : Grid.Flatten(false);
			next = 0;
		}

		protected override bool PrintBody(Graphics g, Rectangle body)
		{
			if (Grid == null || Grid.DisplayLayout.Bands.Count == 0) return false;
			UltraGridBand band0 = Grid.DisplayLayout.Bands[0];
			float total = 1;
			foreach (UltraGridBand b in Grid.DisplayLayout.Bands)
			{
				float w = Indent(b);
				foreach (UltraGridColumn c in Grid.ColumnsOf(b)) w += c.Width;
				total = Math.Max(total, w);
			}
			float scale = FitWidthToPages > 0 && total > body.Width ? body.Width / total : 1f;
			System.Drawing.Drawing2D.GraphicsState state = g.Save();
			g.TranslateTransform(body.Left, body.Top);
			g.ScaleTransform(scale, scale);
			Font font = Grid.Font;
			using (var bold = new Font(font, FontStyle.Bold))
			{
				float h = font.GetHeight(g) + 6, limit = body.Height / scale, y = 0;
				if (band0.ColHeadersVisible) { Line(g, band0, null, y, h, bold); y += h; }
				while (next < items.Count && (y + h <= limit || y == 0))
				{
					object item = items[next];
					var band = item as UltraGridBand;
					var row = item as UltraGridRow;
					if (band != null) Line(g, band, null, y, h, bold);
					else if (row is UltraGridGroupByRow)
						g.DrawString(((UltraGridGroupByRow)row).Description, bold, Brushes.Black, new RectangleF(15 * ((UltraGridGroupByRow)row).Level, y + 3, total, h));
					else Line(g, row.Band, row, y, h, font);
					y += h;
					next++;
				}
			}
			g.Restore(state);
			if (next < items.Count) return true;
			next = 0;
			return false;
		}

		static float Indent(UltraGridBand b)
		{
			float x = 0;
			for (UltraGridBand p = b.ParentBand; p != null; p = p.ParentBand) x += 15;
			return x;
		}

		/// <summary>One line: the band's captions (row null) or the row's cell texts, each in its column's width.</summary>
		void Line(Graphics g, UltraGridBand band, UltraGridRow row, float y, float h, Font font)
		{
			float x = Indent(band);
			Color fore = row != null && row.AppearanceOrNull != null && !row.AppearanceOrNull.ForeColor.IsEmpty ? row.AppearanceOrNull.ForeColor : Color.Black;
			using (var brush = new SolidBrush(fore))
			using (var sf = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center })
				foreach (UltraGridColumn c in Grid.ColumnsOf(band))
				{
					var r = new RectangleF(x, y, c.Width, h);
					if (row == null) g.FillRectangle(Brushes.Gainsboro, r);
					g.DrawRectangle(Pens.Silver, r.X, r.Y, r.Width, r.Height);
					string text = row == null ? c.Header.Caption : Grid.TextOf(row.Cells[c], true);
					g.DrawString(text, font, brush, RectangleF.Inflate(r, -2, 0), sf);
					x += c.Width;
				}
		}
	}
}
namespace Infragistics.Win.UltraWinPrintPreviewDialog { class NamespaceMarker { } }
