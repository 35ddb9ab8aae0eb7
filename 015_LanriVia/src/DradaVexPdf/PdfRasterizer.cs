using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

using resources = DradaVexPdf.Resources.Resources;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradaVexPdf
{
    /// <summary>
    /// PDF document rasterization support
    /// </summary>
    public class PdfRasterizer
    {
        private string m_userPassword;

        private string m_ownerPassword;

        private string m_serialNumber;

        private string m_rdaFilePath;

        LanriVia.PageOptions m_impersonationSettings;

        PdfInfo m_pdfInfo;

        RasterImageColorSpace m_colorSpace;

        int m_dpi = 150;

        int m_maxRunTimeSeconds = 7200;

        /// <summary>
        /// Event called when a PDF page was rasterized making it available for custom 
        /// processing like for example to save it on the hard drive or to save into a database     
        /// </summary>
        public event PdfPageRasterizedDelegate PdfPageRasterizedEvent;

        /// <summary>
        /// Maximum allowed runtime for the rasterization in seconds
        /// </summary>
        public int MaxRunTime
        {
            get { return m_maxRunTimeSeconds; }
            set { m_maxRunTimeSeconds = value; }
        }

        /// <summary>
        /// User password for the secured PDF file to rasterize
        /// </summary>
        public string UserPassword
        {
            get { return m_userPassword; }
            set { m_userPassword = value; }
        }

        /// <summary>
        /// Owner password for the secured PDF file to rasterize
        /// </summary>
        public string OwnerPassword
        {
            get { return m_ownerPassword; }
            set { m_ownerPassword = value; }
        }

        /// <summary>
        /// Rasterizer license serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return m_serialNumber; }
            set { m_serialNumber = value; }
        }

        internal LanriVia.PageOptions UserImpersonation
        {
            get { return m_impersonationSettings; }
        }

        #region Constructor and user configurations

        /// <summary>
        /// Constructor to create a PDF rasterizer object
        /// </summary>
        public PdfRasterizer()
        {
            m_impersonationSettings = new LanriVia.PageOptions();
            m_pdfInfo = new PdfInfo();
        }

        #endregion

        /// <summary>
        /// Sets the path of the Rda file used by the rasterizer
        /// </summary>
        /// <param name="filePath">Path where the Rda file is located</param>
        public void SetRdaFilePath(string filePath)
        {
            m_rdaFilePath = filePath;
        }

        /// <summary>
        /// Gets PDF info object properties
        /// </summary>
        public PdfInfo PdfInfo
        {
            get { return m_pdfInfo; }
        }

        /// <summary>
        /// Output color space for the rasterization
        /// </summary>
        public RasterImageColorSpace ColorSpace
        {
            get { return m_colorSpace; }
            set { m_colorSpace = value; }
        }

        /// <summary>
        /// The output dots per inch (DPI) to use for the rasterization
        /// </summary>
        public int DPI
        {
            get { return m_dpi; }
            set { m_dpi = value; }
        }

        #region Get PDF counts functions

        /// <summary>
        /// Gets the number of PDF pages in the PDF document loaded from a file
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to load</param>
        /// <returns>The number of PDF pages in the PDF file</returns>
        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return PdfPageCount(file);
            }
        }

        /// <summary>
        /// Gets the number of PDF pages in the PDF document loaded from a stream
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF from</param>
        /// <returns>The number of PDF pages in the PDF document</returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            return PdfPageCount(pdfBuffer);
        }

        /// <summary>
        /// Gets the number of PDF pages in the PDF document
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <returns>The number of PDF pages in the PDF document</returns>
        public int PdfPageCount(byte[] pdfBuffer)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, 1, 0, LanriVia.RasterMode.PageCount, false, false, null, null, ImageFormat.Png, false, false, null, out buffer, out images, out pageCount);

            return (int)pageCount;
        }

        #endregion

        #region Raise page rasterized event functions

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the file
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        public void RaisePageRasterizedEvent(string pdfFile)
        {
            RaisePageRasterizedEvent(pdfFile, 1, 0);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page of the PDF document from a stream      
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        public void RaisePageRasterizedEvent(Stream pdfStream)
        {
            RaisePageRasterizedEvent(pdfStream, 1, 0);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document loaded from the buffer
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>        
        public void RaisePageRasterizedEvent(byte[] pdfBuffer)
        {
            RaisePageRasterizedEvent(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the file starting with the specified first PDF page number up to the last PDF page
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>        
        public void RaisePageRasterizedEvent(string pdfFile, int firstPdfPageNumber)
        {
            RaisePageRasterizedEvent(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from a stream starting with the specified first PDF page number up to the last PDF page
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>        
        public void RaisePageRasterizedEvent(Stream pdfStream, int firstPdfPageNumber)
        {
            RaisePageRasterizedEvent(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the byte buffer starting with the specified first PDF page number up to the last PDF page
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>        
        public void RaisePageRasterizedEvent(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            RaisePageRasterizedEvent(pdfBuffer, firstPdfPageNumber, 0);
        }        

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the specified file starting with the first PDF page number up to the last specified PDF page number
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        public void RaisePageRasterizedEvent(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                RaisePageRasterizedEvent(file, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the specified stream starting with the first PDF page number up to the last specified PDF page number
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        public void RaisePageRasterizedEvent(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            RaisePageRasterizedEvent(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Raises the PdfPageRasterizedEvent event for each page in the PDF document from the specified byte buffer starting with the first PDF page number up to the last specified PDF page number
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        public void RaisePageRasterizedEvent(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterMode.Rasterize, true, false, null, null, ImageFormat.Png, false, false, null, out buffer, out images, out pageCount);
        }

        #endregion

        #region Rasterize to image functions

        /// <summary>
        /// Rasterizes the PDF document from the file to multiple image files in the output directory (each PDF page to an image file)     
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(string pdfFile, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfFile, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(Stream pdfStream, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfStream, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(byte[] pdfBuffer, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfBuffer, 1, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the file starting with the specified first PDF page number to multiple image files in the output directory (each PDF page to an image file)     
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(string pdfFile, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfFile, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream starting with specified the first PDF page number to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(Stream pdfStream, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfStream, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, string outputDirectory, string outputFileName)
        {
            RasterizeToImageFiles(pdfBuffer, firstPdfPageNumber, 0, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                RasterizeToImageFiles(file, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
            }
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            RasterizeToImageFiles(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, outputDirectory, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number to multiple image files in the output directory (each PDF page to an image file)
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputDirectory">Output directory path for the image files</param>
        /// <param name="outputFileName">The base name of the output image files, combined with the PDF page number of each image</param>
        public void RasterizeToImageFiles(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputDirectory, string outputFileName)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterMode.Rasterize, false, true, outputDirectory, outputFileName, ImageFormat.Png, false, false, null, out buffer, out images, out pageCount);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file to a TIFF file   
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(string pdfFile, string outputFileName)
        {
            RasterizeToTiffFile(pdfFile, 1, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream to a TIFF file   
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(Stream pdfStream, string outputFileName)
        {
            RasterizeToTiffFile(pdfStream, 1, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer to a TIFF file   
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>   
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(byte[] pdfBuffer, string outputFileName)
        {
            RasterizeToTiffFile(pdfBuffer, 1, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file starting with the specified first PDF page number to a TIFF file       
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>      
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(string pdfFile, int firstPdfPageNumber, string outputFileName)
        {
            RasterizeToTiffFile(pdfFile, firstPdfPageNumber, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream starting with the specified first PDF page number to a TIFF file       
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(Stream pdfStream, int firstPdfPageNumber, string outputFileName)
        {
            RasterizeToTiffFile(pdfStream, firstPdfPageNumber, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number to a TIFF file       
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(byte[] pdfBuffer, int firstPdfPageNumber, string outputFileName)
        {
            RasterizeToTiffFile(pdfBuffer, firstPdfPageNumber, 0, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file from the first PDF page number to the last PDF page number to a TIFF file   
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                RasterizeToTiffFile(file, firstPdfPageNumber, lastPdfPageNumber, outputFileName);
            }
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream from the first PDF page number to the last PDF page number to a TIFF file  
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            RasterizeToTiffFile(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, outputFileName);
        }

        /// <summary>
        /// Rasterizes the PDF document from a byte buffer from the first PDF page number to the last PDF page number to a TIFF file    
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>   
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <param name="outputFileName">Output file name for the TIFF file</param>
        public void RasterizeToTiffFile(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, string outputFileName)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterMode.Rasterize, false, false, null, null, ImageFormat.Png, true, true, outputFileName, out buffer, out images, out pageCount);
        }     

        /// <summary>
        /// Rasterizes the PDF document from the file to a array of image objects 
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile)
        {
            return RasterizeToImageObjects(pdfFile, 1, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream to a array of image objects     
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream)
        {
            return RasterizeToImageObjects(pdfStream, 1, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer to a array of image objects    
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>    
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer)
        {
            return RasterizeToImageObjects(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file starting with the specified first PDF page number to a array of image objects        
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>        
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile, int firstPdfPageNumber)
        {
            return RasterizeToImageObjects(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream starting with the specified first PDF page number to a array of image objects   
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>        
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream, int firstPdfPageNumber)
        {
            return RasterizeToImageObjects(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number to a array of image objects   
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>      
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return RasterizeToImageObjects(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a file from the first PDF page number to the last PDF page number to a array of image objects  
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return RasterizeToImageObjects(file, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream from the first PDF page number to the last PDF page number to a array of image objects   
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            return RasterizeToImageObjects(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Rasterizes the PDF document from a byte buffer from the first PDF page number to the last PDF page number to a array of image objects   
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of image objects - each one representing an image for each PDF page</returns>
        public PdfPageRasterImage[] RasterizeToImageObjects(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterMode.Rasterize, false, false, null, null, ImageFormat.Png, false, false, null, out buffer, out images, out pageCount);

            return images;
        }

        /// <summary>
        /// Rasterizes PDF document from the file to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>        
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(string pdfFile)
        {
            return RasterizeToTiff(pdfFile, 1, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(Stream pdfStream)
        {
            return RasterizeToTiff(pdfStream, 1, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(byte[] pdfBuffer)
        {
            return RasterizeToTiff(pdfBuffer, 1, 0);
        }

        /// <summary>
        /// Rasterizes PDF document from the file starting with the specified first PDF page number to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>        
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(string pdfFile, int firstPdfPageNumber)
        {
            return RasterizeToTiff(pdfFile, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream starting with the specified first PDF page number to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(Stream pdfStream, int firstPdfPageNumber)
        {
            return RasterizeToTiff(pdfStream, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return RasterizeToTiff(pdfBuffer, firstPdfPageNumber, 0);
        }

        /// <summary>
        /// Rasterizes the PDF document from the file starting with the specified first PDF page number up to the last PDF page 
        /// to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfFile">Path to the PDF file to rasterize</param>        
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            using (FileStream file = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return RasterizeToTiff(file, firstPdfPageNumber, lastPdfPageNumber);
            }
        }

        /// <summary>
        /// Rasterizes the PDF document from a stream starting with the specified first PDF page number up to the last PDF page 
        /// to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfStream">Stream to read the PDF document from</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            byte[] pdfBuffer = LanriVia.PdfUtilities.ReadWholeStream(pdfStream);

            return RasterizeToTiff(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Rasterizes the PDF document from the byte buffer starting with the specified first PDF page number up to the last PDF page 
        /// to an array of bytes containing the TIFF image
        /// </summary>
        /// <param name="pdfBuffer">Byte buffer containing the data for the PDF document</param>
        /// <param name="firstPdfPageNumber">The number of the first PDF page to rasterize</param>
        /// <param name="lastPdfPageNumber">The number of the last PDF page to rasterize</param>
        /// <returns>Array of bytes containing the TIFF image</returns>
        public byte[] RasterizeToTiff(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            PdfPageRasterImage[] images = null;
            byte[] buffer = null;
            uint pageCount = 0;
            pdfApiPageCount(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.RasterMode.Rasterize, false, false, null, null, ImageFormat.Png, true, false, null, out buffer, out images, out pageCount);

            return buffer;
        }

        #endregion

        #region Private methods

        private void pdfApiPageCount(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, LanriVia.RasterMode rasterMode,
            bool raiseEvent, bool saveImages, string outputDirectory, string outputFileName, ImageFormat imageFormat,
            bool saveTiff, bool saveTiffToFile, string tiffFile, out byte[] tiffBuffer, out PdfPageRasterImage[] images, out uint pageCount)
        {
            tiffBuffer = null;
            images = null;
            pageCount = 0;

            if (pdfBuffer == null)
                throw new DradaVexPdfException(resources.GetString("DradaVexPdfMissingParameter"));

            if (saveImages)
            {
                if (outputDirectory == null)
                    outputDirectory = string.Empty;

                if (outputFileName == null || outputFileName.Length == 0)
                    outputFileName = resources.GetString("DradaVexPdfDefaultImageFileName");
            }

            bool isEvaluation = LanriVia.ElementFactory.Create(SerialNumber).IsEvaluation();

            if (rasterMode == LanriVia.RasterMode.Rasterize && !raiseEvent)
                images = new PdfPageRasterImage[0];

            LanriVia.PageSource source = new LanriVia.PageSource(resources.GetString("DradaVexPdfInvalidParameter"), m_rdaFilePath, UserImpersonation);
            LanriVia.ProcessLauncher lib = new LanriVia.ProcessLauncher(source);

            try
            {
                lib.Launch();
                if (lib.HasFailed())
                    throw new DradaVexPdfException(lib.ErrorMessage());

                // send the maximum run time
                IntPtr runTimePtr = IntPtr.Zero;
                try
                {
                    LanriVia.NativePageCountInfo2 runTimeInfo = new LanriVia.NativePageCountInfo2();
                    int runTimeInfoSize = Marshal.SizeOf(runTimeInfo);
                    runTimeInfo.Kind = 1;
                    runTimeInfo.Value = (uint)m_maxRunTimeSeconds;
                    runTimePtr = Marshal.AllocHGlobal(runTimeInfoSize);
                    Marshal.StructureToPtr(runTimeInfo, runTimePtr, false);
                    lib.Write(lib.StdInputWrite, runTimePtr, (uint)runTimeInfoSize, source.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message), new object[0]));
                }
                finally
                {
                    if (runTimePtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(runTimePtr);
                        runTimePtr = IntPtr.Zero;
                    }
                }

                // send the rasterization options and the PDF document
                IntPtr optionsPtr = IntPtr.Zero;
                try
                {
                    LanriVia.RasterRequest options = new LanriVia.RasterRequest();
                    int size = Marshal.SizeOf(options);
                    options.Mode = (uint)rasterMode;
                    options.FirstPageNumber = (uint)firstPdfPageNumber;
                    options.LastPageNumber = (uint)lastPdfPageNumber;
                    options.PdfLength = (uint)pdfBuffer.Length;
                    options.ColorSpace = (byte)m_colorSpace;
                    options.Dpi = (uint)m_dpi;
                    uint pos = 0;

                    byte[] ownerPasswordBytes = Encoding.UTF8.GetBytes(m_ownerPassword != null ? m_ownerPassword : string.Empty);
                    byte[] ownerPasswordData = new byte[ownerPasswordBytes.Length + 1];
                    Array.Copy(ownerPasswordBytes, ownerPasswordData, ownerPasswordBytes.Length);
                    ownerPasswordData[ownerPasswordData.Length - 1] = 0;
                    options.OwnerPasswordOffset = pos;
                    options.OwnerPasswordLength = (uint)ownerPasswordData.Length;
                    pos += options.OwnerPasswordLength;

                    byte[] userPasswordBytes = Encoding.UTF8.GetBytes(m_userPassword != null ? m_userPassword : string.Empty);
                    byte[] userPasswordData = new byte[userPasswordBytes.Length + 1];
                    Array.Copy(userPasswordBytes, userPasswordData, userPasswordBytes.Length);
                    userPasswordData[userPasswordData.Length - 1] = 0;
                    options.UserPasswordOffset = pos;
                    options.UserPasswordLength = (uint)userPasswordData.Length;
                    pos += options.UserPasswordLength;
                    options.DataLength = pos;

                    uint allocSize = pos + (uint)size;
                    optionsPtr = Marshal.AllocHGlobal((int)allocSize);
                    Marshal.StructureToPtr(options, optionsPtr, false);

                    IntPtr offsetPtr = new IntPtr(optionsPtr.ToInt64() + size);
                    IntPtr tmpPtr = IntPtr.Zero;
                    tmpPtr = new IntPtr((offsetPtr.ToInt64() + (long)options.OwnerPasswordOffset));
                    Marshal.Copy(ownerPasswordData, 0, tmpPtr, (int)options.OwnerPasswordLength);
                    tmpPtr = new IntPtr((offsetPtr.ToInt64() + (long)options.UserPasswordOffset));
                    Marshal.Copy(userPasswordData, 0, tmpPtr, (int)options.UserPasswordLength);

                    lib.Write(lib.StdInputWrite, optionsPtr, allocSize, source.TimeoutMs());

                    lib.Write(lib.StdInputWrite, pdfBuffer, (uint)pdfBuffer.Length, source.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message), new object[0]));
                }
                finally
                {
                    if (optionsPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(optionsPtr);
                        optionsPtr = IntPtr.Zero;
                    }
                }

                // read the error code
                LanriVia.NativeCounts counts = new LanriVia.NativeCounts();
                uint countsSize = (uint)Marshal.SizeOf(counts);
                IntPtr countsPtr = IntPtr.Zero;
                try
                {
                    countsPtr = Marshal.AllocHGlobal((int)countsSize);
                    lib.Read(lib.StdOutputRead, countsPtr, countsSize, source.TimeoutMs());
                    counts = (LanriVia.NativeCounts)Marshal.PtrToStructure(countsPtr, typeof(LanriVia.NativeCounts));
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                }
                finally
                {
                    if (countsPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(countsPtr);
                        countsPtr = IntPtr.Zero;
                    }
                }

                if (counts.ErrorCode != 0)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    string errorMessage = LanriVia.ProcessLauncher.ErrorMessages[counts.ErrorCode] as string;
                    string errorFormat = resources.GetString("DradaVexPdfRasterizerError");
                    throw new DradaVexPdfException(String.Format(String.Format(errorFormat, errorMessage != null ? errorMessage : resources.GetString("DradaVexPdfUnknownError")), new object[0]));
                }

                // read the document results
                LanriVia.ResultEntry result = new LanriVia.ResultEntry();
                uint resultSize = (uint)Marshal.SizeOf(result);
                IntPtr resultPtr = IntPtr.Zero;
                try
                {
                    resultPtr = Marshal.AllocHGlobal((int)resultSize);
                    lib.Read(lib.StdOutputRead, resultPtr, resultSize, source.TimeoutMs());
                    result = (LanriVia.ResultEntry)Marshal.PtrToStructure(resultPtr, typeof(LanriVia.ResultEntry));
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                }
                finally
                {
                    if (resultPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPtr);
                        resultPtr = IntPtr.Zero;
                    }
                }

                pageCount = result.PageCount;
                m_pdfInfo.PdfPageCount = (int)pageCount;

                if (rasterMode == LanriVia.RasterMode.Rasterize)
                {
                    bool isFirstPage = true;
                    List<PdfPageRasterImage> imageList = new List<PdfPageRasterImage>();
                    PdfPageRasterImage tiffImage = null;
                    MemoryStream tiffStream = null;

                    while (true)
                    {
                        MemoryStream imageStream = null;
                        LanriVia.DocumentInfoStruct pageHeader = new LanriVia.DocumentInfoStruct();
                        readPage(lib, source, ref pageHeader, ref imageStream);
                        if (pageHeader.EndOfPages != 0)
                            break;

                        int pdfPageNumber = (int)pageHeader.PageNumber;
                        Image image = createImage(pageHeader, imageStream);
                        if (image == null)
                            continue;

                        if (isEvaluation && m_colorSpace != RasterImageColorSpace.BlackWhite)
                            createPageNumber(image, resources.GetString("DradaVexPdfEvaluationMessage"));

                        PdfPageRasterImage pageImage = new PdfPageRasterImage(image, pdfPageNumber, imageStream);

                        if (raiseEvent)
                        {
                            if (PdfPageRasterizedEvent != null)
                            {
                                PdfPageRasterizedParams pprp = new PdfPageRasterizedParams(pageImage);
                                PdfPageRasterizedEvent(pprp);
                            }
                        }
                        else if (saveImages)
                        {
                            try
                            {
                                string fullFileName = Path.Combine(outputDirectory, String.Format(resources.GetString("DradaVexPdfImageFileNameFormat"), outputFileName, pageImage.PdfPageNumber, getImageFormatString(imageFormat)));
                                pageImage.ImageObject.Save(fullFileName, imageFormat);
                            }
                            finally
                            {
                                pageImage.Dispose();
                            }
                        }
                        else if (saveTiff)
                        {
                            if (isFirstPage)
                            {
                                try
                                {
                                    System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                                    EncoderParameters encoderParams = new EncoderParameters(1);
                                    encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
                                    ImageCodecInfo codecInfo = null;
                                    ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                                    for (int encoderIndex = 0; encoderIndex < encoders.Length; encoderIndex++)
                                    {
                                        if (encoders[encoderIndex].MimeType.ToLower() == resources.GetString("DradaVexPdfTiffMimeType"))
                                        {
                                            codecInfo = encoders[encoderIndex];
                                            break;
                                        }
                                    }

                                    if (codecInfo == null)
                                        throw new Exception(resources.GetString("DradaVexPdfInternalErrorNotImplementedMime"));

                                    tiffImage = pageImage;
                                    if (saveTiffToFile)
                                    {
                                        tiffImage.ImageObject.Save(tiffFile, codecInfo, encoderParams);
                                    }
                                    else
                                    {
                                        tiffStream = new MemoryStream();
                                        tiffImage.ImageObject.Save(tiffStream, codecInfo, encoderParams);
                                    }
                                }
                                catch (Exception e)
                                {
                                    if (tiffImage != null)
                                    {
                                        tiffImage.Dispose();
                                        tiffImage = null;
                                    }

                                    if (tiffStream != null)
                                    {
                                        tiffStream.Dispose();
                                        tiffStream = null;
                                    }

                                    throw new Exception(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                                }
                            }
                            else
                            {
                                try
                                {
                                    System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                                    EncoderParameters encoderParams = new EncoderParameters(1);
                                    encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.FrameDimensionPage);
                                    tiffImage.ImageObject.SaveAdd(pageImage.ImageObject, encoderParams);
                                }
                                catch (Exception e)
                                {
                                    if (tiffImage != null)
                                    {
                                        tiffImage.Dispose();
                                        tiffImage = null;
                                    }

                                    if (tiffStream != null)
                                    {
                                        tiffStream.Dispose();
                                        tiffStream = null;
                                    }

                                    throw new Exception(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                                }
                                finally
                                {
                                    pageImage.Dispose();
                                }
                            }
                        }
                        else
                        {
                            imageList.Add(pageImage);
                        }

                        isFirstPage = false;
                    }

                    if (saveTiff)
                    {
                        try
                        {
                            System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                            EncoderParameters encoderParams = new EncoderParameters(1);
                            encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.Flush);
                            tiffImage.ImageObject.SaveAdd(encoderParams);
                        }
                        catch (Exception e)
                        {
                            tiffStream.Dispose();
                            throw new Exception(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                        }
                        finally
                        {
                            tiffImage.Dispose();
                        }

                        if (!saveTiffToFile)
                        {
                            try
                            {
                                tiffBuffer = new byte[tiffStream.Length];
                                Array.Copy(tiffStream.GetBuffer(), tiffBuffer, tiffBuffer.Length);
                            }
                            catch (Exception e)
                            {
                                throw new Exception(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                            }
                            finally
                            {
                                tiffStream.Dispose();
                            }
                        }
                    }

                    images = new PdfPageRasterImage[imageList.Count];
                    imageList.CopyTo(images);
                }

                // read the document information
                try
                {
                    MemoryStream pdfStream;
                    if (result.TitleLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.TitleLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.TitleLength, source.TimeoutMs());
                        m_pdfInfo.Title = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.SubjectLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.SubjectLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.SubjectLength, source.TimeoutMs());
                        m_pdfInfo.Subject = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.KeywordsLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.KeywordsLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.KeywordsLength, source.TimeoutMs());
                        m_pdfInfo.Keywords = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.AuthorLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.AuthorLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.AuthorLength, source.TimeoutMs());
                        m_pdfInfo.Author = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.CreatorLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.CreatorLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.CreatorLength, source.TimeoutMs());
                        m_pdfInfo.Creator = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.ProducerLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.ProducerLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.ProducerLength, source.TimeoutMs());
                        m_pdfInfo.Producer = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.CreationDateLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.CreationDateLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.CreationDateLength, source.TimeoutMs());
                        m_pdfInfo.CreationDate = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.LastModificationDateLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.LastModificationDateLength);
                        lib.Read(lib.StdOutputRead, pdfStream, result.LastModificationDateLength, source.TimeoutMs());
                        m_pdfInfo.LastModificationDate = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Shutdown();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
                }
            }
            finally
            {
                try
                {
                    lib.Shutdown();
                }
                catch { }
            }
        }

        private void readPage(LanriVia.ProcessLauncher lib, LanriVia.PageSource source, ref LanriVia.DocumentInfoStruct header, ref MemoryStream imageStream)
        {
            header = new LanriVia.DocumentInfoStruct();
            uint headerSize = (uint)Marshal.SizeOf(header);
            IntPtr headerPtr = IntPtr.Zero;
            try
            {
                headerPtr = Marshal.AllocHGlobal((int)headerSize);
                lib.Read(lib.StdOutputRead, headerPtr, headerSize, source.TimeoutMs());
                header = (LanriVia.DocumentInfoStruct)Marshal.PtrToStructure(headerPtr, typeof(LanriVia.DocumentInfoStruct));
            }
            catch (Exception e)
            {
                try
                {
                    lib.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
            }
            finally
            {
                if (headerPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(headerPtr);
                    headerPtr = IntPtr.Zero;
                }
            }

            if (header.EndOfPages != 0)
                return;

            uint imageSize = header.ImageSize;
            if (imageSize > 0x7FFFFFFF)
                throw new Exception(resources.GetString("DradaVexPdfInternalError"));

            try
            {
                imageStream = new MemoryStream((int)imageSize);
                lib.Read(lib.StdOutputRead, imageStream, imageSize, source.TimeoutMs());
            }
            catch (Exception e)
            {
                try
                {
                    lib.Shutdown();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(resources.GetString("DradaVexPdfInternalError"), e.Message));
            }
        }

        private string getImageFormatString(ImageFormat imageFormat)
        {
            if (imageFormat == ImageFormat.Png)
                return "png";
            else if (imageFormat == ImageFormat.Jpeg)
                return "jpg";
            else if (imageFormat == ImageFormat.Bmp)
                return "bmp";
            else if (imageFormat == ImageFormat.Emf)
                return "emf";
            else if (imageFormat == ImageFormat.Exif)
                return "exif";
            else if (imageFormat == ImageFormat.Gif)
                return "gif";
            else if (imageFormat == ImageFormat.Icon)
                return ".ico";
            else if (imageFormat == ImageFormat.Tiff)
                return ".tiff";
            else if (imageFormat == ImageFormat.Wmf)
                return "wmf";
            else
                return string.Empty;
        }

        private Image createImage(LanriVia.DocumentInfoStruct header, MemoryStream stream)
        {
            if (stream == null)
                return null;

            return System.Drawing.Image.FromStream(stream);
        }

        private void createPageNumber(Image image, string message)
        {
            Graphics graphics = null;
            SolidBrush brush = null;
            Font font = null;
            try
            {
                graphics = System.Drawing.Graphics.FromImage(image);
                brush = new SolidBrush(System.Drawing.Color.Red);
                font = new System.Drawing.Font(resources.GetString("DradaVexPdfPageNumberFontFamily"), (float)10);
                graphics.PageUnit = GraphicsUnit.Point;
                SizeF size = graphics.MeasureString(message, font);
                if (image.Width * 72 / image.HorizontalResolution > size.Width)
                {
                    graphics.DrawString(message, font, brush, new PointF(0f, 0f));
                }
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
