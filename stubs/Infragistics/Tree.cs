// Stand-in for Infragistics.Win.UltraWinTree (UltraTree, UltraTreeNode, node collections, overrides, events, and the
// drop-highlight draw filter sample class) over the WinForms TreeView. Check boxes (two- and three-state) and node
// images are drawn into the TreeView's image list; keys are case-insensitive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState }
	public enum SortType { Default, None, Ascending, Descending }
	public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }
	public enum NodePosition { First, Last, Previous, Next }
	public enum Scrollbar { Default, None, Vertical, Horizontal, Both, ShowIfNeeded }
	[Flags] public enum DropLinePositionEnum { None = 0, OnNode = 1, AboveNode = 2, BelowNode = 4, All = 7 }

	public class Override
	{
		public NodeStyle NodeStyle;
		public SortType Sort;
		public IComparer SortComparer;
		public SelectType SelectionType;
		public int NodeSpacingAfter;
		Appearance nodeAppearance;
		public Appearance NodeAppearance { get { return nodeAppearance ?? (nodeAppearance = new Appearance()); } set { nodeAppearance = value; } }
		internal Override Copy() { var o = (Override)MemberwiseClone(); o.nodeAppearance = null; return o; }
	}

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
		public UltraTreeNode TreeNode { get; private set; }
	}
	public class BeforeCheckEventArgs : System.ComponentModel.CancelEventArgs
	{
		public BeforeCheckEventArgs(UltraTreeNode node, CheckState newValue) { TreeNode = node; NewValue = newValue; }
		public UltraTreeNode TreeNode { get; private set; }
		public CheckState NewValue { get; private set; }
	}
	public class BeforeSelectEventArgs : System.ComponentModel.CancelEventArgs
	{
		public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
		public SelectedNodesCollection NewSelections { get; private set; }
	}
	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
	public delegate void BeforeCheckEventHandler(object sender, BeforeCheckEventArgs e);
	public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);

	/// <summary>A tree node with a case-insensitive key, a check state and its own override.</summary>
	public class UltraTreeNode : TreeNode
	{
		CheckState checkedState;
		Override ovr;
		bool enabled = true;
		internal string shown; // what the view last showed (font, colour, image), to notice appearance changes

		public UltraTreeNode() { }
		public UltraTreeNode(string key) : this(key, key) { }
		public UltraTreeNode(string key, string text) : base(text) { Name = key; }

		public string Key { get { return Name; } set { Name = value; } }
		public object DataKey { get; set; }
		public Override Override { get { return ovr ?? (ovr = new Override()); } }
		public new UltraTreeNode Parent { get { return base.Parent as UltraTreeNode; } }
		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes, Control); } }
		public UltraTree Control { get { return TreeView as UltraTree; } }
		/// <summary>
		/// A disabled node is greyed and its check box will not toggle. In this stub it can still
		/// be selected, dragged and expanded, unlike Infragistics, where a disabled node does not
		/// respond to the user.
		/// </summary>
		public bool Enabled { get { return enabled; } set { enabled = value; if (Control != null) Control.ShowNode(this); } }

		public NodeStyle NodeStyleResolved
		{
			get
			{
				NodeStyle s = ovr == null ? NodeStyle.Default : ovr.NodeStyle;
				if (s == NodeStyle.Default && Control != null) s = Control.Override.NodeStyle;
				return s;
			}
		}

		/// <summary>Setting it raises the tree's BeforeCheck (which may cancel) and AfterCheck.</summary>
		public CheckState CheckedState
		{
			get { return checkedState; }
			set
			{
				if (value == checkedState) return;
				UltraTree tree = Control;
				if (tree != null && !tree.RaiseBeforeCheck(this, value)) return;
				checkedState = value;
				if (tree != null) { tree.ShowNode(this); tree.RaiseAfterCheck(this); }
			}
		}

		public bool Selected
		{
			get { return Control != null && Control.selected.Contains(this); }
			set { if (Control != null) Control.Select(this, value, false); }
		}

		public bool HasNodes { get { return base.Nodes.Count > 0; } }
		public void BringIntoView() { EnsureVisible(); }
		public void CollapseAll() { foreach (UltraTreeNode c in Nodes) c.CollapseAll(); Collapse(); }

		/// <summary>Moves the node into <paramref name="nodes"/> (at the end, or so that it stands at <paramref name="index"/>).</summary>
		public void Reposition(TreeNodesCollection nodes) { Reposition(nodes, nodes.Count); }
		public void Reposition(TreeNodesCollection nodes, int index)
		{
			Remove();
			nodes.inner.Insert(Math.Max(0, Math.Min(index, nodes.Count)), this);
		}
		public void Reposition(UltraTreeNode node, NodePosition position)
		{
			TreeNodesCollection target = node.Parent != null ? node.Parent.Nodes : node.Control != null ? node.Control.Nodes : null;
			if (target == null || node == this) return;
			Remove();
			int at = node.Index;
			switch (position)
			{
				case NodePosition.First: at = 0; break;
				case NodePosition.Last: at = target.Count; break;
				case NodePosition.Next: at++; break;
			}
			target.inner.Insert(at, this);
		}

		public override object Clone()
		{
			var n = new UltraTreeNode(Key, Text) { Tag = Tag, DataKey = DataKey, checkedState = checkedState, enabled = enabled };
			if (ovr != null)
			{
				n.ovr = ovr.Copy();
				Appearance a = ovr.NodeAppearance, b = n.ovr.NodeAppearance;
				b.ForeColor = a.ForeColor; b.BackColor = a.BackColor; b.Image = a.Image;
				b.FontData.Bold = a.FontData.Bold; b.FontData.Italic = a.FontData.Italic; b.FontData.Underline = a.FontData.Underline;
			}
			foreach (UltraTreeNode c in Nodes) n.base_Nodes.Add((TreeNode)c.Clone());
			return n;
		}
		TreeNodeCollection base_Nodes { get { return base.Nodes; } }
	}

	/// <summary>The nodes of a tree or of a node.</summary>
	public class TreeNodesCollection : ICollection
	{
		internal readonly TreeNodeCollection inner;
		readonly UltraTree tree;
		internal TreeNodesCollection(TreeNodeCollection inner, UltraTree tree) { this.inner = inner; this.tree = tree; }
		public int Count { get { return inner.Count; } }
		public UltraTreeNode this[int index] { get { return (UltraTreeNode)inner[index]; } }
		public UltraTreeNode this[string key] { get { int i = IndexOf(key); if (i < 0) throw new ArgumentException("Key not found: " + key); return this[i]; } }
		public UltraTreeNode Add() { return Add(null, ""); }
		public UltraTreeNode Add(string key) { return Add(key, key); }
		public UltraTreeNode Add(string key, string text) { var n = new UltraTreeNode(key, text); Add(n); return n; }
		/// <summary>Adds at the end, or in sorted place when the tree sorts.</summary>
		public void Add(UltraTreeNode node)
		{
			IComparer cmp = tree == null ? null : tree.Sorter;
			int at = inner.Count;
			if (cmp != null) while (at > 0 && cmp.Compare(inner[at - 1], node) > 0) at--;
			inner.Insert(at, node);
			Shown(node);
		}
		public void AddRange(UltraTreeNode[] nodes) { foreach (UltraTreeNode n in nodes) Add(n); }
		public void Clear() { inner.Clear(); }
		public void Remove(UltraTreeNode node) { inner.Remove(node); }
		public bool Exists(string key) { return IndexOf(key) >= 0; }
		public int IndexOf(UltraTreeNode node) { return inner.IndexOf(node); }
		public int IndexOf(string key)
		{
			for (int i = 0; i < inner.Count; i++) if (string.Equals(inner[i].Name, key, StringComparison.OrdinalIgnoreCase)) return i;
			return -1;
		}
		public void CopyTo(Array array, int index) { inner.CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return inner; } }
		static void Shown(UltraTreeNode n) { if (n.Control != null) n.Control.ShowTree(n); }
		public IEnumerator GetEnumerator() { return inner.GetEnumerator(); }
	}

	public class SelectedNodesCollection : ICloneable, IEnumerable
	{
		readonly List<UltraTreeNode> list = new List<UltraTreeNode>();
		public int Count { get { return list.Count; } }
		public UltraTreeNode this[int index] { get { return list[index]; } }
		public void Add(UltraTreeNode node) { if (!list.Contains(node)) list.Add(node); }
		internal void Remove(UltraTreeNode node) { list.Remove(node); }
		internal void Clear() { list.Clear(); }
		public bool Contains(UltraTreeNode node) { return list.Contains(node); }
		public object Clone() { var c = new SelectedNodesCollection(); c.list.AddRange(list); return c; }
		/// <summary>Orders the nodes as they appear in the tree.</summary>
		public void SortByPosition() { list.Sort((a, b) => Comparer<string>.Default.Compare(Position(a), Position(b))); }
		static string Position(TreeNode n) { string s = ""; for (; n != null; n = n.Parent) s = n.Index.ToString("D6") + "/" + s; return s; }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>Tree view whose nodes are UltraTreeNodes.</summary>
	public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		Override ovr = new Override();
		internal readonly SelectedNodesCollection selected = new SelectedNodesCollection();
		readonly Dictionary<string, int> glyphs = new Dictionary<string, int>();
		readonly Panel dropLine = new Panel { Height = 2, BackColor = Color.Black, Visible = false };
		Appearance appearance;
		IUIElementDrawFilter drawFilter;
		bool idleHooked;

		public new event AfterNodeChangedEventHandler AfterCheck;
		public new event BeforeCheckEventHandler BeforeCheck;
		public new event BeforeNodeSelectEventHandler BeforeSelect;
		public event EventHandler SelectionDragStart;

		public UltraTree() { HideSelection = false; Controls.Add(dropLine); }

		public Override Override { get { return ovr; } set { ovr = value ?? new Override(); } }
		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes, this); } }
		/// <summary>
		/// Every value other than None turns scrolling on and reads back as Default, so Vertical,
		/// Horizontal, Both and ShowIfNeeded are not kept apart, unlike Infragistics, which keeps
		/// the chosen value.
		/// </summary>
		public new Scrollbar Scrollable { get { return base.Scrollable ? Scrollbar.Default : Scrollbar.None; } set { base.Scrollable = value != Scrollbar.None; } }
		public SelectedNodesCollection SelectedNodes { get { return selected; } }
		/// <summary>
		/// Only the setter applies the appearance. Changes made through the getter's object never
		/// reach the tree, unlike Infragistics, where they are shown at once.
		/// </summary>
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }
		public new UIElementBorderStyle BorderStyle
		{
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
			// Every style other than None becomes a single line and reads back as Solid, so other
			// UIElementBorderStyle values are lost, unlike Infragistics.
			set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}

		public IUIElementDrawFilter DrawFilter
		{
			get { return drawFilter; }
			set
			{
				var old = drawFilter as UltraTree_DropHightLight_DrawFilter_Class;
				if (old != null) old.Changed -= ShowDropHighlight;
				drawFilter = value;
				var f = value as UltraTree_DropHightLight_DrawFilter_Class;
				if (f != null) f.Changed += ShowDropHighlight;
			}
		}

		public UltraTreeNode GetNodeByKey(string key)
		{
			foreach (UltraTreeNode n in All(base.Nodes)) if (string.Equals(n.Key, key, StringComparison.OrdinalIgnoreCase)) return n;
			return null;
		}
		public UltraTreeNode GetNodeFromPoint(Point point) { return GetNodeAt(point) as UltraTreeNode; }
		public UltraTreeNode GetNodeFromPoint(int x, int y) { return GetNodeAt(x, y) as UltraTreeNode; }

		static IEnumerable<UltraTreeNode> All(TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				var u = n as UltraTreeNode;
				if (u != null) yield return u;
				foreach (UltraTreeNode c in All(n.Nodes)) yield return c;
			}
		}

		/// <summary>Sorts every level by Override.Sort, with Override.SortComparer when set.</summary>
		internal IComparer Sorter { get { return ovr.Sort == SortType.Default || ovr.Sort == SortType.None ? null : ovr.SortComparer ?? new TextComparer(ovr.Sort == SortType.Descending); } }
		public void RefreshSort()
		{
			IComparer cmp = Sorter;
			if (cmp == null) return;
			BeginUpdate();
			SortLevel(base.Nodes, cmp);
			EndUpdate();
		}
		static void SortLevel(TreeNodeCollection nodes, IComparer cmp)
		{
			var list = new List<TreeNode>();
			foreach (TreeNode n in nodes) list.Add(n);
			var order = new Dictionary<TreeNode, int>();
			for (int i = 0; i < list.Count; i++) order[list[i]] = i;
			list.Sort((a, b) => { int c = cmp.Compare(a, b); return c != 0 ? c : order[a] - order[b]; });
			bool changed = false;
			for (int i = 0; i < list.Count && !changed; i++) changed = nodes[i] != list[i];
			if (changed)
			{
				var expanded = new List<TreeNode>();
				foreach (TreeNode n in list) if (n.IsExpanded) expanded.Add(n);
				nodes.Clear();
				foreach (TreeNode n in list) nodes.Add(n);
				foreach (TreeNode n in expanded) n.Expand();
			}
			foreach (TreeNode n in list) SortLevel(n.Nodes, cmp);
		}
		sealed class TextComparer : IComparer
		{
			readonly bool desc;
			public TextComparer(bool desc) { this.desc = desc; }
			public int Compare(object x, object y) { int c = string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.CurrentCultureIgnoreCase); return desc ? -c : c; }
		}

		// ---- checking ----
		internal bool RaiseBeforeCheck(UltraTreeNode node, CheckState value)
		{
			if (BeforeCheck == null) return true;
			var e = new BeforeCheckEventArgs(node, value);
			BeforeCheck(this, e);
			return !e.Cancel;
		}
		internal void RaiseAfterCheck(UltraTreeNode node) { if (AfterCheck != null) AfterCheck(this, new NodeEventArgs(node)); }

		static void Toggle(UltraTreeNode n)
		{
			if (!n.Enabled) return;
			NodeStyle s = n.NodeStyleResolved;
			if (s == NodeStyle.CheckBoxTriState)
				n.CheckedState = n.CheckedState == CheckState.Unchecked ? CheckState.Checked : n.CheckedState == CheckState.Checked ? CheckState.Indeterminate : CheckState.Unchecked;
			else if (s == NodeStyle.CheckBox)
				n.CheckedState = n.CheckedState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			var n = GetNodeAt(e.Location) as UltraTreeNode;
			// Check boxes are pictures in the node image, so a click counts as a toggle when it
			// falls within about 20 pixels left of the image slot. Infragistics draws a real check
			// box element instead.
			if (n != null && e.Button == MouseButtons.Left && ImageList != null && HasCheckBox(n))
			{
				int left = n.Bounds.Left - ImageList.ImageSize.Width - 4;
				if (e.X >= left - 2 && e.X < left + 18) { Toggle(n); return; }
			}
			base.OnMouseDown(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			var n = SelectedNode as UltraTreeNode;
			if (e.KeyCode == Keys.Space && n != null && HasCheckBox(n)) { Toggle(n); e.Handled = true; return; }
			base.OnKeyDown(e);
		}

		// ---- selection ----
		internal void Select(UltraTreeNode node, bool on, bool fromUser)
		{
			SelectType type = ovr.SelectionType;
			if (on)
			{
				if (type == SelectType.None) return;
				var next = new SelectedNodesCollection();
				// Ctrl adds a single node; Shift range selection is not done here, unlike
				// Infragistics, where extended selection also takes Shift+click ranges.
				bool extend = (type == SelectType.Extended || type == SelectType.ExtendedAutoDrag) && (!fromUser || (ModifierKeys & Keys.Control) != 0);
				if (extend) foreach (UltraTreeNode s in selected) next.Add(s);
				next.Add(node);
				if (BeforeSelect != null)
				{
					var e = new BeforeSelectEventArgs(next);
					BeforeSelect(this, e);
					if (e.Cancel) return;
				}
				foreach (UltraTreeNode s in (SelectedNodesCollection)selected.Clone()) if (!next.Contains(s)) { selected.Remove(s); ShowNode(s); }
				foreach (UltraTreeNode s in next) selected.Add(s);
				if (SelectedNode != node) { inSelect = true; SelectedNode = node; inSelect = false; }
			}
			else
			{
				selected.Remove(node);
				if (SelectedNode == node) { inSelect = true; SelectedNode = null; inSelect = false; }
			}
			ShowNode(node);
		}
		bool inSelect;

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			base.OnBeforeSelect(e);
			var n = e.Node as UltraTreeNode;
			if (inSelect || n == null) return;
			Select(n, true, true);
			e.Cancel = !selected.Contains(n);
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			var n = e.Item as UltraTreeNode;
			if (n != null && !selected.Contains(n)) Select(n, true, true);
			if (SelectionDragStart != null) SelectionDragStart(this, EventArgs.Empty);
		}

		// ---- drawing of check boxes, images, fonts and colours ----
		bool HasCheckBox(UltraTreeNode n) { NodeStyle s = n.NodeStyleResolved; return s == NodeStyle.CheckBox || s == NodeStyle.CheckBoxTriState; }

		internal void ShowTree(UltraTreeNode root)
		{
			ShowNode(root);
			foreach (UltraTreeNode c in root.Nodes) ShowTree(c);
			HookIdle();
		}

		/// <summary>Brings the view of one node in line with its state.</summary>
		internal void ShowNode(UltraTreeNode n)
		{
			Appearance a = n.Override.NodeAppearance;
			Image img = a.GetImage();
			bool box = HasCheckBox(n);
			bool sel = selected.Contains(n) && SelectedNode != n;
			// Changes to the node appearance are not reported, so this signature is compared on
			// every idle pass. An edit shows only when the application next goes idle, not at once
			// as in Infragistics.
			string sig = (box ? ((int)n.CheckedState).ToString() : "-") + "|" + (img == null ? 0 : img.GetHashCode()) + "|" + a.FontData.Bold + a.FontData.Italic + a.FontData.Underline + "|" + a.ForeColor.ToArgb() + "|" + n.Enabled + sel + "|" + (n == dropNode);
			if (sig == n.shown) return;
			n.shown = sig;
			Font f = a.FontData.Apply(Font);
			n.NodeFont = f == Font ? null : f;
			n.ForeColor = !n.Enabled ? SystemColors.GrayText : sel ? SystemColors.HighlightText : a.ForeColor;
			n.BackColor = n == dropNode ? SystemColors.ControlDark : sel ? SystemColors.Highlight : Color.Empty;
			if (box || img != null || ImageList != null)
			{
				int i = Glyph(box ? n.CheckedState : (CheckState?)null, img, n.Enabled);
				n.ImageIndex = n.SelectedImageIndex = i;
			}
		}

		/// <summary>Index of the picture "check box then image" in the image list, made on first use.</summary>
		int Glyph(CheckState? state, Image img, bool enabled)
		{
			bool wide = img != null && state != null;
			// The tree's ImageList is replaced here whenever a check box or picture is needed, so
			// any image list set by the caller is lost, unlike Infragistics, which draws check
			// boxes and node images without taking over a caller's image list.
			if (ImageList == null || (wide && ImageList.ImageSize.Width < 32))
			{
				// (re)make the list; wide when a node has both a check box and an image
				ImageList = new ImageList { ImageSize = new Size(wide ? 32 : 16, 16), ColorDepth = ColorDepth.Depth32Bit };
				glyphs.Clear();
				foreach (UltraTreeNode n in All(base.Nodes)) n.shown = null;
				HookIdle();
			}
			string key = state + "|" + (img == null ? 0 : img.GetHashCode()) + "|" + enabled;
			int index;
			if (glyphs.TryGetValue(key, out index)) return index;
			Size size = ImageList.ImageSize;
			var bmp = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				int x = 0;
				if (state != null)
				{
					var r = new Rectangle(2, 2, 12, 12);
					g.FillRectangle(enabled ? Brushes.White : SystemBrushes.Control, r);
					g.DrawRectangle(SystemPens.ControlDarkDark, r);
					if (state == CheckState.Checked)
						using (var p = new Pen(enabled ? Color.Black : Color.Gray, 2)) g.DrawLines(p, new[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
					else if (state == CheckState.Indeterminate) g.FillRectangle(enabled ? Brushes.DimGray : Brushes.Silver, 5, 5, 7, 7);
					x = 16;
				}
				if (img != null) g.DrawImage(img, new Rectangle(x, 0, 16, 16));
			}
			ImageList.Images.Add(bmp);
			index = ImageList.Images.Count - 1;
			glyphs[key] = index;
			return index;
		}

		// appearances are plain values, so changes made to them are picked up when the application is idle
		void HookIdle()
		{
			if (idleHooked || !IsHandleCreated) return;
			idleHooked = true;
			Application.Idle += OnIdle;
		}
		protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); foreach (UltraTreeNode n in All(base.Nodes)) ShowNode(n); HookIdle(); }
		protected override void OnHandleDestroyed(EventArgs e) { if (idleHooked) { Application.Idle -= OnIdle; idleHooked = false; } base.OnHandleDestroyed(e); }
		void OnIdle(object sender, EventArgs e) { foreach (UltraTreeNode n in All(base.Nodes)) ShowNode(n); }

		// ---- drop highlight ----
		UltraTreeNode dropNode;
		void ShowDropHighlight(object sender, EventArgs e)
		{
			var f = (UltraTree_DropHightLight_DrawFilter_Class)sender;
			UltraTreeNode old = dropNode;
			dropNode = f.DropLinePosition == DropLinePositionEnum.OnNode ? f.DropHightLightNode : null;
			if (old != null) ShowNode(old);
			if (dropNode != null) ShowNode(dropNode);
			UltraTreeNode n = f.DropHightLightNode;
			bool line = n != null && (f.DropLinePosition == DropLinePositionEnum.AboveNode || f.DropLinePosition == DropLinePositionEnum.BelowNode);
			if (line)
			{
				int y = f.DropLinePosition == DropLinePositionEnum.AboveNode ? n.Bounds.Top - 1 : n.Bounds.Bottom - 1;
				dropLine.SetBounds(Math.Max(0, n.Bounds.Left - 20), y, ClientSize.Width, 2);
				dropLine.BringToFront();
			}
			dropLine.Visible = line;
		}
	}

	/// <summary>Drag-and-drop helper for a tree: works out whether a drop lands above, on or below a node, and shows it.</summary>
	public class UltraTree_DropHightLight_DrawFilter_Class : IUIElementDrawFilter
	{
		public class QueryStateAllowedForNodeEventArgs : EventArgs
		{
			public UltraTreeNode Node;
			public DropLinePositionEnum DropLinePosition;
			public DropLinePositionEnum StatesAllowed = DropLinePositionEnum.All;
		}
		public delegate void QueryStateAllowedForNodeEventHandler(object sender, QueryStateAllowedForNodeEventArgs e);

		public event EventHandler Invalidate;
		public event QueryStateAllowedForNodeEventHandler QueryStateAllowedForNode;
		internal event EventHandler Changed;

		public UltraTreeNode DropHightLightNode { get; private set; }
		public DropLinePositionEnum DropLinePosition { get; private set; }
		public int EdgeSensitivity { get; set; }

		public void SetDropHighlightNode(UltraTreeNode node, Point point)
		{
			var e = new QueryStateAllowedForNodeEventArgs { Node = node };
			EdgeSensitivity = node.Bounds.Height / 3;
			if (QueryStateAllowedForNode != null) QueryStateAllowedForNode(this, e);
			DropLinePositionEnum allowed = e.StatesAllowed;
			int fromTop = point.Y - node.Bounds.Top, fromBottom = node.Bounds.Bottom - point.Y;
			DropLinePositionEnum pos;
			if ((allowed & DropLinePositionEnum.AboveNode) != 0 && fromTop < EdgeSensitivity) pos = DropLinePositionEnum.AboveNode;
			else if ((allowed & DropLinePositionEnum.BelowNode) != 0 && fromBottom <= EdgeSensitivity) pos = DropLinePositionEnum.BelowNode;
			else if ((allowed & DropLinePositionEnum.OnNode) != 0) pos = DropLinePositionEnum.OnNode;
			else pos = fromTop < fromBottom ? DropLinePositionEnum.AboveNode : DropLinePositionEnum.BelowNode;
			if ((allowed & pos) == 0) pos = DropLinePositionEnum.None;
			Set(pos == DropLinePositionEnum.None ? null : node, pos);
		}

		public void ClearDropHighlight() { Set(null, DropLinePositionEnum.None); }

		void Set(UltraTreeNode node, DropLinePositionEnum pos)
		{
			if (node == DropHightLightNode && pos == DropLinePosition) return;
			DropHightLightNode = node;
			DropLinePosition = pos;
			if (Changed != null) Changed(this, EventArgs.Empty);
			if (Invalidate != null) Invalidate(this, EventArgs.Empty);
		}
	}
}
