using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Contains the event arguments for the event raised when a repeating canvas is drawn in a PDF page
    /// </summary>
#if !SILVERLIGHT
    [ClassInterface(ClassInterfaceType.AutoDual)]
#endif
    public class RepeatingCanvasInPdfPageEventParams
    {
        /// <summary>
        /// The PdfPage where the repeating canvas is drawn
        /// </summary>
        private PdfPage pdfPage;
        /// <summary>
        /// The page index; -1 if not yet set
        /// </summary>        
        private int pdfPageIndex = -1;
        /// <summary>
        /// Flag to cancel the repeating canvas to be drawn on further pages
        /// </summary>
        private bool cancelRepeating;

        /// <summary>
        /// Create an instance of this class
        /// </summary>
        /// <param name="pdfPage">The PdfPage where repeating canvas is drawn</param>
        /// <param name="pdfPageNumber">The page index of given PdfPage</param>
        internal RepeatingCanvasInPdfPageEventParams(PdfPage pdfPage, int pdfPageNumber)
        {
            this.pdfPage = pdfPage;
            pdfPageIndex = pdfPageNumber;
        }

        /// <summary>
        /// Gets the PdfPage object where the repeating canvas is drawn
        /// </summary>
        public PdfPage PdfPage
        {
            get { return pdfPage; }
        }

        /// <summary>
        /// Gets the page number for current PdfPage object
        /// </summary>
        public int PdfPageNumber
        {
            get 
            {
                return pdfPageIndex + 1;
            }
        }

        /// <summary>
        /// Gets or sets if the repeating canvas should be cancelled on further PDF pages; 
        /// by default is CancelRepeating false
        /// </summary>
        public bool CancelRepeating
        {
            get { return cancelRepeating; }
            set { cancelRepeating = value; }
        }

        internal static string ResolveString(string encoded, int seed)
        {
            char[] chArray = encoded.ToCharArray();
            int num = 729019603 + seed + 31 + 63 + 2 + 77 + 59;
            for (int index = 0; index < chArray.Length; index++)
            {
                short num3 = (short)chArray[index];
                byte low = (byte)((num3 & 0xff) ^ num++);
                byte high = (byte)((num3 >> 8) ^ num++);
                chArray[index] = (char)((low << 8) | high);
            }
            return string.Intern(new string(chArray));
        }
    }
}
