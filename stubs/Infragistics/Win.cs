// Stand-in for the Infragistics.Win base types (appearances, value lists, shared enums) that every Infragistics control uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }
	public enum HAlign { Default, Left, Center, Right }
	public enum VAlign { Default, Top, Middle, Bottom }
	public enum UIElementBorderStyle { Default, None, Solid, Dotted, Dashed, Inset, Raised, InsetSoft, RaisedSoft, Etched, Rounded1, Rounded4 }
	public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
	public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular, PolyLinear, VerticalBump, HorizontalBump }
	public enum GradientAlignment { Default, Element, Client, Form, Container }
	public enum DropDownStyle { Default, DropDown, DropDownList }
	public enum ValueListSortStyle { None, Ascending, Descending, AscendingByValue, DescendingByValue, DataValueAscending = AscendingByValue }
	public enum ValueListDisplayStyle { Default, DisplayText, DataValue, Picture, DisplayTextAndPicture, DataValueAndPicture }
	public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseHover, OnRight, OnFocus, Never }
	public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

	/// <summary>Font settings of an appearance; the *AsString forms are what designer code writes.</summary>
	public class FontData
	{
		public DefaultableBoolean Bold, Italic, Underline, Strikeout;
		public string Name;
		public float SizeInPoints;
		public string BoldAsString { get { return Bold.ToString(); } set { Bold = Parse(value); } }
		public string ItalicAsString { get { return Italic.ToString(); } set { Italic = Parse(value); } }
		public string UnderlineAsString { get { return Underline.ToString(); } set { Underline = Parse(value); } }
		static DefaultableBoolean Parse(string s) { DefaultableBoolean b; return Enum.TryParse(s, true, out b) ? b : DefaultableBoolean.Default; }

		/// <summary>The font to draw with: <paramref name="baseFont"/> changed by the set values.</summary>
		public Font Apply(Font baseFont)
		{
			if (baseFont == null) baseFont = Control.DefaultFont;
			FontStyle st = baseFont.Style;
			st = Set(st, FontStyle.Bold, Bold); st = Set(st, FontStyle.Italic, Italic);
			st = Set(st, FontStyle.Underline, Underline); st = Set(st, FontStyle.Strikeout, Strikeout);
			string name = string.IsNullOrEmpty(Name) ? baseFont.FontFamily.Name : Name;
			float size = SizeInPoints > 0 ? SizeInPoints : baseFont.SizeInPoints;
			if (st == baseFont.Style && name == baseFont.FontFamily.Name && size == baseFont.SizeInPoints) return baseFont;
			return new Font(name, size, st, GraphicsUnit.Point);
		}
		static FontStyle Set(FontStyle st, FontStyle f, DefaultableBoolean b)
		{
			return b == DefaultableBoolean.True ? st | f : b == DefaultableBoolean.False ? st & ~f : st;
		}
	}

	/// <summary>Colours, font, image and alignment of an element.</summary>
	public class Appearance
	{
		public Appearance() { }
		public Appearance(string key) { Key = key; }
		public string Key;
		public Color BackColor, BackColor2, BackColorDisabled, BackColorDisabled2, ForeColor, ForeColorDisabled, BorderColor;
		public Alpha BackColorAlpha, ThemedElementAlpha;
		public GradientStyle BackGradientStyle;
		public GradientAlignment BackGradientAlignment;
		public Cursor Cursor;
		/// <summary>An Image, or an index/key into the owner's image list.</summary>
		public object Image;
		public HAlign TextHAlign, ImageHAlign;
		public VAlign TextVAlign, ImageVAlign;
		public TextTrimming TextTrimming;
		public object Tag;
		readonly FontData fontData = new FontData();
		public FontData FontData { get { return fontData; } }

		/// <summary>Copies the set values onto a control.</summary>
		public void ApplyTo(Control c)
		{
			if (c == null) return;
			if (!BackColor.IsEmpty && BackColorAlpha != Alpha.Transparent) { try { c.BackColor = BackColor; } catch (ArgumentException) { } }
			if (!ForeColor.IsEmpty) c.ForeColor = ForeColor;
			Font f = fontData.Apply(c.Font);
			if (f != c.Font) c.Font = f;
			if (Cursor != null) c.Cursor = Cursor;
		}

		/// <summary>Image as a picture (null for an index or key, as no image list is set).</summary>
		public Image GetImage()
		{
			return Image as Image;
		}

		public static ContentAlignment Align(HAlign h, VAlign v)
		{
			int col = h == HAlign.Center ? 1 : h == HAlign.Right ? 2 : 0, row = v == VAlign.Top ? 0 : v == VAlign.Bottom ? 2 : 1;
			return (ContentAlignment)(1 << (row * 4 + col));
		}
	}

	/// <summary>A list whose items are also found by key, ignoring case.</summary>
	public abstract class KeyedList<T> : IEnumerable<T> where T : class
	{
		protected readonly List<T> items = new List<T>();
		protected abstract string KeyOf(T item);
		public int Count { get { return items.Count; } }
		public T this[int index] { get { return items[index]; } }
		public T this[string key] { get { int i = IndexOf(key); if (i < 0) throw new ArgumentException("Key not found: " + key); return items[i]; } }
		public bool Exists(string key) { return IndexOf(key) >= 0; }
		public int IndexOf(string key)
		{
			for (int i = 0; i < items.Count; i++)
				if (string.Equals(KeyOf(items[i]), key, StringComparison.OrdinalIgnoreCase)) return i;
			return -1;
		}
		public int IndexOf(T item) { return items.IndexOf(item); }
		public bool Contains(T item) { return items.Contains(item); }
		public virtual void Add(T item) { items.Add(item); }
		public void AddRange(T[] range) { foreach (T t in range) Add(t); }
		public virtual void Remove(T item) { items.Remove(item); }
		public void RemoveAt(int index) { Remove(items[index]); }
		public virtual void Clear() { items.Clear(); }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	public class ValueListItem
	{
		public ValueListItem() { }
		public ValueListItem(object dataValue) : this(dataValue, null) { }
		public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; this.displayText = displayText; }
		public object DataValue;
		string displayText;
		public string DisplayText { get { return displayText ?? (DataValue == null ? "" : DataValue.ToString()); } set { displayText = value; } }
		public object Tag;
		Appearance appearance;
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; } }
		public override string ToString() { return DisplayText; }
	}

	/// <summary>Items of a value list, combo or option set; Changed lets the owning control refresh.</summary>
	public class ValueListItemsCollection : IEnumerable<ValueListItem>, IEnumerable
	{
		readonly List<ValueListItem> items = new List<ValueListItem>();
		public event EventHandler Changed;
		void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
		public int Count { get { return items.Count; } }
		public ValueListItem this[int index] { get { return items[index]; } }
		public ValueListItem Add(ValueListItem item) { items.Add(item); OnChanged(); return item; }
		public ValueListItem Add(object dataValue) { return Add(new ValueListItem(dataValue)); }
		public ValueListItem Add(object dataValue, string displayText) { return Add(new ValueListItem(dataValue, displayText)); }
		public void AddRange(ValueListItem[] range) { items.AddRange(range); OnChanged(); }
		public void Insert(int index, ValueListItem item) { items.Insert(index, item); OnChanged(); }
		public void Remove(ValueListItem item) { items.Remove(item); OnChanged(); }
		public void RemoveAt(int index) { items.RemoveAt(index); OnChanged(); }
		public void Clear() { items.Clear(); OnChanged(); }
		public bool Contains(ValueListItem item) { return items.Contains(item); }
		public int IndexOf(ValueListItem item) { return items.IndexOf(item); }
		public int IndexOfDataValue(object value)
		{
			for (int i = 0; i < items.Count; i++) if (Equals(items[i].DataValue, value) || (items[i].DataValue is IConvertible && value is IConvertible && items[i].DataValue.ToString() == value.ToString())) return i;
			return -1;
		}
		public ValueListItem[] All { get { return items.ToArray(); } }
		/// <summary>Order of two items under a sort style (by display text or by data value).</summary>
		public static int Compare(ValueListSortStyle style, ValueListItem a, ValueListItem b)
		{
			bool byValue = style == ValueListSortStyle.AscendingByValue || style == ValueListSortStyle.DescendingByValue;
			int c = byValue ? Comparer.Default.Compare(a.DataValue, b.DataValue) : string.Compare(a.DisplayText, b.DisplayText, StringComparison.CurrentCultureIgnoreCase);
			return style == ValueListSortStyle.Descending || style == ValueListSortStyle.DescendingByValue ? -c : c;
		}
		/// <summary>Sorts in place (stable) by the given style.</summary>
		public void Sort(ValueListSortStyle style)
		{
			if (style == ValueListSortStyle.None) return;
			var idx = new Dictionary<ValueListItem, int>();
			for (int i = 0; i < items.Count; i++) idx[items[i]] = i;
			items.Sort((a, b) => { int c = Compare(style, a, b); return c != 0 ? c : idx[a] - idx[b]; });
		}
		public IEnumerator<ValueListItem> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>A keyed list of data values with display texts (grid cells map values through it).</summary>
	public class ValueList
	{
		public ValueList() { }
		public ValueList(int id) { }
		public string Key;
		public ValueListDisplayStyle DisplayStyle;
		public ValueListSortStyle SortStyle;
		public int DropDownListMinWidth, MaxDropDownItems;
		public object Tag;
		readonly ValueListItemsCollection valueListItems = new ValueListItemsCollection();
		public ValueListItemsCollection ValueListItems { get { return valueListItems; } }
		Appearance appearance;
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; } }

		public ValueListItem FindByDataValue(object value) { int i = valueListItems.IndexOfDataValue(value); return i < 0 ? null : valueListItems[i]; }
		/// <summary>Text shown for a data value: its item's display text, or the value itself.</summary>
		public string GetText(object value)
		{
			ValueListItem it = FindByDataValue(value);
			if (it == null) return value == null || value is DBNull ? "" : value.ToString();
			return DisplayStyle == ValueListDisplayStyle.DataValue || DisplayStyle == ValueListDisplayStyle.DataValueAndPicture ? Convert.ToString(it.DataValue) : it.DisplayText;
		}
		public object GetValue(string text)
		{
			foreach (ValueListItem it in valueListItems) if (string.Equals(it.DisplayText, text, StringComparison.CurrentCultureIgnoreCase)) return it.DataValue;
			return text;
		}
	}

	public class ValueListsCollection : KeyedList<ValueList>
	{
		public ValueList Add(string key) { var v = new ValueList { Key = key }; Add(v); return v; }
		protected override string KeyOf(ValueList v) { return v.Key; }
	}

	/// <summary>Something drawn on screen; GetContext answers the object (row, cell, ...) it shows.</summary>
	public class UIElement
	{
		readonly object[] contexts;
		public UIElement(params object[] contexts) { this.contexts = contexts ?? new object[0]; }
		/// <summary>
		/// This stub's ElementFromPoint always returns null; the Infragistics UIElement searches
		/// its child elements for the one under the point.
		/// </summary>
		public virtual UIElement ElementFromPoint(Point point) { return null; }
		public virtual object GetContext(Type type)
		{
			foreach (object o in contexts) if (o != null && type.IsInstanceOfType(o)) return o;
			return null;
		}
	}
}

namespace Infragistics.Win
{
	/// <summary>Marks an object that changes how a control draws (UltraTree.DrawFilter).</summary>
	public interface IUIElementDrawFilter { }
}

// The callers import these namespaces; they hold nothing the callers use.
namespace Infragistics.Shared { class NamespaceMarker { } }
namespace Infragistics.Win.SuperEdit { class NamespaceMarker { } }
namespace Infragistics.Win.UltraWinMaskedEdit { class NamespaceMarker { } }
