using System.Drawing;
using System.Drawing.Printing;

namespace DradaVexPdf
{
    /// <summary>
    /// Holds information about the PDF printer print page event
    /// </summary>
    public class PdfPrinterBeforePrintPageParams
    {
        /// <summary>
        /// Starts at 1 so pages count from 1; the library updates it through the internal setter.
        /// </summary>
        private int _pdfPageNumber = 1;
        Image _pdfRenderedImage;
        bool _stopPrinting;
        /// <summary>
        /// Page settings are read and written through these event args, so a change applies to the
        /// page about to print.
        /// </summary>
        QueryPageSettingsEventArgs _queryPageSettingsEventArgs;

        internal PdfPrinterBeforePrintPageParams(QueryPageSettingsEventArgs queryPageSettingsEventArgs, Image pdfRenderedImage)
        {
            // Neither argument is null-checked; PageSettings and PdfRenderedSize throw if the
            // matching one is null.
            _queryPageSettingsEventArgs = queryPageSettingsEventArgs;
            _pdfRenderedImage = pdfRenderedImage;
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
        /// Gets or sets the page settings.
        /// Note that if the style sheet defines the page size and orientation 
        /// (using page-orientation CSS property) these settings are the preferred one
        /// </summary>
        public PageSettings PageSettings
        {
            get { return _queryPageSettingsEventArgs.PageSettings; }
            set { _queryPageSettingsEventArgs.PageSettings = value; }
        }

        /// <summary>
        /// Gets the rendered PDF page size in pixels
        /// </summary>
        public Size PdfRenderedSize
        {
            // Reads the Size of the rendered Image each time, so it fails once that image has been
            // disposed.
            get { return _pdfRenderedImage.Size; }
        }
    }
}
