/*
 * Shows a modal, message-box-style dialog that accepts OK or Yes only after the user types a given
 * confirmation word into its text box, compared without regard to case. Every public Show overload
 * fills in defaults and passes them on to the last, full overload. That overload builds the form,
 * sets the message, icon, width, visible buttons and default and cancel buttons, then plays a
 * system sound and shows the form modally. When a button is clicked, btnClick stores the matching
 * DialogResult in m_result and hides the form; Show then reads m_result and closes the form. The
 * nested XPThemes class picks the dialog's background colors to match the active Windows visual
 * style.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;

namespace solvoDor
{
	public class frmDeleteConfirm : System.Windows.Forms.Form
	{
		private Infragistics.Win.Misc.UltraLabel lblMessage;
		private System.Windows.Forms.PictureBox picQuestion;
		private System.Windows.Forms.PictureBox picInfo;
		private System.Windows.Forms.PictureBox picExclamation;
		private System.Windows.Forms.PictureBox picError;
		private Infragistics.Win.Misc.UltraButton btnIgnore;
		private Infragistics.Win.Misc.UltraButton btnRetry;
		private Infragistics.Win.Misc.UltraButton btnAbort;
		private Infragistics.Win.Misc.UltraButton btnNo;
		private Infragistics.Win.Misc.UltraButton btnYes;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private Infragistics.Win.Misc.UltraButton btnOK;
		private System.Windows.Forms.Panel panMain;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDeleteConfirm;

		/// <summary>
		/// Holds the answer that Show returns once the modal loop ends. It stays None if the form
		/// closes without a recognised button being accepted.
		/// </summary>
		private DialogResult m_result = DialogResult.None;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Set by the "LogTrace" switch in the application configuration; errors are traced only
		/// when its level includes Error.
		/// </summary>
		private static System.Diagnostics.TraceSwitch m_switchLogging = new System.Diagnostics.TraceSwitch("LogTrace", "Indicating the level of program logging");

		#region Private Declarations...
		[DllImport("winmm.dll", EntryPoint="PlaySound")]
		private static extern bool PlaySound(string lpszName, int hModule, int dwFlags);

		/// <summary>
		/// Makes PlaySound return at once, so the sound plays while the dialog is opening rather
		/// than before it.
		/// </summary>
		private const int SND_ASYNC = 0x0001;

		#endregion
		#region Theme functions
		/// <summary>
		/// Class that determines which Windows XP theme is being used, if any
		/// Required for correct colors when using Windows XP visual styles to match the title bar
		/// </summary>
		private class XPThemes
		{
			#region Enums
			/// <summary>
			/// Unknown covers any other color scheme and any system without visual styles; SetColor
			/// gives it the Blue palette.
			/// </summary>
			public enum Theme {Blue, Olive, Silver, Unknown};
			#endregion

			/// <summary>
			/// Function to return the name of the currently used theme
			/// </summary>
			/// <param name="pszThemeFileName">A buffer to return the Theme name</param>
			/// <param name="dwMaxNameChars">Number of characters in the name buffer</param>
			/// <param name="pszColorBuff">A buffer to return the Theme's color</param>
			/// <param name="cchMaxColorChars">Number of characters in the color buffer</param>
			/// <param name="pszSizeBuff">A buffer to return the Theme's size name</param>
			/// <param name="cchMaxSizeChars">Number of characters in the size buffer</param>
			/// <returns>0 on success or a HTHEME error code if unsuccessful</returns>
			[DllImport("uxtheme", CharSet = CharSet.Unicode)]
			private static extern Int32 GetCurrentThemeName(
				[MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszThemeFileName, 
				Int32 dwMaxNameChars,
				[MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszColorBuff,
				Int32 cchMaxColorChars,
				[MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszSizeBuff,
				Int32 cchMaxSizeChars);

			/// <summary>
			/// Only NT-platform systems with major version 5 and minor version 1 or higher are
			/// queried. Any other version, including major 6 and later, yields Unknown.
			/// </summary>
			public static Theme GetCurrentTheme()
			{
				Theme retTheme = Theme.Unknown;

				//Must be running Windows XP in order to have visual styles
				if ( (Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1)) 
				{
					retTheme = GetCurrentXPTheme();
				}

				return retTheme;
			}

			/// <summary>
			/// Get the Theme
			/// </summary>
			/// <returns>Theme of the current visual style (blue, olive or silver)</returns>
			private static Theme GetCurrentXPTheme()
			{
				Theme retTheme = Theme.Unknown;
				
				try
				{
					// Each buffer gets a capacity and maximum capacity of 260 characters, and the
					// same 260 is passed to the API as each buffer's size.
					int maxCount = 260;
					StringBuilder fileName = new StringBuilder(maxCount, maxCount);
					StringBuilder themeName = new StringBuilder(maxCount, maxCount);
					StringBuilder themeColor = new StringBuilder(maxCount, maxCount);
				
					// By parameter order, the second buffer (themeName) receives the color scheme
					// name and the third receives the size name. The switch below maps only three
					// scheme names; any other name leaves Unknown.
					int result = GetCurrentThemeName(fileName, maxCount, themeName, maxCount, themeColor, maxCount);
				
					switch (themeName.ToString())
					{
						case "NormalColor":
							retTheme = Theme.Blue;
							break;
						case "HomeStead":
							retTheme = Theme.Olive;
							break;
						case "Metallic":
							retTheme = Theme.Silver;
							break;
					}
				}
				catch (Exception err)
				{
					// A failed call, such as uxtheme being unavailable, is logged and the method
					// falls back to Unknown.
					Trace.WriteLineIf(m_switchLogging.TraceError, err.ToString());
				}

				return retTheme;
			}
		}
		#endregion
		#region Construction & Destruction
		/// <summary>
		/// The constructor is private, so instances come only from Show. It stores the word the
		/// user must type, which btnClick compares against.
		/// </summary>
		private frmDeleteConfirm(string deleteconfirm)
		{
			InitializeComponent();
			this.m_deleteconfirm = deleteconfirm;

			// Set the correct color for the dialog based on XP Themes
			SetColor();
		}
		/// <summary>
		/// The form's BackColor shows as the margin around panMain, which sits at (8,8) inside the
		/// client area. The panel carries the lighter tone of the same palette.
		/// </summary>
		protected void SetColor()
		{
			switch ( frmDeleteConfirm.XPThemes.GetCurrentTheme() )
			{
				case XPThemes.Theme.Blue:
				case XPThemes.Theme.Unknown:
					this.BackColor = Color.FromArgb(122, 160, 230);
					this.panMain.BackColor = System.Drawing.Color.FromArgb(211, 228, 251);
					break;
				case XPThemes.Theme.Olive:
					this.BackColor = Color.FromArgb(191, 199, 158);
					this.panMain.BackColor = System.Drawing.Color.FromArgb(238, 246, 228);
					break;
				case XPThemes.Theme.Silver:
					this.BackColor = Color.FromArgb(193, 192, 203);
					this.panMain.BackColor = System.Drawing.Color.FromArgb(242, 240, 255);
					break;
			}
		}

		/// <summary>
		/// Disposes the designer components container only on an explicit dispose, then lets the
		/// base form release its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// All seven buttons and all four icons start hidden and out of the tab order; Show reveals
		/// only the ones it needs. The four icons share one location, so at most one is shown.
		/// Every button is wired to btnClick, which tells them apart by Name, so the names must
		/// match its case labels.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDeleteConfirm));
			this.panMain = new System.Windows.Forms.Panel();
			this.txtDeleteConfirm = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblMessage = new Infragistics.Win.Misc.UltraLabel();
			this.picQuestion = new System.Windows.Forms.PictureBox();
			this.picInfo = new System.Windows.Forms.PictureBox();
			this.picExclamation = new System.Windows.Forms.PictureBox();
			this.picError = new System.Windows.Forms.PictureBox();
			this.btnIgnore = new Infragistics.Win.Misc.UltraButton();
			this.btnRetry = new Infragistics.Win.Misc.UltraButton();
			this.btnAbort = new Infragistics.Win.Misc.UltraButton();
			this.btnNo = new Infragistics.Win.Misc.UltraButton();
			this.btnYes = new Infragistics.Win.Misc.UltraButton();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.btnOK = new Infragistics.Win.Misc.UltraButton();
			this.panMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtDeleteConfirm)).BeginInit();
			this.SuspendLayout();
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panMain.Controls.Add(this.txtDeleteConfirm);
			this.panMain.Controls.Add(this.lblMessage);
			this.panMain.Controls.Add(this.picQuestion);
			this.panMain.Controls.Add(this.picInfo);
			this.panMain.Controls.Add(this.picExclamation);
			this.panMain.Controls.Add(this.picError);
			this.panMain.Controls.Add(this.btnIgnore);
			this.panMain.Controls.Add(this.btnRetry);
			this.panMain.Controls.Add(this.btnAbort);
			this.panMain.Controls.Add(this.btnNo);
			this.panMain.Controls.Add(this.btnYes);
			this.panMain.Controls.Add(this.btnCancel);
			this.panMain.Controls.Add(this.btnOK);
			this.panMain.Location = new System.Drawing.Point(8, 8);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(548, 124);
			this.panMain.TabIndex = 0;
			// 
			// txtDeleteConfirm
			// 
			this.txtDeleteConfirm.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.txtDeleteConfirm.Location = new System.Drawing.Point(192, 60);
			this.txtDeleteConfirm.Name = "txtDeleteConfirm";
			this.txtDeleteConfirm.Size = new System.Drawing.Size(164, 21);
			this.txtDeleteConfirm.TabIndex = 24;
			// 
			// lblMessage
			// 
			appearance1.TextHAlign = Infragistics.Win.HAlign.Center;
			this.lblMessage.Appearance = appearance1;
			this.lblMessage.AutoSize = true;
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Location = new System.Drawing.Point(13, 34);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(50, 14);
			this.lblMessage.TabIndex = 12;
			this.lblMessage.Text = "Message";
			// 
			// picQuestion
			// 
			this.picQuestion.BackColor = System.Drawing.Color.Transparent;
			this.picQuestion.Image = ((System.Drawing.Image)(resources.GetObject("picQuestion.Image")));
			this.picQuestion.Location = new System.Drawing.Point(12, 24);
			this.picQuestion.Name = "picQuestion";
			this.picQuestion.Size = new System.Drawing.Size(32, 32);
			this.picQuestion.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picQuestion.TabIndex = 23;
			this.picQuestion.TabStop = false;
			this.picQuestion.Visible = false;
			// 
			// picInfo
			// 
			this.picInfo.BackColor = System.Drawing.Color.Transparent;
			this.picInfo.Image = ((System.Drawing.Image)(resources.GetObject("picInfo.Image")));
			this.picInfo.Location = new System.Drawing.Point(12, 24);
			this.picInfo.Name = "picInfo";
			this.picInfo.Size = new System.Drawing.Size(32, 32);
			this.picInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picInfo.TabIndex = 22;
			this.picInfo.TabStop = false;
			this.picInfo.Visible = false;
			// 
			// picExclamation
			// 
			this.picExclamation.BackColor = System.Drawing.Color.Transparent;
			this.picExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picExclamation.Image")));
			this.picExclamation.Location = new System.Drawing.Point(12, 24);
			this.picExclamation.Name = "picExclamation";
			this.picExclamation.Size = new System.Drawing.Size(32, 32);
			this.picExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picExclamation.TabIndex = 21;
			this.picExclamation.TabStop = false;
			this.picExclamation.Visible = false;
			// 
			// picError
			// 
			this.picError.BackColor = System.Drawing.Color.Transparent;
			this.picError.Image = ((System.Drawing.Image)(resources.GetObject("picError.Image")));
			this.picError.Location = new System.Drawing.Point(12, 24);
			this.picError.Name = "picError";
			this.picError.Size = new System.Drawing.Size(32, 32);
			this.picError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picError.TabIndex = 20;
			this.picError.TabStop = false;
			this.picError.Visible = false;
			// 
			// btnIgnore
			// 
			this.btnIgnore.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnIgnore.Location = new System.Drawing.Point(465, 88);
			this.btnIgnore.Name = "btnIgnore";
			this.btnIgnore.TabIndex = 19;
			this.btnIgnore.TabStop = false;
			this.btnIgnore.Text = "Ignore";
			this.btnIgnore.Visible = false;
			this.btnIgnore.Click += new EventHandler(this.btnClick);
			// 
			// btnRetry
			// 
			this.btnRetry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnRetry.Location = new System.Drawing.Point(389, 88);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.TabIndex = 18;
			this.btnRetry.TabStop = false;
			this.btnRetry.Text = "Retry";
			this.btnRetry.Visible = false;
			this.btnRetry.Click += new EventHandler(this.btnClick);
			// 
			// btnAbort
			// 
			this.btnAbort.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnAbort.Location = new System.Drawing.Point(313, 88);
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.TabIndex = 17;
			this.btnAbort.TabStop = false;
			this.btnAbort.Text = "Abort";
			this.btnAbort.Visible = false;
			this.btnAbort.Click += new EventHandler(this.btnClick);
			// 
			// btnNo
			// 
			this.btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnNo.Location = new System.Drawing.Point(237, 88);
			this.btnNo.Name = "btnNo";
			this.btnNo.TabIndex = 16;
			this.btnNo.TabStop = false;
			this.btnNo.Text = "No";
			this.btnNo.Visible = false;
			this.btnNo.Click += new EventHandler(this.btnClick);
			// 
			// btnYes
			// 
			this.btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnYes.Location = new System.Drawing.Point(161, 88);
			this.btnYes.Name = "btnYes";
			this.btnYes.TabIndex = 15;
			this.btnYes.TabStop = false;
			this.btnYes.Text = "Yes";
			this.btnYes.Visible = false;
			this.btnYes.Click += new EventHandler(this.btnClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.Location = new System.Drawing.Point(85, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 14;
			this.btnCancel.TabStop = false;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new EventHandler(this.btnClick);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOK.Location = new System.Drawing.Point(9, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 13;
			this.btnOK.TabStop = false;
			this.btnOK.Text = "OK";
			this.btnOK.Visible = false;
			this.btnOK.Click += new EventHandler(this.btnClick);
			// 
			// frmDeleteConfirm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(566, 140);
			this.ControlBox = false;
			this.Controls.Add(this.panMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmDeleteConfirm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "iQMessageBox";
			this.panMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtDeleteConfirm)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region Message Box Functions
		/// <summary>
		/// The result is stored and the form is hidden. Hiding a modal form ends ShowDialog in the
		/// calling Show. Any exception in the switch, for example from a null confirmation word, is
		/// swallowed and the form still hides with m_result unchanged.
		/// </summary>
		private void btnClick(object sender, System.EventArgs e)
		{
			try
			{
				Control ctrl = (Control)sender;
				switch(ctrl.Name)
				{
					case "btnOK":
						// Both sides are upper-cased, so typing "delete" matches a confirmation
						// word of "DELETE".
						if (this.txtDeleteConfirm.Text.ToUpper() == m_deleteconfirm.ToUpper())
							m_result = DialogResult.OK;
						else
						{
							solvoDor.iQNetScan.iQMessageBox.Show(this, "The confirmation text is incorrect", "Delete Confirmation", MessageBoxButtons.OK, MessageBoxIcon.Information);
							// Returning before Hide keeps the dialog open so the user can correct
							// the text.
							return;
						}
						break;
					case "btnCancel":
						m_result = DialogResult.Cancel;
						break;
					case "btnYes":
						if (this.txtDeleteConfirm.Text.ToUpper() == m_deleteconfirm.ToUpper())
							m_result = DialogResult.Yes;
						else
						{
							solvoDor.iQNetScan.iQMessageBox.Show(this, "The confirmation text is incorrect", "Delete Confirmation", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return;
						}
						break;
					case "btnNo":
						m_result = DialogResult.No;
						break;
					case "btnAbort":
						m_result = DialogResult.Abort;
						break;
					case "btnRetry":
						m_result = DialogResult.Retry;
						break;
					case "btnIgnore":
						m_result = DialogResult.Ignore;
						break;
					default:
						m_result = DialogResult.None;
						break;
				}
			}
			catch { }
			this.Hide();
		}
		
		/// <summary>
		/// The shorter overloads default the caption to Application.ProductName, the buttons to OK,
		/// the icon to None, the default button to Button1 and the owner to null.
		/// </summary>
		public static DialogResult Show(string text,string deleteconfirm)
		{
			return frmDeleteConfirm.Show(text,Application.ProductName,deleteconfirm);
		}
		public static DialogResult Show(string text, string caption,string deleteconfirm)
		{
			return frmDeleteConfirm.Show(text,caption,MessageBoxButtons.OK,deleteconfirm);
		}
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons,string deleteconfirm)
		{
			return frmDeleteConfirm.Show(text,caption,buttons,MessageBoxIcon.None,deleteconfirm);
		}
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,string deleteconfirm)
		{
			return frmDeleteConfirm.Show(text,caption,buttons,icon,MessageBoxDefaultButton.Button1,deleteconfirm);
		}
		public static DialogResult Show(string text,string caption,MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,string deleteconfirm)
		{
			return Show((IWin32Window)null, text,caption,buttons,icon,defaultButton,deleteconfirm);
		}
		public static DialogResult Show(IWin32Window owner, string text,string deleteconfirm)
		{
			return Show(owner, text,Application.ProductName,deleteconfirm);
		}
		public static DialogResult Show(IWin32Window owner, string text, string caption,string deleteconfirm)
		{
			return Show(owner, text, caption,MessageBoxButtons.OK,deleteconfirm);
		}
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,string deleteconfirm)
		{
			return Show(owner, text, caption, buttons, MessageBoxIcon.None,deleteconfirm);
		}
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,string deleteconfirm)
		{
			return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1,deleteconfirm);
		}
		public static DialogResult Show(IWin32Window owner, string text,string caption,MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,string deleteconfirm)
		{
			DialogResult retResult = DialogResult.None;
			try
			{
				frmDeleteConfirm dlg = new frmDeleteConfirm(deleteconfirm);

				// The instruction quoting the confirmation word is appended on a new line of the
				// message.
				dlg.lblMessage.Text = text + "\nTo confirm please type '" + deleteconfirm + "' in the box below";

				// An empty caption becomes "Message". A null caption throws here, and the catch
				// below then returns None.
				if(caption.Length == 0)
					caption = "Message";
				dlg.Text = caption;
				int nImageWidth = 0;
				switch(icon)
				{
					case MessageBoxIcon.Warning:
						dlg.picExclamation.Visible = true;
						nImageWidth = dlg.picExclamation.Width + 5;
						break;
					case MessageBoxIcon.Information:
						dlg.picInfo.Visible = true;
						nImageWidth = dlg.picInfo.Width + 5;
						break;
					case MessageBoxIcon.Question:
						dlg.picQuestion.Visible = true;
						nImageWidth = dlg.picQuestion.Width + 5;
						break;
					case MessageBoxIcon.Error:
						dlg.picError.Visible = true;
						nImageWidth = dlg.picError.Width + 5;
						break;
					default:
						break;
				}
				// Makes room for the icon; with a 32-pixel icon the label moves from 13 to 13 + 37
				// = 50.
				dlg.lblMessage.Left += nImageWidth;

				// Getting Handle creates the window so the text can be measured with its real
				// font.
				Graphics g = Graphics.FromHwnd(dlg.Handle);
				SizeF sz = g.MeasureString(dlg.lblMessage.Text,dlg.lblMessage.Font);
				// The message width is at least 200. For example, text measuring 150 with an icon
				// gives a form width of 200 + 45 + 37 = 282. panMain is anchored on all sides, so
				// it follows this width.
				sz.Width = Math.Max(200,sz.Width);
				dlg.Width = (int)(sz.Width + 45 + nImageWidth);

				switch(buttons)
				{
					case MessageBoxButtons.AbortRetryIgnore:
						dlg.btnAbort.Visible = true;
						dlg.btnRetry.Visible = true;
						dlg.btnIgnore.Visible = true;
						dlg.btnAbort.TabStop = true;
						dlg.btnRetry.TabStop = true;
						dlg.btnIgnore.TabStop = true;

						// Retry is centred on the panel, with Abort and Ignore placed 4 pixels to
						// its left and right.
						dlg.btnRetry.Left = (dlg.panMain.Width - dlg.btnRetry.Width) /2;
						dlg.btnAbort.Left = dlg.btnRetry.Left - dlg.btnAbort.Width - 4;
						dlg.btnIgnore.Left = dlg.btnRetry.Right + 4;

						if (defaultButton == MessageBoxDefaultButton.Button1)
							dlg.AcceptButton = dlg.btnAbort;
						else if (defaultButton == MessageBoxDefaultButton.Button2)
							dlg.AcceptButton = dlg.btnRetry;
						else if (defaultButton == MessageBoxDefaultButton.Button3)
							dlg.AcceptButton = dlg.btnIgnore;
						break;
					case MessageBoxButtons.OK:
						dlg.btnOK.Visible = true;
						dlg.btnOK.TabStop = true;
						dlg.btnOK.Left = (dlg.panMain.Width - dlg.btnOK.Width)/2;
						dlg.AcceptButton = dlg.btnOK;
						break;
					case MessageBoxButtons.OKCancel:
						dlg.btnOK.Visible = true;
						dlg.btnCancel.Visible = true;
						dlg.btnOK.TabStop = true;
						dlg.btnCancel.TabStop = true;

						// The pair is centred as one block. With a 300-pixel panel and two
						// 75-pixel buttons, OK goes at (300 - 75 - 75 - 4) / 2 = 73 and Cancel at
						// 73 + 75 + 4 = 152.
						dlg.btnOK.Left = (dlg.panMain.Width - dlg.btnOK.Width - dlg.btnCancel.Width - 4)/2;
						dlg.btnCancel.Left = dlg.btnOK.Right + 4;

						if (defaultButton == MessageBoxDefaultButton.Button2)
							dlg.AcceptButton = dlg.btnCancel;
						else
							dlg.AcceptButton = dlg.btnOK;
						// Escape clicks Cancel, which closes the dialog without checking the
						// confirmation text.
						dlg.CancelButton = dlg.btnCancel;
						break;
					case MessageBoxButtons.RetryCancel:
						dlg.btnRetry.Visible = true;
						dlg.btnCancel.Visible = true;
						dlg.btnRetry.TabStop = true;
						dlg.btnCancel.TabStop = true;

						dlg.btnRetry.Left = (dlg.panMain.Width - dlg.btnRetry.Width - dlg.btnCancel.Width - 4)/2;
						dlg.btnCancel.Left = dlg.btnRetry.Right + 4;

						if (defaultButton == MessageBoxDefaultButton.Button2)
							dlg.AcceptButton = dlg.btnCancel;
						else
							dlg.AcceptButton = dlg.btnRetry;
						dlg.CancelButton = dlg.btnCancel;
						break;
					case MessageBoxButtons.YesNo:
						dlg.btnYes.Visible = true;
						dlg.btnNo.Visible = true;
						dlg.btnYes.TabStop = true;
						dlg.btnNo.TabStop = true;

						dlg.btnYes.Left = (dlg.panMain.Width - dlg.btnYes.Width - dlg.btnNo.Width - 4)/2;
						dlg.btnNo.Left = dlg.btnYes.Right + 4;

						if (defaultButton == MessageBoxDefaultButton.Button2)
							dlg.AcceptButton = dlg.btnNo;
						else
							dlg.AcceptButton = dlg.btnYes;
						// No serves as the Escape button here, since this layout has no Cancel.
						dlg.CancelButton = dlg.btnNo;
						break;
					case MessageBoxButtons.YesNoCancel:
						dlg.btnYes.Visible = true;
						dlg.btnNo.Visible = true;
						dlg.btnCancel.Visible = true;
						dlg.btnYes.TabStop = true;
						dlg.btnNo.TabStop = true;
						dlg.btnCancel.TabStop = true;

						// With three buttons, the middle one is centred and the other two are
						// placed 4 pixels to either side, as in AbortRetryIgnore.
						dlg.btnNo.Left = (dlg.panMain.Width - dlg.btnNo.Width)/2;
						dlg.btnYes.Left = dlg.btnNo.Left - dlg.btnYes.Width - 4;
						dlg.btnCancel.Left = dlg.btnNo.Right + 4;;

						if (defaultButton == MessageBoxDefaultButton.Button1)
							dlg.AcceptButton = dlg.btnYes;
						else if (defaultButton == MessageBoxDefaultButton.Button2)
							dlg.AcceptButton = dlg.btnNo;
						else if (defaultButton == MessageBoxDefaultButton.Button3)
							dlg.AcceptButton = dlg.btnCancel;
						dlg.CancelButton = dlg.btnCancel;
						break;
				}
				((Control)dlg.AcceptButton).Select();

				// Each icon plays its matching system sound; the None icon plays nothing.
				switch(icon)
				{
					case MessageBoxIcon.Warning:
						Sound('!');
						break;
					case MessageBoxIcon.Information:
						Sound('i');
						break;
					case MessageBoxIcon.Question:
						Sound('?');
						break;
					case MessageBoxIcon.Error:
						Sound('x');
						break;
					default:
						break;
				}

				// With an owner, the dialog is modal to that window; otherwise it uses the active
				// window.
				if (owner!=null)
					dlg.ShowDialog(owner);
				else
					dlg.ShowDialog();
				// This runs after the modal loop ends, when btnClick has hidden the form; Close
				// then ends the form.
				retResult = dlg.m_result;
				dlg.Close();
			}
			catch(Exception ex)
			{
				// Any failure while building or showing the dialog is logged, and the caller
				// receives None.
				Trace.WriteLineIf(m_switchLogging.TraceError, ex); 
			}

			return retResult;
			
		}
		#endregion
		#region WAVEFORM APIs
		/// <summary>
		/// Maps the icon symbol to a system sound alias name. An unrecognised symbol leaves the
		/// name null, so nothing plays, and any error from the call is ignored.
		/// </summary>
		private static void Sound(char Symbol)
		{
			try
			{
				string lpszName = null;

				switch (Symbol)
				{
					case 'i':       // information symbol
						lpszName = "SystemAsterisk";
						break;
					case '?':       // question symbol
						lpszName = "SystemNotification";
						break;
					case '!':       // exclamation
						lpszName = "SystemExclamation";
						break;
					case 'x':       // error symbol
						lpszName = "SystemHand";
						break;
				}

				if (lpszName != null)
					PlaySound(lpszName, 0, SND_ASYNC);
			}
			catch { }
		}
		#endregion

		/// <summary>
		/// This is the expected confirmation word, set by the constructor and checked by btnClick
		/// for the OK and Yes buttons.
		/// </summary>
		private string m_deleteconfirm;
	}
}
