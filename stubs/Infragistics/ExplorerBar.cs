// Stand-in for Infragistics.Win.UltraWinExplorerBar (UltraExplorerBar, groups, items, container controls) on WinForms:
// a column of group header buttons; the selected group shows its container or its items below its header.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
	/// <summary>
	/// An explorer bar is imitated as a panel that holds one flat button per group header. The
	/// groups and items collections link each group to its bar and trigger a layout pass. OnLayout
	/// stacks the visible headers and shows a body only under the selected group: its container
	/// control, or a panel of link labels built from its items. Header clicks select a group and
	/// raise GroupClick, and link clicks raise ItemClick.
	/// </summary>
	public enum UltraExplorerBarStyle { ExplorerBar, Listbar, OutlookNavigationPane, Toolbox, VisualStudio2005Toolbox }
	public enum GroupStyle { Default, LargeImagesWithText, SmallImagesWithText, ControlContainer }

	public class Margins { public int Left, Right, Top, Bottom; }
	public class GroupAppearances { public readonly Appearance HeaderAppearance = new Appearance(), ItemAppearance = new Appearance(); }
	public class GroupSettings
	{
		public GroupStyle Style;
		public readonly Margins ItemAreaOuterMargins = new Margins();
		public readonly GroupAppearances AppearancesSmall = new GroupAppearances(), AppearancesLarge = new GroupAppearances();
	}

	public class UltraExplorerBarContainerControl : Panel { }

	public class UltraExplorerBarItem
	{
		public UltraExplorerBarItem() { }
		public UltraExplorerBarItem(string key) { Key = key; }
		public string Key { get; set; }
		public string Text { get; set; }
		public object Tag { get; set; }
		public UltraExplorerBarGroup Group { get; internal set; }
	}

	public class ItemsCollection : KeyedList<UltraExplorerBarItem>
	{
		readonly UltraExplorerBarGroup group;
		internal ItemsCollection(UltraExplorerBarGroup group) { this.group = group; }
		protected override string KeyOf(UltraExplorerBarItem i) { return i.Key; }
		public override void Add(UltraExplorerBarItem item) { item.Group = group; base.Add(item); group.Changed(); }
		public UltraExplorerBarItem Add(string key, string text) { var i = new UltraExplorerBarItem(key) { Text = text }; Add(i); return i; }
	}

	public class UltraExplorerBarGroup
	{
		internal UltraExplorerBar bar;
		internal readonly Button header = new Button { FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, ImageAlign = ContentAlignment.MiddleLeft };
		UltraExplorerBarContainerControl container;
		string text = "";
		bool visible = true;

		public UltraExplorerBarGroup() { Items = new ItemsCollection(this); header.Click += (s, e) => { if (bar != null) bar.OnHeaderClick(this); }; }
		public UltraExplorerBarGroup(string key) : this() { Key = key; }
		public string Key { get; set; }
		public object Tag { get; set; }
		public string Text { get { return text; } set { text = value; Changed(); } }
		public bool Visible { get { return visible; } set { visible = value; Changed(); } }
		public readonly GroupSettings Settings = new GroupSettings();
		public ItemsCollection Items { get; private set; }
		public int Index { get { return bar == null ? -1 : bar.Groups.IndexOf(this); } }

		public UltraExplorerBarContainerControl Container
		{
			get { return container ?? (container = new UltraExplorerBarContainerControl()); }
			set { container = value; Changed(); }
		}

		public bool Selected
		{
			get { return bar != null && bar.SelectedGroup == this; }
			set { if (bar != null && value) bar.SelectedGroup = this; }
		}

		internal void Changed() { if (bar != null) bar.PerformLayout(); }
	}

	public class GroupsCollection : KeyedList<UltraExplorerBarGroup>
	{
		readonly UltraExplorerBar bar;
		internal GroupsCollection(UltraExplorerBar bar) { this.bar = bar; }
		protected override string KeyOf(UltraExplorerBarGroup g) { return g.Key; }
		public override void Add(UltraExplorerBarGroup g) { g.bar = bar; base.Add(g); bar.PerformLayout(); }
		public UltraExplorerBarGroup Add(string key, string text) { var g = new UltraExplorerBarGroup(key) { Text = text }; Add(g); return g; }
		public override void Remove(UltraExplorerBarGroup g) { base.Remove(g); g.bar = null; bar.Forget(g); }
		public override void Clear() { foreach (UltraExplorerBarGroup g in new List<UltraExplorerBarGroup>(this)) Remove(g); }
	}

	public class GroupEventArgs : EventArgs
	{
		public GroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
		public UltraExplorerBarGroup Group { get; private set; }
	}
	public class ItemEventArgs : EventArgs
	{
		public ItemEventArgs(UltraExplorerBarItem item) { Item = item; }
		public UltraExplorerBarItem Item { get; private set; }
	}
	public delegate void GroupClickEventHandler(object sender, GroupEventArgs e);
	public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);

	public class UltraExplorerBar : Panel
	{
		readonly Dictionary<UltraExplorerBarGroup, Panel> itemPanels = new Dictionary<UltraExplorerBarGroup, Panel>();
		UltraExplorerBarGroup selected;
		public event GroupClickEventHandler GroupClick;
		public event ItemClickEventHandler ItemClick;

		public UltraExplorerBar() { Groups = new GroupsCollection(this); }

		public GroupsCollection Groups { get; private set; }
		/// <summary>
		/// Style is stored but never read, so the bar always lays out as a column of headers,
		/// unlike Infragistics, where the style changes how the bar looks and behaves.
		/// </summary>
		public UltraExplorerBarStyle Style { get; set; }
		public readonly Margins Margins = new Margins();
		public readonly GroupSettings GroupSettings = new GroupSettings();

		public UltraExplorerBarGroup SelectedGroup
		{
			get { return selected != null && Groups.Contains(selected) ? selected : null; }
			set { selected = value; PerformLayout(); }
		}

		internal void OnHeaderClick(UltraExplorerBarGroup g)
		{
			SelectedGroup = g;
			if (GroupClick != null) GroupClick(this, new GroupEventArgs(g));
		}

		internal void Forget(UltraExplorerBarGroup g)
		{
			Controls.Remove(g.header);
			Controls.Remove(g.Container);
			Panel p;
			if (itemPanels.TryGetValue(g, out p)) { Controls.Remove(p); itemPanels.Remove(g); }
			if (selected == g) selected = null;
			PerformLayout();
		}

		/// <summary>The group's items as links (for groups that are not control containers).</summary>
		Panel ItemPanel(UltraExplorerBarGroup g)
		{
			Panel p;
			if (!itemPanels.TryGetValue(g, out p)) { p = new Panel { AutoScroll = true }; itemPanels[g] = p; }
			if (p.Controls.Count != g.Items.Count)
			{
				p.Controls.Clear();
				int y = 4;
				foreach (UltraExplorerBarItem it in g.Items)
				{
					var l = new LinkLabel { Text = it.Text ?? it.Key, Location = new Point(8, y), AutoSize = true, Tag = it };
					l.LinkClicked += (s, e) => { if (ItemClick != null) ItemClick(this, new ItemEventArgs((UltraExplorerBarItem)((Control)s).Tag)); };
					p.Controls.Add(l);
					y += l.PreferredHeight + 4;
				}
			}
			return p;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if (Groups == null) return;
			if (SelectedGroup == null) foreach (UltraExplorerBarGroup g in Groups) if (g.Visible) { selected = g; break; }
			var shown = new List<UltraExplorerBarGroup>();
			foreach (UltraExplorerBarGroup g in Groups) if (g.Visible) shown.Add(g);
			int headerH = Font.Height + 12, left = Margins.Left, width = Math.Max(0, ClientSize.Width - Margins.Left - Margins.Right);
			int bodyH = Math.Max(0, ClientSize.Height - shown.Count * headerH);
			int y = 0;
			foreach (UltraExplorerBarGroup g in Groups)
			{
				Control body = g.Settings.Style == GroupStyle.ControlContainer || g.Items.Count == 0 ? (Control)g.Container : ItemPanel(g);
				Control other = body == g.Container ? (itemPanels.ContainsKey(g) ? itemPanels[g] : null) : g.Container;
				if (other != null) other.Visible = false;
				if (g.header.Parent != this) Controls.Add(g.header);
				if (body.Parent != this) Controls.Add(body);
				g.header.Text = g.Text;
				Appearance ha = g.Settings.AppearancesSmall.HeaderAppearance;
				g.header.Image = ha.GetImage();
				g.header.Visible = g.Visible;
				body.Visible = g.Visible && g == selected;
				if (!g.Visible) continue;
				g.header.SetBounds(left, y, width, headerH);
				y += headerH;
				if (g == selected)
				{
					Margins m = GroupSettings.ItemAreaOuterMargins;
					body.SetBounds(left + m.Left, y + m.Top, Math.Max(0, width - m.Left - m.Right), Math.Max(0, bodyH - m.Top - m.Bottom));
					y += bodyH;
				}
			}
		}

		/// <summary>Saves the layout (selected group and group visibility).</summary>
		public void SaveAsBinary(Stream stream)
		{
			// Only the selected group's key and each group's key and visibility are written, in
			// this stub's own format. LoadFromBinary silently ignores a stream that lacks its
			// header, while Infragistics saves the whole layout in its own format.
			var w = new BinaryWriter(stream);
			w.Write("UltraExplorerBar1");
			w.Write(SelectedGroup == null ? "" : SelectedGroup.Key ?? "");
			w.Write(Groups.Count);
			foreach (UltraExplorerBarGroup g in Groups) { w.Write(g.Key ?? ""); w.Write(g.Visible); }
			w.Flush();
		}

		public void LoadFromBinary(Stream stream)
		{
			var r = new BinaryReader(stream);
			if (r.ReadString() != "UltraExplorerBar1") return;
			string sel = r.ReadString();
			for (int i = r.ReadInt32(); i > 0; i--)
			{
				string key = r.ReadString(); bool visible = r.ReadBoolean();
				if (Groups.Exists(key)) Groups[key].Visible = visible;
			}
			if (Groups.Exists(sel)) SelectedGroup = Groups[sel];
		}
	}
}
