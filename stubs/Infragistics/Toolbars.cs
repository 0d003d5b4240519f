// Stand-in for Infragistics.Win.UltraWinToolbars (UltraToolbarsManager, toolbars, ButtonTool, PopupMenuTool, dock areas)
// built on WinForms MenuStrip/ToolStrip. Tools live in the manager's Tools collection; toolbars and popup menus hold
// instances of them (same key) that share the tool's SharedProps. The layout is saved to and loaded from a stream.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum DockedPosition { Top, Bottom, Left, Right, Floating }

	public class ToolAppearances { public readonly Appearance Appearance = new Appearance(); }

	/// <summary>Properties shared by a tool and all its instances.</summary>
	public class SharedProps
	{
		internal event EventHandler Changed;
		string caption = "", category = "", toolTipText = "";
		bool enabled = true, visible = true;
		public string Caption { get { return caption; } set { caption = value; OnChanged(); } }
		public string Category { get { return category; } set { category = value; } }
		public string ToolTipText { get { return toolTipText; } set { toolTipText = value; OnChanged(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
		public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
		public object Tag;
		public readonly ToolAppearances AppearancesSmall = new ToolAppearances(), AppearancesLarge = new ToolAppearances();
		void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
	}

	public class InstanceProps { public bool IsFirstInGroup; public bool Visible = true; }

	public abstract class ToolBase
	{
		readonly SharedProps own = new SharedProps();
		internal ToolsCollection owner;
		protected ToolBase(string key) { Key = key; own.Changed += (s, e) => { UltraToolbarsManager m = Manager; if (m != null) m.Rebuild(); }; }
		public string Key { get; private set; }
		public readonly InstanceProps InstanceProps = new InstanceProps();
		internal UltraToolbarsManager Manager { get { return owner == null ? null : owner.Manager; } }
		/// <summary>The tool in the manager's Tools this is an instance of (or itself).</summary>
		internal ToolBase Root
		{
			get
			{
				UltraToolbarsManager m = Manager;
				if (m == null || owner.IsRoot) return this;
				int i = m.Tools.IndexOf(Key);
				return i < 0 ? this : m.Tools[i];
			}
		}
		public SharedProps SharedProps { get { ToolBase r = Root; return r == this ? own : r.SharedProps; } }
		public object Tag { get { return SharedProps.Tag; } set { SharedProps.Tag = value; } }
		internal ToolBase NewInstance() { return (ToolBase)Activator.CreateInstance(GetType(), Key); }
	}

	public class ButtonTool : ToolBase { public ButtonTool(string key) : base(key) { } }

	public class PopupMenuTool : ToolBase
	{
		readonly ToolsCollection tools;
		public PopupMenuTool(string key) : base(key) { tools = new ToolsCollection(() => Manager, false); }
		/// <summary>The menu's items (shared by every instance of the menu).</summary>
		public ToolsCollection Tools { get { ToolBase r = Root; return r == this ? tools : ((PopupMenuTool)r).Tools; } }
	}

	public class ToolsCollection : IEnumerable
	{
		readonly List<ToolBase> list = new List<ToolBase>();
		readonly Func<UltraToolbarsManager> manager;
		internal readonly bool IsRoot;
		internal ToolsCollection(Func<UltraToolbarsManager> manager, bool isRoot) { this.manager = manager; IsRoot = isRoot; }
		internal UltraToolbarsManager Manager { get { return manager(); } }
		void Changed() { UltraToolbarsManager m = Manager; if (m != null) m.Rebuild(); }

		public int Count { get { return list.Count; } }
		public ToolBase this[int index] { get { return list[index]; } }
		public ToolBase this[string key] { get { int i = IndexOf(key); if (i < 0) throw new KeyNotFoundException("Tool not found: " + key); return list[i]; } }
		public bool Exists(string key) { return IndexOf(key) >= 0; }
		public int IndexOf(string key) { return list.FindIndex(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase)); }
		public void Add(ToolBase tool) { tool.owner = this; list.Add(tool); Changed(); }
		public void AddRange(ToolBase[] tools) { foreach (ToolBase t in tools) { t.owner = this; list.Add(t); } Changed(); }
		/// <summary>Adds an instance of the manager's tool <paramref name="key"/>.</summary>
		public ToolBase AddTool(string key) { return InsertTool(list.Count, key); }
		public ToolBase InsertTool(int index, string key)
		{
			ToolBase t = Manager.Tools[key].NewInstance();
			t.owner = this;
			list.Insert(index, t);
			Changed();
			return t;
		}
		/// <summary>Removes the tool; removing one of the manager's tools removes its instances too.</summary>
		public void Remove(ToolBase tool)
		{
			list.Remove(tool);
			if (IsRoot && Manager != null) Manager.RemoveInstances(tool.Key);
			Changed();
		}
		public void Clear() { foreach (ToolBase t in list.ToArray()) Remove(t); }
		internal void Set(List<ToolBase> tools) { list.Clear(); foreach (ToolBase t in tools) { t.owner = this; list.Add(t); } }
		internal List<ToolBase> Items { get { return list; } }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class UltraToolbar
	{
		internal UltraToolbarsManager manager;
		public UltraToolbar(string key) { Key = key; Tools = new ToolsCollection(() => manager, false); }
		public string Key { get; private set; }
		public string Text { get; set; }
		public bool IsMainMenuBar { get; set; }
		/// <summary>
		/// Only Visible and IsMainMenuBar shape the strips; DockedPosition and DockedRow are stored
		/// but never read, unlike Infragistics, which places each toolbar on that side and row.
		/// </summary>
		public bool Visible { get; set; } = true;
		public DockedPosition DockedPosition { get; set; }
		public int DockedRow { get; set; }
		public ToolsCollection Tools { get; private set; }
	}

	public class ToolbarsCollection : KeyedList<UltraToolbar>
	{
		readonly UltraToolbarsManager manager;
		internal ToolbarsCollection(UltraToolbarsManager m) { manager = m; }
		protected override string KeyOf(UltraToolbar t) { return t.Key; }
		public override void Add(UltraToolbar t) { t.manager = manager; base.Add(t); manager.Rebuild(); }
		public UltraToolbar AddToolbar(string key) { var t = new UltraToolbar(key); Add(t); return t; }
	}

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
		public ToolBase Tool { get; private set; }
	}
	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	/// <summary>Where the manager's strips go (designer code places four, one per side).</summary>
	public class UltraToolbarsDockArea : Panel
	{
		public UltraToolbarsManager ToolbarsManager { get; set; }
		public DockedPosition DockedPosition { get; set; }
	}

	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		readonly List<ToolStrip> strips = new List<ToolStrip>();
		Control container;
		bool enabled = true, initializing;
		public event ToolClickEventHandler ToolClick;

		public UltraToolbarsManager() { Tools = new ToolsCollection(() => this, true); Toolbars = new ToolbarsCollection(this); }
		public UltraToolbarsManager(IContainer components) : this() { if (components != null) components.Add(this); }

		public ToolsCollection Tools { get; private set; }
		public ToolbarsCollection Toolbars { get; private set; }
		public Control DockWithinContainer { get { return container; } set { container = value; Rebuild(); } }
		/// <summary>
		/// Only strips that already exist are switched now; Rebuild copies the flag to every strip
		/// it makes later.
		/// </summary>
		public bool Enabled { get { return enabled; } set { enabled = value; foreach (ToolStrip s in strips) s.Enabled = value; } }

		void ISupportInitialize.BeginInit() { initializing = true; }
		void ISupportInitialize.EndInit() { initializing = false; Rebuild(); }

		internal void RemoveInstances(string key)
		{
			foreach (UltraToolbar tb in Toolbars) tb.Tools.Items.RemoveAll(t => string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase));
			foreach (ToolBase t in Tools)
			{
				var p = t as PopupMenuTool;
				if (p != null) p.Tools.Items.RemoveAll(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
			}
		}

		Control Host()
		{
			if (container == null) return null;
			foreach (Control c in container.Controls)
			{
				var area = c as UltraToolbarsDockArea;
				// Only the dock area for the top side ever gets strips, so left, right and bottom
				// areas stay empty, unlike Infragistics, which fills each area with the toolbars
				// docked on its side.
				if (area != null && area.ToolbarsManager == this && area.DockedPosition == DockedPosition.Top) return area;
			}
			return container;
		}

		/// <summary>Makes the strips again from the toolbars.</summary>
		internal void Rebuild()
		{
			Control host = Host();
			if (initializing || host == null) return;
			host.SuspendLayout();
			foreach (ToolStrip s in strips) { host.Controls.Remove(s); s.Dispose(); }
			strips.Clear();
			for (int i = Toolbars.Count - 1; i >= 0; i--)
			{
				UltraToolbar tb = Toolbars[i];
				if (!tb.Visible) continue;
				ToolStrip strip = tb.IsMainMenuBar ? new MenuStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
				// Every strip is docked to the top whatever the toolbar's DockedPosition, unlike
				// Infragistics. Toolbars are added from last to first so the first ends up
				// uppermost.
				strip.Dock = DockStyle.Top;
				strip.Enabled = enabled;
				strip.Text = tb.Text;
				AddItems(strip.Items, tb.Tools, tb.IsMainMenuBar);
				strips.Add(strip);
				host.Controls.Add(strip);
			}
			if (host is UltraToolbarsDockArea)
			{
				int h = 0;
				foreach (ToolStrip s in strips) h += s.PreferredSize.Height;
				host.Height = h;
			}
			host.ResumeLayout(true);
		}

		void AddItems(ToolStripItemCollection items, ToolsCollection tools, bool menu)
		{
			foreach (ToolBase t in tools.Items)
			{
				SharedProps sp = t.SharedProps;
				if (!sp.Visible || !t.InstanceProps.Visible) continue;
				if (t.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
				Image img = sp.AppearancesSmall.Appearance.GetImage() ?? sp.AppearancesLarge.Appearance.GetImage();
				string text = sp.Caption ?? "";
				ToolStripItem item;
				var popup = t as PopupMenuTool;
				if (popup != null)
				{
					var dd = menu ? (ToolStripDropDownItem)new ToolStripMenuItem(text, img) : new ToolStripDropDownButton(text, img);
					AddItems(dd.DropDownItems, popup.Tools, true);
					item = dd;
				}
				else
				{
					item = menu ? (ToolStripItem)new ToolStripMenuItem(text, img) : new ToolStripButton(text, img);
					ToolBase tool = t;
					item.Click += (s, e) => { if (ToolClick != null) ToolClick(this, new ToolClickEventArgs(tool)); };
				}
				if (!menu && img != null) item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				item.Enabled = sp.Enabled;
				item.ToolTipText = sp.ToolTipText;
				items.Add(item);
			}
		}

		const string Magic = "UltraToolbarsManager1";

		/// <summary>Writes the tools (key, kind, caption, category, text tag) and what each toolbar and menu holds.</summary>
		public void SaveAsBinary(Stream stream, bool saveUserCustomizations)
		{
			var w = new BinaryWriter(stream);
			w.Write(Magic);
			w.Write(Tools.Count);
			foreach (ToolBase t in Tools)
			{
				// Per tool only key, kind, caption, category and a string tag are written; images,
				// tooltips, enabled and visible state are not, unlike the Infragistics layout,
				// which keeps the tools' settings.
				w.Write(t.Key); w.Write(t is PopupMenuTool); w.Write(t.SharedProps.Caption ?? ""); w.Write(t.SharedProps.Category ?? "");
				w.Write(t.Tag as string ?? ""); w.Write(t.Tag is string);
			}
			foreach (ToolBase t in Tools) if (t is PopupMenuTool) WriteInstances(w, ((PopupMenuTool)t).Tools);
			w.Write(Toolbars.Count);
			foreach (UltraToolbar tb in Toolbars) { w.Write(tb.Key); w.Write(tb.Text ?? ""); w.Write(tb.Visible); w.Write(tb.IsMainMenuBar); WriteInstances(w, tb.Tools); }
			w.Flush();
		}
		static void WriteInstances(BinaryWriter w, ToolsCollection tools)
		{
			w.Write(tools.Count);
			foreach (ToolBase t in tools) { w.Write(t.Key); w.Write(t.InstanceProps.IsFirstInGroup); }
		}

		/// <summary>Restores a layout written by SaveAsBinary; tools and toolbars that exist keep their objects.</summary>
		public void LoadFromBinary(Stream stream)
		{
			var r = new BinaryReader(stream);
			// A stream without this stub's header, such as one written by Infragistics, is skipped
			// without an error and nothing is loaded.
			if (r.ReadString() != Magic) return;
			initializing = true;
			try
			{
				var popups = new List<PopupMenuTool>();
				for (int n = r.ReadInt32(); n > 0; n--)
				{
					string key = r.ReadString(); bool popup = r.ReadBoolean(); string caption = r.ReadString(), category = r.ReadString(), tag = r.ReadString(); bool hasTag = r.ReadBoolean();
					// A tool that already exists keeps its own caption, category and tag; the
					// stored values are applied only to tools the stream adds, unlike
					// Infragistics, whose loaded layout replaces those settings.
					ToolBase t = Tools.Exists(key) ? Tools[key] : null;
					if (t == null)
					{
						t = popup ? (ToolBase)new PopupMenuTool(key) : new ButtonTool(key);
						t.SharedProps.Caption = caption; t.SharedProps.Category = category;
						if (hasTag) t.Tag = tag;
						Tools.Add(t);
					}
					if (popup) popups.Add(t as PopupMenuTool);
				}
				foreach (PopupMenuTool p in popups) ReadInstances(r, p == null ? null : p.Tools);
				for (int n = r.ReadInt32(); n > 0; n--)
				{
					string key = r.ReadString(), text = r.ReadString(); bool visible = r.ReadBoolean(), main = r.ReadBoolean();
					UltraToolbar tb = Toolbars.Exists(key) ? Toolbars[key] : Toolbars.AddToolbar(key);
					tb.Text = text; tb.Visible = visible; tb.IsMainMenuBar = main;
					ReadInstances(r, tb.Tools);
				}
			}
			finally { initializing = false; }
			Rebuild();
		}
		void ReadInstances(BinaryReader r, ToolsCollection into)
		{
			var list = new List<ToolBase>();
			for (int n = r.ReadInt32(); n > 0; n--)
			{
				string key = r.ReadString(); bool first = r.ReadBoolean();
				if (into == null || !Tools.Exists(key)) continue;
				int old = into.IndexOf(key);
				ToolBase t = old >= 0 ? into[old] : Tools[key].NewInstance();
				t.InstanceProps.IsFirstInGroup = first;
				list.Add(t);
			}
			if (into != null) into.Set(list);
		}
	}
}
