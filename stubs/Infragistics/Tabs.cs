// Stand-in for Infragistics.Win.UltraWinTabControl (UltraTabControl, UltraTabStripControl, UltraTab, pages) and
// Infragistics.Win.UltraWinStatusBar.UltraStatusBar, drawn on plain WinForms controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
	public class UltraTabPageControl : Panel { }
	public class UltraTabSharedControlsPage : Panel { }

	public class UltraTab
	{
		internal UltraTabControlBase owner;
		string text = "";
		bool enabled = true, visible = true;
		public UltraTab() { }
		/// <summary>
		/// The argument is ignored, so no page is made and TabPage stays null, unlike Infragistics,
		/// where true gives the tab its own new UltraTabPageControl.
		/// </summary>
		public UltraTab(bool allocateTabPage) { }
		public UltraTab(string key, string text) { Key = key; this.text = text; }
		public string Key { get; set; }
		public object Tag { get; set; }
		public string Text { get { return text; } set { text = value; Changed(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
		public bool Visible { get { return visible; } set { visible = value; Changed(); } }
		public UltraTabPageControl TabPage { get; set; }
		public int Index { get { return owner == null ? -1 : owner.Tabs.IndexOf(this); } }
		/// <summary>
		/// None of these appearances is read when the tabs are painted, so setting them changes
		/// nothing on screen, unlike Infragistics, where they style the tab and its page.
		/// </summary>
		public Appearance Appearance { get; set; }
		public Appearance ActiveAppearance { get; set; }
		public Appearance ClientAreaAppearance { get; set; }
		public Appearance HotTrackAppearance { get; set; }
		public Appearance SelectedAppearance { get; set; }
		void Changed() { if (owner != null) owner.TabsChanged(); }
	}

	public class UltraTabsCollection : KeyedList<UltraTab>
	{
		readonly UltraTabControlBase owner;
		internal UltraTabsCollection(UltraTabControlBase owner) { this.owner = owner; }
		protected override string KeyOf(UltraTab t) { return t.Key; }
		public override void Add(UltraTab tab) { tab.owner = owner; base.Add(tab); owner.TabsChanged(); }
		public UltraTab Add(string key, string text) { var t = new UltraTab(key, text); Add(t); return t; }
		public override void Remove(UltraTab tab) { base.Remove(tab); owner.TabsChanged(); }
		public override void Clear() { base.Clear(); owner.TabsChanged(); }
	}

	public class SelectedTabChangedEventArgs : EventArgs
	{
		public SelectedTabChangedEventArgs(UltraTab previous, UltraTab tab) { PreviousSelectedTab = previous; Tab = tab; }
		public UltraTab PreviousSelectedTab { get; private set; }
		public UltraTab Tab { get; private set; }
	}
	public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

	/// <summary>A row of tabs drawn along the top; the selected tab's page and the shared page fill the rest.</summary>
	public abstract class UltraTabControlBase : Control, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		readonly UltraTabsCollection tabs;
		readonly List<KeyValuePair<UltraTab, Rectangle>> rects = new List<KeyValuePair<UltraTab, Rectangle>>();
		UltraTab selected;
		UltraTabSharedControlsPage shared;
		public event SelectedTabChangedEventHandler SelectedTabChanged;

		protected UltraTabControlBase()
		{
			tabs = new UltraTabsCollection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public UltraTabsCollection Tabs { get { return tabs; } }
		public UltraTabSharedControlsPage SharedControlsPage { get { return shared; } set { shared = value; TabsChanged(); } }
		int HeaderHeight { get { return Font.Height + 8; } }

		public UltraTab SelectedTab
		{
			get { return selected; }
			set
			{
				if (value == selected) return;
				UltraTab previous = selected;
				selected = value;
				TabsChanged();
				if (SelectedTabChanged != null) SelectedTabChanged(this, new SelectedTabChangedEventArgs(previous, value));
			}
		}

		internal void TabsChanged()
		{
			if (selected != null && (!tabs.Contains(selected) || !selected.Visible)) selected = null;
			if (selected == null) foreach (UltraTab t in tabs) if (t.Visible) { selected = t; break; }
			PerformLayout();
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			var client = new Rectangle(1, HeaderHeight, Math.Max(0, Width - 2), Math.Max(0, Height - HeaderHeight - 1));
			foreach (UltraTab t in tabs)
				if (t.TabPage != null)
				{
					if (t.TabPage.Parent != this) Controls.Add(t.TabPage);
					t.TabPage.Bounds = client;
					t.TabPage.Visible = t == selected;
				}
			if (shared != null)
			{
				if (shared.Parent != this) Controls.Add(shared);
				shared.Bounds = client;
				shared.Visible = true;
				shared.SendToBack();
			}
			if (selected != null && selected.TabPage != null) selected.TabPage.BringToFront();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			rects.Clear();
			int x = 2, h = HeaderHeight;
			g.DrawLine(SystemPens.ControlDark, 0, h - 1, Width, h - 1);
			foreach (UltraTab t in tabs)
			{
				if (!t.Visible) continue;
				int w = TextRenderer.MeasureText(t.Text ?? "", Font).Width + 16;
				var r = new Rectangle(x, t == selected ? 0 : 2, w, t == selected ? h : h - 2);
				rects.Add(new KeyValuePair<UltraTab, Rectangle>(t, r));
				using (var b = new SolidBrush(t == selected ? SystemColors.Window : SystemColors.Control)) g.FillRectangle(b, r);
				g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width, r.Height - (t == selected ? 0 : 1));
				TextRenderer.DrawText(g, t.Text ?? "", Font, r, t.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				x += w;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			foreach (KeyValuePair<UltraTab, Rectangle> p in rects)
				if (p.Value.Contains(e.Location) && p.Key.Enabled) { SelectedTab = p.Key; break; }
		}
	}

	public class UltraTabControl : UltraTabControlBase { }
	public class UltraTabStripControl : UltraTabControlBase { }
}

namespace Infragistics.Win.UltraWinStatusBar
{
	/// <summary>Status bar showing its Text.</summary>
	public class UltraStatusBar : StatusBar { }
}
