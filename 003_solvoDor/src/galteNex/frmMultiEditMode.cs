/*
 * Builds in code a fixed-size message box with one checkbox and an OK button that closes it with
 * DialogResult.OK. Its only logic is btnOK_Click, which runs on that click, before the form
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace solvoDor.galteNex
{
	/// <summary>
	/// Explains multi-edit mode on the Assets page; "Do not show this message again" stores
	/// HKCU\Software\solvoDor\galteNex "Supress MultiEdit Message" = "Y", which ucAssets reads.
	/// </summary>
	internal class frmMultiEditMode : Form
	{
		private Label lblMessage;
		private CheckBox chkSupress;
		private Button btnOK;

		public frmMultiEditMode()
		{
			this.lblMessage = new Label();
			this.chkSupress = new CheckBox();
			this.btnOK = new Button();

			this.lblMessage.Text = "Multi-edit mode: tick the assets to change in the Multi column (or select their names and use the menu). A value entered for one ticked asset is copied to every ticked asset. Click Apply to save the changes.";
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Size = new Size(360, 64);
			this.chkSupress.Name = "chkSupress";
			this.chkSupress.Text = "Do not show this message again";
			this.chkSupress.Location = new Point(12, 84);
			this.chkSupress.Size = new Size(260, 20);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(297, 108);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);

			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.chkSupress);
			this.Controls.Add(this.btnOK);
			this.AcceptButton = this.btnOK;
			this.ClientSize = new Size(384, 142);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "frmMultiEditMode";
			this.Text = "Multi-edit mode";
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Nothing is written when the box is unticked, so a 'Y' stored earlier is never
			// cleared here.
			if (chkSupress.Checked)
			{
				try
				{
					// CreateSubKey opens the key, or creates it when it is missing. A registry
					// error is only traced, and the dialog still closes.
					RegistryKey reg = Registry.CurrentUser.CreateSubKey(@"Software\solvoDor\galteNex");
					reg.SetValue("Supress MultiEdit Message", "Y");
					reg.Close();
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLineIf(galteNex.LogTrace.TraceError, ex);
				}
			}
		}
	}
}
