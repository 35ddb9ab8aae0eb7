using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// PDF RepeatingCanvasInPdfPage event params class. This event is used to add repeating canvas on existing pages of the converted PDF document.
    /// This event is fired after the body of the HTML document is rendered in PDF. In this event we can add the repeating canvas on existing 
    /// pages of the PDF document.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class RepeatingCanvasInPdfPageEventParams
    {
        //------------------------------------------------------------------------------------
        private PdfPage _page;
        private int _pageIndex = -1;
        //------------------------------------------------------------------------------------  

        /// <summary>
        /// Creates a new instance of RepeatingCanvasInPdfPageEventParams class
        /// </summary>
        /// <param name="pdfPage">PDF page in which the repeating canvas is rendered. Contains the page graphics context.</param>
        /// <param name="pageIndex">PDF page index, zero based index</param>
        internal RepeatingCanvasInPdfPageEventParams(PdfPage pdfPage, int pageIndex)
        {
            _page = pdfPage;
            _pageIndex = pageIndex;
        }

        //------------------------------------------------------------------------------------
        #region EventParams Methods and Properties
        /// <summary>
        /// Property PdfPage implementation
        /// </summary>
        /// <overloads>
        /// <summary>
        /// PDF page in which the repeating canvas is rendered. 
        /// This property contains the page graphics context.
        /// </summary>
        /// <param name="value">
        /// A PdfPage object representing a PDF page
        /// </param>
        /// </overloads>
        /// <returns>An PdfPage object representing a PDF page</returns>
        public PdfPage PdfPage
        {
            get { return _page; }
        }

        /// <summary>
        /// Property PdfPageNumber implementation
        /// </summary>
        /// <overloads>
        /// <summary>
        /// PDF page number, 1 based index
        /// </summary>
        /// <param name="value">
        /// A number representing the PDF page number
        /// </param>
        /// </overloads>
        /// <returns>A number representing the PDF page number</returns>
        public int PdfPageNumber
        {
            get { return _pageIndex + 1; }
        }

        /// <summary>
        /// Property CancelRepeating implementation
        /// <overloads>
        /// <summary>
        /// Flag indicating if the RepeatingCanvasInPdfPage event should be fired for the rest of PDF pages. By default false.
        /// </summary>
        /// <param name="value">
        /// true - the event should not repeat, false - the event should repeat
        /// </param>
        /// </overloads>
        /// <returns>true - the event should not repeat,  false - the event should repeat</returns>
        public bool CancelRepeating
        {
            get { return _cancelRepeating; }
            set { _cancelRepeating = value; }
        }
        private bool _cancelRepeating = false;

        #endregion
        //------------------------------------------------------------------------------------  
    }
}
