using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace solvoDor.iQNetScan.GUI
{
	/// <summary>
	/// Form that handles multi-threaded progress indication on Windows Forms
	/// </summary>
	public class frmProgress : System.Windows.Forms.Form
	{
		#region Members
		/// <summary>
		/// Static, so only one progress form can exist per process. InUse exposes this flag, and
		/// StartBackgroupProcess refuses a second call while it is true.
		/// </summary>
		private static bool					running = false;
		/// <summary>
		/// Written on the background thread before finished is set, and read by the caller only
		/// after the wait loop ends.
		/// </summary>
		private object						objReturnObject = null;
		private int							picProcessingIndex = 0;
		private static frmProgress			progressForm = null;

		//we use callback to handle function that return value, while callbackparams for variable parameters func
		private LoadingCallback				callback = null;
		private LoadingCallbackParams		callbackParams = null;
		private object[]					param = null;

		/// <summary>
		/// finished is set once the callback returns and is never reset. HideProgress sets hidden
		/// and UnhideProgress resets it. The wait loop in StartBackgroupProcess checks both.
		/// </summary>
		private ManualResetEvent			finished = new ManualResetEvent(false);
		private ManualResetEvent			hidden = new ManualResetEvent(false);

		/// <summary>
		/// Static flag: set when the form's handle is created and cleared after each Close. SetText
		/// and HideProgress wait on it before touching the form.
		/// </summary>
		private static bool			handleReady = false;

		public delegate object LoadingCallback();
		public delegate object LoadingCallbackParams(params object[] param);
		private delegate void TextDelegate(string text);

		#endregion

		#region Construction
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

		/// <summary>
		/// formshow for background process: callback don't have parameters
		/// </summary>
		/// <param name="initialText"></param>
		/// <param name="callbackmethod"></param>
		private frmProgress(string initialText, LoadingCallback callbackmethod) : this(initialText, (LoadingCallbackParams)null, null)
		{	
			// Assigned after the chained constructor has left callbackParams null. ThreadProc
			// calls callback only when callbackParams is null.
			this.callback = callbackmethod;
		}

		/// <summary>
		/// ThreadProc sets this itself, so a later Load, such as when the dialog is shown again
		/// after HideProgress, does not start the callback a second time.
		/// </summary>
		private bool executing = false;

		/// <summary>
		/// formshow for background process: callback CAN have parameters
		/// </summary>
		/// <param name="initialText"></param>
		/// <param name="callbackmethod"></param>
		/// <param name="methodparams"></param>
		private frmProgress(string initialText, LoadingCallbackParams callbackmethod, params object[] methodparams)
		{
			InitializeComponent();

			this.lblExplanation.Text = initialText;
			this.callbackParams = callbackmethod;
			this.param = methodparams;
			// First frame shown. The timer then advances from index 1.
			this.picProcessing.Image = this.picProcessingList.Images[0];

			//we call load function when the window handle is created
			this.HandleCreated += new EventHandler(frmProgress_HandleCreated);

			//clear object first
			this.objReturnObject = null;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion




		#region Designer generated code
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
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(88, 16);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(192, 40);
            this.pictureBox3.TabIndex = 1;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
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
            this.lblExplanation.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(48, 112);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(29, 32);
            this.pictureBox5.TabIndex = 10;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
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

		#region Helper Functions

		/// <summary>
		/// starts the animation and the background work when the form is loaded
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmProgress_Load(object sender, System.EventArgs e)
		{
			//fire the image changing timer
			this.picProcessingTimer.Enabled = true;

			//if no progress are executing, we create a new thread to run
			if(!executing)
			{
				// The callback runs off the UI thread so ShowDialog keeps pumping messages and the
				// animation timer keeps ticking. Starting it from Load means the form is already
				// being shown when the work begins.
				Thread thr = new Thread(new ThreadStart(this.ThreadProc));
				thr.Name = "Progress Form Background Thread";
				thr.Priority = ThreadPriority.Normal;
				thr.Start();
			}	
		}

		/// <summary>
		/// Sets the handle created flag so the main thread knows it can call invoke
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmProgress_HandleCreated(object sender, EventArgs e)
		{
			//notify the main thread can now use invoke etc
			handleReady = true;
		}

		/// <summary>
		/// Static method for starting the background thread using simple callback
		/// </summary>
		/// <param name="owner">owner form to pass for dialog (null for central screen)</param>
		/// <param name="initialText">initial text for display</param>
		/// <param name="callback">Callback function</param>
		/// <returns></returns>
		public static object StartBackgroupProcess(IWin32Window owner, string initialText, LoadingCallback callback)
		{
			// The null binds to callbackParams of the private overload, and param becomes an empty
			// array.
			return StartBackgroupProcess(owner, initialText, callback, null);
		}

		/// <summary>
		/// Static method for starting the background thread using callback with Parameters
		/// </summary>
		/// <param name="owner">owner form to pass for dialog (null for central screen)</param>
		/// <param name="initialText">initial text for display</param>
		/// <param name="callback">Callback function</param>
		/// <param name="param">Parameters to Pass to the callback function</param>
		/// <returns></returns>
		public static object StartBackgroupProcess(IWin32Window owner, string initialText, LoadingCallbackParams callback, params object[] param)
		{
			return StartBackgroupProcess(owner, initialText, null, callback, param);
		}

		/// <summary>
		/// Static method for starting the background thread
		/// </summary>
		/// <param name="owner">owner form to pass for dialog (null for central screen)</param>
		/// <param name="initialText">initial text for display</param>
		/// <param name="callback">the function to callback, with non-variable parameters, can set to null if callbackParams is not null</param>
		/// <param name="callbackParams">the function to callback, with variable parameters, can set to null if callback is not null</param>
		/// <param name="param">the parameters passed to callbackParams</param>
		/// <returns></returns>
		private static object StartBackgroupProcess(IWin32Window owner, string initialText, LoadingCallback callback, LoadingCallbackParams callbackParams, params object[] param)
		{
			//check if in use now externally: cannot open multiple back ground process forms
			if(InUse == true)
				throw new Exception("Multiple Backgroup Processes are unable to run simultanoeusly");

			//notify it's running
			running = true;
			// If both callbacks are given, the parameterless one is used.
			if (callback != null)
				progressForm = new frmProgress(initialText, callback);
			else
				progressForm = new frmProgress(initialText, callbackParams, param);

			//While the background process has not finished
			while (!progressForm.finished.WaitOne(0, false))
			{
				//clear messages
				while (progressForm.hidden.WaitOne(0, false) && !progressForm.finished.WaitOne(0, false))
					Application.DoEvents();

				//if it is finished, exit
				if (!progressForm.finished.WaitOne(0, false))
				{
					//is there an owner?
					if(owner == null)
					{
						//no- show form in centre of screen
						progressForm.StartPosition = FormStartPosition.CenterScreen;
						//show the dialog box
						progressForm.ShowDialog();
					}
					else
					{
						//yes- show form centred on owner
						progressForm.StartPosition = FormStartPosition.CenterParent;
						//show the dialog box
						progressForm.ShowDialog(owner);
					}
				}
			}

			// Reached only after finished is set. Each ShowDialog returns when the form is closed.
			// If ThreadProc closed it, the loop ends. If HideProgress closed it, messages are
			// pumped until UnhideProgress resets hidden or the work finishes, and then the same form
			// is shown again if the work goes on.
			object ret = progressForm.objReturnObject;

			//stop animation
			progressForm.picProcessingTimer.Enabled = false;
			progressForm = null;
				
			//reset run status
			running = false;

			return ret;
		}

		/// <summary>
		/// Sets the text of the form
		/// </summary>
		/// <param name="text"></param>
		public static void SetText(string text)
		{
			//don't bother if not runnning
			if(!running)
				return;	

			// Invoke needs a created handle, so this pumps messages until HandleCreated has fired.
			while(!handleReady)
				Application.DoEvents();

			//call set text method
			progressForm.Invoke(new TextDelegate(progressForm.SetTextInternal), new object[] {text});

		}

		/// <summary>
		/// Sets the text of the label
		/// </summary>
		/// <param name="text"></param>
		private void SetTextInternal(string text)
		{
			lblExplanation.Text = text;
			// Repaints at once rather than waiting for the next paint message.
			lblExplanation.Refresh();
		}


		private delegate void VoidDelegate();

		/// <summary>
		/// Hides the progress
		/// </summary>
		public static void HideProgress()
		{
			//don't bother if not runnning
			if(!running)
				return;	

			while(!handleReady)
				Application.DoEvents();

			// hidden is set before Close so that, when ShowDialog returns, the wait loop pumps
			// messages instead of reopening the form. The form is closed on its own thread, and
			// the close is waited for, so the flag is cleared only once the shown form is closed.
			progressForm.hidden.Set();
			progressForm.Invoke(new VoidDelegate(progressForm.Close));
			// Cleared so later SetText calls wait for HandleCreated to fire again.
			handleReady = false;
		
		}

		/// <summary>
		/// Unhide progress
		/// </summary>
		public static void UnhideProgress()
		{
			if (!running)
				return;

			// Lets the wait loop leave its pump and show the form again. The callback keeps
			// running the whole time.
			progressForm.hidden.Reset();
		}


		#endregion

		#region Callback Handling
		/// <summary>
		/// The result is stored before finished is set, so the caller never reads it early.
		/// finished is set before Close, so the returning ShowDialog ends the loop instead of
		/// reshowing the form.
		/// </summary>
		private void ThreadProc()
		{
            executing = true;

            //if it is not process with variable parameter
            if (callbackParams == null)
                objReturnObject = callback();
            else
                objReturnObject = callbackParams(param);

            //notify it's done
            finished.Set();

            //close the popup form on its own thread
            if (handleReady)
                this.Invoke(new VoidDelegate(this.Close));
            // Same reset as in HideProgress.
            handleReady = false;
        }
        #endregion

        #region Timer
        void picProcessingTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (picProcessingList != null && picProcessingList.Images.Count > 0)
                {
                    // Wraps to 0. With 12 frames the index runs 1 to 11, then 0, 1 and so on. At
                    // 33 ms per tick that is about 30 frames a second.
                    picProcessingIndex = ++picProcessingIndex % picProcessingList.Images.Count;
                    picProcessing.Image = picProcessingList.Images[picProcessingIndex];
                }
            }
            catch (Exception xx)
            {
                // Frame errors are traced and swallowed so they do not end the dialog.
                Trace.WriteLine(xx);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns whether the Progress class has been instantiated or not
        /// </summary>
        public static bool InUse { get { return running; } }
        #endregion
    }
}
