/*
 * Collects the settings for an HTML-to-PDF conversion, packs them into one unmanaged block for a
 * native renderer, and rebuilds layout data from the renderer's packed records. The constructor
 * swaps every null string, array and settings object for an empty one, so SerializeOptions can
 * encode each field without checking it again. SerializeOptions first works out a byte offset for
 * every variable-length part, measured from the end of a fixed NativeOptionsHeader. It then
 * allocates header plus data with AllocHGlobal and copies each part to its offset; the caller gets
 * the pointer and its size and owns the block. The static Read methods walk arrays of marshaled
 * records, most followed by inline UTF-8 text, and pass the decoded values to an HtmlSection.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Holds the conversion settings and marshals them to and from the native renderer
	/// </summary>
	internal class ConversionOptions
	{
		/// <summary>
		/// Stored as an empty string when null. The constructor requires it to be non-blank only
		/// when fromUrl is true, but it is serialized in every case.
		/// </summary>
		string url;
		string htmlCode;
		string baseUrl;
		string mediaType;
		string userAgent;
		/// <summary>
		/// Sent to the native side as a single byte, so only enum values that fit in a byte come
		/// through unchanged.
		/// </summary>
		ConversionMode renderMode;
		uint loadTimeout;
		uint conversionDelay;
		/// <summary>
		/// Also narrowed to a byte in the header.
		/// </summary>
		ConversionTriggerMode triggerMode;
		int browserHeight;
		bool transparentBackground;
		int clipX;
		int clipY;
		int clipWidth;
		bool useScreenMedia;
		bool disableFontSmoothing;
		bool disableImages;
		bool disableStyles;
		int pageBreakTolerance;
		PdfAutoOutlines autoOutlines;
		/// <summary>
		/// These entries are serialized as a counted list whatever the value of selectElements; the
		/// flag is sent separately as its own byte.
		/// </summary>
		string[] selectedElements;
		bool selectElements;
		PdfTableOfContents tableOfContents;
		/// <summary>
		/// hiddenElements, removedElements, keepTogetherElements and pageBreakElements each become
		/// their own length-prefixed string list in the data region.
		/// </summary>
		string[] hiddenElements;
		string[] removedElements;
		string[] keepTogetherElements;
		string[] pageBreakElements;
		bool hideElements;
		/// <summary>
		/// Supplies the username, password and current-user-credentials flag for the header; never
		/// null after construction.
		/// </summary>
		HttpAuthentication authentication;
		BrowserImpersonation browserImpersonation;
		HttpCookiesCollection cookies;
		HttpPostFieldsCollection postFields;
		HttpHeadersCollection headers;
		bool autoPageBreaks;
		bool useHttpCompression;
		bool useProxy;
		bool grayscale;
		/// <summary>
		/// Supplies the protocol, port, host, credentials and excluded-host list; never null after
		/// construction.
		/// </summary>
		NetworkProxy proxy;
		string cssText;
		/// <summary>
		/// Unlike the other strings, this is encoded as ASCII with a trailing zero byte, and only
		/// when it is non-empty.
		/// </summary>
		string asciiParameter;
		bool avoidImageBreak;
		bool debugMode;
		bool lazyLoad;
		bool forceLandscape;
		bool waitForFonts;
		bool noSandbox;
		/// <summary>
		/// Encoded as UTF-8 and placed last in the data region.
		/// </summary>
		string scriptText;
		bool fromUrl = true;
		uint conversionTimeout = 120000u;
		int browserWidth = 1024;
		int zoomLevel = 100;
		int maxBrowserHeight = 32000;
		bool runJavaScript = true;
		bool loadPlugins = true;
		bool runExtensions = true;
		bool convertLinks = true;
		bool embedFonts = true;
		bool compressText = true;
		bool mergeHeaders = true;
		bool useCache = true;
		bool followRedirects = true;
		bool keepAlive = true;
		bool autoLinks = true;
		bool convertInternalLinks = true;
		bool embedImages = true;
		bool avoidTextBreak = true;
		bool resizeImages = true;
		bool loadFonts = true;

		/// <summary>
		/// Stores each argument as given, except that null strings become string.Empty, null arrays
		/// become zero-length arrays and null settings objects become default instances. Non-null
		/// arrays and objects are kept by reference, so changes the caller makes to them later
		/// still reach SerializeOptions.
		/// </summary>
		public ConversionOptions(bool fromUrl, string url, string htmlCode, string baseUrl, string mediaType, string userAgent,
			ConversionMode renderMode, uint conversionTimeout, uint loadTimeout, uint conversionDelay, ConversionTriggerMode triggerMode,
			int browserWidth, int browserHeight, int zoomLevel, bool transparentBackground, int clipX, int clipY, int clipWidth,
			int maxBrowserHeight, bool runJavaScript, bool runExtensions, bool convertLinks, int pageBreakTolerance, bool embedFonts,
			bool compressText, PdfAutoOutlines autoOutlines, PdfTableOfContents tableOfContents, string[] selectedElements,
			bool selectElements, string[] hiddenElements, bool hideElements, string[] removedElements, string[] keepTogetherElements,
			string[] pageBreakElements, HttpAuthentication authentication, BrowserImpersonation browserImpersonation,
			bool followRedirects, HttpHeadersCollection headers, bool mergeHeaders, HttpCookiesCollection cookies,
			HttpPostFieldsCollection postFields, bool useCache, bool autoPageBreaks, bool useHttpCompression, bool keepAlive,
			bool useProxy, bool autoLinks, bool convertInternalLinks, bool embedImages, bool grayscale, NetworkProxy proxy,
			string cssText, string asciiParameter, bool avoidImageBreak, bool avoidTextBreak, bool resizeImages, bool lazyLoad,
			bool loadFonts, bool forceLandscape, bool waitForFonts, bool noSandbox, bool useScreenMedia, bool disableFontSmoothing,
			bool disableImages, bool disableStyles, bool loadPlugins, string scriptText, bool debugMode)
		{
			// A URL conversion needs a usable address, so a null, empty or whitespace-only url
			// such as "  " throws before any field is set. HTML conversions skip this check
			// entirely.
			if (fromUrl)
			{
				if (url == null || url.Trim().Length == 0)
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}

			this.fromUrl = fromUrl;
			// Turning null into string.Empty here means every Encoding.UTF8.GetBytes call in
			// SerializeOptions gets a real string.
			this.url = url == null ? string.Empty : url;
			this.htmlCode = htmlCode == null ? string.Empty : htmlCode;
			this.baseUrl = baseUrl == null ? string.Empty : baseUrl;
			this.mediaType = mediaType == null ? string.Empty : mediaType;
			this.userAgent = userAgent == null ? string.Empty : userAgent;
			this.renderMode = renderMode;
			this.conversionTimeout = conversionTimeout;
			this.loadTimeout = loadTimeout;
			this.conversionDelay = conversionDelay;
			this.triggerMode = triggerMode;
			this.browserWidth = browserWidth;
			this.browserHeight = browserHeight;
			this.zoomLevel = zoomLevel;
			this.transparentBackground = transparentBackground;
			this.clipX = clipX;
			this.clipY = clipY;
			this.clipWidth = clipWidth;
			this.maxBrowserHeight = maxBrowserHeight;
			this.runJavaScript = runJavaScript;
			this.useScreenMedia = useScreenMedia;
			this.disableFontSmoothing = disableFontSmoothing;
			this.disableImages = disableImages;
			this.disableStyles = disableStyles;
			this.loadPlugins = loadPlugins;
			this.runExtensions = runExtensions;
			this.convertLinks = convertLinks;
			this.pageBreakTolerance = pageBreakTolerance;
			this.embedFonts = embedFonts;
			this.compressText = compressText;
			// Replacing null settings objects with defaults lets SerializeOptions read their
			// members without null checks; their own string members are still checked there.
			this.autoOutlines = autoOutlines == null ? new PdfAutoOutlines() : autoOutlines;
			// Individual null entries inside these arrays are left alone here; SerializeOptions
			// writes each one as a zero-length string.
			this.selectedElements = selectedElements == null ? new string[0] : selectedElements;
			this.selectElements = selectElements;
			this.tableOfContents = tableOfContents == null ? new PdfTableOfContents() : tableOfContents;
			this.hiddenElements = hiddenElements == null ? new string[0] : hiddenElements;
			this.removedElements = removedElements == null ? new string[0] : removedElements;
			this.keepTogetherElements = keepTogetherElements == null ? new string[0] : keepTogetherElements;
			this.pageBreakElements = pageBreakElements == null ? new string[0] : pageBreakElements;
			this.hideElements = hideElements;
			this.authentication = authentication == null ? new HttpAuthentication() : authentication;
			this.browserImpersonation = browserImpersonation == null ? new BrowserImpersonation() : browserImpersonation;
			this.cookies = cookies == null ? new HttpCookiesCollection() : cookies;
			this.postFields = postFields == null ? new HttpPostFieldsCollection() : postFields;
			this.headers = headers == null ? new HttpHeadersCollection() : headers;
			this.mergeHeaders = mergeHeaders;
			this.useCache = useCache;
			this.autoPageBreaks = autoPageBreaks;
			this.followRedirects = followRedirects;
			this.useHttpCompression = useHttpCompression;
			this.keepAlive = keepAlive;
			this.useProxy = useProxy;
			this.autoLinks = autoLinks;
			this.convertInternalLinks = convertInternalLinks;
			this.embedImages = embedImages;
			this.grayscale = grayscale;
			this.proxy = proxy == null ? new NetworkProxy() : proxy;
			this.cssText = cssText == null ? string.Empty : cssText;
			this.asciiParameter = asciiParameter == null ? string.Empty : asciiParameter;
			this.avoidImageBreak = avoidImageBreak;
			this.avoidTextBreak = avoidTextBreak;
			this.resizeImages = resizeImages;
			this.debugMode = debugMode;
			this.lazyLoad = lazyLoad;
			this.loadFonts = loadFonts;
			this.forceLandscape = forceLandscape;
			this.waitForFonts = waitForFonts;
			this.noSandbox = noSandbox;
			this.scriptText = scriptText == null ? string.Empty : scriptText;
		}

		/// <summary>
		/// Gets the conversion timeout
		/// </summary>
		public uint ConversionTimeout
		{
			get { return conversionTimeout; }
		}

		/// <summary>
		/// Gets the flag specifying if links are created automatically
		/// </summary>
		public bool IsAutoLinkEnabled
		{
			get { return autoLinks; }
		}

		/// <summary>
		/// Gets the rendering mode
		/// </summary>
		public ConversionMode RenderMode
		{
			get { return renderMode; }
		}

		/// <summary>
		/// Gets the flag specifying if text is compressed
		/// </summary>
		public bool IsTextCompressed
		{
			get { return compressText; }
		}

		/// <summary>
		/// Gets the browser impersonation settings
		/// </summary>
		public BrowserImpersonation BrowserProfile
		{
			get { return browserImpersonation; }
		}

		/// <summary>
		/// Gets the flag specifying if page breaks are placed automatically
		/// </summary>
		public bool IsAutoPageBreakEnabled
		{
			get { return autoPageBreaks; }
		}

		/// <summary>
		/// Packs the options into an unmanaged memory block allocated with AllocHGlobal
		/// </summary>
		/// <param name="size">The size of the allocated block</param>
		/// <returns>The allocated block or IntPtr.Zero</returns>
		public IntPtr SerializeOptions(out int size)
		{
			// Set to zero first so the early return and the failure path both report no data
			// unless the block was built.
			size = 0;
			// A URL conversion with no URL produces no block and returns IntPtr.Zero.
			if (fromUrl && (url == null || url.Length == 0))
				return IntPtr.Zero;

			IntPtr buffer = IntPtr.Zero;
			try
			{
				NativeOptionsHeader header = new NativeOptionsHeader();
				// Every data offset below is relative to buffer + headerSize, so the marshaled
				// size of the header fixes where the data region begins.
				int headerSize = Marshal.SizeOf(header);
				header.ConversionTimeout = conversionTimeout;
				header.TriggerMode = (byte)triggerMode;
				header.LoadTimeout = loadTimeout;
				header.ConversionDelay = conversionDelay;
				header.BrowserWidth = browserWidth;
				header.BrowserHeight = browserHeight;
				header.ZoomLevel = zoomLevel;
				// Each bool becomes a 0 or 1 byte, because the header stores flags as bytes.
				header.TransparentBackground = (byte)(transparentBackground ? 1 : 0);
				header.ClipX = clipX;
				header.ClipY = clipY;
				header.ClipWidth = clipWidth;
				header.MaxBrowserHeight = maxBrowserHeight;
				header.RunJavaScript = (byte)(runJavaScript ? 1 : 0);
				header.UseScreenMedia = (byte)(useScreenMedia ? 1 : 0);
				header.DisableFontSmoothing = (byte)(disableFontSmoothing ? 1 : 0);
				header.DisableImages = (byte)(disableImages ? 1 : 0);
				header.DisableStyles = (byte)(disableStyles ? 1 : 0);
				header.LoadPlugins = (byte)(loadPlugins ? 1 : 0);
				header.RunExtensions = (byte)(runExtensions ? 1 : 0);
				header.RenderMode = (byte)renderMode;
				header.ConvertLinks = (byte)(convertLinks ? 1 : 0);
				header.PageBreakTolerance = pageBreakTolerance;
				header.EmbedFonts = (byte)(embedFonts ? 1 : 0);
				header.CompressText = (byte)(compressText ? 1 : 0);
				header.FromUrl = (byte)(fromUrl ? 1 : 0);
				header.UseCache = (byte)(useCache ? 1 : 0);
				header.AutoPageBreaks = (byte)(autoPageBreaks ? 1 : 0);
				header.FollowRedirects = (byte)(followRedirects ? 1 : 0);
				header.UseHttpCompression = (byte)(useHttpCompression ? 1 : 0);
				header.KeepAlive = (byte)(keepAlive ? 1 : 0);
				header.UseProxy = (byte)(useProxy ? 1 : 0);
				header.AutoLinks = (byte)(autoLinks ? 1 : 0);
				header.ConvertInternalLinks = (byte)(convertInternalLinks ? 1 : 0);
				header.EmbedImages = (byte)(embedImages ? 1 : 0);
				header.Grayscale = (byte)(grayscale ? 1 : 0);
				// This flag comes from the authentication object, not from a field of this class.
				header.UseCurrentUserCredentials = (byte)(authentication.UseCurrentUserCredentials ? 1 : 0);
				header.AvoidImageBreak = (byte)(avoidImageBreak ? 1 : 0);
				header.AvoidTextBreak = (byte)(avoidTextBreak ? 1 : 0);
				header.ResizeImages = (byte)(resizeImages ? 1 : 0);
				header.DebugMode = (byte)(debugMode ? 1 : 0);
				header.LoadFonts = (byte)(loadFonts ? 1 : 0);
				header.ForceLandscape = (byte)(forceLandscape ? 1 : 0);
				header.WaitForFonts = (byte)(waitForFonts ? 1 : 0);
				header.NoSandbox = (byte)(noSandbox ? 1 : 0);
				header.LazyLoad = (byte)(lazyLoad ? 1 : 0);
				header.SelectElements = (byte)(selectElements ? 1 : 0);
				header.HideElements = (byte)(hideElements ? 1 : 0);

				// Running total of the data region's length. Each part gets the current value as
				// its offset, and then the total grows by that part's byte length.
				int offset = 0;

				byte[] urlBytes = Encoding.UTF8.GetBytes(url);
				header.UrlOffset = 0;
				header.UrlLength = urlBytes.Length;
				offset += header.UrlLength;

				byte[] htmlBytes = Encoding.UTF8.GetBytes(htmlCode);
				header.HtmlOffset = offset;
				header.HtmlLength = htmlBytes.Length;
				offset += header.HtmlLength;

				byte[] baseUrlBytes = Encoding.UTF8.GetBytes(baseUrl);
				header.BaseUrlOffset = offset;
				header.BaseUrlLength = baseUrlBytes.Length;
				offset += header.BaseUrlLength;

				byte[] mediaTypeBytes = Encoding.UTF8.GetBytes(mediaType);
				header.MediaTypeOffset = offset;
				header.MediaTypeLength = mediaTypeBytes.Length;
				offset += header.MediaTypeLength;

				byte[] userAgentBytes = Encoding.UTF8.GetBytes(userAgent);
				header.UserAgentOffset = offset;
				header.UserAgentLength = userAgentBytes.Length;
				offset += header.UserAgentLength;

				// automatic outlines
				MemoryStream outlinesStream = new MemoryStream();
				NativeOutlineHeader outlineHeader = new NativeOutlineHeader();
				outlineHeader.OutlineHeadingTags = (byte)(autoOutlines.OutlineHeadingTags ? 1 : 0);
				outlineHeader.MaxTextChars = autoOutlines.MaxTextChars;
				outlineHeader.OutlineEmptyText = (byte)(autoOutlines.OutlineEmptyText ? 1 : 0);
				outlineHeader.Reserved = 0;

				// A null default outline text is sent as zero bytes rather than failing in
				// GetBytes.
				string defaultText = autoOutlines.DefaultOutlineText != null ? autoOutlines.DefaultOutlineText : string.Empty;
				byte[] defaultTextBytes = Encoding.UTF8.GetBytes(defaultText);
				outlineHeader.DefaultTextOffset = 0;
				outlineHeader.DefaultTextLength = defaultTextBytes.Length;
				outlineHeader.ElementsOffset = outlineHeader.DefaultTextLength;

				string[] outlinedElements = autoOutlines.OutlinedElements != null ? autoOutlines.OutlinedElements : new string[0];
				outlineHeader.ElementsCount = outlinedElements.Length;

				// The struct's exact native layout, padding included, comes from marshaling it
				// into a temporary unmanaged buffer and copying that back into a byte array. The
				// temporary buffer is freed straight after the copy.
				int outlineHeaderSize = Marshal.SizeOf(typeof(NativeOutlineHeader));
				IntPtr outlineHeaderPtr = Marshal.AllocHGlobal(outlineHeaderSize);
				Marshal.StructureToPtr(outlineHeader, outlineHeaderPtr, false);
				byte[] outlineHeaderBytes = new byte[outlineHeaderSize];
				Marshal.Copy(outlineHeaderPtr, outlineHeaderBytes, 0, outlineHeaderSize);
				outlinesStream.Write(outlineHeaderBytes, 0, outlineHeaderBytes.Length);
				Marshal.FreeHGlobal(outlineHeaderPtr);
				outlinesStream.Write(defaultTextBytes, 0, defaultTextBytes.Length);

				// A null element still counts toward ElementsCount and is written as a zero-length
				// entry. This keeps the count and the entries in step.
				for (int i = 0; i < outlineHeader.ElementsCount; i++)
				{
					string element = outlinedElements[i] != null ? outlinedElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					outlinesStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					outlinesStream.Write(elementBytes, 0, elementBytes.Length);
				}

				// The outline sub-block is placed whole at the current offset, and the offset
				// moves past the whole stream length.
				header.OutlinesOffset = offset;
				offset += (int)outlinesStream.Length;

				// table of contents
				MemoryStream tocStream = new MemoryStream();
				// The table-of-contents sub-block is only its fixed header, with no trailing
				// strings.
				NativeTocHeader tocHeader = new NativeTocHeader();
				tocHeader.TocEntriesForHeadingTags = (byte)(tableOfContents.TocEntriesForHeadingTags ? 1 : 0);
				tocHeader.MaxTextChars = tableOfContents.MaxTextChars;
				int tocHeaderSize = Marshal.SizeOf(typeof(NativeTocHeader));
				IntPtr tocHeaderPtr = Marshal.AllocHGlobal(tocHeaderSize);
				Marshal.StructureToPtr(tocHeader, tocHeaderPtr, false);
				byte[] tocHeaderBytes = new byte[tocHeaderSize];
				Marshal.Copy(tocHeaderPtr, tocHeaderBytes, 0, tocHeaderSize);
				tocStream.Write(tocHeaderBytes, 0, tocHeaderBytes.Length);
				Marshal.FreeHGlobal(tocHeaderPtr);
				header.TocOffset = offset;
				offset += (int)tocStream.Length;

				// http authentication
				string username = authentication.Username != null ? authentication.Username : string.Empty;
				string password = authentication.Password != null ? authentication.Password : string.Empty;
				byte[] usernameBytes = Encoding.UTF8.GetBytes(username);
				header.UsernameOffset = offset;
				header.UsernameLength = usernameBytes.Length;
				offset += header.UsernameLength;
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				header.PasswordOffset = offset;
				header.PasswordLength = passwordBytes.Length;
				offset += header.PasswordLength;

				// http post fields
				header.PostFieldsOffset = offset;
				header.PostFieldsCount = postFields.Count;
				MemoryStream postFieldsStream = new MemoryStream();
				// A zero count leaves the stream empty, so the offset does not move and
				// HeadersOffset equals PostFieldsOffset.
				for (int i = 0; i < postFields.Count; i++)
				{
					HttpPostField postField = postFields[i];
					string name = postField.Name;
					if (name == null)
						name = string.Empty;
					string value = postField.Value;
					if (value == null)
						value = string.Empty;

					byte[] nameBytes = Encoding.UTF8.GetBytes(name);
					byte[] valueBytes = Encoding.UTF8.GetBytes(value);
					NativeHeaderPair pair = new NativeHeaderPair();
					pair.NameLength = nameBytes.Length;
					pair.ValueLength = valueBytes.Length;
					int pairSize = Marshal.SizeOf(typeof(NativeHeaderPair));
					IntPtr pairPtr = Marshal.AllocHGlobal(pairSize);
					Marshal.StructureToPtr(pair, pairPtr, false);
					byte[] pairBytes = new byte[pairSize];
					Marshal.Copy(pairPtr, pairBytes, 0, pairSize);
					postFieldsStream.Write(pairBytes, 0, pairBytes.Length);
					Marshal.FreeHGlobal(pairPtr);
					postFieldsStream.Write(nameBytes, 0, nameBytes.Length);
					postFieldsStream.Write(valueBytes, 0, valueBytes.Length);
				}
				offset += (int)postFieldsStream.Length;

				// http headers
				header.MergeHeaders = (byte)(mergeHeaders ? 1 : 0);
				header.HeadersOffset = offset;
				header.HeadersCount = headers.Count;
				MemoryStream headersStream = new MemoryStream();
				for (int i = 0; i < headers.Count; i++)
				{
					HttpRequestHeader httpHeader = headers[i];
					string name = httpHeader.Name;
					if (name == null)
						name = string.Empty;
					string value = httpHeader.Value;
					if (value == null)
						value = string.Empty;

					byte[] nameBytes = Encoding.UTF8.GetBytes(name);
					byte[] valueBytes = Encoding.UTF8.GetBytes(value);
					NativeCookiePair pair = new NativeCookiePair();
					pair.NameLength = nameBytes.Length;
					pair.ValueLength = valueBytes.Length;
					int pairSize = Marshal.SizeOf(typeof(NativeCookiePair));
					IntPtr pairPtr = Marshal.AllocHGlobal(pairSize);
					Marshal.StructureToPtr(pair, pairPtr, false);
					byte[] pairBytes = new byte[pairSize];
					Marshal.Copy(pairPtr, pairBytes, 0, pairSize);
					headersStream.Write(pairBytes, 0, pairBytes.Length);
					Marshal.FreeHGlobal(pairPtr);
					headersStream.Write(nameBytes, 0, nameBytes.Length);
					headersStream.Write(valueBytes, 0, valueBytes.Length);
				}
				offset += (int)headersStream.Length;

				// http cookies
				header.CookiesOffset = offset;
				header.CookiesCount = cookies.Count;
				MemoryStream cookiesStream = new MemoryStream();
				for (int i = 0; i < cookies.Count; i++)
				{
					HttpRequestCookie cookie = cookies[i];
					string name = cookie.Name;
					if (name == null)
						name = string.Empty;
					string value = cookie.Value;
					if (value == null)
						value = string.Empty;

					byte[] nameBytes = Encoding.UTF8.GetBytes(name);
					byte[] valueBytes = Encoding.UTF8.GetBytes(value);
					NativeFormFieldPair pair = new NativeFormFieldPair();
					pair.NameLength = nameBytes.Length;
					pair.ValueLength = valueBytes.Length;
					int pairSize = Marshal.SizeOf(typeof(NativeFormFieldPair));
					IntPtr pairPtr = Marshal.AllocHGlobal(pairSize);
					Marshal.StructureToPtr(pair, pairPtr, false);
					byte[] pairBytes = new byte[pairSize];
					Marshal.Copy(pairPtr, pairBytes, 0, pairSize);
					cookiesStream.Write(pairBytes, 0, pairBytes.Length);
					Marshal.FreeHGlobal(pairPtr);
					cookiesStream.Write(nameBytes, 0, nameBytes.Length);
					cookiesStream.Write(valueBytes, 0, valueBytes.Length);
				}
				offset += (int)cookiesStream.Length;

				// selected elements
				header.SelectedElementsOffset = offset;
				header.SelectedElementsCount = selectedElements.Length;
				MemoryStream selectedStream = new MemoryStream();
				for (int i = 0; i < selectedElements.Length; i++)
				{
					// A null selector becomes a zero-length entry, so the count still matches the
					// array length.
					string element = selectedElements[i] != null ? selectedElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					selectedStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					selectedStream.Write(elementBytes, 0, elementBytes.Length);
				}
				offset += (int)selectedStream.Length;

				// hidden elements
				header.HiddenElementsOffset = offset;
				header.HiddenElementsCount = hiddenElements.Length;
				MemoryStream hiddenStream = new MemoryStream();
				for (int i = 0; i < hiddenElements.Length; i++)
				{
					string element = hiddenElements[i] != null ? hiddenElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					hiddenStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					hiddenStream.Write(elementBytes, 0, elementBytes.Length);
				}
				offset += (int)hiddenStream.Length;

				// removed elements
				header.RemovedElementsOffset = offset;
				header.RemovedElementsCount = removedElements.Length;
				MemoryStream removedStream = new MemoryStream();
				for (int i = 0; i < removedElements.Length; i++)
				{
					string element = removedElements[i] != null ? removedElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					removedStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					removedStream.Write(elementBytes, 0, elementBytes.Length);
				}
				offset += (int)removedStream.Length;

				// keep together elements
				header.KeepTogetherElementsOffset = offset;
				header.KeepTogetherElementsCount = keepTogetherElements.Length;
				MemoryStream keepTogetherStream = new MemoryStream();
				for (int i = 0; i < keepTogetherElements.Length; i++)
				{
					string element = keepTogetherElements[i] != null ? keepTogetherElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					keepTogetherStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					keepTogetherStream.Write(elementBytes, 0, elementBytes.Length);
				}
				offset += (int)keepTogetherStream.Length;

				// page break elements
				header.PageBreakElementsOffset = offset;
				header.PageBreakElementsCount = pageBreakElements.Length;
				MemoryStream pageBreakStream = new MemoryStream();
				for (int i = 0; i < pageBreakElements.Length; i++)
				{
					string element = pageBreakElements[i] != null ? pageBreakElements[i] : string.Empty;
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					NativeStringRef elementRef = new NativeStringRef();
					elementRef.Length = elementBytes.Length;
					int refSize = Marshal.SizeOf(typeof(NativeStringRef));
					IntPtr refPtr = Marshal.AllocHGlobal(refSize);
					Marshal.StructureToPtr(elementRef, refPtr, false);
					byte[] refBytes = new byte[refSize];
					Marshal.Copy(refPtr, refBytes, 0, refSize);
					pageBreakStream.Write(refBytes, 0, refBytes.Length);
					Marshal.FreeHGlobal(refPtr);
					pageBreakStream.Write(elementBytes, 0, elementBytes.Length);
				}
				offset += (int)pageBreakStream.Length;

				// network proxy
				header.ProxyProtocol = (int)proxy.Protocol;
				header.ProxyPort = proxy.Port;
				string proxyHost = proxy.Host != null ? proxy.Host : string.Empty;
				string proxyUsername = proxy.Username != null ? proxy.Username : string.Empty;
				string proxyPassword = proxy.Password != null ? proxy.Password : string.Empty;

				// Host, username and password are laid out one after another in that order. Each
				// offset is the previous offset plus the previous length.
				byte[] proxyHostBytes = Encoding.UTF8.GetBytes(proxyHost);
				header.ProxyHostOffset = offset;
				header.ProxyHostLength = proxyHostBytes.Length;
				offset += header.ProxyHostLength;
				byte[] proxyUsernameBytes = Encoding.UTF8.GetBytes(proxyUsername);
				header.ProxyUsernameOffset = offset;
				header.ProxyUsernameLength = proxyUsernameBytes.Length;
				offset += header.ProxyUsernameLength;
				byte[] proxyPasswordBytes = Encoding.UTF8.GetBytes(proxyPassword);
				header.ProxyPasswordOffset = offset;
				header.ProxyPasswordLength = proxyPasswordBytes.Length;
				offset += header.ProxyPasswordLength;

				// Excluded hosts are written with a NativeStringListItem prefix before each host's
				// bytes. A null array is treated as an empty list.
				string[] excludedHosts = proxy.ExcludedHosts != null ? proxy.ExcludedHosts : new string[0];
				header.ExcludedHostsOffset = offset;
				header.ExcludedHostsCount = excludedHosts.Length;
				MemoryStream excludedHostsStream = new MemoryStream();
				for (int i = 0; i < excludedHosts.Length; i++)
				{
					string host = excludedHosts[i] != null ? excludedHosts[i] : string.Empty;
					byte[] hostBytes = Encoding.UTF8.GetBytes(host);
					NativeStringListItem hostItem = new NativeStringListItem();
					hostItem.Length = hostBytes.Length;
					int itemSize = Marshal.SizeOf(typeof(NativeStringListItem));
					IntPtr itemPtr = Marshal.AllocHGlobal(itemSize);
					Marshal.StructureToPtr(hostItem, itemPtr, false);
					byte[] itemBytes = new byte[itemSize];
					Marshal.Copy(itemPtr, itemBytes, 0, itemSize);
					excludedHostsStream.Write(itemBytes, 0, itemBytes.Length);
					Marshal.FreeHGlobal(itemPtr);
					excludedHostsStream.Write(hostBytes, 0, hostBytes.Length);
				}
				offset += (int)excludedHostsStream.Length;

				byte[] cssTextBytes = Encoding.UTF8.GetBytes(cssText);
				header.CssTextOffset = offset;
				header.CssTextLength = cssTextBytes.Length;
				offset += header.CssTextLength;

				// Offset and length stay 0 when the parameter is empty, so the data region does
				// not grow. For "ab" the bytes are 'a', 'b', 0, giving length 3 at the current
				// offset. Characters outside ASCII become '?' under Encoding.ASCII.
				header.AsciiParameterOffset = 0;
				header.AsciiParameterLength = 0;
				byte[] asciiParameterBytes = null;
				if (asciiParameter.Length > 0)
				{
					byte[] asciiBytes = Encoding.ASCII.GetBytes(asciiParameter);
					// One byte longer than the encoded text, to hold the zero terminator set
					// below.
					asciiParameterBytes = new byte[asciiBytes.Length + 1];
					asciiBytes.CopyTo(asciiParameterBytes, 0);
					asciiParameterBytes[asciiParameterBytes.Length - 1] = 0;
					header.AsciiParameterOffset = offset;
					header.AsciiParameterLength = asciiParameterBytes.Length;
				}
				offset += header.AsciiParameterLength;

				byte[] scriptTextBytes = Encoding.UTF8.GetBytes(scriptText);
				header.ScriptTextOffset = offset;
				header.ScriptTextLength = scriptTextBytes.Length;
				offset += header.ScriptTextLength;

				// DataLength counts only the data region. The total size adds the header, so a
				// header of H bytes with D data bytes gives size H + D.
				header.DataLength = offset;
				size = offset + headerSize;

				// The caller owns this block and must release it with Marshal.FreeHGlobal.
				buffer = Marshal.AllocHGlobal(size);
				// fDeleteOld is false because the memory is newly allocated and holds no old
				// structure to release.
				Marshal.StructureToPtr(header, buffer, false);
				// Pointer arithmetic goes through ToInt64 so it works for both 32-bit and 64-bit
				// pointers.
				IntPtr data = new IntPtr(buffer.ToInt64() + headerSize);

				// Each copy uses the offset and length recorded in the header above. Any change to
				// how offsets are computed must therefore match the data written here, or parts
				// will overlap or leave gaps.
				Marshal.Copy(urlBytes, 0, new IntPtr(data.ToInt64() + header.UrlOffset), header.UrlLength);
				Marshal.Copy(htmlBytes, 0, new IntPtr(data.ToInt64() + header.HtmlOffset), header.HtmlLength);
				Marshal.Copy(baseUrlBytes, 0, new IntPtr(data.ToInt64() + header.BaseUrlOffset), header.BaseUrlLength);
				Marshal.Copy(mediaTypeBytes, 0, new IntPtr(data.ToInt64() + header.MediaTypeOffset), header.MediaTypeLength);
				Marshal.Copy(userAgentBytes, 0, new IntPtr(data.ToInt64() + header.UserAgentOffset), header.UserAgentLength);

				// GetBuffer returns the stream's internal array, which can be longer than the data
				// written. Only Length bytes are copied, and the stream is then closed.
				Marshal.Copy(outlinesStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.OutlinesOffset), (int)outlinesStream.Length);
				outlinesStream.Close();
				outlinesStream = null;

				Marshal.Copy(tocStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.TocOffset), (int)tocStream.Length);
				tocStream.Close();
				tocStream = null;

				Marshal.Copy(usernameBytes, 0, new IntPtr(data.ToInt64() + header.UsernameOffset), header.UsernameLength);
				Marshal.Copy(passwordBytes, 0, new IntPtr(data.ToInt64() + header.PasswordOffset), header.PasswordLength);

				Marshal.Copy(postFieldsStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.PostFieldsOffset), (int)postFieldsStream.Length);
				postFieldsStream.Close();
				postFieldsStream = null;

				Marshal.Copy(headersStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.HeadersOffset), (int)headersStream.Length);
				headersStream.Close();
				headersStream = null;

				Marshal.Copy(cookiesStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.CookiesOffset), (int)cookiesStream.Length);
				cookiesStream.Close();
				cookiesStream = null;

				Marshal.Copy(selectedStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.SelectedElementsOffset), (int)selectedStream.Length);
				selectedStream.Close();
				selectedStream = null;

				Marshal.Copy(hiddenStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.HiddenElementsOffset), (int)hiddenStream.Length);
				hiddenStream.Close();
				hiddenStream = null;

				Marshal.Copy(removedStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.RemovedElementsOffset), (int)removedStream.Length);
				removedStream.Close();
				removedStream = null;

				Marshal.Copy(keepTogetherStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.KeepTogetherElementsOffset), (int)keepTogetherStream.Length);
				keepTogetherStream.Close();
				keepTogetherStream = null;

				Marshal.Copy(pageBreakStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.PageBreakElementsOffset), (int)pageBreakStream.Length);
				pageBreakStream.Close();
				pageBreakStream = null;

				Marshal.Copy(proxyHostBytes, 0, new IntPtr(data.ToInt64() + header.ProxyHostOffset), header.ProxyHostLength);
				Marshal.Copy(proxyUsernameBytes, 0, new IntPtr(data.ToInt64() + header.ProxyUsernameOffset), header.ProxyUsernameLength);
				Marshal.Copy(proxyPasswordBytes, 0, new IntPtr(data.ToInt64() + header.ProxyPasswordOffset), header.ProxyPasswordLength);

				Marshal.Copy(excludedHostsStream.GetBuffer(), 0, new IntPtr(data.ToInt64() + header.ExcludedHostsOffset), (int)excludedHostsStream.Length);
				excludedHostsStream.Close();
				excludedHostsStream = null;

				Marshal.Copy(cssTextBytes, 0, new IntPtr(data.ToInt64() + header.CssTextOffset), header.CssTextLength);

				// Skipped when the length is zero, because asciiParameterBytes is still null in
				// that case.
				if (header.AsciiParameterLength > 0)
					Marshal.Copy(asciiParameterBytes, 0, new IntPtr(data.ToInt64() + header.AsciiParameterOffset), header.AsciiParameterLength);

				Marshal.Copy(scriptTextBytes, 0, new IntPtr(data.ToInt64() + header.ScriptTextOffset), header.ScriptTextLength);
			}
			catch
			{
				if (buffer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(buffer);
					buffer = IntPtr.Zero;
				}
			}

			return buffer;
		}

		/// <summary>
		/// Each of these four readers marshals one fixed-layout record at the given address and
		/// returns it by value, without moving any pointer.
		/// </summary>
		public static TextBlockRecord ReadTextBlockRecord(IntPtr data)
		{
			return (TextBlockRecord)Marshal.PtrToStructure(data, typeof(TextBlockRecord));
		}

		public static ImageRecord ReadImageRecord(IntPtr data)
		{
			return (ImageRecord)Marshal.PtrToStructure(data, typeof(ImageRecord));
		}

		public static TableRecord ReadTableRecord(IntPtr data)
		{
			return (TableRecord)Marshal.PtrToStructure(data, typeof(TableRecord));
		}

		public static DrawRecord ReadDrawRecord(IntPtr data)
		{
			return (DrawRecord)Marshal.PtrToStructure(data, typeof(DrawRecord));
		}

		/// <summary>
		/// Records vary in length: a RectangleRecord followed by TextLength UTF-8 bytes. The next
		/// record starts right after the text, so with record size R and 5 text bytes it is at
		/// current + R + 5. All boxes are passed to the section in a single SetLabelBoxes call, and
		/// a count of zero passes an empty array.
		/// </summary>
		public static void ReadTextItems(IntPtr data, int count, HtmlSection section)
		{
			ArrayList boxes = new ArrayList();
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(RectangleRecord));
				RectangleRecord record = (RectangleRecord)Marshal.PtrToStructure(current, typeof(RectangleRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				int textLength = record.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				boxes.Add(new LabelBox(bounds, text));
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}

			LabelBox[] result = new LabelBox[boxes.Count];
			boxes.CopyTo(result);
			section.SetLabelBoxes(result);
		}

		/// <summary>
		/// Reads two separate record arrays with the same TextRecord-plus-text layout. Plain
		/// entries are passed as AddTextRectangle(bounds, text); titled entries pass an empty
		/// second argument and the decoded text as the third.
		/// </summary>
		public static void ReadRectangleTextItems(IntPtr textData, int textCount, IntPtr titledData, int titledCount, HtmlSection section)
		{
			IntPtr current = textData;
			for (int i = 0; i < textCount; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(TextRecord));
				TextRecord record = (TextRecord)Marshal.PtrToStructure(current, typeof(TextRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				int textLength = record.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				section.AddTextRectangle(bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}

			// The second array has its own start pointer and count; it does not continue from
			// where the first array ended.
			current = titledData;
			for (int i = 0; i < titledCount; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(TextRecord));
				TextRecord record = (TextRecord)Marshal.PtrToStructure(current, typeof(TextRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				int textLength = record.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				section.AddTextRectangle(bounds, string.Empty, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		/// <summary>
		/// Records are fixed-size, with no trailing text, so each step moves by the struct size.
		/// </summary>
		public static void ReadRectangleCommands(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(RectangleCommandRecord));
				RectangleCommandRecord record = (RectangleCommandRecord)Marshal.PtrToStructure(current, typeof(RectangleCommandRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				byte command = record.Command;

				// Command 0 adds a break at the top edge marked Before, command 1 a break at the
				// bottom edge marked After, and commands 2 and 3 use the other AddPageBreak
				// overloads. Any other value adds nothing, but the pointer still moves past the
				// record.
				switch (command)
				{
					case 0:
						section.AddPageBreak(bounds.Top, LayoutDefaults.Before, bounds, false);
						break;
					case 1:
						section.AddPageBreak(bounds.Bottom, LayoutDefaults.After, bounds, false);
						break;
					case 2:
						section.AddPageBreak(bounds, false);
						break;
					case 3:
						section.AddPageBreak(bounds);
						break;
				}

				current = new IntPtr(current.ToInt64() + recordSize);
			}
		}

		/// <summary>
		/// Same record-then-text walk as ReadTextItems. The raw uint color is passed through
		/// without being interpreted.
		/// </summary>
		public static void ReadColoredTextItems(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(ColoredTextRecord));
				ColoredTextRecord record = (ColoredTextRecord)Marshal.PtrToStructure(current, typeof(ColoredTextRecord));
				uint color = record.Color;
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				int textLength = record.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				section.AddColoredText(color, bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		/// <summary>
		/// Same record-then-text walk; the font index is passed to the section as given.
		/// </summary>
		public static void ReadFontTextItems(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(FontTextRecord));
				FontTextRecord record = (FontTextRecord)Marshal.PtrToStructure(current, typeof(FontTextRecord));
				uint fontIndex = record.FontIndex;
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				int textLength = record.TextLength;
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				byte[] textBytes = new byte[textLength];
				Marshal.Copy(textPtr, textBytes, 0, textLength);
				string text = Encoding.UTF8.GetString(textBytes);
				section.AddFontText(fontIndex, bounds, text);
				current = new IntPtr(textPtr.ToInt64() + textLength);
			}
		}

		/// <summary>
		/// Fixed-size records. Each is turned into a RectangleSet with item, content and clip
		/// bounds and appended to the section's path regions.
		/// </summary>
		public static void ReadPathItems(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(ShapeRecord));
				ShapeRecord record = (ShapeRecord)Marshal.PtrToStructure(current, typeof(ShapeRecord));
				RectangleF outer = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				RectangleF content = new RectangleF((float)record.ContentX, (float)record.ContentY, (float)record.ContentWidth, (float)record.ContentHeight);
				RectangleF clip = new RectangleF((float)record.ClipX, (float)record.ClipY, (float)record.ClipWidth, (float)record.ClipHeight);
				bool clipped = record.IsClipped != 0;
				// The outer rectangle takes the content's X and width, starts at the content top,
				// and runs one unit past the old outer bottom. For outer Y 10, height 100 (bottom
				// 110) and content Y 20, the height becomes 110 - 20 + 1 = 91.
				outer = new RectangleF(content.X, content.Y, content.Width, outer.Height + outer.Y - content.Y + 1f);

				// A clipped region's clip box is narrowed to the content's X and width, and its
				// bottom is moved to the content bottom. For clip Y 0, height 50 and content
				// bottom 200, the height becomes 50 + 200 - 50 = 200.
				if (clipped)
					clip = new RectangleF(content.X, clip.Y, content.Width, clip.Height + content.Bottom - clip.Bottom);

				RectangleItem item = new RectangleItem(outer);
				RectangleSet set = new RectangleSet();
				set.SetItem(item);
				set.SetContentBounds(content);
				set.SetClipBounds(clip);
				set.SetClipped(clipped);
				section.GetPathRegions().Add(set);

				current = new IntPtr(current.ToInt64() + recordSize);
			}
		}

		/// <summary>
		/// Fixed-size records, each turned into a BoxSet and appended to the section's shape
		/// regions.
		/// </summary>
		public static void ReadShapeItems(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(RectPairRecord));
				RectPairRecord record = (RectPairRecord)Marshal.PtrToStructure(current, typeof(RectPairRecord));
				RectangleF outer = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				RectangleF content = new RectangleF((float)record.ContentX, (float)record.ContentY, (float)record.ContentWidth, (float)record.ContentHeight);
				// Keeps the outer top but takes the content's X and width, and moves the bottom to
				// the content bottom. For outer Y 10, height 100 and content bottom 90, the height
				// becomes 100 + 90 - 110 = 80.
				outer = new RectangleF(content.X, outer.Y, content.Width, outer.Height + content.Bottom - outer.Bottom);

				BoxItem item = new BoxItem(outer);
				BoxSet set = new BoxSet();
				set.SetItem(item);
				set.SetContentBounds(content);
				section.GetShapeRegions().Add(set);

				current = new IntPtr(current.ToInt64() + recordSize);
			}
		}

		/// <summary>
		/// Each record is a NameValueRecord, then the id, tag name, text, href, title, value and
		/// CSS class bytes in that order, then AttributeCount attribute entries. Because the size
		/// depends on all these lengths, the next record is only found after the whole record is
		/// parsed. The alternate flag decides which section method receives the element.
		/// </summary>
		public static void ReadNameValuePairs(IntPtr data, int count, HtmlSection section, bool alternate)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(NameValueRecord));
				NameValueRecord record = (NameValueRecord)Marshal.PtrToStructure(current, typeof(NameValueRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);

				// The strings follow one another with no separators, so each pointer step adds the
				// previous string's length.
				IntPtr textPtr = new IntPtr(current.ToInt64() + recordSize);
				int length = record.IdLength;
				byte[] bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string elementId = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.TagNameLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string tagName = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.TextLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string text = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.HrefLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string href = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.TitleLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string title = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.ValueLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string value = Encoding.UTF8.GetString(bytes);

				textPtr = new IntPtr(textPtr.ToInt64() + length);
				length = record.CssClassLength;
				bytes = new byte[length];
				Marshal.Copy(textPtr, bytes, 0, length);
				string cssClass = Encoding.UTF8.GetString(bytes);

				NameValueCollection attributes = new NameValueCollection();
				// Attribute entries start right after the CSS class bytes.
				IntPtr attributePtr = new IntPtr(textPtr.ToInt64() + length);
				for (int j = 0; j < record.AttributeCount; j++)
				{
					// Each attribute entry starts with two native-endian 32-bit lengths, name then
					// value, followed by the name bytes and then the value bytes.
					int nameLength = Marshal.ReadInt32(attributePtr);
					IntPtr valueLengthPtr = new IntPtr(attributePtr.ToInt64() + Marshal.SizeOf(typeof(int)));
					int valueLength = Marshal.ReadInt32(valueLengthPtr);

					byte[] nameBytes = new byte[nameLength];
					IntPtr namePtr = new IntPtr(valueLengthPtr.ToInt64() + Marshal.SizeOf(typeof(int)));
					Marshal.Copy(namePtr, nameBytes, 0, nameLength);
					string attributeName = Encoding.UTF8.GetString(nameBytes);

					byte[] valueBytes = new byte[valueLength];
					IntPtr valuePtr = new IntPtr(namePtr.ToInt64() + nameLength);
					Marshal.Copy(valuePtr, valueBytes, 0, valueLength);
					string attributeValue = Encoding.UTF8.GetString(valueBytes);

					attributePtr = new IntPtr(valuePtr.ToInt64() + valueLength);
					// NameValueCollection keeps repeated attribute names under one key; Get
					// returns their values joined with commas.
					attributes.Add(attributeName, attributeValue);
				}

				if (!alternate)
					section.AddElement(elementId, tagName, bounds, text, href, title, value, cssClass, attributes);
				else
					section.AddAlternateElement(elementId, tagName, bounds, text, href, title, value, cssClass, attributes);

				// The end of the last attribute is the start of the next record.
				current = attributePtr;
			}
		}

		/// <summary>
		/// Fixed-size rectangle records, each passed to the section unchanged.
		/// </summary>
		public static void ReadSingleRectItems(IntPtr data, int count, HtmlSection section)
		{
			IntPtr current = data;
			for (int i = 0; i < count; i++)
			{
				int recordSize = Marshal.SizeOf(typeof(RectRecord));
				RectRecord record = (RectRecord)Marshal.PtrToStructure(current, typeof(RectRecord));
				RectangleF bounds = new RectangleF((float)record.X, (float)record.Y, (float)record.Width, (float)record.Height);
				section.AddRectangle(bounds);
				current = new IntPtr(current.ToInt64() + recordSize);
			}
		}

		/// <summary>
		/// Each of the five document strings comes from its own pointer and byte length, is decoded
		/// as UTF-8, and is set on the section in the order title, description, keywords, author,
		/// generator.
		/// </summary>
		public static void ReadStringFields(IntPtr titleData, int titleLength, IntPtr descriptionData, int descriptionLength,
			IntPtr keywordsData, int keywordsLength, IntPtr authorData, int authorLength, IntPtr generatorData, int generatorLength,
			HtmlSection section)
		{
			byte[] titleBytes = new byte[titleLength];
			Marshal.Copy(titleData, titleBytes, 0, titleLength);
			section.SetTitle(Encoding.UTF8.GetString(titleBytes));

			byte[] descriptionBytes = new byte[descriptionLength];
			Marshal.Copy(descriptionData, descriptionBytes, 0, descriptionLength);
			section.SetDescription(Encoding.UTF8.GetString(descriptionBytes));

			byte[] keywordsBytes = new byte[keywordsLength];
			Marshal.Copy(keywordsData, keywordsBytes, 0, keywordsLength);
			section.SetKeywords(Encoding.UTF8.GetString(keywordsBytes));

			byte[] authorBytes = new byte[authorLength];
			Marshal.Copy(authorData, authorBytes, 0, authorLength);
			section.SetAuthor(Encoding.UTF8.GetString(authorBytes));

			byte[] generatorBytes = new byte[generatorLength];
			Marshal.Copy(generatorData, generatorBytes, 0, generatorLength);
			section.SetGenerator(Encoding.UTF8.GetString(generatorBytes));
		}
	}
}
