using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using LanriVia;

namespace DradaVexPdf
{
[ClassInterface(ClassInterfaceType.AutoDual)]
public class HtmlToImage : HtmlConverterBase
{		
        private bool _trimToBrowserWidth = false;
        /// <summary>
        /// Specify if the conversion should trim html content to the browser width
        /// </summary>
        public bool TrimToBrowserWidth
        {
            get { return _trimToBrowserWidth; }
            set { _trimToBrowserWidth = value; }
        }

        private bool _transparentImage = false;
        /// <summary>
        /// Specify if the image background should be transparent or filled with a background color
        /// </summary>
        public bool TransparentImage
        {
            get { return _transparentImage; }
            set { _transparentImage = value; }
        }

        private bool _imageTiling = true;
        /// <summary>
        /// Specify if the converter is allowed to split the long html content in multiple tiles if the start/max browser height is exceeded
        /// </summary>
        public bool ImageTiling
        {
            get { return _imageTiling; }
            set { _imageTiling = value; }
        }

        private PdfAutoOutlines _outlines;
        /// <summary>
        /// Get or set the outlines to be generated in the result pdf document based on tags from html
        /// </summary>
        internal PdfAutoOutlines Outlines
        {
            get { return _outlines; }
            set { _outlines = value; }
        }

        private PdfTableOfContents _tableOfContents = null;
        /// <summary>
        /// Get or set the table of contents to be generated in the result pdf document based on tags from html
        /// </summary>
        internal PdfTableOfContents TableOfContents
        {
            get { return _tableOfContents; }
            set { _tableOfContents = value; }
        }

        private bool _ignoreSslErrors = false;
        internal bool IgnoreSslErrors
        {
            get { return _ignoreSslErrors; }
            set { _ignoreSslErrors = value; }
        }

        private string[] _selectedHtmlElements = null;
        internal string[] SelectedHtmlElements
        {
            get { return _selectedHtmlElements; }
            set { _selectedHtmlElements = value; }
        }

        private string[] _hiddenHtmlElements = null;
        internal string[] HiddenHtmlElements
        {
            get { return _hiddenHtmlElements; }
            set { _hiddenHtmlElements = value; }
        }

        private bool _langsEnabled = false;
        internal bool LangsEnabled
        {
            get { return _langsEnabled; }
            set { _langsEnabled = value; }
        }

        private bool _strictIsoRendering = true;
        internal bool StrictIsoRendering
        {
            get { return _strictIsoRendering; }
            set { _strictIsoRendering = value; }
        }

        private bool _highResolutionGraphics = true;
        internal bool HighResolutionGraphics
        {
            get { return _highResolutionGraphics; }
            set { _highResolutionGraphics = value; }
        }

        private bool _scaleImages = false;
        internal bool ScaleImages
        {
            get { return _scaleImages; }
            set { _scaleImages = value; }
        }

        private bool _renderImagesWithTransparency = true;
        internal bool RenderImagesWithTransparency
        {
            get { return _renderImagesWithTransparency; }
            set { _renderImagesWithTransparency = value; }
        }

        private bool _repeatTheadAllowed = true;
        internal bool RepeatTheadAllowed
        {
            get { return _repeatTheadAllowed; }
            set { _repeatTheadAllowed = value; }
        }

        private bool _repeatTfootAllowed = true;
        internal bool RepeatTfootAllowed
        {
            get { return _repeatTfootAllowed; }
            set { _repeatTfootAllowed = value; }
        }

        private bool _fontEmbedding = true;
        internal bool FontEmbedding
        {
            get { return _fontEmbedding; }
            set { _fontEmbedding = value; }
        }

        private bool _livePdfForm = false;
        internal bool LivePdfForm
        {
            get { return _livePdfForm; }
            set { _livePdfForm = value; }
        }

        private bool _renderPostScriptFonts = true;
        internal bool RenderPostScriptFonts
        {
            get { return _renderPostScriptFonts; }
            set { _renderPostScriptFonts = value; }
        }

        private bool _imagesCutAllowed = true;
        internal bool ImagesCutAllowed
        {
            get { return _imagesCutAllowed; }
            set { _imagesCutAllowed = value; }
        }

        private string[] _breakInsideAvoidHtmlElements = null;
        internal string[] BreakInsideAvoidHtmlElements
        {
            get { return _breakInsideAvoidHtmlElements; }
            set { _breakInsideAvoidHtmlElements = value; }
        }

        private string[] _breakBeforeHtmlElements = null;
        internal string[] BreakBeforeHtmlElements
        {
            get { return _breakBeforeHtmlElements; }
            set { _breakBeforeHtmlElements = value; }
        }

        private string[] _breakAfterHtmlElements = null;
        internal string[] BreakAfterHtmlElements
        {
            get { return _breakAfterHtmlElements; }
            set { _breakAfterHtmlElements = value; }
        }

        //constructor
        public HtmlToImage()
        {
            _outlines = new PdfAutoOutlines();
            RenderSvgFonts = true;
        }

        internal PageImageTile[] RenderUrlPages(string url, bool renderImages, out LineInfo lineInfo, bool drawRepeatingInfo, bool imageTiling, bool useTheConverterVersion)
        {
            PageImageTile[] pageTiles = null;
            Image image = null;
            ConversionOptions options;
            ProcessLauncher launcher;

            lineInfo = null;

            options = new ConversionOptions(true, url, null, null, null, DefaultCharset, ConversionMode.Render,
                (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode,
                BrowserWidth, BrowserHeight, BrowserZoom, TrimToBrowserWidth, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, true, 0, false, renderImages,
                Outlines, TableOfContents, SelectedHtmlElements, LivePdfForm, HiddenHtmlElements, !ImagesCutAllowed,
                BreakInsideAvoidHtmlElements, BreakBeforeHtmlElements, BreakAfterHtmlElements,
                Authentication, Impersonation, FontEmbedding, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields,
                IgnoreSslErrors, RunExtensions, LangsEnabled, imageTiling, useTheConverterVersion,
                HighResolutionGraphics, RepeatTheadAllowed, RepeatTfootAllowed, TransparentImage, Proxy, ConvertedHtmlElementSelector, MediaType,
                RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting, RenderImagesWithTransparency, ScaleImages,
                ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled,
                LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            launcher = new ProcessLauncher(new ConversionContext(HostEnvironment, options));
            launcher.Run();

            if (launcher.HasError())
                throw new Exception(launcher.ErrorText());

            if (launcher.Resources().Count == 0)
                throw new Exception("No html content was converted");

            pageTiles = new PageImageTile[launcher.Resources().Count];
            launcher.Resources().CopyTo(pageTiles);

            if (renderImages)
                lineInfo = launcher.MarshalContext();

            image = pageTiles[0].GetImage();

            if (drawRepeatingInfo && LicenseChecker.Validate(SerialNumber).IsEvaluation())
                DrawImageRepeatingInfo(image, RepeatingCanvasInPdfPageEventParams.ResolveString("", 4));

            return pageTiles;
        }

        internal PageImageTile[] RenderHtmlPages(string html, string baseUrl, string documentUrl, bool renderImages, out LineInfo lineInfo, bool drawRepeatingInfo, bool imageTiling, bool useTheConverterVersion)
        {
            PageImageTile[] pageTiles = null;
            Image image = null;
            ConversionOptions options;
            ProcessLauncher launcher;

            lineInfo = null;

            options = new ConversionOptions(false, null, html, baseUrl, documentUrl, DefaultCharset, ConversionMode.Render,
                (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode,
                BrowserWidth, BrowserHeight, BrowserZoom, TrimToBrowserWidth, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, true, 0, false, renderImages,
                Outlines, TableOfContents, SelectedHtmlElements, LivePdfForm, HiddenHtmlElements, !ImagesCutAllowed,
                BreakInsideAvoidHtmlElements, BreakBeforeHtmlElements, BreakAfterHtmlElements,
                Authentication, Impersonation, FontEmbedding, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields,
                IgnoreSslErrors, RunExtensions, LangsEnabled, imageTiling, useTheConverterVersion,
                HighResolutionGraphics, RepeatTheadAllowed, RepeatTfootAllowed, TransparentImage, Proxy, ConvertedHtmlElementSelector, MediaType,
                RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting, RenderImagesWithTransparency, ScaleImages,
                ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled,
                LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            launcher = new ProcessLauncher(new ConversionContext(HostEnvironment, options));
            launcher.Run();

            if (launcher.HasError())
                throw new Exception(launcher.ErrorText());

            if (launcher.Resources().Count == 0)
                throw new Exception("No html content was converted");

            pageTiles = new PageImageTile[launcher.Resources().Count];
            launcher.Resources().CopyTo(pageTiles);

            if (renderImages)
                lineInfo = launcher.MarshalContext();

            image = pageTiles[0].GetImage();

            if (drawRepeatingInfo && LicenseChecker.Validate(SerialNumber).IsEvaluation())
                DrawImageRepeatingInfo(image, RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));

            return pageTiles;
        }

        internal PageImageTile[] RenderUrlPagesWithHeaders(string url, out LineInfo lineInfo, out Hashtable tocTreeInfo)
        {
            PageImageTile[] pageTiles;
            ConversionOptions options;
            ProcessLauncher launcher;

            lineInfo = null;
            tocTreeInfo = null;

            options = new ConversionOptions(true, url, null, null, null, DefaultCharset, ConversionMode.Layout,
                (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode,
                BrowserWidth, BrowserHeight, BrowserZoom, TrimToBrowserWidth, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, true, 0, false, true,
                Outlines, TableOfContents, SelectedHtmlElements, LivePdfForm, HiddenHtmlElements, !ImagesCutAllowed,
                BreakInsideAvoidHtmlElements, BreakBeforeHtmlElements, BreakAfterHtmlElements,
                Authentication, Impersonation, FontEmbedding, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields,
                IgnoreSslErrors, RunExtensions, LangsEnabled, StrictIsoRendering, false,
                HighResolutionGraphics, RepeatTheadAllowed, RepeatTfootAllowed, TransparentImage, Proxy, ConvertedHtmlElementSelector, MediaType,
                RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting, RenderImagesWithTransparency, ScaleImages,
                ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled,
                LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            launcher = new ProcessLauncher(new ConversionContext(HostEnvironment, options));
            launcher.Run();

            if (launcher.HasError())
                throw new Exception(launcher.ErrorText());

            if (launcher.Resources().Count == 0)
                throw new Exception("No html content was converted");

            pageTiles = new PageImageTile[launcher.Resources().Count];
            launcher.Resources().CopyTo(pageTiles);

            lineInfo = launcher.MarshalContext();
            tocTreeInfo = launcher.CacheEntries();

            return pageTiles;
        }

        internal PageImageTile[] RenderHtmlPagesWithHeaders(string html, string baseUrl, string documentUrl, out LineInfo lineInfo, out Hashtable tocTreeInfo)
        {
            PageImageTile[] pageTiles;
            ConversionOptions options;
            ProcessLauncher launcher;

            lineInfo = null;
            tocTreeInfo = null;

            options = new ConversionOptions(false, null, html, baseUrl, documentUrl, DefaultCharset, ConversionMode.Layout,
                (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode,
                BrowserWidth, BrowserHeight, BrowserZoom, TrimToBrowserWidth, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, true, 0, false, true,
                Outlines, TableOfContents, SelectedHtmlElements, LivePdfForm, HiddenHtmlElements, !ImagesCutAllowed,
                BreakInsideAvoidHtmlElements, BreakBeforeHtmlElements, BreakAfterHtmlElements,
                Authentication, Impersonation, FontEmbedding, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields,
                IgnoreSslErrors, RunExtensions, LangsEnabled, StrictIsoRendering, false,
                HighResolutionGraphics, RepeatTheadAllowed, RepeatTfootAllowed, TransparentImage, Proxy, ConvertedHtmlElementSelector, MediaType,
                RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting, RenderImagesWithTransparency, ScaleImages,
                ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled,
                LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            launcher = new ProcessLauncher(new ConversionContext(HostEnvironment, options));
            launcher.Run();

            if (launcher.HasError())
                throw new Exception(launcher.ErrorText());

            if (launcher.Resources().Count == 0)
                throw new Exception("No html content was converted");

            pageTiles = new PageImageTile[launcher.Resources().Count];
            launcher.Resources().CopyTo(pageTiles);

            lineInfo = launcher.MarshalContext();
            tocTreeInfo = launcher.CacheEntries();

            return pageTiles;
        }

        private Image[] ConvertHtmlToImage(string htmlFile, bool useTheConverterVersion)
        {
            Image[] images;
            LineInfo lineInfo;
            PageImageTile[] pageTiles;
            int i;

            pageTiles = RenderUrlPages(htmlFile, false, out lineInfo, true, _imageTiling, useTheConverterVersion);

            images = new Image[pageTiles.Length];
            for (i = 0; i < pageTiles.Length; i++)
                images[i] = pageTiles[i].GetImage();

            return images;
        }

        /// <summary>
        /// Converts the specified html page to an image
        /// </summary>
        /// <param name="url">The html page address</param>
        /// <returns>The html page image</returns>
        public Image[] ConvertUrlToImage(string url)
        {
            return ConvertHtmlToImage(url, false);
        }

        /// <summary>
        /// Converts the specified html page and encodes the resulted images in a png memory content
        /// </summary>
        /// <param name="url">The html page address</param>
        /// <returns>The png image of the result html page</returns>
        public byte[] ConvertUrlToMemory(string url)
        {
            Image[] images;
            byte[] result;
            int i;
            MemoryStream memStream;

            images = ConvertHtmlToImage(url, true);

            if (images.Length == 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.ResolveString("", 2));

            memStream = new MemoryStream();

            images[0].Save(memStream, ImageFormat.Png);

            result = new byte[memStream.Length];
            Array.Copy(memStream.GetBuffer(), result, result.Length);
            memStream.Close();
            memStream = null;

            for (i = 0; i < images.Length; i++)
                images[i].Dispose();

            return result;
        }

        private Image[] ConvertHtmlStringToImage(string html, string baseUrl, bool useTheConverterVersion)
        {
            Image[] images;
            LineInfo lineInfo;
            PageImageTile[] pageTiles;
            int i;

            pageTiles = RenderHtmlPages(html, baseUrl, baseUrl, false, out lineInfo, true, _imageTiling, useTheConverterVersion);

            images = new Image[pageTiles.Length];
            for (i = 0; i < pageTiles.Length; i++)
                images[i] = pageTiles[i].GetImage();

            return images;
        }

        /// <summary>
        /// Converts the specified html string to an image
        /// </summary>
        /// <param name="html">The html string</param>
        /// <param name="baseUrl">The base URL used for relative paths to external resources</param>
        /// <returns>The html string image</returns>
        public Image[] ConvertHtmlToImage(string html, string baseUrl)
        {
            return ConvertHtmlStringToImage(html, baseUrl, false);
        }

        /// <summary>
        /// Converts the specified html string and encodes the resulted images in a png memory content
        /// </summary>
        /// <param name="html">The html string</param>
        /// <param name="baseUrl">The base URL used for relative paths to external resources</param>
        /// <returns>The png image of the result html string</returns>
        public byte[] ConvertHtmlToMemory(string html, string baseUrl)
        {
            Image[] images;
            byte[] result;
            int i;
            MemoryStream memStream;

            images = ConvertHtmlStringToImage(html, baseUrl, true);

            if (images.Length == 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.ResolveString("", 5));

            memStream = new MemoryStream();

            images[0].Save(memStream, ImageFormat.Png);

            result = new byte[memStream.Length];
            Array.Copy(memStream.GetBuffer(), result, result.Length);
            memStream.Close();
            memStream = null;

            for (i = 0; i < images.Length; i++)
                images[i].Dispose();

            return result;
        }

		//methods
		private void DrawImageRepeatingInfo(System.Drawing.Image image, String repeatingInfo)
		{
			SolidBrush brush;
			Font font;
			SizeF mySize;
			
			repeatingInfo = repeatingInfo + "   " + DateTime.Now.ToString("dd.MM.yyyy hh:mm:ss");
			Graphics g = Graphics.FromImage(image);
			brush = new SolidBrush(Color.OrangeRed);
			font = new Font("Arial", 14);
			mySize = g.MeasureString(repeatingInfo, font);
			g.DrawString(repeatingInfo, font, brush, new PointF(image.Width>mySize.Width ? (image.Width - mySize.Width)/2:0, 5));
			brush.Dispose();
			font.Dispose();
			g.Dispose();
		}
}
}
