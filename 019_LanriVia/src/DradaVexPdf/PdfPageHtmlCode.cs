using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Holds HTML code for a PDF page 
    /// </summary>
    public class PdfPageHtmlCode : IDisposable
    {
        /// <summary>
        /// Set once in the constructor; there are no public setters, so only Dispose changes it.
        /// </summary>
        string _htmlCode;
        int _pdfPageNumber;

        internal PdfPageHtmlCode(string htmlCode, int pdfPageNumber)
        {
            _htmlCode = htmlCode;
            _pdfPageNumber = pdfPageNumber;
        }

        /// <summary>
        /// Gets the HTML code for this page
        /// </summary>
        public string HtmlCode 
        {
            get { return _htmlCode; }
        }

        /// <summary>
        /// Gets the PDF page number
        /// </summary>
        public int PdfPageNumber
        {
            get { return _pdfPageNumber; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After Dispose, HtmlCode returns null, so read it before disposing.
                _htmlCode = null;
            }
        }

        public void Dispose()
        {
            // Cleanup
            Dispose(true);

            // No finalizer is declared, so this call only matters for a subclass that adds one.
            GC.SuppressFinalize(this);
        }
    }
}
