using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Printing;

using solvoDor.iQNetScan.GUI;

using iQNetScan;
using iQNetScan.DAL;

namespace solvoDor.iQNetScan.GUI
{
    public class NetScanPage : System.Windows.Forms.UserControl, IQNSPrintable
    {
		#region Generic Data Change Event

		/// <summary>
		/// These values are keys into m_hashChanged, one flag per kind of background change.
		/// </summary>
		internal enum DataChangeTypes
		{
			AppliedStandards,
			AssignedLicenses,
			Computers,
			Credentials,
			GroupMembers,
			Groups,
			GroupStandards,
			LicenseChanged,
			InstalledSoftware,
			Machines,
			MachineScans,
			RecurrenceTypes,
			ResultInstances,
			Results,
			ResultValues,
			Risks,
			RiskMembers,
			ScanComplete,
			ScanStarted,
			ScanMembers,
			Scans,
			Sequences,
			SequencesTemp,
			Settings,
			Software,
			SoftwareCategories,
			SoftwareLicenses,
			Standards,
			StandardsMembers,
			TargetTypes,
			TemplateMembers,
			Templates,
			Site,
			Sites,
			Servers
		}

		/// <summary>
		/// This data changed flag is used to signal that some data has changed behind the scenes and needs
		/// to be refreshed next time we go to this page.  Data used by a control that's not currently dispolyed
		/// can't be reloaded on the trigger because it's not on the current page(!).  If can be reloaded on
		/// every paint, but this often cause a bad user experience, hence performance was poor.
		/// </summary>
		internal void DataChanged( DataChangeTypes What )
		{
			// Setting a flag twice leaves one entry; the flag stays set until ClearDataChanged
			// wipes every flag at once, so a page cannot clear a single change type.
			m_hashChanged[ What ] = true;
		}
		internal void ClearDataChanged()
		{
			// Call this only after the page has reloaded, or changes flagged in the meantime are
			// lost.
			m_hashChanged.Clear();
		}
		/// <summary>
		/// Stores the Data Change flags 
		/// </summary>
		protected Hashtable m_hashChanged = new Hashtable();

		#endregion

		#region Visibility changed (Entered&Exit) Event

		private bool m_CurrentlyDisplayed = false;
		internal bool CurrentlyDisplayed
		{
			get { return m_CurrentlyDisplayed; }
			set { m_CurrentlyDisplayed = value; }
		}

		#endregion

		#region Common Pages Methods for All NetScanPages

		/// <summary>
		/// This is useful if you need to do anything whenever we go to this page/tab/control.  E.g. ReMerge data
		/// or Update Enabled states from data.
		/// </summary>
		internal virtual void BeforeDisplay()
		{
			return;
		}
		/// <summary>
		/// Useful after we come on a page if you need to do separately, such as update display to reflect the 
		/// current state of result set or selection. E.g. UpdateSelectedResult()
		/// </summary>
		internal virtual void AfterDisplay()
		{
			return;
		}
		/// <summary>
		/// Indicates to the page whether any unapplied changes exist, which would then be applied 
		/// when the "Save and Apply" button is clicked.
		/// </summary>
		internal virtual bool HasUnappliedChanges()
		{
			return false;
		}
		/// <summary>
		/// Pages return false unless they override this.
		/// </summary>
		internal virtual bool IsEnterprise()
		{
			return false;
		}

		#endregion

		#region IQNSPrintable Members

		internal virtual object PrintContent()
		{
			return null;
		}
		public virtual void Print()
		{
			Print(true);
		}
		public virtual void Print(bool Preview)
		{ // prints the page using the best UltraGrid object on the page

			// PrintContent is called again below, so an override should return the same grid each
			// time and not build a new object per call.
			if (PrintContent() == null) // "return" if no grids can be found
				return;

			// Create Printing Objects
			UltraGridPrintDocument uPrintDoc = new UltraGridPrintDocument();
			// The page's Tag is the document name and also the header title below, so both always
			// match.
			uPrintDoc.DocumentName = global::iQNetScan.DAL.Utils.GetString(this.Tag);
			// Assign the UltraGrid to be printed
			Type sender = PrintContent().GetType();
			// Only an exact UltraGrid is printed; a subclass of UltraGrid or any other control
			// type makes the method return without printing.
			if (sender.Equals(typeof(UltraGrid)))
			{
				uPrintDoc.Grid = PrintContent() as UltraGrid;
			}
			else
			{
				return;
			}

			// Set printing page formats
			uPrintDoc.Page.Margins.Bottom = 10;
			uPrintDoc.Page.Margins.Top = 10;
			uPrintDoc.Page.Margins.Left = 10;
			uPrintDoc.Page.Margins.Right = 10;
			uPrintDoc.PageBody.Margins.Bottom = 0;
			uPrintDoc.PageBody.Margins.Top = 0;
			uPrintDoc.PageBody.Margins.Left = 0;
			uPrintDoc.PageBody.Margins.Right = 0;
			// Columns are scaled down to fit one page width; rows still flow onto as many pages as
			// needed.
			uPrintDoc.FitWidthToPages = 1;
			// Header text
			uPrintDoc.Header.Appearance.FontData.Bold = DefaultableBoolean.True;
			uPrintDoc.Header.Appearance.FontData.Italic = DefaultableBoolean.True;
			uPrintDoc.Header.Appearance.FontData.SizeInPoints = 12;
			uPrintDoc.Header.Appearance.FontData.Name = "Trebuchet MS";
			uPrintDoc.Header.Appearance.TextVAlign = VAlign.Middle;
			uPrintDoc.Header.Height = 50;
			uPrintDoc.Header.TextLeft = global::iQNetScan.DAL.Utils.GetString(this.Tag);
			// The date and time has no colons, so it matches the print moment and reads the same
			// on every printed page.
			uPrintDoc.Header.TextRight = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");

			// Create the preview dialog
			if (Preview)
			{
				UltraPrintPreviewDialog uPrintPreview = new UltraPrintPreviewDialog();
				uPrintPreview.Document = uPrintDoc;
				uPrintPreview.DisplayPreviewStatus = true;
				uPrintPreview.AutoGeneratePreview = true;
				uPrintPreview.UseAntiAlias = true;
				uPrintPreview.Printing += new PrintingEventHandler(uPrintPreview_Printing);

				uPrintPreview.ShowDialog();
			}
			else
			{
				PrintDialog uPrintDialog = new PrintDialog();
				uPrintDialog.ShowNetwork = true;
				uPrintDialog.AllowPrintToFile = true;
				uPrintDialog.AllowSelection = false;
				uPrintDialog.AllowSomePages = true;
				uPrintDialog.Document = uPrintDoc;

				DialogResult uPDlgResult = uPrintDialog.ShowDialog(this);
				// Cancelling the dialog prints nothing and leaves the document unprinted.
				if (uPDlgResult.Equals(DialogResult.OK) == false)
				{
					return;
				}

				// The user's printer choice is copied back before printing; otherwise the default
				// printer settings would be used.
				uPrintDoc.PrinterSettings = uPrintDialog.PrinterSettings;
				uPrintDoc.Print();
			}

		}

		private void uPrintPreview_Printing(object sender, PrintingEventArgs e)
		{
			// The preview dialog's own print is cancelled so the user always picks a printer and
			// page range first; without this, printing from the preview would skip the print
			// dialog.
			e.Cancel = true;
			PrintDocument pDoc = ((UltraPrintPreviewDialog)sender).Document;
			PrintDialog uPrintDialog = new PrintDialog();
			uPrintDialog.ShowNetwork = true;
			uPrintDialog.AllowPrintToFile = true;
			uPrintDialog.AllowSelection = false;
			uPrintDialog.AllowSomePages = true;
			uPrintDialog.Document = pDoc;

			DialogResult uPDlgResult = uPrintDialog.ShowDialog(this);
			if (uPDlgResult.Equals(DialogResult.OK) == false)
			{
				return;
			}

			pDoc.PrinterSettings = uPrintDialog.PrinterSettings;
			pDoc.Print();

		}

		/// <summary>
		/// Pages return false unless they override this, even when PrintContent returns a grid.
		/// </summary>
		public virtual bool IsPrintable()
		{
			return false;
		}

		#endregion
	}
}
