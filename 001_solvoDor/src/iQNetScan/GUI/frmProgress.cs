/*
 * Runs a caller-supplied callback on a background thread while a borderless modal dialog shows an
 * animated picture, then returns the callback's result. StartBackgroupProcess creates the single
 * form and loops. It shows the dialog modally, and when ShowDialog returns it either stops because
 * the worker set finished or pumps messages while the form is hidden. The Load handler starts the
 * animation timer and the worker, which stores the result, sets finished and closes the dialog.
 * Static fields hold the one active form, so only one process runs at a time, and SetText,
 * HideProgress and UnhideProgress act on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Diagnostics;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Summary description for frmProgress
	/// </summary>
	public class frmProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblExplanation;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Timer picProcessingTimer;
		private System.Windows.Forms.ImageList picProcessingList;

		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox picProcessing;
		private System.ComponentModel.IContainer components;
		//Stuff for accessing the main thread....
		private object objReturnObject = null;
		private int picProcessingIndex = 0;
		private LoadingCallback callback = null;
		private LoadingCallbackParams callbackParams = null;
		private object[] param = null;
		/// <summary>
		/// Set by the worker. If Load runs again on a re-show, this flag keeps a second worker from
		/// starting.
		/// </summary>
		private bool executing = false;

		/// <summary>
		/// finished is set by the worker once the callback returns, and hidden is set by
		/// HideProgress and reset by UnhideProgress. The static loop polls both.
		/// </summary>
		private System.Threading.ManualResetEvent finished = new System.Threading.ManualResetEvent(false);
		private System.Threading.ManualResetEvent hidden = new System.Threading.ManualResetEvent(false);

		private static bool running = false;
		private static frmProgress progressForm = null;
		/// <summary>
		/// True once a window handle exists, so Invoke can be called. It is cleared after each
		/// Close, so SetText and HideProgress wait for the next handle.
		/// </summary>
		private static bool handleReady = false;

		#region Constructor and Dispose...
		/// <summary>
		/// Chains with no parameterised callback, so ThreadProc falls through to the parameterless
		/// one.
		/// </summary>
		private frmProgress (string initialText, LoadingCallback callbackmethod) : this(initialText, null, null)
		{
			this.callback = callbackmethod;
		}

		private frmProgress(string initialText, LoadingCallbackParams callbackmethod, params object[] methodparams)
		{
			InitializeComponent();

			this.lblExplanation.Text = initialText;
			
			this.callbackParams = callbackmethod;
			this.param = methodparams;

			this.picProcessing.Image = this.picProcessingList.Images[0];

			this.HandleCreated += new EventHandler(frmProgress_HandleCreated);
			objReturnObject = null;
			
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProgress));
			this.panel1 = new System.Windows.Forms.Panel();
			this.picProcessing = new System.Windows.Forms.PictureBox();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.lblExplanation = new System.Windows.Forms.Label();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.picProcessingTimer = new System.Windows.Forms.Timer(this.components);
			this.picProcessingList = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.OldLace;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.picProcessing);
			this.panel1.Controls.Add(this.pnlTop);
			this.panel1.Controls.Add(this.lblExplanation);
			this.panel1.Controls.Add(this.pictureBox5);
			this.panel1.Controls.Add(this.pictureBox4);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(365, 167);
			this.panel1.TabIndex = 7;
			// 
			// picProcessing
			// 
			this.picProcessing.Location = new System.Drawing.Point(152, 104);
			this.picProcessing.Name = "picProcessing";
			this.picProcessing.Size = new System.Drawing.Size(58, 51);
			this.picProcessing.TabIndex = 8;
			this.picProcessing.TabStop = false;
			// 
			// pnlTop
			// 
			this.pnlTop.BackColor = System.Drawing.Color.White;
			this.pnlTop.Controls.Add(this.pictureBox3);
			this.pnlTop.Controls.Add(this.pictureBox2);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.DockPadding.All = 5;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(363, 64);
			this.pnlTop.TabIndex = 6;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(88, 16);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(192, 40);
			this.pictureBox3.TabIndex = 1;
			this.pictureBox3.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBox2.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(5, 5);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(72, 54);
			this.pictureBox2.TabIndex = 0;
			this.pictureBox2.TabStop = false;
			// 
			// lblExplanation
			// 
			this.lblExplanation.BackColor = System.Drawing.Color.Transparent;
			this.lblExplanation.Location = new System.Drawing.Point(16, 72);
			this.lblExplanation.Name = "lblExplanation";
			this.lblExplanation.Size = new System.Drawing.Size(336, 32);
			this.lblExplanation.TabIndex = 1;
			this.lblExplanation.Text = "Loading data...";
			this.lblExplanation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox5
			// 
			this.pictureBox5.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox5.Image")));
			this.pictureBox5.Location = new System.Drawing.Point(48, 112);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(29, 32);
			this.pictureBox5.TabIndex = 10;
			this.pictureBox5.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(272, 112);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(33, 29);
			this.pictureBox4.TabIndex = 9;
			this.pictureBox4.TabStop = false;
			// 
			// picProcessingTimer
			// 
			this.picProcessingTimer.Interval = 33;
			this.picProcessingTimer.Tick += new System.EventHandler(this.picProcessingTimer_Tick);
			// 
			// picProcessingList
			// 
			this.picProcessingList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.picProcessingList.ImageSize = new System.Drawing.Size(58, 51);
			this.picProcessingList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("picProcessingList.ImageStream")));
			this.picProcessingList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(365, 167);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmProgress";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmProgress_Load);
			this.panel1.ResumeLayout(false);
			this.pnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Other events
		private void picProcessingTimer_Tick(object sender, System.EventArgs e)
		{
			try
			{
				if(this.picProcessingList != null && this.picProcessingList.Images.Count > 0)
				{
					// The index wraps around the image count: with 4 images it runs 0, 1, 2, 3, 0.
					picProcessingIndex = (picProcessingIndex + 1) % this.picProcessingList.Images.Count;
					this.picProcessing.Image = this.picProcessingList.Images[picProcessingIndex];
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
		#endregion

		private void frmProgress_Load(object sender, System.EventArgs e)
		{
			this.picProcessingTimer.Enabled = true;
			if (!executing)
			{
				Thread th = new Thread(new ThreadStart(ThreadProc));
				th.Name = "Progress Form Background Thread";
				th.Priority = ThreadPriority.Normal;
				th.Start();
			}
			
		}

		private void frmProgress_HandleCreated (object sender, EventArgs e)
		{
			handleReady = true;
		}

		private void ThreadProc ()
		{
			executing = true;
			if (callbackParams != null)
			{
				objReturnObject = callbackParams(param);
			}
			else
			{
				objReturnObject = callback();
			}
			// finished is set before Close so that, when ShowDialog returns, the loop sees it and
			// exits instead of showing the form again.
			finished.Set();
			// If the form never got a handle, the worker closes nothing, and the loop's own
			// finished check then skips ShowDialog.
			if (handleReady)
			{
				Invoke(new VoidDelegate(Close));
			}

			handleReady = false;
		}
		
		#region Start a new background process - will return when called "Hide"
		public static object StartBackgroupProcess (IWin32Window owner, string initialText, LoadingCallback callback)
		{
			return StartBackgroupProcess(owner, initialText, callback, null);
		}
		
		public static object StartBackgroupProcess (IWin32Window owner, string initialText, LoadingCallbackParams callback, params object[] param)
		{
			return StartBackgroupProcess(owner, initialText, null, callback, param);	
		}

		private static object StartBackgroupProcess (IWin32Window owner, string initialText, LoadingCallback callback, LoadingCallbackParams callbackParams, params object[] param)
		{

			if (running)
			{
				throw new Exception("Multiple Backgroup Processes are unable to run simultanoeusly");
			}
			running = true;
			
			if (callback == null)
			{
				progressForm = new frmProgress(initialText, callbackParams, param);
			}
			else
			{
				progressForm = new frmProgress(initialText, callback);
			}

			// Each pass either waits out a hidden period by pumping messages or shows the dialog
			// until the worker or HideProgress closes it.
			while (!progressForm.finished.WaitOne(0, false))
			{
				while (progressForm.hidden.WaitOne(0, false) && !progressForm.finished.WaitOne(0, false))
				{
					Application.DoEvents();
				}
				if (!progressForm.finished.WaitOne(0, false))
				{
					if (owner == null)
					{
						progressForm.StartPosition = FormStartPosition.CenterScreen;
						progressForm.ShowDialog();
					}
					else
					{
						progressForm.StartPosition = FormStartPosition.CenterParent;
						progressForm.ShowDialog(owner);
					}
				}
			}

			// The result is read before the static state is cleared, and resetting running lets
			// the next call start.
			object objReturn = progressForm.objReturnObject;
			progressForm.picProcessingTimer.Enabled = false;
			progressForm = null;
			running = false;
			return objReturn;
		}

		#endregion
		
		public static void SetText (string text)
		{
			if (running)
			{
				// Pumps messages until a handle exists, then marshals the label update onto the
				// form's thread with Invoke.
				while (!handleReady)
				{
					Application.DoEvents();
				}
				progressForm.Invoke(new TextDelegate((progressForm.SetTextInternal)), new object[] { text });
			}
		}
		
		private void SetTextInternal (string text)
		{
			this.lblExplanation.Text = text;
			this.lblExplanation.Refresh();
		}

		//Methods that allow hiding and unhiding it
		public static void HideProgress()
		{
			if (!running)
			{
				return;
			}
			while (!handleReady)
			{
				Application.DoEvents();
			}
			// hidden is set before closing, so that when ShowDialog returns the loop pumps
			// messages instead of reopening the form, until UnhideProgress resets it.
			progressForm.hidden.Set();
			progressForm.Invoke(new VoidDelegate(progressForm.Close));
			handleReady = false;
		}
		
		public static void UnhideProgress()
		{
			if (!running)
			{
				return;
			}
			progressForm.hidden.Reset();
		}

		
		public static bool InUse
		{
			get
			{
				return running;
			}
		}

		#region Delegates
		public delegate object LoadingCallback ();
		public delegate object LoadingCallbackParams (params object[] param);

		private delegate void VoidDelegate ();
		private delegate void TextDelegate (string text);
		#endregion

		
		
	}
}
