// Stand-in for the Infragistics UltraWinGrid layout objects: DisplayLayout, overrides, bands, columns, headers, sorted columns and column filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
	public class UltraGridLayout
	{
		internal readonly UltraGrid Grid;
		internal UltraGridLayout(UltraGrid grid) { Grid = grid; Bands = new BandsCollection(this); }
		public BandsCollection Bands { get; private set; }
		/// <summary>Designer code adds its bands here; they are matched to the data's bands on binding.</summary>
		public BandsSerializer BandsSerializer { get { return new BandsSerializer(this); } }
		public UltraGridOverride Override { get; } = new UltraGridOverride();
		public ValueListsCollection ValueLists { get; } = new ValueListsCollection();
		public GroupByBox GroupByBox { get; } = new GroupByBox();
		public Appearance Appearance { get; set; } = new Appearance();
		public UIElementBorderStyle BorderStyle { get; set; }
		public bool AutoFitColumns;
		public int InterBandSpacing, MaxRowScrollRegions, MaxColScrollRegions;
		public Color RowConnectorColor;
		public RowConnectorStyle RowConnectorStyle;
		public Scrollbars Scrollbars;
		public ScrollBounds ScrollBounds;
		public ScrollStyle ScrollStyle;
		public ViewStyleBand ViewStyleBand;
		ViewStyle viewStyle = ViewStyle.MultiBand;
		public ViewStyle ViewStyle { get { return viewStyle; } set { viewStyle = value; Changed(); } }
		/// <summary>The grid's area: ElementFromPoint answers the row and cell under a point.</summary>
		public UIElement UIElement { get { return new GridElement(Grid); } }
		public void ResetGroupByBox() { foreach (UltraGridBand b in Bands) b.ClearGroupByColumns(); }
		public void ClearGroupByColumns() { ResetGroupByBox(); }
		internal void Changed() { if (Grid != null) Grid.LayoutChanged(true); }

		class GridElement : UIElement
		{
			readonly UltraGrid grid;
			public GridElement(UltraGrid grid) { this.grid = grid; }
			public override UIElement ElementFromPoint(Point point)
			{
				object row, cell;
				grid.HitTestGrid(point, out row, out cell);
				return new UIElement(row, cell);
			}
		}
	}

	public class BandsSerializer
	{
		readonly UltraGridLayout layout;
		internal BandsSerializer(UltraGridLayout layout) { this.layout = layout; }
		/// <summary>A designed band takes the place of the band bound with its key (the first band for a root band); the data is bound again.</summary>
		public void Add(UltraGridBand band)
		{
			int i = layout.Bands.IndexOf(band.Key);
			if (i < 0 && band.ParentIndex < 0 && layout.Bands.Count > 0) i = 0;
			layout.Bands.Put(band, i);
			if (layout.Grid != null && layout.Grid.DataSource != null) layout.Grid.DataSource = layout.Grid.DataSource;
		}
	}

	public class GroupByBox
	{
		/// <summary>
		/// Hidden by default in this stub, while the library's grid shows the group-by box unless
		/// Hidden is set to true.
		/// </summary>
		public bool Hidden = true;
		public GroupByBoxStyle Style;
		public UIElementBorderStyle BorderStyle;
		public Appearance Appearance { get; set; } = new Appearance();
		public Appearance BandLabelAppearance { get; set; } = new Appearance();
		public Appearance PromptAppearance { get; set; } = new Appearance();
	}

	/// <summary>Behaviour and appearance defaults of the layout or of a band; a band's set values win.</summary>
	public class UltraGridOverride
	{
		public DefaultableBoolean AllowDelete, AllowUpdate, AllowGroupBy, AllowRowFiltering, GroupByColumnsHidden, RowSelectors;
		public AllowAddNew AllowAddNew;
		public AllowColSwapping AllowColSwapping;
		public CellClickAction CellClickAction;
		public CellDisplayStyle CellDisplayStyle;
		public HeaderClickAction HeaderClickAction;
		public ShowExpansionIndicator ExpansionIndicator;
		public RowSizing RowSizing;
		public RowFilterMode RowFilterMode;
		public SelectType SelectTypeCell, SelectTypeCol, SelectTypeRow;
		public UIElementBorderStyle BorderStyleCell, BorderStyleRow;
		public int MinRowHeight, CellPadding;
		public string GroupByRowDescriptionMask;
		public Appearance ActiveCellAppearance, ActiveRowAppearance, CardAreaAppearance, CellAppearance, GroupByRowAppearance,
			HeaderAppearance, RowAlternateAppearance, RowAppearance, RowSelectorAppearance, SelectedCellAppearance,
			SelectedRowAppearance, TemplateAddRowAppearance;
	}

	public class BandsCollection : KeyedList<UltraGridBand>
	{
		internal BandsCollection(UltraGridLayout layout) { Layout = layout; }
		public UltraGridLayout Layout { get; private set; }
		internal void Set(List<UltraGridBand> bands) { items.Clear(); foreach (UltraGridBand b in bands) Put(b, -1); }
		internal void Put(UltraGridBand band, int index) { band.Layout = Layout; if (index < 0) items.Add(band); else items[index] = band; }
		protected override string KeyOf(UltraGridBand b) { return b.Key; }
	}

	public class UltraGridBand
	{
		public UltraGridBand(string key, int parentIndex) { Key = key; ParentIndex = parentIndex; Columns = new ColumnsCollection(this); SortedColumns = new SortedColumnsCollection(this); ColumnFilters = new ColumnFiltersCollection(this); }
		public string Key { get; internal set; }
		internal int ParentIndex;
		internal UltraGridLayout Layout;
		internal UltraGridBand Parent;
		internal DataRelation Relation;
		internal readonly List<UltraGridBand> ChildBandList = new List<UltraGridBand>();
		public int Index { get { return Layout == null ? 0 : Layout.Bands.IndexOf(this); } }
		public UltraGridBand ParentBand { get { return Parent; } }
		public ColumnsCollection Columns { get; private set; }
		public SortedColumnsCollection SortedColumns { get; private set; }
		public ColumnFiltersCollection ColumnFilters { get; private set; }
		public UltraGridOverride Override { get; } = new UltraGridOverride();
		bool colHeadersVisible = true;
		public bool ColHeadersVisible { get { return colHeadersVisible; } set { colHeadersVisible = value; Changed(false); } }
		public string ScrollTipField;
		public bool UseRowLayout;
		public void ClearGroupByColumns()
		{
			foreach (UltraGridColumn c in SortedColumns.ToArray()) if (c.IsGroupByColumn) SortedColumns.Remove(c);
		}
		internal void Changed(bool rows) { if (Layout != null && Layout.Grid != null) Layout.Grid.LayoutChanged(rows); }

		/// <summary>Columns shown, in their visible order.</summary>
		internal List<UltraGridColumn> VisibleColumns()
		{
			bool hideGroup = Resolve(o => o.GroupByColumnsHidden) == DefaultableBoolean.True;
			var list = new List<UltraGridColumn>();
			foreach (UltraGridColumn c in Columns)
				if (!c.Hidden && !c.IsChapter && !(hideGroup && c.IsGroupByColumn)) list.Add(c);
			list.Sort((a, b) => a.Header.VisiblePosition != b.Header.VisiblePosition ? a.Header.VisiblePosition.CompareTo(b.Header.VisiblePosition) : a.Index.CompareTo(b.Index));
			return list;
		}
		internal T Resolve<T>(Func<UltraGridOverride, T> get)
		{
			T v = get(Override);
			if (!EqualityComparer<T>.Default.Equals(v, default(T)) || Layout == null) return v;
			return get(Layout.Override);
		}
	}

	public class ColumnsCollection : KeyedList<UltraGridColumn>
	{
		readonly UltraGridBand band;
		internal ColumnsCollection(UltraGridBand band) { this.band = band; }
		public override void Add(UltraGridColumn column)
		{
			column.Band = band;
			base.Add(column);
			if (column.SortIndicator == SortIndicator.Ascending || column.SortIndicator == SortIndicator.Descending) band.SortedColumns.Put(column);
		}
		public void AddRange(object[] columns) { foreach (object c in columns) Add((UltraGridColumn)c); }
		public override void Remove(UltraGridColumn column) { band.SortedColumns.Remove(column); base.Remove(column); }
		/// <summary>Puts a column at an index (bound columns take the data's order, as Infragistics binds them).</summary>
		internal void MoveTo(UltraGridColumn column, int index) { items.Remove(column); items.Insert(index, column); }
		protected override string KeyOf(UltraGridColumn c) { return c.Key; }
	}

	public class UltraGridColumn
	{
		public UltraGridColumn(string key) : this(key, -1) { }
		public UltraGridColumn(string key, int index) { Key = key; Header = new ColumnHeader(this); }
		public UltraGridColumn(string key, int index, object valueList, int sortedPosition, SortIndicator sortIndicator, bool hidden) : this(key, index)
		{
			sort = sortIndicator; this.hidden = hidden;
		}
		public string Key { get; private set; }
		public UltraGridBand Band { get; internal set; }
		public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
		public ColumnHeader Header { get; private set; }
		internal bool Bound, IsChapter;
		bool hidden;
		public bool Hidden { get { return hidden; } set { hidden = value; Changed(false); } }
		public int Width = 100, MaxWidth, MinWidth;
		public string Format;
		public Type DataType;
		public DefaultableBoolean HiddenWhenGroupBy, AllowGroupBy;
		ColumnStyle style;
		public ColumnStyle Style { get { return style; } set { style = value; Changed(false); } }
		public Activation CellActivation { get; set; }
		Appearance cellAppearance;
		public Appearance CellAppearance { get { return cellAppearance ?? (cellAppearance = new Appearance()); } set { cellAppearance = value; } }
		internal Appearance CellAppearanceOrNull { get { return cellAppearance; } }
		ValueList valueList;
		public ValueList ValueList { get { return valueList; } set { valueList = value; Changed(false); } }
		public Control EditorControl { get; set; }
		public EmbeddableEditor Editor { get { return new EmbeddableEditor(this); } }
		public RowLayoutColumnInfo RowLayoutColumnInfo { get; } = new RowLayoutColumnInfo();
		SortIndicator sort;
		public SortIndicator SortIndicator
		{
			get { return sort; }
			set
			{
				sort = value;
				if (Band == null) return;
				if (value == SortIndicator.Ascending || value == SortIndicator.Descending) Band.SortedColumns.Put(this);
				else if (!IsGroupByColumn) Band.SortedColumns.Remove(this);
				Band.Changed(true);
			}
		}
		internal void SetSort(SortIndicator s) { sort = s; }
		internal bool groupBy;
		public bool IsGroupByColumn { get { return groupBy && Band != null && Band.SortedColumns.Contains(this); } }
		void Changed(bool rows) { if (Band != null) Band.Changed(rows); }
	}

	public class ColumnHeader
	{
		readonly UltraGridColumn column;
		internal ColumnHeader(UltraGridColumn column) { this.column = column; }
		string caption;
		public string Caption { get { return caption ?? column.Key; } set { caption = value; if (column.Band != null) column.Band.Changed(false); } }
		public int VisiblePosition = int.MaxValue;
		public Appearance Appearance { get; set; } = new Appearance();
		public UltraGridColumn Column { get { return column; } }
	}

	/// <summary>Where a column sits in a row layout: kept, not used for drawing.</summary>
	public class RowLayoutColumnInfo
	{
		public int OriginX, OriginY, SpanX, SpanY;
		public Size PreferredCellSize;
	}

	/// <summary>The column's cell editor: ends the grid's edit mode.</summary>
	public class EmbeddableEditor
	{
		readonly UltraGridColumn column;
		internal EmbeddableEditor(UltraGridColumn column) { this.column = column; }
		public bool ExitEditMode(bool cancel, bool force)
		{
			UltraGrid g = column.Band != null && column.Band.Layout != null ? column.Band.Layout.Grid : null;
			if (g == null || !g.IsCurrentCellInEditMode) return false;
			return cancel ? g.CancelEdit() : g.EndEdit();
		}
	}

	public class SortedColumnsCollection : IEnumerable
	{
		readonly UltraGridBand band;
		readonly List<UltraGridColumn> list = new List<UltraGridColumn>();
		internal SortedColumnsCollection(UltraGridBand band) { this.band = band; }
		public int Count { get { return list.Count; } }
		public UltraGridColumn this[int index] { get { return list[index]; } }
		public bool Contains(UltraGridColumn c) { return list.Contains(c); }
		internal UltraGridColumn[] ToArray() { return list.ToArray(); }
		/// <summary>Sorts (and with groupBy groups) the band by the column; group-by columns come first.</summary>
		public UltraGridColumn Add(string key, bool descending, bool groupBy)
		{
			UltraGridColumn c = band.Columns[key];
			c.groupBy = groupBy;
			list.Remove(c);
			if (groupBy) list.Insert(list.FindAll(x => x.groupBy).Count, c); else list.Add(c);
			SetSort(c, descending ? SortIndicator.Descending : SortIndicator.Ascending);
			band.Changed(true);
			return c;
		}
		internal void Put(UltraGridColumn c) { if (!list.Contains(c)) list.Add(c); }
		public void Remove(UltraGridColumn c)
		{
			if (!list.Remove(c)) return;
			c.groupBy = false;
			SetSort(c, SortIndicator.None);
			band.Changed(true);
		}
		public void Clear()
		{
			foreach (UltraGridColumn c in list) { c.groupBy = false; SetSort(c, SortIndicator.None); }
			list.Clear();
			band.Changed(true);
		}
		static void SetSort(UltraGridColumn c, SortIndicator s) { c.SetSort(s); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }

		/// <summary>Compares two rows by the sort columns (nulls first).</summary>
		internal int Compare(UltraGridRow a, UltraGridRow b)
		{
			foreach (UltraGridColumn c in list)
			{
				int r = CompareValues(a.Cells[c].Value, b.Cells[c].Value);
				if (r != 0) return c.SortIndicator == SortIndicator.Descending ? -r : r;
			}
			return 0;
		}
		internal static int CompareValues(object x, object y)
		{
			bool nx = x == null || x is DBNull, ny = y == null || y is DBNull;
			if (nx || ny) return nx == ny ? 0 : nx ? -1 : 1;
			if (x.GetType() == y.GetType() && x is IComparable) return ((IComparable)x).CompareTo(y);
			if (x is IConvertible && y is IConvertible && !(x is string) && !(y is string))
				try { return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y)); } catch (Exception) { }
			return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
		}
	}

	public class ColumnFiltersCollection : IEnumerable
	{
		readonly UltraGridBand band;
		readonly Dictionary<UltraGridColumn, ColumnFilter> filters = new Dictionary<UltraGridColumn, ColumnFilter>();
		internal ColumnFiltersCollection(UltraGridBand band) { this.band = band; }
		public int Count { get { return band.Columns.Count; } }
		public ColumnFilter this[int index] { get { return this[band.Columns[index]]; } }
		public ColumnFilter this[string key] { get { return this[band.Columns[key]]; } }
		public ColumnFilter this[UltraGridColumn column]
		{
			get
			{
				ColumnFilter f;
				if (!filters.TryGetValue(column, out f)) filters[column] = f = new ColumnFilter(column);
				return f;
			}
		}
		public void ClearAllFilters() { foreach (ColumnFilter f in filters.Values) f.FilterConditions.Clear(); }
		public IEnumerator GetEnumerator() { foreach (UltraGridColumn c in band.Columns) yield return this[c]; }
		/// <summary>True when the row passes every column's conditions.</summary>
		internal bool Pass(UltraGridRow row)
		{
			foreach (ColumnFilter f in filters.Values)
				if (!f.FilterConditions.Pass(row.Cells[f.Column])) return false;
			return true;
		}
	}

	public class ColumnFilter
	{
		internal ColumnFilter(UltraGridColumn column) { Column = column; FilterConditions = new FilterConditionsCollection(column); }
		public UltraGridColumn Column { get; private set; }
		public FilterConditionsCollection FilterConditions { get; private set; }
	}

	public class FilterCondition
	{
		public FilterCondition(FilterComparisionOperator op, object value) { ComparisionOperator = op; CompareValue = value; }
		public FilterComparisionOperator ComparisionOperator;
		public object CompareValue;
		internal bool Match(UltraGridCell cell)
		{
			string text = cell.Text, v = Convert.ToString(CompareValue);
			if (ComparisionOperator == FilterComparisionOperator.Contains) return text.IndexOf(v, StringComparison.CurrentCultureIgnoreCase) >= 0;
			return Equals(cell.Value, CompareValue) || string.Equals(text, v, StringComparison.CurrentCultureIgnoreCase)
				|| string.Equals(Convert.ToString(cell.Value), v, StringComparison.CurrentCultureIgnoreCase);
		}
	}

	/// <summary>Conditions on one column; a row passes when any matches (none set: all pass).</summary>
	public class FilterConditionsCollection : IEnumerable
	{
		readonly UltraGridColumn column;
		readonly List<FilterCondition> list = new List<FilterCondition>();
		internal FilterConditionsCollection(UltraGridColumn column) { this.column = column; }
		public int Count { get { return list.Count; } }
		public FilterCondition Add(FilterComparisionOperator op, object value)
		{
			var c = new FilterCondition(op, value);
			list.Add(c);
			column.Band.Changed(true);
			return c;
		}
		public void Clear() { list.Clear(); column.Band.Changed(true); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
		internal bool Pass(UltraGridCell cell)
		{
			if (list.Count == 0) return true;
			// Conditions are always joined by OR in this stub; the library's ColumnFilter instead
			// joins them according to its LogicalOperator property, which this stub lacks.
			foreach (FilterCondition c in list) if (c.Match(cell)) return true;
			return false;
		}
	}
}
