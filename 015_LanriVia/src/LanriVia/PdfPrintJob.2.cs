using System;
using System.Drawing.Printing;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Class for printing PDF document
    /// </summary>
    internal class PdfPrintJob
    {
        #region Fields

        private PrintDocument m_printDocument;
        private DradaVexPdf.PdfPrinter m_pdfPrinter;

        private ProcessRunner m_pdfEngine;

        private PrintOptions m_printOptions;

        private int m_pdfPageNumberPrinting;

        private MemoryStream m_repeatingCanvasInPdfPageDataStream;

        private System.Drawing.Image m_repeatingCanvasInPdfPage;

        private bool m_stopPrinting;

        private bool m_drawBannerText = true;

        private int m_pdfPagesCount = 1;

        private bool m_usePrintableArea = true; 

        #endregion

        #region Constructors

        public PdfPrintJob(DradaVexPdf.PdfPrinter printer, ProcessRunner pdfEngine, PrintOptions printOptions, 
            bool drawBannerText, 
            int pdfPagesCount, 
            bool useStandardPrintController, bool usePrintableArea) 
        {
            m_pdfPrinter = printer;
            m_pdfEngine = pdfEngine;
            m_printOptions = printOptions;

            m_drawBannerText = drawBannerText;
            m_pdfPagesCount = pdfPagesCount;
            m_usePrintableArea = usePrintableArea;

            m_printDocument = new PrintDocument();
            
            if (useStandardPrintController)
                m_printDocument.PrintController = new StandardPrintController();

            m_printDocument.DefaultPageSettings = printer.PageSettings;
            m_printDocument.DocumentName = printer.DocumentName;
            m_printDocument.PrinterSettings = printer.PrinterSettings;

            m_printDocument.PrintPage += new PrintPageEventHandler(this.PrintDocumentPrintPage);
            m_printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(this.PrintDocumentQueryPageSettings);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Detaches the print document event handlers
        /// </summary>
        public void DetachHandlers()
        {
            m_printDocument.PrintPage -= new PrintPageEventHandler(this.PrintDocumentPrintPage);
            m_printDocument.QueryPageSettings -= new QueryPageSettingsEventHandler(this.PrintDocumentQueryPageSettings);
        }

        /// <summary>
        /// Prints the PDF document
        /// </summary>
        public void StartPrint()
        {
            m_printDocument.Print();
        }

        #endregion

        #region Private methods

        private void PrintDocumentQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                m_pdfEngine.Write(m_pdfEngine.StdinWrite, new byte[1], 1, m_printOptions.GetTimeout());
                DataHeader sb = default(DataHeader);
                ReadPageImageData(m_pdfEngine, m_printOptions, ref sb, ref m_repeatingCanvasInPdfPageDataStream);
                m_repeatingCanvasInPdfPage = CreatePageImage(sb, m_repeatingCanvasInPdfPageDataStream);

                if (m_repeatingCanvasInPdfPage != null && m_drawBannerText
                    && m_pdfPrinter.PrintColor != PdfPrintColor.BlackWhite)
                {
                    this.DrawBannerText(m_repeatingCanvasInPdfPage, "");
                }

                PdfPrinterBeforePrintPageParams printPageParams = new PdfPrinterBeforePrintPageParams(e, 
                    m_repeatingCanvasInPdfPage);
                printPageParams.PdfPageNumber = m_pdfPageNumberPrinting + 1;
                m_pdfPrinter.OnBeforePrintPage(printPageParams);

                m_stopPrinting = printPageParams.StopPrinting;
            }
            catch (Exception ex)
            {
                if (m_repeatingCanvasInPdfPage != null)
                {
                    m_repeatingCanvasInPdfPage.Dispose();
                    m_repeatingCanvasInPdfPage = null;
                }

                if (m_repeatingCanvasInPdfPageDataStream != null)
                {
                    m_repeatingCanvasInPdfPageDataStream.Dispose();
                    m_repeatingCanvasInPdfPageDataStream = null;
                }

                try
                {
                    m_pdfEngine.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(""
                    , ex.Message));
            }
        }

        /// <summary>
        /// This method is called by PrintDocument for every page that needs to be printed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintDocumentPrintPage(object sender, PrintPageEventArgs e)
        {
            System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
            
            try
            {
                bool hasMorePages = m_pdfPageNumberPrinting + 1 < m_pdfPagesCount;

                if (m_stopPrinting)
                {
                    StopPrinting(e, hasMorePages);
                    return;
                }

                PdfPrinterPagePrintParams printParams = new PdfPrinterPagePrintParams(e);
                printParams.PdfPageNumber = m_pdfPageNumberPrinting + 1;
                m_pdfPrinter.OnPrintPage(printParams);

                if (printParams.StopPrinting || e.Cancel)
                {
                    StopPrinting(e, hasMorePages);
                    return;
                }

                if (m_usePrintableArea)
                {
                    System.Drawing.RectangleF r = e.PageSettings.PrintableArea;

                    double w = (e.PageSettings.Landscape ? r.Height
                        : r.Width) - e.PageSettings.Margins.Left - e.PageSettings.Margins.Right;

                    double h = (e.PageSettings.Landscape ? r.Width
                        : r.Height) - e.PageSettings.Margins.Top - e.PageSettings.Margins.Bottom;

                    if ((double)m_repeatingCanvasInPdfPage.Width / m_repeatingCanvasInPdfPage.Height > w / h)
                        h = (double)m_repeatingCanvasInPdfPage.Height / m_repeatingCanvasInPdfPage.Width * w;
                    else
                        w = (double)m_repeatingCanvasInPdfPage.Width / m_repeatingCanvasInPdfPage.Height * h;

                    rect = new System.Drawing.Rectangle(e.PageSettings.Margins.Left,
                        e.PageSettings.Margins.Top, (int)Math.Floor(w), (int)Math.Floor(h));
                }
                else
                {
                    rect = e.MarginBounds;

                    if ((double)m_repeatingCanvasInPdfPage.Width / m_repeatingCanvasInPdfPage.Height > (double)rect.Width / rect.Height)
                        rect.Height = (int)((double)m_repeatingCanvasInPdfPage.Height / m_repeatingCanvasInPdfPage.Width * rect.Width);
                    else
                        rect.Width = (int)((double)m_repeatingCanvasInPdfPage.Width / m_repeatingCanvasInPdfPage.Height * rect.Height);
                }

                e.Graphics.DrawImage(m_repeatingCanvasInPdfPage, rect);

                m_pdfPageNumberPrinting++;
                e.HasMorePages = hasMorePages;
                PdfPrinterPagePrintedParams printedParams = new PdfPrinterPagePrintedParams(e);
                printedParams.PdfPageNumber = m_pdfPageNumberPrinting;
                m_pdfPrinter.OnPagePrinted(printedParams);

                if (printedParams.StopPrinting || e.Cancel)
                    StopPrinting(e, hasMorePages);
            }
            catch (Exception ex)
            {
                try
                {
                    m_pdfEngine.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(""
                    , ex.Message));
            }
            finally
            {
                if (m_repeatingCanvasInPdfPage != null)
                {
                    m_repeatingCanvasInPdfPage.Dispose();
                    m_repeatingCanvasInPdfPage = null;
                }
                if (m_repeatingCanvasInPdfPageDataStream != null)
                {
                    m_repeatingCanvasInPdfPageDataStream.Dispose();
                    m_repeatingCanvasInPdfPageDataStream = null;
                }
            }
        }

        private void StopPrinting(PrintPageEventArgs e, bool hasMorePages)
        {
            if (hasMorePages)
                m_pdfEngine.Write(m_pdfEngine.StdinWrite, new byte[] { 1 }, 1, m_printOptions.GetTimeout());

            e.HasMorePages = false;
        }

        private void ReadPageImageData(ProcessRunner pdfEngine, PrintOptions printOptions, ref DataHeader ssb, ref MemoryStream mss)
        {
            uint pdfDocumentDataSize = 0;
            IntPtr ip = IntPtr.Zero;
            uint ssbSize;

            ssb = default(DataHeader);

            ssbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf((object)ssb);

            try
            {
                ip = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)ssbSize);

                pdfEngine.Read(pdfEngine.StdoutRead, ip, ssbSize, printOptions.GetTimeout());

                ssb = (DataHeader)System.Runtime.InteropServices.Marshal.PtrToStructure
                    (ip, typeof(DataHeader));
            }
            catch (Exception ex)
            {
                try
                {
                    pdfEngine.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(""
                    , ex.Message));
            }
            finally
            {
                if (ip != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ip);
                    ip = IntPtr.Zero;
                }
            }

            pdfDocumentDataSize = ssb.Size;

            if (pdfDocumentDataSize > (uint)int.MaxValue)
                throw new DradaVexPdfException("");

            try
            {
                mss = new MemoryStream((int)pdfDocumentDataSize);

                pdfEngine.Read(pdfEngine.StdoutRead, mss, pdfDocumentDataSize, printOptions.GetTimeout());
            }
            catch (Exception ex)
            {
                try
                {
                    pdfEngine.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(""
                    , ex.Message));
            }
        }

        private System.Drawing.Image CreatePageImage(DataHeader ssb, MemoryStream mss)
        {
            if (mss == null)
                return null;

            return System.Drawing.Image.FromStream(mss);
        }

        private void DrawBannerText(System.Drawing.Image image, string text)
        {
            System.Drawing.Graphics htmlGraphics = null;
            System.Drawing.Brush textBrush = null;
            System.Drawing.Font font = null;
            try
            {
                htmlGraphics = System.Drawing.Graphics.FromImage(image);

                textBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);

                font = new System.Drawing.Font(""
                    , 20);

                htmlGraphics.PageUnit = System.Drawing.GraphicsUnit.Point;

                System.Drawing.SizeF sf = htmlGraphics.MeasureString(text, font);

                if (image.Width * 72 / image.HorizontalResolution > sf.Width)
                {
                    htmlGraphics.DrawString(text, font, textBrush, new System.Drawing.PointF(0, 0));
                }
            }
            catch
            {
            }
            finally
            {
                if (htmlGraphics != null)
                {
                    htmlGraphics.Dispose();
                    htmlGraphics = null;
                }

                if (textBrush != null)
                {
                    textBrush.Dispose();
                    textBrush = null;
                }

                if (font != null)
                {
                    font.Dispose();
                    font = null;
                }
            }
        }

        #endregion
    }
}
