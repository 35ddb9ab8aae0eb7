using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Class for extracting embedded images from PDF documents. The PDF file, stream, or stream in memory 
    /// are processed, and the embedded images can be extracted in various ways: to a folder on disk, to an event, or returned as an array. 
    /// The extraction can be performed from all pages or from a subset  of the document. 
    /// </summary>
    public partial class PdfImagesExtract
    {
        private string m_userPassword = null, m_ownerPassword = null, m_serialNumber = null;        
        private DocumentInfo m_userImpersonation;        
        private string m_rdaFilePath;        
        private PdfInfo m_pdfInfo;       
        private int m_nativeRenderingMaxTime = 2 * 3600;    
        private bool m_transparentImages = true;

        /// <summary>
        /// Raised for each image extracted from the PDF document.
        /// </summary>
        public event PdfImageExtractedDelegate PdfImageExtractedEvent;


        /// <summary>
        /// Class constructor. 
        /// </summary>
        public PdfImagesExtract()
        {
            m_userImpersonation = new DocumentInfo();
            m_pdfInfo = new PdfInfo();
        }

        /// <summary>
        /// The PDF user password.
        /// </summary>
        public string UserPassword
        {
            get { return m_userPassword; }
            set { m_userPassword = value; }
        }

        /// <summary>
        /// The PDF owner password.
        /// </summary>
        public string OwnerPassword
        {
            get { return m_ownerPassword; }
            set { m_ownerPassword = value; }
        }

        /// <summary>
        /// The serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return m_serialNumber; }
            set { m_serialNumber = value; }
        }


        internal DocumentInfo UserImpersonation
        {
            get { return m_userImpersonation; }
        }


        /// <summary>
        /// Sets a file path where to search for RDA data.
        /// </summary>
        /// <param name="filePath">Path to file containing the RDA data.</param>
        public void SetRdaFilePath(string filePath)
        {
            m_rdaFilePath = filePath;
        }

        /// <summary>
        /// The information about the PDF document and its settings for the last PDF processing performed.
        /// </summary>
        public PdfInfo PdfInfo { get { return m_pdfInfo; } }


        /// <summary>
        /// Determines if transparent images are returned with transparency filled with white color (when transparency is present). 
        /// The default value for the setting is true.
        /// </summary>
        public bool TransparentImages
        {
            get { return m_transparentImages; }
            set { m_transparentImages = value; }
        }


        /// <summary>
        /// Gets the total number of pages of a PDF file.
        /// </summary>
        /// <param name="pdfFile">The PDF file path </param>
        /// <returns>Page count</returns>
        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

            using (FileStream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return PdfPageCount(pdfStream);
            }
        }


        /// <summary>
        /// Gets the total number of pages of a PDF file provided as a stream.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <returns>Page count</returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            return PdfPageCount(pdfBuffer);
        }

        
        /// <summary>
        /// Gets the total number of pages of a PDF file provided as a byte array buffer.
        /// </summary>
        /// <param name="pdfBuffer">The PDF file byte array buffer</param>
        /// <returns>Page count</returns>
        public int PdfPageCount(byte[] pdfBuffer)
        {
            uint pageCount;
            ExtractedPdfImage[] extractedImages;      
      
            pageCount = 0;
            extractedImages = null;
            m_convert(pdfBuffer, 1, 0, ImageExtractionMode.Count, false, false, null, null, ImageFormat.Png, ref extractedImages, ref pageCount);

            return (int)pageCount;
        }

        
        /// <summary>
        /// Processes a PDF file and raises the "Image Extracted Event" for each image that was found in all pages of the document.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        public void RaiseImageExtractedEvent(string pdfFile)
        {
            RaiseImageExtractedEvent(pdfFile, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and raises the "Image Extracted Event" for each image that was found in all pages of the document.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        public void RaiseImageExtractedEvent(Stream pdfStream)
        {
            RaiseImageExtractedEvent(pdfStream, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and raises the "Image Extracted Event" for each image that was found in all pages of the document.
        /// </summary>
        /// <param name="pdfBuffer">The PDF file byte array buffer.</param>
        public void RaiseImageExtractedEvent(byte[] pdfBuffer)
        {
            RaiseImageExtractedEvent(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file and raises the "Image Extracted Event" for each image that was found in the subset consisting all pages from the specified starting page to the end of the document.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(string pdfFile, int firstPdfPageNumber)
        {
            RaiseImageExtractedEvent(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and raises the "Image Extracted Event" for each image that was found in the 
        /// subset consisting all pages from the specified starting page to the end of the document.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(Stream pdfStream, int firstPdfPageNumber)
        {
            RaiseImageExtractedEvent(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and raises the "Image Extracted Event" for each image that was found in the subset 
        /// consisting all pages from the specified starting page to the end of the document.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            RaiseImageExtractedEvent(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file and raises the "Image Extracted Event" for each image that was found in the specified subset of pages in the document.
        /// The subset is defined from the starting page to the ending page (inclusive).
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        /// <param name="lastPdfPagePageNumber">The last page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(string pdfFile, int firstPdfPageNumber, int lastPdfPagePageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));            

            using (FileStream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                RaiseImageExtractedEvent(pdfStream, firstPdfPageNumber, lastPdfPagePageNumber);
            }
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and raises the "Image Extracted Event" for each image 
        /// that was found in the specified subset of pages in the document.
        /// The subset is defined from the starting page to the ending page (inclusive).
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        /// <param name="lastPdfPagePageNumber">The last page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(Stream pdfStream, int firstPdfPageNumber, int lastPdfPagePageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            
            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            RaiseImageExtractedEvent(pdfBuffer, firstPdfPageNumber, lastPdfPagePageNumber);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and raises the "Image Extracted Event" for each image 
        /// that was found in the specified subset of pages in the pdf document.
        /// The subset is defined from the starting page to the ending page (inclusive).
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for images extract</param>
        /// <param name="lastPdfPagePageNumber">The last page from provided document to use for images extract</param>
        public void RaiseImageExtractedEvent(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPagePageNumber)
        {
            uint pageCount;
            ExtractedPdfImage[] extractedImages;

            pageCount = 0;
            extractedImages = null;
            m_convert(pdfBuffer, firstPdfPageNumber, lastPdfPagePageNumber, ImageExtractionMode.Extract, true, false, null, null, ImageFormat.Png, ref extractedImages, ref pageCount);
        }


        /// <summary>
        /// Processes a PDF file and extracts all images and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(string pdfFile, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfFile, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and extracts all images and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(Stream pdfStream, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfStream, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and extracts all images and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(byte[] pdfBuffer, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfBuffer, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and extracts all images from document by specifying the pdf page number from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(string pdfFile, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfFile, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and extracts all images from document by specifying the PDF page number from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(Stream pdfStream, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfStream, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and extracts all images from document by specifying the pdf page number from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            ExtractToImageFiles(pdfBuffer, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file and extracts all images from document by specifying pdf page subset from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            using (FileStream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ExtractToImageFiles(pdfStream, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
            }
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and extracts all images from document by specifying pdf page subset from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            
            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            ExtractToImageFiles(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and extracts all images from document by specifying pdf page subset from where the extraction will take place and saves them on disk to a folder.
        /// Any existing file having the same path as the one that will be created is overwritten.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <param name="outputDirectory">The path to the directory where the images will be saved</param>
        /// <param name="outputFileName">The name of the files where the images will be written. If no name is provided then an automatic file name is generated.</param>
        public void ExtractToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            uint pageCount;
            ExtractedPdfImage[] extractedImages;

            pageCount = 0;
            extractedImages = null;
            m_convert(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ImageExtractionMode.Extract, false, true, outputDirectory, outputFileName, ImageFormat.Png, ref extractedImages, ref pageCount);
        }


        /// <summary>
        /// Processes a PDF file and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(string pdfFile)
        {
            return ExtractToImageObjects(pdfFile, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(Stream pdfStream)
        {
            return ExtractToImageObjects(pdfStream, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(byte[] pdfBuffer)
        {
            return ExtractToImageObjects(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Processes a PDF file and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the subset consisting all pages from the specified page number to the end of the PDF document.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(string pdfFile, int firstPdfPageNumber)
        {
            return ExtractToImageObjects(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the subset consisting all pages from the specified page number to the end of the PDF document.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(Stream pdfStream, int firstPdfPageNumber)
        {
            return ExtractToImageObjects(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the subset consisting all pages from the specified page number to the end of the PDF document.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return ExtractToImageObjects(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Processes a PDF file and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the specified subset of pages from the pdf file.
        /// </summary>
        /// <param name="pdfFile">The path to the PDF file</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            ExtractedPdfImage[] extractedImages;
            
            using (FileStream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                extractedImages = ExtractToImageObjects(pdfStream, firstPdfPageNumber, lastPdfPageNumber);
            }
            return extractedImages;
        }

        /// <summary>
        /// Processes a PDF file provided as a stream and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the specified subset of pages from the pdf file.
        /// </summary>
        /// <param name="pdfStream">The PDF file stream</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            byte[] pdfBuffer = PdfHelper.ReadWholeStream(pdfStream);

            return ExtractToImageObjects(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Processes a PDF file provided as a byte array buffer and returns all images as managed System.Drawing.Images objects contained in the ExtractedPdfImage objects.
        /// The extracted images are those from the specified subset of pages from the pdf file.
        /// </summary>
        /// <param name="pdfBuffer">The pdf document byte array buffer.</param>
        /// <param name="firstPdfPageNumber">The first page from provided document to use for image extract</param>
        /// <param name="lastPdfPageNumber">The last page from provided document to use for images extract</param>
        /// <returns>Array of extracted image details</returns>
        public ExtractedPdfImage[] ExtractToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pageCount;
            ExtractedPdfImage[] extractedImages;

            pageCount = 0;
            extractedImages = null;
            m_convert(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, ImageExtractionMode.Extract, false, false, null, null, ImageFormat.Png, ref extractedImages, ref pageCount);

            return extractedImages;
        }


        private string GetImageExtension(ImageFormat imageFormat)
        {
            string imageExtension;

            if (imageFormat == ImageFormat.Bmp)
                imageExtension = ".bmp";
            else if (imageFormat == ImageFormat.Emf)
                imageExtension = ".emf";
            else if (imageFormat == ImageFormat.Exif)
                imageExtension = ".exif";
            else if (imageFormat == ImageFormat.Gif)
                imageExtension = ".gif";
            else if (imageFormat == ImageFormat.Icon)
                imageExtension = ".icon";
            else if (imageFormat == ImageFormat.Jpeg)
                imageExtension = ".jpg";
            else if (imageFormat == ImageFormat.Png)
                imageExtension = ".png";
            else if (imageFormat == ImageFormat.Tiff)
                imageExtension = ".tiff";
            else if (imageFormat == ImageFormat.Wmf)
                imageExtension = ".wmf";
            else
                imageExtension = String.Empty;

            return imageExtension;
        }


        private Image composeImage(ImageHeaderInfo imageInfo, MemoryStream imageMs, bool applyTransparency, bool useSoftMask, ImageHeaderInfo softMaskInfo, MemoryStream softMaskMs, bool useMask, ImageHeaderInfo maskInfo, MemoryStream maskMs)
        {
            byte[] imageBuffer, softMaskBuffer, maskBuffer, rowBuffer;
            long softMaskLength, maskLength;
            byte alpha;
            Bitmap bmp;
            BitmapData bmpData;
            IntPtr ptr;
            int width, height, numberOfComponents, bitsPerComponent;
            int stride, rowOffset, pix, i, j, widthBytes, offset, bitIndex;
            bool maskBitCompare;

            width = (int)imageInfo.Width;
            height = (int)imageInfo.Height;
            numberOfComponents = (int)imageInfo.NumberOfComponents;
            bitsPerComponent = (int)imageInfo.BitsPerComponent;

            if (imageMs == null)
                return null;

            imageBuffer = imageMs.GetBuffer();
            bmp = null;

            if (numberOfComponents == 3 && bitsPerComponent == 8)
            {
                // RGB image with optional alpha from soft mask or mask
                if (imageMs.Length < (long)width * height * 3)
                    return null;

                bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);

                bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bmp.PixelFormat);

                softMaskBuffer = null;
                if (useSoftMask && softMaskMs != null)
                    softMaskBuffer = softMaskMs.GetBuffer();
                softMaskLength = softMaskBuffer != null ? softMaskMs.Length : 0;

                maskBuffer = null;
                if (useMask && maskMs != null)
                    maskBuffer = maskMs.GetBuffer();
                maskLength = maskBuffer != null ? maskMs.Length : 0;

                ptr = bmpData.Scan0;
                stride = bmpData.Stride;
                pix = 0;
                for (i = 0; i < height; i++)
                {
                    rowOffset = stride * i;
                    for (j = 0; j < bmpData.Width; j++)
                    {
                        alpha = 255;

                        if (applyTransparency)
                        {
                            if (softMaskBuffer != null)
                            {
                                if (softMaskInfo.NumberOfComponents == 3 && softMaskInfo.BitsPerComponent == 8)
                                {
                                    if (pix < softMaskLength)
                                        alpha = softMaskBuffer[pix];
                                }
                                else if (softMaskInfo.NumberOfComponents == 1 && softMaskInfo.BitsPerComponent == 1)
                                {
                                    widthBytes = (int)(softMaskInfo.Width + 7) / 8;
                                    offset = i * widthBytes + j / 8;
                                    bitIndex = j % 8;

                                    if (offset >= 0 && offset < softMaskLength)
                                    {
                                        if ((softMaskBuffer[offset] & (0x80 >> bitIndex)) != 0)
                                            alpha = 255;
                                        else
                                            alpha = 0;
                                    }
                                }
                            }
                            else if (maskBuffer != null)
                            {
                                widthBytes = (int)(maskInfo.Width + 7) / 8;
                                offset = i * widthBytes + j / 8;
                                bitIndex = j % 8;

                                if (offset >= 0 && offset < maskLength)
                                {
                                    maskBitCompare = (maskBuffer[offset] & (0x80 >> bitIndex)) != 0;
                                    if (maskInfo.Decode != 0)
                                        alpha = maskBitCompare ? (byte)0 : (byte)255;
                                    else
                                        alpha = maskBitCompare ? (byte)255 : (byte)0;
                                }
                            }
                        }

                        Marshal.WriteByte(ptr, rowOffset + j * 4 + 3, alpha);
                        Marshal.WriteByte(ptr, rowOffset + j * 4 + 2, imageBuffer[pix++]);
                        Marshal.WriteByte(ptr, rowOffset + j * 4 + 1, imageBuffer[pix++]);
                        Marshal.WriteByte(ptr, rowOffset + j * 4 + 0, imageBuffer[pix++]);
                    }
                }

                bmp.UnlockBits(bmpData);
            }
            else if (numberOfComponents == 1 && bitsPerComponent == 1)
            {
                // black and white image
                if (imageMs.Length < ((long)width + 7) / 8 * height)
                    return null;

                bmp = new Bitmap(width, height, PixelFormat.Format1bppIndexed);

                bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

                stride = bmpData.Stride;
                widthBytes = (width + 7) / 8;

                for (i = 0; i < height; i++)
                {
                    rowBuffer = new byte[stride];
                    for (j = 0; j < width; j++)
                    {
                        offset = i * widthBytes + j / 8;
                        bitIndex = j % 8;

                        if ((imageBuffer[offset] & (0x80 >> bitIndex)) != 0)
                            rowBuffer[j / 8] |= (byte)(0x80 >> (j % 8));
                    }

                    Marshal.Copy(rowBuffer, 0, new IntPtr(bmpData.Scan0.ToInt64() + i * stride), rowBuffer.Length);
                }

                bmp.UnlockBits(bmpData);
            }

            return bmp;
        }


        private void drawImageText(Image image, string text)
        {
            Graphics graphics = null;
            Brush brush = null;
            Font font = null;
            SizeF textSize;

            try
            {
                graphics = Graphics.FromImage(image);
                brush = new SolidBrush(Color.Red);
                font = new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), 8f);
                graphics.PageUnit = GraphicsUnit.Point;

                textSize = graphics.MeasureString(text, font);

                // draw only when the text fits in the image width
                if (image.Width * 72 / image.HorizontalResolution > textSize.Width)
                    graphics.DrawString(text, font, brush, new PointF(0f, 0f));
            }
            catch
            {
                return;
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
                if (font != null)
                    font.Dispose();
                if (graphics != null)
                    graphics.Dispose();
            }
        }
    }
}
