using System.Drawing;
using System.Drawing.Printing;

namespace DradaVexPdf
{
    /// <summary>
    /// Holds information about the PDF printer printed page event
    /// </summary>
    public class PdfPrinterPagePrintedParams
    {
        /// <summary>
        /// One-based page number, set by the library before each callback.
        /// </summary>
        private int _pdfPageNumber = 1;
        /// <summary>
        /// Separate from CancelPrinting: this flag lives only in this object, while CancelPrinting
        /// writes straight to the print event args.
        /// </summary>
        bool _stopPrinting;
        PrintPageEventArgs _printPageEventArgs;

        internal PdfPrinterPagePrintedParams(PrintPageEventArgs printPageEventArgs)
        {
            _printPageEventArgs = printPageEventArgs;
        }

        /// <summary>
        /// If this flag is set to true all the pending print operations will stop.
        /// Default value is false
        /// </summary>
        public bool StopPrinting
        {
            get { return _stopPrinting; }
            set { _stopPrinting = value; }
        }

        /// <summary>
        /// Gets the PDF page number that was sent for print
        /// </summary>
        public int PdfPageNumber
        {
            get { return _pdfPageNumber; }
            internal set { _pdfPageNumber = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print job should be canceled.
        /// </summary>
        public bool CancelPrinting
        {
            get
            {
                // Forwards to PrintPageEventArgs.Cancel, which System.Drawing.Printing uses to
                // cancel the whole print job.
                return _printPageEventArgs.Cancel;
            }
            set
            {
                _printPageEventArgs.Cancel = value;
            }
        }

        /// <summary>
        /// Gets the Graphics used to paint the page.
        /// </summary>
        public Graphics Graphics
        {
            get
            {
                // This Graphics belongs to the print event and is valid only during the callback;
                // callers must not keep or dispose it.
                return _printPageEventArgs.Graphics;
            }
        }

        /// <summary>
        /// Gets the rectangle that represents the portion of the page inside the margins.
        /// </summary>
        public Rectangle GraphicsRectagle
        {
            get
            {
                // MarginBounds is the page area inside the margins, in hundredths of an inch as
                // System.Drawing.Printing reports it.
                return _printPageEventArgs.MarginBounds;
            }
        }

        /// <summary>
        /// Gets the rectangle that represents the total area of the page.
        /// </summary>
        public Rectangle PageRectangle
        {
            get
            {
                // PageBounds covers the whole page, margins included, so it is never smaller than
                // GraphicsRectagle.
                return _printPageEventArgs.PageBounds;
            }
        }

        /// <summary>
        /// Gets the page settings for the current page.
        /// </summary>
        public PageSettings PageSettings
        {
            get
            {
                // Read-only here, unlike the before-print params, because the page is already
                // being printed.
                return _printPageEventArgs.PageSettings;
            }
        }
    }
}
