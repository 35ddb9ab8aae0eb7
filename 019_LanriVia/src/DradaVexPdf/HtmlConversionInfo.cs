namespace DradaVexPdf
{
    /// <summary>
    /// Holds various information about a conversion process performed by the converter
    /// </summary>
    public class HtmlConversionInfo
    {
        /// <summary>
        /// Creates a HtmlConversionInfo object
        /// </summary>
        /// <param name="htmlHeader">The html document header</param>
        /// <param name="htmlElementsInfo">Holds information about selected html elements after conversion process</param>
        /// <param name="pdfRegions">The identified pdf page regions</param>
        internal HtmlConversionInfo(HtmlDocumentHeader htmlHeader, HtmlElementInfoCollection htmlElementsInfo, 
            PdfPageRegion[] pdfRegions)
        {
            // The constructor is internal, so only the library builds this object. Arguments are
            // stored without null checks, so any property can be null.
            this._htmlHeader = htmlHeader;
            this._htmlElementsInfo = htmlElementsInfo;
            this._pdfRegions = pdfRegions;
        }

        /// <summary>
        /// The html document header
        /// </summary>
        private HtmlDocumentHeader _htmlHeader = null; 
        public HtmlDocumentHeader HtmlHeader { get { return _htmlHeader; } }

        /// <summary>
        /// Holds various information about selected html elements which were requested to be collected from converted document
        /// </summary>
        private HtmlElementInfoCollection _htmlElementsInfo = null;
        public HtmlElementInfoCollection SelectedHtmlElementsInfo { get { return _htmlElementsInfo; } }

        /// <summary>
        /// The identified pdf page regions
        /// </summary>
        private PdfPageRegion[] _pdfRegions = null;
        /// <summary>
        /// Returns the same array given to the constructor, so changes to its elements are seen by
        /// every reader of PdfRegions.
        /// </summary>
        public PdfPageRegion[] PdfRegions { get { return _pdfRegions; } }
    }
}
