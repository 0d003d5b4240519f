// Stand-in for the Infragistics UltraWinGrid rows and cells: data rows, group-by rows, child bands, cells and the row collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
	public class RowsCollection : IEnumerable
	{
		internal readonly List<UltraGridRow> List = new List<UltraGridRow>();
		public int Count { get { return List.Count; } }
		public UltraGridRow this[int index] { get { return List[index]; } }
		/// <summary>The data rows of this level, also those inside group-by rows.</summary>
		public UltraGridRow[] GetAllNonGroupByRows()
		{
			var all = new List<UltraGridRow>();
			foreach (UltraGridRow r in List)
				if (r is UltraGridGroupByRow) all.AddRange(((UltraGridGroupByRow)r).Rows.GetAllNonGroupByRows()); else all.Add(r);
			return all.ToArray();
		}
		public void ExpandAll(bool recursive) { foreach (UltraGridRow r in List) if (recursive) r.ExpandAll(); else r.Expanded = true; }
		public void CollapseAll(bool recursive) { foreach (UltraGridRow r in List) if (recursive) r.CollapseAll(); else r.Expanded = false; }
		public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
	}

	public class UltraGridRow
	{
		internal readonly UltraGrid Grid;
		internal object Data;
		internal int Generation = -1;
		internal List<UltraGridChildBand> Children;
		internal bool FilteredOut;
		internal UltraGridRow(UltraGrid grid, UltraGridBand band, object data) { Grid = grid; Band = band; Data = data; Cells = new CellsCollection(this); }
		public UltraGridBand Band { get; internal set; }
		public UltraGridRow ParentRow { get; internal set; }
		internal RowsCollection Owner;
		public int Index { get { return Owner == null ? -1 : Owner.List.IndexOf(this); } }
		/// <summary>The bound item: a DataRowView or an UltraDataRow.</summary>
		public object ListObject { get { return Data; } }
		public CellsCollection Cells { get; private set; }
		public virtual bool IsGroupByRow { get { return false; } }
		Appearance appearance;
		public Appearance Appearance { get { if (appearance == null) { appearance = new Appearance(); Grid.Repaint(); } return appearance; } set { appearance = value; Grid.Repaint(); } }
		internal Appearance AppearanceOrNull { get { return appearance; } }
		bool expanded, hidden;
		public bool Expanded { get { return expanded; } set { if (expanded != value) { expanded = value; Grid.LayoutChanged(false); } } }
		internal void ExpandQuietly() { expanded = true; }
		public bool Hidden { get { return hidden; } set { hidden = value; Grid.LayoutChanged(false); } }
		public bool Selected { get { return Grid.IsSelected(this); } set { Grid.Select(this, value); } }
		public ChildBandsCollection ChildBands { get { return new ChildBandsCollection(Grid.ChildrenOf(this)); } }
		public void ExpandAll()
		{
			Expanded = true;
			if (IsGroupByRow) ((UltraGridGroupByRow)this).Rows.ExpandAll(true);
			foreach (UltraGridChildBand cb in Grid.ChildrenOf(this)) cb.Rows.ExpandAll(true);
		}
		public void CollapseAll()
		{
			Expanded = false;
			if (IsGroupByRow) ((UltraGridGroupByRow)this).Rows.CollapseAll(true);
			foreach (UltraGridChildBand cb in Grid.ChildrenOf(this)) cb.Rows.CollapseAll(true);
		}
		public void Activate() { Grid.ActiveRow = this; }
		/// <summary>Commits a pending cell edit.</summary>
		public bool Update() { return Grid.EndEdit(); }
		/// <summary>
		/// This stub ignores displayPrompt, deletes without asking and always returns true. The
		/// library's UltraGridRow.Delete(true) asks the user to confirm first and returns false
		/// when the delete does not happen.
		/// </summary>
		public bool Delete(bool displayPrompt)
		{
			if (Data is DataRowView) ((DataRowView)Data).Row.Delete();
			else if (Data is UltraDataRow) ((UltraDataRow)Data).Remove();
			Grid.LayoutChanged(true);
			return true;
		}

		internal object GetValue(UltraGridColumn column)
		{
			var drv = Data as DataRowView;
			if (drv != null)
			{
				DataRow r = drv.Row;
				if (r.RowState == DataRowState.Deleted || r.RowState == DataRowState.Detached || !r.Table.Columns.Contains(column.Key)) return DBNull.Value;
				return r[column.Key];
			}
			var ur = Data as UltraDataRow;
			return ur != null ? ur[column.Key] : null;
		}
		internal void SetValue(UltraGridColumn column, object value)
		{
			var drv = Data as DataRowView;
			if (drv != null)
			{
				DataColumn dc = drv.Row.Table.Columns[column.Key];
				drv.Row[dc] = UltraGrid.ConvertTo(value, dc.DataType) ?? DBNull.Value;
			}
			else if (Data is UltraDataRow) ((UltraDataRow)Data)[column.Key] = value;
		}
	}

	/// <summary>A row that groups the rows having one value in a group-by column.</summary>
	public class UltraGridGroupByRow : UltraGridRow
	{
		internal UltraGridGroupByRow(UltraGrid grid, UltraGridBand band, UltraGridColumn column, object value) : base(grid, band, null)
		{
			Column = column; Value = value; Rows = new RowsCollection();
		}
		public UltraGridColumn Column { get; private set; }
		public object Value { get; private set; }
		public RowsCollection Rows { get; private set; }
		public override bool IsGroupByRow { get { return true; } }
		internal int Level;
		internal string Path;
		string description;
		public string Description { get { return description; } set { description = value; Grid.Repaint(); } }
		internal void InitDescription(string mask)
		{
			string v = Value == null || Value is DBNull ? "" : UltraGrid.Format(Value, Column.Format);
			if (Column.ValueList != null) v = Column.ValueList.GetText(Value);
			int n = Rows.GetAllNonGroupByRows().Length;
			description = (mask ?? "[caption] : [value] ([count] [items])").Replace("[caption]", Column.Header.Caption).Replace("[value]", v)
				.Replace("[count]", n.ToString()).Replace("[items]", n == 1 ? "item" : "items");
		}
	}

	public class UltraGridChildBand
	{
		internal UltraGridChildBand(UltraGridBand band) { Band = band; Rows = new RowsCollection(); }
		public UltraGridBand Band { get; private set; }
		public RowsCollection Rows { get; private set; }
	}

	public class ChildBandsCollection : IEnumerable
	{
		readonly List<UltraGridChildBand> list;
		internal ChildBandsCollection(List<UltraGridChildBand> list) { this.list = list; }
		public int Count { get { return list.Count; } }
		public UltraGridChildBand this[int index] { get { return list[index]; } }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class CellsCollection : IEnumerable
	{
		readonly UltraGridRow row;
		readonly Dictionary<UltraGridColumn, UltraGridCell> cells = new Dictionary<UltraGridColumn, UltraGridCell>();
		internal CellsCollection(UltraGridRow row) { this.row = row; }
		public int Count { get { return row.IsGroupByRow ? 0 : row.Band.Columns.Count; } }
		public UltraGridCell this[int index] { get { return this[row.Band.Columns[index]]; } }
		public UltraGridCell this[string key] { get { return this[row.Band.Columns[key]]; } }
		public UltraGridCell this[UltraGridColumn column]
		{
			get
			{
				UltraGridCell c;
				if (!cells.TryGetValue(column, out c)) cells[column] = c = new UltraGridCell(row, column);
				return c;
			}
		}
		public bool HasCell(string key) { int i = row.Band.Columns.IndexOf(key); return i >= 0 && cells.ContainsKey(row.Band.Columns[i]); }
		public bool HasCell(UltraGridColumn column) { return cells.ContainsKey(column); }
		public IEnumerator GetEnumerator() { foreach (UltraGridColumn c in row.Band.Columns) yield return this[c]; }
	}

	public class UltraGridCell
	{
		internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
		{
			Row = row; Column = column;
			if (column.DataType != null && column.DataType.IsValueType && !column.Bound) unbound = Activator.CreateInstance(column.DataType);
		}
		public UltraGridRow Row { get; private set; }
		public UltraGridColumn Column { get; private set; }
		object unbound, original;
		bool hasOriginal;
		public object Value
		{
			get { return Column.Bound ? Row.GetValue(Column) : unbound; }
			set { Row.Grid.SetCellValue(this, value, false); }
		}
		internal void Store(object value)
		{
			if (Column.Bound) Row.SetValue(Column, value); else unbound = UltraGrid.ConvertTo(value, Column.DataType);
		}
		/// <summary>The value before the current edit started.</summary>
		public object OriginalValue { get { return hasOriginal ? original : Value; } }
		internal void KeepOriginal() { original = Value; hasOriginal = true; }
		public string Text { get { return Row.Grid.TextOf(this, false); } }
		ColumnStyle? style;
		public ColumnStyle Style { get { return style ?? Column.Style; } set { style = value; Row.Grid.Repaint(); } }
		ValueList valueList;
		bool valueListSet;
		public ValueList ValueList { get { return valueListSet ? valueList : Column.ValueList; } set { valueList = value; valueListSet = true; Row.Grid.Repaint(); } }
		Appearance appearance;
		public Appearance Appearance { get { if (appearance == null) { appearance = new Appearance(); Row.Grid.Repaint(); } return appearance; } set { appearance = value; Row.Grid.Repaint(); } }
		internal Appearance AppearanceOrNull { get { return appearance; } }
		public bool Selected { get { return Row.Selected; } set { Row.Selected = value; } }
		public bool IsInEditMode { get { return Row.Grid.EditingCell == this && Row.Grid.IsCurrentCellInEditMode; } }
		public void Activate() { Row.Grid.ActiveCell = this; }
	}

	/// <summary>The grid's selection.</summary>
	public class Selected
	{
		internal Selected(List<UltraGridRow> rows) { Rows = new SelectedRowsCollection(rows); }
		public SelectedRowsCollection Rows { get; private set; }
	}

	public class SelectedRowsCollection : IEnumerable
	{
		readonly List<UltraGridRow> list;
		internal SelectedRowsCollection(List<UltraGridRow> list) { this.list = list; }
		public int Count { get { return list.Count; } }
		public UltraGridRow this[int index] { get { return list[index]; } }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}
}
