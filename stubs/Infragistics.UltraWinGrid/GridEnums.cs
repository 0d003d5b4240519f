// Stand-in for the Infragistics UltraWinGrid enums, event arguments and delegates (only the ones the GUI code uses).
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinGrid
{
	public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }
	public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }
	public enum SortIndicator { Default, None, Ascending, Descending, Disabled }
	public enum ColumnStyle { Default, Edit, CheckBox, DropDown, DropDownList, Button }
	public enum HeaderClickAction { Default, Select, SortSingle, SortMulti }
	public enum AllowColSwapping { Default, NotAllowed, WithinBand, WhenUsingGroupByOnly }
	public enum AllowAddNew { Default, No, Yes }
	public enum ViewStyleBand { Horizontal, Vertical, OutlookGroupBy }
	public enum ViewStyle { SingleBand, MultiBand }
	public enum CellClickAction { Default, Edit, RowSelect, CellSelect }
	public enum CellDisplayStyle { Default, FormattedText, PlainText, FullEditorDisplay }
	public enum RowConnectorStyle { Default, None, Dotted, Dashed, Solid }
	public enum Scrollbars { Default, None, Horizontal, Vertical, Both, Automatic }
	public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
	public enum ScrollStyle { Default, Immediate, Deferred }
	public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand, CheckOnDisplay }
	public enum RowSizing { Default, Fixed, Free, AutoFixed, AutoFree }
	public enum RowFilterMode { Default, AllRowsInBand, SiblingRowsOnly, SpecificColumns }
	public enum GroupByBoxStyle { Full, Compact }
	/// <summary>
	/// Only two operators exist in this stub; the library's FilterComparisionOperator also has
	/// others, such as NotEquals and StartsWith, which filters here cannot use.
	/// </summary>
	public enum FilterComparisionOperator { Equals, Contains }
	public enum UpdateMode { OnRowChange, OnCellChange, OnUpdate }

	public class CellEventArgs : EventArgs
	{
		public CellEventArgs(UltraGridCell cell) { Cell = cell; }
		public UltraGridCell Cell { get; private set; }
	}
	public delegate void CellEventHandler(object sender, CellEventArgs e);

	public class BandEventArgs : EventArgs
	{
		public BandEventArgs(UltraGridBand band) { Band = band; }
		public UltraGridBand Band { get; private set; }
	}
	public delegate void BandEventHandler(object sender, BandEventArgs e);

	public class BeforeSelectChangeEventArgs : CancelEventArgs
	{
		public BeforeSelectChangeEventArgs(Selected newSelections) { NewSelections = newSelections; }
		public Selected NewSelections { get; private set; }
	}
	public delegate void BeforeSelectChangeEventHandler(object sender, BeforeSelectChangeEventArgs e);

	public class InitializeGroupByRowEventArgs : EventArgs
	{
		public InitializeGroupByRowEventArgs(UltraGridGroupByRow row) { Row = row; }
		public UltraGridGroupByRow Row { get; private set; }
	}
	public delegate void InitializeGroupByRowEventHandler(object sender, InitializeGroupByRowEventArgs e);

	public class InitializeLayoutEventArgs : EventArgs
	{
		public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }
		public UltraGridLayout Layout { get; private set; }
	}
	public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

	public class InitializeRowEventArgs : EventArgs
	{
		public InitializeRowEventArgs(UltraGridRow row) { Row = row; }
		public UltraGridRow Row { get; private set; }
	}
}
