using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// This class is used to convert HTML code to one or more PDF pages.
    /// It offers overloaded methods to accept HTML to convert as an URL,
    /// an HTML string, a Stream, a file or an array of Bytes
    /// </summary>
    public class HtmlToPdf : HtmlConverterBase
    {
        // the Pdf document
        PdfDocumentControl _Document;
  
        // Trim to browser width specific fields
        bool _TrimToBrowserWidth;

        // PostScript fonts rendering field
        private bool _RenderPostScriptFonts = true;

        // selected html elements field
        private string[]    _SelectedHtmlElements;

        // retrieve excluded elements field
        private bool _RetrieveExcludedElements = true;

        // hidden html elements field
        private string[] _HiddenHtmlElements;

        // conversion info field
        private HtmlConversionInfo _ConversionInfo;

        private static object _ConverterSyncRoot = new object();
        private static Semaphore _ConverterSemaphore = null;

        /// <summary>
        /// Maximum number of parallel conversions to be run
        /// </summary>
        static public int MaxParallelConversions = 4;

        /// <summary>
        /// Event triggered after a PDF page is created both at the beginning of the conversion and when inserting a new PDF page created during layout.
        /// User can cancel the conversion process changing the canCancelConversion property. Use nextPageLayout property to decide content layout in the new page.
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent;

        /// <summary>
        /// Event triggered during layout in a PDF page to allow for dynamic content layout, when the engine delegates to the user specific regions inside a PDF page each allocated height. 
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent;

        /// <summary>
        /// Event triggered when finishing the layout of content specific to a PDF page when PageLayoutingEvent is raised by the engine for that page.
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;

        /// <summary>
        /// Event triggered after the HTML (or URL) for a conversion is loaded and before a PDF page is layouted with HTML loaded.
        /// User can change the HTML of the page for a specific PDF page
        /// </summary>
        public event HtmlLoadedDelegate HtmlLoadedEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public HtmlToPdf()
            : base()
        {
            _Document = new PdfDocumentControl();
        }

        /// <summary>
        /// Gets the Document object with all customizations to be done to the PDF document DradaVexPdf will create
        /// </summary>
        public PdfDocumentControl Document
        {
            get { return _Document; }
        }

        /// <summary>
        /// Gets the conversion info object that contains detailed information about HTML to PDF conversion 
        /// </summary>
        public HtmlConversionInfo ConversionInfo
        {
            get { return _ConversionInfo; }
        }


        /// <summary>
        /// <para>If TrimToBrowserWidth is set to true, the engine will trim the HTML area to the display area of the browser</para>
        /// <para>By default this property is set to false</para>
        /// </summary>
        public bool TrimToBrowserWidth
        {
            get { return _TrimToBrowserWidth; }
            set { _TrimToBrowserWidth = value; }
        }

        /// <summary>
        /// <para>If RenderPostScriptFonts is set to true, the engine will attempt to render OpenType fonts containing PostScript Outlines
        /// as if they contain Trueype outlines. This type of fonts migh change glyph look when displayed on a device. 
        /// This transformation however is reversible once the font is saved to PDF file.</para>
        /// <para>By default this property is set to true</para>
        /// </summary>
        public bool RenderPostScriptFonts
        {
            get { return _RenderPostScriptFonts; }
            set { _RenderPostScriptFonts = value; }
        }

        /// <summary>
        /// <para>Sets the list of HTML elements that will be selected and converted in PDF, if empty all elements are converted</para>
        /// <para>In addition to HTML element tag, you can specify one or more attributes name and required value with the following syntax: div[attribute1="value1"][attribute2="value2"]</para>
        /// </summary>
        public string[] SelectedHtmlElements
        {
            get { return _SelectedHtmlElements; }
            set { _SelectedHtmlElements = value; }
        }

        /// <summary>
        /// <para>If the detailed information about HTML to PDF conversion is required this field should be set to true before conversion takes place</para>
        /// <para>The default value is true</para>
        /// </summary>
        public bool RetrieveExcludedElements
        {
            get { return _RetrieveExcludedElements; }
            set { _RetrieveExcludedElements = value; }
        }

        /// <summary>
        /// <para>Set the list of HTML elements that are hidden during PDF conversion</para>
        /// </summary>
        public string[] HiddenHtmlElements
        {
            get { return _HiddenHtmlElements; }
            set { _HiddenHtmlElements = value; }
        }

        internal static Semaphore ConverterSync
        {
            get
            {
                lock (_ConverterSyncRoot)
                {
                    if (_ConverterSemaphore == null)
                        _ConverterSemaphore = new Semaphore(MaxParallelConversions, MaxParallelConversions);
                }

                return _ConverterSemaphore;
            }
        }

        byte[] InternalConvertHtml(String url, String htmlStr, String baseUrl, String externalStylesheetsBaseUrl, bool ignoreBaseUrlForLocalFiles)
        {
            byte[] bytes = null;

            MemoryStream ms = new MemoryStream();

            try
            {
                InternalConvertHtml(ms, url, htmlStr, baseUrl, externalStylesheetsBaseUrl, ignoreBaseUrlForLocalFiles);
                bytes = new byte[ms.Length];
                Array.Copy(ms.GetBuffer(), bytes, bytes.Length);                
            }
            finally
            {
                ms.Close();
                ms = null;
            }

            return bytes;
        }

        PdfDocument InternalConvertHTMLToDocument(String url, String htmlStr, String baseUrl, String externalStylesheetsBaseUrl, bool ignoreBaseUrlForLocalFiles)
        {
            _ConversionInfo = null;

            ElementWalker b = new ElementWalker(
                PdfEnumConverter2.StandardToKind(Document.PdfStandard),
                PdfEnumConverter2.ColorSpaceToKind(Document.ColorSpace),
                PdfEnumConverter2.ColorProfileToKind(Document.ColorProfile));

            PdfDocument doc = PdfDocument.WrapNative(b);
            b.Target = CanvasEventFactory.Create(SerialNumber);

            doc.CloseExternalDocuments = Document.CloseAdditionalDocuments;

            int pageAdjustIndex = 0;

            b.SetEnabled(Document.RenderWithTransparency);

            b.Destination = new Thickness(Document.Margins.Left, Document.Margins.Top, Document.Margins.Right, Document.Margins.Bottom);
            Thickness margins = b.Destination;

            SizeF pageSize = PageSizeConverter.ToSizeF(Document.PageSize);

            PageOrientation pageOrientation = Document.PageOrientation == PdfPageOrientation.Portrait ? PageOrientation.Portrait2 : PageOrientation.Landscape2;
            b.BuildSizedElement(pageSize, pageOrientation, margins);

            b.Zoom = Document.Compress ? NativeCompressionMode.Best : NativeCompressionMode.None;
            b.SetState(NativeFlags.Default);
            b.HasChanges = true;
            b.PageCount = Document.ImagesCompression;

            b.PageTree.RepeatOnFirstPage = Document.Viewer.HideToolbar;
            b.PageTree.RepeatOnLastPage = Document.Viewer.HideMenuBar;
            b.PageTree.RepeatOnOddPages = Document.Viewer.HideWindowUI;
            b.PageTree.RepeatOnEvenPages = Document.Viewer.FitWindow;
            b.PageTree.RepeatOnAllPages = Document.Viewer.CenterWindow;
            b.PageTree.RepeatOnSinglePage = Document.Viewer.DisplayDocTitle;
            b.PageTree.PageMode = PdfEnumConverter2.FullScreenExitToAction(Document.Viewer.ExitFullScreenPageMode);
            b.PageTree.PageContent = PdfEnumConverter2.PageLayoutToKind(Document.Viewer.PageLayout);
            b.PageTree.Page = PdfEnumConverter2.PageModeToKind(Document.Viewer.PageMode);
            b.PageTree.PagePosition = PdfEnumConverter2.ReadingOrderToKind(Document.Viewer.Direction);

            if (Document.Security.IsEncryptionRequired())
            {
                b.Outlines.SetAllCaps(Document.Security.AllowAssembling);
                b.Outlines.SetSubscript(Document.Security.AllowCopyContent);
                b.Outlines.SetItalic(Document.Security.AllowEditAnnotations);
                b.Outlines.SetBold(Document.Security.AllowEditContent);
                b.Outlines.SetSmallCaps(Document.Security.AllowFormFilling);
                b.Outlines.SetUnderlined(Document.Security.AllowPrinting);

                b.Outlines.SetLayout(Document.Security.EncryptionMode == PdfEncryptionMode.RC4 ? CryptFilterKind.Rc4 : CryptFilterKind.Aes);

                PdfEncryptionLevel level = Document.Security.EncryptionLevel;

                switch (level)
                {
                    case PdfEncryptionLevel.Low:
                        b.Outlines.SetMetrics(CipherAlgorithm.Rc4Bits40);
                        break;

                    case PdfEncryptionLevel.VeryHigh:
                        b.Outlines.SetMetrics(CipherAlgorithm.AesBits256);
                        break;

                    case PdfEncryptionLevel.High:
                    default:
                        b.Outlines.SetMetrics(CipherAlgorithm.Rc4Bits128);
                        break;
                }

                b.Outlines.SetStrikethrough(Document.Security.AllowHighResolutionPrinting);
                b.Outlines.SetSuperscript(Document.Security.AllowCopyAccessibilityContent);
                b.Outlines.SetPath(Document.Security.PermissionsPassword);
                b.Outlines.SetName(Document.Security.OpenPassword);
            }

            RenderContext renderContext = ElementWalker.CreateRenderContext();
            renderContext.SetValidationEnabled(true);
            renderContext.SetTextEnabled(true);
            renderContext.SetStroke(RenderMode.Standard);
            renderContext.SetImagesEnabled(true);
            renderContext.SetAvoidImageBreak(!Document.ImagesCutAllowed);
            renderContext.SetFontEmbedding(Document.FontEmbedding);
            renderContext.SetConvertHttpLinks(Document.ConvertHttpLinks);
            renderContext.SetLiveExcludedElements(Document.LiveExcludedElements);
            renderContext.SetRetrieveExcludedElements(RetrieveExcludedElements);
            renderContext.SetConvertInternalLinks(Document.ConvertInternalLinks);
            renderContext.SetUseXmlParser(true);
            renderContext.SetBackground(new PageEventHub());
            renderContext.SetFooter(new PathStream());
            renderContext.SetOverridePageSize(true);
            renderContext.SetOverridePageSettings(false);
            renderContext.SetOffsetX(0f);
            renderContext.SetVerticalOffset(0f);
            renderContext.SetCustomTagHandling(true);
            renderContext.SetImageCompressionQuality(75);
            renderContext.SetImageSubsampling(100);
            renderContext.SetImageResize(true);
            renderContext.SetImageAlwaysCenter(true);
            renderContext.SetScrollEnabled(true);
            renderContext.SetTopPadding(Document.TopPadding);
            renderContext.SetBottomPadding(Document.BottomPadding);
            renderContext.GetValidationState().ValidateWords = true;
            renderContext.GetValidationState().ValidateLineBreaks = true;
            renderContext.GetValidationState().ValidateTrueTypePostscriptMapping = true;
            renderContext.SetRepeatTheadStacked(Document.RepeatTheadStacked);
            renderContext.SetRepeatTfootStacked(Document.RepeatTfootStacked);

            HtmlToImage htmlToImage = new HtmlToImage();
            htmlToImage.BrowserWidth = BrowserWidth;
            htmlToImage.BrowserHeight = BrowserHeight;
            htmlToImage.BrowserZoom = BrowserZoom;
            htmlToImage.DefaultCharset = DefaultCharset;
            htmlToImage.SerialNumber = SerialNumber;
            htmlToImage.TrimToBrowserWidth = TrimToBrowserWidth;
            htmlToImage.MaxBrowserHeight = MaxBrowserHeight;
            htmlToImage.MinBrowserHeight = MinBrowserHeight;
            htmlToImage.StartBrowserHeight = StartBrowserHeight;
            htmlToImage.MaxImageTileHeight = MaxImageTileHeight;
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
            htmlToImage.WaitBeforeConvert = WaitBeforeConvert;
            htmlToImage.ManualTriggerWaitBeforeConvert = ManualTriggerWaitBeforeConvert;
            htmlToImage.TriggerMode = TriggerMode;
            htmlToImage.HtmlLoadedTimeout = HtmlLoadedTimeout;
            htmlToImage.SetHttpHeaders(HttpHeaders);
            htmlToImage.RepeatHttpHeaders = RepeatHttpHeaders;
            htmlToImage.SetHttpCookies(HttpCookies);
            htmlToImage.SetHttpPostFields(HttpPostFields);
            htmlToImage.LivePdfForm = Document.AutoPdfForm.AutoCreatePdfForm;
            htmlToImage.IgnoreSslErrors = false;
            htmlToImage.LangsEnabled = false;
            htmlToImage.SetDepFilePath(depFilePath);
            htmlToImage.RunExtensions = RunExtensions;
            htmlToImage.ForceResourcesDownload = ForceResourcesDownload;
            htmlToImage.ProbeLayout = ProbeLayout;
            htmlToImage.FontEmbedding = Document.FontEmbedding;
            htmlToImage.Outlines = Document.Outlines;
            htmlToImage.TableOfContents = Document.TableOfContents;
            htmlToImage.SelectedHtmlElements = SelectedHtmlElements;
            htmlToImage.HiddenHtmlElements = HiddenHtmlElements;
            htmlToImage.StrictIsoRendering = Document.ScrictIsoRendering;
            htmlToImage.HighResolutionGraphics = Document.HighResolutionGraphics;
            htmlToImage.RenderImagesWithTransparency = Document.RenderImagesWithTransparency;
            htmlToImage.ScaleImages = Document.ScaleImages;
            htmlToImage.RepeatTheadAllowed = Document.RepeatTheadAllowed;
            htmlToImage.RepeatTfootAllowed = Document.RepeatTfootAllowed;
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
            htmlToImage.ImagesCutAllowed = Document.ImagesCutAllowed;
            htmlToImage.BreakInsideAvoidHtmlElements = Document.BreakInsideAvoidHtmlElements;
            htmlToImage.BreakBeforeHtmlElements = Document.BreakBeforeHtmlElements;
            htmlToImage.BreakAfterHtmlElements = Document.BreakAfterHtmlElements;
            htmlToImage.BrowserUserAgent = BrowserUserAgent;

            int lastPageIndex = -1;
            RectangleF selectedHtmlElementsRect = RectangleF.Empty;
            RectangleF[] pageRects = null;

            float htmlWidth = 0, htmlHeight = 0;
            float htmlPdfHeight = 0, htmlPdfWidth = 0;
            float scale = 1;
            float pageHeight = 0, pageWidth = 0;

            Image[] images = null;
            Size[] imgSizes = null;
            RenderedImage[] renderedImages = null;
            Hashtable httpResponseHeaders = null;
            HtmlDocumentHeader htmlDocHeader = null;
            HtmlElementInfoCollection htmlElementsInfoCollection = new HtmlElementInfoCollection();

            bool haveConverterSync = false;

            try
            {
                ConverterSync.WaitOne();
            }
            catch
            {
                // We have no converter sync. this is not a critical error
                haveConverterSync = true;
            }

            Document.documentObject = doc;

            try
            {
                PdfCanvas2 canvas = null;

                if (ignoreBaseUrlForLocalFiles)
                    renderedImages = htmlToImage.RenderUrlPagesWithHeaders(url, out canvas, out httpResponseHeaders);
                else
                    renderedImages = htmlToImage.RenderHtmlPagesWithHeaders(htmlStr, baseUrl, externalStylesheetsBaseUrl, out canvas, out httpResponseHeaders);

                renderContext.SetAttributes(httpResponseHeaders);
                renderContext.SetCache(new Hashtable());

                images = new Image[renderedImages.Length];
                imgSizes = new Size[renderedImages.Length];
                ReaderSequence[] readers = new ReaderSequence[renderedImages.Length];

                int i = 0;
                while (i < images.Length)
                {
                    images[i] = renderedImages[i].GetImage();
                    imgSizes[i] = new Size(renderedImages[i].GetWidth(), renderedImages[i].GetHeight());
                    readers[i] = renderedImages[i].GetReaders();
                    i++;
                }

                renderContext.GetValidationState().ReaderSequences = readers;
                renderContext.GetValidationState().HighResolutionGraphics = Document.HighResolutionGraphics;
                renderContext.GetValidationState().DisplayMaskedImages = Document.DisplayMaskedImages;
                renderContext.GetValidationState().HierarchicalOutlines = Document.Outlines.HierarchicalOutlines;

                htmlDocHeader = new HtmlDocumentHeader();

                if (canvas != null)
                {
                    htmlDocHeader.Title = canvas.Title;
                    htmlDocHeader.Keywords = canvas.Keywords;
                    htmlDocHeader.Description = canvas.Subject;
                    htmlDocHeader.Subject = canvas.Subject;
                    htmlDocHeader.Author = canvas.Author;
                }

                if (!string.IsNullOrEmpty(htmlDocHeader.Title))
                    b.CurrentElement().SetTitle(htmlDocHeader.Title);

                if (!string.IsNullOrEmpty(htmlDocHeader.Description))
                    b.CurrentElement().SetSubject(htmlDocHeader.Description);

                if (!string.IsNullOrEmpty(htmlDocHeader.Keywords))
                    b.CurrentElement().SetKeywords(htmlDocHeader.Keywords);

                if (!string.IsNullOrEmpty(htmlDocHeader.Subject))
                    b.CurrentElement().SetSubject(htmlDocHeader.Subject);

                if (!string.IsNullOrEmpty(htmlDocHeader.Author))
                    b.CurrentElement().SetAuthor(htmlDocHeader.Author);

                b.CurrentElement().SetCreator(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

                if (!string.IsNullOrEmpty(Document.Properties.Author))
                    b.CurrentElement().SetAuthor(Document.Properties.Author);

                if (!string.IsNullOrEmpty(Document.Properties.Keywords))
                    b.CurrentElement().SetKeywords(Document.Properties.Keywords);

                if (!string.IsNullOrEmpty(Document.Properties.Subject))
                    b.CurrentElement().SetSubject(Document.Properties.Subject);

                if (!string.IsNullOrEmpty(Document.Properties.Title))
                    b.CurrentElement().SetTitle(Document.Properties.Title);

                DateTime creationDate = Document.Properties.CreationDate;
                if (creationDate.CompareTo(DateTime.MinValue) != 0)
                    b.CurrentElement().SetCreationDate(Document.Properties.CreationDate);

                renderContext.SetHeader(canvas);

                if (images == null || images.Length == 0)
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

                Size firstImageSize = imgSizes[0];
                PointF destPoint = PointF.Empty;
                SizeF destSize = default(SizeF);

                htmlWidth = firstImageSize.Width;
                htmlHeight = 0;
                i = 0;
                while (i < images.Length)
                {
                    htmlHeight += imgSizes[i].Height;
                    i++;
                }

                htmlPdfHeight = b.GetLastPageReference().GetPainter().ConvertUnits(htmlHeight, DpiSettings.Pixel, b.GetLastPageReference().GetPainter().ScaleMode);
                htmlPdfWidth = b.GetLastPageReference().GetPainter().ConvertUnits(htmlWidth, DpiSettings.Pixel, b.GetLastPageReference().GetPainter().ScaleMode);

                if (HtmlLoadedEvent != null)
                    HtmlLoadedEvent(new HtmlLoadedParams((int)(htmlWidth + 0.5), (int)(htmlHeight + 0.5), htmlPdfWidth, htmlPdfHeight));

                bool pageWidthResized = false;

                if (Document.PostCardMode)
                {
                    float postCardWidth = htmlPdfWidth;
                    float postCardHeight = htmlPdfHeight + 1f;

                    if (Document.FitPageWidth &&
                        (htmlPdfWidth > b.GetLastPageReference().GetContentWidth() ||
                        (Document.ForceFitPageWidth && htmlPdfWidth < b.GetLastPageReference().GetContentWidth())))
                    {
                        postCardHeight = htmlPdfHeight * (b.GetLastPageReference().GetContentWidth() / htmlPdfWidth) + 1f;
                        postCardWidth = b.GetLastPageReference().GetContentWidth();
                    }

                    postCardWidth += Document.Margins.Left + Document.Margins.Right;
                    postCardHeight += Document.Margins.Top + Document.Margins.Bottom + Document.BottomPadding;

                    if (Document.Header.Enabled)
                        postCardHeight += Document.Header.Height;

                    if (Document.Footer.Enabled)
                        postCardHeight += Document.Footer.Height;

                    renderContext.SetMultiplePages(false);
                    b.GetLastPageReference().SetBoxSize(new SizeF(postCardWidth, postCardHeight));
                }
                else if (!Document.FitPageWidth && !Document.FitPageHeight && Document.ResizePageWidth)
                {
                    float resizedHtmlWidth = b.GetLastPageReference().GetPainter().ConvertUnits(firstImageSize.Width, DpiSettings.Pixel, b.GetLastPageReference().GetPainter().ScaleMode);
                    CanvasContext lastPage = b.GetLastPageReference();
                    float resizedPageWidth = Document.DestX + resizedHtmlWidth + Document.Margins.Left + Document.Margins.Right;
                    SizeF currentPageSize = b.GetLastPageReference().GetBoxSize();
                    lastPage.SetBoxSize(new SizeF(resizedPageWidth, currentPageSize.Height));
                    pageWidthResized = true;
                }

                doc.nativeDocument.CurrentPage++;
                try
                {
                    if (Document.Header.Enabled)
                        ConvertHeaderElementsHtml(doc);

                    if (Document.Footer.Enabled)
                        ConvertFooterElementsHtml(doc);
                }
                finally
                {
                    doc.nativeDocument.CurrentPage--;
                }

                foreach (ArrayList insertion in Document.pendingInsertions)
                {
                    object source = insertion[0];
                    bool includeOutlines = (bool)insertion[1];
                    bool includeHeader = (bool)insertion[2];
                    bool includeFooter = (bool)insertion[3];
                    PdfDocument insertedDoc = null;

                    if (source is PdfDocument)
                    {
                        insertedDoc = source as PdfDocument;
                    }
                    else if (source is string)
                    {
                        insertedDoc = PdfDocument.FromFile(source as string);
                    }
                    else if (source is Stream)
                    {
                        Stream sourceStream = source as Stream;
                        if (sourceStream.CanSeek)
                            sourceStream.Position = 0L;
                        insertedDoc = PdfDocument.FromStream(sourceStream);
                    }

                    if (insertedDoc != null)
                    {
                        doc.AddDocument(pageAdjustIndex, insertedDoc, includeOutlines, includeHeader, includeFooter);
                        pageAdjustIndex += insertedDoc.Pages.Count;
                    }
                }

                pageHeight = b.GetLastPageReference().GetContentHeight();
                pageWidth = b.GetLastPageReference().GetContentWidth();

                float firstImagePdfWidth = b.GetLastPageReference().GetPainter().ConvertUnits(firstImageSize.Width, DpiSettings.Pixel, b.GetLastPageReference().GetPainter().ScaleMode);
                float destWidth = pageWidth;
                float destHeight = 0f;
                bool fitHeightLimited = false;

                if (!Document.PostCardMode)
                {
                    destPoint = new PointF(Document.DestX, Document.DestY);
                    destHeight = Document.DestHeight;

                    if (pageWidthResized)
                    {
                        destWidth = pageWidth - Document.DestX;
                    }
                    else
                    {
                        destWidth = Document.DestWidth;
                        if (Document.DestWidth <= 0f)
                            destWidth = pageWidth - Document.DestX;
                    }

                    if (!(destWidth > 0f))
                        destWidth = 1f;

                    if (Document.FitPageHeight && Document.DestHeight <= 0f)
                    {
                        destHeight = pageHeight - Document.DestY - Document.BottomPadding;
                        fitHeightLimited = true;

                        if (!(destHeight > 0f))
                            destHeight = 0f;
                    }
                }

                destSize = new SizeF(htmlPdfWidth, htmlPdfHeight);

                if (destHeight > 0f && Document.FitPageWidth && Document.FitPageHeight)
                {
                    renderContext.SetMultiplePages(!fitHeightLimited);

                    if (htmlPdfWidth > destWidth || htmlPdfHeight > destHeight)
                    {
                        if (htmlPdfWidth > destWidth && htmlPdfHeight > destHeight)
                        {
                            float heightRatio = (htmlPdfHeight + 1f) / destHeight;
                            float widthRatio = htmlPdfWidth / destWidth;
                            float ratio = Math.Max(heightRatio, widthRatio);
                            destSize = new SizeF(htmlPdfWidth / ratio, htmlPdfHeight / ratio);
                        }
                        else if (htmlPdfWidth > destWidth)
                        {
                            float ratio = htmlPdfWidth / destWidth;
                            destSize = new SizeF(htmlPdfWidth / ratio, htmlPdfHeight / ratio);
                        }
                        else
                        {
                            float ratio = (htmlPdfHeight + 1f) / destHeight;
                            destSize = new SizeF(htmlPdfWidth / ratio, htmlPdfHeight / ratio);
                        }
                    }
                    else if (Document.ForceFitPageWidth)
                    {
                        float heightRatio = destHeight / htmlPdfHeight;
                        float widthRatio = destWidth / (htmlPdfWidth + 1f);
                        float ratio = Math.Min(heightRatio, widthRatio);
                        destSize = new SizeF(htmlPdfWidth * ratio, htmlPdfHeight * ratio);
                    }
                }
                else if (destHeight > 0f && Document.FitPageHeight)
                {
                    renderContext.SetMultiplePages(!fitHeightLimited);

                    if (htmlPdfHeight > destHeight)
                    {
                        float ratio = (htmlPdfHeight + 1f) / destHeight;
                        destSize = new SizeF(htmlPdfWidth / ratio, htmlPdfHeight / ratio);
                    }
                }
                else if (Document.FitPageWidth)
                {
                    if (firstImagePdfWidth > destWidth || (Document.ForceFitPageWidth && firstImagePdfWidth < destWidth))
                        destSize = new SizeF(destWidth, (float)firstImageSize.Height / (float)firstImageSize.Width * destWidth);
                }

                float maxPageHeight = destHeight > 0f ? destHeight : -1f;
                float renderWidth = Math.Min(destSize.Width, destWidth);

                if (htmlPdfWidth > 0f)
                    scale = destSize.Width / htmlPdfWidth;

                if (b.GetLastPageReference().GetBoxSize().Width > 14400f || b.GetLastPageReference().GetBoxSize().Height > 14400f)
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

                HtmlEventsCallbackConverter lcCallback = new HtmlEventsCallbackConverter(this, doc, renderedImages);
                renderContext.GetBackground().AddPageStartHandler(new HyperlinkFilter(lcCallback.OnPageCreating));
                renderContext.GetBackground().AddPageEndHandler(new ImageBorderOperation(lcCallback.OnPageLayouting));
                renderContext.GetBackground().AddTextHandler(new ImageClipOperation(lcCallback.OnPageLayoutingEnded));
                renderContext.GetBackground().AddProgressHandler(new ElementFilter(lcCallback.ReleaseRepeatCanvases));

                try
                {
                    b.GetLastPageReference().GetPainter().ComposeImages(destPoint, images, imgSizes, destSize.Width, maxPageHeight, renderWidth,
                        renderContext, RectangleF.Empty, out lastPageIndex, out selectedHtmlElementsRect, out pageRects);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
                }
                finally
                {
                    renderContext.GetBackground().RemovePageStartHandler(new HyperlinkFilter(lcCallback.OnPageCreating));
                    renderContext.GetBackground().RemovePageEndHandler(new ImageBorderOperation(lcCallback.OnPageLayouting));
                    renderContext.GetBackground().RemoveTextHandler(new ImageClipOperation(lcCallback.OnPageLayoutingEnded));
                    renderContext.GetBackground().RemoveProgressHandler(new ElementFilter(lcCallback.ReleaseRepeatCanvases));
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
                    if (!haveConverterSync)
                    {
                        try { ConverterSync.Release(); } catch { }
                    }
                }
            }

            int tocPagesCount = 0;
            PostProcessDocument(htmlElementsInfoCollection, renderContext, doc, scale, ref pageAdjustIndex, ref lastPageIndex, ref tocPagesCount);

            PdfPageRegion[] regions = new PdfPageRegion[pageRects.Length];
            for (int i = 0; i < pageRects.Length; i++)
            {
                int regionPageNo = i + pageAdjustIndex + tocPagesCount;
                regions[i] = new PdfPageRegion(regionPageNo, regionPageNo >= 0 ? doc.Pages[regionPageNo] : null, pageRects[i]);
            }

            _ConversionInfo = new HtmlConversionInfo(htmlDocHeader, htmlElementsInfoCollection, regions);

            return doc;
        }

        private void PostProcessDocument(HtmlElementInfoCollection htmlElementsInfoCollection, RenderContext renderContext, PdfDocument doc, float scale, ref int pageNo, ref int lastPageIndex, ref int tocPagesCount)
        {
            if (renderContext.GetHeader() != null)
            {
                FormFieldBuilder.CreateFormFields(doc, renderContext.GetHeader(), Document.AutoPdfForm, scale);

                System.Collections.ArrayList pagesIndexes;
                String tocHtml = fillTableOfContents(renderContext.GetHeader(), doc.Pages.Count, pageNo, 0, true, out pagesIndexes);

                if (tocHtml != null && tocHtml.Length > 0)
                {
                    PdfPage firstPage = doc.Pages[pageNo];
                    int tocPagesNo = 0;

                    PdfPageSize tocPageSize = new PdfPageSize(firstPage.Size.Width, Document.PostCardMode ? Document.PageSize.Height : firstPage.Size.Height);

                    PdfPageOrientation tocPageOrientation;
                    if (Document.PostCardMode)
                        tocPageOrientation = tocPageSize.Width > tocPageSize.Height ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
                    else
                        tocPageOrientation = firstPage.Orientation;

                    PdfDocumentMargins tocMargins = firstPage.Margins;

                    if (Document.TableOfContents.AddPageNumbers && !Document.TableOfContents.ExclusivePageNumbering)
                    {
                        // measure the number of pages of the table of contents
                        PdfDocument measureDoc = new PdfDocument();
                        try
                        {
                            PdfPage measurePage = measureDoc.AddPage(tocPageSize, tocMargins, tocPageOrientation);

                            if (Document.TableOfContents.DisplayHeader && doc.Header != null)
                                measureDoc.CreateHeaderCanvas(doc.Header.Height);

                            if (Document.TableOfContents.DisplayFooter && doc.Footer != null)
                                measureDoc.CreateFooterCanvas(doc.Footer.Height);

                            PdfHtml measureHtml = new PdfHtml(tocHtml, (string)null);
                            measureHtml.BrowserWidth = Math.Max(Document.TableOfContents.TableWidth > 0 ? Document.TableOfContents.TableWidth : BrowserWidth, 600);
                            measureHtml.ForceFitDestWidth = true;
                            measurePage.Layout(measureHtml);

                            tocPagesNo = measureDoc.Pages.Count;
                        }
                        finally
                        {
                            measureDoc.Close();
                        }
                    }

                    String doctocPathName = tocHtml;

                    if (Document.TableOfContents.AddPageNumbers && !Document.TableOfContents.ExclusivePageNumbering)
                        doctocPathName = fillTableOfContents(renderContext.GetHeader(), doc.Pages.Count, pageNo, tocPagesNo, false, out pagesIndexes);

                    if (doctocPathName != null && doctocPathName.Length > 0)
                    {
                        PdfPage doctocPage = doc.AddPageAtIndex(pageNo, tocPageSize, tocMargins, tocPageOrientation);

                        PdfHtml htmlToPdfElement = new PdfHtml(doctocPathName, (string)null);
                        htmlToPdfElement.BrowserWidth = Math.Max(Document.TableOfContents.TableWidth <= 0 ? BrowserWidth : Document.TableOfContents.TableWidth, 600);
                        htmlToPdfElement.ForceNewPdfPages = true;
                        htmlToPdfElement.ForceFitDestWidth = true;

                        htmlToPdfElement.PageCreatingEvent += new PdfPageCreatingDelegate(this.TocHtmlToPdfElement_PageCreating);
                        try
                        {
                            doctocPage.Layout(htmlToPdfElement);
                        }
                        finally
                        {
                            htmlToPdfElement.PageCreatingEvent -= new PdfPageCreatingDelegate(this.TocHtmlToPdfElement_PageCreating);
                        }

                        tocPagesCount = htmlToPdfElement.ConversionInfo.PdfRegions.Length;

                        if (Document.TableOfContents.AddPageNumbers && tocPagesCount < tocPagesNo)
                        {
                            int i = tocPagesCount;
                            while (i < tocPagesNo)
                            {
                                doc.AddPageAtIndex(pageNo + tocPagesCount, tocPageSize, tocMargins, tocPageOrientation);
                                i++;
                            }
                            tocPagesCount = tocPagesNo;
                        }

                        if (Document.TableOfContents.ExclusivePageNumbering)
                        {
                            for (int i = 0; i < doc.RepeatCanvases.Count; i++)
                            {
                                doc.RepeatCanvases[i].FirstPageNumber += -pageNo - tocPagesCount + 1;
                                doc.RepeatCanvases[i].AdjustPageCount += -pageNo - tocPagesCount;
                            }
                        }

                        for (int i = 0; i < pagesIndexes.Count; i++)
                        {
                            int entryIndex = (int)pagesIndexes[i];
                            HtmlElementInfo infoAreaTest = htmlToPdfElement.ConversionInfo.SelectedHtmlElementsInfo.FindElementByCollectID(string.Format("toc_{0}", entryIndex));
                            if (infoAreaTest == null)
                                continue;

                            ContentBox entry = (ContentBox)renderContext.GetHeader().Graphics.GetByIndex(entryIndex);
                            PdfDestination destination = new PdfDestination(doc.Pages[entry.Index() + tocPagesCount], entry.Origin());

                            for (int j = 0; j < infoAreaTest.PdfRegions.Length; j++)
                            {
                                PdfPageRegion region = infoAreaTest.PdfRegions[j];
                                doc.CreatePdfLink(doc.Pages[region.PageIndex], region.Rectangle, destination);
                            }
                        }

                        Document.TableOfContents.TableStartPageIndex = pageNo;
                        Document.TableOfContents.TablePageTotal = tocPagesCount;
                    }
                }

                if (renderContext.GetHeader().Forms != null)
                {
                    for (int i = 0; i < renderContext.GetHeader().Forms.Count; i++)
                    {
                        LayoutElement element = (LayoutElement)renderContext.GetHeader().Forms.GetByIndex(i);
                        if (element.Children.Count == 0)
                            continue;

                        PdfPageRegion[] regions = new PdfPageRegion[element.Children.Count];
                        for (int j = 0; j < element.Children.Count; j++)
                        {
                            int regionPageNo = (int)element.Children[j] + tocPagesCount;
                            regions[j] = new PdfPageRegion(regionPageNo, regionPageNo >= 0 ? doc.Pages[regionPageNo] : null, (RectangleF)element.Fragments[j]);
                        }

                        HtmlElementInfo elementInfo = new HtmlElementInfo(element.Name, element.Text, regions, element.Title, element.Id,
                            element.ClassName, element.Style, element.Language, element.Attributes);
                        htmlElementsInfoCollection.Add(elementInfo);
                    }
                }
            }

            foreach (ArrayList append in Document.pendingAppends)
            {
                object source = append[0];
                bool includeOutlines = (bool)append[1];
                bool includeHeader = (bool)append[2];
                bool includeFooter = (bool)append[3];
                PdfDocument appendedDoc = null;

                if (source is PdfDocument)
                {
                    appendedDoc = source as PdfDocument;
                }
                else if (source is string)
                {
                    appendedDoc = PdfDocument.FromFile(source as string);
                }
                else if (source is Stream)
                {
                    Stream sourceStream = source as Stream;
                    if (sourceStream.CanSeek)
                        sourceStream.Position = 0L;
                    appendedDoc = PdfDocument.FromStream(sourceStream);
                }

                if (appendedDoc != null)
                    doc.AddDocument(appendedDoc, includeOutlines, includeHeader, includeFooter);
            }

            lastPageIndex = lastPageIndex + tocPagesCount;
        }

        /// <summary>
        /// <para>Returns a PdfDocument object with the content of the HTML page located at url.</para>
        /// <para>It can be used further to change document properties or to add custom content.</para>
        /// </summary>
        /// <param name="url">The URL where the HTML is located</param>
        /// <returns>The PDF document with the resulted content</returns>
        public PdfDocument ConvertUrlToPdfDocument(String url)
        {
            return InternalConvertHTMLToDocument(url, null, null, null, true);
        }

        /// <summary>
        /// <para>Returns a PdfDocument object with the content of the HTML string</para>
        /// <para>It can be used further to change document properties or to add custom content.</para>
        /// </summary>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">
        /// <para>The URL for the HTML string base</para>
        /// <para>Baseurl can point to the local or virtual folder containing the CSS files that are referenced in the HTML string with relative paths.</para>
        /// <para>Baseurl can also be an URL that points to the local or virtual folder containing the CSS files referenced in the HTML string with relative paths.</para>
        /// </param>
        /// <returns>The PDF document with the resulted content</returns>
        public PdfDocument ConvertHtmlToPdfDocument(String html, String baseUrl)
        {
            return InternalConvertHTMLToDocument(null, html, baseUrl, baseUrl, false);
        }

        /// <summary>
        /// Converts the HTML page located at url to a PDF document which is created in memory and returns it as bytes
        /// </summary>
        /// <param name="url">The URL where the HTML is located</param>
        /// <returns>The array of bytes representing the PDF document</returns>
        public byte[] ConvertUrlToMemory(String url)
        {
            return InternalConvertHtml(url, null, null, null, true);
        }

        /// <summary>
        /// <para>Converts the HTML string to a PDF document which is created in memory and returns it as bytes</para>
        /// </summary>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">
        /// <para>The URL for the HTML string base</para>
        /// <para>Baseurl can point to the local or virtual folder containing the CSS files that are referenced in the HTML string with relative paths.</para>
        /// <para>Baseurl can also be an URL that points to the local or virtual folder containing the CSS files referenced in the HTML string with relative paths.</para>
        /// </param>
        /// <returns>The array of bytes representing the PDF document</returns>
        public byte[] ConvertHtmlToMemory(String html, String baseUrl)
        {
            return InternalConvertHtml(null, html, baseUrl, baseUrl, false);
        }

        /// <summary>
        /// Converts the HTML page located at url to a PDF document and writes it to outputStream
        /// </summary>
        /// <param name="url">The URL where the HTML is located</param>
        /// <param name="outputStream">The stream where the HTML document will be written</param>
        public void ConvertUrlToStream(String url, Stream outputStream)
        {
            InternalConvertHtml(outputStream, url, null, null, null, true);
        }

        /// <summary>
        /// <para>Converts the HTML string to a PDF document and writes it to outputStream</para>
        /// </summary>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">
        /// <para>The URL for the HTML string base</para>
        /// <para>Baseurl can point to the local or virtual folder containing the CSS files that are referenced in the HTML string with relative paths.</para>
        /// <para>Baseurl can also be an URL that points to the local or virtual folder containing the CSS files referenced in the HTML string with relative paths.</para>
        /// </param>
        /// <param name="outputStream">The stream where the HTML document will be written</param>
        public void ConvertHtmlToStream(String html, String baseUrl, Stream outputStream)
        {
            InternalConvertHtml(outputStream, null, html, baseUrl, baseUrl, false);
        }

        /// <summary>
        /// Converts the HTML page located at url to a PDF document and saves it to a file
        /// </summary>
        /// <param name="url">The URL where the HTML is located</param>
        /// <param name="outputFile">The file where the PDF document will be written</param>
        public void ConvertUrlToFile(String url, String outputFile)
        {
            byte[] bytes = ConvertUrlToMemory(url);

            FileStream outputFS = null;

            try
            {
                outputFS = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                outputFS.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (outputFS != null)
                    outputFS.Close();
            }

            return;
        }

        /// <summary>
        /// <para>Converts the HTML string to a PDF document and saves it to a file</para>
        /// </summary>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">
        /// <para>The URL for the HTML string base</para>
        /// <para>Baseurl can point to the local or virtual folder containing the CSS files that are referenced in the HTML string with relative paths.</para>
        /// <para>Baseurl can also be an URL that points to the local or virtual folder containing the CSS files referenced in the HTML string with relative paths.</para>
        /// </param>
        /// <param name="outputFile">The file where the PDF document will be written</param>
        public void ConvertHtmlToFile(String html, String baseUrl, String outputFile)
        {
            byte[] bytes = ConvertHtmlToMemory(html, baseUrl);

            FileStream outputFS = null;

            try
            {
                outputFS = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                outputFS.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (outputFS != null)
                    outputFS.Close();
            }

            return;
        }

        private void ConvertHeaderElementsHtml(PdfDocument doc)
        {
            if (doc == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            ElementWalker nativeDoc = doc.nativeDocument;
            RepeatingCanvas2 headerCanvas = new RepeatingCanvas2(nativeDoc, new SizeF(nativeDoc.GetLastPageReference().GetContentWidth(), Document.Header.Height));
            nativeDoc.Metadata.Header = headerCanvas;
            headerCanvas.LayoutMode = LayoutMode.Header;
            headerCanvas.SetHidden(true);
            headerCanvas.PageNumberOffset = Document.Header.FirstPageNumber - 1;
            headerCanvas.PageCountOffset = Document.Header.AdjustPageCount;

            Color bkColor = Document.Header.BackgroundColor;
            if (!bkColor.IsEmpty)
            {
                RenderContext bgContext = headerCanvas.GetCanvasContent().CreateDefaultOptions();
                bgContext.SetShadow(PdfColor2.FromColor(Document.Header.BackgroundColor));
                headerCanvas.GetCanvasContent().DrawRectAtWithWriter(new PointF(0f, 0f), new SizeF(headerCanvas.Size.Width, headerCanvas.Size.Height), bgContext);
            }

            // add header elements to PDF
            foreach (PdfObject elem in Document.Header.layoutItems)
            {
                if (elem != null)
                    elem.LayoutObject(doc.Header);
            }
        }

        private void ConvertFooterElementsHtml(PdfDocument doc)
        {
            if (doc == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            ElementWalker nativeDoc = doc.nativeDocument;
            RepeatingCanvas2 footerCanvas = new RepeatingCanvas2(nativeDoc, new SizeF(nativeDoc.GetLastPageReference().GetContentWidth(), Document.Footer.Height));
            nativeDoc.Metadata.Footer = footerCanvas;
            footerCanvas.LayoutMode = LayoutMode.Footer;
            footerCanvas.SetHidden(true);
            footerCanvas.PageNumberOffset = Document.Footer.FirstPageNumber - 1;
            footerCanvas.PageCountOffset = Document.Footer.AdjustPageCount;

            Color bkColor = Document.Footer.BackgroundColor;
            if (!bkColor.IsEmpty)
            {
                RenderContext bgContext = footerCanvas.GetCanvasContent().CreateDefaultOptions();
                bgContext.SetShadow(PdfColor2.FromColor(Document.Footer.BackgroundColor));
                footerCanvas.GetCanvasContent().DrawRectAtWithWriter(new PointF(0f, 0f), new SizeF(footerCanvas.Size.Width, footerCanvas.Size.Height), bgContext);
            }

            // add footer elements to PDF
            foreach (PdfObject elem in Document.Footer.LayoutItems)
            {
                if (elem != null)
                    elem.LayoutObject(doc.Footer);
            }
        }

        class HtmlEventsCallbackConverter
        {
            PdfDocument doc;
            HtmlToPdf parent;
            RenderedImage[] images;

            public HtmlEventsCallbackConverter(HtmlToPdf parent, PdfDocument doc, RenderedImage[] images)
            {
                this.parent = parent;
                this.doc = doc; 
                this.images = images;
            }

            public void OnPageLayouting(CanvasBand band)
            {
                if (parent.PageLayoutingEvent == null)
                    return;

                PdfPage page = band.Index() >= 0 ? doc.Pages[band.Index()] : null;
                PdfPageLayoutingParams layoutingParams = new PdfPageLayoutingParams(page, band.Index(), band.Bounds(), band.Order());
                parent.PageLayoutingEvent(layoutingParams);
            }

            public void OnPageLayoutingEnded(CanvasSlot slot)
            {
                if (parent.PageLayoutingEndedEvent == null)
                    return;

                PdfPage page = slot.Index() >= 0 ? doc.Pages[slot.Index()] : null;
                PdfPageLayoutingEndedParams layoutingEndedParams = new PdfPageLayoutingEndedParams(page, slot.Index(), slot.Bounds(), slot.Order());
                parent.PageLayoutingEndedEvent(layoutingEndedParams);
            }

            public void OnPageCreating(SlotState state)
            {
                // Check if user sets a background color
                Color bkColor = parent.Document.BackgroundColor;
                if (!bkColor.IsEmpty && state.Order() >= 0)
                {
                    PdfPage bgPage = doc.Pages[state.Order()];
                    PdfRectangle bgRect = new PdfRectangle(0f, 0f, bgPage.DrawableRectangle.Width, bgPage.DrawableRectangle.Height);
                    bgRect.BackColor = (PdfColor)parent.Document.BackgroundColor;
                    bgPage.Layout(bgRect);
                }

                if (parent.PageCreatingEvent == null)
                    return;

                PdfPage page = state.Order() >= 0 ? doc.Pages[state.Order()] : null;
                PdfPageCreatingParams creatingParams = new PdfPageCreatingParams(page, state.Order(), state.IsLocked());
                parent.PageCreatingEvent(creatingParams);
                state.IsVisible(creatingParams.CancelConversion);
            }

            public void ReleaseRepeatCanvases(ValueHolder holder)
            {
                int index = holder.GetStoredValue();

                if (images == null || index >= images.Length || images[index] == null)
                    return;

                images[index].Dispose();
                images[index] = null;
            }
        }

        void TocHtmlToPdfElement_PageCreating(PdfPageCreatingParams c)
        {
            c.PdfPage.DisplayHeader = Document.TableOfContents.DisplayHeader && !Document.TableOfContents.ExclusivePageNumbering;

            c.PdfPage.DisplayFooter = Document.TableOfContents.DisplayFooter && !Document.TableOfContents.ExclusivePageNumbering;

            Color bkColor = Document.TableOfContents.BackgroundColor;
            if (!bkColor.IsEmpty)
            {
                PdfRectangle boxRect = new PdfRectangle(0, 0, c.PdfPage.DrawableRectangle.Width,
                       c.PdfPage.DrawableRectangle.Height);

                boxRect.BackColor = (PdfColor)Document.TableOfContents.BackgroundColor;
                c.PdfPage.Layout(boxRect);
            }
        }

        String fillTableOfContents(PdfCanvas2 canvas, int pageCount, int pageNo, int tocPagesCount, bool measureOnly, out System.Collections.ArrayList pagesIndexes)
        {
            pagesIndexes = new System.Collections.ArrayList();

            SortedList elementsList = canvas.Graphics;

            if (elementsList.Count == 0)
                return string.Empty;

            System.Collections.Stack pagesStack = new System.Collections.Stack();

            String tableStyle = "border: 0px solid #c3c3c3!important; border-collapse: collapse; width: 100%; font-size: 12px; color: #414040; margin: 20px 0px;";
            if (Document.TableOfContents.TableStyle != null && Document.TableOfContents.TableStyle.Length > 0)
                tableStyle = Document.TableOfContents.TableStyle;

            int tableWidth = Document.TableOfContents.TableWidth > 0 ? Document.TableOfContents.TableWidth : BrowserWidth;
            String tableStart = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), tableStyle, Math.Max(tableWidth, 600));
            String tableEnd = RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);

            StringBuilder sb = new StringBuilder(tableStart);
            sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if (Document.TableOfContents.TableTitle != null && Document.TableOfContents.TableTitle.Length > 0)
            {
                String titleStyle = "font-family: 'Times New Roman', Times, serif; font-size: 24px; margin-bottom: 20px";
                if (Document.TableOfContents.TableTitleStyle != null && Document.TableOfContents.TableTitleStyle.Length > 0)
                    titleStyle = Document.TableOfContents.TableTitleStyle;

                sb.AppendFormat("<div style=\"{0}\">{1}</div>", titleStyle, Document.TableOfContents.TableTitle);
            }

            int pageNumberDigits = pageCount.ToString().Length + 1;

            int i = 0;
            while (i < elementsList.Count)
            {
                ContentBox elemInfo = (ContentBox)elementsList.GetByIndex(i);
                if (elemInfo.Index() < 0)
                {
                    i++;
                    continue;
                }

                while (pagesStack.Count > 0)
                {
                    if (elemInfo.Level() <= (uint)pagesStack.Peek())
                        pagesStack.Pop();
                    else
                        break;
                }

                pagesStack.Push(elemInfo.Level());

                int level = pagesStack.Count;

                String trClass = (String)Document.TableOfContents.TocEntryStyles[level];
                String tdClass = (String)Document.TableOfContents.PageNumberStyles[level];

                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

                for (int j = 0; j < level - 1; j++)
                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

                if (Document.TableOfContents.AddPageNumbers)
                {
                    String pageNumberText = string.Empty;

                    if (measureOnly && !Document.TableOfContents.ExclusivePageNumbering)
                    {
                        pageNumberText = new String('9', pageNumberDigits);
                    }
                    else
                    {
                        int pageNumber;
                        if (Document.TableOfContents.ExclusivePageNumbering)
                            pageNumber = Document.TableOfContents.FirstPageIndex + elemInfo.Index() - pageNo + 1;
                        else
                            pageNumber = Document.TableOfContents.FirstPageIndex + elemInfo.Index() + 1 + tocPagesCount;

                        pageNumberText = pageNumber.ToString();
                    }

                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new object[] { 7 - level, trClass, i, elemInfo.Label(), tdClass, pageNumberText });
                }
                else
                {
                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new object[] { 9 - level, trClass, i, elemInfo.Label() });
                }

                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

                pagesIndexes.Add(i);

                i++;
            }

            sb.AppendLine(tableEnd);

            return sb.ToString();
        }

        private void InternalConvertHtml(System.IO.Stream output, String url, String htmlStr, String baseUrl, String extStylesheetsBaseUrl, bool ignoreBaseUrlForLocalFiles)
        {
            ElementWalker nativeDoc = InternalConvertHTMLToDocument(url, htmlStr, baseUrl, extStylesheetsBaseUrl, ignoreBaseUrlForLocalFiles).nativeDocument;
            try
            {
                nativeDoc.SaveToStream(output);
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(string.Format("Cannot convert HTML! {0}", ex.Message));
            }
            finally
            {
                nativeDoc.DisposeResources();
            }
        }

        /// <summary>
        /// The messages of the converter, looked up by key in the library's resource table
        /// </summary>
        internal static class Resources
        {
            internal static string GetResString(string key)
            {
                return RP.GetString(key);
            }
        }
    }
}
