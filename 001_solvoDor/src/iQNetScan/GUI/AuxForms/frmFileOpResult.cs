/*
 * Shows a read-only grid bound to the caller's "Results" table and fills in each row's Result as
 * worker threads report outcomes. UpdateResults first moves itself onto the UI thread, then locks
 * the shared DataSet and writes to the first matching row that has no result yet, so repeated
 * reports for the same file fill successive rows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQNetScan.GUI.AuxForms
{
	/// <summary>
	/// Lists the files of a copy, move or delete ("Results": Target, Path, File, Result) while
	/// the worker threads fill in each file's result.
	/// </summary>
	internal class frmFileOpResult : System.Windows.Forms.Form
	{
		/// <summary>
		/// Has the same signature as UpdateResults, so Invoke can call that method again on the
		/// thread that owns the form.
		/// </summary>
		private delegate void UpdateResultsCallback(string Target, string Path, string File, string Result);

		private DataSet m_results;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.DataGridView gridResults;
		private System.Windows.Forms.Button btnClose;

		internal frmFileOpResult(string Operation, string Caption, DataSet Results)
		{
			InitializeComponent();
			m_results = Results;
			this.Text = Operation + " Results";
			lblCaption.Text = Caption;
			gridResults.DataSource = m_results.Tables["Results"];
		}

		private void InitializeComponent()
		{
			this.lblCaption = new System.Windows.Forms.Label();
			this.gridResults = new System.Windows.Forms.DataGridView();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCaption
			// 
			this.lblCaption.Location = new System.Drawing.Point(8, 8);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(560, 20);
			// 
			// gridResults
			// 
			this.gridResults.AllowUserToAddRows = false;
			this.gridResults.AllowUserToDeleteRows = false;
			this.gridResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gridResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.gridResults.Location = new System.Drawing.Point(8, 32);
			this.gridResults.Name = "gridResults";
			this.gridResults.ReadOnly = true;
			this.gridResults.Size = new System.Drawing.Size(560, 280);
			this.gridResults.TabIndex = 0;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(488, 320);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			// 
			// frmFileOpResult
			// 
			this.AcceptButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(576, 352);
			this.Controls.Add(this.lblCaption);
			this.Controls.Add(this.gridResults);
			this.Controls.Add(this.btnClose);
			this.Name = "frmFileOpResult";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Sets the result of the first row of this file still without one; called from the
		/// worker threads.
		/// </summary>
		internal void UpdateResults(string Target, string Path, string File, string Result)
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateResultsCallback(UpdateResults), new object[] { Target, Path, File, Result });
				return;
			}
			lock (m_results)
			{
				foreach (DataRow row in m_results.Tables["Results"].Rows)
				{
					if (row["Result"] == DBNull.Value && Target.Equals(row["Target"]) && Path.Equals(row["Path"]) && File.Equals(row["File"]))
					{
						row["Result"] = Result;
						break;
					}
				}
			}
		}
	}
}
