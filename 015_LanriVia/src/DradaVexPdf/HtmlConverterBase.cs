/*
 * Holds the settings that derived HTML-to-PDF and HTML-to-image converters read when they load a
 * page and render it. Most members are property wrappers over fields whose defaults are set in
 * their initializers, and values are stored as given, without range checks. The request objects
 * (authentication, impersonation, proxy, headers, cookies and POST fields) are created once in the
 * constructor and exposed as get-only references, so callers configure them by changing the
 * returned objects. Internal Set methods let code in the same assembly replace whole collections.
 * WaitBeforeConvert is the only setter with a side effect: it rewrites TriggerMode, so the order
 * of those two assignments matters.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// Base class for HtmlConverter derived by Html to PDF Converter and Html to Image .NET
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public abstract class HtmlConverterBase
	{
		#region Constructors

		/// <summary>
		/// Default constructor  
		/// </summary>
		protected HtmlConverterBase()
		{
			// Creates every request-settings object up front, so the get-only properties below
			// return a usable instance without a null check. Each getter returns this same
			// instance on every call, until one of the internal Set methods replaces it.
			_authentication = new HttpAuthentication();
			_impersonation = new BrowserImpersonation();
			_proxy = new NetworkProxy();
			_httpHeaders = new HttpHeadersCollection();
			_httpCookies = new HttpCookiesCollection();
			_httpPostFields = new HttpPostFieldsCollection();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Null until assigned, and stored as given.
		/// </summary>
		string _serialNumber;
		/// <summary>
		/// Gets or sets the serial number for converter
		/// </summary>
		public string SerialNumber
		{
			get { return _serialNumber; }
			set { _serialNumber = value; }
		}

		/// <summary>
		/// Starts as Automatic. Any later assignment to WaitBeforeConvert overwrites this value.
		/// </summary>
		ConversionTriggerMode _triggerMode = ConversionTriggerMode.Auto;
		/// <summary>
		/// Gets or sets the mode used to trigger the conversion 
		/// </summary>
		public ConversionTriggerMode TriggerMode
		{
			get { return _triggerMode; }
			set { _triggerMode = value; }
		}

		/// <summary>
		/// The unit is milliseconds, while ManualTriggerWaitBeforeConvert is in seconds.
		/// </summary>
		int _waitBeforeConvert = 0;
		/// <summary>
		/// Gets or sets the time to wait in milliseconds before doing the conversion to save as PDF or image
		/// </summary>
		/// <remarks>It applies for the automatic trigger mode only. It has no effect in manual trigger mode which has 
		/// its own property ManualTriggerWaitBeforeConvert.</remarks>
		public int WaitBeforeConvert
		{
			get { return _waitBeforeConvert; }
			// The setter always rewrites TriggerMode, even if it was set to Manual before. For
			// example, 3000 selects Time, while 0 or -5 selects Automatic because neither is
			// greater than zero. To use another mode together with a delay, set TriggerMode after
			// this property.
			set { _waitBeforeConvert = value; TriggerMode = (value > 0 ? ConversionTriggerMode.WaitTime : ConversionTriggerMode.Auto); }
		}

        /// <summary>
        /// Defaults to 2 seconds. Unlike WaitBeforeConvert, setting this does not change
        /// TriggerMode.
        /// </summary>
        int _manualTriggerWaitBeforeConvert = 2;
        /// <summary>
		/// Gets or sets the time to wait in seconds before doing the conversion to save as PDF or image in manual trigger mode
		/// </summary>
		/// <remarks>It applies for the manual trigger mode only.</remarks>
		public int ManualTriggerWaitBeforeConvert
        {
            get { return _manualTriggerWaitBeforeConvert; }
            set { _manualTriggerWaitBeforeConvert = value; }
        }

        /// <summary>
        /// Defaults to 120 seconds.
        /// </summary>
        int _htmlLoadedTimeout = 120;
		/// <summary>
		/// Gets or sets the time to wait in seconds for loading the web page to be converted
		/// </summary>
		public int HtmlLoadedTimeout
		{
            get { return _htmlLoadedTimeout; }
            set { _htmlLoadedTimeout = value; }
        }

		/// <summary>
		/// Sets the path of the file where the converter writes the information about the HTML page and the resources
		/// it uses: HTML, CSS, Script, image files.
		/// </summary>
		/// <param name="filePath">the path of the dependency file</param>
		public void SetDepFilePath(string filePath)
		{
			// Only stores the path in the internal field, without checking it, and a later call
			// overwrites it. There is no public getter, so only code in the same assembly reads it
			// back.
			depFilePath = filePath;
		}

        private string _convertedHtmlElementSelector;
        /// <summary>
        /// Gets or sets a CSS selector to be used for extracting an element or region to be converted from the HTML document
        /// </summary>
        public string ConvertedHtmlElementSelector
        {
            get { return _convertedHtmlElementSelector; }
            set { _convertedHtmlElementSelector = value; }
        }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private string _userAgent;
        /// <summary>
        /// Gets or sets the User Agent header for HTML page requests

        /// </summary>
        public string BrowserUserAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }

        /// <summary>
        /// Defaults to 1200 pixels.
        /// </summary>
        int _htmlViewerWidth = 1200;
        /// <summary>
        /// Gets or sets the width in pixels of the browser viewport. This property takes effect when loading HTML strings and HTML files.
        /// 0 means using the width of the document as it is rendered in the current rendering mode (standards, quirks, etc.)
        /// </summary>
        public int BrowserWidth
        {
            get { return _htmlViewerWidth; }
            set { _htmlViewerWidth = value; }
        }

        /// <summary>
        /// Defaults to 0, the auto-height case.
        /// </summary>
        int _htmlViewerHeight = 0;
        /// <summary>
        /// Gets or sets the height in pixels of the browser viewport. This property takes effect when loading HTML strings and HTML files.
        /// 0 means auto height - the height of the viewport will be the height of the document as displayed by the browser.
        /// </summary>
        public int BrowserHeight
        {
            get { return _htmlViewerHeight; }
            set { _htmlViewerHeight = value; }
        }  

        /// <summary>
        /// The value is a percentage, so 100 is the default scale and 150 would scale the content
        /// by 1.5.
        /// </summary>
        int _htmlZoom = 100;
        /// <summary>
        /// Gets or sets the zoom (in percentages) of HTML browser used to load HTML strings and to preprocess HTML files - applies only for non-url HTML strings and HTML files
        /// </summary>
        public int BrowserZoom
        {
            get { return _htmlZoom; }
            set { _htmlZoom = value; }
        }

        string _defaultCharset = string.Empty;
        /// <summary>
        /// Gets or sets the default charset to be used when loading and converting documents - apply when HTML charset is not specified within the document or there is not charset override for the browser
        /// </summary>
        public string DefaultCharset
        {
            get { return _defaultCharset; }
            set { _defaultCharset = value; }
        }    

        /// <summary>
        /// MaxBrowserHeight, MinBrowserHeight and StartBrowserHeight all default to 0 and are set
        /// independently. Nothing here enforces Min &lt;= Start &lt;= Max, so keeping them
        /// consistent is left to the caller.
        /// </summary>
        int _maxBrowserHeight = 0;
        /// <summary>
        /// Gets or sets the maximum height of an instance of HTML viewer in pixels

        /// </summary>        
        public int MaxBrowserHeight 
        {   
            get { return _maxBrowserHeight; }
            set { _maxBrowserHeight = value; }
        }

        int _minBrowserHeight = 0;
        /// <summary>
        /// Gets or sets the minimum height of an instance of HTML viewer in pixels
        /// </summary>
        public int MinBrowserHeight
        {
            get { return _minBrowserHeight; }
			set { _minBrowserHeight = value; }
        }

		int _startHtmlViewerHeight = 0;
        /// <summary>
        /// Gets or sets the starting height of an instance of HTML viewer in pixels - can increase if document does not fit into screen with this height or MinBrowserHeight if set

        /// </summary>
        public int StartBrowserHeight        
        {       
            get { return _startHtmlViewerHeight; }
			set { _startHtmlViewerHeight = value; }
        } 

		/// <summary>
		/// Defaults to 32000 pixels.
		/// </summary>
		int _maxImageTileHeight = 32000;
		/// <summary>
		/// Gets or sets the maximum height of an image tile in pixels
		/// </summary>
		public int MaxImageTileHeight
		{
			get { return _maxImageTileHeight; }
			set { _maxImageTileHeight = value; }
		}

		/// <summary>
		/// Gets the HTTP authentication credentials for the requested HTML page 
		/// </summary>
		public HttpAuthentication Authentication
		{
			// Returns the object created in the constructor; callers set credentials on it in
			// place.
			get { return _authentication; }
		}

		/// <summary>
		/// Gets the browser impersonation credentials for the requested HTML page 
		/// </summary>
		public BrowserImpersonation Impersonation
		{
			// Returns the single instance created in the constructor; it is changed in place and
			// there is no setter.
			get { return _impersonation;  }
		}

		/// <summary>
		/// Gets the network proxy (outbound web proxy) settings for the requested HTML page
		/// </summary>
		public NetworkProxy Proxy
		{
			// Returns the single instance created in the constructor; proxy settings are applied
			// by changing it in place.
			get { return _proxy; }
		}

		/// <summary>
		/// Gets the collection of HTTP headers for HTML page request
		/// </summary>
		public HttpHeadersCollection HttpHeaders
		{
			// Returns the current collection reference, which SetHttpHeaders can replace.
			get { return _httpHeaders; }
		}

		/// <summary>
		/// Defaults to true.
		/// </summary>
		private bool _repeatHttpHeaders = true;
		/// <summary>
		/// Gets or sets the flag if HTTP headers in the Http headers collection are used in all HTTP requests from the server
		/// </summary>
		public bool RepeatHttpHeaders
		{
			get { return _repeatHttpHeaders; }
			set { _repeatHttpHeaders = value; }
		}

		/// <summary>
		/// Gets the collection of HTTP cookies for HTML page request
		/// </summary>
		public HttpCookiesCollection HttpCookies
		{
			get { return _httpCookies; }
		}

		/// <summary>
		/// Gets the collection of HTTP POST form post fields and their values for HTML page url load
		/// </summary>
		public HttpPostFieldsCollection HttpPostFields
		{
			get { return _httpPostFields; }
		}

		/// <summary>
		/// Null until assigned. The setter accepts any string, not only the two values named in the
		/// remarks.
		/// </summary>
		string _mediaType;
		/// <summary>
		/// Gets or sets the style sheet media type used to convert the HTML document.
		/// </summary>
		/// <remarks>The library supports "print" and "screen" values of the media type property.
		/// </remarks>
		public string MediaType
		{
			get { return _mediaType; }
			set { _mediaType = value; }
		}

		/// <summary>
		/// Defaults to false, so SVG text follows the path rendering described above.
		/// </summary>
		bool _renderSvgFonts = false;
		/// <summary>
		/// Specifies if the fonts for SVG text are rendered in SVG as such or as paths
		/// </summary>
		/// <remarks>
		/// If set to true, the font family must be available in the font directory on server
		/// </remarks>
		public bool RenderSvgFonts
		{
			get { return _renderSvgFonts; }
			set { _renderSvgFonts = value; }
		}

		/// <summary>
		/// Defaults to true.
		/// </summary>
		bool _renderWebFonts = true;
		/// <summary>
		/// Specifies if the library renders the text with webfonts or not
		/// </summary>
		public bool RenderWebFonts
		{
			get { return _renderWebFonts; }
			set { _renderWebFonts = value; }
		}

		/// <summary>
		/// Defaults to false, so no upgrade headers are added unless this is enabled.
		/// </summary>
		bool _enableHttp2 = false;
		/// <summary>
		/// HTTP/2 Upgrade headers are added to HTTP/1.1 requests to initiate commucation with HTTP/2 servers when true
		/// </summary>
		public bool Http2Enabled
		{
			get { return _enableHttp2; }
			set { _enableHttp2 = value; }
		}

		/// <summary>
		/// Defaults to false.
		/// </summary>
		bool _layoutWithHinting = false;
		/// <summary>
		/// enables the layout engine to disable subpixel text rendering to build more accurate HTML layouts
		/// </summary>
		public bool LayoutWithHinting
		{
			get { return _layoutWithHinting; }
			set { _layoutWithHinting = value; }
		} 

		/// <summary>
		/// Defaults to true; unlike most of the switches that follow, scripts are on unless
		/// disabled.
		/// </summary>
		bool _runJavaScript = true;
		/// <summary>
		/// Gets or sets if the scripts are run
		/// </summary>
		public bool RunJavaScript
		{
			get { return _runJavaScript; }
			set { _runJavaScript = value; }
		}

        /// <summary>
        /// Defaults to false.
        /// </summary>
        bool _runExtensions = false;
        /// <summary>
        /// Gets or sets if the browser extensions are loaded
        /// </summary>
        public bool RunExtensions
        {
            get
            {
                return _runExtensions;
            }
            set
            {
                _runExtensions = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        bool _stopSlowScripts = false;
		/// <summary>
		/// Gets or sets if the scripts are stopped when they are too slow
		/// </summary>
		public bool StopSlowScripts
		{
			get { return _stopSlowScripts; }
			set { _stopSlowScripts = value; }
		}   

		/// <summary>
		/// Defaults to false.
		/// </summary>
		bool _forceResourcesDownload = false;
		/// <summary>
		/// Gets or sets if the external resources (images, css files, scripts, etc) are downloaded even if they are not visible
		/// </summary>
		public bool ForceResourcesDownload
		{
            get { return _forceResourcesDownload; }
            set { _forceResourcesDownload = value; }
        }

		/// <summary>
		/// Defaults to false.
		/// </summary>
		bool _probeLayout = false;
		/// <summary>
		/// Gets or sets if the CSS custom properties are probed for layout building
		/// </summary>
		public bool ProbeLayout
		{
			get { return _probeLayout; }
			set { _probeLayout = value; }
		}

		/// <summary>
		/// The 3D transform, WebGL and accelerated canvas switches all default to false.
		/// </summary>
		bool _transform3dEnabled = false;
		/// <summary>
		/// If true, the 3D transformations are rendered, else the 3D transformations are ignored
		/// </summary>
		public bool Transform3DEnabled
		{
			get { return _transform3dEnabled; }
			set { _transform3dEnabled = value; }
		}

		bool _webGLEnabled = false;
		/// <summary>
		/// If true, the WebGL contents are rendered with graphical rendering API, else they are ignored
		/// </summary>
		public bool WebGLEnabled
		{
			get { return _webGLEnabled; }
			set { _webGLEnabled = value; }
		}

		bool _acceleratedCanvas = false;  
		/// <summary>
		/// If true, the canvas elements are rendered with graphical rendering API, else they are rendered with graphical GDI+ API
		/// </summary>
		public bool AcceleratedCanvasEnabled
        {
			get { return _acceleratedCanvas; }
			set { _acceleratedCanvas = value; }
        }

		/// <summary>
		/// Defaults to false, while LocalFilesLoadEnabled below defaults to true.
		/// </summary>
		bool _localStorageEnabled = false;
		/// <summary>
		/// If true, the library supports the local storage for scripts
		/// </summary>
		public bool LocalStorageEnabled
		{
			get { return _localStorageEnabled; }
			set { _localStorageEnabled = value; }
		}

		bool _localFilesLoadEnabled = true;
		/// <summary>
		/// If true, the access of scripts to local files is supported
		/// </summary>
		public bool LocalFilesLoadEnabled
		{
			get { return _localFilesLoadEnabled; }
			set { _localFilesLoadEnabled = value; }
		}   

        #endregion

        #region Private fields

		/// <summary>
		/// These reference fields are assigned in the constructor. The headers, cookies and
		/// POST-fields fields can later be reassigned only through the internal Set methods below.
		/// </summary>
		HttpAuthentication _authentication;

		BrowserImpersonation _impersonation;

		NetworkProxy _proxy;

		HttpHeadersCollection _httpHeaders;

		HttpCookiesCollection _httpCookies;

		HttpPostFieldsCollection _httpPostFields;

		/// <summary>
		/// Internal so that code in the same assembly can read what SetDepFilePath stored. It is
		/// null until that method is called.
		/// </summary>
		internal string depFilePath;

        #endregion

        #region Internal methods

		/// <summary>
		/// Replaces the collection reference rather than copying entries into the existing one.
		/// Code that kept the earlier reference from HttpHeaders will then change a collection this
		/// object no longer holds.
		/// </summary>
		internal void SetHttpHeaders(HttpHeadersCollection httpHeaders)
		{
			_httpHeaders = httpHeaders;
		}

		/// <summary>
		/// Swaps the reference the same way SetHttpHeaders does, so earlier references taken from
		/// HttpCookies no longer affect this object.
		/// </summary>
		internal void SetHttpCookies(HttpCookiesCollection httpCookies)
		{
			_httpCookies = httpCookies;
		}

		/// <summary>
		/// Swaps the reference the same way SetHttpHeaders does, so earlier references taken from
		/// HttpPostFields no longer affect this object.
		/// </summary>
		internal void SetHttpPostFields(HttpPostFieldsCollection httpPostFields)
		{
			_httpPostFields = httpPostFields;
		}

        #endregion
    }
}
