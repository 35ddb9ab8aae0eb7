/*
 * Holds the browser, network, page-break, link and rendering settings for HTML-based drawable
 * objects, as plain fields behind get/set properties. The class is abstract and its constructor is
 * internal, so only types in the same assembly can derive from it. That constructor creates the
 * header, cookie, authentication, impersonation, outline and post-field objects, and the proxy
 * comes from a field initializer. These seven objects are exposed through getter-only properties,
 * so callers configure them in place instead of replacing them. Setters store values as given,
 * without range checks; only the WaitBeforeConvert setter does anything more, by also choosing
 * TriggerMode.
 */
namespace DradaVexPdf
{
    /// <summary>
    /// Adds state to PdfDrawableObject and no behaviour of its own: apart from the
    /// WaitBeforeConvert setter, every member here just stores or returns a field.
    /// </summary>
    public abstract class HtmlObjectBase : PdfDrawableObject
    {
        /// <summary>
        /// Fields without an initializer start at the C# default: 0 for the int heights and delays,
        /// false for the flags, null for the strings and arrays, and the enum's zero value for
        /// triggerMode.
        /// </summary>
        private int browserHeight;
        private bool trimToBrowserWidth;
        private int maxBrowserHeight;
        private int minBrowserHeight;
        private int startBrowserHeight;
        private string convertedHtmlElementSelector;
        private string[] selectedHtmlElements;
        /// <summary>
        /// Internal rather than private, so other code in the assembly can assign it. Nothing in
        /// this class writes it, so ConversionInfo returns null until it is assigned.
        /// </summary>
        internal HtmlConversionInfo conversionInfoValue;
        private bool runExtensions;
        private bool stopSlowScripts;
        private bool forceResourcesDownload;
        private bool probeLayout;
        private ConversionTriggerMode triggerMode;
        private int waitBeforeConvert;
        private int manualTriggerWaitBeforeConvert;
        private HttpHeadersCollection httpHeaders;
        private HttpCookiesCollection httpCookies;
        private HttpPostFieldsCollection httpPostFields;
        private HttpAuthentication authentication;
        private BrowserImpersonation impersonation;
        private string mediaType;
        private bool renderSvgFonts;
        private bool http2Enabled;
        private bool layoutWithHinting;
        /// <summary>
        /// Internal, so code in the assembly can read it directly. Its only writer in this class is
        /// the public SetDepFilePath method.
        /// </summary>
        internal string depFilePath;
        private PdfAutoOutlines outlines;
        private bool fitDestHeight;
        private bool forceFitDestWidth;
        private bool liveExcludedElements;
        private bool forceNewPdfPages;
        private string[] breakInsideAvoidHtmlElements;
        private string[] breakBeforeHtmlElements;
        private string[] breakAfterHtmlElements;
        private bool transform3DEnabled;
        private bool webGLEnabled;
        private bool acceleratedCanvasEnabled;
        private bool localStorageEnabled;
        private string browserUserAgent;

        /// <summary>
        /// These initializers set non-zero starting values: a width of 1200, a zoom of 100, a tile
        /// height of 32000 and a loaded timeout of 120. Nine of the boolean flags also start as
        /// true.
        /// </summary>
        private int browserWidth = 1200;
        private int browserZoom = 100;
        private int maxImageTileHeight = 32000;
        /// <summary>
        /// Starts as an empty string rather than null, so reading DefaultCharset before it is set
        /// does not return null.
        /// </summary>
        private string defaultCharset = string.Empty;
        private bool retrieveExcludedElements = true;
        private bool runJavaScript = true;
        private int htmlLoadedTimeout = 120;
        private bool repeatHttpHeaders = true;
        /// <summary>
        /// Field initializers run before the constructor body, so the proxy already exists
        /// alongside the six objects that the constructor creates.
        /// </summary>
        private NetworkProxy proxy = new NetworkProxy();
        private bool renderWebFonts = true;
        private bool fitDestWidth = true;
        private bool convertHttpLinks = true;
        private bool convertInternalLinks = true;
        private bool imagesCutAllowed = true;
        private bool localFilesLoadEnabled = true;

        /// <summary>
        /// Creates each settings object once. None of them has a setter, so every object's property
        /// returns the same non-null instance for the life of the object.
        /// </summary>
        internal HtmlObjectBase()
        {
            httpHeaders = new HttpHeadersCollection();
            httpCookies = new HttpCookiesCollection();
            authentication = new HttpAuthentication();
            impersonation = new BrowserImpersonation();
            outlines = new PdfAutoOutlines();
            httpPostFields = new HttpPostFieldsCollection();
        }

        /// <summary>
        /// Getter only: the public side can read the conversion result but cannot replace it.
        /// </summary>
        public HtmlConversionInfo ConversionInfo
        {
            get
            {
                return conversionInfoValue;
            }
        }

        /// <summary>
        /// This setter is also called by WaitBeforeConvert, so whichever of the two runs last
        /// decides the mode. Setting WaitBeforeConvert = 500 and then TriggerMode = Auto leaves
        /// Auto while keeping the 500 delay.
        /// </summary>
        public ConversionTriggerMode TriggerMode
        {
            get
            {
                return triggerMode;
            }
            set
            {
                triggerMode = value;
            }
        }

        /// <summary>
        /// Stores the delay and derives the mode from it. For example, 500 gives WaitTime, while 0
        /// or -5 give Auto.
        /// </summary>
        public int WaitBeforeConvert
        {
            get
            {
                return waitBeforeConvert;
            }

            set
            {
                // The raw value is stored before the mode is chosen, so the getter returns exactly
                // what was assigned, including a negative number.
                waitBeforeConvert = value;
                // Zero and negative delays both select Auto, so a zero delay cannot be paired
                // with WaitTime through this setter. Any TriggerMode set earlier is overwritten
                // here. Set TriggerMode after this property when a different mode is wanted with a
                // nonzero delay.
                if (waitBeforeConvert > 0)
                    TriggerMode = ConversionTriggerMode.WaitTime;
                else
                    TriggerMode = ConversionTriggerMode.Auto;
            }
        }

        /// <summary>
        /// Unlike WaitBeforeConvert, this setter leaves TriggerMode untouched, so setting it never
        /// changes the current mode.
        /// </summary>
        public int ManualTriggerWaitBeforeConvert
        {
            get
            {
                return manualTriggerWaitBeforeConvert;
            }
            set
            {
                manualTriggerWaitBeforeConvert = value;
            }
        }

        /// <summary>
        /// Starts at 120 and is stored without conversion or bounds, so 0 or a negative value is
        /// kept as given.
        /// </summary>
        public int HtmlLoadedTimeout
        {
            get
            {
                return htmlLoadedTimeout;
            }
            set
            {
                htmlLoadedTimeout = value;
            }
        }

        public bool ForceNewPdfPages
        {
            get
            {
                return forceNewPdfPages;
            }
            set
            {
                forceNewPdfPages = value;
            }
        }

        /// <summary>
        /// Replaces any earlier path without checking it. A null or empty argument is stored as is.
        /// </summary>
        public void SetDepFilePath(string filePath)
        {
            depFilePath = filePath;
        }

        /// <summary>
        /// Stored as given. A null selector is accepted and is the starting value.
        /// </summary>
        public string ConvertedHtmlElementSelector
        {
            get
            {
                return convertedHtmlElementSelector;
            }
            set
            {
                convertedHtmlElementSelector = value;
            }
        }

        /// <summary>
        /// Null by default. Assigning null again is allowed and is stored unchanged.
        /// </summary>
        public string BrowserUserAgent
        {
            get
            {
                return browserUserAgent;
            }
            set
            {
                browserUserAgent = value;
            }
        }

        /// <summary>
        /// Starts at 1200. There is no lower bound, so 0 or a negative width is stored unchanged.
        /// </summary>
        public int BrowserWidth
        {
            get
            {
                return browserWidth;
            }
            set
            {
                browserWidth = value;
            }
        }

        /// <summary>
        /// The height settings all start at 0 and accept any int.
        /// </summary>
        public int BrowserHeight
        {
            get
            {
                return browserHeight;
            }
            set
            {
                browserHeight = value;
            }
        }

        /// <summary>
        /// Starts at 100 and is stored without limits.
        /// </summary>
        public int BrowserZoom
        {
            get
            {
                return browserZoom;
            }
            set
            {
                browserZoom = value;
            }
        }

        public string DefaultCharset
        {
            get
            {
                return defaultCharset;
            }
            set
            {
                defaultCharset = value;
            }
        }

        /// <summary>
        /// The maximum, minimum and start heights are stored independently. Nothing keeps the
        /// minimum at or below the maximum, or the start height between them.
        /// </summary>
        public int MaxBrowserHeight
        {
            get
            {
                return maxBrowserHeight;
            }
            set
            {
                maxBrowserHeight = value;
            }
        }

        public int MinBrowserHeight
        {
            get
            {
                return minBrowserHeight;
            }
            set
            {
                minBrowserHeight = value;
            }
        }

        public int StartBrowserHeight
        {
            get
            {
                return startBrowserHeight;
            }
            set
            {
                startBrowserHeight = value;
            }
        }

        /// <summary>
        /// Starts at 32000. Like the other int settings, it accepts any value.
        /// </summary>
        public int MaxImageTileHeight
        {
            get
            {
                return maxImageTileHeight;
            }
            set
            {
                maxImageTileHeight = value;
            }
        }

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
        /// Returns the instance created in the constructor. Callers set credentials on that object
        /// rather than assigning a new one.
        /// </summary>
        public HttpAuthentication Authentication
        {
            get
            {
                return authentication;
            }
        }

        /// <summary>
        /// Same pattern as Authentication: a single instance, changed in place.
        /// </summary>
        public BrowserImpersonation Impersonation
        {
            get
            {
                return impersonation;
            }
        }

        /// <summary>
        /// The instance comes from the field initializer and cannot be swapped, only configured.
        /// </summary>
        public NetworkProxy Proxy
        {
            get
            {
                return proxy;
            }
        }

        /// <summary>
        /// Headers are added to this constructor-created collection. The property itself never
        /// returns null.
        /// </summary>
        public HttpHeadersCollection HttpHeaders
        {
            get
            {
                return httpHeaders;
            }
        }

        /// <summary>
        /// Starts as true, one of the nine flags that are on by default.
        /// </summary>
        public bool RepeatHttpHeaders
        {
            get
            {
                return repeatHttpHeaders;
            }
            set
            {
                repeatHttpHeaders = value;
            }
        }

        /// <summary>
        /// Cookies and post fields follow the same pattern: one collection each, created once and
        /// filled in place.
        /// </summary>
        public HttpCookiesCollection HttpCookies
        {
            get
            {
                return httpCookies;
            }
        }

        public HttpPostFieldsCollection HttpPostFields
        {
            get
            {
                return httpPostFields;
            }
        }

        public string MediaType
        {
            get
            {
                return mediaType;
            }
            set
            {
                mediaType = value;
            }
        }

        public bool RenderSvgFonts
        {
            get
            {
                return renderSvgFonts;
            }
            set
            {
                renderSvgFonts = value;
            }
        }

        public bool RenderWebFonts
        {
            get
            {
                return renderWebFonts;
            }
            set
            {
                renderWebFonts = value;
            }
        }

        public bool Http2Enabled
        {
            get
            {
                return http2Enabled;
            }
            set
            {
                http2Enabled = value;
            }
        }

        public bool LayoutWithHinting
        {
            get
            {
                return layoutWithHinting;
            }
            set
            {
                layoutWithHinting = value;
            }
        }

        /// <summary>
        /// Stores the array reference, not a copy. Changing the caller's array afterwards changes
        /// what this getter returns. The default is null.
        /// </summary>
        public string[] SelectedHtmlElements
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

        /// <summary>
        /// Starts as true. LiveExcludedElements, by contrast, starts as false.
        /// </summary>
        public bool RetrieveExcludedElements
        {
            get
            {
                return retrieveExcludedElements;
            }
            set
            {
                retrieveExcludedElements = value;
            }
        }

        /// <summary>
        /// Starts as true, whereas RunExtensions and StopSlowScripts start as false.
        /// </summary>
        public bool RunJavaScript
        {
            get
            {
                return runJavaScript;
            }
            set
            {
                runJavaScript = value;
            }
        }

        public bool RunExtensions
        {
            get
            {
                return runExtensions;
            }
            set
            {
                runExtensions = value;
            }
        }

        public bool StopSlowScripts
        {
            get
            {
                return stopSlowScripts;
            }
            set
            {
                stopSlowScripts = value;
            }
        }

        public bool ForceResourcesDownload
        {
            get
            {
                return forceResourcesDownload;
            }
            set
            {
                forceResourcesDownload = value;
            }
        }

        public bool ProbeLayout
        {
            get
            {
                return probeLayout;
            }
            set
            {
                probeLayout = value;
            }
        }

        /// <summary>
        /// Returns the outline object created in the constructor, for configuring in place.
        /// </summary>
        public PdfAutoOutlines Outlines
        {
            get
            {
                return outlines;
            }
        }

        /// <summary>
        /// The three fit flags are independent fields. Only this one starts as true; FitDestHeight
        /// and ForceFitDestWidth start as false, and setting one never changes the others.
        /// </summary>
        public bool FitDestWidth
        {
            get
            {
                return fitDestWidth;
            }
            set
            {
                fitDestWidth = value;
            }
        }

        public bool FitDestHeight
        {
            get
            {
                return fitDestHeight;
            }
            set
            {
                fitDestHeight = value;
            }
        }

        public bool ForceFitDestWidth
        {
            get
            {
                return forceFitDestWidth;
            }
            set
            {
                forceFitDestWidth = value;
            }
        }

        /// <summary>
        /// Both link flags start as true and are set separately.
        /// </summary>
        public bool ConvertHttpLinks
        {
            get
            {
                return convertHttpLinks;
            }
            set
            {
                convertHttpLinks = value;
            }
        }

        public bool LiveExcludedElements
        {
            get
            {
                return liveExcludedElements;
            }
            set
            {
                liveExcludedElements = value;
            }
        }

        public bool ConvertInternalLinks
        {
            get
            {
                return convertInternalLinks;
            }
            set
            {
                convertInternalLinks = value;
            }
        }

        /// <summary>
        /// Starts as true, one of the nine flags that are on by default.
        /// </summary>
        public bool ImagesCutAllowed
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

        /// <summary>
        /// Like the other string-array settings, this starts as null and keeps the caller's array
        /// reference rather than a copy.
        /// </summary>
        public string[] BreakInsideAvoidHtmlElements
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

        public string[] BreakBeforeHtmlElements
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

        public string[] BreakAfterHtmlElements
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

        /// <summary>
        /// The 3D-transform, WebGL, accelerated-canvas and local-storage flags all start as false.
        /// </summary>
        public bool Transform3DEnabled
        {
            get
            {
                return transform3DEnabled;
            }
            set
            {
                transform3DEnabled = value;
            }
        }

        public bool WebGLEnabled
        {
            get
            {
                return webGLEnabled;
            }
            set
            {
                webGLEnabled = value;
            }
        }

        public bool AcceleratedCanvasEnabled
        {
            get
            {
                return acceleratedCanvasEnabled;
            }
            set
            {
                acceleratedCanvasEnabled = value;
            }
        }

        public bool LocalStorageEnabled
        {
            get
            {
                return localStorageEnabled;
            }
            set
            {
                localStorageEnabled = value;
            }
        }

        /// <summary>
        /// Starts as true, unlike the four flags above it.
        /// </summary>
        public bool LocalFilesLoadEnabled
        {
            get
            {
                return localFilesLoadEnabled;
            }
            set
            {
                localFilesLoadEnabled = value;
            }
        }
    }
}
