using System.Drawing;
using System.Drawing.Printing;

namespace DradaVexPdf
{
	/// <summary>
    /// Print parameters for the PdfPrinter.PrintPage event
	/// </summary>
	public class PdfPrinterPagePrintParams
	{
        #region Private members

        /// <summary>
        /// Never checked for null. Every pass-through property would throw if the constructor
        /// received null.
        /// </summary>
        private PrintPageEventArgs _graphicsPrintParams;

        /// <summary>
        /// Page numbering starts at 1 unless the library sets another value.
        /// </summary>
        private int _pdfPageNumber = 1;

        /// <summary>
        /// A plain stored flag. Unlike CancelPrinting, setting it never changes the wrapped event's
        /// Cancel value.
        /// </summary>
        private bool _stopPrinting = false;

		#endregion

        #region Constructors

        internal PdfPrinterPagePrintParams(PrintPageEventArgs graphicsPrintParams)
        {
            _graphicsPrintParams = graphicsPrintParams;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets a boolean value indicating if the printing of pages should be stopped
        /// </summary>
        public bool StopPrinting
        {
            get { return _stopPrinting; }
            set { _stopPrinting = value; }
        }
       
        /// <summary>
        /// Gets the PDF page number
        /// </summary>
        public int PdfPageNumber
        {
            get { return _pdfPageNumber; }
            internal set { _pdfPageNumber = value; }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the printing process should be canceled (don't print any pages), similar with the Cancel property of the PrintPageEventArgs class
        /// </summary>
        public bool CancelPrinting
        {
            // Reads and writes go straight to the wrapped event's Cancel, so setting this cancels
            // the underlying print job itself. StopPrinting does not.
            get { return _graphicsPrintParams.Cancel; }
            set { _graphicsPrintParams.Cancel = value; }
        }
              
        /// <summary>
        /// Gets the graphics to be used for drawing, similar with the Graphics property of the PrintPageEventArgs class
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphicsPrintParams.Graphics; }
        }

        /// <summary>
        /// Gets the rectangle inside the graphics to draw the PDF page, similar with the MarginBounds property of the PrintPageEventArgs class
        /// </summary>
        public Rectangle GraphicsRectagle
        {
            // These are the margin bounds, so the rectangle is inset from PageRectangle by the
            // page margins.
            get { return _graphicsPrintParams.MarginBounds; }
        }

        /// <summary>
        /// Gets the graphics page bounds, similar with the PageBounds property of the PrintPageEventArgs class
        /// </summary>
        public Rectangle PageRectangle
        {
            get { return _graphicsPrintParams.PageBounds; }
        }

        /// <summary>
        /// Gets the page settings of the current page, similar with the PageSettings property of the PrintPageEventArgs class
        /// </summary>
        public PageSettings PageSettings
        {
            get { return _graphicsPrintParams.PageSettings; }
        }

		#endregion
    }
}
