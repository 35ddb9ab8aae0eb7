/*
 * Prints a document whose pages arrive one at a time as images from an external converter process,
 * through a System.Drawing PrintDocument. For each page, the QueryPageSettings handler asks the
 * converter for the next image, reads a fixed-size DevMode header followed by the image bytes,
 * loads the image and raises the printer's before-print event. The PrintPage handler that follows
 * scales the image into the page, draws it, raises the page-print and page-printed events, and
 * disposes the image and stream. The two handlers share the image, the stream, the stop flag and
 * the printed-page counter, so they depend on PrintDocument raising QueryPageSettings before each
 * PrintPage.
 */
using System;

namespace LanriVia
{
    internal class PdfPrintJob
    {
        System.Drawing.Printing.PrintDocument printDocument;
        DradaVexPdf.PdfPrinter printer;
        ProcessLauncher processLauncher;
        PageSource pageSource;
        /// <summary>
        /// Number of pages already drawn; it decides the 1-based page number passed to each event
        /// and whether more pages follow.
        /// </summary>
        int printedPageCount;
        /// <summary>
        /// Holds the raw bytes of the current page image; it must stay open while pageImage exists,
        /// because Image.FromStream reads from the stream for the image's whole lifetime.
        /// </summary>
        System.IO.MemoryStream imageDataStream;
        System.Drawing.Image pageImage;
        /// <summary>
        /// Set from the before-print event in OnQueryPageSettings and read by the next OnPrintPage.
        /// </summary>
        bool stopPrinting;

        private bool drawPageText = true;
        private int pageCount = 1;
        private bool allPagesHaveSamePageSettings = true;

        public PdfPrintJob(DradaVexPdf.PdfPrinter printer, ProcessLauncher nativeHtmlToPdfConverter, PageSource snaphot, bool drawPageText, int pageCount, bool printToPdfMode, bool allPagesHaveSamePageSettings)
        {
            this.printer = printer;
            this.processLauncher = nativeHtmlToPdfConverter;
            this.pageSource = snaphot;
            this.drawPageText = drawPageText;
            this.pageCount = pageCount;
            this.allPagesHaveSamePageSettings = allPagesHaveSamePageSettings;
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            if (printToPdfMode)
            {
                // print without a status dialog
                this.printDocument.PrintController = new System.Drawing.Printing.StandardPrintController();
            }
            // Page, document and printer settings all come from the printer object, so the job
            // prints with whatever the caller configured there.
            this.printDocument.DefaultPageSettings = printer.PageSettings;
            this.printDocument.DocumentName = printer.DocumentName;
            this.printDocument.PrinterSettings = printer.PrinterSettings;
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);
            this.printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(OnQueryPageSettings);
        }

        /// <summary>
        /// Removing a freshly created delegate works because delegate equality compares target and
        /// method, so this undoes the subscriptions made in the constructor.
        /// </summary>
        public void DetachHandlers()
        {
            this.printDocument.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);
            this.printDocument.QueryPageSettings -= new System.Drawing.Printing.QueryPageSettingsEventHandler(OnQueryPageSettings);
        }

        /// <summary>
        /// Blocks while PrintDocument raises QueryPageSettings and PrintPage for each page until
        /// HasMorePages is false.
        /// </summary>
        public void Print()
        {
            this.printDocument.Print();
        }

        private void OnQueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
        {
            try
            {
                // request the next page image
                this.processLauncher.Write(this.processLauncher.StdInputWrite, new byte[1], 1, this.pageSource.TimeoutMs());
                DevMode pageInfo = default(DevMode);
                this.ReadPageImageData(this.processLauncher, this.pageSource, ref pageInfo, ref this.imageDataStream);
                this.pageImage = this.LoadPageImage(pageInfo, this.imageDataStream);

                if (this.pageImage != null && this.drawPageText && this.printer.PrintColor != DradaVexPdf.PdfPrintColor.BlackWhite)
                {
                    // The watermark text is drawn into the bitmap itself before any event handler
                    // sees it, and it is skipped in black-and-white mode.
                    this.DrawText(this.pageImage, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
                }

                DradaVexPdf.PdfPrinterBeforePrintPageParams beforePrintPageParams = new DradaVexPdf.PdfPrinterBeforePrintPageParams(e, this.pageImage);
                // printedPageCount has not been incremented yet for this page, so adding one gives
                // its 1-based number.
                beforePrintPageParams.PdfPageNumber = this.printedPageCount + 1;
                this.printer.RaiseBeforePrintPage(beforePrintPageParams);
                this.stopPrinting = beforePrintPageParams.StopPrinting;
            }
            catch (Exception ex)
            {
                // release resources
                if (this.pageImage != null)
                {
                    this.pageImage.Dispose();
                    this.pageImage = null;
                }
                if (this.imageDataStream != null)
                {
                    this.imageDataStream.Dispose();
                    this.imageDataStream = null;
                }
                // On any failure the converter is shut down, and errors from the shutdown are
                // ignored so that the wrapped original error is the one thrown.
                try { this.processLauncher.Shutdown(); }
                catch { }

                throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), ex.Message));
            }
        }

        private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                // check if this is the last page in document
                bool hasMorePages = this.printedPageCount + 1 < this.pageCount;

                // A stop request from the before-print event skips drawing entirely; the finally
                // block still disposes the image loaded for this page.
                if (this.stopPrinting)
                {
                    this.EndPrinting(e, hasMorePages);
                    return;
                }

                DradaVexPdf.PdfPrinterPagePrintParams pagePrintParams = new DradaVexPdf.PdfPrinterPagePrintParams(e);
                pagePrintParams.PdfPageNumber = this.printedPageCount + 1;
                this.printer.RaisePagePrint(pagePrintParams);
                if (pagePrintParams.StopPrinting || e.Cancel)
                {
                    this.EndPrinting(e, hasMorePages);
                    return;
                }

                System.Drawing.Rectangle printArea;
                // This branch fits the image into the printable area minus the margins; the other
                // uses MarginBounds. Both keep the aspect ratio and anchor at the top-left margin,
                // in hundredths of an inch.
                if (this.allPagesHaveSamePageSettings)
                {
                    // resize the page image to fit the printable area of the page
                    System.Drawing.RectangleF printableArea = e.PageSettings.PrintableArea;
                    // PrintableArea is reported for portrait orientation, so in landscape its
                    // height and width are swapped before the margins are subtracted.
                    double width = (e.PageSettings.Landscape ? printableArea.Height : printableArea.Width) - e.PageSettings.Margins.Left - e.PageSettings.Margins.Right;
                    double height = (e.PageSettings.Landscape ? printableArea.Width : printableArea.Height) - e.PageSettings.Margins.Top - e.PageSettings.Margins.Bottom;

                    // resize to fit on width or height
                    if ((double)this.pageImage.Width / (double)this.pageImage.Height > width / height)
                    {
                        // fit to page width
                        height = (double)this.pageImage.Height / (double)this.pageImage.Width * width;
                    }
                    else
                    {
                        // fit to page height
                        width = (double)this.pageImage.Width / (double)this.pageImage.Height * height;
                    }

                    // Floor keeps the rectangle within the computed size, since Rectangle needs
                    // integers.
                    printArea = new System.Drawing.Rectangle(e.PageSettings.Margins.Left, e.PageSettings.Margins.Top, (int)Math.Floor(width), (int)Math.Floor(height));
                }
                else
                {
                    // resize the page image to fit inside the margins
                    printArea = e.MarginBounds;
                    if ((double)this.pageImage.Width / (double)this.pageImage.Height > (double)printArea.Width / (double)printArea.Height)
                    {
                        // fit to page width
                        printArea.Height = (int)((double)this.pageImage.Height / (double)this.pageImage.Width * printArea.Width);
                    }
                    else
                    {
                        // fit to page height
                        printArea.Width = (int)((double)this.pageImage.Width / (double)this.pageImage.Height * printArea.Height);
                    }
                }

                e.Graphics.DrawImage(this.pageImage, printArea);

                // Incremented only after drawing, so pages stopped before drawing are not counted.
                this.printedPageCount++;
                e.HasMorePages = hasMorePages;

                DradaVexPdf.PdfPrinterPagePrintedParams pagePrintedParams = new DradaVexPdf.PdfPrinterPagePrintedParams(e);
                pagePrintedParams.PdfPageNumber = this.printedPageCount;
                this.printer.RaisePagePrinted(pagePrintedParams);
                if (pagePrintedParams.StopPrinting || e.Cancel)
                {
                    // Stopping after a page has printed uses the hasMorePages computed before the
                    // increment, which still tells whether the converter would have been asked for
                    // another page.
                    this.EndPrinting(e, hasMorePages);
                }
            }
            catch (Exception ex)
            {
                try { this.processLauncher.Shutdown(); }
                catch { }

                throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), ex.Message));
            }
            finally
            {
                // release resources
                if (this.pageImage != null)
                {
                    this.pageImage.Dispose();
                    this.pageImage = null;
                }
                if (this.imageDataStream != null)
                {
                    this.imageDataStream.Dispose();
                    this.imageDataStream = null;
                }
            }
        }

        /// <summary>
        /// The stop byte is written only when more pages would otherwise follow; after the final
        /// page nothing is sent. HasMorePages is forced false so PrintDocument ends the job.
        /// </summary>
        private void EndPrinting(System.Drawing.Printing.PrintPageEventArgs e, bool hasMorePages)
        {
            // tell the converter that no more pages are needed
            if (hasMorePages)
            {
                this.processLauncher.Write(this.processLauncher.StdInputWrite, new byte[] { 1 }, 1, this.pageSource.TimeoutMs());
            }
            e.HasMorePages = false;
        }

        private void ReadPageImageData(ProcessLauncher launcher, PageSource source, ref DevMode pageInfo, ref System.IO.MemoryStream dataStream)
        {
            pageInfo = default(DevMode);
            // The header's size comes from the marshalled layout of DevMode, so the converter must
            // write exactly that many bytes before the image data.
            uint pageInfoLen = (uint)System.Runtime.InteropServices.Marshal.SizeOf((object)pageInfo);
            IntPtr pageInfoData = IntPtr.Zero;

            try
            {
                pageInfoData = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)pageInfoLen);
                // The header is read into unmanaged memory and then copied into the struct; the
                // finally block frees that memory whether or not the read or the conversion fails.
                launcher.Read(launcher.StdOutputRead, pageInfoData, pageInfoLen, source.TimeoutMs());

                pageInfo = (DevMode)System.Runtime.InteropServices.Marshal.PtrToStructure(pageInfoData, typeof(DevMode));
            }
            catch (Exception ex)
            {
                try { launcher.Shutdown(); }
                catch { }
                throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), ex.Message));
            }
            finally
            {
                if (pageInfoData != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pageInfoData);
                    pageInfoData = IntPtr.Zero;
                }
            }

            uint imageDataLen = pageInfo.DataLength;

            // MemoryStream capacity is an int, so a length above Int32.MaxValue cannot be buffered
            // and is rejected before allocation.
            if (imageDataLen > Int32.MaxValue)
            {
                // image data too big
                throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            try
            {
                // The capacity is preset to the announced length, and the read then copies exactly
                // imageDataLen bytes from the converter's output into the stream.
                dataStream = new System.IO.MemoryStream((int)imageDataLen);
                launcher.Read(launcher.StdOutputRead, dataStream, imageDataLen, source.TimeoutMs());
            }
            catch (Exception ex)
            {
                try { launcher.Shutdown(); }
                catch { }
                throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), ex.Message));
            }
        }

        private System.Drawing.Image LoadPageImage(DevMode pageInfo, System.IO.MemoryStream imageDataMS)
        {
            if (imageDataMS == null)
            {
                return null;
            }
            // The header is not used here; the image format is detected from the bytes in the
            // stream.
            return System.Drawing.Image.FromStream(imageDataMS);
        }

        private void DrawText(System.Drawing.Image canvasImage, string text)
        {
            System.Drawing.Graphics graphics = null;
            System.Drawing.Brush brush = null;
            System.Drawing.Font font = null;

            try
            {
                graphics = System.Drawing.Graphics.FromImage(canvasImage);

                brush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
                // Size 20 is in the font's default unit, points, which matches the Point page unit
                // set below.
                font = new System.Drawing.Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), 20);

                // set the page unit to Point - 1/72 inch
                graphics.PageUnit = System.Drawing.GraphicsUnit.Point;

                System.Drawing.SizeF size = graphics.MeasureString(text, font);

                // draw the text only if the canvas width at 72 dpi is large enough
                if (canvasImage.Width * 72 / canvasImage.HorizontalResolution > size.Width)
                {
                    graphics.DrawString(text, font, brush, new System.Drawing.PointF(0, 0));
                }
            }
            catch
            {
            }
            finally
            {
                // Brush, font and graphics are disposed in the finally block whether or not
                // drawing succeeds, and the image itself remains owned by the caller.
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
    }
}
