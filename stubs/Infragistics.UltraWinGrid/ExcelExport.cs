// Stand-in for the Infragistics grid Excel exporter and the worksheet it hands to its events: writes a real .xls
// (BIFF8, through NPOI's HSSF) of the grid's shown columns and unfiltered rows, child bands under their parent rows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Infragistics.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
	public class CellExportingEventArgs : CancelEventArgs
	{
		internal CellExportingEventArgs(UltraGridRow row, UltraGridColumn column, object value, Worksheet sheet, int r, int c)
		{
			GridRow = row; GridColumn = column; Value = value; CurrentWorksheet = sheet; CurrentRowIndex = r; CurrentColumnIndex = c;
		}
		public UltraGridRow GridRow { get; private set; }
		public UltraGridColumn GridColumn { get; private set; }
		public object Value { get; set; }
		public Worksheet CurrentWorksheet { get; private set; }
		public int CurrentRowIndex { get; private set; }
		public int CurrentColumnIndex { get; private set; }
	}
	public delegate void CellExportingEventHandler(object sender, CellExportingEventArgs e);

	public class CellExportedEventArgs : EventArgs
	{
		internal CellExportedEventArgs(CellExportingEventArgs a)
		{
			GridRow = a.GridRow; GridColumn = a.GridColumn; Value = a.Value; CurrentWorksheet = a.CurrentWorksheet; CurrentRowIndex = a.CurrentRowIndex; CurrentColumnIndex = a.CurrentColumnIndex;
		}
		public UltraGridRow GridRow { get; private set; }
		public UltraGridColumn GridColumn { get; private set; }
		public object Value { get; private set; }
		public Worksheet CurrentWorksheet { get; private set; }
		public int CurrentRowIndex { get; private set; }
		public int CurrentColumnIndex { get; private set; }
	}
	public delegate void CellExportedEventHandler(object sender, CellExportedEventArgs e);

	public class UltraGridExcelExporter : Component
	{
		public UltraGridExcelExporter() { }
		/// <summary>
		/// Only these two events are raised in this stub; the library's exporter also raises
		/// others, such as BeginExport, InitializeRow and EndExport, and none of those exist or
		/// fire here.
		/// </summary>
		public event CellExportingEventHandler CellExporting;
		public event CellExportedEventHandler CellExported;

		/// <summary>Writes the grid to <paramref name="fileName"/> as an Excel 97-2003 workbook.</summary>
		public void Export(UltraGrid grid, string fileName)
		{
			// Unlike the library's Export, which returns the Workbook it wrote, this stub returns
			// nothing and builds the file with NPOI instead.
			var book = new HSSFWorkbook();
			ISheet sheet = book.CreateSheet("Sheet1");
			var ws = new Worksheet(sheet);
			IFont boldFont = book.CreateFont();
			boldFont.Boldweight = (short)FontBoldWeight.Bold;
			ICellStyle bold = book.CreateCellStyle();
			bold.SetFont(boldFont);
			ws.DateStyle = book.CreateCellStyle();
			ws.DateStyle.DataFormat = book.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm");
			int r = 0;
			if (grid.DisplayLayout.Bands.Count > 0)
			{
				UltraGridBand band0 = grid.DisplayLayout.Bands[0];
				List<UltraGridColumn> cols = grid.ColumnsOf(band0);
				Header(sheet, r++, 0, cols, bold);
				for (int i = 0; i < cols.Count; i++) sheet.SetColumnWidth(i, Math.Min(255, Math.Max(8, cols[i].Width / 7)) * 256);
			}
			foreach (object item in grid.Flatten(true))
			{
				var band = item as UltraGridBand;
				if (band != null) { Header(sheet, r++, Level(band), grid.ColumnsOf(band), bold); continue; }
				var g = item as UltraGridGroupByRow;
				if (g != null)
				{
					ICell c = sheet.CreateRow(r++).CreateCell(g.Level);
					c.SetCellValue(g.Description);
					c.CellStyle = bold;
					continue;
				}
				var row = (UltraGridRow)item;
				int level = Level(row.Band), col = level;
				foreach (UltraGridColumn column in grid.ColumnsOf(row.Band))
				{
					UltraGridCell cell = row.Cells[column];
					object v = cell.ValueList != null ? (object)cell.Text : cell.Value;
					var a = new CellExportingEventArgs(row, column, v, ws, r, col);
					if (CellExporting != null) CellExporting(this, a);
					if (!a.Cancel)
					{
						ws.Rows[r].Cells[col].Value = a.Value;
						if (CellExported != null) CellExported(this, new CellExportedEventArgs(a));
					}
					col++;
				}
				r++;
			}
			using (FileStream fs = File.Create(fileName)) book.Write(fs);
		}

		static int Level(UltraGridBand band)
		{
			int d = 0;
			for (UltraGridBand b = band.ParentBand; b != null; b = b.ParentBand) d++;
			return d;
		}

		static void Header(ISheet sheet, int r, int first, List<UltraGridColumn> cols, ICellStyle style)
		{
			IRow row = sheet.CreateRow(r);
			for (int i = 0; i < cols.Count; i++)
			{
				ICell c = row.CreateCell(first + i);
				c.SetCellValue(cols[i].Header.Caption);
				c.CellStyle = style;
			}
		}
	}
}

namespace Infragistics.Excel
{
	/// <summary>A worksheet being exported; its cells write through to the workbook.</summary>
	public class Worksheet
	{
		internal readonly ISheet Sheet;
		internal ICellStyle DateStyle;
		internal Worksheet(ISheet sheet) { Sheet = sheet; Rows = new WorksheetRowCollection(this); }
		public WorksheetRowCollection Rows { get; private set; }
	}

	public class WorksheetRowCollection
	{
		readonly Worksheet sheet;
		internal WorksheetRowCollection(Worksheet sheet) { this.sheet = sheet; }
		public WorksheetRow this[int index] { get { return new WorksheetRow(sheet, sheet.Sheet.GetRow(index) ?? sheet.Sheet.CreateRow(index)); } }
	}

	public class WorksheetRow
	{
		readonly Worksheet sheet;
		readonly IRow row;
		internal WorksheetRow(Worksheet sheet, IRow row) { this.sheet = sheet; this.row = row; Cells = new WorksheetCellCollection(this); }
		public WorksheetCellCollection Cells { get; private set; }
		internal WorksheetCell Cell(int i) { return new WorksheetCell(sheet, row.GetCell(i) ?? row.CreateCell(i)); }
	}

	public class WorksheetCellCollection
	{
		readonly WorksheetRow row;
		internal WorksheetCellCollection(WorksheetRow row) { this.row = row; }
		public WorksheetCell this[int index] { get { return row.Cell(index); } }
	}

	public class WorksheetCell
	{
		readonly Worksheet sheet;
		readonly ICell cell;
		internal WorksheetCell(Worksheet sheet, ICell cell) { this.sheet = sheet; this.cell = cell; }
		/// <summary>Numbers, dates and booleans are written as such, anything else as text; null or DBNull empties the cell.</summary>
		public object Value
		{
			get
			{
				switch (cell.CellType)
				{
					case CellType.Numeric: return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
					case CellType.Boolean: return cell.BooleanCellValue;
					case CellType.Blank: return null;
					default: return cell.StringCellValue;
				}
			}
			set
			{
				if (value == null || value is DBNull) cell.SetCellType(CellType.Blank);
				else if (value is DateTime) { cell.SetCellValue((DateTime)value); cell.CellStyle = sheet.DateStyle; }
				else if (value is bool) cell.SetCellValue((bool)value);
				else if (value is IConvertible && !(value is string) && !(value is char) && !(value is Enum)) cell.SetCellValue(Convert.ToDouble(value));
				else cell.SetCellValue(Convert.ToString(value));
			}
		}
	}
}
