// Stand-in for the Infragistics UltraDataSource: an in-memory list of rows with keyed columns that an UltraGrid binds to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
	public class UltraDataSource : Component, ISupportInitialize
	{
		public UltraDataSource() { Band = new UltraDataBand(); Rows = new UltraDataRowsCollection(this); }
		public UltraDataBand Band { get; private set; }
		public UltraDataRowsCollection Rows { get; private set; }
		/// <summary>Raised with EventArgs.Empty when a value changes, with other args when rows are added or removed.</summary>
		internal event EventHandler Changed;
		internal void OnChanged(bool rows) { if (Changed != null) Changed(this, rows ? new EventArgs() : EventArgs.Empty); }
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class UltraDataBand
	{
		public string Key = "Band 0";
		public UltraDataColumnsCollection Columns { get; } = new UltraDataColumnsCollection();
	}

	public class UltraDataColumnsCollection : KeyedList<UltraDataColumn>
	{
		public void AddRange(object[] columns) { foreach (object c in columns) Add((UltraDataColumn)c); }
		protected override string KeyOf(UltraDataColumn c) { return c.Key; }
	}

	public class UltraDataColumn
	{
		public UltraDataColumn(string key) { Key = key; }
		public string Key { get; private set; }
		public Type DataType = typeof(string);
		public DefaultableBoolean AllowDBNull;
	}

	public class UltraDataRowsCollection : IEnumerable
	{
		readonly UltraDataSource source;
		readonly List<UltraDataRow> list = new List<UltraDataRow>();
		internal UltraDataRowsCollection(UltraDataSource source) { this.source = source; }
		public int Count { get { return list.Count; } }
		public UltraDataRow this[int index] { get { return list[index]; } }
		public UltraDataRow Add()
		{
			var r = new UltraDataRow(source);
			list.Add(r);
			source.OnChanged(true);
			return r;
		}
		public void Remove(UltraDataRow row) { if (list.Remove(row)) source.OnChanged(true); }
		public void Clear() { list.Clear(); source.OnChanged(true); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class UltraDataRow
	{
		readonly UltraDataSource source;
		readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		internal UltraDataRow(UltraDataSource source) { this.source = source; }
		public object Tag;
		public object this[string key]
		{
			get { object v; return values.TryGetValue(key, out v) ? v : null; }
			set { values[key] = value; source.OnChanged(false); }
		}
		internal void Remove() { source.Rows.Remove(this); }
	}
}
