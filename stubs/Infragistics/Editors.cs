// Stand-in for Infragistics.Win.UltraWinEditors (combo, option set, check, text, numeric, currency and date-time editors, picture box) on WinForms controls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
	/// <summary>
	/// Infragistics editor classes are imitated here on plain WinForms controls, each exposing an
	/// object Value. The combo and option set map Value through the DataValue of their
	/// ValueListItems. The numeric editor turns its decimal into an int, double or decimal
	/// according to NumericType. The date editor keeps a null flag that blanks its display. Edits
	/// to an Items collection raise its Changed event, which makes the combo re-sort its list and
	/// the option set rebuild its radio buttons.
	/// </summary>
	public enum NumericType { Integer, Double, Currency }

	/// <summary>Combo box over ValueListItems: Value is the selected item's DataValue (or the typed text).</summary>
	public class UltraComboEditor : ComboBox, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		readonly ValueListItemsCollection items = new ValueListItemsCollection();
		ValueListSortStyle sortStyle;
		Appearance appearance;
		bool syncing;
		public event EventHandler ValueChanged;

		public UltraComboEditor()
		{
			items.Changed += OnItemsChanged;
			base.DropDownStyle = ComboBoxStyle.DropDown;
		}

		public new ValueListItemsCollection Items { get { return items; } }
		public ValueListSortStyle SortStyle { get { return sortStyle; } set { sortStyle = value; Sync(); } }
		public new DropDownStyle DropDownStyle
		{
			get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
			set { base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}
		/// <summary>
		/// Nullable is stored but never read, so Value accepts null whatever it says; in
		/// Infragistics it decides whether the editor may hold a null value.
		/// </summary>
		public bool Nullable { get; set; } = true;
		public bool AutoComplete { get { return AutoCompleteMode != AutoCompleteMode.None; } set { AutoCompleteMode = value ? AutoCompleteMode.Append : AutoCompleteMode.None; AutoCompleteSource = AutoCompleteSource.ListItems; } }
		/// <summary>
		/// ImageList is stored but never read, so items show no images, unlike Infragistics, which
		/// draws item images from it.
		/// </summary>
		public ImageList ImageList { get; set; }
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }

		/// <summary>Shows Items sorted by SortStyle, keeping the selection; one added item is just put in its place.</summary>
		void Sync()
		{
			object selected = SelectedItem;
			syncing = true;
			try
			{
				int n = base.Items.Count;
				bool appended = n == items.Count - 1;
				for (int i = 0; appended && i < n; i++) appended = base.Items[i] == items[i];
				if (appended)
				{
					ValueListItem it = items[n];
					int at = n;
					if (sortStyle != ValueListSortStyle.None)
						while (at > 0 && ValueListItemsCollection.Compare(sortStyle, (ValueListItem)base.Items[at - 1], it) > 0) at--;
					base.Items.Insert(at, it);
					if (at != n) { items.Changed -= OnItemsChanged; items.RemoveAt(n); items.Insert(at, it); items.Changed += OnItemsChanged; }
					return;
				}
				items.Sort(sortStyle);
				BeginUpdate();
				base.Items.Clear();
				foreach (ValueListItem it in items) base.Items.Add(it);
				EndUpdate();
				if (selected != null && items.Contains((ValueListItem)selected)) base.SelectedItem = selected;
			}
			finally { syncing = false; }
		}
		void OnItemsChanged(object sender, EventArgs e) { Sync(); }

		/// <summary>The selected item, else the item whose text was typed or left by the keys.</summary>
		public new ValueListItem SelectedItem { get { int i = base.SelectedIndex >= 0 ? base.SelectedIndex : FindStringExact(Text); return i < 0 ? null : base.Items[i] as ValueListItem; } set { base.SelectedItem = value; } }

		public object Value
		{
			get
			{
				ValueListItem it = SelectedItem;
				if (it != null) return it.DataValue;
				return base.DropDownStyle == ComboBoxStyle.DropDownList || Text.Length == 0 ? null : Text;
			}
			set
			{
				int i = value == null || value is DBNull ? -1 : items.IndexOfDataValue(value);
				if (i >= 0) base.SelectedItem = items[i];
				else { SelectedIndex = -1; Text = value == null || value is DBNull ? "" : value.ToString(); }
			}
		}

		/// <summary>Clears the selection and text (not the items).</summary>
		public void Clear() { SelectedIndex = -1; Text = ""; }

		void RaiseValueChanged() { if (!syncing && ValueChanged != null) ValueChanged(this, EventArgs.Empty); }
		protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); RaiseValueChanged(); }
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (base.DropDownStyle != ComboBoxStyle.DropDownList && base.SelectedIndex < 0) RaiseValueChanged();
		}
	}

	/// <summary>A set of radio buttons made from Items; Value is the checked item's DataValue.</summary>
	public class UltraOptionSet : Panel, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		readonly ValueListItemsCollection items = new ValueListItemsCollection();
		readonly List<RadioButton> buttons = new List<RadioButton>();
		int checkedIndex = -1, wantedIndex = -1; // an index set before its item exists (designer code) is taken when the items come
		Appearance appearance, itemAppearance;
		public event EventHandler ValueChanged;

		public UltraOptionSet() { items.Changed += (s, e) => Rebuild(); }

		public ValueListItemsCollection Items { get { return items; } }
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }
		public Appearance ItemAppearance { get { return itemAppearance ?? (itemAppearance = new Appearance()); } set { itemAppearance = value; Rebuild(); } }
		public int ItemSpacingHorizontal { get; set; }
		public int ItemSpacingVertical { get; set; }
		public int TextIndentation { get; set; }
		public new UIElementBorderStyle BorderStyle
		{
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
			set { base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}

		public int CheckedIndex
		{
			get { return checkedIndex; }
			set
			{
				wantedIndex = value >= items.Count ? value : -1;
				if (value < -1 || value >= items.Count) value = -1;
				if (value == checkedIndex) return;
				checkedIndex = value;
				for (int i = 0; i < buttons.Count; i++) buttons[i].Checked = i == value;
				if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			}
		}
		public ValueListItem CheckedItem { get { return checkedIndex < 0 ? null : items[checkedIndex]; } set { CheckedIndex = value == null ? -1 : items.IndexOf(value); } }
		public object Value { get { return CheckedItem == null ? null : CheckedItem.DataValue; } set { CheckedIndex = items.IndexOfDataValue(value); } }
		public int FocusedIndex { get { return buttons.FindIndex(b => b.Focused); } set { if (value >= 0 && value < buttons.Count) buttons[value].Focus(); } }

		/// <summary>One radio button per item, laid out top-down and wrapping into columns.</summary>
		void Rebuild()
		{
			SuspendLayout();
			foreach (RadioButton b in buttons) { Controls.Remove(b); b.Dispose(); }
			buttons.Clear();
			if (checkedIndex >= items.Count) checkedIndex = -1;
			if (wantedIndex >= 0 && wantedIndex < items.Count) { checkedIndex = wantedIndex; wantedIndex = -1; }
			for (int i = 0; i < items.Count; i++)
			{
				var b = new RadioButton { Text = items[i].DisplayText, AutoSize = true, Checked = i == checkedIndex, Tag = i };
				if (itemAppearance != null) itemAppearance.ApplyTo(b);
				if (!items[i].Appearance.ForeColor.IsEmpty) b.ForeColor = items[i].Appearance.ForeColor;
				b.CheckedChanged += (s, e) => { var r = (RadioButton)s; if (r.Checked) CheckedIndex = (int)r.Tag; };
				buttons.Add(b);
				Controls.Add(b);
			}
			ResumeLayout(false);
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int x = 2, y = 0, colWidth = 0;
			foreach (RadioButton b in buttons)
			{
				Size s = b.GetPreferredSize(Size.Empty);
				if (y > 0 && y + s.Height > ClientSize.Height) { x += colWidth + ItemSpacingHorizontal + 4; y = 0; colWidth = 0; }
				b.SetBounds(x, y, s.Width, s.Height);
				y += s.Height + ItemSpacingVertical;
				colWidth = Math.Max(colWidth, s.Width);
			}
		}
	}

	public class UltraCheckEditor : CheckBox { }

	public class UltraTextEditor : TextBox, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		Appearance appearance;
		public event EventHandler ValueChanged;
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (ValueChanged != null) ValueChanged(this, e); }
	}

	/// <summary>Spin editor whose Value is an int, double or decimal as NumericType says.</summary>
	public class UltraNumericEditor : NumericUpDown
	{
		NumericType numericType;
		string maskInput = "";
		Appearance appearance;

		public UltraNumericEditor() { Minimum = int.MinValue; Maximum = int.MaxValue; base.Value = 0; }

		public NumericType NumericType { get { return numericType; } set { numericType = value; ApplyMask(); } }
		/// <summary>Input mask such as "nn,nnn.nn": the digits after the point give the decimals, a comma the thousands separator.</summary>
		public string MaskInput { get { return maskInput; } set { maskInput = value ?? ""; ApplyMask(); } }
		public object MinValue { get { return Typed(Minimum); } set { Minimum = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }
		public object MaxValue { get { return Typed(Maximum); } set { Maximum = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }
		/// <summary>
		/// PromptChar, SpinButtonDisplayStyle, SpinWrap and FormatString are stored but never read,
		/// so spinning stops at the limits and the display ignores FormatString; in Infragistics,
		/// SpinWrap makes spinning wrap around and FormatString formats the shown value.
		/// </summary>
		public char PromptChar { get; set; }
		public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
		public bool SpinWrap { get; set; }
		public string FormatString { get; set; }
		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }

		void ApplyMask()
		{
			int dot = maskInput.IndexOf('.');
			DecimalPlaces = numericType == NumericType.Integer ? 0 : dot < 0 ? (numericType == NumericType.Currency ? 2 : 0) : maskInput.Length - dot - 1;
			ThousandsSeparator = maskInput.IndexOf(',') >= 0;
		}

		object Typed(decimal d)
		{
			switch (numericType)
			{
				case NumericType.Double: return (double)d;
				case NumericType.Currency: return d;
				default: return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(d)));
			}
		}

		public new object Value
		{
			get { return Typed(base.Value); }
			set
			{
				decimal d = value == null || value is DBNull ? 0 : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				base.Value = Math.Max(Minimum, Math.Min(Maximum, d));
			}
		}

		public void ResetValue() { Value = 0; }
	}

	public class UltraCurrencyEditor : NumericUpDown
	{
		public UltraCurrencyEditor() { Minimum = decimal.MinValue; Maximum = decimal.MaxValue; DecimalPlaces = 2; ThousandsSeparator = true; }
		/// <summary>
		/// These three are stored but never read, so the display always keeps the two decimals and
		/// thousands separator set in the constructor; in Infragistics they shape how the value is
		/// shown and typed.
		/// </summary>
		public string FormatString { get; set; }
		public string MaskInput { get; set; }
		public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
		public void ResetValue() { Value = 0; }
	}

	/// <summary>Date/time picker whose Value may be null (shown blank).</summary>
	public class UltraDateTimeEditor : DateTimePicker, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }
		void System.ComponentModel.ISupportInitialize.EndInit() { }
		string maskInput = "";
		bool isNull;
		Appearance appearance;

		public UltraDateTimeEditor() { Format = DateTimePickerFormat.Short; }

		public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } set { appearance = value; if (value != null) value.ApplyTo(this); } }
		public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }

		/// <summary>Input mask such as "{LOC}mm/dd/yyyy hh:mm:ss tt" or "{date}": decides whether the time is shown.</summary>
		public string MaskInput { get { return maskInput; } set { maskInput = value ?? ""; ShowFormat(); } }

		void ShowFormat()
		{
			bool time = maskInput.IndexOf("hh", StringComparison.OrdinalIgnoreCase) >= 0 || maskInput.IndexOf("{time}", StringComparison.OrdinalIgnoreCase) >= 0 || maskInput.IndexOf("{datetime}", StringComparison.OrdinalIgnoreCase) >= 0;
			CultureInfo c = CultureInfo.CurrentCulture;
			CustomFormat = isNull ? " " : time ? c.DateTimeFormat.ShortDatePattern + " " + c.DateTimeFormat.LongTimePattern : c.DateTimeFormat.ShortDatePattern;
			Format = DateTimePickerFormat.Custom;
		}

		public new object Value
		{
			get { return isNull ? null : (object)base.Value; }
			set
			{
				isNull = value == null || value is DBNull;
				if (!isNull) base.Value = Clamp(Convert.ToDateTime(value));
				ShowFormat();
			}
		}

		public DateTime DateTime { get { return base.Value; } set { Value = value; } }
		public bool IsDateValid { get { return !isNull; } }
		public void ResetValue() { Value = null; }

		DateTime Clamp(DateTime d) { return d < MinDate ? MinDate : d > MaxDate ? MaxDate : d; }

		protected override void OnValueChanged(EventArgs e)
		{
			if (isNull && Focused) { isNull = false; ShowFormat(); }
			base.OnValueChanged(e);
		}
	}

	/// <summary>Picture box whose Image may be given as an object (as designer code does).</summary>
	public class UltraPictureBox : PictureBox
	{
		public Color BorderShadowColor { get; set; }
		public new object Image { get { return base.Image; } set { base.Image = value as Image; } }
	}
}
