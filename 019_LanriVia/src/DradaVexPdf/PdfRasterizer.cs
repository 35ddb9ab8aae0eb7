namespace DradaVexPdf
{
    using LanriVia;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;
    

    public partial class PdfRasterizer
    {
        private string userPassword;
        private string ownerPassword;
        private string serialNumber;
        private string rdaFilePath;
        private LanriVia.DocumentInfo userImpersonation;
        private PdfInfo pdfInfo;
        private RasterImageColorSpace colorSpace;
        private PdfPageRasterizedDelegate pdfPageRasterizedEvent;

        public event PdfPageRasterizedDelegate PdfPageRasterizedEvent
        {
            add
            {
                PdfPageRasterizedDelegate current = this.pdfPageRasterizedEvent;
                PdfPageRasterizedDelegate previous;
                do
                {
                    previous = current;
                    PdfPageRasterizedDelegate combined = (PdfPageRasterizedDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<PdfPageRasterizedDelegate>(ref this.pdfPageRasterizedEvent, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                PdfPageRasterizedDelegate current = this.pdfPageRasterizedEvent;
                PdfPageRasterizedDelegate previous;
                do
                {
                    previous = current;
                    PdfPageRasterizedDelegate reduced = (PdfPageRasterizedDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<PdfPageRasterizedDelegate>(ref this.pdfPageRasterizedEvent, reduced, previous);
                }
                while (current != previous);
            }
        }

        public PdfRasterizer()
        {
            this.userImpersonation = new LanriVia.DocumentInfo();
            this.pdfInfo = new PdfInfo();
        }

        private int maxRunTime = 7200;
        public int MaxRunTime
        {
            get
            {
                return this.maxRunTime;
            }
            set
            {
                this.maxRunTime = value;
            }
        }
        public string UserPassword
        {
            get
            {
                return this.userPassword;
            }
            set
            {
                this.userPassword = value;
            }
        }
        public string OwnerPassword
        {
            get
            {
                return this.ownerPassword;
            }
            set
            {
                this.ownerPassword = value;
            }
        }
        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }
        internal LanriVia.DocumentInfo UserImpersonation
        {
            get
            {
                return this.userImpersonation;
            }
        }
        public void SetRdaFilePath(string filePath)
        {
            this.rdaFilePath = filePath;
        }

        public PdfInfo PdfInfo
        {
            get
            {
                return this.pdfInfo;
            }
        }

        public RasterImageColorSpace ColorSpace
        {
            get
            {
                return this.colorSpace;
            }
            set
            {
                this.colorSpace = value;
            }
        }

        private int dpi = 150;
        public int DPI
        {
            get
            {
                return this.dpi;
            }
            set
            {
                this.dpi = value;
            }
        }

        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            int pageCount;
            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                pageCount = this.PdfPageCount(stream);
            }

            return pageCount;
        }
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            return this.PdfPageCount(buffer);
        }
        public int PdfPageCount(byte[] pdfBuffer)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, 1, 0, LanriVia.RasterModes.CountPages, false, false, null, null, ImageFormat.Png, false, false, null, ref outputBuffer, ref images, ref pdfPageCount);

            return (int)pdfPageCount;
        }

        public void RaisePageRasterizedEvent(string pdfFile)
        {
            this.RaisePageRasterizedEvent(pdfFile, 1);
        }
        public void RaisePageRasterizedEvent(Stream pdfStream)
        {
            this.RaisePageRasterizedEvent(pdfStream, 1);
        }
        public void RaisePageRasterizedEvent(byte[] pdfBuffer)
        {
            this.RaisePageRasterizedEvent(pdfBuffer, 1);
        }
        public void RaisePageRasterizedEvent(string pdfFile, int firstPdfPageNumber)
        {
            this.RaisePageRasterizedEvent(pdfFile, firstPdfPageNumber, 0);
        }
        public void RaisePageRasterizedEvent(Stream pdfStream, int firstPdfPageNumber)
        {
            this.RaisePageRasterizedEvent(pdfStream, firstPdfPageNumber, 0);
        }
        public void RaisePageRasterizedEvent(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            this.RaisePageRasterizedEvent(pdfBuffer, firstPdfPageNumber, 0);
        }
        public void RaisePageRasterizedEvent(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.RaisePageRasterizedEvent(stream, firstPdfPageNumber, lastPdfPageNumber);
            }
        }
        public void RaisePageRasterizedEvent(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            this.RaisePageRasterizedEvent(buffer, firstPdfPageNumber, lastPdfPageNumber);
        }
        public void RaisePageRasterizedEvent(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterModes.Rasterize, true, false, null, null, ImageFormat.Png, false, false, null, ref outputBuffer, ref images, ref pdfPageCount);
        }

        public void RasterizeToImageFiles(string pdfFile, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfFile, 1, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(Stream pdfStream, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfStream, 1, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(byte[] pdfBuffer, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfBuffer, 1, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(string pdfFile, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfFile, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(Stream pdfStream, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfStream, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            this.RasterizeToImageFiles(pdfBuffer, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.RasterizeToImageFiles(stream, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
            }
        }
        public void RasterizeToImageFiles(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            this.RasterizeToImageFiles(buffer, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
        }
        public void RasterizeToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterModes.Rasterize, false, true, outputDirectory, outputFileName, ImageFormat.Png, false, false, null, ref outputBuffer, ref images, ref pdfPageCount);
        }

        public void RasterizeToTiffFile(string pdfFile, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfFile, 1, 0, outputFileName);
        }
        public void RasterizeToTiffFile(Stream pdfStream, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfStream, 1, 0, outputFileName);
        }
        public void RasterizeToTiffFile(byte[] pdfBuffer, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfBuffer, 1, 0, outputFileName);
        }
        public void RasterizeToTiffFile(string pdfFile, int firstPdfPageNumber, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfFile, firstPdfPageNumber, 0, outputFileName);
        }
        public void RasterizeToTiffFile(Stream pdfStream, int firstPdfPageNumber, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfStream, firstPdfPageNumber, 0, outputFileName);
        }
        public void RasterizeToTiffFile(byte[] pdfBuffer, int firstPdfPageNumber, string outputFileName)
        {
            this.RasterizeToTiffFile(pdfBuffer, firstPdfPageNumber, 0, outputFileName);
        }
        public void RasterizeToTiffFile(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException("pdfFile");
            }

            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.RasterizeToTiffFile(stream, firstPdfPageNumber, lastPdfPageNumber, outputFileName);
            }
        }
        public void RasterizeToTiffFile(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            this.RasterizeToTiffFile(buffer, firstPdfPageNumber, lastPdfPageNumber, outputFileName);
        }
        public void RasterizeToTiffFile(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterModes.Rasterize, false, false, null, null, ImageFormat.Png, true, true, outputFileName, ref outputBuffer, ref images, ref pdfPageCount);
        }

        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile)
        {
            return this.RasterizeToImageObjects(pdfFile, 1, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream)
        {
            return this.RasterizeToImageObjects(pdfStream, 1, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer)
        {
            return this.RasterizeToImageObjects(pdfBuffer, 1, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile, int firstPdfPageNumber)
        {
            return this.RasterizeToImageObjects(pdfFile, firstPdfPageNumber, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream, int firstPdfPageNumber)
        {
            return this.RasterizeToImageObjects(pdfStream, firstPdfPageNumber, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return this.RasterizeToImageObjects(pdfBuffer, firstPdfPageNumber, 0);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException("pdfFile");
            }

            PdfPageRasterImage[] imageArray;
            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                imageArray = this.RasterizeToImageObjects(stream, firstPdfPageNumber, lastPdfPageNumber);
            }

            return imageArray;
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            return this.RasterizeToImageObjects(buffer, firstPdfPageNumber, lastPdfPageNumber);
        }
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterModes.Rasterize, false, false, null, null, ImageFormat.Png, false, false, null, ref outputBuffer, ref images, ref pdfPageCount);

            return images;
        }

        public byte[] RasterizeToTiff(string pdfFile)
        {
            return this.RasterizeToTiff(pdfFile, 1, 0);
        }
        public byte[] RasterizeToTiff(Stream pdfStream)
        {
            return this.RasterizeToTiff(pdfStream, 1, 0);
        }
        public byte[] RasterizeToTiff(byte[] pdfBuffer)
        {
            return this.RasterizeToTiff(pdfBuffer, 1, 0);
        }
        public byte[] RasterizeToTiff(string pdfFile, int firstPdfPageNumber)
        {
            return this.RasterizeToTiff(pdfFile, firstPdfPageNumber, 0);
        }
        public byte[] RasterizeToTiff(Stream pdfStream, int firstPdfPageNumber)
        {
            return this.RasterizeToTiff(pdfStream, firstPdfPageNumber, 0);
        }
        public byte[] RasterizeToTiff(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return this.RasterizeToTiff(pdfBuffer, firstPdfPageNumber, 0);
        }
        public byte[] RasterizeToTiff(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
            {
                throw new DradaVexPdfException("pdfFile");
            }

            byte[] buffer;
            using (FileStream stream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                buffer = this.RasterizeToTiff(stream, firstPdfPageNumber, lastPdfPageNumber);
            }

            return buffer;
        }
        public byte[] RasterizeToTiff(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
            {
                throw new DradaVexPdfException("pdfStream");
            }

            byte[] buffer = PdfHelper.ReadWholeStream(pdfStream);

            return this.RasterizeToTiff(buffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        public byte[] RasterizeToTiff(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pdfPageCount = 0;
            PdfPageRasterImage[] images = null;
            byte[] outputBuffer = null;
            this.RasterizePdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterModes.Rasterize, false, false, null, null, ImageFormat.Png, true, false, null, ref outputBuffer, ref images, ref pdfPageCount);
            
            return outputBuffer;
        }


        private string GetImageFormatName(ImageFormat imageFormat)
        {
            if (imageFormat != ImageFormat.Png)
            {
                if (imageFormat == ImageFormat.Jpeg)
                {
                    return ("JPEG");
                }
                if (imageFormat == ImageFormat.Bmp)
                {
                    return ("BMP");
                }
                if (imageFormat == ImageFormat.Gif)
                {
                    return ("GIF");
                }
                if (imageFormat == ImageFormat.Tiff)
                {
                    return RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                if (imageFormat == ImageFormat.Exif)
                {
                    return RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                if (imageFormat == ImageFormat.Icon)
                {
                    return RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                if (imageFormat == ImageFormat.Wmf)
                {
                    return RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                if (imageFormat == ImageFormat.Emf)
                {
                    return RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                return string.Empty;
            }
            return "PNG";
        }
        private Image CreateImage(LanriVia.PageImageSource imageSource, MemoryStream imageStream)
        {
            if (imageStream == null)
            {
                return null;
            }

            return Image.FromStream(imageStream);
        }

        private void DrawTextOnImage(Image image, string text)
        {
            Graphics graphics = null;
            Brush brush = null;
            Font font = null;
            try
            {
                graphics = Graphics.FromImage(image);
                brush = new SolidBrush(Color.Red);
                font = new Font("Microsoft Sans Serif", 10f);
                graphics.PageUnit = GraphicsUnit.Point;
                SizeF textSize = graphics.MeasureString(text, font);
                if ((image.Width * 72) / image.HorizontalResolution > textSize.Width)
                {
                    graphics.DrawString(text, font, brush, new PointF(0f, 0f));
                }
            }
            catch
            {
                return;
            }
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
    }
}
