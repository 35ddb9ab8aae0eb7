namespace DradaVexPdf
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Security;
    using System.Security.Permissions;
    using System.Collections.Generic;

    using LanriVia;

    /// <summary>
    /// The PDF canvas object that encapsulates a HTML page to be converted
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfHtml : HtmlObjectBase
    {
        private bool m_scaleImages;
        private bool m_displayMaskedImages;
        private float m_destX;
        private float m_destY;
        private float m_topPadding;
        private float m_bottomPadding;
        private string m_url;
        private string m_html;
        private string m_baseUrl;
        private string[] m_hiddenHtmlElements;
        internal bool ImageCutBlocked;
        private bool m_cropping;
        private PdfPageCreatingDelegate m_pdfPageCreatingEventHandler;
        private PdfPageLayoutingDelegate m_pdfPageLayoutingEventHandler;
        private PdfPageLayoutingEndedDelegate m_pdfPageLayoutingEndedEventHandler;
        private HtmlLoadedDelegate m_htmlLoadedEventHandler;

        private bool m_fontEmbedding = true;
        private bool m_strictIsoRendering = true;
        private bool m_highResolutionGraphics = true;
        private bool m_renderImagesWithTransparency = true;
        private bool m_repeatTheadAllowed = true;
        private bool m_repeatTfootAllowed = true;
        private bool m_repeatTheadStacked = true;
        private bool m_repeatTfootStacked = true;
        private float m_destWidth = -1f;
        private float m_destHeight = -1f;
        private bool m_isUrl = true;
        private bool m_renderPostScriptFonts = true;
        private bool m_enableTableOfContents = true;
        private AutoPdfForm m_autoPdfForm = new AutoPdfForm();

        /// <summary>
        /// Construtor
        /// </summary>
        public PdfHtml() : base()
        {
            m_destX = 0;
            m_destY = 0;
            m_destWidth = -1f;
            m_destHeight = -1f;
            m_html = string.Empty;
            m_baseUrl = null;
            m_isUrl = false;
        }
        /// <summary>
        /// Constructor for in PDF rendering of a page loaded from a Web URL
        /// </summary>
        /// <param name="url">The Web URL of the page</param>
        public PdfHtml(string url) : this(0, 0, -1f, -1f, url)
        {
        }
        /// <summary>
        /// Constructor for in PDF rendering of a page loaded from a Web URL
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="url">The Web URL of the page</param>
        public PdfHtml(float destX, float destY, string url) : this(destX, destY, -1f, -1f, url)
        {
        }
        /// <summary>
        /// Constructor for in PDF rendering of a page loaded from a Web URL
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="destWidth">Width of the fitting rectangle for the page</param>
        /// <param name="url">The Web URL of the page</param>
        public PdfHtml(float destX, float destY, float destWidth, string url) : this(destX, destY, destWidth, -1f, url)
        {
        }
        /// <summary>
        /// Constructor for in PDF rendering of a page loaded from a Web URL
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="destWidth">Width of the fitting rectangle for the page</param>
        /// <param name="destHeight">Height of the fitting rectangle for the page</param>
        /// <param name="url">The Web URL of the page</param>
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string url)
        {
            m_destX = destX;
            m_destY = destY;
            m_destWidth = destWidth;
            m_destHeight = destHeight;
            m_url = url;
            m_isUrl = true;
        }
        /// <summary>
        /// Constructor for in PDF rendering of a HTML source
        /// </summary>
        /// <param name="html">HTML string source</param>
        /// <param name="baseUrl">The base URL of the HTML source</param>
        public PdfHtml(string html, string baseUrl) : this (0, 0, -1f, -1f, html, baseUrl)
        {
        }
        /// <summary>
        /// Constructor for in PDF rendering of a HTML source
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="html">HTML string source</param>
        /// <param name="baseUrl">The base URL of the HTML source</param>
        public PdfHtml(float destX, float destY, string html, string baseUrl) : this(destX, destY, -1f, -1f, html, baseUrl)
        {
        }
        /// <summary>
        /// Constructor for in PDF rendering of a HTML source
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="destWidth">Width of the fitting rectangle for the page</param>
        /// <param name="html">HTML string source</param>
        /// <param name="baseUrl">The base URL of the HTML source</param>
        public PdfHtml(float destX, float destY, float destWidth, string html, string baseUrl) : this(destX, destY, destWidth, -1f, html, baseUrl)
        {
   
        }
        /// <summary>
        /// Constructor for in PDF rendering of a HTML source
        /// </summary>
        /// <param name="destX">The X location of the page fitting rectangle - left top corner</param>
        /// <param name="destY">The Y location of the page fitting rectangle - left top corner</param>
        /// <param name="destWidth">Width of the fitting rectangle for the page</param>
        /// <param name="destHeight">Height of the fitting rectangle for the page</param>
        /// <param name="html">HTML string source</param>
        /// <param name="baseUrl">The base URL of the HTML source</param>
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
        {
            m_destX = destX;
            m_destY = destY;
            m_destWidth = destWidth;
            m_destHeight = destHeight;
            m_html = html;
            m_baseUrl = baseUrl;
            m_isUrl = false;
        }

        #region Events

        /// <summary>
        /// Event raised before a PDF page is created
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent
        {
            add
            {
                PdfPageCreatingDelegate oldEventHandler;
                PdfPageCreatingDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageCreatingEventHandler;
                    newEventHandler = (PdfPageCreatingDelegate)System.Delegate.Combine(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref m_pdfPageCreatingEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
            remove
            {
                PdfPageCreatingDelegate oldEventHandler;
                PdfPageCreatingDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageCreatingEventHandler;
                    newEventHandler = (PdfPageCreatingDelegate)System.Delegate.Remove(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref m_pdfPageCreatingEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
        }

        /// <summary>
        /// Event raised by HTML to PDF rendering before a page is drawn layouted in the PDF document to allow changing its width and height at will
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent
        {
            add
            {
                PdfPageLayoutingDelegate oldEventHandler;
                PdfPageLayoutingDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageLayoutingEventHandler;
                    newEventHandler = (PdfPageLayoutingDelegate)System.Delegate.Combine(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref m_pdfPageLayoutingEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
            remove
            {
                PdfPageLayoutingDelegate oldEventHandler;
                PdfPageLayoutingDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageLayoutingEventHandler;
                    newEventHandler = (PdfPageLayoutingDelegate)System.Delegate.Remove(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref m_pdfPageLayoutingEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
        }

        /// <summary>
        /// Event raised by HTML to PDF rendering when a page was drawn layouted in the PDF document
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent
        {
            add
            {
                PdfPageLayoutingEndedDelegate oldEventHandler;
                PdfPageLayoutingEndedDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageLayoutingEndedEventHandler;
                    newEventHandler = (PdfPageLayoutingEndedDelegate)System.Delegate.Combine(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref m_pdfPageLayoutingEndedEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
            remove
            {
                PdfPageLayoutingEndedDelegate oldEventHandler;
                PdfPageLayoutingEndedDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_pdfPageLayoutingEndedEventHandler;
                    newEventHandler = (PdfPageLayoutingEndedDelegate)System.Delegate.Remove(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref m_pdfPageLayoutingEndedEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
        }

        /// <summary>
        /// Event that is raised when the HTML was loaded and rendered, before it is laid out in the PDF document
        /// </summary>
        public event HtmlLoadedDelegate HtmlLoadedEvent
        {
            add
            {
                HtmlLoadedDelegate oldEventHandler;
                HtmlLoadedDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_htmlLoadedEventHandler;
                    newEventHandler = (HtmlLoadedDelegate)System.Delegate.Combine(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<HtmlLoadedDelegate>(ref m_htmlLoadedEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
            remove
            {
                HtmlLoadedDelegate oldEventHandler;
                HtmlLoadedDelegate newEventHandler;
                do
                {
                    oldEventHandler = m_htmlLoadedEventHandler;
                    newEventHandler = (HtmlLoadedDelegate)System.Delegate.Remove(oldEventHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<HtmlLoadedDelegate>(ref m_htmlLoadedEventHandler, newEventHandler, oldEventHandler) != oldEventHandler);
            }
        }

    #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the URL of the HTML to be converted
        /// </summary>
        public string UrlToConvert
        {
            get { return (m_isUrl) ? m_url : null; }
            set 
            { 
                m_url = value;
                m_isUrl = true;
            }
        }

        /// <summary>
        /// Gets or sets the HTML to be converted
        /// </summary>
        public virtual string HtmlToConvert
        {
            get { return (m_isUrl) ? null : m_html; }
            set 
            { 
                m_html = value;
                m_isUrl = false;
            }
        }

        /// <summary>
        /// Gets or sets the Base URL of the HTML to be converted
        /// </summary>
        public string BaseUrl
        {
            get { return m_baseUrl; }
            set { m_baseUrl = value; }
        }

        /// <summary>
        /// Gets or sets the X location of the fitting rectangle's left top corner where the HTML capture will be drawn in the PDF page. Default value is 0
        /// </summary>
        public float DestX
        {
            get { return m_destX; }
            set { m_destX = value; }
        }

        /// <summary>
        /// Gets or sets the Y location of the fitting rectangle's left top corner where the HTML capture will be drawn in the PDF page. Default value is 0
        /// </summary>
        public float DestY
        {
            get { return m_destY; }
            set { m_destY = value; }
        }

        /// <summary>
        /// Gets or sets the width of the fitting rectangle where the HTML capture will be drawn in the PDF page. When it is not set, the available width in the PDF page is used
        /// </summary>
        public float DestWidth
        {
            get { return m_destWidth; }
            set { m_destWidth = value; }
        }

        /// <summary>
        /// Gets or sets the height of the fitting rectangle where the HTML capture will be drawn in the PDF page. When it is not set, the available height in the PDF page is used
        /// </summary>
        public float DestHeight
        {
            get { return m_destHeight; }
            set { m_destHeight = value; }
        }

        /// <summary>
        /// Gets or sets the top padding in user units for each page of HTML content. Use this property to add more 
        /// space between the document text and the automatically drawn dates and page numbers in headers and footers
        /// </summary>
        public float TopPadding
        {
            get { return m_topPadding; }
            set { m_topPadding = value; }
        }

        /// <summary>
        /// Gets or sets the bottom padding in user units for each page of HTML content. Use this property to add more 
        /// space between the document text and the automatically drawn dates and page numbers in headers and footers
        /// </summary>
        public float BottomPadding
        {
            get { return m_bottomPadding; }
            set { m_bottomPadding = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cropping will be used to create pages when the captured HTML height is to big to fit in a page
        /// Default value is false
        /// </summary>
        public bool Cropping
        {
            get { return m_cropping; }
            set { m_cropping = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether font embedding in the final PDF document is allowed. Default value is true
        /// </summary>
        public bool FontEmbedding
        {
            get 
            { 
                return m_fontEmbedding; 
            }
            set 
            {
                m_fontEmbedding = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ISO standard rendering will be used. Default value is true
        /// </summary>
        public bool StrictIsoRendering
        {
            get 
            { 
               return m_strictIsoRendering; 
            }
            set 
            { 
                m_strictIsoRendering = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether images quality will be higher in resulting PDF document with the risk of increasing the PDF document size. Default value is true
        /// </summary>
        public bool HighResolutionGraphics
        {
            get 
            {
                return m_highResolutionGraphics;
            }
            set 
            { 
                m_highResolutionGraphics = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether images with transparency will be drawn as they are in the PDF document. Default value is true
        /// </summary>
        public bool RenderImagesWithTransparency
        {
            get 
            {
                return m_renderImagesWithTransparency;
            }
            set
            {
                m_renderImagesWithTransparency = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether images are scaled to fit into PDF objects. Default value is false
        /// </summary>
        public bool ScaleImages
        {
            get 
            { 
                return m_scaleImages;
            }
            set 
            { 
                m_scaleImages = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether masked images are displayed in the PDF document. Default value is false
        /// </summary>
        public bool DisplayMaskedImages
        {
            get
            {
                return m_displayMaskedImages;
            }
            set
            {
                m_displayMaskedImages = value;
            }
        }

        /// <summary>
        /// Determines whether the table element head rows content will be repeated on each page
        /// </summary>
        public bool RepeatTheadAllowed
        {
            get
            {
                return m_repeatTheadAllowed;
            }
            set
            {
                m_repeatTheadAllowed = value;
            }
        }

        /// <summary>
        /// Determines whether the table element foot rows content will be repeated on each page
        /// </summary>
        public bool RepeatTfootAllowed
        {
            get
            {
                return m_repeatTfootAllowed;
            }
            set
            {
                m_repeatTfootAllowed = value;
            }
        }

        /// <summary>
        /// Determines whether repeated table head rows are stacked on the pages. Default value is true
        /// </summary>
        public bool RepeatTheadStacked
        {
            get
            {
                return m_repeatTheadStacked;
            }
            set
            {
                m_repeatTheadStacked = value;
            }
        }

        /// <summary>
        /// Determines whether repeated table foot rows are stacked on the pages. Default value is true
        /// </summary>
        public bool RepeatTfootStacked
        {
            get
            {
                return m_repeatTfootStacked;
            }
            set
            {
                m_repeatTfootStacked = value;
            }
        }

        /// <summary>
        /// Gets or sets the hidden HTML elements list used at PDF conversion
        /// </summary>
        public string[] HiddenHtmlElements
        {
            get
            {
                return m_hiddenHtmlElements;
            }
            set
            {
                m_hiddenHtmlElements = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether postscript fonts are rendered. Default value is true
        /// </summary>
        public bool RenderPostScriptFonts
        {
            get
            {
                return m_renderPostScriptFonts;
            }
            set
            {
                m_renderPostScriptFonts = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the HTML content takes part in the document table of contents. Default value is true
        /// </summary>
        public bool EnableTableOfContents
        {
            get
            {
                return m_enableTableOfContents;
            }
            set
            {
                m_enableTableOfContents = value;
            }
        }

        /// <summary>
        /// Gets the AutoPdfForm object that controls the automatic define of PDF Form Controls based on existing HTML form controls
        /// </summary>
        public AutoPdfForm AutoPdfForm { get { return m_autoPdfForm; } }

    #endregion

        #region Internal Methods

        /// <summary>
        /// Lays out a PdfCanvas object 
        /// </summary>
        /// <param name="objectsContainer">The PdfCanvas instance to be layouted</param>
        /// <returns>Information about the properties of the HTML page in PDF layout</returns>
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            conversionInfo = null;

            if (m_isUrl && m_url == null)
                throw new DradaVexPdfException("HTML to PDF conversion failed because a NULL Url was specified.");

            if (!m_isUrl && m_html == null)
                throw new DradaVexPdfException("HTML to PDF conversion failed because a NULL Html was specified.");

            int newPdfPageIndex = -1;
            RectangleF layoutRectangle = RectangleF.Empty;
            RectangleF[] destRectangles = null;

            // get the object container page if it is a page
            PdfPage pdfContainerPage = objectsContainer as PdfPage;

            ICanvasLayout canvasLayout = objectsContainer.Layout;

            IRenderContext renderContext = Graphics;
            renderContext.SetItems(new ItemCollection());
            renderContext.SetItemIndex(0);
            renderContext.SetBlocks(new BlockCollection());
            renderContext.SetLineInfo(new LineInfo());
            renderContext.SetLastPageIndex(-1);
            renderContext.SetLastRectangle(RectangleF.Empty);
            renderContext.SetColumns(new ColumnCollection());
            renderContext.SetRows(new RowCollection());
            ApplyGraphicsState(canvasLayout);
            renderContext.SetRenderingToPdf(true);

            // set properties for conversion
            renderContext.SetAllowImageCut(!ImageCutBlocked && !m_cropping);
            renderContext.SetDrawBackgrounds(true);
            renderContext.SetDrawingOptions(DrawingOptions.Default2);
            renderContext.SetDrawBorders(true);
            renderContext.SetAvoidImageBreak(!ImagesCutAllowed);
            renderContext.SetKeepTogether(false);
            renderContext.SetEmbedFonts(m_fontEmbedding);
            renderContext.SetConvertHttpLinks(ConvertHttpLinks);
            renderContext.SetLiveExcludedElements(LiveExcludedElements);
            renderContext.SetRetrieveExcludedElements(RetrieveExcludedElements);
            renderContext.SetConvertInternalLinks(ConvertInternalLinks);
            renderContext.SetHorizontalOffset(0f);
            renderContext.SetVerticalOffset(0f);
            renderContext.SetRenderText(true);
            renderContext.SetRenderImages(true);
            renderContext.SetJpegQuality(75);
            renderContext.SetImageScalePercent(100);
            renderContext.SetRenderLinks(true);
            renderContext.SetRenderForms(true);
            renderContext.SetRenderBookmarks(true);
            renderContext.SetTopPadding(TopPadding);
            renderContext.SetBottomPadding(BottomPadding);
            renderContext.SetExcludedElementsHandler(new ExcludedElementsHandler());
            renderContext.SetStyle(new ElementStyle());
            renderContext.GetStyle().EnableText = true;
            renderContext.GetStyle().EnableImages = true;
            renderContext.GetStyle().EnableBackgrounds = true;
            renderContext.GetStyle().ImageCutBlocked = ImageCutBlocked;
            renderContext.SetRepeatTheadStacked(RepeatTheadStacked);
            renderContext.SetRepeatTfootStacked(RepeatTfootStacked);

            // set browser properties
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
            htmlToImage.LivePdfForm = m_autoPdfForm.AutoCreatePdfForm;
            htmlToImage.IgnoreSslErrors = false;
            htmlToImage.LangsEnabled = false;
            htmlToImage.SetDepFilePath(depFilePath);
            htmlToImage.RunExtensions = RunExtensions;
            htmlToImage.ForceResourcesDownload = ForceResourcesDownload;
            htmlToImage.ProbeLayout = ProbeLayout;
            htmlToImage.FontEmbedding = FontEmbedding;
            htmlToImage.RunJavaScript = RunJavaScript;
            htmlToImage.Transform3DEnabled = Transform3DEnabled;
            htmlToImage.WebGLEnabled = WebGLEnabled;
            htmlToImage.AcceleratedCanvasEnabled = AcceleratedCanvasEnabled;
            htmlToImage.LocalStorageEnabled = LocalStorageEnabled;
            htmlToImage.LocalFilesLoadEnabled = LocalFilesLoadEnabled;
            htmlToImage.StopSlowScripts = StopSlowScripts;
            htmlToImage.Authentication.Username = Authentication.Username;
            htmlToImage.Authentication.Password = Authentication.Password;
            htmlToImage.Authentication.UseCurrentUserCredentials = Authentication.UseCurrentUserCredentials;
            htmlToImage.Impersonation.ImpersonateCurrentUser = Impersonation.ImpersonateCurrentUser;
            htmlToImage.Impersonation.Username = Impersonation.Username;
            htmlToImage.Impersonation.UserDomain = Impersonation.UserDomain;
            htmlToImage.Impersonation.Password = Impersonation.Password;
            htmlToImage.Impersonation.AutoLogon = Impersonation.AutoLogon;
            htmlToImage.Outlines = Outlines;
            if ((pdfContainerPage != null) && m_enableTableOfContents)
                htmlToImage.TableOfContents = pdfContainerPage.Document.TableOfContents;
            htmlToImage.SelectedHtmlElements = SelectedHtmlElements;
            htmlToImage.HiddenHtmlElements = HiddenHtmlElements;
            htmlToImage.StrictIsoRendering = StrictIsoRendering;
            htmlToImage.HighResolutionGraphics = HighResolutionGraphics;
            htmlToImage.RenderImagesWithTransparency = RenderImagesWithTransparency;
            htmlToImage.ScaleImages = ScaleImages;
            htmlToImage.RepeatTheadAllowed = RepeatTheadAllowed;
            htmlToImage.RepeatTfootAllowed = RepeatTfootAllowed;
            htmlToImage.Proxy.Protocol = Proxy.Protocol;
            htmlToImage.Proxy.Host = Proxy.Host;
            htmlToImage.Proxy.Port = Proxy.Port;
            htmlToImage.Proxy.Username = Proxy.Username;
            htmlToImage.Proxy.Password = Proxy.Password;
            htmlToImage.Proxy.ExcludedHosts = Proxy.ExcludedHosts;
            htmlToImage.ConvertedHtmlElementSelector = ConvertedHtmlElementSelector;
            htmlToImage.MediaType = MediaType;
            htmlToImage.RenderSvgFonts = RenderSvgFonts;
            htmlToImage.RenderWebFonts = RenderWebFonts;
            htmlToImage.Http2Enabled = Http2Enabled;
            htmlToImage.RenderPostScriptFonts = RenderPostScriptFonts;
            htmlToImage.LayoutWithHinting = LayoutWithHinting;
            htmlToImage.ImagesCutAllowed = ImagesCutAllowed;
            htmlToImage.BreakInsideAvoidHtmlElements = BreakInsideAvoidHtmlElements;
            htmlToImage.BreakBeforeHtmlElements = BreakBeforeHtmlElements;
            htmlToImage.BreakAfterHtmlElements = BreakAfterHtmlElements;
            htmlToImage.BrowserUserAgent = BrowserUserAgent;

            // transformed content cannot be cut between pages
            if (IsRotated || IsTranslated || IsScaled)
            {
                renderContext.SetAllowImageCut(false);
                renderContext.SetTransformed(true);
            }

            Image[] tileImages = null;
            Size[] tileImageSizes = null;
            PageImageTile[] pageTiles = null;
            Hashtable httpResponseHeaders = null;
            HtmlDocumentHeader htmlDocumentHeader = null;
            HtmlElementInfoCollection htmlElements = new HtmlElementInfoCollection();
            bool syncFailed = false;
            bool syncRequested = false;

            if (objectsContainer.ParentDocument.Settings.ConcurrentConversions == 0)
            {
                syncRequested = true;
                try
                {
                    HtmlToPdf.ConverterSync.WaitOne();
                }
                catch
                {
                    syncFailed = true;
                }
            }

            float pdfScaleFactor = 1.0f;

            try
            {
                LineInfo lineInfo = null;

                // convert the Url or the raw html with base url
                if (m_isUrl)
                    pageTiles = htmlToImage.RenderUrlPagesWithHeaders(m_url, out lineInfo, out httpResponseHeaders);
                else
                    pageTiles = htmlToImage.RenderHtmlPagesWithHeaders(m_html, m_baseUrl, m_baseUrl, out lineInfo, out httpResponseHeaders);

                renderContext.SetResponseHeaders(httpResponseHeaders);
                renderContext.SetAnchors(new Hashtable());

                tileImages = new Image[pageTiles.Length];
                tileImageSizes = new Size[pageTiles.Length];
                TileInfo[] tileInfos = new TileInfo[pageTiles.Length];

                // copy the tile images and the tile attributes
                for (int i = 0; i < tileImages.Length; i++)
                {
                    tileImages[i] = pageTiles[i].GetImage();
                    tileImageSizes[i] = new Size(pageTiles[i].GetWidth(), pageTiles[i].GetHeight());
                    tileInfos[i] = pageTiles[i].GetTileInfo();
                }

                renderContext.GetStyle().Tiles = tileInfos;
                renderContext.GetStyle().HighResolutionGraphics = HighResolutionGraphics;
                renderContext.GetStyle().DisplayMaskedImages = DisplayMaskedImages;
                renderContext.GetStyle().HierarchicalOutlines = Outlines.HierarchicalOutlines;
                renderContext.GetStyle().ForceNewPdfPages = ForceNewPdfPages;

                htmlDocumentHeader = new HtmlDocumentHeader();
                if (lineInfo != null)
                {
                    htmlDocumentHeader.Title = lineInfo.GetTitle();
                    htmlDocumentHeader.Keywords = lineInfo.GetKeywords();
                    htmlDocumentHeader.Description = lineInfo.GetDescription();
                    htmlDocumentHeader.Subject = lineInfo.GetSubject();
                    htmlDocumentHeader.Author = lineInfo.GetAuthor();
                }

                renderContext.SetLineInfo(lineInfo);

                float availableWidth = m_destWidth;
                float availableHeight = m_destHeight;
                bool autoHeight = false;

                if (availableWidth <= 0)
                {
                    availableWidth = objectsContainer.DrawableRectangle.Width - m_destX;
                    if (availableWidth <= 0)
                        availableWidth = 1f;
                }

                if (FitDestHeight && m_destHeight <= 0)
                {
                    availableHeight = objectsContainer.DrawableRectangle.Height - m_destY - BottomPadding;
                    autoHeight = true;
                    if (availableHeight <= 0)
                        availableHeight = 0f;
                }

                if (tileImages == null || tileImages.Length == 0)
                {
                    if (m_isUrl)
                        throw new DradaVexPdfException("HTML to PDF conversion failed because no content was rendered from the Url.");
                    else
                        throw new DradaVexPdfException("HTML to PDF conversion failed because no content was rendered from the Html.");
                }

                Size firstTileSize = tileImageSizes[0];
                PointF destLocation = new PointF(m_destX, m_destY);
                SizeF destSize = SizeF.Empty;

                float totalWidthPx = firstTileSize.Width;
                float totalHeightPx = 0f;
                for (int i = 0; i < tileImages.Length; i++)
                    totalHeightPx += tileImageSizes[i].Height;

                float totalHeight = canvasLayout.ConvertUnits(totalHeightPx, LayoutConstants.Pixel, canvasLayout.GetUnit());
                float totalWidth = canvasLayout.ConvertUnits(totalWidthPx, LayoutConstants.Pixel, canvasLayout.GetUnit());

                if (m_htmlLoadedEventHandler != null)
                {
                    HtmlLoadedParams htmlLoadedParams = new HtmlLoadedParams((int)(totalWidthPx + 0.5), (int)(totalHeightPx + 0.5), totalWidth, totalHeight);
                    m_htmlLoadedEventHandler(htmlLoadedParams);
                }

                float firstTileWidth = canvasLayout.ConvertUnits(firstTileSize.Width, LayoutConstants.Pixel, canvasLayout.GetUnit());
                destSize = new SizeF(totalWidth, totalHeight);

                // calculate the destination size
                if (availableHeight > 0 && FitDestWidth && FitDestHeight)
                {
                    renderContext.SetExplicitHeight(!autoHeight);

                    if (totalWidth > availableWidth || totalHeight > availableHeight)
                    {
                        if (totalWidth > availableWidth && totalHeight > availableHeight)
                        {
                            float heightRatio = (totalHeight + 1f) / availableHeight;
                            float widthRatio = totalWidth / availableWidth;
                            float ratio = Math.Max(heightRatio, widthRatio);
                            destSize = new SizeF(totalWidth / ratio, totalHeight / ratio);
                        }
                        else if (totalWidth > availableWidth)
                        {
                            float ratio = totalWidth / availableWidth;
                            destSize = new SizeF(totalWidth / ratio, totalHeight / ratio);
                        }
                        else
                        {
                            float ratio = (totalHeight + 1f) / availableHeight;
                            destSize = new SizeF(totalWidth / ratio, totalHeight / ratio);
                        }
                    }
                    else if (ForceFitDestWidth)
                    {
                        float heightRatio = availableHeight / totalHeight;
                        float widthRatio = availableWidth / (totalWidth + 1f);
                        float ratio = Math.Min(heightRatio, widthRatio);
                        destSize = new SizeF(totalWidth * ratio, totalHeight * ratio);
                    }
                }
                else if (availableHeight > 0 && FitDestHeight)
                {
                    renderContext.SetExplicitHeight(!autoHeight);

                    if (totalHeight > availableHeight)
                    {
                        float ratio = (totalHeight + 1f) / availableHeight;
                        destSize = new SizeF(totalWidth / ratio, totalHeight / ratio);
                    }
                }
                else if (FitDestWidth)
                {
                    if (firstTileWidth > availableWidth)
                    {
                        float destWidth = availableWidth;
                        float destHeight = (float)firstTileSize.Height / (float)firstTileSize.Width * destWidth;
                        destSize = new SizeF(destWidth, destHeight);
                    }
                    else if (ForceFitDestWidth && firstTileWidth < availableWidth)
                    {
                        float destWidth = availableWidth;
                        float destHeight = (float)firstTileSize.Height / (float)firstTileSize.Width * destWidth;
                        destSize = new SizeF(destWidth, destHeight);
                    }
                }

                float maxWidth = Math.Min(destSize.Width, availableWidth);
                float maxHeight = (availableHeight > 0) ? availableHeight : -1f;

                if (totalWidth > 0)
                    pdfScaleFactor = destSize.Width / totalWidth;

                PageEventRelay pageEventRelay = new PageEventRelay(this, objectsContainer.ParentDocument, pageTiles);

                if (pdfContainerPage != null)
                {
                    renderContext.GetEvents().Add(new HeaderFooterHandler(pageEventRelay.RaisePageCreating));
                    renderContext.GetEvents().Add(new BookmarkHandler(pageEventRelay.RaisePageLayouting));
                    renderContext.GetEvents().Add(new AnnotationHandler(pageEventRelay.RaisePageLayoutingEnded));
                    renderContext.GetEvents().Add(new FormFieldHandler(pageEventRelay.ReleaseImage));
                }

                try
                {
                    canvasLayout.LayoutTiles(destLocation, tileImages, tileImageSizes, destSize.Width, maxHeight, maxWidth,
                        renderContext, ClipRectangle, out newPdfPageIndex, out layoutRectangle, out destRectangles);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format("Failed HTML to PDF conversion"));
                }
                finally
                {
                    if (pdfContainerPage != null)
                    {
                        renderContext.GetEvents().Remove(new HeaderFooterHandler(pageEventRelay.RaisePageCreating));
                        renderContext.GetEvents().Remove(new BookmarkHandler(pageEventRelay.RaisePageLayouting));
                        renderContext.GetEvents().Remove(new AnnotationHandler(pageEventRelay.RaisePageLayoutingEnded));
                        renderContext.GetEvents().Remove(new FormFieldHandler(pageEventRelay.ReleaseImage));
                    }
                }
            }
            finally
            {
                try
                {
                    if (pageTiles != null)
                    {
                        for (int i = 0; i < pageTiles.Length; i++)
                        {
                            if (pageTiles[i] != null)
                            {
                                pageTiles[i].Dispose();
                                pageTiles[i] = null;
                            }
                        }
                    }
                }
                finally
                {
                    if (syncRequested && !syncFailed)
                    {
                        try
                        {
                            HtmlToPdf.ConverterSync.Release();
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // import the form fields and collect the HTML elements positions
            LineInfo resultLineInfo = renderContext.GetLineInfo();
            if (resultLineInfo != null)
            {
                if (pdfContainerPage != null)
                {
                    FormFieldImporter.ImportFormFields(objectsContainer.ParentDocument, resultLineInfo, AutoPdfForm, pdfScaleFactor);

                    if (m_enableTableOfContents)
                        pdfContainerPage.Document.HtmlLineInfos.Add(resultLineInfo);
                }

                if (resultLineInfo.GetElementRegions() != null)
                {
                    for (int e = 0; e < resultLineInfo.GetElementRegions().Count; e++)
                    {
                        ElementRegionData regionData = (ElementRegionData)resultLineInfo.GetElementRegions().GetByIndex(e);
                        if (regionData.GetPageIndexes().Count == 0)
                            continue;

                        PdfPageRegion[] elementRegions = new PdfPageRegion[regionData.GetPageIndexes().Count];
                        for (int r = 0; r < regionData.GetPageIndexes().Count; r++)
                        {
                            int regionPageIndex = (int)regionData.GetPageIndexes()[r];
                            elementRegions[r] = new PdfPageRegion(regionPageIndex,
                                objectsContainer is PdfPage && regionPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null,
                                (RectangleF)regionData.GetRectangles()[r]);
                        }

                        HtmlElementInfo htmlElementInfo = new HtmlElementInfo(regionData.GetId(), regionData.GetTagName(), elementRegions,
                            regionData.GetLevel(), regionData.GetText(), regionData.GetHtmlCode(), regionData.GetCssClassName(),
                            regionData.GetTitle(), regionData.GetAttributes());
                        htmlElements.AddElement(htmlElementInfo);
                    }
                }
            }

            // create the regions where the HTML was laid out
            bool isPdfPageContainer = pdfContainerPage != null;
            int startPageIndex = isPdfPageContainer ? pdfContainerPage.Index : -1;
            PdfPageRegion[] pageRegions = new PdfPageRegion[destRectangles.Length];
            for (int k = 0; k < destRectangles.Length; k++)
            {
                int regionPageIndex = isPdfPageContainer ? startPageIndex + k : -1;
                PdfPage regionPage = (objectsContainer is PdfPage && regionPageIndex >= 0) ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null;
                pageRegions[k] = new PdfPageRegion(regionPageIndex, regionPage, destRectangles[k]);
            }

            conversionInfo = new HtmlConversionInfo(htmlDocumentHeader, htmlElements, pageRegions);

            return new PdfLayoutInfo(newPdfPageIndex,
                objectsContainer is PdfPage && newPdfPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[newPdfPageIndex] : null,
                layoutRectangle);
        }
        #endregion

        /// <summary>
        /// Forwards the layout notifications to the events of the owner object
        /// </summary>
        private class PageEventRelay
        {
            private PdfDocument document;
            private PdfHtml owner;
            private PageImageTile[] tiles;

            public PageEventRelay(PdfHtml owner, PdfDocument document, PageImageTile[] tiles)
            {
                this.owner = owner;
                this.document = document;
                this.tiles = tiles;
            }

            public void RaisePageLayouting(ItemSlot itemSlot)
            {
                if (owner.m_pdfPageLayoutingEventHandler == null)
                    return;

                PdfPage pdfPage = (itemSlot.GetPageIndex() >= 0) ? document.Pages[itemSlot.GetPageIndex()] : null;
                PdfPageLayoutingParams layoutingParams = new PdfPageLayoutingParams(pdfPage, itemSlot.GetPageIndex(), itemSlot.GetBounds(), itemSlot.GetPageSize());
                owner.m_pdfPageLayoutingEventHandler(layoutingParams);
            }

            public void RaisePageLayoutingEnded(ItemLayoutRecord layoutRecord)
            {
                if (owner.m_pdfPageLayoutingEndedEventHandler == null)
                    return;

                PdfPage pdfPage = (layoutRecord.GetPageIndex() >= 0) ? document.Pages[layoutRecord.GetPageIndex()] : null;
                PdfPageLayoutingEndedParams layoutingEndedParams = new PdfPageLayoutingEndedParams(pdfPage, layoutRecord.GetPageIndex(), layoutRecord.GetBounds(), layoutRecord.GetPageSize());
                owner.m_pdfPageLayoutingEndedEventHandler(layoutingEndedParams);
            }

            public void RaisePageCreating(CursorSnapshot cursorSnapshot)
            {
                if (owner.m_pdfPageCreatingEventHandler == null)
                    return;

                PdfPage pdfPage = (cursorSnapshot.GetPageIndex() >= 0) ? document.Pages[cursorSnapshot.GetPageIndex()] : null;
                PdfPageCreatingParams pdfPageCreatingParams = new PdfPageCreatingParams(pdfPage, cursorSnapshot.GetPageIndex(), cursorSnapshot.GetPageSize());
                owner.m_pdfPageCreatingEventHandler(pdfPageCreatingParams);
                cursorSnapshot.SetCancel(pdfPageCreatingParams.CancelConversion);
            }

            public void ReleaseImage(ItemIndex itemIndex)
            {
                int index = itemIndex.GetIndex();

                if (tiles == null || index >= tiles.Length || tiles[index] == null)
                    return;

                tiles[index].Dispose();
                tiles[index] = null;
            }
        }
    }
}
