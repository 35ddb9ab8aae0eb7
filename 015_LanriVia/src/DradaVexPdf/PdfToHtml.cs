using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using System.Security.Permissions;
using System.Security;

using DradaVexPdf;
using LanriVia;

namespace DradaVexPdf {
    /// <summary>
    /// Converts PDF documents to HTML
    /// </summary>
    public class PdfToHtml {

        #region Data members

        private string userPassword;
        private string ownerPassword;
        private string serialNumber;
        private string rdaFilePath;
        private LanriVia.PageOptions userImpersonation;
        private PdfInfo pdfInfo;
        private int maxRunTime = 7200;
        private int dpi = 150;
        private int zoom = 100;
        private bool createHtmlPagesIndex = true;
        private bool preserveImageQuality = true;

        #endregion


        #region Events

        private PdfPageConvertedToHtmlDelegate pdfPageConvertedToHtmlDelegate = null;

        /// <summary>
        /// Occurs when a PDF page is converted to HTML
        /// </summary>
        public event PdfPageConvertedToHtmlDelegate PdfPageConvertedToHtmlEvent
        {
            add
            {
                PdfPageConvertedToHtmlDelegate oldValue;
                PdfPageConvertedToHtmlDelegate newValue;
                do {
                    oldValue = this.pdfPageConvertedToHtmlDelegate;
                    newValue = (PdfPageConvertedToHtmlDelegate)System.Delegate.Combine(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange(
                    ref this.pdfPageConvertedToHtmlDelegate, newValue, oldValue) != oldValue);
            }
            remove
            {
                PdfPageConvertedToHtmlDelegate oldValue;
                PdfPageConvertedToHtmlDelegate newValue;
                do {
                    oldValue = this.pdfPageConvertedToHtmlDelegate;
                    newValue = (PdfPageConvertedToHtmlDelegate)System.Delegate.Remove(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange(
                    ref this.pdfPageConvertedToHtmlDelegate, newValue, oldValue) != oldValue);
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Creates the converter.
        /// </summary>
        public PdfToHtml()
        {
            this.userImpersonation = new LanriVia.PageOptions();
            this.pdfInfo = new PdfInfo();
        }

        /// <summary>
        /// Gets or sets the maximum length of time in seconds that the HTML conversion can take. The default is 7200.
        /// </summary>
        public int MaxRunTime
        {
            get { return this.maxRunTime; }
            set { this.maxRunTime = value; }
        }

        /// <summary>
        /// Gets or sets the user password to open the PDF document.
        /// </summary>
        public string UserPassword
        {
            get { return this.userPassword; }
            set { this.userPassword = value; }
        }

        /// <summary>
        /// Gets or sets the owner password to open the PDF document.
        /// </summary>
        public string OwnerPassword
        {
            get { return this.ownerPassword; }
            set { this.ownerPassword = value; }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        internal LanriVia.PageOptions UserImpersonation
        {
            get { return this.userImpersonation; }
        }

        /// <summary>
        /// Sets the RDA file path used by the conversion.
        /// </summary> 
        /// <param name="filePath">The RDA file path</param>
        public void SetRdaFilePath(string filePath)
        {
            this.rdaFilePath = filePath;
        }

        /// <summary>
        /// Gets the PdfInfo object used to store the information about the PDF document converted
        /// </summary>
        public PdfInfo PdfInfo
        {
            get { return this.pdfInfo; }
        }


        /// <summary>
        /// Gets or sets whether to create an index HTML page for the HTML output. Optional, default is true
        /// </summary>
        public bool CreateHtmlPagesIndex
        {
            get { return this.createHtmlPagesIndex; }
            set { this.createHtmlPagesIndex = value; }
        }

        /// <summary>
        /// Gets or sets the DPI (dots per inch) used to calculate the final HTML pages scaling. Optional, default is 150.
        /// </summary>
        public int DPI
        {
            get { return this.dpi; }
            set { this.dpi = value; }
        }

        /// <summary>
        /// Gets or sets the Zoom to control the dimensions of the HTML pages. Optional, default is 100.
        /// </summary>
        public int Zoom
        {
            get { return this.zoom; }
            set { this.zoom = value; }
        }


        #region Get PDF page count


        /// <summary>
        /// Gets the number of pages in the provided PDF document
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <returns></returns>
        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            using (Stream pdfStream = new System.IO.FileStream(pdfFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                return PdfPageCount(pdfStream);
            }
        }

        /// <summary>
        /// Gets the number of pages in the provided PDF document
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <returns></returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);

            return PdfPageCount(pdfBuffer);
        }

        /// <summary>
        /// Gets the number of pages in the provided PDF document
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <returns></returns>
        public int PdfPageCount(Byte[] pdfBuffer)
        {
            uint pdfPageCount = 0;
            PdfPageHtmlCode[] pdfPagesHtmlCode = null;
            ConvertPdfToHtml(pdfBuffer, 1, 0, ConvertAction.CountPages, false, false, null, null, ref pdfPagesHtmlCode, ref pdfPageCount);
            return (int)pdfPageCount;
        }

        #endregion


        #region Raising PDF page converted to HTML event


        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the first PDF page to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile)
        {
            RaisePageConvertedToHtmlEvent(pdfFile, 1, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the first PDF page to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream)
        {
            RaisePageConvertedToHtmlEvent(pdfStream, 1, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the first PDF page to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        public void RaisePageConvertedToHtmlEvent(Byte[] pdfBuffer)
        {
            RaisePageConvertedToHtmlEvent(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile, int firstPdfPageNumber)
        {
            // convert all pages in document
            RaisePageConvertedToHtmlEvent(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream, int firstPdfPageNumber)
        {
            // convert all pages in document
            RaisePageConvertedToHtmlEvent(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number to the last page and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(Byte[] pdfBuffer, int firstPdfPageNumber)
        {
            // convert all pages in document
            RaisePageConvertedToHtmlEvent(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number ending with the specified one and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            using (Stream pdfStream = new System.IO.FileStream(pdfFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                RaisePageConvertedToHtmlEvent(pdfStream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number ending with the specified one and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);

            RaisePageConvertedToHtmlEvent(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Begins converting the specified PDF document to HTML starting from the specified PDF page number ending with the specified one and fires the PdfPageConvertedToHtmlEvent event.
        /// The HTML code for a single page is passed to the event and it is the responsability of the application to use or store it.
        /// Use this method when you want to convert a PDF document to HTML page by page in a user's event handler and not have to wait for the entire document to be converted before displaying the first HTML page.
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        public void RaisePageConvertedToHtmlEvent(Byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pdfPageCount = 0;
            PdfPageHtmlCode[] pdfPagesHtmlCode = null;
            ConvertPdfToHtml(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConvertAction.Convert, true, false, null, null, ref pdfPagesHtmlCode, ref pdfPageCount);
        }

        #endregion


        #region Convert to html files

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last page and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(string pdfFile, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfFile, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last one and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Stream pdfStream, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfStream, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last one and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Byte[] pdfBuffer, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfBuffer, 1, 0, outputDirectory, outputFileName);
        }


        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the last PDF page and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(string pdfFile, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfFile, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the last PDF page and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Stream pdfStream, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfStream, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the last PDF page and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Byte[] pdfBuffer, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ConvertToHtmlFiles(pdfBuffer, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the specified one and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            using (Stream pdfStream = new System.IO.FileStream(pdfFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                ConvertToHtmlFiles(pdfStream, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
            }
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the specified one and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);

            ConvertToHtmlFiles(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified PDF page to the specified one and saves the HTML output to disk
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <param name="outputDirectory">Output directory path</param>
        /// <param name="outputFileName">Output file name pattern</param>
        public void ConvertToHtmlFiles(Byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            uint pdfPageCount = 0;
            PdfPageHtmlCode[] pdfPagesHtmlCode = null;
            ConvertPdfToHtml(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConvertAction.Convert, false, true, outputDirectory, outputFileName, ref pdfPagesHtmlCode, ref pdfPageCount);
        }

        #endregion


        #region Convert to HTML in memory

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile)
        {
            return ConvertToHtml(pdfFile, 1, 0);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream)
        {
            return ConvertToHtml(pdfStream, 1, 0);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Byte[] pdfBuffer)
        {
            return ConvertToHtml(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile, int firstPdfPageNumber)
        {
            return ConvertToHtml(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream, int firstPdfPageNumber)
        {
            return ConvertToHtml(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return ConvertToHtml(pdfBuffer, firstPdfPageNumber, 0);
        }


        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the specified last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfFile">PDF file path</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            using (Stream pdfStream = new System.IO.FileStream(pdfFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                return ConvertToHtml(pdfStream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the specified last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfStream">PDF stream</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);

            return ConvertToHtml(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Converts the specified PDF document to HTML starting from the specified first PDF page to the specified last PDF page and returns the PDF pages HTML code corresponding to each HTML page
        /// </summary>
        /// <param name="pdfBuffer">PDF memory buffer</param>
        /// <param name="firstPdfPageNumber">Number of first PDF page to be converted</param>
        /// <param name="lastPdfPageNumber">Number of last PDF page to be converted</param>
        /// <returns></returns>
        public PdfPageHtmlCode[] ConvertToHtml(Byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pdfPageCount = 0;
            PdfPageHtmlCode[] pdfPagesHtmlCode = null;
            ConvertPdfToHtml(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConvertAction.Convert, false, false, null, null, ref pdfPagesHtmlCode, ref pdfPageCount);
            return pdfPagesHtmlCode;
        }

        #endregion

        #endregion


        #region Convert to HTML implementation

        private void ConvertPdfToHtml(Byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber,
            ConvertAction action, bool isInHtmlEvent, bool isSaveAction,
            string outputDirectory, string outputFileName,
            ref PdfPageHtmlCode[] pdfPagesHtmlCode, ref uint pdfPageCount)
        {
            if (pdfBuffer == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            // initialize output path
            if (isSaveAction)
            {
                if (outputDirectory == null) outputDirectory = string.Empty;
                if (outputFileName == null || outputFileName.Length == 0)
                    outputFileName = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
            }

            bool isEvaluation = ElementFactory.Create(SerialNumber).IsEvaluation();

            // initialize params
            if (action == ConvertAction.Convert && !isInHtmlEvent)
                pdfPagesHtmlCode = new PdfPageHtmlCode[0];

            PageSource pageSource = new PageSource(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), rdaFilePath, UserImpersonation);
            ProcessLauncher converter = new ProcessLauncher(pageSource);
            try
            {
                // run the conversion
                converter.Launch();
                if (converter.HasFailed())
                    throw new DradaVexPdfException(converter.ErrorMessage());

                IntPtr ptr = IntPtr.Zero;

                // send the maximum run time
                try
                {
                    NativePageCountInfo2 runTimeParams = new NativePageCountInfo2();
                    int runTimeParamsSize = Marshal.SizeOf(runTimeParams);
                    runTimeParams.Command = 3;
                    runTimeParams.Value = (uint)maxRunTime;
                    ptr = Marshal.AllocHGlobal(runTimeParamsSize);
                    Marshal.StructureToPtr(runTimeParams, ptr, false);
                    converter.Write(converter.StdInputWrite, ptr, (uint)runTimeParamsSize, pageSource.TimeoutMs());
                }
                catch (Exception ex)
                {
                    try { converter.Shutdown(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message), new object[0]));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // create the converter params object and send it together with the PDF document
                try
                {
                    ConvertParams convertParams = new ConvertParams();
                    int convertParamsSize = Marshal.SizeOf(convertParams);
                    convertParams.Action = (uint)action;
                    convertParams.FirstPageNumber = (uint)firstPdfPageNumber;
                    convertParams.LastPageNumber = (uint)lastPdfPageNumber;
                    convertParams.PdfLength = (uint)pdfBuffer.Length;
                    convertParams.PreserveImageQuality = (byte)(preserveImageQuality ? 1 : 0);
                    convertParams.Dpi = (uint)this.dpi;
                    convertParams.Zoom = (uint)this.zoom;
                    uint passwordOffset = 0;

                    byte[] ownerPasswordBytes = ASCIIEncoding.UTF8.GetBytes(this.ownerPassword == null ? string.Empty : this.ownerPassword);
                    byte[] ownerPasswordBytesAsciiZ = new byte[ownerPasswordBytes.Length + 1];
                    System.Array.Copy(ownerPasswordBytes, ownerPasswordBytesAsciiZ, ownerPasswordBytes.Length);
                    ownerPasswordBytesAsciiZ[ownerPasswordBytesAsciiZ.Length - 1] = 0;

                    convertParams.OwnerPasswordOffset = passwordOffset;
                    convertParams.OwnerPasswordLength = (uint)ownerPasswordBytesAsciiZ.Length;
                    passwordOffset += convertParams.OwnerPasswordLength;

                    byte[] userPasswordBytes = ASCIIEncoding.UTF8.GetBytes(this.userPassword == null ? string.Empty : this.userPassword);
                    byte[] userPasswordBytesAsciiZ = new byte[userPasswordBytes.Length + 1];
                    System.Array.Copy(userPasswordBytes, userPasswordBytesAsciiZ, userPasswordBytes.Length);
                    userPasswordBytesAsciiZ[userPasswordBytesAsciiZ.Length - 1] = 0;

                    convertParams.UserPasswordOffset = passwordOffset;
                    convertParams.UserPasswordLength = (uint)userPasswordBytesAsciiZ.Length;
                    passwordOffset += convertParams.UserPasswordLength;

                    convertParams.PasswordsLength = passwordOffset;

                    uint allocationSize = passwordOffset + (uint)convertParamsSize;

                    // allocate unmanaged memory and copy converter params there
                    ptr = Marshal.AllocHGlobal((int)allocationSize);
                    Marshal.StructureToPtr(convertParams, ptr, false);

                    // copy password strings
                    IntPtr passesPtr = new IntPtr(ptr.ToInt64() + convertParamsSize);
                    IntPtr copyPtr = IntPtr.Zero;

                    copyPtr = new IntPtr(passesPtr.ToInt64() + convertParams.OwnerPasswordOffset);
                    Marshal.Copy(ownerPasswordBytesAsciiZ, 0, copyPtr, (int)convertParams.OwnerPasswordLength);
                    copyPtr = new IntPtr(passesPtr.ToInt64() + convertParams.UserPasswordOffset);
                    Marshal.Copy(userPasswordBytesAsciiZ, 0, copyPtr, (int)convertParams.UserPasswordLength);

                    converter.Write(converter.StdInputWrite, ptr, allocationSize, pageSource.TimeoutMs());
                    converter.Write(converter.StdInputWrite, pdfBuffer, (uint)pdfBuffer.Length, pageSource.TimeoutMs());
                }
                catch (Exception ex)
                {
                    try { converter.Shutdown(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message), new object[0]));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // get the conversion result code
                NativeCounts counts = new NativeCounts();
                uint countsSize = (uint)Marshal.SizeOf(counts);
                try
                {
                    ptr = Marshal.AllocHGlobal((int)countsSize);
                    converter.Read(converter.StdOutputRead, ptr, countsSize, pageSource.TimeoutMs());
                    counts = (NativeCounts)Marshal.PtrToStructure(ptr, typeof(NativeCounts));
                }
                catch (Exception ex)
                {
                    try { converter.Shutdown(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                if (counts.ErrorCode != 0)
                {
                    try { converter.Shutdown(); }
                    catch { }

                    string errorMessage = ProcessLauncher.ErrorMessages[counts.ErrorCode] as string;
                    string errorFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
                    throw new DradaVexPdfException(string.Format(string.Format(errorFormat,
                        errorMessage == null ? RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) : errorMessage), new object[0]));
                }

                // get the return params
                DocumentInfoParams returnParams = new DocumentInfoParams();
                uint returnSize = (uint)Marshal.SizeOf(returnParams);
                try
                {
                    ptr = Marshal.AllocHGlobal((int)returnSize);
                    converter.Read(converter.StdOutputRead, ptr, returnSize, pageSource.TimeoutMs());
                    returnParams = (DocumentInfoParams)Marshal.PtrToStructure(ptr, typeof(DocumentInfoParams));
                }
                catch (Exception ex)
                {
                    try { converter.Shutdown(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // compute the Pdf page count
                pdfPageCount = returnParams.PdfPageCount;
                pdfInfo.PdfPageCount = (int)pdfPageCount;

                if (action == ConvertAction.Convert)
                {
                    List<PdfPageHtmlCode> pdfPagesHtmlCodeList = new List<PdfPageHtmlCode>();
                    string htmlPageFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
                    StringBuilder indexBuilder = null;

                    if (isSaveAction && createHtmlPagesIndex)
                    {
                        indexBuilder = new StringBuilder();
                        indexBuilder.AppendFormat(htmlPageFormat, "Index");
                        indexBuilder.AppendLine("<body style='margin:0px;padding:0px;width:100%;height:100%;'>");
                    }

                    // the pages come one by one until the last page flag is set
                    while (true)
                    {
                        MemoryStream htmlCodeStream = null;
                        MemoryStream imageStream = null;
                        PageOutputParams outputParams = new PageOutputParams();
                        LoadPageOutput(converter, pageSource, ref outputParams, ref htmlCodeStream, ref imageStream);
                        if (outputParams.IsLastPage != 0)
                            break;

                        int pdfPageNumber = (int)outputParams.PdfPageNumber;
                        string htmlCode = string.Empty;
                        if (htmlCodeStream != null)
                        {
                            try
                            {
                                htmlCode = Encoding.UTF8.GetString(htmlCodeStream.GetBuffer(), 0, (int)htmlCodeStream.Length);
                            }
                            catch { }
                            finally
                            {
                                htmlCodeStream.Dispose();
                                htmlCodeStream = null;
                            }
                        }

                        string imageData = string.Empty;
                        if (imageStream != null)
                        {
                            try
                            {
                                if (isEvaluation)
                                {
                                    try
                                    {
                                        Image pageImage = Image.FromStream(imageStream);
                                        DrawEvaluationText(pageImage, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                                        MemoryStream pngStream = new MemoryStream();
                                        pageImage.Save(pngStream, ImageFormat.Png);
                                        imageData = System.Convert.ToBase64String(pngStream.GetBuffer(), 0, (int)pngStream.Length);
                                        pngStream.Dispose();
                                        pngStream = null;
                                    }
                                    catch { }
                                }
                                else
                                {
                                    imageData = System.Convert.ToBase64String(imageStream.GetBuffer(), 0, (int)imageStream.Length);
                                }
                            }
                            finally
                            {
                                imageStream.Dispose();
                                imageStream = null;
                            }
                        }

                        // complete the html code with the page image
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(htmlPageFormat, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        sb.Append(htmlCode);
                        sb.Replace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) + imageData);
                        htmlCode = sb.ToString();
                        sb.Length = 0;
                        PdfPageHtmlCode pdfPageHtmlCode = new PdfPageHtmlCode(htmlCode, pdfPageNumber);

                        if (isInHtmlEvent)
                        {
                            // raise the pdfPageConvertedToHtml event
                            if (pdfPageConvertedToHtmlDelegate != null)
                            {
                                PdfPageConvertedToHtmlParams pdfPageConvertedParams = new PdfPageConvertedToHtmlParams(pdfPageHtmlCode);
                                pdfPageConvertedToHtmlDelegate(pdfPageConvertedParams);
                            }
                        }
                        else if (isSaveAction)
                        {
                            try
                            {
                                string htmlPageFileName = string.Format("{0}_{1}.html", outputFileName, pdfPageHtmlCode.PdfPageNumber);
                                System.IO.File.WriteAllText(System.IO.Path.Combine(outputDirectory, htmlPageFileName), pdfPageHtmlCode.HtmlCode, System.Text.Encoding.UTF8);

                                if (createHtmlPagesIndex)
                                {
                                    indexBuilder.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), htmlPageFileName, pdfPageHtmlCode.PdfPageNumber);
                                    indexBuilder.AppendLine("");
                                }
                            }
                            finally
                            {
                                pdfPageHtmlCode.Dispose();
                            }
                        }
                        else
                        {
                            pdfPagesHtmlCodeList.Add(pdfPageHtmlCode);
                        }
                    }

                    if (isSaveAction && createHtmlPagesIndex)
                    {
                        indexBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        System.IO.File.WriteAllText(System.IO.Path.Combine(outputDirectory, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)), indexBuilder.ToString(), System.Text.Encoding.UTF8);
                        indexBuilder.Length = 0;
                    }

                    pdfPagesHtmlCode = new PdfPageHtmlCode[pdfPagesHtmlCodeList.Count];
                    pdfPagesHtmlCodeList.CopyTo(pdfPagesHtmlCode);
                }

                // load the PDF document info
                LoadPdfInfo(converter, pageSource, ref returnParams);
            }
            finally
            {
                try { converter.Shutdown(); }
                catch { }
            }
        }

        /// <summary>
        /// Save the PDF info 
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="pageSource"></param>
        /// <param name="returnParams"></param>
        private void LoadPdfInfo(ProcessLauncher converter, PageSource pageSource, ref DocumentInfoParams returnParams)
        {
            try
            {
                if (returnParams.TitleSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.TitleSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.TitleSize, pageSource.TimeoutMs());
                    pdfInfo.Title = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.SubjectSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.SubjectSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.SubjectSize, pageSource.TimeoutMs());
                    pdfInfo.Subject = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.KeywordsSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.KeywordsSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.KeywordsSize, pageSource.TimeoutMs());
                    pdfInfo.Keywords = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.AuthorSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.AuthorSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.AuthorSize, pageSource.TimeoutMs());
                    pdfInfo.Author = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.CreatorSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.CreatorSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.CreatorSize, pageSource.TimeoutMs());
                    pdfInfo.Creator = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.ProducerSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.ProducerSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.ProducerSize, pageSource.TimeoutMs());
                    pdfInfo.Producer = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.CreationDateSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.CreationDateSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.CreationDateSize, pageSource.TimeoutMs());
                    pdfInfo.CreationDate = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.LastModificationDateSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.LastModificationDateSize);
                    converter.Read(converter.StdOutputRead, infoBytesChunk, returnParams.LastModificationDateSize, pageSource.TimeoutMs());
                    pdfInfo.LastModificationDate = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
            }
            catch (Exception ex)
            {
                try { converter.Shutdown(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
            }
        }

        /// <summary>
        /// Reads the output params, the HTML code and the image of the next converted page
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="pageSource"></param>
        /// <param name="outputParams"></param>
        /// <param name="htmlCodeStream"></param>
        /// <param name="imageStream"></param>
        private void LoadPageOutput(ProcessLauncher converter, PageSource pageSource,
                ref PageOutputParams outputParams, ref MemoryStream htmlCodeStream, ref MemoryStream imageStream)
        {
            outputParams = new PageOutputParams();
            uint outputParamsSize = (uint)Marshal.SizeOf(outputParams);
            IntPtr ptr = IntPtr.Zero;

            try
            {
                ptr = Marshal.AllocHGlobal((int)outputParamsSize);
                converter.Read(converter.StdOutputRead, ptr, outputParamsSize, pageSource.TimeoutMs());
                outputParams = (PageOutputParams)Marshal.PtrToStructure(ptr, typeof(PageOutputParams));
            }
            catch (Exception ex)
            {
                try { converter.Shutdown(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                    ptr = IntPtr.Zero;
                }
            }

            if (outputParams.IsLastPage != 0)
                return;

            uint htmlCodeSize = outputParams.HtmlCodeSize;
            if (htmlCodeSize > (uint)int.MaxValue)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            try
            {
                htmlCodeStream = new MemoryStream((int)htmlCodeSize);
                converter.Read(converter.StdOutputRead, htmlCodeStream, htmlCodeSize, pageSource.TimeoutMs());
            }
            catch (Exception ex)
            {
                try { converter.Shutdown(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }

            uint imageSize = outputParams.ImageSize;
            if (imageSize > (uint)int.MaxValue)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            try
            {
                imageStream = new MemoryStream((int)imageSize);
                converter.Read(converter.StdOutputRead, imageStream, imageSize, pageSource.TimeoutMs());
            }
            catch (Exception ex)
            {
                try { converter.Shutdown(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }
        }

        /// <summary>
        /// Draws a text in the top left corner of the image when it fits the image width
        /// </summary>
        /// <param name="image"></param>
        /// <param name="text"></param>
        private void DrawEvaluationText(Image image, string text)
        {
            Graphics graphics = null;
            Brush brush = null;
            Font font = null;
            try
            {
                graphics = Graphics.FromImage(image);
                brush = new SolidBrush(Color.Red);
                font = new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), 12f);
                graphics.PageUnit = GraphicsUnit.Point;
                SizeF textSize = graphics.MeasureString(text, font);
                if (image.Width * 72 / image.HorizontalResolution > textSize.Width)
                    graphics.DrawString(text, font, brush, new PointF(0f, 0f));
            }
            catch { }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                    brush = null;
                }
                if (font != null)
                {
                    font.Dispose();
                    font = null;
                }
                if (graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
            }
        }

        #endregion
    }
}
