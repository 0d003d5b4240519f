using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Shows the report the Reports page built (its DataSet's "Report" table), grouped by the
	/// column chosen there.
	/// </summary>
	internal class ucReport : galteNexPage
	{
		internal UltraGrid gridReport;

		private static DataSet m_dsReport = null;
		private static string m_strGroupBy = null;

		public ucReport()
		{
			this.gridReport = new UltraGrid();
			this.gridReport.Name = "gridReport";
			this.gridReport.Dock = DockStyle.Fill;
			this.Controls.Add(this.gridReport);
			this.Name = "ucReport";
			this.Tag = "Asset Report";
		}

		/// <summary>
		/// Keeps the report to show and the column to group it by; the page shows it when it is next displayed.
		/// </summary>
		internal static void SetDataset(DataSet Report, string GroupBy)
		{
			m_dsReport = Report;
			m_strGroupBy = GroupBy;
		}

		internal override void BeforeDisplay()
		{
			if (m_dsReport == null)
				return;

			gridReport.DisplayLayout.ResetGroupByBox();
			gridReport.DataSource = m_dsReport;
			if (m_strGroupBy != null && m_strGroupBy.Length > 0)
				gridReport.DisplayLayout.Bands[0].SortedColumns.Add(m_strGroupBy, false, true);
			gridReport.Rows.ExpandAll(true);
		}

		public override bool IsPrintable()
		{
			return true;
		}

		internal override object PrintContent()
		{
			return this.gridReport;
		}
	}
}
