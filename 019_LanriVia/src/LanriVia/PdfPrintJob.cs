using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;

namespace LanriVia
{
    internal partial class PdfPrintJob
    {
        #region Private Members

        PrintDocument printDocument;
		DradaVexPdf.PdfPrinter pdfPrinter;

        ProcessLauncher processLauncher;
		ConversionRequest conversionRequest;
        int pageIndex;
        MemoryStream pageImageStream;
        Image pageImage;
		bool stopPrinting;
        bool drawNotice = true;
        int pageCount = 1;
        bool usePrintableArea = true;

		#endregion

		#region Constructors

		public PdfPrintJob(DradaVexPdf.PdfPrinter printer, ProcessLauncher launcher, ConversionRequest request, bool drawNotice, int pageCount, bool silentPrinting, bool usePrintableArea)
        {
			pdfPrinter = printer;

            processLauncher = launcher;
            conversionRequest = request;
            this.drawNotice = drawNotice;
            this.pageCount = pageCount;
            this.usePrintableArea = usePrintableArea;

            printDocument = new PrintDocument();
            if (silentPrinting)
                printDocument.PrintController = new StandardPrintController();
			
			printDocument.DefaultPageSettings = printer.PageSettings;
			printDocument.DocumentName = printer.DocumentName;
			printDocument.PrinterSettings = printer.PrinterSettings;

			printDocument.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
			printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
		}

		public void DetachHandlers()
		{
			printDocument.PrintPage -= new PrintPageEventHandler(this.OnPrintPage);
			printDocument.QueryPageSettings -= new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
		}

		public void Print()
		{
			printDocument.Print();
		}
        #endregion

        #region Other methods

        void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			try
			{
                processLauncher.Communicate(processLauncher.StdinWrite, new byte[1], 1, conversionRequest.TimeoutMs());
                PageData pageData = default(PageData);
                ReadNextPage(processLauncher, conversionRequest, ref pageData, ref this.pageImageStream);
                this.pageImage = CreateImage(pageData, this.pageImageStream);

                if (this.pageImage != null && drawNotice && pdfPrinter.PrintColor != DradaVexPdf.PdfPrintColor.BlackWhite)
                {
                    DrawText(this.pageImage, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }

				//trigger the before print page event
				DradaVexPdf.PdfPrinterBeforePrintPageParams beforePrintParams = new DradaVexPdf.PdfPrinterBeforePrintPageParams(e, this.pageImage);
				beforePrintParams.PdfPageNumber = this.pageIndex + 1; 
				pdfPrinter.RaiseBeforePrintPageEvent(beforePrintParams);
				this.stopPrinting = beforePrintParams.StopPrinting;
			}
			catch (Exception ex)
			{
				if (this.pageImage != null)
				{
					this.pageImage.Dispose();
					this.pageImage = null;
				}

                if (this.pageImageStream != null)
				{
                    this.pageImageStream.Dispose();
                    this.pageImageStream = null;
				}

                try
				{
                    processLauncher.Kill();
                }
				catch
				{
				}
				
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), ex.Message));
			}
		}
		
		void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			try
			{
				Boolean morePages = (this.pageIndex + 1 < this.pageCount);

				if (this.stopPrinting)
				{
					if (morePages)
						processLauncher.Communicate(processLauncher.StdinWrite, new byte[] { 1 }, 1, conversionRequest.TimeoutMs());

					e.HasMorePages = false;
					return;
				}
				
				DradaVexPdf.PdfPrinterPagePrintParams pagePrintParams = new DradaVexPdf.PdfPrinterPagePrintParams(e);
				pagePrintParams.PdfPageNumber = this.pageIndex + 1;
				pdfPrinter.RaisePagePrintEvent(pagePrintParams);

				if (pagePrintParams.StopPrinting || e.Cancel)
				{
					if (morePages)
						processLauncher.Communicate(processLauncher.StdinWrite, new byte[] { 1 }, 1, conversionRequest.TimeoutMs());

					e.HasMorePages = false;
					return;
				}
				
				Rectangle destRect = Rectangle.Empty;

				if (usePrintableArea)
				{
					RectangleF printableArea = e.PageSettings.PrintableArea;

					double width = (e.PageSettings.Landscape ? printableArea.Height : printableArea.Width) - e.PageSettings.Margins.Left - e.PageSettings.Margins.Right;
                    double height = (e.PageSettings.Landscape ? printableArea.Width : printableArea.Height) - e.PageSettings.Margins.Top - e.PageSettings.Margins.Bottom;
					
					if ((double)this.pageImage.Width / (double)this.pageImage.Height > width / height)
                        height = (double)this.pageImage.Height / (double)this.pageImage.Width * width;
					else
                        width = (double)this.pageImage.Width / (double)this.pageImage.Height * height;

					destRect = new Rectangle(e.PageSettings.Margins.Left, e.PageSettings.Margins.Top, (int)System.Math.Floor(width), (int)System.Math.Floor(height));
				}
				else
				{
					destRect = e.MarginBounds;

					if ((double)this.pageImage.Width / (double)this.pageImage.Height > (double)destRect.Width / (double)destRect.Height)
                        destRect.Height = (int)((double)this.pageImage.Height / (double)this.pageImage.Width * destRect.Width);
					else
                        destRect.Width = (int)((double)this.pageImage.Width / (double)this.pageImage.Height * destRect.Height);
				}
				
				e.Graphics.DrawImage(this.pageImage, destRect);
				++this.pageIndex;

				//no more pages after PDF ones
				e.HasMorePages = morePages;

				//trigger the page printed event
				DradaVexPdf.PdfPrinterPagePrintedParams pagePrintedParams = new DradaVexPdf.PdfPrinterPagePrintedParams(e);
				pagePrintedParams.PdfPageNumber = this.pageIndex;
				pdfPrinter.RaisePagePrintedEvent(pagePrintedParams);

				if (pagePrintedParams.StopPrinting || e.Cancel)
				{
					if (morePages)
						processLauncher.Communicate(processLauncher.StdinWrite, new byte[] { 1 }, 1, conversionRequest.TimeoutMs());

					e.HasMorePages = false;
				}
			}
			catch (Exception ex)
			{
				try
				{
                    processLauncher.Kill();
                }
				catch
				{
				}
				
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), ex.Message));
			}
			finally
			{
				if (this.pageImage != null)
				{
					this.pageImage.Dispose();
					this.pageImage = null;
				}

				if (this.pageImageStream != null)
				{
					this.pageImageStream.Dispose();
					this.pageImageStream = null;
				}
			}
		}
		
		private void ReadNextPage(ProcessLauncher launcher, ConversionRequest request, ref PageData pageData, ref MemoryStream imageStream)
		{
			pageData = default(PageData);
			uint pageDataSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(pageData);
			IntPtr pageDataPtr = IntPtr.Zero;

			try
			{
				pageDataPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)pageDataSize);
				launcher.Communicate(launcher.StdoutRead, pageDataPtr, pageDataSize, request.TimeoutMs());
				pageData = (PageData)System.Runtime.InteropServices.Marshal.PtrToStructure(pageDataPtr, typeof(PageData));
			}
			catch (Exception ex)
			{
				try { launcher.Kill(); }
				catch { }
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), ex.Message));
			}
			finally
			{
				if (pageDataPtr != IntPtr.Zero)
					System.Runtime.InteropServices.Marshal.FreeHGlobal(pageDataPtr);
			}

			uint imageSize = pageData.DataLength;
			if (imageSize > Int32.MaxValue)
				throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			try
			{
				imageStream = new MemoryStream((int)imageSize);
				launcher.Communicate(launcher.StdoutRead, imageStream, imageSize, request.TimeoutMs());
			}
			catch (Exception ex)
			{
				try { launcher.Kill(); }
				catch { }
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), ex.Message));
			}
		}

		private Image CreateImage(PageData pageData, MemoryStream imageStream)
		{
			if (imageStream == null)
				return null;

            Image image = Image.FromStream(imageStream);

			return image;
		}

		void DrawText(Image image, string text)
        {
			Graphics graphics = null;
			Brush brush = null;
			Font font = null;
			
			try
			{
                graphics = Graphics.FromImage(image);
				brush = new SolidBrush(Color.Red);
				font = new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), 20);
                graphics.PageUnit = GraphicsUnit.Point;

				SizeF textSize = graphics.MeasureString(text, font);

				if (image.Width * 72 / image.HorizontalResolution > textSize.Width)
					graphics.DrawString(text, font, brush, new PointF(0, 0));
            }
			catch
			{
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
					graphics = null;
				}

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
            }
		}

		#endregion
	}
}
