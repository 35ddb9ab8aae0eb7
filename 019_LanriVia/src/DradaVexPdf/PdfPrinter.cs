using System;
using System.IO;
using System.Threading;

using System.Drawing.Printing;

using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Printer manager used to print PDF documents
    /// </summary>
    public partial class PdfPrinter
    {
        //
        // Any private variables
        //

        private String ownerPassword;
        private String userPassword;
        private String serialNumber;

        private readonly DocumentInfo impersonateus;

        private PageSettings userPageSettings;
        private String pdfDocumentName;
        private PrinterSettings userPrinterSettings;
        private Boolean silentPrint;
        private Boolean hardMarginsEnabled = true;

        private int maxRunTime = 7200;

        private String rdaLicenseFilePath;

        private PdfInfo pdfInfo;
        private int dpi = 300;
        private PdfPrintColor printColor;

        // the print events for the PDF
        private PdfPrinterPagePrintDelegate pdfPagePrintEvent;
        private PdfPrinterPagePrintedDelegate pdfPagePrintedEvent;

        // constructor
        public PdfPrinter()
        {
            impersonateus = new DocumentInfo();
            pdfInfo = new PdfInfo();
            userPageSettings = new PageSettings();
            pdfDocumentName = RepeatingCanvasInPdfPageEventParams.DecodeString("", 1);
            userPrinterSettings = new PrinterSettings();
        }
        //
        // Public methods
        //
        /// <summary>
        /// A page print event
        /// </summary>
        public event PdfPrinterPagePrintDelegate PdfPagePrintEvent
        {
            add
            {
                PdfPrinterPagePrintDelegate original;
                PdfPrinterPagePrintDelegate combined;
                do
                {
                    original = pdfPagePrintEvent;
                    combined = (PdfPrinterPagePrintDelegate)Delegate.Combine(original, value);
                } while (Interlocked.CompareExchange(ref pdfPagePrintEvent, combined, original) != original);
            }
            remove
            {
                PdfPrinterPagePrintDelegate original;
                PdfPrinterPagePrintDelegate removed;
                do
                {
                    original = pdfPagePrintEvent;
                    removed = (PdfPrinterPagePrintDelegate)Delegate.Remove(original, value);
                } while (Interlocked.CompareExchange(ref pdfPagePrintEvent, removed, original) != original);
            }
        }

        /// <summary>
        /// A page printed event
        /// </summary>
        public event PdfPrinterPagePrintedDelegate PdfPagePrintedEvent
        {
            add
            {
                PdfPrinterPagePrintedDelegate original;
                PdfPrinterPagePrintedDelegate combined;
                do
                {
                    original = pdfPagePrintedEvent;
                    combined = (PdfPrinterPagePrintedDelegate)Delegate.Combine(original, value);
                } while (Interlocked.CompareExchange(ref pdfPagePrintedEvent, combined, original) != original);
            }
            remove
            {
                PdfPrinterPagePrintedDelegate original;
                PdfPrinterPagePrintedDelegate removed;
                do
                {
                    original = pdfPagePrintedEvent;
                    removed = (PdfPrinterPagePrintedDelegate)Delegate.Remove(original, value);
                } while (Interlocked.CompareExchange(ref pdfPagePrintedEvent, removed, original) != original);
            }
        }

        private PdfPrinterBeforePrintPageDelegate beforePdfPagePrintEvent;
        /// <summary>
        /// A page print before event
        /// </summary>
        public event PdfPrinterBeforePrintPageDelegate BeforePdfPagePrintEvent
        {
            add
            {
                PdfPrinterBeforePrintPageDelegate original;
                PdfPrinterBeforePrintPageDelegate combined;
                do
                {
                    original = beforePdfPagePrintEvent;
                    combined = (PdfPrinterBeforePrintPageDelegate)Delegate.Combine(original, value);
                } while (Interlocked.CompareExchange(ref beforePdfPagePrintEvent, combined, original) != original);
            }
            remove
            {
                PdfPrinterBeforePrintPageDelegate original;
                PdfPrinterBeforePrintPageDelegate removed;
                do
                {
                    original = beforePdfPagePrintEvent;
                    removed = (PdfPrinterBeforePrintPageDelegate)Delegate.Remove(original, value);
                } while (Interlocked.CompareExchange(ref beforePdfPagePrintEvent, removed, original) != original);
            }
        }

        /// <summary>
        /// Get the PageSettings used for PDF page printing.
        /// </summary>
        public PageSettings PageSettings
        {
            get
            {
                return userPageSettings;
            }
        }

        /// <summary>
        /// Gets or sets the document name
        /// </summary>
        public String DocumentName
        {
            get { return pdfDocumentName; }
            set { pdfDocumentName = value; }
        }

        /// <summary>
        /// Gets the printer settings used for printing
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get { return userPrinterSettings; }
        }

        /// <summary>
        /// Gets or sets the print maximum run time in seconds
        /// Setting this value is optional
        /// The default value is 7200 (two hours)
        /// </summary>
        public int MaxRunTime
        {
            get { return maxRunTime; }
            set { maxRunTime = value; }
        }

        /// <summary>
        /// Gets or sets the password required to open the document with user privileges
        ///	Setting this value is optional
        /// </summary>
        public String UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        /// <summary>
        /// Gets or sets the password required to open the document with administrator privileges
        ///	Setting this value is optional
        /// </summary>
        public String OwnerPassword
        {
            get { return ownerPassword; }
            set { ownerPassword = value; }
        }

        /// <summary>
        /// Gets or sets the license serial number
        /// </summary>
        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// Gets or sets silent printing
        /// When set to true the windows print dialog is not used
        ///	Setting this value is optional
        ///	The default value is false
        /// </summary>
        public Boolean SilentPrinting
        {
            get { return silentPrint; }
            set { silentPrint = value; }
        }

        /// <summary>
        /// Gets or sets if to use the printer real printable surface (hard margins are enabled) or the entire page
        /// The default value is true
        /// </summary>
        public Boolean HardMarginsEnabled
        {
            get { return hardMarginsEnabled; }
            set { hardMarginsEnabled = value; }
        }

        internal DocumentInfo UserImpersonation
        {
            get { return impersonateus; }
        }

        /// <summary>
        /// Call this method to set RDA license file path
        /// </summary>
        public void SetRdaFilePath(String filePath)
        {
            rdaLicenseFilePath = filePath;
        }

        /// <summary>
        /// Gets the output information for the last PDF document printed
        /// </summary>
        public PdfInfo PdfInfo
        {
            get { return pdfInfo; }
        }

        /// <summary>
        /// Gets or sets print color
        /// </summary>
        public PdfPrintColor PrintColor
        {
            get { return printColor; }
            set { printColor = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines the print resolution in DPI (Dots Per Inch)
        /// On printers with high resolution set this to a smaller value such as 150 in order to reduce the print size
        /// The default is 300
        /// </summary>
        public int DPI
        {
            get { return dpi; }
            set { dpi = value; }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal void RaisePagePrintEvent(PdfPrinterPagePrintParams eParams)
        {
            if (pdfPagePrintEvent == null)
                return;

            pdfPagePrintEvent(eParams);
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal void RaisePagePrintedEvent(PdfPrinterPagePrintedParams eParams)
        {
            if (pdfPagePrintedEvent == null)
                return;

            pdfPagePrintedEvent(eParams);
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal void RaiseBeforePrintPageEvent(PdfPrinterBeforePrintPageParams eParams)
        {
            if (beforePdfPagePrintEvent == null)
                return;

            beforePdfPagePrintEvent(eParams);
        }

        /// <summary>
        /// Gets the total number of pages of a PDF document
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <returns>PDF page count</returns>
        public int PdfPageCount(String pdfFile)
        {
            Stream fileStream;

            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            int pagesNo;

            using (fileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                pagesNo = PdfPageCount(fileStream);
            }

            return pagesNo;
        }

        /// <summary>
        /// Gets the total number of pages of a PDF document supplied as a PDF stream
        /// </summary>
        /// <param name="pdfStream">Stream to the PDF document</param>
        /// <returns>PDF page count</returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            return PdfPageCount(pdfBuffer);
        }

        /// <summary>
        /// Gets the total number of pages of a PDF document supplied as a PDF byte buffer
        /// </summary>
        /// <param name="pdfBuffer">Array of bytes with PDF document to be printed</param>
        /// <returns>PDF page count</returns>
        public int PdfPageCount(byte[] pdfBuffer)
        {
            uint returnNumberOfPages = 0;
            ProcessPdf(pdfBuffer, 1, 0, PrintOperation.CountPages, ref returnNumberOfPages);

            return (int)returnNumberOfPages;
        }

        /// <summary>
        /// Starts printing a PDF document file from the first page to the last page
        /// </summary>
        /// <param name="pdfFile">File path of the PDF file to be printed</param>
        public void PrintPdf(String pdfFile)
        {
            PrintPdf(pdfFile, 1, 0);
        }

        /// <summary>
        /// Starts printing a PDF document from a PDF stream, from the first page to the last page
        /// </summary>
        /// <param name="pdfStream">Stream where the PDF document is stored</param>
        public void PrintPdf(Stream pdfStream)
        {
            PrintPdf(pdfStream, 1, 0);
        }

        /// <summary>
        /// Starts printing a PDF document supplied as a PDF byte buffer, from the first page to the last page
        /// </summary>
        /// <param name="pdfBuffer">Array of bytes with PDF document to be printed</param>
        public void PrintPdf(byte[] pdfBuffer)
        {
            PrintPdf(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Starts printing a PDF document file pages, to the last PDF document page
        /// </summary>
        /// <param name="pdfFile">File path for the PDF file to be printed</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        public void PrintPdf(String pdfFile, int firstPdfPageNumber)
        {
            PrintPdf(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Starts printing a PDF document from a PDF stream, starting with a given PDF document page and with last PDF document page
        /// </summary>
        /// <param name="pdfStream">Stream where the PDF document is stored</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        public void PrintPdf(Stream pdfStream, int firstPdfPageNumber)
        {
            PrintPdf(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Starts printing a PDF document supplied as a PDF byte buffer, starting from a given PDF document page to the last PDF document page
        /// </summary>
        /// <param name="pdfBuffer">Array of bytes with PDF document to be printed</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        public void PrintPdf(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            PrintPdf(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Starts printing a PDF document file starting with a given PDF document page and with a last given PDF document page
        /// </summary>
        /// <param name="pdfFile">File path of the PDF file to be printed</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        /// <param name="lastPdfPageNumber">PDF page used to stop printing, use 0 for last document page</param>
        public void PrintPdf(String pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            Stream fileStream;

            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            using (fileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                PrintPdf(fileStream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Starts printing a PDF document from a PDF stream, starting with a given PDF document page and with a last given PDF document page
        /// </summary>
        /// <param name="pdfStream">Stream where the PDF document is stored</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        /// <param name="lastPdfPageNumber">PDF page used to stop printing, use 0 for last document page</param>
        public void PrintPdf(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            PrintPdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Starts printing a PDF document supplied as a PDF byte buffer, starting with a given PDF document page and with a last given PDF document page
        /// </summary>
        /// <param name="pdfBuffer">Array of bytes with PDF document to be printed</param>
        /// <param name="firstPdfPageNumber">PDF page used to start printing</param>
        /// <param name="lastPdfPageNumber">PDF page used to stop printing, use 0 for last document page</param>
        public void PrintPdf(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint h = 0;

            ProcessPdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, PrintOperation.Print, ref h);
        }
    }
}
