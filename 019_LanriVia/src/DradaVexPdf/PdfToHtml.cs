using System;
using System.Drawing;
using System.IO;
using LanriVia;


namespace DradaVexPdf
{
    /// <summary>
    /// Converts PDF documents to HTML files
    /// </summary>
    public partial class PdfToHtml
    {

        public PdfToHtml()
        {
            m_UserImpersonation = new DocumentInfo();
            this.m_PdfInfo = new PdfInfo();
        }

        /// <summary>
        /// Occurs when a PDF page was converted to HTML
        /// </summary>
        public event PdfPageConvertedToHtmlDelegate PdfPageConvertedToHtmlEvent;

        #region Public Properties

        /// <summary>
        /// Gets or sets the maximum run time in seconds; the default is 2 hours
        /// </summary>
        public int MaxRunTime
        {
            get { return this.m_MaxRunTime; }
            set { this.m_MaxRunTime = value; }
        }

        /// <summary>
        /// Gets or sets the user password if the PDF file has a user password assigned.
        /// </summary>
        public string UserPassword
        {
            get { return this.m_UserPassword; }
            set { this.m_UserPassword = value; }
        }

        /// <summary>
        /// Gets or sets the owner password if the PDF file has an owner password assigned.
        /// </summary>
        public string OwnerPassword
        {
            get { return this.m_OwnerPassword; }
            set { this.m_OwnerPassword = value; }
        }

        /// <summary>
        /// Gets or sets the serial number
        /// </summary>
        public string SerialNumber
        {
            get { return this.m_SerialNumber; }
            set { this.m_SerialNumber = value; }
        }

        /// <summary>
        /// Gets the user impersonation object
        /// </summary>
        internal DocumentInfo UserImpersonation
        {
            get { return this.m_UserImpersonation; }
        }

        /// <summary>
        /// Sets the RDA file path
        /// </summary>
        /// <param name="filePath">The file path</param>
        public void SetRdaFilePath(string filePath)
        {
            this.m_RdaFilePath = filePath;
        }

        /// <summary>
        /// Gets the PDF document information
        /// </summary>
        public PdfInfo PdfInfo
        {
            get { return this.m_PdfInfo; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an html index page should be created; the default is true
        /// </summary>
        public bool CreateHtmlPagesIndex
        {
            get { return this.m_CreateHtmlPagesIndex; }
            set { this.m_CreateHtmlPagesIndex = value; }
        }

        /// <summary>
        /// Gets or sets the DPI (dots per inch) parameter for the converted HTML file; the default is 150
        /// </summary>
        public int DPI
        {
            get { return this.m_Dpi; }
            set { this.m_Dpi = value; }
        }

        /// <summary>
        /// Gets or sets the zoom used when the PDF file is converted to HTML; the default is 100
        /// </summary>
        public int Zoom
        {
            get { return this.m_Zoom; }
            set { this.m_Zoom = value; }
        }

        #endregion

        #region Count Pdf Pages

        /// <summary>
        /// Counts the PDF pages in a PDF document
        /// </summary>
        /// <param name="pdfFile">PDF file path - full path</param>
        /// <returns>Returns the number of page in the PDF document</returns>
        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            using (FileStream pdfFileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return PdfPageCount(pdfFileStream);
            }
        }


        /// <summary>
        /// Counts the PDF pages in a PDF document
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF document</param>
        /// <returns>Returns the number of page in the PDF document</returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);
            return PdfPageCount(buffer);
        }

        /// <summary>
        /// Counts the PDF pages in a PDF document
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF document</param>
        /// <returns>Returns the number of page in the PDF document</returns>
        public int PdfPageCount(byte[] pdfBuffer)
        {
            uint pageCount = 0;
            PdfPageHtmlCode[] pageHtmlCodes = null;

            // open and process the pdf document
            PdfDocument_ProcessPdfDocumentFromBuffer(pdfBuffer, 1, 0, ConversionMode.Count, false, false, null, null, ref pageHtmlCodes, ref pageCount);

            return (int)pageCount;
        }

        #endregion

        #region Convert Pdf To Html - RaisePageConvertedToHtmlEvent - anonymous callback


        /// <summary>
        /// Converts a PDF document to HTML pages and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile)
        {
            this.RaisePageConvertedToHtmlEvent(pdfFile, 1, 0);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream)
        {
            this.RaisePageConvertedToHtmlEvent(pdfStream, 1, 0);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        public void RaisePageConvertedToHtmlEvent(byte[] pdfBuffer)
        {
            this.RaisePageConvertedToHtmlEvent(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile, int firstPdfPageNumber)
        {
            this.RaisePageConvertedToHtmlEvent(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream, int firstPdfPageNumber)
        {
            this.RaisePageConvertedToHtmlEvent(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document fisrt page to convert, start at 1</param>
        public void RaisePageConvertedToHtmlEvent(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            this.RaisePageConvertedToHtmlEvent(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number and last page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public void RaisePageConvertedToHtmlEvent(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            using (FileStream pdfFileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                RaisePageConvertedToHtmlEvent(pdfFileStream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number and last page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public void RaisePageConvertedToHtmlEvent(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);
            RaisePageConvertedToHtmlEvent(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number and last page number specified and triggers a PageConvertedToHtmlEvent for each generated page
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public void RaisePageConvertedToHtmlEvent(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pageCount = 0;
            PdfPageHtmlCode[] pageHtmlCodes = null;

            // open and process the pdf document
            PdfDocument_ProcessPdfDocumentFromBuffer(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConversionMode.ConvertToHtml, true, false, null, null, ref pageHtmlCodes, ref pageCount);
        }

        #endregion

        #region Convert Pdf To Html Files


        /// <summary>
        /// Converts a PDF document to HTML pages and creates HTML output files
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(string pdfFile, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfFile, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages and creates HTML output files
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(Stream pdfStream, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfStream, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages and creates HTML output files
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(byte[] pdfBuffer, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfBuffer, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(string pdfFile, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfFile, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(Stream pdfStream, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfStream, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(byte[] pdfBuffer, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.ConvertToHtmlFiles(pdfBuffer, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number and last page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            using (FileStream pdfFileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ConvertToHtmlFiles(pdfFileStream, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
            }
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number and last page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);
            ConvertToHtmlFiles(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
        }

       
        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number and last page number specified and creates HTML output files
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        /// <param name="outputDirectory">The path to directory where the html files are generated</param>
        /// <param name="outputFileName">The output html file name</param>
        public void ConvertToHtmlFiles(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            uint pageCount = 0;
            PdfPageHtmlCode[] pageHtmlCodes = null;

            // open and process the pdf document
            PdfDocument_ProcessPdfDocumentFromBuffer(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConversionMode.ConvertToHtml, false, true, outputDirectory, outputFileName, ref pageHtmlCodes, ref pageCount);
        }

        #endregion


        #region Convert Pdf To Html - Return Html Codes


        /// <summary>
        /// Converts a PDF document to HTML pages and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile)
        {
            return this.ConvertToHtml(pdfFile, 1, 0);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream)
        {
            return this.ConvertToHtml(pdfStream, 1, 0);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        public PdfPageHtmlCode[] ConvertToHtml(byte[] pdfBuffer)
        {
            return this.ConvertToHtml(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile, int firstPdfPageNumber)
        {
            return this.ConvertToHtml(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream, int firstPdfPageNumber)
        {
            return this.ConvertToHtml(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document fisrt page to convert, start at 1</param>
        public PdfPageHtmlCode[] ConvertToHtml(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return this.ConvertToHtml(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Converts a PDF document to HTML pages, first page number and last page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfFile">The PDF document file path</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public PdfPageHtmlCode[] ConvertToHtml(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            using (FileStream pdfFileStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ConvertToHtml(pdfFileStream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Converts a PDF stream to HTML pages, first page number and last page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfStream">The PDF document stream reference</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public PdfPageHtmlCode[] ConvertToHtml(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);
            return ConvertToHtml(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Converts a PDF buffer to HTML pages, first page number and last page number specified and returns an array with the generated HTML take pages
        /// </summary>
        /// <param name="pdfBuffer">The PDF document buffer</param>
        /// <param name="firstPdfPageNumber">The PDF document first page to convert, start at 1</param>
        /// <param name="lastPdfPageNumber">The PDF document last page to convert, 0 means all pages</param>
        public PdfPageHtmlCode[] ConvertToHtml(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pageCount = 0;
            PdfPageHtmlCode[] pageHtmlCodes = null;

            // open and process the pdf document
            PdfDocument_ProcessPdfDocumentFromBuffer(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ConversionMode.ConvertToHtml, false, false, null, null, ref pageHtmlCodes, ref pageCount);

            return pageHtmlCodes;
        }

       
        #endregion
        #region Create selection status

        private void CreateSelectionStatus(Image bitmap, string text)
        {
            Graphics gr = null;
            Brush bruch = null;
            System.Drawing.Font font = null;
            try
            {
                gr = Graphics.FromImage(bitmap);
                bruch = new SolidBrush(Color.Red);
                string name = RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
                font = new System.Drawing.Font(name, 12);
                gr.PageUnit = GraphicsUnit.Point;
                SizeF sizeF = gr.MeasureString(text, font);
                if (bitmap.Width * 72 / bitmap.HorizontalResolution > sizeF.Width)
                    gr.DrawString(text, font, bruch, new PointF(0, 0));
            }
            catch
            { }
            finally
            {
                if (font != null)
                    font.Dispose();

                if (bruch != null)
                    bruch.Dispose();

                if (gr != null)
                    gr.Dispose();
            }
        }
        #endregion

        private string m_UserPassword;
        private string m_OwnerPassword;
        private string m_SerialNumber;
        private DocumentInfo m_UserImpersonation;

        private int m_MaxRunTime = 2 * 3600;

        private string m_RdaFilePath;
        private PdfInfo m_PdfInfo;

        private bool m_CreateHtmlPagesIndex = true;
        private bool m_ExtraOption = true;

        private int m_Dpi = 150;
        private int m_Zoom = 100;


    }// end of class

} // DradaVexPdf namespace
