/*
 * Holds one rendered PDF page image with its page number and the MemoryStream passed in beside it,
 * and releases both in a single Dispose call, leaving each reference null afterwards.
 */
using System;
using System.Drawing;
using System.IO;

namespace DradaVexPdf
{
    /// <summary>
    /// Holds raster image for a PDF page
    /// </summary>
    public class PdfPageRasterImage : IDisposable
    {
        Image _imageObject;
        int _pdfPageNumber;
        /// <summary>
        /// Internal so other code in the assembly can reach the stream; Dispose frees it together
        /// with the image.
        /// </summary>
        internal MemoryStream memoryStream;

        internal PdfPageRasterImage(Image imageObject, int pdfPageNumber, MemoryStream stream)
        {
            _imageObject = imageObject;
            _pdfPageNumber = pdfPageNumber;
            memoryStream = stream;
        }

        /// <summary>
        /// Gets the image object for this page
        /// </summary>
        public Image ImageObject
        {
            get { return _imageObject; }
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
                // The null checks make a repeated Dispose call do nothing, since each reference is
                // cleared after its first disposal.
                if (_imageObject != null)
                {
                    _imageObject.Dispose();
                    _imageObject = null;
                }
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                    memoryStream = null;
                }
            }
        }

        public void Dispose()
        {
            // Cleanup
            Dispose(true);

            // Skips finalization for this object, because cleanup has already run.
            GC.SuppressFinalize(this);
        }
    }
}
