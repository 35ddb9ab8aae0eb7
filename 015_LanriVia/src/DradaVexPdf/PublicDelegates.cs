namespace DradaVexPdf
{
    /// <summary>
    /// Handler of the event fired after the HTML content is loaded
    /// </summary>
    public delegate void HtmlLoadedDelegate(HtmlLoadedParams eventParams);

    /// <summary>
    /// Handler of the event fired when laying out in a PDF page
    /// </summary>
    public delegate void LayoutingInPdfPageDelegate(LayoutingInPdfPageParams eventParams);

    /// <summary>
    /// Handler of the event fired after an image is extracted from a PDF document
    /// </summary>
    public delegate void PdfImageExtractedDelegate(PdfImageExtractedParams eventParams);

    /// <summary>
    /// Handler of the event fired after a page from another PDF document is added
    /// </summary>
    public delegate void PdfPageAddedFromAnotherDocDelegate(PdfPageAddedFromAnotherDocParams eventParams);

    /// <summary>
    /// Handler of the event fired after a PDF page is converted to HTML
    /// </summary>
    public delegate void PdfPageConvertedToHtmlDelegate(PdfPageConvertedToHtmlParams eventParams);

    /// <summary>
    /// Handler of the event fired when a PDF page is created
    /// </summary>
    public delegate void PdfPageCreatingDelegate(PdfPageCreatingParams eventParams);

    /// <summary>
    /// Handler of the event fired when a page layout starts
    /// </summary>
    public delegate void PdfPageLayoutingDelegate(PdfPageLayoutingParams eventParams);

    /// <summary>
    /// Handler of the event fired when a page layout ends
    /// </summary>
    public delegate void PdfPageLayoutingEndedDelegate(PdfPageLayoutingEndedParams eventParams);

    /// <summary>
    /// Handler of the event fired after a PDF page is rasterized
    /// </summary>
    public delegate void PdfPageRasterizedDelegate(PdfPageRasterizedParams eventParams);

    /// <summary>
    /// Handler of the event fired before a PDF page is printed
    /// </summary>
    public delegate void PdfPrinterBeforePrintPageDelegate(PdfPrinterBeforePrintPageParams eventParams);

    /// <summary>
    /// Handler of the event fired when a PDF page is printed
    /// </summary>
    public delegate void PdfPrinterPagePrintDelegate(PdfPrinterPagePrintParams eventParams);

    /// <summary>
    /// Handler of the event fired after a PDF page was printed
    /// </summary>
    public delegate void PdfPrinterPagePrintedDelegate(PdfPrinterPagePrintedParams eventParams);

    /// <summary>
    /// Handler of the event used to add repeating canvas on existing pages of the PDF document
    /// </summary>
    public delegate void RepeatingCanvasInPdfPageDelegate(RepeatingCanvasInPdfPageEventParams eventParams);
}
