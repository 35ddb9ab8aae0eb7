using System.Drawing.Printing;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Provides access to the PrintPageEventArgs instance associated with the PdfPrint.PrintPage event
	/// </summary>
	public class PdfPrinterPagePrintParams
	{
		/// <summary>
		/// PdfPrinterPagePrintParams constructor
		/// </summary>
		/// <param name="printArgs">The PrintPageEventArgs instance associated with the PdfPrint.PrintPage event</param>
		internal PdfPrinterPagePrintParams(PrintPageEventArgs printArgs)
		{
			// Every property except StopPrinting and PdfPageNumber reads or writes this event args
			// instance, so one wrapper serves only the single PrintPage event it was built for.
			this.printArgs = printArgs;
		}

		private bool stopPrinting = false;
		/// <summary>
		/// Sets to true when printing should be stopped
		/// </summary>
		public bool StopPrinting
		{
			get { return stopPrinting; }
			set { stopPrinting = value; }
		}

		/// <summary>
		/// Page numbers start at 1, not 0. Only this assembly sets the value.
		/// </summary>
		private int pdfPageNumber = 1;
		/// <summary>
		/// The PDF page number that will be printed
		/// </summary>
		public int PdfPageNumber
		{
			get { return pdfPageNumber; }
			internal set { pdfPageNumber = value; }
		}

		/// <summary>
		/// The PrintPageEventArgs.Cancel property value
		/// </summary>
		public bool CancelPrinting
		{
			get { return printArgs.Cancel; }
			// Writes straight through to PrintPageEventArgs.Cancel, unlike StopPrinting, which
			// lives only on this wrapper.
			set { printArgs.Cancel = value; }
		}

		private PrintPageEventArgs printArgs;
		/// <summary>
		/// The PrintPageEventArgs.Graphics value
		/// </summary>
		public Graphics Graphics
		{
			get { return printArgs.Graphics; }
		}

        /// <summary>
        /// The PrintPageEventArgs.MarginBounds value
        /// </summary>
		public Rectangle GraphicsRectagle
		{
			// Returns MarginBounds, the area inside the margins, not the whole page. PageRectangle
			// gives the full page.
			get { return printArgs.MarginBounds; }
		}

		/// <summary>
		/// The PrintPageEventArgs.PageBounds value
		/// </summary>
		public Rectangle PageRectangle
		{
			get { return printArgs.PageBounds; }
		}

		/// <summary>
		/// The PrintPageEventArgs.PageSettings value
		/// </summary>
		public PageSettings PageSettings
		{
			get { return printArgs.PageSettings; }
		}

	}
	
}
