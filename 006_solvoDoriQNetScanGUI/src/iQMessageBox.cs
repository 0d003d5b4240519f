using System;
using System.Drawing;
using System.Windows.Forms;

namespace solvoDor.iQNetScan
{
	/// <summary>
	/// The product's message box: a modal dialog with the message, its icon and the buttons asked
	/// for, shown with the same arguments as MessageBox.Show.
	/// </summary>
	public class iQMessageBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.PictureBox picIcon;
		private System.Windows.Forms.FlowLayoutPanel panButtons;

		private iQMessageBox(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, MessageBoxDefaultButton DefaultButton)
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.panButtons = new System.Windows.Forms.FlowLayoutPanel();

			this.picIcon.Location = new System.Drawing.Point(12, 12);
			this.picIcon.Size = new System.Drawing.Size(32, 32);
			this.picIcon.Image = GetIcon(Icon);
			this.lblMessage.Location = new System.Drawing.Point(this.picIcon.Image == null ? 12 : 56, 12);
			this.lblMessage.Text = Text;
			this.lblMessage.Size = TextRenderer.MeasureText(Text, this.lblMessage.Font, new Size(400, 0), TextFormatFlags.WordBreak);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.panButtons.Height = 36;

			switch (Buttons)
			{
				case MessageBoxButtons.OKCancel: AddButtons(DialogResult.OK, DialogResult.Cancel); break;
				case MessageBoxButtons.AbortRetryIgnore: AddButtons(DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore); break;
				case MessageBoxButtons.YesNoCancel: AddButtons(DialogResult.Yes, DialogResult.No, DialogResult.Cancel); break;
				case MessageBoxButtons.YesNo: AddButtons(DialogResult.Yes, DialogResult.No); break;
				case MessageBoxButtons.RetryCancel: AddButtons(DialogResult.Retry, DialogResult.Cancel); break;
				default: AddButtons(DialogResult.OK); break;
			}
			int iDefault = DefaultButton == MessageBoxDefaultButton.Button3 ? 2 : DefaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
			this.AcceptButton = (Button)this.panButtons.Controls[this.panButtons.Controls.Count - 1 - Math.Min(iDefault, this.panButtons.Controls.Count - 1)];

			this.Text = Caption;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.picIcon);
			this.Controls.Add(this.panButtons);
			this.ClientSize = new System.Drawing.Size(Math.Max(this.lblMessage.Right + 12, 280), Math.Max(this.lblMessage.Height, 32) + 24 + this.panButtons.Height);
		}

		/// <summary>
		/// The message shown.
		/// </summary>
		public string Message
		{
			get { return this.lblMessage.Text; }
		}

		private void AddButtons(params DialogResult[] Results)
		{
			// Right to left, so the first button ends up leftmost.
			for (int i = Results.Length - 1; i >= 0; i--)
			{
				Button btn = new Button();
				btn.Text = Results[i].ToString();
				btn.DialogResult = Results[i];
				this.panButtons.Controls.Add(btn);
				if (Results[i] == DialogResult.Cancel || Results.Length == 1)
					this.CancelButton = btn;
			}
		}

		private static Image GetIcon(MessageBoxIcon Icon)
		{
			switch (Icon)
			{
				case MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
				case MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
				case MessageBoxIcon.Information: return SystemIcons.Information.ToBitmap();
				case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
				default: return null;
			}
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, MessageBoxDefaultButton DefaultButton)
		{
			using (iQMessageBox box = new iQMessageBox(Text, Caption, Buttons, Icon, DefaultButton))
			{
				return Owner == null ? box.ShowDialog() : box.ShowDialog(Owner);
			}
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			return Show(Owner, Text, Caption, Buttons, Icon, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons)
		{
			return Show(Owner, Text, Caption, Buttons, MessageBoxIcon.None);
		}

		public static DialogResult Show(IWin32Window Owner, string Text, string Caption)
		{
			return Show(Owner, Text, Caption, MessageBoxButtons.OK);
		}

		public static DialogResult Show(IWin32Window Owner, string Text)
		{
			return Show(Owner, Text, "");
		}

		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, MessageBoxDefaultButton DefaultButton)
		{
			return Show(null, Text, Caption, Buttons, Icon, DefaultButton);
		}

		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			return Show(null, Text, Caption, Buttons, Icon);
		}

		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons)
		{
			return Show(null, Text, Caption, Buttons);
		}

		public static DialogResult Show(string Text, string Caption)
		{
			return Show(null, Text, Caption);
		}

		public static DialogResult Show(string Text)
		{
			return Show(null, Text, "");
		}
	}
}
