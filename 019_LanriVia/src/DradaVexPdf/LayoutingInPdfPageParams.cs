namespace DradaVexPdf
{
    public class LayoutingInPdfPageParams
    {
        private int pageNumber;
        private int pageCount;
        private PdfPage pdfPage;
        private PdfHtmlWithPlaceHolders pdfHtmlObject;

        internal LayoutingInPdfPageParams(int pageNumber, int pageCount, PdfPage pdfPage, PdfHtmlWithPlaceHolders pdfHtmlObject)
        {
            this.pageNumber = pageNumber;
            this.pageCount = pageCount;
            this.pdfPage = pdfPage;
            this.pdfHtmlObject = pdfHtmlObject;
        }

        public PdfPage PdfPage { get { return pdfPage; } }
        public int PdfPageNumber { get { return pageNumber; } }

        public int PageCount { get { return pageCount; } }
        public PdfHtmlWithPlaceHolders PdfHtmlObject { get { return pdfHtmlObject; } }
    }
}
