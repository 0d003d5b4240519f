// Stand-in for CrystalDecisions.Windows.Forms.CrystalReportViewer (the Crystal Reports WinForms viewer).
// Shows the report's title, its parameter values and one read-only grid per data table, with a
// tree of those parts on the left (DisplayGroupTree).
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace CrystalDecisions.Windows.Forms
{
	public class CrystalReportViewer : UserControl
	{
		readonly TreeView m_tree = new TreeView();
		readonly Panel m_page = new PagePanel();
		object m_source;
		ReportDocument m_report;
		int m_zoom = 100;

		public CrystalReportViewer()
		{
			m_tree.Dock = DockStyle.Left;
			m_tree.Width = 160;
			m_tree.HideSelection = false;
			m_tree.AfterSelect += (s, e) => { if (e.Node.Tag is Control) m_page.ScrollControlIntoView((Control)e.Node.Tag); };
			m_page.Dock = DockStyle.Fill;
			m_page.AutoScroll = true;
			m_page.BackColor = Color.White;
			Controls.Add(m_page);
			Controls.Add(m_tree);
		}

		// A ReportDocument, or an ICachedReport whose CreateReport gives one; null clears the view.
		[DefaultValue(null)]
		public object ReportSource
		{
			get { return m_source; }
			set
			{
				ReportDocument report = value as ReportDocument;
				if (report == null && value is ICachedReport) report = ((ICachedReport)value).CreateReport();
				if (report == null && value != null) throw new ArgumentException("Not a report: " + value.GetType().FullName, "value");
				m_source = value;
				m_report = report;
				ShowReport();
			}
		}

		// Shows or hides the tree of the report's parts.
		[DefaultValue(true)]
		public bool DisplayGroupTree
		{
			get { return m_tree.Visible; }
			set { m_tree.Visible = value; }
		}


		// 1 (page width) and 2 (whole page) show the report at its normal size; other values are percentages.
		public void Zoom(int zoomLevel)
		{
			m_zoom = zoomLevel == 1 || zoomLevel == 2 ? 100 : Math.Max(25, Math.Min(400, zoomLevel));
			m_page.Font = new Font(Font.FontFamily, Font.Size * m_zoom / 100f);
			ShowReport();
		}

		// Reports may be set before the viewer has a window (and from another thread); they are then shown when it gets one.
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ShowReport();
		}

		void ShowReport()
		{
			if (!IsHandleCreated) return;
			if (InvokeRequired) { BeginInvoke((MethodInvoker)ShowReport); return; }
			m_page.SuspendLayout();
			foreach (Control c in m_page.Controls) c.Dispose();
			m_page.Controls.Clear();
			m_tree.Nodes.Clear();
			if (m_report != null)
			{
				TreeNode root = m_tree.Nodes.Add(m_report.Title);
				root.Tag = AddPart(new Label { Text = m_report.Title, Font = new Font(m_page.Font.FontFamily, m_page.Font.Size * 1.5f, FontStyle.Bold), AutoSize = true, Padding = new Padding(4, 8, 4, 8) });
				if (m_report.DataDefinition.ParameterFields.Count > 0)
				{
					StringBuilder text = new StringBuilder();
					foreach (ParameterFieldDefinition p in m_report.DataDefinition.ParameterFields)
						text.AppendLine(p.Name + ": " + Convert.ToString(p.Value));
					root.Nodes.Add("Parameters").Tag = AddPart(new Label { Text = text.ToString(), AutoSize = true, Padding = new Padding(4) });
				}
				DataSet data = m_report.DataSource;
				if (data == null || data.Tables.Count == 0)
					AddPart(new Label { Text = "No data.", AutoSize = true, Padding = new Padding(4) });
				else
					foreach (DataTable table in data.Tables)
					{
						root.Nodes.Add(table.TableName).Tag = AddPart(new Label { Text = table.TableName + " (" + table.Rows.Count + " rows)", Font = new Font(m_page.Font, FontStyle.Bold), AutoSize = true, Padding = new Padding(4, 12, 4, 4) });
						AddPart(TableGrid(table));
					}
				root.Expand();
			}
			m_page.ResumeLayout(true);
		}

		// Adds a part below the previous ones.
		Control AddPart(Control part)
		{
			part.Dock = DockStyle.Top;
			m_page.Controls.Add(part);
			part.BringToFront();
			return part;
		}

		// Mono's scrolling panel can throw while its window is first laid out (a scroll value out of
		// the bars' new range, on a resize, layout or first show); the next one sets the bars again.
		class PagePanel : Panel
		{
			protected override void OnVisibleChanged(EventArgs e)
			{
				try { base.OnVisibleChanged(e); }
				catch (ArgumentOutOfRangeException) { }
			}
			protected override void OnLayout(LayoutEventArgs levent)
			{
				try { base.OnLayout(levent); }
				catch (ArgumentOutOfRangeException) { }
			}
			protected override void OnSizeChanged(EventArgs e)
			{
				try { base.OnSizeChanged(e); }
				catch (ArgumentOutOfRangeException) { }
			}
		}

		static DataGridView TableGrid(DataTable table)
		{
			DataGridView grid = new DataGridView
			{
				ReadOnly = true,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				RowHeadersVisible = false,
				BackgroundColor = Color.White,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells,
				DataSource = table,
			};
			int rows = Math.Max(1, Math.Min(table.Rows.Count, 15));
			grid.Height = grid.ColumnHeadersHeight + rows * grid.RowTemplate.Height + 4;
			return grid;
		}
	}
}
