/*
 * Shows a fixed-size dialog with two drop-down lists, one for how much scan data to keep and one
 * for the first day of the week. The caller reads the chosen strings through Keep and Days once OK
 * closes it.
 */
namespace solvoDor.DatabaseUpgrade
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Asks, before an upgrade, how many months of scan data to keep and on which day a week
	/// starts. frmMain reads Keep ("None", "Current" or "1" to "13") and Days (a weekday name).
	/// </summary>
	public class QuesForm : Form
	{
		#region Fields (6) 

		private System.Windows.Forms.Label lblKeep;
		private System.Windows.Forms.ComboBox cboKeep;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.ComboBox cboDays;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		#endregion Fields 

		#region Constructors (1) 

		public QuesForm()
		{
			InitializeComponent();
			// These are set after InitializeComponent has filled the lists. Because both lists use
			// DropDownList style, the user can only pick listed items, so Keep and Days never
			// return typed text.
			cboKeep.SelectedItem = "13";
			cboDays.SelectedItem = "Monday";
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>"None" keeps no scan data, "Current" the current month, "1" to "13" that many months before it too</summary>
		public string Keep
		{
			get { return (string)cboKeep.SelectedItem; }
		}

		/// <summary>The day a week starts on, "Sunday" to "Saturday"</summary>
		public string Days
		{
			get { return (string)cboDays.SelectedItem; }
		}

		#endregion Properties 

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblKeep = new System.Windows.Forms.Label();
			this.cboKeep = new System.Windows.Forms.ComboBox();
			this.lblDays = new System.Windows.Forms.Label();
			this.cboDays = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblKeep
			// 
			this.lblKeep.Location = new System.Drawing.Point(12, 12);
			this.lblKeep.Name = "lblKeep";
			this.lblKeep.Size = new System.Drawing.Size(200, 32);
			this.lblKeep.Text = "Months of scan data to keep before the current month:";
			// 
			// cboKeep
			// 
			this.cboKeep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboKeep.Items.AddRange(new object[] { "None", "Current", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13" });
			this.cboKeep.Location = new System.Drawing.Point(220, 16);
			this.cboKeep.Name = "cboKeep";
			this.cboKeep.Size = new System.Drawing.Size(100, 21);
			this.cboKeep.TabIndex = 0;
			// 
			// lblDays
			// 
			this.lblDays.Location = new System.Drawing.Point(12, 56);
			this.lblDays.Name = "lblDays";
			this.lblDays.Size = new System.Drawing.Size(200, 20);
			this.lblDays.Text = "Weeks start on:";
			// 
			// cboDays
			// 
			this.cboDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDays.Items.AddRange(new object[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" });
			this.cboDays.Location = new System.Drawing.Point(220, 56);
			this.cboDays.Name = "cboDays";
			this.cboDays.Size = new System.Drawing.Size(100, 21);
			this.cboDays.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(164, 96);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(245, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// QuesForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(332, 131);
			this.Controls.Add(this.lblKeep);
			this.Controls.Add(this.cboKeep);
			this.Controls.Add(this.lblDays);
			this.Controls.Add(this.cboDays);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QuesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Database Upgrade Options";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
