using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Security.AccessControl;

using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Renders an URL convertion to image in a PDF rectangle
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public sealed class PdfHtmlImage : HtmlObjectBase
    {
        /// <summary>
        /// Gets or sets the page creating handler
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent;
        /// <summary>
        /// Gets or sets the page layouting handler
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent;
        /// <summary>
        /// Gets or sets the page layout ended handler
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;

        private float destX;
        private float destY;
        private float destWidth = -1f;
        private float destHeight = -1f;

        private float topPadding;
        private float bottomPadding;

        private string url;

        private string htmlToConvert;
        private string baseUrl;

        private bool useUrl = true;

        private bool imageTiles = true;

        private bool cropping;

        private bool enableTableOfContents = true;

        /// <summary>
        /// Creates an instance of html to image client.
        /// </summary>
        public PdfHtmlImage()
        {
            this.destX = 0;
            this.destY = 0;
            this.destWidth = -1;
            this.destHeight = -1;
            this.htmlToConvert = string.Empty;
            this.baseUrl = null;
            this.useUrl = false;
            this.RenderSvgFonts = true;
        }

        /// <summary>
        /// Creates an instance of url to image client and sets the url to convert
        /// </summary>
        /// <param name="url">the url to convert</param>
        public PdfHtmlImage(string url)
            : this(0, 0, -1, -1, url)
        {
        }

        /// <summary>
        /// Creates an instance of url to image client, sets the url to convert and the destination point containing the upper left corner of the image
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="url">the url to convert</param>
        public PdfHtmlImage(float destX, float destY, string url)
            : this(destX, destY, -1, -1, url)
        {
        }

        /// <summary>
        /// Creates an instance of url to image client, sets the url to convert and the destination point containing the upper left corner of the image and the destination width
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="destWidth">the destination width</param>
        /// <param name="url">the url to convert</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, string url)
            : this(destX, destY, destWidth, -1, url)
        {
        }

        /// <summary>
        /// Creates an instance of url to image client, sets the url to convert and the destination rectangle of the image
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="destWidth">the destination width</param>
        /// <param name="destHeight">the destination height</param>
        /// <param name="url">the url to convert</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string url)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.url = url;
            this.useUrl = true;
        }

        /// <summary>
        /// Creates an instance of html to image client and sets the html to convert and the base URL for relative links in html
        /// </summary>
        /// <param name="html">the html to convert</param>
        /// <param name="baseUrl">the base URL used for relative links in html</param>
        public PdfHtmlImage(string html, string baseUrl)
            : this(0, 0, -1, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Creates an instance of html to image client, sets the html to convert and the base URL for relative links in html and the destination point containing the upper left corner of the image
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="html">the html to convert</param>
        /// <param name="baseUrl">the base URL used for relative links in html</param>
        public PdfHtmlImage(float destX, float destY, string html, string baseUrl)
            : this(destX, destY, -1, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Creates an instance of html to image client, sets the html to convert and the destination point containing the upper left corner of the image and the destination width and the base URL for relative links in html
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="destWidth">the destination width</param>
        /// <param name="html">the html to convert</param>
        /// <param name="baseUrl">the base URL used for relative links in html</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, string html, string baseUrl)
            : this(destX, destY, destWidth, -1, html, baseUrl)
        {
        }

        /// <summary>
        /// Creates an instance of html to image client, sets the html to convert and the destination rectangle of the image and the base URL for relative links in html
        /// </summary>
        /// <param name="destX">the x coordinate of the upper left corner of the image</param>
        /// <param name="destY">the y coordinate of the upper left corner of the image</param>
        /// <param name="destWidth">the destination width</param>
        /// <param name="destHeight">the destination height</param>
        /// <param name="html">the html to convert</param>
        /// <param name="baseUrl">the base URL used for relative links in html</param>
        public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.htmlToConvert = html;
            this.baseUrl = baseUrl;
            this.useUrl = false;
        }

        /// <summary>
        /// Gets or sets the URL address of the page to be converted.
        /// </summary>
        public string UrlToConvert
        {
            get
            {
                if (useUrl)
                    return url;
                return null;
            }
            set
            {
                url = value;
                useUrl = true;
            }
        }

        /// <summary>
        /// Gets or sets the html to be converted. If this property is set, the UrlToConvert property is ignored.
        /// </summary>
        public string HtmlToConvert
        {
            get
            {
                if (useUrl)
                    return null;
                return htmlToConvert;
            }
            set
            {
                htmlToConvert = value;
                useUrl = false;
            }
        }

        /// <summary>
        /// Gets or sets the base URL used for relative html links. This property is ignored if the UrlToConvert property is set.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                return baseUrl;
            }
            set
            {
                baseUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the x coordinate of the upper left corner of the destination rectangle where the image is drawn 
        /// The position is relative to the origin of the coordinate system where this object is drawn 
        /// </summary>
        public float DestX
        {
            get
            {
                return destX;
            }
            set
            {
                destX = value;
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the upper left corner of the destination rectangle where the image is drawn 
        /// The position is relative to the origin of the coordinate system where this object is drawn 
        /// </summary>
        public float DestY
        {
            get
            {
                return destY;
            }
            set
            {
                destY = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the destination rectangle where the image is drawn. If -1 the maximum available width is used
        /// </summary>
        public float DestWidth
        {
            get
            {
                return destWidth;
            }
            set
            {
                destWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the destination rectangle where the image is drawn. If -1 the maximum available height is used when fitting to height
        /// </summary>
        public float DestHeight
        {
            get
            {
                return destHeight;
            }
            set
            {
                destHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the top padding
        /// </summary>
        public float TopPadding
        {
            get { return topPadding; }
            set { topPadding = value; }
        }

        /// <summary>
        /// Gets or sets the bottom padding
        /// </summary>
        public float BottomPadding
        {
            get { return bottomPadding; }
            set { bottomPadding = value; }
        }

        public bool Cropping
        {
            get { return cropping; }
            set { cropping = value; }
        }

        /// <summary>
        /// Gets or sets if the pages PDF are added a table of contents based on the document outline
        /// </summary>
        public bool EnableTableOfContents
        {
            get { return enableTableOfContents; }
            set { enableTableOfContents = value; }
        }

        internal LanriVia.HtmlObject[] ConvertToImages(out LanriVia.HtmlSection docInfo, bool measure_only, PdfPage page)
        {
            LanriVia.HtmlObject[] objects = null;
            HtmlToImage converter = new HtmlToImage();
            converter.BrowserWidth = this.BrowserWidth;
            converter.BrowserHeight = this.BrowserHeight;
            converter.BrowserZoom = this.BrowserZoom;
            converter.DefaultCharset = this.DefaultCharset;
            converter.TrimToBrowserWidth = this.TrimToBrowserWidth;
            converter.MaxBrowserHeight = this.MaxBrowserHeight;
            converter.MinBrowserHeight = this.MinBrowserHeight;
            converter.StartBrowserHeight = this.StartBrowserHeight;
            converter.MaxImageTileHeight = this.MaxImageTileHeight;
            converter.WaitBeforeConvert = this.WaitBeforeConvert;
            converter.ManualTriggerWaitBeforeConvert = this.ManualTriggerWaitBeforeConvert;
            converter.TriggerMode = this.TriggerMode;
            converter.HtmlLoadedTimeout = this.HtmlLoadedTimeout;

            converter.SetHttpHeaders(this.HttpHeaders);
            converter.RepeatHttpHeaders = this.RepeatHttpHeaders;
            converter.SetHttpCookies(this.HttpCookies);
            converter.SetHttpPostFields(this.HttpPostFields);

            converter.IgnoreSslErrors = false;

            converter.LangsEnabled = false;

            converter.SetDepFilePath(this.depFilePath);

            converter.RunExtensions = this.RunExtensions;
            converter.ForceResourcesDownload = this.ForceResourcesDownload;
            converter.ProbeLayout = this.ProbeLayout;
            converter.FontEmbedding = false;

            converter.RunJavaScript = this.RunJavaScript;
            converter.Transform3DEnabled = this.Transform3DEnabled;
            converter.WebGLEnabled = this.WebGLEnabled;
            converter.AcceleratedCanvasEnabled = this.AcceleratedCanvasEnabled;
            converter.LocalStorageEnabled = this.LocalStorageEnabled;
            converter.LocalFilesLoadEnabled = this.LocalFilesLoadEnabled;
            converter.StopSlowScripts = this.StopSlowScripts;

            converter.Authentication.Username = this.Authentication.Username;
            converter.Authentication.Password = this.Authentication.Password;
            converter.Authentication.UseCurrentUserCredentials = this.Authentication.UseCurrentUserCredentials;
            converter.Impersonation.ImpersonateCurrentUser = this.Impersonation.ImpersonateCurrentUser;
            converter.Impersonation.Username = this.Impersonation.Username;
            converter.Impersonation.UserDomain = this.Impersonation.UserDomain;
            converter.Impersonation.Password = this.Impersonation.Password;
            converter.Impersonation.AutoLogon = this.Impersonation.AutoLogon;

            converter.Outlines = this.Outlines;
            if (page != null && enableTableOfContents)
            {
                converter.TableOfContents = page.Document.TableOfContents;
            }

            converter.SelectedHtmlElements = this.SelectedHtmlElements;
            converter.HiddenHtmlElements = null;
            converter.Proxy.Protocol = this.Proxy.Protocol;
            converter.Proxy.Host = this.Proxy.Host;
            converter.Proxy.Port = this.Proxy.Port;
            converter.Proxy.Username = this.Proxy.Username;
            converter.Proxy.Password = this.Proxy.Password;
            converter.Proxy.ExcludedHosts = this.Proxy.ExcludedHosts;
            converter.ConvertedHtmlElementSelector = this.ConvertedHtmlElementSelector;
            converter.MediaType = this.MediaType;
            converter.RenderSvgFonts = this.RenderSvgFonts;
            converter.RenderWebFonts = this.RenderWebFonts;
            converter.Http2Enabled = this.Http2Enabled;
            converter.LayoutWithHinting = this.LayoutWithHinting;
            converter.ImagesCutAllowed = this.ImagesCutAllowed;
            converter.BreakInsideAvoidHtmlElements = this.BreakInsideAvoidHtmlElements;
            converter.BreakBeforeHtmlElements = this.BreakBeforeHtmlElements;
            converter.BreakAfterHtmlElements = this.BreakAfterHtmlElements;
            converter.BrowserUserAgent = this.BrowserUserAgent;

            if (useUrl)
            {
                if (url == null)
                    throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.UrlToConvertNotProvided");
                objects = converter.ConvertUrlToImages(url, true, out docInfo, false, imageTiles, false);
            }
            else
            {
                if (htmlToConvert == null)
                    throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.HtmlToConvertNotProvided");
                objects = converter.ConvertToImages(htmlToConvert, baseUrl, baseUrl, true, out docInfo, false, imageTiles, false);
            }

            return objects;
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            htmlConversionInfo = null;

            if (useUrl && url == null)
                throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.UrlToConvertNotProvided");
            if (!useUrl && htmlToConvert == null)
                throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.HtmlToConvertNotProvided");

            int lastLayoutedPageIndex = -1;
            RectangleF lastLayoutedRect = RectangleF.Empty;
            RectangleF[] lastLayoutedRects = null;
            PdfPageRegion[] lastLayoutedRegions = null;

            PdfPage page = objectsContainer as PdfPage;

            LanriVia.BezierDrawer engine = objectsContainer.Engine;
            LanriVia.RenderContext imgPainter = renderContext;
            InitializeEngine(engine);

            imgPainter.SetLayoutMode(true);
            imgPainter.SetGraphicsProgressRequired(true);
            imgPainter.SetSupportOpacity(!cropping);
            imgPainter.SetAddCanvasOffset(true);
            imgPainter.SetShrinkMultiTileImages(!ImagesCutAllowed);
            imgPainter.SetDrawFlags(LanriVia.DrawFlags.None);
            imgPainter.SetConvertHttpLinks(ConvertHttpLinks);
            imgPainter.SetConvertInternalLinks(ConvertInternalLinks);
            imgPainter.SetLiveExcludedElements(LiveExcludedElements);
            imgPainter.SetRetrieveExcludedElements(RetrieveExcludedElements);
            imgPainter.SetStopNullFonts(true);
            imgPainter.SetTopPadding(TopPadding);
            imgPainter.SetBottomPadding(BottomPadding);
            imgPainter.SetPageCreator(new LanriVia.PaintHandler());
            imgPainter.SetPageLayouter(new LanriVia.PathReader());
            imgPainter.GetPageLayouter().Reversed = ForceNewPdfPages;

            if (forceOpaque || flattenContent || disableOpacity)
            {
                imgPainter.SetSupportOpacity(false);
                imgPainter.SetForceOpaqueDrawing(true);
            }

            System.Drawing.Image[] imgs = null;
            System.Drawing.Size[] imgSizes = null;
            LanriVia.HtmlObject[] objs = null;
            HtmlDocumentHeader docHeader = null;
            HtmlElementInfoCollection allHtmlElementInfos = new HtmlElementInfoCollection();

            try
            {
                LanriVia.HtmlSection docInfo = null;
                objs = ConvertToImages(out docInfo, true, page);
                imgs = new Image[objs.Length];
                imgSizes = new Size[objs.Length];

                int i = 0;
                while (i < imgs.Length)
                {
                    imgs[i] = objs[i].GetImage();
                    imgSizes[i] = new Size(objs[i].GetWidth(), objs[i].GetHeight());
                    i++;
                }

                docHeader = new HtmlDocumentHeader();
                if (docInfo != null)
                {
                    docHeader.Title = docInfo.Title();
                    docHeader.Keywords = docInfo.Keywords();
                    docHeader.Description = docInfo.Description();
                    docHeader.Subject = docInfo.Subject();
                    docHeader.Author = docInfo.Author();
                }

                imgPainter.SetSection(docInfo);

                float availWidth = destWidth;
                float availHeight = destHeight;
                bool fitToPageHeight = false;

                if (destWidth <= 0)
                {
                    RectangleF rect = objectsContainer.DrawableRectangle;
                    availWidth = rect.Width - destX;
                    if (availWidth <= 0)
                        availWidth = 1;
                }

                if (FitDestHeight && destHeight <= 0)
                {
                    RectangleF rect = objectsContainer.DrawableRectangle;
                    availHeight = rect.Height - destY - BottomPadding;
                    fitToPageHeight = true;
                    if (availHeight <= 0)
                        availHeight = 0;
                }

                if (imgs == null || imgs.Length == 0)
                {
                    if (useUrl)
                        throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.NoImageFromUrl");
                    throw new DradaVexPdfException("DradaVexPdf.PdfHtmlImage.NoImageFromHtml");
                }

                Size docSize = imgSizes[0];

                try
                {
                    PointF dest = new PointF(destX, destY);
                    SizeF destSize = SizeF.Empty;

                    float srcWidth = docSize.Width;
                    float srcHeight = 0;
                    int k = 0;
                    while (k < imgs.Length)
                    {
                        srcHeight += imgSizes[k].Height;
                        k++;
                    }

                    float pdfHeight = engine.InPdfToPageX(srcHeight, LanriVia.LayoutSettings.Vert, engine.GetMapMode());
                    float pdfWidth = engine.InPdfToPageX(srcWidth, LanriVia.LayoutSettings.Vert, engine.GetMapMode());
                    float pdfDocWidth = engine.InPdfToPageX(docSize.Width, LanriVia.LayoutSettings.Vert, engine.GetMapMode());
                    engine.InPdfToPageX(docSize.Height, LanriVia.LayoutSettings.Vert, engine.GetMapMode());
                    destSize = new SizeF(pdfWidth, pdfHeight);

                    if (availHeight > 0 && FitDestWidth && FitDestHeight)
                    {
                        imgPainter.SetFixedDestHeight(!fitToPageHeight);
                        if (pdfWidth > availWidth || pdfHeight > availHeight)
                        {
                            if (pdfWidth > availWidth && pdfHeight > availHeight)
                            {
                                float rh = (pdfHeight + 1) / availHeight;
                                float rw = pdfWidth / availWidth;
                                float r = Math.Max(rh, rw);
                                destSize = new SizeF(pdfWidth / r, pdfHeight / r);
                            }
                            else if (pdfWidth > availWidth)
                            {
                                float r = pdfWidth / availWidth;
                                destSize = new SizeF(pdfWidth / r, pdfHeight / r);
                            }
                            else
                            {
                                float r = (pdfHeight + 1) / availHeight;
                                destSize = new SizeF(pdfWidth / r, pdfHeight / r);
                            }
                        }
                        else if (ForceFitDestWidth)
                        {
                            float rh = availHeight / pdfHeight;
                            float rw = availWidth / (pdfWidth + 1);
                            float r = Math.Min(rh, rw);
                            destSize = new SizeF(pdfWidth * r, pdfHeight * r);
                        }
                    }
                    else if (availHeight > 0 && FitDestHeight)
                    {
                        imgPainter.SetFixedDestHeight(!fitToPageHeight);
                        if (pdfHeight > availHeight)
                        {
                            float r = (pdfHeight + 1) / availHeight;
                            destSize = new SizeF(pdfWidth / r, pdfHeight / r);
                        }
                    }
                    else if (FitDestWidth)
                    {
                        if (pdfDocWidth > availWidth || (ForceFitDestWidth && pdfDocWidth < availWidth))
                        {
                            float w = availWidth;
                            float h = (float)docSize.Height / (float)docSize.Width * w;
                            destSize = new SizeF(w, h);
                        }
                    }

                    float canvasWidth = Math.Min(destSize.Width, availWidth);
                    float layoutHeight = availHeight > 0 ? availHeight : -1f;

                    PageEventRelay relay = new PageEventRelay(this, objectsContainer.ParentDocument, objs);

                    if (page != null)
                    {
                        imgPainter.GetPageCreator().AddHandler(new LanriVia.ClipPath(relay.DisposeImages));
                        imgPainter.GetPageCreator().AddHandler(new LanriVia.ClipRegion2(relay.OnPageCreating));
                        imgPainter.GetPageCreator().AddHandler(new LanriVia.ClipMask(relay.OnPageLayoutingEnded));
                        imgPainter.GetPageCreator().AddHandler(new LanriVia.PageLayoutingHandler(relay.OnPageLayouting));
                    }

                    try
                    {
                        engine.LayoutImages(dest, imgs, imgSizes, destSize.Width, layoutHeight, canvasWidth,
                            imgPainter, ClipRectangle,
                            out lastLayoutedPageIndex, out lastLayoutedRect, out lastLayoutedRects);
                    }
                    catch (Exception ex)
                    {
                        throw new DradaVexPdfException(string.Format("DradaVexPdf.PdfHtmlImage.ErrorLayout_1", ex.Message));
                    }
                    finally
                    {
                        if (page != null)
                        {
                            imgPainter.GetPageCreator().RemoveHandler(new LanriVia.ClipPath(relay.DisposeImages));
                            imgPainter.GetPageCreator().RemoveHandler(new LanriVia.ClipRegion2(relay.OnPageCreating));
                            imgPainter.GetPageCreator().RemoveHandler(new LanriVia.ClipMask(relay.OnPageLayoutingEnded));
                            imgPainter.GetPageCreator().RemoveHandler(new LanriVia.PageLayoutingHandler(relay.OnPageLayouting));
                        }
                    }
                }
                finally
                {
                    int j = 0;
                    while (j < imgs.Length)
                    {
                        if (imgs[j] != null)
                        {
                            try
                            {
                                imgs[j].Dispose();
                                imgs[j] = null;
                            }
                            catch
                            {
                            }
                        }
                        j++;
                    }
                }
            }
            finally
            {
                if (objs != null)
                {
                    int j = 0;
                    while (j < objs.Length)
                    {
                        if (objs[j] != null)
                        {
                            objs[j].Dispose();
                            objs[j] = null;
                        }
                        j++;
                    }
                }
            }

            if (imgPainter.GetSection() != null)
            {
                if (page != null && enableTableOfContents)
                {
                    page.Document.sourceSections.Add(imgPainter.GetSection());
                }

                if (imgPainter.GetSection().HtmlElements() != null)
                {
                    int n = 0;
                    while (n < imgPainter.GetSection().HtmlElements().Count)
                    {
                        LanriVia.CanvasItem item = (LanriVia.CanvasItem)imgPainter.GetSection().HtmlElements().GetByIndex(n);
                        if (item.Items().Count != 0)
                        {
                            PdfPageRegion[] elementRegions = new PdfPageRegion[item.Items().Count];
                            int r = 0;
                            while (r < item.Items().Count)
                            {
                                int elementPageIndex = (int)item.Items()[r];
                                elementRegions[r] = new PdfPageRegion(elementPageIndex,
                                    objectsContainer is PdfPage && elementPageIndex >= 0 ?
                                    objectsContainer.ParentDocument.Pages[elementPageIndex] : null,
                                    (RectangleF)item.Subitems()[r]);
                                r++;
                            }
                            HtmlElementInfo elementInfo = new HtmlElementInfo(item.Text(), item.Name(), elementRegions,
                                item.Prefix(), item.Href(), item.Title(), item.Key(), item.Suffix(), item.Attributes());
                            allHtmlElementInfos.Add(elementInfo);
                        }
                        n++;
                    }
                }
            }

            bool onPage = page != null;
            int startPageIndex;
            if (onPage)
                startPageIndex = page.Index;
            else
                startPageIndex = -1;

            lastLayoutedRegions = new PdfPageRegion[lastLayoutedRects.Length];
            int m = 0;
            while (m < lastLayoutedRects.Length)
            {
                int regionPageIndex;
                if (onPage)
                    regionPageIndex = startPageIndex + m;
                else
                    regionPageIndex = -1;

                PdfPage regionPage = null;
                if (objectsContainer is PdfPage && regionPageIndex >= 0)
                    regionPage = objectsContainer.ParentDocument.Pages[regionPageIndex];

                lastLayoutedRegions[m] = new PdfPageRegion(regionPageIndex, regionPage, lastLayoutedRects[m]);
                m++;
            }

            htmlConversionInfo = new HtmlConversionInfo(docHeader, allHtmlElementInfos, lastLayoutedRegions);

            return new PdfLayoutInfo(lastLayoutedPageIndex, 
                objectsContainer is PdfPage && lastLayoutedPageIndex >= 0 ? 
                objectsContainer.ParentDocument.Pages[lastLayoutedPageIndex] : null, lastLayoutedRect);
        }

        private class PageEventRelay
        {
            PdfDocument doc;
            PdfHtmlImage owner;
            LanriVia.HtmlObject[] objs;


            public PageEventRelay(PdfHtmlImage owner, PdfDocument doc, LanriVia.HtmlObject[] objs)
            {
                this.owner = owner;
                this.doc = doc;
                this.objs = objs;
            }

            public void OnPageLayouting(LanriVia.LayoutBox ev)
            {
                if (owner.PageLayoutingEvent == null)
                    return;
                PdfPage page;
                if (ev.Column() >= 0)
                    page = doc.Pages[ev.Column()];
                else
                    page = null;
                PdfPageLayoutingParams par = new PdfPageLayoutingParams(page, ev.Column(),
                    ev.Bounds(), ev.Row());
                owner.PageLayoutingEvent(par);
            }

            public void OnPageLayoutingEnded(LanriVia.ImageRegion ev)
            {
                if (owner.PageLayoutingEndedEvent == null)
                    return;
                PdfPage page;
                if (ev.PageIndex() >= 0)
                    page = doc.Pages[ev.PageIndex()];
                else
                    page = null;
                PdfPageLayoutingEndedParams par = new PdfPageLayoutingEndedParams(page, ev.PageIndex(), 
                    ev.Bounds(), ev.CanvasWidth());
                owner.PageLayoutingEndedEvent(par);
            }

            public void OnPageCreating(LanriVia.RenderState ev)
            {
                if (owner.PageCreatingEvent == null)
                    return;
                PdfPage page;
                if (ev.Level() >= 0)
                    page = doc.Pages[ev.Level()];
                else
                    page = null;
                PdfPageCreatingParams par = new PdfPageCreatingParams(page, ev.Level(), ev.IsVisible());
                owner.PageCreatingEvent(par);
                ev.SetCancelConversion(par.CancelConversion);
            }

            public void DisposeImages(LanriVia.ValueHolder ev)
            {
                int i = ev.Value();

                if (this.objs != null && i < objs.Length)
                {
                    if (objs[i] != null)
                    {
                        objs[i].Dispose();
                        objs[i] = null;
                    }
                }
            }
        }
    }
}
