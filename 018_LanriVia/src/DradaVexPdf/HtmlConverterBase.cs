using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// HTML to PDF converter base class. It declares the properties that can be reused in derived classes.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public abstract class HtmlConverterBase
	{
		#region Members

		string serialNumber;
		int browserWidth = 1200;
		/// <summary>
		/// Browser heights all start at zero; nothing here checks that min, start and max heights
		/// are ordered.
		/// </summary>
		int browserHeight;
		int maxBrowserHeight;
		int minBrowserHeight;
		int startBrowserHeight;
		/// <summary>
		/// The renderer viewport is split into tiles no taller than this, so a 70000 pixel page
		/// needs three tiles with the default of 32000.
		/// </summary>
		int maxImageTileHeight = 32000;
		string defaultCharset = string.Empty;

		bool runJavaScript = true;
		bool runExtensions;
		bool stopSlowScripts;

		bool probeLayout = true;
		int waitBeforeConvert;
		/// <summary>
		/// Only used when the manual trigger mode is active; WaitBeforeConvert does not change it.
		/// </summary>
		int manualTriggerWaitBeforeConvert = 2;
		/// <summary>
		/// Seconds to wait for the HTML to load before giving up; the default is two minutes.
		/// </summary>
		int htmlLoadedTimeout = 120;

		bool repeatHttpHeaders = true;

		bool renderSvgFonts;
		bool renderWebFonts = true;
		bool layoutWithHinting;

		bool forceResourcesDownload;

		/// <summary>
		/// Left at the enum's default value until WaitBeforeConvert or TriggerMode is assigned.
		/// </summary>
		ConvertTriggerMode triggerMode;

		ConfigOptions httpAuthentication;
		ImpersonationSettings httpImpersonation;
		ProxySettings httpProxy;
		NameValueList httpHeaders;
		HttpCookieCollection httpCookies;
		HttpPostFieldCollection httpPostFields;

		string mediaType;

		string convertedHtmlElementSelector;

		/// <summary>
		/// Written only through SetDepFilePath; left null until then.
		/// </summary>
		internal string depFilePath;

		/// <summary>
		/// Nothing in this class sets these four flags, so they read false unless a derived class
		/// assigns them.
		/// </summary>
		bool transform3DEnabled;
		bool webGLEnabled;
		bool acceleratedCanvasEnabled;
		bool localStorageEnabled;

		#endregion

		#region Construction
		/// <summary>
		/// Default constructor for HtmlConverterBase
		/// </summary>
		protected HtmlConverterBase()
		{
			// Every HTTP-related collection and settings object is created up front so the getters
			// below never return null unless one of the Set methods later stores null.
			httpAuthentication = new ConfigOptions();
			httpImpersonation = new ImpersonationSettings();
			httpProxy = new ProxySettings();
			httpHeaders = new NameValueList();
			httpCookies = new HttpCookieCollection();
			httpPostFields = new HttpPostFieldCollection();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets or sets license text
		/// </summary>
		public string SerialNumber
		{
			// The license text is stored and returned unchanged; it starts as null.
			get { return serialNumber; }
			set { serialNumber = value;  }
		}

		/// <summary>
		/// Gets or sets the trigger mode for initiating the convert operation.
		/// </summary>
		internal ConvertTriggerMode TriggerMode
		{
			get { return triggerMode; }
			set { triggerMode = value;  }
		}

		/// <summary>
		/// Gets or sets the time to wait before initiating convert operation after
		/// the HTML to be converted is loaded. Setting a positive value also switches
		/// the trigger mode to the event based mode, otherwise the convert operation
		/// is initiated immediately.
		/// </summary>
		public int WaitBeforeConvert
		{
			get { return waitBeforeConvert;  }
			set 
				{ 
					// Stored as given with no range check; a negative value is kept and reads back
					// unchanged, though it selects the immediate mode.
					waitBeforeConvert = value;  
					// Switches the trigger mode on every assignment, so setting zero or a negative
					// value after a positive one reverts to AutomaticImmediately. Any TriggerMode
					// assigned earlier is overwritten here, so a caller wanting a different mode
					// must set TriggerMode after WaitBeforeConvert.
					TriggerMode = (waitBeforeConvert > 0 ? ConvertTriggerMode.AutomaticEvent : ConvertTriggerMode.AutomaticImmediately); 
				}
		}

		/// <summary>
		/// Gets or sets the time to wait before initiating convert operation after
		/// the HTML to be converted is loaded and manual trigger is activated.
		/// </summary>
		internal int ManualTriggerWaitBeforeConvert
		{
			get { return manualTriggerWaitBeforeConvert;  }
			set { manualTriggerWaitBeforeConvert = value;  }
		}

		/// <summary>
		/// Gets or sets the time in seconds to wait for HTML to load to give up the convert operation.
		/// </summary>
		public int HtmlLoadedTimeout
		{
			get { return htmlLoadedTimeout;  }
			set { htmlLoadedTimeout = value;  }
		}

		/// <summary>
		/// Set path where to save the file with dependencies needed to
		/// create the PDF.
		/// </summary>
		public void SetDepFilePath(string filePath)
		{
			// The path is stored as given, with no check that it exists or is writable.
			this.depFilePath = filePath;
		}

		/// <summary>
		/// Gets or sets the element selector in the HTML to be converted.
		/// </summary>
		internal string ConvertedHtmlElementSelector
		{
			get { return convertedHtmlElementSelector;  }
			set { convertedHtmlElementSelector = value;  }
		}
		/// <summary>
		/// Gets or sets the width in pixels of the browser region used to load and convert HTML in PDF. Default is 1200.
		/// </summary>
		public int BrowserWidth
		{
			get { return browserWidth;  }
			set { browserWidth = value;  }
		}

		/// <summary>
		/// Gets or sets the height in pixels of the browser region used to load and convert HTML in PDF.
		/// </summary>
		public int BrowserHeight
		{
			get { return browserHeight;  }
			set { browserHeight = value;  }
		}

		/// <summary>
		/// Gets or sets the default character set to use when converting web pages.
		/// </summary>
		internal string DefaultCharset
		{
			get { return defaultCharset;  }
			set { defaultCharset = value;  }
		}

		/// <summary>
		/// Gets or sets the maximum height in pixels of the browser region used to convert URLs in PDF.
		/// </summary>
		internal int MaxBrowserHeight
		{
			get { return maxBrowserHeight;  }
			set { maxBrowserHeight = value;  }
		}

		/// <summary>
		/// Gets or sets the minimum height in pixels of the browser region used to convert URLs in PDF.
		/// </summary>
		internal int MinBrowserHeight
		{
			get { return minBrowserHeight;  }
			set { minBrowserHeight = value;  }
		}

		/// <summary>
		/// Gets or set the height in pixels of the starting browser region used to convert URLs in PDF.
		/// </summary>
		internal int StartBrowserHeight
		{
			get { return startBrowserHeight;  }
			set { startBrowserHeight = value;  }
		}

		/// <summary>
		/// Gets or sets the maximum height in pixels of the renderer viewport tile. Default is 32000.
		/// </summary>
		internal int MaxImageTileHeight
		{
			get { return maxImageTileHeight;  }
			set { maxImageTileHeight = value;  }
		}

		/// <summary>
		/// Gets the properties related to HTTP authentication in the web server and data proxy.
		/// </summary>
		internal ConfigOptions Authentication
		{
			// Read-only: callers change the returned object's settings rather than swapping the
			// instance.
			get { return httpAuthentication;  }
		}

		/// <summary>
		/// Gets the properties related to HTTP impersonation in the web server and data proxy.
		/// </summary>
		internal ImpersonationSettings Impersonation
		{
			get { return httpImpersonation;  }
		}

		/// <summary>
		/// Gets the properties related to HTTP proxy.
		/// </summary>
		internal ProxySettings Proxy
		{
			get { return httpProxy;  }
		}

		/// <summary>
		/// Gets the HTTP header fields to use when retrieving resources.
		/// </summary>
		internal NameValueList HttpHeaders
		{
			// The instance can be replaced only through SetHttpHeaders.
			get { return httpHeaders;  }
		}

		/// <summary>
		/// Gets or sets a bool value specifying if the HTTP headers are reused in all HTTP requests after they were set once.
		/// </summary>
		internal bool RepeatHttpHeaders
		{
			// Defaults to true, so headers set once are reused in every later request unless this
			// is turned off.
			get { return repeatHttpHeaders;  }
			set { repeatHttpHeaders = value;  }
		}

		/// <summary>
		/// Gets the HTTP cookies to use when retrieving resources.
		/// </summary>
		internal HttpCookieCollection HttpCookies
		{
			get { return httpCookies;  }
		}

		/// <summary>
		/// Gets the HTTP POST data to use when retrieving resources.
		/// </summary>
		internal HttpPostFieldCollection HttpPostFields
		{
			get { return httpPostFields;  }
		}

		/// <summary>
		/// Get or set media type used during the convert process.
		/// </summary>
		internal string MediaType
		{
			get { return mediaType;  }
			set { mediaType = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to render fonts using their SVG versions in HTML to PDF conversion. Default is false.
		/// </summary>
		internal bool RenderSvgFonts
		{
			get { return renderSvgFonts;  }
			set { renderSvgFonts = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to render fonts using their WebOpenFont format versions if they are provided in HTML to PDF conversion. Default is true.
		/// </summary>
		internal bool RenderWebFonts
		{
			get { return renderWebFonts;  }
			set { renderWebFonts = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use TrueType hinting in HTML to PDF conversion. Default is false.
		/// </summary>
		internal bool LayoutWithHinting
		{
			get { return layoutWithHinting;  }
			set { layoutWithHinting = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to run JavaScript in HTML converted to PDF. Default is true.
		/// </summary>
		internal bool RunJavaScript
		{
			get { return runJavaScript; }
			set { runJavaScript = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to run extension scripts in HTML converted to PDF. Default is false.
		/// </summary>
		internal bool RunExtensions
		{
			get { return runExtensions; }
			set { runExtensions = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to stop JavaScript if is too slow. Default is false.
		/// </summary>
		internal bool StopSlowScripts
		{
			get { return stopSlowScripts; }
			set { stopSlowScripts = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to force resources download.
		/// </summary>
		internal bool ForceResourcesDownload
		{
			get { return forceResourcesDownload;  }
			set { forceResourcesDownload = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to wait HTML to fully load before trying to layout it.
		/// </summary>
		internal bool ProbeLayout
		{
			get { return probeLayout;  }
			set { probeLayout = value;  }
		}

		/// <summary>
		/// Gets a value indicating if 3D transforms are enabled or not in the current converter instance.
		/// </summary>
		internal bool Transform3DEnabled
		{
			get { return transform3DEnabled;  }
		}

		/// <summary>
		/// Gets a value indicating if the WebGL is enabled or not in the current converter instance.
		/// </summary>
		internal bool WebGLEnabled
		{
			get { return webGLEnabled;  }
		}

		/// <summary>
		/// Gets a value indicating if the accelerated canvas is enabled or not in the current converter instance.
		/// </summary>
		internal bool AcceleratedCanvasEnabled
		{
			get { return acceleratedCanvasEnabled;  }
		}

		/// <summary>
		/// Gets a value indicating if the support for local storage is enabled or not in the current converter instance.
		/// </summary>
		internal bool LocalStorageEnabled
		{
			get { return localStorageEnabled;  }
		}
		#endregion
		#region Internal methods

		internal void SetHttpHeaders(NameValueList httpHeaderFields)
		{
			// Replaces the instance created in the constructor rather than copying entries into
			// it, so later changes the caller makes to the passed list are seen by this converter.
			// Passing null leaves HttpHeaders returning null.
			this.httpHeaders = httpHeaderFields;
		}

		internal void SetHttpCookies(HttpCookieCollection httpCookieFields)
		{
			// Replaces the cookie collection by reference, as with the headers; null is stored
			// unchanged.
			this.httpCookies = httpCookieFields;
		}

		internal void SetHttpPostFields(HttpPostFieldCollection httpPostFields)
		{
			// Replaces the POST field collection by reference, as with the headers; null is stored
			// unchanged.
			this.httpPostFields = httpPostFields;
		}
		#endregion
	}
}
