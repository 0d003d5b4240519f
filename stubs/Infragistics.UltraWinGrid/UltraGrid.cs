// Stand-in for the Infragistics UltraGrid control: a virtual-mode DataGridView that binds a DataSet, DataTable, DataView or
// UltraDataSource with its bands, shows child bands' rows (under a caption line) beneath their expanded parent row and
// group-by rows above their rows, and raises the grid's cell, edit, selection and sort events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
	public class UltraGrid : DataGridView
	{
		object dataSource;
		DataTable rootTable;
		UltraDataSource dataRows;
		readonly List<DataTable> hooked = new List<DataTable>();
		RowsCollection rows = new RowsCollection();
		Dictionary<object, UltraGridRow> rowMap = new Dictionary<object, UltraGridRow>();
		Dictionary<string, UltraGridGroupByRow> groupMap = new Dictionary<string, UltraGridGroupByRow>();
		readonly Dictionary<UltraGridBand, List<UltraGridColumn>> visible = new Dictionary<UltraGridBand, List<UltraGridColumn>>();
		readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();
		List<object> display = new List<object>();
		List<UltraGridRow> lastSelection = new List<UltraGridRow>();
		int generation, moving;
		bool rowsDirty = true, displayDirty = true, scheduled, quiet, inRefresh;
		internal UltraGridCell EditingCell;

		public UltraGrid()
		{
			DisplayLayout = new UltraGridLayout(this);
			VirtualMode = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			RowHeadersVisible = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			EditMode = DataGridViewEditMode.EditProgrammatically;
			BackgroundColor = SystemColors.Window;
		}

		public UltraGridLayout DisplayLayout { get; private set; }
		public ImageList ImageList { get; set; }
		public UpdateMode UpdateMode { get; set; }

		public event CellEventHandler AfterCellListCloseUp, AfterCellUpdate, CellChange, ClickCellButton;
		public event EventHandler AfterExitEditMode;
		public event CancelEventHandler BeforeEnterEditMode;
		public event BandEventHandler AfterSortChange;
		public event BeforeSelectChangeEventHandler BeforeSelectChange;
		public event InitializeGroupByRowEventHandler InitializeGroupByRow;
		public event InitializeLayoutEventHandler InitializeLayout;

		/// <summary>A DataSet (its first table and the tables under it), DataTable, DataView or UltraDataSource.</summary>
		public new object DataSource { get { return dataSource; } set { Bind(value); } }

		/// <summary>The rows of the first band (group-by rows when it is grouped).</summary>
		public new RowsCollection Rows { get { return EnsureRows(); } }
		public Selected Selected { get { return new Selected(SelectedList()); } }

		public UltraGridRow ActiveRow
		{
			get { int y = CurrentCellAddress.Y; return y >= 0 && y < display.Count ? display[y] as UltraGridRow : null; }
			set
			{
				if (value == null) { CurrentCell = null; return; }
				int i = IndexInDisplay(value);
				if (i >= 0 && ColumnCount > 0) CurrentCell = this[ColumnCount > 1 ? 1 : 0, i];
			}
		}

		public UltraGridCell ActiveCell
		{
			get { Point p = CurrentCellAddress; return p.Y >= 0 ? CellAt(p.Y, p.X) : null; }
			set
			{
				if (value == null) { CurrentCell = null; return; }
				int i = IndexInDisplay(value.Row), c = ColumnsOf(value.Row.Band).IndexOf(value.Column);
				if (i >= 0 && c >= 0) CurrentCell = this[c + 1, i];
			}
		}

		/// <summary>Commits the cell being edited.</summary>
		public void UpdateData() { if (IsCurrentCellInEditMode) EndEdit(); }
		public override void Refresh() { if (moving > 0) displayDirty = true; else RefreshDisplay(); base.Refresh(); }

		/// <summary>A Refresh or a scheduled rebuild while the current cell moves (a question asked as its edit ends) rebuilds the rows after the move.</summary>
		protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
		{
			moving++;
			try { return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick); }
			finally { if (--moving == 0 && displayDirty) LayoutChanged(false); }
		}

		/// <summary>With no rows, the grid's Text is shown as a hint.</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (display.Count == 0 && !string.IsNullOrEmpty(Text))
				TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}

		#region binding

		void Bind(object source)
		{
			if (IsCurrentCellInEditMode) CancelEdit();
			foreach (DataTable t in hooked) { t.RowChanged -= DataRowChanged; t.RowDeleted -= DataRowChanged; t.TableCleared -= DataTableCleared; }
			hooked.Clear();
			if (dataRows != null) dataRows.Changed -= DataRowsChanged;
			dataSource = source;
			rowMap = new Dictionary<object, UltraGridRow>();
			groupMap = new Dictionary<string, UltraGridGroupByRow>();
			rootTable = source is DataSet ? (((DataSet)source).Tables.Count > 0 ? ((DataSet)source).Tables[0] : null)
				: source is DataView ? ((DataView)source).Table : source as DataTable;
			dataRows = source as UltraDataSource;
			var designed = new List<UltraGridBand>(DisplayLayout.Bands);
			UltraGridBand root = designed.Find(b => b.ParentIndex < 0) ?? (designed.Count > 0 ? designed[0] : new UltraGridBand("Band 0", -1));
			var bands = new List<UltraGridBand>();
			if (rootTable != null)
			{
				BindTable(root, rootTable, null, designed, bands);
				if (rootTable.DataSet != null) hooked.AddRange(Tables(rootTable.DataSet)); else hooked.Add(rootTable);
				foreach (DataTable t in hooked) { t.RowChanged += DataRowChanged; t.RowDeleted += DataRowChanged; t.TableCleared += DataTableCleared; }
			}
			else if (dataRows != null)
			{
				root.Key = dataRows.Band.Key;
				var cols = new List<KeyValuePair<string, Type>>();
				foreach (UltraDataColumn c in dataRows.Band.Columns) cols.Add(new KeyValuePair<string, Type>(c.Key, c.DataType));
				BindColumns(root, cols, new string[0]);
				bands.Add(root);
				dataRows.Changed += DataRowsChanged;
			}
			if (bands.Count > 0) DisplayLayout.Bands.Set(bands);
			if (InitializeLayout != null) InitializeLayout(this, new InitializeLayoutEventArgs(DisplayLayout));
			LayoutChanged(true);
		}

		static IEnumerable<DataTable> Tables(DataSet ds) { foreach (DataTable t in ds.Tables) yield return t; }

		void BindTable(UltraGridBand band, DataTable table, DataRelation relation, List<UltraGridBand> designed, List<UltraGridBand> bands)
		{
			band.Key = relation != null ? relation.RelationName : table.TableName;
			band.Relation = relation;
			band.ChildBandList.Clear();
			designed.Remove(band);
			int index = bands.Count;
			bands.Add(band);
			var cols = new List<KeyValuePair<string, Type>>();
			foreach (DataColumn c in table.Columns) cols.Add(new KeyValuePair<string, Type>(c.ColumnName, c.DataType));
			var chapters = new List<string>();
			foreach (DataRelation r in table.ChildRelations) chapters.Add(r.RelationName);
			BindColumns(band, cols, chapters);
			foreach (DataRelation r in table.ChildRelations)
			{
				UltraGridBand child = designed.Find(b => string.Equals(b.Key, r.RelationName, StringComparison.OrdinalIgnoreCase))
					?? new UltraGridBand(r.RelationName, index);
				child.Parent = band;
				band.ChildBandList.Add(child);
				BindTable(child, r.ChildTable, r, designed, bands);
			}
		}

		/// <summary>Designer columns with a data column's key (any case) bind to it; the others stay unbound
		/// and follow the bound ones, which take the data's order.</summary>
		static void BindColumns(UltraGridBand band, List<KeyValuePair<string, Type>> data, IEnumerable<string> chapters)
		{
			foreach (UltraGridColumn c in band.Columns) c.Bound = c.IsChapter = false;
			int position = 0;
			foreach (var d in data)
			{
				int i = band.Columns.IndexOf(d.Key);
				UltraGridColumn c = i >= 0 ? band.Columns[i] : new UltraGridColumn(d.Key);
				if (i < 0) band.Columns.Add(c);
				band.Columns.MoveTo(c, position++);
				c.Bound = true;
				c.DataType = d.Value;
			}
			foreach (string k in chapters) { int i = band.Columns.IndexOf(k); if (i >= 0) band.Columns[i].IsChapter = true; }
		}

		void DataRowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Change || e.Action == DataRowAction.ChangeCurrentAndOriginal || e.Action == DataRowAction.ChangeOriginal) Repaint();
			else LayoutChanged(true);
		}
		void DataTableCleared(object sender, DataTableClearEventArgs e) { LayoutChanged(true); }
		void DataRowsChanged(object sender, EventArgs e) { LayoutChanged(e != EventArgs.Empty); }

		#endregion

		#region rows

		RowsCollection EnsureRows()
		{
			if (!rowsDirty) return rows;
			rowsDirty = false;
			generation++;
			var result = new RowsCollection();
			var oldGroups = groupMap;
			groupMap = new Dictionary<string, UltraGridGroupByRow>();
			if (DisplayLayout.Bands.Count > 0)
			{
				UltraGridBand band = DisplayLayout.Bands[0];
				IEnumerable items = rootTable != null ? (IEnumerable)(dataSource as DataView ?? rootTable.DefaultView) : dataRows != null ? dataRows.Rows : (IEnumerable)new object[0];
				var list = new List<UltraGridRow>();
				foreach (object item in items) list.Add(RowFor(band, item, null));
				Arrange(result, band, list, oldGroups);
			}
			rows = result;
			return rows;
		}

		UltraGridRow RowFor(UltraGridBand band, object item, UltraGridRow parent)
		{
			object key = item is DataRowView ? ((DataRowView)item).Row : item;
			UltraGridRow row;
			if (!rowMap.TryGetValue(key, out row) || row.Band != band)
				rowMap[key] = row = new UltraGridRow(this, band, item);
			row.Data = item;
			row.ParentRow = parent;
			return row;
		}

		/// <summary>Filters and sorts a band's rows into the collection, under group-by rows when the band is grouped.</summary>
		void Arrange(RowsCollection target, UltraGridBand band, List<UltraGridRow> list, Dictionary<string, UltraGridGroupByRow> oldGroups)
		{
			foreach (UltraGridRow r in list) r.FilteredOut = !band.ColumnFilters.Pass(r);
			var order = new Dictionary<UltraGridRow, int>();
			for (int i = 0; i < list.Count; i++) order[list[i]] = i;
			if (band.SortedColumns.Count > 0) list.Sort((a, b) => { int c = band.SortedColumns.Compare(a, b); return c != 0 ? c : order[a] - order[b]; });
			var groupCols = new List<UltraGridColumn>();
			foreach (UltraGridColumn c in band.SortedColumns) if (c.IsGroupByColumn) groupCols.Add(c);
			Group(target, band, list, groupCols, 0, "", oldGroups);
		}

		void Group(RowsCollection target, UltraGridBand band, List<UltraGridRow> list, List<UltraGridColumn> groupCols, int level, string path, Dictionary<string, UltraGridGroupByRow> oldGroups)
		{
			if (level >= groupCols.Count || oldGroups == null)
			{
				foreach (UltraGridRow r in list) { r.Owner = target; target.List.Add(r); }
				return;
			}
			UltraGridColumn col = groupCols[level];
			var groups = new List<UltraGridGroupByRow>();
			var members = new Dictionary<UltraGridGroupByRow, List<UltraGridRow>>();
			var byKey = new Dictionary<string, UltraGridGroupByRow>();
			foreach (UltraGridRow r in list)
			{
				object v = r.Cells[col].Value;
				string key = path + "\u0001" + col.Key + "=" + Convert.ToString(v, CultureInfo.InvariantCulture);
				UltraGridGroupByRow g;
				if (!byKey.TryGetValue(key, out g))
				{
					UltraGridGroupByRow old;
					g = new UltraGridGroupByRow(this, band, col, v) { Owner = target, Level = level, Path = key };
					if (oldGroups.TryGetValue(key, out old) && old.Expanded) g.ExpandQuietly();
					byKey[key] = groupMap[key] = g;
					groups.Add(g);
					members[g] = new List<UltraGridRow>();
					target.List.Add(g);
				}
				members[g].Add(r);
			}
			foreach (UltraGridGroupByRow g in groups)
			{
				Group(g.Rows, band, members[g], groupCols, level + 1, g.Path, oldGroups);
				g.InitDescription(band.Resolve(o => o.GroupByRowDescriptionMask));
				if (InitializeGroupByRow != null) InitializeGroupByRow(this, new InitializeGroupByRowEventArgs(g));
			}
		}

		internal List<UltraGridChildBand> ChildrenOf(UltraGridRow row)
		{
			EnsureRows();
			if (row.Generation == generation && row.Children != null) return row.Children;
			row.Generation = generation;
			row.Children = new List<UltraGridChildBand>();
			var drv = row.Data as DataRowView;
			if (drv == null || drv.Row.RowState == DataRowState.Deleted || drv.Row.RowState == DataRowState.Detached) return row.Children;
			foreach (UltraGridBand cb in row.Band.ChildBandList)
			{
				var child = new UltraGridChildBand(cb);
				var list = new List<UltraGridRow>();
				foreach (DataRowView c in drv.CreateChildView(cb.Relation)) list.Add(RowFor(cb, c, row));
				Arrange(child.Rows, cb, list, null);
				row.Children.Add(child);
			}
			return row.Children;
		}

		bool Expandable(UltraGridRow row)
		{
			return row.IsGroupByRow || (DisplayLayout.ViewStyle == ViewStyle.MultiBand && row.Band.ChildBandList.Count > 0);
		}

		/// <summary>Rows and child-band caption lines (the band) in display order; all: also the rows under collapsed rows.</summary>
		internal List<object> Flatten(bool all)
		{
			var list = new List<object>();
			Flatten(EnsureRows(), list, all);
			return list;
		}

		void Flatten(RowsCollection rc, List<object> list, bool all)
		{
			foreach (UltraGridRow r in rc.List)
			{
				if (r.Hidden || r.FilteredOut) continue;
				var g = r as UltraGridGroupByRow;
				if (g != null && Array.TrueForAll(g.Rows.GetAllNonGroupByRows(), x => x.FilteredOut || x.Hidden)) continue;
				list.Add(r);
				if (!all && !r.Expanded) continue;
				if (g != null) Flatten(g.Rows, list, all);
				else if (DisplayLayout.ViewStyle == ViewStyle.MultiBand)
					foreach (UltraGridChildBand cb in ChildrenOf(r))
					{
						if (cb.Rows.Count == 0) continue;
						if (cb.Band.ColHeadersVisible) list.Add(cb.Band);
						Flatten(cb.Rows, list, all);
					}
			}
		}

		internal static int Depth(UltraGridRow r)
		{
			int d = 0;
			for (UltraGridRow p = r.ParentRow; p != null; p = p.ParentRow) d++;
			return d;
		}

		#endregion

		#region display

		internal void LayoutChanged(bool rowsToo)
		{
			if (rowsToo) rowsDirty = true;
			displayDirty = true;
			if (!IsHandleCreated || scheduled || inRefresh) return;
			scheduled = true;
			BeginInvoke((MethodInvoker)delegate { scheduled = false; if (displayDirty && moving == 0) RefreshDisplay(); });
		}

		/// <summary>Invalidated on the grid's own thread: the code changes rows' appearance from its worker threads.</summary>
		internal void Repaint() { if (!IsHandleCreated) return; if (InvokeRequired) BeginInvoke((MethodInvoker)Invalidate); else Invalidate(); }

		internal List<UltraGridColumn> ColumnsOf(UltraGridBand band)
		{
			List<UltraGridColumn> v;
			if (!visible.TryGetValue(band, out v)) visible[band] = v = band.VisibleColumns();
			return v;
		}

		protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); RefreshDisplay(); }
		protected override void OnVisibleChanged(EventArgs e) { base.OnVisibleChanged(e); if (Visible && displayDirty && IsHandleCreated) RefreshDisplay(); }

		void RefreshDisplay()
		{
			if (inRefresh) return;
			inRefresh = true;
			quiet = true;
			try
			{
				displayDirty = false;
				UltraGridRow active = ActiveRow;
				int activeCol = CurrentCellAddress.X;
				List<UltraGridRow> selected = SelectedList();
				if (IsCurrentCellInEditMode) EndEdit();
				visible.Clear();
				List<object> list = Flatten(false);
				UltraGridBand band0 = DisplayLayout.Bands.Count > 0 ? DisplayLayout.Bands[0] : null;
				int n = 0;
				foreach (UltraGridBand b in DisplayLayout.Bands) n = Math.Max(n, ColumnsOf(b).Count);
				base.RowCount = 0;
				display = list;
				if (ColumnCount != n + 1) ColumnCount = n + 1;
				AutoSizeColumnsMode = DisplayLayout.AutoFitColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
				List<UltraGridColumn> cols = band0 == null ? new List<UltraGridColumn>() : ColumnsOf(band0);
				for (int i = 0; i <= n; i++)
				{
					DataGridViewColumn dc = Columns[i];
					UltraGridColumn c = i > 0 && i <= cols.Count ? cols[i - 1] : null;
					dc.SortMode = i == 0 ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Programmatic;
					dc.HeaderText = c == null ? "" : c.Header.Caption;
					int w = i == 0 ? 18 : c == null ? 80 : Math.Max(c.Width, 20);
					if (c != null && c.MaxWidth > 0) w = Math.Min(w, c.MaxWidth);
					if (DisplayLayout.AutoFitColumns) { dc.MinimumWidth = i == 0 ? 18 : 20; dc.FillWeight = w; } else dc.Width = w;
					if (i == 0) dc.Resizable = DataGridViewTriState.False;
					dc.HeaderCell.SortGlyphDirection = c == null || !band0.SortedColumns.Contains(c) ? SortOrder.None
						: c.SortIndicator == SortIndicator.Descending ? SortOrder.Descending : SortOrder.Ascending;
				}
				ColumnHeadersVisible = band0 == null || band0.ColHeadersVisible;
				Appearance ha = DisplayLayout.Override.HeaderAppearance;
				if (ha != null) { EnableHeadersVisualStyles = false; ApplyTo(ha, ColumnHeadersDefaultCellStyle); }
				SelectType st = band0 == null ? SelectType.Default : band0.Resolve(o => o.SelectTypeRow);
				MultiSelect = st == SelectType.Default || st == SelectType.Extended || st == SelectType.ExtendedAutoDrag;
				if (DisplayLayout.Override.MinRowHeight > 0) RowTemplate.Height = Math.Max(RowTemplate.Height, DisplayLayout.Override.MinRowHeight);
				base.RowCount = list.Count;
				ClearSelection();
				foreach (UltraGridRow r in selected) { int i = list.IndexOf(r); if (i >= 0) base.Rows[i].Selected = true; }
				int ai = active == null ? -1 : list.IndexOf(active);
				CurrentCell = ai >= 0 && ColumnCount > 0 ? this[Math.Max(0, Math.Min(activeCol, ColumnCount - 1)), ai] : null;
				lastSelection = SelectedList();
			}
			finally { quiet = false; inRefresh = false; }
			Invalidate();
		}

		int IndexInDisplay(UltraGridRow row)
		{
			if (displayDirty) RefreshDisplay();
			return display.IndexOf(row);
		}

		internal UltraGridCell CellAt(int rowIndex, int colIndex)
		{
			if (rowIndex < 0 || rowIndex >= display.Count || colIndex < 1) return null;
			var row = display[rowIndex] as UltraGridRow;
			if (row == null || row.IsGroupByRow) return null;
			List<UltraGridColumn> v = ColumnsOf(row.Band);
			return colIndex <= v.Count ? row.Cells[v[colIndex - 1]] : null;
		}

		internal void HitTestGrid(Point p, out object row, out object cell)
		{
			HitTestInfo h = HitTest(p.X, p.Y);
			row = h.RowIndex >= 0 && h.RowIndex < display.Count ? display[h.RowIndex] as UltraGridRow : null;
			cell = CellAt(h.RowIndex, h.ColumnIndex);
		}

		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValueNeeded(e);
			if (e.RowIndex < 0 || e.RowIndex >= display.Count) return;
			object item = display[e.RowIndex];
			var band = item as UltraGridBand;
			if (band != null)
			{
				List<UltraGridColumn> v = ColumnsOf(band);
				e.Value = e.ColumnIndex > 0 && e.ColumnIndex <= v.Count ? v[e.ColumnIndex - 1].Header.Caption : "";
				return;
			}
			var row = (UltraGridRow)item;
			if (e.ColumnIndex == 0) { e.Value = Expandable(row) ? (row.Expanded ? "-" : "+") : ""; return; }
			UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
			e.Value = cell == null ? "" : cell == EditingCell && ListItems(cell) == null ? Format(cell.Value, null) : IsCheck(cell) ? "" : TextOf(cell, true);
		}

		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			base.OnCellFormatting(e);
			if (e.RowIndex < 0 || e.RowIndex >= display.Count) return;
			object item = display[e.RowIndex];
			var row = item as UltraGridRow;
			if (row == null || row.IsGroupByRow)
			{
				e.CellStyle.BackColor = SystemColors.Control;
				e.CellStyle.Font = FontOf(e.CellStyle.Font ?? Font, null, true);
				if (row != null) ApplyTo(DisplayLayout.Override.GroupByRowAppearance, e.CellStyle);
				return;
			}
			UltraGridOverride o = DisplayLayout.Override;
			ApplyTo(o.RowAppearance, e.CellStyle);
			if (e.RowIndex % 2 == 1) ApplyTo(o.RowAlternateAppearance, e.CellStyle);
			ApplyTo(row.AppearanceOrNull, e.CellStyle);
			if (e.ColumnIndex == 1) e.CellStyle.Padding = new Padding(Depth(row) * 12, 0, 0, 0);
			UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
			if (cell == null) return;
			ApplyTo(o.CellAppearance, e.CellStyle);
			ApplyTo(cell.Column.CellAppearanceOrNull, e.CellStyle);
			ApplyTo(cell.AppearanceOrNull, e.CellStyle);
			if (cell.Column.CellActivation == Activation.Disabled)
			{
				Appearance a = cell.Column.CellAppearanceOrNull;
				e.CellStyle.BackColor = a != null && !a.BackColorDisabled.IsEmpty ? a.BackColorDisabled : e.CellStyle.BackColor;
				e.CellStyle.ForeColor = a != null && !a.ForeColorDisabled.IsEmpty ? a.ForeColorDisabled : SystemColors.GrayText;
			}
		}

		void ApplyTo(Appearance a, DataGridViewCellStyle s)
		{
			if (a == null) return;
			if (!a.BackColor.IsEmpty && a.BackColor.A == 255) s.BackColor = a.BackColor;
			if (!a.ForeColor.IsEmpty) { s.ForeColor = a.ForeColor; s.SelectionForeColor = a.ForeColor; }
			s.Font = FontOf(s.Font ?? Font, a.FontData, false);
			if (a.TextHAlign == HAlign.Center) s.Alignment = DataGridViewContentAlignment.MiddleCenter;
			else if (a.TextHAlign == HAlign.Right) s.Alignment = DataGridViewContentAlignment.MiddleRight;
		}

		/// <summary>One shared Font per base font and font settings.</summary>
		Font FontOf(Font f, FontData d, bool bold)
		{
			if (d == null && !bold) return f;
			string key = f.Name + f.SizeInPoints + f.Style + bold + (d == null ? "" : d.Bold + "" + d.Italic + d.Underline + d.Strikeout + d.Name + d.SizeInPoints);
			Font r;
			if (!fonts.TryGetValue(key, out r))
			{
				r = d == null ? f : d.Apply(f);
				if (bold && !r.Bold) r = new Font(r, r.Style | FontStyle.Bold);
				fonts[key] = r;
			}
			return r;
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			if (e.Handled || e.RowIndex < 0 || e.RowIndex >= display.Count) return;
			var row = display[e.RowIndex] as UltraGridRow;
			if (row != null && row.IsGroupByRow && e.ColumnIndex >= 1) { e.PaintBackground(e.CellBounds, (e.State & DataGridViewElementStates.Selected) != 0); e.Handled = true; return; }
			UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
			if (cell == null) return;
			Rectangle b = e.CellBounds;
			if (IsCheck(cell))
			{
				e.PaintBackground(b, (e.State & DataGridViewElementStates.Selected) != 0);
				var box = new Rectangle(b.X + (b.Width - 13) / 2, b.Y + (b.Height - 13) / 2, 13, 13);
				ControlPaint.DrawCheckBox(e.Graphics, box, (ToBool(cell.Value) ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
				e.Handled = true;
			}
			else if (cell.Style == ColumnStyle.Button)
			{
				e.PaintBackground(b, false);
				Rectangle r = Rectangle.Inflate(b, -2, -2);
				ControlPaint.DrawButton(e.Graphics, r, ButtonState.Normal);
				TextRenderer.DrawText(e.Graphics, TextOf(cell, true), e.CellStyle.Font ?? Font, r, e.CellStyle.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				e.Handled = true;
			}
		}

		protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
		{
			base.OnRowPostPaint(e);
			var g = e.RowIndex >= 0 && e.RowIndex < display.Count ? display[e.RowIndex] as UltraGridGroupByRow : null;
			if (g == null || ColumnCount < 2) return;
			int left = e.RowBounds.Left + Columns[0].Width - HorizontalScrollingOffset + 4 + 12 * g.Level;
			var r = new Rectangle(left, e.RowBounds.Top, Math.Max(0, e.RowBounds.Right - left), e.RowBounds.Height);
			TextRenderer.DrawText(e.Graphics, g.Description, FontOf(Font, null, true), r, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}

		#endregion

		#region cell text and values

		internal static string Format(object v, string format)
		{
			if (v == null || v is DBNull) return "";
			if (!string.IsNullOrEmpty(format) && v is IFormattable) return ((IFormattable)v).ToString(format, CultureInfo.CurrentCulture);
			return Convert.ToString(v, CultureInfo.CurrentCulture);
		}

		/// <summary>The text a cell shows: its value list or editor item's text, or its value in the column's format.</summary>
		internal string TextOf(UltraGridCell cell, bool masked)
		{
			object v = cell.Value;
			if (cell.ValueList != null) return cell.ValueList.GetText(v);
			ValueListItemsCollection items = EditorItems(cell.Column.EditorControl);
			if (items != null) { int i = items.IndexOfDataValue(v); if (i >= 0) return items[i].DisplayText; }
			if (v == null || v is DBNull) return "";
			string s = Format(v, cell.Column.Format);
			char pc = PasswordChar(cell.Column.EditorControl);
			return masked && pc != '\0' ? new string(pc, s.Length) : s;
		}

		static ValueListItemsCollection EditorItems(Control c)
		{
			var p = c == null ? null : c.GetType().GetProperty("Items", typeof(ValueListItemsCollection));
			return p == null ? null : p.GetValue(c, null) as ValueListItemsCollection;
		}

		static char PasswordChar(Control c)
		{
			var p = c == null ? null : c.GetType().GetProperty("PasswordChar", typeof(char));
			object v = p == null ? null : p.GetValue(c, null);
			return v is char ? (char)v : '\0';
		}

		static ValueListItemsCollection ListItems(UltraGridCell cell)
		{
			return cell.ValueList != null ? cell.ValueList.ValueListItems : EditorItems(cell.Column.EditorControl);
		}

		static Type TypeOf(UltraGridCell cell)
		{
			if (cell.Column.DataType != null) return cell.Column.DataType;
			object v = cell.Value;
			return v == null || v is DBNull ? null : v.GetType();
		}

		static bool IsCheck(UltraGridCell cell)
		{
			return cell.Style == ColumnStyle.CheckBox || (cell.Style == ColumnStyle.Default && TypeOf(cell) == typeof(bool) && ListItems(cell) == null);
		}

		static bool ToBool(object v)
		{
			if (v is bool) return (bool)v;
			string s = Convert.ToString(v);
			return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("y", StringComparison.OrdinalIgnoreCase);
		}

		internal static object ConvertTo(object v, Type t)
		{
			if (v == null || v is DBNull || t == null || t.IsInstanceOfType(v)) return v;
			string s = v as string;
			if (s != null && s.Trim().Length == 0 && t != typeof(string)) return null;
			if (t == typeof(bool) && s != null) return ToBool(s);
			return Convert.ChangeType(v, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.CurrentCulture);
		}

		/// <summary>Stores a cell's value and raises CellChange (user edits) and AfterCellUpdate.</summary>
		internal void SetCellValue(UltraGridCell cell, object value, bool byUser)
		{
			cell.Store(value);
			// CellChange is raised once here, when a value is committed by a push, a list pick or
			// a check click. The library raises CellChange while the user is still changing the
			// cell in edit mode, before the value is committed.
			if (byUser && CellChange != null) CellChange(this, new CellEventArgs(cell));
			if (AfterCellUpdate != null) AfterCellUpdate(this, new CellEventArgs(cell));
			Repaint();
		}

		#endregion

		#region user actions

		bool CanEdit(UltraGridCell cell)
		{
			return cell.Column.CellActivation == Activation.AllowEdit
				&& cell.Row.Band.Resolve(o => o.AllowUpdate) != DefaultableBoolean.False;
		}

		bool TryEnter(UltraGridCell cell)
		{
			if (!CanEdit(cell)) return false;
			var a = new CancelEventArgs();
			if (BeforeEnterEditMode != null) BeforeEnterEditMode(this, a);
			if (a.Cancel) return false;
			cell.KeepOriginal();
			return true;
		}

		protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseClick(e);
			if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.RowIndex >= display.Count || quiet) return;
			object item = display[e.RowIndex];
			var band = item as UltraGridBand;
			if (band != null) { if (e.ColumnIndex > 0 && e.ColumnIndex <= ColumnsOf(band).Count) SortBy(band, ColumnsOf(band)[e.ColumnIndex - 1]); return; }
			var row = (UltraGridRow)item;
			if (e.ColumnIndex == 0 || row.IsGroupByRow) { if (Expandable(row)) row.Expanded = !row.Expanded; return; }
			UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
			if (cell == null) return;
			if (cell.Style == ColumnStyle.Button) { if (ClickCellButton != null) ClickCellButton(this, new CellEventArgs(cell)); return; }
			ValueListItemsCollection items = ListItems(cell);
			if (items != null && cell.Style != ColumnStyle.Edit) { if (TryEnter(cell)) ShowList(cell, items, e.RowIndex, e.ColumnIndex); return; }
			CellClickAction click = row.Band.Resolve(o => o.CellClickAction);
			if (click == CellClickAction.RowSelect || click == CellClickAction.CellSelect) return;
			if (IsCheck(cell))
			{
				if (!TryEnter(cell)) return;
				SetCellValue(cell, !ToBool(cell.Value), true);
				if (AfterExitEditMode != null) AfterExitEditMode(this, EventArgs.Empty);
			}
			else if (CanEdit(cell)) BeginEdit(true);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			UltraGridCell cell = ActiveCell;
			if (!e.Handled && e.KeyCode == Keys.F2 && cell != null && !IsCheck(cell) && ListItems(cell) == null && CanEdit(cell)) BeginEdit(true);
		}

		void ShowList(UltraGridCell cell, ValueListItemsCollection items, int rowIndex, int colIndex)
		{
			var menu = new ContextMenuStrip();
			foreach (ValueListItem it in items)
			{
				ValueListItem item = it;
				menu.Items.Add(it.DisplayText, null, delegate
				{
					if (cell == EditingCell) EditingControl.Text = item.DisplayText; // the open editor shows the pick, not what it began with
					SetCellValue(cell, item.DataValue, true);
					if (AfterCellListCloseUp != null) AfterCellListCloseUp(this, new CellEventArgs(cell));
					if (AfterExitEditMode != null) AfterExitEditMode(this, EventArgs.Empty);
				});
			}
			Rectangle r = GetCellDisplayRectangle(colIndex, rowIndex, false);
			menu.Show(this, new Point(r.Left, r.Bottom));
		}

		void SortBy(UltraGridBand band, UltraGridColumn col)
		{
			if (band.Resolve(o => o.HeaderClickAction) == HeaderClickAction.Select) return;
			SortIndicator s = col.SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
			bool multi = band.Resolve(o => o.HeaderClickAction) == HeaderClickAction.SortMulti && (ModifierKeys & Keys.Control) != 0;
			if (!multi) foreach (UltraGridColumn c in band.SortedColumns.ToArray()) if (c != col && !c.IsGroupByColumn) band.SortedColumns.Remove(c);
			col.SortIndicator = s;
			if (AfterSortChange != null) AfterSortChange(this, new BandEventArgs(band));
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			if (e.Button != MouseButtons.Left || e.ColumnIndex < 1 || DisplayLayout.Bands.Count == 0) return;
			UltraGridBand band = DisplayLayout.Bands[0];
			List<UltraGridColumn> v = ColumnsOf(band);
			if (e.ColumnIndex <= v.Count) SortBy(band, v[e.ColumnIndex - 1]);
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
			// a check cell and a list cell that takes no typing (neither Edit nor DropDown) are edited by their click alone
			if (cell == null || IsCheck(cell) || (ListItems(cell) != null && cell.Style != ColumnStyle.Edit && cell.Style != ColumnStyle.DropDown) || !TryEnter(cell)) { e.Cancel = true; return; }
			EditingCell = cell;
			base.OnCellBeginEdit(e);
		}

		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			base.OnEditingControlShowing(e);
			var tb = e.Control as TextBox;
			if (tb != null && EditingCell != null) tb.PasswordChar = PasswordChar(EditingCell.Column.EditorControl);
		}

		protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValuePushed(e);
			UltraGridCell cell = EditingCell ?? CellAt(e.RowIndex, e.ColumnIndex);
			if (cell == null) return;
			object v = e.Value;
			ValueListItemsCollection items = ListItems(cell);
			if (v is string && items != null)
				foreach (ValueListItem it in items) if (string.Equals(it.DisplayText, (string)v, StringComparison.CurrentCultureIgnoreCase)) { v = it.DataValue; break; }
			try { v = ConvertTo(v, TypeOf(cell)); }
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { return; }
			if (!Equals(v, cell.Value)) SetCellValue(cell, v, true);
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			base.OnCellEndEdit(e);
			if (EditingCell == null) return;
			EditingCell = null;
			if (AfterExitEditMode != null) AfterExitEditMode(this, EventArgs.Empty);
		}

		#endregion

		#region selection

		List<UltraGridRow> SelectedList()
		{
			var idx = new List<int>();
			foreach (DataGridViewRow r in SelectedRows) if (r.Index >= 0 && r.Index < display.Count && display[r.Index] is UltraGridRow) idx.Add(r.Index);
			idx.Sort();
			return idx.ConvertAll(i => (UltraGridRow)display[i]);
		}

		internal bool IsSelected(UltraGridRow row) { return SelectedList().Contains(row); }

		internal void Select(UltraGridRow row, bool on)
		{
			int i = IndexInDisplay(row);
			if (i >= 0) base.Rows[i].Selected = on;
		}

		/// <summary>
		/// This stub raises BeforeSelectChange after the DataGridView has already changed the
		/// selection, and restores lastSelection if it is cancelled. The library raises
		/// BeforeSelectChange before the selection changes.
		/// </summary>
		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			if (quiet) return;
			List<UltraGridRow> now = SelectedList();
			if (BeforeSelectChange != null && now.Count > 0 && !(now.Count == lastSelection.Count && now.TrueForAll(lastSelection.Contains)))
			{
				var a = new BeforeSelectChangeEventArgs(new Selected(now));
				BeforeSelectChange(this, a);
				if (a.Cancel)
				{
					quiet = true;
					try { ClearSelection(); foreach (UltraGridRow r in lastSelection) Select(r, true); }
					finally { quiet = false; }
					return;
				}
			}
			lastSelection = now;
		}

		#endregion
	}
}
