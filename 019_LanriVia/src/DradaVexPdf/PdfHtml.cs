using DradaVexPdf;
using LanriVia;
using System;

namespace DradaVexPdf
{
    // Summary:
    //     This object prints the actual PDF document contained in the HTML page retrieved
    //     from at given URL address or source code passed as string.
    public partial class PdfHtml : HtmlObjectBase
    {
        // Summary:
        //     Occurs when a new PDF page was inserted that should be customized for current
        //     header/footer.
        public event PdfPageCreatingDelegate PageCreatingEvent
        {
            add
            {
                pageCreatingHandler += value;
            }
            remove
            {
                pageCreatingHandler -= value;
            }
        }

        //
        // Summary:
        //     Occurs when a top HTML element is wrapped on a PDF page.
        public event PdfPageLayoutingDelegate PageLayoutingEvent
        {
            add
            {
                pageLayoutingHandler += value;
            }
            remove
            {
                pageLayoutingHandler -= value;
            }
        }

        // Summary:
        //     Occurs after a top HTML element was wrapped on a PDF page.
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent
        {
            add
            {
                pageLayoutingEndedHandler += value;
            }
            remove
            {
                pageLayoutingEndedHandler -= value;
            }
        }

        //
        // Summary:
        //     Occurs after Html was loaded. Also triggered for each new created repeated header
        //     or footer.
        public event HtmlLoadedDelegate HtmlLoadedEvent
        {
            add
            {
                htmlLoadedHandler += value;
            }
            remove
            {
                htmlLoadedHandler -= value;
            }
        }

        public PdfHtml()
        {
            destX = 0f;
            destY = 0f;
            destWidth = -1f;
            destHeight = -1f;
            html = string.Empty;
            baseUrl = null;
            convertUrl = false;
        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   url:
        //     The URL address of the Html page to print. This can be loaded from HTTP, HTTPS,
        //     FTP or FILE protocol.
        public PdfHtml(string url)
            : this(0f, 0f, -1f, -1f, url)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   url:
        //     The URL address of the Html page to print. This can be loaded from HTTP, HTTPS,
        //     FTP or FILE protocol.
        public PdfHtml(float destX, float destY, string url)
            : this(destX, destY, -1f, -1f, url)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destWidth:
        //     The width of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   url:
        //     The URL address of the Html page to print. This can be loaded from HTTP, HTTPS,
        //     FTP or FILE protocol.
        public PdfHtml(float destX, float destY, float destWidth, string url)
            : this(destX, destY, destWidth, -1f, url)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destWidth:
        //     The width of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   destHeight:
        //     The height of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   url:
        //     The URL address of the Html page to print. This can be loaded from HTTP, HTTPS,
        //     FTP or FILE protocol.
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string url)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.url = url;
            convertUrl = true;
        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   html:
        //     The Html source code to convert.
        //
        //   baseUrl:
        //     The base URL used to resolve relative URLs in the Html source code. For example
        //     if the html source code contains links to files like images or css then relative
        //     to the base URL will the files be retrieved.
        public PdfHtml(string html, string baseUrl)
            : this(0f, 0f, -1f, -1f, html, baseUrl)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   html:
        //     The Html source code to convert.
        //
        //   baseUrl:
        //     The base URL used to resolve relative URLs in the Html source code. For example
        //     if the html source code contains links to files like images or css then relative
        //     to the base URL will the files be retrieved.
        public PdfHtml(float destX, float destY, string html, string baseUrl)
            : this(destX, destY, -1f, -1f, html, baseUrl)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destWidth:
        //     The width of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   html:
        //     The Html source code to convert.
        //
        //   baseUrl:
        //     The base URL used to resolve relative URLs in the Html source code. For example
        //     if the html source code contains links to files like images or css then relative
        //     to the base URL will the files be retrieved.
        public PdfHtml(float destX, float destY, float destWidth, string html, string baseUrl)
            : this(destX, destY, destWidth, -1f, html, baseUrl)
        {

        }

        //
        // Summary:
        //     Constructs a new instance of the PdfHtml class.
        //
        // Parameters:
        //   destX:
        //     The X coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destY:
        //     The Y coordinate of the area where the Html page will be printed, in points. (1
        //     point = 1/72 inch = 0.035 cm)
        //
        //   destWidth:
        //     The width of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   destHeight:
        //     The height of the area where the Html page will be printed, in points. (1 point
        //     = 1/72 inch = 0.035 cm)
        //
        //   html:
        //     The Html source code to convert.
        //
        //   baseUrl:
        //     The base URL used to resolve relative URLs in the Html source code. For example
        //     if the html source code contains links to files like images or css then relative
        //     to the base URL will the files be retrieved.
        public PdfHtml(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
        {
            this.destX = destX;
            this.destY = destY;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            this.html = html;
            this.baseUrl = baseUrl;
            convertUrl = false;
        }

        //
        // Summary:
        //     Gets or sets the URL of the page to convert.
        public string UrlToConvert
        {
            get
            {
                if (convertUrl)
                {
                    return url;
                }
                return null;
            }
            set
            {
                url = value;
                convertUrl = true;
            }
        }

        //
        // Summary:
        //     Gets or sets the html code to be converted to PDF.
        public virtual string HtmlToConvert
        {
            get
            {
                if (convertUrl)
                {
                    return null;
                }
                return html;
            }
            set
            {
                html = value;
                convertUrl = false;
            }
        }

        //
        // Summary:
        //     Gets or sets the base URL used to resolve relative URLs in html code.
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

        // Summary:
        //     Gets or sets the X coordinate of the area where the Html page will be printed,
        //     in points. (1 point = 1/72 inch = 0.035 cm)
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

        //
        // Summary:
        //     Gets or sets the Y coordinate of the area where the Html page will be printed,
        //     in points. (1 point = 1/72 inch = 0.035 cm)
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

        //
        // Summary:
        //     Gets or sets the width of the area where the Html page will be printed, in points.
        //     If -1 (default value) the area clipped when convert the top Html page will be
        //     used as Html width. (1 point = 1/72 inch = 0.035 cm)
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

        //
        // Summary:
        //     Gets or sets the height of the area where the Html page will be printed, in points.
        //     If -1 (default value) the area clipped when convert the top Html page will be
        //     used as Html height. (1 point = 1/72 inch = 0.035 cm)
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

        // Summary:
        //     Gets or sets a value specifying the top clip padding distance supported past
        //     the top of PDF pages, in points.
        public float TopPadding
        {
            get
            {
                return topPadding;
            }
            set
            {
                topPadding = value;
            }
        }

        //
        // Summary:
        //     Gets or sets a value specifying the bottom free clip padding distance supported
        //     before the bottom of PDF pages, in points.
        public float BottomPadding
        {
            get
            {
                return bottomPadding;
            }
            set
            {
                bottomPadding = value;
            }
        }

        //
        // Summary:
        //     Gets or sets a value specifying if PDF cropping should be used when the Html
        //     page is converted. Default value is false.
        public bool Cropping
        {
            get
            {
                return cropping;
            }
            set
            {
                cropping = value;
            }
        }

        //
        // Summary:
        //     Gets or sets a value specifying whether fonts used in html code should be embeded
        //     into PDF True to embed fonts, false otherwise. Default value is true, fonts are
        //     embedded into PDF.
        public bool FontEmbedding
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

        //
        // Summary:
        //     Gets or sets a value specifying whether the ISO 32000 PDF standard must be used
        //     when converting the html code to PDF true to use strict ISO PDF specifications,
        //     false to allow features from ISO PDF standard 2.0. Default value is true, the
        //     output is strict ISO standard.
        public bool StrictIsoRendering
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

        //
        // Summary:
        //     Gets or sets a value specifying if vector drawings and text used by javascript
        //     should be rendered at higher resolution than default. Default value is true.
        public bool HighResolutionGraphics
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

        //
        // Summary:
        //     Gets or sets a value specifying whether transparency should be kept when rendering
        //     images in PDF True to render images with transparency, false otherwise. Default
        //     value is true.
        public bool RenderImagesWithTransparency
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

        //
        // Summary:
        //     Gets or sets a value specifying if images should be scaled when they do not fit
        //     on a PDF page true to scale images that are wider than PDF page, false otherwise.
        //     Default value is false.
        public bool ScaleImages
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

        //
        // Summary:
        //     Gets or sets a value specifying if images that are bigger than PDF page should
        //     be displayed cropped true to allow portions of the image to fall outside of the
        //     PDF page, false otherwise. Default value is false.
        public bool DisplayMaskedImages
        {
            get
            {
                return displayMaskedImages;
            }
            set
            {
                displayMaskedImages = value;
            }
        }

        //
        // Summary:
        //     Gets or sets a value specifying if <thead> tag should be repeated at the top
        //     of each PDF page when the Html table breaks across pages.
        public bool RepeatTheadAllowed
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

        //
        // Summary:
        //     Gets or sets a value specifying if <tfoot> tag should be repeated at the bottom
        //     of each PDF page when the Html table breaks across pages.
        public bool RepeatTfootAllowed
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

        // Summary:
        //     Gets or sets a value specifying whether thead tag should be repeated after a
        //     row that was inserted by row splitting when table breaks across pages.
        public bool RepeatTheadStacked
        {
            get
            {
                return repeatTheadStacked;
            }
            set
            {
                repeatTheadStacked = value;
            }
        }

        //
        // Summary:
        //     Gets or sets a value specifying whether tfoot tag should be repeated before a
        //     row that was inserted by row splitting when table breaks across pages.
        public bool RepeatTfootStacked
        {
            get
            {
                return repeatTfootStacked;
            }
            set
            {
                repeatTfootStacked = value;
            }
        }

        //
        // Summary:
        //     Gets or sets an array of tags names from html code that should not be written
        //     on the PDF document.
        public string[] HiddenHtmlElements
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

        //
        // Summary:
        //     Gets or sets a value specifying whether to render the fonts from the operating
        //     system used to convert as Type3 fonts in case the embedded fonts in PDF are insufficient
        //     for a complete HTML rendering. Default value is true.
        public bool RenderPostScriptFonts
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

        //
        // Summary:
        //     Gets or sets a value specifying whether the PDF document should have a table
        //     of contents structure based on the h1 - h6 html tags present in the html page.
        //     Default value is true.
        public bool EnableTableOfContents
        {
            get
            {
                return enableTableOfContents;
            }
            set
            {
                enableTableOfContents = value;
            }
        }

        //
        // Summary:
        //     Gets an object used to specify the settings for creating PDF form controls based
        //     on html input and textarea tags.
        public AutoPdfForm AutoPdfForm
        {
            get
            {
                return autoPdfForm;
            }
        }

        private bool fontEmbedding = true;
        private bool strictIsoRendering = true;
        private bool highResolutionGraphics = true;
        private bool renderImagesWithTransparency = true;
        private bool scaleImages;
        private bool displayMaskedImages;
        private bool repeatTheadAllowed = true;
        private bool repeatTfootAllowed = true;
        private bool repeatTheadStacked = true;
        private bool repeatTfootStacked = true;
        private float destX;
        private float destY;
        private float destWidth = -1f;
        private float destHeight = -1f;
        private float topPadding;
        private float bottomPadding;
        private bool convertUrl = true;
        private string url;
        internal bool keepPdfPages;
        private bool cropping;
        private string html;
        private string baseUrl;
        private bool renderPostScriptFonts = true;
        private bool enableTableOfContents = true;
        private string[] hiddenHtmlElements;
        private AutoPdfForm autoPdfForm = new AutoPdfForm();
        private PdfPageCreatingDelegate pageCreatingHandler;
        private PdfPageLayoutingDelegate pageLayoutingHandler;
        private PdfPageLayoutingEndedDelegate pageLayoutingEndedHandler;
        private HtmlLoadedDelegate htmlLoadedHandler;

        private class EventRouter
        {
            private PdfDocument document;
            private PdfHtml owner;
            private RenderedImage[] images;

            public EventRouter(PdfHtml owner, PdfDocument document, RenderedImage[] images)
            {
                this.owner = owner;
                this.document = document;
                this.images = images;
            }

            public void RaisePageLayouting(CanvasBand band)
            {
                if (owner.pageLayoutingHandler == null)
                {
                    return;
                }
                PdfPage page = band.Index() >= 0 ? document.Pages[band.Index()] : null;
                PdfPageLayoutingParams layoutingParams = new PdfPageLayoutingParams(page, band.Index(), band.Bounds(), band.Order());
                owner.pageLayoutingHandler(layoutingParams);
            }

            public void RaisePageLayoutingEnded(CanvasSlot slot)
            {
                if (owner.pageLayoutingEndedHandler == null)
                {
                    return;
                }
                PdfPage page = slot.Index() >= 0 ? document.Pages[slot.Index()] : null;
                PdfPageLayoutingEndedParams layoutingEndedParams = new PdfPageLayoutingEndedParams(page, slot.Index(), slot.Bounds(), slot.Order());
                owner.pageLayoutingEndedHandler(layoutingEndedParams);
            }

            public void RaisePageCreating(SlotState state)
            {
                if (owner.pageCreatingHandler == null)
                {
                    return;
                }
                PdfPage page = state.Order() >= 0 ? document.Pages[state.Order()] : null;
                PdfPageCreatingParams creatingParams = new PdfPageCreatingParams(page, state.Order(), state.IsLocked());
                owner.pageCreatingHandler(creatingParams);
                state.IsVisible(creatingParams.CancelConversion);
            }

            public void ReleaseConvertedImages(ValueHolder holder)
            {
                int index = holder.GetStoredValue();
                if (images == null || index >= images.Length || images[index] == null)
                {
                    return;
                }
                images[index].Dispose();
                images[index] = null;
            }
        }
    }
}
