namespace DradaVexPdf
{
    using LanriVia;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>Html object that is converted in the beginning of the PDF document into a sequence of PDF pages</summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfHtml : HtmlObjectBase
    {
        private bool scaleImages;
        private bool displayMaskedImages;
        private float destX;
        private float destY;
        private float topPadding;
        private float bottomPadding;
        private string urlToConvert;
        private string htmlToConvert;
        private string baseUrl;
        private string[] hiddenHtmlElements;
        internal bool skipPageBreaks;
        private bool cropping;
        private PdfPageCreatingDelegate pageCreatingEvent;
        private PdfPageLayoutingDelegate pageLayoutingEvent;
        private PdfPageLayoutingEndedDelegate pageLayoutingEndedEvent;
        private HtmlLoadedDelegate htmlLoadedEvent;
        private bool embedFonts = true;
        private bool strictIsoRendering = true;
        private bool highResolutionGraphics = true;
        private bool renderImagesWithTransparency = true;
        private bool repeatTheadAllowed = true;
        private bool repeatTfootAllowed = true;
        private bool repeatTheadStacked = true;
        private bool repeatTfootStacked = true;
        private float destWidth = -1f;
        private float destHeight = -1f;
        private bool isUrl = true;
        private bool renderPostscriptFonts = true;
        private bool enableTableOfContents = true;
        private AutoPdfForm autoPdfForm = new AutoPdfForm();

        /// <summary>Event triggered when a new PDF page is ready to be added to the PDF document; the event can be used to obtain
        /// details for the newly created page and also cancel the PDF conversion if the desired number of pages has been reached</summary>
        public event PdfPageCreatingDelegate PageCreatingEvent
        {
            add {
                PdfPageCreatingDelegate Source = this.pageCreatingEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref this.pageCreatingEvent, Source + value, Source);
                }
                while (Destination != Source);
            }
            remove {
                PdfPageCreatingDelegate Source = this.pageCreatingEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref this.pageCreatingEvent, Source - value, Source);
                }
                while (Destination != Source);
            }
        }
        /// <summary>Event triggered when a new PDF page is ready to start layouting for the PDF document; the event can be used to obtain
        /// details for the current page</summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent
        {
            add {
                PdfPageLayoutingDelegate Source = this.pageLayoutingEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref this.pageLayoutingEvent, Source + value, Source);
                }
                while (Destination != Source);
            }
            remove {
                PdfPageLayoutingDelegate Source = this.pageLayoutingEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref this.pageLayoutingEvent, Source - value, Source);
                }
                while (Destination != Source);
            }
        }
        /// <summary>Event triggered when the layout of a PDF page has ended</summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent
        {
            add {
                PdfPageLayoutingEndedDelegate Source = this.pageLayoutingEndedEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref this.pageLayoutingEndedEvent, Source + value, Source);
                }
                while (Destination != Source);
            }
            remove {
                PdfPageLayoutingEndedDelegate Source = this.pageLayoutingEndedEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref this.pageLayoutingEndedEvent, Source - value, Source);
                }
                while (Destination != Source);
            }
        }
        /// <summary>Event called when HTML has loaded and provides the rendered width and height in pixels and the content width and height</summary>
        public event HtmlLoadedDelegate HtmlLoadedEvent
        {
            add {
                HtmlLoadedDelegate Source = this.htmlLoadedEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<HtmlLoadedDelegate>(ref this.htmlLoadedEvent, Source + value, Source);
                }
                while (Destination != Source);
            }
            remove {
                HtmlLoadedDelegate Source = this.htmlLoadedEvent, Destination = Source;
                do {
                    Source = Destination;
                    Destination = Interlocked.CompareExchange<HtmlLoadedDelegate>(ref this.htmlLoadedEvent, Source - value, Source);
                }
                while (Destination != Source);
            }
        }

        /// <summary>Creates a new instance of the PdfHtml</summary>
        /// <remarks>The top left corner of the HTML area is the top left corner of the page's content area;
        /// if there are no margins settings the top left corner of the HTML area is the top left corner of the PDF page</remarks>
        public PdfHtml()
        {
            this.destX = 0f;
            this.destY = 0f;
            this.destWidth = -1f;
            this.destHeight = -1f;
            this.htmlToConvert = string.Empty;
            this.baseUrl = null;
            this.isUrl = false;
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a webpage given by an URL into the PDF document</summary>
        /// <param name="url">webpage location URL</param>
        /// <remarks>The top left corner of the HTML area is the top left corner of the page's content area;
        /// if there are no margins settings the top left corner of the HTML area is the top left corner of the PDF page</remarks>
        public PdfHtml(string url) : this(0f, 0f, -1f, -1f, url)
        {
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a webpage given by an URL into the PDF document; sets
        /// also the coordinates of the top left corner of the destination rectangle</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="url">webpage location URL</param>
        public PdfHtml(float destX, float destY, string url) : this(destX, destY, -1f, -1f, url)
        {
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a webpage given by an URL into the PDF document; sets
        /// also the coordinates of the top left corner of the destination rectangle and its width</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destWidth">The width of the destination rectangle; if it is zero or negative the available width of the page is used</param>
        /// <param name="url">webpage location URL</param>
        public PdfHtml(float destX, float destY, float destWidth, string url) : this(destX, destY, destWidth, -1f, url)
        {
        }
        
        /// <summary>Creates a new instance of the PdfHtml to convert a webpage given by an URL into the PDF document; sets
        /// also the coordinates of the top left corner of the destination rectangle and its width and height</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destWidth">The width of the destination rectangle; if it is zero or negative the available width of the page is used</param>
        /// <param name="destHeight">The height of the destination rectangle; if it is zero or negative the remaining height of the page may be used</param>
        /// <param name="url">webpage location URL</param>
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string url)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.urlToConvert = url;
            this.isUrl = true;
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a html string into the PDF document using the given base URL</summary>
        /// <param name="html">Html string to convert</param>
        /// <param name="baseUrl">Base URL used to resolve the relative URLs in the html string</param>
        /// <remarks>The top left corner of the HTML area is the top left corner of the page's content area;
        /// if there are no margins settings the top left corner of the HTML area is the top left corner of the PDF page</remarks>
        public PdfHtml(string html, string baseUrl) : this(0f, 0f, -1f, -1f, html, baseUrl)
        {
        }
        
        /// <summary>Creates a new instance of the PdfHtml to convert a html string into the PDF document using the given base URL; sets
        /// also the coordinates of the top left corner of the destination rectangle</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="html">Html string to convert</param>
        /// <param name="baseUrl">Base URL used to resolve the relative URLs in the html string</param>
        public PdfHtml(float destX, float destY, string html, string baseUrl) : this(destX, destY, -1f, -1f, html, baseUrl)
        {
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a html string into the PDF document using the given base URL; sets
        /// also the coordinates of the top left corner of the destination rectangle and its width</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destWidth">The width of the destination rectangle; if it is zero or negative the available width of the page is used</param>
        /// <param name="html">Html string to convert</param>
        /// <param name="baseUrl">Base URL used to resolve the relative URLs in the html string</param>
        public PdfHtml(float destX, float destY, float destWidth, string html, string baseUrl) : this(destX, destY, destWidth, -1f, html, baseUrl)
        {
        }

        /// <summary>Creates a new instance of the PdfHtml to convert a html string into the PDF document using the given base URL; sets
        /// also the coordinates of the top left corner of the destination rectangle and its width and height</summary>
        /// <param name="destX">The x coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destY">The y coordinate of the top left corner of the destination rectangle inside the PDF page; this coordinate
        /// is relative to the top left corner of the page's content area (relative to the PDF page if there is no margin settings)</param>
        /// <param name="destWidth">The width of the destination rectangle; if it is zero or negative the available width of the page is used</param>
        /// <param name="destHeight">The height of the destination rectangle; if it is zero or negative the remaining height of the page may be used</param>
        /// <param name="html">Html string to convert</param>
        /// <param name="baseUrl">Base URL used to resolve the relative URLs in the html string</param>
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.htmlToConvert = html;
            this.baseUrl = baseUrl;
            this.isUrl = false;
        }

        /// <summary>URL for the HTML webpage to convert into PDF document</summary>
        public string UrlToConvert
        {
            get {
                if (this.isUrl)
                {
                    return this.urlToConvert;
                }
                return null;
            }
            set {
                this.urlToConvert = value;
                this.isUrl = true;
            }
        }

        /// <summary>Html string to convert into PDF document</summary>
        public virtual string HtmlToConvert
        {
            get {
                if (this.isUrl)
                {
                    return null;
                }
                return this.htmlToConvert;
            }
            set {
                this.htmlToConvert = value;
                this.isUrl = false;
            }
        }

        /// <summary>Base URL of the HTML webpage to use when supplying the HTML directly instead of an URL</summary>
        public string BaseUrl
        {
            get {
                return this.baseUrl;
            }
            set {
                this.baseUrl = value;
            }
        }

        /// <summary>An x-coordinate of the top left corner of the destination rectangle inside the PDF page</summary>
        public float DestX
        {
            get {
                return this.destX;
            }
            set {
                this.destX = value;
            }
        }

        /// <summary>An y-coordinate of the top left corner of the destination rectangle inside the PDF page</summary>
        public float DestY
        {
            get {
                return this.destY;
            }
            set {
                this.destY = value;
            }
        }

        /// <summary>Width of the destination rectangle</summary>
        /// <remarks>
        /// <para>If it is zero or negative then the available width of the page's content area is used.</para>
        /// </remarks>
        public float DestWidth
        {
            get {
                return this.destWidth;
            }
            set {
                this.destWidth = value;
            }
        }

        /// <summary>Height of the destination rectangle</summary>
        /// <remarks>
        /// <para>If it is zero or negative and the content must fit the destination height then the remaining height of the 
        /// page's content area is used.</para>
        /// </remarks>
        public float DestHeight
        {
            get {
                return this.destHeight;
            }
            set {
                this.destHeight = value;
            }
        }

        /// <summary>Gets or sets the top padding added to content</summary>
        public float TopPadding
        {
            get {
                return this.topPadding;
            }
            set {
                this.topPadding = value;
            }
        }

        /// <summary>Gets or sets the bottom padding added to content</summary>
        public float BottomPadding
        {
            get {
                return this.bottomPadding;
            }
            set {
                this.bottomPadding = value;
            }
        }

        /// <summary>Gets or sets if the PDF document is cropped to the area covered by content.</summary>
        public bool Cropping
        {
            get {
                return this.cropping;
            }
            set {
                this.cropping = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether fonts are embedded in the PDF document.</summary>
        public bool FontEmbedding
        {
            get {
                return this.embedFonts;
            }
            set {
                this.embedFonts = value;
            }
        }

        /// <summary>
        ///  Gets or sets the flag specifing if strict rendering is used
        /// </summary>
        public bool StrictIsoRendering
        {
            get {
                return this.strictIsoRendering;
            }
            set {
                this.strictIsoRendering = value;
            }
        }

        /// <summary>Gets or sets if high resolution images are rendered</summary>
        public bool HighResolutionGraphics
        {
            get {
                return this.highResolutionGraphics;
            }
            set {
                this.highResolutionGraphics = value;
            }
        }

        /// <summary>Gets or sets if the images with transparency or translucency are rendered</summary>
        public bool RenderImagesWithTransparency
        {
            get {
                return this.renderImagesWithTransparency;
            }
            set {
                this.renderImagesWithTransparency = value;
            }
        }

        /// <summary>Gets or sets if the images whose width and/or height is smaller than the real size of the image must be stretched to fit the
        /// rendering area</summary>
        public bool ScaleImages
        {
            get {
                return this.scaleImages;
            }
            set {
                this.scaleImages = value;
            }
        }

        /// <summary>Gets or sets if masked images are rendered in the PDF document</summary>
        public bool DisplayMaskedImages
        {
            get {
                return this.displayMaskedImages;
            }
            set {
                this.displayMaskedImages = value;
            }
        }

        /// <summary>Gets or sets if the thead allowed to repeat across pages</summary>
        public bool RepeatTheadAllowed
        {
            get {
                return this.repeatTheadAllowed;
            }
            set {
                this.repeatTheadAllowed = value;
            }
        }

        /// <summary>Gets or sets if the tfoot allowed to repeat across pages</summary>
        public bool RepeatTfootAllowed
        {
            get {
                return this.repeatTfootAllowed;
            }
            set {
                this.repeatTfootAllowed = value;
            }
        }

        /// <summary>Gets or sets if the thead allowed to repeat stacked</summary>
        public bool RepeatTheadStacked
        {
            get {
                return this.repeatTheadStacked;
            }
            set {
                this.repeatTheadStacked = value;
            }
        }

        /// <summary>Gets or sets if the tfoot allowed to repeat stacked</summary>
        public bool RepeatTfootStacked
        {
            get {
                return this.repeatTfootStacked;
            }
            set {
                this.repeatTfootStacked = value;
            }
        }

        /// <summary>Gets or sets the HTML elements hidden in PDF document</summary>
        public string[] HiddenHtmlElements
        {
            get {
                return this.hiddenHtmlElements;
            }
            set {
                this.hiddenHtmlElements = value;
            }
        }

        /// <summary>Gets or sets if PostScript fonts are rendered in the PDF document</summary>
        public bool RenderPostScriptFonts
        {
            get {
                return this.renderPostscriptFonts;
            }
            set {
                this.renderPostscriptFonts = value;
            }
        }

        /// <summary>Gets or sets if a table of contents is created in the PDF document.</summary>
        public bool EnableTableOfContents
        {
            get {
                return this.enableTableOfContents;
            }
            set {
                this.enableTableOfContents = value;
            }
        }

        /// <summary>Gets the utility object used to add interactive form fields to the PDF document</summary>
        public AutoPdfForm AutoPdfForm
        {
            get {
                return this.autoPdfForm;
            }
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            this.conversionInfo = null;
            if (this.isUrl && this.urlToConvert == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            if (!this.isUrl && this.htmlToConvert == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            int lastPageIndex = -1;
            RectangleF lastPageRectangle = RectangleF.Empty;
            RectangleF[] pageRectangles = null;
            PdfPage pdfPage = objectsContainer as PdfPage;
            BezierDrawer engine = objectsContainer.Engine;
            RenderContext context = this.renderContext;
            context.SetShapes(new ShapeCollection());
            context.SetStartIndex(0);
            context.SetColumns(new ColumnGroup());
            context.SetHtmlSection(new HtmlSection());
            context.SetLastPageIndex(-1);
            context.SetLastPageBounds(RectangleF.Empty);
            context.SetRows(new RowGroup());
            context.SetSections(new SectionGroup());
            this.ApplyEngineSettings(engine);
            context.SetActive(true);

            context.SetPaginate(!this.skipPageBreaks && !this.cropping);
            context.SetRenderImages(true);
            context.SetDrawFlags(DrawFlags.Normal);
            context.SetRenderText(true);
            context.SetAvoidImageCut(!this.ImagesCutAllowed);
            context.SetInvertImages(false);
            context.SetEmbedFonts(this.embedFonts);
            context.SetConvertHttpLinks(this.ConvertHttpLinks);
            context.SetLiveExcludedElements(this.LiveExcludedElements);
            context.SetRetrieveExcludedElements(this.RetrieveExcludedElements);
            context.SetConvertInternalLinks(this.ConvertInternalLinks);
            context.SetMinCroppingWidth(0f);
            context.SetMinCroppingHeight(0f);
            context.SetShowPageNumbers(true);
            context.SetDrawBackground(true);
            context.SetPageNumberOpacity(75);
            context.SetMaxSplitRecursionDepth(100);
            context.SetShowHeader(true);
            context.SetShowFooter(true);
            context.SetEnableErrorCorrection(true);
            context.SetTopPadding(this.TopPadding);
            context.SetBottomPadding(this.BottomPadding);
            context.SetPaintHandler(new PaintHandler());
            context.SetPathReader(new PathReader());
            context.GetPathReader().Visible = true;
            context.GetPathReader().IsFilled = true;
            context.GetPathReader().IsSmooth = true;
            context.GetPathReader().Stroked = this.skipPageBreaks;
            context.SetRepeatTheadStacked(this.RepeatTheadStacked);
            context.SetRepeatTfootStacked(this.RepeatTfootStacked);

            HtmlToImage htmlToImage = new HtmlToImage();
            htmlToImage.BrowserWidth = this.BrowserWidth;
            htmlToImage.BrowserHeight = this.BrowserHeight;
            htmlToImage.BrowserZoom = this.BrowserZoom;
            htmlToImage.DefaultCharset = this.DefaultCharset;
            htmlToImage.TrimToBrowserWidth = this.TrimToBrowserWidth;
            htmlToImage.MaxBrowserHeight = this.MaxBrowserHeight;
            htmlToImage.MinBrowserHeight = this.MinBrowserHeight;
            htmlToImage.StartBrowserHeight = this.StartBrowserHeight;
            htmlToImage.MaxImageTileHeight = this.MaxImageTileHeight;
            htmlToImage.WaitBeforeConvert = this.WaitBeforeConvert;
            htmlToImage.ManualTriggerWaitBeforeConvert = this.ManualTriggerWaitBeforeConvert;
            htmlToImage.TriggerMode = this.TriggerMode;
            htmlToImage.HtmlLoadedTimeout = this.HtmlLoadedTimeout;
            htmlToImage.SetHttpHeaders(this.HttpHeaders);
            htmlToImage.RepeatHttpHeaders = this.RepeatHttpHeaders;
            htmlToImage.SetHttpCookies(this.HttpCookies);
            htmlToImage.SetHttpPostFields(this.HttpPostFields);
            htmlToImage.LivePdfForm = this.AutoPdfForm.AutoCreatePdfForm;
            htmlToImage.IgnoreSslErrors = false;
            htmlToImage.LangsEnabled = false;
            htmlToImage.SetDepFilePath(this.depFilePath);
            htmlToImage.RunExtensions = this.RunExtensions;
            htmlToImage.ForceResourcesDownload = this.ForceResourcesDownload;
            htmlToImage.ProbeLayout = this.ProbeLayout;
            htmlToImage.FontEmbedding = this.FontEmbedding;
            htmlToImage.RunJavaScript = this.RunJavaScript;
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
            if (pdfPage != null && this.enableTableOfContents)
            {
                htmlToImage.TableOfContents = pdfPage.Document.TableOfContents;
            }
            htmlToImage.SelectedHtmlElements = this.SelectedHtmlElements;
            htmlToImage.HiddenHtmlElements = this.HiddenHtmlElements;
            htmlToImage.StrictIsoRendering = this.StrictIsoRendering;
            htmlToImage.HighResolutionGraphics = this.HighResolutionGraphics;
            htmlToImage.RenderImagesWithTransparency = this.RenderImagesWithTransparency;
            htmlToImage.ScaleImages = this.ScaleImages;
            htmlToImage.RepeatTheadAllowed = this.RepeatTheadAllowed;
            htmlToImage.RepeatTfootAllowed = this.RepeatTfootAllowed;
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
            htmlToImage.RenderPostScriptFonts = this.RenderPostScriptFonts;
            htmlToImage.LayoutWithHinting = this.LayoutWithHinting;
            htmlToImage.ImagesCutAllowed = this.ImagesCutAllowed;
            htmlToImage.BreakInsideAvoidHtmlElements = this.BreakInsideAvoidHtmlElements;
            htmlToImage.BreakBeforeHtmlElements = this.BreakBeforeHtmlElements;
            htmlToImage.BreakAfterHtmlElements = this.BreakAfterHtmlElements;
            htmlToImage.BrowserUserAgent = this.BrowserUserAgent;

            if (this.keepInSinglePage || this.disablePagination || this.layoutInSinglePage)
            {
                context.SetPaginate(false);
                context.SetSinglePage(true);
            }

            Image[] images = null;
            Size[] imageSizes = null;
            RenderedImage[] renderedImages = null;
            Hashtable elementMap = null;
            HtmlDocumentHeader documentHeader = null;
            HtmlElementInfoCollection elements = new HtmlElementInfoCollection();
            bool waitFailed = false;
            bool lockTaken = false;
            if (objectsContainer.ParentDocument.nativeDocument.NestingLevel == 0)
            {
                lockTaken = true;
                try
                {
                    HtmlToPdf.ConverterSync.WaitOne();
                }
                catch
                {
                    waitFailed = true;
                }
            }
            float scaleFactor = 1f;
            try
            {
                HtmlSection htmlSection = null;
                if (!this.isUrl)
                {
                    renderedImages = htmlToImage.RenderToImages(this.htmlToConvert, this.baseUrl, this.baseUrl, out htmlSection, out elementMap);
                }
                else
                {
                    renderedImages = htmlToImage.RenderToImages(this.urlToConvert, out htmlSection, out elementMap);
                }
                context.SetElementMap(elementMap);
                context.SetLinkMap(new Hashtable());
                images = new Image[renderedImages.Length];
                imageSizes = new Size[renderedImages.Length];
                SequenceGroup[] sequences = new SequenceGroup[renderedImages.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    images[i] = renderedImages[i].GetImage();
                    imageSizes[i] = new Size(renderedImages[i].GetWidth(), renderedImages[i].GetHeight());
                    sequences[i] = renderedImages[i].GetSequence();
                }
                context.GetPathReader().Streams = sequences;
                context.GetPathReader().Printable = this.HighResolutionGraphics;
                context.GetPathReader().Dashed = this.DisplayMaskedImages;
                context.GetPathReader().Enabled = this.Outlines.HierarchicalOutlines;
                context.GetPathReader().Reversed = this.ForceNewPdfPages;
                documentHeader = new HtmlDocumentHeader();
                if (htmlSection != null)
                {
                    documentHeader.Title = htmlSection.GetTitle();
                    documentHeader.Keywords = htmlSection.GetKeywords();
                    documentHeader.Description = htmlSection.GetDescription();
                    documentHeader.Subject = htmlSection.GetSubject();
                    documentHeader.Author = htmlSection.GetAuthor();
                }
                context.SetHtmlSection(htmlSection);

                float availableWidth = this.destWidth;
                float availableHeight = this.destHeight;
                bool heightFromPage = false;
                if (this.destWidth <= 0f)
                {
                    availableWidth = objectsContainer.DrawableRectangle.Width - this.destX;
                    if (!(availableWidth > 0f))
                    {
                        availableWidth = 1f;
                    }
                }
                if (this.FitDestHeight && this.destHeight <= 0f)
                {
                    availableHeight = objectsContainer.DrawableRectangle.Height - this.destY - this.BottomPadding;
                    heightFromPage = true;
                    if (!(availableHeight > 0f))
                    {
                        availableHeight = 0f;
                    }
                }

                float imageWidthPx = 0f;
                float imageHeightPx = 0f;
                float contentHeight = 0f;
                float contentWidth = 0f;
                if (images == null || images.Length == 0)
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("HTML conversion did not return data to convert into the PDF document", 10));
                }
                Size firstImageSize = imageSizes[0];
                PointF destPoint = new PointF(this.destX, this.destY);
                SizeF destSize = default(SizeF);
                imageWidthPx = firstImageSize.Width;
                imageHeightPx = 0f;
                for (int i = 0; i < images.Length; i++)
                {
                    imageHeightPx += imageSizes[i].Height;
                }
                contentHeight = engine.ConvertUnits(imageHeightPx, LayoutSettings.Pixel, engine.GetResolution());
                contentWidth = engine.ConvertUnits(imageWidthPx, LayoutSettings.Pixel, engine.GetResolution());
                if (this.htmlLoadedEvent != null)
                {
                    HtmlLoadedParams e = new HtmlLoadedParams((int)(imageWidthPx + 0.5), (int)(imageHeightPx + 0.5), contentWidth, contentHeight);
                    this.htmlLoadedEvent(e);
                }
                float firstImageWidth = engine.ConvertUnits(firstImageSize.Width, LayoutSettings.Pixel, engine.GetResolution());
                engine.ConvertUnits(firstImageSize.Height, LayoutSettings.Pixel, engine.GetResolution());
                destSize = new SizeF(contentWidth, contentHeight);

                if (availableHeight > 0f && this.FitDestWidth && this.FitDestHeight)
                {
                    context.SetFixedHeight(!heightFromPage);
                    if (contentWidth > availableWidth || contentHeight > availableHeight)
                    {
                        if (contentWidth > availableWidth && contentHeight > availableHeight)
                        {
                            float heightRatio = (contentHeight + 1f) / availableHeight;
                            float widthRatio = contentWidth / availableWidth;
                            float scale = Math.Max(heightRatio, widthRatio);
                            destSize = new SizeF(contentWidth / scale, contentHeight / scale);
                        }
                        else if (contentWidth > availableWidth)
                        {
                            float scale = contentWidth / availableWidth;
                            destSize = new SizeF(contentWidth / scale, contentHeight / scale);
                        }
                        else
                        {
                            float scale = (contentHeight + 1f) / availableHeight;
                            destSize = new SizeF(contentWidth / scale, contentHeight / scale);
                        }
                    }
                    else if (this.ForceFitDestWidth)
                    {
                        float heightRatio = availableHeight / contentHeight;
                        float widthRatio = availableWidth / (contentWidth + 1f);
                        float scale = Math.Min(heightRatio, widthRatio);
                        destSize = new SizeF(contentWidth * scale, contentHeight * scale);
                    }
                }
                else if (availableHeight > 0f && this.FitDestHeight)
                {
                    context.SetFixedHeight(!heightFromPage);
                    if (contentHeight > availableHeight)
                    {
                        float scale = (contentHeight + 1f) / availableHeight;
                        destSize = new SizeF(contentWidth / scale, contentHeight / scale);
                    }
                }
                else if (this.FitDestWidth)
                {
                    if (firstImageWidth > availableWidth)
                    {
                        float fitWidth = availableWidth;
                        float fitHeight = (float)firstImageSize.Height / (float)firstImageSize.Width * fitWidth;
                        destSize = new SizeF(fitWidth, fitHeight);
                    }
                    else if (this.ForceFitDestWidth && firstImageWidth < availableWidth)
                    {
                        float fitWidth = availableWidth;
                        float fitHeight = (float)firstImageSize.Height / (float)firstImageSize.Width * fitWidth;
                        destSize = new SizeF(fitWidth, fitHeight);
                    }
                }

                float destWidthLimit = Math.Min(destSize.Width, availableWidth);
                float destHeightLimit = availableHeight <= 0f ? -1f : availableHeight;
                if (contentWidth > 0f)
                {
                    scaleFactor = destSize.Width / contentWidth;
                }
                PageEventRelay eventRelay = new PageEventRelay(this, objectsContainer.ParentDocument, renderedImages);
                if (pdfPage != null)
                {
                    context.GetPageEvents().Add(new ClipPath(eventRelay.OnPageCreating));
                    context.GetPageEvents().Add(new ClipRegion2(eventRelay.OnPageLayouting));
                    context.GetPageEvents().Add(new ClipMask(eventRelay.OnPageLayoutingEnded));
                    context.GetPageEvents().Add(new ImageReleaseHandler(eventRelay.DisposeImages));
                }
                try
                {
                    engine.DrawImages(destPoint, images, imageSizes, destSize.Width, destHeightLimit, destWidthLimit, context, this.ClipRectangle, out lastPageIndex, out lastPageRectangle, out pageRectangles);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("HTML rendering fail with error code {0}", 10), new object[0]));
                }
                finally
                {
                    if (pdfPage != null)
                    {
                        context.GetPageEvents().Remove(new ClipPath(eventRelay.OnPageCreating));
                        context.GetPageEvents().Remove(new ClipRegion2(eventRelay.OnPageLayouting));
                        context.GetPageEvents().Remove(new ClipMask(eventRelay.OnPageLayoutingEnded));
                        context.GetPageEvents().Remove(new ImageReleaseHandler(eventRelay.DisposeImages));
                    }
                }
            }
            finally
            {
                try
                {
                    if (renderedImages != null)
                    {
                        for (int i = 0; i < renderedImages.Length; i++)
                        {
                            if (renderedImages[i] != null)
                            {
                                renderedImages[i].Dispose();
                                renderedImages[i] = null;
                            }
                        }
                    }
                }
                finally
                {
                    if (lockTaken && !waitFailed)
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

            if (context.GetHtmlSection() != null)
            {
                if (pdfPage != null)
                {
                    FormFieldBuilder.CreateFormFields(objectsContainer.ParentDocument, context.GetHtmlSection(), this.AutoPdfForm, scaleFactor);
                    if (this.enableTableOfContents)
                    {
                        pdfPage.Document.sourceSections.Add(context.GetHtmlSection());
                    }
                }
                if (context.GetHtmlSection().GetElements() != null)
                {
                    for (int i = 0; i < context.GetHtmlSection().GetElements().Count; i++)
                    {
                        CanvasItem item = (CanvasItem)context.GetHtmlSection().GetElements().GetByIndex(i);
                        if (item.Items().Count == 0)
                        {
                            continue;
                        }
                        PdfPageRegion[] regions = new PdfPageRegion[item.Items().Count];
                        for (int j = 0; j < item.Items().Count; j++)
                        {
                            int pageIndex = (int)item.Items()[j];
                            regions[j] = new PdfPageRegion(pageIndex, objectsContainer is PdfPage && pageIndex >= 0 ? objectsContainer.ParentDocument.Pages[pageIndex] : null, (RectangleF)item.Subitems()[j]);
                        }
                        HtmlElementInfo elementInfo = new HtmlElementInfo(item.Text(), item.Name(), regions, item.Prefix(), item.Href(), item.Title(), item.Key(), item.Suffix(), item.Attributes());
                        elements.Add(elementInfo);
                    }
                }
            }

            PdfPageRegion[] pageRegions = null;
            bool isPdfPage = pdfPage != null;
            int firstPageIndex = isPdfPage ? pdfPage.Index : -1;
            pageRegions = new PdfPageRegion[pageRectangles.Length];
            for (int i = 0; i < pageRectangles.Length; i++)
            {
                int pageIndex = isPdfPage ? firstPageIndex + i : -1;
                PdfPage regionPage = objectsContainer is PdfPage && pageIndex >= 0 ? objectsContainer.ParentDocument.Pages[pageIndex] : null;
                pageRegions[i] = new PdfPageRegion(pageIndex, regionPage, pageRectangles[i]);
            }
            this.conversionInfo = new HtmlConversionInfo(documentHeader, elements, pageRegions);
            return new PdfLayoutInfo(lastPageIndex, (objectsContainer is PdfPage && lastPageIndex >= 0) ? objectsContainer.ParentDocument.Pages[lastPageIndex] : null, lastPageRectangle);
        }

        private class PageEventRelay
        {
            private PdfDocument document;

            private PdfHtml owner;

            private RenderedImage[] images;

            public PageEventRelay(PdfHtml owner, PdfDocument document, RenderedImage[] images)
            {
                this.owner = owner;
                this.document = document;
                this.images = images;
            }

            public void OnPageLayouting(LayoutBox layoutBox)
            {
                if (this.owner.pageLayoutingEvent == null)
                {
                    return;
                }
                PdfPage page = (layoutBox.Column() >= 0) ? this.document.Pages[layoutBox.Column()] : null;
                PdfPageLayoutingParams e = new PdfPageLayoutingParams(page, layoutBox.Column(), layoutBox.Bounds(), layoutBox.Row());
                this.owner.pageLayoutingEvent(e);
            }

            public void OnPageLayoutingEnded(ImageRegion region)
            {
                if (this.owner.pageLayoutingEndedEvent == null)
                {
                    return;
                }
                PdfPage page = (region.GetPageIndex() >= 0) ? this.document.Pages[region.GetPageIndex()] : null;
                PdfPageLayoutingEndedParams e = new PdfPageLayoutingEndedParams(page, region.GetPageIndex(), region.GetPageRectangle(), region.GetContainerRectangle());
                this.owner.pageLayoutingEndedEvent(e);
            }

            public void OnPageCreating(RenderState state)
            {
                if (this.owner.pageCreatingEvent == null)
                {
                    return;
                }
                PdfPage page = (state.Level() >= 0) ? this.document.Pages[state.Level()] : null;
                PdfPageCreatingParams e = new PdfPageCreatingParams(page, state.Level(), state.IsVisible());
                this.owner.pageCreatingEvent(e);
                state.SetCancelConversion(e.CancelConversion);
            }

            public void DisposeImages(ValueHolder holder)
            {
                int index = holder.Value();
                if (this.images == null || index >= this.images.Length || this.images[index] == null)
                {
                    return;
                }
                this.images[index].Dispose();
                this.images[index] = null;
            }
        }
    }
}
