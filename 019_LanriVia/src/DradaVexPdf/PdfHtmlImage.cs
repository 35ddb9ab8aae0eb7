using System;
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// Converts Html code from a string, file, or URL to one or more images (tiles) in the specified output format and inserts the image(s) into the existing or new PDF page(s)
    /// </summary>
    public sealed class PdfHtmlImage : HtmlObjectBase
    {
        #region Events

        /// <summary>
        /// Event raised when a new PDF page is created; it allows you to set the size and orientation for the newly created page and also to cancel the conversion
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent;
        
        /// <summary>
        /// Event raised right before the html image is layouted with page size and orientation; it allows you to set the the page size and orientation before the image is layouted
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent;

        /// <summary>
        /// Event raised after the html image is layouted with page size and orientation; it gives you information about page size and orientation used by layout
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        public PdfHtmlImage()
        {
            m_destX = 0;
            m_destY = 0;
            m_destWidth = -1;
            m_destHeight = -1;
            m_html = string.Empty;
            m_baseUrl = null;
            m_convertUrl = false;
            
            RenderSvgFonts = true;
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="url">Url to convert</param>
        public PdfHtmlImage(string url)
            :this(0, 0, -1, -1, url)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="url">Url to convert</param>
        public PdfHtmlImage(float destX, float destY, string url)
            : this(destX, destY, -1, -1, url)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destWidth">width of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="url">Url to convert</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, string url)
            : this(destX, destY, destWidth, -1, url)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destWidth">width of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="destHeight">height of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="url">Url to convert</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string url)
        {
            m_destX = destX;
            m_destY = destY;
            m_destWidth = destWidth;
            m_destHeight = destHeight;
            m_url = url;
            m_convertUrl = true;
        }        
        
        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="html">Html code to convert</param>
        /// <param name="baseUrl">Base url for relative links</param>
        public PdfHtmlImage(string html, string baseUrl)
            :this(0, 0, -1, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="html">Html code to convert</param>
        /// <param name="baseUrl">Base url for relative links</param>
        public PdfHtmlImage(float destX, float destY, string html, string baseUrl)
            : this(destX, destY, -1, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destWidth">width of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="html">Html code to convert</param>
        /// <param name="baseUrl">Base url for relative links</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, string html, string baseUrl)
            : this(destX, destY, destWidth, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfHtmlImage class
        /// </summary>
        /// <param name="destX">x coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destY">y coordinate of the upper-left corner of the destination rectangle where the top-left tile of image is positioned</param>
        /// <param name="destWidth">width of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="destHeight">height of the destination rectangle where the tiles of image are drawn</param>
        /// <param name="html">Html code to convert</param>
        /// <param name="baseUrl">Base url for relative links</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
        {
            m_destX = destX;
            m_destY = destY;
            m_destWidth = destWidth;
            m_destHeight = destHeight;
            m_html = html;
            m_baseUrl = baseUrl;
            m_convertUrl = false;
        }

        #endregion


        #region Properties
        
        /// <summary>
        /// Url to convert
        /// </summary>
        public string UrlToConvert
        {
            get { return m_convertUrl ? m_url : null; }
            set
            {
                m_url = value;
                m_convertUrl = true;
            }
        }

        /// <summary>
        /// Html code to convert
        /// </summary>
        public string HtmlToConvert
        {
            get { return m_convertUrl? null : m_html; }
            set
            {
                m_html = value;
                m_convertUrl = false;
            }
        }

        /// <summary>
        /// Base URL to resolve relative links
        /// </summary>
        public string BaseUrl
        {
            get { return m_baseUrl; }
            set { m_baseUrl = value; }
        }

        /// <summary>
        /// X coordinate of the upper-left corner of the destination rectangle where the top-left image tile is drawn;
        /// coordinates are relative to the upper-left corner of current DrawableRectangle
        /// </summary>
        public float DestX
        {
            get { return m_destX; }
            set { m_destX = value; }
        }

        /// <summary>
        /// Y coordinate of the upper-left corner of the destination rectangle where the top-left image tile is drawn;
        /// coordinates are relative to the upper-left corner of current DrawableRectangle
        /// </summary>
        public float DestY
        {
            get { return m_destY; }
            set { m_destY = value; }
        }

        /// <summary>
        /// The width of the destination rectangle where the image tiles are drawn; they are automatically resized to fit in the destination rectangle;
        /// if negative the tiles resized to fit the DrawableRectangle width
        /// </summary>
        public float DestWidth
        {
            get { return m_destWidth; }
            set { m_destWidth = value; }
        }

        /// <summary>
        /// The height of the destination rectangle where the image tiles are drawn; they are automatically resized to fit in the destination rectangle;
        /// if negative the tiles fit the DrawableRectangle height
        /// </summary>
        public float DestHeight
        {
            get { return m_destHeight; }
            set { m_destHeight = value; }
        }

        /// <summary>
        /// Top padding in points added to conversion area before resizing to fit rectangle
        /// </summary>
        public float TopPadding
        {
            get { return m_topPadding; }
            set { m_topPadding = value; }
        }

        /// <summary>
        /// Bottom padding in points added to conversion area before resizing to fit rectangle
        /// </summary>
        public float BottomPadding
        {
            get { return m_bottomPadding; }
            set { m_bottomPadding = value; }
        }

        /// <summary>
        /// Clips the content of the container that have w or h are 0 pixels with the destination rectangle
        /// </summary>
        public bool Cropping
        {
            get { return m_cropping; }
            set { m_cropping = value; }
        }

        /// <summary>
        /// Specifies if a pdf table of content can be created in the destination document
        /// </summary>
        public bool EnableTableOfContents
        {
            get { return m_enableToc; }
            set { m_enableToc = value; }
        }
        
        #endregion


        #region Internal methods

        private class PageEventRelay
        {
            private PdfDocument m_pdfDocument;
            private PdfHtmlImage m_htmlImage;
            private LanriVia.RenderedImage[] m_htmlImageTiles;
            
            public PageEventRelay(PdfHtmlImage htmlImage, PdfDocument pdfDocument, LanriVia.RenderedImage[] htmlImageTiles)
            {
                m_htmlImage = htmlImage;
                m_pdfDocument = pdfDocument;
                m_htmlImageTiles = htmlImageTiles;
            }

            public void OnPageLayouting(LanriVia.CanvasBand canvasBand)
            {
                if (m_htmlImage.PageLayoutingEvent != null)
                {
                    PdfPage page = canvasBand.Index() >= 0 ? m_pdfDocument.Pages[canvasBand.Index()] : null;
                    PdfPageLayoutingParams pageLayoutingParams;
                    pageLayoutingParams = new PdfPageLayoutingParams(page, canvasBand.Index(), canvasBand.Bounds(), canvasBand.Order());
                    m_htmlImage.PageLayoutingEvent(pageLayoutingParams);
                }
            }

            public void OnPageLayoutingEnded(LanriVia.CanvasSlot canvasSlot)
            {
                if (m_htmlImage.PageLayoutingEndedEvent != null)
                {
                    PdfPage page = canvasSlot.Index() >= 0 ? m_pdfDocument.Pages[canvasSlot.Index()] : null;
                    PdfPageLayoutingEndedParams pageLayoutingEndedParams;
                    pageLayoutingEndedParams = new PdfPageLayoutingEndedParams(page, canvasSlot.Index(), canvasSlot.Bounds(), canvasSlot.Order());
                    m_htmlImage.PageLayoutingEndedEvent(pageLayoutingEndedParams);
                }
            }

            public void OnPageCreating(LanriVia.SlotState slotState)
            {
                if (m_htmlImage.PageCreatingEvent != null)
                {
                    PdfPage page = slotState.Order() >= 0 ? m_pdfDocument.Pages[slotState.Order()] : null;
                    PdfPageCreatingParams pageCreatingParams = new PdfPageCreatingParams(page, slotState.Order(), slotState.IsLocked());
                    m_htmlImage.PageCreatingEvent(pageCreatingParams);
                    slotState.IsVisible(pageCreatingParams.CancelConversion);
                }
            }

            public void ReleaseImages(LanriVia.ValueHolder valueHolder)
            {
                int imageIndex = valueHolder.GetStoredValue();

                // release the images
                if (m_htmlImageTiles != null && imageIndex < m_htmlImageTiles.Length && m_htmlImageTiles[imageIndex] != null)
                {
                    m_htmlImageTiles[imageIndex].Dispose();
                    m_htmlImageTiles[imageIndex] = null;
                }
            }
        }

        internal LanriVia.RenderedImage[] RenderImages(out LanriVia.PdfCanvas2 htmlImageData, bool inPdfPageLayout, PdfPage page)
        {
            LanriVia.RenderedImage[] htmlImageTiles = null;

            HtmlToImage htmlToImage = new HtmlToImage();
            htmlToImage.BrowserWidth = BrowserWidth;
            htmlToImage.BrowserHeight = BrowserHeight;
            htmlToImage.BrowserZoom = BrowserZoom;
            htmlToImage.DefaultCharset = DefaultCharset;

            htmlToImage.TrimToBrowserWidth = TrimToBrowserWidth;
            htmlToImage.MaxBrowserHeight = MaxBrowserHeight;
            htmlToImage.MinBrowserHeight = MinBrowserHeight;
            htmlToImage.StartBrowserHeight = StartBrowserHeight;
            htmlToImage.MaxImageTileHeight = MaxImageTileHeight;

            htmlToImage.WaitBeforeConvert = WaitBeforeConvert;
            htmlToImage.ManualTriggerWaitBeforeConvert = ManualTriggerWaitBeforeConvert;
            htmlToImage.TriggerMode = TriggerMode;
            htmlToImage.HtmlLoadedTimeout = HtmlLoadedTimeout;
            htmlToImage.SetHttpHeaders(HttpHeaders);
            htmlToImage.RepeatHttpHeaders = RepeatHttpHeaders;
            htmlToImage.SetHttpCookies(HttpCookies);
            htmlToImage.SetHttpPostFields(HttpPostFields);

            htmlToImage.IgnoreSslErrors = false;
            htmlToImage.LangsEnabled = false;
            htmlToImage.SetDepFilePath(depFilePath);
            htmlToImage.RunExtensions = RunExtensions;
            htmlToImage.ForceResourcesDownload = ForceResourcesDownload;
            htmlToImage.ProbeLayout = ProbeLayout;
            htmlToImage.FontEmbedding = false;
            htmlToImage.RunJavaScript = RunJavaScript;
            htmlToImage.Transform3DEnabled = this.Transform3DEnabled;
            htmlToImage.WebGLEnabled = this.WebGLEnabled;
            htmlToImage.AcceleratedCanvasEnabled = this.AcceleratedCanvasEnabled;
            htmlToImage.LocalStorageEnabled = this.LocalStorageEnabled;
            htmlToImage.LocalFilesLoadEnabled = this.LocalFilesLoadEnabled;
            htmlToImage.StopSlowScripts = this.StopSlowScripts;
            
            htmlToImage.Authentication.Username = this.Authentication.Username;
            htmlToImage.Authentication.Password = this.Authentication.Password;
            htmlToImage.Authentication.UseCurrentUserCredentials = this.Authentication.UseCurrentUserCredentials;

            htmlToImage.Impersonation.ImpersonateCurrentUser = this.Impersonation.ImpersonateCurrentUser;
            htmlToImage.Impersonation.Username = this.Impersonation.Username;
            htmlToImage.Impersonation.UserDomain = this.Impersonation.UserDomain;
            htmlToImage.Impersonation.Password = this.Impersonation.Password;
            htmlToImage.Impersonation.AutoLogon = this.Impersonation.AutoLogon;

            htmlToImage.Outlines = this.Outlines;

            if (page != null && EnableTableOfContents)
                htmlToImage.TableOfContents = (PdfTableOfContents)page.Document.TableOfContents;

            htmlToImage.SelectedHtmlElements = SelectedHtmlElements;
            htmlToImage.HiddenHtmlElements = null;
            htmlToImage.Proxy.Protocol = this.Proxy.Protocol;
            htmlToImage.Proxy.Host = this.Proxy.Host;
            htmlToImage.Proxy.Port = this.Proxy.Port;
            htmlToImage.Proxy.Username = this.Proxy.Username;
            htmlToImage.Proxy.Password = this.Proxy.Password;
            htmlToImage.Proxy.ExcludedHosts = this.Proxy.ExcludedHosts;
            htmlToImage.ConvertedHtmlElementSelector = this.ConvertedHtmlElementSelector;
            htmlToImage.MediaType = this.MediaType;
            htmlToImage.RenderSvgFonts = this.RenderSvgFonts;
            htmlToImage.RenderWebFonts = this.RenderWebFonts;
            htmlToImage.Http2Enabled = this.Http2Enabled;
            htmlToImage.LayoutWithHinting = this.LayoutWithHinting;
            htmlToImage.ImagesCutAllowed = this.ImagesCutAllowed;
            htmlToImage.BreakInsideAvoidHtmlElements = this.BreakInsideAvoidHtmlElements;
            htmlToImage.BreakBeforeHtmlElements = this.BreakBeforeHtmlElements;
            htmlToImage.BreakAfterHtmlElements = this.BreakAfterHtmlElements;
            htmlToImage.BrowserUserAgent = this.BrowserUserAgent;
           
            if (m_convertUrl)
            {
                if (m_url == null)
                    throw new DradaVexPdfException("Url to convert was not highlighted");

                htmlImageTiles = htmlToImage.RenderUrlPages(m_url, true, out htmlImageData, false, inPdfPageLayout, false);
            }
            else
            {
                if (m_html == null)
                    throw new DradaVexPdfException("Html code to convert was not highlighted");

                htmlImageTiles = htmlToImage.RenderHtmlPages(m_html, m_baseUrl, m_baseUrl, true, out htmlImageData, false, inPdfPageLayout, false);
            }
                
            return htmlImageTiles;
        }

 
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            conversionInfoValue = null;

            if (m_convertUrl)
            {
                if (m_url == null)
                    throw new DradaVexPdfException("Url to convert was not highlighted");
            }
            else if (m_html == null)
                throw new DradaVexPdfException("Html code to convert was not highlighted");

            int startPageIndex = -1;
            RectangleF endPageLayoutRectangle = RectangleF.Empty;
            RectangleF[] layoutRectangles = null;

            PdfPage currentPage = objectsContainer as PdfPage;

            LanriVia.CanvasContent canvasContent = objectsContainer.nativeCanvas;
            LanriVia.RenderContext htmlObject = graphicsState;
            ApplyStyle(canvasContent);

            htmlObject.ProtectSourceImage = true;
            htmlObject.SkipOutput = true;
            htmlObject.ImageExportMayBeEnabled = !Cropping;
            htmlObject.KeepOriginalImages = true;
            htmlObject.SetAvoidImageBreak(!ImagesCutAllowed);
            htmlObject.Cropping = LanriVia.RenderMode.ContainerBounds;
            htmlObject.SetConvertHttpLinks(ConvertHttpLinks);
            htmlObject.SetConvertInternalLinks(ConvertInternalLinks);
            htmlObject.SetLiveExcludedElements(LiveExcludedElements);
            htmlObject.SetRetrieveExcludedElements(RetrieveExcludedElements);
            htmlObject.SingleHtmlConversion = true;
            htmlObject.SetTopPadding(TopPadding);
            htmlObject.SetBottomPadding(BottomPadding);
            htmlObject.SetBackground(new LanriVia.PageEventHub());
            htmlObject.SetFooter(new LanriVia.PathStream());
            htmlObject.GetFooter().IsStroked = ForceNewPdfPages;

            if (m_rasterizeContent || m_rasterizeText || m_rasterizeGraphics)
            {
                htmlObject.ImageExportMayBeEnabled = false;
                htmlObject.RasterizeOutput = true;
            }

            LanriVia.RenderedImage[] htmlImageTiles = null;
            HtmlDocumentHeader htmlDocumentHeader = null;
            HtmlElementInfoCollection htmlElements = new HtmlElementInfoCollection();

            try
            {
                LanriVia.PdfCanvas2 htmlImageData = null;
                htmlImageTiles = RenderImages(out htmlImageData, true, currentPage);

                Image[] tileImages = new Image[htmlImageTiles.Length];
                Size[] tileSizes = new Size[htmlImageTiles.Length];
                for (int i = 0; i < tileImages.Length; i++)
                {
                    tileImages[i] = htmlImageTiles[i].GetImage();
                    tileSizes[i] = new Size(htmlImageTiles[i].GetWidth(), htmlImageTiles[i].GetHeight());
                }

                htmlDocumentHeader = new HtmlDocumentHeader();
                if (htmlImageData != null)
                {
                    htmlDocumentHeader.Title = htmlImageData.Title;
                    htmlDocumentHeader.Keywords = htmlImageData.Keywords;
                    htmlDocumentHeader.Description = htmlImageData.Subject;
                    htmlDocumentHeader.Subject = htmlImageData.Subject;
                    htmlDocumentHeader.Author = htmlImageData.Author;
                }

                htmlObject.SetHeader(htmlImageData);

                float destinationWidth = m_destWidth;
                float destinationHeight = m_destHeight;
                bool autoDestHeight = false;

                if (m_destWidth <= 0)
                {
                    destinationWidth = objectsContainer.DrawableRectangle.Width - m_destX;
                    if (destinationWidth <= 0)
                        destinationWidth = 1;
                }

                if (FitDestHeight && m_destHeight <= 0)
                {
                    destinationHeight = objectsContainer.DrawableRectangle.Height - m_destY - BottomPadding;
                    autoDestHeight = true;
                    if (destinationHeight <= 0)
                        destinationHeight = 0;
                }

                if (tileImages == null || tileImages.Length == 0)
                    throw new DradaVexPdfException(m_convertUrl ? "The url could not be converted to image" : "The html code could not be converted to image");

                Size firstTileSize = tileSizes[0];

                try
                {
                    PointF destLocation = new PointF(m_destX, m_destY);
                    SizeF drawSize = SizeF.Empty;
                    float imagePixelsWidth = firstTileSize.Width;
                    float imagePixelsHeight = 0;
                    for (int i = 0; i < tileImages.Length; i++)
                        imagePixelsHeight += tileSizes[i].Height;

                    // the arithmetic is in points
                    float imageHeight = canvasContent.ConvertUnits(imagePixelsHeight, LanriVia.DpiSettings.Pixel, canvasContent.ScaleMode);
                    float imageWidth = canvasContent.ConvertUnits(imagePixelsWidth, LanriVia.DpiSettings.Pixel, canvasContent.ScaleMode);
                    float firstTileWidth = canvasContent.ConvertUnits(firstTileSize.Width, LanriVia.DpiSettings.Pixel, canvasContent.ScaleMode);
                    drawSize = new SizeF(imageWidth, imageHeight);

                    if (destinationHeight > 0 && FitDestWidth && FitDestHeight)
                    {
                        htmlObject.SetMultiplePages(!autoDestHeight);

                        if (imageWidth > destinationWidth || imageHeight > destinationHeight)
                        {
                            if (imageWidth > destinationWidth && imageHeight > destinationHeight)
                            {
                                float heightRatio = (imageHeight + 1) / destinationHeight;
                                float widthRatio = imageWidth / destinationWidth;
                                float ratio = Math.Max(heightRatio, widthRatio);
                                drawSize = new SizeF(imageWidth / ratio, imageHeight / ratio);
                            }
                            else if (imageWidth > destinationWidth)
                            {
                                float ratio = imageWidth / destinationWidth;
                                drawSize = new SizeF(imageWidth / ratio, imageHeight / ratio);
                            }
                            else
                            {
                                float ratio = (imageHeight + 1) / destinationHeight;
                                drawSize = new SizeF(imageWidth / ratio, imageHeight / ratio);
                            }
                        }
                        else if (ForceFitDestWidth)
                        {
                            // compute how the image must be upscaled in order to fit the destination rectangle
                            float heightRatio = destinationHeight / imageHeight;
                            float widthRatio = destinationWidth / (imageWidth + 1);
                            float finalRatio = Math.Min(heightRatio, widthRatio);
                            drawSize = new SizeF(imageWidth * finalRatio, imageHeight * finalRatio);
                        }
                    }
                    else if (destinationHeight > 0 && FitDestHeight)
                    {
                        htmlObject.SetMultiplePages(!autoDestHeight);

                        if (imageHeight > destinationHeight)
                        {
                            float ratio = (imageHeight + 1) / destinationHeight;
                            drawSize = new SizeF(imageWidth / ratio, imageHeight / ratio);
                        }
                    }
                    else if (FitDestWidth)
                    {
                        // scale the image maintaining the aspect ratio
                        if (firstTileWidth > destinationWidth)
                        {
                            float drawnWidth = destinationWidth;
                            float drawnHeight = (float)firstTileSize.Height / (float)firstTileSize.Width * drawnWidth;
                            drawSize = new SizeF(drawnWidth, drawnHeight);
                        }
                        else if (ForceFitDestWidth && firstTileWidth < destinationWidth)
                        {
                            float drawnWidth = destinationWidth;
                            float drawnHeight = (float)firstTileSize.Height / (float)firstTileSize.Width * drawnWidth;
                            drawSize = new SizeF(drawnWidth, drawnHeight);
                        }
                    }

                    float maxDrawWidth = Math.Min(drawSize.Width, destinationWidth);
                    float maxDrawHeight = destinationHeight <= 0 ? -1 : destinationHeight;

                    PageEventRelay pageEventRelay = new PageEventRelay(this, objectsContainer.ParentDocument, htmlImageTiles);

                    if (currentPage != null)
                    {
                        htmlObject.GetBackground().AddPageStartHandler(new LanriVia.HyperlinkFilter(pageEventRelay.OnPageCreating));
                        htmlObject.GetBackground().AddPageEndHandler(new LanriVia.ImageBorderOperation(pageEventRelay.OnPageLayouting));
                        htmlObject.GetBackground().AddTextHandler(new LanriVia.ImageClipOperation(pageEventRelay.OnPageLayoutingEnded));
                        htmlObject.GetBackground().AddProgressHandler(new LanriVia.ElementFilter(pageEventRelay.ReleaseImages));
                    }

                    try
                    {
                        canvasContent.ComposeImages(destLocation, tileImages, tileSizes, drawSize.Width, maxDrawHeight, maxDrawWidth, htmlObject, ClipRectangle,
                            out startPageIndex, out endPageLayoutRectangle, out layoutRectangles);
                    }
                    catch (Exception ex)
                    {
                        throw new DradaVexPdfException(string.Format("Could not draw the html image. {0}", ex.Message));
                    }
                    finally
                    {
                        if (currentPage != null)
                        {
                            htmlObject.GetBackground().RemovePageStartHandler(new LanriVia.HyperlinkFilter(pageEventRelay.OnPageCreating));
                            htmlObject.GetBackground().RemovePageEndHandler(new LanriVia.ImageBorderOperation(pageEventRelay.OnPageLayouting));
                            htmlObject.GetBackground().RemoveTextHandler(new LanriVia.ImageClipOperation(pageEventRelay.OnPageLayoutingEnded));
                            htmlObject.GetBackground().RemoveProgressHandler(new LanriVia.ElementFilter(pageEventRelay.ReleaseImages));
                        }
                    }
                }
                finally
                {
                    for (int i = 0; i < tileImages.Length; i++)
                    {
                        if (tileImages[i] != null)
                        {
                            try
                            {
                                tileImages[i].Dispose();
                                tileImages[i] = null;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            finally
            {
                // release the tiles from memory
                if (htmlImageTiles != null)
                    for (int i = 0; i < htmlImageTiles.Length; i++)
                        if (htmlImageTiles[i] != null)
                        {
                            htmlImageTiles[i].Dispose();
                            htmlImageTiles[i] = null;
                        }
            }

            if (htmlObject.GetHeader() != null)
            {
                if (currentPage != null && m_enableToc)
                    currentPage.Document.htmlSections.Add(htmlObject.GetHeader());

                if (htmlObject.GetHeader().Forms != null)
                {
                    for (int i = 0; i < htmlObject.GetHeader().Forms.Count; i++)
                    {
                        LanriVia.LayoutElement layoutElement = (LanriVia.LayoutElement)htmlObject.GetHeader().Forms.GetByIndex(i);
                        if (layoutElement.Children.Count == 0)
                            continue;

                        PdfPageRegion[] elementRegions = new PdfPageRegion[layoutElement.Children.Count];
                        for (int j = 0; j < layoutElement.Children.Count; j++)
                        {
                            int regionPageIndex = (int)layoutElement.Children[j];
                            elementRegions[j] = new PdfPageRegion(regionPageIndex,
                                objectsContainer is PdfPage && regionPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null,
                                (RectangleF)layoutElement.Fragments[j]);
                        }

                        HtmlElementInfo htmlElementInfo = new HtmlElementInfo(layoutElement.Name, layoutElement.Text, elementRegions, layoutElement.Title,
                            layoutElement.Id, layoutElement.ClassName, layoutElement.Style, layoutElement.Language, layoutElement.Attributes);
                        htmlElements.Add(htmlElementInfo);
                    }
                }
            }

            bool inPdfPage = currentPage != null;
            int firstPageIndex = inPdfPage ? currentPage.Index : -1;
            PdfPageRegion[] layoutRegions = new PdfPageRegion[layoutRectangles.Length];
            for (int i = 0; i < layoutRectangles.Length; i++)
            {
                int regionPageIndex = inPdfPage ? firstPageIndex + i : -1;
                PdfPage regionPage = objectsContainer is PdfPage && regionPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null;
                layoutRegions[i] = new PdfPageRegion(regionPageIndex, regionPage, layoutRectangles[i]);
            }

            conversionInfoValue = new HtmlConversionInfo(htmlDocumentHeader, htmlElements, layoutRegions);

            return new PdfLayoutInfo(startPageIndex, objectsContainer is PdfPage && startPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[startPageIndex] : null, endPageLayoutRectangle);
        }

        #endregion


        #region Private fields

        private float m_destX;
        private float m_destY;
        private float m_destWidth = -1;
        private float m_destHeight = -1;

        private string m_url;
        private string m_html;
        private string m_baseUrl;
        private bool m_convertUrl = true;

        private float m_topPadding = 0;
        private float m_bottomPadding = 0;
        private bool m_cropping = false;
        private bool m_enableToc = true;
        private bool m_rasterizeContent = false;
        private bool m_rasterizeText = false;
        private bool m_rasterizeGraphics = false;

        #endregion
    }
}
