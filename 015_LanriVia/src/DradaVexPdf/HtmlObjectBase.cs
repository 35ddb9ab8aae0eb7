namespace DradaVexPdf
{
	// Summary:
	//     Represents the base class for HTML object providers used in HTML to PDF conversion.
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public abstract class HtmlObjectBase : PdfDrawableObject
	{
		// Summary:
		//     Initializes a new instance of the DradaVexPdf.HtmlObjectBase class.
		internal HtmlObjectBase()
			: base()
		{
			// These objects are created once per instance and exposed through get-only properties,
			// so callers configure them in place and cannot replace them. The constructor body
			// runs after the base constructor. Anything that runs during base construction would
			// still see these five fields as null, while httpHeaders and proxy are already set by
			// their field initializers.
			this.browserCookies = new HttpCookiesCollection();
			this.authentication = new HttpAuthentication();
			this.impersonation = new BrowserImpersonation();
			this.pdfAutoOutlines = new PdfAutoOutlines();

			// Posted fields get their own collection, kept apart from headers and cookies.
			this.httpPostFields = new HttpPostFieldsCollection();
		}

		// Summary:
		//     Gets the HTML to PDF conversion information.
		public HtmlConversionInfo ConversionInfo { get { return this.conversionInfo; } }

		// Summary:
		//     Gets or sets the HTML to PDF conversion trigger mode.
		//
		// Returns:
		//     Returns the HTML to PDF conversion trigger mode.
		public ConversionTriggerMode TriggerMode { get { return this.triggerMode; } set { this.triggerMode = value; } }
		// Summary:
		//     Gets or sets the time in milliseconds to wait before starting the HTML to
		//     PDF conversion. It is useful for controling the intervals when multiple conversions
		//     are run at about the same time.
		//
		// Returns:
		//     Returns the wait time in milliseconds to wait before starting the HTML to
		//     PDF conversion.
		public int WaitBeforeConvert { get { return this.waitBeforeConvert; } set { this.waitBeforeConvert = value; this.TriggerMode = (this.waitBeforeConvert > 0 ? ConversionTriggerMode.Delay : ConversionTriggerMode.Immediate); } }
		// Summary:
		//     Gets or sets the time in milliseconds to wait for initiating the HTML to PDF
		//     conversion, after a manual trigger has been issued. It is useful for controling
		//     the conversion process when multiple conversions are run at about the same
		//     time.
		//
		// Returns:
		//     Returns the wait time in milliseconds to wait for initiating the HTML to PDF
		//     conversion, after a manual trigger has been issued.
		public int ManualTriggerWaitBeforeConvert { get { return this.manualTriggerWaitBeforeConvert; } set { this.manualTriggerWaitBeforeConvert = value; } }
		// Summary:
		//     Gets or sets the timeout in seconds for the entire HTML to PDF conversion
		//     process.
		//
		// Returns:
		//     Returns the HTML to PDF conversion timeout in seconds.
		public int HtmlLoadedTimeout { get { return this.htmlLoadedTimeout; } set { this.htmlLoadedTimeout = value; } }
		// Summary:
		//     Gets or sets a value indicating whether new PDF pages should be started forcibly
		//     when a web page suggests new PDF pages.
		//
		// Returns:
		//     Returns true if new PDF pages should be started forcibly when a web page
		//     suggests new PDF pages, or false if new PDF pages should not be started.
		public bool ForceNewPdfPages { get { return this.forceNewPdfPages; } set { this.forceNewPdfPages = value; } }
		// Summary:
		//     Sets the absolute path on disk to convert dependency files produced by the
		//     HTML to PDF conversion.
		//
		// Parameters:
		//   filePath:
		//     Specifies the absolute path on disk to convert dependency files produced
		//     by the HTML to PDF conversion.
		public void SetDepFilePath(string filePath) { this.depFilePath = filePath; }
		// Summary:
		//     Gets or sets the css element selector of the converted HTML element. If the
		//     HTML element selector is set, only that HTML element will be rendered and
		//     converted to PDF and other HTML elements will be ignored.
		//
		// Returns:
		//     Returns the css element selector of the converted HTML element.
		public string ConvertedHtmlElementSelector { get { return this.convertedHtmlElementSelector; } set { this.convertedHtmlElementSelector = value; } }
		// Summary:
		//     Gets or sets the user agent of the browser used to render and convert the
		//     web pages to PDF.
		//
		// Returns:
		//     Returns the user agent of the browser used to render and convert the web
		//     pages to PDF.
		public string BrowserUserAgent { get { return this.browserUserAgent; } set { this.browserUserAgent = value; ; } }
		// Summary:
		//     Gets or sets browser window width.
		//
		// Returns:
		//     Returns the browser window width.
		public int BrowserWidth { get { return this.browserWidth; } set { this.browserWidth = value; } }
		// Summary:
		//     Gets or sets browser window height.
		//
		// Returns:
		//     Returns the browser window height.
		public int BrowserHeight { get { return this.browserHeight; } set { this.browserHeight = value; } }
        // Summary:
        //     Gets or sets the browser zoom applied to the rendered HTML content.
        //
        // Returns:
        //     Returns the browser zoom.
        public int BrowserZoom { get { return this.browserZoom; } set { this.browserZoom = value; } }
        // Summary:
        //     Gets or sets the default character encoding for converted pages.
        //
        // Returns:
        //     Returns the default character encoding for converted pages.
        public string DefaultCharset { get { return this.defaultCharset; } set { this.defaultCharset = value; } }
		// Summary:
		//     Gets or sets the maximum browser window height. This property limits the
		//     height of the browser window used for rendering HTML content to PDF. The
		//     value assigned to this property overwrites the browser window height given
		//     by BrowserHeight property.
		//
		// Returns:
		//     Returns the maximum browser window height.
		public int MaxBrowserHeight { get { return this.maxBrowserHeight; } set { this.maxBrowserHeight = value; } }
		// Summary:
		//     Gets or sets the minimum browser window height. The hight of the browser
		//     window will not be smaller than this value, overwriting the value assigned
		//     to the BrowserHeight property.
		//
		// Returns:
		//     Returns the minimum browser window height.
		public int MinBrowserHeight { get { return this.minBrowserHeight; } set { this.minBrowserHeight = value; } }
		// Summary:
		//     Gets or sets the initial browser window height which is used to start the
		//     rendering of the HTML content before adapting the height to real height of
		//     the content.
		//
		// Returns:
		//     Returns the initial browser window height which is used to start the rendering
		//     of the HTML content before adapting the height to real height of the content.
		public int StartBrowserHeight { get { return this.startBrowserHeight; } set { this.startBrowserHeight = value; } }
		// Summary:
		//     Gets or sets the maximum image tile height used to produce the PDF document
		//     if the full page image will reach the maximum height.
		//
		// Returns:
		//     Returns the maximum image tile height used to produce the PDF document if
		//     the full page image will reach the maximum height of bitmaps.
		public int MaxImageTileHeight { get { return this.maxImageTileHeight; } set { this.maxImageTileHeight = value; } }
		// Summary:
		//     Gets or sets a value indicating if the generated PDF content never exceeds
		//     the width of the browser.
		//
		// Returns:
		//     Returns true if the generated PDF content never exceeds the width of the
		//     browser, or false if the generated PDF content can exceed the width of the
		//     browser.
		public bool TrimToBrowserWidth { get { return this.trimToBrowserWidth; } set { this.trimToBrowserWidth = value; } }
		// Summary:
		//     Gets the HTTP authentication object.
		public HttpAuthentication Authentication { get { return this.authentication; } }
		// Summary:
		//     Gets the browser impersonation object.
		public BrowserImpersonation Impersonation { get { return this.impersonation; } }
		// Summary:
		//     Gets the network proxy object.
		public NetworkProxy Proxy { get { return this.proxy; } }
		// Summary:
		//     Gets the collection of HTTP headers.
		//
		// Returns:
		//     Returns the collection of HTTP headers.
		public HttpHeadersCollection HttpHeaders { get { return this.httpHeaders; } }
		// Summary:
		//     Gets or sets a flag to indicate if HTTP headers are repeated for all subresources.
		//
		// Returns:
		//     Returns true if HTTP headers are repeated for all subresources, or false
		//     if HTTP headers are sent only when requesting the initial web page.
		public bool RepeatHttpHeaders { get { return this.repeatHttpHeaders; } set { this.repeatHttpHeaders = value; } }
		// Summary:
		//     Gets the collection of HTTP cookies.
		//
		// Returns:
		//     Returns the collection of HTTP cookies.
		public HttpCookiesCollection HttpCookies { get { return this.browserCookies; } }
		// Summary:
		//     Gets the HTTP POST fields collection.
		//
		// Returns:
		//     Returns the HTTP POST fields collection.
		public HttpPostFieldsCollection HttpPostFields { get { return this.httpPostFields; } }
		// Summary:
		//     Gets or sets a string containing the HTML media type, usually screen or print.
		//
		// Returns:
		//     Returns a string containing the HTML media type, usually screen or print.
		public string MediaType { get { return this.mediaType; } set { this.mediaType = value; } }
		// Summary:
		//     Gets or sets a value indicating if the system SVG fonts should be rendered.
		//
		// Returns:
		//     Returns true if the system SVG fonts should be rendered, or false otherwise.
		public bool RenderSvgFonts { get { return this.renderSvgFonts; } set { this.renderSvgFonts = value; } }
        // Summary:
        //     Gets or sets a value indicating if the web fonts should be rendered.
        //
        // Returns:
        //     Returns true if the web fonts should be rendered, or false otherwise.
        public bool RenderWebFonts { get { return this.renderWebFonts; } set { this.renderWebFonts = value; } }
        // Summary:
        //     Gets or sets a value indicating if HTTP/2 protocol should be used when communicating
        //     with HTTPS URL paths.
        //
        // Returns:
        //     Returns true if HTTP/2 protocol should be used when communicating with HTTPS
        //     URL paths.
		public bool Http2Enabled { get { return this.http2Enabled; } set { this.http2Enabled = value; } }
        // Summary:
        //     Gets or sets a value indicating if the snapshot generator should use hinting
        //     when doing layout.
        //
        // Returns:
        //     Returns true if the snapshot generator should use hinting when doing layout,
        //     or false otherwise.
		public bool LayoutWithHinting { get { return this.layoutWithHinting; } set { this.layoutWithHinting = value; } }
		// Summary:
		//     Gets or sets an array of strings containing the selected HTML element css
		//     selectors for which the image snapshots are generated, i.e. for which the
		//     elements pathways will be retrieved.
		public string[] SelectedHtmlElements { get { return selectedHtmlElements; } set { this.selectedHtmlElements = value; } }
		// Summary:
		//     Gets or sets a value indicating if the excluded elements pathways will be
		//     retrieved for the selected elements pathways and for the entire HTML page.
		//
		// Returns:
		//     Returns the excluded elements pathways will be retrieved for the selected
		//     elements pathways and for the entire HTML page.
		public bool RetrieveExcludedElements { get { return this.retrieveExcludedElements; } set { this.retrieveExcludedElements = value; } }
		// Summary:
		//     Gets or sets a value indicating if the JavaScript code present in the HTML
		//     page is executed and resulted document is used to convert HTML to PDF.
		//
		// Returns:
		//     Returns true if the JavaScript code present in the HTML page is executed
		//     and resulted document is used to convert HTML to PDF, or false otherwise.
		public bool RunJavaScript { get { return this.runJavaScript; } set { this.runJavaScript = value; } }
        // Summary:
        //     Gets or sets a value indicating if the extensions for page transformation
        //     in HTML to PDF converter are executed.
        //
        // Returns:
        //     Returns true if the extensions for page transformation in HTML to PDF converter
        //     are executed, or false otherwise.
        public bool RunExtensions { get { return this.runExtensions; } set { this.runExtensions = value; } }
        // Summary:
        //     Gets or sets a value indicating if slow scripts should be stopped.
        //
        // Returns:
        //     Returns true if slow scripts should be stopped, or false otherwise.
        public bool StopSlowScripts { get { return this.stopSlowScripts; } set { this.stopSlowScripts = value; } }
        // Summary:
        //     Gets or sets a value indicating if the resources like images, style sheets,
        //     etc., referenced in the HTML document should be downloaded before the HTML
        //     is parsed.
        //
        // Returns:
        //     Returns true if the resources like images, style sheets, etc., referenced
        //     in the HTML document should be downloaded before the HTML is parsed, or false
        //     otherwise.
        public bool ForceResourcesDownload { get { return this.forceResourcesDownload; } set { this.forceResourcesDownload = value; } }
        // Summary:
        //     Gets or sets a value indicating if the web page should be probed in the embedded
        //     browser for correct layout.
        //
        // Returns:
        //     Returns true if the web page should be probed in the embedded browser for
        //     correct layout, or false otherwise.
		public bool ProbeLayout { get { return this.probeLayout; } set { this.probeLayout = value; } }
		// Summary:
		//     Gets the object used to configure the automatic generation of conversion
		//     result PDF document outlines.
		public PdfAutoOutlines Outlines { get { return this.pdfAutoOutlines; } }
		// Summary:
		//     Gets or sets a value indicating if the height of the pages in the converted
		//     PDF to be fitted to destination control panel width.
		//
		// Returns:
		//     Returns true if the height of the pages in the converted PDF to be fitted
		//     to destination control panel width, or false otherwise.
		public bool FitDestWidth { get { return this.fitDestWidth; } set { this.fitDestWidth = value; } }
		// Summary:
		//     Gets or sets a value indicating if the width of the pages in the converted
		//     PDF to be fitted to destination control panel height.
		//
		// Returns:
		//     Returns true if the width of the pages in the converted PDF to be fitted
		//     to destination control panel height, or false otherwise.
		public bool FitDestHeight { get { return this.fitDestHeight; } set { this.fitDestHeight = value; } }
		// Summary:
		//     Gets or sets a value indicating if the height of the pages in the converted
		//     PDF to be fitted to destination control panel width, even if the height of
		//     the destination control panel is smaller than the width.
		//
		// Returns:
		//     Returns true if the height of the pages in the converted PDF to be fitted
		//     to destination control panel width,  even if the height of the destination
		//     control panel is smaller than the width, or false otherwise.
		public bool ForceFitDestWidth { get { return this.forceFitDestWidth; } set { this.forceFitDestWidth = value; } }
		// Summary:
		//     Gets or sets a value indicating if the HTTP links in the web page should
		//     be converted to active HTTP links in the resulted PDF.
		//
		// Returns:
		//     Returns true if the HTTP links in the web page should be converted to active
		//     HTTP links in the resulted PDF, or false otherwise.
		public bool ConvertHttpLinks { get { return this.convertHttpLinks; } set { this.convertHttpLinks = value; } }
		// Summary:
		//     Gets or sets a value indicating if the elements in the web page marked to
		//     be excluded from PDF could be live elements in the converted PDF.
		//
		// Returns:
		//     Returns true if the elements in the web page marked to be excluded from
		//     PDF could be live elements in the converted PDF, or false otherwise.
		public bool LiveExcludedElements { get { return this.liveExcludedElements; } set { this.liveExcludedElements = value; } }
		// Summary:
		//     Gets or sets a value indicating if the internal links in the web page should
		//     be converted to active internal links in the resulted PDF.
		//
		// Returns:
		//     Returns true if the internal links in the web page should be converted to
		//     active internal links in the resulted PDF, or false otherwise.
		public bool ConvertInternalLinks { get { return this.convertInternalLinks; } set { this.convertInternalLinks = value; } }
		// Summary:
		//     Gets or sets a value indicating if the HTML elements greater than the maximum
		//     height of the page can be clipped (cut) at page bounds.
		//
		// Returns:
		//     Returns true if the HTML elements greater than the maximum height of the
		//     page can be clipped (cut) at page bounds, or false otherwise.
		public bool ImagesCutAllowed { get { return this.imagesCutAllowed; } set { this.imagesCutAllowed = value; } }
		// Summary:
		//     Gets or sets an array of css selectors of the html elements that should be
		//     avoided when breaking the PDF pages.
		public string[] BreakInsideAvoidHtmlElements { get { return this.breakInsideAvoidHtmlElements; } set { this.breakInsideAvoidHtmlElements = value; } }
		// Summary:
		//     Gets or sets an array of of css selectors of the html elements that should
		//     be preferred as break elements at the beginning of the new PDF page.
		public string[] BreakBeforeHtmlElements { get { return this.breakBeforeHtmlElements; } set { this.breakBeforeHtmlElements = value; } }
		// Summary:
		//     Gets or sets an array of of css selectors of the html elements that should
		//     be preferred as break elements at the end of the PDF page.
		public string[] BreakAfterHtmlElements { get { return this.breakAfterHtmlElements; } set { this.breakAfterHtmlElements = value; } }
		// Summary:
		//     Gets or sets a value indicating if the 3D CSS transform functions are enabled.
		//
		// Returns:
		//     Returns true if the 3D CSS transform functions are enabled, or false otherwise.
		public bool Transform3DEnabled { get { return this.transform3DEnabled; } set { this.transform3DEnabled = value; } }
		// Summary:
		//     Gets or sets a value indicating if the WebGL javascript API is enabled.
		//
		// Returns:
		//     Returns true if the WebGL JavaScript API is enabled, or false otherwise.
		public bool WebGLEnabled { get { return this.webGLEnabled; } set { this.webGLEnabled = value; } }
		// Summary:
		//     Gets or sets a value indicating if the accelerated graphics canvas is enabled.
		//
		// Returns:
		//     Returns true if the accelerated graphics canvas is enabled, or false otherwise.
		public bool AcceleratedCanvasEnabled { get { return this.acceleratedCanvasEnabled; } set { this.acceleratedCanvasEnabled = value; } }
		// Summary:
		//     Gets or sets a value indicating if the html pages can use local storage.
		//
		// Returns:
		//     Returns true if the html pages can use local storage, or false otherwise.
		public bool LocalStorageEnabled { get { return this.localStorageEnabled; } set { this.localStorageEnabled = value; } }
		// Summary:
		//     Gets or sets a value indicating if the html page can load local files.
		//
		// Returns:
		//     Returns true if the html page can load local files, or false otherwise.
		public bool LocalFilesLoadEnabled { get { return this.localFilesLoadEnabled; } set { this.localFilesLoadEnabled = value; } }

		/// <summary>
		/// The browser window starts 1200 wide with height 0 and zoom 100. The max, min and start
		/// heights default to 0. None of these setters check ranges, so zero or negative values are
		/// stored as given.
		/// </summary>
		private int browserWidth = 1200, browserHeight = 0, browserZoom = 100, maxBrowserHeight, minBrowserHeight, startBrowserHeight;
		/// <summary>
		/// This is the default tile height used when a full page image reaches the maximum height.
		/// The setter stores any value unchecked.
		/// </summary>
		private int maxImageTileHeight = 32000;
		/// <summary>
		/// This starts as an empty string rather than null, so DefaultCharset is non-null until a
		/// caller assigns null.
		/// </summary>
		private string defaultCharset = string.Empty;
		private bool trimToBrowserWidth;
		/// <summary>
		/// Setting WaitBeforeConvert also overwrites triggerMode: any positive value selects Delay,
		/// while zero or a negative value selects Immediate. For example, 500 gives Delay and a
		/// later 0 gives Immediate. To keep a trigger mode chosen by hand, set TriggerMode after
		/// WaitBeforeConvert, because the reverse order discards it.
		/// </summary>
		private int waitBeforeConvert;
		/// <summary>
		/// Unlike WaitBeforeConvert, this setter leaves triggerMode unchanged, so it can be set in
		/// any order.
		/// </summary>
		private int manualTriggerWaitBeforeConvert;
		/// <summary>
		/// This has no initializer, so it starts as the enum's zero value until TriggerMode or
		/// WaitBeforeConvert assigns it.
		/// </summary>
		private ConversionTriggerMode triggerMode;
		private bool forceNewPdfPages;
		/// <summary>
		/// This is created by a field initializer rather than in the constructor, but it is still
		/// get-only. Callers add headers to this single collection.
		/// </summary>
		private HttpHeadersCollection httpHeaders = new HttpHeadersCollection();
		/// <summary>
		/// Headers are repeated for subresources by default. Set this to false to send them only
		/// with the initial page request.
		/// </summary>
		private bool repeatHttpHeaders = true;
		private HttpCookiesCollection browserCookies;
		private HttpPostFieldsCollection httpPostFields;
		private HttpAuthentication authentication;
		private BrowserImpersonation impersonation;
		/// <summary>
		/// Like httpHeaders, this is initialized at declaration and exposed read-only, so proxy
		/// settings are changed on this instance.
		/// </summary>
		private NetworkProxy proxy = new NetworkProxy();
		private string mediaType;
		private bool renderSvgFonts;
        /// <summary>
        /// Web fonts are rendered by default while SVG fonts are not, so the two flags start with
        /// opposite values.
        /// </summary>
        private bool renderWebFonts = true;
		private bool http2Enabled;
		private bool layoutWithHinting;
		/// <summary>
		/// This is null by default. The setter stores the caller's array reference, so later
		/// changes to that array's elements are visible through this property.
		/// </summary>
		private string[] selectedHtmlElements;
		/// <summary>
		/// Excluded element pathways are retrieved by default.
		/// </summary>
		private bool retrieveExcludedElements = true;
		/// <summary>
		/// Scripts run by default. Extensions, slow script stopping and forced resource download
		/// all start off.
		/// </summary>
		private bool runJavaScript = true;
		private bool runExtensions;
		private bool stopSlowScripts;
		private bool forceResourcesDownload;
        private bool probeLayout;
		private PdfAutoOutlines pdfAutoOutlines;
		/// <summary>
		/// Width fitting is on and height fitting is off by default. The forced width fit below
		/// also starts off.
		/// </summary>
		private bool fitDestWidth = true, fitDestHeight;
		private bool forceFitDestWidth;
		/// <summary>
		/// HTTP links and internal links both become active links by default, while excluded
		/// elements are not live.
		/// </summary>
		private bool convertHttpLinks = true;
		private bool liveExcludedElements;
        private bool convertInternalLinks = true;
		/// <summary>
		/// By default, elements taller than the page may be cut at page bounds.
		/// </summary>
		private bool imagesCutAllowed = true;
		/// <summary>
		/// The three page-break selector arrays start as null and keep the caller's array reference
		/// as given, just like selectedHtmlElements.
		/// </summary>
		private string[] breakInsideAvoidHtmlElements;
		private string[] breakBeforeHtmlElements;
		private string[] breakAfterHtmlElements;
		/// <summary>
		/// The 3D transform, WebGL and accelerated canvas options all start off.
		/// </summary>
		private bool transform3DEnabled;
		private bool webGLEnabled;
		private bool acceleratedCanvasEnabled;
        private bool localStorageEnabled;
        /// <summary>
        /// Loading local files is on by default, while local storage is off.
        /// </summary>
        private bool localFilesLoadEnabled = true;

		/// <summary>
		/// This is in seconds, while both wait fields above are in milliseconds. The default of 120
		/// is two minutes. The setter accepts any int unchecked.
		/// </summary>
		private int htmlLoadedTimeout = 120;
		/// <summary>
		/// This is written only through SetDepFilePath, and there is no public getter. The path is
		/// stored unchecked, including null or a relative path.
		/// </summary>
		internal string depFilePath;
		/// <summary>
		/// This is null by default. Its setter stores the selector as given, without validation.
		/// </summary>
		private string convertedHtmlElementSelector;
		/// <summary>
		/// This is null by default and stays null until BrowserUserAgent is assigned.
		/// </summary>
		private string browserUserAgent;
        /// <summary>
        /// This class never assigns this field, so ConversionInfo returns null until code in the
        /// same assembly sets it.
        /// </summary>
        internal HtmlConversionInfo conversionInfo;
	}
}
