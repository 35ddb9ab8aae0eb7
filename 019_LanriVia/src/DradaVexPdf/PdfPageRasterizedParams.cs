namespace DradaVexPdf
{
    /// <summary>
    /// Holds information about PDF page rasterized to an image
    /// </summary>
    public class PdfPageRasterizedParams
    {
        /// <summary>
        /// The raster image is handed over by reference, so disposing it through this property
        /// frees the shared image and stream.
        /// </summary>
        PdfPageRasterImage _pdfPageRasterImage;

        /// <summary>
        /// Only library code builds this; no null check, so a null image passes through unchanged.
        /// </summary>
        internal PdfPageRasterizedParams(PdfPageRasterImage pdfPageRasterImage)
        {
            _pdfPageRasterImage = pdfPageRasterImage;
        }

        /// <summary>
        /// Gets the related PDF page raster image
        /// </summary>
        public PdfPageRasterImage PdfPageRasterImage
        {
            get { return _pdfPageRasterImage; }
        }
    }
}
