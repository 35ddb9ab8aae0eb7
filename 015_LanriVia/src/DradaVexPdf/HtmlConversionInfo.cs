namespace DradaVexPdf
{
    /// <summary>
    /// Contains the information about the Html to Pdf conversion
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class HtmlConversionInfo
    {
        // private fields
        HtmlDocumentHeader _htmlDocumentHeader;
        HtmlElementInfoCollection _selectedHtmlElementsInfo;
        PdfPageRegion[] _pdfRegions;

        /// <summary>
        /// Builds a new instance of HtmlConversionInfo class
        /// </summary>
        /// <param name="htmlDocumentHeader">The html document header object</param>
        /// <param name="selectedHtmlElementsInfo">The informations about the html elements</param>
        /// <param name="pdfRegions">The pdf regions</param>
        internal HtmlConversionInfo(HtmlDocumentHeader htmlDocumentHeader, HtmlElementInfoCollection selectedHtmlElementsInfo,
            PdfPageRegion[] pdfRegions)
        {
            _htmlDocumentHeader = htmlDocumentHeader;
            _selectedHtmlElementsInfo = selectedHtmlElementsInfo;
            _pdfRegions = pdfRegions;
        }

        /// <summary>
        /// Gets the html document header
        /// </summary>
        public HtmlDocumentHeader HtmlHeader
        {
            get { return _htmlDocumentHeader; }
        }

        /// <summary>
        /// Gets the informations about the selected Html elements
        /// </summary>
        public HtmlElementInfoCollection SelectedHtmlElementsInfo
        {
            get { return _selectedHtmlElementsInfo; }
        }

        /// <summary>
        /// Gets the pdf regions
        /// </summary>
        public PdfPageRegion[] PdfRegions
        {
            get { return _pdfRegions; }
        }
    }
}
