namespace DradaVexPdf
{
    /// <summary>
    /// Holds information about PDF page converted to HTML 
    /// </summary>
    public class PdfPageConvertedToHtmlParams
    {
        /// <summary>
        /// Only the converter creates this, wrapping the page produced for a single conversion
        /// callback.
        /// </summary>
        PdfPageHtmlCode _pdfPageHtmlCode;

        /// <summary>
        /// The argument is stored as given, so a null page yields a null PdfPageHtmlCode.
        /// </summary>
        internal PdfPageConvertedToHtmlParams(PdfPageHtmlCode pdfPageHtmlCode)
        {
            _pdfPageHtmlCode = pdfPageHtmlCode;
        }

        /// <summary>
        /// Gets the PDF page HTML code
        /// </summary>
        public PdfPageHtmlCode PdfPageHtmlCode
        {
            get { return _pdfPageHtmlCode; }
        }
    }
}
