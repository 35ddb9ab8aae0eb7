using LanriVia;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DradaVexPdf
{

    public class HtmlToImage : HtmlConverterBase
    {
        // Member variables
        private bool trimToBrowserWidth = false;
        private bool transparentImage = false;
        private bool imageTiling = true;
        private PdfAutoOutlines autoOutlines;
        private PdfTableOfContents tableOfContents;
        private bool ignoreSslErrors1 = false;
        private string[] selectedHtmlElements;
        private string[] hiddenHtmlElements;
        private bool langsEnabled = false;
        private bool strictIsoRendering = true;
        private bool highResolutionGraphics = true;
        private bool scaleImages = false;
        private bool renderImagesWithTransparency = true;
        private bool repeatTheadAllowed = true;
        private bool repeatTfootAllowed = true;
        private bool fontEmbedding = true;
        private bool livePdfForm = false;
        private bool renderPostScriptFonts = true;
        private bool imagesCutAllowed = true;
        private string[] breakInsideAvoidHtmlElements;
        private string[] breakBeforeHtmlElements;
        private string[] breakAfterHtmlElements;


        /// <summary>
        /// Class constructor
        /// </summary>
        public HtmlToImage()
        {
            // create PDF outlines support
            autoOutlines = new PdfAutoOutlines();

            // render SVG fonts by default
            RenderSvgFonts = true;
        }


        /// <summary>
        /// Gets or sets a boolean value indicating whether the width of the resulting image is trimmed
        /// to the browser width. Default value is false.
        /// </summary>
        public bool TrimToBrowserWidth
        {
            get
            {
                return trimToBrowserWidth;
            }

            set
            {
                trimToBrowserWidth = value;
            }
        }


        /// <summary>
        /// Get or sets a boolean value indicating whether the image background is transparent (true)
        /// or is white (false). Default value is false.
        /// </summary>
        public bool TransparentImage
        {
            get
            {
                return transparentImage;
            }

            set
            {
                transparentImage = value;
            }
        }


        /// <summary>
        /// Get or sets a boolean value that determines whether the image is rendered in tiles.
        /// Default value is true.
        /// </summary>
        public bool ImageTiling
        {
            get
            {
                return imageTiling;
            }

            set
            {
                imageTiling = value;
            }
        }



        internal PdfAutoOutlines Outlines
        {
            get
            {
                return autoOutlines;
            }

            set
            {
                autoOutlines = value;
            }
        }


        internal PdfTableOfContents TableOfContents
        {
            get
            {
                return tableOfContents;
            }

            set
            {
                tableOfContents = value;
            }
        }

        internal bool IgnoreSslErrors
        {
            get
            {
                return ignoreSslErrors1;
            }

            set
            {
                ignoreSslErrors1 = value;
            }
        }


        internal string[] SelectedHtmlElements
        {
            get
            {
                return selectedHtmlElements;
            }

            set
            {
                selectedHtmlElements = value;
            }
        }



        internal string[] HiddenHtmlElements
        {
            get
            {
                return hiddenHtmlElements;
            }

            set
            {
                hiddenHtmlElements = value;
            }
        }


        internal bool LangsEnabled
        {
            get
            {
                return langsEnabled;
            }

            set
            {
                langsEnabled = value;
            }
        }

        internal bool StrictIsoRendering
        {
            get
            {
                return strictIsoRendering;
            }

            set
            {
                strictIsoRendering = value;
            }
        }

        internal bool HighResolutionGraphics
        {
            get
            {
                return highResolutionGraphics;
            }

            set
            {
                highResolutionGraphics = value;
            }
        }

        internal bool ScaleImages
        {
            get
            {
                return scaleImages;
            }

            set
            {
                scaleImages = value;
            }
        }


        internal bool RenderImagesWithTransparency
        {
            get
            {
                return renderImagesWithTransparency;
            }

            set
            {
                renderImagesWithTransparency = value;
            }
        }



        internal bool RepeatTheadAllowed
        {
            get
            {
                return repeatTheadAllowed;
            }

            set
            {
                repeatTheadAllowed = value;
            }
        }

        internal bool RepeatTfootAllowed
        {
            get
            {
                return repeatTfootAllowed;
            }

            set
            {
                repeatTfootAllowed = value;
            }
        }



        internal bool FontEmbedding
        {
            get
            {
                return fontEmbedding;
            }

            set
            {
                fontEmbedding = value;
            }
        }

        internal bool LivePdfForm
        {
            get
            {
                return livePdfForm;
            }

            set
            {
                livePdfForm = value;
            }
        }

        internal bool RenderPostScriptFonts
        {
            get
            {
                return renderPostScriptFonts;
            }

            set
            {
                renderPostScriptFonts = value;
            }
        }


        internal bool ImagesCutAllowed
        {
            get
            {
                return imagesCutAllowed;
            }

            set
            {
                imagesCutAllowed = value;
            }
        }



        internal string[] BreakInsideAvoidHtmlElements
        {
            get
            {
                return breakInsideAvoidHtmlElements;
            }

            set
            {
                breakInsideAvoidHtmlElements = value;
            }
        }

        internal string[] BreakBeforeHtmlElements
        {
            get
            {
                return breakBeforeHtmlElements;
            }

            set
            {
                breakBeforeHtmlElements = value;
            }
        }


        internal string[] BreakAfterHtmlElements
        {
            get
            {
                return breakAfterHtmlElements;
            }

            set
            {
                breakAfterHtmlElements = value;
            }
        }

        internal RenderedImage[] RenderUrlPages(string url, bool withCanvas, out PdfCanvas2 canvas,
            bool addNotice, bool tiling, bool singleImage)
        {
            RenderedImage[] renderedImages = null;

            canvas = null;

            // build the conversion request from the current settings
            ConversionRequest2 request = new ConversionRequest2(true, url, null, null, null, DefaultCharset,
                ConversionMode2.Image, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000),
                (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, trimToBrowserWidth,
                MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false,
                withCanvas, autoOutlines, tableOfContents, selectedHtmlElements, livePdfForm, hiddenHtmlElements, !imagesCutAllowed,
                breakInsideAvoidHtmlElements, breakBeforeHtmlElements, breakAfterHtmlElements, Authentication, Impersonation, fontEmbedding,
                HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, ignoreSslErrors1, RunExtensions, langsEnabled,
                tiling, singleImage, highResolutionGraphics, repeatTheadAllowed, repeatTfootAllowed, transparentImage,
                Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting,
                RenderImagesWithTransparency, ScaleImages, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            ProcessLauncher2 launcher = new ProcessLauncher2(new ConversionOptions(depFilePath, request));
            launcher.Start();

            if (launcher.HasError())
            {
                throw new Exception(launcher.ErrorMessage());
            }

            if (launcher.OutputLines().Count == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }

            renderedImages = new RenderedImage[launcher.OutputLines().Count];
            launcher.OutputLines().CopyTo(renderedImages);

            if (withCanvas)
            {
                canvas = launcher.Settings();
            }

            Image firstImage = renderedImages[0].GetImage();

            if (addNotice && CanvasEventFactory.Create(SerialNumber).HasExpired())
            {
                AddProgressiveHeaderFooter(firstImage, RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }

            return renderedImages;
        }


        internal RenderedImage[] RenderHtmlPages(string html, string baseUrl, string documentUrl, bool withCanvas,
            out PdfCanvas2 canvas, bool addNotice, bool tiling, bool singleImage)
        {
            RenderedImage[] renderedImages = null;

            canvas = null;

            // build the conversion request from the current settings
            ConversionRequest2 request = new ConversionRequest2(false, null, html, baseUrl, documentUrl, DefaultCharset,
                ConversionMode2.Image, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000),
                (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, trimToBrowserWidth,
                MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false,
                withCanvas, autoOutlines, tableOfContents, selectedHtmlElements, livePdfForm, hiddenHtmlElements, !imagesCutAllowed,
                breakInsideAvoidHtmlElements, breakBeforeHtmlElements, breakAfterHtmlElements, Authentication, Impersonation, fontEmbedding,
                HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, ignoreSslErrors1, RunExtensions, langsEnabled,
                tiling, singleImage, highResolutionGraphics, repeatTheadAllowed, repeatTfootAllowed, transparentImage,
                Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting,
                RenderImagesWithTransparency, ScaleImages, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            ProcessLauncher2 launcher = new ProcessLauncher2(new ConversionOptions(depFilePath, request));
            launcher.Start();

            if (launcher.HasError())
            {
                throw new Exception(launcher.ErrorMessage());
            }

            if (launcher.OutputLines().Count == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            renderedImages = new RenderedImage[launcher.OutputLines().Count];
            launcher.OutputLines().CopyTo(renderedImages);

            if (withCanvas)
            {
                canvas = launcher.Settings();
            }

            Image firstImage = renderedImages[0].GetImage();

            if (addNotice && CanvasEventFactory.Create(SerialNumber).HasExpired())
            {
                AddProgressiveHeaderFooter(firstImage, RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            return renderedImages;
        }


        internal RenderedImage[] RenderUrlPagesWithHeaders(string url, out PdfCanvas2 canvas, out Hashtable attributes)
        {
            canvas = null;
            attributes = null;

            // build the conversion request from the current settings
            ConversionRequest2 request = new ConversionRequest2(true, url, null, null, null, DefaultCharset,
                ConversionMode2.Document, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000),
                (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, trimToBrowserWidth,
                MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false,
                true, autoOutlines, tableOfContents, selectedHtmlElements, livePdfForm, hiddenHtmlElements, !imagesCutAllowed,
                breakInsideAvoidHtmlElements, breakBeforeHtmlElements, breakAfterHtmlElements, Authentication, Impersonation, fontEmbedding,
                HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, ignoreSslErrors1, RunExtensions, langsEnabled,
                strictIsoRendering, false, highResolutionGraphics, repeatTheadAllowed, repeatTfootAllowed, transparentImage,
                Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting,
                RenderImagesWithTransparency, ScaleImages, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            ProcessLauncher2 launcher = new ProcessLauncher2(new ConversionOptions(depFilePath, request));
            launcher.Start();

            if (launcher.HasError())
            {
                throw new Exception(launcher.ErrorMessage());
            }

            if (launcher.OutputLines().Count == 0)
            {
                // the queue was empty - throw an exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            RenderedImage[] renderedImages = new RenderedImage[launcher.OutputLines().Count];
            launcher.OutputLines().CopyTo(renderedImages);
            canvas = launcher.Settings();
            attributes = launcher.Attributes();
            return renderedImages;
        }

        internal RenderedImage[] RenderHtmlPagesWithHeaders(string html, string baseUrl, string documentUrl,
            out PdfCanvas2 canvas, out Hashtable attributes)
        {
            canvas = null;
            attributes = null;

            // build the conversion request from the current settings
            ConversionRequest2 request = new ConversionRequest2(false, null, html, baseUrl, documentUrl, DefaultCharset,
                ConversionMode2.Document, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000),
                (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, trimToBrowserWidth,
                MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false,
                true, autoOutlines, tableOfContents, selectedHtmlElements, livePdfForm, hiddenHtmlElements, !imagesCutAllowed,
                breakInsideAvoidHtmlElements, breakBeforeHtmlElements, breakAfterHtmlElements, Authentication, Impersonation, fontEmbedding,
                HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, ignoreSslErrors1, RunExtensions, langsEnabled,
                strictIsoRendering, false, highResolutionGraphics, repeatTheadAllowed, repeatTfootAllowed, transparentImage,
                Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, RenderPostScriptFonts, LayoutWithHinting,
                RenderImagesWithTransparency, ScaleImages, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

            ProcessLauncher2 launcher = new ProcessLauncher2(new ConversionOptions(depFilePath, request));
            launcher.Start();

            if (launcher.HasError())
            {
                throw new Exception(launcher.ErrorMessage());
            }

            if (launcher.OutputLines().Count == 0)
            {
                // the queue was empty - throw an exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            RenderedImage[] renderedImages = new RenderedImage[launcher.OutputLines().Count];
            launcher.OutputLines().CopyTo(renderedImages);
            canvas = launcher.Settings();
            attributes = launcher.Attributes();
            return renderedImages;
        }




        /// <summary>
        /// Converts a HTML document from an URL to a list of images.
        /// </summary>
        /// <param name="url">Web page URL</param>
        /// <returns>List of images</returns>
        public Image[] ConvertUrlToImage(string url)
        {
            return ConvertUrlToImage(url, false);
        }

        /// <summary>
        /// Converts a HTML document from an URL to the PNG bytes of the first resulting image.
        /// </summary>
        /// <param name="url">Web page URL</param>
        /// <returns>The PNG image bytes</returns>
        public byte[] ConvertUrlToMemory(string url)
        {
            Image[] imagesArray = ConvertUrlToImage(url, true);

            if (imagesArray.Length == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            MemoryStream imageMemoryStream = null;

            imageMemoryStream = new MemoryStream();
            imagesArray[0].Save(imageMemoryStream, ImageFormat.Png);

            byte[] imageBytes = new byte[imageMemoryStream.Length];
            Array.Copy(imageMemoryStream.GetBuffer(), imageBytes, imageBytes.Length);
            imageMemoryStream.Close();
            imageMemoryStream = null;

            int i = 0;

            for (i = 0; i < imagesArray.Length; ++i)
            {
                imagesArray[i].Dispose();
            }

            return imageBytes;
        }


        Image[] ConvertUrlToImage(string url, bool timestamp)
        {
            // start the conversion
            PdfCanvas2 canvas = null;
            RenderedImage[] renderedImages = RenderUrlPages(url, false, out canvas, true, imageTiling, timestamp);

            Image[] images = new Image[renderedImages.Length];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = renderedImages[i].GetImage();
            }

            return images;
        }


        /// <summary>
        /// Converts a HTML document fragment to a list of images.
        /// </summary>
        /// <param name="html">String that contain a HTML document</param>
        /// <param name="baseUrl">Web base URL</param>
        /// <returns>List of images</returns>
        public Image[] ConvertHtmlToImage(string html, string baseUrl)
        {
            return ConvertHtmlToImage(html, baseUrl, false);
        }

        /// <summary>
        /// Converts a HTML document fragment to the PNG bytes of the first resulting image.
        /// </summary>
        /// <param name="html">String that contain a HTML document</param>
        /// <param name="baseUrl">Web base URL</param>
        /// <returns>The PNG image bytes</returns>
        public byte[] ConvertHtmlToMemory(string html, string baseUrl)
        {
            Image[] imagesArray = ConvertHtmlToImage(html, baseUrl, true);

            if (imagesArray.Length == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            MemoryStream imageMemoryStream = null;

            imageMemoryStream = new MemoryStream();
            imagesArray[0].Save(imageMemoryStream, ImageFormat.Png);

            byte[] imageBytes = new byte[imageMemoryStream.Length];
            Array.Copy(imageMemoryStream.GetBuffer(), imageBytes, imageBytes.Length);
            imageMemoryStream.Close();
            imageMemoryStream = null;

            int i = 0;

            for (i = 0; i < imagesArray.Length; ++i)
            {
                imagesArray[i].Dispose();
            }

            return imageBytes;
        }


        Image[] ConvertHtmlToImage(string html, string baseUrl, bool timestamp)
        {
            // start the conversion
            PdfCanvas2 canvas = null;
            RenderedImage[] renderedImages = RenderHtmlPages(html, baseUrl, baseUrl, false, out canvas, true, imageTiling, timestamp);

            Image[] images = new Image[renderedImages.Length];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = renderedImages[i].GetImage();
            }

            return images;
        }



        void AddProgressiveHeaderFooter(Image imageBitmap, string pageText)
        {
            const string DEFAULT_FONT = "Arial";

            pageText = pageText + DEFAULT_FONT + DateTime.Now.ToString(DEFAULT_FONT);
            Graphics graphics = Graphics.FromImage(imageBitmap);
            Brush brush = new SolidBrush(Color.OrangeRed);
            Font font = new System.Drawing.Font(DEFAULT_FONT, 14);
            SizeF textSize = graphics.MeasureString(pageText, font);
            float textX;
            if (imageBitmap.Width > textSize.Width)
                textX = (imageBitmap.Width - textSize.Width) / 2;
            else
                textX = 0;
            graphics.DrawString(pageText, font, brush, new PointF(textX, 5));
            brush.Dispose();
            font.Dispose();
            graphics.Dispose();
        }

    }
}
