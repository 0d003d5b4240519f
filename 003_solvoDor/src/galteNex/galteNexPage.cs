/*
 * Serves as a base UserControl for plug-in pages: it records which kinds of data changed and
 * prints the page's grid. Subclasses override BeforeDisplay, HasUnappliedChanges, PrintContent and
 * IsPrintable; the defaults do nothing, report no pending changes, supply nothing to print and
 * report the page as not printable. Print builds a landscape grid document from PrintContent, then
 * either opens a preview, whose print button is sent through a PrintDialog, or opens the
 * PrintDialog directly. SetDataChanged passes a change up to the owning m_iqf, while DataChanged
 * records it on this page.
 */
using System;
using System.Collections;

using System.Data;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Text;


using iQNetScan.DAL;
using solvoDor.iQNetScan;

using solvoDor.obsaVik;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Printing;


namespace solvoDor.galteNex
{
  public class galteNexPage : UserControl, IQNSPrintable
  {
    internal enum DataChangeTypes
    {
      Locations,
      CostCentres,
      Departments,
      Suppliers,
      Categories,
      Owners,
      Assets,
      Site
    }


    public galteNexPage()
    {
    }


    /// <summary>
    /// Keyed by DataChangeTypes with the value true; flagging the same kind again overwrites its
    /// entry, and nothing here removes entries.
    /// </summary>
    protected Hashtable m_hashChanged = new Hashtable();


    internal galteNex m_iqf = null;

    /// <summary>
    /// The plug-in's logging switch, for the pages' trace lines.
    /// </summary>
    internal static System.Diagnostics.TraceSwitch LogTrace
    {
      get { return galteNex.LogTrace; }
    }

    internal virtual void BeforeDisplay()
    {
    }

    internal virtual bool HasUnappliedChanges()
    {
      return false;
    }

    internal void DataChanged(DataChangeTypes What)
    {
      m_hashChanged[What] = true;
    }


    /// <summary>
    /// Does nothing while m_iqf is null, so changes raised before the page has an owner are
    /// dropped.
    /// </summary>
    internal void SetDataChanged(DataChangeTypes What)
    {
      if (m_iqf != null)
      {
        m_iqf.DataChanged(What);
      }
    }

    #region IQNSPrintable Members

    internal virtual Object PrintContent()
    {
      return null;
    }

    public virtual void Print()
    {
      Print(true);
    }

    public virtual void Print(bool Preview)
    {
      // PrintContent is called up to three times in this method, so an override should return the
      // same object on each call.
      if (PrintContent() == null)
      {
        return;
      }

      UltraGridPrintDocument docPrint = new UltraGridPrintDocument();

      docPrint.DocumentName = Utils.GetString(this.Tag);

      Type t = PrintContent().GetType();

      // Equals compares exact types, so a subclass of UltraGrid or any other content makes Print
      // return without printing.
      if (t.Equals(typeof(UltraGrid)))
      {
        docPrint.Grid = PrintContent() as UltraGrid;
      }
      else
      {
        return;
      }

      // The page and default settings get 5-unit margins while the body gets none; FitWidthToPages
      // = 1 scales the grid so its full width fits one page.
      docPrint.DefaultPageSettings.Landscape = true;

      docPrint.DefaultPageSettings.Margins.Bottom = 5;
      docPrint.DefaultPageSettings.Margins.Top = 5;
      docPrint.DefaultPageSettings.Margins.Left = 5;
      docPrint.DefaultPageSettings.Margins.Right = 5;
      docPrint.Page.Margins.Bottom = 5;
      docPrint.Page.Margins.Top = 5;
      docPrint.Page.Margins.Left = 5;
      docPrint.Page.Margins.Right = 5;

      docPrint.PageBody.Margins.Bottom = 0;
      docPrint.PageBody.Margins.Top = 0;
      docPrint.PageBody.Margins.Left = 0;
      docPrint.PageBody.Margins.Right = 0;

      docPrint.FitWidthToPages = 1;
      
      docPrint.Header.Appearance.FontData.Bold = DefaultableBoolean.True;
      docPrint.Header.Appearance.FontData.Italic = DefaultableBoolean.True;
      docPrint.Header.Appearance.FontData.SizeInPoints = 12;
      docPrint.Header.Appearance.FontData.Name = "Trebuchet MS";
      docPrint.Header.Appearance.TextVAlign = VAlign.Bottom;

      docPrint.Header.Height = 50;

      docPrint.Header.TextLeft = Utils.GetString(Tag);
      docPrint.Header.TextRight = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");

      if (Preview)
      {
        UltraPrintPreviewDialog uPrintPreview = new UltraPrintPreviewDialog();
        uPrintPreview.Document = docPrint;
        uPrintPreview.DisplayPreviewStatus = true;
        uPrintPreview.AutoGeneratePreview = true;
        uPrintPreview.UseAntiAlias = true;

        // Routes the preview's print button through uPrintPreview_Printing instead of printing
        // straight to the default printer.
        uPrintPreview.Printing += new PrintingEventHandler(uPrintPreview_Printing);

        uPrintPreview.ShowDialog();
      }
      else
      {      
        PrintDialog pdDialog = new PrintDialog();
        pdDialog.ShowNetwork = true;
        pdDialog.AllowPrintToFile = true;
        pdDialog.AllowSelection = false;
        pdDialog.AllowSomePages = true;
        pdDialog.Document = docPrint;
        DialogResult resPrint = pdDialog.ShowDialog(this);
        // Any result other than OK, such as Cancel, leaves the method without printing.
        if (!resPrint.Equals(DialogResult.OK))
        {
          return;
        }

        docPrint.PrinterSettings = pdDialog.PrinterSettings;

        docPrint.Print();
      }
    }

    private void uPrintPreview_Printing(object sender, PrintingEventArgs e)
    {
      // Cancelling the preview's own print lets the user pick a printer first; the same document
      // is then printed with the chosen settings.
      e.Cancel = true;

      PrintDocument doc = ((UltraPrintPreviewDialog)sender).Document;

      PrintDialog pdDialog = new PrintDialog();
      pdDialog.ShowNetwork = true;
      pdDialog.AllowPrintToFile = true;
      pdDialog.AllowSelection = false;
      pdDialog.AllowSomePages = true;
      pdDialog.Document = doc;
      DialogResult resPrint = pdDialog.ShowDialog(this);
      if (!resPrint.Equals(DialogResult.OK))
      {
        return;
      }

      doc.PrinterSettings = pdDialog.PrinterSettings;

      doc.Print();
    }

    public virtual bool IsPrintable()
    {
      return false;
    }
    #endregion








  }
}
